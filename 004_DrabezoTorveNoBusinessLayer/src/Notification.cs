/*
 * Wraps one STNOTIFICATION data row as a notification addressed to a member or an employee. Typed
 * properties turn database nulls into null ints and dates, or into empty strings. The row comes
 * either from a database lookup by id or from a row the caller supplies, and every property reads
 * and writes that one shared row. Update saves all row edits through the table adapter, while
 * UpdateReadStatus and Delete call DLNotifications directly on a new connection from the connected
 * user.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Notification : BusinessObject
    {
        /// <summary>
        /// The single row that every property reads and writes. It is readonly, so one instance
        /// never switches to another row.
        /// </summary>
        private readonly STNOTIFICATIONRow mRow;

        /// <summary>
        /// aConnectedUser aken by all constructors, as it is mandatory for multi-club context
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aId"></param>
        public Notification(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (var adapter = new STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString))
            {
                var data = new STNOTIFICATIONDataTable();
                // Fills the table through GetNotificationById and then looks the row up by key, so
                // an unknown id leaves mRow null and ends in NotificationNotFound.
                adapter.GetNotificationById(data, aId);
                mRow = data.FindBynotification_id(aId);
                if (mRow == null)
                    throw new BLException(ReturnCodes.NotificationNotFound);
            }
        }

        /// <summary>
        /// aConnectedUser aken by all constructors, as it is mandatory for multi-club context
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aRow"></param>
        public Notification(ConnectedUser aConnectedUser, STNOTIFICATIONRow aRow)
        {
            ConnectedUser = aConnectedUser;
            // No database read happens here, so the caller must supply a complete row.
            mRow = aRow;
        }

        public int Id 
        {
            get => mRow.notification_id;
            set => mRow.notification_id = value;
        }

        /// <summary>
        /// Getter / Setter for emp_id, the employee the notification is sent to directly.
        /// </summary>
        public int? EmployeeId
        {
            // Nullable column pattern: a DB null reads as null, and assigning null sets the column
            // back to DB null.
            get => mRow.Isemp_idNull() ? (int?)null : mRow.emp_id;
            set
            {
                if (value == null)
                    mRow.Setemp_idNull();
                else
                    mRow.emp_id = (int)value;
            }
        }

        public int? ReferenceId
        {
            get => mRow.Isref_idNull() ? (int?)null : mRow.ref_id;
            set
            {
                if (value == null)
                    mRow.Setref_idNull();
                else
                    mRow.ref_id = (int)value;
            }
        }

        /// <summary>
        /// Payload carried on the notification; empty when not set.
        /// </summary>
        public string Payload
        {
            get => mRow.IspayloadNull() ? string.Empty : mRow.payload;
            set => mRow.payload = value;
        }

        public int? MemberId
        {
            get => mRow.Ismember_idNull() ? (int?)null : mRow.member_id;
            set
            {
                if (value == null)
                    mRow.Setmember_idNull();
                else
                    mRow.member_id = (int)value;
            }
        }

        public Notifications.NotificationType NotificationType
        {
            get => (Notifications.NotificationType)mRow.notification_type;
            set => mRow.notification_type = (int)value;
        }

        public string NotificationMessage
        {
            // Only the returned text is changed: each literal backslash-r-backslash-n sequence
            // becomes Environment.NewLine, and the stored message stays as it was.
            get => mRow.notification_message.Replace(@"\r\n", Environment.NewLine);
            set => mRow.notification_message = value;
        }

        public string NotificationTitle
        {
            get => mRow.Isnotification_titleNull() ? string.Empty : mRow.notification_title;
            set => mRow.notification_title = value;
        }

        public DateTime CreatedOn
        {
            get => mRow.created_on;
            set => mRow.created_on = value;
        }

        public bool ReadStatus
        {
            get => mRow.read_status;
            set => mRow.read_status = value;
        }

        public void UpdateReadStatus(bool aRead)
        {
            // The in-memory row is set first, so ReadStatus matches what is written. The database
            // write changes only read_status by Id, not the rest of the row.
            mRow.read_status = aRead;
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLNotifications.UpdateReadStatus(conn, aRead, Id);
            }
        }

        public bool HasAccess(Token aToken)
        {
            // When the token is a member and the notification has a member, the member match alone
            // decides. For example, a member token with MemberId 5 against a notification for
            // member 7 returns false, and the employee check is never reached.
            if (aToken.IsMember && MemberId != null)
                return MemberId.Value == aToken.MemberId;
            if (aToken.IsEmployee && EmployeeId != null && EmployeeId.Value == aToken.EmployeeId)
                return true;

            return false;
        }

        public void Update()
        {
            using (var adapter = new STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString))
            {
                // Saves every pending change on the row through the adapter, including the
                // properties set since loading.
                adapter.Update(mRow);
            }
        }

        public void Delete()
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                // Removes the record by Id only. The mRow in memory is left untouched.
                DataLayer.DLNotifications.DeleteById(conn, Id);
            }
        }

        /// <summary>
        /// When a portal login link was sent alongside the notification, this is valid until date.
        /// </summary>
        public DateTime? ValidUntil
        {
            get => mRow.Isvalid_untilNull() ? (DateTime?)null : mRow.valid_until;
            set
            {
                if (value == null)
                    mRow.Setvalid_untilNull();
                else
                    mRow.valid_until = (DateTime)value;
            }
        }
    }
}
