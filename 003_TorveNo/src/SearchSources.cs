/*
 * Builds ObservableCollection<MultiSelectItem> lists for the multi-select filters from the
 * connected user's lookup collections. Each source fills its list inside a try block, so an
 * exception while reading leaves the items added so far, possibly none, in the returned list. All
 * sources but Clubs sort by display text using the current culture, ignoring case; clubs and
 * invoice relations are also filtered by the current employee's club access, while inactive
 * employees and relations stay listed but flagged Inactive. Names turns any such list into an id
 * lookup, and TickFirstActive sets a default selection on one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Item lists for the multi-select search filters. A failing source yields what was read so far.
    /// </summary>
    public static class SearchSources
    {
        /// <summary>
        /// Clubs keep the order of aUser.Clubs; only clubs with a positive id that are active are
        /// offered.
        /// </summary>
        public static ObservableCollection<MultiSelectItem> Clubs(ConnectedUser aUser)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                var employee = aUser.CurrentEmployee;
                foreach (Club club in aUser.Clubs)
                {
                    if (club.Id > 0 && club.Active)
                    {
                        // With no current employee there is no access check, so every active club
                        // with a positive id is listed.
                        if (employee == null || employee.HasClubAccess(club.Id))
                            items.Add(new MultiSelectItem { Id = club.Id, Text = club.Description });
                    }
                }
            }
            catch
            {
            }
            return items;
        }

        /// <summary>
        /// aWhere is an optional extra filter applied after the positive-id check; inactive
        /// employees are kept but marked Inactive so they can be shown differently.
        /// </summary>
        public static ObservableCollection<MultiSelectItem> Employees(ConnectedUser aUser, Func<Employee, bool> aWhere = null)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                foreach (var employee in aUser.Employees.Cast<Employee>()
                             .Where(e => e.Id > 0 && (aWhere == null || aWhere(e)))
                             .OrderBy(e => e.FullName, StringComparer.CurrentCultureIgnoreCase))
                {
                    items.Add(new MultiSelectItem { Id = employee.Id, Text = employee.FullName, Inactive = !employee.Active });
                }
            }
            catch
            {
            }
            return items;
        }

        public static ObservableCollection<MultiSelectItem> InvoiceRelations(ConnectedUser aUser)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                // Falls back to 0 as the club id when the user has no current club.
                int clubId = aUser.CurrentClub?.Id ?? 0;
                foreach (var relation in aUser.InvoiceRelations.Cast<InvoiceRelation>()
                             .OrderBy(r => r.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    // Access is checked once against the current club and current employee, unlike
                    // Clubs, which checks the employee per club.
                    if (relation.HasClubAccess(clubId, aUser.CurrentEmployee))
                        items.Add(new MultiSelectItem { Id = relation.Id, Text = relation.Description, Inactive = !relation.Active });
                }
            }
            catch
            {
            }
            return items;
        }

        public static ObservableCollection<MultiSelectItem> InvoiceStatuses(ConnectedUser aUser)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                // Statuses with an id of zero or less are left out.
                foreach (var status in aUser.InvoiceStatusses.Cast<InvoiceStatus>()
                             .Where(s => s.Id > 0)
                             .OrderBy(s => s.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    items.Add(new MultiSelectItem { Id = status.Id, Text = status.Description });
                }
            }
            catch
            {
            }
            return items;
        }

        public static ObservableCollection<MultiSelectItem> PayMethods(ConnectedUser aUser)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                // No id filter here, so pay methods with any id value are listed.
                foreach (var payMethod in aUser.PayMethods.Cast<PayMethod>()
                             .OrderBy(p => p.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    items.Add(new MultiSelectItem { Id = payMethod.Id, Text = payMethod.Description });
                }
            }
            catch
            {
            }
            return items;
        }

        public static ObservableCollection<MultiSelectItem> PosPoints(ConnectedUser aUser)
        {
            // The fixed first entry with Id 0 is added before the try block and outside the sort,
            // so it always stays at the top and the list is never empty, even when reading the
            // points fails.
            var items = new ObservableCollection<MultiSelectItem> { new MultiSelectItem { Id = 0, Text = "TorveNo" } };
            try
            {
                foreach (var posPoint in aUser.PosPoints.Cast<PosPoint>()
                             .OrderBy(p => p.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    items.Add(new MultiSelectItem { Id = posPoint.Id, Text = posPoint.Description });
                }
            }
            catch
            {
            }
            return items;
        }

        public static ObservableCollection<MultiSelectItem> CalendarGroups(ConnectedUser aUser)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                // Groups come from CalendarGroupList directly, without a Cast, and non-positive
                // ids are dropped.
                foreach (var group in aUser.CalendarGroups.CalendarGroupList
                             .Where(g => g.Id > 0)
                             .OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    items.Add(new MultiSelectItem { Id = group.Id, Text = group.Description });
                }
            }
            catch
            {
            }
            return items;
        }

        public static ObservableCollection<MultiSelectItem> Rooms(ConnectedUser aUser)
        {
            var items = new ObservableCollection<MultiSelectItem>();
            try
            {
                // Rooms with an id of zero or less are left out.
                foreach (var room in aUser.Rooms.Cast<Room>()
                             .Where(r => r.Id > 0)
                             .OrderBy(r => r.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    items.Add(new MultiSelectItem { Id = room.Id, Text = room.Description });
                }
            }
            catch
            {
            }
            return items;
        }

        /// <summary>Monday (1) through Sunday (7).</summary>
        public static ObservableCollection<MultiSelectItem> Weekdays()
        {
            // Ids follow array position plus one: lblmonday at index 0 becomes Id 1, lblSunday at
            // index 6 becomes Id 7; each text is looked up by its key through T.Get.
            return new ObservableCollection<MultiSelectItem>(
                new[] { "lblmonday", "lbltuesday", "lblwednesday", "lblthursday", "lblfriday", "lblsaturday", "lblSunday" }
                    .Select((k, i) => new MultiSelectItem { Id = i + 1, Text = T.Get(k) }));
        }

        /// <summary>Id to text lookup; the first item wins for a duplicate id.</summary>
        public static Dictionary<int, string> Names(IEnumerable<MultiSelectItem> aItems)
        {
            // Ids are grouped after Convert.ToInt32; for items (3,"A") then (3,"B"), the lookup
            // holds 3 → "A".
            return aItems.GroupBy(i => Convert.ToInt32(i.Id))
                         .ToDictionary(g => g.Key, g => g.First().Text);
        }

        /// <summary>Checks only the first active item.</summary>
        public static void TickFirstActive(IEnumerable<MultiSelectItem> aItems)
        {
            // Every item is assigned, so earlier ticks are cleared: for [inactive A, active B,
            // active C] only B ends up checked, and with no active item none is checked.
            bool ticked = false;
            foreach (var item in aItems)
            {
                item.IsChecked = !ticked && !item.Inactive;
                if (item.IsChecked)
                    ticked = true;
            }
        }
    }
}
