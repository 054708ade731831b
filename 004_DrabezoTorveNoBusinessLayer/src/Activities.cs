/*
 * Holds Activity objects built from a typed STSET data table that a table adapter loads, and
 * offers lookups, filtered views, a global search and saving. Refresh reloads the table and swaps
 * both the table and Items under Lock. AddNew puts its rows into that same table, so Update can
 * send them through the adapter before reloading and logging field changes. Lookups and the
 * Contains flags read Items, while GetActiveData and SearchForGlobal query the table directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Activities : BaseEntities<Activity>
    {
        /// <summary>
        /// The single table behind Items; rows from AddNew and edits stay here until Update saves
        /// them.
        /// </summary>
        private STSETDataTable _data;

        protected override string TitleKey => "LBLPLANNERPROGRAMS";
        protected override string SubtitleKey => "lbladdeditactivities";

        public Activities(ConnectedUser connectedUser) : base(connectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Keeps the caller's table object rather than loading one, so edits made through these
        /// Activity objects land in the caller's rows.
        /// </summary>
        public Activities(ConnectedUser connectedUser, ref STSETDataTable data) : base(connectedUser)
        {
            _data = data;
            Items = data
                .Cast<STSETRow>()
                .Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => new Activity(connectedUser, r))
                .ToList();
        }

        public override void Refresh()
        {
            using (var taSet = TableAdapters.SetTableAdapter)
            {
                // The list is built before Lock is taken, so readers see either the old or the new
                // pair of table and Items.
                var dt = taSet.GetData();
                var list = dt.Cast<STSETRow>()
                             .Where(r => r.RowState != DataRowState.Deleted)
                             .Select(r => new Activity(ConnectedUser, r))
                             .ToList();
                lock (Lock)
                {
                    _data = dt;
                    Items = list;
                }
            }
        }

        public override DataTable GetData(bool aWithBlank = false) => _data;

        public STSETDataTable GetActiveData(string aKeepSetId = null)
        {
            // Works on a copy so _data is untouched. The loop runs backwards because deleting an
            // Added row removes it outright and would shift later indexes. AcceptChanges then
            // drops rows marked Deleted. aKeepSetId matches case-sensitively here, unlike
            // GetActiveList.
            var temp = (STSETDataTable)_data.Copy();
            for (int i = temp.Rows.Count - 1; i >= 0; i--)
            {
                var row = (STSETRow)temp.Rows[i];
                if (row.RowState == DataRowState.Deleted) continue;
                if (!row.active)
                {
                    if (string.IsNullOrEmpty(aKeepSetId) || row.set_id != aKeepSetId)
                        row.Delete();
                }
            }
            temp.AcceptChanges();
            return temp;
        }

        public override Activity AddNew()
        {
            // InitDefaults gives each listed column a value before the row joins the table; the
            // new row is then inserted by the next Update.
            var row = _data.NewSTSETRow();
            InitDefaults(row);
            _data.Rows.Add(row);
            var a = new Activity(ConnectedUser, row);
            lock (Lock) Items.Add(a);
            return a;
        }

        public override void Update()
        {
            // Changes are captured first because the adapter's Update accepts changes and Refresh
            // replaces _data, which loses the original values. Only Modified rows are logged, not
            // added ones. An owner_id that is not an int, such as DBNull, is logged as 0.
            var pendingChanges = new List<(int id, int userId, List<(string field, string oldVal, string newVal)> changes)>();
            foreach (STSETRow r in _data.Rows)
            {
                if (r.RowState == DataRowState.Modified)
                    pendingChanges.Add((r.program_id, (r["owner_id"] is int i ? i : 0), BusinessObject.CollectRowChanges(r)));
            }

            using (var ta = TableAdapters.SetTableAdapter)
            {
                ta.Update(_data);
                // Refresh swaps in a new table, so Activity objects obtained earlier still point
                // at rows of the old table.
                Refresh();
                foreach (var (id, userId, changes) in pendingChanges)
                    WriteChangeLog("ACTIVITY", id, null, changes, userId);
            }
        }

        public override bool Delete(int aId) => false;

        public bool Exists(string setId)
        {
            // The typed key lookup returns null when no row has this set_id.
            var rows = _data.FindByset_id(setId);
            return rows != null;
        }

        public Activity FindById(string aSetId) => FindBySetId(aSetId);

        public Activity FindBySetId(string setId)
        {
            if (string.IsNullOrWhiteSpace(setId)) return null;
            lock (Lock) return Items.FirstOrDefault(a => string.Equals(a.SetId, setId, StringComparison.OrdinalIgnoreCase));
        }

        public Activity FindByActivityId(int id)
        {
            lock (Lock) return Items.FirstOrDefault(a => a.Id == id);
        }

        public List<Activity> GetActiveList(string aKeepSetId = null)
        {
            lock (Lock) return Items.Where(a => a.Active || (!string.IsNullOrEmpty(aKeepSetId) && string.Equals(a.SetId, aKeepSetId, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        public List<Activity> FindByGroupId(int groupId)
        {
            // A groupId of 0 returns every activity.
            lock (Lock) return Items.Where(a => groupId == 0 || a.GroupId == groupId).ToList();
        }

        public List<Activity> GetActivityList()
        {
            lock (Lock) return Items.ToList();
        }

        public List<SearchHit> SearchForGlobal(string aQuery, int aLimit)
        {
            var result = new List<SearchHit>();
            if (string.IsNullOrWhiteSpace(aQuery)) return result;
            // Quotes are doubled and %, *, [ and ] are bracketed so the Select filter matches them
            // literally; for example, 50% becomes 50[%] inside '%...%'.
            var term = string.Concat(aQuery.Trim().Replace("'", "''").Select(c => c == '%' || c == '*' || c == '[' || c == ']' ? "[" + c + "]" : c.ToString()));

            string filter = $"set_id LIKE '%{term}%'";
            // A numeric query also matches by id; for example, 12 finds set_ids containing 12 or
            // program_id 12.
            if (int.TryParse(aQuery.Trim(), out var n))
                filter += $" OR program_id = {n}";

            lock (Lock)
            {
                foreach (STSETRow row in _data.Select(filter))
                {
                    var grp = ConnectedUser.ActivityGroups.FindById(row.group_id);
                    result.Add(new SearchHit
                    {
                        Id = row.program_id.ToString(),
                        Title = row.set_id,
                        Subtitle = string.IsNullOrWhiteSpace(grp?.Description) ? "Class" : grp.Description
                    });
                    // The check follows the add, so a limit of 0 or less still returns one hit.
                    if (result.Count >= aLimit) break;
                }
            }
            return result;
        }

        public bool ContainsAutoCancel
        {
            // Null or zero minutes do not count as auto-cancel.
            get { lock (Lock) return Items.Any(a => a.AutoCancelMinutes.HasValue && a.AutoCancelMinutes.Value > 0); }
        }

        public bool ContainsPPU
        {
            get { lock (Lock) return Items.Any(a => a.PayPerUse); }
        }

        public bool ContainsRating
        {
            get { lock (Lock) return Items.Any(a => a.RatingDays > 0); }
        }

        private static void InitDefaults(STSETRow r)
        {
            r.set_id = string.Empty;
            r.check_min_items = default;
            r.reminder_hours = 0;
            r.lookup_date = false;
            r.duration_minutes = 0;
            r.deduct_credit = false;
            r.cancel_until = 0;
            r.contact_nbr = 0;
            r.contact_minutes = 0;
            r.color = 0;
            r.vat = 0;
            r.revenue_id = 0;
            r.item_type = 0;
            r.mandatory_2nd_member = false;
            r.group_id = 0;
            r.min_items = 0;
            r.max_available = 0;
            r.cost_1 = 0;
            r.cost_2 = 0;
            r.cost_3 = 0;
            r.min_age = 0;
            r.max_age = 0;
            r.private_item = false;
        }
    }
}
