/*
 * Builds the view model for a leads dashboard: six fixed LeadColumnVm columns, an employee list, a
 * source list and month counters. RefreshAsync copies the current selection into locals and runs
 * the dashboard feed and the month and sign-up counts on a background task. It then turns each
 * feed card into a LeadCardVm for its column, joined by sale id to the feed rows for contact and
 * source data. Search and source filters go to every column through ApplyFilter without reloading,
 * while choosing an employee starts a new load. Column visibility and the finished-column period
 * come from ClientSettings through ApplyColumnSettings.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.Logon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Leads dashboard, Trainer Planning patroon: employee header + topbar
    /// + gegroepeerde LeadColumnVms. Presentatie-overlay: de kaarten komen
    /// uit SaleDashboards (dezelfde feed/bron als de POC).
    /// </summary>
    public class SalesDashboardViewModel : ObservableObject
    {
        private readonly ConnectedUser _user;
        private readonly Drabezo.TorveNo.Logon.ClientSettings _settings;
        /// <summary>
        /// Re-entrancy guard for RefreshAsync; a call made while it is true returns at once and is
        /// not queued.
        /// </summary>
        private bool _loading;
        private string _greeting;
        private string _employeeCaption, _sourceCaption;
        private Employee _employee;
        /// <summary>
        /// Null means no source filter; SelectSource never stores an empty string here.
        /// </summary>
        private string _source;
        private int _newMonth, _newLastMonth;

        public LeadColumnVm ColLate { get; }
        public LeadColumnVm ColNew { get; }
        public LeadColumnVm ColInterrupted { get; }
        public LeadColumnVm ColToday { get; }
        public LeadColumnVm ColPlanned { get; }
        public LeadColumnVm ColFinished { get; }
        public ObservableCollection<LeadColumnVm> Columns { get; } = new ObservableCollection<LeadColumnVm>();
        public ObservableCollection<LeadEmployeeVm> Employees { get; } = new ObservableCollection<LeadEmployeeVm>();
        public ObservableCollection<string> Sources { get; } = new ObservableCollection<string>();

        private string _search = string.Empty;
        /// <summary>
        /// Starts at -1, the "cannot be determined" value, so HasSignUps is false and
        /// ConversionText shows "-" until the first load finishes.
        /// </summary>
        private int _signUps = -1;

        public SalesDashboardViewModel(ConnectedUser aUser, Drabezo.TorveNo.Logon.ClientSettings aSettings)
        {
            _user = aUser;
            _settings = aSettings;

            // The order of construction does not set the display order; the Columns collection
            // filled below does.
            ColLate = Column(T.Or("lblLate", "Te laat"), "red", "#D32F2F", 3, "lblnooverdueleads",
                T.Get("lblleadsnooverdue"), "AlarmClock");
            ColNew = Column(T.Or("lblNew", "Nieuw"), "blue", "#1565C0", 1, "lblnonewleads",
                T.Get("lblleadsnonew"), "Inbox");
            ColInterrupted = Column(T.Or("lblInterrupted", "Onderbroken"), "grey", "#EF6C00", 2, "lblnopausedleads",
                T.Get("lblleadsnopaused"), "CirclePause");
            ColToday = Column(T.Or("lblToday", "Vandaag"), "grey", "#00897B", 3, "lblnoleadstoday",
                T.Get("lblleadsnotoday"), "CalendarCheck");
            ColPlanned = Column(T.Or("lblplanned", "Gepland"), "grey", "#78909C", 3, "lblnoscheduledleads",
                T.Get("lblleadsnoscheduled"), "CalendarClock");
            ColFinished = Column(T.Or("lblStatusDone", "Afgerond"), "grey", "#2E7D32", 4, "lblnocompletedleads",
                null /* dynamisch: met periode-suffix */, "CircleCheck");

            // This array sets the on-screen order, with New first and Late third, and
            // VisibleColumnCount counts over it.
            foreach (var c in new[] { ColNew, ColInterrupted, ColLate, ColToday, ColPlanned, ColFinished })
                Columns.Add(c);
            ApplyColumnSettings();

            // Before any selection the captions read "label: everyone" and "label: all", with the
            // value in lower case to match what SelectEmployeeAsync and SelectSource write later.
            EmployeeCaption = Caption("lblsalesemployee", "Verantwoordelijke", T.Or("lbleveryone", "Iedereen").ToLower());
            SourceCaption = Caption("lblsource", "Bron", T.Or("lblall", "Alle").ToLower());
        }

        private static LeadColumnVm Column(string aTitle, string aCountKind, string aAccent, int aSearchStatus,
                                           string aEmptyTitleId, string aEmptySub, string aEmptyIcon)
        {
            // The accent hex string is parsed by ColorConverter; a string it cannot parse throws
            // here, inside the constructor.
            return new LeadColumnVm
            {
                Title = aTitle,
                CountKind = aCountKind,
                Accent = Frozen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(aAccent))),
                SearchStatus = aSearchStatus,
                EmptyTitle = T.Get(aEmptyTitleId),
                EmptySubtitle = aEmptySub,
                EmptyIcon = aEmptyIcon
            };
        }

        /// <summary>
        /// Freezing makes the brush immutable, so WPF can share it and use it from any thread.
        /// </summary>
        private static Brush Frozen(Brush b) { b.Freeze(); return b; }

        private static string Caption(string aKey, string aFallback, string aValue)
        {
            return T.Or(aKey, aFallback) + ": " + aValue;
        }

        private int ClubId
        {
            // A missing club gives id 0. RefreshAsync returns early when there is no club, so 0
            // never reaches the feed from there.
            get { return ((BaseImageEntity)_user.CurrentClub)?.Id ?? 0; }
        }

        public int FinishedDays
        {
            get
            {
                // Null settings or a throwing getter both give 0, which ApplyColumnSettings treats
                // as "no period" and so shows no subtitle in the finished column.
                try { return _settings?.SalesDashboardFinishedDays ?? 0; }
                catch { return 0; }
            }
        }

        /// <summary>Kolommen aan/uit volgens de Mogelijkheden-schakelaars.</summary>
        public void ApplyColumnSettings()
        {
            // On returns true when settings are missing or unreadable, so a column is shown unless
            // its switch is readably off.
            ColNew.Visible = On(s => s.SalesDashboardNewLeads);
            ColInterrupted.Visible = On(s => s.SalesDashboardInterrupted);
            ColLate.Visible = On(s => s.SalesDashboardToLate);
            ColToday.Visible = On(s => s.SalesDashboardToday);
            ColPlanned.Visible = On(s => s.SalesDashboardPlanned);
            ColFinished.Visible = On(s => s.SalesDashboardFinished);
            // With a period of, for example, 7 days, the translated text gets "7" as its first
            // argument and ResolvePlural picks the form for 7; a period of 0 leaves the subtitle
            // empty.
            ColFinished.EmptySubtitle = FinishedDays > 0
                ? ClubUtilities.ResolvePlural(T.Get("lblleadsnocompleted", FinishedDays.ToString(), "", ""), FinishedDays)
                : null;
            // VisibleColumnCount is computed on read, so it must be raised here by hand after the
            // Visible flags change.
            OnPropertyChanged(nameof(VisibleColumnCount));
        }

        public int VisibleColumnCount { get { return Columns.Count(c => c.Visible); } }

        public string Greeting
        {
            get { return _greeting; }
            private set { Set(ref _greeting, value); }
        }

        public string Title { get { return T.Or("lblLeads", "Leads"); } }

        public string EmployeeCaption
        {
            get { return _employeeCaption; }
            private set { Set(ref _employeeCaption, value); }
        }

        public string SourceCaption
        {
            get { return _sourceCaption; }
            private set { Set(ref _sourceCaption, value); }
        }

        public Employee SelectedEmployee { get { return _employee; } }

        public async Task SelectEmployeeAsync(Employee aEmployee)
        {
            // If a refresh is already running, the RefreshAsync call below returns at once, and
            // the new employee is only used by the next refresh.
            _employee = aEmployee;
            EmployeeCaption = Caption("lblsalesemployee", "Verantwoordelijke",
                aEmployee?.FullName ?? T.Or("lbleveryone", "Iedereen").ToLower());
            await RefreshAsync();
        }

        /// <summary>Op naam – de feed levert CreatedBy/Source als tekst.</summary>
        public string SelectedSource { get { return _source; } }

        public void SelectSource(string aSource)
        {
            // An empty or null argument clears the filter. The columns are filtered again in
            // memory and no data is reloaded.
            _source = string.IsNullOrEmpty(aSource) ? null : aSource;
            SourceCaption = Caption("lblsource", "Bron",
                _source ?? T.Or("lblall", "Alle").ToLower());
            foreach (var c in Columns) c.ApplyFilter(_search, _source);
        }

        public string Search
        {
            get { return _search; }
            set
            {
                // Null becomes an empty string, and columns are filtered again only when Set
                // reports a real change.
                if (Set(ref _search, value ?? string.Empty))
                    foreach (var c in Columns) c.ApplyFilter(_search, _source);
            }
        }

        public int NewMonth { get { return _newMonth; } private set { Set(ref _newMonth, value); } }
        public int NewLastMonth { get { return _newLastMonth; } private set { Set(ref _newLastMonth, value); } }

        /// <summary>
        /// Aantal ondertekeningen (resultaat = ingeschreven) deze maand.
        /// -1 = niet te bepalen.
        /// </summary>
        public int SignUps
        {
            get { return _signUps; }
            private set
            {
                // HasSignUps and ConversionText both read _signUps, so they are raised only when
                // the value actually changes.
                if (Set(ref _signUps, value))
                {
                    OnPropertyChanged(nameof(HasSignUps));
                    OnPropertyChanged(nameof(ConversionText));
                }
            }
        }

        public bool HasSignUps { get { return _signUps >= 0; } }

        /// <summary>
        /// Equal counts count as up, so a month that matches last month shows the upward state.
        /// </summary>
        public bool NewIsUp { get { return _newMonth >= _newLastMonth; } }
        public string NewLastMonthText
        {
            get { return string.Format("{0} {1}", T.Or("lbllastmonth", "Vorige maand").ToLower(), _newLastMonth); }
        }

        /// <summary>Conversie = ondertekeningen deze maand ÷ nieuwe leads deze maand.</summary>
        public string ConversionText
        {
            get
            {
                // Returns "-" when there are no new leads this month, which also avoids dividing
                // by zero, or when the sign-up count is -1.
                if (_newMonth <= 0 || _signUps < 0)
                    return "-";
                // Example: 3 sign-ups and 12 new leads give 100*3/12 = 25, shown as "25 %".
                // Math.Round uses banker's rounding, so 12.5 shows as 12.
                return string.Format("{0} %", Math.Round(100.0 * _signUps / _newMonth));
            }
        }

        public string ThisMonthText { get { return T.Or("lblthismonth", "Deze maand").ToLower(); } }

        private bool _busy;
        public bool IsBusy { get { return _busy; } private set { Set(ref _busy, value); } }
        private string _error;
        public string Error { get { return _error; } private set { Set(ref _error, value); } }

        public async Task RefreshAsync()
        {
            // Sets _loading before the first await, so a second call made while this one is
            // running leaves at this check.
            if (_loading || _user.CurrentClub == null) return;
            _loading = true;
            IsBusy = true;
            Error = null;
            try
            {
                try { Greeting = _user.CurrentEmployee?.GetGreeting(false) ?? string.Empty; }
                catch { Greeting = string.Empty; }
                // These values are read into locals before Task.Run, so the background task does
                // not read the view model's fields or the T language state.
                int lClubId = ClubId;
                int lDays = FinishedDays;
                int lEmpId = _employee?.Id ?? 0;
                string lCulture = T.LanguageId;

                // de DB-calls (dashboard-feed + maand-/conversie-tellers) op een achtergrondthread
                var payload = await Task.Run(() =>
                {
                    // Only the feed and count queries run on the background task. The column,
                    // employee and source collections are changed after the await, on the caller's
                    // context.
                    var d = new SaleDashboards(_user, lClubId, lDays, lEmpId);
                    var c = d.BindDashboardData(false, null);
                    var list = d.List;
                    var sf = _user.SaleSaleFactory;
                    int newMonth = sf.CountSalesThisMonth(lClubId);
                    int newLast = sf.CountSalesPreviousMonth(lClubId);
                    // Resultaat '= Ingeschreven' (type 13)
                    int signUps = _user.SaleResultTypes.FindById(13) == null ? -1 : sf.CountByResultTypeThisMonth(lClubId, 13);
                    return (cards: c, list: list, newMonth: newMonth, newLast: newLast, signUps: signUps, culture: lCulture);
                });

                // Feed rows are indexed by sale id; if an id repeats, the first row is kept and
                // the others are ignored.
                var byId = payload.list.GroupBy(r => r.Id).ToDictionary(g => g.Key, g => g.First());
                // The user's clock, not the machine clock, is the reference for the day chips on
                // new and late cards.
                var today = _user.Now.Date;

                // late: eerst de te-laat-acties (zoals de POC)
                ColLate.SetAll(payload.cards.PlannedLate.Select(m => LateCard(m, byId, payload.culture, today)).ToList(),
                               _search, _source);
                ColNew.SetAll(payload.cards.New.Select(m => NewCard(m, byId, payload.culture, today)).ToList(), _search, _source);
                ColInterrupted.SetAll(payload.cards.Interrupted.Select(m => Card(m, byId, payload.culture)).ToList(), _search, _source);
                ColToday.SetAll(payload.cards.PlannedToday.Select(m =>
                    Card(m, byId, payload.culture, m.PlannedDate?.ToString("HH:mm"), "blue")).ToList(), _search, _source);
                ColPlanned.SetAll(payload.cards.Planned.Select(m =>
                    Card(m, byId, payload.culture, PlannedText(m.PlannedDate), "grey")).ToList(), _search, _source);
                // afgerond: in de Finished-feed zit het label/type uit de stap
                ColFinished.SetAll(payload.cards.Finished.Select(m => FinishedCard(m, byId, payload.culture)).ToList(), _search, _source);

                // Employees is rebuilt only after a load with employee id 0, so the list stays in
                // place while one employee is selected.
                if (_employee == null) FillEmployees(payload.list);
                // Must run after every SetAll, because it reads the sources from the cards now
                // held in the columns.
                FillSources();

                NewMonth = payload.newMonth;
                NewLastMonth = payload.newLast;
                SignUps = payload.signUps;
                // NewIsUp, NewLastMonthText and ConversionText are computed on read, and the
                // NewMonth and NewLastMonth setters do not raise them, so they are raised here.
                OnPropertyChanged(nameof(NewIsUp));
                OnPropertyChanged(nameof(NewLastMonthText));
                OnPropertyChanged(nameof(ConversionText));
            }
            catch (Exception ex)
            {
                // Errors are shown through Error, not thrown. A failure while logging the error is
                // swallowed, so it cannot replace the first error.
                Error = ex.Message;
                try { _user.InsertLoggingError(ex); } catch { }
            }
            finally
            {
                // Runs on both success and failure, so a failed load does not leave the dashboard
                // busy or block the next refresh.
                _loading = false;
                IsBusy = false;
            }
        }

        private LeadCardVm Card(SaleDashboardCardModel m, Dictionary<int, SaleDashboard> aRows, string aCulture,
                                string aChip = null, string aKind = null)
        {
            SaleDashboard r;
            // A card with no matching feed row still gets built, with an empty source and null
            // contact fields.
            aRows.TryGetValue(m.SaleId, out r);
            var lCard = new LeadCardVm
            {
                SaleId = m.SaleId,
                Name = m.DisplayName,
                Subtitle = StepText(m, r, aCulture),
                Source = r != null ? Clean(r.ProspectSource) : string.Empty,
                Email = r?.EmailAddress,
                Mobile = r?.MobileNumber,
                Telephone = r?.TelephoneNumber
            };
            // A null or empty chip text adds no chip; a missing kind falls back to "grey".
            if (!string.IsNullOrEmpty(aChip))
                lCard.Chips.Add(new LeadChipVm { Text = aChip, Kind = aKind ?? "grey" });
            return lCard;
        }

        /// <summary>
        /// Nieuwe leads: sinds-datum + eventueel de bron (POC-kaart).
        /// </summary>
        private LeadCardVm NewCard(SaleDashboardCardModel m, Dictionary<int, SaleDashboard> aRows, string aCulture, DateTime aToday)
        {
            var c = Card(m, aRows, aCulture);
            // Whole days between today and the card's TotalDays date, with future dates clamped to
            // 0.
            int lDays = Math.Max(0, (int)(aToday - m.TotalDays.Date).TotalDays);
            string lText = lDays == 0 ? T.Or("lbltoday", "Vandaag").ToLower()
                : lDays == 1 ? T.Or("lblyesterday", "Gisteren").ToLower()
                : string.Format("{0} {1}", lDays, ClubUtilities.ResolvePlural(T.Or("lbldays", "dagen"), lDays).ToLower());
            // 0 days shows the today label and 1 day the yesterday label, both green. 2 days shows
            // "2 <days>" in orange, and 3 or more in red.
            c.Chips.Add(new LeadChipVm { Text = lText, Kind = lDays <= 1 ? "green" : (lDays == 2 ? "orange" : "red") });
            SaleDashboard r;
            if (aRows.TryGetValue(m.SaleId, out r))
            {
                string lSource = SourceText(r);
                if (lSource.Length > 0) c.Chips.Add(new LeadChipVm { Text = lSource, Kind = "neutral" });
            }
            return c;
        }

        /// <summary>
        /// Te-laat-actie: de achterstand ("x dagen te laat") als rode chip.
        /// </summary>
        private LeadCardVm LateCard(SaleDashboardCardModel m, Dictionary<int, SaleDashboard> aRows, string aCulture, DateTime aToday)
        {
            // With a planned date the count is at least 1, so a lead planned for today also shows
            // the yesterday text. Without a planned date the count is 0, no text is built and no
            // chip is added.
            int lDays = m.PlannedDate.HasValue ? Math.Max(1, (int)(aToday - m.PlannedDate.Value.Date).TotalDays) : 0;
            string lText = null;
            if (lDays > 0)
                lText = lDays == 1 ? T.Or("lblyesterday", "Gisteren").ToLower()
                    : ClubUtilities.ResolvePlural(T.Or("lblTasksDaysLate", "{0} dagen te laat"), lDays).Replace("{0}", lDays.ToString());
            return Card(m, aRows, aCulture, lText, "red");
        }

        /// <summary>
        /// Afgerond: ingeschreven krijgt de groene badge.
        /// </summary>
        private LeadCardVm FinishedCard(SaleDashboardCardModel m, Dictionary<int, SaleDashboard> aRows, string aCulture)
        {
            // Only inscribed leads get a chip; for the rest the text is null and Card adds
            // nothing.
            return Card(m, aRows, aCulture, m.IsInscribed ? T.Or("lblSignedUp", "Ingeschreven") : null, "green");
        }

        private static string PlannedText(DateTime? d)
        {
            // Formatted with the current culture, for example a short weekday, day and short
            // month, then "·" and the 24-hour time.
            return d.HasValue ? string.Format("{0:ddd d MMM} · {0:HH:mm}", d.Value) : null;
        }

        /// <summary>
        /// De nieuwste stap: eerst de vertaling van de lead-fase (LastStepId),
        /// anders de omschrijving uit de feed.
        /// </summary>
        private string StepText(SaleDashboardCardModel m, SaleDashboard r, string aCulture)
        {
            try
            {
                // The step's translation wins. When the step is missing or has no translation, the
                // feed's own description is used, and any exception from the lookup also falls
                // back to it.
                if (r != null && r.LastStepId.HasValue)
                {
                    var lStep = _user.Steps.FindById(r.LastStepId.Value);
                    var lName = lStep?.DescriptionTranslation(aCulture);
                    if (lName != null) return lName;
                    return m.LastStepDescription ?? string.Empty;
                }
            }
            catch { }
            return m.LastStepDescription ?? string.Empty;
        }

        private static string Clean(string s)
        {
            s = (s ?? string.Empty).Trim();
            // The literal text "null", in any case, is treated as an empty value.
            return s.Equals("null", StringComparison.OrdinalIgnoreCase) ? string.Empty : s;
        }

        private static string SourceText(SaleDashboard r)
        {
            string lS = Clean(r.ProspectSource), lSub = Clean(r.ProspectSubSource);
            // Gives "source · subsource" when both are set, only the one that is set when one is
            // empty, and an empty string when both are empty.
            return lS.Length == 0 ? lSub : (lSub.Length == 0 ? lS : lS + " · " + lSub);
        }

        private void FillEmployees(List<SaleDashboard> aRows)
        {
            // alleen medewerkers die in deze set voorkomen
            var lNames = new HashSet<string>(aRows.Select(r => (r.CreatedBy ?? string.Empty).Trim())
                .Where(n => n.Length > 0), StringComparer.OrdinalIgnoreCase);
            Employees.Clear();
            try
            {
                // An exception while listing employees leaves whatever was added before it; the
                // rest of the refresh goes on.
                foreach (Employee e in _user.Employees)
                    if (lNames.Contains(e.FullName ?? string.Empty))
                        Employees.Add(new LeadEmployeeVm { Employee = e, Name = e.FullName, Photo = PhotoOf(e) });
            }
            catch { }
        }

        private void FillSources()
        {
            // de bron staat op de ProspectSource (een naam, geen id)
            var lSources = Columns.SelectMany(c => c.All).Select(c => c.Source)
                .Where(s => !string.IsNullOrEmpty(s)).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(s => s, StringComparer.CurrentCultureIgnoreCase).ToList();
            // The current selection is kept in the list even when no card has it any more, so the
            // selected value stays available to the picker.
            if (_source != null && !lSources.Contains(_source, StringComparer.OrdinalIgnoreCase))
                lSources.Add(_source);
            Sources.Clear();
            foreach (string s in lSources) Sources.Add(s);
        }

        private static ImageSource PhotoOf(Employee e)
        {
            // A missing image or an image that cannot be decoded gives null, and the employee is
            // still listed without a photo.
            try { return e.HasImage ? CheckInIcons.FromBytes(e.ImageRaw) : null; }
            catch { return null; }
        }

        private bool On(Func<Drabezo.TorveNo.Logon.ClientSettings, bool> f)
        {
            // Defaults to true both when settings are missing and when the getter throws.
            try { return _settings == null || f(_settings); }
            catch { return true; }
        }

    }

    /// <summary>Gedeeld iconenpotje voor de Sales-schermen.</summary>
    internal static class SalesIcons
    {
        /// <summary>
        /// Results are cached by file name, including null when loading fails, so a failed icon is
        /// not looked up again.
        /// </summary>
        public static ImageSource Get(string aFile)
        {
            ImageSource lImage;
            if (_cache.TryGetValue(aFile, out lImage)) return lImage;
            try { lImage = AppIcons.Source("Sales/" + aFile, null); } catch { lImage = null; }
            _cache[aFile] = lImage;
            return lImage;
        }
        private static readonly Dictionary<string, ImageSource> _cache = new Dictionary<string, ImageSource>();
    }
}
