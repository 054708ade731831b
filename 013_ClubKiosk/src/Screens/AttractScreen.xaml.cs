/*
 * Idle start screen showing the version, the club logo, the display's standby text and one
 * tappable pill per language. On load it builds the pills, subscribes to the App's LanguageChanged
 * and paints the translations and the active pill. Unload removes that subscription, so a screen
 * that has been left stops reacting. Tapping a pill only sets App.CultureId, and the event that
 * follows triggers the repaint. The start and help areas move the main window to EidScreen or
 * HelpScreen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Club_Kiosk.Screens
{
    public partial class AttractScreen : UserControl
    {
        /// <summary>
        /// Display order of the language ids after the current one; ids not listed here go last.
        /// </summary>
        private static readonly string[] LanguageOrder = new[] { "NL", "FR", "EN", "DE" };

        public AttractScreen()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the App object.
            DataContext = Application.Current;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The assembly version is shown as the status text.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            StatusText.Text = $"v{version}";

            LoadClubLogo();
            // Pills are built once, in the order set by the culture at load time. Later language
            // changes recolor them but do not reorder them.
            BuildLanguagePills();

            ((App)Application.Current).LanguageChanged += OnLanguageChanged;
            ApplyTranslations();
            UpdateLanguagePills();
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).LanguageChanged -= OnLanguageChanged;
        }

        void OnLanguageChanged(object sender, EventArgs e)
        {
            ApplyTranslations();
            UpdateLanguagePills();
        }

        /// <summary>
        /// The display's own image wins when it has one; otherwise the club's image is used. Any
        /// failure, including bytes that cannot be decoded, leaves the logo empty.
        /// </summary>
        void LoadClubLogo()
        {
            try
            {
                App app = (App)Application.Current;
                Drabezo.TorveNo.BusinessLayer.BaseImageEntity logoSource =
                    app.ClientDisplay != null && app.ClientDisplay.HasImage ? (Drabezo.TorveNo.BusinessLayer.BaseImageEntity)app.ClientDisplay
                        : (Drabezo.TorveNo.BusinessLayer.BaseImageEntity)app.Club;

                if (logoSource == null || !logoSource.HasImage)
                {
                    return;
                }

                byte[] bytes = logoSource.ImageRaw;
                if (bytes == null || bytes.Length == 0)
                {
                    return;
                }

                var bitmap = new BitmapImage();
                using (var stream = new MemoryStream(bytes))
                {
                    bitmap.BeginInit();
                    // OnLoad decodes the image during EndInit, which lets the stream be disposed
                    // right after; Freeze then makes the bitmap read-only.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                }
                bitmap.Freeze();

                ClubLogo.Source = bitmap;
            }
            catch (Exception)
            {
            }
        }

        void BuildLanguagePills()
        {
            LanguagePills.Children.Clear();

            App app = (App)Application.Current;
            Drabezo.TorveNo.BusinessLayer.Languages languages = app.ConnectedUser?.Languages;
            if (languages == null)
            {
                return;
            }

            string current = app.CultureId;

            // Sort key: -1 for the current culture, the LanguageOrder index for known ids, and 4
            // for the rest. With current FR and languages DE, XX, NL, FR, EN, the pills come out
            // FR, NL, EN, DE, XX. OrderBy keeps the original order among equal keys.
            foreach (Drabezo.TorveNo.BusinessLayer.Language lang in languages
                         .OrderBy(l => string.Equals(l.Id, current, StringComparison.OrdinalIgnoreCase) ? -1 :
                                       Array.FindIndex(LanguageOrder, c => string.Equals(c, l.Id, StringComparison.OrdinalIgnoreCase) is true)
                                           is var idx && idx >= 0 ? idx : LanguageOrder.Length))
            {
                // Tag holds the language id that the click handler and UpdateLanguagePills read
                // back. Each pill starts in the inactive style, and UpdateLanguagePills applies
                // the active colors afterwards.
                var pill = new Border
                {
                    Background = Brushes.Transparent,
                    CornerRadius = new CornerRadius(14),
                    Padding = new Thickness(13, 6, 13, 6),
                    MinWidth = 44,
                    Tag = lang.Id,
                    Cursor = Cursors.Hand,
                    Child = new TextBlock
                    {
                        Text = lang.Id,
                        FontSize = 13,
                        FontWeight = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        TextAlignment = TextAlignment.Center,
                        Foreground = new SolidColorBrush(Color.FromArgb(153, 255, 255, 255))
                    }
                };

                pill.MouseDown += LangPill_MouseDown;
                LanguagePills.Children.Add(pill);
            }
        }

        /// <summary>
        /// Runs on load and on each language change. The standby text comes from the display record
        /// without translation and is empty when there is no display.
        /// </summary>
        void ApplyTranslations()
        {
            App app = (App)Application.Current;
            WelcomeText.Text = app.ClientDisplay?.StandbyText ?? string.Empty;
            TapToStartText.Text = app.Translate("lblkioskStartTouch");
            HelpText.Text = app.Translate("MNUHELP");
        }

        void UpdateLanguagePills()
        {
            string current = ((App)Application.Current).CultureId;

            foreach (object child in LanguagePills.Children)
            {
                if (!(child is Border pill))
                {
                    continue;
                }

                // Matched without case against each pill's Tag; when no pill matches the culture,
                // all of them stay inactive.
                bool isActive = string.Equals(pill.Tag as string, current, StringComparison.OrdinalIgnoreCase);
                pill.Background = isActive ? Brushes.White : Brushes.Transparent;

                if (pill.Child is TextBlock label)
                {
                    label.Foreground = isActive
                        ? new SolidColorBrush(Color.FromRgb(30, 58, 138))
                        : new SolidColorBrush(Color.FromArgb(153, 255, 255, 255));
                }
            }
        }

        void LangPill_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border pill && pill.Tag is string cultureId)
            {
                ((App)Application.Current).CultureId = cultureId;
            }
            // Marked handled so the tap goes no further up the element tree.
            e.Handled = true;
        }

        void Root_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Navigate pushes this screen onto the back stack, so Escape on the next screen returns
        /// here and resets the session.
        /// </summary>
        void Start_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (Window.GetWindow(this) as MainWindow)?.Navigate(new EidScreen());
            e.Handled = true;
        }

        void Help_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
            e.Handled = true;
        }
    }
}
