// Kaartenregister: beurtenkaarten met resterende beurten (max_visits_left) per lid.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Pages through turn cards, which are Member.STMEMBERPAY rows with sub_type 2, filtered by a
    /// status and optional criteria. It returns totals over every match together with one page of
    /// cards. Search builds the WHERE clause and its parameters, Fill runs both result sets in one
    /// round trip, and the rows are mapped to TurnCard objects.
    /// </summary>
    public class TurnCardOverview : BusinessObject
    {
        /// <summary>
        /// Upper bound for a page. Search clamps any requested take into 1..MaxPageSize, so aTake 0
        /// becomes 1 and 250 becomes 100.
        /// </summary>
        public const int MaxPageSize = 100;

        public TurnCardOverview(ConnectedUser aConnectedUser)
            : base()
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Filters are collected as SQL fragments and joined with AND, so each case below can only
        /// narrow the card set. A negative aSkip is treated as 0.
        /// </summary>
        public TurnCardResult Search(TurnCardSearch aSearch, int aSkip, int aTake)
        {
            // sub_type 2 = beurtenkaart.
            List<string> lWhere = new List<string>
            {
                "p.deleted IS NULL",
                "p.sub_type = " + 2,
            };
            // @today is always needed because the shared FROM clause uses it in the has_other
            // check, whatever the status.
            List<(string, object)> lParameters = new List<(string, object)>
            {
                ("@today", Today),
            };
            // A negative Days becomes 0. That limits ExpiringSoon to cards ending today and leaves
            // the expired cases empty, since they need sub_end both before today and on or after
            // today.
            int lDays = Math.Max(0, aSearch.Days);
            string lOrder;

            switch (aSearch.Status)
            {
                case TurnCardStatus.AlmostUsedUp:
                    // Matches cards valid today whose remaining visits are between 1 and
                    // MaxVisitsLeft, raised to at least 1. Example: MaxVisitsLeft 2 lists cards
                    // with 1 or 2 visits left.
                    lWhere.Add("p.sub_begin <= @today AND (p.sub_end IS NULL OR p.sub_end >= @today) AND p.max_visits_left > 0");
                    lWhere.Add("p.max_visits_left <= @max_left");
                    lParameters.Add(("@max_left", Math.Max(1, aSearch.MaxVisitsLeft)));
                    lOrder = "p.max_visits_left, p.sub_end";
                    break;

                case TurnCardStatus.ExpiringSoon:
                    lWhere.Add("p.sub_begin <= @today AND (p.sub_end IS NULL OR p.sub_end >= @today) AND p.max_visits_left > 0");
                    // Open-ended cards never match here because sub_end must be set. Example: Days
                    // 30 includes cards ending from today up to today plus 30 days.
                    lWhere.Add("p.sub_end IS NOT NULL AND p.sub_end <= @until");
                    lParameters.Add(("@until", Today.AddDays(lDays)));
                    lOrder = "p.sub_end, p.max_visits_left DESC";
                    break;

                case TurnCardStatus.ExpiredUnused:
                    // Vervallen én met beurten over.
                    lWhere.Add("p.max_visits_left > 0 AND p.sub_end < @today AND p.sub_end >= @since");
                    // The window covers cards that ended in the last Days days, from today minus
                    // Days up to yesterday.
                    lParameters.Add(("@since", Today.AddDays(-lDays)));
                    lOrder = "p.sub_end DESC, p.max_visits_left DESC";
                    break;

                case TurnCardStatus.UsedUp:
                    // Helemaal opgebruikt én vervallen.
                    lWhere.Add("ISNULL(p.max_visits_left, 0) <= 0 AND p.max_visits > 0 AND p.sub_end < @today AND p.sub_end >= @since");
                    lParameters.Add(("@since", Today.AddDays(-lDays)));
                    lOrder = "p.sub_end DESC";
                    break;

                default:
                    // Actief: nog geldig én beurten over.
                    lWhere.Add("p.sub_begin <= @today AND (p.sub_end IS NULL OR p.sub_end >= @today) AND p.max_visits_left > 0");
                    lOrder = "p.max_visits_left, p.sub_end";
                    break;
            }

            // A null list makes the count null, which compares as false, so it is skipped like an
            // empty list. The ids are ints and are joined after Distinct into a literal IN list.
            if (aSearch.OwnerIds?.Count > 0)
            {
                lWhere.Add("p.owner_id IN (" + string.Join(",", aSearch.OwnerIds.Distinct()) + ")");
            }
            if (aSearch.MemberId != null)
            {
                lWhere.Add("p.member_id = @member_id");
                lParameters.Add(("@member_id", aSearch.MemberId.Value));
            }
            if (!string.IsNullOrWhiteSpace(aSearch.MembershipSearch))
            {
                // ESCAPE '\' matches the backslash escaping that ContainsPattern applies.
                lWhere.Add("s.description LIKE @sub ESCAPE '\\'");
                lParameters.Add(("@sub", ContainsPattern(aSearch.MembershipSearch)));
            }
            if (aSearch.WithoutOtherValidMembership)
            {
                // has_other comes from the CROSS APPLY in the shared FROM clause.
                lWhere.Add("ov.has_other = 0");
            }

            // Eén bron voor de tellingen en de pagina.
            string lFrom = $@"
            FROM Member.STMEMBERPAY p
            JOIN Member.STMEMBER m ON m.member_id = p.member_id
            LEFT JOIN Member.STSUB s ON s.sub_id = p.sub_id
            CROSS APPLY (SELECT CASE WHEN EXISTS (
                             SELECT 1 FROM Member.STMEMBERPAY o
                             WHERE o.member_id = p.member_id AND o.pay_sequence <> p.pay_sequence AND o.deleted IS NULL
                               AND (o.sub_end IS NULL OR o.sub_end >= @today)
                               AND ((o.sub_type = 1 AND o.sub_begin <= @today)
                                    OR (o.sub_type = 2 AND o.max_visits_left > 0)))
                         THEN 1 ELSE 0 END AS has_other) ov
            WHERE " + string.Join(" AND ", lWhere);

            // The first statement totals every match, not just the page. visits_left sums only
            // positive remainders, and ISNULL turns an empty match into 0. The second statement
            // returns the page, ordered by the status's order with pay_sequence as the final sort
            // key. The CROSS APPLY sets has_other to 1 when the member has another non-deleted,
            // unexpired payment row that is either a sub_type 1 row already begun or a sub_type 2
            // row with visits left.
            string lSql = $@"
            SELECT COUNT(*) AS cards, COUNT(DISTINCT p.member_id) AS members, ISNULL(SUM(CASE WHEN p.max_visits_left > 0 THEN p.max_visits_left END), 0) AS visits_left
            {lFrom};
            SELECT p.pay_sequence, p.member_id, p.owner_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS member_name,
                   m.email_address, s.description AS sub_name, p.sub_begin, p.sub_end, p.max_visits, p.max_visits_left,
                   p.amount, p.remainder, ov.has_other
            {lFrom}
            ORDER BY {lOrder}, p.pay_sequence
            OFFSET {Math.Max(0, aSkip)} ROWS FETCH NEXT {Math.Min(Math.Max(aTake, 1), MaxPageSize)} ROWS ONLY";

            using (var ds = Fill(lSql, lParameters.ToArray()))
            {
                // An aggregate without GROUP BY always returns exactly one row, so Rows[0] exists
                // even when nothing matches.
                DataRow lCounts = ds.Tables[0].Rows[0];
                TurnCardResult lReturnValue = new TurnCardResult
                {
                    TotalCards = Convert.ToInt32(lCounts["cards"]),
                    TotalMembers = Convert.ToInt32(lCounts["members"]),
                    TotalVisitsLeft = Convert.ToInt32(lCounts["visits_left"]),
                };

                foreach (DataRow lRow in ds.Tables[1].Rows)
                {
                    // A null max_visits counts as 0, and a negative remainder is clamped to 0.
                    // Example: max 10 with 3 left gives 7 used, and max 10 with -2 left gives 0
                    // left and 10 used.
                    int lMaxVisits = lRow["max_visits"] is DBNull ? 0 : Convert.ToInt32(lRow["max_visits"]);
                    int lLeft = lRow["max_visits_left"] is DBNull ? 0 : Math.Max(0, Convert.ToInt32(lRow["max_visits_left"]));
                    // DaysUntilEnd is computed from this date against Today: a card ending
                    // tomorrow gives 1, yesterday gives -1, and no end date gives null.
                    DateTime? lEnd = lRow["sub_end"] is DBNull ? (DateTime?)null : Convert.ToDateTime(lRow["sub_end"]);
                    lReturnValue.Cards.Add(new TurnCard
                    {
                        PaySequence = Convert.ToInt32(lRow["pay_sequence"]),
                        MemberId = Convert.ToInt32(lRow["member_id"]),
                        OwnerId = lRow["owner_id"] is DBNull ? 0 : Convert.ToInt32(lRow["owner_id"]),
                        MemberName = Text(lRow, "member_name"),
                        Email = Text(lRow, "email_address"),
                        Membership = Text(lRow, "sub_name"),
                        Begin = Convert.ToDateTime(lRow["sub_begin"]),
                        End = lEnd,
                        MaxVisits = lMaxVisits,
                        VisitsLeft = lLeft,
                        VisitsUsed = Math.Max(0, lMaxVisits - lLeft),
                        DaysUntilEnd = lEnd == null ? (int?)null : (lEnd.Value.Date - Today).Days,
                        Amount = RoundMoney(lRow["amount"] is DBNull ? 0M : Convert.ToDecimal(lRow["amount"])),
                        Remainder = RoundMoney(lRow["remainder"] is DBNull ? 0M : Convert.ToDecimal(lRow["remainder"])),
                        HasOtherValidMembership = Convert.ToInt32(lRow["has_other"]) == 1,
                    });
                }
                return lReturnValue;
            }
        }

        /// <summary>Vandaag volgens de klok van de verbonden gebruiker.</summary>
        private DateTime Today { get { return ConnectedUser.Now.Date; } }

        private static string Text(DataRow aRow, string aColumn)
        {
            // DBNull and null become empty; any other value is converted to text and trimmed.
            return aRow[aColumn] is DBNull ? string.Empty : Convert.ToString(aRow[aColumn])?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// Only called with non-blank text, so aText is not null here.
        /// </summary>
        private static string ContainsPattern(string aText)
        {
            // Escapet de LIKE-jokertekens; de zoekterm mag overal in de omschrijving staan.
            string lEscaped = aText.Trim()
                .Replace("\\", "\\\\")
                .Replace("%", "\\%")
                .Replace("_", "\\_")
                .Replace("[", "\\[");
            // Example: " 50%_off " becomes "%50\%\_off%". The backslash is replaced first, so the
            // backslashes added afterwards are not doubled.
            return "%" + lEscaped + "%";
        }

        /// <summary>
        /// Each call opens its own connection from the connected user's connection string.
        /// SqlDataAdapter.Fill opens and closes it and adds one DataTable per result set in order,
        /// which Search reads as Tables[0] and Tables[1].
        /// </summary>
        private System.Data.DataSet Fill(string aQuery, params (string Name, object Value)[] aParameters)
        {
            System.Data.DataSet lReturnValue = new System.Data.DataSet();
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand(aQuery, lConnection))
            {
                lCommand.CommandTimeout = 60;
                foreach ((string lName, object lValue) in aParameters)
                {
                    // AddWithValue infers the SQL type from each value, e.g. a date-time for
                    // @today and an int for @member_id.
                    lCommand.Parameters.AddWithValue(lName, lValue);
                }
                using (Microsoft.Data.SqlClient.SqlDataAdapter lAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter(lCommand))
                {
                    lAdapter.Fill(lReturnValue);
                }
            }
            return lReturnValue;
        }

        private decimal RoundMoney(decimal aAmount)
        {
            return ConnectedUser.RoundMoney(aAmount);
        }
    }

    /// <summary>
    /// Filter input for Search. Any Status value without its own case is handled by the
    /// active-cards default.
    /// </summary>
    public class TurnCardSearch
    {
        public TurnCardStatus Status { get; set; }
        public List<int> OwnerIds { get; set; } = new List<int>();
        public int? MemberId { get; set; }
        public string MembershipSearch { get; set; }
        public bool WithoutOtherValidMembership { get; set; }
        /// <summary>
        /// Used only by AlmostUsedUp, where it is raised to at least 1.
        /// </summary>
        public int MaxVisitsLeft { get; set; } = 2;
        /// <summary>
        /// The day window for ExpiringSoon, ExpiredUnused and UsedUp; negative values become 0.
        /// </summary>
        public int Days { get; set; } = 30;
    }

    /// <summary>
    /// Totals cover every matching card, while Cards holds only the requested page of at most
    /// MaxPageSize entries.
    /// </summary>
    public class TurnCardResult
    {
        public int TotalCards { get; set; }
        public int TotalMembers { get; set; }
        public int TotalVisitsLeft { get; set; }
        public List<TurnCard> Cards { get; set; } = new List<TurnCard>();
    }

    /// <summary>
    /// One page row. VisitsLeft, VisitsUsed and DaysUntilEnd are derived in Search and not read
    /// directly from the database.
    /// </summary>
    public class TurnCard
    {
        public int PaySequence { get; set; }
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public string MemberName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Membership { get; set; } = string.Empty;
        public DateTime Begin { get; set; }
        public DateTime? End { get; set; }
        public int MaxVisits { get; set; }
        public int VisitsLeft { get; set; }
        public int VisitsUsed { get; set; }
        public int? DaysUntilEnd { get; set; }
        public decimal Amount { get; set; }
        public decimal Remainder { get; set; }
        public bool HasOtherValidMembership { get; set; }
    }
}
