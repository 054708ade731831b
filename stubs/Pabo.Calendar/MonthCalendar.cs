// Stand-in for Pabo.Calendar: a month calendar with a list of selected dates, on the framework's own WinForms MonthCalendar.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pabo.Calendar
{
    public class DaySelectedEventArgs : EventArgs
    {
    }

    public class MonthChangedEventArgs : EventArgs
    {
        public MonthChangedEventArgs(int aMonth, int aYear)
        {
            Month = aMonth;
            Year = aYear;
        }

        public int Month { get; }

        public int Year { get; }
    }

    public delegate void DaySelectedEventHandler(object sender, DaySelectedEventArgs e);

    public delegate void MonthChangedEventHandler(object sender, MonthChangedEventArgs e);

    /// <summary>
    /// A calendar of one month. Nothing is selected until SelectDate or a click; a click raises
    /// DaySelected, and showing another month raises MonthChanged.
    /// </summary>
    public class MonthCalendar : System.Windows.Forms.MonthCalendar
    {
        private readonly List<DateTime> mSelectedDates = new List<DateTime>();
        private DateTime mShownMonth;

        public MonthCalendar()
        {
            MaxSelectionCount = 1;
            mShownMonth = FirstOfMonth(SelectionStart);
        }

        public event DaySelectedEventHandler DaySelected;

        public event MonthChangedEventHandler MonthChanged;

        /// <summary>The selected dates, earliest first.</summary>
        public IReadOnlyList<DateTime> SelectedDates => mSelectedDates;

        public void SelectDate(DateTime aDate)
        {
            mSelectedDates.Clear();
            mSelectedDates.Add(aDate.Date);
            SetDate(aDate.Date);
        }

        protected override void OnDateSelected(DateRangeEventArgs drevent)
        {
            mSelectedDates.Clear();
            mSelectedDates.Add(drevent.Start.Date);
            base.OnDateSelected(drevent);
            DaySelected?.Invoke(this, new DaySelectedEventArgs());
        }

        protected override void OnDateChanged(DateRangeEventArgs drevent)
        {
            base.OnDateChanged(drevent);
            DateTime shown = FirstOfMonth(drevent.Start);
            if (shown == mShownMonth) return;
            mShownMonth = shown;
            MonthChanged?.Invoke(this, new MonthChangedEventArgs(shown.Month, shown.Year));
        }

        private static DateTime FirstOfMonth(DateTime aDate) => new DateTime(aDate.Year, aDate.Month, 1);
    }
}
