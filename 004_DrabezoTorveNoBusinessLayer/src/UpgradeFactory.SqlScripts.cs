/*
 * Runs SQL upgrade scripts and ad hoc statements against the connected user's database, each call
 * opening its own connection from ConnectedUser. RunSQLScriptIfChanged reads an object's current
 * server definition and compares it with the bundled upgrade script after
 * NormalizeModuleDefinition, running the script only when they differ or the check fails.
 * ExecuteSQL appends each statement and any error to UpgradeLogging and forwards server info
 * messages to InfoMessageHandler. IgnoreCheckpoints and aRaiseError together decide whether a
 * failed statement throws or returns false.
 */
using System;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;


namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class UpgradeFactory : BusinessObject
    {
        public bool RunSQLScriptIfChanged(string aVersion, string aObjectName, bool aShowErrors = false)
        {
            try
            {
                // Dots are dropped from the version, so "5.2.1" loads
                // "Upgrade.UpgradeScripts.Upg521.sql".
                string upgradeSql = GetSql("Upgrade.UpgradeScripts.Upg" + aVersion.Replace(".", "") + ".sql");

                string existingSql = null;
                using (SqlConnection conn = this.ConnectedUser.GetConnection())
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT OBJECT_DEFINITION(OBJECT_ID(@name))", conn))
                    {
                        cmd.Parameters.AddWithValue("@name", aObjectName);
                        // A missing object gives a NULL definition, which arrives as DBNull and
                        // becomes null through the "as string" cast.
                        existingSql = cmd.ExecuteScalar() as string;
                    }
                }

                // A null definition means the object does not exist yet, so the script must run.
                if (existingSql != null && NormalizeModuleDefinition(existingSql) == NormalizeModuleDefinition(upgradeSql))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                InsertLoggingError(e, "RunSQLScriptIfChanged", "");
            }

            // Also reached after a logged exception, so a failed comparison still runs the script.
            return RunSQLScript(aVersion, aShowErrors);
        }

        // Definitions are compared after stripping all whitespace and relabelling
        // CREATE OR ALTER to CREATE, so layout differences do not count as changes.
        private static string NormalizeModuleDefinition(string aSql)
        {
            // For example "CREATE OR ALTER PROC x" becomes "CREATEORALTERPROCx" and then
            // "CREATEPROCx". A byte-order mark is removed only at the start.
            string withoutWhitespace = System.Text.RegularExpressions.Regex.Replace(aSql.TrimStart('\uFEFF'), @"\s+", "");
            return System.Text.RegularExpressions.Regex.Replace(withoutWhitespace, @"^CREATEORALTER", "CREATE", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// When set, each server info message from ExecuteSQL, such as PRINT output, is passed to
        /// this callback.
        /// </summary>
        public Action<string> InfoMessageHandler { get; set; }
        /// <summary>
        /// Returns true when dbo.GETGENERAL has no @skipresources parameter.
        /// Returns false when it has one or when the check fails.
        /// </summary>
        private bool GetGeneralPredatesSkipResources()
        {
            try
            {
                using (SqlConnection conn = this.ConnectedUser.GetConnection())
                using (SqlCommand cmd = new SqlCommand(
                    "SELECT COUNT(*) FROM sys.parameters WHERE object_id = OBJECT_ID('dbo.GETGENERAL') AND name = '@skipresources'", conn))
                {
                    // A missing dbo.GETGENERAL also counts zero rows, so it returns true as well.
                    return Convert.ToInt32(cmd.ExecuteScalar()) == 0;
                }
            }
            catch
            {
                return false;
            }
        }
        // When true, ExecuteSQL returns false on a failed statement instead of rethrowing,
        // even if aRaiseError is set.
        public bool IgnoreCheckpoints { get; set; }

        public Boolean ExecuteSQL(string aSql, Boolean aRaiseError = false)
        {
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            {
                if (this.InfoMessageHandler != null)
                {
                    // The handler is attached to this connection only and goes away when the
                    // connection is disposed.
                    conn.InfoMessage += (s, e) => this.InfoMessageHandler(e.Message);
                }
                using (SqlCommand cmd = new SqlCommand(aSql, conn))
                {
                    try
                    {


                        // The statement is logged before it runs, so its error line follows it in
                        // the log.
                        this.UpgradeLogging += Environment.NewLine + "ExecuteSQL: " + aSql;
                        cmd.CommandTimeout = 300; // 5 min
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        this.UpgradeLogging += Environment.NewLine + "ExecuteSQL Error: " + ex.Message;
                        // A bare throw keeps the original stack trace for the caller.
                        if (aRaiseError && !IgnoreCheckpoints) throw;
                        return false;
                    }
                }
            }

        }


    }
}
