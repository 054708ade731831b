/*
 * Shows the point-of-sale stock as a filterable table and writes edits back. StockRowVm derives
 * its status from Stock and Min, and raises the dependent status properties whenever either one
 * changes. StockViewModel keeps every row in _all, exposes counts and chip labels over it, and
 * copies the rows matching the active filter (all, low or out) into Rows. Edits go through
 * SaveStock. In preview or without a backing item it updates only the row; otherwise it writes to
 * the item, rereads the club's stock and refreshes counts and the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Eén product/SKU-rij (de echte kassa-voorraad).</summary>
    public class StockRowVm : ObservableObject
    {
        int _stock, _min;

        public string Id { get; set; }
        public string Name { get; set; }
        public string CatName { get; set; }
        public System.Windows.Media.Brush CatColor { get; set; }
        public decimal Price { get; set; }
        public int Stock { get { return _stock; } set { if (Set(ref _stock, value)) RaiseStatus(); } }
        public int Min { get { return _min; } set { if (Set(ref _min, value)) RaiseStatus(); } }

        // Echte voorraad-entiteit (null in preview-modus) — wordt gebruikt om te schrijven.
        public PosItem Item { get; set; }

        void RaiseStatus()
        {
            OnPropertyChanged("StatusKind");
            OnPropertyChanged("IsLow");
            OnPropertyChanged("IsOut");
            OnPropertyChanged("StatusText");
        }

        public string PriceFmt { get { return Currency.Fmt(Price); } }

        // "out" (0) → "low" (≤ Min) → "in"
        public string StatusKind
        {
            // Zero is out, 1 up to Min is low, and above Min is in. With Min 5, stock 5 is low and
            // 6 is in; with Min 0, stock 0 is out.
            get { return Stock == 0 ? "out" : (Stock <= Min ? "low" : "in"); }
        }

        /// <summary>
        /// IsLow excludes zero, so a product with no stock is never counted as both low and out.
        /// </summary>
        public bool IsLow { get { return Stock > 0 && Stock <= Min; } }
        public bool IsOut { get { return Stock == 0; } }

        public string StatusText
        {
            get
            {
                switch (StatusKind)
                {
                    case "out": return T.Get("msgOutOfStock");
                    case "low": return "Bijna op";
                    default:    return "Op voorraad";
                }
            }
        }
    }

    /// <summary>
    /// Stock-beheer — product-tabel met 3 status-filters, schrijft elke wijziging
    /// (opslaan / markeer 86'd) weg naar de echte kassa-voorraad via
    /// PosItem.UpdateStockWithHistory.
    /// </summary>
    public class StockViewModel : ObservableObject
    {
        List<StockRowVm> _all = new List<StockRowVm>();
        string _filter = "all";
        readonly ConnectedUser _connectedUser;

        public ObservableCollection<StockRowVm> Rows { get; } = new ObservableCollection<StockRowVm>();
        public event Action<string> Saved;
        public event Action<string> Failed;

        public ICommand SetAllCommand { get; }
        public ICommand SetLowCommand { get; }
        public ICommand SetOutCommand { get; }

        public StockViewModel()
        {
            var app = System.Windows.Application.Current as App;
            _connectedUser = app?.ConnectedUser;

            // All always clears the filter, while Low and Out toggle: pressing the active one
            // again returns to all.
            SetAllCommand = new RelayCommand(() => SetFilter("all"));
            SetLowCommand = new RelayCommand(() => Toggle("low"));
            SetOutCommand = new RelayCommand(() => Toggle("out"));
            Load();
        }

        public void Load()
        {
            DebugLog.Method("filter " + _filter);
            try
            {
                // On a load failure the previous rows are kept, and the counts and filter are
                // still refreshed.
                _all = (App.UiPreview || _connectedUser == null) ? SampleData.StockRows()
                                                                 : PosStockLoader.LoadStock(_connectedUser);
            }
            catch { _all = _all ?? new List<StockRowVm>(); }
            RefreshCounts();
            ApplyFilter();
        }

        public int SkuCount { get { return _all.Count; } }
        /// <summary>
        /// The counts are computed on each read over the whole list, regardless of the active
        /// filter, so RefreshCounts only needs to raise notifications.
        /// </summary>
        public int LowCount { get { return _all.Count(p => p.IsLow); } }
        public int OutCount { get { return _all.Count(p => p.IsOut); } }
        public string SubtitleLabel { get { return SkuCount + " producten in voorraad"; } }
        public string LowChip { get { return LowCount + " bijna op"; } }
        public string OutChip { get { return OutCount + " op"; } }

        public bool ShowAllChip { get { return _filter != "all"; } }  // dot/knop alleen bij actief filter
        public bool LowSelected { get { return _filter == "low"; } }
        public bool OutSelected { get { return _filter == "out"; } }

        void SetFilter(string f)
        {
            DebugLog.Method("filter " + f);
            _filter = f;
            NotifyChips();
            ApplyFilter();
        }

        void Toggle(string f) { SetFilter(_filter == f ? "all" : f); }

        void NotifyChips()
        {
            OnPropertyChanged("ShowAllChip");
            OnPropertyChanged("LowSelected");
            OnPropertyChanged("OutSelected");
        }

        void RefreshCounts()
        {
            OnPropertyChanged("SkuCount"); OnPropertyChanged("LowCount"); OnPropertyChanged("OutCount");
            OnPropertyChanged("SubtitleLabel"); OnPropertyChanged("LowChip"); OnPropertyChanged("OutChip");
        }

        void ApplyFilter()
        {
            IEnumerable<StockRowVm> src = _all;
            // The filter only selects from _all and the row objects are shared, so editing a row
            // shown in Rows changes the same object in _all.
            if (_filter == "low") src = _all.Where(p => p.IsLow);
            else if (_filter == "out") src = _all.Where(p => p.IsOut);
            Rows.Clear();
            foreach (StockRowVm r in src) Rows.Add(r);
        }

        // ===== Schrijven naar de echte kassa-voorraad =====

        /// <summary>Schrijft één regel naar PosItem.UpdateStockWithHistory (nieuwe werkelijke voorraad)
        /// en herleest daarna de voorraad voor deze club.</summary>
        public void SaveStock(StockRowVm row, int newStock, int newMin)
        {
            DebugLog.Method("item " + row?.Name + " · stock " + newStock + " · min " + newMin);
            if (row == null) return;

            // Preview-modus / geen verbinding: alleen visueel bijwerken.
            ConnectedUser cu = _connectedUser;
            // Without a user or a backing item, the new values are applied to the row only, and
            // Saved is still raised.
            if (cu == null || row.Item == null)
            {
                row.Stock = newStock; row.Min = newMin;
                RefreshCounts(); ApplyFilter();
                if (Saved != null) Saved("Voorraad bijgewerkt: " + row.Name);
                return;
            }

            try
            {
                string emp = cu.CurrentEmployee?.FullName ?? string.Empty;

                // Multi-club: zonder actuele club wordt er niets weggeschreven.
                // Clubs.ActiveCount <= 1 (of onbekend) geldt als single-club.
                bool isMultiClub = (cu.Clubs?.ActiveCount ?? 1) > 1;
                // In single-club mode clubId stays 0 and is passed as is to both the write and the
                // reread. In multi-club mode, a missing current club or an Id of 0 or less stops
                // the save before anything is written.
                int clubId = isMultiClub ? (cu.CurrentClub as BaseImageEntity)?.Id ?? 0 : 0;
                if (isMultiClub && clubId <= 0)
                {
                    DebugLog.Warn("stock write without a current club - skipped");
                    if (Failed != null) Failed(T.Get("msgNoClubStockNotSaved"));
                    return;
                }

                // Single-club: min-stock is een eigenschap van het item.
                if (!isMultiClub)
                    row.Item.MinimumStock = newMin;

                // Schrijft de nieuwe werkelijke voorraad met historiek.
                row.Item.UpdateStockWithHistory(emp, newStock, clubId, newMin);

                // Herlaad de werkelijke voorraad voor deze club.
                int? fresh = row.Item.RefreshStock(clubId);
                row.Stock = fresh ?? newStock;
                // A null reread shows the requested stock instead. Min is read back from the item
                // in single-club mode, and the requested value is kept in multi-club mode.
                row.Min = isMultiClub ? newMin : row.Item.MinimumStock;

                RefreshCounts(); ApplyFilter();
                if (Saved != null) Saved("Voorraad bijgewerkt: " + row.Name);
            }
            catch (Exception ex)
            {
                // Any exception from the write or the reread leaves the row's shown values
                // unchanged and is reported through Failed.
                if (Failed != null) Failed(T.Get("msgSaveStockFailed", ex.Message));
            }
        }

        /// <summary>
        /// Bewerk-dialoog bewaart: getelde voorraad (of, indien niet geteld, de actuele voorraad
        /// opnieuw gelezen uit de DB) + eventueel ontvangen stuks + min-level.
        /// </summary>
        public void SaveStockEdit(StockRowVm row, int? counted, int received, int newMin)
        {
            DebugLog.Method("item " + row?.Name + " · counted " + (counted == null ? "-" : counted.Value.ToString()) + " · received " + received);
            if (row == null) return;
            // Without a count, the base is the live stock reread for the current club. It falls
            // back to the shown stock when there is no user or item, when the reread returns null,
            // or when it fails.
            int newStock = counted ?? row.Stock;
            if (counted == null && _connectedUser != null && row.Item != null)
            {
                try
                {
                    bool isMultiClub = (_connectedUser.Clubs?.ActiveCount ?? 1) > 1;
                    int clubId = isMultiClub ? (_connectedUser.CurrentClub as BaseImageEntity)?.Id ?? 0 : 0;
                    newStock = row.Item.RefreshStock(clubId) ?? row.Stock;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("live stock re-read failed, using the shown stock: " + ex.Message);
                }
            }
            // Received units are added to the base and the result is clamped at zero. For example,
            // counted 4 and received 6 gives 10, and counted 2 and received -5 gives 0. With no
            // count and nothing received, the base is saved without clamping.
            int resolved = counted == null && received == 0 ? newStock : Math.Max(0, newStock + received);
            SaveStock(row, resolved, newMin);
        }

        /// <summary>Markeer 86'd → voorraad 0 (bestaand min-stock blijft behouden).</summary>
        public void Mark86(StockRowVm row)
        {
            // A null row passes through to SaveStock, which returns without doing anything.
            SaveStock(row, 0, row?.Min ?? 0);
        }
    }
}
