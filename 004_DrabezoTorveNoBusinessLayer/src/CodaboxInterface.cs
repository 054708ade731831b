using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One Codabox feed of a club (General.STCODABOX): its credentials, the way its coda files
    /// are handled and when it last ran.
    /// </summary>
    public class CodaboxInterface : BusinessObject
    {
        private readonly STCODABOXRow mRow;

        public CodaboxInterface(ConnectedUser aConnectedUser, STCODABOXRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public int Id => mRow.interface_id;

        public string Description { get => mRow.Isinterface_nameNull() ? string.Empty : mRow.interface_name; set => mRow.interface_name = value; }

        public int OwnerId { get => mRow.Isowner_idNull() ? 0 : mRow.owner_id; set => mRow.owner_id = value; }

        public FinancialInterfaceMode Mode
        {
            get => mRow.Isinterface_typeNull() ? FinancialInterfaceMode.Disabled : (FinancialInterfaceMode)mRow.interface_type;
            set => mRow.interface_type = (int)value;
        }

        public bool IsDisabled => Mode == FinancialInterfaceMode.Disabled;

        public string FeedId { get => mRow.Isfeed_idNull() ? string.Empty : mRow.feed_id; set => mRow.feed_id = value; }

        public string UserId { get => mRow.Isuser_idNull() ? string.Empty : mRow.user_id; set => mRow.user_id = value; }

        public string Password { get => mRow.IspasswordNull() ? string.Empty : mRow.password; set => mRow.password = value; }

        public bool HasUserId => UserId.Length > 0;

        public bool HasPassword => Password.Length > 0;

        public bool HasCredentials => HasUserId && HasPassword;

        public string MailRecipients { get => mRow.Ismail_recipientsNull() ? string.Empty : mRow.mail_recipients; set => mRow.mail_recipients = value; }

        public bool HasLastRunTimestamp => !mRow.Islast_run_timestampNull();

        public DateTime LastRunTimestamp => HasLastRunTimestamp ? mRow.last_run_timestamp : DateTime.MinValue;

        public bool HasLastReminderTimestamp => !mRow.Islast_reminder_timestampNull();

        public DateTime LastReminderTimestamp => HasLastReminderTimestamp ? mRow.last_reminder_timestamp : DateTime.MinValue;

        public void Update()
        {
            using (var lAdapter = TableAdapters.CODABOXTableAdapter)
            {
                lAdapter.Update(mRow);
            }
        }

        /// <summary>
        /// Notes that the feed was read now.
        /// </summary>
        public void SetProcessed()
        {
            DateTime lNow = Now;
            ConnectedUser.WithConnection(cn => DLCodabox.SetProcessed(cn, lNow, Id));
            mRow.last_run_timestamp = lNow;
            mRow.AcceptChanges();
        }

        /// <summary>
        /// Notes that the club was reminded now of a feed that does not run.
        /// </summary>
        public void SetReminderSent()
        {
            DateTime lNow = Now;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand("UPDATE General.STCODABOX SET last_reminder_timestamp = @now WHERE interface_id = @id", lConnection))
            {
                lCommand.Parameters.AddWithValue("@now", lNow);
                lCommand.Parameters.AddWithValue("@id", Id);
                lCommand.ExecuteNonQuery();
            }
            mRow.last_reminder_timestamp = lNow;
            mRow.AcceptChanges();
        }
    }
}
