/*
 * Shows one display panel's title and a list of item cards, each built in code with a logo, title,
 * description, contact line and a "more info" label. The panel is fixed at construction. Each time
 * the control is loaded, it subscribes to the application's LanguageChanged event, fills the
 * translated texts and rebuilds every card, and it unsubscribes when unloaded. A language change
 * reruns the same two steps, so the texts and cards follow the current CultureId. Clicking a card
 * navigates the host MainWindow to that item's detail screen, and the back and help handlers
 * navigate back or to the help screen.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens
{
    public partial class PanelDetailScreen : UserControl
    {
        /// <summary>
        /// Panel whose items are listed; when it is null the title is blank and no cards are built.
        /// </summary>
        private readonly ClientDisplayPanel _panel;

        /// <summary>
        /// DataContext points at the application object so the XAML can bind to it; the panel
        /// itself is only read through _panel.
        /// </summary>
        public PanelDetailScreen(ClientDisplayPanel panel)
        {
            InitializeComponent();
            DataContext = Application.Current;
            _panel = panel;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Loaded can fire again when the control is re-added to the tree, so subscribing here and
        /// unsubscribing in OnUnloaded keeps a single handler attached while the control is shown.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            App app = (App)Application.Current;
            app.LanguageChanged += OnLanguageChanged;
            ApplyTranslations();
            BuildItems();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            App app = (App)Application.Current;
            // Without this the application event would keep a reference to this screen and keep
            // rebuilding it after it left the window.
            app.LanguageChanged -= OnLanguageChanged;
        }

        /// <summary>
        /// Both steps run again because item titles, descriptions and the more-info label are read
        /// in the current CultureId at build time.
        /// </summary>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            ApplyTranslations();
            BuildItems();
        }

        private void ApplyTranslations()
        {
            App app = (App)Application.Current;
            HelpText.Text = app.Translate("MNUHELP");
            BackPreviousText.Text = app.Translate("lblkioskBackToPrevious");
            // Uses the panel title translated to the current culture, or the untranslated title
            // when the translation is null, empty or whitespace.
            PanelTitleText.Text = _panel == null ? string.Empty : Fallback(_panel.TitleTranslation(app.CultureId), _panel.Title);
        }

        /// <summary>
        /// Returns translated unless it is null, empty or whitespace; for example (" ", "Tennis")
        /// gives "Tennis". The original is returned as is, so it may itself be null.
        /// </summary>
        private static string Fallback(string translated, string original)
        {
            if (!string.IsNullOrWhiteSpace(translated))
            {
                return translated;
            }
            return original;
        }

        private void BuildItems()
        {
            // Clearing first stops a rebuild after a language change from adding a second copy of
            // every card.
            ItemsList.Items.Clear();
            if (_panel == null || _panel.Items == null)
            {
                return;
            }
            string lang = ((App)Application.Current).CultureId;
            foreach (ClientDisplayPanelItem item in _panel.Items)
            {
                ItemsList.Items.Add(CreateItemCard(item, lang));
            }
        }

        /// <summary>
        /// Builds one card: a DockPanel with the logo docked left, the more-info label docked right
        /// and the text stack filling the rest, wrapped in a white rounded Border that carries the
        /// item in Tag for the click handler.
        /// </summary>
        private Border CreateItemCard(ClientDisplayPanelItem item, string lang)
        {
            // logo / icône
            UIElement logoControl;
            // An item without an image, with empty image bytes, or whose bytes fail to decode gets
            // the text placeholder instead.
            if (item.HasImage)
            {
                try
                {
                    byte[] raw = item.ImageRaw;
                    if (raw != null && raw.Length > 0)
                    {
                        BitmapImage logo = new BitmapImage();
                        using (MemoryStream stream = new MemoryStream(raw))
                        {
                            logo.BeginInit();
                            // OnLoad makes EndInit read the whole stream into the bitmap, which
                            // lets the using block dispose the stream right after.
                            logo.CacheOption = BitmapCacheOption.OnLoad;
                            logo.StreamSource = stream;
                            logo.EndInit();
                        }
                        // Freezing makes the bitmap read-only and usable from other threads.
                        logo.Freeze();
                        logoControl = new Image
                        {
                            Width = 60,
                            Height = 60,
                            Stretch = Stretch.Uniform,
                            Source = logo
                        };
                    }
                    else
                    {
                        logoControl = LogoPlaceholder();
                    }
                }
                catch (Exception)
                {
                    logoControl = LogoPlaceholder();
                }
            }
            else
            {
                logoControl = LogoPlaceholder();
            }
            Border logoBorder = new Border
            {
                Width = 80,
                Height = 80,
                CornerRadius = new CornerRadius(14),
                Background = new SolidColorBrush(Color.FromRgb(243, 244, 246)),
                BorderBrush = new SolidColorBrush(Color.FromRgb(229, 231, 235)),
                BorderThickness = new Thickness(2),
                Margin = new Thickness(0, 0, 20, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Child = logoControl
            };
            DockPanel.SetDock(logoBorder, Dock.Left);
            // titre + description
            StackPanel text = new StackPanel();
            string title = Fallback(item.TitleTranslation(lang), item.Title);
            string description = Fallback(item.DescriptionTranslation(lang), item.Description);
            text.Children.Add(new TextBlock
            {
                Text = title,
                FontSize = 18,
                FontWeight = FontWeights.Black,
                Foreground = new SolidColorBrush(Color.FromRgb(17, 24, 39)),
                Margin = new Thickness(0, 0, 0, 5),
                TextWrapping = TextWrapping.Wrap
            });
            // The description line is left out entirely when blank, while the title block is
            // always added even if its text is empty.
            if (!string.IsNullOrWhiteSpace(description))
            {
                text.Children.Add(new TextBlock
                {
                    Text = description,
                    FontSize = 13,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = new SolidColorBrush(Color.FromRgb(107, 114, 128)),
                    LineHeight = 19,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 0, 0, 10)
                });
            }
            StackPanel contact = new StackPanel { Orientation = Orientation.Horizontal };
            AddContact(contact, item.PhoneNumber);
            AddContact(contact, item.Email);
            // The contact row is added only when at least one of phone or email is present.
            if (contact.Children.Count > 0)
            {
                text.Children.Add(contact);
            }
            // bouton "infos +"
            Border moreBox = new Border
            {
                Background = new SolidColorBrush(Color.FromRgb(239, 246, 255)),
                CornerRadius = new CornerRadius(14),
                Padding = new Thickness(18, 10, 18, 10),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 0, 0),
                Child = new TextBlock
                {
                    Text = ((App)Application.Current).Translate("lblmoreinfo") + " →",
                    FontSize = 13,
                    FontWeight = FontWeights.ExtraBold,
                    Foreground = new SolidColorBrush(Color.FromRgb(37, 99, 235))
                }
            };
            // The label has no handler of its own; a press on it bubbles up to the card's
            // MouseDown.
            DockPanel.SetDock(moreBox, Dock.Right);
            DockPanel inner = new DockPanel { LastChildFill = true };
            inner.Children.Add(logoBorder);
            inner.Children.Add(moreBox);
            // Order matters: with LastChildFill the last child added takes the remaining space, so
            // the text must come after the two docked elements.
            inner.Children.Add(text);
            // A transparent brush with a thickness of 2 still reserves the border's space in the
            // layout.
            Border card = new Border
            {
                Background = Brushes.White,
                CornerRadius = new CornerRadius(18),
                Padding = new Thickness(24, 22, 24, 22),
                Margin = new Thickness(0, 0, 0, 14),
                BorderBrush = Brushes.Transparent,
                BorderThickness = new Thickness(2),
                Cursor = Cursors.Hand,
                Tag = item
            };
            card.Effect = new DropShadowEffect
            {
                Color = System.Windows.Media.Colors.Black,
                Opacity = 0.06,
                BlurRadius = 10,
                ShadowDepth = 3
            };
            card.Child = inner;
            // Each rebuild creates new cards with their own handler; the old cards are dropped by
            // the Clear in BuildItems.
            card.MouseDown += Item_MouseDown;
            return card;
        }

        /// <summary>
        /// Reads the clicked card's item from Tag and opens its detail screen together with the
        /// parent panel; a sender that is not a Border, or a Tag that is not an item, is ignored.
        /// </summary>
        private void Item_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border card = sender as Border;
            if (card == null)
            {
                return;
            }
            ClientDisplayPanelItem item = card.Tag as ClientDisplayPanelItem;
            if (item == null)
            {
                return;
            }
            MainWindow window = Window.GetWindow(this) as MainWindow;
            if (window != null)
            {
                window.Navigate(new PanelItemDetailScreen(_panel, item));
            }
            // Marked handled even if no MainWindow was found, so the press does not keep bubbling
            // to parent elements.
            e.Handled = true;
        }

        private static UIElement LogoPlaceholder()
        {
            return new TextBlock
            {
                Text = "LOGO",
                FontSize = 11,
                FontWeight = FontWeights.ExtraBold,
                Foreground = new SolidColorBrush(Color.FromRgb(156, 163, 175)),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// Appends the text to the row and puts a 16-wide spacer before it only when the row
        /// already has a child; with phone and email this gives phone, spacer, email, and with
        /// email alone just the email. Blank text adds nothing.
        /// </summary>
        private static void AddContact(StackPanel host, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            if (host.Children.Count > 0)
            {
                host.Children.Add(new Border { Width = 16 });
            }
            host.Children.Add(new TextBlock
            {
                Text = text,
                FontSize = 12,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(Color.FromRgb(75, 85, 99)),
                VerticalAlignment = VerticalAlignment.Center
            });
        }

        /// <summary>
        /// Asks the hosting MainWindow to go back; does nothing when the control is not inside a
        /// MainWindow.
        /// </summary>
        private void Back_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow window = Window.GetWindow(this) as MainWindow;
            if (window != null)
            {
                window.NavigateBack();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens a new help screen in the hosting MainWindow, and the press is marked handled
        /// either way.
        /// </summary>
        private void Help_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow window = Window.GetWindow(this) as MainWindow;
            if (window != null)
            {
                window.Navigate(new HelpScreen());
            }
            e.Handled = true;
        }
    }
}
