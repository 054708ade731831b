using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Enumerates all logged changes of a calendar item.
    /// </summary>
    public class CalendarItemHistories : BaseEnumerable<CalendarItemHistory>
    {
        /// <summary>
        /// Holds the rows as fetched for one calendar item. The readonly field is assigned twice in
        /// the constructor, and the second assignment replaces the empty table with the adapter's
        /// result.
        /// </summary>
        private readonly STCALENDARHISTORYDataTable mHistories;

        /// <summary>
        /// Gets all logged changes in striped down format.
        /// </summary>
        /// <returns>A table with all available logging.</returns>
        public STCALENDARHISTORYDataTable GetData()
        {
            return mHistories;
        }

        /// <summary>
        /// Gets all logged changes of the calendar item.
        /// </summary>
        /// <returns>All logged changes.</returns>
        public List<CalendarItemHistory> GetHistory
        {
            get
            {
                // A copy is taken under the lock so callers can enumerate it while Refresh clears
                // and refills Items.
                lock (Lock)
                {
                    return Items.ToList();
                }
            }
        }

        /// <summary>
        /// This default constructor retrieves all logged changes of the calendar item from the database. 
        /// </summary>
        /// <param name="aConnectedUser">The connected user</param>
        public CalendarItemHistories(ConnectedUser aConnectedUser, int aCalendarItemId)
            : base(aConnectedUser)
        {
            // This empty table is always replaced on line 81. It only ensures the field is never
            // null if the adapter call throws before the assignment.
            mHistories = new STCALENDARHISTORYDataTable();
            using (STCALENDARHISTORYTableAdapter tableAdapter = TableAdapters.CalendarHistoryTableAdapter)
            {
              mHistories = tableAdapter.GetDataBycalid(aCalendarItemId);
              // Refresh reads mHistories, so it must run after the adapter result has been
              // assigned. Otherwise Items would stay empty.
              Refresh();
            }
        }

        /// <summary>
        /// Refreshes this object.
        /// </summary>
        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                // Rows marked Deleted stay in the table until the change is saved. They are
                // skipped here because reading their columns would throw.
                foreach (STCALENDARHISTORYRow row in mHistories.Rows)
                    if (row.RowState != System.Data.DataRowState.Deleted)
                        Items.Add(new CalendarItemHistory(ConnectedUser, row));
            }
        }
    }

    /// <summary>
    ///  Represents a modification on a specific calendar item.
    /// </summary>
    public class CalendarItemHistory : BusinessObject
    {
        private readonly STCALENDARHISTORYRow mRow;

        /// <summary>
        /// Initializes the object, given a row.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aRow">The row.</param>
        public CalendarItemHistory(ConnectedUser aConnectedUser, STCALENDARHISTORYRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Gets the sequenze no of the change.
        /// </summary>
        public int SequenceNo
        {
            get { return mRow.calendar_sequence_no; }
        }

        /// <summary>
        /// Gets or sets the calendar id.
        /// </summary>
        public int CalendarId
        {
            get { return mRow.cal_id; }
            set { mRow.cal_id = value; }
        }

        /// <summary>
        /// Gets or sets the type of the changed value.
        /// </summary>
        public string ValueType
        {
            // A null column is returned as an empty string, so callers never receive null from
            // this getter. OldValue, NewValue and EmployeeName follow the same rule.
            get {return mRow.Isvalue_typeNull() ? "" : mRow.value_type;}
            set {mRow.value_type = value; }
        }

        /// <summary>
        /// Gets or sets the old value of object
        /// </summary>
        public string OldValue
        {
            get {return mRow.Isold_valueNull() ? "" :mRow.old_value;}
            set { mRow.old_value = value; }
        }

        private Member _member;

        /// <summary>
        /// Gets or sets the modfying member Id .
        /// </summary>
        public int MemberId
        {
            get { return mRow.member_id; }
            set { mRow.member_id = value; }
        }

        /// <summary>
        /// Gets the modfying member.
        /// </summary>
        public Member Member
        {
            get
            {
                // The member is loaded on first access and then cached. A later change to MemberId
                // does not reset this cache, so Member can still show the earlier member.
                if (_member == null)
                {
                    _member = new Member(ConnectedUser, mRow.member_id, true);
                }
                return _member;
            }
        }

        /// <summary>
        /// Gets or sets the date when this change has been made
        /// </summary>
        public DateTime LoggedOn
        {
            get { return mRow.logged_on; }
            set { mRow.logged_on = value; }
        }

        /// <summary>
        /// Gets or sets the new value of this change. 
        /// </summary>
        public string NewValue
        {
            get {return mRow.Isnew_valueNull() ? "" :mRow.new_value;}
            set {mRow.new_value = value; }
        }


        /// <summary>
        /// Gets or sets the name of the employee who did the change.
        /// </summary>
        public string EmployeeName
        {
            get {return mRow.Isemp_nameNull() ? "":mRow.emp_name;}
            set {mRow.emp_name = value;}
        }
    }
}
