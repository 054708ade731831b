using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class CalendarGroupEmployee : BaseEntity, IEntity
    {
        private readonly STCALENDARGROUPEMPLOYEERow _row;

        /// <summary>
        /// Wraps a row owned by the caller's table; setters change that row directly.
        /// </summary>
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

        /// <summary>
        /// Writes only this row; the argument is ignored.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            using (STCALENDARGROUPEMPLOYEETableAdapter tableAdapter = TableAdapters.CalendarGroupEmployeeTableAdapter)
            {
                tableAdapter.Update(_row);
                return new ReturnModel();
            }
        }
    }
}
