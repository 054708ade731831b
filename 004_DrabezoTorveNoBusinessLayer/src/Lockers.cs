/*
 * Keeps every locker row in one typed table and mirrors the rows that are not deleted, sorted by
 * door number, as Locker items in the base Items list. ResetList rebuilds that list under Lock
 * after each load, add or delete. Adds and deletes stay in memory until Update writes them all and
 * reloads. Lookups either read the table by id or scan the mirrored items.
 */
using System.Data;
using DL = Drabezo.TorveNo.DataLayer.DLLockerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Lockers : BaseEntities<Locker>
    {
        private DataLayer.DLLocker.STLOCKERDataTable _data;

        protected override string TitleKey { get { return "lblLockers"; } }
        protected override string SubtitleKey { get { return "lblAddEditLockers"; } }

        public Lockers(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            Refresh();
        }

        public override bool HasActive { get { return true; } }

        public override bool Contains(int aId)
        {
            return _data.FindBylocker_id(aId) != null;
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            // Returns the loaded table itself for any value of aWithBlank, so edits to it are
            // saved by Update.
            return _data;
        }

        public override void Refresh()
        {
            using (DL.STLOCKERTableAdapter adapter = TableAdapters.LockerTableAdapter)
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
                foreach (DataLayer.DLLocker.STLOCKERRow row in _data.Select("", "door_nbr"))
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Locker(ConnectedUser, row));
                    }
                }
            }
        }

        public override Locker FindById(int aId)
        {
            DataLayer.DLLocker.STLOCKERRow row = _data.FindBylocker_id(aId);
            return row == null ? null : new Locker(ConnectedUser, row);
        }
        public Locker GetLockerById(int aLockerId)
        {
            return FindById(aLockerId);
        }
        public Locker GetLockerByDoorNbr(int aDoorNbr, int aOwnerId)
        {
            // The first locker in enumeration order with this door number whose terminal belongs
            // to the owner is returned; lockers whose Terminal is null never match.
            foreach (Locker lLocker in this)
            {
                if (lLocker.DoorNumber == aDoorNbr &&
                    lLocker.Terminal != null &&
                    lLocker.Terminal.OwnerId == aOwnerId)
                {
                    return lLocker;
                }
            }
            return null;
        }
        public override Locker AddNew()
        {
            DataLayer.DLLocker.STLOCKERRow row = _data.NewSTLOCKERRow();
            row.description = string.Empty;
            // A new locker starts active, with terminal 0, door 1, relay 1, status 0 and an open
            // time of 20, until the caller sets real values.
            row.terminal_id = 0;
            row.open_time = 20;
            row.door_nbr = 1;
            row.relay_nbr = 1;
            row.locker_status = 0;
            row.active = true;
            _data.Rows.Add(row);
            ResetList();
            return new Locker(ConnectedUser, row);
        }

        public override bool Delete(int aId)
        {
            // An unknown id is ignored and true is still returned.
            _data.FindBylocker_id(aId)?.Delete();
            ResetList();
            return true;
        }

        public override void Update()
        {
            using (DL.STLOCKERTableAdapter adapter = TableAdapters.LockerTableAdapter)
            {
                adapter.Update(_data);
                // Reloading after the save replaces _data and rebuilds Items from the database
                // state.
                Refresh();
            }
        }
    }
}
