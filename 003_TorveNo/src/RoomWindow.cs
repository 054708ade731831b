/*
 * Edits a table of locations in one window. Bind loads the table from _rooms into a DataView that
 * feeds the list. Selecting a row makes it the DataContext of the detail and picture panels, whose
 * bindings write each edit straight into that row. A ColumnChanged handler on the table then
 * re-evaluates the save button and dirty state, and refreshes the header. Add, Remove and the
 * picture actions change rows through _rooms or the typed row, then refresh the count, selection,
 * picture and buttons. Save and the closing handler push the focused text box into its row before
 * writing the whole table through _rooms.Update.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo {
    //──────────────────────────────────────────────────────────────────────────
    // Locaties — beheer van de locaties: links de lijst met zoekveld, in het
    // midden het detail (naam, lange omschrijving, club, volgorde, max. aantal,
    // contact), rechts de foto. "Vertalingen…" opent TranslationWindow;
    // opslaan bewaart de hele tabel en ververst de planner.
    //──────────────────────────────────────────────────────────────────────────
    internal sealed class RoomWindow : ConfigWindow {
        private readonly ConnectedUser _user;
        private readonly Rooms         _rooms;

        public bool Saved { get; private set; }

        /// <summary>
        /// Its IsEnabled doubles as the dirty flag. SetButtons keeps it in step, and SaveRequested
        /// and Window_Closing read it instead of recomputing changes.
        /// </summary>
        private readonly Button     _save      = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
        private readonly Button     _remove    = ConfigCode.Delete();
        private readonly Button     _translate = ConfigCode.IconButton(PackIconLucideKind.Languages, T.Or("lbltranslations", "Vertalingen"));
        private readonly ListBox    _list      = new ListBox();
        private readonly TextBox    _search    = new TextBox();
        private readonly TextBlock  _listHead  = new TextBlock();
        private readonly TextBlock  _subtitle  = new TextBlock();
        private readonly TextBlock  _headName  = new TextBlock();
        private readonly TextBlock  _headId    = new TextBlock();
        private readonly Border     _headClub  = new Border();
        private readonly TextBlock  _headClubText = new TextBlock();

        private readonly TextBox    _name            = new TextBox();
        private readonly TextBox    _longDescription = new TextBox();
        private readonly ComboBox   _club    = new ComboBox();
        /// <summary>
        /// Kept as a field so its visibility can follow _multiClub.
        /// </summary>
        private readonly SettingRow _clubRow = new SettingRow();
        private readonly TextBox    _order   = new TextBox();
        private readonly TextBox    _max     = new TextBox();
        private readonly TextBox    _contact = new TextBox();
        private readonly Image      _picture             = new Image();
        private readonly Button     _removePicture       = new Button();
        private readonly Button     _adjustPicture       = new Button();
        private readonly Border     _pictureCard         = new Border();
        /// <summary>
        /// Not readonly because it is assigned inside BuildPictureCard. ShowPicture checks it for
        /// null before setting the hover badge and tooltip.
        /// </summary>
        private          Border     _pictureFrame;
        /// <summary>
        /// Built once in the constructor and reused. ShowSelected swaps its DataContext instead of
        /// rebuilding it.
        /// </summary>
        private readonly FrameworkElement _detail;
        /// <summary>
        /// Shares a grid cell with _picture. ShowPicture shows it only when no image could be
        /// produced.
        /// </summary>
        private readonly FrameworkElement _noPicture;
        /// <summary>
        /// True when the user has more than one club. It decides whether the club row and the club
        /// chip in the header are shown.
        /// </summary>
        private          bool        _multiClub;
        /// <summary>
        /// Stays null if reading the clubs fails. The club combo then simply has no items.
        /// </summary>
        private DataView                _clubs;

        // De Locaties-tabel en het overzicht erop (met het zoekfilter).
        private DataTable _table;
        /// <summary>
        /// Null when GetData returns no table, so every method that uses it checks for null first.
        /// </summary>
        private DataView  _view;

        // Gezet zodra het sluiten beslist is; daarna geen knop-updates meer.
        private bool _closingDecided;

        public RoomWindow(Window aOwner, ConnectedUser aUser) {
            _user  = aUser;
            // The club id falls back to 0 when the user has no current club.
            _rooms = new Rooms(aUser, 0, aUser.CurrentClub?.Id ?? 0);

            Owner = aOwner;
            Title = T.Or("lblRooms", "Locaties");
            // A failure here only keeps the fallback title set just above.
            try {
                string lT = _rooms.ScreenTitle();
                if (!string.IsNullOrWhiteSpace(lT)) Title = lT;
            } catch { /* alleen de titel — het venster opent wel */ }
            Width               = 1180;
            Height              = 660;
            MinWidth            = 900;
            MinHeight           = 480;
            WindowStartupLocation = aOwner != null
                ? WindowStartupLocation.CenterOwner
                : WindowStartupLocation.CenterScreen;
            try {
                Icon = AppIcons.Source("Menu/warehouses.png", null);
            } catch { }

            // On failure _multiClub stays false and _clubs stays null, so the club row stays
            // hidden. This must run before BuildDetail, which reads both fields.
            try {
                _multiClub = aUser.Clubs.Count > 1;
                _clubs = aUser.Clubs.GetData(true).DefaultView;
            } catch (Exception err) {
                DebugLog.Warn("locaties: clubs: " + err.Message, "Planner");
            }

            // Both panels must exist before Build runs, because BuildPictureCard places _noPicture
            // and Build places _detail.
            _noPicture = NoPicture();
            _detail    = BuildDetail();

            ContentScrolls = false;   // elk paneel scrollt zelf
            CommandBar     = BuildCommandBar();
            Content        = Build();
            // Bind runs after the content exists, so selecting the first row can fill controls
            // that are already built.
            Bind();

            // Escape while the club dropdown is open is left to the combo, so it closes the
            // dropdown and not the window. Close goes through Window_Closing, which may ask to
            // save.
            PreviewKeyDown += (s, e) => {
                if (e.Key == Key.Escape && !_club.IsDropDownOpen) { e.Handled = true; Close(); }
            };
            Closing += Window_Closing;
            // Focuses the name only when there is a row to edit.
            Loaded  += delegate { if (_list.SelectedItem != null) _name.Focus(); };
            // The shortcut saves only when real changes exist, the same rule as the button.
            SaveRequested     += delegate { if (_save.IsEnabled) Save(); };
            AddRequested      += Add;
            // Step ignores moves past either end of the list.
            PreviousRequested += delegate { Step(-1); };
            NextRequested     += delegate { Step(+1); };
        }

        /// <summary>
        /// The "body" template part is optional. Without it the default background stays.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            var lBody = GetTemplateChild("body") as Border;
            if (lBody != null) lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        //──────────────────── onderbalk ────────────────────
        private UIElement BuildCommandBar() {
            // Button order in the bar: Save, Cancel, separator, New, Remove, separator,
            // Translations.
            var lBar = new StackPanel { Orientation = Orientation.Horizontal };

            // Opslaan ─ Annuleren | Nieuw · Verwijderen | Vertalingen…
            _save.Click += delegate { Save(); };
            lBar.Children.Add(_save);

            // Cancel only calls Close. Any save prompt comes from Window_Closing.
            var lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
            lCancel.ToolTip = "Esc";
            lCancel.Click  += delegate { Close(); };
            lBar.Children.Add(lCancel);
            lBar.Children.Add(ConfigCode.Sep());

            var lAdd = ConfigCode.Add();
            lAdd.Click += delegate { Add(); };
            lBar.Children.Add(lAdd);

            _remove.Click += delegate { Remove(); };
            lBar.Children.Add(_remove);
            lBar.Children.Add(ConfigCode.Sep());

            // ShowSelected enables this button only while a row is selected.
            _translate.Click += delegate { Translate(); };
            lBar.Children.Add(_translate);

            return lBar;
        }

        //──────────────────── building ────────────────────
        private UIElement Build() {
            // Five columns: the list at 280, a 16 gap, the detail taking the rest, a 16 gap and
            // the picture card at 234. BuildList lands in column 0 by default.
            var lGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(280) },
                    new ColumnDefinition { Width = new GridLength(16) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(16) },
                    new ColumnDefinition { Width = new GridLength(234) }
                },
                Children = { BuildList() }
            };

            // Horizontal scrolling is off, so the detail is measured to the column width and never
            // scrolls sideways.
            var lDetail = new ScrollViewer {
                VerticalScrollBarVisibility   = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
                Content   = _detail
            };
            Grid.SetColumn(lDetail, 2);
            lGrid.Children.Add(lDetail);

            UIElement lPicture = BuildPictureCard();
            Grid.SetColumn(lPicture, 4);
            lGrid.Children.Add(lPicture);

            return lGrid;
        }

        // De lijst van locaties — links, met zoekveld en teller.
        private UIElement BuildList() {
            var lFrame = new Border {
                BorderThickness = new Thickness(1),
                CornerRadius    = new CornerRadius(10)
            };
            lFrame.SetResourceReference(Border.BackgroundProperty,  "CardGridRow");
            lFrame.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            RoundedClip.SetRadius(lFrame, 10);

            var lInner = new DockPanel();

            var lSearchBox = new Grid { Margin = new Thickness(12, 12, 12, 4) };
            _search.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");
            // The left padding of 24 leaves room for the magnifier, which sits 9 in and is 13
            // wide, ending at 22.
            _search.Padding = new Thickness(24, 0, 3, 0);
            // Two TextChanged handlers run on each edit: this one filters the view, the next
            // toggles the placeholder.
            _search.TextChanged += delegate { ApplySearch(); };
            lSearchBox.Children.Add(_search);
            // The icon is not hit-test visible, so clicks on it reach the text box underneath.
            var lMag = new PackIconLucide {
                Kind    = PackIconLucideKind.Search,
                Width   = 13, Height = 13,
                Margin  = new Thickness(9, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                IsHitTestVisible  = false
            };
            lMag.SetResourceReference(Control.ForegroundProperty, "Text3");
            lSearchBox.Children.Add(lMag);
            // An overlay, not real text. It starts visible because the search box starts empty.
            var lPlaceholder = new TextBlock {
                Text              = T.Or("lblSearchDots", "Zoeken…"),
                Margin            = new Thickness(28, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                IsHitTestVisible  = false,
                FontSize          = 13
            };
            lPlaceholder.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            _search.TextChanged += delegate { lPlaceholder.Visibility = _search.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed; };
            lSearchBox.Children.Add(lPlaceholder);
            DockPanel.SetDock(lSearchBox, Dock.Top);
            lInner.Children.Add(lSearchBox);

            // The text is set by UpdateCount, which also upper-cases it.
            SmallCaps(_listHead);
            _listHead.Margin = new Thickness(14, 10, 14, 8);
            DockPanel.SetDock(_listHead, Dock.Top);
            lInner.Children.Add(_listHead);

            _list.BorderThickness    = new Thickness(0);
            _list.Background         = Brushes.Transparent;
            _list.ItemContainerStyle = ItemStyle();
            _list.ItemTemplate       = ItemTemplate();
            // With horizontal scrolling off, items get the list width, so the TextTrimming in the
            // item template can take effect.
            ScrollViewer.SetHorizontalScrollBarVisibility(_list, ScrollBarVisibility.Disabled);
            // Fires for every selection change, including those made by ApplySearch, Add, Remove
            // and Step, so they need no separate detail refresh.
            _list.SelectionChanged += delegate { ShowSelected(); };
            lInner.Children.Add(_list);

            lFrame.Child = lInner;
            return lFrame;
        }

        /// <summary>
        /// Sets only size 11, bold and the header-text brush. Any upper-casing is done by the
        /// caller, as in UpdateCount.
        /// </summary>
        private static void SmallCaps(TextBlock aText) {
            aText.FontSize   = 11;
            aText.FontWeight = FontWeights.Bold;
            aText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
        }

        // De rijstijl met hover- en selectieaccent.
        private static System.Windows.Style ItemStyle() {
            // The style is parsed from XAML on each call. DynamicResource brushes follow theme
            // changes. The selected row gets a 3-unit left bar in CardPrimary, and the focus
            // rectangle is removed.
            return (System.Windows.Style)XamlReader.Parse(
@"<Style TargetType=""ListBoxItem"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
  <Setter Property=""FocusVisualStyle"" Value=""{x:Null}"" />
  <Setter Property=""Cursor"" Value=""Hand"" />
  <Setter Property=""Template"">
    <Setter.Value>
      <ControlTemplate TargetType=""ListBoxItem"">
        <Border x:Name=""b"" Background=""Transparent"" BorderBrush=""{DynamicResource CardGridRowLine}"" BorderThickness=""0,0,0,1"">
          <DockPanel>
            <Border x:Name=""bar"" DockPanel.Dock=""Left"" Width=""3"" Background=""Transparent"" />
            <ContentPresenter Margin=""11,9,12,9"" />
          </DockPanel>
        </Border>
        <ControlTemplate.Triggers>
          <Trigger Property=""IsMouseOver"" Value=""True""><Setter TargetName=""b"" Property=""Background"" Value=""{DynamicResource CardGridHeader}"" /></Trigger>
          <Trigger Property=""IsSelected"" Value=""True""><Setter TargetName=""b"" Property=""Background"" Value=""{DynamicResource CardGridSelect}"" /><Setter TargetName=""bar"" Property=""Background"" Value=""{DynamicResource CardPrimary}"" /></Trigger>
        </ControlTemplate.Triggers>
      </ControlTemplate>
    </Setter.Value>
  </Setter>
</Style>");
        }

        // Een rij: de miniatuur met de foto, de naam en "volgorde · max.".
        private static DataTemplate ItemTemplate() {
            // The template is built in code with FrameworkElementFactory. Its bindings resolve
            // against the row's DataRowView, so paths name table columns.
            var lDock = new FrameworkElementFactory(typeof(DockPanel));

            var lThumb = new FrameworkElementFactory(typeof(Border));
            lThumb.SetValue(DockPanel.DockProperty, Dock.Left);
            lThumb.SetValue(FrameworkElement.WidthProperty, 40.0);
            lThumb.SetValue(FrameworkElement.HeightProperty, 40.0);
            lThumb.SetValue(Border.CornerRadiusProperty, new CornerRadius(8));
            lThumb.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 12, 0));
            lThumb.SetValue(RoundedClip.RadiusProperty, 8.0);
            lThumb.SetResourceReference(Border.BackgroundProperty, "ExeMutedSurface");
            var lImage = new FrameworkElementFactory(typeof(Image));
            lImage.SetValue(Image.StretchProperty, Stretch.UniformToFill);
            lImage.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);
            // ThumbPixels is an int constant, which the converter's "parameter is int" test
            // matches. Any other type would decode at DetailPixels instead. The 80-pixel decode
            // serves a 40-unit box.
            lImage.SetBinding(Image.SourceProperty, new Binding("picture") {
                Converter = new RoomPictureConverter(), ConverterParameter = ThumbPixels
            });
            lThumb.AppendChild(lImage);
            lDock.AppendChild(lThumb);

            var lText = new FrameworkElementFactory(typeof(StackPanel));
            lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

            var lName = new FrameworkElementFactory(typeof(TextBlock));
            lName.SetValue(TextBlock.FontSizeProperty, 13.0);
            lName.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
            lName.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            // Rows without a name yet show the new-location label instead of a blank line.
            lName.SetBinding(TextBlock.TextProperty, new Binding("room_name") {
                Converter = new NameOrNewConverter()
            });
            lText.AppendChild(lName);

            var lMeta = new FrameworkElementFactory(typeof(TextBlock));
            lMeta.SetValue(TextBlock.FontSizeProperty, 11.5);
            lMeta.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lMeta.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            // Both columns go through one converter, so a missing order or maximum changes the
            // whole line.
            var lMetaBinding = new MultiBinding { Converter = new SummaryConverter() };
            lMetaBinding.Bindings.Add(new Binding("order_seq_no"));
            lMetaBinding.Bindings.Add(new Binding("max_capacity"));
            lMeta.SetBinding(TextBlock.TextProperty, lMetaBinding);
            lText.AppendChild(lMeta);

            lDock.AppendChild(lText);
            return new DataTemplate { VisualTree = lDock };
        }

        // Het detail: de kop (naam, id, club), de kaart Locatie en de kaart Planning.
        private FrameworkElement BuildDetail() {
            var lStack = new StackPanel { Margin = new Thickness(0, 0, 4, 8) };

            _subtitle.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNote");
            _subtitle.FontSize = 12;
            _subtitle.Margin   = new Thickness(0, 0, 0, 10);
            // A failure only hides the subtitle. The rest of the detail is still built.
            try {
                string lSub = _rooms.ScreenSubtitle();
                _subtitle.Text       = lSub ?? string.Empty;
                _subtitle.Visibility = string.IsNullOrWhiteSpace(lSub) ? Visibility.Collapsed : Visibility.Visible;
            } catch { /* ondertitel alleen */ _subtitle.Visibility = Visibility.Collapsed; }
            lStack.Children.Add(_subtitle);

            // With LastChildFill off, _headId keeps its own width. _headClub is added first and
            // docked right, so it keeps the right edge while name and id flow from the left.
            var lHead = new DockPanel { Margin = new Thickness(2, 0, 0, 12), LastChildFill = false };
            _headClub.SetResourceReference(FrameworkElement.StyleProperty, "ChipNeutral");
            _headClub.Child    = _headClubText;
            _headClub.Visibility = Visibility.Collapsed;
            DockPanel.SetDock(_headClub, Dock.Right);
            lHead.Children.Add(_headClub);
            _headName.FontSize            = 18;
            _headName.FontWeight          = FontWeights.SemiBold;
            _headName.VerticalAlignment   = VerticalAlignment.Center;
            _headName.TextTrimming        = TextTrimming.CharacterEllipsis;
            _headName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lHead.Children.Add(_headName);
            _headId.FontSize            = 12;
            _headId.Margin              = new Thickness(10, 3, 0, 0);
            _headId.VerticalAlignment   = VerticalAlignment.Center;
            _headId.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lHead.Children.Add(_headId);
            lStack.Children.Add(lHead);

            var lLocation = new StackPanel();
            _name.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");
            _name.Width      = 360;
            _name.FontWeight = FontWeights.SemiBold;
            // Takes the column's own maximum when the table reports one, otherwise 50.
            _name.MaxLength  = MaxLength("room_name", 50);   // naar de kolomlengte
            // PropertyChanged writes each keystroke into the row. That raises ColumnChanged, so
            // the save button and the header update while typing.
            _name.SetBinding(TextBox.TextProperty, new Binding("room_name") {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            lLocation.Children.Add(new SettingRow { IsFirst = true, Title = T.Or("lblDescription", "Omschrijving") + " *", Content = _name });

            _longDescription.SetResourceReference(FrameworkElement.StyleProperty, "ConfigArea");
            _longDescription.Width = 360;
            _longDescription.Height = 76;
            _longDescription.TextWrapping = TextWrapping.Wrap;
            _longDescription.AcceptsReturn = true;
            _longDescription.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // The limit is set only when the column reports a positive length. Otherwise the text
            // box keeps its default of no limit.
            int lMax = MaxLength("long_description", 0);
            if (lMax > 0) _longDescription.MaxLength = lMax;
            _longDescription.SetBinding(TextBox.TextProperty, new Binding("long_description") {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            lLocation.Children.Add(new SettingRow {
                Title   = T.Or("lblLongDescription", "Lange omschrijving"),
                Content = _longDescription
            });

            _club.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCombo");
            _club.Width              = 240;
            _club.ItemsSource        = _clubs;
            // "owner" in the clubs view is matched against the row's owner_id.
            _club.SelectedValuePath  = "owner";
            _club.DisplayMemberPath  = "name";
            // One way only: the row drives the combo. Writing back is done by hand in the
            // SelectionChanged handler.
            _club.SetBinding(Selector.SelectedValueProperty, new Binding("owner_id") { Mode = BindingMode.OneWay });
            // When a new row is selected, the OneWay binding also changes the combo's selection.
            // The open-dropdown or keyboard-focus test keeps that from writing owner_id back. The
            // inequality test avoids writing an unchanged value. ShowHead runs in every case so
            // the club chip follows the combo.
            _club.SelectionChanged += delegate {
                // Alleen een keuze door de gebruiker zet de club op de rij,
                // niet de binding bij het selecteren van een rij.
                if ((_club.IsDropDownOpen || _club.IsKeyboardFocusWithin)
                    && _list.SelectedItem is DataRowView lV && _club.SelectedValue != null
                    && !Equals(lV["owner_id"], _club.SelectedValue)) {
                    lV["owner_id"] = _club.SelectedValue;
                }
                ShowHead();
            };
            _clubRow.Title      = T.Or("lblclub", "Club");
            _clubRow.Content    = _club;
            // Hidden when the user has one club or the clubs could not be read.
            _clubRow.Visibility = _multiClub ? Visibility.Visible : Visibility.Collapsed;
            lLocation.Children.Add(_clubRow);

            lStack.Children.Add(new SettingsCard { Title = T.Or("lblLocation", "Locatie"), Content = lLocation, Margin = new Thickness(0, 0, 0, 12) });

            var lPlanning = new StackPanel();
            // No suffix for order, so SetSuffix is skipped.
            NumberBox(_order,   "order_seq_no", null);
            lPlanning.Children.Add(new SettingRow {
                IsFirst = true, Title = T.Or("LBLORDER", "Volgorde"),
                Help    = T.Or("lblRoomOrderHelp", "Leeg = achteraan in de planner."),
                Content = _order
            });
            // Only this field gets a suffix.
            NumberBox(_max,     "max_capacity", T.Or("lblPersonsShort", "pers."));
            lPlanning.Children.Add(new SettingRow { Title = T.Or("LBLMAXAMOUNT", "Max. aantal"), Content = _max });
            NumberBox(_contact, "contact_nbr",  null);
            lPlanning.Children.Add(new SettingRow {
                Title   = T.Or("chkOpenGate", "Contact"),
                Help    = T.Or("lblRoomContactHelp", "Relaiscontact (licht/poort) tijdens een activiteit · leeg = geen"),
                Content = _contact
            });

            lStack.Children.Add(new SettingsCard { Title = T.Or("lblPlanningCard", "Planning"), Content = lPlanning });
            return lStack;
        }

        // Een numeriek veld: alleen cijfers; leeg wordt DBNull via NullableIntConverter.
        private static void NumberBox(TextBox aBox, string aField, string aSuffix) {
            // A MaxLength of 9 digits caps input at 999,999,999, below int.MaxValue of
            // 2,147,483,647. So ConvertBack's parse cannot overflow.
            aBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");
            aBox.Width     = 110;
            aBox.MaxLength = 9;
            if (aSuffix != null) ConfigForm.SetSuffix(aBox, aSuffix);
            InputFilter.SetMode(aBox, InputFilterMode.Digits);
            aBox.SetBinding(TextBox.TextProperty, new Binding(aField) {
                Converter = new NullableIntConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        // De maximale lengte van de tabelkolom, anders aDefault.
        private int MaxLength(string aField, int aDefault) {
            // Falls back to aDefault when the column is missing, when reading the table throws, or
            // when MaxLength is not positive. DataColumn.MaxLength is -1 for columns without a
            // limit; for example -1 for long_description gives 0, so no limit is set.
            int lMax = 0;
            try { lMax = _rooms.GetData(false).Columns[aField]?.MaxLength ?? 0; }
            catch { /* tabel nog leeg */ }
            return lMax > 0 ? lMax : aDefault;
        }

        // De afbeelding-kaart rechts: grote miniatuur + Kiezen / Aanpassen / Verwijderen.
        private UIElement BuildPictureCard() {
            // The frame under the preview is clickable and also used for the hover badge.
            var lStack = new StackPanel { Margin = new Thickness(16, 12, 16, 16) };

            var lFrame = new Border { Cursor = Cursors.Hand, ToolTip = T.Or("lblChoose", "Kiezen") };
            lFrame.SetResourceReference(FrameworkElement.StyleProperty, "ConfigMediaFrame");
            var lCell = new Grid();
            lCell.Children.Add(_noPicture);
            _picture.Stretch = Stretch.Uniform;
            RenderOptions.SetBitmapScalingMode(_picture, BitmapScalingMode.HighQuality);
            lCell.Children.Add(_picture);
            lFrame.Child = lCell;
            // _removePicture.IsEnabled serves as the has-picture flag set by ShowPicture. A click
            // re-crops an existing picture, or opens the file chooser when there is none.
            lFrame.MouseLeftButtonUp += (s, e) => { e.Handled = true; if (_removePicture.IsEnabled) AdjustPicture();
            else ChoosePicture(); };   // klikken op de afbeelding: aanpassen of kiezen
            // Kept so ShowPicture can update the badge and tooltip on each selection.
            _pictureFrame = lFrame;
            lStack.Children.Add(lFrame);

            var lButtons = new WrapPanel { Margin = new Thickness(0, 10, 0, 0) };
            var lChoose = ConfigCode.TextButton(T.Or("lblChoose", "Kiezen"));
            lChoose.Margin = new Thickness(0, 0, 6, 6);
            lChoose.Click += delegate { ChoosePicture(); };
            lButtons.Children.Add(lChoose);
            _adjustPicture.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            _adjustPicture.Content = new TextBlock { Text = T.Or("btnAdjustPhoto", "Aanpassen") };
            _adjustPicture.ToolTip = T.Or("lblAdjustImage", "Afbeelding aanpassen");
            _adjustPicture.Margin  = new Thickness(0, 0, 6, 6);
            _adjustPicture.Click  += delegate { AdjustPicture(); };
            lButtons.Children.Add(_adjustPicture);
            _removePicture.SetResourceReference(FrameworkElement.StyleProperty, "ConfigDanger");
            _removePicture.Content = new TextBlock { Text = T.Or("btndelete", "Verwijderen") };
            _removePicture.ToolTip = T.Or("BTNREMOVEPICTURE", "Foto verwijderen");
            _removePicture.Margin  = new Thickness(0, 0, 6, 6);
            _removePicture.Click  += delegate { RemovePicture(); };
            lButtons.Children.Add(_removePicture);
            lStack.Children.Add(lButtons);

            var lCard = new SettingsCard { Title = T.Or("lblpicture", "Foto"), Content = lStack, VerticalAlignment = VerticalAlignment.Top };
            // Wrapping the card in _pictureCard gives ShowSelected one element on which to set
            // DataContext and IsEnabled.
            _pictureCard.Child = lCard;
            return _pictureCard;
        }

        // De plaatshouder als er geen afbeelding is.
        private static FrameworkElement NoPicture() {
            // Centred in the same grid cell as _picture, behind it.
            var lStack = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            var lIcon = new PackIconLucide {
                Kind = PackIconLucideKind.Image,
                Width = 26, Height = 26, HorizontalAlignment = HorizontalAlignment.Center
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "Text3");
            lStack.Children.Add(lIcon);
            var lText = new TextBlock {
                Text = T.Or("lblnopicture", "Geen afbeelding"),
                FontSize = 11.5, Margin = new Thickness(0, 5, 0, 0), HorizontalAlignment = HorizontalAlignment.Center
            };
            lText.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lStack.Children.Add(lText);
            return lStack;
        }

        //──────────────────── binding, geselecteerde rij ────────────────────
        private void Bind() {
            // ColumnChanged fires for every cell edit, including owner_id from the combo and the
            // picture columns from StorePicture.
            _table = _rooms.GetData(false);
            if (_table != null) {
                _view = new DataView(_table);
                _table.ColumnChanged += delegate(object s, DataColumnChangeEventArgs e) {
                    // After closing is settled, edits no longer touch buttons or header on a
                    // window that is going away.
                    if (_closingDecided) return;
                    SetButtons();
                    // Only the selected row's header is refreshed. Edits to other rows update just
                    // the buttons.
                    if (e.Row == (_list.SelectedItem as DataRowView)?.Row) ShowHead();
                };
            }
            _list.ItemsSource   = _view;
            // Selects the first row in view order, or nothing when the table is empty or missing.
            _list.SelectedItem  = _view == null ? null : _view.Cast<DataRowView>().FirstOrDefault();

            // ShowSelected is called directly because an empty list raises no SelectionChanged,
            // and the detail must still be disabled.
            UpdateCount();
            ShowSelected();
            SetButtons();
        }

        private void UpdateCount() {
            // Counts the table, not the filtered view, so searching never changes the number. With
            // five rows of which one is deleted, the header shows 4.
            int lCount = _table == null ? 0 : _table.Rows.Cast<DataRow>()
                .Count(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
            _listHead.Text = T.Or("lblRooms", "Locaties").ToUpper() + " (" + lCount + ")";
        }

        /// <summary>
        /// The current row stays selected if it still matches. Otherwise the first matching row is
        /// selected, or nothing.
        /// </summary>
        private void ApplySearch() {
            if (_view == null) return;
            var lSelected = _list.SelectedItem as DataRowView;
            string lText  = _search.Text.Trim();
            if (lText.Length == 0) {
                _view.RowFilter = string.Empty;
            } else {
                // Alleen de letterlijke tekst: jokertekens en quotes escapen.
                var lEsc = new System.Text.StringBuilder();
                // In a DataView LIKE, * and % are wildcards and brackets are special, so each is
                // wrapped in brackets. A quote is doubled. For example, 50% ['a becomes 50[%]
                // [[]''a.
                foreach (char lC in lText) {
                    if      (lC == '*' || lC == '%' || lC == '[' || lC == ']') lEsc.Append('[').Append(lC).Append(']');
                    else if (lC == '\'')                                       lEsc.Append("''");
                    else                                                       lEsc.Append(lC);
                }
                // Leading and trailing % make this a contains-match on the name.
                _view.RowFilter = "room_name LIKE '%" + lEsc + "%'";
            }
            // Rows are compared by DataRow rather than by view item, so a selected row is
            // recognised after the filter changes.
            var lSame = lSelected == null ? null : _view.Cast<DataRowView>().FirstOrDefault(v => v.Row == lSelected.Row);
            _list.SelectedItem = lSame ?? _view.Cast<DataRowView>().FirstOrDefault();
        }

        /// <summary>
        /// Setting DataContext retargets every binding in both panels at once. A null row disables
        /// them and the buttons that act on a row. ScrollIntoView keeps the row visible after Add,
        /// Remove or Step.
        /// </summary>
        private void ShowSelected() {
            var lV = _list.SelectedItem as DataRowView;
            _detail.DataContext     = lV;
            _pictureCard.DataContext = lV;
            _detail.IsEnabled       = lV != null;
            _pictureCard.IsEnabled  = lV != null;
            _remove.IsEnabled       = lV != null;
            _translate.IsEnabled    = lV != null;
            if (lV != null) _list.ScrollIntoView(lV);
            ShowHead();
            ShowPicture();
        }

        /// <summary>
        /// Values of deleted or detached rows cannot be read, so such rows clear the header
        /// instead.
        /// </summary>
        private void ShowHead() {
            var lV = _list.SelectedItem as DataRowView;
            if (lV == null || lV.Row.RowState == DataRowState.Deleted || lV.Row.RowState == DataRowState.Detached) {
                _headName.Text = string.Empty;
                _headId.Text   = string.Empty;
                _headClub.Visibility = Visibility.Collapsed;
                return;
            }
            string lName = Convert.ToString(lV["room_name"]);
            _headName.Text = string.IsNullOrWhiteSpace(lName) ? (T.Or("lblNewRoom", "Nieuwe locatie")) : lName;
            // A row added in this session shows the new label in place of its id.
            bool lNew = lV.Row.RowState == DataRowState.Added;
            _headId.Text   = lNew ? T.Or("lblNew", "Nieuw") : (T.Or("lblId", "Id") + " " + Convert.ToString(lV["room_id"], CultureInfo.InvariantCulture));
            // The club name comes from the combo's selected item, not from the row. That is why
            // the combo's SelectionChanged calls ShowHead.
            string lClub = _multiClub ? ((_club.SelectedItem as DataRowView)?["name"] as string) : null;
            _headClubText.Text   = lClub ?? string.Empty;
            _headClub.Visibility = string.IsNullOrWhiteSpace(lClub) ? Visibility.Collapsed : Visibility.Visible;
        }

        // De foto van de geselecteerde rij tonen.
        private void ShowPicture() {
            // Decodes at DetailPixels through the same converter the list uses, so a damaged image
            // also shows the placeholder.
            var lV = _list.SelectedItem as DataRowView;
            byte[] lBytes = null;
            if (lV != null && lV.Row.RowState != DataRowState.Deleted && lV.Row.RowState != DataRowState.Detached) {
                lBytes = lV["picture"] as byte[];
            }
            _picture.Source             = new RoomPictureConverter().Convert(lBytes, typeof(ImageSource), DetailPixels, CultureInfo.InvariantCulture) as ImageSource;
            _noPicture.Visibility       = _picture.Source == null ? Visibility.Visible : Visibility.Collapsed;
            // The buttons follow whether bytes are present, not whether decoding succeeded.
            _removePicture.IsEnabled    = lBytes != null && lBytes.Length > 0;
            _adjustPicture.IsEnabled    = _removePicture.IsEnabled;
            if (_pictureFrame != null) {
                RecordPhoto.SetHoverBadge(_pictureFrame, _removePicture.IsEnabled);
                _pictureFrame.ToolTip = _removePicture.IsEnabled ? T.Or("lblAdjustImage", "Afbeelding aanpassen") : T.Or("lblChoose", "Kiezen");
            }
        }

        /// <summary>
        /// An exception from the change check counts as no changes, so saving stays off and the
        /// record shows as saved.
        /// </summary>
        private void SetButtons() {
            bool lHasChanges;
            try { lHasChanges = HasRealChanges(); }
            catch { lHasChanges = false; }
            _save.IsEnabled = lHasChanges;
            RecordState     = lHasChanges ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        // Alleen een echte wijziging ontgrendelt het opslaan.
        private bool HasRealChanges() => ConfigChanges.HasRealChanges(_table);

        /// <summary>
        /// Only a focused TextBox is pushed. A focused box without a binding, such as the search
        /// box, has no binding expression, so nothing happens.
        /// </summary>
        private void CommitEdits() {
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        // ── Opslaan ──
        // Opslaan en sluiten; bij een fout blijft het venster open.
        private void Save() {
            // A failed save returns before _closingDecided is set, so the window stays open with
            // its edits. Setting the flag before Close makes Window_Closing skip the save prompt.
            if (!SaveData()) return;
            _closingDecided = true;   // het venster ziet na het opslaan niets meer
            Close();
        }

        // Bewaart de hele Locaties-tabel en ververst de planner. False bij een
        // fout — de wijzigingen staan dan nog in de tabel.
        private bool SaveData() {
            // Committing first makes sure the last typed value is in the table that Update writes.
            CommitEdits();
            try {
                _rooms.Update();
                _user.Rooms = null;
                _user.RefreshMyTorveNo("ROOM");
            } catch (Exception err) {
                DebugLog.Warn("locaties: opslaan: " + err, "Planner");
                MessageDialog.Warn(this, err.Message);
                return false;
            }
            // Set only after both the update and the refresh succeed.
            Saved = true;
            return true;
        }

        /// <summary>
        /// CommitEdits can raise ColumnChanged and thus SetButtons, so _save.IsEnabled is current
        /// when read next. The choice maps to: null cancels, true saves, false closes without
        /// saving. A failed save also cancels the close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (_closingDecided) return;
            CommitEdits();
            if (!_save.IsEnabled) return;   // niets veranderd → gewoon sluiten
            bool? lR = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                                                T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            if (lR == null)            { e.Cancel = true; return; }   // annuleren → venster blijft open
            if (lR == true && !SaveData()) { e.Cancel = true; return; } // opslaan mislukt → venster blijft open
            _closingDecided = true;
        }

        // Een nieuwe rij achteraan de lijst, de naam klaar om te typen.
        private void Add() {
            // Clearing the search makes ApplySearch drop the filter, so the new row cannot be
            // filtered out. The view has no sort, so rows keep table order, and the last one is
            // selected.
            try {
                CommitEdits();
                if (_search.Text.Length > 0) _search.Text = string.Empty;             // zodat de nieuwe rij zichtbaar wordt
                _rooms.AddNew();
                UpdateCount();
                _list.SelectedItem = _view == null ? null : _view.Cast<DataRowView>().LastOrDefault();
                SetButtons();
                // Focus is queued at Input priority, so it runs after the selection change has
                // rebound the detail to the new row.
                Dispatcher.BeginInvoke(new Action(() => { _name.Focus(); _name.SelectAll(); }), DispatcherPriority.Input);
            } catch (Exception err) {
                DebugLog.Warn("locaties: toevoegen: " + err, "Planner");
                MessageDialog.Warn(this, err.Message);
            }
        }

        /// <summary>
        /// Needs a selected row whose room_id parses as an integer. Otherwise it shows the
        /// select-a-row message. The old index is used to reselect at the same place.
        /// </summary>
        private void Remove() {
            try {
                CommitEdits();
                if (!(_list.SelectedItem is DataRowView lV)) {
                    MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                    return;
                }
                if (!int.TryParse(Convert.ToString(lV["room_id"], CultureInfo.InvariantCulture), out int lId)) {
                    MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                    return;
                }
                int  lIndex   = _list.SelectedIndex;
                bool lDeleted = _rooms.Delete(lId);
                if (lDeleted) {
                    UpdateCount();
                    int lLeft = _list.Items.Count;   // na het verwijderen (de lijst filtert op RowState)
                    // For example, with four rows and the last (index 3) removed, three remain and
                    // Math.Min(3, 2) selects index 2. When none remain, the selection is cleared.
                    _list.SelectedIndex = lLeft == 0 ? -1 : Math.Min(lIndex, lLeft - 1);   // op dezelfde plek
                    // Called directly so the detail and buttons refresh even when no
                    // SelectionChanged fires, as when the list becomes empty.
                    ShowSelected();
                    SetButtons();
                } else {
                    // Delete returned false, so nothing was removed and the in-use message is
                    // shown.
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                }
            } catch (Exception err) {
                DebugLog.Warn("locaties: verwijderen: " + err, "Planner");
                MessageDialog.Warn(this, err.Message);
            }
        }

        // Vorige/volgende rij in de lijst.
        private void Step(int aDelta) {
            // Moves only within the list. At either end nothing happens; there is no wrap-around.
            int lIndex = _list.SelectedIndex + aDelta;
            if (lIndex < 0 || lIndex >= _list.Items.Count) return;
            _list.SelectedIndex = lIndex;
        }

        // ── Vertalingen ──
        private void Translate() {
            // Translations need a typed row that has been saved. A row added in this session, or
            // one with a room_id of zero or less, gets the save-first message.
            CommitEdits();
            if (!(_list.SelectedItem is DataRowView lV) || !(lV.Row is DLPlanner.STROOMRow lRow)) {
                MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                return;
            }
            if (lRow.RowState == DataRowState.Added || lRow.room_id <= 0) {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
                return;
            }
            // The Room wrapper is disposed once ShowFor returns.
            using (var lRoom = new Room(_user, lRow))
                TranslationWindow.ShowFor(this, _user, lRoom);
        }

        // ── Afbeelding: Kiezen / Aanpassen / Verwijderen ──
        private DLPlanner.STROOMRow SelectedRoomRow() {
            // Returns null when nothing is selected, when the row is not the typed row, or when it
            // is deleted or detached. Callers treat null as no row.
            return ((_list.SelectedItem as DataRowView)?.Row as DLPlanner.STROOMRow) is { RowState: not (DataRowState.Deleted or DataRowState.Detached) } r ? r : null;
        }

        /// <summary>
        /// The choice goes through CropFile. A null result means no picture is stored. The loaded
        /// image is disposed once StorePicture has copied it onto the row.
        /// </summary>
        private void ChoosePicture() {
            try {
                CommitEdits();
                DLPlanner.STROOMRow lRow = SelectedRoomRow();
                if (lRow == null) { MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij.")); return; }
                var lDialog = new Microsoft.Win32.OpenFileDialog {
                    Title           = T.Or("lblpicture", "Foto"),
                    Filter          = "Image files (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif|All files (*.*)|*.*",
                    CheckFileExists = true,
                    Multiselect     = false
                };
                if (lDialog.ShowDialog(this) != true) return;
                string lFile = RecordPhotoWindow.CropFile(this, lDialog.FileName, null);
                if (lFile == null) return;   // zonder bijsnijden geen foto
                using (System.Drawing.Image lImage = System.Drawing.Image.FromFile(lFile))
                    StorePicture(lRow, lImage);
            } catch (Exception err) {
                // Clears any wait cursor so a failure does not leave it showing.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("locaties: foto: " + err, "Planner");
                MessageDialog.Warn(this, err.Message);
            }
        }

        // Een bestaande foto opnieuw bijsnijden.
        private void AdjustPicture() {
            try {
                CommitEdits();
                DLPlanner.STROOMRow lRow = SelectedRoomRow();
                // IspictureNull is tested before reading picture, because the typed accessor
                // throws on DBNull.
                byte[] lBytes = lRow == null || lRow.IspictureNull() ? null : lRow.picture;
                if (lBytes == null || lBytes.Length == 0) return;
                System.Drawing.Image lCrop;
                using (var lStream = new System.IO.MemoryStream(lBytes))
                using (var lCurrent = System.Drawing.Image.FromStream(lStream))
                    lCrop = RecordPhotoWindow.CropImage(this, lCurrent, null);
                // A null crop result leaves the current picture in place.
                if (lCrop == null) return;
                using (lCrop) StorePicture(lRow, lCrop);
            } catch (Exception err) {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("locaties: foto aanpassen: " + err, "Planner");
                MessageDialog.Warn(this, err.Message);
            }
        }

        // De afbeelding via Room omzetten en samen met de hash op de rij bewaren.
        private void StorePicture(DLPlanner.STROOMRow aRow, System.Drawing.Image aImage) {
            // Setting the picture columns raises ColumnChanged, which only updates buttons and
            // header. So ShowPicture runs here to refresh the preview.
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                using var lRoom = new Room(_user, aRow) { Image = aImage };
                byte[] lRaw = lRoom.ImageRaw;
                // A null ImageRaw clears the picture and its hash together, so the two columns
                // never disagree.
                if (lRaw == null) { aRow.SetpictureNull(); aRow.Setpicture_hashNull(); }
                else { aRow.picture = lRaw; aRow.picture_hash = ClubUtilities.Hash(lRaw); }
            } finally {
                // The finally block resets the cursor even when converting or storing throws.
                Mouse.OverrideCursor = null;
            }
            ShowPicture();
            SetButtons();
        }

        /// <summary>
        /// Clears picture and hash at once, without asking. The change stays in the table until
        /// saved.
        /// </summary>
        private void RemovePicture() {
            DLPlanner.STROOMRow lRow = SelectedRoomRow();
            if (lRow == null) return;
            lRow.SetpictureNull(); lRow.Setpicture_hashNull();
            ShowPicture();
            SetButtons();
        }

        //──────────────────── converters ────────────────────
        // Decodeerhoogte van de miniatuur in de lijst en van de detailkaart.
        internal const int ThumbPixels  = 80;
        /// <summary>
        /// Also the fallback height in RoomPictureConverter when its parameter is not an int.
        /// </summary>
        internal const int DetailPixels = 400;

        // Bytes → gedecodeerde BitmapImage voor WPF.
        private sealed class RoomPictureConverter : IValueConverter {
            /// <summary>
            /// OnLoad reads the whole stream during EndInit, so disposing it on return is fine.
            /// Freeze makes the bitmap immutable and shareable. With only the height set, the width
            /// keeps the aspect ratio: an 800 by 600 photo at 80 decodes to about 107 by 80.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
                if (!(value is byte[] lBytes) || lBytes.Length == 0) return null;
                try {
                    using var lStream = new MemoryStream(lBytes);
                    var lBitmap = new BitmapImage();
                    lBitmap.BeginInit();
                    lBitmap.CacheOption        = BitmapCacheOption.OnLoad;
                    lBitmap.DecodePixelHeight  = parameter is int lHeight ? lHeight : DetailPixels;
                    lBitmap.StreamSource       = lStream;
                    lBitmap.EndInit();
                    lBitmap.Freeze();
                    return lBitmap;
                } catch {
                    return null;   // beschadigde foto: tekenen als "geen afbeelding"
                }
            }
            /// <summary>
            /// Used only for display, so nothing is written back.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
        }

        // Een nullable geheel getal ↔ tekst: leeg is DBNull.
        private sealed class NullableIntConverter : IValueConverter {
            /// <summary>
            /// Null and DBNull both show as an empty field. Other values are formatted with the
            /// invariant culture.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
                value == null || value is DBNull ? string.Empty : Convert_(value, CultureInfo.InvariantCulture);
            /// <summary>
            /// An empty field stores DBNull, which clears the column. NumberStyles.None accepts
            /// only digits after trimming: " 12 " gives 12, while "-3" or "1.000" give DoNothing,
            /// leaving the row unchanged.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
                string lText = (value as string ?? string.Empty).Trim();
                if (lText.Length == 0) return DBNull.Value;
                return int.TryParse(lText, NumberStyles.None, CultureInfo.InvariantCulture, out int lValue)
                    ? (object)lValue : Binding.DoNothing;   // ongeldige invoer: niets doen
            }
            /// <summary>
            /// Spelled out as System.Convert because inside this class the bare name Convert means
            /// the instance method above.
            /// </summary>
            private static string Convert_(object aValue, IFormatProvider aFormat) => System.Convert.ToString(aValue, aFormat);
        }

        // De naam, of "Nieuwe locatie" als die nog leeg is.
        private sealed class NameOrNewConverter : IValueConverter {
            /// <summary>
            /// Values that are not strings, such as DBNull, count as empty and show the
            /// new-location label.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
                string lName = value as string;
                return string.IsNullOrWhiteSpace(lName) ? (T.Or("lblNewRoom", "Nieuwe locatie")) : lName;
            }
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
        }

        // De meta in een rij: "volgorde x · max. y" — zonder volgorde "geen
        // volgorde", het maximum alleen als het ingevuld is.
        private sealed class SummaryConverter : IMultiValueConverter {
            /// <summary>
            /// UnsetValue is checked alongside null and DBNull because a MultiBinding passes it for
            /// a binding that cannot resolve. For example, order 3 and max 20 give the order label,
            /// 3, a middle dot and the max label with 20. With max empty, only the order part
            /// remains.
            /// </summary>
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
                object lOrder = values.Length > 0 ? values[0] : null;
                object lMax     = values.Length > 1 ? values[1] : null;
                bool   lHasOrder  = lOrder != null && !(lOrder is DBNull) && !ReferenceEquals(lOrder, DependencyProperty.UnsetValue);
                bool   lHasMax      = lMax   != null && !(lMax   is DBNull) && !ReferenceEquals(lMax,     DependencyProperty.UnsetValue);
                string lText = lHasOrder ? (T.Or("lblOrderLower", "volgorde") + " " + lOrder) : (T.Or("lblNoOrder", "geen volgorde"));
                if (lHasMax) lText += " · " + T.Or("lblMaxLower", "max.") + " " + lMax;
                return lText;
            }
            /// <summary>
            /// Display only, so there is nothing to convert back.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
        }
    }
}
