/*
 * Shows the identity of the current kiosk visitor and lets them confirm it, then either reuses the
 * member found earlier or creates a new member record before moving to the welcome screen. When
 * the screen loads, ApplyEidData picks each displayed value from the session member, then the eID
 * card data, then a fixed constant, and caches the result in private fields. ApplyTranslations
 * fills every caption through App.Translate and runs again whenever the app raises
 * LanguageChanged. CreateAccount_MouseDown reads the cached names plus the typed email and phone,
 * and stores the outcome in the App session properties that later screens read.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Club_Kiosk.Services;
using Drabezo.TorveNo.BusinessLayer;
using WpfColor = System.Windows.Media.Color;

namespace Club_Kiosk.Screens
{
    public partial class RegistrationScreen : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Fallback values used for display and for the new member when neither the session member
        /// nor the eID supplies the field.
        /// </summary>
        private const string SampleFirstName = "Jan";
        private const string SampleLastName = "De Jong";
        private const string SampleBirthDate = "15/06/1990";
        private const string SampleAddress = "Kerkstraat 12, 1000 Brussel";

        // PhoneValue accepts digits, spaces, '+', '-', '/', '(' and ')' only.
        private static readonly Regex PhoneAllowedChars = new Regex(@"^[0-9 +\-/()]+$");

        /// <summary>
        /// Filled by ApplyEidData and read by CreateNewMember, so the saved names match the labels
        /// exactly; they stay null until the control has loaded, which is why readers apply ??
        /// fallbacks.
        /// </summary>
        private string _firstName;
        private string _lastName;
        private string _birthDate;
        private string _address;

        /// <summary>
        /// The LanguageChanged subscription is made in Loaded and removed in Unloaded, so the
        /// app-level event does not keep a detached screen alive or update it.
        /// </summary>
        public RegistrationScreen()
        {
            InitializeComponent();
            DataContext = Application.Current;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded adds one handler and each Unloaded removes it, so re-entering the visual
            // tree does not stack duplicate handlers; the data and captions are refreshed on every
            // load.
            var app = (App)Application.Current;
            app.LanguageChanged += OnLanguageChanged;
            ApplyEidData();
            ApplyTranslations();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var app = (App)Application.Current;
            app.LanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            ApplyTranslations();
        }

        // ---------------------------------------------------------------
        // Apply eID / member data to labels + avatar
        // ---------------------------------------------------------------
        private void ApplyEidData()
        {
            var app = (App)Application.Current;
            var eid = app.SessionEidInfo;
            var member = app.SessionMember;

            // Precedence is member, then eID, then constant, and whitespace counts as missing: a
            // member Firstname of "  " with eID FirstName "Jan" shows "Jan".
            string firstName = !string.IsNullOrWhiteSpace(member?.Firstname) ? member.Firstname
                             : !string.IsNullOrWhiteSpace(eid?.FirstName)   ? eid.FirstName
                             : SampleFirstName;

            string lastName  = !string.IsNullOrWhiteSpace(member?.Name)      ? member.Name
                             : !string.IsNullOrWhiteSpace(eid?.LastName)    ? eid.LastName
                             : SampleLastName;

            // A null eid makes the left side a null bool?, which is not equal to true, so the
            // constant is used; invariant culture keeps '/' as the separator, e.g. 15 June 1990
            // becomes "15/06/1990".
            string birthDate = eid?.BirthDate.HasValue == true
                ? eid.BirthDate.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                : SampleBirthDate;

            string address;
            // The member's address wins only for a stored member (Id > 0) with a non-blank street
            // or city; a zip on its own is not enough and falls through to the eID.
            if (member != null && member.Id > 0 &&
                (!string.IsNullOrWhiteSpace(member.AddressLine) || !string.IsNullOrWhiteSpace(member.City)))
            {
                address = FormatAddress(member.AddressLine, member.Zip, member.City);
            }
            else if (eid != null && (!string.IsNullOrWhiteSpace(eid.Street) || !string.IsNullOrWhiteSpace(eid.City)))
            {
                address = FormatAddress(eid.Street, eid.Zip, eid.City);
            }
            else
            {
                address = SampleAddress;
            }

            _firstName = firstName;
            _lastName  = lastName;
            _birthDate = birthDate;
            _address   = address;

            FirstNameValue.Text = firstName;
            LastNameValue.Text  = lastName;
            BirthDateValue.Text = birthDate;
            AddressValue.Text   = address;
            // Initials come from the same chosen names, so they can come from the fixed constants
            // when no data is present.
            AvatarInitialsText.Text = InitialsOf(firstName, lastName);

            // Prefill editable fields when an existing member was found
            if (member != null && member.Id > 0)
            {
                // Only non-blank stored values overwrite the boxes; the mobile number is preferred
                // and the landline is used only when the mobile is blank.
                if (!string.IsNullOrWhiteSpace(member.EmailAddress))
                {
                    EmailValue.Text = member.EmailAddress;
                }

                string existingPhone = !string.IsNullOrWhiteSpace(member.MobileNumber)
                    ? member.MobileNumber
                    : member.TelephoneNumber;
                if (!string.IsNullOrWhiteSpace(existingPhone))
                {
                    PhoneValue.Text = existingPhone;
                }
            }

            // Try to load a photo: prefer member's existing image, fall back to eID photo
            if (member != null && member.Id > 0 && member.HasImage)
            {
                // HasImage selects the member path, which itself falls back to the eID photo when
                // the raw bytes are empty.
                TryLoadPhotoFromMember(member);
            }
            else
            {
                TryLoadEidPhoto(eid?.PhotoBytes);
            }
        }

        /// <summary>
        /// Zip and city are joined first and trimmed again so a missing one leaves no stray space;
        /// blank parts are dropped, e.g. ("Kerkstraat 12", "1000", "Brussel") gives "Kerkstraat 12,
        /// 1000 Brussel", (null, "", "Brussel") gives "Brussel", and all null gives "".
        /// </summary>
        private static string FormatAddress(string street, string zip, string city)
        {
            var parts = new[]
            {
                (street ?? "").Trim(),
                ((zip ?? "").Trim() + " " + (city ?? "").Trim()).Trim()
            };
            return string.Join(", ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        private void TryLoadPhotoFromMember(Member member)
        {
            // The try also covers reading member.ImageRaw, so an exception there leaves the avatar
            // unchanged instead of reaching the Loaded handler.
            try
            {
                // Member has an image from the database - use the raw bytes
                var imageBytes = member.ImageRaw;
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    TryLoadEidPhoto(imageBytes);
                    return;
                }
                TryLoadEidPhoto(((App)Application.Current).SessionEidInfo?.PhotoBytes);
            }
            catch (Exception)
            {
                // Swallow errors — photo load failure must not block registration
            }
        }

        /// <summary>
        /// Loads a photo from raw bytes into the circular avatar placeholder.
        /// </summary>
        private void TryLoadEidPhoto(byte[] bytes)
        {
            // With no bytes the avatar brush and ellipse visibility are left as they were.
            if (bytes == null || bytes.Length == 0) return;
            try
            {
                var bitmap = new BitmapImage();
                using (var ms = new MemoryStream(bytes))
                {
                    bitmap.BeginInit();
                    // OnLoad decodes the whole image during EndInit, which is what allows the
                    // MemoryStream to be disposed when the using block ends; Freeze then makes the
                    // bitmap read-only.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = ms;
                    bitmap.EndInit();
                }
                bitmap.Freeze();
                AvatarPhotoBrush.ImageSource = bitmap;
                AvatarPhotoEllipse.Visibility = Visibility.Visible;
            }
            catch (Exception) { /* corrupt bytes — silently ignore */ }
        }

        /// <summary>
        /// Takes the first UTF-16 character of each name, e.g. ("jan", "de Jong") gives "JD"; an
        /// empty or null name contributes nothing.
        /// </summary>
        private static string InitialsOf(string first, string last)
        {
            string f = string.IsNullOrEmpty(first) ? "" : first.Substring(0, 1);
            string l = string.IsNullOrEmpty(last)  ? "" : last.Substring(0, 1);
            return (f + l).ToUpperInvariant();
        }

        // ---------------------------------------------------------------
        // Language / translations
        // ---------------------------------------------------------------
        private void ApplyTranslations()
        {
            // Runs on load and on every LanguageChanged, so each caption is fully reassigned from
            // its key; "E-mail" and the " eID" suffix stay the same in every language.
            var app = (App)Application.Current;
            TitleText.Text           = app.Translate("lblkioskNewAccountCreate");
            BackPreviousText.Text    = app.Translate("lblkioskBackToPrevious");
            EidReadChipText.Text     = "📋 " + app.Translate("lblkioskEidRead");
            HelpText.Text            = app.Translate("MNUHELP");
            NewAccountTagText.Text   = app.Translate("lblkioskNewAccount");
            ConfirmDataTitle.Text    = app.Translate("lblkioskConfirmData");
            ConfirmDataSub.Text      = app.Translate("lblkioskEidDataInfo");
            ProfilePictureText.Text    = app.Translate("lblkioskEidProfilePicture");
            ProfilePictureSubText.Text = app.Translate("lblkioskEidAutoLoaded");
            EidLoadedChipText.Text     = app.Translate("lblkioskEidLoaded");

            string eidSourceNote = "📋 " + app.Translate("lblfrom") + " eID";
            FirstNameLabel.Text      = app.Translate("Voornaam");
            FirstNameNote.Text       = eidSourceNote;
            LastNameLabel.Text       = app.Translate("lblLastName");
            LastNameNote.Text        = eidSourceNote;
            BirthDateLabel.Text      = app.Translate("LBLDAYOFBIRTH");
            BirthDateNote.Text       = eidSourceNote;
            AddressLabel.Text        = app.Translate("LBLADDRESS");
            AddressNote.Text         = eidSourceNote;

            EmailLabel.Text          = "E-mail";
            EmailOptionalText.Text   = "(" + app.Translate("lbloptional") + ")";
            EmailPlaceholder.Text    = app.Translate("lblkioskTapToEnter");
            EmailNote.Text           = app.Translate("lblkioskEmailHint");

            PhoneLabel.Text          = app.Translate("LBLTELEPHONE");
            PhoneOptionalText.Text   = "(" + app.Translate("lbloptional") + ")";
            PhonePlaceholder.Text    = app.Translate("lblkioskTapToEnter");

            CancelText.Text          = app.Translate("BTNCANCEL");
            // When an existing member was found, the button becomes "Continue" (regular store flow).
            // When eID data is new, the button is "Create account and continue".
            bool memberFound = app.SessionMember != null && app.SessionMember.Id > 0;
            // The caption follows the same Id > 0 test that CreateAccount_MouseDown uses to choose
            // between reusing and creating a member.
            CreateText.Text          = app.Translate(memberFound
                                                     ? "lblkioskContinueToMenu"
                                                     : "lblkioskCreateAccountContinue");
        }

        // ---------------------------------------------------------------
        // Interactions
        // ---------------------------------------------------------------
        private void Back_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a window, and the cast
            // yields null for any other window type, so the ?. call then does nothing; Handled
            // stops the click from bubbling further.
            var window = Window.GetWindow(this) as MainWindow;
            window?.NavigateBack();
            e.Handled = true;
        }

        private void Cancel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow(this) as MainWindow;
            // Cancelling builds a fresh AttractScreen, so nothing typed here carries over.
            window?.Navigate(new AttractScreen());
            e.Handled = true;
        }

        private void CreateAccount_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // In both branches the session names end up set before navigation; CreateNewMember
            // also assigns SessionMember whether the insert succeeds, returns null or throws.
            var app = (App)Application.Current;

            // If we found an existing member, just use it — no need to create a new record.
            if (app.SessionMember != null && app.SessionMember.Id > 0)
            {
                app.SessionFirstName = app.SessionMember.Firstname;
                app.SessionLastName  = app.SessionMember.Name;
            }
            else
            {
                // Create a new member record from eID data + any typed email/phone.
                CreateNewMember(app);
            }

            var window = Window.GetWindow(this) as MainWindow;
            // Navigation happens after CreateNewMember returns, including when it has already
            // shown an error message.
            window?.Navigate(new WelcomeScreen());
            e.Handled = true;
        }

        /// <summary>
        /// Creates a new member in the database using the eID data and the
        /// optional email / phone the user entered. Stores the result in
        /// app.SessionMember so the rest of the session can use it.
        /// </summary>
        private void CreateNewMember(App app)
        {
            try
            {
                var eid = app.SessionEidInfo;

                // Use the already-formatted exact values shown in the UI fields
                // (set by ApplyEidData) to avoid any UTF-16 slicing bugs on diacritics.
                string firstName    = _firstName ?? SampleFirstName;
                string lastName     = _lastName  ?? SampleLastName;
                // Blank boxes become empty strings rather than null before being passed to
                // AddMember.
                string email        = EmailValue?.Text?.Trim()  ?? string.Empty;
                string phone        = PhoneValue?.Text?.Trim()  ?? string.Empty;
                // Birth date, national number and address parts come straight from the eID, not
                // from the displayed address string; with no eID they are null or empty.
                System.DateTime? birthDate = eid?.BirthDate;
                string nationalRN   = eid?.NationalId;
                string street       = eid?.Street ?? string.Empty;
                string zip          = eid?.Zip    ?? string.Empty;
                string city         = eid?.City   ?? string.Empty;

                // DbOwner (ClubId) comes from the logon's client settings
                int clubId = app.ClubLogon?.ClientSettings?.DbOwner ?? 1;
                string language = app.CultureId ?? "NL";

                // Map eID gender string ("M"/"V" or "M"/"F") → GenderType
                GenderType gender = GenderType.Unknown;
                string genderRaw = eid?.Gender;
                if (!string.IsNullOrEmpty(genderRaw))
                {
                    // Only the first character matters after upper-casing: "m" and "Male" map to
                    // Male, "F" or "V" to Female, and anything else such as "X" stays Unknown.
                    char gv = char.ToUpperInvariant(genderRaw[0]);
                    if (gv == 'M')      gender = GenderType.Male;
                    else if (gv == 'F' || gv == 'V') gender = GenderType.Female;
                }

                // Photo: convert raw bytes to Image for modern AddMember overload
                System.Drawing.Image photoImage = null;
                // photoImage stays null when there are no bytes or they cannot be decoded, and
                // AddMember then receives null.
                if (eid?.PhotoBytes != null && eid.PhotoBytes.Length > 0)
                {
                    try
                    {
                        // The stream is left open, since a GDI+ image may need its source
                        // stream for its whole lifetime.
                        var ms = new MemoryStream(eid.PhotoBytes);
                        photoImage = System.Drawing.Image.FromStream(ms);
                    }
                    catch (Exception) { /* corrupt bytes — ignore */ }
                }

                // newId is passed by reference; its value after the call is not read here, since
                // the created Member object is used instead.
                int? newId = null;
                var memberFactory = app.ConnectedUser.MemberFactory;
                // The ?. means a null result from AddMember leaves created null, which selects the
                // in-memory fallback below instead of throwing.
                Member created = memberFactory.AddMember(
                    ref newId,
                    "",                     // title
                    firstName,
                    lastName,
                    street,
                    zip,
                    city,
                    birthDate,
                    "",                     // nationality
                    phone,                  // telephone
                    email,
                    "",                     // barcode
                    language,
                    gender,
                    "Kiosk",                // source — traceable origin
                    clubId,
                    null,                   // postName
                    null,
                    null,
                    null,
                    nationalRN,             // nationalNr ← Rijksregisternummer from eID
                    "",                     // passport
                    true,
                    photoImage,             // image ← eID photo
                    false
                )?.BusinessObjectCreated;

                if (created != null)
                {
                    // Storing the created member means later Id > 0 checks on SessionMember treat
                    // it as an existing member.
                    app.SessionMember = created;
                }
                else
                {
                    // Fallback: store eID in a disposable session member for this session only.
                    app.SessionMember = new Member(app.ConnectedUser, 0, true, 0);
                }

                // The session names come from the cached display values rather than from the
                // created record.
                app.SessionFirstName = firstName;
                app.SessionLastName  = lastName;
            }
            catch (Exception ex)
            {
                // Any exception from building the inputs or from AddMember ends here;
                // MessageBoxImage.Hand shows the error icon.
                System.Windows.MessageBox.Show(
                    ex.Message,
                    "Club Kiosk",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);

                // Don't crash; use a disposable in-memory member so the rest of the session still works
                app.SessionMember = new Member(app.ConnectedUser, 0, true, 0);
                // The same cached-name fallbacks as the success path are used, so later screens
                // still get names after a failure.
                app.SessionFirstName = _firstName ?? SampleFirstName;
                app.SessionLastName  = _lastName  ?? SampleLastName;
            }
        }

        private void Help_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow(this) as MainWindow;
            // HelpScreen is created fresh on each tap; Handled keeps the tap from reaching parent
            // elements.
            window?.Navigate(new HelpScreen());
            e.Handled = true;
        }

        // Placeholder follows TextBox visibility for overlays
        private void EmailValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a truly empty box shows the placeholder; a box holding only spaces hides it.
            EmailPlaceholder.Visibility =
                string.IsNullOrEmpty(EmailValue.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void PhoneValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same rule as the email box, driven by the phone TextBox's own TextChanged event.
            PhonePlaceholder.Visibility =
                string.IsNullOrEmpty(PhoneValue.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Block letters and other characters in the phone field at input time.
        /// Allows digits, spaces, '+', '-', '/', '(' and ')' only.
        /// </summary>
        private void PhoneValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput fires before the text is inserted, and setting Handled cancels the
            // insertion; the whole composed chunk must match, so "+" or "(" passes, "a" is
            // blocked, and an empty chunk also fails because the pattern needs at least one
            // character.
            e.Handled = !PhoneAllowedChars.IsMatch(e.Text);
        }
    }
}
