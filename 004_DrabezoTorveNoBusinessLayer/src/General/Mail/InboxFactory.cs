/*
 * Reads, counts, inserts and deletes rows of the inbox table through the InBox table adapter, and
 * wraps single rows as InboxItem objects. InboxFactory works on sets of rows filtered by date
 * range and owner. InboxItem holds one row, taken either from a loaded table or fetched by id. It
 * exposes the row's columns with nulls turned into empty strings, 0 or null, and writes changes
 * back through Update or SetProcessed. AddMessage inserts a row, finds its id, signals connected
 * clients and returns the new item loaded by that id.
 */
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    public class InboxFactory : BusinessObject
    {
        /// <summary>
        /// Every GetByDate call on the same instance reuses this table, so the returned table is
        /// the same object each time. GetTableByDate builds a fresh table instead.
        /// </summary>
        private readonly STINBOXDataTable _data = new STINBOXDataTable();
        /// <summary>
        /// The lock is static, so the insert and the following max-id lookup are serialized across
        /// all InboxFactory instances in the process.
        /// </summary>
        private static readonly object _addMessageLock = new object();

        public InboxFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public STINBOXDataTable GetByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                lTableAdapter.FillByDates(_data, 10000, aFromDate, aToDate, aOwnerId);
                return _data;
            }
        }

        public List<InboxItem> GetByDateList(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            // Each InboxItem wraps a row of a fresh table, so items from separate calls do not
            // share rows.
            return GetTableByDate(aFromDate, aToDate, aOwnerId).Cast<STINBOXRow>().Select(r => new InboxItem(ConnectedUser, r)).ToList();
        }

        public STINBOXDataTable GetTableByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            var table = new STINBOXDataTable();
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                lTableAdapter.FillByDates(table, 10000, aFromDate, aToDate, aOwnerId);
                return table;
            }
        }

        public int CountByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                return System.Convert.ToInt32(lTableAdapter.CountByDates(aFromDate, aToDate, aOwnerId));
            }
        }

        public int DeleteItem(int aId)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                lTableAdapter.DeleteMessage(aId);
                // Returns 0 no matter how many rows the delete touched.
                return 0;
            }
        }

        public void RemoveAll(DateTime aFrom, DateTime aTo, int aOwnerId)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                lTableAdapter.DeleteAll(aFrom, aTo, aOwnerId);
            }
        }

        public void RemoveAll(int aOwnerId)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                // DateTime.MinValue to DateTime.MaxValue spans every date, so the ranged DeleteAll
                // query removes all rows of the owner.
                lTableAdapter.DeleteAll(DateTime.MinValue, DateTime.MaxValue, aOwnerId);
            }
        }
        public InboxItem AddMessage(string aSubject, string aBody, string aFrom, int aOwnerId, string aFullname = "", int? aMemberId = null, int? aEmpId = null, int? aSaleId = null)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                int messageId;
                lock (_addMessageLock)
                {
                    // The row is inserted with the current time from Now and with both flag
                    // arguments set to false.
                    lTableAdapter.Insert(aFrom, aBody, aSubject, Now, false, aFullname, false, aOwnerId, aMemberId, aEmpId, aSaleId);
                    // The new id is taken as the highest id for the sender address. Holding the
                    // lock across both calls stops another AddMessage in this process from
                    // inserting in between.
                    messageId = lTableAdapter.SelectMaxMessageId(aFrom);
                }

                // Clients are signalled on the INBOX channel after the lock is released, with the
                // owner and the new message id.
                ConnectedUser.SignalClients("INBOX", aOwnerId, messageId, "", "");

                // Re-reads the row by id, so the returned item reflects what the database stored.
                // This throws BLException if the row is not found.
                return new InboxItem(ConnectedUser, messageId);
            }
        }
    }

    public class InboxItem : BusinessObject
    {
        /// <summary>
        /// The row is the only state. Setters change it in memory only, and nothing reaches the
        /// database until Update is called.
        /// </summary>
        private readonly STINBOXRow mRow;
        public int Id
        {
            get { return mRow.message_id; }
        }
        public DateTime ReceivedOn
        {
            get { return mRow.received_on; }
        }
        public string Subject
        {
            get { return !mRow.IssubjectNull() ? mRow.subject : string.Empty; }
        }
        public string Body
        {
            get { return !mRow.IsmessageNull() ? mRow.message : string.Empty; }
        }
        public string OrginatorAddress
        {
            get { return !mRow.Isoriginator_addressNull() ? mRow.originator_address : string.Empty; }
        }

        public InboxItem(ConnectedUser aConnectedUser, STINBOXRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public InboxItem(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                var lTable = lTableAdapter.GetDataById(aId);
                // An id with no row raises InboxItemNotFound instead of leaving mRow null.
                if (lTable.Rows.Count == 0) throw new BLException(ReturnCodes.InboxItemNotFound);
                mRow = (STINBOXRow)lTable.Rows[0];
            }
        }

        public string Name
        {
            get { return !mRow.Iscurrent_nameNull() ? mRow.current_name : string.Empty; }
            set { mRow.current_name = value; }
        }

        /// <summary>
        /// Unlike EmployeeId and SaleId, a null member id reads as 0 rather than null.
        /// </summary>
        public int MemberId
        {
            get
            {
                if (mRow.Ismember_idNull()) return 0;
                return mRow.member_id;
            }
        }

        public int? EmployeeId
        {
            get
            {
                if (mRow.Isemp_idNull()) return null;
                return mRow.emp_id;
            }
        }

        public int? SaleId
        {
            get
            {
                if (mRow.Issale_idNull()) return null;
                return mRow.sale_id;
            }
            set
            {
                // Assigning null stores a database null rather than 0.
                if (value.HasValue)
                {
                    mRow.sale_id = value.Value;
                }
                else
                {
                    mRow.Setsale_idNull();
                }
            }
        }

        public bool Processsed
        {
            get { return mRow.processed; }
            set { mRow.processed = value; }
        }

        public bool Parsed
        {
            get { return mRow.parsed; }
            set
            {
                mRow.parsed = value;
            }
        }

        /// <summary>
        /// Writes all in-memory changes to the row, such as Name, SaleId, Processsed and Parsed,
        /// through the adapter.
        /// </summary>
        public void Update()
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                lTableAdapter.Update(mRow);
            }
        }

        /// <summary>
        /// Writes only the processed flag, by id, directly to the database. mRow is not changed, so
        /// Processsed on this object keeps its old value.
        /// </summary>
        public void SetProcessed(bool aProcessed)
        {
            using (var lTableAdapter = TableAdapters.InBoxTableAdapter)
            {
                lTableAdapter.UpdateProcessed(aProcessed, Id);
            }
        }
    }
}
