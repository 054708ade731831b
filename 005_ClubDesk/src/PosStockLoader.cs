using System;
using System.Collections.Generic;
using System.Windows.Media;
using Club_Desk;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    // Stockbeheer-tab: de stock-items van de club met voorraad, minimum en prijs.
    // Stockbeheer is op clubniveau.
    public static class PosStockLoader
    {
        /// <summary>
        /// Lists the club's active stock items, sorted by name regardless of case; items owned by
        /// another club are skipped.
        /// </summary>
        public static List<StockRowVm> LoadStock(ConnectedUser cu)
        {
            DebugLog.Method(null, "LoadStock", DebugLog.Here());           // stockbeheer-tab
            var rows = new List<StockRowVm>();
            if (cu?.PosItems == null) return rows;

            int ownerId = cu.CurrentClub?.Id ?? 0;
            // clubstock per artikel in één round trip
            Dictionary<int, StockLine> perClub = ClubStockLines(cu);
            foreach (var item in cu.PosItems.List)
            {
                if (item == null || !item.Active)             continue;
                if (item.StockMode != PosItem.StockModeType.StockEnabled) continue;
                if (item.OwnerId != 0 && item.OwnerId != ownerId) continue;

                // A club row replaces the item's own stock and minimum.
                int stock, min; StockOf(perClub, item, out stock, out min);
                var grp = cu.PosGroups?.FindById(item.GroupId);
                rows.Add(new StockRowVm {
                    Id       = item.Id.ToString(),
                    Name     = item.ShortDescription,
                    Price    = item.TotalCost,
                    Stock    = stock,
                    Min      = min,
                    CatName  = grp != null && !string.IsNullOrWhiteSpace(grp.Description) ? grp.Description : "—",
                    CatColor = ColorFrom(grp),
                    Item     = item,
                });
            }
            rows.Sort(delegate (StockRowVm a, StockRowVm b) { return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
            return rows;
        }

        // clubstock van een club: {ITEM_ID → StockLine} — leeg bij één club of bij een leesfout (graceful degrade)
        public static Dictionary<int, StockLine> ClubStockLines(ConnectedUser cu)
        {
            var m = new Dictionary<int, StockLine>();
            int clubId = cu?.CurrentClub?.Id ?? 0;
            // With only one active club, or when the club count is unknown, the map stays empty
            // and the item's own values apply.
            if ((cu?.Clubs?.ActiveCount ?? 1) <= 1 || clubId <= 0) return m;     // één club: HQ-stock ís de stock
            try
            {
                foreach (var l in new StockLines(cu, clubId))
                    if (l != null && l.OwnerId == clubId) m[l.ItemId] = l;
            }
            catch (Exception ex) { DebugLog.Warn("stock per club niet leesbaar: " + ex.Message, "Stock"); }
            return m;
        }
        // effectieve voorraad + minimum van één artikel voor de geladen club: een club-rij wint van de HQ-rij;
        // zonder club-rij gelden de waarden van het artikel zelf.
        public static void StockOf(Dictionary<int, StockLine> aPerClub, PosItem aItem, out int aStock, out int aMin)
        {
            aStock = aItem?.Stock ?? 0;
            aMin   = aItem?.MinimumStock ?? 0;
            StockLine line;
            if (aItem != null && aPerClub != null && aPerClub.TryGetValue(aItem.Id, out line))
            { aStock = line.StockValue ?? 0; aMin = line.MinStock ?? 0; }
        }
        private static Brush ColorFrom(PosGroup group)
        {
            return GroupColor.From(group);      // centraal in GroupColor
        }
    }
}
