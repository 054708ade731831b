using System;
using System.Collections.Generic;
using System.Windows.Media;

using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    // De ENIGE laag die de data kent: BusinessLayer -> VM. De POS praat met de
    // categorieen/producten-VM's, niet met de BusinessLayer-klassen.
    public static class PosLayoutLoader
    {
        // Vult categories en products uit de ConnectedUser. Zonder cu of indeling blijven beide leeg.
        public static void TryLoad(ConnectedUser cu, int posPointId,
                                   out List<CategoryVm> categories,
                                   out List<ProductVm> products)
        {
            // Fills the tiles of one till's layout; with no user or no layout, both out lists stay
            // empty but are never null.
            DebugLog.Method("posPoint " + posPointId, "TryLoad", DebugLog.Here());     // makkelijk op te sporen welk keuzescherm het is
            categories = new List<CategoryVm>();
            products   = new List<ProductVm>();
            if (cu == null) return;

            PosLayout layout = cu.PosPoints?.FindById(posPointId)?.Layout;
            if (layout == null) return;

            // clubstock per artikel in één round trip
            Dictionary<int, StockLine> perClub = PosStockLoader.ClubStockLines(cu);

            // Groepen uit layout.LayoutGroups() (groep + kolommen x rijen), de tegels per groep via
            // LayoutItems(layoutId, groupId). Alleen actieve tegels met een PosItem tellen mee.
            foreach (var lg in layout.LayoutGroups())
            {
                if (lg == null) continue;

                PosGroup grp   = cu.PosGroups?.FindById(lg.GroupId);
                string   gid   = lg.GroupId.ToString();
                Brush    gclr  = ColorFrom(grp);

                // A missing or zero size counts as 1, and the tiles below can still make the grid
                // larger.
                int rowCount = lg.RowCount    > 0 ? lg.RowCount    : 1;
                int colCount = lg.ColumnCount > 0 ? lg.ColumnCount : 1;

                var cat = new CategoryVm
                {
                    Id   = gid,
                    Name = grp?.Description ?? ("Groep " + lg.GroupId),
                    Glyph   = "\uE540",
                    Color   = gclr,
                    LayoutId    = layout.Id,
                    GroupIdInt  = lg.GroupId,
                };

                var linesByGroup = cu.PosLayoutGroupItems.LayoutItems(layout.Id, lg.GroupId);
                foreach (var li in linesByGroup)
                {
                    PosItem item = li?.PosItem;
                    // Inactive tiles and tiles without an item are skipped, so Count holds only
                    // the tiles that are shown.
                    if (item == null || !item.Active) continue;

                    bool store = item.StockMode == PosItem.StockModeType.StockEnabled;
                    // Row and column are 1-based with a default of 1; Row0/Col0 below convert them
                    // to 0-based.
                    int  r0 = li.Row    > 0 ? li.Row    : 1;
                    int  c0 = li.Column > 0 ? li.Column : 1;
                    int  rs = li.RowSpan    > 0 ? li.RowSpan    : 1;
                    int  cs = li.ColumnSpan > 0 ? li.ColumnSpan : 1;

                    // groot paneel rekken als een tegel over de zichtbare bodem heen valt
                    if (r0 + rs - 1 > rowCount) rowCount = r0 + rs - 1;
                    if (c0 + cs - 1 > colCount) colCount = c0 + cs - 1;

                    var p = new ProductVm
                    {
                        Id      = item.Id.ToString(),
                        Name    = item.ShortDescription,
                        Price   = item.TotalCost,
                        ShowPrice = item.ShowPrice,
                        CatId   = gid,
                        // de voorraad van deze club: de clubstock-lijn wint van de HQ-rij
                        Stock   = store ? ClubStock(perClub, item) : 0,
                        Min     = store ? ClubMin  (perClub, item) : 0,
                        Prepared= !store,
                        HasImage= item.HasImage, HasMods = SellViewModel.HasModifiers(item),
                        Glyph   = "\uE540",
                        CatColor= gclr,
                        Item    = item,
                        Shortcut= SafeShortcut(item),
                        LayoutItem  = li,
                        Row0    = r0 - 1, Col0 = c0 - 1, RowSpan = rs, ColSpan = cs,
                    };
                    // Applied after the group colour has been set, so a per-position colour
                    // overrides it.
                    TileColor.Apply(p, li);  // eigen kleur per indeling-positie — over de groepskleur heen
                    cat.Items.Add(p);
                    products.Add(p);
                }

                // Set after all tiles are read, so the grid covers the enlarged extent.
                cat.RowCount    = rowCount;
                cat.ColumnCount = colCount;
                cat.Count       = cat.Items.Count;
                categories.Add(cat);
            }
        }

        // De indeling-editor wil geen kant-en-klare POS-groepen, maar de ruwe structuur: per groep
        // kolommen x rijen met per tegel de layout-rij EN het product. Hetzelfde bron-pad als TryLoad:
        // LayoutGroups, groepsnaam, tegels uit LayoutItems.
        public static List<LayoutEditGroupVm> LoadEditor(ConnectedUser cu, int posPointId)
        {
            DebugLog.Method("posPoint " + posPointId, "LoadEditor", DebugLog.Here());
            var groups = new List<LayoutEditGroupVm>();
            if (cu == null) return groups;

            PosLayout layout = cu.PosPoints?.FindById(posPointId)?.Layout;
            if (layout == null) return groups;

            foreach (var lg in layout.LayoutGroups())
            {
                if (lg == null) continue;
                PosGroup grp = cu.PosGroups?.FindById(lg.GroupId);
                int rowCount = lg.RowCount    > 0 ? lg.RowCount    : 1;
                int colCount = lg.ColumnCount > 0 ? lg.ColumnCount : 1;

                var g = new LayoutEditGroupVm
                {
                    GroupId = lg.GroupId,
                    Name    = grp?.Description ?? ("Groep " + lg.GroupId),
                    ColumnCount = colCount,
                    RowCount    = rowCount,
                };

                // Unlike TryLoad, inactive or item-less tiles are kept here, so the editor shows
                // every position.
                foreach (var li in cu.PosLayoutGroupItems.LayoutItems(layout.Id, lg.GroupId))
                {
                    if (li == null) continue;
                    PosItem item = li.PosItem;
                    var t = new LayoutTileVm
                    {
                        Item = li,
                        Name = (item != null && !string.IsNullOrWhiteSpace(item.Description))
                             ? item.Description : ("#" + li.ItemId),
                        W = (li.ColumnSpan > 0 ? li.ColumnSpan : 1) * 110d,
                        H = (li.RowSpan    > 0 ? li.RowSpan    : 1) * 110d,
                    };
                    // Row/Column zijn 1-based
                    t.X = (li.Column > 0 ? li.Column - 1 : 0) * 110d;
                    // Example: row 3, column 2 gives X=110, Y=220 on a 110-pixel grid; a value of
                    // 0 or less is placed at 0.
                    t.Y = (li.Row    > 0 ? li.Row    - 1 : 0) * 110d;
                    t.Moved = false;    // alleen wat je versleept raakt Moved
                    g.Tiles.Add(t);
                }
                groups.Add(g);
            }
            return groups;
        }

        // TRIM: een shortcut kan een trailing space hebben. Plus fail-safe: een fout in de
        // shortcut mag het laden niet stilleggen.
        private static string SafeShortcut(PosItem item)
        {
            try { return (item?.Shortcut ?? string.Empty).Trim(); } catch { return string.Empty; }
        }

        private static Brush ColorFrom(PosGroup group)
        {
            return GroupColor.From(group);      // centraal in GroupColor
        }

        // clubstock wint van de HQ-rij
        private static int ClubStock(Dictionary<int, StockLine> aPerClub, PosItem aItem)
        {
            // Both values come from one lookup; ClubMin repeats that lookup for the minimum.
            int s, m; PosStockLoader.StockOf(aPerClub, aItem, out s, out m);
            return s;
        }
        private static int ClubMin(Dictionary<int, StockLine> aPerClub, PosItem aItem)
        {
            int s, m; PosStockLoader.StockOf(aPerClub, aItem, out s, out m);
            return m;
        }
    }
}
