/*
 * Runs scheduled bank-transaction imports for the connected user's Ponto accounts. A timer fires
 * about every eight hours plus a random offset, and a first import may run at start. Each import
 * calls ImportTransactions, which, for each account's mode, synchronises the account, processes
 * its existing batches or skips it. After a full sweep, accounts whose authorisation expires
 * within 14 days get a reminder mail. ProcessTransactions builds a text report of an account's
 * created incoming batches and queues it by mail only when at least one batch returned a non-empty
 * result.
 */
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Integrations.Ponto;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// ConnectedUser Interface with the ibanity API.
    /// </summary>
    public class PontoInterface : BaseInterface
    {
        /// <summary>
        /// Backing field for mGlobalTimer; assign through the property so the Elapsed handler is
        /// attached and detached along with the timer.
        /// </summary>
        private System.Timers.Timer _mGlobalTimer;

        /// <summary>
        /// ConnectedUser Class
        /// </summary>
        /// <param name="aConnectedUser"></param>
        public PontoInterface(ConnectedUser aConnectedUser)
        {
            // Going through the property setter subscribes mGlobalTimer_Elapsed; the timer stays
            // stopped until Start sets an interval and starts it.
            mGlobalTimer = new System.Timers.Timer();

            ConnectedUser = aConnectedUser;
            InterfaceName = "Ponto Interface";
            AddServiceLog("Initialised Ponto Interface");
        }

        /// <summary>
        /// Synchronized get and set lock on the instance; the setter detaches the handler from the
        /// old timer before swapping, so a replaced timer no longer triggers imports.
        /// </summary>
        private System.Timers.Timer mGlobalTimer
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mGlobalTimer;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mGlobalTimer != null)
                {
                    _mGlobalTimer.Elapsed -=
                        new ElapsedEventHandler(mGlobalTimer_Elapsed);
                }

                _mGlobalTimer = value;
                if (_mGlobalTimer != null)
                {
                    _mGlobalTimer.Elapsed +=
                        new ElapsedEventHandler(mGlobalTimer_Elapsed);
                }
            }
        }

        /// <summary>
        /// Start Interface.
        /// </summary>
        public void Start()
        {
            // The base interval is 28,800,000 ms, and the random minutes and seconds below are
            // added on top.
            mGlobalTimer.Interval = 8 * 60 * 60 * 1000; // Every eight hours

            Random lRandom = new Random();
            // Next's upper bound is exclusive, so add1 is 2..58 minutes and add2 is 5..59 seconds;
            // for example add1=10 and add2=30 give 28,800,000+600,000+30,000 = 29,430,000 ms.
            int add1 = lRandom.Next(2, 59);
            int add2 = lRandom.Next(5, 60);


            mGlobalTimer.Interval += add1 * 60 * 1000;
            mGlobalTimer.Interval += add2 * 1000;
            mGlobalTimer.Start();
            // The first import runs only between 08:00 and 21:59, while timer ticks use a wider
            // window starting at 07:00.
            if (DateTime.Now.Hour >= 8 && DateTime.Now.Hour < 22)
            {
                string testMode = GetParameterValue("ibanity_testmode", 0);
                if (testMode != "INTEGRATION")
                {
                    // This blocks the calling thread for 400 to 2,999 ms before the import starts.
                    System.Threading.Thread.Sleep(lRandom.Next(400, 3000));
                    // The task is not awaited, so Start returns once ImportTransactions reaches
                    // its first pending await; its result string is discarded.
                    var lResult = ImportTransactions();
                }
            }
        }

        private void mGlobalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This allows hours 7 through 21, so ticks from 22:00 to 06:59 do nothing until the
            // next interval.
            if (DateTime.Now.Hour < 22 && DateTime.Now.Hour > 6)
            {
                var lResult = ImportTransactions();
            }
        }

        /// <summary>
        /// Import transactions from Ibanity server and store them to the local database.
        /// </summary>
        public async System.Threading.Tasks.Task<string> ImportTransactions(PontoAccount account = null)
        {
            try
            {
                try
                {
                    // If a single account's mode matches none of the branches below, this "Not
                    // executed" message is what gets logged and returned.
                    ReturnModel returnModel = new ReturnModel("Not executed", ReturnCodes.Success);

                    // The single-account path returns directly and never runs
                    // CheckAuthorizationExpirations.
                    if (account != null)
                    {
                        if (account.Mode == FinancialInterfaceMode.NoImportAutomaticProcessing)
                        {
                            // This mode processes batches already stored without fetching new
                            // transactions, and the caller receives the full text report.
                            return ProcessTransactions(account);
                        }

                        if (account.Mode == FinancialInterfaceMode.Disabled)
                        {
                            return "Interface disabled, please set to Manual if you want to run this job.";
                        }

                        if (account.Mode == FinancialInterfaceMode.Manual)
                        {
                            // Manual and AutomaticImportNoProcessing both pass false; only
                            // AutomaticImportWithProcessing passes true.
                            returnModel = await account.SynchronisePontoAccount(false);
                        }
                        else if (account.Mode == FinancialInterfaceMode.AutomaticImportWithProcessing)
                        {
                            returnModel = await account.SynchronisePontoAccount(true);
                        }
                        else if (account.Mode == FinancialInterfaceMode.AutomaticImportNoProcessing)
                        {
                            returnModel = await account.SynchronisePontoAccount(false);
                        }
                        AddServiceLog(returnModel.Message);
                        return returnModel.Message;
                    }

                    // The sweep skips Disabled and Manual accounts, so Manual accounts sync only
                    // when passed in explicitly, and the ProcessTransactions report is discarded
                    // here.
                    foreach (var organisation in ConnectedUser.PontoFactory.PontoOrganisations)
                    {
                        foreach (var dbAccount in organisation.PontoAccounts)
                        {
                            if (dbAccount.Mode != FinancialInterfaceMode.Disabled)
                            {
                                if (dbAccount.Mode != FinancialInterfaceMode.Manual)
                                {
                                    if (dbAccount.Mode == FinancialInterfaceMode.NoImportAutomaticProcessing)
                                    {
                                        ProcessTransactions(dbAccount);
                                    }
                                    else if (dbAccount.Mode == FinancialInterfaceMode.AutomaticImportWithProcessing)
                                    {
                                        returnModel = await dbAccount.SynchronisePontoAccount(true);
                                        AddServiceLog(returnModel.Message);
                                    }
                                    else if (dbAccount.Mode == FinancialInterfaceMode.AutomaticImportNoProcessing)
                                    {
                                        returnModel = await dbAccount.SynchronisePontoAccount(false);
                                        AddServiceLog(returnModel.Message);
                                    }
                                }
                            }
                        }
                    }

                    // This runs only when the whole sweep finished without an exception.
                    CheckAuthorizationExpirations();
                    return "Executed";
                }
                catch (Exception ex)
                {
                    // An error in any account aborts the rest of the sweep; it is logged, mailed
                    // as a club error and returned as text.
                    InsertLoggingError("ImportTransactions: " + ex.Message, "ImportTransactions");
                    ConnectedUser.SendClubError("PontoInterface.ImportTransactions Error on "
                        + ConnectedUser.CurrentClub.Description + "\r\n" + ex.Message,
                        Environment.MachineName);
                    return "ImportTransactions Error: " + ex.Message;
                }
            }
            catch (Exception ex)
            {
                // The outer catch is reached only if the error handling itself throws, so callers
                // get a string instead of a faulted task.
                return "ImportTransactions Error: " + ex.Message;
            }
        }

        private void CheckAuthorizationExpirations()
        {
            try
            {
                foreach (var organisation in ConnectedUser.PontoFactory.PontoOrganisations)
                {
                    foreach (var dbAccount in organisation.PontoAccounts)
                    {
                        // A reminder is sent only when the expiration lies in the future and at
                        // most 14 days ahead; already expired accounts get none.
                        if (dbAccount.Mode != FinancialInterfaceMode.Disabled && dbAccount.HasExpirationDate)
                        {
                            if (dbAccount.ExpirationDate > DateTime.Now)
                            {
                                if (dbAccount.ExpirationDate <= DateTime.Now.AddDays(14))
                                {
                                    // Send expiration e-mail.
                                    PontoMailText.SendExpirationReminder(ConnectedUser, dbAccount);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, so ImportTransactions still returns "Executed".
                InsertLoggingError("CheckAuthorizationExpirations: " + ex.Message, "CheckAuthorizationExpirations");
            }
        }

        /// <summary>
        /// Processes the CREATED PONTO_IN batches of this account. A failing batch is logged and the
        /// loop continues with the next one. The returned report always contains every batch of the
        /// account, including skipped ones.
        /// </summary>
        private string ProcessTransactions(PontoAccount account)
        {
            // The account's own recipients take precedence over the club address; the value may
            // hold several addresses separated by semicolons.
            string sender = !string.IsNullOrEmpty(account.MailRecipients) ?
                    account.MailRecipients :
                    ConnectedUser.CurrentClub.Email;

            string mMessage = "ProcessTransactions\r\n\r\n---------------------------------------------------";
            // This loads every CREATED PONTO_IN batch for the user; the loop keeps only those
            // whose IBAN matches this account.
            var batches = new BankBatches(ConnectedUser,
                "CREATED",
                BankBatch.BankBatchType.PONTO_IN);

            bool emptyBatches = true;
            foreach (var batch in batches)
            {
                if (batch.Iban != account.Iban)
                    continue;
                try
                {
                    mMessage += "\r\nPonto Transactions: " + batch.Name;
                    mMessage += "\r\n---------------------------------------------------";
                    // A batch must be created after midnight 30 days ago; one created exactly at
                    // that moment counts as too old.
                    if (batch.CreatedOn > DateTime.Today.AddDays(-30))
                    {
                        var processedModel = batch.Process("Ponto");
                        if (!processedModel.Empty)
                        {
                            // emptyBatches stays true when no batch matched, all were too old,
                            // failed or returned empty results, and then no mail is queued.
                            emptyBatches = false;
                        }
                        mMessage += "\r\n" + processedModel.ReturnMessage + "\r\n\r\nLogging: ";
                        foreach (var log in processedModel.Logging)
                        {
                            mMessage += "\r\n" + log;
                        }
                        AddServiceLog($"Processed batch {batch.Id}: {processedModel.Processed}");
                        mMessage += "\r\n";
                    }
                    else
                    {
                        mMessage += "\r\nToo old (> 30 days), will not be processed";
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged twice, and the batch's header stays in the report with
                    // no result text after it.
                    InsertLoggingError("ProcessTransactions: " + ex.Message, "ProcessTransactions");
                    ConnectedUser.InsertLoggingError(ex, true, $"BatchId: {batch.Id} Name:{batch.Name}");
                }
            }

            List<EmailAttachment> lAttachments = new List<EmailAttachment>();
            if (!emptyBatches)
            {
                // Without an "@" no mail is queued; otherwise each semicolon-separated piece gets
                // its own outbox entry, with the same CC and BCC lists on every copy.
                if (sender.Contains("@"))
                {
                    foreach (var s in sender.Split(';'))
                    {
                        ConnectedUser.OutboxFactory.Add("Ponto Interface " + account.Description,
                            mMessage,
                            s,
                            ref lAttachments,
                            Environment.MachineName,
                            true,
                            0,
                            OwnerId: account.OwnerId,
                            CCRecipients: account.CCMailRecipients,
                            BCCRecipients: account.BCCMailRecipients);
                    }
                }
            }
            // The report is returned whether or not a mail was queued.
            return mMessage;
        }
    }
}
