/*
 * Gives a read-only view of one calendar group history row as an IChangeLogging entry. Nullable
 * text columns become empty strings through the typed row's null checks, because reading a null
 * column directly throws. Id, group, owner and logged time are read without checks.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupLogging : BusinessObject, IChangeLogging
    {
        private readonly STCALENDARGROUPHISTORYRow _row;

        public int Id
        {
            // The history sequence number serves as the id, and CalendarGroupLoggings.Delete uses
            // it as the key.
            get { return _row.history_sequence_no; }
        }

        public int CalendarGroupId
        {
            get { return _row.cal_group_id; }
        }

        public int OwnerId
        {
            get { return _row.owner_id; }
        }

        public CalendarGroupLogging(ConnectedUser aConnectedUser, STCALENDARGROUPHISTORYRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public string ValueType
        {
            get
            {
                if (!_row.Isvalue_typeNull()) return _row.value_type;
                return string.Empty;
            }
        }

        public string NewValue
        {
            get
            {
                if (!_row.Isnew_valueNull()) return _row.new_value;
                return string.Empty;
            }
        }

        public string OldValue
        {
            get
            {
                if (!_row.Isold_valueNull()) return _row.old_value;
                return string.Empty;
            }
        }

        public string CreatedBy
        {
            get
            {
                // CreatedBy is the stored emp_name text, not an employee id.
                if (!_row.Isemp_nameNull()) return _row.emp_name;
                return string.Empty;
            }
        }

        public DateTime CreatedOn
        {
            get { return _row.logged_on; }
        }
    }
}
