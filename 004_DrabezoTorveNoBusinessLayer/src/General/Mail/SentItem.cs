using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    /// <summary>
    /// SentItem
    /// </summary>
    public class SentItem : BusinessObject
    {
        #region variables
        /// <summary>
        /// Read-only view of one sent-items row; only the read-on field is changed in code shown
        /// here.
        /// </summary>
        private readonly STSENTITEMSRow mRow;

        private byte[] mAttachment;
        private bool mAttachmentLoaded;
        private EmailFiles mFiles;
        #endregion

        /// <summary>
        /// Unique identification of the sent item.
        /// </summary>
        public int Id => mRow.message_out_id;

        /// <summary>
        /// MemberId, when applicable.
        /// </summary>
        public int MemberId => mRow.member_id;

        /// <summary>
        /// Sent On.
        /// </summary>
        public DateTime SentOn => mRow.sent_on;

        /// <summary>
        /// Indicates whether the message contains invoice data.
        /// </summary>
        public int InvoiceId => mRow.invoice_id;

        /// <summary>
        /// Indicates whether the message contains invoice data.
        /// </summary>
        public bool IsInvoice => !mRow.Isinvoice_idNull();

        /// <summary>
        /// Name of a file attachment.
        /// </summary>
        public string AttachmentName => mRow.Isattachment_nameNull() ? string.Empty : mRow.attachment_name;

        /// <summary>
        /// Subject of the e-mail message or subject used as first part of the SMS (text is truncated).
        /// </summary>
        public string Subject => mRow.IssubjectNull() ? string.Empty : mRow.subject;

        /// <summary>
        /// Body of the e-mail message or body text of the SMS (truncated).
        /// </summary>
        public string Body => mRow.IsmessageNull() ? string.Empty : mRow.message;

        /// <summary>
        /// CalId, when the e-mail message was sent on behalf of a calendar item (= class, event or appointment).
        /// </summary>
        public int? CalId => mRow.Iscal_idNull() || mRow.cal_id == 0 ? (int?)null : mRow.cal_id;

        /// <summary>
        /// ReservationId used to send confirmations for example.
        /// </summary>
        public int? ReservationId => mRow.Isset_sequence_noNull() || mRow.set_sequence_no == 0 ? (int?)null : mRow.set_sequence_no;

        /// <summary>
        /// Body of the e-mail message or body text of the SMS (truncated) + all placeholders are replaced by data and default texts for easy display (doesnt changed data in database).
        /// </summary>
        public string BodyForDisplay
        {
            get
            {
                var body = Body;
                if (string.IsNullOrEmpty(body))
                    return body;

                // Password placeholders are masked before any other substitution, with or without
                // surrounding at signs and in any letter case, so a password can never be filled
                // in for display.
                body = Regex.Replace(body, @"@?\[MEMBER(NEW)?PASSWORD\]@?", "••••••", RegexOptions.IgnoreCase);
                if (ReservationId.HasValue || CalId.HasValue)
                {
                    try
                    {
                        // A reservation takes precedence over a calendar item. If the reservation
                        // fails, the calendar item is tried next, and if both fail the body is
                        // left as it was.
                        body = ReservationId.HasValue ? new Reservation(ConnectedUser, ReservationId.Value).ReplaceSuperlinks(body) : new CalendarItem(ConnectedUser, CalId.Value).ReplaceSuperlinks(body);
                    }
                    catch
                    {
                        try
                        {
                            if (CalId.HasValue)
                                body = new CalendarItem(ConnectedUser, CalId.Value).ReplaceSuperlinks(body);
                        }
                        catch
                        {
                        }
                    }
                }
                // Club details are filled in before member details, and a failure in either step
                // leaves the body from the step before.
                try
                {
                    var club = ConnectedUser.Clubs.FindByClubId(mRow.owner_id);
                    if (club != null)
                        body = club.ReplaceWithClubInfo(body);
                }
                catch
                {
                }
                if (MemberId > 0)
                {
                    try
                    {
                        body = new Member(ConnectedUser, MemberId).ReplaceWithMemberInfo(body);
                    }
                    catch
                    {
                    }
                }

                return body;
            }
        }

        /// <summary>
        /// Recipient address which is either an e-mail address or a phone number.
        /// </summary>
        public string RecipientAddress => mRow.Isrecipient_addressNull() ? string.Empty : mRow.recipient_address;

        /// <summary>
        /// Recipient address for outgoing e-mail carbon copies.
        /// </summary>
        public string CCRecipientAddress
        {
            get => mRow.Iscc_recipientsNull() ? string.Empty : mRow.cc_recipients;
        }

        /// <summary>
        /// Recipient address for outgoing e-mail blind carbon copies.
        /// </summary>
        public string BCCRecipientAddress
        {
            get => mRow.Isbcc_recipientsNull() ? string.Empty : mRow.bcc_recipients;
        }

        /// <summary>
        /// Employee full name of the sender.
        /// </summary>
        public string Sender
        {
            get
            {
                if (!mRow.IssenderNull() && mRow.sender.Length > 0)
                    return mRow.sender;
                // A name that is missing or an employee id of 0 gives an empty string, never null.
                return EmployeeId.HasValue && EmployeeId.Value != 0 ? ConnectedUser.Employees.FindById(EmployeeId.Value)?.FullName ?? string.Empty : string.Empty;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aId"></param>
        public SentItem(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            var table = new STSENTITEMSDataTable();
            using (var adapter = TableAdapters.SentItemsTableAdapter)
            {
                adapter.FillById(table, aId);
                if (table.Rows.Count == 0)
                    throw new BLException(ReturnCodes.SentItemNotFound);
                mRow = (STSENTITEMSRow)table.Rows[0];
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aRow"></param>
        public SentItem(ConnectedUser aConnectedUser, STSENTITEMSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// EmployeeId, when the e-mail was sent from the employee app interface.
        /// </summary>
        public int? EmployeeId
        {
            get => mRow.Isemp_idNull() ? (int?)null : mRow.emp_id;
        }

        /// <summary>
        /// ReadOn
        /// </summary>
        public DateTime? ReadOn => mRow.Isread_onNull() ? (DateTime?)null : mRow.read_on;

        /// <summary>
        /// Holds any file attachment. Use the attachment name to find out the associated type.
        /// </summary>
        public byte[] Attachment
        {
            get
            {
                if (!mAttachmentLoaded)
                {
                    using (var adapter = TableAdapters.SentItemsTableAdapter)
                    {
                        // Loaded only once; a null result is cached too.
                        mAttachment = adapter.GetAttachment(Id);
                        mAttachmentLoaded = true;
                    }
                }
                return mAttachment;
            }
        }

        /// <summary>
        /// Update operation
        /// </summary>
        public void Update()
        {
            using (var adapter = TableAdapters.SentItemsTableAdapter)
                adapter.Update(mRow);
        }

        /// <summary>
        /// FileId, when the message has one or more file attachments.
        /// </summary>
        public int? FileId => mRow.Isfile_idNull() ? (int?)null : mRow.file_id;

        /// <summary>
        /// EmailFiles associated with FileId
        /// </summary>
        public EmailFiles Files
        {
            get
            {
                if (!FileId.HasValue)
                    return null;

                if (mFiles == null)
                    mFiles = new EmailFiles(ConnectedUser, FileId.Value);
                return mFiles;
            }
        }

        /// <summary>
        /// Sets the message's "ReadOn" property to Now.
        /// </summary>
        public void SetRead()
        {
            // The local row is updated only when the database reported an updated row. Now is read
            // a second time here, so the two values can differ slightly.
            using (var adapter = TableAdapters.SentItemsTableAdapter)
                if (adapter.UpdateReadOnById(Now, Id) > 0)
                    mRow.read_on = Now; // Also update local mrow variable
        }
    }
}
