/*
 * Sends the rows of a shared outbox table on a timer, each as e-mail (through Graph or SMTP), SMS,
 * WhatsApp or an app push notification. A second timer imports lead mails from a shared Graph
 * mailbox and turns them into sales leads or members. Each mail-timer pass claims up to 100 rows
 * into mSTOUTBOX, and then every ProcessMessages method walks that same table, handling only the
 * rows whose recipient address fits its channel. Sent rows are deleted from the outbox, and failed
 * rows are marked failed or rescheduled. mOutboxLock and mRunning keep a timer pass and an
 * on-demand push run from working on mSTOUTBOX at the same time. Start publishes the instance for
 * Kick, and the constructor connects mail and SMS and starts the SPF check without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System.Drawing;
using DnsClient;
using System.Threading;
using System.Drawing.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using Microsoft.Data.SqlClient;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Newtonsoft.Json;
using QRCoder;
using System.Text.RegularExpressions;
using System.Net.Mail;
using Microsoft.AspNetCore.WebUtilities;
using System.Security;
using Newtonsoft.Json.Linq;
using System.Net;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp;
using Drabezo.TorveNo.BusinessLayer.Integrations.SMS;
using Drabezo.TorveNo.BusinessLayer.General.Models;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public partial class MessagingInterface : BaseInterface
    {
        /// <summary>
        /// Null when the club sends through Graph, when ConnectEmail found no host, or when
        /// ConnectEmail threw. In those cases SendMailSmtp returns an error text instead of
        /// sending.
        /// </summary>
        public System.Net.Mail.SmtpClient MailClient;

        private readonly int mErrorCounter;
        /// <summary>
        /// When set, ProcessMessagesEMail returns at once and e-mail rows in the loaded table are
        /// left untouched. SMS, WhatsApp and push rows are still processed in the same pass.
        /// </summary>
        public bool mSTOPEMAIL;
        private readonly bool MailBusy;
        /// <summary>
        /// Working set of one pass. LoadMessages and CheckAndProcessPushNotifications fill it, and
        /// each ProcessMessages method iterates it and filters by recipient address. All of these
        /// uses run while mOutboxLock is held.
        /// </summary>
        private readonly DLPlanner.STOUTBOXDataTable mSTOUTBOX = new DLPlanner.STOUTBOXDataTable();
        /// <summary>
        /// Poll interval in milliseconds: 60000 is one minute, and Start lowers it to 30000 under a
        /// debugger. Every pass restores the timer to this value, and it is also the value compared
        /// before switching to the 10-second catch-up interval.
        /// </summary>
        private int mTimerSeconds = 60000;
        
        /// <summary>
        /// Starts true and is set false only when ConnectEmail throws. While it is false,
        /// ProcessMessagesEMail skips the whole e-mail channel.
        /// </summary>
        public bool HasMailClient = true;

        /// <summary>
        /// Leads poll interval in milliseconds: 300000 is five minutes, and StartLeads lowers it to
        /// 30000 under a debugger.
        /// </summary>
        private int mTimerSecondsLeads = 300000;
        
        /// <summary>
        /// Maps a lower-cased sender domain to the SPF text found for it. An empty string means
        /// nothing matched, so each domain is looked up once for the life of this instance.
        /// </summary>
        private readonly Dictionary<string, string> domainSpfchecked = new Dictionary<string, string>();

        /// <summary>
        /// SMS_API_KEY per resolved sending owner, empty keys included. GetSmsApiKey locks this
        /// dictionary itself while it reads or refreshes it, and clears it whole once
        /// SmsApiKeyLifetime has passed since mSmsApiKeysReadOn.
        /// </summary>
        private readonly Dictionary<int, string> mSmsApiKeys = new Dictionary<int, string>();
        private System.Timers.Timer _mGlobalTimerMail;
        private System.Timers.Timer _mGlobalTimerLeads;
        /// <summary>
        /// Starts at MinValue, so the first GetSmsApiKey call always finds the cache stale, clears
        /// the still empty dictionary and stamps the current time.
        /// </summary>
        private DateTime mSmsApiKeysReadOn = DateTime.MinValue;
        private static readonly TimeSpan SmsApiKeyLifetime = TimeSpan.FromMinutes(5);

        
        /// <summary>
        /// Holds the last connection text, or the exception message, that ConnectEmail produced.
        /// </summary>
        public string Status;
        /// <summary>
        /// Holds the file set last attached by SendMailSmtp. It is kept across rows, so consecutive
        /// mails with the same FileId reuse it instead of loading it again.
        /// </summary>
        private EmailFiles mEmailFiles;
        /// <summary>
        /// The instance that Kick wakes. Start sets it, and StopInterface clears it only while it
        /// still points at the instance being stopped.
        /// </summary>
        private static MessagingInterface sCurrent;
        private readonly Club CurrentClub;
        /// <summary>
        /// Makes MessagingWindowOpen log a non-numeric quiet window only once. It is reset as soon
        /// as both values parse again.
        /// </summary>
        private bool mSmsWindowLogged;
        /// <summary>
        /// True while a mail-timer pass is inside its locked block. A tick that sees it true
        /// returns without touching the timer.
        /// </summary>
        private bool mRunning;
        /// <summary>
        /// Single permit that serialises the timer pass and CheckAndProcessPushNotifications,
        /// because both fill and walk mSTOUTBOX.
        /// </summary>
        private readonly SemaphoreSlim mOutboxLock = new SemaphoreSlim(1, 1);


        /// <summary>
        /// The timers are assigned through their properties so that the Elapsed handlers get
        /// attached. Neither timer runs until Start or StartLeads is called. ConnectEmail and
        /// ConnectSMS finish before the SPF check is started, and the constructor does not wait for
        /// that check.
        /// </summary>
        public MessagingInterface(Club aClub, ConnectedUser aConnectedUser)
        {
            mGlobalTimerMail = new System.Timers.Timer();
            mGlobalTimerLeads = new System.Timers.Timer();
            ConnectedUser = aConnectedUser;
            CurrentClub = aClub;
            InterfaceName = "Messaging Interface";
            ConnectEmail();
            ConnectSMS();

            //check spf for outgoing email
            try
            {
                // The discard drops the task, so the surrounding catch only sees exceptions thrown
                // before CheckSpf reaches its first await. Errors after that are logged per club
                // inside CheckSpf.
                _ = CheckSpf();
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
            }
        }

        /// <summary>
        /// The setter moves the Elapsed subscription from the old timer to the new one, so a
        /// replaced timer no longer drives mGlobalTimer_Elapsed. Synchronized makes both the get
        /// and the set lock on the instance.
        /// </summary>
        public virtual System.Timers.Timer mGlobalTimerMail
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mGlobalTimerMail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mGlobalTimerMail != null)
                {
                    _mGlobalTimerMail.Elapsed -= new System.Timers.ElapsedEventHandler(mGlobalTimer_Elapsed);
                }

                _mGlobalTimerMail = value;
                if (_mGlobalTimerMail != null)
                {
                    _mGlobalTimerMail.Elapsed += new System.Timers.ElapsedEventHandler(mGlobalTimer_Elapsed);
                }
            }
        }

        /// <summary>
        /// Same handler hand-over as mGlobalTimerMail, here for the leads import handler.
        /// </summary>
        public virtual System.Timers.Timer mGlobalTimerLeads
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mGlobalTimerLeads;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mGlobalTimerLeads != null)
                {
                    _mGlobalTimerLeads.Elapsed -= new System.Timers.ElapsedEventHandler(mGlobalTimerLeads_Elapsed);
                }

                _mGlobalTimerLeads = value;
                if (_mGlobalTimerLeads != null)
                {
                    _mGlobalTimerLeads.Elapsed += new System.Timers.ElapsedEventHandler(mGlobalTimerLeads_Elapsed);
                }
            }
        }

        /// <summary>
        /// Wakes the running outbox sender so freshly queued mail goes out without the full poll interval.
        /// </summary>
        public static void Kick()
        {
            try
            {
                MessagingInterface current = sCurrent;
                // Only a running timer with an interval above one second is shortened. Setting
                // Interval on an enabled System.Timers.Timer restarts its countdown, so the next
                // tick comes in half a second, and mGlobalTimer_Elapsed raises the interval back
                // afterwards. During a pass the timer is stopped, so a Kick then changes nothing.
                if (current?.mGlobalTimerMail != null && current.mGlobalTimerMail.Enabled
                    && current.mGlobalTimerMail.Interval > 1000)
                    current.mGlobalTimerMail.Interval = 500;
            }
            catch
            {
                // best effort
            }
        }

        // The shared relay hosts. A club sending through one of them is SPF-checked, see CheckSpf.
        private static readonly string[] mTorveNoSmtpHosts =
        {
            "localhost", "mail.fitsuite.example", "mail2.fitsuite.example", "mail3.fitsuite.example", "mail8.fitsuite.example"
        };

        /// <summary>
        /// Trims the host and compares it case-insensitively with the listed relay hosts; null or
        /// empty gives false. For example, " LOCALHOST " matches.
        /// </summary>
        private static bool IsTorveNoSmtp(string aHost)
        {
            return !string.IsNullOrEmpty(aHost)
                && mTorveNoSmtpHosts.Contains(aHost.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        // Mail goes through Graph (O365 OAuth) instead of an SMTP server.
        private bool UsesGraphMail(int aOwnerId)
        {
            // Either setting is enough: mail_use_cp_azure equal to "1", or any non-empty
            // mail_app_id. ConnectEmail checks this for the current club, and ProcessMessagesEMail
            // checks it for each row's owner.
            return GetParameterValue("mail_use_cp_azure", aOwnerId) == "1"
                || GetParameterValue("mail_app_id", aOwnerId).Length > 0;
        }

        private async Task CheckSpf()
        {
            // Only active clubs with a positive Id are checked. A failure for one club is logged
            // and the loop moves on to the next.
            foreach (var club in ConnectedUser.Clubs.Where(c => c.Id > 0 && c.Active))
            {
                try
                {
                    await CheckSpfForClub(club);
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex);
                }
            }
        }

        private async Task CheckSpfForClub(Club club)
        {
            // A club without mail_sender is skipped. A successful check below empties that
            // parameter, so the same club is skipped on later runs.
            if (GetParameterValue("mail_sender", club.Id).Length == 0)
                return;

            // Only a club sending through the shared relay is SPF-checked.
            if (!IsTorveNoSmtp(GetParameterValue("mail_host_out", club.Id)))
                return;

            // The address is lower-cased before the domain is taken, so the domainSpfchecked keys
            // are lower case.
            string email = club.Email.ToLower();
            string domain = GetDomainFromEmail(email);
            if (domain.Length == 0)
                return;

            // Cache per domain, so the SPF lookup runs once per domain rather than per club.
            if (!domainSpfchecked.TryGetValue(domain, out string lSPFRecord))
            {
                // Empty results are cached too, so a domain with no matching record is not queried
                // again while this instance lives.
                lSPFRecord = await LookupTorveNoSpf(domain, GetParameterValue("mail_host_out", club.Id));
                domainSpfchecked[domain] = lSPFRecord;
            }

            if (lSPFRecord.Length == 0)
            {
                Console.WriteLine("this domain does not have a valid SPF record for: " + domain);
                return;
            }

            Console.WriteLine("SPF record found: " + lSPFRecord);
            // On a match, the record text goes to the club error channel and mail_sender is set to
            // an empty string for this club.
            ConnectedUser.SendClubError("SPF Check success: " + lSPFRecord + " | Domain: " + domain +
                                        " | Club: " + club.Description + " | mail_sender was cleared", "");
            ConnectedUser.Parameters.Update("", "mail_sender", "CheckSpf", club.Id);
        }

        // Looks for the TXT record that authorises the shared relay to send for this domain.
        private async Task<string> LookupTorveNoSpf(string aDomain, string aSmtpHost)
        {
            // Queries TXT records with DnsClient's default resolver and reads only the answer
            // section.
            var lResponse = await new LookupClient().QueryAsync(aDomain, QueryType.TXT);
            var lRecords = lResponse.Answers.OfType<DnsClient.Protocol.TxtRecord>().ToList();

            // First choice is a TXT record where any one of its text strings contains the shared
            // SPF include name.
            var lRecord = lRecords.FirstOrDefault(r => r.Text.Any(t => t.Contains("_spf.fitsuite.example")));

            // Fallback: a record that names the configured SMTP host itself.
            var lHost = (aSmtpHost ?? "").Trim().ToLower();
            // Fallback search for the configured host name after trimming and lower-casing, so "
            // Mail.Host " becomes "mail.host". An empty host or localhost is never used for this
            // search.
            if (lRecord == null && lHost.Length > 0 && lHost != "localhost")
                lRecord = lRecords.FirstOrDefault(r => r.Text.Any(t => t.Contains(lHost)));

            // A record can hold several strings; they are joined with spaces. No match gives an
            // empty string, which CheckSpfForClub treats as having no valid SPF record.
            return lRecord == null ? string.Empty : string.Join(" ", lRecord.Text);
        }

        
        
        
        
        
        public string GetDomainFromEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
                 return string.Empty;

            try
            {
                var parts = email.Split('@');
                if (parts.Length == 2 && !string.IsNullOrWhiteSpace(parts[1]))
                    return parts[1].Trim();
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only writes one service log line naming the active clubs whose resolved SMS key is
        /// non-empty, and it fills the key cache on the way. Any exception is swallowed, so SMS
        /// setup can never stop construction.
        /// </summary>
        private void ConnectSMS()
        {
            try
            {
                var lConnectedClubs = new List<string>();

                foreach (Club lClub in ConnectedUser.Clubs)
                {
                    // If this club (or its parent) has SMS configured
                    if (lClub.Active && GetSmsApiKey(lClub.Id).Length > 0)
                    {
                        lConnectedClubs.Add(lClub.Description);
                    }
                }

                if (lConnectedClubs.Count > 0)
                    AddServiceLog("SMS Interface for Club [" + string.Join(", ", lConnectedClubs) + "]");
            }
            catch
            {
                // best effort
            }
        }

        /// <summary>
        /// Sets up sending for CurrentClub only. Graph clubs get no SmtpClient, and SMTP clubs get
        /// one built from the mail_* parameters. The result text is logged, kept in Status and
        /// written to club_server_mail_status under owner 0.
        /// </summary>
        public void ConnectEmail()
        {
            AddServiceLog("E-Mail Interface for Club [" + CurrentClub.Description + "]");


            try
            {
                string lConnectedTo;
                // For Graph mail no client object is made, and sending later goes through
                // SendMailGraph for each row.
                if (UsesGraphMail(CurrentClub.Id))
                {
                    lConnectedTo = "O365 OAuth";
                    lConnectedTo = lConnectedTo + " on " + Environment.MachineName;
                    HasMailClient = true;
                }
                else
                {
                    var lHost = GetParameterValue("mail_host_out", CurrentClub.Id);
                    var lPort = GetParameterValue("mail_host_out_port", CurrentClub.Id);

                    // Without a host the method returns early, leaving MailClient unset and
                    // HasMailClient unchanged. SendMailSmtp then answers "No SMTP client", which
                    // IsPermanentMailFailure does not match, so those rows are rescheduled rather
                    // than failed.
                    if (lHost.Length == 0)
                    {
                        ConnectedUser.InsertLoggingError("No SMTP host configured! (mail_host_out)", "ConnectEmail", true);
                        ConnectedUser.Parameters.Update("No SMTP host configured! (mail_host_out)",
                            "club_server_mail_status", "MyTorveno", 0);
                        return;
                    }

                    lConnectedTo = "SMTP SERVER";
                    if (GetParameterValue("mail_enable_ssl", CurrentClub.Id) == "1")
                        lConnectedTo = "SSL SMTP SERVER";
                    // A missing, non-numeric, zero or negative port falls back to 25. For example,
                    // "" and "-1" both give 25, and "587" stays 587.
                    if (!int.TryParse(lPort, out int lSmtpPort) || lSmtpPort <= 0)
                        lSmtpPort = 25;

                    MailClient = new System.Net.Mail.SmtpClient(lHost, lSmtpPort);
                    string strUsername = string.Empty,
                        strPassword = string.Empty,
                        strDomain = string.Empty;
                    MailClient.EnableSsl = GetParameterValue("mail_enable_ssl", CurrentClub.Id) == "1";
                    strUsername = GetParameterValue("mail_username", CurrentClub.Id);
                    strPassword = GetParameterValue("mail_password", CurrentClub.Id);
                    strDomain = GetParameterValue("mail_domain", CurrentClub.Id);

                    // Explicit credentials are used only when mail_username is set; otherwise the
                    // client keeps its default credential settings.
                    if (strUsername.Length > 0)
                    {
                        MailClient.UseDefaultCredentials = false;
                        MailClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                        MailClient.Credentials = new System.Net.NetworkCredential(strUsername, strPassword, strDomain);
                        // A string of spaces as long as the password; the Replace calls below turn
                        // it into asterisks. For example, a 6-character password shows as "******"
                        // in the status text.
                        var fakePass = new string(' ', strPassword.Length);

                        if (GetParameterValue("mail_sender", CurrentClub.Id).Length > 0)
                        {
                            lConnectedTo = lConnectedTo + " on " + Environment.MachineName + " with " +
                                           strUsername + "/" +
                                           fakePass.Replace(" ", "*") + " | using " +
                                           GetParameterValue("mail_sender", CurrentClub.Id);
                        }
                        else
                        {
                            lConnectedTo = lConnectedTo + " on " + Environment.MachineName + " with " +
                                           strUsername + "/" +
                                           fakePass.Replace(" ", "*");
                        }
                    }
                    else
                    {
                        if (GetParameterValue("mail_sender", CurrentClub.Id).Length > 0)
                            lConnectedTo = lConnectedTo + " on " + Environment.MachineName + " | using " +
                                           GetParameterValue("mail_sender", CurrentClub.Id);
                        else
                            lConnectedTo = lConnectedTo + " on " + Environment.MachineName;
                    }


                    // The status finally logged and stored is host:port, followed by the
                    // mail_sender address when there is one, e.g. "smtp.host:587 | using
                    // sender@domain".
                    if (GetParameterValue("mail_sender", CurrentClub.Id).Length > 0)
                        lConnectedTo = lHost + ":" + lPort + " | using " +
                                       GetParameterValue("mail_sender", CurrentClub.Id);
                    else
                        lConnectedTo = lHost + ":" + lPort;
                    HasMailClient = true;
                }

                AddServiceLog(lConnectedTo);
                Status = lConnectedTo;
                // club_server_mail_status is written for owner 0 with the final text.
                ConnectedUser.Parameters.Update(lConnectedTo, "club_server_mail_status", "Club Server", 0);
            }
            catch (Exception ex)
            {
                // Any exception disables the e-mail channel for this instance. It stays disabled
                // until ConnectEmail succeeds, because HasMailClient becomes false.
                MailClient = null;
                HasMailClient = false;
                AddServiceLogError(ex.Message);
                ConnectedUser.Parameters.Update(ex.Message, "club_server_mail_status", InterfaceName, 0);
                Status = ex.Message;
            }
        }

        
        /// <summary>
        /// With aRunNow the first tick comes after half a second. mGlobalTimer_Elapsed then raises
        /// the interval to mTimerSeconds: for example, 500 ms first, then 60000 ms (30000 ms under
        /// a debugger). sCurrent is set only here, so Kick does nothing before Start.
        /// </summary>
        public void Start(bool aRunNow = true)
        {
            if (Debugger.IsAttached)
                mTimerSeconds = 30000;
            mGlobalTimerMail.Interval = mTimerSeconds;

            if (aRunNow)
                mGlobalTimerMail.Interval = 500;
            mGlobalTimerMail.Start();

            sCurrent = this;
        }

        /// <summary>
        /// The leads timer starts only if some active club has a mail_prospects_to_address or a
        /// mail_prospects_mail_finder parameter. Otherwise it stays stopped and no inbox is read.
        /// </summary>
        public void StartLeads()
        {
            if (Debugger.IsAttached)
                mTimerSecondsLeads = 30000;
            mGlobalTimerLeads.Interval = mTimerSecondsLeads;

            // Only watch the inbox when an active club has a configured mail source.
            foreach (var lClub in ConnectedUser.Clubs)
            {
                if (!lClub.Active)
                    continue;

                if (GetParameterValue("mail_prospects_to_address", lClub.Id).Length > 0
                    || ConnectedUser.Parameters.HasParameter("mail_prospects_mail_finder", lClub.Id, true))
                {
                    mGlobalTimerLeads.Start();
                    break;
                }
            }
        }

        /// <summary>
        /// Stops only the mail timer; the leads timer is left as it is.
        /// </summary>
        public void StopInterface()
        {
            mGlobalTimerMail.Stop();
            if (ReferenceEquals(sCurrent, this))
                sCurrent = null;
        }

        // Sends outgoing WhatsApp messages queued in the outbox.
        private async Task ProcessMessagesWhatsApp()
        {
            try
            {
                bool lSentItems = false;
                // One sent-items adapter is shared by every row in this pass and disposed at the
                // end.
                using (var adapterSentItems = ConnectedUser.TableAdapters.SentItemsTableAdapter)
                {
                    foreach (DLPlanner.STOUTBOXRow lDR in mSTOUTBOX.Rows)
                    {
                        if (lDR.RowState == DataRowState.Deleted)
                            continue;

                        var lOutboxItem = new General.Mail.OutboxItem(ConnectedUser, lDR);
                        // Only rows whose address is a WhatsApp outbox address are handled here.
                        // E-mail, SMS and app rows are left to their own methods.
                        if (!WhatsAppFactory.IsOutboxAddress(lOutboxItem.RecipientAddress))
                            continue;

                        try
                        {
                            // Set before any check, so even a row that then fails triggers the
                            // OUTBOX signal to clients after the loop.
                            lSentItems = true;
                            var lPhoneNumber = WhatsAppFactory.CleanPhoneNumber(WhatsAppFactory.FromOutboxAddress(lOutboxItem.RecipientAddress));
                            // The number left after cleaning must have at least four characters;
                            // shorter numbers are failed without a send attempt.
                            if (lPhoneNumber.Length < 4)
                            {
                                ConnectedUser.OutboxFactory.SetFailed(lOutboxItem.Id, "NUMBER TOO SHORT", true);
                                AddServiceLog("WhatsApp to " + lOutboxItem.RecipientAddress + " marked as NUMBER TOO SHORT");
                                continue;
                            }

                            // The configuration is checked per row owner, so one pass can send for
                            // one club and fail the rows of another club that has no WhatsApp set
                            // up.
                            if (!ConnectedUser.WhatsAppFactory.IsConfigured(lOutboxItem.OwnerId))
                            {
                                // WhatsApp is not configured for this club
                                ConnectedUser.OutboxFactory.SetFailed(lOutboxItem.Id, "WhatsApp is not enabled for this club", true);
                                AddServiceLog($"WhatsApp to {lOutboxItem.RecipientAddress} marked as FAILED, not enabled for club {lOutboxItem.OwnerId}");
                                continue;
                            }

                            // Placeholder formatting, same as the SMS branch.
                            if (lOutboxItem.Body.Contains("["))
                            {
                                try
                                {
                                    // Placeholder filling runs in order: club info for a positive
                                    // owner, then one subject chosen as sale, else employee, else
                                    // member. A replacement error is logged and the message goes
                                    // out with whatever text it has by then.
                                    if (lOutboxItem.OwnerId > 0)
                                        lOutboxItem.Body = ConnectedUser.Clubs.FindByClubId(lOutboxItem.OwnerId).ReplaceWithClubInfo(lOutboxItem.Body);

                                    if (lOutboxItem.SaleId.HasValue && lOutboxItem.SaleId.Value > 0)
                                    {
                                        var lSale = new Sales.Sale(ConnectedUser, lOutboxItem.SaleId.Value);
                                        lOutboxItem.Body = lSale.ReplaceWithMemberInfo(lOutboxItem.Body);
                                    }
                                    else if (lOutboxItem.EmployeeId.HasValue && lOutboxItem.EmployeeId.Value > 0)
                                    {
                                        var lEmployee = ConnectedUser.Employees.FindById(lOutboxItem.EmployeeId.Value);
                                        if (lEmployee != null)
                                            lOutboxItem.Body = lEmployee.ReplaceWithEmployeeInfo(lOutboxItem.Body);
                                    }
                                    else
                                    {
                                        using (var lMember = new Member(ConnectedUser, lOutboxItem.MemberId))
                                            lOutboxItem.Body = lMember.ReplaceWithMemberInfo(lOutboxItem.Body, null);
                                    }
                                }
                                catch (Exception exm)
                                {
                                    InsertLoggingError("Error replacing info in WhatsApp: " + exm.Message, "ProcessMessagesWhatsApp");
                                }
                            }

                            var lSend = await ConnectedUser.WhatsAppFactory.SendText(lPhoneNumber, lOutboxItem.Body, lOutboxItem.OwnerId);
                            if (lSend == null || !lSend.Success)
                            {
                                // A null response reports "response empty". Otherwise a non-zero
                                // ErrorCode is joined to ErrorMessage with " - ", and a zero code
                                // leaves ErrorMessage alone.
                                string lError = lSend == null
                                    ? "response empty"
                                    : (lSend.ErrorCode != 0 ? lSend.ErrorCode + " - " + lSend.ErrorMessage : lSend.ErrorMessage);
                                AddServiceLogError("WhatsApp to " + lOutboxItem.RecipientAddress + ": " + lError);
                                // Any send failure is final: the row is failed and never retried,
                                // unlike e-mail.
                                ConnectedUser.OutboxFactory.SetFailed(lOutboxItem.Id, lError, true);
                                continue;
                            }

                            // Optional archive into STSENTITEMS — same pattern as ProcessMessagesSMS
                            if (lOutboxItem.StoreMessage)
                            {
                                adapterSentItems.Insert(lOutboxItem.RecipientAddress, lOutboxItem.Body, string.Empty,
                                    DateTime.Now, lOutboxItem.Id, string.Empty,
                                    lOutboxItem.MemberId, lOutboxItem.OwnerId, null,
                                    lOutboxItem.EmployeeId, lOutboxItem.SaleId, null, null, lOutboxItem.TemplateEmailId, null, null, lOutboxItem.OrderId, lOutboxItem.Sender,
                                    lOutboxItem.CalId, lOutboxItem.ReservationId);
                            }

                            // The outbox row is deleted only after the optional sent-items copy is
                            // stored.
                            ConnectedUser.OutboxFactory.DeleteItem(lOutboxItem.Id);
                            AddServiceLog("WhatsApp sent to " + lOutboxItem.RecipientAddress);
                        }
                        catch (Exception ex)
                        {
                            // An exception at any step after the row's address check fails the row
                            // with the exception text, and the loop goes on to the next row.
                            ConnectedUser.OutboxFactory.SetFailed(lOutboxItem.Id, ex.Message, true);
                            AddServiceLog("WhatsApp to " + lOutboxItem.RecipientAddress + " marked as FAILED: " + ex.Message);
                        }
                    }
                    if (lSentItems)
                        ConnectedUser.SignalClients("OUTBOX", 0);
                }
            }
            catch (Exception ex)
            {
                try { AddServiceLogError("ProcessMessagesWhatsApp: " + ex.Message); } catch { }
            }
        }
        
        /// <summary>
        /// The key test covers CurrentClub and then every active club. Any one key enables SMS for
        /// the whole pass, and the quiet window then decides. Per-row keys are still checked in
        /// ProcessMessagesSMS.
        /// </summary>
        private bool SmsSendingAllowedNow()
        {
            // Child clubs use the top parent's SMS_API_KEY; enable the sender when any
            // active club (or its owner) has a key.
            bool lHasKey = GetSmsApiKey(CurrentClub.Id).Length > 0;
            if (!lHasKey)
            {
                foreach (Club lClub in ConnectedUser.Clubs)
                {
                    if (lClub.Active && GetSmsApiKey(lClub.Id).Length > 0)
                    {
                        lHasKey = true;
                        break;
                    }
                }
            }
            if (!lHasKey)
                return false;

            return MessagingWindowOpen();
        }

        /// <summary>
        /// Resolves the owner whose key is used, since child clubs send with their top parent's
        /// key, and caches per resolved owner. For example, two child clubs of the same parent
        /// share one cache entry.
        /// </summary>
        private string GetSmsApiKey(int aOwnerId)
        {
            // Child clubs use their top parent's SMS_API_KEY. Resolve once and cache the key,
            // so a run of SMS rows for one club doesn't hit the database for every single message.
            int lOwnerId = SMSFactory.ResolveSendingOwner(ConnectedUser, aOwnerId);
            lock (mSmsApiKeys)
            {
                // The whole cache is dropped five minutes after it was last cleared, not per
                // entry. A key read one minute before expiry therefore lives only one more minute.
                if (DateTime.Now - mSmsApiKeysReadOn > MessagingInterface.SmsApiKeyLifetime)
                {
                    // Stale — a changed key must take effect without restarting the service.
                    mSmsApiKeys.Clear();
                    mSmsApiKeysReadOn = DateTime.Now;
                }
                // An empty key is stored as well, so clubs without SMS are not read from the
                // database again until the cache expires.
                if (!mSmsApiKeys.TryGetValue(lOwnerId, out string lKey))
                {
                    try
                    {
                        // Reads straight from the database; the catch falls back to the parameter
                        // lookup when that read throws.
                        lKey = ConnectedUser.Parameters.GetParameterValueFromDatabase("SMS_API_KEY", lOwnerId);
                    }
                    catch
                    {
                        // ConnectedUser not ready yet (early use during startup)
                        lKey = GetParameterValue("SMS_API_KEY", lOwnerId);
                    }
                    // Null becomes empty and whitespace is trimmed, so callers can test Length ==
                    // 0 for "no key".
                    lKey = (lKey ?? string.Empty).Trim();
                    mSmsApiKeys[lOwnerId] = lKey;
                }
                return lKey;
            }
        }

        /// <summary>
        /// True when any active club has WhatsApp configured and the shared quiet window is open.
        /// </summary>
        private bool WhatsAppSendingAllowedNow()
        {
            bool lHasConfig = false;
            foreach (Club lClub in ConnectedUser.Clubs)
            {
                if (lClub.Active && ConnectedUser.WhatsAppFactory.IsConfigured(lClub.Id))
                {
                    lHasConfig = true;
                    break;
                }
            }
            if (!lHasConfig)
                return false;

            return MessagingWindowOpen();
        }

        /// <summary>
        /// Both limits come from CurrentClub and apply to every club's SMS and WhatsApp rows.
        /// </summary>
        private bool MessagingWindowOpen()
        {
            // Quiet window shared by SMS and WhatsApp.
            string lAfter = GetParameterValue("sms_not_send_after_hour", CurrentClub.Id);
            string lBefore = GetParameterValue("sms_not_send_before_hour", CurrentClub.Id);
            // If either value is not an integer the window counts as closed, and the error is
            // logged once.
            if (!int.TryParse(lAfter, out int lNotAfter) || !int.TryParse(lBefore, out int lNotBefore))
            {
                // Log once, so a window that never opens isn't silent
                if (!mSmsWindowLogged)
                {
                    mSmsWindowLogged = true;
                    AddServiceLogError("SMS sending disabled: sms_not_send_after_hour <" + lAfter + "> / sms_not_send_before_hour <" + lBefore + "> are not numeric for club " + CurrentClub.Id);
                }
                return false;
            }
            // Reset here so that a later bad value is logged again.
            mSmsWindowLogged = false;

            int lNowHour = DateTime.Now.Hour;
            // Open for hours from before up to, but not including, after. With after 21 and before
            // 8, hours 8 to 20 are open and 21 and 7 are closed. When after is not greater than
            // before, for example after 8 and before 21, no hour can satisfy both tests and the
            // window never opens.
            return lNowHour < lNotAfter && lNowHour >= lNotBefore;
        }

        /// <summary>
        /// Claims rows for this pass and loads them into mSTOUTBOX; the returned count is the
        /// number of rows loaded. The caller treats exactly 100 as a sign that more rows are
        /// waiting.
        /// </summary>
        private int LoadMessages()
        {
            // Runs before any claim so automation can hold back rows first.
            AutomationGuard.HoldOutboxBeforeMailerClaim(this.ConnectedUser);

            var lNow = DateTime.Now;
            // Inside the SMS window the claim call gets empty filters. Outside it, only e-mail and
            // app rows are claimed, plus WhatsApp rows when WhatsApp is allowed.
            if (SmsSendingAllowedNow())
            {
                using (var lTableAdapter = ConnectedUser.TableAdapters.OutBoxTableAdapter)
                    lTableAdapter.UpdateTop100Sending(lNow, "", "");
            }
            else
            {
                // Outside the SMS window: only claim e-mail and app messages.
                using (var lTableAdapter = ConnectedUser.TableAdapters.OutBoxTableAdapter)
                {
                    // The two string arguments select which addresses are claimed in this call.
                    lTableAdapter.UpdateTop100Sending(lNow, "@", "MYCLUBAPP");
                    // WhatsApp messages when WhatsApp may be sent now
                    if (WhatsAppSendingAllowedNow())
                        lTableAdapter.UpdateTop100Sending(lNow, "whatsapp:", "whatsapp:");
                }
            }

            // The same lNow goes to every claim and to the fill, so the fill reads the rows of
            // this pass.
            STOUTBOXTableAdapter lTA = ConnectedUser.TableAdapters.OutBoxTableAdapter;
            try
            {
                lTA.FillBySending(mSTOUTBOX, lNow);
                // The adapter is disposed in the finally block even when the fill throws; the
                // exception still reaches mGlobalTimer_Elapsed.
                return mSTOUTBOX.Count;
            }
            finally
            {
                lTA?.Dispose();
            }
        }

        /// <summary>
        /// The timer is stopped for the whole import and restarted at the end. If an exception is
        /// thrown, it is logged and the timer is restarted as well.
        /// </summary>
        private void mGlobalTimerLeads_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Stopped first so that a long import never overlaps the next tick. Both the
                // normal path and the catch start the timer again.
                mGlobalTimerLeads.Stop();
                var lClubs = new List<string>();

                foreach (Club lClub in ConnectedUser.Clubs)
                {
                    if (lClub.Active)
                    {
                        string lAddress = GetParameterValue("mail_prospects_to_address", lClub.Id);
                        // An address already handled is skipped unless the club has the
                        // mail_finder parameter. A club with an empty address is recorded but
                        // never imported.
                        if ((!lClubs.Contains(lAddress)) || ConnectedUser.Parameters.HasParameter("mail_prospects_mail_finder", lClub.Id, true))
                        {
                            lClubs.Add(lAddress);
                            if (lAddress.Length > 0)
                            {
                                // ImportEmailAndProcess is async void, so this call returns at its
                                // first await and the import goes on in the background. The sleeps
                                // below only space out when each club's import starts.
                                ImportEmailAndProcess(lClub, lAddress);
                                Thread.Sleep(10000);
                                if (Debugger.IsAttached)
                                    Thread.Sleep(100000);
                            }
                        }
                    }
                }

                mGlobalTimerLeads.Start();
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                InsertLoggingError(ex);
                mGlobalTimerLeads.Start();
            }
        }


        /// <summary>
        /// Timer handler for the outbox pass. It stops the timer, takes the lock, claims rows, runs
        /// each channel in a fixed order and always releases the lock. Then it sets the next
        /// interval and restarts the timer.
        /// </summary>
        private async void mGlobalTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Never run a second pass over the outbox while one is in flight — otherwise both
            // claim the same 100 rows and every message goes out twice.
            if (mRunning)
                return;

            bool lLoadMore = false;
            // Stopping before the await means no new tick can arrive while this pass waits for the
            // lock or sends.
            mGlobalTimerMail.Stop();
            // Also waits out a CheckAndProcessPushNotifications call that holds the lock.
            await mOutboxLock.WaitAsync();
            
            try
            {
                mRunning = true;

                // A full claim of 100 rows suggests more are waiting, so the next tick is brought
                // forward below.
                if (LoadMessages() == 100)
                    lLoadMore = true;

                // E-mail goes first, then SMS and WhatsApp (each only when its check allows it
                // right now), and push notifications last. Each method skips rows that are not its
                // channel.
                await ProcessMessagesEMail();
                if (SmsSendingAllowedNow())
                    await ProcessMessagesSMS();
                if (WhatsAppSendingAllowedNow())
                    await ProcessMessagesWhatsApp();
                ProcessMessagesPushNotification();
            }
            catch
            {
                
            }
            finally
            {
                // Reset before the lock is released, so a tick that follows cannot be refused by a
                // stale flag.
                mRunning = false;
                mOutboxLock.Release();
            }
            
            
            // Undoes the half-second intervals set by Start, Kick or CheckAndProcess. For example,
            // 500 becomes 60000 again.
            if (mGlobalTimerMail.Interval < mTimerSeconds)
                mGlobalTimerMail.Interval = mTimerSeconds;

            // After a full batch of 100 the next pass comes in 10 seconds instead of the full
            // interval; the following pass resets it again.
            if (lLoadMore && mGlobalTimerMail.Interval == mTimerSeconds)
                mGlobalTimerMail.Interval = 10000;
                
            mGlobalTimerMail.Start();
        }

        public void CheckAndProcess()
        {
            // Setting Interval on an enabled timer restarts its countdown, so this triggers a pass
            // in about half a second whether or not the timer was running.
            mGlobalTimerMail.Interval = 500;
            if (!mGlobalTimerMail.Enabled)
            {
                mGlobalTimerMail.Start();
            }
        }

        public void CheckAndProcessPushNotifications()
        {
            // Waits synchronously for the same lock as the timer pass, so it blocks the caller
            // while a pass is in flight.
            mOutboxLock.Wait();
            try
            {
                using (SqlConnection conn = ConnectedUser.GetConnection())
                {
                    // Loads only app rows into the shared table, and then runs only the push step
                    // on them.
                    DLOutbox.FillByTop100ClubServer(conn, mSTOUTBOX, "MYCLUBAPP", "MYCLUBAPP", DateTime.Now);
                }
                ProcessMessagesPushNotification();
            }
            finally
            {
                mOutboxLock.Release();
            }
        }

        /// <summary>
        /// E-mail rows are those with an '@' in the address. Each is sent through Graph when its club
        /// uses Graph mail, else through MailClient. A sent row is copied to sent items when asked and
        /// deleted; a permanent failure marks it failed; any other failure keeps it for a retry later.
        /// </summary>
        private async Task ProcessMessagesEMail()
        {
            // Both conditions leave every e-mail row of the pass untouched: no send, no failure
            // mark and no reschedule.
            if (mSTOPEMAIL || !HasMailClient)
                return;
            try
            {
                bool lSentItems = false;
                using (STSENTITEMSTableAdapter lAdapterSentItems = ConnectedUser.TableAdapters.SentItemsTableAdapter)
                {
                    foreach (DLPlanner.STOUTBOXRow lDR in mSTOUTBOX.Rows)
                    {
                        // E-mail rows are picked by an '@' in the address; rows with a null
                        // address are skipped.
                        if (lDR.RowState == DataRowState.Deleted || lDR.Isrecipient_addressNull() || !lDR.recipient_address.Contains("@"))
                            continue;

                        OutboxItem lOutboxEmail = new OutboxItem(ConnectedUser, lDR);
                        // Set for every e-mail row tried, sent or not, so clients are signalled
                        // after any e-mail activity.
                        lSentItems = true;
                        string lError;
                        try
                        {
                            // The row's owner club is used, falling back to CurrentClub when the
                            // owner is not among the user's clubs. The club supplies both the
                            // fallback from address and the display name.
                            Club lClub = ConnectedUser.Clubs.FindByClubId(lOutboxEmail.OwnerId) ?? CurrentClub;
                            // A from address without '@' falls back to the club's own address.
                            string lFrom = lOutboxEmail.FromAddress.Contains("@") ? lOutboxEmail.FromAddress : lClub.Email;
                            string lSubject = lOutboxEmail.Subject ?? string.Empty;
                            string lBody = lOutboxEmail.Body ?? string.Empty;

                            // Member placeholders "@[" are only filled in for mails not tied to an employee.
                            if (!lOutboxEmail.EmployeeId.HasValue && (lSubject.Contains("@[") || lBody.Contains("@[")))
                            {
                                // The "@[" placeholders are filled only for mails without an
                                // EmployeeId, using the row's MemberId for both subject and body.
                                using (var lMember = new Member(ConnectedUser, lOutboxEmail.MemberId))
                                {
                                    lSubject = lMember.ReplaceWithMemberInfo(lSubject);
                                    lBody = lMember.ReplaceWithMemberInfo(lBody);
                                }
                            }
                            // HTML is assumed when the whole body starts with '<' and ends with
                            // '>'. For example, "<p>Hi</p>" is HTML, while "Hi <b>you</b>" is sent
                            // as plain text.
                            bool lHtml = lBody.StartsWith("<") && lBody.EndsWith(">");

                            // The choice is made per row owner, so one pass can send some rows
                            // through Graph and others through SMTP.
                            if (UsesGraphMail(lOutboxEmail.OwnerId))
                                lError = await SendMailGraph(lOutboxEmail, lFrom, lSubject, lBody, lHtml);
                            else
                                lError = SendMailSmtp(lOutboxEmail, lFrom, lClub.EmailDisplayName, lSubject, lBody, lHtml);

                            // An empty error text means sent. The optional sent-items copy stores
                            // the subject and body after placeholder filling.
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

                        // Reached on a non-empty error text or an exception. Both are logged with
                        // the recipient and then sorted into a permanent or a temporary failure.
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
                            // Clearing Sending releases the claim, and SendOn pushes the next try
                            // out by RetryDelayMinutes. For example, a mail created three hours
                            // ago waits five minutes.
                            lOutboxEmail.SendOn = DateTime.Now.AddMinutes(RetryDelayMinutes(lOutboxEmail.CreatedOn));
                            lOutboxEmail.Sending = null;
                            lOutboxEmail.Update();
                        }
                    }

                    // One OUTBOX signal per pass, not per row.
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
            // Sends from the Graph mailbox of aFrom with semicolon-separated CC and BCC lists; no
            // reply-to or extra recipients are passed.
            bool lSent = await GraphMailer.TrySendMail(ConnectedUser, aFrom, aOutboxEmail.RecipientAddress, aSubject, aBody, aHtml,
                null, ToGraphRecipients(aOutboxEmail.CCRecipientAddress), null, null, aOutboxEmail.Attachment, aOutboxEmail.AttachmentName, null, null,
                ToGraphRecipients(aOutboxEmail.BCCRecipientAddress));
            // A Graph failure comes back as a fixed text. Unless the from address happens to
            // contain one of the permanent markers, IsPermanentMailFailure does not match it, so
            // the row is retried.
            return lSent ? string.Empty : "Graph SendMail via mailbox [" + aFrom + "] failed";
        }

        private static List<Microsoft.Graph.Models.Recipient> ToGraphRecipients(string aAddresses)
        {
            // Splits on ';', trims and drops empty parts. For example, "a@x; ;b@y" gives two
            // recipients, and null gives an empty list.
            return (aAddresses ?? string.Empty).Split(';').Select(x => x.Trim()).Where(x => x.Length > 0)
                .Select(x => new Microsoft.Graph.Models.Recipient { EmailAddress = new Microsoft.Graph.Models.EmailAddress { Address = x } }).ToList();
        }

        // Sends through MailClient; with mail_sender set the envelope uses that account and replies go to the from address.
        private string SendMailSmtp(OutboxItem aOutboxEmail, string aFrom, string aDisplayName, string aSubject, string aBody, bool aHtml)
        {
            // This text is not a permanent failure, so rows are rescheduled while no SMTP client
            // exists.
            if (MailClient == null)
                return "No SMTP client";
            using (var lMail = new MailMessage())
            {
                // A malformed from address throws FormatException here. The framework's "specified
                // string" message is one of the permanent markers, so the row is then failed, not
                // retried.
                lMail.From = new MailAddress(aFrom, aDisplayName ?? string.Empty);
                string lSender = GetParameterValue("mail_sender", aOutboxEmail.OwnerId);
                if (lSender.Length > 0)
                {
                    // With mail_sender set, the Sender header uses that account under the club's
                    // display name, and Reply-To points back to the from address.
                    lMail.Sender = new MailAddress(lSender, lMail.From.DisplayName);
                    lMail.ReplyToList.Add(new MailAddress(lMail.From.Address, lMail.From.DisplayName));
                }
                // Each list is split on ';' and blank parts are dropped, so "a@x;;b@y" adds two To
                // addresses. An invalid address throws, and the caller reports that as the error.
                foreach (string lAddress in aOutboxEmail.RecipientAddress.Split(';').Where(x => x.Trim().Length > 0))
                    lMail.To.Add(lAddress.Trim());
                foreach (string lAddress in (aOutboxEmail.CCRecipientAddress ?? string.Empty).Split(';').Where(x => x.Trim().Length > 0))
                    lMail.CC.Add(lAddress.Trim());
                foreach (string lAddress in (aOutboxEmail.BCCRecipientAddress ?? string.Empty).Split(';').Where(x => x.Trim().Length > 0))
                    lMail.Bcc.Add(lAddress.Trim());
                lMail.Subject = aSubject;
                lMail.Body = aBody;
                lMail.IsBodyHtml = aHtml;

                // The row's own attachment and the FileId file set can both be attached to the
                // same mail.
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

                // Sends synchronously. Any SmtpException reaches ProcessMessagesEMail's catch,
                // which classifies its message text.
                MailClient.Send(lMail);
                return string.Empty;
            }
        }

        // SMTP errors that can never succeed.
        private static bool IsPermanentMailFailure(string aMessage)
        {
            // Upper-cases the text and looks for plain substrings. For example, "5.1.1 User
            // unknown" is permanent, and "4.2.2 Mailbox full" is retried. "5.1" matches any 5.1.x
            // status, and the other phrases include the framework's bad-address message in several
            // languages.
            string lMessage = (aMessage ?? string.Empty).ToUpperInvariant();
            return lMessage.Contains("4.3.1") || lMessage.Contains("5.1") || lMessage.Contains("5.2.3") ||
                   lMessage.Contains("5.3.4") || lMessage.Contains("INVALID") ||
                   lMessage.Contains("OPGEGEVEN TEKENREEKS") || lMessage.Contains("SPECIFIED STRING") ||
                   lMessage.Contains("ONGELDIG TEKEN") || lMessage.Contains("ASCII") ||
                   lMessage.Contains("CHAÎNE SPÉCIFIÉE") || lMessage.Contains("TOKEN") ||
                   lMessage.Contains("SIZE EXCEEDS") || lMessage.Contains("DOMAIN NOT FOUND");
        }

        // Retry delay in minutes, growing with the age of the message.
        private static double RetryDelayMinutes(DateTime aCreatedOn)
        {
            // Maps the message's age to a delay: under 1 hour gives 1 minute, under 6 hours gives
            // 5, under 24 hours gives 15, and older gives 60. For example, a mail created 30
            // minutes ago retries after a minute, one two days old after an hour.
            double lHours = DateTime.Now.Subtract(aCreatedOn).TotalHours;
            if (lHours < 1)
                return 1;
            if (lHours < 6)
                return 5;
            if (lHours < 24)
                return 15;
            return 60;
        }


        /// <summary>
        /// Builds a one-page A4 PDF in memory with a title and timestamp, the member name, an
        /// optional owner image and a QR code of lQRCode. It returns the bytes, or null when
        /// anything fails.
        /// </summary>
        public byte[] GenerateMemberPdf(dynamic lRow, dynamic lMember, string lQRCode, string lDescription)
        {
            byte[] lPdfBytes = null;

            using (MemoryStream lMemoryStream = new MemoryStream())
            {
                iTextSharp.text.Document lDocument = new iTextSharp.text.Document(PageSize.A4, 40f // page margin left
                    , 40f // page margin right
                    , 40f // page margin top
                    , 30f // page margin bottom
                );

                try
                {
                  
                    var lFontBold = FontFactory.GetFont("Helvetica-Bold", 10f);  // key column font
                    var lFontTitle = FontFactory.GetFont("Helvetica-Bold", 28f);  // title font

                    PdfWriter.GetInstance(lDocument, lMemoryStream);
                    lDocument.Open();

                    // Two columns at full width in a 4:1 ratio, so the text block gets 80% and the
                    // image 20%.
                    var lMemGrid = new PdfPTable(2) { WidthPercentage = 100 };
                    lMemGrid.SetWidths(new float[] { 4f, 1f });

                    var lHColumn1 = new PdfPCell
                    {
                        Padding = 0,
                        HorizontalAlignment = Element.ALIGN_LEFT
                    };
                    lHColumn1.AddElement(new Paragraph(lDescription, lFontTitle));
                    lHColumn1.BorderWidth = 0;

                    lHColumn1.AddElement(new Paragraph(lMember.FullName + Environment.NewLine + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), lFontBold));
                    lHColumn1.BorderWidth = 0;
                                                       
                    lMemGrid.AddCell(lHColumn1);
                    // Without an image a blank borderless cell is added instead, because a
                    // PdfPTable writes only complete rows and the header row needs two cells.
                    if(lMember.Owner.HasImage)
                    {
                        var lMemberImage = iTextSharp.text.Image.GetInstance(lMember.Owner.ImageRaw);
                        lMemberImage.ScaleToFit(70f, 60f);
                        lMemberImage.Alignment = 2;
                        var lHCell = new PdfPCell() { Padding = 5, HorizontalAlignment = Element.ALIGN_RIGHT};
                        lHCell.AddElement(lMemberImage);
                        lHCell.BorderWidth = 0;
                        lMemGrid.AddCell(lHCell);
                    }
                    else
                    {
                        lMemGrid.AddCell(new PdfPCell() { BorderWidth = 0 });
                    }
                    lMemGrid.SpacingAfter = 10f;
                    lDocument.Add(lMemGrid);

                    var line = new LineSeparator(1f, 100, BaseColor.Black, Element.ALIGN_LEFT, 1);
                    lDocument.Add(line);

                    var lGrid = new PdfPTable(1);
                    var lColumn1 = new PdfPCell() { Padding = 5, BorderWidth = 0, HorizontalAlignment = Element.ALIGN_LEFT };

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The QR bitmap is saved as PNG into a memory stream and rewound so
                        // iTextSharp can read it from the start; it is scaled to fit 125 by 125
                        // points.
                        using (System.Drawing.Image lQrImage = ClubUtilities.GetQrImage(lQRCode))
                        {
                            lQrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            ms.Position = 0;
                            iTextSharp.text.Image lJpg = iTextSharp.text.Image.GetInstance(ms);
                            lJpg.ScaleToFit(125, 125);
                            lJpg.SpacingAfter = 60;
                            lJpg.SpacingBefore = 5;
                            lColumn1.AddElement(lJpg);
                        }
                    }

                    lColumn1.BorderWidth = 0;
                    lColumn1.HorizontalAlignment = Element.ALIGN_LEFT;
                    lGrid.AddCell(lColumn1);
                    lDocument.Add(lGrid);
                    
                    // Close must come before ToArray, so the writer has flushed the finished PDF
                    // into the stream.
                    lDocument.Close();

                    lPdfBytes = lMemoryStream.ToArray();
                }
                catch (Exception ex)
                {
                    // The error is logged and lPdfBytes stays null, which the method returns.
                    AddServiceLogError("GenerateMemberPdf: " + ex.Message);
                }
            }
            return lPdfBytes;

        }

        /// <summary>
        /// Splits on ';'. The first part is the report id when it is numeric; otherwise ReportId
        /// keeps its default.
        /// </summary>
        public ReportParameters ParseReportString(string input)
        {
            string[] parts = input.Split(';');
            var reportParameters = new ReportParameters
            {
                Parameters = new List<ReportParameter>()
            };
            if (parts.Length > 0 && int.TryParse(parts[0], out int reportId))
            {
                reportParameters.ReportId = reportId;
            }
            // Fields after the id take these names in order; any further field is named FieldN by
            // its position.
            var names = new[] { "DateFrom", "DateTo", "owner" };
            // Format: id;[xls;]<field 1..n> — an "xls" marker after the id shifts the fields by one.
            int range = parts.Length > 1 && string.Equals(parts[1].Trim(), "xls", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
            // For example, "7;a;b;c;d" has range 1 and gives DateFrom=a, DateTo=b, owner=c,
            // Field4=d. "7;xls;a" has range 2 and gives only DateFrom=a.
            for (int i = range; i < parts.Length; i++)
            {
                var name = (i - range) < names.Length ? names[i - range] : $"Field{i - range + 1}";
                string text = parts[i];
                // Any field that parses as a date is rewritten as dd/MM/yyyy; everything else is
                // passed through as it is.
                if(DateTime.TryParse(text, out DateTime date))
                    reportParameters.Parameters.Add(new ReportParameter(name, date.ToString("dd/MM/yyyy")));
                else
                    reportParameters.Parameters.Add(new ReportParameter(name, text));
            }
            return reportParameters;
        }

        private async Task ProcessMessagesSMS()
        {
            try
            {
                bool lSentItems = false;
                using (STSENTITEMSTableAdapter lAdapterSentItems = ConnectedUser.TableAdapters.SentItemsTableAdapter)
                {
                    foreach (DLPlanner.STOUTBOXRow lDR in mSTOUTBOX.Rows)
                    {
                        if (lDR.RowState == DataRowState.Deleted) continue;
                        
                        General.Mail.OutboxItem lOutboxEmail = new General.Mail.OutboxItem(ConnectedUser, lDR);
                        // Everything that is not e-mail, app or WhatsApp is treated as SMS.
                        if (!lOutboxEmail.RecipientAddress.Contains("@") && (lOutboxEmail.RecipientAddress.ToUpper() != "MYCLUBAPP") && !WhatsAppFactory.IsOutboxAddress(lOutboxEmail.RecipientAddress)) // SMS OR *MMS*)
                        {
                            try
                            {
                                // Set before the checks, so even a failed SMS row triggers the
                                // OUTBOX signal.
                                lSentItems = true;
                                char[] lCharacters = lOutboxEmail.RecipientAddress.ToCharArray();
                                string lValidChars = "+0123456789";
                                string lText = string.Empty;
                                string lType = "MEMBER";

                                // Keeps only '+' and digits, so "+1 (555) 010" becomes "+1555010";
                                // this cleaned text is the number sent.
                                foreach (char lChar in lCharacters)
                                {
                                    if (lValidChars.IndexOf(lChar) != -1)
                                        lText = lText + lChar.ToString();
                                }

                                // Child clubs (SMS_API_KEY empty) fall back to the top parent's key.
                                string lApiKey = GetSmsApiKey(lOutboxEmail.OwnerId);

                                // A report filed later must not reopen a message we already attempted.
                                if (lOutboxEmail.ClientPc == "genapi" && !lOutboxEmail.RecipientAddress.Contains("@"))
                                {
                                    // A row filed by genapi is failed without another send
                                    // attempt. The checks run in order: genapi, empty body,
                                    // missing key, then a number shorter than four characters.
                                    ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, "Undelivered according to the SMS provider - not resent", true);
                                    AddServiceLog("SMS to " + lOutboxEmail.RecipientAddress + " not resent: undelivered report filed by genapi");
                                    continue;
                                }

                                if (string.IsNullOrWhiteSpace(lOutboxEmail.Body))
                                {
                                    ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, "EMPTY MESSAGE", true);
                                    AddServiceLog("SMS to " + lOutboxEmail.RecipientAddress + " marked as EMPTY MESSAGE");
                                    continue;
                                }

                                // No API key for this club → mark failed, don't sent
                                if (lApiKey.Length == 0)
                                {
                                    // Each row's own resolved key counts here, even though
                                    // SmsSendingAllowedNow enabled the pass because of some other
                                    // club's key.
                                    ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, "SMS is not enabled for this club (no SMS_API_KEY)", true);
                                    AddServiceLog("SMS to " + lOutboxEmail.RecipientAddress + " marked as FAILED, no SMS_API_KEY for club " + lOutboxEmail.OwnerId);
                                    continue;
                                }
                                if (lText.Length < 4)
                                {
                                    ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, "NUMBER TOO SHORT", true);
                                    AddServiceLog("SMS to " + lOutboxEmail.RecipientAddress + " marked as NUMBER TOO SHORT");
                                    continue;
                                }


                                // Filled only when the body contains '['. Club info is used for a
                                // positive owner, then one subject chosen as sale, else employee,
                                // else member; an error is logged and the text is sent as it
                                // stands.
                                if (lOutboxEmail.Body.Contains("["))
                                {
                                    try
                                    {

                                        if (lOutboxEmail.OwnerId > 0)
                                            lOutboxEmail.Body = this.ConnectedUser.Clubs.FindByClubId(lOutboxEmail.OwnerId).ReplaceWithClubInfo(lOutboxEmail.Body);


                                        if (lOutboxEmail.SaleId.HasValue && lOutboxEmail.SaleId.Value > 0)
                                        {
                                            var lSale = new Sales.Sale(ConnectedUser, lOutboxEmail.SaleId.Value);
                                            lOutboxEmail.Body = lSale.ReplaceWithMemberInfo(lOutboxEmail.Body);
                                        }
                                        else if (lOutboxEmail.EmployeeId.HasValue && lOutboxEmail.EmployeeId.Value > 0)
                                        {
                                            var lEmployee = ConnectedUser.Employees.FindById(lOutboxEmail.EmployeeId.Value);
                                            if (lEmployee != null)
                                                lOutboxEmail.Body = lEmployee.ReplaceWithEmployeeInfo(lOutboxEmail.Body);
                                        }
                                        else
                                        {
                                            using (var lMember = new Member(ConnectedUser, lOutboxEmail.MemberId))
                                                lOutboxEmail.Body = lMember.ReplaceWithMemberInfo(lOutboxEmail.Body);
                                        }
                                    }
                                    catch (Exception exx)
                                    {
                                        InsertLoggingError("Error replacing info in SMS: " + exx.Message, "ProcessMessagesSMS");
                                    }
                                }

                                // Shorten the links in the message before sending.
                                int lTargetId = lOutboxEmail.SaleId.HasValue && lOutboxEmail.SaleId.Value > 0
                                    ? lOutboxEmail.SaleId.Value
                                    : (lOutboxEmail.EmployeeId.HasValue && lOutboxEmail.EmployeeId.Value > 0
                                        ? lOutboxEmail.EmployeeId.Value
                                        : lOutboxEmail.MemberId);
                                // The link subject and target follow the same priority. For
                                // example, SaleId 0 and EmployeeId 7 give target 7 with subject
                                // Employee, and no sale or employee falls back to the MemberId.
                                ShortLinkSubject lShortLinkSubject = lOutboxEmail.SaleId.HasValue && lOutboxEmail.SaleId.Value > 0
                                    ? ShortLinkSubject.Lead
                                    : lOutboxEmail.EmployeeId.HasValue && lOutboxEmail.EmployeeId.Value > 0
                                        ? ShortLinkSubject.Employee
                                        : ShortLinkSubject.Member;
                                lOutboxEmail.Body = new ShortLink(ConnectedUser).ShortenLinksInText(lOutboxEmail.Body, lShortLinkSubject, lTargetId,
                                    lOutboxEmail.OwnerId, ShortLinkChannel.Sms, "MessagingInterface", "");

                                // The description string ties the provider call back to the outbox
                                // row, its client_pc and its template.
                                var lSmsResend = await SMSFactory.SendForClub(ConnectedUser, lOutboxEmail.OwnerId, lText, lOutboxEmail.Body, lOutboxEmail.MemberId,
                                    "outbox message " + lOutboxEmail.Id + ", client_pc '" + lOutboxEmail.ClientPc + "', template " + (lOutboxEmail.TemplateEmailId?.ToString() ?? "none"),
                                    lApiKey);
                                bool lSent = lSmsResend.Sent;
                                bool lIsInvalidNumber = lSmsResend.InvalidNumber;
                                string lErrorMessage = lSmsResend.Error;

                                if (!lSent)
                                {
                                    AddServiceLogError(lOutboxEmail.RecipientAddress + ": " + lErrorMessage);

                                    // When the provider reports an invalid number, the member's
                                    // mobile number is cleared, so it is not used again.
                                    if (lIsInvalidNumber)
                                    {
                                        using (Member lMember = new Member(ConnectedUser, lOutboxEmail.MemberId))
                                            lMember.UpdateMobile("", "API.SMS");
                                    }

                                    // Every failed send is final and is not retried, unlike
                                    // e-mail.
                                    ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, lErrorMessage, true);
                                    continue;
                                }

                                // The sent-items copy stores the body after placeholder filling
                                // and link shortening.
                                if (lOutboxEmail.StoreMessage)
                                {
                                    lAdapterSentItems.Insert(lOutboxEmail.RecipientAddress, lOutboxEmail.Body, string.Empty,
                                        DateTime.Now, lOutboxEmail.Id, string.Empty,
                                        lOutboxEmail.MemberId, lOutboxEmail.OwnerId, null,
                                        lOutboxEmail.EmployeeId, lOutboxEmail.SaleId, null, null, lOutboxEmail.TemplateEmailId, null, null, lOutboxEmail.OrderId, lOutboxEmail.Sender,
                                        lOutboxEmail.CalId, lOutboxEmail.ReservationId);
                                }
                                
                                ConnectedUser.OutboxFactory.DeleteItem(lOutboxEmail.Id);
                                                                
                                AddServiceLog("SMS " + lType + " sent to " + lOutboxEmail.RecipientAddress);
                            }
                            catch (Exception ex)
                            {
                                // An exception anywhere in the row fails it with the exception
                                // text; the loop carries on.
                                ConnectedUser.OutboxFactory.SetFailed(lOutboxEmail.Id, ex.Message, true);
                                AddServiceLog("SMS to " + lOutboxEmail.RecipientAddress + " marked as FAILED");
                            }
                        }
                    }

                    if (lSentItems)
                        ConnectedUser.SignalClients("OUTBOX", 0);
                }

            }
            catch (BLException ex)
            {
                AddServiceLogError($"ProcessMessagesSMS: {ex.ErrorCode}");
            }
            catch (Exception ex)
            {
                AddServiceLogError("ProcessMessagesSMS: " + ex.Message);
            }
        }
              
        /// <summary>
        /// Handles rows addressed to MYCLUBAPP, compared case-insensitively. A sent row is deleted,
        /// and a failed or throwing row is failed at once with no retry.
        /// </summary>
        private void ProcessMessagesPushNotification()
        {
            try
            {
                string lError = string.Empty;
                bool lSent = false;
                string lRecepient = "";

                foreach (DLPlanner.STOUTBOXRow lDR in mSTOUTBOX.Rows)
                {
                    lSent = false;
                    if (lDR.RowState != DataRowState.Deleted)
                    {
                        try
                        {
                            if (lDR.recipient_address.ToUpper() == "MYCLUBAPP")
                            {
                                // A null or empty subject becomes "".
                                string lSubject = (!lDR.IssubjectNull() && lDR.subject.Length > 0) ? lDR.subject : "";
                                int? lCalId = !lDR.Iscal_idNull() ? (int?)lDR.cal_id : null;
                                // save_copy is passed on as 1 or 0.
                                int lSaveCopy = lDR.save_copy == true ? 1 : 0;
                                // An email_id of 0 is passed as null, the same as a missing one.
                                int? lEmailId = (!lDR.Isemail_idNull() && lDR.email_id != 0) ? (int?)lDR.email_id : null;

                                // A null or zero emp_id sends to the member; any other value sends
                                // to that employee.
                                if (lDR.Isemp_idNull() || lDR.emp_id == 0)
                                {
                                    lRecepient = $"Member Id {lDR.member_id}";
                                    using (Member lMember = new Member(ConnectedUser, lDR.member_id))
                                        lSent = lMember.SendPushMessage(lDR.message, lSubject, -1, Notifications.NotificationType.TextNotification, lCalId, "", lSaveCopy, lEmailId);
                                }
                                else
                                {
                                    lRecepient = $"Employee Id {lDR.emp_id}";
                                    using (Employee lEmployee = new Employee(ConnectedUser, lDR.emp_id))
                                        lSent = lEmployee.SendPushMessage(lDR.message, lSubject, -1, Notifications.NotificationType.TextNotification, lCalId, "", lSaveCopy, lEmailId);
                                }

                                if (lSent)
                                {
                                    ConnectedUser.OutboxFactory.DeleteItem(lDR.message_id);
                                    AddServiceLog("Push notification sent to " + lRecepient);
                                }
                                else
                                {
                                    lError = "Push message via Core API failed for " + lRecepient;
                                    AddServiceLogError(lDR.recipient_address + ": " + lError);
                                    ConnectedUser.OutboxFactory.SetFailed(lDR.message_id, lError, true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Also catches a null recipient_address in a non-app row, because the
                            // ToUpper call on it throws. Such a row is failed here.
                            ConnectedUser.OutboxFactory.SetFailed(lDR.message_id, ex.Message, true);
                            AddServiceLogError(lDR.recipient_address + ": " + ex.Message);
                        }
                    }
                }
            }
            catch (BLException ex)
            {
                AddServiceLogError($"ProcessMessagesPushNotification: {ex.ErrorCode}");
            }
            catch (Exception ex)
            {
                AddServiceLogError("ProcessMessagesPushNotification: " + ex.Message);
            }
        }

        public string HTMLToText(string HTMLCode) => ClubUtilities.HTMLToText(HTMLCode);
        
        /// <summary>
        /// async void, so callers cannot await it or see its errors. The Inbox is processed first
        /// and then the Junk folder, and a Junk failure is logged without undoing the Inbox work.
        /// </summary>
        public async void ImportEmailAndProcess(Club aClub, string aAddress)
        {
            GraphServiceClient lGraphClient = this.ConnectedUser.GraphServiceClientTorveNo;
            try
            {
                // Every club reads the same shared prospects mailbox. Which messages belong to
                // aClub is decided in ProcessFolderLeads by aAddress and the mail finder.
                MailFolder lInbox = await lGraphClient.Users["prospects@fitsuite.example"].MailFolders["Inbox"].GetAsync();
                await ProcessFolderLeads(aClub, aAddress, lInbox);
                
                try
                {
                    MailFolder lJunk = await lGraphClient.Users["prospects@fitsuite.example"].MailFolders["JunkEmail"].GetAsync();
                    await ProcessFolderLeads(aClub, aAddress, lJunk);
                }
                catch (Exception exx)
                {
                    AddServiceLogError("ImportEmailAndProcess Junk:  " + exx.Message);
                }
            }
            
            catch (BLException ex)
            {
                AddServiceLogError($"ImportEmailAndProcess: {ex.ErrorCode}");
            }
            catch (Exception ex)
            {
                AddServiceLogError("ImportEmailAndProcess: " + ex.Message);
            }
        }
        private async Task ProcessFolderLeads(Club aClub, string aAddress, MailFolder inbox)
        { 
            GraphServiceClient lGraphClientCP = this.ConnectedUser.GraphServiceClientTorveNo;
            var lEmailMessages = new List<Message>();

            // Only the listed properties are requested, including internetMessageHeaders, which
            // the alias and reply checks need.
            var lMessages = await lGraphClientCP.Users["prospects@fitsuite.example"].MailFolders[inbox.Id].Messages.GetAsync(rc => rc.QueryParameters.Select = new[] { "id", "subject", "body", "from", "toRecipients", "ccRecipients", "bccRecipients", "internetMessageHeaders" });
            lEmailMessages.AddRange(lMessages.Value);

            
            // Follows OdataNextLink until it is null, so every page of the folder is collected
            // before any message is handled.
            while (lMessages.OdataNextLink != null)
            {
                lMessages = await lGraphClientCP.Users["prospects@fitsuite.example"].MailFolders[inbox.Id].Messages.WithUrl(lMessages.OdataNextLink).GetAsync();
                lEmailMessages.AddRange(lMessages.Value);
            }

            int? lSaleId = null;
            int? lMemberId = null;

            foreach (Message lMessage in lEmailMessages)
            {
                string lMessageParsed = string.Empty;
                string lMailFinder;
                bool lPost = false;

                // Read per message from owner 0: any value other than "0", the empty string
                // included, counts as male.
                bool lDefaultGenderMale = GetParameterValue("default_gender_male", 0) != "0";

                string[] lMailAddresses = aAddress.Split(';');
                for (int i = 0; i < lMailAddresses.Length; i++)
                {
                    string lFindString = lMailAddresses[i];
                    if (lFindString.Length == 0)
                        continue;
                    lPost = lMessage.From.EmailAddress.Address.ToLower().Contains(lFindString.ToLower());
                    if (!lPost)
                    {
                        lPost = lMessage.ToRecipients
                            .Where(x => x.EmailAddress.Address.ToLower().Contains(lFindString.ToLower()))
                            .Any();
                        if (!lPost)
                        {
                            lPost = lMessage.BccRecipients
                                .Where(x => x.EmailAddress.Address.ToLower().Contains(lFindString.ToLower()))
                                .Any();
                            if (!lPost)
                            {
                                lPost = lMessage.CcRecipients
                                    .Where(x => x.EmailAddress.Address.ToLower().Contains(lFindString.ToLower()))
                                    .Any();
                            }
                        }
                    }
                    if (lPost) break;
                }

                // Accept an alias found in the To/Cc headers, unless the message is a reply or forward.
                if (!lPost && MatchesAliasInHeaders(lMessage, aAddress) && !IsReplyOrForward(lMessage))
                    lPost = true;

                // When no address matches, the club's mail_finder text is looked for
                // case-insensitively in the subject and then in the body.
                lMailFinder = GetParameterValue("mail_prospects_mail_finder", aClub.Id);

                if (!lPost)
                {
                    if (!string.IsNullOrEmpty(lMailFinder) && lMailFinder.Length > 0)
                    {
                        lPost = lMessage.Subject.ToLower().Contains(lMailFinder.ToLower());
                        if (!lPost)
                            lPost = lMessage.Body.Content.ToLower().Contains(lMailFinder.ToLower());
                    }
                }

                if (lPost)
                {
                    // Plain-text bodies go through the first parser; anything else, HTML included,
                    // is converted to text and goes through the second one.
                    if (lMessage.Body != null 
                        && lMessage.Body.Content.Trim().Length > 0 
                        && lMessage.Body.ContentType == BodyType.Text)
                    {
                        lMessageParsed = lMessage.Body.Content;

                        // Every ';'-separated ignore phrase from owner 0 is removed wherever it
                        // appears, before any labels are rewritten.
                        string[] lIgnore = GetParameterValue("mail_prospects_mail_ignore", 0).Split(';');
                        for (int i = 0; i < lIgnore.Length; i++)
                        {
                            if (lIgnore[i].Length > 0)
                                lMessageParsed = lMessageParsed.Replace(lIgnore[i], "");
                        }

                        lMessageParsed = lMessageParsed.Replace("Form name:", "Form:");
                        // Replaces the literal four-character text backslash r backslash n with a
                        // real line break.
                        lMessageParsed = lMessageParsed.Replace("\\r\\n", Environment.NewLine).Replace("\\r\\n", Environment.NewLine).Replace("\\r\\n", Environment.NewLine);
                        // Known Dutch, English and French labels are each put on a new line before
                        // LeadMailParser reads the text.
                        lMessageParsed = lMessageParsed.Replace("Telefoonnummer:", Environment.NewLine + "Telefoonnummer:").Replace("E-mail:", Environment.NewLine + "E-mail:").Replace("Stad:", Environment.NewLine + "Stad:").Replace("Postcode:", Environment.NewLine + "Postcode:").Replace("Straat:", Environment.NewLine + "Straat:").Replace("Taal:", Environment.NewLine + "Taal:").Replace("Date of birth:", Environment.NewLine + "Date of birth:").Replace("Geboortedatum:", Environment.NewLine + "Geboortedatum:").Replace("Date de naissance:", Environment.NewLine + "Date de naissance:");


                    }
                    else
                    {
                        // Turns the HTML into text, turns literal backslash-n sequences into line
                        // breaks and folds doubled line breaks. Each Replace pass turns a run of
                        // four breaks into two, so three passes bring it down to one.
                        lMessageParsed = HTMLToText(lMessage.Body.Content).Trim().Replace("\\n", Environment.NewLine).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);

                       
                        string[] lIgnore = GetParameterValue("mail_prospects_mail_ignore", 0).Split(';');
                        for (int i = 0; i < lIgnore.Length; i++)
                        {
                            if (lIgnore[i].Length > 0)
                                lMessageParsed = lMessageParsed.Replace(lIgnore[i], "");
                        }

                        // Collapses "::" left over from conversion, so "Email::x" reads "Email:x".
                        lMessageParsed = lMessageParsed.Replace("::", ":");
                        lMessageParsed = lMessageParsed.Replace("Form name:", "Form:");
                        // Both e-mail spellings end up as "Email:" on their own line, and "Lead
                        // Name:" and "Phone:" end up as "Name:" and "Phone Number:".
                        lMessageParsed = lMessageParsed.Replace("Email:", Environment.NewLine + "Email:");
                        lMessageParsed = lMessageParsed.Replace("E-mail:", Environment.NewLine + "Email:");
                        lMessageParsed = lMessageParsed.Replace("E-mailadres:", Environment.NewLine + "Email:");
                        lMessageParsed = lMessageParsed.Replace("First Name:", Environment.NewLine + "First Name:");
                        lMessageParsed = lMessageParsed.Replace("Lead Name:", Environment.NewLine + "Name:");
                        lMessageParsed = lMessageParsed.Replace("Phone Number:", Environment.NewLine + "Phone Number:");
                        lMessageParsed = lMessageParsed.Replace("Phone:", Environment.NewLine + "Phone Number:");
                        // Leadpages puts the label on its own line. For example, "Full name"
                        // followed by a line break and "Jane Doe" becomes "First Name:Jane Doe",
                        // and "Phone number+3212" becomes "Phone Number:+3212".
                        lMessageParsed = LeadpagesFullName.Replace(lMessageParsed, "First Name:");
                        lMessageParsed = LeadpagesPhoneNumber.Replace(lMessageParsed, "Phone Number:");


                        lMessageParsed = lMessageParsed.Replace("Voornaam:", Environment.NewLine + "Voornaam:");
                        // The replacement is case-sensitive, so "Voornaam:" with its lower-case n
                        // is not split by this line.
                        lMessageParsed = lMessageParsed.Replace("Naam:", Environment.NewLine + "Naam:");
                        lMessageParsed = lMessageParsed.Replace("GSM:", Environment.NewLine + "GSM:");
                        lMessageParsed = lMessageParsed.Replace("Telefoonnummer:", Environment.NewLine + "Telefoonnummer:");
                        lMessageParsed = lMessageParsed.Replace("Straat:", Environment.NewLine + "Straat:");
                        lMessageParsed = lMessageParsed.Replace("Postcode:", Environment.NewLine + "Postcode:");
                        lMessageParsed = lMessageParsed.Replace("Stad:", Environment.NewLine + "Stad:");
                        // The language label is written in lower case as "taal:".
                        lMessageParsed = lMessageParsed.Replace("Taal:", Environment.NewLine + "taal:");
                        lMessageParsed = lMessageParsed.Replace("Dob:", Environment.NewLine + "Dob:");
                        lMessageParsed = lMessageParsed.Replace("Geboortedatum:", Environment.NewLine + "Geboortedatum:");
                        lMessageParsed = lMessageParsed.Replace("Date de naissance:", Environment.NewLine + "Date de naissance:");
                        lMessageParsed = lMessageParsed.Replace("Date of birth:", Environment.NewLine + "Date of birth:");

                    }

                    string lFrom = lMessage.From.EmailAddress.Address;

                    // The inbox record is stored before parsing, so the text survives even when
                    // creating the lead throws.
                    InboxItem lInboxRecord = this.ConnectedUser.InboxFactory.AddMessage(lMessage.Subject, lMessageParsed, lFrom, aClub.Id);

                    // Parses with the user's culture. When mail_prospects_subject_as_name is "1",
                    // the subject is passed in to be used as the name.
                    var lFields = LeadMailParser.Parse(lMessageParsed, this.ConnectedUser.CultureId, lMessage.Subject, GetParameterValue("mail_prospects_subject_as_name", 0) == "1");
                    string lLeadmail = lFields.Email;
                    string lName = lFields.Name;
                    string lFirstName = lFields.FirstName;
                    string lMobile = lFields.Mobile;
                    string lTelephone = lFields.Telephone;
                    string lCountry = lFields.Source;
                    string lSource = lFields.SubSource;
                    string lStreet = lFields.Street;
                    string lCity = lFields.City;
                    string lZip = lFields.Zip;
                    string lLanguage = lFields.Language;
                    string lRemarks = lFields.Remarks;
                    DateTime? lBirthDate = lFields.BirthDate;

                    try
                    {
                        // When no contact field and no remarks were found, the mail is only marked
                        // processed and no lead or member is made.
                        if(lRemarks.Length == 0 && lFirstName.Length == 0 && lName.Length == 0 && lLeadmail.Length == 0 && lMobile.Length == 0 && lTelephone.Length == 0)
                        {
                            AddServiceLog("New incoming e-mail from " + lFrom + " <" + lMessage.Subject + "> has no content. No lead created in club " + aClub.Description);

                            lInboxRecord.Processsed = true;
                            lInboxRecord.Update();
                        }
                        else if (CurrentClub.AllowSales)
                        {
                            // Whether a lead or a member is created depends on
                            // CurrentClub.AllowSales, while aClub becomes the owner.
                            string lDuplicate = GetParameterValue("mail_prospects_create_duplicate", 0);
                            lSaleId = null;
                            if (lDuplicate != "1")
                            {
                                // Duplicates are looked up only when duplicates are not allowed
                                // and there is a usable key: a mobile longer than 3 characters or
                                // an e-mail longer than 4.
                                if (lMobile.Length > 3 || lLeadmail.Length > 4)
                                    lSaleId = this.ConnectedUser.SaleSaleFactory.SelectIdByMobileAndEmail(lMobile, lLeadmail);
                            }

                            Sales.Sale lSale;
                            if (lSaleId != null)
                            {
                                // An existing lead keeps its other data; only Remarks and the
                                // owner are replaced with this mail's values.
                                lSale = new Sales.Sale(ConnectedUser, (int)lSaleId);
                                lSale.Remarks = lRemarks;
                                lSale.OwnerId = aClub.Id;
                                AddServiceLog($"New incoming e-mail from {lFrom}. Updated existing lead {lSale.FullName} with ID {lSale.Id} in club {aClub.Description}");
                            }
                            else
                            {
                                // The default gender is cast from the flag, so true gives
                                // GenderType 1 and false gives 0. The sender's display name is
                                // passed as well.
                                lSale = this.ConnectedUser.SaleSaleFactory.Add(lFirstName, lName, lStreet, lCity, lZip, lBirthDate,
                                    lTelephone, lMobile, lLeadmail, (GenderType)Convert.ToInt32(lDefaultGenderMale),
                                    aClub.Id, lMessage.From.EmailAddress.Name, lRemarks,
                                    "", null, false, lLanguage, "");

                                AddServiceLog($"New incoming e-mail from {lFrom}. Created lead {lSale.FullName} with ID {lSale.Id}");
                                lSale.SaleSource = Sales.SaleSourceType.MailIn;
                                lSale.Remarks = lRemarks;

                                lSale.Update();

                                // A parsed source is matched to a configured source. An unknown
                                // one of up to 50 characters is added under "Mail-in"; a longer
                                // one is stored as raw text.
                                if(lCountry.Length > 0)
                                {
                                    var lSourceItem = ConnectedUser.SaleConfigItems.FindSource(lCountry)
                                        ?? (lCountry.Length <= 50 ? ConnectedUser.SaleConfigItems.GetOrAddSource(lCountry, "Mail-in") : null);
                                    lSale.ProspectSource = lSourceItem?.Description ?? lCountry;
                                }
                                else if (GetParameterValue("web_registration_source", 0).Length > 0)
                                {
                                    // Without a parsed source, web_registration_source is used and
                                    // then "Website", each matched to a configured source when one
                                    // exists.
                                    string eName = GetParameterValue("web_registration_source", 0);
                                    lSale.ProspectSource = ConnectedUser.SaleConfigItems.FindSource(eName)?.Description ?? eName;
                                }
                                else
                                {
                                    lSale.ProspectSource = ConnectedUser.SaleConfigItems.FindSource("Website")?.Description ?? "Website";
                                }

                                // The sub-source falls back to web_registration_subsource when the
                                // mail gave none.
                                if(lSource.Length > 0)
                                    lSale.ProspectSubSource = lSource;
                                else
                                    lSale.ProspectSubSource = GetParameterValue("web_registration_subsource", 0);

                                // this is the only special case of a function who can add an employee to leads. 
                                // Normal functions cannot add an empoyee. So either we do this or do a stupid update of sale/employee to select it next (that is what happen on the front-end actually)
                                Employee lEmployee = this.ConnectedUser.Employees.FindById(1);
                                // The step and result default to 1 and 5 and are replaced only by
                                // integer parameters. The result is recorded against the employee
                                // with Id 1.
                                var lStartStepId = 1;
                                var lStartResultId = 5;
                                if (int.TryParse(GetParameterValue("mail_prospects_start_step_id", 0), out int lParsedId))
                                    lStartStepId = Convert.ToInt32(GetParameterValue("mail_prospects_start_step_id", 0));
                                if(int.TryParse(GetParameterValue("mail_prospects_start_result_id", 0), out lParsedId))
                                    lStartResultId = Convert.ToInt32(GetParameterValue("mail_prospects_start_result_id", 0));
                                
                                // A step parameter of 0 skips the pipeline. A result parameter of
                                // 0 inserts only the first step, and a positive result also
                                // inserts the result's next step.
                                if(lStartStepId > 0)
                                {
                                    Sales.Step lStep1 = new Sales.Step(ConnectedUser, lStartStepId);
                                    lSale.InsertStep(lStep1, 5, "Online Registration", null, null, null, "", 0, false, 0, null, null, false);
                                    if(lStartResultId > 0)
                                    {
                                        Sales.StepResult lRes1 = new Sales.StepResult(ConnectedUser, lStartResultId);
                                        Sales.SaleStep lSaleStep1 = lSale.GetLastSaleStep();
                                        lSale.UpdateStepResult(lSaleStep1.Id, lRes1, lEmployee);

                                        Sales.Step lStep2 = new Sales.Step(ConnectedUser, (int)lRes1.NextStepId);
                                        lSale.InsertStep(lStep2, null, "Online Registration", null, null, null, "", 0, false, 0, null, null, false);
                                    }
                                }
                                lSale.Status = Sales.SaleStatusType.Created;

                            }
                            // Saved for both new and existing leads; the inbox record is then
                            // linked to the lead, named after it and marked processed and parsed.
                            lSale.Update();
                            // The name is cut to 50 characters for the inbox record. For example,
                            // a 60-character full name keeps its first 50.
                            if(lSale.FullName.Length > 50)
                                lInboxRecord.Name = lSale.FullName.Substring(0,50);
                            else                          
                                lInboxRecord.Name = lSale.FullName;
                            lInboxRecord.SaleId = lSale.Id;
                            lInboxRecord.Processsed = true;
                            lInboxRecord.Parsed = true;
                            lInboxRecord.Update();
                        }
                        else
                        {
                            // Creates a member for aClub from the same parsed fields, and only the
                            // returned message is logged.
                            ReturnModel<Member> lNewMember = this.ConnectedUser.MemberFactory.AddMember(ref lMemberId, string.Empty, lFirstName, lName, lStreet, lZip, lCity, lBirthDate,
                                    string.Empty, lMobile, lLeadmail, lRemarks, lLanguage, (GenderType)Convert.ToInt32(lDefaultGenderMale), lMessage.From.EmailAddress.Name,
                                    aClub.Id, null, null, null, null, 
                                    null, "", true, null, false);
                           
                            AddServiceLog(lNewMember.Message);
                            
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // A failed lead is logged with the names that were parsed; the inbox
                        // record stays unprocessed.
                        AddServiceLog("Error creating new lead with FirstName: " + lFirstName + " Name:" + lName);
                        InsertLoggingError(ex);
                    }

                    try
                    {
                        // The mail is deleted whether or not creating the lead succeeded, so a
                        // mail whose lead creation threw is not imported again.
                        await lGraphClientCP.Users["prospects@fitsuite.example"]
                            .Messages[lMessage.Id]
                            .DeleteAsync();
                    }
                    catch (Exception ex)
                    {
                        // Only a service log: an undeleted lead mail is imported again on the next run.
                        AddServiceLogError("Could not delete imported lead mail <" + lMessage.Subject + "> (" + lMessage.Id + "): " + ex.Message + ". It will be imported again on the next run.");
                    }
                }
            }
        }

        /// <summary>
        /// Multiline, so ^ matches at the start of every line of the parsed text; "Full name"
        /// followed by a line break is replaced by "First Name:".
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex LeadpagesFullName = new System.Text.RegularExpressions.Regex(
            "^Full name\\r?\\n",
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Multiline);
        /// <summary>
        /// The lookahead keeps the first '+' or digit in the text, so only the label itself is
        /// replaced.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex LeadpagesPhoneNumber = new System.Text.RegularExpressions.Regex(
            "^Phone number(?=[+0-9])",
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Multiline);

        // An alias has to be found in a recipient header, not merely anywhere — the header block also
        // carries Received/DKIM/List-Unsubscribe, which name provider infrastructure rather than us.
        private static bool MatchesAliasInHeaders(Message aMessage, string aAddress)
        {
            // Without headers no alias can be matched.
            if (aMessage.InternetMessageHeaders == null)
                return false;

            // Only To and Cc headers are collected; their values are raw header text, so a display
            // name inside them can match too.
            var lRecipients = aMessage.InternetMessageHeaders
                .Where(x => string.Equals(x.Name, "To", StringComparison.OrdinalIgnoreCase)
                            || string.Equals(x.Name, "Cc", StringComparison.OrdinalIgnoreCase))
                .Select(x => x.Value ?? string.Empty)
                .ToList();

            foreach (string lAlias in aAddress.Split(';'))
            {
                string lFind = lAlias.Trim();
                if (lFind.Length == 0)
                    continue;

                if (lRecipients.Any(x => x.IndexOf(lFind, StringComparison.OrdinalIgnoreCase) >= 0))
                    return true;
            }

            return false;
        }

        // A reply or a forward would otherwise import as a fresh lead every single time.
        private static readonly System.Text.RegularExpressions.Regex ReplyOrForwardSubject = new System.Text.RegularExpressions.Regex(
            @"^\s*(re|fw|fwd|tr|aw|wg|antw|sv|vs|doorst|réf)\s*(\[\d+\])?\s*:",
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        /// <summary>
        /// The In-Reply-To header wins; otherwise the subject's prefix decides. For example, "RE:
        /// trial" and "Fwd [2]: trial" count as replies, while "Reply about trial" does not, since
        /// the prefix must be followed by a colon.
        /// </summary>
        private static bool IsReplyOrForward(Message aMessage)
        {
            if (aMessage.InternetMessageHeaders != null
                && aMessage.InternetMessageHeaders.Any(x => string.Equals(x.Name, "In-Reply-To", StringComparison.OrdinalIgnoreCase)))
                return true;

            // A null subject is tested as an empty string and does not match.
            return ReplyOrForwardSubject.IsMatch(aMessage.Subject ?? string.Empty);
        }
    }
}
