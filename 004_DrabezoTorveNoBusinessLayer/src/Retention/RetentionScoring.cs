using System;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Retention
{
	/// <summary>
	/// Calculation engine of the automatic retention status calculator:
	/// it calls the 'sp_retention_score' stored procedure and publishes the resulting status changes
	/// as retention status domain events, which automations listen to.
	/// Used by the nightly window and by single-member recalculation.
	/// </summary>
	public class RetentionScoring : BusinessObject
	{
		/// <summary>
		/// Construct the business layer
		/// </summary>
		/// <param name="aConnectedUser"></param>
		public RetentionScoring(ConnectedUser aConnectedUser)
		{
			this.ConnectedUser = aConnectedUser;
		}

		/// <summary>
		/// True when the calculation is switched on (silent or full) for at least one club of the connected user (global check).
		/// </summary>
		/// <param name="aConnectedUser"></param>
		/// <returns></returns>
		public static Boolean AnyClubActive(ConnectedUser aConnectedUser)
		{
			try
			{
				if (aConnectedUser == null)
					return false;
				Parameters vGlobal = aConnectedUser.Parameters;
				// A global switch (silent or full) short-circuits the per-club scan, so no club
				// settings are loaded in that case.
				if (vGlobal.GetParameterValue("retention_score_enabled", 0) == "1" || vGlobal.GetParameterValue("retention_score_silent", 0) == "1")
					return true;
				foreach (Club vClub in aConnectedUser.Clubs)
				{
					if (vClub.Id > 0 && vClub.Active && RetentionSettings.Load(aConnectedUser, vClub.Id).Active)
						return true;
				}
				return false;
			}
			catch
			{
				// Any failure while reading settings counts as "not active", so callers such as
				// the mutation hook never throw from here.
				return false;
			}
		}

		/// <summary>
		/// True when the (aggregated) calculation is switched on for this club.
		/// </summary>
		/// <param name="aConnectedUser"></param>
		/// <param name="aOwnerId"></param>
		/// <returns></returns>
		public static Boolean IsEnabled(ConnectedUser aConnectedUser, int aOwnerId)
		{
			return aConnectedUser != null && RetentionSettings.Load(aConnectedUser, aOwnerId).Enabled;
		}

		/// <summary>
		/// Nightly window: calculate all active members of all active clubs.
		/// </summary>
		/// <returns>The number of logged status changes.</returns>
		public int RunNightly()
		{
			if (!AnyClubActive(ConnectedUser))
				return 0;
			DateTime vStart = DateTime.Now;
			// Owner 0 and member 0 ask the procedure for every club and member; the hour timeout
			// is sized for that full run.
			DataTable vDataTable = Execute(0, 0, 3600);
			Publish(vDataTable);
			InsertLoggingInformation(string.Format("Retention score: {0} status change(s) in {1} s",
					vDataTable.Rows.Count, Math.Round(DateTime.Now.Subtract(vStart).TotalSeconds, 1)),
					"RunNightly");
			// Counts every returned row, including rows that Publish skips (disabled or without an
			// old status).
			return vDataTable.Rows.Count;
		}

		/// <summary>
		/// Calculate the (aggregated) score of all active members of one club.
		/// </summary>
		/// <param name="aOwnerId"></param>
		/// <returns>The number of logged status changes.</returns>
		public int RunClub(int aOwnerId)
		{
			if (!RetentionSettings.Load(ConnectedUser, aOwnerId).Active)
				return 0;
			DataTable vDataTable = Execute(aOwnerId, 0, 600);
			Publish(vDataTable);
			return vDataTable.Rows.Count;
		}

		/// <summary>
		/// Recalculate one member (e.g. right after a new attendance, promo membership or partner change)
		/// and return the new (recalculated) retention status.
		/// </summary>
		/// <param name="aMemberId"></param>
		/// <returns>The new retention status id, <c>null</c> when none could be determined.</returns>
		public RetentionStatusType? RecalculateMember(int aMemberId)
		{
			if (aMemberId <= 0 || !AnyClubActive(ConnectedUser))
				return null;
			// Owner 0 with a member id limits the procedure to that member; the status is read
			// back afterwards, so it must run first.
			DataTable vDataTable = Execute(0, aMemberId, 60);
			Publish(vDataTable);
			using (SqlConnection vConnection = ConnectedUser.GetConnection())
			using (SqlCommand vCommand = new SqlCommand("SELECT retention_status_id FROM Member.STMEMBER WHERE member_id = @member_id", vConnection))
			{
				vCommand.Parameters.AddWithValue("@member_id", aMemberId);
				object vValue = vCommand.ExecuteScalar();
				// A missing member or a NULL status yields null rather than a cast error.
				return vValue is int ? (RetentionStatusType)(int)vValue : (RetentionStatusType?)null;
			}
		}

		// Hook for member mutations (attendance, promo membership, partner …) – recalculates a
		// single member in the background (short delay, 'debounced', so a burst of mutations is coalesced).
		private static readonly object mQueueLock = new object();
		/// <summary>
		/// One queue per connection string; each maps member id to the UTC time it becomes due, so
		/// a repeated mutation only moves that member's due time.
		/// </summary>
		private static readonly Dictionary<string, (ConnectedUser User, Dictionary<int, DateTime> Members)> mQueues = new Dictionary<string, (ConnectedUser User, Dictionary<int, DateTime> Members)>();

		public static void RecalculateMemberInBackground(ConnectedUser aConnectedUser, int aMemberId)
		{
			try
			{
				if (aMemberId <= 0 || !AnyClubActive(aConnectedUser))
					return;
				// Each new mutation pushes the member's due time 10 s ahead, so a burst is
				// recalculated once, 10 s after its last mutation.
				DateTime vDue = DateTime.UtcNow.AddSeconds(10);
				String vKey = aConnectedUser.ConnectionString ?? string.Empty;
				bool vStart;
				lock (mQueueLock)
				{
					// Only the caller that creates the queue starts a drain task; later callers
					// just add to it, so one drainer runs per key.
					vStart = !mQueues.TryGetValue(vKey, out var vQueue);
					if (vStart)
					{
						vQueue = (aConnectedUser, new Dictionary<int, DateTime>());
						mQueues[vKey] = vQueue;
					}
					vQueue.Members[aMemberId] = vDue;
				}
				if (vStart)
					Task.Run(() => DrainQueueAsync(vKey));
			}
			catch { /* never disturb the original member mutation */ }
		}

		private static async Task DrainQueueAsync(String aKey)
		{
			try
			{
				await DrainQueueLoopAsync(aKey);
			}
			catch
			{
				// On an unexpected failure the queue is dropped, so the next mutation creates it
				// again and starts a fresh drainer; pending members are lost.
				lock (mQueueLock) { mQueues.Remove(aKey); }
			}
		}

		private static async Task DrainQueueLoopAsync(String aKey)
		{
			while (true)
			{
				ConnectedUser vUser;
				List<int> vDue = new List<int>();
				TimeSpan vUntilDue = TimeSpan.Zero;
				lock (mQueueLock)
				{
					// Removing the empty queue inside the same lock that producers use guarantees
					// a later mutation sees no queue and starts a new drainer.
					if (!mQueues.TryGetValue(aKey, out var vQueue) || vQueue.Members.Count == 0)
					{
						mQueues.Remove(aKey);
						break;
					}
					vUser = vQueue.User;
					DateTime vNow = DateTime.UtcNow;
					vDue = vQueue.Members.Where(d => d.Value <= vNow).Select(d => d.Key).ToList();
					foreach (int vMemberId in vDue)
						vQueue.Members.Remove(vMemberId);
					if (vDue.Count == 0)
						vUntilDue = vQueue.Members.Values.Min() - vNow;
				}
				if (vDue.Count == 0)
				{
					// Waits at least 100 ms to avoid a tight loop when the earliest due time is
					// already close or past.
					await Task.Delay(vUntilDue > TimeSpan.FromMilliseconds(100) ? vUntilDue : TimeSpan.FromMilliseconds(100));
					continue;
				}
				foreach (int vMemberId in vDue)
				{
					try
					{
						// Runs outside the lock so mutations can still be queued during the
						// database call; a failure for one member does not stop the rest.
						new RetentionScoring(vUser).RecalculateMember(vMemberId);
					}
					catch (Exception vException)
					{
						try { vUser.InsertLoggingError(vException, false, "DrainQueueLoopAsync", "RetentionScoring member " + vMemberId); } catch { }
					}
				}
			}
		}

		// ---------- data layer + publication ----------

		private DataTable Execute(int aOwnerId, int aMemberId, int aTimeoutSeconds)
		{
			DataTable vDataTable = new DataTable();
			using (SqlConnection vConnection = ConnectedUser.GetConnection())
			using (SqlCommand vCommand = new SqlCommand("dbo.sp_retention_score", vConnection) { CommandType = CommandType.StoredProcedure, CommandTimeout = aTimeoutSeconds })
			{
				vCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				vCommand.Parameters.AddWithValue("@member_id", aMemberId);
				using (SqlDataAdapter vAdapter = new SqlDataAdapter(vCommand))
					vAdapter.Fill(vDataTable);
				return vDataTable;
			}
		}

		// Publish 'retention status' (+ 'retention score') changes as domain events
		private void Publish(DataTable aChanges)
		{
			foreach (DataRow vRow in aChanges.Rows)
			{
				try
				{
					// Rows whose 'enabled' is not a true bool (NULL, silent mode) are counted but
					// publish no events.
					if (!(vRow["enabled"] is bool vEnabled) || !vEnabled)
						continue;
					int vMemberId = Convert.ToInt32(vRow["member_id"]);
					int vOwnerId = Convert.ToInt32(vRow["owner_id"]);
					int vNewStatus = Convert.ToInt32(vRow["new_status_id"]);
					int? vOldStatus = vRow["old_status_id"] is DBNull ? (int?)null : Convert.ToInt32(vRow["old_status_id"]);
					int vScore = vRow["score"] is DBNull ? 0 : Convert.ToInt32(vRow["score"]);
					String vReasons = vRow["reasons"] as String ?? "";
					// A first status (no previous one) is not announced as a change.
					if (vOldStatus == null)
						continue;
					// Quotes are stripped from the reasons because the JSON is built by
					// concatenation; an embedded quote would end the string early.
					String vData = ",\"score\":" + vScore.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"reasons\":\"" + vReasons.Replace("\"", "") + "\"";
					AutomationEventHub.Publish(ConnectedUser, vOwnerId, AutomationTriggerType.RetentionStatusChanged, vMemberId, "{\"from\":" + vOldStatus.Value + ",\"to\":" + vNewStatus + vData + "}");
					// Relies on the status ids from Medium to Lost being numerically contiguous.
					if (vNewStatus >= (int)RetentionStatusType.MediumRisk && vNewStatus <= (int)RetentionStatusType.Sleeping)
						AutomationEventHub.Publish(ConnectedUser, vOwnerId, AutomationTriggerType.RetentionStatusReached, vMemberId, "{\"param\":" + vNewStatus + ",\"from\":" + vOldStatus.Value + vData + "}");
					// Announces a return only when the member comes back to Active from one of the
					// Medium to Lost statuses.
					if (vNewStatus == (int)RetentionStatusType.LowRisk && vOldStatus.Value >= (int)RetentionStatusType.MediumRisk && vOldStatus.Value <= (int)RetentionStatusType.Sleeping)
						AutomationEventHub.Publish(ConnectedUser, vOwnerId, AutomationTriggerType.RetentionBackToLow, vMemberId, "{\"from\":" + vOldStatus.Value + vData + "}");
				}
				catch (Exception vException)
				{
					// Errors are logged per row so one bad row does not block publication of the
					// others.
					InsertLoggingError(vException, false, "Publish", "RetentionScoring.Publish");
				}
			}
		}
	}
}
