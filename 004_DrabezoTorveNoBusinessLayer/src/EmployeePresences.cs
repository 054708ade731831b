/*
 * Loads employee log rows into a typed table and exposes them as EmployeePresence wrappers in the
 * base enumerable's Items. Two constructors fill the table, either for one employee over a date
 * range or for all employees over a range, and then wrap the rows. The constructor without dates
 * leaves the table empty. CheckOutToday, DeletePresence and AddPresence run adapter commands
 * directly and never touch the cached table. Refresh only rewraps rows already in _data, so those
 * changes appear only in a newly filled instance.
 */
using System;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeePresences : BaseEnumerable<EmployeePresence>
    {
        /// <summary>
        /// Each wrapper holds a row of this table, so edits made through a wrapper change this
        /// table.
        /// </summary>
        private STEMPLOYEELOGDataTable _data;
        private readonly int mEmpId;

        public STEMPLOYEELOGDataTable GetData
        {
            get { return _data; }
        }

        public EmployeePresences(ConnectedUser aConnectedUser, int aEmpId)
            : base(aConnectedUser)
        {
            mEmpId = aEmpId;
            _data = new STEMPLOYEELOGDataTable();
        }

        public EmployeePresences(ConnectedUser aConnectedUser, int aEmpId, DateTime aFrom, DateTime aTo)
            : base(aConnectedUser)
        {
            mEmpId = aEmpId;
            _data = new STEMPLOYEELOGDataTable();
            using (STEMPLOYEELOGTableAdapter ta = TableAdapters.EmployeeLogTableAdapter)
            {
                ta.FillByEmpId(_data, aEmpId, aFrom, aTo);
                // Refresh is what turns the filled rows into Items. Without it, enumeration would
                // stay empty.
                Refresh();
            }
        }

        public EmployeePresences(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo)
            : base(aConnectedUser)
        {
            // 0 marks the all-employees instance, so CheckOutToday and AddPresence throw
            // EmployeeNotFound on it.
            mEmpId = 0;
            _data = new STEMPLOYEELOGDataTable();
            using (STEMPLOYEELOGTableAdapter ta = TableAdapters.EmployeeLogTableAdapter)
            {
                ta.FillByDateRange(_data, aFrom, aTo);
                Refresh();
            }
        }

        /// <summary>
        /// Searches the cached table and builds a new wrapper on each call rather than returning
        /// one from Items.
        /// </summary>
        public EmployeePresence FindById(int aId)
        {
            STEMPLOYEELOGRow lRow = _data.FindBysequence_no(aId);
            return lRow != null ? new EmployeePresence(ConnectedUser, lRow) : null;
        }

        public void Refresh()
        {
            // Items is cleared and refilled while holding Lock, so other code that takes the same
            // lock never sees a partly rebuilt list.
            lock (Lock)
            {
                Items.Clear();
                foreach (STEMPLOYEELOGRow lRow in _data.Rows)
                {
                    if (lRow.RowState == System.Data.DataRowState.Deleted)
                        continue;
                    Items.Add(new EmployeePresence(ConnectedUser, lRow));
                }
            }
        }

        public void CheckOutToday()
        {
            if (mEmpId <= 0)
                throw new BLException(ReturnCodes.EmployeeNotFound);

            using (STEMPLOYEELOGTableAdapter ta = TableAdapters.EmployeeLogTableAdapter)
            {
                // Passes the connected user's current time and the employee id to the adapter's
                // check-out command. Which rows it closes is defined by that command.
                ta.CheckOutToday(ConnectedUser.Now, mEmpId);
            }
        }

        public void DeletePresence(int aId)
        {
            using (STEMPLOYEELOGTableAdapter ta = TableAdapters.EmployeeLogTableAdapter)
            {
                ta.DeleteLogging(aId);
            }
        }

        public void AddPresence(DateTime aCheckin, DateTime? aCheckout, string aCheckInPointName,
            int aCheckInPointId, int aOwnerId, string aMessage = "")
        {
            if (mEmpId <= 0)
                throw new BLException(ReturnCodes.EmployeeNotFound);

            using (STEMPLOYEELOGTableAdapter ta = TableAdapters.EmployeeLogTableAdapter)
            {
                // A null message is sent as an empty string, and the final argument is passed as
                // null.
                ta.Insert(mEmpId, aCheckin, aCheckout, aCheckInPointName,
                    aCheckInPointId, aOwnerId, aMessage ?? string.Empty, null);
            }
        }
    }
}
