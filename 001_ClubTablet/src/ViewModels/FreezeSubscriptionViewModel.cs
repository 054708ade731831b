/*
 * Runs the page where a member picks a freeze period for a subscription. Choosing a start date
 * enables the end date and sets it one week later, and setting the end date shows Next. Next asks
 * for confirmation through the shared dialog. A positive answer shows a summary of the chosen
 * dates and returns the navigation to its first page with an empty back stack. Home asks whether
 * to close the session and, on a positive answer, clears the shared session in the same way.
 */
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Utilities;
using ClubTablet.Views;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.ViewModels
{
    // Inside the namespace, so GlobalValues names the shared session before the type of that name.
    using static ClubTablet.Views.MemberChoice;
    public class FreezeSubscriptionViewModel : BaseViewModel
    {
        public FreezeSubscriptionViewModel()
        {
            // Next stays hidden and the end date disabled until a start date is chosen.
            btnNextVisibility = Visibility.Hidden;
            IsEnaDateEnabled = false;
            SetAllowedDatesFrom();
        }

        #region Properties

        private DateTime _StartDate;

        public DateTime StartDate
        {
            get { return _StartDate; }
            // StartDateChanged runs before the change notification, so EndDate, and with it Next,
            // are already updated when StartDate is announced.
            set { _StartDate = value; StartDateChanged(); OnPropertyChanged("StartDate"); }
        }
        private DateTime _EndDate;

        public DateTime EndDate
        {
            get { return _EndDate; }
            // Any EndDate assignment, including the one from SetAllowedDatesTo, makes Next
            // visible.
            set { _EndDate = value; EndDateChanged(); OnPropertyChanged("EndDate"); }
        }
        private bool _IsEnaDateEnabled;

        public bool IsEnaDateEnabled
        {
            get { return _IsEnaDateEnabled; }
            set { _IsEnaDateEnabled = value; OnPropertyChanged("IsEnaDateEnabled"); }
        }

        private Visibility _btnNextVisibility;

        public Visibility btnNextVisibility
        {
            get { return _btnNextVisibility; }
            set { _btnNextVisibility = value; OnPropertyChanged("btnNextVisibility"); }
        }
        #endregion

        private void SetAllowedDatesFrom()
        {
            try
            {
                // Builds the Friday of each of the next eleven weeks, counting weeks from Sunday.
                // On a Wednesday, (int)DayOfWeek is 3, so the shift is −3 + 5 = +2 days. On a
                // Saturday it is −6 + 5 = −1, which gives the day before.
                var allowedweeks = new List<DateTime>();
                for (int i = 0; i <= 10; i++)
                {
                    var date = DateTime.Now.AddDays(i * 7);
                    allowedweeks.Add(date.AddDays(-(int)date.DayOfWeek + (int)DayOfWeek.Friday).Date);
                }
                var minintervalvacation = allowedweeks.First();
                var maxintervalvacation = allowedweeks.Last();
                var notallowedweeks = new List<DateTime>();
                // Every day from today through 300 days ahead that is not one of those Fridays is
                // collected.
                for (int i = 0; i <= 300; i++)
                {
                    var date = DateTime.Now.AddDays(i);
                    if (!allowedweeks.Contains(date.Date)) notallowedweeks.Add(date.Date);

                }

                foreach (var item in notallowedweeks)
                {

                }
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "SetAllowedDatesFrom");
            }

        }
        private void SetAllowedDatesTo()
        {
            try
            {
                // The end date is set to exactly seven days after the start date.
                EndDate = ((DateTime)StartDate).AddDays(7);
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "SetAllowedDatesTo");
            }
        }
        private void btnBack_Click()
        {
            try
            {

                if (CurrentMainViewModel != null) CurrentMainViewModel.NavigationService.GoBack();

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnBack_Click");
            }
        }
        private void btnNext_Click()
        {
            try
            {
                // The confirmation prompt is shown and FinishFreeze runs only once the answer
                // is positive.
                MyDialogViewModel.LastPromptvalue += FreezeConfirmed;
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("FreezeConfirm", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("Confirmation", GlobalValues.GlobalLanguage), "", InputType.OkNok, null, false);
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnNext_Click");
            }
        }
        private void FreezeConfirmed(string returnvalue = null)
        {
            try
            {
                // Detaches first so one dialog answer triggers the freeze only once; "False" is
                // the negative answer.
                MyDialogViewModel.LastPromptvalue -= FreezeConfirmed;
                if (returnvalue == "False") return;
                // FinishFreeze runs on the UI thread because it shows a dialog and drives
                // navigation.
                Application.Current.Dispatcher.Invoke(new Action(() => FinishFreeze()));
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "FreezeConfirmed");
            }
        }
        private void FinishFreeze()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                // The summary shows both dates in the short date format of the current culture,
                // joined by the translated word for "until".
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("FreezeSaved", GlobalValues.GlobalLanguage), string.Format(" {0:d} ", StartDate) + Translate.TranslateCodeBehind("Until", GlobalValues.GlobalLanguage) + string.Format(" {0:d}", EndDate), "Freeze saved", InputType.Ok, null, false);

                // Goes back to the first page, then empties the back stack; RemoveBackEntry
                // returns null once nothing is left.
                if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                {
                    while (CurrentMainViewModel.NavigationService.CanGoBack)
                    {
                        CurrentMainViewModel.NavigationService.GoBack();
                    }

                    //didn't want back arrow in directions of these choices
                    var entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                    while (entry != null)
                    {
                        entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                    }

                }
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "FinishFreeze");
            }
        }
        private void StartDateChanged()
        {
            try
            {
                IsEnaDateEnabled = true;
                SetAllowedDatesTo();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "StartDateChanged");
            }
        }
        private void EndDateChanged()
        {
            try
            {
                btnNextVisibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "EndDateChanged");
            }
        }

        private void ExitForm(string returnvalue = null)
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                // Detaches itself so a single answer is handled once; any answer other than
                // "False" clears and drops the shared session on the UI thread and resets
                // navigation.
                MyDialogViewModel.LastPromptvalue -= ExitForm;
                if (returnvalue == "False") return;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    GlobalValues.Clear();
                    GlobalValues = null;
                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }

                        //didn't want back arrow in directions of these choices
                        var entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        while (entry != null)
                        {
                            entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }

                    }
                }));


            }

            catch (Exception e)
            {
                HandleGeneralError(e, "ExitForm");
            }

        }

        private void btnHome_Click()
        {
            try
            {
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage), "", "", InputType.OkNok, null, false);
                // ExitForm is attached here after the prompt has been requested, and it detaches
                // itself when it runs.
                MyDialogViewModel.LastPromptvalue += ExitForm;

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnHome_Click");
            }
        }

        #region ICommands
        private ICommand _BackCommand;
        public ICommand BackCommand
        {
            get
            {
                return _BackCommand ??= new CommandHandler(param => btnBack_Click(), true);
            }
        }
        private ICommand _NextCommand;
        public ICommand NextCommand
        {
            get
            {
                return _NextCommand ??= new CommandHandler(param => btnNext_Click(), true);
            }
        }

        private ICommand _HomeCommand;
        public ICommand HomeCommand
        {
            get
            {
                return _HomeCommand ??= new CommandHandler(param => btnHome_Click(), true);
            }
        }
        #endregion


    }
}
