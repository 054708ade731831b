/*
 * Keeps the employees of one calendar group together with each employee's visible flag. The
 * constructor copies matching rows from the user's cached CalendarGroupEmps, and Refresh reloads
 * them from the database. BuildItems wraps every row in a CalendarGroupEmployee that shares the
 * row object. SetVisible changes the flag in both this table and the cache, then saves this table.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupEmployees : BaseEnumerable<CalendarGroupEmployee>
    {
        private readonly int _calendarGroupId;
        private STCALENDARGROUPEMPLOYEEDataTable _data;

        public CalendarGroupEmployees(ConnectedUser aConnectedUser, int aCalendarGroupId) : base(aConnectedUser)
        {
            _calendarGroupId = aCalendarGroupId;
            _data = new STCALENDARGROUPEMPLOYEEDataTable();
            foreach (STCALENDARGROUPEMPLOYEERow connectedUserRow in ConnectedUser.CalendarGroupEmps)
            {
                if (connectedUserRow.cal_group_id == aCalendarGroupId)
                {
                    STCALENDARGROUPEMPLOYEERow setRow = _data.NewSTCALENDARGROUPEMPLOYEERow();
                    setRow.ItemArray = connectedUserRow.ItemArray;
                    _data.AddSTCALENDARGROUPEMPLOYEERow(setRow);
                }
            }
            // Marks the copied rows Unchanged, so a later save does not try to insert rows that
            // already exist.
            _data.AcceptChanges();
            BuildItems();
        }

        public STCALENDARGROUPEMPLOYEEDataTable GetData()
        {
            return _data;
        }

        public bool GetVisible(int aEmployeeId)
        {
            // Precondition: the employee must belong to this group; the lookup returns null
            // otherwise and reading visible then throws.
            return _data.FindByemp_idcal_group_id(aEmployeeId, _calendarGroupId).visible;
        }

        public void Refresh()
        {
            using (STCALENDARGROUPEMPLOYEETableAdapter tableAdapter = TableAdapters.CalendarGroupEmployeeTableAdapter)
            {
                _data = tableAdapter.GetDataByCalGroupId(_calendarGroupId);
                BuildItems();
            }
        }

        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STCALENDARGROUPEMPLOYEERow row in _data)
                {
                    // Each item wraps the same row object, so a change made through an item also
                    // shows up in _data.
                    Items.Add(new CalendarGroupEmployee(ConnectedUser, row));
                }
            }
        }

        public bool Contains(int aEmployeeId)
        {
            // Linear scan by emp_id; the group id is not checked because every row here belongs to
            // this group.
            foreach (STCALENDARGROUPEMPLOYEERow row in _data)
                if (row.emp_id == aEmployeeId) return true;
            return false;
        }

        public void SetVisible(int aEmployeeId, bool value)
        {
            _data.FindByemp_idcal_group_id(aEmployeeId, _calendarGroupId).visible = value;
            // The cached row is updated too, so a collection built later from the cache sees the
            // new flag; the cached table itself is not saved here.
            ConnectedUser.CalendarGroupEmps.FindByemp_idcal_group_id(aEmployeeId, _calendarGroupId).visible = value;
            using (STCALENDARGROUPEMPLOYEETableAdapter tableAdapter = TableAdapters.CalendarGroupEmployeeTableAdapter)
            {
                // Update sends every pending change in _data, not only the visible flag just set.
                tableAdapter.Update(_data);
            }
        }
    }
}
