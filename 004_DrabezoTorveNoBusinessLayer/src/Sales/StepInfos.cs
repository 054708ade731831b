/*
 * Loads the whole STSTEPINFO table once in the constructor and keeps it as mData. Refresh rebuilds
 * the wrapped StepInfo list from that table without going back to the database.
 */
using System;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepInfos : BaseEnumerable<StepInfo>
    {
        private readonly STSTEPINFODataTable mData;

        public int StepInfoIdCreated { get; set; }

        public Exception StepInfoException { get; set; }

        public StepInfos(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            using (STSTEPINFOTableAdapter tableAdapter = TableAdapters.StepInfoTableAdapter)
            {
                mData = tableAdapter.GetData();
                Refresh();
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STSTEPINFORow row in mData.Rows)
                {
                    // Deleted rows stay in a DataTable until changes are accepted, so they are
                    // filtered out here.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new StepInfo(ConnectedUser, row));
                    }
                }
            }
        }

        public StepInfo FindById(int aId)
        {
            // Looks up the primary key in mData and returns a fresh wrapper, or null for an
            // unknown id, independent of what Items currently holds.
            STSTEPINFORow row = mData.FindByinfo_id(aId);
            return row != null ? new StepInfo(ConnectedUser, row) : null;
        }
    }
}
