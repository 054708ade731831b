/*
 * Holds the layout groups of one layout, or of all layouts when the layout id is 0, in a typed
 * table with a wrapper list rebuilt after each load or add. mLayoutId decides both what Refresh
 * loads and which layout the lookups search. FindByLayoutAndGroupId overwrites it, which changes
 * later lookups and reloads.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer {
    public class LayoutGroups : BaseEnumerable<LayoutGroup> {
        private DataLayer.DLPos.STPOSLAYOUTGROUPDataTable mLayoutGroups;
        public int mLayoutId = 0 ;
        public int GroupId = 0;

        public DataTable GetData(bool aWithBlank) => mLayoutGroups;
        /// <summary>
        /// One more than the current rows for that layout; for example, three rows give 4.
        /// </summary>
        public int Count(int aLayoutId) => mLayoutGroups.Select("layout_id = " + aLayoutId.ToString()).Length + 1;
        /// <summary>
        /// Always false while mLayoutId is 0, so lookups on a collection loaded for all layouts
        /// find nothing.
        /// </summary>
        public bool Contains(int GroupId) => mLayoutId > 0 && mLayoutGroups.FindBylayout_idgroup_id(mLayoutId, GroupId) != null;

        public LayoutGroups(ConnectedUser aConnectedUser)
            : base(aConnectedUser) {
            Refresh();
        }
        public LayoutGroups(ConnectedUser aConnectedUser, int aLayoutId)
            : base(aConnectedUser) {
            mLayoutId = aLayoutId;
            Refresh();
        }
        public LayoutGroups(ConnectedUser aConnectedUser, ref DataLayer.DLPos.STPOSLAYOUTGROUPDataTable aData)
            : base(aConnectedUser) {
            mLayoutGroups = aData;
            ResetList();
        }
        public IEntity AddNew() {
            // The new row starts with layout and group 0, a one-by-one grid, and tab_seq one past
            // the table's row count (5 when four rows are loaded); it reaches the database only
            // through Update.
            var xRow = mLayoutGroups.NewSTPOSLAYOUTGROUPRow();
            xRow.layout_id = 0;
            xRow.columncount = 1;
            xRow.rowcount = 1;
            xRow.group_id = 0;
            xRow.tab_seq = mLayoutGroups.Count + 1;
            mLayoutGroups.Rows.Add(xRow);
            ResetList();
            return new LayoutGroup(ConnectedUser, xRow);
        }

        public void Refresh() {
            mLayoutGroups = new DataLayer.DLPos.STPOSLAYOUTGROUPDataTable();
            using (var TA = TableAdapters.PosLayoutGroupTableAdapter) {
                if (mLayoutId > 0) {
                    TA.Fill(mLayoutGroups, mLayoutId);
                } else {
                    TA.FillByAll(mLayoutGroups);
                }
                ResetList();
            }
        }

        private void ResetList() {
            lock (Lock) {
                Items.Clear();
                foreach (var xRow in mLayoutGroups.Rows.OfType<DataLayer.DLPos.STPOSLAYOUTGROUPRow>()) {
                    if (xRow.RowState != DataRowState.Deleted) {
                        Items.Add(new LayoutGroup(ConnectedUser, xRow));
                    }
                }
            }
        }
        public void Update() {
            using (var TA = TableAdapters.PosLayoutGroupTableAdapter) {
                TA.Update(mLayoutGroups);
                // Saving reloads from the database, so LayoutGroup objects obtained earlier still
                // point at the old rows.
                Refresh();
            }
        }

        public LayoutGroup FindById(int GroupId) {
            if (Contains(GroupId)) {
                // Each call builds a new wrapper around the same row.
                return new LayoutGroup(ConnectedUser, mLayoutGroups.FindBylayout_idgroup_id(mLayoutId, GroupId));
            }
            return null;
        }
        public LayoutGroup FindByLayoutAndGroupId(int LayoutId, int GroupId) {
            mLayoutId = LayoutId;
            if (Contains(GroupId)) {
                return new LayoutGroup(ConnectedUser, mLayoutGroups.FindBylayout_idgroup_id(mLayoutId, GroupId));
            }
            return null;
        }

        public List<LayoutGroup> List {
            get {
                lock (Lock) {
                    return Items.ToList();
                }
            }
        }
    }
}
