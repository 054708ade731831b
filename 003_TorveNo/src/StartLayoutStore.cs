/*
 * Keeps a user's personal start page and drives the widgets on it. The layout is stored as JSON in
 * one employee setting and read back leniently, and a role-based default is built when nothing is
 * stored. StartContext carries the user, club, clock and callbacks that definitions and widgets
 * consult, and StartWidgetDef describes a widget and the factory that builds it. StartWidget
 * handles loading through a process-wide five-minute cache and a generation counter, so results
 * from superseded loads are dropped. The tasks, planner and counter widgets only supply Read,
 * which runs on a worker thread, plus Apply and ApplyPreview.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Drabezo.TorveNo.BusinessLayer;
using Newtonsoft.Json;

namespace TorveNo
{
    /// <summary>
    /// De persoonlijke startpagina: lezen, bewaren en de basisindeling per rol.
    /// </summary>
    public static class StartLayoutStore
    {
        public const int MaxWidgets = 6;

        public static StartLayout Read(ConnectedUser aUser)
        {
            // The null-conditional chain turns a missing user, employee, settings collection or
            // setting into null instead of throwing, and a blank stored value also yields null.
            EmployeeSetting lSetting = aUser?.CurrentEmployee?.EmployeeSettings?.FindByType(EmployeeSettingsType.DesktopStartLayout);
            if (lSetting == null || string.IsNullOrWhiteSpace(lSetting.Value))
                return null;

            // Malformed JSON is logged and treated as having no stored layout, so a corrupt
            // setting does not throw to the caller.
            try
            {
                return JsonConvert.DeserializeObject<StartLayout>(lSetting.Value);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("start: indeling lezen: " + lEx.Message, "Home");
                return null;
            }
        }

        public static void Write(ConnectedUser aUser, StartLayout aLayout)
        {
            // Unlike Read, this does not guard for a missing user, employee or settings
            // collection. The whole layout is serialized and stored under the same setting type
            // that Read looks up.
            Employee lEmp = aUser.CurrentEmployee;
            lEmp.EmployeeSettings.AddSetting(EmployeeSettingsType.DesktopStartLayout,
                JsonConvert.SerializeObject(aLayout), lEmp.FullName);
        }

        /// <summary>
        /// De rol bepaalt de standaardindeling: manager ziet opvolging en taken, receptie ook de
        /// dagplanning, anderen alleen hun taken.
        /// </summary>
        public static StartRole RoleOf(StartContext c)
        {
            Employee lEmp = c.Employee;
            // The checks run in order, so an employee with dashboard or analytics rights is
            // Manager even if check-in is also allowed. Each check goes through Gate, so with no
            // current club the Reception lambda throws inside Gate and simply counts as false.
            if (c.Gate(delegate { return lEmp.AllowDashBoardMembers || lEmp.AllowAnalytics; }))
                return StartRole.Manager;
            if (c.Gate(delegate { return lEmp.AllowCheckIn && c.Club.AllowCheckIn; }))
                return StartRole.Reception;
            return StartRole.Other;
        }

        public static StartLayout DefaultsFor(StartRole aRole)
        {
            // Every role starts with the own-tasks widget. Manager yields [tasks.mine:M,
            // followup.attention:M], Reception yields [tasks.mine:M, planner.today:M], and Other
            // yields only [tasks.mine:M].
            StartLayout lLayout = new StartLayout();
            // altijd het formaat mee
            lLayout.Widgets.Add(new StartLayoutItem { Id = "tasks.mine", Size = "M" });
            if (aRole == StartRole.Reception)
                lLayout.Widgets.Add(new StartLayoutItem { Id = "planner.today", Size = "M" });
            if (aRole == StartRole.Manager)
                lLayout.Widgets.Add(new StartLayoutItem { Id = "followup.attention", Size = "M" });
            return lLayout;
        }

        public static WidgetSize ParseSize(string aSize, WidgetSize aDefault)
        {
            WidgetSize lSize;
            // Parsing ignores case, so "m" and "M" both give WidgetSize.M. Null, empty or unknown
            // text returns aDefault, and Enum.TryParse also accepts numeric text.
            return Enum.TryParse(aSize, true, out lSize) ? lSize : aDefault;
        }

        public static bool SameWidgets(IEnumerable<StartLayoutItem> a, IEnumerable<StartLayoutItem> b)
        {
            // Both lists are compared in order by a joined Id:Size:Filter:NewRow key, so a reorder
            // counts as different. For example, [a:M, b:S] against [b:S, a:M] is false. Null
            // fields join as empty text.
            return a.Select(x => x.Id + ":" + x.Size + ":" + x.Filter + ":" + x.NewRow)
                .SequenceEqual(b.Select(x => x.Id + ":" + x.Size + ":" + x.Filter + ":" + x.NewRow));
        }
    }

    /// <summary>Wat widgets nodig hebben: de gebruiker, de vestiging en de agenda's.</summary>
    public class StartContext
    {
        public ConnectedUser User { get; set; }
        public Employee Employee => User?.CurrentEmployee;
        public Club Club => User?.CurrentClub;
        /// <summary>
        /// Without a user, employee or club, these ids fall back to 0, so cache keys can still be
        /// built.
        /// </summary>
        public int EmployeeId => Employee?.Id ?? 0;
        public int ClubId => Club?.Id ?? 0;

        /// <summary>
        /// De klokdatum van de gebruiker; lukt dat niet, dan de lokale tijd.
        /// </summary>
        public DateTime Now
        {
            // A null User also lands in the catch, so Now always returns some time.
            get { try { return User.Now; } catch { return DateTime.Now; } }
        }

        /// <summary>Een rechtencontrole die mislukt geldt als "niet toegelaten".</summary>
        public bool Gate(System.Func<bool> f)
        {
            // RoleOf and TasksWidget.Read use this so that permission lambdas can touch a possibly
            // missing employee or club without guarding each access.
            try { return f(); } catch { return false; }
        }

        /// <summary>
        /// With these defaults, an unconfigured context reports no screens, no calendars and no
        /// badge count instead of holding null callbacks. A null badge shows as "–" in
        /// CounterWidget.
        /// </summary>
        public Func<string, bool> HasScreen { get; set; } = k => false;
        public List<int> Calendars { get; set; } = new List<int>();
        public Func<int?> LeadsBadge { get; set; } = () => null;
    }

    /// <summary>
    /// Beschrijving van een widget: wat hij is en hoe hij gemaakt wordt. De hub kent geen
    /// concrete widgettypes - hij legt lijsten en tegels neer volgens zo'n beschrijving.
    /// </summary>
    public class StartWidgetDef
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// StartWidget.LoadAsync uses this value: a Heavy widget waits in NeedsShow until a forced
        /// load.
        /// </summary>
        public WidgetLoad Load { get; set; }
        /// <summary>
        /// Each widget created from this definition starts at this size.
        /// </summary>
        public WidgetSize DefaultSize { get; set; }
        public MahApps.Metro.IconPacks.PackIconLucideKind Glyph { get; set; }

        public string LoadText
        {
            get
            {
                // Anything other than Light or Summary, Heavy included, is shown as heavy.
                if (Load == WidgetLoad.Light) return T.Or("lblWidgetLoadLight", "licht");
                if (Load == WidgetLoad.Summary) return T.Or("lblWidgetLoadSummary", "samenvatting");
                return T.Or("lblWidgetLoadHeavy", "zwaar");
            }
        }

        /// <summary>
        /// A null value means every context is allowed; see StartWidget.IsAllowed.
        /// </summary>
        public Func<StartContext, bool> Allowed { get; set; }
        /// <summary>
        /// The factory receives the definition itself together with the context, so one factory
        /// method can serve several definitions.
        /// </summary>
        public Func<StartWidgetDef, StartContext, StartWidget> Create { get; set; }
    }

    /// <summary>
    /// Geheugencache voor dashboarddata, zodat niet elke keer laden opnieuw door de database
    /// gaat. Data is verouderd na <see cref="MaxAge"/>.
    /// </summary>
    internal static class StartWidgetCache
    {
        public static readonly System.TimeSpan MaxAge = System.TimeSpan.FromMinutes(5);
        /// <summary>
        /// Entries are keyed by StartWidget.CacheKey and hold the UTC time they were stored
        /// together with the object Read produced. Being static, the dictionary is shared by all
        /// widgets in the process.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, System.Tuple<System.DateTime, object>>
            _items = new System.Collections.Generic.Dictionary<string, System.Tuple<System.DateTime, object>>();

        public static bool TryGet(string aKey, out object aData, out bool aFresh)
        {
            // The result is true for any entry, fresh or not. For example, an entry stored at
            // 10:00 UTC is fresh at 10:04 and stale at 10:06. All reads and writes go through the
            // same lock.
            lock (_items)
            {
                System.Tuple<System.DateTime, object> lItem;
                if (_items.TryGetValue(aKey, out lItem))
                {
                    aData = lItem.Item2;
                    // The age is measured in UTC, so local clock shifts such as daylight-saving
                    // changes do not change it.
                    aFresh = System.DateTime.UtcNow - lItem.Item1 < MaxAge;
                    return true;
                }
            }
            aData = null;
            aFresh = false;
            return false;
        }

        public static void Put(string aKey, object aData)
        {
            // Put replaces any earlier entry for the key and restamps it with the current UTC
            // time.
            lock (_items) _items[aKey] = System.Tuple.Create(System.DateTime.UtcNow, aData);
        }
    }

    /// <summary>
    /// Eén widget op de hub. Laden gaat via <see cref="LoadAsync"/>; bij vernieuwen blijft
    /// de indicator minstens 500 ms staan.
    /// </summary>
    public abstract class StartWidget : ObservableObject, IStartWidget
    {
        WidgetSize _size;
        WidgetState _state;
        bool _isPreview;
        bool _isDragged;
        bool _newRow;
        bool _isRefreshing;
        DateTime? _lastLoaded;
        /// <summary>
        /// Every LoadAsync call and every Reset increments this counter. A load applies its result
        /// or changes state only while the number it captured is still current.
        /// </summary>
        int _generation;

        protected StartWidget(StartWidgetDef aDef, StartContext aContext)
        {
            Def = aDef;
            Context = aContext;
            // The widget starts at the definition's size; callers can change it later through
            // Size.
            _size = aDef.DefaultSize;
        }

        public StartWidgetDef Def { get; }
        public StartContext Context { get; }

        public string Id => Def.Id;
        public WidgetLoad Load => Def.Load;
        public string Title => Def.Name;
        /// <summary>
        /// A definition without an Allowed check permits every context.
        /// </summary>
        public bool IsAllowed(StartContext aContext) { return Def.Allowed == null || Def.Allowed(aContext); }

        // ---------- titel en link

        /// <summary>Klein bijschrift i.p.v. hoofdtitel voor telwidgets.</summary>
        public virtual bool TitleIsCaption => false;
        /// <summary>Link rechtsboven naar het gekoppelde scherm.</summary>
        public virtual string LinkText => null;
        public virtual string LinkKey => null;
        /// <summary>
        /// A link needs both a key and a text. CounterWidget takes its key from its constructor, so
        /// a null key there hides the link.
        /// </summary>
        public bool HasLink => !string.IsNullOrEmpty(LinkKey) && !string.IsNullOrEmpty(LinkText);
        /// <summary>Minimum bodyhoogte; alleen de lange lijsten - taken en dagplanning -
        /// zetten deze.</summary>
        public virtual double MinBodyHeight => 0;

        // ---------- formaat

        public WidgetSize Size
        {
            get { return _size; }
            set
            {
                // Span and the IsS/IsM/IsL flags derive from _size, so they are raised only when
                // Set reports a change.
                if (Set(ref _size, value))
                {
                    OnPropertyChanged("Span"); OnPropertyChanged("IsS"); OnPropertyChanged("IsM"); OnPropertyChanged("IsL");
                }
            }
        }

        /// <summary>Kolommen van de 12-koloms indeling: S 3, M 6, L 12.</summary>
        public int Span { get { return _size == WidgetSize.S ? 3 : _size == WidgetSize.M ? 6 : 12; } }
        public bool IsS { get { return _size == WidgetSize.S; } }
        public bool IsM { get { return _size == WidgetSize.M; } }
        public bool IsL { get { return _size == WidgetSize.L; } }

        // ---------- lading

        public WidgetState State
        {
            get { return _state; }
            protected set
            {
                // The method returns early when the state is unchanged, so the derived properties
                // listed here are raised only on real transitions.
                if (!Set(ref _state, value)) return;
                foreach (string n in new[] { "IsBusy", "IsLoaded", "IsError", "NeedsShow", "ShowBody", "ShowFooter" })
                    OnPropertyChanged(n);
            }
        }

        /// <summary>
        /// Preview mode hides the spinner even when the state says Waiting or Loading.
        /// </summary>
        public bool IsBusy => (_state == WidgetState.Waiting || _state == WidgetState.Loading) && !_isPreview;
        public bool IsLoaded => _state == WidgetState.Loaded;
        public bool IsError => _state == WidgetState.Error;
        /// <summary>Een zwaar widget laadt pas op verzoek.</summary>
        public bool NeedsShow => _state == WidgetState.NeedsShow && !_isPreview;

        // ---------- weergave

        public bool IsPreview
        {
            get { return _isPreview; }
            set
            {
                if (Set(ref _isPreview, value))
                {
                    // Each of these properties reads _isPreview, so they must be raised when
                    // preview mode changes.
                    OnPropertyChanged("ShowBody"); OnPropertyChanged("ShowFooter"); OnPropertyChanged("NeedsShow"); OnPropertyChanged("IsBusy");
                }
            }
        }

        /// <summary>
        /// In preview the body shows sample rows whatever the state is, while the footer with the
        /// update time appears only for real loaded data.
        /// </summary>
        public bool ShowBody => _isPreview || _state == WidgetState.Loaded;
        public bool ShowFooter => !_isPreview && _state == WidgetState.Loaded;

        public bool IsDragged { get { return _isDragged; } set { Set(ref _isDragged, value); } }
        public bool NewRow { get { return _newRow; } set { Set(ref _newRow, value); } }

        // ---------- tijdstip

        public bool IsRefreshing { get { return _isRefreshing; } private set { Set(ref _isRefreshing, value); } }
        public DateTime? LastLoaded
        {
            get { return _lastLoaded; }
            protected set { if (Set(ref _lastLoaded, value)) OnPropertyChanged("UpdatedText"); }
        }
        /// <summary>
        /// For example, a LastLoaded of 14:05 gives "Bijgewerkt om 14:05". The text stays empty
        /// until a subclass sets LastLoaded in Apply.
        /// </summary>
        public string UpdatedText => _lastLoaded.HasValue
            ? T.Or("lblUpdatedAt", "Bijgewerkt om") + " " + _lastLoaded.Value.ToString("HH:mm")
            : string.Empty;

        /// <summary>Unieke sleutel voor de geheugencache.</summary>
        protected virtual string CacheKey
        {
            // For example, employee 12, club 3 and widget tasks.mine give "12|3|tasks.mine".
            // Without a user both ids are 0, so every such context shares one entry per widget id.
            get { return Context.EmployeeId + "|" + Context.ClubId + "|" + Id; }
        }

        // ---------- filter en periode

        public virtual string Filter
        {
            // The base widget has no filter: reads give null and writes are ignored. Subclasses
            // override both accessors to keep one.
            get { return null; }
            set { }
        }

        public virtual IList<StartPeriod> Periods => null;
        /// <summary>
        /// HasPeriods is true only when a subclass overrides Periods with a non-null list.
        /// </summary>
        public bool HasPeriods => Periods != null;

        public virtual StartPeriod SelectedPeriod
        {
            get { return null; }
            set { }
        }

        // ---------- laden

        public async System.Threading.Tasks.Task LoadAsync(bool force, System.Threading.CancellationToken ct)
        {
            // A preview widget shows sample data only and never reads.
            if (_isPreview) return;
            // This claims a new generation, so any earlier load still awaiting sees a different
            // number and drops its result.
            int lGen = ++_generation;
            bool lStale = false;

            if (!force)
            {
                object lCached; bool lFresh;
                // A stale entry is used only for widgets that are not Heavy. A Light widget with a
                // 7-minute-old entry shows that data at once and then refreshes it in the
                // background. A Heavy widget with a stale entry ignores the entry and falls
                // through to NeedsShow.
                if (StartWidgetCache.TryGet(CacheKey, out lCached, out lFresh)
                    && (lFresh || Load != WidgetLoad.Heavy))
                {
                    Apply(lCached);
                    State = WidgetState.Loaded;
                    if (lFresh) return;
                    // Stale data is now on screen, so a failing refresh keeps showing it instead
                    // of switching to Error.
                    lStale = true;
                    force = true; // verouderd: kort op de achtergrond nakijken
                }
            }

            // An unforced Heavy widget stops here; a later call with force set to true does the
            // actual read.
            if (Load == WidgetLoad.Heavy && !force)
            {
                // een zwaar widget wacht op verzoek
                State = WidgetState.NeedsShow;
                return;
            }

            // When data is already shown, the reload runs as a refresh with IsRefreshing, so the
            // body stays visible. Otherwise the state switches to Loading and the spinner appears.
            bool lRefresh = force && _state == WidgetState.Loaded;
            if (lRefresh) IsRefreshing = true; else State = WidgetState.Loading;
            try
            {
                // The token is passed to Task.Run, which only prevents the read from starting;
                // Read itself does not receive the token. A read cancelled before it starts makes
                // the await throw OperationCanceledException.
                System.Threading.Tasks.Task<object> lRead = System.Threading.Tasks.Task.Run(() => Read(force), ct);
                if (lRefresh)
                    await System.Threading.Tasks.Task.WhenAll(lRead, System.Threading.Tasks.Task.Delay(500)).ConfigureAwait(true);
                // ConfigureAwait(true) resumes on the captured context, so Apply and the property
                // notifications run there and not on the pool thread.
                object lData = await lRead.ConfigureAwait(true);
                // If the token was cancelled or a newer load has started, the result is discarded
                // without being cached.
                if (ct.IsCancellationRequested || lGen != _generation) return;
                // The result is cached before it is applied, so any widget with the same key can
                // reuse it within MaxAge.
                StartWidgetCache.Put(CacheKey, lData);
                Apply(lData);
                State = WidgetState.Loaded;
            }
            catch (System.OperationCanceledException)
            {
                // Only the current load resets the state, and it returns to Waiting even if loaded
                // data had been shown.
                if (lGen == _generation) State = WidgetState.Waiting;
            }
            catch (System.Exception lEx)
            {
                DebugLog.Warn("start: widget " + Id + ": " + lEx.Message, "Home");
                // The widget switches to Error only when it is not showing stale cached data. A
                // forced reload of data that was loaded normally still switches to Error when it
                // fails.
                if (lGen == _generation && !lStale) State = WidgetState.Error;
            }
            finally
            {
                // An older load must not clear the refresh flag of the load that replaced it.
                if (lGen == _generation) IsRefreshing = false;
            }
        }

        /// <summary>Ruimt de laadgeneratie op: een vervangen laadpoging die nog liep,
        /// telt niet meer mee.</summary>
        public void Reset()
        {
            // Bumping the generation makes any running load discard its result, and a busy widget
            // returns to Waiting so it no longer shows the spinner.
            ++_generation;
            if (IsBusy) State = WidgetState.Waiting;
        }

        public void ShowPreview()
        {
            // IsPreview is set first, so LoadAsync returns early and IsBusy and NeedsShow read
            // false before the sample data is filled.
            IsPreview = true;
            ApplyPreview();
        }

        // ---------- per widget

        protected abstract object Read(bool aForce);
        protected abstract void Apply(object aData);
        protected abstract void ApplyPreview();

        /// <summary>Voorbeeldtekst uit de taaltabel, met een standaardtekst.</summary>
        protected static string Sample(string aKey, string aText)
        {
            return T.Or(aKey, aText);
        }
    }

    /// <summary>Mijn taken: open taken tot en met vandaag, hooguit acht. Afvinken gebeurt hier
    /// rechtstreeks.</summary>
    public class TasksWidget : StartWidget
    {
        /// <summary>
        /// This holds the task collection from the last applied read; Toggle refuses to act until
        /// it is set.
        /// </summary>
        EmployeeTasks _tasks;

        public TasksWidget(StartWidgetDef d, StartContext c) : base(d, c) { }

        public System.Collections.ObjectModel.ObservableCollection<HomeTaskRow> Rows { get; } = new System.Collections.ObjectModel.ObservableCollection<HomeTaskRow>();
        public bool IsEmpty => Rows.Count == 0;

        public override string LinkText => T.Or("lblAll", "Alle") + " ›";
        public override string LinkKey => "TASKS";
        public override double MinBodyHeight => 230;

        /// <summary>
        /// Data keeps the rows together with the EmployeeTasks they came from, so a cache hit
        /// restores both and Toggle keeps working.
        /// </summary>
        class Data { public List<HomeTaskRow> Rows; public EmployeeTasks Tasks; }

        protected override object Read(bool aForce)
        {
            StartContext lC = Context;
            Employee lEmp = lC.Employee;
            Data lData = new Data { Rows = new List<HomeTaskRow>() };
            // alleen open taken met een planningsdatum tot en met vandaag; taken zonder
            // planningsdatum komen achteraan, gesorteerd op aanmaakdatum
            DateTime lToday = lC.Now.Date;
            lData.Tasks = new EmployeeTasks(lC.User, lEmp.EmployeeId, 0);
            // The toggle right is checked once per read and copied onto each row.
            bool lCanToggle = lC.Gate(delegate { return lEmp.AllowTasks; });
            // For example, with ongoing tasks planned yesterday, planned today at 14:00 and
            // unplanned, the order is yesterday, then 14:00, then the unplanned task. Tasks
            // planned after today are left out, and at most 8 rows are kept.
            foreach (EmployeeTask lTask in lData.Tasks.Cast<EmployeeTask>()
                .Where(t => t.TaskStatus == EmployeeTask.TaskStatusType.Ongoing
                    && (t.PlannedDate == null || t.PlannedDate.Value.Date <= lToday))
                .OrderBy(t => t.PlannedDate == null ? 1 : 0)
                .ThenBy(t => t.PlannedDate).ThenBy(t => t.CreatedOn).Take(8))
            {
                // When the subject is blank, the task body is used as the row text.
                HomeTaskRow lRow = new HomeTaskRow { Task = lTask, Subject = string.IsNullOrWhiteSpace(lTask.Subject) ? lTask.Body : lTask.Subject, CanToggle = lCanToggle };
                if (lTask.PlannedDate != null)
                {
                    DateTime lWhen = lTask.PlannedDate.Value;
                    // A task from an earlier day shows "te laat" and is marked late. A task today
                    // at 09:30 shows "09:30", while one at exactly midnight has zero ticks of time
                    // of day and shows "vandaag" in lower case.
                    if (lWhen.Date < lToday) { lRow.When = T.Or("lblHomeLate", "te laat"); lRow.IsLate = true; }
                    else lRow.When = lWhen.TimeOfDay.Ticks > 0 ? lWhen.ToString("HH:mm")
                        : T.Or("lblToday", "vandaag").ToLower();
                }
                lData.Rows.Add(lRow);
            }
            return lData;
        }

        protected override void Apply(object aData)
        {
            // The cast expects the Data type this class's Read returns, which also holds for
            // objects taken from the cache.
            Data lData = (Data)aData;
            _tasks = lData.Tasks;
            Rows.Clear();
            foreach (HomeTaskRow lRow in lData.Rows) Rows.Add(lRow);
            // LastLoaded takes the current time at apply, so a cache hit shows when it was
            // applied, not when it was read.
            LastLoaded = Context.Now;
            // IsEmpty is computed from Rows, so it is raised by hand after the collection changes.
            OnPropertyChanged("IsEmpty");
        }

        protected override void ApplyPreview()
        {
            Rows.Clear();
            // Sample rows have no Task and CanToggle is false; Toggle also rejects every call
            // while IsPreview is set.
            Rows.Add(new HomeTaskRow { Subject = Sample("lblWidgetSampleTask1", "Proefles opvolgen"), When = "09:00" });
            Rows.Add(new HomeTaskRow { Subject = Sample("lblWidgetSampleTask2", "Kassa tellen bij sluiten"), When = "21:00" });
            Rows.Add(new HomeTaskRow { Subject = Sample("lblWidgetSampleTask3", "Contract laten tekenen"), When = T.Or("lblHomeLate", "te laat"), IsLate = true });
            OnPropertyChanged("IsEmpty");
        }

        /// <summary>Rij omzetten — true wanneer het omzetten gelukt is.</summary>
        public bool Toggle(HomeTaskRow aRow)
        {
            // The method returns false without side effects when there is no row, no toggle right,
            // no loaded task list, or when the widget is in preview.
            if (aRow == null || !aRow.CanToggle || _tasks == null || IsPreview) return false;
            try
            {
                _tasks.ToggleStatus(aRow.Task, Context.Employee.EmployeeId);
                // IsDone follows whatever status the task has after the toggle, finished or not.
                aRow.IsDone = aRow.Task.TaskStatus == EmployeeTask.TaskStatusType.Finished;
                return true;
            }
            catch (System.Exception lEx)
            {
                DebugLog.Warn("start: taak afvinken: " + lEx.Message, "Home");
                return false;
            }
        }
    }

    /// <summary>Dagplanning: de niet-geannuleerde activiteiten van vandaag in de gekozen
    /// agenda's.</summary>
    public class PlannerWidget : StartWidget
    {
        public PlannerWidget(StartWidgetDef d, StartContext c) : base(d, c) { }

        public System.Collections.ObjectModel.ObservableCollection<HomePlannerRow> Rows { get; } = new System.Collections.ObjectModel.ObservableCollection<HomePlannerRow>();
        public bool IsEmpty => Rows.Count == 0;

        public override string LinkText => T.Or("LBLPLANNER", "Planner") + " ›";
        public override string LinkKey => "PLANNER";
        public override double MinBodyHeight => 230;

        protected override object Read(bool aForce)
        {
            StartContext lC = Context;
            DateTime lToday = lC.Now.Date;
            List<HomePlannerRow> lRows = new List<HomePlannerRow>();

            // The filter keeps the chosen calendars as an IN list, for example [1,4,7] gives
            // "(1,4,7)". It also keeps only items that are not cancelled and whose start lies from
            // today's midnight up to, but not including, one second before the next midnight.
            List<FilterKeyValueOperator> lFilter = new List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("CALGROUPID", "(" + string.Join(",", lC.Calendars) + ")", FilterOperatorType.In),
                new FilterKeyValueOperator("CANCELLED", 0, FilterOperatorType.Equals),
                new FilterKeyValueOperator("STARTFROM", lToday, FilterOperatorType.GreaterThanEqual),
                new FilterKeyValueOperator("STARTTO", lToday.AddDays(1).AddSeconds(-1), FilterOperatorType.LessThan)
            };
            // namen van ruimten en medewerkers uit de zoekbronnen
            var lRoomColumn = SearchSources.Rooms(lC.User);
            var lEmpColumn = SearchSources.Employees(lC.User, null);
            Dictionary<int, string> lRooms = SearchSources.Names(lRoomColumn);
            // The room and employee names are fetched once per read into id-to-name maps, so each
            // row is a dictionary lookup.
            Dictionary<int, string> lEmployees = SearchSources.Names(lEmpColumn);
            // This is the full current time, not the date, and it is used to mark activities that
            // are already over.
            DateTime lLocalToday = lC.Now;

            foreach (System.Data.DataRow lDr in Drabezo.TorveNo.BusinessLayer.SearchQueries.CalendarItems(lC.User, lFilter).Rows)
            {
                DateTime? lStart = SearchRowValues.D(lDr, "start_date");
                DateTime? lStop = SearchRowValues.D(lDr, "stop_date");
                // A row without a start date cannot be placed on the day, so it is skipped.
                if (lStart == null) continue;
                int lRoomId = SearchRowValues.I(lDr, "room_id") ?? 0;
                int lLeaderId = SearchRowValues.I(lDr, "cal_emp_id") ?? 0;
                List<string> lParts = new List<string>();
                // The subtitle joins the room and then the leader with " · ". Unknown or blank
                // names are left out, so a row with only a room shows just that room.
                string lRoom; if (lRooms.TryGetValue(lRoomId, out lRoom) && !string.IsNullOrWhiteSpace(lRoom)) lParts.Add(lRoom);
                string lLeader; if (lEmployees.TryGetValue(lLeaderId, out lLeader) && !string.IsNullOrWhiteSpace(lLeader)) lParts.Add(lLeader);
                int? lMax = SearchRowValues.I(lDr, "max_items");
                int? lBooked = SearchRowValues.I(lDr, "booked_items");
                // Occupancy examples: a maximum of 20 with 18 booked gives "18/20". No maximum or
                // a maximum of 0 with 5 booked gives "5". No bookings give empty text. IsPast uses
                // the stop time, or the start time when there is no stop time.
                lRows.Add(new HomePlannerRow
                {
                    Time = lStart.Value.ToString("HH:mm"),
                    Color = ColorOf(SearchRowValues.I(lDr, "color")),
                    Description = SearchRowValues.S(lDr, "cal_description"),
                    Sub = string.Join(" · ", lParts),
                    Occupancy = lMax != null && lMax.Value > 0 ? (lBooked ?? 0) + "/" + lMax.Value
                        : lBooked > 0 ? lBooked.ToString() : string.Empty,
                    // agenda-link
                    CalendarKey = "NodeCalendar_" + (SearchRowValues.I(lDr, "cal_group_id") ?? 0),
                    IsPast = (lStop ?? lStart.Value) < lLocalToday
                });
            }
            // Sorting on the zero-padded 24-hour "HH:mm" text gives the same order as sorting by
            // time.
            return lRows.OrderBy(x => x.Time).ToList();
        }

        protected override void Apply(object aData)
        {
            Rows.Clear();
            foreach (HomePlannerRow lRow in (List<HomePlannerRow>)aData) Rows.Add(lRow);
            LastLoaded = Context.Now;
            OnPropertyChanged("IsEmpty");
        }

        protected override void ApplyPreview()
        {
            Rows.Clear();
            System.Windows.Media.Brush lBrush = ColorOf(null);
            Rows.Add(new HomePlannerRow { Time = "10:00", Color = lBrush, Description = "BodyPump", Sub = Sample("lblWidgetSampleRoom", "Zaal 1"), Occupancy = "18/20" });
            Rows.Add(new HomePlannerRow { Time = "18:00", Color = lBrush, Description = "Spinning", Sub = Sample("lblWidgetSampleRoom", "Zaal 1"), Occupancy = "12/25" });
            Rows.Add(new HomePlannerRow { Time = "19:30", Color = lBrush, Description = "Pilates", Sub = Sample("lblWidgetSampleRoom2", "Zaal 2"), Occupancy = "8/15" });
            OnPropertyChanged("IsEmpty");
        }

        internal static System.Windows.Media.Brush ColorOf(int? aArgb)
        {
            // The fixed fallback color is used when no color is stored or the stored value is 0.
            System.Windows.Media.Color lColor = System.Windows.Media.Color.FromRgb(0xF0, 0x8A, 0x24);
            if (aArgb != null && aArgb.Value != 0)
            {
                // The stored value is read as an ARGB integer. Its alpha is dropped, so the brush
                // is always opaque.
                System.Drawing.Color lNet = System.Drawing.Color.FromArgb(aArgb.Value);
                lColor = System.Windows.Media.Color.FromRgb(lNet.R, lNet.G, lNet.B);
            }
            System.Windows.Media.SolidColorBrush lBrush = new System.Windows.Media.SolidColorBrush(lColor);
            // Freezing makes the brush immutable and usable from other threads, which matters
            // because Read builds the rows on a pool thread.
            lBrush.Freeze();
            return lBrush;
        }
    }

    /// <summary>Een telling met trend; doorklikken gaat naar het gekoppelde scherm.</summary>
    public class CounterWidget : StartWidget
    {
        /// <summary>
        /// When this is null, the widget works in badge mode and shows the context's leads count.
        /// </summary>
        readonly System.Func<StartContext, Drabezo.TorveNo.BusinessLayer.StartFigure> _read;
        readonly string _linkKey;
        /// <summary>
        /// This builds the label of the comparison period from the current time; without it no
        /// comparison text is shown.
        /// </summary>
        readonly System.Func<DateTime, string> _compareText;
        /// <summary>
        /// This flag turns on percentage trends and the sparkline points.
        /// </summary>
        readonly bool _withHistory;

        public CounterWidget(StartWidgetDef d, StartContext c,
            System.Func<StartContext, Drabezo.TorveNo.BusinessLayer.StartFigure> aRead,
            string aLinkKey, System.Func<DateTime, string> aCompareText = null, bool aWithHistory = false) : base(d, c)
        {
            _read = aRead;
            _linkKey = aLinkKey;
            _compareText = aCompareText;
            _withHistory = aWithHistory;
        }

        string _sub;
        int _trend;
        /// <summary>Punten voor de sparkline; alleen gevuld bij widgets met historiek.</summary>
        System.Collections.Generic.IList<double> _points = new System.Collections.Generic.List<double>();
        public System.Collections.Generic.IList<double> Points
        {
            get { return _points; }
            private set { if (Set(ref _points, value)) OnPropertyChanged("HasPoints"); }
        }
        /// <summary>
        /// HasPoints requires at least two points, because a line needs two.
        /// </summary>
        public bool HasPoints => _points != null && _points.Count > 1;

        /// <summary>
        /// At records when the figure was read, so a cache hit keeps the original read time as
        /// LastLoaded.
        /// </summary>
        class Data { public decimal? Value; public decimal? CompareTo; public System.Collections.Generic.List<double> Points = new System.Collections.Generic.List<double>(); public DateTime At; }

        public override bool TitleIsCaption => true;
        public override string LinkText => T.Or("lblHomeView", "Bekijken") + " ›";
        public override string LinkKey => _linkKey;

        string _value = "–";
        public string Value { get { return _value; } private set { Set(ref _value, value); } }
        public string Sub { get { return _sub; } private set { Set(ref _sub, value); } }
        public int Trend { get { return _trend; } private set { Set(ref _trend, value); } }

        protected override object Read(bool aForce)
        {
            if (_read == null)
            {
                // zonder leesfunctie: het aantal uit de leads-badge
                Data lLeads = new Data();
                int? lCount = Context.LeadsBadge();
                lLeads.Value = lCount == null ? (decimal?)null : lCount.Value;
                lLeads.At = Context.Now;
                return lLeads;
            }
            Drabezo.TorveNo.BusinessLayer.StartFigure lFigure = _read(Context);
            Data lData = new Data { Value = lFigure.Value, CompareTo = lFigure.CompareTo, At = Context.Now };
            if (_withHistory)
            {
                // The current value is appended after the history as the last point. For example,
                // a history of [170, 175] with a value of 184 gives [170, 175, 184].
                lData.Points.AddRange(lFigure.History);
                lData.Points.Add((double)lFigure.Value);
            }
            return lData;
        }

        protected override void Apply(object aData)
        {
            Data lData = (Data)aData;
            LastLoaded = lData.At;
            Trend = 0;
            // A missing value shows "–" with no subtitle and no trend.
            if (lData.Value == null) { Value = "–"; Sub = string.Empty; return; }
            Value = lData.Value.Value.ToString("N0");
            Points = lData.Points;
            // The percentage needs a CompareTo above 0 to avoid dividing by zero; otherwise the
            // next branch shows an absolute difference. For example, 184 against 160 gives 15.0%
            // and the text "▲ 15.0% ", followed by the period label. For 100.04 against 100 the
            // result rounds to 0.0, which gives "gelijk" with a trend of 0.
            if (_withHistory && lData.CompareTo != null && lData.CompareTo.Value > 0 && _compareText != null)
            {
                // procentuele trend, op 0,1% afgerond; het teken volgt dezelfde precisie
                decimal lPct = System.Math.Round((lData.Value.Value - lData.CompareTo.Value) / lData.CompareTo.Value * 100, 1);
                Trend = System.Math.Sign(lPct);
                string lPeriod = _compareText(Context.Now);
                Sub = lPct == 0 ? T.Or("lblSameAs", "gelijk") + " " + lPeriod
                    : (lPct > 0 ? "▲ " : "▼ ") + System.Math.Abs(lPct).ToString("0.0") + "% " + lPeriod;
            }
            else if (lData.CompareTo != null && _compareText != null)
            {
                // For example, 184 against 172 gives a delta of 12 and the text "▲ 12 ", followed
                // by the period label, with a trend of 1.
                decimal lDelta = lData.Value.Value - lData.CompareTo.Value;
                Trend = System.Math.Sign(lDelta);
                string lPeriod = _compareText(Context.Now);
                Sub = lDelta == 0 ? T.Or("lblSameAs", "gelijk") + " " + lPeriod
                    : (lDelta > 0 ? "▲ " : "▼ ") + System.Math.Abs(lDelta).ToString("N0") + " " + lPeriod;
            }
            else Sub = _read == null ? T.Or("lblToday", "vandaag").ToLower() : string.Empty;
        }

        protected override void ApplyPreview()
        {
            Value = "184";
            Trend = 1;
            // The sample subtitle uses the percentage form when history is on and the absolute
            // form otherwise, followed by the period label or "vandaag".
            Sub = (_withHistory ? "▲ 1.2% " : "▲ 12 ") + (_compareText?.Invoke(Context.Now) ?? T.Or("lblToday", "vandaag").ToLower());
            if (_withHistory)
                Points = new List<double> { 170, 172, 171, 175, 174, 176, 178, 177, 180, 181, 182, 184 };
        }
    }
}
