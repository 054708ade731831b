/*
 * Holds the change history of one sales order as ChangeLogging items. The constructor fills a
 * private history table for the order id, and Refresh rebuilds the item list from that table under
 * Lock, skipping deleted rows. Delete marks one history row deleted, writes the table back through
 * the adapter and rebuilds the list.
 */
using System.Data;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderLoggings : BaseEnumerable<ChangeLogging>
    {
        public int SalesOrderId { get; }

        /// <summary>
        /// Returns the held table itself, not a copy, so changes made to it also change this
        /// object's data.
        /// </summary>
        public STSALESORDERHISTORYDataTable GetData()
        {
            return this._data;
        }

        private readonly STSALESORDERHISTORYDataTable _data = new DLPos.STSALESORDERHISTORYDataTable();

        public SalesOrderLoggings(ConnectedUser aConnectedUser, int aSalesOrderId) : base(aConnectedUser)
        {
            SalesOrderId = aSalesOrderId;
            using (var adapter = this.TableAdapters.SalesOrderHistoryTableAdapter)
            {
                adapter.FillById(_data, SalesOrderId);
                Refresh();
            }

        }

        public bool Delete(int aHistoryId)
        {
            DataRow? vData = BusinessObject.FindHistoryRow(_data, "history_id", aHistoryId);
            if (vData == null)
            {
                // not found
                return false;
            }
            vData.Delete();
            using (var adapter = this.TableAdapters.SalesOrderHistoryTableAdapter)
            {
                // Update sends the row marked deleted to the database; Refresh then rebuilds the
                // list without it.
                adapter.Update(_data);
                Refresh();
                return true;
            }
        }
        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (DataRow row in _data.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new ChangeLogging(ConnectedUser, row));
                    }

                }
            }
        }
    }
}
