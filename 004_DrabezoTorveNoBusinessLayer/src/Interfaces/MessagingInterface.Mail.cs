using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Drabezo.TorveNo.BusinessLayer.General.Mail;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public partial class MessagingInterface
    {
        /// <summary>
        /// E-mail rows are those with an '@' in the address. Each is sent through Graph when its club
        /// uses Graph mail, else through MailClient. A sent row is copied to sent items when asked and
        /// deleted; a permanent failure marks it failed; any other failure keeps it for a retry later.
        /// </summary>
        private async Task ProcessMessagesEMail()
        {
            if (mSTOPEMAIL || !HasMailClient)
                return;
            try
            {
                bool lSentItems = false;
                using (STSENTITEMSTableAdapter lAdapterSentItems = ConnectedUser.TableAdapters.SentItemsTableAdapter)
                {
                    foreach (DLPlanner.STOUTBOXRow lDR in mSTOUTBOX.Rows)
                    {
                        if (lDR.RowState == DataRowState.Deleted || lDR.Isrecipient_addressNull() || !lDR.recipient_address.Contains("@"))
                            continue;

                        OutboxItem lOutboxEmail = new OutboxItem(ConnectedUser, lDR);
                        lSentItems = true;
                        string lError;
                        try
                        {
                            Club lClub = ConnectedUser.Clubs.FindByClubId(lOutboxEmail.OwnerId) ?? CurrentClub;
                            // A from address without '@' falls back to the club's own address.
                            string lFrom = lOutboxEmail.FromAddress.Contains("@") ? lOutboxEmail.FromAddress : lClub.Email;
                            string lSubject = lOutboxEmail.Subject ?? string.Empty;
                            string lBody = lOutboxEmail.Body ?? string.Empty;

                            // Member placeholders "@[" are only filled in for mails not tied to an employee.
                            if (!lOutboxEmail.EmployeeId.HasValue && (lSubject.Contains("@[") || lBody.Contains("@[")))
                            {
                                using (var lMember = new Member(ConnectedUser, lOutboxEmail.MemberId))
                                {
                                    lSubject = lMember.ReplaceWithMemberInfo(lSubject);
                                    lBody = lMember.ReplaceWithMemberInfo(lBody);
                                }
                            }
                            bool lHtml = lBody.StartsWith("<") && lBody.EndsWith(">");

                            if (UsesGraphMail(lOutboxEmail.OwnerId))
                                lError = await SendMailGraph(lOutboxEmail, lFrom, lSubject, lBody, lHtml);
                            else
                                lError = SendMailSmtp(lOutboxEmail, lFrom, lClub.EmailDisplayName, lSubject, lBody, lHtml);

                            if (lError.Length == 0)
                            {
                                if (lOutboxEmail.StoreMessage)
                                {
                                    lAdapterSentItems.Insert(lOutboxEmail.RecipientAddress, lBody, lSubject,
                                        DateTime.Now, lOutboxEmail.Id, lOutboxEmail.AttachmentName,
                                        lOutboxEmail.MemberId, lOutboxEmail.OwnerId, lOutboxEmail.InvoiceId?.ToString(),
                                        lOutboxEmail.EmployeeId, lOutboxEmail.SaleId, lOutboxEmail.FileId?.ToString(), null, lOutboxEmail.TemplateEmailId, null, null, lOutboxEmail.OrderId, lOutboxEmail.Sender,
                                        lOutboxEmail.CalId, lOutboxEmail.ReservationId);
                                }
                                ConnectedUser.OutboxFactory.DeleteItem(lOutboxEmail.Id);
                                AddServiceLog("E-Mail <" + lSubject + "> sent to " + lOutboxEmail.RecipientAddress + " via <" + lFrom + ">");
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            lError = ex.Message;
                        }

                        AddServiceLogError(lError + " <" + lOutboxEmail.RecipientAddress + ">");
                        if (IsPermanentMailFailure(lError))
                        {
                            ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, lError, true);
                            AddServiceLog("E-Mail to " + lOutboxEmail.RecipientAddress + " marked as FAILED");
                        }
                        else
                        {
                            // Kept for a retry: the claim is released and the next try waits longer as the message ages.
                            lOutboxEmail.ErrorText = lError;
                            lOutboxEmail.SendOn = DateTime.Now.AddMinutes(RetryDelayMinutes(lOutboxEmail.CreatedOn));
                            lOutboxEmail.Sending = null;
                            lOutboxEmail.Update();
                        }
                    }

                    if (lSentItems)
                        ConnectedUser.SignalClients("OUTBOX", 0);
                }
            }
            catch (BLException ex)
            {
                AddServiceLogError($"ProcessMessagesEMail: {ex.ErrorCode}");
            }
            catch (Exception ex)
            {
                AddServiceLogError("ProcessMessagesEMail: " + ex.Message);
            }
        }

        // Sends through the Graph mailbox of the from address; the error text is empty on success.
        private async Task<string> SendMailGraph(OutboxItem aOutboxEmail, string aFrom, string aSubject, string aBody, bool aHtml)
        {
            bool lSent = await GraphMailer.TrySendMail(ConnectedUser, aFrom, aOutboxEmail.RecipientAddress, aSubject, aBody, aHtml,
                null, ToGraphRecipients(aOutboxEmail.CCRecipientAddress), null, null, aOutboxEmail.Attachment, aOutboxEmail.AttachmentName, null, null,
                ToGraphRecipients(aOutboxEmail.BCCRecipientAddress));
            return lSent ? string.Empty : "Graph SendMail via mailbox [" + aFrom + "] failed";
        }

        private static List<Microsoft.Graph.Models.Recipient> ToGraphRecipients(string aAddresses)
        {
            return (aAddresses ?? string.Empty).Split(';').Select(x => x.Trim()).Where(x => x.Length > 0)
                .Select(x => new Microsoft.Graph.Models.Recipient { EmailAddress = new Microsoft.Graph.Models.EmailAddress { Address = x } }).ToList();
        }

        // Sends through MailClient; with mail_sender set the envelope uses that account and replies go to the from address.
        private string SendMailSmtp(OutboxItem aOutboxEmail, string aFrom, string aDisplayName, string aSubject, string aBody, bool aHtml)
        {
            if (MailClient == null)
                return "No SMTP client";
            using (var lMail = new MailMessage())
            {
                lMail.From = new MailAddress(aFrom, aDisplayName ?? string.Empty);
                string lSender = GetParameterValue("mail_sender", aOutboxEmail.OwnerId);
                if (lSender.Length > 0)
                {
                    lMail.Sender = new MailAddress(lSender, lMail.From.DisplayName);
                    lMail.ReplyToList.Add(new MailAddress(lMail.From.Address, lMail.From.DisplayName));
                }
                foreach (string lAddress in aOutboxEmail.RecipientAddress.Split(';').Where(x => x.Trim().Length > 0))
                    lMail.To.Add(lAddress.Trim());
                foreach (string lAddress in (aOutboxEmail.CCRecipientAddress ?? string.Empty).Split(';').Where(x => x.Trim().Length > 0))
                    lMail.CC.Add(lAddress.Trim());
                foreach (string lAddress in (aOutboxEmail.BCCRecipientAddress ?? string.Empty).Split(';').Where(x => x.Trim().Length > 0))
                    lMail.Bcc.Add(lAddress.Trim());
                lMail.Subject = aSubject;
                lMail.Body = aBody;
                lMail.IsBodyHtml = aHtml;

                if (aOutboxEmail.Attachment != null)
                    lMail.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(aOutboxEmail.Attachment), aOutboxEmail.AttachmentName));
                if (aOutboxEmail.FileId.HasValue)
                {
                    // Consecutive mails that share a FileId reuse one loaded file set.
                    if (mEmailFiles == null || mEmailFiles.FileId != aOutboxEmail.FileId)
                        mEmailFiles = aOutboxEmail.Files;
                    foreach (EmailFile lEmailFile in mEmailFiles)
                        lMail.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(lEmailFile.Attachment), lEmailFile.FileName));
                }

                MailClient.Send(lMail);
                return string.Empty;
            }
        }
    }
}
