/*
 * Connects the business layer to the CodaBox REST API over HTTP. It covers onboarding calls
 * (access token, credentials, pod client), imports CODA bank statement feeds into bank batches,
 * and uploads sales invoices as UBL. Every call builds its URL from the codabox_api_base_url
 * parameter and sends the codabox_company_key value in an X-Software-Company header; feed and
 * upload calls add Basic authentication from an interface's user id and password. ImportFeeds
 * lists each usable feed and hands every entry to GetDocumentByFeed, which stores the file and
 * then acknowledges the entry through SetFeedOffet. UploadSalesInvoice tries an invoice's
 * candidate credentials in turn through PostSalesInvoice and shares what it learns across a run
 * through a CodaboxUploadContext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Codabox
{
    /// <summary>
    /// Holds the connected user in the base class's ConnectedUser and reads every setting through
    /// GetParameterValue; an instance caches its CodaBox interfaces after the first
    /// GetCodaboxInterfaces call.
    /// </summary>
    public class CodaboxFactory : BusinessObject
    {
        /// <summary>
        /// Filled lazily by GetCodaboxInterfaces and never reset, so this instance keeps using the
        /// list it loaded first.
        /// </summary>
        private CodaboxInterfaces mInterfaces;

        public CodaboxFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        // Returns the accepted access token, or a result holding the error message if not succeeded
        public AccessTokenResult RequestAccessToken(string aVat)
        {
            // vat must be in this format: BE1234567890
            var lApiBaseUrl = this.GetParameterValue("codabox_api_base_url");
            // The base URL is concatenated as is, so it has to end with a slash; only ImportFeeds
            // checks that.
            var lRequestTokenURL = lApiBaseUrl + "request-access-token/invoicing-software/";
            var lCompanyKey = GetParameterValue("codabox_company_key");

            // The VAT number travels in a JSON body such as {"vat":"BE1234567890"}.
            object lPostData = new { vat = aVat };
            string lJson = JsonConvert.SerializeObject(lPostData);

            var lHttpWebRequest = (HttpWebRequest)WebRequest.Create(lRequestTokenURL);
            lHttpWebRequest.ContentType = "application/json";
            lHttpWebRequest.Method = "POST";
            lHttpWebRequest.Headers.Add("X-Software-Company", lCompanyKey);
            try
            {
                // The writer is disposed before GetResponse, so the request body is complete when
                // the request is sent.
                using (var lStreamWriter = new StreamWriter(lHttpWebRequest.GetRequestStream()))
                {
                    lStreamWriter.Write(lJson);
                    lStreamWriter.Flush();
                }

                using (var lHttpResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
                using (var lStreamReader = new StreamReader(lHttpResponse.GetResponseStream()))
                {
                    // A body holding the JSON literal null deserializes to null, so an empty
                    // result is returned instead; ErrorMessage stays null on success.
                    return JsonConvert.DeserializeObject<AccessTokenResult>(lStreamReader.ReadToEnd()) ?? new AccessTokenResult();
                }
            }
            catch (WebException aException)
            {
                // GetResponse throws WebException for error statuses as well as for network
                // failures; any other exception type propagates to the caller.
                var lMessage = aException.Message;
                // Response is null when no HTTP answer arrived, for example on a connection
                // failure, so only the exception text is available then.
                if (aException.Response != null)
                {
                    using (Stream lErrorStream = aException.Response.GetResponseStream())
                    using (StreamReader lErrorReader = new StreamReader(lErrorStream))
                    {
                        string lErrorBody = lErrorReader.ReadToEnd();
                        // A non-blank error body replaces the generic exception text, e.g. a 400
                        // answer with a JSON reason comes back with that JSON as ErrorMessage.
                        if (!string.IsNullOrWhiteSpace(lErrorBody))
                        {
                            lMessage = lErrorBody;
                        }
                    }
                }
                return new AccessTokenResult() { ErrorMessage = lMessage };
            }
        }
        // Returns the provided user name and password
        public CredentialResult GetCredentials(string aToken)
        {
            var lApiBaseUrl = GetParameterValue("codabox_api_base_url");
            // The token becomes a path segment: base + "get-credentials/" + token + "/".
            var lRequestTokenURL = lApiBaseUrl + "get-credentials/" + aToken + "/";
            var lCompanyKey = GetParameterValue("codabox_company_key");

            var lHttpWebRequest = (HttpWebRequest)WebRequest.Create(lRequestTokenURL);
            lHttpWebRequest.ContentType = "application/json";
            lHttpWebRequest.Method = "GET";
            lHttpWebRequest.Headers.Add("X-Software-Company", lCompanyKey);

            // Unlike RequestAccessToken, nothing is caught here, so an error status surfaces to
            // the caller as a WebException.
            using (var lHttpResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
            using (var lStreamReader = new StreamReader(lHttpResponse.GetResponseStream()))
            {
                return JsonConvert.DeserializeObject<CredentialResult>(lStreamReader.ReadToEnd());
            }
        }
        // Returns the pod client for the provided user id and password
        public PodClient GetPodClient(string aUserId, string aPassword)
        {
            var lApiBaseUrl = GetParameterValue("codabox_api_base_url");
            var lUrl = lApiBaseUrl + "delivery/pod-client/";
            var lCompanyKey = GetParameterValue("codabox_company_key");

            var lHttpWebRequest = (HttpWebRequest)WebRequest.Create(lUrl);
            lHttpWebRequest.ContentType = "application/json";
            lHttpWebRequest.Method = "GET";
            lHttpWebRequest.Headers.Add("X-Software-Company", lCompanyKey);

            // Basic credentials are the Base64 of the ASCII bytes of "user:password"; for user u
            // and password p the header is "Basic dTpw".
            string lUserCredentials = aUserId + ":" + aPassword;
            string lEncodedCredentials = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(lUserCredentials));

            lHttpWebRequest.Headers.Add("Authorization", "Basic " + lEncodedCredentials);


            using (var lHttpResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
            using (var lStreamReader = new StreamReader(lHttpResponse.GetResponseStream()))
            {
                return JsonConvert.DeserializeObject<PodClient>(lStreamReader.ReadToEnd());
            }
        }
        /// <summary>
        /// Downloads one feed entry as a CODA file, picks the club that owns it, stores it as a
        /// CODA_IN bank batch and acknowledges the entry. It returns null when the entry was
        /// already imported or no club was found. aOwnerId is only a starting guess, and
        /// aUserId/aPassword are the interface credentials, reused for the acknowledgement.
        /// </summary>
        public BankBatch GetDocumentByFeed(FeedEntry aFeedEntry, int aFeedId, int aOwnerId, string aUserId, string aPassword)
        {
            var lApiBaseUrl = GetParameterValue("codabox_api_base_url");
            // feed_index is the download key here and, further down, the bank batch file name and
            // the offset sent back to CodaBox.
            var lUrl = lApiBaseUrl + "delivery/download/" + aFeedEntry.feed_index + "/cod/";
            var lCompanyKey = GetParameterValue("codabox_company_key");

            var lHttpWebRequest = (HttpWebRequest)WebRequest.Create(lUrl);
            lHttpWebRequest.ContentType = "application/json";
            lHttpWebRequest.Method = "GET";
            lHttpWebRequest.Headers.Add("X-Software-Company", lCompanyKey);

            string lUserCredentials = aUserId + ":" + aPassword;
            string lEncodedCredentials = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(lUserCredentials));

            lHttpWebRequest.Headers.Add("Authorization", "Basic " + lEncodedCredentials);

            using (var lHttpResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
            using (var lStreamReader = new StreamReader(lHttpResponse.GetResponseStream()))
            {
                var lCodaFileContent = lStreamReader.ReadToEnd();
                // The feed entry's IBAN wins over the owner passed in: if that club exists but
                // neither of its IBANs matches, the first active club whose company-profile IBAN
                // or own IBAN matches takes the entry. If the passed owner is not found at all, the
                // same matching is tried; an entry still without a club is skipped further down.
                if (this.ConnectedUser.Clubs.FindByClubId(aOwnerId) == null || (this.ConnectedUser.Clubs.FindByClubId(aOwnerId).IBANCompanyProfile != aFeedEntry.metadata.iban
                    && this.ConnectedUser.Clubs.FindByClubId(aOwnerId).IBAN != aFeedEntry.metadata.iban))
                {
                    // Clubs are tried in enumeration order and inactive ones are skipped; if none
                    // matches, aOwnerId keeps its value, so an existing owner whose IBANs both
                    // differ still receives the entry.
                    foreach (Club lClub in this.ConnectedUser.Clubs)
                    {
                        if (lClub.Active)
                        {
                            if (lClub.IBANCompanyProfile == aFeedEntry.metadata.iban || lClub.IBAN == aFeedEntry.metadata.iban)
                            {
                                aOwnerId = lClub.Id;
                                break;
                            }
                        }
                    }
                }
                // An entry whose feed_index is already stored as a file name is not imported
                // twice, but its offset is still sent, exactly as for a newly stored entry.
                if (this.ConnectedUser.BankBatchFactory.ExistsFileName(aFeedEntry.feed_index))
                {
                    this.SetFeedOffet(aFeedId, aFeedEntry.feed_index, false, aUserId, aPassword);
                    return null;
                }
                var lOwnerClub = this.ConnectedUser.Clubs.FindByClubId(aOwnerId);
                if (lOwnerClub == null)
                {
                    this.InsertLoggingError($"Codabox: feed entry {aFeedEntry.feed_index} (IBAN {aFeedEntry.metadata?.iban}) skipped, no club matches owner {aOwnerId}. Correct the IBAN on the club record; the entry is not acknowledged so it can be retrieved again.", "GetDocumentByFeed");
                    return null;
                }
                var lBankBatch = this.ConnectedUser.BankBatchFactory.Add(aFeedEntry.feed_index, aFeedEntry.metadata.iban, aFeedEntry.metadata.bank_id, lOwnerClub.CompanyNumber, "CODABOX", BankBatch.BankBatchType.CODA_IN, aOwnerId);
                // Each \n in the downloaded content is stored as \r\n, e.g. "line1\nline2" becomes
                // "line1\r\nline2".
                lBankBatch.UpdateFileContent(lCodaFileContent.Replace("\n", "\r\n"));

                // These explicit closes happen before the acknowledgement; the using blocks
                // dispose the same objects again on exit.
                lStreamReader.Close();
                lHttpResponse.GetResponseStream().Close();
                lHttpResponse.Close();

                // The offset is sent only after the batch and its content are saved; if this call
                // throws, the stored file name sends the next import of the same entry into the
                // duplicate branch above.
                this.SetFeedOffet(aFeedId, aFeedEntry.feed_index, false, aUserId, aPassword);

                return lBankBatch;
            }
        }
        /// <summary>
        /// Sends aOffset as feed_offset for feed aFeedId with a PUT, to the normal feed endpoint
        /// or, when aRedownload is true, to the redownload endpoint. The response body is read and
        /// discarded, and an error status surfaces as a WebException.
        /// </summary>
        public void SetFeedOffet(int aFeedId, string aOffset, bool aRedownload, string aUserId, string aPassword)
        {
            var lApiBaseUrl = GetParameterValue("codabox_api_base_url");
            // For feed 12 this is base + "delivery/feed/12/", or base +
            // "delivery/redownload-feed/12/" when aRedownload is true.
            var lUrl = aRedownload ? lApiBaseUrl + "delivery/redownload-feed/" + aFeedId + "/" : lApiBaseUrl + "delivery/feed/" + aFeedId + "/";
            object lPostData = new { feed_offset = aOffset };
            string lJson = JsonConvert.SerializeObject(lPostData);
            var lCompanyKey = GetParameterValue("codabox_company_key");

            var lHttpWebRequest = (HttpWebRequest)WebRequest.Create(lUrl);
            lHttpWebRequest.ContentType = "application/json";
            lHttpWebRequest.Method = "PUT";
            lHttpWebRequest.Headers.Add("X-Software-Company", lCompanyKey);

            string lUserCredentials = aUserId + ":" + aPassword;
            string lEncodedCredentials = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(lUserCredentials));

            lHttpWebRequest.Headers.Add("Authorization", "Basic " + lEncodedCredentials);

            // The body is written and the writer closed before GetResponse, which completes the
            // request.
            var lStreamWriter = new StreamWriter(lHttpWebRequest.GetRequestStream());
            lStreamWriter.Write(lJson);
            lStreamWriter.Flush();
            lStreamWriter.Close();

            using (var lHttpResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
            using (var lStreamReader = new StreamReader(lHttpResponse.GetResponseStream()))
            {
                var lResult = lStreamReader.ReadToEnd();

                lStreamReader.Close();

                lHttpResponse.GetResponseStream().Close();

                lHttpResponse.Close();
            }
        }
        /// <summary>
        /// Imports every pending feed entry of each enabled CodaBox interface and returns the bank
        /// batches created; problems go into aErrors, which may be null, instead of being thrown.
        /// </summary>
        public List<BankBatch> ImportFeeds(int aClubId, List<string> aErrors)
        {
            var lResult = new List<BankBatch>();
            var lApiBaseUrl = GetParameterValue("codabox_api_base_url");
            // All URLs are built by plain concatenation, so without a trailing slash the path
            // segments would run together; the run stops before any request is made.
            if (!lApiBaseUrl.EndsWith("/"))
            {
                aErrors?.Add("<codabox_api_base_url> should end with /");
                return lResult;
            }
            // With multi_club_type "1", owner 0 is passed instead of aClubId, so GetDocumentByFeed
            // starts from 0 and relies on its IBAN matching; any other value starts from the
            // caller's club.
            int lClubId = this.GetParameterValue("multi_club_type") == "1" ? 0 : aClubId;

            foreach (var codabox in this.GetCodaboxInterfaces())
            {
                // Interfaces that are disabled, set to NoImportAutomaticProcessing or without
                // credentials are not polled.
                if (codabox.Mode == FinancialInterfaceMode.Disabled || codabox.Mode == FinancialInterfaceMode.NoImportAutomaticProcessing || !codabox.HasCredentials)
                {
                    continue;
                }
                // The try covers one interface: an exception, including one from GetDocumentByFeed
                // or the FeedId conversion, skips that interface's remaining entries but not the
                // other interfaces.
                try
                {
                    var lUrl = lApiBaseUrl + "delivery/feed/" + codabox.FeedId + "/";
                    var lHttpWebRequest = (HttpWebRequest)WebRequest.Create(lUrl);
                    lHttpWebRequest.ContentType = "application/json";
                    lHttpWebRequest.Method = "GET";
                    lHttpWebRequest.Headers.Add("X-Software-Company", GetParameterValue("codabox_company_key"));
                    lHttpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(codabox.UserId + ":" + codabox.Password)));
                    string lData;
                    using (var lHttpResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
                    using (var lStreamReader = new StreamReader(lHttpResponse.GetResponseStream()))
                    {
                        lData = lStreamReader.ReadToEnd();
                    }
                    // A null body or missing feed_entries yields no entries; entries that come
                    // back as null (duplicates or no matching club) are left out of the result.
                    foreach (var lFeed in JsonConvert.DeserializeObject<Feeds>(lData)?.feed_entries ?? new List<FeedEntry>())
                    {
                        var lBankBatch = GetDocumentByFeed(lFeed, Convert.ToInt32(codabox.FeedId), lClubId, codabox.UserId, codabox.Password);
                        if (lBankBatch != null)
                        {
                            lResult.Add(lBankBatch);
                        }
                    }
                }
                catch (Exception e)
                {
                    aErrors?.Add(codabox.Description + ": " + e.Message);
                }
            }
            return lResult;
        }


        /// <summary>
        /// Creates the interface list on first use and returns that same instance on every later
        /// call.
        /// </summary>
        public CodaboxInterfaces GetCodaboxInterfaces()
        {
            if (mInterfaces == null)
            {
                mInterfaces = new CodaboxInterfaces(ConnectedUser);
            }
            return mInterfaces;
        }

        /// <summary>
        /// Outcome of one invoice upload. An invoice already marked as sent gives AlreadySent and
        /// Skipped, and a self-billing invoice gives Skipped. One CodaBox already knows gives
        /// Success and AlreadySent, and a fresh upload gives Success alone. All flags false with a
        /// Message means failure.
        /// </summary>
        public class CodaboxUploadResult
        {
            public bool Success;
            public bool AlreadySent;
            public bool Skipped;
            public string Message = string.Empty;
        }

        // Shared memory for one upload run over several invoices: remembers which credential
        // succeeded for an accounting company and which credentials were found dead.
        public class CodaboxUploadContext
        {
            /// <summary>
            /// Key is the invoice's CompanyId and value the Id of the interface that last uploaded
            /// for it; only company ids above 0 are stored.
            /// </summary>
            public Dictionary<int, int> CredentialByCompany = new Dictionary<int, int>();
            /// <summary>
            /// Ids of interfaces that answered 401 Unauthorized during the run.
            /// </summary>
            public HashSet<int> DeadInterfaces = new HashSet<int>();
        }

        /// <summary>
        /// Uploads one invoice as a UBL document with its PDF embedded, trying candidate
        /// credentials until one accepts it, and marks the invoice as interfaced when it is
        /// accepted or already known. Pass the same context to every call of a run so dead and
        /// working credentials carry over.
        /// </summary>
        public CodaboxUploadResult UploadSalesInvoice(Invoice aInvoice, byte[] aPdf, CodaboxUploadContext aContext = null)
        {
            // Without a context a fresh one is used, so nothing is remembered between calls.
            if (aContext == null)
            {
                aContext = new CodaboxUploadContext();
            }
            // The checks run in this order, so an invoice already sent is reported as sent even if
            // it is self-billing or its PDF is null.
            if (aInvoice.Interfaced)
            {
                return new CodaboxUploadResult() { AlreadySent = true, Skipped = true, Message = $"Invoice {aInvoice.Id} was already sent to CodaBox." };
            }
            if (aInvoice.InvoiceType == InvoiceType.SelfBilling)
            {
                return new CodaboxUploadResult() { Skipped = true, Message = $"Invoice {aInvoice.Id} is a self-billing invoice and cannot be sent to CodaBox. Send it via Peppol instead." };
            }
            if (aPdf == null)
            {
                return new CodaboxUploadResult() { Message = $"Could not build the PDF for invoice {aInvoice.Id}." };
            }
            // The PDF is embedded as Base64 in the UBL text, which is then sent as UTF-8 bytes.
            string lUblDocument = aInvoice.GenerateUBLInvoice(Convert.ToBase64String(aPdf), true, "");
            byte[] lUblBytes = Encoding.UTF8.GetBytes(lUblDocument);

            var lUrl = GetParameterValue("codabox_api_base_url") + "ubl/sales-invoice/upload/";
            var lApiKey = GetParameterValue("codabox_company_key");

            // Candidates are requested for the owner club together with the ids of its sister
            // clubs from GetSameCompanyClubIds.
            var lCandidates = GetCodaboxInterfaces().GetCredentialCandidatesForClub(aInvoice.OwnerId, GetSameCompanyClubIds(aInvoice));
            // A credential dead earlier in this run is not retried for the rest of the invoices of the run.
            lCandidates = lCandidates.FindAll(aCandidate => !aContext.DeadInterfaces.Contains(aCandidate.Id));
            if (lCandidates.Count == 0)
            {
                return new CodaboxUploadResult() { Message = $"Invoice {aInvoice.Id}: no CodaBox interface with usable credentials." };
            }
            // An earlier invoice of the same accounting company already resolved a working credential: start there.
            int lCompanyId = aInvoice.CompanyId ?? 0;
            // A company id of 0 is never stored, so invoices without a company keep the candidate
            // order as returned; e.g. candidates [3, 5, 7] with 5 known become [5, 3, 7].
            int lKnownId;
            if (aContext.CredentialByCompany.TryGetValue(lCompanyId, out lKnownId))
            {
                var lKnownCredential = lCandidates.Find(aCandidate => aCandidate.Id == lKnownId);
                if (lKnownCredential != null)
                {
                    lCandidates.Remove(lKnownCredential);
                    lCandidates.Insert(0, lKnownCredential);
                }
            }

            string lLastMessage = string.Empty;
            foreach (var lCodabox in lCandidates)
            {
                HttpStatusCode lCode;
                string lResult;
                try
                {
                    (lCode, lResult) = PostSalesInvoice(lUrl, lApiKey, lCodabox, lUblBytes, aInvoice.Id);
                }
                catch (Exception e)
                {
                    // A transport failure ends the upload at once, without trying the remaining
                    // credentials.
                    return new CodaboxUploadResult() { Message = $"An error occurred while uploading invoice {aInvoice.Id}: {e.Message}" };
                }
                // a document that already exists counts as sent
                if (lResult != null && lResult.ToLower().Contains("exists already"))
                {
                    // The text check runs before any status check and ignores case through
                    // ToLower, so even a 4xx whose body contains "Exists already" counts as sent.
                    aInvoice.SetInterfaced();
                    return new CodaboxUploadResult() { Success = true, AlreadySent = true, Message = $"Invoice {aInvoice.Id} was already known to CodaBox." };
                }
                if (lCode == HttpStatusCode.Unauthorized)
                {
                    // Dead credential: remember it for this run and try the next one
                    aContext.DeadInterfaces.Add(lCodabox.Id);
                    lLastMessage = lResult;
                    continue;
                }
                // Other 4xx answers move on to the next credential but are not marked dead, so
                // later invoices of the run still try them.
                if ((int)lCode >= 400 && (int)lCode < 500)
                {
                    // Keep the message and try the next credential
                    lLastMessage = lResult;
                    continue;
                }
                // Anything outside 200–299 that is not a 4xx, such as 500 or 302, stops at once
                // without trying the remaining credentials.
                if ((int)lCode < 200 || (int)lCode > 299)
                {
                    return new CodaboxUploadResult() { Message = $"Failed to upload invoice {aInvoice.Id}: {lResult}" };
                }

                // Only a real company is remembered, matching the lookup with lCompanyId above.
                if (lCompanyId > 0)
                {
                    aContext.CredentialByCompany[lCompanyId] = lCodabox.Id;
                }
                aInvoice.SetInterfaced();
                return new CodaboxUploadResult() { Success = true, Message = $"Invoice {aInvoice.Id} uploaded successfully." };
            }
            // Reached only when every candidate answered with a 4xx; the message is the body of
            // the last one.
            return new CodaboxUploadResult() { Message = $"Failed to upload invoice {aInvoice.Id}: {lLastMessage}" };
        }

        /// <summary>
        /// True when the owner club and its sister clubs yield at least one candidate; it takes no
        /// upload context, so credentials found dead during a run still count here.
        /// </summary>
        public bool HasUploadInterface(Invoice aInvoice)
        {
            return this.GetCodaboxInterfaces().GetCredentialCandidatesForClub(aInvoice.OwnerId, GetSameCompanyClubIds(aInvoice)).Count > 0;
        }

        // The other clubs of the same company as the one the invoice belongs to.
        // Two clubs with no company are different organisations and never share credentials.
        private HashSet<int> GetSameCompanyClubIds(Invoice aInvoice)
        {
            HashSet<int> lResult = new HashSet<int>();
            // The invoice's CompanyId wins; otherwise the owner club's CompanyId is used, and an
            // OwnerId of 0 or below or an unknown club gives no company.
            int? lCompanyId = aInvoice.CompanyId ?? (aInvoice.OwnerId > 0 ? this.ConnectedUser.Clubs.FindByClubId(aInvoice.OwnerId)?.CompanyId : null);
            if (!lCompanyId.HasValue)
            {
                return lResult;
            }
            foreach (var lClub in this.ConnectedUser.Clubs)
            {
                // The owner itself is excluded; e.g. owner 4 of company 9, with clubs 4 (company
                // 9), 6 (company 9) and 8 (no company), gives {6}.
                if (lClub.Id != aInvoice.OwnerId && lClub.CompanyId == lCompanyId)
                {
                    lResult.Add(lClub.Id);
                }
            }
            return lResult;
        }

        /// <summary>
        /// Posts the UBL bytes as multipart form data and returns the status code with the body.
        /// Unlike the HttpWebRequest calls, a non-success status is returned rather than thrown,
        /// which lets UploadSalesInvoice branch on 401 and other 4xx answers.
        /// </summary>
        private static (HttpStatusCode, string) PostSalesInvoice(string aUrl, string aApiKey, CodaboxInterface aCodabox, byte[] aUbl, int aInvoiceId)
        {
            string lCredentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(aCodabox.UserId + ":" + aCodabox.Password));
            using (var lClient = new System.Net.Http.HttpClient())
            using (var lRequest = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, aUrl))
            {
                // TryAddWithoutValidation adds both headers without HttpClient's format checks on
                // their values.
                lRequest.Headers.TryAddWithoutValidation("X-Software-Company", aApiKey);
                lRequest.Headers.TryAddWithoutValidation("Authorization", "Basic " + lCredentials);
                // The single part is named "file" with the file name "<invoice id>.xml", e.g.
                // "1234.xml".
                lRequest.Content = new System.Net.Http.MultipartFormDataContent
                {
                    { new System.Net.Http.ByteArrayContent(aUbl), "file", $"{aInvoiceId}.xml" },
                };
                // Blocking on .Result makes the call synchronous; failures come out wrapped in an
                // AggregateException, whose message the caller reports.
                var lResponse = lClient.SendAsync(lRequest).Result;
                return (lResponse.StatusCode, lResponse.Content.ReadAsStringAsync().Result);
            }
        }
    }

    /// <summary>
    /// Property names match the JSON keys, so Newtonsoft maps this and the classes below without
    /// attributes.
    /// </summary>
    public class PdfUploadResult
    {
        public string pdf_upload_id { get; set; }
    }

    /// <summary>
    /// Amounts and quantities are typed as strings, so no numeric parsing or rounding happens when
    /// they are serialized.
    /// </summary>
    public class InvoiceLine
    {
        public string code { get; set; }
        public string description { get; set; }
        public string gl_account { get; set; }
        public string quantity { get; set; }
        public string unit_price { get; set; }
        public string amount_vat_excluded { get; set; }
        public string amount_vat { get; set; }
        public string tax_category { get; set; }
    }

    public class InvoiceTaxLine
    {
        public string amount_vat_excluded { get; set; }
        public string amount_vat { get; set; }
        public string tax_category { get; set; }
    }

    public class InvoiceFileDescription
    {
        public string pdf_filename { get; set; }
        public string status { get; set; }
        public string supplier_vat { get; set; }
        public string supplier_name { get; set; }
        public string supplier_address { get; set; }
        public string supplier_city { get; set; }
        public string supplier_postal_code { get; set; }
        public string supplier_country { get; set; }
        public string bank_account_number { get; set; }
        public string bank_account_bic { get; set; }
        public string customer_vat { get; set; }
        public string customer_name { get; set; }
        public string customer_address { get; set; }
        public string customer_city { get; set; }
        public string customer_postal_code { get; set; }
        public string customer_country { get; set; }
        public string invoice_number { get; set; }
        public string invoice_reference_supplier { get; set; }
        public string invoice_reference_customer { get; set; }
        public string payment_reference { get; set; }
        public string invoice_date { get; set; }
        public string invoice_type { get; set; }
        public string invoice_currency { get; set; }
        public string invoice_due_date { get; set; }
        public string invoice_description { get; set; }
        public string invoice_amount { get; set; }
        public string invoice_amount_vat_excluded { get; set; }
        public string invoice_amount_vat { get; set; }
        public string payable_amount { get; set; }
        public string invoice_folder { get; set; }
        public List<InvoiceLine> lines { get; set; }
        public List<InvoiceTaxLine> taxes { get; set; }
    }

    /// <summary>
    /// Statement metadata of a feed entry; GetDocumentByFeed reads only iban and bank_id from it.
    /// </summary>
    public class Metadata
    {
        public int movement_count { get; set; }
        public int last_statement_number { get; set; }
        public object extension_zone { get; set; }
        public string new_balance_date { get; set; }
        public string bank_id { get; set; }
        public string currency { get; set; }
        public string iban { get; set; }
        public int first_statement_number { get; set; }
    }

    /// <summary>
    /// One pending document of a feed; feed_index identifies it for download, storage and
    /// acknowledgement.
    /// </summary>
    public class FeedEntry
    {
        public string feed_index { get; set; }
        public string document_model { get; set; }
        public Metadata metadata { get; set; }
    }

    /// <summary>
    /// Answer of the feed listing read by ImportFeeds; a null feed_entries is treated there as an
    /// empty list.
    /// </summary>
    public class Feeds
    {
        public int id { get; set; }
        public string type { get; set; }
        public IList<FeedEntry> feed_entries { get; set; }
    }

    public class AccessTokenResult
    {
        public string vat { get; set; }
        public string email { get; set; }
        // Not part of needed json structure, but needed for responsemessages 
        public string ErrorMessage { get; set; }

    }

    /// <summary>
    /// Deserialized from the answer of GetCredentials.
    /// </summary>
    public class CredentialResult
    {
        public string username { get; set; }
        public string password { get; set; }
    }

    /// <summary>
    /// Deserialized from the answer of GetPodClient.
    /// </summary>
    public class PodClient
    {
        public int id { get; set; }
        public int fetch_delay { get; set; }
        public IList<FeedClient> feed_clients { get; set; }
    }

    public class FeedClient
    {
        public int id { get; set; }
        public string client_id { get; set; }
        public string client_name { get; set; }
        public string client_code { get; set; }
        public string fiduciary_id { get; set; }
    }
}
