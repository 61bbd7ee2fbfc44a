/*
 * ICommand that hands Execute and CanExecute to supplied delegates; a null canExecute means the
 * command can always run, and CanExecuteChanged subscribes to CommandManager.RequerySuggested, so
 * WPF decides when to re-query.
 */
using System;
using System.Windows.Input;

namespace PelteRa.ViewModel
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
