using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Store credit balances across all members, for a member/credit overview.
    /// </summary>
    public class MemberCreditOverview : BusinessObject
    {
        /// <summary>
        /// The maximum number of member rows returned per page.
        /// </summary>
        public const int MaxPageSize = 100;

        /// <summary>
        /// Balances that are (almost) zero are not listed.
        /// </summary>
        private const string Threshold = "0.005";

        public MemberCreditOverview(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// The members with a store credit balance, restricted to the given owners (if any) and the given minimum amount.
        /// Both the headline totals and the paged rows cover exactly the same filtered set.
        /// </summary>
        public MemberCreditBalances Balances(ICollection<int> aOwnerIds, decimal? aMinAmount, bool aNegativeOnly, int aSkip, int aTake)
        {
            // Filters are appended as (literal or validated) SQL, parameter values stay parameters.
            // aNegativeOnly isolates the overdrawn balances; the totals are then the negative exposure only.
            List<string> conditions = new List<string> { (aNegativeOnly ? "m.credit <= -" : "ABS(m.credit) >= ") + Threshold };
            // Only values supplied by the caller go here; the owner ids are ints and the threshold
            // is a constant, so both are safe to inline as text.
            List<(string name, object value)> parameters = new List<(string name, object value)>();
            if (aOwnerIds != null && aOwnerIds.Count > 0)
            {
                // Distinct keeps duplicate owner ids out of the IN list; an empty or null
                // collection applies no owner filter at all.
                conditions.Add("m.owner IN (" + string.Join(",", aOwnerIds.Distinct()) + ")");
            }
            // The minimum amount is ignored when only negative balances are requested, since the
            // two filters would contradict each other for a positive minimum.
            if (aMinAmount.HasValue && !aNegativeOnly)
            {
                conditions.Add("m.credit >= @min");
                parameters.Add(("@min", aMinAmount.Value));
            }
            // The same FROM/WHERE text is used in both statements, which is what keeps the totals
            // and the paged rows over the same set.
            string fromWhere = " FROM Member.STMEMBER m WHERE " + String.Join(" AND ", conditions);

            // Last movement per member through a correlated subquery rather than a join + group by, so the member rows can be paged.
            string text =
                @"
            SELECT COUNT(*) AS members,
                   ISNULL(SUM(CASE WHEN m.credit > 0 THEN m.credit END), 0) AS positive,
                   ISNULL(SUM(CASE WHEN m.credit < 0 THEN m.credit END), 0) AS negative,
                   SUM(CASE WHEN m.credit < 0 THEN 1 ELSE 0 END) AS negative_members" + fromWhere + @";
            SELECT m.member_id, m.owner, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS member_name, m.email_address, m.credit,
                   (SELECT MAX(c.created_on) FROM Member.STMEMBERCREDIT c WHERE c.member_id = m.member_id) AS last_movement" + fromWhere + @"
            ORDER BY " + (aNegativeOnly ? "m.credit" : "m.credit DESC") + @", m.member_id
            OFFSET " + Math.Max(0, aSkip) + " ROWS FETCH NEXT " + Math.Min(Math.Max(aTake, 1), MaxPageSize) + " ROWS ONLY";

            DataSet rDs = new DataSet();
            using (SqlConnection rCon = new SqlConnection(ConnectedUser.ConnectionString))
            {
                using (SqlCommand rCmd = new SqlCommand(text, rCon))
                {
                    // Sixty seconds allows for the correlated subquery scanning the credit table
                    // once per returned member.
                    rCmd.CommandTimeout = 60;
                    foreach ((string name, object value) in parameters)
                    {
                        rCmd.Parameters.AddWithValue(name, value);
                    }
                    using (SqlDataAdapter rDa = new SqlDataAdapter(rCmd))
                    {
                        rDa.Fill(rDs);
                    }
                }
            }

            // Tables[0] is the totals statement and Tables[1] the page, in the order the batch
            // runs them.
            DataRow totals = rDs.Tables[0].Rows[0];
            MemberCreditBalances result = new MemberCreditBalances
            {
                Members = Convert.ToInt32(totals["members"]),
                TotalPositive = ConnectedUser.RoundMoney(Convert.ToDecimal(totals["positive"])),
                TotalNegative = ConnectedUser.RoundMoney(Convert.ToDecimal(totals["negative"])),
                NegativeMembers = totals["negative_members"] is DBNull ? 0 : Convert.ToInt32(totals["negative_members"])
            };
            foreach (DataRow row in rDs.Tables[1].Rows)
            {
                result.Rows.Add(new MemberCreditBalance
                {
                    MemberId = Convert.ToInt32(row["member_id"]),
                    OwnerId = row["owner"] is DBNull ? 0 : Convert.ToInt32(row["owner"]),
                    MemberName = row["member_name"] is DBNull ? String.Empty : Convert.ToString(row["member_name"]).Trim(),
                    Email = row["email_address"] is DBNull ? String.Empty : Convert.ToString(row["email_address"]).Trim(),
                    Balance = ConnectedUser.RoundMoney(Convert.ToDecimal(row["credit"])),
                    LastMovement = row["last_movement"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["last_movement"])
                });
            }
            return result;
        }
    }

    /// <summary>
    /// The total positive and negative balance, the number of members that are overdrawn, and one page of member
    /// rows.
    /// </summary>
    public class MemberCreditBalances
    {
        public int Members { get; set; }
        public decimal TotalPositive { get; set; }
        public decimal TotalNegative { get; set; }

        /// <summary>
        /// The number of members with a negative balance, also when only one page of <see cref="Rows"/> is returned.
        /// </summary>
        public int NegativeMembers { get; set; }

        public List<MemberCreditBalance> Rows { get; set; } = new List<MemberCreditBalance>();
    }

    public class MemberCreditBalance
    {
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public string MemberName { get; set; } = String.Empty;
        public string Email { get; set; } = String.Empty;
        public decimal Balance { get; set; }
        public DateTime? LastMovement { get; set; }
    }
}
