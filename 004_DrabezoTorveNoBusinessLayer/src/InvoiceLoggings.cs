/*
 * Loads the history rows of one invoice into a typed table and, under Lock, mirrors each row not
 * marked deleted into Items as a ChangeLogging. Delete removes one row in the database through the
 * adapter. After any change to _data, Refresh rebuilds Items.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;

using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceLoggings : BaseEnumerable<ChangeLogging>
    {
        public int InvoiceId { get; }

        public STINVOICEHISTORYDataTable GetData()
        {
            return _data;
        }

        private readonly STINVOICEHISTORYDataTable _data = new STINVOICEHISTORYDataTable();

        public InvoiceLoggings(ConnectedUser aConnectedUser, int aInvoiceId)
            : base(aConnectedUser)
        {
            InvoiceId = aInvoiceId;
            using (var adapter = TableAdapters.InvoiceHistoryTableAdapter)
            {
                adapter.FillByInvoiceId(_data, InvoiceId);
                Refresh();
            }
        }

        public bool Delete(int aHistoryId)
        {
            // If no row has that logging_seq_no, the method returns false without touching the
            // database.
            var lRow = FindHistoryRow(_data, "logging_seq_no", aHistoryId);
            if (lRow == null)
            {
                return false;
            }
            lRow.Delete();
            using (var adapter = TableAdapters.InvoiceHistoryTableAdapter)
            {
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
                foreach (System.Data.DataRow lRow in _data.Rows)
                {
                    // Reading a row marked Deleted throws, so such rows are skipped. After a
                    // successful Update, the adapter accepts the changes and the rows leave the
                    // table.
                    if (lRow.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new ChangeLogging(ConnectedUser, lRow));
                    }
                }
            }
        }
    }
}
