/*
 * Loads a member's history rows and appends freeze rows built from the suspension history into the
 * same in-memory table. Items then shows both kinds of row together, ordered by logged_on and then
 * by sequence number. The appended rows exist only in memory. Delete saves just the one deleted
 * row, so they are never written. Refresh rebuilds Items from the table and leaves out deleted
 * rows.
 */
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer;

public class MemberLoggings : BaseEnumerable<MemberLogging>
{
    private readonly DLMember.STMEMBERHISTORYDataTable _data;
    public int MemberId { get; }

    public DLMember.STMEMBERHISTORYDataTable GetData()
    {
        return _data;
    }

    public MemberLoggings(ConnectedUser connectedUser, int memberId) : base(connectedUser)
    {
        MemberId = memberId;
        using (DLMemberTableAdapters.STMEMBERHISTORYTableAdapter adapter = TableAdapters.MemberHistoryTableAdapter)
        {
            _data = adapter.GetData(MemberId);
            // Must run before Refresh so the appended freeze rows are part of the first item list.
            AppendSuspensionHistory();
            Refresh();
        }
    }



    private void AppendSuspensionHistory()
    {
        if (_data == null)
            return;
        using (var a = TableAdapters.MemberSUSPENDhistoryTableAdapter)
        {
            // Each value_type becomes the translated label, a space and the original type, trimmed
            // and cut to 20 characters. A null type leaves just the label. Names are cut to 50
            // characters and the old and new values to 100.
            string history = Translate("LBLFREEZE");
            foreach (DLMember.STMEMBERSUSPENDHISTORYRow r in
                     a.GetDataByMemberId(MemberId))
            {
                var row = _data.NewSTMEMBERHISTORYRow();
                row.member_id = r.member_id;
                row.emp_name = r.Isemp_nameNull() ? string.Empty : Truncate(r.emp_name, 50);
                row.value_type = Truncate((history + " " + (r.Isvalue_typeNull() ? string.Empty : r.value_type)).Trim(), 20);
                row.old_value = r.Isold_valueNull() ? string.Empty : Truncate(r.old_value, 100);
                row.new_value = r.Isnew_valueNull() ? string.Empty : Truncate(r.new_value, 100);
                row.logged_on = r.logged_on;
                row.owner_id = r.owner_id;
                _data.AddSTMEMBERHISTORYRow(row);
            }
        }
        
    }

    /// <summary>
    /// Only the deleted row is sent, because the freeze rows added in memory sit in the same table as
    /// new rows.
    /// </summary>
    public bool Delete(int aHistoryId)
    {
        DataRow row = FindHistoryRow(_data, "history_sequence_no", aHistoryId);
        // An id with no row returns false without touching the database.
        if (row == null) return false;
        row.Delete();
        using (var adapter = TableAdapters.MemberHistoryTableAdapter)
        {
            // Passing the single row means the unsaved freeze rows in the same table are not
            // inserted.
            adapter.Update(row);
            Refresh();
            return true;
        }
    }

    public void Refresh()
    {
        lock (Lock)
        {
            Items.Clear();
            if (_data == null)
                return;
            foreach (DLMember.STMEMBERHISTORYRow r in
                     _data.Rows.Cast<DLMember.STMEMBERHISTORYRow>().Where(r => r.RowState != DataRowState.Deleted).OrderBy(r => r.logged_on).ThenBy(r => r.history_sequence_no))
            {
                Items.Add(new MemberLogging(ConnectedUser, r));
            }
        }
    }
}
