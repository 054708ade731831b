/*
 * Pushes this member's profile to eGym and keeps the local link to the eGym account in
 * InterfacedMemberId, which is persisted through Adapter.UpdateInterfacedMemberId. A numeric
 * stored id is first exchanged for a version-2 account id. The profile is then created or updated.
 * A "membershipExists" conflict is resolved by taking over the other account only when it belongs
 * to the same person. After that come machine-admission products, image and RFID. The rest of the
 * file works out which webshop sales count as unpaid, using owner parameters cached once per call,
 * and decides on IBAN, credit and webshop visibility and on registration CC mails. Both eGym
 * syncing methods replace MemberLoader and reload active subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer;
using System.Net;
using System.Data;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.Egym;
using Drabezo.TorveNo.BusinessLayer.Integrations;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity
    {

        #region eGym Version 2
        /// <summary>
        /// Returns Success with a translated message only when the create or update call succeeded;
        /// every other path returns Error with an eGym-formatted message. Each Task.Run followed by
        /// Wait blocks the caller until the async call completes, and Result then holds the
        /// response.
        /// </summary>
        public ReturnModel Send2EgymV2(string aEmployee)
        {
            const string aMethodName = "Send2EgymV2";
            // The key is read with owner -1; an empty key stops the method before any eGym call is
            // made.
            string lAPIKey = GetParameterValue("interface_egym_api_key", -1);
            if (lAPIKey.Length == 0) { return new ReturnModel("interface_egym_api_key not provided", ReturnCodes.Error); }

            if (!this.HasValidEmail) { return new ReturnModel(Translate("lblmandatoryfield") + ": " + Translate("LBLEMAIL"), ReturnCodes.Error); }
            // A birth date of today or later is treated as a missing mandatory field.
            if (this.BirthDate.Date >= base.Now.Date) { return new ReturnModel(Translate("lblmandatoryfield") + ": " + Translate("LBLBIRTHDAY"), ReturnCodes.Error); }

            string lMessage = string.Empty;

            var egym = new Egym.EgymAPI<EgymMemberAccountInfo>(ConnectedUser);

            // A non-empty id that IsNum accepts is exchanged through the migration call; on
            // failure the id is cleared in memory only, not in the table, so the code below takes
            // the create path.
            if (!String.IsNullOrEmpty(this.InterfacedMemberId) && IsNum(this.InterfacedMemberId))
            {
                var lTask1 = Task.Run(async () =>
                {
                    return await egym.MigrateEgymMemberV1ToV2ByUserId(this.InterfacedMemberId, lAPIKey);
                });
                lTask1.Wait();
                if (lTask1.Result.IsSuccessStatusCode)
                {
                    this.InterfacedMemberId = lTask1.Result.Data.accountId;
                    Adapter.UpdateInterfacedMemberId(lTask1.Result.Data.accountId, this.MemberId);
                }
                else
                {
                    base.InsertLoggingError(lTask1.Result.Message, "MigrateEgymMemberV1ToV2ByUserId");
                    this.InterfacedMemberId = string.Empty;
                }
            }

            var account = new EgymMemberAccountInfoPostModel
            {
                email = this.EmailAddress,
                firstName = this.Firstname,
                lastName = this.Name,
                dateOfBirth = this.BirthDate.ToString("yyyy-MM-dd"),
                gender = this.Male ? "MALE" : "FEMALE",
            };

            // A mobile number shorter than two characters, including null, falls back to the
            // landline number.
            string lPhone = this.MobileNumber;
            if ((lPhone ?? "").Length < 2) 
            {
                lPhone = this.TelephoneNumber;
            }

            account.contact = new Contact
            {
                city = this.City,
                country = this.CountryCode, 
                phone = lPhone,
                state = "",
                street = this.AddressLine,
                streetNumber = "",
                zipCode = this.Zip,
            };

            // The previous loader is disposed before it is replaced; SyncEgymMachineAdmission
            // replaces it again when admission sync is enabled.
            this.MemberLoader?.Dispose();
            this.MemberLoader = new MemberLoader(this.ConnectedUser, 0, this.MemberId, "");
            var lSubscriptions = new DLMember.STMEMBERPAYDataTable();
            this.MemberLoader.GetActiveSubscriptions(ref lSubscriptions, DateTime.Today, this.MemberId);

            // This PROSPECT membership, starting on the creation date, is sent when no active row
            // of type Subscription is found.
            account.membership = new MembershipPostModel
            {
                membershipId = this.MemberId.ToString(),
                barcode = ClubUtilities.IsValidMifare(this.Barcode) ? this.Barcode : "",
                agreementNumber = "",
                startOfContract = this.CreatedOn.ToString("yyyy-MM-dd"),
                endOfContract = null,
                membershipType = "PROSPECT",
                membershipSubType = null,
                referringMemberId = ""
            };

            // Rows are sorted by sub_type, and the first Subscription row replaces the prospect
            // membership; break keeps any later ones from overwriting it.
            foreach (DLMember.STMEMBERPAYRow r in lSubscriptions.Select("", "sub_type"))
            {
                if (r.sub_type == (int)SubType.Subscription)
                {
                    string lEndDate = "";
                    // End date rules: a null sub_end leaves it empty. An auto-extending row uses
                    // auto_end when present, otherwise begin plus ten years, so a begin in year N
                    // gives an end in year N+10. A non-extending row uses sub_end.
                    if (!r.Issub_endNull())
                    {
                        if (r.auto_extend && !r.Isauto_endNull())
                        {
                            lEndDate = r.auto_end.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            lEndDate = (!r.auto_extend ? r.sub_end.ToString("yyyy-MM-dd") : r.sub_begin.AddYears(10).ToString("yyyy-MM-dd"));
                        }
                    }

                    account.membership =
                        new MembershipPostModel()
                        {
                            membershipId = this.MemberId.ToString(),
                            barcode = ClubUtilities.IsValidMifare(this.Barcode) ? this.Barcode : "",
                            agreementNumber = r.pay_sequence.ToString(),
                            startOfContract = r.sub_begin.ToString("yyyy-MM-dd"),
                            endOfContract = lEndDate,
                            membershipType = "BASIC",
                            membershipSubType = "",
                            referringMemberId = "",
                        };
                    break;
                }
            }

            // Set only on the create path so that a history entry is written just for newly
            // created accounts.
            var lCreatedNewActive = false;

            Task<HttpAPIResponse<EgymMemberAccountInfo>> lTask;

            // A non-empty id, possibly the one just migrated, means the account exists and is
            // updated; otherwise a new one is created.
            if (!string.IsNullOrEmpty(this.InterfacedMemberId))
            {
                lTask = Task.Run(async () => { return await egym.UpdateEgymMember(account, this.InterfacedMemberId, lAPIKey); });
            }
            else
            {
                lTask = Task.Run(async () => { return await egym.CreateEgymMember(account, lAPIKey); });
                lCreatedNewActive = true;
            }

            lTask.Wait();

            if (lTask.Result.IsSuccessStatusCode)
            {
                lMessage = lTask.Result.StatusCode.ToString();
                if (lCreatedNewActive) { InsertHistory(aEmployee, "eGym", "", "1"); }
            
            }
            else
            {
                // A 409 body is parsed as EgymConflictResponse, and only errorCode
                // "membershipExists" is handled here; other conflicts fall through to the generic
                // logging below.
                if (lTask.Result.StatusCode == HttpStatusCode.Conflict)
                {
                    var lConflictResponse = JsonConvert.DeserializeObject<EgymConflictResponse>(lTask.Result.Message);
                    if (lConflictResponse.errorCode == "membershipExists")
                    {
                        string lAccountId = lConflictResponse.metadata.accountId;
                        // The conflicting account is read back so its owner can be compared with
                        // this member before anything is changed.
                        var lNested = Task.Run(async () => { return await egym.GetEgymMember(lAccountId, lAPIKey); });
                        lNested.Wait();

                        if (!lNested.Result.IsSuccessStatusCode)
                        {
                            InsertLoggingError($"Member {this.MemberId}: membershipExists, account {lAccountId} not readable: {(int)lNested.Result.StatusCode} {lNested.Result.Message}", aMethodName);
                            return new(Drabezo.TorveNo.BusinessLayer.Integrations.IntegrationErrorFormatter.Format("eGym", lTask.Result.Message), ReturnCodes.Error);
                        }

                        // Taking over an account that belongs to a different person is refused;
                        // the error shown carries that account's email.
                        if (!IsSameEgymPerson(lNested.Result.Data))
                        {
                            InsertLoggingError($"Member {this.MemberId}: membershipExists on account {lAccountId} of another person ({lNested.Result.Data?.email}), not taken over", aMethodName);
                            return new(Drabezo.TorveNo.BusinessLayer.Integrations.IntegrationErrorFormatter.Format("eGym", lTask.Result.Message) + " (" + lNested.Result.Data?.email + ")", ReturnCodes.Error);
                        }

                        // The existing account id is stored and the method runs again, so the
                        // second pass takes the update path for that account and its result is
                        // returned.
                        this.InterfacedMemberId = lAccountId;
                        Adapter.UpdateInterfacedMemberId(this.InterfacedMemberId, this.MemberId);
                        return Send2EgymV2(aEmployee);
                    }
                }
                // Logs the numeric status and message; lMessage becomes the text of the final
                // error.
                InsertLoggingError($"Member {this.MemberId}: {(int)lTask.Result.StatusCode} {lTask.Result.Message}", aMethodName);
                lMessage = lTask.Result.Message;
            }

            if (lTask.Result.IsSuccessStatusCode)
            {
                // Only the create path reaches here without an id, so the new account id from the
                // response is stored.
                if (string.IsNullOrEmpty(this.InterfacedMemberId))
                {
                    this.InterfacedMemberId = lTask.Result.Data.accountId;
                    Adapter.UpdateInterfacedMemberId(lTask.Result.Data.accountId, this.MemberId);
                }
                // Admission is synced before the uploads. Image and RFID failures are logged but
                // do not change the Success result.
                this.SyncEgymMachineAdmission(egym, lAPIKey);


                if (ImageRaw != null && ImageRaw.Length > 0)
                {
                    // Update Image
                    var lTask2 = Task.Run(async () => { return await egym.UploadEgymMemberImage(ImageRaw, this.InterfacedMemberId, lAPIKey); });
                    lTask2.Wait();
                    if (!lTask2.Result.IsSuccessStatusCode)
                    {
                        this.ConnectedUser.InsertLoggingError(lTask2.Result.Message, aMethodName);
                    }
                }

                // RFID is sent only for a valid Mifare barcode and unless interface_egym_rfid is
                // "0"; a missing parameter counts as enabled.
                if (ClubUtilities.IsValidMifare(this.Barcode) && (GetParameterValue("interface_egym_rfid", -1) != "0"))
                {
                    // Update RFID
                    var lTask3 = Task.Run(async () => { return await egym.UploadEgymRFID(Barcode, this.InterfacedMemberId, lAPIKey); });
                    lTask3.Wait();
                    if (!lTask3.Result.IsSuccessStatusCode)
                    {
                        this.ConnectedUser.InsertLoggingError(lTask3.Result.Message, aMethodName);
                    }
                }
                return new ReturnModel(Translate("msgdatatransferred"), ReturnCodes.Success);
            }

            return new(Drabezo.TorveNo.BusinessLayer.Integrations.IntegrationErrorFormatter.Format("eGym", lMessage), ReturnCodes.Error);
        }

        /// <summary>
        /// Matches when the account has a non-blank email equal to the member's. Otherwise the
        /// first name, last name and yyyy-MM-dd birth date must all be equal. A differing email
        /// still falls through to that name check, so it can match on names and birth date.
        /// </summary>
        bool IsSameEgymPerson(EgymMemberAccountInfo? aAccount)
        {
            // Null counts as empty, and both sides are trimmed and compared case-insensitively, so
            // "Ann " equals "ann".
            bool Same(string? c, string? b) => string.Equals((c ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);

            if (aAccount == null)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(aAccount.email) && Same(aAccount.email, this.EmailAddress))
            {
                return true;
            }

            return Same(aAccount.firstName, this.Firstname) && Same(aAccount.lastName, this.Name) && Same(aAccount.dateOfBirth, this.BirthDate.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Remove the ID from the Member object as stored in ClubMaster, removing the link to eGym
        /// </summary>
        /// <returns></returns>
        public int RemoveeEgymID()
        {
            // Passing null clears the stored eGym id; the adapter's int result is returned as is.
            return Adapter.UpdateInterfacedMemberId(null, this.MemberId);
        }

        /// <summary>
        /// Check-in Member
        /// </summary>
        /// <param name="aVisitDate"></param>
        /// <returns></returns>
        public bool CheckinEgym(DateTime aVisitDate)
        {
            string lAPIKey = GetParameterValue("interface_egym_api_key", -1);

            if (lAPIKey.Length == 0) { return false; }

            var egym = new Egym.EgymAPI<EgymMemberAccountInfo>(this.ConnectedUser);

            // The cast to DateTimeOffset applies the local offset unless the DateTime is UTC, and
            // the check-in time is sent as Unix milliseconds for the stored InterfacedMemberId.
            var lTask = Task.Run(async () => { return await egym.CheckinEgymMember(((DateTimeOffset)aVisitDate).ToUnixTimeMilliseconds(), this.InterfacedMemberId, lAPIKey); });
            lTask.Wait();
            if (lTask.Result.IsSuccessStatusCode)
            {
                // Admission products are resynced only after a successful check-in; a failed
                // check-in returns false without syncing.
                this.SyncEgymMachineAdmission(egym, lAPIKey);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only when interface_egym_machine_admission is "1". It sends the products of the
        /// first active subscription flagged eGymInterface, with its begin and end dates. When no
        /// such subscription exists it sends an empty product list starting today with no end date.
        /// The responses of these calls are not checked.
        /// </summary>
        private void SyncEgymMachineAdmission(Egym.EgymAPI<EgymMemberAccountInfo> egym, string aAPIKey)
        {
            if (GetParameterValue("interface_egym_machine_admission", -1) != "1")
            {
                return;
            }

            this.MemberLoader?.Dispose();
            this.MemberLoader = new MemberLoader(ConnectedUser, 0, this.MemberId, "");

            var lSubscriptions = new DLMember.STMEMBERPAYDataTable();
            this.MemberLoader.GetActiveSubscriptions(ref lSubscriptions, DateTime.Today, this.MemberId);

            var memberSubscribed = false;

            foreach (DLMember.STMEMBERPAYRow r in lSubscriptions)
            {
                var memberSubscription = new MemberSubscription(this.ConnectedUser, r, this);

                if (memberSubscription.Subscription.eGymInterface)
                {
                    memberSubscribed = true;
                    // Null product ids are sent as an empty collection.
                    var lSelectedProductIds = memberSubscription.Subscription.SelectedProductIds ?? [];

                    Task.Run(async () => 
                    {
                        return await egym.MigrateEgymMemberProductsByAccountId(InterfacedMemberId, lSelectedProductIds, memberSubscription.BeginDate, memberSubscription.EndDate, aAPIKey);
                    }).Wait();

                    break;
                }
            }
              
            if (!memberSubscribed)
            {
                Task.Run(async () =>
                {
                    return await egym.MigrateEgymMemberProductsByAccountId(InterfacedMemberId, [], DateTime.Today, null, aAPIKey);
                }).Wait();
            }
        }

        #region "service updates"

        public void RefreshTokenCaching()
        {
            // Passes a key built from the entity Id with the "MEMBER-" prefix.
            ConnectedUser.RefreshMyTorveNo($"MEMBER-{Id}");
        }

        public void UpdateAppCaching()
        {
        }

        #endregion

        #endregion

        #region Webshop Unpaid

        /// <summary>
        /// Returns true when a member needs to be warned about unpaid and open webshop sales
        /// </summary>
        public bool ShowUnpaidWebshop
        {
            get
            {
                return UnpaidWebshopCount > 0;
            }
        }

        /// <summary>
        /// Returns the number of unpaid and open webshop sales for this member, based on the warning window and the webshop_shown_unpaid setting
        /// </summary>
        public int UnpaidWebshopCount
        {
            get
            {
                // Null means no begin-date cutoff, so future sales are limited only by the day
                // windows.
                return CountUnpaidWebshop(null);
            }
        }

        /// <summary>
        /// The number of unpaid and open webshop sales which would be warned about for a member, when the referencedate to evaluate is the given date
        /// </summary>
        /// <param name="aUntilDate">The referencedate, checkouts which would be unpaid on this date are counted to</param>
        public int UnpaidWebshopCountUntil(DateTime aUntilDate)
        {
            // With a date, sales beginning after that date are skipped before the day windows
            // apply.
            return CountUnpaidWebshop(aUntilDate);
        }

        int CountUnpaidWebshop(DateTime? aUntilDate)
        {
            return UnpaidWebshopSubscriptions(aUntilDate).Count;
        }

        /// <summary>
        /// Collects subscriptions with a positive remainder that pass their owner's webshop
        /// settings and day window. Passing aHonourShownToggle as false ignores
        /// webshop_shown_unpaid, so amounts are counted even when warnings are hidden.
        /// </summary>
        public List<MemberSubscription> UnpaidWebshopSubscriptions(DateTime? aUntilDate = null, bool aHonourShownToggle = true)
        {
            var lResult = new List<MemberSubscription>();

            // An empty list returns at once, before the lock is taken.
            if (Subscriptions.Items.Count == 0)
            {
                return lResult;
            }

            // Owner settings are read once per owner for this call only, so several sales of one
            // owner cost one set of parameter reads.
            var lOptionsCache = new Dictionary<int, (bool evaluate, int daysAhead, bool stockAware, int stockAwareDaysAhead)>();
            lock (Subscriptions)
            {
                foreach (MemberSubscription r in Subscriptions.Items)
                {
                    if (r.Remainder <= 0)
                    {
                        continue;
                    }

                    if (aUntilDate != null)
                    {
                        if (r.BeginDate.Date > aUntilDate.Value.Date)
                        {
                            continue;
                        }
                    }

                    // A sale's own owner wins when positive; otherwise the member's owner is used.
                    int lOwner = r.OwnerId > 0 ? r.OwnerId : this.OwnerId;
                    if (!lOptionsCache.TryGetValue(lOwner, out var lOptions))
                    {
                        // Defaults to 12 days when webshop_shown_unpaid_days is missing or not an
                        // integer.
                        int lDaysAhead = 12;
                        if (int.TryParse(GetParameterValue("webshop_shown_unpaid_days", lOwner), out int ldaysAhead))
                        {
                            lDaysAhead = ldaysAhead;
                        }

                        // Stock-aware mode is on only when the prepaid-days parameter parses as an
                        // integer; otherwise that day count stays 0 and is not used.
                        bool lStockAware = int.TryParse(GetParameterValue("webshop_shown_unpaid_prepaid_days", lOwner), out int lstockAwareDaysAhead);

                        // Evaluation needs the webshop installed for the owner and, when the
                        // toggle is honoured, webshop_shown_unpaid not set to "0".
                        lOptions = (this.ConnectedUser.HasWebshopInstalled(lOwner) && (!aHonourShownToggle || GetParameterValue("webshop_shown_unpaid", lOwner) != "0"), lDaysAhead, lStockAware, lstockAwareDaysAhead);
                        lOptionsCache[lOwner] = lOptions;
                    }

                    if (!lOptions.evaluate)
                    {
                        continue;
                    }

                    // A sale with a pay period counts when it begins on or before today plus
                    // daysAhead: with 12 days, a start in 10 days counts and a start in 20 does
                    // not. A sale without one always counts, unless prepaid days are set; then it
                    // must begin by today plus that many days, so 0 means today or earlier.
                    if (r.Subscription.HasPayPeriod ? (r.BeginDate.Date <= DateTime.Today.AddDays(lOptions.daysAhead) || (r.Reference.Length > 0 && r.BeginDate <= DateTime.Today.AddDays(lOptions.daysAhead))) : (!lOptions.stockAware || r.BeginDate.Date <= DateTime.Today.AddDays(lOptions.stockAwareDaysAhead)))
                    {
                        lResult.Add(r);
                    }
                }
            }

            return lResult;
        }

        /// <summary>
        /// Returns true when the member has no IBAN and at least one active contract with a pay period
        /// </summary>
        public bool NeedsIbanForDirectDebit
        {
            get
            {
                // Any non-blank IBAN ends the check at once.
                if (!string.IsNullOrWhiteSpace(IBAN))
                {
                    return false;
                }

                DateTime lRefDate = this.Now.Date;
                lock (Subscriptions)
                {
                    // Returns true at the first contract that is not deleted, has a pay period,
                    // and is open-ended or ends on or after today's date from Now.
                    foreach (MemberSubscription r in Subscriptions.Items)
                    {
                        if (r.Deleted != null)
                        {
                            continue;
                        }

                        if (r.Subscription == null || !r.Subscription.HasPayPeriod)
                        {
                            continue;
                        }

                        if (r.EndDate.HasValue)
                        {
                            if (!(r.EndDate.Value.Date >= lRefDate))
                            {
                                continue;
                            }
                        }

                        return true;
                    }
                }

                return false;
            }
        }

        public decimal UnpaidWebshopBalance
        {
            get
            {
                // Sums the remainders while ignoring the shown toggle and without a begin-date
                // cutoff; webshop installation and the day windows still apply.
                return UnpaidWebshopSubscriptions(null, false).Sum(x => x.Remainder);
            }
        }

        #endregion

        #region Credit

        public bool ShowRaiseCredit
        {
            get
            {
                // All three must hold: enable_member_credit is "1", the webshop is installed, and
                // enable_member_credit_webshop is not "0", so a missing value counts as on.
                if (this.ConnectedUser.GetParameterValue("enable_member_credit", this.OwnerId) == "1"
                    && this.ConnectedUser.HasWebshopInstalled(this.OwnerId)
                    && this.ConnectedUser.GetParameterValue("enable_member_credit_webshop", this.OwnerId) != "0")
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region Webshop

        public bool ShowWebshop
        {
            get
            {
                // Shown when the webshop is installed and not hidden, and either some subscription
                // is web-visible for the owner or the POS has webshop items.
                if (this.ConnectedUser.HasWebshopInstalled(this.OwnerId) && this.ConnectedUser.GetParameterValue("webshop_hide_member", this.OwnerId) != "1")
                {
                    lock (this.ConnectedUser.Subscriptions)
                    {
                        foreach (Subscription lsub in this.ConnectedUser.Subscriptions)
                        {
                            if (lsub.get_WebVisibleSales(this.OwnerId))
                            {
                                return true;
                            }
                        }
                    }
                    return this.ConnectedUser.PosItems.HasWebshopItems(this.OwnerId);
                }
                return false;
            }
        }

        #endregion

        #region Registration send CC email on saving member

        public void RegistrationSendCcEmail(string aBody = "")
        {
            // The mail is queued only when the CC rule yields an address containing "@"; the BCC
            // address comes from its own parameter and may be empty.
            var lToEmail = GetOnlineRegistrationCCEmail();
            var lBCCEmail = GetOnlineRegistrationCCEmail(true);
            if (lToEmail.Contains("@"))
            {

                // A supplied body is used as is; otherwise the body is just the member's name
                // line.
                if (aBody.Length > 0)
                {
                    this.ConnectedUser.OutboxFactory.Add(Translate("BTNNEWMEMBER") + string.Format(" #{0}", MemberId), aBody, lToEmail, true, this.MemberId, this.OwnerId, null, "", null, null, null, null, "", lBCCEmail, false, null, "Registration", null, null, null, false);
                }
                else
                {
                    this.ConnectedUser.OutboxFactory.Add(Translate("BTNNEWMEMBER") + string.Format(" #{0}", MemberId), Translate("lblname") + ": " + this.FullName, lToEmail, true, this.MemberId, this.OwnerId, null, "", null, null, null, null, "", lBCCEmail, false, null, "Registration", null, null, null, false);
                }
            }
        }

        public string GetOnlineRegistrationCCEmail(bool isBCC = false)
        {
            // The BCC parameter is used only when it is a valid email; any other value gives an
            // empty string.
            if (isBCC)
            {
                var lBCC = GetParameterValue("online_registration_send_bcc_mail", this.OwnerId);
                if (ClubUtilities.IsValidEmail(lBCC))
                {
                    return lBCC;
                }
                else
                {
                    return string.Empty;
                }
            }

            // "0" disables the CC mail, and empty or "1" falls back to the owner's email. Any
            // other value is taken as the address and must pass the email check.
            string ltemp = GetParameterValue("online_registration_send_cc_mail", this.OwnerId);
            if (ltemp == "0") { return string.Empty; }
            if (ltemp == string.Empty || ltemp == "1")
            {
                ltemp = Owner.Email;
            }

            if (ClubUtilities.IsValidEmail(ltemp))
            {
                return ltemp;
            }
            return string.Empty;
        }

        #endregion

    }
}
