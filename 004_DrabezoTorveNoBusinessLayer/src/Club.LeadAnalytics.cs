/*
 * Builds lead-analytics chart data for a club from the Sales.STSALE table. Each public method runs
 * one parameterized query on the connected user's connection string, using the club's Id as the
 * owner filter. It fills a DataTable and shapes the rows into anonymous objects. Date ranges are
 * half-open: rows at or after fromDate and strictly before toDate. The source-outcome and
 * conversion-time methods return ChartId plus Data as serialized text, while GetLeadsByType
 * returns its data unserialized. The two first-action methods share GetLeadFirstActionRows, so
 * each call runs the query again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime;
using Microsoft.Data.SqlClient;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using static iTextSharp.text.pdf.AcroFields;
using System.Drawing.Printing;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.CommonHelper;
using Drabezo.TorveNo.DataLayer;
using Microsoft.IdentityModel.Tokens;
using System.Data.Common;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// Counts leads per result type name. The SQL groups by the name that
        /// Sales.GETRESULTTYPENAME returns, so different sale_source codes that map to the same
        /// name merge into one row, and MIN(sale_source) keeps one of their codes.
        /// </summary>
        public object GetLeadsByType(DateTime fromDate, DateTime toDate)
        {
            DataTable dtSales = new DataTable();
            string salesQuery = @"
            SELECT
                COUNT(*) AS LeadCount,
                ISNULL(Sales.GETRESULTTYPENAME(sale_source), '') AS TypeName,
                MIN(sale_source) AS SaleSource
            FROM Sales.STSALE
            WHERE created_on >= @FromDate AND created_on < @ToDate
              AND (owner_id = @OwnerId OR @OwnerId = 0)
            GROUP BY Sales.GETRESULTTYPENAME(sale_source)";

            using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(salesQuery, conn))
            {
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                // When Id is 0, the OR matches every owner, unlike the other queries here, which
                // then limit to owners with an active General.STDBPROFILE row.
                cmd.Parameters.AddWithValue("@OwnerId", Id);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(dtSales);

                    dynamic output = new ExpandoObject();
                    output.data = new
                    {
                        Items = dtSales.AsEnumerable()
                            .Select(row =>
                            {
                                // Placeholder names are folded only after SQL grouping, so a ''
                                // group and a '-1' group come back as two separate items, both
                                // named Unknown.
                                string name = row["TypeName"] == DBNull.Value ? null : row["TypeName"].ToString();
                                if (string.IsNullOrWhiteSpace(name) || name == "-1" || name == "undefined")
                                    name = "Unknown";
                                return new
                                {
                                    name = name,
                                    value = Convert.ToInt32(row["LeadCount"]),
                                    saleSource = row["SaleSource"] == DBNull.Value ? 0 : Convert.ToInt32(row["SaleSource"])
                                };
                            })
                            .ToArray(),
                        fromDate = fromDate.ToString("yyyy-MM-dd"),
                        toDate = toDate.ToString("yyyy-MM-dd")
                    };
                    return output;
                }
            }
        }

        /// <summary>
        /// Counts leads per prospect source, split by sale_status into converted, pending and lost.
        /// </summary>
        public object GetLeadSourceOutcomeData(DateTime fromDate, DateTime toDate)
        {
            DataTable dtLeads = new DataTable();

            // Blank, '-1' and 'undefined' sources are turned into 'Unknown' in SQL, so the
            // in-memory grouping below merges them into one bucket.
            string query = @"
            SELECT
                sale_id,
                CASE WHEN prospect_source IS NULL OR LTRIM(RTRIM(prospect_source)) = '' OR prospect_source = '-1' OR prospect_source = 'undefined' THEN 'Unknown' ELSE prospect_source END AS SourceName,
                sale_status
            FROM Sales.STSALE
            WHERE
                created_on >= @FromDate
                AND created_on < @ToDate
                AND (owner_id = @OwnerId OR (@OwnerId = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))";

            using (var conn = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(query, conn))
            {
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                cmd.Parameters.AddWithValue("@OwnerId", Id);

                using (var da = new Microsoft.Data.SqlClient.SqlDataAdapter(cmd))
                {
                    da.Fill(dtLeads);

                    var lStepsBySale = GetSaleStepsBySaleIds(dtLeads.AsEnumerable()
                        .Select(row => Convert.ToInt32(row["sale_id"])));

                    var lStepResults = GetStepResultsByIds(lStepsBySale.Values
                        .SelectMany(steps => steps)
                        .Where(s => s.ResultId.HasValue)
                        .Select(s => s.ResultId.Value));

                    // Status 2 counts as converted, 1 as pending and 3 as lost; any other status
                    // is counted in none of them. Sources are ordered by the sum of the three, so
                    // a source with 3 converted and 1 pending (total 4) comes before one with a
                    // total of 2.
                    var converted = dtLeads.AsEnumerable()
                        .GroupBy(r => r["SourceName"].ToString())
                        .Select(g => new
                        {
                            name = g.Key ?? "Unknown" + "",
                            converted = g.Count(r => Convert.ToInt32(r["sale_status"]) == 2),
                            pending = g.Count(r => Convert.ToInt32(r["sale_status"]) == 1),
                            lost = g.Count(r => Convert.ToInt32(r["sale_status"]) == 3)
                        })
                        .OrderByDescending(x => x.converted + x.pending + x.lost)
                        .ToList();

                    dynamic output = new ExpandoObject();

                    output.ChartId = "";
                    // The three count arrays line up by index with labels, one entry per source.
                    // Only label2 is translated, using the current employee's language, or null
                    // when there is no current employee.
                    output.Data = new
                    {
                        labels = converted.Select(x => x.name).ToArray(),
                        converted = converted.Select(x => x.converted).ToArray(),
                        pending = converted.Select(x => x.pending).ToArray(),
                        lost = converted.Select(x => x.lost).ToArray(),
                        label = "Converted",
                        label2 = Translate("lblPending", ConnectedUser.CurrentEmployee?.LanguageId),
                        label3 = "Lost",
                        fromDate = fromDate.ToString("yyyy-MM-dd"),
                        toDate = toDate.ToString("yyyy-MM-dd")
                    };
                    // Data is taken out, the Data member is dropped through RemoveObjectProperty,
                    // and Data is set again to the serialized text. The caller therefore receives
                    // ChartId and a JSON string.
                    var data = output.Data;
                    output = CommonHelper.RemoveObjectProperty(output, new string[] { "Data" });

                    output.Data = CommonHelper.SerializeObject(data);
                    return output;
                }
            }
        }

        /// <summary>
        /// Averages the days from lead creation to the first qualifying membership start. Leads are
        /// grouped by the month of that start, not the month the lead was created. Only finished
        /// sales that are linked to a member count.
        /// </summary>
        public object GetAvgLeadConversionTimeData(DateTime fromDate, DateTime toDate)
        {
            DataTable dt = new DataTable();
            string query = @"
            SELECT
                YEAR(sub.FirstSubBegin) AS YearNo,
                MONTH(sub.FirstSubBegin) AS MonthNo,
                AVG(CAST(DATEDIFF(DAY, s.created_on, sub.FirstSubBegin) AS FLOAT)) AS AvgDays,
                COUNT(*) AS ConvertedLeads
            FROM Sales.STSALE s
            -- First membership started from this lead: costs, deleted lines and lines from before
            -- the lead (an ex-member coming back, a day pass) are no conversion of it.
            CROSS APPLY (
                SELECT MIN(p.sub_begin) AS FirstSubBegin
                FROM Member.STMEMBERPAY p
                WHERE p.member_id = s.member_id
                  AND p.deleted IS NULL
                  AND p.sub_type IN (1, 2)
                  AND p.sub_begin >= CONVERT(date, s.created_on)
            ) sub
            WHERE
                s.sale_status = @FinishedStatus
                AND s.member_id IS NOT NULL
                AND sub.FirstSubBegin IS NOT NULL
                AND sub.FirstSubBegin >= @FromDate
                AND sub.FirstSubBegin < @ToDate
                AND (s.owner_id = @OwnerId OR (@OwnerId = 0 AND s.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
            GROUP BY
                YEAR(sub.FirstSubBegin),
                MONTH(sub.FirstSubBegin)
            ORDER BY
                YEAR(sub.FirstSubBegin),
                MONTH(sub.FirstSubBegin)";

            using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(query, conn))
            {
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                cmd.Parameters.AddWithValue("@OwnerId", Id);
                cmd.Parameters.AddWithValue("@FinishedStatus", (int)Sales.SaleStatusType.Finished);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(dt);

                    // Each year and month appears once in the grouped result, so ToDictionary
                    // never meets a duplicate key. Keying on the first of the month lets the loop
                    // below look months up directly.
                    var byMonth = dt.AsEnumerable().ToDictionary(
                        r => new DateTime(Convert.ToInt32(r["YearNo"]), Convert.ToInt32(r["MonthNo"]), 1),
                        r => new { avgDays = Convert.ToDouble(r["AvgDays"]), n = Convert.ToInt32(r["ConvertedLeads"]) });

                    var months = new List<object>();
                    // Walks every month from the first of fromDate's month while it is before
                    // toDate, so months without data still get an entry. From the 15th of one
                    // month to the 1st of the month two later gives two entries; ending on the 2nd
                    // adds a third.
                    for (var ms = new DateTime(fromDate.Year, fromDate.Month, 1); ms < toDate; ms = ms.AddMonths(1))
                    {
                        // For missing months, v stays null, because the anonymous value type is a
                        // reference type.
                        byMonth.TryGetValue(ms, out var v);
                        months.Add(new
                        {
                            name = ms.ToString("MMM yy"),
                            avgDays = v != null ? Math.Round(v.avgDays, 1) : 0d,
                            n = v?.n ?? 0
                        });
                    }

                    dynamic output = new ExpandoObject();
                    output.ChartId = "";
                    output.Data = new
                    {
                        months = months
                    };
                    // Same detach-and-serialize step as the source-outcome payload.
                    var data = output.Data;
                    output = CommonHelper.RemoveObjectProperty(output, new string[] { "Data" });
                    output.Data = CommonHelper.SerializeObject(data);
                    return output;
                }
            }
        }

        /// <summary>
        /// Runs LeadFirstActionSql for this owner and range. The SLA in hours is converted to whole
        /// minutes, and the int cast truncates: 1.5 hours gives 90, and 0.99 hours gives 59.
        /// </summary>
        private DataTable GetLeadFirstActionRows(DateTime fromDate, DateTime toDate)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(LeadFirstActionSql, conn))
            {
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                cmd.Parameters.AddWithValue("@OwnerId", Id);
                cmd.Parameters.AddWithValue("@SlaMinutes", (int)(GetLeadFirstActionSlaHours() * 60));
                using (SqlDataAdapter da = new SqlDataAdapter(cmd)) { da.Fill(dt); }
                return dt;
            }
        }

        /// <summary>
        /// AvgMinutes is null when the query returns no average, and avgMinutes is then null
        /// instead of 0. Other values are rounded with Math.Round's default to-even rule, so 2.5
        /// becomes 2.
        /// </summary>
        public List<object> GetLeadFirstActionChartData(DateTime fromDate, DateTime toDate)
        {
            return GetLeadFirstActionRows(fromDate, toDate).AsEnumerable().Select(r =>
            {
                string monthKey = r["MonthKey"].ToString();
                int? avgMin = r["AvgMinutes"] == DBNull.Value ? (int?)null : (int)Math.Round(Convert.ToDouble(r["AvgMinutes"]));
                return (object)new { month = monthKey, avgMinutes = avgMin, leadCount = Convert.ToInt32(r["LeadCount"]), notFollowedUp = Convert.ToInt32(r["NotFollowedUp"]) };
            }).ToList();
        }

        /// <summary>
        /// The within-SLA share is a percentage to one decimal, so 7 of 9 gives 77.8. A month with
        /// zero leads reports 0 instead of dividing by zero.
        /// </summary>
        public List<object> GetLeadFirstActionSlaSummary(DateTime fromDate, DateTime toDate)
        {
            return GetLeadFirstActionRows(fromDate, toDate).AsEnumerable().Select(r =>
            {
                int total = Convert.ToInt32(r["LeadCount"]);
                int within = Convert.ToInt32(r["WithinSlaCount"]);
                double pct = total > 0 ? Math.Round(within * 100.0 / total, 1) : 0;
                return (object)new { month = r["MonthKey"].ToString(), leadCount = total, withinSlaPct = pct };
            }).ToList();
        }
    }
}
