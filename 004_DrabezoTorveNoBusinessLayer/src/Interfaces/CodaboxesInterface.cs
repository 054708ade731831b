/*
 * Imports CODA bank files from the Codabox web API for a club's Codabox interfaces and, depending
 * on each interface's mode, processes them and mails the processing log. A self-rearming timer of
 * about eight hours plus random extra minutes calls ImportCoda during daytime hours, and Start
 * also calls it straight away during the day. ImportCoda handles either one given interface or
 * every interface from the factory. It routes each one to ProcessCreatedCodas, for already created
 * batches, or to LoadFeedClients, for the HTTP feed download. Errors are sorted into transient,
 * 401, 402 or other, and only the other kind raises a club error alert.
 */
using Drabezo.TorveNo.BusinessLayer.Codabox;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public class CodaboxesInterface:BaseInterface
    {
        #region Declarations
        /// <summary>
        /// Used as the HTTP client timeout in LoadFeedClients and as the exclusive upper bound of
        /// the random extra seconds in Start.
        /// </summary>
        private const int CodaboxTimeoutSeconds = 60;
        private CodaboxFactory mCodaboxFactory;
        private Club mClub;
        #endregion
        #region Constructors
        public CodaboxesInterface(Club aClub, ConnectedUser aConnectedUser)
        {
            // Run engine
            mGlobalTimer = new System.Timers.Timer();

            ConnectedUser = aConnectedUser;
            mClub = aClub;
            InterfaceName = "Codabox Interface";
            mCodaboxFactory = new CodaboxFactory(ConnectedUser);
            AddServiceLog("Initialised Codaboxes Interface for Club [" + mClub.Description + "]");
        }
        #endregion
        #region Events & Timers
        private System.Timers.Timer _mGlobalTimer;
        /// <summary>
        /// The synchronized accessors lock on the instance. The setter detaches the handler from
        /// the old timer before attaching it to the new one, so replacing the timer does not leave
        /// the old one calling the handler.
        /// </summary>
        private System.Timers.Timer mGlobalTimer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _mGlobalTimer; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_mGlobalTimer != null) { _mGlobalTimer.Elapsed -= mGlobalTimer_Elapsed; }
                _mGlobalTimer = value; 
                if (_mGlobalTimer != null) { _mGlobalTimer.Elapsed += mGlobalTimer_Elapsed; }
            }
        }

        /// <summary>
        /// Parameter value that switches the Codabox integration off for a club
        /// </summary>
        public const string SwitchParameter = "interface_codabox";

        /// <summary>
        /// Value of the switch parameter when switched off
        /// </summary>
        public const string SwitchedOffValue = "-1";

        /// <summary>
        /// Returns true when the Codabox integration is switched off for an owner. Uses the live database
        /// value so a running service applies a switch flipped in the settings immediately.
        /// </summary>
        public static bool IsSwitchedOff(ConnectedUser aConnectedUser, int aOwnerId)
        {
            try
            {
                // Math.Max turns a negative owner id into 0. The value is trimmed and compared
                // exactly with "-1". If the database read throws, the cached parameter value is
                // used instead, and a null there counts as not switched off.
                return aConnectedUser.Parameters.GetParameterValueFromDatabase(CodaboxesInterface.SwitchParameter, Math.Max(0, aOwnerId)).Trim() == CodaboxesInterface.SwitchedOffValue;
            }
            catch (Exception)
            {
                return (aConnectedUser.GetParameterValue(CodaboxesInterface.SwitchParameter, Math.Max(0, aOwnerId)) ?? string.Empty).Trim() == CodaboxesInterface.SwitchedOffValue;
            }
        }

        public void Start()
        {
            // 28,800,000 ms is 8 hours. Random.Next excludes its upper bound, so the extra minutes
            // range from 2 to 58 and the extra seconds from 5 to 59. For example, 30 minutes and
            // 10 seconds give 28,800,000 + 1,800,000 + 10,000 = 30,610,000 ms.
            mGlobalTimer.Interval = 28800000; //8 Hours
            System.Random lRandom = new System.Random();
            int extraMinutes = lRandom.Next(2, 59);
            int extraSeconds = lRandom.Next(5, CodaboxTimeoutSeconds);
            mGlobalTimer.Interval += (extraMinutes * (60 * 1000));
            mGlobalTimer.Interval += (extraSeconds * 1000);
            mGlobalTimer.Start();

            // The immediate run happens only from 08:00 to 21:59 local time, after a random pause
            // of 400 to 2999 ms that blocks the calling thread.
            if (DateTime.Now.Hour >= 8 & DateTime.Now.Hour < 22)
            {
                System.Threading.Thread.Sleep(lRandom.Next(400, 3000));
                ImportCoda();
            }
        }

        private void mGlobalTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping the timer here and starting it again after the call restarts the interval
            // countdown once ImportCoda returns.
            mGlobalTimer.Stop();

            // Together with the inner check, this allows hours 8 to 20 (08:00 to 20:59), a
            // narrower window than the one in Start.
            if (DateTime.Now.Hour < 21)
            {
                if (DateTime.Now.Hour > 7)
                {
                    ImportCoda();
                }
            }
            mGlobalTimer.Start();
        }
        #endregion
        #region Main
        /// <summary>
        /// Gets all Codabox Interfaces and List<FeedEntry> returned from the Web API per interface, imports them and if required calls Process
        /// </summary>
        public async System.Threading.Tasks.Task<ReturnModel> ImportCoda(CodaboxInterface aInterface = null)
        {
            try
            {
                try
                {
                    // A given interface is handled without the Disabled/Manual mode check or the
                    // switch parameter check; those checks apply only to the loop below.
                    if (aInterface != null)
                    {
                        // This is when a Codabox needs to be imported manually from a selection of files
                        if (aInterface.Mode == FinancialInterfaceMode.NoImportAutomaticProcessing)
                        {
                            await ProcessCreatedCodas(aInterface);
                        }
                        else
                        {
                            string lCodaboxApiBaseUrl = ConnectedUser.GetParameterValue("codabox_api_base_url", 0);
                            // The base URL must end with "/" because LoadFeedClients appends
                            // "delivery/feed/..." directly to it, and without the slash the path
                            // segments would run together.
                            if (!lCodaboxApiBaseUrl.EndsWith("/"))
                            {
                                AddServiceLogError("<codabox_api_base_url> should end with /");
                                return new ReturnModel("<codabox_api_base_url> should end with /", ReturnCodes.Success);
                            }
                            else
                            {
                                // This path returns the LoadFeedClients result to the caller,
                                // while the loop path below discards the result of each interface.
                                return await LoadFeedClients(aInterface);
                            }
                        }
                    }
                    else
                    {
                        // This is the default launch from the service (iterating over each Codabox)
                        // High-level global switch: skip the whole Codabox pass without disabling
                        // individual interfaces
                        if (IsSwitchedOff(ConnectedUser, mClub.Id))
                        {
                            AddServiceLog("ImportCoda: Codabox is switched off for club [" + mClub.Description + "]");
                            return new ReturnModel("Switched off", ReturnCodes.Success);
                        }

                        // Each interface runs in its own try block, so one failure does not stop
                        // the others. Interfaces of another owner are skipped when that owner's
                        // switch is off. Owner 0 and the club itself were already covered by the
                        // club-level check above.
                        foreach (var lInterface in mCodaboxFactory.GetCodaboxInterfaces())
                        {
                            try
                            {
                                // Sanity check
                                if (lInterface.Mode == FinancialInterfaceMode.Disabled || lInterface.Mode == FinancialInterfaceMode.Manual) { continue; }
                                // Per-owner switch for a single interface: skip it but keep processing the
                                // other interfaces
                                if (lInterface.OwnerId > 0 && lInterface.OwnerId != mClub.Id && IsSwitchedOff(ConnectedUser, lInterface.OwnerId)) { continue; }

                                //This is when a Codabox needs to be manually imported from datafiles stored within an interface
                                if (lInterface.Mode == FinancialInterfaceMode.NoImportAutomaticProcessing)
                                {
                                    await ProcessCreatedCodas(lInterface);
                                }
                                else
                                {
                                    // The base URL is read again for each interface; if it lacks
                                    // "/", the return ends the whole loop and the remaining
                                    // interfaces are not processed.
                                    string lCodaboxApiBaseUrl = ConnectedUser.GetParameterValue("codabox_api_base_url", 0);
                                    if (!lCodaboxApiBaseUrl.EndsWith("/"))
                                    {
                                        AddServiceLogError("<codabox_api_base_url> should end with /");
                                        return new ReturnModel("<codabox_api_base_url> should end with /", ReturnCodes.Success);
                                    }
                                    else
                                    {
                                        await LoadFeedClients(lInterface);
                                    }
                                }
                            }
                            catch (Exception lInterfaceEx) when (IsTransient(lInterfaceEx))
                            {
                                // Connection hiccup with one Codabox interface: log only and continue
                                // with the next interface.
                                AddServiceLogError("ImportCoda: interface <" + lInterface.Description + "> skipped, " + lInterfaceEx.Message);
                            }
                            catch (Exception lInterfaceEx)
                            {
                                // Catch clauses are tested in order, so only non-transient
                                // failures reach this point; they are both logged and sent as a
                                // club error, while transient ones are only logged.
                                AddServiceLogError("ImportCoda: interface <" + lInterface.Description + "> failed, " + lInterfaceEx.Message);
                                ConnectedUser.SendClubError("CodaboxInterface.ImportCoda Error on " + ConnectedUser.CurrentClub.Description + " - interface " + lInterface.Description + Constants.NewLine + lInterfaceEx.Message, Constants.ComputerName);
                            }
                        }
                    }
                    // Also reached after the NoImportAutomaticProcessing path for a given
                    // interface, whose ProcessCreatedCodas result is not returned.
                    return new ReturnModel("Executed", ReturnCodes.Success);
                }
                catch (Exception ex) when (IsTransient(ex))
                {
                    // A transient error at this level returns Error without sending a club error
                    // alert.
                    AddServiceLogError("ImportCoda: " + ex.Message);
                    return new ReturnModel("ImportCoda Error: " + ex.Message, ReturnCodes.Error);
                }
                catch (Exception ex)
                {
                    AddServiceLogError("ImportCoda: " + ex.Message);
                    ConnectedUser.SendClubError("CodaboxInterface.ImportCoda Error on " + ConnectedUser.CurrentClub.Description + Constants.NewLine + ex.Message, Constants.ComputerName);
                    return new ReturnModel("ImportCoda Error: " + ex.Message, ReturnCodes.Error);
                }
            }
            catch (Exception lOuterEx)
            {
                // Catches failures thrown inside the inner catch handlers, such as SendClubError,
                // so the caller gets an Error model instead of an exception.
                return new ReturnModel("ImportCoda Error: " + lOuterEx.Message, ReturnCodes.Error);
            }
        }

        /// <summary>
        /// Gets all the Codas that have been Created but not yet been processed via the Processed method. It also creates a mail containing all the logging.
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<ReturnModel> ProcessCreatedCodas(CodaboxInterface aCodaboxInterface)
        {
            string lRecipients;
            var lSomethingProcessed = 0;
            string lMail = "ProcessCreatedCodas" + Constants.NewLine;
            lMail += Constants.NewLine + "---------------------------------------------------";
            // When the interface has no MailRecipients, the club's own e-mail address is used.
            if (aCodaboxInterface.MailRecipients.Length > 0)
            {
                lRecipients = aCodaboxInterface.MailRecipients;
            }
            else
            {
                lRecipients = ConnectedUser.CurrentClub.Email;
            }
            // Walks the bank batches built with status "CREATED" and type CODA_IN.
            foreach (var lExportCategory in new BankBatches(ConnectedUser, "CREATED", BankBatch.BankBatchType.CODA_IN))
            {
                // Each batch has its own try block, so a failing batch is logged and the loop
                // continues; any text already added for that batch stays in the mail.
                try
                {
                    lMail += Constants.NewLine + "CODA: " + lExportCategory.Name;
                    lMail += Constants.NewLine + "---------------------------------------------------";
                    // Only batches created within the last year are processed. For example, a
                    // batch created 13 months ago is only noted in the mail as too old.
                    if (lExportCategory.CreatedOn > DateTime.Today.AddYears(-1))
                    {
                        BankBatchProcessedModel lResult = lExportCategory.Process("Codabox");
                        // Counts batches whose result is not empty; the mail below is sent only
                        // when this count is above zero.
                        if (!lResult.Empty) { lSomethingProcessed += 1; }
                        lMail += Constants.NewLine + lResult.ReturnMessage + Constants.NewLine + Constants.NewLine + "Logging: ";
                        foreach (string lLogString in lResult.Logging)
                        {
                            lMail += Constants.NewLine + lLogString;
                        }
                        lMail += Constants.NewLine;
                    }
                    else
                    {
                        lMail += Constants.NewLine + "to old (> 1 year), will not be processed";
                    }
                }
                catch (Exception ex)
                {
                    AddServiceLogError("ProcessCreatedCodas: " + ex.Message);
                }
            }

            // Sent email
            if (lSomethingProcessed > 0 && lRecipients.Contains("@"))
            {
                foreach (string lRecipient in lRecipients.Split(';'))
                {
                    // A new attachment list is built for each recipient because Add takes it by
                    // ref.
                    List<Drabezo.TorveNo.BusinessLayer.General.Mail.EmailAttachment> lAttachments = new List<Drabezo.TorveNo.BusinessLayer.General.Mail.EmailAttachment>();
                    ConnectedUser.OutboxFactory.Add("Codabox Interface " + aCodaboxInterface.Description, lMail, lRecipient, ref lAttachments, Constants.ComputerName, true, 0, aCodaboxInterface.OwnerId, null, "");
                }
            }

            // Set as processed
            aCodaboxInterface.SetProcessed();

            // Done
            return new ReturnModel(lMail, ReturnCodes.Success);
        }
        /// <summary>
        /// Gets all Codas from a Feed in the Web API
        /// </summary>
        /// <param name="aCodaboxInterface"></param>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<ReturnModel> LoadFeedClients(CodaboxInterface aCodaboxInterface)
        {
            // The request URL is the base URL followed by "delivery/feed/{FeedId}/". The later
            // Get("") uses an empty relative path, so this URL is the full request address.
            string lCodaboxApiBaseUrl = ConnectedUser.GetParameterValue("codabox_api_base_url", 0);
            string url = lCodaboxApiBaseUrl + "delivery/feed/" + aCodaboxInterface.FeedId + "/";
            string lCompanyKey = ConnectedUser.GetParameterValue("codabox_company_key", 0);

            Dictionary<string, string> dictHeaders = new Dictionary<string, string>();
            var lHttpClientHelper = new HttpClientHelper(ClubHttp.CreateClient(CodaboxTimeoutSeconds), url);
            lHttpClientHelper.AddApplicationJsonHeader();

            // Codabox requests carry the software company key from parameter codabox_company_key
            // and HTTP Basic credentials, which are UserId:Password encoded as ASCII bytes and
            // then base64.
            dictHeaders.Add("X-Software-Company", lCompanyKey);
            var byteArray = Encoding.ASCII.GetBytes(aCodaboxInterface.UserId + ":" + aCodaboxInterface.Password);
            var headerValue = Convert.ToBase64String(byteArray);
            dictHeaders.Add("Authorization", "Basic " + headerValue);

            lHttpClientHelper.AddHeader(dictHeaders);
            HttpResponseMessage httpResponse = await lHttpClientHelper.Get("");

            string lReturnString = string.Empty;
            // A non-success status goes to the else branch, which sends mails for 401 and 402 and
            // only logs any other code.
            if (httpResponse.IsSuccessStatusCode)
            {
                try
                {
                    var responseStream = await httpResponse.Content.ReadAsStreamAsync();
                    System.IO.StreamReader sr = new System.IO.StreamReader(responseStream);
                    // The whole body is read into one string and deserialized into the Feeds
                    // model.
                    Codabox.Feeds lFeeds = JsonConvert.DeserializeObject<Codabox.Feeds>(sr.ReadToEnd());
                    // When the interface belongs to an owner, that club's description is looked up
                    // for the log line.
                    if (aCodaboxInterface.OwnerId > 0)
                    {
                        AddServiceLog(string.Format("CodaboxInterface.LoadFeedClients found {0} feed_entries for interface <{1}> Club <{2}>", lFeeds.feed_entries.Count, aCodaboxInterface.Description, ConnectedUser.Clubs.FindByClubId(aCodaboxInterface.OwnerId).Description));
                    }
                    else
                    {
                        AddServiceLog(string.Format("CodaboxInterface.LoadFeedClients found {0} feed_entries for interface <{1}>", lFeeds.feed_entries.Count, aCodaboxInterface.Description));
                    }
                    foreach (var entry in lFeeds.feed_entries)
                    {
                        //A feed entry should be unique based upon the feed_index.  In the metadata of the actual Codabox data file, It appears that no unique identifier exists.
                        BankBatch lBankBatch;
                        try
                        {
                            // FeedId is converted to int, so a non-numeric value throws into the
                            // outer catch below. The filter swallows a WebException only when a
                            // batch with the entry's feed_index as file name already exists. Any
                            // other exception ends the whole feed for this interface without
                            // calling SetProcessed.
                            lBankBatch = mCodaboxFactory.GetDocumentByFeed(entry, Convert.ToInt32(aCodaboxInterface.FeedId), aCodaboxInterface.OwnerId, aCodaboxInterface.UserId, aCodaboxInterface.Password);
                        }
                        catch (WebException lWebEx) when (ConnectedUser.BankBatchFactory.ExistsFileName(entry.feed_index))
                        {
                            // A parallel run already imported this feed entry: skip it
                            AddServiceLog("LoadFeedClients: feed entry " + entry.feed_index + " already imported by a parallel run (" + lWebEx.Message + ")");
                            continue;
                        }
                        // A null batch is treated as no new import for this entry and is only
                        // logged.
                        if (lBankBatch != null)
                        {

                            string l_batchName = "Batch " + lBankBatch.Name + " was added" + Constants.NewLine;
                            lReturnString += l_batchName;

                            // Only AutomaticImportWithProcessing processes a new batch at once; in
                            // the other modes the batch is only imported.
                            if (aCodaboxInterface.Mode == FinancialInterfaceMode.AutomaticImportWithProcessing)
                            {
                                string lRecipients;
                                if (aCodaboxInterface.MailRecipients.Length > 0)
                                {
                                    lRecipients = aCodaboxInterface.MailRecipients;
                                }
                                else
                                {
                                    lRecipients = ConnectedUser.CurrentClub.Email;
                                }

                                // Starting at true means that if Process throws, no mail is sent,
                                // and l_batchName keeps only the "was added" line.
                                bool lEmpty = true;
                                try
                                {
                                    BankBatchProcessedModel lResult = lBankBatch.Process("Codabox");
                                    lEmpty = lResult.Empty;
                                    // Adds the translated status label, the result message and
                                    // then each logging line to the text used for both the mail
                                    // and the service log.
                                    l_batchName += Constants.NewLine + ConnectedUser.LanguageResources.Translate("LBLSTATUS") + ": " + lResult.ReturnMessage + Constants.NewLine + Constants.NewLine;
                                    foreach (string lLogString in lResult.Logging)
                                    {
                                        l_batchName += Constants.NewLine + lLogString;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    AddServiceLogError("LoadFeedClients: " + ex.Message);
                                }

                                // Sent email
                                if (!lEmpty && lRecipients.Contains("@"))
                                {
                                    foreach (string lRecipient in lRecipients.Split(';'))
                                    {
                                        List<Drabezo.TorveNo.BusinessLayer.General.Mail.EmailAttachment> lAttachments = new List<Drabezo.TorveNo.BusinessLayer.General.Mail.EmailAttachment>();
                                        ConnectedUser.OutboxFactory.Add("Codabox Interface " + aCodaboxInterface.Description, l_batchName, lRecipient, ref lAttachments, Constants.ComputerName, true, 0, aCodaboxInterface.OwnerId, null, "");
                                    }
                                }
                            }
                            // Every imported batch is written to the service log, including the
                            // processing log when the batch was processed.
                            AddServiceLog(l_batchName);
                        }
                        else
                        {
                            AddServiceLog("No batch returned, probably duplicate");
                        }
                    }
                    sr.Close();
                    sr.Dispose();
                    responseStream.Close();
                    responseStream.Dispose();
                    httpResponse.Dispose();
                    // SetProcessed is reached only when every entry was handled without an
                    // escaping exception; a failure leaves the interface unmarked.
                    aCodaboxInterface.SetProcessed();
                    // The returned text holds one "Batch ... was added" line per new batch,
                    // without the processing logs.
                    return new ReturnModel(lReturnString, ReturnCodes.Success);
                }
                catch (Exception ex)
                {
                    AddServiceLogError("LoadFeedClients: " + ex.Message);
                    // Errors raised while reading or importing entries arrive here as exceptions
                    // rather than status codes. They are sorted the same way: 401 sends the
                    // reauthorization mail, 402 sends the payment mail, and anything else is sent
                    // as a club error.
                    if (IsUnauthorized(ex))
                    {
                        // Codabox rejected the stored credentials: send the user to re-authorize
                        SendCodaboxReauthorizationMail(aCodaboxInterface);
                    }
                    else if (IsPaymentRequired(ex))
                    {
                        SendCodaboxPaymentRequiredMail(aCodaboxInterface);
                    }
                    else
                    {
                        ConnectedUser.SendClubError("CodaboxInterface.LoadFeedClients Error on interface " + aCodaboxInterface.Description + Constants.NewLine + ex.Message, Constants.ComputerName);
                    }
                    return new ReturnModel("Error: " + ex.Message, ReturnCodes.Error);
                }
            }
            else
            {
                // The 401 and 402 answers send their dedicated mail and return Error without a
                // club error alert.
                if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Codabox answers 401 for this account
                    SendCodaboxReauthorizationMail(aCodaboxInterface);
                    return new ReturnModel("Authorization expired (401)", ReturnCodes.Error);
                }
                else if (httpResponse.StatusCode == HttpStatusCode.PaymentRequired)
                {
                    // Codabox answers 402 Payment Required for this account
                    SendCodaboxPaymentRequiredMail(aCodaboxInterface);
                    return new ReturnModel("Payment required (402)", ReturnCodes.Error);
                }
                else
                {
                    // For example, status 503 is logged and returned as "Error: 503" followed by
                    // the server's reason phrase.
                    AddServiceLogError(string.Format("LoadFeedClients: {0} {1} on interface {2}", (int)httpResponse.StatusCode, httpResponse.ReasonPhrase, aCodaboxInterface.Description));
                    return new ReturnModel(string.Format("Error: {0} {1}", (int)httpResponse.StatusCode, httpResponse.ReasonPhrase), ReturnCodes.Error);
                }
            }
        }

        /// <summary>
        /// Sends the e-mail asking to re-authorize the Codabox connection
        /// </summary>
        private void SendCodaboxReauthorizationMail(CodaboxInterface aCodaboxInterface)
        {
            // The mail content and recipients are decided by CodaboxMailText; this method only
            // adds a service log entry afterwards.
            CodaboxMailText.SendReauthorization(ConnectedUser, aCodaboxInterface);
            AddServiceLog("Codabox reauthorization handled for interface <" + aCodaboxInterface.Description + ">");
        }

        /// <summary>
        /// Sends the e-mail explaining that Codabox answers 402 Payment Required
        /// </summary>
        private void SendCodaboxPaymentRequiredMail(CodaboxInterface aCodaboxInterface)
        {
            CodaboxMailText.SendPaymentRequired(ConnectedUser, aCodaboxInterface);
            AddServiceLog("Codabox payment required handled for interface <" + aCodaboxInterface.Description + ">");
        }
        #endregion

        #region Custom Methodes
        /// <summary>
        /// A connection hiccup with Codabox or a bank: log it, retry next cycle, no user alert
        /// </summary>
        private static bool IsTransient(Exception ex)
        {
            // Used in the exception filters of ImportCoda, so that transient failures skip the
            // club error mail.
            return ClubUtilities.IsTransientNetworkError(ex);
        }

        /// <summary>
        /// True when Codabox answered 401 Unauthorized for this account
        /// </summary>
        private static bool IsUnauthorized(Exception ex)
        {
            // First checks the typed case: a WebException whose response is an HttpWebResponse
            // with status 401.
            if (ex is WebException lWebEx && lWebEx.Response is HttpWebResponse lHttpWebResponse
                && lHttpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                return true;
            }
            // The 401 can also come from a streaming response, only available as message text here
            string lMessage = ex?.Message ?? string.Empty;
            // Otherwise any exception whose message contains "(401)" or "Unauthorized" matches; a
            // null exception gives an empty message and returns false.
            return lMessage.Contains("(401)") || lMessage.Contains("Unauthorized");
        }

        /// <summary>
        /// True when Codabox answered 402 Payment Required for this account
        /// </summary>
        private static bool IsPaymentRequired(Exception ex)
        {
            // Same pattern as IsUnauthorized, for status 402 or the message texts "(402)" and
            // "Payment Required".
            if (ex is WebException lWebEx && lWebEx.Response is HttpWebResponse lHttpWebResponse
                && lHttpWebResponse.StatusCode == HttpStatusCode.PaymentRequired)
            {
                return true;
            }
            // The 402 can also come from a streaming response, only available as message text here
            string lMessage = ex?.Message ?? string.Empty;
            return lMessage.Contains("(402)") || lMessage.Contains("Payment Required");
        }
        #endregion
    }
}
