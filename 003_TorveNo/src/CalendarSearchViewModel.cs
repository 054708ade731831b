/*
 * Collects calendar search filters, turns them into a list of key/value/operator filters and
 * returns a deferred query whose data rows become CalendarSearchRow objects. Room and employee
 * names are looked up in dictionaries built once in the constructor from the pick lists. The base
 * class runs the query, then uses KeyOf, Sort, Totals and OnCountChanged to order rows and show
 * the selection. Delete asks for confirmation and then walks the chosen rows in bulk, skipping
 * items that have invoiced sale lines.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorveNo
{
    /// <summary>Search items in the calendar (planned appointments/courses).</summary>
    public class CalendarSearchViewModel : SearchViewModelBase<CalendarSearchRow>
    {
        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.Today);
        /// <summary>
        /// These three lists start empty and are replaced in the constructor only when a user is
        /// given.
        /// </summary>
        public ObservableCollection<MultiSelectItem> CalendarItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> RoomItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> EmployeeItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> WeekdayItems { get; } = SearchSources.Weekdays();
        public List<SearchChoice> ReservationChoices { get; } = SearchChoice.YesNo("lblYes", "lblNo");

        /// <summary>
        /// These are filled once in the constructor and read by ToRow, so ticking or refilling the
        /// lists later does not change them.
        /// </summary>
        private readonly Dictionary<int, string> _rooms;
        private readonly Dictionary<int, string> _employees;

        private string _description = "";
        private string _note = "";
        private SearchChoice _reservations;
        private string _timeMode = "";
        private string _timeFrom = "";
        private string _timeTo = "";
        private bool _cancelled;

        public CalendarSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            if (aUser != null)
            {
                // With a null user the lists stay empty, so both name maps are empty and every row
                // gets an empty room and employee name.
                CalendarItems = SearchSources.CalendarGroups(aUser);
                RoomItems = SearchSources.Rooms(aUser);
                EmployeeItems = SearchSources.Employees(aUser, null);
            }
            _rooms = SearchSources.Names(RoomItems);
            _employees = SearchSources.Names(EmployeeItems);
            // ClearFilters runs last so every filter starts at its default, including the first
            // reservation choice.
            ClearFilters();
        }

        public override string Title => T.Get("btnSearch") + " " + T.Get("lblCalendarItems");
        public override string ExportName => T.Get("lblCalendarItems");
        protected override bool ExcelAllowed => Emp?.AllowExportPlanner ?? false;

        /// <summary>
        /// OnCountChanged raises a change for this property, so the delete command follows the
        /// selection.
        /// </summary>
        public bool CanDelete => HasRows && (Emp?.AllowPlannerDelete ?? false);

        public SearchChoice Reservations { get => _reservations; set => Set(ref _reservations, value); }
        /// <summary>
        /// The text setters turn null into an empty string, so PrepareQuery can call Trim without a
        /// null check.
        /// </summary>
        public string Description { get => _description; set => Set(ref _description, value ?? ""); }
        public string Note { get => _note; set => Set(ref _note, value ?? ""); }
        public string TimeMode { get => _timeMode; set => Set(ref _timeMode, value ?? ""); }
        public string TimeFrom { get => _timeFrom; set => Set(ref _timeFrom, value ?? ""); }
        public string TimeTo { get => _timeTo; set => Set(ref _timeTo, value ?? ""); }
        public bool Cancelled { get => _cancelled; set => Set(ref _cancelled, value); }

        public override void ClearFilters()
        {
            Description = Note = TimeMode = TimeFrom = TimeTo = string.Empty;
            Cancelled = false;
            Reservations = ReservationChoices[0];
            Untick(CalendarItems, RoomItems, EmployeeItems, WeekdayItems);
            Period.Reset();
        }

        protected override Func<IEnumerable<CalendarSearchRow>> PrepareQuery()
        {
            var lFilters = new List<FilterKeyValueOperator>();
            // Text filters match anywhere in the field: a Description of "  yoga " becomes the
            // Like pattern "%yoga%".
            if (_description.Trim().Length > 0) lFilters.Add(new FilterKeyValueOperator("DESCRIPTION", "%" + _description.Trim() + "%", FilterOperatorType.Like));
            if (_note.Trim().Length > 0) lFilters.Add(new FilterKeyValueOperator("NOTE", "%" + _note.Trim() + "%", FilterOperatorType.Like));
            // InList returning null fails the string pattern, so a list with nothing ticked adds
            // no filter at all.
            if (InList(CalendarItems) is string lGroups) lFilters.Add(new FilterKeyValueOperator("CALGROUPID", lGroups, FilterOperatorType.In));
            if (InList(RoomItems) is string lRooms) lFilters.Add(new FilterKeyValueOperator("ROOMID", lRooms, FilterOperatorType.In));
            if (InList(EmployeeItems) is string lEmployees) lFilters.Add(new FilterKeyValueOperator("EMPID", lEmployees, FilterOperatorType.In));
            if (InList(WeekdayItems) is string lDays) lFilters.Add(new FilterKeyValueOperator("WEEKDAY", lDays, FilterOperatorType.In));
            // The reservation filter is added only when the chosen item's Id is an int.
            if (_reservations?.Id is int lRes) lFilters.Add(new FilterKeyValueOperator("HASRESERVATIONS", lRes, FilterOperatorType.Equals));
            // CANCELLED is always filtered, so leaving the box unticked returns only items that
            // are not cancelled.
            lFilters.Add(new FilterKeyValueOperator("CANCELLED", _cancelled ? 1 : 0, FilterOperatorType.Equals));
            AddTime(lFilters, _timeMode, _timeFrom, _timeTo);
            AddPeriod(lFilters, "START", Period);

            // User is copied to a local so the deferred query runs for the user and the filters
            // present when it was prepared.
            var lUser = User;
            return () => SearchQueries.CalendarItems(lUser, lFilters).Rows.Cast<System.Data.DataRow>().Select(ToRow).ToList();
        }

        protected override object KeyOf(CalendarSearchRow r) => r.Id;
        /// <summary>
        /// OrderBy places rows with a null Start before all dated rows.
        /// </summary>
        protected override IEnumerable<CalendarSearchRow> Sort(IEnumerable<CalendarSearchRow> aRows) => aRows.OrderBy(r => r.Start);
        protected override void OnCountChanged(IList<CalendarSearchRow> aSelected) => OnPropertyChanged(nameof(CanDelete));

        /// <summary>
        /// The duration text is added only when at least one row is selected.
        /// </summary>
        protected override string Totals(IList<CalendarSearchRow> aSelected) =>
            aSelected.Count > 0 ? "  •  " + Duration(aSelected.Select(r => (r.Start, r.Stop))) : string.Empty;

        /// <summary>Total duration over the given periods (days + hours + minutes).</summary>
        public static string Duration(IEnumerable<(DateTime? Start, DateTime? Stop)> aItems)
        {
            TimeSpan lTotal = TimeSpan.Zero;
            foreach (var lItem in aItems)
            {
                // Rows missing either date, or whose stop is not after the start, add nothing to
                // the total.
                if (lItem.Start.HasValue && lItem.Stop.HasValue && lItem.Stop.Value > lItem.Start.Value)
                    lTotal += lItem.Stop.Value - lItem.Start.Value;
            }
            string lResult = string.Empty;
            // The days part is left out when it is zero. For example, 26 h 30 min in total gives
            // Days 1, Hours 2, Minutes 30, so the output is "1 days 2 hours 30 min." with
            // pluralised labels.
            if (lTotal.Days > 0) lResult += lTotal.Days.ToString() + " " + ClubUtilities.ResolvePlural(T.Get("lbldays"), lTotal.Days) + " ";
            return lResult + lTotal.Hours.ToString() + " " + ClubUtilities.ResolvePlural(T.Get("msgHoursAbbrevation"), lTotal.Hours) + " " + lTotal.Minutes.ToString() + " min.";
        }

        private CalendarSearchRow ToRow(System.Data.DataRow r)
        {
            // A missing id becomes 0. The name lookup then finds nothing unless 0 is a key, which
            // leaves the name empty.
            int lRoom = SearchRowValues.I(r, "room_id") ?? 0;
            int lEmp = SearchRowValues.I(r, "cal_emp_id") ?? 0;
            return new CalendarSearchRow
            {
                Id = SearchRowValues.I(r, "cal_id") ?? 0,
                Description = SearchRowValues.S(r, "cal_description"),
                ProgramId = SearchRowValues.S(r, "plan_set_id"),
                Room = _rooms.TryGetValue(lRoom, out var lRoomName) ? lRoomName : string.Empty,
                Employee = _employees.TryGetValue(lEmp, out var lEmpName) ? lEmpName : string.Empty,
                EmployeeId = lEmp,
                Start = SearchRowValues.D(r, "start_date"),
                Stop = SearchRowValues.D(r, "stop_date"),
                MaxItems = SearchRowValues.I(r, "max_items"),
                Booked = SearchRowValues.I(r, "booked_items"),
                Cancelled = SearchRowValues.B(r, "cancelled"),
                Cost = SearchRowValues.MN(r, "cost"),
                Private = SearchRowValues.B(r, "private"),
                Note = SearchRowValues.S(r, "cal_note"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
            };
        }

        /// <summary>Delete the ticked/selected calendar items.</summary>
        public async Task Delete(IList<CalendarSearchRow> aRows)
        {
            // An empty selection only shows a warning and deletes nothing.
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            // If no Ask handler is attached, the result is treated as a refusal and nothing is
            // deleted.
            if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
            string lBy = Emp?.FullName ?? string.Empty;
            // A copy of the rows is walked, so the list being iterated stays separate from Rows,
            // which the callback changes.
            await RunBulkAsync(T.Or("btnRemove", "Verwijderen"), aRows.ToList(), r =>
            {
                try
                {
                    var lItem = new CalendarItem(User, r.Id, 0);
                    // Items that have invoiced sale lines are reported by description and start
                    // time and are left undeleted.
                    if (lItem.HasInvoicedSaleLines) { Warn?.Invoke($"{r.Description} ({r.Start:dd/MM/yyyy HH:mm}): " + T.Or("msgposlineinvoicedreadonly", "gefactureerd")); return true; }
                    // A row leaves the grid only when the business object reports that it was
                    // deleted.
                    if (lItem.Delete(lBy)) Rows.Remove(r);
                }
                catch (Exception e) { Warn?.Invoke($"{r.Id}: {e.Message}"); }
                // True is returned for every row, whether it was deleted, skipped or failed.
                // Failures are reported only through Warn.
                return true;
            });
            // After the bulk run the count is refreshed with an empty selection.
            UpdateCount(new List<CalendarSearchRow>());
        }
    }
}
