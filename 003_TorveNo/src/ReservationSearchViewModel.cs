/*
 * Searches reservations and waiting-list items and deletes them in bulk. The constructor fills the
 * choice lists and tick sources, builds id-to-name maps from them and then sets default filters.
 * PrepareQuery turns the current filter state into a list of key, value and operator filters. It
 * returns a function that runs the query, maps each DataRow through ToRow, and keeps only rows
 * whose member passes the filter-on-filter set. Delete confirms, loads the selected reservations
 * first, may ask about return visits, and then removes the rows one by one through the base bulk
 * runner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Zoeken naar reservaties en wachtlijstitems; verwijderen kan in bulk.
    /// </summary>
    public class ReservationSearchViewModel : SearchViewModelBase<ReservationSearchRow>
    {
        /// <summary>
        /// Id-to-name maps that ToRow uses to fill Room, Employee and Calendar; they are built
        /// once, in the constructor.
        /// </summary>
        private readonly Dictionary<int, string> _rooms;
        private readonly Dictionary<int, string> _employees;
        private readonly Dictionary<int, string> _calendars;

        public ReservationSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // The first entry is the default that ClearFilters picks, and its string Id becomes
            // the filter key in PrepareQuery.
            NumberKinds = new List<SearchChoice>
            {
                new SearchChoice { Id = "MEMBERID", Text = T.Get("lblmemberid") },
                new SearchChoice { Id = "ORDERID", Text = T.Get("lblorderno") },
            };
            // The null-Id entry means no presence filter, because PrepareQuery adds PRESENT only
            // when the Id is an int: 1 for present, 0 for absent.
            PresentChoices = new List<SearchChoice>
            {
                new SearchChoice { Id = null, Text = string.Empty },
                new SearchChoice { Id = 1, Text = T.Get("lblPresent2") },
                new SearchChoice { Id = 0, Text = T.Get("lblabsent") },
            };
            // Ids 3 and 4 are sent as the TYPES filter; ClearFilters ticks only 3, so a fresh
            // search shows reservations without waiting-list items.
            TypeItems.Add(new MultiSelectItem { Id = 3, Text = T.Get("btnReservation") });
            TypeItems.Add(new MultiSelectItem { Id = 4, Text = T.Get("lblWaitList") });
            if (aUser != null)
            {
                CalendarItems = SearchSources.CalendarGroups(aUser);
                RoomItems = SearchSources.Rooms(aUser);
                EmployeeItems = SearchSources.Employees(aUser);
            }
            // The maps are built after the sources are filled; with a null user the item lists
            // stay as their empty initial collections.
            _rooms = SearchSources.Names(RoomItems);
            _employees = SearchSources.Names(EmployeeItems);
            _calendars = SearchSources.Names(CalendarItems);
            // This must run last, because ClearFilters indexes NumberKinds[0] and
            // PresentChoices[0] and reads the TypeItems ids.
            ClearFilters();
        }

        public override string Title => T.Get("btnSearch") + " " + T.Get("lblreservations");
        public override string ExportName => T.Get("lblReservations");
        /// <summary>
        /// This is false when there is no current employee.
        /// </summary>
        protected override bool ExcelAllowed => Emp?.AllowExportPlanner == true;

        /// <summary>Verwijderen kan alleen met schrijfrecht op de planner.</summary>
        public bool CanDelete => HasRows && Emp?.AllowPlannerUpdate == true;

        public List<SearchChoice> NumberKinds { get; }
        public List<SearchChoice> PresentChoices { get; }

        #region Filters
        private SearchChoice _numberKind;
        public SearchChoice NumberKind { get => _numberKind; set => Set(ref _numberKind, value); }

        private string _number = "";
        /// <summary>
        /// The text setters turn null into "", so PrepareQuery can parse and Trim without null
        /// checks.
        /// </summary>
        public string Number { get => _number; set => Set(ref _number, value ?? ""); }

        private string _description = "";
        public string Description { get => _description; set => Set(ref _description, value ?? ""); }

        private SearchChoice _present;
        public SearchChoice Present { get => _present; set => Set(ref _present, value); }

        private string _timeMode = "";
        public string TimeMode { get => _timeMode; set => Set(ref _timeMode, value ?? ""); }

        private string _timeFrom = "";
        public string TimeFrom { get => _timeFrom; set => Set(ref _timeFrom, value ?? ""); }

        private string _timeTo = "";
        public string TimeTo { get => _timeTo; set => Set(ref _timeTo, value ?? ""); }

        private bool _cancelled;
        public bool Cancelled { get => _cancelled; set => Set(ref _cancelled, value); }

        public ObservableCollection<MultiSelectItem> CalendarItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> RoomItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> EmployeeItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> WeekdayItems { get; } = SearchSources.Weekdays();
        public ObservableCollection<MultiSelectItem> TypeItems { get; } = new ObservableCollection<MultiSelectItem>();

        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.Today);

        public SearchFilterOnFilter FilterOnFilter { get; } = new SearchFilterOnFilter()
            .Add(1, "chkmemberfilter", "Ledenfilter", SearchMemberSource.Members, false)
            .Add(2, "chkmembersubfilter", "Abonnementenfilter", SearchMemberSource.Subscriptions, false);

        public override void ClearFilters()
        {
            Number = Description = TimeMode = TimeFrom = TimeTo = string.Empty;
            Cancelled = false;
            NumberKind = NumberKinds[0];
            Present = PresentChoices[0];
            FilterOnFilter.Clear();
            Untick(CalendarItems, RoomItems, EmployeeItems, WeekdayItems);
            // TypeItems are not simply unticked but reset to reservations only; the cast assumes
            // every Id here is an int.
            foreach (MultiSelectItem item in TypeItems)
                item.IsChecked = (int)item.Id == 3;
            Period.Reset();
        }
        #endregion

        #region Query
        protected override Func<IEnumerable<ReservationSearchRow>> PrepareQuery()
        {
            List<FilterKeyValueOperator> lFilter = new List<FilterKeyValueOperator>();

            // Only a positive integer counts, so "0", "-5" or "abc" add no filter. The key falls
            // back to MEMBERID when no kind is chosen or its Id is not a string.
            if (int.TryParse(_number, out int lNumber) && lNumber > 0)
                lFilter.Add(new FilterKeyValueOperator(_numberKind?.Id as string ?? "MEMBERID", lNumber, FilterOperatorType.Equals));

            // Each tick list adds an In filter only when InList returns a non-null value.
            string lCalendars = InList(CalendarItems);
            if (lCalendars != null) lFilter.Add(new FilterKeyValueOperator("CALGROUPID", lCalendars, FilterOperatorType.In));
            string lRooms = InList(RoomItems);
            if (lRooms != null) lFilter.Add(new FilterKeyValueOperator("ROOMID", lRooms, FilterOperatorType.In));
            string lEmployees = InList(EmployeeItems);
            if (lEmployees != null) lFilter.Add(new FilterKeyValueOperator("EMPID", lEmployees, FilterOperatorType.In));
            string lWeekdays = InList(WeekdayItems);
            if (lWeekdays != null) lFilter.Add(new FilterKeyValueOperator("WEEKDAY", lWeekdays, FilterOperatorType.In));
            string lTypes = InList(TypeItems);
            if (lTypes != null) lFilter.Add(new FilterKeyValueOperator("TYPES", lTypes, FilterOperatorType.In));

            // Whitespace-only text adds no filter, and the sent value is trimmed.
            if (_description.Trim().Length > 0)
                lFilter.Add(new FilterKeyValueOperator("DESCRIPTION", _description.Trim(), FilterOperatorType.Like));
            if (_present?.Id is int lPresent)
                lFilter.Add(new FilterKeyValueOperator("PRESENT", lPresent, FilterOperatorType.Equals));
            // Unlike the other filters, CANCELLED is always sent, as 1 or 0.
            lFilter.Add(new FilterKeyValueOperator("CANCELLED", _cancelled ? 1 : 0, FilterOperatorType.Equals));

            AddTime(lFilter, _timeMode, _timeFrom, _timeTo);
            AddPeriod(lFilter, "START", Period);

            // The user, the filter list and the member set are captured now, so changing the
            // filters after this point does not alter the returned query. Keep matches each mapped
            // row's MemberId against the set.
            ConnectedUser lUser = User;
            HashSet<int> lOnly = FilterOnFilter.MemberSet(lUser);
            return () => SearchFilterOnFilter.Keep(SearchQueries.Reservations(lUser, lFilter).Rows.Cast<DataRow>().Select(ToRow), lOnly, r => r.MemberId).ToList();
        }

        /// <summary>
        /// The key pairs the type with the Id, so a reservation and a waiting-list item with the
        /// same Id count as different rows.
        /// </summary>
        protected override object KeyOf(ReservationSearchRow r) => (r.IsWaitingList, r.Id);

        /// <summary>
        /// Rows are ordered by start, then description, then booking time; rows with a null Start
        /// sort first.
        /// </summary>
        protected override IEnumerable<ReservationSearchRow> Sort(IEnumerable<ReservationSearchRow> aRows)
            => aRows.OrderBy(r => r.Start).ThenBy(r => r.Description).ThenBy(r => r.BookedOn);

        /// <summary>
        /// CanDelete depends on HasRows, so it is raised again whenever the count changes.
        /// </summary>
        protected override void OnCountChanged(IList<ReservationSearchRow> aSelected)
            => OnPropertyChanged(nameof(CanDelete));

        /// <summary>
        /// Het aantal mensen: wat een reservatie geboekt heeft, niet de rijen in de lijst.
        /// </summary>
        protected override string Totals(IList<ReservationSearchRow> aSelected)
        {
            // The total uses the selection when there is one, otherwise all rows. A missing
            // Quantity counts as one person, so quantities 2, null and 3 give 6. The duration part
            // is added only for a selection.
            IList<ReservationSearchRow> lRows = aSelected.Count > 0 ? aSelected : Rows;
            int lPeople = lRows.Sum(r => r.Quantity ?? 1);

            return "  •  " + lPeople.ToString() + " " + ClubUtilities.ResolvePlural(T.Get("lblreservations"), lPeople) +
                (aSelected.Count > 0 ? "  •  " + CalendarSearchViewModel.Duration(aSelected.Select(r => (r.Start, r.Stop))) : string.Empty);
        }

        /// <summary>
        /// This cache is shared by all instances and guarded by the lock. A failed load is stored
        /// as null, so it is not retried.
        /// </summary>
        private static readonly Dictionary<string, ImageSource> _icons = new Dictionary<string, ImageSource>();

        /// <summary>
        /// Maps a log type to a cached icon; types not listed in the switch get no icon.
        /// </summary>
        private static ImageSource Icon(int aLogType)
        {
            string lIcon;
            switch (aLogType)
            {
                case 0: lIcon = "man_16.png"; break;
                case 1: lIcon = "SMS16-check.png"; break;
                case 4: case 7: case 8: lIcon = "internet.ico"; break;
                case 3: lIcon = "Computer.ico"; break;
                case 5: case 9: lIcon = "pots_small.ico"; break;
                case 6: lIcon = "MyClubApp.png"; break;
                default: return null;
            }
            lock (_icons)
            {
                if (!_icons.TryGetValue(lIcon, out ImageSource lSource))
                {
                    try { lSource = AppIcons.Source("Search/" + lIcon); }
                    catch { lSource = null; }
                    _icons[lIcon] = lSource;
                }
                return lSource;
            }
        }

        private ReservationSearchRow ToRow(DataRow r)
        {
            // Missing ids fall back to 0, and an id not found in the name maps gives an empty
            // name.
            int lType = SearchRowValues.I(r, "log_type") ?? 0;
            int lRoom = SearchRowValues.I(r, "room_id") ?? 0;
            int lEmployee = SearchRowValues.I(r, "cal_emp_id") ?? 0;
            int lCalendar = SearchRowValues.I(r, "cal_group_id") ?? 0;
            // Order, member and invoice ids that are missing or not positive become null, because
            // the lifted comparison null > 0 is false.
            int? lOrderId = SearchRowValues.I(r, "web_order_id");
            int? lMember = SearchRowValues.I(r, "member_id");
            int? lInvoice = SearchRowValues.I(r, "invoice_id");

            // Refunded, Confirmation and ReminderSent are true when their date column is present,
            // not from a flag column.
            return new ReservationSearchRow
            {
                Id = SearchRowValues.I(r, "set_sequence_no") ?? 0,
                LogType = lType,
                CalId = SearchRowValues.I(r, "cal_id") ?? 0,
                LogIcon = Icon(lType),
                OrderId = lOrderId > 0 ? lOrderId : (int?)null,
                MemberId = lMember > 0 ? lMember : (int?)null,
                Name = SearchRowValues.S(r, "name"),
                Quantity = SearchRowValues.I(r, "quantity"),
                Cancelled = SearchRowValues.B(r, "cancelled"),
                Present = SearchRowValues.B(r, "present"),
                Description = SearchRowValues.S(r, "cal_description"),
                Room = _rooms.TryGetValue(lRoom, out string lRoomName) ? lRoomName : string.Empty,
                Employee = _employees.TryGetValue(lEmployee, out string lEmployeeName) ? lEmployeeName : string.Empty,
                Start = SearchRowValues.D(r, "start_date"),
                Stop = SearchRowValues.D(r, "stop_date"),
                BookedOn = SearchRowValues.D(r, "booked_on"),
                CancelledOn = SearchRowValues.D(r, "cancelled_on"),
                CancelReason = SearchRowValues.I(r, "cancel_reason_id"),
                Cost = SearchRowValues.MN(r, "cost"),
                PriceCategory = SearchRowValues.S(r, "set_price_description"),
                AmountCharged = SearchRowValues.MN(r, "amount_charged"),
                AmountRefunded = SearchRowValues.MN(r, "amount_refunded"),
                Refunded = SearchRowValues.D(r, "refunded") != null,
                Points = SearchRowValues.MN(r, "points"),
                TicketPrinted = SearchRowValues.B(r, "ticket_printed"),
                BookingStatus = SearchRowValues.S(r, "booking_status"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
                Confirmation = SearchRowValues.D(r, "confirmation") != null,
                ReminderSent = SearchRowValues.D(r, "reminder_sent") != null,
                Calendar = _calendars.TryGetValue(lCalendar, out string lCalendarName) ? lCalendarName : string.Empty,
                PopupAnswer = SearchRowValues.S(r, "popup_answer"),
                InvoiceId = lInvoice > 0 ? lInvoice : (int?)null,
                Note = SearchRowValues.S(r, "note"),
            };
        }
        #endregion

        #region Verwijderen
        /// <summary>
        /// The callback returns null to cancel the delete, otherwise the yes or no answer about
        /// return visits.
        /// </summary>
        public Func<string, bool?> AskReturnVisits { get; set; }

        public async Task Delete(IList<ReservationSearchRow> aRows)
        {
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            // The delete goes ahead only on an explicit true; a missing Ask callback cancels it.
            if (Ask?.Invoke(T.Get("msgAskDelRecords")) != true) return;

            bool lReturnVisits = false;
            Dictionary<int, Reservation> lReservations = new Dictionary<int, Reservation>();
            // Only reservations are loaded up front. A row that throws BLException stays out of
            // the map, so later it is removed from the list without a delete call.
            foreach (ReservationSearchRow r in aRows.Where(x => !x.IsWaitingList))
            {
                try { lReservations[r.Id] = new Reservation(User, r.Id); }
                catch (BLException) { /* geen reservatie meer, de rij is verouderd */ }
            }

            // An empty question skips the prompt and keeps lReturnVisits false. A null answer
            // cancels the whole delete before anything is removed.
            string lQuestion = ReservationDeleteQuestion.For(User, lReservations.Values);
            if (lQuestion.Length > 0)
            {
                bool? lAnswer = AskReturnVisits?.Invoke(lQuestion);
                if (lAnswer == null) return;
                lReturnVisits = lAnswer.Value;
            }

            string lBy = User.CurrentEmployee?.FullName;
            // Each row is deleted and then removed from Rows. On an exception a warning with the
            // row Id is shown and the row stays in the list. The callback returns true for every
            // row, failed ones included.
            await RunBulkAsync(T.Or("lblRemoveRes", "Reservatie verwijderen"), aRows.ToList(), r =>
            {
                try
                {
                    if (r.IsWaitingList)
                        new WaitingListItem(User, r.Id).Delete(lBy, ReservationDeleteSource.Desktop);
                    else if (lReservations.TryGetValue(r.Id, out Reservation lReservation))
                        lReservation.Delete(lBy, ReservationDeleteSource.Desktop, lReturnVisits);
                    Rows.Remove(r);
                }
                catch (Exception ex)
                {
                    Warn?.Invoke($"{r.Id}: {ex.Message}");
                }
                return true;
            });
            // An empty selection refreshes the totals as if nothing were selected.
            UpdateCount(new List<ReservationSearchRow>());
        }
        #endregion
    }
}
