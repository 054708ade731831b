using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMembersTableAdapters;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Step report rows, either for one lead or for a created-on range filtered by result type and
    /// owner.
    /// </summary>
    public class SaleStepReports : BaseEnumerable<SaleStepReport>
    {
        private readonly DLSales.STSALESTEPREPORTDataTable mData;

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while the list is
        /// reset.
        /// </summary>
        public List<SaleStepReport> ToList
        {
            get
            {
                lock (Lock)
                {
                    return Items.ToList();
                }
            }
        }

        public SaleStepReports(ConnectedUser aConnectedUser, int aLeadId) : base(aConnectedUser)
        {
            using (var TableAdapter = TableAdapters.SaleStepReportTableAdapter)
            {
                mData = TableAdapter.GetDataSaleid(aLeadId);
                ResetList();
            }

        }

        public SaleStepReports(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, int aResultType, int aOwnerId) : base(aConnectedUser)
        {
            // The table is built here and filled, unlike the lead constructor, which takes the
            // table the adapter returns.
            mData = new DLSales.STSALESTEPREPORTDataTable();
            using (var TableAdapter = TableAdapters.SaleStepReportTableAdapter)
            {

                TableAdapter.FillByCreatedOn(mData, aFrom, aTo, aResultType, aOwnerId);
                ResetList();

            }


        }


        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLSales.STSALESTEPREPORTRow Row in mData)
                {
                    // Deleted rows are left out so their columns are never read.
                    if (Row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new SaleStepReport(ConnectedUser, Row));
                    }
                }
            }
        }


    }
}
