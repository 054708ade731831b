using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Model van één raadpleegregel: één rij voor één (of meerdere) dag(en) met een begin- en einduur.
    /// Uren zijn vrij, bv. 00:15–23:45. 'alle dagen' staat op 0.
    /// </summary>
    internal sealed class AuthorisationRuleItem : INotifyPropertyChanged
    {
        private int _ownerId;
        private int _day;
        private string _start;
        private string _end;

        public AccessGroupClubAccess Stored { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public AuthorisationRuleItem(AccessGroupClubAccess aStored)
        {
            Stored = aStored;
            // With no stored rule, the day stays 0 ('alle dagen') and both times stay null, which
            // is the full day.
            if (aStored == null) return;
            _ownerId = aStored.OwnerId;
            _day = (int)aStored.DayOfWeek;
            _start = Format(aStored.StartTime);
            _end = Format(aStored.EndTime);
        }

        public AuthorisationRuleItem(int aOwnerId, int aDay, string aStart, string aEnd)
        {
            _ownerId = aOwnerId;
            _day = aDay;
            _start = aStart;
            _end = aEnd;
        }

        public int OwnerId { get { return _ownerId; } set { _ownerId = value; Changed("OwnerId"); } }
        public int Day { get { return _day; } set { _day = value; Changed("Day"); } }
        /// <summary>
        /// HasError depends on Start and End, so a bound view must be told to read it again.
        /// </summary>
        public string Start { get { return _start; } set { _start = value; Changed("Start"); Changed("HasError"); } }
        public string End { get { return _end; } set { _end = value; Changed("End"); Changed("HasError"); } }

        /// <summary>Vrij geldige begin/einduur parsen; null bij leeg of onleesbaar.</summary>
        public TimeSpan? StartTime { get { return Parse(_start); } }
        public TimeSpan? EndTime { get { return Parse(_end); } }

        /// <summary>Einduur niet na het beginuur.</summary>
        public bool HasError { get { return StartTime.HasValue && EndTime.HasValue && EndTime.Value <= StartTime.Value; } }

        /// <summary>Schrijft deze regel naar <paramref name="aTarget"/>, met het nummer van de groep die hem opslaat.</summary>
        public void WriteTo(AccessGroupClubAccess aTarget, int aAccessId)
        {
            aTarget.AccessId = aAccessId;
            aTarget.OwnerId = _ownerId;
            aTarget.DayOfWeek = (DayType)_day;
            // The parsed values are stored, so unreadable text is written as null, not as the
            // typed text.
            aTarget.StartTime = StartTime;
            aTarget.EndTime = EndTime;
        }

        /// <summary>
        /// De dagen die deze regel dekt, als index 0–6 (ma–zo): een 'alle dagen'-rij geeft alle
        /// zeven, een combinatie geeft die dagen.
        /// </summary>
        public IEnumerable<int> Days()
        {
            if (_day == 0) return Enumerable.Range(0, 7);       /* alle dagen */
            if (_day == 8) return Enumerable.Range(0, 5);       /* weekdag: ma–vr */
            if (_day == 9) return new[] { 5, 6 };               /* weekenddag */
            // Any other day code covers no day, so the row draws nothing.
            if (_day < 1 || _day > 7) return new int[0];
            return new[] { _day - 1 };
        }

        /// <summary>De begintijd in uren voor de grafische balk (0 = 00:00).</summary>
        public double FromHours { get { return StartTime.HasValue ? StartTime.Value.TotalHours : 0; } }

        /// <summary>De eindtijd in uren voor de grafische balk (24 = 24:00).</summary>
        public double ToHours { get { return EndTime.HasValue ? EndTime.Value.TotalHours : 24; } }

        /// <summary>Zet een <see cref="TimeSpan"/> om naar 'uu:mm', leeg als <see langword="null"/>.</summary>
        public static string Format(TimeSpan? aTime)
        {
            // Only the hour and minute parts are shown; days and seconds are dropped, so
            // 1.02:30:10 gives '02:30'.
            return aTime.HasValue ? string.Format("{0:00}:{1:00}", aTime.Value.Hours, aTime.Value.Minutes) : string.Empty;
        }

        /// <summary>
        /// Leest een ingegeven uur: een geheel uur ('6' = 06:00), of vrij met de hand ingetypt als
        /// 'uu:mm' (bv. '08:15', '16:15', '00:15', '23:45'); <see langword="null"/> bij leeg of onleesbaar.
        /// </summary>
        public static TimeSpan? Parse(string aText)
        {
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0) return null;
            int lUur;
            // NumberStyles.None accepts digits only, so '-6' or '+6' are rejected here, and '24'
            // gives null because only 0–23 is accepted.
            if (int.TryParse(lText, NumberStyles.None, CultureInfo.InvariantCulture, out lUur))
            {
                if (lUur < 0 || lUur > 23) return null;
                return new TimeSpan(lUur, 0, 0);
            }
            string[] lDelen = lText.Split(':');
            int lH, lM;
            // Exactly one colon is required; '8:5' reads as 08:05 and '08:60' or '08:15:00' give
            // null.
            if (lDelen.Length == 2
                && int.TryParse(lDelen[0], out lH) && int.TryParse(lDelen[1], out lM)
                && lH >= 0 && lH <= 23 && lM >= 0 && lM < 60)
                return new TimeSpan(lH, lM, 0);
            return null;
        }

        public static string Summarise(IEnumerable<AuthorisationRuleItem> aRules)
        {
            // One part per rule, in the given order; no rules give an empty string.
            var lDelen = aRules.Select(r => DayShort(r._day) + " " + HoursShort(r)).ToList();
            return string.Join(", ", lDelen);
        }

        /// <summary>
        /// De korte naam van een dag in de taal van de gebruiker (0 = 'alle dagen', 1=ma &hellip; 7=zo,
        /// 8=ma–vr, 9=za–zo). De labels komen uit de vertaalde .NET-lijst van verkorte dagnamen.
        /// </summary>
        private static string DayShort(int aDay)
        {
            var lDays = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;  /* 0..6 = sun..sat */
            // AbbreviatedDayNames starts at Sunday, so (d + 1) % 7 turns the Monday-based index
            // into it: d = 0 gives 1 (Monday), d = 6 gives 0 (Sunday).
            Func<int, string> Abbr = d => lDays[(d + 1) % 7].TrimEnd('.').ToLower(CultureInfo.CurrentCulture);
            switch (aDay)
            {
                case 0: return T.Or("lblalldays", "Alle dagen").ToLower(CultureInfo.CurrentCulture);
                case 8: return Abbr(0) + "–" + Abbr(4);             /* maandag tot vrijdag */
                case 9: return Abbr(5) + "–" + Abbr(6);             /* zaterdag tot zondag */
            }
            // Unknown day codes get an empty label, so only the hours are left in that part.
            if (aDay < 1 || aDay > 7) return string.Empty;
            return Abbr(aDay - 1);
        }

        private static string HoursShort(AuthorisationRuleItem r)
        {
            // Whole hours lose their minutes: 16:00 gives '16' and 08:15 gives '08:15'.
            Func<TimeSpan, string> Hm = t => t.Minutes == 0 ? t.Hours.ToString("00") : string.Format("{0:00}:{1:00}", t.Hours, t.Minutes);
            string lVan = r.StartTime.HasValue ? Hm(r.StartTime.Value) : "00";
            string lTot = r.EndTime.HasValue ? Hm(r.EndTime.Value) : "24";
            return lVan + "–" + lTot + " u";
        }

        private void Changed(string aName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aName)); }
    }
}
