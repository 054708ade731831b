/*
 * Collects a guest's name and contact details and, on OK, creates a member record and checks the
 * new member in. AddGuest needs a first name and marks the field red when it is blank. It passes
 * the other fields to MemberFactory.AddMember with fixed placeholder values for what the form does
 * not ask for. On success it checks the new member in by the created id and raises RequestClose;
 * on failure it shows the returned message and leaves the form open. CloseCommand clears
 * IsOkButtonPressed and closes without saving.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class GuestFormUserControlViewModel : BaseViewModel
    {
        public event Action RequestClose;

        private bool _IsOkButtonPressed;
        private ICommand _CloseCommand;
        private string _FirstName = "";
        private string _LastName = "";
        private string _Email = "";
        private string _Mobile = "";
        /// <summary>
        /// The first-name field starts with the resource highlight brush, and keeps it until
        /// AddGuest sets it to red or transparent.
        /// </summary>
        private System.Windows.Media.Brush _FirstNameBackground = (System.Windows.Media.Brush)Application.Current.Resources["SelectedItemBackGround"];
        private ICommand _OKCommand;

        public GuestFormUserControlViewModel()
        {
        }

        public bool IsOkButtonPressed
        {
            get => _IsOkButtonPressed; set
            {
                _IsOkButtonPressed = value;
                OnPropertyChanged(nameof(IsOkButtonPressed));
            }

        }

        public string FirstName
        {
            get => _FirstName;
            set
            {
                _FirstName = value;
                OnPropertyChanged(nameof(FirstName));
            }

        }

        public string LastName
        {
            get => _LastName;
            set
            {
                _LastName = value;
                OnPropertyChanged(nameof(LastName));
            }

        }

        public string Email
        {
            get => _Email;
            set
            {
                _Email = value;
                OnPropertyChanged(nameof(Email));
            }

        }

        public string Mobile
        {
            get => _Mobile;
            set
            {
                _Mobile = value;
                OnPropertyChanged(nameof(Mobile));
            }

        }

        public System.Windows.Media.Brush FirstNameBackground
        {
            get => _FirstNameBackground;
            set
            {
                _FirstNameBackground = value;
                OnPropertyChanged(nameof(FirstNameBackground));
            }

        }

        public void Close()
        {
            RequestClose?.Invoke();
        }

        public void AddGuest()
        {
            try
            {
                // A blank or whitespace-only first name stops the save, and only the background
                // shows why.
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    FirstNameBackground = System.Windows.Media.Brushes.Red;
                    return;
                }
                FirstNameBackground = System.Windows.Media.Brushes.Transparent;
                DateTime TJN = new DateTime(1900, 1, 1); int? lNull = null;
                // Only the first and last names, mobile and email come from the form. The culture,
                // club and employee name come from the signed-in context, and the rest are empty
                // strings, nulls, a fixed birth date and an unknown gender.
                ReturnModel<Member> lReturn = ConnectedUser.MemberFactory.AddMember(ref lNull, "", FirstName, LastName, "", "", "", TJN, "", Mobile, Email, "", ConnectedUser.CultureId, GenderType.Unknown, CurrentEmployee.FullName, Club.Id, null, null, null, null, "", "", true, null);
                // On any error code nothing is checked in, and the form stays open showing the
                // error message.
                if (lReturn.ReturnCode != ReturnCodes.NoError)
                {
                    MessageBox.Show(lReturn.Message);
                    return;
                }
                // The new member's id is passed as a string, and the window closes only after the
                // check-in call returns.
                CurrentMainViewModel.CheckIn(lReturn.IdCreated.ToString(), true, false, true);
                Close();
            }
            catch (Exception exception)
            {
                HandleGeneralError(exception, "AddGuest");
            }
        }

        /// <summary>
        /// This closes without saving and marks the form as not confirmed.
        /// </summary>
        public ICommand CloseCommand => _CloseCommand ?? (_CloseCommand = new CommandHandler(delegate (object param)
        {
            IsOkButtonPressed = false;
            Close();
        }, true));

        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new CommandHandler(delegate (object param)
        {
            AddGuest();
        }, true));
    }
}
