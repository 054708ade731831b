using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// A member's card book — every chip (card/wristband) assigned to a single member.
/// </summary>
public class MemberChips : BaseEnumerable<MemberChip>
{
    private STMEMBERCHIPDataTable _data;
    private readonly int _memberId;

    public STMEMBERCHIPDataTable GetData
    {
        get => _data;
        set => _data = value;
    }

    /// <summary>
    /// GetChanges returns null when nothing changed, so the pattern match also covers the null
    /// case.
    /// </summary>
    public bool IsChanged => _data.GetChanges() is { Rows.Count: > 0 };

    public MemberChips(ConnectedUser aConnectedUser, int aMemberId) : base(aConnectedUser)
    {
        _memberId = aMemberId;
        Refresh();
    }

    public void Refresh()
    {
        using STMEMBERCHIPTableAdapter ta = TableAdapters.MemberChipTableAdapter;
        // Replaces the table outright; unsaved additions and deletions in the old table are
        // dropped.
        _data = ta.GetDataByMemberId(_memberId);
        ReList();
    }

    public void Update()
    {
        using STMEMBERCHIPTableAdapter ta = TableAdapters.MemberChipTableAdapter;
        ta.Update(_data);
    }

    private void ReList()
    {
        lock (Lock)
        {
            Items.Clear();
            foreach (STMEMBERCHIPRow row in _data.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    Items.Add(new MemberChip(ConnectedUser, row));
                }
            }
        }
    }

    /// <summary>True when the member already holds this chip — as their own card (child 0) or one of their children's.</summary>
    public bool Contains(int memberId, int chipId, int childMemberId = 0) =>
        _data.FindBymember_idchip_idchild_member_id(memberId, chipId, childMemberId) is not null;

    /// <summary>Assigns a chip (UID or wristband) to a member; <paramref name="childMemberId"/> 0 = the holder's own card.</summary>
    public MemberChip AddNew(int memberId, int chipId, int childMemberId = 0, int? lockerId = null)
    {
        STMEMBERCHIPRow row = _data.NewSTMEMBERCHIPRow();
        row.member_id = memberId;
        row.chip_id = chipId;
        row.child_member_id = childMemberId;
        if (lockerId.HasValue)
        {
            row.locker_id = lockerId.Value;
        }
        else
        {
            row.Setlocker_idNull();
        }
        // Adding a row whose composite key already exists in the table throws; call Contains first
        // to avoid a duplicate.
        _data.Rows.Add(row);
        MemberChip entry = new(ConnectedUser, row);
        lock (Lock)
        {
            Items.Add(entry);
        }
        return entry;
    }

    public bool Delete(int memberId, int chipId, int childMemberId = 0)
    {
        STMEMBERCHIPRow row = _data.FindBymember_idchip_idchild_member_id(memberId, chipId, childMemberId);
        if (row is null)
        {
            return false;
        }
        // Marks the row for deletion only; nothing reaches the database until Update runs.
        row.Delete();
        ReList();
        return true;
    }

    /// <summary>
    /// Deletes every chip of the member and saves the deletion at once.
    /// </summary>
    public bool RemoveAllForMember()
    {
        // The list is copied first because deleting rows while enumerating the table's Rows would
        // change the collection under the loop.
        List<STMEMBERCHIPRow> rows = [.. _data.Rows.Cast<STMEMBERCHIPRow>().Where(r => r.RowState != DataRowState.Deleted)];
        if (rows.Count == 0)
        {
            return false;
        }
        foreach (STMEMBERCHIPRow row in rows)
        {
            row.Delete();
        }
        // Saved before relisting so the deletions go to the database; afterwards the rows are no
        // longer in the table.
        Update();
        ReList();
        return true;
    }

    /// <summary>
    /// Resolves a chip to its holder; null when no member holds it.
    /// </summary>
    public static int? MemberIdByChipId(ConnectedUser aConnectedUser, int aChipId)
    {
        int? memberId = aConnectedUser.WithConnection(cn => DLMemberChips.GetMemberIdByChipId(cn, aChipId));
        // A zero or negative id from the data layer is treated the same as no holder, e.g. 0
        // becomes null.
        return memberId is > 0 ? memberId : null;
    }

    /// <summary>Every chip assignment in the club.</summary>
    public static List<MemberChip> All(ConnectedUser aConnectedUser)
    {
        List<MemberChip> chips = [];
        if (aConnectedUser is null)
        {
            // A null user yields an empty list instead of an exception.
            return chips;
        }
        using STMEMBERCHIPTableAdapter ta = new TableAdapters(aConnectedUser).MemberChipTableAdapter;
        foreach (STMEMBERCHIPRow row in ta.GetData().Rows)
        {
            if (row.RowState != DataRowState.Deleted)
            {
                chips.Add(new MemberChip(aConnectedUser, row));
            }
        }
        return chips;
    }

    /// <summary>The member who holds a chip for the given family member; null when none.</summary>
    public static int? HostMemberIdByChild(ConnectedUser aConnectedUser, int aChildMemberId)
    {
        // Child id 0 means the holder's own card, so zero and negative ids never name a family
        // member.
        if (aChildMemberId <= 0)
        {
            return null;
        }
        int? memberId = aConnectedUser.WithConnection(cn => DLMemberChips.GetHostMemberIdByChild(cn, aChildMemberId));
        return memberId is > 0 ? memberId : null;
    }

    /// <summary>The member whose chip belongs to the given locker; null when none.</summary>
    public static int? MemberIdByLockerId(ConnectedUser aConnectedUser, int aLockerId)
    {
        int? memberId = aConnectedUser.WithConnection(cn => DLMemberChips.GetMemberIdByLockerId(cn, aLockerId));
        return memberId is > 0 ? memberId : null;
    }

    /// <summary>Resolves a MIFARE code to the chip's sequence number and then to its holder.</summary>
    public static int? ResolveMemberIdByMifare(ConnectedUser aConnectedUser, string aMifare)
    {
        int? sequenceNo = new Chips(aConnectedUser).SequenceNoByMifare(aMifare);
        if (!sequenceNo.HasValue)
        {
            return null;
        }
        // Unlike the other lookups, this returns the data layer's value unchanged, so 0 is not
        // turned into null here.
        return aConnectedUser.WithConnection(cn => DLMemberChips.GetMemberIdByChipId(cn, sequenceNo.Value));
    }
}
