/*
 * Loads schedule rows for a date range, either for everyone or for one employee, into a DataTable
 * and exposes each row as a ScheduleItem through the base collection. Both constructors fill _data
 * first and then call BuildItems, which rebuilds Items from the table. GetData returns the same
 * table, so row-level changes there are not reflected in Items until the items are rebuilt.
 */
using System;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer; 

public class ScheduleItems : BaseEnumerable<ScheduleItem> {
    private readonly DataLayer.DLEmployee.STSCHEDULEDataTable _data;

    public DataLayer.DLEmployee.STSCHEDULEDataTable GetData
    {
        get { return _data; }
    }

    public ScheduleItems(ConnectedUser aConnectedUser, DateTime startTime, DateTime endTime) : base(aConnectedUser) {
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
        {
            _data = lTableAdapter.GetDataByDates(startTime, endTime);
            BuildItems();
        }
    }

    public ScheduleItems(ConnectedUser aConnectedUser, DateTime startTime, DateTime endTime,int aEmployeeId) : base(aConnectedUser) {
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
        {
            _data = lTableAdapter.GetDataByEmpId(aEmployeeId,  startTime, endTime);
            BuildItems();
        }
    }
    /// <summary>
    /// Looks the id up by primary key in the loaded table rather than in Items.
    /// </summary>
    public bool Contains(int aId) {
        return (_data.FindByschedule_id(aId) != null);
    }

    /// <summary>
    /// Runs under the base class lock and clears Items first, so a rebuild replaces the list
    /// instead of appending; rows marked Deleted are skipped.
    /// </summary>
    private void BuildItems() {
        lock (Lock)
        {
            Items.Clear();
            foreach (DataLayer.DLEmployee.STSCHEDULERow lRow in _data.Rows)
            {
                if (lRow.RowState != DataRowState.Deleted)
                {
                    Items.Add(new ScheduleItem(ConnectedUser, lRow));
                }
            }
        }
    }
}
