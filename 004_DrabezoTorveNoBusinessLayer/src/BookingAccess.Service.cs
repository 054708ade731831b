using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Access control for calendar groups and activities (subscriptions and options).
    /// An item without any rule is open for everyone; once it is restricted,
    /// a member needs at least one of the listed subscriptions or options (OR across the tables).
    /// 
    /// Every access change writes one line in Planner.STBOOKINGACCESSLOG with the
    /// previous and the new state. Lines of one save are bundled and such a save can be
    /// undone within 30 days, which restores the state before that save.
    /// </summary>
    public class BookingAccess : BusinessObject
    {
        /// <summary>How far back somebody may want to undo a change.</summary>
        public const int UndoDays = 30;

        private const string LogColumns =
            "log_id, save_id, logged_on, emp_name, screen, item_type, item_id, item_name, " +
            "previous_state, new_state, impact_count, undo_of, undone_on, undone_by";

        /// <summary>
        /// Create a new booking access object.
        /// </summary>
        /// <param name="aConnectedUser">Club and employee connection</param>
        public BookingAccess(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>Current access state of a calendar group or activity.</summary>
        /// <param name="aType">Calendar or activity</param>
        /// <param name="aItemId">calgroup_id / program_id</param>
        /// <returns>Access state or null when the item cannot be found</returns>
        public BookingAccessState StateOf(BookingAccessItemType aType, int aItemId)
        {
            if (aType == BookingAccessItemType.Calendar)
            {
                var lGroup = ConnectedUser.CalendarGroups.FindById(aItemId);
                return lGroup != null ? ReadCalendar(ConnectedUser, lGroup.Id, lGroup.Description) : null;
            }
            var lActivity = ConnectedUser.Activities.FindByActivityId(aItemId);
            // Activities are looked up by activity id, but their rules are read by set id.
            return lActivity != null ? ReadActivity(ConnectedUser, lActivity.Id, lActivity.SetId) : null;
        }

        /// <summary>Access state of a calendar group, independent of any change (for old logs).</summary>
        internal static BookingAccessState Snapshot(CalendarGroup aGroup)
        {
            try
            {
                // Snapshots are for logging around a change. Any read failure gives null, and
                // LogChange then skips the line instead of failing the change.
                return aGroup == null || aGroup.Id <= 0 ? null :
                    ReadCalendar(aGroup.ConnectedUser, aGroup.Id, aGroup.Description);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>Access state of an activity, independent of any change (for old logs).</summary>
        internal static BookingAccessState Snapshot(Activity aActivity)
        {
            try
            {
                // An activity without a set id has no rules to read, so it has no snapshot.
                return aActivity == null || aActivity.Id <= 0 || string.IsNullOrEmpty(aActivity.SetId) ? null :
                    ReadActivity(aActivity.ConnectedUser, aActivity.Id, aActivity.SetId);
            }
            catch
            {
                return null;
            }
        }

        private static BookingAccessState ReadCalendar(ConnectedUser aConnectedUser, int aCalGroupId, string aName)
        {
            var lState = new BookingAccessState { ItemType = BookingAccessItemType.Calendar, ItemId = aCalGroupId, Name = aName };
            using (var lConnection = aConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(
                "SELECT sub_id, days_upfront, max_reservations, max_places_time_quantity, max_places_time_unit, cancel_until_min " +
                "FROM Planner.STCALENDARGROUPACCESS WHERE cal_group_id = @id ORDER BY sub_id; " +
                "SELECT option_id, days_upfront FROM Planner.STCALENDARGROUPOPTIONACCESS WHERE cal_group_id = @id ORDER BY option_id;", lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@id", aCalGroupId);
                using (var lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        var lSubId = Convert.ToInt32(lReader[0]);
                        lState.Subs.Add(new BookingAccessSubRule
                        {
                            SubId = lSubId,
                            Name = SubName(aConnectedUser, lSubId),
                            DaysUpfront = NullableInt(lReader[1]),
                            MaxReservations = NullableInt(lReader[2]),
                            MaxPlacesTimeQuantity = NullableInt(lReader[3]),
                            MaxPlacesTimeUnit = NullableInt(lReader[4]),
                            CancelUntilMin = NullableInt(lReader[5])
                        });
                    }
                    // The second result set holds the option rules. The order subs-then-options
                    // must match the SQL batch.
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        var lOptionId = Convert.ToInt32(lReader[0]);
                        lState.Options.Add(new BookingAccessOptionRule
                        {
                            OptionId = lOptionId,
                            Name = OptName(aConnectedUser, lOptionId),
                            DaysUpfront = NullableInt(lReader[1])
                        });
                    }
                    return lState;
                }
            }
        }

        private static BookingAccessState ReadActivity(ConnectedUser aConnectedUser, int aProgramId, string aSetId)
        {
            // Activities are named by their set id here, not by their description as in Overview.
            var lState = new BookingAccessState { ItemType = BookingAccessItemType.Activity, ItemId = aProgramId, Name = aSetId };
            using (var lConnection = aConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(
                "SELECT sub_id FROM Planner.STSETSUB WHERE set_id = @set_id ORDER BY sub_id; " +
                "SELECT option_id FROM Planner.STSETOPTION WHERE set_id = @set_id ORDER BY option_id;", lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@set_id", (object)aSetId ?? DBNull.Value);
                using (var lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        var lSubId = Convert.ToInt32(lReader[0]);
                        lState.Subs.Add(new BookingAccessSubRule { SubId = lSubId, Name = SubName(aConnectedUser, lSubId) });
                    }
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        var lOptionId = Convert.ToInt32(lReader[0]);
                        lState.Options.Add(new BookingAccessOptionRule { OptionId = lOptionId, Name = OptName(aConnectedUser, lOptionId) });
                    }
                    return lState;
                }
            }
        }

        private static int? NullableInt(object aValue)
        {
            // A database NULL limit becomes null, meaning no limit is set.
            return aValue == null || aValue == DBNull.Value ? (int?)null : Convert.ToInt32(aValue);
        }

        private static string SubName(ConnectedUser aConnectedUser, int aSubId)
        {
            // A subscription that no longer exists is shown as "#" plus its id, for example "#42",
            // so old rules still display.
            return aConnectedUser.Subscriptions.FindSubscriptionById(aSubId)?.Description ?? $"#{aSubId}";
        }

        private static string OptName(ConnectedUser aConnectedUser, int aOptionId)
        {
            return aConnectedUser.Options.FindById(aOptionId)?.Description ?? $"#{aOptionId}";
        }

        /// <summary>
        /// Overview of all calendar groups and ungrouped activities with their number of
        /// subscription and option rules.
        /// </summary>
        /// <param name="aSubId">Subscription of the current screen (0 when the screen has none)</param>
        public List<BookingAccessOverviewItem> Overview(int aSubId = 0)
        {
            // Access-table counts per calendar group and activity (one batch)
            var lCalAccess = new Dictionary<int, (int SubCount, bool HasSub)>();
            var lCalOption = new Dictionary<int, int>();
            // Set ids are compared without regard to case, so differently cased set ids from the
            // database and the activity list still match.
            var lProgAccess = new Dictionary<string, (int SubCount, bool HasSub)>(StringComparer.OrdinalIgnoreCase);
            var lProgOption = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(
                "SELECT cal_group_id, COUNT(*), SUM(CASE WHEN sub_id = @sub_id THEN 1 ELSE 0 END) FROM Planner.STCALENDARGROUPACCESS GROUP BY cal_group_id; " +
                "SELECT cal_group_id, COUNT(*) FROM Planner.STCALENDARGROUPOPTIONACCESS GROUP BY cal_group_id; " +
                "SELECT set_id, COUNT(*), SUM(CASE WHEN sub_id = @sub_id THEN 1 ELSE 0 END) FROM Planner.STSETSUB GROUP BY set_id; " +
                "SELECT set_id, COUNT(*) FROM Planner.STSETOPTION GROUP BY set_id;", lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@sub_id", aSubId);
                using (var lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lCalAccess[Convert.ToInt32(lReader[0])] = (Convert.ToInt32(lReader[1]), Convert.ToInt32(lReader[2]) > 0);
                    lReader.NextResult();
                    while (lReader.Read())
                        lCalOption[Convert.ToInt32(lReader[0])] = Convert.ToInt32(lReader[1]);
                    lReader.NextResult();
                    while (lReader.Read())
                        lProgAccess[Convert.ToString(lReader[0])] = (Convert.ToInt32(lReader[1]), Convert.ToInt32(lReader[2]) > 0);
                    lReader.NextResult();
                    while (lReader.Read())
                        lProgOption[Convert.ToString(lReader[0])] = Convert.ToInt32(lReader[1]);
                }
            }

            var lItems = new List<BookingAccessOverviewItem>();
            foreach (var lGroup in ConnectedUser.CalendarGroups.CalendarGroupList.ToList())
            {
                // An item missing from the counts gets the default tuple: zero rules and HasSub
                // false, meaning open.
                lCalAccess.TryGetValue(lGroup.Id, out var lAccess);
                lCalOption.TryGetValue(lGroup.Id, out var lOptionCount);
                lItems.Add(new BookingAccessOverviewItem
                {
                    ItemType = BookingAccessItemType.Calendar, ItemId = lGroup.Id, Name = lGroup.Description,
                    SubCount = lAccess.SubCount, OptionCount = lOptionCount, HasSub = lAccess.HasSub
                });
            }
            // Ungrouped activities only (activities in a group are reached through the group)
            foreach (var lActivity in ConnectedUser.Activities.FindByGroupId(0))
            {
                // A null set id is looked up as an empty string, which finds no counts, so such an
                // activity shows as open.
                var lSetId = lActivity.SetId ?? string.Empty;
                lProgAccess.TryGetValue(lSetId, out var lAccess);
                lProgOption.TryGetValue(lSetId, out var lOptionCount);
                lItems.Add(new BookingAccessOverviewItem
                {
                    ItemType = BookingAccessItemType.Activity, ItemId = lActivity.Id, Name = lActivity.Description,
                    SubCount = lAccess.SubCount, OptionCount = lOptionCount, HasSub = lAccess.HasSub
                });
            }
            return lItems;
        }

        /// <summary>
        /// Grant one subscription the access to a set of calendar groups and activities in one
        /// save. The subscription is added to existing rules and only to items that are already
        /// restricted, so the check itself never grants access where there is none. Refused
        /// (BookingAccessException with the names of all blocking items) when any of the selected
        /// items is open - that needs Set access first.
        /// </summary>
        /// <param name="aSubId">Subscription id</param>
        /// <param name="aCalendarGroupIds">Calendar group ids</param>
        /// <param name="aActivityIds">Activity ids</param>
        /// <param name="aEmployee">Employee name for the logging (when empty: the current employee)</param>
        /// <param name="aScreen">Screen name for the logging</param>
        public void GrantSubscription(int aSubId, IEnumerable<int> aCalendarGroupIds, IEnumerable<int> aActivityIds, string aEmployee, string aScreen)
        {
            // An id of zero or lower, or an unknown subscription, is refused before any item is
            // loaded.
            if (aSubId <= 0 || ConnectedUser.Subscriptions.FindSubscriptionById(aSubId) == null)
                throw new BookingAccessException(BookingAccessRefusal.UnknownSubscription);

            // Duplicates are removed, so an item listed twice is granted and logged once. A null
            // list counts as empty.
            var lCalIds = (aCalendarGroupIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            var lProgIds = (aActivityIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            // An id of zero or lower cannot exist
            if (lCalIds.Any(lId => lId <= 0) || lProgIds.Any(lId => lId <= 0))
                throw new BookingAccessException(BookingAccessRefusal.UnknownItem);
            List<CalendarGroup> lCalendarGroups;
            List<Activity> lActivities;
            try
            {
                // Loading each item throws BLException for a missing row. It is turned into one
                // UnknownItem refusal before anything is written.
                lCalendarGroups = lCalIds.Select(lId => new CalendarGroup(ConnectedUser, lId) { ChangedBy = aEmployee }).ToList();
                lActivities = lProgIds.Select(lId => new Activity(ConnectedUser, lId)).ToList();
            }
            catch (BLException)
            {
                // Missing row
                throw new BookingAccessException(BookingAccessRefusal.UnknownItem);
            }

            // The check never grants where there is no mechanism yet: open items have to be
            // set to Set access first. One refusal with the names of all blocking items.
            var lOpenNames = lCalendarGroups.Select(lGroup => ReadCalendar(ConnectedUser, lGroup.Id, lGroup.Description))
                .Concat(lActivities.Select(lActivity => ReadActivity(ConnectedUser, lActivity.Id, lActivity.SetId)))
                .Where(lState => lState.IsOpen).Select(lState => lState.Name).ToList();
            if (lOpenNames.Count > 0)
                throw new BookingAccessException(BookingAccessRefusal.OpenItem, lOpenNames);

            // One save for all items, so one action can be undone as one save
            using (var lSave = new BookingAccessSave(aScreen, aEmployee))
            {
                foreach (var lGroup in lCalendarGroups)
                    lGroup.GrantSubscriptionAccess(aSubId);
                foreach (var lActivity in lActivities)
                    lActivity.GrantSubscriptionAccess(aSubId);
            }

            // Clearing the calendar group cache forces a reload with the new rules. Activities are
            // refreshed in place.
            if (lCalendarGroups.Count > 0)
                ConnectedUser.CalendarGroups = null;
            if (lActivities.Count > 0)
                ConnectedUser.Activities.Refresh();
        }

        /// <summary>
        /// Insert the subscription rule for a calendar group with only one condition -
        /// restricted items only. No logging.
        /// </summary>
        /// <returns>True when the subscription was added to a restricted calendar group</returns>
        internal static bool InsertCalendarSubIfRestricted(ConnectedUser aConnectedUser, int aCalGroupId, int aSubId)
        {
            // One statement both checks and inserts. The item must already have a subscription or
            // option rule, and the subscription must not be on it yet, so a second call inserts
            // nothing and returns false.
            using (var lConnection = aConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(
                "INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) " +
                "SELECT @id, @sub_id " +
                "WHERE (EXISTS (SELECT 1 FROM Planner.STCALENDARGROUPACCESS WHERE cal_group_id = @id) " +
                "    OR EXISTS (SELECT 1 FROM Planner.STCALENDARGROUPOPTIONACCESS WHERE cal_group_id = @id)) " +
                "  AND NOT EXISTS (SELECT 1 FROM Planner.STCALENDARGROUPACCESS WHERE cal_group_id = @id AND sub_id = @sub_id);", lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@id", aCalGroupId);
                lCommand.Parameters.AddWithValue("@sub_id", aSubId);
                return lCommand.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>Insert the subscription rule for an activity with only one condition - restricted items only (no logging).</summary>
        /// <returns>True when the subscription was added to a restricted activity</returns>
        internal static bool InsertActivitySubIfRestricted(ConnectedUser aConnectedUser, string aSetId, int aSubId)
        {
            // Same rule for activities, keyed by set_id. It inserts only when the set is
            // restricted and the subscription is not yet listed.
            using (var lConnection = aConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(
                "INSERT INTO Planner.STSETSUB (set_id, sub_id) " +
                "SELECT @set_id, @sub_id " +
                "WHERE (EXISTS (SELECT 1 FROM Planner.STSETSUB WHERE set_id = @set_id) " +
                "    OR EXISTS (SELECT 1 FROM Planner.STSETOPTION WHERE set_id = @set_id)) " +
                "  AND NOT EXISTS (SELECT 1 FROM Planner.STSETSUB WHERE set_id = @set_id AND sub_id = @sub_id);", lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@set_id", aSetId);
                lCommand.Parameters.AddWithValue("@sub_id", aSubId);
                return lCommand.ExecuteNonQuery() > 0;
            }
        }

        #region Impact

        /// <summary>Members who currently have access and would lose it with the new rules.</summary>
        /// <param name="aType">Calendar or activity</param>
        /// <param name="aItemId">calgroup_id / program_id</param>
        /// <param name="aNewSubIds">Subscriptions that would get access</param>
        /// <param name="aNewOptionIds">Options that would get access</param>
        public BookingAccessImpact Impact(BookingAccessItemType aType, int aItemId, IEnumerable<int> aNewSubIds, IEnumerable<int> aNewOptionIds)
        {
            var lCurrent = StateOf(aType, aItemId);
            return lCurrent != null ? Impact(lCurrent, aNewSubIds, aNewOptionIds) :
                new BookingAccessImpact { ItemType = aType, ItemId = aItemId };
        }

        /// <summary>Members who currently have access and would lose it with the new rules.</summary>
        /// <param name="aBefore">Current access state</param>
        /// <param name="aNewSubIds">Subscriptions that would get access</param>
        /// <param name="aNewOptionIds">Options that would get access</param>
        public BookingAccessImpact Impact(BookingAccessState aBefore, IEnumerable<int> aNewSubIds, IEnumerable<int> aNewOptionIds)
        {
            var lNewSubs = (aNewSubIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            var lNewOptions = (aNewOptionIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            // WasOpen is taken from the before state. With an open before state, AccessPredicate
            // returns "1 = 1", so every member with a current payment counts as having access now.
            var lImpact = new BookingAccessImpact { ItemType = aBefore.ItemType, ItemId = aBefore.ItemId, ItemName = aBefore.Name, WasOpen = aBefore.IsOpen };
            lImpact.KeepNames.AddRange(lNewSubs.Select(lId => SubName(ConnectedUser, lId)));
            lImpact.KeepNames.AddRange(lNewOptions.Select(lId => OptName(ConnectedUser, lId)));
            // No new rules leaves the item open - nobody could lose access
            if (lNewSubs.Count == 0 && lNewOptions.Count == 0)
                return lImpact;
            var lBeforeSubs = aBefore.Subs.Select(lSub => lSub.SubId).ToList();
            var lBeforeOptions = aBefore.Options.Select(lOption => lOption.OptionId).ToList();
            // Keeping all current rules of a restricted item takes away from nobody who is
            // still allowed now (OR per table) - no join with the members needed for that
            if (!aBefore.IsOpen && lBeforeSubs.Except(lNewSubs).Count() == 0 && lBeforeOptions.Except(lNewOptions).Count() == 0)
                return lImpact;

            // Current access = some subscription payment in force today.
            // Members who only have subscriptions of type 3 are not counted.
            var lSql = string.Format(@"
SELECT mp.member_id, mp.sub_id, mp.pay_sequence, s.sub_type
INTO #cur
FROM Member.STMEMBERPAY mp
INNER JOIN Member.STMEMBER m ON m.member_id = mp.member_id
INNER JOIN Member.STSUB s ON s.sub_id = mp.sub_id
WHERE mp.deleted IS NULL AND mp.sub_begin <= @today AND (mp.sub_end >= @today OR mp.sub_end IS NULL);

SELECT member_id INTO #lost FROM
(
    SELECT c.member_id FROM #cur c WHERE {0}
    EXCEPT
    SELECT c.member_id FROM #cur c WHERE {1}
) x
WHERE EXISTS (SELECT 1 FROM #cur a WHERE a.member_id = x.member_id AND a.sub_type <> {2});

SELECT COUNT(*) FROM #lost;

SELECT c.sub_id, COUNT(DISTINCT c.member_id)
FROM #cur c INNER JOIN #lost l ON l.member_id = c.member_id
WHERE c.sub_type <> {3}
GROUP BY c.sub_id
ORDER BY 2 DESC;",
                AccessPredicate(aBefore.IsOpen, lBeforeSubs, lBeforeOptions),
                AccessPredicate(false, lNewSubs, lNewOptions),
                3,
                3);

            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection))
            {
                // The member join can scan all current payments, hence a longer timeout than the
                // other queries.
                lCommand.CommandTimeout = 120;
                // "Today" comes from the connected user's clock, truncated to the date. A payment
                // ending today still counts, because sub_end >= @today.
                lCommand.Parameters.AddWithValue("@today", Now.Date);
                using (var lReader = lCommand.ExecuteReader())
                {
                    // First result: number of distinct members who lose access. Second result:
                    // those members per subscription they hold, largest first. One member with two
                    // subscriptions appears in two lines, so the lines can add up to more than the
                    // total.
                    if (lReader.Read())
                        lImpact.TotalMembers = Convert.ToInt32(lReader[0]);
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        var lSubId = Convert.ToInt32(lReader[0]);
                        lImpact.Lines.Add(new BookingAccessImpactLine { SubId = lSubId, Name = SubName(ConnectedUser, lSubId), Members = Convert.ToInt32(lReader[1]) });
                    }
                }
            }
            return lImpact;
        }

        /// <summary>SQL condition per member for open, only subscriptions, only options or both.</summary>
        private static string AccessPredicate(bool aOpen, List<int> aSubIds, List<int> aOptionIds)
        {
            // An open item grants access to every current payment row, whatever its subscription.
            if (aOpen)
                return "1 = 1";
            var lParts = new List<string>();
            if (aSubIds.Count > 0)
                lParts.Add("c.sub_id IN (" + string.Join(",", aSubIds) + ")");
            if (aOptionIds.Count > 0)
                lParts.Add("EXISTS (SELECT 1 FROM Member.STMEMBERPAYOPTION o WHERE o.pay_sequence_no = c.pay_sequence AND o.option_id IN (" + string.Join(",", aOptionIds) + "))");
            // No subscriptions and no options on a restricted state yields "1 = 0", which matches
            // no member. It is only reached for an empty new-rules list, which Impact already
            // returns early on.
            return lParts.Count > 0 ? "(" + string.Join(" OR ", lParts) + ")" : "1 = 0";
        }

        #endregion

        #region Logging

        /// <summary>
        /// Log one access change (who-when-what), bundled with the current save when there is one.
        /// The table may be absent on some databases - then nothing is logged.
        /// </summary>
        internal static void LogChange(ConnectedUser aConnectedUser, BookingAccessState aBefore, BookingAccessState aAfter, string aEmployee = null)
        {
            try
            {
                if (aConnectedUser == null || aBefore == null || aAfter == null)
                    return;
                // Same subscriptions and options as before (for example only the booking limits changed) - nothing logged
                if (new HashSet<int>(aBefore.Subs.Select(lSub => lSub.SubId)).SetEquals(aAfter.Subs.Select(lSub => lSub.SubId)) &&
                    new HashSet<int>(aBefore.Options.Select(lOption => lOption.OptionId)).SetEquals(aAfter.Options.Select(lOption => lOption.OptionId)))
                    return;

                var lSave = BookingAccessSave.Current;
                // The employee named by the active save wins over the argument, and the argument
                // wins over the logged-in employee. An empty name is stored when none of them is
                // known.
                var lEmployee = !string.IsNullOrWhiteSpace(lSave?.Employee) ? lSave.Employee :
                    (!string.IsNullOrWhiteSpace(aEmployee) ? aEmployee : aConnectedUser.CurrentEmployee?.FullName ?? string.Empty);
                using (var lConnection = aConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand(
                    "IF OBJECT_ID('Planner.STBOOKINGACCESSLOG') IS NOT NULL " +
                    "    INSERT INTO Planner.STBOOKINGACCESSLOG (save_id, logged_on, emp_name, screen, item_type, item_id, item_name, previous_state, new_state, impact_count, undo_of) " +
                    "    VALUES (@save_id, @logged_on, @emp_name, @screen, @item_type, @item_id, @item_name, @previous_state, @new_state, @impact_count, @undo_of);", lConnection))
                {
                    lCommand.CommandTimeout = UndoDays;
                    // Outside a save, each line gets its own fresh save id, so it can be undone on
                    // its own.
                    lCommand.Parameters.AddWithValue("@save_id", lSave?.SaveId ?? Guid.NewGuid());
                    lCommand.Parameters.AddWithValue("@logged_on", aConnectedUser.Now);
                    lCommand.Parameters.AddWithValue("@emp_name", ClubUtilities.Truncate(lEmployee, 100));
                    lCommand.Parameters.AddWithValue("@screen", ClubUtilities.Truncate(lSave?.Screen ?? string.Empty, 50));
                    lCommand.Parameters.AddWithValue("@item_type", (byte)aAfter.ItemType);
                    lCommand.Parameters.AddWithValue("@item_id", aAfter.ItemId);
                    lCommand.Parameters.AddWithValue("@item_name", ClubUtilities.Truncate(aAfter.Name ?? string.Empty, 200));
                    // The full states are stored as JSON of unlimited length. ReadLog deserializes
                    // them back to BookingAccessState, so renaming its properties would empty the
                    // old logs on read.
                    lCommand.Parameters.Add("@previous_state", SqlDbType.NVarChar, -1).Value = JsonConvert.SerializeObject(aBefore);
                    lCommand.Parameters.Add("@new_state", SqlDbType.NVarChar, -1).Value = JsonConvert.SerializeObject(aAfter);
                    // The impact count is only known inside a save that recorded it with
                    // SetImpact. Otherwise NULL is stored.
                    lCommand.Parameters.AddWithValue("@impact_count", (object)lSave?.ImpactOf(aAfter.ItemType, aAfter.ItemId) ?? DBNull.Value);
                    lCommand.Parameters.AddWithValue("@undo_of", (object)lSave?.UndoOf ?? DBNull.Value);
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lException)
            {
                // Logging may not fail the main action
                try { aConnectedUser?.InsertLoggingError(lException, false, "LogChange"); } catch { /* NOSONAR */ }
            }
        }

        /// <summary>Change log of one calendar group or activity, newest first.</summary>
        /// <param name="aType">Calendar or activity</param>
        /// <param name="aItemId">calgroup_id / program_id</param>
        /// <param name="aTop">Maximum number of lines</param>
        public List<BookingAccessLogEntry> History(BookingAccessItemType aType, int aItemId, int aTop = 200)
        {
            // Without the log table, the guarded batch returns no result set. The reader then
            // yields no rows and the history is empty.
            const string lSql = "IF OBJECT_ID('Planner.STBOOKINGACCESSLOG') IS NOT NULL " +
                "    SELECT TOP (@top) " + LogColumns + " FROM Planner.STBOOKINGACCESSLOG " +
                "    WHERE item_type = @item_type AND item_id = @item_id ORDER BY log_id DESC;";
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@top", aTop);
                lCommand.Parameters.AddWithValue("@item_type", (byte)aType);
                lCommand.Parameters.AddWithValue("@item_id", aItemId);
                return ReadLog(lCommand);
            }
        }

        /// <summary>Logged changes of one save, in the order they happened (undo of such a save).</summary>
        private List<BookingAccessLogEntry> LinesOfSave(Guid aSaveId)
        {
            const string lSql = "IF OBJECT_ID('Planner.STBOOKINGACCESSLOG') IS NOT NULL " +
                "    SELECT " + LogColumns + " FROM Planner.STBOOKINGACCESSLOG " +
                "    WHERE save_id = @save_id ORDER BY log_id;";
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@save_id", aSaveId);
                return ReadLog(lCommand);
            }
        }

        private List<BookingAccessLogEntry> ReadLog(SqlCommand aCommand)
        {
            var lEntries = new List<BookingAccessLogEntry>();
            // The cutoff is computed once per read, so every line of one read is judged against
            // the same moment.
            var lUndoCutoff = Now.AddDays(-UndoDays);
            using (var lReader = aCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    var lEntry = new BookingAccessLogEntry
                    {
                        LogId = lReader.GetInt32(0),
                        SaveId = lReader.GetGuid(1),
                        LoggedOn = lReader.GetDateTime(2),
                        Employee = lReader.IsDBNull(3) ? string.Empty : lReader.GetString(3),
                        Screen = lReader.IsDBNull(4) ? string.Empty : lReader.GetString(4),
                        ItemType = (BookingAccessItemType)lReader.GetByte(5),
                        ItemId = lReader.GetInt32(6),
                        ItemName = lReader.IsDBNull(7) ? string.Empty : lReader.GetString(7),
                        Previous = JsonConvert.DeserializeObject<BookingAccessState>(lReader.GetString(8)),
                        Current = JsonConvert.DeserializeObject<BookingAccessState>(lReader.GetString(9)),
                        ImpactCount = lReader.IsDBNull(10) ? (int?)null : lReader.GetInt32(10),
                        UndoOf = lReader.IsDBNull(11) ? (Guid?)null : lReader.GetGuid(11),
                        UndoneOn = lReader.IsDBNull(12) ? (DateTime?)null : lReader.GetDateTime(12),
                        UndoneBy = lReader.IsDBNull(13) ? string.Empty : lReader.GetString(13)
                    };
                    // A line is undoable only when it has not been undone and is at most UndoDays
                    // old, counted from the current time. For example, a line logged 31 days ago
                    // is not undoable.
                    lEntry.CanUndo = !lEntry.UndoneOn.HasValue && lEntry.LoggedOn >= lUndoCutoff;
                    lEntries.Add(lEntry);
                }
                return lEntries;
            }
        }

        /// <summary>
        /// Impact per item when this save is undone; items where nobody would lose access are left out.
        /// </summary>
        public List<BookingAccessImpact> UndoImpact(Guid aSaveId)
        {
            return UndoTargets(aSaveId)
                .Select(lTarget => Impact(lTarget.Before, lTarget.After.Subs.Select(lSub => lSub.SubId), lTarget.After.Options.Select(lOption => lOption.OptionId)))
                .Where(lImpact => lImpact.TotalMembers > 0).ToList();
        }

        /// <summary>
        /// Undo one save: restore the state before that save of every calendar group and activity
        /// of the save. The restored state is logged again as a new save.
        /// </summary>
        public void Undo(Guid aSaveId, string aEmployee, string aScreen)
        {
            var lTargets = UndoTargets(aSaveId);
            var lCalendars = false;
            var lActivities = false;
            // UndoOf on the save puts the undone save id in every new log line, so the restore can
            // itself be traced and undone as a new save.
            using (var lSave = new BookingAccessSave(aScreen, aEmployee) { UndoOf = aSaveId })
            {
                foreach (var lTarget in lTargets)
                {
                    var lBefore = lTarget.Before;
                    var lAfter = lTarget.After;
                    // Members who lose access through the restore are kept as impact of this save
                    var lImpact = Impact(lBefore, lAfter.Subs.Select(lSub => lSub.SubId), lAfter.Options.Select(lOption => lOption.OptionId));
                    if (lImpact.TotalMembers > 0)
                        lSave.SetImpact(lBefore.ItemType, lBefore.ItemId, lImpact.TotalMembers);
                    if (lBefore.ItemType == BookingAccessItemType.Calendar)
                    {
                        new CalendarGroup(ConnectedUser, lBefore.ItemId) { ChangedBy = aEmployee }.SetAccess(
                            lAfter.Subs.Select(lSub => (lSub.SubId, lSub.DaysUpfront, lSub.MaxReservations, lSub.MaxPlacesTimeQuantity, lSub.MaxPlacesTimeUnit, lSub.CancelUntilMin)),
                            lAfter.Options.Select(lOption => (lOption.OptionId, lOption.DaysUpfront)));
                        lCalendars = true;
                    }
                    else
                    {
                        var lActivity = new Activity(ConnectedUser, lBefore.ItemId);
                        // Activity rules are set by subscription and option id as strings. Limits
                        // such as days_upfront only exist for calendar groups.
                        lActivity.SetActivitySubscription(lAfter.Subs.Select(lSub => lSub.SubId.ToString()).ToArray());
                        lActivity.SetActivityOption(lAfter.Options.Select(lOption => lOption.OptionId.ToString()).ToArray());
                        lActivities = true;
                    }
                }
            }
            // Mark the undone log lines as undone
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(
                "UPDATE Planner.STBOOKINGACCESSLOG SET undone_on = @now, undone_by = @emp_name " +
                "WHERE save_id = @save_id AND undone_on IS NULL;", lConnection))
            {
                lCommand.CommandTimeout = UndoDays;
                lCommand.Parameters.AddWithValue("@now", Now);
                lCommand.Parameters.AddWithValue("@emp_name", ClubUtilities.Truncate(aEmployee ?? string.Empty, 100));
                lCommand.Parameters.AddWithValue("@save_id", aSaveId);
                lCommand.ExecuteNonQuery();
            }
            // Caches are dropped only for the kinds of items actually touched, so the next read
            // reloads changed rules.
            if (lCalendars)
                ConnectedUser.CalendarGroups = null;
            if (lActivities)
                ConnectedUser.Activities.Refresh();
        }

        /// <summary>Targets of an undo: per item the state before the save, with rules of subscriptions and options that no longer exist removed.</summary>
        private List<(BookingAccessState Before, BookingAccessState After)> UndoTargets(Guid aSaveId)
        {
            var lLines = LinesOfSave(aSaveId);
            // The whole save is refused when any one of its lines is already undone or older than
            // UndoDays. A save is never partly undone.
            if (lLines.Count == 0 || lLines.Any(lLine => !lLine.CanUndo))
                throw new BookingAccessException(BookingAccessRefusal.UndoNotAvailable);
            var lTargets = new List<(BookingAccessState Before, BookingAccessState After)>();
            foreach (var lGroup in lLines.GroupBy(lLine => (lLine.ItemType, lLine.ItemId)))
            {
                // "Before" is the live state now, not the state logged at save time. The impact of
                // an undo is therefore measured against what members have today.
                var lBefore = StateOf(lGroup.Key.ItemType, lGroup.Key.ItemId);
                // The first logged line of the item within the save holds the state before the
                // whole save, because lines are read in log_id order. Later lines of the same item
                // only hold intermediate states.
                var lAfter = lGroup.First().Previous;
                // An item that no longer exists, or a line whose stored state could not be read,
                // is skipped silently. The remaining items of the save are still restored.
                if (lBefore != null && lAfter != null)
                {
                    // Subscriptions and options deleted since the save are dropped from the
                    // restored rules, so the restore never writes ids that no longer resolve. If
                    // every listed id is gone, the restored item ends up open.
                    lAfter.Subs = lAfter.Subs.Where(lSub => ConnectedUser.Subscriptions.FindSubscriptionById(lSub.SubId) != null).ToList();
                    lAfter.Options = lAfter.Options.Where(lOption => ConnectedUser.Options.FindById(lOption.OptionId) != null).ToList();
                    lTargets.Add((lBefore, lAfter));
                }
            }
            return lTargets;
        }

        #endregion
    }
}
