/*
 * Wraps one stored Ponto bank-account row and synchronises it with the Ibanity Ponto Connect API.
 * The getters and setters read and write that typed row directly. Update and RefreshData move the
 * row to and from the database. SynchronisePontoAccount reloads the row and gets an organisation
 * token from the user's PontoFactory. GetAllTransactionsAsync then collects new transactions, and
 * CreateNewBatch stores them as a bank batch and saves the last transaction id and sync time on
 * the row. The batch can then be processed and its report mailed; an unauthorized error instead
 * sends a reauthorization mail.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ibanity.Apis.Client.Products.PontoConnect.Models;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Ibanity.Apis.Client.Utils;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto
{
    using Token = Ibanity.Apis.Client.Products.PontoConnect.Models.Token;
    public class PontoAccount : BusinessObject
    {
        // Data
        STPONTOACCOUNTRow mRow;

        public string OrganisationId => this.mRow.org_id;

        // Constructors
        public PontoAccount(ConnectedUser aConnectedUser, STPONTOACCOUNTRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mRow = aRow; 
        }

        // Properties
        public string Description 
        { 
            get  
            { 
                return this.mRow.account_name; 
            } 
            set 
            { 
                this.mRow.account_name = value; 
            } 
        }

        public Int32 OwnerId
        {
            get
            {
                return this.mRow.owner_id;
            }
            set
            {
                this.mRow.owner_id = value;
            }
        }

        public DateTime LastSyncTimestamp
        {
            get
            {
                 return this.mRow.last_sync_timestamp; 
            }
            set
            {
                 this.mRow.last_sync_timestamp = value; 
            }
        }

        /// <summary>
        /// With no stored expiry this falls back to today's date from Now, so use HasExpirationDate
        /// to tell it apart from a real expiry on the same day.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                if (!this.mRow.Isauthorization_expirationNull())
                    return this.mRow.authorization_expiration;
                else return Now.Date;
            }
            set
            {
                this.mRow.authorization_expiration = value;
            }
        }

        public bool HasExpirationDate => !this.mRow.Isauthorization_expirationNull();
        public bool HasLastSyncTimestamp
        {
            get { return !this.mRow.Islast_sync_timestampNull(); }
        }

        /// <summary>
        /// A null interface_type reads as Disabled; the setter stores the enum's integer value,
        /// which the getter casts back to the same member.
        /// </summary>
        public global::FinancialInterfaceMode Mode
        {
            get
            {
                if (!this.mRow.Isinterface_typeNull())
                    return (global::FinancialInterfaceMode)this.mRow.interface_type;
                else
                    return global::FinancialInterfaceMode.Disabled;
            }
            set
            {
                this.mRow.interface_type = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// A null status reads as an empty string, never null.
        /// </summary>
        public string Status
        {
            get
            {
                if (!this.mRow.IsstatusNull())
                    return this.mRow.status;
                return "";
            }
            set
            {
                this.mRow.status = value;
            }
        }

        public string AccountId
        {
            get
            {
                return this.mRow.account_id;
            }
            set
            {
                this.mRow.account_id = value;
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                return this.mRow.created_on;
            }
            set
            {
                this.mRow.created_on = value;
            }
        }

        public string MailRecipients
        {
            get
            {
                return this.mRow.mail_recipients;
            }
            set
            {
                this.mRow.mail_recipients = value;
            }
        }

        /// <summary>
        /// A null IBAN reads as an empty string, which makes CreateNewBatch skip the BIC lookup.
        /// </summary>
        public string Iban 
        { 
            get  
            { 
                if (!this.mRow.IsibanNull())
                    return this.mRow.iban; 
                else return "";
            } 
            set 
            {
                this.mRow.iban = value;
            } 
        }

        /// <summary>
        /// Id of the first transaction in the last batch; an empty value, also when the column is
        /// null, makes GetAllTransactionsAsync use a date window instead of stopping at a known id.
        /// </summary>
        public string LastTransactionId
        {
            get
            {
                if (!this.mRow.Islast_transaction_idNull())
                    return this.mRow.last_transaction_id;
                else return "";
            }
            set
            {
                this.mRow.last_transaction_id = value;
            }
        }

        /// <summary>
        /// Null CC and BCC columns read as empty strings, which SynchronisePontoAccount passes
        /// straight to the outbox.
        /// </summary>
        public string CCMailRecipients
        {
            get
            {
                if (!this.mRow.Iscc_recipientsNull())
                    return this.mRow.cc_recipients;
                else return "";
            }
            set
            {
                this.mRow.cc_recipients = value;
            }
        }

        public string BCCMailRecipients
        {
            get
            {
                if (!this.mRow.Isbcc_recipientsNull())
                    return this.mRow.bcc_recipients;
                else return "";
            }
            set
            {
                this.mRow.bcc_recipients = value;
            }
        }

        /// <summary>
        /// Writes the row's pending changes through a table adapter opened with the connected
        /// user's connection string.
        /// </summary>
        public void Update(string aEmployee = "")
        {
            using (STPONTOACCOUNTTableAdapter objTA = new STPONTOACCOUNTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                objTA.Update(this.mRow);
            }
        }

        /// <summary>
        /// Reloads the row by AccountId and replaces mRow, so values saved elsewhere, such as
        /// LastTransactionId, are current before a sync; if no row matches, Rows[0] throws and the
        /// sync methods return that as an error.
        /// </summary>
        public void RefreshData()
        {
            using (STPONTOACCOUNTTableAdapter objTA = new STPONTOACCOUNTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                var objDA = objTA.GetDataByAccountId(this.AccountId);
                this.mRow = (STPONTOACCOUNTRow)objDA.Rows[0];
            }
        }

        /// <summary>
        /// Scans a freshly loaded PontoOrganisations list on every read; returns null when no
        /// organisation has this OrganisationId.
        /// </summary>
        public PontoOrganisation PontoOrganisation
        {
            get
            {
                foreach (PontoOrganisation org in new PontoOrganisations(this.ConnectedUser))
                    if (org.OrganisationId == this.OrganisationId)
                        return org;

                return null;
            }
        }

        /// <summary>
        /// Deletes the database row by organisation and account id; this object still holds its
        /// row, and adapter exceptions propagate instead of producing false.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            using (STPONTOACCOUNTTableAdapter objTA = new STPONTOACCOUNTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                objTA.Delete(this.OrganisationId, this.AccountId);
                return true;
            }
        }

        /// <summary>
        /// Creates a Ponto synchronization request of subtype accountDetails for this account; it
        /// fetches no transactions. Any failure, including an AccountId that is not a GUID, is
        /// logged and returned as an error ReturnModel.
        /// </summary>
        public async Task<ReturnModel> RequestNewSynchronisation()
        {
            try
            {
                // Reload first so OrganisationId and AccountId come from the database rather than
                // from a row read earlier.
                this.RefreshData();
                this.InsertLoggingInformation("organisationId: " + OrganisationId + " | AccountId " + AccountId, "RequestNewSynchronisation");
                var token = await this.ConnectedUser.PontoFactory.GetPontoToken(this.OrganisationId);

                var request = new SynchronizationRequest
                {
                    ResourceType = "account",
                    Subtype = "accountDetails",
                    ResourceId = new Guid(this.AccountId),
                    CustomerIpAddress = "203.0.113.10"
                };
                await this.ConnectedUser.PontoFactory.IbanityService.PontoConnect.Synchronizations.Create(token, request);

                return new ReturnModel("New bankaccount synchronisation requested to ponto for " + this.Description, ReturnCodes.Success);
            }
            catch (Exception ex)
            {
                this.InsertLoggingError(ex, "RequestNewSynchronisation");
                return new ReturnModel(ex);
            }
        }

        /// <summary>
        /// Pulls new transactions into a bank batch and, when processBatch is true, processes it
        /// and mails the report. The result carries the batch in BusinessObjectCreated and its id
        /// in IdCreated; when nothing is new the batch is null and the message says no transactions
        /// were found.
        /// </summary>
        public async Task<ReturnModel> SynchronisePontoAccount(bool processBatch = false)
        {
            try
            {
                this.RefreshData();
                this.InsertLoggingInformation("organisationId: " + OrganisationId + " | AccountId " + AccountId, "SynchronisePontoAccount");
                var token = await this.ConnectedUser.PontoFactory.GetPontoToken(this.OrganisationId);

                List<TransactionResponse> transactions = await GetAllTransactionsAsync(token, Guid.Parse(AccountId), this.LastTransactionId);

                BankBatch z = CreateNewBatch(transactions);

                ReturnModel r = new ReturnModel();
                if (z != null)
                {
                    r.Message = string.Format("{0} transactions found for {1}, batch {2} created", z.CountTransactions, this.Description, z.Id);
                    if (processBatch)
                    {
                        // A result that is not Empty is mailed whether or not it was processed, so
                        // unprocessed outcomes are reported too.
                        var processed = z.Process("Ponto");
                        r.Message += processed.Processed ? " and processed" : " but not processed";
                        if (!processed.Empty)
                        {
                            string mailObject = "ProcessTransactions" + Environment.NewLine + Environment.NewLine + "Ponto Transactions: " + z.Name + Environment.NewLine;
                            mailObject += "---------------------------------------------------" + Environment.NewLine + processed.ReturnMessage + Environment.NewLine + Environment.NewLine + "Logging:";
                            foreach (var line in processed.Logging)
                                mailObject += Environment.NewLine + line;

                            // Falls back to the current club's email when the account has no
                            // recipients; the "@" check skips the mail when neither holds an
                            // address, for example an empty club email.
                            var recipient = !string.IsNullOrEmpty(this.MailRecipients) ? this.MailRecipients : this.ConnectedUser.CurrentClub.Email;
                            if (recipient.Contains("@"))
                                this.ConnectedUser.OutboxFactory.Add("Ponto Interface " + this.Description, mailObject, recipient, true, 0, OwnerId, null, "", null, null, null, null, CCMailRecipients, BCCMailRecipients, false, null, "", null, null, null, false, null);
                        }
                    }
                    r.IdCreated = z.Id;
                }
                else
                    r.Message = "No transactions found for " + Description;
                r.BusinessObjectCreated = z;
                return r;
            }
            catch (Exception ex)
            {
                // Unauthorized errors are logged with the flag false and trigger PontoMailText's
                // reauthorization mail for this account; every other error is logged with true.
                if (PontoMailText.IsUnauthorized(ex))
                {
                    this.InsertLoggingError(ex, false, "SynchronisePontoAccount");
                    PontoMailText.SendReauthorization(this.ConnectedUser, this);
                }
                else
                {
                    this.InsertLoggingError(ex, true, "SynchronisePontoAccount");
                }
                return new ReturnModel(ex);
            }
        }

        /// <summary>
        /// Reads transactions page by page and follows each ContinuationToken until none is left,
        /// returning only the items listed before lastTransactionId. Without a last id, only
        /// transactions created on or after fromDays are kept: that is yesterday's UTC date, or
        /// fromDate's date when one is given. For example, a run on UTC day 10 keeps items created
        /// on day 9 or 10. With a last id that never appears, every fetched transaction is returned
        /// unfiltered.
        /// </summary>
        public async Task<List<TransactionResponse>> GetAllTransactionsAsync(
    Token token,
    Guid accountId,
    string lastTransactionId = "",
    DateTime? fromDate = null)
        {
            var allTransactions = new List<TransactionResponse>();
            var currentResponse = await this.ConnectedUser.PontoFactory.IbanityService.PontoConnect.Transactions.List(token, accountId);

            DateTime toDate = DateTime.UtcNow.Date;
            DateTime fromDays = toDate.AddDays(-1);
            if (fromDate != null)
            {
                toDate = (DateTime)fromDate;
                fromDays = toDate.Date;
            }
            
            // The matching item itself is left out, because CreateNewBatch stored its id from an
            // earlier batch.
            foreach (var t in currentResponse.Items)
            {
                if (t.Id.ToString() == lastTransactionId)
                    return allTransactions;
                else
                    allTransactions.Add(t);
            }

            while (currentResponse.ContinuationToken != null)
            {
                // Later pages follow the same stop rule as the first page.
                currentResponse = await this.ConnectedUser.PontoFactory.IbanityService.PontoConnect.Transactions.List(token, currentResponse.ContinuationToken);

                foreach (var t in currentResponse.Items)
                {
                    if (t.Id.ToString() == lastTransactionId)
                        return allTransactions;
                    else
                        allTransactions.Add(t);
                }
            }

            if (lastTransactionId == String.Empty)
                return allTransactions.Where(t => t.CreatedAt.Date >= fromDays).ToList();
            else
                return allTransactions;
        }


        /// <summary>
        /// Turns the transactions into a new PONTO_IN bank batch, stores the indented JSON of the
        /// whole list as its file content, and records the count. Returns null for an empty list,
        /// but the sync timestamp is set and the row saved in both cases.
        /// </summary>
        public BankBatch CreateNewBatch(List<TransactionResponse> transactions)
        {
            BankBatch z = null;
            if (transactions.Count > 0)
            {
                // The BIC comes from the first club whose own IBAN, or company-profile IBAN,
                // equals this account's IBAN; with no IBAN or no match it stays empty.
                var bic = string.Empty;
                if (this.Iban.Length > 0)
                {
                    foreach (var club in this.ConnectedUser.Clubs)
                    {
                        if (club.IBAN == this.Iban)
                        {
                            bic = club.BIC;
                            break;
                        }
                        else if (club.CompanyProfile != null && club.IBANCompanyProfile == this.Iban)
                        {
                            bic = club.CompanyProfile.BIC;
                            break;
                        }
                    }
                }
                z = this.ConnectedUser.BankBatchFactory.Add(this.Description, this.Iban, bic, "", "PONTO", BankBatch.BankBatchType.PONTO_IN, this.OwnerId);
                // Only the first transaction's id is kept: GetAllTransactionsAsync stops when it
                // meets that id, so the next sync returns just the items listed before it.
                foreach (TransactionResponse tt in transactions)
                {
                    this.LastTransactionId = tt.Id.ToString();
                    break;
                }

                var data = Newtonsoft.Json.JsonConvert.SerializeObject(transactions, Newtonsoft.Json.Formatting.Indented);
                z.UpdateFileContent(data);
                z.CountTransactions = transactions.Count;
            }
            // The timestamp is set and the row saved even when no batch was made, so
            // LastSyncTimestamp records every sync that reaches this point.
            this.LastSyncTimestamp = this.Now;
            this.Update();
            return z;
        }
    }
}
