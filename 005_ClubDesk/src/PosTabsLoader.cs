/*
 * Builds the open-tab cards from the lines on POS table 1. Lines without an employee id are
 * grouped per member id, and those with one are grouped per employee. Build then turns each group
 * into a card with its earliest line time, item count, total and per-line badges. A failure
 * reading the table or its lines returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    internal static class PosTabsLoader
    {
        public static List<TabVm> LoadOpenTabs(ConnectedUser cu)
        {
            DebugLog.Method();
            var tabs = new List<TabVm>();
            if (cu == null) return tabs;

            PosTable table;
            try { table = cu.PosTables?.FindById(1); }
            catch { table = null; }
            if (table == null) return tabs;

            List<PosTableLine> lines;
            try { lines = table.GetLines(); }
            catch { return tabs; }

            // Members.
            foreach (var g in lines.Where(l => !l.EmpId.HasValue).GroupBy(l => l.MemberId))
            {
                var first = g.First();
                // A member id of zero or less is shown as a walk-in card.
                bool walkin = g.Key <= 0;
                string name = !string.IsNullOrWhiteSpace(first.FullName)
                    ? first.FullName : (walkin ? "Walk-in" : "Lid #" + g.Key);
                // The "m" and "e" prefixes keep a member and an employee with the same number from
                // sharing an id.
                tabs.Add(Build(walkin ? "walkin" : "member", "m" + g.Key, name, g.Key, null, g));
            }

            // Staff.
            foreach (var g in lines.Where(l => l.EmpId.HasValue).GroupBy(l => l.EmpId.Value))
            {
                string name;
                try { name = cu.Employees?.FindById(g.Key)?.FullName ?? ("Personeel #" + g.Key); }
                catch { name = "Personeel #" + g.Key; }
                tabs.Add(Build("staff", "e" + g.Key, name, 0, g.Key, g));
            }

            return tabs;
        }

        private static TabVm Build(string kind, string id, string name, int memberId, int? empId, IEnumerable<PosTableLine> g)
        {
            var tab = new TabVm { Id = id, Kind = kind, Name = name, MemberId = memberId, EmpId = empId };
            foreach (var l in g)
            {
                // Opened ends up as the earliest CreatedOn in the group.
                if (tab.Opened == null || l.CreatedOn < (DateTime)tab.Opened)
                    tab.Opened = l.CreatedOn;
                tab.Count += l.Quantity;
                tab.Total += l.Amount;
                // Each line adds one badge, for example quantity 3 of "Cola" gives "3× Cola".
                tab.Badges.Add((l.Quantity > 1 ? l.Quantity + "× " : "") + l.ItemName);
            }
            return tab;
        }
    }
}
