/*
 * Builds a four-stage lead conversion funnel from sales data. It first reads the ids of sales
 * created in a date range. It then loads all steps for those sales in one query, and all results
 * referenced by those steps in a second query. Steps must be loaded first because the result ids
 * come from them. Each sale is then checked once per stage, and the counts are returned in an
 * expando object whose Data holds the serialized stage list and date bounds.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    #region

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Drabezo.TorveNo.DataLayer;
    using static Drabezo.TorveNo.DataLayer.DLGeneral;
    using static Drabezo.TorveNo.DataLayer.DLSales;
    using BLGeneral = Drabezo.TorveNo.BusinessLayer.General;
    using ApplicationException = System.ApplicationException;
    using BLInvoice = Drabezo.TorveNo.BusinessLayer.Invoice;
    using BLDocuments = Drabezo.TorveNo.BusinessLayer.Documents;
    using Microsoft.Data.SqlClient;


    #endregion

    public partial class Club : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Batch-loads SaleSteps for multiple sales in a single query (eliminates N+1)
        /// </summary>
        private Dictionary<int, List<Drabezo.TorveNo.BusinessLayer.Sales.SaleStep>> GetSaleStepsBySaleIds(IEnumerable<int> aSaleIds)
        {
            // Distinct keeps each id once in the comma list; for input 5, 9, 5 the parameter
            // becomes "5,9". An empty input returns an empty dictionary without touching the
            // database.
            var saleIdList = aSaleIds.Distinct().ToList();
            var result = new Dictionary<int, List<Drabezo.TorveNo.BusinessLayer.Sales.SaleStep>>();

            if (saleIdList.Count == 0)
                return result;

            // The connection is never opened here; SqlDataAdapter.Fill opens a closed connection
            // and closes it again after filling.
            using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    // Ordering by sale_id then salestep_id means each list built below holds its
                    // steps in salestep_id order.
                    command.CommandText = @"
            SELECT cancelled, color, created_by, created_on, finished_by_emp_id, finished_date,
                   note, planned_date, planned_date_end, planned_for_emp_id, result_id, sale_id,
                   salestep_id, step_id
            FROM Sales.STSALESTEP
            WHERE sale_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@SaleIds, ','))
            ORDER BY sale_id, salestep_id";
                    // All ids travel as one nvarchar(max) string that STRING_SPLIT breaks apart on
                    // the server, so the query text stays the same whatever the number of ids.
                    // Invariant-culture formatting keeps each id in a form CAST to int can parse.
                    command.Parameters.Add("@SaleIds", SqlDbType.NVarChar, -1).Value =
                        string.Join(",", saleIdList.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture)));

                    using (var adapter = new SqlDataAdapter(command))
                    {
                        var dt = new DLSales.STSALESTEPDataTable();
                        adapter.Fill(dt);

                        foreach (DLSales.STSALESTEPRow row in dt.Rows)
                        {
                            var step = new Drabezo.TorveNo.BusinessLayer.Sales.SaleStep(ConnectedUser, row);
                            // Steps are grouped under their SaleId. A sale with no steps gets no
                            // key, so callers must use TryGetValue.
                            if (!result.TryGetValue(step.SaleId, out var list))
                            {
                                list = new List<Drabezo.TorveNo.BusinessLayer.Sales.SaleStep>();
                                result[step.SaleId] = list;
                            }
                            list.Add(step);
                        }
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Batch-loads StepResults by IDs in a single query (eliminates N+1)
        /// </summary>
        private Dictionary<int, Drabezo.TorveNo.BusinessLayer.Sales.StepResult> GetStepResultsByIds(IEnumerable<int> aResultIds)
        {
            // Many steps can share one result id, so Distinct keeps the IN list short. An empty
            // input again returns an empty dictionary without a query.
            var resultIdList = aResultIds.Distinct().ToList();
            var result = new Dictionary<int, Drabezo.TorveNo.BusinessLayer.Sales.StepResult>();

            if (resultIdList.Count == 0)
                return result;

            using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = @"
            SELECT result_id, step_id, next_step_id, description, result_type, reporting_seq_no,
                   active, popup_text, is_move, is_call, duration, is_reached, is_appointment,
                   is_show_up, is_signup
            FROM Sales.STSTEPRESULT
            WHERE result_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ResultIds, ','))";
                    command.Parameters.Add("@ResultIds", SqlDbType.NVarChar, -1).Value =
                        string.Join(",", resultIdList.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture)));

                    using (var adapter = new SqlDataAdapter(command))
                    {
                        var dt = new DLSales.STSTEPRESULTDataTable();
                        adapter.Fill(dt);

                        foreach (DLSales.STSTEPRESULTRow row in dt.Rows)
                        {
                            // Entries are keyed by result_id to match SaleStep.ResultId lookups. A
                            // result id with no row in STSTEPRESULT simply has no entry.
                            result[row.result_id] = new Drabezo.TorveNo.BusinessLayer.Sales.StepResult(ConnectedUser, row);
                        }
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates Lead Conversion Funnel data for a date range.
        /// Returns funnel stages: New Leads -> Meeting booked -> Meeting attended -> Subscription bought.
        /// </summary>
        public object GetLeadConversionFunnelData(DateTime fromDate, DateTime toDate)
        {
            // Get all Sales created in the date range (by current owner, excluding inactive users)
            var salesTable = new DataTable();

            // Query sales created in date range - excludes sales from inactive users
            // When OwnerId = 0 (current user is inactive), show sales from all active users
            string salesQuery = @"
            SELECT sale_id
            FROM Sales.STSALE
            WHERE
                created_on >= @FromDate
                AND created_on < @ToDate
                AND (owner_id = @OwnerId OR (@OwnerId = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))";

            // The range is half-open: created_on must be at or after fromDate and strictly before
            // toDate. A toDate at midnight therefore excludes that whole day.
            using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var command = new SqlCommand(salesQuery, connection))
            {
                command.Parameters.AddWithValue("@FromDate", fromDate);
                command.Parameters.AddWithValue("@ToDate", toDate);
                // The club's own Id is used as the owner filter. When it is 0, the query switches
                // to every owner whose STDBPROFILE row is active.
                command.Parameters.AddWithValue("@OwnerId", Id);

                using (var adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(salesTable);
                }
            }

            // Count of New Leads = total sales created in the period
            var totalSales = salesTable.Rows.Count;

            // Calculate "Meeting booked" - sales that have at least one sale step
            // with a planned_date (meeting was planned, not cancelled)
            var meetingBooked = 0;
            var meetingAttended = 0;
            var subscriptionBought = 0;

            // Batch-load all sale steps and step results (eliminates N+1 query pattern)
            var saleIds = salesTable.AsEnumerable().Select(row => Convert.ToInt32(row["sale_id"])).ToList();
            // Step results are looked up only after steps are loaded, because their ids are
            // collected from those steps.
            var allSaleSteps = GetSaleStepsBySaleIds(saleIds);
            // Only steps with a ResultId contribute ids, so the null-forgiving access after the
            // HasValue filter reads a present value.
            var stepResultsById = GetStepResultsByIds(
                allSaleSteps.Values.SelectMany(steps => steps).Where(s => s.ResultId.HasValue).Select(s => s.ResultId!.Value));

            // Sales with no steps count toward New Leads only, since the TryGetValue below skips
            // them.
            foreach (var saleId in saleIds)
            {
                // Get sale steps for this sale from batch result (O(1) lookup)
                if (allSaleSteps.TryGetValue(saleId, out var saleSteps))
                {
                    // Per-sale flags make each stage count a sale at most once. A sale with two
                    // planned steps and one show-up result adds 1 to booked and 1 to attended, not
                    // 2 and 1.
                    bool hasMeetingBooked = false;
                    bool hasMeetingAttended = false;
                    bool hasSubscriptionBought = false;

                    foreach (var step in saleSteps)
                    {
                        // "Meeting booked" = has a planned date and is not cancelled
                        if (step.PlannedDate.HasValue && !step.Cancelled)
                        {
                            hasMeetingBooked = true;
                        }

                        // Get step result for this step (O(1) lookup)
                        if (step.ResultId.HasValue && stepResultsById.TryGetValue(step.ResultId.Value, out var stepResult))
                        {
                            if (stepResult.IsShowUp)
                            {
                                hasMeetingAttended = true;
                            }
                            if (stepResult.IsSignup)
                            {
                                hasSubscriptionBought = true;
                            }
                        }
                    }

                    // The three stages are counted independently, so a sale can count as attended
                    // or signed up without any booked step. The counts are not forced to shrink
                    // down the funnel.
                    if (hasMeetingBooked)
                        meetingBooked++;
                    if (hasMeetingAttended)
                        meetingAttended++;
                    if (hasSubscriptionBought)
                        subscriptionBought++;
                }
            }

            // Build funnel data using dynamic object
            var dataList = new List<dynamic>
            {
                new { Name = Translate("lblNewLeads", ConnectedUser.CurrentEmployee?.LanguageId), Value = 1, Count = totalSales, Filter = (string?)null },
                new { Name = "Meeting booked", Value = 2, Count = meetingBooked, Filter = "BOOKED" },
                new { Name = "Meeting attended", Value = 3, Count = meetingAttended, Filter = "ATTENDED" },
                new { Name = "Subscription bought", Value = 4, Count = subscriptionBought, Filter = "SIGNUP" }
            };

            // The returned expando carries an empty ChartId and the funnel payload under Data.
            dynamic result = new System.Dynamic.ExpandoObject();
            result.ChartId = "";
            // MinDate and MaxDate echo the inputs as yyyy-MM-dd. MaxDate is the exclusive upper
            // bound used in the sales query.
            result.Data = new
            {
                Data = dataList,
                MinDate = fromDate.ToString("yyyy-MM-dd"),
                MaxDate = toDate.ToString("yyyy-MM-dd")
            };

            // Data is saved before the expando passes through RemoveObjectProperty with the name
            // Data, and the returned object replaces result.
            var tempData = result.Data;
            result = CommonHelper.RemoveObjectProperty(result, new string[] { "Data" });
            // Data is then set again, to CommonHelper.SerializeObject applied to the saved
            // payload, so the returned Data is that helper's output rather than the anonymous
            // object.
            result.Data = CommonHelper.SerializeObject(tempData);

            return result;
        }
    }

}
