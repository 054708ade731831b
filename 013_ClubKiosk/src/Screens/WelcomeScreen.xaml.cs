using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens
{
    /// <summary>
    /// Welcome screen shown after a successful member login.
    ///
    /// Layout:
    ///   • Top bar: Back button + club logo
    ///   • Avatar circle: the member's picture when available, otherwise initials
    ///   • Greeting: "Welkom, {FirstName}" + a "ingelogd" subtitle
    ///   • Subscription + visit-counter chips
    ///   • Large "Doorgaan naar het hoofdmenu" button + "Terug naar vorig scherm"
    ///
    /// Auto-continues to the main menu after <see cref="AutoContinueSeconds"/> seconds.
    /// Clicking the continue tile goes to the main menu right away.
    /// </summary>
    public partial class WelcomeScreen : UserControl
    {
        private const int AutoContinueSeconds = 10;

        // ─── Auto-continue timer ────────────────────────────────
        private DispatcherTimer _countdownTimer;
        private int _remainingSeconds;

        public WelcomeScreen()
        {
            InitializeComponent();
            // Bindings in this control resolve against the App instance.
            DataContext = Application.Current;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadClubLogo();
            ((App)Application.Current).LanguageChanged += OnLanguageChanged;
            ApplySessionData();
            // Runs after ApplySessionData; it reads the same session fields and sets all of the
            // translated text.
            ApplyTranslations();
            // Started last so the first countdown text is drawn with the translations already
            // applied.
            StartCountdown();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).LanguageChanged -= OnLanguageChanged;
            _countdownTimer?.Stop();
            // Cleared so a later Loaded builds a fresh timer. The Tick handler is never detached,
            // which keeps the old timer from firing again only because it is stopped.
            _countdownTimer = null;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            ApplyTranslations();
        }

        // ─── Club logo ───────────────────────────────────────────
        private void LoadClubLogo()
        {
            try
            {
                Club club = ((App)Application.Current).Club;
                if (club == null || !club.HasImage)
                {
                    return;
                }

                byte[] raw = club.ImageRaw;
                if (raw == null || raw.Length == 0)
                {
                    return;
                }

                BitmapImage bitmap = new BitmapImage();
                using (MemoryStream stream = new MemoryStream(raw))
                {
                    bitmap.BeginInit();
                    // OnLoad makes the decoder read the whole stream during EndInit, so the bitmap
                    // stays valid after the using block disposes the MemoryStream. Without it the
                    // image would try to read a closed stream when first rendered.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                }
                // A frozen bitmap is read-only and can be shared across threads; it also cannot be
                // changed afterwards.
                bitmap.Freeze();

                LogoImage.Source = bitmap;
            }
            catch (Exception)
            {
                // A logo failure should never block the kiosk — just leave the slot empty.
            }
        }

        // ─── Session-aware data ──────────────────────────────────
        private void ApplySessionData()
        {
            App app = (App)Application.Current;

            // Initials for the avatar circle.
            string first = app.SessionFirstName ?? "";
            string last = app.SessionLastName ?? "";
            // Takes one leading character from each name, so "anna" and "de Vries" give "AD".
            // Either name may be empty, giving one letter or an empty circle.
            string initials = (first.Length > 0 ? first.Substring(0, 1) : "")
                            + (last.Length > 0 ? last.Substring(0, 1) : "");
            AvatarInitialsText.Text = initials.ToUpperInvariant();

            TryLoadMemberPicture(app);
            ApplyChips(app);
        }

        /// <summary>
        /// Shows the status chips if the kiosk is configured to display status AND we have
        /// a session member.
        /// </summary>
        private void ApplyChips(App app)
        {
            bool showStatusEnabled = app.ClientDisplay?.ShowStatus ?? false;
            bool hasMember = app.SessionMember != null;
            // Both conditions must hold; a missing ClientDisplay counts as ShowStatus being false.
            bool showChips = showStatusEnabled && hasMember;

            ChipsGrid.Visibility = showChips ? Visibility.Visible : Visibility.Collapsed;
            if (!showChips)
            {
                return;
            }

            // Collect multi-line status entries, one line each. Falls back to the
            // single CheckInMessage when there are none.
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

            System.Collections.Generic.List<string> multi = app.SessionMember.CheckInMultiMessage;
            if (multi != null)
            {
                foreach (string m in multi)
                {
                    if (!string.IsNullOrWhiteSpace(m))
                    {
                        lines.Add(m);
                    }
                }
            }

            // CheckInMessage is used only when the multi-line list is null or holds nothing but
            // blank entries.
            if (lines.Count == 0)
            {
                string single = app.SessionMember.CheckInMessage;
                if (!string.IsNullOrWhiteSpace(single))
                {
                    lines.Add(single);
                }
            }

            StatusMessagesList.ItemsSource = lines;

            // When no status lines, hide the subscription chip and let the visit
            // counter take the full row width.
            if (lines.Count == 0)
            {
                SubscriptionChip.Visibility = Visibility.Collapsed;
                // With no status lines the visit chip spans all three columns (both chips and the
                // 16-unit gap) so it fills the row. The else branch restores column 2 with span 1,
                // because the same control keeps its grid settings between calls.
                Grid.SetColumn(VisitChip, 0);
                Grid.SetColumnSpan(VisitChip, 3);
            }
            else
            {
                SubscriptionChip.Visibility = Visibility.Visible;
                Grid.SetColumn(VisitChip, 2);
                Grid.SetColumnSpan(VisitChip, 1);
            }
        }

        private void TryLoadMemberPicture(App app)
        {
            try
            {
                if (app.ClientDisplay == null || !app.ClientDisplay.ShowPicture)
                {
                    return;
                }
                Member member = app.SessionMember;
                if (member == null || !member.HasImage) return;

                byte[] raw = member.ImageRaw;
                if (raw == null || raw.Length == 0) return;

                BitmapImage bitmap = new BitmapImage();
                using (MemoryStream stream = new MemoryStream(raw))
                {
                    bitmap.BeginInit();
                    // OnLoad is required here because the stream is disposed right after EndInit;
                    // the picture would otherwise fail to render.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                }
                bitmap.Freeze();

                AvatarImageBrush.ImageSource = bitmap;
                // The photo ellipse sits above the initials in the same grid cell, so making it
                // visible covers the initials. When any step above fails or returns early, it
                // stays collapsed and the initials show.
                AvatarImageEllipse.Visibility = Visibility.Visible;
            }
            catch (Exception)
            {
                // Photo failure is a UI nicety — fall back to initials.
            }
        }

        // ─── Translations ────────────────────────────────────────
        private void ApplyTranslations()
        {
            App app = (App)Application.Current;
            string firstName = app.SessionFirstName ?? "";

            // "ingelogd" subtitle.
            LoggedInText.Text = app.Translate("lblkioskWelcomeLogged");

            // Back-row label.
            string backLabel = app.Translate("lblkioskBackToPrevious");
            BackPreviousText.Text = backLabel;

            // Welcome heading — use the kiosk "welcome message" template if the club
            // configured one (ClientDisplay.MessageText), otherwise fall back to the
            // standard translated greeting. The template may include "{0}" for the
            // first name, which gets replaced client-side.
            string cfgMessage = app.ClientDisplay?.MessageText;
            if (!string.IsNullOrWhiteSpace(cfgMessage))
            {
                // Only the literal "{0}" is replaced, using Replace rather than string.Format, so
                // any other braces in the club's text stay as they are and cannot throw a format
                // error.
                WelcomeNameText.Text = cfgMessage.Replace("{0}", firstName);
            }
            else
            {
                WelcomeNameText.Text = app.Translate("lblkioskWelcomeGreeting", firstName, "", "");
            }

            // "Huidige abonnement"
            CurrentSubscriptionLabel.Text = app.Translate("LBLCURRENTSUBSCRIPTION").ToUpper();

            // The visit chip shows the member's total visit count.
            int visits = app.SessionMember?.CountVisits ?? 0;
            // A missing session member shows a count of 0 rather than hiding the chip.
            VisitMilestoneLabel.Text = app.Translate("msgVisitCounterMessage", visits.ToString(), "", "");

            // Continue label
            ContinueText.Text = app.Translate("lblkioskContinueToMenu");
            // Refreshes the countdown line so a language change also updates it without waiting
            // for the next tick.
            UpdateCountdownText();
        }

        // ─── Auto-continue countdown ─────────────────────────────
        private void StartCountdown()
        {
            _remainingSeconds = AutoContinueSeconds;
            UpdateCountdownText();

            _countdownTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            _countdownTimer.Tick += OnCountdownTick;
            _countdownTimer.Start();
        }

        private void OnCountdownTick(object sender, EventArgs e)
        {
            // Ticks arrive about once a second. Starting at 10, the text shows 9 down to 1, and on
            // the tenth tick the count reaches 0 and the screen navigates instead of showing 0.
            _remainingSeconds--;
            if (_remainingSeconds <= 0)
            {
                // Stopping before navigating keeps a late tick from creating a second
                // MainMenuScreen.
                _countdownTimer.Stop();
                NavigateToMenu();
                return;
            }
            UpdateCountdownText();
        }

        private void UpdateCountdownText()
        {
            // This can be called before the named elements exist, so the method returns quietly in
            // that case.
            if (AutoContinueText == null) return;
            App app = (App)Application.Current;
            string template = app.Translate("lblkioskAutoContinueIn", _remainingSeconds.ToString(), "", "");
            // Fallback text when the translation is empty.
            if (string.IsNullOrEmpty(template))
            {
                template = $"Automatisch doorgaan over {_remainingSeconds} seconden…";
            }
            AutoContinueText.Text = template;
        }

        // ─── Event handlers ──────────────────────────────────────
        private void Back_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Stops the countdown first so it cannot move to the main menu after the user has gone
            // back.
            _countdownTimer?.Stop();
            (Window.GetWindow(this) as MainWindow)?.NavigateBack();
            e.Handled = true;
        }

        /// <summary>
        /// Cancels the auto-countdown and immediately routes to the main menu.
        /// </summary>
        private void Continue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            NavigateToMenu();
            e.Handled = true;
        }

        private void NavigateToMenu()
        {
            _countdownTimer?.Stop();
            (Window.GetWindow(this) as MainWindow)?.Navigate(new MainMenuScreen());
        }
    }
}
