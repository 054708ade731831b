using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Integrations.SMS;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// The engine tick: turns queued trigger events into runs, then advances due runs.
    /// <see cref="RunOnce"/> does one pass.
    /// </summary>
    public class AutomationRunner : BusinessObject
    {
        /// <summary>
        /// Caps how many nodes one AdvanceRun call may execute back to back without a wait, retry
        /// or end; on the 51st hop the run is marked Failed and a step row calls the flow a loop.
        /// </summary>
        private const int MaxHopsPerWake = 50;

        // how long an open agent conversation sleeps between checks
        private const int AgentPollMinutes = 30;

        // the default email shell a journey message is wrapped in when the club chose no brand template
        public const string DefaultBrandShell = "<div style=\"background:#f4f5f7;padding:24px 12px;font-family:Arial,Helvetica,sans-serif;\"><table role=\"presentation\" cellpadding=\"0\" cellspacing=\"0\" align=\"center\" width=\"100%\" style=\"max-width:600px;margin:0 auto;background:#ffffff;border-radius:8px;\"><tr><td align=\"center\" style=\"padding:28px 32px 8px 32px;\"><img src=\"[CLUBLOGOURL]\" alt=\"[CLUBNAME]\" style=\"max-height:64px;max-width:240px;border:0;\" /></td></tr><tr><td style=\"padding:16px 32px 28px 32px;font-size:15px;line-height:1.6;color:#1f2933;\">[AUTOMATIONBODY]</td></tr><tr><td style=\"padding:18px 32px;border-top:1px solid #e4e7eb;font-size:12px;line-height:1.5;color:#7b8794;\" align=\"center\">[CLUBNAME] &middot; [CLUBADDRESS], [CLUBZIP] [CLUBCITY]<br />[CLUBPHONE] &middot; [CLUBEMAIL]</td></tr></table></div>";

        // one table maps the member field codes onto the lead (sale) field codes, so a message
        // written for members still reads properly when a lead journey sends it
        private static readonly (string Member, string Sale)[] LeadFieldCodeMap =
        {
            ("MEMBERFIRSTNAME", "SALEFIRSTNAME"), ("MEMBERNAME", "SALENAME"),
            ("MEMBEREMAIL", "SALEEMAIL"), ("MEMBERMOBILE", "SALEMOBILE"),
            ("MEMBERTELEPHONE", "SALETELEPHONE"), ("MEMBERADDRESS", "SALEADDRESS"),
            ("MEMBERZIP", "SALEZIP"), ("MEMBERCITY", "SALECITY"),
            ("MEMBERBIRTHDATE", "SALEBIRTHDATE"), ("MEMBERSEX", "SALESEX")
        };

        // tokens a step fills from its own run context (stored on STAUTOMATIONRUN.context_json);
        // the editor offers them as insert chips so authors never have to type them by hand
        public static readonly string[] RunContextTokens =
        {
            "[AUTOMATIONCODE]", "[AUTOMATIONCODEVALIDUNTIL]",
            "[AUTOMATIONVOUCHERCODE]", "[AUTOMATIONVOUCHERAMOUNT]", "[AUTOMATIONVOUCHERVALIDUNTIL]",
            "[AUTOMATIONPRODUCT]", "[AUTOMATIONPRODUCTVALIDUNTIL]", "[AUTOMATIONWORKOUT]",
            "[AUTOMATIONPOINTS]", "[AUTOMATIONPOINTSBALANCE]", "[AUTOMATIONBADGE]"
        };

        // the outcome event types as a SQL list, for the outcome-only queue passes
        private static readonly string OutcomeTypeList = string.Join(",", AutomationEventHub.OutcomeEventTypes.Select(t => ((int)t).ToString()));

        // coarse throttle: the auto-pause sweep runs about once an hour. static so it survives
        // the per-club runner instances created per tick.
        private static DateTime mLastHourlyPass = DateTime.MinValue;

        // the outbox backlog warning is written at most once an hour
        private static DateTime mLastOutboxWarning = DateTime.MinValue;

        /// <summary>
        /// Holds the sending rules the message and agent steps consult: quiet-hour delays, consent,
        /// per-member caps, the rest period between journeys, the monthly budget and the outbox
        /// hold in RunOnce.
        /// </summary>
        private readonly AutomationGuard mGuard;
        /// <summary>
        /// Loads a member's facts and evaluates rule arrays against them; DryRun, TryEnter,
        /// NextNode, ExecuteStep and ResolveWaitUntil all go through it.
        /// </summary>
        private readonly AutomationRuleEvaluator mEvaluator;

        /// <summary>
        /// Instance state, not a parameter: ExecuteMessageStep and BrandedEmailBody set it just
        /// before content is resolved, and ResolveMessageContent and WrapInBrandTemplate read it.
        /// Resolving content without setting it first would reuse the colour of the last owner this
        /// runner handled, or fall back to the neutral colour while it is still null.
        /// </summary>
        private string mButtonColor;

        /// <summary>
        /// Binds the runner, its guard and its evaluator to one connected user; every query in this
        /// class opens its connection through that user.
        /// </summary>
        public AutomationRunner(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            mGuard = new AutomationGuard(aConnectedUser);
            mEvaluator = new AutomationRuleEvaluator(aConnectedUser);
        }

        /// <summary>
        /// Drains the engagement queue and advances every run that is due.
        /// Safe to call from a loop or from a traffic trigger: all claiming happens under READPAST locks.
        /// </summary>
        /// <returns>(events processed, runs advanced)</returns>
        public (int Events, int Runs) RunOnce()
        {
            int lEvents = 0;
            int lRuns = 0;

            // The license check comes before the hourly throttle is stamped, so an unlicensed club
            // does not use up the shared hourly sweep slot.
            if (!AutomationFactory.IsModuleEnabled(ConnectedUser))
            {
                // a club without the license gets nothing: no queue processing, no hourly sweep
                return (0, 0);
            }

            // The timestamp is static and stamped before the sweep runs, so across all runner
            // instances the first one to see an hour gone takes the sweep; the others skip it
            // until the next hour, even if this sweep logs errors.
            bool lHourlyPass = (DateTime.UtcNow - mLastHourlyPass).TotalHours >= 1;
            if (lHourlyPass)
            {
                mLastHourlyPass = DateTime.UtcNow;
            }

            // Owners with a live journey; when any group-wide journey (owner 0) is live, also
            // owners with pending queue rows or with runs of a live group-wide journey. The same
            // list drives the sweep, the enrolment pass and the run pass below.
            List<int> lOwnerIds = GetOwnersWithWork();

            // a live journey whose setup is invalid does nothing useful; pausing it once an
            // hour means the builder warning is also an operational guarantee, not just a note.
            if (lHourlyPass)
                foreach (int lPauseOwnerId in lOwnerIds)
                {
                    try
                    {
                        // A fresh factory per owner; a failure for one owner is logged and the
                        // loop moves on, so one broken journey setup does not stop the sweep for
                        // the rest.
                        new AutomationFactory(ConnectedUser).AutoPauseInvalidLive(lPauseOwnerId);
                    }
                    catch (Exception lPauseError)
                    {
                        ConnectedUser.InsertLoggingError(lPauseError, false, "RunOnce", $"AutoPauseInvalidLive owner {lPauseOwnerId}");
                    }
                }

            // one club-wide reservation sweep for all owners
            try
            {
                // Unlike the pause sweep this runs on every pass; a failure is only logged, and
                // the queue and run passes still follow.
                new AutomationReservationScan(ConnectedUser).Run();
            }
            catch (Exception lScanError)
            {
                ConnectedUser.InsertLoggingError(lScanError, false, "RunOnce", "AutomationReservationScan");
            }

            // enrolment first, for every owner, so a member who meets a goal during the same
            // pass moves on instead of being messaged first
            foreach (int lOwnerId in lOwnerIds)
            {
                // Each call claims at most 200 events for the owner; anything beyond stays in the
                // queue for the next RunOnce.
                lEvents += ProcessTriggerQueue(lOwnerId, aOutcomeEventsOnly: false);
            }

            // clubs without work of their own still get their outcome events processed
            foreach (int lGroupOwnerId in GetOwnersWithPendingOutcomeEvents().Except(lOwnerIds))
            {
                // Owners already given a full pass above are left out, so no owner's queue is
                // claimed by both passes in one tick; the outcome-only pass claims just the
                // outcome event types and leaves all other rows queued.
                lEvents += ProcessTriggerQueue(lGroupOwnerId, aOutcomeEventsOnly: true);
            }

            foreach (int lOwnerId in lOwnerIds)
            {
                // Runs advance only after every owner's events are handled, so a run entered above
                // can already be claimed here once its next_run_on (its entry time) is not after
                // the claim's @now.
                lRuns += ProcessDueRuns(lOwnerId);

                // hold outbox messages for the quiet hours and bring the delivery status of
                // queued journey messages up to date
                try
                {
                    // The outbox hold and the reconciliation share one try per owner: an error is
                    // logged with the owner and the loop continues with the next owner.
                    mGuard.HoldOutboxForQuietHours(lOwnerId, AutomationSettings.Load(ConnectedUser, lOwnerId));
                    ReconcileDeliveries(lOwnerId);
                }
                catch (Exception lReconcileError)
                {
                    ConnectedUser.InsertLoggingError(lReconcileError, false, "RunOnce", $"outbox reconcile owner {lOwnerId}");
                }
            }

            return (lEvents, lRuns);
        }

        // marks queued journey messages as delivered or failed from the sent items and the
        // outbox, and warns (at most hourly) when automation messages wait in the outbox
        private void ReconcileDeliveries(int aOwnerId)
        {
            // Filled from the final SELECT of the batch below: the number of automation messages
            // still waiting an hour after creation, and the oldest creation time among them.
            int lWaiting;
            DateTime? lOldest;
            // Five statements in one batch, in this order: mark delivered from the sent items
            // (steps of the last 14 days only), mark failed from outbox rows flagged failed, mark
            // still-retrying rows that carry an error, give untracked rows without an outbox id a
            // fixed detail after an hour, and count the backlog. The 'Delivery failing%' detail is
            // matched by the first two statements, so a message that retried can still end as
            // delivered or failed. CONVERT styles 103 and 108 cut to five characters give a
            // day/month and an hour:minute, as in 'Delivered 03/07 14:05'.
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"
UPDATE rs SET detail = 'Delivered ' + CONVERT(varchar(5), s.sent_on, 103) + ' ' + CONVERT(varchar(5), s.sent_on, 108)
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Planner.STSENTITEMS s ON s.original_message_id = rs.outbox_id
WHERE rs.owner_id = @owner_id AND rs.status = 1 AND rs.outbox_id IS NOT NULL
  AND (rs.detail = 'Queued for delivery' OR rs.detail LIKE 'Delivery failing%') AND rs.executed_on >= DATEADD(day, -14, @now);

UPDATE rs SET status = 2, detail = LEFT('Failed: ' + ISNULL(NULLIF(o.error_text, ''), 'the mailer gave up on this message'), 500)
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Planner.STOUTBOX o ON o.message_id = rs.outbox_id
WHERE rs.owner_id = @owner_id AND rs.status = 1 AND rs.outbox_id IS NOT NULL
  AND (rs.detail = 'Queued for delivery' OR rs.detail LIKE 'Delivery failing%') AND o.failed = 1;

UPDATE rs SET detail = LEFT('Delivery failing, the mailer retries: ' + o.error_text, 500)
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Planner.STOUTBOX o ON o.message_id = rs.outbox_id
WHERE rs.owner_id = @owner_id AND rs.status = 1 AND rs.outbox_id IS NOT NULL
  AND rs.detail = 'Queued for delivery' AND o.failed = 0 AND ISNULL(o.error_text, '') <> '';

UPDATE rs SET detail = 'Handed to the mailer (delivery was not tracked by this older engine build)'
FROM Automation.STAUTOMATIONRUNSTEP rs
WHERE rs.owner_id = @owner_id AND rs.status = 1 AND rs.outbox_id IS NULL
  AND rs.step_type IN ('email', 'sms') AND rs.detail = 'Queued for delivery'
  AND rs.executed_on < DATEADD(hour, -1, @now);

SELECT COUNT(*), MIN(created_on) FROM Planner.STOUTBOX
WHERE owner_id = @owner_id AND failed = 0 AND client_pc IN (@sent_from, @sent_from_urgent)
  AND created_on < DATEADD(minute, -60, @now) AND (send_on IS NULL OR send_on <= @now);", lConn))
            {
                // One timeout covers all five statements, since they run as a single command.
                lCmd.CommandTimeout = 120;
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@now", Now);
                // The two sender values both mark journey mail; 'Automation!' is the sender
                // ExecuteMessageStep uses for messages that skip the quiet hours, so the backlog
                // counts both kinds.
                lCmd.Parameters.AddWithValue("@sent_from", "Automation");
                lCmd.Parameters.AddWithValue("@sent_from_urgent", "Automation!");
                using SqlDataReader lReader = lCmd.ExecuteReader();
                // The UPDATE statements produce no result sets, so the reader starts at the COUNT
                // query, which always returns exactly one row.
                lReader.Read();
                lWaiting = lReader.GetInt32(0);
                // MIN over no rows is NULL, so an empty backlog leaves lOldest null and the
                // warning text shows '?'.
                lOldest = lReader.IsDBNull(1) ? null : (DateTime?)lReader.GetDateTime(1);
            }
            // The hour is counted across all owners, not per owner: after one warning, no other
            // owner's backlog is logged until the hour has passed.
            if (lWaiting > 0 && (DateTime.UtcNow - mLastOutboxWarning).TotalHours >= 1)
            {
                mLastOutboxWarning = DateTime.UtcNow;
                ConnectedUser.InsertLoggingWarning("Automation outbox backlog: " + lWaiting + " message(s) waiting for the mailer since "
                    + (lOldest?.ToString("dd/MM HH:mm") ?? "?") + " (owner " + aOwnerId + ")", "ReconcileDeliveries");
            }
        }

        /// <summary>Processes one club's queued trigger events. Safe to call repeatedly; a member only ever enters an automation once.</summary>
        public int ProcessTriggerQueue(int aOwnerId, bool aOutcomeEventsOnly = false)
        {
            // The claim stamps processed_on before anything is evaluated, so an event that fails
            // below is not claimed again on a later pass.
            List<QueuedEvent> lEvents = ClaimEvents(aOwnerId, 200, aOutcomeEventsOnly);
            if (lEvents.Count == 0)
            {
                return 0;
            }

            // Loaded once for the whole batch and includes the group-wide journeys (owner 0) next
            // to the owner's own.
            List<ActiveAutomation> lAutomations = GetActiveAutomations(aOwnerId);

            foreach (QueuedEvent lEvent in lEvents)
            {
                // a test event only ever reaches its own journey: exits and outcomes of other
                // journeys are still applied (a real member may be in those), the test member does not
                if (lEvent.MemberId > 0 && TestTarget(lEvent.Payload) == 0)
                {
                    // Exits and goals are applied before this event enrols anyone, so a member who
                    // leaves a journey or reaches its goal on this event is handled first; lead
                    // events (member 0) and test events do not reach this call.
                    AutomationEventHub.ApplyExitsAndGoals(ConnectedUser, aOwnerId, lEvent.TriggerType, lEvent.MemberId, lEvent.CreatedOn, lEvent.Payload);
                }

                try
                {
                    // A manual enrolment goes only to the journey named by the payload's
                    // automation_id (0 when missing or unreadable). Every other event goes to
                    // journeys with the same trigger type, or whose trigger type DerivedFrom maps
                    // onto the event's type.
                    foreach (ActiveAutomation lAutomation in lEvent.TriggerType == AutomationTriggerType.ManualEnrollment
                        ? lAutomations.Where(a => a.AutomationId == PayloadAutomationId(lEvent.Payload))
                        : lAutomations.Where(a => a.TriggerType == lEvent.TriggerType || AutomationReservationEvents.DerivedFrom(a.TriggerType) == lEvent.TriggerType))
                    {
                        // Each candidate journey decides on its own, so one event may start runs
                        // in several journeys.
                        TryEnter(aOwnerId, lAutomation, lEvent);
                    }
                }
                catch (Exception lError)
                {
                    // The try wraps the whole loop over journeys, so an exception in one TryEnter
                    // skips the remaining journeys for this event; the next event still runs.
                    ConnectedUser.InsertLoggingError(lError, false, "ProcessTriggerQueue", $"queue_id {lEvent.QueueId}");
                }
            }
            // Returns the number of claimed events, not the number of runs they started.
            return lEvents.Count;
        }

        // automation_id a queued or claimed event names, 0 when it carries none
        private static int PayloadAutomationId(string aPayload)
        {
            // An empty payload answers 0 without parsing.
            if (string.IsNullOrEmpty(aPayload)) return 0;
            // Unreadable JSON, or an automation_id that is not an integer, ends in the catch and
            // also yields 0.
            try { return JObject.Parse(aPayload).Value<int?>("automation_id") ?? 0; }
            catch { return 0; }
        }

        // ---------------------------------------------------------------------
        // reservation triggers
        // ---------------------------------------------------------------------

        /// <summary>
        /// The union filter of a reservation trigger node: a config with no list in a group (or a
        /// journey with no node at all) matches anything. A payload missing a value the journey
        /// does ask about does not match.
        /// </summary>
        private static bool ReservationMatches(JObject aCfg, AutomationTriggerType aType, string aPayload)
        {
            // an unreadable payload is no match rather than an error
            JObject lRes;
            // An empty payload is parsed as an empty object, so every list filter below compares
            // against a null value and fails whenever that list is set.
            try { lRes = JObject.Parse(string.IsNullOrEmpty(aPayload) ? "{}" : aPayload); }
            catch { return false; }

            // activity area
            if (aCfg["calGroupIds"] is JArray lCals && lCals.Count > 0
                && !lCals.Any(t => (int?)t == lRes.Value<int?>("calGroupId")))
            {
                // A value missing from the payload never equals a configured id: a journey limited
                // to calGroupIds [3, 5] rejects a payload without calGroupId as well as one with
                // calGroupId 4.
                return false;
            }
            // lesson type (setgroup id) and exact activity (set_id, carried as text)
            if (aCfg["setGroupIds"] is JArray lSetGroups && lSetGroups.Count > 0
                && !lSetGroups.Any(t => (int?)t == lRes.Value<int?>("setGroupId")))
            {
                return false;
            }
            // The exact activity id is text and compared case-insensitively, so a configured
            // 'Yoga01' matches a payload setId 'yoga01'.
            if (aCfg["setIds"] is JArray lSetIds && lSetIds.Count > 0
                && !lSetIds.Any(t => string.Equals((string)t, lRes.Value<string>("setId"), StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            // Only a member's own cancellation has a time window: withinHours 12 means 720
            // minutes, so a cancellation 600 minutes before the start matches and one 800 minutes
            // before does not; 0 or no value accepts any timing.
            if (aType == AutomationTriggerType.ReservationCancelledByMember)
            {
                int lWithin = aCfg.Value<int?>("withinHours") ?? 0;
                int? lBefore = lRes.Value<int?>("minutesBeforeStart");
                if (lWithin > 0)
                {
                    // a payload without the minutes, or a cancellation outside the window, does not match
                    if (!lBefore.HasValue || lBefore.Value > lWithin * 60)
                    {
                        return false;
                    }
                }
            }
            // only-attended applies to the after-the-end trigger
            if (aType == AutomationTriggerType.ReservationAfterEnd && (aCfg.Value<bool?>("onlyAttended") ?? false))
            {
                // With onlyAttended set, a payload without the present flag counts as not attended
                // and does not match.
                if (!(lRes.Value<bool?>("present") ?? false)) return false;
            }
            return true;
        }

        // the reservation an event payload names (resId for a one-to-one, waitId for a
        // waiting list entry), null when the payload carries neither
        private static int? ReservationId(string aPayload)
        {
            // Used as the run's reference id: resId wins over waitId, and a payload with neither
            // (or unreadable JSON) gives null, which makes the in-progress check cover every open
            // run of the subject.
            try
            {
                JObject lRes = JObject.Parse(string.IsNullOrEmpty(aPayload) ? "{}" : aPayload);
                return lRes.Value<int?>("resId") ?? lRes.Value<int?>("waitId");
            }
            catch { return null; }
        }

        /// <summary>
        /// The count triggers: the reservation milestone compares the payload's count, the
        /// no-show and late-cancellation triggers count the member's history within the
        /// configured days. Only an exact match of the configured number enrols.
        /// </summary>
        private bool CountMatches(int aOwnerId, JObject aCfg, AutomationTriggerType aType, int aMemberId,
            string aPayload, DateTime aAsOf)
        {
            // Any other trigger type passes unchanged, so TryEnter and DryRun can call this for
            // every reservation trigger without checking the type first.
            if (aType != AutomationTriggerType.NoShowsWithinDays
                && aType != AutomationTriggerType.ReservationMilestone
                && aType != AutomationTriggerType.LastMinuteBookingsWithinDays)
            {
                return true;
            }
            JObject lNow;
            // An unreadable payload fails the count rather than throwing.
            try { lNow = JObject.Parse(string.IsNullOrEmpty(aPayload) ? "{}" : aPayload); }
            catch { return false; }
            // The node's param is the target count; without one the defaults are 2 no-shows, the
            // 10th reservation for the milestone, and 3 late cancellations.
            int lNeeded = aCfg.Value<int?>("param")
                ?? (aType == AutomationTriggerType.NoShowsWithinDays ? 2
                    : aType == AutomationTriggerType.ReservationMilestone ? 10 : 3);
            if (aType == AutomationTriggerType.ReservationMilestone)
            {
                // The milestone reads the count from the payload and needs an exact match: with
                // param 10, the event carrying count 10 enrols and the one carrying 11 does not,
                // so the journey fires once as the count passes the mark.
                return lNow.Value<int?>("count") == lNeeded;
            }
            // The history counts below query by member, so a lead event or an event without a
            // member never matches.
            if (aMemberId <= 0) return false;
            // The look-back is at least one day; with no days configured it is 30.
            int lDays = Math.Max(1, aCfg.Value<int?>("days") ?? 30);
            int lLateHours = 0;
            string lCountSql;
            if (aType == AutomationTriggerType.NoShowsWithinDays)
            {
                // A no-show: a booking neither cancelled nor marked present, in a session that was
                // not cancelled and ended within the window before @now. The EXISTS keeps only
                // sessions where at least one booking was marked present, so a session with no
                // attendance recorded at all counts for no one.
                lCountSql = @"
SELECT COUNT(*) FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
WHERE ms.member_id = @member_id AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(ms.present, 0) = 0
  AND ISNULL(c.cancelled, 0) = 0 AND c.stop_date < @now AND c.stop_date >= DATEADD(day, -@days, @now)
  AND EXISTS (SELECT 1 FROM Member.STMEMBERSET p WHERE p.cal_id = ms.cal_id AND p.present = 1)";
            }
            else
            {
                // The late window comes from the node's withinHours, then from the club parameter,
                // then 24 hours.
                lLateHours = aCfg.Value<int?>("withinHours") ?? 0;
                if (lLateHours <= 0)
                {
                    lLateHours = GetParameterValueNumeric("reservation_late_cancel_hours", aOwnerId);
                }
                if (lLateHours <= 0) lLateHours = 24;
                // only an event inside the late window counts
                int? lBefore = lNow.Value<int?>("minutesBeforeStart");
                // The current event must itself be inside the late window: with 24 hours the limit
                // is 1440 minutes, so a cancellation 1500 minutes before the start stops here and
                // one 60 minutes before goes on to the count.
                if (!lBefore.HasValue || lBefore.Value >= lLateHours * 60) return false;
                // Counts the member's cancellations whose cancelled_by is null or 0, made within
                // the look-back days up to @now, and made less than the late window before the
                // session start.
                lCountSql = @"
SELECT COUNT(*) FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
WHERE ms.member_id = @member_id AND ms.cancelled = 1 AND ISNULL(ms.cancelled_by, 0) = 0
  AND ms.cancelled_on >= DATEADD(day, -@days, @now) AND ms.cancelled_on <= @now AND DATEDIFF(minute, ms.cancelled_on, c.start_date) < @late_hours * 60";
            }
            using SqlConnection lCountConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lCountSql, lCountConn) { CommandTimeout = 60 };
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            // The history is counted as of aAsOf: DryRun passes each candidate's own moment,
            // TryEnter passes Now.
            lCmd.Parameters.AddWithValue("@now", aAsOf);
            lCmd.Parameters.AddWithValue("@days", lDays);
            // Stays 0 for the no-show query, which does not use it; the parameter is added for
            // both queries anyway.
            lCmd.Parameters.AddWithValue("@late_hours", lLateHours);
            // Again an exact match: with param 3, the third late cancellation in the window enrols
            // and the fourth does not.
            return Convert.ToInt32(lCmd.ExecuteScalar()) == lNeeded;
        }

        // the product filter of the visit triggers: the chosen sub_ids; empty list = any
        private static List<int> VisitsProductFilter(JObject aCfg)
        {
            // The visit and expiry triggers share the product filter of the daily scan, so both
            // read the same subIds setting.
            return AutomationDailyScan.ProductFilter(aCfg);
        }

        // the member's remaining visits across the (chosen) packs, plus the visits drawn by
        // the pack events queued after this one, so the total is as it was after this event
        private int VisitsLeftTotalAfter(int aOwnerId, QueuedEvent aEvent, List<int> aSubIds)
        {
            // The sub ids are integers from the node config joined into the SQL text; an empty
            // list adds no filter at all.
            string lPackFilter = aSubIds.Count > 0 ? $" AND mp.sub_id IN ({string.Join(",", aSubIds)})" : "";
            // Visits still left on packs that are not deleted, have at least one visit and have
            // not ended before today; ISNULL makes the sum 0 when the member has none.
            const string lTotalSql = @"
SELECT ISNULL(SUM(mp.max_visits_left), 0)
FROM Member.STMEMBERPAY mp
WHERE mp.member_id = @member_id AND mp.owner_id = @owner_id AND mp.deleted IS NULL
  AND mp.max_visits_left > 0 AND (mp.sub_end IS NULL OR CONVERT(date, mp.sub_end) >= CAST(@now AS date))";
            // The visit-left events of the same member queued after this one: their drops happened
            // after this event but are already in the total above.
            const string lDrawsSql = @"
SELECT payload FROM Automation.STAUTOMATIONTRIGGERQUEUE
WHERE queue_id > @queue_id AND owner_id = @owner_id AND member_id = @member_id AND trigger_type = @trigger_type;";
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lTotalSql + lPackFilter + ";\n\n" + lDrawsSql, lConn) { CommandTimeout = 60 };
            lCmd.Parameters.AddWithValue("@member_id", aEvent.MemberId);
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@queue_id", aEvent.QueueId);
            lCmd.Parameters.AddWithValue("@trigger_type", (int)AutomationTriggerType.VisitsLeftLow);
            lCmd.Parameters.AddWithValue("@now", Now);
            int lLeft = 0;
            using SqlDataReader lDraws = lCmd.ExecuteReader();
            // The first result set always has one row because of the ISNULL around the sum.
            if (lDraws.Read())
            {
                lLeft = Convert.ToInt32(lDraws.GetValue(0));
            }
            // Adds back every later drop to rebuild the total as it was right after this event.
            // Example: this event went 5→4, two later events went 4→3 and 3→2, the current total
            // is 2; adding 1 and 1 gives 4.
            if (lDraws.NextResult())
            {
                while (lDraws.Read())
                {
                    try
                    {
                        JObject lP = JObject.Parse(lDraws.IsDBNull(0) ? "{}" : lDraws.GetString(0));
                        int? lFrom = lP.Value<int?>("from");
                        int? lTo = lP.Value<int?>("to");
                        int? lSub = lP.Value<int?>("subId");
                        // draws with no real movement are noise
                        if (!lFrom.HasValue || !lTo.HasValue || lFrom.Value <= lTo.Value) continue;
                        // With a product filter, a later event for another pack, or without a
                        // subId, did not change the filtered total and is not added back.
                        if (aSubIds.Count > 0 && (!lSub.HasValue || !aSubIds.Contains(lSub.Value))) continue;
                        lLeft += lFrom.Value - lTo.Value;
                    }
                    catch { /* an unreadable payload is skipped */ }
                }
            }
            return lLeft;
        }

        // nonzero when the payload is a test event for one SPECIFIC journey; it is processed
        // only where it is addressed
        private static int TestTarget(string aPayload)
        {
            // A cheap text check before parsing: most payloads carry no "test" key and return 0 at
            // once.
            if (string.IsNullOrEmpty(aPayload) || aPayload.IndexOf("\"test\"", StringComparison.Ordinal) < 0)
            {
                return 0;
            }
            try
            {
                JObject lPayload = JObject.Parse(aPayload);
                // Only test true together with an automation_id names a target; a payload with
                // test true but no id returns 0 and is handled as an ordinary event.
                return lPayload.Value<bool?>("test") == true ? lPayload.Value<int?>("automation_id") ?? 0 : 0;
            }
            catch
            {
                return 0;
            }
        }

        // dry run of a journey over the past days: who would have entered, and why the rest would not
        public AutomationDryRunResult DryRun(int aOwnerId, int aAutomationId, AutomationFlow aFlow, int aDays = 30)
        {
            // Days is echoed back; Supported stays false when the candidate source returns null
            // for this trigger type, and the result then carries no counts.
            var lResult = new AutomationDryRunResult { Days = aDays };
            JObject lCfg = aFlow?.TriggerNode?.Cfg ?? new JObject();
            AutomationTriggerType lType = (AutomationTriggerType)(lCfg.Value<int?>("event") ?? 0);
            // The candidates are the events of the trigger type in the window from aDays ago up to
            // Now.
            List<AutomationDryRunCandidate> lCandidates =
                AutomationReservationEvents.DryRunCandidates(ConnectedUser, aOwnerId, lType, lCfg, Now.AddDays(-aDays), Now);
            if (lCandidates == null)
            {
                return lResult;
            }
            lResult.Supported = true;
            lResult.Candidates = lCandidates.Count;

            // These settings and their defaults are read the same way TryEnter reads them, so the
            // dry run judges a candidate by the rules the live engine would apply.
            bool lLead = AutomationTriggerTypes.IsLeadJourney((int)lType, lCfg);
            string lReentry = lCfg.Value<string>("reentry") ?? "once";
            int lCooldown = lCfg.Value<int?>("cooldown") ?? 30;
            bool lSegmentJourney = !lLead && (lCfg.Value<string>("audience") ?? "all") == "segment";

            // Last entry per subject (member, sale): seeded once from the database, then moved
            // forward by each simulated entry.
            var lLastEntries = new Dictionary<(int Member, int Sale), DateTime?>();
            var lFactsCache = new Dictionary<int, AutomationMemberFacts>();
            // Candidates are taken in time order so each re-entry decision sees the simulated
            // entries before it.
            foreach (AutomationDryRunCandidate lCandidate in lCandidates.OrderBy(c => c.When))
            {
                // The checks run in a fixed order and the first failing one names the outcome:
                // subject, filter, count, segment, then re-entry.
                string lOutcome = "entered";
                // a lead journey's trigger carries a sale_id, a member's never does
                if (lLead != (lCandidate.SaleId > 0 && lCandidate.MemberId <= 0)) lOutcome = "subject";
                // member-level triggers are facts about the member's whole record, not about the event
                else if (!AutomationReservationEvents.IsMemberLevel(lType)
                         && !ReservationMatches(lCfg, lType, lCandidate.Payload)) lOutcome = "filter";
                else if (!CountMatches(aOwnerId, lCfg, lType, lCandidate.MemberId, lCandidate.Payload, lCandidate.When))
                    lOutcome = "count";
                else if (lSegmentJourney)
                {
                    // Facts are loaded once per member and reused for every candidate of that
                    // member.
                    if (!lFactsCache.TryGetValue(lCandidate.MemberId, out AutomationMemberFacts lFacts))
                    {
                        lFactsCache[lCandidate.MemberId] = lFacts = mEvaluator.LoadFacts(aOwnerId, lCandidate.MemberId);
                    }
                    if (!mEvaluator.Evaluate(lCfg.Value<JArray>("segment"), lCfg.Value<string>("segmentLogic") ?? "AND", lFacts))
                        lOutcome = "segment";
                }

                // With reentry 'every' nothing is checked or recorded; every candidate that passed
                // the other checks counts as entered.
                if (lOutcome == "entered" && lReentry != "every")
                {
                    var lKey = (lCandidate.MemberId, lCandidate.SaleId);
                    if (!lLastEntries.TryGetValue(lKey, out DateTime? lLast))
                    {
                        // A journey without an id has no stored history, so only simulated entries
                        // can block a re-entry.
                        lLastEntries[lKey] = lLast = aAutomationId > 0
                            ? GetLastEntry(aOwnerId, aAutomationId, lCandidate.MemberId, lCandidate.SaleId) : null;
                    }
                    // Example with reentry 'cooldown' and 30 days: last entry on day 1, candidate
                    // on day 20 → reentry; candidate on day 35 → entered, and day 35 becomes the
                    // new last entry. With 'once' any earlier entry blocks.
                    if (lLast != null && (lReentry == "once" || lLast.Value.AddDays(lCooldown) > lCandidate.When)) lOutcome = "reentry";
                    else lLastEntries[lKey] = lCandidate.When; // later candidates compare to this one
                }

                // Every candidate is counted in exactly one bucket, whatever the row cap below.
                switch (lOutcome)
                {
                    case "entered": lResult.Entered++; break;
                    case "subject": lResult.SkippedSubject++; break;
                    case "filter": lResult.SkippedFilter++; break;
                    case "count": lResult.SkippedCount++; break;
                    case "segment": lResult.SkippedSegment++; break;
                    case "reentry": lResult.SkippedReentry++; break;
                }
                // shown rows: every candidate except subject mismatches, up to the cap
                if (lResult.Rows.Count < 300
                    && (lOutcome == "entered" || lOutcome != "subject"))
                {
                    // The condition admits every outcome except 'subject'; at most 300 rows are
                    // kept, while the counters above still cover all candidates.
                    lResult.Rows.Add(new AutomationDryRunRow
                    {
                        When = lCandidate.When, Name = lCandidate.Name, MemberId = lCandidate.MemberId, SaleId = lCandidate.SaleId,
                        Activity = lCandidate.Activity, Start = lCandidate.Start, Outcome = lOutcome
                    });
                }
            }
            // Entered rows first, then the skipped ones, each group newest first.
            lResult.Rows = lResult.Rows.OrderBy(r => r.Outcome == "entered" ? 0 : 1).ThenByDescending(r => r.When).ToList();
            return lResult;
        }

        // the payload's reservation fields, readable on a staff screen
        private static string ReservationLabel(string aPayload)
        {
            // Text added after 'Entered:' on the trigger step row; any parsing failure gives an
            // empty label instead of an error.
            try
            {
                JObject lR = JObject.Parse(string.IsNullOrEmpty(aPayload) ? "{}" : aPayload);
                string lStart = DateTime.TryParse(lR.Value<string>("startsAt"), out DateTime lDt) ? lDt.ToString("dd/MM HH:mm") : "";
                // A payload without resId and waitId is not about a reservation, so no label at
                // all.
                if (lR["resId"] == null && lR["waitId"] == null) return "";
                // resId wins when both are present; the start time is left blank when startsAt is
                // missing or unparseable.
                return (lR["resId"] != null ? " (reservation " + lR.Value<int?>("resId") : " (waiting list " + lR.Value<int?>("waitId"))
                       + ": " + lR.Value<string>("setId") + " " + lStart + ")";
            }
            catch { return ""; }
        }

        /// <summary>
        /// Applies one journey's gates to one event in a fixed order and returns silently at the
        /// first that fails; only the journey-group check leaves a trace, as a skipped run. An
        /// event that passes everything gets a run, a run context seeded from its payload and a
        /// trigger step row.
        /// </summary>
        private void TryEnter(int aOwnerId, ActiveAutomation aAutomation, QueuedEvent aEvent)
        {
            AutomationFlowNode lTrigger = aAutomation.Flow.TriggerNode;
            JObject lTriggerCfg = lTrigger?.Cfg ?? new JObject();
            // A lead journey needs an event with a sale id; a member journey needs one without a
            // sale id and with a member id above 0.
            bool lLead = AutomationTriggerTypes.IsLeadJourney((int)aAutomation.TriggerType, lTriggerCfg);
            if (lLead != (aEvent.SaleId > 0) || (!lLead && aEvent.MemberId <= 0)) return;
            int lTestTarget = TestTarget(aEvent.Payload);
            // A test event reaches only the journey it names; for an ordinary event TestTarget is
            // 0 and this passes.
            if (lTestTarget != 0 && lTestTarget != aAutomation.AutomationId) return; // test aimed at another journey

            bool lTestEvent = lTestTarget != 0;
            // a group-wide journey (owner 0) resolves the owner from the member row
            bool lGroupWide = aAutomation.IsGroupWide;
            // A group-wide journey handled under owner 0 takes the member's home club as the owner
            // for every later query and insert; MemberHomeOwner returns 0 for an unknown member.
            // Otherwise the owner being processed is used.
            int lEffectiveOwnerId = lGroupWide && aOwnerId == 0 && aEvent.MemberId > 0 ? MemberHomeOwner(aEvent.MemberId) : aOwnerId;

            // a journey may only fire for its own sub-type (the param the event carries)
            int? lParamFilter = lTriggerCfg.Value<int?>("param");
            // Default sub-types when the node sets no param: 24 hours before the start, 2 hours
            // after the end, 24 hours before a lead appointment. The visits and points checks
            // further down reuse lParamFilter as their threshold, with their own defaults.
            if (lParamFilter == null && aAutomation.TriggerType == AutomationTriggerType.ReservationBeforeStart) lParamFilter = 24;
            if (lParamFilter == null && aAutomation.TriggerType == AutomationTriggerType.ReservationAfterEnd) lParamFilter = 2;
            if (lParamFilter == null && aAutomation.TriggerType == AutomationTriggerType.LeadAppointmentBeforeStart) lParamFilter = 24;
            // Test events and empty payloads skip the param and unit checks entirely.
            if (lParamFilter != null && !lTestEvent && !string.IsNullOrEmpty(aEvent.Payload))
            {
                try
                {
                    JObject lPayload = JObject.Parse(aEvent.Payload);
                    // A payload without param passes; one with another value stops: a journey set
                    // to 24 hours before the start ignores the event raised 2 hours before.
                    if (lPayload.Value<int?>("param") is int lEventParam && lEventParam != lParamFilter.Value)
                    {
                        return;
                    }
                    // a win-back journey only fires for its own unit
                    if (aAutomation.TriggerType == AutomationTriggerType.FormerMember
                        && AutomationDailyScan.NormalizeUnit(lPayload.Value<string>("unit"))
                          != AutomationDailyScan.NormalizeUnit(lTriggerCfg.Value<string>("unit")))
                    {
                        return;
                    }
                }
                catch
                {
                    // an unreadable payload matches any journey
                }
            }

            // same idea for packs and memberships: the event names the product it is about, and a journey
            // tuned to just one must not fire for the rest
            if (aAutomation.TriggerType == AutomationTriggerType.MembershipPurchased
                || aAutomation.TriggerType == AutomationTriggerType.VisitsLeftLow)
            {
                // An empty or missing subIds list accepts any product.
                JArray lSubFilter = lTriggerCfg["subIds"] as JArray;
                if (lSubFilter != null && lSubFilter.Count > 0)
                {
                    int? lBought = null;
                    // An unreadable payload or a missing subId leaves lBought null, which matches
                    // no product in the list.
                    try { lBought = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload).Value<int?>("subId"); } catch { /* no subId, nothing matches */ }
                    if (lBought == null || !lSubFilter.Any(t => (int?)t == lBought.Value))
                    {
                        return;
                    }
                }
            }

            // an expiry event names the journey it was raised for when the journey filters on products
            if (!lTestEvent && aAutomation.TriggerType == AutomationTriggerType.MembershipExpiring)
            {
                // With a product filter the expiry event must name this journey in journeyId;
                // without one it must name no journey (0). Example: journey 12 with products only
                // takes events carrying journeyId 12, and a journey without products ignores them.
                int lNamedProduct = 0;
                try { lNamedProduct = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload).Value<int?>("journeyId") ?? 0; } catch { }
                if (VisitsProductFilter(lTriggerCfg).Count > 0 ? lNamedProduct != aAutomation.AutomationId : lNamedProduct != 0) return;
            }

            // a registration journey may be tuned to staff or self-service registrations
            if (aAutomation.TriggerType == AutomationTriggerType.NewMemberRegistered && !lTestEvent)
            {
                // Only 'staff' and 'self' restrict; any other value, or none, accepts every
                // registration.
                string lWantOrigin = lTriggerCfg.Value<string>("origin");
                if (lWantOrigin == "staff" || lWantOrigin == "self")
                {
                    string lEventOrigin = null;
                    try
                    {
                        JObject lRegPayload = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload);
                        // An explicit origin wins; otherwise selfService maps to 'self' or
                        // 'staff'. An event with neither keeps lEventOrigin null and passes.
                        lEventOrigin = lRegPayload.Value<string>("origin")
                            ?? (lRegPayload.Value<bool?>("selfService") is bool lS ? (lS ? "self" : "staff") : null);
                    }
                    catch { /* no origin on the payload: matches any journey */ }
                    if (lEventOrigin != null && lEventOrigin != lWantOrigin) return;
                }
            }

            // a journey may be tuned to one or more forms; an event from another form, or with
            // no resolved form, does not enrol it
            bool lFormTrigger = aAutomation.TriggerType == AutomationTriggerType.FormSubmitted
                || aAutomation.TriggerType == AutomationTriggerType.LeadFormSubmitted;
            if (lFormTrigger)
            {
                JArray lFormIds = lTriggerCfg["formIds"] as JArray;
                // An empty formIds list accepts any form; otherwise the payload's formId must be
                // listed, and a missing or unreadable formId does not enrol.
                if (lFormIds != null && lFormIds.Count > 0)
                {
                    int? lForm = null;
                    try { lForm = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload).Value<int?>("formId"); } catch { }
                    if (lForm == null || !lFormIds.Any(t => (int?)t == lForm.Value)) return;
                }
            }
            // onlyTopScore needs topScore true on the payload; a missing value or an unreadable
            // payload counts as false.
            if (lFormTrigger
                && (lTriggerCfg.Value<bool?>("onlyTopScore") ?? false))
            {
                bool lTop = false;
                try { lTop = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload).Value<bool?>("topScore") ?? false; } catch { }
                if (!lTop) return;
            }

            // a journey may be tuned to one retention reason; a journey with none chosen is fed by every hit
            if (aAutomation.TriggerType == AutomationTriggerType.RetentionStatusReached
                || aAutomation.TriggerType == AutomationTriggerType.RetentionStatusChanged)
            {
                string lReason = lTriggerCfg.Value<string>("reason");
                // The payload lists reasons separated by commas; each is trimmed and compared
                // without case, so a journey set to 'injury' matches reasons 'price, Injury'.
                if (!string.IsNullOrEmpty(lReason))
                {
                    var lReasons = "";
                    try { lReasons = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload).Value<string>("reasons") ?? ""; } catch { }
                    if (!lReasons.Split(',').Any(r => string.Equals(r.Trim(), lReason, StringComparison.OrdinalIgnoreCase))) return;
                }
            }

            // remaining visits: the event fires when the count crosses the configured threshold;
            // with scope "total" the member's total across the (chosen) packs is tested instead
            if (aAutomation.TriggerType == AutomationTriggerType.VisitsLeftLow)
            {
                // Threshold is the node's param, else 3.
                int lThreshold = lParamFilter ?? 3;
                int? lFrom, lTo;
                try
                {
                    JObject lPayload = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload);
                    lFrom = lPayload.Value<int?>("from");
                    lTo = lPayload.Value<int?>("to");
                }
                catch
                {
                    return;
                }
                // Both from and to are needed; without them no entry.
                if (!lFrom.HasValue || !lTo.HasValue) return;
                // With scope 'total' the payload's per-pack numbers are replaced by totals across
                // the chosen packs; test events keep the payload numbers.
                if (!lTestEvent && string.Equals(lTriggerCfg.Value<string>("scope"), "total", StringComparison.OrdinalIgnoreCase))
                {
                    // Example: the event went 6→4 on one pack, so 2 were drawn; if the total after
                    // this event is 5, the check below sees 7→5.
                    int lMaxDrawn = lFrom.Value - lTo.Value;
                    lTo = VisitsLeftTotalAfter(aOwnerId, aEvent, VisitsProductFilter(lTriggerCfg));
                    lFrom = lTo + lMaxDrawn;
                }
                // The count must cross the threshold, to ≤ threshold < from. With threshold 3: 5→3
                // enrols, 3→2 does not (it was already at 3), 6→4 does not.
                if (lTo.Value > lThreshold || lThreshold >= lFrom.Value) return;
            }

            // lifetime points: the event must cross the configured step
            if (aAutomation.TriggerType == AutomationTriggerType.PointsThresholdReached)
            {
                // Step is the node's param, else 100.
                int lStep = lParamFilter ?? 100;
                try
                {
                    JObject lPayload = JObject.Parse(string.IsNullOrEmpty(aEvent.Payload) ? "{}" : aEvent.Payload);
                    int? lFrom = lPayload.Value<int?>("from");
                    int? lTo = lPayload.Value<int?>("to");
                    // The step must be crossed, from < step ≤ to: with step 100, 90→120 enrols and
                    // 100→130 does not.
                    if (!lFrom.HasValue || !lTo.HasValue || lFrom.Value >= lStep || lStep > lTo.Value) return;
                }
                catch
                {
                    return;
                }
            }

            // Decides the reservation filters and the count check just below, the reference id,
            // the context seeding and the trigger label. Member-level reservation triggers skip
            // ReservationMatches because they are about the whole record, and test events skip
            // both checks.
            bool lReservationTrigger = AutomationReservationEvents.IsReservationTrigger(aAutomation.TriggerType);

            // the reservation fields a journey filters on must match this payload
            if (!lTestEvent && lReservationTrigger && !AutomationReservationEvents.IsMemberLevel(aAutomation.TriggerType)
                && !ReservationMatches(lTriggerCfg, aAutomation.TriggerType, aEvent.Payload)) return;

            // the count triggers enrol only at the configured count
            if (!lTestEvent && lReservationTrigger && !CountMatches(lEffectiveOwnerId, lTriggerCfg, aAutomation.TriggerType, aEvent.MemberId, aEvent.Payload, Now))
            {
                return;
            }

            // a failed payment only counts while the subscription still has a balance open
            if (aAutomation.TriggerType == AutomationTriggerType.PaymentFailed
                && !PaymentStillOpen(aEvent.Payload)) return;

            // an expiry journey may skip members whose membership renews by itself
            if (aAutomation.TriggerType == AutomationTriggerType.MembershipExpiring
                && (lTriggerCfg.Value<bool?>("skipAutoRenew") ?? false)
                && RenewsAutomatically(aEvent.MemberId, VisitsProductFilter(lTriggerCfg)))
            {
                return;
            }

            // Force comes from a manual enrolment carrying force, or from any test event; it skips
            // the re-entry check and the journey-group priority, but not the in-progress check or
            // the daily cap.
            bool lForce = (aEvent.TriggerType == AutomationTriggerType.ManualEnrollment
                          && PayloadForce(aEvent.Payload)) || lTestEvent;

            // Without a setting a subject enters a journey once.
            string lReentry = lTriggerCfg.Value<string>("reentry") ?? "once";
            if (lReentry != "every" && !lForce)
            {
                // GetLastEntry ignores declined (status 4) runs and runs from before the member
                // row's creation date, so a recorded skip does not count as an entry.
                DateTime? lLast = GetLastEntry(lEffectiveOwnerId, aAutomation.AutomationId, aEvent.MemberId, aEvent.SaleId, lGroupWide);
                if (lLast != null)
                {
                    if (lReentry == "once")
                    {
                        return;
                    }
                    // Example with 30 days: an entry 10 days ago blocks until 20 more days have
                    // passed.
                    int lCooldown = lTriggerCfg.Value<int?>("cooldown") ?? 30;
                    if (lLast.Value.AddDays(lCooldown) > Now)
                    {
                        return;
                    }
                }
            }

            // the reference the run is tied to: the reservation, or the lead appointment
            int lStepId = aAutomation.TriggerType == AutomationTriggerType.LeadAppointmentBeforeStart
                ? AutomationLeadAppointments.SaleStepId(aEvent.Payload) : 0;
            // The reference is the reservation id for reservation triggers, the appointment step
            // id for lead appointments, and null otherwise. With a reference, only an open run for
            // that same reservation or appointment blocks, so one member can be in the journey for
            // two bookings at once.
            int? lRefId = lReservationTrigger ? ReservationId(aEvent.Payload)
                : lStepId > 0 ? (int?)lStepId : null;

            // a run already in progress for the same subject (and reference) blocks a second entry
            if (HasRunInProgress(lEffectiveOwnerId, aAutomation.AutomationId, aEvent.MemberId, aEvent.SaleId, lRefId, lGroupWide))
            {
                return;
            }

            if (aAutomation.MaxEntriesPerDay > 0)
            {
                // Counts runs of this journey entered since midnight, declined ones excluded; for
                // a group-wide journey the count spans every owner.
                int lToday = CountEntriesSince(lEffectiveOwnerId, aAutomation.AutomationId, Now.Date, lGroupWide);
                if (lToday >= aAutomation.MaxEntriesPerDay)
                {
                    return;
                }
            }

            // segment filter: conditions other than the trigger itself decide whether the event enrols the member
            if (!lLead && !lTestEvent && (lTriggerCfg.Value<string>("audience") ?? "all") == "segment")
            {
                // Lead and test events skip the segment; the facts are loaded from the effective
                // owner.
                AutomationMemberFacts lFacts = mEvaluator.LoadFacts(lEffectiveOwnerId, aEvent.MemberId);
                if (!mEvaluator.Evaluate(lTriggerCfg.Value<JArray>("segment"), lTriggerCfg.Value<string>("segmentLogic") ?? "AND", lFacts))
                {
                    return;
                }
            }

            // journey priority within a journey group: a member is in one journey per group;
            // an equal or higher priority run blocks the entry, lower ones are closed as replaced
            if (aAutomation.JourneyGroup > 0 && !lForce && !lLead)
            {
                // Open runs of the member in other journeys of the same group, under the effective
                // owner.
                List<GroupRun> lOpen = GetRunningGroupRuns(lEffectiveOwnerId, aAutomation.JourneyGroup, aAutomation.AutomationId, aEvent.MemberId);
                // The highest blocker at or above this journey's priority wins. Example at
                // priority 5: open runs at 3 and 7 → the one at 7 blocks; an open run at 3 alone →
                // it is closed as replaced and the entry goes on.
                GroupRun lBlocker = lOpen.Where(r => r.Priority >= aAutomation.Priority)
                    .OrderByDescending(r => r.Priority).FirstOrDefault();
                if (lBlocker != null)
                {
                    // The only gate that records its refusal, so the member's timeline shows why
                    // the journey was not entered.
                    InsertSkippedRun(lEffectiveOwnerId, aAutomation, aEvent.MemberId, lTrigger?.Id ?? "",
                        $"Skipped: the member is already in '{lBlocker.Name}' (same journey group, " +
                        (lBlocker.Priority == aAutomation.Priority ? "equal" : "higher") + " priority)");
                    return;
                }
                // Lower runs are closed before the insert, so the member is never shown in two
                // journeys of the group once the new run exists.
                foreach (GroupRun lLower in lOpen)
                {
                    AutomationEventHub.CloseRunReplaced(ConnectedUser, lEffectiveOwnerId, aEvent.MemberId, lLower.RunId, lLower.VersionId, aAutomation.Name);
                }
            }

            // The insert repeats the in-progress check under UPDLOCK/HOLDLOCK and returns 0 when
            // another worker inserted first, so the check above is a fast path and this insert is
            // what decides.
            int lRunId = InsertRun(lEffectiveOwnerId, aAutomation.AutomationId, aAutomation.LiveVersionId, aEvent.MemberId, lTrigger?.Id ?? "", aEvent.SaleId, lRefId, lGroupWide);
            if (lRunId <= 0)
            {
                return;
            }
            // The context is seeded after the insert in separate reads and writes; a failure is
            // logged and the run stays without that context.
            if (lReservationTrigger && !string.IsNullOrEmpty(aEvent.Payload))
            {
                try
                {
                    JObject lCtx = LoadRunContext(lRunId);
                    // Stored under 'reservation', where ExecuteMessageStep, ApplyReservationCodes
                    // and ResolveWaitUntil look for the reservation.
                    lCtx["reservation"] = JObject.Parse(aEvent.Payload);
                    SaveRunContext(lRunId, lCtx);
                }
                catch (Exception lError) { InsertLoggingError(lError, "TryEnter", ""); }
            }
            if (lStepId > 0)
            {
                // the appointment codes read the time and the staff member from this payload
                try
                {
                    JObject lCtx = LoadRunContext(lRunId);
                    // Stored under 'appointment', where ExecuteMessageStep and
                    // ApplyAppointmentCodes read the appointment id.
                    lCtx["appointment"] = JObject.Parse(aEvent.Payload);
                    SaveRunContext(lRunId, lCtx);
                }
                catch (Exception lError) { InsertLoggingError(lError, "TryEnter", ""); }
            }
            if (lFormTrigger && !string.IsNullOrEmpty(aEvent.Payload))
            {
                // carry the submission through, so the form answer codes read the right row
                try
                {
                    int? lSubmission = JObject.Parse(aEvent.Payload).Value<int?>("submissionId");
                    // A missing, null or non-positive submission id leaves the context untouched.
                    if (lSubmission > 0)
                    {
                        JObject lCtx = LoadRunContext(lRunId);
                        lCtx["formSubmissionId"] = lSubmission;
                        SaveRunContext(lRunId, lCtx);
                    }
                }
                catch (Exception lError) { InsertLoggingError(lError, "TryEnter", ""); }
            }
            // The trigger row names the event type, marks test or forced entries, and adds a
            // reservation or appointment label when the run has one.
            LogRunStep(lEffectiveOwnerId, lRunId, lTrigger?.Id ?? "", "trigger", AutomationRunStepStatus.Done,
                "Entered: " + aEvent.TriggerType
                + (lTestEvent ? " (test event)" : lForce ? " (restart requested by an employee)" : "")
                + (lReservationTrigger ? ReservationLabel(aEvent.Payload)
                   : lStepId > 0 ? AppointmentLabel(aEvent.Payload) : ""));
        }

        // the appointment the event was raised for, readable on the staff screens
        private static string AppointmentLabel(string aPayload)
        {
            try
            {
                JObject lP = JObject.Parse(aPayload);
                string lStart = DateTime.TryParse(lP.Value<string>("startsAt"), out DateTime lDt) ? lDt.ToString("dd/MM HH:mm") : "";
                // SaleStepId is given the parsed object; a payload that does not parse gives an
                // empty label.
                return " (appointment " + AutomationLeadAppointments.SaleStepId(lP) + ": " + lStart + ")";
            }
            catch { return ""; }
        }

        /// <summary>
        /// One open run of the member in another journey of the same group, as GetRunningGroupRuns
        /// reads it.
        /// </summary>
        private class GroupRun
        {
            public int RunId;
            public int VersionId;
            public int Priority;
            public string Name;
        }

        // the member's open runs sharing a journey group (any automation of the group)
        private List<GroupRun> GetRunningGroupRuns(int aOwnerId, int aJourneyGroup, int aAutomationId, int aMemberId)
        {
            // Only runs with status 0, and never the journey being entered, so its own open run
            // cannot block or be replaced here.
            var lResult = new List<GroupRun>();
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"
SELECT r.run_id, r.version_id, a.priority, a.name
FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE r.owner_id = @owner_id AND r.member_id = @member_id AND r.status = 0
  AND a.journey_group = @journey_group AND a.automation_id <> @automation_id", lConn))
            {
                lCmd.CommandTimeout = 120;
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@member_id", aMemberId);
                lCmd.Parameters.AddWithValue("@journey_group", aJourneyGroup);
                lCmd.Parameters.AddWithValue("@automation_id", aAutomationId);
                using SqlDataReader lReader = lCmd.ExecuteReader();
                while (lReader.Read())
                {
                    // Priority is read with GetByte, so the priority and journey_group columns
                    // have to be stored as a single byte for these readers to work.
                    lResult.Add(new GroupRun
                    {
                        RunId = lReader.GetInt32(0),
                        VersionId = lReader.GetInt32(1),
                        Priority = lReader.GetByte(2),
                        Name = lReader.GetString(3)
                    });
                }
            }
            return lResult;
        }

        // Records a declined entry as a closed run with one trigger row, so it surfaces as
        // declined on the member's timeline.
        private void InsertSkippedRun(int aOwnerId, ActiveAutomation aAutomation, int aMemberId, string aTriggerNodeId, string aReason)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
DECLARE @run TABLE (run_id int);

INSERT INTO Automation.STAUTOMATIONRUN (owner_id, automation_id, version_id, member_id, status, current_node, entered_on, finished_on, exit_reason)
OUTPUT inserted.run_id INTO @run
VALUES (@owner_id, @automation_id, @version_id, @member_id, 4, @node_id, @now, @now, LEFT(@reason, 200));

INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
SELECT @owner_id, run_id, @node_id, 'trigger', @now, 3, @reason FROM @run;", lConn);
            // Writes the declined run with status 4, already finished, exit_reason cut to 200
            // characters, and one trigger step row with status 3 carrying the full reason.
            // GetLastEntry and CountEntriesSince exclude status 4 runs, so a declined entry
            // neither counts as an entry nor uses the daily cap.
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@automation_id", aAutomation.AutomationId);
            lCmd.Parameters.AddWithValue("@version_id", aAutomation.LiveVersionId);
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            lCmd.Parameters.AddWithValue("@node_id", aTriggerNodeId);
            lCmd.Parameters.AddWithValue("@now", Now);
            // The reason is cut to 500 characters before it reaches the step row.
            lCmd.Parameters.AddWithValue("@reason", aReason.Length > 500 ? aReason.Substring(0, 500) : aReason);
            lCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// True only for a payload whose force value is true; missing, false, non-boolean values
        /// and bad JSON all give false.
        /// </summary>
        private static bool PayloadForce(string aPayload)
        {
            // only a payload that actually carries the flag; a normal trigger payload has none
            if (string.IsNullOrEmpty(aPayload))
            {
                return false;
            }
            try
            {
                return JObject.Parse(aPayload).Value<bool?>("force") == true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Advances every run whose wake-up time has passed. Wait steps put a run to sleep and the next call picks it up.</summary>
        public int ProcessDueRuns(int aOwnerId)
        {
            // Up to 500 runs per owner per call; the claim has already moved each one's
            // next_run_on five minutes out.
            List<DueRun> lRuns = ClaimDueRuns(aOwnerId, 500);
            if (lRuns.Count == 0)
            {
                return 0;
            }

            // Settings are loaded once and shared by every run in this batch.
            AutomationSettings lSettings = AutomationSettings.Load(ConnectedUser, aOwnerId);
            // Runs keep the version they entered on, so runs of an older version go on with that
            // flow; each version is parsed once per batch.
            var lVersionCache = new Dictionary<int, AutomationFlow>();
            // The owner's live journeys plus the group-wide ones, keyed by id.
            var lAutomationCache = GetActiveAutomations(aOwnerId).ToDictionary(a => a.AutomationId);

            foreach (DueRun lDueRun in lRuns)
            {
                try
                {
                    if (!lAutomationCache.TryGetValue(lDueRun.AutomationId, out ActiveAutomation lAutomation))
                    {
                        // not live any more: leave it in place (its next_run_on was just pushed five minutes out)
                        continue;
                    }
                    if (!lVersionCache.TryGetValue(lDueRun.VersionId, out AutomationFlow lFlow))
                    {
                        lFlow = AutomationFlow.Parse(GetVersionFlowJson(lDueRun.VersionId));
                        lVersionCache[lDueRun.VersionId] = lFlow;
                    }
                    AdvanceRun(aOwnerId, lAutomation, lDueRun, lFlow, lSettings);
                }
                catch (Exception lError)
                {
                    // Any exception marks the run Failed with an exit reason that points to the
                    // error log; the remaining runs of the batch still advance.
                    ConnectedUser.InsertLoggingError(lError, false, "ProcessDueRuns", $"run_id {lDueRun.RunId}");
                    UpdateRunState(lDueRun.RunId, AutomationRunStatus.Failed, lDueRun.CurrentNode, null, "Engine error, see the club error log");
                }
            }
            // Counts claimed runs, including those skipped or failed above.
            return lRuns.Count;
        }

        /// <summary>
        /// Walks the flow from the run's current node, persisting progress after each step; the
        /// member facts are loaded on first use and shared across hops until a step clears them.
        /// </summary>
        private void AdvanceRun(int aOwnerId, ActiveAutomation aAutomation, DueRun aRun, AutomationFlow aFlow, AutomationSettings aSettings)
        {
            string lCurrentNodeId = aRun.CurrentNode;
            AutomationMemberFacts lFacts = null;

            for (int lHop = 0; lHop < MaxHopsPerWake; lHop++)
            {
                // No further node means the flow has run out, and the run completes at the node it
                // has reached.
                AutomationFlowNode lNextNode = NextNode(aFlow, lCurrentNodeId, aOwnerId, aRun, ref lFacts);
                if (lNextNode == null)
                {
                    UpdateRunState(aRun.RunId, AutomationRunStatus.Completed, lCurrentNodeId, null, null);
                    return;
                }

                // The node executed is the child of the current node, never the current node
                // itself.
                StepOutcome lOutcome = ExecuteStep(aOwnerId, aAutomation, aRun, lNextNode, aSettings, ref lFacts);
                switch (lOutcome.Kind)
                {
                    case StepOutcomeKind.Continue:
                        // Progress is saved after each hop with next_run_on set to Now, so a crash
                        // later in this wake resumes from the last finished step.
                        lCurrentNodeId = lNextNode.Id;
                        UpdateRunState(aRun.RunId, AutomationRunStatus.InProgress, lCurrentNodeId, Now, null);
                        break;
                    case StepOutcomeKind.WaitUntil:
                        // A wait saves the wait node itself as the current node, so the next wake
                        // goes on with its child.
                        UpdateRunState(aRun.RunId, AutomationRunStatus.InProgress, lNextNode.Id, lOutcome.WakeAt, null);
                        return;
                    case StepOutcomeKind.Retry:
                        // A retry keeps the previous node as current, so the next wake executes
                        // this same step again, with all its checks.
                        UpdateRunState(aRun.RunId, AutomationRunStatus.InProgress, lCurrentNodeId, lOutcome.WakeAt, null);
                        return;
                    case StepOutcomeKind.Complete:
                        // An end step completes the run at the end node.
                        UpdateRunState(aRun.RunId, AutomationRunStatus.Completed, lNextNode.Id, null, null);
                        return;
                }
            }
            // Reached only after MaxHopsPerWake steps that all continued.
            UpdateRunState(aRun.RunId, AutomationRunStatus.Failed, lCurrentNodeId, null, "Step limit per wake exceeded");
            LogRunStep(aOwnerId, aRun.RunId, lCurrentNodeId, "engine", AutomationRunStepStatus.Failed,
                "More than " + MaxHopsPerWake + " steps without a wait; the flow looks like a loop.");
        }

        private AutomationFlowNode NextNode(AutomationFlow aFlow, string aCurrentNodeId, int aOwnerId, DueRun aRun, ref AutomationMemberFacts aFacts)
        {
            // GetNode returns null for a node edited away; ChildOf is then asked for the child of
            // the missing id.
            AutomationFlowNode lCurrent = aFlow.GetNode(aCurrentNodeId);
            if (lCurrent == null)
            {
                // the current node vanished from the flow (edited away)
                return aFlow.ChildOf(aCurrentNodeId);
            }
            if (lCurrent.Type == "condition")
            {
                // A lead has no member facts, so every condition sends a lead down the No branch.
                if (aRun.IsLead)
                {
                    return aFlow.ChildOnBranch(aCurrentNodeId, "No");
                }
                // Facts are loaded lazily and handed back through ref, so later hops in the same
                // wake reuse them.
                if (aFacts == null)
                {
                    aFacts = mEvaluator.LoadFacts(aOwnerId, aRun.MemberId);
                }
                bool lYes = mEvaluator.Evaluate(lCurrent.Cfg?.Value<JArray>("rules"), lCurrent.Cfg?.Value<string>("logic") ?? "AND", aFacts);
                return aFlow.ChildOnBranch(aCurrentNodeId, lYes ? "Yes" : "No");
            }
            // Every node other than a condition has a single child.
            return aFlow.ChildOf(aCurrentNodeId);
        }

        private StepOutcome ExecuteStep(int aOwnerId, ActiveAutomation aAutomation, DueRun aRun, AutomationFlowNode aNode, AutomationSettings aSettings, ref AutomationMemberFacts aFacts)
        {
            JObject lCfg = aNode.Cfg ?? new JObject();

            // A step type a lead cannot take is logged as skipped and the flow goes on.
            if (aRun.IsLead && !AutomationStepTypes.LeadSteps.Contains(aNode.Type))
            {
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                    $"Step type '{aNode.Type}' is not available for a lead");
                return StepOutcome.Continue();
            }

            switch (aNode.Type)
            {
                case "end":
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done, "Journey completed");
                    return StepOutcome.Complete();

                case "wait":
                {
                    // Days may be fractional, 1 by default; 0.5 wakes twelve hours later.
                    double lDays = lCfg.Value<double?>("days") ?? 1;
                    DateTime lWake = Now.AddDays(lDays);
                    // With atTime the wake snaps to that clock time on the wake day, and moves a
                    // day on if that is not after now. Example at 15:00: days 1 with 09:00 wakes
                    // tomorrow at 09:00; days 0 with 09:00 gives today 09:00, already past, so
                    // also tomorrow 09:00.
                    if (AutomationGuard.TryParseTime(lCfg.Value<string>("atTime"), out TimeSpan lClock))
                    {
                        lWake = lWake.Date.Add(lClock);
                        if (lWake <= Now)
                        {
                            lWake = lWake.AddDays(1);
                        }
                    }
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Waiting,
                        $"Waiting {lDays} day(s), until {lWake:dd/MM HH:mm}");
                    return StepOutcome.Wait(lWake);
                }

                case "wait_until":
                {
                    // The moment may be null when the anchor is missing; a past or missing moment
                    // never waits.
                    DateTime? lUntil = ResolveWaitUntil(lCfg, aOwnerId, aRun, ref aFacts);
                    if (lUntil == null || lUntil.Value <= Now)
                    {
                        // ifPassed only changes the logged status; in both cases the flow
                        // continues with the next node.
                        bool lPast = lUntil != null;
                        string lTimeoutBranch = lCfg.Value<string>("ifPassed") ?? "SkipStep";
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type,
                            lTimeoutBranch == "SkipStep" ? AutomationRunStepStatus.Skipped : AutomationRunStepStatus.Done,
                            lPast ? "The date had already passed" : "No anchor date for this member");
                        return StepOutcome.Continue();
                    }
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Waiting,
                        "Waiting until " + lUntil.Value.ToString("yyyy-MM-dd HH:mm"));
                    return StepOutcome.Wait(lUntil.Value);
                }

                case "condition":
                {
                    // ExecuteStep only logs the result; the branch is chosen by NextNode on the
                    // next hop, which evaluates the same rules again against the same cached
                    // facts.
                    if (aFacts == null)
                    {
                        aFacts = mEvaluator.LoadFacts(aOwnerId, aRun.MemberId);
                    }
                    bool lYes = mEvaluator.Evaluate(lCfg.Value<JArray>("rules"), lCfg.Value<string>("logic") ?? "AND", aFacts);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        lYes ? "Rule matched: Yes" : "Rule matched: No");
                    return StepOutcome.Continue();
                }

                case "sms":
                case "push":
                case "email":
                    return ExecuteMessageStep(aOwnerId, aAutomation, aRun, aNode, aSettings);

                case "agent":
                    return ExecuteAgentStep(aOwnerId, aAutomation, aRun, aNode, aSettings, ref aFacts);

                case "sub":
                case "actioncode":
                case "badge":
                case "voucher":
                case "workout":
                case "points":
                    return ExecuteGrantStep(aOwnerId, aAutomation, aRun, aNode);

                case "tag":
                {
                    // A blank tag is skipped rather than stored.
                    string lTag = (lCfg.Value<string>("tag") ?? "").Trim();
                    string lMode = lCfg.Value<string>("mode") ?? "add";
                    if (lTag == "")
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "No tag configured");
                        return StepOutcome.Continue();
                    }
                    // No expireDays stores no expiry; on a tag the member already has this also
                    // clears the old expiry.
                    int? lExpireDays = lCfg.Value<int?>("expireDays");
                    ApplyTag(aOwnerId, aRun.MemberId, lTag, lMode == "remove", lExpireDays);
                    // Clearing the facts makes the next condition reload them and see the changed
                    // tag.
                    aFacts = null; // conditions in the same run may read the new tag
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        (lMode == "remove" ? "Removed tag '" : "Added tag '") + lTag + "'");
                    return StepOutcome.Continue();
                }

                case "notify_staff":
                {
                    int lEmpId = lCfg.Value<int?>("empId") ?? 0;
                    // A missing or unknown empId skips the step.
                    Employee lEmployee = lEmpId > 0 ? ConnectedUser.Employees.FindById(lEmpId) : null;
                    if (lEmployee == null)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "No staff member configured");
                        return StepOutcome.Continue();
                    }
                    // A lead's text is filled from the sale record, and the raw text is used when
                    // the lead no longer loads; a member's text is filled from the member.
                    string lText = aRun.IsLead
                        ? (LoadLead(aRun.SaleId)?.ReplaceWithMemberInfo(lCfg.Value<string>("text") ?? "") ?? lCfg.Value<string>("text") ?? "")
                        : new Member(ConnectedUser, aRun.MemberId).ReplaceWithMemberInfo(lCfg.Value<string>("text") ?? "");
                    ConnectedUser.NotificationFactory.AddEmployee(lEmployee, lText, aAutomation.Name, null, false, null, Notifications.NotificationType.TextNotification, null, null, "");
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done, "Notified " + lEmployee.FullName);
                    return StepOutcome.Continue();
                }

                case "assign_staff":
                {
                    // one task per run and node
                    int lEmpId = lCfg.Value<int?>("empId") ?? 0;
                    Employee lEmployee = lEmpId > 0 ? ConnectedUser.Employees.FindById(lEmpId) : null;
                    if (lEmployee == null)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "No staff member configured");
                        return StepOutcome.Continue();
                    }
                    // HasStepDone looks for a status 0 step row of this run and node; a step
                    // reached again after it succeeded continues without a new task or log row.
                    if (HasStepDone(aRun.RunId, aNode.Id))
                    {
                        return StepOutcome.Continue();
                    }
                    string lTaskBody;
                    string lTel, lGsm, lMail;
                    if (aRun.IsLead)
                    {
                        Sales.Sale lSale = LoadLead(aRun.SaleId);
                        if (lSale == null)
                        {
                            LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The lead no longer exists");
                            return StepOutcome.Continue();
                        }
                        lTaskBody = lSale.FullName + " (lead): " + lSale.ReplaceWithMemberInfo(lCfg.Value<string>("text") ?? "");
                        lTel = lSale.TelephoneNumber; lGsm = lSale.MobileNumber; lMail = lSale.EmailAddress;
                    }
                    else
                    {
                        Member lMember = new Member(ConnectedUser, aRun.MemberId);
                        lTaskBody = lMember.ReplaceWithMemberInfo(lCfg.Value<string>("text") ?? "");
                        lTel = lMember.TelephoneNumber; lGsm = lMember.MobileNumber; lMail = lMember.EmailAddress;
                    }
                    // the contact details go on the task
                    var lContact = new System.Collections.Generic.List<string>();
                    if (!string.IsNullOrWhiteSpace(lTel)) lContact.Add("Tel: " + lTel.Trim());
                    if (!string.IsNullOrWhiteSpace(lGsm)) lContact.Add("GSM: " + lGsm.Trim());
                    if (!string.IsNullOrWhiteSpace(lMail)) lContact.Add("E-mail: " + lMail.Trim());
                    // The returned moment is the task's time, which the log row shows.
                    DateTime lWhen = new TaskOverviewFactory(ConnectedUser).CreateSystemTask(lEmployee.Id, lTaskBody,
                        string.Join(Environment.NewLine, lContact), aRun.MemberId, "Automation: " + aAutomation.Name, aOwnerId, 15);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        "Task created for " + lEmployee.FullName + " on " + lWhen.ToString("dd/MM/yyyy HH:mm"));
                    return StepOutcome.Continue();
                }

                default:
                    // An unknown step type is logged as skipped and the flow continues, so one
                    // unsupported node does not stop the run.
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        $"Step type '{aNode.Type}' is not supported by this engine version");
                    return StepOutcome.Continue();
            }
        }

        // the agent step: open the member's conversation once per run and node, then check
        // back every poll interval until it ends or the no-reply timeout passes
        private StepOutcome ExecuteAgentStep(int aOwnerId, ActiveAutomation aAutomation, DueRun aRun, AutomationFlowNode aNode, AutomationSettings aSettings, ref AutomationMemberFacts aFacts)
        {
            // Opens at most one conversation per run and node, then checks back every
            // AgentPollMinutes until it ends or the no-reply timeout passes.
            JObject lCfg = aNode.Cfg ?? new JObject();
            AgentThreadStore lStore = new AgentThreadStore(ConnectedUser);
            ReactivationAgent lAgent = new ReactivationAgent(ConnectedUser);
            // A thread found for the run but opened by another node counts as none, so a second
            // agent node in the same flow opens its own conversation.
            AgentThread lThread = lStore.FindByRun(aRun.RunId);
            if (lThread != null && lThread.NodeId != aNode.Id)
            {
                lThread = null;
            }
            if (lThread == null)
            {
                // Needs WhatsApp or an SMS provider; without either the step is skipped.
                if (!ConnectedUser.WhatsAppFactory.IsConfigured(aOwnerId) && !CanSendSms(aOwnerId))
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        "Skipped: this club has no WhatsApp number and no SMS provider connected",
                        "Commercial");
                    // The facts are cleared on every exit that moves on to the next node, so later
                    // conditions reload them.
                    aFacts = null;
                    return StepOutcome.Continue();
                }
                // The same budget check the SMS step uses, on this journey's monthly ceiling; a
                // non-null reason skips the step.
                string lBudget = mGuard.GetBudgetReason(aSettings, aOwnerId, aAutomation.AutomationId, aAutomation.MonthlySpendCeiling, Now, aAutomation.IsGroupWide);
                if (lBudget != null)
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, lBudget, "Commercial");
                    aFacts = null;
                    return StepOutcome.Continue();
                }
                // Agent conversations count as commercial and never skip the quiet hours; a held
                // step retries this node at the returned moment.
                DateTime? lHeld = mGuard.DelayForQuietHours(aSettings, "Commercial", Now, false);
                if (lHeld != null)
                {
                    return StepOutcome.Retry(lHeld.Value);
                }
                // The channel defaults to 'auto'; lFailure carries the reason when no thread is
                // opened.
                lThread = lAgent.OpenThread(aOwnerId, aRun.MemberId, lCfg.Value<string>("channel") ?? "auto",
                    aAutomation.AutomationId, aAutomation.Name, aRun.RunId, aNode.Id, out string lFailure, false);
                if (lThread == null)
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        lFailure ?? "Could not open the conversation", "Commercial");
                    aFacts = null;
                    return StepOutcome.Continue();
                }
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Sent,
                    "Opened a " + (lThread.Channel == AgentChannel.WhatsApp ? "WhatsApp" : "sms") + " conversation",
                    "Commercial");
                // Retry keeps the run on the previous node, so the next wake re-enters this step
                // and finds the thread it just opened.
                return StepOutcome.Retry(Now.AddMinutes(AgentPollMinutes));
            }
            if (lThread.IsOpen && lThread.Outcome == AgentOutcome.None)
            {
                // The node's timeoutDays wins over the club's agent setting for no-reply days.
                int lTimeout = lCfg.Value<int?>("timeoutDays") ?? AgentSettings.Load(ConnectedUser, aOwnerId).NoReplyDays;
                // The last exchange is the latest inbound message, else the latest outbound one,
                // else the opening. Example with 3 days: an inbound reply 2 days ago polls again
                // in 30 minutes; 4 days ago the thread is closed as NoReply.
                DateTime lLastExchange = lThread.LastInboundOn ?? lThread.LastOutboundOn ?? lThread.OpenedOn;
                if (lLastExchange.AddDays(lTimeout) > Now)
                {
                    return StepOutcome.Retry(Now.AddMinutes(AgentPollMinutes));
                }
                lStore.Close(lThread, AgentOutcome.NoReply, "No reply within " + lTimeout + " day(s)");
            }
            // Reached for a thread closed here or earlier by any route; its outcome and close
            // reason go into the log and the flow moves on.
            LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                "Conversation ended: " + lThread.Outcome + (string.IsNullOrEmpty(lThread.CloseReason) ? "" : " (" + lThread.CloseReason + ")"));
            aFacts = null;
            return StepOutcome.Continue();
        }

        // whether the sending owner has an SMS provider key, cached per runner
        private readonly Dictionary<int, bool> mSmsConnected = new Dictionary<int, bool>();

        /// <summary>
        /// The cache is keyed by the sending owner that ResolveSendingOwner returns, so owners that
        /// send through the same account share one lookup per runner instance.
        /// </summary>
        private bool CanSendSms(int aOwnerId)
        {
            int lSendingOwner = Integrations.SMS.SMSFactory.ResolveSendingOwner(ConnectedUser, aOwnerId);
            if (mSmsConnected.TryGetValue(lSendingOwner, out bool lCached)) return lCached;
            string lKey;
            // The database value is read first; if that throws, the parameter lookup without the
            // database read is used instead.
            try { lKey = ConnectedUser.Parameters.GetParameterValueFromDatabase("SMS_API_KEY", lSendingOwner); }
            catch { lKey = ConnectedUser.Parameters.GetParameterValue("SMS_API_KEY", lSendingOwner, false); }
            // Any non-blank key counts as connected.
            lCached = (lKey ?? "").Trim().Length > 0;
            mSmsConnected[lSendingOwner] = lCached;
            return lCached;
        }

        /// <summary>
        /// Sends one email, SMS or push for a member or lead after the checks in order: provider,
        /// appointment still ahead, quiet hours, consent, rest period between journeys, per-member
        /// caps and SMS budget. Holds and deferrals return Retry, so every check runs again on the
        /// next wake.
        /// </summary>
        private StepOutcome ExecuteMessageStep(int aOwnerId, ActiveAutomation aAutomation, DueRun aRun, AutomationFlowNode aNode, AutomationSettings aSettings)
        {
            JObject lCfg = aNode.Cfg ?? new JObject();
            // The category drives consent, quiet hours and caps; without one a step counts as
            // ServiceOperational.
            string lCategory = lCfg.Value<string>("category") ?? "ServiceOperational";

            // a club without a connected SMS provider never gets journey texts
            if (aNode.Type == "sms" && !CanSendSms(aOwnerId))
            {
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                    "Skipped: this club has no SMS provider connected", lCategory);
                return StepOutcome.Continue();
            }

            // Delivered even in the quiet hours: when the node asks for it, when the trigger type
            // is one AlwaysDelivers names, and for lead appointment reminders.
            bool lAlwaysDeliver = lCfg.Value<bool?>("alwaysDeliver") == true
                                  || AutomationReservationEvents.AlwaysDelivers(aAutomation.TriggerType)
                                  || aAutomation.TriggerType == AutomationTriggerType.LeadAppointmentBeforeStart;
            // an answer to a member's own action goes out right away within its first half hour
            if (AutomationReservationEvents.AnswersAction(aAutomation.TriggerType) && aRun.EnteredOn > DateTime.MinValue
                && (Now - aRun.EnteredOn).TotalMinutes <= 30)
            {
                // An answer to the member's own action skips the quiet hours during the first 30
                // minutes after entry; a run without an entry time (MinValue) never gets this.
                lAlwaysDeliver = true;
            }

            // appointment reminders: skipped once the appointment is gone or past
            if (aAutomation.TriggerType == AutomationTriggerType.LeadAppointmentBeforeStart)
            {
                // A run without an appointment in its context has id 0 and skips this check.
                int lAppointmentId = AutomationLeadAppointments.SaleStepId(LoadRunContext(aRun.RunId)["appointment"] as JObject);
                DateTime? lStart = lAppointmentId > 0
                    ? AutomationLeadAppointments.GetStart(ConnectedUser, lAppointmentId) : null;
                // A reminder is skipped when the appointment no longer has a start time or the
                // start is not after now.
                if (lAppointmentId > 0 && (lStart == null || lStart.Value <= Now))
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        "Skipped: the appointment was cancelled, moved or already handled", lCategory);
                    return StepOutcome.Continue();
                }
            }
            // Null means send now; otherwise the moment the quiet hours end for this category.
            DateTime? lDelayUntil = mGuard.DelayForQuietHours(aSettings, lCategory, Now, lAlwaysDeliver);

            // a reservation message is never held past the start of the reservation it is about
            if (lDelayUntil != null && AutomationReservationEvents.IsReservationTrigger(aAutomation.TriggerType))
            {
                var lRef = AutomationReservationEvents.ContextIds(LoadRunContext(aRun.RunId)["reservation"] as JObject);
                DateTime? lStart = AutomationReservationEvents.GetTimes(ConnectedUser, lRef.ResId, lRef.CalId)?.First;
                // When the hold would end at or after the reservation start, the message goes now
                // instead. Example: quiet hours until 08:00 and a class at 07:00 → sent at once,
                // and marked always-deliver so it carries the 'Automation!' sender.
                if (lStart.HasValue && lStart.Value > Now && lDelayUntil.Value >= lStart.Value)
                {
                    lDelayUntil = null;
                    lAlwaysDeliver = true;
                }
            }

            if (lDelayUntil != null)
            {
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Waiting,
                    "Held for the quiet hours until " + lDelayUntil.Value.ToString("dd/MM HH:mm"), lCategory);
                // Retry runs this step again at that moment, with every check repeated.
                return StepOutcome.Retry(lDelayUntil.Value);
            }

            Member lMember = null;
            Sales.Sale lLead = null;
            if (aRun.IsLead)
            {
                lLead = LoadLead(aRun.SaleId);
                if (lLead == null)
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The lead no longer exists", lCategory);
                    return StepOutcome.Continue();
                }
                // a lead never opted in
                if (!mGuard.HasConsent(lCategory, false))
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        "Skipped: a lead has no opt-in for commercial messages (NoConsent)", lCategory);
                    return StepOutcome.Continue();
                }
            }
            else
            {
                lMember = new Member(ConnectedUser, aRun.MemberId);
                // The member's newsletter flag is the opt-in the guard checks against the
                // category.
                if (!mGuard.HasConsent(lCategory, lMember.NewsLetter))
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        "Skipped: the member has not opted in to commercial messages (NoConsent)", lCategory);
                    return StepOutcome.Continue();
                }
            }

            // Messages tied to a date (birthday, expiry, a reservation or an appointment) are
            // exempt from the rest period, since deferring them could send them too late.
            bool lDatedTrigger = aAutomation.TriggerType == AutomationTriggerType.Birthday
                                 || aAutomation.TriggerType == AutomationTriggerType.MembershipExpiring
                                 || AutomationReservationEvents.IsReservationTrigger(aAutomation.TriggerType)
                                 || aAutomation.TriggerType == AutomationTriggerType.LeadAppointmentBeforeStart;

            // The rest period applies only to non-transactional messages, only when it is more
            // than 0 days, and not to dated triggers.
            if (lCategory != "Transactional" && aSettings.RestDaysBetweenJourneys > 0 && !lDatedTrigger)
            {
                (DateTime Sent, string Automation)? lFromOtherJourney = mGuard.GetLastMessageFromOtherJourney(
                    aOwnerId, aRun.MemberId, aAutomation.AutomationId, Now.AddDays(-aSettings.RestDaysBetweenJourneys),
                    aRun.SaleId);
                if (lFromOtherJourney != null)
                {
                    string lWhy = "'" + lFromOtherJourney.Value.Automation + "' sent this member a message on "
                        + lFromOtherJourney.Value.Sent.ToString("dd/MM HH:mm")
                        + " (rest period of " + aSettings.RestDaysBetweenJourneys + " day(s) between journeys)";
                    // Counts the earlier 'Deferred until' rows of this run and node, so deferrals
                    // for the rest period and for caps share one budget; with DefersOnCap off the
                    // count is MaxValue and the step never defers.
                    int lDeferralsSoFar = aSettings.DefersOnCap ? CountDeferrals(aRun.RunId, aNode.Id) : int.MaxValue;
                    // Example with CapDeferMaxDays 3: after 0, 1 or 2 deferrals the step defers
                    // again, after 3 it is skipped; a negative setting acts as 0.
                    if (lDeferralsSoFar < Math.Max(0, aSettings.CapDeferMaxDays))
                    {
                        // Deferred to the other journey's send time plus the rest days, and pushed
                        // out of the quiet hours if it lands in them.
                        DateTime lLaterDay = lFromOtherJourney.Value.Sent.AddDays(aSettings.RestDaysBetweenJourneys);
                        // the deferred moment must not land in the quiet hours
                        DateTime? lLaterQuiet = mGuard.DelayForQuietHours(aSettings, lCategory, lLaterDay, lAlwaysDeliver);
                        if (lLaterQuiet != null) lLaterDay = lLaterQuiet.Value;
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Waiting,
                            "Deferred until " + lLaterDay.ToString("dd/MM HH:mm") + ": " + lWhy, lCategory);
                        return StepOutcome.Retry(lLaterDay);
                    }
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        "Skipped: " + lWhy, lCategory);
                    return StepOutcome.Continue();
                }
            }

            bool lEmail = aNode.Type == "email";
            // Push messages and transactional messages are not capped.
            if (aNode.Type != "push" && lCategory != "Transactional")
            {
                string lCapReason = mGuard.GetCapReason(aSettings, aOwnerId, aRun.MemberId, lEmail, Now, aRun.SaleId);
                if (lCapReason != null)
                {
                    int lDeferralsSoFar = aSettings.DefersOnCap ? CountDeferrals(aRun.RunId, aNode.Id) : int.MaxValue;
                    if (lDeferralsSoFar < Math.Max(0, aSettings.CapDeferMaxDays))
                    {
                        // Deferred to the next cap window the guard computes.
                        DateTime lSendOn = mGuard.NextCapWindow(aSettings, Now);
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Waiting,
                            "Deferred until " + lSendOn.ToString("dd/MM HH:mm") + ": " + lCapReason.Replace("Skipped: ", ""), lCategory);
                        return StepOutcome.Retry(lSendOn);
                    }
                    // After one or more deferrals the row reads 'Skipped after N day(s) of
                    // deferral: ' followed by the reason with its own 'Skipped: ' prefix removed;
                    // without deferrals the guard's reason is logged as is.
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        (lDeferralsSoFar > 0 && lDeferralsSoFar != int.MaxValue ? "Skipped after " + lDeferralsSoFar + " day(s) of deferral: " : "")
                        + (lDeferralsSoFar > 0 && lDeferralsSoFar != int.MaxValue ? lCapReason.Replace("Skipped: ", "") : lCapReason), lCategory);
                    return StepOutcome.Continue();
                }
            }

            // Only SMS has a spend budget here; email and push go out without this check.
            if (aNode.Type == "sms")
            {
                string lBudget = mGuard.GetBudgetReason(aSettings, aOwnerId, aAutomation.AutomationId, aAutomation.MonthlySpendCeiling, Now, aAutomation.IsGroupWide);
                if (lBudget != null)
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, lBudget, lCategory);
                    return StepOutcome.Continue();
                }
            }

            // the club's button colour for the links in the email
            mButtonColor = ClubButtonColor(aOwnerId);
            // The colour set just above is read during resolution. Language comes from the lead or
            // the member; past the lead branch above, lMember is set whenever lLead is null.
            var (lSubject, lBody) = ResolveMessageContent(lCfg, aNode.Type, lLead != null ? lLead.LanguageId : lMember.LanguageId, aSettings);
            (lSubject, lBody) = ApplyRunContext(lSubject, lBody, aRun.RunId, aNode.Type == "email");
            // Empty after template, language fallback and context codes means there is nothing to
            // send; a failed template is named in the log so it is not mistaken for an empty text.
            if (lBody == "")
            {
                int lTpl = lCfg.Value<int?>("templateId") ?? 0;
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                    lTpl > 0 && aNode.Type == "email"
                        ? "Template " + lTpl + " could not be loaded and the step has no text of its own"
                        : "No message content", lCategory);
                return StepOutcome.Continue();
            }
            // The sender marks always-deliver messages; ReconcileDeliveries counts both values in
            // the outbox backlog.
            string lSentFrom = lAlwaysDeliver ? "Automation!" : "Automation";

            if (lLead != null)
            {
                // Leads take their own path: member field codes are rewritten and a lead has no
                // push.
                return SendLeadMessage(aOwnerId, aRun, aNode, lLead, (lSubject, lBody), lSentFrom, lCfg, lCategory);
            }

            int lOutboxId = 0;
            switch (aNode.Type)
            {
                case "email":
                    // Fewer than 3 characters counts as no address.
                    if ((lMember.EmailAddress ?? "").Length < 3)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The member has no email address", lCategory);
                        return StepOutcome.Continue();
                    }
                    if (!lMember.HasValidEmail)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                            "The member's email address is not valid: " + lMember.EmailAddress, lCategory);
                        return StepOutcome.Continue();
                    }
                    // The outbox id is stored on the step row, and ReconcileDeliveries later joins
                    // on it to follow the delivery.
                    lOutboxId = lMember.SendEmailQueued(lSubject, lBody, lSentFrom, lCfg.Value<int?>("templateId"));
                    if (lOutboxId <= 0)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Failed,
                            "The email could not be queued (see the club error log)", lCategory);
                        return StepOutcome.Continue();
                    }
                    break;

                case "sms":
                    // Fewer than 4 characters counts as no mobile number.
                    if ((lMember.MobileNumber ?? "").Length < 4)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The member has no mobile number", lCategory);
                        return StepOutcome.Continue();
                    }
                    // the text is plain, so the member's fields are resolved before it is queued
                    lOutboxId = lMember.SendSMSQueued(lMember.ReplaceWithMemberInfo(lBody), "", false, lSentFrom);
                    break;

                case "push":
                    // Push goes straight to the service instead of the outbox, so its row reads
                    // 'Sent to the app' and has no delivery to reconcile.
                    if (!lMember.PushNotifications)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The member switched push notifications off", lCategory);
                        return StepOutcome.Continue();
                    }
                    if (!HasAppDevice(aRun.MemberId))
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The member never logged in to the app on a device", lCategory);
                        return StepOutcome.Continue();
                    }
                    if (!lMember.SendPushMessage(lMember.ReplaceWithMemberInfo(lBody), lSubject))
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Failed,
                            "Failed: the push service did not accept the message", lCategory);
                        return StepOutcome.Continue();
                    }
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Sent, "Sent to the app", lCategory);
                    return StepOutcome.Continue();
            }

            // A row without an outbox id (id 0) is given the 'Handed to the mailer' detail by
            // ReconcileDeliveries after an hour; with an id its delivery state is followed.
            LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Sent, "Queued for delivery", lCategory, lOutboxId > 0 ? lOutboxId : (int?)null);
            return StepOutcome.Continue();
        }

        // a lead's message: only the fields the sale record carries are filled in
        private StepOutcome SendLeadMessage(int aOwnerId, DueRun aRun, AutomationFlowNode aNode, Sales.Sale aLead,
            (string Subject, string Body) aContent, string aSentFrom, JObject aCfg, string aCategory)
        {
            // member codes are rewritten to the matching lead codes
            aContent = (LeadFieldCodes(aContent.Subject), LeadFieldCodes(aContent.Body));
            // Set in both send branches below; the other step types return before reaching the
            // check.
            int lOutboxId;
            if (aNode.Type == "email")
            {
                // A lead with no address and one with an invalid address are both skipped, with
                // different log texts.
                if (!aLead.HasValidEmail)
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                        string.IsNullOrWhiteSpace(aLead.EmailAddress) ? "The lead has no email address" : "The lead's email address is not valid: " + aLead.EmailAddress, aCategory);
                    return StepOutcome.Continue();
                }
                lOutboxId = aLead.SendEmailQueued(aContent.Subject, aContent.Body, aSentFrom, aCfg.Value<int?>("templateId"));
            }
            else if (aNode.Type == "sms")
            {
                // Fewer than 4 characters counts as no mobile number, as for members.
                if ((aLead.MobileNumber ?? "").Length < 4)
                {
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The lead has no mobile number", aCategory);
                    return StepOutcome.Continue();
                }
                lOutboxId = aLead.SendSMSQueued(aContent.Body, aSentFrom);
            }
            else
            {
                // Any other step type, push included, is skipped for a lead.
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "A lead has no app", aCategory);
                return StepOutcome.Continue();
            }
            // An outbox id of 0 or less means the message was not queued.
            if (lOutboxId <= 0)
            {
                LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Failed,
                    "The message could not be queued (see the club error log)", aCategory);
                return StepOutcome.Continue();
            }
            LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Sent, "Queued for delivery", aCategory, lOutboxId);
            return StepOutcome.Continue();
        }

        /// <summary>
        /// Rewrites member codes into lead codes without case, so '[MemberFirstName]' becomes
        /// '[SALEFIRSTNAME]'; member codes without an entry in LeadFieldCodeMap stay as written. A
        /// text without '[MEMBER' is returned untouched.
        /// </summary>
        private static string LeadFieldCodes(string aText)
        {
            if (string.IsNullOrEmpty(aText) || aText.IndexOf("[MEMBER", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return aText;
            }
            foreach ((string lMember, string lSale) in LeadFieldCodeMap)
            {
                aText = System.Text.RegularExpressions.Regex.Replace(
                    aText, @"\[" + lMember + @"\]", "[" + lSale + "]",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return aText;
        }

        /// <summary>
        /// An id of 0 or less gives null without a query; a sale that fails to load with a
        /// BLException also gives null, and callers treat that as 'the lead no longer exists'.
        /// </summary>
        private Sales.Sale LoadLead(int aSaleId)
        {
            try
            {
                return aSaleId > 0 ? new Sales.Sale(ConnectedUser, aSaleId) : null;
            }
            catch (BLException)
            {
                return null;
            }
        }

        // the subscription still has a balance that needs paying, so the payment really failed
        private bool PaymentStillOpen(string aPayload)
        {
            // Without a readable subId the payment counts as still open, so the journey is entered
            // on the event alone.
            int? lSub = null;
            try { lSub = JObject.Parse(string.IsNullOrEmpty(aPayload) ? "{}" : aPayload).Value<int?>("subId"); }
            catch { /* a payload with no subscription is judged on its own facts */ }
            // The payload's subId is matched against pay_sequence; an open remainder must be above
            // 0.01, so a remainder of 0.005 counts as paid and the event does not enrol.
            if (lSub == null || lSub.Value <= 0) return true;
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
SELECT TOP 1 1 FROM Member.STMEMBERPAY
WHERE pay_sequence = @pay_sequence AND deleted IS NULL AND ISNULL(remainder, 0) > 0.01", lConnection)
            { CommandTimeout = 30 };
            lCmd.Parameters.AddWithValue("@pay_sequence", lSub.Value);
            return lCmd.ExecuteScalar() != null;
        }

        // does the member's membership (of the chosen products) renew by itself?
        private bool RenewsAutomatically(int aMemberId, List<int> aSubIds)
        {
            // The renewal predicate comes from the daily scan, so both judge auto-renewal the same
            // way; it uses @member_id and @today.
            string lSql = "SELECT CASE WHEN " + AutomationDailyScan.RenewsAutomaticallySql("@member_id", aSubIds)
                          + " THEN 1 ELSE 0 END;";
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lSql, lConn);
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            lCmd.Parameters.AddWithValue("@today", Now.Date);
            // A missing result reads as 0, which means no automatic renewal.
            return Convert.ToInt32(lCmd.ExecuteScalar() ?? 0) == 1;
        }

        // the club the member belongs to, for group-wide journeys
        private int MemberHomeOwner(int aMemberId)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand("SELECT ISNULL((SELECT owner FROM Member.STMEMBER WHERE member_id = @member_id), 0)", lConn)
            { CommandTimeout = 30 };
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            // An unknown member gives 0.
            return Convert.ToInt32(lCmd.ExecuteScalar() ?? 0);
        }

        /// <summary>
        /// The grant steps: action code, voucher, product, workout, points and badge.
        /// Idempotent per run and node: a step reached twice must not credit twice.
        /// </summary>
        private StepOutcome ExecuteGrantStep(int aOwnerId, ActiveAutomation aAutomation, DueRun aRun, AutomationFlowNode aNode)
        {
            // Grants one benefit per run and node and stores what a later message step reads,
            // under the run context keys ApplyRunContext turns into tokens.
            JObject lCfg = aNode.Cfg ?? new JObject();
            // A status 0 row of this run and node means the grant already happened; the step then
            // continues without granting again or logging.
            if (HasStepDone(aRun.RunId, aNode.Id))
            {
                return StepOutcome.Continue();
            }
            Member lMember = new Member(ConnectedUser, aRun.MemberId);
            // Loaded once; each branch adds its keys and saves the whole object back.
            JObject lContext = LoadRunContext(aRun.RunId);
            // The sender text keeps only the first 35 characters of the journey name.
            string lSentFrom = "Automation: " + (aAutomation.Name.Length > 35 ? aAutomation.Name.Substring(0, 35) : aAutomation.Name);
            string lStepType = aNode.Type;
            switch (lStepType)
            {
                case "actioncode":
                {
                    // a code the member redeems later; a later message step reads it through [AUTOMATIONCODE]
                    int lActionId = lCfg.Value<int?>("actionId") ?? 0;
                    // An unknown action, or one without a promo code, skips the step.
                    ClubAction lAction = ConnectedUser.Actions.FindById(lActionId);
                    if (lAction == null || string.IsNullOrWhiteSpace(lAction.PromoCode))
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                            "The chosen action code no longer exists or has no promo code");
                        return StepOutcome.Continue();
                    }
                    // The code and its end date become [AUTOMATIONCODE] and
                    // [AUTOMATIONCODEVALIDUNTIL]; codeName is stored next to them.
                    lContext["code"] = lAction.PromoCode;
                    lContext["codeName"] = lAction.Description;
                    if (lAction.ValidTo.HasValue) lContext["codeValidUntil"] = lAction.ValidTo.Value.ToString("yyyy-MM-dd");
                    SaveRunContext(aRun.RunId, lContext);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        $"Action code '{lAction.PromoCode}' handed to the member");
                    return StepOutcome.Continue();
                }

                case "voucher":
                {
                    // An amount of 0 or less skips the step; validMonths 0 keeps the coupon's own
                    // end date.
                    decimal lAmount = lCfg.Value<decimal?>("amount") ?? 0;
                    int lValidMonths = lCfg.Value<int?>("validMonths") ?? 0;
                    if (lAmount <= 0)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "No voucher amount configured");
                        return StepOutcome.Continue();
                    }
                    // the voucher is attributed to the member
                    Coupon lCoupon = ConnectedUser.CouponFactory.Add(lAmount, lSentFrom, "Automation: " + aAutomation.Name, null, aOwnerId, null, aRun.MemberId, null, null);
                    if (lValidMonths > 0)
                    {
                        // Valid until today plus the months: 3 months from the 10th ends on the
                        // 10th three months on.
                        lCoupon.ValidTo = Now.Date.AddMonths(lValidMonths);
                        lCoupon.Update();
                    }
                    // The key, amount and end date feed the three voucher tokens.
                    lContext["voucherCode"] = lCoupon.Key;
                    lContext["voucherAmount"] = lAmount;
                    lContext["voucherValidUntil"] = lCoupon.ValidTo.ToString("yyyy-MM-dd");
                    SaveRunContext(aRun.RunId, lContext);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        $"Gift voucher {lCoupon.Key} of {lAmount:0.00} created, valid until {lCoupon.ValidTo:dd/MM/yyyy}");
                    return StepOutcome.Continue();
                }

                case "sub":
                {
                    // free is the default; otherwise the product is sold at its catalogue price
                    bool lFree = lCfg.Value<bool?>("free") ?? true;
                    int lSubId = lCfg.Value<int?>("subId") ?? 0;
                    Subscription lSub = ConnectedUser.Subscriptions.FindSubscriptionById(lSubId);
                    if (lSub == null)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The chosen product no longer exists");
                        return StepOutcome.Continue();
                    }
                    DateTime lStart = Now.Date;
                    // The end date comes from the product's own rules, starting today.
                    DateTime? lEnd = lSub.CalculateEndDate(lStart, aOwnerId);
                    decimal lAmount = lFree ? 0 : lSub.get_Amount(true);
                    // pro rata applies only to the sold mode
                    decimal lProRata = 0;
                    // Pro rata applies only to a sold product marked ProRata, started after the
                    // 1st, whose end falls on the last day of this month. Example: started on the
                    // 10th with an end on the 31st → CalculateProRata gives the amount, and a
                    // positive pro rata sets the full amount to 0.
                    if (!lFree && lSub.ProRata && lStart.Day > 1 && lEnd.HasValue
                        && lEnd.Value.Date == new DateTime(lStart.Year, lStart.Month, DateTime.DaysInMonth(lStart.Year, lStart.Month)))
                    {
                        lProRata = lSub.CalculateProRata(lStart, 0);
                        if (lProRata > 0) lAmount = 0;
                    }
                    // When the parameter does not parse, lOnlinePurchasePayId stays 0.
                    int.TryParse(ConnectedUser.GetParameterValue("online_purchase_pay_id", 0), out int lOnlinePurchasePayId);
                    // the grant itself raises no purchase event
                    AutomationEventHub.SuppressPurchaseEvent = true;
                    ReturnModel lResult;
                    try
                    {
                        // A visit pack is added with its maximum visits in both visit arguments;
                        // any other product passes -1 for both.
                        if (lSub.SubscriptionType == SubType.VisitsLimited)
                        {
                            int lVisits = lSub.MaximumVisits ?? 0;
                            lResult = lMember.Subscriptions.AddSubscription(lSub.Id, aOwnerId, lAmount, new MemberOptions(0), lProRata, lStart, lEnd, "Automation: " + aAutomation.Name, "", lOnlinePurchasePayId, lSentFrom, false, null, lVisits, lVisits);
                        }
                        else
                        {
                            lResult = lMember.Subscriptions.AddSubscription(lSub.Id, aOwnerId, lAmount, new MemberOptions(0), lProRata, lStart, lEnd, "Automation: " + aAutomation.Name, "", lOnlinePurchasePayId, lSentFrom, false, null, -1, -1);
                        }
                    }
                    finally
                    {
                        AutomationEventHub.SuppressPurchaseEvent = false;
                    }
                    // A null result or any code other than Success logs the step as failed and
                    // moves on.
                    if (lResult == null || lResult.ReturnCode != ReturnCodes.Success)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Failed, "Failed: " + (lResult?.Message ?? "the product could not be added"));
                        return StepOutcome.Continue();
                    }
                    // the product token reads the subscription's translated description when it has one
                    lContext["product"] = lSub.DescriptionTranslation(lMember.LanguageId) is string lDescription && lDescription.Length > 0 ? lDescription : lSub.Description;
                    if (lEnd.HasValue) lContext["productValidUntil"] = lEnd.Value.ToString("yyyy-MM-dd");
                    SaveRunContext(aRun.RunId, lContext);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        "Added '" + lSub.Description + "' (" + (lFree ? "free" : lProRata > 0 ? lProRata.ToString("0.00") + " pro rata" : lAmount.ToString("0.00")) + ")"
                        + (lEnd.HasValue ? " until " + lEnd.Value.ToString("dd/MM/yyyy") : ""));
                    return StepOutcome.Continue();
                }

                case "workout":
                {
                    int lSchemeId = lCfg.Value<int?>("schemeId") ?? 0;
                    // An unknown workout skips the step.
                    Scheme lScheme = ConnectedUser.Schemes.FindById(lSchemeId);
                    if (lScheme == null)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The chosen workout no longer exists");
                        return StepOutcome.Continue();
                    }
                    MemberSchemes lSchemes = new MemberSchemes(ConnectedUser, aRun.MemberId, false);
                    // The workout is assigned with the sender text; the remaining arguments are
                    // fixed values.
                    lSchemes.AddScheme(lScheme.Id, lSentFrom, "", 0, 0, 1, "", 0, null, null, null);
                    // a later message step reads the workout name from the run context
                    lContext["workout"] = lScheme.Description;
                    SaveRunContext(aRun.RunId, lContext);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done, "Workout '" + lScheme.Description + "' assigned");
                    return StepOutcome.Continue();
                }

                case "points":
                {
                    int lPoints = lCfg.Value<int?>("points") ?? 0;
                    var lEngagement = new Engagement.EngagementService(ConnectedUser);
                    // Skipped when no positive number of points is set, or when the engagement
                    // module or points are off for this owner.
                    if (lPoints <= 0 || !Engagement.EngagementService.IsModuleEnabled(ConnectedUser) || !lEngagement.PointsEnabled(aOwnerId))
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                            lPoints <= 0 ? "No points configured" : "Points are not switched on for this club");
                        return StepOutcome.Continue();
                    }
                    // the note the member sees; the journey name is the fallback
                    string lNote = (lCfg.Value<string>("note") ?? "").Trim();
                    if (lNote == "") lNote = aAutomation.Name;
                    // The reference run id plus ':' plus node id (e.g. '1234:n5') identifies this
                    // grant; a false result is logged as already awarded, so a second pass over
                    // the node does not credit twice.
                    if (!lEngagement.AwardPoints(
                            aRun.MemberId,
                            aOwnerId,
                            lPoints,
                            "automation",
                            aRun.RunId + ":" + aNode.Id,
                            lNote,
                            lSentFrom))
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped,
                            "The points were already awarded");
                        return StepOutcome.Continue();
                    }
                    // the confirmation message reads how many, and the balance behind them
                    lContext["points"] = lPoints;
                    lContext["pointsBalance"] = lEngagement.MemberPoints(aRun.MemberId);
                    SaveRunContext(aRun.RunId, lContext);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Done,
                        lPoints + " points awarded");
                    return StepOutcome.Continue();
                }

                case "badge":
                {
                    // without the engagement module the step is skipped
                    int lBadgeId = lCfg.Value<int?>("badgeId") ?? 0;
                    var lEngagement = new Engagement.EngagementService(ConnectedUser);
                    // Without the engagement module no badge is looked up, so the step logs the
                    // badge as missing.
                    Engagement.BadgeModel lBadge = Engagement.EngagementService.IsModuleEnabled(ConnectedUser)
                        ? lEngagement.GetBadges(aOwnerId, true).FirstOrDefault(b => b.BadgeId == lBadgeId) : null;
                    if (lBadge == null)
                    {
                        LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type, AutomationRunStepStatus.Skipped, "The chosen badge no longer exists");
                        return StepOutcome.Continue();
                    }
                    // the badge name in the member's language, for a later message step
                    string lLangId = lMember.LanguageId;
                    // The name is stored before the award, so a later message can name the badge
                    // even when the member already had it.
                    lContext["badge"] = lBadge.DisplayName(lLangId);
                    SaveRunContext(aRun.RunId, lContext);
                    // False means the member already has the badge; it is logged as skipped, not
                    // failed.
                    bool lGranted = lEngagement.AwardBadge(aRun.MemberId, aOwnerId, lBadge, false, lSentFrom);
                    LogRunStep(aOwnerId, aRun.RunId, aNode.Id, aNode.Type,
                        lGranted ? AutomationRunStepStatus.Done : AutomationRunStepStatus.Skipped,
                        lGranted ? "Badge '" + lBadge.Name + "' granted" : "The member already has badge '" + lBadge.Name + "'");
                    return StepOutcome.Continue();
                }

                default:
                    // Any other type continues without a log row.
                    return StepOutcome.Continue();
            }
        }

        // a step already done on this run must not be done twice
        private bool HasStepDone(int aRunId, string aNodeId)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(
                "SELECT COUNT(*) FROM Automation.STAUTOMATIONRUNSTEP WHERE run_id = @run_id AND node_id = @node_id AND status = 0", lConn);
            // Only status 0 rows count, so skipped or failed attempts of the node do not block a
            // later try.
            lCmd.Parameters.AddWithValue("@run_id", aRunId);
            lCmd.Parameters.AddWithValue("@node_id", aNodeId);
            return Convert.ToInt32(lCmd.ExecuteScalar() ?? 0) > 0;
        }

        // the values earlier steps left for the run (voucher, workout, reservation, ...)
        private JObject LoadRunContext(int aRunId)
        {
            // Any failure, a missing row or an empty value gives an empty object, so callers never
            // get null.
            try
            {
                using SqlConnection lConn = ConnectedUser.GetConnection();
                using SqlCommand lCmd = new SqlCommand(
                    "SELECT context_json FROM Automation.STAUTOMATIONRUN WHERE run_id = @run_id", lConn);
                lCmd.Parameters.AddWithValue("@run_id", aRunId);
                string lJson = lCmd.ExecuteScalar() as string;
                return string.IsNullOrWhiteSpace(lJson) ? new JObject() : JObject.Parse(lJson);
            }
            catch
            {
                return new JObject();
            }
        }

        private void SaveRunContext(int aRunId, JObject aContext)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(
                "UPDATE Automation.STAUTOMATIONRUN SET context_json = @json WHERE run_id = @run_id", lConn);
            // Overwrites the whole context, so callers load it, change it and save it in one go;
            // two steps saving from stale copies would lose each other's keys.
            lCmd.Parameters.AddWithValue("@json", aContext.ToString(Formatting.None));
            lCmd.Parameters.AddWithValue("@run_id", aRunId);
            lCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Fills the run-bound codes in order: form answers, reservation codes, appointment codes,
        /// then the AUTOMATION tokens. lAll is built from the incoming text once, so each group
        /// runs only when the original subject or body contained its prefix.
        /// </summary>
        private (string Subject, string Body) ApplyRunContext(string aSubject, string aBody, int aRunId, bool aHtml)
        {
            string lAll = (aSubject ?? "") + (aBody ?? "");
            if (lAll.IndexOf("[FORMANSWER_", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                (aSubject, aBody) = ApplyFormAnswers(aSubject, aBody, aRunId, aHtml);
            }
            if (lAll.IndexOf("[RESERVATION", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                (aSubject, aBody) = ApplyReservationCodes(aSubject, aBody, aRunId, aHtml);
            }
            if (lAll.IndexOf("[APPOINTMENT", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                (aSubject, aBody) = ApplyAppointmentCodes(aSubject, aBody, aRunId, aHtml);
            }
            // Without an AUTOMATION code the context is not even loaded.
            if (lAll.IndexOf("[AUTOMATION", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return (aSubject, aBody);
            }
            JObject lContext = LoadRunContext(aRunId);
            // Dates are stored as yyyy-MM-dd and shown as dd/MM/yyyy; a missing or unparseable
            // value leaves the token empty.
            string lDate(string aKey)  // a missing or unparseable value leaves the token empty
            {
                return DateTime.TryParse(lContext.Value<string>(aKey), out DateTime lDay) ? lDay.ToString("dd/MM/yyyy") : "";
            }
            // A missing amount gives an empty token; otherwise the currency code, a space and two
            // decimals, e.g. 'EUR 25.00'.
            string lMoney(string aAmountKey, string aCurrency)
            {
                object lValue = lContext[aAmountKey];
                return lValue == null ? "" : aCurrency + " " + lContext.Value<decimal?>(aAmountKey).GetValueOrDefault().ToString("0.00");
            }

            var lValues = new Dictionary<string, string>
            {
                ["[AUTOMATIONCODE]"] = lContext.Value<string>("code") ?? "",
                ["[AUTOMATIONCODEVALIDUNTIL]"] = lDate("codeValidUntil"),
                ["[AUTOMATIONVOUCHERCODE]"] = lContext.Value<string>("voucherCode") ?? "",
                ["[AUTOMATIONVOUCHERAMOUNT]"] = lMoney("voucherAmount", ConnectedUser.Currency),
                ["[AUTOMATIONVOUCHERVALIDUNTIL]"] = lDate("voucherValidUntil"),
                ["[AUTOMATIONPRODUCT]"] = lContext.Value<string>("product") ?? "",
                ["[AUTOMATIONPRODUCTVALIDUNTIL]"] = lDate("productValidUntil"),
                ["[AUTOMATIONWORKOUT]"] = lContext.Value<string>("workout") ?? "",
                ["[AUTOMATIONPOINTS]"] = lContext["points"] == null ? "" : (lContext.Value<int?>("points") ?? 0).ToString(),
                ["[AUTOMATIONPOINTSBALANCE]"] = lContext["pointsBalance"] == null ? "" : (lContext.Value<int?>("pointsBalance") ?? 0).ToString(),
                ["[AUTOMATIONBADGE]"] = lContext.Value<string>("badge") ?? ""
            };
            string lSubject = aSubject ?? "";
            string lBody = aBody ?? "";
            foreach (var lValue in lValues)
            {
                lSubject = lSubject.Replace(lValue.Key, lValue.Value);
                // Only the body is HTML-encoded, and only for email; the subject and SMS or push
                // texts get the raw values.
                lBody = lBody.Replace(lValue.Key, aHtml ? System.Net.WebUtility.HtmlEncode(lValue.Value) : lValue.Value);
            }
            return (lSubject, lBody);
        }

        // the reservation message codes, filled from the reservation stored with the run
        private (string Subject, string Body) ApplyReservationCodes(string aSubject, string aBody, int aRunId, bool aHtml)
        {
            // The reservation stored at entry supplies the ids; ResolveFieldCodes returns the
            // code-to-value map.
            var lRef = AutomationReservationEvents.ContextIds(LoadRunContext(aRunId)["reservation"] as JObject);
            Dictionary<string, string> lValues = AutomationReservationEvents.ResolveFieldCodes(ConnectedUser, lRef.ResId, lRef.CalId);
            string lSubject = aSubject ?? "";
            string lBody = aBody ?? "";
            foreach (var lValue in lValues)
            {
                lSubject = lSubject.Replace(lValue.Key, lValue.Value);
                // Codes are replaced with exact, case-sensitive matching; codes missing from the
                // map stay in the text.
                lBody = lBody.Replace(lValue.Key, aHtml ? System.Net.WebUtility.HtmlEncode(lValue.Value) : lValue.Value);
            }
            return (lSubject, lBody);
        }

        // the appointment message codes, filled from the appointment stored with the run
        private (string Subject, string Body) ApplyAppointmentCodes(string aSubject, string aBody, int aRunId, bool aHtml)
        {
            // The appointment stored at entry supplies the step id for the lookup.
            int lStepId = AutomationLeadAppointments.SaleStepId(LoadRunContext(aRunId)["appointment"] as JObject);
            Dictionary<string, string> lValues = AutomationLeadAppointments.ResolveFieldCodes(ConnectedUser, lStepId);
            string lSubject = aSubject ?? "";
            string lBody = aBody ?? "";
            foreach (var lValue in lValues)
            {
                lSubject = lSubject.Replace(lValue.Key, lValue.Value);
                // The same replacement as for reservations: exact matching, and the body encoded
                // only for email.
                lBody = lBody.Replace(lValue.Key, aHtml ? System.Net.WebUtility.HtmlEncode(lValue.Value) : lValue.Value);
            }
            return (lSubject, lBody);
        }

        // the answers the member gave on the form submission that started this run
        private (string Subject, string Body) ApplyFormAnswers(string aSubject, string aBody, int aRunId, bool aHtml)
        {
            // The dictionary ignores case, so [FORMANSWER_phone] finds an answer stored under
            // 'PHONE'.
            Dictionary<string, string> lAnswers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int? lSubmissionId = LoadRunContext(aRunId).Value<int?>("formSubmissionId");
            // Without a stored submission, or when loading it fails, every form code resolves to
            // an empty string.
            if (lSubmissionId > 0)
            {
                try
                {
                    lAnswers = new Forms.FormStore(ConnectedUser).AnswerTexts(lSubmissionId.Value);
                }
                catch (Exception lError)
                {
                    InsertLoggingError(lError, "ApplyFormAnswers", "");
                }
            }
            string lReplace(string aText, bool aEncode)
            {
                // Codes use 1 to 40 letters, digits or underscores; a code without an answer is
                // removed rather than left in the text.
                return Regex.Replace(aText ?? "", @"\[FORMANSWER_([A-Za-z0-9_]{1,40})\]", m =>
                    lAnswers.TryGetValue(m.Groups[1].Value, out string lAnswer) ? (aEncode ? System.Net.WebUtility.HtmlEncode(lAnswer) : lAnswer) : "", RegexOptions.IgnoreCase);
            }
            // The subject is never encoded; the body is encoded for email only.
            return (lReplace(aSubject, false), lReplace(aBody, aHtml));
        }

        private bool HasAppDevice(int aMemberId)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
SELECT CASE WHEN EXISTS (SELECT 1 FROM General.STLOGIN l
                         WHERE l.member_id = @member_id AND l.success = 1 AND ISNULL(l.device_id, '') <> '')
            THEN 1 ELSE 0 END;", lConn);
            // True only when the member has a successful login recorded with a non-empty device
            // id.
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            return Convert.ToInt32(lCmd.ExecuteScalar() ?? 0) == 1;
        }

        // a templateId on an email step is authoritative: the step then renders that
        // template in the member's language. A template that no longer exists falls back
        // to the step's own text, wrapped in the club's branding.
        private (string Subject, string Body) ResolveMessageContent(JObject aCfg, string aStepType, string aLanguageId, AutomationSettings aSettings = null)
        {
            // For an email a templateId wins when the template loads; it then supplies subject and
            // body in the member's language and the brand shell is not applied.
            int lTemplateId = aCfg.Value<int?>("templateId") ?? 0;
            if (lTemplateId > 0 && aStepType == "email")
            {
                var lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);
                if (lTemplate != null)
                {
                    return (lTemplate.GetSubjectForLanguage(aLanguageId), lTemplate.GetMessageForLanguage(aLanguageId));
                }
            }
            // The step's own text, in the member's language or English.
            var lMessage = GetMessageContent(aCfg, aLanguageId);
            // Only a non-empty email body is branded, and only when settings are passed:
            // BrandTemplateId above 0 wraps it in that template, exactly 0 uses the default shell,
            // and any other value returns the plain text unchanged.
            if (aStepType == "email" && lMessage.Body != "" && aSettings != null)
            {
                if (aSettings.BrandTemplateId > 0)
                {
                    return (lMessage.Subject, WrapInBrandTemplate(lMessage.Body, aSettings.BrandTemplateId, aLanguageId));
                }
                if (aSettings.BrandTemplateId == 0)
                {
                    return (lMessage.Subject, DefaultBrandShell.Replace("[AUTOMATIONBODY]", PlainTextToHtml(
                        lMessage.Body, aLanguageId, mButtonColor)));
                }
            }
            return lMessage;
        }

        /// <summary>
        /// The club's button colour from its branding; clubs that never chose get the neutral colour.
        /// </summary>
        private string ClubButtonColor(int aOwnerId)
        {
            // An empty colour from the branding falls back to the neutral colour.
            string lColor = MailBranding.Color(ConnectedUser, aOwnerId);
            return lColor.Length > 0 ? lColor : NeutralButtonColor;
        }

        // the email body a journey sends, run through the club's branding, so previews match
        public string BrandedEmailBody(int aOwnerId, string aPlainBody, string aLanguageId)
        {
            // The preview side of ResolveMessageContent: it loads the owner's settings itself and
            // sets the button colour before converting.
            AutomationSettings lSettings = AutomationSettings.Load(ConnectedUser, aOwnerId);
            mButtonColor = ClubButtonColor(aOwnerId);
            if (lSettings.BrandTemplateId > 0)
            {
                string lWrapped = WrapInBrandTemplate(aPlainBody, lSettings.BrandTemplateId, aLanguageId);
                // WrapInBrandTemplate returns the plain body unchanged when the template is
                // missing or has no [AUTOMATIONBODY]; in that case the default handling below
                // takes over.
                if (lWrapped != aPlainBody) return lWrapped;
            }
            // With -1 the body is converted to HTML but gets no shell; any other value gets the
            // default shell.
            if (lSettings.BrandTemplateId == -1) return PlainTextToHtml(aPlainBody, aLanguageId, mButtonColor);
            return DefaultBrandShell.Replace("[AUTOMATIONBODY]", PlainTextToHtml(aPlainBody, aLanguageId, mButtonColor));
        }

        private string WrapInBrandTemplate(string aPlainBody, int aBrandTemplateId, string aLanguageId)
        {
            try
            {
                // Only the first [AUTOMATIONBODY] is replaced, found without case; a missing
                // template gives an empty shell and so the plain body.
                var lTemplate = ConnectedUser.EmailTemplates.FindById(aBrandTemplateId);
                string lShell = lTemplate?.GetMessageForLanguage(aLanguageId) ?? "";
                int lAt = lShell.IndexOf("[AUTOMATIONBODY]", StringComparison.OrdinalIgnoreCase);
                if (lAt < 0) return aPlainBody;
                return lShell.Substring(0, lAt) + PlainTextToHtml(aPlainBody, aLanguageId, mButtonColor)
                    + lShell.Substring(lAt + "[AUTOMATIONBODY]".Length);
            }
            catch (Exception lError)
            {
                // An error is logged with the template id and the unbranded body is sent.
                ConnectedUser.InsertLoggingError(lError, false, "WrapInBrandTemplate", "Automation brand template " + aBrandTemplateId);
                return aPlainBody;
            }
        }

        /// <summary>
        /// Turns a plain text into email HTML: it encodes the text, turns every URL code and plain
        /// link into a coloured button, and turns line breaks into &lt;br /&gt;.
        /// </summary>
        public static string PlainTextToHtml(string aText, string aLanguageId = null, string aButtonColor = null)
        {
            // The text is encoded before links are detected, so the link regex sees &amp; in URLs.
            // Both the href and the label stay encoded.
            string lSafe = System.Net.WebUtility.HtmlEncode(aText ?? "");
            // neutral only when the caller has no club colour
            string lButtonColor = IsHexColor(aButtonColor) ? aButtonColor : NeutralButtonColor;
            // {0} receives the matched code or link and {1} the encoded label.
            string lButton = "<br /><a href=\"{0}\" style=\"display:inline-block;margin:10px 0 4px 0;padding:11px 22px;"
                + "background:" + lButtonColor + ";color:#ffffff;text-decoration:none;font-weight:600;border-radius:6px;\">{1}</a>";
            // every URL code and plain link becomes a button
            string lLinked = System.Text.RegularExpressions.Regex.Replace(
                lSafe,
                @"\[[A-Z0-9_]*URL[A-Z0-9_]*\]|https?://[^\s<]+",
                m => string.Format(lButton, m.Value, System.Net.WebUtility.HtmlEncode(ButtonLabel(m.Value, aLanguageId))));
            // Windows line ends are normalised first, so each line break becomes exactly one <br
            // />.
            return lLinked.Replace("\r\n", "\n").Replace("\n", "<br />\n");
        }

        /// <summary>
        /// Used when a club has no branding colour or the given colour is not a valid hex code.
        /// </summary>
        public const string NeutralButtonColor = "#4f46e5";

        // SQL fragments of the run lookups
        const string EnteredSinceMemberCreated = @"
  AND entered_on >= ISNULL((SELECT MAX(CAST(m.created_on AS date)) FROM Member.STMEMBER m WHERE m.member_id = @member_id), '19000101')";
        /// <summary>
        /// Subject filter fragment: the member plus the sale, with a NULL sale read as 0.
        /// </summary>
        const string SubjectMatch = @" AND member_id = @member_id AND ISNULL(sale_id, 0) = @sale_id";
        const string RefMatch = @" AND (@ref_id IS NULL OR ref_id = @ref_id)";
        const string OwnerMatch = "(@group_wide = 1 OR owner_id = @owner_id)";

        // a #hex code that is plainly a colour
        static bool IsHexColor(string aValue)
        {
            // Accepts #abc or #aabbcc only; 'red' or '#abcd' fall back to the neutral colour.
            return !string.IsNullOrEmpty(aValue)
                && System.Text.RegularExpressions.Regex.IsMatch(aValue, "^#([0-9a-fA-F]{3}|[0-9a-fA-F]{6})$");
        }

        // the button text for a link, in the member's language
        static string ButtonLabel(string aLink, string aLanguageId)
        {
            // Compared in capitals, so 'nl' and 'NL' both pick Dutch; any language other than NL,
            // FR or DE gets English.
            string lLang = (aLanguageId ?? "").ToUpperInvariant();
            if (aLink.IndexOf("WEBSHOPOPENURL", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return lLang == "NL" ? "Betaling regelen" : lLang == "FR" ? "Régler le paiement" : lLang == "DE" ? "Zahlung begleichen" : "Settle the payment";
            }
            if (aLink.IndexOf("WEBSHOPURL", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return lLang == "NL" ? "Naar de webshop" : lLang == "FR" ? "Vers la boutique" : lLang == "DE" ? "Zum Webshop" : "Go to the webshop";
            }
            if (aLink.IndexOf("RESERVATIONSURL", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return lLang == "NL" ? "Mijn reservaties" : lLang == "FR" ? "Mes réservations" : lLang == "DE" ? "Meine Reservierungen" : "My reservations";
            }
            if (aLink.IndexOf("UNSUBSCRIBEURL", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return lLang == "NL" ? "Uitschrijven" : lLang == "FR" ? "Se désinscrire" : lLang == "DE" ? "Abmelden" : "Unsubscribe";
            }
            // A link carrying '?fb=' gets the booking label.
            if (aLink.IndexOf("?fb=", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return lLang == "NL" ? "Boek mijn plek" : lLang == "FR" ? "Réserver ma place" : lLang == "DE" ? "Meinen Platz buchen" : "Book my spot";
            }
            if (aLink.IndexOf("BUDDYPASSURL", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return lLang == "NL" ? "Bekijk je gastenpas" : lLang == "FR" ? "Voir votre pass invité" : lLang == "DE" ? "Gastpass ansehen" : "View your guest pass";
            }
            // the club's auto-logon link gets its own label; any other link a generic one
            bool lClubLink = aLink.IndexOf("AUTOLOGON", StringComparison.OrdinalIgnoreCase) >= 0
                             || aLink.IndexOf("/AutoLogon/", StringComparison.OrdinalIgnoreCase) >= 0;
            switch (lLang)
            {
                case "NL": return lClubLink ? "Naar mijn clubpagina" : "Open de link";
                case "FR": return lClubLink ? "Vers ma page club" : "Ouvrir le lien";
                case "DE": return lClubLink ? "Zu meiner Clubseite" : "Link öffnen";
                default: return lClubLink ? "Go to my club page" : "Open the link";
            }
        }

        /// <summary>
        /// Picks the message a step sends: the member's language when the club wrote one,
        /// otherwise English.
        /// </summary>
        private static (string Subject, string Body) GetMessageContent(JObject aCfg, string aLanguageId)
        {
            // No msg object means no content; the caller then skips the step.
            JObject lMsg = aCfg.Value<JObject>("msg");
            if (lMsg == null)
            {
                return ("", "");
            }
            // Languages are keyed in lower case and default to 'en'.
            JObject lChosen = lMsg.Value<JObject>((aLanguageId ?? "en").ToLowerInvariant());
            JObject lFallback = lMsg.Value<JObject>("en");
            string lSubject = lChosen?.Value<string>("subject")?.Trim() ?? "";
            string lBody = lChosen?.Value<string>("body")?.Trim() ?? "";
            // Subject and body fall back together: a language with a subject but an empty body
            // sends the English subject and body.
            if (lBody == "")
            {
                lSubject = lFallback?.Value<string>("subject")?.Trim() ?? "";
                lBody = lFallback?.Value<string>("body")?.Trim() ?? "";
            }
            return (lSubject, lBody);
        }

        // the moment a wait_until step waits for: a fixed time of day, the start or end of
        // the run's reservation, or a date from the member's facts (birthday, last visit);
        // null when there is no anchor
        private DateTime? ResolveWaitUntil(JObject aCfg, int aOwnerId, DueRun aRun, ref AutomationMemberFacts aFacts)
        {
            // The mode defaults to FixedTime and the clock to 09:00; an atTime that is not two
            // numbers split by ':' keeps 09:00.
            string lMode = aCfg.Value<string>("mode") ?? "FixedTime";
            TimeSpan lClock = TimeSpan.FromHours(9);
            string[] lParts = (aCfg.Value<string>("atTime") ?? "09:00").Split(':');
            if (lParts.Length == 2 && int.TryParse(lParts[0], out int lH) && int.TryParse(lParts[1], out int lM))
            {
                lClock = new TimeSpan(lH, lM, 0);
            }
            if (lMode == "FixedTime")
            {
                // The next occurrence of the clock time: before 09:00 it is today, after it
                // tomorrow.
                DateTime lNext = Now.Date.Add(lClock);
                if (lNext <= Now) lNext = lNext.AddDays(1);
                return lNext;
            }
            string lField = aCfg.Value<string>("field") ?? "";
            // Reservation anchors come from the reservation stored with the run; when GetTimes
            // finds no times the result is null and the step does not wait.
            if (lField == "reservation_start" || lField == "reservation_end")
            {
                var lRef = AutomationReservationEvents.ContextIds(LoadRunContext(aRun.RunId)["reservation"] as JObject);
                var lTimes = AutomationReservationEvents.GetTimes(ConnectedUser, lRef.ResId, lRef.CalId);
                DateTime? lOn = lField == "reservation_start" ? lTimes?.First : lTimes?.Last;
                if (lOn == null) return null;
                // offsetHours may be negative: -2 with reservation_start wakes two hours before
                // the class.
                return lOn.Value.AddHours(aCfg.Value<double?>("offsetHours") ?? 0);
            }
            // everything else reads the member's own facts
            if (aFacts == null)
            {
                aFacts = mEvaluator.LoadFacts(aOwnerId, aRun.MemberId);
            }
            // Still null after loading means no facts for this member, and so no anchor.
            if (aFacts == null) return null;
            int lOffsetDays = aCfg.Value<int?>("offsetDays") ?? 0;
            // Only birthday and last_visit have an anchor; any other field answers null.
            DateTime? lAnchor = (aCfg.Value<string>("field") ?? "") switch
            {
                "birthday" => NextBirthday(aFacts.Birthday),
                "last_visit" => aFacts.LastVisit,
                _ => null
            };
            if (lAnchor == null) return null;
            // The day plus offsetDays at the clock time: birthday with offsetDays -1 and 10:00
            // wakes at 10:00 on the day before. The caller treats a result that is not after now
            // as passed.
            return lAnchor.Value.Date.AddDays(lOffsetDays).Add(lClock);
        }

        // this year's birthday, or next year's once this year's has passed; the 29th of
        // February falls on the 28th in non-leap years
        private DateTime? NextBirthday(DateTime? aBirthday)
        {
            if (aBirthday == null)
            {
                return null;
            }
            DateTime lToday = Now.Date;
            // A 29 February birthday falls on the 28th in a non-leap year; a birthday today is
            // still this year's, since only an earlier date moves to next year.
            int lDay = Math.Min(aBirthday.Value.Day, DateTime.DaysInMonth(lToday.Year, aBirthday.Value.Month));
            DateTime lNext = new DateTime(lToday.Year, aBirthday.Value.Month, lDay);
            if (lNext < lToday)
            {
                lDay = Math.Min(aBirthday.Value.Day, DateTime.DaysInMonth(lToday.Year + 1, aBirthday.Value.Month));
                lNext = new DateTime(lToday.Year + 1, aBirthday.Value.Month, lDay);
            }
            return lNext;
        }

        /// <summary>
        /// Removing deletes the tag row; adding inserts it or refreshes the expiry of the one
        /// already there, keyed by owner, member and tag.
        /// </summary>
        private void ApplyTag(int aOwnerId, int aMemberId, string aTag, bool aRemove, int? aExpireDays)
        {
            // re-applying a tag the member still carries only refreshes its expiry
            string lSql = aRemove
                ? "DELETE FROM Member.STMEMBERTAG WHERE owner_id = @owner_id AND member_id = @member_id AND tag = @tag"
                : @"IF NOT EXISTS (SELECT 1 FROM Member.STMEMBERTAG WHERE owner_id = @owner_id AND member_id = @member_id AND tag = @tag)
                   INSERT INTO Member.STMEMBERTAG (owner_id, member_id, tag, expires_on, created_on, created_by)
                   VALUES (@owner_id, @member_id, @tag, @expires_on, @now, NULL)
               ELSE
                   UPDATE Member.STMEMBERTAG SET expires_on = @expires_on
                   WHERE owner_id = @owner_id AND member_id = @member_id AND tag = @tag";
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lSql, lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            lCmd.Parameters.AddWithValue("@tag", aTag);
            if (!aRemove)
            {
                // No expireDays stores NULL; on an existing tag that clears the old expiry.
                lCmd.Parameters.AddWithValue("@expires_on", aExpireDays == null ? (object)DBNull.Value : Now.AddDays(aExpireDays.Value));
                lCmd.Parameters.AddWithValue("@now", Now);
            }
            lCmd.ExecuteNonQuery();
        }

        private List<int> GetOwnersWithWork()
        {
            var lOwnerIds = new List<int>();
            // owners with a live journey; with a live group-wide journey also the owners with
            // pending events or group-wide runs
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"
DECLARE @group_wide bit = CASE WHEN EXISTS (SELECT 1 FROM Automation.STAUTOMATION WHERE owner_id = 0 AND status = 1) THEN 1 ELSE 0 END;
SELECT owner_id FROM Automation.STAUTOMATION WHERE status = 1
UNION
SELECT q.owner_id FROM Automation.STAUTOMATIONTRIGGERQUEUE q
WHERE @group_wide = 1 AND q.processed_on IS NULL AND q.created_on <= @now
UNION
SELECT r.owner_id FROM Automation.STAUTOMATIONRUN r
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE @group_wide = 1 AND a.owner_id = 0 AND a.status = 1
  AND (r.status = 0 OR r.entered_on >= DATEADD(day, -14, @now))", lConn))
            {
                // Only events created up to @now count, so a row queued with a later created_on
                // waits.
                lCmd.CommandTimeout = 120;
                lCmd.Parameters.AddWithValue("@now", Now);
                using SqlDataReader lReader = lCmd.ExecuteReader();
                while (lReader.Read())
                {
                    lOwnerIds.Add(lReader.GetInt32(0));
                }
            }
            return lOwnerIds;
        }

        private List<QueuedEvent> ClaimEvents(int aOwnerId, int aTop, bool aOutcomeEventsOnly)
        {
            var lEvents = new List<QueuedEvent>();
            // outcome-only passes leave every other event in the queue
            string lTypeFilter = aOutcomeEventsOnly
                ? " AND trigger_type IN (" + OutcomeTypeList + ")"
                : "";
            // Claims the oldest unprocessed events by queue_id and stamps processed_on inside one
            // UPDATE; READPAST skips rows another worker holds, so two parallel passes take
            // different rows.
            string lSql = @"
DECLARE @claimed TABLE (queue_id int, trigger_type int, member_id int, payload nvarchar(1000), sale_id int, created_on datetime);
WITH batch AS (
    SELECT TOP (@top) queue_id, trigger_type, member_id, payload, processed_on, sale_id, created_on
    FROM Automation.STAUTOMATIONTRIGGERQUEUE WITH (UPDLOCK, READPAST, ROWLOCK)
    WHERE owner_id = @owner_id AND processed_on IS NULL AND created_on <= @now" + lTypeFilter + @"
    ORDER BY queue_id)
UPDATE batch SET processed_on = @now
OUTPUT inserted.queue_id, inserted.trigger_type, inserted.member_id, inserted.payload, inserted.sale_id, inserted.created_on INTO @claimed;
SELECT queue_id, trigger_type, member_id, payload, ISNULL(sale_id, 0), created_on FROM @claimed ORDER BY queue_id;";
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lSql, lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@top", aTop);
            lCmd.Parameters.AddWithValue("@now", Now);
            using SqlDataReader lReader = lCmd.ExecuteReader();
            while (lReader.Read())
            {
                lEvents.Add(new QueuedEvent
                {
                    QueueId = lReader.GetInt32(0),
                    TriggerType = (AutomationTriggerType)lReader.GetInt32(1),
                    MemberId = lReader.GetInt32(2),
                    Payload = lReader.IsDBNull(3) ? "" : lReader.GetString(3),
                    SaleId = lReader.GetInt32(4),
                    CreatedOn = lReader.IsDBNull(5) ? null : (DateTime?)lReader.GetDateTime(5)
                });
            }
            return lEvents;
        }

        // clubs with unprocessed outcome events (goals, conversions, expiries)
        private List<int> GetOwnersWithPendingOutcomeEvents()
        {
            var lOwnerIds = new List<int>();
            // Same rules as the claim filter: unprocessed, due, and of an outcome type.
            string lSql = @"
SELECT DISTINCT owner_id FROM Automation.STAUTOMATIONTRIGGERQUEUE
WHERE processed_on IS NULL AND created_on <= @now AND trigger_type IN (" + OutcomeTypeList + ")";
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lSql, lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@now", Now);
            using SqlDataReader lReader = lCmd.ExecuteReader();
            while (lReader.Read())
            {
                lOwnerIds.Add(lReader.GetInt32(0));
            }
            return lOwnerIds;
        }

        private List<ActiveAutomation> GetActiveAutomations(int aOwnerId)
        {
            var lResult = new List<ActiveAutomation>();
            // the club's own live journeys plus the group-wide ones (owner 0)
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"
SELECT a.automation_id, a.name, a.trigger_type, a.live_version_id, a.max_entries_per_day,
       a.monthly_spend_ceiling, v.flow_json, a.priority, a.journey_group, a.owner_id
FROM Automation.STAUTOMATION a
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = a.live_version_id
WHERE a.owner_id IN (@owner_id, 0) AND a.status = 1", lConn))
            {
                lCmd.CommandTimeout = 120;
                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                using SqlDataReader lReader = lCmd.ExecuteReader();
                while (lReader.Read())
                {
                    lResult.Add(new ActiveAutomation
                    {
                        AutomationId = lReader.GetInt32(0),
                        Name = lReader.GetString(1),
                        TriggerType = (AutomationTriggerType)lReader.GetInt32(2),
                        LiveVersionId = lReader.GetInt32(3),
                        MaxEntriesPerDay = lReader.GetInt32(4),
                        MonthlySpendCeiling = lReader.IsDBNull(5) ? null : (decimal?)lReader.GetDecimal(5),
                        Flow = AutomationFlow.Parse(lReader.GetString(6)),
                        Priority = lReader.GetByte(7),
                        JourneyGroup = lReader.GetByte(8),
                        OwnerId = lReader.GetInt32(9)
                    });
                }
            }
            return lResult;
        }

        private List<DueRun> ClaimDueRuns(int aOwnerId, int aTop)
        {
            var lRuns = new List<DueRun>();
            // the claim pushes every claimed run's next_run_on five minutes out, so a run that crashes
            // mid-wake comes back on the next pass. Runs of paused automations are not claimed.
            string lSql = @"
DECLARE @claimed TABLE (run_id int, automation_id int, version_id int, member_id int, current_node nvarchar(40), next_run_on datetime, sale_id int, entered_on datetime);
WITH batch AS (
    SELECT TOP (@top) run_id, automation_id, version_id, member_id, current_node, next_run_on, sale_id, entered_on
    FROM Automation.STAUTOMATIONRUN r WITH (UPDLOCK, READPAST, ROWLOCK)
    WHERE r.owner_id = @owner_id AND r.status = 0 AND r.next_run_on IS NOT NULL AND r.next_run_on <= @now
      -- Only runs of a LIVE automation. A paused one keeps its members where they are: claiming
      -- them anyway re-leased the same runs every pass, for ever, and wrote an 'Automation pass'
      -- log line each time (13.000 lines in three days on demo, found 17/09/2026)
      AND EXISTS (SELECT 1 FROM Automation.STAUTOMATION a WHERE a.automation_id = r.automation_id AND a.status = 1)
    ORDER BY r.next_run_on)
UPDATE batch SET next_run_on = DATEADD(minute, 5, @now)
OUTPUT inserted.run_id, inserted.automation_id, inserted.version_id, inserted.member_id, inserted.current_node, deleted.next_run_on, inserted.sale_id, inserted.entered_on INTO @claimed;
SELECT run_id, automation_id, version_id, member_id, current_node, ISNULL(sale_id, 0), entered_on FROM @claimed ORDER BY next_run_on;";
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(lSql, lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@top", aTop);
            lCmd.Parameters.AddWithValue("@now", Now);
            using SqlDataReader lReader = lCmd.ExecuteReader();
            while (lReader.Read())
            {
                lRuns.Add(new DueRun
                {
                    RunId = lReader.GetInt32(0),
                    AutomationId = lReader.GetInt32(1),
                    VersionId = lReader.GetInt32(2),
                    MemberId = lReader.GetInt32(3),
                    CurrentNode = lReader.IsDBNull(4) ? "" : lReader.GetString(4),
                    SaleId = lReader.GetInt32(5),
                    EnteredOn = lReader.IsDBNull(6) ? DateTime.MinValue : lReader.GetDateTime(6)
                });
            }
            return lRuns;
        }

        private string GetVersionFlowJson(int aVersionId)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand("SELECT flow_json FROM Automation.STAUTOMATIONVERSION WHERE version_id = @version_id", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@version_id", aVersionId);
            // A missing version gives an empty string.
            return (string)lCmd.ExecuteScalar() ?? "";
        }

        private DateTime? GetLastEntry(int aOwnerId, int aAutomationId, int aMemberId, int aSaleId = 0, bool aGroupWide = false)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
SELECT MAX(entered_on) FROM Automation.STAUTOMATIONRUN
WHERE " + OwnerMatch + @" AND automation_id = @automation_id AND member_id = @member_id AND ISNULL(sale_id, 0) = @sale_id AND status <> 4
  AND entered_on >= ISNULL((SELECT MAX(CAST(m.created_on AS date)) FROM Member.STMEMBER m WHERE m.member_id = @member_id), '19000101')", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@automation_id", aAutomationId);
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            lCmd.Parameters.AddWithValue("@sale_id", aSaleId);
            lCmd.Parameters.AddWithValue("@group_wide", aGroupWide);
            object lValue = lCmd.ExecuteScalar();
            // MAX over no rows gives DBNull, read as no earlier entry.
            return lValue == DBNull.Value || lValue == null ? (DateTime?)null : (DateTime)lValue;
        }

        private bool HasRunInProgress(int aOwnerId, int aAutomationId, int aMemberId, int aSaleId = 0, int? aRefId = null, bool aGroupWide = false)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN
WHERE " + OwnerMatch + @" AND automation_id = @automation_id AND member_id = @member_id AND ISNULL(sale_id, 0) = @sale_id AND status = 0
  AND entered_on >= ISNULL((SELECT MAX(CAST(m.created_on AS date)) FROM Member.STMEMBER m WHERE m.member_id = @member_id), '19000101') AND (@ref_id IS NULL OR ref_id = @ref_id)", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@automation_id", aAutomationId);
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            lCmd.Parameters.AddWithValue("@sale_id", aSaleId);
            lCmd.Parameters.AddWithValue("@ref_id", (object)aRefId ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@group_wide", aGroupWide);
            return (int)lCmd.ExecuteScalar() > 0;
        }

        private int CountEntriesSince(int aOwnerId, int aAutomationId, DateTime aSince, bool aGroupWide = false)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN
WHERE " + OwnerMatch + " AND automation_id = @automation_id AND entered_on >= @since AND status <> 4", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@automation_id", aAutomationId);
            lCmd.Parameters.AddWithValue("@since", aSince);
            lCmd.Parameters.AddWithValue("@group_wide", aGroupWide);
            return (int)lCmd.ExecuteScalar();
        }

        private int InsertRun(int aOwnerId, int aAutomationId, int aVersionId, int aMemberId, string aTriggerNodeId, int aSaleId = 0, int? aRefId = null, bool aGroupWide = false)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            // the one-in-progress check rides in the insert itself (UPDLOCK/HOLDLOCK across the
            // check and the write), so two workers cannot both insert the same run
            using SqlCommand lCmd = new SqlCommand(@"
INSERT INTO Automation.STAUTOMATIONRUN (owner_id, automation_id, version_id, member_id, sale_id, status, current_node, next_run_on, entered_on, ref_id)
SELECT @owner_id, @automation_id, @version_id, @member_id, NULLIF(@sale_id, 0), 0, @current_node, @now, @now, @ref_id
WHERE NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONRUN WITH (UPDLOCK, HOLDLOCK)
                  WHERE " + OwnerMatch + @" AND automation_id = @automation_id AND member_id = @member_id AND ISNULL(sale_id, 0) = @sale_id AND status = 0
  AND entered_on >= ISNULL((SELECT MAX(CAST(m.created_on AS date)) FROM Member.STMEMBER m WHERE m.member_id = @member_id), '19000101') AND (@ref_id IS NULL OR ref_id = @ref_id));
SELECT ISNULL(CAST(SCOPE_IDENTITY() AS int), 0);", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@automation_id", aAutomationId);
            lCmd.Parameters.AddWithValue("@version_id", aVersionId);
            lCmd.Parameters.AddWithValue("@member_id", aMemberId);
            lCmd.Parameters.AddWithValue("@sale_id", aSaleId);
            lCmd.Parameters.AddWithValue("@current_node", aTriggerNodeId);
            lCmd.Parameters.AddWithValue("@ref_id", (object)aRefId ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@now", Now);
            lCmd.Parameters.AddWithValue("@group_wide", aGroupWide);
            // SCOPE_IDENTITY stays NULL when nothing was inserted, which reads as 0 and tells
            // TryEnter to stop.
            return (int)lCmd.ExecuteScalar();
        }

        private int CountDeferrals(int aRunId, string aNodeId)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAUTOMATIONRUNSTEP
WHERE run_id = @run_id AND node_id = @node_id AND status = 4 AND detail LIKE 'Deferred until%'", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@run_id", aRunId);
            lCmd.Parameters.AddWithValue("@node_id", aNodeId ?? "");
            return (int)lCmd.ExecuteScalar();
        }

        private void UpdateRunState(int aRunId, AutomationRunStatus aStatus, string aCurrentNode, DateTime? aNextRunOn, string aExitReason)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
UPDATE Automation.STAUTOMATIONRUN
SET status = @status, current_node = @current_node, next_run_on = @next_run_on,
    finished_on = CASE WHEN @status IN (1, 2, 3) THEN @now ELSE finished_on END,
    exit_reason = ISNULL(@exit_reason, exit_reason)
WHERE run_id = @run_id", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@run_id", aRunId);
            lCmd.Parameters.AddWithValue("@status", (byte)aStatus);
            lCmd.Parameters.AddWithValue("@current_node", (object)aCurrentNode ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@next_run_on", (object)aNextRunOn ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@exit_reason", (object)aExitReason ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@now", Now);
            lCmd.ExecuteNonQuery();
        }

        private void LogRunStep(int aOwnerId, int aRunId, string aNodeId, string aStepType, AutomationRunStepStatus aStatus, string aDetail, string aCategory = null, int? aOutboxId = null)
        {
            using SqlConnection lConn = ConnectedUser.GetConnection();
            using SqlCommand lCmd = new SqlCommand(@"
INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail, category, outbox_id)
VALUES (@owner_id, @run_id, @node_id, @step_type, @now, @status, @detail, @category, @outbox_id)", lConn);
            lCmd.CommandTimeout = 120;
            lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
            lCmd.Parameters.AddWithValue("@run_id", aRunId);
            lCmd.Parameters.AddWithValue("@node_id", aNodeId ?? "");
            lCmd.Parameters.AddWithValue("@step_type", aStepType ?? "");
            lCmd.Parameters.AddWithValue("@now", Now);
            lCmd.Parameters.AddWithValue("@status", (byte)aStatus);
            // The detail is passed through Truncate with a limit of 500.
            lCmd.Parameters.AddWithValue("@detail", (object)Truncate(aDetail ?? "", 500) ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@category", (object)aCategory ?? DBNull.Value);
            lCmd.Parameters.AddWithValue("@outbox_id", (object)aOutboxId ?? DBNull.Value);
            lCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// What a step tells AdvanceRun to do next; WakeAt is set only for Wait and Retry.
        /// </summary>
        private readonly struct StepOutcome
        {
            public StepOutcomeKind Kind { get; }
            public DateTime? WakeAt { get; }

            private StepOutcome(StepOutcomeKind aKind, DateTime? aWakeAt = null)
            {
                Kind = aKind;
                WakeAt = aWakeAt;
            }

            public static StepOutcome Continue() => new StepOutcome(StepOutcomeKind.Continue);
            public static StepOutcome Wait(DateTime aWakeAt) => new StepOutcome(StepOutcomeKind.WaitUntil, aWakeAt);
            public static StepOutcome Retry(DateTime aWakeAt) => new StepOutcome(StepOutcomeKind.Retry, aWakeAt);
            public static StepOutcome Complete() => new StepOutcome(StepOutcomeKind.Complete);
        }

        /// <summary>
        /// Continue moves on to the next node, WaitUntil sleeps on this node, Retry sleeps on the
        /// previous node so the step runs again, and Complete finishes the run.
        /// </summary>
        private enum StepOutcomeKind
        {
            Continue,
            WaitUntil,
            Retry,
            Complete
        }

        /// <summary>
        /// One claimed queue row; SaleId is 0 for a member event and CreatedOn is the time the
        /// event was queued.
        /// </summary>
        private class QueuedEvent
        {
            public int QueueId;
            public AutomationTriggerType TriggerType;
            public int MemberId;
            public int SaleId;
            public string Payload;
            public DateTime? CreatedOn;
        }

        /// <summary>
        /// One live journey with its parsed flow; an owner of 0 marks it as group-wide.
        /// </summary>
        private class ActiveAutomation
        {
            public int AutomationId;
            public string Name;
            public AutomationTriggerType TriggerType;
            public int LiveVersionId;
            public int MaxEntriesPerDay;
            public decimal? MonthlySpendCeiling;
            public AutomationFlow Flow;
            public int Priority;
            public int JourneyGroup;
            public int OwnerId;

            public bool IsGroupWide => OwnerId == 0;
        }

        /// <summary>
        /// One claimed run; a run with a sale id above 0 is a lead run, and EnteredOn is MinValue
        /// when no entry time is stored.
        /// </summary>
        private class DueRun
        {
            public int RunId;
            public int AutomationId;
            public int VersionId;
            public int MemberId;
            public int SaleId;
            public string CurrentNode;
            public DateTime EnteredOn;

            public bool IsLead => SaleId > 0;
        }
    }
}
