/*
 * Edits the floor plan of each room. Tables and decorations are drawn as TablesLayoutTable
 * elements on a canvas over the room's background, moved and resized with the mouse, and edited in
 * a side panel or a right-click menu. Each edit changes the PosTable and PosRoom objects in memory
 * and calls SetChanged, which sets the dirty flag and refreshes the buttons, the counter and the
 * side panel through UpdateButtons. Nothing is written until Save deletes the tables queued in
 * _removed, updates each loaded table and then the room, and reloads the room through ShowRoom.
 * Switching rooms and closing the window both pass through CheckChanged, which asks whether to
 * save, discard or cancel. A mouse drag starts in a button-down handler that captures the mouse,
 * runs through MouseMove and ends in EndDrag, which snaps and commits the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;

namespace TorveNo
{
    // Menu-/knopiconen komen uit het Lucide-pakket.
    using SymbolGlyph = PackIconLucide;
    using SymbolKind = PackIconLucideKind;

    /// <summary>
    /// Tafelplan: tafels en decoraties op de achtergrond van een locatie. Tafels worden met de muis
    /// versleept en geschaald (kleven op 5 px aan een andere tafel); klikken opent de eigenschappen
    /// rechts. Locaties wissel je met Vorige/Volgende of de keuzelijst.
    /// </summary>
    internal sealed class TablesLayoutWindow : ConfigWindow
    {
        #region [ === CONSTANTEN === ]

        /// <summary>
        /// Grab distance in pixels around a table edge or room edge; inside this band a press
        /// resizes instead of moving. HitTestEdge and RoomEdgeAt both use it.
        /// </summary>
        private const double EdgeGrab = 8;
        /// <summary>
        /// Smallest width or height a table or the room can take while dragging. The same value of
        /// 5 is also the snap distance in ShowGuides and EndDrag, which matches the 5 px named in
        /// the help text.
        /// </summary>
        private const int MinSize = 5;
        /// <summary>
        /// Largest width or height for tables and the room during a drag. ShowRoom also uses it as
        /// the starting z-index for active tables, so they sit above inactive ones, whose z counts
        /// down from 0.
        /// </summary>
        private const int MaxSize = 1000;
        /// <summary>
        /// Fixed width of the right-hand property column. SizeToRoom adds it when fitting the
        /// window around the room.
        /// </summary>
        private const double InspectorWidth = 296;
        #endregion [ === CONSTANTEN === ]

        #region [ === VELDEN === ]

        /// <summary>
        /// Logged-on user; the source of the rooms, the layouts and the club id used in QR text. It
        /// is also passed to each new PosTable.
        /// </summary>
        private readonly ConnectedUser _user;

        /// <summary>
        /// All rooms loaded once in LoadRooms. _roomIndex points into this list, and the
        /// previous/next buttons and the picker all navigate through it.
        /// </summary>
        private readonly List<PosRoom> _rooms = new List<PosRoom>();

        /// <summary>Keuzelijst van de locaties in de werkbalk.</summary>
        private readonly ConfigRecordPicker _roomPicker = new ConfigRecordPicker { Margin = new Thickness(0, 0, 8, 0) };
        /// <summary>
        /// Enabled only while _changed is set, through UpdateButtons. The SaveRequested shortcut
        /// checks IsEnabled, so it follows the same rule.
        /// </summary>
        private readonly Button _save = ConfigCode.Primary("btnSave", "Opslaan");
        /// <summary>
        /// Adds a plain table with layout type 0. AddRequested calls AddTable(0) only while this
        /// button is enabled, that is, while a room is shown.
        /// </summary>
        private readonly Button _addTable = ConfigCode.Add(T.Or("lblTable", "Tafel"));
        /// <summary>
        /// Adds an element with layout type 11. AddTable takes its box size from the layout
        /// definition when PosTableLayout treats that type as a decoration.
        /// </summary>
        private readonly Button _addDecoration = ConfigCode.Add(T.Or("lblDecoration", "Decoratie"));

        /// <summary>
        /// Background controls for the room. RefreshInspector shows them only when a room is loaded
        /// and no table is selected.
        /// </summary>
        private readonly StackPanel _roomPanel = new StackPanel { Margin = new Thickness(4, 14, 4, 0) };
        /// <summary>
        /// Runs PickBackground, which resizes the chosen picture and sets it as the room's
        /// background.
        /// </summary>
        private readonly Button _pickBackground = ConfigCode.TextButton(T.Or("lblChoose", "Kiezen"));
        /// <summary>
        /// Enabled by RefreshInspector only while the room has background bytes.
        /// </summary>
        private readonly Button _removeBackground = ConfigCode.TextButton(T.Or("BTNREMOVE", "Verwijderen"));

        // De eigenschappen van de gekozen tafel: rechts.
        private readonly TextBlock _noSelection = ConfigCode.Note();
        /// <summary>
        /// Holds the property card and the action buttons. It shares one grid cell with the
        /// empty-state panel, and RefreshInspector shows exactly one of the two.
        /// </summary>
        private readonly StackPanel _inspector = new StackPanel();
        /// <summary>
        /// Card whose title RefreshInspector sets to the word for table plus the trimmed
        /// description.
        /// </summary>
        private readonly SettingsCard _inspectorCard = new SettingsCard();
        /// <summary>
        /// Description editor, limited to 50 characters. Each change is written straight to the
        /// selected table by Description_Changed.
        /// </summary>
        private readonly TextBox _description = new TextBox { MaxLength = 50 };
        /// <summary>
        /// Color swatch drawn only through its content, because BuildInspector gives it a template
        /// that holds a ContentPresenter alone.
        /// </summary>
        private readonly Button _colorSwatch = new Button
        {
            Width = 28,
            Height = 28,
            Cursor = Cursors.Hand,
            Focusable = false
        };
        /// <summary>
        /// Fill of the swatch: the table's color brush, or the crossed-out NoColorBrush when the
        /// color is 0.
        /// </summary>
        private readonly Border _colorFill = new Border
        {
            CornerRadius = new CornerRadius(5),
            BorderThickness = new Thickness(1)
        };
        /// <summary>
        /// Sets the color to 0. It is enabled only while the table has a non-zero color.
        /// </summary>
        private readonly Button _noColor = new Button();
        /// <summary>
        /// The negative right margin cancels the 4 px right margin of the last tile in each row, so
        /// the tiles line up with the panel edge.
        /// </summary>
        private readonly WrapPanel _imageTiles = new WrapPanel { Margin = new Thickness(0, 0, -4, 0) };
        /// <summary>
        /// Maps each layout type to its tile, so RefreshInspector can mark the tile of the current
        /// layout type.
        /// </summary>
        private readonly Dictionary<int, Border> _imageTileByType = new Dictionary<int, Border>();
        /// <summary>
        /// Opens a file dialog and a crop step, then stores the picture on the selected table with
        /// layout type 0.
        /// </summary>
        private readonly Button _uploadPicture = ConfigCode.TextButton(T.Or("btnUpload", "Opladen"));
        /// <summary>
        /// Enabled only when the table has its own picture and layout type 0, the same test the
        /// context menu uses.
        /// </summary>
        private readonly Button _adjustPicture = ConfigCode.TextButton(T.Or("btnAdjustPhoto", "Aanpassen"));
        /// <summary>
        /// Enabled when the table has picture bytes or a layout type above 0; RemovePicture clears
        /// both.
        /// </summary>
        private readonly Button _removePicture = ConfigCode.TextButton(T.Or("BTNREMOVE", "Verwijderen"));
        /// <summary>
        /// Shows position and size as "x × y · width × height px". It is refreshed live while the
        /// selected table is dragged.
        /// </summary>
        private readonly TextBlock _geometry = ConfigCode.Note();
        /// <summary>
        /// Current rotation in degrees, written by RefreshInspector.
        /// </summary>
        private readonly TextBlock _rotationText = new TextBlock
        {
            MinWidth = 40,
            TextAlignment = TextAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            FontWeight = FontWeights.SemiBold
        };
        /// <summary>
        /// Seat count, or the word for automatic followed by the computed count in brackets when
        /// Seats is 0.
        /// </summary>
        private readonly TextBlock _seatsText = new TextBlock
        {
            MinWidth = 40,
            TextAlignment = TextAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            FontWeight = FontWeights.SemiBold,
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        /// <summary>
        /// Active switch. Its Click handler ignores clicks while _inspectorLoading is set and when
        /// the checked state already equals PosTable.Active.
        /// </summary>
        private readonly CheckBox _activeSwitch = new CheckBox();
        /// <summary>
        /// Seat spacer, minus button, seat text and plus button. They are kept as a list so
        /// RefreshInspector can hide all four together for decorations.
        /// </summary>
        private readonly List<UIElement> _seatControls = new List<UIElement>();
        private readonly Button _copy = new Button();
        private readonly Button _printQr = new Button();
        private readonly Button _tableBooker = new Button();
        private readonly Button _deleteTable = new Button();
        /// <summary>
        /// Row holding the active switch; it is hidden for decorations, as the seat controls are.
        /// </summary>
        private SettingRow _activeRow;

        /// <summary>
        /// Visual elements of the tables shown in the current room, in load order. Save walks this
        /// list to update each PosTable, and snapping and the counter read from it too.
        /// </summary>
        private readonly List<TablesLayoutTable> _tables = new List<TablesLayoutTable>();
        /// <summary>
        /// Saved tables removed since the last load. They are deleted only in Save, and Discard and
        /// ShowRoom clear the list, so cancelling keeps those tables.
        /// </summary>
        private readonly List<PosTable> _removed = new List<PosTable>();

        /// <summary>
        /// Enabled by UpdateButtons only when _roomIndex is above 0.
        /// </summary>
        private readonly Button _previous = ConfigCode.PreviousButton();
        private readonly Button _next = ConfigCode.NextButton();
        /// <summary>
        /// Shows "n / total" for the current room, or nothing when no room is loaded.
        /// </summary>
        private readonly TextBlock _position = ConfigCode.NavPosition();
        /// <summary>
        /// Pill in the command bar that is visible while same-size mode is on. Clicking it turns
        /// the mode off.
        /// </summary>
        private readonly Border _sameSizeHint = new Border();

        // De kamer ligt als het dossier in een scrolbare vlakte: de grootte wordt met de
        // slepers op de randen gewijzigd, en het canvas ligt met een kleine speling rondom.
        private readonly Canvas _surface = new Canvas { Background = Brushes.Transparent, Margin = new Thickness(12) };
        /// <summary>
        /// Room-sized grid stacking the background, the room name, the table canvas and the guide
        /// lines. ClipToBounds hides anything outside the room.
        /// </summary>
        private readonly Grid _roomView = new Grid { ClipToBounds = true };
        private readonly Border _roomBack = new Border { BorderThickness = new Thickness(1) };
        private readonly TextBlock _roomText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Bottom,
            Margin = new Thickness(4, 0, 4, 6),
            FontSize = 12.5
        };
        /// <summary>
        /// Canvas for the table elements. Mouse positions are read relative to this canvas, so its
        /// origin is the room's top-left corner.
        /// </summary>
        private readonly Canvas _tablesCanvas = new Canvas();

        // Uitgangsafmetingen van de gekozen kamer: bij annuleren terugdraaien.
        private int _roomWidthLoaded;
        /// <summary>
        /// Loaded height, restored by Discard together with the width and background.
        /// </summary>
        private int _roomHeightLoaded;

        // De geladen achtergrond: bij annuleren terugzetten.
        private byte[] _roomBackgroundLoaded;

        /// <summary>
        /// Room on display, or null before any room is loaded or when no rooms exist; most actions
        /// return early on null.
        /// </summary>
        private PosRoom _room;
        /// <summary>
        /// Index of _room in _rooms. It starts at -1, so the first ShowRoomAt(0) does not hit the
        /// same-index guard.
        /// </summary>
        private int _roomIndex = -1;
        /// <summary>
        /// Table shown in the side panel. Buttons and step controls test it for null before calling
        /// their actions.
        /// </summary>
        private TablesLayoutTable _selected;
        /// <summary>
        /// Set by SetChanged and cleared by Save, Discard and ShowRoom. It drives the save button
        /// and the record state, and decides whether CheckChanged asks anything.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// While on, clicking another table gives it the selected table's size instead of selecting
        /// or dragging it; see TableMouseDown.
        /// </summary>
        private bool _sameSizeMode;
        /// <summary>
        /// Offset for new and copied tables. It grows by 5 per add and ShowRoom resets it to 0, so
        /// the third addition lands at (10, 10) instead of on top of the earlier ones.
        /// </summary>
        private int _addSomePixels;
        /// <summary>
        /// Z-index counters: active tables take ++_topZ (1001, 1002, …) and inactive ones take
        /// --_bottomZ (-1, -2, …), so a toggled table moves to the front or to the back.
        /// </summary>
        private int _topZ;
        private int _bottomZ;

        // De hulplijnen tijdens het slepen.
        private readonly Canvas _guides = new Canvas { IsHitTestVisible = false };
        /// <summary>
        /// Table count in the record bar, built from a plural-resolved format in UpdateButtons.
        /// </summary>
        private readonly TextBlock _count = ConfigCode.Note();
        /// <summary>
        /// Layout list cached by Layouts() on first use and kept for the life of the window, even
        /// when loading it failed.
        /// </summary>
        private List<PosLayout> _layouts;
        /// <summary>
        /// Set while RefreshInspector writes to controls, so the description and active-switch
        /// handlers do not treat those writes as user edits.
        /// </summary>
        private bool _inspectorLoading;

        /// <summary>
        /// What the left mouse button is doing: nothing, moving or resizing a table, or dragging
        /// the room's bottom or right edge.
        /// </summary>
        private enum DragMode { None, Table, RoomHeight, RoomWidth }

        /// <summary>
        /// Flags, so a corner grab is stored as two edges, for example Left | Top.
        /// </summary>
        [Flags]
        private enum ResizeEdge { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8 }

        /// <summary>
        /// Current drag. The Escape key, the right-button menu and EndDrag all check it.
        /// </summary>
        private DragMode _drag = DragMode.None;
        /// <summary>
        /// Table being dragged. EndDrag clears it after snapping.
        /// </summary>
        private TablesLayoutTable _dragTable;
        /// <summary>
        /// Edges grabbed at the start of the drag; None means the whole table is moved.
        /// </summary>
        private ResizeEdge _resizeEdge;
        /// <summary>
        /// Table bounds at button-down. DragTable applies the mouse delta to these, and EndDrag
        /// compares them to decide whether the table moved.
        /// </summary>
        private Rect _startBounds;
        /// <summary>
        /// Mouse position at button-down, relative to the table canvas.
        /// </summary>
        private Point _startMouse;

        /// <summary>Er werd minstens één keer opgeslagen.</summary>
        public bool Saved { get; private set; }
        #endregion [ === VELDEN === ]

        #region [ === CONSTRUCTOR === ]

        /// <summary>
        /// Builds the UI first, then loads the rooms, because LoadRooms shows the first room in
        /// controls that Build creates.
        /// </summary>
        public TablesLayoutWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            Owner = aOwner;
            Title = T.Or("lbltableslayout", "Tafel Layout");
            Width = 1240;
            Height = 720;
            MinWidth = 960;
            MinHeight = 520;
            // Centers on the owner when there is one, otherwise on the screen.
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ContentScrolls = false;
            try
            {
                // Loading the icon is wrapped in try/catch, so a missing icon never stops the
                // window from opening.
                Icon = AppIcons.Source("Settings/preferences.ico");
            }
            catch
            {
                // Geen pictogram: niet fataal.
            }
            Content = Build();
            LoadRooms();
            // The shortcut handlers check the matching button's IsEnabled, so a key can do only
            // what the visible button allows.
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            AddRequested += () => { if (_addTable.IsEnabled) AddTable(0); };
            PreviousRequested += () => { if (_previous.IsEnabled) ShowRoomAt(_roomIndex - 1); };
            NextRequested += () => { if (_next.IsEnabled) ShowRoomAt(_roomIndex + 1); };
            // Closing goes through CheckChanged, so unsaved edits can be saved, discarded or used
            // to cancel the close.
            Closing += Window_Closing;
            PreviewKeyDown += (_, e) =>
            {
                // Escape closes the window only when no drag is running; during a drag the key is
                // left alone.
                if (e.Key == Key.Escape && _drag == DragMode.None)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        #endregion [ === CONSTRUCTOR === ]

        #region [ === BOUWEN === ]

        /// <summary>
        /// Builds the command bar (save, add buttons, same-size pill), the record bar (room picker,
        /// navigation, counter, help text) and the main grid of drawing surface plus property
        /// column. It also wires the surface's mouse events.
        /// </summary>
        private UIElement Build()
        {
            StackPanel layout = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            _save.Click += (s, e) => Save();
            layout.Children.Add(_save);
            layout.Children.Add(ConfigCode.Sep());

            _addTable.Click += (s, e) => AddTable();
            layout.Children.Add(_addTable);
            _addDecoration.Click += (s, e) => AddTable(11);
            layout.Children.Add(_addDecoration);

            // LastChildFill makes the help text, added last, take the space left over beside the
            // navigation panel. The text is trimmed, and its full wording stays in the tooltip.
            DockPanel record = new DockPanel { LastChildFill = true };
            TextBlock helpLabel = ConfigCode.Note(T.Or("lblTablesLayoutDragHelp", "Sleep om te verplaatsen · randen = grootte · kleeft op 5 px aan een andere tafel"));
            helpLabel.TextWrapping = TextWrapping.NoWrap;
            helpLabel.TextTrimming = TextTrimming.CharacterEllipsis;
            helpLabel.TextAlignment = TextAlignment.Right;
            helpLabel.Margin = new Thickness(16, 0, 0, 0);
            helpLabel.ToolTip = helpLabel.Text;

            StackPanel rightPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            rightPanel.Children.Add(ConfigCode.BarLabel(T.Or("lblLocation", "Locatie")));
            // The picker shows each room through RoomName, which returns an empty string when the
            // description cannot be read.
            _roomPicker.TextOf = o => (o is PosRoom room) ? RoomName(room) : string.Empty;
            _roomPicker.Picked += o =>
            {
                // A pick is turned into a list index, and ShowRoomAt handles it like the
                // previous/next buttons, including the unsaved-changes question.
                if (o is PosRoom room) ShowRoomAt(_rooms.IndexOf(room));
            };
            rightPanel.Children.Add(_roomPicker);

            _previous.Click += (s, e) => ShowRoomAt(_roomIndex - 1);
            rightPanel.Children.Add(_previous);
            rightPanel.Children.Add(_position);
            _next.Click += (s, e) => ShowRoomAt(_roomIndex + 1);
            rightPanel.Children.Add(_next);
            _count.Margin = new Thickness(8, 0, 0, 0);
            rightPanel.Children.Add(_count);
            DockPanel.SetDock(rightPanel, Dock.Left);
            record.Children.Add(rightPanel);
            record.Children.Add(helpLabel);
            RecordBar = record;
            _sameSizeHint.SetResourceReference(FrameworkElement.StyleProperty, "ExePill");
            _sameSizeHint.SetResourceReference(Border.BackgroundProperty, "AccentSoft");
            _sameSizeHint.Cursor = Cursors.Hand;
            _sameSizeHint.Visibility = Visibility.Collapsed;
            _sameSizeHint.VerticalAlignment = VerticalAlignment.Center;
            _sameSizeHint.Margin = new Thickness(6, 0, 0, 0);
            _sameSizeHint.ToolTip = T.Or("btnStop", "Stoppen");
            StackPanel hintContent = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            hintContent.Children.Add(new SymbolGlyph
            {
                Kind = SymbolKind.X,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            });
            TextBlock hintText = new TextBlock { Text = "Samesize Mode" };
            hintText.SetResourceReference(FrameworkElement.StyleProperty, "ExePillText");
            hintContent.Children.Add(hintText);
            _sameSizeHint.Child = hintContent;
            // Clicking the pill switches same-size mode off. UpdateButtons then hides the pill
            // again.
            _sameSizeHint.MouseLeftButtonUp += (s, e) =>
            {
                _sameSizeMode = false;
                UpdateButtons();
            };
            layout.Children.Add(_sameSizeHint);
            CommandBar = layout;

            _roomBack.SetResourceReference(Border.BorderBrushProperty, "Border");
            _roomText.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            // The order of children sets the stacking: background, room name at the bottom,
            // tables, then the guides on top. The guides are not hit-testable, so they never catch
            // clicks meant for tables.
            _roomView.Children.Add(_roomBack);
            _roomView.Children.Add(_roomText);
            _roomView.Children.Add(_tablesCanvas);
            _roomView.Children.Add(_guides);
            _surface.Children.Add(_roomView);
            // All mouse handling is attached to the surface, not to each table. Handlers find the
            // table under the pointer with FindParent.
            _surface.MouseLeftButtonDown += Surface_MouseLeftButtonDown;
            _surface.MouseMove += Surface_MouseMove;
            // Button-up ends only an active drag, and marks the event handled in that case.
            _surface.MouseLeftButtonUp += (s, e) =>
            {
                if (_drag != DragMode.None)
                {
                    EndDrag();
                    e.Handled = true;
                }
            };
            // Losing capture in any way also ends the drag, so the window never stays in a drag
            // state without the mouse. EndDrag clears _drag before it releases capture, so this
            // handler does not run it twice.
            _surface.LostMouseCapture += (s, e) => { if (_drag != DragMode.None) EndDrag(); };
            // The cursor is reset on leave only outside a drag; during a drag the captured mouse
            // keeps its resize cursor.
            _surface.MouseLeave += (s, e) => { if (_drag == DragMode.None) _surface.Cursor = null; };
            _surface.MouseRightButtonDown += Surface_MouseRightButtonDown;

            // Three columns: the scrollable drawing area takes the free width, then a 16 px gap
            // and the fixed-width property column.
            Grid shell = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(16) },
                    new ColumnDefinition { Width = new GridLength(InspectorWidth) }
                },
                Children =
                {
                    new ScrollViewer
                    {
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                        Content = _surface
                    }
                }
            };
            ScrollViewer inspector = new ScrollViewer
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = BuildInspector()
            };
            Grid.SetColumn(inspector, 2);
            shell.Children.Add(inspector);
            return shell;
        }
        /// <summary>
        /// Builds the right column as one grid that overlays two panels: the empty-state panel with
        /// the room background controls, and the table panel with the property card and action
        /// buttons. RefreshInspector shows one of them at a time.
        /// </summary>
        private UIElement BuildInspector()
        {
            Grid shell = new Grid();

            _noSelection.Text = T.Or("lblTablesLayoutSelectHint", "Klik op een tafel om ze hier aan te passen.");
            _noSelection.Margin = new Thickness(4, 8, 4, 0);
            StackPanel empty = new StackPanel();
            empty.Children.Add(_noSelection);

            _roomPanel.Children.Add(FieldLabel(T.Or("LBLBACKGROUND", "Achtergrond"), true));
            StackPanel backgroundRow = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            _pickBackground.Click += (s, e) => PickBackground();
            backgroundRow.Children.Add(_pickBackground);
            _removeBackground.Click += (s, e) => RemoveBackground();
            backgroundRow.Children.Add(_removeBackground);
            _roomPanel.Children.Add(backgroundRow);
            empty.Children.Add(_roomPanel);
            shell.Children.Add(empty);

            StackPanel form = new StackPanel
            {
                Margin = new Thickness(16, 4, 16, 12)
            };
            form.Children.Add(FieldLabel(T.Or("LBLDESCRIPTION", "Omschrijving"), true));
            _description.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");
            _description.TextChanged += (s, e) => Description_Changed();
            form.Children.Add(_description);

            form.Children.Add(FieldLabel(T.Or("LBLBACKGROUNDCOLOR", "Achtergrondkleur"), false));
            StackPanel colorRow = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            // A template holding only a ContentPresenter removes the button chrome, so the swatch
            // shows just the rounded color fill while still raising Click.
            ControlTemplate plain = new ControlTemplate(typeof(Button));
            plain.VisualTree = new FrameworkElementFactory(typeof(ContentPresenter));
            _colorSwatch.Template = plain;
            _colorFill.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            _colorSwatch.Content = _colorFill;
            _colorSwatch.ToolTip = T.Or("LBLBACKGROUNDCOLOR", "Achtergrondkleur");
            _colorSwatch.Click += (s, e) => { if (_selected != null) PickColor(_selected, _colorSwatch); };
            colorRow.Children.Add(_colorSwatch);
            _noColor.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            _noColor.Content = T.Or("lblnone", "Geen");
            _noColor.Margin = new Thickness(8, 0, 0, 0);
            _noColor.Click += (s, e) => { if (_selected != null) SetColor(_selected, 0); };
            colorRow.Children.Add(_noColor);
            form.Children.Add(colorRow);

            form.Children.Add(FieldLabel(T.Or("LBLPICTURE", "Afbeelding"), false));
            // One tile per entry of TablesLayoutImages.MenuOrder, in that order. Each tile is kept
            // by layout type for later highlighting.
            foreach (KeyValuePair<int, string> lEntry in TablesLayoutImages.MenuOrder)
            {
                Border lTile = ImageTile(lEntry.Key, lEntry.Value);
                _imageTileByType[lEntry.Key] = lTile;
                _imageTiles.Children.Add(lTile);
            }
            form.Children.Add(_imageTiles);

            StackPanel pictureRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 4, 0, 0)
            };
            _uploadPicture.Click += (s, e) => { if (_selected != null) UploadPicture(_selected); };
            pictureRow.Children.Add(_uploadPicture);
            _adjustPicture.ToolTip = T.Or("lblAdjustImage", "Afbeelding aanpassen");
            _adjustPicture.Click += (s, e) => { if (_selected != null) AdjustPicture(_selected); };
            pictureRow.Children.Add(_adjustPicture);
            _removePicture.Click += (s, e) => { if (_selected != null) RemovePicture(_selected); };
            pictureRow.Children.Add(_removePicture);
            form.Children.Add(pictureRow);

            form.Children.Add(FieldLabel(T.Or("lblRotation", "Draaien") + " · " + T.Or("lblSeats", "Plaatsen"), false));
            StackPanel transformRow = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            _rotationText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            _seatsText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            transformRow.Children.Add(StepButton(SymbolKind.RotateCcw, "-15°", () => Rotate(-15)));
            transformRow.Children.Add(_rotationText);
            transformRow.Children.Add(StepButton(SymbolKind.RotateCw, "+15°", () => Rotate(15)));
            // The empty 16 px border acts as a spacer between rotation and seats. It is in the
            // seat list so that it hides together with the seat controls.
            _seatControls.Add(new Border { Width = 16 });
            _seatControls.Add(StepButton(SymbolKind.UserMinus, null, () => ChangeSeats(-1)));
            _seatControls.Add(_seatsText);
            _seatControls.Add(StepButton(SymbolKind.UserPlus, null, () => ChangeSeats(1)));
            foreach (UIElement lControl in _seatControls)
            {
                transformRow.Children.Add(lControl);
            }
            form.Children.Add(transformRow);

            _geometry.Margin = new Thickness(0, 10, 0, 0);
            _geometry.ToolTip = T.Or("lblTablePositionSize", "Positie (x × y) en grootte (breedte × hoogte)");
            form.Children.Add(_geometry);

            StackPanel advanced = new StackPanel();
            advanced.Children.Add(form);
            _activeSwitch.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
            _activeSwitch.Click += (s, e) =>
            {
                if (_selected == null || _inspectorLoading) return;
                // A click whose new checked state already matches PosTable.Active is ignored;
                // ToggleActive runs only on a real change.
                if (_activeSwitch.IsChecked.GetValueOrDefault() == _selected.PosTable.Active) return;
                ToggleActive(_selected);
            };
            _activeRow = new SettingRow
            {
                Title = T.Or("lblEnabled", "Ingeschakeld"),
                Help = T.Or("lblTableDisabledHelp", "Uitgeschakeld = grijs kruis, achteraan."),
                Content = _activeSwitch
            };
            advanced.Children.Add(_activeRow);
            _inspectorCard.Content = advanced;
            _inspector.Children.Add(_inspectorCard);

            // Each action passes _selected at click time. InspectorAction only calls it when a
            // table is selected.
            InspectorAction(_copy, SymbolKind.CopyPlus, T.Or("lblCopy", "Kopiëren"), "ConfigButton", () => CopyTable(_selected));
            InspectorAction(_printQr, SymbolKind.QrCode, T.Or("lblPrintQrCode", "QR-code afdrukken"), "ConfigButton",
                () => PickLayout(_printQr, l => PrintQr(_selected, l)));
            InspectorAction(_tableBooker, SymbolKind.Link, T.Or("lblTableBookerPage", "TableBooker-pagina"), "ConfigButton",
                () => PickLayout(_tableBooker, l => OpenTableBooker(_selected, l)));
            InspectorAction(_deleteTable, SymbolKind.Trash2, T.Or("lblDeleteTable", "Tafel verwijderen"), "ConfigDanger", () => RemoveTable(_selected));
            // Set after InspectorAction, which gives every action button a margin of (0,0,0,6);
            // this line overrides it to add 12 px above the first button.
            _copy.Margin = new Thickness(0, 12, 0, 6);
            shell.Children.Add(_inspector);
            return shell;
        }

        /// <summary>
        /// The first label of a group gets no top margin; later ones get 12 px to separate them
        /// from the field above.
        /// </summary>
        private static TextBlock FieldLabel(string aText, bool aFirst)
        {
            TextBlock label = new TextBlock
            {
                Text = aText,
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold
            };
            label.Margin = new Thickness(0, aFirst ? 0 : 12, 0, 6);
            label.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            return label;
        }

        /// <summary>
        /// Makes one clickable layout tile with a 22 px picture and a caption. A click sets that
        /// layout type on the selected table, but only when it differs, so clicking the current
        /// tile marks nothing as changed.
        /// </summary>
        private Border ImageTile(int aLayoutType, string aCaption)
        {
            StackPanel content = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            content.Children.Add(new System.Windows.Controls.Image
            {
                Source = TablesLayoutImages.Layout(aLayoutType),
                Width = 22,
                Height = 22,
                Stretch = Stretch.Uniform
            });
            TextBlock text = new TextBlock
            {
                Text = aCaption,
                FontSize = 10,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };
            text.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
            content.Children.Add(text);
            Border tile = new Border
            {
                Width = 48,
                Height = 46,
                CornerRadius = new CornerRadius(6),
                BorderThickness = new Thickness(1),
                Margin = new Thickness(0, 0, 4, 4),
                Cursor = Cursors.Hand,
                ToolTip = aCaption,
                Child = content
            };
            AutomationPropertiesName(tile, aCaption);
            tile.MouseLeftButtonUp += (s, e) =>
            {
                if (_selected != null && _selected.PosTable.LayoutType != aLayoutType)
                {
                    SetLayoutType(_selected, aLayoutType);
                }
            };
            return tile;
        }

        private static void AutomationPropertiesName(DependencyObject aElement, string aName)
        {
            AutomationProperties.SetName(aElement, aName);
        }

        /// <summary>
        /// Icon button for the rotation and seat steps. The click runs only with a table selected,
        /// so the actions can use _selected without a null check.
        /// </summary>
        private Button StepButton(SymbolKind aKind, string aToolTip, Action aClick)
        {
            Button button = new Button
            {
                Content = new SymbolGlyph { Kind = aKind, Width = 14, Height = 14 },
                ToolTip = aToolTip,
                Margin = new Thickness(0, 0, 4, 0),
                Padding = new Thickness(8, 4, 8, 4)
            };
            button.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            button.Click += (s, e) => { if (_selected != null) aClick(); };
            return button;
        }

        /// <summary>
        /// Adds the step to Rotation without wrapping; from 0, one step back gives -15 and the
        /// label shows "-15°".
        /// </summary>
        private void Rotate(int aDegrees)
        {
            _selected.PosTable.Rotation += aDegrees;
            _selected.InvalidateVisual();
            SetChanged();
            RefreshInspector();
        }

        /// <summary>
        /// Seats 0 means automatic. The step starts from SeatCount when Seats is 0: automatic with
        /// 4 computed seats plus one gives 5. Anything below 1 becomes 0 (automatic again), and
        /// values are capped at 99.
        /// </summary>
        private void ChangeSeats(int aDelta)
        {
            PosTable table = _selected.PosTable;
            int lSeats = (table.Seats > 0 ? table.Seats : table.SeatCount) + aDelta;
            table.Seats = (lSeats < 1) ? 0 : Math.Min(99, lSeats);
            _selected.InvalidateVisual();
            SetChanged();
            RefreshInspector();
        }

        /// <summary>
        /// Sets up a full-width action button with an icon and text, and appends it to the table
        /// panel. The fixed content width of 248 keeps icon and text left-aligned across the
        /// column.
        /// </summary>
        private void InspectorAction(Button aButton, SymbolKind aKind, string aText, string aStyle, Action aClick)
        {
            aButton.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
            aButton.HorizontalAlignment = HorizontalAlignment.Stretch;
            aButton.HorizontalContentAlignment = HorizontalAlignment.Left;
            aButton.Margin = new Thickness(0, 0, 0, 6);
            StackPanel content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Width = 248
            };
            content.Children.Add(new SymbolGlyph
            {
                Kind = aKind,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 8, 0),
                VerticalAlignment = VerticalAlignment.Center
            });
            content.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            aButton.Content = content;
            aButton.Click += (s, e) => { if (_selected != null) aClick(); };
            _inspector.Children.Add(aButton);
        }

        /// <summary>
        /// Reads the user's layouts once and caches them. If reading throws, the list gathered so
        /// far (possibly empty) is logged and cached, and it is not read again.
        /// </summary>
        private List<PosLayout> Layouts()
        {
            if (_layouts != null) return _layouts;
            _layouts = new List<PosLayout>();
            try
            {
                foreach (PosLayout lLayout in _user.PosLayouts)
                {
                    _layouts.Add(lLayout);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: layouts: " + ex.Message, "Pos");
            }
            return _layouts;
        }

        /// <summary>Kiest de layout voor QR/TableBooker: meerdere keuzes vragen, eentje doorlaten.</summary>
        private void PickLayout(Button aButton, Action<PosLayout> aAction)
        {
            // With no layouts nothing happens; with one the action runs at once; with several a
            // menu below the button lets the user choose.
            List<PosLayout> layouts = Layouts();
            if (layouts.Count == 0) return;
            if (layouts.Count == 1)
            {
                aAction(layouts[0]);
                return;
            }
            ContextMenu menu = new ContextMenu
            {
                PlacementTarget = aButton,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
            };
            foreach (PosLayout lLayout in layouts)
            {
                // Each menu item's closure captures its own layout, so the item runs the action
                // for the layout it shows.
                PosLayout layout = lLayout;
                menu.Items.Add(MenuEntry((layout.Description ?? string.Empty).Trim(), null, () => aAction(layout)));
            }
            menu.IsOpen = true;
        }

        /// <summary>
        /// Syncs the right column with _selected and _room: it switches between the empty state and
        /// the table panel, then fills every control from the PosTable. _inspectorLoading stays set
        /// during the writes so the change handlers ignore them.
        /// </summary>
        private void RefreshInspector()
        {
            PosTable table = _selected?.PosTable;
            _noSelection.Visibility = table == null ? Visibility.Visible : Visibility.Collapsed;
            _inspector.Visibility = table == null ? Visibility.Collapsed : Visibility.Visible;
            _roomPanel.Visibility = (table == null && _room != null) ? Visibility.Visible : Visibility.Collapsed;
            // The background remove button reflects the room's current bytes, so it updates after
            // a pick or a removal.
            _removeBackground.IsEnabled = _room?.BackgroundBytes != null;
            _noSelection.Text = _room == null ? string.Empty : T.Or("lblTablesLayoutSelectHint", "Klik op een tafel om ze hier aan te passen.");
            if (table == null) return;
            _inspectorLoading = true;
            try
            {
                string lDescription = TablesLayoutTable.SafeDescription(table).Trim();
                _inspectorCard.Title = (T.Or("lblTable", "Tafel") + " " + lDescription).Trim();
                // The text box is written only when its trimmed text differs, so text being typed,
                // including trailing spaces, is not replaced on each refresh.
                if ((_description.Text ?? string.Empty).Trim() != lDescription)
                {
                    _description.Text = lDescription;
                }
                // Color 0 stands for no color here, and so does a table without HasColor; both
                // show the crossed swatch and disable the "none" button.
                int lColor = table.HasColor ? table.Color : 0;
                if (lColor != 0)
                {
                    _colorFill.Background = ColorPalette.ToBrush(lColor);
                }
                else
                {
                    _colorFill.Background = NoColorBrush();
                }
                _noColor.IsEnabled = lColor != 0;
                foreach (KeyValuePair<int, Border> lEntry in _imageTileByType)
                {
                    bool lSelected = table.LayoutType == lEntry.Key;
                    lEntry.Value.SetResourceReference(Border.BackgroundProperty, lSelected ? "CardGridSelect" : "CardGridRow");
                    lEntry.Value.SetResourceReference(Border.BorderBrushProperty, lSelected ? "CardPrimary" : "CardToolBorder");
                    lEntry.Value.BorderThickness = new Thickness(lSelected ? 2 : 1);
                }
                // The remove and adjust rules match those of the context menu. Adjusting needs the
                // table's own picture with layout type 0, while removing works for a picture or a
                // chosen layout.
                _removePicture.IsEnabled = table.PictureBytes != null || table.LayoutType > 0;
                _adjustPicture.IsEnabled = table.PictureBytes != null && table.LayoutType == 0;
                ShowGeometry(_selected.Bounds);
                _activeSwitch.IsChecked = table.Active;
                _rotationText.Text = table.Rotation + "°";
                // Decorations hide the seat controls and the active row, and UpdateButtons leaves
                // them out of the table count.
                bool lDecoration = PosTableLayout.IsDecorationType(table.LayoutType);
                foreach (UIElement lControl in _seatControls)
                {
                    lControl.Visibility = lDecoration ? Visibility.Collapsed : Visibility.Visible;
                }
                _activeRow.Visibility = lDecoration ? Visibility.Collapsed : Visibility.Visible;
                _seatsText.Text = table.Seats > 0
                    ? table.Seats.ToString(System.Globalization.CultureInfo.CurrentCulture)
                    : T.Or("lblautomatic", "Automatisch") + (table.SeatCount > 0 ? " (" + table.SeatCount + ")" : string.Empty);
                bool lHasLayouts = Layouts().Count > 0;
                _printQr.IsEnabled = lHasLayouts;
                _tableBooker.IsEnabled = lHasLayouts;
                // Matches the guard in RemoveTable: new tables can always go, saved tables only
                // when their Id is above 1.
                _deleteTable.IsEnabled = table.IsNew || table.Id > 1;
            }
            finally
            {
                _inspectorLoading = false;
            }
        }

        /// <summary>
        /// Truncates the bounds to whole pixels for display; a rect at (10.6, 20) with size 100 ×
        /// 80 shows as "10 × 20 · 100 × 80 px".
        /// </summary>
        private void ShowGeometry(Rect aBounds)
        {
            _geometry.Text = string.Format("{0} × {1} · {2} × {3} px", (int)aBounds.X, (int)aBounds.Y, (int)aBounds.Width, (int)aBounds.Height);
        }

        /// <summary>
        /// Swatch for "no color": a 26 × 26 square in the row color with a diagonal line, stretched
        /// to fill the swatch. Missing theme brushes fall back to gray and white.
        /// </summary>
        private Brush NoColorBrush()
        {
            Brush line = TryFindResource("CardToolBorder") as Brush ?? Brushes.Gray;
            Brush surface = TryFindResource("CardGridRow") as Brush ?? Brushes.White;
            DrawingBrush brush = new DrawingBrush
            {
                Drawing = new DrawingGroup
                {
                    Children =
                    {
                        new GeometryDrawing(surface, null, new RectangleGeometry(new Rect(0, 0, 26, 26))),
                        new GeometryDrawing(null, new Pen(line, 1.5), new LineGeometry(new Point(3, 23), new Point(23, 3)))
                    }
                },
                Stretch = Stretch.Fill
            };
            return brush;
        }

        /// <summary>
        /// Stores the text on the table as typed, untrimmed, unless its trimmed form equals the
        /// current description; a change in spaces alone is therefore not an edit.
        /// </summary>
        private void Description_Changed()
        {
            if (_inspectorLoading || _selected == null) return;
            string lDescription = _description.Text ?? string.Empty;
            if (lDescription.Trim() == TablesLayoutTable.SafeDescription(_selected.PosTable).Trim()) return;
            _selected.PosTable.Description = lDescription;
            _selected.RefreshLook();
            SetChanged();
        }
        /// <summary>
        /// Loads the rooms once. If reading them throws, the list stays as far as it got and the
        /// window shows an empty state. With rooms, the first one is shown; otherwise UpdateButtons
        /// only sets the disabled state.
        /// </summary>
        private void LoadRooms()
        {
            try
            {
                _rooms.AddRange(_user.PosRooms);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: locaties: " + ex.Message, "Pos");
            }
            _roomPicker.SetItems(_rooms);
            if (_rooms.Count > 0)
            {
                ShowRoomAt(0);
            }
            else
            {
                UpdateButtons();
            }
        }

        /// <summary>
        /// A failing Description getter yields an empty name instead of an exception, so the picker
        /// and the room label keep working.
        /// </summary>
        private static string RoomName(PosRoom aRoom)
        {
            try
            {
                return aRoom.Description ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion [ === BOUWEN === ]

        #region [ === KAMER === ]

        /// <summary>Toont de locatie op positie aIndex; een wijziging vragen we vóór we wisselen.</summary>
        private void ShowRoomAt(int aIndex)
        {
            // Out-of-range indexes and the current index are ignored. _roomIndex is set before the
            // picker's Selected, so if setting Selected raises Picked again, the repeat call stops
            // at this guard.
            if (aIndex < 0 || aIndex >= _rooms.Count || aIndex == _roomIndex) return;
            // The user can cancel here, which leaves the current room and its edits untouched.
            if (!CheckChanged()) return;
            _roomIndex = aIndex;
            _room = _rooms[aIndex];
            _roomPicker.Selected = _room;
            ShowRoom();
            // ShowRoom runs before SizeToRoom, which then fits the window to the new room's size.
            SizeToRoom();
        }

        /// <summary>
        /// Returns whether the caller may go on. There is nothing to ask without changes. Yes
        /// returns Save's result, so a failed save blocks the switch or close. No discards, and
        /// cancel (null) returns false.
        /// </summary>
        private bool CheckChanged()
        {
            if (!_changed) return true;
            bool? lAnswer = MessageDialog.AskYesNoCancel(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"));
            if (lAnswer == null) return false;
            if (lAnswer.Value) return Save();
            Discard();
            return true;
        }

        /// <summary>Annuleren: de kamer terugzetten op wat er geladen was.</summary>
        private void Discard()
        {
            if (_room != null)
            {
                _room.Width = _roomWidthLoaded;
                _room.Height = _roomHeightLoaded;
                _room.BackgroundBytes = _roomBackgroundLoaded;
            }
            // Clearing _removed brings back tables removed since loading, since they were only
            // queued for deletion.
            _removed.Clear();
            _changed = false;
        }

        /// <summary>Eerst alles wegruimen en dan pas laden, zodat ook de losse geladen tafels weg zijn als de lijst leeg komt.</summary>
        private void ShowRoom()
        {
            // Any running drag ends before the elements are cleared. This happens before _changed
            // is reset, so a change committed by EndDrag does not survive into the newly loaded
            // room.
            EndDrag();
            _tablesCanvas.Children.Clear();
            _tables.Clear();
            _removed.Clear();
            _selected = null;
            _changed = false;
            _addSomePixels = 0;
            // Z counters restart on each load: active tables climb from 1001 and inactive ones
            // drop from -1.
            _topZ = MaxSize;
            _bottomZ = 0;

            if (_room == null)
            {
                _roomView.Visibility = Visibility.Collapsed;
                _surface.Width = 0;
                _surface.Height = 0;
                UpdateButtons();
                return;
            }
            _roomView.Visibility = Visibility.Visible;

            _roomWidthLoaded = _room.Width;
            _roomHeightLoaded = _room.Height;
            // The loaded values are kept so Discard can undo size and background changes to the
            // room object.
            _roomBackgroundLoaded = _room.BackgroundBytes;

            SetRoomSize(_room.Width, _room.Height);
            _roomText.Text = RoomName(_room);
            ShowBackdrop();

            List<PosTable> lTables;
            try
            {
                // Tables is reset to null before it is read. Tables with Id 1 are left out of the
                // plan and the list is ordered by width ascending, so wider active tables get
                // higher z and lie over narrower ones, while wider inactive ones go further back.
                _room.Tables = null;
                lTables = _room.Tables
                    .Where(t => t.Id != 1)
                    .OrderBy(t => t.Width)
                    .ToList();
            }
            catch (Exception ex)
            {
                // A failure loading tables shows a warning and leaves an empty plan instead of
                // closing the window.
                DebugLog.Warn("tafelplan: tafels: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
                lTables = new List<PosTable>();
            }
            foreach (PosTable lTable in lTables)
            {
                AddElement(lTable);
            }
            UpdateButtons();
        }

        /// <summary>Het dossier krijgt de maat van de plaats; het canvas ligt er met kleine speling rondom.</summary>
        private void SetRoomSize(int aWidth, int aHeight)
        {
            // Room view and table canvas get the room size. The surface gets 40 extra pixels; the
            // room sits at the canvas origin, so the extra lies to the right and below and leaves
            // room to reach the grab band past the room's edges.
            _roomView.Width = aWidth;
            _roomView.Height = aHeight;
            _tablesCanvas.Width = aWidth;
            _tablesCanvas.Height = aHeight;
            _surface.Width = aWidth + 40;
            _surface.Height = aHeight + 40;
        }

        /// <summary>Het venster neemt de grootte van de kamer, en blijft in het werkblad.</summary>
        private void SizeToRoom()
        {
            // Fits the window to the room: an 800 × 500 room asks for 800 + 130 + 296 + 16 = 1242
            // wide and 500 + 240 = 740 high. Each value is limited to the work area minus 20 and
            // is never smaller than MinWidth or MinHeight.
            if (_room == null) return;
            Rect lWork = SystemParameters.WorkArea;
            Width = Math.Max(MinWidth, Math.Min(lWork.Width - 20, _room.Width + 130 + InspectorWidth + 16));
            Height = Math.Max(MinHeight, Math.Min(lWork.Height - 20, _room.Height + 240));
        }

        /// <summary>
        /// Wraps a PosTable in a visual element, adds it to the canvas and to _tables, and stacks
        /// it by its active state. ShowRoom, AddTable and CopyTable all create elements through
        /// this method.
        /// </summary>
        private TablesLayoutTable AddElement(PosTable aTable)
        {
            TablesLayoutTable element = new TablesLayoutTable(aTable);
            _tablesCanvas.Children.Add(element);
            _tables.Add(element);
            Panel.SetZIndex(element, aTable.Active ? ++_topZ : --_bottomZ);
            return element;
        }

        /// <summary>Zet de knoppen, de teller en het paneel rechts bij.</summary>
        private void UpdateButtons()
        {
            // Refreshes everything derived from the state: the buttons, the "n / total" text, the
            // same-size pill, the dirty record state, the table counter and the right column. Any
            // state change can therefore call this one method.
            _save.IsEnabled = _changed;
            _addTable.IsEnabled = _room != null;
            _addDecoration.IsEnabled = _room != null;
            _previous.IsEnabled = _roomIndex > 0;
            _next.IsEnabled = _roomIndex >= 0 && _roomIndex < _rooms.Count - 1;
            _position.Text = _roomIndex >= 0 ? (_roomIndex + 1) + " / " + _rooms.Count : string.Empty;
            _sameSizeHint.Visibility = _sameSizeMode ? Visibility.Visible : Visibility.Collapsed;
            RecordState = _changed ? ConfigRecordState.Dirty : ConfigRecordState.None;

            // The counter counts only non-decorations and how many of them are inactive; the
            // plural form is picked for the in-use count.
            int lInUse = 0;
            int lDisabled = 0;
            foreach (TablesLayoutTable lTable in _tables)
            {
                if (PosTableLayout.IsDecorationType(lTable.PosTable.LayoutType))
                {
                    continue;
                }
                lInUse++;
                if (!lTable.PosTable.Active)
                {
                    lDisabled++;
                }
            }
            _count.Text = _room == null ? string.Empty
                : string.Format(ClubUtilities.ResolvePlural(T.Or("lblTablesCountDisabled", "{0} tafels · {1} uitgeschakeld"), lInUse), lInUse, lDisabled);
            RefreshInspector();
        }

        /// <summary>
        /// The single entry point for marking an edit: it raises the flag and refreshes the whole
        /// UI.
        /// </summary>
        private void SetChanged()
        {
            _changed = true;
            UpdateButtons();
        }
        #endregion [ === KAMER === ]

        #region [ === TAFELS === ]

        /// <summary>
        /// Moves the selection mark from the old element to the new one, then refreshes the side
        /// panel. Passing null clears the selection.
        /// </summary>
        private void Select(TablesLayoutTable aTable)
        {
            if (_selected != null && _selected != aTable)
            {
                _selected.IsSelected = false;
            }
            _selected = aTable;
            if (aTable != null)
            {
                aTable.IsSelected = true;
            }
            RefreshInspector();
        }

        /// <summary>Bewaart de kamer en alle tafels en laadt ze opnieuw.</summary>
        private bool Save()
        {
            // Without a room there is nothing to save, and the call counts as a success so
            // CheckChanged lets the action go on.
            if (_room == null)
            {
                return true;
            }
            // Ends a running drag first, so its snapped size and position are written to the
            // PosTable before saving.
            EndDrag();

            try
            {
                // Order of writes: queued deletions first, then every shown table, then the room.
                // Any exception stops the sequence, shows a warning and returns false with
                // _changed still set.
                foreach (PosTable lTable in _removed)
                {
                    lTable.Delete();
                }
                _removed.Clear();
                foreach (TablesLayoutTable lElement in _tables)
                {
                    lElement.PosTable.Update();
                }
                _room.Update();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: opslaan: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }

            Saved = true;
            _changed = false;
            // The selected id is taken before ShowRoom rebuilds every element. The new element
            // with that id is then selected again, but only for ids above 1; a null id also fails
            // the test.
            int? lSelectedId = _selected?.PosTable.Id;
            ShowRoom();
            if (lSelectedId > 1)
            {
                Select(_tables.FirstOrDefault(t => t.PosTable.Id == lSelectedId));
            }
            return true;
        }

        /// <summary>
        /// Cancels the close when CheckChanged says no: a cancel in the dialog or a failed save.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!CheckChanged())
            {
                e.Cancel = true;
            }
        }

        /// <summary>De achtergrond als backdrop, of de neutrale kamer-kleur als er geen is.</summary>
        private void ShowBackdrop()
        {
            ImageSource lImage = null;
            try
            {
                // The System.Drawing image is disposed after being converted. Errors or a missing
                // picture leave lImage null, and the room then shows the theme's Surface brush.
                using (System.Drawing.Image lBackground = _room?.BackgroundImage)
                {
                    lImage = TablesLayoutImages.FromDrawing(lBackground);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: achtergrond: " + ex.Message, "Pos");
            }
            if (lImage != null)
            {
                _roomBack.Background = new ImageBrush(lImage) { Stretch = Stretch.Fill };
            }
            else
            {
                _roomBack.SetResourceReference(Border.BackgroundProperty, "Surface");
            }
        }

        private void PickBackground()
        {
            if (_room == null)
            {
                return;
            }
            // PickPicture returns null when the user cancels, which ends the method without
            // changes.
            string lFile = PosStockUi.PickPicture(this);
            if (lFile == null)
            {
                return;
            }
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The chosen picture is scaled to fit within ImageMaxSize square before it is set
                // on the room. Both images are disposed afterwards, and the wait cursor is always
                // reset in finally.
                using (System.Drawing.Image lPicture = PosStockUi.LoadImage(lFile))
                using (System.Drawing.Image lResized = ClubUtilities.ResizeImage(lPicture, new System.Drawing.Size(PosRoom.ImageMaxSize, PosRoom.ImageMaxSize)))
                {
                    _room.BackgroundImage = lResized;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: achtergrond kiezen: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
                // On failure the method returns before ShowBackdrop and SetChanged, so the
                // backdrop and the dirty flag stay as they were.
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            ShowBackdrop();
            SetChanged();
        }

        private void RemoveBackground()
        {
            // Only acts when the room has background bytes, matching the enabled state of the
            // remove button.
            if (_room == null || _room.BackgroundBytes == null)
            {
                return;
            }
            _room.BackgroundImage = null;
            ShowBackdrop();
            SetChanged();
        }

        /// <summary>
        /// Creates a new table of the given layout type, 100 × 100 by default. For types that
        /// PosTableLayout treats as decorations with a definition, the size comes from the
        /// definition's box. The table is placed at the running offset, selected, and marked as an
        /// edit.
        /// </summary>
        private void AddTable(int aLayoutType = 0)
        {
            if (_room == null) return;
            int lWidth = 100;
            int lHeight = 100;
            PosTableLayout lDefinition = PosTableLayout.Get(aLayoutType);
            if (lDefinition != null && PosTableLayout.IsDecorationType(aLayoutType))
            {
                lWidth = (int)lDefinition.BoxWidth;
                lHeight = (int)lDefinition.BoxHeight;
            }
            PosTable lTable = new PosTable(_user, string.Empty, _room.Id, lWidth, lHeight, _addSomePixels, _addSomePixels)
            {
                LayoutType = aLayoutType
            };
            Select(AddElement(lTable));
            SetChanged();
            // The offset grows after each add, so new elements step diagonally: (0,0), (5,5),
            // (10,10).
            _addSomePixels += 5;
        }

        /// <summary>Kopieert de wijze van de tafel in een nieuwe, iets verschoven: zo hoeft de stand niet slaafs opnieuw.</summary>
        private void CopyTable(TablesLayoutTable aSource)
        {
            // Copies the source table's description, size, active state, color, picture, layout,
            // rotation and seats into a new table. It is placed at the running offset, not next to
            // the source, and the copy is not selected.
            if (aSource == null || _room == null)
            {
                return;
            }
            PosTable lSource = aSource.PosTable;
            PosTable lTable = new PosTable(
                _user,
                TablesLayoutTable.SafeDescription(lSource),
                _room.Id,
                lSource.Width,
                lSource.Height,
                _addSomePixels,
                _addSomePixels,
                lSource.Active,
                lSource.Color,
                lSource.PictureBytes)
            {
                LayoutType = lSource.LayoutType,
                Rotation = lSource.Rotation,
                Seats = lSource.Seats
            };
            AddElement(lTable);
            SetChanged();
            _addSomePixels += 5;
        }

        /// <summary>
        /// Een nieuwe tafel verdwijnt gewoon; een opgeslagen tafel bewaren we tot we opslaan,
        /// zodat annuleren ze behoudt. Een tafel met id 1 of lager kan niet weg.
        /// </summary>
        private void RemoveTable(TablesLayoutTable aTable)
        {
            if (aTable == null)
            {
                return;
            }
            // Saved tables with Id 1 or lower are refused with a warning. The inspector button and
            // the menu item are already disabled for them.
            if (!aTable.PosTable.IsNew && aTable.PosTable.Id <= 1)
            {
                MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                return;
            }
            if (!aTable.PosTable.IsNew)
            {
                _removed.Add(aTable.PosTable);
            }
            _tablesCanvas.Children.Remove(aTable);
            _tables.Remove(aTable);
            // The selection is dropped when the removed table was selected. SetChanged then
            // refreshes the right column back to the empty state.
            if (_selected == aTable)
            {
                _selected = null;
            }
            SetChanged();
        }

        /// <summary>Opent het kleurenpalet naast de knop of de tafel.</summary>
        private void PickColor(TablesLayoutTable aTable, UIElement aTarget = null)
        {
            // The palette opens next to the given target, or next to the table itself when opened
            // from the context menu. The picked ARGB value goes to SetColor.
            ColorPalette.Show(aTarget ?? aTable, aTable.PosTable.Color, true, true,
                argb => SetColor(aTable, argb));
        }

        private void SetColor(TablesLayoutTable aTable, int aArgb)
        {
            aTable.PosTable.Color = aArgb;
            aTable.RefreshLook();
            SetChanged();
        }

        /// <summary>Schakelt de tafel aan of uit; een uitgeschakelde tafel zakt naar achteren.</summary>
        private void ToggleActive(TablesLayoutTable aTable)
        {
            aTable.PosTable.Active = !aTable.PosTable.Active;
            // An activated table gets a new top z and moves in front of all others; a deactivated
            // one gets a new bottom z and moves behind all others.
            Panel.SetZIndex(aTable, aTable.PosTable.Active ? ++_topZ : --_bottomZ);
            aTable.RefreshLook();
            SetChanged();
        }

        private void EditDescription(TablesLayoutTable aTable)
        {
            string lCurrent = TablesLayoutTable.SafeDescription(aTable.PosTable).Trim();
            // A null answer (cancelled) or unchanged text does nothing; any other text is stored
            // as entered.
            string lText = MessageDialog.AskText(this, T.Or("LBLDESCRIPTION", "Omschrijving"), lCurrent);
            if (lText == null || lText == lCurrent)
            {
                return;
            }
            aTable.PosTable.Description = lText;
            aTable.RefreshLook();
            SetChanged();
        }

        /// <summary>
        /// Lets the user pick an image file, crop it, and then store it as the table's own picture.
        /// The layout type is set to 0 so the picture is used instead of a built-in layout image.
        /// </summary>
        private void UploadPicture(TablesLayoutTable aTable)
        {
            Microsoft.Win32.OpenFileDialog lDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp",
                FilterIndex = 1
            };
            if (lDialog.ShowDialog(this) != true)
            {
                return;
            }
            // De foto eerst op het gewenste formaat brengen.
            string lFile = RecordPhotoWindow.CropFile(this, lDialog.FileName);
            if (lFile == null)
            {
                return;
            }
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                aTable.PosTable.LayoutType = 0;
                // The decoded image is copied into a new Bitmap inside the using blocks, so the
                // picture handed to the table does not depend on the file stream that is closed
                // afterwards.
                using (FileStream lStream = new FileStream(lFile, FileMode.Open, FileAccess.Read))
                using (System.Drawing.Image lImage = System.Drawing.Image.FromStream(lStream))
                using (System.Drawing.Bitmap lBitmap = new System.Drawing.Bitmap(lImage))
                {
                    aTable.PosTable.Picture = lBitmap;
                }
                aTable.RefreshLook();
                SetChanged();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: afbeelding: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Decodes the stored picture bytes, lets the user crop them again, and stores the result.
        /// Empty or missing bytes and a cancelled crop (null) return without changes.
        /// </summary>
        private void AdjustPicture(TablesLayoutTable aTable)
        {
            byte[] lData = aTable.PosTable.PictureBytes;
            if (lData == null || lData.Length == 0)
            {
                return;
            }
            try
            {
                System.Drawing.Image lOriginal;
                using (MemoryStream lInput = new MemoryStream(lData))
                using (System.Drawing.Image lSource = System.Drawing.Image.FromStream(lInput))
                {
                    lOriginal = RecordPhotoWindow.CropImage(this, lSource);
                }
                if (lOriginal == null)
                {
                    return;
                }
                using (lOriginal)
                {
                    aTable.PosTable.Picture = lOriginal;
                }
                aTable.RefreshLook();
                SetChanged();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: afbeelding aanpassen: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Clears both the own picture and the layout type, so the table falls back to its plain
        /// look.
        /// </summary>
        private void RemovePicture(TablesLayoutTable aTable)
        {
            aTable.PosTable.Picture = null;
            aTable.PosTable.LayoutType = 0;
            aTable.RefreshLook();
            SetChanged();
        }

        private void SetLayoutType(TablesLayoutTable aTable, int aLayoutType)
        {
            aTable.PosTable.LayoutType = aLayoutType;
            aTable.RefreshLook();
            SetChanged();
        }

        /// <summary>
        /// Only saved tables can be printed, because the QR text is built from the stored table.
        /// The text gets the current club's id (0 without a club) and the chosen layout's id, is
        /// rendered as a PNG, and is printed under the title "description [layout]".
        /// </summary>
        private void PrintQr(TablesLayoutTable aTable, PosLayout aLayout)
        {
            if (aTable.PosTable.IsNew)
            {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
                return;
            }
            try
            {
                byte[] lPng;
                using (System.Drawing.Image lQr = ClubUtilities.GetQrImage(aTable.PosTable.GetQrText(_user.CurrentClub?.Id ?? 0, aLayout.Id)))
                using (MemoryStream lStream = new MemoryStream())
                {
                    lQr.Save(lStream, System.Drawing.Imaging.ImageFormat.Png);
                    lPng = lStream.ToArray();
                }
                PosTableQrPrint.Print(TablesLayoutTable.SafeDescription(aTable.PosTable) + " [" + (aLayout.Description ?? string.Empty).Trim() + "]", lPng);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: QR afdrukken: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Uses the same text as the QR code as the target of a shell start, which opens it with
        /// the system's default handler. New tables are refused until saved.
        /// </summary>
        private void OpenTableBooker(TablesLayoutTable aTable, PosLayout aLayout)
        {
            if (aTable.PosTable.IsNew)
            {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
                return;
            }
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(aTable.PosTable.GetQrText(_user.CurrentClub?.Id ?? 0, aLayout.Id)) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: TableBooker: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Right-click is ignored during a drag and outside tables. On a table it first selects it,
        /// so the side panel matches the menu.
        /// </summary>
        private void Surface_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_drag != DragMode.None) return;
            TablesLayoutTable lTable = FindParent<TablesLayoutTable>(e.OriginalSource as DependencyObject);
            if (lTable == null) return;
            Select(lTable);
            ShowTableMenu(lTable);
            e.Handled = true;
        }

        /// <summary>
        /// Builds the table's context menu at the mouse point: picture actions and layout choice,
        /// QR print and open per layout, copy, color, disabled toggle, description, delete and
        /// same-size mode. Enabled states follow the same rules as the side panel.
        /// </summary>
        private void ShowTableMenu(TablesLayoutTable aTable)
        {
            PosTable lPosTable = aTable.PosTable;
            ContextMenu lMenu = new ContextMenu
            {
                PlacementTarget = aTable,
                Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint
            };

            MenuItem lImageMenu = MenuEntry(T.Or("LBLPICTURE", "Afbeelding"), Glyph(SymbolKind.Image), null);
            lImageMenu.Items.Add(MenuEntry(T.Or("lblUploadPicture", "Afbeelding opladen"), Glyph(SymbolKind.Upload),
                () => UploadPicture(aTable)));
            MenuItem lAdjust = MenuEntry(T.Or("lblAdjustImage", "Afbeelding aanpassen"), Glyph(SymbolKind.Crop),
                () => AdjustPicture(aTable));
            lAdjust.IsEnabled = lPosTable.PictureBytes != null && lPosTable.LayoutType == 0;
            lImageMenu.Items.Add(lAdjust);
            MenuItem lRemove = MenuEntry(T.Or("BTNREMOVEPICTURE", "Afbeelding verwijderen"), Glyph(SymbolKind.ImageOff),
                () => RemovePicture(aTable));
            lRemove.IsEnabled = lPosTable.PictureBytes != null || lPosTable.LayoutType > 0;
            lImageMenu.Items.Add(lRemove);
            MenuItem lChoose = MenuEntry(T.Or("lblImages", "Afbeeldingen"), Glyph(SymbolKind.Images), null);
            // Layout choices mirror the inspector tiles, with the current type checked. Unlike the
            // tiles, choosing the current type again still counts as an edit.
            foreach (KeyValuePair<int, string> lEntry in TablesLayoutImages.MenuOrder)
            {
                int lLayoutType = lEntry.Key;
                MenuItem lImageItem = MenuEntry(lEntry.Value, new System.Windows.Controls.Image
                {
                    Source = TablesLayoutImages.Layout(lLayoutType),
                    Width = 18,
                    Height = 18,
                    Stretch = Stretch.Uniform
                }, () => SetLayoutType(aTable, lLayoutType));
                lImageItem.IsChecked = lPosTable.LayoutType == lLayoutType;
                lChoose.Items.Add(lImageItem);
            }
            lImageMenu.Items.Add(lChoose);
            lMenu.Items.Add(lImageMenu);

            MenuItem lQrMenu = MenuEntry("QR-Code", Glyph(SymbolKind.QrCode), null);
            // Layouts are read fresh here rather than through the Layouts() cache. Each layout
            // adds a print item and an open item with the same name; a read failure just leaves
            // the submenu empty and disabled.
            try
            {
                foreach (PosLayout lLayout in _user.PosLayouts)
                {
                    PosLayout layout = lLayout;
                    string lName = (layout.Description ?? string.Empty).Trim();
                    lQrMenu.Items.Add(MenuEntry(lName, Glyph(SymbolKind.Printer), () => PrintQr(aTable, layout)));
                    lQrMenu.Items.Add(MenuEntry(lName, Glyph(SymbolKind.ExternalLink), () => OpenTableBooker(aTable, layout)));
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tafelplan: layouts: " + ex.Message, "Pos");
            }
            lQrMenu.IsEnabled = lQrMenu.Items.Count > 0;
            lMenu.Items.Add(lQrMenu);

            lMenu.Items.Add(MenuEntry(T.Or("lblCopy", "Kopiëren"), Glyph(SymbolKind.CopyPlus), () => CopyTable(aTable)));
            lMenu.Items.Add(MenuEntry(T.Or("LBLBACKGROUNDCOLOR", "Achtergrondkleur"), Glyph(SymbolKind.Palette),
                () => PickColor(aTable)));
            // Checked means disabled, the inverse of PosTable.Active. The click toggles whatever
            // the state is.
            MenuItem lActive = new MenuItem
            {
                Header = T.Or("lblDisabled", "Uitgeschakeld"),
                IsCheckable = true,
                IsChecked = !lPosTable.Active
            };
            lActive.Click += (s, e) => ToggleActive(aTable);
            lMenu.Items.Add(lActive);
            lMenu.Items.Add(MenuEntry(T.Or("LBLDESCRIPTION", "Omschrijving"), Glyph(SymbolKind.Pencil),
                () => EditDescription(aTable)));
            lMenu.Items.Add(new Separator());
            MenuItem lDelete = MenuEntry(T.Or("BTNREMOVE", "Verwijderen"), DeleteGlyph(), () => RemoveTable(aTable));
            // Same rule as the inspector's delete button and RemoveTable: new tables, or saved
            // tables with Id above 1.
            lDelete.IsEnabled = lPosTable.IsNew || lPosTable.Id > 1;
            lMenu.Items.Add(lDelete);
            lMenu.Items.Add(new Separator());
            MenuItem lSameSize = new MenuItem
            {
                Header = "Samesize Mode",
                IsCheckable = true,
                IsChecked = _sameSizeMode,
                Icon = Glyph(SymbolKind.X)
            };
            // Toggling the mode also shows or hides the pill through UpdateButtons.
            lSameSize.Click += (s, e) =>
            {
                _sameSizeMode = !_sameSizeMode;
                UpdateButtons();
            };
            lMenu.Items.Add(lSameSize);
            lMenu.IsOpen = true;
        }

        /// <summary>
        /// Menu item with optional icon and action. Header items without an action get no handler,
        /// and handled clicks do not bubble on to enclosing menu items.
        /// </summary>
        private static MenuItem MenuEntry(string aHeader, UIElement aIcon, Action aClick)
        {
            MenuItem lItem = new MenuItem { Header = aHeader, Icon = aIcon };
            if (aClick != null)
            {
                lItem.Click += (s, e) =>
                {
                    e.Handled = true;
                    aClick();
                };
            }
            return lItem;
        }

        private static SymbolGlyph Glyph(SymbolKind aKind)
        {
            return new SymbolGlyph { Kind = aKind, Width = 16, Height = 16, VerticalAlignment = VerticalAlignment.Center };
        }

        /// <summary>
        /// A 9 × 9 cross drawn as a path with rounded ends, used as the delete icon.
        /// </summary>
        private static UIElement DeleteGlyph()
        {
            return new System.Windows.Shapes.Path
            {
                Data = Geometry.Parse("M0,0 L9,9 M9,0 L0,9"),
                Stroke = new SolidColorBrush(Color.FromRgb(216, 112, 112)),
                StrokeThickness = 1.8,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
        #endregion [ === TAFELS === ]

        #region [ === MUIS === ]

        /// <summary>
        /// Left press order: a table under the pointer starts a table action; otherwise a press in
        /// the room's bottom or right grab band starts a room resize with captured mouse; any other
        /// press clears the selection.
        /// </summary>
        private void Surface_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_room == null) return;
            Point lPoint = e.GetPosition(_tablesCanvas);
            TablesLayoutTable lTable = FindParent<TablesLayoutTable>(e.OriginalSource as DependencyObject);
            if (lTable != null)
            {
                TableMouseDown(lTable, e.GetPosition(lTable), lPoint);
                e.Handled = true;
                return;
            }
            DragMode lEdge = RoomEdgeAt(lPoint);
            if (lEdge != DragMode.None)
            {
                _drag = lEdge;
                _surface.CaptureMouse();
                e.Handled = true;
                return;
            }
            if (_selected != null) Select(null);
        }

        /// <summary>
        /// In same-size mode with a selection, a click on another table of different whole-pixel
        /// size gives it the selected table's width and height at its own position. It returns
        /// without selecting or dragging, and the selection stays. Otherwise it selects, records
        /// the grabbed edges and start values, and captures the mouse.
        /// </summary>
        private void TableMouseDown(TablesLayoutTable aTable, Point aLocal, Point aRoomPoint)
        {
            if (_sameSizeMode && _selected != null)
            {
                if (aTable != _selected && ((int)aTable.Width != (int)_selected.Width || (int)aTable.Height != (int)_selected.Height))
                {
                    Rect lBounds = aTable.Bounds;
                    aTable.SetBounds(new Rect(lBounds.X, lBounds.Y, _selected.Width, _selected.Height));
                    aTable.PosTable.Width = (int)_selected.Width;
                    aTable.PosTable.Height = (int)_selected.Height;
                    SetChanged();
                }
                return;
            }
            Select(aTable);
            _drag = DragMode.Table;
            _dragTable = aTable;
            _resizeEdge = HitTestEdge(aTable, aLocal);
            _startBounds = aTable.Bounds;
            _startMouse = aRoomPoint;
            _surface.Cursor = CursorFor(_resizeEdge);
            _surface.CaptureMouse();
        }

        /// <summary>
        /// Without a drag, only the cursor is updated: a resize cursor over table edges or over the
        /// room's bottom or right edge, none in same-size mode. During a drag it moves or resizes
        /// the table, or sets the room size straight from the mouse position.
        /// </summary>
        private void Surface_MouseMove(object sender, MouseEventArgs e)
        {
            if (_room == null) return;
            Point lPoint = e.GetPosition(_tablesCanvas);
            switch (_drag)
            {
                case DragMode.None:
                    if (_sameSizeMode)
                    {
                        _surface.Cursor = null;
                        break;
                    }
                    TablesLayoutTable lOver = FindParent<TablesLayoutTable>(e.OriginalSource as DependencyObject);
                    if (lOver != null)
                    {
                        _surface.Cursor = CursorFor(HitTestEdge(lOver, e.GetPosition(lOver)));
                    }
                    else
                    {
                        DragMode lEdge = RoomEdgeAt(lPoint);
                        _surface.Cursor = lEdge == DragMode.RoomWidth ? Cursors.SizeWE
                            : (lEdge == DragMode.RoomHeight ? Cursors.SizeNS : null);
                    }
                    break;
                case DragMode.Table:
                    DragTable(lPoint);
                    break;
                case DragMode.RoomHeight:
                    // The room's origin is the canvas origin, so the mouse Y is the new height; it
                    // is kept between 5 and 1000. Only the view changes here, and EndDrag writes
                    // the size to the room.
                    SetRoomSize((int)_roomView.Width, Clamp((int)Math.Round(lPoint.Y), MinSize, MaxSize));
                    break;
                case DragMode.RoomWidth:
                    SetRoomSize(Clamp((int)Math.Round(lPoint.X), MinSize, MaxSize), (int)_roomView.Height);
                    break;
            }
        }

        /// <summary>Sleept of vergroot; de muis telt alleen binnen de kamer.</summary>
        private void DragTable(Point aPoint)
        {
            if (_dragTable == null) return;
            double lX = Math.Max(0, Math.Min(_roomView.Width, aPoint.X));
            double lY = Math.Max(0, Math.Min(_roomView.Height, aPoint.Y));
            int lDX = (int)Math.Round(lX - _startMouse.X);
            int lDY = (int)Math.Round(lY - _startMouse.Y);

            int lLeft = (int)_startBounds.X;
            int lTop = (int)_startBounds.Y;
            int lWidth = (int)_startBounds.Width;
            int lHeight = (int)_startBounds.Height;

            if (_resizeEdge == ResizeEdge.None)
            {
                lLeft += lDX;
                lTop += lDY;
            }
            else
            {
                // Left and top resizes keep the opposite edge fixed. With start X 100, width 50
                // and delta +60, the width would be -10, so left moves back by 15 to 145 and the
                // width becomes 5, keeping the right edge at 150. The maximum is handled the same
                // way: X 100, width 990, delta -20 gives left 90, width 1000.
                if ((_resizeEdge & ResizeEdge.Left) != 0)
                {
                    lLeft = (int)_startBounds.X + lDX;
                    lWidth = (int)_startBounds.Width - lDX;
                    if (lWidth < MinSize)
                    {
                        lLeft -= MinSize - lWidth;
                        lWidth = MinSize;
                    }
                    if (lWidth > MaxSize)
                    {
                        lLeft += lWidth - MaxSize;
                        lWidth = MaxSize;
                    }
                }
                else if ((_resizeEdge & ResizeEdge.Right) != 0)
                {
                    // Right and bottom resizes only change the size, kept between 5 and 1000; the
                    // left or top stays put.
                    lWidth = Clamp((int)_startBounds.Width + lDX, MinSize, MaxSize);
                }
                if ((_resizeEdge & ResizeEdge.Top) != 0)
                {
                    lTop = (int)_startBounds.Y + lDY;
                    lHeight = (int)_startBounds.Height - lDY;
                    if (lHeight < MinSize)
                    {
                        lTop -= MinSize - lHeight;
                        lHeight = MinSize;
                    }
                    if (lHeight > MaxSize)
                    {
                        lTop += lHeight - MaxSize;
                        lHeight = MaxSize;
                    }
                }
                else if ((_resizeEdge & ResizeEdge.Bottom) != 0)
                {
                    lHeight = Clamp((int)_startBounds.Height + lDY, MinSize, MaxSize);
                }
            }

            // The element moves live, but PosTable is updated only at EndDrag. The guides
            // therefore compare against the other tables' stored positions.
            _dragTable.SetBounds(new Rect(lLeft, lTop, lWidth, lHeight));
            ShowGuides(_dragTable, lLeft, lTop);
            if (_dragTable == _selected)
            {
                ShowGeometry(_dragTable.Bounds);
            }
        }

        /// <summary>
        /// Gestippelde lijnen op de linker- en bovenkant van andere tafels die binnen de 5 px
        /// van de gesleepte tafel liggen.
        /// </summary>
        private void ShowGuides(TablesLayoutTable aTable, int aLeft, int aTop)
        {
            _guides.Children.Clear();
            Brush line = TryFindResource("CardPrimary") as Brush ?? Brushes.DodgerBlue;
            DoubleCollection dash = new DoubleCollection { 4, 3 };
            HashSet<int> vertical = new HashSet<int>();
            HashSet<int> horizontal = new HashSet<int>();
            foreach (TablesLayoutTable lOther in _tables)
            {
                if (lOther == aTable)
                {
                    continue;
                }
                if (Math.Abs(lOther.PosTable.X - aLeft) < MinSize)
                {
                    vertical.Add(lOther.PosTable.X);
                }
                if (Math.Abs(lOther.PosTable.Y - aTop) < MinSize)
                {
                    horizontal.Add(lOther.PosTable.Y);
                }
            }
            // +0.5 zet de lijn in het midden van één beeldpunt: scherp en zonder wazige twee pixels.
            foreach (int lX in vertical)
            {
                _guides.Children.Add(new Line
                {
                    X1 = lX + 0.5,
                    X2 = lX + 0.5,
                    Y1 = 0,
                    Y2 = _roomView.Height,
                    Stroke = line,
                    StrokeThickness = 1,
                    StrokeDashArray = dash,
                    SnapsToDevicePixels = true
                });
            }
            foreach (int lY in horizontal)
            {
                _guides.Children.Add(new Line
                {
                    X1 = 0,
                    X2 = _roomView.Width,
                    Y1 = lY + 0.5,
                    Y2 = lY + 0.5,
                    Stroke = line,
                    StrokeThickness = 1,
                    StrokeDashArray = dash,
                    SnapsToDevicePixels = true
                });
            }
        }

        /// <summary>
        /// Ends any drag. For a table it snaps and commits the bounds; for the room edge it commits
        /// the size. _drag is cleared before capture is released, so the LostMouseCapture handler
        /// that the release raises sees no drag.
        /// </summary>
        private void EndDrag()
        {
            DragMode lDrag = _drag;
            _drag = DragMode.None;
            if (_surface.IsMouseCaptured)
            {
                _surface.ReleaseMouseCapture();
            }
            _surface.Cursor = null;
            _guides.Children.Clear();
            if (lDrag == DragMode.Table && _dragTable != null)
            {
                TablesLayoutTable lElement = _dragTable;
                _dragTable = null;
                // Het kleven aan een andere tafel gebeurt pas bij het loslaten, niet tijdens het slepen.
                int lX = (int)lElement.Bounds.X;
                int lY = (int)lElement.Bounds.Y;
                int lWidth = (int)lElement.Bounds.Width;
                int lHeight = (int)lElement.Bounds.Height;
                bool lMoved = lElement.Bounds != _startBounds;
                foreach (TablesLayoutTable lOther in _tables)
                {
                    if (lOther == lElement)
                    {
                        continue;
                    }
                    if (lMoved && Math.Abs(lOther.PosTable.X - lX) < MinSize) lX = lOther.PosTable.X;
                    if (lMoved && Math.Abs(lOther.PosTable.Y - lY) < MinSize) lY = lOther.PosTable.Y;
                    if (lMoved && Math.Abs(lOther.PosTable.Width - lWidth) < MinSize) lWidth = lOther.PosTable.Width;
                    if (lMoved && Math.Abs(lOther.PosTable.Height - lHeight) < MinSize) lHeight = lOther.PosTable.Height;
                }
                lElement.SetBounds(new Rect(lX, lY, lWidth, lHeight));
                // The PosTable is written and marked changed only when the final bounds differ
                // from the stored ones. Otherwise the geometry text is reset for the selected
                // table.
                if (lElement.PosTable.X != lX || lElement.PosTable.Y != lY
                    || lElement.PosTable.Width != lWidth || lElement.PosTable.Height != lHeight)
                {
                    lElement.PosTable.X = lX;
                    lElement.PosTable.Y = lY;
                    lElement.PosTable.Width = lWidth;
                    lElement.PosTable.Height = lHeight;
                    SetChanged();
                }
                else if (lElement == _selected)
                {
                    ShowGeometry(lElement.Bounds);
                }
            }
            else if (lDrag == DragMode.RoomHeight || lDrag == DragMode.RoomWidth)
            {
                // A room resize commits the view size to the room only when it differs from the
                // stored size.
                if (_room != null)
                {
                    int lWidth = (int)_roomView.Width;
                    int lHeight = (int)_roomView.Height;
                    if (_room.Width != lWidth || _room.Height != lHeight)
                    {
                        _room.Width = lWidth;
                        _room.Height = lHeight;
                        SetChanged();
                    }
                }
            }
            _dragTable = null;
        }

        /// <summary>
        /// Returns which room edge a point is on. Points left of or above the room, or more than 8
        /// px past its right or bottom, give None. The bottom band is tested first, so the
        /// bottom-right corner resizes the height.
        /// </summary>
        private DragMode RoomEdgeAt(Point aPoint)
        {
            if (_room == null || _roomView.Visibility != Visibility.Visible) return DragMode.None;
            double lWidth = _roomView.Width;
            double lHeight = _roomView.Height;
            if (aPoint.X < 0 || aPoint.Y < 0 || aPoint.X > lWidth + EdgeGrab || aPoint.Y > lHeight + EdgeGrab)
            {
                return DragMode.None;
            }
            if (Math.Abs(aPoint.Y - lHeight) < EdgeGrab) return DragMode.RoomHeight;
            if (Math.Abs(aPoint.X - lWidth) < EdgeGrab) return DragMode.RoomWidth;
            return DragMode.None;
        }

        /// <summary>
        /// Returns the edges of the table within 8 px of a point in the table's own coordinates.
        /// Left wins over right and top over bottom; on a 100 px wide table, x = 95 gives Right and
        /// x = 3 gives Left.
        /// </summary>
        private static ResizeEdge HitTestEdge(FrameworkElement aTable, Point aLocal)
        {
            ResizeEdge lEdge = ResizeEdge.None;
            double lWidth = aTable.Width;
            double lHeight = aTable.Height;
            if (aLocal.X >= -EdgeGrab && aLocal.X <= +EdgeGrab) lEdge |= ResizeEdge.Left;
            else if (aLocal.X >= lWidth - EdgeGrab && aLocal.X <= lWidth + EdgeGrab) lEdge |= ResizeEdge.Right;
            if (aLocal.Y >= -EdgeGrab && aLocal.Y <= +EdgeGrab) lEdge |= ResizeEdge.Top;
            else if (aLocal.Y >= lHeight - EdgeGrab && aLocal.Y <= lHeight + EdgeGrab) lEdge |= ResizeEdge.Bottom;
            return lEdge;
        }

        /// <summary>
        /// Maps the grabbed edges to a cursor: sides give horizontal or vertical arrows and corners
        /// give diagonals. No edge falls to the default and shows the move cursor.
        /// </summary>
        private static Cursor CursorFor(ResizeEdge aEdge)
        {
            switch (aEdge)
            {
                case ResizeEdge.Left:
                case ResizeEdge.Right:
                    return Cursors.SizeWE;
                case ResizeEdge.Top:
                case ResizeEdge.Bottom:
                    return Cursors.SizeNS;
                case ResizeEdge.Left | ResizeEdge.Top:
                case ResizeEdge.Right | ResizeEdge.Bottom:
                    return Cursors.SizeNWSE;
                case ResizeEdge.Right | ResizeEdge.Top:
                case ResizeEdge.Left | ResizeEdge.Bottom:
                    return Cursors.SizeNESW;
                default:
                    return Cursors.SizeAll;
            }
        }

        private static int Clamp(int aValue, int aMin, int aMax)
        {
            return Math.Max(aMin, Math.Min(aMax, aValue));
        }

        /// <summary>
        /// Walks up from the hit element to the first ancestor of the given type, or returns null.
        /// Visuals follow the visual tree and other elements, such as text content elements, follow
        /// the logical tree, so clicks on text inside a table still find the table.
        /// </summary>
        private static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
        {
            for (DependencyObject lItem = aChild; lItem != null;
                lItem = lItem is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(lItem) : LogicalTreeHelper.GetParent(lItem))
            {
                if (lItem is TParent lParent)
                {
                    return lParent;
                }
            }
            return null;
        }
        #endregion [ === MUIS === ]
    }
}
