/*
 * Builds the floor-plan view models from the connected user's rooms and tables. LoadRooms keeps
 * rooms that belong to the current club or have no owner, and turns each one into a FloorRoomVm
 * with a default size and its background stored as PNG bytes. It builds a TableVm for every real
 * table through BuildTable, which adds occupancy details (guest, grouped items, opening time,
 * minutes open) for occupied tables and skips them for decorations. Tables that have no size and
 * sit at (0,0) are collected and laid out on a grid by SpreadUnplaced. LoadAllTables uses the same
 * owner and id filters but returns the active, non-decoration PosTable objects themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    // Ruimtes + tafels voor het zaalplan-canvas. De achtergrond van een ruimte komt uit de
    // achtergrondfoto van die ruimte.
    public static class PosFloorLoader
    {
        public static List<FloorRoomVm> LoadRooms(ConnectedUser cu)
        {
            DebugLog.Method(null, "LoadRooms", DebugLog.Here());
            var rooms = new List<FloorRoomVm>();
            // A null user or room list gives an empty list instead of an exception.
            if (cu == null || cu.PosRooms == null) return rooms;

            // Without a current club ownerId is 0, so only rooms with OwnerId 0 pass the filter
            // below; a room with OwnerId 5 is kept only when the current club's Id is 5.
            int ownerId = cu.CurrentClub?.Id ?? 0;

            foreach (var r in cu.PosRooms)
            {
                if (r == null) continue;
                // een ruimte hoort bij één club: alleen de eigen ruimtes (of die zonder eigenaar)
                if (r.OwnerId != 0 && r.OwnerId != ownerId) continue;

                // Width and Height fall back to 880×480 when stored as zero or negative, and the
                // name falls back to "Ruimte " plus the id.
                var room = new FloorRoomVm
                {
                    Id = r.Id, Room = r,
                    Name = string.IsNullOrWhiteSpace(r.Description) ? "Ruimte " + r.Id : r.Description,
                    Width = r.Width > 0 ? r.Width : 880, Height = r.Height > 0 ? r.Height : 480,
                };

                // de achtergrondafbeelding als PNG-bytes bewaren
                try
                {
                    // A failure while reading or encoding the image is only logged and leaves
                    // BackgroundBytes unset; the room is still added.
                    using (var img = r.BackgroundImage)
                        if (img != null)
                            using (var ms = new MemoryStream())
                            {
                                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                room.BackgroundBytes = ms.ToArray();
                            }
                }
                catch (Exception ex) { DebugLog.Warn("zaal " + r.Id + ": achtergrond niet leesbaar: " + ex.Message, "Floor"); }
                // Cleared after every property is set so that a freshly loaded room starts as
                // unchanged.
                room.Changed           = false;
                room.BackgroundChanged = false;

                // een tafel zonder eigen afmeting en positie (0,0) zou bovenop de andere liggen:
                // die op een rekje, in opslagvolgorde.
                var unplaced = new List<TableVm>();
                foreach (var t in r.Tables)
                {
                    if (t == null) continue;
                    if (t.Id <= 1) continue;     // id ≤ 1 is geen echte tafel
                    var vm = BuildTable(cu, t);
                    room.Tables.Add(vm);
                    // The vm is already in room.Tables, so SpreadUnplaced moves that same object.
                    // Width 0 and height 60 at (0,0) counts as unplaced; width 0 at (10,0) does
                    // not.
                    if ((t.Width <= 0 || t.Height <= 0) && t.X == 0 && t.Y == 0) unplaced.Add(vm);
                }
                SpreadUnplaced(room, unplaced);

                rooms.Add(room);
            }
            return rooms;
        }

        // tafels zonder echte positie op een keurig rekje in de zaal — anders liggen ze op hetzelfde punt
        private static void SpreadUnplaced(FloorRoomVm room, List<TableVm> unplaced)
        {
            // A single unplaced table has nothing to overlap and stays at its stored position.
            if (unplaced.Count < 2) return;
            // The grid cell takes the size of the first unplaced table, which BuildTable has
            // already defaulted to 80 when it was missing.
            double w = unplaced[0].W, h = unplaced[0].H;
            const double gap = 8;
            // Room width 880 with w 80 gives (880+8)/(80+8) = 10.09, so 10 columns; Max keeps one
            // column when a table is wider than the room.
            int cols = Math.Max(1, (int)((room.Width + gap) / (w + gap)));
            for (int i = 0; i < unplaced.Count; i++)
            {
                // With 10 columns, i=12 lands in column 2, row 1, so X=176 and Y=88.
                unplaced[i].X = (i % cols) * (w + gap);
                unplaced[i].Y = (i / cols) * (h + gap);
                // Reset so the computed grid positions do not show as moved.
                unplaced[i].Moved = false;
            }
        }

        // een nog niet opgeslagen tafel (id 0) op de canvas
        public static TableVm BuildNew(PosTable t) => new TableVm
        {
            Table = t, N = 0, Status = "free",
            W = t.Width, H = t.Height,
            LayoutType = t.LayoutType, IsEnabled = t.Active, IsNew = true,
            X = t.X, Y = t.Y,
        };

        // elke actieve, echte tafel in de eigen ruimtes van de club
        public static List<PosTable> LoadAllTables(ConnectedUser cu)
        {
            DebugLog.Method(null, "LoadAllTables", DebugLog.Here());
            var list = new List<PosTable>();
            if (cu == null || cu.PosRooms == null) return list;
            int ownerId = cu.CurrentClub?.Id ?? 0;
            foreach (var r in cu.PosRooms)
            {
                if (r == null) continue;
                if (r.OwnerId != 0 && r.OwnerId != ownerId) continue;     // alleen de eigen ruimtes
                foreach (var t in r.Tables)
                {
                    // Uses the same id rule as LoadRooms, and also drops inactive tables and
                    // decorations, which LoadRooms keeps.
                    if (t == null || t.Id <= 1)       continue;
                    if (!t.Active)                    continue;           // gedeactiveerde tafel niet tonen
                    if (PosTableLayout.IsDecorationType(t.LayoutType)) continue;     // decor is geen tafel
                    list.Add(t);
                }
            }
            return list;
        }

        private static TableVm BuildTable(ConnectedUser cu, PosTable t)
        {
            DebugLog.Method("table " + t?.Id, "BuildTable", DebugLog.Here());     // tafel/stoel bouwen
            // Occupancy depends only on HasItems; W and H default to 80, and round layout types
            // are drawn as circles.
            bool occ = t.HasItems;
            var vm = new TableVm
            {
                Table = t, N = t.Id,
                CustomLabel = string.IsNullOrWhiteSpace(t.Description) ? null : t.Description,
                Status      = occ ? "occupied" : "free",
                W = t.Width > 0 ? t.Width : 80, H = t.Height > 0 ? t.Height : 80,
                Shape = PosTableLayout.IsRoundType(t.LayoutType) ? "circle" : "rect",
                LayoutType = t.LayoutType, IsEnabled = t.Active, ColorArgb = t.Color,
                Rotation = t.Rotation, Seats = t.Seats,
            };
            // decorkaart: alleen positie; bezetting/bon bewust overslaan
            if (!vm.IsDecoration) vm.PictureBytes = t.PictureBytes;
            vm.PictureChanged = false;

            // Decorations return here with their position only, so they never get a total, guest
            // or item list.
            if (vm.IsDecoration) { vm.X = t.X; vm.Y = t.Y; vm.Moved = false; return vm; }

            if (occ)
            {
                try
                {
                    // Total is set before the lines are read, so it stays filled even when reading
                    // the lines fails and Who falls back to "Bezet".
                    vm.Total = t.Total;
                    var lines = t.GetLines();
                    if (lines.Count > 0)
                    {
                        var first = lines[0];
                        // Who comes from the first line: its full name, otherwise "Lid #" plus the
                        // member id, otherwise "Walk-in".
                        vm.Who = !string.IsNullOrWhiteSpace(first.FullName) ? first.FullName
                               : first.MemberId > 0 ? "Lid #" + first.MemberId : "Walk-in";
                        // het openingstijdstip = de vroegste regel op de tafel
                        var qtyByName = new Dictionary<string, int>();
                        var order = new List<string>();
                        DateTime earliest = first.CreatedOn;
                        PosTableLine earliestLine = first;
                        foreach (var l in lines)
                        {
                            string n = l.ItemName ?? string.Empty;
                            // Lines with the same item name are merged in order of first
                            // appearance; Cola 1, Bier 2, Cola 2 gives "3× Cola", "2× Bier". Null
                            // names are grouped under the empty string.
                            if (qtyByName.ContainsKey(n)) qtyByName[n] = qtyByName[n] + l.Quantity;
                            else { qtyByName[n] = l.Quantity; order.Add(n); }
                            // The strict < keeps the first line in list order on equal times; that
                            // line's CreatedBy is passed on as the opener.
                            if (l.CreatedOn < earliest) { earliest = l.CreatedOn; earliestLine = l; }
                        }
                        vm.Items = order.Select(n =>
                            (qtyByName[n] > 1 ? qtyByName[n] + "× " : "") + n).ToList();
                        vm.Opened = TableVm.FormatWhenWho(earliest, earliestLine.CreatedBy, cu.Now);
                        double mins = (cu.Now - earliest).TotalMinutes;
                        // Lines dated after cu.Now clamp to 0 minutes, and fractions are cut off:
                        // 90.7 becomes 90.
                        vm.Mins = mins > 0 ? (int)mins : 0;
                    }
                    else vm.Who = "Bezet";
                }
                catch { vm.Who = "Bezet"; }
            }

            // Non-decoration tables take their stored position; SpreadUnplaced may overwrite it
            // afterwards.
            vm.X = t.X; vm.Y = t.Y; vm.Moved = false;
            return vm;
        }
    }
}
