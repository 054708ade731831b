/*
 * Reads a member's contact and visit history from SQL Server: the messages sent to them, the
 * automation runs they were in with the path they walked, and how often they came in. Each public
 * method opens its own connection through ConnectedUser, so the constructor must set it before any
 * call. GetMessages gets its rows from DLMessages and gives each one a channel through ChannelOf.
 * GetJourneys loads runs and their logged steps with two queries on one connection, parses each
 * run's stored flow and passes both to BuildSteps, which lays the steps out along the graph.
 * TableExists checks for the automation tables before they are queried, and the two visit queries
 * share one check-in filter and count visits made as the member or logged under child_member_id.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Read-only views over what the club has sent to a member and how the
    /// member took part.
    /// </summary>
    public class MemberProfileComms : BusinessObject
    {
        /// <summary>
        /// Stores the user whose GetConnection every method here calls, so it must be set before
        /// anything else runs.
        /// </summary>
        public MemberProfileComms(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>The latest messages exchanged with the member, at most aTop.</summary>
        public List<MemberProfileMessage> GetMessages(int aMemberId, int aTop = 300)
        {
            // A club that has never run a journey may not have this table at all.
            bool lJourneyTable = TableExists("Automation.STAUTOMATIONRUNSTEP");

            List<MemberMessageRecord> lRows;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // TableExists has already opened and closed its own connection by now, and the
                // existence flag goes to the data layer with the member and row limit; this
                // connection is disposed before the mapping loop runs.
                lRows = DLMessages.GetMemberMessages(lConnection, aMemberId, aTop, lJourneyTable);
            }

            List<MemberProfileMessage> lResult = new List<MemberProfileMessage>();
            foreach (MemberMessageRecord lRow in lRows)
            {
                // A null address becomes empty so that ChannelOf, IndexOf and StartsWith never run
                // on null.
                string lAddress = lRow.Addr ?? string.Empty;
                string lSubject = lRow.Subject;

                // The "whatsapp:" prefix is cut from the shown address, so "whatsapp:+32470" shows
                // as "+32470". A "WhatsApp" subject on box 2 is blanked because ChannelOf has
                // already used it to tag the row. A missing date becomes DateTime.MinValue, and
                // Opened and Failed are true only when the column is exactly 1.
                lResult.Add(new MemberProfileMessage
                {
                    Box = lRow.Box,
                    Id = lRow.Id,
                    Channel = ChannelOf(lRow.Box, lAddress, lSubject),
                    Address = lAddress.StartsWith("whatsapp:", StringComparison.OrdinalIgnoreCase)
                        ? lAddress.Substring("whatsapp:".Length)
                        : lAddress,
                    Subject = (lSubject == "WhatsApp" && lRow.Box == 2) ? string.Empty : lSubject,
                    Preview = lRow.Body,
                    Date = lRow.Dt ?? DateTime.MinValue,
                    Opened = lRow.Opened == 1,
                    Failed = lRow.Failed == 1,
                    ErrorText = lRow.ErrorText,
                    Sender = lRow.Sender,
                    JourneyName = lRow.Journey ?? string.Empty
                });
            }
            return lResult;
        }

        private static MemberMessageChannel ChannelOf(int aBox, string aAddress, string aSubject)
        {
            if (aBox == 4) { return MemberMessageChannel.Push; }

            if (aAddress.IndexOf('@') >= 0) { return MemberMessageChannel.Email; }
            if (aAddress.StartsWith("whatsapp:", StringComparison.OrdinalIgnoreCase)
                || (aBox == 2 && aSubject == "WhatsApp"))
            {
                return MemberMessageChannel.WhatsApp;
            }
            return MemberMessageChannel.Sms;
        }

        /// <summary>
        /// The automation runs this member was enrolled in, each with the path
        /// they actually walked - so journeys that finished or were stopped
        /// before they were rewritten in the builder remain readable.
        /// </summary>
        public List<MemberJourneyRun> GetJourneys(int aMemberId)
        {
            List<MemberJourneyRun> lRuns = new List<MemberJourneyRun>();
            // With no run table there is nothing to show, so the method returns an empty list
            // instead of letting the query fail.
            if (!TableExists("Automation.STAUTOMATIONRUN")) { return lRuns; }

            // Run id -> (current node, flow json) so steps can be laid out in graph
            // order later without a second round trip.
            Dictionary<int, (string Current, string Flow)> lMeta = new Dictionary<int, (string, string)>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // One row per run, newest first. The ISNULLs turn missing text into empty strings
                // so GetString does not meet DBNull. The LEFT JOIN keeps a run whose version row
                // is gone, with an empty flow. Runs of deleted automations are still returned and
                // flagged through the CASE column.
                using (SqlCommand lCommand = new SqlCommand(
                    "\r\nSELECT r.run_id, r.automation_id, a.name, CASE WHEN a.deleted_on IS NULL THEN 0 ELSE 1 END, r.status, r.entered_on, r.finished_on,\r\n       r.next_run_on, r.goal_reached_on, ISNULL(r.exit_reason, ''), ISNULL(r.current_node, ''), ISNULL(v.flow_json, '')\r\nFROM Automation.STAUTOMATIONRUN r\r\nJOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id\r\nLEFT JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = r.version_id\r\nWHERE r.member_id = @member_id\r\nORDER BY r.entered_on DESC", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            MemberJourneyRun lRun = new MemberJourneyRun
                            {
                                RunId = lReader.GetInt32(0),
                                AutomationId = lReader.GetInt32(1),
                                Name = lReader.GetString(2),
                                AutomationDeleted = lReader.GetInt32(3) == 1,
                                Status = (Automation.AutomationRunStatus)lReader.GetByte(4),
                                EnteredOn = lReader.GetDateTime(5),
                                FinishedOn = lReader.IsDBNull(6) ? null : (DateTime?)lReader.GetDateTime(6),
                                NextRunOn = lReader.IsDBNull(7) ? null : (DateTime?)lReader.GetDateTime(7),
                                GoalReachedOn = lReader.IsDBNull(8) ? null : (DateTime?)lReader.GetDateTime(8),
                                ExitReason = lReader.GetString(9)
                            };
                            // The current node and flow JSON are kept aside by run id rather than
                            // on the run object, and are read back in the loop below.
                            lMeta[lRun.RunId] = (lReader.GetString(10), lReader.GetString(11));
                            lRuns.Add(lRun);
                        }
                    }
                }

                // Leaving here when there are no runs means the IN list below never ends up empty,
                // which would not be valid SQL.
                if (lRuns.Count == 0) { return lRuns; }

                Dictionary<int, List<(string NodeId, string StepType, byte Status, string Detail, DateTime ExecutedOn)>> lSteps =
                    new Dictionary<int, List<(string, string, byte, string, DateTime)>>();
                // All steps for all runs come in one query, with the IN list built from the
                // integer run ids read above. Ordering by runstep_id gives each run's log in
                // ascending id order, so in BuildSteps a later entry for the same node overwrites
                // an earlier one.
                using (SqlCommand lCommand = new SqlCommand(
                    "SELECT run_id, node_id, step_type, status, ISNULL(detail, ''), executed_on FROM Automation.STAUTOMATIONRUNSTEP"
                    + " WHERE run_id IN (" + string.Join(",", System.Linq.Enumerable.Select(lRuns, delegate(MemberJourneyRun r) { return r.RunId; })) + ") ORDER BY runstep_id", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            int lRunId = lReader.GetInt32(0);
                            List<(string, string, byte, string, DateTime)> lList;
                            // Steps are grouped per run id, and each run's list is created the
                            // first time one of its steps is read.
                            if (!lSteps.TryGetValue(lRunId, out lList))
                            {
                                lSteps[lRunId] = lList = new List<(string, string, byte, string, DateTime)>();
                            }
                            lList.Add((lReader.GetString(1), lReader.GetString(2), lReader.GetByte(3), lReader.GetString(4), lReader.GetDateTime(5)));
                        }
                    }
                }

                foreach (MemberJourneyRun lRun in lRuns)
                {
                    List<(string NodeId, string StepType, byte Status, string Detail, DateTime ExecutedOn)> lDone;
                    lSteps.TryGetValue(lRun.RunId, out lDone);
                    // A run with no logged steps still gets an empty log, so BuildSteps can lay
                    // out its flow from the trigger.
                    if (lDone == null) { lDone = new List<(string, string, byte, string, DateTime)>(); }

                    (string Current, string Flow) lM = lMeta[lRun.RunId];
                    Automation.AutomationFlow lFlow;
                    // Flow JSON that cannot be parsed, or is empty because the version was
                    // missing, falls back to an empty flow, so one bad run does not fail the whole
                    // list.
                    try { lFlow = Automation.AutomationFlow.Parse(lM.Flow); } catch { lFlow = new Automation.AutomationFlow(); }

                    // Keep the enrolment trigger even for runs that never made a
                    // decision, so "which trigger put them in" is always answerable.
                    try { lRun.TriggerParam = lFlow.TriggerNode?.Cfg?.Value<int?>("param"); } catch { }

                    // Steps are built per run while the connection is still open, though
                    // BuildSteps itself does not use it.
                    lRun.Steps = BuildSteps(lRun, lFlow, lDone, lM.Current);
                }
            }
            return lRuns;
        }

        /// <summary>
        /// Lays out what actually happened, in graph order: from the trigger,
        /// along whichever path the member walked.
        /// </summary>
        private static List<MemberJourneyStep> BuildSteps(MemberJourneyRun aRun, Automation.AutomationFlow aFlow,
            List<(string NodeId, string StepType, byte Status, string Detail, DateTime ExecutedOn)> aLog, string aCurrent)
        {
            // A node that ran twice keeps only its last log entry.
            List<MemberJourneyStep> lSteps = new List<MemberJourneyStep>();

            // Last outcome per node: a node that ran twice (looped back) shows
            // the most recent result.
            Dictionary<string, (string NodeId, string StepType, byte Status, string Detail, DateTime ExecutedOn)> lDone =
                new Dictionary<string, (string, string, byte, string, DateTime)>();
            foreach (var lEntry in aLog)
            {
                // Entries with an empty node id cannot be placed on the graph, so they are left
                // out.
                if (lEntry.NodeId.Length == 0) { continue; }
                lDone[lEntry.NodeId] = lEntry;
            }

            Automation.AutomationFlowNode lNode = aFlow.TriggerNode;
            HashSet<string> lSeen = new HashSet<string>();
            // Any status other than InProgress counts as ended, and this decides the clean-up at
            // the end.
            bool lEnded = aRun.Status != Automation.AutomationRunStatus.InProgress;

            // HashSet.Add returns false for a node already visited, so a loop in the flow ends the
            // walk. Each node therefore appears at most once, and a null trigger gives an empty
            // list.
            while (lNode != null && lSeen.Add(lNode.Id))
            {
                // A node with no log entry keeps the State it starts with. The clean-up below
                // treats Pending as never run.
                MemberJourneyStep lStep = new MemberJourneyStep { NodeId = lNode.Id, Type = lNode.Type };

                (string NodeId, string StepType, byte Status, string Detail, DateTime ExecutedOn) lOutcome;
                if (lDone.TryGetValue(lNode.Id, out lOutcome))
                {
                    // Done and Sent both show as Done, Waiting shows as Wait, and every other
                    // logged status shows as Skipped.
                    switch ((Automation.AutomationRunStepStatus)lOutcome.Status)
                    {
                        case Automation.AutomationRunStepStatus.Done:
                        case Automation.AutomationRunStepStatus.Sent:
                        {
                            lStep.State = MemberJourneyStepState.Done; break;
                        }
                        case Automation.AutomationRunStepStatus.Waiting:
                        {
                            lStep.State = MemberJourneyStepState.Wait; break;
                        }
                        default:
                        {
                            lStep.State = MemberJourneyStepState.Skipped; break;
                        }
                    }
                    // A step still waiting shows when the run resumes.
                    lStep.On = (lStep.State == MemberJourneyStepState.Wait && aRun.NextRunOn.HasValue)
                        ? aRun.NextRunOn : (DateTime?)lOutcome.ExecutedOn;
                    // Detail comes from the last log entry for this node, or is empty when the
                    // step query had none.
                    lStep.Detail = lOutcome.Detail;
                }

                // The run is parked at this wait: show when it resumes.
                if (!lEnded && lNode.Id == aCurrent && aRun.NextRunOn.HasValue
                    && (lNode.Type == "wait" || lNode.Type == "wait_until"))
                {
                    // This overrides whatever the log said for the node the run is parked at, but
                    // only for wait or wait_until nodes on a run that has not ended and that has a
                    // resume time.
                    lStep.State = MemberJourneyStepState.Wait;
                    lStep.On = aRun.NextRunOn;
                }

                lSteps.Add(lStep);

                List<Automation.AutomationFlowEdge> lOut = aFlow.EdgesFrom(lNode.Id);
                // No outgoing edge ends the path. Otherwise the walk moves to the first target
                // that has a log entry, or to the first edge's target when none ran. For example,
                // a split to B and C where only C ran continues at C.
                if (lOut.Count == 0) { break; }
                // When the flow branches, follow the branch actually walked so
                // the list reflects the member's own path, not the first edge.
                lNode = System.Linq.Enumerable.FirstOrDefault(
                    System.Linq.Enumerable.Select(lOut, delegate(Automation.AutomationFlowEdge lE) { return aFlow.GetNode(lE.To); }),
                    delegate(Automation.AutomationFlowNode lN) { return lN != null && lDone.ContainsKey(lN.Id); }) ?? aFlow.GetNode(lOut[0].To);
            }

            // On an ended run, steps that never ran belong to branches not taken and are dropped.
            // A running run instead gets one Wait step if it has none.
            if (lEnded)
            {
                // Whatever never ran belongs to branches that were not taken.
                lSteps.RemoveAll(delegate(MemberJourneyStep s) { return s.State == MemberJourneyStepState.Pending; });
            }
            else if (!lSteps.Exists(delegate(MemberJourneyStep s) { return s.State == MemberJourneyStepState.Wait; }))
            {
                // Parked at a passed-through step: say what comes next.
                int lIndex = lSteps.FindIndex(delegate(MemberJourneyStep s) { return s.NodeId == aCurrent; });
                // If aCurrent is not among the steps, FindIndex gives -1 and Skip(0) searches from
                // the start. The first Pending step found becomes the Wait step, with On taken
                // from NextRunOn, which may be null.
                MemberJourneyStep lNext = System.Linq.Enumerable.FirstOrDefault(
                    System.Linq.Enumerable.Skip(lSteps, lIndex + 1), delegate(MemberJourneyStep s) { return s.State == MemberJourneyStepState.Pending; });
                if (lNext != null) { lNext.State = MemberJourneyStepState.Wait; lNext.On = aRun.NextRunOn; }
            }

            return lSteps;
        }

        /// <summary>
        /// Distinct visit days this week, this month and over the last 90 days,
        /// with the weekly average over those 90 days.
        /// </summary>
        public (int Week, int Month, int Total, decimal PerWeek) GetAttendance(int aMemberId)
        {
            // Both visit queries use the same status filter fragment on l.checkin_status, so they
            // agree on what counts as a visit.
            string lFilter = CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status");
            // The week starts on Monday whatever @@DATEFIRST is. With DATEFIRST 7 a Wednesday has
            // weekday 4 and (4+7-2)%7 = 2, and with DATEFIRST 1 it has weekday 3 and (3+1-2)%7 =
            // 2, so both go two days back. @from is 89 days back, so the window is 90 days
            // including today. Own visits (child id null or 0) and visits logged with this member
            // as the child are merged, and COUNT DISTINCT counts a day once even if both sides
            // have it.
            string lSql = "\r\nDECLARE @today date = CAST(@now AS date);\r\nDECLARE @week_start date = DATEADD(day, -((DATEPART(weekday, @today) + @@DATEFIRST - 2) % 7), @today);\r\nDECLARE @month_start date = DATEFROMPARTS(YEAR(@today), MONTH(@today), 1);\r\nDECLARE @from date = DATEADD(day, -89, @today);\r\nWITH v AS (\r\n    SELECT l.visit_day FROM Member.STMEMBERLOG l WITH (NOLOCK)\r\n    WHERE l.member_id = @member_id AND ISNULL(l.child_member_id, 0) = 0 AND l.visit_day >= @from AND " + lFilter + "\r\n    UNION ALL\r\n    SELECT l.visit_day FROM Member.STMEMBERLOG l WITH (NOLOCK)\r\n    WHERE l.child_member_id = @member_id AND l.child_member_id IS NOT NULL AND l.visit_day >= @from AND " + lFilter + "\r\n)\r\nSELECT COUNT(DISTINCT CASE WHEN visit_day >= @week_start THEN visit_day END),\r\n       COUNT(DISTINCT CASE WHEN visit_day >= @month_start THEN visit_day END),\r\n       COUNT(DISTINCT visit_day)\r\nFROM v";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // "Today" comes from Now rather than the database clock.
                    lCommand.Parameters.AddWithValue("@now", Now);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        // An aggregate query without GROUP BY still returns one row, so the
                        // fallback applies only if no row comes back.
                        if (!lReader.Read()) { return (0, 0, 0, 0); }
                        int lWeek = lReader.GetInt32(0);
                        int lMonth = lReader.GetInt32(1);
                        int lTotal = lReader.GetInt32(2);
                        // The average is the 90-day total spread over 90/7 weeks and rounded to
                        // one decimal: 26 days gives 26/90*7 = 2.02, shown as 2.0.
                        return (lWeek, lMonth, lTotal, Math.Round((decimal)lTotal / 90 * 7, 1));
                    }
                }
            }
        }

        /// <summary>
        /// The newest visit day, or null. Unlike the attendance counts this has
        /// no cut-off, so a member who last came long ago still shows that day
        /// instead of looking like they never came.
        /// </summary>
        public DateTime? GetLastVisit(int aMemberId)
        {
            string lFilter = CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status");
            // Each branch takes its own MAX and the outer MAX picks the later of the two. MAX
            // ignores NULL, so an empty branch does not hide the other one.
            string lSql = "\r\nSELECT MAX(visit_day) FROM (\r\n    SELECT MAX(l.visit_day) AS visit_day FROM Member.STMEMBERLOG l WITH (NOLOCK)\r\n    WHERE l.member_id = @member_id AND ISNULL(l.child_member_id, 0) = 0 AND " + lFilter + "\r\n    UNION ALL\r\n    SELECT MAX(l.visit_day) FROM Member.STMEMBERLOG l WITH (NOLOCK)\r\n    WHERE l.child_member_id = @member_id AND l.child_member_id IS NOT NULL AND " + lFilter + "\r\n) v";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    object lValue = lCommand.ExecuteScalar();
                    // When the member never visited, the scalar is DBNull, which is not a
                    // DateTime, so null is returned.
                    return lValue is DateTime lDay ? lDay : (DateTime?)null;
                }
            }
        }

        private bool TableExists(string aTable)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // OBJECT_ID with type 'U' matches only user tables, and the name passed in carries
                // its schema. A view or a missing table gives 0.
                using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN OBJECT_ID(@t, 'U') IS NULL THEN 0 ELSE 1 END", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@t", aTable);
                    // The check runs on a connection of its own, so GetMessages opens two
                    // connections and GetJourneys opens one more before its main queries.
                    return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
                }
            }
        }
    }
}
