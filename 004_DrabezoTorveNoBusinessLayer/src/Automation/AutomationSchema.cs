using Microsoft.Data.SqlClient;
using System;
using System.Collections.Concurrent;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    // Version gate for backward compatibility (project fail-safe pattern): the event hub adds
    // columns to three baseline tables. A club that isn't upgraded keeps working as before --
    // new-style columns/events are skipped, nothing else changes. Cached per connection with a
    // re-probe after ten minutes so a club upgraded mid-process is picked up.
    internal static class AutomationSchema
    {
        /// <summary>
        /// Only positive probes are cached permanently: once the columns exist they are never
        /// expected to disappear, so the key is never re-checked.
        /// </summary>
        static readonly ConcurrentDictionary<string, bool> mPresent = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Negative probes expire so a club upgraded while the process runs is seen within
        /// RecheckAfter.
        /// </summary>
        static readonly ConcurrentDictionary<string, DateTime> mMissingUntil = new ConcurrentDictionary<string, DateTime>();
        static readonly TimeSpan RecheckAfter = TimeSpan.FromMinutes(10);

        public static bool HasReservationColumns(ConnectedUser aConnectedUser)
        {
            // A null connection string shares the empty-string cache entry with any other null.
            string lKey = aConnectedUser.ConnectionString ?? string.Empty;
            if (mPresent.ContainsKey(lKey))
                return true;
            // Inside the ten-minute window a missing result is answered from cache without
            // touching the database.
            if (mMissingUntil.TryGetValue(lKey, out DateTime lUntil) && DateTime.UtcNow < lUntil)
                return false;
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                @"
SELECT CASE WHEN COL_LENGTH('Automation.STAUTOMATIONTRIGGERQUEUE', 'ref_id') IS NOT NULL
             AND COL_LENGTH('Automation.STAUTOMATIONRUN', 'ref_id') IS NOT NULL
             AND COL_LENGTH('Member.STMEMBERSET', 'cancelled_by') IS NOT NULL THEN 1 ELSE 0 END",
                lConnection))
            {
                lCommand.CommandTimeout = 30;
                // All three columns must exist; a partial upgrade counts as not upgraded.
                bool lPresent = Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
                if (lPresent)
                {
                    mPresent[lKey] = true;
                    // Drops a stale negative entry so the two caches never disagree for a key.
                    mMissingUntil.TryRemove(lKey, out _);
                }
                else
                {
                    mMissingUntil[lKey] = DateTime.UtcNow + RecheckAfter;
                }
                return lPresent;
            }
        }
    }
}
