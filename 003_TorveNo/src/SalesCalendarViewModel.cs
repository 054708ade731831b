/*
 * Drives the sales planner: it opens a club's sales calendar, builds one column per resource,
 * tracks the current view and first date, and turns each loaded range into blocks, shift bands and
 * captions. OpenAsync must complete before LoadAsync does anything, because LoadAsync returns
 * false while Calendar is null. Both do their slow work inside Task.Run on captured values and
 * assign the results to properties after the await. A generation counter makes sure only the
 * newest load writes Blocks, Shifts, Captions and IsBusy. Block and roster building are delegated
 * to static helpers on PlannerCalendarViewModel, sharing the same rules as that planner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Sales = Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
    /// <summary>
    /// The sales planner screen's data side: a club's sales calendar, its resource columns and the
    /// blocks, shift bands and captions of the visible range, drawn on the planner's surface.
    /// </summary>
    internal sealed class SalesCalendarViewModel : ObservableObject
    {
        private readonly ConnectedUser _user;
        private readonly SalesCalendarFeed _feed;
        /// <summary>
        /// Raised by every LoadAsync call; a load whose number is no longer current discards its
        /// data and leaves IsBusy alone.
        /// </summary>
        private int _generation;
        private bool _isPicking;
        private bool _isBusy;
        private string _title = string.Empty;
        private PlannerView _view = PlannerView.Week;
        private DateTime _firstDate = DateTime.Today;
        private string _pickTitle = string.Empty;

        public List<PlannerResource> Resources { get; private set; } = new List<PlannerResource>();
        public List<PlannerBlock> Blocks { get; private set; } = new List<PlannerBlock>();
        public List<PlannerShiftBand> Shifts { get; private set; } = new List<PlannerShiftBand>();
        public List<PlannerCaption> Captions { get; private set; } = new List<PlannerCaption>();

        public SalesCalendarViewModel(ConnectedUser aUser)
        {
            _user = aUser;
            // The feed is created per view model from the same user and does all calendar reads
            // and writes here.
            _feed = new SalesCalendarFeed(aUser);
        }

        // -------------------------------------------------------------------------

        public ConnectedUser User => _user;
        public SalesCalendarFeed Feed => _feed;
        public Employee Employee => _user?.CurrentEmployee;

        /// <summary>
        /// The club whose sales data is on screen: in the head-office view (OwnerClubId) the club
        /// being viewed, else the user's current club.
        /// </summary>
        public int ClubId => OwnerClubId > 0 ? OwnerClubId : (_user?.CurrentClub?.Id ?? 0);

        /// <summary>
        /// Any positive value overrides the user's own club in ClubId; zero or a negative value
        /// falls back, and with no current club ClubId becomes 0.
        /// </summary>
        public int OwnerClubId { get; set; }

        public string EmployeeName => Employee?.FullName ?? string.Empty;

        public Sales.Calendar Calendar {get; private set;}
        public CalendarGroup Linked {get; private set;}
        public string Title { get => _title; private set => Set(ref _title, value); }

        public PlannerView View
        {
            get => _view;
            private set
            {
                // When Set reports a change, the properties computed from the view are announced
                // too, since they have no backing fields of their own.
                if (Set(ref _view, value))
                {
                    OnPropertyChanged(nameof(PeriodText));
                    OnPropertyChanged(nameof(CanToday));
                }
            }
        }

        public DateTime FirstDate
        {
            get => _firstDate;
            private set
            {
                // PeriodText, CanToday and DateTitle all derive from the first date, so each
                // change must announce them.
                if (Set(ref _firstDate, value))
                {
                    OnPropertyChanged(nameof(PeriodText));
                    OnPropertyChanged(nameof(CanToday));
                    OnPropertyChanged(nameof(DateTitle));
                }
            }
        }

        /// <summary>Sale-pick mode, the sales twin of PlannerCalendarViewModel.IsPicking.</summary>
        public bool IsPicking
        {
            get => _isPicking;
            set => Set(ref _isPicking, value);
        }

        /// <summary>The title shown while picking.</summary>
        public string PickTitle
        {
            get => _pickTitle;
            // Null is stored as an empty string, so the bound title never becomes null.
            set => Set(ref _pickTitle, value ?? string.Empty);
        }

        /// <summary>The first date written out in full, starting with a capital.</summary>
        public string DateTitle
        {
            get
            {
                string lDate = FirstDate.ToString("dddd d MMMM yyyy");
                // Day names may come out lower-case in the current culture, so only the first
                // letter is raised, e.g. a date starting with "maandag" starts with "Maandag"; an
                // empty result is returned unchanged.
                return lDate.Length > 0 ? char.ToUpper(lDate[0]) + lDate.Substring(1) : lDate;
            }
        }

        public bool IsBusy { get => _isBusy; private set => Set(ref _isBusy, value); }

        // -------------------------------------------------------------------------

        /// <summary>Whether the loaded range carries shifts or absences.</summary>
        public bool UseShiftBands { get; private set; }

        /// <summary>The slot resolution in minutes; 15 until the feed's calendar says otherwise.</summary>
        public int Resolution => Math.Max(1, Calendar?.SlotMinutes ?? 15);

        /// <summary>
        /// Without a calendar the working day defaults to 08:00 and ends at 22:00.
        /// </summary>
        public TimeSpan WorkBegin => Calendar != null
            ? new TimeSpan(Calendar.StartHour, Calendar.StartMinute, 0)
            : TimeSpan.FromHours(8);

        public TimeSpan WorkEnd => Calendar != null
            ? new TimeSpan(Calendar.StopHour, Calendar.StopMinute, 0)
            : TimeSpan.FromHours(22);

        /// <summary>Month shown as four rows × seven columns.</summary>
        public int Weeks => 4;

        /// <summary>
        /// Week gives 7 days, Month 4 × 7 = 28, and Day, Scheduler and any other view 1.
        /// </summary>
        public int VisibleDays => View == PlannerView.Week ? 7
            : View == PlannerView.Month ? Weeks * 7
            : 1;

        public string PeriodText
        {
            get
            {
                var lCulture = System.Globalization.CultureInfo.CurrentCulture;
                if (View == PlannerView.Week || View == PlannerView.Month)
                {
                    var lLast = FirstDate.AddDays(VisibleDays - 1);
                    // The start year is written only when the range crosses New Year; otherwise
                    // just the end carries it.
                    return FirstDate.Year != lLast.Year
                        ? FirstDate.ToString("d MMMM yyyy", lCulture) + " – " + lLast.ToString("d MMMM yyyy", lCulture)
                        : FirstDate.ToString("d MMMM", lCulture) + " – " + lLast.ToString("d MMMM yyyy", lCulture);
                }
                return FirstDate.ToString("dddd d MMMM yyyy", lCulture);
            }
        }

        /// <summary>
        /// Week and month views always allow the button; day and scheduler views allow it only when
        /// they are not already on today.
        /// </summary>
        public bool CanToday => (View != PlannerView.Day && View != PlannerView.Scheduler) || FirstDate != DateTime.Today;

        // -------------------------------------------------------------------------

        /// <summary>
        /// Resolve the calendar for this club and build the resource columns, off the UI thread.
        /// </summary>
        public async Task OpenAsync(DateTime aAround)
        {
            // Club id and name are read before Task.Run, so the worker uses the values current at
            // call time.
            int lClub = ClubId;
            string lClubName = _user.CurrentClub?.Description ?? string.Empty;

            var lOpened = await Task.Run(() =>
            {
                Sales.Calendar lCalendar = _feed.GetOrCreate(lClub, lClubName);
                CalendarGroup lLinked = _feed.LinkedGroup(lCalendar);
                // Calendar, linked group and columns come back together, so all three properties
                // are set on the calling context after the await.
                return Tuple.Create(lCalendar, lLinked, BuildResources(lCalendar, lLinked));
            });

            Calendar = lOpened.Item1;
            Linked = lOpened.Item2;
            Resources = lOpened.Item3;

            Title = Calendar.Description.Length > 0 ? Calendar.Description : T.Or("btncalendar", "Kalender");

            // The saved view, else view 2.
            View = PlannerCalendarViewModel.ViewOf(Calendar.View == 0 ? 2 : Calendar.View);
            // View is set first because Snap uses the new view to align the requested date.
            FirstDate = PlannerCalendarViewModel.Snap(View, aAround);
        }

        /// <summary>
        /// One column per employee of the calendar, then the linked calendar's employees or rooms
        /// that are not there yet.
        /// </summary>
        private List<PlannerResource> BuildResources(Sales.Calendar aCalendar, CalendarGroup aLinked)
        {
            // Column order is the list order; ResourceOf returns indexes into this list, and
            // blocks refer to columns by those indexes.
            var lResult = new List<PlannerResource>();

            foreach (Employee lEmployee in aCalendar.Employees)
            {
                var lResource = new PlannerResource {EmployeeId = lEmployee.EmployeeId, Text = lEmployee.FullName};
                try
                {
                    // An image wins over a colour: an employee with an image gets a chip and no
                    // dot. Any failure reading either is swallowed and the column is still added.
                    if (lEmployee.HasImage)
                        lResource.Chip = PlannerCalendarViewModel.Decode(lEmployee.ImageRaw);
                    else if (lEmployee.ColorId != 0)
                        lResource.Dot = System.Windows.Media.Color.FromRgb(
                            lEmployee.Color.R, lEmployee.Color.G, lEmployee.Color.B);
                }
                catch
                {
                }

                // A failed visibility lookup leaves Visible as the new resource had it.
                try { lResource.Visible = aCalendar.CalendarEmployees.get_Visible(lEmployee.EmployeeId); } catch { }
                lResult.Add(lResource);
            }

            if (aLinked != null)
            {
                if (aLinked.EmployeeView)
                {
                    foreach (Employee lEmployee in aLinked.Employees)
                    {
                        // An employee already present as an employee column is skipped, so a
                        // person in both calendars gets one column. Linked employees get a chip
                        // but never a colour dot.
                        if (lResult.Any(x => x.EmployeeId == lEmployee.EmployeeId && x.RoomId == 0))
                            continue;

                        var lResource = new PlannerResource {EmployeeId = lEmployee.EmployeeId,
                            Text = lEmployee.FullName};
                        try
                        {
                            if (lEmployee.HasImage)
                                lResource.Chip = PlannerCalendarViewModel.Decode(lEmployee.ImageRaw);
                        }
                        catch
                        {
                        }
                        try { lResource.Visible = aLinked.CalendarEmployees.GetVisible(lEmployee.EmployeeId); } catch { }
                        lResult.Add(lResource);
                    }
                }
                else
                {
                    foreach (Room lRoom in aLinked.Rooms)
                    {
                        // Skips a room id already added as a room column, so duplicate rooms in
                        // the linked list collapse into one column.
                        if (lResult.Any(x => x.RoomId == lRoom.Id && x.EmployeeId == 0))
                            continue;

                        var lResource = new PlannerResource {RoomId = lRoom.Id, Text = (lRoom.Description ?? string.Empty).Trim()};
                        try { lResource.Visible = aLinked.CalendarRooms.GetVisible(lRoom.Id); } catch { }
                        lResult.Add(lResource);
                    }
                }
            }

            // If every resource is hidden, show them all.
            if (lResult.Count > 0 && lResult.All(r => !r.Visible))
                foreach (PlannerResource lResource in lResult)
                    lResource.Visible = true;

            return lResult;
        }

        // -------------------------------------------------------------------------

        public void SetView(PlannerView aView, DateTime aAround)
        {
            // View goes before FirstDate for the same reason as in OpenAsync: Snap needs the new
            // view.
            View = aView;
            FirstDate = PlannerCalendarViewModel.Snap(aView, aAround);

            // Remember the view on the calendar and in the client settings.
            try
            {
                // The calendar is written back only when the saved view differs, avoiding an
                // Update on every switch; the client setting is set each time.
                if (Calendar != null && Calendar.View != (int)aView)
                {
                    Calendar.View = (int)aView;
                    Calendar.Update();
                }
                var lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                if (lSettings != null)
                    lSettings.SaleCalendarView = (int)aView;
            }
            catch (Exception lEx)
            {
                // A failure to save is only logged; the view change on screen already took effect.
                DebugLog.Warn("saleskalender: weergave bewaren: " + lEx.Message, "SalesCalendar");
            }
        }

        /// <summary>← → : one day in the day and scheduler views, one week otherwise.</summary>
        public void Navigate(int aDirection)
        {
            // No snapping happens here: month view also moves by 7 days, and aDirection scales the
            // step, e.g. −2 in week view goes back 14 days.
            int lStep = View == PlannerView.Day || View == PlannerView.Scheduler ? 1 : 7;
            FirstDate = FirstDate.AddDays(aDirection * lStep);
        }

        public void GoTo(DateTime aDate) => FirstDate = PlannerCalendarViewModel.Snap(View, aDate);

        // -------------------------------------------------------------------------

        /// <summary>
        /// Load the visible range and turn it into blocks.
        ///
        /// A load overtaken by a later one changes nothing and reports false.
        /// </summary>
        public async Task<bool> LoadAsync()
        {
            Sales.Calendar lCalendar = Calendar;
            if (lCalendar == null)
                return false;

            // Example: load A takes generation 1, load B takes 2 before A returns. A then sees 1 ≠
            // 2, returns false and leaves IsBusy set; B applies its data and clears IsBusy.
            int lGen = ++_generation;
            DateTime lFrom = FirstDate;
            // The end is one day past the last visible day, e.g. 7 days after FirstDate in week
            // view.
            DateTime lTo = FirstDate.AddDays(VisibleDays);
            bool lMonthly = View == PlannerView.Month;
            int lClub = ClubId;

            IsBusy = true;
            try
            {
                PlannerFeed lData = await Task.Run(() => _feed.Load(lCalendar, lClub, 0, lFrom, lTo, lMonthly));
                if (lGen != _generation)
                    return false;

                Apply(lData, lFrom, lTo, lMonthly);
                return true;
            }
            finally
            {
                // Also runs when the feed throws; the exception still propagates, but the newest
                // load still clears IsBusy.
                if (lGen == _generation)
                    IsBusy = false;
            }
        }

        private void Apply(PlannerFeed aData, DateTime aFrom, DateTime aTo, bool aMonthly)
        {
            // Outside month view every column is made visible before building, overriding stored
            // visibility and earlier SetResourceVisible calls.
            if (!aMonthly)
                foreach (PlannerResource lResource in Resources)
                {
                    lResource.Visible = true;
                }

            // An unset parameter yields "", which differs from "0", so private specials are shown
            // unless the parameter is exactly "0".
            bool lPrivateSpecial = Param("planner_show_private_special") != "0";
            CalendarGroup lLinked = Linked;

            // Each item's column index comes from ResourceOf; the new list replaces Blocks instead
            // of being merged into it.
            Blocks = aData.Items
                .Select(f => PlannerCalendarViewModel.BuildBlock(f, ResourceOf(f), lLinked, aMonthly,
                    lLinked?.EmployeeView ?? false, lPrivateSpecial, true, _user))
                .ToList();
            foreach (PlannerBlock lBlock in Blocks)
                Tidy(lBlock);

            // An empty but non-null Absences still turns the bands on.
            UseShiftBands = aData.Shifts.Count > 0 || aData.Absences != null;

            // BuildRoster returns fresh lists through out parameters, which replace Shifts and
            // Captions.
            PlannerCalendarViewModel.BuildRoster(aData, Resources, _user, aFrom, aTo,
                out List<PlannerShiftBand> lShifts, out List<PlannerCaption> lCaptions);
            Shifts = lShifts;
            Captions = lCaptions;
        }

        /// <summary>
        /// Sentence-case text somebody typed in capitals, and drop a note that only repeats the title.
        /// </summary>
        private static void Tidy(PlannerBlock aBlock)
        {
            // Example: "TEAM MEETING" becomes "Team meeting"; text with any lower-case letter, no
            // letters at all, or fewer than two characters is kept as it is, apart from trimming.
            string Plain(string s)
            {
                s = (s ?? string.Empty).Trim();
                if (s.Length < 2)
                    return s;
                if (!s.Any(char.IsLetter) || s.Any(char.IsLower))
                    return s;
                string lLower = s.ToLower();
                return char.ToUpper(lLower[0]) + lLower.Substring(1);
            }

            aBlock.Text = Plain(aBlock.Text);
            string lNote = (aBlock.BottomText ?? string.Empty).Trim();
            // The title is tidied first, so a note matching it in any case is cleared. Single-line
            // notes get the same tidying, while notes with a line break are left exactly as typed.
            if (string.Equals(lNote, aBlock.Text, StringComparison.OrdinalIgnoreCase))
                aBlock.BottomText = string.Empty;
            else if (!string.IsNullOrEmpty(aBlock.BottomText) && aBlock.BottomText.IndexOf('\n') < 0)
                aBlock.BottomText = Plain(aBlock.BottomText);
        }

        private int ResourceOf(PlannerFeedItem f)
        {
            bool lByEmployee;
            // Sale steps follow the linked calendar's mode, calendar items carry their own flag,
            // and every other kind is placed by employee.
            switch (f.Kind)
            {
                case PlannerFeedKind.SaleStep:
                    lByEmployee = Linked?.EmployeeView ?? false;
                    break;
                case PlannerFeedKind.SalesCalendarItem:
                    lByEmployee = f.SourceEmployeeView;
                    break;
                default:
                    lByEmployee = true;
                    break;
            }

            int lIndex = lByEmployee
                ? (f.EmployeeId.HasValue
                    ? Resources.FindIndex(r => r.EmployeeId == f.EmployeeId.Value && r.RoomId == 0)
                    : -1)
                : Resources.FindIndex(r => r.RoomId == f.RoomId && r.EmployeeId == 0);
            // An item with no EmployeeId in employee mode, or with no matching column, lands in
            // column 0; an empty Resources list also gives 0.
            return Math.Max(0, lIndex);
        }

        /// <summary>A user parameter, "" where unset.</summary>
        public string Param(string aName)
        {
            // A null value and any exception both come back as "".
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// aIndex must be a valid index into Resources; otherwise the list indexer throws.
        /// </summary>
        public void SetResourceVisible(int aIndex, bool aVisible) => Resources[aIndex].Visible = aVisible;
    }
}
