/*
 * Provides the two helpers the page view models build on: a property-change base class and a
 * delegate-backed command. Set raises PropertyChanged only when a value actually changes.
 * RelayCommand routes its CanExecuteChanged event through WPF's CommandManager.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ClubMaintenance {
    /// <summary>Minimal INotifyPropertyChanged base for the page view models.</summary>
    public abstract class ObservableObject : System.ComponentModel.INotifyPropertyChanged {
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null) {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
      }

      /// <summary>
      /// Compares with object.Equals, so setting the same value again returns false and raises no
      /// event. Setting 3 over 2 stores 3, notifies with the caller's property name, and returns
      /// true.
      /// </summary>
      protected bool Set<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null) {
        if (Equals(field, value)) {
          return false;
        }
        field = value;
        OnPropertyChanged(name);
        return true;
      }
    }

    /// <summary>ICommand that forwards to delegates and re-evaluates CanExecute on command manager refresh.</summary>
    public class RelayCommand : ICommand {
      private readonly System.Action<object> _execute;
      private readonly System.Func<object, bool> _canExecute;

      public RelayCommand(System.Action<object> execute, System.Func<object, bool> canExecute = null) {
        _execute = execute;
        _canExecute = canExecute;
      }

      /// <summary>
      /// Wraps parameterless delegates and ignores the command parameter. When canExecute is null,
      /// _canExecute stays null and CanExecute always returns true.
      /// </summary>
      public RelayCommand(System.Action execute, System.Func<bool> canExecute = null) {
        _execute = (_) => execute();
        if (canExecute != null) {
          _canExecute = (_) => canExecute();
        }
      }

      public bool CanExecute(object parameter) { return _canExecute == null || _canExecute(parameter); }
      public void Execute(object parameter) { _execute(parameter); }
      /// <summary>
      /// Handlers are attached to CommandManager.RequerySuggested, so they fire whenever WPF
      /// requeries commands, not only for this command.
      /// </summary>
      public event System.EventHandler CanExecuteChanged {
        add { CommandManager.RequerySuggested += value; }
        remove { CommandManager.RequerySuggested -= value; }
      }
      /// <summary>
      /// Asks CommandManager to requery every command, not only this one.
      /// </summary>
      public void RaiseCanExecuteChanged() { CommandManager.InvalidateRequerySuggested(); }
    }
}
