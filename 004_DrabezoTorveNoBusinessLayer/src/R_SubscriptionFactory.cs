/*
 * Builds subscription definitions and queries member subscription lines, suspensions and pages of
 * subscriptions for the logged-on user, each call opening its own connection from ConnectedUser.
 * The list queries that take many filters share one flow: BuildMemberSubscriptionsWhere turns the
 * filters into a string of AND clauses and registers any date or amount values as parameters on
 * the same DLMemberPays instance. The caller then appends an ORDER BY and runs the query on that
 * instance. Because the parameters live on the instance, the builder and the Fill call must use
 * the same one. Sort columns for the key query come only from the SortableSubscriptionColumns map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Factory class for <see cref="Subscription"/> objects.
    /// </summary>
	public class SubscriptionFactory : BusinessObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aConnectedUser">Current logged on user</param>
        public SubscriptionFactory(ConnectedUser aConnectedUser) : base()
        {
            // Every method in this class takes its database connection from this user, so it must
            // be set before any query or insert runs.
            ConnectedUser = aConnectedUser;
        }

        /// <summary>Allow only comma-separated numeric id lists into concatenated SQL.</summary>
        private static bool IsSafeIdList(string aValue)
        {
            // Null, empty or whitespace-only input returns false, so callers add no clause for an
            // absent list.
            if (string.IsNullOrWhiteSpace(aValue))
            {
                return false;
            }
            // Each character must be a digit, a comma or a space; "3, 7" passes, while "3;7" or
            // "3-7" fails on its first other character.
            foreach (char lChar in aValue)
            {
                if (!(char.IsDigit(lChar) || lChar == ',' || lChar == ' '))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Map a user-supplied comparison operator to a safe literal.</summary>
        private static string SafeCompareOperator(string aOperator)
        {
            // Null becomes an empty string and surrounding spaces are trimmed, so " >= " maps to
            // ">=" while an empty input falls to the default.
            switch ((aOperator ?? string.Empty).Trim())
            {
                case "=": return "=";
                case "<": return "<";
                case "<=": return "<=";
                case ">": return ">";
                case ">=": return ">=";
                // Both the SQL spelling "<>" and the C-style "!=" produce the same SQL "<>".
                case "<>":
                case "!=": return "<>";
                // Null tells each caller to leave out its comparison clause rather than build one
                // with an unknown operator.
                default: return null;
            }
        }

        /// <summary>
        /// Validate a prospective subscription configuration before it is created or updated.
        /// </summary>
        /// <param name="aQuantity">Quantity value.</param>
        /// <param name="aDurationUnit">Duration unit numeric value.</param>
        /// <param name="aLanguageId">Language identifier.</param>
        /// <returns>Validation result.</returns>
        public ReturnModel ValidateConfiguration(int aQuantity, string aDurationUnit, string aLanguageId = "")
        {
            int lDurationUnitValue;

            // A duration unit that is not an integer string returns a freshly constructed
            // ReturnModel without calling the Subscription validation.
            if (!int.TryParse(aDurationUnit, out lDurationUnitValue))
            {
                return new ReturnModel();
            }

            // The parsed integer is cast straight to TimeTypes.Type, so a number with no matching
            // enum member is passed on unchanged.
            return Subscription.ValidateConfiguration(
                ConnectedUser,
                aQuantity,
                (TimeTypes.Type)lDurationUnitValue,
                aLanguageId);
        }

        /// <summary>
        /// Inserts a new subscription definition through the STSUB table adapter, then reads the
        /// new id back and returns a loaded Subscription whose creation has been logged. Several
        /// insert columns get fixed values here instead of caller input.
        /// </summary>
        public Subscription Add(string description, int quantity, string duration_unit, bool active, Nullable<decimal> cost1, Nullable<bool> pro_rata, Nullable<int> max_visits, int sub_type, Nullable<decimal> vat1, Nullable<int> sub_limited_quantity, string sub_limited_duration_unit, Nullable<int> mandatory_sub_id1, Nullable<int> mandatory_sub_id2, Nullable<int> mandatory_sub_id3, string note, Nullable<int> pay_id, bool open_gate_1, int revenue_id, Nullable<int> pay_period_months, int turncard_type, bool revenue, int suspend_type, int suspend_min, Nullable<int> suspend_max, Nullable<DateTime> fixed_startdate, Nullable<DateTime> fixed_enddate, int checkin_negative_2nd_time, Boolean show_note, Boolean web_visible, int group_id, String web_title, String web_note, Nullable<decimal> aWebCost, Nullable<decimal> aCost2, Nullable<decimal> aVat2, int aProRataMonths, Boolean aIsActiveMember, Nullable<int> aContractQuantity, Nullable<int> aContractDurationType, String aContractHtmlId, Boolean aSingleUse = false, Nullable<int> aMaxActive = null, String aBackground = "", int aTagType = 0, Boolean aEgym = true, Boolean aTechnogym = false, String aInvoiceDescription = "", bool member_suspend = false, int suspend_max_quantity = 0, int suspend_max_limited_quantity = 0, int suspend_max_duration_unit = 0, int suspend_max_days = 0, bool member_stop = false, bool use_company_sepa = false, String egymjsonconfig = "", int webshopSequenceNo = 0, string aCreatedBy = null, Nullable<int> aMinAge = null, Nullable<int> aMaxAge = null)
        {
            // lNW is a two-character flag string: the first character is "1" unless aEgym is
            // false, and the second is "1" only when aTechnogym is true. With the defaults (aEgym
            // true, aTechnogym false) it is "10".
            String lNW = "1";
            if (aEgym == false)
            {
                lNW = "0";
            }
            if (aTechnogym)
            {
                lNW = lNW + "1";
            }
            else
            {
                lNW = lNW + "0";
            }
            // The company SEPA flag is stored as the integer 0 or 1 rather than as a bool.
            int lUseCompanySepaInt = 0;
            if (use_company_sepa)
            {
                lUseCompanySepaInt = 1;
            }
            // The background value is normalized before it reaches the insert, so the stored value
            // is the normalized form, not the raw caller string.
            aBackground = Subscription.NormalizeWebShopBackgroundImage(aBackground);
            // Both the adapter and the connection are disposed when the block ends, including when
            // the insert or the id lookup throws.
            using (STSUBTableAdapter lSTSUBTableAdapter = this.TableAdapters.SubTableAdapter)
            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            {
                // The literal 0, null and false arguments are fixed starting values for a new row.
                // Min and max age are stored as NULL unless they are greater than 0: a null age
                // compares false, so 0, negatives and null all map to NULL.
                lSTSUBTableAdapter.Insert(
                    description,
                    quantity,
                    duration_unit,
                    active,
                    cost1,
                    pro_rata,
                    max_visits,
                    sub_type,
                    vat1,
                    sub_limited_quantity,
                    sub_limited_duration_unit,
                    0,
                    0,
                    0,
                    mandatory_sub_id1,
                    mandatory_sub_id2,
                    mandatory_sub_id3,
                    note,
                    pay_id,
                    open_gate_1,
                    revenue_id,
                    pay_period_months,
                    turncard_type,
                    0,
                    null,
                    revenue,
                    suspend_type,
                    suspend_min,
                    suspend_max,
                    fixed_startdate,
                    fixed_enddate,
                    checkin_negative_2nd_time,
                    show_note,
                    web_visible,
                    group_id,
                    web_title,
                    web_note,
                    null,
                    false,
                    aWebCost,
                    null,
                    aCost2,
                    aVat2,
                    aProRataMonths,
                    aIsActiveMember,
                    aContractQuantity,
                    aContractDurationType,
                    aContractHtmlId,
                    aSingleUse,
                    aMaxActive,
                    aBackground,
                    aTagType,
                    lNW,
                    aInvoiceDescription,
                    member_suspend,
                    suspend_max_quantity,
                    suspend_max_limited_quantity,
                    suspend_max_duration_unit,
                    member_stop,
                    suspend_max_days,
                    lUseCompanySepaInt,
                    egymjsonconfig,
                    webshopSequenceNo,
                    aMinAge > 0 ? aMinAge : (int?)null,
                    aMaxAge > 0 ? aMaxAge : (int?)null);

                // The new id is read on lDBCon, a connection separate from the adapter's insert.
                // Reading .Value throws InvalidOperationException if the lookup returns null.
                int newSubId = DataLayer.DLSubscriptions.SelectLastSubId(lDBCon).Value;
                Subscription lSubscription = new Subscription(ConnectedUser, newSubId);
                // The creation log entry receives aCreatedBy as given, which may be null by
                // default.
                lSubscription.LogCreated(aCreatedBy);
                return lSubscription;
            }
        }

        /// <summary>
        /// Return all member subscriptions.
        /// </summary>
        /// <param name="aMemberId">Member identifier.</param>
        /// <param name="aSubTypId">List of subscription type identifiers.</param>
        /// <param name="aClubId">Club identifier.</param>
        /// <param name="aPayIds">List of payment identifiers.</param>
        /// <param name="aSubIds">List of subscription identifiers.</param>
        /// <param name="aDateFrom">From date.</param>
        /// <param name="aDateTo">To date.</param>
        /// <param name="aDateOperator">Date operator.</param>
        /// <param name="aAmountType">Amount type (remainder, amount, options, pro rata, total).</param>
        /// <param name="aAmount">Amount.</param>
        /// <param name="aAmountCompare">Amount comparison operator.</param>
        /// <param name="aVisits">Visits.</param>
        /// <param name="aVisitsCompare">Visits comparison operator.</param>
        /// <param name="aPaySequence">Pay sequence number.</param>
        /// <param name="aTextFilter">Text filter ('0'/'1'=reference, '2'=remark).</param>
        /// <param name="aRefFilter">Text to filter by.</param>
        /// <param name="aPayPeriodType">Pay period type filter.</param>
        /// <param name="aSubGroups">Subscription groups filter.</param>
        /// <param name="aTypeCreation">Creation date operator.</param>
        /// <param name="lCreationDateFrom">Creation date from.</param>
        /// <param name="lCreationDateTo">Creation date to.</param>
        /// <param name="aEndOperatorType">End date operator type.</param>
        /// <param name="lEndFrom">End date from.</param>
        /// <param name="lEndTo">End date to.</param>
        /// <param name="aProgOperatorType">Progress date operator type.</param>
        /// <param name="lEndProgFrom">Progress date from.</param>
        /// <param name="lEndProgTo">Progress date to.</param>
        /// <param name="aActiveFilter">Active filter.</param>
        /// <param name="aOptionIds">Option identifiers.</param>
        /// <param name="aMandateOperatorType">SEPA mandate operator type.</param>
        /// <param name="aSepaMandateStatus">SEPA mandate statuses.</param>
        /// <param name="aOpenLineOperatorType">Open line operator type.</param>
        /// <param name="aNumOpenLines">Number of open lines.</param>
        /// <param name="aProlongedOnly">Only prolonged subscriptions.</param>
        /// <param name="aUnsignedContractOnly">Only unsigned contract subscriptions.</param>
        /// <returns></returns>
        public DataLayer.DLMember.STMEMBERPAYDataTable GetMemberSubscriptions(int aMemberId, List<int> aSubTypId, int aClubId, List<int> aPayIds, List<int> aSubIds, Nullable<DateTime> aDateFrom, Nullable<DateTime> aDateTo, string aDateOperator, int aAmountType, string aAmount, string aAmountCompare, string aVisits, string aVisitsCompare, int aPaySequence, string aTextFilter, string aRefFilter, string aPayPeriodType, string aSubGroups, string aTypeCreation, Nullable<DateTime> lCreationDateFrom, Nullable<DateTime> lCreationDateTo, string aEndOperatorType, Nullable<DateTime> lEndFrom, Nullable<DateTime> lEndTo, string aProgOperatorType, Nullable<DateTime> lEndProgFrom, Nullable<DateTime> lEndProgTo, string aActiveFilter, List<int> aOptionIds = null, string aMandateOperatorType = null, string aSepaMandateStatus = null, string aOpenLineOperatorType = null, Nullable<int> aNumOpenLines = null, bool aProlongedOnly = false, bool aUnsignedContractOnly = false)
        {
            // The connection and the data-layer object share one using scope. The same lDL both
            // collects the filter parameters and runs the query.
            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            using (DLMemberPays lDL = new DLMemberPays(lDBCon))
            {
                // The builder adds date and amount parameters to lDL as a side effect, so this
                // call must come before lDL.Fill.
                string lSql = BuildMemberSubscriptionsWhere(
                    lDL,
                    aMemberId,
                    aSubTypId,
                    aClubId,
                    aPayIds,
                    aSubIds,
                    aDateFrom,
                    aDateTo,
                    aDateOperator,
                    aAmountType,
                    aAmount,
                    aAmountCompare,
                    aVisits,
                    aVisitsCompare,
                    aPaySequence,
                    aTextFilter,
                    aRefFilter,
                    aPayPeriodType,
                    aSubGroups,
                    aTypeCreation,
                    lCreationDateFrom,
                    lCreationDateTo,
                    aEndOperatorType,
                    lEndFrom,
                    lEndTo,
                    aProgOperatorType,
                    lEndProgFrom,
                    lEndProgTo,
                    aActiveFilter,
                    aOptionIds,
                    aMandateOperatorType,
                    aSepaMandateStatus,
                    aOpenLineOperatorType,
                    aNumOpenLines,
                    aProlongedOnly,
                    aUnsignedContractOnly);

                // Rows are always ordered by member id here; there is no caller-chosen sort in
                // this overload.
                lSql = lSql + " ORDER BY Member.STMEMBERPAY.member_id";
                DataLayer.DLMember.STMEMBERPAYDataTable lDT = new DataLayer.DLMember.STMEMBERPAYDataTable();
                lDL.Fill(lSql, lDT);

                return lDT;
            }
        }

        /// <summary>Returns only lightweight keys (pay_sequence, member_id, total_amount) of the matching subscriptions.
        /// aOrderByColumn: column key of <see cref="SortableSubscriptionColumns"/> (e.g. "sub_begin", "remainder").
        /// aOrderDescending: true=DESC, false=ASC.</summary>
        public List<MemberSubscriptionKey> GetMemberSubscriptionKeys(int aMemberId, List<int> aSubTypId, int aClubId, List<int> aPayIds, List<int> aSubIds, Nullable<DateTime> aDateFrom, Nullable<DateTime> aDateTo, string aDateOperator, int aAmountType, string aAmount, string aAmountCompare, string aVisits, string aVisitsCompare, int aPaySequence, string aTextFilter, string aRefFilter, string aPayPeriodType, string aSubGroups, string aTypeCreation, Nullable<DateTime> lCreationDateFrom, Nullable<DateTime> lCreationDateTo, string aEndOperatorType, Nullable<DateTime> lEndFrom, Nullable<DateTime> lEndTo, string aProgOperatorType, Nullable<DateTime> lEndProgFrom, Nullable<DateTime> lEndProgTo, string aActiveFilter, List<int> aOptionIds = null, string aMandateOperatorType = null, string aSepaMandateStatus = null, string aOpenLineOperatorType = null, Nullable<int> aNumOpenLines = null, string aOrderByColumn = null, bool aOrderDescending = false, bool aProlongedOnly = false, bool aUnsignedContractOnly = false)
        {
            // Runs the same filters as GetMemberSubscriptions but fetches only three key columns,
            // sorted by a caller-chosen column.
            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            using (DLMemberPays lDL = new DLMemberPays(lDBCon))
            {
                string lSql = BuildMemberSubscriptionsWhere(
                    lDL, aMemberId, aSubTypId, aClubId, aPayIds, aSubIds,
                    aDateFrom, aDateTo, aDateOperator, aAmountType, aAmount, aAmountCompare,
                    aVisits, aVisitsCompare, aPaySequence, aTextFilter, aRefFilter,
                    aPayPeriodType, aSubGroups, aTypeCreation, lCreationDateFrom, lCreationDateTo,
                    aEndOperatorType, lEndFrom, lEndTo, aProgOperatorType, lEndProgFrom, lEndProgTo,
                    aActiveFilter, aOptionIds, aMandateOperatorType, aSepaMandateStatus,
                    aOpenLineOperatorType, aNumOpenLines, aProlongedOnly, aUnsignedContractOnly);

                // This member id order is used when no sort key is given or the key is not in the
                // map.
                string lOrderCol = "Member.STMEMBERPAY.member_id";
                string lResolvedCol;
                // Only keys present in SortableSubscriptionColumns can reach the ORDER BY, and the
                // lookup ignores case. An unknown key falls back to member id without an error.
                if (!string.IsNullOrEmpty(aOrderByColumn) && SortableSubscriptionColumns.TryGetValue(aOrderByColumn, out lResolvedCol))
                {
                    lOrderCol = lResolvedCol;
                }
                // For example, aOrderByColumn "Remainder" with aOrderDescending true appends "
                // ORDER BY remainder DESC".
                lSql = lSql + " ORDER BY " + lOrderCol + (aOrderDescending ? " DESC" : " ASC");

                DataTable lDT = new DataTable();
                lDL.FillKeysByParms(lSql, lDT);

                // The list is presized to the row count, since each row yields exactly one key.
                List<MemberSubscriptionKey> lKeys = new List<MemberSubscriptionKey>(lDT.Rows.Count);
                foreach (DataRow lRow in lDT.Rows)
                {
                    // A NULL total_amount becomes 0m. pay_sequence and member_id are converted
                    // directly, so a NULL in either would make Convert.ToInt32 throw.
                    lKeys.Add(new MemberSubscriptionKey
                    {
                        PaySequence = Convert.ToInt32(lRow["pay_sequence"]),
                        MemberId = Convert.ToInt32(lRow["member_id"]),
                        TotalAmount = lRow["total_amount"] == DBNull.Value ? 0m : Convert.ToDecimal(lRow["total_amount"])
                    });
                }
                return lKeys;
            }
        }

        /// <summary>
        /// Return subscriptions for the specified pay sequences.
        /// </summary>
        public DataLayer.DLMember.STMEMBERPAYDataTable GetMemberSubscriptionsBySequences(IEnumerable<int> aPaySequences)
        {
            // The empty table is created first so it can be returned as is when no sequences are
            // given.
            DataLayer.DLMember.STMEMBERPAYDataTable lDT = new DataLayer.DLMember.STMEMBERPAYDataTable();
            // For example, sequences 5, 9 and 12 become "5,9,12". Since the values are ints, the
            // joined string holds only digits, minus signs and commas.
            string lIds = string.Join(",", aPaySequences);
            // An empty sequence returns the empty table without opening a connection.
            if (lIds.Length == 0)
            {
                return lDT;
            }

            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            using (DLMemberPays lDL = new DLMemberPays(lDBCon))
            {
                lDL.FillByPaySequences(lIds, lDT);

                return lDT;
            }
        }

        /// <summary>
        /// Returns only the filter fragment. Every clause begins with AND, so the result is valid
        /// only when appended after an existing condition, and an empty string means no extra
        /// filters.
        /// </summary>
        private string BuildMemberSubscriptionsWhere(
            DLMemberPays lDL,
            int aMemberId,
            List<int> aSubTypId,
            int aClubId,
            List<int> aPayIds,
            List<int> aSubIds,
            Nullable<DateTime> aDateFrom,
            Nullable<DateTime> aDateTo,
            string aDateOperator,
            int aAmountType,
            string aAmount,
            string aAmountCompare,
            string aVisits,
            string aVisitsCompare,
            int aPaySequence,
            string aTextFilter,
            string aRefFilter,
            string aPayPeriodType,
            string aSubGroups,
            string aTypeCreation,
            Nullable<DateTime> lCreationDateFrom,
            Nullable<DateTime> lCreationDateTo,
            string aEndOperatorType,
            Nullable<DateTime> lEndFrom,
            Nullable<DateTime> lEndTo,
            string aProgOperatorType,
            Nullable<DateTime> lEndProgFrom,
            Nullable<DateTime> lEndProgTo,
            string aActiveFilter,
            List<int> aOptionIds,
            string aMandateOperatorType,
            string aSepaMandateStatus,
            string aOpenLineOperatorType,
            Nullable<int> aNumOpenLines,
            bool aProlongedOnly = false,
            bool aUnsignedContractOnly = false)
        {
            string lSql = string.Empty;

            if (aDateFrom != null || aDateTo != null)
            {
                // With both bounds set, the filter is an inclusive range on the date part of
                // sub_begin, and aDateOperator is ignored.
                if (aDateFrom != null && aDateTo != null)
                {
                    lSql = lSql + " AND (convert(date,sub_begin) >= @sub_start) and (convert(date,sub_begin) <= @sub_end)";
                    lDL.AddSubStartDateParameters(aDateFrom.Value.Date);
                    lDL.AddSubEndDateParameters(aDateTo.Value.Date);
                }
                else
                {
                    // With only one bound set, the caller's operator is applied to that single
                    // date; an operator that does not map adds no clause and no parameter.
                    string lDateOperator = SafeCompareOperator(aDateOperator);
                    if (lDateOperator != null)
                    {
                        lSql = lSql + " AND (convert(date,sub_begin) " + lDateOperator + "  @sub_start) ";
                        // Whichever bound is present is bound to @sub_start, so a lone aDateTo is
                        // also compared through @sub_start.
                        lDL.AddSubStartDateParameters((aDateFrom ?? aDateTo).Value.Date);
                    }
                }
            }

            // Zero or negative pay sequences add no filter; a positive one limits the result to
            // that single line.
            if (aPaySequence > 0)
            {
                lSql = lSql + "  And (pay_sequence IN (" + aPaySequence.ToString() + ")) ";
            }

            // Both the filter kind and the text must be non-empty; otherwise no text clause is
            // added.
            if (!string.IsNullOrEmpty(aRefFilter) && !string.IsNullOrEmpty(aTextFilter))
            {
                // Kinds "0" and "1" produce the same pay_ref search; any kind other than "0", "1"
                // or "2" adds nothing.
                if (aTextFilter == "0")
                {
                    // Single quotes are doubled inside the LIKE literal, so "it's" is embedded as
                    // "it''s" and the quote is matched as text.
                    lSql = lSql + " And (pay_ref Like '%" + aRefFilter.Replace("'", "''") + "%') ";
                }
                else if (aTextFilter == "1")
                {
                    lSql = lSql + " And (pay_ref Like '%" + aRefFilter.Replace("'", "''") + "%') ";
                }
                else if (aTextFilter == "2")
                {
                    // Kind "2" matches lines whose pay_sequence appears as sub_pay_sequence on a
                    // member.stmemberpos row with a matching note.
                    lSql = lSql + "AND pay_sequence in (select sub_pay_sequence from member.stmemberpos where note LIKE '%" + aRefFilter.Replace("'", "''") + "%') ";
                }
            }

            // "1" and "2" filter on auto_extend being on or off, "3" and "4" filter on the
            // subscription's pay_period_months being 1 or -4, and any other value adds nothing.
            if (!string.IsNullOrEmpty(aPayPeriodType))
            {
                if (aPayPeriodType == "1")
                {
                    lSql = lSql + " And auto_extend = 1  ";
                }
                else if (aPayPeriodType == "2")
                {
                    lSql = lSql + " And auto_extend = 0  ";
                }
                else if (aPayPeriodType == "3")
                {
                    lSql = lSql + " And sub_id in (select sub_id from member.stsub where pay_period_months = 1) ";
                }
                else if (aPayPeriodType == "4")
                {
                    lSql = lSql + " And sub_id in (select sub_id from member.stsub where pay_period_months = -4) ";
                }
            }

            // The group value is appended only when it consists solely of digits, commas and
            // spaces, and it is compared to group_id with "=".
            if (IsSafeIdList(aSubGroups))
            {
                lSql = lSql + " AND sub_id in (select sub_id from member.stsub where group_id = " + aSubGroups + ")";
            }

            // A non-empty creation operator always registers both creation-date parameters, even
            // for operators that add no clause.
            if (!string.IsNullOrEmpty(aTypeCreation))
            {
                // "BETWEEN" is inclusive on the date part of created_on, using @created_on1 as the
                // lower bound and @created_on2 as the upper.
                if (aTypeCreation == "BETWEEN")
                {
                    lSql = lSql + " And convert(Date, Member.STMEMBERPAY.created_on) >= @created_on1 And convert(date,Member.STMEMBERPAY.created_on) <= @created_on2 ";
                }
                else if (aTypeCreation == "<" || aTypeCreation == ">=" || aTypeCreation == "=")
                {
                    lSql = lSql + " And convert(Date, Member.STMEMBERPAY.created_on)  " + aTypeCreation + " @created_on1";
                }

                // Both creation dates are read through .Value, so they must both be non-null
                // whenever aTypeCreation is non-empty, or InvalidOperationException is thrown.
                lDL.AddCreatedOnParameters(lCreationDateFrom.Value.Date, lCreationDateTo.Value.Date);
            }

            // Follows the same pattern as the creation filter, applied to sub_end with @sub_end1
            // and @sub_end2.
            if (!string.IsNullOrEmpty(aEndOperatorType))
            {
                if (aEndOperatorType == "BETWEEN")
                {
                    lSql = lSql + "  And convert(date,Member.STMEMBERPAY.sub_end) >= @sub_end1 And convert(date,Member.STMEMBERPAY.sub_end) <= @sub_end2 ";
                }
                else if (aEndOperatorType == "<" || aEndOperatorType == ">=" || aEndOperatorType == "=")
                {
                    lSql = lSql + "  And convert(date,Member.STMEMBERPAY.sub_end)  " + aEndOperatorType + " @sub_end1";
                }

                // Both end dates must be non-null whenever aEndOperatorType is non-empty, because
                // .Value is read on each.
                lDL.AddSubEndDateParameters(lEndFrom.Value.Date, lEndTo.Value.Date);
            }

            // Follows the same pattern again, on auto_end, with @end_prog1 and @end_prog2.
            if (!string.IsNullOrEmpty(aProgOperatorType))
            {
                if (aProgOperatorType == "BETWEEN")
                {
                    lSql = lSql + "  And convert(date,Member.STMEMBERPAY.auto_end) >= @end_prog1 And convert(date,Member.STMEMBERPAY.auto_end) <= @end_prog2 ";
                }
                else if (aProgOperatorType == "<" || aProgOperatorType == ">=" || aProgOperatorType == "=")
                {
                    lSql = lSql + "  And convert(date,Member.STMEMBERPAY.auto_end)  " + aProgOperatorType + " @end_prog1";
                }

                // Both progress dates must be non-null whenever aProgOperatorType is non-empty.
                lDL.AddEndProgDateParameters(lEndProgFrom.Value.Date, lEndProgTo.Value.Date);
            }

            // A negative member id means all members; 0 is a real filter that limits the result to
            // member 0.
            if (aMemberId >= 0)
            {
                lSql = lSql + " AND Member.STMEMBERPAY.member_id = " + aMemberId.ToString() + " ";
            }

            // "1" keeps lines that run today: today falls between the begin and end dates, or the
            // line has no end and has already begun. "2" keeps all other lines, and any other
            // value adds no filter.
            if (aActiveFilter == "1")
            {
                lSql = lSql + " AND Member.STMEMBERPAY.pay_sequence in (SELECT pay_sequence FROM Member.STMEMBERPAY WHERE Member.STMEMBER.member_id = Member.STMEMBERPAY.member_id AND ((convert(date,GETDATE()) BETWEEN convert(date, sub_begin) AND convert(date, sub_end)) OR (sub_end IS NULL and convert(date, sub_begin) <= convert(date, GETDATE())))) ";
            }
            else if (aActiveFilter == "2")
            {
                lSql = lSql + " AND Member.STMEMBERPAY.pay_sequence not in (SELECT pay_sequence FROM Member.STMEMBERPAY WHERE Member.STMEMBER.member_id = Member.STMEMBERPAY.member_id AND ((convert(date,GETDATE()) BETWEEN convert(date, sub_begin) AND convert(date, sub_end)) OR (sub_end IS NULL and convert(date, sub_begin) <= convert(date, GETDATE())))) ";
            }

            // aSubTypId, aPayIds and aSubIds are read without a null check, so they must be
            // non-null, possibly empty lists. For example, sub types 2 and 5 produce " AND
            // sub_type in (2,5) ".
            if (aSubTypId.Count > 0)
            {
                lSql = lSql + " AND sub_type in (";
                foreach (int lSubTypeId in aSubTypId)
                {
                    lSql = lSql + lSubTypeId.ToString() + ",";
                }

                // Removes the trailing comma left by the loop before the closing parenthesis is
                // added.
                lSql = lSql.Substring(0, lSql.Length - 1);
                lSql = lSql + ") ";
            }

            if (aPayIds.Count > 0)
            {
                lSql = lSql + " AND pay_id in (";
                foreach (int lPayId in aPayIds)
                {
                    lSql = lSql + lPayId.ToString() + ",";
                }

                lSql = lSql.Substring(0, lSql.Length - 1);
                lSql = lSql + ") ";
            }

            // Unlike the other id lists, a null option list is allowed and means no option filter.
            if (aOptionIds != null && aOptionIds.Count > 0)
            {
                // Keeps lines that have at least one member.stmemberpayoption row with one of the
                // given option ids.
                lSql = lSql + " And pay_sequence in (select pay_sequence_no from member.stmemberpayoption where option_id IN (";
                foreach (int lOpId in aOptionIds)
                {
                    lSql = lSql + lOpId.ToString() + ",";
                }

                lSql = lSql.Substring(0, lSql.Length - 1);
                lSql = lSql + ")) ";
            }

            // Only a positive club id filters on owner_id.
            if (aClubId > 0)
            {
                lSql = lSql + " and owner_id = " + aClubId.ToString();
            }

            // Mandate statuses are appended only when the string consists solely of digits, commas
            // and spaces.
            if (IsSafeIdList(aSepaMandateStatus))
            {
                // Only "<>" selects the exclusion form, which also keeps members whose status is
                // NULL. Any other operator, including null, selects the IN form.
                if (aMandateOperatorType == "<>")
                {
                    lSql = lSql + " AND (member.stmember.sepa_mandate_status NOT IN (" + aSepaMandateStatus + ") or member.stmember.sepa_mandate_status is null)";
                }
                else
                {
                    lSql = lSql + " AND (member.stmember.sepa_mandate_status IN (" + aSepaMandateStatus + "))";
                }
            }


            // Both the amount text and the comparison must be non-empty. The single & evaluates
            // both tests, which gives the same result as && here.
            if (!string.IsNullOrEmpty(aAmount) & !string.IsNullOrEmpty(aAmountCompare))
            {
                string lAmountField = string.Empty;
                // Types 0 to 3 select one amount column each; type 4 compares the total of amount,
                // pro rata and options amount.
                if (aAmountType == 0)
                {
                    lAmountField = "remainder";
                }
                else if (aAmountType == 1)
                {
                    lAmountField = "amount";
                }
                else if (aAmountType == 2)
                {
                    lAmountField = "options_amount";
                }
                else if (aAmountType == 3)
                {
                    lAmountField = "pro_rata";
                }
                else if (aAmountType == 4)
                {
                    // In the total, a NULL pro rata or options amount counts as 0, while a NULL
                    // amount still makes the sum NULL.
                    lAmountField = "(amount + IsNULL(pro_rata, 0) + IsNULL(options_amount, 0)) ";
                }

                string lSafeCompareOp = SafeCompareOperator(aAmountCompare);
                decimal lAmountValue;
                // The clause is added only when the operator maps and the text parses as a
                // decimal. Whatever amount field was chosen, the value is bound as @remainder.
                if (lSafeCompareOp != null && ClubUtilities.TryParseUserDecimal(aAmount, out lAmountValue))
                {
                    lSql = lSql + " And " + lAmountField + " " + lSafeCompareOp + " @remainder ";
                    lDL.AddRemainderParameter(lAmountValue);
                }
            }

            // The visits text is appended as a literal only when it passes IsNum and its operator
            // maps; for example "5" with ">=" gives " And max_visits_left >= 5 ".
            if (IsNum(aVisits) && SafeCompareOperator(aVisitsCompare) != null)
            {
                lSql = lSql + " And max_visits_left " + SafeCompareOperator(aVisitsCompare) + " " + aVisits + " ";
            }

            if (aSubIds.Count > 0)
            {
                lSql = lSql + " AND sub_id in (";
                foreach (int lSubscriptionId in aSubIds)
                {
                    // Ids of zero or below are skipped rather than written into the list.
                    if (lSubscriptionId > 0)
                    {
                        lSql = lSql + lSubscriptionId.ToString() + ",";
                    }
                }

                lSql = lSql.Substring(0, lSql.Length - 1);
                lSql = lSql + ") ";
            }

			if (aProlongedOnly)
			{
                // Pay type 3 = prolongation line.
                lSql = lSql + " AND Member.STMEMBERPAY.pay_type = " + 3.ToString() + " ";
			}

            // Unsigned contract: a STSUB.contract_html text exists but no signed
            // contract (STMEMBERCONTRACT) is linked.
            if (aUnsignedContractOnly)
            {
                // Besides requiring contract text with no linked signed contract, this excludes
                // lines whose pay_type is 3 or 10 (a NULL pay_type counts as 0) when the same
                // member has another non-deleted line for the same subscription that is linked to
                // a signed contract.
                lSql = lSql + " AND EXISTS (SELECT 1 FROM Member.STSUB lContractSub WHERE lContractSub.sub_id = Member.STMEMBERPAY.sub_id AND ISNULL(lContractSub.contract_html, '') <> '') AND (Member.STMEMBERPAY.contract_id IS NULL OR NOT EXISTS (SELECT 1 FROM Member.STMEMBERCONTRACT lContract WHERE lContract.contract_id = Member.STMEMBERPAY.contract_id)) " +
                          " AND NOT (ISNULL(Member.STMEMBERPAY.pay_type, 0) IN (" + 3.ToString() + ", " + 10.ToString() + ") AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY lSignedLine JOIN Member.STMEMBERCONTRACT lSignedContract ON lSignedContract.contract_id = lSignedLine.contract_id WHERE lSignedLine.member_id = Member.STMEMBERPAY.member_id AND lSignedLine.sub_id = Member.STMEMBERPAY.sub_id AND lSignedLine.deleted IS NULL)) ";
            }

            // The count filter runs only when the operator maps and a count is given.
            string lOpenLineOperator = SafeCompareOperator(aOpenLineOperatorType);
            // The subquery repeats every clause built so far, so members are counted over lines
            // that match the same filters. This block must stay last to include all of them. For
            // example, ">=" with 2 keeps members with at least two matching lines.
            if (lOpenLineOperator != null && aNumOpenLines != null)
            {
                // Count subscription rows per member_id and filter by the operator value.
                lSql = lSql + " AND Member.STMEMBERPAY.member_id IN (" +
                    "  SELECT member_id FROM member.STMEMBERPAY WHERE 1=1 " + lSql + " GROUP BY member_id HAVING COUNT(*) " + lOpenLineOperator + " " + aNumOpenLines.ToString() +
                    ")";
            }

            // Returns an empty string when no filter applies.
            return lSql;
        }

        /// <summary>
        /// Returns the subscription lines of several members whose sub_begin date falls inclusively
        /// between the two dates, ordered by member id.
        /// </summary>
        public DataLayer.DLMember.STMEMBERPAYDataTable GetMemberSubscriptions(string aMemberIds, DateTime aDateFrom, DateTime aDateTo)
        {
            // A member id string with any character other than a digit, comma or space returns an
            // empty table without opening a connection.
            if (!IsSafeIdList(aMemberIds))
            {
                return new DataLayer.DLMember.STMEMBERPAYDataTable();
            }

            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            {
                DLMemberPays lDL = new DLMemberPays(lDBCon);
                string lSql = " AND (convert(date,sub_begin) >= @sub_start) and (convert(date,sub_begin) <= @sub_end)";

                lDL.AddSubStartDateParameters(aDateFrom.Date);
                lDL.AddSubEndDateParameters(aDateTo.Date);

                // The checked id string is inserted as written, so "3, 7" becomes "in (3, 7)".
                lSql = lSql + " AND Member.STMEMBERPAY.member_id in (" + aMemberIds + ") ";
                lSql = lSql + " ORDER BY Member.STMEMBERPAY.member_id";

                DataLayer.DLMember.STMEMBERPAYDataTable lDT = new DataLayer.DLMember.STMEMBERPAYDataTable();
                lDL.Fill(lSql, lDT);

                return lDT;
            }
        }

        /// <summary>
        /// Fetches one page of subscriptions, ordered by pay sequence, optionally filtered
        /// by members, subscription, owner and last modification date.
        /// </summary>
        public List<MemberSubscription> GetMemberSubscriptionsPage(IReadOnlyCollection<int> aMemberIds, int aSubscriptionId, DateTime? aModifiedSince, int aOwnerId, int aPageSize, int aPageNumber)
        {
            // Fetches one page of subscription lines ordered by pay sequence, wraps each row in a
            // MemberSubscription, then preloads options for the whole page.
            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            using (DLMemberPays lDL = new DLMemberPays(lDBCon))
            {
                string lSql = string.Empty;
                // A null or empty member collection means no member filter; the ids are ints, so
                // the joined list holds only numbers and commas.
                if (aMemberIds != null && aMemberIds.Count > 0)
                {
                    lSql = lSql + " AND Member.STMEMBERPAY.member_id IN (" + string.Join(",", aMemberIds) + ") ";
                }
                if (aSubscriptionId > 0)
                {
                    lSql = lSql + " AND Member.STMEMBERPAY.sub_id = " + aSubscriptionId.ToString() + " ";
                }
                if (aOwnerId > 0)
                {
                    // Lines with owner_id 0 are kept along with the given owner's lines.
                    lSql = lSql + " AND Member.STMEMBERPAY.owner_id IN (0, " + aOwnerId.ToString() + ") ";
                }
                if (aModifiedSince.HasValue)
                {
                    // The parameter is registered before the query runs, on the same lDL that
                    // fills the table.
                    lDL.AddLastModifiedOnDateParameters(aModifiedSince.Value);
                    lSql = lSql + " AND Member.STMEMBERPAY.last_modified_on >= @last_modified_on ";
                }
                // Pages are 1-based, and the offset is computed in long so a large page number
                // times the page size does not overflow int. For example, page 3 with size 50
                // skips 100 rows and fetches 50.
                lSql = lSql + " ORDER BY Member.STMEMBERPAY.pay_sequence OFFSET " + (((long)(aPageNumber - 1)) * aPageSize).ToString() + " ROWS FETCH NEXT " + aPageSize.ToString() + " ROWS ONLY";

                DataLayer.DLMember.STMEMBERPAYDataTable lDT = new DataLayer.DLMember.STMEMBERPAYDataTable();
                lDL.Fill(lSql, lDT);

                List<MemberSubscription> lSubs = new List<MemberSubscription>(lDT.Rows.Count);
                // Builds one MemberSubscription per row, in the order set by the ORDER BY.
                foreach (DataLayer.DLMember.STMEMBERPAYRow lRow in lDT)
                {
                    lSubs.Add(new MemberSubscription(ConnectedUser, lRow, null));
                }
                // Load the options of all subscriptions of the page at once.
                MemberSubscription.PreloadOptions(ConnectedUser, lSubs);
                return lSubs;
            }
        }


        /// <summary>
        /// Return all suspensions.
        /// </summary> 
        public DataLayer.DLMember.STMEMBERSUSPENDDataTable GetMemberSuspensions(System.DateTime aDateFrom, System.DateTime aDateTo)
        {
            using (STMEMBERSUSPENDTableAdapter lDA = this.TableAdapters.MemberSuspendTableAdapter)
            {
                // Only the date parts of both bounds are passed to the adapter, and the adapter is
                // disposed after the call returns.
                return lDA.GetDataByList(aDateFrom.Date, aDateTo.Date);
            }
        }

        /// <summary>
        /// Return suspensions of members (DataLayer)
        /// </summary>
        /// <param name="aDateFrom"></param>
        /// <param name="aDateTo"></param>
        /// <returns></returns>
        public List<DataLayer.MemberSuspensionListRow> GetMemberSuspensions(System.DateTime aDateFrom, System.DateTime aDateTo, int aMemberId, int aOwnerId)
        {
            using (SqlConnection lDBCon = ConnectedUser.GetConnection())
            {
                // Filtering by member and owner is handled in DLMemberSuspensionList.GetRows; this
                // overload only supplies the connection, which is disposed after the rows are
                // returned.
                return Drabezo.TorveNo.DataLayer.DLMemberSuspensionList.GetRows(lDBCon, aDateFrom, aDateTo, aMemberId, aOwnerId);
            }
        }

        /// <summary>Sortable columns by key, mapped to their SQL expression.</summary>
        private static readonly Dictionary<string, string> SortableSubscriptionColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["pay_sequence"] = "pay_sequence",
            ["member_id"] = "Member.STMEMBERPAY.member_id",
            ["amount"] = "amount",
            ["pro_rata"] = "pro_rata",
            ["options_amount"] = "options_amount",
            ["action_discount"] = "action_discount",
            ["remainder"] = "remainder",
            ["sub_begin"] = "sub_begin",
            ["sub_end"] = "sub_end",
            ["created_on"] = "Member.STMEMBERPAY.created_on",
            ["last_modified_on"] = "last_modified_on",
            ["pay_ref"] = "pay_ref",
            ["auto_extend"] = "Member.STMEMBERPAY.auto_extend",
            ["auto_end"] = "Member.STMEMBERPAY.auto_end",
            ["max_visits_left"] = "max_visits_left",
            ["owner_id"] = "Member.STMEMBERPAY.owner_id",
            ["contract_id"] = "Member.STMEMBERPAY.contract_id",
            ["sub_id"] = "sub_id",
            ["pay_id"] = "pay_id",
            ["pay_note"] = "pay_note",
            ["fin_dom_nbr"] = "Member.STMEMBER.sepa_mandate_id",
            ["fin_account_nbr"] = "Member.STMEMBER.fin_account_nbr",
            ["fin_company"] = "Member.STMEMBER.fin_company",
            ["fin_vat_nbr"] = "Member.STMEMBER.fin_vat_nbr",
            ["created_by"] = "Member.STMEMBERPAY.created_by",
            ["full_name"] = "RTRIM(LTRIM(Member.STMEMBER.surname + ' ' + Member.STMEMBER.name))",
            ["telephone_nbr"] = "Member.STMEMBER.telephone_nbr",
            ["mobile_nbr"] = "Member.STMEMBER.mobile_nbr"
        };
    }
}
