/*
 * Provides test-only tools that list a member's or lead's bookings for a picker and queue one
 * synthetic trigger event for a chosen journey. GetTargets sends a single batch that returns up to
 * three result sets: the person's name, recent and upcoming sessions, and waiting-list entries for
 * waitlist triggers. It turns these into labelled targets. Inject checks that the tools are on,
 * the journey is active and the subject kind matches. It then builds a payload from the selected
 * booking or appointment, adds test fields and inserts one queue row. Inject returns null on
 * success and an operator-facing message otherwise.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    // Pre-production test tools, gated by the club parameter automation_test_tools = '1'.
    // Manual trigger injection: builds a realistic event payload for a real journey and queues it,
    // so the exit layering, layered goal attribution and the goal-reached diagnostic can be verified
    // WITHOUT editing the calendar.
    public class AutomationTestTarget
    {
        public int Id { get; set; }          // STMEMBERSET.set_sequence_no
        public bool Waitlist { get; set; }   // waiting-list entry (Member.STMEMBERSETWAIT)
        public string Text { get; set; }     // human label shown in the picker
    }

    public static class AutomationTestTools
    {
        /// <summary>
        /// IsEnabled reads this parameter name for the given owner.
        /// </summary>
        public const string Parameter = "automation_test_tools";

        /// <summary>
        /// Returns true only when the automation module is on and the owner's parameter value is
        /// exactly "1"; any other value counts as off.
        /// </summary>
        public static bool IsEnabled(ConnectedUser aConnectedUser, int aOwnerId)
        {
            return AutomationFactory.IsModuleEnabled(aConnectedUser) && aConnectedUser.GetParameterValue(Parameter, aOwnerId) == "1";
        }

        // The member's own schedules for the chosen trigger family — cancelled/absent/present sessions
        // included so the operator can pick e.g. a cancelled class for member_cancelled_reservation or
        // a past session without booking one.
        public static (string, List<AutomationTestTarget>) GetTargets(ConnectedUser aConnectedUser, AutomationTriggerType aType, int aMemberId, int aSaleId)
        {
            List<AutomationTestTarget> lList = new List<AutomationTestTarget>();
            // Stays empty when the name lookup returns no row or a null name.
            string lName = "";
            // the 10 most recent past sessions plus the 10 next ones: a member with future bookings
            // must not hide their whole past
            bool lWaitlist = aType == AutomationTriggerType.WaitlistJoined || aType == AutomationTriggerType.WaitlistExpired; // their waiting-list entries
            // A member is matched by member_id. When aMemberId is zero or less, the lead is
            // matched by sale_id among rows that have no member. The predicate is reused in the
            // subqueries with its alias rewritten to ms.
            string lWhere = aMemberId > 0 ? "x.member_id = @member_id" : "ISNULL(x.member_id, 0) = 0 AND x.sale_id = @sale_id";
            // The sessions set combines up to 10 sessions before @now (newest first) with up to 10
            // at or after it (earliest first), then sorts the combined rows by start date
            // descending. For example, 15 past bookings and 3 future ones give 13 rows.
            string lSql = (aMemberId > 0
                ? "SELECT TOP 1 LTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, '')) FROM Member.STMEMBER m WHERE m.member_id = @member_id;"
                : "SELECT TOP 1 LTRIM(ISNULL(s.firstname, '') + ' ' + ISNULL(s.lastname, '')) FROM Sales.STSALE s WHERE s.sale_id = @sale_id;")
                + "\nSELECT x.set_sequence_no, c.start_date, ISNULL(NULLIF(c.cal_description, ''), c.plan_set_id), ISNULL(x.cancelled, 0), x.present"
                + "\nFROM (SELECT * FROM (SELECT TOP 10 ms.* FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c0 ON c0.cal_id = ms.cal_id"
                + "\n      WHERE " + lWhere.Replace("x.", "ms.") + " AND c0.start_date < @now ORDER BY c0.start_date DESC) p"
                + "\n      UNION ALL"
                + "\n      SELECT * FROM (SELECT TOP 10 ms.* FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c0 ON c0.cal_id = ms.cal_id"
                + "\n      WHERE " + lWhere.Replace("x.", "ms.") + " AND c0.start_date >= @now ORDER BY c0.start_date) f) x"
                + "\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = x.cal_id"
                + "\nORDER BY c.start_date DESC;"
                + (lWaitlist
                    ? "\nSELECT TOP 20 x.set_sequence_no, c.start_date, ISNULL(NULLIF(c.cal_description, ''), c.plan_set_id)" + "\nFROM Member.STMEMBERSETWAIT x INNER JOIN Planner.STCALENDAR c ON c.cal_id = x.cal_id" + "\nWHERE " + lWhere + " ORDER BY c.start_date DESC;"
                    : "");
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                // Both ids are always bound, even though the chosen predicate uses only one of
                // them.
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                // The past/future split follows the connected user's clock.
                lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // The first result set is always consumed, so the reader is positioned before
                    // moving on to the sessions.
                    if (lReader.Read())
                        lName = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                    if (lReader.NextResult())
                    {
                        // A cancelled session is labelled as cancelled. The present label appears
                        // only on non-cancelled rows whose present flag is non-null and true.
                        while (lReader.Read())
                            lList.Add(new AutomationTestTarget
                            {
                                Id = lReader.GetInt32(0),
                                Text = lReader.GetDateTime(1).ToString("dd/MM/yyyy HH:mm") + " · " + (lReader.IsDBNull(2) ? "" : lReader.GetString(2))
                                    + (Convert.ToInt32(lReader.GetValue(3)) == 1 ? " · cancelled" : (!lReader.IsDBNull(4) && lReader.GetBoolean(4) ? " · present" : ""))
                            });
                    }
                    // waiting list is the last (optional) result set; inserted FIRST so it lands at the top of the picker
                    if (lWaitlist && lReader.NextResult())
                        while (lReader.Read())
                            lList.Insert(0, new AutomationTestTarget
                            {
                                Id = lReader.GetInt32(0),
                                Waitlist = true,
                                Text = lReader.GetDateTime(1).ToString("dd/MM/yyyy HH:mm") + " · " + (lReader.IsDBNull(2) ? "" : lReader.GetString(2)) + " · waiting list"
                            });
                }
            }
            // Each waiting-list row is inserted at index 0, so their read order is reversed and
            // the oldest waiting-list entry ends up first, followed by the sessions.
            return (lName, lList);
        }

        // Queues one synthetic journey event for the selected member or lead. Builds a realistic
        // payload from the chosen booking or appointment.
        public static string Inject(ConnectedUser aConnectedUser, int aOwnerId, AutomationDetail aAutomation, JObject aTriggerCfg, int aMemberId, int aSaleId, int aRefId, bool aWaitlist)
        {
            // Each refusal returns a message before anything is written, and null is returned only
            // after the insert.
            if (!IsEnabled(aConnectedUser, aOwnerId))
                return "The test tools are off for this club (parameter automation_test_tools).";
            if (aAutomation.Status != AutomationStatus.Active)
                return "Activate the journey first: the engine only runs live journeys.";
            AutomationTriggerType lType = aAutomation.TriggerType;
            // Whether the journey targets leads depends on the trigger type and its config. The
            // matching id, sale for leads or member for members, must be positive.
            bool lIsLead = AutomationTriggerTypes.IsLeadJourney((int)lType, aTriggerCfg);
            if (lIsLead ? aSaleId <= 0 : aMemberId <= 0)
                return lIsLead ? "This journey is for leads: choose a lead." : "This journey is for members: choose a member.";
            JObject lPayload;
            if (AutomationReservationEvents.IsMemberLevel(lType))
            {
                // Member-level triggers carry no instance data, so the payload starts empty and
                // aRefId is queued unchanged.
                lPayload = new JObject();
            }
            else if (lType == AutomationTriggerType.LeadAppointmentBeforeStart)
            {
                // a planned appointment of the lead anchors the before-start offset
                string lApptPayload = AutomationLeadAppointments.PayloadFor(aConnectedUser, aRefId, aSaleId);
                if (lApptPayload == null)
                    return "That lead has no planned appointment.";
                lPayload = JObject.Parse(lApptPayload);
                // The ref id is replaced by the sale step read from the appointment payload, which
                // anchors the event to that step rather than to the value passed in.
                aRefId = AutomationLeadAppointments.SaleStepId(lPayload);
            }
            else
            {
                string lInstance = AutomationReservationEvents.PayloadFor(aConnectedUser, aRefId, aWaitlist, aMemberId, aSaleId);
                // A null payload stops the injection, so no row is queued for a booking that
                // PayloadFor does not return for this member, lead or waiting-list choice.
                if (lInstance == null)
                    return "That booking does not belong to this member or lead.";
                lPayload = JObject.Parse(lInstance);
            }
            // Both keys take the trigger config's "param" value. A missing config or key gives 0.
            lPayload["param"] = aTriggerCfg?.Value<int?>("param") ?? 0;
            lPayload["count"] = aTriggerCfg?.Value<int?>("param") ?? 0;
            // These two fields are stamped onto every injected payload, whatever the trigger
            // family.
            lPayload["test"] = true;
            lPayload["automation_id"] = aAutomation.AutomationId;
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, sale_id, payload, created_on, ref_id)
VALUES (@owner_id, @trigger_type, @member_id, @sale_id, @payload, @now, @ref_id)", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@trigger_type", (int)lType);
                // A lead event stores member_id 0 together with the sale, while a member event
                // stores a null sale_id.
                lCommand.Parameters.AddWithValue("@member_id", lIsLead ? 0 : aMemberId);
                lCommand.Parameters.AddWithValue("@sale_id", lIsLead ? (object)aSaleId : DBNull.Value);
                // The payload is serialized without indentation and cut to 1000 characters, the
                // same limit the producer methods use.
                lCommand.Parameters.AddWithValue("@payload", ClubUtilities.Truncate(lPayload.ToString(Newtonsoft.Json.Formatting.None), 1000));
                lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                // A ref id of zero or less, such as an empty pick for a member-level trigger, is
                // stored as NULL.
                lCommand.Parameters.AddWithValue("@ref_id", aRefId > 0 ? (object)aRefId : DBNull.Value);
                lCommand.ExecuteNonQuery();
            }
            return null;
        }
    }
}
