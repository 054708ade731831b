/*
 * Builds two dashboard metric sets for one owner (this.Id). The first counts past planned
 * appointments, how many were attended, and whether a later appointment on the same sale was
 * created afterwards. The second counts leads and conversions grouped by prospect source, sale
 * source and assigned employee. Both methods load sale steps and step results once into
 * dictionaries keyed by sale id and result id, then look them up in memory while walking the rows.
 * Results are returned as ExpandoObject instances, and the conversion method returns its Data as a
 * serialized string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Newtonsoft.Json;
using System.Dynamic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity
    {
        /// <summary>
        /// Returns follow-through metrics: how many planned appointments were attended, and how many of those led to a new appointment?
        /// Includes both an emp-level breakdown and an approximate same-room rebook rate.
        /// </summary>
        public dynamic GetAppointmentFollowThroughData(DateTime fromDate, DateTime toDate)
        {
            // The using block disposes the table adapter once all counting is done; every query
            // and loop below runs inside it.
            using (STSALESTEPTableAdapter adapter = TableAdapters.SaleStepTableAdapter)
            {
                // Each row is one sale step in the date range for this owner, and each is wrapped
                // as a Sales.SaleStep before it is inspected.
                var steps = adapter.GetDataByDates(fromDate, toDate, 0, this.Id);
                // The counters nest: a step can only be completed if planned, and rebooked if
                // completed. A step can only be rebooked in room if it was also rebooked, so
                // rebookedInRoom <= eventuallyRebooked <= completed <= planned.
                int planned = 0, completed = 0, rebookedInRoom = 0, eventuallyRebooked = 0;

                var plannedByEmp = new Dictionary<int, int>();
                var completedByEmp = new Dictionary<int, int>();
                var rebookedInRoomByEmp = new Dictionary<int, int>();
                var eventuallyRebookedByEmp = new Dictionary<int, int>();

                // Preload all steps & results
                var saleIds = steps.Cast<DLSales.STSALESTEPRow>().Select(r => r.sale_id).ToList();
                // Maps each sale id to all of its steps, so that later steps on the same sale can
                // be found without another query per step.
                var saleSteps = GetSaleStepsBySaleIds(saleIds);
                // Only steps that carry a result id contribute keys, so a step without a result
                // can never count as attended below.
                var stepResults = GetStepResultsByIds(
                    steps.Cast<DLSales.STSALESTEPRow>()
                         .Select(r => new Sales.SaleStep(ConnectedUser, r).ResultId)
                         .Where(id => id.HasValue).Select(id => id.Value).ToList()
                );

                // Steps with no PlannedFor, or a value of zero or less, still count toward the
                // overall totals but are left out of the per-employee breakdown. So per-employee
                // sums can be lower than the totals.
                void Increment(Dictionary<int, int> dict, int? empId)
                {
                    if (!empId.HasValue || empId.Value <= 0) return;
                    // When the key is missing, TryGetValue leaves v at 0, so the first increment
                    // stores 1.
                    dict.TryGetValue(empId.Value, out int v);
                    dict[empId.Value] = v + 1;
                }

                foreach (DLSales.STSALESTEPRow row in steps)
                {
                    var step = new Sales.SaleStep(ConnectedUser, row);
                    // Steps with no planned date, or planned later than the user's current time,
                    // are skipped entirely. So future appointments inside the range do not lower
                    // the completion rate.
                    if (!step.PlannedDate.HasValue || step.PlannedDate.Value > ConnectedUser.Now) continue;
                    planned++;
                    Increment(plannedByEmp, step.PlannedFor);

                    // Attendance needs a result id that is found in the preloaded dictionary and
                    // flagged IsShowUp. A result id that was not loaded counts as not attended.
                    if (step.ResultId.HasValue && stepResults.TryGetValue(step.ResultId.Value, out var stepResult) && stepResult.IsShowUp)
                    {
                        completed++;
                        Increment(completedByEmp, step.PlannedFor);

                        // When no end time is set, the appointment's start time is used as its
                        // end, so rebook gaps are measured from the start.
                        DateTime end = step.PlannedDateEnd ?? step.PlannedDate.Value;
                        // A sale with no preloaded steps yields an empty sequence, so the step
                        // counts as attended but not rebooked.
                        var siblings = saleSteps.TryGetValue(step.SaleId, out var byId)
                            ? byId
                            : Enumerable.Empty<Sales.SaleStep>();

                        bool wasRebooked = false;
                        bool wasRebookedInRoom = false;
                        foreach (var later in siblings)
                        {
                            // A sibling counts as a rebook only if it is a different step, has a
                            // planned date, is not cancelled, and was created strictly after this
                            // appointment ended.
                            if (later.Id == step.Id) continue;
                            if (!later.PlannedDate.HasValue) continue;
                            if (later.Cancelled) continue;
                            if (later.CreatedOn <= end) continue;

                            wasRebooked = true;
                            // Example: the appointment ends at 10:00. A sibling created at 10:20
                            // gives a gap of 20 minutes and counts as rebooked in room. One
                            // created at 11:00 gives 60 minutes and counts only as eventually
                            // rebooked.
                            double gapMinutes = (later.CreatedOn - end).TotalMinutes;
                            // Consecutive scheduling knowledge: The new event is created almost immediately (e.g. within 30m)
                            // after this one ended, while the prospect/salesperson is still walking out of the room.
                            if (gapMinutes <= 30) wasRebookedInRoom = true;
                        }
                        // Each attended step is counted at most once, however many later siblings
                        // qualify.
                        if (wasRebooked)
                        {
                            eventuallyRebooked++;
                            Increment(eventuallyRebookedByEmp, step.PlannedFor);
                        }
                        if (wasRebookedInRoom)
                        {
                            rebookedInRoom++;
                            Increment(rebookedInRoomByEmp, step.PlannedFor);
                        }
                    }
                }

                // Rates are percentages rounded to one decimal, for example 7 completed out of 9
                // planned gives 77.8. A zero denominator yields 0 instead of dividing by zero.
                double rate = planned > 0 ? Math.Round((double)completed / planned * 100, 1) : 0;
                double rebookInRoomRate = completed > 0 ? Math.Round((double)rebookedInRoom / completed * 100, 1) : 0;
                double eventuallyRebookRate = completed > 0 ? Math.Round((double)eventuallyRebooked / completed * 100, 1) : 0;

                var bySalesperson = new List<dynamic>();
                // The union of all four key sets gives one row per employee seen in any counter.
                // Missing counts default to 0 through TryGetValue.
                foreach (var empId in plannedByEmp.Keys.Union(completedByEmp.Keys).Union(rebookedInRoomByEmp.Keys).Union(eventuallyRebookedByEmp.Keys).ToList())
                {
                    // An employee id that cannot be found is shown as "#" followed by the id, so
                    // the row is kept rather than dropped.
                    string fullName = ConnectedUser.Employees.FindById(empId)?.FullName ?? $"#{empId}";
                    bySalesperson.Add(new
                    {
                        Name = fullName,
                        Planned = plannedByEmp.TryGetValue(empId, out var p) ? p : 0,
                        Completed = completedByEmp.TryGetValue(empId, out var c) ? c : 0,
                        RebookedInRoom = rebookedInRoomByEmp.TryGetValue(empId, out var r1) ? r1 : 0,
                        EventuallyRebooked = eventuallyRebookedByEmp.TryGetValue(empId, out var r2) ? r2 : 0
                    });
                }
                // Salespeople with the most planned appointments come first.
                bySalesperson = bySalesperson.OrderByDescending(x => x.Planned).ToList();

                dynamic result = new System.Dynamic.ExpandoObject();
                result.Planned = planned;
                result.Completed = completed;
                result.CompletedRate = rate;
                result.RebookedInRoom = rebookedInRoom;
                result.RebookedInRoomRate = rebookInRoomRate;
                result.EventuallyRebooked = eventuallyRebooked;
                result.EventuallyRebookedRate = eventuallyRebookRate;
                result.BySalesperson = bySalesperson;
                return result;
            }
        }

        /// <summary>
        /// Returns lead conversion data grouped by lead source, sale source and assigned employee.
        /// Shows conversion metrics for each group.
        /// </summary>
        /// <param name="fromDate">Start date for conversion data</param>
        /// <param name="toDate">End date for conversion data</param>
        /// <returns>Dynamic object with ChartId and the serialized Data</returns>
        public dynamic GetConversionRateData(DateTime fromDate, DateTime toDate)
        {
            // Query Sales.STSALE directly to get all Sales records in the date range
            // Calculate conversion based on whether one of their steps has a signup result
            // Include ALL Sales records, even those without steps, as they were all contacted/created
            var dataTable = new System.Data.DataTable();
            // The date filter is half-open, from fromDate inclusive up to toDate exclusive. When
            // this.Id is 0, sales from every owner listed in an active General.STDBPROFILE row are
            // included. Otherwise only this owner's sales are included.
            string query = @"
            SELECT sale_id, prospect_source, sale_source, emp_id, Sales.GETRESULTTYPENAME(sale_source) AS sale_source_name
            FROM Sales.STSALE
            WHERE
                created_on >= @FromDate
                AND created_on < @ToDate
                AND (owner_id = @OwnerId OR (@OwnerId = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))";

            // SqlDataAdapter.Fill opens and closes the connection itself when it is closed, so the
            // connection is never opened explicitly here.
            using (var connection = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var command = new Microsoft.Data.SqlClient.SqlCommand(query, connection))
            {
                command.Parameters.AddWithValue("@FromDate", fromDate);
                command.Parameters.AddWithValue("@ToDate", toDate);
                // AddWithValue infers the SQL parameter types from the .NET values: two DateTime
                // values and an int.
                command.Parameters.AddWithValue("@OwnerId", this.Id);

                using (var adapter = new Microsoft.Data.SqlClient.SqlDataAdapter(command))
                {
                    adapter.Fill(dataTable);

                    // Build data for the dashboard
                    dynamic result = new System.Dynamic.ExpandoObject();
                    result.ChartId = "";

                    // Collect one entry per sale to calculate metrics per group
                    var rawData = new List<(string prospectSource, string saleSource, int saleSourceId, string empName, int? empId, bool isConverted)>();

                    // Preload saleSteps and results for all sales that have the correct owner into a memory cache
                    var saleIds = dataTable.AsEnumerable().Select(row => Convert.ToInt32(row["sale_id"])).ToList();
                    // Steps are loaded for every sale returned, and sales with no steps are simply
                    // absent from the dictionary.
                    var saleSteps = GetSaleStepsBySaleIds(saleIds);

                    // Result ids are collected from all steps of all loaded sales, so any step's
                    // result can mark the sale as converted.
                    var resultIds = saleSteps.Values
                                             .SelectMany(steps => steps)
                                             .Where(s => s.ResultId.HasValue)
                                             .Select(s => s.ResultId.Value)
                                             .ToList();
                    var stepResults = GetStepResultsByIds(resultIds);

                    foreach (System.Data.DataRow row in dataTable.Rows)
                    {
                        int saleId = Convert.ToInt32(row["sale_id"]);
                        // A null, blank, "-1" or "undefined" prospect source is grouped under
                        // "Unknown".
                        string rawProspectSource = row["prospect_source"] == DBNull.Value ? null : row["prospect_source"].ToString();
                        string prospectSource = string.IsNullOrWhiteSpace(rawProspectSource) || rawProspectSource == "-1" || rawProspectSource == "undefined" ? "Unknown" : rawProspectSource;

                        string rawSaleSource = row["sale_source_name"] == DBNull.Value ? null : row["sale_source_name"].ToString();
                        string saleSource = string.IsNullOrWhiteSpace(rawSaleSource) ? "Unknown" : rawSaleSource;
                        int saleSourceId = row["sale_source"] == DBNull.Value ? 0 : Convert.ToInt32(row["sale_source"]);

                        string empName;
                        int? empId;
                        if (row["emp_id"] == DBNull.Value)
                        {
                            empName = "Unassigned";
                            empId = null;
                        }
                        else
                        {
                            empId = Convert.ToInt32(row["emp_id"]);
                            // An employee id that cannot be found is shown as "Unassigned" and
                            // merges with sales that have no employee at all.
                            empName = ConnectedUser.Employees.FindById(empId.Value)?.FullName ?? "Unassigned";
                        }

                        bool isConverted = false;

                        // Check for steps in-memory
                        if (saleSteps.TryGetValue(saleId, out var steps))
                        {
                            // A sale converts as soon as any one of its steps has a loaded result
                            // flagged IsSignup. The loop stops at the first such step.
                            foreach (var step in steps)
                            {
                                if (step.ResultId.HasValue)
                                {
                                    if (stepResults.TryGetValue(step.ResultId.Value, out var stepResult) && stepResult.IsSignup)
                                    {
                                        isConverted = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Every sale row is added, including sales without steps, which count as
                        // unconverted leads.
                        rawData.Add((prospectSource, saleSource, saleSourceId, empName, empId, isConverted));
                    }

                    // Prepare lead source involved data
                    var prospectSourceData = rawData
                        .GroupBy(x => x.prospectSource)
                        .Select(g => new
                        {
                            Name = g.Key,
                            TotalLeads = g.Count(),
                            ConvertedLeads = g.Count(x => x.isConverted),
                            ConversionRate = g.Count() > 0 ? Math.Round((decimal)g.Count(x => x.isConverted) / g.Count() * 100, 1) : 0
                        })
                        .OrderByDescending(x => x.TotalLeads)
                        .Cast<object>()
                        .ToList();

                    // Prepare sale source involved data
                    var saleSourceData = rawData
                        .GroupBy(x => x.saleSource)
                        .Select(g => new
                        {
                            Name = g.Key,
                            TotalLeads = g.Count(),
                            ConvertedLeads = g.Count(x => x.isConverted),
                            ConversionRate = g.Count() > 0 ? Math.Round((decimal)g.Count(x => x.isConverted) / g.Count() * 100, 1) : 0
                        })
                        .OrderByDescending(x => x.TotalLeads)
                        .Cast<object>()
                        .ToList();

                    // Prepare sale assigned employee data
                    var employeeData = rawData
                        .GroupBy(x => x.empName)
                        .Select(g => new
                        {
                            Name = g.Key,
                            TotalLeads = g.Count(),
                            ConvertedLeads = g.Count(x => x.isConverted),
                            ConversionRate = g.Count() > 0 ? Math.Round((decimal)g.Count(x => x.isConverted) / g.Count() * 100, 1) : 0
                        })
                        .OrderByDescending(x => x.TotalLeads)
                        .Cast<object>()
                        .ToList();

                    // Each group list holds a name, the total leads, the converted leads, and a
                    // rate rounded to one decimal; for example 3 converted out of 8 gives 37.5.
                    // Lists are sorted by total leads, largest first. The employee grouping uses
                    // the display name, so two employees with the same full name share one row.
                    result.Data = new
                    {
                        bySource = prospectSourceData,
                        bySaleSource = saleSourceData,
                        byEmployee = employeeData,
                        fromDate = fromDate.ToString("yyyy-MM-dd"),
                        toDate = toDate.ToString("yyyy-MM-dd")
                    };

                    var data = result.Data;
                    // Data is taken out, removed from the result by name, and then set again as
                    // the serialized form of the same object. The caller therefore receives Data
                    // as a string rather than as nested objects.
                    result = CommonHelper.RemoveObjectProperty(result, new string[] { "Data" });
                    result.Data = CommonHelper.SerializeObject(data);
                    return result;
                }
            }
        }
    }
}
