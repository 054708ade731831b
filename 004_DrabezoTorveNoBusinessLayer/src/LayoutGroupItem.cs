/*
 * Exposes layout cells, each placing one POS item at a row and column with spans, optional colours
 * and a name flag, plus a collection that loads, edits and saves these rows through the layout
 * item table adapter. The collection keeps one typed table and rebuilds its wrapper list from it
 * after each load, add or delete. Wrappers read and write those same rows, and access to the list
 * is guarded by Lock.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer {
    public class LayoutGroupItem : BusinessObject {
        private readonly DataLayer.DLPos.STPOSLAYOUTGROUPITEMRow mRow;
        private PosItem _posItem;
        public LayoutGroupItem(ConnectedUser aConnectedUser, DataLayer.DLPos.STPOSLAYOUTGROUPITEMRow aRow) {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public int ItemId {
            get => mRow.item_id;
            set => mRow.item_id = value;
        }
        public int LayoutId {
            get => mRow.layout_id;
            set => mRow.layout_id = value;
        }
        public int GroupId {
            get => mRow.group_id;
            set => mRow.group_id = value;
        }
        public int Column {
            get => mRow.column;
            set => mRow.column = value;
        }
        public int Row {
            get => mRow.row;
            set => mRow.row = value;
        }
        public int RowSpan {
            get => mRow.rowspan;
            set => mRow.rowspan = value;
        }
        public int ColumnSpan {
            get => mRow.columnspan;
            set => mRow.columnspan = value;
        }
        /// <summary>
        /// The typed getter throws when the column holds a database null, so check HasForeColor
        /// first; the same holds for BackGroundColor with HasBackGroundColor.
        /// </summary>
        public int ForeColor {
            get => mRow.forecolor;
            set => mRow.forecolor = value;
        }

        public void SetForeColorNull() {
            mRow.SetforecolorNull();
        }
        public void SetBackgroundColorNull() {
            mRow.SetbackgroundcolorNull();
        }

        public int BackGroundColor {
            get => mRow.backgroundcolor;
            set => mRow.backgroundcolor = value;
        }
        public bool ShowName {
            // A database null reads as false rather than throwing.
            get => !mRow.Isshow_nameNull() && mRow.show_name;
            set => mRow.show_name = value;
        }
        public bool HasBackGroundColor => !mRow.IsbackgroundcolorNull();
        public bool HasForeColor => !mRow.IsforecolorNull();

        public void Update() {
            using (var TA = TableAdapters.PosLayoutItemTableAdapter) {
                TA.Update(mRow);
            }
        }
        /// <summary>
        /// Looked up once from the user's POS items and cached, so changing ItemId later does not
        /// refresh it.
        /// </summary>
        public PosItem PosItem => _posItem ?? (_posItem = ConnectedUser.PosItems.FindById(ItemId));
    }
    public class LayoutGroupItems : BaseEnumerable<LayoutGroupItem> {
        private DataLayer.DLPos.STPOSLAYOUTGROUPITEMDataTable mLayoutGroupItems;

        public DataTable GetData(bool aWithBlank) => mLayoutGroupItems;
        public LayoutGroupItems(ConnectedUser aConnectedUser)
            : base(aConnectedUser) {
            Refresh();
        }
        /// <summary>
        /// Works on the caller's table rather than a copy, so rows added or deleted here appear in
        /// that table too.
        /// </summary>
        public LayoutGroupItems(ConnectedUser aConnectedUser, ref DataLayer.DLPos.STPOSLAYOUTGROUPITEMDataTable aData)
            : base(aConnectedUser) {
            mLayoutGroupItems = aData;
            ResetList();
        }
        public LayoutGroupItems(ConnectedUser aConnectedUser, int aLayoutId, int aGroupId)
            : base(aConnectedUser) {
            mLayoutGroupItems = new DataLayer.DLPos.STPOSLAYOUTGROUPITEMDataTable();
            using (var TA = TableAdapters.PosLayoutItemTableAdapter) {
                // The adapter takes the group id before the layout id.
                TA.FillByGroupId(mLayoutGroupItems, aGroupId, aLayoutId);
            }
            ResetList();
        }

        public void Refresh() {
            mLayoutGroupItems = new DataLayer.DLPos.STPOSLAYOUTGROUPITEMDataTable();
            using (var TA = TableAdapters.PosLayoutItemTableAdapter) {
                TA.FillByAll(mLayoutGroupItems);
            }
            ResetList();
        }

        /// <summary>
        /// Rows marked Deleted are skipped, so a removed cell leaves the list at once even though
        /// the database row stays until Update.
        /// </summary>
        private void ResetList() {
            lock (Lock) {
                Items.Clear();
                foreach (var xRow in mLayoutGroupItems.Rows.OfType<DataLayer.DLPos.STPOSLAYOUTGROUPITEMRow>()) {
                    if (xRow.RowState != DataRowState.Deleted) {
                        Items.Add(new LayoutGroupItem(ConnectedUser, xRow));
                    }
                }
            }
        }

        /// <summary>
        /// After saving, Refresh reloads every item of every layout, even when this collection was
        /// built for one group, and wrappers handed out earlier keep pointing at the old rows.
        /// </summary>
        public void Update() {
            using (var TA = TableAdapters.PosLayoutItemTableAdapter) {
                TA.Update(mLayoutGroupItems);
                Refresh();
            }
        }

        public List<LayoutGroupItem> List {
            get {
                lock (Lock) {
                    // Returns a snapshot, so later changes to the collection don't alter the
                    // returned list.
                    return Items.ToList();
                }
            }
        }

        /// <summary>
        /// Acts as an upsert on layout, group and item: an existing row is overwritten in place,
        /// otherwise a new row is filled, and a null colour stores a database null. For example,
        /// two calls with the same three ids and different columns leave one row holding the second
        /// column.
        /// </summary>
        public void AddNew(int aLayoutId, int aGroupId, int aItemId, int aColumn, int aRow, int aColumnSpan, int aRowSpan, bool aShowName, int? aForeColor, int? aBackgroundColor) {
            DataLayer.DLPos.STPOSLAYOUTGROUPITEMRow xRow;
            if (mLayoutGroupItems.FindBylayout_idgroup_iditem_id(aLayoutId, aGroupId, aItemId) != null) {
                xRow = mLayoutGroupItems.FindBylayout_idgroup_iditem_id(aLayoutId, aGroupId, aItemId);
            } else {
                xRow = mLayoutGroupItems.NewSTPOSLAYOUTGROUPITEMRow();
            }

            xRow.layout_id = aLayoutId;
            xRow.group_id = aGroupId;
            xRow.column = aColumn;
            xRow.row = aRow;
            xRow.columnspan = aColumnSpan;
            xRow.rowspan = aRowSpan;
            xRow.show_name = aShowName;
            xRow.item_id = aItemId;
            if (aForeColor.HasValue) {
                xRow.forecolor = aForeColor.Value;
            } else {
                xRow.SetforecolorNull();
            }
            if (aBackgroundColor.HasValue) {
                xRow.backgroundcolor = aBackgroundColor.Value;
            } else {
                xRow.SetbackgroundcolorNull();
            }
            // Only a new row needs adding and a list rebuild, because an existing row is already
            // wrapped.
            if (mLayoutGroupItems.FindBylayout_idgroup_iditem_id(aLayoutId, aGroupId, aItemId) == null) {
                mLayoutGroupItems.Rows.Add(xRow);
                ResetList();
            }
        }
        public void Delete(int aLayoutId, int aGroupId, int aItemid) {
            if (mLayoutGroupItems.FindBylayout_idgroup_iditem_id(aLayoutId, aGroupId, aItemid) != null) {
                // Marks the row deleted so Update removes it from the database; a row added but
                // never saved leaves the table at once, and an absent key does nothing.
                mLayoutGroupItems.FindBylayout_idgroup_iditem_id(aLayoutId, aGroupId, aItemid).Delete();
                ResetList();
            }
        }

        public List<LayoutGroupItem> LayoutItems(int aLayoutId, int aGroupId) {
            var xResult = new List<LayoutGroupItem>();
            foreach (var xRow in mLayoutGroupItems) {
                if (xRow.RowState != DataRowState.Deleted && xRow.layout_id == aLayoutId & xRow.group_id == aGroupId) {
                    xResult.Add(new LayoutGroupItem(ConnectedUser, xRow));
                }
            }
            return xResult;
        }
    }
}
