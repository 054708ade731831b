using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Same source table as CalendarItemHistories, but the rows are wrapped as ChangeLogging and
    /// single rows can be deleted.
    /// </summary>
    public class CalendarItemLoggings : BaseEnumerable<ChangeLogging>
    {

        private readonly STCALENDARHISTORYDataTable _data = new STCALENDARHISTORYDataTable();

        /// <summary>
        /// Gets the calendar item id with what this history is associated.
        /// </summary>
        public int CalendarItemId { get; }

        /// <summary>
        /// Gets all logged changes in striped down format.
        /// </summary>
        /// <returns>A table with all available logging.</returns>
        public STCALENDARHISTORYDataTable GetData()
        {
            return _data;
        }

        /// <summary>
        /// This default constructor retrieves all logging of the calendar item from the database. 
        /// </summary>
        /// <param name="aConnectedUser">The connected user</param>
        public CalendarItemLoggings(ConnectedUser aConnectedUser, int aCalendarItemId): base(aConnectedUser)
        {
            CalendarItemId = aCalendarItemId;
            using (STCALENDARHISTORYTableAdapter tableAdapter = TableAdapters.CalendarHistoryTableAdapter)
            {
                // Refresh must follow the fill, because it builds Items from the rows in _data.
                tableAdapter.FillBycalid(_data, CalendarItemId);
                Refresh();
            }
        }

        /// <summary>
        /// Deletes the single piece of history information.
        /// </summary>
        /// <param name="aHistoryId">The id of history information to delete.</param>
        /// <returns>True, when deleted.</returns>
        public bool Delete(int aHistoryId)
        {
            // Looks up by calendar_sequence_no, so aHistoryId is the sequence number of the change
            // rather than a separate key.
            var r = FindHistoryRow(_data, "calendar_sequence_no", aHistoryId);
            if (r == null) return false;
            // This only marks the row as Deleted. The database row is removed by the Update call
            // that follows, and Refresh then drops it from Items.
            r.Delete();
            using (STCALENDARHISTORYTableAdapter tableAdapter = TableAdapters.CalendarHistoryTableAdapter)
            {
                // Update sends every pending change in _data, not only this deletion.
                tableAdapter.Update(_data);
                Refresh();
                return true;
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
                foreach (System.Data.DataRow row in _data.Rows)
                    if (row.RowState != System.Data.DataRowState.Deleted)
                        Items.Add(new ChangeLogging(ConnectedUser, row));
            }
        }
    }
}
