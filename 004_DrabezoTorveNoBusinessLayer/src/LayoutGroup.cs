/*
 * Wraps one layout group row, giving typed access to its layout and group ids, tab sequence and
 * grid size, and saving or deleting it through the layout group table adapter. It is built either
 * around a row the caller already holds, or by loading every group of a layout and picking one
 * pair. Its cell items are loaded lazily and cached until RefreshLayoutItems is called.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer {
    public class LayoutGroup : BusinessObject, IEntity {
        private readonly DataLayer.DLPos.STPOSLAYOUTGROUPRow mRow;
        private DataLayer.DLPos.STPOSLAYOUTGROUPDataTable mPosLayoutGgroup;

        private List<LayoutGroupItem> _layoutItems;
        /// <summary>
        /// Loaded on first read for this LayoutId and GroupId and then kept, so later database
        /// changes show only after RefreshLayoutItems clears the cache.
        /// </summary>
        public List<LayoutGroupItem> LayoutItems => _layoutItems ?? (_layoutItems = new LayoutGroupItems(ConnectedUser, LayoutId, GroupId).List);

        public void RefreshLayoutItems() {
            _layoutItems = null;
        }

        public LayoutGroup(ConnectedUser aConnectedUser, DataLayer.DLPos.STPOSLAYOUTGROUPRow aRow) {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public LayoutGroup(ConnectedUser aConnectedUser, int aLayoutId, int aGroupId) {
            ConnectedUser = aConnectedUser;
            mPosLayoutGgroup = new DataLayer.DLPos.STPOSLAYOUTGROUPDataTable();
            using (var TA = TableAdapters.PosLayoutGroupTableAdapter) {
                TA.Fill(mPosLayoutGgroup,aLayoutId);
            }
            // Loads all groups of the layout and then looks up the pair; a missing pair raises
            // BLException with GroupNotFound instead of leaving mRow null.
            if (mPosLayoutGgroup.FindBylayout_idgroup_id(aLayoutId, aGroupId) == null) {
                throw new BLException(ReturnCodes.GroupNotFound);
            }
            mRow = mPosLayoutGgroup.FindBylayout_idgroup_id(aLayoutId, aGroupId);
        }

        public bool TableBookerVisible {
            get {
                // An empty parameter, or one with characters other than letters, digits,
                // underscore, dot and brackets, means visible. Otherwise the value is called as a
                // database function with GroupId, and only a scalar whose text is 1 means visible.
                var xResult = GetParameterValue("function_layoutgroup_tablebooker");
                if (xResult.Length == 0) {
                    return true;
                }
                if (!Regex.IsMatch(xResult, @"^[A-Za-z0-9_\.\[\]]+$")) {
                    return true;
                }
                using (var conn = ConnectedUser.GetConnection()) {
                    using (var comm = conn.CreateCommand()) {
                        comm.CommandText = string.Format("SELECT {0}({1})", xResult, GroupId);
                        return comm.ExecuteScalar().ToString() == "1";
                    }
                }
            }
        }

        public int LayoutId {
            get => mRow.layout_id;
            set => mRow.layout_id = value;
        }
        public int GroupId {
            get => mRow.group_id;
            set => mRow.group_id = value;
        }
        public int SequenceNo {
            get => mRow.tab_seq;
            set => mRow.tab_seq = value;
        }
        public int ColumnCount {
            get => mRow.columncount;
            set => mRow.columncount = value;
        }
        public int RowCount {
            get => mRow.rowcount;
            set => mRow.rowcount = value;
        }
        /// <summary>
        /// Present for IEntity; reading Id or Description always throws.
        /// </summary>
        public int Id { get { throw new NotSupportedException(); } }
        public string Description { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        public ReturnModel Update(string aEmployee = "") {
            using (var TA = TableAdapters.PosLayoutGroupTableAdapter) {
                TA.Update(mRow);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "") {
            using (var TA = TableAdapters.PosLayoutGroupTableAdapter) {
                // Deletes by key directly in the database, while mRow stays unchanged in memory.
                TA.Delete(LayoutId,GroupId);
                return true;
            }
        }
    }
}
