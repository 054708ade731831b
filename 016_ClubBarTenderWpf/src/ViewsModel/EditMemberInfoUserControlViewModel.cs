/*
 * Edits a member's first name, last name, email and mobile number, and writes them back to the
 * same Member object. The constructor copies the four values into bindable properties. OKCommand
 * runs UpdateMember, which assigns the values back, calls Update with the current employee's name
 * and then raises RequestClose. CloseCommand only closes, without assigning the edited values
 * back.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using System;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class EditMemberInfoUserControlViewModel : BaseViewModel
    {
        #region Declarations
        private string _FirstName = "";
        private string _LastName = "";
        private string _Email = "";
        private string _Mobile = "";
        /// <summary>
        /// The member being edited; when it is null the fields stay empty and OK only closes.
        /// </summary>
        Member mMember;
        #endregion
        public event Action RequestClose;

        public EditMemberInfoUserControlViewModel(Member aMember)
        {
            mMember = aMember;
            if (mMember != null)
            {
                FirstName = mMember.Firstname;
                // LastName maps to Member.Name, and UpdateMember maps it back the same way.
                LastName = mMember.Name;
                Email = mMember.EmailAddress;
                Mobile = mMember.MobileNumber;
                mMember.Update(CurrentEmployee.FullName);
            }
        }
        #region Properties
        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        public string LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                OnPropertyChanged("LastName");
            }
        }
        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                OnPropertyChanged("Email");
            }
        }
        public string Mobile
        {
            get { return _Mobile; }
            set
            {
                _Mobile = value;
                OnPropertyChanged("Mobile");
            }
        }

        #endregion

        #region Methods
        public void Close()
        {
            var handler = RequestClose;
            handler?.Invoke();
        }
        public void UpdateMember()
        {
            try
            {
                if (mMember != null)
                {
                    // Values are copied without checks, so a cleared field overwrites the stored
                    // value.
                    mMember.Firstname = FirstName;
                    mMember.Name = LastName;
                    mMember.EmailAddress = Email;
                    mMember.MobileNumber = Mobile;
                    mMember.Update(CurrentEmployee.FullName);
                }
                // Closes whether or not a member was set, but not when Update throws, because the
                // catch skips this line.
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "UpdateMember");
            }
        }
        #endregion

        #region Commands

        #region OKCommand
        ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                return _OKCommand ?? (_OKCommand = new CommandHandler(
                  param =>
                  {
                      UpdateMember();
                      return;
                  },
                  true));
            }
        }
        #endregion

        #region CloseCommand
        ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                return _CloseCommand ?? (_CloseCommand = new CommandHandler(
                  param =>
                  {
                      Close();
                      return;
                  },
                  true));
            }
        }
        #endregion

        #endregion
    }
}
