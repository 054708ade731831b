/*
 * Wraps one member history row. The value columns read as empty strings when null, and CreatedBy
 * and CreatedOn map to emp_name and logged_on.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer;

public class MemberLogging : BusinessObject
{
    private readonly DLMember.STMEMBERHISTORYRow _row;
    public int Id => _row.history_sequence_no;
    public int MemberId => _row.member_id;
    public int OwnerId => _row.owner_id;

    public MemberLogging(ConnectedUser aConnectedUser, DLMember.STMEMBERHISTORYRow aRow)
    {
        ConnectedUser = aConnectedUser;
        _row = aRow;
    }

    public string ValueType => _row.Isvalue_typeNull() ? string.Empty : _row.value_type;

    public string NewValue => _row.Isnew_valueNull() ? string.Empty : _row.new_value;

    public string OldValue => _row.Isold_valueNull() ? string.Empty : _row.old_value;

    public string CreatedBy
    {
        get => _row.emp_name;
        set => _row.emp_name = value;
    }

    public System.DateTime CreatedOn
    {
        get => _row.logged_on;
        set => _row.logged_on = value;
    }

    /// <summary>
    /// Only marks the row deleted in memory and always returns false. Nothing is sent to the
    /// database from here.
    /// </summary>
    public bool Delete()
    {
        _row.Delete();
        return false;
    }
}
