/*
 * Runs the dashboard stored procedures for results per day and for the leads, inscriptions and
 * planned-hours drill-downs, each into its own named DataTable. Every public method builds a
 * stored-procedure command with a 10000-second timeout and dates truncated to the day. Id lists
 * are sent as dbo.IdTableType table-valued parameters through AddIdTvp, and optional filters are
 * added only when given. All fills go through FillRepairingOutdatedProc. On SQL errors 2812, 8144
 * or 8145, it logs the problem, runs the upgrade script named after the procedure and retries the
 * fill once.
 */
using System;
using SSD = System.Data;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Dashboard report service backing the sales report scrollers
    /// (Leads / Inscriptions / Results per day / Planned hours per day).
    /// </summary>
    public class SalesReports : BusinessObject
    {
        public SalesReports(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Results-per-day report from dbo.GetLeadsReport, filtered by result types,
        /// owners and employees, with optional drill-down filters.
        /// </summary>
        public SSD.DataTable GetSalesReport(List<int> aResultTypes, List<int> aOwnerIds, List<int> aEmployeeIds,
                                            DateTime aFrom, DateTime aTo,
                                            string aProspectSource = null, int? aSaleSource = null,
                                            string aFunnelStage = null)
        {
            // Owners, employees and result types are always sent, with a null list becoming an
            // empty table. The three drill-down filters are left off the command entirely when
            // they are null or empty.
            using (var tCmd = new SqlCommand(@"dbo.GetLeadsReport", ConnectedUser.GetConnection()))
            {
                tCmd.CommandType = SSD.CommandType.StoredProcedure;
                tCmd.CommandTimeout = 10000;

                AddIdTvp(tCmd, "@result_types", aResultTypes);
                AddIdTvp(tCmd, "@owner_ids", aOwnerIds);
                AddIdTvp(tCmd, "@employee_ids", aEmployeeIds);

                // Date drops the time of day, so an end of 17:30 is sent as midnight of the same
                // day. Whether that day counts as included depends on the procedure.
                tCmd.Parameters.Add(new SqlParameter("@fromdate", aFrom.Date));
                tCmd.Parameters.Add(new SqlParameter("@todate", aTo.Date));

                // Optional drill-down filters.
                if (!string.IsNullOrEmpty(aProspectSource))
                    tCmd.Parameters.Add(new SqlParameter("@prospect_source", aProspectSource));
                if (aSaleSource.HasValue)
                    tCmd.Parameters.Add(new SqlParameter("@sale_source", aSaleSource.Value));
                if (!string.IsNullOrEmpty(aFunnelStage))
                    tCmd.Parameters.Add(new SqlParameter("@funnel_stage", aFunnelStage));

                var result = new SSD.DataTable("SALESREPORTPERDAY");
                // The upgrade script name is the procedure name without the dbo prefix, so a
                // repair re-creates exactly the procedure that failed.
                FillRepairingOutdatedProc(tCmd, result, "GetLeadsReport");
                return result;
            }
        }

        /// <summary>
        /// Leads drill-down (dbo.GetLeadsDrilldown) for a parent result type and an
        /// optional result type, optionally limited to one day of the period.
        /// </summary>
        public SSD.DataTable GetLeadsDrilldown(int aParentResultType, int? aResultType, DateTime? aDay,
                                               DateTime aFrom, DateTime aTo,
                                               List<int> aOwnerIds, List<int> aEmployeeIds,
                                               string aProspectSource = null, int? aSaleSource = null,
                                               string aFunnelStage = null)
        {
            using (var tCmd = new SqlCommand(@"dbo.GetLeadsDrilldown", ConnectedUser.GetConnection()))
            {
                tCmd.CommandType = SSD.CommandType.StoredProcedure;
                tCmd.CommandTimeout = 10000;

                tCmd.Parameters.Add(new SqlParameter("@parent_result_type", aParentResultType));
                // Unlike the string filters, result type and day are always sent, as DBNull when
                // absent, so these parameters are present on every call.
                tCmd.Parameters.Add(new SqlParameter("@result_type", aResultType.HasValue ? (object)aResultType.Value : DBNull.Value));
                tCmd.Parameters.Add(new SqlParameter("@day", aDay.HasValue ? (object)aDay.Value.Date : DBNull.Value));
                tCmd.Parameters.Add(new SqlParameter("@fromdate", aFrom.Date));
                tCmd.Parameters.Add(new SqlParameter("@todate", aTo.Date));
                AddIdTvp(tCmd, "@owner_ids", aOwnerIds);
                AddIdTvp(tCmd, "@employee_ids", aEmployeeIds);

                if (!string.IsNullOrEmpty(aProspectSource))
                    tCmd.Parameters.Add(new SqlParameter("@prospect_source", aProspectSource));
                if (aSaleSource.HasValue)
                    tCmd.Parameters.Add(new SqlParameter("@sale_source", aSaleSource.Value));
                if (!string.IsNullOrEmpty(aFunnelStage))
                    tCmd.Parameters.Add(new SqlParameter("@funnel_stage", aFunnelStage));

                var result = new SSD.DataTable("LEADSDRILLDOWN");
                FillRepairingOutdatedProc(tCmd, result, "GetLeadsDrilldown");
                return result;
            }
        }

        /// <summary>
        /// Inscriptions drill-down (dbo.GetInscriptionsDrilldown) for a parent result type
        /// and an optional result type, optionally limited to one day of the period.
        /// </summary>
        public SSD.DataTable GetInscriptionsDrilldown(int aParentResultType, int? aResultType, DateTime? aDay,
                                                      DateTime aFrom, DateTime aTo,
                                                      List<int> aOwnerIds, List<int> aEmployeeIds,
                                                      string aProspectSource = null)
        {
            // This drill-down accepts only the prospect-source filter; sale source and funnel
            // stage are not sent.
            using (var tCmd = new SqlCommand(@"dbo.GetInscriptionsDrilldown", ConnectedUser.GetConnection()))
            {
                tCmd.CommandType = SSD.CommandType.StoredProcedure;
                tCmd.CommandTimeout = 10000;

                tCmd.Parameters.Add(new SqlParameter("@parent_result_type", aParentResultType));
                tCmd.Parameters.Add(new SqlParameter("@result_type", aResultType.HasValue ? (object)aResultType.Value : DBNull.Value));
                tCmd.Parameters.Add(new SqlParameter("@day", aDay.HasValue ? (object)aDay.Value.Date : DBNull.Value));
                tCmd.Parameters.Add(new SqlParameter("@fromdate", aFrom.Date));
                tCmd.Parameters.Add(new SqlParameter("@todate", aTo.Date));
                AddIdTvp(tCmd, "@owner_ids", aOwnerIds);
                AddIdTvp(tCmd, "@employee_ids", aEmployeeIds);
                if (!string.IsNullOrEmpty(aProspectSource))
                    tCmd.Parameters.Add(new SqlParameter("@prospect_source", aProspectSource));

                var result = new SSD.DataTable("INSCRIPTIONSDRILLDOWN");
                FillRepairingOutdatedProc(tCmd, result, "GetInscriptionsDrilldown");
                return result;
            }
        }

        /// <summary>
        /// Planned-hours drill-down (dbo.GetPlannedHoursDrilldown), optionally limited
        /// to one day, filtered by owners and employees.
        /// </summary>
        public SSD.DataTable GetPlannedHoursDrilldown(DateTime? aDay, DateTime aFrom, DateTime aTo,
                                                      List<int> aOwnerIds, List<int> aEmployeeIds)
        {
            // No result-type parameters are sent here. Day, period, owners and employees are the
            // only inputs.
            using (var tCmd = new SqlCommand(@"dbo.GetPlannedHoursDrilldown", ConnectedUser.GetConnection()))
            {
                tCmd.CommandType = SSD.CommandType.StoredProcedure;
                tCmd.CommandTimeout = 10000;

                tCmd.Parameters.Add(new SqlParameter("@day", aDay.HasValue ? (object)aDay.Value.Date : DBNull.Value));
                tCmd.Parameters.Add(new SqlParameter("@fromdate", aFrom.Date));
                tCmd.Parameters.Add(new SqlParameter("@todate", aTo.Date));
                AddIdTvp(tCmd, "@owner_ids", aOwnerIds);
                AddIdTvp(tCmd, "@employee_ids", aEmployeeIds);

                var result = new SSD.DataTable("PLANNEDHOURSDRILLDOWN");
                FillRepairingOutdatedProc(tCmd, result, "GetPlannedHoursDrilldown");
                return result;
            }
        }

        /// <summary>
        /// Fills <paramref name="aTable"/> via the command. When SQL Server rejects the call
        /// with error 2812, 8144 or 8145 (missing procedure or mismatching arguments), the
        /// procedure is re-created from its upgrade script and the fill is retried.
        /// Any other failure is rethrown.
        /// </summary>
        private void FillRepairingOutdatedProc(SqlCommand aCmd, SSD.DataTable aTable, string aUpgradeScript)
        {
            // The adapter opens and closes the connection itself if it is closed, so the command
            // can be run a second time after a repair.
            try
            {
                using (var tDataAdapter = new SqlDataAdapter(aCmd))
                {
                    tDataAdapter.Fill(aTable);
                }
            }
            catch (SqlException tException) when (tException.Number == 2812 || tException.Number == 8144 || tException.Number == 8145)
            {
                InsertLoggingInformation($"{aCmd.CommandText} is outdated on this database " +
                    $"({tException.Message}) - re-creating it from {aUpgradeScript} and retrying.", "FillRepairingOutdatedProc");
                // If the script run reports failure, the original SqlException is rethrown with
                // its stack intact.
                if (!ConnectedUser.UpgradeFactory.RunSQLScript(aUpgradeScript, false))
                {
                    throw;
                }
                // Clear drops rows from a partial first fill so the retry cannot duplicate them.
                // The same command and parameters are reused, and a failure on the retry is not
                // caught.
                aTable.Clear();
                using (var tDataAdapter = new SqlDataAdapter(aCmd))
                {
                    tDataAdapter.Fill(aTable);
                }
            }
        }

        /// <summary>
        /// A null list is sent as an empty table, the same as an empty list. The ID column name and
        /// the type name have to match the table type the procedures declare.
        /// </summary>
        private static void AddIdTvp(SqlCommand aCmd, string aName, List<int> aIds)
        {
            var tTable = new SSD.DataTable();
            tTable.Columns.Add(new SSD.DataColumn("ID", typeof(int)));
            if (aIds != null)
            {
                foreach (int tId in aIds)
                {
                    tTable.Rows.Add(tId);
                }
            }
            var tParam = aCmd.Parameters.AddWithValue(aName, tTable);
            tParam.SqlDbType = SSD.SqlDbType.Structured;
            tParam.TypeName = "dbo.IdTableType";
        }
    }
}
