using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// The employee who uses Club Maintenance signs in with his password or pin code; only
    /// employees that MaintenanceAccess lists are offered, and every attempt is written to the
    /// login history as a Club Maintenance login.
    /// </summary>
    public partial class SignInWindow : Window
    {
        private readonly ConnectedUser _user;

        /// <summary>The signed-in employee once the dialog returns true.</summary>
        public Employee Employee { get; private set; }

        public SignInWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            Club lClub = aUser.CurrentClub;
            cmbEmployee.ItemsSource = aUser.Employees.Where(e => MaintenanceAccess.IsListed(e, lClub)).OrderBy(e => e.FullName).ToList();
            if (cmbEmployee.Items.Count == 0)
            {
                ShowError(T.Get("msgNoSettingsEmployees"));
            }
            else
            {
                cmbEmployee.SelectedIndex = 0;
            }
            Loaded += (s, e) => txtPassword.Focus();
        }

        private void SignIn_Click(object sender, RoutedEventArgs e)
        {
            Employee lEmployee = cmbEmployee.SelectedItem as Employee;
            if (lEmployee == null)
            {
                ShowError(T.Get("msgPleaseSelectAnyAccount"));
                return;
            }
            string lSecret = txtPassword.Password ?? string.Empty;
            int lClubId = _user.CurrentClub?.Id ?? 0;
            string lVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            bool lPin = lEmployee.HasLoginCode && lSecret.Length > 0 && lSecret.All(char.IsDigit) && lSecret.Length < 10;
            bool lOk = lPin
                ? lEmployee.LoginEmployeeCode(int.Parse(lSecret), lClubId, AppType.CLUBMAINTENANCE, Environment.MachineName, "pincode", lVersion)
                : lEmployee.LoginEmployee(lSecret, lClubId, AppType.CLUBMAINTENANCE, Environment.MachineName, "password", lVersion);
            if (!lOk)
            {
                ShowError(T.Get(lPin ? "msgWrongPinCode" : "msgWrongPassword"));
                txtPassword.Clear();
                return;
            }
            string lError = MaintenanceAccess.SignInError(lEmployee, _user.CurrentClub);
            if (lError != null)
            {
                ShowError(lError);
                return;
            }
            _user.CurrentEmployee = lEmployee;
            Audit.Log(_user, "auditSignIn", string.Empty, lEmployee.FullName, lClubId);
            Employee = lEmployee;
            DialogResult = true;
        }

        private void ShowError(string aText)
        {
            lblError.Text = aText;
            lblError.Visibility = Visibility.Visible;
        }
    }
}
