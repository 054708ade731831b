/*
 * Loads a set of STORDER rows into a data table and wraps each row that is not deleted in an
 * Order. The constructor used sets the date, owner and source fields, and Refresh chooses the fill
 * query from them. Refresh builds a new table and new Order objects each time. Delete marks a row
 * as deleted and removes its Order from Items, but the database changes only when Update sends the
 * table's pending changes. Items is read and changed under Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Orders : BaseEnumerable<Order>
    {
        /// <summary>
        /// Replaced by a new table on every Refresh; Order objects built earlier stay attached to
        /// the old table.
        /// </summary>
        private DataLayer.DLPos.STORDERDataTable mORDERs;
        private readonly DateTime? mDate;
        private readonly DateTime? mToDate;
        /// <summary>
        /// Set only by the owner/hours constructor and 0 otherwise.
        /// </summary>
        private readonly int mOwnerId;

        #region Enumerable Overrides
        protected override string TitleKey
        {
            get
            {
                return "lblOrders";
            }
        }

        protected override string SubtitleKey
        {
            get
            {
                return "lblOrdersInfo";
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the live table, so edits made through it are saved by Update.
        /// </summary>
        public DataLayer.DLPos.STORDERDataTable GetData
        {
            get
            {
                return mORDERs;
            }
        }

        public bool Contains(int id)
        {
            return (mORDERs.FindByorder_id(id) != null);
        }

        public bool IsChanged
        {
            get
            {
                // GetChanges includes added, changed and deleted rows, so IsChanged is true after
                // a Delete until Update runs.
                DataTable changes = mORDERs.GetChanges();
                return (changes != null && changes.Rows.Count > 0);
            }
        }
        #endregion

        /// <summary>
        /// Set only by the owner/hours constructor. When it is set, Refresh uses FillByParms and
        /// ignores the date fields; an empty source takes the owner's orders of every source.
        /// </summary>
        private readonly string mCreatedBy;

        #region Constructors
        public Orders(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            // With no filter fields set, Refresh uses the plain Fill query.
            Refresh();
        }

        public Orders(ConnectedUser aConnectedUser, DateTime aDate)
            : base(aConnectedUser)
        {
            mDate = aDate;
            Refresh();
        }

        public Orders(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo)
            : base(aConnectedUser)
        {
            mDate = aFrom;
            mToDate = aTo;
            Refresh();
        }

        public Orders(ConnectedUser aConnectedUser, int ownerId, int hours, string aCreatedBy = "")
            : base(aConnectedUser)
        {
            // The start date is the current time minus the given hours, e.g. 24 hours gives the
            // same moment yesterday.
            mDate = this.ConnectedUser.Now.AddHours(-hours);
            // aCreatedBy defaults to "", which is non-null and selects FillByParms; passing null
            // makes Refresh use FillByDate with mDate instead.
            mCreatedBy = aCreatedBy;
            mOwnerId = ownerId;
            Refresh();
        }
        #endregion

        #region Readonly-data
        public void Refresh()
        {
            mORDERs = new DataLayer.DLPos.STORDERDataTable();
            // The branch order matters: a set source wins over the date fields, and a date range
            // wins over a single date.
            if (mCreatedBy != null)
            {
                using (DataLayer.DLPosTableAdapters.STORDERTableAdapter ta = TableAdapters.OrderTableAdapter)
                {
                    ta.FillByParms(mORDERs, mOwnerId, (DateTime)mDate, mCreatedBy);
                }
            }
            else if (mDate.HasValue && mToDate.HasValue)
            {
                using (DataLayer.DLPosTableAdapters.STORDERTableAdapter ta = TableAdapters.OrderTableAdapter)
                {
                    ta.FillByDates(mORDERs, (DateTime)mDate, (DateTime)mToDate);
                }
            }
            else if (mDate.HasValue)
            {
                using (DataLayer.DLPosTableAdapters.STORDERTableAdapter ta = TableAdapters.OrderTableAdapter)
                {
                    ta.FillByDate(mORDERs, (DateTime)mDate);
                }
            }
            else
            {
                using (DataLayer.DLPosTableAdapters.STORDERTableAdapter ta = TableAdapters.OrderTableAdapter)
                {
                    ta.Fill(mORDERs);
                }
            }
            // Items is rebuilt after every fill so it matches the new table.
            BuildItems();
        }

        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DataLayer.DLPos.STORDERRow row in mORDERs.Rows)
                {
                    // Rows marked as deleted get no Order object.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Order(ConnectedUser, row));
                    }
                }
            }

        }
        #endregion

        #region Delete
        public bool Delete(int id)
        {
            DataLayer.DLPos.STORDERRow row = mORDERs.FindByorder_id(id);
            if (row != null)
            {
                lock (Lock)
                {
                    Order list = Items.FirstOrDefault(x => x.Id == id);
                    if (list != null)
                    {
                        Items.Remove(list);
                    }
                }
                // Marks the row for deletion in the table only; nothing is deleted in the database
                // until Update.
                row.Delete();
            }
            // Returns true even when no order with this id is loaded.
            return true;
        }
        #endregion

        #region Update
        public void Update()
        {
            using (DataLayer.DLPosTableAdapters.STORDERTableAdapter ta = TableAdapters.OrderTableAdapter)
            {
                // Sends every pending insert, change and delete in the table to the database.
                ta.Update(mORDERs);
            }
        }
        #endregion

        public Order FindById(int id)
        {
            lock (Lock)
            {
                // Searches the Order objects in Items, not the data table.
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }
    }
}
