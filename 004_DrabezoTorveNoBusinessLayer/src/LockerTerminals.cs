/*
 * Loads all terminal rows into one typed table. ResetList mirrors the rows that are not deleted,
 * sorted by description, as LockerTerminal items in the base Items list, rebuilding it under Lock
 * after each load, add or delete. Adding and deleting change only the in-memory table. Update
 * writes all pending changes in one adapter call and then reloads from the database. Wrappers
 * returned by FindById and AddNew share the same rows, so edits made through them appear in _data.
 */
using System.Data;
using DL = Drabezo.TorveNo.DataLayer.DLLockerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class LockerTerminals : BaseEntities<LockerTerminal>
    {
        private DataLayer.DLLocker.STTERMINALDataTable _data;

        protected override string TitleKey { get { return "lblLockerTerminals"; } }
        protected override string SubtitleKey { get { return "lblAddEditLockerTerminals"; } }

        public LockerTerminals(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            Refresh();
        }

        public override bool HasOwnerId { get { return true; } }

        public override bool Contains(int aId)
        {
            return _data.FindByterminal_id(aId) != null;
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            if (!aWithBlank)
                return _data;
            // The blank row with id 0 and empty texts is inserted first in a copy, so the caller
            // gets an empty first entry while _data stays unchanged.
            DataLayer.DLLocker.STTERMINALDataTable lReturn = (DataLayer.DLLocker.STTERMINALDataTable)_data.Copy();
            DataLayer.DLLocker.STTERMINALRow lRow = lReturn.NewSTTERMINALRow();
            lRow.terminal_id = 0;
            lRow.description = string.Empty;
            lRow.ip_number = string.Empty;
            lRow.ip_port = 0;
            lRow.owner_id = 0;
            lReturn.Rows.InsertAt(lRow, 0);
            return lReturn;
        }

        public override void Refresh()
        {
            using (DL.STTERMINALTableAdapter adapter = TableAdapters.TerminalTableAdapter)
            {
                _data = adapter.GetData();
                ResetList();
            }
        }
        private void ResetList()
        {
            lock (Lock)
            {
                base.Items.Clear();
                // Deleted rows are skipped because reading their current column values throws.
                foreach (DataLayer.DLLocker.STTERMINALRow row in _data.Select("", "description"))
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new LockerTerminal(ConnectedUser, row));
                    }
                }
            }
        }

        public override LockerTerminal FindById(int aId)
        {
            DataLayer.DLLocker.STTERMINALRow row = _data.FindByterminal_id(aId);
            // Each call builds a new wrapper, so it is a different object from the one held in
            // Items, although both share the row.
            return row == null ? null : new LockerTerminal(ConnectedUser, row);
        }

        /// <summary>
        /// Scans the raw rows, so a terminal deleted but not yet saved still counts, by the owner_id
        /// it had before the delete.
        /// </summary>
        public bool HasTerminal(int aOwnerId)
        {
            foreach (DataLayer.DLLocker.STTERMINALRow lRow in _data.Rows)
            {
                // For a deleted row, only the Original version of its values can be read.
                int lOwnerId = lRow.RowState == DataRowState.Deleted
                    ? System.Convert.ToInt32(lRow["owner_id", DataRowVersion.Original])
                    : lRow.owner_id;
                if (lOwnerId == aOwnerId)
                    return true;
            }
            return false;
        }
        public override LockerTerminal AddNew()
        {
            DataLayer.DLLocker.STTERMINALRow row = _data.NewSTTERMINALRow();
            row.description = string.Empty;
            row.ip_number = string.Empty;
            // New terminals start with port 80 and owner 1 until the caller changes them.
            row.ip_port = 80;
            row.owner_id = 1;
            _data.Rows.Add(row);
            ResetList();
            return new LockerTerminal(ConnectedUser, row);
        }

        public override bool Delete(int aId)
        {
            // An unknown id is ignored and true is still returned; a row that was added but never
            // saved is removed outright instead of being marked deleted.
            _data.FindByterminal_id(aId)?.Delete();
            ResetList();
            return true;
        }

        public override void Update()
        {
            using (DL.STTERMINALTableAdapter adapter = TableAdapters.TerminalTableAdapter)
            {
                adapter.Update(_data);
                // Reloading after the save brings back the database state, including ids given to
                // newly inserted rows.
                Refresh();
            }
        }
    }
}
