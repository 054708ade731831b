using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Barstock: stand, minimumstock en aankoopprijs van de stockartikels. Zoeken op artikel,
    /// filteren op onder minimum, de stock rechtstreeks in de tabel aanpassen, afdrukken en een
    /// Excel-export, met live kentallen en sorteerbare kolommen.
    /// </summary>
    internal sealed class BarStockWindow : BarStockWindowBase
    {
        /// <summary>
        /// Base sizes the window 1020 wide with a minimum width of 780; Init runs here, not in the
        /// base constructor, so LoadRows and AddColumns only run once this subclass is fully
        /// constructed.
        /// </summary>
        public BarStockWindow(Window aOwner, ConnectedUser aUser) :
            base(aOwner, aUser, 1020, 780)
        {
            Init();
        }

        /// Het stockvenster dat past: het gewone, of — bij meerdere actieve clubs — het overzicht
        /// waarin je de stand per club bijwerkt.
        public static BarStockWindowBase Create(Window aOwner, ConnectedUser aUser)
        {
            var anyMulti = false;
            try
            {
                // A failure reading the clubs is only logged and falls back to the single-club
                // window, so opening the stock screen never fails on this check.
                anyMulti = aUser.Clubs.ActiveCount > 1;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("stock: clubs: " + ex.Message, "PosStock");
            }

            // More than one active club opens the per-club overview; one or zero opens this
            // window.
            return anyMulti ? new BarStockMultiClubWindow(aOwner, aUser) : (BarStockWindowBase) new BarStockWindow(aOwner, aUser);
        }

        public static bool Open(Window aOwner, ConnectedUser aUser)
        {
            var window = Create(aOwner, aUser);
            window.ShowDialog();
            // Saved is only set true after every modified row was written without an exception, so
            // false means nothing was reported as stored.
            return window.Saved;
        }

        // ---- Lijst
        protected override void LoadRows()
        {
            try
            {
                // Without a current club, 0 is passed as the club id.
                var stockClubId = _user.CurrentClub?.Id ?? 0;
                foreach (DataRow row in _user.PosStock.GetStockList(stockClubId).Rows)
                _rows.Add(new BarStockRow(row, "stock"));
            }
            catch (Exception ex)
            {
                // On a load error the rows read so far stay in the list and the window still
                // opens.
                DebugLog.Warn("stock: lijst: " + ex.Message, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        // ---- Tabel
        protected override void AddColumns()
        {
            _grid.Columns.Add(ArticleColumn());                 // naam
            _grid.Columns.Add(MoneyColumn("lblpurchaseprice", "Aankoopprijs", nameof(BarStockRow.PurchaseCostValue)));
            _grid.Columns.Add(MoneyColumn("lblcost", "Prijs", nameof(BarStockRow.Cost)));
            _grid.Columns.Add(MinStockColumn());                // bewerkbaar (live), oranje + bewaard
            _grid.Columns.Add(StockColumn("LBLSTOCK"));         // bewerkbaar (live), oranje + bewaard
            _grid.Columns.Add(BarColumn());                     // stand t.o.v. min. stock
        }

        /// <summary>
        /// Minimum stock and stock go to the item in one history write, with 0 as owner; an empty
        /// minimum is stored as 0.
        /// </summary>
        protected override void SaveRow(BarStockRow aRow, string aEmployee)
        {
            var item = new PosItem(_user, aRow.ItemId);
            item.MinimumStock = aRow.MinStock ?? 0;
            // StockToWrite is called after MinimumStock is set and passes owner 0, the same owner
            // as the history write.
            item.UpdateStockWithHistory(aEmployee, StockToWrite(aRow, item, 0), 0, item.MinimumStock);
        }
    }
}
