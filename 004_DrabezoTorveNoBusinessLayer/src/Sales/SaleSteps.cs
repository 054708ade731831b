/*
 * Loads all step rows of one sale once and keeps SaleStep wrappers in Items, ordered by
 * salestep_id and guarded by Lock. FindById looks up the cached table directly, not Items.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Sales;
using System;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SaleSteps : BaseEnumerable<SaleStep>
    {
        public int mSaleStepIdCreated;
        public Exception SaleStepException;
        private readonly DLSales.STSALESTEPDataTable mData;

        public SaleSteps(ConnectedUser aConnectedUser, int aSaleId) : base(aConnectedUser)
        {
            using (var TableAdapter = TableAdapters.SaleStepTableAdapter)
            {

                mData = TableAdapter.GetDataBySaleId(aSaleId);
                ResetList();

            }

        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                // An empty filter with the sort "salestep_id" returns every row in ascending id
                // order, so Items follows id order whatever order the query returned.
                foreach (DLSales.STSALESTEPRow Row in mData.Select("", "salestep_id"))
                {
                    if (Row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new SaleStep(ConnectedUser, Row));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the table's primary-key lookup and returns a new wrapper around the cached row, or
        /// null for an id not loaded for this sale.
        /// </summary>
        public SaleStep FindById(int aid)
        {
            var lRow = mData.FindBysalestep_id(aid);
            return lRow == null ? null : new SaleStep(ConnectedUser, lRow);

        }
    }
}
