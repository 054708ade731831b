/*
 * Builds a monthly average-revenue-per-member chart for one club and date range, comparing it with
 * the same range shifted back one year. GetMrrKpiData is called once per period and returns
 * monthly revenue values with their labels, plus member counts through an out list. Each month's
 * revenue is divided by that month's member count. Percentage changes against the prior month and
 * the prior year are then worked out. The results go into a dynamic object whose Data is finally
 * replaced by its serialized form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Mail;
using iTextSharp.text;
using iTextSharp.text.pdf;
using QRCoder;
using System.Dynamic;
using System.Drawing.Printing;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Gets the average revenue per member (ARPU) data.
        /// </summary>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        /// <param name="clubId">Club identifier.</param>
        /// <returns></returns>
        public dynamic GetAvgRevenuePerMemberData(DateTime fromDate, DateTime toDate, int clubId)
        {
            dynamic Result = new ExpandoObject();

            // Both periods are computed against this one reference day, so the two series stay
            // comparable.
            var now = this.ConnectedUser.Today;

            // Current year: MRR per month and member count per month
            var mrrData = this.GetMrrKpiData(fromDate, toDate, clubId, now, out List<int> memberCounts);

            // Previous year: MRR per month and member count per month (same date range)
            var prevYearMrrData = this.GetMrrKpiData(fromDate.AddYears(-1), toDate.AddYears(-1), clubId, now, out List<int> prevYearMemberCounts);

            // Compute previous year ARPU per month
            List<decimal> prevYearArpu = new List<decimal>();
            for (int i = 0; i < prevYearMrrData.Data.Count; i++)
            {
                decimal prevArpu = 0m;
                // A month with no member count, or zero members, gets an average of 0 instead of
                // dividing by zero.
                if (i < prevYearMemberCounts.Count && prevYearMemberCounts[i] > 0)
                    prevArpu = this.ConnectedUser.RoundMoney(prevYearMrrData.Data[i] / prevYearMemberCounts[i]);

                prevYearArpu.Add(prevArpu);
            }

            // ARPU = Monthly Recurring Revenue / Number of Members (per month)
            List<decimal> arpuData = new List<decimal>();
            List<decimal?> arpuYear1Data = new List<decimal?>();
            List<object> arpuExcelData = new List<object>();

            for (int i = 0; i < mrrData.Data.Count; i++)
            {
                decimal arpu = 0m;
                // Example: revenue of 1000 with 40 members gives an average of 25, which
                // RoundMoney then rounds.
                if (i < memberCounts.Count && memberCounts[i] > 0)
                    arpu = this.ConnectedUser.RoundMoney(mrrData.Data[i] / memberCounts[i]);

                arpuData.Add(arpu);

                // This is null only when the previous-year series has fewer months; a
                // previous-year month with zero members still appears as 0.
                decimal? prevYearValue = i < prevYearArpu.Count ? (decimal?)prevYearArpu[i] : null;
                arpuYear1Data.Add(prevYearValue);

                // Calculate changes vs previous month and vs previous year
                decimal prevMonth = i > 0 ? arpuData[i - 1] : 0m;
                // Stays 0 for the first month and after any month averaging 0; for example, 20
                // followed by 25 gives ((25-20)/20)*100 = 25.
                decimal monthOnMonth = 0m; // Change vs previous month
                decimal yearOnYear = 0m;   // Change vs previous year same month

                if (prevMonth > 0)
                    monthOnMonth = this.ConnectedUser.RoundMoney(((arpu - prevMonth) / prevMonth) * 100);

                // Year-on-year stays 0 when the previous-year value is missing or zero, which
                // avoids dividing by zero.
                if (prevYearValue.HasValue && prevYearValue.Value > 0)
                    yearOnYear = this.ConnectedUser.RoundMoney(((arpu - prevYearValue.Value) / prevYearValue.Value) * 100);

                // Export rows show a missing previous-year value as 0, while the chart's arpuY1
                // array keeps it as null.
                arpuExcelData.Add(new
                {
                    MonthLabel = mrrData.Labels[i],
                    CurrentYearAmount = arpu,
                    PreviousYearAmount = prevYearValue ?? 0m,
                    MonthOnMonth = monthOnMonth,
                    YearOnYear = yearOnYear
                });
            }

            Result.ChartId = "";
            Result.Data = new { currencySymbol = GetCurrencySymbol(this.ConnectedUser.Currency) };
            // Labels are stored as an already serialized string, not as an array.
            Result.Data = CommonHelper.AddNewPropertyInObject(Result.Data, "labels", CommonHelper.SerializeObject(mrrData.Labels.ToArray(), false));
            Result.Data = CommonHelper.AddNewPropertyInObject(Result.Data, "data", arpuData.ToArray());
            // LastOrDefault yields 0 when the range produced no months.
            Result.Data = CommonHelper.AddNewPropertyInObject(Result.Data, "current", arpuData.LastOrDefault());
            Result.Data = CommonHelper.AddNewPropertyInObject(Result.Data, "arpuY1", arpuYear1Data.ToArray());
            Result.Data = CommonHelper.AddNewPropertyInObject(Result.Data, "excelData", arpuExcelData);

            // The chart object is captured before the Data property is removed, then put back as a
            // serialized string.
            var chartData = Result.Data;
            Result = CommonHelper.RemoveObjectProperty(Result, new string[] { "Data" });
            Result.Data = CommonHelper.SerializeObject(chartData);
            return Result;
        }
    }
}
