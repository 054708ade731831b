using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    /// <summary>
    /// Represents an outgoing mail message
    /// </summary>
    public class OutboxItem : BusinessObject
    {
        #region variables
        /// <summary>
        /// All properties read from and write to this row; nothing reaches the database until
        /// Update is called.
        /// </summary>
        private readonly STOUTBOXRow _row;

        private byte[] mAttachment;
        private bool mAttachmentLoaded;
        private EmailFiles mFiles;
        private Employee mEmployee;
        #endregion

        /// <summary>
        /// Unique identification of the outbox item.
        /// </summary>
        public int Id => _row.message_id;

        /// <summary>
        /// ClubId of the sending club.
        /// </summary>
        public int OwnerId => _row.owner_id;

        /// <summary>
        /// Indicates whether the outbox item contains invoice data.
        /// </summary>
        public bool IsInvoice => !_row.Isinvoice_idNull();

        /// <summary>
        /// When true, a copy of the outbox item is stored in the SentItems table.
        /// </summary>
        public bool StoreMessage => _row.save_copy;

        /// <summary>
        /// DateTime on which the outbox item was created.
        /// </summary>
        public DateTime CreatedOn => _row.created_on;

        /// <summary>
        /// DateTime on which to send the outbox item.
        /// When not set, the item is sent whenever possible.
        /// </summary>
        public DateTime? SendOn
        {
            // A null value means the item has no scheduled send time.
            get => _row.Issend_onNull() ? (DateTime?)null : _row.send_on;
            set
            {
                if (value.HasValue)
                    _row.send_on = value.Value;
                else
                    _row.Setsend_onNull();
            }
        }

        /// <summary>
        /// MemberId to associate with the outbox item.
        /// </summary>
        public int MemberId => _row.member_id;

        /// <summary>
        /// Name of the client PC that created the outbox item.
        /// </summary>
        public string ClientPc => _row.Isclient_pcNull() ? string.Empty : _row.client_pc;

        /// <summary>
        /// Name of a file attachment.
        /// </summary>
        public string AttachmentName => _row.Isattachment_nameNull() ? string.Empty : _row.attachment_name;

        /// <summary>
        /// Indicates whether the outbox item has attached a report as pdf file.
        /// </summary>
        public bool HasReport => !_row.IsreportNull() && _row.report.Length > 0;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aId"></param>
        public OutboxItem(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            var table = new DLPlanner.STOUTBOXDataTable();
            using (var adapter = TableAdapters.OutBoxTableAdapter)
            {
                adapter.FillById(table, aId);
                // An unknown id throws instead of producing an empty item.
                if (table.Rows.Count == 0)
                    throw new BLException(ReturnCodes.OutboxItemNotFound);
                _row = (STOUTBOXRow)table.Rows[0];
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aRow"></param>
        public OutboxItem(ConnectedUser aConnectedUser, STOUTBOXRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// DateTime on which the outbox item is grabbed by the foreground thread and about to be sent.
        /// This property was added to prevent from accidental double sends when a send is delayed.
        /// </summary>
        public DateTime? Sending
        {
            // Setting this to null clears the marker, which lets the item be picked up for sending
            // again once Update is called.
            get => _row.IssendingNull() ? (DateTime?)null : _row.sending;
            set
            {
                if (value.HasValue)
                    _row.sending = value.Value;
                else
                    _row.SetsendingNull();
            }
        }

        /// <summary>
        /// Indicates whether the outbox item is associated with an invoice.
        /// </summary>
        public int? InvoiceId
        {
            get
            {
                return !_row.Isinvoice_idNull() ? _row.invoice_id : (int?)null;
            }
        }

        /// <summary>
        /// Indicates whether the outbox item is associated with a sale.
        /// </summary>
        public int? SaleId => !_row.Issale_idNull() ? _row.sale_id : (int?)null;

        /// <summary>
        /// Indicates whether the outbox item is associated with an order.
        /// </summary>
        public int? OrderId => _row.Isorder_idNull() ? (int?)null : _row.order_id;

        /// <summary>
        /// Property set to true, when sending failed.
        /// </summary>
        public bool Failed
        {
            get => _row.failed;
            set => _row.failed = value;
        }

        /// <summary>
        /// Contains error text, when sending failed.
        /// </summary>
        public string ErrorText
        {
            get => _row.Iserror_textNull() ? string.Empty : _row.error_text;
            set
            {
                // Values longer than 250 characters are cut to 250. A null value throws here,
                // because Length is read before any check.
                if (value.Length > 250)
                    _row.error_text = value.Substring(0, 250);
                else
                    _row.error_text = value;
            }
        }

        /// <summary>
        /// Holds a PDF report.
        /// </summary>
        public string Report => _row.report;

        /// <summary>
        /// Holds any file attachment. Use the attachment name to find out the associated type.
        /// </summary>
        public byte[] Attachment
        {
            get
            {
                // The attachment is loaded from the database only once. A null result is cached as
                // well, so it is not queried again.
                if (!mAttachmentLoaded)
                {
                    using (var adapter = TableAdapters.OutBoxTableAdapter)
                    {
                        mAttachment = adapter.GetAttachmentByMessageId(Id);
                        mAttachmentLoaded = true;
                    }
                }
                return mAttachment;
            }
        }

        /// <summary>
        /// Subject of the e-mail message or subject used as first part of the SMS (text is truncated).
        /// </summary>
        public string Subject
        {
            // Line breaks are removed when the subject is read, but the stored value keeps them.
            get => _row.IssubjectNull() ? string.Empty : _row.subject.Replace(Environment.NewLine, "");
            set => _row.subject = value;
        }

        /// <summary>
        /// Body of the e-mail message or body text of the SMS (truncated).
        /// </summary>
        public string Body
        {
            get => _row.IsmessageNull() ? string.Empty : _row.message;
            set => _row.message = value;
        }

        /// <summary>
        /// Recipient address which is either an e-mail address or a phone number.
        /// </summary>
        public string RecipientAddress => ClubUtilities.CleanEmail(_row.Isrecipient_addressNull() ? null : _row.recipient_address);

        /// <summary>
        /// Recipient address for outgoing e-mail carbon copies.
        /// </summary>
        public string CCRecipientAddress
        {
            get => _row.Iscc_recipientsNull() ? string.Empty : _row.cc_recipients;
        }

        /// <summary>
        /// Recipient address for outgoing e-mail blind carbon copies.
        /// </summary>
        public string BCCRecipientAddress
        {
            get => _row.Isbcc_recipientsNull() ? string.Empty : _row.bcc_recipients;
        }

        /// <summary>
        /// From e-mail address to use instead of the club address.
        /// </summary>
        public string FromAddress => _row.Isfrom_addressNull() ? string.Empty : _row.from_address;

        /// <summary>
        /// EmployeeId of the employee that sent the message. Null when sent from the consumer portal or as system user.
        /// </summary>
        public int? EmployeeId => _row.Isemp_idNull() || _row.emp_id == 0 ? (int?)null : _row.emp_id;

        /// <summary>
        /// Employee linked with EmployeeId.
        /// </summary>
        public Employee Employee
        {
            get
            {
                if (!EmployeeId.HasValue)
                    return null;

                // Only a found employee is cached. A missing one is looked up again on every read.
                if (mEmployee != null)
                    return mEmployee;

                // The connected user's employee list is checked first; loading the employee
                // directly is only a fallback, and any error there leaves the result null.
                mEmployee = ConnectedUser.Employees.FindById(EmployeeId.Value);
                if (mEmployee == null)
                {
                    try
                    {
                        mEmployee = new Employee(ConnectedUser, EmployeeId.Value);
                    }
                    catch{
                    }
                }

                return mEmployee;
            }
        }

        /// <summary>
        /// Employee full name of the sender.
        /// </summary>
        public string Sender => _row.IssenderNull() || _row.sender.Length <= 0 ? Employee?.FullName : _row.sender;

        /// <summary>
        /// EmailId that may have been used to compose the outbox item.
        /// The outbox item may not completely match with the e-mail template.
        /// </summary>
        public int? TemplateEmailId => _row.Isemail_idNull() ? (int?)null : _row.email_id;

        /// <summary>
        /// ReservationId used to send confirmations for example.
        /// </summary>
        public int? ReservationId => _row.Isset_sequence_noNull() ? (int?)null : _row.set_sequence_no;

        /// <summary>
        /// CalId, when the e-mail message was sent on behalf of a calendar item (= class, event or appointment).
        /// </summary>
        public int? CalId => _row.Iscal_idNull() || _row.cal_id == 0 ? (int?)null : _row.cal_id;

        /// <summary>
        /// Update operation
        /// </summary>
        public void Update()
        {
            using (var adapter = TableAdapters.OutBoxTableAdapter)
                adapter.Update(_row);
        }

        /// <summary>
        /// FileId, when the message has one or more file attachments.
        /// </summary>
        public int? FileId
        {
            get
            {
                if (!_row.Isfile_idNull())
                    return _row.file_id;

                return null;
            }
            set
            {
                if (value.HasValue)
                    _row.file_id = value.Value;
                else
                    _row.Setfile_idNull();
            }
        }

        /// <summary>
        /// EmailFiles associated with FileId
        /// </summary>
        public EmailFiles Files
        {
            get
            {
                if (!FileId.HasValue)
                    return null;

                // The files object is created once per item and reused on later reads.
                if (mFiles == null)
                    mFiles = new EmailFiles(ConnectedUser, FileId.Value);
                return mFiles;
            }
        }
    }
}
