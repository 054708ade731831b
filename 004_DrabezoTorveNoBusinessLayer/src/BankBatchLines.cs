/*
 * Loads the lines of one bank batch into a typed data table and wraps each non-deleted row in a
 * BankBatchLine held in the base class's Items list. The constructor fills the table through the
 * table adapter and then builds the list. FindById searches that list under the shared Lock that
 * ResetList also takes.
 */
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class BankBatchLines : BaseEnumerable<BankBatchLine>
    {
        private readonly DataLayer.DLMember.STBANKBATCHLINEDataTable _data;
        public DataLayer.DLMember.STBANKBATCHLINEDataTable GetData => _data;

        public BankBatchLines(ConnectedUser aConnectedUser, int aBatchId) : base(aConnectedUser)
        {
            using (var ta = this.TableAdapters.BankBatchLineTableAdapter)
            {
                _data = ta.GetDataById(aBatchId);
                ResetList();
            }
        }

        void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DataLayer.DLMember.STBANKBATCHLINERow row in _data.Rows)
                {
                    // Rows marked deleted stay in the table until changes are accepted, so they
                    // are skipped here to keep the list to live rows only.
                    if (row.RowState == System.Data.DataRowState.Deleted)
                        continue;
                    Items.Add(new BankBatchLine(ConnectedUser, row));
                }
            }
        }
        public BankBatchLine FindById(int aLineSequenceNo)
        {
            lock (Lock)
            {
                // Returns null when no line has that number; if numbers repeat, the first match in
                // table order wins.
                return Items.FirstOrDefault(x => x.LineSequenceNo == aLineSequenceNo);
            }
        }
    }
}
