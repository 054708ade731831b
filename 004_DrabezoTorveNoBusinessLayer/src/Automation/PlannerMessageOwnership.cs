/*
 * Records, for each calendar group and planner message moment, whether automation sends that
 * message instead of the planner, and answers that question for the sending side. The owned pairs
 * live in Automation.STPLANNERMESSAGEOWNER. GetPairs reads them into a set that is cached per
 * connection string for 60 seconds and shared by IsHandledByAutomation and GetOverview. Set
 * inserts or deletes one pair and then drops that connection's cache entry, so the next read
 * reloads it. GetOverview joins the pairs with calendar groups, reminder settings and active
 * journeys to build one row per group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Automation {

    /// <summary>Per planner-verzendlaag (cal-group x moment) overgave aan Tilia-journeys.</summary>
    public static class PlannerMessageOwnership {

        /// <summary>Is deze cal-groep/moment in de modus door de module verzorgd? Zo niet moet BatchEmailing het verzenden.
        /// Fail-safe: bij twijfel 'false' (planner verzendt weer zelf, nooit een stille gap).</summary>
        public static bool IsHandledByAutomation(ConnectedUser aConnectedUser, int aCalGroupId, PlannerMessageMoment aMoment) {
            try {
                // A null user, a non-positive group id or a disabled module all count as not
                // handled, so the planner keeps sending.
                if (aConnectedUser == null || aCalGroupId <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) {
                    return false;
                }
                // The moment is narrowed to byte to match the stored tuples: group 12 with a
                // moment of value 2 matches only the pair (12, 2).
                return GetPairs(aConnectedUser).Contains((aCalGroupId, (byte)aMoment));
            } catch (Exception exc) {
                // Logging has its own try so that a logging failure cannot escape, and the method
                // still returns false.
                try { aConnectedUser?.InsertLoggingError(exc, false, "IsHandledByAutomation", "PlannerMessageOwnership cal group " + aCalGroupId, null); } catch { }
                return false;
            }
        }

        /// <summary>
        /// Keyed by connection string, so each database keeps its own snapshot. The UTC timestamp
        /// drives the 60-second expiry in GetPairs.
        /// </summary>
        static readonly Dictionary<string, (DateTime loaded, HashSet<(int, byte)> pairs)> mCache = new Dictionary<string, (DateTime, HashSet<(int, byte)>)>();
        static readonly object mLock = new object();

        /// <summary>
        /// The returned set is the same instance that is held in the cache, so callers only read
        /// from it.
        /// </summary>
        static HashSet<(int, byte)> GetPairs(ConnectedUser aConnectedUser) {
            string lKey = aConnectedUser.ConnectionString ?? "";
            lock (mLock) {
                if (mCache.TryGetValue(lKey, out var hit)) {
                    var age = DateTime.UtcNow - hit.loaded;
                    // The lock is released before the query runs. Two threads that miss at the
                    // same time may both load, and the later write replaces the earlier entry.
                    if (age.TotalSeconds < 60) return hit.pairs;
                }
            }
            var pairs = new HashSet<(int, byte)>();
            // The OBJECT_ID guard means no rows come back when the table is absent. The set then
            // stays empty and nothing counts as handled.
            using (SqlConnection lCn = aConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand("IF OBJECT_ID('Automation.STPLANNERMESSAGEOWNER') IS NOT NULL SELECT cal_group_id, moment FROM Automation.STPLANNERMESSAGEOWNER", lCn) { CommandTimeout = 30 })
            using (SqlDataReader r = lCmd.ExecuteReader()) {
                while (r.Read()) pairs.Add((r.GetInt32(0), r.GetByte(1)));
            }
            // The entry is stored with a fresh timestamp, which restarts the 60-second window for
            // this connection string.
            lock (mLock) mCache[lKey] = (DateTime.UtcNow, pairs);
            return pairs;
        }

        /// <summary>Zet/verwijder de overname-vlag. aByAutomation=false schrapt de vlag (planner publiceert weer zelf).</summary>
        public static void Set(ConnectedUser aConnectedUser, int aOwnerId, int aCalGroupId, PlannerMessageMoment aMoment, bool aByAutomation, string aChangedBy) {
            // With true, a row is inserted only when none exists for the pair, so repeated calls
            // keep the first row's owner_id and changed_on. With false, the pair is deleted
            // whatever its owner_id.
            using (SqlConnection lCn = aConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(
                @"
IF @by_automation = 1
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Automation.STPLANNERMESSAGEOWNER WHERE cal_group_id = @cal_group_id AND moment = @moment)
        INSERT INTO Automation.STPLANNERMESSAGEOWNER (owner_id, cal_group_id, moment, changed_on, changed_by)
        VALUES (@owner_id, @cal_group_id, @moment, @now, @changed_by);
END
ELSE
    DELETE FROM Automation.STPLANNERMESSAGEOWNER WHERE cal_group_id = @cal_group_id AND moment = @moment;", lCn)
            { CommandTimeout = 30 }) {
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@cal_group_id", aCalGroupId);
                lCmd.Parameters.AddWithValue("@moment", (byte)aMoment);
                // Passed as 1 or 0 for the IF comparison in the SQL batch.
                lCmd.Parameters.AddWithValue("@by_automation", aByAutomation ? 1 : 0);
                lCmd.Parameters.AddWithValue("@now", aConnectedUser.Now);
                // A null changed_by becomes an empty string, and longer values are cut to 100
                // characters.
                lCmd.Parameters.AddWithValue("@changed_by", ClubUtilities.Truncate(aChangedBy ?? "", 100));
                lCmd.ExecuteNonQuery();
            }
            // Without this eviction, GetPairs could serve the old state for up to 60 seconds after
            // the write.
            lock (mLock) mCache.Remove(aConnectedUser.ConnectionString ?? "");
        }

        /// <summary>
        /// One overview line per calendar group, holding the three ownership flags, the planner
        /// reminder hours and the journey names for each message type.
        /// </summary>
        public class CalendarRow {
            public int CalGroupId { get; set; }
            public string Name { get; set; }
            public bool ReminderByAutomation { get; set; }
            public bool ConfirmationByAutomation { get; set; }
            public bool CancellationByAutomation { get; set; }
            public int PlannerReminderHours { get; set; }
            public List<string> ReminderJourneys { get; set; } = new List<string>();
            public List<string> ConfirmationJourneys { get; set; } = new List<string>();
            public List<string> CancellationJourneys { get; set; } = new List<string>();
        }

        /// <summary>Overzicht per cal-groep: welke lagen Tilia overneemt + welke journeys daarop actief zijn.</summary>
        public static List<CalendarRow> GetOverview(ConnectedUser aConnectedUser, int aOwnerId) {
            // Includes the owner's own groups plus groups with OwnerId 0, sorted by description.
            var rows = aConnectedUser.CalendarGroups.CalendarGroupList
                .Where(g => g.OwnerId == aOwnerId || g.OwnerId == 0)
                .OrderBy(g => g.Description)
                .Select(g => new CalendarRow { CalGroupId = g.Id, Name = g.Description })
                .ToList();
            HashSet<(int, byte)> pairs = GetPairs(aConnectedUser);
            foreach (var r in rows) {
                r.ConfirmationByAutomation = pairs.Contains((r.CalGroupId, (byte)PlannerMessageMoment.Confirmation));
                r.CancellationByAutomation = pairs.Contains((r.CalGroupId, (byte)PlannerMessageMoment.Cancellation));
                r.ReminderByAutomation = pairs.Contains((r.CalGroupId, (byte)PlannerMessageMoment.Reminder));
                var s = CalendarGroupMessageSettings.Get(aConnectedUser, r.CalGroupId);
                // 0 stands for a switched-off planner reminder, whatever ReminderHours holds.
                r.PlannerReminderHours = s.ReminderOn ? s.ReminderHours : 0;
            }
            // Journeys (actief) die op deze cal-groepen moeten reageren, op liveversie-flow (calGroupIds)
            using (SqlConnection lCn = aConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(
                @"
SELECT a.name, a.trigger_type, v.flow_json
FROM Automation.STAUTOMATION a
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = a.live_version_id
WHERE a.owner_id = @owner_id AND a.status = 1 AND a.trigger_type IN (@made, @first, @cancelled, @before)", lCn)
                { CommandTimeout = 30 }) {
                // Only automations with status 1 and one of the four reservation triggers are
                // read, using the flow JSON of their live version.
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@made", (int)AutomationTriggerType.ReservationMade);
                lCmd.Parameters.AddWithValue("@first", (int)AutomationTriggerType.FirstReservation);
                lCmd.Parameters.AddWithValue("@cancelled", (int)AutomationTriggerType.ReservationCancelledByMember);
                lCmd.Parameters.AddWithValue("@before", (int)AutomationTriggerType.ReservationBeforeStart);
                using (SqlDataReader r = lCmd.ExecuteReader()) {
                    while (r.Read()) {
                        string lName = r.GetString(0);
                        var lTrig = (AutomationTriggerType)r.GetInt32(1);
                        List<int> lCalendars = new List<int>();
                        try {
                            // If calGroupIds is missing or not an array, the result is an empty
                            // list. If parsing throws, the catch leaves lCalendars empty. Null
                            // entries are dropped.
                            lCalendars = (AutomationFlow.Parse(r.GetString(2)).TriggerNode?.Cfg?["calGroupIds"] as Newtonsoft.Json.Linq.JArray ?? new Newtonsoft.Json.Linq.JArray())
                                .Select(t => (int?)t).Where(i => i.HasValue).Select(i => i.Value).ToList();
                        } catch { }
                        // An empty list applies the journey to every row. With [5], only group 5's
                        // row gets it, and ids with no row are ignored.
                        foreach (CalendarRow row in rows.Where(x => lCalendars.Count == 0 || lCalendars.Contains(x.CalGroupId))) {
                            if (lTrig == AutomationTriggerType.ReservationCancelledByMember) {
                                row.CancellationJourneys.Add(lName);
                            } else if (lTrig == AutomationTriggerType.ReservationBeforeStart) {
                                row.ReminderJourneys.Add(lName);
                            } else {
                                // Both ReservationMade and FirstReservation end up here as
                                // confirmation journeys.
                                row.ConfirmationJourneys.Add(lName);
                            }
                        }
                    }
                }
            }
            return rows;
        }
    }
}
