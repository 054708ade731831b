/*
 * Drives the open screen: it loads the rooms of the floor plan and the open tabs, either from the
 * connected user's data or, in preview, from built-in sample data. Only the selected room's
 * elements are copied into Tables, and a filtered subset of the tabs goes into VisibleTabs. In
 * edit mode, changes are kept on the view-model objects (the Moved and Changed flags and the
 * _removed list) until the second ToggleEdit click calls SaveFloor. SaveFloor writes them to the
 * business objects and leaves anything that failed still marked. Reload paths compare a floor
 * change key with _floorKey and do nothing while editing, so unsaved drawing work is never
 * replaced.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Club_Desk
{
    /// <summary>
    /// Het 'open'-scherm: plattegrond en open tabs.
    /// </summary>
    public class OpenViewModel : ObservableObject
    {
        /// <summary>
        /// Null when the application is not an App or has no connected user; in both cases the view
        /// model runs on sample data.
        /// </summary>
        private readonly ConnectedUser _cu;
        /// <summary>
        /// Fixed in the constructor; it decides between sample data and the loaders in the
        /// constructor, AddElement and CancelEdit, and it blocks both reload paths.
        /// </summary>
        private readonly bool _preview;

        /// <summary>
        /// Holds the same objects as SelectedRoom.Tables; SelectRoom refills it, while AddElement
        /// and RemoveSelected update both lists together so they stay in step.
        /// </summary>
        public ObservableCollection<TableVm> Tables { get; } = new ObservableCollection<TableVm>();
        /// <summary>
        /// Rebuilt from _allTabs by ApplyFilter whenever the filter or the tab list changes.
        /// </summary>
        public ObservableCollection<TabVm> VisibleTabs { get; } = new ObservableCollection<TabVm>();
        /// <summary>
        /// De zalen van deze vestiging, elk met de tafels van haar plattegrond.
        /// </summary>
        public ObservableCollection<FloorRoomVm> Rooms { get; } = new ObservableCollection<FloorRoomVm>();

        // ── Grootte van de huidige zaal ───────────────────────────────────

        private double _roomWidth = 880;
        /// <summary>
        /// Mirrors the selected room's width; SelectRoom and SetRoomSize set it, and AddElement
        /// keeps new elements inside it.
        /// </summary>
        public double RoomWidth
        {
            get => _roomWidth;
            private set => Set(ref _roomWidth, value);
        }

        private double _roomHeight = 480;
        public double RoomHeight
        {
            get => _roomHeight;
            private set => Set(ref _roomHeight, value);
        }

        // ── Keuzes per type ───────────────────────────────────────────────

        /// <summary>Type-kaarten voor de tafels.</summary>
        public List<FloorLayoutOption> TableOptions { get; } = FloorLayoutImages.Options()
            .Where(o => !o.IsDecoration).ToList();

        /// <summary>Type-kaarten voor muren, balken, planten en deuren.</summary>
        public List<FloorLayoutOption> DecorOptions { get; } = FloorLayoutImages.Options()
            .Where(o => o.IsDecoration).ToList();

        /// <summary>Kleurkeuzes: 0 = niet ingekleurd (standaardkleur), dan het palet.</summary>
        public List<int> ColorOptions { get; } = new List<int> { 0 }
            .Concat(AppPalette.Hex.Select(AppPalette.ToArgb)).ToList();

        /// <summary>
        /// Size of the drawing surface, computed by UpdateFloorSize; it can be larger than the room
        /// when elements extend past the room's edge.
        /// </summary>
        private double _floorWidth = 880;
        public double FloorWidth
        {
            get => _floorWidth;
            private set => Set(ref _floorWidth, value);
        }

        private double _floorHeight = 480;
        public double FloorHeight
        {
            get => _floorHeight;
            private set => Set(ref _floorHeight, value);
        }

        /// <summary>
        /// Het werkvlak is minstens de grootte van de zaal en omvat alle elementen.
        /// </summary>
        private void UpdateFloorSize()
        {
            // Example: a room of 880 x 480 with one table at X 840 and W 80 gives FloorWidth =
            // max(880, 920) = 920. The Count check is needed because Max throws on an empty
            // sequence; an empty room or no selection falls back to the room size.
            var R = SelectedRoom;
            FloorWidth = R == null || R.Tables.Count == 0
                ? RoomWidth
                : Math.Max(RoomWidth, R.Tables.Max(t => t.X + t.W));
            FloorHeight = R == null || R.Tables.Count == 0
                ? RoomHeight
                : Math.Max(RoomHeight, R.Tables.Max(t => t.Y + t.H));
        }

        public ICommand ShowTablesCommand { get; }
        public ICommand ShowTabsCommand { get; }
        public ICommand FilterCommand { get; }
        public ICommand AddCommand { get; }
        public ICommand SettleCommand { get; }
        public ICommand NewTabCommand { get; }
        public ICommand ToggleEditCommand { get; }
        /// <summary>De gebruiker kiest een zaal; haar plattegrond wordt getoond.</summary>
        public ICommand SelectRoomCommand { get; }

        private List<TabVm> _allTabs = new List<TabVm>();

        public OpenViewModel()
        {
            // The as-cast yields null for any other Application type, which leaves _cu null and
            // forces preview mode.
            var app = System.Windows.Application.Current as App;
            _cu = app?.ConnectedUser;
            _preview = App.UiPreview || _cu == null;

            // Rooms are filled before SelectRoom runs, because SelectRoom and its counts read
            // Rooms and Tables.
            foreach (var room in _preview ? SampleRooms() : PosFloorLoader.LoadRooms(_cu))
                Rooms.Add(room);
            _allTabs = _preview ? SampleData.Tabs() : PosTabsLoader.LoadOpenTabs(_cu);

            // The commands are created after the data is loaded; FilterCommand, AddCommand,
            // SettleCommand and SelectRoomCommand take their parameter through an as-cast, so a
            // wrong type arrives as null.
            ShowTablesCommand = new RelayCommand(() => FloorTab = "tables", null);
            ShowTabsCommand = new RelayCommand(() => FloorTab = "tabs", null);
            FilterCommand = new RelayCommand(o => SetFilter(o as string), null);
            AddCommand = new RelayCommand(o => EditTabRequested?.Invoke(o as TabVm), null);
            SettleCommand = new RelayCommand(o => SettleTab(o as TabVm), null);
            NewTabCommand = new RelayCommand(() => { }, null);
            ToggleEditCommand = new RelayCommand(ToggleEdit, null);
            SelectRoomCommand = new RelayCommand(o => SelectRoom(o as FloorRoomVm), null);

            // With no rooms, FirstOrDefault gives null and SelectRoom returns at once, so Tables
            // stays empty and the 880 x 480 defaults remain; ApplyFilter then fills VisibleTabs
            // using the initial "all" filter.
            SelectRoom(Rooms.FirstOrDefault());
            ApplyFilter();

            // These command-line switches only take effect in UI preview, to open the screen
            // directly on the tabs list or in edit mode.
            if (App.UiPreview && Environment.GetCommandLineArgs().Contains("--tabs"))
                FloorTab = "tabs";
            if (App.UiPreview && Environment.GetCommandLineArgs().Contains("--edit"))
                EditMode = true;
        }

        // ── Tabblad: tafels of tabs ───────────────────────────────────────

        private string _floorTab = "tables";
        public string FloorTab
        {
            get => _floorTab;
            // IsTables and IsTabs have no setter and read _floorTab, so they are raised here
            // whenever Set reports a change.
            set { if (Set(ref _floorTab, value)) { OnPropertyChanged(nameof(IsTables)); OnPropertyChanged(nameof(IsTabs)); } }
        }

        /// <summary>
        /// Any value other than "tables" or "tabs" makes both flags false.
        /// </summary>
        public bool IsTables => _floorTab == "tables";
        public bool IsTabs => _floorTab == "tabs";

        // ── Bewerken van de plattegrond ───────────────────────────────────

        private readonly List<TableVm> _removed = new List<TableVm>();

        /// <summary>
        /// Besides switching the edit UI, being true makes Reload and ReloadIfChangedElsewhere
        /// return without doing anything.
        /// </summary>
        private bool _editMode;
        public bool EditMode
        {
            get => _editMode;
            set { if (Set(ref _editMode, value)) { OnPropertyChanged(nameof(EditLabel)); OnPropertyChanged(nameof(EditGlyph)); } }
        }

        public string EditLabel => T.Get(_editMode ? "BTNSAVE" : "lblEditFloorPlan");
        public string EditGlyph => _editMode ? "\uE668" : "\uF097";   // disk / potlood

        /// <summary>Eerste klik: bewerken; tweede klik: bewaren, en pas afsluiten als alles bewaard is.</summary>
        private void ToggleEdit()
        {
            // The first click only enters edit mode; nothing is saved.
            if (!_editMode)
            {
                EditMode = true;
                return;
            }

            // SaveFloor returns null only when every delete, room update and table update
            // succeeded.
            string error = SaveFloor();
            if (error != null)
            {
                // Niet bewaard: we blijven in bewerkingsmodus, de wijzigingen
                // blijven staan, de gebruiker kan opnieuw proberen.
                FloorSaveFailed?.Invoke(T.Get("msgFloorSaveFailed", error, "", ""));
                return;
            }

            // The selection is cleared before edit mode ends, and the counts are raised again
            // because saving may have changed which tables are enabled and therefore FreeCount.
            SelectTable(null);
            EditMode = false;
            RefreshCounts();
        }

        /// <summary>
        /// Melding als het bewaren van de plattegrond mislukte.
        /// </summary>
        public event Action<string> FloorSaveFailed;

        /// <summary>
        /// Bewaart alle wijzigingen (zaal, tafel, plaatsen, kleur, naam, plaats,
        /// type, afbeelding) en keert terug met 'null' als alles gelukt is;
        /// anders met de foutboodschap. Wat niet lukt, blijft aangeduid — de
        /// gebruiker ziet wat nog te doen is in plaats van dat alles geruisloos
        /// verdwijnt.
        /// </summary>
        private string SaveFloor()
        {
            // Only the first failure message is returned; later ones are only logged.
            string firstError = null;
            DebugLog.Method($"verwijderd {_removed.Count}");

            // Verwijderde tafels.
            var stillRemoved = new List<TableVm>();
            // Deletes run first. Elements that are new or have no business object never reached
            // the database and are skipped. Failed deletes go to stillRemoved, so HasFloorChanges
            // stays true and the next save tries them again.
            foreach (var tVm in _removed)
            {
                if (tVm.Table == null || tVm.IsNew) continue;
                try
                {
                    tVm.Table.Delete();
                    // Uit de momentopname van de vestiging: zo herleest de
                    // cache niet een tafel die in de database niet meer bestaat.
                    CachedRoom(tVm.Table.RoomId)?.Tables?.RemoveAll(x => x.Id == tVm.Table.Id);
                }
                catch (Exception ex)
                {
                    // De tafel is nog niet weg; de volgende keer opnieuw.
                    DebugLog.Warn($"tafel {tVm.Table.Id} niet verwijderd: {ex.Message}", "Floor");
                    firstError = firstError ?? ex.Message;
                    stillRemoved.Add(tVm);
                }
            }
            // _removed is rebuilt from the failures only; entries that were deleted or skipped are
            // dropped.
            _removed.Clear();
            _removed.AddRange(stillRemoved);

            // Second pass: only rooms flagged Changed that have a business object are written.
            // Sizes are rounded to whole units, for example 879.6 becomes 880.
            foreach (var roomVm in Rooms)
            {
                if (!roomVm.Changed || roomVm.Room == null) continue;
                try
                {
                    roomVm.Room.Width = (int)Math.Round(roomVm.Width);
                    roomVm.Room.Height = (int)Math.Round(roomVm.Height);
                    if (roomVm.BackgroundChanged)
                    {
                        if (!roomVm.HasBackground)
                        {
                            roomVm.Room.BackgroundImage = null;
                        }
                        else
                        {
                            // The stored bytes are decoded and passed to ClubUtilities.ResizeImage
                            // with a square bound of PosRoom.ImageMaxSize before being assigned to
                            // the room.
                            using (var ms = new System.IO.MemoryStream(roomVm.BackgroundBytes))
                            using (var raw = System.Drawing.Image.FromStream(ms))
                            using (var small = ClubUtilities.ResizeImage(raw,
                                new System.Drawing.Size(PosRoom.ImageMaxSize, PosRoom.ImageMaxSize)))
                                roomVm.Room.BackgroundImage = small;
                        }
                        // The flags are cleared only after the conversion and Update succeed. On
                        // an exception, Changed and BackgroundChanged stay set, so the room is
                        // written again on the next save.
                        roomVm.BackgroundChanged = false;
                    }
                    roomVm.Room.Update();
                    roomVm.Changed = false;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn($"zaal {roomVm.Id} niet bewaard: {ex.Message}", "Floor");
                    firstError = firstError ?? ex.Message;
                }
            }

            // Third pass: Moved is the per-element dirty flag. RenameSelected sets it for a name
            // change as well, so every stored field is copied, not just the position.
            foreach (var roomVm in Rooms)
                foreach (var tVm in roomVm.Tables)
                {
                    if (!tVm.Moved || tVm.Table == null) continue;
                    try
                    {
                        tVm.Table.X = (int)Math.Round(tVm.X);
                        tVm.Table.Y = (int)Math.Round(tVm.Y);
                        tVm.Table.Width = (int)Math.Round(tVm.W);
                        tVm.Table.Height = (int)Math.Round(tVm.H);
                        tVm.Table.LayoutType = tVm.LayoutType;
                        // RenameSelected stores an empty name as null, and it is written back here
                        // as an empty description.
                        tVm.Table.Description = tVm.CustomLabel ?? string.Empty;
                        tVm.Table.Active = tVm.IsEnabled;
                        tVm.Table.Color = tVm.ColorArgb;
                        tVm.Table.Rotation = tVm.Rotation;
                        tVm.Table.Seats = tVm.Seats;
                        if (tVm.PictureChanged)
                        {
                            if (!tVm.HasPicture)
                            {
                                tVm.Table.Picture = null;
                            }
                            else
                            {
                                using (var ms = new System.IO.MemoryStream(tVm.PictureBytes))
                                using (var pic = System.Drawing.Image.FromStream(ms))
                                    tVm.Table.Picture = pic;
                            }
                            tVm.PictureChanged = false;
                        }
                        // IsNew is read before Update. After a successful insert the element takes
                        // the table's Id, refreshes its label and is added to the cached room so
                        // the snapshot holds it. If Update throws, IsNew and Moved stay set and
                        // the insert is retried on the next save.
                        bool wasNew = tVm.IsNew;
                        tVm.Table.Update();
                        if (wasNew)
                        {
                            tVm.IsNew = false;
                            tVm.N = tVm.Table.Id;
                            tVm.RefreshLabel();
                            CachedRoom(roomVm.Id)?.Tables?.Add(tVm.Table);
                        }
                        tVm.Moved = false;
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Warn($"tafel {tVm.Table.Id} niet bewaard: {ex.Message}", "Floor");
                        firstError = firstError ?? ex.Message;
                    }
                }
            return firstError;
        }

        /// <summary>Zijn er wijzigingen aan de plattegrond die nog bewaard moeten worden?</summary>
        public bool HasFloorChanges => _removed.Count > 0
            || Rooms.Any(r => r.Changed || r.Tables.Any(t => t.Moved));

        /// <summary>
        /// Verwerpt de wijzigingen: de zalen worden opnieuw geladen en de gekozen
        /// zaal wordt opnieuw gekozen (indien ze nog bestaat).
        /// </summary>
        public void CancelEdit()
        {
            // Changes are discarded by reloading everything rather than undoing them one by one.
            // The room id is read before Rooms.Clear, because the selection still points to an
            // object that is about to be thrown away.
            DebugLog.Method("verwijderd " + _removed.Count);
            SelectTable(null);
            _removed.Clear();
            int roomId = SelectedRoom?.Id ?? 0;
            EditMode = false;
            Rooms.Clear();
            foreach (var room in _preview ? SampleRooms() : PosFloorLoader.LoadRooms(_cu))
            {
                // Flags are cleared on the freshly built objects so the reloaded plan starts with
                // no pending changes.
                foreach (var tVm in room.Tables) tVm.Moved = false;
                room.Changed = false;
                Rooms.Add(room);
            }
            // Returns to the same room by id, or to the first room if it no longer exists; roomId
            // 0 stands for no previous selection.
            SelectRoom(Rooms.FirstOrDefault(r => r.Id == roomId) ?? Rooms.FirstOrDefault());
        }

        /// <summary>De zaal uit de momentopname, want daar hangen de tafels aan.</summary>
        private PosRoom CachedRoom(int roomId)
        {
            // Any exception or missing room yields null; callers use ?., so the snapshot update is
            // skipped quietly.
            try { return _cu?.PosRooms?.FirstOrDefault(r => r != null && r.Id == roomId); }
            catch { return null; }
        }

        // ── Selectie (element) ────────────────────────────────────────────

        private TableVm _selectedTable;
        public TableVm SelectedTable
        {
            get => _selectedTable;
            private set { if (Set(ref _selectedTable, value)) OnPropertyChanged(nameof(HasSelection)); }
        }
        public bool HasSelection => _selectedTable != null;

        /// <summary>Selecteer een element (of niets); markeert het actuele type.</summary>
        public void SelectTable(TableVm t)
        {
            // The previous element is unmarked first so at most one element shows as selected.
            if (_selectedTable != null) _selectedTable.IsSelected = false;
            SelectedTable = t;
            if (t != null) t.IsSelected = true;
            MarkCurrentType();
        }

        private void MarkCurrentType()
        {
            // -1 stands for no selection, so no type card is marked current then.
            int cur = _selectedTable?.LayoutType ?? -1;
            foreach (var o in TableOptions) o.IsCurrent = (o.LayoutType == cur);
            foreach (var o in DecorOptions) o.IsCurrent = (o.LayoutType == cur);
        }

        // ── Toevoegen ─────────────────────────────────────────────────────

        private int _added;

        /// <summary>Voegt een tafel of een decoratie toe aan de huidige zaal.</summary>
        public void AddElement(bool aDecoration) => AddElement(aDecoration ? 11 : 3, null);

        private void AddElement(int aLayoutType, TableVm aCopyOf)
        {
            var room = SelectedRoom;
            if (room == null) return;
            DebugLog.Method($"type {aLayoutType} · zaal {room.Id}");

            double w, h;
            if (aCopyOf != null)
            {
                w = aCopyOf.W;
                h = aCopyOf.H;
            }
            else
            {
                DefaultSize(aLayoutType, out w, out h);
            }

            double x, y;
            if (aCopyOf != null)
            {
                // Een kopie komt net naast het origineel.
                x = aCopyOf.X + 20;
                y = aCopyOf.Y + 20;
            }
            else
            {
                // Midden in de zaal, telkens een beetje verschoven.
                x = Math.Round((RoomWidth - w) / 2 / 20) * 20 + _added % 5 * 20;
                y = Math.Round((RoomHeight - h) / 2 / 20) * 20 + _added % 5 * 20;
                _added++;
            }
            // Keeps the element inside the room; an element wider than the room gets a negative
            // upper bound and is pinned at 0.
            x = Math.Max(0, Math.Min(x, RoomWidth - w));
            y = Math.Max(0, Math.Min(y, RoomHeight - h));

            TableVm tVm;
            // Preview builds a bare view model. Otherwise a new PosTable is created for the
            // selected room, with size and position cast to int (which truncates), and wrapped by
            // BuildNew.
            if (_preview || _cu == null)
            {
                tVm = new TableVm
                {
                    N = 90 + _added, Status = "free", W = w, H = h, LayoutType = aLayoutType,
                    CustomLabel = aCopyOf?.CustomLabel, IsNew = true
                };
                tVm.X = x;
                tVm.Y = y;
            }
            else
            {
                tVm = PosFloorLoader.BuildNew(new PosTable(_cu, aCopyOf?.CustomLabel ?? string.Empty, room.Id,
                    (int)w, (int)h, (int)x, (int)y, true, 0, null) { LayoutType = aLayoutType });
            }

            // A copy also takes over colour, rotation, seats and, only when it has one, the
            // picture.
            if (aCopyOf != null)
            {
                tVm.ColorArgb = aCopyOf.ColorArgb;
                tVm.Rotation = aCopyOf.Rotation;
                tVm.Seats = aCopyOf.Seats;
                if (aCopyOf.HasPicture) tVm.PictureBytes = aCopyOf.PictureBytes;
            }

            // The element is added to both lists so the canvas shows it at once, then it is
            // selected so it can be edited straight away.
            room.Tables.Add(tVm);
            Tables.Add(tVm);
            SelectTable(tVm);
        }

        /// <summary>Standaardmaten per type, afgerond op het raster van 20.</summary>
        private static void DefaultSize(int aLayoutType, out double w, out double h)
        {
            // An unknown layout type keeps 80 x 80. A table is scaled so its longer box side
            // becomes 120, while a decoration keeps its box size. Both sides are rounded to 20
            // with a minimum of 20; for example, a table box of 60 x 30 uses scale 2 and becomes
            // 120 x 60.
            var layout = PosTableLayout.Get(aLayoutType);
            w = h = 80;
            if (layout == null) return;
            double scale = PosTableLayout.IsDecorationType(aLayoutType)
                ? 1f
                : 120f / Math.Max(layout.BoxWidth, layout.BoxHeight);
            w = Math.Max(20, Math.Round(layout.BoxWidth * scale / 20) * 20);
            h = Math.Max(20, Math.Round(layout.BoxHeight * scale / 20) * 20);
        }

        /// <summary>
        /// The copy uses the same layout type and sits 20 to the right of and 20 below the
        /// original.
        /// </summary>
        public void CopySelected()
        {
            if (_selectedTable == null) return;
            AddElement(_selectedTable.LayoutType, _selectedTable);
        }

        /// <summary>Verwijdert het gekozen element, tenzij er nog een bestelling op staat.</summary>
        public bool RemoveSelected(out string aRefusal)
        {
            aRefusal = null;
            var t = _selectedTable;
            if (t == null) return false;
            // An occupied element is never removed; the message is handed back for the caller to
            // show.
            if (t.Occ)
            {
                aRefusal = T.Get("msgFloorItemHasOrder");
                return false;
            }
            SelectTable(null);
            SelectedRoom?.Tables.Remove(t);
            Tables.Remove(t);
            // A new element only disappears from the lists; an existing one is queued so SaveFloor
            // deletes it from the database.
            if (!t.IsNew) _removed.Add(t);
            return true;
        }

        /// <summary>
        /// Wijzigt het type van het gekozen element. Een bezette tafel wordt geen
        /// decoratie; bij een wissel tussen tafel en decoratie (of voor een
        /// decoratie) krijgt het element de standaardmaten.
        /// </summary>
        public bool SetSelectedType(int aLayoutType, out string aRefusal)
        {
            aRefusal = null;
            var t = _selectedTable;
            if (t == null || t.LayoutType == aLayoutType) return false;
            if (t.Occ && PosTableLayout.IsDecorationType(aLayoutType))
            {
                aRefusal = T.Get("msgFloorItemHasOrder");
                return false;
            }
            // Switching between table and decoration, or choosing any decoration type, resets the
            // size to the defaults; a change from one table type to another keeps the current
            // size.
            bool kindChanged = PosTableLayout.IsDecorationType(aLayoutType) != t.IsDecoration;
            t.LayoutType = aLayoutType;
            if (kindChanged || t.IsDecoration)
            {
                DefaultSize(aLayoutType, out double w, out double h);
                t.W = w;
                t.H = h;
                // Raised so bindings on the selection re-read the new width and height.
                OnPropertyChanged(nameof(SelectedTable));
            }
            MarkCurrentType();
            return true;
        }

        public void RotateSelected(int aDegrees)
        {
            if (_selectedTable == null) return;
            _selectedTable.Rotation += aDegrees;
        }

        /// <summary>Meer of minder plaatsen; onder 1 valt het terug op de standaard (0), hoogstens 99.</summary>
        public void ChangeSelectedSeats(int aDelta)
        {
            var t = _selectedTable;
            if (t == null || !t.IsTable) return;
            // Seats 0 means use the type's default SeatCount. Example: Seats 0 with SeatCount 4
            // and a delta of -1 gives 3; Seats 1 with a delta of -1 gives 0, which returns to the
            // default; the upper limit is 99.
            int seats = (t.Seats > 0 ? t.Seats : t.SeatCount) + aDelta;
            t.Seats = seats < 1 ? 0 : Math.Min(99, seats);
        }

        public void SetSelectedColor(int aArgb)
        {
            if (_selectedTable == null || !_selectedTable.IsTable) return;
            _selectedTable.ColorArgb = aArgb;
        }

        /// <summary>Een eigen afbeelding vervangt het type-tekeningetje.</summary>
        public void SetSelectedPicture(byte[] aBytes)
        {
            var t = _selectedTable;
            if (t == null || !t.IsTable) return;
            // A picture sets the layout to LayoutShapeNone, so no type card stays marked; clearing
            // the picture with null leaves the layout type as it is.
            if (aBytes != null) t.LayoutType = PosTableLayout.LayoutShapeNone;
            t.PictureBytes = aBytes;
            MarkCurrentType();
        }

        /// <summary>
        /// Drukt de QR-code van de gekozen tafel af; keert terug met 'null' als het
        /// gelukt is, anders met de boodschap voor de gebruiker.
        /// </summary>
        public string PrintSelectedQr()
        {
            var t = _selectedTable;
            if (t == null || !t.IsTable) return null;
            // An unsaved element has no database id yet, so no QR text can be built for it.
            if (t.IsNew || t.Table == null) return T.Get("msgSaveFloorFirst");

            // Falls back to point id 1 when client settings are unavailable; lookup failures are
            // swallowed and end in the no-layout message.
            int posPointId = (System.Windows.Application.Current as App)?.ClientSettings?.PosPointId ?? 1;
            PosLayout layout = null;
            try { layout = _cu?.PosPoints?.FindById(posPointId)?.Layout; }
            catch { }
            if (layout == null) return T.Get("msgNoBarLayout");

            try
            {
                byte[] png;
                // The QR text is built from the current club id (0 without a club) and the layout
                // id, rendered, stored as PNG bytes, and printed under the element's label
                // followed by the trimmed layout description in brackets.
                using (var qr = ClubUtilities.GetQrImage(t.Table.GetQrText(_cu.CurrentClub?.Id ?? 0, layout.Id)))
                using (var ms = new System.IO.MemoryStream())
                {
                    qr.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    png = ms.ToArray();
                }
                PosTableQrPrint.Print(t.Label + " [" + (layout.Description ?? string.Empty).Trim() + "]", png);
                return null;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("QR afdrukken: " + ex.Message, "Floor");
                // The exception text is returned as the user message, while the log keeps the
                // context.
                return ex.Message;
            }
        }

        /// <summary>
        /// Nieuwe afmetingen van de zaal, op het raster van 20, tussen 200 en 4000,
        /// en nooit kleiner dan nodig voor de elementen.
        /// </summary>
        public void SetRoomSize(double aWidth, double aHeight)
        {
            var room = SelectedRoom;
            if (room == null) return;
            // The minimum is the furthest right and bottom edge of any element, or 200 for an
            // empty room.
            double minW = room.Tables.Count == 0 ? 200 : room.Tables.Max(t => t.X + t.W);
            double minH = room.Tables.Count == 0 ? 200 : room.Tables.Max(t => t.Y + t.H);
            // Example: a requested width of 913 rounds to 46 steps of 20, giving 920, and is
            // capped at 4000. If the elements reach 950 and 700 is requested, the result is 950;
            // the element minimum can exceed the 4000 cap.
            room.Width = Math.Max(Math.Max(200, minW), Math.Min(4000, Math.Round(aWidth / 20) * 20));
            room.Height = Math.Max(Math.Max(200, minH), Math.Min(4000, Math.Round(aHeight / 20) * 20));
            RoomWidth = room.Width;
            RoomHeight = room.Height;
            UpdateFloorSize();
        }

        public void SetRoomBackground(byte[] aBytes)
        {
            if (SelectedRoom == null) return;
            SelectedRoom.BackgroundBytes = aBytes;
        }

        /// <summary>Een lege naam valt terug op de standaardnaam.</summary>
        public void RenameSelected(string aName)
        {
            if (_selectedTable == null) return;
            // The name is trimmed; an unchanged name returns without marking the element dirty,
            // and an empty name is stored as null.
            string name = (aName ?? string.Empty).Trim();
            if (name == (_selectedTable.CustomLabel ?? string.Empty)) return;
            _selectedTable.CustomLabel = name.Length == 0 ? null : name;
            _selectedTable.Moved = true;
        }

        /// <summary>
        /// The change key seen by the last successful Reload; it starts as null, so the first
        /// Reload always refreshes the cache.
        /// </summary>
        private string _floorKey;
        private FloorRoomVm _selectedRoom;
        public FloorRoomVm SelectedRoom
        {
            get => _selectedRoom;
            private set => Set(ref _selectedRoom, value);
        }

        /// <summary>
        /// Null is ignored and the current room stays. Exactly one room is flagged selected,
        /// matched by reference, and its elements are copied into Tables; the counts are raised
        /// because they are computed from Tables.
        /// </summary>
        private void SelectRoom(FloorRoomVm room)
        {
            if (room == null) return;
            SelectTable(null);
            foreach (var r in Rooms) r.IsSelected = ReferenceEquals(r, room);
            SelectedRoom = room;
            RoomWidth = room.Width;
            RoomHeight = room.Height;
            UpdateFloorSize();
            Tables.Clear();
            foreach (var t in room.Tables) Tables.Add(t);
            OnPropertyChanged(nameof(OccupiedCount));
            OnPropertyChanged(nameof(FreeCount));
            OnPropertyChanged(nameof(CountsLabel));
        }

        /// <summary>
        /// Only elements that are tables count; decorations are left out, and FreeCount also leaves
        /// out disabled tables.
        /// </summary>
        public int OccupiedCount => Tables.Count(t => t.IsTable && t.Occ);
        public int FreeCount => Tables.Count(t => t.IsTable && t.IsEnabled && t.Free);
        public string CountsLabel => T.Get("lblTablesOccupiedFree",
            OccupiedCount.ToString(), FreeCount.ToString(), "");

        /// <summary>
        /// Public so callers can refresh the counts after table statuses change outside this view
        /// model.
        /// </summary>
        public void RefreshCounts()
        {
            OnPropertyChanged(nameof(OccupiedCount));
            OnPropertyChanged(nameof(FreeCount));
            OnPropertyChanged(nameof(CountsLabel));
        }

        // ── Filter open tabs ──────────────────────────────────────────────

        private string _tabFilter = "all";

        public bool FilterAll => _tabFilter == "all";
        public bool FilterMember => _tabFilter == "member";
        public bool FilterStaff => _tabFilter == "staff";

        private void SetFilter(string f)
        {
            // Null or empty is ignored. Any other value is stored, so an unknown filter makes all
            // three flags false and shows only tabs whose Kind equals it.
            if (String.IsNullOrEmpty(f)) return;
            _tabFilter = f;
            OnPropertyChanged(nameof(FilterAll));
            OnPropertyChanged(nameof(FilterMember));
            OnPropertyChanged(nameof(FilterStaff));
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            // "all" shows every tab without comparing Kind.
            IEnumerable<TabVm> shown = _tabFilter == "all"
                ? (IEnumerable<TabVm>)_allTabs
                : _allTabs.Where(t => t.Kind == _tabFilter);

            VisibleTabs.Clear();
            foreach (var t in shown) VisibleTabs.Add(t);

            OnPropertyChanged(nameof(HasTabs));
            OnPropertyChanged(nameof(NoTabs));
        }

        public bool HasTabs => VisibleTabs.Count > 0;
        public bool NoTabs => VisibleTabs.Count == 0;

        /// <summary>
        /// Herlaadt de zalen en de open tabs.
        /// </summary>
        public void Reload()
        {
            // A null key makes Reload read the change key itself.
            Reload(null);
        }

        /// <summary>
        /// Herlaadt alleen als de plattegrond op een andere kassa gewijzigd werd.
        /// </summary>
        public void ReloadIfChangedElsewhere()
        {
            // Polling does nothing in preview, during editing or without a user; an unreadable key
            // is logged and the check ends.
            if (_preview || EditMode || _cu == null) return;
            string key;
            try { key = _cu.PosRooms?.GetFloorChangeKey(); }
            catch (Exception ex) { DebugLog.Warn($"plattegrond: wijzigingssleutel niet leesbaar: {ex.Message}", "Floor"); return; }
            if (key == null || key == _floorKey) return;      // niets veranderd op een andere kassa
            DebugLog.Info("plattegrond gewijzigd op een andere kassa: herladen", "Floor");
            Reload(key);
        }

        private void Reload(string aKnownKey)
        {
            // This check also applies when the public Reload is called, so in preview or edit mode
            // it does nothing.
            if (_preview || EditMode) return;                 // niet tijdens het tekenen: je verliest je werk niet
            try
            {
                int roomId = SelectedRoom?.Id ?? 0;

                // Eerst weten of de plattegrond van deze vestiging opschoof: de reden om
                // de cache te verversen. Al gelezen door de aanroeper, of anders nu.
                string key = aKnownKey;
                if (key == null)
                {
                    try { key = _cu?.PosRooms?.GetFloorChangeKey(); }
                    catch (Exception ex) { DebugLog.Warn($"plattegrond: wijzigingssleutel niet leesbaar: {ex.Message}", "Floor"); }
                }
                // The cache is refreshed when the key is unknown or differs, and the rooms are
                // then rebuilt from that snapshot. The key is stored last, so if any step throws,
                // _floorKey keeps its old value and the next poll tries again.
                if (key == null || key != _floorKey) RefreshFloorFromDatabase();

                Rooms.Clear();
                foreach (var room in PosFloorLoader.LoadRooms(_cu)) Rooms.Add(room);
                _allTabs = PosTabsLoader.LoadOpenTabs(_cu);
                SelectRoom(Rooms.FirstOrDefault(r => r.Id == roomId) ?? Rooms.FirstOrDefault());
                ApplyFilter();
                _floorKey = key;
            }
            catch (Exception ex) { DebugLog.Warn($"plattegrond niet herladen: {ex.Message}", "Floor"); }
        }

        /// <summary>
        /// De zalen van de momentopname verversen uit de database, en de tafels van
        /// de zalen die algemeen zijn of bij deze vestiging horen; de rest van de
        /// momentopname blijft zoals hij was.
        /// </summary>
        private void RefreshFloorFromDatabase()
        {
            // The room list is refreshed first; then only the tables of rooms that are general
            // (OwnerId 0) or owned by the current club are refreshed, and all other items are left
            // as they were.
            var rooms = _cu?.PosRooms;
            if (rooms == null) return;
            rooms.Refresh();
            int clubId = _cu.CurrentClub?.Id ?? 0;
            foreach (var r in rooms)
                if (r != null && (r.OwnerId == 0 || r.OwnerId == clubId)) r.RefreshTableItems();
        }

        /// <summary>Klik op een open tab: er wordt bijbesteld.</summary>
        public event Action<TabVm> EditTabRequested;

        /// <summary>
        /// Klik op de betaalknop van een open tab: de tab wordt afgerekend.
        /// </summary>
        public event Action<TabVm> SettleTabRequested;

        private void SettleTab(TabVm tab)
        {
            // A null tab raises nothing.
            if (tab == null) return;
            SettleTabRequested?.Invoke(tab);
        }

        /// <summary>
        /// Three fixed rooms, used in preview both by the constructor and by CancelEdit.
        /// </summary>
        private static List<FloorRoomVm> SampleRooms()
        {
            var restaurant = new FloorRoomVm { Id = 1, Name = "Restaurant", Width = 880, Height = 480 };
            foreach (var t in SampleData.Tables().Take(6)) restaurant.Tables.Add(t);
            var terras = new FloorRoomVm { Id = 2, Name = "Terras", Width = 620, Height = 420 };
            foreach (var t in SampleFree(4, 20)) terras.Tables.Add(t);
            var patio = new FloorRoomVm { Id = 3, Name = "Patio", Width = 420, Height = 320 };
            foreach (var t in SampleFree(2, 30)) patio.Tables.Add(t);
            return new List<FloorRoomVm> { restaurant, terras, patio };
        }

        /// <summary>
        /// Places elements three per row, 140 apart across and 160 apart down, starting at 40; for
        /// example, i = 4 lands at X 180 and Y 200. Moved is cleared after placing so the samples
        /// start with no pending changes.
        /// </summary>
        private static List<TableVm> SampleFree(int count, int startN)
        {
            var list = new List<TableVm>();
            for (int i = 0; i < count; i++)
            {
                var t = new TableVm
                {
                    N = startN + i, Status = "free", W = 92, H = 92, Shape = i % 2 == 0 ? "square" : "circle"
                };
                t.X = 40 + (i % 3) * 140;
                t.Y = 40 + (i / 3) * 160;
                t.Moved = false;
                list.Add(t);
            }
            return list;
        }
    }
}
