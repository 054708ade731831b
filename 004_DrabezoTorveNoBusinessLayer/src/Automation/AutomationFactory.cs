/*
 * Stores automation journeys in SQL Server: a header row in STAUTOMATION plus version rows in
 * STAUTOMATIONVERSION, where version 0 is the editable draft and live_version_id points at one
 * published copy. Create writes the header and the draft row, and SaveDraft overwrites the draft.
 * Publish validates the draft, copies it into the next numbered row and points live_version_id at
 * that row; Rollback only moves that pointer. Activate, Resume, Pause and AutoPause change only
 * the status column, and Activate and Resume first validate through the same validator Publish
 * uses. Every query opens its own connection from the ConnectedUser and runs on its own, with no
 * transaction spanning two calls, and owner_id 0 marks a journey shared by all clubs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
	/// <summary>
	/// CRUD for STAUTOMATION with its version rows. Version 0 holds the draft flow, published versions
	/// are numbered from 1 and one of them is the live one.
	/// </summary>
	public class AutomationFactory : BusinessObject
	{
		/// <summary>
		/// Every instance method takes its connections, parameters and translations from this user,
		/// so the instance is unusable without one.
		/// </summary>
		public AutomationFactory(ConnectedUser aConnectedUser)
			=> this.ConnectedUser = aConnectedUser;

		/// <summary>Is the module switched on for this database. When it is off, nothing runs.</summary>
		public const string EnabledParameter = "automations_enabled";

		/// <summary>The hosts that actually run the engine, a comma separated list of machine names.</summary>
		public const string EngineHostsParameter = "automation_engine_hosts";

		/// <summary>
		/// Only the exact text "1" counts as switched on; a missing parameter becomes "" and so
		/// reads as off.
		/// </summary>
		public static bool IsModuleEnabled(ConnectedUser aConnectedUser)
			=> (aConnectedUser.Parameters.GetParameterValue(EnabledParameter, 0, false) ?? "") == "1";

		/// <summary>Every club (owner of the general database) that the engine should process.</summary>
		public static List<int> GroupOwners(ConnectedUser aConnectedUser)
		{
			// Owner 0, which this class uses for group-wide journeys, is left out by owner > 0.
			// The list comes back in ascending order, and it is empty when no profile is active.
			var lOwners = new List<int>();
			// The connection, command and reader are all disposed when this using block ends, so
			// the list is complete before it is returned.
			using (var lConnection = aConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand("SELECT owner FROM General.STDBPROFILE WHERE active = 1 AND owner > 0 ORDER BY owner", lConnection) { CommandTimeout = 30 })
			using (var lReader = lCommand.ExecuteReader())
				while (lReader.Read())
					lOwners.Add(Convert.ToInt32(lReader.GetValue(0)));
			return lOwners;
		}

		/// <summary>Does this club (or the group as a whole) have at least one active journey for the given
		/// trigger whose live flow contains a push step.</summary>
		public static bool HasLivePushJourney(ConnectedUser aConnectedUser, int aOwnerId, AutomationTriggerType aTrigger)
		{
			// Any failure in the parameter read, connection or query lands in the catch and gives
			// false, so callers never see an exception from this check.
			try
			{
				// A null user or a switched-off module answers false before any database work is
				// done.
				if (aConnectedUser == null || !IsModuleEnabled(aConnectedUser))
					return false;
				// Only the live version is joined, so a push step that exists only in the draft
				// does not count. owner_id IN (@owner_id, 0) also takes in group-wide journeys.
				// The two LIKE patterns match "type":"push" with no space or one space after the
				// colon; this is a text match on the stored JSON, not a parse.
				using (var lConnection = aConnectedUser.GetConnection())
				using (var lCommand = new SqlCommand(@"
SELECT CASE WHEN EXISTS (
    SELECT 1 FROM Automation.STAUTOMATION a
    INNER JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = a.live_version_id
    WHERE a.owner_id IN (@owner_id, 0) AND a.status = 1 AND a.trigger_type = @trigger_type
      AND (v.flow_json LIKE '%""type"":""push""%' OR v.flow_json LIKE '%""type"": ""push""%')) THEN 1 ELSE 0 END", lConnection) { CommandTimeout = 30 })
				{
					lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
					lCommand.Parameters.AddWithValue("@trigger_type", (int)aTrigger);
					// The CASE yields 1 or 0; the ?? 0 turns a null scalar into false.
					return Convert.ToInt32(lCommand.ExecuteScalar() ?? 0) == 1;
				}
			}
			catch
			{
				// Settings not read yet, or a database that is not there yet: nothing to send on
				return false;
			}
		}

		/// <summary>Whether the engine may run in this process. An empty list means nowhere, even when the
		/// module is switched on, so a machine that was never named cannot start a second copy.</summary>
		public static bool IsEngineAllowedOnThisHost(ConnectedUser aConnectedUser)
		{
			// Trimming first makes a value of only spaces count as empty, which the next line
			// turns into false.
			string lHosts = (aConnectedUser.Parameters.GetParameterValue(EngineHostsParameter, 0, false) ?? "").Trim();
			if (lHosts.Length == 0)
				return false;
			// Each entry is trimmed and compared with Environment.MachineName, ignoring case. For
			// example, "WEB1, web2" lets a host named WEB2 run the engine.
			return lHosts.Split(',').Select(h => h.Trim()).Any(h => string.Equals(h, Environment.MachineName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Every live journey in this club whose published flow no longer validates is paused rather
		/// than left running broken. Returns how many were paused.</summary>
		public int AutoPauseInvalidLive(int aOwnerId)
		{
			// The ids are read into a list and the reader is closed before the loop, because each
			// Get and AutoPause below opens a connection of its own.
			var lLiveIds = new List<int>();
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(
				"SELECT automation_id FROM Automation.STAUTOMATION WHERE owner_id = @owner_id AND status = 1", lConnection) { CommandTimeout = 120 })
			{
				// Only rows whose owner_id equals the argument are read, so group-wide journeys
				// are checked only when this is called with owner 0.
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				using (var lReader = lCommand.ExecuteReader())
					while (lReader.Read())
						lLiveIds.Add(lReader.GetInt32(0));
			}
			int lPaused = 0;
			// One validator instance serves every journey in the loop.
			var lValidator = new AutomationValidator(this.ConnectedUser);
			foreach (int lId in lLiveIds)
			{
				// Get is called without the group-wide flag. A journey deleted since the id list
				// was read comes back null and is skipped by the next check.
				AutomationDetail lDetail = Get(aOwnerId, lId);
				// A journey with no live version has nothing published to check, so it is left
				// alone.
				if (lDetail?.LiveFlowJson == null)
					continue;
				// Warnings are ignored; only the first finding marked as an error decides the
				// pause and supplies the reason text.
				AutomationValidationFinding lError = lValidator.Validate(lDetail, AutomationFlow.Parse(lDetail.LiveFlowJson), aOwnerId).FirstOrDefault(f => f.IsError);
				if (lError != null)
				{
					// The reason reads "Paused by the engine: " followed by the finding's code and
					// title, then the hint to fix and resume. AutoPause records 0 as the editor.
					AutoPause(aOwnerId, lId, "Paused by the engine: " + lError.Code + " " + lError.Title + ". Fix the step and resume.");
					lPaused++;
				}
			}
			// The count covers only journeys paused in this call, not journeys that were already
			// auto-paused.
			return lPaused;
		}

		/// <summary>One row per journey for the overview: the live status, how many members are in the flow now and
		/// what the last 30 days ran up. All of it from plain counts on the run log, fine for the overview page.</summary>
		public List<AutomationListRow> GetListRows(int aOwnerId)
		{
			var lResult = new List<AutomationListRow>();
			// Loads the club's automation settings before the list is read
			AutomationSettings.Load(this.ConnectedUser, aOwnerId);
			// Now is read once, so both windows share one instant. On day 20 of a month,
			// month_start is day 1 of that month at midnight, while the 30-day window reaches back
			// into the previous month.
			DateTime lNow = Now;
			DateTime lSentFrom = lNow.AddDays(-30);
			DateTime lMonthStart = new DateTime(lNow.Year, lNow.Month, 1);
			// The query returns one row per journey that is not deleted, for this club and
			// group-wide (owner 0), ordered by status and then name. Each OUTER APPLY counts from
			// the run tables, and ISNULL turns a missing count into 0. The sent and failing counts
			// depend on the exact detail texts 'Queued for delivery' and 'Delivery failing…'
			// written on run steps.
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
SELECT a.automation_id, a.name, a.status, a.autopause_reason, a.trigger_type, a.goal_type,
       a.edited_on, a.owner_id,
       ISNULL(v.version_nr, 0) AS live_version_nr,
       ISNULL(f.in_flow, 0) AS in_flow,
       ISNULL(s.sent30, 0) AS sent30,
       ISNULL(fl.failing, 0) AS failing,
       ISNULL(c.sms_month, 0) AS sms_month,
       ISNULL(g.entered, 0) AS entered,
       ISNULL(g.reached, 0) AS reached
FROM Automation.STAUTOMATION a
LEFT JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = a.live_version_id
OUTER APPLY (SELECT COUNT(*) AS in_flow
             FROM Automation.STAUTOMATIONRUN r
             WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = a.automation_id AND r.status = 0) f
OUTER APPLY (SELECT COUNT(*) AS sent30
             FROM Automation.STAUTOMATIONRUNSTEP rs
             INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
             WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = a.automation_id
               AND rs.status = 1 AND rs.executed_on >= @sent_from
               -- a tracked message counts as sent once it left; waiting or failing ones do not
               AND NOT (rs.outbox_id IS NOT NULL AND (rs.detail = 'Queued for delivery' OR rs.detail LIKE 'Delivery failing%'))) s
OUTER APPLY (SELECT COUNT(*) AS failing
             FROM Automation.STAUTOMATIONRUNSTEP rs
             INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
             WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = a.automation_id
               AND rs.executed_on >= @sent_from
               AND (rs.status = 2 OR (rs.status = 1 AND rs.detail LIKE 'Delivery failing%'))
               AND rs.step_type IN ('email', 'sms')) fl
OUTER APPLY (SELECT COUNT(*) AS sms_month
             FROM Automation.STAUTOMATIONRUNSTEP rs
             INNER JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id
             WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = a.automation_id
               AND rs.status = 1 AND rs.step_type = 'sms' AND rs.executed_on >= @month_start) c0
-- plus the reactivation agent: an sms thread per message, a WhatsApp thread per conversation, same price per unit
OUTER APPLY (SELECT c0.sms_month + ISNULL((SELECT SUM(CASE WHEN t.channel = 2 AND t.turns > 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24
            THEN 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24
            ELSE t.turns END) FROM Automation.STAGENTTHREAD t
                                           WHERE (@owner_id = 0 OR t.owner_id = @owner_id) AND t.automation_id = a.automation_id
                                             AND t.last_outbound_on >= @month_start), 0) AS sms_month) c
OUTER APPLY (SELECT COUNT(*) AS entered,
                    SUM(CASE WHEN r.goal_reached_on IS NOT NULL THEN 1 ELSE 0 END) AS reached
             FROM Automation.STAUTOMATIONRUN r
             WHERE (@owner_id = 0 OR r.owner_id = @owner_id) AND r.automation_id = a.automation_id
               AND r.entered_on >= @sent_from) g
WHERE a.owner_id IN (@owner_id, 0) AND a.deleted_on IS NULL
ORDER BY a.status, a.name", lConnection) { CommandTimeout = 120 })
			{
				// Inside every subquery, @owner_id = 0 switches the owner filter off, so the
				// all-clubs view counts runs from every club, while a club sees only its own runs
				// even on a group-wide journey.
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				// The 30-day window feeds three counts. sent30 counts steps with status 1, minus
				// tracked messages still queued or failing. failing counts email and sms steps
				// with status 2, or with status 1 but a failing detail. entered and reached count
				// runs that entered within the window.
				lCommand.Parameters.AddWithValue("@sent_from", lSentFrom);
				// The month window feeds the cost units: successful sms steps, plus agent thread
				// units. A WhatsApp thread (channel 2) counts min(turns, 1 + whole days between
				// opened_on and last_outbound_on); for example, 5 turns over 50 hours gives 1 +
				// 50/24 = 3 units. Any other channel counts its turns.
				lCommand.Parameters.AddWithValue("@month_start", lMonthStart);
				using (var lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						// Reached counts runs among those entered in the window that have
						// goal_reached_on set, whenever the goal was reached.
						int lEntered = lReader.GetInt32(lReader.GetOrdinal("entered"));
						int lReached = lReader.IsDBNull(lReader.GetOrdinal("reached")) ? 0 : lReader.GetInt32(lReader.GetOrdinal("reached"));
						// A NULL goal_type or a value of 0 means the journey has no goal, so no
						// conversion is shown.
						bool lHasGoal = !lReader.IsDBNull(lReader.GetOrdinal("goal_type")) && lReader.GetInt32(lReader.GetOrdinal("goal_type")) > 0;
						// Conversion is null rather than 0 when there is no goal or nobody
						// entered; for example, 10 reached of 40 entered gives 0.25. Cost is units
						// times 0.10, so 42 units come to 4.20. GroupWide is true only for owner 0
						// rows.
						lResult.Add(new AutomationListRow
						{
							AutomationId = lReader.GetInt32(lReader.GetOrdinal("automation_id")),
							Name = lReader.GetString(lReader.GetOrdinal("name")),
							Status = (AutomationStatus)lReader.GetByte(lReader.GetOrdinal("status")),
							AutoPauseReason = lReader.IsDBNull(lReader.GetOrdinal("autopause_reason")) ? "" : lReader.GetString(lReader.GetOrdinal("autopause_reason")),
							TriggerType = (AutomationTriggerType)lReader.GetInt32(lReader.GetOrdinal("trigger_type")),
							InFlow = lReader.GetInt32(lReader.GetOrdinal("in_flow")),
							Sent30d = lReader.GetInt32(lReader.GetOrdinal("sent30")),
							Failing30d = lReader.GetInt32(lReader.GetOrdinal("failing")),
							Conversion = lHasGoal && lEntered > 0 ? (double?)lReached / lEntered : null,
							CostThisMonth = lReader.GetInt32(lReader.GetOrdinal("sms_month")) * 0.10m,
							EditedOn = lReader.GetDateTime(lReader.GetOrdinal("edited_on")),
							LiveVersionNr = lReader.GetInt32(lReader.GetOrdinal("live_version_nr")),
							GroupWide = lReader.GetInt32(lReader.GetOrdinal("owner_id")) == 0
						});
					}
				}
			}
			return lResult;
		}

		/// <summary>
		/// Returns null for a missing or deleted journey, and for a group-wide one unless
		/// aIncludeGroupWide is set. A found journey may have a draft row written as a side effect,
		/// and it comes back with its published versions filled in.
		/// </summary>
		public AutomationDetail Get(int aOwnerId, int aAutomationId, bool aIncludeGroupWide = false)
		{
			AutomationDetail lDetail = null;
			// a.* means the reader below looks columns up by name, so each of those columns must
			// exist in STAUTOMATION. The draft is joined as the version_nr 0 row of the same
			// journey.
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
SELECT a.*, lv.version_nr AS live_version_nr, lv.flow_json AS live_flow_json,
       d.flow_json AS draft_flow_json
FROM Automation.STAUTOMATION a
LEFT JOIN Automation.STAUTOMATIONVERSION lv ON lv.version_id = a.live_version_id
LEFT JOIN Automation.STAUTOMATIONVERSION d ON d.automation_id = a.automation_id AND d.version_nr = 0
WHERE (a.owner_id = @owner_id OR (@group = 1 AND a.owner_id = 0)) AND a.automation_id = @automation_id AND a.deleted_on IS NULL", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				// The bool becomes a bit parameter, which the SQL compares with 1.
				lCommand.Parameters.AddWithValue("@group", aIncludeGroupWide);
				using (var lReader = lCommand.ExecuteReader())
				{
					// At most the first row is read.
					if (lReader.Read())
						lDetail = new AutomationDetail
						{
							AutomationId = lReader.GetInt32(lReader.GetOrdinal("automation_id")),
							OwnerId = lReader.GetInt32(lReader.GetOrdinal("owner_id")),
							Name = lReader.GetString(lReader.GetOrdinal("name")),
							Description = lReader.IsDBNull(lReader.GetOrdinal("description")) ? "" : lReader.GetString(lReader.GetOrdinal("description")),
							Status = (AutomationStatus)lReader.GetByte(lReader.GetOrdinal("status")),
							AutoPauseReason = lReader.IsDBNull(lReader.GetOrdinal("autopause_reason")) ? "" : lReader.GetString(lReader.GetOrdinal("autopause_reason")),
							TriggerType = (AutomationTriggerType)lReader.GetInt32(lReader.GetOrdinal("trigger_type")),
							GoalType = lReader.IsDBNull(lReader.GetOrdinal("goal_type")) ? (int?)null : lReader.GetInt32(lReader.GetOrdinal("goal_type")),
							ExitConditions = lReader.IsDBNull(lReader.GetOrdinal("exit_conditions")) ? "" : lReader.GetString(lReader.GetOrdinal("exit_conditions")),
							Priority = lReader.GetByte(lReader.GetOrdinal("priority")),
							JourneyGroup = lReader.GetByte(lReader.GetOrdinal("journey_group")),
							MaxEntriesPerDay = lReader.GetInt32(lReader.GetOrdinal("max_entries_per_day")),
							MonthlySpendCeiling = lReader.IsDBNull(lReader.GetOrdinal("monthly_spend_ceiling")) ? (decimal?)null : lReader.GetDecimal(lReader.GetOrdinal("monthly_spend_ceiling")),
							LiveVersionId = lReader.IsDBNull(lReader.GetOrdinal("live_version_id")) ? (int?)null : lReader.GetInt32(lReader.GetOrdinal("live_version_id")),
							LiveVersionNr = lReader.IsDBNull(lReader.GetOrdinal("live_version_nr")) ? 0 : lReader.GetInt32(lReader.GetOrdinal("live_version_nr")),
							EditedOn = lReader.GetDateTime(lReader.GetOrdinal("edited_on")),
							EditedBy = lReader.GetInt32(lReader.GetOrdinal("edited_by")),
							DraftFlowJson = lReader.IsDBNull(lReader.GetOrdinal("draft_flow_json")) ? null : lReader.GetString(lReader.GetOrdinal("draft_flow_json")),
							LiveFlowJson = lReader.IsDBNull(lReader.GetOrdinal("live_flow_json")) ? null : lReader.GetString(lReader.GetOrdinal("live_flow_json"))
						};
				}
			}
			if (lDetail == null)
				return null;
			if (lDetail.DraftFlowJson == null)
			{
				// A journey without a draft version row gets one from its live flow or an empty flow
				lDetail.DraftFlowJson = lDetail.LiveFlowJson ?? new AutomationFlow().Serialize();
				// The row is written under the journey's own OwnerId, which is 0 for a group-wide
				// journey, and with no publisher, so published_on stays NULL as well.
				InsertVersionRow(lDetail.OwnerId, aAutomationId, 0, lDetail.DraftFlowJson, null);
			}
			// The journey's own OwnerId is passed on, because version rows are filtered by owner.
			lDetail.Versions = GetVersions(lDetail.OwnerId, aAutomationId, lDetail.LiveVersionId);
			return lDetail;
		}

		/// <summary>
		/// Lists only published rows (version_nr &gt; 0), newest first. A row is marked live only
		/// when its id equals aLiveVersionId, so with null no row is marked.
		/// </summary>
		public List<AutomationVersionInfo> GetVersions(int aOwnerId, int aAutomationId, int? aLiveVersionId)
		{
			var lResult = new List<AutomationVersionInfo>();
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
SELECT version_id, version_nr, published_on, published_by
FROM Automation.STAUTOMATIONVERSION
WHERE owner_id = @owner_id AND automation_id = @automation_id AND version_nr > 0
ORDER BY version_nr DESC", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				using (var lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						int lVersionId = lReader.GetInt32(0);
						lResult.Add(new AutomationVersionInfo
						{
							VersionId = lVersionId,
							VersionNr = lReader.GetInt32(1),
							PublishedOn = lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2),
							PublishedBy = lReader.IsDBNull(3) ? (int?)null : lReader.GetInt32(3),
							IsLive = aLiveVersionId.HasValue && lVersionId == aLiveVersionId.Value
						});
					}
				}
			}
			return lResult;
		}

		/// <summary>
		/// Returns 0 when the module is off, so a caller must treat 0 as nothing created. A blank
		/// flow is replaced by the default trigger-to-end flow. The header is inserted with status
		/// 0 and the same instant for created and edited, and then the draft row is inserted by a
		/// separate command.
		/// </summary>
		public int Create(int aOwnerId, string aName, string aFlowJson, int aEmployeeId, int? aGoalType = null, string aExitConditions = null, int aPriority = 1, int aJourneyGroup = 0)
		{
			if (!IsModuleEnabled(this.ConnectedUser))
				return 0;
			if (string.IsNullOrWhiteSpace(aFlowJson))
				aFlowJson = DefaultFlowJson();
			// The header's trigger_type comes from the flow's trigger node, or 0 when the flow has
			// none.
			int lTriggerType = GetTriggerTypeFromFlow(AutomationFlow.Parse(aFlowJson));
			int lResult;
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
INSERT INTO Automation.STAUTOMATION (owner_id, name, status, trigger_type, goal_type, exit_conditions, priority, journey_group,
                                     created_on, created_by, edited_on, edited_by)
VALUES (@owner_id, @name, 0, @trigger_type, @goal_type, @exit_conditions, @priority, @journey_group, @now, @emp_id, @now, @emp_id);
SELECT CAST(SCOPE_IDENTITY() AS int);", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@name", Truncate(aName ?? "", 200));
				lCommand.Parameters.AddWithValue("@trigger_type", lTriggerType);
				// Priority is clamped to 0..2 and the journey group to 0..3; for example, a
				// priority of 5 becomes 2 and -1 becomes 0.
				lCommand.Parameters.AddWithValue("@priority", Math.Max(0, Math.Min(2, aPriority)));
				lCommand.Parameters.AddWithValue("@journey_group", Math.Max(0, Math.Min(3, aJourneyGroup)));
				lCommand.Parameters.AddWithValue("@goal_type", (object)aGoalType ?? DBNull.Value);
				// Exit conditions that are blank or only whitespace are stored as NULL.
				lCommand.Parameters.AddWithValue("@exit_conditions", string.IsNullOrWhiteSpace(aExitConditions) ? (object)DBNull.Value : aExitConditions);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
				// SCOPE_IDENTITY gives the id of the header row just inserted in this batch.
				lResult = (int)lCommand.ExecuteScalar();
			}
			// The draft is version 0 and has no publisher.
			InsertVersionRow(aOwnerId, lResult, 0, aFlowJson, null);
			return lResult;
		}

		/// <summary>
		/// The default flow has one trigger node, one end node and a single edge between them. The
		/// trigger's cfg is empty, so GetTriggerTypeFromFlow derives 0 from it.
		/// </summary>
		public static string DefaultFlowJson()
			=> new AutomationFlow
			{
				Nodes = { new AutomationFlowNode { Id = "n1", Type = "trigger", Cfg = new JObject() }, new AutomationFlowNode { Id = "n2", Type = "end", Cfg = new JObject() } },
				Edges = { new AutomationFlowEdge { From = "n1", To = "n2" } }
			}.Serialize();

		/// <summary>Writes the draft version row and updates the edited stamp. No validation at this point.</summary>
		public ReturnModel SaveDraft(int aOwnerId, int aAutomationId, string aFlowJson, int aEmployeeId)
		{
			// trigger_type is recomputed on every save, so the header follows the draft rather
			// than the live flow. HasLivePushJourney and HasActiveAutomationForTrigger filter on
			// that column.
			int lTriggerType = GetTriggerTypeFromFlow(AutomationFlow.Parse(aFlowJson));
			// The batch updates the draft row, inserts one when no row was updated, and then
			// stamps the header. A null flow is stored as "". Database errors propagate; otherwise
			// the result is success.
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATIONVERSION SET flow_json = @flow_json
WHERE owner_id = @owner_id AND automation_id = @automation_id AND version_nr = 0;

IF @@ROWCOUNT = 0
    INSERT INTO Automation.STAUTOMATIONVERSION (automation_id, owner_id, version_nr, flow_json)
    VALUES (@automation_id, @owner_id, 0, @flow_json);

UPDATE Automation.STAUTOMATION
SET edited_on = @now, edited_by = @emp_id, trigger_type = @trigger_type
WHERE owner_id = @owner_id AND automation_id = @automation_id;", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@flow_json", aFlowJson ?? "");
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
				lCommand.Parameters.AddWithValue("@trigger_type", lTriggerType);
				lCommand.ExecuteNonQuery();
			}
			return ReturnModelSuccess;
		}

		/// <summary>
		/// Every listed column is overwritten. A null description or null exit conditions become
		/// NULL. Priority and the daily entry limit are written as given, and the name is cut to
		/// 200 characters.
		/// </summary>
		public ReturnModel UpdateProperties(int aOwnerId, int aAutomationId, string aName, string aDescription, int? aGoalType, string aExitConditions, int aPriority, int aMaxEntriesPerDay, decimal? aMonthlySpendCeiling, int aEmployeeId, int? aJourneyGroup = null)
		{
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATION
SET name = @name, description = @description, goal_type = @goal_type, exit_conditions = @exit_conditions,
    priority = @priority, journey_group = ISNULL(@journey_group, journey_group), max_entries_per_day = @max_entries_per_day,
    monthly_spend_ceiling = @monthly_spend_ceiling, edited_on = @now, edited_by = @emp_id
WHERE owner_id = @owner_id AND automation_id = @automation_id", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@name", Truncate(aName ?? "", 200));
				lCommand.Parameters.AddWithValue("@description", aDescription == null ? (object)DBNull.Value : aDescription);
				lCommand.Parameters.AddWithValue("@goal_type", (object)aGoalType ?? DBNull.Value);
				lCommand.Parameters.AddWithValue("@exit_conditions", aExitConditions == null ? (object)DBNull.Value : aExitConditions);
				lCommand.Parameters.AddWithValue("@priority", aPriority);
				// null keeps the group the row already has, so a caller that doesn't send one can't reset it
				lCommand.Parameters.Add("@journey_group", System.Data.SqlDbType.TinyInt).Value = aJourneyGroup.HasValue ? (object)Math.Max(0, Math.Min(3, aJourneyGroup.Value)) : DBNull.Value;
				lCommand.Parameters.AddWithValue("@max_entries_per_day", aMaxEntriesPerDay);
				lCommand.Parameters.AddWithValue("@monthly_spend_ceiling", (object)aMonthlySpendCeiling ?? DBNull.Value);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
				lCommand.ExecuteNonQuery();
			}
			return ReturnModelSuccess;
		}

		/// <summary>Validates the current draft. Only when the draft is valid it becomes the next version and the live one.</summary>
		public ReturnModel Publish(int aOwnerId, int aAutomationId, int aEmployeeId)
		{
			// Get also creates a missing draft row, so the copy below always has a version 0 row
			// to read from.
			AutomationDetail lDetail = Get(aOwnerId, aAutomationId);
			if (lDetail == null)
				return new ReturnModel("Automation not found", ReturnCodes.Error);
			// The draft flow is validated for this owner; warnings do not block publishing.
			List<AutomationValidationFinding> lFindings = new AutomationValidator(this.ConnectedUser).Validate(lDetail, AutomationFlow.Parse(lDetail.DraftFlowJson), aOwnerId);
			if (lFindings.Any(f => f.IsError))
			{
				// Empty translation: the fallback is the source text
				string lMessage = Translate("msgautomationhaserrors");
				if (string.IsNullOrEmpty(lMessage))
					lMessage = "This journey has problems that block activation. Open the validation panel to fix them.";
				return new ReturnModel(lMessage, ReturnCodes.Error);
			}
			// The new version number goes back to the caller
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
DECLARE @next_nr int = (SELECT ISNULL(MAX(version_nr), 0) + 1
                        FROM Automation.STAUTOMATIONVERSION
                        WHERE owner_id = @owner_id AND automation_id = @automation_id);

INSERT INTO Automation.STAUTOMATIONVERSION (automation_id, owner_id, version_nr, flow_json, published_on, published_by)
SELECT automation_id, owner_id, @next_nr, flow_json, @now, @emp_id
FROM Automation.STAUTOMATIONVERSION
WHERE owner_id = @owner_id AND automation_id = @automation_id AND version_nr = 0;

UPDATE Automation.STAUTOMATION
SET live_version_id = CAST(SCOPE_IDENTITY() AS int), edited_on = @now, edited_by = @emp_id
WHERE owner_id = @owner_id AND automation_id = @automation_id;

SELECT @next_nr;", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
				// The success message is the new number as text, for example "3".
				int lNextNr = (int)lCommand.ExecuteScalar();
				return new ReturnModel(lNextNr.ToString(), ReturnCodes.Success);
			}
		}

		/// <summary>Activates the journey. Publishes the draft first when the journey is a draft or has never
		/// been published. When a journey was already published the live flow stays as it is, only the
		/// status changes.</summary>
		public ReturnModel Activate(int aOwnerId, int aAutomationId, int aEmployeeId)
		{
			// Switching the module off also stops journeys from being switched on
			if (!IsModuleEnabled(this.ConnectedUser))
				return new ReturnModel("The automation module is not enabled on this database", ReturnCodes.Error);
			// Get excludes group-wide journeys here, so only the club's own journeys can be
			// activated.
			AutomationDetail lDetail = Get(aOwnerId, aAutomationId);
			if (lDetail == null)
				return new ReturnModel("Automation not found", ReturnCodes.Error);
			// A journey still in Draft status publishes its current draft even when it already has
			// a live version, so the draft replaces the live flow.
			if (lDetail.Status == AutomationStatus.Draft || lDetail.LiveVersionId == null)
			{
				ReturnModel lPublish = Publish(aOwnerId, aAutomationId, aEmployeeId);
				if (lPublish.ReturnCode != ReturnCodes.Success)
					return lPublish;
			}
			else
			{
				// An already published journey is checked on its live flow, the same way Publish checks the draft
				ReturnModel lBlocked = LiveFlowBlocked(aOwnerId, lDetail);
				if (lBlocked != null)
					return lBlocked;
			}
			// Passing a null reason clears any stored auto-pause reason.
			SetStatus(aOwnerId, aAutomationId, AutomationStatus.Active, null, aEmployeeId);
			return ReturnModelSuccess;
		}

		/// <summary>Runs the same checks Publish would on whatever flow the live row holds, so switching a
		/// journey on, or resuming one, isn't the way to sidestep them. null when it's fine.</summary>
		private ReturnModel LiveFlowBlocked(int aOwnerId, AutomationDetail aDetail)
		{
			// With no live flow there is nothing to check, so the journey passes.
			if (aDetail?.LiveFlowJson == null)
				return null;
			AutomationValidationFinding lError = new AutomationValidator(this.ConnectedUser).Validate(aDetail, AutomationFlow.Parse(aDetail.LiveFlowJson), aOwnerId).FirstOrDefault(f => f.IsError);
			if (lError == null)
				return null;
			// Empty translation, as in Publish: the fallback is the source text
			string lMessage = Translate("msgautomationhaserrors");
			if (string.IsNullOrEmpty(lMessage))
				lMessage = "This journey has problems that block activation. Open the validation panel to fix them.";
			// The code of the first error is appended to the message, so the result reads
			// "<message> (<code>)".
			return new ReturnModel(lMessage + " (" + lError.Code + ")", ReturnCodes.Error);
		}

		public ReturnModel Pause(int aOwnerId, int aAutomationId, int aEmployeeId)
		{
			// Group-wide journeys (owner 0) are not found for a single club, so a club cannot change a
			// journey it doesn't own
			if (Get(aOwnerId, aAutomationId) == null)
				return NotOfThisClub();
			// Pausing also clears any auto-pause reason.
			SetStatus(aOwnerId, aAutomationId, AutomationStatus.Paused, null, aEmployeeId);
			return ReturnModelSuccess;
		}

		/// <summary>
		/// Returned whenever Get finds nothing, so a journey that is missing or deleted produces
		/// this message too.
		/// </summary>
		private ReturnModel NotOfThisClub()
		{
			// Empty translation: the fallback is the source text
			string lMessage = Translate("msgAutomationOtherClub");
			if (string.IsNullOrEmpty(lMessage))
				lMessage = "This journey applies to all clubs. Change it in the view of all clubs.";
			return new ReturnModel(lMessage, ReturnCodes.Error);
		}

		public ReturnModel Resume(int aOwnerId, int aAutomationId, int aEmployeeId)
		{
			// Get also skips deleted journeys and other clubs' journeys, so this check covers
			// those cases as well.
			if (Get(aOwnerId, aAutomationId) == null)
				return NotOfThisClub();
			// Same check as Activate
			ReturnModel lBlocked = LiveFlowBlocked(aOwnerId, Get(aOwnerId, aAutomationId));
			if (lBlocked != null)
				return lBlocked;
			// A resumed journey is set to Active with its auto-pause reason cleared.
			SetStatus(aOwnerId, aAutomationId, AutomationStatus.Active, null, aEmployeeId);
			return ReturnModelSuccess;
		}

		/// <summary>Points the live version at an earlier published version without re-publishing; the status stays as it is.</summary>
		public ReturnModel Rollback(int aOwnerId, int aAutomationId, int aVersionId, int aEmployeeId)
		{
			// The join accepts only a published row (version_nr > 0) of this same journey. A draft
			// id, another journey's version or another owner leaves zero rows updated, which gives
			// "Version not found". The target version is not validated.
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
UPDATE a SET a.live_version_id = v.version_id, a.edited_on = @now, a.edited_by = @emp_id
FROM Automation.STAUTOMATION a
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.automation_id = a.automation_id AND v.version_id = @version_id AND v.version_nr > 0
WHERE a.owner_id = @owner_id AND a.automation_id = @automation_id;
SELECT @@ROWCOUNT;", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@version_id", aVersionId);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
				// @@ROWCOUNT is selected right after the UPDATE, so it counts exactly the rows
				// that UPDATE changed.
				return (int)lCommand.ExecuteScalar() > 0 ? ReturnModelSuccess : new ReturnModel("Version not found", ReturnCodes.Error);
			}
		}

		/// <summary>
		/// The engine records 0 as the editor, and the reason is kept until a status change clears
		/// it.
		/// </summary>
		public void AutoPause(int aOwnerId, int aAutomationId, string aReason)
			=> SetStatus(aOwnerId, aAutomationId, AutomationStatus.AutoPaused, aReason, 0);

		/// <summary>
		/// When no row matches the owner and id, nothing changes and no error is raised. A null
		/// reason writes NULL.
		/// </summary>
		private void SetStatus(int aOwnerId, int aAutomationId, AutomationStatus aStatus, string aReason, int aEmployeeId)
		{
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATION
SET status = @status, autopause_reason = @reason, edited_on = @now, edited_by = @emp_id
WHERE owner_id = @owner_id AND automation_id = @automation_id", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@status", (byte)aStatus);
				lCommand.Parameters.AddWithValue("@reason", aReason == null ? (object)DBNull.Value : aReason);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>Copies a journey to a new draft under a new name.</summary>
		public int DuplicateAsDraft(int aOwnerId, int aAutomationId, int aEmployeeId)
		{
			AutomationDetail lDetail = Get(aOwnerId, aAutomationId);
			if (lDetail == null)
				return 0;
			// The live flow is preferred, so unpublished draft edits are not copied when a live
			// version exists.
			string lFlow = string.IsNullOrWhiteSpace(lDetail.LiveFlowJson) ? lDetail.DraftFlowJson : lDetail.LiveFlowJson;
			// Create returns 0 when the module is off, and that 0 is passed straight back. The
			// copy starts in status 0 with only a draft row.
			int lNewId = Create(aOwnerId, Truncate(lDetail.Name + " (copy)", 200), lFlow, aEmployeeId, lDetail.GoalType, lDetail.ExitConditions, lDetail.Priority, lDetail.JourneyGroup);
			if (lNewId > 0)
				UpdateProperties(aOwnerId, lNewId, Truncate(lDetail.Name + " (copy)", 200), lDetail.Description, lDetail.GoalType, lDetail.ExitConditions, lDetail.Priority, lDetail.MaxEntriesPerDay, lDetail.MonthlySpendCeiling, aEmployeeId, lDetail.JourneyGroup);
			return lNewId;
		}

		/// <summary>Deletes a journey that still has members in its flow only after they have been exited, so nobody is left stuck.</summary>
		public ReturnModel Delete(int aOwnerId, int aAutomationId, bool aForce = false)
		{
			// Members are counted first; without aForce, any count above zero blocks the delete.
			int lInFlow = CountRunsInProgress(aOwnerId, aAutomationId);
			if (lInFlow > 0 && !aForce)
			{
				// Empty translation: the fallback is the source text
				string lMessage = Translate("msgautomationmembersinflow");
				if (string.IsNullOrEmpty(lMessage))
					lMessage = "This journey still has {0} member(s) in the flow. Remove them from the flow first, or exit everyone and delete.";
				// {0} becomes the count, for example "still has 3 member(s)", and IdCreated
				// carries the same number for the caller.
				return new ReturnModel(lMessage.Replace("{0}", lInFlow.ToString()), ReturnCodes.Error) { IdCreated = lInFlow };
			}
			// Runs still in the flow (status 0) are ended with status 2, a finish stamp and an
			// exit reason, but only when the journey belongs to this owner. The journey then gets
			// deleted_on and status 2, and the deleted_on IS NULL filter makes a repeat delete
			// change nothing. Get and GetListRows skip rows with deleted_on set.
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
UPDATE Automation.STAUTOMATIONRUN
SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = 'Exited early: the journey was deleted'
WHERE automation_id = @automation_id AND status = 0
  AND EXISTS (SELECT 1 FROM Automation.STAUTOMATION a WHERE a.automation_id = @automation_id AND a.owner_id = @owner_id);

UPDATE Automation.STAUTOMATION
SET deleted_on = @now, status = 2
WHERE owner_id = @owner_id AND automation_id = @automation_id AND deleted_on IS NULL;", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.ExecuteNonQuery();
			}
			return ReturnModelSuccess;
		}

		/// <summary>
		/// The EXISTS ties the count to this owner, so a club asking about a group-wide journey
		/// gets 0.
		/// </summary>
		public int CountRunsInProgress(int aOwnerId, int aAutomationId)
		{
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAUTOMATIONRUN
WHERE automation_id = @automation_id AND status = 0
  AND EXISTS (SELECT 1 FROM Automation.STAUTOMATION a WHERE a.automation_id = @automation_id AND a.owner_id = @owner_id)", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				return (int)lCommand.ExecuteScalar();
			}
		}

		/// <summary>
		/// Group-wide journeys count as well. Deleted journeys have status 2, so status = 1 already
		/// leaves them out.
		/// </summary>
		public bool HasActiveAutomationForTrigger(int aOwnerId, AutomationTriggerType aTriggerType)
		{
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAUTOMATION
WHERE owner_id IN (@owner_id, 0) AND status = 1 AND trigger_type = @trigger_type", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@trigger_type", (int)aTriggerType);
				return (int)lCommand.ExecuteScalar() > 0;
			}
		}

		/// <summary>Every journey (group-wide or club's own) that calls the given templateid on one of its
		/// nodes. Cheap string pre-filter first, then a real parse so an unrelated node can't
		/// false-positive. Returns the names so a delete confirmation can point the user at what
		/// exactly would break.</summary>
		public List<(string Name, bool IsLive)> FindUsingTemplate(int aTemplateId)
		{
			// The query has no owner or deleted_on filter, so journeys of every club are scanned;
			// a template id of 0 or less returns an empty list.
			var lUsing = new List<(string, bool)>();
			if (aTemplateId <= 0 || !IsModuleEnabled(this.ConnectedUser))
				return lUsing;
			// Within each journey the live row sorts before the draft row, and an id is recorded
			// only after a match. A journey matched on both rows is reported once, as live; when
			// only the draft matches it is reported as not live.
			var lSeen = new HashSet<int>();
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
SELECT a.automation_id, a.name, v.flow_json,
       CASE WHEN v.version_id = a.live_version_id THEN 1 ELSE 0 END AS is_live
FROM Automation.STAUTOMATION a
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.automation_id = a.automation_id
WHERE (v.version_id = a.live_version_id OR v.version_nr = 0)
  AND v.flow_json LIKE '%templateId%'
ORDER BY a.automation_id DESC, is_live DESC", lConnection) { CommandTimeout = 120 })
			using (var lReader = lCommand.ExecuteReader())
				while (lReader.Read())
				{
					int lAutomationId = lReader.GetInt32(0);
					if (lSeen.Contains(lAutomationId))
						continue;
					bool lIsMatch;
					try
					{
						// Nodes without cfg, or without a templateId value, give null and do not
						// match.
						lIsMatch = AutomationFlow.Parse(lReader.GetString(2)).Nodes.Any(n => n.Cfg?.Value<int?>("templateId") == aTemplateId);
					}
					catch { continue; }	// A stored flow JSON that won't even parse can't be checked, so it never matches
					if (!lIsMatch)
						continue;
					lSeen.Add(lAutomationId);
					lUsing.Add((lReader.GetString(1), lReader.GetInt32(3) == 1));
				}
			return lUsing;
		}

		/// <summary>
		/// Used here only for drafts with no publisher; published_on is stamped only when a
		/// publisher is given. The insert does not check for an existing row with the same number.
		/// </summary>
		private void InsertVersionRow(int aOwnerId, int aAutomationId, int aVersionNr, string aFlowJson, int? aPublishedBy)
		{
			using (var lConnection = this.ConnectedUser.GetConnection())
			using (var lCommand = new SqlCommand(@"
INSERT INTO Automation.STAUTOMATIONVERSION (automation_id, owner_id, version_nr, flow_json, published_on, published_by)
VALUES (@automation_id, @owner_id, @version_nr, @flow_json, @published_on, @published_by)", lConnection) { CommandTimeout = 120 })
			{
				lCommand.Parameters.AddWithValue("@automation_id", aAutomationId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@version_nr", aVersionNr);
				lCommand.Parameters.AddWithValue("@flow_json", aFlowJson ?? "");
				lCommand.Parameters.AddWithValue("@published_on", aPublishedBy.HasValue ? (object)Now : DBNull.Value);
				lCommand.Parameters.AddWithValue("@published_by", (object)aPublishedBy ?? DBNull.Value);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// A null flow, a missing trigger node or an empty cfg all give 0; for example, cfg
		/// {"event": 3} gives 3.
		/// </summary>
		private static int GetTriggerTypeFromFlow(AutomationFlow aFlow)
		{
			AutomationFlowNode lTrigger = aFlow?.TriggerNode;
			if (lTrigger?.Cfg == null)
				return 0;
			return lTrigger.Cfg.Value<int?>("event") ?? 0;
		}
	}
}
