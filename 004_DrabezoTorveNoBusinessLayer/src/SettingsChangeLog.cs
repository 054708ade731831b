using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Audit log for the configuration settings.
    ///
    /// The entity type rides in RECORDTYPE with an "NSET:" prefix.
    ///
    /// Logging is best effort: a failure here must never undo or fail the Save
    /// that triggered it, so errors are reported and swallowed.
    /// </summary>
    public sealed class SettingsChangeLog : BusinessObject
    {
        /// <summary>
        /// RECORDTYPE prefix for the settings, so settings work can be told apart
        /// from other logged work.
        /// </summary>
        public const string Prefix = "NSET:";

        /// <summary>
        /// Column widths of the log table: RECORDTYPE 50 and STRINGFROM/TO 1000.
        /// Values are truncated rather than failed, because an oversized value
        /// must not block the Save.
        /// </summary>
        public const int MaxValueLength = 1000;
        /// <summary>
        /// Employee is cut to 100 characters in Write; that width has no constant of its own.
        /// </summary>
        public const int MaxTypeLength = 50;

        public SettingsChangeLog(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Writes one LOG row for a changed settings value.
        ///
        /// aEntityType is the full RECORDTYPE value, prefix included; callers must
        /// not prepend it again.
        /// </summary>
        public void Write(string aEntityType, int aEntityId, string aEmployee,
                          string aValueType, string aOldValue, string aNewValue,
                          int aOwnerId, DateTime aLoggedOn)
        {
            try
            {
                // A connection is opened per row and disposed here, so a log write shares no
                // transaction with the Save that called it.
                using (SqlConnection connection = ConnectedUser.GetConnection())
                {
                    // Every null argument becomes an empty string before truncation, so no value
                    // reaches the insert as null.
                    DLChangeLog.InsertLog(connection,
                        Truncate(aEntityType ?? string.Empty, MaxTypeLength),
                        aEntityId,
                        Truncate(aEmployee ?? string.Empty, 100),
                        Truncate(aValueType ?? string.Empty, MaxTypeLength),
                        Truncate(aOldValue ?? string.Empty, MaxValueLength),
                        Truncate(aNewValue ?? string.Empty, MaxValueLength),
                        aOwnerId,
                        aLoggedOn);
                }
            }
            catch (Exception coreException)
            {
                // The error is reported with the entity type and id, then swallowed; Write never
                // throws to its caller.
                ConnectedUser.SendClubError(coreException, "Write",
                    string.Format("settings change log {0} {1}", aEntityType, aEntityId));
            }
        }

        /// <summary>
        /// Reads the log entries for one settings entity.
        /// </summary>
        public List<ChangeLogging> Read(string aEntityType, int aEntityId)
        {
            // The type is passed as given, so it must carry the "NSET:" prefix to find rows that
            // Write stored.
            return new ChangeLoggings(ConnectedUser, aEntityType, aEntityId).Items.ToList();
        }
    }
}
