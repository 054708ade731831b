/*
 * Shows a read-only profile of the member held by the main view model and lets the user edit it,
 * change the photo or open table options for that member. The constructor takes the member from
 * CurrentMainViewModel and calls SetMemberInfo, which copies each field into a bound property and
 * puts "_ _" in place of blank text. The edit commands open modal popups, and once ShowDialog
 * returns they refresh those properties or the photo. The view closes through the RequestClose
 * event. TableCommand also closes every other open window except the main one and, when the App
 * has one, the debug window.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Views.Tables;
using Club_BarTender_Wpf.Views;
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class MemberInfoUserControlViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Member shown by this view. It is set only in the constructor and is passed to the edit
        /// and table dialogs and read by FirstLastChar.
        /// </summary>
        private Member mMember;
        #endregion

        #region Public properties
        public string Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                OnPropertyChanged("Note");
            }
        }

        public string LastCheckin
        {
            get { return _LastCheckin; }
            set
            {
                _LastCheckin = value;
                OnPropertyChanged("LastCheckin");
            }
        }

        public BitmapImage BitmapImage
        {
            get { return _BitmapImage; }
            set
            {
                _BitmapImage = value;
                OnPropertyChanged("BitmapImage");
            }
        }

        public string MemberName
        {
            get { return _MemberName; }
            set
            {
                _MemberName = value;
                OnPropertyChanged("MemberName");
            }
        }

        public string Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
                OnPropertyChanged("Address");
            }
        }

        public string MobileNbr
        {
            get { return _MobileNbr; }
            set
            {
                _MobileNbr = value;
                OnPropertyChanged("MobileNbr");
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

        public string BlockMessage
        {
            get { return _BlockMessage; }
            set
            {
                _BlockMessage = value;
                OnPropertyChanged("BlockMessage");
            }
        }

        /// <summary>
        /// Collapsed when the member is not blocked or the block text is blank, so an empty banner
        /// is never shown.
        /// </summary>
        public Visibility BlockMessageVisibility
        {
            get { return _BlockMessageVisibility; }
            set
            {
                _BlockMessageVisibility = value;
                OnPropertyChanged("BlockMessageVisibility");
            }
        }

        public string Subscription
        {
            get { return _Subscription; }
            set
            {
                _Subscription = value;
                OnPropertyChanged("Subscription");
            }
        }

        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        private string _Status;
        private string _Note;
        private string _LastCheckin;
        private BitmapImage _BitmapImage;
        private string _MemberName;
        private string _Address;
        private string _MobileNbr;
        private string _Email;
        private string _BlockMessage;
        private Visibility _BlockMessageVisibility;
        private string _Subscription;
        private int _Id;
        #endregion

        /// <summary>
        /// Close the dialog
        /// </summary>
        public void Close()
        {
            // Raises RequestClose, and does nothing when no handler is attached.
            RequestClose?.Invoke();
        }

        /// <summary>
        /// Without a current member nothing is loaded. The text properties then stay null, and
        /// every Visibility property, including the edit button's, keeps the enum default, Visible.
        /// </summary>
        public MemberInfoUserControlViewModel()
        {
            if (CurrentMainViewModel != null && CurrentMainViewModel.mMember != null)
            {
                mMember = CurrentMainViewModel.mMember;
                // The edit button is shown only to employees allowed to update members.
                // CurrentEmployee is read only inside this branch.
                EditButtonVisibility = CurrentEmployee.AllowMemberUpdate ? Visibility.Visible : Visibility.Collapsed;
                SetMemberInfo(mMember);
            }
        }

        /// <summary>
        /// Raised by Close for whatever owns this view to act on. CloseCommand and TableCommand
        /// both reach it.
        /// </summary>
        public event Action RequestClose;
        /// <summary>
        /// Set the memeber info
        /// </summary>
        public void SetMemberInfo(Member mMember)
        {
            // The parameter hides the field of the same name, so this works on whatever member is
            // passed. EditMemberCommand passes the field again after editing to reload changed
            // values. A null member changes nothing. An exception partway through keeps the
            // properties already set and goes to HandleGeneralError.
            try
            {
                if (mMember != null)
                {
                    MemberName = !string.IsNullOrWhiteSpace(mMember.FullName) ? mMember.FullName : "_ _";
                    Address = !string.IsNullOrWhiteSpace(mMember.FullAddress) ? mMember.FullAddress : "_ _";
                    MobileNbr = !string.IsNullOrWhiteSpace(mMember.MobileNumber) ? mMember.MobileNumber : "_ _";
                    Email = !string.IsNullOrWhiteSpace(mMember.EmailAddress) ? mMember.EmailAddress : "_ _";
                    BlockMessage = mMember.Blocked ? mMember.BlockMessage : string.Empty;
                    // Visibility follows the resulting text, so a blocked member with a blank
                    // message still shows no banner.
                    BlockMessageVisibility = !string.IsNullOrWhiteSpace(BlockMessage) ? Visibility.Visible : Visibility.Collapsed;
                    Id = mMember.MemberId;
                    Subscription = !string.IsNullOrWhiteSpace(mMember.CurrentSub) ? mMember.CurrentSub : "_ _";
                    // The last successful check-in is looked up for the selected point of sale
                    // only. CurrentMainViewModel and its SelectedPosPoint must be non-null here,
                    // or the catch below receives the exception.
                    var lastCheckin = mMember.LastCheckedInSuccess(CurrentMainViewModel.SelectedPosPoint.Id);
                    // The h specifier is the 12-hour clock with no AM/PM marker, so a check-in at
                    // 14:07 shows its time as 2:07 after the day/month/year part.
                    LastCheckin = lastCheckin.HasValue ? lastCheckin.Value.ToString("dd/MM/yyyy h:mm") : "_ _";
                    // With a raw image the photo is shown and the initials placeholder hidden.
                    // Without one the initials show, but BitmapImage keeps any earlier value.
                    if (mMember.ImageRaw != null)
                    {
                        BitmapImage = GetBitmapAsync(mMember.ImageRaw);
                        FirstCharVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        FirstCharVisibility = Visibility.Visible;
                    }
                    Note = !string.IsNullOrWhiteSpace(mMember.Note) ? mMember.Note : "_ _";
                    Status = !string.IsNullOrWhiteSpace(mMember.CheckInMultiMessageLine) ? mMember.CheckInMultiMessageLine : "_ _";
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetMemberInfo");
            }
        }
        /// <summary>
        /// Opens the profile form modally with the current photo preloaded into its view model.
        /// After the dialog closes, a non-null preview is copied back to this view and to the
        /// calculation page's selected member. If the form's DataContext is not the expected view
        /// model, the dialog still opens but nothing is copied back.
        /// </summary>
        private void EditMemberProfile()
        {
            try
            {
                UpdateMemberProfileForm lUpdateMemberProfileForm = new UpdateMemberProfileForm();
                UpdateMemberProfileFormViewModel lUpdateMemberProfileFormViewModel = null;
                if (lUpdateMemberProfileForm != null)
                {
                    if (lUpdateMemberProfileForm.DataContext is UpdateMemberProfileFormViewModel)
                    {
                        lUpdateMemberProfileFormViewModel = (UpdateMemberProfileFormViewModel)lUpdateMemberProfileForm.DataContext;
                        lUpdateMemberProfileFormViewModel.MemberPicturePreview = BitmapImage;
                    }
                }
                Window lCustomWindow = CustomPopupWindow.Create(lUpdateMemberProfileForm, true);
                // The popup window is stored in the control's Tag, which is how the view models
                // here find and close their own popup.
                lUpdateMemberProfileForm.Tag = lCustomWindow;
                // ShowDialog blocks until the popup closes, so the preview read below is the
                // form's final value.
                lCustomWindow.ShowDialog();
                if (lUpdateMemberProfileFormViewModel != null)
                {
                    if (lUpdateMemberProfileFormViewModel.MemberPicturePreview != null)
                    {
                        BitmapImage = lUpdateMemberProfileFormViewModel.MemberPicturePreview;
                        if (CurrentMainViewModel.CalculationPageViewModel.SelectedMember != null)
                        {
                            var aSelectedMember = CurrentMainViewModel.CalculationPageViewModel.SelectedMember;
                            aSelectedMember.BitmapImage = BitmapImage;
                            // Reassigning the same object runs the SelectedMember setter again
                            // after its BitmapImage was changed in place.
                            CurrentMainViewModel.CalculationPageViewModel.SelectedMember = aSelectedMember;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "EditMemberProfile");
            }
        }
        #region Command objects
        /// <summary>
        /// Each command is built on first access and cached in these fields, so bindings keep
        /// getting the same instance.
        /// </summary>
        private ICommand _EditMemberProfileCommand;
        private ICommand closeCommand;
        private ICommand _EditMemberCommand;
        private ICommand tableCommand;

        public Visibility EditButtonVisibility
        {
            get { return _EditButtonVisibility; }
            set
            {
                _EditButtonVisibility = value;
                OnPropertyChanged("EditButtonVisibility");
            }
        }

        public ICommand EditMemberProfileCommand
        {
            get
            {
                if (_EditMemberProfileCommand == null)
                    _EditMemberProfileCommand = new CommandHandler((param) =>
                    {
                        EditMemberProfile();
                    }, true);
                return _EditMemberProfileCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new CommandHandler(param =>
                {
                    Close();

                }, true));
            }
        }

        public ICommand EditMemberCommand
        {
            get
            {
                if (_EditMemberCommand == null)
                    _EditMemberCommand = new CommandHandler((param) =>
                    {
                        // The edit control receives the member object itself. After the modal
                        // dialog returns, SetMemberInfo re-reads that object to show any changes.
                        EditMemberInfoUserControl lMessageFormControl = new EditMemberInfoUserControl(mMember);
                        Window lMessageFormWindow = CustomPopupWindow.Create(lMessageFormControl, true);
                        lMessageFormControl.Tag = lMessageFormWindow;
                        lMessageFormWindow.ShowDialog();
                        SetMemberInfo(mMember);
                    }, true);
                return _EditMemberCommand;
            }
        }
        public ICommand TableCommand
        {
            get
            {
                return tableCommand ?? (tableCommand = new CommandHandler(param =>
                {
                    // Table options are opened for this member wrapped in a PosTableMemberButton.
                    // After that dialog closes, this view raises RequestClose, then the remaining
                    // popups are closed.
                    ChooseTableOptionsFormUserControl lChooseTableOptionsFormUserControl = new ChooseTableOptionsFormUserControl(new PosTableMemberButton(mMember));
                    Window lMessageFormWindow = CustomPopupWindow.Create(lChooseTableOptionsFormUserControl, true);
                    lChooseTableOptionsFormUserControl.Tag = lMessageFormWindow;
                    lMessageFormWindow.ShowDialog();
                    Close();
                    // Every window except the main one is closed. If the App has a debug window it
                    // is left open, otherwise no window is spared. If App.Current is not the App
                    // type, neither branch closes anything.
                    foreach (Window window in App.Current.Windows)
                    {
                        if (window != App.Current.MainWindow)
                        {
                            if (App.Current is App app && app.mDebugFormWindow == null)
                            {
                                window.Close();
                            }
                            else if (App.Current is App app2 && window != app2.mDebugFormWindow)
                            {
                                window.Close();
                            }
                        }
                    }
                }, true));
            }
        }

        private Visibility _FirstCharVisibility;
        /// <summary>
        /// Visible when the member has no photo, so the initials from FirstLastChar stand in for
        /// it.
        /// </summary>
        public Visibility FirstCharVisibility
        {
            get { return _FirstCharVisibility; }
            set { _FirstCharVisibility = value; OnPropertyChanged("FirstCharVisibility"); }
        }

        /// <summary>
        /// Joins the upper-cased first letters of FullName and Name: a FullName starting with "a"
        /// and a Name starting with "b" give "AB", and an empty part adds nothing. It reads the
        /// mMember field, so a member must be loaded, and it raises no change notification of its
        /// own.
        /// </summary>
        public string FirstLastChar
        {
            get
            {
                return string.Join("", new string[]
                {
                     string.IsNullOrEmpty(mMember.FullName) ? "" : mMember.FullName.ToUpper().First().ToString(), string.IsNullOrEmpty(mMember.Name) ? "" : mMember.Name.ToUpper().First().ToString()
                });
            }
        }

        private Visibility _EditButtonVisibility;

        #endregion
    }
}
