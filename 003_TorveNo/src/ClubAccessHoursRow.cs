/*
 * Wraps one DataRow of access-hours data for a bound list, exposing its columns as properties that
 * raise change notices, while the start and end times live as editable text. That text is
 * formatted from the row's TimeSpan columns at construction and is written back only when
 * ApplyTimes runs, so edits to Start and End stay in the wrapper until then. The gate flag
 * switches on the display, date-range and open-gate handling: with it off those properties read as
 * 0 or null, their setters do nothing and ActiveNow is false. ActiveNow checks the open flag, date
 * range, day rule and time window against the user's current time.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    // One access rule as shown in the list: its day, its date range and its hours.
    internal sealed class ClubAccessHoursRow : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When false, display_id and the two date columns are never read or written.
        /// </summary>
        private readonly Boolean _gate;
        private readonly ConnectedUser _user;
        /// <summary>
        /// Typed text of the start time, which can differ from the row's start_time column until
        /// ApplyTimes copies it back.
        /// </summary>
        private String _start;
        private String _end;

        public DataRow Row { get; }

        public ClubAccessHoursRow(DataRow aRow, Boolean aGate, ConnectedUser aUser)
        {
            Row = aRow;
            _gate = aGate;
            _user = aUser;
            _start = Format(aRow["start_time"]);
            _end = Format(aRow["end_time"]);
        }

        public Int32 OwnerId
        {
            // Reads 0 when the column holds DBNull or any value that is not an Int32.
            get => Row["owner_id"] is Int32 lId ? lId : 0;
            set { Row["owner_id"] = value; Changed(nameof(OwnerId)); }
        }

        public Int32 DayOfWeek
        {
            get => Row["day_of_week"] is Int32 lDay ? lDay : 0;
            set { Row["day_of_week"] = value; Changed(nameof(DayOfWeek)); }
        }

        public Int32 DisplayId
        {
            // The gate is tested first, so with it off the display_id column is never touched.
            get => _gate && Row["display_id"] is Int32 lId ? lId : 0;

            set
            {
                if (_gate)
                {
                    Row["display_id"] = value;
                    Changed(nameof(DisplayId));
                }
            }
        }

        public DateTime? DateStart
        {
            get => _gate && Row["date_access_start"] is DateTime lDate ? lDate : (DateTime?)null;

            set
            {
                if (_gate)
                {
                    // A null date is stored as DBNull so the column is cleared, and ActiveNow is
                    // announced too because the date range feeds it.
                    Row["date_access_start"] = (Object)value ?? DBNull.Value;
                    Changed(nameof(DateStart));
                    NotifyActive();
                }
            }
        }

        public DateTime? DateEnd
        {
            get => _gate && Row["date_access_end"] is DateTime lDate ? lDate : (DateTime?)null;

            set
            {
                if (_gate)
                {
                    Row["date_access_end"] = (Object)value ?? DBNull.Value;
                    Changed(nameof(DateEnd));
                    NotifyActive();
                }
            }
        }

        /// <summary>
        /// These setters announce only their own name; ActiveNow also reads this text, but a change
        /// to it is announced only through NotifyActive.
        /// </summary>
        public String Start { get => _start; set { _start = value; Changed(nameof(Start)); } }
        public String End { get => _end; set { _end = value; Changed(nameof(End)); } }

        public Boolean ActiveNow
        {
            get
            {
                // A deleted or detached row is never active, and its columns are not read.
                if (!_gate || Row.RowState == DataRowState.Deleted || Row.RowState == DataRowState.Detached)
                {
                    return false;
                }

                DateTime lNow;

                // If reading the user's clock throws, the machine's local time is used instead.
                try
                {
                    lNow = _user.Now;
                }
                catch
                {
                    lNow = DateTime.Now;
                }

                // Only an explicit false closes the rule; DBNull or any non-Boolean value does not
                // block it.
                if (Row["open_gate"] is Boolean lOpen && !lOpen)
                {
                    return false;
                }

                // Dates are compared by calendar day, so both ends are inclusive: with DateEnd on
                // the 31st, the whole of the 31st still counts.
                if (DateStart.HasValue && lNow.Date < DateStart.Value.Date)
                {
                    return false;
                }

                if (DateEnd.HasValue && lNow.Date > DateEnd.Value.Date)
                {
                    return false;
                }

                if (!DayMatches(DayOfWeek, lNow.DayOfWeek))
                {
                    return false;
                }

                TimeSpan? lStart = ParseTimeOrNull(_start);
                TimeSpan? lEnd = ParseTimeOrNull(_end);

                // Start is inclusive and end exclusive: for 8:00 to 17:30, 17:29 is active and
                // 17:30 is not. Empty or unparsable text leaves that side open.
                if (lStart.HasValue && lNow.TimeOfDay < lStart.Value)
                {
                    return false;
                }

                if (lEnd.HasValue && lNow.TimeOfDay >= lEnd.Value)
                {
                    return false;
                }

                return true;
            }
        }

        public void NotifyActive()
        {
            Changed(nameof(ActiveNow));
        }

        // Rewrites the time columns from the typed text.
        public void ApplyTimes()
        {
            if (Row.RowState == DataRowState.Deleted || Row.RowState == DataRowState.Detached)
            {
                return;
            }

            // An unparsable or empty time clears the column with DBNull.
            Row["start_time"] = (Object)Parse(_start) ?? DBNull.Value;
            Row["end_time"] = (Object)Parse(_end) ?? DBNull.Value;
        }

        private static String Format(Object aValue)
        {
            // Hours are unpadded and minutes two digits, so 08:05 becomes "8:05"; any value that
            // is not a TimeSpan, such as DBNull, gives null.
            return aValue is TimeSpan lSpan ? String.Format("{0}:{1:00}", lSpan.Hours, lSpan.Minutes) : null;
        }

        private static TimeSpan? Parse(String aText)
        {
            String lText = aText;

            Int32 lHour;

            // A bare hour from 0 to 23 gets ":00" appended, so "9" is read as "9:00".
            if (!String.IsNullOrEmpty(lText) && Int32.TryParse(lText, out lHour) && lHour >= 0 && lHour <= 23)
            {
                lText += ":00";
            }

            // Text needs a colon and at least four characters, so "9:5" gives null; conversion
            // errors are caught and also give null.
            if (lText != null && lText.Contains(":") && lText.Length > 3)
            {
                try
                {
                    Int32 lHr = Convert.ToInt32(lText.Split(':')[0], CultureInfo.InvariantCulture);
                    Int32 lMn = Convert.ToInt32(lText.Split(':')[1], CultureInfo.InvariantCulture);

                    return new TimeSpan(lHr, lMn, 0);
                }
                catch
                {
                }
            }

            return null;
        }

        private static TimeSpan? ParseTimeOrNull(String aValue)
        {
            if (String.IsNullOrWhiteSpace(aValue))
            {
                return null;
            }

            // "9" gives 9:00 and "9:30" gives 9:30, while "24:00", "9:60" or blank text give null.
            if (Int32.TryParse(aValue, out var lHour) && lHour >= 0 && lHour <= 23)
            {
                return TimeSpan.FromHours(lHour);
            }

            String[] lParts = aValue.Split(':');

            if (lParts.Length == 2
                && Int32.TryParse(lParts[0], out var lH)
                && Int32.TryParse(lParts[1], out var lM)
                && lH >= 0 && lH <= 23 && lM >= 0 && lM < 60)
            {
                return new TimeSpan(lH, lM, 0);
            }

            return null;
        }

        // The day mapping: 0 every day, 1 to 7 Monday through Sunday, 8 Monday through Friday,
        // 9 Saturday and Sunday. Any other value matches no day.
        private static Boolean DayMatches(Int32 aRule, System.DayOfWeek aDay)
        {
            switch (aRule)
            {
                case 0: return true;
                case 1: return aDay == System.DayOfWeek.Monday;
                case 2: return aDay == System.DayOfWeek.Tuesday;
                case 3: return aDay == System.DayOfWeek.Wednesday;
                case 4: return aDay == System.DayOfWeek.Thursday;
                case 5: return aDay == System.DayOfWeek.Friday;
                case 6: return aDay == System.DayOfWeek.Saturday;
                case 7: return aDay == System.DayOfWeek.Sunday;
                // Works as a range because System.DayOfWeek numbers Monday to Friday as 1 to 5,
                // with Sunday at 0.
                case 8: return aDay >= System.DayOfWeek.Monday && aDay <= System.DayOfWeek.Friday;
                case 9: return aDay == System.DayOfWeek.Saturday || aDay == System.DayOfWeek.Sunday;
                default: return false;
            }
        }

        private void Changed(String aName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aName));
        }
    }
}
