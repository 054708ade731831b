/*
 * Wraps one typed terminal row, and every property reads or writes that row directly. Because of
 * this, changes made here are visible to whichever table owns the row, and they are saved either
 * by Update here or by the owning table's own save. Text values are cut to 250 characters before
 * being stored.
 */
using DL = Drabezo.TorveNo.DataLayer.DLLockerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class LockerTerminal : BaseEntity, IEntity
    {
        private readonly DataLayer.DLLocker.STTERMINALRow mRow;

        public LockerTerminal(ConnectedUser aConnectedUser, DataLayer.DLLocker.STTERMINALRow aRow)
        {
            if (aConnectedUser == null)
                return;

            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public int Id { get { return mRow.terminal_id; } }

        public override string Description
        {
            get { return mRow.description; }
            set { mRow.description = Truncate(value, 250); }
        }

        public override int OwnerId
        {
            get { return mRow.owner_id; }
            set { mRow.owner_id = value; }
        }

        public string IPNumber
        {
            get { return mRow.ip_number; }
            set { mRow.ip_number = Truncate(value, 250); }
        }

        public int IPPort
        {
            get { return mRow.ip_port; }
            set { mRow.ip_port = value; }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            ReturnModel lResult = new ReturnModel();
            using (DL.STTERMINALTableAdapter adapter = TableAdapters.TerminalTableAdapter)
            {
                adapter.Update(mRow);
                return lResult;
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (DL.STTERMINALTableAdapter adapter = TableAdapters.TerminalTableAdapter)
            {
                // The delete is made by id through the adapter and leaves mRow's RowState
                // unchanged; IsDeleted is what marks this wrapper as removed.
                adapter.Delete(this.Id);
                IsDeleted = true;
                return true;
            }
        }

        public override bool IsInUse()
        {
            return false;
        }
    }
}
