/*
 * Wraps a delegate as a WPF ICommand: Execute hands the command parameter to the stored action,
 * and CanExecute ignores its parameter and returns the flag fixed at construction.
 */
using System;
using System.Windows.Input;

namespace ClubTablet.Customs
{
    public class CommandHandler : ICommand
    {
        private Action<object> _action;
        private bool _canExecute;
        public CommandHandler(Action<object> action, bool canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
