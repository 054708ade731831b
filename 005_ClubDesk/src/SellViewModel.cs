/*
 * Drives a point-of-sale sell screen. At construction it reads categories, items and payment
 * methods from the connected user's layout for the configured POS point; in UI preview or without
 * a connection it uses sample data instead. It also wires the commands the view binds to.
 * Selecting a category fills GridItems with that group's tiles and sizes the grid. In edit mode
 * the same grid is rearranged by dropping, resizing or removing tiles and by growing or shrinking
 * rows and columns, with changes written to the layout records once they pass occupancy checks.
 * Positions are 0-based here and stored 1-based in the layout, and outcomes go to the view through
 * the Failed and Paid callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Club_Desk
{
    /// <summary>Verkoopmodel: artikels en categorieën uit de layout, winkelmand, betaalwijzen en bewerken van de layout.</summary>
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>
        /// Holds every loaded product across all categories. Tiles added or removed in edit mode
        /// are added to or removed from this list as well, and SeedPreview looks products up here
        /// by Id.
        /// </summary>
        private readonly List<ProductVm> _all;
        private readonly Drabezo.TorveNo.BusinessLayer.ConnectedUser _connectedUser;
        /// <summary>
        /// Set from the client settings, or 1 when the app or its settings are missing. It selects
        /// which layout, tenders and POS point flags are loaded.
        /// </summary>
        private readonly int _posPointId;
        private Drabezo.TorveNo.BusinessLayer.Member _member;
        private Drabezo.TorveNo.BusinessLayer.Member _defaultMember;
        private int _defaultMemberId;
        /// <summary>
        /// Computed once in the constructor as the club flag AND the POS point flag; any exception
        /// during that lookup leaves it false.
        /// </summary>
        private bool _subsAllowed;               // ledenabonnementen hier + bij het lid verkoopbaar

        private decimal _outstandingTotal;
        private int _outstandingCount;

        /// <summary>Vraagt een getal (numpad) aan de View.</summary>
        public Func<string, NumPadMode, decimal, decimal?> RequestNumber;
        public Func<int, decimal, bool> RequestTerminalPayment;
        public Func<int, decimal, bool> RequestShopMasterPayment;
        public Action<Drabezo.TorveNo.BusinessLayer.PosItem, string, Func<Drabezo.TorveNo.BusinessLayer.PosItem, bool>> RequestSubItems;
        public Func<Drabezo.TorveNo.BusinessLayer.PosItem, string, System.Collections.Generic.List<Drabezo.TorveNo.BusinessLayer.PosItemInfo>> RequestInfos;
        /// <summary>Vraagt een voucherbedrag (+ omschrijving) aan het scherm.</summary>
        public Func<Tuple<decimal, string>> RequestVoucherAmount;
        public Func<Drabezo.TorveNo.BusinessLayer.Coupon> RequestCoupon;

        private CategoryVm _currentGroup;
        private bool _isSearching;
        private bool _isEditMode;

        private CustomerVm _customer;
        private TenderVm _selectedTender;
        private RelayCommand _removeCoupon;
        private RelayCommand _cashQuick;
        public Func<string, decimal, bool> ConfirmTerminalSend;
        public Func<bool> BlockedByCardInReader;
        private List<Tuple<TenderVm, decimal>> _splitParts;
        private const string InvoiceLaterPayParameter = "clubdesk_invoice_later_pay_id";
        public Func<string, bool, InvoiceDetails> RequestInvoiceDetails;
        private InvoiceDetails _invoiceRequest;
        private ReceiptModel _lastReceipt;

        public ObservableCollection<ProductVm> VisibleProducts { get; } = new ObservableCollection<ProductVm>();
        public ObservableCollection<CategoryVm> Categories { get; }
        public ObservableCollection<CartLineVm> Cart { get; } = new ObservableCollection<CartLineVm>();
        public ObservableCollection<TenderVm> Tenders { get; }

        public ICommand SelectCategoryCommand { get; }
        public ICommand AddProductCommand { get; }
        public ICommand IncCommand { get; }
        public ICommand DecCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand ClearCommand { get; }
        public ICommand SelectTenderCommand { get; }
        public ICommand PayCommand { get; }
        public ICommand PayInvoiceCommand { get; }
        public ICommand ResetClientCommand { get; }

        /// <summary>Coupons zijn aan tenzij de parameter ze uitzet.</summary>
        public bool CouponEnabled =>
            _connectedUser == null || _connectedUser.GetParameterValue("bartender_enable_coupon", 0) != "0";

        /// <summary>Korting geven mag als de parameter aan staat en de medewerker het recht heeft.</summary>
        public bool DiscountEnabled =>
            App.UiPreview || (_connectedUser != null
                              && _connectedUser.GetParameterValue("bar_enable_discount", 0) == "1"
                              && EmployeeAccess.CanDiscount(_connectedUser));

        private readonly List<KeyValuePair<int, byte[]>> _pendingVoucherPdfs = new List<KeyValuePair<int, byte[]>>();

        private string _search = "";

        /// <summary>Artikels van de huidige layout-groep, elk op hun eigen positie (rij/kolom uit de layout).</summary>
        public ObservableCollection<ProductVm> GridItems { get; } = new ObservableCollection<ProductVm>();

        /// <summary>
        /// Both start at 1, so the grid is 1x1 before any category has been selected.
        /// </summary>
        private int _currentRowCount = 1;
        private int _currentColumnCount = 1;
        public int CurrentRowCount { get => _currentRowCount; private set => Set(ref _currentRowCount, value); }
        public int CurrentColumnCount { get => _currentColumnCount; private set => Set(ref _currentColumnCount, value); }

        public ObservableCollection<SaleCouponVm> SaleCoupons { get; } = new ObservableCollection<SaleCouponVm>();
        private readonly Dictionary<int, Drabezo.TorveNo.BusinessLayer.Coupon> _coupons = new Dictionary<int, Drabezo.TorveNo.BusinessLayer.Coupon>();
        private string _cashReceived = "";

        public SellViewModel()
        {
            var app = Application.Current as App;
            _connectedUser = app?.ConnectedUser;
            List<ProductVm> products;
            List<CategoryVm> categories;
            _posPointId = app?.ClientSettings?.PosPointId ?? 1;

            // The real data path needs both a live (non-preview) app and a connected user;
            // otherwise the sample branch below runs.
            if (!App.UiPreview && _connectedUser != null)
            {
                try
                {
                    // The parameter is trimmed and null is treated as empty, so only the exact
                    // value "1" turns blocking on. This is a static flag, so it applies to every
                    // ProductVm, and any exception while reading it turns it off.
                    ProductVm.BlockOutOfStock = (_connectedUser.GetParameterValue("bar_block_sale_out_of_stock", 0) ?? string.Empty).Trim() == "1";
                }
                catch { ProductVm.BlockOutOfStock = false; }

                // The success result of TryLoad is not checked here, so whatever the out
                // parameters hold is used as the product and category lists.
                PosLayoutLoader.TryLoad(_connectedUser, _posPointId, out categories, out products);
                Tenders = new ObservableCollection<TenderVm>(BuildTenders(_connectedUser));
                LoadDefaultMember(_connectedUser);
                try
                {
                    var posPoint = _connectedUser.PosPoints?.FindById(_posPointId);
                    _subsAllowed = (_connectedUser.CurrentClub?.AllowMemberSubscriptions ?? false) && (posPoint?.ShowSubscriptions ?? false);
                }
                catch { _subsAllowed = false; }
            }
            else
            {
                // voorbeeldgegevens (UI-preview of geen verbinding)
                products = SampleData.Products();
                categories = SampleData.Categories(products);
                // Sample tiles get their grid positions here so the preview grid has something to
                // lay out.
                BuildSampleGrid(categories, products);
                Tenders = new ObservableCollection<TenderVm>(SampleData.Tenders());
                _customer = SampleData.DefaultCustomer();
                _subsAllowed = true;
            }

            // _all is the same list object that was loaded. Later Add and Remove calls in edit
            // mode therefore change that list directly.
            _all = products;
            Categories = new ObservableCollection<CategoryVm>(categories);

            SelectCategoryCommand = new RelayCommand(o => SelectCategory(o as CategoryVm), null);
            AddProductCommand = new RelayCommand(o => AddProduct(o as ProductVm), null);
            IncCommand = new RelayCommand(o =>
            {
                // A step happens only when CanStepLine allows it, and Recalc then refreshes the
                // totals after the quantity change.
                if (o is CartLineVm line && CanStepLine(line)) { line.Qty++; Recalc(); }
            }, null);
            DecCommand = new RelayCommand(o =>
            {
                if (o is CartLineVm line && CanStepLine(line)) Dec(line);
            }, null);
            RemoveCommand = new RelayCommand(o =>
            {
                if (o is CartLineVm line) RemoveLine(line);
            }, null);
            ClearCommand = new RelayCommand(() =>
            {
                // Sold subscriptions are discarded before the cart is emptied because that call
                // needs the lines; it receives a copy made by ToList.
                DiscardSoldSubscriptions(Cart.ToList());
                Cart.Clear();
                ClearCoupons();
                Recalc();
            }, null);
            SelectTenderCommand = new RelayCommand(o => SelectTender(o as TenderVm), null);
            // The view re-queries PayEnabled and InvoiceEnabled to decide whether these commands
            // can run.
            PayCommand = new RelayCommand(Pay, _ => PayEnabled);
            PayInvoiceCommand = new RelayCommand(PayWithInvoice, _ => InvoiceEnabled);
            ResetClientCommand = new RelayCommand(() => SelectDefaultCustomer(), null);

            // The handler is attached before SelectCategory and SeedPreview, so the preview lines
            // added below already raise Cart_CollectionChanged.
            Cart.CollectionChanged += Cart_CollectionChanged;
            // With no categories this passes null, SelectCategory returns at once, and the grid
            // stays empty.
            SelectCategory(Categories.FirstOrDefault());
            if (App.UiPreview) SeedPreview();
        }

        /// <summary>Vult de winkelmand met enkele voorbeeldartikels voor de UI-preview.</summary>
        private void SeedPreview()
        {
            // The ids refer to sample products. FirstOrDefault yields null for an id not found in
            // _all, and that null is passed on to AddProduct.
            foreach (var id in new[] { "co3", "co3", "sn2", "dr3" })
                AddProduct(_all.FirstOrDefault(p => p.Id == id));
            Customer = SampleData.Members().First();
            SelectTender(Tenders.FirstOrDefault(t => t.Id == "cash"));
        }

        /// <summary>True tijdens een zoekactie.</summary>
        public bool IsSearching { get => _isSearching; private set => Set(ref _isSearching, value); }

        /// <summary>
        /// Marks only the categories whose Id equals the chosen one as selected, loads their
        /// images, rebuilds GridItems from cat.Items, and clears any search. Null is ignored.
        /// </summary>
        private void SelectCategory(CategoryVm cat)
        {
            Club_Desk.DebugLog.Method($"cat {cat?.Id} · {cat?.Name}");
            if (cat == null) return;
            _currentGroup = cat;
            foreach (var c in Categories) c.IsSelected = c.Id == cat.Id;
            LoadImages(cat);

            // Het raster van de groep, minstens 1x1.
            CurrentRowCount = cat.RowCount > 0 ? cat.RowCount : 1;
            CurrentColumnCount = cat.ColumnCount > 0 ? cat.ColumnCount : 1;

            GridItems.Clear();
            foreach (var p in cat.Items) GridItems.Add(p);
            // The field is cleared directly instead of through the Search setter, so ApplyFilter
            // does not run over the freshly rebuilt grid. The change notification is raised by
            // hand instead.
            if (!string.IsNullOrWhiteSpace(_search)) { _search = ""; OnPropertyChanged(nameof(Search)); }
            IsSearching = false;
            OnPropertyChanged(nameof(HasProducts));
            OnPropertyChanged(nameof(IsEmptyCategory));
            OnPropertyChanged(nameof(GroupHasPhotos));
            // This clears EmptyCells; it fills them again only when edit mode is on.
            RecomputeEmptyCells();
        }

        /// <summary>True als minstens één tegel in de zichtbare groep een foto heeft.</summary>
        public bool GroupHasPhotos => GridItems.Any(p => p != null && p.HasImage);

        // --- Edit-modus (POS-layout bewerken) ---

        /// <summary>True in de bewerk-modus van de layout.</summary>
        public bool IsEditMode { get => _isEditMode; private set => Set(ref _isEditMode, value); }

        /// <summary>Schakelt de bewerk-modus aan of uit (aanzetten kan pas als er een groep gekozen is).</summary>
        public void ToggleEditMode()
        {
            Club_Desk.DebugLog.Method($"group {_currentGroup?.Id} · edit {IsEditMode}");
            if (!IsEditMode && _currentGroup == null) return; // edit-modus is pas zin zodra een groep is gekozen
            // Assigning the Search property, unlike the field, triggers ApplyFilter, so the full
            // group is visible again before tiles are placed.
            if (!IsEditMode && !string.IsNullOrWhiteSpace(_search)) Search = ""; // zoekfilter uit voor plaatsen
            IsEditMode = !IsEditMode;
            // Recomputing here shows the empty cells on entering edit mode and removes them on
            // leaving it.
            RecomputeEmptyCells();
        }

        /// <summary>Lege cellen van het raster (alleen in edit-modus).</summary>
        public ObservableCollection<CellVm> EmptyCells { get; } = new ObservableCollection<CellVm>();

        /// <summary>
        /// Checks every cell with TileAt, in row-major order. For example, a 2x3 grid with one tile
        /// at (0,0) spanning one row and two columns yields four empty cells.
        /// </summary>
        private void RecomputeEmptyCells()
        {
            EmptyCells.Clear();
            if (!IsEditMode || _currentGroup == null) return;
            for (int r = 0; r < CurrentRowCount; r++)
                for (int c = 0; c < CurrentColumnCount; c++)
                    if (TileAt(r, c) == null) EmptyCells.Add(new CellVm { Row0 = r, Col0 = c });
        }

        /// <summary>Tegel die een (0-gebaseerde) cel bedekt, of null.</summary>
        public ProductVm TileAt(int row0, int col0)
        {
            // The ranges are half-open, so a tile with Row0 = 1 and RowSpan = 2 covers rows 1 and
            // 2. The first matching tile in GridItems order is returned.
            foreach (var p in GridItems)
                if (row0 >= p.Row0 && row0 < p.Row0 + p.RowSpan && col0 >= p.Col0 && col0 < p.Col0 + p.ColSpan) return p;
            return null;
        }

        /// <summary>Is een (0-gebaseerd) blok binnen het raster en vrij van tegels (<paramref name="except"/> niet meegerekend)?</summary>
        public bool RegionFree(int row0, int col0, int rowSpan, int colSpan, params ProductVm[] except)
        {
            // Blocks that stick out of the grid are refused. For example, in a 3-row grid a block
            // at row 2 with a row span of 2 ends at 4, which is greater than 3, so it is rejected.
            // Span values themselves are not validated here.
            if (row0 < 0 || col0 < 0 || row0 + rowSpan > CurrentRowCount || col0 + colSpan > CurrentColumnCount) return false;
            foreach (var p in GridItems)
            {
                // Tiles listed in except are skipped, which lets a tile be tested against a region
                // it already partly occupies.
                if (except != null && Array.IndexOf(except, p) >= 0) continue;
                // This is a half-open rectangle overlap test, so tiles that only touch at an edge
                // do not collide. For example, a tile at column 0 with span 2 and a block starting
                // at column 2 gives 2 < 2, which is false.
                bool overlap = row0 < p.Row0 + p.RowSpan && p.Row0 < row0 + rowSpan && col0 < p.Col0 + p.ColSpan && p.Col0 < col0 + colSpan;
                if (overlap) return false;
            }
            return true;
        }

        /// <summary>Groep breder/smaller (kolommen) — alleen in edit-modus, en niet kleiner dan de tegels, niet herschikken.</summary>
        public void ChangeColumns(int delta) => ChangeGridSize(0, delta);

        /// <summary>Groep hoger/lager (rijen) — alleen in edit-modus, en niet kleiner dan de tegels, niet herschikken.</summary>
        public void ChangeRows(int delta) => ChangeGridSize(delta, 0);

        /// <summary>
        /// Shared by ChangeRows and ChangeColumns. It also runs internally from AddExistingToLayout
        /// with one extra row, and like every caller it only acts in edit mode with a group
        /// selected.
        /// </summary>
        private void ChangeGridSize(int dRows, int dCols)
        {
            Club_Desk.DebugLog.Method($"group {_currentGroup?.Id} · dRows {dRows} dCols {dCols}");
            var cat = _currentGroup;
            if (!IsEditMode || cat == null) return;
            var newRows = CurrentRowCount + dRows;
            var newCols = CurrentColumnCount + dCols;
            // Requests outside 1 to 12 rows or 1 to 10 columns are ignored without a message.
            if (newRows < 1 || newCols < 1 || newRows > 12 || newCols > 10) return;
            // Mag de groep niet kleiner maken dan de tegels — niet verder verkleinen i.p.v. stilletjes te knippen.
            foreach (var p in GridItems)
                if (p.Row0 + p.RowSpan > newRows || p.Col0 + p.ColSpan > newCols)
                {
                    // A shrink that would cut off any tile is refused as a whole. For example, a
                    // tile with Row0 = 2 and RowSpan = 2 needs 4 rows, so shrinking to 3 rows
                    // stops here and the size stays unchanged.
                    Failed?.Invoke(T.Get("msgCellOccupied"));
                    return;
                }
            CurrentRowCount = newRows;            // het raster groeit/krimpt op de plek — geen herschikking
            CurrentColumnCount = newCols;
            cat.RowCount = newRows;               // mee naar het model zodat het raster klopt na heropenen
            cat.ColumnCount = newCols;
            // Saving happens after the in-memory change. If the save fails, the error goes to
            // Failed but the new size stays in the view.
            PersistGroupGrid(cat);
            RecomputeEmptyCells(); // rand uitbreiden of inkrimpen
        }

        /// <summary>Slaat het aantal rijen en kolommen van de groep op in de layout.</summary>
        private void PersistGroupGrid(CategoryVm cat)
        {
            Club_Desk.DebugLog.Method($"layout {cat?.LayoutId} · group {cat?.GroupIdInt} · {cat?.RowCount}x{cat?.ColumnCount}");
            // Without a connection or a positive layout id, nothing is saved and the size change
            // exists only in memory.
            if (_connectedUser == null || cat.LayoutId <= 0) return;
            try
            {
                // If no layout group record matches, the method returns without any message.
                var g = _connectedUser.PosLayoutGroups.FindByLayoutAndGroupId(cat.LayoutId, cat.GroupIdInt);
                if (g == null) return;
                g.RowCount = cat.RowCount;
                g.ColumnCount = cat.ColumnCount;
                // The current employee's full name is passed to Update, or an empty string when
                // there is no employee.
                g.Update(_connectedUser.CurrentEmployee?.FullName ?? string.Empty);
            }
            catch (Exception ex) { Failed?.Invoke(T.Get("msgSaveGridFailed", ex.Message)); }
        }

        /// <summary>Tegel naar een (0-gebaseerde) cel slepen: op een bezette cel → wisselen; op een vrije → verplaatsen als het past.</summary>
        public bool DropTile(ProductVm p, int row0, int col0)
        {
            // Swaps the tile with whatever occupies the target cell, or moves it to a free anchor
            // cell. Both tiles are saved on success and EmptyCells is refreshed; on refusal the
            // reason goes to Failed and false is returned.
            Club_Desk.DebugLog.Method($"tile {p?.Id} → r{row0} c{col0}");
            if (p == null || _currentGroup == null) return false;
            var target = TileAt(row0, col0);
            // Dropping a tile onto a cell it already covers does nothing and returns false.
            if (ReferenceEquals(target, p)) return false;
            if (target != null)
            {
                // Both origins are captured first because the swap below overwrites them.
                int pRow = p.Row0, pCol = p.Col0, tRow = target.Row0, tCol = target.Col0;
                // Both tiles are excluded because each one vacates its current spot. Since their
                // spans can differ, each tile must fit at the other's origin. For example, if p is
                // 1x1 at (0,0) and target is 2x1 at (0,1), moving target to (0,0) also needs cell
                // (1,0) to be free.
                if (RegionFree(tRow, tCol, p.RowSpan, p.ColSpan, p, target) &&
                    RegionFree(pRow, pCol, target.RowSpan, target.ColSpan, p, target))
                {
                    p.Row0 = tRow; p.Col0 = tCol;
                    target.Row0 = pRow; target.Col0 = pCol;
                    PersistTile(p); PersistTile(target);
                }
                else { Failed?.Invoke(T.Get("msgSwapDoesNotFit")); return false; }
            }
            else
            {
                // Only p is excluded, so the new block may overlap p's own old area. Any other
                // tile inside the block blocks the move.
                if (!RegionFree(row0, col0, p.RowSpan, p.ColSpan, p)) { Failed?.Invoke(T.Get("msgNoRoomThere")); return false; }
                p.Row0 = row0; p.Col0 = col0;
                PersistTile(p);
            }
            RecomputeEmptyCells();
            return true;
        }

        /// <summary>Tegel verplaatsen/vergroten zonder op te slaan; past het niet, dan blijft hij onveranderd.</summary>
        public bool TryResize(ProductVm p, int row0, int col0, int rowSpan, int colSpan)
        {
            // Moves or resizes a tile in memory only while dragging. Spans below 1 or a region
            // that is not free leave the tile unchanged and return false.
            if (p == null || rowSpan < 1 || colSpan < 1) return false;
            // A request with no change succeeds without a region check.
            if (row0 == p.Row0 && col0 == p.Col0 && rowSpan == p.RowSpan && colSpan == p.ColSpan) return true;
            if (!RegionFree(row0, col0, rowSpan, colSpan, p)) return false;
            // Nothing is saved and EmptyCells is not refreshed here; CommitTile does both when the
            // drag ends.
            p.Row0 = row0; p.Col0 = col0; p.RowSpan = rowSpan; p.ColSpan = colSpan;
            return true;
        }

        /// <summary>Einde van het slepen: positie opslaan.</summary>
        public void CommitTile(ProductVm p) { Club_Desk.DebugLog.Method($"tile {p?.Id} · r{p?.Row0} c{p?.Col0}"); PersistTile(p); RecomputeEmptyCells(); }

        /// <summary>Sla de positie (1-gebaseerd) en grootte van de tegel op in de layout.</summary>
        private void PersistTile(ProductVm p)
        {
            Club_Desk.DebugLog.Method($"item {p?.LayoutItem?.ItemId ?? 0} · r{p?.Row0} c{p?.Col0}");
            if (_connectedUser == null || p?.LayoutItem == null) return;
            try
            {
                // Converts to 1-based layout positions, so Row0 = 0 is stored as Row 1.
                p.LayoutItem.Row = p.Row0 + 1;
                p.LayoutItem.Column = p.Col0 + 1;
                p.LayoutItem.RowSpan = p.RowSpan;
                p.LayoutItem.ColumnSpan = p.ColSpan;
                // If Update throws, the failure goes to Failed while the tile keeps its new
                // in-memory position.
                p.LayoutItem.Update();
            }
            catch (Exception ex) { Failed?.Invoke(T.Get("msgSaveLayoutFailed", ex.Message)); }
        }

        /// <summary>Artikel uit de layout-groep verwijderen; het artikel zelf blijft bestaan.</summary>
        public void RemoveTile(ProductVm p)
        {
            Club_Desk.DebugLog.Method($"tile {p?.Id} · item {p?.LayoutItem?.ItemId ?? 0} · group {_currentGroup?.GroupIdInt}");
            var cat = _currentGroup;
            if (p == null || cat == null) return;
            // The layout link is deleted only with a connection, a LayoutItem and a positive
            // layout id; otherwise the tile is removed from memory only.
            if (_connectedUser != null && p.LayoutItem != null && cat.LayoutId > 0)
            {
                try
                {
                    // Delete is followed by Update. If either throws, the method returns before
                    // the in-memory removal, so the grid keeps showing the tile.
                    _connectedUser.PosLayoutGroupItems.Delete(cat.LayoutId, cat.GroupIdInt, p.LayoutItem.ItemId);
                    _connectedUser.PosLayoutGroupItems.Update();
                }
                catch (Exception ex) { Failed?.Invoke(T.Get("msgDeleteFailedReason", ex.Message)); return; }
            }
            cat.Items.Remove(p);
            _all.Remove(p);
            GridItems.Remove(p);
            // The category's count is kept in step with its item list after the removal.
            cat.Count = cat.Items.Count;
            RecomputeEmptyCells();
            // The success message is reported through the Paid callback.
            Paid?.Invoke(T.Get("msgRemovedFromLayout", p.Name));
        }

        /// <summary>Voegt een bestaande POSITEM-rij aan het huidige tabblad toe via een POSLAYOUT_GROUP_ITEM-koppeling.</summary>
        public void AddExistingToLayout(Drabezo.TorveNo.BusinessLayer.PosItem item, int? row0 = default, int? col0 = default)
        {
            Club_Desk.DebugLog.Method($"item {item?.Id ?? 0} · group {_currentGroup?.GroupIdInt} · r{row0} c{col0}");
            var cat = _currentGroup;
            // Any missing precondition, including a layout id of 0 or less, makes it return
            // without a message.
            if (item == null || cat == null || _connectedUser == null || cat.LayoutId <= 0) return;
            // An item whose Id is already on this tab is refused, so the same item appears at most
            // once per group.
            if (cat.Items.Any(x => x.Item != null && x.Item.Id == item.Id)) { Failed?.Invoke(T.Get("msgItemAlreadyOnTab", item.ShortDescription)); return; }

            int row0New, col0New;
            // New tiles are 1x1, so a free anchor cell is enough. A requested cell that is
            // occupied falls back to the first free cell.
            if (row0.HasValue && col0.HasValue && TileAt(row0.Value, col0.Value) == null)
            { row0New = row0.Value; col0New = col0.Value; }
            else if (!FindFreeCell(out row0New, out col0New))
            {
                // When the grid is full, one extra row is tried. ChangeGridSize does nothing
                // outside edit mode or past 12 rows, and then the second search fails with
                // msgNoFreeCellOnTab.
                ChangeGridSize(1, 0);
                if (!FindFreeCell(out row0New, out col0New)) { Failed?.Invoke(T.Get("msgNoFreeCellOnTab")); return; }
            }

            try
            {
                // The arguments pass the column before the row, both converted to 1-based, with a
                // 1x1 span.
                _connectedUser.PosLayoutGroupItems.AddNew(cat.LayoutId, cat.GroupIdInt, item.Id, col0New + 1, row0New + 1, 1, 1, true, null, null);
                _connectedUser.PosLayoutGroupItems.Update();

                // The link record is read back so the new tile has a LayoutItem for later moves.
                // If none is found it stays null, and PersistTile then skips saving that tile.
                var layout = _connectedUser.PosLayoutGroupItems.LayoutItems(cat.LayoutId, cat.GroupIdInt).FirstOrDefault(x => x != null && x.ItemId == item.Id);

                // Items whose StockMode is not StockEnabled count as prepared. Their stock is not
                // looked up, so stock and min stay 0.
                bool prep = item.StockMode != Drabezo.TorveNo.BusinessLayer.PosItem.StockModeType.StockEnabled;
                int stock = 0, min = 0;
                if (!prep) PosStockLoader.StockOf(PosStockLoader.ClubStockLines(_connectedUser), item, out stock, out min);

                var pvm = new ProductVm
                {
                    Id = item.Id.ToString(),
                    Name = item.ShortDescription,
                    Price = item.TotalCost,
                    ShowPrice = item.ShowPrice,
                    CatId = cat.Id,
                    Stock = stock,
                    Min = min,
                    Prepared = prep,
                    HasImage = item.HasImage,
                    Glyph = "\uE540",
                    CatColor = cat.Color,
                    Item = item,
                    LayoutItem = layout,
                    Row0 = row0New,
                    Col0 = col0New
                };
                // The image is loaded before the tile is added to the visible collections.
                LoadImage(pvm);
                cat.Items.Add(pvm);
                _all.Add(pvm);
                GridItems.Add(pvm);
                cat.Count = cat.Items.Count;
                RecomputeEmptyCells();
                Paid?.Invoke(T.Get("msgAddedToLayout", pvm.Name));
            }
            catch (Exception ex) { Failed?.Invoke(T.Get("msgAddFailedReason", ex.Message)); }
        }

        /// <summary>
        /// Scans the grid in row-major order and returns the first cell not covered by a tile;
        /// (0,0) is returned with false when every cell is covered. For example, in a 2x2 grid
        /// where only (0,0) is used, it returns (0,1).
        /// </summary>
        private bool FindFreeCell(out int row0, out int col0)
        {
            for (int r = 0; r < CurrentRowCount; r++)
                for (int c = 0; c < CurrentColumnCount; c++)
                    if (TileAt(r, c) == null) { row0 = r; col0 = c; return true; }
            row0 = col0 = 0;
            return false;
        }


        public string Search
        {
            get => _search;
            // ApplyFilter runs only when Set reports that the value changed.
            set { if (Set(ref _search, value)) ApplyFilter(); }
        }

        /// <summary>Statuskortingen van een nieuw artikel opslaan.</summary>
        private void SaveStatusDiscounts(int itemId, NewArticleData d)
        {
            // A missing connection, an item id of 0 or less, or no statuses means nothing is
            // saved.
            if (_connectedUser == null || itemId <= 0 || d?.Statuses == null) return;
            try
            {
                // Each status is stamped with the new item id before the batch is saved. A failure
                // is only written to the debug log and is not shown to the user.
                foreach (var s in d.Statuses) s.ItemId = itemId;
                _connectedUser.PosItemStatuses.SaveForItem(itemId, d.Statuses);
            }
            catch (Exception ex) { DebugLog.Warn("statuskortingen opslaan mislukt: " + ex.Message, "Sell"); }
        }
    }
}
