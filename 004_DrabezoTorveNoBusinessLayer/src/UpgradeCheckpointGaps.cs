/*
 * Finds table columns that the upgrade's checkpoint statements add but that are missing from the
 * live database, and repeats the upgrade once with checkpoints ignored when it finds any. The
 * checkpoint list is parsed once from embedded source text and reused. FindGaps builds one query
 * returning a flag per checkpoint. ClaimRepair records the gap list in a shared parameter row, so
 * only a caller that changes or creates that row repeats the upgrade. After the repeat, the check
 * runs again and only logs what is still missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// At the end of an upgrade that did not ignore checkpoints, every table column a checkpoint
    /// guards is compared against the live schema. A missing one triggers exactly one repeat of
    /// the whole upgrade with checkpoints ignored. Because the columns are read from the
    /// checkpoint text, every future checkpoint is held to the same rule without extending this
    /// file.
    /// </summary>
    internal static class UpgradeCheckpointGaps
    {
        private const string SourceResourceName = "Drabezo.TorveNo.BusinessLayer.Upgrade.UpgradeFactory.cs";

        /// <summary>
        /// Shared marker so the repeat runs at most once for the same list of gaps, whichever
        /// client or thread reaches the end of an upgrade first.
        /// </summary>
        private const string RepairParameter = "upgrade_gap_repair";

        /// <summary>
        /// Matches one ExecuteSQL line of the form ALTER TABLE name ADD column, optionally wrapped
        /// in IF OBJECT_ID(...,'U') IS NOT NULL EXEC('. The line must end with ", true);" or
        /// "aRaiseError: true);". Only the table and the first word after ADD are captured.
        /// </summary>
        private static readonly Regex CheckpointPattern = new Regex(
            "^[ \\t]*ExecuteSQL\\(@?\"(?:IF OBJECT_ID\\('[\\w.\\[\\]]+',\\s*'U'\\) IS NOT NULL EXEC\\(')?" +
            "ALTER TABLE (?<table>[\\w.\\[\\]]+) ADD (?<column>\\w+)[^\\r\\n]*(?:,\\s*true|aRaiseError:\\s*true)\\);" +
            "[ \\t]*\\r?$",
            RegexOptions.IgnoreCase | RegexOptions.Multiline);

        // Read from the embedded source of UpgradeDatabase.
        private static readonly Lazy<List<(string Table, string Column)>> Checkpoints = new Lazy<List<(string Table, string Column)>>(ReadCheckpoints);

        internal static void RepairIfNeeded(UpgradeFactory aFactory, bool aFromExeClient)
        {
            // While the repeat below runs, this flag is true, so any call made during that run
            // returns here.
            if (aFactory.IgnoreCheckpoints)
            {
                return;
            }

            List<string> lGaps;
            try
            {
                lGaps = FindGaps(aFactory.ConnectedUser);
            }
            catch (Exception lException)
            {
                // If the check fails, the failure is appended to the upgrade log and the upgrade
                // is not repeated.
                aFactory.UpgradeLogging = aFactory.UpgradeLogging + Environment.NewLine + "Checkpoint gap check failed: " + lException.Message;
                return;
            }

            if (lGaps.Count == 0)
            {
                return;
            }

            string lGap = string.Join(", ", lGaps);
            // A false result means another caller already recorded this exact gap list, or the
            // claim failed. Either way this caller does not repeat the upgrade.
            if (!ClaimRepair(aFactory.ConnectedUser, lGap))
            {
                return;
            }

            aFactory.ConnectedUser.InsertLoggingInformation(
                "[UPGRADE] Missing checkpoints below the stop point, running the full upgrade once: " + lGap,
                nameof(RepairIfNeeded),
                "D:\\Git\\wt-release-7090\\Drabezo.TorveNo.BusinessLayer\\Upgrade\\UpgradeCheckpointGaps.cs",
                59);

            aFactory.IgnoreCheckpoints = true;
            try
            {
                aFactory.UpgradeDatabase(aFromExeClient);
            }
            finally
            {
                // The flag is reset even if the repeated upgrade throws. The exception still
                // propagates and skips the recheck below.
                aFactory.IgnoreCheckpoints = false;
            }

            try
            {
                // Any failure during this recheck is ignored, because it only produces a warning.
                List<string> lLeft = FindGaps(aFactory.ConnectedUser);
                if (lLeft.Count > 0)
                {
                    aFactory.ConnectedUser.InsertLoggingWarning(
                        "[UPGRADE] Still missing after the full upgrade: " + string.Join(", ", lLeft),
                        nameof(RepairIfNeeded),
                        "D:\\Git\\wt-release-7090\\Drabezo.TorveNo.BusinessLayer\\Upgrade\\UpgradeCheckpointGaps.cs",
                        74);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns "table.column" for each checkpoint whose table exists but whose column does not,
        /// in source order, and skips everything before the first column that exists.
        /// </summary>
        internal static List<string> FindGaps(ConnectedUser aUser)
        {
            List<(string Table, string Column)> lCheckpoints = Checkpoints.Value;
            List<string> lResult = new List<string>();
            if (lCheckpoints.Count == 0)
            {
                return lResult;
            }

            // Each CASE yields one character, and "+" concatenates them into a single string. 'x'
            // means the table is missing, '0' means the column is missing and '1' means it is
            // present. The names come straight from the parsed source text.
            string lSql = "SELECT " + string.Join(" + ", lCheckpoints.Select(lCheckpoint =>
                "CASE WHEN OBJECT_ID('" + lCheckpoint.Table + "', 'U') IS NULL THEN 'x' WHEN COL_LENGTH('" +
                lCheckpoint.Table + "', '" + lCheckpoint.Column + "') IS NULL THEN '0' ELSE '1' END"));

            string lFlags;
            using (SqlConnection lConnection = aUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                // A null result becomes an empty string, so IndexOf finds nothing and the method
                // returns no gaps.
                lFlags = Convert.ToString(lCommand.ExecuteScalar()) ?? string.Empty;
            }

            // Nothing is reported before the first column that exists.
            int lFirst = lFlags.IndexOf('1');
            if (lFirst < 0)
            {
                return lResult;
            }

            // For flags "0x10", the first '1' is at index 2, so index 0 is skipped and only index
            // 3 is reported. An 'x' is never reported.
            for (int i = lFirst + 1; i < lFlags.Length && i < lCheckpoints.Count; i++)
            {
                if (lFlags[i] == '0')
                {
                    lResult.Add(lCheckpoints[i].Table + "." + lCheckpoints[i].Column);
                }
            }

            return lResult;
        }

        /// <summary>
        /// Returns true only when the shared row was updated to a different value or newly
        /// inserted. A repeat call with an identical gap list updates no rows, finds the row
        /// already there and returns false.
        /// </summary>
        private static bool ClaimRepair(ConnectedUser aUser, string aGap)
        {
            if (aGap.Length > 4000)
            {
                // Only the first 4000 characters are stored and compared, so two lists that share
                // those characters count as the same claim.
                aGap = aGap.Substring(0, 4000);
            }

            try
            {
                using (SqlConnection lConnection = aUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "DECLARE @n int;\r\n" +
                    "UPDATE General.STPARAMETER SET value = @gap, last_modified_on = dbo.datenow(), last_modified_by = @by\r\n" +
                    "WHERE name = @name AND owner_id = 0 AND ISNULL(value, N'') <> @gap;\r\n" +
                    "SET @n = @@ROWCOUNT;\r\n" +
                    "IF @n = 0 AND NOT EXISTS (SELECT 1 FROM General.STPARAMETER WHERE name = @name AND owner_id = 0)\r\n" +
                    "BEGIN\r\n" +
                    "    INSERT INTO General.STPARAMETER (name, value, last_modified_on, last_modified_by, logging, owner_id)\r\n" +
                    "    VALUES (@name, @gap, dbo.datenow(), @by, 0, 0);\r\n" +
                    "    SET @n = @@ROWCOUNT;\r\n" +
                    "END\r\n" +
                    "SELECT @n;", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@name", RepairParameter);
                    lCommand.Parameters.AddWithValue("@gap", aGap);
                    lCommand.Parameters.AddWithValue("@by", "UpgradeDatabase");
                    return Convert.ToInt32(lCommand.ExecuteScalar()) > 0;
                }
            }
            catch
            {
                // A database error counts as not claimed, which suppresses the repeat.
                return false;
            }
        }

        /// <summary>
        /// Extracts the text between the UpgradeDatabase signature and the first "return lUpgrade;"
        /// after it, then collects every checkpoint match in that range. If the resource or either
        /// marker is missing, or reading fails, the list is empty, and FindGaps then reports
        /// nothing.
        /// </summary>
        private static List<(string Table, string Column)> ReadCheckpoints()
        {
            try
            {
                using (Stream lStream = typeof(UpgradeCheckpointGaps).Assembly.GetManifestResourceStream(SourceResourceName))
                {
                    if (lStream == null)
                    {
                        return new List<(string, string)>();
                    }

                    using (StreamReader lReader = new StreamReader(lStream))
                    {
                        string lSource = lReader.ReadToEnd();
                        int lStart = lSource.IndexOf("public bool UpgradeDatabase(", StringComparison.Ordinal);
                        int lEnd = lStart < 0 ? -1 : lSource.IndexOf("return lUpgrade;", lStart, StringComparison.Ordinal);
                        if (lStart < 0 || lEnd < 0)
                        {
                            return new List<(string, string)>();
                        }

                        return CheckpointPattern.Matches(lSource.Substring(lStart, lEnd - lStart))
                            .Cast<Match>()
                            .Select(m => (m.Groups["table"].Value, m.Groups["column"].Value))
                            .ToList();
                    }
                }
            }
            catch
            {
                return new List<(string, string)>();
            }
        }
    }
}
