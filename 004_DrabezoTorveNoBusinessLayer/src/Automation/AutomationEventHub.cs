/*
 * Queues automation events for members and leads, and for events that count as outcomes it changes
 * the journey runs already in progress. Publish and PublishLead hand events to the trigger queue.
 * The purchase and cancellation helpers first search that queue and drop repeats.
 * ApplyExitsAndGoals maps the event with TryMap, works out which product-limited runs must ignore
 * a purchase, stamps goals through StampGoals and then closes matching open runs one at a time in
 * CloseRunsOnExit. Each closed run is passed to RemoveTagsAddedByRun. MemberDeleted and
 * CloseRunReplaced close runs directly, and ApplyLeadBecameMember handles the goal and exit for a
 * lead's runs in one SQL batch. Closing a run or stamping a goal also writes an 'engine' row to
 * STAUTOMATIONRUNSTEP as its audit trail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    // The outcome engine. It publishes events to the trigger queue. For a mapped event it stamps the goal
    // on the member's runs inside the attribution window and closes the open runs whose exit list names
    // that event. The first stamp wins. Errors are logged, never thrown.
    public static class AutomationEventHub
    {
        /// <summary>
        /// Public tag strings. The urgent form is the same text followed by '!'.
        /// </summary>
        public const string OutboxSentFrom = "Automation";
        public const string OutboxSentFromUrgent = "Automation!";

        // While raised on this thread, purchase events are not published.
        [ThreadStatic]
        public static bool SuppressPurchaseEvent;

        // Trigger option that limits the purchase exit and goal to the trigger's own products.
        public const string PurchaseOwnProductsKey = "purchaseOwnProducts";

        /// <summary>
        /// Applies one filter, the thread-static purchase suppression. Every other event type, and
        /// purchases when the flag is down, go straight to AutomationTrigger.Queue with the payload
        /// unchanged.
        /// </summary>
        public static void Publish(ConnectedUser aConnectedUser, int aOwnerId, AutomationTriggerType aEventType,
            int aMemberId, string aPayload = null)
        {
            // The flag is [ThreadStatic], so raising it on one thread has no effect on purchases
            // published from any other thread.
            if (SuppressPurchaseEvent && aEventType == AutomationTriggerType.MembershipPurchased) return;
            AutomationTrigger.Queue(aConnectedUser, aOwnerId, aEventType, aMemberId, aPayload);
        }

        // Publishes an event for a lead, identified by its sale id.
        public static void PublishLead(ConnectedUser aConnectedUser, int aOwnerId, AutomationTriggerType aEventType,
            int aSaleId, string aPayload = null)
        {
            // The suppression flag is not checked here, so a lead event is queued even while
            // SuppressPurchaseEvent is raised.
            AutomationTrigger.QueueLead(aConnectedUser, aOwnerId, aEventType, aSaleId, aPayload);
        }

        // Publishes a membership purchase once per payment sequence, when the automation module is enabled.
        public static void PublishMembershipPurchasedOnce(ConnectedUser aConnectedUser, int aOwnerId,
            int aMemberId, int aSubId, int aPaySequence, bool aWebshop)
        {
            // Any failure, including a failing de-dup query, is logged against the connected user
            // and swallowed, so the caller never sees an exception from this method.
            try
            {
                // A null user, a member id of 0 or less, or a pay sequence of 0 or less queues
                // nothing. The sequence must be positive because it is the de-dup key.
                if (aConnectedUser == null || aMemberId <= 0 || aPaySequence <= 0) return;
                if (!AutomationFactory.IsModuleEnabled(aConnectedUser)) return;

                // De-dup on the payment sequence.
                if (WasPurchaseQueued(aConnectedUser, aOwnerId, aPaySequence)) return;

                // With subId 12, sequence 345 and webshop true the payload is
                // {"subId":12,"sequence":345,"webshop":true}. The comma right after the sequence
                // value is what WasPurchaseQueued's LIKE pattern relies on, so the key order here
                // must stay as it is.
                Publish(aConnectedUser, aOwnerId, AutomationTriggerType.MembershipPurchased, aMemberId,
                    "{\"subId\":" + aSubId + ",\"sequence\":" + aPaySequence + ",\"webshop\":" + (aWebshop ? "true" : "false") + "}");
            }
            catch (Exception lError)
            {
                // The inner try stops a failure of the logging call itself from escaping.
                try { aConnectedUser?.InsertLoggingError(lError, false, "PublishMembershipPurchasedOnce",
                    "PublishMembershipPurchasedOnce pay_sequence " + aPaySequence); } catch { }
            }
        }

        // Closes one open run that was replaced by a higher-priority journey of the same group, and removes its tags.
        public static bool CloseRunReplaced(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId,
            int aRunId, int aVersionId, string aReplacedByName)
        {
            // This method has no try/catch, null check or module check, so database errors reach
            // the caller. It returns true only when the UPDATE found the run still open (status
            // 0). A run that something else already closed returns false and keeps its tags.
            int lClosed;
            // The audit INSERT runs only when the UPDATE touched a row. The closing SELECT reads
            // @@ROWCOUNT after that conditional insert, so a result above 0 means the run was
            // closed here and its audit row was written.
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATIONRUN
SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = LEFT(@reason, 200)
WHERE owner_id = @owner_id AND run_id = @run_id AND status = 0;

IF @@ROWCOUNT > 0
    INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
    VALUES (@owner_id, @run_id, '', 'engine', @now, 0, @reason);

SELECT @@ROWCOUNT;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@run_id", aRunId);
                lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                // With the name Spring Offer the reason is "Exited early: replaced by 'Spring
                // Offer' (same journey group, higher priority)". C# cuts it to 500 characters for
                // the step detail. SQL LEFT cuts the stored exit_reason further, to 200.
                string lReason = "Exited early: replaced by '" + aReplacedByName + "' (same journey group, higher priority)";
                lCommand.Parameters.AddWithValue("@reason", lReason.Length > 500 ? lReason.Substring(0, 500) : lReason);
                lClosed = Convert.ToInt32(lCommand.ExecuteScalar());
            }

            if (lClosed > 0)
            {
                // Nothing was selected here, so the OpenRun is built from the arguments.
                // RemoveTagsAddedByRun needs the version id to load the flow that says which tags
                // the run added.
                RemoveTagsAddedByRun(aConnectedUser, aOwnerId, aMemberId, new OpenRun { RunId = aRunId, VersionId = aVersionId, OwnerId = aOwnerId });
            }
            return lClosed > 0;
        }

        public static void MemberDeleted(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId)
        {
            try
            {
                // A null user, a member id of 0 or less, or an owner without the automation module
                // changes nothing.
                if (aConnectedUser == null || aMemberId <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;

                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @closed TABLE (run_id int);

UPDATE Automation.STAUTOMATIONRUN
SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = @reason
OUTPUT inserted.run_id INTO @closed
WHERE owner_id = @owner_id AND member_id = @member_id AND status = 0;

INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
SELECT @owner_id, c.run_id, '', 'engine', @now, 0, @reason FROM @closed c;

UPDATE Automation.STAUTOMATIONRUN SET member_id = -member_id
WHERE owner_id = @owner_id AND member_id = @member_id;

DELETE FROM Member.STMEMBERTAG WHERE owner_id = @owner_id AND member_id = @member_id;

UPDATE Automation.STAUTOMATIONTRIGGERQUEUE SET member_id = -member_id
WHERE owner_id = @owner_id AND member_id = @member_id AND processed_on IS NULL;", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                    lCommand.Parameters.AddWithValue("@reason", "Exited early: member deleted");
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lError)
            {
                try { aConnectedUser?.InsertLoggingError(lError, false, "MemberDeleted", "AutomationEventHub.MemberDeleted member " + aMemberId); } catch { }
            }
        }

        // True when a purchase with this payment sequence was already queued for the owner.
        private static bool WasPurchaseQueued(ConnectedUser aConnectedUser, int aOwnerId, int aPaySequence)
        {
            // Searches every queued purchase for the owner, processed or not and with no time
            // limit, so a given sequence can be queued only once. For sequence 345 the pattern is
            // %"sequence":345,% and the trailing comma keeps it from matching 3450.
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE
WHERE owner_id = @owner_id AND trigger_type = @trigger_type AND payload LIKE @pattern", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@trigger_type", (int)AutomationTriggerType.MembershipPurchased);
                lCommand.Parameters.AddWithValue("@pattern", "%\"sequence\":" + aPaySequence + ",%");
                // SELECT TOP 1 1 returns either the value 1 or no row. ExecuteScalar gives null
                // for no row, so a non-null result means already queued.
                return lCommand.ExecuteScalar() != null;
            }
        }

        // Publishes a cancellation once per member and subscription within a day.
        public static void PublishMembershipCancelledOnce(ConnectedUser aConnectedUser, int aOwnerId,
            int aMemberId, int aSubId, int aPaySequence, DateTime aEndDate)
        {
            try
            {
                // Here the subscription id must be positive rather than the sequence, because the
                // de-dup key is member plus subscription. A sequence of 0 is still accepted and
                // written into the payload.
                if (aConnectedUser == null || aMemberId <= 0 || aSubId <= 0) return;
                if (!AutomationFactory.IsModuleEnabled(aConnectedUser)) return;

                if (WasCancelQueued(aConnectedUser, aOwnerId, aMemberId, aSubId)) return;

                // The payload always starts with {"subId": followed by the number and a comma,
                // which is the prefix WasCancelQueued matches. endDate is written as yyyy-MM-dd
                // with no time part.
                Publish(aConnectedUser, aOwnerId, AutomationTriggerType.MembershipCancelled, aMemberId,
                    "{\"subId\":" + aSubId + ",\"sequence\":" + aPaySequence + ",\"endDate\":\"" + aEndDate.ToString("yyyy-MM-dd") + "\"}");
            }
            catch (Exception lError)
            {
                try { aConnectedUser?.InsertLoggingError(lError, false, "PublishMembershipCancelledOnce",
                    "PublishMembershipCancelledOnce member " + aMemberId + " sub " + aSubId); } catch { }
            }
        }

        /// <summary>
        /// Counts only cancellations for the same member created within one day before
        /// ConnectedUser.Now, so the same subscription can be queued again after 24 hours. The
        /// pattern for sub 12 is {"subId":12,% with no leading wildcard, so it must match at the
        /// start of the payload, and the comma keeps 12 from matching 123.
        /// </summary>
        private static bool WasCancelQueued(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId, int aSubId)
        {
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE
WHERE owner_id = @owner_id AND trigger_type = @trigger_type AND member_id = @member_id
  AND payload LIKE @pattern AND created_on >= DATEADD(DAY, -1, @now)", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@trigger_type", (int)AutomationTriggerType.MembershipCancelled);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@pattern", "{\"subId\":" + aSubId + ",%");
                lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                return lCommand.ExecuteScalar() != null;
            }
        }

        // Trigger events that also terminate a run (exit list) or stamp a goal timestamp.
        public static readonly AutomationTriggerType[] OutcomeEventTypes = new AutomationTriggerType[]
        {
            AutomationTriggerType.FirstCheckIn, AutomationTriggerType.CheckInMilestone,
            AutomationTriggerType.MembershipPurchased, AutomationTriggerType.InvoicePaid,
            AutomationTriggerType.MembershipCancelled, AutomationTriggerType.RetentionBackToLow,
            AutomationTriggerType.ReservationMade, AutomationTriggerType.ReservationAttended
        };

        /// <summary>
        /// Holds the three values needed to close a run and then find its tag steps and flow
        /// version. In CloseRunsOnExit OwnerId comes from the run row, not from the caller.
        /// </summary>
        private class OpenRun
        {
            public int RunId;
            public int VersionId;
            public int OwnerId;
        }

        /// <summary>
        /// Gives each outcome event three values. The exit key is searched as a quoted word inside
        /// a journey's exit_conditions text. The goal type is compared with the automation's
        /// goal_type. The label ends up in audit text after "Goal reached: " or "Exited early: ".
        /// FirstCheckIn and CheckInMilestone map to the same key and goal. Goal type 6 is never
        /// produced here; ApplyLeadBecameMember uses it directly. On false the outputs are null and
        /// 0 and callers stop.
        /// </summary>
        public static bool TryMap(AutomationTriggerType aEventType, out string aExitKey, out int aGoalType, out string aLabel)
        {
            switch (aEventType)
            {
                case AutomationTriggerType.FirstCheckIn:
                case AutomationTriggerType.CheckInMilestone:
                    aExitKey = "checkin";
                    aGoalType = 1;
                    aLabel = "check-in";
                    return true;
                case AutomationTriggerType.ReservationMade:
                    aExitKey = "booking";
                    aGoalType = 2;
                    aLabel = "booking";
                    return true;
                case AutomationTriggerType.ReservationAttended:
                    aExitKey = "attends";
                    aGoalType = 7;
                    aLabel = "attended a booking";
                    return true;
                case AutomationTriggerType.MembershipPurchased:
                    aExitKey = "purchase";
                    aGoalType = 3;
                    aLabel = "membership purchase";
                    return true;
                case AutomationTriggerType.InvoicePaid:
                    aExitKey = "invoice_paid";
                    aGoalType = 4;
                    aLabel = "payment received";
                    return true;
                case AutomationTriggerType.MembershipCancelled:
                    aExitKey = "cancelled";
                    aGoalType = 0; // losing a member is never the goal
                    aLabel = "membership stopped";
                    return true;
                case AutomationTriggerType.RetentionBackToLow:
                    aExitKey = "retention_low";
                    aGoalType = 5;
                    aLabel = "back to Low Risk";
                    return true;
                default:
                    aExitKey = null;
                    aGoalType = 0;
                    aLabel = null;
                    return false;
            }
        }

        /// <summary>
        /// Each step of the outcome handling uses the same lNow, so a goal stamped and a run closed
        /// by the same event carry the same timestamp. A member id of 0 or less, an unmapped event
        /// or a disabled module does nothing.
        /// </summary>
        public static void ApplyExitsAndGoals(ConnectedUser aConnectedUser, int aOwnerId,
            AutomationTriggerType aEventType, int aMemberId, DateTime? aEventTime = null, string aPayload = null)
        {
            try
            {
                if (aConnectedUser == null || aMemberId <= 0) return;

                string lExitKey;
                int lGoalType;
                string lLabel;
                if (!TryMap(aEventType, out lExitKey, out lGoalType, out lLabel)) return;

                // Fail-closed: outcome handling only matters for automation-enabled owners.
                if (!AutomationFactory.IsModuleEnabled(aConnectedUser)) return;

                // A caller can pass the time the event happened. Otherwise the current time is
                // used. The attribution window and the 90-day look-back both count back from this
                // value.
                DateTime lNow = aEventTime ?? aConnectedUser.Now;

                // Runs limited to their own products ignore a purchase outside them: it neither
                // reaches their goal nor closes them.
                HashSet<int> lSkipRuns = aEventType == AutomationTriggerType.MembershipPurchased
                    ? RunsThatIgnorePurchase(aConnectedUser, aMemberId, aPayload, lNow)
                    : new HashSet<int>();

                // Cancellation maps to goal type 0, so it stamps no goal but still closes runs
                // whose exit list names "cancelled".
                if (lGoalType > 0)
                {
                    int lWindow = AttributionDays(aConnectedUser, aOwnerId, lGoalType);
                    StampGoals(aConnectedUser, aOwnerId, aMemberId, lGoalType, lWindow, lLabel, lNow, lSkipRuns);
                }

                CloseRunsOnExit(aConnectedUser, aOwnerId, aMemberId, lExitKey, lLabel, lNow, lSkipRuns);
            }
            catch (Exception lError)
            {
                // Never break the event: log and move on.
                try { aConnectedUser?.InsertLoggingError(lError, false, "ApplyExitsAndGoals", "AutomationEventHub " + aEventType + " member " + aMemberId); } catch { }
            }
        }

        // The goal attribution window in days from the owner's settings; the retention and
        // became-member goals get at least 30 days.
        public static int AttributionDays(ConnectedUser aConnectedUser, int aOwnerId, int aGoalType)
        {
            // A setting of 0 or less becomes 1. For example, with a setting of 7, goal 5 gets 30
            // and goal 3 gets 7; with a setting of 45 every goal gets 45.
            int lWindow = Math.Max(1, AutomationSettings.Load(aConnectedUser, aOwnerId).AttributionDays);
            if (aGoalType == 5
                || aGoalType == 6)
            {
                return Math.Max(30, lWindow);
            }
            return lWindow;
        }

        // A lead (member_id = 0, identified by sale_id) became a member: stamp the goal on its runs, then close
        // the open runs whose exit list names became_member, each with an audit step.
        public static void ApplyLeadBecameMember(ConnectedUser aConnectedUser, int aOwnerId, int aSaleId)
        {
            try
            {
                if (aConnectedUser == null || aSaleId <= 0) return;
                // Fail-closed: outcome handling only matters for automation-enabled owners.
                if (!AutomationFactory.IsModuleEnabled(aConnectedUser)) return;

                // Lead runs have member_id 0 and are found by sale_id. The goal stamp does not
                // check status, so finished runs can get the goal too. The close checks status 0.
                // Audit rows take owner_id from the updated run via OUTPUT; aOwnerId is used only
                // to load the attribution window. Tags are not touched for lead runs.
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @touched TABLE (run_id int, owner_id int);

UPDATE r SET goal_reached_on = @now
OUTPUT inserted.run_id, inserted.owner_id INTO @touched
FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE r.member_id = 0 AND r.sale_id = @sale_id
  AND r.goal_reached_on IS NULL
  AND a.goal_type = @goal_type
  AND r.entered_on >= DATEADD(day, -@attribution_days, @now);

INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
SELECT t.owner_id, t.run_id, '', 'engine', @now, 0, @goal_detail FROM @touched t;

DECLARE @closed TABLE (run_id int, owner_id int);

UPDATE r SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = @exit_reason
OUTPUT inserted.run_id, inserted.owner_id INTO @closed
FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE r.member_id = 0 AND r.sale_id = @sale_id AND r.status = 0
  AND a.exit_conditions LIKE @exit_like;

INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
SELECT c.owner_id, c.run_id, '', 'engine', @now, 0, @exit_reason FROM @closed c;", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                    lCommand.Parameters.AddWithValue("@goal_type", 6);
                    // Using goal type 6 here means the window is at least 30 days, whatever the
                    // owner's setting.
                    lCommand.Parameters.AddWithValue("@attribution_days", AttributionDays(aConnectedUser, aOwnerId, 6));
                    lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                    lCommand.Parameters.AddWithValue("@goal_detail", "Goal reached: became a member");
                    lCommand.Parameters.AddWithValue("@exit_reason", "Exited early: became a member");
                    // The quotes around became_member keep the pattern from matching a longer exit
                    // key that merely contains that text.
                    lCommand.Parameters.AddWithValue("@exit_like", "%\"became_member\"%");
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lError)
            {
                try { aConnectedUser?.InsertLoggingError(lError, false, "ApplyLeadBecameMember", "ApplyLeadBecameMember sale " + aSaleId); } catch { }
            }
        }

        // The member's expiring and visit-count runs whose trigger is limited to its own products
        // and whose product filter does not hold the purchased subscription.
        private static HashSet<int> RunsThatIgnorePurchase(ConnectedUser aConnectedUser, int aMemberId,
            string aPayload, DateTime aNow)
        {
            // Considers the member's open runs and any finished run without a goal entered in the
            // last 90 days, which are the runs StampGoals could still stamp. The LIKE on the
            // option key only narrows by text; the option's real value is checked after the flow
            // is parsed.
            HashSet<int> lSkip = new HashSet<int>();
            int? lSubId = null;
            // A payload such as {"subId":12,...} gives 12. A null or empty payload is read as {}
            // and gives null, as does a payload that fails to parse.
            try { lSubId = JObject.Parse(string.IsNullOrEmpty(aPayload) ? "{}" : aPayload).Value<int?>("subId"); } catch { }

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT r.run_id, v.flow_json
FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = r.version_id
WHERE r.member_id = @member_id AND a.trigger_type IN (@expiring, @visits)
  AND (r.status = 0 OR (r.goal_reached_on IS NULL AND r.entered_on >= DATEADD(day, -90, @now)))
  AND v.flow_json LIKE @option_like", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@expiring", (int)AutomationTriggerType.MembershipExpiring);
                lCommand.Parameters.AddWithValue("@visits", (int)AutomationTriggerType.VisitsLeftLow);
                lCommand.Parameters.AddWithValue("@now", aNow);
                lCommand.Parameters.AddWithValue("@option_like", "%" + PurchaseOwnProductsKey + "%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        try
                        {
                            // A flow with no trigger node gives a null cfg. The option check below
                            // then reads false and the run is not skipped.
                            JObject lCfg = AutomationFlow.Parse(lReader.GetString(1)).TriggerNode?.Cfg;
                            List<int> lProducts = AutomationDailyScan.ProductFilter(lCfg);
                            // The option must be true and the product filter must be non-empty. An
                            // empty filter leaves the run under the normal rules.
                            if ((lCfg?.Value<bool?>(PurchaseOwnProductsKey) ?? false) && lProducts.Count > 0)
                            {
                                // With products [12, 15], subId 12 keeps the run, while subId 20
                                // or no subId at all puts it in the skip set.
                                if (!lSubId.HasValue || !lProducts.Contains(lSubId.Value))
                                {
                                    lSkip.Add(lReader.GetInt32(0));
                                }
                            }
                        }
                        catch { /* an unreadable version leaves the run to the normal rules */ }
                    }
                }
            }
            return lSkip;
        }

        /// <summary>
        /// Stamps only runs with no goal timestamp yet, whose automation has this goal type and
        /// that were entered within the window counted back from aNow. Run status is not checked,
        /// so finished runs can be stamped too. With a window of 7 days, a run entered 8 days
        /// before aNow is left alone.
        /// </summary>
        private static void StampGoals(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId, int aGoalType,
            int aAttributionDays, string aLabel, DateTime aNow, HashSet<int> aSkipRuns)
        {
            // Skipped ids are written into the SQL as a literal list, e.g. " AND r.run_id NOT IN
            // (5,9)". They are ints taken from the HashSet. With an empty set the clause is left
            // out.
            string lSql = @"
DECLARE @touched TABLE (run_id int, owner_id int);

UPDATE r SET goal_reached_on = @now
OUTPUT inserted.run_id, inserted.owner_id INTO @touched
FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE r.member_id = @member_id
  AND r.goal_reached_on IS NULL
  AND a.goal_type = @goal_type
  AND r.entered_on >= DATEADD(day, -@attribution_days, @now)" + (aSkipRuns.Count > 0
      ? " AND r.run_id NOT IN (" + string.Join(",", aSkipRuns) + ")" : "") + @";

INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
SELECT t.owner_id, t.run_id, '', 'engine', @now, 0, @detail
FROM @touched t;";

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@goal_type", aGoalType);
                lCommand.Parameters.AddWithValue("@attribution_days", aAttributionDays);
                lCommand.Parameters.AddWithValue("@now", aNow);
                // With goal type 1 the detail reads "Goal reached: check-in". The audit owner_id
                // comes from the run through OUTPUT.
                lCommand.Parameters.AddWithValue("@detail", "Goal reached: " + aLabel);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// First reads every candidate run and closes the reader, then closes each run on a fresh
        /// connection. Because the UPDATE checks status = 0 again, a run closed in between counts 0
        /// and keeps its tags. For exit key "checkin" the pattern is %"checkin"%.
        /// </summary>
        private static void CloseRunsOnExit(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId,
            string aExitKey, string aLabel, DateTime aNow, HashSet<int> aSkipRuns)
        {
            List<OpenRun> lRuns = new List<OpenRun>();
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT r.run_id, r.version_id, r.owner_id
FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE r.member_id = @member_id AND r.status = 0
  AND a.exit_conditions LIKE @exit_like", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@exit_like", "%\"" + aExitKey + "\"%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // The purchase skip set is applied here in C#, not in the query.
                        if (!aSkipRuns.Contains(lReader.GetInt32(0)))
                        {
                            lRuns.Add(new OpenRun { RunId = lReader.GetInt32(0), VersionId = lReader.GetInt32(1), OwnerId = lReader.GetInt32(2) });
                        }
                    }
                }
            }

            foreach (OpenRun lRun in lRuns)
            {
                // Each run is closed on its own; its tags only go when this call closed it.
                int lClosed;
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATIONRUN
SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = @reason
WHERE owner_id = @owner_id AND run_id = @run_id AND status = 0;

IF @@ROWCOUNT > 0
    INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
    VALUES (@owner_id, @run_id, '', 'engine', @now, 0, @reason);

SELECT @@ROWCOUNT;", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", lRun.OwnerId);
                    lCommand.Parameters.AddWithValue("@run_id", lRun.RunId);
                    lCommand.Parameters.AddWithValue("@now", aNow);
                    lCommand.Parameters.AddWithValue("@reason", "Exited early: " + aLabel);
                    // The result is above 0 only when this UPDATE closed the run and the
                    // conditional INSERT wrote its audit row. The reason reads, for example,
                    // "Exited early: check-in".
                    lClosed = Convert.ToInt32(lCommand.ExecuteScalar());
                }

                if (lClosed > 0)
                {
                    RemoveTagsAddedByRun(aConnectedUser, lRun.OwnerId, aMemberId, lRun);
                }
            }
        }

        // Removes the tags added by the run's own executed tag steps, with an audit step per tag.
        private static void RemoveTagsAddedByRun(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId, OpenRun aRun)
        {
            // Reads two result sets with one command: the distinct node ids of the run's
            // successful 'tag' steps (status 0), then the flow of the run's version. Only tag
            // nodes that exist in that flow and appear among the executed steps are undone.
            // Nothing happens if no tag step ran, the version row is missing or empty, or the flow
            // fails to parse.
            HashSet<string> lExecutedTagNodes = new HashSet<string>();
            string lFlowJson;
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT DISTINCT rs.node_id
FROM Automation.STAUTOMATIONRUNSTEP rs
WHERE rs.run_id = @run_id AND rs.step_type = 'tag' AND rs.status = 0;

SELECT flow_json FROM Automation.STAUTOMATIONVERSION WHERE version_id = @version_id;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@run_id", aRun.RunId);
                lCommand.Parameters.AddWithValue("@version_id", aRun.VersionId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lExecutedTagNodes.Add(lReader.GetString(0));
                    }
                    // NextResult moves to the version query. With no version row the flow is the
                    // empty string and the method returns just below.
                    lFlowJson = lReader.NextResult() && lReader.Read() ? lReader.GetString(0) : "";
                }
            }

            if (lExecutedTagNodes.Count == 0 || string.IsNullOrEmpty(lFlowJson)) return;

            AutomationFlow lFlow;
            try { lFlow = AutomationFlow.Parse(lFlowJson); } catch { return; }

            // Node ids from the flow are matched against the node_id values stored on the run's
            // steps.
            foreach (AutomationFlowNode lTagNode in lFlow.Nodes.Where(aN => aN.Type == "tag" && lExecutedTagNodes.Contains(aN.Id)))
            {
                JObject lCfg = lTagNode.Cfg ?? new JObject();
                // A node without a mode is treated as adding its tag.
                string lMode = lCfg.Value<string>("mode") ?? "add";
                if (lMode == "remove") continue; // this node removed the tag itself — nothing of ours to undo
                // The tag name is trimmed, and a blank name is skipped.
                string lTag = (lCfg.Value<string>("tag") ?? "").Trim();
                if (lTag == "") continue;

                // The delete matches on tag text only, so the member loses that tag whatever added
                // it.
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "DELETE FROM Member.STMEMBERTAG WHERE owner_id = @owner_id AND member_id = @member_id AND tag = @tag", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@tag", lTag);
                    lCommand.ExecuteNonQuery();

                    // The audit row reuses the delete's open connection and records the node id
                    // and the tag name.
                    using (SqlCommand lAudit = new SqlCommand(@"
INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
VALUES (@owner_id, @run_id, @node_id, 'tag', @now, 0, @detail)", lConnection))
                    {
                        lAudit.CommandTimeout = 60;
                        lAudit.Parameters.AddWithValue("@owner_id", aOwnerId);
                        lAudit.Parameters.AddWithValue("@run_id", aRun.RunId);
                        lAudit.Parameters.AddWithValue("@node_id", lTagNode.Id);
                        // The time comes from ConnectedUser.Now, not from the event time
                        // CloseRunsOnExit used, so it can differ from the run's finished_on.
                        lAudit.Parameters.AddWithValue("@now", aConnectedUser.Now);
                        lAudit.Parameters.AddWithValue("@detail", "Removed tag '" + lTag + "' (journey exited)");
                        lAudit.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
