using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TorveNo
{
    /// <summary>
    /// The bars of the check-in and reservation searches: the rows counted per hour, weekday,
    /// day, week or month of their date.
    /// </summary>
    internal static class SearchChartData
    {
        private enum Unit { Hour, Weekday, Day, Week, Month }

        private static readonly Unit[] _checkInUnits = { Unit.Hour, Unit.Weekday, Unit.Day, Unit.Month };
        private static readonly Unit[] _reservationUnits = { Unit.Hour, Unit.Weekday, Unit.Day, Unit.Week, Unit.Month };

        public static string[] CheckInModes() => _checkInUnits.Select(Caption).ToArray();

        public static string[] ReservationModes() => _reservationUnits.Select(Caption).ToArray();

        /// <summary>Check-ins per mode, by visit date.</summary>
        public static void FillCheckIns(SearchBarChart aChart, IEnumerable<CheckInSearchRow> aRows, int aMode)
        {
            List<DateTime> lDates = (aRows ?? Enumerable.Empty<CheckInSearchRow>()).Where(r => r.VisitDate.HasValue).Select(r => r.VisitDate.Value).ToList();
            List<string> lLabels;
            int[] lCounts = Count(lDates, UnitOf(_checkInUnits, aMode), out lLabels);
            aChart.SetData(lLabels, new[] { new SearchChartSeries { Name = T.Or("lblCheckIn", "Check-ins"), Values = lCounts } }, false);
        }

        /// <summary>Reservations per mode, by start: the booked ones and, beside them, the cancelled ones.</summary>
        public static void FillReservations(SearchBarChart aChart, IEnumerable<ReservationSearchRow> aRows, int aMode)
        {
            List<ReservationSearchRow> lRows = (aRows ?? Enumerable.Empty<ReservationSearchRow>()).Where(r => r.Start.HasValue).ToList();
            Unit lUnit = UnitOf(_reservationUnits, aMode);
            List<DateTime> lAll = lRows.Select(r => r.Start.Value).ToList();
            List<string> lLabels;
            Count(lAll, lUnit, out lLabels);
            int[] lBooked = Count(lRows.Where(r => !r.Cancelled).Select(r => r.Start.Value).ToList(), lUnit, lAll);
            int[] lCancelled = Count(lRows.Where(r => r.Cancelled).Select(r => r.Start.Value).ToList(), lUnit, lAll);
            aChart.SetData(lLabels, new[]
            {
                new SearchChartSeries { Name = T.Or("lblReservations", "Reservaties"), Values = lBooked },
                new SearchChartSeries { Name = T.Or("lblCancelled", "Geannuleerd"), BrushKey = "Bad",
                    Fallback = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 50, 50)), Values = lCancelled }
            }, false);
        }

        private static Unit UnitOf(Unit[] aUnits, int aMode) => aMode >= 0 && aMode < aUnits.Length ? aUnits[aMode] : aUnits[0];

        private static string Caption(Unit aUnit)
        {
            switch (aUnit)
            {
                case Unit.Hour: return T.Or("lblhour", "Uur");
                case Unit.Weekday: return T.Or("lblweekday", "Weekdag");
                case Unit.Day: return T.Or("lblday", "Dag");
                case Unit.Week: return T.Or("lblweek", "Week");
                default: return T.Or("lblmonth", "Maand");
            }
        }

        // The buckets run over the range of aRange (hours and weekdays always all of them).
        private static int[] Count(List<DateTime> aDates, Unit aUnit, List<DateTime> aRange)
        {
            List<string> lLabels;
            List<DateTime> lStarts = Starts(aRange, aUnit, out lLabels);
            int[] lCounts = new int[lLabels.Count];
            foreach (DateTime d in aDates)
            {
                int lIndex = IndexOf(d, aUnit, lStarts);
                if (lIndex >= 0 && lIndex < lCounts.Length) lCounts[lIndex]++;
            }
            return lCounts;
        }

        private static int[] Count(List<DateTime> aDates, Unit aUnit, out List<string> aLabels)
        {
            Starts(aDates, aUnit, out aLabels);
            return Count(aDates, aUnit, aDates);
        }

        private static List<DateTime> Starts(List<DateTime> aDates, Unit aUnit, out List<string> aLabels)
        {
            aLabels = new List<string>();
            List<DateTime> lStarts = new List<DateTime>();
            if (aUnit == Unit.Hour)
            {
                for (int h = 0; h < 24; h++) aLabels.Add(h.ToString("00", CultureInfo.InvariantCulture));
                return lStarts;
            }
            if (aUnit == Unit.Weekday)
            {
                // Monday first.
                for (int i = 0; i < 7; i++) aLabels.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)((i + 1) % 7)));
                return lStarts;
            }
            if (aDates.Count == 0) return lStarts;
            DateTime lFrom = aDates.Min().Date, lTo = aDates.Max().Date;
            if (aUnit == Unit.Day)
                for (DateTime d = lFrom; d <= lTo; d = d.AddDays(1)) lStarts.Add(d);
            else if (aUnit == Unit.Week)
                for (DateTime d = lFrom.AddDays(-(((int)lFrom.DayOfWeek + 6) % 7)); d <= lTo; d = d.AddDays(7)) lStarts.Add(d);
            else
                for (DateTime d = new DateTime(lFrom.Year, lFrom.Month, 1); d <= lTo; d = d.AddMonths(1)) lStarts.Add(d);
            bool lOneYear = lFrom.Year == lTo.Year;
            foreach (DateTime d in lStarts)
                aLabels.Add(aUnit == Unit.Month ? d.ToString(lOneYear ? "MMMM" : "MMM yy", CultureInfo.CurrentCulture) : d.ToString("dd/MM", CultureInfo.InvariantCulture));
            return lStarts;
        }

        private static int IndexOf(DateTime d, Unit aUnit, List<DateTime> aStarts)
        {
            switch (aUnit)
            {
                case Unit.Hour: return d.Hour;
                case Unit.Weekday: return ((int)d.DayOfWeek + 6) % 7;
                case Unit.Day: return aStarts.Count == 0 ? -1 : (int)(d.Date - aStarts[0]).TotalDays;
                case Unit.Week: return aStarts.Count == 0 ? -1 : (int)(d.Date - aStarts[0]).TotalDays / 7;
                default: return aStarts.Count == 0 ? -1 : (d.Year - aStarts[0].Year) * 12 + d.Month - aStarts[0].Month;
            }
        }
    }
}
