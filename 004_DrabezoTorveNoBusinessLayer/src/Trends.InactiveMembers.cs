/*
 * Builds joiner and leaver chart data for the connected user's active and current clubs by
 * bucketing this collection's _data rows by created_on date. The date filter sets the bucket size:
 * single days for today and last 7 days, runs of about a week for this or previous month, and
 * calendar months for one or two years. Each bucket sums joiners and leavers and gets a dd/MM/yyyy
 * label. The series, translated captions, currency symbol and joiner total are packed into an
 * object whose payload is returned as a JSON string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Generating Data for InActive member analytic Chart
        /// </summary>
        public dynamic GetInActiveMemberAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum afilter)
        {
            // ChartId stays empty, and Data.Data starts as an anonymous object holding the
            // currency symbol, then gains properties one at a time through CommonHelper.
            dynamic Data = new ExpandoObject();
            Data.ChartId  = "";
            Data.Data = new { currency = GetCurrencySymbol(ConnectedUser.Currency) };

            List<int> lDataSub = new List<int>();
            List<int> lDataUnSub = new List<int>();
            List<string> lDataLabels = new List<string>();
            decimal lsum = 0;

            // A row is counted in a bucket only when its owner_id is among these club ids.
            var ActiveClubIds = ConnectedUser.Clubs.GetActiveAndCurrentClubs();
            if (afilter == ChartDateFilterEnum.today || afilter == ChartDateFilterEnum.last7days)
            {
                // Today yields a single daily bucket for fromDate only, and last 7 days yields
                // seven daily buckets.
                int? lDays = afilter == ChartDateFilterEnum.today ? 1 : 7;
                if (afilter == ChartDateFilterEnum.last7days)
                {
                    // For last 7 days the first bucket is the day after fromDate, so fromDate
                    // itself is not counted, while today counts fromDate alone.
                    fromDate = fromDate.AddDays(1);
                }

                for (int i = 1; i <= lDays; i++)
                {
                    var dv = _data.Where(x => x.created_on.Date == fromDate.Date && ActiveClubIds.Contains(x.owner_id));
                    // Null joiners or leavers count as zero, so a day with no rows still gets a 0
                    // entry and a label.
                    int lJoiner = dv?.Sum(l => l.IsjoinersNull() ? 0 : l.joiners) ?? 0;
                    int lLeaver = dv?.Sum(l => l.IsleaversNull() ? 0 : l.leavers) ?? 0;
                    lDataSub.Add(lJoiner);
                    lDataUnSub.Add(lLeaver);
                    lDataLabels.Add(fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    fromDate = fromDate.AddDays(1);
                }
                // The total counts joiners only; leavers are left out.
                lsum = lDataSub.Sum(x => x);
            }
            else if (afilter == ChartDateFilterEnum.thismonth || afilter == ChartDateFilterEnum.previousmonth)
            {
                var lStartDate = fromDate;
                var lEndDate = fromDate;
                var datediff = toDate.Subtract(fromDate).Days; // total days to fetch

                // Rounds up to whole weeks: from the 1st to the 31st, datediff is 30, giving 4 + 1
                // = 5 buckets.
                var weekgroups = datediff / 7 + (datediff % 7 > 0 ? 1 : 0); // total weeks to fetch
                for (int i = 1; i <= weekgroups; i++)
                {
                    // The first bucket runs from fromDate to fromDate plus seven days inclusive,
                    // which is eight days. Later buckets start the day after the previous end, so
                    // for the 1st to the 31st the buckets are 1–8, 9–15, 16–22, 23–29 and 30–31,
                    // with the last one capped at toDate.
                    lEndDate = lEndDate.AddDays(7);
                    if (lEndDate > toDate)
                    {
                        lEndDate = toDate;
                    }

                    lDataSub.Add(_data.Where(x => x.created_on.Date >= lStartDate.Date && x.created_on.Date <= lEndDate.Date && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.IsjoinersNull() ? 0 : x.joiners)); 
                    lDataUnSub.Add(_data.Where(x => x.created_on.Date >= lStartDate.Date && x.created_on.Date <= lEndDate.Date && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.IsleaversNull() ? 0 : x.leavers)); 
                    // Weekly labels carry each bucket's end date, while monthly labels carry its
                    // start date.
                    lDataLabels.Add(lEndDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    lStartDate = lEndDate.AddDays(1);
                }
                lsum = lDataSub.Sum(x => x);
            }
            else if (afilter == ChartDateFilterEnum.last1year || afilter == ChartDateFilterEnum.last2year)
            {
                DateTime lStartDate;
                // Counts calendar months and ignores the day: 15 Mar 2023 to 15 Mar 2024 gives 12.
                var totalmonths = (toDate.Year - fromDate.Year) * 12 + toDate.Month - fromDate.Month; // total month to fetch
                if (fromDate.Month == 12) // if it is december month then take next year and jan month for start date
                {
                    lStartDate = new DateTime(fromDate.Year + 1, 1, 1);
                }
                else if (fromDate.Month == 24) // if it is 24 month then take next year and jan month for start date
                {
                    lStartDate = new DateTime(fromDate.Year + 1, 1, 1);
                }
                else
                { // else take next month and next year month
                    lStartDate = new DateTime(fromDate.Year, fromDate.Month + 1, 1);
                }
                // Each bucket is one full calendar month, so the example above yields April 2023
                // through March 2024, and the month of fromDate is skipped.
                var lEndDate = lStartDate.AddMonths(1).AddDays(-1);

                for (int i = 1; i <= totalmonths; i++)
                {
                    lDataLabels.Add(lStartDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));

                    lDataSub.Add(_data.Where(x => x.created_on.Date >= lStartDate.Date && x.created_on.Date <= lEndDate.Date && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.IsjoinersNull() ? 0 : x.joiners));
                    lDataUnSub.Add(_data.Where(x => x.created_on.Date >= lStartDate.Date && x.created_on.Date <= lEndDate.Date && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.IsleaversNull() ? 0 : x.leavers));
                    
                    lStartDate = lStartDate.AddMonths(1);
                    // The end date is recomputed from the new start so month lengths stay right,
                    // for example 1 Feb ends on 28 or 29 Feb.
                    lEndDate = lStartDate.AddMonths(1).AddDays(-1);
                }

                lsum = lDataSub.Sum(x => x);
            }
            Data.Data = CommonHelper.AddNewPropertyInObject(Data.Data, "joiner", Translate("lbljoiner"));
            Data.Data = CommonHelper.AddNewPropertyInObject(Data.Data, "leaver", Translate("lblleaver"));
            Data.Data = CommonHelper.AddNewPropertyInObject(Data.Data, "total", lsum);
            Data.Data = CommonHelper.AddNewPropertyInObject(Data.Data, "labels", JsonConvert.SerializeObject(lDataLabels.ToArray()));

            // A series that is empty, as with any filter not handled above, or that is all zero is
            // sent as null instead of an array.
            Data.Data = CommonHelper.AddNewPropertyInObject(Data.Data, "datasub", lDataSub.Count > 0 && lDataSub.Sum(x => x) > 0 ? lDataSub.ToArray() : null);
            Data.Data = CommonHelper.AddNewPropertyInObject(Data.Data, "dataunsub", lDataUnSub.Count > 0 && lDataUnSub.Sum(x => x) > 0 ? lDataUnSub.ToArray() : null);

            // The built object is kept in dn and the Data property is removed, then set again as
            // the JSON text of dn, so callers get ChartId beside a string payload.
            var dn = Data.Data;
            Data = CommonHelper.RemoveObjectProperty(Data, new[] { "Data" });
            Data.Data = JsonConvert.SerializeObject(dn);

            return Data;
        }
    }
}
