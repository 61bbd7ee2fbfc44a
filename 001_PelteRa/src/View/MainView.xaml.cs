using System.Windows;
using System.Windows.Controls;

namespace PelteRa.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>
        /// Lays out four equal grid cells, one per sensor view.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
        }
    }
}
