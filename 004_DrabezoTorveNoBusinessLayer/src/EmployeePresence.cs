/*
 * Wraps one employee log row as a presence record: a check-in, an optional check-out, a location
 * and a message. Properties read and write the row directly. Nothing reaches the database until
 * Update sends the row through the log table adapter. The nullable check-out column is exposed two
 * ways: as a HasCheckOut flag with a raw CheckOut, and as a nullable CheckOutTime.
 */
using System;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeePresence : BusinessObject
    {
        private readonly DLEmployee.STEMPLOYEELOGRow mRow;

        public int Id
        {
            get { return mRow.sequence_no; }
        }

        public int EmployeeId
        {
            get { return mRow.emp_id; }
        }

        public string Location
        {
            get { return mRow.checkin_point_name; }
        }

        public DateTime CheckIn
        {
            get { return mRow.visit_date; }
            set { mRow.visit_date = value; }
        }

        public bool HasCheckOut
        {
            get { return !mRow.Ischeck_outNull(); }
        }

        /// <summary>
        /// Reads the typed column directly, which throws when check_out is null, so callers test
        /// HasCheckOut first.
        /// </summary>
        public DateTime CheckOut
        {
            get { return mRow.check_out; }
        }

        public DateTime? CheckOutTime
        {
            get
            {
                if (!mRow.Ischeck_outNull())
                    return mRow.check_out;
                return null;
            }
            set
            {
                // Null clears the column instead of storing a default date.
                if (value != null)
                    mRow.check_out = value.Value;
                else
                    mRow.Setcheck_outNull();
            }
        }

        public string Message
        {
            get
            {
                if (!mRow.Ischeckin_messageNull())
                    return mRow.checkin_message;
                return string.Empty;
            }
            // Null is stored as an empty string, so this setter never makes the column null.
            set { mRow.checkin_message = value ?? string.Empty; }
        }

        public void SetOwnerId(int aOwnerId)
        {
            mRow.owner_id = aOwnerId;
        }

        public EmployeePresence(ConnectedUser aConnectedUser, DLEmployee.STEMPLOYEELOGRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public void Update()
        {
            using (var ta = TableAdapters.EmployeeLogTableAdapter)
            {
                ta.Update(mRow);
            }
        }

        public int OwnerId
        {
            get { return mRow.owner_id; }
        }

        public string ClubName
        {
            get
            {
                // Looks up the row's owner in the connected user's club list and returns an empty
                // string when no club matches.
                var lOwner = ConnectedUser.Clubs.FindByClubId(mRow.owner_id);
                return lOwner != null ? lOwner.Description : string.Empty;
            }
        }

        public string Duration
        {
            get
            {
                if (!HasCheckOut)
                    return string.Empty;
                // Casting truncates, so seconds are dropped and hours are not wrapped at 24. For
                // example, 08:00 to 16:45 gives 525 minutes and returns "08:45", while 1530
                // minutes returns "25:30".
                TimeSpan ts = CheckOut.Subtract(CheckIn);
                int hours = (int)(ts.TotalMinutes / 60);
                int minutes = (int)(ts.TotalMinutes % 60);
                return string.Format("{0:D2}:{1:D2}", hours, minutes);
            }
        }
    }
}
