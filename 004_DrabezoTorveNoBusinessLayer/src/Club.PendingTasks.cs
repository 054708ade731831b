/*
 * Supplies a club dashboard with SQL Server aggregates and a ranked pending-task list. The
 * reporting queries are scoped to the club's Id or, when that Id is 0, to every owner marked
 * active in General.STDBPROFILE; the lead queries match the Id only. GetPendingTasksData loads the
 * lead SLA setting and the club's opening windows once and hands them to both lead gatherers. It
 * then merges their items with those of the other gatherers, filters by assignee, fills in
 * priority and overdue days, and sorts. Lead deadlines and elapsed time are measured in opening
 * hours, with GetClubAccessWindow choosing each day's window. The direct-debit gatherer reuses
 * GetOutstandingBalanceDetail instead of running its own query.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer {
    public partial class Club
    : BaseImageEntity, IImageEntity, IEntity {

        /// <summary>
        /// Returns reservation counts per activity type for the given date window.
        /// Columns: ActivityType, Reservations, SessionsOffered, UniqueMembers
        /// </summary>
        public System.Data.DataTable GetReservationsPerActivityType(DateTime fromDate, DateTime toDate) {
            // Filled by the adapter and returned after the command and connection are disposed;
            // the rows are already loaded by then.
            DataTable lDataTable = new DataTable();
            using (var lConn = new SqlConnection(ConnectedUser.ConnectionString)) {
                // The upper bound is one day past toDate and BETWEEN is inclusive, so a toDate at
                // midnight admits sessions starting up to and including the following midnight.
                // Rows with a null plan_set_id are grouped together under 'Unknown'.
                // SessionsOffered counts only calendar items that have at least one non-cancelled
                // booking, because the rows come from the bookings table.
                const string lQuery = @"
            SELECT
                ISNULL(sc.plan_set_id, 'Unknown') AS ActivityType,
                COUNT(*) AS Reservations,
                COUNT(DISTINCT sc.cal_id) AS SessionsOffered,
                COUNT(DISTINCT ms.member_id) AS UniqueMembers
            FROM Member.STMEMBERSET ms
            JOIN Planner.STCALENDAR sc ON ms.cal_id = sc.cal_id
            JOIN Planner.STCALENDARGROUP sg ON sc.cal_group_id = sg.cal_group_id
            WHERE (sg.owner_id = @OwnerId OR (@OwnerId = 0 AND sg.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND sg.visible_web = 1
              AND ms.cancelled = 0
              AND sc.start_date BETWEEN @FromDate AND DATEADD(DAY,1,@ToDate)
            GROUP BY sc.plan_set_id
            ORDER BY Reservations DESC;";

                using (SqlCommand lCmd = new SqlCommand(lQuery, lConn)) {
                    // Passing an Id of 0 switches the WHERE clause to all active owners instead of
                    // one club.
                    lCmd.Parameters.AddWithValue("@OwnerId", Id);
                    lCmd.Parameters.AddWithValue("@FromDate", fromDate);
                    lCmd.Parameters.AddWithValue("@ToDate", toDate);

                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCmd)) {
                        // Fill opens and closes the connection itself when it is passed closed, so
                        // no explicit Open is needed.
                        lAdapter.Fill(lDataTable);
                        return lDataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Returns per-class-type attendance: total attended bookings and distinct sessions held
        /// in the given date window.
        /// </summary>
        public List<ClassTypeAttendance> GetClassTypeAttendanceData(DateTime fromDate, DateTime toDate) {
            DataTable lDataTable = new DataTable();
            using (var lConn = new SqlConnection(ConnectedUser.ConnectionString)) {
                // Uses the same joins and date bounds as GetReservationsPerActivityType but groups
                // by the calendar group description. Attendees therefore counts non-cancelled
                // bookings, not check-ins.
                const string lQuery = @"
            SELECT
                sg.cal_group_description AS ClassType,
                COUNT(*) AS Attendees,
                COUNT(DISTINCT sc.cal_id) AS OccurrencesInWindow
            FROM Member.STMEMBERSET ms
            JOIN Planner.STCALENDAR sc ON ms.cal_id = sc.cal_id
            JOIN Planner.STCALENDARGROUP sg ON sc.cal_group_id = sg.cal_group_id
            WHERE (sg.owner_id = @OwnerId OR (@OwnerId = 0 AND sg.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND sg.visible_web = 1
              AND ms.cancelled = 0
              AND sc.start_date BETWEEN @FromDate AND DATEADD(DAY,1,@ToDate)
            GROUP BY sg.cal_group_description
            ORDER BY Attendees DESC;";

                using (SqlCommand lCmd = new SqlCommand(lQuery, lConn)) {
                    lCmd.Parameters.AddWithValue("@OwnerId", Id);
                    lCmd.Parameters.AddWithValue("@FromDate", fromDate);
                    lCmd.Parameters.AddWithValue("@ToDate", toDate);

                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCmd)) {
                        lAdapter.Fill(lDataTable);
                        // Each row becomes a ClassTypeAttendance; the counts come back from SQL as
                        // integers and are converted with Convert.ToInt32.
                        return lDataTable.AsEnumerable().Select(r => new ClassTypeAttendance {
                            ClassType = r["ClassType"].ToString(),
                            Attendees = Convert.ToInt32(r["Attendees"]),
                            OccurrencesInWindow = Convert.ToInt32(r["OccurrencesInWindow"])
                        }).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Total subscription revenue in the period from non-deleted STMEMBERPAY rows for subscriptions and
        /// turncards (sub_type 1 = Subscription, 2 = Turncard). Costs (sub_type 3) are not subscription
        /// revenue to spread over the visits. Amount includes pro_rata, options and deduplicates by
        /// subscription, with action_discount deducted.
        /// </summary>
        public decimal GetTotalSubscriptionRevenueInPeriod(DateTime fromDate, DateTime toDate) {
            // The CTE collapses every pay row that shares member, subscription and period into one
            // row holding the largest net amount. For example, rows netting 55 (50 + 10 options −
            // 5 discount) and 50 count once, as 55. Unlike the booking queries, the window is
            // inclusive on sub_begin with no extra day added. ISNULL makes an empty period return
            // 0 rather than NULL.
            const string lQuery = @"
            ;WITH Deduped AS (
                SELECT
                    mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end,
                    MAX(mp.amount + ISNULL(mp.pro_rata, 0) + ISNULL(mp.options_amount, 0) - ISNULL(mp.action_discount, 0)) AS Amount
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  -- Subscriptions and turncards only: costs (sub_type 3) are no subscription
                  -- revenue to spread over the visits (Robin, 08/10/2026)
                  AND s.sub_type IN (1, 2)
                  AND mp.sub_begin >= @FromDate AND mp.sub_begin <= @ToDate
                  AND mp.deleted IS NULL
                GROUP BY mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end
            )
            SELECT ISNULL(SUM(Amount), 0) AS Total FROM Deduped;";

            using (var lCmd = new SqlCommand(lQuery, ConnectedUser.GetConnection())) {
                lCmd.Parameters.AddWithValue("@OwnerId", Id);
                lCmd.Parameters.AddWithValue("@FromDate", fromDate);
                lCmd.Parameters.AddWithValue("@ToDate", toDate);
                // The query always yields exactly one row, so ExecuteScalar returns the total
                // directly.
                return Convert.ToDecimal(lCmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Counts total visits (club visits, not bookings) in the given period:
        /// planned set entries + visits from the check-in log.
        /// A logged member visit is counted once per club per day.
        /// </summary>
        public int GetTotalVisitsInPeriod(DateTime fromDate, DateTime toDate) {
            // Total visits = non-cancelled bookings plus check-in visits. A member check-in is
            // counted once per distinct club, person and visit_day, where the person is the
            // child_member_id when it is positive and otherwise the member_id. Two check-ins by
            // the same member at one club on the same day count as 1, while each row with
            // member_id <= 0 counts separately. The check-in status condition comes from the SQL
            // fragment returned by VisitFilterSql, concatenated into the text. That is why this
            // query is a plain string rather than a const.
            string lQuery = @"
            SELECT
                (SELECT COUNT(*)
                 FROM Member.STMEMBERSET ms
                 JOIN Planner.STCALENDAR sc ON ms.cal_id = sc.cal_id
                 JOIN Planner.STCALENDARGROUP sg ON sc.cal_group_id = sg.cal_group_id
                 WHERE (sg.owner_id = @OwnerId OR (@OwnerId = 0 AND sg.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                   AND sg.visible_web = 1
                   AND ms.cancelled = 0
                   AND sc.start_date BETWEEN @FromDate AND DATEADD(DAY, 1, @ToDate))
                +
                (SELECT COUNT(DISTINCT CASE WHEN a.member_id > 0 THEN CONCAT(a.owner_id, '|', CASE WHEN a.child_member_id > 0 THEN a.child_member_id ELSE a.member_id END, '|', a.visit_day) END)
                      + COUNT(CASE WHEN a.member_id <= 0 THEN 1 END)
                 FROM Member.STMEMBERLOG a
                 WHERE (a.owner_id = @OwnerId OR (@OwnerId = 0 AND a.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                   AND a.visit_day >= @FromDate AND a.visit_day <= @ToDate
                   AND " + CheckInResultTypeExtensions.VisitFilterSql("a.checkin_status") + @")
                AS TotalVisits;";

            using (var lCmd = new SqlCommand(lQuery, ConnectedUser.GetConnection())) {
                lCmd.Parameters.AddWithValue("@OwnerId", Id);
                lCmd.Parameters.AddWithValue("@FromDate", fromDate);
                lCmd.Parameters.AddWithValue("@ToDate", toDate);
                // Both subqueries return a count, so their sum is a single integer scalar.
                return Convert.ToInt32(lCmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Per-class-type drop-in revenue: STMEMBERPOS with revenue = 1 (booking revenue only),
        /// joined to the calendar item to resolve class type, registered in the given period.
        /// </summary>
        public List<(string ClassType, decimal Revenue)> GetClassTypeDropInRevenueData(DateTime fromDate, DateTime toDate) {
            DataTable lDataTable = new DataTable();
            using (var lConn = new SqlConnection(ConnectedUser.ConnectionString)) {
                // The end bound casts ToDate to a date and adds one day with a strict less-than.
                // This includes the whole of toDate's day whatever its time part. Only STMEMBERPOS
                // rows with revenue = 1 that are linked to a web-visible calendar group are
                // summed.
                const string lQuery = @"
            SELECT sg.cal_group_description AS ClassType, SUM(mp.amount) AS Revenue
            FROM Member.STMEMBERPOS mp
            JOIN Planner.STCALENDAR sc ON mp.cal_id = sc.cal_id
            JOIN Planner.STCALENDARGROUP sg ON sc.cal_group_id = sg.cal_group_id
            WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND mp.revenue = 1
              AND sg.visible_web = 1
              AND mp.created_on >= @FromDate AND mp.created_on < DATEADD(day, 1, CONVERT(date, @ToDate))
            GROUP BY sg.cal_group_description;";

                using (SqlCommand lCmd = new SqlCommand(lQuery, lConn)) {
                    lCmd.Parameters.AddWithValue("@OwnerId", Id);
                    lCmd.Parameters.AddWithValue("@FromDate", fromDate);
                    lCmd.Parameters.AddWithValue("@ToDate", toDate);

                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCmd)) {
                        lAdapter.Fill(lDataTable);
                        // Produces unnamed tuple elements that match the declared (ClassType,
                        // Revenue) names by position.
                        return lDataTable.AsEnumerable().Select(r => (r["ClassType"].ToString(), Convert.ToDecimal(r["Revenue"]))).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the outstanding-balance detail: one row per unpaid APPLICABLE member subscription
        /// (rows whose sub_begin has reached today - not a future prepayment), filtered to the latest
        /// installment per subscription, listed only while that installment has a remainder > 0.
        /// Columns: PaySequence, MemberId, MemberName, Email, Mobile, Amount, DebtStart (sub_begin)
        /// </summary>
        public System.Data.DataTable GetOutstandingBalanceDetail() {
            DataTable lDataTable = new DataTable();
            using (var lConn = new SqlConnection(ConnectedUser.ConnectionString)) {
                // ROW_NUMBER numbers each member/subscription/period group by descending
                // pay_sequence, so rn = 1 is the latest installment. A group is listed only when
                // that latest row still has a remainder; older installments with a remainder are
                // ignored. Rows are ordered oldest debt first.
                const string lQuery = @"
            ;WITH Deduped AS (
                SELECT
                    mp.pay_sequence, mp.member_id, mp.remainder, mp.sub_begin,
                    ROW_NUMBER() OVER (PARTITION BY mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end ORDER BY mp.pay_sequence DESC) AS rn
                FROM Member.STMEMBERPAY mp
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.deleted IS NULL
                  AND mp.sub_begin <= @Today
            )
            SELECT
                d.pay_sequence AS PaySequence,
                d.member_id AS MemberId,
                CONCAT(m.surname, ' ', m.name) AS MemberName,
                m.email_address AS Email,
                m.mobile_nbr AS Mobile,
                d.remainder AS Amount,
                d.sub_begin AS DebtStart
            FROM Deduped d
            JOIN Member.STMEMBER m ON m.member_id = d.member_id
            WHERE d.rn = 1
              AND d.remainder > 0
            ORDER BY d.sub_begin ASC;";

                using (SqlCommand lCmd = new SqlCommand(lQuery, lConn)) {
                    // Raises the command timeout to 90 seconds, above the SqlClient default of 30.
                    lCmd.CommandTimeout = 90;
                    lCmd.Parameters.AddWithValue("@OwnerId", Id);
                    // The cutoff date comes from ConnectedUser.Today, so installments that begin
                    // after that date are left out as prepayments.
                    lCmd.Parameters.AddWithValue("@Today", ConnectedUser.Today);

                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCmd)) {
                        lAdapter.Fill(lDataTable);
                        return lDataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Builds and returns a ranked list of actionable tasks for the club.
        /// Each item carries a priority (Urgent/High/Normal/Low), an optional AssignedToEmpId
        /// (null = unassigned, visible to all staff), and is ordered Urgent-first then by due date.
        /// </summary>
        public List<PendingTaskItem> GetPendingTasksData(int aCurrentEmployeeId, int aLimit = 10) {
            // Each gatherer returns its own list; they are concatenated before any filtering, so
            // the limit applies to the combined, visible set.
            List<PendingTaskItem> items = new List<PendingTaskItem>();

            // Load once, shared by every task gatherer — avoids re-querying the
            // club accesses for each SLA calculation.
            double lSlaHours = GetLeadFirstActionSlaHours();
            // Both values are computed once and passed into the two lead gatherers, which call
            // GetLeadSlaStatus for every lead row.
            List<ClubAccess> lClubAccesses = GetClubAccessesForSla();

            // The two lead gatherers need the SLA hours and opening windows; the other gatherers
            // take no arguments.
            items.AddRange(GetPendingTasks_UnassignedLeads(lSlaHours, lClubAccesses));
            items.AddRange(GetPendingTasks_LeadsOverdueFirstAction(lSlaHours, lClubAccesses));
            items.AddRange(GetPendingTasks_RejectedDirectDebits());
            items.AddRange(GetPendingTasks_ScheduledMeetings());
            items.AddRange(GetPendingTasks_GhostMembers());
            items.AddRange(GetPendingTasks_RepeatNoShows());

            // A single timestamp is used for every priority and overdue calculation, so all items
            // are judged against the same moment.
            DateTime lNow = ConnectedUser.Now;

            // Only keep tasks visible to the current employee: unassigned (null)
            // or explicitly assigned to them
            List<PendingTaskItem> visible = items
                .Where(t => !t.AssignedToEmpId.HasValue || t.AssignedToEmpId.Value == aCurrentEmployeeId)
                .ToList();

            foreach (PendingTaskItem item in visible) {
                // A priority already set by a gatherer is kept; only items without one get a
                // priority from their due date. A DD failure item due today therefore becomes
                // High.
                item.Priority ??= GetPendingTaskPriority(item.Due, lNow);
                // Overdue days are counted between calendar dates. An item due yesterday at 18:00,
                // checked today at 09:00, gives 1. An item due earlier today gives 0.
                item.DaysOverdue = item.Due.HasValue && item.Due.Value < lNow
                    ? (int)(lNow.Date - item.Due.Value.Date).TotalDays
                    : 0;
            }

            // Items are sorted by priority rank, highest first, then by earliest due date, with
            // items that have no due date placed last. Only the first aLimit items are returned.
            return visible
                .OrderByDescending(t => GetPendingTaskPriorityRank(t.Priority))
                .ThenBy(t => t.Due ?? DateTime.MaxValue)
                .Take(aLimit)
                .ToList();
        }

        /// <summary>
        /// Buckets are based on calendar dates relative to aNow. With aNow on a Wednesday, a due
        /// date on Tuesday is Urgent, any time on Wednesday is High, next Tuesday is Normal, and
        /// the Wednesday after that is Low. No due date also gives Low.
        /// </summary>
        private static string GetPendingTaskPriority(DateTime? aDue, DateTime aNow) {
            if (!aDue.HasValue)
                return "Low";
            if (aDue.Value.Date < aNow.Date)
                return "Urgent";
            if (aDue.Value.Date == aNow.Date)
                return "High";
            if (aDue.Value.Date <= aNow.Date.AddDays(6))
                return "Normal";
            return "Low";
        }

        /// <summary>
        /// Returns the configured lead first-action SLA (working hours), defaulting to 24.
        /// </summary>
        public double GetLeadFirstActionSlaHours() {
            // A configured value of zero or less falls back to the default of 24 hours.
            int lSla = GetParameterValueNumeric("lead_first_action_sla_hours", Id);
            return lSla > 0 ? lSla : 24;
        }

        private List<ClubAccess> GetClubAccessesForSla() {
            // A fresh ClubAccesses collection is loaded for this club. Its items are the opening
            // windows used by all the working-hour calculations.
            ClubAccesses lClubAccesses = new ClubAccesses(ConnectedUser);
            lClubAccesses.Refresh(Id);
            return lClubAccesses.Items;
        }

        /// <summary>
        /// The discard arm maps to AllDays and is reached only for values outside the seven named
        /// days.
        /// </summary>
        private static DayType MapDayOfWeek(DayOfWeek aDay) {
            return aDay switch {
                DayOfWeek.Monday => DayType.Monday,
                DayOfWeek.Tuesday => DayType.Tuesday,
                DayOfWeek.Wednesday => DayType.Wednessday,
                DayOfWeek.Thursday => DayType.Thursday,
                DayOfWeek.Friday => DayType.Friday,
                DayOfWeek.Saturday => DayType.Saturday,
                DayOfWeek.Sunday => DayType.Sunday,
                _ => DayType.AllDays,
            };
        }

        /// <summary>
        /// Rules are chosen by precedence: an entry for the exact weekday, then Weekdays (Monday to
        /// Friday only), then Weekend (Saturday and Sunday only), then AllDays. Within one kind,
        /// the first entry in list order wins. With no match the day is treated as closed and both
        /// times are null.
        /// </summary>
        private static (TimeSpan? Start, TimeSpan? End) GetClubAccessWindow(DateTime aDate, List<ClubAccess> aAccesses) {
            DayType lDayType = MapDayOfWeek(aDate.DayOfWeek);
            bool lIsWeekend = aDate.DayOfWeek == DayOfWeek.Saturday || aDate.DayOfWeek == DayOfWeek.Sunday;
            ClubAccess lOverride =
                aAccesses.FirstOrDefault(a => a.DayOfWeek == lDayType)
                ?? aAccesses.FirstOrDefault(a => a.DayOfWeek == DayType.Weekdays && !lIsWeekend)
                ?? aAccesses.FirstOrDefault(a => a.DayOfWeek == DayType.Weekend && lIsWeekend)
                ?? aAccesses.FirstOrDefault(a => a.DayOfWeek == DayType.AllDays);
            return lOverride != null ? (lOverride.StartTime, lOverride.EndTime) : (null, null);
        }

        /// <summary>
        /// Sums the overlap between [aFrom, aTo] and each day's opening window. Take a Weekdays
        /// window of 08:00–20:00, with a lead created Friday 18:00 and checked Monday 10:00. Friday
        /// contributes 2h, the weekend 0, and Monday 2h, for a total of 4h.
        /// </summary>
        private static double GetWorkingHoursElapsed(DateTime aFrom, DateTime aTo, List<ClubAccess> aAccesses) {
            if (aTo <= aFrom)
                return 0;
            // With no access rules configured, every hour counts, so the result is plain
            // wall-clock time.
            if (aAccesses.Count == 0)
                return (aTo - aFrom).TotalHours;

            double lTotal = 0;
            for (DateTime lDay = aFrom.Date; lDay <= aTo.Date; lDay = lDay.AddDays(1)) {
                (TimeSpan? lStart, TimeSpan? lEnd) = GetClubAccessWindow(lDay, aAccesses);
                // Days with no window are closed and contribute nothing.
                if (lStart == null || lEnd == null)
                    continue;
                DateTime lOpen = lDay + lStart.Value;
                DateTime lClose = lDay + lEnd.Value;
                DateTime lOverlapStart = lOpen > aFrom ? lOpen : aFrom;
                DateTime lOverlapEnd = lClose < aTo ? lClose : aTo;
                // A window whose end is not after the start of the overlap adds nothing.
                if (lOverlapEnd > lOverlapStart)
                    lTotal += (lOverlapEnd - lOverlapStart).TotalHours;
            }
            return lTotal;
        }

        /// <summary>
        /// Walks forward one day at a time, using up each day's remaining open hours until the SLA
        /// hours are covered. With a Weekdays window of 08:00–20:00, 24 hours from Friday 18:00
        /// uses 2h on Friday and 12h on Monday. It lands at Tuesday 08:00 + 10h = 18:00.
        /// </summary>
        private static DateTime GetWorkingHoursDeadline(DateTime aFrom, double aHours, List<ClubAccess> aAccesses) {
            if (aAccesses.Count == 0)
                return aFrom.AddHours(aHours);

            double lRemaining = aHours;
            DateTime lDay = aFrom.Date;
            // The walk stops three years after aFrom; if the windows never add up to enough hours,
            // the deadline falls back to wall-clock time.
            DateTime lMax = aFrom.AddYears(3);

            while (lDay < lMax) {
                (TimeSpan? lStart, TimeSpan? lEnd) = GetClubAccessWindow(lDay, aAccesses);
                if (lStart != null && lEnd != null) {
                    DateTime lOpen = lDay + lStart.Value;
                    DateTime lClose = lDay + lEnd.Value;
                    // On the first day, the slot starts at aFrom if that is later than opening
                    // time, so time before the lead was created is not counted.
                    DateTime lSlotBegin = lOpen > aFrom ? lOpen : aFrom;
                    if (lSlotBegin < lClose) {
                        double lSlot = (lClose - lSlotBegin).TotalHours;
                        // The deadline falls inside this slot once the slot is at least as long as
                        // the hours still needed.
                        if (lSlot >= lRemaining)
                            return lSlotBegin.AddHours(lRemaining);
                        lRemaining -= lSlot;
                    }
                }
                lDay = lDay.AddDays(1);
            }

            return aFrom.AddHours(aHours);
        }

        /// <summary>
        /// With a 24h SLA, 18h of elapsed opening time (75%) gives High and anything less gives
        /// Normal. 25.34h gives Urgent, with 1.3 overdue hours after rounding to one decimal. The
        /// deadline is computed separately and returned for every bucket.
        /// </summary>
        private (string Priority, double? OverdueHours, DateTime Deadline) GetLeadSlaStatus(DateTime aCreatedOn, double aSlaHours, List<ClubAccess> aAccesses) {
            double lElapsed = GetWorkingHoursElapsed(aCreatedOn, ConnectedUser.Now, aAccesses);
            DateTime lDeadline = GetWorkingHoursDeadline(aCreatedOn, aSlaHours, aAccesses);
            if (lElapsed >= aSlaHours)
                return ("Urgent", Math.Round(lElapsed - aSlaHours, 1), lDeadline);
            if (lElapsed >= aSlaHours * 0.75)
                return ("High", null, lDeadline);
            return ("Normal", null, lDeadline);
        }

        /// <summary>
        /// Priorities that are not recognised, including Low and null, rank 0 and are sorted last.
        /// </summary>
        private static int GetPendingTaskPriorityRank(string aPriority) {
            return aPriority switch {
                "Urgent" => 3,
                "High" => 2,
                "Normal" => 1,
                _ => 0,
            };
        }

        private List<PendingTaskItem> GetPendingTasks_UnassignedLeads(double aSlaHours, List<ClubAccess> aAccesses) {
            List<PendingTaskItem> result = new List<PendingTaskItem>();
            using (var lConn = new SqlConnection(ConnectedUser.ConnectionString)) {
                // Open leads with status -1 or 1 that have no employee assigned. Every such lead
                // becomes a task whatever its SLA bucket.
                using (var lCmd = new SqlCommand(@"
            SELECT sale_id, firstname, lastname, created_on
            FROM Sales.STSALE
            WHERE owner_id = @OwnerId
              AND emp_id IS NULL
              AND sale_status IN (-1, 1);", lConn)) {
                    lCmd.Parameters.AddWithValue("@OwnerId", Id);
                    using (var lAdapter = new SqlDataAdapter(lCmd)) {
                        DataTable lTable = new DataTable();
                        lAdapter.Fill(lTable);
                        foreach (DataRow r in lTable.Rows) {
                            DateTime lCreated = Convert.ToDateTime(r["created_on"]);
                            // Age is counted in calendar days, so a lead created late yesterday
                            // shows as 1 day ago.
                            int lDaysAgo = (ConnectedUser.Now.Date - lCreated.Date).Days;
                            (string lPriority, double? lOverdue, DateTime lDeadline) = GetLeadSlaStatus(lCreated, aSlaHours, aAccesses);
                            // The subject is trimmed so that a missing first or last name leaves
                            // no stray space. A null AssignedToEmpId makes the task visible to
                            // every employee.
                            result.Add(new PendingTaskItem {
                                TaskType = "Lead callback",
                                Subject = $"{r["firstname"]} {r["lastname"]}".Trim(),
                                Details = $"Unassigned lead · created {lDaysAgo} day{(lDaysAgo == 1 ? "" : "s")} ago",
                                Due = lDeadline,
                                Priority = lPriority,
                                OverdueHours = lOverdue,
                                AssignedToEmpId = null,
                                Source = "Sales.STSALE",
                                TargetType = "Lead",
                                TargetId = Convert.ToInt32(r["sale_id"]),
                            });
                        }
                        return result;
                    }
                }
            }
        }

        private List<PendingTaskItem> GetPendingTasks_LeadsOverdueFirstAction(double aSlaHours, List<ClubAccess> aAccesses) {
            List<PendingTaskItem> result = new List<PendingTaskItem>();
            using (var lConn = new SqlConnection(ConnectedUser.ConnectionString)) {
                // A lead counts as still lacking a first action only when none of three things
                // exists. These are a planned step not created by the two automated sources, a
                // finished step whose result is a reached call and which was also not created by
                // those sources, or an outbox row sent through the API email notification.
                using (var lCmd = new SqlCommand(@"
            SELECT s.sale_id, s.firstname, s.lastname, s.created_on
            FROM Sales.STSALE s
            WHERE s.owner_id = @OwnerId
              AND s.sale_status IN (-1, 1) -- Created, Planned (SaleStatusType) — still open
              AND NOT EXISTS (
                  SELECT 1 FROM Sales.STSALESTEP ss
                  WHERE ss.sale_id = s.sale_id AND ss.planned_date IS NOT NULL
                    AND ss.created_by NOT IN ('Online Registration', 'Website chatbot')
                  UNION ALL
                  SELECT 1 FROM Sales.STSALESTEP ss
                  JOIN Sales.STSTEPRESULT sr ON sr.result_id = ss.result_id
                  WHERE ss.sale_id = s.sale_id AND ss.finished_date IS NOT NULL
                    AND sr.is_call = 1 AND sr.is_reached = 1
                    AND ss.created_by NOT IN ('Online Registration', 'Website chatbot')
                  UNION ALL
                  SELECT 1 FROM Planner.STOUTBOX ob
                  WHERE ob.sale_id = s.sale_id AND ob.client_pc = 'API.Notification.SendEmail'
              );", lConn)) {
                    lCmd.Parameters.AddWithValue("@OwnerId", Id);
                    using (var lAdapter = new SqlDataAdapter(lCmd)) {
                        DataTable lTable = new DataTable();
                        lAdapter.Fill(lTable);
                        foreach (DataRow r in lTable.Rows) {
                            DateTime lCreated = Convert.ToDateTime(r["created_on"]);
                            (string lPriority, double? lOverdue, DateTime lDeadline) = GetLeadSlaStatus(lCreated, aSlaHours, aAccesses);
                            // Leads still under 75% of the SLA are skipped, so this gatherer
                            // reports only High and Urgent leads.
                            if (lPriority == "Normal")
                                continue;
                            // Shows elapsed opening hours rounded to one decimal, measured with
                            // the same access windows as the SLA check.
                            double lHours = Math.Round(GetWorkingHoursElapsed(lCreated, ConnectedUser.Now, aAccesses), 1);
                            result.Add(new PendingTaskItem {
                                TaskType = "Lead callback",
                                Subject = $"{r["firstname"]} {r["lastname"]}".Trim(),
                                Details = $"No first action yet · {lHours}h since created",
                                Due = lDeadline,
                                Priority = lPriority,
                                OverdueHours = lOverdue,
                                AssignedToEmpId = null,
                                Source = "Sales.STSALESTEP",
                                TargetType = "Lead",
                                TargetId = Convert.ToInt32(r["sale_id"]),
                            });
                        }
                        return result;
                    }
                }
            }
        }

        private List<PendingTaskItem> GetPendingTasks_RejectedDirectDebits() {
            List<PendingTaskItem> result = new List<PendingTaskItem>();
            // Builds on the outstanding-balance rows: one row per subscription period whose latest
            // installment is unpaid.
            DataTable lDt = GetOutstandingBalanceDetail();
            DateTime lNow = ConnectedUser.Now;
            // Rows are grouped per member. The remainders are summed and the earliest DebtStart is
            // kept, while the name is taken from the member's first row. For example, remainders
            // of 20 and 15.5 are shown as 35.50.
            var lGrouped = lDt.AsEnumerable()
                .GroupBy(row => Convert.ToInt32(row["MemberId"]))
                .Select(g => new {
                    MemberId = g.Key,
                    MemberName = g.First()["MemberName"].ToString(),
                    TotalAmount = g.Sum(row => Convert.ToDecimal(row["Amount"])),
                    OldestDebtStart = g.Min(row => Convert.ToDateTime(row["DebtStart"])),
                });

            foreach (var row in lGrouped) {
                // Days uncollected are counted from the oldest unpaid period's sub_begin to today,
                // by calendar date.
                int lDaysUncollected = (lNow.Date - row.OldestDebtStart.Date).Days;
                // The due date is today's date with no preset priority, so GetPendingTasksData
                // ranks these items as High. TargetTab points the task at the member's invoice
                // view.
                result.Add(new PendingTaskItem {
                    TaskType = "DD failure",
                    Subject = row.MemberName,
                    Details = $"{ConnectedUser.Currency}{row.TotalAmount:0.00} · {lDaysUncollected} day{(lDaysUncollected == 1 ? "" : "s")} uncollected",
                    Due = lNow.Date,
                    AssignedToEmpId = null,
                    Source = "Member.STMEMBERPAY",
                    TargetType = "Member",
                    TargetId = row.MemberId,
                    TargetTab = "MemberInvoices",
                });
            }
            return result;
        }
    }
}
