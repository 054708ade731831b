using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>The lock screen of the main window: pick an employee and sign in through EmployeeLoginViewModel.</summary>
    public partial class EmployeeLoginView : UserControl
    {
        public EmployeeLoginViewModel Vm { get; }

        public EmployeeLoginView(EmployeeLoginViewModel aVm)
        {
            InitializeComponent();
            Vm = aVm;
            DataContext = aVm;
            aVm.ResetPasswordBox += () => pwdPassword.Clear();
            Loaded += (s, e) => FocusSearch();
        }

        public void FocusSearch()
        {
            txtSearch.Focus();
            Keyboard.Focus(txtSearch);
        }

        private void Password_Changed(object sender, RoutedEventArgs e) => Vm.Password = pwdPassword.Password;
    }
}
