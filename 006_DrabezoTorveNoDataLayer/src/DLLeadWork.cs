/*
 * Defines the row shapes and queries behind the leads worklist and its per-employee figures.
 * GetLeads returns one LeadWorkRow per sale, joining the sale's contact fields with its newest
 * step, its last finish date and the distinct step ids it has seen; the SQL column aliases match
 * the property names so Dapper can map them. SetCallback writes callback data onto one step row,
 * and GetCallback reads it back into a partly filled LeadWorkRow. GetFigureCounts sums result
 * flags into LeadFigureCounts. GetStepIds and GetResultStepIds return, as lists for a single sale,
 * the same id sets that GetLeads returns as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// One row of the leads work view: a lead (sale) together with the activity summary that
    /// drives the desk's status.
    /// </summary>
    public class LeadWorkRow
    {
        public int SaleId { get; set; }
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string Phone { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// Null when the sale is unassigned; GetLeads returns such rows when the pool is included.
        /// </summary>
        public int? EmpId { get; set; }
        public int SaleStatus { get; set; }
        public int? SaleResult { get; set; }
        public string ProspectSource { get; set; } = string.Empty;
        public DateTime CreatedOn { get; set; }

        /// <summary>Most recent step entry for this lead.</summary>
        public int? SaleStepId { get; set; }
        /// <summary>
        /// The fields from here to Cancelled come from the step with the highest salestep_id, not
        /// the latest date. They are all null when the sale has no steps.
        /// </summary>
        public int? StepId { get; set; }
        public DateTime? PlannedDate { get; set; }
        public DateTime? PlannedDateEnd { get; set; }
        public int? PlannedForEmpId { get; set; }
        public DateTime? FinishedDate { get; set; }
        /// <summary>
        /// False for a sale with no steps, because the query maps a missing value to 0.
        /// </summary>
        public bool Cancelled { get; set; }

        /// <summary>defer-until date and the call attempt tracking (all from the latest step).</summary>
        public DateTime? CallbackDate { get; set; }
        public int? Attempts { get; set; }
        public TimeSpan? PreferredFrom { get; set; }

        /// <summary>
        /// Latest finished_date across all of the sale's steps, which can differ from FinishedDate
        /// of the newest step.
        /// </summary>
        public DateTime? LastFinishedDate { get; set; }
        /// <summary>
        /// Comma-separated distinct step ids, for example "3,7", or empty when there are none. The
        /// query does not fix their order.
        /// </summary>
        public string StepIds { get; set; } = string.Empty;
        /// <summary>
        /// Like StepIds, but limited to steps that have a result_id.
        /// </summary>
        public string ResultStepIds { get; set; } = string.Empty;
    }

    /// <summary>
    /// Month counts include the day's rows, since the today figures are drawn from the same month
    /// rows.
    /// </summary>
    public class LeadFigureCounts
    {
        public int ContactsToday { get; set; }
        public int ContactsMonth { get; set; }
        public int AppointmentsToday { get; set; }
        public int AppointmentsMonth { get; set; }
        public int VisitsToday { get; set; }
        public int VisitsMonth { get; set; }
        public int SignupsToday { get; set; }
        public int SignupsMonth { get; set; }
    }

    /// <summary>
    /// Data access for the leads workspace: the worklist view and the figures strip.
    /// </summary>
    public static class DLLeadWork
    {
        private const string GetLeadsSql =
            @"
SELECT s.sale_id AS SaleId, ISNULL(s.firstname, '') AS FirstName, ISNULL(s.lastname, '') AS LastName,
       ISNULL(s.telephone_nbr, '') AS Phone, ISNULL(s.mobile_nbr, '') AS Mobile, ISNULL(s.email_address, '') AS Email,
       s.emp_id AS EmpId, s.sale_status AS SaleStatus, s.sale_result AS SaleResult,
       ISNULL(s.prospect_source, '') AS ProspectSource, s.created_on AS CreatedOn,
       lst.salestep_id AS SaleStepId, lst.step_id AS StepId, lst.planned_date AS PlannedDate, lst.planned_date_end AS PlannedDateEnd,
       lst.planned_for_emp_id AS PlannedForEmpId, lst.finished_date AS FinishedDate, ISNULL(lst.cancelled, 0) AS Cancelled,
       lst.callback_date AS CallbackDate, lst.attempts AS Attempts, lst.preferred_from AS PreferredFrom,
       fin.finished_date AS LastFinishedDate, ISNULL(hist.ids, '') AS StepIds, ISNULL(res.ids, '') AS ResultStepIds
FROM Sales.STSALE AS s
OUTER APPLY (SELECT TOP (1) ss.salestep_id, ss.step_id, ss.planned_date, ss.planned_date_end, ss.planned_for_emp_id, ss.finished_date,
                    ss.cancelled, ss.callback_date, ss.attempts, ss.preferred_from
             FROM Sales.STSALESTEP AS ss WHERE ss.sale_id = s.sale_id ORDER BY ss.salestep_id DESC) AS lst
OUTER APPLY (SELECT MAX(ss.finished_date) AS finished_date FROM Sales.STSALESTEP AS ss WHERE ss.sale_id = s.sale_id) AS fin
OUTER APPLY (SELECT STRING_AGG(CONVERT(varchar(12), d.step_id), ',') AS ids
             FROM (SELECT DISTINCT ss.step_id FROM Sales.STSALESTEP AS ss WHERE ss.sale_id = s.sale_id) AS d) AS hist
OUTER APPLY (SELECT STRING_AGG(CONVERT(varchar(12), d.step_id), ',') AS ids
             FROM (SELECT DISTINCT ss.step_id FROM Sales.STSALESTEP AS ss
                   WHERE ss.sale_id = s.sale_id AND ss.result_id IS NOT NULL) AS d) AS res
WHERE (s.owner_id = @owner_id OR @owner_id = 0)
  AND (@emp_id = 0 OR s.emp_id = @emp_id OR (@with_pool = 1 AND s.emp_id IS NULL))
  AND (s.sale_status IN (-1, 0, 1)
       OR (@finished_from IS NOT NULL AND s.sale_status = 2
           AND s.sale_id IN (SELECT rf.sale_id FROM Sales.STSALESTEP AS rf WHERE rf.finished_date >= @finished_from)))
ORDER BY s.sale_id DESC
OPTION (RECOMPILE)";

        public static List<LeadWorkRow> GetLeads(SqlConnection aConnection, int aOwnerId, int aEmpId, bool aWithPool, DateTime? aFinishedFrom)
        {
            // Rows come back buffered, newest sale first, with a 60-second command timeout.
            // aWithPool is sent as 1 or 0 to match the SQL test.
            return aConnection.Query<LeadWorkRow>(GetLeadsSql,
                new { owner_id = aOwnerId, emp_id = aEmpId, with_pool = aWithPool ? 1 : 0, finished_from = aFinishedFrom }, null, true, 60).ToList();
        }

        /// <summary>Copies the defer-until date (date only), attempt count and from-time onto a step row.</summary>
        public static void SetCallback(SqlConnection aConnection, int aSaleStepId, DateTime? aCallbackDate, int? aAttempts, TimeSpan? aPreferredFrom)
        {
            // All three columns are overwritten, so passing null clears a value.
            const string sql = @"UPDATE Sales.STSALESTEP SET callback_date = @callback_date, attempts = @attempts, preferred_from = @preferred_from
WHERE salestep_id = @salestep_id";
            // Only the date part of the callback is stored, so 14:30 on a day becomes midnight of
            // that day. A salestep id with no row changes nothing, and the affected count is
            // ignored.
            aConnection.Execute(sql, new { salestep_id = aSaleStepId, callback_date = aCallbackDate.HasValue ? aCallbackDate.Value.Date : (DateTime?)null, attempts = aAttempts, preferred_from = aPreferredFrom });
        }

        /// <summary>
        /// aMonthStart bounds every count; aToday marks which of those rows also count as today.
        /// </summary>
        public static LeadFigureCounts GetFigureCounts(SqlConnection aConnection, int aEmpId, DateTime aMonthStart, DateTime aToday)
        {
            // SUM over no rows is NULL, so ISNULL turns an empty month into zeros. A step whose
            // result has several flags set counts once under each of them.
            const string sql = @"
SELECT ISNULL(SUM(CASE WHEN r.is_reached = 1 AND ss.finished_date >= @today THEN 1 ELSE 0 END), 0) AS ContactsToday,
       ISNULL(SUM(CASE WHEN r.is_reached = 1 THEN 1 ELSE 0 END), 0) AS ContactsMonth,
       ISNULL(SUM(CASE WHEN r.is_appointment = 1 AND ss.finished_date >= @today THEN 1 ELSE 0 END), 0) AS AppointmentsToday,
       ISNULL(SUM(CASE WHEN r.is_appointment = 1 THEN 1 ELSE 0 END), 0) AS AppointmentsMonth,
       ISNULL(SUM(CASE WHEN r.is_show_up = 1 AND ss.finished_date >= @today THEN 1 ELSE 0 END), 0) AS VisitsToday,
       ISNULL(SUM(CASE WHEN r.is_show_up = 1 THEN 1 ELSE 0 END), 0) AS VisitsMonth,
       ISNULL(SUM(CASE WHEN r.is_signup = 1 AND ss.finished_date >= @today THEN 1 ELSE 0 END), 0) AS SignupsToday,
       ISNULL(SUM(CASE WHEN r.is_signup = 1 THEN 1 ELSE 0 END), 0) AS SignupsMonth
FROM Sales.STSALESTEP AS ss
JOIN Sales.STSTEPRESULT AS r ON r.result_id = ss.result_id
WHERE ss.finished_by_emp_id = @emp_id AND ss.finished_date >= @month_start";
            // An aggregate without GROUP BY returns one row, so the new zeroed object is only a
            // fallback.
            return aConnection.QueryFirstOrDefault<LeadFigureCounts>(sql, new { emp_id = aEmpId, month_start = aMonthStart, today = aToday }) ?? new LeadFigureCounts();
        }

        /// <summary>Distinct step ids the lead was ever processed with.</summary>
        public static List<int> GetStepIds(SqlConnection aConnection, int aSaleId)
        {
            // Returns an empty list when the sale has no steps.
            return aConnection.Query<int>("SELECT DISTINCT step_id FROM Sales.STSALESTEP WHERE sale_id = @sale_id",
                new { sale_id = aSaleId }).ToList();
        }

        /// <summary>Distinct step ids the lead was processed WITH a result.</summary>
        public static List<int> GetResultStepIds(SqlConnection aConnection, int aSaleId)
        {
            return aConnection.Query<int>("SELECT DISTINCT step_id FROM Sales.STSALESTEP WHERE sale_id = @sale_id AND result_id IS NOT NULL",
                new { sale_id = aSaleId }).ToList();
        }

        /// <summary>Reads back the callback values stored on a step row.</summary>
        public static LeadWorkRow GetCallback(SqlConnection aConnection, int aSaleStepId)
        {
            // Only the five selected columns are filled; the other properties keep defaults such
            // as 0 and empty strings. Returns null when no step has that id.
            return aConnection.QueryFirstOrDefault<LeadWorkRow>(
                "SELECT salestep_id AS SaleStepId, step_id AS StepId, callback_date AS CallbackDate,\n" +
                "       attempts AS Attempts, preferred_from AS PreferredFrom FROM Sales.STSALESTEP WHERE salestep_id = @salestep_id",
                new { salestep_id = aSaleStepId });
        }
    }
}
