/*
 * Application class that creates a MainViewModel once WPF startup has run and keeps it in a field
 * for the life of the application.
 */
using System.Windows;
using PelteRa.ViewModel;

namespace PelteRa
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private MainViewModel _mainViewModel;

        public App()
        {
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            _mainViewModel = new MainViewModel();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}
