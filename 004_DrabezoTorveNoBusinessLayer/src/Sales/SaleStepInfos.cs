using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLCfgTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Sales;
using System;
using System.Data;
using System.Linq;


namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Config items of one sale loaded once in the constructor; Refresh rebuilds wrappers from the
    /// same table without a new query.
    /// </summary>
    public class SaleStepInfos : BaseEnumerable<SaleStepInfo>
    {

        private readonly DLSales.STSALESTEPINFODataTable _data;
        public int SaleStepInfoIdCreated;
        public Exception SaleStepInfoException;

        public SaleStepInfos(ConnectedUser connectedUser, int saleId) : base(connectedUser)
        {      
            using (var lAdapter = TableAdapters.SaleStepInfoTableAdapter)
            {
                _data = lAdapter.GetDataBySaleId(saleId);
                Refresh();
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLSales.STSALESTEPINFORow lRow in (_data as System.Data.DataTable).Rows)
                {
                    // Deleted rows are skipped because reading their columns would throw.
                    if (lRow.RowState != DataRowState.Deleted) Items.Add(new SaleStepInfo(ConnectedUser, lRow));
                }
            }
        }

        /// <summary>
        /// The sale id is matched as well, although every row comes from one sale's query.
        /// </summary>
        public SaleStepInfo FindById(int saleId, ConfigItemType configType)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.SaleId == saleId && x.ConfigType == configType);
            }
        }

    }
}
