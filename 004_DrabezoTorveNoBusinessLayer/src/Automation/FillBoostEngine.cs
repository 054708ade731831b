/*
 * Finds upcoming classes that are under-filled and invites well-matched members to book them by
 * push, email or text message, then links later bookings back to those invitations. A periodic
 * caller enters through RunIfDue, which walks each club and uses per-club in-process clocks to
 * space out three jobs: attributing bookings, sending follow-up emails, and the daily or hourly
 * selection run. A manual request for one class goes through BoostNow. Both paths take a per-club
 * SQL Server application lock before sending, so only one session at a time works on a club's
 * invitations. A run loads classes, gates each one through Evaluate, scores a member pool in SQL
 * and sends invitations one at a time after a live re-check. Run, class and invitation rows in the
 * Automation tables carry the state between calls.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Engine for one connected user; the instance holds the lock guard and a lazily built runner,
    /// while the static clock map is shared by every instance in the process.
    /// </summary>
    public class FillBoostEngine : BusinessObject
    {
        /// <summary>
        /// Club parameter that must equal "1" before IsModuleEnabled lets any run or manual boost
        /// through.
        /// </summary>
        public const string RolloutParameter = "fillboost_enabled";
        /// <summary>
        /// Club parameter holding a comma-separated list of member ids; when it is not empty, the
        /// candidate pool marks everyone outside it with the "audience" reason.
        /// </summary>
        public const string OnlyMembersParameter = "fillboost_only_members";

        /// <summary>
        /// Spliced as text into SQL IN lists: invitations in these statuses count toward a class's
        /// AlreadyInvited total and toward a member's cooldown.
        /// </summary>
        private const string StatusInvited = "0, 1, 2, 3, 4";
        /// <summary>
        /// Checks quiet hours and per-member message caps before anything is sent.
        /// </summary>
        private readonly AutomationGuard mGuard;
        /// <summary>
        /// Created on first use by MailContent and kept for later emails from the same engine.
        /// </summary>
        private AutomationRunner mRunner;

        private const string BookableSql =
            "CASE WHEN ISNULL(c.max_items, 0) > 1 AND ISNULL(s.item_type, 0) IN (0, 1) AND ISNULL(s.mandatory_2nd_member, 0) = 0\n" +
            "              AND ISNULL(g.racketsport_mode, 0) = 0 AND ISNULL(g.booking_wizard_type, 0) <> 2\n" +
            "              AND (ISNULL(g.visible_web, 0) = 1 OR ISNULL(g.visible_mobile, 0) = 1) AND g.deleted IS NULL AND ISNULL(g.locked, 0) = 0\n" +
            "              AND ISNULL(s.web_visible, 1) = 1 AND ISNULL(s.active, 1) = 1 AND ISNULL(s.private_item, 0) = 0\n" +
            "              AND (ISNULL(c.private, 0) = 0 OR c.private_until <= @now) THEN 1 ELSE 0 END";
        private const string BookedSql = "(SELECT ISNULL(SUM(ISNULL(b.quantity, 1)), 0) FROM Member.STMEMBERSET b WHERE b.cal_id = c.cal_id AND ISNULL(b.cancelled, 0) = 0)";

        /// <summary>
        /// Column order here is the ordinal contract for LoadClasses. Booked sums non-cancelled
        /// booking quantities, with a missing quantity counted as 1. The waiting-list and cancelled
        /// flags come back as int 0/1. The auto-cancel moment is filled only when the activity has
        /// a minimum and a cancel lead time and the class has not been auto-cancelled yet. The last
        /// columns carry the engine's own per-class history, which is null for a class that has
        /// never been evaluated.
        /// </summary>
        private const string ClassSelect =
            "\nSELECT c.cal_id, g.owner_id, ISNULL(c.plan_set_id, ''), ISNULL(s.group_id, 0), c.cal_group_id,\n" +
            "       ISNULL(NULLIF(c.cal_description, ''), ISNULL(c.plan_set_id, '')), c.start_date, ISNULL(c.stop_date, c.start_date),\n" +
            "       ISNULL(c.room_id, 0), ISNULL(r.room_name, ''), ISNULL(c.cal_emp_id, 0), LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))),\n" +
        "       ISNULL(c.max_items, 0), (SELECT ISNULL(SUM(ISNULL(b.quantity, 1)), 0) FROM Member.STMEMBERSET b WHERE b.cal_id = c.cal_id AND ISNULL(b.cancelled, 0) = 0),\n" +
        "       CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSETWAIT w WHERE w.cal_id = c.cal_id) THEN 1 ELSE 0 END,\n" +
        "       CAST(ISNULL(c.cancelled, 0) AS int), " + BookableSql + ",\n" +
        "       CASE WHEN ISNULL(s.min_items, 0) > 0 AND ISNULL(s.auto_cancel_minutes, 0) > 0 AND c.auto_cancel_timestamp IS NULL\n" +
        "            THEN DATEADD(minute, -s.auto_cancel_minutes, c.start_date) END,\n" +
            "       (SELECT COUNT(*) FROM Automation.STFILLBOOSTINVITE i WHERE i.cal_id = c.cal_id AND i.status IN (" + StatusInvited + ")),\n" +
            "       fc.booked_before, fc.last_booked, fc.underfilled_on, fc.last_evaluated_on, fc.last_state\n" +
            "FROM Planner.STCALENDAR c\n" +
            "INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\n" +
            "LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id\n" +
            "LEFT JOIN Planner.STROOM r ON r.room_id = c.room_id\n" +
            "LEFT JOIN Employee.STEMP e ON e.emp_id = c.cal_emp_id\n" +
            "LEFT JOIN Automation.STFILLBOOSTCLASS fc ON fc.cal_id = c.cal_id\n" +
            "WHERE g.owner_id = @owner_id AND c.deleted IS NULL";

        /// <summary>
        /// Stores the user before creating the guard, since every query and setting read goes
        /// through ConnectedUser.
        /// </summary>
        public FillBoostEngine(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            mGuard = new AutomationGuard(aConnectedUser);
        }

        /// <summary>
        /// A null user counts as disabled. Otherwise the general automation module must be on and
        /// the rollout parameter, read at owner 0, must be exactly "1".
        /// </summary>
        public static bool IsModuleEnabled(ConnectedUser aConnectedUser)
        {
            return aConnectedUser != null && AutomationFactory.IsModuleEnabled(aConnectedUser) && (aConnectedUser.Parameters.GetParameterValue(RolloutParameter, 0) ?? "") == "1";
        }

        // The clocks are per club and per process.
        private static readonly Dictionary<string, OwnerClock> mClocks = new Dictionary<string, OwnerClock>();

        /// <summary>
        /// Holds the last start time of each periodic job for one club. MinValue makes every job
        /// due on the first call after the process starts.
        /// </summary>
        private class OwnerClock
        {
            public DateTime Selection = DateTime.MinValue;
            public DateTime Fallback = DateTime.MinValue;
            public DateTime Attribution = DateTime.MinValue;
        }

        /// <summary>
        /// Looks up or creates the clock under a lock on the shared map. Callers then change the
        /// returned clock's fields without holding that lock.
        /// </summary>
        private OwnerClock Clock(int aOwnerId)
        {
            string lKey = ConnectedUser.ConnectionString + "|" + aOwnerId;
            lock (mClocks)
            {
                OwnerClock lClock;
                if (!mClocks.TryGetValue(lKey, out lClock)) mClocks[lKey] = lClock = new OwnerClock();
                return lClock;
            }
        }

        /// <summary>
        /// Returns the total number of invitations sent across all of the user's clubs. An
        /// exception in one club is logged and the remaining clubs still run.
        /// </summary>
        public int RunIfDue()
        {
            if (!IsModuleEnabled(ConnectedUser)) return 0;
            int lSent = 0;
            foreach (Club lClub in ConnectedUser.Clubs)
            {
                try { lSent += RunOwnerIfDue(lClub.Id); }
                catch (Exception lEx) { ConnectedUser.InsertLoggingError(lEx, false, "RunIfDue", "FillBoost owner " + lClub.Id); }
            }
            return lSent;
        }

        /// <summary>
        /// Each job stamps its clock before it does the work, so a job that throws is not retried
        /// until its full interval has passed. Example: Fallback stamped at 10:00 and the sending
        /// fails, so the next attempt comes at 10:05 or later. The clocks compare against UTC,
        /// while the quiet-hours check and the runs use Now.
        /// </summary>
        private int RunOwnerIfDue(int aOwnerId)
        {
            // Clubs whose FillBoost settings are switched off are skipped entirely, before their
            // clock is even created.
            FillBoostSettings lSettings = FillBoostSettings.Load(ConnectedUser, aOwnerId);
            if (!lSettings.Enabled) return 0;
            OwnerClock lClock = Clock(aOwnerId);
            DateTime lNow = DateTime.UtcNow;
            int lSent = 0;

            // Attribution first: a booking from an invitation sent earlier must count.
            if ((lNow - lClock.Attribution).TotalMinutes >= 15)
            {
                lClock.Attribution = lNow;
                // Attribution runs even during quiet hours because it sends nothing. If it throws,
                // the fallback and selection jobs are skipped for this call.
                Attribute(aOwnerId);
            }

            AutomationSettings lMessaging = AutomationSettings.Load(ConnectedUser, aOwnerId);
            // During quiet hours no messages go out, and the clocks of the two sending jobs are
            // left alone, so those jobs run on the first call after quiet hours end.
            if (mGuard.IsQuietNow(lMessaging, Now)) return 0;

            if ((lNow - lClock.Fallback).TotalMinutes >= 5)
            {
                lClock.Fallback = lNow;
                // The lock is held on its own connection for the whole send. If another session
                // holds it, the fallbacks are skipped until the next five-minute slot.
                using (SqlConnection lLockConnection = ConnectedUser.GetConnection())
                {
                    if (TakeLock(lLockConnection, aOwnerId))
                    {
                        try { lSent += SendFallbacks(aOwnerId, lSettings, lMessaging); }
                        finally { ReleaseLock(lLockConnection, aOwnerId); }
                    }
                }
            }
            if ((lNow - lClock.Selection).TotalMinutes >= 10)
            {
                lClock.Selection = lNow;
                // RunScheduled takes the same lock again after the fallback block has released it,
                // so the two jobs never overlap within one session.
                lSent += RunScheduled(aOwnerId, lSettings, lMessaging);
            }
            return lSent;
        }

        /// <summary>
        /// Chooses between a daily and an hourly run from the run table, all under the club lock,
        /// so two processes that reach this point together cannot both start a run.
        /// </summary>
        private int RunScheduled(int aOwnerId, FillBoostSettings aSettings, AutomationSettings aMessaging)
        {
            using (SqlConnection lLockConnection = ConnectedUser.GetConnection())
            {
                if (!TakeLock(lLockConnection, aOwnerId)) return 0;
                try
                {
                    DateTime lNow = Now;
                    DateTime? lLastDaily = null, lLastRun = null;
                    // Looks back only as far as yesterday's date. Rows of kind 1 are read as the
                    // last daily run, and kinds 1 and 2 together give the last scheduled run of
                    // either kind.
                    using (SqlCommand lLast = new SqlCommand("\nSELECT MAX(CASE WHEN kind = 1 THEN started_on END), MAX(started_on)\nFROM Automation.STFILLBOOSTRUN WHERE owner_id = @owner_id AND kind IN (1, 2) AND started_on >= @since", lLockConnection) { CommandTimeout = 30 })
                    {
                        lLast.Parameters.AddWithValue("@owner_id", aOwnerId);
                        lLast.Parameters.AddWithValue("@since", lNow.Date.AddDays(-1));
                        using (SqlDataReader lReader = lLast.ExecuteReader())
                        {
                            if (lReader.Read())
                            {
                                lLastDaily = lReader.IsDBNull(0) ? (DateTime?)null : lReader.GetDateTime(0);
                                lLastRun = lReader.IsDBNull(1) ? (DateTime?)null : lReader.GetDateTime(1);
                            }
                        }
                    }
                    // The first scheduled pass on a new calendar day is the daily run. Example:
                    // the last daily run was yesterday 23:50 and it is now 00:10, so a daily run
                    // starts.
                    if (lLastDaily == null || lLastDaily.Value.Date < lNow.Date) return Run(aOwnerId, FillBoostRunKind.Daily, aSettings, aMessaging).InvitesSent;
                    // Otherwise an hourly run starts once 60 minutes have passed since the latest
                    // scheduled run. Example: the daily run started at 07:00, so the next hourly
                    // run is at 08:00 or later, as the ten-minute selection clock allows.
                    if (lLastRun == null || (lNow - lLastRun.Value).TotalMinutes >= 60) return Run(aOwnerId, FillBoostRunKind.Hourly, aSettings, aMessaging).InvitesSent;
                    return 0;
                }
                finally { ReleaseLock(lLockConnection, aOwnerId); }
            }
        }

        /// <summary>The manual button on a class card. Same selection and status rules, respects the switch.</summary>
        public FillBoostRunResult BoostNow(int aOwnerId, int aCalId, int aEmployeeId)
        {
            FillBoostSettings lSettings = FillBoostSettings.Load(ConnectedUser, aOwnerId);
            if (!IsModuleEnabled(ConnectedUser) || !lSettings.Enabled) return new FillBoostRunResult { State = "off" };
            AutomationSettings lMessaging = AutomationSettings.Load(ConnectedUser, aOwnerId);
            if (mGuard.IsQuietNow(lMessaging, Now)) return new FillBoostRunResult { State = "quiet" };
            using (SqlConnection lLockConnection = ConnectedUser.GetConnection())
            {
                if (!TakeLock(lLockConnection, aOwnerId)) return new FillBoostRunResult { State = "busy" };
                // Passes the class id so LoadClasses fetches only that class regardless of window,
                // and passes the employee id so it is recorded as the run's starter.
                try { return Run(aOwnerId, FillBoostRunKind.Manual, lSettings, lMessaging, aCalId, aEmployeeId); }
                finally { ReleaseLock(lLockConnection, aOwnerId); }
            }
        }

        /// <summary>
        /// With a zero timeout, sp_getapplock returns at once: 0 or 1 when the lock is granted and
        /// a negative code when it is not. A session-owned lock belongs to this connection, so the
        /// same connection must be used to release it.
        /// </summary>
        private static bool TakeLock(SqlConnection aConnection, int aOwnerId)
        {
            using (SqlCommand lLock = new SqlCommand("DECLARE @r int; EXEC @r = sp_getapplock @Resource = @resource, @LockMode = 'Exclusive', @LockOwner = 'Session', @LockTimeout = 0; SELECT @r;", aConnection) { CommandTimeout = 30 })
            {
                lLock.Parameters.AddWithValue("@resource", "fillboost_" + aOwnerId);
                return Convert.ToInt32(lLock.ExecuteScalar()) >= 0;
            }
        }

        /// <summary>
        /// Failures are logged instead of thrown, so a release error inside a finally block cannot
        /// replace the exception or result of the run.
        /// </summary>
        private void ReleaseLock(SqlConnection aConnection, int aOwnerId)
        {
            try
            {
                using (SqlCommand lCommand = new SqlCommand("EXEC sp_releaseapplock @Resource = @resource, @LockOwner = 'Session';", aConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@resource", "fillboost_" + aOwnerId);
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lEx) { ConnectedUser.InsertLoggingError(lEx, false, "ReleaseLock", "FillBoost release lock owner " + aOwnerId); }
        }

        /// <summary>
        /// The run row is inserted first so invitations can carry its id. FinishRun in the finally
        /// block writes the counters even when the loop throws.
        /// </summary>
        private FillBoostRunResult Run(int aOwnerId, FillBoostRunKind aKind, FillBoostSettings aSettings, AutomationSettings aMessaging, int aCalId = 0, int? aStartedBy = null)
        {
            DateTime lNow = Now;
            FillBoostRunResult lResult = new FillBoostRunResult { RunId = InsertRun(aOwnerId, aKind, lNow, aStartedBy) };
            try
            {
                // The window runs from WindowStartHours to WindowEndHours after now. For a manual
                // run the class is loaded by id, so these bounds do not apply.
                DateTime lFrom = lNow.AddHours(aSettings.WindowStartHours);
                // The hourly run looks at most 24 hours ahead.
                DateTime lTo = lNow.AddHours(aKind == FillBoostRunKind.Hourly ? Math.Min(24, aSettings.WindowEndHours) : aSettings.WindowEndHours);
                foreach (FillBoostClass lClass in LoadClasses(aOwnerId, lFrom, lTo, aCalId))
                {
                    lResult.ClassesEvaluated++;
                    string lState = Evaluate(lClass, aSettings, lNow, aKind == FillBoostRunKind.Manual);
                    // When no class is found for a manual request, this line never runs and State
                    // keeps whatever the result object started with.
                    if (aCalId > 0) lResult.State = lState; // The button reports what actually happened.
                    // The hourly run only picks up classes that lost bookings since the last look.
                    bool lNoLoss = aKind == FillBoostRunKind.Hourly && lClass.LastBooked.HasValue && lClass.Booked >= lClass.LastBooked.Value;
                    // Every evaluated class is recorded, including rejected ones, so the next
                    // hourly run has a fresh booked count to compare against.
                    TouchClass(lClass, lState, lNow);
                    if (lState != "eligible" || lNoLoss) continue;

                    // A class that is already well covered by earlier invitations gives zero or
                    // less here and sends nothing.
                    int lWanted = InvitesWanted(lClass, aSettings);
                    if (lWanted <= 0) { if (aCalId > 0) lResult.State = "enough"; continue; }

                    lResult.ClassesSelected++;
                    // An error for one class is logged and the loop goes on to the next class;
                    // counters already added remain in the result.
                    try { lResult.InvitesSent += InviteForClass(lResult, lClass, aSettings, aMessaging, lWanted, lNow); }
                    catch (Exception lEx) { ConnectedUser.InsertLoggingError(lEx, false, "Run", "FillBoost class " + lClass.CalId); }
                }
                return lResult;
            }
            finally { FinishRun(lResult); }
        }

        /// <summary>(free spots × invites per spot), capped at the maximum, minus those already invited.</summary>
        public static int InvitesWanted(FillBoostClass aClass, FillBoostSettings aSettings)
        {
            return Math.Min(aClass.FreeSpots * aSettings.InvitesPerSpot, aSettings.MaxInvitesPerClass) - aClass.AlreadyInvited;
        }

        /// <summary>The class gates, in order.</summary>
        public static string Evaluate(FillBoostClass aClass, FillBoostSettings aSettings, DateTime aNow, bool aManual = false)
        {
            if (aClass.Cancelled) return "cancelled";
            if (aClass.Start <= aNow) return "started";
            if (!aClass.Bookable) return "nogroup";
            if (IsExcluded(aClass, aSettings)) return "excluded";
            // The window is open at the near end and closed at the far end. Example: with a 2 to
            // 48 hour window, a class exactly 2 hours away fails and a class exactly 48 hours away
            // passes.
            if (!aManual && (aClass.Start <= aNow.AddHours(aSettings.WindowStartHours) || aClass.Start > aNow.AddHours(aSettings.WindowEndHours))) return "window";
            if (aClass.HasWaitingList) return "waitlist";
            if (aClass.FreeSpots < 1) return "full";
            // Classes with fewer bookings than the club's minimum are not boosted at all.
            if (aClass.Booked < aSettings.MinBookings) return "minbookings";
            // Compares in whole numbers without dividing. Example: capacity 20 and a threshold of
            // 60: 12 booked gives 1200 ≥ 1200, so the class is already full enough; 11 booked
            // gives 1100 and passes on.
            if (aClass.Booked * 100 >= aSettings.ThresholdPct * aClass.Capacity) return "threshold";
            // Once the auto-cancel check moment has passed, inviting more members no longer helps
            // the class.
            if (aClass.AutoCancelAt.HasValue && aNow >= aClass.AutoCancelAt.Value) return "autocancel";
            return "eligible";
        }

        /// <summary>Whether the club's exclusions cover the class.</summary>
        public static bool IsExcluded(FillBoostClass aClass, FillBoostSettings aSettings)
        {
            return aSettings.ExcludeCalGroupIds.Contains(aClass.CalGroupId)
                || (aClass.SetGroupId > 0 && aSettings.ExcludeSetGroupIds.Contains(aClass.SetGroupId))
                || (aClass.RoomId > 0 && aSettings.ExcludeRoomIds.Contains(aClass.RoomId))
                || (aClass.EmpId > 0 && aSettings.ExcludeEmpIds.Contains(aClass.EmpId))
                || (!String.IsNullOrEmpty(aClass.SetId) && aSettings.ExcludeSetIds.Any(s => String.Equals(s, aClass.SetId, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Why IsExcluded says so.</summary>
        public static string ExclusionReason(FillBoostClass aClass, FillBoostSettings aSettings)
        {
            if (!String.IsNullOrEmpty(aClass.SetId) && aSettings.ExcludeSetIds.Any(s => String.Equals(s, aClass.SetId, StringComparison.OrdinalIgnoreCase))) return "activity";
            if (aClass.SetGroupId > 0 && aSettings.ExcludeSetGroupIds.Contains(aClass.SetGroupId)) return "group";
            if (aSettings.ExcludeCalGroupIds.Contains(aClass.CalGroupId)) return "calendar";
            if (aClass.RoomId > 0 && aSettings.ExcludeRoomIds.Contains(aClass.RoomId)) return "room";
            if (aClass.EmpId > 0 && aSettings.ExcludeEmpIds.Contains(aClass.EmpId)) return "coach";
            return null;
        }

        /// <summary>
        /// Sending stops once the class is full or is ten percentage points past the threshold.
        /// Example: capacity 20, threshold 60: 14 booked gives 1400 ≥ 70 × 20 = 1400, so the stop
        /// is reached.
        /// </summary>
        private static bool StopReached(int aBooked, int aCapacity, FillBoostSettings aSettings)
        {
            return aBooked >= aCapacity || (aBooked * 100 >= (aSettings.ThresholdPct + 10) * aCapacity);
        }

        /// <summary>
        /// Scores the pool, then walks candidates from best to worst, re-checking the class live
        /// before each send. Returns the number of invitations sent, and adds every skip to the
        /// run's shared reason counts.
        /// </summary>
        private int InviteForClass(FillBoostRunResult aRun, FillBoostClass aClass, FillBoostSettings aSettings, AutomationSettings aMessaging, int aWanted, DateTime aNow)
        {
            // The skip dictionary belongs to the run, so its totals build up across all classes in
            // that run.
            var lReasons = aRun.Skipped;
            // The cheap gates are counted in SQL; only the survivors are scored here.
            int lPoolBefore = lReasons.Values.Sum();
            var lCandidates = LoadCandidates(aClass, aSettings, aNow, lReasons);
            // Members evaluated for this class are the reasons counted by the pool query plus the
            // candidates that passed it. Example: the totals rise by 120 and 35 candidates remain,
            // so 155 is added.
            aRun.MembersEvaluated += lReasons.Values.Sum() - lPoolBefore + lCandidates.Count;
            // Candidates need a score of at least 25. Ties go to the member who visited most
            // recently, and a missing last visit sorts last.
            var lSelected = lCandidates.Where(c => c.Score >= 25).OrderByDescending(c => c.Score).ThenByDescending(c => c.LastVisit ?? DateTime.MinValue).ToList();
            FillBoostSkipReason.Add(lReasons, "lowscore", lCandidates.Count - lSelected.Count);

            int lInvited = 0, lReached = 0, lBooked = aClass.Booked;
            foreach (FillBoostCandidate lCandidate in lSelected)
            {
                // Stops when enough invitations are out, or when too many candidates have been
                // tried. Example: 6 wanted gives a limit of 6 × 5 + 20 = 50 tries. The rest of the
                // list is counted as "notneeded".
                if (lInvited >= aWanted || lReached >= aWanted * 5 + 20) { FillBoostSkipReason.Add(lReasons, "notneeded", lSelected.Count - lReached); break; }
                lReached++;
                var lLive = LiveCheck(aClass.CalId, lCandidate.MemberId);
                // Somebody may have taken the spot since the pool was read:
                // count the rest, send nothing.
                if (lLive.Cancelled || lLive.HasWaitingList || StopReached(lLive.Booked, aClass.Capacity, aSettings)) { FillBoostSkipReason.Add(lReasons, "notneeded", lSelected.Count - lReached + 1); break; }
                // Keeps the class object's booked count at the live value for the rest of the
                // loop.
                aClass.Booked = lLive.Booked;
                if (lLive.MemberBooked) { FillBoostSkipReason.Add(lReasons, "booked", 1); continue; }
                // A membership that has run out, or a used-up turn card, gives no access to the class.
                if (!lLive.HasAccess) { FillBoostSkipReason.Add(lReasons, "noaccess", 1); continue; }
                // Invite returns null on success, or a reason key that is counted as a skip.
                string lFailure = Invite(aRun.RunId, aClass, lCandidate, aSettings, aMessaging, aNow);
                if (lFailure == null) lInvited++;
                else FillBoostSkipReason.Add(lReasons, lFailure, 1);
            }
            // lBooked is the count from when the class was loaded, so the class row records the
            // booked level from before this boost.
            if (lInvited > 0) MarkBoosted(aClass, lBooked, aNow);
            return lInvited;
        }

        /// <summary>
        /// With a class id, the window and the capacity-above-one filter are left out, so callers
        /// can load any class of the club by id. All parameters are always supplied, even the ones
        /// the chosen filter does not use.
        /// </summary>
        public List<FillBoostClass> LoadClasses(int aOwnerId, DateTime aFrom, DateTime aTo, int aCalId = 0)
        {
            string lWhere = ClassSelect
                + (aCalId > 0 ? " AND c.cal_id = @cal_id" : " AND c.start_date > @from AND c.start_date <= @to AND ISNULL(c.max_items, 0) > 1")
                + "\nORDER BY c.start_date, c.cal_id";
            var lResult = new List<FillBoostClass>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lWhere, lConnection) { CommandTimeout = 120 })
            {
                // Rows come ordered by start time then id. The reader maps each column by its
                // position in ClassSelect.
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@cal_id", aCalId);
                lCommand.Parameters.AddWithValue("@from", aFrom);
                lCommand.Parameters.AddWithValue("@to", aTo);
                lCommand.Parameters.AddWithValue("@now", Now);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                while (lReader.Read())
                {
                    // Columns that go through ISNULL or CASE are read with Convert, so they work
                    // whether SQL returns them as int or as another numeric type.
                    lResult.Add(new FillBoostClass
                    {
                        CalId = lReader.GetInt32(0), OwnerId = lReader.GetInt32(1), SetId = lReader.GetString(2),
                        SetGroupId = Convert.ToInt32(lReader.GetValue(3)), CalGroupId = lReader.GetInt32(4), Activity = lReader.GetString(5),
                        Start = lReader.GetDateTime(6), End = lReader.GetDateTime(7), RoomId = Convert.ToInt32(lReader.GetValue(8)), Room = lReader.GetString(9),
                        EmpId = Convert.ToInt32(lReader.GetValue(10)), Coach = lReader.GetString(11),
                        Capacity = Convert.ToInt32(lReader.GetValue(12)), Booked = Convert.ToInt32(lReader.GetValue(13)), HasWaitingList = lReader.GetInt32(14) == 1,
                        Cancelled = lReader.GetInt32(15) == 1, Bookable = lReader.GetInt32(16) == 1,
                        AutoCancelAt = lReader.IsDBNull(17) ? (DateTime?)null : lReader.GetDateTime(17),
                        AlreadyInvited = lReader.GetInt32(18), BookedBefore = lReader.IsDBNull(19) ? (int?)null : lReader.GetInt32(19),
                        LastBooked = lReader.IsDBNull(20) ? (int?)null : lReader.GetInt32(20),
                        UnderfilledOn = lReader.IsDBNull(21) ? (DateTime?)null : lReader.GetDateTime(21),
                        LastEvaluatedOn = lReader.IsDBNull(22) ? (DateTime?)null : lReader.GetDateTime(22),
                        LastState = lReader.IsDBNull(23) ? null : lReader.GetString(23)
                    });
                }
                return lResult;
            }
        }

        /// <summary>
        /// Updates the class's tracking row, or inserts it when the update touched no rows. It
        /// writes the booked count and state that the next hourly run compares against.
        /// </summary>
        private void TouchClass(FillBoostClass aClass, string aState, DateTime aNow)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "\nUPDATE Automation.STFILLBOOSTCLASS SET last_evaluated_on = @now, last_booked = @booked, last_state = @state WHERE cal_id = @cal_id;\nIF @@ROWCOUNT = 0\n    INSERT INTO Automation.STFILLBOOSTCLASS (cal_id, owner_id, last_evaluated_on, last_booked, last_state) VALUES (@cal_id, @owner_id, @now, @booked, @state);",
                lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@cal_id", aClass.CalId);
                lCommand.Parameters.AddWithValue("@owner_id", aClass.OwnerId);
                lCommand.Parameters.AddWithValue("@now", aNow);
                lCommand.Parameters.AddWithValue("@booked", aClass.Booked);
                // The state is sent as a VarChar of length 20; a null state is stored as an empty
                // string.
                lCommand.Parameters.Add("@state", System.Data.SqlDbType.VarChar, 20).Value = aState ?? "";
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// ISNULL keeps the first values, so a class boosted in several runs keeps the date,
        /// capacity and booked count from its first boost. The UPDATE only finds a row when
        /// TouchClass has already written one, which Run does earlier in the same loop.
        /// </summary>
        private void MarkBoosted(FillBoostClass aClass, int aBookedBefore, DateTime aNow)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "\nUPDATE Automation.STFILLBOOSTCLASS\nSET first_boosted_on = ISNULL(first_boosted_on, @now), capacity_before = ISNULL(capacity_before, @capacity), booked_before = ISNULL(booked_before, @booked)\nWHERE cal_id = @cal_id;",
                lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@cal_id", aClass.CalId);
                lCommand.Parameters.AddWithValue("@now", aNow);
                lCommand.Parameters.AddWithValue("@capacity", aClass.Capacity);
                lCommand.Parameters.AddWithValue("@booked", aBookedBefore);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>The whole pool in SQL, scored through <see cref="Score"/>.</summary>
        public List<FillBoostCandidate> LoadCandidates(FillBoostClass aClass, FillBoostSettings aSettings, DateTime aNow, Dictionary<string, int> aReasons = null)
        {
            // Every member with access on the class day goes into a temporary pool
            // with the first gate that rejects them; the reasons are counted, only
            // the rest are read back and scored.
            string lScript = @"
SET NOCOUNT ON;
WITH h AS (
    SELECT ms.member_id, c.plan_set_id, c.start_date, c.room_id, c.cal_emp_id
    FROM Member.STMEMBERSET ms
    INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
    INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
    WHERE g.owner_id = @owner_id AND ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0
      AND c.deleted IS NULL AND ISNULL(c.cancelled, 0) = 0 AND c.start_date >= @d180 AND c.start_date < @now
), a AS (
    SELECT h.member_id, COUNT(*) AS attended180,
           SUM(CASE WHEN h.start_date >= @d90 AND h.plan_set_id = @set_id THEN 1 ELSE 0 END) AS activity90,
           SUM(CASE WHEN h.start_date >= @d90 AND DATEDIFF(day, 0, h.start_date) % 7 = DATEDIFF(day, 0, @start) % 7
                     AND ABS(DATEDIFF(minute, CAST(h.start_date AS time), CAST(@start AS time))) <= 60 THEN 1 ELSE 0 END) AS slot90,
           SUM(CASE WHEN h.start_date >= @d90 AND @emp_id > 0 AND h.cal_emp_id = @emp_id THEN 1 ELSE 0 END) AS coach90
    FROM h GROUP BY h.member_id
), tr AS (
    SELECT x.member_id, x.room_id
    FROM (SELECT h.member_id, h.room_id, ROW_NUMBER() OVER (PARTITION BY h.member_id ORDER BY COUNT(*) DESC, h.room_id) AS rn
          FROM h WHERE h.start_date >= @d90 AND h.room_id > 0 GROUP BY h.member_id, h.room_id) x
    WHERE x.rn = 1
)
SELECT m.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS full_name, ISNULL(m.retention_status_id, 0) AS ret, m.last_visit,
       ISNULL(a.activity90, 0) AS activity90, ISNULL(a.slot90, 0) AS slot90, ISNULL(a.coach90, 0) AS coach90,
       CASE WHEN @room_id > 0 AND tr.room_id = @room_id THEN 1 ELSE 0 END AS own_room,
       -- the win-back path: how often a member who did not come in the last 180 days came to THIS activity before
       CASE WHEN ISNULL(a.attended180, 0) = 0 AND ISNULL(m.retention_status_id, 0) IN (3, 4)
            THEN (SELECT COUNT(*) FROM Member.STMEMBERSET wb2 INNER JOIN Planner.STCALENDAR wbc2 ON wbc2.cal_id = wb2.cal_id
                  WHERE wb2.member_id = m.member_id AND ISNULL(wb2.cancelled, 0) = 0 AND wbc2.plan_set_id = @set_id AND wbc2.start_date < @now)
            ELSE 0 END AS winback_activity,
       CASE
         -- the club's test list (parameter fillboost_only_members)
         WHEN @only <> '' AND m.member_id NOT IN (SELECT TRY_CAST(o.value AS int) FROM STRING_SPLIT(@only, ',') o WHERE TRY_CAST(o.value AS int) IS NOT NULL) THEN 'audience'
         -- not frozen (-1), not inactive (0), not a visitor without a membership (5)
         WHEN ISNULL(m.retention_status_id, 0) NOT IN (1, 2, 3, 4) THEN 'status'
         -- an invite is a commercial message: only members who opted in (the same consent as a commercial journey step)
         WHEN ISNULL(m.newsletter, 0) = 0 THEN 'optin'
         -- came to a class in the last 180 days, or is slipping away and used to come to THIS activity (win-back)
         WHEN NOT (ISNULL(a.attended180, 0) >= 1
                   OR (ISNULL(m.retention_status_id, 0) IN (3, 4)
                       AND (SELECT COUNT(*) FROM Member.STMEMBERSET wb INNER JOIN Planner.STCALENDAR wbc ON wbc.cal_id = wb.cal_id
                            WHERE wb.member_id = m.member_id AND ISNULL(wb.cancelled, 0) = 0 AND wbc.plan_set_id = @set_id AND wbc.start_date < @now) >= 3))
              THEN 'norecent'
         WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSET r1 WHERE r1.cal_id = @cal_id AND r1.member_id = m.member_id AND ISNULL(r1.cancelled, 0) = 0)
           OR EXISTS (SELECT 1 FROM Member.STMEMBERSETWAIT w1 WHERE w1.cal_id = @cal_id AND w1.member_id = m.member_id) THEN 'booked'
         -- nothing else booked around the class
         WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSET o INNER JOIN Planner.STCALENDAR oc ON oc.cal_id = o.cal_id
                      WHERE o.member_id = m.member_id AND ISNULL(o.cancelled, 0) = 0 AND oc.deleted IS NULL AND ISNULL(oc.cancelled, 0) = 0
                        AND oc.start_date < DATEADD(minute, @buffer, @stop) AND ISNULL(oc.stop_date, oc.start_date) > DATEADD(minute, -@buffer, @start)) THEN 'overlap'
         -- invited for this class before, or for any class within the cooldown
         WHEN EXISTS (SELECT 1 FROM Automation.STFILLBOOSTINVITE i1 WHERE i1.cal_id = @cal_id AND i1.member_id = m.member_id) THEN 'invited'
         WHEN EXISTS (SELECT 1 FROM Automation.STFILLBOOSTINVITE i2
                      WHERE i2.member_id = m.member_id AND i2.status IN (" + StatusInvited + @") AND ISNULL(i2.sent_on, i2.created_on) >= @cooldown_from) THEN 'cooldown'
         ELSE '' END AS reason
INTO #fbpool
FROM Member.STMEMBER m
LEFT JOIN a ON a.member_id = m.member_id
LEFT JOIN tr ON tr.member_id = m.member_id
WHERE m.owner = @owner_id AND m.member_id > 0 AND ISNULL(m.block, 0) = 0
  -- the members who could come that day: a membership that runs on the day of the class, or a turn card with visits left
  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp
              WHERE mp.member_id = m.member_id AND mp.deleted IS NULL AND CONVERT(date, mp.sub_begin) <= @class_day
                AND (mp.sub_end IS NULL OR CONVERT(date, mp.sub_end) >= @class_day)
                AND (ISNULL(mp.max_visits, 0) = 0 OR mp.max_visits_left > 0)
                AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = mp.sub_id AND cs.sub_type = 3));

SELECT reason, COUNT(*) FROM #fbpool WHERE reason <> '' GROUP BY reason;

SELECT p.member_id, p.full_name, p.ret, p.last_visit, p.activity90, p.slot90, p.coach90, p.own_room, p.winback_activity,
       (SELECT COUNT(DISTINCT l.visit_day) FROM Member.STMEMBERLOG l
        WHERE l.member_id = p.member_id AND l.visit_day >= @d30 AND " + CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status") + @"),
       (SELECT COUNT(*) FROM Automation.STFILLBOOSTINVITE i WHERE i.member_id = p.member_id AND i.status = 4),
       (SELECT COUNT(*) FROM Automation.STFILLBOOSTINVITE i INNER JOIN Planner.STCALENDAR ic ON ic.cal_id = i.cal_id
        WHERE i.member_id = p.member_id AND i.status IN (1, 2, 3) AND i.sent_on >= @d90 AND ic.start_date < @now),
       (SELECT COUNT(*) FROM Member.STMEMBERSET lc INNER JOIN Planner.STCALENDAR lcc ON lcc.cal_id = lc.cal_id
        WHERE lc.member_id = p.member_id AND lc.cancelled = 1 AND ISNULL(lc.cancelled_by, 0) = 0 AND lc.cancelled_on >= @d90
          AND lcc.plan_set_id = @set_id AND DATEDIFF(minute, lc.cancelled_on, lcc.start_date) < @late_minutes),
       CASE WHEN EXISTS (SELECT 1 FROM General.STLOGIN lg WHERE lg.member_id = p.member_id AND lg.success = 1 AND ISNULL(lg.device_id, '') <> '') THEN 1 ELSE 0 END,
       CASE WHEN ISNULL(m.email_address, '') LIKE '%_@_%._%' THEN 1 ELSE 0 END,
       CASE WHEN LEN(ISNULL(m.mobile_nbr, '')) >= 4 THEN 1 ELSE 0 END
FROM #fbpool p
INNER JOIN Member.STMEMBER m ON m.member_id = p.member_id
WHERE p.reason = '';

DROP TABLE #fbpool;";
            // The club's late-cancellation window in hours feeds the late-cancel count in the
            // candidate query. Zero or a negative value falls back to 24 hours.
            int lLateHours = GetParameterValueNumeric("reservation_late_cancel_hours", aClass.OwnerId);
            if (lLateHours <= 0) lLateHours = 24;

            var lResult = new List<FillBoostCandidate>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lScript, lConnection) { CommandTimeout = 180 })
            {
                // The script builds #fbpool with each member who has a usable membership or turn
                // card on the class day, giving each one the first reason, in CASE order, that
                // rules them out. It returns the count per reason, then the members with no reason
                // together with their scoring inputs. The temporary table is dropped at the end of
                // the script.
                lCommand.Parameters.AddWithValue("@owner_id", aClass.OwnerId);
                lCommand.Parameters.AddWithValue("@cal_id", aClass.CalId);
                lCommand.Parameters.AddWithValue("@set_id", aClass.SetId ?? "");
                lCommand.Parameters.AddWithValue("@start", aClass.Start);
                lCommand.Parameters.AddWithValue("@stop", aClass.End);
                // The class day is passed as a date so the membership-window checks compare by day
                // and ignore the time.
                lCommand.Parameters.AddWithValue("@class_day", aClass.Start.Date);
                lCommand.Parameters.AddWithValue("@room_id", aClass.RoomId);
                lCommand.Parameters.AddWithValue("@emp_id", aClass.EmpId);
                lCommand.Parameters.AddWithValue("@now", aNow);
                // The 30-day visit window starts at midnight, while the 90- and 180-day windows
                // keep the current time of day.
                lCommand.Parameters.AddWithValue("@d30", aNow.Date.AddDays(-30));
                lCommand.Parameters.AddWithValue("@d90", aNow.AddDays(-90));
                lCommand.Parameters.AddWithValue("@d180", aNow.AddDays(-180));
                // Bookings that start or end within 30 minutes of the class count as an "overlap".
                lCommand.Parameters.AddWithValue("@buffer", 30);
                // A member invited for any class, in one of the StatusInvited statuses, within
                // CooldownDays is skipped as "cooldown".
                lCommand.Parameters.AddWithValue("@cooldown_from", aNow.AddDays(-aSettings.CooldownDays));
                lCommand.Parameters.AddWithValue("@late_minutes", lLateHours * 60);
                // An empty or whitespace-only test list turns the "audience" gate off.
                lCommand.Parameters.AddWithValue("@only", (ConnectedUser.Parameters.GetParameterValue(OnlyMembersParameter, aClass.OwnerId) ?? "").Trim());

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // Counted per gate in SQL; the reasons are what the run reports.
                    while (lReader.Read()) FillBoostSkipReason.Add(aReasons, lReader.GetString(0), lReader.GetInt32(1));
                    // Moves from the per-reason counts to the candidate rows. Those rows are read
                    // by position, in the order of the script's last SELECT.
                    lReader.NextResult();
                    while (lReader.Read())
                {
                    var lCandidate = new FillBoostCandidate { MemberId = lReader.GetInt32(0), Name = lReader.GetString(1), RetentionStatus = lReader.GetInt32(2) };
                    lCandidate.LastVisit = lReader.IsDBNull(3) ? (DateTime?)null : lReader.GetDateTime(3);
                    lCandidate.HasApp = lReader.GetInt32(13) == 1;
                    lCandidate.HasEmail = lReader.GetInt32(14) == 1;
                    lCandidate.HasMobile = lReader.GetInt32(15) == 1;
                    // The ordinals reorder the columns into Score's argument order: activity,
                    // slot, coach, room, visits in 30 days, converted invitations, ignored
                    // invitations, late cancellations, and the win-back count last.
                    Score(lCandidate, aSettings, lReader.GetInt32(4), lReader.GetInt32(5), lReader.GetInt32(6), lReader.GetInt32(7) == 1, lReader.GetInt32(9), lReader.GetInt32(10), lReader.GetInt32(11), lReader.GetInt32(12), lReader.GetInt32(8));
                    lResult.Add(lCandidate);
                }
                }
                return lResult;
            }
        }

        /// <summary>Turns the observable counts of a pool row into a candidate with a score breakdown.</summary>
        public static void Score(FillBoostCandidate aCandidate, FillBoostSettings aSettings, int aSameActivity, int aSameSlot, int aSameCoach, bool aOwnRoom,
            int aVisits30, int aBookedInvites, int aIgnoredInvites, int aLateCancels, int aWinbackActivity = 0)
        {
            var lBreakdown = aCandidate.Breakdown;
            // Same-activity history and the win-back activity bonus exclude each other: the
            // win-back 25 only applies when the member has no recent visit to this activity and
            // went to it at least three times before.
            if (aSameActivity > 0) lBreakdown["activity"] = 40;
            else if (aSettings.RetentionBoost && aWinbackActivity >= 3) lBreakdown["winbackactivity"] = 25;
            if (aSameSlot > 0) lBreakdown["slot"] = 25;
            if (aOwnRoom) lBreakdown["room"] = 10;
            if (aSameCoach >= 2) lBreakdown["coach"] = 10;
            // Worth 5 per visit day in the last 30 days, capped at 15. Example: 2 days give 10 and
            // 4 days give 15.
            if (aVisits30 > 0) lBreakdown["visits"] = Math.Min(15, aVisits30 * 5);
            // Statuses 1 and 2 get a lift, the ones slipping away (3 and 4) get the win-back push.
            if (aSettings.RetentionBoost)
            {
                if (aCandidate.RetentionStatus == 1 || aCandidate.RetentionStatus == 2) lBreakdown["retention"] = 15;
                else if (aCandidate.RetentionStatus == 3 || aCandidate.RetentionStatus == 4) lBreakdown["winback"] = 20;
            }
            if (aBookedInvites > 0) lBreakdown["converted"] = 10;
            // Each earlier ignored invitation costs 10 points. Example: 3 ignored give -30.
            if (aIgnoredInvites > 0) lBreakdown["ignored"] = -10 * aIgnoredInvites;
            if (aLateCancels >= 2) lBreakdown["latecancel"] = -15;

            // The sum is clamped to 0–100. Example: activity 40 + slot 25 + visits 10 + retention
            // 15 - ignored 20 = 70, which is above the selection bar of 25.
            aCandidate.Score = Math.Max(0, Math.Min(100, lBreakdown.Values.Sum()));
        }

        /// <summary>
        /// A snapshot of one class and one member taken just before a send.
        /// </summary>
        private class LiveState { public int Booked; public bool HasWaitingList, Cancelled, MemberBooked, HasAccess; }

        /// <summary>
        /// Runs one query per candidate, so the booked count and access are as current as possible
        /// when the message goes out.
        /// </summary>
        private LiveState LiveCheck(int aCalId, int aMemberId)
        {
            // A membership that has run out, or a turn card whose visits are used up,
            // gives no access to the class: the database's access checks decide.
            const string lSql = @"
SELECT (SELECT ISNULL(SUM(ISNULL(b.quantity, 1)), 0) FROM Member.STMEMBERSET b WHERE b.cal_id = @cal_id AND ISNULL(b.cancelled, 0) = 0),
       CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSETWAIT w WHERE w.cal_id = @cal_id) THEN 1 ELSE 0 END,
       ISNULL((SELECT CASE WHEN ISNULL(c.cancelled, 0) = 1 OR c.deleted IS NOT NULL THEN 1 ELSE 0 END FROM Planner.STCALENDAR c WHERE c.cal_id = @cal_id), 1),
       CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSET r WHERE r.cal_id = @cal_id AND r.member_id = @member_id AND ISNULL(r.cancelled, 0) = 0) THEN 1 ELSE 0 END,
       CASE WHEN dbo.F_HasAccessReservationDate(@member_id, @cal_id) = 1 AND dbo.F_HasAccessReservation(@member_id, @cal_id) = 1 THEN 1 ELSE 0 END";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@cal_id", aCalId);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                // The query has no FROM clause, so it always returns exactly one row.
                lReader.Read();
                return new LiveState { Booked = Convert.ToInt32(lReader.GetValue(0)), HasWaitingList = lReader.GetInt32(1) == 1, Cancelled = lReader.GetInt32(2) == 1, MemberBooked = lReader.GetInt32(3) == 1, HasAccess = lReader.GetInt32(4) == 1 };
                }
            }
        }

        /// <summary>
        /// Returns null when a message was sent, or a skip reason otherwise. Channels are tried in
        /// the order push, email, text, and the first one that succeeds ends the attempt, so each
        /// member gets one message per invitation.
        /// </summary>
        private string Invite(int aRunId, FillBoostClass aClass, FillBoostCandidate aCandidate, FillBoostSettings aSettings, AutomationSettings aMessaging, DateTime aNow)
        {
            Member lMember = new Member(ConnectedUser, aCandidate.MemberId, false);
            List<FillBoostChannel> lChannels = new List<FillBoostChannel>();

            // Push needs the club switch, a successful app login on a device and the member's own
            // push setting.
            if (aSettings.Push && aCandidate.HasApp && lMember.PushNotifications) lChannels.Add(FillBoostChannel.Push);
            if (CanMail(aSettings, aMessaging, lMember, aNow)) lChannels.Add(FillBoostChannel.Email);
            // A text message needs the club switch, a number of at least four characters, no cap
            // reason from the guard, and a monthly budget that is not yet spent.
            if (aSettings.Sms && (lMember.MobileNumber ?? "").Length >= 4 && mGuard.GetCapReason(aMessaging, aClass.OwnerId, lMember.MemberId, false, aNow) == null && !SmsBudgetSpent(aMessaging, aClass.OwnerId, aNow)) lChannels.Add(FillBoostChannel.Sms);
            if (lChannels.Count == 0) return "nochannel";

            // The token goes into the booking link, and a fallback email for this invitation
            // reuses it.
            string lToken = Guid.NewGuid().ToString("N");
            int lInviteId = InsertInvite(aRunId, aClass, aCandidate, lToken, lChannels[0], aNow);
            // Zero means a row for this class and member already existed or was inserted by a
            // concurrent run, so nothing is sent.
            if (lInviteId <= 0) return "invited"; // the unique index won the race

            string lFailure = "";
            foreach (FillBoostChannel lChannel in lChannels)
            {
                var lSent = Send(lChannel, aClass, lMember, lToken, aSettings);
                if (lSent.Item1)
                {
                    UpdateInvite(lInviteId, FillBoostInviteStatus.Sent, lChannel, aNow, lSent.Item2, "");
                    return null;
                }
                // Only the last channel's error is kept, and it is stored on the failed
                // invitation.
                lFailure = lSent.Item3;
            }
            // A failed invitation keeps the first planned channel, with no send time and no outbox
            // id.
            UpdateInvite(lInviteId, FillBoostInviteStatus.Failed, lChannels[0], null, 0, lFailure);
            return "failed";
        }

        private bool CanMail(FillBoostSettings aSettings, AutomationSettings aMessaging, Member aMember, DateTime aNow)
        {
            // The final argument to the cap check marks this as an email, unlike the text-message
            // check in Invite.
            return aSettings.Email && aMember.HasValidEmail && mGuard.GetCapReason(aMessaging, aMember.OwnerId, aMember.MemberId, true, aNow) == null;
        }

        private bool SmsBudgetSpent(AutomationSettings aMessaging, int aOwnerId, DateTime aNow)
        {
            // With no budget set, or when the club does not stop on reaching it, the budget never
            // counts as spent.
            if (aMessaging.MonthlyBudget <= 0 || !aMessaging.StopOnLimit) return false;
            DateTime lSince = new DateTime(aNow.Year, aNow.Month, 1);
            int lInvites;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("\nSELECT (SELECT COUNT(*) FROM Automation.STFILLBOOSTINVITE WHERE owner_id = @owner_id AND channel = 3 AND sent_on >= @since)\n     + (SELECT COUNT(*) FROM Automation.STFILLBOOSTINVITE WHERE owner_id = @owner_id AND fallback_channel = 3 AND fallback_sent_on >= @since)", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@since", lSince);
                // Counts this month's invitations that went out on channel code 3, either as the
                // first message or as the fallback.
                lInvites = (int)lCommand.ExecuteScalar();
            }
            // Each message counts as 0.10 against the budget. Example: 250 other automation
            // messages + 50 invitations = 300 × 0.10 = 30, which meets a budget of 30, so no more
            // are sent.
            return (mGuard.CountAutomationSms(aOwnerId, null, lSince) + lInvites) * 0.10m >= aMessaging.MonthlyBudget;
        }

        /// <summary>
        /// Returns success, the outbox id (0 for push) and an error text. Exceptions are logged and
        /// returned as a failure, so one bad send never stops the class loop.
        /// </summary>
        private (bool, int, string) Send(FillBoostChannel aChannel, FillBoostClass aClass, Member aMember, string aToken, FillBoostSettings aSettings)
        {
            try
            {
                // The language code is upper-cased so it matches the NL/FR/DE keys used by the
                // text and culture lookups.
                string lLanguage = (aMember.LanguageId ?? "").ToUpperInvariant();
                string lLink = BookLink(aClass, aToken);
                var lValues = FieldValues(aClass, lLanguage, lLink);
                switch (aChannel)
                {
                    case FillBoostChannel.Push:
                        {
                            string lText = Fill(PushText(aSettings, aClass, lLanguage), lValues, false);
                            // The push message expires at the class start, rounded up to whole
                            // days and never less than one. Example: a class in 30 hours gives
                            // 1.25, so 2 days.
                            int lExpiry = Math.Max(1, (int)Math.Ceiling((aClass.Start - Now).TotalDays));
                            string lMessage = JsonConvert.SerializeObject(new { groupId = aClass.CalGroupId, calId = aClass.CalId, start = aClass.Start, memberId = aMember.MemberId, ownerId = aMember.OwnerId, fillBoost = true, url = lLink });
                            bool lOk = aMember.SendPushMessage(lText, aClass.Activity, lExpiry, Notifications.NotificationType.WaitlistPlaceFree, aClass.CalId, lMessage);
                            return (lOk, 0, lOk ? "" : "The push service did not accept the message");
                        }
                    case FillBoostChannel.Email:
                        {
                            // The template id returned with the mail is null when the default
                            // branded text is used.
                            var lMail = MailContent(aClass, aMember, lLanguage, lValues, aSettings);
                            int lOutboxId = aMember.SendEmailQueued(lMail.Item1, lMail.Item2, "Automation", lMail.Item3);
                            return (lOutboxId > 0, lOutboxId, lOutboxId > 0 ? "" : "The email could not be queued");
                        }
                    case FillBoostChannel.Sms:
                        {
                            // Member placeholders such as a first name are filled after the class
                            // fields.
                            string lText = aMember.ReplaceWithMemberInfo(Fill(Text("msgFillBoostSms", lLanguage), lValues, false));
                            int lOutboxId = aMember.SendSMSQueued(lText, "", false, "Automation");
                            return (lOutboxId > 0, lOutboxId, lOutboxId > 0 ? "" : "The text message could not be queued");
                        }
                    default:
                        return (false, 0, "Unknown channel");
                }
            }
            catch (Exception lEx)
            {
                ConnectedUser.InsertLoggingError(lEx, false, "Send", "FillBoost send " + aChannel + " member " + aMember.MemberId + " class " + aClass.CalId);
                return (false, 0, ClubUtilities.Truncate(lEx.Message, 250));
            }
        }

        /// <summary>
        /// Tries the club's own push text in the member's language, then the club's English text,
        /// then the translated default. Blank club texts are skipped.
        /// </summary>
        private string PushText(FillBoostSettings aSettings, FillBoostClass aClass, string aLanguage)
        {
            if (aSettings.PushTexts != null)
            {
                if (aSettings.PushTexts.TryGetValue(aLanguage, out string lText) && !String.IsNullOrWhiteSpace(lText)) return lText;
                if (aSettings.PushTexts.TryGetValue("EN", out string lEn) && !String.IsNullOrWhiteSpace(lEn)) return lEn;
            }
            // An empty coach name picks the variant that leaves out the coach.
            return Text("msgFillBoostPush" + (aClass.Coach == "" ? "NoCoach" : ""), aLanguage);
        }

        private (string, string, int?) MailContent(FillBoostClass aClass, Member aMember, string aLanguage, Dictionary<string, string> aValues, FillBoostSettings aSettings)
        {
            // The club's own template, when it has a text in the member's language.
            if (aSettings.EmailTemplateId > 0)
            {
                var lTemplate = ConnectedUser.EmailTemplates.FindById(aSettings.EmailTemplateId);
                string lMessage = lTemplate?.GetMessageForLanguage(aLanguage) ?? "";
                // A template counts only when it has a body in the member's language. The subject
                // is filled as plain text and the body with HTML encoding, except for the link.
                if (lMessage != "") return (Fill(lTemplate.GetSubjectForLanguage(aLanguage) ?? "", aValues, false), Fill(lMessage, aValues, true), aSettings.EmailTemplateId);
            }

            // Otherwise the club's branding decorates the default text.
            if (mRunner == null) mRunner = new AutomationRunner(ConnectedUser);
            string lSubject = Fill(Text("msgFillBoostMailSubject", aLanguage), aValues, false);
            string lBody = Fill(Text("msgFillBoostMailBody" + (aClass.Coach == "" ? "NoCoach" : ""), aLanguage), aValues, false);
            string lUnsubscribe = "<a href=\"[UNSUBSCRIBEURL]\" style=\"font-size:12px;color:#7b8794;\">" + (aLanguage == "NL" ? "Geen uitnodigingen meer ontvangen" : aLanguage == "FR" ? "Ne plus recevoir d'invitations" : aLanguage == "DE" ? "Keine Einladungen mehr erhalten" : "Stop these invitations") + "</a>";
            // The unsubscribe link replaces the marker after the branding step, so the link's HTML
            // goes into the final body as written.
            return (lSubject, mRunner.BrandedEmailBody(aMember.OwnerId, lBody, aLanguage).Replace(UnsubscribeMarker, lUnsubscribe), null);
        }
        private const string UnsubscribeMarker = "{unsubscribe}";

        public string BookLink(FillBoostClass aClass, string aToken)
        {
            return (ConnectedUser.GetBaseUrlCore(aClass.OwnerId, true) ?? "").TrimEnd('/') + "/c/" + aClass.CalId + "?fb=" + aToken;
        }

        /// <summary>
        /// The keys here are the codes listed in FieldCodes. The incentive field is always filled
        /// with an empty string.
        /// </summary>
        private static Dictionary<string, string> FieldValues(FillBoostClass aClass, string aLanguage, string aLink)
        {
            CultureInfo lCulture = CultureFor(aLanguage);
            return new Dictionary<string, string>
            {
                ["[FILLBOOST_CLASSNAME]"] = aClass.Activity,
                ["[FILLBOOST_CLASSDATE]"] = aClass.Start.ToString("dddd d MMMM", lCulture),
                ["[FILLBOOST_CLASSTIME]"] = aClass.Start.ToString("HH:mm"),
                ["[FILLBOOST_COACH]"] = aClass.Coach,
                ["[FILLBOOST_FREESPOTS]"] = aClass.FreeSpots.ToString(),
                ["[FILLBOOST_BOOKLINK]"] = aLink,
                ["[FILLBOOST_INCENTIVE]"] = ""
            };
        }

        /// <summary>
        /// Unknown or empty languages use British English. If a culture cannot be created, the
        /// invariant culture is used instead.
        /// </summary>
        private static CultureInfo CultureFor(string aLanguage)
        {
            try
            {
                switch (aLanguage)
                {
                    case "NL": return new CultureInfo("nl-BE");
                    case "FR": return new CultureInfo("fr-BE");
                    case "DE": return new CultureInfo("de-DE");
                    default: return new CultureInfo("en-GB");
                }
            }
            catch { return CultureInfo.InvariantCulture; }
        }

        /// <summary>
        /// The same placeholder codes that FieldValues fills; the two lists need to stay in step.
        /// </summary>
        public static readonly string[] FieldCodes = new[] { "[FILLBOOST_CLASSNAME]", "[FILLBOOST_CLASSDATE]", "[FILLBOOST_CLASSTIME]", "[FILLBOOST_COACH]", "[FILLBOOST_FREESPOTS]", "[FILLBOOST_BOOKLINK]", "[FILLBOOST_INCENTIVE]" };

        /// <summary>
        /// Replaces every placeholder in the text. In HTML mode values are encoded, except for the
        /// booking link, which is inserted as it is.
        /// </summary>
        private static string Fill(string aText, Dictionary<string, string> aValues, bool aHtml)
        {
            foreach (KeyValuePair<string, string> lValue in aValues) aText = aText.Replace(lValue.Key, aHtml && lValue.Key != "[FILLBOOST_BOOKLINK]" ? WebUtility.HtmlEncode(lValue.Value) : lValue.Value);
            return aText;
        }

        /// <summary>
        /// A translation that is empty or simply echoes the key counts as missing, and so does any
        /// error from the lookup; both fall back to the built-in texts. Literal backslash-n pairs
        /// in translations become real line breaks.
        /// </summary>
        private string Text(string aKey, string aLanguage)
        {
            try
            {
                string lText = ConnectedUser.LanguageResources.Translate(aKey, aLanguage);
                if (!String.IsNullOrEmpty(lText) && !String.Equals(lText, aKey, StringComparison.OrdinalIgnoreCase)) return lText.Replace("\\n", "\n");
            }
            catch { }
            return DefaultText(aKey, aLanguage);
        }

        /// <summary>
        /// Maps NL, FR and DE to their slots and any other language to English. An unknown key
        /// returns an empty string.
        /// </summary>
        public static string DefaultText(string aKey, string aLanguage)
        {
            int lLanguage = aLanguage == "NL" ? 0 : aLanguage == "FR" ? 1 : aLanguage == "DE" ? 3 : 2;
            return DefaultTexts.TryGetValue(aKey, out string[] lTexts) ? lTexts[lLanguage] : "";
        }

        /// <summary>
        /// Sends one follow-up email for invitations with status 1 and channel 1 that have no
        /// fallback yet and were sent between 8 days and 2 hours ago. Every row handled gets a
        /// fallback channel, even None, and a non-null value takes it out of this query next time.
        /// </summary>
        private int SendFallbacks(int aOwnerId, FillBoostSettings aSettings, AutomationSettings aMessaging)
        {
            DateTime lNow = Now;
            // All pending rows are read before any sending starts, so the reader's connection is
            // closed during the sends.
            var lPending = new List<(int InviteId, int CalId, int MemberId, string Token)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("\nSELECT i.invite_id, i.cal_id, i.member_id, i.token\nFROM Automation.STFILLBOOSTINVITE i\nWHERE i.owner_id = @owner_id AND i.status = 1 AND i.channel = 1 AND i.fallback_channel IS NULL\n  AND i.sent_on <= @before AND i.sent_on >= @since", lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@before", lNow.AddHours(-2));
                lCommand.Parameters.AddWithValue("@since", lNow.AddDays(-8));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                while (lReader.Read())
                    lPending.Add((lReader.GetInt32(0), lReader.GetInt32(1), lReader.GetInt32(2), lReader.GetString(3)));
            }

            int lSent = 0;
            foreach (var lInvite in lPending)
            {
                try
                {
                    // Reloads the class by id and evaluates it in manual mode, so every gate
                    // except the window still applies. A class that cannot be loaded counts as
                    // cancelled.
                    FillBoostClass lClass = LoadClasses(aOwnerId, lNow, lNow, lInvite.CalId).FirstOrDefault();
                    string lState = lClass == null ? "cancelled" : Evaluate(lClass, aSettings, lNow, true);
                    if (lState != "eligible") { SetFallback(lInvite.InviteId, FillBoostChannel.None, null, 0, "No follow-up mail: " + lState); continue; }
                    // A member who has since booked gets no email, and the fallback is closed
                    // without a detail text.
                    if (LiveCheck(lInvite.CalId, lInvite.MemberId).MemberBooked) { SetFallback(lInvite.InviteId, FillBoostChannel.None, null, 0, ""); continue; }
                    Member lMember = new Member(ConnectedUser, lInvite.MemberId, false);
                    if (!CanMail(aSettings, aMessaging, lMember, lNow)) { SetFallback(lInvite.InviteId, FillBoostChannel.None, null, 0, "No follow-up mail: no usable address, or over the club's caps"); continue; }
                    // Reuses the invitation's token, so the email's link is the same as the first
                    // message's link.
                    var lResult = Send(FillBoostChannel.Email, lClass, lMember, lInvite.Token, aSettings);
                    SetFallback(lInvite.InviteId, lResult.Item1 ? FillBoostChannel.Email : FillBoostChannel.None, lResult.Item1 ? lNow : (DateTime?)null, lResult.Item2, lResult.Item1 ? "" : lResult.Item3);
                    if (lResult.Item1) lSent++;
                }
                catch (Exception lEx)
                {
                    ConnectedUser.InsertLoggingError(lEx, false, "SendFallbacks", "FillBoost fallback invite " + lInvite.InviteId);
                    // An error still closes the fallback, so the invitation is not retried on the
                    // next pass.
                    SetFallback(lInvite.InviteId, FillBoostChannel.None, null, 0, ClubUtilities.Truncate(lEx.Message, 250));
                }
            }
            return lSent;
        }

        /// <summary>
        /// Runs three statements and then estimates membership revenue in C#, looking back 10 days.
        /// The first UPDATE moves sent invitations to status 4 when the member later booked the
        /// class, no later than its start, using the earliest such booking. A turn-card booking is
        /// valued at its price per visit. Example: 100 for 10 visits, 1 visit used, gives 10.00.
        /// The second UPDATE stamps cancelled_on once such a booking is cancelled. The SELECT lists
        /// attributed invitations still without revenue, with the member's most expensive running
        /// membership and its price per month.
        /// </summary>
        public void Attribute(int aOwnerId)
        {
            const string lSql = @"
UPDATE i
SET status = 4, set_sequence_no = x.set_sequence_no, booked_on = x.booked_on,
    booked_direct = CASE WHEN i.clicked_on IS NOT NULL AND x.booked_on >= i.clicked_on THEN 1 ELSE 0 END,
    revenue = CASE WHEN ISNULL(x.amount_charged, 0) > 0 THEN x.amount_charged
                   WHEN ISNULL(x.visits_used, 0) > 0 AND ISNULL(tc.max_visits, 0) > 0 THEN CAST(tc.amount / tc.max_visits * x.visits_used AS decimal(18, 2)) END
FROM Automation.STFILLBOOSTINVITE i
INNER JOIN Planner.STCALENDAR c ON c.cal_id = i.cal_id
CROSS APPLY (SELECT TOP 1 ms.set_sequence_no, ms.booked_on, ms.amount_charged, ms.visits_used, ms.pay_sequence
             FROM Member.STMEMBERSET ms
             WHERE ms.cal_id = i.cal_id AND ms.member_id = i.member_id AND ISNULL(ms.cancelled, 0) = 0 AND ms.booked_on >= i.sent_on
             ORDER BY ms.set_sequence_no) x
LEFT JOIN Member.STMEMBERPAY tc ON tc.pay_sequence = x.pay_sequence
WHERE i.owner_id = @owner_id AND i.status IN (1, 2, 3) AND i.sent_on IS NOT NULL AND i.sent_on >= @since AND x.booked_on <= c.start_date;

UPDATE i SET cancelled_on = ISNULL(ms.cancelled_on, @now)
FROM Automation.STFILLBOOSTINVITE i
INNER JOIN Member.STMEMBERSET ms ON ms.set_sequence_no = i.set_sequence_no
WHERE i.owner_id = @owner_id AND i.status = 4 AND i.cancelled_on IS NULL AND i.booked_on >= @since AND ms.cancelled = 1;

-- A membership booking: the member's line on the day of the class, its price per month
SELECT i.invite_id, l.sub_id, CAST(l.amount / (CASE WHEN l.sub_end IS NULL THEN 1 ELSE DATEDIFF(month, l.sub_begin, l.sub_end) + 1 END) AS decimal(18, 2))
FROM Automation.STFILLBOOSTINVITE i
INNER JOIN Planner.STCALENDAR c ON c.cal_id = i.cal_id
CROSS APPLY (SELECT TOP 1 mp.sub_id, mp.amount, mp.sub_begin, mp.sub_end
             FROM Member.STMEMBERPAY mp
             WHERE mp.member_id = i.member_id AND mp.deleted IS NULL AND ISNULL(mp.max_visits, 0) = 0
               AND CONVERT(date, mp.sub_begin) <= CONVERT(date, c.start_date) AND (mp.sub_end IS NULL OR CONVERT(date, mp.sub_end) >= CONVERT(date, c.start_date))
             ORDER BY mp.amount DESC) l
WHERE i.owner_id = @owner_id AND i.status = 4 AND i.revenue IS NULL AND i.booked_on >= @since;";
            // The SELECT divides the price by the months covered, counted inclusively, and uses
            // the full amount when there is no end date. Example: 600 from January to December
            // gives 600 / 12 = 50.
            var lMemberships = new List<(int InviteId, int SubId, decimal MonthlyPrice)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@now", Now);
                lCommand.Parameters.AddWithValue("@since", Now.AddDays(-10));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                while (lReader.Read())
                    lMemberships.Add((lReader.GetInt32(0), lReader.GetInt32(1), lReader.IsDBNull(2) ? 0m : lReader.GetDecimal(2)));
            }

            // A membership booking is worth its monthly price spread over the holders' average visits per month.
            var lAverages = new Dictionary<int, decimal>();
            foreach (var lMembership in lMemberships)
            {
                // The average is cached per membership id, so it is queried once per id in each
                // call.
                if (!lAverages.TryGetValue(lMembership.SubId, out decimal lAverage)) lAverages[lMembership.SubId] = lAverage = AverageMonthlyVisits(aOwnerId, lMembership.SubId);
                // Example: 50 per month with an average of 8 visits gives 6.25 per booking. An
                // average below 1 is raised to 1, so the booking is then worth the whole monthly
                // price.
                decimal lRevenue = Math.Round(lMembership.MonthlyPrice / Math.Max(1m, lAverage), 2);
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("UPDATE Automation.STFILLBOOSTINVITE SET revenue = @revenue, revenue_estimated = 1 WHERE invite_id = @invite_id AND revenue IS NULL", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@invite_id", lMembership.InviteId);
                    lCommand.Parameters.AddWithValue("@revenue", lRevenue);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Average visits per holder per month over the last 90 days, counted as three months.
        /// Example: 40 current holders with 960 logged visits give 960 / 120 = 8. With no holders
        /// the result is 0.
        /// </summary>
        private decimal AverageMonthlyVisits(int aOwnerId, int aSubId)
        {
            string lSql = @"
;WITH holders AS (
    SELECT DISTINCT mp.member_id FROM Member.STMEMBERPAY mp
    WHERE mp.sub_id = @sub_id AND mp.deleted IS NULL AND CONVERT(date, mp.sub_begin) <= @today AND (mp.sub_end IS NULL OR CONVERT(date, mp.sub_end) >= @today)
)
SELECT (SELECT COUNT(*) FROM holders),
       (SELECT COUNT(*) FROM Member.STMEMBERLOG l INNER JOIN holders h ON h.member_id = l.member_id
        WHERE l.owner_id = @owner_id AND l.visit_day >= @since AND " + CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status") + ")";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@sub_id", aSubId);
                lCommand.Parameters.AddWithValue("@today", Now.Date);
                lCommand.Parameters.AddWithValue("@since", Now.Date.AddDays(-90));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    if (!lReader.Read() || lReader.GetInt32(0) == 0) return 0m;
                    return lReader.GetInt32(1) / (3m * lReader.GetInt32(0));
                }
            }
        }

        /// <summary>
        /// Returns the new run id from SCOPE_IDENTITY, which the invitation rows then carry.
        /// </summary>
        private int InsertRun(int aOwnerId, FillBoostRunKind aKind, DateTime aNow, int? aStartedBy)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("\nINSERT INTO Automation.STFILLBOOSTRUN (owner_id, kind, started_on, started_by) VALUES (@owner_id, @kind, @now, @started_by);\nSELECT CAST(SCOPE_IDENTITY() AS int);", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@kind", (byte)aKind);
                lCommand.Parameters.AddWithValue("@now", aNow);
                lCommand.Parameters.AddWithValue("@started_by", (object)aStartedBy ?? DBNull.Value);
                return (int)lCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Errors are logged and not rethrown, because this runs in Run's finally block.
        /// </summary>
        private void FinishRun(FillBoostRunResult aResult)
        {
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("\nUPDATE Automation.STFILLBOOSTRUN\nSET finished_on = @now, classes_evaluated = @evaluated, classes_selected = @selected, invites_sent = @sent,\n    members_evaluated = @members, skipped_json = @skipped\nWHERE run_id = @run_id", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@run_id", aResult.RunId);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.Parameters.AddWithValue("@evaluated", aResult.ClassesEvaluated);
                    lCommand.Parameters.AddWithValue("@selected", aResult.ClassesSelected);
                    lCommand.Parameters.AddWithValue("@sent", aResult.InvitesSent);
                    lCommand.Parameters.AddWithValue("@members", aResult.MembersEvaluated);
                    string lSkipped = JsonConvert.SerializeObject(aResult.Skipped ?? new Dictionary<string, int>());
                    // A skip summary longer than the 1000-character column is stored as "{}", so
                    // it never fails on length.
                    lCommand.Parameters.Add("@skipped", System.Data.SqlDbType.NVarChar, 1000).Value = lSkipped.Length > 1000 ? "{}" : lSkipped;
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lEx) { ConnectedUser.InsertLoggingError(lEx, false, "FinishRun", "FillBoost finish run " + aResult.RunId); }
        }

        /// <summary>
        /// Inserts only when no invitation exists for this class and member, and returns 0 in that
        /// case. Two sessions inserting together can hit the unique index; errors 2601 and 2627 are
        /// SQL Server's duplicate-key errors and are also turned into 0.
        /// </summary>
        private int InsertInvite(int aRunId, FillBoostClass aClass, FillBoostCandidate aCandidate, string aToken, FillBoostChannel aChannel, DateTime aNow)
        {
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("\nINSERT INTO Automation.STFILLBOOSTINVITE (owner_id, run_id, cal_id, member_id, score, score_json, token, channel, status, created_on, retention_before)\nSELECT @owner_id, @run_id, @cal_id, @member_id, @score, @score_json, @token, @channel, 0, @now, @retention\nWHERE NOT EXISTS (SELECT 1 FROM Automation.STFILLBOOSTINVITE WHERE cal_id = @cal_id AND member_id = @member_id);\nSELECT CAST(ISNULL(SCOPE_IDENTITY(), 0) AS int);", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aClass.OwnerId);
                    lCommand.Parameters.AddWithValue("@run_id", aRunId);
                    lCommand.Parameters.AddWithValue("@cal_id", aClass.CalId);
                    lCommand.Parameters.AddWithValue("@member_id", aCandidate.MemberId);
                    lCommand.Parameters.AddWithValue("@score", aCandidate.Score);
                    lCommand.Parameters.AddWithValue("@score_json", JsonConvert.SerializeObject(aCandidate.Breakdown));
                    lCommand.Parameters.AddWithValue("@token", aToken);
                    lCommand.Parameters.AddWithValue("@channel", (byte)aChannel);
                    lCommand.Parameters.AddWithValue("@now", aNow);
                    lCommand.Parameters.AddWithValue("@retention", aCandidate.RetentionStatus);
                    return (int)lCommand.ExecuteScalar();
                }
            }
            catch (SqlException lEx) when (lEx.Number == 2601 || lEx.Number == 2627)
            {
                return 0;
            }
        }

        /// <summary>
        /// messages is 1 only when a send time is given, so a failed invitation records no message
        /// sent. A detail longer than 300 characters is cut, and an empty one is stored as null.
        /// </summary>
        private void UpdateInvite(int aInviteId, FillBoostInviteStatus aStatus, FillBoostChannel aChannel, DateTime? aSentOn, int aOutboxId, string aDetail)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("\nUPDATE Automation.STFILLBOOSTINVITE\nSET status = @status, channel = @channel, sent_on = @sent_on, outbox_id = @outbox_id, detail = @detail,\n    messages = CASE WHEN @sent_on IS NULL THEN 0 ELSE 1 END\nWHERE invite_id = @invite_id", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@invite_id", aInviteId);
                lCommand.Parameters.AddWithValue("@status", (byte)aStatus);
                lCommand.Parameters.AddWithValue("@channel", (byte)aChannel);
                lCommand.Parameters.Add("@sent_on", System.Data.SqlDbType.DateTime).Value = (object)aSentOn ?? DBNull.Value;
                lCommand.Parameters.AddWithValue("@outbox_id", aOutboxId > 0 ? (object)aOutboxId : DBNull.Value);
                lCommand.Parameters.AddWithValue("@detail", !String.IsNullOrEmpty(aDetail) ? (object)ClubUtilities.Truncate(aDetail, 300) : DBNull.Value);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds to the message count only when the fallback was sent. A null detail leaves the
        /// existing detail as it was, so an empty string never wipes an earlier note.
        /// </summary>
        private void SetFallback(int aInviteId, FillBoostChannel aChannel, DateTime? aSentOn, int aOutboxId, string aDetail)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("\nUPDATE Automation.STFILLBOOSTINVITE\nSET fallback_channel = @channel, fallback_sent_on = @sent_on, fallback_outbox_id = @outbox_id,\n    messages = messages + CASE WHEN @sent_on IS NULL THEN 0 ELSE 1 END,\n    detail = CASE WHEN @detail IS NULL THEN detail ELSE @detail END\nWHERE invite_id = @invite_id", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@invite_id", aInviteId);
                lCommand.Parameters.AddWithValue("@channel", (byte)aChannel);
                lCommand.Parameters.Add("@sent_on", System.Data.SqlDbType.DateTime).Value = (object)aSentOn ?? DBNull.Value;
                lCommand.Parameters.AddWithValue("@outbox_id", aOutboxId > 0 ? (object)aOutboxId : DBNull.Value);
                lCommand.Parameters.Add("@detail", System.Data.SqlDbType.NVarChar, 300).Value = !String.IsNullOrEmpty(aDetail) ? (object)ClubUtilities.Truncate(aDetail, 300) : DBNull.Value;
                lCommand.ExecuteNonQuery();
            }
        }

        // Indexed by language: NL, FR, EN, DE.
        public static readonly Dictionary<string, string[]> DefaultTexts = new Dictionary<string, string[]>
        {
            ["msgFillBoostPush"] = new[] { "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME] met [FILLBOOST_COACH]: nog [FILLBOOST_FREESPOTS] plaatsen. Tik om te boeken.", "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME] avec [FILLBOOST_COACH] : encore [FILLBOOST_FREESPOTS] places. Touchez pour réserver.", "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME] with [FILLBOOST_COACH]: [FILLBOOST_FREESPOTS] spots left. Tap to book.", "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME] mit [FILLBOOST_COACH]: noch [FILLBOOST_FREESPOTS] Plätze. Tippen zum Buchen." },
            ["msgFillBoostPushNoCoach"] = new[] { "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]: nog [FILLBOOST_FREESPOTS] plaatsen. Tik om te boeken.", "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME] : encore [FILLBOOST_FREESPOTS] places. Touchez pour réserver.", "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]: [FILLBOOST_FREESPOTS] spots left. Tap to book.", "[FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]: noch [FILLBOOST_FREESPOTS] Plätze. Tippen zum Buchen." },
            ["msgFillBoostMailSubject"] = new[] { "Nog [FILLBOOST_FREESPOTS] plaatsen: [FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]", "Encore [FILLBOOST_FREESPOTS] places : [FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]", "Still [FILLBOOST_FREESPOTS] spots: [FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]", "Noch [FILLBOOST_FREESPOTS] Plätze: [FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]" },
            ["msgFillBoostMailBody"] = new[] { "Dag [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] op [FILLBOOST_CLASSDATE] om [FILLBOOST_CLASSTIME] met [FILLBOOST_COACH] heeft nog [FILLBOOST_FREESPOTS] plaatsen vrij.\n[FILLBOOST_BOOKLINK]\n\nJe krijgt dit bericht omdat je graag naar [FILLBOOST_CLASSNAME] komt.\n{unsubscribe}", "Bonjour [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] le [FILLBOOST_CLASSDATE] à [FILLBOOST_CLASSTIME] avec [FILLBOOST_COACH] a encore [FILLBOOST_FREESPOTS] places libres.\n[FILLBOOST_BOOKLINK]\n\nVous recevez ce message parce que vous aimez les cours de [FILLBOOST_CLASSNAME].\n{unsubscribe}", "Hi [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] on [FILLBOOST_CLASSDATE] at [FILLBOOST_CLASSTIME] with [FILLBOOST_COACH] still has [FILLBOOST_FREESPOTS] spots left.\n[FILLBOOST_BOOKLINK]\n\nYou get this because you like [FILLBOOST_CLASSNAME] classes.\n{unsubscribe}", "Hallo [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] am [FILLBOOST_CLASSDATE] um [FILLBOOST_CLASSTIME] mit [FILLBOOST_COACH] hat noch [FILLBOOST_FREESPOTS] freie Plätze.\n[FILLBOOST_BOOKLINK]\n\nSie erhalten diese Nachricht, weil Sie gern zu [FILLBOOST_CLASSNAME] kommen.\n{unsubscribe}" },
            ["msgFillBoostMailBodyNoCoach"] = new[] { "Dag [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] op [FILLBOOST_CLASSDATE] om [FILLBOOST_CLASSTIME] heeft nog [FILLBOOST_FREESPOTS] plaatsen vrij.\n[FILLBOOST_BOOKLINK]\n\nJe krijgt dit bericht omdat je graag naar [FILLBOOST_CLASSNAME] komt.\n{unsubscribe}", "Bonjour [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] le [FILLBOOST_CLASSDATE] à [FILLBOOST_CLASSTIME] a encore [FILLBOOST_FREESPOTS] places libres.\n[FILLBOOST_BOOKLINK]\n\nVous recevez ce message parce que vous aimez les cours de [FILLBOOST_CLASSNAME].\n{unsubscribe}", "Hi [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] on [FILLBOOST_CLASSDATE] at [FILLBOOST_CLASSTIME] still has [FILLBOOST_FREESPOTS] spots left.\n[FILLBOOST_BOOKLINK]\n\nYou get this because you like [FILLBOOST_CLASSNAME] classes.\n{unsubscribe}", "Hallo [MEMBERFIRSTNAME],\n\n[FILLBOOST_CLASSNAME] am [FILLBOOST_CLASSDATE] um [FILLBOOST_CLASSTIME] hat noch [FILLBOOST_FREESPOTS] freie Plätze.\n[FILLBOOST_BOOKLINK]\n\nSie erhalten diese Nachricht, weil Sie gern zu [FILLBOOST_CLASSNAME] kommen.\n{unsubscribe}" },
            ["msgFillBoostSms"] = new[] { "[FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]: nog [FILLBOOST_FREESPOTS] plaatsen. Boek: [FILLBOOST_BOOKLINK] STOP? Antwoord STOP", "[FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME] : encore [FILLBOOST_FREESPOTS] places. Réservez : [FILLBOOST_BOOKLINK] STOP ? Répondez STOP", "[FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]: [FILLBOOST_FREESPOTS] spots left. Book: [FILLBOOST_BOOKLINK] STOP? Reply STOP", "[FILLBOOST_CLASSNAME] [FILLBOOST_CLASSDATE] [FILLBOOST_CLASSTIME]: noch [FILLBOOST_FREESPOTS] Plätze. Buchen: [FILLBOOST_BOOKLINK] STOP? Antworten Sie STOP" }
        };
    }
}
