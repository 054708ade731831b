/*
 * Edits the member-card print settings of the current club. The main page holds the shared values,
 * and three card pages are built in code, one per card layout, each with club text lines, a
 * background file, element positions and a live preview. LoadScreen fills the controls from the
 * club's parameters. Values() gathers them back into one key/value map that the preview renderer,
 * the sample print and Save all read, with card 2 and 3 keys told apart by a "2" or "3" suffix.
 * Any edit marks the record dirty and restarts a 200 ms timer, so the preview re-renders once
 * typing pauses. Closing with unsaved edits asks whether to save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;
using WpfRect = System.Windows.Rect;

namespace TorveNo
{
    /// <summary>De ledenkaarten instellen.</summary>
    public partial class IdCardSettingsWindow : ConfigWindow
    {
        /// <summary>
        /// Controls and preview state of one card tab. Number (1 to 3) forms the name key
        /// "idcard_N", while Suffix is appended to every other parameter key and is empty for card
        /// 1.
        /// </summary>
        private sealed class CardPage
        {
            public int Number;
            public string Suffix;
            public CheckBox Use;
            public CheckBox PrintAddress;
            public TextBox Name;
            public TextBox XPhoto, YPhoto, HeightPhoto, WidthPhoto;
            public TextBox Club, Info1, Info2, Info3, Background;
            public TextBox XMember, YMember, XClub, YClub, XId, YId, XBarcode, YBarcode;
            public TextBox WidthBarcode;
            public Image Preview;
            public Grid PreviewArea;
            public Rectangle Marker;
            /// <summary>
            /// Element whose table row is highlighted and framed by the dashed marker;
            /// BuildCardPage starts it at Photo.
            /// </summary>
            public MemberCardElement Selected;
            public readonly Dictionary<MemberCardElement, Border> Rows = new Dictionary<MemberCardElement, Border>();
            /// <summary>
            /// Replaced on each successful render with the element rectangles returned by
            /// RenderSample, in the preview image's pixel coordinates; a missing entry hides the
            /// marker.
            /// </summary>
            public Dictionary<MemberCardElement, WpfRect> Bounds = new Dictionary<MemberCardElement, WpfRect>();
        }

        private readonly ConnectedUser _user;
        /// <summary>
        /// Index i holds card number i + 1. SetTabs pairs this array with the tab labels and dots
        /// by that index.
        /// </summary>
        private readonly CardPage[] _cards = new CardPage[3];
        /// <summary>
        /// Debounce timer for the preview: it ticks once, stops itself and renders the visible
        /// card.
        /// </summary>
        private readonly DispatcherTimer _renderTimer;
        private bool _changed;
        /// <summary>
        /// Stays true for the whole constructor, so the values written by LoadScreen neither mark
        /// the record dirty nor start renders.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// Fonts and colours have no text box of their own. They are only set by the font dialogs,
        /// shown through ShowFonts and written back through Values.
        /// </summary>
        private string _clubFont = "", _memberFont = "", _clubColor = "", _memberColor = "";

        public bool Saved { get; private set; }

        /// <summary>
        /// The setter also drives RecordState, so the window's dirty indicator always follows this
        /// flag.
        /// </summary>
        private bool Changed
        {
            get { return _changed; }
            set
            {
                _changed = value;
                RecordState = value ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
            }
        }

        private Club Club { get { return _user.CurrentClub; } }

        /// <summary>
        /// Reads a parameter for the current club, using club id 0 when there is no club. A null
        /// result becomes an empty string, so text boxes never receive null.
        /// </summary>
        private string Param(string aName)
        {
            return _user.GetParameterValue(aName, Club?.Id ?? 0) ?? string.Empty;
        }

        public IdCardSettingsWindow(Window aOwner, ConnectedUser aUser)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            // Background priority lets input and layout run before the render.
            _renderTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher) { Interval = TimeSpan.FromMilliseconds(200) };
            _renderTimer.Tick += delegate { _renderTimer.Stop(); RenderPreview(); };

            // The pages must exist before LoadScreen, which writes into their controls, and before
            // SetTabs can do anything.
            _cards[0] = BuildCardPage(pageCard1, 1, string.Empty);
            _cards[1] = BuildCardPage(pageCard2, 2, "2");
            _cards[2] = BuildCardPage(pageCard3, 3, "3");

            // A failed load is logged and shown, but the window still opens with whatever fields
            // were filled before the failure.
            Mouse.OverrideCursor = Cursors.Wait;
            try { LoadScreen(); }
            catch (Exception lEx) { DebugLog.Warn("ledenkaarten laden: " + lEx, "IdCard"); MessageDialog.Warn(aOwner, lEx.Message); }
            finally { Mouse.OverrideCursor = null; }

            // Resetting Changed after loading means the loaded values do not count as edits.
            _loading = false;
            Changed = false;

            // elk veld meet zelf — nieuwe velden tellen daarom vanzelf mee.
            root.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(delegate(object s, TextChangedEventArgs e) { Field_Changed(e.OriginalSource); }));
            // Checkbox toggles count as edits too, whether checked or unchecked.
            root.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(delegate(object s, RoutedEventArgs e) { Field_Changed(e.OriginalSource); }));
            root.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(delegate(object s, RoutedEventArgs e) { Field_Changed(e.OriginalSource); }));

            // Keeps the window within the screen's work area on small displays.
            Width = Math.Min(Width, SystemParameters.WorkArea.Width);
            Height = Math.Min(Height, SystemParameters.WorkArea.Height);
            PreviewKeyDown += Window_PreviewKeyDown;
            Closing += Window_Closing;
            // The base window's save request goes through the same path as the Save and Close
            // button.
            SaveRequested += delegate { SaveAndClose_Click(this, null); };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Gives the template's "body" border its background from a resource; if the template
            // has no such part, nothing changes.
            Border lBody = GetTemplateChild("body") as Border;
            if (lBody != null) lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>Escape sluit, de admin-sneltoets toont of verbergt de blanco-rijen.</summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape goes through Close, so Window_Closing still asks about unsaved edits.
            if (e.Key == Key.Escape) { e.Handled = true; Close(); return; }
            // The admin key chord toggles the blankCardRows section instead of closing.
            if (AdminHotkey.IsChord(e, _user))
            {
                e.Handled = true;
                blankCardRows.Visibility = blankCardRows.Visibility == Visibility.Visible
                    ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!Changed) return;
            bool? lResult = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // A dismissed dialog (null) keeps the window open, and so does choosing Save when Save
            // fails. Choosing "don't save" lets it close without writing.
            if (lResult == null || (lResult == true && !Save())) e.Cancel = true;
        }

        // --- de tabs ---

        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            // Tabs can fire Checked while InitializeComponent is still running, before the named
            // pages are assigned, hence the IsInitialized check and the null skip below.
            if (!IsInitialized) return;
            RadioButton lTab = sender as RadioButton;
            if (lTab == null) return;
            foreach (FrameworkElement lPage in new FrameworkElement[] { pageMain, pageCard1, pageCard2, pageCard3, })
            {
                if (lPage == null) continue;
                // Shows only the page whose Name equals the tab's Tag string.
                lPage.Visibility = lPage.Name == (string)lTab.Tag ? Visibility.Visible : Visibility.Collapsed;
            }
            // RenderPreview only draws the visible card tab, so switching tabs renders right away
            // instead of waiting for the timer.
            if (!_loading) RenderPreview();
        }

        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks typed text that contains any non-digit: "7" passes, while "-" or "," is
            // refused.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        // --- wat er verandert ---

        private void Field_Changed(object aSource)
        {
            // A null source is allowed; the font dialogs pass null to mark their changes.
            if (_loading) return;
            // van/tot hoort bij het afdrukken, niet bij de instellingen.
            if (aSource == txtFrom || aSource == txtTo) return;
            // A shown barcode-size error (Tag set) disappears as soon as the text parses again.
            if (aSource == txtBarcodeSize && txtBarcodeSize.Tag != null && IsBarcodeSizeValid()) ShowBarcodeSizeError(false);
            Changed = true;
            // een paar letters later, niet bij elke toetsaanslag.
            _renderTimer.Stop();
            _renderTimer.Start();
        }

        // --- bouwstenen ---

        private CardPage BuildCardPage(SettingsColumns aPage, int aNumber, string aSuffix)
        {
            // Builds one card tab in code and registers its controls in a CardPage. The layout is
            // a card with the switches, a club info card, a preview card and a positions table.
            CardPage lCard = new CardPage();
            lCard.Number = aNumber;
            lCard.Suffix = aSuffix;

            lCard.Use = new CheckBox { Content = T.Or("lblname", "Naam"), };
            lCard.Name = Text(20, 260);
            // Card 1 is always in use, so its switch is locked on. Only cards 2 and 3 react to
            // toggling.
            if (aNumber == 1)
            {
                lCard.Use.IsChecked = true;
                lCard.Use.IsEnabled = false;
            }
            else
            {
                lCard.Use.Checked += delegate { CardUse_Changed(lCard); };
                lCard.Use.Unchecked += delegate { CardUse_Changed(lCard); };
            }
            // Renaming a card relabels its tab at once.
            lCard.Name.TextChanged += delegate { SetTabs(); };

            lCard.PrintAddress = new CheckBox { Content = T.Or("lblIdCardPrintAddress", "Adres afdrukken"), };

            lCard.Background = Text(255, 220);
            Button lBrowse = IconButton(MahApps.Metro.IconPacks.PackIconLucideKind.Image, T.Or("lblBackground", "Achtergrond"));
            lBrowse.Margin = new Thickness(6, 0, 0, 0);
            // The browse button writes the chosen path into this card's background box.
            lBrowse.Click += delegate { Background_Click(lCard); };
            StackPanel lFile = new StackPanel { Orientation = Orientation.Horizontal };
            lFile.Children.Add(lCard.Background);
            lFile.Children.Add(lBrowse);

            StackPanel lBody = new StackPanel();
            lBody.Children.Add(SwitchRow(lCard.Use, T.Or("lblIdCardInUseHelp", "aan = kaart in gebruik"), lCard.Name, true));
            lBody.Children.Add(SwitchRow(lCard.PrintAddress, null, null, false));
            lBody.Children.Add(new SettingRow { Title = T.Or("lblBackground", "Achtergrond"), Content = lFile, });
            // Places the card in the left column; the preview and positions go to the right
            // column.
            aPage.Children.Add(Card(T.Or("lblIdCardCard", "Kaart"), null, lBody, SettingsColumn.Left));

            // clubinfo — wat er op de kaart staat.
            lCard.Club = Text(30, double.NaN);
            lCard.Info1 = Text(30, double.NaN);
            lCard.Info2 = Text(30, double.NaN);
            lCard.Info3 = Text(30, double.NaN);
            StackPanel lInfo = new StackPanel { Margin = new Thickness(16, 12, 16, 14), };
            foreach (TextBox lLine in new TextBox[] { lCard.Club, lCard.Info1, lCard.Info2, lCard.Info3, })
            {
                lLine.Margin = new Thickness(0, 0, 0, 8);
                lInfo.Children.Add(lLine);
            }
            lInfo.Children.Add(Muted(T.Or("lblIdCardClubInfoHelp", "4 regels · max. 30 tekens")));
            aPage.Children.Add(Card(T.Or("lblIdCardClubInfo", "Clubinfo"), null, lInfo, SettingsColumn.Left));

            // voorbeeld — zelfde renderer als het echt afdrukken.
            lCard.Preview = new Image { Stretch = Stretch.Fill, SnapsToDevicePixels = true, };
            RenderOptions.SetBitmapScalingMode(lCard.Preview, BitmapScalingMode.HighQuality);
            // Dashed frame around the selected element. It stays hidden until ShowMarker has
            // bounds, and it ignores hit testing, so clicks pass through.
            lCard.Marker = new Rectangle
            {
                StrokeThickness = 2, StrokeDashArray = new DoubleCollection { 3, 2 },
                Visibility = Visibility.Collapsed, IsHitTestVisible = false,
            };
            lCard.Marker.SetResourceReference(Shape.StrokeProperty, "CardPrimary");
            Canvas lOverlay = new Canvas { IsHitTestVisible = false, };
            lOverlay.Children.Add(lCard.Marker);
            // RenderPreview sizes this grid to the image's pixel size, so render bounds in pixels
            // map one-to-one onto the overlay canvas. The 0.96 scale applies to the image and the
            // overlay alike.
            lCard.PreviewArea = new Grid
            {
                LayoutTransform = new ScaleTransform(0.96, 0.96),
                HorizontalAlignment = HorizontalAlignment.Left,
                ClipToBounds = true,
            };
            lCard.PreviewArea.Children.Add(lCard.Preview);
            lCard.PreviewArea.Children.Add(lOverlay);
            Border lFrame = new Border
            {
                BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(4),
                Background = Brushes.White, Padding = new Thickness(6), Child = lCard.PreviewArea,
            };
            lFrame.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            StackPanel lPreview = new StackPanel { Margin = new Thickness(16, 12, 16, 14), };
            // DownOnly lets the Viewbox shrink the preview when space is short, but never enlarge
            // it.
            lPreview.Children.Add(new Viewbox
            {
                Child = lFrame, Stretch = Stretch.Uniform,
                StretchDirection = StretchDirection.DownOnly, HorizontalAlignment = HorizontalAlignment.Left,
            });
            TextBlock lPreviewHelp = Muted(T.Or("lblIdCardPreviewHelp", "Live met de niet-bewaarde waarden; gestippeld = gekozen element."));
            lPreviewHelp.Margin = new Thickness(0, 8, 0, 0);
            lPreview.Children.Add(lPreviewHelp);
            aPage.Children.Add(Card(T.Or("btnPreview", "Voorbeeld"), null, lPreview, SettingsColumn.Right));

            // posities — de X/Y-lijst.
            lCard.XPhoto = Number(64); lCard.YPhoto = Number(64);
            lCard.WidthPhoto = Number(52); lCard.HeightPhoto = Number(52);
            lCard.XMember = Number(64); lCard.YMember = Number(64);
            lCard.XClub = Number(64); lCard.YClub = Number(64);
            lCard.XId = Number(64); lCard.YId = Number(64);
            lCard.XBarcode = Number(64); lCard.YBarcode = Number(64);
            lCard.WidthBarcode = Number(72);
            lCard.WidthPhoto.ToolTip = T.Or("lblWidth", "Breedte");
            lCard.HeightPhoto.ToolTip = T.Or("lblHeight", "Hoogte");
            lCard.WidthBarcode.ToolTip = T.Or("lblWidth", "Breedte");
            // Marks the barcode width box with a "B" suffix.
            ConfigForm.SetSuffix(lCard.WidthBarcode, "B");
            StackPanel lPhotoSize = new StackPanel { Orientation = Orientation.Horizontal, };
            lPhotoSize.Children.Add(lCard.WidthPhoto);
            TextBlock lBy = Muted("×");
            lBy.Margin = new Thickness(6, 0, 6, 0);
            lBy.VerticalAlignment = VerticalAlignment.Center;
            lPhotoSize.Children.Add(lBy);
            lPhotoSize.Children.Add(lCard.HeightPhoto);
            StackPanel lRows = new StackPanel();
            lRows.Children.Add(TableHead());
            lRows.Children.Add(PositionRow(lCard, MemberCardElement.Photo, T.Or("lblPhoto", "Foto"), lCard.XPhoto, lCard.YPhoto, lPhotoSize));
            lRows.Children.Add(PositionRow(lCard, MemberCardElement.Member, T.Or("lblIdCardMemberInfo", "Lidinfo"), lCard.XMember, lCard.YMember, null));
            lRows.Children.Add(PositionRow(lCard, MemberCardElement.Club, T.Or("lblIdCardClubInfo", "Clubinfo"), lCard.XClub, lCard.YClub, null));
            lRows.Children.Add(PositionRow(lCard, MemberCardElement.Id, T.Or("lblmemberid", "Lid nr."), lCard.XId, lCard.YId, null));
            lRows.Children.Add(PositionRow(lCard, MemberCardElement.Barcode, T.Or("lblbarcodefield", "Barcode"), lCard.XBarcode, lCard.YBarcode, lCard.WidthBarcode));
            aPage.Children.Add(Card(T.Or("lblIdCardPositions", "Posities"), T.Or("lblIdCardPositionsHelp", "In 1/100 inch vanaf de linkerbovenhoek van de kaart."), lRows, SettingsColumn.Right));

            // At this point there is no preview image yet, so the marker starts hidden.
            SelectElement(lCard, MemberCardElement.Photo);
            return lCard;
        }

        /// <summary>
        /// Columns: caption (fills the rest), X, Y and size; the header and every position row
        /// share them, so cells line up.
        /// </summary>
        private static readonly GridLength[] TableColumns =
        {
            new GridLength(1, GridUnitType.Star), new GridLength(76), new GridLength(76), new GridLength(140),
        };

        private static Grid TableGrid()
        {
            Grid lGrid = new Grid();
            foreach (GridLength lWidth in TableColumns) lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = lWidth, });
            return lGrid;
        }

        private static Border TableHead()
        {
            Grid lGrid = TableGrid();
            string[] lTitles = { T.Or("lblElement", "Element"), "X", "Y", T.Or("lblSizeShort", "Maat") };
            for (int i = 0; i < lTitles.Length; i++)
            {
                // Header titles are shown in upper case.
                TextBlock lCell = new TextBlock { Text = lTitles[i].ToUpper(), };
                lCell.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableHeadText");
                Grid.SetColumn(lCell, i);
                lGrid.Children.Add(lCell);
            }
            Border lHead = new Border { Child = lGrid };
            lHead.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableHead");
            return lHead;
        }

        /// <summary>Eén element op de kaart — heel de rij selecteert het op de preview.</summary>
        private Border PositionRow(CardPage aCard, MemberCardElement aElement, string aCaption, TextBox aX, TextBox aY, FrameworkElement aSize)
        {
            // Builds one table row. The caption, the X and Y boxes and an optional size control
            // are placed in the shared columns, and the whole row selects its element.
            Grid lGrid = TableGrid();
            TextBlock lCaption = new TextBlock { Text = aCaption, };
            lCaption.SetResourceReference(FrameworkElement.StyleProperty, "SettingsCellText");
            lGrid.Children.Add(lCaption);

            Grid.SetColumn(aX, 1);
            aX.HorizontalAlignment = HorizontalAlignment.Left;
            lGrid.Children.Add(aX);
            Grid.SetColumn(aY, 2);
            aY.HorizontalAlignment = HorizontalAlignment.Left;
            lGrid.Children.Add(aY);

            // A row with no size control gets a styled placeholder, so column 3 is never empty.
            if (aSize == null) { TextBlock lDash = new TextBlock(); lDash.SetResourceReference(FrameworkElement.StyleProperty, "SettingsDash"); aSize = lDash; }
            aSize.HorizontalAlignment = HorizontalAlignment.Left;
            aSize.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(aSize, 3);
            lGrid.Children.Add(aSize);

            Border lRow = new Border { Child = lGrid, Background = Brushes.Transparent, Cursor = Cursors.Hand, };
            lRow.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableRow");
            // The Preview mouse event fires even when the click lands inside a text box. The focus
            // handler also selects the row when the user tabs into its boxes.
            lRow.PreviewMouseLeftButtonDown += delegate { SelectElement(aCard, aElement); };
            lRow.AddHandler(Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(delegate { SelectElement(aCard, aElement); }));
            // Registers the row for highlighting; the indexer replaces any earlier row for the
            // same element.
            aCard.Rows[aElement] = lRow;
            return lRow;
        }

        private void SelectElement(CardPage aCard, MemberCardElement aElement)
        {
            aCard.Selected = aElement;
            foreach (KeyValuePair<MemberCardElement, Border> lRow in aCard.Rows)
            {
                // Only the selected row takes the highlight resource; all other rows are reset to
                // transparent.
                if (lRow.Key == aElement) lRow.Value.SetResourceReference(Border.BackgroundProperty, "CardGridSelect");
                else lRow.Value.Background = Brushes.Transparent;
            }
            ShowMarker(aCard);
        }

        private static void ShowMarker(CardPage aCard)
        {
            if (aCard.Marker == null) return;
            WpfRect lRect;
            // The marker is hidden when there is no image, no bounds for the selected element, or
            // a zero or negative size.
            if (aCard.Preview.Source == null || !aCard.Bounds.TryGetValue(aCard.Selected, out lRect) || lRect.Width <= 0 || lRect.Height <= 0)
            {
                aCard.Marker.Visibility = Visibility.Collapsed;
                return;
            }
            // Draws the frame 2 px outside the element. Bounds (10, 20, 100×30) give a marker at
            // (8, 18) of 104×34.
            Canvas.SetLeft(aCard.Marker, lRect.X - 2);
            Canvas.SetTop(aCard.Marker, lRect.Y - 2);
            aCard.Marker.Width = lRect.Width + 4;
            aCard.Marker.Height = lRect.Height + 4;
            aCard.Marker.Visibility = Visibility.Visible;
        }

        private void RenderPreview()
        {
            // Picks the card of the checked card tab. With the main tab showing there is nothing
            // to render.
            CardPage lCard = tabCard1.IsChecked == true ? _cards[0] : tabCard2.IsChecked == true ? _cards[1] : tabCard3.IsChecked == true ? _cards[2] : null;
            if (lCard == null) return;
            try
            {
                Dictionary<string, string> lValues = Values();
                Dictionary<MemberCardElement, WpfRect> lBounds;
                // Renders with the unsaved screen values: the lookup returns the screen value for
                // a key, or null when Values() has no such key.
                BitmapSource lImage = MemberCardPrint.RenderSample(_user, lCard.Number, key => lValues.TryGetValue(key, out string v) ? v : null, true, out lBounds);
                lCard.Preview.Source = lImage;
                lCard.PreviewArea.Width = lImage.PixelWidth;
                lCard.PreviewArea.Height = lImage.PixelHeight;
                lCard.Bounds = lBounds;
            }
            catch (Exception lEx) { DebugLog.Warn("ledenkaarten voorbeeld: " + lEx.Message, "IdCard"); lCard.Preview.Source = null; }
            ShowMarker(lCard);
        }

        // --- de losse bouwsteentjes ---

        private static SettingsCard Card(string aTitle, string aNote, object aContent, SettingsColumn aColumn)
        {
            SettingsCard lCard = new SettingsCard { Title = aTitle, Note = aNote, Content = aContent, };
            SettingsColumns.SetColumn(lCard, aColumn);
            return lCard;
        }

        /// <summary>
        /// Switch with optional help text below it and an optional field docked to the right.
        /// aFirst drops the top divider line for the first row of a card.
        /// </summary>
        private static Border SwitchRow(CheckBox aSwitch, string aHelp, FrameworkElement aField, bool aFirst)
        {
            aSwitch.SetResourceReference(StyleProperty, "ConfigSwitch");
            aSwitch.FontSize = 13;
            aSwitch.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, "CardGridText");
            StackPanel lText = new StackPanel { VerticalAlignment = VerticalAlignment.Center, };
            lText.Children.Add(aSwitch);
            if (!string.IsNullOrEmpty(aHelp)) { TextBlock lHelp = Muted(aHelp); lHelp.Margin = new Thickness(40, 2, 0, 0); lText.Children.Add(lHelp); }
            DockPanel lBody = new DockPanel { MinHeight = 32, };
            if (aField != null)
            {
                // The field is added before the text, so the text stack, as the last child, fills
                // the remaining width.
                DockPanel.SetDock(aField, Dock.Right);
                aField.Margin = new Thickness(16, 0, 0, 0);
                aField.VerticalAlignment = VerticalAlignment.Center;
                lBody.Children.Add(aField);
            }
            lBody.Children.Add(lText);
            Border lRow = new Border { Padding = new Thickness(16, 10, 16, 10), BorderThickness = new Thickness(0, aFirst ? 0 : 1, 0, 0), Background = Brushes.Transparent, Child = lBody, };
            lRow.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
            return lRow;
        }

        private static TextBlock Muted(string aText)
        {
            TextBlock lText = new TextBlock { Text = aText, FontSize = 12, TextWrapping = TextWrapping.Wrap, };
            lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            return lText;
        }

        private TextBox Number(double aWidth)
        {
            // Three digits, matching the digit-only input filter.
            TextBox lBox = new TextBox { MaxLength = 3, Width = aWidth, };
            lBox.SetResourceReference(StyleProperty, "ConfigNumber");
            lBox.PreviewTextInput += Digits_PreviewTextInput;
            return lBox;
        }

        private static TextBox Text(int aMaxLength, double aWidth)
        {
            TextBox lBox = new TextBox { MaxLength = aMaxLength, Width = aWidth, };
            lBox.SetResourceReference(StyleProperty, "ConfigText");
            return lBox;
        }

        private static Button IconButton(MahApps.Metro.IconPacks.PackIconLucideKind aKind, string aToolTip)
        {
            MahApps.Metro.IconPacks.PackIconLucide lIcon = new MahApps.Metro.IconPacks.PackIconLucide { Kind = aKind, };
            lIcon.SetResourceReference(FrameworkElement.StyleProperty, "ConfigGlyph");
            Button lButton = new Button { ToolTip = aToolTip, Content = lIcon };
            lButton.SetResourceReference(StyleProperty, "ConfigIconButton");
            return lButton;
        }

        // --- laden, toepassen, opslaan ---

        private void LoadScreen()
        {
            // Reloads the parameters first, so the screen shows current stored values.
            _user.Parameters.Refresh();
            TxtIdCardHeight.Text = Param("idcard_height");
            TxtIdCardWidth.Text = Param("idcard_width");
            txtBoundTop.Text = Param("idcard_margin_top");
            txtBoundLeft.Text = Param("idcard_margin_left");
            TxtBarCodeFont.Text = Param("barcode_font");
            txtBarcodeSize.Text = Param("idcard_barcode_size");
            _memberFont = Param("idcard_font_member");
            _clubFont = Param("idcard_font_club");
            _memberColor = Param("idcard_color_member");
            _clubColor = Param("idcard_color_club");
            txtVertical.Text = Param("idcard_margin_cards");
            txtPrefix.Text = Param("idcard_barcode_prefix");
            ShowFonts();

            // Card keys take the page suffix, except the card name, which uses the card number:
            // card 1 reads "club_name" but "idcard_1".
            foreach (CardPage lCard in _cards)
            {
                string lPostfix = lCard.Suffix;
                lCard.Club.Text = Param("club_name" + lPostfix);
                lCard.Info1.Text = Param("club_info1" + lPostfix);
                lCard.Info2.Text = Param("club_info2" + lPostfix);
                lCard.Info3.Text = Param("club_info3" + lPostfix);
                lCard.XPhoto.Text = Param("idcard_picture_x" + lPostfix);
                lCard.YPhoto.Text = Param("idcard_picture_y" + lPostfix);
                lCard.XClub.Text = Param("idcard_club_x" + lPostfix);
                lCard.YClub.Text = Param("idcard_club_y" + lPostfix);
                lCard.XId.Text = Param("idcard_id_x" + lPostfix);
                lCard.YId.Text = Param("idcard_id_y" + lPostfix);
                lCard.WidthPhoto.Text = Param("idcard_picture_width" + lPostfix);
                lCard.HeightPhoto.Text = Param("idcard_picture_height" + lPostfix);
                lCard.XBarcode.Text = Param("idcard_barcode_x" + lPostfix);
                lCard.YBarcode.Text = Param("idcard_barcode_y" + lPostfix);
                lCard.XMember.Text = Param("idcard_member_x" + lPostfix);
                lCard.YMember.Text = Param("idcard_member_y" + lPostfix);
                lCard.Background.Text = Param("idcard_background" + lPostfix);
                lCard.WidthBarcode.Text = Param("idcard_barcode_width" + lPostfix);
                // Only the stored value "1" checks the box; anything else, including empty, leaves
                // it unchecked.
                lCard.PrintAddress.IsChecked = Param("idcard_show_address" + lPostfix) == "1";
                lCard.Name.Text = Param("idcard_" + lCard.Number);
            }
            // Cards 2 and 3 count as in use only when they have a name. Card 1 is skipped because
            // its switch is locked on.
            for (int i = 1; i < _cards.Length; i++)
            {
                _cards[i].Use.IsChecked = !string.IsNullOrEmpty(_cards[i].Name.Text);
                _cards[i].Name.IsEnabled = _cards[i].Use.IsChecked == true;
            }
            // "QRCODE" in the barcode font field selects the QR option.
            if (TxtBarCodeFont.Text == "QRCODE") segQrCode.IsChecked = true;
            SetTabs();
        }

        private void ShowFonts()
        {
            SettingsFont.Preview(TxtClubFont, _clubFont, SettingsFont.ToColor(_clubColor));
            SettingsFont.Preview(TxtMemberFont, _memberFont, SettingsFont.ToColor(_memberColor));
        }

        // --- welke kaarten ertoe doen ---

        private void SetTabs()
        {
            // Name and switch events can fire before all three pages are built; until then there
            // is nothing to label.
            if (_cards.Any(c => c == null)) return;
            TextBlock[] lNames = { txtCard1, txtCard2, txtCard3 };
            FrameworkElement[] lDots = { dotCard1, dotCard2, dotCard3 };
            for (int i = 0; i < _cards.Length; i++)
            {
                CardPage lCard = _cards[i];
                string lCardName = T.Or("lblMemberCard", "Lidkaart") + " " + lCard.Number;
                bool lUse = lCard.Use.IsChecked == true;
                lDots[i].Visibility = lUse ? Visibility.Visible : Visibility.Collapsed;
                // The tab shows the card's own name when the card is in use and named; otherwise
                // it shows "Lidkaart N". The dot marks cards in use.
                lNames[i].Text = lUse && lCard.Name.Text.Length > 0 ? lCard.Name.Text : lCardName;
            }
        }

        private void CardUse_Changed(CardPage c)
        {
            c.Name.IsEnabled = c.Use.IsChecked == true;
            // Clearing the name on uncheck means an empty name is saved, which is exactly how
            // LoadScreen later decides the card is unused.
            if (!c.Name.IsEnabled) c.Name.Text = string.Empty;
            SetTabs();
        }

        private void BarcodeKind_Checked(object sender, RoutedEventArgs e)
        {
            // Guards against the event firing during InitializeComponent, before these named
            // controls exist.
            if (!IsInitialized || TxtBarCodeFont == null || btnBarcodeFont == null) return;
            bool lQr = segQrCode.IsChecked == true;
            // Selecting QR stores the sentinel. Switching back clears only the sentinel, so a real
            // font name is kept.
            if (lQr) TxtBarCodeFont.Text = "QRCODE";
            else if (TxtBarCodeFont.Text == "QRCODE") TxtBarCodeFont.Clear();
            TxtBarCodeFont.IsEnabled = !lQr;
            btnBarcodeFont.IsEnabled = !lQr;
        }

        // --- dialogen ---

        private void BarcodeFont_Click(object sender, RoutedEventArgs e)
        {
            // Name and size are copied before the font is disposed. The size is written in the
            // current culture, so 12.5 appears as "12,5" under a Dutch culture.
            using (System.Drawing.Font lFont = SettingsFont.PickPlain(this))
            {
                if (lFont == null) return;
                TxtBarCodeFont.Text = lFont.Name;
                txtBarcodeSize.Text = lFont.Size.ToString(CultureInfo.CurrentCulture);
            }
        }

        private void ClubFont_Click(object sender, RoutedEventArgs e)
        {
            if (!SettingsFont.Pick(this, _clubFont, SettingsFont.ToColor(_clubColor), out string lFont, out System.Drawing.Color lColor)) return;
            _clubFont = lFont;
            // Stores the colour by its Color.Name, the string that SettingsFont.ToColor reads
            // back.
            _clubColor = lColor.Name;
            ShowFonts();
            // These values are not in a text box, so the change is reported by hand to mark the
            // record dirty and re-render.
            Field_Changed(null);
        }

        private void MemberFont_Click(object sender, RoutedEventArgs e)
        {
            if (!SettingsFont.Pick(this, _memberFont, SettingsFont.ToColor(_memberColor), out string lFont, out System.Drawing.Color lColor)) return;
            _memberFont = lFont;
            _memberColor = lColor.Name;
            ShowFonts();
            Field_Changed(null);
        }

        private void Background_Click(CardPage c)
        {
            OpenFileDialog lDialog = new OpenFileDialog { Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp", FilterIndex = 1, };
            // Only a confirmed choice replaces the path; cancelling leaves the box unchanged.
            if (lDialog.ShowDialog(this) == true) c.Background.Text = lDialog.FileName;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void SaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes only after a successful save. Changed is then false, so Window_Closing does
            // not prompt again.
            if (Save()) Close();
        }

        // de barcodegrootte moet een geldig getal zijn.
        private bool IsBarcodeSizeValid()
        {
            decimal lSize;
            // Barcode size check shared by Save and by Field_Changed, which clears the error once
            // the text is valid.
            return DecimalInput.TryParse(txtBarcodeSize.Text, out lSize);
        }

        private void ShowBarcodeSizeError(bool aShow)
        {
            // Tag doubles as the "error shown" flag that Field_Changed checks.
            txtBarcodeSize.Tag = aShow ? (object)true : null;
            if (aShow) txtBarcodeSize.SetResourceReference(Control.BorderBrushProperty, "ChipRedText");
            else txtBarcodeSize.ClearValue(Control.BorderBrushProperty);
            lblBarcodeSizeError.Visibility = aShow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>De parameters zoals ze nu in het scherm staan — voor het opslaan én de voorbeelden.</summary>
        private Dictionary<string, string> Values()
        {
            // Shared keys come first. The loop below adds each card's keys, mirroring the keys
            // LoadScreen reads.
            Dictionary<string, string> lValues = new Dictionary<string, string>
            {
                { "idcard_height", TxtIdCardHeight.Text },
                { "idcard_width", TxtIdCardWidth.Text },
                { "barcode_font", TxtBarCodeFont.Text },
                { "idcard_font_member", _memberFont },
                { "idcard_font_club", _clubFont },
                { "idcard_color_member", _memberColor },
                { "idcard_color_club", _clubColor },
                { "idcard_margin_cards", txtVertical.Text },
                { "idcard_margin_top", txtBoundTop.Text },
                { "idcard_margin_left", txtBoundLeft.Text },
                { "idcard_barcode_size", txtBarcodeSize.Text },
                { "idcard_barcode_prefix", txtPrefix.Text },
            };
            foreach (CardPage lCard in _cards)
            {
                string lPostfix = lCard.Suffix;
                lValues["club_name" + lPostfix] = lCard.Club.Text;
                lValues["club_info1" + lPostfix] = lCard.Info1.Text;
                lValues["club_info2" + lPostfix] = lCard.Info2.Text;
                lValues["club_info3" + lPostfix] = lCard.Info3.Text;
                lValues["idcard_picture_x" + lPostfix] = lCard.XPhoto.Text;
                lValues["idcard_picture_y" + lPostfix] = lCard.YPhoto.Text;
                lValues["idcard_club_x" + lPostfix] = lCard.XClub.Text;
                lValues["idcard_club_y" + lPostfix] = lCard.YClub.Text;
                lValues["idcard_id_x" + lPostfix] = lCard.XId.Text;
                lValues["idcard_id_y" + lPostfix] = lCard.YId.Text;
                lValues["idcard_picture_width" + lPostfix] = lCard.WidthPhoto.Text;
                lValues["idcard_picture_height" + lPostfix] = lCard.HeightPhoto.Text;
                lValues["idcard_barcode_x" + lPostfix] = lCard.XBarcode.Text;
                lValues["idcard_barcode_y" + lPostfix] = lCard.YBarcode.Text;
                lValues["idcard_member_x" + lPostfix] = lCard.XMember.Text;
                lValues["idcard_member_y" + lPostfix] = lCard.YMember.Text;
                lValues["idcard_background" + lPostfix] = lCard.Background.Text;
                lValues["idcard_barcode_width" + lPostfix] = lCard.WidthBarcode.Text;
                lValues["idcard_" + lCard.Number] = lCard.Name.Text;
                // Written as "1" or "0", the form LoadScreen compares against.
                lValues["idcard_show_address" + lPostfix] = lCard.PrintAddress.IsChecked == true ? "1" : "0";
            }
            return lValues;
        }

        private bool Save()
        {
            // An invalid barcode size aborts before anything is written, and the main tab is shown
            // with the field focused.
            if (!IsBarcodeSizeValid()) { ShowBarcodeSizeError(true); tabMain.IsChecked = true; txtBarcodeSize.Focus(); return false; }
            ShowBarcodeSizeError(false);
            // Normalizes the size text first, so Values() saves the normalized text.
            DecimalInput.Normalize(txtBarcodeSize);
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                Parameters lParams = _user.Parameters;
                int lClubId = Club.Id;
                // Every value is saved under the current club's id.
                foreach (KeyValuePair<string, string> lEntry in Values()) lParams.Save(lEntry.Key, lEntry.Value, lClubId, string.Empty);
                // Refreshes the parameters so later reads see the new values, then relabels the
                // tabs.
                lParams.Refresh();
                SetTabs();
                Saved = true;
                Changed = false;
                return true;
            }
            catch (Exception lEx) { Mouse.OverrideCursor = null; DebugLog.Warn("ledenkaarten opslaan: " + lEx, "IdCard"); MessageDialog.Warn(this, lEx.Message); return false; }
            finally { Mouse.OverrideCursor = null; }
        }

        // --- de afdruk zelf — proefkaart en reeks van/tot ---

        private void Preview_Click(object sender, RoutedEventArgs e)
        {
            // Card number of the checked tab; with the main tab showing, card 1 is used.
            int lCard = tabCard2.IsChecked == true ? 2 : tabCard3.IsChecked == true ? 3 : 1;
            // Uses the tab label as the card name, so an unnamed card prints as "Lidkaart N".
            string lName = tabCard2.IsChecked == true ? txtCard2.Text : tabCard3.IsChecked == true ? txtCard3.Text : txtCard1.Text;
            Dictionary<string, string> lValues = Values();
            MemberCardPrint.PreviewSample(this, _user, lCard, lName, key => lValues.TryGetValue(key, out string v) ? v : null);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // A From or To value that does not parse becomes 0. The prefix is taken from the
            // screen, saved or not.
            int.TryParse(txtFrom.Text, out int lFrom);
            int.TryParse(txtTo.Text, out int lTo);
            MemberCardPrint.PrintRange(this, _user, txtPrefix.Text, lFrom, lTo);
        }
    }
}
