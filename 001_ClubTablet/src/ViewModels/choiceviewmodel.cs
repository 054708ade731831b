using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using ClubTablet.Views;
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Input;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.ViewModels
{
    /// <summary>
    /// View model for the Choice.xaml view, responsible for managing user choices.
    /// </summary>
    public class ChoiceViewModel : BaseViewModel
    {
        #region Properties

        // Commands
        private ICommand _UpgradeSubCommand;
        private ICommand _NewSubCommand;
        private ICommand _HomeCommand;
        private ICommand _BackCommand;
        private ICommand _Freeze_SubCommand;
        bool _IsbtnUpgrade_SubEnabled = true;

        #endregion Properties

        #region Methods

        public ChoiceViewModel()
        {

            // Upgrading needs a current subscription, so the button is disabled when there is
            // none. This reads MemberChoice.GlobalValues without a null check, and ExitForm sets
            // it to null.
            if (MemberChoice.GlobalValues.CurrentMemberSub == null)
            {
                IsbtnUpgrade_SubEnabled = false;
            }
        }
        public bool IsbtnUpgrade_SubEnabled
        {
            get { return _IsbtnUpgrade_SubEnabled; }
            set { _IsbtnUpgrade_SubEnabled = value; OnPropertyChanged(nameof(IsbtnUpgrade_SubEnabled)); }
        }
        /// <summary>
        /// Handles the click event for the "New Subscription" button.
        /// </summary>
        private void btnNew_Sub_Click()
        {
            try
            {

                if (CurrentMainViewModel == null) return;
                CurrentMainViewModel.NavigationService.Navigate(new NewSubscription());

            }
            catch (Exception er)
            {
                HandleGeneralError(er, nameof(btnNew_Sub_Click));
            }
        }

        /// <summary>
        /// Handles the click event for the "Back" button.
        /// </summary>
        private void btnBack_Click()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception er)
            {
                HandleGeneralError(er, nameof(btnBack_Click));
            }
        }

        private void ExitForm(string returnvalue = null)
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                // The handler is removed on every callback, before the result is checked.
                // Otherwise each Home press would add another handler, and later prompts would run
                // ExitForm several times.
                MyDialogViewModel.LastPromptvalue -= ExitForm;
                // A declined prompt arrives as "False" and keeps the user on this screen.
                if (returnvalue == "False") return;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MemberChoice.GlobalValues.Clear();
                    MemberChoice.GlobalValues = null;

                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        // Goes back to the first page, then removes every back entry, so the next
                        // session starts with an empty history.
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }

                        var entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();

                        while (entry != null)
                        {
                            entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }
                    }


                });
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ExitForm));
            }

        }

        /// <summary>
        /// Handles the click event for the "Home" button.
        /// </summary>
        private void btnHome_Click()
        {
            try
            {
                // The prompt answers asynchronously, so ExitForm is attached to LastPromptvalue
                // and receives the answer as a string.
                MyDialogViewModel.Prompt((Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage)), "", "", InputType.OkNok);
                MyDialogViewModel.LastPromptvalue += ExitForm;


            }
            catch (Exception er)
            {
                HandleGeneralError(er, nameof(btnHome_Click));
            }
        }

        /// <summary>
        /// Handles the click event for the "Upgrade Subscription" button.
        /// </summary>
        private void btnUpgrade_Sub_Click()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                CurrentMainViewModel.NavigationService.Navigate(new UpgradeWindow());
            }
            catch (Exception er)
            {
                HandleGeneralError(er, nameof(btnUpgrade_Sub_Click));
            }

        }
        /// <summary>
        /// Handles the click event for the "Freeze Subscription" button.
        /// </summary>
        private void btFreeze_Sub_Click()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                CurrentMainViewModel.NavigationService.Navigate(new FreezeSubscription());
            }
            catch (Exception er)
            {
                HandleGeneralError(er, nameof(btFreeze_Sub_Click));
            }

        }
        #endregion Methods
        #region Commands

        /// <summary>
        /// Command to handle the click event of the "Upgrade Subscription" button.
        /// </summary>
        public ICommand UpgradeSubCommand
        {
            get
            {
                return _UpgradeSubCommand ?? (_UpgradeSubCommand = new CommandHandler((param) => btnUpgrade_Sub_Click(),
                        true
                ));
            }
        }
        /// <summary>
        /// Command to handle the click event of the "New Subscription" button.
        /// </summary>
        public ICommand NewSubCommand
        {
            get
            {
                return _NewSubCommand ?? (_NewSubCommand = new CommandHandler((param) => btnNew_Sub_Click(),
                        true
                ));
            }
        }
        /// <summary>
        /// Command to handle the click event of the "Home" button.
        /// </summary>
        public ICommand HomeCommand
        {
            get
            {
                return _HomeCommand ?? (_HomeCommand = new CommandHandler((param) => btnHome_Click(),
                        true
                ));
            }
        }

        /// <summary>
        /// Command to handle the click event of the "Back" button.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return _BackCommand ?? (_BackCommand = new CommandHandler((param) => btnBack_Click(),
                    true
                ));
            }
        }
        /// <summary>
        /// Command to handle the click event of the "Freeze_Sub" button.
        /// </summary>
        public ICommand Freeze_SubCommand
        {
            get
            {
                return _Freeze_SubCommand ?? (_Freeze_SubCommand = new CommandHandler((param) => btFreeze_Sub_Click(),
                       true
                ));
            }
        }
        #endregion Commands
    }
}
