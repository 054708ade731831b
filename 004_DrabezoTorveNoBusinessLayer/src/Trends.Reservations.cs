/*
 * Builds chart data of reservation and no-show totals for rows whose owner_id is among the clubs
 * returned by ConnectedUser.Clubs.GetActiveAndCurrentClubs, grouped into daily, weekly or monthly
 * buckets chosen by the filter. Each branch walks its buckets over the date range, sums both
 * counts from _data for each bucket, and adds a dd/MM/yyyy label for the bucket's start. The three
 * lists are then packed into a serialized object held in an ExpandoObject's Data member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Data;
using System.Dynamic;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        public object GetReservationAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum afilter)
        {
            // The three lists grow together, one entry per bucket; a filter outside the handled
            // values leaves them empty, giving zero totals and null Content.
            var AllReservationCount = new List<int>();
            var AllNoReservationCount = new List<int>();
            var AllMonths = new List<string>();
            var ActiveClubIds = ConnectedUser.Clubs.GetActiveAndCurrentClubs();

            if (afilter == ChartDateFilterEnum.today || afilter == ChartDateFilterEnum.last7days)
            {
                // today gives one bucket and last7days gives seven.
                var lEndDate = afilter == ChartDateFilterEnum.today ? 1 : 7;
                for (int i = 1; i <= lEndDate; i++)
                {
                    // For last7days the date moves forward before counting, so the buckets are
                    // fromDate+1 through fromDate+7. For today fromDate itself is counted.
                    if (afilter == ChartDateFilterEnum.last7days)
                        fromDate = fromDate.AddDays(1);

                    var ReservationData = _data.Where(x => (x.created_on.Date == fromDate.Date) && ActiveClubIds.Contains(x.owner_id));
                    // A null reservations or no-shows field counts as zero here rather than being
                    // filtered out.
                    var ReservationCount = ReservationData?.Sum(l => l.IsreservationsNull() ? 0 : l.reservations) ?? 0;
                    var NoShowReservationCount = ReservationData?.Sum(l => l.Isreservations_no_showsNull() ? 0 : l.reservations_no_shows) ?? 0;
                    AllReservationCount.Add(ReservationCount);
                    AllNoReservationCount.Add(NoShowReservationCount);
                    AllMonths.Add(fromDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                }
            }
            else if (afilter == ChartDateFilterEnum.thismonth || afilter == ChartDateFilterEnum.previousmonth)
            {
                DateTime lEndDate = fromDate;
                var totalDays = toDate.Subtract(fromDate).Days;
                // Partial weeks round up: fromDate Jan 1 and toDate Jan 31 give 30 days, so 4 full
                // weeks plus 2 days, making 5 buckets.
                var totalWeeks = (totalDays / 7) + (totalDays % 7 > 0 ? 1 : 0);
                for (int i = 1; i <= totalWeeks; i++)
                {
                    // A bucket runs from fromDate through fromDate+6, clamped to toDate. The next
                    // bucket starts the day after lEndDate.
                    lEndDate = fromDate.AddDays(6);

                    // Clamping keeps the last bucket inside the range; in the January example the
                    // fifth bucket starts on the 29th, and the 29th plus 6 days is Feb 4, so it is
                    // cut to Jan 31.
                    if (lEndDate > toDate)
                        lEndDate = toDate;

                    // Rows with a null field are excluded before summing, which gives the same
                    // total as counting them as zero.
                    AllReservationCount.Add(_data.Where(x => (x.created_on.Date >= fromDate.Date) && (x.created_on.Date <= lEndDate.Date) && !x.IsreservationsNull() && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.reservations));
                    AllNoReservationCount.Add(_data.Where(x => (x.created_on.Date >= fromDate.Date) && (x.created_on.Date <= lEndDate.Date) && !x.Isreservations_no_showsNull() && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.reservations_no_shows));
                    AllMonths.Add(fromDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                    fromDate = lEndDate.AddDays(1);
                }
            }
            else if (afilter == ChartDateFilterEnum.last1year || afilter == ChartDateFilterEnum.last2year)
            {
                //calculate total months
                DateTime startDate = default;
                // Counts month boundaries crossed, so fromDate in March 2023 and toDate in March
                // 2024 give 12.
                var totalMonth = ((toDate.Year - fromDate.Year) * 12) + toDate.Month - fromDate.Month;

                // Buckets start on the first of the month after fromDate; December rolls over to
                // January of the next year.
                if (fromDate.Month == 12)
                    startDate = new DateTime(fromDate.Year + 1, 1, 1);
                else if (fromDate.Month == 24)
                    startDate = new DateTime(fromDate.Year + 1, 1, 1);
                else
                    startDate = new DateTime(fromDate.Year, fromDate.Month + 1, 1);

                // lEndDate is the last day of startDate's month, so a startDate of April 1 gives
                // April 30.
                var lEndDate = startDate.AddMonths(1).AddDays(-1);

                // A range inside one calendar month still produces one bucket.
                if (totalMonth == 0)
                    totalMonth = 1;

                for (int i = 1; i <= totalMonth; i++)
                {
                    AllReservationCount.Add(_data.Where(x => (x.created_on.Date >= startDate.Date) && (x.created_on.Date <= lEndDate.Date) && !x.IsreservationsNull() && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.reservations));
                    AllNoReservationCount.Add(_data.Where(x => (x.created_on.Date >= startDate.Date) && (x.created_on.Date <= lEndDate.Date) && !x.Isreservations_no_showsNull() && ActiveClubIds.Contains(x.owner_id)).Sum(x => x.reservations_no_shows));
                    AllMonths.Add(startDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                    startDate = startDate.AddMonths(1);
                    // The end is recomputed from the new start so that months of differing lengths
                    // end on their own last day.
                    lEndDate = startDate.AddMonths(1).AddDays(-1);
                }
            }

            dynamic charts = new ExpandoObject();
            // Content is sent only when both totals are above zero, so reservations with no
            // no-shows still yield null Content.
            var showContent = AllReservationCount.Sum() > 0 && AllNoReservationCount.Sum() > 0;
            charts.Data = CommonHelper.SerializeObject(new
            {
                Currency = GetCurrencySymbol(ConnectedUser.Currency),
                Header = Translate("lblReservations") + ": " + AllReservationCount.Sum() + "  No Show: " + AllNoReservationCount.Sum(),
                Labels = CommonHelper.SerializeObject(AllMonths.ToArray(), false),
                Content = showContent ? new
                {
                    ReservationCount = AllReservationCount.ToArray(),
                    NoReservationCount = AllNoReservationCount.ToArray(),
                } : null,
            }, false);

            return charts;
        }
    }
}
