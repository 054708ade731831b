/*
 * Wraps one locker data row, exposing its columns as properties, and saves or deletes it through
 * the locker table adapter. Setters change only the in-memory row until Update runs, and the
 * string setters truncate to 250 or 50 characters.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLLocker;
using Drabezo.TorveNo.DataLayer.DLLockerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Locker : BaseEntity, IEntity
    {
        private readonly STLOCKERRow mRow;


        public Locker(ConnectedUser aConnectedUser, STLOCKERRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }


        public int Id => mRow.locker_id;

        public override string Description
        {
            get { return mRow.description; }
            set { mRow.description = Truncate(value, 250); }
        }

        public override bool Active
        {
            get { return mRow.active; }
            set { mRow.active = value; }
        }

        public int Status
        {
            get => mRow.locker_status;
            set => mRow.locker_status = value;
        }

        public DateTime LastOpened
        {
            // A null last_opened reads as the default DateTime.
            get { return !mRow.Islast_openedNull() ? mRow.last_opened : new DateTime(); }
            set => mRow.last_opened = value;
        }

        public string LastOpenedUID
        {
            // Null uid and full-name columns read as empty strings.
            get => !mRow.Islast_uidNull() ? mRow.last_uid : string.Empty;
            set => mRow.last_uid = Truncate(value, 50);
        }

        public string LastOpenedName
        {
            get => !mRow.Islast_fullnameNull() ? mRow.last_fullname : string.Empty;
            set => mRow.last_fullname = Truncate(value, 250);
        }

        public int TerminalId => mRow.terminal_id;

        public int DoorNumber => mRow.door_nbr;

        public int OpenTime => mRow.open_time;

        public int RelayNumber => mRow.relay_nbr;

        /// <summary>
        /// Looked up again on every access through ConnectedUser.LockerTerminals.
        /// </summary>
        public LockerTerminal Terminal => ConnectedUser.LockerTerminals.FindById(TerminalId);


        /// <summary>
        /// Logs a warning naming aEmployee whenever the row is inactive when saved, not only when
        /// that changes. It then writes the row through a new adapter and returns a default
        /// ReturnModel.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            if (!mRow.active)
            {
                InsertLoggingWarning($"{aEmployee} has set locker_id {mRow.locker_id} to not active");
            }

            using (var Lockers = TableAdapters.LockerTableAdapter)
            {
                Lockers.Update(mRow);
            }

            return new ReturnModel();
        }


        /// <summary>
        /// Deletes by Id in the database and sets IsDeleted; mRow itself is not touched.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using (var Lockers = TableAdapters.LockerTableAdapter)
            {
                Lockers.Delete(Id);
                IsDeleted = true;
                return true;
            }
        }


        /// <summary>
        /// Always reports the locker as not in use.
        /// </summary>
        public override bool IsInUse()
        {
            return false;
        }
    }
}
