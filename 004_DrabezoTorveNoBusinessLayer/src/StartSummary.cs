/*
 * Computes the start-page figures, each with its own queries: today's check-ins against the same
 * time a week ago, and active members against last month with a monthly history. It also gathers
 * the three attention lists or counts. Every method opens its own connections from the
 * ConnectedUser and returns a filled StartFigure or StartAttention. OwnerFilter narrows each trend
 * or member query to one club when the club id is positive and otherwise leaves all owners in,
 * while @club is added as a parameter either way.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class StartFigure
    {
        public decimal Value { get; set; }
        /// <summary>
        /// Left null when the method's comparison query yields nothing.
        /// </summary>
        public decimal? CompareTo { get; set; }

        // Fase 4: 12 monthly values, oldest to newest
        public List<double> History { get; set; } = new List<double>();
    }

    public class StartAttention
    {
        public int? FailedDirectDebits => FailedDirectDebitPays?.Count;
        public List<int> FailedDirectDebitPays { get; set; }
        public int? ExpiringSubscriptions => ExpiringSubscriptionPays?.Count;
        public List<int> ExpiringSubscriptionPays { get; set; }
        /// <summary>
        /// Null when not requested, and also when no trend row falls in the last seven days, since
        /// SUM over no rows returns NULL.
        /// </summary>
        public int? OpenBalances { get; set; }
    }

    public static class StartSummary
    {
        private static string OwnerFilter(int aClubId, string aColumn = "owner_id")
        {
            // A club id of 0 or below adds no condition, so the figures cover every owner.
            return aClubId > 0 ? " AND " + aColumn + " = @club" : string.Empty;
        }

        // Aantal leden ingecheckt vandaag
        public static StartFigure CheckInsToday(ConnectedUser aConnectedUser, int aClubId)
        {
            DateTime lNow = aConnectedUser.Now;

            StartFigure lFigure = new StartFigure();

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            {
                // Cast to int? so that a null count becomes 0.
                lFigure.Value = ((int?)DLMemberCheckIns.CountCheckInTodayUnique(lConnection, aClubId, aConnectedUser.Today)).GetValueOrDefault();
            }

            // One query over all trend rows of a single day: h0 to h23 sum each hourly check-in
            // column with NULLs as 0, and n counts the rows found.
            string lSql = "SELECT COUNT(*) AS n, " + string.Join(", ", Enumerable.Range(0, 24).Select(lHour => "SUM(ISNULL(checkins_hour_" + lHour + ", 0)) AS h" + lHour)) +
                " FROM General.STTRENDS WHERE created_on >= @day AND created_on < DATEADD(day, 1, @day)" + OwnerFilter(aClubId);

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
            {
                // The day exactly one week back, so the comparison uses the same weekday.
                lCommand.Parameters.Add("@day", SqlDbType.Date).Value = lNow.Date.AddDays(-7);
                lCommand.Parameters.AddWithValue("@club", aClubId);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // With no trend rows that day, CompareTo stays null instead of showing 0.
                    if (lReader.Read() && Convert.ToInt32(lReader["n"]) > 0)
                    {
                        // decimal, not double: 0.1 steps would otherwise show 7.300000000000001
                        decimal lSum = 0;
                        // Adds the full hours before the current one plus a minute-weighted share
                        // of the current hour; at 14:30 that is h0 through h13 plus half of h14.
                        for (int lHour = 0; lHour < lNow.Hour; lHour++)
                        {
                            lSum += Convert.ToDecimal(lReader["h" + lHour]);
                        }
                        lSum += Convert.ToDecimal(lReader["h" + lNow.Hour]) * lNow.Minute / 60;
                        // Math.Round defaults to rounding halves to even, so 6.5 shows 6 and 7.5
                        // shows 8.
                        lFigure.CompareTo = Math.Round(lSum);
                    }
                    return lFigure;
                }
            }
        }

        // Aantal actieve leden deze maand
        public static StartFigure ActiveMembers(ConnectedUser aConnectedUser, int aClubId)
        {
            // First day of the current month and the exclusive end of the history window, so the
            // running month never appears in History.
            DateTime lThisMonth = new DateTime(aConnectedUser.Today.Year, aConnectedUser.Today.Month, 1);

            StartFigure lFigure = new StartFigure();

            using (STMEMBERTableAdapter lTableAdapter = aConnectedUser.TableAdapters.MemberTableAdapter)
            {
                lFigure.Value = ((int?)lTableAdapter.CountActiveMembers(aClubId)).GetValueOrDefault();
            }

            // Fase 4: last known value per month of the trend window, oldest to newest; also the exact count 1 month ago (null when unknown)
            string lSql = ";WITH s AS (" +
                "SELECT active_members, DATEFROMPARTS(YEAR(created_on), MONTH(created_on), 1) AS month, " +
                "ROW_NUMBER() OVER (PARTITION BY owner_id, YEAR(created_on), MONTH(created_on) ORDER BY created_on DESC) AS rn " +
                "FROM General.STTRENDS WHERE created_on >= @from AND created_on < @to AND owner_id > 0" + OwnerFilter(aClubId) +
                ") SELECT month, SUM(ISNULL(active_members, 0)) AS value FROM s WHERE rn = 1 GROUP BY month ORDER BY month";

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
            {
                // In month M the window runs from the first of M-12 up to, but not including, the
                // first of M.
                lCommand.Parameters.Add("@from", SqlDbType.Date).Value = lThisMonth.AddMonths(-12);
                lCommand.Parameters.Add("@to", SqlDbType.Date).Value = lThisMonth;
                lCommand.Parameters.AddWithValue("@club", aClubId);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // Returns one row per month that has trend data, already in order. Months
                    // without rows are missing, so History can hold fewer than 12 values and gaps
                    // are not filled.
                    while (lReader.Read())
                    {
                        decimal lValue = Convert.ToDecimal(lReader["value"]);
                        lFigure.History.Add((double)lValue);
                        // DATEFROMPARTS yields midnight of the first day, which matches
                        // lThisMonth.AddMonths(-1) exactly; without a row for last month CompareTo
                        // stays null.
                        if (Convert.ToDateTime(lReader["month"]) == lThisMonth.AddMonths(-1))
                        {
                            lFigure.CompareTo = lValue;
                        }
                    }

                    return lFigure;
                }
            }
        }

        // The three to-dos of the start page: failed direct debits, ending memberships and outstanding balances
        public static StartAttention Attention(ConnectedUser aConnectedUser, int aClubId, bool aDirectDebits, bool aSubscriptions, bool aBalances)
        {
            DateTime lToday = aConnectedUser.Today.Date;
            DateTime lMonthStart = new DateTime(lToday.Year, lToday.Month, 1);

            StartAttention lAttention = new StartAttention();

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            {
                // Shared command setup for the counting queries
                SqlCommand Command(string aSql)
                {
                    // Every command gets the full parameter set, even where its SQL uses none of
                    // it. @until is seven days after today and @nextMonth is the exclusive end of
                    // the current month.
                    SqlCommand lCommand = new SqlCommand(aSql, lConnection) { CommandTimeout = 30 };
                    lCommand.Parameters.AddWithValue("@club", aClubId);
                    lCommand.Parameters.Add("@today", SqlDbType.Date).Value = lToday;
                    lCommand.Parameters.Add("@until", SqlDbType.Date).Value = lToday.AddDays(7);
                    lCommand.Parameters.Add("@monthStart", SqlDbType.Date).Value = lMonthStart;
                    lCommand.Parameters.Add("@nextMonth", SqlDbType.Date).Value = lMonthStart.AddMonths(1);
                    return lCommand;
                }

                int? Count(string aSql)
                {
                    using (SqlCommand lCommand = Command(aSql))
                    {
                        object lValue = lCommand.ExecuteScalar();
                        // A NULL scalar, as from SUM over no rows, comes back as null rather than
                        // 0.
                        return lValue != null && lValue != DBNull.Value ? (int?)Convert.ToInt32(lValue) : null;
                    }
                }
                List<int> Ids(string aSql)
                {
                    List<int> lList = new List<int>();
                    using (SqlCommand lCommand = Command(aSql))
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            if (!lReader.IsDBNull(0))
                            {
                                lList.Add(Convert.ToInt32(lReader[0]));
                            }
                        }
                    }
                    return lList;
                }

                // Each flag gates one query, and an unrequested part keeps its null property. Here
                // only line types 1 and 6 in batches executed this calendar month count, with pays
                // not deleted whose remainder rounded to two decimals is above 0. DISTINCT lists a
                // pay once even when it sits on several lines.
                if (aDirectDebits)
                {
                    // Pays in this month's direct-debit batches that still have an open remainder
                    lAttention.FailedDirectDebitPays = Ids("SELECT DISTINCT l.pay_sequence_no FROM Member.STBANKBATCHLINE l JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id " +
                        "JOIN Member.STMEMBERPAY p ON p.pay_sequence = l.pay_sequence_no AND p.deleted IS NULL AND ROUND(p.remainder, 2) > 0 " +
                        "WHERE l.line_type IN (1, 6) AND b.executed_on >= @monthStart AND b.executed_on < @nextMonth" + OwnerFilter(aClubId, "l.owner_id"));
                }
                // Per owner and member, the latest end date of a non-deleted pay must fall between
                // today and seven days later, both ends included, and the member must exist in
                // STMEMBER. The highest pay_sequence with that end date is returned, and any
                // auto-extending pay on that date drops the member.
                if (aSubscriptions)
                {
                    // Latest end date today or within a week, skipping members with an auto-extending pay on that date
                    lAttention.ExpiringSubscriptionPays = Ids(";WITH latest AS (" +
                        "SELECT owner_id, member_id, MAX(CONVERT(date, sub_end)) AS end_date FROM Member.STMEMBERPAY " +
                        "WHERE deleted IS NULL AND sub_end IS NOT NULL" + OwnerFilter(aClubId) + " GROUP BY owner_id, member_id " +
                        "HAVING MAX(CONVERT(date, sub_end)) BETWEEN @today AND @until) " +
                        "SELECT MAX(e.pay_sequence) FROM latest l JOIN Member.STMEMBER m ON m.member_id = l.member_id AND m.owner = l.owner_id " +
                        "JOIN Member.STMEMBERPAY e ON e.member_id = l.member_id AND e.owner_id = l.owner_id AND e.deleted IS NULL AND CONVERT(date, e.sub_end) = l.end_date " +
                        "WHERE NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = l.member_id AND p.owner_id = l.owner_id " +
                        "    AND p.deleted IS NULL AND CONVERT(date, p.sub_end) = l.end_date AND p.auto_extend = 1) GROUP BY l.owner_id, l.member_id");
                }
                if (aBalances)
                {
                    // Takes the newest trend row per owner from the last seven days and sums their
                    // open debt across owners.
                    lAttention.OpenBalances = Count(";WITH s AS (SELECT debt_open, ROW_NUMBER() OVER (PARTITION BY owner_id ORDER BY created_on DESC) AS rn " +
                        "FROM General.STTRENDS WHERE created_on >= DATEADD(day, -7, @today) AND owner_id > 0" + OwnerFilter(aClubId) + ") SELECT SUM(ISNULL(debt_open, 0)) FROM s WHERE rn = 1");
                }
            }
            return lAttention;
        }
    }
}
