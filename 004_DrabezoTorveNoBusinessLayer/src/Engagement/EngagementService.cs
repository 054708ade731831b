/*
 * Runs the member engagement module on SQL Server tables: it records at most one visit day per
 * member, instance and day, rebuilds the streak from the stored visit days through
 * StreakCalculator, and grants badges and ledger points once per reference. Live visits, manual
 * sign-offs and Backfill share one path: write visit days, then RecomputeStreak, which saves the
 * STSTREAK row, then EvaluateBadges, which calls AwardBadge and, for non-silent awards,
 * AwardPoints; these publish automation events. Settings are looked up per owner with owner 0 as
 * the fallback and held in a static 30-second cache keyed by connection string, which SaveSettings
 * clears. A backfill request is stored on the settings row and carried out later by RunDaily,
 * which replays history silently and then marks it done. Many readers treat SQL error 208, the
 * well-known invalid-object-name error, as an absent module and return empty results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
    /// <summary>
    /// Orchestrates the member engagement module: visit days, streaks, badges and points. Dates run as of
    /// the instance's day.
    /// </summary>
    public class EngagementService : BusinessObject
    {
        /// <summary>
        /// Parameter name read by IsModuleEnabled; only the trimmed value "1" switches the module
        /// on, so any other value, a blank one or none at all counts as off.
        /// </summary>
        public const string EnabledParameter = "engagement_enabled";

        /// <summary>
        /// Lifetime of a cached settings snapshot in AllSettings; a settings change written through
        /// another service instance can be seen up to this long after it was saved, while
        /// SaveSettings evicts its own key at once.
        /// </summary>
        private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds(30);

        /// <summary>Settings per instance (owner 0 = defaults), cached briefly per connection.</summary>
        private static readonly ConcurrentDictionary<string, (DateTime At, Dictionary<int, EngagementSettings> Settings)> mSettingsCache =
            new ConcurrentDictionary<string, (DateTime At, Dictionary<int, EngagementSettings> Settings)>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Default badges: code, rule, value, points, icon and the four translations.</summary>
        private static readonly (string Code, BadgeRuleType RuleType, int RuleValue, int Points, string Icon, string Nl, string En, (string Fr, string De) Others)[] DefaultBadges =
        {
            ("visits_1", BadgeRuleType.VisitsTotal, 1, 0, "flag", "Eerste bezoek", "First visit", ("Première visite", "Erster Besuch")),
            ("visits_5", BadgeRuleType.VisitsTotal, 5, 10, "footsteps", "5 bezoeken", "5 visits", ("5 visites", "5 Besuche")),
            ("visits_25", BadgeRuleType.VisitsTotal, 25, 25, "medal", "25 bezoeken", "25 visits", ("25 visites", "25 Besuche")),
            ("visits_100", BadgeRuleType.VisitsTotal, 100, 100, "trophy", "100 bezoeken", "100 visits", ("100 visites", "100 Besuche")),
            ("visits_250", BadgeRuleType.VisitsTotal, 250, 250, "crown", "250 bezoeken", "250 visits", ("250 visites", "250 Besuche")),
            ("visits_500", BadgeRuleType.VisitsTotal, 500, 500, "gem", "500 bezoeken", "500 visits", ("500 visites", "500 Besuche")),
            ("streak_4", BadgeRuleType.StreakLength, 4, 50, "flame", "Reeks van 4", "Streak of 4", ("Série de 4", "Serie von 4")),
            ("streak_12", BadgeRuleType.StreakLength, 12, 100, "flame", "Reeks van 12", "Streak of 12", ("Série de 12", "Serie von 12")),
            ("streak_26", BadgeRuleType.StreakLength, 26, 250, "flame", "Reeks van 26", "Streak of 26", ("Série de 26", "Serie von 26")),
            ("streak_52", BadgeRuleType.StreakLength, 52, 500, "flame", "Reeks van 52", "Streak of 52", ("Série de 52", "Serie von 52")),
            ("first_class", BadgeRuleType.FirstReservation, 1, 10, "calendar", "Eerste les", "First class", ("Premier cours", "Erster Kurs")),
            ("referral_1", BadgeRuleType.ReferralsConverted, 1, 0, "users", "Eerste vriend aangebracht", "First friend referred", ("Premier ami parrainé", "Erster Freund geworben")),
            ("years_1", BadgeRuleType.MemberYears, 1, 50, "cake", "1 jaar lid", "1 year member", ("Membre depuis 1 an", "1 Jahr Mitglied")),
            ("years_5", BadgeRuleType.MemberYears, 5, 250, "star", "5 jaar lid", "5 years member", ("Membre depuis 5 ans", "5 Jahre Mitglied"))
        };

        /// <summary>
        /// The connected user supplies the connection string, the instance's Today, parameters,
        /// clubs and holiday calendar used throughout; connections are opened per call through it.
        /// </summary>
        public EngagementService(ConnectedUser aConnectedUser) => ConnectedUser = aConnectedUser;

        /// <summary>
        /// Cache key for the settings snapshot; a null connection string becomes the empty string
        /// so the ConcurrentDictionary lookup does not throw on a null key, and all such users
        /// share one entry.
        /// </summary>
        private string CacheKey => ConnectedUser.ConnectionString ?? string.Empty;

        //*************************************
        //*** MODULE / SETTINGS
        //*************************************

        /// <summary>Module switch held in a parameter: while it is off nothing engages and the day job
        /// stays silent.</summary>
        public static bool IsModuleEnabled(ConnectedUser aConnectedUser)
        {
            // A null user counts as switched off instead of failing on the parameter lookup.
            if (aConnectedUser == null)
                return false;

            // The ?? turns a null parameter value into an empty string, and surrounding spaces are
            // ignored, so " 1 " also enables the module.
            return (aConnectedUser.Parameters.GetParameterValue(EnabledParameter) ?? "").Trim() == "1";
        }

        /// <summary>Points-ledger type code per engagement mechanic; 0 for anything else.</summary>
        public static int PointsTypeFor(string aRefType) => aRefType switch
        {
            "streak" => 5,
            "badge" => 6,
            "referral" => 7,
            "buddy" => 8,
            "birthday" => 9,
            "automation" => 10,
            _ => 0
        };

        /// <summary>All settings rows of this connection; owner_id 0 holds the defaults. Cached ~30 seconds so
        /// resolving settings per member stays cheap.</summary>
        private Dictionary<int, EngagementSettings> AllSettings
        {
            get
            {
                // A hit is reused while younger than CacheTime; the age is measured in UTC, so
                // local clock shifts such as daylight saving do not stretch or shorten it.
                if (mSettingsCache.TryGetValue(CacheKey, out var lCached) && DateTime.UtcNow - lCached.At < CacheTime)
                    return lCached.Settings;

                // Rebuilt from scratch on a miss; because rows are assigned through the indexer, a
                // repeated owner_id keeps the last row read instead of throwing.
                Dictionary<int, EngagementSettings> lResult = new Dictionary<int, EngagementSettings>();
                try
                {
                    using SqlConnection lConnection = ConnectedUser.GetConnection();
                    using SqlCommand lCommand = new SqlCommand("SELECT owner_id, settings_json FROM Engagement.STSETTINGS", lConnection) { CommandTimeout = 30 };
                    using SqlDataReader lReader = lCommand.ExecuteReader();
                    // Each settings_json goes through Parse, so a NULL or malformed JSON row
                    // yields default settings for that owner instead of failing the whole read.
                    while (lReader.Read())
                        lResult[lReader.GetInt32(0)] = Parse(lReader.IsDBNull(1) ? null : lReader.GetString(1));
                }
                catch (SqlException aEx) when (aEx.Number == 208) { /* module not installed in this database */ }

                // The result is cached even when it is empty because the table is absent, so an
                // uninstalled module costs one query per 30 seconds per connection string; any
                // other SQL error propagates and leaves the previous cache entry untouched.
                mSettingsCache[CacheKey] = (DateTime.UtcNow, lResult);
                return lResult;
            }
        }

        private static EngagementSettings Parse(string aJson)
        {
            // A row with empty or whitespace JSON gets code defaults without going through
            // Normalize.
            if (string.IsNullOrWhiteSpace(aJson))
                return new EngagementSettings();

            try
            {
                // Only deserialized settings are normalized; a JSON literal null deserializes to
                // null and is replaced by defaults, and any parse error is swallowed below into
                // the same defaults.
                return (JsonConvert.DeserializeObject<EngagementSettings>(aJson) ?? new EngagementSettings()).Normalize();
            }
            catch
            {
                return new EngagementSettings();
            }
        }

        /// <summary>Settings of an instance (clubhouse), falling back onto the defaults row, then onto code
        /// defaults. The module switch overrides everything: switched off, nothing engages.</summary>
        public EngagementSettings GetSettings(int aOwnerId)
        {
            // The module switch is checked before the cache, so with the module off no settings
            // table is read and every call returns a newly constructed default object.
            if (!IsModuleEnabled(ConnectedUser))
                return new EngagementSettings();

            Dictionary<int, EngagementSettings> lAll = AllSettings;

            // Lookup order is the instance's own row, then the owner 0 row, then code defaults.
            // Example: with rows for owners 0 and 7, owner 7 gets its own settings and owner 9
            // gets owner 0's; without the row for owner 0, owner 9 would get code defaults.
            if (lAll.TryGetValue(aOwnerId, out EngagementSettings lSettings))
                return lSettings;

            if (lAll.TryGetValue(0, out lSettings))
                return lSettings;

            return new EngagementSettings();
        }

        /// <summary>
        /// Follows the same fallback chain and module switch as GetSettings.
        /// </summary>
        public bool IsEnabled(int aOwnerId) => GetSettings(aOwnerId).Enabled;

        /// <summary>Whether points are on for this instance, as the club's member-points setting says.</summary>
        public bool PointsEnabled(int aOwnerId) => ConnectedUser.EnableMemberPoints(aOwnerId);

        /// <summary>Saves the instance settings; when an instance switches the module on, a one-time replay of
        /// its history is requested for the day job.</summary>
        public void SaveSettings(int aOwnerId, EngagementSettings aSettings, string aChangedBy)
        {
            // A null argument is saved as default settings; Normalize runs before serializing, so
            // the stored JSON and the Enabled flag used for the backfill decision are both the
            // normalized ones.
            EngagementSettings lSettings = (aSettings ?? new EngagementSettings()).Normalize();

            // The previous Enabled value is read straight from the table, bypassing both the
            // module switch and the 30-second cache, so the off-to-on decision reflects what is
            // stored right now. A missing row or a missing table counts as previously off.
            bool lWasEnabled = GetSettingsFromDatabase(aOwnerId)?.Enabled == true;

            // Update-then-insert upsert. On update, backfill_requested_on is stamped only when
            // this save turns the instance on and no backfill has completed yet; once
            // backfill_done_on is set, switching off and on again keeps the old request and no
            // second replay follows. RequestBackfill clears the done stamp to force one.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Engagement.STSETTINGS SET settings_json = @json, changed_on = @now, changed_by = @by,
    backfill_requested_on = CASE WHEN @backfill = 1 AND backfill_done_on IS NULL THEN @now ELSE backfill_requested_on END
WHERE owner_id = @owner;
IF @@ROWCOUNT = 0
    INSERT INTO Engagement.STSETTINGS (owner_id, settings_json, changed_on, changed_by, backfill_requested_on)
    VALUES (@owner, @json, @now, @by, CASE WHEN @backfill = 1 THEN @now END);", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                lCommand.Parameters.Add("@json", SqlDbType.NVarChar, -1).Value = JsonConvert.SerializeObject(lSettings);
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                // The author text is cut to the column's 100 characters, and null is stored as an
                // empty string.
                lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
                // True only on an off-to-on transition, so saving an instance that is already
                // enabled again does not request another replay.
                lCommand.Parameters.Add("@backfill", SqlDbType.Bit).Value = lSettings.Enabled && !lWasEnabled;
                lCommand.ExecuteNonQuery();
            }

            // Evicts this connection's snapshot so the next GetSettings call rereads the table
            // instead of serving the values from before the save for up to 30 seconds.
            mSettingsCache.TryRemove(CacheKey, out _);

            // An enabled instance gets the default badges, so the badge wall is not empty.
            if (lSettings.Enabled)
                EnsureDefaultBadges(aChangedBy);
        }

        private EngagementSettings GetSettingsFromDatabase(int aOwnerId)
        {
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand("SELECT settings_json FROM Engagement.STSETTINGS WHERE owner_id = @owner", lConnection) { CommandTimeout = 30 };
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                object lResult = lCommand.ExecuteScalar();
                // Returns null for no row, a NULL column or an absent table; a present but
                // malformed JSON value still comes back as defaults through Parse.
                return lResult == null || lResult is DBNull ? null : Parse((string)lResult);
            }
            catch (SqlException aEx) when (aEx.Number == 208)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the two backfill stamps, preferring the instance's own row and falling back to the
        /// owner 0 row through the ORDER BY; returns (null, null) when neither row exists. RunDaily
        /// replays only when Requested is set and Done is not.
        /// </summary>
        public (DateTime? Requested, DateTime? Done) GetBackfillState(int aOwnerId)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 backfill_requested_on, backfill_done_on FROM Engagement.STSETTINGS
WHERE owner_id IN (@owner, 0) ORDER BY CASE WHEN owner_id = @owner THEN 0 ELSE 1 END", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
            using SqlDataReader lReader = lCommand.ExecuteReader();
            if (!lReader.Read())
                return (null, null);

            return (lReader.IsDBNull(0) ? null : lReader.GetDateTime(0), lReader.IsDBNull(1) ? null : lReader.GetDateTime(1));
        }

        //*************************************
        //*** RECORDING A VISIT
        //*************************************

        /// <summary>Records one visit day for a member (idempotent per day) and recomputes the streak. The
        /// visit day defaults to the instance's day; a day in the instance's future falls back onto today.
        /// Never throws - an engagement hiccup must not break the core action.</summary>
        public VisitResult RecordVisit(int aMemberId, int aOwnerId, VisitSource aSource, int aCheckInPointId = 0, string aLanguageId = null, DateTime? aVisitDate = null)
        {
            // Returned as is on every early exit and after any exception, so callers receive the
            // object in its freshly constructed state when nothing was recorded.
            VisitResult lResult = new VisitResult();

            try
            {
                // Member ids of zero or below are ignored without touching the database.
                if (aMemberId <= 0)
                    return lResult;

                EngagementSettings lSettings = GetSettings(aOwnerId);
                if (!lSettings.Enabled)
                    return lResult;

                // A check-in at an excluded point is dropped before anything is written; a point
                // id of 0 is never looked up in the exclusion list.
                if (aSource == VisitSource.CheckIn && aCheckInPointId > 0 && lSettings.ExcludedCheckInPointIds.Contains(aCheckInPointId))
                    return lResult;

                // Reservations count as visits only when the settings say so; other sources pass
                // this check.
                if (aSource == VisitSource.Reservation && !lSettings.ReservationsCount)
                    return lResult;

                // The visit day is the given date with its time cut off, or Today when no date is
                // given, and a date after Today is clamped to Today. Example: with Today on a
                // Tuesday, a Wednesday date records Tuesday and a Monday date records Monday.
                DateTime lDay = (aVisitDate?.Date > ConnectedUser.Today) ? ConnectedUser.Today : (aVisitDate?.Date ?? ConnectedUser.Today);

                // The existence check avoids a duplicate in the common case, and the TRY/CATCH
                // turns a unique-key violation (SQL errors 2601 and 2627) from a concurrent insert
                // of the same day into 0. Two simultaneous check-ins therefore give one row, and
                // only one of them sees NewDay. Any other error is rethrown and lands in the outer
                // catch.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lInsert = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Engagement.STVISITDAY WHERE member_id = @member AND owner_id = @owner AND visit_date = @day)
BEGIN
    BEGIN TRY
        INSERT INTO Engagement.STVISITDAY (member_id, owner_id, visit_date, source, created_on) VALUES (@member, @owner, @day, @source, @now);
        SELECT 1;
    END TRY
    BEGIN CATCH
        IF ERROR_NUMBER() NOT IN (2601, 2627) THROW;
        SELECT 0;
    END CATCH
END
ELSE SELECT 0;", lConnection) { CommandTimeout = 30 })
                {
                    lInsert.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                    lInsert.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                    lInsert.Parameters.Add("@day", SqlDbType.Date).Value = lDay;
                    // The VisitSource value is stored as its numeric byte in the source column.
                    lInsert.Parameters.Add("@source", SqlDbType.TinyInt).Value = (byte)aSource;
                    lInsert.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lResult.NewDay = Convert.ToInt32(lInsert.ExecuteScalar()) == 1;
                }

                // Set once the insert statement has run, whether the day was new or already
                // present.
                lResult.Recorded = true;

                // The previous state is loaded before any recompute, because the transition checks
                // below compare against it.
                StreakState lOld = LoadStoredStreak(aMemberId, aOwnerId);

                // A repeat visit on a day already recorded, with a stored streak, changes nothing:
                // the stored state is returned with a toast, and there is no recompute, no points
                // and no badge check.
                if (!lResult.NewDay && lOld != null)
                {
                    lResult.Streak = lOld;
                    lResult.ToastText = BuildToast(lResult, aLanguageId);
                    return lResult;
                }

                // Events are published here, so a visit that breaks or saves the streak fires
                // StreakBroken or StreakSaved from inside RecomputeStreak.
                StreakState lNew = RecomputeStreak(aMemberId, aOwnerId, lSettings, lOld, true);
                lResult.Streak = lNew;

                // A period counts as newly opened when there was no stored streak, or when the
                // computed current period starts on a different day than the stored one.
                bool lPeriodOpened = lOld == null || lOld.CurrentPeriodStart != lNew.CurrentPeriodStart;
                // PeriodJustMet fires once per period: when the target is met in a period just
                // opened, or in one stored as unmet. Example: with a target of 2 per week, the
                // second visit day of the week turns CurrentPeriodMet true and fires; a third day
                // finds the stored period already met and does not. When the period did not open,
                // lOld is known to be non-null.
                if (lSettings.StreaksActive && lNew.CurrentPeriodMet && (lPeriodOpened || lOld.CurrentPeriodMet == false))
                {
                    lResult.PeriodJustMet = true;
                    if (lSettings.PointsStreakPeriodMet > 0)
                    {
                        // The ledger reference joins the owner and the period start as yyyyMMdd,
                        // so AwardPoints grants the period bonus at most once per owner and
                        // period, even if the met transition is seen twice.
                        string lRefId = $"{aOwnerId}:{lNew.CurrentPeriodStart:yyyyMMdd}";
                        // PointsAwarded grows only when the ledger accepted the grant; a repeated
                        // reference or points switched off make AwardPoints return false and add
                        // nothing.
                        if (AwardPoints(aMemberId, aOwnerId, lSettings.PointsStreakPeriodMet, "streak", lRefId, Translate("lblEngStreakPeriodMet", aLanguageId), "Community"))
                            lResult.PointsAwarded += lSettings.PointsStreakPeriodMet;
                    }
                    // The payload carries the current streak length as param.
                    AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.StreakPeriodMet, aMemberId, "{\"param\":" + lNew.CurrentLength + "}");
                }

                if (lSettings.BadgesEnabled)
                {
                    // Badges are checked against the freshly computed streak and awarded
                    // non-silently, so AwardBadge has already granted their points and events;
                    // here they are only collected for the result and the toast.
                    foreach (MemberBadgeModel lBadge in EvaluateBadges(aMemberId, aOwnerId, lNew, false))
                    {
                        lResult.NewBadges.Add(lBadge);
                        lResult.PointsAwarded += lBadge.Points;
                    }
                }

                lResult.ToastText = BuildToast(lResult, aLanguageId);
            }
            catch (Exception aEx)
            {
                // Any failure is logged with member and owner and then swallowed; the partly
                // filled result is still returned, so Recorded can be true while Streak is unset.
                InsertLoggingError(aEx, nameof(RecordVisit), $"member {aMemberId}, owner {aOwnerId}");
            }

            return lResult;
        }

        /// <summary>One joyful line for the device after a visit; empty when there is nothing to celebrate.</summary>
        private string BuildToast(VisitResult aResult, string aLanguageId)
        {
            // Collects at most one streak or visits-to-go line, one points line and one line per
            // new badge. Example: a weekly streak of 3, 15 points and one badge give three
            // translated parts joined with a middle dot; with nothing to report the join returns
            // an empty string.
            List<string> lParts = new List<string>();
            StreakState lStreak = aResult.Streak;

            if (lStreak != null && lStreak.CurrentLength > 0)
            {
                // Any period other than day or month uses the week text, matching the week default
                // used in VisitPeriods.
                string lKey = lStreak.Period switch
                {
                    StreakPeriod.Day => "lblEngStreakDayN",
                    StreakPeriod.Month => "lblEngStreakMonthN",
                    _ => "lblEngStreakWeekN"
                };
                lParts.Add(Translate(lKey, aLanguageId, lStreak.CurrentLength.ToString()));
            }
            else if (lStreak != null && lStreak.VisitsToGo > 0)
            {
                // The visits-to-go hint only appears when no streak is running, because the first
                // branch wins whenever CurrentLength is above 0.
                lParts.Add(Translate("lblEngVisitsToGo", aLanguageId, lStreak.VisitsToGo.ToString()));
            }

            if (aResult.PointsAwarded > 0)
                lParts.Add(Translate("lblEngPlusPoints", aLanguageId, aResult.PointsAwarded.ToString()));

            // Badge names come from the models built by EvaluateBadges, which carry the badge's
            // stored base name rather than a translation.
            foreach (MemberBadgeModel lBadge in aResult.NewBadges)
                lParts.Add(Translate("lblEngBadgeToast", aLanguageId, lBadge.Name));

            return string.Join(" · ", lParts);
        }

        /// <summary>Signs off a member manually for a given day of the instance. A day in the future is refused.</summary>
        public EngagementActionResult AddManualVisit(int aMemberId, int aOwnerId, DateTime aDate, string aChangedBy, string aLanguageId)
        {
            // Compared by date only, so any time of day on Today is accepted; the refusal message
            // is translated for the caller's language.
            if (aDate.Date > ConnectedUser.Today)
                return EngagementActionResult.Fail(Translate("msgEngNoFutureVisit", aLanguageId));

            // Manual days are stored with source 3, and a day that already exists is skipped
            // without error, so signing off such a day still recomputes the streak. The insert
            // happens whatever the settings say; only the streak and badge steps below read them.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lInsert = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Engagement.STVISITDAY WHERE member_id = @member AND owner_id = @owner AND visit_date = @day)
    INSERT INTO Engagement.STVISITDAY (member_id, owner_id, visit_date, source, created_on) VALUES (@member, @owner, @day, 3, @now);", lConnection) { CommandTimeout = 30 })
            {
                lInsert.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                lInsert.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                lInsert.Parameters.Add("@day", SqlDbType.Date).Value = aDate.Date;
                lInsert.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lInsert.ExecuteNonQuery();
            }

            EngagementSettings lSettings = GetSettings(aOwnerId);
            // Recomputed with events published, so a manual day can fire the same StreakBroken or
            // StreakSaved events as a live visit.
            StreakState lStreak = RecomputeStreak(aMemberId, aOwnerId, lSettings, LoadStoredStreak(aMemberId, aOwnerId), true);

            // Badges are awarded non-silently, with points and events, but the returned list is
            // discarded because this path builds no toast.
            if (lSettings.BadgesEnabled)
                EvaluateBadges(aMemberId, aOwnerId, lStreak, false);

            // The result carries the recomputed streak for the caller to show.
            return EngagementActionResult.Ok(lStreak);
        }

        /// <summary>All recorded visit days of a member, ascending, optionally from a given day on.</summary>
        public List<DateTime> LoadVisitDays(int aMemberId, int aOwnerId, DateTime? aFrom = null)
        {
            List<DateTime> lResult = new List<DateTime>();

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT visit_date FROM Engagement.STVISITDAY
WHERE member_id = @member AND owner_id = @owner AND (@from IS NULL OR visit_date >= @from)
ORDER BY visit_date", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
            lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
            // A null aFrom is sent as DBNull, which makes the @from IS NULL branch return every
            // day; a given aFrom is cut to its date and is inclusive.
            lCommand.Parameters.Add("@from", SqlDbType.Date).Value = (object)aFrom?.Date ?? DBNull.Value;

            using SqlDataReader lReader = lCommand.ExecuteReader();
            while (lReader.Read())
                lResult.Add(lReader.GetDateTime(0));

            return lResult;
        }

        /// <summary>The member's recent weeks or months, for the celebration screen: how many visits each
        /// had and whether the target was met. Oldest first; periods without a visit are included.</summary>
        public List<VisitWeekModel> VisitPeriods(int aMemberId, int aOwnerId, int aCount)
        {
            EngagementSettings lSettings = GetSettings(aOwnerId);
            // Periods are walked back from the one containing Today. Example: weekly with aCount 4
            // puts lFirstStart three weeks before the current week's start, and the loop below
            // yields four entries; an aCount of 1 or less yields only the current period.
            DateTime lCurrentStart = StreakCalculator.PeriodStart(ConnectedUser.Today, lSettings.StreakPeriod);
            DateTime lFirstStart = lCurrentStart;
            for (int i = 1; i < aCount; i++)
                lFirstStart = lSettings.StreakPeriod switch
                {
                    StreakPeriod.Day => lFirstStart.AddDays(-1),
                    StreakPeriod.Month => lFirstStart.AddMonths(-1),
                    _ => lFirstStart.AddDays(-7)
                };

            List<DateTime> lDays = LoadVisitDays(aMemberId, aOwnerId, lFirstStart);
            List<VisitWeekModel> lResult = new List<VisitWeekModel>();

            // Each period runs from its start up to, but not including, the next start, so a visit
            // on a boundary day counts once, in the later period. Met compares the count with
            // today's target, not with any earlier setting.
            for (DateTime lStart = lFirstStart; lStart <= lCurrentStart; lStart = StreakCalculator.NextPeriodStart(lStart, lSettings.StreakPeriod))
            {
                DateTime lEnd = StreakCalculator.NextPeriodStart(lStart, lSettings.StreakPeriod);
                // Counting over the preloaded list keeps this to one query; a period without
                // visits gets 0, and Met is then false unless the target is 0 or below.
                int lVisits = lDays.Count(d => d >= lStart && d < lEnd);
                lResult.Add(new VisitWeekModel { PeriodStart = lStart, Visits = lVisits, Met = lVisits >= lSettings.StreakTarget });
            }

            return lResult;
        }

        //*************************************
        //*** STREAK ENGINE
        //*************************************

        public StreakState LoadStoredStreak(int aMemberId, int aOwnerId)
        {
            // Reads the member's single streak row for this owner; returns null when there is no
            // row or when the table does not exist.
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand(@"
SELECT current_length, longest_length, last_length, current_period_start, current_period_visits, current_period_met,
       grace_remaining, visits_total, broken_on, saved_on, at_risk_period
FROM Engagement.STSTREAK WHERE member_id = @member AND owner_id = @owner", lConnection) { CommandTimeout = 30 };
                lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;

                using SqlDataReader lReader = lCommand.ExecuteReader();
                if (!lReader.Read())
                    return null;

                // Period and Target are not stored in the row: they come from current settings, so
                // a row written under another period setting is labelled with the new one.
                // CurrentStreak compares CurrentPeriodStart with the start of the current period
                // to catch such rows.
                EngagementSettings lSettings = GetSettings(aOwnerId);
                StreakState lState = new StreakState
                {
                    CurrentLength = lReader.GetInt32(0),
                    LongestLength = lReader.GetInt32(1),
                    LastLength = lReader.GetInt32(2),
                    CurrentPeriodStart = lReader.IsDBNull(3) ? null : lReader.GetDateTime(3),
                    CurrentPeriodVisits = lReader.GetInt32(4),
                    CurrentPeriodMet = lReader.GetBoolean(5),
                    GraceRemaining = lReader.GetInt32(6),
                    VisitsTotal = lReader.GetInt32(7),
                    BrokenOn = lReader.IsDBNull(8) ? null : lReader.GetDateTime(8),
                    SavedOn = lReader.IsDBNull(9) ? null : lReader.GetDateTime(9),
                    AtRiskPeriod = lReader.IsDBNull(10) ? null : lReader.GetDateTime(10),
                    Period = lSettings.StreakPeriod,
                    Target = lSettings.StreakTarget
                };
                // CurrentPeriodEnd is the start of the following period, so it is an exclusive
                // end; it stays unset when no period start is stored.
                if (lState.CurrentPeriodStart != null)
                    lState.CurrentPeriodEnd = StreakCalculator.NextPeriodStart(lState.CurrentPeriodStart.Value, lState.Period);

                return lState;
            }
            catch (SqlException aEx) when (aEx.Number == 208)
            {
                return null;
            }
        }

        /// <summary>Current streak state: the stored state, recomputed when missing or when it belongs to an
        /// older period than today - a lapsed streak shows as zero without waiting for the day job.</summary>
        public StreakState CurrentStreak(int aMemberId, int aOwnerId)
        {
            EngagementSettings lSettings = GetSettings(aOwnerId);
            StreakState lStored = LoadStoredStreak(aMemberId, aOwnerId);
            DateTime lCurrentStart = StreakCalculator.PeriodStart(ConnectedUser.Today, lSettings.StreakPeriod);

            // The stored row is used only when it belongs to the period containing Today;
            // otherwise the streak is rebuilt, and that rebuild also saves the refreshed row.
            if (lStored != null && lStored.CurrentPeriodStart == lCurrentStart && lStored.Period == lSettings.StreakPeriod)
                return lStored;

            // aPublishEvents is false, so reading a member's streak never fires StreakBroken or
            // StreakSaved; those come from visits and the day job.
            return RecomputeStreak(aMemberId, aOwnerId, lSettings, lStored, false);
        }

        /// <summary>Recomputes the streak from all visit days and publishes what changed: a broken or a saved
        /// streak each fire once per transition.</summary>
        public StreakState RecomputeStreak(int aMemberId, int aOwnerId, EngagementSettings aSettings, StreakState aOld, bool aPublishEvents)
        {
            // A null aSettings is resolved through GetSettings.
            EngagementSettings lSettings = aSettings ?? GetSettings(aOwnerId);
            // The streak is rebuilt from the member's complete visit history rather than
            // incremented, so a late or manual day anywhere in the past is reflected in the
            // result.
            List<DateTime> lDays = LoadVisitDays(aMemberId, aOwnerId);
            // The neutral-period test is built once per recompute, loading the member's
            // suspensions up front, and is handed to StreakCalculator.Compute together with Today
            // and the settings.
            Func<DateTime, DateTime, bool> lNeutral = NeutralPeriodTest(aMemberId, aOwnerId, lSettings.StreakPeriod);
            StreakState lNew = StreakCalculator.Compute(lDays, ConnectedUser.Today, lSettings, lNeutral);

            // at_risk_period is a nag dedupe, not a calculation input: keep it across recomputes within the
            // same period so the at-risk warning is not repeated.
            if (aOld?.AtRiskPeriod != null && aOld.AtRiskPeriod == lNew.CurrentPeriodStart)
                lNew.AtRiskPeriod = aOld.AtRiskPeriod;

            // Saved on every recompute, including the rebuilds done for read-only callers such as
            // CurrentStreak.
            SaveStreak(aMemberId, aOwnerId, lNew);

            // Automations fire only on a changed value, and only when the member had a stored streak.
            if (aPublishEvents && aOld != null && lSettings.StreaksActive)
            {
                // StreakBroken fires when the break date changed and lies after the old period
                // start, so a break that predates the stored period is not announced again.
                // StreakSaved is checked only when no break was announced, and it needs a running
                // streak.
                if (lNew.BrokenOn != null && lNew.BrokenOn != aOld.BrokenOn && lNew.BrokenOn > (aOld.CurrentPeriodStart ?? DateTime.MinValue))
                    AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.StreakBroken, aMemberId, JsonConvert.SerializeObject(new { last = lNew.LastLength, best = lNew.LongestLength }));
                else if (lNew.SavedOn != null && lNew.SavedOn != aOld.SavedOn && lNew.CurrentLength > 0)
                    AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.StreakSaved, aMemberId, JsonConvert.SerializeObject(new { length = lNew.CurrentLength, savesLeft = lNew.GraceRemaining }));
            }

            return lNew;
        }

        /// <summary>
        /// Upserts the member's streak row with the full computed state and computed_on set to Now.
        /// A duplicate-key error on the insert, from a concurrent first save, is swallowed, and the
        /// row inserted by the other call stays.
        /// </summary>
        private void SaveStreak(int aMemberId, int aOwnerId, StreakState aState)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
UPDATE Engagement.STSTREAK SET current_length = @cur, longest_length = @long, last_length = @last, current_period_start = @pstart,
    current_period_visits = @pvis, current_period_met = @pmet, grace_remaining = @grace, visits_total = @total,
    broken_on = @broken, saved_on = @saved, at_risk_period = @risk, computed_on = @now
WHERE member_id = @member AND owner_id = @owner;
IF @@ROWCOUNT = 0
BEGIN TRY
    INSERT INTO Engagement.STSTREAK (member_id, owner_id, current_length, longest_length, last_length, current_period_start, current_period_visits,
        current_period_met, grace_remaining, visits_total, broken_on, saved_on, at_risk_period, computed_on)
    VALUES (@member, @owner, @cur, @long, @last, @pstart, @pvis, @pmet, @grace, @total, @broken, @saved, @risk, @now);
END TRY
BEGIN CATCH
    IF ERROR_NUMBER() NOT IN (2601, 2627) THROW;
END CATCH", lConnection) { CommandTimeout = 30 };

            lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
            lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
            lCommand.Parameters.Add("@cur", SqlDbType.Int).Value = aState.CurrentLength;
            lCommand.Parameters.Add("@long", SqlDbType.Int).Value = aState.LongestLength;
            lCommand.Parameters.Add("@last", SqlDbType.Int).Value = aState.LastLength;
            // Nullable dates are sent as DBNull, so a cleared value also clears the column instead
            // of leaving the old date.
            lCommand.Parameters.Add("@pstart", SqlDbType.Date).Value = (object)aState.CurrentPeriodStart ?? DBNull.Value;
            lCommand.Parameters.Add("@pvis", SqlDbType.Int).Value = aState.CurrentPeriodVisits;
            lCommand.Parameters.Add("@pmet", SqlDbType.Bit).Value = aState.CurrentPeriodMet;
            lCommand.Parameters.Add("@grace", SqlDbType.Int).Value = aState.GraceRemaining;
            lCommand.Parameters.Add("@total", SqlDbType.Int).Value = aState.VisitsTotal;
            lCommand.Parameters.Add("@broken", SqlDbType.Date).Value = (object)aState.BrokenOn ?? DBNull.Value;
            lCommand.Parameters.Add("@saved", SqlDbType.Date).Value = (object)aState.SavedOn ?? DBNull.Value;
            lCommand.Parameters.Add("@risk", SqlDbType.Date).Value = (object)aState.AtRiskPeriod ?? DBNull.Value;
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.ExecuteNonQuery();
        }

        /// <summary>True for a period of which more than half the days are holidays or fall within one of the
        /// member's suspensions.</summary>
        private Func<DateTime, DateTime, bool> NeutralPeriodTest(int aMemberId, int aOwnerId, StreakPeriod aPeriod)
        {
            // Member suspensions as ranges.
            List<(DateTime From, DateTime To)> lSuspensions = new List<(DateTime, DateTime)>();
            // Only suspensions with both ends set are used; if loading fails, the error is logged
            // and the test goes on without suspensions, so holidays alone decide.
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand(@"
SELECT suspend_from, suspend_to FROM Member.STMEMBERSUSPEND
WHERE member_id = @member AND suspend_from IS NOT NULL AND suspend_to IS NOT NULL", lConnection) { CommandTimeout = 30 };
                lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                while (lReader.Read())
                    lSuspensions.Add((lReader.GetDateTime(0).Date, lReader.GetDateTime(1).Date));
            }
            catch (Exception aEx)
            {
                InsertLoggingError(aEx, nameof(NeutralPeriodTest), "");
            }

            // The holiday calendar is captured once, because the returned function may be called
            // for many periods.
            Days lDays = ConnectedUser.Days;

            return (aStart, aEnd) =>
            {
                // Day count of the half-open period from aStart to aEnd; an empty or inverted
                // range is never neutral.
                int lTotal = (int)(aEnd - aStart).TotalDays;
                if (lTotal <= 0)
                    return false;

                int lNeutral = 0;
                for (DateTime lDay = aStart; lDay < aEnd; lDay = lDay.AddDays(1))
                {
                    bool lHoliday = false;
                    // A null calendar or a lookup that throws counts as no holiday.
                    try { lHoliday = lDays?.IsHolidayOn(lDay, aOwnerId) == true; } catch { }

                    // Suspension ranges include both end days, and a day that is both a holiday
                    // and suspended counts once.
                    if (lHoliday || lSuspensions.Any(s => lDay >= s.From && lDay <= s.To))
                        lNeutral++;
                }

                // A strict majority is needed: a 7-day week needs 4 neutral days (8 > 7), while 3
                // are not enough (6 > 7 is false); a 30-day month needs 16.
                return lNeutral * 2 > lTotal;
            };
        }

        //*************************************
        //*** BADGES
        //*************************************

        /// <summary>Inserts the default badges (owner 0) that are still missing.</summary>
        public void EnsureDefaultBadges(string aCreatedBy)
        {
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                int lOrder = 0;
                // Each code is inserted only when no owner 0 row with that code exists, so
                // repeated calls add only the missing defaults and leave edited ones untouched.
                foreach ((string lCode, BadgeRuleType lRuleType, int lRuleValue, int lPoints, string lIcon, string lNl, string lEn, (string lFr, string lDe) lRest) in DefaultBadges)
                {
                    // Sort orders run 10, 20 and onward in array order, so the fourteen defaults
                    // get 10 to 140, with gaps between them.
                    lOrder += 10;
                    using SqlCommand lCommand = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Engagement.STBADGE WHERE owner_id = 0 AND code = @code)
    INSERT INTO Engagement.STBADGE (owner_id, code, name, name_translations, icon, rule_type, rule_value, points, active, sort_order, created_on, changed_by)
    VALUES (0, @code, @name, @names, @icon, @rule, @value, @points, 1, @sort, @now, @by);", lConnection) { CommandTimeout = 30 };
                    lCommand.Parameters.Add("@code", SqlDbType.VarChar, 40).Value = lCode;
                    // The Dutch text fills the base name column; all four languages go into
                    // name_translations as JSON keyed nl, en, fr and de.
                    lCommand.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = lNl;
                    lCommand.Parameters.Add("@names", SqlDbType.NVarChar, 1000).Value = JsonConvert.SerializeObject(new Dictionary<string, string>
                    {
                        ["nl"] = lNl, ["en"] = lEn, ["fr"] = lRest.lFr, ["de"] = lRest.lDe
                    });
                    lCommand.Parameters.Add("@icon", SqlDbType.VarChar, 40).Value = lIcon;
                    lCommand.Parameters.Add("@rule", SqlDbType.TinyInt).Value = (byte)lRuleType;
                    lCommand.Parameters.Add("@value", SqlDbType.Int).Value = lRuleValue;
                    lCommand.Parameters.Add("@points", SqlDbType.Int).Value = lPoints;
                    lCommand.Parameters.Add("@sort", SqlDbType.Int).Value = lOrder;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aCreatedBy ?? string.Empty, 100);
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception aEx)
            {
                // A failure stops the remaining inserts and is only logged, so SaveSettings still
                // completes; a later save that enables an instance inserts whatever is still
                // missing.
                InsertLoggingError(aEx, nameof(EnsureDefaultBadges), "");
            }
        }

        /// <summary>Badges visible to an instance: its own plus the defaults (owner 0) it has not overridden by
        /// code, active ones only unless asked otherwise.</summary>
        public List<BadgeModel> GetBadges(int aOwnerId, bool aActiveOnly)
        {
            List<BadgeModel> lAll = new List<BadgeModel>();
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand(@"
SELECT badge_id, owner_id, code, name, name_translations, description, icon, rule_type, rule_value, points, active, sort_order
FROM Engagement.STBADGE WHERE owner_id IN (0, @owner) ORDER BY sort_order, badge_id", lConnection) { CommandTimeout = 30 };
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                while (lReader.Read())
                {
                    BadgeModel lBadge = new BadgeModel
                    {
                        BadgeId = lReader.GetInt32(0), OwnerId = lReader.GetInt32(1), Code = lReader.GetString(2), Name = lReader.GetString(3),
                        Description = lReader.IsDBNull(5) ? null : lReader.GetString(5),
                        Icon = lReader.IsDBNull(6) ? null : lReader.GetString(6),
                        RuleType = (BadgeRuleType)lReader.GetByte(7), RuleValue = lReader.GetInt32(8), Points = lReader.GetInt32(9),
                        Active = lReader.GetBoolean(10), SortOrder = lReader.GetInt32(11)
                    };
                    // A NULL name_translations leaves NameTranslations at the model's default, and
                    // unreadable JSON becomes an empty dictionary instead of failing the list.
                    if (!lReader.IsDBNull(4))
                    {
                        try { lBadge.NameTranslations = JsonConvert.DeserializeObject<Dictionary<string, string>>(lReader.GetString(4)) ?? new Dictionary<string, string>(); }
                        catch { lBadge.NameTranslations = new Dictionary<string, string>(); }
                    }
                    lAll.Add(lBadge);
                }
            }
            catch (SqlException aEx) when (aEx.Number == 208)
            {
                // A missing table returns what was read so far, which is an empty list.
                return lAll;
            }

            // Badges are overridden by code: an owner 0 badge is dropped when the instance has its
            // own badge with the same code, while the instance's own badges always stay. Example:
            // if owner 5 has a row coded visits_5, owner 5 sees only that row, and owner 0 itself
            // sees every owner 0 badge. This runs before the active filter, so an inactive
            // override still hides the default.
            List<BadgeModel> lVisible = lAll.Where(b => b.OwnerId == aOwnerId || !lAll.Any(o => o.OwnerId == aOwnerId && aOwnerId != 0 && o.Code == b.Code)).ToList();
            // The SQL order, by sort_order and then badge_id, is kept in both branches.
            return aActiveOnly ? lVisible.Where(b => b.Active).ToList() : lVisible;
        }

        /// <summary>Saves a badge: an existing one is updated by its id, a new one is inserted as a default badge
        /// with a generated code.</summary>
        public EngagementActionResult SaveBadge(int aOwnerId, BadgeModel aBadge, string aChangedBy, string aLanguageId)
        {
            // A badge needs a non-blank name; otherwise a translated failure is returned instead
            // of throwing.
            if (aBadge == null || string.IsNullOrWhiteSpace(aBadge.Name))
                return EngagementActionResult.Fail(Translate("msgEngBadgeNameRequired", aLanguageId));

            // Translations are stored only when the dictionary has entries: blank values are
            // dropped, keys are lowercased and values trimmed, so a dictionary with only blank
            // values stores an empty JSON object, while a null or empty one stores NULL.
            string lNames = aBadge.NameTranslations is { Count: > 0 }
                ? JsonConvert.SerializeObject(aBadge.NameTranslations.Where(kv => !string.IsNullOrWhiteSpace(kv.Value)).ToDictionary(kv => kv.Key.ToLowerInvariant(), kv => kv.Value.Trim()))
                : null;

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
IF @id > 0
    UPDATE Engagement.STBADGE SET name = @name, name_translations = @names, description = @descr, icon = @icon, rule_type = @rule,
        rule_value = @value, points = @points, active = @active, sort_order = @sort, changed_on = @now, changed_by = @by
    WHERE badge_id = @id;
ELSE
    INSERT INTO Engagement.STBADGE (owner_id, code, name, name_translations, description, icon, rule_type, rule_value, points, active, sort_order, created_on, changed_by)
    VALUES (@owner, @code, @name, @names, @descr, @icon, @rule, @value, @points, @active, @sort, @now, @by);", lConnection) { CommandTimeout = 30 };
            // A BadgeId above 0 selects the UPDATE, which leaves owner_id and code as they are;
            // any other id inserts a new row.
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aBadge.BadgeId;
            // New badges are written with owner 0 whatever aOwnerId is.
            lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = 0;
            // The new code is custom_ followed by the first 12 hex digits of a GUID, 19 characters
            // in all; the UPDATE branch ignores it.
            lCommand.Parameters.Add("@code", SqlDbType.VarChar, 40).Value = "custom_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            lCommand.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = Truncate(aBadge.Name.Trim(), 100);
            lCommand.Parameters.Add("@names", SqlDbType.NVarChar, 1000).Value = (object)lNames ?? DBNull.Value;
            // A null description is passed on as an empty string before truncation.
            lCommand.Parameters.Add("@descr", SqlDbType.NVarChar, 300).Value = (object)Truncate(aBadge.Description ?? string.Empty, 300) ?? DBNull.Value;
            // A null icon defaults to star.
            lCommand.Parameters.Add("@icon", SqlDbType.VarChar, 40).Value = Truncate(aBadge.Icon ?? "star", 40);
            lCommand.Parameters.Add("@rule", SqlDbType.TinyInt).Value = (byte)aBadge.RuleType;
            // Negative rule values and points are raised to 0.
            lCommand.Parameters.Add("@value", SqlDbType.Int).Value = Math.Max(0, aBadge.RuleValue);
            lCommand.Parameters.Add("@points", SqlDbType.Int).Value = Math.Max(0, aBadge.Points);
            lCommand.Parameters.Add("@active", SqlDbType.Bit).Value = aBadge.Active;
            lCommand.Parameters.Add("@sort", SqlDbType.Int).Value = aBadge.SortOrder;
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
            lCommand.ExecuteNonQuery();

            return EngagementActionResult.Ok();
        }

        /// <summary>All badges of an instance with what this member has earned so far (for the badge wall).</summary>
        public List<MemberBadgeModel> MemberBadges(int aMemberId, int aOwnerId, string aLanguageId, StreakState aStreak = null)
        {
            // Only active, visible badges are listed; the earned set covers the member's unrevoked
            // badges in every instance, but only those among the listed badges show.
            List<BadgeModel> lBadges = GetBadges(aOwnerId, true);
            Dictionary<int, DateTime> lEarned = new Dictionary<int, DateTime>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT badge_id, earned_on FROM Engagement.STMEMBERBADGE WHERE member_id = @member AND revoked_on IS NULL", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                while (lReader.Read())
                    lEarned[lReader.GetInt32(0)] = lReader.GetDateTime(1);
            }

            // A streak supplied by the caller is reused, which spares Summary a second lookup;
            // otherwise CurrentStreak may rebuild and save it.
            StreakState lStreak = aStreak ?? CurrentStreak(aMemberId, aOwnerId);

            return lBadges.Select(lBadge =>
            {
                bool lHas = lEarned.TryGetValue(lBadge.BadgeId, out DateTime lOn);
                // Progress is in whole percent, capped at 100: visit badges use total visits,
                // streak badges use the current length with negatives read as 0. Example: 12
                // visits towards a 25-visit badge give 12*100/25 = 48. Other rule types, and a
                // rule value of 0, give null.
                int? lProgress = lBadge.RuleType switch
                {
                    BadgeRuleType.VisitsTotal when lBadge.RuleValue > 0 => Math.Min(100, lStreak.VisitsTotal * 100 / lBadge.RuleValue),
                    BadgeRuleType.StreakLength when lBadge.RuleValue > 0 => Math.Min(100, Math.Max(lStreak.CurrentLength, 0) * 100 / lBadge.RuleValue),
                    _ => null
                };

                // An earned badge reports 100 whatever the figures say, and Name is translated for
                // aLanguageId.
                return new MemberBadgeModel
                {
                    BadgeId = lBadge.BadgeId,
                    Code = lBadge.Code,
                    Name = lBadge.DisplayName(aLanguageId),
                    Description = lBadge.Description,
                    Icon = lBadge.Icon,
                    RuleType = lBadge.RuleType,
                    RuleValue = lBadge.RuleValue,
                    Points = lBadge.Points,
                    Earned = lHas,
                    EarnedOn = lHas ? lOn : (DateTime?)null,
                    Progress = lHas ? 100 : lProgress
                };
            }).ToList();
        }

        /// <summary>Evaluates the earnable badges of an instance against a member's figures and persists the newly
        /// earned ones. Earned badges are never revoked here. With <paramref name="aSilent"/> the badges are
        /// recorded without points, automations or a celebration - used for the backfill replay.</summary>
        public List<MemberBadgeModel> EvaluateBadges(int aMemberId, int aOwnerId, StreakState aStreak, bool aSilent)
        {
            List<MemberBadgeModel> lEarnedNow = new List<MemberBadgeModel>();
            List<BadgeModel> lBadges = GetBadges(aOwnerId, true);
            // With no visible active badges there is nothing to evaluate, so the held-badge query
            // is skipped.
            if (lBadges.Count == 0)
                return lEarnedNow;

            // A badge counts as held only while not revoked; a revoked badge can be earned again,
            // and AwardBadge then revives its row.
            HashSet<int> lHave = new HashSet<int>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT badge_id FROM Engagement.STMEMBERBADGE WHERE member_id = @member AND revoked_on IS NULL", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                while (lReader.Read())
                    lHave.Add(lReader.GetInt32(0));
            }

            // The three costlier counts are loaded lazily with ??=, so each runs at most once per
            // call, and only when a badge needs it.
            int? lReservations = null, lReferrals = null, lYears = null;

            foreach (BadgeModel lBadge in lBadges.Where(b => !lHave.Contains(b.BadgeId)))
            {
                // VisitsTotal and StreakLength compare with the streak state directly, and
                // StreakLength uses the longest streak, so a broken streak still qualifies. The
                // other rules require at least 1 even when RuleValue is 0. Example: a MemberYears
                // badge with RuleValue 0 still needs one full year.
                bool lEarned = lBadge.RuleType switch
                {
                    BadgeRuleType.VisitsTotal => aStreak.VisitsTotal >= lBadge.RuleValue,
                    BadgeRuleType.StreakLength => aStreak.LongestLength >= lBadge.RuleValue,
                    BadgeRuleType.FirstReservation => (lReservations ??= CountAttendedReservations(aMemberId)) >= Math.Max(1, lBadge.RuleValue),
                    BadgeRuleType.ReferralsConverted => (lReferrals ??= CountConvertedReferrals(aMemberId)) >= Math.Max(1, lBadge.RuleValue),
                    BadgeRuleType.MemberYears => (lYears ??= MemberYears(aMemberId)) >= Math.Max(1, lBadge.RuleValue),
                    _ => false
                };

                if (!lEarned)
                    continue;

                // A false result means the badge is already held, for example by a concurrent
                // call, so it is not reported as new.
                if (!AwardBadge(aMemberId, aOwnerId, lBadge, aSilent, "Community"))
                    continue;

                // Reported points are 0 for a silent award; Name is the stored base name, and
                // EarnedOn is the current time, which RedateSilentBadges may later move.
                lEarnedNow.Add(new MemberBadgeModel
                {
                    BadgeId = lBadge.BadgeId, Code = lBadge.Code, Name = lBadge.Name, Icon = lBadge.Icon,
                    RuleType = lBadge.RuleType, RuleValue = lBadge.RuleValue,
                    Points = aSilent ? 0 : lBadge.Points, Earned = true, EarnedOn = Now
                });
            }

            return lEarnedNow;
        }

        /// <summary>Records one earned badge (unless it was already earned) and fires its points and event.</summary>
        public bool AwardBadge(int aMemberId, int aOwnerId, BadgeModel aBadge, bool aSilent, string aCreatedBy)
        {
            // Revive first: a revoked row gets a new earned_on and silent flag and counts as
            // awarded. Otherwise the insert happens only when no row exists, and SELECT @@ROWCOUNT
            // then yields 1 or 0. A unique-key violation from a concurrent insert also yields 0.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lInsert = new SqlCommand(@"
BEGIN TRY
    -- A revoked badge that is earned again gets its row back
    UPDATE Engagement.STMEMBERBADGE SET revoked_on = NULL, earned_on = @now, silent = @silent
    WHERE member_id = @member AND badge_id = @badge AND revoked_on IS NOT NULL;
    IF @@ROWCOUNT > 0
        SELECT 1;
    ELSE
    BEGIN
        INSERT INTO Engagement.STMEMBERBADGE (member_id, badge_id, owner_id, earned_on, silent)
        SELECT @member, @badge, @owner, @now, @silent
        WHERE NOT EXISTS (SELECT 1 FROM Engagement.STMEMBERBADGE WHERE member_id = @member AND badge_id = @badge);
        SELECT @@ROWCOUNT;
    END
END TRY
BEGIN CATCH
    IF ERROR_NUMBER() NOT IN (2601, 2627) THROW;
    SELECT 0;
END CATCH", lConnection) { CommandTimeout = 30 })
            {
                lInsert.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                lInsert.Parameters.Add("@badge", SqlDbType.Int).Value = aBadge.BadgeId;
                lInsert.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                lInsert.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lInsert.Parameters.Add("@silent", SqlDbType.Bit).Value = aSilent;
                // 0 means the member already held the badge, so no points or events follow.
                if (Convert.ToInt32(lInsert.ExecuteScalar()) == 0)
                    return false;
            }

            // A silent award stops here: the row is written, but nothing is granted or published.
            if (aSilent)
                return true;

            // Points are referenced by badge id, so a badge that is revoked and earned again is
            // recorded again, but AwardPoints refuses a second grant for the same reference.
            if (aBadge.Points > 0)
                AwardPoints(aMemberId, aOwnerId, aBadge.Points, "badge", aBadge.BadgeId.ToString(), aBadge.Name, aCreatedBy);

            // Every non-silent award publishes BadgeEarned with id, name and points; streak-length
            // badges also publish StreakMilestone with the rule value as param.
            AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.BadgeEarned, aMemberId, JsonConvert.SerializeObject(new { badge = aBadge.BadgeId, name = aBadge.Name, points = aBadge.Points }));
            if (aBadge.RuleType == BadgeRuleType.StreakLength)
                AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.StreakMilestone, aMemberId, "{\"param\":" + aBadge.RuleValue + "}");

            return true;
        }

        /// <summary>After the replay, a silently earned badge is dated to the day its rule was crossed: the
        /// nth visit, the nth attended class, the nth converted referral, the membership anniversary or the
        /// day the streak length was reached. Badges without such a day keep the replay date.</summary>
        private void RedateSilentBadges(int aMemberId, int aOwnerId, StreakState aState)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT mb.badge_id, b.rule_type, b.rule_value, mb.earned_on,
    CASE b.rule_type
        WHEN 1 THEN (SELECT v.visit_date FROM Engagement.STVISITDAY v WHERE v.member_id = mb.member_id AND v.owner_id = @owner
                     ORDER BY v.visit_date OFFSET (CASE WHEN b.rule_value > 1 THEN b.rule_value - 1 ELSE 0 END) ROWS FETCH NEXT 1 ROWS ONLY)
        WHEN 3 THEN (SELECT CAST(c.start_date AS date) FROM Member.STMEMBERSET s JOIN Planner.STCALENDAR c ON c.cal_id = s.cal_id
                     WHERE s.member_id = mb.member_id AND s.present = 1 AND s.cancelled = 0
                     ORDER BY c.start_date OFFSET (CASE WHEN b.rule_value > 1 THEN b.rule_value - 1 ELSE 0 END) ROWS FETCH NEXT 1 ROWS ONLY)
        WHEN 4 THEN (SELECT r.converted_on FROM Engagement.STREFERRAL r WHERE r.referrer_member_id = mb.member_id AND r.status IN (3, 4) AND r.converted_on IS NOT NULL
                     ORDER BY r.converted_on OFFSET (CASE WHEN b.rule_value > 1 THEN b.rule_value - 1 ELSE 0 END) ROWS FETCH NEXT 1 ROWS ONLY)
        WHEN 5 THEN (SELECT DATEADD(year, CASE WHEN b.rule_value > 1 THEN b.rule_value ELSE 1 END, CAST(m.created_on AS date)) FROM Member.STMEMBER m WHERE m.member_id = mb.member_id)
    END AS crossed_on
FROM Engagement.STMEMBERBADGE mb JOIN Engagement.STBADGE b ON b.badge_id = mb.badge_id
WHERE mb.member_id = @member AND mb.silent = 1 AND mb.revoked_on IS NULL", lConnection) { CommandTimeout = 60 };
            // For each silent, unrevoked badge, the query finds the day its rule was crossed, by
            // rule_type number. For 1, 3 and 4 it takes the rule_value-th row, in date order, of
            // visit days, attended calendar entries or status 3 and 4 referrals, using OFFSET
            // rule_value-1 with a floor of 0; for 5 it adds rule_value years, at least one, to
            // created_on. Example: rule_value 25 skips 24 rows and takes the 25th. Other types
            // give NULL.
            lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
            lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;

            List<(int BadgeId, DateTime On)> lUpdates = new List<(int, DateTime)>();
            using (SqlDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    BadgeRuleType lRuleType = (BadgeRuleType)lReader.GetByte(1);
                    int lRuleValue = lReader.GetInt32(2);
                    DateTime lEarnedOn = lReader.GetDateTime(3);

                    // Streak-length badges take the date stored under that length (at least 1) in
                    // ReachedOn, and without an entry the date stays unchanged; other types use
                    // the SQL value when it is present.
                    DateTime? lCrossed = lRuleType switch
                    {
                        BadgeRuleType.StreakLength when aState.ReachedOn.TryGetValue(Math.Max(1, lRuleValue), out DateTime lOn) => lOn,
                        BadgeRuleType.StreakLength => null,
                        _ when lReader.IsDBNull(4) => null,
                        _ => Convert.ToDateTime(lReader.GetValue(4))
                    };

                    // Never a date in the instance's future.
                    if (lCrossed?.Date > ConnectedUser.Today)
                        lCrossed = null;

                    // Only real changes are written, compared by date, and the new value is stored
                    // without a time.
                    if (lCrossed != null && lCrossed.Value.Date != lEarnedOn.Date)
                        lUpdates.Add((lReader.GetInt32(0), lCrossed.Value.Date));
                }
            }

            // Updates are collected first and run only after the reader is closed, since one
            // connection cannot run another command while a reader is open unless multiple active
            // result sets are enabled.
            foreach ((int lBadgeId, DateTime lWhen) in lUpdates)
            {
                using SqlCommand lUpdate = new SqlCommand("UPDATE Engagement.STMEMBERBADGE SET earned_on = @on WHERE member_id = @member AND badge_id = @badge AND silent = 1", lConnection) { CommandTimeout = 30 };
                lUpdate.Parameters.Add("@on", SqlDbType.DateTime).Value = lWhen;
                lUpdate.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                lUpdate.Parameters.Add("@badge", SqlDbType.Int).Value = lBadgeId;
                lUpdate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Counts present, non-cancelled reservation rows across all instances, since the query has
        /// no owner filter.
        /// </summary>
        private int CountAttendedReservations(int aMemberId) =>
            Scalar("SELECT COUNT(*) FROM Member.STMEMBERSET WHERE member_id = @member AND present = 1 AND cancelled = 0", aMemberId);

        /// <summary>
        /// Counts the member's referrals in status 3 or 4, also without an owner filter.
        /// </summary>
        private int CountConvertedReferrals(int aMemberId) =>
            Scalar("SELECT COUNT(*) FROM Engagement.STREFERRAL WHERE referrer_member_id = @member AND status IN (3, 4)", aMemberId);

        private int MemberYears(int aMemberId) =>
            Scalar("SELECT ISNULL(DATEDIFF(day, created_on, @today) / 365, 0) FROM Member.STMEMBER WHERE member_id = @member", aMemberId);

        private int Scalar(string aSql, int aMemberId)
        {
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand(aSql, lConnection) { CommandTimeout = 30 };
                lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                lCommand.Parameters.Add("@today", SqlDbType.Date).Value = ConnectedUser.Today;
                object lValue = lCommand.ExecuteScalar();
                return lValue == null || lValue is DBNull ? 0 : Convert.ToInt32(lValue);
            }
            catch (Exception aEx)
            {
                InsertLoggingError(aEx, nameof(Scalar), "");
                return 0;
            }
        }

        //*************************************
        //*** POINTS LEDGER
        //*************************************

        /// <summary>Grants points once per reference. Returns false when the reference was already charged
        /// (a race or a repeat), so callers can treat a grant as optional. Never throws.</summary>
        public bool AwardPoints(int aMemberId, int aOwnerId, int aPoints, string aRefType, string aRefId, string aNote, string aCreatedBy)
        {
            // Zero points, a non-positive member id, or points switched off for the instance
            // return false without a query; negative amounts are allowed and go through the same
            // ledger.
            if (aPoints == 0 || aMemberId <= 0 || !PointsEnabled(aOwnerId))
                return false;

            // One transaction does the whole grant. The UPDLOCK, HOLDLOCK read on the ledger locks
            // the member's key range for this reference, so two concurrent grants for the same
            // reference run one after the other, and the second finds the first's row and rolls
            // back. A missing member row also rolls back. Both refusals and a unique-key violation
            // return a NULL pair.
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCall = new SqlCommand(@"
SET XACT_ABORT ON;
DECLARE @before int, @delta int;
BEGIN TRY
    BEGIN TRAN;
    IF EXISTS (SELECT 1 FROM Member.STMEMBERPOINTS WITH (UPDLOCK, HOLDLOCK) WHERE member_id = @member AND ref_type = @reftype AND ref_id = @refid)
    BEGIN
        ROLLBACK;
        SELECT CAST(NULL AS int), CAST(NULL AS int);
        RETURN;
    END
    SELECT @before = ISNULL(points, 0) FROM Member.STMEMBER WITH (UPDLOCK) WHERE member_id = @member;
    IF @before IS NULL
    BEGIN
        ROLLBACK;
        SELECT CAST(NULL AS int), CAST(NULL AS int);
        RETURN;
    END
    SET @delta = CASE WHEN @before + @points < 0 THEN -@before ELSE @points END;
    UPDATE Member.STMEMBER SET points = @before + @delta WHERE member_id = @member;
    INSERT INTO Member.STMEMBERPOINTS (member_id, before_points, after_points, change_points, points_type, note, created_on, created_by, ref_type, ref_id, owner_id)
    VALUES (@member, @before, @before + @delta, @delta, @type, @note, @now, @by, @reftype, @refid, @owner);
    COMMIT;
    SELECT @before, @before + @delta;
END TRY
BEGIN CATCH
    IF @@TRANCOUNT > 0 ROLLBACK;
    IF ERROR_NUMBER() IN (2601, 2627)
        SELECT CAST(NULL AS int), CAST(NULL AS int);
    ELSE
        THROW;
END CATCH", lConnection) { CommandTimeout = 30 };

                lCall.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                lCall.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                lCall.Parameters.Add("@points", SqlDbType.Int).Value = aPoints;
                // points_type comes from PointsTypeFor: 5 to 10 for the six known reference types,
                // and 0 for any other string.
                lCall.Parameters.Add("@type", SqlDbType.Int).Value = PointsTypeFor(aRefType);
                lCall.Parameters.Add("@note", SqlDbType.NVarChar, 250).Value = Truncate(aNote ?? string.Empty, 250);
                lCall.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lCall.Parameters.Add("@by", SqlDbType.NVarChar, 50).Value = Truncate(aCreatedBy ?? string.Empty, 50);
                lCall.Parameters.Add("@reftype", SqlDbType.VarChar, 20).Value = aRefType;
                lCall.Parameters.Add("@refid", SqlDbType.VarChar, 50).Value = Truncate(aRefId ?? string.Empty, 50);

                using SqlDataReader lReader = lCall.ExecuteReader();
                if (!lReader.Read() || lReader.IsDBNull(0))
                    return false;

                // The SQL stops a deduction at the current balance so it never goes below 0: a
                // balance of 5 and -8 points store a delta of -5 and return (5, 0). A positive
                // grant returns the balance before and after it.
                int lBefore = lReader.GetInt32(0);
                int lAfter = lReader.GetInt32(1);

                // Published on every increase, carrying the balance before and after; deductions
                // publish nothing.
                if (lAfter > lBefore)
                    AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.PointsThresholdReached, aMemberId, JsonConvert.SerializeObject(new { before = lBefore, after = lAfter }));

                return true;
            }
            catch (Exception aEx)
            {
                // Errors are logged with member and reference and returned as false, the same
                // result as a repeated reference.
                InsertLoggingError(aEx, nameof(AwardPoints), $"member {aMemberId}, {aRefType}:{aRefId}");
                return false;
            }
        }

        /// <summary>
        /// Returns the newest ledger lines first, at most aTake rows with aTake clamped to 1..1000,
        /// and breaks ties on created_on by sequence id.
        /// </summary>
        public List<PointsLineModel> PointsLedger(int aMemberId, int aTake = 200)
        {
            List<PointsLineModel> lResult = new List<PointsLineModel>();

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT TOP (@take) points_sequence_id, created_on, change_points, after_points, points_type, ref_type, note, created_by
FROM Member.STMEMBERPOINTS WHERE member_id = @member ORDER BY created_on DESC, points_sequence_id DESC", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
            lCommand.Parameters.Add("@take", SqlDbType.Int).Value = EngagementUtil.Clamp(aTake, 1, 1000);

            using SqlDataReader lReader = lCommand.ExecuteReader();
            while (lReader.Read())
            {
                lResult.Add(new PointsLineModel
                {
                    SequenceId = lReader.GetInt32(0),
                    CreatedOn = lReader.GetDateTime(1),
                    Delta = lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2),
                    BalanceAfter = lReader.IsDBNull(3) ? 0 : lReader.GetInt32(3),
                    PointsType = lReader.IsDBNull(4) ? 0 : lReader.GetInt32(4),
                    RefType = lReader.IsDBNull(5) ? null : lReader.GetString(5),
                    Note = lReader.IsDBNull(6) ? null : lReader.GetString(6),
                    CreatedBy = lReader.IsDBNull(7) ? null : lReader.GetString(7)
                });
            }
            // The reader is closed before MemberPoints runs its own query.
            lReader.Close();

            // Balance after each entry, running backwards from the member's current balance.
            int lBalance = MemberPoints(aMemberId);
            // The after_points read from the table are replaced: starting from the current
            // balance, each line gets the balance after it, and its delta is then subtracted for
            // the next, older line. Example: a balance of 100 with newest deltas +10 and then -5
            // gives 100 and 90. If the balance query fails, Scalar returns 0 and every figure is
            // off by the real balance.
            foreach (PointsLineModel lLine in lResult)
            {
                lLine.BalanceAfter = lBalance;
                lBalance -= lLine.Delta;
            }

            return lResult;
        }

        /// <summary>
        /// Current balance; NULL, an unknown member or an error all read as 0.
        /// </summary>
        public int MemberPoints(int aMemberId) =>
            Scalar("SELECT ISNULL(points, 0) FROM Member.STMEMBER WHERE member_id = @member", aMemberId);

        //*************************************
        //*** MEMBER LIST / DASHBOARD HELPERS
        //*************************************

        /// <summary>Quick filters of the member list.</summary>
        public static readonly string[] MemberListFilterKeys = { "ENGSTREAK", "ENGLONGEST", "ENGREFERRALS", "ENGBADGE" };

        /// <summary>SQL for the member-list quick filters: a condition starting with AND, to be appended to the
        /// member query; empty when the filter does not apply.</summary>
        public static string MemberListFilterSql(string aKey, string aOperator, string aValue, int aOwnerId)
        {
            // The owner id is formatted with the invariant culture, so it is written as plain
            // digits inside the SQL text.
            string lOwner = aOwnerId.ToString(CultureInfo.InvariantCulture);

            if (aKey == "ENGBADGE")
            {
                // ENGBADGE takes a comma list of badge ids. Entries that are not positive integers
                // are dropped and duplicates removed, so "3, x, 3, 0" becomes 3. An empty list
                // adds no condition; otherwise members holding any of these badges, unrevoked and
                // in any instance, match.
                List<int> lBadges = (aValue ?? "").Split(',').Select(v => int.TryParse(v.Trim(), out int i) ? i : 0).Where(i => i > 0).Distinct().ToList();
                return lBadges.Count == 0 ? ""
                    : " AND member_id IN (SELECT b.member_id FROM Engagement.STMEMBERBADGE b WHERE b.revoked_on IS NULL AND b.badge_id IN (" + string.Join(",", lBadges) + "))";
            }

            string lOperator = (aOperator ?? "").Trim();
            // The operator must be one of six fixed strings and the value must parse as an
            // integer, so only those operators and the parsed number are concatenated into the
            // SQL; anything else yields no condition.
            if (!new[] { "=", ">", "<", ">=", "<=", "<>" }.Contains(lOperator) || !int.TryParse((aValue ?? "").Trim(), out int lValue))
                return "";

            // Two keys read columns of the streak row and ENGREFERRALS counts referrals below; any
            // other key returns an empty string.
            string lColumn = aKey switch
            {
                "ENGSTREAK" => "current_length",
                "ENGLONGEST" => "longest_length",
                _ => null
            };

            string lHave;
            string lFrom;
            if (lColumn != null)
            {
                // lHave selects members whose value satisfies the comparison, and lFrom selects
                // every member that has a streak row for the owner at all.
                lHave = $"SELECT s.member_id FROM Engagement.STSTREAK s WHERE s.owner_id = {lOwner} AND s.{lColumn} {lOperator} {lValue}";
                lFrom = "SELECT s.member_id FROM Engagement.STSTREAK s WHERE s.owner_id = " + lOwner;
            }
            else if (aKey == "ENGREFERRALS")
            {
                lHave = $"SELECT r.referrer_member_id FROM Engagement.STREFERRAL r WHERE r.owner_id = {lOwner} AND r.status IN (3, 4) GROUP BY r.referrer_member_id HAVING COUNT(*) {lOperator} {lValue}";
                // Referral counts only see status 3 and 4 rows, so a member whose referrals are
                // all in other statuses is treated as having none.
                lFrom = "SELECT r.referrer_member_id FROM Engagement.STREFERRAL r WHERE r.owner_id = " + lOwner + " AND r.status IN (3, 4)";
            }
            else
            {
                return "";
            }

            // Members without any engagement data count as 0.
            bool lReachesZero = lOperator switch
            {
                "=" => lValue == 0,
                ">" => 0 > lValue,
                "<" => 0 < lValue,
                ">=" => 0 >= lValue,
                "<=" => 0 <= lValue,
                _ => lValue != 0
            };

            // When 0 satisfies the comparison, members missing from lFrom are added. Example:
            // ENGSTREAK < 3 also returns members without a streak row, while ENGSTREAK > 2 returns
            // only members whose row has a length above 2. For <> the default arm applies, so 0
            // qualifies unless the value is 0.
            return lReachesZero
                ? $" AND (member_id IN ({lHave}) OR member_id NOT IN ({lFrom}))"
                : $" AND member_id IN ({lHave})";
        }

        /// <summary>The instance's dashboard counters for the last period and the one before it.</summary>
        public EngagementDashboardModel Dashboard(int aOwnerId, int aDays = 30)
        {
            // Days and PointsEnabled are filled in first, so a missing table still returns them,
            // with all counters at zero.
            EngagementDashboardModel lResult = new EngagementDashboardModel { Days = aDays, PointsEnabled = PointsEnabled(aOwnerId) };

            // There are two windows ending now: the current one covers the last aDays days from
            // @from, and the previous one runs from @prev up to @from. With 30 days, that is the
            // last 30 days and the 30 before them. The two streak counters are a snapshot of the
            // stored rows and are not windowed.
            try
            {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand(@"
DECLARE @from datetime = DATEADD(day, -@days, @now), @prev datetime = DATEADD(day, -2 * @days, @now);
SELECT
    (SELECT COUNT(*) FROM Engagement.STSTREAK s WHERE s.owner_id = @owner AND s.current_length > 0),
    (SELECT COUNT(*) FROM Engagement.STSTREAK s WHERE s.owner_id = @owner AND s.current_length > 0 AND s.current_period_met = 1),
    (SELECT COUNT(*) FROM Engagement.STREFERRAL r WHERE r.owner_id = @owner AND r.status IN (3, 4) AND r.converted_on >= @from),
    (SELECT COUNT(*) FROM Engagement.STREFERRAL r WHERE r.owner_id = @owner AND r.status IN (3, 4) AND r.converted_on >= @prev AND r.converted_on < @from),
    (SELECT COUNT(*) FROM Engagement.STREFERRAL r WHERE r.owner_id = @owner AND r.status = 1 AND r.created_on >= @from),
    (SELECT ISNULL(SUM(CASE WHEN p.change_points > 0 THEN p.change_points ELSE 0 END), 0) FROM Member.STMEMBERPOINTS p JOIN Member.STMEMBER m ON m.member_id = p.member_id
     WHERE p.created_on >= @from AND ISNULL(p.points_type, 0) <> 0 AND (p.owner_id = @owner OR (p.owner_id IS NULL AND m.owner = @owner))),
    (SELECT ISNULL(SUM(CASE WHEN p.change_points < 0 AND ISNULL(p.ref_type, '') <> 'referral' THEN -p.change_points ELSE 0 END), 0) FROM Member.STMEMBERPOINTS p JOIN Member.STMEMBER m ON m.member_id = p.member_id
     WHERE p.created_on >= @from AND ISNULL(p.points_type, 0) <> 0 AND (p.owner_id = @owner OR (p.owner_id IS NULL AND m.owner = @owner))),
    (SELECT ISNULL(SUM(CASE WHEN p.change_points > 0 THEN p.change_points ELSE 0 END), 0) FROM Member.STMEMBERPOINTS p JOIN Member.STMEMBER m ON m.member_id = p.member_id
     WHERE p.created_on >= @prev AND p.created_on < @from AND ISNULL(p.points_type, 0) <> 0 AND (p.owner_id = @owner OR (p.owner_id IS NULL AND m.owner = @owner))),
    (SELECT COUNT(*) FROM Engagement.STBUDDYPASS b WHERE b.owner_id = @owner AND b.status = 2 AND b.used_on >= @from),
    (SELECT COUNT(*) FROM Engagement.STBUDDYPASS b WHERE b.owner_id = @owner AND b.status = 2 AND b.used_on >= @prev AND b.used_on < @from),
    (SELECT COUNT(*) FROM Engagement.STBUDDYPASS b WHERE b.owner_id = @owner AND b.created_on >= @from)", lConnection) { CommandTimeout = 60 };

                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                lCommand.Parameters.Add("@days", SqlDbType.Int).Value = aDays;
                // Points sums skip rows whose points_type is 0 or NULL, and rows without owner_id
                // count for the member's own owner; the redeemed figure sums deductions except
                // those referenced as referral.
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;

                using SqlDataReader lReader = lCommand.ExecuteReader();
                // NULL reads as 0, and values go through Convert, so the column's numeric type
                // does not matter.
                int Int(int aOrdinal) => lReader.IsDBNull(aOrdinal) ? 0 : Convert.ToInt32(lReader.GetValue(aOrdinal));
                if (lReader.Read())
                {
                    // Ordinals follow the order of the SELECT list, so adding a counter means
                    // changing both in step.
                    lResult.ActiveStreaks = Int(0);
                    lResult.StreaksMetThisPeriod = Int(1);
                    lResult.ReferralsConverted = Int(2);
                    lResult.ReferralsConvertedBefore = Int(3);
                    lResult.ReferralLeads = Int(4);
                    lResult.PointsIssued = Int(5);
                    lResult.PointsRedeemed = Int(6);
                    lResult.PointsIssuedBefore = Int(7);
                    lResult.BuddyVisits = Int(8);
                    lResult.BuddyVisitsBefore = Int(9);
                    lResult.BuddyPassesCreated = Int(10);
                }
            }
            catch (SqlException aEx) when (aEx.Number == 208)
            {
            }

            return lResult;
        }

        /// <summary>The member-list extra columns for a page of members: current streak, longest streak,
        /// badge count and referral count. Missing engagement rows count as zero.</summary>
        public Dictionary<int, (int Streak, int Longest, int Badges, int Referrals)> MemberListFacts(IEnumerable<int> aMemberIds, int aOwnerId)
        {
            Dictionary<int, (int, int, int, int)> lResult = new Dictionary<int, (int, int, int, int)>();
            // Non-positive and repeated ids are dropped, and an empty list returns without a
            // query.
            List<int> lIds = (aMemberIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            if (lIds.Count == 0)
                return lResult;

            try
            {
                // The ids are integers joined into the IN list, so the number of ids decides the
                // statement's length; @owner stays a parameter.
                string lIdList = string.Join(",", lIds);
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new SqlCommand($@"
SELECT m.member_id, ISNULL(s.current_length, 0), ISNULL(s.longest_length, 0),
    (SELECT COUNT(*) FROM Engagement.STMEMBERBADGE b WHERE b.member_id = m.member_id AND b.revoked_on IS NULL),
    (SELECT COUNT(*) FROM Engagement.STREFERRAL r WHERE r.referrer_member_id = m.member_id AND r.owner_id = @owner AND r.status IN (3, 4))
FROM Member.STMEMBER m
LEFT JOIN Engagement.STSTREAK s ON s.member_id = m.member_id AND s.owner_id = @owner
WHERE m.member_id IN ({lIdList})", lConnection) { CommandTimeout = 60 };
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;

                using SqlDataReader lReader = lCommand.ExecuteReader();
                // Members absent from STMEMBER get no entry, and a member without a streak row
                // gets 0 through the LEFT JOIN and ISNULL. Badge counts include unrevoked badges
                // of any instance; referral counts include only this owner's status 3 and 4 rows.
                while (lReader.Read())
                    lResult[lReader.GetInt32(0)] = (lReader.GetInt32(1), lReader.GetInt32(2), lReader.GetInt32(3), lReader.GetInt32(4));
            }
            catch (SqlException aEx) when (aEx.Number == 208)
            {
            }

            return lResult;
        }

        /// <summary>All engagement figures of one member for their own screen.</summary>
        public EngagementSummary Summary(int aMemberId, int aOwnerId, string aLanguageId)
        {
            EngagementSettings lSettings = GetSettings(aOwnerId);
            EngagementSummary lResult = new EngagementSummary
            {
                Enabled = lSettings.Enabled,
                StreaksEnabled = lSettings.StreaksActive,
                PointsEnabled = PointsEnabled(aOwnerId),
                ReferralsEnabled = lSettings.ReferralsActive,
                BuddyEnabled = lSettings.BuddyActive
            };

            // With engagement off only the balance is filled, and only when points are on; streak,
            // badges, referrals and buddy passes keep their defaults.
            if (!lSettings.Enabled)
            {
                lResult.Points = lResult.PointsEnabled ? MemberPoints(aMemberId) : 0;
                return lResult;
            }

            // CurrentStreak may rebuild and save the row when the stored one is from an earlier
            // period.
            lResult.Streak = CurrentStreak(aMemberId, aOwnerId);
            lResult.Points = lResult.PointsEnabled ? MemberPoints(aMemberId) : 0;

            if (lSettings.BadgesEnabled)
            {
                List<MemberBadgeModel> lBadges = MemberBadges(aMemberId, aOwnerId, aLanguageId, lResult.Streak);
                lResult.BadgesEarned = lBadges.Count(b => b.Earned);
                // LastBadge is the earned badge with the latest EarnedOn, and its name and
                // progress come from MemberBadges.
                lResult.LastBadge = lBadges.Where(b => b.Earned).OrderByDescending(b => b.EarnedOn).FirstOrDefault();
            }

            if (lSettings.ReferralsActive)
            {
                ReferralService lReferrals = new ReferralService(ConnectedUser);
                lResult.ReferralCode = lReferrals.GetOrCreateCode(aMemberId);
                lResult.ReferralLink = lReferrals.LinkFor(lResult.ReferralCode, aOwnerId);
                // This count uses CountConvertedReferrals, which has no owner filter, unlike the
                // owner-filtered referral counts in the member list.
                lResult.ReferralsConverted = CountConvertedReferrals(aMemberId);
            }

            if (lSettings.BuddyActive)
            {
                BuddyEntitlement lBuddy = new BuddyPassService(ConnectedUser).Entitlement(aMemberId, aOwnerId);
                lResult.BuddyUnlimited = lBuddy.Unlimited;
                // An unlimited entitlement is reported as 99 passes left instead of a count.
                lResult.BuddyPassesLeft = lBuddy.Unlimited ? 99 : lBuddy.Left;
            }

            return lResult;
        }

        //*************************************
        //*** DAY JOB
        //*************************************

        /// <summary>The daily job, once per instance: a pending backfill, lapsed streaks, member-year badges,
        /// birthday points, referrals and buddy passes. One failing step does not stop the rest.</summary>
        public void RunDaily()
        {
            // The switched-off module keeps the whole day job silent, backfill included.
            if (!IsModuleEnabled(ConnectedUser))
                return;

            // The job stops when the settings table is empty or missing, before any clubs are
            // loaded.
            if (AllSettings.Count == 0)
                return;

            // The instances are the user's clubs; with none, owner 0 is run once as the single
            // instance.
            List<int> lInstances = ConnectedUser.Clubs?.Cast<Club>().Select(c => c.Id).ToList() ?? new List<int>();
            if (lInstances.Count == 0)
                lInstances.Add(0);

            foreach (int lOwnerId in lInstances)
            {
                // Each instance goes through GetSettings, so one without its own row runs on the
                // owner 0 settings.
                EngagementSettings lSettings = GetSettings(lOwnerId);
                if (!lSettings.Enabled)
                    continue;

                // Each instance gets a fresh failure collector; every step is passed to it as a
                // separately named action, and Report is called after all six.
                BusinessObject.JobFailures lJobFailures = NewJobFailures(nameof(RunDaily));
                // The backfill step comes first, so the streak closing and badge steps below
                // already see the replayed history.
                lJobFailures.Run($"backfill {lOwnerId}", () =>
                {
                    (DateTime? lRequested, DateTime? lDone) = GetBackfillState(lOwnerId);
                    if (lRequested != null && lDone == null)
                        Backfill(lOwnerId);
                });
                lJobFailures.Run($"streaks {lOwnerId}", () => CloseStreakPeriods(lOwnerId, lSettings));
                lJobFailures.Run($"years {lOwnerId}", () => MemberYearBadges(lOwnerId, lSettings));
                lJobFailures.Run($"birthday {lOwnerId}", () => BirthdayPoints(lOwnerId, lSettings));
                lJobFailures.Run($"referrals {lOwnerId}", () => new ReferralService(ConnectedUser).RunDaily(lOwnerId));
                lJobFailures.Run($"buddy {lOwnerId}", () => new BuddyPassService(ConnectedUser).ExpirePasses(lOwnerId));
                lJobFailures.Report();
            }
        }

        /// <summary>Closes every lapsed streak period of a running streak and marks the ones about to end.</summary>
        private void CloseStreakPeriods(int aOwnerId, EngagementSettings aSettings)
        {
            if (!aSettings.StreaksActive)
                return;

            // Bounds of the period containing Today; lPeriodEnd is the exclusive end.
            DateTime lCurrentStart = StreakCalculator.PeriodStart(ConnectedUser.Today, aSettings.StreakPeriod);
            DateTime lPeriodEnd = StreakCalculator.NextPeriodStart(lCurrentStart, aSettings.StreakPeriod);

            List<int> lMembers = new List<int>();
            // Only members with a running streak are visited; streaks already at 0 stay as stored
            // until something recomputes them.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT member_id FROM Engagement.STSTREAK WHERE owner_id = @owner AND current_length > 0", lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                while (lReader.Read())
                    lMembers.Add(lReader.GetInt32(0));
            }

            // At-risk is decided once per run from the hours left until the period ends. Example:
            // with AtRiskHours 24, a run less than a day before the period's end marks every
            // running, unmet streak.
            bool lRisky = (lPeriodEnd - Now).TotalHours <= aSettings.AtRiskHours;

            foreach (int lMemberId in lMembers)
            {
                try
                {
                    StreakState lOld = LoadStoredStreak(lMemberId, aOwnerId);
                    // A row already in the current period is kept as stored; one from an earlier
                    // period is rebuilt with events published, which is where lapsed streaks fire
                    // StreakBroken.
                    StreakState lNew = (lOld == null || lOld.CurrentPeriodStart != lCurrentStart)
                        ? RecomputeStreak(lMemberId, aOwnerId, aSettings, lOld, true)
                        : lOld;

                    // The at-risk nudge fires once per period, close to its end.
                    if (lRisky && lNew.CurrentLength > 0 && !lNew.CurrentPeriodMet && lNew.AtRiskPeriod != lCurrentStart)
                    {
                        // The period start is stored as a marker before publishing, so later runs
                        // in the same period skip this member; RecomputeStreak carries the marker
                        // forward within the period.
                        lNew.AtRiskPeriod = lCurrentStart;
                        SaveStreak(lMemberId, aOwnerId, lNew);
                        // The payload gives the current length, the saves left and the visits
                        // still missing.
                        AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.StreakAtRisk, lMemberId, JsonConvert.SerializeObject(new { length = lNew.CurrentLength, savesLeft = lNew.GraceRemaining, missing = lNew.VisitsToGo }));
                    }
                }
                catch (Exception aEx)
                {
                    // A failing member is logged, and the loop goes on with the next one.
                    InsertLoggingError(aEx, nameof(CloseStreakPeriods), $"member {lMemberId}");
                }
            }
        }

        /// <summary>Awards the member-year badges to members who joined at least that many years ago and
        /// visited within the last 90 days. Idempotent.</summary>
        private void MemberYearBadges(int aOwnerId, EngagementSettings aSettings)
        {
            if (!aSettings.BadgesEnabled)
                return;

            // Only active, visible member-year badges with a positive rule value are used; ToList
            // fixes the list before the per-badge queries run.
            foreach (BadgeModel lBadge in GetBadges(aOwnerId, true).Where(b => b.RuleType == BadgeRuleType.MemberYears && b.RuleValue > 0).ToList())
            {
                // Candidates joined at least RuleValue calendar years before Today (DATEADD by
                // year, unlike the day-based MemberYears), visited this owner within the last 90
                // days, and do not hold the badge unrevoked.
                List<int> lMembers = new List<int>();
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
SELECT m.member_id FROM Member.STMEMBER m
WHERE m.created_on <= DATEADD(year, -@years, @today)
  AND EXISTS (SELECT 1 FROM Engagement.STVISITDAY v WHERE v.member_id = m.member_id AND v.owner_id = @owner AND v.visit_date >= DATEADD(day, -90, @today))
  AND NOT EXISTS (SELECT 1 FROM Engagement.STMEMBERBADGE b WHERE b.member_id = m.member_id AND b.badge_id = @badge AND b.revoked_on IS NULL)", lConnection) { CommandTimeout = 120 })
                {
                    lCommand.Parameters.Add("@years", SqlDbType.Int).Value = lBadge.RuleValue;
                    lCommand.Parameters.Add("@today", SqlDbType.Date).Value = ConnectedUser.Today;
                    lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                    lCommand.Parameters.Add("@badge", SqlDbType.Int).Value = lBadge.BadgeId;
                    using SqlDataReader lReader = lCommand.ExecuteReader();
                    while (lReader.Read())
                        lMembers.Add(lReader.GetInt32(0));
                }

                // Awards are not silent, so each one grants points and publishes BadgeEarned;
                // AwardBadge's own check turns a second run on the same day into a no-op.
                foreach (int lMemberId in lMembers)
                    AwardBadge(lMemberId, aOwnerId, lBadge, false, "Community");
            }
        }

        private void BirthdayPoints(int aOwnerId, EngagementSettings aSettings)
        {
            // Needs a positive birthday amount and points switched on for the instance.
            if (aSettings.PointsBirthday <= 0 || !PointsEnabled(aOwnerId))
                return;

            List<int> lMembers = new List<int>();
            // Selects members whose birthday month and day equal Today's, with a birth year after
            // 1900, who visited this owner in the last 180 days.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT m.member_id FROM Member.STMEMBER m
WHERE m.birthday IS NOT NULL AND YEAR(m.birthday) > 1900 AND MONTH(m.birthday) = MONTH(@today) AND DAY(m.birthday) = DAY(@today)
  AND EXISTS (SELECT 1 FROM Engagement.STVISITDAY v WHERE v.member_id = m.member_id AND v.owner_id = @owner AND v.visit_date >= DATEADD(day, -180, @today))", lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.Add("@today", SqlDbType.Date).Value = ConnectedUser.Today;
                lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                while (lReader.Read())
                    lMembers.Add(lReader.GetInt32(0));
            }

            // The reference is Today's year, so each member gets birthday points at most once per
            // year, even if the job runs several times.
            foreach (int lMemberId in lMembers)
                AwardPoints(lMemberId, aOwnerId, aSettings.PointsBirthday, "birthday", ConnectedUser.Today.Year.ToString(), Translate("lblEngBirthdayPoints"), "Community");
        }

        //*************************************
        //*** BACKFILL
        //*************************************

        /// <summary>Fills the engagement from history: visit days from the check-in log and attended reservations,
        /// then streaks and badges as if it had always been there. Idempotent; points are never awarded here.</summary>
        public int Backfill(int aOwnerId)
        {
            // The settings decide which check-in points are excluded and whether reservations
            // count, as they do for live visits.
            EngagementSettings lSettings = GetSettings(aOwnerId);

            // A single batch inserts history days as source 4 and then lists every member with any
            // visit day for the owner. History comes from log rows with an accepted check-in
            // status (the accepted statuses plus 10 and 23), no child member, owner 0, NULL or
            // this owner, and not at an excluded point. These are united with attended,
            // non-cancelled reservations starting before tomorrow when reservations count. Days
            // after Today and days already stored are skipped, so a rerun adds nothing twice.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lInsert = new SqlCommand(@"
INSERT INTO Engagement.STVISITDAY (member_id, owner_id, visit_date, source, created_on)
SELECT x.member_id, @owner, x.d, 4, @now
FROM (
    SELECT l.member_id, CAST(l.visit_date AS date) d
    FROM Member.STMEMBERLOG l
    WHERE l.checkin_status IN (SELECT TRY_CAST(value AS int) FROM STRING_SPLIT(@accepted, ',')) AND l.child_member_id IS NULL AND ISNULL(l.owner_id, 0) IN (@owner, 0)
      AND (@excluded = '' OR ISNULL(l.checkin_point_id, 0) NOT IN (SELECT TRY_CAST(value AS int) FROM STRING_SPLIT(@excluded, ',')))
    UNION
    SELECT s.member_id, CAST(c.start_date AS date)
    FROM Member.STMEMBERSET s JOIN Planner.STCALENDAR c ON c.cal_id = s.cal_id
    WHERE @reservations = 1 AND s.present = 1 AND s.cancelled = 0 AND c.start_date < DATEADD(day, 1, @today)
) x
WHERE x.member_id > 0 AND x.d <= @today
  AND NOT EXISTS (SELECT 1 FROM Engagement.STVISITDAY v WHERE v.member_id = x.member_id AND v.owner_id = @owner AND v.visit_date = x.d);

SELECT DISTINCT member_id FROM Engagement.STVISITDAY WHERE owner_id = @owner;", lConnection) { CommandTimeout = 1800 })
            {
                lInsert.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                lInsert.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lInsert.Parameters.Add("@today", SqlDbType.Date).Value = ConnectedUser.Today;
                lInsert.Parameters.Add("@accepted", SqlDbType.VarChar, 200).Value = string.Join(",", CheckInResultTypeExtensions.AcceptedStatuses.Concat(new[] { 10, 23 }));
                // An empty exclusion list is sent as '', which switches the NOT IN filter off.
                lInsert.Parameters.Add("@excluded", SqlDbType.VarChar, 400).Value = string.Join(",", lSettings.ExcludedCheckInPointIds);
                lInsert.Parameters.Add("@reservations", SqlDbType.Bit).Value = lSettings.ReservationsCount;

                List<int> lMembers = new List<int>();
                // The member list is read from the batch's result set, which comes from its final
                // SELECT, since the INSERT produces no rows to read.
                using (SqlDataReader lReader = lInsert.ExecuteReader())
                    while (lReader.Read())
                        lMembers.Add(lReader.GetInt32(0));

                // Each member is replayed without events and with silent badges, and the badge
                // dates are then moved back to when their rules were crossed; a failure for one
                // member is logged and the others continue.
                foreach (int lMemberId in lMembers)
                {
                    try
                    {
                        // aOld is null, so no stored at-risk marker is carried over, and with
                        // events off nothing is published.
                        StreakState lStreak = RecomputeStreak(lMemberId, aOwnerId, lSettings, null, false);
                        if (lSettings.BadgesEnabled)
                        {
                            EvaluateBadges(lMemberId, aOwnerId, lStreak, true);
                            RedateSilentBadges(lMemberId, aOwnerId, lStreak);
                        }
                    }
                    catch (Exception aEx)
                    {
                        InsertLoggingError(aEx, nameof(Backfill), $"backfill member {lMemberId}");
                    }
                }

                using SqlCommand lDone = new SqlCommand("UPDATE Engagement.STSETTINGS SET backfill_done_on = @now WHERE owner_id = @owner", lConnection) { CommandTimeout = 30 };
                lDone.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lDone.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                // The done stamp goes on the instance row, or on the owner 0 row when the instance
                // has none, matching where GetBackfillState finds the request. An exception before
                // this point leaves done unset, so RunDaily tries again on its next run.
                if (lDone.ExecuteNonQuery() == 0)
                {
                    lDone.CommandText = "UPDATE Engagement.STSETTINGS SET backfill_done_on = @now WHERE owner_id = 0";
                    lDone.ExecuteNonQuery();
                }

                // Returns the number of members with visit days for the owner, not the number of
                // days inserted.
                return lMembers.Count;
            }
        }

        /// <summary>
        /// Forces a new replay by stamping the request and clearing the done stamp, on the instance
        /// row or else on the owner 0 row; with neither row it changes nothing.
        /// </summary>
        public void RequestBackfill(int aOwnerId)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
UPDATE Engagement.STSETTINGS SET backfill_requested_on = @now, backfill_done_on = NULL WHERE owner_id = @owner;
IF @@ROWCOUNT = 0 UPDATE Engagement.STSETTINGS SET backfill_requested_on = @now, backfill_done_on = NULL WHERE owner_id = 0;", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
            lCommand.ExecuteNonQuery();
        }
    }
}
