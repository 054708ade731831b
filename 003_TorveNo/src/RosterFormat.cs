using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Pure formatting and calendar arithmetic for the roster, kept here so the rules have one home.
    /// </summary>
    internal static class RosterFormat
    {
        /// <summary>"u", via @lblhoursuffix.</summary>
        public static string Unit { get { return T.Or("lblhoursuffix", "u"); } }

        /// <summary>"7u" / "7u30" – a minute count as the scheme writes worked time.</summary>
        public static string Hours(int aMinutes)
        {
            int lValue = Math.Max(0, aMinutes);
            int lHours = lValue / 60;
            int lMinutes = lValue % 60;
            // Minutes are padded to two digits only when present. For example, 450 gives "7u30"
            // and 420 gives "7u". Negative input reads as "0u".
            return lMinutes == 0 ? lHours + Unit : lHours + Unit + lMinutes.ToString("00");
        }

        /// <summary>"07:00–15:30", as written normally.</summary>
        public static string Range(DateTime aStart, DateTime aEnd)
        {
            return aStart.ToString("HH:mm") + "–" + aEnd.ToString("HH:mm");
        }

        /// <summary>"07–15" / "07–15:30", short form that only writes the minutes when a side is not on the hour.</summary>
        public static string ShortRange(DateTime aStart, DateTime aEnd)
        {
            // Each side is shortened on its own. For example, 07:00–15:30 gives "07–15:30".
            Func<DateTime, string> S = d => d.Minute == 0 ? d.ToString("HH") : d.ToString("HH:mm");
            return S(aStart) + "–" + S(aEnd);
        }

        /// <summary>"NM" – the first letters of the first and the last name.</summary>
        public static string Initials(string aName)
        {
            string[] lParts = (aName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (lParts.Length == 0) return "?";
            // A single word gives up to its first two letters. For example, "Milan" gives "MI" and
            // "K" gives "K".
            if (lParts.Length == 1) return lParts[0].Substring(0, Math.Min(2, lParts[0].Length)).ToUpperInvariant();
            // Middle names are ignored. Only the first and last parts count.
            return (lParts[0].Substring(0, 1) + lParts[lParts.Length - 1].Substring(0, 1)).ToUpperInvariant();
        }

        /// <summary>"Milan K." – first name and the initial of the family name.</summary>
        public static string ShortName(string aName)
        {
            string[] lParts = (aName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than two parts, the name is returned as given, untrimmed.
            if (lParts.Length < 2) return aName ?? string.Empty;
            return lParts[0] + " " + lParts[lParts.Length - 1].Substring(0, 1).ToUpperInvariant() + ".";
        }

        /// <summary>"wo" – the language's own short day name, without its period ("ma." in nl).</summary>
        public static string DayShort(DateTime aDate)
        {
            // This follows the current culture, so the text changes with the UI language. The
            // trailing period is removed and the result is lowercased.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(aDate.DayOfWeek)
                .TrimEnd('.').ToLowerInvariant();
        }

        /// <summary>The ISO week number of <paramref name="aDate"/>.</summary>
        public static int IsoWeek(DateTime aDate)
        {
            // Thursday decides the week an ISO date belongs to. A Sunday is day 7 here, not 0.
            DateTime lThursday = aDate.AddDays(IsoDay(aDate) <= (int)DayOfWeek.Wednesday ? (int)DayOfWeek.Wednesday : 0);
            // GetWeekOfYear alone misreports the days around New Year; asking it about the
            // Thursday of the same week gives the ISO number.
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
                lThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Monday of <paramref name="aDate"/>'s week. Thin wrapper round the business-layer rule.
        /// </summary>
        public static DateTime MondayOf(DateTime aDate)
        {
            return RosterPatternFactory.MondayOf(aDate);
        }

        /// <summary>ISO day of week, Monday = 1 … Sunday = 7.</summary>
        public static int IsoDay(DateTime aDate)
        {
            // DayOfWeek has Sunday = 0. This shifts only Sunday, to 7, leaving Monday 1 … Saturday
            // 6 as they are.
            return aDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)aDate.DayOfWeek;
        }
    }

    /// <summary>
    /// One person in the people column, grouped by function.
    /// </summary>
    internal sealed class RosterPerson
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Role { get; set; } = string.Empty;

        /// <summary>The grouping (function) heading.</summary>
        public string Group { get; set; } = string.Empty;
        public int GroupId { get; set; }

        /// <summary>Contractual minutes per week – the clock a planned total is read against.</summary>
        public int? ContractMinutes { get; set; }

        public string Initials { get { return RosterFormat.Initials(Name); } }
        public string ShortName { get { return RosterFormat.ShortName(Name); } }
        public ImageSource Photo { get; set; }
    }

    /// <summary>One thing in a person's row for a day: a shift, a leave, a memo.</summary>
    internal sealed class RosterEntry
    {
        public RosterKind Kind { get; set; }
        public int EmployeeId { get; set; }
        public DateTime Day { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// The row it came from – the home of a shift's breaks and memo.
        /// </summary>
        public StaffShiftBlockModel Block { get; set; }

        /// <summary>The absence the entry reads.</summary>
        public TaskAbsenceBand Absence { get; set; }

        /// <summary>The entry was snapshotted from a pattern block.</summary>
        public bool FromPattern { get { return Block != null && Block.PatternId > 0; } }

        /// <summary>A shift whose block is not bookable.</summary>
        public bool NotBookable { get { return Kind == RosterKind.Shift && Block != null && !Block.Bookable; } }

        /// <summary>A request an employee sent that nobody has decided yet</summary>
        public bool Pending { get { return Absence != null && Absence.Status == (int)EmployeeAbsence.AbsenceStatusType.Pending; } }

        /// <summary>The shift overlaps another shift, or falls during an approved absence.</summary>
        public bool Conflict { get; set; }
        public string ConflictText { get; set; } = string.Empty;

        /// <summary>The breaks of the shift, drawn inside its bar. Empty off a shift.</summary>
        public List<StaffShiftBlockModel> Breaks { get; } = new List<StaffShiftBlockModel>();

        /// <summary>Net worked minutes of a shift; 0 off one.</summary>
        public int NetMinutes { get { return Kind == RosterKind.Shift && Block != null ? Block.WorkedMinutes : 0; } }

        /// <summary>Break minutes taken inside a shift; 0 off one.</summary>
        public int BreakMinutes { get { return Kind == RosterKind.Shift && Block != null ? Block.BreakMinutes : 0; } }

        /// <summary>The block's memo; empty without a block.</summary>
        public string Memo { get { return Block?.Memo ?? string.Empty; } }

        /// <summary>A leave band – leave or sick.</summary>
        public bool IsAbsence { get { return Kind == RosterKind.Leave || Kind == RosterKind.Sick; } }

        /// <summary>A row of the time grid rather than a whole-day band.</summary>
        public bool IsLine { get { return Block != null; } }

        public string Title
        {
            get
            {
                switch (Kind)
                {
                    case RosterKind.OrphanBreak:
                        return T.Or("lbladdbreak", "Pauze") + " " + RosterFormat.Range(Start, End);

                    case RosterKind.Memo:
                        // A memo with text shows only its first non-empty line, trimmed.
                        return string.IsNullOrWhiteSpace(Memo) ? T.Or("lblmemo", "Memo") : FirstLine(Memo);

                    case RosterKind.Leave:
                    case RosterKind.Sick:
                        return AbsenceTitle(Absence) + PartSuffix(Absence);

                    default:
                        return RosterFormat.Range(Start, End);
                }
            }
        }

        private static string FirstLine(string aText)
        {
            return (aText ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .FirstOrDefault()?.Trim() ?? string.Empty;
        }

        /// <summary>The name of the absence: sickness, or the kind of leave.</summary>
        public static string AbsenceTitle(TaskAbsenceBand aBand)
        {
            if (aBand == null) return string.Empty;
            if (aBand.Kind == (int)EmployeeAbsence.AbsenceTypeType.Sick) return T.Or("lblTasksSickness", "Ziekte");
            switch ((EmployeeAbsence.AbsenceSubType)aBand.Sub)
            {
                case EmployeeAbsence.AbsenceSubType.Recup:     return T.Or("lblTasksRecup", "Recup / overuren");
                case EmployeeAbsence.AbsenceSubType.Unpaid:    return T.Or("lblTasksUnpaid", "Onbetaald verlof");
                // Any sub type not listed, including unknown values, reads as vacation.
                default:                                       return T.Or("lblTasksVacation", "Vakantie");
            }
        }

        public static string PartSuffix(TaskAbsenceBand aBand)
        {
            if (aBand == null) return string.Empty;
            // Part is compared as an int against the enum. Any other value, such as a whole day,
            // adds no suffix.
            if (aBand.Part == (int)EmployeeAbsence.AbsencePartType.Morning) return " · " + T.Or("lblmorningshort", "VM");
            if (aBand.Part == (int)EmployeeAbsence.AbsencePartType.Afternoon) return " · " + T.Or("lblafternoonshort", "NM");
            return string.Empty;
        }

        /// <summary>
        /// What the cell reads under its title. An absence says whether it is still a request;
        /// a shift its conflict, its memo, or its hours and breaks.
        /// </summary>
        public string Sub
        {
            get
            {
                switch (Kind)
                {
                    case RosterKind.OrphanBreak:
                        return T.Or("lblbreakoutsideshift", "buiten shift · telt niet mee");

                    case RosterKind.Memo:
                        return RosterFormat.Range(Start, End);

                    case RosterKind.Leave:
                    case RosterKind.Sick:
                        return Pending ? T.Or("lblpendingrequest", "in aanvraag") : string.Empty;

                    default:
                        // The cell shows at most one thing: a conflict first, then a memo, then
                        // hours.
                        if (Conflict) return ConflictText;
                        if (!string.IsNullOrWhiteSpace(Memo)) return T.Or("lblmemoprefix", "memo:") + " " + FirstLine(Memo);

                        string lNet = RosterFormat.Hours(NetMinutes);
                        if (BreakMinutes > 0)
                            lNet += " · " + T.Or("lbladdbreak", "pauze").ToLowerInvariant() + " " + BreakMinutes + "m";
                        return lNet;
                }
            }
        }

        /// <summary>"✎" memo, "⚠" orphan break or conflict, "⊘" not bookable, "↻" snapshotted from a pattern – none when nothing to say.</summary>
        public string Glyph
        {
            get
            {
                if (Kind == RosterKind.Memo) return "✎";
                if (Kind == RosterKind.OrphanBreak) return "⚠";
                if (Kind != RosterKind.Shift) return string.Empty;
                // A conflict outranks not-bookable, which outranks pattern. Only one glyph shows.
                if (Conflict) return "⚠";
                if (NotBookable) return "⊘";
                return FromPattern ? "↻" : string.Empty;
            }
        }

        public string ToolTip
        {
            get
            {
                var lParts = new List<string> { Title };
                if (Kind == RosterKind.Shift)
                {
                    lParts.Add(RosterFormat.Hours(NetMinutes) + (BreakMinutes > 0 ? " · " + T.Or("lbladdbreak", "pauze").ToLowerInvariant() + " " + BreakMinutes + "m" : string.Empty));
                    if (!string.IsNullOrWhiteSpace(Memo)) lParts.Add(Memo.Trim());
                    if (NotBookable) lParts.Add("⊘ " + T.Or("lblnotbookable", "niet boekbaar"));
                    if (FromPattern) lParts.Add("↻ " + T.Or("lblfromroster", "uit vast rooster"));
                    if (Conflict) lParts.Add("⚠ " + ConflictText);
                }
                else if (Kind == RosterKind.Memo && !string.IsNullOrWhiteSpace(Memo))
                {
                    // A memo with text replaces the title, because the title would only repeat its
                    // first line.
                    lParts.Clear();
                    lParts.Add(Memo.Trim());
                    lParts.Add(RosterFormat.Range(Start, End));
                }
                else if (!string.IsNullOrEmpty(Sub)) lParts.Add(Sub);
                return string.Join("\n", lParts);
            }
        }
    }

    /// <summary>
    /// Everything the weekly roster reads, fetched once per week instead of once per cell.
    /// </summary>
    internal sealed class RosterData
    {
        public List<RosterPerson> People { get; private set; } = new List<RosterPerson>();
        public List<RosterEntry> Entries { get; } = new List<RosterEntry>();

        /// <summary>Days the week nav covers, Monday first.</summary>
        public DateTime From { get; private set; }
        public DateTime To { get; private set; }

        /// <summary>
        /// The contract band in percent; 90 / 100 unless the club's thresholds say otherwise.
        /// </summary>
        public int ContractLow { get; private set; } = 90;
        public int ContractHigh { get; private set; } = 100;
        /// <summary>
        /// The sequence is lazy and excludes To. Each enumeration walks the span again.
        /// </summary>
        public IEnumerable<DateTime> Days { get { for (DateTime d = From; d < To; d = d.AddDays(1)) yield return d; } }

        private readonly Dictionary<Tuple<int, DateTime>, List<RosterEntry>> _cells =
            new Dictionary<Tuple<int, DateTime>, List<RosterEntry>>();

        /// <summary>The cell – its leaves first, then the rest in time order.</summary>
        public List<RosterEntry> Cell(int aEmpId, DateTime aDay)
        {
            List<RosterEntry> lItems;
            // A missing cell returns a fresh empty list each time. Adding to it does not reach the
            // roster.
            return _cells.TryGetValue(Tuple.Create(aEmpId, aDay.Date), out lItems) ? lItems : new List<RosterEntry>();
        }

        /// <summary>Minutes planned for one person this week – the sum of their shifts.</summary>
        public int PlannedMinutes(int aEmpId)
        {
            // Only shifts carry NetMinutes; leave, memos and orphan breaks add 0. That is why
            // summing over every entry is safe.
            return Entries.Where(e => e.EmployeeId == aEmpId).Sum(e => e.NetMinutes);
        }

        /// <summary>Minutes planned for one person in a span.</summary>
        public int PlannedMinutes(int aEmpId, DateTime aFrom, DateTime aTo)
        {
            // aFrom is inclusive and aTo is exclusive, matching the roster's own From/To.
            return Entries.Where(e => e.EmployeeId == aEmpId && e.Day >= aFrom && e.Day < aTo)
                .Sum(e => e.NetMinutes);
        }

        /// <summary>Minutes planned on a day across everyone – the footer total.</summary>
        public int DayMinutes(DateTime aDay)
        {
            // Day is compared to aDay.Date, so a time part in the argument does not matter.
            return Entries.Where(e => e.Day == aDay.Date).Sum(e => e.NetMinutes);
        }

        public int TotalMinutes { get { return Entries.Sum(e => e.NetMinutes); } }

        /// <summary>Shifts booked on one day and planned leaves – the day counters.</summary>
        public int ShiftCount(DateTime aDay)
        {
            return Entries.Count(e => e.Day == aDay.Date && e.Kind == RosterKind.Shift);
        }

        public int AbsenceCount(DateTime aDay, RosterKind aKind)
        {
            return Entries.Count(e => e.Day == aDay.Date && e.Kind == aKind);
        }

        /// <summary>Nothing is planned yet this week.</summary>
        public bool IsEmpty { get { return Entries.Count == 0; } }

        private void Add(RosterEntry aEntry)
        {
            Entries.Add(aEntry);
            // The key uses Day as stored. Every caller passes a date with no time part, which Cell
            // relies on when it looks up aDay.Date.
            Tuple<int, DateTime> lKey = Tuple.Create(aEntry.EmployeeId, aEntry.Day);
            List<RosterEntry> lItems;
            if (!_cells.TryGetValue(lKey, out lItems))
            {
                _cells[lKey] = lItems = new List<RosterEntry>();
            }
            lItems.Add(aEntry);
        }

        /// <summary>
        /// The contractual minutes of <paramref name="aPerson"/> for the shown span – the
        /// weekly contract prorated to the span the roster displays, at least one day.
        /// </summary>
        public int? ContractMinutes(RosterPerson aPerson)
        {
            if (aPerson == null || aPerson.ContractMinutes == null) return null;
            double lWeeks = (To - From).TotalDays / 7.0;
            // The span is prorated from the weekly contract, with a floor of one day. For example,
            // 2280 contract minutes over a 14-day span gives 4560. A zero-length span (To == From)
            // still counts as 1/7 week, which is about 326.
            return (int)Math.Round(aPerson.ContractMinutes.Value * Math.Max(1.0 / 7.0, lWeeks));
        }

        /// <summary>The contract total over all people – the employees footer's Contract row.</summary>
        public int ContractTotal { get { return People.Sum(p => ContractMinutes(p) ?? 0); } }

        /// <summary>
        /// The status colour of a person's total against their contract: -1 under the club's
        /// band, 0 within it, 1 above it, and <c>null</c> when they carry no contract.
        /// </summary>
        public int? ContractState(RosterPerson aPerson)
        {
            int? lContract = ContractMinutes(aPerson);
            // A contract of zero or less yields no state rather than a division by zero.
            if (lContract == null || lContract.Value <= 0) return null;
            // The comparison uses the planned total for the whole loaded set, not for a sub-span.
            // For example, 2000 planned against 2280 is about 87.7%, which is below a low of 90
            // and gives -1.
            double lPercentage = PlannedMinutes(aPerson.Id) * 100.0 / lContract.Value;
            // Both bounds are inclusive of the band. Exactly 90% or exactly 100% returns 0.
            if (lPercentage < ContractLow) return -1;
            if (lPercentage > ContractHigh) return 1;
            return 0;
        }

        public static RosterData Load(ConnectedUser aUser, DateTime aFrom, DateTime aTo,
            List<RosterPerson> aPeople, int aClubId)
        {
            var lData = new RosterData { From = aFrom.Date, To = aTo.Date, People = aPeople };
            // If reading the thresholds fails, the 90 / 100 defaults stay in place and the load
            // carries on.
            try
            {
                (lData.ContractLow, lData.ContractHigh) = aUser.StaffScheduleFactory.ContractThresholds(aClubId);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("rooster: drempels: " + lEx.Message, "Roster");
            }

            var lPersonIds = aPeople.Select(p => p.Id).ToList();
            // With nobody to show, no feed is fetched and the roster stays empty.
            if (lPersonIds.Count == 0) return lData;

            // One round trip for the whole week.
            StaffScheduleData lFeed = aUser.StaffScheduleFactory.GetFeed(lData.From, lData.To, lPersonIds);
            lData.Fill(lFeed);
            return lData;
        }

        private void Fill(StaffScheduleData aFeed)
        {
            // Every absence is widened to one entry per day; the days of an approved one are
            // remembered, so a shift planned inside it carries a conflict.
            var lApproved = new HashSet<Tuple<int, DateTime>>();
            foreach (TaskAbsenceBand lBand in aFeed.Absences)
            {
                // FromDate and ToDate are both inclusive. Days outside [From, To) are skipped, but
                // the approved set is only filled for the days shown. That is enough, because
                // shifts outside the span are skipped too.
                for (DateTime lDay = lBand.FromDate.Date; lDay <= lBand.ToDate.Date; lDay = lDay.AddDays(1))
                {
                    // The span is half-open, so To is the first day not shown.
                    if (lDay < From || lDay >= To) continue;
                    RosterKind lLeave = lBand.Kind == (int)EmployeeAbsence.AbsenceTypeType.Sick ? RosterKind.Sick : RosterKind.Leave;
                    Add(new RosterEntry
                    {
                        Kind = lLeave, EmployeeId = lBand.EmployeeId, Day = lDay, Absence = lBand,
                        Start = lDay + EmployeeAbsence.WindowStartOf((EmployeeAbsence.AbsencePartType)lBand.Part),
                        End = lDay + EmployeeAbsence.WindowEndOf((EmployeeAbsence.AbsencePartType)lBand.Part)
                    });
                    // Only approved absences mark days for conflicts. A pending request is shown
                    // but never flags a shift.
                    if (lBand.Status == (int)EmployeeAbsence.AbsenceStatusType.Approved)
                    {
                        lApproved.Add(Tuple.Create(lBand.EmployeeId, lDay));
                    }
                }
            }

            // Every worked row is a shift of its own, so two of them one after the other read as
            // two shifts to the planner and not as one shift with a pause in it.
            var lShifts = aFeed.Blocks.Where(b => !b.IsBreak).ToList();
            foreach (StaffShiftBlockModel lBlock in aFeed.Blocks)
            {
                DateTime lDay = lBlock.Start.Date;
                // A block is placed on the date of its Start. A shift running past midnight
                // belongs wholly to its first day.
                if (lDay < From || lDay >= To) continue;
                if (lBlock.IsBreak)
                {
                    // Breaks live on their shift; one outside any shift is an orphan row.
                    if (lBlock.BreakMinutes <= 0)
                        Add(new RosterEntry
                        {
                            Kind = RosterKind.OrphanBreak,
                            EmployeeId = lBlock.EmployeeId, Day = lDay, Start = lBlock.Start, End = lBlock.End, Block = lBlock
                        });
                    continue;
                }

                var lEntry = new RosterEntry
                {
                    Kind = RosterKind.Shift, EmployeeId = lBlock.EmployeeId,
                    Day = lDay, Start = lBlock.Start, End = lBlock.End, Block = lBlock
                };
                // The breaks of the same person that overlap the shift, in time order.
                lEntry.Breaks.AddRange(aFeed.Blocks.Where(b => b.IsBreak
                    && b.EmployeeId == lBlock.EmployeeId && b.Start < lBlock.End && b.End > lBlock.Start)
                    .OrderBy(b => b.Start));
                // Overlap is strict on both sides, so a shift ending at 15:00 and another starting
                // at 15:00 do not clash. Only the first clashing shift found is named in the text,
                // even when there are several.
                StaffShiftBlockModel lClash = lShifts.FirstOrDefault(s =>
                    s.Id != lBlock.Id && s.EmployeeId == lBlock.EmployeeId
                    && s.Start < lBlock.End && s.End > lBlock.Start);
                if (lClash != null)
                {
                    lEntry.Conflict = true;
                    lEntry.ConflictText = T.Or("lbloverlapswith", "overlapt met") + " " + RosterFormat.Range(lClash.Start, lClash.End);
                }
                else if (lApproved.Contains(Tuple.Create(lBlock.EmployeeId, lDay)))
                {
                    lEntry.Conflict = true;
                    lEntry.ConflictText = T.Or("lblplannedduringabsence", "gepland tijdens afwezigheid");
                }
                Add(lEntry);
            }

            foreach (StaffShiftBlockModel lMemo in aFeed.Memos)
            {
                DateTime lDay = lMemo.Start.Date;
                if (lDay < From || lDay >= To) continue;
                Add(new RosterEntry
                {
                    Kind = RosterKind.Memo, EmployeeId = lMemo.EmployeeId,
                    Day = lDay, Start = lMemo.Start, End = lMemo.End, Block = lMemo
                });
            }

            // Leave first, then the rest in time order – the grid stacks the cell in this order.
            foreach (List<RosterEntry> lItems in _cells.Values)
            {
                // The grid stacks a cell in list order, so this sort must run after every entry
                // has been added. Absences rank 0 and everything else 1, so a leave or sick band
                // always sits on top. Within a rank, entries are ordered by Start; a shift and a
                // memo that start at the same minute compare equal, and their order is not fixed.
                lItems.Sort((a, b) =>
                {
                    int lRank = (a.IsAbsence ? 0 : 1).CompareTo(b.IsAbsence ? 0 : 1);
                    return lRank != 0 ? lRank : a.Start.CompareTo(b.Start);
                });
            }
        }
    }
}
