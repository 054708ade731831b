using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Employee sign-in (password or PIN) on the desk; in picker mode choosing an account is enough.
    /// A badge scan or the admin chord signs in an employee that is checked elsewhere.
    /// </summary>
    public partial class EmployeeLoginWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly EmployeeLoginViewModel _vm;
        private readonly Func<string, bool> _prevSink;

        public EmployeeLoginWindow(ConnectedUser aUser, bool aPickerMode)
        {
            InitializeComponent();
            _user = aUser;
            _vm = new EmployeeLoginViewModel(aUser, aPickerMode);
            _vm.SignedIn += () => DialogResult = true;
            _vm.ResetPasswordBox += () => pwdBox.Clear();
            DataContext = _vm;
            foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "C", "0", "⌫" })
            {
                var b = new Button { Content = key, MinHeight = 52, Margin = new Thickness(3), FontSize = 20 };
                b.Command = key == "C" ? _vm.PinClearCommand : key == "⌫" ? _vm.PinBackspaceCommand : _vm.PinKeyCommand;
                b.CommandParameter = key;
                pinPad.Children.Add(b);
            }
            SizeChanged += (s, e) => _vm.AccountColumns = Math.Max(2, (int)(ActualWidth / 240));
            PreviewKeyDown += OnKey;
            if (!aPickerMode)
            {
                _prevSink = ScannerDispatch.ModalSink;
                ScannerDispatch.ModalSink = OnScan;
                Closed += (s, e) => ScannerDispatch.ModalSink = _prevSink;
            }
        }

        /// <summary>The chosen employee (picker mode), or the one that signed in.</summary>
        public Employee Result => _vm.Result;

        private void PwdBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _vm.Password = pwdBox.Password;
        }

        private void OnKey(object sender, KeyEventArgs e)
        {
            if (_user != null && AdminHotkey.IsChord(e, _user))
            {
                e.Handled = true;
                string error;
                Employee emp = AdminHotkey.ResolveEmployee(_user, out error);
                if (emp != null) _vm.AdminSignIn(emp); else _vm.RejectScan(error);
                return;
            }
            // Digits typed on a keyboard go to the PIN pad; other keys are left alone.
            if (!_vm.IsPin) return;
            if (e.Key >= Key.D0 && e.Key <= Key.D9) { _vm.PinKeyCommand.Execute(((int)(e.Key - Key.D0)).ToString()); e.Handled = true; }
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) { _vm.PinKeyCommand.Execute(((int)(e.Key - Key.NumPad0)).ToString()); e.Handled = true; }
            else if (e.Key == Key.Back) { _vm.PinBackspaceCommand.Execute(null); e.Handled = true; }
        }

        /// <summary>A scanned employee badge signs in, when the employee may use this app.</summary>
        private bool OnScan(string code)
        {
            if (_user == null) return false;
            Employee emp = null;
            try { emp = _user.Employees.FindByBarcode(code); } catch { }
            if (emp == null) { _vm.RejectScan(T.Get("msgEmployeeNotFound", code)); return true; }
            if (!EmployeeAccess.CanSignIn(emp)) { _vm.RejectScan(T.Get("msgEmployeeNoAccessToApp", emp.FullName)); return true; }
            _vm.AdminSignIn(emp);
            return true;
        }
    }
}
