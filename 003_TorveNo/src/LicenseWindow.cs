/*
 * Modal dialog that shows a club's license status and lets the user copy the installation key,
 * enter or paste a license code, fetch a new license from the server and save it. The constructor
 * builds the status card, the hidden Club-ID row, the key row, the code row and the footer, then
 * wires the change handlers. Fill runs on Loaded, loads the stored code and paints the status.
 * Every user edit to the code goes through CodeChanged, which reformats the visible text, clears
 * the error and repaints the card via ShowStatus; the shared _formatting flag makes it ignore the
 * change events caused by the class's own writes. Save and FetchNewLicense both apply the Club-ID
 * first and then write the license to the club.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Card-stijl dialoog voor het gebruiksrecht: statuskaart in het accent,
    /// installatiesleutel, code-veld met formattering, "nieuwe licentie ophalen",
    /// en – admins – een verborgen openklap met de Club-ID.
    /// </summary>
    internal sealed class LicenseWindow : CardWindow
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// Taken from the user's current club. ShowFor refuses to open the dialog without one, so
        /// the other members use it without null checks.
        /// </summary>
        private readonly Club _club;

        /// <summary>
        /// MaxLength 11 leaves room for any int including its sign, e.g. -2147483648. The text is
        /// only parsed in TakeClubId.
        /// </summary>
        private readonly TextBox _clubId = new TextBox { MaxLength = 11, Width = 120, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly FrameworkElement _clubIdRow;
        /// <summary>
        /// Plain-text view of the code, collapsed at first so the password box shows. MaxLength 40
        /// exceeds the longest masked license: 26 characters plus 4 hyphens = 30.
        /// </summary>
        private readonly TextBox _license = new TextBox { MaxLength = 40, FontFamily = new FontFamily("Consolas"), FontSize = 14, Visibility = Visibility.Collapsed };
        /// <summary>
        /// Hidden-character view of the same code. It shares a grid cell with _license, and only
        /// one of the two is visible at a time, which CodeText relies on to pick the current value.
        /// </summary>
        private readonly PasswordBox _secret = new PasswordBox { FontFamily = new FontFamily("Consolas"), FontSize = 14, Height = 34 };
        /// <summary>
        /// Frame around both code views; SetError outlines it in red and removes the outline again.
        /// </summary>
        private readonly Border _codeFrame = new Border { CornerRadius = new CornerRadius(8), BorderThickness = new Thickness(0) };
        private Button _eye;
        private readonly PackIconLucide _eyeIcon = new PackIconLucide { Kind = PackIconLucideKind.Eye, Width = 15, Height = 15 };
        private readonly TextBlock _codeError = new TextBlock { FontSize = 12, Margin = new Thickness(2, 6, 0, 0), TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
        /// <summary>
        /// Set around every programmatic write to _license or _secret, so the resulting
        /// TextChanged/PasswordChanged events return early from CodeChanged instead of re-entering
        /// it.
        /// </summary>
        private bool _formatting;
        /// <summary>
        /// Becomes true in Fill. Until then CodeChanged does not repaint the status card.
        /// </summary>
        private bool _shown;

        /// <summary>
        /// Status card whose background and border colours Paint swaps by resource key.
        /// </summary>
        private readonly Border _status = new Border
        {
            CornerRadius = new CornerRadius(12),
            BorderThickness = new Thickness(1),
            Padding = new Thickness(14, 12, 14, 12),
            Margin = new Thickness(0, 0, 0, 18)
        };
        private readonly Border _statusIconTile = new Border { Width = 40, Height = 40, CornerRadius = new CornerRadius(20), Margin = new Thickness(0, 0, 14, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly PackIconLucide _statusIcon = new PackIconLucide { Width = 20, Height = 20, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock _statusCaption = new TextBlock { FontSize = 11.5 };
        private readonly TextBlock _statusDate = new TextBlock { FontSize = 20, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap };
        private readonly Border _statusChip = new Border { CornerRadius = new CornerRadius(10), Padding = new Thickness(10, 3, 10, 4), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 0, 0, 0) };
        private readonly TextBlock _statusChipText = new TextBlock { FontSize = 12, FontWeight = FontWeights.SemiBold };
        private readonly TextBlock _footerNote = new TextBlock { FontSize = 12, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 0, 12, 0), TextTrimming = TextTrimming.CharacterEllipsis };

        /// <summary>
        /// Help row under the status card. It is hidden unless Paint picks an orange or red scheme
        /// and an invoices URL exists.
        /// </summary>
        private readonly Border _invoicesRow = new Border { Visibility = Visibility.Collapsed };
        private readonly PackIconLucide _invoicesIcon = new PackIconLucide();
        private readonly TextBlock _invoicesText = new TextBlock { FontSize = 12.5, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center };
        private readonly Button _invoicesButton = new Button { Height = 32, Focusable = false };
        /// <summary>
        /// Cached result of InvoicesUrl: null means not yet computed, empty means no portal
        /// address.
        /// </summary>
        private string _invoicesUrl;

        /// <summary>
        /// Code as last loaded or fetched. CodeIsNew compares against it, so an unchanged code is
        /// never re-validated.
        /// </summary>
        private string _storedCode = string.Empty;

        /// <summary>
        /// _user and _club are set first because SubtitleText, BuildKey and BuildFooter read them
        /// while the controls are built. Change handlers are attached only after all controls
        /// exist, and loading data waits for Loaded.
        /// </summary>
        private LicenseWindow(Window aOwner, ConnectedUser aUser)
            : base(aOwner, T.Or("MNULICENSE", "Gebruiksrecht"), null, null, 52, 52, 720)
        {
            _user = aUser;
            _club = aUser?.CurrentClub;
            UseCardDialogStyle();
            SetHeaderTile(new PackIconLucide
            {
                Kind = PackIconLucideKind.KeyRound,
                Width = 24,
                Height = 24,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Accent()
            }, false);
            Subtitle = SubtitleText();

            var lBody = new StackPanel();
            lBody.Children.Add(BuildStatus());
            // Kept in a field so the admin chord in Window_PreviewKeyDown can reveal it later.
            _clubIdRow = BuildClubIdRow();
            lBody.Children.Add(_clubIdRow);
            lBody.Children.Add(BuildKey());
            lBody.Children.Add(BuildCode());
            Body = lBody;

            FooterBand = BuildFooter();

            // Both views feed CodeChanged, because the user types into whichever one the eye
            // toggle has made visible.
            _license.TextChanged += (s, e) => CodeChanged();
            _secret.PasswordChanged += (s, e) => CodeChanged();
            PreviewKeyDown += Window_PreviewKeyDown;
            Loaded += (s, e) => Fill();
        }

        public static void ShowFor(Window aOwner, ConnectedUser aUser)
        {
            // Without a user or a current club it returns without showing anything, which the rest
            // of the class depends on.
            if (aUser?.CurrentClub == null) return;
            new LicenseWindow(aOwner, aUser).ShowDialog();
        }

        /// <summary>
        /// Falls back to SteelBlue when there is no application or the 'Accent' resource is missing
        /// or not a brush.
        /// </summary>
        private static Brush Accent() => Application.Current?.TryFindResource("Accent") as Brush ?? Brushes.SteelBlue;

        private string SubtitleText()
        {
            // A missing club yields an empty id and an empty description around the separator.
            var lId = _club == null ? string.Empty : _club.ClubMemberId.ToString();
            return (_club?.Description ?? string.Empty) + " · " + T.Or("lblClubIdShort", "club-ID {0}").Replace("{0}", lId);
        }

        /// <summary>
        /// Lays out the card in three columns: icon tile, caption and date stretching in the
        /// middle, and the chip on the right, with the invoices row stacked beneath. The parts are
        /// fields so Paint and ShowStatus can restyle and refill them later.
        /// </summary>
        private UIElement BuildStatus()
        {
            var lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            _statusIconTile.Child = _statusIcon;
            lGrid.Children.Add(_statusIconTile);
            var lText = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            lText.Children.Add(_statusCaption);
            lText.Children.Add(_statusDate);
            Grid.SetColumn(lText, 1);
            lGrid.Children.Add(lText);
            _statusChip.Child = _statusChipText;
            Grid.SetColumn(_statusChip, 2);
            lGrid.Children.Add(_statusChip);

            var lInner = new StackPanel();
            lInner.Children.Add(lGrid);
            lInner.Children.Add(BuildInvoicesRow());
            _status.Child = lInner;
            return _status;
        }

        // De oranje/rode statuskaart krijgt onder de datum(kaart) een eigen rij met directe
        // hulp: het facturen-portaal openen.
        private UIElement BuildInvoicesRow()
        {
            // The top border, margin and padding draw a separator line between the date line and
            // this row; Paint gives the line its colour.
            _invoicesRow.Margin = new Thickness(0, 12, 0, 0);
            _invoicesRow.Padding = new Thickness(0, 12, 0, 0);
            _invoicesRow.BorderThickness = new Thickness(0, 1, 0, 0);

            var lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            _invoicesIcon.Kind = PackIconLucideKind.FileText;
            _invoicesIcon.Width = 15;
            _invoicesIcon.Height = 15;
            _invoicesIcon.Margin = new Thickness(2, 0, 10, 0);
            _invoicesIcon.VerticalAlignment = VerticalAlignment.Center;
            lGrid.Children.Add(_invoicesIcon);

            _invoicesText.Text = T.Or("msgPayOpenInvoices", "Bekijk en betaal je openstaande facturen bij TorveNo.");
            Grid.SetColumn(_invoicesText, 1);
            lGrid.Children.Add(_invoicesText);

            var lContent = new StackPanel { Orientation = Orientation.Horizontal };
            var lCaption = new TextBlock
            {
                Text = T.Or("lblOpenInvoices", "Openstaande facturen"),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            var lExternal = new PackIconLucide
            {
                Kind = PackIconLucideKind.ExternalLink,
                Width = 12,
                Height = 12,
                Margin = new Thickness(7, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            lContent.Children.Add(lCaption);
            lContent.Children.Add(lExternal);
            _invoicesButton.Content = lContent;
            _invoicesButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeCancelButton");
            _invoicesButton.MinWidth = 0;
            _invoicesButton.Padding = new Thickness(12, 0, 12, 0);
            _invoicesButton.Margin = new Thickness(12, 0, 0, 0);
            _invoicesButton.ToolTip = T.Or("ttOpenInvoicesInBrowser", "Opent je facturen van TorveNo in de browser");
            _invoicesButton.Click += (s, e) => OpenInvoices();
            // Label en pictogrammen mee laten kleuren met de knoptekst (oranje/rood zoals de rij).
            var lFg = new System.Windows.Data.Binding("Foreground") { RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(Button), 1) };
            lCaption.SetBinding(TextBlock.ForegroundProperty, lFg);
            lExternal.SetBinding(Control.ForegroundProperty, lFg);
            Grid.SetColumn(_invoicesButton, 2);
            lGrid.Children.Add(_invoicesButton);

            _invoicesRow.Child = lGrid;
            return _invoicesRow;
        }

        private FrameworkElement BuildClubIdRow()
        {
            // Verborgen: alleen tonen op het admin-sneltoets-accoord.
            var lPanel = new StackPanel { Margin = new Thickness(0, 0, 0, 16), Visibility = Visibility.Collapsed, Children = { FieldLabel("Club-ID") } };
            _clubId.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");
            // Editing the Club-ID updates the subtitle live. The club itself changes only when
            // TakeClubId runs on save or fetch.
            _clubId.TextChanged += (s, e) => Subtitle = (_club?.Description ?? string.Empty)
                + " · " + T.Or("lblClubIdShort", "club-ID {0}").Replace("{0}", _clubId.Text.Trim());
            lPanel.Children.Add(_clubId);
            return lPanel;
        }

        private UIElement BuildKey()
        {
            var lPanel = new StackPanel { Margin = new Thickness(0, 0, 0, 16) };
            lPanel.Children.Add(FieldLabel(T.Or("lblInstallationKey", "Installatiesleutel")));

            var lRow = new Grid();
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var lKey = new TextBox { IsReadOnly = true, FontFamily = new FontFamily("Consolas"), FontSize = 14 };
            lKey.SetResourceReference(FrameworkElement.StyleProperty, "ConfigReadOnly");
            lKey.TextAlignment = TextAlignment.Left;
            // If reading or formatting the key throws, the field stays empty instead of the dialog
            // failing to open.
            try { lKey.Text = Pairs(_user.UniqueDatabaseKey); } catch { }
            lRow.Children.Add(lKey);

            var lCopyIcon = new PackIconLucide { Kind = PackIconLucideKind.Copy, Width = 15, Height = 15 };
            var lCopy = IconButton(lCopyIcon, T.Or("lblCopy", "Kopiëren"));
            // Copies the key and swaps the icon to a check mark for 1.5 seconds. The timer stops
            // itself on its first tick, so the icon swaps back once. Clipboard calls can throw,
            // for example when another process holds the clipboard, and then a warning is shown.
            lCopy.Click += (s, e) =>
            {
                try
                {
                    Clipboard.SetText(lKey.Text);
                    lCopyIcon.Kind = PackIconLucideKind.Check;
                    var lTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1.5) };
                    lTimer.Tick += (a, b) => { lTimer.Stop(); lCopyIcon.Kind = PackIconLucideKind.Copy; };
                    lTimer.Start();
                }
                catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
            };
            Grid.SetColumn(lCopy, 1);
            lRow.Children.Add(lCopy);

            lPanel.Children.Add(lRow);
            var lHelp = new TextBlock
            {
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(2, 6, 0, 0),
                Text = T.Or("msgInstallationKeyHelp", "Geef deze sleutel door aan TorveNo om een gebruiksrecht aan te vragen.")
            };
            lHelp.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lPanel.Children.Add(lHelp);
            return lPanel;
        }

        /// <summary>
        /// Builds the code row: password box and text box overlap in one grid cell inside
        /// _codeFrame, followed by the eye toggle and the paste button, with the error line
        /// beneath.
        /// </summary>
        private UIElement BuildCode()
        {
            var lPanel = new StackPanel { Children = { FieldLabel(T.Or("lblLicenseCode", "Gebruiksrecht-code")) } };
            var lRow = new Grid();
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            _license.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");
            _secret.SetResourceReference(FrameworkElement.StyleProperty, "ExePasswordBox");
            var lInner = new Grid();
            lInner.Children.Add(_secret);
            // Added after _secret, so it lies on top; visibility decides which one is seen.
            lInner.Children.Add(_license);
            _codeFrame.Child = lInner;
            lRow.Children.Add(_codeFrame);

            _eye = IconButton(_eyeIcon, T.Or("lblShowCode", "Code tonen"));
            _eye.Click += (s, e) => ToggleShow();
            Grid.SetColumn(_eye, 1);
            lRow.Children.Add(_eye);

            var lPaste = IconButton(new PackIconLucide { Kind = PackIconLucideKind.ClipboardPaste, Width = 15, Height = 15 }, T.Or("lblPaste", "Plakken"));
            lPaste.Click += (s, e) =>
            {
                // Pasted text is trimmed and passed through SetCode, which chooses between masked
                // display and club-key handling. Focus returns to the code field even if the
                // clipboard read fails.
                try { if (Clipboard.ContainsText()) SetCode(Clipboard.GetText().Trim()); }
                catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
                FocusCode();
            };
            Grid.SetColumn(lPaste, 2);
            lRow.Children.Add(lPaste);

            lPanel.Children.Add(lRow);
            _codeError.SetResourceReference(TextBlock.ForegroundProperty, "Bad");
            lPanel.Children.Add(_codeError);
            return lPanel;
        }

        /// <summary>
        /// Save and cancel dock left. The right-docked items stack inward from the right edge: the
        /// fetch link outermost, then the divider and invoices link when a portal URL exists.
        /// _footerNote is added last and fills the remaining middle with ellipsis trimming.
        /// </summary>
        private UIElement BuildFooter()
        {
            var lFooter = new DockPanel { LastChildFill = true };

            var lLeft = new StackPanel { Orientation = Orientation.Horizontal };
            var lSave = DialogButton(T.Or("btnSaveAndClose", "Opslaan en sluiten"), (s, e) => Save(), aPrimary: true);
            lSave.Margin = new Thickness(0);
            lLeft.Children.Add(lSave);
            // Cancel closes without writing to the club, apart from whatever FetchNewLicense has
            // already stored.
            lLeft.Children.Add(DialogButton(T.Or("btnNeoCancel", "Annuleren"), (s, e) => Close(), aPrimary: false));
            DockPanel.SetDock(lLeft, Dock.Left);
            lFooter.Children.Add(lLeft);

            var lFetch = new TextBlock { VerticalAlignment = VerticalAlignment.Center, FontSize = 12.5 };
            // Null TextDecorations removes the underline. The link text follows the 'Accent'
            // resource, while the inline icons use the brush resolved once via Accent().
            var lFetchLink = new Hyperlink { TextDecorations = null, Cursor = Cursors.Hand };
            lFetchLink.SetResourceReference(TextElement.ForegroundProperty, "Accent");
            lFetchLink.Inlines.Add(new InlineUIContainer(new PackIconLucide { Kind = PackIconLucideKind.RefreshCcw, Width = 13, Height = 13, Margin = new Thickness(0, 0, 6, -2), Foreground = Accent() }));
            lFetchLink.Inlines.Add(new Run(T.Or("lblFetchNewLicense", "Nieuwe licentie ophalen")));
            lFetchLink.Click += (s, e) => FetchNewLicense();
            lFetch.Inlines.Add(lFetchLink);
            DockPanel.SetDock(lFetch, Dock.Right);
            lFooter.Children.Add(lFetch);

            // The invoices link is only built when a portal URL can be derived while the window is
            // constructed. InvoicesUrl caches that answer for Paint and OpenInvoices.
            if (InvoicesUrl().Length > 0)
            {
                var lDiv = new Border { Width = 1, Height = 18, Margin = new Thickness(14, 0, 14, 0), VerticalAlignment = VerticalAlignment.Center };
                lDiv.SetResourceReference(Border.BackgroundProperty, "Border");
                DockPanel.SetDock(lDiv, Dock.Right);
                lFooter.Children.Add(lDiv);
                var lInv = new TextBlock { VerticalAlignment = VerticalAlignment.Center, FontSize = 12.5, ToolTip = T.Or("ttOpenInvoicesInBrowser", "Opent je facturen van TorveNo in de browser") };
                var lInvLink = new Hyperlink { TextDecorations = null, Cursor = Cursors.Hand };
                lInvLink.SetResourceReference(TextElement.ForegroundProperty, "Accent");
                lInvLink.Inlines.Add(new InlineUIContainer(new PackIconLucide { Kind = PackIconLucideKind.FileText, Width = 13, Height = 13, Margin = new Thickness(0, 0, 6, -2), Foreground = Accent() }));
                lInvLink.Inlines.Add(new Run(T.Or("lblViewInvoices", "Facturen bekijken")));
                lInvLink.Inlines.Add(new InlineUIContainer(new PackIconLucide { Kind = PackIconLucideKind.ExternalLink, Width = 12, Height = 12, Margin = new Thickness(6, 0, 0, -1), Foreground = Accent() }));
                lInvLink.Click += (s, e) => OpenInvoices();
                lInv.Inlines.Add(lInvLink);
                DockPanel.SetDock(lInv, Dock.Right);
                lFooter.Children.Add(lInv);
            }

            _footerNote.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lFooter.Children.Add(_footerNote);
            return lFooter;
        }

        private static TextBlock FieldLabel(string aText)
        {
            var lLabel = new TextBlock { Text = aText, FontSize = 12, FontWeight = FontWeights.SemiBold, Margin = new Thickness(2, 0, 0, 6) };
            lLabel.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            return lLabel;
        }

        /// <summary>
        /// Builds a square 34×34 icon button. It is not focusable, so clicking it leaves keyboard
        /// focus in the code field and Enter still saves. The automation name gives the icon-only
        /// button a readable label, and the icon's foreground is bound to the button's so it
        /// follows the button style.
        /// </summary>
        private static Button IconButton(PackIconLucide aIcon, string aTooltip)
        {
            var lButton = new Button
            {
                Width = 34,
                Height = 34,
                MinWidth = 0,
                Margin = new Thickness(8, 0, 0, 0),
                ToolTip = aTooltip,
                Focusable = false,
                Content = aIcon
            };
            AutomationPropertiesName(lButton, aTooltip);
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeCancelButton");
            lButton.Padding = new Thickness(0);
            lButton.MinWidth = 0;
            lButton.Width = 34;
            aIcon.SetBinding(Control.ForegroundProperty, new System.Windows.Data.Binding("Foreground") { RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(Button), 1) });
            return lButton;
        }

        private static void AutomationPropertiesName(DependencyObject d, string aName) =>
            System.Windows.Automation.AutomationProperties.SetName(d, aName);

        /// <summary>
        /// Loads the member id and the stored code, with a null license key treated as empty, and
        /// paints the status. _shown is set first so the CodeChanged triggered by SetCode already
        /// repaints. An exception is shown as a warning, and focus still moves to the code field.
        /// </summary>
        private void Fill()
        {
            _shown = true;
            try
            {
                _clubId.Text = _club.ClubMemberId.ToString();
                _storedCode = _club.LicenseKey ?? string.Empty;
                SetCode(_storedCode);
                ShowStatus();
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
            FocusCode();
        }

        // ---- code ------------------------------------------------------------------

        private string CodeText => _license.Visibility == Visibility.Visible ? _license.Text : _secret.Password;

        // Installatie-sleutels (club-pw) rechtstreeks gebruiken, niet als licentie formatteren.
        private static bool IsClubKey(string aCode) => (aCode ?? string.Empty).StartsWith("CLUB", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Loads a code into both views under the _formatting guard. The password box always
        /// receives the raw text. A club key forces the password view and clears the text box; any
        /// other code is written to the text box in masked form without changing which view is
        /// visible. CodeChanged is then called explicitly, since the guarded writes did not run it.
        /// Example: 'abcdef123456' shows as 'abcdef-12345-6' in the text view.
        /// </summary>
        private void SetCode(string aCode)
        {
            _formatting = true;
            try
            {
                _secret.Password = aCode ?? string.Empty;
                if (IsClubKey(aCode))
                {
                    _license.Text = string.Empty;
                    _license.Visibility = Visibility.Collapsed;
                    _secret.Visibility = Visibility.Visible;
                    _eyeIcon.Kind = PackIconLucideKind.Eye;
                }
                else
                {
                    _license.Text = Mask(aCode);
                }
            }
            finally { _formatting = false; }
            CodeChanged();
        }

        /// <summary>
        /// Switches views and carries the current code across. lShow is true when the text view is
        /// hidden, and a club key never switches to it. Showing writes the masked code to the text
        /// box; hiding copies the visible text, hyphens included, into the password box. The eye
        /// then shows EyeOff while the code is visible.
        /// </summary>
        private void ToggleShow()
        {
            var lShow = _license.Visibility != Visibility.Visible;
            var lCode = CodeText;
            // Een installatie-sleutel heeft geen gebruik voor tonen/maskeren.
            if (lShow && IsClubKey(lCode)) return;
            _formatting = true;
            try
            {
                if (lShow)
                {
                    _license.Text = IsClubKey(lCode) ? lCode : Mask(lCode);
                    _license.Visibility = Visibility.Visible;
                    _secret.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _secret.Password = lCode;
                    _secret.Visibility = Visibility.Visible;
                    _license.Visibility = Visibility.Collapsed;
                }
            }
            finally { _formatting = false; }
            _eyeIcon.Kind = lShow ? PackIconLucideKind.EyeOff : PackIconLucideKind.Eye;
            FocusCode();
        }

        /// <summary>
        /// Focuses whichever view is visible. In the text box the caret moves to the end so typing
        /// appends.
        /// </summary>
        private void FocusCode()
        {
            if (_license.Visibility == Visibility.Visible) { _license.Focus(); _license.CaretIndex = _license.Text.Length; }
            else _secret.Focus();
        }

        /// <summary>
        /// Handles user edits in either view; guarded writes return at once. A club key typed into
        /// the text view moves to the password view, and the eye is disabled while the code is a
        /// club key. Other visible text is re-masked with the caret at the end, so typing 'abcdef1'
        /// becomes 'abcdef-1'. Every edit clears the error, and once Fill has run the status card
        /// repaints.
        /// </summary>
        private void CodeChanged()
        {
            if (_formatting) return;
            // Installatie-sleutel in het veld: toon 'm als wachtwoord, niet geformatteerd.
            if (_license.Visibility == Visibility.Visible && IsClubKey(_license.Text))
            {
                _formatting = true;
                try
                {
                    _secret.Password = _license.Text;
                    _secret.Visibility = Visibility.Visible;
                    _license.Visibility = Visibility.Collapsed;
                    _eyeIcon.Kind = PackIconLucideKind.Eye;
                }
                finally { _formatting = false; }
                _secret.Focus();
            }
            // Een installatie-sleutel is geen licentie → niet maskeerbaar (oog uit).
            if (_eye != null) _eye.IsEnabled = !IsClubKey(CodeText);
            if (_license.Visibility == Visibility.Visible && !IsClubKey(_license.Text))
            {
                var lMasked = Mask(_license.Text);
                // Writes only when masking changed the text, so already well-formed input keeps
                // its caret position.
                if (lMasked != _license.Text)
                {
                    _formatting = true;
                    try { _license.Text = lMasked; _license.CaretIndex = lMasked.Length; } finally { _formatting = false; }
                }
            }
            SetError(null);
            if (_shown) ShowStatus();
        }

        /// <summary>
        /// Returns the trimmed current code in a comparable form: club keys as typed, anything else
        /// masked, so spaces and separators do not matter.
        /// </summary>
        private string NormalizedCode()
        {
            var lCode = (CodeText ?? string.Empty).Trim();
            return IsClubKey(lCode) ? lCode : Mask(lCode);
        }

        // Ongewijzigde code (na "opgehaald") wordt nooit afgewezen.
        private bool CodeIsNew => !string.Equals(NormalizedCode(), IsClubKey(_storedCode) ? _storedCode : Mask(_storedCode), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Null or empty hides the message and removes the frame outline. Any other text is shown
        /// beneath the field, and the frame is outlined 2 px in the 'Bad' brush.
        /// </summary>
        private void SetError(string aText)
        {
            _codeError.Text = aText ?? string.Empty;
            _codeError.Visibility = string.IsNullOrEmpty(aText) ? Visibility.Collapsed : Visibility.Visible;
            if (string.IsNullOrEmpty(aText))
            {
                _codeFrame.BorderThickness = new Thickness(0);
                _codeFrame.Padding = new Thickness(0);
            }
            else
            {
                _codeFrame.SetResourceReference(Border.BorderBrushProperty, "Bad");
                _codeFrame.BorderThickness = new Thickness(2);
                _codeFrame.Padding = new Thickness(0);
            }
        }

        // ---- statuskaart ------------------------------------------------------------

        private void ShowStatus()
        {
            // Only a changed, non-empty code that is not a club key is checked with CheckLicense;
            // a returned date turns the card blue with that date. An invalid new code falls
            // through, and the card keeps showing the club's current license date; rejection
            // happens in Save.
            DateTime? lNew = null;
            var lCode = NormalizedCode();
            if (CodeIsNew && lCode.Length > 0 && !IsClubKey(lCode))
                lNew = _club.CheckLicense(lCode);

            _statusCaption.Text = T.Or("LBLVALIDUNTIL", "Geldig tot");
            if (lNew != null)
            {
                Paint("ChipBlueBg", "ChipBlueText", PackIconLucideKind.Sparkles);
                _statusChip.Visibility = Visibility.Visible;
                _statusCaption.Text = T.Or("lblValidAfterSave", "Na opslaan geldig tot");
                _statusDate.Text = LongDate(lNew.Value);
                _statusChipText.Text = T.Or("lblNewCodeRecognized", "Nieuwe code herkend");
                return;
            }
            // Without a recognised new code the card reflects the club's stored LicenseDate. The
            // default DateTime means none is set and gives a grey card with '-' and no chip.
            var lDate = _club.LicenseDate;
            if (lDate == default)
            {
                Paint("ChipGreyBg", "Text2", PackIconLucideKind.CalendarX);
                _statusDate.Text = "-";
                _statusChip.Visibility = Visibility.Collapsed;
                return;
            }
            _statusChip.Visibility = Visibility.Visible;
            _statusDate.Text = LongDate(lDate);
            // Counts whole days between today and the license date, both at midnight. A date equal
            // to today gives 0 and counts as expiring soon, not expired. Example: 26 days ahead is
            // orange with 26 days left, 45 days ahead is green, and yesterday is red.
            var lDays = (lDate.Date - DateTime.Today).Days;
            if (lDays < 0)
            {
                Paint("ChipRedBg", "ChipRedText", PackIconLucideKind.CalendarX);
                _statusChipText.Text = T.Or("lblExpiredSince", "Verlopen sinds {0}").Replace("{0}", lDate.ToString("dd/MM/yyyy"));
            }
            else if (lDays <= 30)
            {
                Paint("ChipOrangeBg", "ChipOrangeText", PackIconLucideKind.CalendarClock);
                _statusChipText.Text = T.Or("lblExpiresSoon", "Verloopt binnenkort") + " · " + DaysLeft(lDays);
            }
            else
            {
                Paint("ChipGreenBg", "ChipGreenText", PackIconLucideKind.CalendarCheck2);
                _statusChipText.Text = DaysLeft(lDays);
            }
        }

        /// <summary>
        /// Passes the template and the count to ClubUtilities.ResolvePlural, then substitutes the
        /// count for {0}.
        /// </summary>
        private static string DaysLeft(int aDays) =>
            ClubUtilities.ResolvePlural(T.Or("lblDaysLeft", "nog {0} dagen"), aDays).Replace("{0}", aDays.ToString());

        /// <summary>
        /// Formats a long date in the current culture. The first letter is upper-cased because some
        /// cultures, such as Dutch, write day names in lowercase.
        /// </summary>
        private static string LongDate(DateTime d)
        {
            var lText = d.ToString("dddd d MMMM yyyy");
            return lText.Length > 0 ? char.ToUpper(lText[0]) + lText.Substring(1) : lText;
        }

        /// <summary>
        /// Applies one colour scheme by resource key. aBack fills the card and its border; aFore
        /// colours the icon, caption, chip text and the invoices row; chip and icon tile sit on
        /// 'BgElev'. Resource references keep the colours in step when the resources change.
        /// </summary>
        private void Paint(string aBack, string aFore, PackIconLucideKind aIcon)
        {
            _status.SetResourceReference(Border.BackgroundProperty, aBack);
            _status.SetResourceReference(Border.BorderBrushProperty, aBack);
            _statusChip.SetResourceReference(Border.BackgroundProperty, "BgElev");
            _statusChipText.SetResourceReference(TextBlock.ForegroundProperty, aFore);
            _statusIconTile.SetResourceReference(Border.BackgroundProperty, "BgElev");
            _statusIcon.SetResourceReference(Control.ForegroundProperty, aFore);
            _statusIcon.Kind = aIcon;
            _statusCaption.SetResourceReference(TextBlock.ForegroundProperty, aFore);
            _statusDate.SetResourceReference(TextBlock.ForegroundProperty, "Text");

            // Oranje/rode status: toon de facturen-hulprij (portaal-link beschikbaar).
            var lShow = (aFore == "ChipOrangeText" || aFore == "ChipRedText") && InvoicesUrl().Length > 0;
            _invoicesRow.Visibility = lShow ? Visibility.Visible : Visibility.Collapsed;
            _invoicesRow.SetResourceReference(Border.BorderBrushProperty, aFore);
            _invoicesIcon.SetResourceReference(Control.ForegroundProperty, aFore);
            _invoicesText.SetResourceReference(TextBlock.ForegroundProperty, aFore);
            _invoicesButton.SetResourceReference(Control.BackgroundProperty, "BgElev");
            _invoicesButton.SetResourceReference(Control.BorderBrushProperty, aFore);
            _invoicesButton.SetResourceReference(Control.ForegroundProperty, aFore);
        }

        // URL van de portaal-app, afgeleid uit de basis-URL van de verbinding.
        private string InvoicesUrl()
        {
            // Computed once. It takes the connection's base URL for this club id (0 without a
            // club), trims whitespace and trailing slashes, and appends '/Settings#billing'. A
            // failure is logged and leaves the base empty, and an empty result is cached too, so
            // it is never retried.
            if (_invoicesUrl != null) return _invoicesUrl;
            var lBase = string.Empty;
            try
            {
                lBase = (_user?.GetBaseUrlCore(_club?.Id ?? 0) ?? string.Empty).Trim().TrimEnd('/');
            }
            catch (Exception ex) { DebugLog.Warn("licence: core url: " + ex.Message, "License"); }
            // Openstaande facturen open in het facturatie-paneel van Instellingen.
            _invoicesUrl = lBase.Length > 0 ? lBase + "/Settings#billing" : string.Empty;
            return _invoicesUrl;
        }

        /// <summary>
        /// Opens the portal URL with shell execute, which hands it to the default browser. Nothing
        /// happens without a URL, and a failure shows a warning titled with the invoices caption.
        /// </summary>
        private void OpenInvoices()
        {
            var lUrl = InvoicesUrl();
            if (lUrl.Length == 0) return;
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lUrl) { UseShellExecute = true }); }
            catch (Exception ex) { MessageDialog.Warn(this, T.Or("lblOpenInvoices", "Openstaande facturen"), ex.Message); }
        }

        /// <summary>
        /// Uiterlijk-formattering voor weergave: max 26 tekens, groepenindeling op vaste posities (XXXXXX-XXXXX-XXXXX-XXXXX-XXXXX).
        /// </summary>
        private static string Mask(string aText)
        {
            // Example: 'ab cd-ef1234567' keeps only letters and digits, giving 'abcdef1234567',
            // and a hyphen is inserted before indexes 6, 11, 16 and 21, giving 'abcdef-12345-67'.
            // A full code therefore becomes 30 characters long.
            var lClean = new string((aText ?? string.Empty).Where(char.IsLetterOrDigit).Take(26).ToArray());
            var lResult = new System.Text.StringBuilder();
            int[] lHyphens = { 6, 11, 16, 21 };
            for (var i = 0; i < lClean.Length; i++)
            {
                if (Array.IndexOf(lHyphens, i) >= 0) lResult.Append('-');
                lResult.Append(lClean[i]);
            }
            return lResult.ToString();
        }

        /// <summary>
        /// Formats the installation key for display: it keeps at most 12 letters and digits and
        /// joins them in pairs with hyphens, and an odd count leaves one trailing character.
        /// Example: 'a1b2c3d' has 7 characters, so (7+1)/2 = 4 groups: 'a1-b2-c3-d'.
        /// </summary>
        private static string Pairs(string aKey)
        {
            var lChars = new string((aKey ?? string.Empty).Where(char.IsLetterOrDigit).Take(12).ToArray());
            return string.Join("-", Enumerable.Range(0, (lChars.Length + 1) / 2).Select(i => lChars.Substring(i * 2, Math.Min(2, lChars.Length - i * 2))));
        }

        // ---- acties -----------------------------------------------------------------

        private void TakeClubId()
        {
            // Writes the field to the club only when it parses as an int. Empty or non-numeric
            // text leaves ClubMemberId unchanged, and Update is called either way.
            if (int.TryParse(_clubId.Text.Trim(), out var lId)) _club.ClubMemberId = lId;
            _club.Update("");
        }

        private void Save()
        {
            // A code is rejected only when it differs from the stored one, is non-empty, is not a
            // club key and CheckLicense returns null. An empty code or a club key is saved without
            // checking.
            var lCode = NormalizedCode();
            if (CodeIsNew && lCode.Length > 0 && !IsClubKey(lCode) && _club.CheckLicense(lCode) == null)
            {
                SetError(T.Or("msgLicenseCodeInvalid", "Deze code is niet geldig voor deze installatie. Controleer de code of vraag een nieuwe aan."));
                FocusCode();
                return;
            }
            // The Club-ID is applied before the license is set, and the window closes only if both
            // succeed. An exception shows a warning and keeps the dialog open.
            try { TakeClubId(); _club.SetLicense(lCode); Close(); }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }

        private void FetchNewLicense()
        {
            // Geen Close(): het invul-venster blijft open zodat de ophaling
            // gecontroleerd/herhaald kan worden; de gebruiker kiest
            // zelf "Opslaan en sluiten" of "Annuleren". Statuskaart en footer blijven
            // actueel via ShowStatus().
            try
            {
                // Applies any edited Club-ID, then sends a heartbeat. Only the LicenseDateChanged
                // result loads a refreshed code; any other result just updates the footer note.
                Cursor = Cursors.Wait;
                TakeClubId();
                var lResult = _club.SendHeartbeat();
                if (lResult == ClubInfoReturn.LicenseDateChanged)
                {
                    // Updating _storedCode first makes the fetched code count as unchanged in
                    // CodeIsNew, so it is neither re-validated nor rejected. A null refresh
                    // becomes an empty code.
                    _storedCode = _club.RefreshLicense() ?? string.Empty;
                    // Nieuwe geldige code meteen vastleggen, zodat Opslaan en sluiten
                    // niet "ongeldige code" toont.
                    try { _club.SetLicense(_storedCode); } catch { }
                    SetCode(_storedCode);
                    ShowStatus();
                    _footerNote.Text = T.Or("msgNewLicenseInstallled", "Nieuwe licentie geïnstalleerd");
                }
                else
                {
                    _footerNote.Text = T.Or("lblNoNewLicense", "Geen nieuwe licentie gevonden");
                }
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
            finally { Cursor = null; }
        }

        /// <summary>
        /// Enter saves from anywhere except a focused Button, so a focused button still handles
        /// Enter itself. The admin chord, as AdminHotkey.IsChord decides for this user, reveals the
        /// Club-ID row and selects its text. Both keys are marked handled so they go no further.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !(Keyboard.FocusedElement is Button))
            {
                e.Handled = true;
                Save();
                return;
            }
            if (AdminHotkey.IsChord(e, _user))
            {
                e.Handled = true;
                _clubIdRow.Visibility = Visibility.Visible;
                _clubId.Focus();
                _clubId.SelectAll();
            }
        }
    }
}
