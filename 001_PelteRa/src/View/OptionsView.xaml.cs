/*
 * Options window whose close request is cancelled and turned into hiding, so the same window
 * instance stays available to be shown again.
 */
using System.ComponentModel;
using System.Windows;
using PelteRa.ViewModel;

namespace PelteRa.View
{
    /// <summary>
    /// Interaction logic for OptionsView.xaml
    /// </summary>
    public partial class OptionsView : Window
    {
        public OptionsView()
        {
            InitializeComponent();
        }

        private void OptionsViewOnClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }
    }
}
