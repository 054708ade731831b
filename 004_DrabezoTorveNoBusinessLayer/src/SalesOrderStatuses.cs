/*
 * Keeps the sales order statuses and their allowed transitions in memory as two typed tables, plus
 * a list of SalesOrderStatus wrappers guarded by Lock. The constructor calls Refresh, which loads
 * both tables and rebuilds the list. AddNew and Delete change the status table and the list
 * together, and nothing reaches the database until Update saves the status table and rebuilds the
 * list. Lookups build fresh SalesOrderStatus objects from rows, while GetNextStatuses reads the
 * transition table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System.Drawing;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderStatuses : BaseEntities<SalesOrderStatus>
    {
        /// <summary>
        /// Status rows; replaced on each Refresh and saved by Update.
        /// </summary>
        private STSALESORDERSTATUSDataTable _data;
        /// <summary>
        /// Transition rows pairing a status_id with a next_status_id; only read here, never saved.
        /// </summary>
        private STSALESORDERSTATUSFLOWDataTable _dataFlow;

        public override bool Contains(int aId)
        {
            return _data.FindBystatus_id(aId) != null;
        }

        public List<SalesOrderStatus> List
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while
                    // another thread rebuilds Items.
                    return Items.ToList();
                }
            }
        }
        

        public SalesOrderStatuses(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            using (var adapter = TableAdapters.SalesOrderStatusTableAdapter)
            {
                _data = adapter.GetData();
                using (var adapterFlow = TableAdapters.SalesOrderStatusFlowTableAdapter)
                {
                    _dataFlow = adapterFlow.GetData();
                    // Runs only after both tables are loaded, so the list reflects the same
                    // snapshot as the transitions.
                    ResetList();
                }
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STSALESORDERSTATUSRow row in _data.Rows)
                {
                    // Rows marked for deletion stay in the table until Update, so they are skipped
                    // here.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new SalesOrderStatus(ConnectedUser, row));
                    }
                }
            }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            if (aWithBlank)
            {
                // The blank entry goes into a copy, so _data and the list never gain a row with id
                // 0.
                var newData = (STSALESORDERSTATUSDataTable)_data.Copy();
                var newRow = newData.NewSTSALESORDERSTATUSRow();
                newRow.status_name = string.Empty;
                newRow.active = true;
                newRow.status_id = 0;
                newRow.initial = false;
                newRow.is_readonly = false;
                newRow.create_invoice = false;
                newRow.send_email = false;
                // Inserting at index 0 puts the empty entry first in the returned table.
                newData.Rows.InsertAt(newRow, 0);
                return newData;
            }
            return _data;
        }

        public override SalesOrderStatus FindById(int aId)
        {
            if (Contains(aId))
            {
                return new SalesOrderStatus(ConnectedUser, _data.FindBystatus_id(aId));
            }

            return null;
        }

        public override bool Delete(int aId)
        {
            var row = _data.FindBystatus_id(aId);
            if (row == null)
            {
                return false;
            }

            // Ids of zero or below skip the in-use check and can always be removed.
            if (aId > 0)
            {
                var status = new SalesOrderStatus(ConnectedUser, row);
                if (status.IsInUse)
                {
                    return false;
                }
            }

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }

            // This only marks the row; the delete is sent to the database by Update.
            row.Delete();
            return true;
        }

        public override void Update()
        {
            using (var adapter = TableAdapters.SalesOrderStatusTableAdapter)
            {
                adapter.Update(_data);
                // Rebuilding after the save drops deleted rows and picks up values the adapter
                // wrote back into the rows.
                ResetList();
            }
        }

        public override SalesOrderStatus AddNew()
        {
            var row = _data.NewSTSALESORDERSTATUSRow();
            row.status_name = string.Empty;
            row.active = true;
            row.initial = false;
            // The row exists only in memory until Update is called.
            _data.Rows.Add(row);
            var newsostatus = new SalesOrderStatus(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(newsostatus);
            }
            return newsostatus;
        }

        public SalesOrderStatus GetInitialStatus
        {
            get
            {
                // Looks up id 1 directly and gives null when that row is absent.
                var row = _data.FindBystatus_id(1);
                if (row != null)
                {
                    return new SalesOrderStatus(ConnectedUser, row);
                }
                return null;
            }
        }

        public SalesOrderStatus GetInvoiceStatus
        {
            get
            {
                // The first non-deleted row in table order with create_invoice set wins; when none
                // has it, id 6 is looked up, which can also give null.
                foreach (STSALESORDERSTATUSRow row in _data.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        if (row.create_invoice)
                        {
                            return new SalesOrderStatus(ConnectedUser, row);
                        }
                    }
                }
                return FindById(6);
            }
        }

        public List<SalesOrderStatus> GetNextStatuses(int statusId)
        {
            var returnList = new List<SalesOrderStatus>();
            foreach (STSALESORDERSTATUSFLOWRow row in _dataFlow.Rows)
            {
                if (row.status_id == statusId)
                {
                    // Targets missing from the status table are skipped, so the list can be
                    // shorter than the number of matching transition rows; it is empty for a
                    // status with no transitions.
                    var orderStatus = FindById(row.next_status_id);
                    if (orderStatus != null)
                    {
                        returnList.Add(orderStatus);
                    }
                }
            }
            return returnList;
        }

        public static Color GetColor(SalesOrderStatus salesOrderStatus)
        {
            // The colour depends only on Id; any id other than 1 to 7, including 0 from the blank
            // row, gets grey (186,186,186).
            switch (salesOrderStatus.Id)
            {
                case 1:
                    return Color.FromArgb(76, 176, 80);//green #4CB050 
                case 2:
                    return Color.FromArgb(235, 136, 26);//yellow pee #EB881A
                case 3:
                    return Color.FromArgb(50, 186, 26);//approved (dark green) #32BA1A 
                case 4:
                    return Color.FromArgb(244, 66, 54);//red #F44236
                case 5:
                    return Color.FromArgb(198, 40, 39);//rejected #C62827
                case 6:
                    return Color.FromArgb(104, 178, 219);
                case 7:
                    return Color.FromArgb(115, 100, 255);
                default:
                    return Color.FromArgb(186, 186, 186);
            }
        }
    }

}
