/*
 * Looks up an existing club member by e-mail address or numeric ID and grants that member a free
 * month from the kiosk. The Next command searches for the member and refuses two cases: the member
 * now being enrolled, and members tied to a family arrangement. For any other match it fills the
 * display fields and caches the latest subscription end date. The Add command then either adds a
 * one-month subscription at once or, when that date is not in the future, asks whether to send the
 * member into the existing-member subscription flow. The found member and the cached date are the
 * state the two commands share, and the Add button only becomes visible after a successful search.
 * Failures are reported through CurrentMainViewModel and mostly end in ExitForm, which clears the
 * shared MemberChoice values and empties the navigation history.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using ClubTablet.Views;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ClubTablet.ViewModels
{
    public class AddFreeMonthViewModel : BaseViewModel
    {

        /// <summary>
        /// Bound search text, read as a member ID when IsIDChecked is true and as an e-mail address
        /// otherwise.
        /// </summary>
        private string _txtInput = "";
        private string _txtLastname = "";
        private string _txtFirstname = "";
        private string _txtEmail = "";
        private string _txtDateofbirth = "";

        // Commands        
        private ICommand _NextCommand;
        private ICommand _ExitCommand;
        private ICommand _AddCommand;

        /// <summary>
        /// Member from the last lookup; btn_Add_Click acts on it, and a refused lookup still leaves
        /// it set while ResetFields hides the Add button.
        /// </summary>
        private Member thismember;
        /// <summary>
        /// Latest subscription end date of the found member, reset to DateTime.MinValue on each
        /// successful search; btn_Add_Click compares it with DateTime.Now.
        /// </summary>
        private DateTime cachedDateTime;
        private BitmapImage _pic_Photo;
        private Visibility _picPhotoVisibility;
        private Visibility _btnAddVisibility;
        private string _btnAddContent = "";
        /// <summary>
        /// Search-mode flags bound to the view; btn_Next_Click reads only IsIDChecked, so any state
        /// other than true takes the e-mail path.
        /// </summary>
        bool _IsEmailChecked;
        bool _IsIDChecked;
        private string _btnNextContent = "";
        private string _lblEmailSearchContent = "";
        private string _lblIDSearchContent = "";

        private void btn_Next_Click()
        {
            try
            {
                CurrentMainViewModel?.SetInformation("Search Member", Drabezo.TorveNo.BusinessLayer.MessageType.Success);

                if (IsIDChecked == true)
                {
                    // TryParse fails on null, empty, non-digit or out-of-range text, so "abc" and
                    // "99999999999" both reach the invalid-input dialog below.
                    bool isNumeric = int.TryParse(txtInput, out int n);
                    if (txtInput != null && txtInput != "" && isNumeric == true)
                    {
                        thismember = TorveNoUtility.GetMember(n);
                        if (thismember == null)
                        {
                            string inputsearch = Translate.TranslateCodeBehind("Lid niet gevondent", GlobalValues.GlobalLanguage) ?? "";
                            StartDialog(inputsearch);
                            ResetFields();
                        }
                        else if (thismember.MemberId == MemberChoice.GlobalValues.CurrentMember.MemberId)
                        {
                            // Reached when the match has the same MemberId as
                            // MemberChoice.GlobalValues.CurrentMember; that member is refused and
                            // the fields are cleared.
                            string inputsearch = Translate.TranslateCodeBehind("Lid is hetzelfde als het ingeschreven lid", GlobalValues.GlobalLanguage) ?? "";
                            StartDialog(inputsearch);
                            ResetFields();
                        }
                        else if (thismember.CountChildMembers != 0 || thismember.HasParentMemberId)
                        {
                            // A member with any child members or with a parent member is refused,
                            // so CountChildMembers of 2 or HasParentMemberId true both end here.
                            string inputsearch = Translate.TranslateCodeBehind("Lid heeft een familie Abo Formule, Maand kan niet toegekend worden", GlobalValues.GlobalLanguage) ?? "";
                            StartDialog(inputsearch);
                            ResetFields();
                        }
                        else
                        {
                            if (thismember != null)
                            {
                                // Fills the display fields and shows the Add button; the end-date
                                // scan below then prepares the value btn_Add_Click decides on.
                                LoadMemberData(thismember);

                                // Example: subscriptions ending 15 March and 30 June leave 30 June
                                // here; with no subscriptions the value stays DateTime.MinValue,
                                // which Add treats as having no current subscription.
                                cachedDateTime = DateTime.MinValue;
                                if (thismember.Subscriptions != null)
                                {
                                    foreach (var sub in thismember.Subscriptions.Items)
                                    {
                                        // If EndDate is a nullable date without a value, the
                                        // lifted comparison is false, so the cast below only runs
                                        // on a real date.
                                        if (cachedDateTime < sub.EndDate)
                                        {
                                            cachedDateTime = (DateTime)sub.EndDate;
                                        }
                                    }
                                }
                                CurrentMainViewModel?.SetInformation("MemberFound", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                            }
                            else
                            {
                                string inputsearch = Translate.TranslateCodeBehind("Lid niet gevonden", GlobalValues.GlobalLanguage) ?? "";
                                StartDialog(inputsearch);
                                ResetFields();
                            }

                        }
                    }
                    else
                    {
                        // ResetFields after the dialog clears the input and hides Add, so the user
                        // must search again.
                        string inputsearch = Translate.TranslateCodeBehind("Ongeldige Input", GlobalValues.GlobalLanguage) ?? "";
                        StartDialog(inputsearch);
                        ResetFields();
                    }

                }
                else
                {
                    // The e-mail path runs the same refusal checks as the ID path, but each one
                    // first tests for null because this lookup is not checked on its own.
                    if (txtInput != null && txtInput != "" && Validate.IsValidEmail(txtInput) == true)
                    {
                        thismember = TorveNoUtility.GetMember(txtInput);
                        if (thismember != null && thismember.MemberId == MemberChoice.GlobalValues.CurrentMember.MemberId)
                        {
                            string inputsearch = Translate.TranslateCodeBehind("Lid is hetzelfde als het ingeschreven lid", GlobalValues.GlobalLanguage) ?? "";
                            StartDialog(inputsearch);
                            ResetFields();
                        }
                        else if (thismember != null && (thismember.CountChildMembers != 0 || thismember.HasParentMemberId))
                        {
                            string inputsearch = Translate.TranslateCodeBehind("Lid heeft een familie Abo Formule, Maand kan niet toegekend worden", GlobalValues.GlobalLanguage) ?? "";
                            StartDialog(inputsearch);
                            ResetFields();
                        }
                        else if (thismember != null)
                        {
                            LoadMemberData(thismember);
                            cachedDateTime = DateTime.MinValue;
                            if (thismember.Subscriptions != null)
                            {
                                foreach (var sub in thismember.Subscriptions.Items)
                                {
                                    if (cachedDateTime < sub.EndDate)
                                    {
                                        cachedDateTime = (DateTime)sub.EndDate;
                                    }
                                }
                            }
                        }
                        else
                        {
                            string inputsearch = Translate.TranslateCodeBehind("Lid niet gevonden", GlobalValues.GlobalLanguage) ?? "";
                            StartDialog(inputsearch);
                            ResetFields();
                        }

                    }
                    else
                    {
                        string inputsearch = Translate.TranslateCodeBehind("Ongeldige Input", GlobalValues.GlobalLanguage) ?? "";
                        StartDialog(inputsearch);
                        ResetFields();
                    }

                }

            }
            catch
            {
                // Any exception in the lookup, the translations or the dialogs lands here: it
                // reports the error and leaves the form through ExitForm.
                CurrentMainViewModel?.SetInformation("Contact Dev", Drabezo.TorveNo.BusinessLayer.MessageType.Error);
                ExitForm();
            }

        }

        private void btn_Exit_Click()
        {
            try
            {
                ExitForm();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btn_Exit_Click));

            }
        }

        private void btn_Add_Click()
        {
            try
            {
                // Without a found member there is nothing to add, so the error is reported and the
                // form is cleared.
                if (thismember != null)
                {

                    // Strictly later than now. Example: if it is 10 May and the latest end date is
                    // 31 May, the month is added at once; an end date of 9 May goes to the
                    // dialogs.
                    if (cachedDateTime > DateTime.Now)
                    {
                        AddFreeMonthInstant(thismember);
                        CurrentMainViewModel?.SetInformation("Added, Instant Month", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                        ExitForm();
                    }
                    else
                    {
                        // First question: OK (true) sends the member into the subscription flow;
                        // false or null falls through to the second question.
                        string inputsearch = Translate.TranslateCodeBehind("Dit Lid heeft geen Geldig Abo, Wilt u een Abo aanmaken?", GlobalValues.GlobalLanguage) ?? "";
                        if (StartDialog(inputsearch) == true)
                        {
                            // AddFreeMonth is set after Clear, so it holds true when
                            // GotoExistingMember runs whatever Clear resets.
                            MemberChoice.GlobalValues.Clear();
                            MemberChoice.GlobalValues.AddFreeMonth = true;
                            CurrentMainViewModel?.SetInformation("Member has no Abo, Chosen to add Abo ", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                            GotoExistingMember(false, thismember.MemberId);

                        }
                        else
                        {
                            // The second question has reversed meaning. OK confirms that no month
                            // is added and leaves this view as it is; any other answer still sends
                            // the member to the subscription flow with AddFreeMonth set.
                            inputsearch = Translate.TranslateCodeBehind("Geen Maand Toevoegen, druk OK om te bevestigen, druk Cancel om toch een maand toe te kennen", GlobalValues.GlobalLanguage) ?? "";
                            if (StartDialog(inputsearch) == true)
                            {
                                MemberChoice.GlobalValues.AddFreeMonth = false;
                            }
                            else
                            {
                                MemberChoice.GlobalValues.Clear();
                                MemberChoice.GlobalValues.AddFreeMonth = true;
                                CurrentMainViewModel?.SetInformation("Chosen to add Month to Member without abo.", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                                GotoExistingMember(false, thismember.MemberId);
                            }
                        }
                    }
                }
                else
                {
                    // Add was triggered with no found member.
                    CurrentMainViewModel?.SetInformation("Contact Dev", Drabezo.TorveNo.BusinessLayer.MessageType.Error);
                    ResetFields();
                }
            }
            catch
            {

                CurrentMainViewModel?.SetInformation("Contact Dev", Drabezo.TorveNo.BusinessLayer.MessageType.Error);
                ExitForm();
            }
        }

        public AddFreeMonthViewModel()
        {
            try
            {
                CurrentMainViewModel?.SetInformation("Startup View", Drabezo.TorveNo.BusinessLayer.MessageType.Success, true);
                // ResetFields runs before TranslateOnStartUp, so the view opens with Add hidden,
                // empty fields and the placeholder photo.
                ResetFields();
                TranslateOnStartUp();
            }
            catch
            {
                CurrentMainViewModel?.SetInformation("Contact Dev", Drabezo.TorveNo.BusinessLayer.MessageType.Error);
                ExitForm();
            }

        }
        private void ResetFields()
        {
            try
            {
                CurrentMainViewModel?.SetInformation("Resetting Fields", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                btnAddVisibility = Visibility.Hidden;
                txtInput = string.Empty;
                txtLastname = string.Empty;
                txtFirstname = string.Empty;
                txtEmail = string.Empty;
                txtDateofbirth = string.Empty;
                picPhotoVisibility = Visibility.Visible;
                // Same relative placeholder image that LoadMemberData shows before it tries the
                // member's own photo.
                pic_Photo = new BitmapImage(new Uri("Images/placeholder.png", UriKind.Relative));
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ResetFields));
            }

        }
        /// <summary>
        /// Clears the global values and returns to the start of the navigation history.
        /// </summary>
        /// <param name="returnvalue">The dialog answer; "False" cancels the exit.</param>
        private void ExitForm(string returnvalue = null)
        {
            try
            {
                // Without a main view model there is no navigation to unwind, so the method does
                // nothing.
                if (CurrentMainViewModel == null) return;
                CurrentMainViewModel?.SetInformation("Exit", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                // The match is exact and case-sensitive, so only the string "False" cancels; null,
                // the default, always proceeds.
                if (returnvalue == "False") return;
                // Invoke runs the unwinding synchronously on the UI thread, which owns the
                // NavigationService and the pages.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MemberChoice.GlobalValues.Clear();
                    // Clear runs before the reference is dropped, so the old object is emptied for
                    // anything that still holds it.
                    MemberChoice.GlobalValues = null;

                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        // Walks back to the first journal entry before removing the history behind
                        // it.
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }

                        // RemoveBackEntry returns null once the back stack is empty, so this loop
                        // removes every remaining back entry.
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
        #region Properties

        /// <summary>
        /// Each setter below stores the value and raises OnPropertyChanged unconditionally, even
        /// when the value has not changed.
        /// </summary>
        public BitmapImage pic_Photo
        {
            get { return _pic_Photo; }
            set { _pic_Photo = value; OnPropertyChanged(nameof(pic_Photo)); }
        }

        public Visibility picPhotoVisibility
        {
            get { return _picPhotoVisibility; }
            set { _picPhotoVisibility = value; OnPropertyChanged(nameof(picPhotoVisibility)); }
        }

        public string txtInput
        {
            get { return _txtInput; }
            set { _txtInput = value; OnPropertyChanged(nameof(txtInput)); }
        }

        public Visibility btnAddVisibility
        {
            get { return _btnAddVisibility; }
            set { _btnAddVisibility = value; OnPropertyChanged(nameof(btnAddVisibility)); }
        }
        public string txtLastname
        {
            get { return _txtLastname; }
            set { _txtLastname = value; OnPropertyChanged(nameof(txtLastname)); }
        }
        public string txtFirstname
        {
            get { return _txtFirstname; }
            set { _txtFirstname = value; OnPropertyChanged(nameof(txtFirstname)); }
        }
        public string txtEmail
        {
            get { return _txtEmail; }
            set { _txtEmail = value; OnPropertyChanged(nameof(txtEmail)); }
        }
        public string txtDateofbirth
        {
            get { return _txtDateofbirth; }
            set { _txtDateofbirth = value; OnPropertyChanged(nameof(txtDateofbirth)); }
        }

        public bool IsEmailChecked
        {
            get => _IsEmailChecked;
            set
            {
                _IsEmailChecked = value;
                OnPropertyChanged(nameof(IsEmailChecked));
            }
        }
        public string btnAddContent
        {
            get { return _btnAddContent; }
            set { _btnAddContent = value; OnPropertyChanged(nameof(btnAddContent)); }
        }
        public string btnNextContent
        {
            get { return _btnNextContent; }
            set { _btnNextContent = value; OnPropertyChanged(nameof(btnNextContent)); }
        }
        public string lblEmailSearchContent
        {
            get { return _lblEmailSearchContent; }
            set { _lblEmailSearchContent = value; OnPropertyChanged(nameof(lblEmailSearchContent)); }
        }

        public string lblIDSearchContent
        {
            get { return _lblIDSearchContent; }
            set { _lblIDSearchContent = value; OnPropertyChanged(nameof(lblIDSearchContent)); }
        }

        public bool IsIDChecked
        {
            get => _IsIDChecked;
            set
            {
                _IsIDChecked = value;
                OnPropertyChanged(nameof(IsIDChecked));
            }
        }
        #endregion Properties
        /// <summary>
        /// Turns raw image bytes into a bitmap; a null or empty array gives null rather than an
        /// empty bitmap.
        /// </summary>
        private static BitmapImage LoadImage(byte[] imageData)
        {
            var image = new BitmapImage();
            if (imageData != null && imageData.Length != 0)
            {
                var mem = new MemoryStream(imageData);
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad reads the whole stream during EndInit, so the image no longer depends on
                // the MemoryStream afterwards.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                image.Freeze();
            }
            else
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Copies the member's name, birth date, e-mail and photo into the bound fields and reveals
        /// Add; any failure reports and exits.
        /// </summary>
        private void LoadMemberData(Member thismember)
        {
            try
            {
                picPhotoVisibility = Visibility.Visible;
                pic_Photo = new BitmapImage(new Uri("Images/placeholder.png", UriKind.Relative));

                txtFirstname = thismember.Firstname;
                txtLastname = thismember.Name;
                // ToShortDateString formats with the current culture, so the shown birth date
                // follows the machine's settings.
                txtDateofbirth = thismember.BirthDate.ToShortDateString();
                txtEmail = thismember.EmailAddress.ToString();
                // An empty ImageRaw array makes LoadImage return null, which replaces the
                // placeholder with no picture.
                if (thismember.ImageRaw != null)
                {
                    pic_Photo = LoadImage(thismember.ImageRaw);
                }

                // Add becomes visible only after every field loaded; an exception above skips this
                // and ends in ExitForm.
                btnAddVisibility = Visibility.Visible;

            }
            catch
            {

                CurrentMainViewModel?.SetInformation("Error Loading member Data, Contact Dev", Drabezo.TorveNo.BusinessLayer.MessageType.Error);
                ExitForm();
            }
        }

        private void AddFreeMonthInstant(Member thismember)
        {
            try
            {
                // The new month is based on LastSubscriptionValidUntil, not on cachedDateTime. An
                // end of 15 March gives 16 March to 15 April; an end of 31 January gives 1
                // February to 28 or 29 February, because AddMonths clamps to the month's last day.
                DateTime EndDate = thismember.LastSubscriptionValidUntil;

                CurrentMainViewModel?.SetInformation("Adding Month Directly", Drabezo.TorveNo.BusinessLayer.MessageType.Success);
                MemberOptions opts = new MemberOptions(0);
                // Uses SubPayMethod when PayNowMethod is Dom and PayNowMethod otherwise, cast to
                // int; the other literal arguments are passed unchanged.
                thismember.Subscriptions.AddSubscription(377, GlobalValues.currentOwner, 0, opts, 0, EndDate.AddDays(1), EndDate.AddMonths(1), "Promo - Gratis Maand bij Aanbrengen Bestaand Lid", "", (int)((MemberChoice.GlobalValues.PayNowMethod == ClubTablet.Helpers.PayMethod.Dom) ? MemberChoice.GlobalValues.SubPayMethod : MemberChoice.GlobalValues.PayNowMethod), GlobalValues.CreatedBy, false, null);
                // Appended directly to any existing note text, with no separator.
                thismember.Note += "Gratis Maand Promo bij aanbrengen Nieuw Lid";
                // Saves the member changes, including the added subscription, under the name
                // "Kiosk".
                thismember.Update("Kiosk");
            }
            catch
            {

                CurrentMainViewModel?.SetInformation("Error adding Month Directly, Contact Dev", Drabezo.TorveNo.BusinessLayer.MessageType.Error);
                ExitForm();
            }
        }

        /// <summary>
        /// Builds a MemberChoice view only to reach its view model and run its GotoExistingMember
        /// with the same id, then navigates to NewMember for that id.
        /// </summary>
        private void GotoExistingMember(bool fromeid = false, int? memid = null)
        {
            try
            {


                if (CurrentMainViewModel == null) return;
                // A null memid interpolates as empty text in this message.
                CurrentMainViewModel?.SetInformation($"Go to existing member. {memid}", Drabezo.TorveNo.BusinessLayer.MessageType.Success);

                if (CurrentMainViewModel.NavigationService != null)
                {
                    var memberChoice = new MemberChoice(false, null, null);
                    if (memberChoice != null)
                    {
                        if (memberChoice.DataContext is MemberChoiceViewModel memberChoiceViewModel)
                        {
                            // Call the command that navigates based on the dataload
                            memberChoiceViewModel.GotoExistingMember(false, memid);
                        }
                    }
                    CurrentMainViewModel.NavigationService.Navigate(new NewMember(false, false, null, null, memid));
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(GotoExistingMember));
            }
        }

        // Commands
        public ICommand NextCommand
        {
            get
            {
                // Each command is created on first read and reused afterwards; ExitCommand and
                // AddCommand below follow the same pattern.
                return _NextCommand ?? (_NextCommand = new CommandHandler((param) => btn_Next_Click(),
                true
                ));
            }
        }
        public ICommand ExitCommand
        {
            get
            {
                return _ExitCommand ?? (_ExitCommand = new CommandHandler((param) => btn_Exit_Click(),
                true
                ));
            }
        }
        public ICommand AddCommand
        {
            get
            {
                return _AddCommand ?? (_AddCommand = new CommandHandler((param) => btn_Add_Click(),
                true
                ));
            }
        }

        /// <summary>
        /// Sets the default search mode and replaces each caption with its translation, using the
        /// caption's current text as the key.
        /// </summary>
        private void TranslateOnStartUp()
        {
            try
            {
                // E-mail search is the default; IsIDChecked stays false until the view changes it.
                IsEmailChecked = true;
                // A null translation becomes an empty caption, so the bound text is never null.
                btnAddContent = Translate.TranslateCodeBehind(btnAddContent.ToString(), GlobalValues.GlobalLanguage) ?? "";
                btnNextContent = Translate.TranslateCodeBehind(btnNextContent.ToString(), GlobalValues.GlobalLanguage) ?? "";
                lblEmailSearchContent = Translate.TranslateCodeBehind(lblEmailSearchContent.ToString(), GlobalValues.GlobalLanguage) ?? "";
                lblIDSearchContent = Translate.TranslateCodeBehind(lblIDSearchContent.ToString(), GlobalValues.GlobalLanguage) ?? "";


            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TranslateOnStartUp));
            }
        }

        /// <summary>
        /// Shows a modal dialog that blocks until it closes and returns its bool? result; callers
        /// test == true, so null counts as not confirmed.
        /// </summary>
        private bool? StartDialog(string input)
        {
            var dialog = new SimpleDialog(input);
            return dialog.ShowDialog();
        }
    }


}
