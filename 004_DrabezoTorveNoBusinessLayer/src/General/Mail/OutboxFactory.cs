using Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMembers;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    /// <summary>
    /// Creates, counts, removes and flags rows in the outbox table for one club, identified by the
    /// owner id passed to each method.
    /// </summary>
    public class OutboxFactory : BusinessObject
    {
        public OutboxFactory(ConnectedUser currentUser)
        {
            ConnectedUser = currentUser;
        }

        public List<OutboxItem> GetAll(int aOwnerId)
        {
            var items = new List<OutboxItem>();
            var table = new DLPlanner.STOUTBOXDataTable();
            using (var adapter = TableAdapters.OutBoxTableAdapter)
            {
                adapter.Fill(table, aOwnerId);
                foreach (DLPlanner.STOUTBOXRow row in table)
                {
                    var item = new OutboxItem(ConnectedUser, row);
                    items.Add(item);
                }
                return items;
            }
        }

        public DLPlanner.STOUTBOXDataTable GetByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            var table = new DLPlanner.STOUTBOXDataTable();
            using (var adapter = TableAdapters.OutBoxTableAdapter)
            {
                // Loads at most 10000 rows for the owner between the two dates, so a very wide
                // range returns a partial table.
                adapter.FillByAll(table, 10000, aOwnerId, aFromDate, aToDate);
                return table;
            }
        }

        public int CountByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {

            using (var adapter = TableAdapters.OutBoxTableAdapter)
            {
                var count = adapter.CountByAll(aOwnerId, aFromDate, aToDate);
                // A null count from the adapter is reported as zero rather than passed on.
                return (count ?? 0);
            }
        }

        /// <summary>
        /// Outcome of QueueMessage; only Queued means a row was written to the outbox.
        /// </summary>
        public enum QueueResult
        {
            Queued = 0,
            DailyLimitReached = 1,
            NoAddress = 2
        }

        /// <summary>
        /// Queues an outgoing outbox item.
        /// This method is used to queue e-mails (by sending them to an e-mail address) as well as SMS messages (by sending them to a phone number).
        /// Phone numbers are prefixed with spaces, so that the Admin application knows it's supposed to be an SMS message instead of an e-mail.
        /// Phone numbers are appended with their country code, and text that it was sent via SMS.
        /// </summary>
        /// <param name="aSendOn">Date and time to send the item. When not specified, the item is sent as soon as possible.</param>
        /// <param name="aMessage">Contents of the outbox item.</param>
        /// <param name="aDestination">Phone number (starting with '/.', country code appended) or e-mail address.</param>
        /// <param name="aOwnerId">ClubId of the club to send the outbox item from.</param>
        /// <param name="aOriginalText">Used for response tickets.</param>
        /// <param name="aStoreMessage">Store message in SentItems when sent.</param>
        /// <param name="aMemberId">MemberId of the member that receives the outbox item.</param>
        /// <param name="aInvoiceId"></param>
        /// <param name="aPriority"></param>
        /// <param name="aOrderId"></param>
        /// <param name="aUseHomeClub">If true, then the email will be sent with the Member's Home Club's e-mail configuration, instead of the ClubId that was explicitly provided. Only used for e-mail, not SMS.</param>
        /// <param name="aCheckDailyLimit">Prevents sending more than a few outbound messages to prevent from creating a bill of millions.</param>
        /// <param name="aEmployeeId">Id of the employee that sent the message.</param>
        /// <returns></returns>
        public QueueResult QueueMessage(string aMessage, string aDestination, int aOwnerId, string aOriginalText="", bool aStoreMessage=true, int aMemberId=0, int aInvoiceId=0, int? aEmployeeId=null, DateTime? aSendOn = null, bool aPriority = false, int? aOrderId=null, bool aUseHomeClub = false, bool aCheckDailyLimit = true)
        {
            // A null destination is treated as empty, and anything shorter than four characters is
            // rejected before any database work.
            var escapedAddress = aDestination ?? string.Empty;
            if (escapedAddress.Length < 4)
                return QueueResult.NoAddress;

            var trimMessage = aMessage ?? string.Empty;
            // The body is cut to its first 640 characters for both e-mail and SMS, so longer text
            // is lost silently.
            if (trimMessage.Length > 640)
                trimMessage = trimMessage.Substring(0, 640);

            var ownerId = aOwnerId;
            // The home club replaces the given owner only when a member is known and the lookup
            // yields a club with a positive id; otherwise the given owner stays.
            if (aUseHomeClub && aMemberId > 0)
            {
                try
                {
                    using (var member = new Member(ConnectedUser, aMemberId))
                    {
                        var club = ConnectedUser.Clubs.FindByClubId(member.OwnerId);
                        if (club != null && club.Id > 0)
                            ownerId = club.Id;
                    }
                }
                catch (Exception E)
                {
                    ConnectedUser.InsertLoggingError(E);
                }
            }

            // Any destination containing an at sign is treated as e-mail; everything else goes
            // down the SMS or WhatsApp path.
            if (escapedAddress.Contains("@"))
            {
                // E-mail
                Add("RE: " + aOriginalText, trimMessage, escapedAddress, aStoreMessage, aMemberId, ownerId, aInvoiceId == 0 ? (int?)null : aInvoiceId, string.Empty, aEmployeeId, null, aSendOn, null, string.Empty, string.Empty, aPriority, null, string.Empty, aOrderId);
                return QueueResult.Queued;
            }
            else
            {
                // SMS
                var isWhatsappAddress = WhatsAppFactory.IsOutboxAddress(escapedAddress);
                // The WhatsApp marker is stripped first so the separator characters can be removed
                // from the bare number; the marker is put back afterwards so the outbox still
                // recognises the address as WhatsApp.
                escapedAddress = WhatsAppFactory.FromOutboxAddress(escapedAddress).Replace("/", "").Replace(" ", "").Replace(":", "").Replace(".", "").Replace("-", "").Replace("_", "");// Remove / , which was added as country code delimiter (for the admin app).
                if (isWhatsappAddress)
                    escapedAddress = WhatsAppFactory.ToOutboxAddress(escapedAddress);

                //Pas op! De outbox instantie regelt nu ook de communicatie met de database.
                var sendMessage = true;
                if(aCheckDailyLimit)
                {
                    using (var connection = ConnectedUser.GetConnection())
                    {
                        var count = Convert.ToInt32(DLSentItems.CountByMobileToday(connection, escapedAddress) ?? 0);
                        // The count includes today's sent items, so a message is still queued when
                        // 20 already exist; the 22nd one is the first to be refused.
                        sendMessage = count <= 20;
                    }
                }
                if (sendMessage)
                {
                    // On the SMS path the original text is used as the subject without the "RE: "
                    // prefix, and no invoice id is stored.
                    Add(aOriginalText, trimMessage, escapedAddress, aStoreMessage, aMemberId, ownerId, null, string.Empty, aEmployeeId, null, aSendOn, null, string.Empty, string.Empty, aPriority, null, string.Empty, aOrderId);
                    return QueueResult.Queued;
                }
                else
                {
                    // The log line includes the full number and the message text.
                    ConnectedUser.InsertLoggingError("Precaution: Limit of 20 SMS/day/" + escapedAddress + ": " + trimMessage);

                    // Store the message in sent items without being sent (Just to be sure)
                    if (aStoreMessage)
                    {
                        // The refused message is written straight to sent items, with a status of
                        // 0 and the current time, so there is a record of it even though it never
                        // entered the outbox.
                        using (var adapter = TableAdapters.SentItemsTableAdapter)
                            adapter.Insert(escapedAddress, trimMessage, string.Empty, Now, 0, string.Empty, aMemberId, ownerId, null, aEmployeeId, null, null, null, null, null, null, aOrderId, ConnectedUser.CurrentEmployee?.FullName, null, null);
                    }

                    return QueueResult.DailyLimitReached;
                }
            }
        }

        /// <summary>
        /// CountAll
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <returns></returns>
        public int CountAll(int aOwnerId)
        {
            using (var adapter = TableAdapters.OutBoxTableAdapter)
            {
                var output = adapter.CountByAll(aOwnerId, null, null);
                // Passing null dates counts every outbox row for the owner, and a null count
                // becomes zero.
                return Convert.ToInt32(output.GetValueOrDefault());
            }
        }

        #region public methods
        /// <summary>
        /// Delete Row en add a copy of the deleted record to sentitems 
        /// </summary>
        public int DeleteItem(int aId)
        {
            // Always returns 0, whatever DeleteMessage does.
            var statusCode = 0;
            using (var conn = ConnectedUser.GetConnection())
            {
                DLOutbox.DeleteMessage(conn, aId);
            }
            return statusCode;
        }
        /// <summary>
        /// RemoveAll neem kopie erin op sentitems
        /// </summary>
        public void RemoveAll(int aOwnerId)
        {
            using (var adapter = TableAdapters.OutBoxTableAdapter)
                adapter.DeleteAll(aOwnerId);
        }

        /// <summary>
        /// Add a Message to Outbox Geen Copie op sentitems
        /// maakt gebruik van Attachments
        /// </summary>
        /// <param name="Subject"></param>
        /// <param name="Message"></param>
        /// <param name="RecipientAddress"></param>
        /// <param name="Attachments"></param>
        /// <param name="ClientPC"></param>
        /// <param name="SaveCopy"></param>
        /// <param name="MemberId"></param>
        /// <param name="OwnerId"></param>
        /// <param name="InvoiceId"></param>
        /// <param name="FromAddress"></param>
        /// <param name="EmployeeId"></param>
        /// <param name="SaleId"></param>
        /// <param name="SendOn"></param>
        /// <param name="EmailId"></param>
        /// <param name="CCRecipients"></param>
        /// <param name="BCCRecipients"></param>
        /// <param name="Priority"></param>
        /// <param name="orderId"></param>
        /// <param name="CalId"></param>
        /// <param name="SetSequenceNo"></param>
        /// <summary>
        /// A member's mail made from a template: insertHeader keeps a copy, templateId is the template's email id.
        /// </summary>
        public void Add(string Subject, string Message, string RecipientAddress, ref List<EmailAttachment> Attachments, string ClientPC, bool insertHeader, int memberId, int ownerId, int? templateId)
        {
            Add(Subject, Message, RecipientAddress, ref Attachments, ClientPC, insertHeader, memberId, ownerId, EmailId: templateId);
        }

        public void Add(string Subject, string Message, string RecipientAddress, ref List<EmailAttachment> Attachments, string ClientPC, bool SaveCopy, int MemberId, int OwnerId, int? InvoiceId = null, string FromAddress = "", int? EmployeeId = null, int? SaleId = null, DateTime? SendOn = null, int? EmailId = null, string CCRecipients = "", string BCCRecipients = "", bool Priority = false, int? orderId = null, int? CalId = null, int? SetSequenceNo = null)
        {
            // All new attachments in one call share a single file id and are told apart by their
            // sequence numbers.
            int? fileId = null;
            var sequenceNo = 1;
            var cc = string.IsNullOrEmpty(CCRecipients) ? string.Empty : CCRecipients;
            var bcc = string.IsNullOrEmpty(BCCRecipients) ? string.Empty : BCCRecipients;

            using (var adapter = TableAdapters.OutBoxTableAdapter)
            {
                // handle new attachments, assign a fileid and store fresh files
                var attachments = Attachments?.Where(a => a.FileId >= 0 || (a.Content != null && a.Content.Length > 0)).ToList();
                if (attachments != null && attachments.Count > 0)
                {
                    var first = attachments.FirstOrDefault(a => a.FileId >= 0);
                    // Reuses the file id of the first attachment that is already stored; only when
                    // none is stored is a new file id reserved.
                    fileId = first?.FileId ?? ConnectedUser.EmailFileFactory.SelectNextFileId();
                    if (first != null)
                    {
                        // When an existing file id is reused, numbering continues after its
                        // highest sequence number. For example, if sequences 1 and 2 exist, new
                        // files start at 3.
                        foreach (var existing in ConnectedUser.EmailFileFactory.GetByFilelId(fileId.Value))
                        {
                            if (existing.sequence_no >= sequenceNo)
                                sequenceNo = existing.sequence_no + 1;
                        }
                    }

                    using (var connection = ConnectedUser.GetConnection())
                    {
                        foreach (var attachment in attachments)
                        {
                            // Only attachments without a file id are stored. Each one gets a file
                            // id set on the caller's object, so a second call with the same list
                            // does not insert it again.
                            if (attachment.FileId < 0)
                            {
                                // A blank file name is stored as "attachment".
                                var name = string.IsNullOrWhiteSpace(attachment.FileName) ? "attachment" : attachment.FileName;
                                var hash = ClubUtilities.Hash(attachment.Content);
                                DLEmailFiles.InsertFile(connection, fileId.Value, sequenceNo, name, attachment.Content, hash);
                                ++sequenceNo;
                                attachment.FileId = fileId.Value;
                            }
                        }
                    }
                }

                // The recipient address is trimmed, and cc and bcc are trimmed and never null. The
                // sending PC is taken from ClientPC as given.
                adapter.Insert(0, Subject, Message, (RecipientAddress ?? string.Empty).Trim(), Now, string.Empty, ClientPC, SaveCopy, MemberId, string.Empty,
                    OwnerId, InvoiceId, FromAddress, false, EmployeeId, SendOn, Priority, SaleId, fileId, null, EmailId, cc.Trim(), bcc.Trim(), CalId, orderId, null, SetSequenceNo, ConnectedUser.CurrentEmployee?.FullName);
            }
        }

        /// <summary>
        /// Saves a new outbox item, which is to be sent as an individual e-mail of SMS.
        /// This overload is used to add a file attachment, which is saved in table STFILE, linked by FileId, where
        /// the mFiles object List stores the bytes that are added as file attachment.
        /// </summary>
        /// <param name="Subject">Subject of the e-mail.</param>
        /// <param name="Message">Message body of the e-mail.</param>
        /// <param name="RecipientAddress">Recipient e-mail address.</param>
        /// <param name="SaveCopy">Save a copy of the message in the SentItems table when it's sent.</param>
        /// <param name="MemberId">Associate the outbox message with a member.</param>
        /// <param name="OwnerId">ClubId of the sending club (when the Outbox is processed, the items are sent with the e-mail address belonging to the club).</param>
        /// <param name="InvoiceId">Associate the outbox message with an invoice.</param>
        /// <param name="FromAddress">Use a different sender address</param>
        /// <param name="EmployeeId">Associate the message sender with an employee.</param>
        /// <param name="SaleId">Associate the outbox message with a sale.</param>
        /// <param name="SendOn">Schedule the send date/time for the message. Allows to schedule messages for future delivery.</param>
        /// <param name="EmailId">Set when the message is a template message with the specified email id.</param>
        /// <param name="CCRecipients">CC recipientss</param>
        /// <param name="BCCRecipients">BCC recipients</param>
        /// <param name="Priority">True to send with high importance</param>
        /// <param name="FileId">FileId when the message contains attachments.</param>
        /// <param name="orderId">Associate the outbox message with an order.</param>
        /// <param name="CalId">Set when the message is a template message with the specified calendar id.</param>
        /// <param name="SetSequenceNo">Associate the outbox message with a reservation.</param>
        public void Add(string Subject, string Message, string RecipientAddress, bool SaveCopy, int MemberId, int OwnerId, int? InvoiceId = null, string FromAddress = "", int? EmployeeId = null, int? SaleId = null, DateTime? SendOn = null, int? EmailId = null, string CCRecipients = "", string BCCRecipients = "", bool Priority = false, int? FileId = null, string SentFrom="", int? orderId = null, int? CalId = null, int? SetSequenceNo = null, bool WithoutSender = false, string Sender = null)
        {
            // When no sending PC is given, the connected user's computer name is recorded instead.
            if(string.IsNullOrEmpty(SentFrom))
                SentFrom = ConnectedUser.ComputerName;

            // With WithoutSender set, the sender is stored as null. Otherwise an explicit Sender
            // wins over the current employee's name.
            using (var adapter = TableAdapters.OutBoxTableAdapter)
                adapter.Insert(0, Subject, Message, (RecipientAddress ?? string.Empty).Trim(), Now, string.Empty, SentFrom, SaveCopy, MemberId, string.Empty,
                    OwnerId, InvoiceId, FromAddress, false, EmployeeId, SendOn, Priority, SaleId, FileId, null, EmailId, (CCRecipients ?? string.Empty).Trim(), (BCCRecipients ?? string.Empty).Trim(),
                    CalId, orderId, null, SetSequenceNo, !WithoutSender ? Sender ?? ConnectedUser.CurrentEmployee?.FullName : null);
        }

        /// <summary>
        /// SetFailed
        /// </summary>
        /// <param name="aId"></param>
        /// <param name="aErrorText"></param>
        /// <param name="aFailed"></param>
        public void SetFailed(int aId, string aErrorText, bool aFailed = true)
        {
            // The error text is cut to 250 characters before it is stored.
            aErrorText = Truncate(aErrorText, 250);
            using (var conn = ConnectedUser.GetConnection())
            {
                DLOutbox.UpdateFailed(conn, aFailed, aErrorText, aId);
            }
        }
        #endregion
    }

    public class EmailAttachment 
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        /// <summary>
        /// A negative FileId marks an attachment that has not yet been stored; Add replaces it with
        /// the shared file id once it is inserted.
        /// </summary>
        public int FileId { get; set; } = -1;
        public int InvoiceId { get; set; } = -1;

        public EmailAttachment() { }
    }
}
