/*
 * Gathers the signals that call for a staff member's attention on one member, drops the ones that
 * staff member has put aside, and sorts the rest. The same class also reports the member's next
 * bank charge, outstanding amounts and check-in flags for a member list. GetItems runs each
 * private signal source through Collect, then checks each item's Key and Fingerprint against the
 * rows Dismiss writes, so a changed item shows up again. Payment-related queries look at PayerId
 * rather than the member itself. Most queries go through Read, and several are wrapped in
 * COL_LENGTH or OBJECT_ID checks, so an absent table or column yields no rows.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Needs-attention engine for one member: open tasks, failed direct debits, expiring
    /// memberships, unsigned contracts, expiring documents, low NPS answers, unanswered forms,
    /// blocked badges and health signals. Also the next bank charge, the outstanding amounts
    /// and the check-in flags of a member list.
    /// </summary>
    public class MemberAttention : BusinessObject
    {

        /// <summary>
        /// How long a dismissal under the staff member's own id stays in force, checked in
        /// Dismissals against Now; rows under emp 0 ignore it.
        /// </summary>
        private const int DismissDays = 7;
        /// <summary>
        /// Look-ahead window in days for ExpiringMemberships: a membership whose end falls from
        /// today up to today plus this many days is reported.
        /// </summary>
        private const int ExpiringDays = 30;
        /// <summary>
        /// An invitation counts as unanswered only once it was sent more than this many days before
        /// Now.
        /// </summary>
        private const int FormReminderDays = 7;
        /// <summary>
        /// Look-back window in days for low NPS answers, counted back from today.
        /// </summary>
        private const int NpsDays = 90;
        /// <summary>
        /// Inclusive ceiling: the query uses &lt;=, so a score of 6 counts as low and a score of 7
        /// does not.
        /// </summary>
        private const int LowNpsScore = 6;

        // document types whose expiry blocks check-in, as a comma-separated owner parameter
        public const string AccessDocTypesParameter = "member_doc_access_types";

        /// <summary>
        /// Every query in this class opens its connection through the stored user; ExecuteReader is
        /// called without an Open, so GetConnection is relied on to hand back an open connection.
        /// </summary>
        public MemberAttention(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Everything worth a human glance about one member, minus what a staff member already
        /// put aside. Ordered by date, open tasks first.
        /// `aHealth` adds the health signals.
        /// </summary>
        public List<MemberAttentionItem> GetItems(Member aMember, int aEmployeeId, bool aHealth = false)
        {
            // The payer and today's date are computed once, so all sources judge against the same
            // account and the same day.
            var lItems = new List<MemberAttentionItem>();
            int lPayer = PayerId(aMember);
            DateTime lToday = Now.Date;

            // The call order does not shape the result, because the items are sorted at the end;
            // each source is isolated by Collect.
            Collect(lItems, () => OpenTasks(aMember.MemberId));
            Collect(lItems, () => FailedDirectDebits(lPayer));
            // The member's own memberships get an empty detail; child memberships reuse the same
            // query with the child's name as detail.
            Collect(lItems, () => ExpiringMemberships(lPayer, lToday, MemberAttentionKind.MembershipExpiring, ""));
            // Contracts are skipped only when the parameter is exactly "0"; any other value,
            // including an unset one, keeps the check on.
            if (GetParameterValue("enable_member_contract", aMember.OwnerId) != "0")
            {
                Collect(lItems, () => UnsignedContracts(lPayer, lToday));
            }
            Collect(lItems, () => ExpiredDocuments(aMember.MemberId, lToday));
            Collect(lItems, () => LowNpsAnswers(aMember.MemberId, lToday));
            Collect(lItems, () => FormsNotFilledIn(aMember.MemberId));
            Collect(lItems, () => ExpiringChildMemberships(aMember.MemberId, lToday));
            Collect(lItems, () => NoActiveBadge(aMember));
            if (aHealth)
            {
                Collect(lItems, () => HealthItems(aMember, lToday));
            }

            // The lookup maps item key to the fingerprint stored at dismissal time; it is empty
            // when the dismissals cannot be read.
            var lDismissed = Dismissals(aMember.MemberId, aEmployeeId);
            // An item survives when no dismissal exists for its key or its fingerprint has
            // changed. For example, a failed debit dismissed at "25.00" returns once a part
            // payment leaves "10.00". Open tasks sort before everything else, then by date
            // ascending, with undated items last through DateTime.MaxValue.
            return lItems
                .Where(i => !lDismissed.TryGetValue(i.Key, out string lPrint) || lPrint != i.Fingerprint)
                .OrderBy(i => i.Kind == MemberAttentionKind.OpenTask ? 0 : 1)
                .ThenBy(i => i.Date ?? DateTime.MaxValue)
                .ToList();
        }

        /// <summary>
        /// Put an item aside for a while; changed and it pops back up (reconciliation).
        /// </summary>
        public void Dismiss(int aMemberId, int aEmployeeId, MemberAttentionItem aItem)
        {
            // Upsert of a single row per member, employee and key: dismissing again overwrites the
            // fingerprint and resets dismissed_on, which restarts the DismissDays window.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (SqlCommand lCommand = new SqlCommand(@"
IF EXISTS (SELECT 1 FROM Member.STMEMBERATTENTIONDISMISS WHERE member_id = @member_id AND emp_id = @emp_id AND item_key = @key)
    UPDATE Member.STMEMBERATTENTIONDISMISS SET fingerprint = @print, dismissed_on = @now
    WHERE member_id = @member_id AND emp_id = @emp_id AND item_key = @key;
ELSE
    INSERT INTO Member.STMEMBERATTENTIONDISMISS (member_id, emp_id, item_key, fingerprint, dismissed_on)
    VALUES (@member_id, @emp_id, @key, @print, @now);", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
                    // The key and fingerprint are stored through Truncate with limits of 60 and
                    // 100; GetItems later compares them against the item's own values.
                    lCommand.Parameters.AddWithValue("@key", Truncate(aItem.Key, 60));
                    lCommand.Parameters.AddWithValue("@print", Truncate(aItem.Fingerprint, 100));
                    // dismissed_on takes the full timestamp, which Dismissals compares against Now
                    // minus DismissDays.
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Only what GetItems currently shows is dismissed: health items are excluded because
        /// aHealth defaults to false. Items already dismissed are filtered out, so their
        /// dismissed_on is not refreshed.
        /// </summary>
        public void DismissAll(Member aMember, int aEmployeeId)
        {
            foreach (MemberAttentionItem lItem in GetItems(aMember, aEmployeeId))
            {
                Dismiss(aMember.MemberId, aEmployeeId, lItem);
            }
        }

        /// <summary>
        /// Next bank charge for the member portal. A scheduled, unpaid batch wins;
        /// otherwise the outstanding auto-extend amounts of the first open month, charged no
        /// earlier than the next default collection date. Null when nothing announces itself:
        /// no usable mandate, no auto-extend payment method, or nothing outstanding.
        /// </summary>
        public MemberNextCharge GetNextCharge(Member aMember)
        {
            // Any failure is logged and reported as no announced charge.
            try
            {
                // No charge is announced without an IBAN, a mandate id and a signature date, or
                // with a mandate status of Invalid.
                if (string.IsNullOrWhiteSpace(aMember.IBAN) || string.IsNullOrWhiteSpace(aMember.SepaMandateId) || !aMember.HasSepaSignatureDate ||
                    aMember.SepaMandateStatus == SepaStatusType.Invalid)
                {
                    return null;
                }

                int lPayer = PayerId(aMember);
                DateTime lToday = Now.Date;
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    // The first step looks at scheduled charges: it takes the earliest day, from
                    // today on, of a batch of type 0 that is not marked PAID, and sums the payer's
                    // line_type 4 lines of that day.
                    using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 CONVERT(date, b.executed_on), SUM(l.line_total)
FROM Member.STBANKBATCHLINE l JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id
WHERE l.member_id = @payer AND l.line_type = 4 AND b.batch_type = 0 AND ISNULL(b.status, '') <> 'PAID'
  AND b.executed_on >= @today
GROUP BY CONVERT(date, b.executed_on)
ORDER BY CONVERT(date, b.executed_on)", lConnection))
                    {
                        lCommand.Parameters.AddWithValue("@payer", lPayer);
                        lCommand.Parameters.AddWithValue("@today", lToday);
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            // SUM is null when nothing matched, so the null check decides whether
                            // a scheduled charge exists before falling back to the estimate.
                            if (lReader.Read() && !lReader.IsDBNull(1))
                            {
                                return new MemberNextCharge
                                {
                                    Date = lReader.GetDateTime(0),
                                    Amount = ConnectedUser.RoundMoneyNoRule(lReader.GetDecimal(1)),
                                    Scheduled = true
                                };
                            }
                        }
                    }

                    // only lines billed through the auto-extend payment methods are collected
                    // by the bank on their own
                    int lExtendPayId = GetParameterValueNumeric("auto_extend_pay_id", aMember.OwnerId);
                    int lExtendPayIdWeek = GetParameterValueNumeric("auto_extend_pay_id_week", aMember.OwnerId);
                    // Without at least one positive auto-extend payment method id, no unscheduled
                    // charge can be estimated.
                    if (lExtendPayId <= 0 && lExtendPayIdWeek <= 0)
                    {
                        return null;
                    }

                    // Holds open auto-extend lines that are not already on an unpaid batch, in
                    // order of begin date.
                    var lLines = new List<(DateTime Date, decimal Remainder)>();
                    using (SqlCommand lCommand = new SqlCommand(@"
SELECT CONVERT(date, mp.sub_begin), mp.remainder
FROM Member.STMEMBERPAY mp
WHERE mp.member_id = @payer AND mp.deleted IS NULL AND mp.remainder >= 0.01
  AND mp.pay_id IN (@pay_id, @pay_id_week)
  AND NOT EXISTS (SELECT 1 FROM Member.STBANKBATCHLINE l JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id
                  WHERE l.pay_sequence_no = mp.pay_sequence AND l.line_type = 4 AND ISNULL(b.status, '') <> 'PAID')
ORDER BY mp.sub_begin", lConnection))
                    {
                        // The NOT EXISTS clause keeps lines already sitting in an unpaid debit
                        // batch out of the estimate, so they are not counted twice with the
                        // scheduled branch.
                        lCommand.Parameters.AddWithValue("@payer", lPayer);
                        // sentinel -1 never matches a pay_id; 0 would also sweep in
                        // lines billed no particular way
                        lCommand.Parameters.AddWithValue("@pay_id", lExtendPayId > 0 ? lExtendPayId : -1);
                        lCommand.Parameters.AddWithValue("@pay_id_week", lExtendPayIdWeek > 0 ? lExtendPayIdWeek : -1);
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                lLines.Add((lReader.GetDateTime(0), lReader.GetDecimal(1)));
                            }
                        }
                    }

                    // Nothing outstanding on those methods means nothing to announce.
                    if (lLines.Count == 0)
                    {
                        return null;
                    }

                    // The earliest line fixes the month, and all lines beginning by that month's
                    // last day are summed. Example: lines beginning on the 12th (30.00) and the
                    // 20th (15.00) of one month, plus one in the next month, give 45.00.
                    DateTime lMonth = lLines[0].Date;
                    DateTime lMonthEnd = new DateTime(lMonth.Year, lMonth.Month, 1).AddMonths(1).AddDays(-1);
                    decimal lAmount = lLines.Where(l => l.Date <= lMonthEnd).Sum(l => l.Remainder);
                    // The charge date is the later of the earliest line's begin date and the
                    // default collection date, never earlier than that collection date.
                    DateTime lCollection = BankBatch.GetDefaultCollectionDate(ConnectedUser);
                    return new MemberNextCharge
                    {
                        Date = lMonth > lCollection ? lMonth : lCollection,
                        Amount = ConnectedUser.RoundMoneyNoRule(lAmount),
                        Scheduled = false
                    };
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetNextCharge");
                return null;
            }
        }

        /// <summary>
        /// The payer's outstanding amount up to today.
        /// </summary>
        public decimal GetOutstandingAmount(Member aMember)
        {
            // Drops the line count from GetOutstanding.
            return GetOutstanding(aMember).Amount;
        }

        /// <summary>
        /// The payer's outstanding amount up to today AND how many lines it adds up.
        /// </summary>
        public (decimal Amount, int Lines) GetOutstanding(Member aMember)
        {
            // On any failure the method logs the error and returns zero with zero lines.
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
SELECT ISNULL(SUM(remainder), 0), COUNT(*) FROM Member.STMEMBERPAY
WHERE member_id = @payer AND deleted IS NULL AND remainder >= 0.01 AND CONVERT(date, sub_begin) <= @today", lConnection))
                {
                    lCommand.CommandTimeout = ExpiringDays;
                    lCommand.Parameters.AddWithValue("@payer", PayerId(aMember));
                    lCommand.Parameters.AddWithValue("@today", Now.Date);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        if (!lReader.Read())
                        {
                            return (0m, 0);
                        }
                        // ISNULL makes an empty match yield 0 with a count of 0, and
                        // Convert.ToDecimal reads the SUM whatever numeric type the server
                        // returns.
                        return (ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(lReader.GetValue(0))), lReader.GetInt32(1));
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetOutstanding");
                return (0m, 0);
            }
        }

        /// <summary>
        /// Every unsettled membership line behind the amount above.
        /// </summary>
        public List<MemberOutstandingLine> GetOutstandingLines(Member aMember)
        {
            // Uses the same WHERE clause as GetOutstanding, so these are the lines that amount
            // sums; each line's money fields are rounded on their own.
            var lResult = new List<MemberOutstandingLine>();
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
SELECT pay_sequence, member_id, ISNULL(sub_id, 0), sub_begin, sub_end, ISNULL(amount, 0), remainder, invoice_id, ISNULL(pay_note, '')
FROM Member.STMEMBERPAY
WHERE member_id = @payer AND deleted IS NULL AND remainder >= 0.01 AND CONVERT(date, sub_begin) <= @today
ORDER BY sub_begin, pay_sequence", lConnection))
                {
                    lCommand.CommandTimeout = ExpiringDays;
                    lCommand.Parameters.AddWithValue("@payer", PayerId(aMember));
                    lCommand.Parameters.AddWithValue("@today", Now.Date);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // A null sub_id becomes 0, while a null sub_end and a null invoice_id
                            // stay null in End and InvoiceId.
                            lResult.Add(new MemberOutstandingLine
                            {
                                PaySequence = lReader.GetInt32(0),
                                MemberId = lReader.GetInt32(1),
                                SubscriptionId = Convert.ToInt32(lReader.GetValue(2)),
                                Begin = lReader.GetDateTime(3),
                                End = lReader.IsDBNull(4) ? (DateTime?)null : lReader.GetDateTime(4),
                                Amount = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(lReader.GetValue(5))),
                                Remainder = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(lReader.GetValue(6))),
                                InvoiceId = lReader.IsDBNull(7) ? (int?)null : Convert.ToInt32(lReader.GetValue(7)),
                                Note = lReader.GetString(8),
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The list is filled row by row, so a failure mid-read returns the lines read so
                // far rather than none.
                InsertLoggingError(ex, "GetOutstandingLines");
            }
            return lResult;
        }

        /// <summary>True when payments run on the parent's account, not the member's own.</summary>
        public bool UsesParentAccount(Member aMember)
        {
            // Compares the account that pays with the member's own id, following the same parent
            // rule as PayerId.
            return PayerId(aMember) != aMember.MemberId;
        }

        /// <summary>
        /// How many form invitations the member has left unanswered past the reminder period.
        /// </summary>
        public int CountFormsNotFilledIn(int aMemberId)
        {
            // Failures are logged and counted as zero, so a database without the forms tables
            // simply reports none.
            try { return FormsNotFilledIn(aMemberId).Count(); }
            catch (Exception ex) { InsertLoggingError(ex, "CountFormsNotFilledIn"); return 0; }
        }

        /// <summary>
        /// Whose account pays: the parent's when member_use_parent is on and a parent is set,
        /// otherwise the member's own.
        /// </summary>
        public int PayerId(Member aMember)
        {
            // The parent pays only when the owner parameter is exactly "1" and a parent id above 0
            // is set. Example: member 42 with parent 17 pays through 17 under "1", and through 42
            // under any other value.
            string lUseParent = GetParameterValue("member_use_parent", aMember.OwnerId);
            int lParentId = aMember.ParentMemberId ?? 0;
            return lUseParent == "1" && lParentId > 0 ? lParentId : aMember.MemberId;
        }

        /// <summary>
        /// The source is invoked and enumerated inside the try, so errors thrown lazily by iterator
        /// sources such as HealthItems are caught here too.
        /// </summary>
        private void Collect(List<MemberAttentionItem> aItems, Func<IEnumerable<MemberAttentionItem>> aSource)
        {
            try
            {
                aItems.AddRange(aSource());
            }
            catch (Exception ex)
            {
                // one broken signal must not blank the whole strip
                InsertLoggingError(ex, "Collect");
            }
        }

        /// <summary>
        /// Both branches only look at payments that still have more than 0.01 open, so a settled
        /// payment drops out without being dismissed.
        /// </summary>
        private IEnumerable<MemberAttentionItem> FailedDirectDebits(int aPayer)
        {
            // processed reject lines in bank batches (type 1) and chargeback postings
            // (negative, note chgb_) on payments that are still open
            return Read(@"
SELECT l.pay_sequence_no, ABS(l.line_total), ISNULL(l.created_at, b.created_on), ISNULL(l.description_1, ''), mp.remainder
FROM Member.STBANKBATCHLINE l JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id
JOIN Member.STMEMBERPAY mp ON mp.pay_sequence = l.pay_sequence_no AND mp.deleted IS NULL
WHERE l.member_id = @payer AND l.line_type = 1 AND l.processed = 1 AND mp.remainder > 0.01
UNION ALL
SELECT p.sub_pay_sequence, -p.amount, p.created_on, ISNULL(p.note, ''), mp.remainder
FROM Member.STMEMBERPOS p JOIN Member.STMEMBERPAY mp ON mp.pay_sequence = p.sub_pay_sequence AND mp.deleted IS NULL
WHERE p.member_id = @payer AND p.amount < 0 AND p.note LIKE '%chgb[_]%' AND mp.remainder > 0.01",
                c => { c.Parameters.AddWithValue("@payer", aPayer); },
                r =>
                {
                    // A payment can show up in both branches and more than once; the key below
                    // merges them.
                    int lPayment = r.GetInt32(0);
                    // The remainder becomes the fingerprint, formatted with two decimals and an
                    // invariant culture (12.5 gives "12.50"), so a dismissal holds until the open
                    // amount changes.
                    decimal lRemainder = Convert.ToDecimal(r.GetValue(4));
                    return new MemberAttentionItem
                    {
                        Kind = MemberAttentionKind.FailedDirectDebit,
                        // keyed on the payment so repeated failures, and debit plus reject log, are one item
                        Key = $"debit:{lPayment}",
                        Fingerprint = lRemainder.ToString("0.00", CultureInfo.InvariantCulture),
                        RefId = lPayment,
                        Amount = Convert.ToDecimal(r.GetValue(1)),
                        Date = r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2),
                        Detail = r.GetString(3),
                    };
                })
            .GroupBy(i => i.Key)
            .Select(g => g.OrderByDescending(i => i.Date).First());
        }

        /// <summary>
        /// Shared by the member's own and the child memberships: aKind picks the key, RefId and
        /// detail shape. TOP 1 with ORDER BY sub_end yields at most one item per member.
        /// </summary>
        private IEnumerable<MemberAttentionItem> ExpiringMemberships(int aMemberId, DateTime aToday, MemberAttentionKind aKind, string aDetail)
        {
            // type 1 = membership; auto-extending ones repeat on their own
            return Read(@"
SELECT TOP 1 mp.pay_sequence, CONVERT(date, mp.sub_end), ISNULL(s.description, '')
FROM Member.STMEMBERPAY mp JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND s.is_member_active = 1
WHERE mp.member_id = @member_id AND mp.deleted IS NULL AND mp.sub_type = 1
  AND CONVERT(date, mp.sub_end) BETWEEN @today AND DATEADD(day, @days, @today)
  AND NOT (mp.auto_extend = 1 AND (mp.auto_end IS NULL OR mp.auto_end > mp.sub_end))
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY n WHERE n.member_id = mp.member_id AND n.deleted IS NULL
                  AND n.sub_type = 1 AND n.sub_end > mp.sub_end)
ORDER BY mp.sub_end",
                c =>
                {
                    // The window is inclusive at both ends: from today up to today plus
                    // ExpiringDays.
                    c.Parameters.AddWithValue("@member_id", aMemberId);
                    c.Parameters.AddWithValue("@today", aToday);
                    c.Parameters.AddWithValue("@days", ExpiringDays);
                },
                r => new MemberAttentionItem
                {
                    Kind = aKind,
                    Key = aKind == MemberAttentionKind.MembershipExpiring ? $"expiring:{r.GetInt32(0)}" : $"childexpiring:{aMemberId}:{r.GetInt32(0)}",
                    Fingerprint = r.GetDateTime(1).ToString("yyyyMMdd"),
                    RefId = aKind == MemberAttentionKind.MembershipExpiring ? r.GetInt32(0) : aMemberId,
                    Date = r.GetDateTime(1),
                    Detail = aKind == MemberAttentionKind.MembershipExpiring ? r.GetString(2) : aDetail + "|" + r.GetString(2),
                });
        }

        /// <summary>
        /// Reports at most one line, the one with the earliest begin date, on a subscription that
        /// has contract text. A contract_id that points at no contract row counts as unsigned.
        /// </summary>
        private IEnumerable<MemberAttentionItem> UnsignedContracts(int aPayer, DateTime aToday)
        {
            // current or future membership lines on contract subscriptions with no signed
            // contract attached; prolonged (3) and freeline (10) lines of a subscription that
            // already has a signed contract need no new one
            return Read(@"
SELECT TOP 1 mp.pay_sequence, CONVERT(date, mp.sub_begin), ISNULL(s.description, '')
FROM Member.STMEMBERPAY mp
JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND ISNULL(s.contract_html, '') <> ''
WHERE mp.member_id = @payer AND mp.deleted IS NULL AND mp.sub_type = 1
  AND (mp.sub_end IS NULL OR mp.sub_end >= @today)
  AND (mp.contract_id IS NULL OR NOT EXISTS (SELECT 1 FROM Member.STMEMBERCONTRACT c WHERE c.contract_id = mp.contract_id))
  AND NOT (ISNULL(mp.pay_type, 0) IN (@prolonged, @freeline) AND EXISTS (
        SELECT 1 FROM Member.STMEMBERPAY mpSigned
        JOIN Member.STMEMBERCONTRACT cSigned ON cSigned.contract_id = mpSigned.contract_id
        WHERE mpSigned.member_id = mp.member_id AND mpSigned.sub_id = mp.sub_id AND mpSigned.deleted IS NULL))
ORDER BY mp.sub_begin",
                c =>
                {
                    c.Parameters.AddWithValue("@payer", aPayer);
                    c.Parameters.AddWithValue("@today", aToday);
                    // Pay types 3 and 10 are exempt only when another line of the same
                    // subscription for this member has a contract row.
                    c.Parameters.AddWithValue("@prolonged", 3);
                    c.Parameters.AddWithValue("@freeline", 10);
                },
                r => new MemberAttentionItem
                {
                    Kind = MemberAttentionKind.ContractUnsigned,
                    Key = $"contract:{r.GetInt32(0)}",
                    Fingerprint = string.Empty,
                    RefId = r.GetInt32(0),
                    Date = r.GetDateTime(1),
                    Detail = r.GetString(2),
                });
        }

        /// <summary>
        /// Values from 0 to 120 are accepted and anything else, unparsable included, becomes 12; 0
        /// switches off the expiry check in HealthItems.
        /// </summary>
        public int HealthFormMonths(int aOwnerId)
        {
            return int.TryParse(GetParameterValue("health_form_months", aOwnerId), out int lMonths) && lMonths >= 0 && lMonths <= 120 ? lMonths : 12;
        }

        /// <summary>
        /// An iterator, so nothing runs until Collect enumerates it. A declined consent newer than
        /// the latest given one, or with no given one, yields a no-consent item; if the latest
        /// given consent is not Active, no answer-based items follow.
        /// </summary>
        private IEnumerable<MemberAttentionItem> HealthItems(Member aMember, DateTime aToday)
        {
            var lConsents = new MemberConsents(ConnectedUser);
            MemberConsent lGiven = lConsents.Latest(aMember.MemberId, "health");
            MemberConsent lDeclined = lConsents.Latest(aMember.MemberId, "health_declined");
            if (lDeclined != null && (lGiven == null || lDeclined.GivenOn > lGiven.GivenOn))
            {
                yield return new MemberAttentionItem { Kind = MemberAttentionKind.HealthNoConsent, Key = "health:noconsent", Fingerprint = lDeclined.GivenOn.ToString("yyyyMMddHHmm"), Date = lDeclined.GivenOn };
            }
            if (lGiven != null && !lGiven.Active)
            {
                yield break;
            }

            // Read is eager, so the rows are loaded here; with no answered_on column, the batch
            // returns nothing and the method ends.
            List<(DateTime AnsweredOn, int Yes)> lRows = Read(@"
IF COL_LENGTH('Member.STMEMBERHEALTH', 'answered_on') IS NOT NULL
    EXEC sp_executesql N'SELECT answered_on, ISNULL(parq_yes, 0) FROM Member.STMEMBERHEALTH WHERE member_id = @member_id AND answered_on IS NOT NULL',
        N'@member_id int', @member_id;",
                c => c.Parameters.AddWithValue("@member_id", aMember.MemberId),
                r => (r.GetDateTime(0), r.GetInt32(1)))
                .ToList();
            if (lRows.Count == 0)
            {
                yield break;
            }
            // Only the first row returned is judged.
            var lRow = lRows[0];
            // Score carries the number of yes answers, and the answer time is the fingerprint, so
            // a new answer brings a dismissed item back.
            if (lRow.Yes > 0)
            {
                yield return new MemberAttentionItem { Kind = MemberAttentionKind.MedicalAdvice, Key = "health:parq", Fingerprint = lRow.AnsweredOn.ToString("yyyyMMddHHmm"), Date = lRow.AnsweredOn, Score = lRow.Yes };
            }
            int lMonths = HealthFormMonths(aMember.OwnerId);
            // The form counts as expired once the answer date plus the configured months is on or
            // before today. Example: answered on the 5th with 12 months gives an item from the 5th
            // of the same month a year later, dated that day.
            if (lMonths > 0 && lRow.AnsweredOn.Date.AddMonths(lMonths) <= aToday)
            {
                yield return new MemberAttentionItem { Kind = MemberAttentionKind.HealthFormExpired, Key = "health:expired", Fingerprint = lRow.AnsweredOn.ToString("yyyyMMddHHmm"), Date = lRow.AnsweredOn.Date.AddMonths(lMonths) };
            }
        }

        /// <summary>
        /// Catches documents already expired and those expiring within 30 days, because expires_on
        /// &lt; today + 30. Score carries the document type, 0 when none is set.
        /// </summary>
        private IEnumerable<MemberAttentionItem> ExpiredDocuments(int aMemberId, DateTime aToday)
        {
            // STMEMBERATTACHMENT.expires_on only exists on migrated databases
            return Read(@"
IF COL_LENGTH('Member.STMEMBERATTACHMENT', 'expires_on') IS NOT NULL
    EXEC sp_executesql N'
        SELECT attachment_sequence_id, expires_on, ISNULL(description, ''''), ISNULL(doc_type, 0)
        FROM Member.STMEMBERATTACHMENT
        WHERE member_id = @member_id AND expires_on < DATEADD(day, 30, @today)',
        N'@member_id int, @today date', @member_id, @today;",
                c =>
                {
                    // Inside sp_executesql the quotes are doubled, and the parameters are passed
                    // on by name to the inner statement.
                    c.Parameters.AddWithValue("@member_id", aMemberId);
                    c.Parameters.AddWithValue("@today", aToday);
                },
                r => new MemberAttentionItem
                {
                    Kind = MemberAttentionKind.DocumentExpired,
                    Key = $"doc:{r.GetInt32(0)}",
                    Fingerprint = r.GetDateTime(1).ToString("yyyyMMdd"),
                    RefId = r.GetInt32(0),
                    Date = r.GetDateTime(1),
                    Detail = r.GetString(2),
                    Score = Convert.ToInt32(r.GetValue(3)),
                });
        }

        /// <summary>
        /// Open means a task_status of 0 or null and no finished_on. The date falls back from due
        /// to end to start. Score carries the assigned employee id, 0 when none. A rescheduled date
        /// changes the fingerprint.
        /// </summary>
        private IEnumerable<MemberAttentionItem> OpenTasks(int aMemberId)
        {
            // STEMPTASK.member_id only exists on migrated databases
            return Read(@"
IF COL_LENGTH('Employee.STEMPTASK', 'member_id') IS NOT NULL
    EXEC sp_executesql N'
        SELECT task_id, ISNULL(due_date, ISNULL(end_date, start_date)), ISNULL(subject, ''''), ISNULL(emp_id, 0)
        FROM Employee.STEMPTASK
        WHERE member_id = @member_id AND ISNULL(task_status, 0) = 0 AND finished_on IS NULL',
        N'@member_id int', @member_id;",
                c => c.Parameters.AddWithValue("@member_id", aMemberId),
                r => new MemberAttentionItem
                {
                    Kind = MemberAttentionKind.OpenTask,
                    Key = $"task:{r.GetInt32(0)}",
                    Fingerprint = r.IsDBNull(1) ? "" : r.GetDateTime(1).ToString("yyyyMMddHHmm"),
                    RefId = r.GetInt32(0),
                    Date = r.IsDBNull(1) ? (DateTime?)null : r.GetDateTime(1),
                    Detail = r.GetString(2),
                    Score = Convert.ToInt32(r.GetValue(3)),
                });
        }

        /// <summary>How many tasks a member has standing open.</summary>
        public int CountOpenTasks(int aMemberId)
        {
            // Unlike CountFormsNotFilledIn, this count is not wrapped, so a query failure reaches
            // the caller.
            return OpenTasks(aMemberId).Count();
        }

        /// <summary>
        /// Check-in flags for a whole member list page in one round trip:
        /// member id -> earliest expiry of an expired document of a check-in document type,
        /// and member id -> the checklist items (type 1 files) of that member.
        /// </summary>
        public (Dictionary<int, DateTime> DocumentsExpired, Dictionary<int, List<(int Sequence, string Text)>> CheckedItems) CheckInFlags(IEnumerable<int> aMemberIds, int aOwnerId)
        {
            // Both maps start empty; a member with nothing to flag is absent from them, not mapped
            // to an empty value.
            var lExpired = new Dictionary<int, DateTime>();
            var lItems = new Dictionary<int, List<(int, string)>>();
            // A null input is treated as empty, and non-positive or duplicate ids are dropped; the
            // remaining ints are joined straight into the IN lists.
            List<int> lIds = (aMemberIds ?? Array.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            if (lIds.Count == 0)
            {
                return (lExpired, lItems);
            }
            string lIn = string.Join(",", lIds);
            // The parameter is split on commas, and tokens that are not non-negative integers are
            // dropped. For example, "3, x,5,3" gives 3 and 5. With no valid types, the document
            // query is skipped.
            List<int> lWanted = (GetParameterValue(AccessDocTypesParameter, aOwnerId) ?? "")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => int.TryParse(t.Trim(), out int lType) ? lType : -1)
                .Where(v => v >= 0)
                .Distinct()
                .ToList();
            if (lWanted.Count > 0)
            {
                // Unlike ExpiredDocuments, only documents expired strictly before today count, and
                // MIN keeps each member's earliest expiry.
                foreach (var lRow in Read($@"
IF COL_LENGTH('Member.STMEMBERATTACHMENT', 'expires_on') IS NOT NULL
    EXEC sp_executesql N'
        SELECT member_id, MIN(expires_on) FROM Member.STMEMBERATTACHMENT
        WHERE member_id IN ({lIn}) AND ISNULL(doc_type, 0) IN ({string.Join(",", lWanted)}) AND expires_on < @today
        GROUP BY member_id', N'@today date', @today;",
                    c => c.Parameters.AddWithValue("@today", Now.Date),
                    r => (r.GetInt32(0), r.GetDateTime(1))))
                {
                    lExpired[lRow.Item1] = lRow.Item2;
                }
            }
            // Checklist rows are grouped per member, and each text is trimmed. This query is not
            // guarded, and errors reach the caller.
            foreach (var lRow in Read(
                $"SELECT member_id, file_sequence_no, ISNULL(file_text, '') FROM Member.STMEMBERFILE WHERE file_type = 1 AND member_id IN ({lIn})",
                c => { },
                r => (MemberId: r.GetInt32(0), Sequence: Convert.ToInt32(r.GetValue(1)), Text: r.GetString(2))))
            {
                if (!lItems.TryGetValue(lRow.MemberId, out List<(int, string)> lList))
                {
                    lItems[lRow.MemberId] = lList = new List<(int, string)>();
                }
                lList.Add((lRow.Sequence, lRow.Text.Trim()));
            }
            return (lExpired, lItems);
        }

        /// <summary>
        /// The latest NPS answer of a low score within the last 90 days. RefId carries
        /// the submission id.
        /// </summary>
        private IEnumerable<MemberAttentionItem> LowNpsAnswers(int aMemberId, DateTime aToday)
        {
            // guarded: a database without the forms tables must not break the member signals
            return Read(@"
IF OBJECT_ID('Forms.STFORMANSWER', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT TOP 1 s.submission_id, CONVERT(int, a.value_num), s.created_on, ISNULL(f.name, '''')
        FROM Forms.STFORMSUBMISSION s
        JOIN Forms.STFORMANSWER a ON a.submission_id = s.submission_id
        JOIN Forms.STFORMVERSION v ON v.version_id = s.version_id
        LEFT JOIN Forms.STFORM f ON f.form_id = s.form_id
        WHERE s.member_id = @member_id AND s.anonymous = 0 AND s.deleted_on IS NULL AND s.purged_on IS NULL
          AND a.value_num IS NOT NULL AND a.value_num <= @score
          AND v.tree_json LIKE ''%""type"":""nps"",""key"":""'' + a.field_key + ''""%''
          AND s.created_on >= DATEADD(day, -@days, @today)
        ORDER BY s.created_on DESC',
        N'@member_id int, @score int, @days int, @today date', @member_id, @score, @days, @today;",
                c =>
                {
                    c.Parameters.AddWithValue("@member_id", aMemberId);
                    c.Parameters.AddWithValue("@score", LowNpsScore);
                    c.Parameters.AddWithValue("@days", NpsDays);
                    c.Parameters.AddWithValue("@today", aToday);
                },
                r => new MemberAttentionItem
                {
                    Kind = MemberAttentionKind.LowNps,
                    Key = $"nps:{r.GetInt32(0)}",
                    Fingerprint = string.Empty,
                    RefId = r.GetInt32(0),
                    Score = r.GetInt32(1),
                    Date = r.GetDateTime(2),
                    Detail = r.GetString(3),
                });
        }

        /// <summary>
        /// Only invitations of person_type 1 to forms with status 1 and not deleted count. The
        /// cutoff is measured from Now including the time of day, not from today's date.
        /// </summary>
        private IEnumerable<MemberAttentionItem> FormsNotFilledIn(int aMemberId)
        {
            // member invitations to active forms, still not completed after the reminder period
            return Read(@"
IF OBJECT_ID('Forms.STFORMINVITE', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT i.invite_id, i.sent_on, ISNULL(f.name, '''')
        FROM Forms.STFORMINVITE i JOIN Forms.STFORM f ON f.form_id = i.form_id AND f.deleted_on IS NULL AND f.status = 1
        WHERE i.person_type = 1 AND i.person_id = @member_id AND i.completed_on IS NULL
          AND i.sent_on < DATEADD(day, -@days, @now)',
        N'@member_id int, @days int, @now datetime', @member_id, @days, @now;",
                c =>
                {
                    c.Parameters.AddWithValue("@member_id", aMemberId);
                    c.Parameters.AddWithValue("@days", FormReminderDays);
                    c.Parameters.AddWithValue("@now", Now);
                },
                r => new MemberAttentionItem
                {
                    Kind = MemberAttentionKind.FormNotFilledIn,
                    Key = $"form:{r.GetInt32(0)}",
                    Fingerprint = string.Empty,
                    RefId = r.GetInt32(0),
                    Date = r.GetDateTime(1),
                    Detail = r.GetString(2),
                });
        }

        /// <summary>
        /// The member has badges, but every one of them is blocked.
        /// </summary>
        private IEnumerable<MemberAttentionItem> NoActiveBadge(Member aMember)
        {
            // No item appears when the member has no badges or when any badge is unblocked.
            List<MemberBadge> lBadges = new MemberBadges(ConnectedUser).GetBadges(aMember);
            if (lBadges.Count == 0 || lBadges.Any(b => !b.Blocked))
            {
                return Array.Empty<MemberAttentionItem>();
            }
            // The newest block time, to the second, is the fingerprint, so a further block brings
            // a dismissed item back.
            DateTime lBlockedOn = lBadges.Max(b => b.BlockedOn.Value);
            return new[]
            {
                new MemberAttentionItem
                {
                    Kind = MemberAttentionKind.NoActiveBadge,
                    Key = "badge",
                    Fingerprint = lBlockedOn.ToString("yyyyMMddHHmmss"),
                    Date = lBlockedOn,
                }
            };
        }

        /// <summary>
        /// Expiring memberships of the member's unblocked children.
        /// </summary>
        private IEnumerable<MemberAttentionItem> ExpiringChildMemberships(int aMemberId, DateTime aToday)
        {
            // Looks at direct children of this member, not of the payer; blocked children are
            // skipped. The name is "surname name" trimmed. Each child runs its own
            // ExpiringMemberships query, giving at most one item per child.
            var lResult = new List<MemberAttentionItem>();
            List<(int ChildId, string ChildName)> lChildren = Read(
                "SELECT member_id, LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))) FROM Member.STMEMBER WHERE parent_member_id = @member_id AND block = 0",
                c => c.Parameters.AddWithValue("@member_id", aMemberId),
                r => (r.GetInt32(0), r.GetString(1)));
            foreach (var lChild in lChildren)
            {
                lResult.AddRange(ExpiringMemberships(lChild.ChildId, aToday, MemberAttentionKind.ChildMembershipExpiring, lChild.ChildName));
            }
            return lResult;
        }

        private Dictionary<string, string> Dismissals(int aMemberId, int aEmployeeId)
        {
            var lResult = new Dictionary<string, string>();
            try
            {
                // dismissals written under emp 0 count for every staff member and do not lapse
                foreach (var lRow in Read(@"
IF OBJECT_ID('Member.STMEMBERATTENTIONDISMISS', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT item_key, fingerprint FROM Member.STMEMBERATTENTIONDISMISS
        WHERE member_id = @member_id
          AND (emp_id = 0 OR (emp_id = @emp_id AND dismissed_on >= DATEADD(day, -@days, @now)))',
        N'@member_id int, @emp_id int, @days int, @now datetime', @member_id, @emp_id, @days, @now;",
                    c =>
                    {
                        c.Parameters.AddWithValue("@member_id", aMemberId);
                        c.Parameters.AddWithValue("@emp_id", aEmployeeId);
                        c.Parameters.AddWithValue("@days", DismissDays);
                        c.Parameters.AddWithValue("@now", Now);
                    },
                    r => (r.GetString(0), r.IsDBNull(1) ? string.Empty : r.GetString(1))))
                {
                    lResult[lRow.Item1] = lRow.Item2;
                }
            }
            catch (Exception ex)
            {
                // rows must surface even when the dismissals cannot be read: empty set instead
                InsertLoggingError(ex, "Dismissals");
            }
            return lResult;
        }

        /// <summary>
        /// Opens and disposes a connection for each call and maps every row eagerly into a list,
        /// with a 60-second timeout. The parameter callback runs before execution, and exceptions
        /// pass to the caller; GetItems catches them through Collect.
        /// </summary>
        private List<T> Read<T>(string aSql, Action<SqlCommand> aParameters, Func<SqlDataReader, T> aMap)
        {
            var lResult = new List<T>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(aSql, lConnection) { CommandTimeout = 60 })
            {
                aParameters(lCommand);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lResult.Add(aMap(lReader));
                    }
                }
            }
            return lResult;
        }
    }
}
