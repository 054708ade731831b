using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    // Producer side of the journeys module: call these from existing event points (member import,
    // class registration, booking...) to drop an event on the queue. They are safe to call
    // unconditionally: when the automation module is off, or no active automation listens to the
    // trigger for the owner (or global), nothing is written.
    public static class AutomationTrigger
    {
        /// <summary>
        /// Silently does nothing for a null user, member id of zero or less, or the None trigger;
        /// no exception ever escapes.
        /// </summary>
        public static void Queue(ConnectedUser aConnectedUser, int aOwnerId, AutomationTriggerType aTriggerType, int aMemberId, string aPayload = null, int? aRefId = null)
        {
            try
            {
                if (aConnectedUser == null || aMemberId <= 0 || aTriggerType == AutomationTriggerType.None)
                    return;
                if (!AutomationFactory.IsModuleEnabled(aConnectedUser))
                    return;
                // reservation event hub: the trigger's exit-condition name and goal type
                string lDerived;
                int lGoalType;
                // The return value is ignored; an unmapped trigger leaves lDerived empty and
                // lGoalType 0, which switches off the exit and goal branches below.
                AutomationEventHub.TryMap(aTriggerType, out lDerived, out lGoalType, out _);
                // Without the new columns the insert omits ref_id so it still runs on a
                // non-upgraded database.
                bool lReservationColumns = AutomationSchema.HasReservationColumns(aConnectedUser);
                // a run anchored to an instance needs the new queue/run columns: never queue
                // anchored in an old database
                if (!lReservationColumns && aRefId.HasValue)
                    return;
                // INSERT ... SELECT ... WHERE writes the row only when some listener qualifies it,
                // in one round trip: manual enrollment, an active journey on this or the derived
                // trigger (owner or global 0), an open run whose exit contract names the event, or
                // an unreached goal run inside the attribution window.
                string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on"
                    + (lReservationColumns ? ", ref_id" : "") + ")\nSELECT @owner_id, @trigger_type, @member_id, @payload, @now" + (lReservationColumns ? ", @ref_id" : "")
                    + @"
WHERE @manual = 1
   OR EXISTS (SELECT 1 FROM Automation.STAUTOMATION
              WHERE owner_id IN (@owner_id, 0) AND status = 1 AND trigger_type IN (@trigger_type, @derived_type))
   OR (@exit_like <> '' AND EXISTS (
              SELECT 1 FROM Automation.STAUTOMATIONRUN r
              INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
              WHERE r.member_id = @member_id AND r.status = 0 AND a.exit_conditions LIKE @exit_like))
   OR (@goal_type > 0 AND EXISTS (
              SELECT 1 FROM Automation.STAUTOMATIONRUN r
              INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
              WHERE r.member_id = @member_id AND r.goal_reached_on IS NULL AND a.goal_type = @goal_type
                AND r.entered_on >= DATEADD(day, -@attribution_days, @now)))";
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@trigger_type", (int) aTriggerType);
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // Null aPayload is stored as an empty string, not NULL.
                    lCommand.Parameters.AddWithValue("@payload", ClubUtilities.Truncate(aPayload ?? "", 1000) ?? (object) DBNull.Value);
                    lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                    // Manual enrollment is always queued regardless of listeners.
                    lCommand.Parameters.AddWithValue("@manual", aTriggerType == AutomationTriggerType.ManualEnrollment ? 1 : 0);
                    // only used by the SQL when the ref_id columns exist
                    lCommand.Parameters.AddWithValue("@ref_id", (object) aRefId ?? DBNull.Value);
                    // automations listening to the derived trigger qualify the event as well
                    lCommand.Parameters.AddWithValue("@derived_type", (int) AutomationReservationEvents.DerivedListener(aTriggerType));
                    // exit pre-filter: only runs whose automation references this event type in its exit
                    // contract qualify the event; '%' is wildcard-safe because action names are word-chars
                    lCommand.Parameters.AddWithValue("@exit_like", string.IsNullOrEmpty(lDerived) ? "" : "%\"" + lDerived + "\"%");
                    // layered goal attribution: members with a run of a journey with this goal type,
                    // entered inside the attribution window and without a reached goal, qualify the event
                    lCommand.Parameters.AddWithValue("@goal_type", lGoalType);
                    // When there is no goal type the goal branch is already off, so 1 is only a
                    // harmless placeholder. Example: with 30 days, a run entered 31 days before
                    // @now does not qualify.
                    lCommand.Parameters.AddWithValue("@attribution_days", lGoalType > 0 ? AutomationEventHub.AttributionDays(aConnectedUser, aOwnerId, lGoalType) : 1);
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                // never let automation plumbing break the operating flow that produced the event
                try
                {
                    aConnectedUser?.InsertLoggingError(exc);
                }
                catch
                {
                    // logging itself must never raise either
                }
            }
        }

        // Lead-journey twin: queues the event for a sale (member_id 0), only when an active
        // automation listens to the trigger.
        public static void QueueLead(ConnectedUser aConnectedUser, int aOwnerId, AutomationTriggerType aTriggerType, int aSaleId, string aPayload = null, int? aRefId = null)
        {
            try
            {
                // Only trigger types allowed for leads are accepted; others are dropped silently.
                if (aConnectedUser == null || aSaleId <= 0 || !AutomationTriggerTypes.CanQueueForLead(aTriggerType))
                    return;
                if (!AutomationFactory.IsModuleEnabled(aConnectedUser))
                    return;
                // Listener check is done up front here, unlike Queue, so no exit or goal
                // attribution applies to leads.
                if (!new AutomationFactory(aConnectedUser).HasActiveAutomationForTrigger(aOwnerId, aTriggerType))
                    return;
                bool lReservationColumns = AutomationSchema.HasReservationColumns(aConnectedUser);
                // An anchored event on an old database is dropped rather than queued unanchored.
                if (!lReservationColumns && aRefId.HasValue)
                    return;
                string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, sale_id, payload, created_on"
                    + (lReservationColumns ? ", ref_id" : "") + ")\nVALUES (@owner_id, @trigger_type, 0, @sale_id, @payload, @now"
                    + (lReservationColumns ? ", @ref_id" : "") + ")";
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@trigger_type", (int) aTriggerType);
                    lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                    lCommand.Parameters.AddWithValue("@ref_id", (object) aRefId ?? DBNull.Value);
                    lCommand.Parameters.AddWithValue("@payload", ClubUtilities.Truncate(aPayload ?? "", 1000) ?? (object) DBNull.Value);
                    lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                // never let automation plumbing break the operating flow that produced the event
                try
                {
                    aConnectedUser?.InsertLoggingError(exc);
                }
                catch
                {
                    // logging itself must never raise either
                }
            }
        }
    }
}
