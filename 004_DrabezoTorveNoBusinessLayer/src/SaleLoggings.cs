/*
 * Loads the history rows of one sale into a table and keeps a list of SaleLogging wrappers over
 * the rows that are still live. Delete marks a row, saves the whole table through the adapter and
 * rebuilds the list, so the list and the table stay in step.
 */
using Drabezo.TorveNo.DataLayer;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SaleLoggings : BaseEnumerable<SaleLogging>
    {
        public int SaleId { get; }

        private readonly DLSales.STSALEHISTORYDataTable _data;

        public SaleLoggings(ConnectedUser aConnectedUser, int aSaleId) : base(aConnectedUser)
        {
            SaleId = aSaleId;

            using (DLSalesTableAdapters.STSALEHISTORYTableAdapter ta = TableAdapters.SaleHistoryTableAdapter)
            {
                _data = ta.GetDataById(SaleId);
                Refresh();
            }
        }

        public DLSales.STSALEHISTORYDataTable GetData() => _data;

        public bool Delete(int aHistoryId)
        {
            // Returns false without saving when no row has that sequence number.
            var row = BusinessObject.FindHistoryRow(_data, "history_sequence_no", aHistoryId);
            if (row == null) return false;

            row.Delete();

            using (DLSalesTableAdapters.STSALEHISTORYTableAdapter ta = TableAdapters.SaleHistoryTableAdapter)
            {
                ta.Update(_data);
                Refresh();
                return true;
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLSales.STSALEHISTORYRow row in _data.Rows)
                {
                    // Deleted rows are skipped because their current values can no longer be read,
                    // which keeps a row removed by Delete out of the list.
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new SaleLogging(ConnectedUser, row));
                }
            }
        }
    }
}
