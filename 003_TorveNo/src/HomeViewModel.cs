using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The start screen: the employee's own widget layout (or the default of their role), loading widgets as they
    /// come into view, and the edit mode that adds, removes, resizes and reorders widgets and saves the layout.
    /// </summary>
    public partial class HomeViewModel : ObservableObject
    {
        private const string PromoSetting = "homepromohidden";

        private readonly ConnectedUser _user;
        private readonly StartContext _context;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private List<StartLayoutItem> _saved = new List<StartLayoutItem>();
        private List<StartLayoutItem> _beforeEdit;
        private List<StartWidgetDef> _catalogAll = new List<StartWidgetDef>();
        private bool _isEditing;
        private bool _showWelcome;
        private bool _showPromo;

        public HomeViewModel(ConnectedUser aUser, NavigationViewModel aNav, Func<string, bool> aHasScreen,
            List<int> aCalendars, Func<int> aSelectedCalendar)
        {
            _user = aUser;
            var lCalendars = (aCalendars ?? new List<int>()).ToList();
            // The calendar open in the planner comes first, so the planner widget shows that one.
            try
            {
                int lSelected = aSelectedCalendar?.Invoke() ?? 0;
                if (lSelected > 0 && lCalendars.Remove(lSelected)) lCalendars.Insert(0, lSelected);
            }
            catch { }
            _context = new StartContext
            {
                User = aUser,
                HasScreen = aHasScreen ?? (k => false),
                Calendars = lCalendars,
                LeadsBadge = () =>
                {
                    NavNodeVm lSales = aNav?.AllNodes().FirstOrDefault(n => n.Key == "SALES");
                    return lSales != null && lSales.HasBadge ? lSales.Badge : (int?)null;
                }
            };

            StartLayout lLayout = StartLayoutStore.Read(aUser);
            // Without a saved layout the employee gets the default of their role and a welcome.
            _showWelcome = lLayout == null;
            _saved = Items(lLayout ?? StartLayoutStore.DefaultsFor(StartLayoutStore.RoleOf(_context)));
            try { _showPromo = !_showWelcome && Settings?.INIRead(Settings.IniFilePath, "Gui", PromoSetting, string.Empty) != "1"; }
            catch { _showPromo = false; }
            Build(_saved);
            // A chosen period reloads its widget and is kept with the layout.
            RecentRegistrationsWidget.PeriodChanged += w => { if (!Widgets.Contains(w)) return; Reload(w); if (IsEditing) Changed(); else Save(CurrentItems()); };
        }

        public ObservableCollection<StartWidget> Widgets { get; } = new ObservableCollection<StartWidget>();

        public ObservableCollection<StartCatalogItem> Catalog { get; } = new ObservableCollection<StartCatalogItem>();

        /// <summary>After the widgets were rebuilt or reordered, so the view loads what came into view.</summary>
        public event Action LayoutChanged;

        public event Action<string> SaveFailed;

        public bool IsEditing { get => _isEditing; private set => Set(ref _isEditing, value); }

        public bool IsDragging { get; set; }

        public bool IsDirty => !StartLayoutStore.SameWidgets(CurrentItems(), _beforeEdit ?? _saved);

        public bool ShowWelcome { get => _showWelcome; private set => Set(ref _showWelcome, value); }

        public bool ShowPromo { get => _showPromo; private set => Set(ref _showPromo, value); }

        private static ClientSettings Settings => (Application.Current as App)?.ClientSettings;

        public void LoadInView(StartWidget aWidget)
        {
            if (aWidget == null || aWidget.IsPreview) return;
            _ = aWidget.LoadAsync(false, _cts.Token);
        }

        public void Reload(StartWidget aWidget)
        {
            if (aWidget == null || aWidget.IsPreview) return;
            _ = aWidget.LoadAsync(true, _cts.Token);
        }

        /// <summary>The welcome is answered: the default layout becomes the employee's own.</summary>
        public void DismissWelcome()
        {
            ShowWelcome = false;
            Save(CurrentItems());
        }

        public void HidePromo()
        {
            ShowPromo = false;
            try { Settings?.WriteGuiClientSetting(PromoSetting, "1"); }
            catch (Exception ex) { DebugLog.Warn("start: promo: " + ex.Message, "Home"); }
        }

        public void BeginEdit()
        {
            if (IsEditing) return;
            _beforeEdit = CurrentItems();
            _catalogAll = StartCatalog.All().Where(d => d.Allowed == null || _context.Gate(() => d.Allowed(_context))).ToList();
            ShowWelcome = false;
            ShowPromo = false;
            IsEditing = true;
            FilterCatalog(string.Empty);
        }

        public void CancelEdit()
        {
            if (!IsEditing) return;
            IsEditing = false;
            Build(_beforeEdit ?? _saved);
            _beforeEdit = null;
        }

        public bool SaveEdit()
        {
            if (!Save(CurrentItems())) return false;
            _beforeEdit = null;
            IsEditing = false;
            return true;
        }

        public async Task<bool> SaveEditAsync()
        {
            List<StartLayoutItem> lItems = CurrentItems();
            bool lOk = await Task.Run(() => Save(lItems));
            if (!lOk) return false;
            _beforeEdit = null;
            IsEditing = false;
            return true;
        }

        public void RestoreDefaults()
        {
            Build(Items(StartLayoutStore.DefaultsFor(StartLayoutStore.RoleOf(_context))));
            FilterCatalog(string.Empty);
        }

        /// <summary>The catalog lists the widgets not on the screen yet whose name or description holds aText.</summary>
        public void FilterCatalog(string aText)
        {
            string lText = (aText ?? string.Empty).Trim();
            Catalog.Clear();
            foreach (StartWidgetDef lDef in _catalogAll.Where(d => Widgets.All(w => w.Id != d.Id)))
            {
                if (lText.Length > 0
                    && (lDef.Name ?? string.Empty).IndexOf(lText, StringComparison.CurrentCultureIgnoreCase) < 0
                    && (lDef.Description ?? string.Empty).IndexOf(lText, StringComparison.CurrentCultureIgnoreCase) < 0)
                    continue;
                Catalog.Add(new StartCatalogItem { Def = lDef });
            }
        }

        public void Add(StartWidgetDef aDef)
        {
            if (aDef == null || Widgets.Any(w => w.Id == aDef.Id) || Widgets.Count >= StartLayoutStore.MaxWidgets) return;
            StartWidget lWidget = Create(aDef, aDef.DefaultSize, null, false);
            if (lWidget == null) return;
            Widgets.Add(lWidget);
            FilterCatalog(string.Empty);
            Changed();
        }

        public void Remove(StartWidget aWidget)
        {
            if (aWidget == null || !Widgets.Remove(aWidget)) return;
            aWidget.Reset();
            FilterCatalog(string.Empty);
            Changed();
        }

        public void SetSize(StartWidget aWidget, WidgetSize aSize)
        {
            if (aWidget == null) return;
            aWidget.Size = aSize;
            Changed();
        }

        /// <summary>Moves the widget to aIndex; -1 puts it last.</summary>
        public void Move(StartWidget aWidget, int aIndex)
        {
            int lFrom = Widgets.IndexOf(aWidget);
            if (lFrom < 0) return;
            int lTo = aIndex < 0 || aIndex >= Widgets.Count ? Widgets.Count - 1 : aIndex;
            if (lFrom == lTo) return;
            Widgets.Move(lFrom, lTo);
            Changed();
        }

        public void MoveBy(StartWidget aWidget, int aDelta)
        {
            int lFrom = Widgets.IndexOf(aWidget);
            if (lFrom < 0) return;
            int lTo = Math.Max(0, Math.Min(Widgets.Count - 1, lFrom + aDelta));
            Move(aWidget, lTo);
        }

        /// <summary>Puts back the order and the row breaks from before a cancelled drag.</summary>
        public void RestoreOrder(List<StartWidget> aOrder, List<bool> aNewRows)
        {
            if (aOrder == null) return;
            for (int i = 0; i < aOrder.Count; i++)
            {
                int lFrom = Widgets.IndexOf(aOrder[i]);
                if (lFrom >= 0 && lFrom != i) Widgets.Move(lFrom, i);
                if (aNewRows != null && i < aNewRows.Count) aOrder[i].NewRow = aNewRows[i];
            }
            Changed();
        }

        private void Changed()
        {
            OnPropertyChanged(nameof(IsDirty));
            LayoutChanged?.Invoke();
        }

        private bool Save(List<StartLayoutItem> aItems)
        {
            try
            {
                var lLayout = new StartLayout();
                lLayout.Widgets.AddRange(aItems);
                StartLayoutStore.Write(_user, lLayout);
                _saved = aItems;
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("start: indeling bewaren: " + ex.Message, "Home");
                Application.Current?.Dispatcher.BeginInvoke(new Action(() => SaveFailed?.Invoke(ex.Message)));
                return false;
            }
        }

        private static List<StartLayoutItem> Items(StartLayout aLayout) => aLayout?.Widgets?.ToList() ?? new List<StartLayoutItem>();

        private List<StartLayoutItem> CurrentItems()
        {
            return Widgets.Select(w => new StartLayoutItem { Id = w.Id, Size = w.Size.ToString(), Filter = w.Filter, NewRow = w.NewRow }).ToList();
        }

        /// <summary>Replaces the widgets by those of aItems that exist and are allowed, in their order.</summary>
        private void Build(List<StartLayoutItem> aItems)
        {
            foreach (StartWidget lOld in Widgets) lOld.Reset();
            Widgets.Clear();
            List<StartWidgetDef> lDefs = StartCatalog.All();
            foreach (StartLayoutItem lItem in aItems)
            {
                string lId = lItem.Id != null && StartCatalog.Renamed.TryGetValue(lItem.Id, out string lNew) ? lNew : lItem.Id;
                StartWidgetDef lDef = lDefs.FirstOrDefault(d => d.Id == lId);
                if (lDef == null || Widgets.Any(w => w.Id == lId)) continue;
                StartWidget lWidget = Create(lDef, StartLayoutStore.ParseSize(lItem.Size, lDef.DefaultSize), lItem.Filter, lItem.NewRow);
                if (lWidget != null) Widgets.Add(lWidget);
            }
            Changed();
        }

        private StartWidget Create(StartWidgetDef aDef, WidgetSize aSize, string aFilter, bool aNewRow)
        {
            try
            {
                StartWidget lWidget = aDef.Create?.Invoke(aDef, _context);
                if (lWidget == null || !lWidget.IsAllowed(_context)) return null;
                lWidget.Size = aSize;
                if (aFilter != null) lWidget.Filter = aFilter;
                lWidget.NewRow = aNewRow;
                return lWidget;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("start: widget " + aDef.Id + ": " + ex.Message, "Home");
                return null;
            }
        }
    }
}
