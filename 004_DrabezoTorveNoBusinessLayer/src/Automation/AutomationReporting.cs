/*
 * Reads journey runs back out of the run log for reporting: totals and cost for one automation, a
 * list of runs, one run's step trail, and one member's timeline across journeys, plus one write
 * that ends an active run. Each method opens its own connection through ConnectedUser and sends
 * one SQL batch. Where a batch returns several result sets, it reads them in order with
 * NextResult, so the reading code must follow the order of the SELECTs. Every query takes an owner
 * id, and 0 turns the owner filter off. Status codes are compared as raw numbers in SQL and cast
 * to enums when read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  /// <summary>
  /// Reading journey outcomes back out of the run log.
  /// </summary>
  public class AutomationReporting : BusinessObject
  {
    public const int FilterDeliveryProblem = 90;

    public AutomationReporting(ConnectedUser aConnectedUser)
    {
      // Every method draws its SqlConnection from this user, so it must be set before any query
      // runs.
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// One entry in GetMemberTimeline's event list: a single step from any journey, tagged with the
    /// name of its automation.
    /// </summary>
    public class AutomationMemberEvent
    {
      public string AutomationName { get; set; }
      public string StepType { get; set; }
      public AutomationRunStepStatus Status { get; set; }
      public string Detail { get; set; }
      public DateTime ExecutedOn { get; set; }
    }

    /// <summary>
    /// Filled by GetMemberTimeline. Events starts as an empty list, so callers can loop over it
    /// even when the member has no steps.
    /// </summary>
    public class AutomationMemberTimeline
    {
      public int MessagesLast30d { get; set; }
      public int ActiveJourneys { get; set; }
      public List<AutomationMemberEvent> Events { get; set; } = new List<AutomationMemberEvent>();
    }

    /// <summary>What happened to the members one journey sent: how far they got, what it cost.</summary>
    public AutomationResults GetResults(int aOwnerId, int aAutomationId, int aDays)
    {
      AutomationResults lResults = new AutomationResults();
      // An aDays below 1 is raised to 1, so the window always covers at least one day; for
      // example, aDays 0 or -5 both look back one day from Now.
      DateTime lSince = Now.AddDays(-Math.Max(1, aDays));

      // The batch returns three result sets, read in order below: headline counts, per-node counts
      // for the live version, then sent counts and billable units per channel. entered and
      // funnel_entered leave out run status 4. in_flow ignores @since, so it counts every run
      // still at status 0 whenever it entered.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT
  (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN r
   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id AND r.entered_on >= @since AND r.status <> 4) AS entered,
  (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN r
   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id AND r.status = 0) AS in_flow,
  (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN r
   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id AND r.entered_on >= @since
     AND r.goal_reached_on IS NOT NULL) AS goal_reached,
  (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN r
   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id AND r.entered_on >= @since
     AND r.version_id = a.live_version_id AND r.status <> 4) AS funnel_entered,
  ISNULL((SELECT v.version_nr FROM Automation.STAUTOMATIONVERSION v WHERE v.version_id = a.live_version_id), 0) AS funnel_version_nr
FROM Automation.STAUTOMATION a
WHERE a.owner_id IN (@owner_id, 0) AND a.automation_id = @automation_id;

SELECT rs.node_id, MAX(rs.step_type) AS step_type,
       COUNT(DISTINCT r.run_id) AS reached,
       COUNT(DISTINCT CASE WHEN rs.status = 3 THEN r.run_id END) AS skipped
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id AND r.entered_on >= @since
  AND r.version_id = a.live_version_id AND r.status <> 4
GROUP BY rs.node_id;

SELECT rs.step_type, COUNT(*) AS sent, COUNT(*) AS units
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id
  AND rs.status = 1 AND rs.executed_on >= @since AND rs.step_type <> 'agent'
GROUP BY rs.step_type
UNION ALL
-- the reactivation agent: sent = every message it sent; units = what the club pays for
-- (an sms thread per message, a WhatsApp thread per conversation of 24 hours)
SELECT 'agent', ISNULL(SUM(t.turns), 0), ISNULL(SUM(CASE WHEN t.channel = 2 AND t.turns > 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24
            THEN 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24
            ELSE t.turns END), 0)
FROM Automation.STAGENTTHREAD t
WHERE (@owner_id = 0 OR t.owner_id = @owner_id) AND t.automation_id = @automation_id AND t.last_outbound_on >= @since
HAVING ISNULL(SUM(t.turns), 0) > 0;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
        lCommand.Parameters.AddWithValue("@since", lSince);

        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // There is no row when no automation with this id is found for the owner; the automation
          // table also accepts rows with owner 0. Results then keeps whatever a new
          // AutomationResults holds.
          if (lReader.Read())
          {
            lResults.Entered = lReader.GetInt32(0);
            lResults.InFlowNow = lReader.GetInt32(1);
            lResults.GoalReached = lReader.GetInt32(2);
            lResults.FunnelEntered = lReader.GetInt32(3);
            lResults.FunnelVersionNr = lReader.GetInt32(4);
            // These are runs in the window on a version other than the live one; for example, 120
            // entered with 100 on the live version gives 20.
            lResults.OtherVersionRuns = lResults.Entered - lResults.FunnelEntered;
          }
          // Per-node rows count distinct runs, so a run that passed a node twice counts once.
          // Skipped counts the runs with a step of status 3 at that node.
          if (lReader.NextResult())
          {
            while (lReader.Read())
            {
              lResults.PerNode.Add(new AutomationNodeCount
              {
                NodeId = lReader.GetString(0),
                StepType = lReader.GetString(1),
                Reached = lReader.GetInt32(2),
                Skipped = lReader.IsDBNull(3) ? 0 : lReader.GetInt32(3)
              });
            }
          }

          // Price per unit. Any channel other than sms and agent is priced at zero, so those
          // channels add to the counts but not to the cost.
          const decimal lSmsPrice = 0.10m;
          const decimal lAgentPrice = 0.10m;
          // For ordinary steps, sent and units are the same COUNT, so cost is count × price. For
          // channel 2 threads, the agent row bills one unit per started 24-hour span when that is
          // fewer than turns. A thread with 5 turns and 30 hours from open to last outbound gives
          // 1 + 30/24 = 2 units, or 0.20. The HAVING clause drops the agent row when it sent
          // nothing.
          if (lReader.NextResult())
          {
            while (lReader.Read())
            {
              string lStepType = lReader.GetString(0);
              int lCount = lReader.GetInt32(1);
              int lUnits = lReader.GetInt32(2);
              decimal lPrice = lStepType == "sms" ? lSmsPrice : lStepType == "agent" ? lAgentPrice : 0m;
              lResults.PerChannel.Add(new AutomationChannelCost
              {
                Channel = lStepType,
                Count = lCount,
                Cost = lUnits * lPrice
              });
            }
          }
          // The total is summed after the channel loop, so it is 0 when the third result set is
          // missing or empty.
          lResults.Cost = lResults.PerChannel.Sum(c => c.Cost);
          return lResults;
        }
      }
    }

    /// <summary>One row per run: who, where they are, where they arrived.</summary>
    /// <param name="aStatusFilter">null for all; 90 = delivery problems (a step that failed, or one still retrying)</param>
    public List<AutomationRunRow> GetRunHistory(int aOwnerId, int aAutomationId, int? aStatusFilter, string aQuery, int aTop = 200)
    {
      List<AutomationRunRow> lRows = new List<AutomationRunRow>();
      // Name and city come from the sale when the run has one, otherwise from the member. Rows
      // come newest entry first, capped at @top.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP (@top) r.run_id, r.member_id,
       CASE WHEN r.sale_id IS NOT NULL THEN RTRIM(ISNULL(s.firstname, '') + ' ' + ISNULL(s.lastname, ''))
            ELSE RTRIM(ISNULL(m.name, '') + ' ' + ISNULL(m.surname, '')) END AS member_name,
       CASE WHEN r.sale_id IS NOT NULL THEN ISNULL(s.city, '') ELSE ISNULL(m.city, '') END AS city,
       r.status, ISNULL(r.current_node, '') AS current_node, r.entered_on,
       (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUNSTEP rs
        WHERE rs.run_id = r.run_id AND rs.status = 1) AS message_count,
       ISNULL(r.sale_id, 0) AS sale_id,
       -- A reservation journey runs once per booking: the list names the booking, not the city (Robin 07/10/2026)
       JSON_VALUE(r.context_json, '$.reservation.setId') AS res_set,
       JSON_VALUE(r.context_json, '$.reservation.startsAt') AS res_start
FROM Automation.STAUTOMATIONRUN r
LEFT JOIN Member.STMEMBER m ON m.member_id = r.member_id
LEFT JOIN Sales.STSALE s ON s.sale_id = r.sale_id
WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = @automation_id
  AND (@status IS NULL OR r.status = @status
       OR (@status = 90 AND EXISTS (SELECT 1 FROM Automation.STAUTOMATIONRUNSTEP f
                                    WHERE f.run_id = r.run_id AND f.step_type IN ('email', 'sms', 'push')
                                      AND (f.status = 2 OR (f.status = 1 AND f.detail LIKE 'Delivery failing%')))))
  AND (@query = '' OR m.name LIKE '%' + @query + '%' OR m.surname LIKE '%' + @query + '%'
       OR s.firstname LIKE '%' + @query + '%' OR s.lastname LIKE '%' + @query + '%')
ORDER BY r.entered_on DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
        // null becomes DBNull, so the SQL's '@status IS NULL' test turns the status filter off.
        lCommand.Parameters.AddWithValue("@status", aStatusFilter == null ? (object)DBNull.Value : aStatusFilter.Value);
        // A null query becomes an empty string, which the SQL reads as no name filter. Longer
        // input is cut to 100 characters and matched as a substring of the first or last name, on
        // either the member or the sale.
        lCommand.Parameters.AddWithValue("@query", Truncate(aQuery ?? "", 100));
        lCommand.Parameters.AddWithValue("@top", aTop);

        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            lRows.Add(new AutomationRunRow
            {
              RunId = lReader.GetInt32(0),
              MemberId = lReader.GetInt32(1),
              MemberName = lReader.GetString(2),
              MemberMeta = lReader.GetString(3),
              Status = (AutomationRunStatus)lReader.GetByte(4),
              CurrentNode = lReader.GetString(5),
              EnteredOn = lReader.GetDateTime(6),
              MessageCount = lReader.GetInt32(7),
              SaleId = lReader.GetInt32(8)
            });
            // When the run context carries a reservation, the city is replaced by the set id and
            // the start time. The Trim removes the separator when one side is missing: a set of
            // 'A12' with no start gives 'A12 · ', which trims to 'A12'. A start that fails
            // invariant-culture parsing is left out.
            if (!lReader.IsDBNull(9) || !lReader.IsDBNull(10))
            {
              string lWhen = !lReader.IsDBNull(10) && DateTime.TryParse(lReader.GetString(10), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime vWhen)
                ? vWhen.ToString("dd/MM HH:mm") : "";
              // lRows[lRows.Count - 1] is the row just added above, so only its meta text is
              // overwritten.
              lRows[lRows.Count - 1].MemberMeta = ((lReader.IsDBNull(9) ? "" : lReader.GetString(9)) + " · " + lWhen).Trim(' ', '·');
            }
          }
          return lRows;
        }
      }
    }

    /// <summary>The whole journey one member walked: the steps, in order, and what each one decided.</summary>
    public AutomationRunDetail GetRunDetail(int aOwnerId, int aRunId)
    {
      // Stays null when the run does not exist or belongs to another owner, and in that case the
      // caller gets null.
      AutomationRunDetail lDetail = null;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT r.run_id, r.member_id,
       CASE WHEN r.sale_id IS NOT NULL THEN RTRIM(ISNULL(s.firstname, '') + ' ' + ISNULL(s.lastname, ''))
            ELSE RTRIM(ISNULL(m.name, '') + ' ' + ISNULL(m.surname, '')) END AS member_name,
       r.status, r.entered_on, r.finished_on, ISNULL(r.exit_reason, '') AS exit_reason, ISNULL(r.sale_id, 0) AS sale_id
FROM Automation.STAUTOMATIONRUN r
LEFT JOIN Member.STMEMBER m ON m.member_id = r.member_id
LEFT JOIN Sales.STSALE s ON s.sale_id = r.sale_id
WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.run_id = @run_id;

SELECT rs.node_id, rs.step_type, rs.status, ISNULL(rs.detail, '') AS detail, rs.executed_on
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND rs.run_id = @run_id
ORDER BY rs.runstep_id;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@run_id", aRunId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          if (lReader.Read())
          {
            lDetail = new AutomationRunDetail
            {
              RunId = lReader.GetInt32(0),
              MemberId = lReader.GetInt32(1),
              MemberName = lReader.GetString(2),
              Status = (AutomationRunStatus)lReader.GetByte(3),
              EnteredOn = lReader.GetDateTime(4),
              FinishedOn = lReader.IsDBNull(5) ? null : (DateTime?)lReader.GetDateTime(5),
              ExitReason = lReader.GetString(6),
              SaleId = lReader.GetInt32(7)
            };
          }
          // Steps are read only when the run row was found. They arrive in ascending runstep_id
          // order.
          if (lDetail != null && lReader.NextResult())
          {
            while (lReader.Read())
            {
              lDetail.Steps.Add(new AutomationRunStepRow
              {
                NodeId = lReader.GetString(0),
                StepType = lReader.GetString(1),
                Status = (AutomationRunStepStatus)lReader.GetByte(2),
                Detail = lReader.GetString(3),
                ExecutedOn = lReader.GetDateTime(4)
              });
            }
            // MessageCount is counted from the steps already loaded, not by a separate query.
            lDetail.MessageCount = lDetail.Steps.Count(s => s.Status == AutomationRunStepStatus.Sent);
          }
          return lDetail;
        }
      }
    }

    /// <summary>
    /// What one member was part of: the steps across journeys and when they ran, plus how
    /// many journeys they are in right now.
    /// </summary>
    public AutomationMemberTimeline GetMemberTimeline(int aOwnerId, int aMemberId, int aTop = 100)
    {
      AutomationMemberTimeline lTimeline = new AutomationMemberTimeline();
      // Two result sets: first the 30-day message count and the number of runs at status 0, then
      // the newest @top steps across all of the member's journeys, with no filter on step type.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT
  (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUNSTEP rs
   INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.member_id = @member_id AND rs.status = 1
     AND rs.executed_on >= DATEADD(day, -30, @now)) AS messages30,
  (SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN r
   WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.member_id = @member_id AND r.status = 0) AS active_journeys;

SELECT TOP (@top) a.name, rs.step_type, rs.status, ISNULL(rs.detail, '') AS detail, rs.executed_on
FROM Automation.STAUTOMATIONRUNSTEP rs
INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.member_id = @member_id
ORDER BY rs.runstep_id DESC;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        // Now is passed in, so the 30-day window is measured from the application's clock rather
        // than the database server's.
        lCommand.Parameters.AddWithValue("@now", Now);
        lCommand.Parameters.AddWithValue("@top", aTop);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          if (lReader.Read())
          {
            lTimeline.MessagesLast30d = lReader.GetInt32(0);
            lTimeline.ActiveJourneys = lReader.GetInt32(1);
          }
          if (lReader.NextResult())
          {
            while (lReader.Read())
            {
              lTimeline.Events.Add(new AutomationMemberEvent
              {
                AutomationName = lReader.GetString(0),
                StepType = lReader.GetString(1),
                Status = (AutomationRunStepStatus)lReader.GetByte(2),
                Detail = lReader.GetString(3),
                ExecutedOn = lReader.GetDateTime(4)
              });
            }
          }
          return lTimeline;
        }
      }
    }

    /// <summary>Leave the flow now.</summary>
    public ReturnModel RemoveFromFlow(int aOwnerId, int aRunId, string aRemovedBy, int? aRemovedByEmpId = null)
    {
      // The UPDATE touches only a run still at status 0, and @@ROWCOUNT gates the insert, so a
      // repeated call, or a call on a run that has already ended, writes nothing. The inserted
      // 'engine' step has an empty node id and stores the reason in the run's log.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATIONRUN
SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = @reason, exited_by_emp_id = @emp_id
WHERE (@owner_id = 0 OR owner_id = @owner_id) AND run_id = @run_id AND status = 0;

IF @@ROWCOUNT > 0
    INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)
    SELECT owner_id, run_id, '', 'engine', @now, 0, @reason FROM Automation.STAUTOMATIONRUN WHERE run_id = @run_id;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@run_id", aRunId);
        lCommand.Parameters.AddWithValue("@now", Now);
        // The reason, with the name of whoever removed the run, is cut to 200 characters. A
        // missing employee id is stored as NULL.
        lCommand.Parameters.AddWithValue("@reason", Truncate("Removed from the flow by " + aRemovedBy, 200));
        lCommand.Parameters.AddWithValue("@emp_id", aRemovedByEmpId == null ? (object)DBNull.Value : aRemovedByEmpId.Value);
        lCommand.ExecuteNonQuery();
      }
      // Success is returned whether or not a run matched, so the result does not show whether
      // anything changed.
      return ReturnModelSuccess;
    }
  }
}
