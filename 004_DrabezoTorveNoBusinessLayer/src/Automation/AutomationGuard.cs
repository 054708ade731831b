/*
 * Decides whether and when an automated message may go to a member, by checking newsletter
 * consent, quiet hours, per-member send caps and monthly SMS spend. The checks that need history
 * count earlier successful run steps in the automation tables, and every count leaves out steps of
 * the transactional category. Each query opens its own connection from the connected user, so the
 * methods need no call order and keep no state beyond that user. The static outbox hold runs ahead
 * of the mailer and pushes queued automation mail of each owner to the end of that owner's quiet
 * hours.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Rules and counters for automated sends, bound to one connected user whose connection and
    /// clock the methods use.
    /// </summary>
    public class AutomationGuard : BusinessObject
    {
        public const string CategoryTransactional = "Transactional";
        public const string CategoryServiceOperational = "ServiceOperational";
        public const string CategoryCommercial = "Commercial";

        private const string SubjectMatch =
            "r.member_id = @member_id AND ISNULL(r.sale_id, 0) = @sale_id";

        public AutomationGuard(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public bool HasConsent(string aCategory, bool aMemberNewsletter)
        {
            // Only the commercial category depends on the member's newsletter flag; every other
            // category, including unknown ones, counts as consented.
            if (aCategory == CategoryCommercial)
                return aMemberNewsletter;
            return true;
        }

        /// <summary>
        /// Returns the moment the message may go out, or null when it may go now; null also comes
        /// back when delivery is forced, the quiet times are missing or invalid, or both times are
        /// equal.
        /// </summary>
        public DateTime? DelayForQuietHours(AutomationSettings aSettings, string aCategory, DateTime aNow, bool aAlwaysDeliver = false)
        {
            if (aAlwaysDeliver)
                return null;

            if (!TryParseTime(aSettings.QuietFrom, out TimeSpan lFrom) || !TryParseTime(aSettings.QuietUntil, out TimeSpan lUntil))
                return null;
            // QuietUntil == QuietFrom is not a quiet period.
            if (lFrom == lUntil)
                return null;

            TimeSpan lNow = aNow.TimeOfDay;
            // When the start is later than the end the window wraps past midnight, so being inside
            // it means after the start or before the end; otherwise it must lie between them. With
            // 21:00-08:00, 23:30 and 06:00 are quiet and 12:00 is not.
            bool lQuiet = lFrom > lUntil ? (lNow >= lFrom || lNow < lUntil) : (lNow >= lFrom && lNow < lUntil);
            if (!lQuiet)
                return null;

            // A crossing window (21:00-08:00) ends on the next calendar day.
            DateTime lRelease = aNow.Date.Add(lUntil);
            // At 23:30 in a 21:00-08:00 window today's 08:00 has passed, so the release moves to
            // 08:00 tomorrow; at 06:00 it stays today at 08:00.
            if (lRelease <= aNow)
                lRelease = lRelease.AddDays(1);
            return lRelease;
        }

        /// <summary>
        /// Returns the first cap reached as a skip message, or null when the member may still be
        /// messaged; the daily channel cap is checked first, then the weekly one, then the total
        /// daily cap, and a cap of zero or less is off.
        /// </summary>
        public string GetCapReason(AutomationSettings aSettings, int aOwnerId, int aMemberId, bool aIsEmail, DateTime aNow, int aSaleId = 0)
        {
            int lDay = aIsEmail ? aSettings.EmailPerDay : aSettings.SmsPerDay;
            int lWeek = aIsEmail ? aSettings.EmailPerWeek : aSettings.SmsPerWeek;
            string lNoun = aIsEmail ? "emails" : "text messages";
            string lChannel = aIsEmail ? "email" : "sms";

            if (lDay > 0)
            {
                int lSent = CountAutomationMessages(aOwnerId, aMemberId, lChannel, aNow.Date, aSaleId);
                if (lSent >= lDay)
                    return "Skipped: the member already received " + lSent + " automated " + lNoun + " today (club cap).";
            }
            if (lWeek > 0)
            {
                // The weekly count starts at midnight seven days before today, so it spans the
                // seven past days plus today so far.
                int lSent = CountAutomationMessages(aOwnerId, aMemberId, lChannel, aNow.Date.AddDays(-7), aSaleId);
                if (lSent >= lWeek)
                    return "Skipped: the member already received " + lSent + " automated " + lNoun + " this week (club cap).";
            }
            if (aSettings.TotalPerDay > 0)
            {
                // This count has no step type filter, so every successful non-transactional step
                // of the member's runs today counts towards the total.
                int lSent = CountAutomatedMessages(aOwnerId, aMemberId, aNow.Date, aSaleId);
                if (lSent >= aSettings.TotalPerDay)
                    return "Skipped: " + lSent + " automated messages had already been sent today (club cap).";
            }
            return null;
        }

        public string GetBudgetReason(AutomationSettings aSettings, int aOwnerId, int aAutomationId, decimal? aAutomationCeiling, DateTime aNow, bool aGroupWide = false)
        {
            // Returns early unless a club budget is active, meaning positive and set to stop at
            // the limit, or a journey ceiling is given at all.
            if (((aSettings.MonthlyBudget <= 0m) || !aSettings.StopOnLimit) && (aAutomationCeiling == null))
                return null;

            DateTime lMonthStart = new DateTime(aNow.Year, aNow.Month, 1);
            if ((aSettings.MonthlyBudget > 0m) && aSettings.StopOnLimit)
            {
                // Spend is estimated from SMS counts alone, each adding 0.10; 250 SMS this month
                // give 25.00, which meets a budget of 25 and skips the send.
                decimal lSpent = CountAutomationSms(aOwnerId, null, lMonthStart) * 0.10m;
                if (lSpent >= aSettings.MonthlyBudget)
                    return "Skipped: the club's monthly messaging budget is spent.";
            }
            // A ceiling of zero or less passes the early return but is never checked.
            if (aAutomationCeiling.HasValue && (aAutomationCeiling.Value > 0m))
            {
                // Owner id 0 drops the owner filter in the count, so a group-wide ceiling adds up
                // this journey's SMS across every owner.
                decimal lSpent = CountAutomationSms(aGroupWide ? 0 : aOwnerId, aAutomationId, lMonthStart) * 0.10m;
                if (lSpent >= aAutomationCeiling.Value)
                    return "Skipped: this journey's monthly spend ceiling is reached.";
            }
            return null;
        }

        /// <summary>
        /// Finds the latest successful email, SMS or push step sent to the member by any other
        /// journey since the given time, with its journey name, or null when there is none; a sale
        /// id of 0 also matches runs without a sale.
        /// </summary>
        public (DateTime SentOn, string AutomationName)? GetLastMessageFromOtherJourney(int aOwnerId, int aMemberId, int aAutomationId, DateTime aSince, int aSaleId = 0)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 rs.executed_on, a.name
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE r.owner_id = @owner_id AND r.member_id = @member_id AND ISNULL(r.sale_id, 0) = @sale_id AND r.automation_id <> @automation_id
  AND rs.status = 1 AND rs.step_type IN ('email', 'sms', 'push') AND rs.executed_on >= @since
  AND ISNULL(rs.category, '') <> @transactional
ORDER BY rs.executed_on DESC", lConnection);
                lCommand.CommandTimeout = 120;
                using (lCommand)
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                    lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
                    lCommand.Parameters.AddWithValue("@since", aSince);
                    lCommand.Parameters.AddWithValue("@transactional", CategoryTransactional);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        if (!lReader.Read())
                            return null;
                        return (lReader.GetDateTime(0), lReader.GetString(1));
                    }
                }
            }
        }

        /// <summary>
        /// Counts successful non-transactional steps of one step type for the member since the
        /// given time; callers pass "email" or "sms" as the channel.
        /// </summary>
        public int CountAutomationMessages(int aOwnerId, int aMemberId, string aStepType, DateTime aSince, int aSaleId = 0)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                SqlCommand lCommand = new SqlCommand(@"
SELECT COUNT(*)
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
WHERE r.owner_id = @owner_id AND r.member_id = @member_id AND ISNULL(r.sale_id, 0) = @sale_id
  AND rs.status = 1 AND rs.step_type = @step_type AND rs.executed_on >= @since
  AND ISNULL(rs.category, '') <> @transactional", lConnection);
                lCommand.CommandTimeout = 120;
                using (lCommand)
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                    lCommand.Parameters.AddWithValue("@step_type", aStepType);
                    lCommand.Parameters.AddWithValue("@since", aSince);
                    lCommand.Parameters.AddWithValue("@transactional", CategoryTransactional);
                    return (int)lCommand.ExecuteScalar();
                }
            }
        }

        public int CountAutomatedMessages(int aOwnerId, int aMemberId, DateTime aSince, int aSaleId = 0)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                SqlCommand lCommand = new SqlCommand(@"
SELECT COUNT(*)
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
WHERE r.owner_id = @owner_id AND r.member_id = @member_id AND ISNULL(r.sale_id, 0) = @sale_id
  AND rs.status = 1 AND rs.executed_on >= @since
  AND ISNULL(rs.category, '') <> @transactional", lConnection);
                lCommand.CommandTimeout = 120;
                using (lCommand)
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                    lCommand.Parameters.AddWithValue("@since", aSince);
                    lCommand.Parameters.AddWithValue("@transactional", CategoryTransactional);
                    return (int)lCommand.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Counts SMS sent since the given time as run steps plus agent thread turns; owner id 0
        /// means all owners and a null automation id means all automations.
        /// </summary>
        public int CountAutomationSms(int aOwnerId, int? aAutomationId, DateTime aSince)
        {
            // Journey runs and agent conversations both draw from the same budget.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // For channel 2 threads the turns are capped at one plus the whole days between
                // opening and the last outbound message: opened 10:00 and last sent 50 hours later
                // gives 50/24 = 2, so 7 turns count as 3 while 2 turns stay 2. Threads without an
                // automation id are never counted.
                SqlCommand lCommand = new SqlCommand("\nSELECT\n  (SELECT COUNT(*)\n   FROM Automation.STAUTOMATIONRUNSTEP rs\n   INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id\n   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND rs.status = 1 AND rs.step_type = 'sms' AND rs.executed_on >= @since\n     AND (@automation_id IS NULL OR r.automation_id = @automation_id))\n  +\n  (SELECT ISNULL(SUM(CASE WHEN t.channel = 2 AND t.turns > 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24\n            THEN 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24\n            ELSE t.turns END), 0)\n   FROM Automation.STAGENTTHREAD t\n   WHERE (@owner_id = 0 OR t.owner_id = @owner_id) AND t.automation_id IS NOT NULL AND t.last_outbound_on >= @since\n     AND (@automation_id IS NULL OR t.automation_id = @automation_id))", lConnection);
                lCommand.CommandTimeout = 120;
                using (lCommand)
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@automation_id", aAutomationId ?? (object)DBNull.Value);
                    lCommand.Parameters.AddWithValue("@since", aSince);
                    return (int)lCommand.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Moves an owner's queued automation mail to the end of the quiet hours, leaving rows the
        /// mailer is busy sending alone.
        /// </summary>
        public void HoldOutboxForQuietHours(int aOwnerId, AutomationSettings aSettings)
        {
            // Uses the guard's current time; when outside quiet hours the outbox is left
            // untouched.
            DateTime? lRelease = DelayForQuietHours(aSettings, CategoryServiceOperational, Now);
            if (lRelease == null)
                return;

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // Only rows queued by the automation sender and not failed are moved, and only
                // when they would go out before the release. Rows claimed in the last 15 minutes
                // stay as they are, and rows already set to the release no longer match, so a
                // repeat call changes nothing.
                SqlCommand lCommand = new SqlCommand(@"
UPDATE Planner.STOUTBOX SET send_on = @release
WHERE owner_id = @owner_id AND failed = 0 AND client_pc = @sent_from
  AND (send_on IS NULL OR send_on < @release)
  AND (sending IS NULL OR sending <= DATEADD(minute, -15, @now))", lConnection);
                lCommand.CommandTimeout = 120;
                using (lCommand)
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@sent_from", "Automation");
                    lCommand.Parameters.AddWithValue("@release", lRelease.Value);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Holds the queued automation mail of every owner with such mail in the outbox, each by
        /// its own quiet hours.
        /// </summary>
        public static void HoldOutboxBeforeMailerClaim(ConnectedUser aConnectedUser)
        {
            try
            {
                // Stops quietly when there is no user or the automation module is off.
                if (aConnectedUser == null || !AutomationFactory.IsModuleEnabled(aConnectedUser))
                    return;

                // Owners are read first and the reader's connection is closed before the loop,
                // since each hold opens its own connection.
                System.Collections.Generic.List<int> lOwners = new System.Collections.Generic.List<int>();
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                {
                    SqlCommand lCommand = new SqlCommand(
                        "SELECT DISTINCT owner_id FROM Planner.STOUTBOX WHERE failed = 0 AND client_pc = @sent_from", lConnection);
                    lCommand.CommandTimeout = 60;
                    using (lCommand)
                    {
                        lCommand.Parameters.AddWithValue("@sent_from", "Automation");
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                                lOwners.Add(lReader.GetInt32(0));
                        }
                    }
                }

                AutomationGuard lGuard = new AutomationGuard(aConnectedUser);
                foreach (int lOwnerId in lOwners)
                    lGuard.HoldOutboxForQuietHours(lOwnerId, AutomationSettings.Load(aConnectedUser, lOwnerId));
            }
            catch (Exception ex)
            {
                // The mailer must keep running.
                try { aConnectedUser?.InsertLoggingError(ex); } catch { }
            }
        }

        /// <summary>
        /// True exactly when a message sent now would be delayed.
        /// </summary>
        public bool IsQuietNow(AutomationSettings aSettings, DateTime aNow)
        {
            return DelayForQuietHours(aSettings, CategoryServiceOperational, aNow) != null;
        }

        /// <summary>
        /// Returns tomorrow at the end of the quiet hours, or tomorrow at 08:00 when the quiet
        /// times are invalid or equal; at 15:20 with quiet hours ending 07:30 this gives 07:30 the
        /// next day.
        /// </summary>
        public DateTime NextCapWindow(AutomationSettings aSettings, DateTime aNow)
        {
            TimeSpan lFrom;
            TimeSpan lUntil;
            TimeSpan lQuietEnd = TimeSpan.FromHours(8);
            if (TryParseTime(aSettings.QuietFrom, out lFrom) && TryParseTime(aSettings.QuietUntil, out lUntil) && (lFrom != lUntil))
                lQuietEnd = lUntil;
            return aNow.Date.AddDays(1).Add(lQuietEnd);
        }

        public static bool TryParseTime(string aValue, out TimeSpan aResult)
        {
            aResult = TimeSpan.Zero;
            // A null value becomes an empty string, which splits into one part and fails the
            // two-part check.
            string[] lParts = (aValue ?? "").Split(':');
            // Accepts exactly one colon with whole numbers on both sides, so "7:5" gives 07:05
            // while "08:00:00" fails.
            if ((lParts.Length != 2) || !int.TryParse(lParts[0], out int lHour) || !int.TryParse(lParts[1], out int lMinute))
                return false;
            // Hours must lie in 0-23 and minutes in 0-59, so "24:00" is rejected and the result
            // stays zero.
            if ((lHour < 0) || (lHour > 23) || (lMinute < 0) || (lMinute > 59))
                return false;
            aResult = new TimeSpan(lHour, lMinute, 0);
            return true;
        }
    }
}
