/*
 * Runs a kiosk start screen that waits for an identity card, lets the visitor pick a language, or
 * lets them continue as a guest. While the control is loaded it listens to the App's
 * language-change and card-read events, and it detaches both on unload. When a card with a
 * national ID is read, the ID is looked up as a member, stored in a freshly reset session on the
 * App, and the visitor moves to the registration screen. Language pills are built from the
 * connected user's languages, tagged with their ID, and recolored whenever the culture changes,
 * while three staggered color animations show that the reader is waiting.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Club_Kiosk.Services;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens
{
    public partial class EidScreen : UserControl
    {
        /// <summary>
        /// Preferred display order of the language pills after the current language; any ID not
        /// listed here sorts after all of these.
        /// </summary>
        private static readonly string[] LanguageOrder = { "NL", "FR", "EN", "DE" };

        public EidScreen()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the App object.
            DataContext = Application.Current;
            // Event hookups live in Loaded and Unloaded rather than the constructor, so a screen
            // that has been removed stops reacting to card reads and language changes raised by
            // the long-lived App.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        #region Load / Unload

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadClubLogo();
            // Pills must exist before UpdateLanguagePills runs, since that method only recolors
            // children already present.
            BuildLanguagePills();
            StartDotsAnimation();

            var app = (App)Application.Current;
            app.LanguageChanged += OnLanguageChanged;
            // Without a reader no card handler is attached, and only the guest and manual paths
            // lead onward.
            if (app.EidReader != null)
                app.EidReader.CardRead += OnEidCardRead;

            ApplyTranslations();
            UpdateLanguagePills();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var app = (App)Application.Current;
            app.LanguageChanged -= OnLanguageChanged;
            if (app.EidReader != null)
                app.EidReader.CardRead -= OnEidCardRead;
        }

        #endregion

        #region EID card read → login

        private void OnEidCardRead(KioskEidData info)
        {
            // Reads without a national ID are ignored and leave the session untouched.
            if (info == null || string.IsNullOrWhiteSpace(info.NationalId))
                return;

            var app = (App)Application.Current;
            try
            {
                // The result is null when there is no connected user, no member factory, or no
                // match; a null result still leads to registration, just without a member.
                int? memberId = app.ConnectedUser?.MemberFactory
                    ?.GetMemberIdByNationalId(info.NationalId);

                var mainWindow = Window.GetWindow(this) as MainWindow;
                // Without a MainWindow host this returns before the reset, so the current session
                // survives.
                if (mainWindow == null) return;

                // The reset must come first, because the eID info and member stored after it would
                // otherwise be wiped.
                app.ResetSession();
                app.SessionEidInfo = info;

                if (memberId.HasValue)
                {
                    app.SessionMember  = new Member(app.ConnectedUser, memberId.Value, true, 0);
                    // Names are copied from the loaded member into the session fields.
                    app.SessionFirstName = app.SessionMember.Firstname;
                    app.SessionLastName  = app.SessionMember.Name;
                }

                mainWindow.Navigate(new RegistrationScreen());
            }
            catch { }
        }

        #endregion

        #region Language

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            ApplyTranslations();
            UpdateLanguagePills();
        }

        private void LoadClubLogo()
        {
            try
            {
                var club = ((App)Application.Current).Club;
                // A missing image or a decoding error leaves the logo empty without failing the
                // screen load.
                if (club == null || !club.HasImage) return;
                var raw = club.ImageRaw;
                if (raw == null || raw.Length == 0) return;
                var bmp = new BitmapImage();
                using (var ms = new MemoryStream(raw))
                {
                    bmp.BeginInit();
                    // OnLoad makes EndInit decode the whole stream immediately, which is why the
                    // MemoryStream can be disposed before the bitmap is shown.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                }
                bmp.Freeze();
                LogoImage.Source = bmp;
            }
            catch { }
        }

        private void BuildLanguagePills()
        {
            // Clearing first keeps pills from doubling when the control is loaded again.
            LanguagePills.Children.Clear();
            var app = (App)Application.Current;
            var langs = app.ConnectedUser?.Languages;
            if (langs == null) return;

            // The order is fixed at load time; a later language change recolors the pills but does
            // not reorder them.
            var current = app.CultureId;
            // The sort key is -1 for the current language, 0 to 3 for listed IDs, and 4 for the
            // rest, and OrderBy is stable for ties. With current "EN" and languages DE, XX, EN,
            // NL, the keys are 3, 4, -1, 0, giving EN, NL, DE, XX.
            foreach (var lang in langs.OrderBy(l =>
            {
                if (string.Equals(l.Id, current, StringComparison.OrdinalIgnoreCase)) return -1;
                int idx = Array.FindIndex(LanguageOrder, c => string.Equals(c, l.Id, StringComparison.OrdinalIgnoreCase));
                return idx < 0 ? LanguageOrder.Length : idx;
            }))
            {
                // Tag holds the language ID that UpdateLanguagePills and LangPill_MouseDown read
                // back; the starting colors match the inactive style.
                var pill = new Border
                {
                    Background      = Brushes.Transparent,
                    CornerRadius    = new CornerRadius(14),
                    Padding         = new Thickness(13, 6, 13, 6),
                    MinWidth        = 44,
                    Tag             = lang.Id,
                    Cursor          = Cursors.Hand,
                    Child           = new TextBlock
                    {
                        Text                = lang.Id,
                        FontSize            = 13,
                        FontWeight          = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment   = VerticalAlignment.Center,
                        TextAlignment       = TextAlignment.Center,
                        Foreground          = new SolidColorBrush(Color.FromRgb(0x6B, 0x72, 0x80))
                    }
                };
                pill.MouseDown += LangPill_MouseDown;
                LanguagePills.Children.Add(pill);
            }
        }

        #endregion

        #region Animations

        private void StartDotsAnimation()
        {
            // Offsets of 0, 0.2 and 0.4 s light the dots in sequence; BeginTime delays only the
            // first run, so the offsets persist across repeats.
            AnimateDot(Dot1, TimeSpan.Zero);
            AnimateDot(Dot2, TimeSpan.FromSeconds(0.2));
            AnimateDot(Dot3, TimeSpan.FromSeconds(0.4));
        }

        private static void AnimateDot(Ellipse dot, TimeSpan delay)
        {
            // Each dot gets its own unfrozen brush so it can be animated independently.
            var brush = new SolidColorBrush(Color.FromRgb(0xD1, 0xD5, 0xDB));
            dot.Fill  = brush;
            // Grey to blue in 0.7 s and back in 0.7 s, so each dot cycles every 1.4 s.
            var anim = new ColorAnimation
            {
                From         = Color.FromRgb(0xD1, 0xD5, 0xDB),
                To           = Color.FromRgb(0x25, 0x63, 0xEB),
                Duration     = TimeSpan.FromSeconds(0.7),
                AutoReverse  = true,
                RepeatBehavior = RepeatBehavior.Forever,
                BeginTime    = delay
            };
            brush.BeginAnimation(SolidColorBrush.ColorProperty, anim);
        }

        #endregion

        private void ApplyTranslations()
        {
            var app = (App)Application.Current;
            // Every key is looked up again on each call, so calling this after a culture change
            // refreshes all labels.
            HelpText.Text          = app.Translate("MNUHELP");
            BackPreviousText.Text  = app.Translate("lblkioskBackToPrevious");
            TitleText.Text         = app.Translate("lblkioskInsertIdCard");
            SubText.Text           = app.Translate("lblkioskInsertIdCardInfo");
            StatusTitleText.Text   = app.Translate("lblkioskCardReaderActive");
            StatusSubText.Text     = app.Translate("lblkioskWaitingForEid");
            GuestPromptText.Text   = app.Translate("lblkioskNoEidPrompt");
            GuestButtonText.Text   = app.Translate("lblkioskContinueAsGuest");
            GuestMaxPriceText.Text = app.Translate("lblkioskMaxPricesApply");
            GuestNoteText.Text     = app.Translate("lblkioskGuestPriceNote");
        }

        private void UpdateLanguagePills()
        {
            var current = ((App)Application.Current).CultureId;
            foreach (var child in LanguagePills.Children)
            {
                if (!(child is Border border)) continue;
                // The match is case-insensitive, like the ordering; the matching pill turns blue
                // with white text, and the others return to the grey-on-transparent look they were
                // built with.
                bool active = string.Equals(border.Tag as string, current, StringComparison.OrdinalIgnoreCase);
                border.Background = active
                    ? new SolidColorBrush(Color.FromRgb(0x25, 0x63, 0xEB))
                    : Brushes.Transparent;
                if (border.Child is TextBlock tb)
                    tb.Foreground = active
                        ? Brushes.White
                        : new SolidColorBrush(Color.FromRgb(0x6B, 0x72, 0x80));
            }
        }

        #region Event handlers

        private void LangPill_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the culture is set here; this handler itself repaints nothing.
            if (sender is Border border && border.Tag is string lang)
                ((App)Application.Current).CultureId = lang;
            // Marking the event handled stops it from bubbling to parent elements.
            e.Handled = true;
        }

        private void Help_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
            e.Handled = true;
        }

        private void Back_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (Window.GetWindow(this) as MainWindow)?.NavigateBack();
            e.Handled = true;
        }

        private void Guest_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Continue as guest — go to main menu without login
            var app = (App)Application.Current;
            // The reset runs before the guest flags are set, so it cannot clear them.
            app.ResetSession();

            // Create empty member as guest (no eID)
            app.IsGuest      = true;
            // The guest member uses ID 0 with no national-ID lookup, and the visitor goes to the
            // main menu instead of registration.
            app.SessionMember = new Member(app.ConnectedUser, 0, true, 0);

            (Window.GetWindow(this) as MainWindow)?.Navigate(new MainMenuScreen());
            e.Handled = true;
        }

        /// <summary>
        /// This is the manual path to registration: the session is reset, but unlike a card read,
        /// no eID info or member is stored.
        /// </summary>
        private void CardReader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Go to registration screen
            ((App)Application.Current).ResetSession();
            (Window.GetWindow(this) as MainWindow)?.Navigate(new RegistrationScreen());
            e.Handled = true;
        }

        #endregion
    }
}
