/*
 * Keeps all links of one member in a typed link table and exposes them as MemberLink items. The
 * table comes either from the adapter or from the caller. The adapter query depends on aLinkedIn:
 * it picks rows where the member is the child or rows keyed by member id. After every in-memory
 * change, ResetList rebuilds Items from the table and skips deleted rows. AddNew, Delete and
 * DeleteAll change only the table, and nothing reaches the database until Update sends all pending
 * changes at once. GetViaViewData loads related member rows separately and caches them.
 */
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using DataRow = System.Data.DataRow;

namespace Drabezo.TorveNo.BusinessLayer;

public class MemberLinks : BaseEnumerable<MemberLink>
{
    private DLMember.STMEMBERLINKDataTable _data;
    public DLMember.STMEMBERLINKDataTable GetData
    {
        get => _data;
        set => _data = value;
    }
    /// <summary>
    /// GetChanges returns null when nothing is pending. The null-conditional then makes the
    /// comparison false rather than throwing.
    /// </summary>
    public bool IsChanged => _data.GetChanges()?.Rows.Count > 0;
    private readonly int _memberId;
    private readonly bool _linkedIn;
    public MemberLinks(ConnectedUser aConnectedUser, int aMemberId, bool aLinkedIn = false) : base(aConnectedUser)
    {
        _memberId = aMemberId;
        _linkedIn = aLinkedIn;
        Refresh();
    }

    /// <summary>
    /// This constructor leaves _linkedIn false, so a later Refresh reloads by member id, whatever
    /// query produced aData.
    /// </summary>
    public MemberLinks(ConnectedUser aConnectedUser, int aMemberId, DLMember.STMEMBERLINKDataTable aData)
        : base(aConnectedUser)
    {
        _memberId = aMemberId;
        _data = aData;
        ResetList();
    }

    public void Refresh()
    {
        using (var adapter = TableAdapters.MemberLinkTableAdapter)
        {
            _data = _linkedIn ? adapter.GetDataByAsChild(_memberId) : adapter.GetDataByMemberId(_memberId);
            ResetList();
        }
    }

    private void ResetList()
    {
        lock (Lock)
        {
            Items.Clear();
            foreach (DLMember.STMEMBERLINKRow r in _data.Rows)
            {
                // Deleted rows stay in the table until Update sends them, so they are skipped here
                // and never appear in Items.
                if (r.RowState == System.Data.DataRowState.Deleted)
                    continue;
                Items.Add(new MemberLink(ConnectedUser, r));
            }
        }
    }

    public bool Contains(int linkedMemberId)
    {
        // The lookup uses the table's two-column key, with this collection's member id as the
        // first part.
        return _data.FindBymember_idlinked_member_id(_memberId, linkedMemberId) != null;
    }

    public MemberLink AddNew(int linkedMemberId, string note, string createdBy)
    {
        var row = _data.NewSTMEMBERLINKRow();
        row.created_by = createdBy;
        row.created_on = ConnectedUser.Now;
        row.member_id = _memberId;
        row.linked_member_id = linkedMemberId;
        row.note = note;
        row.reduction = false;

        _data.Rows.Add(row);
        ResetList();
        // The returned wrapper is a separate object from the one ResetList just put in Items,
        // though both share the same row.
        return new MemberLink(ConnectedUser, row);
    }

    public MemberLink FindById(int id)
    {
        lock (Lock)
        {
            // Matches on MemberLink.Id, which is the row's member_id column.
            return Items.FirstOrDefault(x => x.Id == id);
        }
    }

    public bool Delete(int linkedMemberId)
    {
        var row = _data.FindBymember_idlinked_member_id(_memberId, linkedMemberId);
        if (row == null) return false;
        // The row is only marked deleted here and is removed from the database on the next Update.
        row.Delete();
        ResetList();
        return true;
    }

    public bool DeleteAll()
    {
        // The rows are copied to a list first. Deleting a row that was added and never saved
        // removes it from Rows, and that would break enumeration of the live collection.
        foreach (DLMember.STMEMBERLINKRow d in _data.Rows.Cast<DLMember.STMEMBERLINKRow>().ToList())
        {
            if (d.RowState != System.Data.DataRowState.Deleted)
                d.Delete();
        }

        ResetList();
        return true;
    }

    public void Update()
    {
        using (var adapter = TableAdapters.MemberLinkTableAdapter)
        {
            // Sends every pending insert, change and delete in the table in one call.
            adapter.Update(_data);
        }
    }

    private DLMember.STMEMBERDataTable _viaMembers;

    public List<Member> GetViaViewData()
    {
        // The member rows are loaded once per instance. Refresh does not clear them, so later
        // calls reuse the first result.
        if (_viaMembers == null)
        {
            using (var adapter = TableAdapters.MemberTableAdapter)
            {
                _viaMembers = new DLMember.STMEMBERDataTable();
                adapter.FillByParentMemberId(_viaMembers, _memberId);
            }
        }

        var returnValue = new List<Member>();
        foreach (DLMember.STMEMBERRow r in _viaMembers.Rows)
        {
            if (r.RowState != System.Data.DataRowState.Deleted)
                returnValue.Add(new Member(ConnectedUser, r, false));
        }
        return returnValue;
    }
}
