/*
 * Wraps one row that links an employee to a calendar group and saves it through the
 * calendar-group-employee table adapter. The properties read and write that row directly, so
 * changes exist only in memory until Update or Delete sends them.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class CalendarGroupEmployee : BaseEntity, IEntity
    {
        /// <summary>This entity has no description of its own.</summary>
        public override string Description { get => string.Empty; set { } }

        /// <summary>
        /// The id exposed through IEntity is the employee id alone, without the calendar group id.
        /// </summary>
        int IEntity.Id => EmployeeId;

        /// <summary>Deletes this row.</summary>
        public override bool Delete(string aEmployee = "")
        {
            // The row is marked Deleted first, so the adapter's Update then sends a delete for it.
            _row.Delete();
            using (var lAdapter = TableAdapters.CalendarGroupEmployeeTableAdapter)
                lAdapter.Update(_row);
            // Set only after the adapter call returns, so a failed update leaves IsDeleted
            // unchanged.
            IsDeleted = true;
            return true;
        }

        private readonly STCALENDARGROUPEMPLOYEERow _row;

        public CalendarGroupEmployee(ConnectedUser aConnectedUser, STCALENDARGROUPEMPLOYEERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public override bool IsInUse()
        {
            return false;
        }

        public int EmployeeId
        {
            get { return _row.emp_id; }
            set { _row.emp_id = value; }
        }

        public int CalendarGroupId
        {
            get { return _row.cal_group_id; }
            set { _row.cal_group_id = value; }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STCALENDARGROUPEMPLOYEETableAdapter tableAdapter = TableAdapters.CalendarGroupEmployeeTableAdapter)
            {
                // The adapter writes only pending changes, so an unchanged row sends nothing and a
                // default ReturnModel is still returned.
                tableAdapter.Update(_row);
                return new ReturnModel();
            }
        }
    }
}
