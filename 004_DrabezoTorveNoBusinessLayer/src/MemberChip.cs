using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// One chip (card/wristband) assigned to a member — an entry of the member's card book.
/// </summary>
public class MemberChip : BusinessObject, IEntity
{
    public int Id => _row.chip_id;

    private readonly STMEMBERCHIPRow _row;

    public MemberChip(ConnectedUser aConnectedUser, STMEMBERCHIPRow aRow)
    {
        ConnectedUser = aConnectedUser;
        _row = aRow;
    }

    public string Description
    {
        get => _row.chip_id.ToString();
        set
        {
            // A value that does not parse as a whole number is ignored and the chip id stays as it
            // was; the description is just the chip id as text.
            if (int.TryParse(value, out int parsed))
            {
                _row.chip_id = parsed;    // STMEMBERCHIP.chip_id = the Chip's own SequenceNo
            }
        }
    }

    /// <summary>The member who holds the chip.</summary>
    public int MemberId
    {
        get => _row.member_id;
        set => _row.member_id = value;
    }

    public int ChipId
    {
        get => _row.chip_id;
        set => _row.chip_id = value;
    }

    /// <summary>0 = the holder's own card/wristband; &gt; 0 = a family member's card.</summary>
    public int ChildMemberId
    {
        get => _row.child_member_id;
        set => _row.child_member_id = value;
    }

    /// <summary>The Locker this chip belongs to; NULL = no locker.</summary>
    public int? LockerId
    {
        // A NULL locker_id reads as null rather than throwing, since the typed row throws on
        // reading a NULL column directly.
        get => _row.Islocker_idNull() ? (int?)null : _row.locker_id;
        set
        {
            if (!value.HasValue)
            {
                _row.Setlocker_idNull();
            }
            else
            {
                _row.locker_id = value.Value;
            }
        }
    }

    public ReturnModel Update(string aEmployee = "")
    {
        using STMEMBERCHIPTableAdapter ta = TableAdapters.MemberChipTableAdapter;
        // Saves only this one row; rows changed elsewhere in the same table stay pending.
        ta.Update(_row);
        return new ReturnModel();
    }

    public bool Delete(string aEmployee = "")
    {
        using STMEMBERCHIPTableAdapter ta = TableAdapters.MemberChipTableAdapter;
        // Deletes by the current key values, so changing MemberId, ChipId or ChildMemberId
        // beforehand targets a different row.
        ta.Delete(MemberId, ChipId, ChildMemberId);     // single-row delete on the composite key
        return true;
    }
}
