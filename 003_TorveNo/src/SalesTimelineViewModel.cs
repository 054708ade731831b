using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
    /// <summary>
    /// Holds the period, club and employee filters of a sales timeline search, turns them into a
    /// SalesTimelineRequest in PrepareQuery, and lays the returned pivot rows out in three banded
    /// sections whose parent, child and grandchild rows can be collapsed, keeping that collapsed
    /// state across searches.
    /// </summary>
    public class SalesTimelineViewModel : SearchViewModelBase<TimelineRowVm>
    {
        public ObservableCollection<SearchChoice> Weeks { get; } = new ObservableCollection<SearchChoice>();
        /// <summary>
        /// Together with Weeks these ids feed TrendChoices: 4, 8, 12, 26 and 3, 6, 12, 14, 26, 38
        /// merge to 3, 4, 6, 8, 12, 14, 26, 38, with the shared 12 offered once.
        /// </summary>
        public ObservableCollection<SearchChoice> MonthsN { get; } = new ObservableCollection<SearchChoice>();
        /// <summary>The trend lengths of the period popup, each offered in weeks and in months: the counts of both lists.</summary>
        public IEnumerable<SearchChoice> TrendChoices => Weeks.Concat(MonthsN).Select(c => (int)c.Id).Distinct().OrderBy(n => n).Select(n => new SearchChoice { Id = n, Text = n.ToString() });
        /// <summary>
        /// Filled once in the constructor; ClearFilters and PrepareQuery read the IsChecked flags,
        /// and only ids above zero reach the request.
        /// </summary>
        public ObservableCollection<MultiSelectItem> ClubItems     { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> EmployeeItems { get; } = new ObservableCollection<MultiSelectItem>();

        /// <summary>
        /// The anchor is any day inside the shown period; the week and month bounds are derived
        /// from it rather than stored.
        /// </summary>
        private TimelineUnit                  _unit = TimelineUnit.Month;
        DateTime                              _anchor = DateTime.Today;
        /// <summary>
        /// The trend settings only drive the request while the unit is Trend, but they keep their
        /// values when another unit is chosen.
        /// </summary>
        private string                        _trendOperator = "WEEKLY";
        private int                           _trendN = 12;

        public SalesTimelineViewModel(ConnectedUser aUser) : base(aUser)
        {
            // The pluralised label keeps a {0} placeholder, which is then replaced by the count
            // itself.
            foreach (int n in new[] { 4, 8, 12, 26 }) Weeks.Add(new SearchChoice { Id = n, Text = ClubUtilities.ResolvePlural(T.Or("lblRetLastWeeks", "Laatste {0} weken"), n).Replace("{0}", n.ToString()) });
            foreach (int n in new[] { 3, 6, 12, 14, 26, 38 }) MonthsN.Add(new SearchChoice { Id = n, Text = n + " " + ClubUtilities.ResolvePlural(T.Or("lblMonths", "maanden"), n).ToLower() });

            // Only the clubs the current employee has access to.
            try
            {
                Employee myEmp = User.CurrentEmployee;
                foreach (Club club in User.Clubs.Cast<Club>().OrderBy(c => c.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    // Clubs with an id of zero or below are skipped; when there is no current
                    // employee, every remaining club is listed.
                    if (club.Id <= 0) continue;
                    if (myEmp != null && !myEmp.HasClubAccess(club.Id)) continue;
                    ClubItems.Add(new MultiSelectItem { Id = club.Id, Text = club.Description });
                }
                // Inactive employees stay in the list but are flagged, so earlier staff can still
                // be filtered on.
                foreach (Employee emp in User.Employees.Cast<Employee>()
                                                                                         .Where(e => e.Id > 0)
                                                                                         .OrderBy(e => e.FullName, StringComparer.CurrentCultureIgnoreCase))
                    EmployeeItems.Add(new MultiSelectItem { Id = emp.Id, Text = emp.FullName, Inactive = !emp.Active });
            }
            catch { }

            // Appending "0" keeps Substring valid when the stored setting is empty, which then
            // reads as planned hours off; only the first character is the flag.
            try { _plannedHours = (Param("search_settings_sales") + "0").Substring(0, 1) == "1"; } catch { }
            // Sets the month view on today and ticks the current club, so a first search covers
            // this month for this club.
            ClearFilters();
        }

        public override string Title      { get { return T.Or("lblTimeline", "Tijdlijn"); } }
        public override string ExportName { get { return T.Or("lblTimeline", "Tijdlijn") + "_" + SearchedPeriodText; } }
        /// <summary>
        /// Without a current employee, searching is not allowed.
        /// </summary>
        public override bool   CanSearch  { get { return Emp?.AllowSalesTimeline ?? false; } }

        protected override bool ExcelAllowed { get { return true; } }

        /// <summary>The pivot of the last search.</summary>
        public SalesTimelineData Data { get { return _data; } }
        /// <summary>
        /// Raised from AfterSearch once each search has stored its pivot in Data.
        /// </summary>
        public event Action DataChanged;

        // ------------------------------------------------------------- period

        public TimelineUnit Unit { get { return _unit; } }
        /// <summary>Trend has no period to step.</summary>
        public bool CanStep      { get { return _unit != TimelineUnit.Trend; } }
        public DateTime Anchor   { get { return _anchor; } }

        /// <summary>
        /// Steps back to Monday: (DayOfWeek + 6) % 7 gives 0 for Monday, 2 for Wednesday and 6 for
        /// Sunday, the Sunday value 0 becoming 6.
        /// </summary>
        private DateTime WeekStart { get { return _anchor.AddDays(-((((int)_anchor.DayOfWeek) + 6) % 7)); } }

        /// <summary>Headline above the grid: names the period.</summary>
        public string PeriodText
        {
            get
            {
                switch (_unit)
                {
                    case TimelineUnit.Day:   return _anchor.ToString("dddd d MMMM yyyy");
                    case TimelineUnit.Week:
                        // Weeks start on Monday and week 1 is the first week with at least four
                        // days in the new year; the number is taken from the Monday so the whole
                        // Monday–Sunday span shares it.
                        int weekNumber = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(WeekStart, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                        return string.Concat(string.Format("{0} {1} · {2:d MMM}", T.Or("lblweek", "Week").ToLower(), weekNumber, WeekStart), " – ", WeekStart.AddDays(6).ToString("d MMM yyyy"));
                    // Uses the label of the matching choice in the active list; a count not
                    // offered there falls back to a short form, so SetTrend("MONTHLY", 9) shows "9
                    // m". Any operator other than "WEEKLY" counts as months.
                    case TimelineUnit.Trend: return (_trendOperator == "WEEKLY" ? Weeks : MonthsN).FirstOrDefault(c => (int)c.Id == _trendN)?.Text ?? _trendN + (_trendOperator == "WEEKLY" ? " w" : " m");
                    default:                 return _anchor.ToString("MMMM yyyy");
                }
            }
        }

        /// <summary>
        /// Every change to unit or anchor goes through here so the step buttons, headline and unit
        /// binding refresh together.
        /// </summary>
        private void PeriodChanged()
        {
            OnPropertyChanged(nameof(CanStep));
            OnPropertyChanged(nameof(PeriodText));
            OnPropertyChanged(nameof(Unit));
        }

        public void SetUnit(TimelineUnit aUnit)
        {
            // Coming off a trend, restart from today.
            if (_unit == TimelineUnit.Trend && aUnit != TimelineUnit.Trend) _anchor = DateTime.Today;
            // Setting the same unit again still raises the change notifications.
            _unit = aUnit;
            PeriodChanged();
        }

        /// <summary>
        /// aDirection is a signed count of periods, usually -1 or +1; in Trend nothing moves and no
        /// notification is raised.
        /// </summary>
        public void Step(int aDirection)
        {
            switch (_unit)
            {
                case TimelineUnit.Day:   _anchor = _anchor.AddDays(aDirection); break;
                case TimelineUnit.Week:  _anchor = _anchor.AddDays(7 * aDirection); break;
                // Starting from the first of the month avoids day clamping: stepping from the 31st
                // would otherwise land on the 30th or 28th and drift.
                case TimelineUnit.Month: _anchor = new DateTime(_anchor.Year, _anchor.Month, 1).AddMonths(aDirection); break;
                default: return;
            }
            PeriodChanged();
        }

        public void GoTo(DateTime aDay)
        {
            // Picking a day out of a trend drops to the Day view; in Week or Month the unit stays
            // and the period around the chosen day is shown.
            if (_unit == TimelineUnit.Trend) _unit = TimelineUnit.Day;
            _anchor = aDay.Date;
            PeriodChanged();
        }

        public void SetTrend(string aOperator, int aN)
        {
            _unit            = TimelineUnit.Trend;
            _trendOperator   = aOperator;
            _trendN          = aN;
            PeriodChanged();
        }

        private bool _plannedHours;
        public  bool PlannedHours
        {
            get { return _plannedHours; }
            set
            {
                // Set returns false when the value is unchanged, so nothing is written back then.
                if (!Set(ref _plannedHours, value)) return;
                try
                {
                    // Writes the flag as the first of two characters, the form the constructor
                    // reads back.
                    string value2 = (value ? "1" : "0") + "0";
                    if (!User.Parameters.HasParameter("search_settings_sales", 0, false))
                        User.Parameters.Insert("search_settings_sales", value2, 0, "", "", true);
                    else
                        User.Parameters.Update(value2, "search_settings_sales", string.Empty, ClubId);
                }
                catch (Exception ex) { Warn?.Invoke(ex.Message); }
            }
        }

        // ---------------------------------------------------------- query/fill

        public override void ClearFilters()
        {
            _unit   = TimelineUnit.Month;
            _anchor = DateTime.Today;
            PeriodChanged();
            Untick(EmployeeItems, ClubItems);
            // After clearing every tick, only the current club is ticked again; if it is not in
            // the list, no club is ticked.
            foreach (MultiSelectItem vestiging in ClubItems.Where(c => (int)c.Id == ClubId)) vestiging.IsChecked = true;
        }

        private DataTable _table;
        private SalesTimelineData _data;
        private string _searchedPeriod;
        private List<int> _searchedClubIds = new List<int>();
        private List<int> _searchedEmployeeIds = new List<int>();
        /// <summary>
        /// Survives between searches so rows keep their open or closed state when the grid is
        /// rebuilt; keyed by result type, result id and 0 for parent rows or 1 for the others.
        /// </summary>
        private readonly Dictionary<(int ResultType, int ResultId, int IsChild), bool> _expandedState = new Dictionary<(int, int, int), bool>();

        protected override Func<IEnumerable<TimelineRowVm>> PrepareQuery()
        {
            var lReq = new SalesTimelineRequest
            {
                OwnerIds     = ClubItems.Where(i => i.IsChecked && (int)i.Id > 0).Select(i => (int)i.Id).ToList(),
                EmployeeIds  = EmployeeItems.Where(i => i.IsChecked).Select(i => (int)i.Id).ToList(),
                ShowPlannedHours = _plannedHours
            };
            switch (_unit)
            {
                case TimelineUnit.Day:   lReq.Operator = "="; lReq.From = lReq.To = _anchor; break;
                case TimelineUnit.Week:  lReq.Operator = "BETWEEN"; lReq.From = WeekStart; lReq.To = WeekStart.AddDays(6); break;
                case TimelineUnit.Month: lReq.Operator = "BETWEEN"; lReq.From = new DateTime(_anchor.Year, _anchor.Month, 1); lReq.To = lReq.From.Value.AddMonths(1).AddDays(-1); break;
                // Trend requests carry only the operator and one count, in Weeks or in MonthsN,
                // and no date bounds.
                default:                 lReq.Operator = _trendOperator; if (_trendOperator == "WEEKLY") lReq.Weeks = _trendN; else lReq.MonthsN = _trendN; break;
            }

            var lUser    = User;
            // The filters, expanded state, section titles and period text are captured now, so the
            // deferred function does not read the view model's current settings when it runs; it
            // writes back only the results of the search.
            var lState   = new Dictionary<(int ResultType, int ResultId, int IsChild), bool>(_expandedState);
            var lTitles  = new[] { T.Or("lblActivity", "Activiteit"), T.Or("lblFunnel", "Trechter"), T.Or("lblRatios", "Ratio's") };
            string lPeriod = PeriodText;
            return () => {
                SalesTimelineData lData = new SalesTimelineReport(lUser).BuildPivot(lReq);
                try { lData.ClubLabel = lUser.CurrentClub?.Description; } catch { }
                _data = lData;
                // The period, club and employee lists stored here describe what was searched, so
                // exports and drilldowns keep matching the grid even after the filters change.
                _searchedPeriod      = lPeriod;
                _searchedClubIds     = lReq.OwnerIds;
                _searchedEmployeeIds = lReq.EmployeeIds;
                return Layout(Grouped(lData.Rows.Select(r => new TimelineRowVm(r, false)).ToList(), lTitles), lState);
            };
        }

        /// <summary>Bands the rows into three sections — activity, funnel and
        /// ratio's — each under its own header row, keeping the original order
        /// within a section.</summary>
        private static List<TimelineRowVm> Grouped(List<TimelineRowVm> aRows, string[] aTitles)
        {
            // A result type's section is fixed by its first parent row: type -1 goes to section 0,
            // percentage rows to section 2, others to section 1; rows whose type has no parent row
            // fall back to their own IsPercent.
            var lGroupOf = new Dictionary<int, int>();
            foreach (TimelineRowVm r in aRows.Where(r => r.IsParent))
                if (!lGroupOf.ContainsKey(r.ResultType)) lGroupOf[r.ResultType] = r.ResultType == -1 ? 0 : r.IsPercent ? 2 : 1;
            int groupOf(TimelineRowVm r) => lGroupOf.TryGetValue(r.ResultType, out int g) ? g : r.IsPercent ? 2 : 1;

            var lGrouped = new List<TimelineRowVm>();
            // Grouping by section and sorting on the key orders sections 0, 1, 2, and the title
            // array is indexed by that key; a section with no rows gets no header. For example,
            // parent types -1, 4 and 9, the last a percentage, yield headers 0, 1 and 2, each
            // followed by its rows.
            foreach (var lGroup in aRows.Select((r, i) => (Row: r, Index: i)).GroupBy(x => groupOf(x.Row)).OrderBy(x => x.Key))
            {
                lGrouped.Add(TimelineRowVm.Section(aTitles[lGroup.Key], lGroup.Key));
                lGrouped.AddRange(lGroup.OrderBy(x => x.Index).Select(x => x.Row));
            }
            return lGrouped;
        }

        /// <summary>
        /// Children and grandchildren both use 1 in the third slot, so they are told apart only by
        /// their result id.
        /// </summary>
        private static (int, int, int) StateKey(TimelineRowVm r) => (r.ResultType, r.ResultId, r.IsParent ? 0 : 1);

        /// <summary>
        /// Marks which parent and child rows can be expanded and restores their
        /// saved expanded state, then decides which rows are visible.
        /// </summary>
        private static List<TimelineRowVm> Layout(List<TimelineRowVm> aRows, IDictionary<(int ResultType, int ResultId, int IsChild), bool> aState)
        {
            foreach (TimelineRowVm r in aRows)
            {
                if (r.IsSection) continue;
                if (r.IsParent)
                {
                    // A parent has children when any row with IsChild 1 shares its result type;
                    // its Expanded value is only overwritten when a saved state exists.
                    r.HasChildren = aRows.Any(c => c.Row.IsChild == 1 && c.ResultType == r.ResultType);
                    if (r.HasChildren && aState.TryGetValue(StateKey(r), out bool saved)) r.Expanded = saved;
                }
                else if (r.Row.IsChild == 1)
                {
                    r.HasChildren = aRows.Any(g => g.IsGrandchild && g.ResultType == r.ResultType && g.Row.ParentResultId == r.ResultId);
                    // A child without grandchildren counts as expanded so nothing below it is
                    // hidden; one with grandchildren starts collapsed unless saved as open.
                    r.Expanded    = !r.HasChildren || (aState.TryGetValue(StateKey(r), out bool saved) && saved);
                }
            }
            ApplyVisibility(aRows);
            return aRows;
        }

        private static void ApplyVisibility(IList<TimelineRowVm> aRows)
        {
            foreach (TimelineRowVm r in aRows)
            {
                if (r.IsParent) { r.Visible = true; continue; }
                // Only the first parent row of a result type is consulted; a row whose type has no
                // parent is treated as under an open parent.
                TimelineRowVm lParent = aRows.FirstOrDefault(p => p.IsParent && p.ResultType == r.ResultType);
                bool lParentOpen = lParent == null || lParent.Expanded;
                if (r.Row.IsChild == 1) { r.Visible = lParentOpen; continue; }
                TimelineRowVm lGrand = aRows.FirstOrDefault(c => c.Row.IsChild == 1 && c.ResultType == r.ResultType && c.ResultId == r.Row.ParentResultId);
                // A grandchild needs both its parent and its child, matched on ParentResultId, to
                // be open.
                r.Visible = lParentOpen && (lGrand == null || lGrand.Expanded);
            }
        }

        public void Toggle(TimelineRowVm aRow)
        {
            // Rows without children are ignored, so clicking a leaf changes nothing.
            if (aRow == null || !aRow.HasChildren) return;
            aRow.Expanded = !aRow.Expanded;
            _expandedState[StateKey(aRow)] = aRow.Expanded;
            // Only visibility is recomputed on the current rows; no new search runs, and the saved
            // state is applied again by the next search.
            ApplyVisibility(Rows);
        }

        /// <summary>
        /// Identifies a row by type, id and child flag, for example "4/12/1".
        /// </summary>
        protected override object KeyOf(TimelineRowVm r) { return r.ResultType + "/" + r.ResultId + "/" + r.Row.IsChild; }

        protected override void AfterSearch() { DataChanged?.Invoke(); }

        protected override void OnCountChanged(IList<TimelineRowVm> aSelected)
        {
            // The count text is left empty here; ShowSelectedSum fills it with the sum of the
            // selected cells.
            CountText = string.Empty;
        }

        /// <summary>
        /// Shows the sum of the values under the selected cells.
        /// </summary>
        public void ShowSelectedSum(IEnumerable<decimal> aValues, int aSelectedCells)
        {
            if (aSelectedCells <= 0 || !HasRows) { CountText = string.Empty; return; }
            decimal lSum = aValues.Sum();
            // Formatted with at most two decimals in the current culture: values 12.5 and 3.25
            // show 15.75, a total of 10 shows 10.
            CountText = T.Get("lblTotalSelected") + " " + lSum.ToString("0.##", CultureInfo.CurrentCulture);
        }

        public string ExcelTitle()
        {
            string lClub = ClubId > 0 ? (User.CurrentClub?.Description ?? string.Empty) + " " : T.Or("lblTimeline", "Tijdlijn") + " ";
            // Trim drops the stray space when the club description or period text is empty.
            return (lClub + SearchedPeriodText).Trim();
        }

        /// <summary>
        /// Before any search the current period text is used.
        /// </summary>
        private string SearchedPeriodText { get { return _searchedPeriod ?? PeriodText; } }

        /// <summary>The rows a percentage row is computed from.</summary>
        public IEnumerable<TimelineRowVm> PercentSources(TimelineRowVm aRow)
        {
            // Lazy: Rows is read when the result is enumerated, not when this is called.
            if (aRow == null || !aRow.IsPercent) yield break;
            IEnumerable<Tuple<int, int>> lWanted;
            switch (aRow.ResultType)
            {
                case -7:
                case -9:
                // Each pair is a result type and result id to look up; types without an entry
                // yield no pair rows.
                case -11:  lWanted = new[] { Tuple.Create(-5, -51) };                     break;
                case -2:   lWanted = new[] { Tuple.Create(13, 13), Tuple.Create(14, 14) }; break;
                case -10:  lWanted = new[] { Tuple.Create(-3, -3) };                      break;
                default:   lWanted = Enumerable.Empty<Tuple<int, int>>();                 break;
            }
            foreach (var lKey in lWanted)
                foreach (TimelineRowVm lTarget in Rows.Where(r => r.ResultType == lKey.Item1 && r.ResultId == lKey.Item2))
                    yield return lTarget;
            // For types -10 and -11, the type 16 rows flagged IsApptSource are added after the
            // pair rows, so -11 yields both.
            if (aRow.ResultType == -10 || aRow.ResultType == -11)
                foreach (TimelineRowVm lTarget in Rows.Where(r => r.ResultType == 16 && r.Row.IsApptSource))
                    yield return lTarget;
        }

        /// <summary>The clubs and employees of the last search, not of the
        /// current selection.</summary>
        public List<int> SelectedClubIds     { get { return _searchedClubIds; } }
        /// <summary>
        /// These are the list instances stored by the last search, replaced rather than changed by
        /// each new one.
        /// </summary>
        public List<int> SelectedEmployeeIds { get { return _searchedEmployeeIds; } }

        /// <summary>The day a cell's column stands for, or nothing for week,
        /// month and total columns.</summary>
        public static DateTime? DayOf(string aKey)
        {
            // Totals, week and month keys and keys shorter than ten characters give null;
            // otherwise the characters after the two-character prefix are read as yyyyMMdd, and a
            // failed parse also gives null.
            if (aKey == null || aKey == "__total__" || aKey.Length < 10 || aKey[0] == 'w' || aKey[0] == 'm') return null;
            return DateTime.TryParseExact(aKey.Substring(2), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? (DateTime?)d : null;
        }

        /// <summary>The day span a cell's own drilldown covers, and how to say it.</summary>
        public (DateTime? OnLead, DateTime From, DateTime To, string Caption) Scope(string aKey)
        {
            // For the total column, or before any search, the span is the data's From and To, or
            // today to tomorrow when there is no data.
            if (aKey == null || aKey == "__total__" || _data == null)
                return (null, _data?.From ?? DateTime.Today, _data?.To ?? DateTime.Today.AddDays(1), T.Get("lbltotal"));
            // Month keys hold yyyyMM and other keys yyyyMMdd after the prefix; unlike DayOf, a
            // malformed key throws here.
            DateTime lStart = DateTime.ParseExact(aKey.Substring(2), aKey[0] == 'm' ? "yyyyMM" : "yyyyMMdd", CultureInfo.InvariantCulture);
            switch (aKey[0])
            {
                // Each To is exclusive: one month, seven days or one day after the start; only day
                // keys set OnLead.
                case 'm': return (null, lStart, lStart.AddMonths(1), lStart.ToString("MMMM yyyy"));
                case 'w':
                    int lWeek = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(lStart, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                    return (null, lStart, lStart.AddDays(7), T.Get("lblWeekShort") + lWeek + " (" + lStart.ToString("dd-MM-yyyy") + ")");
                default: return (lStart, lStart, lStart.AddDays(1), lStart.ToString("dd-MM-yyyy"));
            }
        }

        /// <summary>
        /// Returns null until a search has produced data.
        /// </summary>
        public byte[] Pdf() => _data == null ? null : new SalesTimelineReport(User).RenderPdf(_data);
    }
}
