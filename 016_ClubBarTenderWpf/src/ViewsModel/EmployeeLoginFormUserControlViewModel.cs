/*
 * Lets a bartender sign in by typing a password into a box that shows only asterisks, while the
 * real characters are kept separately. The view binds to Password, whose setter works out each
 * keystroke from the change in length, updates EmployeePassword to match and then swaps the bound
 * text for the same number of asterisks. LoginCommand runs Login, which looks the password up
 * among the connected user's employees and checks the match in through the main view model. On
 * success it closes the window held in the control's Tag; on a miss it shows the error and puts
 * focus back in the password box. Either way, both password values are cleared afterwards.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Views;
namespace Club_BarTender_Wpf.ViewsModel
{
    public class EmployeeLoginFormUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// The view this model drives: Login uses it to refocus the password box, and Close reads
        /// its Tag to find the hosting window.
        /// </summary>
        private EmployeeLoginFormUserControl lEmployeeLoginFormUserControl;
        /// <summary>
        /// Holds the real characters typed so far and starts out null. The masked Password text is
        /// always rebuilt from its length.
        /// </summary>
        private string _EmployeePassword;
        private string _Password = string.Empty;
        private bool _IsLoginButtonEnabled;
        private Visibility _ErrorMessageVisibility = Visibility.Collapsed;
        private ICommand loginCommand;
        private ICommand closeCommand;

        public EmployeeLoginFormUserControlViewModel(EmployeeLoginFormUserControl employeeLoginFormUserControl)
        {
            lEmployeeLoginFormUserControl = employeeLoginFormUserControl;
        }

        public string EmployeePassword
        {
            get => _EmployeePassword;
            set
            {
                _EmployeePassword = value;
                IsLoginButtonEnabled = !string.IsNullOrWhiteSpace(value);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ErrorMessageVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(nameof(EmployeePassword));
            }
        }

        public string Password
        {
            get => _Password;
            set
            {
                if (value == _Password)
                {
                    return;
                }
                // Keystrokes are inferred by comparing lengths with the masked text. For example,
                // with "**" held for "ab", typing c sends "**c", so 'c' is appended and "***" is
                // stored. A backspace then sends "**", so EmployeePassword is cut back to "ab".
                if (value.Length < _Password.Length)
                {
                    if (EmployeePassword.Length > 0)
                    {
                        EmployeePassword = EmployeePassword.Substring(0, value.Length);
                    }
                }
                else if (value.Length > _Password.Length)
                {
                    char c = value[value.Length - 1];
                    EmployeePassword += c;
                }
                else
                {
                    // A text of the same length that still differs, such as a selection
                    // overwritten by one character, cannot be mapped to single keystrokes, so the
                    // whole entry is dropped.
                    EmployeePassword = string.Empty;
                }
                // The view shows only asterisks, so the real characters live only in
                // EmployeePassword. The next setter call compares against this masked string,
                // which is why it must stay the same length as the real entry.
                _Password = new string('*', EmployeePassword.Length);
                IsLoginButtonEnabled = !string.IsNullOrWhiteSpace(EmployeePassword);
                OnPropertyChanged(nameof(Password));
            }
        }

        public Visibility ErrorMessageVisibility
        {
            get => _ErrorMessageVisibility;
            set
            {
                _ErrorMessageVisibility = value;
                OnPropertyChanged(nameof(ErrorMessageVisibility));
            }
        }
        public bool IsLoginButtonEnabled
        {
            get => _IsLoginButtonEnabled;
            set
            {
                _IsLoginButtonEnabled = value;
                OnPropertyChanged(nameof(IsLoginButtonEnabled));
            }
        }
        public void Login()
        {
            try
            {
                // When there is no main view model, no check is made, but the entry is still
                // cleared below.
                if (!string.IsNullOrWhiteSpace(EmployeePassword) && CurrentMainViewModel != null)
                {
                    if (CheckPassword())
                    {
                        ErrorMessageVisibility = Visibility.Collapsed;
                        Close();
                    }
                    else
                    {
                        ErrorMessageVisibility = Visibility.Visible;
                        lEmployeeLoginFormUserControl?.FocusPasswordTextBox();
                    }
                }
                // EmployeePassword is cleared first, so resetting Password takes the shortening
                // branch with nothing left to cut, and both values end up empty.
                EmployeePassword = string.Empty;
                Password = string.Empty;
            }
            catch (Exception exception)
            {
                EmployeePassword = string.Empty;
                Password = string.Empty;
                HandleGeneralError(exception, "Login");
            }
        }
        private bool CheckPassword()
        {
            try
            {
                if (string.IsNullOrEmpty(EmployeePassword))
                {
                    return false;
                }
                // A lookup is made only when no employee is signed in yet; otherwise the result is
                // false. A thrown exception also gives false, which makes Login show the error
                // message.
                if (CurrentEmployee == null)
                {
                    Drabezo.TorveNo.BusinessLayer.Employee lEmployee = null;
                    if (lEmployee == null)
                    {
                        lEmployee = ConnectedUser.Employees.FindByPasswordBartender(EmployeePassword);
                    }
                    if (lEmployee != null)
                    {
                        CurrentMainViewModel.CheckInEmployee(EmployeePassword, false, lEmployee);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private void Close()
        {
            try
            {
                // Without a Window in the control's Tag, nothing is closed.
                if (lEmployeeLoginFormUserControl != null && lEmployeeLoginFormUserControl.Tag != null)
                {
                    Window lWindow = (lEmployeeLoginFormUserControl.Tag as Window);
                    lWindow?.Close();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Close");
            }
        }
        public ICommand LoginCommand => loginCommand ?? (loginCommand = new CommandHandler(delegate (object param)
        {
            Login();
        }, true));

        public ICommand CloseCommand => closeCommand ?? (closeCommand = new CommandHandler(delegate (object param)
        {
            Close();
        }, true));
    }
}
