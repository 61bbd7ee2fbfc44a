/*
 * Maps a Boolean to one of two settable Visibility values and back again for WPF bindings. Because
 * ProvideValue returns the instance itself, it can be written inline in markup with True and False
 * set there, as well as declared as a resource.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace PelteRa.View
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public BoolToVisibilityConverter()
        {
            True = Visibility.Visible;
            False = Visibility.Collapsed;
        }

        public Visibility True { get; set; }
        public Visibility False { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is not a Boolean, null included, gives null rather than a Visibility.
            if (!(value is Boolean))
                return null;

            return (bool)value ? True : False;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If True and False are set to the same value, converting back gives true, and values
            // matching neither give null.
            if (Object.Equals(value, True))
                return true;
            if (Object.Equals(value, False))
                return false;
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
