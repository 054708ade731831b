/*
 * Runs scheduled payment jobs for the connected user. A timer fires about every ten minutes, and
 * each tick starts at most one due PayJob, chosen by JobType. The three job types are Mollie
 * recurring direct-debit payments, card charges through CardRecurring, and an ISO 20022 customer
 * direct debit (CstmrDrctDbtInitn) XML file that is stored on a bank batch and mailed. The SEPA
 * path resets three caches at its start: the OK member ids, the cached members and the preloaded
 * member table. CheckRowSepa, GetMemberCached and WriteDirectDebitTransactionInformation then
 * share them. Every job path ends by recording the run on its PayJob and refreshing
 * ConnectedUser.PayJobs.
 */
using Drabezo.TorveNo.BusinessLayer.General;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.API.Models.Mollie;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;
using System.Diagnostics;
using System.Resources;
using Mollie.Api.Client;
using Mollie.Api.Models;
using Mollie.Api.Models.Customer.Request;
using Mollie.Api.Models.Customer.Response;
using Mollie.Api.Models.Mandate.Request.PaymentSpecificParameters;
using Mollie.Api.Models.Mandate.Response;
using Mollie.Api.Models.Payment;
using Mollie.Api.Models.Payment.Request;
using Mollie.Api.Models.Payment.Response;
using Timer = System.Timers.Timer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.Integrations;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// Each instance serves one ConnectedUser, and its SEPA caches are kept per instance. Runs on
    /// one instance therefore share those caches and rely on SendSddFileMail resetting them first.
    /// </summary>
    public class PayJobInterface : BaseInterface
    {
        /// <summary>
        /// Backing field for the timer. Always go through the mGlobalTimer property, so that the
        /// Elapsed handler is attached and detached with the timer.
        /// </summary>
        private Timer _mGlobalTimer;
        /// <summary>
        /// Members already converted to CachedMemberSepa during the current SEPA run. It is looked
        /// up by MemberId in GetMemberCached and replaced with an empty list at the start of every
        /// SendSddFileMail run.
        /// </summary>
        private List<CachedMemberSepa> mListOfMembers = new List<CachedMemberSepa>();
        /// <summary>
        /// Member rows preloaded by one query per SEPA run, covering every member id in the job's
        /// rows. GetMemberCached searches it before it falls back to a single-member load.
        /// </summary>
        private Drabezo.TorveNo.DataLayer.DLMember.STMEMBERDataTable mMembersDatatable = new STMEMBERDataTable();
        /// <summary>
        /// Ids of members whose chosen account passed the IBAN check in the current SEPA run. While
        /// it is still null, CheckRowSepa rejects every row.
        /// </summary>
        private List<int> mListSepaOK;

        /// <summary>
        /// Assigning the timer through the property subscribes mGlobalTimer_Elapsed. Nothing runs
        /// until Start sets the interval and starts the timer.
        /// </summary>
        public PayJobInterface(ConnectedUser aConnectedUser)
        {
            mGlobalTimer = new Timer();
            InterfaceName = "PayJob Interface";
            this.ConnectedUser = aConnectedUser;
            AddServiceLog("Initialised");
        }

        /// <summary>
        /// The setter unhooks Elapsed from the old timer before it hooks the new one, so replacing
        /// the timer never leaves two timers calling the handler. Setting null only unhooks.
        /// </summary>
        private Timer mGlobalTimer
        {
            // Synchronized locks on the instance for the duration of get or set, so a concurrent
            // get cannot see a timer whose handler is still being swapped.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._mGlobalTimer;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._mGlobalTimer != null)
                {
                    this._mGlobalTimer.Elapsed -= this.mGlobalTimer_Elapsed;
                }
                this._mGlobalTimer = value;
                if (this._mGlobalTimer != null)
                {
                    this._mGlobalTimer.Elapsed += this.mGlobalTimer_Elapsed;
                }
            }
        }

        /// <summary>
        /// Random.Next(1, 60) returns 1 to 59, so the interval lies between 601,000 and 659,000 ms.
        /// For example, 37 gives 637,000 ms, about 10.6 minutes. The interval varies per instance,
        /// and a System.Timers.Timer keeps repeating by default.
        /// </summary>
        public void Start()
        {
            Random lRand = new Random();
            int lRandomStart = lRand.Next(1, 60);
            mGlobalTimer.Interval = 600000 + lRandomStart * 1000;
            mGlobalTimer.Start();
        }

        /// <summary>
        /// The Elapsed event is raised on a thread-pool thread. The handler hands RunJobs to
        /// Task.Run and does not wait for the job itself to finish, because RunJobs is async void.
        /// </summary>
        private async void mGlobalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            await Task.Run(() => { RunJobs(); });
        }

        /// <summary>
        /// Waits a short random time, then walks the cached job list and runs only the first job
        /// that is due. Exceptions raised while enumerating or checking jobs are logged here and
        /// not rethrown, so the timer keeps ticking.
        /// </summary>
        private async void RunJobs()
        {
            // Next(200, 1000) yields 200 to 999 ms before the job list is read.
            await Task.Delay(new Random().Next(200, 1000));
            try
            {
                foreach (PayJob lPayJob in ConnectedUser.PayJobs)
                {
                    if (lPayJob.ShouldRunNow)
                    {
                        // A second PayJob is built from the same Id, and the job runs only if this
                        // new instance also reports ShouldRunNow. A job whose cached entry says it
                        // is due, but whose rebuilt instance does not, is skipped.
                        PayJob lCheckPayJob = new PayJob(ConnectedUser, lPayJob.Id);
                        if (lCheckPayJob.ShouldRunNow)
                        {
                            await Task.Run(() => { RunJob(lPayJob); });
                            // Only one job runs per tick. Other jobs that are due wait for a later
                            // tick.
                            break;
                        }
                    }
                }
            }
            catch (Exception aSqlError)
            {
                // The exception is logged under the interface name with an empty detail string.
                InsertLoggingError(aSqlError, InterfaceName, "");
            }
        }

        /// <summary>
        /// Marks the job as running before it dispatches on JobType. Each worker receives only the
        /// Id and builds its own PayJob instance from it.
        /// </summary>
        public async void RunJob(PayJob aPayJob)
        {
            aPayJob.SetRunning();
            if (aPayJob.JobType == PayJobType.MolliePayment)
            {
                // MolliePayment jobs charge each open subscription through Mollie direct-debit
                // mandates.
                await Task.Run(() => { SendUnPaid(aPayJob.Id); });
            }
            else if (aPayJob.JobType == PayJobType.SddFileMail)
            {
                // SddFileMail jobs build the SEPA direct-debit XML file and mail it.
                await Task.Run(() => { SendSddFileMail(aPayJob.Id); });
            }
            else if (aPayJob.JobType == PayJobType.MollieCard)
            {
                // MollieCard jobs are awaited inside the task, because SendCardCharges returns a
                // Task.
                await Task.Run(async () => { await SendCardCharges(aPayJob.Id); });
            }
        }
      
        /// <summary>
        /// Delegates all charging to CardRecurring.RunJobAsync and mails its result text when it is
        /// not empty. On an exception, the job is flagged as failed, the error is logged and a club
        /// error is sent. The finally block records the run either way.
        /// </summary>
        private async Task SendCardCharges(int aPayJobId)
        {
            // The job is rebuilt from its Id, so the worker has its own instance, separate from
            // the cached list.
            PayJob aPayJob = new PayJob(ConnectedUser, aPayJobId);
            try
            {
                AddServiceLog("Running job SendCardCharges for " + aPayJob.Description);
                CardRecurring lCardRecurring = new CardRecurring(ConnectedUser);
                // An empty result string means there is nothing to report, and no mail is queued.
                string lResult = await lCardRecurring.RunJobAsync(aPayJob, InterfaceName);
                if (lResult.Length > 0)
                {
                    // The report goes to the job's MailTo, CC and BCC recipients under the job's
                    // owner id.
                    ConnectedUser.OutboxFactory.Add(InterfaceName + ": " + aPayJob.Description, lResult, aPayJob.MailTo, true, 0, aPayJob.OwnerId, null, "", null, null, null, null, aPayJob.MailCCRecipients, aPayJob.MailBCCRecipients);
                }
            }
            catch (Exception e)
            {
                // LastRunFailed is saved before RunJob records the run in the finally block.
                aPayJob.LastRunFailed = true;
                aPayJob.Update();
                AddServiceLogError("SendCardCharges: " + e.Message);
                ConnectedUser.SendClubError(InterfaceName + " Error on " + ConnectedUser.CurrentClub.Description + Environment.NewLine + e.Message, ConnectedUser.ComputerName);
            }
            finally
            {
                // Runs on success and on failure, recording the run under the interface name and
                // reloading the shared job list.
                aPayJob.RunJob(InterfaceName);
                ConnectedUser.PayJobs.Refresh();
            }
        }
        /// <summary>
        /// Collects every open subscription of the job through Mollie. For each row with a
        /// remainder of at least 0.01, it makes sure the member has a Mollie customer and a valid
        /// directdebit mandate whose reference equals the member's SepaMandateId. It creates either
        /// one when needed, then creates a recurring payment. Each pending payment marks the
        /// subscription paid and adds a line to a PAYJOB bank batch.
        /// </summary>
        private async void SendUnPaid(int aPayJobId)
        {
            PayJob aPayJob = new PayJob(ConnectedUser, aPayJobId);
            try
            {
                AddServiceLog("Running job SendUnPaid for " + aPayJob.Description);
                // These are the subscription rows the job should collect. The same table is
                // enumerated twice: once for the mail header and once for charging.
                STMEMBERPAYDataTable lPayments = aPayJob.GetMemberSubscriptions;
                BankBatch lBatch = null;
                int lCount = 0;
                int lSentCount = 0;
                decimal lTotal = 0;
                string lInfoText = "Process " + ConnectedUser.LanguageResources.Translate("NODEPAYS") + ": " + aPayJob.Description;
                // The member id and IBAN of the row currently being processed are remembered, so
                // the error mail can name the member whose row failed.
                int lLastMemberId = -1;
                string lLastIBAN = string.Empty;
                bool lRunFailed = false;
                try
                {
                    // The first pass counts and totals every row, including remainders below 0.01,
                    // which the charging pass skips.
                    foreach (STMEMBERPAYRow lPayment in lPayments)
                    {
                        lCount++;
                        lTotal += lPayment.remainder;
                    }
                    // Both period dates are formatted as dd-MM-yyyy in the mail header.
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("LBLACTIVEPERIOD") + ": " + aPayJob.ActivePeriodStartDate.ToString("dd-MM-yyyy") + " - " + aPayJob.ActivePeriodEndDate.ToString("dd-MM-yyyy");
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("lblTotal") + string.Format(": {0}", ConnectedUser.RoundMoney(lTotal));
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("LBLCOUNT") + string.Format(": {0}", lCount);
                    lInfoText += Environment.NewLine + "------------------------------------------------------------------------------------------------------" + Environment.NewLine;
                    string lListApiKey = string.Empty;
                    bool lMollieConnect = false;
                    // Mollie Connect is considered only when the owner has a mollie_profile_id.
                    // Without one, the webshop_api_key is used.
                    string lMollieProfileId = GetParameterValue("mollie_profile_id", aPayJob.OwnerId);
                    if (lMollieProfileId.Length > 0)
                    {
                        // Accepts only a positive OwnerId equal to the job's owner with a
                        // non-empty value. If several parameters match, the last one enumerated
                        // wins.
                        foreach (Parameter lParameter in ConnectedUser.Parameters.GetParameterValues("mollie_refresh_token"))
                        {
                            if (lParameter.OwnerId > 0 && lParameter.OwnerId == aPayJob.OwnerId && lParameter.Value.Length > 0)
                            {
                                lListApiKey = lParameter.Value;
                                lMollieConnect = true;
                            }
                        }
                        // if refresh token for this club is blank, get refresh token for Mollie default user (OwnerId = 0)
                        if (string.IsNullOrEmpty(lListApiKey))
                        {
                            lListApiKey = GetParameterValue("mollie_refresh_token", 0);
                            if (lListApiKey.Length > 0)
                            {
                                lMollieConnect = true;
                            }
                        }
                    }
                    // Without a Connect token, the owner's webshop_api_key is used directly as the
                    // API key, and no application fee or profile id is added to payments.
                    if (!lMollieConnect)
                    {
                        lListApiKey = ConnectedUser.GetParameterValue("webshop_api_key", aPayJob.OwnerId);
                        AddServiceLog("Using webshop_api_key");
                    }
                    else
                    {
                        // The refresh token is exchanged for an access token. A result that is
                        // blank or does not start with "access" ends the job before any charge.
                        // The outer finally still records the run.
                        lListApiKey = await new Terminals(ConnectedUser).GetMollieToken(lListApiKey);
                        if (string.IsNullOrWhiteSpace(lListApiKey) || !lListApiKey.StartsWith("access"))
                        {
                            AddServiceLog("GetMollieToken failed");
                            return;
                        }
                        AddServiceLog("Using Mollie Connect");
                    }
                    // The customer, mandate and payment clients all use the same key chosen above.
                    var CustomerClient = new CustomerClient(lListApiKey);
                    var MandateClient = new MandateClient(lListApiKey);
                    var lMollieClient = new PaymentClient(lListApiKey);
                    // The counters are reset for the second pass. From here, lCount numbers the
                    // rows with a remainder of at least 0.01, and lTotal sums only the payments
                    // that came back pending.
                    lTotal = 0;
                    lCount = 0;
                    foreach (STMEMBERPAYRow lPayment in lPayments)
                    {
                        // The subscription is loaded by pay_sequence. The remainder checked and
                        // charged below comes from this object, not from the table row summed in
                        // the first pass.
                        MemberSubscription lMemberSubscription = new MemberSubscription(ConnectedUser, lPayment.pay_sequence);
                        lLastMemberId = lMemberSubscription.MemberId;
                        lLastIBAN = lMemberSubscription.Member.IBAN;
                        // Rows whose remainder is below 0.01 are not charged and get no report
                        // line.
                        if (lMemberSubscription.Remainder >= Convert.ToDecimal(0.01))
                        {
                            lCount++;
                            // The report line starts with the running number, a tab and the
                            // member's name, padded to 50 characters before the charge details are
                            // appended.
                            lInfoText += string.Format("{0}{1}{2}", lCount, "\t", lMemberSubscription.FullName).PadRight(50);
                            string lMandateId = string.Empty;
                            try
                            {
                                // A member without a stored WebshopId gets a new Mollie customer.
                                // The customer's metadata is the member id and its locale comes
                                // from the member's language.
                                if (string.IsNullOrEmpty(lMemberSubscription.Member.WebshopId))
                                {
                                    CustomerRequest lCustomerRequest = new CustomerRequest() { Name = lMemberSubscription.Member.FullName };
                                    if (lMemberSubscription.Member.HasValidEmail)
                                        lCustomerRequest.Email = lMemberSubscription.Member.FirstValidEmailAddress;
                                    lCustomerRequest.Metadata = Convert.ToString(lMemberSubscription.Member.MemberId);
                                    lCustomerRequest.Locale = GetMollieLocale(lMemberSubscription.Member.LanguageId);
                                    CustomerResponse lCustomerResponse = await CustomerClient.CreateCustomerAsync(lCustomerRequest);
                                    // The mandate lookup and payment below read Member.WebshopId,
                                    // so they depend on UpdateWebshopId having stored the new
                                    // customer id.
                                    lMemberSubscription.Member.UpdateWebshopId(lCustomerResponse.Id);
                                }
                                try
                                {
                                    // Takes the first mandate that is both "valid" and
                                    // "directdebit". If its MandateReference differs from the
                                    // member's SepaMandateId, for example Mollie holding M1 while
                                    // the member now has M2, the result becomes the "ERROR"
                                    // marker.
                                    var lListMandates = await MandateClient.GetMandateListAsync(lMemberSubscription.Member.WebshopId);
                                    foreach (MandateResponse m in lListMandates.Items)
                                    {
                                        if (m.Status == "valid" && m.Method == "directdebit")
                                        {
                                            lMandateId = m.Id;
                                            if (m.MandateReference != lMemberSubscription.Member.SepaMandateId)
                                            {
                                                AddServiceLog("MandateReference " + m.MandateReference + " different from new SepaMandateId " + lMemberSubscription.Member.SepaMandateId);
                                                lMandateId = "ERROR";
                                            }
                                            break;
                                        }
                                    }
                                }
                                catch (Exception e2)
                                {
                                    AddServiceLog(lMemberSubscription.Member.FullName + ": " + e2.Message);
                                    // A failed mandate listing is treated like a mismatched
                                    // mandate, which leads to a fresh customer below.
                                    lMandateId = "ERROR";
                                }
                                // The "ERROR" marker means a new Mollie customer is created and
                                // stored. Clearing lMandateId lets the next block create a mandate
                                // under that new customer.
                                if (lMandateId == "ERROR")
                                {
                                    lMandateId = string.Empty;
                                    CustomerRequest lCustomerRequest = new CustomerRequest() { Name = lMemberSubscription.Member.FullName };
                                    if (lMemberSubscription.Member.HasValidEmail)
                                        lCustomerRequest.Email = lMemberSubscription.Member.FirstValidEmailAddress;
                                    lCustomerRequest.Metadata = Convert.ToString(lMemberSubscription.Member.MemberId);
                                    lCustomerRequest.Locale = GetMollieLocale(lMemberSubscription.Member.LanguageId);
                                    CustomerResponse lCustomerResponse = await CustomerClient.CreateCustomerAsync(lCustomerRequest);
                                    AddServiceLog($"New customer added with Metadata {lMemberSubscription.Member.MemberId}");
                                    lMemberSubscription.Member.UpdateWebshopId(lCustomerResponse.Id);
                                }
                                // A mandate is created only when none is usable and the member's
                                // IBAN passes CheckAccountNbr with the false flag. If the IBAN
                                // fails, lMandateId stays empty and the member is reported as
                                // lacking a valid mandate.
                                if (string.IsNullOrEmpty(lMandateId) && ClubUtilities.CheckAccountNbr(lMemberSubscription.Member.IBAN, false))
                                {
                                    AddServiceLog("New Mandate with Reference: " + lMemberSubscription.Member.SepaMandateId);
                                    // The mandate uses the member's own IBAN, name, SepaMandateId
                                    // and signature date.
                                    var sepa = new SepaDirectDebitMandateRequest
                                    {
                                        ConsumerAccount = lMemberSubscription.Member.IBAN,
                                        ConsumerName = lMemberSubscription.Member.FullName,
                                        MandateReference = lMemberSubscription.Member.SepaMandateId,
                                        SignatureDate = lMemberSubscription.Member.SepaSignatureDate,
                                        Method = "directdebit"
                                    };
                                    var m = await MandateClient.CreateMandateAsync(lMemberSubscription.Member.WebshopId, sepa);
                                    lMandateId = m.Id;
                                }
                            }
                            catch (Exception e2)
                            {
                                // Any failure while preparing the customer or mandate leaves the
                                // member uncharged and appends the error text to the report line.
                                lMandateId = string.Empty;
                                lInfoText += e2.Message;
                            }
                            if (!string.IsNullOrEmpty(lMandateId))
                            {
                                // The payment description is the subscription description followed
                                // by the begin date in brackets. The end date, formatted dd-MM-yy,
                                // is added after a dash only when it is set.
                                string lDescription = lMemberSubscription.Subscription.Description;
                                lDescription += string.Format(" [{0:dd-MM-yy}", lMemberSubscription.BeginDate);
                                if (lMemberSubscription.EndDate.HasValue)
                                    lDescription += string.Format(" - {0:dd-MM-yy}]", lMemberSubscription.EndDate.Value);
                                else
                                    lDescription += "]";
                                // The "recurring" sequence type charges the customer's existing
                                // mandate. The amount is the subscription remainder in EUR.
                                var lPaymentRequest = new PaymentRequest
                                {
                                    CustomerId = lMemberSubscription.Member.WebshopId,
                                    SequenceType = "recurring",
                                    Description = lDescription,
                                    Amount = new Amount(Currency.EUR, lMemberSubscription.Remainder)
                                };
                                //add member subscription info:
                                PayJobWebOrder lPayJobWebOrder = new PayJobWebOrder();
                                // The metadata is a JSON PayJobWebOrder carrying the
                                // MEMBERSUBSCRIPTION marker and the subscription Id. Mollie sends
                                // it along with the payment to the webhook below.
                                lPayJobWebOrder.Guid = "MEMBERSUBSCRIPTION";
                                lPayJobWebOrder.Id = lMemberSubscription.Id;
                                
                                // The webhook URL is built from the owner's base URL plus the
                                // purchase order-paid endpoint.
                                lPaymentRequest.WebhookUrl = ConnectedUser.GetBaseUrlCore(aPayJob.OwnerId, true) + "/api/v1/purchase/order-paid-webhook";
                                lPaymentRequest.Metadata = JsonConvert.SerializeObject(lPayJobWebOrder);
                                // Connect payments carry a fixed application fee of EUR 0.13 and
                                // the club's Mollie profile id.
                                if (lMollieConnect)
                                {
                                    lPaymentRequest.ApplicationFee = new ApplicationFee()
                                    {
                                        Amount = new Amount("EUR", "0.13"), Description = "Transactioncost + VAT"
                                    };
                                    lPaymentRequest.ProfileId = lMollieProfileId;
                                }

                                // Idempotency safety: a new CreatePaymentAsync call without the same
                                // X-Idempotency-Key would create a second charge at Mollie when a network
                                // timeout occurs on the first call (payment may have been created but the
                                // pay_ref may not have been saved). Derive the key from immutable subscription
                                // fields so repeated runs in the same billing period reuse the same key
                                // (Mollie returns the existing result instead of charging twice).
                                // Key includes remainder so that adding a new charge (different remainder)
                                // within the same month (e.g. child membership joins mid-period) gets
                                // a new key and is not blocked by the key from the original charge.
                                bool lPaymentCreated = false;
                                // Example: subscription 1234 with a remainder of 25.5, run in a
                                // given month, gives "payjob-1234-25.50-" followed by the year and
                                // month as yyyyMM. The decimal separator follows the current
                                // culture.
                                string lIdempotencyKey = $"payjob-{lMemberSubscription.Id}-{lMemberSubscription.Remainder:0.00}-{DateTime.Today:yyyyMM}";
                                try
                                {
                                    using (lMollieClient.WithIdempotencyKey(lIdempotencyKey))
                                    {
                                        PaymentResponse lPaymentResponse =
                                            await lMollieClient.CreatePaymentAsync(lPaymentRequest, false);
                                        // Only a "pending" response counts as a created charge.
                                        // Any other status is appended to the report, and the
                                        // subscription keeps its reference and unpaid state.
                                        if (lPaymentResponse.Status == "pending")
                                        {
                                            // The Mollie payment id is stored as the subscription
                                            // reference before the subscription is marked paid.
                                            lMemberSubscription.Reference = lPaymentResponse.Id;
                                            lMemberSubscription.UpdateRef();
                                            lTotal += lMemberSubscription.Remainder;
                                            lInfoText += lDescription + "\t" + ConnectedUser.RoundMoneyNoRuleCurrency(lMemberSubscription.Remainder) + "\t" + lPaymentResponse.Status;
                                            // The pay method comes from the global
                                            // online_purchase_pay_id parameter. When that
                                            // parameter is missing or not numeric, GetPayMethod
                                            // receives 0 and passes null.
                                            lMemberSubscription.SetPaid(GetPayMethod(GetPurchasePayId()), lMemberSubscription.OwnerId, "MollieInterface",
                                                DateTime.Now, "");
                                            lPaymentCreated = true;
                                        }
                                        else
                                        {
                                            lInfoText += lDescription + "\t" + ConnectedUser.RoundMoneyNoRuleCurrency(lMemberSubscription.Remainder) + "\t" + lPaymentResponse.Status;
                                        }
                                    }
                                }
                                catch (Exception e2)
                                {
                                    // The exception text is appended to the member's report line,
                                    // and the loop continues with the next row.
                                    lInfoText += e2.Message;
                                    // Log details so that a payment that may have been created without the
                                    // response being received can be checked at Mollie
                                    AddServiceLog($"Payment FAILED for subscription {lMemberSubscription.Id} ({lMemberSubscription.Member.FullName}), idempotency key {lIdempotencyKey}: {e2.Message}. " +
                                        "The payment may still exist at Mollie - verify before collecting again.");
                                }
                                // The batch is created lazily on the first successful charge, so a
                                // run without charges leaves no batch. It is named after the job
                                // description followed by today's date as dd-MM-yyyy.
                                if (lPaymentCreated)
                                {
                                    if (lBatch == null)
                                    {
                                        lBatch = ConnectedUser.BankBatchFactory.Add(
                                            string.Format("{0}{1:dd-MM-yyyy}", aPayJob.Description, DateTime.Today),
                                            "", "", "", InterfaceName, BankBatch.BankBatchType.PAYJOB, aPayJob.OwnerId);
                                    }
                                    // Batch lines are numbered 1, 2, 3 and so on, in the order of
                                    // successful charges only.
                                    lSentCount++;
                                    // The line amount is read back from the request's Amount
                                    // through its explicit decimal conversion, together with the
                                    // member's IBAN, BIC and the subscription Id.
                                    lBatch.AddLine(lSentCount, lDescription, "", (decimal)lPaymentRequest.Amount,
                                        lMemberSubscription.MemberId, lMemberSubscription.Member.IBAN, lMemberSubscription.Member.BIC,
                                        lMemberSubscription.Id, BankBatch.BankBatchLineType.PAYMENT, true,
                                        lMemberSubscription.OwnerId);
                                }
                            }
                            else
                            {
                                lInfoText += "No valid mandate found, please provide IBAN";
                            }
                            lInfoText += Environment.NewLine;
                        }
                        else
                        {
                            // Skipped rows pause two seconds before the next row is processed.
                            await Task.Delay(2000);
                        }
                    }
                    // The batch total becomes the sum of pending payments only. The transaction
                    // count is recomputed before the batch is saved.
                    if (lBatch != null)
                    {
                        lBatch.TotalAmount = lTotal;
                        lBatch.ReCountTransations();
                        lBatch.Update();
                        AddServiceLog($"Batch created Id {lBatch.Id} | Total {ConnectedUser.RoundMoneyNoRuleCurrency(lTotal)}");
                    }
                }
                catch (Exception e)
                {
                    // An unexpected error stops the remaining rows. It flags the job as failed and
                    // mails a club error naming the last member id and IBAN reached.
                    aPayJob.LastRunFailed = true;
                    // lRunFailed suppresses the report mail below, even when some payments were
                    // already sent before the error.
                    lRunFailed = true;
                    aPayJob.Update();
                    AddServiceLogError("SendUnPaid: " + e.Message);
                    ConnectedUser.SendClubError(InterfaceName + " Error on " + ConnectedUser.CurrentClub.Description + Environment.NewLine + e.Message + $" | MemberId {lLastMemberId} |IBAN {lLastIBAN}", ConnectedUser.ComputerName);
                }
                // The report is mailed only when at least one payment was created and the loop
                // finished without an exception.
                if (lSentCount > 0 && !lRunFailed)
                {
                    ConnectedUser.OutboxFactory.Add(InterfaceName + ": " + aPayJob.Description, lInfoText, aPayJob.MailTo, true, 0, aPayJob.OwnerId, null, "", null, null, null, null, aPayJob.MailCCRecipients, aPayJob.MailBCCRecipients);
                }
            }
            catch
            {
                // Exceptions outside the inner try end the job quietly. The finally block still
                // records the run.
                return;
            }
            finally
            {
                // Reached after every exit, including the early return when GetMollieToken fails,
                // so every run is recorded and the job list reloaded.
                aPayJob.RunJob(InterfaceName);
                ConnectedUser.PayJobs.Refresh();
            }
        }
        /// <summary>
        /// The comparison is exact and case-sensitive. "NL" maps to nl_BE, "FR" to fr_BE and "DE"
        /// to de_DE; any other value, including null or lowercase "nl", maps to en_US.
        /// </summary>
        private string GetMollieLocale(string aLanguageId)
        {
            if (aLanguageId == "NL")
                return Locale.nl_BE;
            if (aLanguageId == "FR")
                return Locale.fr_BE;
            if (aLanguageId == "DE")
                return Locale.de_DE;
            return Locale.en_US;
        }
        /// <summary>
        /// Reads online_purchase_pay_id at owner 0. It returns 0 when the value is not numeric,
        /// which makes GetPayMethod return null.
        /// </summary>
        private int GetPurchasePayId()
        {
            if (ConnectedUser.Parameters.IsParameterNumeric("online_purchase_pay_id", 0))
            {
                return ConnectedUser.Parameters.GetParameterValueNumeric("online_purchase_pay_id", 0);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Ids of zero or less return null without a lookup.
        /// </summary>
        private PayMethod GetPayMethod(int aId)
        {
            if (aId > 0)
            {
                return ConnectedUser.PayMethods.FindById(aId);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Validates the club and job, then refuses to build a file when an unfinished SEPA batch
        /// with the same name exists today. Otherwise it counts the collectable rows, creates a
        /// SEPA_XML_OUT batch, writes the XML, stores it on the batch, mails it and, unless
        /// disabled, marks the batch paid. Every outcome is recorded through RunJob with a failed
        /// flag.
        /// </summary>
        private void SendSddFileMail(int payJobId)
        {
            PayJob aPayJob = new PayJob(ConnectedUser, payJobId);
            try
            {
                // The job's OwnerId is used as the club id. Without a matching club, the run is
                // recorded as failed and nothing is built.
                Club aClub = ConnectedUser.Clubs.FindByClubId(aPayJob.OwnerId);
                if (aClub == null)
                {
                    aPayJob.RunJob("SendSddFileMail", true);
                    AddServiceLogError("SendSddFileMail: Club must be specified");
                    ConnectedUser.SendClubError(InterfaceName + " Error: <Club must be specified>", System.Environment.MachineName);
                    return;
                }
                AddServiceLog("Running job SendSddFileMail for " + aPayJob.Description);
                string lMailTo = aPayJob.MailTo;
                decimal lTotal = 0;
                string lInfoText = "Process " + aClub.Translate("NODEPAYS") + ": " + aPayJob.Description;
                string lInfoTextCodaFileNumber = aPayJob.Description;
                int lCount = 0;
                int lCountError = 0;
                // The file name is the description with underscores removed plus today's date as
                // ddMMyy. For example, "Fees_Q1" becomes "FeesQ1" followed by six date digits. The
                // same name identifies the batch.
                string lFileCodaFilenNumber = aPayJob.Description.Replace("_", "") + DateTime.Today.ToString("ddMMyy");
                string lFileClubIban = aClub.IBANSepa;
                string lFileClubBic = aClub.BICSepa;
                BankBatch lBatch = null;
                // The list and the member caches are reset per run. CheckRowSepa returns false for
                // every row while the list is null.
                mListSepaOK = new List<int>();
                mListOfMembers = new List<CachedMemberSepa>();
                mMembersDatatable = new STMEMBERDataTable();
                // An empty or whitespace description would yield a file name made only of the
                // date, so the run is recorded as failed.
                if (string.IsNullOrWhiteSpace(aPayJob.Description))
                {
                    aPayJob.RunJob(InterfaceName, true);
                    AddServiceLogError("SendSddFileMail: payjob description cannot be empty");
                    ConnectedUser.SendClubError(InterfaceName + " Error on " + aClub.Description, "");
                    return;
                }
                // A creditor id shorter than 10 characters stops the run as failed.
                if (aClub.CreditorId.Length < 10)
                {
                    aPayJob.RunJob("SendSddFileMail", true);
                    AddServiceLogError("SendSddFileMail: MISSING OR INVALID CREDITORID");
                    ConnectedUser.SendClubError(InterfaceName + " Error <MISSING OR INVALID CREDITORID> in " + aClub.Description, "");
                    return;
                }
                // The club IBAN must pass CheckAccountNbr with the true flag, and the BIC must
                // have at least 8 characters.
                if (!ClubUtilities.CheckAccountNbr(lFileClubIban, true) || lFileClubBic.Length < 8) // the use of IBAN is correct
                {
                    aPayJob.RunJob("SendSddFileMail", true);
                    AddServiceLogError("SendSddFileMail: Invalid IBAN/BIC");
                    ConnectedUser.SendClubError(InterfaceName + " Error <Invalid IBAN/BIC/CREDITORID> in " + aClub.Description, "");
                    return;
                }
                try
                {
                    // This guards against building a second file under the same name on the same
                    // day while an earlier batch of that name is still unfinished.
                    BankBatch lExistingBatch = ConnectedUser.BankBatchFactory.FindUnfinishedSepaBatchToday(lFileCodaFilenNumber, aPayJob.OwnerId);
                    if (lExistingBatch != null)
                    {
                        string lMessage = string.Format("SendSddFileMail: batch {0} ({1}) from {2:HH:mm} is still {3}, no new file created", lExistingBatch.Id, lExistingBatch.Name, lExistingBatch.CreatedOn, lExistingBatch.Status);
                        // The existing batch is marked paid again when its status is PAYING, or
                        // when pay_job_set_auto_paid is anything but exactly "0". An empty
                        // parameter value also counts as enabled.
                        if (lExistingBatch.Status == "PAYING" || ConnectedUser.GetParameterValue("pay_job_set_auto_paid", aPayJob.OwnerId) != "0")
                        {
                            ReturnModel lResultSimple = lExistingBatch.SetPaid(aPayJob.ProcessDate, aPayJob.Description);
                            lMessage += " | resumed mark as paid: " + lResultSimple.Message;
                        }
                        // The run is recorded as not failed, yet the situation is logged as an
                        // error and mailed to the club.
                        aPayJob.RunJob(InterfaceName, false);
                        AddServiceLogError(lMessage);
                        ConnectedUser.SendClubError(InterfaceName + " on " + aClub.Description + ": " + lMessage, System.Environment.MachineName);
                        return;
                    }
                    // The first pass uses CheckRowSepa to split rows into collectable rows, which
                    // are counted and totalled, and rejected rows, which only increase the error
                    // count.
                    STMEMBERPAYDataTable lPayments = aPayJob.GetMemberSubscriptions;
                    foreach (STMEMBERPAYRow lPayment in lPayments)
                    {
                        if (CheckRowSepa(lPayment))
                        {
                            // Each remainder is rounded to 2 decimals before it is added. For
                            // example, 12.345 rounds to 12.34 under the default to-even rounding.
                            lTotal += Math.Round(lPayment.remainder, 2);
                            lCount++;
                        }
                        else
                        {
                            lCountError++;
                        }
                    }
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("LBLACTIVEPERIOD") + ": " + aPayJob.ActivePeriodStartDate.ToString("dd-MM-yyyy") + " - " + aPayJob.ActivePeriodEndDate.ToString("dd-MM-yyyy");
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("lblProcessDate") + string.Format(": {0:dddd, dd-MM-yyyy}", aPayJob.ProcessDate);
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("lblTotal") + ": " + ConnectedUser.RoundMoneyNoRuleCurrency(lTotal);
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("LBLCOUNT") + string.Format(" OK: {0}", lCount);
                    lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("LBLCOUNT") + string.Format(" ERROR: {0}", lCountError);
                    lInfoText += Environment.NewLine + "------------------------------------------------------------------------------------------------------" + Environment.NewLine;
                    // With no collectable rows, only the summary is mailed, and the {0} in
                    // msgPaysFound is replaced by "0". No batch or file is created, and the run is
                    // recorded as successful.
                    if (lCount == 0)
                    {
                        lInfoText += Environment.NewLine + ConnectedUser.LanguageResources.Translate("msgPaysFound").Replace("{0}", "0") + Environment.NewLine;
                        aPayJob.RunJob(InterfaceName, false);
                        ConnectedUser.OutboxFactory.Add(InterfaceName + ": " + aPayJob.Description, lInfoText, lMailTo, true, 0, aPayJob.OwnerId, null, "", null, null, null, null, aPayJob.MailCCRecipients, aPayJob.MailBCCRecipients);
                        return;
                    }
                    DLMemberSearch dlMembersSearch = new DLMemberSearch(ConnectedUser.ConnectionString);
                    // One query loads every distinct member of the job. The IN list is built from
                    // the integer member_id values.
                    var MemberIds = lPayments.Select(r => r.member_id).Distinct().ToList();
                    string where = " WHERE MEMBER_ID IN (" + string.Join(",", MemberIds) + ")";
                    // The result fills mMembersDatatable, which GetMemberCached searches before it
                    // loads single members.
                    dlMembersSearch.FillByParms(where, ref mMembersDatatable, 0, "FIN_ACCOUNT_NBR,FIN_COMPANY,SEPA_AMENDMENT,SEPA_MANDATE_ID,SEPA_SIGNATURE,STREET,CITY,ZIP,COUNTRY_CODE,SEPA_MANDATE_STATUS,COMPANY_INFO", 0, 1);
                    // The batch is created and saved with the first-pass total before any XML is
                    // written. ExecutedOn is the job's ProcessDate.
                    lBatch = ConnectedUser.BankBatchFactory.Add(lFileCodaFilenNumber, aClub, lInfoTextCodaFileNumber, BankBatch.BankBatchType.SEPA_XML_OUT);
                    lBatch.ExecutedOn = aPayJob.ProcessDate;
                    lBatch.TotalAmount = lTotal;
                    lBatch.Update();
                    lTotal = 0;
                    // UTF8Encoding(false) writes no byte order mark, so the file starts directly
                    // with the XML declaration.
                    UTF8Encoding encoding = new UTF8Encoding(false);
                    using (MemoryStream lMemoryStream = new MemoryStream())
                    using (XmlTextWriter writer = new XmlTextWriter(lMemoryStream, encoding))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement("Document");
                        // The batch writes the namespace attributes of the Document element.
                        lBatch.SepaWriteDocumentAttributes(writer);
                        writer.WriteStartElement("CstmrDrctDbtInitn");
                        var lAmendmentList = new List<string>();
                        int lCountAmendments = 0;
                        int lCountItems = 0;
                        lCount = 0;
                        // The report pass counts lCountItems as the rows whose chosen account
                        // passes the IBAN check. That count becomes the group header count and
                        // NbOfTxs, so it must match the transactions written later.
                        foreach (STMEMBERPAYRow lPayment in lPayments)
                        {
                            // lCount numbers every row of at least 0.01, including rows that end
                            // with an error text, so the report numbering can run ahead of
                            // lCountItems.
                            if (lPayment.remainder >= Convert.ToDecimal(0.01))
                            {
                                lCount++;
                                MemberSubscription lMemberSubscription = new MemberSubscription(ConnectedUser, lPayment);
                                lInfoText += string.Format("{0}{1}{2}", lCount, "\t", lMemberSubscription.FullName).PadRight(50);
                                string lSubscriptionDescription = lMemberSubscription.Subscription.Description;
                                lSubscriptionDescription += string.Format(" [{0:dd-MM-yy}", lMemberSubscription.BeginDate);
                                if (lMemberSubscription.EndDate.HasValue)
                                    lSubscriptionDescription += string.Format(" - {0:dd-MM-yy}]", lMemberSubscription.EndDate.Value);
                                else
                                    lSubscriptionDescription += "]";
                                CachedMemberSepa lMember = GetMemberCached(lPayment.member_id);
                                // A member that cannot be loaded gets a log entry and no report
                                // text after its name.
                                if (lMember == null)
                                {
                                    AddServiceLogError(string.Format("SEPA line skipped: member {0} could not be loaded (subscription {1}).", lPayment.member_id, lPayment.pay_sequence));
                                }
                                else
                                {
                                    string lMemberIban = lMember.IBAN;
                                    string lMandateId = lMember.SepaMandateId;
                                    bool lAmendment = lMember.SepaAmendment;
                                    // The company account is used when the subscription asks for
                                    // company SEPA and the company IBAN is OK, or whenever the
                                    // private IBAN is not OK. For example, a member whose private
                                    // IBAN is not OK and who has no company IBAN fails the check
                                    // below.
                                    if ((lMemberSubscription.Subscription.UseCompanySepa && lMember.CompanyIBANOK) || !lMember.IBANOK)
                                    {
                                        lMemberIban = lMember.COMPANYIBAN;
                                        lMandateId = lMember.COMPANYMANDATEID;
                                        lAmendment = lMember.COMPANYSMNDA;
                                    }
                                    if (ClubUtilities.CheckAccountNbr(lMemberIban, true))
                                    {
                                        // Counts each mandate marked as an amendment once per run,
                                        // keyed by mandate id.
                                        if (lAmendment && !lAmendmentList.Contains(lMandateId))
                                        {
                                            lAmendmentList.Add(lMandateId);
                                            lCountAmendments++;
                                        }
                                        lCountItems++;
                                        lInfoText += lSubscriptionDescription + "\t" + ConnectedUser.RoundMoneyNoRuleCurrency(lPayment.remainder) + "\t";
                                        if (lMemberSubscription.Subscription.UseCompanySepa && lMember.CompanyIBANOK)
                                            lInfoText += "[" + ConnectedUser.LanguageResources.Translate("lblbusinessbankaccount") + "]\t";
                                    }
                                    else if (lMember.SepaMandateStatusId == 4)
                                        lInfoText += "Member in Debt Collection";
                                    else
                                        lInfoText += "No valid mandate found, please provide IBAN";
                                    lInfoText += Environment.NewLine;
                                }
                            }
                        }

                        // The group header is written with lCountItems even when it is zero.
                        // Payment information is written only when there is at least one item.
                        lBatch.SepaWriteGroupHeader(writer, lCountItems);
                        if (lCountItems > 0)
                            WritePaymentInformation(writer, lCountItems, aClub, aPayJob.ProcessDate, lPayments, lBatch);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                        // Closing the writer flushes it into the memory stream.
                        // MemoryStream.ToArray still works after the stream is closed, and both
                        // reads below rely on that.
                        writer.Close();
                        // The new batch is set to UNPAID and its transaction count is recomputed
                        // from the lines inserted while the XML was written.
                        lBatch.SetStatus("UNPAID");
                        lBatch.ReCountTransations();
                        ConnectedUser.BankBatchFactory.RevertAbandonedBatches();
                        AddServiceLog($"Batch created Id {lBatch.Id} | Total {ConnectedUser.RoundMoneyNoRuleCurrency(lBatch.TotalAmount)} | NbrOfTx {lBatch.CountTransactions}");
                        byte[] lBytes = lMemoryStream.ToArray();
                        // The stored file content is the same UTF-8 bytes decoded to a string, so
                        // the batch text matches the mailed attachment.
                        string lXmlString = Encoding.UTF8.GetString(lBytes);
                        lBatch.UpdateFileContent(lXmlString);
                        // Only send the file if there are payments to process
                        if (lCountItems > 0 && lMailTo.Contains("@"))
                        {
                            // The upload instruction is put in front of the report text only in
                            // the mailed version.
                            lInfoText = aClub.Translate("msgPayBatchCreatedUploadToBank") + Environment.NewLine + Environment.NewLine + lInfoText;
                            var lListAttachments = new List<EmailAttachment>();
                            // The attachment is named after the file number with an .xml extension
                            // and carries the bytes just stored.
                            lListAttachments.Add(new EmailAttachment { FileName = lFileCodaFilenNumber + ".xml", Content = lMemoryStream.ToArray() });
                            ConnectedUser.OutboxFactory.Add(InterfaceName + ": " + aPayJob.Description, lInfoText, lMailTo, ref lListAttachments, System.Environment.MachineName, true, 0, aPayJob.OwnerId, null, "", null, null, null, null, aPayJob.MailCCRecipients, aPayJob.MailBCCRecipients);
                        }
                        // Marks the new batch paid at the ProcessDate unless pay_job_set_auto_paid
                        // is exactly "0".
                        if (ConnectedUser.GetParameterValue("pay_job_set_auto_paid", aPayJob.OwnerId) != "0")
                        {
                            ReturnModel lResultSimple = lBatch.SetPaid(aPayJob.ProcessDate, aPayJob.Description);
                            AddServiceLog(lResultSimple.Message);
                        }
                        // Success is recorded only after the file is stored, the mail is queued
                        // and the optional paid marking is done.
                        aPayJob.RunJob(InterfaceName, false);
                    } // using memory stream
                }
                catch (Exception e)
                {
                    // Errors inside the build record a failed run and are logged.
                    aPayJob.RunJob(InterfaceName, true);
                    AddServiceLogError("SendSddFileMail: " + e.Message);
                    ConnectedUser.InsertLoggingError(e, true, "SendSddFileMail", aPayJob.Description, null);
                }
                return;
            }
            catch (Exception e)
            {
                // Failures before the inner try, such as the club lookup or the validation calls,
                // land here. They are logged both to the service log and to the error log.
                AddServiceLogError("SendSddFileMail: " + e.Message);
                ConnectedUser.InsertLoggingError(e, true, "SendSddFileMail", aPayJob.Description, null);
                // Recording the failed run can fail as well when the database is unreachable; the
                // job then stays flagged running, as nothing may escape this worker.
                try { aPayJob.RunJob(InterfaceName, true); } catch { }
                return;
            }
            finally
            {
                // Only the list refresh is shared here. Each branch above records its own outcome
                // through RunJob.
                ConnectedUser.PayJobs.Refresh();
            }
        }
        /// <summary>
        /// Writes one PmtInf block for the whole batch: direct debit, batch booking, SEPA service
        /// level, CORE scheme, RCUR sequence, the requested collection date and the creditor's
        /// name, IBAN, BIC and scheme id. It then writes all transactions inside it.
        /// </summary>
        private void WritePaymentInformation(XmlTextWriter aXML, int aCount, Club aClub, DateTime aDate, STMEMBERPAYDataTable aPayments, BankBatch batch)
        {

            aXML.WriteStartElement("PmtInf");
            // PaymentinfomationID: Unique identification, as assigned by the creditor, to unambiguously identify the payment information block within the message
            aXML.WriteStartElement("PmtInfId");
            if (!string.IsNullOrEmpty(aClub.SepaPmtInfoId))
            {
                // With a club SepaPmtInfoId, the id is that value plus a space and the batch id
                // padded to six digits, for example batch 42 giving "000042". MakeSepaText limits
                // the result to 35 characters.
                aXML.WriteString(ClubUtilities.MakeSepaText(aClub.SepaPmtInfoId + " " + batch.Id.ToString("000000"), 35));
            }
            else
            {
                // Otherwise the batch name is cut to 25 characters, so name, space and six-digit
                // id total at most 32 characters.
                string lBatchName = batch.Name;
                if (lBatchName.Length > 25)
                {
                    lBatchName = lBatchName.Substring(0, 25);
                }
                aXML.WriteString(ClubUtilities.MakeSepaText(lBatchName + " " + batch.Id.ToString("000000"), 35));
            }
            aXML.WriteEndElement(); // PmtInfId
            // Paymenttype
            aXML.WriteStartElement("PmtMtd");
            aXML.WriteString("DD");
            aXML.WriteEndElement(); // PmtMtd
            // Batch booking : If true, indicates that one entry will be made for all transactions in the batch.
            //                 If false, indicates that a separate entry will be made per transaction
            aXML.WriteStartElement("BtchBookg");
            aXML.WriteString("true");
            aXML.WriteEndElement(); // BtchBookg
            //Number of transactions	NbOfTxs
            aXML.WriteStartElement("NbOfTxs");
            // aCount must equal the number of DrctDbtTxInf elements written below, and the caller
            // passes lCountItems for it.
            aXML.WriteString(aCount.ToString());
            aXML.WriteEndElement(); // NbOfTxs
            //nested second level element  
            aXML.WriteStartElement("PmtTpInf");
            //nested second level element	  
            aXML.WriteStartElement("SvcLvl");
            //nested third level element	  
            aXML.WriteStartElement("Cd");
            aXML.WriteString("SEPA");
            aXML.WriteEndElement(); // SvcLvl-Cd
            aXML.WriteEndElement(); // SvcLvl
                                    //nested second level element	  
            aXML.WriteStartElement("LclInstrm");
            //nested third level element	  
            aXML.WriteStartElement("Cd");
            aXML.WriteString("CORE");
            aXML.WriteEndElement(); // LclInstrm-Cd
            aXML.WriteEndElement(); // LclInstrm
                                    //SequenceType: FRST | RCUR | FNAL | OOFF
            aXML.WriteStartElement("SeqTp");
            // Every transaction in the file is sent as RCUR; the file never uses FRST, FNAL or
            // OOFF.
            aXML.WriteString("RCUR");
            aXML.WriteEndElement(); // SeqTp
            aXML.WriteEndElement(); // PmtTpInf
                                    // Requested collection date
            aXML.WriteStartElement("ReqdColltnDt");
            // The collection date is the job's ProcessDate in ISO yyyy-MM-dd form.
            aXML.WriteString(aDate.ToString("yyyy-MM-dd"));
            aXML.WriteEndElement();
            // Creditor Name
            aXML.WriteStartElement("Cdtr");
            aXML.WriteStartElement("Nm");
            aXML.WriteString(aClub.SepaNameANSI);
            aXML.WriteEndElement(); // Nm
            aXML.WriteEndElement(); // Cdtr
                                    // Creditor Account
            aXML.WriteStartElement("CdtrAcct");
            aXML.WriteStartElement("Id");
            aXML.WriteStartElement("IBAN");
            // Spaces are removed from the club IBAN, which was validated before the batch was
            // created.
            aXML.WriteString(aClub.IBANSepa.Replace(" ", ""));
            aXML.WriteEndElement(); // IBAN
            aXML.WriteEndElement(); // Id
            aXML.WriteEndElement(); // CdtAcct
                                    //Creditor Agent
            aXML.WriteStartElement("CdtrAgt");
            //nested second level element	  
            aXML.WriteStartElement("FinInstnId");
            //nested third level element	  
            aXML.WriteStartElement(BankBatch.SepaBicElementName(ConnectedUser, aClub.Id));
            // The BIC element name comes from BankBatch.SepaBicElementName for this club, and its
            // value is the club BIC without spaces.
            aXML.WriteString(aClub.BICSepa.Replace(" ", ""));
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            // Ultimate Creditor
            string lUltimate = ConnectedUser.GetParameterValue("sepa_ultimate_creditor", aClub.Id);
            // The ultimate creditor block is written only when sepa_ultimate_creditor is set for
            // the club, limited to 70 characters.
            if (!string.IsNullOrEmpty(lUltimate))
            {
                aXML.WriteStartElement("UltmtCdtr");
                aXML.WriteStartElement("Nm");
                aXML.WriteString(ClubUtilities.MakeSepaText(lUltimate, 70));
                aXML.WriteEndElement(); // Nm
                aXML.WriteEndElement(); // UltmtCdtr
            }
            //Charge Bearer
            aXML.WriteStartElement("ChrgBr");
            aXML.WriteString("SLEV");
            aXML.WriteEndElement(); // ChrgBr
            //Creditor Scheme ID
            aXML.WriteStartElement("CdtrSchmeId");
            aXML.WriteStartElement("Id");
            aXML.WriteStartElement("PrvtId");
            aXML.WriteStartElement("Othr");
            aXML.WriteStartElement("Id");
            // The creditor id was checked earlier to have at least 10 characters.
            aXML.WriteString(aClub.CreditorId);
            aXML.WriteEndElement(); // Id
            aXML.WriteStartElement("SchmeNm");
            aXML.WriteStartElement("Prtry");
            aXML.WriteString("SEPA");
            aXML.WriteEndElement(); // Prtry
            aXML.WriteEndElement(); // SchmeNm
            aXML.WriteEndElement(); // Othr
            aXML.WriteEndElement(); // PrvtId
            aXML.WriteEndElement(); // Id
            aXML.WriteEndElement(); // CdtrSchmeId
            // The transactions are written inside PmtInf, before that element is closed.
            WriteDirectDebitTransactionInformation(aXML, aClub, aPayments, batch);
            aXML.WriteEndElement(); // PmtInf
        }
        /// <summary>
        /// The element Transaction Information and Status (CstmrDrctDbtInitn/PmtInf/DrctDbtTxInf) follows after the Payment Information element.
        /// This element contains all information related to the actual execution of a single and unique transaction:
        /// </summary>
        /// <param name="aXML"></param>
        /// <param name="aClub"></param>
        /// <param name="aPayments"></param>
        /// <param name="batch"></param>
        private void WriteDirectDebitTransactionInformation(XmlTextWriter aXML, Club aClub, STMEMBERPAYDataTable aPayments, BankBatch batch)
        {
            // The export prefix is upper-cased and starts every transaction description.
            string lExportPrefix = ConnectedUser.GetParameterValue("data_export_ref_prefix", aClub.Id).ToUpper();
            // Transaction numbers start at 1 and are shared by the database line and the XML
            // element of each transaction.
            int lCount = 1;
            // lListPaySequences keeps a subscription from being written twice. lAmendmentList
            // limits the mandate-status update to once per member per run.
            var lListPaySequences = new List<int>();
            var lAmendmentList = new List<int>();

            foreach (STMEMBERPAYRow lPayment in aPayments)
            {
                // The single & evaluates both conditions. A row needs a remainder of at least 0.01
                // and a pay_sequence not yet written.
                if (lPayment.remainder >= Convert.ToDecimal(0.01) & !lListPaySequences.Contains(lPayment.pay_sequence))
                {
                    CachedMemberSepa lMember = GetMemberCached(lPayment.member_id);
                    // Members that could not be loaded are skipped silently here; GetMemberCached
                    // has already logged them.
                    if (lMember != null)
                    {
                        Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(lPayment.sub_id);
                        MemberSubscription lMemberSubscription = new MemberSubscription(ConnectedUser, lPayment);
                        string lMemberIban = lMember.IBAN;
                        string lMemberBic = lMember.BIC;
                        string lMandateId = lMember.SepaMandateId;
                        // The mandate date defaults to today and is replaced only when a signature
                        // date exists for the chosen account.
                        DateTime lMandateDate = DateTime.Today;
                        bool hasSepaDate = lMember.HasSepaSignatureDate;
                        bool lAmendment = lMember.SepaAmendment;
                        // The same account rule as the report pass: the company account is used
                        // for company-SEPA subscriptions with an OK company IBAN, or whenever the
                        // private IBAN is not OK.
                        if ((lSubscription.UseCompanySepa && lMember.CompanyIBANOK) || !lMember.IBANOK)
                        {
                            lMemberIban = lMember.COMPANYIBAN;
                            lMemberBic = lMember.COMPANYBIC;
                            lMandateId = lMember.COMPANYMANDATEID;
                            hasSepaDate = lMember.COMPANYSIGNATURE.HasValue;
                            if (hasSepaDate)
                                lMandateDate = lMember.COMPANYSIGNATURE.Value;
                            lAmendment = lMember.COMPANYSMNDA;
                            // Once the company mandate has been sent as an amendment, reset its amendment flag
                            // so that later collection runs no longer mark it as amended.
                            if (lAmendment && lMemberIban.Length > 0 && hasSepaDate)
                            {
                                // The reset stores the member's current company mandate id, IBAN,
                                // BIC and signature with the amendment flag set to false. Lock
                                // timeouts are retried.
                                RunMemberUpdateWithLockRetry(lMember.MemberId, "company amendment reset", () =>
                                {
                                    lMemberSubscription.Member.UpdateSepaCompany(
                                        lMemberSubscription.Member.CompanyAccount.MandateId,
                                        lMemberSubscription.Member.CompanyAccount.Iban,
                                        lMemberSubscription.Member.CompanyAccount.Bic,
                                        false,
                                        lMemberSubscription.Member.CompanyAccount.Signature.Value,
                                        InterfaceName);
                                });
                            }
                        }
                        else if (hasSepaDate)
                            lMandateDate = lMember.SepaSignatureDate;
                        // An empty mandate id falls back to the member id as text, so every
                        // transaction carries a mandate reference.
                        if (string.IsNullOrEmpty(lMandateId))
                            lMandateId = lMember.MemberId.ToString();
                        if (ClubUtilities.CheckAccountNbr(lMemberIban, true))
                        {
                            lListPaySequences.Add(lMemberSubscription.Id);
                            // The description reads prefix, subscription id, a dash, the
                            // translated member-id label, the member id and the subscription's
                            // SEPA description.
                            string lDescription = $"{lExportPrefix} {lMemberSubscription.Id} - " +
                                                  $"{ConnectedUser.LanguageResources.Translate("lblmemberid")} {lMember.MemberId} " +
                                                  lSubscription.SepaDescription;
                            // data_export_coda_fields works as flags. Character 0 adds the member
                            // name, 1 the club name and 2 the subscription dates, and any text
                            // from position 3 is appended. For example, "101Fee" adds the name,
                            // the dates and " Fee".
                            string lSddFields = ConnectedUser.GetParameterValue("data_export_coda_fields", aClub.Id);
                            if (lSddFields.Length == 0)
                            {
                                // An unset parameter is saved for the club as "000", so all three
                                // flags are off and nothing extra is appended.
                                lSddFields = "000"; //by default not used
                                ConnectedUser.Parameters.Update(lSddFields, "data_export_coda_fields", "", aClub.Id);
                            }
                            if (lSddFields.Length > 0 && lSddFields[0] == '1')
                                lDescription += " " + lMember.FullNameANSI;
                            if (lSddFields.Length > 1 && lSddFields[1] == '1') //club
                                lDescription += " " + aClub.NameANSI;
                            if (lSddFields.Length > 2 && lSddFields[2] == '1') //subdates
                            {
                                lDescription += " " + lMemberSubscription.BeginDate.ToString("dd-MM-yy");
                                if (lMemberSubscription.EndDate.HasValue)
                                    lDescription += " " + ConnectedUser.LanguageResources.Translate("LBLTO") + " " + lMemberSubscription.EndDate.Value.ToString("dd-MM-yy");
                            }
                            if (lSddFields.Length > 3) //standard
                                lDescription += " " + lSddFields.Substring(3);

                            // The batch line is inserted and the XML transaction written with the
                            // same number, description, mandate, IBAN and BIC.
                            batch.InsertSepaLine(lCount, lDescription, lAmendment, lMandateId, lMemberIban, lMemberBic, lMemberSubscription);
                            batch.SepaWriteTransaction(aXML, lCount, lMember.FullNameANSI, lMember.SepaAddress, lMemberSubscription.Remainder,
                                lMandateId, lMandateDate, lAmendment, lMemberIban, lMemberBic, lDescription);
                            lCount++;
                            // A member with mandate status 0 is moved to Valid once per run. The
                            // update applies only if the reloaded member still reports NoMandate.
                            if (lMember.SepaMandateStatusId == 0 && !lAmendmentList.Contains(lMember.MemberId))
                            {
                                lAmendmentList.Add(lMember.MemberId);
                                RunMemberUpdateWithLockRetry(lMember.MemberId, "SEPA mandate status", () =>
                                {
                                    using (Member lUpdateMember = new Member(ConnectedUser, lMember.MemberId, false))
                                    {
                                        if (lUpdateMember.SepaMandateStatus == SepaStatusType.NoMandate)
                                            lUpdateMember.UpdateSepaMandateStatus((int)SepaStatusType.Valid);
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }
        // Runs a member update, retrying when the database reports a lock timeout
        private void RunMemberUpdateWithLockRetry(int aMemberId, string aWhat, Action aUpdate)
        {
            int lAttempt = 1;
            while (true)
            {
                try
                {
                    aUpdate();
                    break;
                }
                catch (SqlException e) when (e.Number == -2 && lAttempt < 10)
                {
                    AddServiceLog($"{aWhat} of member {aMemberId}: lock timeout, retry {lAttempt}/{9}");
                }
                catch (Exception e2)
                {
                    AddServiceLogError($"{aWhat} of member {aMemberId} not updated: {e2.Message}");
                    break;
                }
                lAttempt++;
            }
        }
        /// <summary>
        /// A row is accepted when its remainder, rounded to 2 decimals, is at least 0.01 and its
        /// member's chosen account passes the IBAN check. Members that pass are remembered, so
        /// later rows for the same member skip the lookup and check.
        /// </summary>
        private bool CheckRowSepa(STMEMBERPAYRow row)
        {
            // Math.Round on a decimal rounds to even. 0.005 becomes 0.00 and is rejected, while
            // 0.015 becomes 0.02 and is accepted.
            decimal lNetAmount = Math.Round(row.remainder, 2);
            bool lSepaOK = false;
            if (mListSepaOK == null)
                return false;
            if (mListSepaOK.Contains(row.member_id))
            {
                lSepaOK = true;
            }
            else
            {
                CachedMemberSepa lCachedMember = GetMemberCached(row.member_id);
                // A member who cannot be loaded makes the row count as an error.
                if (lCachedMember == null)
                    return false;
                Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(row.sub_id);
                string lMemberIban = lCachedMember.IBAN;
                // The same company-or-private account rule as the file writer, reduced here to the
                // IBAN alone.
                if ((lSubscription.UseCompanySepa && lCachedMember.CompanyIBANOK) || !lCachedMember.IBANOK)
                    lMemberIban = lCachedMember.COMPANYIBAN;
                if (ClubUtilities.CheckAccountNbr(lMemberIban, true))
                {
                    lSepaOK = true;
                    mListSepaOK.Add(row.member_id);
                }
            }
            if (lNetAmount >= Convert.ToDecimal(0.01) && lSepaOK)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Looks in the per-instance cache first, then the preloaded table, then loads the single
        /// member. A load failure is logged and returns null. Members stay cached until the next
        /// SEPA run resets the cache.
        /// </summary>
        private CachedMemberSepa GetMemberCached(int aMemberId)
        {
            // A null cache returns null for every member.
            if (mListOfMembers == null)
                return null;
            var lMember = mListOfMembers.Find(c => c.MemberId == aMemberId);
            if (lMember == null)
            {
                try
                {
                    // The preloaded table is searched by primary key first. Only members missing
                    // there are loaded one at a time through the member table adapter.
                    STMEMBERRow lMemberRow = mMembersDatatable.FindBymember_id(aMemberId);
                    if (lMemberRow == null)
                    {
                        STMEMBERDataTable lDatatable = new STMEMBERDataTable();
                        using (STMEMBERTableAdapter tableAdapter = ConnectedUser.TableAdapters.MemberTableAdapter)
                        {
                            tableAdapter.FillByMemberId(lDatatable, aMemberId);
                            if (lDatatable.Rows.Count > 0)
                                lMemberRow = (STMEMBERRow)lDatatable.Rows[0];
                        }
                    }
                    if (lMemberRow != null)
                    {
                        // Only found members are cached. A member that is missing everywhere is
                        // queried again on each later call.
                        lMember = new CachedMemberSepa(lMemberRow);
                        mListOfMembers.Add(lMember);
                    }
                }
                catch (Exception e)
                {
                    // Load errors are logged and null is returned, which callers treat as a
                    // skipped or rejected row.
                    AddServiceLogError("GetMemberCached: " + e.Message);
                }
            }
            return lMember;
        }
    }
}
