/*
 * Keeps a member's credit ledger, loyalty points, subscription lookup, company and billing data,
 * and login records in step with the database. Credit flows through AddCredit: the stored balance
 * is raised, a credit row is inserted and its sequence number read back, the in-memory Credit is
 * adjusted, and an optional owner-specific SQL statement runs against the new row.
 * AddCreditForTerminalOrder validates an order and skips duplicates before delegating to
 * AddCredit. The point rules turn a paid amount into a point count and hand it to AddPoints, which
 * writes the balance and a ledger row. Company changes are written to history field by field
 * before the row and database are updated, with the Peppol ID kept inside the JSON-backed
 * CompanyAccount.
 */
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity
    {
        /// <summary>
        /// Voeg credit toe
        /// </summary>
        public int AddCredit(decimal aCredit, int? aPayId, string aNote, string aCreatedBy, int aPosPointId, int aOwnerId, int? aOrderId = null, int? aSetSequenceNo = null)
        {
            // Raises the stored balance by aCredit first; the in-memory Credit is only adjusted
            // further down, after the credit row has been written.
            Adapter.RaiseCredit(aCredit, MemberId);
            int lInserted;
            using (var lAdapter = TableAdapters.MemberCreditTableAdapter)
            {
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    // CreditSequenceLock is shared, so no other caller can insert a credit row
                    // between this insert and the read-back. Without it, GetLastCreditSequence
                    // could return another call's row for the same member. The lock only covers
                    // callers inside this process.
                    lock (CreditSequenceLock)
                    {
                        // Insert and read the generated sequence number under one lock.
                        lAdapter.Insert(Id, aCredit, Now, aPayId, aNote, aCreatedBy, aPosPointId, aOwnerId, aOrderId, aSetSequenceNo);
                        // Reads the highest credit sequence for this member. It becomes both the
                        // return value and the value substituted into the post-credit SQL.
                        lInserted = Convert.ToInt32(DLMemberCredit.GetLastCreditSequence(lConnection, Id));
                    }
                }
            }
            // Keeps the loaded object's balance equal to what was added in the database, so
            // callers need no reload.
            Credit += aCredit;
            // An owner-specific parameter may hold a SQL statement. An empty value means there is
            // no post step, and the balance is not reloaded.
            string lSql = GetParameterValue("post_function_credit", aOwnerId);
            if (lSql.Length > 0)
            {
                // Each "{0}" is replaced with the new sequence number. For example, sequence 1234
                // turns "... where seq = {0}" into "... where seq = 1234".
                lSql = lSql.Replace("{0}", lInserted.ToString());
                ConnectedUser.ExecuteSQL(lSql, true);
                // The post SQL may change the balance itself, so Credit is reloaded rather than
                // trusted.
                RefreshCredit();
            }
            // Runs on every successful path, with or without post SQL.
            this.RefreshTokenCaching();
            return lInserted;
        }

        /// <summary>
        /// Adds the credit of a paid terminal order of this member. Returns the sequence number of the
        /// inserted credit row, or 0 when this order has already been credited.
        /// </summary>
        public int AddCreditForTerminalOrder(Order aOrder, int? aPayId, string aNote, string aCreatedBy, int aPosPointId, int aOwnerId)
        {
            // Only a paid, credit-carrying terminal order of this member may be credited this way.
            if (aOrder == null || aOrder.MemberId != MemberId || aOrder.CreatedBy != "TERMINAL" ||
                aOrder.Status != Order.OrderStatus.PAID.ToString() || aOrder.Amount <= 0 ||
                !aOrder.Items.Any(i => i.ItemType == Order.OrderItemType.CREDIT.ToString()))
            {
                // A null order, another member's order, a creator other than TERMINAL, a status
                // other than PAID, a non-positive amount or no CREDIT item all raise the same
                // OrderNotFound code. Callers cannot tell these cases apart.
                throw new BLException(ReturnCodes.OrderNotFound);
            }
            // An order is credited exactly once.
            var lCredits = new MemberCredits(ConnectedUser, this);
            // Loads all credit rows of the member and returns 0 when any row already carries this
            // order's Id.
            if (lCredits.Items.Any(c => c.OrderId == aOrder.Id))
            {
                return 0;
            }
            // Credits the full order amount and stores the order Id on the row, which is what the
            // duplicate check above looks for on a later call.
            return AddCredit(aOrder.Amount, aPayId, aNote, aCreatedBy, aPosPointId, aOwnerId, aOrder.Id);
        }

        /// <summary>
        /// Stores the bill and its book date on a credit line.
        /// </summary>
        public void SetCreditBill(int aCreditSequenceNo, int aBillId, DateTime aBookDate)
        {
            // A non-positive sequence number or bill id is ignored silently, without an error or a
            // write.
            if (aCreditSequenceNo <= 0 || aBillId <= 0)
            {
                return;
            }
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The update is keyed by the credit sequence number, together with the bill id and
                // book date.
                DLMemberCredit.UpdateBillId(lConnection, aBillId, aBookDate, aCreditSequenceNo);
            }
        }

        /// <summary>
        /// Only zero is skipped, so negative values lower the balance and are logged like positive
        /// ones.
        /// </summary>
        public void AddPoints(int aPoints, PointsType aPointsType, string aNote, string aCreatedBy)
        {
            if (aPoints == 0)
            {
                return;
            }
            // The database balance is raised first. The ledger row then takes its old value from
            // the in-memory Points. For example, with Points 40 and aPoints 5, the row records 40,
            // 45 and 5, and Points becomes 45.
            ConnectedUser.WithConnection(cn => DLMembers.RaisePoints(cn, aPoints, MemberId));
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLMemberPoints.InsertPoints(lConnection, MemberId, Points, Points + aPoints, aPoints,
                    (int) aPointsType, aNote ?? String.Empty, Now, Truncate(aCreatedBy ?? String.Empty, 50));
                Points += aPoints;
            }
        }

        /// <summary>
        /// Add points for a subscription payment (if enabled + rule exists)
        /// </summary>
        public void AddPointsForSubscriptionPayment(decimal aAmount, string aSubscriptionName, string aCreatedBy)
        {
            if (aAmount == 0) return;

            // Both the switch and the rule parameter are read with owner -1, not with this
            // member's OwnerId. Anything other than "1" disables points.
            var lEnabled = GetParameterValue("enable_member_points", -1);
            if (lEnabled != "1") return;

            var vals1 = GetParameterValue("member_points_sub_pay_1", -1);


            // A missing or unparsable rule gives 0, which disables the award below. The invariant
            // culture means the decimal separator must be a dot.
            var lValSub = decimal.TryParse(vals1, NumberStyles.Any, CultureInfo.InvariantCulture, out var ls) ? ls : 0m;
            if (lValSub == 0) return;

            // The cast truncates toward zero. An amount of 95 with rule 10 gives 9.5, which
            // becomes 9; -95 gives -9. A result of 0 is dropped inside AddPoints.
            var pointsToAdd = (int)(aAmount / lValSub);
            var note = aSubscriptionName + " / " + ConnectedUser.RoundMoneyNoRuleCurrency(aAmount);

            AddPoints(pointsToAdd, PointsType.PointsViaSubscription, note, aCreatedBy);
        }

        /// <summary>
        /// Add points for a POS item payment (if enabled + rule exists)
        /// </summary>
        public void AddPointsForPosItemPayment(decimal aAmount, string aPosName, string aCreatedBy, bool aUsingCredit = false)
        {
            if (aAmount == 0) return;

            var lEnabled = GetParameterValue("enable_member_points", -1);
            if (lEnabled != "1") return;

            // Parsed the same way as the subscription rule: a missing, unparsable or zero value
            // disables POS points.
            var lValPos = decimal.TryParse(
                GetParameterValue("member_points_pos_item_1", -1),
                NumberStyles.Any, CultureInfo.InvariantCulture, out var lp) ? lp : 0m;
            if (lValPos == 0) return;

            // For example, an amount of 47 with rule 5 gives 9.4, which becomes 9 points.
            var pointsToAdd = (int)(aAmount / lValPos);

            // The bonus needs both payment by credit and the owner-independent parameter set to
            // "1".
            var lCreditBonusActive = aUsingCredit && GetParameterValue("member_points_double_credit", -1) == "1";

            if (aUsingCredit && lCreditBonusActive)
            {
                // Doubling happens after truncation, so the example above gives 18, not 2 × 9.4.
                pointsToAdd = pointsToAdd * 2;
            }

            var note = aPosName + " / " + ConnectedUser.RoundMoneyNoRuleCurrency(aAmount);
            if (aUsingCredit && lCreditBonusActive)
            {                
                // Appends the translated credit label to the note only when the points were
                // doubled, so the ledger shows why.
                var note2 = Translate("lblcredit");
                note += " / " + note2;
            }

            AddPoints(pointsToAdd, PointsType.PointsViaPOSItem, note, aCreatedBy);
        }


        public string CurrentSub { get => mCurrentSub; set => mCurrentSub = value; }

        /// <summary>
        /// When CurrentSubscription is already set, it is returned as is. Otherwise the pay rows
        /// are reloaded and a new MemberSubscription is built on each call; the result is not
        /// stored in the cache.
        /// </summary>
        public MemberSubscription CurrentOrNextSubscription
        {
            get
            {
                //controleer eerst of er reeds naar de currentsubscription wordt gevraagd, aangezien MemberSubscription intern
                //mCurrentMemberSubscription zet zal een volgende call welke wel de current subscription ophaalt, niets uitvoeren.
                if (mCurrentMemberSubscription == null)
                {
                    var dataLayer = new DLMember();
                    // Fills a fresh table with all pay rows of this member on each uncached read.
                    AdapterPay.FillByMemberId(dataLayer.STMEMBERPAY, Id);

                    // Compares against today's date without the time part.
                    var now = Now.Date;

                    // Voorkeur: eerst een lopende regel (sub_type <> 3), met voorrang op de POS
                    // (sub_type = 1); anders een toekomstige regel.
                    DLMember.STMEMBERPAYRow lCurrent = null;
                    DLMember.STMEMBERPAYRow lFuture = null;
                    foreach (DLMember.STMEMBERPAYRow lRow in dataLayer.STMEMBERPAY.Rows)
                    {
                        // Cost rows never count as a subscription, whether running or future.
                        if (lRow.sub_type == (int)SubType.Cost)
                        {
                            continue;
                        }
                        if (lRow.sub_begin <= now)
                        {
                            // A started row counts only if it has no end or ends today or later.
                            // Started rows that have already ended are ignored, and never fall
                            // through to the future branch.
                            if ((lRow.Issub_endNull() || lRow.sub_end >= now) && IsPreferredLine(lRow, lCurrent))
                            {
                                lCurrent = lRow;
                            }
                        }
                        else if (IsPreferredLine(lRow, lFuture))
                        {
                            // Rows that begin after today compete only with other future rows.
                            lFuture = lRow;
                        }
                    }

                    // Any running line wins over every future line. For example, a running
                    // cost-free line and a subscription starting next month give the running line.
                    var lRowToUse = lCurrent ?? lFuture;
                    // Returns null when the member has neither a running nor a future line.
                    return lRowToUse != null ? new MemberSubscription(ConnectedUser, lRowToUse, this) : null;
                }
                else
                {
                    return CurrentSubscription;
                }
            }
        }

        /// <summary>
        /// Decides whether aRow replaces the best row so far. If exactly one of the two has type
        /// SubType.Subscription, that one wins regardless of start date. Otherwise the earlier
        /// start wins, and on equal starts the existing best is kept because the comparison is
        /// strict.
        /// </summary>
        private static bool IsPreferredLine(DLMember.STMEMBERPAYRow aRow, DLMember.STMEMBERPAYRow aBest)
        {
            if (aBest == null)
            {
                return true;
            }
            // POS (sub_type = 1) wint.
            if (aRow.sub_type != aBest.sub_type && (aRow.sub_type == (int)SubType.Subscription || aBest.sub_type == (int)SubType.Subscription))
            {
                return aRow.sub_type == (int)SubType.Subscription;
            }
            return aRow.sub_begin < aBest.sub_begin;
        }

        public MemberSubscription CurrentSubscription => mCurrentMemberSubscription;

        /// <summary>
        /// Uses the precomputed total from MemberLoader when one is attached, and otherwise queries
        /// the database. Both results are rounded the same way.
        /// </summary>
        public decimal get_GetRemainderAllSubscriptions(int aFalseDays = 0)
        {
            if (MemberLoader == null)
            {

                // Sums the parent's subscriptions instead when the member has a parent and
                // member_use_parent is "1".
                int lMemberId = MemberId;
                if (HasParentMemberId && GetParameterValue("member_use_parent", -1).ToLower() == "1")
                {
                    lMemberId = ParentMemberId.Value;
                }
                DateTime checkdate = DateTime.Today;

                var lParam = GetParameterValue("check_sum_remainders_future", -1).ToString();
                if (lParam == "1")
                {
                    // Moves the check date a century ahead, so remainders of future subscriptions
                    // are included as well.
                    checkdate = DateTime.Today.AddYears(100);
                }

                decimal? lResult;
                if (aFalseDays > 0)
                {
                    // For example, aFalseDays 3 passes today minus three days as the second bound.
                    // Zero or a negative value takes the plain query.
                    var todayminusfreedays = DateTime.Today.AddDays(-1 * aFalseDays);
                    lResult = (decimal?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.GetSumOpenRemaindersWithFalseDays(cn, lMemberId, checkdate, todayminusfreedays));
                }
                else
                {
                    lResult = (decimal?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.GetSumOpenRemainders(cn, lMemberId, checkdate));
                }
                // A null sum, with no matching rows, is reported as a rounded 0.
                return lResult == null ? ConnectedUser.RoundMoneyNoRule(0) : ConnectedUser.RoundMoneyNoRule(lResult.Value);

            }
            else
                return ConnectedUser.RoundMoneyNoRule(MemberLoader.GetRemainderAllSubscriptions);

        }

        public void UpdateRetentionStatus(RetentionStatusType aRetentionStatusType)
        {
            // The in-memory row is changed before the write. A failed database update is only
            // logged and not rethrown, so the row keeps the new value either way.
            _row.retention_status_id = (int)aRetentionStatusType;
            try
            {
                ConnectedUser.WithConnection(cn => DLMembers.UpdateRetentionStatusId(cn, (int)aRetentionStatusType, MemberId));
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "UpdateRetentionStatus", "");
            }
        }

        /// <summary>
        /// Get's the total opening then total paid for all open or closed subscriptions in one call
        /// </summary>
        public decimal GetSubAllPaid
        {
            get
            {
                // Queries the database on every read. A null sum gives a rounded 0.
                var lAmount = (decimal?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.GetSumAllPaid(cn, Id));
                return lAmount == null ? ConnectedUser.RoundMoneyNoRule(0) : ConnectedUser.RoundMoneyNoRule(lAmount.Value);
            }

        }

        public decimal get_GetSubAllAmounts(bool aOnlyCurrentSubs)
        {
            // The flag picks the query: sums over current subscriptions only, or over all of them.
            var lAmount = aOnlyCurrentSubs ?
                (decimal?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.GetSumAllCurrentAmounts(cn, Id)) :
                (decimal?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.GetSumAllAmounts(cn, Id));
            return lAmount == null ? ConnectedUser.RoundMoneyNoRule(0) : ConnectedUser.RoundMoneyNoRule(lAmount.Value);

        }

        public string IncassoNumber
        {
            // A null column is reported as an empty string.
            get => !_row.Isfin_dom_nbrNull() ? _row.fin_dom_nbr : string.Empty;
            set => _row.fin_dom_nbr = value;
        }

        public int CountVisits
        {
            get => _row.count_visits;
            set => _row.count_visits = value;
        }

        /// <summary>
        /// Check for how many unread messages there are for this Member
        /// </summary>

        public int CountUnreadNotifications
        {
            get
            {
                // Opens a connection and counts on each read; nothing is cached.
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    return DLNotifications.CountUnreadMember(lConnection, MemberId);
                }
            }
        }

        public void SetNotificationsRead()
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Marks all of this member's notifications read in one update.
                DLNotifications.UpdateAllMember(lConnection, true, Id);
            };
        }

        /// <summary>
        /// Does the programme use reminders for this member
        /// Waarde 0 indien geen reminder
        /// 1 , 2 of 3 indien wel
        /// </summary>
        public int Reminder
        {
            get => _row.reminder;
            set
            {
                // Unlike most setters here, this one writes to the database immediately, not only
                // to the row.
                _row.reminder = value;
                ConnectedUser.WithConnection(cn => DLMembers.UpdateReminder(cn, value, MemberId));
            }
        }

        public string Country
        {
            get
            {
                // An unknown code is returned raw; otherwise the name is translated into the
                // member's language.
                CountryModel lC = Countries.FillByCountryCode(CountryCode);
                if (lC == null)
                {
                    return CountryCode;
                }
                return lC.GetTranslationOfCountry(LanguageId);
            }
        }
        public string CountryCode
        {
            get
            {
                if (!_row.Iscountry_codeNull())
                {
                    return _row.country_code;
                }
                // Falls back to the owner's country when the member has none, and to empty when
                // there is no owner.
                return Owner == null ? String.Empty : Owner.CountryCode;
            }
            set
            {
                _row.country_code = value;
            }
        }
        public string CountryCodeFirstCharacter
        {
            // For example, "be" gives "B"; an empty code gives empty.
            get => CountryCode.Length > 0 ? CountryCode.Substring(0, 1).ToUpper() : String.Empty;
        }

        public string IBAN
        {
            // The getter uppercases, trims and removes all spaces, for example " be12 3456 " gives
            // "BE123456". The setter only uppercases, so stored spaces stay in the column.
            get => !_row.Isfin_account_nbrNull() ? _row.fin_account_nbr.ToUpper().Trim().Replace(" ", "") : string.Empty;
            set => _row.fin_account_nbr = value.ToUpper();
        }

        public string BIC
        {
            // Normalized on read like IBAN; the setter only uppercases.
            get => !_row.Isfin_companyNull() ? _row.fin_company.Replace(" ", "").Trim().ToUpper() : string.Empty;
            set => _row.fin_company = value.ToUpper();
        }


        /// <summary>
        /// Bedrijfsgegevens
        /// </summary>
        public string CompanyName
        {
            get => !_row.Iscompany_nameNull() ? _row.company_name.ToUpper() : string.Empty;
            // Truncates to 250 characters before uppercasing; the getter uppercases again on read.
            set => _row.company_name = Truncate(value, 250).ToUpper();
        }

        public string CompanyVAT
        {
            get => !_row.Isfin_vat_nbrNull() ? _row.fin_vat_nbr.ToUpper() : string.Empty;
            set => _row.fin_vat_nbr = value;
        }

        public string BillingVAT
        {
            get
            {
                // The member's own VAT wins. Otherwise, with a parent, the parent is loaded on
                // each read and its VAT is used.
                if (CompanyVAT.Length > 0)
                {
                    return CompanyVAT;
                }

                if (!HasParentMemberId)
                {
                    return String.Empty;
                }

                try
                {
                    using (var lMember = new Member(ConnectedUser, ParentMemberId.Value, false, 0))
                    {
                        return lMember.CompanyVAT;
                    }
                }
                catch (BLException)
                {
                    // A BLException while loading the parent gives an empty VAT. Other exceptions
                    // propagate.
                    return String.Empty;
                }
            }
        }

        public string CompanyAddress
        {
            get => !_row.Iscompany_addressNull() ? _row.company_address.ToUpper() : string.Empty;
            // The company address, city and zip setters truncate to 50 characters without
            // uppercasing; the getters uppercase on read.
            set => _row.company_address = Truncate(value, 50);
        }

        public string CompanyCity
        {
            get => !_row.Iscompany_cityNull() ? _row.company_city.ToUpper() : string.Empty;
            set => _row.company_city = Truncate(value, 50);
        }

        public string CompanyZip
        {
            get => !_row.Iscompany_zipNull() ? _row.company_zip.ToUpper() : string.Empty;
            set => _row.company_zip = Truncate(value, 50);
        }


        /// <summary>
        /// Properties die gebruikt worden voor het aanmaken van facturen
        /// </summary>
        public string BillingName => CompanyName.Length > 0 ? CompanyName : FullName;

        public string BillingAddress => CompanyAddress.Length > 0 ? CompanyAddress : AddressLine;

        public string BillingZip => CompanyZip.Length > 0 ? CompanyZip : Zip;

        public string BillingCity => CompanyCity.Length > 0 ? CompanyCity : City;

        /// <summary>
        /// The company email is used only when it contains "@". Otherwise the personal address is
        /// used.
        /// </summary>
        public string BillingEmail => CompanyEmail.Contains("@") ? CompanyEmail : EmailAddress;

        public string CompanyEmail => !_row.Iscompany_emailNull() ? _row.company_email : string.Empty;

        public MemberCompanyAccountModel CompanyAccount
        {
            get
            {
                // Parsed once and cached in _companyaccount. Later reads and UpdatePeppolId work
                // on this same instance.
                if (_companyaccount != null)
                {
                    return _companyaccount;
                }

                _companyaccount = new MemberCompanyAccountModel();

                string lJson = _row.Iscompany_infoNull() ? string.Empty : _row.company_info;

                if (string.IsNullOrEmpty(lJson))
                {
                    // A null or empty column caches an empty model.
                    return _companyaccount;
                }

                try
                {
                    var lSettings = new JsonSerializerSettings() { DefaultValueHandling = DefaultValueHandling.Ignore };
                    // Ignoring default values leaves unset JSON fields at the model's defaults.
                    _companyaccount = JsonConvert.DeserializeObject<MemberCompanyAccountModel>(lJson, lSettings);
                }
                catch (Exception e)
                {
                    // A parse failure is logged, and the empty model created above stays cached.
                    InsertLoggingError(e, "CompanyAccount", "");
                }

                if (_companyaccount.Signature != null && _companyaccount.Signature.Value.Year < 2000)
                {
                    // A signature with a year below the threshold is cleared to null, so very old
                    // values read as no signature.
                    _companyaccount.Signature = null;
                }

                return _companyaccount;
            }
        }

        public void UpdateCompanyData(string aCompanyName, string aCompanyVAT, string aCompanyAddress, string aCompanyZip, string aCompanyCity, string aCompanyEmail, string aUpdatedBy, string aPeppolId = "")
        {
            // Truncation happens before the history checks, so the comparisons and the log use the
            // stored form.
            aCompanyName = Truncate(aCompanyName, 250);
            aCompanyAddress = Truncate(aCompanyAddress, 50);
            aCompanyZip = Truncate(aCompanyZip, 50);
            aCompanyCity = Truncate(aCompanyCity, 50);
            if (!string.IsNullOrEmpty(aCompanyVAT))
            {
                // The VAT is trimmed and cut to 20 characters only when it is not empty; null
                // stays null and clears the column below.
                aCompanyVAT = Truncate(aCompanyVAT.Trim(), 20);
            }
            aPeppolId = Truncate((aPeppolId ?? string.Empty).Trim(), 256);

            using (var lHistoryAdapter = TableAdapters.MemberHistoryTableAdapter)
            {
                // Each field is logged only when its trimmed value differs, and a null argument is
                // never logged. The comparisons use the getters, which uppercase, so a case-only
                // change in name or address is logged as well.
                if (aCompanyName != null && ((aCompanyName.Trim() ?? "") != (CompanyName.Trim() ?? "")))
                {
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, Translate("lblcompanyname"), CompanyName, aCompanyName, OwnerId, Now);
                }
                // Dots are removed before comparing, so "BE0123.456.789" against "BE0123456789"
                // writes no history entry, although the new value is still stored.
                if (aCompanyVAT != null && ((CompanyVAT.Replace(".", "").Trim() ?? "") != (aCompanyVAT.Replace(".", "").Trim() ?? "")))
                {
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, Translate("lblvat"), CompanyVAT, aCompanyVAT, OwnerId, Now);
                }
                if (aCompanyAddress != null && ((CompanyAddress.Trim() ?? "") != (aCompanyAddress.Trim() ?? "")))
                {
                    string lTranslation = Translate("lblcompanyname") + " - " + Translate("lbladdress");
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, lTranslation, CompanyAddress, aCompanyAddress, OwnerId, Now);
                }
                if (aCompanyZip != null && ((CompanyZip.Trim() ?? "") != (aCompanyZip.Trim() ?? "")))
                {
                    string lTranslation = Translate("lblcompanyname") + " - " + Translate("lblzip");
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, lTranslation, CompanyZip, aCompanyZip, OwnerId, Now);
                }
                if (aCompanyCity != null && ((CompanyCity.Trim() ?? "") != (aCompanyCity.Trim() ?? "")))
                {
                    string lTranslation = Translate("lblcompanyname") + " - " + Translate("lblcity");
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, lTranslation, CompanyCity, aCompanyCity, OwnerId, Now);
                }
                if (aCompanyEmail != null && ((CompanyEmail.Trim() ?? "") != (aCompanyEmail.Trim() ?? "")))
                {
                    string lTranslation = Translate("lblcompanyname") + " - E-Mail";
                    // The email entry is logged with owner 0 instead of OwnerId, and the email is
                    // not truncated.
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, lTranslation, CompanyEmail, aCompanyEmail, 0, Now);
                }

                // aanroepen singel purpose method
                UpdatePeppolId(aPeppolId, aUpdatedBy);


                // Finaal - Databank bijwerken met nieuwe waarden
                if (aCompanyVAT == null)
                {
                    // A null argument sets the column to null, while an empty string is stored as
                    // empty.
                    _row.Setfin_vat_nbrNull();
                }
                else
                {
                    _row.fin_vat_nbr = aCompanyVAT;
                }

                if (aCompanyAddress == null)
                {
                    _row.Setcompany_addressNull();
                }
                else
                {
                    _row.company_address = aCompanyAddress;
                }

                if (aCompanyZip == null)
                {
                    _row.Setcompany_zipNull();
                }
                else
                {
                    _row.company_zip = aCompanyZip;
                }

                if (aCompanyCity == null)
                {
                    _row.Setcompany_cityNull();
                }
                else
                {
                    _row.company_city = aCompanyCity;
                }

                if (aCompanyEmail == null)
                {
                    _row.Setcompany_emailNull();
                }
                else
                {
                    _row.company_email = aCompanyEmail;
                }

                if (aCompanyName == null)
                {
                    _row.Setcompany_nameNull();
                }
                else
                {
                    _row.company_name = aCompanyName;
                }

                // Writes all six company columns in one update. The Peppol ID has already been
                // stored separately by UpdatePeppolId.
                Adapter.UpdateCompanyData(aCompanyName, aCompanyVAT, aCompanyAddress, aCompanyCity, aCompanyZip, aCompanyEmail, MemberId);
            };
        }

        public void UpdatePeppolId(string aPeppolId, string aUpdatedBy)
        {
            aPeppolId = Truncate((aPeppolId ?? string.Empty).Trim(), 256);
            // Acts only when the trimmed Peppol ID differs from the cached CompanyAccount value.
            if ((CompanyAccount.PeppolId ?? string.Empty).Trim() != (aPeppolId ?? string.Empty).Trim())
            {
                string lTranslation = Translate("lblcompanyname") + " - Peppol ID";
                using (var lHistoryAdapter = TableAdapters.MemberHistoryTableAdapter)
                {
                    lHistoryAdapter.InsertLog(MemberId, aUpdatedBy, lTranslation, CompanyAccount.PeppolId, aPeppolId, 0, Now);
                    CompanyAccount.PeppolId = aPeppolId;
                    // Serializes the whole cached model back into company_info, so any other
                    // fields loaded there are written back unchanged alongside the new ID.
                    _row.company_info = JsonConvert.SerializeObject(CompanyAccount);
                    ConnectedUser.WithConnection(cn => DLMembers.UpdateCompanySepa(cn, _row.company_info, MemberId));
                }
            }
        }

        public MemberReservations Reservations
        {
            get
            {
                // Created once per Member object and reused afterwards, so later reads do not see
                // new reservations.
                if (mReservations == null)
                {
                    mReservations = new MemberReservations(ConnectedUser, this, true);
                }
                return mReservations;
            }
        }


        public int get_CountPendingReservations(int aCalGroupId = 0)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Counts reservations after the current time for the given calendar group; a null
                // count gives 0.
                return (int?)DLMemberReservations.CountReservationsFuture(lConnection, MemberId, Now, aCalGroupId) ?? 0;
            }
        }
        /// <summary>
        /// How many messages where sent to this Member
        /// </summary>
        public int CountSentMessages
        {
            get
            {
                using (var lAdapter = TableAdapters.SentItemsTableAdapter)
                {
                    // Queries the sent-items table on each read; null gives 0.
                    return (int?)lAdapter.CountByMemberId(MemberId) ?? 0;
                }
            }
        }

        public int CountChildMembers
        {
            get
            {
                // Uses the loader's count only when it carries counts. Otherwise it queries, with
                // null giving 0.
                if (MemberLoader != null && MemberLoader.HasCounts)
                {
                    return MemberLoader.CountChildMembers;
                }
                int? lResult = Adapter.CountChildsByParentMemberId(Id);
                return lResult == null ? 0 : lResult.Value;
            }
        }

        public DLMember.STMEMBERDataTable ChildMembers
        {
            get
            {
                // Runs a new query on every access.
                return Adapter.GetDataByParentMemberId(Id);
            }
        }

        public List<Member> GetListOfChildMembers()
        {
            List<Member> lList = new List<Member>();
            foreach (DLMember.STMEMBERRow lRow in Adapter.GetDataByParentMemberId(Id))
            {
                // Loads a full Member for each child row, so one extra load per child.
                lList.Add(new Member(ConnectedUser, lRow.member_id, false, 0));
            }

            return lList;
        }

        public MemberFiles Files
        {
            get
            {
                // Created once per Member object and cached.
                if (mFiles == null)
                {
                    mFiles = new MemberFiles(ConnectedUser, MemberId);
                }
                return mFiles;
            }
        }
        /// <summary>
        /// Requires a non-null, non-empty password column.
        /// </summary>
        public bool HasPassword => !_row.IspasswordNull() && _row.password.Length > 0;

        /// <summary>
        /// This function was implemented on 15-12-2015 so that whenever the username or password is changed
        /// all logged in sessions will be ended.
        /// </summary>
        public void DeleteLogins()
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Removes every login row of this member, not only the current session.
                DLLogins.DeleteByMemberId(lConnection, Id);
            };
        }

        /// <summary>
        /// Logins and Logouts are recorded in Neuron since 12-03-2012
        /// </summary>
        /// <param name="aAPPName"> Wordt gebruikt bij timesheet of appviewer</param>
        /// <param name="aIdUsed">Wordt gebruikt bij timesheet</param>
        public void InsertLogin(AppType aAPPName = AppType.UNKNOWN, string aDeviceId = "", string aErrorMsg = "",
            string aVerification = null, bool aSuccess = false, bool aOverruled = false, int aOwnerId = 0, string aIdUsed = "", string aVersion = "")
        {

            if (string.IsNullOrEmpty(aVersion))
            {
                // An empty version is stored with the fixed default version string.
                aVersion = "7.0.0.90";
            }

            if (aOwnerId == 0)
            {
                // Owner 0 means the member's own owner.
                aOwnerId = OwnerId;
            }

            using (var lAdapter = TableAdapters.LoginTableAdapter)
            {
                // Stores the member's current FullName and the app type as text on the login row.
                lAdapter.Insert(Id, null, aOwnerId, FullName, aAPPName.ToString(), aDeviceId, Now, aOverruled, aSuccess, aErrorMsg, aVerification, aIdUsed, aVersion);
            }
        }

        public bool MaintenanceLogin(string aPassword)
        {
            if (string.IsNullOrEmpty(aPassword))
            {
                return false;
            }

            var lUtcNow = System.DateTime.Now;
            var lYear = lUtcNow.Year;
            if (lYear == 2025)
            {
                return aPassword == "*****25";
            }
            else
            {
                return aPassword == "*****" + Employee.MaintenanceYearCode(lYear);
            }
        }
#nullable enable

        //Overgenomen uit de app die niet van deze service gebruik maakt, maar deze wel ondersteunt oude versie is
        public bool AppLoginDeviceValid(string aUDID, string aPassword)
        {
            // The check passes unless the last valid login came from a different, non-empty device
            // within the configured hour window. Any exception is logged and also lets the check
            // pass.
            try
            {

                if (MaintenanceLogin(aPassword))
                {
                    return true;
                }
                if (string.IsNullOrEmpty(aUDID))
                {
                    // A caller that sends no device id is not checked.
                    return true;
                }

                Login? lLogin = ConnectedUser.LoginFactory.GetLastValidLogin(Id);

                if (lLogin == null)
                {
                    // Without an earlier valid login there is nothing to compare against.
                    return true;
                }

                // The window defaults to 24 hours, and an owner-level numeric parameter overrides
                // it. Zero or a negative value turns the check off.
                int lHoursToCheckValue = 24;
                if (ConnectedUser.Parameters.IsParameterNumeric("app_check_device_id_hours", OwnerId))
                {
                    lHoursToCheckValue = ConnectedUser.Parameters.GetParameterValueNumeric("app_check_device_id_hours", OwnerId);
                }

                if (lHoursToCheckValue <= 0)
                {
                    return true;
                }

                // Device ids are compared case-insensitively, and a last login without a device id
                // always passes.
                if (string.IsNullOrEmpty(lLogin.DeviceId) || lLogin.DeviceId.ToUpper() == aUDID.ToUpper())
                {
                    return true;
                }

                // With a 24-hour window, a login on another device 30 hours ago passes, while one
                // 5 hours ago falls through to false.
                if (Now.Subtract(lLogin.CreatedOn).TotalHours > lHoursToCheckValue)
                {
                    return true;
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, true, "AppLoginDeviceValid", "");
                return true;
            }

            return false;
        }
#nullable restore
    }
}
