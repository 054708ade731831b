/*
 * Loads the change history of one calendar group once, in the constructor, and wraps each live row
 * as a CalendarGroupLogging. Delete removes one entry by its sequence number, saves the table and
 * rebuilds the list. Refresh only rebuilds from the loaded table and never queries again.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupLoggings : BaseEnumerable<CalendarGroupLogging>
    {
        private readonly STCALENDARGROUPHISTORYDataTable _data;

        public int CalendarGroupId { get; }

        public STCALENDARGROUPHISTORYDataTable GetData()
        {
            return _data;
        }

        public CalendarGroupLoggings(ConnectedUser aConnectedUser, int aCalendarGroupId) : base(aConnectedUser)
        {
            CalendarGroupId = aCalendarGroupId;
            using (STCALENDARGROUPHISTORYTableAdapter tableAdapter = TableAdapters.CalendarGroupHistoryTableAdapter)
            {
                // _data is readonly, so this is the only load; Refresh only rebuilds the items
                // from it.
                _data = tableAdapter.GetData(CalendarGroupId);
                Refresh();
            }
        }

        public bool Delete(int aHistoryId)
        {
            var row = FindHistoryRow(_data, "history_sequence_no", aHistoryId);
            if (row == null)
            {
                // No row with that sequence number: false is returned and the database is not
                // touched.
                return false;
            }
            else
            {
                row.Delete();
                using (STCALENDARGROUPHISTORYTableAdapter tableAdapter = TableAdapters.CalendarGroupHistoryTableAdapter)
                {
                    // Saves every pending change in the table, then rebuilds the list so the
                    // deleted row disappears.
                    tableAdapter.Update(_data);
                    Refresh();
                    return true;
                }
            }

        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                // Items stay empty when no table is loaded.
                if (_data == null) return;
                foreach (STCALENDARGROUPHISTORYRow row in _data.Rows)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted) Items.Add(new CalendarGroupLogging(ConnectedUser, row));
                }
            }
        }
    }
}
