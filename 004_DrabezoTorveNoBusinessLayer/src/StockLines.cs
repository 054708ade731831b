/*
 * Loads stock rows for one owner, either for a single item or, when built without an item id, for
 * every item. The rows are exposed as StockLine objects kept in Items under Lock. Refresh replaces
 * the table and rebuilds the list from its non-deleted rows, and GetData returns whichever table
 * object is current.
 */
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class StockLines : BaseEnumerable<StockLine>
    {
        #region Declaration

        private STSTOCKDataTable mStockLines = new STSTOCKDataTable();
        private readonly int mItemId;
        private readonly int mOwnerId;

        #endregion

        #region Data providers

        public System.Data.DataTable GetData(bool aWithBlank = false)
        {
            return mStockLines;
        }

        public StockLine this[int index] => Items[index];

        /// <summary>
        /// GetChanges gives null when nothing changed, and the comparison against null is false.
        /// </summary>
        public bool IsChanged => mStockLines.GetChanges()?.Rows.Count > 0;
        
        #endregion

        public StockLines(ConnectedUser aConnectedUser, int aOwnerId = 0) : base(aConnectedUser)
        {
            // 999999 makes Refresh fill every item of the owner instead of a single item.
            mItemId = 999999;
            mOwnerId = aOwnerId;
            Refresh();
        }

        public StockLines(ConnectedUser aConnectedUser, int aItemId, int aOwnerId) : base(aConnectedUser)
        {
            mItemId = aItemId;
            mOwnerId = aOwnerId;
            Refresh();
        }

        public void Refresh()
        {
            // An item id of zero or below leaves the existing table and list as they are.
            if (mItemId <= 0) return;

            // A new table object is made each time, so a table handed out earlier by GetData keeps
            // its old rows.
            mStockLines = new STSTOCKDataTable();
            if (mItemId != 999999)
            {
                using (var adapter = TableAdapters.StockTableAdapter)
                {
                    adapter.FillById(mStockLines, mItemId, mOwnerId);
                }
            }
            else
            {
                using (var adapter = TableAdapters.StockTableAdapter)
                {
                    adapter.Fill(mStockLines, mOwnerId);
                }
            }
            ResetList();
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STSTOCKRow row in mStockLines.Rows)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new StockLine(row, ConnectedUser));
                    }
                }
            }
        }

        public StockLine AddNew()
        {
            var StockLine = mStockLines.NewSTSTOCKRow();
            // The new row goes into the table but not into Items, and its StockLine has no
            // connected user.
            StockLine.stock_value = default;
            mStockLines.Rows.Add(StockLine);

            return new StockLine(StockLine);
        }

        public bool Delete(int aId)
        {
            return false;
        }

        public void Update()
        {
        }

        public bool Contains(int aId)
        {
            return false;
        }

        public StockLine FindById(int aId, int aOwnerId)
        {
            if (Contains(aId))
            {
                return new StockLine(mStockLines.FindByitem_idowner(aId,aOwnerId), ConnectedUser);
            }

            return null;
        }

        public List<StockLine> List
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy taken under the lock.
                    return Items.ToList();
                }
            }
        }
    }
}
