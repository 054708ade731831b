/*
 * Implements a member's sign-in check, password storage, contact-detail checks and outgoing
 * messages (e-mail, SMS, push and SignalR), plus access to the numbered info fields on the
 * member's data row. Sign-in compares the given password in one of three ways, depending on
 * whether a maintenance password applies and whether a salt is stored, and records the attempt
 * when an owner id is supplied. E-mail and SMS are not sent directly: they are written as rows
 * into an outbox table, and attachments are added to the newest row afterwards. Outbox writes that
 * must read back their new message id run under OutboxAttachmentLock. Push and SignalR messages
 * are posted over HTTP to the owner's core base URL.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models;
using Drabezo.TorveNo.BusinessLayer.API.Models.NotificationController;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity, IImageEntity

    {
        /// <summary>
        /// Returns true when aPassword opens this member or, if hasParentOverrulePassword is set,
        /// the parent member. A login row is written only when aOwnerId is 0 or more, so the
        /// default of -1 checks silently. Any exception yields false and is logged as a login row
        /// or an error.
        /// </summary>
        public bool LoginMember(string aPassword, int aOwnerId = -1, AppType aAPPName = AppType.UNKNOWN, string aDeviceId = "", string aIdUsed = "", string aVersion = "", bool hasParentOverrulePassword = false)
        {
            // Device ids longer than 250 characters are cut to their first 250 before being
            // logged.
            if (aDeviceId != null && aDeviceId.Length > 250)
                aDeviceId = aDeviceId.Substring(0, 250);

            // parent overrule
            if (hasParentOverrulePassword && HasParentMemberId)
            {
                // The parent is tried with the overrule flag false, so the check goes at most one
                // level up. A failed or throwing parent check is ignored and falls through to this
                // member's own password.
                try
                {
                    using (var parentMember = new Member(ConnectedUser, ParentMemberId.Value))
                    {
                        if (parentMember.LoginMember(aPassword, aOwnerId, aAPPName, aDeviceId, aIdUsed, aVersion, false))
                            return true;
                    }
                }
                catch (Exception e) { }
            }

            // A null password is logged with owner id 0 rather than aOwnerId.
            if (aPassword == null)
            {
                if (aOwnerId >= 0)
                    InsertLogin(aAPPName, aDeviceId, "null password given", null, false, false, 0, aIdUsed, aVersion);

                // no password given
                return false;
            }
            try
            {
                string ErrMsg = string.Empty;
                bool bResult = false;
                bool maintenanceLogin = false;
                string passwordType;

                // A maintenance password succeeds whatever this member's stored password is, and
                // is logged as OVERRULED.
                maintenanceLogin = MaintenanceLogin(aPassword);
                if (maintenanceLogin)
                {
                    bResult = true;
                    passwordType = "OVERRULED";
                }
                else if ((Salt ?? "") == "")
                {
                    // With no salt the stored value is compared as plain text, untrimmed. The
                    // member's Guid string is accepted as a password too, and passwordType then
                    // records GUID instead of PLAIN.
                    bResult = (((Password ?? "")) == (aPassword ?? "")) || maintenanceLogin || ((aPassword ?? "") == (Guid.ToString() ?? ""));

                    passwordType = ((aPassword ?? "") == (Guid.ToString() ?? "") ? "GUID" : "PLAIN");
                }
                else
                {
                    // With a salt, the trimmed password goes through Rfc2898DeriveBytes (PBKDF2
                    // with HMAC-SHA1) for 1000 iterations using the Base64-decoded salt. The 63
                    // derived bytes are Base64-encoded to an 84-character string, which is
                    // compared with the stored value. Reading PasswordOrNew here creates a new
                    // password if none is stored.
                    string pwd = System.Convert.ToBase64String(new System.Security.Cryptography.Rfc2898DeriveBytes(aPassword.Trim(), System.Convert.FromBase64String(Salt), 1000).GetBytes(63));
                    if (PasswordOrNew == pwd || maintenanceLogin || ((aPassword ?? "") == (Guid.ToString() ?? "")))
                        bResult = true;
                    passwordType = "PBKDF2";
                }


                if (!bResult)
                    ErrMsg = "invalid password given";

                    if (aOwnerId >= 0)
                    {
                        // Failed and successful attempts both reach this call. ErrMsg stays empty
                        // on success.
                        InsertLogin(aAPPName, aDeviceId, ErrMsg, passwordType, bResult, maintenanceLogin, aOwnerId, aIdUsed, aVersion);
                    }
                return bResult;
            }
            catch (Exception e)
            {
                if (aOwnerId >= 0)
                    InsertLogin(aAPPName, aDeviceId, e.Message, null, false, false, aOwnerId, aIdUsed, aVersion);
                else
                    InsertLoggingError(e, true, "LoginMember");
            }
            return false;
        }
        /// <summary>
        /// Returns the stored password only while no salt is set, meaning it is held as plain text.
        /// Salted members get an empty string. Going through PasswordOrNew means a member without a
        /// password gets a new one.
        /// </summary>
        public string GetPasswordNotHashed()
        {
           if ((Salt??"")==string.Empty)
              return PasswordOrNew;
           return string.Empty;
        }

       

        /// <summary>
        /// Builds a lower-case password and stores it through SetPassword. A FullName longer than
        /// three characters gives its first three characters plus five random ones (for example a
        /// name starting "Ann" gives "ann" plus five random characters). Otherwise the password is
        /// eight random characters. FullName must be non-null.
        /// </summary>
        public string GetNewPassword()
        {
            string Pwd;
            if (FullName.Length > 3)
                Pwd = FullName.Substring(0, 3) + ClubUtilities.GetSecureRandomPassword(5);
            else
                Pwd = ClubUtilities.GetSecureRandomPassword(8);
            Pwd = Pwd.ToLower();
            SetPassword(Pwd);
            return Pwd;
        }

        /// <summary>
        /// Unlike Password, this getter has a side effect: when HasPassword is false it generates,
        /// stores and returns a new password.
        /// </summary>
        public string PasswordOrNew
        {
            get
            {
                if (!HasPassword)
                {
                    return GetNewPassword();
                }
                return _row.password;
            }
        }


        /// <summary>
        /// Returns an empty string, not a new password, when none is set. The setter goes through
        /// SetPassword.
        /// </summary>
        public string Password
        {
            get
            {
                if (!HasPassword)
                {
                    return string.Empty;
                }
                return _row.password;
            }
            set {  SetPassword(value); }
        }

        public void ClearPassword()
        {
            // The database gets null for both password and salt, but the in-memory row only has
            // its password marked null.
            ConnectedUser.WithConnection<int>(cn => DLMembers.UpdatePassword(cn
                                                       , password: null
                                                       , salt: null
                                                       , MemberId));
            _row.SetpasswordNull();
        }

        private void SetPassword(string aPassword)
        {
            // Every password write from this file goes through HashPassword, except
            // SetPasswordUnhashed.
            HashPassword(aPassword);
        }

        /// <summary>
        /// Stores the password as given with an empty salt, in the row first and then in the
        /// database. An empty salt makes LoginMember use the plain-text comparison.
        /// </summary>
        public void SetPasswordUnhashed(string aPassword)
        {
            _row.password = aPassword;
            _row.salt = "";
            ConnectedUser.WithConnection<int>(cn => DLMembers.UpdatePassword(cn
                                                       , aPassword
                                                       , salt: ""
                                                       , MemberId));
        }

        public bool HasValidEmail
        {
            get { return ClubUtilities.IsValidEmail(EmailAddress); }
        }

        /// <summary>
        /// Lower-cases EmailAddress, splits it on ';' and returns the first part that IsValidEmail
        /// accepts. Returns an empty string when no part qualifies.
        /// </summary>
        public string FirstValidEmailAddress
        {
            get
            {
                string[] emails = EmailAddress.ToLower().Split(';');
                foreach (string emailaddress in emails)
                {
                    if (ClubUtilities.IsValidEmail(emailaddress))
                        return emailaddress;
                }
                return string.Empty;
            }
        }

        public bool HasValidMobileNbr
        {
            // Only the length is checked: any MobileNumber of nine characters or more counts as
            // valid.
            get { return (MobileNumber.Length > 8); }
        }

        /// <summary>
        /// Chooses the number for text messages: MobileNumber if it is long enough, otherwise
        /// TelephoneNumber if it matches a mobile pattern, otherwise an empty string.
        /// </summary>
        public string TextNumber
        {
            get
            {
                if (HasValidMobileNbr)
                    return MobileNumber;
                if (IsMobileNumber(TelephoneNumber))
                    return TelephoneNumber.Trim();
                return string.Empty;
            }
        }

        public static bool IsMobileNumber(string aNumber)
        {
            // Every character except digits and '+' is removed, and a leading "00" becomes "+".
            // For example "0032 470 12 34 56" becomes "+32470123456", which matches the "+324"
            // plus eight digits branch. Null is treated as an empty string and does not match.
            string t = System.Text.RegularExpressions.Regex.Replace(aNumber ?? string.Empty, @"[^\d+]", string.Empty);
            if (t.StartsWith("00"))
                t = "+" + t.Substring(2);
            return System.Text.RegularExpressions.Regex.IsMatch(
                t,
                // BE and international mobile numbers
                @"^(\+324\d{8}|04\d{8}|\+316\d{8}|06\d{8}|\+33[67]\d{8}|\+3526\d{8}|\+491[5-7]\d{7,9})$");
        }

        /// <summary>
        /// Voor sending van een gecommponeerde e-mail met eventuele bijlage.
        /// OwnerId = 0. CC recipient wordt genomen uit aMail.
        /// </summary>
        /// <param name="aMail">ComposedMail</param>
        /// <returns>MailSent</returns>
        public bool SendComposedMail(
            Drabezo.TorveNo.BusinessLayer.Sales.ComposedMail aMail)
        {
            // A null mail reports false. The mail's owner override stays 0, so SendEmail uses this
            // member's OwnerId.
            if (aMail == null)
                return false;

            return SendEmail(aMail.Subject, aMail.Body,
            aFromEmail: aMail.FromEmail,
            aFileId: aMail.FileId,
            aFileName: aMail.FileName,
            aFileContent: aMail.FileContent,
            aCCRecipients: aMail.CCRecipients,
            aTemplateEmailId: aMail.TemplateEmailId,
            aBCCRecipients: aMail.BCCRecipients);
        }

        public bool SendNewsletterUnsubscribeConfirmation()
        {
            // The template id is looked up for the member's language without reporting a missing
            // template. Nothing is sent when the id is 0, the member has no valid e-mail, or the
            // template is not in the cache.
            int templateId = this.ConnectedUser.EmailTemplates.GetTemplateId(
                "newsletter_unsubscribe_mail_id",
                aLanguageId: LanguageId,
                aSendErrorWhenMissing: false,
                this.OwnerId);
            if (templateId == 0 || !this.HasValidEmail || !this.ConnectedUser.EmailTemplates.Contains(templateId))
                return false;

            Template emailTemplate = this.ConnectedUser.EmailTemplates.FindById(templateId);
            string aSubject = emailTemplate.GetSubjectForLanguage(this.LanguageId);
            string aText = emailTemplate.GetMessageForLanguage(this.LanguageId);
            string aFromEmail = "";
            int aTemplateEmailId = templateId;
            // The from address is empty, so SendEmailAsync falls back to the club address.
            return this.SendEmail(aSubject, aText, aFromEmail, null, "", null, 0, true, "", aTemplateEmailId);
        }

        /// <summary>
        /// Queues an e-mail on a background thread and returns true as soon as that thread is
        /// started, not once the outbox row exists. It returns false only when there is neither a
        /// valid member address nor aToEmail, or when building the model throws.
        /// </summary>
        public bool SendEmail(string aSubject, string aText, string aFromEmail = "", int? aFileId = null, string aFileName = "", byte[] aFileContent = null, int aOverruleOwnerId = 0, bool aSaveInSentItems = true, string aCCRecipients = "", int? aTemplateEmailId = null, bool aPriority = false, string aBCCRecipients = "", int? aReservationId = null, int? aOrderId = null, int? aCalId = null, string aToEmail = "")
        {
            EmailModel model = null;
            try
            {
                if (!HasValidEmail && string.IsNullOrWhiteSpace(aToEmail))
                {
                    // The warning is written only when the logging mode is not Full.
                    if (ConnectedUser.LoggingMode != LoggingMode.Full)
                        ConnectedUser.InsertLoggingWarning("HasValidEmail FALSE | EmailAddress:" + EmailAddress);
                    return false;
                }


                model = new EmailModel { OutboxMessageId = 0, Subject = aSubject, Text = aText, FromEmail = aFromEmail, FileId = aFileId, FileName = aFileName, FileContent = aFileContent, OverruleOwnerId = aOverruleOwnerId, SaveInSentItems = aSaveInSentItems, CCRecipients = aCCRecipients, BCCRecipients = aBCCRecipients, TemplateEmailId = aTemplateEmailId, Priority = aPriority, ReservationId = aReservationId, OrderId = aOrderId, CalId = aCalId, ToEmail = aToEmail ?? "" };

                // An owner override of 0 is replaced with the member's own OwnerId, so
                // SendEmailAsync always receives an explicit owner.
                if (aOverruleOwnerId == 0)
                {
                    model.OverruleOwnerId = OwnerId;
                }

                var memberId = MemberId;

                // The thread loads its own Member from the captured memberId rather than using
                // this instance, and disposes it when done. IsBackground means the thread does not
                // keep the process alive. Failures on the thread are logged, never returned to the
                // caller.
                new Thread(new ParameterizedThreadStart((object obj) =>
                {
                    Member lMember = null;
                    try
                    {
                        lMember = new Member(this.ConnectedUser, memberId);
                        lMember.SendEmailAsync(model);
                    }
                    catch (Exception e)
                    {
                        InsertLoggingError(e, true, "SendEmail", string.Format("MemberId: {0} | Subject: {1}", memberId, model.Subject));

                    }
                    finally
                    {
                        lMember?.Dispose();
                    }
                }))
                { IsBackground = true }.Start(model);

                return true;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
                return false;
            }
        }

        /// <summary>
        /// A template mail; a system message is sent from the given system address.
        /// </summary>
        public bool SendEmail(string aSubject, string aText, string aFromEmail, int? templateId, bool systemMessage, string systemEmail)
        {
            // For a system message with a non-empty systemEmail, that address becomes the sender.
            // Otherwise aFromEmail is used.
            return SendEmail(aSubject, aText, systemMessage && !string.IsNullOrEmpty(systemEmail) ? systemEmail : aFromEmail, aTemplateEmailId: templateId);
        }

        /// <summary>
        /// Runs synchronously despite its name. It resolves the sending club and sender, checks
        /// every recipient, then inserts one outbox row and, if needed, attaches the file. Any
        /// exception is logged with a summary of the model and not rethrown.
        /// </summary>
        public void SendEmailAsync(EmailModel aEmailModel)
        {
            try
            {
                string ErrMsg = string.Empty;
                MailAddress From;
                string SentFrom;
                Club Club = null;
                int OverruleOwnerId;

                // A positive owner override selects that club if it is loaded. Otherwise, or when
                // it is not found, the member's Owner is used.
                if (aEmailModel.OverruleOwnerId > 0)
                {
                    OverruleOwnerId = aEmailModel.OverruleOwnerId;
                    if (ConnectedUser.Clubs.FindByClubId(OverruleOwnerId) != null)
                    {
                        Club = ConnectedUser.Clubs.FindByClubId(OverruleOwnerId);
                    }
                }
                else
                {
                    OverruleOwnerId = OwnerId;
                }

                if (Club == null)
                {
                    Club = Owner;
                }

                // A club with Id 0 is swapped for the first active club, and the owner id written
                // to the outbox follows it.
                if (Club != null && Club.Id == 0 && ConnectedUser.Clubs.GetFirstActiveClub != null)
                {
                    Club = ConnectedUser.Clubs.GetFirstActiveClub;
                    OverruleOwnerId = Club.Id;
                }

                // An explicit sender containing '@' is used as is, and the body then gets no
                // club-info replacement. The other two branches use the club or Owner address and
                // replace club info in the text.
                if (!string.IsNullOrWhiteSpace(aEmailModel.FromEmail) && aEmailModel.FromEmail.Contains("@"))
                {
                    From = new MailAddress(aEmailModel.FromEmail);
                    SentFrom = aEmailModel.FromEmail;
                }
                else if (ConnectedUser.Clubs.FindByClubId(OverruleOwnerId) != null)
                {
                    // A club address without '@' aborts the send after reporting a club error, so
                    // no outbox row is written.
                    if (!Club.Email.Contains("@"))
                    {
                        ConnectedUser.SendClubError(ConnectedUser.Clubs.FindByClubId(OverruleOwnerId).Description + " does not have a valid club e-mail address.");
                        return;
                    }
                    From = new MailAddress(Club.Email, ConnectedUser.Clubs.FindByClubId(OverruleOwnerId).EmailDisplayName);
                    SentFrom = ConnectedUser.Clubs.FindByClubId(OverruleOwnerId).Email;
                    aEmailModel.Text = ConnectedUser.Clubs.FindByClubId(OverruleOwnerId).ReplaceWithClubInfo(aEmailModel.Text, null);
                }
                else
                {
                    if (!Owner.Email.Contains("@"))
                    {
                        ConnectedUser.SendClubError(Owner.Description + " does not have a valid club e-mail address.");
                        return;
                    }
                    From = new MailAddress(Owner.Email, Owner.EmailDisplayName);
                    SentFrom = Owner.Email;
                    aEmailModel.Text = Owner.ReplaceWithClubInfo(aEmailModel.Text, null);
                }

                {
                    using (MailMessage mail = new MailMessage())
                    {
                        mail.From = From;

                        // Recipients come from ToEmail when it is set, otherwise from the member's
                        // EmailAddress. Either way they are split on ';' and empty parts are
                        // dropped.
                        string recipients = string.IsNullOrWhiteSpace(aEmailModel.ToEmail) ? EmailAddress : aEmailModel.ToEmail.Trim();

                        foreach (var recipient in recipients.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string safeRecipient = ClubUtilities.CleanEmail(recipient);
                            if (string.IsNullOrWhiteSpace(safeRecipient))
                            {
                                continue;
                            }
                            // One invalid recipient stops the whole mail: a warning is logged and
                            // nothing is inserted, not even for the valid recipients.
                            if (!ClubUtilities.IsValidEmail(safeRecipient))
                            {
                                InsertLoggingWarning(string.Format(
                                    "Mail not queued, invalid recipient '{0}' in '{1}' (member {2}): {3}",
                                    recipient.Trim(), recipients, MemberId, aEmailModel.Subject));
                                return;
                            }
                            mail.To.Add(safeRecipient.ToLowerInvariant());
                        }
                        // Member placeholders are replaced in the subject and body after club info
                        // was applied to the text.
                        mail.Subject = ReplaceWithMemberInfo(aEmailModel.Subject, null, Club);
                        mail.Body = ReplaceWithMemberInfo(aEmailModel.Text, null, Club);

                        using (DLPlannerTableAdapters.STOUTBOXTableAdapter taOutBox = this.TableAdapters.OutBoxTableAdapter)
                        {
                            // Atomisch: BeginTransaction bestaat niet op dit adapter — gebruik lock.
                            lock (OutboxAttachmentLock)
                            {
                                // The outbox sender column records the model's SentFrom when it is
                                // set, otherwise this computer's name.
                                var senderComputer = string.IsNullOrEmpty(aEmailModel.SentFrom) ? this.ComputerName : aEmailModel.SentFrom;

                                // The raw recipients string is stored, not the cleaned lower-case
                                // addresses that were added to mail.To.
                                taOutBox.Insert(
                                    0,
                                    mail.Subject,
                                    mail.Body,
                                    recipients,
                                    this.Now,
                                    aEmailModel.FileName,
                                    senderComputer,
                                    aEmailModel.SaveInSentItems,
                                    MemberId,
                                    "",
                                    OverruleOwnerId,
                                    null,
                                    SentFrom,
                                    false,
                                    null,
                                    null,
                                    aEmailModel.Priority,
                                    null,
                                    aEmailModel.FileId,
                                    null,
                                    aEmailModel.TemplateEmailId,
                                    aEmailModel.CCRecipients,
                                    aEmailModel.BCCRecipients,
                                    aEmailModel.CalId,
                                    aEmailModel.OrderId,
                                    null,
                                    aEmailModel.ReservationId,
                                    ConnectedUser.CurrentEmployee?.FullName);

                                // Bijlage pas schrijven NA Insert.
                                if (aEmailModel.FileContent != null)
                                {
                                    // The new row's id is recovered as the highest message id for
                                    // these recipients and this Id. The surrounding lock stops any
                                    // other code that locks the same object from inserting a
                                    // matching row between the insert and this read.
                                    int NewMessageId = Convert.ToInt32(taOutBox.SelectMaxMessageId(recipients, Id));
                                    taOutBox.UpdateAttachment(aEmailModel.FileContent, NewMessageId);
                                }
                            }
                            // High-priority mail triggers a refresh of the OUTBOX view.
                            if (aEmailModel.Priority)
                            {
                                ConnectedUser.RefreshMyTorveNo("OUTBOX");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error log includes only routing fields from the model, not the body or
                // attachment.
                var logModel = "EmailAddress: " + EmailAddress + " | Model: " + JsonConvert.SerializeObject(new
                {
                    Subject = aEmailModel?.Subject,
                    FromEmail = aEmailModel?.FromEmail,
                    ToEmail = aEmailModel?.ToEmail,
                    TemplateEmailId = aEmailModel?.TemplateEmailId,
                    OverruleOwnerId = aEmailModel?.OverruleOwnerId
                });
                InsertLoggingError(ex, true, "SendEmailAsync", logModel);
            }
        }

        /// <summary>
        /// Same as SendSMSQueued but discards the returned message id.
        /// </summary>
        public void SendSMS(string aText, string aNewNumber = "", bool aPriority = false)
        {
            SendSMSQueued(aText, aNewNumber, aPriority);
        }

        /// <summary>
        /// Writes an SMS to the outbox and returns its message id, or 0 when no row was written. An
        /// empty aNewNumber falls back to MobileNumber. A number of three characters or fewer is
        /// rejected with 0.
        /// </summary>
        public int SendSMSQueued(string aText, string aNewNumber = "", bool aPriority = false, string aSentFrom = "")
        {
            if (aNewNumber.Length == 0)
            {
                aNewNumber = MobileNumber;
            }

            if (aNewNumber.Length <= 3)
                return 0;

            // Links in the text are shortened and tagged as member SMS links before the text is
            // stored.
            string lText = new ShortLink(ConnectedUser).ShortenLinksInText(
                aText, ShortLinkSubject.Member, MemberId, OwnerId, ShortLinkChannel.Sms,
                string.IsNullOrEmpty(aSentFrom) ? ComputerName : aSentFrom);

            // Atomisch Insert + ophaal MessageId (zie SendEmailQueued).
            lock (OutboxAttachmentLock)
            {
                using (DLPlannerTableAdapters.STOUTBOXTableAdapter taOutBox = this.TableAdapters.OutBoxTableAdapter)
                {
                    // Writes the SMS as an outbox row with an empty subject, the number in the
                    // recipient column and sent-items saving switched on.
                    taOutBox.Insert(
                        0,
                        string.Empty,
                        lText,
                        aNewNumber,
                        this.Now,
                        string.Empty,
                        string.IsNullOrEmpty(aSentFrom) ? ComputerName : aSentFrom,
                        true,
                        MemberId,
                        "",
                        OwnerId,
                        null,
                        "",
                        false,
                        null,
                        null,
                        aPriority,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        ConnectedUser.CurrentEmployee?.FullName);

                    // Under the lock, the highest message id for this number and Id is the row
                    // just inserted. A null result becomes 0.
                    return Convert.ToInt32(taOutBox.SelectMaxMessageId(aNewNumber, Id) ?? 0);
                }
            }
        }

        // Queue an e-mail via the outbox instead of sending it synchronously.
        // Returns the outbox MESSAGE_ID, or 0 when no row was inserted.
        public int SendEmailQueued(string aSubject, string aText, string aSentFrom, int? aTemplateEmailId = null)
        {
            // Returns 0 without writing anything when the member has no valid e-mail address.
            if (!this.HasValidEmail)
                return 0;

            // No FromEmail or ToEmail is set, so SendEmailAsync sends from the club address to the
            // member's EmailAddress. The before/after queries below look up that same address.
            var lModel = new EmailModel { OutboxMessageId = 0, Subject = aSubject, Text = aText, OverruleOwnerId = OwnerId, TemplateEmailId = aTemplateEmailId, SentFrom = aSentFrom };

            // Atomisch Insert + ophaal MessageId: een parallelle rij zou anders
            // SelectMaxMessageId op de verkeerde e-mail laten wijzen.
            lock (OutboxAttachmentLock)
            {
                // SendEmailAsync takes OutboxAttachmentLock again on this thread. C# locks are
                // re-entrant, so the nested lock does not block.
                using (DLPlannerTableAdapters.STOUTBOXTableAdapter taOutBox = this.TableAdapters.OutBoxTableAdapter)
                {
                    int before = Convert.ToInt32(taOutBox.SelectMaxMessageId(this.EmailAddress, this.Id) ?? 0);
                    this.SendEmailAsync(lModel); // Insert happens here
                    // SendEmailAsync can return without inserting, for example on an invalid
                    // recipient, a club without an address, or a logged exception. Comparing ids
                    // tells those cases apart: before 120 and newest 121 returns 121, while 120
                    // and 120 returns 0.
                    int newest = Convert.ToInt32(taOutBox.SelectMaxMessageId(this.EmailAddress, this.Id) ?? 0);

                    // newest > before only when an outbox row was actually inserted; otherwise report 0.
                    return newest > before ? newest : 0;
                }
            }
        }

        public bool SendPushMessage(string aText, string aTitle = "", int aDays = -1, Notifications.NotificationType aType = Notifications.NotificationType.TextNotification, int? aRefId = null, string data = "", int aSaveSentItems = -1, int? aEmailId = null)

        {
            // Forwards to the static overload with this member's ConnectedUser, MemberId and
            // OwnerId.
            return SendPushMessage(this.ConnectedUser, this.MemberId, this.OwnerId, aText, aTitle, aDays, aType, aRefId, data, aSaveSentItems, aEmailId);
        }

        /// <summary>
        /// Creates an HttpClient that asks for JSON responses.
        /// </summary>
        private static HttpClient CreatePushClient()
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>
        /// Posts a push notification for aMemberId to the owner's core API and blocks until the
        /// call completes. Returns true only for a success status code. Any exception, including
        /// one raised while waiting on the task, returns false.
        /// </summary>
        public static bool SendPushMessage(ConnectedUser aConnectedUser, int aMemberId, int aOwnerId, string aText, string aTitle = "", int aDays = -1, Notifications.NotificationType aType = Notifications.NotificationType.TextNotification, int? aRefId = null, string data = "", int aSaveSentItems = -1, int? aEmailId = null)
        {
            try
            {
                // Each Environment.NewLine becomes the literal four-character text \r\n, so line
                // breaks reach the API as escape text inside the message.
                string lText = aText.Replace(Environment.NewLine, "\\r\\n");
                var model = new PushNotificationDTO { Message = lText, MemberId = aMemberId, Title = aTitle, Days = aDays, Type = (int)aType, Payload = data, RefId = aRefId, SaveSentItems = aSaveSentItems, EmailId = aEmailId };
                string createurl = "/api/v1/notification/pushmessage/send";
                var client = new HttpClientHelper(s_pushClient, aConnectedUser.GetBaseUrlCore(aOwnerId));
                var sendTask = Task.Run(async () => await client.Post(model, createurl));
                // Task.Run followed by Wait blocks the calling thread until the HTTP POST
                // finishes.
                sendTask.Wait();
                return sendTask.Result.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts SendSignalRMessageCore without waiting for it. This catch covers only starting
        /// the task; failures during the call are logged inside SendSignalRMessageCore.
        /// </summary>
        public void SendSignalRMessage(string aText, string aTitle = "", MessageType aType = MessageType.Information, bool aVibrate = true, string aCaption = "OK")
        {
            try
            {
                var backgroundTask = System.Threading.Tasks.Task.Run(async () =>
               {
                   await SendSignalRMessageCore(aText, aTitle, aType, aVibrate, aCaption);
               });
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
            }
        }

        /// <summary>
        /// Serializes the message as JSON, with vibrate sent as the string "true" or "false", and
        /// posts it for this member to the core signal endpoint. The request carries the
        /// web_interface_token parameter value. Errors are logged, not thrown.
        /// </summary>
        public async Task SendSignalRMessageCore(string aText, string aTitle = "", MessageType aType = MessageType.Information, bool aVibrate = true, string aCaption = "OK")
        {
            try
            {
                var signalrmsg = JsonConvert.SerializeObject(new { type = (int)aType, message = aText, title = aTitle, vibrate = aVibrate ? "true" : "false", caption = aCaption });
                var MemberSignalRRequestDT = new MemberSignalRRequestDT()
                {
                    Data = signalrmsg,
                    From = ComputerName,
                    Id = MemberId,
                    Token = GetParameterValue("web_interface_token", -1)
                };
                // Each call creates a new HttpClient. A null base URL becomes an empty string.
                var httpclientHelper = new HttpClientHelper(new HttpClient(), ConnectedUser.GetBaseUrlCore(OwnerId) ?? "");
                await httpclientHelper.GenericAPICallHandler<CoreAPIResponseDT>("/api/v1/notification/member/signal", RequestTypeDT.POST, MemberSignalRRequestDT);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
            }
        }

        /// <summary>
        /// Resets the member's password and mails it, returning a translated message for the caller
        /// to show. An owner id of 0 means the member's own owner. A template setting of -1
        /// suppresses the mail and returns an empty string. Errors are returned as text starting
        /// with "Error RecoverPassword:" rather than thrown.
        /// </summary>
        public string RecoverPassword(string aSubject, int aOwnerId = 0, string aSharedPassword = null)
        {
            try
            {
                if (aOwnerId == 0)
                {
                    aOwnerId = OwnerId;
                }

                Club Club = ConnectedUser.Clubs.FindByClubId(aOwnerId);
                // A missing, Id-0 or inactive club is replaced with the first active club. When
                // that club was the member's own owner, the member is also moved to the new club.
                if (Club == null || Club.Id == 0 || !Club.Active)
                {
                    if (ConnectedUser.Clubs.GetFirstActiveClub != null)
                    {
                        if (aOwnerId == OwnerId)
                            UpdateClubOwner(ConnectedUser.Clubs.GetFirstActiveClub.Id, "RecoverPassword");
                        aOwnerId = ConnectedUser.Clubs.GetFirstActiveClub.Id;
                    }
                }

                // Reading PasswordOrNew stores a new password for a member without one, and this
                // happens before the e-mail check below can return.
                string pwd = PasswordOrNew;
                if (!HasValidEmail)
                {
                    return Translate("msgInvalidEmail");
                }
                InsertLoggingInformation(FullName + " [" + MemberId + "]", "RecoverPassword");
                // The in-memory password is emptied and the salt nulled before the new password is
                // chosen. aSharedPassword, when given, replaces a generated password.
                _row.password = "";
                _row.SetsaltNull();
                pwd = string.IsNullOrEmpty(aSharedPassword) ? PasswordOrNew : aSharedPassword;
                SetPassword(pwd);
                // If storing still leaves no password, a generated one is written again through
                // the Password setter.
                if (!HasPassword)
                {
                    pwd = PasswordOrNew;
                    Password = pwd;
                }

                string lMessage;
                string lSubject;

                // The recover_pwd_mail_id setting takes precedence over online_pwd_mail_id. A
                // value that does not parse as an int falls through to the next option, and -1
                // means no mail is sent.
                if (int.TryParse(GetParameterValue("recover_pwd_mail_id", aOwnerId), out int lTemplateOwnerId))
                {
                    if (lTemplateOwnerId == -1)
                        return string.Empty;

                    Template Template = new Template(ConnectedUser, lTemplateOwnerId);
                    lSubject = Template.GetSubjectForLanguage(LanguageId);
                    lMessage = Template.GetMessageForLanguage(LanguageId);
                }
                else
                {
                    if (int.TryParse(GetParameterValue("online_pwd_mail_id", aOwnerId), out int lTemplateNotifyId))
                    {
                        if (lTemplateNotifyId == -1)
                            return string.Empty;

                        Template NotifyTemplate = new Template(this.ConnectedUser, lTemplateNotifyId);
                        lSubject = NotifyTemplate.GetSubjectForLanguage(this.LanguageId);
                        lMessage = NotifyTemplate.GetMessageForLanguage(this.LanguageId);
                    }
                    else
                    {
                        // Without a template, the subject comes from online_pwd_mail_subject, or
                        // from aSubject when that setting is empty. The body lists the member id
                        // and password, followed by any suffix text.
                        lSubject = GetParameterValue("online_pwd_mail_subject", aOwnerId);
                        if ((lSubject ?? "") == "")
                            lSubject = aSubject;
                        lMessage = Translate("lblMemberId") + " = " + MemberId.ToString() + Environment.NewLine;
                        lMessage += Translate("lblPassword") + " = " + pwd;
                        var suffix = GetParameterValue("online_pwd_mail_suffix", aOwnerId);
                        if ((suffix ?? "") != "")
                        {
                            lMessage += Environment.NewLine + Environment.NewLine + suffix;
                        }
                        // A suffix containing {0} replaces the whole body with the formatted
                        // suffix. With {0} only it gets Firstname; with {0} and {1} it also gets
                        // the password; adding {2} also supplies MemberId. For example "Hi {0},
                        // your password is {1}" becomes that text filled with the first name and
                        // password.
                        if ((suffix ?? "").Contains("{0}"))
                        {
                            if (suffix.Contains("{0}") & !suffix.Contains("{1}"))
                            {
                                lMessage = string.Format(suffix, Firstname);
                            }
                            else if (suffix.Contains("{0}") & suffix.Contains("{1}") & !suffix.Contains("{2}"))
                            {
                                lMessage = string.Format(suffix, Firstname, pwd);
                            }
                            else if (suffix.Contains("{0}") & suffix.Contains("{1}") & suffix.Contains("{2}"))
                            {
                                lMessage = string.Format(suffix, Firstname, pwd, MemberId);
                            }
                        }
                    }
                }

                // Sent at priority with aOwnerId as the owner override. The result is not checked,
                // because SendEmail only starts the queueing thread.
                SendEmail(lSubject, lMessage, "", null, "", null, aOwnerId, aPriority: true);
                return Translate("msgPwdSent", Firstname, EmailAddressScrambled);
            }
            catch (BLException e)
            {
                return "Error RecoverPassword: " + e.ErrorCode;
            }
            catch (Exception ex)
            {
                return "Error RecoverPassword: " + ex.Message;
            }
        }

        /// <summary>
        /// Replaces single characters of EmailAddress with '*' at positions 2, 8, 10 and 12, each
        /// only when the address is long enough. For example "abcdefghijklmn" becomes
        /// "ab*defgh*j*l*n". An address of five characters or fewer is returned unchanged.
        /// </summary>
        string EmailAddressScrambled
        {
            get
            {
                string s = EmailAddress;
                if (s.Length > 5)
                {
                    s = s.Substring(0, 2) + "*" + s.Substring(3);
                }
                if (s.Length > 8)
                {
                    s = s.Substring(0, 8) + "*" + s.Substring(9);
                }
                if (s.Length > 10)
                {
                    s = s.Substring(0, 10) + "*" + s.Substring(11);
                }
                if (s.Length > 12)
                {
                    s = s.Substring(0, 12) + "*" + s.Substring(13);
                }
                return s;
            }
        }

        public bool HasWebSessions
        {
            // True once a last web session time has been recorded in the row.
            get { return !_row.Islast_web_sessionNull(); }
        }

        /// <summary>
        /// The getter returns the current time when no session has been recorded. The setter
        /// updates the row, then the database through UpdateWebSession; a database error is logged
        /// and the in-memory value is kept.
        /// </summary>
        public DateTime LastWebSession
        {
            get
            {
                if (!_row.Islast_web_sessionNull())
                    return _row.last_web_session;
                return Now;
            }
            set
            {
                _row.last_web_session = value;
                try
                {
                    ConnectedUser.WithConnection(cn => DLMembers.UpdateWebSession(cn, MemberId));
                }
                catch (Exception e)
                {
                    InsertLoggingError(e, "Member.LastWebSession");
                }
            }
        }

        /// <summary>
        /// Builds a new array of the 30 trimmed info values on every access. Index 0 holds Info1.
        /// </summary>
        string[] infoFields
        {
            get
            {
                return new string[] { Info1,Info2,Info3,Info4,Info5,Info6,Info7,Info8,Info9,Info10,Info11,Info12,Info13,
                        Info14,Info15,Info16,Info17,Info18,Info19,Info20,Info21,Info22,Info23,Info24,Info25,Info26,
                        Info27,Info28,Info29,Info30
                };
            }
        }
        /// <summary>
        /// Takes a 1-based number. Anything outside 1 to 30 returns an empty string rather than
        /// throwing.
        /// </summary>
        public string InfoField(int aNumber)
        {
            if (aNumber < 1 || aNumber > infoFields.Length)
                return string.Empty;
            return infoFields[aNumber - 1];
        }
        /// <summary>
        /// Normalizes the value and writes it to the in-memory row only. Numbers outside 1 to 30
        /// match no case and are ignored.
        /// </summary>
        public void SetInfoField(int aNumber, string value)
        {
            if (value == null)
                value = string.Empty;

            // Checkboxes store "1"/"0": "true" or "1" becomes "1", anything else "0".
            if (this.ConnectedUser.GetLayoutType(aNumber, this.OwnerId) == MemberFieldLayout.CheckBox)
                value = (value.ToLower() == "true" || value == "1") ? "1" : "0";

            // maxlength: truncate to the column's maximum length
            string column = "info_" + aNumber.ToString();

            // DataColumn.MaxLength is -1 when there is no limit, so only a positive limit
            // truncates. For example, with MaxLength 50 a 60-character value keeps its first 50
            // characters.
            if (_row.Table.Columns.Contains(column))
            {
                int maxlength = _row.Table.Columns[column].MaxLength;

                if (maxlength > 0 && value.Length > maxlength)
                {
                    value = value.Substring(0, maxlength);
                }
            }

            switch (aNumber)
            {
                case 1: Info1 = value; break;
                case 2: Info2 = value; break;
                case 3: Info3 = value; break;
                case 4: Info4 = value; break;
                case 5: Info5 = value; break;
                case 6: Info6 = value; break;
                case 7: Info7 = value; break;
                case 8: Info8 = value; break;
                case 9: Info9 = value; break;
                case 10: Info10 = value; break;
                case 11: Info11 = value; break;
                case 12: Info12 = value; break;
                case 13: Info13 = value; break;
                case 14: Info14 = value; break;
                case 15: Info15 = value; break;
                case 16: Info16 = value; break;
                case 17: Info17 = value; break;
                case 18: Info18 = value; break;
                case 19: Info19 = value; break;
                case 20: Info20 = value; break;
                case 21: Info21 = value; break;
                case 22: Info22 = value; break;
                case 23: Info23 = value; break;
                case 24: Info24 = value; break;
                case 25: Info25 = value; break;
                case 26: Info26 = value; break;
                case 27: Info27 = value; break;
                case 28: Info28 = value; break;
                case 29: Info29 = value; break;
                case 30: Info30 = value; break;
            }
        }

        /// <summary>
        /// Reads info_N from the row by column name, trimmed. An empty string is returned for a
        /// slot outside 1 to 30, a missing column or a database null.
        /// </summary>
        public string ExtraFieldValue(int aSlot)
        {
            string column = "info_" + aSlot.ToString();

            if (aSlot < 1 || aSlot > 30 || !_row.Table.Columns.Contains(column) || _row[column] is DBNull)
                return string.Empty;

            return Convert.ToString(_row[column])?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// Each getter maps a database null to an empty string and trims the stored value. Each
        /// setter writes the value untrimmed to the row without saving it to the database.
        /// </summary>
        public string Info1 { get { if (!_row.Isinfo_1Null()) return _row.info_1.Trim(); return string.Empty; } set { _row.info_1 = value; } }
        public string Info2 { get { if (!_row.Isinfo_2Null()) return _row.info_2.Trim(); return string.Empty; } set { _row.info_2 = value; } }
        public string Info3 { get { if (!_row.Isinfo_3Null()) return _row.info_3.Trim(); return string.Empty; } set { _row.info_3 = value; } }
        public string Info4 { get { if (!_row.Isinfo_4Null()) return _row.info_4.Trim(); return string.Empty; } set { _row.info_4 = value; } }
        public string Info5 { get { if (!_row.Isinfo_5Null()) return _row.info_5.Trim(); return string.Empty; } set { _row.info_5 = value; } }
        public string Info6 { get { if (!_row.Isinfo_6Null()) return _row.info_6.Trim(); return string.Empty; } set { _row.info_6 = value; } }
        public string Info7 { get { if (!_row.Isinfo_7Null()) return _row.info_7.Trim(); return string.Empty; } set { _row.info_7 = value; } }
        public string Info8 { get { if (!_row.Isinfo_8Null()) return _row.info_8.Trim(); return string.Empty; } set { _row.info_8 = value; } }
        public string Info9 { get { if (!_row.Isinfo_9Null()) return _row.info_9.Trim(); return string.Empty; } set { _row.info_9 = value; } }
        public string Info10 { get { if (!_row.Isinfo_10Null()) return _row.info_10.Trim(); return string.Empty; } set { _row.info_10 = value; } }
        public string Info11 { get { if (!_row.Isinfo_11Null()) return _row.info_11.Trim(); return string.Empty; } set { _row.info_11 = value; } }
        public string Info12 { get { if (!_row.Isinfo_12Null()) return _row.info_12.Trim(); return string.Empty; } set { _row.info_12 = value; } }
        public string Info13 { get { if (!_row.Isinfo_13Null()) return _row.info_13.Trim(); return string.Empty; } set { _row.info_13 = value; } }
    }
}
