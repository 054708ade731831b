using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Wires the member booking wizard's Activity Catalog (Phase 1) and Calendar
    /// Scheduler (Phase 2) to the existing club data. Values are passed as
    /// parameters; only the resolved schema and integer group ids are inlined.
    /// The data is read-only here.
    /// </summary>
    public class ReservationWizardFactory : BusinessObject
    {
        // Days-ahead window used by GetBookableActivities when the caller has not
        // bounded it (the Activity Catalog shows what is plannable in the next week).
        private const int DefaultDaysAhead = 7;

        // Cached schema of the STCALENDAR table.
        private string mCalendarSchema;

        /// <summary>
        /// Takes a ConnectedUser that supplies the connection, clock and lookups; every method here
        /// reads through it.
        /// </summary>
        public ReservationWizardFactory(ConnectedUser aConnectedUser)
            : base()
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Activities with bookable planning for the member's club: the distinct
        /// STCALENDAR.plan_set_id values of planned sessions in the next
        /// <paramref name="aDaysAhead"/> days within the calendar groups the
        /// employee has access to, with a per-activity count of upcoming planned
        /// sessions (the activity card's "sessions planned" datapoint).
        /// </summary>
        public List<BookableActivityModel> GetBookableActivities(Employee aEmployee, int aClubId, int aDaysAhead = DefaultDaysAhead)
        {
            if (aEmployee == null)
                return new List<BookableActivityModel>();

            return BuildActivityList(GetAuthorisedClubGroupIds(aEmployee, aClubId), aDaysAhead);
        }

        /// <summary>
        /// Public (non-member) variant of GetBookableActivities for the booking
        /// wizard's public mode: activities come from Calendar Groups that are
        /// shown on the public website (VisibleWeb) or reached the ordinary
        /// public-facing way (BookingWizard on, BookingWizardOnlyViaLink off).
        /// No member access check applies.
        /// Driven by the same upcoming-sessions query as the member path so the
        /// card list matches what the calendar would plan.
        /// </summary>
        public List<BookableActivityModel> GetPublicActivities(int aClubId, int aDaysAhead = DefaultDaysAhead)
        {
            return BuildActivityList(GetPublicClubGroupIds(aClubId), aDaysAhead);
        }

        private List<BookableActivityModel> BuildActivityList(List<int> aGroupIds, int aDaysAhead)
        {
            // Without any group id there is nothing to scope the query to, so no card is returned;
            // this also keeps an empty IN () list out of the SQL.
            if (aGroupIds == null || aGroupIds.Count == 0)
                return new List<BookableActivityModel>();

            // Start from what is actually planned: distinct plan_set_id + per-activity
            // count of upcoming planned sessions, scoped to the club's group ids.
            var setIdCounts = CountUpcomingSessionsByActivity(aGroupIds, aDaysAhead > 0 ? aDaysAhead : DefaultDaysAhead);

            // Then resolve each set-id to its Activity so the card shows
            // the entity's display name and icon.
            var models = new List<BookableActivityModel>();
            // Set-ids from STCALENDAR that match no Activity, or an inactive one, are dropped, so
            // a planned session alone never produces a card.
            foreach (var kvp in setIdCounts)
            {
                Activity lActivity = this.ConnectedUser.Activities.FindBySetId(kvp.Key);
                if (lActivity == null || !lActivity.Active)
                    continue;

                models.Add(new BookableActivityModel
                {
                    Id = lActivity.Id,
                    SetId = kvp.Key,
                    // Fall back to the set-id itself when the description is blank
                    // so a card never shows an empty label.
                    Name = string.IsNullOrWhiteSpace(lActivity.Description) ? kvp.Key : lActivity.Description,
                    PlannedCount = kvp.Value,
                    IconUrl = lActivity.HasImage && lActivity.ImageInfo != null ? lActivity.ImageInfo.Url : null,
                    ColorId = lActivity.ColorId
                });
            }

            // Busiest activities come first, and equal counts are ordered by name so the list
            // order is stable between calls.
            return models.OrderByDescending(a => a.PlannedCount).ThenBy(a => a.Name).ToList();
        }

        /// <summary>
        /// Every calendar group of the club that counts as "public" for the booking
        /// wizard's public mode: shown on the public website (VisibleWeb) or
        /// carrying the ordinary public-facing wizard switch (BookingWizard on,
        /// BookingWizardOnlyViaLink off).
        /// </summary>
        private List<int> GetPublicClubGroupIds(int aClubId)
        {
            var lGroupIds = new List<int>();
            foreach (CalendarGroup lGroup in this.ConnectedUser.CalendarGroups.get_CalendarGroupList(aClubId))
            {
                // A group passes if either rule holds, so a group that is visible on the web but
                // reachable only by link still counts as public.
                if (lGroup.VisibleWeb || (lGroup.BookingWizard && !lGroup.BookingWizardOnlyViaLink))
                    lGroupIds.Add(lGroup.Id);
            }
            return lGroupIds;
        }

        /// <summary>
        /// Calendar-group ids the member may plan for — the same per-group access
        /// rule as CalendarGroup.HasAccess, so the catalog agrees with the wizard's
        /// own access checks.
        /// </summary>
        private List<int> GetAuthorisedClubGroupIds(Employee aEmployee, int aClubId)
        {
            var lGroupIds = new List<int>();
            foreach (CalendarGroup lGroup in this.ConnectedUser.CalendarGroups.get_CalendarGroupList(aClubId))
            {
                // This uses the same access rule as the wizard, so the catalog never lists an
                // activity whose sessions the member could not book.
                if (lGroup.HasAccess(aEmployee))
                    lGroupIds.Add(lGroup.Id);
            }
            return lGroupIds;
        }

        /// <summary>
        /// Concrete sessions the member may book for the chosen activity (its
        /// STCALENDAR.plan_set_id), narrowed to the member's authorised groups.
        /// Returns local StartTime strings so the frontend parses them as local
        /// time; SpotsLeft = MaxItems - booked, never below zero.
        /// </summary>
        public List<BookableSessionModel> GetActivitySessions(Employee aEmployee, int aClubId, string aSetId, int aFromDayOffset = 0, int aDays = DefaultDaysAhead)
        {
            if (aEmployee == null)
                return new List<BookableSessionModel>();

            return BuildSessionList(GetAuthorisedClubGroupIds(aEmployee, aClubId), aSetId, aFromDayOffset, aDays);
        }

        /// <summary>
        /// Public (non-member) variant of GetActivitySessions for the booking
        /// wizard's public mode: the concrete planned sessions of the chosen
        /// activity within the public calendar groups, via the same read as the
        /// member path. No authorisation filter applies.
        /// </summary>
        public List<BookableSessionModel> GetPublicActivitySessions(int aClubId, string aSetId, int aFromDayOffset = 0, int aDays = DefaultDaysAhead)
        {
            return BuildSessionList(GetPublicClubGroupIds(aClubId), aSetId, aFromDayOffset, aDays);
        }

        /// <summary>
        /// Public-mode session list for one specific calendar group (kiosk
        /// calendars): the planned sessions of the chosen activity within that
        /// single group, via the same read as the other public paths — without
        /// the public-web-group filter. The caller passes a group it has already
        /// validated.
        /// </summary>
        public List<BookableSessionModel> GetCalendarGroupSessions(int aCalGroupId, string aSetId, int aFromDayOffset = 0, int aDays = DefaultDaysAhead)
        {
            // A zero or negative id cannot be a stored group, so no query is run for it.
            if (aCalGroupId <= 0)
                return new List<BookableSessionModel>();

            return BuildSessionList(new List<int> { aCalGroupId }, aSetId, aFromDayOffset, aDays);
        }

        /// <summary>
        /// Ids of the club's calendar groups that accept paid lead bookings:
        /// the trial-lesson planning card's scope.
        /// </summary>
        public List<int> GetLeadBookingClubGroupIds(int aClubId)
        {
            var lGroupIds = new List<int>();
            foreach (CalendarGroup lGroup in this.ConnectedUser.CalendarGroups.get_CalendarGroupList(aClubId))
            {
                if (lGroup.AllowsLeadBookings)
                    lGroupIds.Add(lGroup.Id);
            }
            return lGroupIds;
        }

        /// <summary>
        /// True when at least one of the club's calendar groups accepts paid
        /// lead bookings (the member page's show/hide check for the second card).
        /// </summary>
        public bool HasLeadBookingGroups(int aClubId)
        {
            foreach (CalendarGroup lGroup in this.ConnectedUser.CalendarGroups.get_CalendarGroupList(aClubId))
            {
                if (lGroup.AllowsLeadBookings)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Activity-level lead switch for one plan_set_id: a set-id without a
        /// known Activity is treated as lead-bookable; otherwise the Activity's
        /// AllowLeads flag decides.
        /// </summary>
        public bool IsActivityLeadBookable(string aSetId)
        {
            Activity lActivity = this.ConnectedUser.Activities.FindBySetId(aSetId);
            // A missing Activity yields true, so an unknown set-id is lead-bookable by default.
            return lActivity == null || lActivity.AllowLeads;
        }

        /// <summary>
        /// The trial-lesson planning card's activity list: activities that are
        /// both planned in the lead-enabled calendar groups and lead-bookable.
        /// </summary>
        public List<BookableActivityModel> GetTrialLessonActivities(int aClubId, int aDaysAhead = DefaultDaysAhead)
        {
            // Lead bookability is checked per card after the list is built, so one
            // IsActivityLeadBookable lookup runs per activity.
            return BuildActivityList(GetLeadBookingClubGroupIds(aClubId), aDaysAhead)
                .Where(x => IsActivityLeadBookable(x.SetId))
                .ToList();
        }

        /// <summary>
        /// Planned sessions of the trial-lesson planning card: the chosen
        /// activity's plan_set_id within the lead-enabled calendar groups.
        /// Empty for a non-lead-bookable activity.
        /// </summary>
        public List<BookableSessionModel> GetTrialLessonSessions(int aClubId, string aSetId, int aFromDayOffset = 0, int aDays = DefaultDaysAhead)
        {
            // This is checked before any query, so a non-lead activity never hits the database.
            if (!IsActivityLeadBookable(aSetId))
                return new List<BookableSessionModel>();

            return BuildSessionList(GetLeadBookingClubGroupIds(aClubId), aSetId, aFromDayOffset, aDays);
        }

        /// <summary>
        /// True when the calendar group behind an STCALENDAR id accepts paid
        /// lead bookings — the switch is read from the Calendar Group.
        /// </summary>
        public bool IsLeadBookingCalendarItem(int aCalId)
        {
            // This loads the full calendar item only to reach its group; a null group counts as
            // not lead-bookable.
            CalendarItem lCalendarItem = new CalendarItem(this.ConnectedUser, aCalId, 0);
            return lCalendarItem.CalendarGroup != null && lCalendarItem.CalendarGroup.AllowsLeadBookings;
        }

        /// <summary>
        /// Open places of one sale: active STMEMBERSET rows on sessions that
        /// are not cancelled and have not started yet, plus the sale's
        /// STMEMBERSETWAIT rows on upcoming sessions. aCalGroupId narrows to one
        /// group; aIncludePast also counts booked sessions that have started.
        /// </summary>
        public int CountActiveLeadReservations(int aSaleId, int? aCalGroupId = null, bool aIncludePast = false)
        {
            // A sale id of zero or less returns 0 at once, without a query.
            if (aSaleId <= 0)
                return 0;

            // Without a resolved STCALENDAR schema the join cannot be written, so the count falls
            // back to 0.
            string lSchema = ResolveTableSchema("STCALENDAR");
            if (string.IsNullOrEmpty(lSchema))
                return 0;

            // aIncludePast removes only the start-date filter; cancelled rows on either side are
            // still excluded.
            string lSql = @"
SELECT COUNT(*)
FROM [Member].[STMEMBERSET] ms
JOIN [" + lSchema + @"].[STCALENDAR] c ON c.cal_id = ms.cal_id
WHERE ms.sale_id = @sale_id
  AND ms.cancelled = 0
  AND c.cancelled = 0" + (aIncludePast ? "" : @"
  AND c.start_date >= @now") + (aCalGroupId.HasValue ? @"
  AND c.cal_group_id = @cal_group_id" : "");

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                // @now is always bound, even when aIncludePast leaves it unused in the SQL text.
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                if (aCalGroupId.HasValue)
                    lCommand.Parameters.AddWithValue("@cal_group_id", aCalGroupId.Value);

                object lResult = lCommand.ExecuteScalar();
                // The waiting-list query reuses this open connection, so it runs before the using
                // block closes it.
                int lSetCount = (lResult == null || lResult == DBNull.Value) ? 0 : Convert.ToInt32(lResult);

                // Waiting-list places count toward the allowance too.
                return lSetCount + CountLeadWaitingListPlaces(lConnection, lSchema, aSaleId, aCalGroupId);
            }
        }

        /// <summary>
        /// The sale's open waiting-list places: STMEMBERSETWAIT rows on upcoming,
        /// not cancelled sessions — the waiting-list half of
        /// CountActiveLeadReservations. An invalid-column error (SQL error 207)
        /// counts as zero.
        /// </summary>
        private int CountLeadWaitingListPlaces(SqlConnection aConnection, string aSchema, int aSaleId, int? calGroupId)
        {
            // Unlike the booked half, waiting-list rows have no cancelled column check and always
            // exclude past sessions, whatever aIncludePast says.
            string lSql = @"
SELECT COUNT(*)
FROM [Member].[STMEMBERSETWAIT] w
JOIN [" + aSchema + @"].[STCALENDAR] c ON c.cal_id = w.cal_id
WHERE w.sale_id = @sale_id
  AND c.cancelled = 0
  AND c.start_date >= @now" + (calGroupId.HasValue ? @"
  AND c.cal_group_id = @cal_group_id" : "");

            // Only error 207 is absorbed; every other SqlException still propagates to the caller.
            try
            {
                using (SqlCommand lCommand = new SqlCommand(lSql, aConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                    lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                    if (calGroupId.HasValue)
                        lCommand.Parameters.AddWithValue("@cal_group_id", calGroupId.Value);

                    object lResult = lCommand.ExecuteScalar();
                    return (lResult == null || lResult == DBNull.Value) ? 0 : Convert.ToInt32(lResult);
                }
            }
            catch (SqlException e) when (e.Number == 207)
            {
                // Invalid column name — older schema: no waiting-list places counted.
                return 0;
            }
        }

        /// <summary>
        /// Concrete planned, not cancelled sessions of the set-id within the
        /// given groups — the one path behind the member, public,
        /// per-calendar-group and trial-lesson session reads.
        /// </summary>
        private List<BookableSessionModel> BuildSessionList(List<int> aGroupIds, string aSetId, int aFromDayOffset, int aDays)
        {
            var lSessions = new List<BookableSessionModel>();

            if (string.IsNullOrWhiteSpace(aSetId))
                return lSessions;

            List<int> lGroupIds = aGroupIds;
            if (lGroupIds == null || lGroupIds.Count == 0)
                return lSessions;

            string lSchema = ResolveTableSchema("STCALENDAR");
            if (string.IsNullOrEmpty(lSchema))
                return lSessions;

            // A negative offset is clamped to today, and a non-positive day count falls back to
            // DefaultDaysAhead.
            int lStartOffset = aFromDayOffset < 0 ? 0 : aFromDayOffset;
            int lDays = aDays > 0 ? aDays : DefaultDaysAhead;

            // Offset 0 starts from "now"; later offsets anchor on local midnight
            // so past days are excluded.
            DateTime lFrom = lStartOffset == 0 ? ConnectedUser.Now : ConnectedUser.Today.AddDays(lStartOffset);
            // The end is local midnight, so offset 0 with 7 days covers from now up to midnight
            // seven days on, giving a partial first day plus six whole ones.
            DateTime lTo = ConnectedUser.Today.AddDays(lStartOffset + lDays);

            // lGroupIds are ints read from CalendarGroup.Id — safe to inline;
            // the set-id and dates are parameterised.
            string lSql = @"
SELECT c.cal_id, c.start_date, c.cal_group_id, c.cal_emp_id, c.room_id, c.max_items, c.booked_items,
       (SELECT COUNT(*) FROM [Member].[STMEMBERSET] ms WHERE ms.cal_id = c.cal_id AND ms.cancelled = 0) AS active_rows
FROM [" + lSchema + @"].[STCALENDAR] c
WHERE c.cal_group_id IN (" + string.Join(",", lGroupIds) + @")
  AND c.plan_set_id = @setid
  AND c.start_date >= @from
  AND c.start_date <  @to
  AND c.cancelled = 0
ORDER BY c.start_date";

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 120;
                lCommand.Parameters.AddWithValue("@setid", aSetId);
                lCommand.Parameters.AddWithValue("@from", lFrom);
                lCommand.Parameters.AddWithValue("@to", lTo);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // A null max_items reads as 0, which later means unlimited.
                        int lMaxItems = lReader["max_items"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["max_items"]);
                        int lBookedItems = lReader["booked_items"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["booked_items"]);
                        // Trust the greater of recorded booked_items vs
                        // actual STMEMBERSET signups.
                        int lActiveRows = lReader["active_rows"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["active_rows"]);
                        // Whichever of the two counts is higher is used, so a stale booked_items
                        // can only lower SpotsLeft, never raise it.
                        if (lActiveRows > lBookedItems)
                            lBookedItems = lActiveRows;

                        var lSession = new BookableSessionModel
                        {
                            CalendarItemId = Convert.ToInt32(lReader["cal_id"]),
                            // Local ISO without zone.
                            StartTime = Convert.ToDateTime(lReader["start_date"]).ToString("yyyy-MM-ddTHH:mm:ss"),
                            CalendarGroupId = lReader["cal_group_id"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["cal_group_id"]),
                            // max_items == 0 means unlimited (no SpotsLeft shown).
                            SpotsLeft = lMaxItems > 0 ? (int?)Math.Max(0, lMaxItems - lBookedItems) : null
                        };

                        if (lReader["cal_emp_id"] != DBNull.Value)
                        {
                            Employee lEmployee = this.ConnectedUser.Employees.FindById(Convert.ToInt32(lReader["cal_emp_id"]));
                            if (lEmployee != null)
                                lSession.InstructorName = lEmployee.FullName;
                        }

                        // A room id of 0 means no room, so RoomName keeps its empty default.
                        if (lReader["room_id"] != DBNull.Value && Convert.ToInt32(lReader["room_id"]) > 0)
                        {
                            Room lRoom = this.ConnectedUser.Rooms.FindById(Convert.ToInt32(lReader["room_id"]));
                            if (lRoom != null)
                                lSession.RoomName = lRoom.Description;
                        }

                        lSessions.Add(lSession);
                    }
                }
            }

            return lSessions;
        }

        /// <summary>
        /// Counts planned STCALENDAR sessions per plan_set_id for the given
        /// calendar groups in the next window. Returns
        /// set-id → upcoming session count (the "sessions planned" datapoint).
        /// </summary>
        private Dictionary<string, int> CountUpcomingSessionsByActivity(List<int> aGroupIds, int aDaysAhead)
        {
            // Keys are compared case-insensitively, so set-ids that differ only in case share one
            // entry; when that happens the later row overwrites the earlier count instead of
            // adding to it.
            var lCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            if (aGroupIds == null || aGroupIds.Count == 0)
                return lCounts;

            string lSchema = ResolveTableSchema("STCALENDAR");
            if (string.IsNullOrEmpty(lSchema))
                return lCounts;

            string lGroupIdList = string.Join(",", aGroupIds); // ints read from CalendarGroup.Id
            string lSql = @"
SELECT plan_set_id, COUNT(*) AS Cnt
FROM [" + lSchema + @"].[STCALENDAR]
WHERE cal_group_id IN (" + lGroupIdList + @")
  AND start_date >= @from
  AND start_date <  @to
  AND cancelled = 0
  AND plan_set_id IS NOT NULL
  AND LTRIM(RTRIM(plan_set_id)) <> ''
GROUP BY plan_set_id";

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 120;
                lCommand.Parameters.AddWithValue("@from", ConnectedUser.Now);
                // The end is Today plus aDaysAhead+1, one day later than the session list uses, so
                // with 7 days the count covers 8 calendar days and can exceed the sessions shown.
                lCommand.Parameters.AddWithValue("@to", ConnectedUser.Today.AddDays(aDaysAhead + 1));

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        if (lReader["plan_set_id"] == DBNull.Value)
                            continue;

                        // Values are trimmed before they become keys, so trailing padding is
                        // removed before the Activity lookup.
                        string lSetId = lReader["plan_set_id"].ToString().Trim();
                        if (lSetId.Length == 0)
                            continue;

                        lCounts[lSetId] = lReader["Cnt"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["Cnt"]);
                    }
                }
            }

            return lCounts;
        }

        /// <summary>
        /// Looks up the TABLE_SCHEMA holding the given base table; the first
        /// resolved schema is cached.
        /// </summary>
        internal string ResolveTableSchema(string aTable)
        {
            // The cache is one field whatever aTable is: the first table resolved answers every
            // later call, and a null result is not cached, so it is looked up again next time.
            if (!string.IsNullOrEmpty(mCalendarSchema))
                return mCalendarSchema;

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "SELECT TOP 1 TABLE_SCHEMA FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @t AND TABLE_TYPE = 'BASE TABLE'", lConnection))
            {
                lCommand.Parameters.AddWithValue("@t", aTable);
                object lResult = lCommand.ExecuteScalar();
                mCalendarSchema = (lResult == null || lResult == DBNull.Value) ? null : lResult.ToString();
                return mCalendarSchema;
            }
        }
    }
}
