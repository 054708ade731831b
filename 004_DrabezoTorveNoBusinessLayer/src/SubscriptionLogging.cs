/*
 * Read-only view of one subscription history row: which value changed, from what to what, by whom
 * and when. Nullable text columns read as an empty string, so callers get no null from them.
 */
using System;

using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionLogging : BusinessObject, IChangeLogging
    {
        private readonly DLMember.STSUBHISTORYRow _row;

        public int Id => _row.history_sequence_no;
        public int SubscriptionId => _row.sub_id;
        public int OwnerId => _row.owner_id;

        public SubscriptionLogging(ConnectedUser aConnectedUser, DLMember.STSUBHISTORYRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public string ValueType => !_row.Isvalue_typeNull() ? _row.value_type : string.Empty;

        public string NewValue => !_row.Isnew_valueNull() ? _row.new_value : string.Empty;

        public string OldValue => !_row.Isold_valueNull() ? _row.old_value : string.Empty;

        public string CreatedBy => !_row.Isemp_nameNull() ? _row.emp_name : string.Empty;

        public DateTime CreatedOn => _row.logged_on;
    }
}
