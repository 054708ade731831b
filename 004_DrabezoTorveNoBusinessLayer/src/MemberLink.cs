/*
 * Wraps one row of the member link table so a link can be read, changed and saved on its own. Each
 * data property reads or writes a column of that row. Delete and Update send only this row through
 * the link table adapter. LinkedMember and LinkingMember load a Member the first time they are
 * read and cache it, while a failed load is logged and yields null.
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer;

public class MemberLink : BusinessObject, IEntity
{
    /// <summary>This entity has no description of its own.</summary>
    public string Description { get => string.Empty; set { } }

    /// <summary>Deletes this link.</summary>
    public bool Delete(string aEmployee = "")
    {
        // The row is marked deleted first, so the adapter's Update sends a delete for it. True is
        // returned whenever Update does not throw.
        _row.Delete();
        using (var adapter = TableAdapters.MemberLinkTableAdapter)
            adapter.Update(_row);
        return true;
    }

    private readonly DLMember.STMEMBERLINKRow _row;

    /// <summary>
    /// Id is the row's member_id, the member that owns the link, and LinkingMember loads that
    /// member by this value.
    /// </summary>
    public int Id => _row.member_id;

    public MemberLink(ConnectedUser aConnectedUser, DLMember.STMEMBERLINKRow aRow)
    {
        ConnectedUser = aConnectedUser;
        _row = aRow;
    }

    private Member mMember;

    public int LinkedMemberId
    {
        get => _row.linked_member_id;
        set => _row.linked_member_id = value;
    }

    public Member LinkedMember
    {
        get
        {
            // A BLException is caught and logged, which leaves mMember null, so the next read
            // tries the load again. Ids below zero are never loaded and give null.
            if (mMember == null && LinkedMemberId >= 0)
            {
                try
                {
                    mMember = new Member(ConnectedUser, LinkedMemberId);
                }
                catch (BLException bl )
                {
                    ConnectedUser.InsertLoggingError(
                        $"Linked member {LinkedMemberId} of member {Id} could not be loaded ({bl.ErrorCode}) - link ignored",
                        "LinkedMember");
                }
            }

            return mMember;
        }
        // Setting the cache does not change LinkedMemberId, so the two can disagree until the row
        // is reloaded.
        set => mMember = value;
    }
    private Member mLinkingMember;
    public Member LinkingMember
    {
        get
        {
            if (mLinkingMember == null && Id >= 0)
            {
                try
                {
                    mLinkingMember = new Member(ConnectedUser, Id);
                }
                catch (BLException bl)
                {
                    ConnectedUser.InsertLoggingError(
                        $"Member {Id} linked to member {LinkedMemberId} could not be loaded ({bl.ErrorCode}) - link ignored",
                        "LinkingMember");
                }
            }

            return mLinkingMember;
        }
        set => mLinkingMember = value;
    }


    public string CreatedBy
    {
        get => _row.created_by;
        set => _row.created_by = value;
    }

    public string Note
    {
        get => _row.note;
        set => _row.note = value;
    }

    public DateTime CreatedOn
    {
        get => _row.created_on;
        set => _row.created_on = value;
    }

    public bool Reduction
    {
        get => _row.reduction;
        set => _row.reduction = value;
    }

    /// <summary>
    /// Saves only this row's pending change and returns a new, default ReturnModel.
    /// </summary>
    public ReturnModel Update(string aEmployee = "")
    {
        using (var adapter = TableAdapters.MemberLinkTableAdapter)
        {
            adapter.Update(_row);
        }

        return new ReturnModel();
    }
}
