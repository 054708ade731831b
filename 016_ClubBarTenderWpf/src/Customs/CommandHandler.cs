using System;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Customs
{
    /// <summary>
    /// The command the view models bind to their buttons: runs the given action, and can run or
    /// not as fixed when it is made.
    /// </summary>
    public class CommandHandler : ICommand
    {
        private readonly Action<object> _action;
        private readonly bool _canExecute;

        public CommandHandler(Action<object> action, bool canExecute = true)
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
