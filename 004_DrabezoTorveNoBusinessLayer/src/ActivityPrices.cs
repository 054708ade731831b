/*
 * Holds the price rows of one set in a typed table, with Items rebuilt from its current rows
 * ordered by seq_no, then description. AddNew and Delete only edit memory. Update snapshots
 * original and current values, saves the table, reloads it, and then records the differences in
 * the change log of the activity that owns the set. AllActiveBySetId loads every set's prices at
 * once and groups the active ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Microsoft.Data.SqlClient;

using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ActivityPrices : BaseEnumerable<ActivityPrice>
    {
        /// <summary>
        /// Replaced by Refresh, and Items always mirrors its current rows.
        /// </summary>
        private STSETPRICEDataTable _table;
        private readonly string _setId;


        protected override string TitleKey => "lblpricecategories";
        protected override string SubtitleKey => "msgpricecategoriesinfo";


        public ActivityPrices(ConnectedUser connectedUser, string setId) : base(connectedUser)
        {
            _setId = setId;
            Refresh();
        }

        public DataTable GetData() => _table;

        /// <summary>
        /// Discards unsaved changes, then rebuilds Items from the freshly filled table.
        /// </summary>
        public void Refresh()
        {
            _table = new STSETPRICEDataTable();
            using (STSETPRICETableAdapter lAdapter = TableAdapters.SetPriceTableAdapter)
            {
                lAdapter.FillBySetId(_table, _setId);
                ResetList();
            }
        }

        /// <summary>
        /// All ACTIVE ActivityPrices, keyed by set_id, one query for all activities + one pass.
        /// Rows are sorted by seq_no within each set.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<ActivityPrice>> AllActiveBySetId(ConnectedUser aConnectedUser)
        {
            // Keys ignore case, so "abc" and "ABC" share one list; with no user an empty map is
            // returned without a query.
            Dictionary<string, List<ActivityPrice>> lResult = new Dictionary<string, List<ActivityPrice>>(StringComparer.OrdinalIgnoreCase);
            if (aConnectedUser == null) return lResult;
            // The adapter is built straight from the user's connection string.
            using (STSETPRICETableAdapter lAdapter = new STSETPRICETableAdapter(aConnectedUser.ConnectionString))
            {
                foreach (STSETPRICERow lRow in lAdapter.GetData())
                {
                    // Inactive prices are left out, so a set whose prices are all inactive gets no
                    // key.
                    if (lRow.RowState == DataRowState.Deleted || !lRow.active) continue;
                    List<ActivityPrice> lList;
                    if (!lResult.TryGetValue(lRow.set_id, out lList))
                        lResult[lRow.set_id] = lList = new List<ActivityPrice>();
                    lList.Add(new ActivityPrice(aConnectedUser, lRow));
                }
                foreach (var lPair in lResult)
                    lPair.Value.Sort((x, y) => x.SequenceNo.CompareTo(y.SequenceNo));
                return lResult;
            }
        }

        public ActivityPrice FindById(int setPriceId)
        {
            lock (Lock) return Items.FirstOrDefault(x => x.Id == setPriceId);
        }

        public List<ActivityPrice> ActivePrices
        {
            // Returns a new list each call, safe to use outside the lock.
            get { lock (Lock) return Items.Where(x => x.Active).ToList(); }
        }

        public bool HasActive => ActivePrices.Count > 0;

        public ActivityPrice AddNew()
        {
            STSETPRICERow lRow = _table.NewSTSETPRICERow();
            lRow.set_id = _setId;
            lRow.description = string.Empty;
            lRow.cost = decimal.Zero;
            // Placed after the highest current sequence number.
            lRow.seq_no = NextSeqNo();
            lRow.active = true;
            _table.Rows.Add(lRow);
            ActivityPrice lItem = new ActivityPrice(ConnectedUser, lRow);
            lock (Lock) Items.Add(lItem);
            return lItem;
        }

        public bool Delete(int setPriceId)
        {
            STSETPRICERow lRow = _table.FindByset_price_id(setPriceId);
            if (lRow == null) return false;
            // An Added row disappears at once; a loaded row is marked deleted and removed on
            // Update. ResetList then drops it from Items, because deleted rows are not among the
            // current rows.
            lRow.Delete();
            ResetList();
            return true;
        }

        public void Update()
        {
            // Both snapshots are taken before saving, because the adapter accepts changes on
            // success, after which Original equals Current and the differences are gone.
            List<ChildState> lOld = PriceStates(DataRowVersion.Original);
            List<ChildState> lNew = PriceStates(DataRowVersion.Current);
            using (STSETPRICETableAdapter lAdapter = TableAdapters.SetPriceTableAdapter)
            {
                lAdapter.Update(_table);
                Refresh(); // re-read so new pricings get their ids
                Activity lActivity = ConnectedUser.Activities.FindBySetId(_setId);
                // Changes are logged only when the set belongs to a saved activity.
                if (lActivity != null && lActivity.Id > 0)
                    LogChildChanges("price", lOld, lNew,
                        (t, o, n) => WriteChangeLog("ACTIVITY", lActivity.Id, null, t, o, n, lActivity.OwnerId));
            }
        }

        private List<ChildState> PriceStates(DataRowVersion aVersion)
        {
            // Rows are matched by set_price_id, labelled by description, and compared on cost,
            // active and seq_no.
            return ChildStates(_table, aVersion, new[] { "set_price_id" },
                (r, v) => Cell(r, "description", v),
                new[] { "cost", "active", "seq_no" });
        }

        public bool IsChanged => _table?.GetChanges()?.Rows.Count > 0;

        /// <summary>
        /// Example: current seq_no values 1, 3 and 2 give 4, and an empty table gives 1; deleted
        /// rows are ignored, so a deleted top number can be reused.
        /// </summary>
        private int NextSeqNo()
        {
            int lMax = 0;
            foreach (STSETPRICERow r in _table.Select("", "", DataViewRowState.CurrentRows))
                lMax = Math.Max(lMax, r.seq_no);
            return lMax + 1;
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                // An empty filter selects every current row, sorted by seq_no and then
                // description.
                foreach (STSETPRICERow r in _table.Select("", "seq_no, description", DataViewRowState.CurrentRows))
                    Items.Add(new ActivityPrice(ConnectedUser, r));
            }
        }
    }
}
