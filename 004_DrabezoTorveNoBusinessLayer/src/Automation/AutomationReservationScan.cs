/*
 * Finds reservations, waitlist entries and members that match the reservation triggers of live
 * automations, and enqueues them in Automation.STAUTOMATIONTRIGGERQUEUE with INSERT ... SELECT
 * statements, so no matched rows pass through C#. Run first gets each owner's set of (trigger
 * type, param) pairs from GetLiveParams, then calls one scan per pair and sums the inserted row
 * counts. Each statement in this class has a NOT EXISTS check against the queue, so re-running a
 * scan does not enqueue the same match twice. The two member-level scans are also limited by
 * HourlyScan's process-wide static dictionary to one run per hour for each connection, owner, type
 * and param.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>Hourly scan for reservation triggers of live automations.</summary>
    public class AutomationReservationScan : BusinessObject
    {
        /// <summary>
        /// Read per owner by ScanNoShow; a missing value or one at or below zero falls back to
        /// NoShowAfterMinutesDefault.
        /// </summary>
        public const string NoShowAfterMinutesParameter = "reservation_noshow_after_minutes";
        /// <summary>
        /// Besides the no-show fallback, this value is also the command timeout in seconds for
        /// ScanWaitlistExpired and Insert, so changing it changes both.
        /// </summary>
        public const int NoShowAfterMinutesDefault = 120;
        /// <summary>
        /// GetLiveParams uses this for both ReservationBeforeStart and LeadAppointmentBeforeStart
        /// when the trigger's param is missing or not above zero.
        /// </summary>
        public const int HoursBeforeStartDefault = 24;
        /// <summary>
        /// Used only when the param is missing or negative; 0 is kept as a valid value for
        /// ReservationAfterEnd.
        /// </summary>
        public const int HoursAfterEndDefault = 2;
        /// <summary>
        /// Used as a count of days, not hours, although GetLiveParams stores it in a variable named
        /// lHours.
        /// </summary>
        public const int NoReservationDaysDefault = 21;
        public const int NoFutureDaysDefault = 1;

        /// <summary>
        /// Every connection and error log in this class goes through the stored ConnectedUser.
        /// </summary>
        public AutomationReservationScan(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Returns the total number of queue rows inserted across all owners and triggers in this
        /// pass.
        /// </summary>
        public int Run()
        {
            var lTotal = 0;
            foreach (var lOwner in GetLiveParams())
            {
              // A failure stops the remaining triggers of this owner only. It is logged, the loop
              // moves on to the next owner, and rows already counted for this owner stay in
              // lTotal.
              try
              {
                foreach (var lParams in lOwner.Value)
                {
                    var lType = lParams.Item1;
                    var lParam = lParams.Item2;
                    switch (lType)
                    {
                        // Both trigger types run ScanNoShow, which always enqueues as
                        // ReservationNoShow and ignores the param. When an owner has both types,
                        // the second call finds the rows from the first and inserts none.
                        case AutomationTriggerType.ReservationNoShow:
                        case AutomationTriggerType.NoShowsWithinDays:
                            lTotal += ScanNoShow(lOwner.Key);
                            break;
                        case AutomationTriggerType.WaitlistExpired:
                            lTotal += ScanWaitlistExpired(lOwner.Key);
                            break;
                        // These two member-level scans go through HourlyScan, so later calls
                        // within the hour return 0 without touching the database.
                        case AutomationTriggerType.NoReservationXDays:
                            lTotal += HourlyScan(lOwner.Key, lType, lParam, () => ScanNoReservation(lOwner.Key, lParam));
                            break;
                        case AutomationTriggerType.NoFutureReservation:
                            lTotal += HourlyScan(lOwner.Key, lType, lParam, () => ScanNoFuture(lOwner.Key, lParam));
                            break;
                        // Not throttled; each hourly call relies on the queue check in Insert,
                        // keyed by reservation, type and param, to avoid duplicates.
                        case AutomationTriggerType.ReservationBeforeStart:
                            lTotal += ScanBeforeStart(lOwner.Key, lParam);
                            break;
                        case AutomationTriggerType.ReservationAfterEnd:
                            lTotal += ScanAfterEnd(lOwner.Key, lParam);
                            break;
                        case AutomationTriggerType.LeadAppointmentBeforeStart:
                            lTotal += AutomationLeadAppointments.ScanBeforeStart(ConnectedUser, lOwner.Key, lParam);
                            break;
                    }
                }
              }
              catch (Exception e)
              {
                  ConnectedUser.InsertLoggingError(e, false, "Run", "AutomationReservationScan owner " + lOwner.Key, null);
              }
            }
            return lTotal;
        }

        private int ScanNoShow(int aOwnerId)
        {
            var lAfter = GetParameterValueNumeric(NoShowAfterMinutesParameter, aOwnerId);
            if (lAfter <= 0)
                lAfter = NoShowAfterMinutesDefault;
            return Insert(aOwnerId, AutomationTriggerType.ReservationNoShow, null, @"
  AND c.stop_date <= DATEADD(minute, -@x, @now) AND c.stop_date > DATEADD(day, -2, DATEADD(minute, -@x, @now))
  AND ISNULL(ms.present, 0) = 0
  AND EXISTS (SELECT 1 FROM Member.STMEMBERSET p WHERE p.cal_id = ms.cal_id AND p.present = 1)", lAfter);
        }

        private int ScanBeforeStart(int aOwnerId, int aHours)
        {
            return Insert(aOwnerId, AutomationTriggerType.ReservationBeforeStart, aHours, @"
  AND c.start_date > @now AND c.start_date <= DATEADD(hour, @x, @now)
  AND ms.booked_on <= DATEADD(hour, -@x, c.start_date)", aHours);
        }

        private int ScanAfterEnd(int aOwnerId, int aHours)
        {
            return Insert(aOwnerId, AutomationTriggerType.ReservationAfterEnd, aHours, @"
  AND c.stop_date <= DATEADD(hour, -@x, @now) AND c.stop_date > DATEADD(day, -1, DATEADD(hour, -@x, @now))", aHours);
        }

        // Waitlist entries that passed their class without entering; ref_id = set_sequence_no so
        // a re-scan never double-enqueues.
        private int ScanWaitlistExpired(int aOwnerId)
        {
            // A waitlist entry without a member id is tracked by sale_id and stored with member_id
            // 0. The class must have started within the last day and must not be cancelled or
            // deleted. The member or sale must have no non-cancelled reservation in that same
            // class. The queue check ignores the param.
            var lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, sale_id, payload, created_on, ref_id)
SELECT g.owner_id, @trigger_type, ISNULL(w.member_id, 0), CASE WHEN ISNULL(w.member_id, 0) = 0 THEN w.sale_id END,
       (SELECT w.set_sequence_no AS waitId, c.cal_id AS calId, c.cal_group_id AS calGroupId,
        LEFT(c.plan_set_id, 50) AS setId, s.group_id AS setGroupId,
        CONVERT(varchar(16), c.start_date, 126) AS startsAt, CONVERT(varchar(16), c.stop_date, 126) AS endsAt,
        c.room_id AS roomId, c.cal_emp_id AS empId, w.log_type AS source, @param AS param
    FOR JSON PATH, WITHOUT_ARRAY_WRAPPER), @now, w.set_sequence_no
FROM Member.STMEMBERSETWAIT w
INNER JOIN Planner.STCALENDAR c ON c.cal_id = w.cal_id
INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
WHERE g.owner_id = @owner_id AND (w.member_id > 0 OR w.sale_id > 0)
  AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL
  AND c.start_date <= @now AND c.start_date > DATEADD(day, -1, @now)
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET b WHERE b.cal_id = w.cal_id AND ISNULL(b.cancelled, 0) = 0
                  AND ((w.member_id > 0 AND b.member_id = w.member_id) OR (ISNULL(w.member_id, 0) = 0 AND b.sale_id = w.sale_id)))
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q WHERE q.ref_id = w.set_sequence_no AND q.trigger_type = @trigger_type);";
            using (var lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(lSql, lConn))
            {
                lCmd.CommandTimeout = NoShowAfterMinutesDefault;
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@trigger_type", (int)AutomationTriggerType.WaitlistExpired);
                lCmd.Parameters.AddWithValue("@now", Now);
                // FOR JSON leaves out null values by default, so payloads from this scan carry no
                // param key.
                lCmd.Parameters.AddWithValue("@param", DBNull.Value);
                return lCmd.ExecuteNonQuery();
            }
        }

        // Member-level rule scanned at most once per (owner,type,param) per hour.
        private static readonly Dictionary<string, DateTime> mLastHourly = new Dictionary<string, DateTime>();

        /// <summary>
        /// The timestamp is recorded before aScan runs, so the key counts as scanned even if aScan
        /// throws. For example, a first call at 10:05 runs the scan, a call at 10:50 returns 0, and
        /// a call at 11:06 runs it again. The check uses DateTime.UtcNow, independent of the Now
        /// value passed to the SQL.
        /// </summary>
        private int HourlyScan(int aOwnerId, AutomationTriggerType aType, int aParam, Func<int> aScan)
        {
            var lKey = ConnectedUser.ConnectionString + "|" + aOwnerId + "|" + (int)aType + "|" + aParam;
            lock (mLastHourly)
            {
                if (mLastHourly.TryGetValue(lKey, out var lLast) && (DateTime.UtcNow - lLast).TotalMinutes < 60)
                    return 0;
                mLastHourly[lKey] = DateTime.UtcNow;
            }
            return aScan();
        }

        // Members whose last reservation was booked exactly X days ago and who have a current
        // pay row; at most one entry per day.
        private int ScanNoReservation(int aOwnerId, int aDays)
        {
            // The latest booked_on comes from non-cancelled reservations only, and only unblocked
            // members are matched. With aDays = 21, a member matches when that booking falls on
            // the calendar day 21 days before today. Hourly runs can repeat during that day, but
            // InsertMemberLevel enqueues at most once per day.
            return InsertMemberLevel(aOwnerId, AutomationTriggerType.NoReservationXDays, aDays, @"
INNER JOIN (SELECT ms.member_id, MAX(ms.booked_on) AS last_on FROM Member.STMEMBERSET ms
            WHERE ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0 GROUP BY ms.member_id) b ON b.member_id = m.member_id
WHERE m.owner = @owner_id AND m.block = 0 AND CAST(b.last_on AS date) = DATEADD(day, -@x, @today)");
        }

        // Members whose last reservation started exactly X days ago and who have none after it.
        // Scanned hourly like NoReservationXDays.
        private int ScanNoFuture(int aOwnerId, int aDays)
        {
            // Because last_start is the maximum start over all non-cancelled reservations in live
            // classes, any booked future class makes last_start later than @now and excludes the
            // member. For example, aDays = 1 matches members whose most recent class started
            // yesterday and who have nothing booked after it.
            return InsertMemberLevel(aOwnerId, AutomationTriggerType.NoFutureReservation, aDays, @"
INNER JOIN (SELECT ms.member_id, MAX(c.start_date) AS last_start FROM Member.STMEMBERSET ms
            INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
            WHERE ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL
            GROUP BY ms.member_id) b ON b.member_id = m.member_id
WHERE m.owner = @owner_id AND m.block = 0 AND b.last_start < @now AND CAST(b.last_start AS date) = DATEADD(day, -@x, @today)");
        }

        // Shared member-level enqueue: requires a current pay row and allows one entry per
        // member, type and param per day.
        private int InsertMemberLevel(int aOwnerId, AutomationTriggerType aType, int aX, string aFromWhere)
        {
            var lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT m.owner, @trigger_type, m.member_id, @payload, @now
FROM Member.STMEMBER m " + aFromWhere + @"
  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = m.owner AND q.member_id = m.member_id AND q.trigger_type = @trigger_type
                    AND q.created_on >= @today AND q.payload = @payload);";
            using (var lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(lSql, lConn))
            {
                lCmd.CommandTimeout = 180;
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@trigger_type", (int)aType);
                lCmd.Parameters.AddWithValue("@now", Now);
                // Day boundaries for both the covering pay row and the once-per-day check come
                // from Now's date, not from UTC.
                lCmd.Parameters.AddWithValue("@today", Now.Date);
                lCmd.Parameters.AddWithValue("@x", aX);
                // For aX = 21 this produces {"param":21}, the value matched by equality in the
                // queue check above.
                lCmd.Parameters.AddWithValue("@payload", "{\"param\":" + aX + "}");
                return lCmd.ExecuteNonQuery();
            }
        }

        private int Insert(int aOwnerId, AutomationTriggerType aType, int? aParam, string aWhere, int aX)
        {
            var lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, sale_id, payload, created_on, ref_id)
SELECT g.owner_id, @trigger_type, ISNULL(ms.member_id, 0), CASE WHEN ISNULL(ms.member_id, 0) = 0 THEN ms.sale_id END,
       (SELECT ms.set_sequence_no AS resId, c.cal_id AS calId, c.cal_group_id AS calGroupId,
        LEFT(c.plan_set_id, 50) AS setId, s.group_id AS setGroupId,
        CONVERT(varchar(16), c.start_date, 126) AS startsAt, CONVERT(varchar(16), c.stop_date, 126) AS endsAt,
        c.room_id AS roomId, c.cal_emp_id AS empId, ms.log_type AS source, ms.amount AS price,
        CAST(CASE WHEN ISNULL(ms.amount, 0) = 0 OR ISNULL(ms.amount_charged, 0) >= ms.amount OR ISNULL(ms.visits_used, 0) > 0 THEN 1 ELSE 0 END AS bit) AS paid,
        ms.cancelled_by AS cancelledBy, CONVERT(varchar(16), ms.cancelled_on, 126) AS cancelledAt,
        CASE WHEN ms.cancelled = 1 AND ms.cancelled_on IS NOT NULL THEN DATEDIFF(minute, ms.cancelled_on, c.start_date) END AS minutesBeforeStart,
        CAST(ISNULL(ms.present, 0) AS bit) AS present, @param AS param
    FOR JSON PATH, WITHOUT_ARRAY_WRAPPER), @now, ms.set_sequence_no
FROM Member.STMEMBERSET ms
INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
WHERE g.owner_id = @owner_id
  AND (ms.member_id > 0 OR ms.sale_id > 0)
  AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL" + aWhere + @"
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.ref_id = ms.set_sequence_no AND q.trigger_type = @trigger_type
                    AND (@param IS NULL OR q.payload LIKE @param_like));";
            using (var lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(lSql, lConn))
            {
                lCmd.CommandTimeout = NoShowAfterMinutesDefault;
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@trigger_type", (int)aType);
                lCmd.Parameters.AddWithValue("@now", Now);
                lCmd.Parameters.AddWithValue("@x", aX);
                lCmd.Parameters.AddWithValue("@param", (object)aParam ?? DBNull.Value);
                // The payload's param is its last JSON key, so with aParam = 24 the pattern
                // %"param":24} matches only payloads carrying that value. When aParam is null,
                // @param IS NULL short-circuits the LIKE.
                lCmd.Parameters.AddWithValue("@param_like", "%\"param\":" + (aParam ?? 0) + "}");
                return lCmd.ExecuteNonQuery();
            }
        }

        // Map owner → reservation triggers (param) present on LIVE automations.
        private Dictionary<int, HashSet<(AutomationTriggerType Type, int Param)>> GetLiveParams()
        {
            // Reads automations with status 1 through their live version, limited to the eight
            // reservation-related trigger types.
            var lMap = new Dictionary<int, HashSet<(AutomationTriggerType, int)>>();
            var lSql = @"
SELECT a.owner_id, a.trigger_type, v.flow_json
FROM Automation.STAUTOMATION a
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = a.live_version_id
WHERE a.status = 1 AND a.trigger_type IN (@noshow, @before, @after, @noshows, @expired, @nores, @nofuture, @leadappt)";
            using (var lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(lSql, lConn))
            {
                lCmd.CommandTimeout = 60;
                lCmd.Parameters.AddWithValue("@noshow", (int)AutomationTriggerType.ReservationNoShow);
                lCmd.Parameters.AddWithValue("@before", (int)AutomationTriggerType.ReservationBeforeStart);
                lCmd.Parameters.AddWithValue("@after", (int)AutomationTriggerType.ReservationAfterEnd);
                lCmd.Parameters.AddWithValue("@noshows", (int)AutomationTriggerType.NoShowsWithinDays);
                lCmd.Parameters.AddWithValue("@expired", (int)AutomationTriggerType.WaitlistExpired);
                lCmd.Parameters.AddWithValue("@nores", (int)AutomationTriggerType.NoReservationXDays);
                lCmd.Parameters.AddWithValue("@nofuture", (int)AutomationTriggerType.NoFutureReservation);
                lCmd.Parameters.AddWithValue("@leadappt", (int)AutomationTriggerType.LeadAppointmentBeforeStart);
                using (var lReader = lCmd.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        var lType = (AutomationTriggerType)lReader.GetInt32(1);
                        int? lParam = null;
                        try
                        {
                            // A flow that fails to parse, or has no trigger node or param, leaves
                            // lParam null. The null param fails the > 0 and >= 0 tests and takes
                            // the default.
                            var lNode = AutomationFlow.Parse(lReader.GetString(2)).TriggerNode;
                            lParam = lNode?.Cfg?.Value<int?>("param");
                        }
                        catch { }
                        int lHours;
                        switch (lType)
                        {
                            case AutomationTriggerType.ReservationBeforeStart:
                                lHours = lParam > 0 ? lParam.Value : HoursBeforeStartDefault;
                                break;
                            case AutomationTriggerType.LeadAppointmentBeforeStart:
                                lHours = lParam > 0 ? lParam.Value : HoursBeforeStartDefault;
                                break;
                            case AutomationTriggerType.ReservationAfterEnd:
                                lHours = lParam >= 0 ? lParam.Value : HoursAfterEndDefault;
                                break;
                            case AutomationTriggerType.NoReservationXDays:
                                lHours = lParam > 0 ? lParam.Value : NoReservationDaysDefault;
                                break;
                            case AutomationTriggerType.NoFutureReservation:
                                lHours = lParam > 0 ? lParam.Value : NoFutureDaysDefault;
                                break;
                            default:
                                // No-show, no-shows-within-days and waitlist triggers always map
                                // to 0, so duplicate automations of these types collapse into one
                                // set entry.
                                lHours = 0;
                                break;
                        }
                        var lOwner = lReader.GetInt32(0);
                        if (!lMap.TryGetValue(lOwner, out var lSet))
                        {
                            lSet = new HashSet<(AutomationTriggerType, int)>();
                            lMap[lOwner] = lSet;
                        }
                        // The HashSet drops identical pairs, so two automations with the same type
                        // and param cause only one scan.
                        lSet.Add((lType, lHours));
                    }
                    // Group-owner-level (Algemeen) rules fan out to every member account's scan.
                    if (lMap.TryGetValue(0, out var lGroupParams))
                    {
                        // Key 0 is not removed, so Run also scans owner 0 itself. UnionWith does
                        // not add pairs an owner already has.
                        foreach (var lGroupOwner in AutomationFactory.GroupOwners(ConnectedUser))
                        {
                            if (!lMap.TryGetValue(lGroupOwner, out var lOwnSet))
                            {
                                lOwnSet = new HashSet<(AutomationTriggerType, int)>();
                                lMap[lGroupOwner] = lOwnSet;
                            }
                            lOwnSet.UnionWith(lGroupParams);
                        }
                    }
                    return lMap;
                }
            }
        }
    }
}
