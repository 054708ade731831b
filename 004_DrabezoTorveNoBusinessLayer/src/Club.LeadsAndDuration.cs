/*
 * Builds dashboard data for a club from SQL Server: pending-task items for lead meetings, ghost
 * members and repeat no-shows; membership episodes with their durations; a rolling twelve-month
 * duration trend; monthly new-lead counts; and leads grouped by source. Each query method opens
 * its own SqlConnection from ConnectedUser.ConnectionString, passes the club's Id as @OwnerId and
 * fills a DataTable through SqlDataAdapter, which opens and closes the connection itself.
 * GetMembershipDurationTrendData builds on GetMembershipDurationDetail. Most chart methods return
 * an ExpandoObject whose Data property holds a JSON string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer {
    public partial class Club : BaseImageEntity, IImageEntity {

        /// <summary>
        /// Returns one task per uncancelled sale step with a planned date from the current moment
        /// up to midnight seven days after today. For example, if it is 10:30 on day 3, the window
        /// runs from 10:30 on day 3 up to, but not including, 00:00 on day 10.
        /// </summary>
        private List<PendingTaskItem> GetPendingTasks_ScheduledMeetings() {
            var days = 7;
            var resultList = new List<PendingTaskItem>();
            // lNow is the date only, so lTo is midnight. The query's upper bound is exclusive, so
            // meetings planned at exactly that midnight are left out.
            var lNow = ConnectedUser.Now.Date;
            var lTo = lNow.AddDays(days);
            using (var conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new SqlCommand(@"
            SELECT st.sale_id, st.planned_date, st.planned_for_emp_id, st.created_on, s.firstname, s.lastname
            FROM Sales.STSALESTEP st
            JOIN Sales.STSALE s ON s.sale_id = st.sale_id
            WHERE s.owner_id = @OwnerId
              AND st.cancelled = 0
              AND st.planned_date IS NOT NULL
              AND st.planned_date >= @FromDate
              AND st.planned_date < @ToDate;", conn)) {
                cmd.Parameters.AddWithValue("@OwnerId", Id);
                // The lower bound uses the full timestamp, not lNow, so meetings planned earlier
                // today, before the current time, do not appear.
                cmd.Parameters.AddWithValue("@FromDate", ConnectedUser.Now);
                cmd.Parameters.AddWithValue("@ToDate", lTo);
                using (var da = new SqlDataAdapter(cmd)) {
                    var dt = new System.Data.DataTable();
                    da.Fill(dt);
                    foreach (DataRow row in dt.Rows) {
                        var plannedDate = Convert.ToDateTime(row["planned_date"]);
                        // AssignedOn is filled from the step's created_on only when an employee is
                        // assigned; otherwise both assignment fields stay null.
                        resultList.Add(new PendingTaskItem {
                            TaskType = "Meeting",
                            Subject = $"{row["firstname"]} {row["lastname"]}".Trim(),
                            Details = $"Meeting with new lead · {plannedDate:HH:mm}",
                            Due = plannedDate,
                            AssignedToEmpId = row["planned_for_emp_id"] != DBNull.Value ? Convert.ToInt32(row["planned_for_emp_id"]) : (int?)null,
                            AssignedOn = row["planned_for_emp_id"] != DBNull.Value ? Convert.ToDateTime(row["created_on"]) : (DateTime?)null,
                            Source = "Sales.STSALESTEP",   // target source table/view
                            TargetType = "Lead",           // class name of bound object
                            TargetId = Convert.ToInt32(row["sale_id"])
                        });
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Produces at most one aggregate task, covering every member that GetActiveMemberIds
        /// returns but that does not occur in the analytics Items. The task shows how many such
        /// members there are and the summed MRR at risk. An empty list means there are no ghost
        /// members.
        /// </summary>
        private List<PendingTaskItem> GetPendingTasks_GhostMembers() {
            var resultList = new List<PendingTaskItem>();
            var lAnalytics = new MemberCheckInAnalytics(ConnectedUser, Id);
            // A HashSet keeps each membership test constant-time while filtering the active ids.
            var lCheckedInMemberIds = new HashSet<int>(lAnalytics.Items.Select(x => x.MemberId));
            var lGhostMemberIds = lAnalytics.GetActiveMemberIds().Where(id => !lCheckedInMemberIds.Contains(id)).ToList();
            if (lGhostMemberIds.Count > 0) {
                var lTrend = new Trends(ConnectedUser, ConnectedUser.Now, ConnectedUser.Now, Id, false, true);
                var lMrrPerMember = lTrend.GetPerMemberMrr(Id);
                // Members with no entry in the per-member MRR map count as zero. For example,
                // ghosts 5 and 8 with the map {5: 40} give 40.
                var lMrrAtRisk = lGhostMemberIds.Sum(id => lMrrPerMember.TryGetValue(id, out var m) ? m : 0m);
                var lCount = lGhostMemberIds.Count;
                resultList.Add(new PendingTaskItem {
                    TaskType = "Member outreach",
                    Subject = $"Ghost member outreach — {lCount} member{(lCount == 1 ? "" : "s")}",
                    Details = $"Active members with zero check-ins in the last 30 days · {ConnectedUser.RoundMoney(lMrrAtRisk):C} MRR at risk",
                    Due = null,
                    Priority = "Low",
                    AssignedToEmpId = null,
                    Source = "Member.STMEMBERLOG (engagement view)",
                    TargetType = "GhostMemberList",
                    TargetId = 0
                });
            }
            return resultList;
        }

        /// <summary>
        /// Merges each member's subscription payment rows into continuous episodes and returns
        /// those that ended within [fromDate, toDate]. Ordered computes PrevEnd, the running
        /// maximum of all earlier sub_end values, with an open end counted as 9999-12-31. Flagged
        /// starts a new episode when there is no earlier row or the gap exceeds one day. Numbered
        /// turns those flags into episode numbers with a running sum. Episodes takes the earliest
        /// begin and the latest end and marks episodes that contain an open row. Rows ending on day
        /// 31 and starting on day 1 of the next month have DATEDIFF 1 and stay together; a five-day
        /// gap starts episode 2.
        /// </summary>
        public DataTable GetMembershipDurationDetail(DateTime fromDate, DateTime toDate) {
            var dt = new DataTable();
            using (var conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new SqlCommand(@"
            WITH Ordered AS (
                SELECT
                    mp.member_id, mp.sub_begin, mp.sub_end, mp.auto_extend, mp.auto_end, mp.sub_id,
                    MAX(ISNULL(mp.sub_end, '9999-12-31')) OVER (PARTITION BY mp.member_id ORDER BY mp.sub_begin ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING) AS PrevEnd
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.sub_type IN (1, 2)
                  AND s.is_member_active = 1
                  AND mp.deleted IS NULL
                -- Previously excluded sub_end IS NULL rows here. An open/NULL sub_end means this
                -- period is still ongoing, not yet closed out (dbo.f_is_leaver_month treats it the
                -- same way: mp2.sub_end IS NULL counts as still-covering, not a leaver). Dropping
                -- these rows up front meant a still-active member's current open period vanished
                -- from the continuation chain, leaving their PREVIOUS (closed) row looking like a
                -- final, ended episode — a currently-active member miscounted as having left days
                -- after their last renewal actually posted. They must stay in the chain so gap
                -- detection sees them; IsStillOpen below (not this filter) is what now excludes a
                -- genuinely-still-open episode from being reported as ended.
            ),
            Flagged AS (
                SELECT *,
                    CASE WHEN PrevEnd IS NULL OR DATEDIFF(day, PrevEnd, sub_begin) > 1 THEN 1 ELSE 0 END AS IsNewEpisode
                FROM Ordered
            ),
            Numbered AS (
                SELECT *,
                    SUM(IsNewEpisode) OVER (PARTITION BY member_id ORDER BY sub_begin ROWS UNBOUNDED PRECEDING) AS EpisodeNum
                FROM Flagged
            ),
            EpisodeRows AS (
                SELECT *,
                    MAX(sub_begin) OVER (PARTITION BY member_id, EpisodeNum) AS EpisodeLastBegin
                FROM Numbered
            ),
            Episodes AS (
                SELECT
                    member_id, EpisodeNum,
                    MIN(sub_begin) AS StartDate,
                    MAX(sub_end) AS EndDate,
                    -- An episode is only genuinely ended if none of its segments is open: PrevEnd is
                    -- the running maximum of the earlier ends (an open end counts as 9999-12-31), so
                    -- an open segment keeps every later segment in the same episode, and a short line
                    -- inside a longer one no longer splits it (LAG only looked at the previous row).
                    MAX(CASE WHEN sub_end IS NULL THEN 1 ELSE 0 END) AS IsStillOpen
                FROM EpisodeRows
                GROUP BY member_id, EpisodeNum
            )
            SELECT
                e.member_id AS MemberId,
                MAX(CONCAT(m.surname, ' ', m.name)) AS MemberName,
                e.StartDate,
                e.EndDate,
                DATEDIFF(day, e.StartDate, e.EndDate) AS DurationDays,
                MAX(s.description) AS MembershipType
            FROM Episodes e
            JOIN Member.STMEMBER m ON m.member_id = e.member_id
            JOIN Numbered n ON n.member_id = e.member_id AND n.EpisodeNum = e.EpisodeNum AND n.sub_end = e.EndDate
            JOIN Member.STSUB s ON s.sub_id = n.sub_id
            WHERE e.EndDate BETWEEN @FromDate AND @ToDate
              AND e.IsStillOpen = 0
              AND (n.auto_extend = 0 OR n.auto_end IS NOT NULL)
            GROUP BY e.member_id, e.EpisodeNum, e.StartDate, e.EndDate
            ORDER BY e.EndDate DESC;", conn)) {
                // When Id is 0, the query covers every owner listed as active in
                // General.STDBPROFILE instead of a single club.
                cmd.Parameters.AddWithValue("@OwnerId", Id);
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                using (var da = new SqlDataAdapter(cmd)) {
                    // The final SELECT joins back to the row whose sub_end equals the episode end
                    // to get the membership description. It keeps the episode only if that row
                    // does not auto-extend or has an auto_end set. The GROUP BY collapses several
                    // rows that share that end date into one result row, and MAX picks a single
                    // name and description.
                    da.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// For each month from fromDate's month through toDate's month, averages DurationDays over
        /// episodes that ended in the trailing twelve months up to that month's last day. Returns
        /// parallel arrays of labels, rounded averages and episode counts, serialized into Data.
        /// </summary>
        public object GetMembershipDurationTrendData(DateTime fromDate, DateTime toDate) {
            // The start is moved back twelve months so that the first month's window, which
            // reaches a year back, has its full history loaded.
            var dt = GetMembershipDurationDetail(fromDate.AddMonths(-12), toDate);
            var rows = dt.AsEnumerable().Select(row => new { EndDate = Convert.ToDateTime(row["EndDate"]), DurationDays = Convert.ToInt32(row["DurationDays"]) }).ToList();
            var labels = new List<string>();
            var data = new List<decimal>();
            var counts = new List<int>();
            for (var month = new DateTime(fromDate.Year, fromDate.Month, 1); month <= toDate; month = month.AddMonths(1)) {
                // For a month of March, windowEnd is 31 March and windowStart is 1 April of the
                // year before, which gives twelve whole months.
                var windowEnd = new DateTime(month.Year, month.Month, DateTime.DaysInMonth(month.Year, month.Month));
                var windowStart = windowEnd.AddMonths(-12).AddDays(1);
                var endedInWindow = rows.Where(r => r.EndDate.Date >= windowStart && r.EndDate.Date <= windowEnd).ToList();
                labels.Add(month.ToString("MMM yy"));
                // An empty window plots 0, and its count of 0 is what tells it apart from a real
                // average. Math.Round rounds half to even by default, so an average of 182.5
                // becomes 182.
                data.Add(endedInWindow.Count > 0 ? Math.Round((decimal)endedInWindow.Average(r => r.DurationDays), 0) : 0);
                counts.Add(endedInWindow.Count);
            }
            dynamic dyn = new ExpandoObject();
            dyn.Data = CommonHelper.SerializeObject(new { labels = labels.ToArray(), Data = data.ToArray(), counts = counts.ToArray() }, false);
            return dyn;
        }

        /// <summary>
        /// Adds a single aggregate task when any member has three or more uncancelled, unattended
        /// reservations in web-visible calendar groups. The window runs from midnight thirty days
        /// ago up to now. The task's subject holds the number of such members, and no task is added
        /// when there are none.
        /// </summary>
        private List<PendingTaskItem> GetPendingTasks_RepeatNoShows() {
            var resultList = new List<PendingTaskItem>();
            using (var conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new SqlCommand(@"
            SELECT ms.member_id, COUNT(*) AS NoShowCount
            FROM Member.STMEMBERSET ms
            JOIN Planner.STCALENDAR sc ON ms.cal_id = sc.cal_id
            JOIN Planner.STCALENDARGROUP sg ON sc.cal_group_id = sg.cal_group_id
            WHERE sg.owner_id = @OwnerId
              AND sg.visible_web = 1
              AND ms.cancelled = 0
              AND ms.present = 0
              AND sc.start_date >= @FromDate
              AND sc.start_date < @ToDate
            GROUP BY ms.member_id
            HAVING COUNT(*) >= 3;", conn)) {
                cmd.Parameters.AddWithValue("@OwnerId", Id);
                cmd.Parameters.AddWithValue("@FromDate", ConnectedUser.Now.Date.AddDays(-30));
                cmd.Parameters.AddWithValue("@ToDate", ConnectedUser.Now);
                using (var da = new SqlDataAdapter(cmd)) {
                    var dt = new DataTable();
                    da.Fill(dt);
                    if (dt.Rows.Count > 0) {
                        resultList.Add(new PendingTaskItem {
                            TaskType = "Repeat no-shows",
                            Subject = $"Repeated no-shows — {dt.Rows.Count} member{(dt.Rows.Count == 1 ? "" : "s")}",
                            Details = "Missed 3+ reservations in the last 30 days",
                            Due = null,
                            Priority = "Low",
                            AssignedToEmpId = null,
                            Source = "Member.STMEMBERSET",
                            TargetType = "MemberList",
                            TargetId = 0
                        });
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Counts leads created per calendar month with fromDate inclusive and toDate exclusive.
        /// Months without leads are filled with zero so the chart has a continuous series.
        /// </summary>
        public object GetNewLeads(DateTime fromDate, DateTime toDate)
        {
            var dt = new DataTable();

            var sql = @"
            SELECT
                YEAR(created_on) AS YearNo,
                MONTH(created_on) AS MonthNo,
                LEFT(DATENAME(MONTH, created_on),3) + ' ' + RIGHT(CAST(YEAR(created_on) AS VARCHAR(4)),2) AS MonthName,
                COUNT(*) AS LeadCount
            FROM Sales.STSALE
            WHERE
                created_on >= @FromDate
                AND created_on < @ToDate
                AND (owner_id = @OwnerId OR (@OwnerId = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
            GROUP BY
                YEAR(created_on),
                MONTH(created_on),
                DATENAME(MONTH, created_on)
            ORDER BY
                YEAR(created_on),
                MONTH(created_on)";

            using (var conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                cmd.Parameters.AddWithValue("@OwnerId", Id);

                using (var da = new SqlDataAdapter(cmd))
                {
                    da.Fill(dt);

                    // --------------------------------------------------------------
                    // Convert database results into dictionary
                    // Example: {year, month} => LeadCount
                    // --------------------------------------------------------------
                    var resultByMonth = dt.AsEnumerable()
                        .ToDictionary(
                            r => new DateTime(
                                Convert.ToInt32(r["YearNo"]),
                                Convert.ToInt32(r["MonthNo"]),
                                1),
                            r => Convert.ToInt32(r["LeadCount"])
                        );

                    // --------------------------------------------------------------
                    // Build list of all months between fromDate and toDate
                    // --------------------------------------------------------------
                    var monthsList = new List<dynamic>();

                    // Includes each month whose first day falls before toDate. For example,
                    // fromDate on the 15th of January and toDate on the 1st of April yield
                    // January, February and March; a toDate on the 2nd of April would add April
                    // with whatever count was found.
                    for (var d = new DateTime(fromDate.Year, fromDate.Month, 1);
                        d < toDate;
                        d = d.AddMonths(1))
                    {
                        int value;
                        var leads = resultByMonth.TryGetValue(d, out value) ? value : 0;

                        // Anonymous object equivalent
                        monthsList.Add(new { label = d.ToString("MMM yy"), value = leads });
                    }

                    // --------------------------------------------------------------
                    // Build ExpandoObject response
                    // --------------------------------------------------------------
                    dynamic original = new ExpandoObject();
                    original.ChartId = "";
                    original.Data = new { DT = monthsList, Currency = ConnectedUser.Currency };

                    // The anonymous Data object is saved first, then the property is dropped from
                    // the result and reassigned as its serialized JSON string. So callers receive
                    // Data as text holding DT and Currency, not as an object.
                    var data = original.Data;
                    original = CommonHelper.RemoveObjectProperty(original, new[] { "Data" });
                    original.Data = CommonHelper.SerializeObject(data);

                    return original;
                }
            }
        }

        /// <summary>
        /// Returns lead counts per source in the given range. Blank, "-1" and "undefined"
        /// descriptions are relabelled "Unknown", and the grouping then merges them into a single
        /// entry with the summed count. Unlike the other chart methods, the payload sits under a
        /// lowercase data property as an object, not a serialized string, and the dates are
        /// formatted as yyyy-MM-dd.
        /// </summary>
        public object GetLeadsBySource(DateTime fromDate, DateTime toDate) {
            var stats = new SalesLeadsAnalytics(ConnectedUser, fromDate, toDate, Id, "leads_bysource");
            dynamic original = new ExpandoObject();

            original.data = new {
                Items = stats.Select(x => new {
                    name = string.IsNullOrWhiteSpace(x.item_description)
                        || x.item_description == "-1"
                        || x.item_description == "undefined" ? "Unknown" : x.item_description,
                    value = x.Count
                }).GroupBy(x => x.name)
                .Select(g => new { name = g.Key, value = g.Sum(x => x.value) })
                .ToArray(),
                FromDate = fromDate.ToString("yyyy-MM-dd"),
                ToDate = toDate.ToString("yyyy-MM-dd")
            };

            return original;

        }

    }
}
