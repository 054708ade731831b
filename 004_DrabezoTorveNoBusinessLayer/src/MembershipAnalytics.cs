/*
 * Produces membership analytics from SQL Server: a paged list of membership runs, retention
 * cohorts by month of joining, member counts on given days, visit frequency, and visits per
 * check-in club. Each public method builds a WHERE list from LineFilter plus optional club and
 * subscription filters, and composes one multi-statement T-SQL batch around temp tables. It runs
 * that batch through Fill and maps the resulting DataRows to row objects. ConnectedUser supplies
 * the connection string, the current day and money rounding to every method. Because each Fill
 * opens its own connection, the temp tables live only for one batch. RunsSql builds the runs that
 * ListMemberships pages over.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
	// Analytics on memberships. A membership (STMEMBERPAY) belongs to a subscription (STSUB) that is
	// either a fixed duration (sub_type 1) or a number of visits (sub_type 2).
	//
	// In the membership list a row is one run of a membership: consecutive memberships of a fixed
	// duration of the same subscription a member held without a gap are one run, so a renewal counts
	// once. The last line of a run carries its current state (amount, auto extension). A prolonged
	// membership (auto_extend) ends on its prolongation (auto_end) once that lies after its end.
	//
	// The club of a membership is its member's owner (STMEMBER.owner); visits are STMEMBERLOG rows,
	// whatever club they were scanned at.
	public class MembershipAnalytics: BusinessObject
	{
		/// <summary>
		/// ListMemberships clamps the requested page size to between 1 and this value, so aTake 500
		/// fetches 100 rows and aTake 0 fetches 1.
		/// </summary>
		public const int MaxPageSize= 100;

		// A run starting within this many days after the end of a run is its continuation.
		public const int ContinuationDays= 15;

		/// <summary>
		/// This fragment relies on the aliases p for STMEMBERPAY and s for STSUB, so every query
		/// that uses it must join STSUB as s. It drops deleted lines, lines of other subscription
		/// types, lines with member_id of zero or less, and subscriptions whose is_member_active is
		/// not 1.
		/// </summary>
		private const string LineFilter= "p.deleted IS NULL AND p.sub_type IN (1, 2) AND p.member_id > 0 AND s.is_member_active = 1";

		/// <summary>
		/// The stored ConnectedUser is the only source of the connection string, the clock and
		/// money rounding for every method below, so it must be set before any call.
		/// </summary>
		public MembershipAnalytics(ConnectedUser aConnectedUser)
		{
			ConnectedUser= aConnectedUser;
		}

		/// <summary>
		/// Only the date part is used, so comparisons against stored dates ignore the time of day.
		/// </summary>
		private DateTime Today
		{
			get { return ConnectedUser.Now.Date; }
		}

		/// <summary>
		/// Filters payment lines, groups them into runs with RunsSql, counts all matching runs and
		/// members, then returns one page ordered newest start first. A negative aSkip is treated
		/// as 0.
		/// </summary>
		public MembershipListResult ListMemberships(MembershipListSearch aSearch, int aSkip, int aTake)
		{
			var Parameters= new List<(string, object)>{("@today", Today)};
			// These conditions act on single payment lines before runs are built, so a line
			// excluded here cannot extend or join a run.
			var Lines= new List<string>{LineFilter};
			AddOwnerFilter(Lines, aSearch.OwnerIds, "m.owner");
			if (aSearch.MemberId.HasValue)
			{
				Lines.Add("p.member_id = @member_id");
				Parameters.Add(("@member_id", aSearch.MemberId.Value));
			}
			if (aSearch.SubIds != null && aSearch.SubIds.Count > 0)
			{
				// SubIds are integers and are joined straight into the IN list; Distinct removes
				// repeated ids. A null or empty list means no subscription filter.
				Lines.Add("p.sub_id IN (" + string.Join(",", aSearch.SubIds.Distinct()) + ")");
			}
			if (!string.IsNullOrWhiteSpace(aSearch.MembershipSearch))
			{
				// The backslash escape character here matches the escaping done by
				// ContainsPattern, so %, _ and [ in the search text match literally.
				Lines.Add("s.description LIKE @sub_search ESCAPE '\\'");
				Parameters.Add(("@sub_search", ContainsPattern(aSearch.MembershipSearch)));
			}
			if (aSearch.Kind.HasValue)
			{
				// The enum value is cast to its number and compared with sub_type, which
				// LineFilter limits to 1 or 2.
				Lines.Add("p.sub_type = " + ((int)aSearch.Kind.Value).ToString());
			}

			// The constant true condition keeps RunWhere valid when no run filter is given, since
			// it is placed after WHERE twice.
			var RunFilter= new List<string>{"1 = 1"};
			AddDateFilter(RunFilter, Parameters, "r.start_date", ">=", "@started_from", aSearch.StartedFrom);
			AddDateFilter(RunFilter, Parameters, "r.start_date", "<=", "@started_to", aSearch.StartedTo);
			AddDateFilter(RunFilter, Parameters, "r.end_date", ">=", "@ended_from", aSearch.EndedFrom);
			AddDateFilter(RunFilter, Parameters, "r.end_date", "<=", "@ended_to", aSearch.EndedTo);
			// Open runs have a NULL end_date, so any end date bound leaves them out.
			if (aSearch.EndedFrom.HasValue || aSearch.EndedTo.HasValue)
			{
				RunFilter.Add("r.end_date IS NOT NULL");
			}
			if (aSearch.ActiveOn.HasValue)
			{
				// A run counts as active on a day when it starts on or before it and is open or
				// ends on or after it. For example, a run from day 10 to day 20 is active on day
				// 20 but not on day 21.
				RunFilter.Add("r.start_date <= @active_on AND (r.end_date IS NULL OR r.end_date >= @active_on)");
				Parameters.Add(("@active_on", aSearch.ActiveOn.Value.Date));
			}
			string RunWhere= string.Join(" AND ", RunFilter);

			// The check runs on its own connection before the main batch. Without the table, the
			// OUTER APPLY yields one row of typed NULLs so the page query keeps the same columns.
			// With the table, it takes the request with the highest request_id, status 2 or 4,
			// whose stop date falls within the run; an open run counts as ending on 9999-12-31.
			string StopRequest= TableExists("Member.STMEMBERSTOPREQUEST")
				? @"OUTER APPLY (SELECT TOP (1) q.override_reason, q.channel, q.processed_on, q.created_on
                             FROM Member.STMEMBERSTOPREQUEST q
                             WHERE q.member_id = r.member_id AND q.sub_id = r.sub_id AND q.status IN (2, 4)
                               AND q.stop_date >= r.start_date AND q.stop_date <= ISNULL(r.end_date, '9999-12-31')
                             ORDER BY q.request_id DESC) sr"
				: "OUTER APPLY (SELECT CAST(NULL AS nvarchar(500)) AS override_reason, CAST(NULL AS nvarchar(20)) AS channel, CAST(NULL AS datetime) AS processed_on, CAST(NULL AS datetime) AS created_on) sr";

			// The runs are built from all filtered lines of the members; the date filters apply to the runs.
			string Sql= @"
            SET NOCOUNT ON;
            SELECT p.pay_sequence, p.member_id, p.sub_id, p.sub_type, m.owner,
                   CONVERT(date, p.sub_begin) AS b, CONVERT(date, p.sub_end) AS e,
                   p.amount, p.amount + ISNULL(p.pro_rata, 0) + ISNULL(p.options_amount, 0) - ISNULL(p.action_discount, 0) AS full_amount,
                   p.auto_extend, CONVERT(date, p.auto_end) AS auto_end, p.max_visits, p.max_visits_left
            INTO #l
            FROM Member.STMEMBERPAY p
            JOIN Member.STSUB s ON s.sub_id = p.sub_id
            JOIN Member.STMEMBER m ON m.member_id = p.member_id
            WHERE " + string.Join(" AND ", Lines) + @"
            OPTION (MAXDOP 1);

            " + RunsSql("#l", "#r") + @"

            SELECT COUNT(*) AS memberships, COUNT(DISTINCT r.member_id) AS members
            FROM #r r
            WHERE " + RunWhere + @"
            OPTION (MAXDOP 1);

            -- The page is picked first, so the joins and look-ups below only run for its rows.
            SELECT r.run_id, r.member_id, r.sub_id, r.sub_type, r.owner, r.start_date, r.end_date, r.last_end, r.lines,
                   r.last_amount, r.last_full_amount, r.last_b, r.last_e, r.prolongs, r.prolongs_until, r.visits, r.visits_left,
                   LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS member_name,
                   s.description AS sub_name, s.quantity, s.duration_unit, s.pay_period_months, g.description AS group_name,
                   nx.run_id AS next_run_id, nx.sub_id AS next_sub_id, ns.description AS next_sub_name, nx.start_date AS next_start,
                   sr.override_reason, sr.channel, ISNULL(sr.processed_on, sr.created_on) AS stopped_on
            FROM (SELECT r.*
                  FROM #r r
                  WHERE " + RunWhere + @"
                  ORDER BY r.start_date DESC, r.run_id DESC
                  OFFSET " + Math.Max(0, aSkip).ToString() + " ROWS FETCH NEXT " + Math.Min(Math.Max(aTake, 1), MaxPageSize).ToString() + @" ROWS ONLY) r
            JOIN Member.STMEMBER m ON m.member_id = r.member_id
            JOIN Member.STSUB s ON s.sub_id = r.sub_id
            LEFT JOIN Member.STSUBGROUP g ON g.group_id = s.group_id
            OUTER APPLY (SELECT TOP (1) n.run_id, n.sub_id, n.start_date
                         FROM #r n
                         WHERE n.member_id = r.member_id AND n.run_id <> r.run_id AND r.end_date IS NOT NULL
                           AND n.start_date > r.start_date AND n.start_date <= DATEADD(day, " + ContinuationDays.ToString() + @", r.end_date)
                         ORDER BY n.start_date, n.run_id) nx
            LEFT JOIN Member.STSUB ns ON ns.sub_id = nx.sub_id
            " + StopRequest + @"
            ORDER BY r.start_date DESC, r.run_id DESC
            OPTION (MAXDOP 1);";

			// SET NOCOUNT and SELECT INTO return no result sets. That makes the count query
			// Tables[0] and the page query Tables[1].
			using (DataSet Results = Fill(Sql, Parameters.ToArray()))
			{
				// COUNT without GROUP BY always returns one row, so Rows[0] exists even when no
				// run matches.
				DataRow Totals= Results.Tables[0].Rows[0];
				MembershipListResult Result= new MembershipListResult
				{
					TotalMemberships= Convert.ToInt32(Totals["memberships"]),
					TotalMembers= Convert.ToInt32(Totals["members"]),
				};
				foreach (DataRow Row in Results.Tables[1].Rows)
				{
					// start_date is the first line's begin. end_date is NULL for an open run, or
					// is the prolongation end when that is later.
					DateTime Begin= Convert.ToDateTime(Row["start_date"]);
					DateTime? End= NullableDate(Row, "end_date");
					// A NULL amount on the last line becomes 0 rather than failing the conversion.
					decimal Amount= Row["last_amount"] is DBNull ? 0 : Convert.ToDecimal(Row["last_amount"]);
					int Quantity= Row["quantity"] is DBNull ? 0 : Convert.ToInt32(Row["quantity"]);
					// An unknown or non-numeric unit gives null, which MonthlyEquivalent receives
					// as 0.
					TimeTypes.Type? Unit= ParseUnit(Row["duration_unit"]);
					int Kind= Convert.ToInt32(Row["sub_type"]);
					int? Interval= Row["pay_period_months"] is DBNull ? (int?)null : Convert.ToInt32(Row["pay_period_months"]);
					// Status compares with Today. A start after today is future, an end before
					// today is ended, and everything else is running, including open runs.
					// MonthlyPrice is only computed for fixed durations and uses the last line's
					// full amount and dates. NextIsSameType is true only when a following run
					// exists and has the same sub_id.
					Result.Memberships.Add(new MembershipRunRow
					{
						MembershipId= Convert.ToInt32(Row["run_id"]),
						MemberId= Convert.ToInt32(Row["member_id"]),
						MemberName= Text(Row, "member_name"),
						OwnerId= Row["owner"] is DBNull ? 0 : Convert.ToInt32(Row["owner"]),
						SubId= Convert.ToInt32(Row["sub_id"]),
						Membership= Text(Row, "sub_name"),
						Kind= (SubType)Kind,
						Group= Text(Row, "group_name"),
						Start= Begin,
						End= End,
						Prolongs= Convert.ToInt32(Row["prolongs"]) == 1,
						ProlongsUntil= NullableDate(Row, "prolongs_until"),
						Status= Begin > Today ? "future" : (End.HasValue && End.Value < Today) ? "ended" : "running",
						Periods= Convert.ToInt32(Row["lines"]),
						PricePerPeriod= RoundMoney(Amount),
						PeriodQuantity= Quantity,
						PeriodUnit= Unit,
						MonthlyPrice= Kind == 1
							? (decimal?)RoundMoney(Trends.MonthlyEquivalent(Row["last_full_amount"] is DBNull ? 0 : Convert.ToDecimal(Row["last_full_amount"]), Convert.ToDateTime(Row["last_b"]), NullableDate(Row, "last_e"), Interval, Quantity, (int?)Unit ?? 0))
							: null,
						PaymentIntervalMonths= Interval,
						// visits is NULL for memberships without a counter; a counter out of visits reads as zero.
						Visits= Row["visits"] is DBNull ? (int?)null : Convert.ToInt32(Row["visits"]),
						VisitsLeft= Row["visits_left"] is DBNull ? (int?)null : Math.Max(0, Convert.ToInt32(Row["visits_left"])),
						NextMembershipId= Row["next_run_id"] is DBNull ? (int?)null : Convert.ToInt32(Row["next_run_id"]),
						NextMembership= Text(Row, "next_sub_name"),
						NextStart= NullableDate(Row, "next_start"),
						NextIsSameType= !(Row["next_sub_id"] is DBNull) && Convert.ToInt32(Row["next_sub_id"]) == Convert.ToInt32(Row["sub_id"]),
						StoppedOn= NullableDate(Row, "stopped_on"),
						StopReason= Text(Row, "override_reason"),
						StopChannel= Text(Row, "channel"),
					});
				}
				return Result;
			}
		}

		// Groups the lines in aLines into runs per member and subscription, written to aRuns. A line
		// starts a new run when it is a visit counter or does not touch the end of the lines before it.
		// The ordering column (b) is not unique, so the running aggregates use ROWS, ordered by b and
		// pay_sequence.
		private static string RunsSql(string aLines, string aRuns)
		{
			// Lines are ordered by b then pay_sequence within each member and subscription. m
			// keeps the running maximum end, with open ends as 9999-12-31. o takes the previous
			// row's maximum. f starts a run on every visit line, on the first line, and where that
			// maximum is before b minus one day. A line from day 1 to day 30 followed by one from
			// day 31 continues the run; a line starting on day 32 does not. run_no numbers the
			// runs, and LEAD with a default of 1 marks the final line. run_id is the first line's
			// pay_sequence, and last_end is NULL when any line is open.
			return @"
            CREATE CLUSTERED INDEX IX_lines ON " + aLines + @" (member_id, sub_id, b, pay_sequence) WITH (MAXDOP = 1);

            ;WITH m AS (
                SELECT l.*, MAX(ISNULL(l.e, '9999-12-31')) OVER (PARTITION BY l.member_id, l.sub_id ORDER BY l.b, l.pay_sequence ROWS UNBOUNDED PRECEDING) AS run_max
                FROM " + aLines + @" l),
            o AS (
                SELECT m.*, LAG(m.run_max) OVER (PARTITION BY m.member_id, m.sub_id ORDER BY m.b, m.pay_sequence) AS prev_end
                FROM m),
            f AS (
                SELECT o.*, CASE WHEN o.sub_type = 2 OR o.prev_end IS NULL OR o.prev_end < DATEADD(day, -1, o.b) THEN 1 ELSE 0 END AS new_run
                FROM o),
            g AS (
                -- new_run = 1 on the first line of a membership; the last line is the one before the next new_run (or the last one).
                SELECT f.*, SUM(f.new_run) OVER (PARTITION BY f.member_id, f.sub_id ORDER BY f.b, f.pay_sequence ROWS UNBOUNDED PRECEDING) AS run_no,
                            LEAD(f.new_run, 1, 1) OVER (PARTITION BY f.member_id, f.sub_id ORDER BY f.b, f.pay_sequence) AS last_line
                FROM f),
            a AS (
                SELECT MAX(CASE WHEN new_run = 1 THEN pay_sequence END) AS run_id, member_id, sub_id, MAX(sub_type) AS sub_type, MAX(owner) AS owner,
                       MIN(b) AS start_date,
                       CASE WHEN MAX(CASE WHEN e IS NULL THEN 1 ELSE 0 END) = 1 THEN NULL ELSE MAX(e) END AS last_end,
                       COUNT(*) AS lines,
                       MAX(CASE WHEN last_line = 1 THEN amount END) AS last_amount,
                       MAX(CASE WHEN last_line = 1 THEN full_amount END) AS last_full_amount,
                       MAX(CASE WHEN last_line = 1 THEN b END) AS last_b,
                       MAX(CASE WHEN last_line = 1 THEN e END) AS last_e,
                       MAX(CASE WHEN last_line = 1 AND sub_type = 1 AND auto_extend = 1 THEN 1 ELSE 0 END) AS prolongs,
                       MAX(CASE WHEN last_line = 1 AND sub_type = 1 AND auto_extend = 1 THEN auto_end END) AS prolongs_until,
                       SUM(CASE WHEN sub_type = 2 THEN max_visits END) AS visits,
                       SUM(CASE WHEN sub_type = 2 THEN max_visits_left END) AS visits_left
                FROM g
                GROUP BY member_id, sub_id, run_no)
            -- A membership that prolongs ends on the end of its prolongation (a fixed duration or a stop), or has no end yet.
            SELECT a.run_id, a.member_id, a.sub_id, a.sub_type, a.owner, a.start_date, a.last_end, a.lines, a.last_amount,
                   a.last_full_amount, a.last_b, a.last_e, a.prolongs, a.prolongs_until, a.visits, a.visits_left,
                   CASE WHEN a.last_end IS NULL THEN NULL
                        WHEN a.prolongs = 1 AND a.prolongs_until IS NULL THEN NULL
                        WHEN a.prolongs = 1 AND a.prolongs_until > a.last_end THEN a.prolongs_until
                        ELSE a.last_end END AS end_date
            INTO " + aRuns + @"
            FROM a
            OPTION (MAXDOP 1);
            CREATE CLUSTERED INDEX IX_runs ON " + aRuns + @" (member_id, start_date) WITH (MAXDOP = 1);";
		}
		// Cohorts by month of joining. A member's lines that touch or overlap form one period of
		// activity; a period starting in the range is a join, with the subscription and club of its
		// first line. A joiner is kept at month M when one of its periods is running M months after
		// joining; joins less than M months ago are not known yet and stay out of the retention.
		public List<MembershipCohortRow> GetCohorts(DateTime aFromMonth, DateTime aToMonth, List<int> aOwnerIds, List<int> aSubIds)
		{
			// Both bounds are widened to whole months. From becomes the first day of aFromMonth.
			DateTime From= new DateTime(aFromMonth.Year, aFromMonth.Month, 1);
			// Moving to the first day of the next month and back one day gives the last day of
			// aToMonth, for example 31 for March or 28 or 29 for February.
			DateTime To= new DateTime(aToMonth.Year, aToMonth.Month, 1).AddMonths(1).AddDays(-1);
			var Lines= new List<string>{LineFilter};
			AddOwnerFilter(Lines, aOwnerIds, "m.owner");
			// This filter applies only to the subscription of the joining line. Periods and
			// retention still use every subscription the member held.
			string SubFilter= aSubIds != null && aSubIds.Count > 0 ? " AND j.sub_id IN (" + string.Join(",", aSubIds.Distinct()) + ")" : string.Empty;

			// Lines are loaded up to 12 months past @to so the 12-month checkpoint of the latest
			// joins can be tested. In o, the maximum end excludes the current row, and lines
			// meeting within one day merge into one period. Each join takes the subscription and
			// club of its first line, using the lowest pay_sequence on equal begins. a1 to a12
			// test whether any period covers the checkpoint day, and t12 whether a line of the
			// joined subscription covers the 12-month day. k counts joiners whose checkpoint is on
			// or before today, and r counts those of them active then. A member who joined four
			// months ago counts in k1 and k3 but not k6.
			string Sql= @"
            SET NOCOUNT ON;
            SELECT p.pay_sequence, p.member_id, p.sub_id, m.owner, CONVERT(date, p.sub_begin) AS b, ISNULL(CONVERT(date, p.sub_end), '9999-12-31') AS e
            INTO #l
            FROM Member.STMEMBERPAY p
            JOIN Member.STSUB s ON s.sub_id = p.sub_id
            JOIN Member.STMEMBER m ON m.member_id = p.member_id
            WHERE " + string.Join(" AND ", Lines) + @"
              AND p.sub_begin <= DATEADD(month, 12, @to);
            CREATE CLUSTERED INDEX IX_l ON #l (member_id, b);

            -- Periods of activity per member: lines that touch or overlap form one period.
            ;WITH o AS (
                SELECT l.*, MAX(l.e) OVER (PARTITION BY l.member_id ORDER BY l.b, l.pay_sequence ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING) AS prev_end
                FROM #l l),
            g AS (
                SELECT o.*, SUM(CASE WHEN o.prev_end IS NULL OR o.prev_end < DATEADD(day, -1, o.b) THEN 1 ELSE 0 END)
                            OVER (PARTITION BY o.member_id ORDER BY o.b, o.pay_sequence ROWS UNBOUNDED PRECEDING) AS isl
                FROM o)
            SELECT member_id, isl, MIN(b) AS s, MAX(e) AS e
            INTO #i
            FROM g
            GROUP BY member_id, isl;
            CREATE CLUSTERED INDEX IX_i ON #i (member_id, s);

            SELECT i.member_id, i.s AS joined, j.sub_id, j.owner,
                   DATEADD(month, 1, i.s) AS d1, DATEADD(month, 3, i.s) AS d3, DATEADD(month, 6, i.s) AS d6, DATEADD(month, 12, i.s) AS d12
            INTO #j0
            FROM #i i
            CROSS APPLY (SELECT TOP (1) l.sub_id, l.owner FROM #l l WHERE l.member_id = i.member_id AND l.b = i.s ORDER BY l.pay_sequence) j
            WHERE i.s BETWEEN @from AND @to" + SubFilter + @";

            SELECT j.*,
                   CASE WHEN EXISTS (SELECT 1 FROM #i x WHERE x.member_id = j.member_id AND x.s <= j.d1 AND x.e >= j.d1) THEN 1 ELSE 0 END AS a1,
                   CASE WHEN EXISTS (SELECT 1 FROM #i x WHERE x.member_id = j.member_id AND x.s <= j.d3 AND x.e >= j.d3) THEN 1 ELSE 0 END AS a3,
                   CASE WHEN EXISTS (SELECT 1 FROM #i x WHERE x.member_id = j.member_id AND x.s <= j.d6 AND x.e >= j.d6) THEN 1 ELSE 0 END AS a6,
                   CASE WHEN EXISTS (SELECT 1 FROM #i x WHERE x.member_id = j.member_id AND x.s <= j.d12 AND x.e >= j.d12) THEN 1 ELSE 0 END AS a12,
                   CASE WHEN EXISTS (SELECT 1 FROM #l x WHERE x.member_id = j.member_id AND x.sub_id = j.sub_id AND x.b <= j.d12 AND x.e >= j.d12) THEN 1 ELSE 0 END AS t12
            INTO #j
            FROM #j0 j;

            SELECT DATEFROMPARTS(YEAR(joined), MONTH(joined), 1) AS cohort, sub_id, owner,
                   COUNT(*) AS joiners,
                   SUM(CASE WHEN d1 <= @today THEN 1 ELSE 0 END) AS k1, SUM(CASE WHEN d1 <= @today THEN a1 ELSE 0 END) AS r1,
                   SUM(CASE WHEN d3 <= @today THEN 1 ELSE 0 END) AS k3, SUM(CASE WHEN d3 <= @today THEN a3 ELSE 0 END) AS r3,
                   SUM(CASE WHEN d6 <= @today THEN 1 ELSE 0 END) AS k6, SUM(CASE WHEN d6 <= @today THEN a6 ELSE 0 END) AS r6,
                   SUM(CASE WHEN d12 <= @today THEN 1 ELSE 0 END) AS k12, SUM(CASE WHEN d12 <= @today THEN a12 ELSE 0 END) AS r12,
                   SUM(CASE WHEN d12 <= @today THEN t12 ELSE 0 END) AS s12
            FROM #j
            GROUP BY DATEFROMPARTS(YEAR(joined), MONTH(joined), 1), sub_id, owner;";

			using (DataSet Results = Fill(Sql, new[] { ("@from", (object)From), ("@to", (object)To), ("@today", (object)Today) }))
			{
				var Result= new List<MembershipCohortRow>();
				// Only the final grouped SELECT returns rows, so the batch yields a single table.
				foreach (DataRow Row in Results.Tables[0].Rows)
				{
					Result.Add(new MembershipCohortRow
					{
						Cohort= Convert.ToDateTime(Row["cohort"]),
						SubId= Convert.ToInt32(Row["sub_id"]),
						OwnerId= Row["owner"] is DBNull ? 0 : Convert.ToInt32(Row["owner"]),
						Joiners= Convert.ToInt32(Row["joiners"]),
						Known1= Convert.ToInt32(Row["k1"]), Active1= Convert.ToInt32(Row["r1"]),
						Known3= Convert.ToInt32(Row["k3"]), Active3= Convert.ToInt32(Row["r3"]),
						Known6= Convert.ToInt32(Row["k6"]), Active6= Convert.ToInt32(Row["r6"]),
						Known12= Convert.ToInt32(Row["k12"]), Active12= Convert.ToInt32(Row["r12"]),
						SameType12= Convert.ToInt32(Row["s12"]),
					});
				}
				return Result;
			}
		}

		// Members with a line running on each of the given days, per subscription and club, with totals
		// per club (sub_id 0), per subscription (owner -1) and over all (both).
		public List<MembershipMixRow> GetMix(IList<DateTime> aDays, List<int> aOwnerIds)
		{
			var Lines= new List<string>{LineFilter};
			AddOwnerFilter(Lines, aOwnerIds, "m.owner");
			// Each day gets its index as k and its own parameter. Two days give "(0, @d0), (1,
			// @d1)". aDays must hold at least one day, because the VALUES list it builds cannot be
			// empty.
			string Values= string.Join(", ", aDays.Select(delegate(DateTime d, int i) { return "(" + i + ", @d" + i + ")"; }));
			// The parameter names and indexes match those in Values because both come from the
			// same position i.
			var Parameters= aDays.Select(delegate(DateTime d, int i) { return ("@d" + i, (object)d.Date); }).ToArray();
			// A line runs on a day when it begins before the start of the next day and has no end
			// or ends on or after that day. This also catches begins with a time on the day
			// itself. COUNT DISTINCT counts a member with several lines once. The four UNION ALL
			// blocks give per subscription and club, per club with sub_id 0, over all with 0 and
			// -1, and per subscription with owner -1.
			string Sql= @"
            SET NOCOUNT ON;
            SELECT d.k, p.member_id, p.sub_id, m.owner
            INTO #a
            FROM Member.STMEMBERPAY p
            JOIN Member.STSUB s ON s.sub_id = p.sub_id
            JOIN Member.STMEMBER m ON m.member_id = p.member_id
            JOIN (VALUES " + Values + @") d(k, dt) ON p.sub_begin < DATEADD(day, 1, d.dt) AND (p.sub_end IS NULL OR p.sub_end >= d.dt)
            WHERE " + string.Join(" AND ", Lines) + @";

            SELECT k, sub_id, owner, COUNT(DISTINCT member_id) AS members FROM #a GROUP BY k, sub_id, owner
            UNION ALL
            SELECT k, 0, owner, COUNT(DISTINCT member_id) FROM #a GROUP BY k, owner
            UNION ALL
            SELECT k, 0, -1, COUNT(DISTINCT member_id) FROM #a GROUP BY k
            UNION ALL
            SELECT k, sub_id, -1, COUNT(DISTINCT member_id) FROM #a GROUP BY k, sub_id;";
			using (DataSet Results = Fill(Sql, Parameters))
			{
				var Result= new List<MembershipMixRow>();
				foreach (DataRow Row in Results.Tables[0].Rows)
				{
					Result.Add(new MembershipMixRow
					{
						DayIndex= Convert.ToInt32(Row["k"]),
						SubId= Convert.ToInt32(Row["sub_id"]),
						OwnerId= Row["owner"] is DBNull ? 0 : Convert.ToInt32(Row["owner"]),
						Members= Convert.ToInt32(Row["members"]),
					});
				}
				return Result;
			}
		}

		// Visits and member days per club and subscription, visits per member and subscription first so a
		// member with two memberships of the same type is not counted twice in his visits.
		public List<MembershipVisitRow> GetVisitFrequency(DateTime aFrom, DateTime aTo, List<int> aOwnerIds, List<int> aSubIds)
		{
			// Only lines that overlap the range from @from to @to are loaded, and their dates are
			// clipped to the range in the SQL.
			var Lines= new List<string>{LineFilter, "p.sub_begin <= @to", "(p.sub_end IS NULL OR p.sub_end >= @from)"};
			AddOwnerFilter(Lines, aOwnerIds, "m.owner");
			if (aSubIds != null && aSubIds.Count > 0)
			{
				Lines.Add("p.sub_id IN (" + string.Join(",", aSubIds.Distinct()) + ")");
			}

			// Overlapping lines are merged per member and subscription before counting days (gaps-and-islands),
			// so extensions and overlapping packages are not counted twice.
			string Sql= @"
            SET NOCOUNT ON;
            SELECT p.pay_sequence, p.member_id, p.sub_id, m.owner,
                   CASE WHEN p.sub_begin < @from THEN @from ELSE CONVERT(date, p.sub_begin) END AS b,
                   CASE WHEN p.sub_end IS NULL OR p.sub_end > @to THEN @to ELSE CONVERT(date, p.sub_end) END AS e
            INTO #l
            FROM Member.STMEMBERPAY p
            JOIN Member.STSUB s ON s.sub_id = p.sub_id
            JOIN Member.STMEMBER m ON m.member_id = p.member_id
            WHERE " + string.Join(" AND ", Lines) + @";

            -- Days per member and type, overlapping lines merged.
            ;WITH o AS (
                SELECT l.*, MAX(l.e) OVER (PARTITION BY l.member_id, l.sub_id ORDER BY l.b, l.pay_sequence ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING) AS prev_end
                FROM #l l),
            g AS (
                SELECT o.*, SUM(CASE WHEN o.prev_end IS NULL OR o.prev_end < DATEADD(day, -1, o.b) THEN 1 ELSE 0 END)
                            OVER (PARTITION BY o.member_id, o.sub_id ORDER BY o.b, o.pay_sequence ROWS UNBOUNDED PRECEDING) AS isl
                FROM o),
            i AS (
                SELECT member_id, sub_id, MAX(owner) AS owner, DATEDIFF(day, MIN(b), MAX(e)) + 1 AS days
                FROM g GROUP BY member_id, sub_id, isl)
            SELECT member_id, sub_id, MAX(owner) AS owner, SUM(days) AS days
            INTO #d
            FROM i GROUP BY member_id, sub_id;

            SELECT DISTINCT l.member_id, l.visit_day, mp.sub_id
            INTO #v
            FROM Member.STMEMBERLOG l WITH (NOLOCK)
            JOIN Member.STMEMBERPAY mp WITH (NOLOCK) ON mp.pay_sequence = l.pay_sequence
            WHERE l.visit_day BETWEEN @from AND @to
              AND ISNULL(l.child_member_id, 0) <= 0
              AND " + CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status") + @";

            SELECT d.sub_id, d.owner, COUNT(*) AS members, SUM(d.days) AS member_days,
                   SUM(ISNULL(v.visits, 0)) AS visits,
                   SUM(CASE WHEN ISNULL(v.visits, 0) = 0 THEN 1 ELSE 0 END) AS without_visit
            FROM #d d
            LEFT JOIN (SELECT member_id, sub_id, COUNT(*) AS visits FROM #v GROUP BY member_id, sub_id) v
                   ON v.member_id = d.member_id AND v.sub_id = d.sub_id
            GROUP BY d.sub_id, d.owner;";
			using (DataSet Results = Fill(Sql, new[] { ("@from", (object)aFrom.Date), ("@to", (object)aTo.Date) }))
			{
				var Result= new List<MembershipVisitRow>();
				foreach (DataRow Row in Results.Tables[0].Rows)
				{
					Result.Add(new MembershipVisitRow
					{
						SubId= Convert.ToInt32(Row["sub_id"]),
						OwnerId= Row["owner"] is DBNull ? 0 : Convert.ToInt32(Row["owner"]),
						Members= Convert.ToInt32(Row["members"]),
						MemberDays= Convert.ToInt32(Row["member_days"]),
						Visits= Convert.ToInt32(Row["visits"]),
						MembersWithoutVisit= Convert.ToInt32(Row["without_visit"]),
					});
				}
				return Result;
			}
		}

		// Visits (distinct member days) and members per subscription and the club they checked in at.
		// With a membership given, only its line counts and, for a fixed duration, the later lines of the
		// same member and subscription.
		public List<MembershipClubUsageRow> GetUsageByClub(DateTime aFrom, DateTime aTo, List<int> aOwnerIds, List<int> aSubIds, int? aMembershipId = null)
		{
			// The owner filter applies to the member's club, m.owner, while the results are
			// grouped by the check-in club, l.owner_id.
			var Lines= new List<string>{"l.visit_day BETWEEN @from AND @to", "ISNULL(l.child_member_id, 0) <= 0",
				CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status"), LineFilter};
			var Parameters= new List<(string, object)>{("@from", aFrom.Date), ("@to", aTo.Date)};
			AddOwnerFilter(Lines, aOwnerIds, "m.owner");
			if (aSubIds != null && aSubIds.Count > 0)
			{
				Lines.Add("p.sub_id IN (" + string.Join(",", aSubIds.Distinct()) + ")");
			}
			string ConsecutiveMembership= string.Empty;
			if (aMembershipId.HasValue)
			{
				// This is an inner join. Log rows whose line is outside the chosen set drop out,
				// and an id that matches no line gives an empty result. The f.sub_type condition
				// decides whether later lines of the same member and subscription are included.
				ConsecutiveMembership= @"
            JOIN (SELECT x.pay_sequence FROM Member.STMEMBERPAY x
                  JOIN Member.STMEMBERPAY f ON f.pay_sequence = @membership_id
                  WHERE x.member_id = f.member_id AND x.sub_id = f.sub_id AND x.deleted IS NULL AND x.sub_begin >= f.sub_begin
                    AND (f.sub_type = 1 OR x.pay_sequence = f.pay_sequence)) rl ON rl.pay_sequence = p.pay_sequence";
				Parameters.Add(("@membership_id", aMembershipId.Value));
			}
			// Concatenating member and day makes several check-ins by one member on one day count
			// as one visit per subscription and club.
			string Sql= @"
            SELECT p.sub_id, l.owner_id AS checkin_owner, COUNT(DISTINCT CONCAT(l.member_id, '|', l.visit_day)) AS visits,
                   COUNT(DISTINCT l.member_id) AS members
            FROM Member.STMEMBERLOG l WITH (NOLOCK)
            JOIN Member.STMEMBERPAY p WITH (NOLOCK) ON p.pay_sequence = l.pay_sequence
            JOIN Member.STSUB s ON s.sub_id = p.sub_id
            JOIN Member.STMEMBER m ON m.member_id = p.member_id" + ConsecutiveMembership + @"
            WHERE " + string.Join(" AND ", Lines) + @"
            GROUP BY p.sub_id, l.owner_id;";
			using (DataSet Results = Fill(Sql, Parameters.ToArray()))
			{
				var Result= new List<MembershipClubUsageRow>();
				foreach (DataRow Row in Results.Tables[0].Rows)
				{
					Result.Add(new MembershipClubUsageRow
					{
						SubId= Convert.ToInt32(Row["sub_id"]),
						CheckInOwnerId= Row["checkin_owner"] is DBNull ? 0 : Convert.ToInt32(Row["checkin_owner"]),
						Visits= Convert.ToInt32(Row["visits"]),
						Members= Convert.ToInt32(Row["members"]),
					});
				}
				return Result;
			}
		}

		/// <summary>
		/// Accepts any value whose string form parses as an integer defined in TimeTypes.Type, so
		/// both the number 3 and the text "3" work when 3 is defined. Other text, numbers outside
		/// the enum and DBNull give null.
		/// </summary>
		private static TimeTypes.Type? ParseUnit(object aValue)
		{
			if (!(aValue is DBNull) && int.TryParse(Convert.ToString(aValue), out int Number) && Enum.IsDefined(typeof(TimeTypes.Type), Number))
				return (TimeTypes.Type)Number;
			return null;
		}

		/// <summary>
		/// A null or empty list adds nothing, so every club is included. The ids are integers and
		/// are joined straight into the IN list.
		/// </summary>
		private static void AddOwnerFilter(List<string> aWhere, List<int> aOwnerIds, string aColumn)
		{
			if (aOwnerIds != null && aOwnerIds.Count > 0)
			{
				aWhere.Add(aColumn + " IN (" + string.Join(",", aOwnerIds.Distinct()) + ")");
			}
		}

		/// <summary>
		/// Each bound is optional. When a value is given, the condition and its parameter are added
		/// together so the placeholder always has a value. The time part is dropped.
		/// </summary>
		private static void AddDateFilter(List<string> aWhere, List<(string, object)> aParameters, string aColumn, string aOperator, string aName, DateTime? aValue)
		{
			if (!aValue.HasValue)
				return;
			aWhere.Add(aColumn + " " + aOperator + " " + aName);
			aParameters.Add((aName, aValue.Value.Date));
		}

		/// <summary>
		/// OBJECT_ID returns NULL when the name does not resolve, which reads as false. The check
		/// uses its own connection with a 30-second timeout.
		/// </summary>
		private bool TableExists(string aName)
		{
			using (SqlConnection Connection= new SqlConnection(ConnectedUser.ConnectionString))
			using (SqlCommand Command= new SqlCommand("SELECT OBJECT_ID(@name)", Connection) { CommandTimeout= 30 })
			{
				Command.Parameters.AddWithValue("@name", aName);
				Connection.Open();
				object Result= Command.ExecuteScalar();
				return Result != null && !(Result is DBNull);
			}
		}

		private static DateTime? NullableDate(DataRow aRow, string aColumn)
		{
			return aRow[aColumn] is DBNull ? (DateTime?)null : Convert.ToDateTime(aRow[aColumn]);
		}

		/// <summary>
		/// DBNull and values that convert to null give an empty string, and surrounding spaces are
		/// trimmed.
		/// </summary>
		private static string Text(DataRow aRow, string aColumn)
		{
			return aRow[aColumn] is DBNull ? string.Empty : Convert.ToString(aRow[aColumn])?.Trim() ?? string.Empty;
		}

		private static string ContainsPattern(string aText)
		{
			// Backslashes are doubled first, so the backslashes added before %, _ and [ are not
			// doubled again. The input "50%_x" becomes "%50\%\_x%".
			string Escaped= aText.Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[");
			return "%" + Escaped + "%";
		}

		/// <summary>
		/// Each call opens its own connection, so temp tables created by the batch vanish when it
		/// closes. Parameter types come from AddWithValue. Every result set that returns rows
		/// becomes the next table of the DataSet, in order. The timeout is 120 seconds.
		/// </summary>
		private DataSet Fill(string aQuery, params (string aName, object aValue)[] aParameters)
		{
			DataSet Result= new DataSet();
			using (SqlConnection Connection= new SqlConnection(ConnectedUser.ConnectionString))
			using (SqlCommand Command= new SqlCommand(aQuery, Connection) { CommandTimeout= 120 })
			{
				foreach (var LParameter in aParameters)
				{
					Command.Parameters.AddWithValue(LParameter.aName, LParameter.aValue);
				}
				using (SqlDataAdapter Adapter= new SqlDataAdapter(Command))
				{
					Adapter.Fill(Result);
					return Result;
				}
			}
		}

		private decimal RoundMoney(decimal aAmount)
		{
			// All money values in the results pass through the connected user's rounding, so they
			// follow its settings.
			return ConnectedUser.RoundMoney(aAmount);
		}
	}
}
