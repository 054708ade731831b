/*
 * Loads the history rows of one subscription when constructed and mirrors the rows not marked
 * deleted as SubscriptionLogging items. Delete removes one entry, writes the table back at once
 * and rebuilds the items; Refresh only rebuilds from rows already loaded and does not query again.
 */
using System.Data;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionLoggings : BaseEnumerable<SubscriptionLogging>
    {
        private readonly DLMember.STSUBHISTORYDataTable _data;
        public int SubscriptionId { get; }
        public DLMember.STSUBHISTORYDataTable GetData() => _data;

        public SubscriptionLoggings(ConnectedUser aConnectedUser, int aSubscriptionId) : base(aConnectedUser)
        {
            SubscriptionId = aSubscriptionId;
             using (DLMemberTableAdapters.STSUBHISTORYTableAdapter lTableAdapter = TableAdapters.SubHistoryTableAdapter)
             {
                 _data = lTableAdapter.GetData(SubscriptionId);
                 Refresh();
             }
        }
        public bool Delete(int aHistoryId)
          {
              // Looked up by history_sequence_no; an id outside this subscription's history
              // returns false without touching the database.
              DataRow lRow = BusinessObject.FindHistoryRow(_data, "history_sequence_no", aHistoryId);

              if (lRow == null)
              {return false; }
            
              lRow.Delete();
           
              using (DLMemberTableAdapters.STSUBHISTORYTableAdapter lTableAdapter = TableAdapters.SubHistoryTableAdapter)
              {
                  // Saved right away, so the entry is gone from the database by the time true is
                  // returned.
                  lTableAdapter.Update(_data);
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
            {
                return;
            }

            foreach (DLMember.STSUBHISTORYRow lRow in _data.Rows)
            {
                if (lRow.RowState != System.Data.DataRowState.Deleted)
                {
                    Items.Add(new SubscriptionLogging(this.ConnectedUser, lRow));
                }
            }
        }
        }
    }
}
