/*
 * Drives the main application shell: it builds the sidebar modules and top tabs from
 * SidebarCatalog for the connected user, tracks the selected module and item, and keeps the header
 * (club, employee, tasks, badges, mail) current. Opening a screen goes through SelectModule or
 * Open, which clear the notice, mark the module, deactivate top tabs and then call SelectItem,
 * whose SelectedItem setter syncs NavigationViewModel. Anything the shell cannot do itself (lock,
 * check-in, search, item edits, toasts) is raised as an event for the view to handle. A two-minute
 * DispatcherTimer refreshes badges and background mail until Stop is called, and leaving HOME is
 * gated by the optional CanLeaveStart callback.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TorveNo {

  public class ShellViewModel : ObservableObject {

    /// <summary>
    /// The connected user for this shell; the code reads it null-safely throughout, so a null user
    /// reads as locked with empty header texts.
    /// </summary>
    private readonly ConnectedUser _user;
    private SidebarModuleVm _module;
    private SidebarItemVm _item;
    private string _notice;
    private ImageSource _clubLogo;
    private bool _isCollapsed;

    public ICommand SelectModuleCommand { get; }
    public ICommand SelectItemCommand { get; }
    public ICommand ToggleGroupCommand { get; }
    public ICommand LockCommand { get; }
    public ICommand TasksCommand { get; }
    public ICommand ClubCommand { get; }
    public ICommand SearchCommand { get; }
    public ICommand CheckInCommand { get; }
    public ICommand RemoveItemCommand { get; }
    public ICommand RenameItemCommand { get; }
    public ICommand ColorItemCommand { get; }
    public ICommand AddToGroupCommand { get; }

    public ObservableCollection<SidebarModuleVm> Modules { get; } = new ObservableCollection<SidebarModuleVm>();
    public ObservableCollection<TopTabVm> TopTabs { get; } = new ObservableCollection<TopTabVm>();

    public ShellViewModel(ConnectedUser aUser) {
      _user = aUser;
      foreach (SidebarModuleVm m in SidebarCatalog.Build(aUser)) {
        // Back-link every item to its module; SelectItem, Open and Navigate rely on Item.Module,
        // and Navigate ignores items whose Module is null.
        foreach (SidebarItemVm i in m.Groups.SelectMany(g => g.Items)) { i.Module = m; }
        Modules.Add(m);
      }
      SelectModuleCommand = new RelayCommand(o => SelectModule(o as SidebarModuleVm));
      // Clicking an item passes the HOME leave check first; SelectItem itself does not check it.
      SelectItemCommand = new RelayCommand(o => { if (MayLeaveStart(o as SidebarItemVm)) SelectItem(o as SidebarItemVm); });
      ToggleGroupCommand = new RelayCommand(o => {
        if (o is SidebarGroupVm lGroup) { lGroup.IsCollapsed = !lGroup.IsCollapsed; }
      });
      LockCommand = new RelayCommand(() => LockRequested?.Invoke());
      TasksCommand = new RelayCommand(OpenTasks);
      ClubCommand = new RelayCommand(() => ClubMenuRequested?.Invoke());
      SearchCommand = new RelayCommand(() => SearchRequested?.Invoke());
      CheckInCommand = new RelayCommand(() => CheckInRequested?.Invoke());
      RemoveItemCommand = new RelayCommand(o => { if (o is SidebarItemVm i) { ItemRemoveRequested?.Invoke(i); } });
      RenameItemCommand = new RelayCommand(o => { if (o is SidebarItemVm i) { ItemRenameRequested?.Invoke(i); } });
      ColorItemCommand = new RelayCommand(o => { if (o is SidebarItemVm i) { ItemColorRequested?.Invoke(i); } });
      AddToGroupCommand = new RelayCommand(o => { if (o is SidebarGroupVm g) { GroupAddRequested?.Invoke(g); } });
      foreach (TopTabVm lTab in SidebarCatalog.BuildTopTabs(aUser)) {
        // Only tabs that have a menu are shown; RebuildTopTabs applies the same filter.
        if (lTab.HasMenu) { TopTabs.Add(lTab); }
      }
      LoadHeaderInfo();
      // Mail exists only when the catalog contains a PageMail module; otherwise Mail stays null
      // and both mail refresh and mail badges do nothing.
      if (Modules.Any(m => m.Key == "PageMail")) {
        Mail = new MailViewModel(aUser);
        Mail.BadgesChanged += () => ApplyMailBadges();
        Mail.NewMessage += (name, today, text) =>
          ToastRequested?.Invoke(name, T.Get("msgFoundMsg", today, "", ""), text);
      }
      // Nav is created after Modules is filled and before the first selection, so the SelectedItem
      // setter can sync it from the start.
      Nav = new NavigationViewModel(this, aUser);
      // Falls back to the first non-action module; if every module is an action, the result is
      // null and SelectModule does nothing.
      SelectModule(Modules.FirstOrDefault(m => !m.IsAction));
      // A signed-in user is taken to their configured start screen, replacing the default
      // selection just made.
      if (IsSignedIn) { OpenStartScreen(Nav.StartChoice.Key); }
      _badgeTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(2) };
      _badgeTimer.Tick += (s, e) => { RefreshBadges(); RefreshMailInBackground(); };
      _badgeTimer.Start();
      // The timer first fires after two minutes, so badges and mail are also refreshed once right
      // away.
      RefreshBadges();
      RefreshMailInBackground();
    }

    /// <summary>
    /// Caption text for zero tasks until the first count arrives.
    /// </summary>
    private string _tasksText = EmployeeTasksUi.CaptionFor(0);
    private int _tasks;

    public SidebarModuleVm SelectedModule {
      get { return _module; }
      private set {
        // Groups and ModuleTitle are computed from _module, so they are only re-announced when the
        // module actually changes.
        if (Set(ref _module, value)) {
          OnPropertyChanged("Groups");
          OnPropertyChanged("ModuleTitle");
        }
      }
    }

    public ObservableCollection<SidebarGroupVm> Groups { get { return _module?.Groups; } }

    public SidebarItemVm SelectedItem {
      get { return _item; }
      private set {
        // Only a real change re-announces PageTitle and syncs Nav; setting the same item again
        // does nothing.
        if (!Set(ref _item, value)) { return; }
        OnPropertyChanged("PageTitle");
        Nav?.Sync(value);
      }
    }

    public NavigationViewModel Nav { get; }

    // Het scherm openen dat ingesteld is als beginpagina. Wat je niet mag hebben of dat
    // niet bereikbaar is, laat dit netjes naast zich neerleggen.
    public void OpenStartScreen(string aKey) {
      // MEMBERS opens MAINTAINMEMBER, BAR selects the bartender module, PLANNER opens the
      // planner's first item, and any other key opens HOME; Navigate returns quietly when the key
      // is not in the sidebar.
      switch (aKey) {
        case "MEMBERS": Navigate("MAINTAINMEMBER"); break;
        case "BAR":
          // A module keyed PageBartender can also exist as an action, so only the non-action one
          // is selected.
          SidebarModuleVm b = Modules.FirstOrDefault(m => m.Key == "PageBartender" && !m.IsAction);
          if (b != null) { SelectModule(b); }
          break;
        case "PLANNER":
          SidebarModuleVm pl = Modules.FirstOrDefault(m => m.Key == "PagePlanner");
          SidebarItemVm pi = pl?.Groups.SelectMany(g => g.Items).FirstOrDefault();
          if (pi != null) { Navigate(pi.Key); }
          break;
        default: Navigate("HOME"); break;
      }
    }

    public string ModuleTitle { get { return _module?.Text ?? string.Empty; } }
    public string PageTitle { get { return _item?.Text ?? ModuleTitle; } }

    /// <summary>
    /// HasNotice is computed from _notice and is announced together with it.
    /// </summary>
    public string Notice { get { return _notice; } set { if (Set(ref _notice, value)) { OnPropertyChanged("HasNotice"); } } }
    public bool HasNotice { get { return !string.IsNullOrEmpty(_notice); } }

    private void SelectModule(SidebarModuleVm aModule) {
      if (aModule == null) { return; }
      // The check-in module is never selected; choosing it only raises CheckInRequested.
      if (aModule.Key == "PageCheckIn") { CheckInRequested?.Invoke(); return; }
      // Action modules raise an event instead of becoming the selection; among them only
      // PageBartender raises one, the others do nothing.
      if (aModule.IsAction) {
        if (aModule.Key == "PageBartender") { BarActionRequested?.Invoke(); }
        return;
      }
      // The target item is checked before any state changes, so a refused leave from HOME keeps
      // the whole current selection intact.
      SidebarItemVm next = aModule.LastItem ?? aModule.Groups.SelectMany(g => g.Items).FirstOrDefault();
      if (!MayLeaveStart(next)) { return; }
      Notice = null;
      foreach (SidebarModuleVm m in Modules) { m.IsSelected = m == aModule; }
      foreach (TopTabVm t in TopTabs) { t.IsActive = false; }
      SelectedModule = aModule;
      SelectItem(aModule.LastItem ?? aModule.Groups.SelectMany(g => g.Items).FirstOrDefault());
      // SelectItem records a LastItem whenever it selects an item of this module; if it is still
      // null (for example an empty module), the previous module's item is cleared so PageTitle
      // falls back to the module title.
      if (aModule.LastItem == null) { SelectedItem = null; }
    }

    /// <summary>
    /// Marks no top tab active; the sidebar selection is what counts as current.
    /// </summary>
    public void SyncTopTabs() {
      foreach (TopTabVm t in TopTabs) { t.IsActive = false; }
    }

    public void RebuildBarModule(ConnectedUser aUser) {
      RebuildModule(aUser, "PageBartender");
    }

    public void RebuildModule(ConnectedUser aUser, string aKey) {
      // The whole catalog is rebuilt for the user, but only the module with the given key is
      // swapped in.
      List<SidebarModuleVm> built = SidebarCatalog.Build(aUser);
      SidebarModuleVm fresh = built.FirstOrDefault(m => m.Key == aKey);
      SidebarModuleVm existing = Modules.FirstOrDefault(m => m.Key == aKey);
      // The slot of the old module is remembered so the rebuilt one appears in the same place.
      int idx = existing != null ? Modules.IndexOf(existing) : -1;
      if (existing != null) { Modules.Remove(existing); }
      if (fresh != null) {
        foreach (SidebarItemVm i in fresh.Groups.SelectMany(g => g.Items)) { i.Module = fresh; }
        // A module that was not shown before goes right after the nearest earlier catalog module
        // that is shown, else first. Example: catalog A,B,C with A and C shown; rebuilding B takes
        // [A], finds A at index 0 and inserts at 1.
        if (idx < 0) {
          SidebarModuleVm prevBuilt = built.Take(built.IndexOf(fresh)).Reverse()
                                      .Select(b => Modules.FirstOrDefault(m => m.Key == b.Key))
                                      .FirstOrDefault(m => m != null);
          idx = prevBuilt != null ? Modules.IndexOf(prevBuilt) + 1 : 0;
        }
        Modules.Insert(idx, fresh);
      }
      // Nav rebuilds from the updated Modules before the selection is restored below.
      Nav?.Rebuild();
      // Only when a module was replaced are its remembered item, module selection and current item
      // carried over, matched by key because the rebuilt items are new objects.
      if (existing != null && fresh != null) {
        SidebarItemVm last = existing.LastItem == null ? null
          : fresh.Groups.SelectMany(g => g.Items).FirstOrDefault(i => i.Key == existing.LastItem.Key);
        if (last != null) { fresh.LastItem = last; }
        if (_module == existing) { fresh.IsSelected = true; SelectedModule = fresh; }
        SidebarItemVm keep = SelectedItem?.Module == existing
          ? fresh.Groups.SelectMany(g => g.Items).FirstOrDefault(i => i.Key == SelectedItem.Key) : null;
        if (keep != null) { SelectItem(keep); }
      }
    }

    public void RebuildTopTabs(ConnectedUser aUser) {
      TopTabs.Clear();
      foreach (TopTabVm lTab in SidebarCatalog.BuildTopTabs(aUser)) {
        if (lTab.HasMenu) { TopTabs.Add(lTab); }
      }
      SyncTopTabs();
      Nav?.Rebuild();
    }

    /// <summary>
    /// Makes no HOME leave check of its own; callers do that first.
    /// </summary>
    private void SelectItem(SidebarItemVm aItem) {
      if (aItem == null) { return; }
      Notice = null;
      // Clears IsSelected across all modules so that at most this one item is marked.
      foreach (SidebarItemVm i in Modules.SelectMany(m => m.Groups).SelectMany(g => g.Items)) {
        i.IsSelected = i == aItem;
      }
      // Remembering the item means returning to this module reopens it.
      if (aItem.Module != null) { aItem.Module.LastItem = aItem; }
      SelectedItem = aItem;
    }

    // De bartender-lijst anders bouwen; de gekozen item blijft behouden als het nog
    // bestaat, anders eerste item.
    public void SetBarPages(IEnumerable<SidebarItemVm> aItems, string aSelectedKey, bool aEditMode) {
      // Replaces the items of the first group of the non-action bartender module; without such a
      // group nothing changes.
      SidebarModuleVm mod = Modules.FirstOrDefault(x => x.Key == "PageBartender" && !x.IsAction);
      SidebarGroupVm g = mod?.Groups.FirstOrDefault();
      if (g == null) { return; }
      g.Items.Clear();
      foreach (SidebarItemVm i in aItems) {
        i.Module = mod;
        // Items can be removed only in edit mode, and the add button below follows the same flag.
        i.CanRemove = aEditMode;
        g.Items.Add(i);
      }
      g.AddText = T.Or("lblAddBarGroup", "Groep toevoegen");
      g.ShowAdd = aEditMode;
      // Falls back to the first item when the requested key is gone; stays null when the list is
      // empty.
      SidebarItemVm selected = g.Items.FirstOrDefault(i => i.Key == aSelectedKey)
                               ?? g.Items.FirstOrDefault();
      // LastItem is updated even when another module is current, so the bar opens on this item the
      // next time it is chosen.
      mod.LastItem = selected;
      // Only when the bar module is current is the item opened immediately.
      if (_module == mod && selected != null) { SelectItem(selected); }
    }

    public void SetPlannerCalendars(IEnumerable<SidebarItemVm> aItems, string aSelectKey) {
      SidebarModuleVm module = Modules.FirstOrDefault(x => x.Key == "PagePlanner");
      SidebarGroupVm g = module?.Groups.FirstOrDefault();
      if (g == null) { return; }
      g.Items.Clear();
      foreach (SidebarItemVm i in aItems) {
        i.Module = module;
        g.Items.Add(i);
      }
      // A named calendar only becomes the remembered item; it is not opened here.
      SidebarItemVm selected = g.Items.FirstOrDefault(i => i.Key == aSelectKey);
      if (selected != null) { module.LastItem = selected; return; }
      // Geen doelwit genoemd én de laatst open kalender is weg (bv. verwijderd):
      // val terug op iets dat er wél is.
      if (module.LastItem != null && module.LastItem.Key.StartsWith("NodeCalendar_")) {
        module.LastItem = g.Items.FirstOrDefault(i => i.Key == module.LastItem.Key) ?? g.Items.FirstOrDefault();
      }
    }

    public void SetItemText(string aItemKey, string aText) {
      // Empty text is ignored so an item label is never blanked.
      if (string.IsNullOrEmpty(aText)) { return; }
      // Every item with this key is renamed, in whichever module it appears.
      foreach (SidebarItemVm i in Modules.SelectMany(x => x.Groups).SelectMany(x => x.Items)
                 .Where(x => x.Key == aItemKey)) {
        i.Text = aText;
        i.Tooltip = aText;
      }
      // PageTitle reads _item.Text, so it is re-announced when the current item was renamed.
      if (_item != null && _item.Key == aItemKey) { OnPropertyChanged("PageTitle"); }
    }

    /// <summary>
    /// Locked when there is no user, no current employee, or the employee's Id is 0.
    /// </summary>
    public bool IsLocked { get { return _user?.CurrentEmployee == null || _user.CurrentEmployee.Id == 0; } }

    public bool IsSignedIn { get { return !IsLocked; } }

    // Inchecken hoort niet bij werknemer-inloggen: alleen zolang er nog niemand
    // aangemeld is, kan een club dat bovenin aanbieden.
    public bool ShowCheckIn {
      get {
        if (!IsLocked) { return false; }
        // An exception while reading the club setting counts as not allowed.
        try { return _user?.CurrentClub?.AllowCheckIn == true; } catch { return false; }
      }
    }
    public string ClubName { get; private set; }
    public string EmployeeName { get; private set; }
    public string EmployeeShortName { get; private set; }
    public string EmployeeRole { get; private set; }
    public string EmployeeInitials { get; private set; }
    public string LockText { get; private set; }
    public string SearchPlaceholder { get { return T.Get("BTNSEARCH"); } }
    public bool HasMultipleClubs { get; private set; }
    // Knop met club-logo. Bij aanmelden altijd, daarvoor alleen als er van club
    // gewisseld kan worden.
    public bool ShowClubButton {
      get {
        if (IsSignedIn) { return true; }
        return CanSwitchClubSignedOut;
      }
    }
    private bool CanSwitchClubSignedOut {
      get {
        // A signed-out club switch needs the locked state, more than one accessible club and a
        // current club.
        if (!IsLocked || !HasMultipleClubs || _user?.CurrentClub == null) { return false; }
        try {
          // A multi_club_type of "0" disables switching; a missing value reads as empty and does
          // not.
          if ((_user.GetParameterValue("multi_club_type", _user.CurrentClub.Id) ?? string.Empty).Trim() == "0") { return false; }
          // A DbOwnerLocked of 0 or more disables switching; a missing app or settings gives null,
          // and the lifted comparison is then false.
          if ((Application.Current as App)?.ClientSettings?.DbOwnerLocked >= 0) { return false; }
          return true;
        } catch { return false; }
      }
    }
    public string ClubInitials { get; private set; }
    public ImageSource ClubLogo {
      get { return _clubLogo; }
      private set { if (Set(ref _clubLogo, value)) { OnPropertyChanged("HasClubLogo"); } }
    }
    public bool HasClubLogo { get { return _clubLogo != null; } }

    /// <summary>
    /// Static cache of decoded logos shared by all instances, keyed by club id; null results are
    /// cached too, so a club without a usable image is not decoded again. Locked because ClubLogoOf
    /// runs on worker threads.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<int, ImageSource> _logos =
      new System.Collections.Generic.Dictionary<int, ImageSource>();

    public static ImageSource ClubLogoOf(Club aClub) {
      if (aClub == null || aClub.Id <= 0) { return null; }
      // The lock covers only the lookup and store, not the decode, so two concurrent calls for one
      // club can both decode and the later store wins.
      lock (_logos) { if (_logos.TryGetValue(aClub.Id, out ImageSource cached)) { return cached; } }
      ImageSource bmp = null;
      try {
        if (aClub.HasImage && aClub.Image != null) {
          using (var ms = new System.IO.MemoryStream()) {
            // The image is re-encoded as PNG into memory so BitmapImage can read it; the Bitmap is
            // disposed right after saving.
            using (var bm = new System.Drawing.Bitmap(aClub.Image)) { bm.Save(ms, System.Drawing.Imaging.ImageFormat.Png); }
            // Rewind so BitmapImage reads from the start of the PNG.
            ms.Position = 0;
            var src = new System.Windows.Media.Imaging.BitmapImage();
            src.BeginInit();
            // OnLoad reads the whole stream during EndInit, which is why the MemoryStream can be
            // disposed when the using block ends.
            src.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            // Het logo wordt altijd heel klein getoond; volledig decoderen kost hier
            // pure tijd.
            src.DecodePixelWidth = 64;
            src.StreamSource = ms;
            src.EndInit();
            // Freezing makes the image usable on the UI thread even though it was built on a
            // worker thread.
            src.Freeze();
            bmp = src;
          }
        }
      } catch (Exception e) { DebugLog.Warn("clublogo " + aClub.Id + ": " + e.Message, "Shell"); }
      lock (_logos) { _logos[aClub.Id] = bmp; }
      return bmp;
    }

    public static string ClubInitialsOf(string aName) {
      // Splits on spaces and hyphens: "Tennis Club North" gives "TC", "North-East" gives "NE",
      // "Hockey" gives "HO", and an empty or null name gives "".
      string[] d = (aName ?? string.Empty).Split(new char[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
      if (d.Length >= 2) { return (d[0].Substring(0, 1) + d[1].Substring(0, 1)).ToUpperInvariant(); }
      if (d.Length == 1) { return d[0].Substring(0, Math.Min(2, d[0].Length)).ToUpperInvariant(); }
      return string.Empty;
    }

    private async void LoadClubLogo(Club aClub) {
      // The old logo is cleared at once so it is not shown for the new club while decoding.
      ClubLogo = null;
      if (aClub == null || aClub.Id <= 0) { return; }
      ImageSource bmp = await System.Threading.Tasks.Task.Run(() => ClubLogoOf(aClub));
      // The result is dropped if the current club changed during decoding (reference comparison).
      if (_user?.CurrentClub == aClub) { ClubLogo = bmp; }
    }
    public string TasksText { get { return _tasksText; } private set { Set(ref _tasksText, value); } }
    public int TasksCount {
      get { return _tasks; }
      private set {
        // The dependent properties are announced only on change, but TasksText is recomputed on
        // every set.
        if (Set(ref _tasks, value)) { OnPropertyChanged("HasTasks"); OnPropertyChanged("TasksBadge"); OnPropertyChanged("TasksToolTip"); }
        TasksText = EmployeeTasksUi.CaptionFor(value);
      }
    }
    public bool HasTasks { get { return _tasks > 0; } }
    /// <summary>
    /// Counts above 99 are capped in the badge: 150 shows "99+".
    /// </summary>
    public string TasksBadge { get { return _tasks > 99 ? "99+" : _tasks.ToString(); } }
    /// <summary>
    /// The pending-tasks text gets its count by replacing {0}.
    /// </summary>
    public string TasksToolTip { get { return _tasks <= 0 ? T.Or("lblTasks", "Taken") : T.Or("lblpendingtasks", "{0} openstaande taken").Replace("{0}", _tasks.ToString()); } }

    private void OpenTasks() {
      if (!EmployeeTasksUi.IsAvailable(_user)) { return; }
      try {
        // Shows the tasks dialog modally; the count is refreshed after it closes, also when
        // opening it failed.
        var w = new EmployeeTasksWindow(Application.Current?.MainWindow, _user);
        w.ShowDialog();
      }
      catch (Exception e) {
        DebugLog.Warn("taken openen: " + e, "Tasks");
        Notice = e.Message;
      }
      RefreshTasks();
    }

    public async void RefreshTasks() {
      ConnectedUser lUser = _user;
      // The count is computed on a worker thread; the await resumes on the calling context, where
      // TasksCount is set.
      int lCount = await System.Threading.Tasks.Task.Run(() => { EmployeeTasksUi.CaptionFor(lUser); return EmployeeTasksUi.PendingCount(lUser); });
      TasksCount = lCount;
    }

    public async void AfterSignIn() {
      if (!EmployeeTasksUi.IsAvailable(_user)) { return; }
      ConnectedUser lUser = _user;
      bool lPopUp = false;
      // The pop-up flag is set inside the worker lambda and read only after the await has
      // completed.
      TasksCount = await System.Threading.Tasks.Task.Run(() => {
        EmployeeTasksUi.CaptionFor(lUser);
        lPopUp = EmployeeTasksUi.ShouldPopUpAfterSignIn(lUser);
        return EmployeeTasksUi.PendingCount(lUser);
      });
      // The dialog opens only after the count has been shown.
      if (lPopUp) { OpenTasks(); }
    }

    public void RefreshHeader() { LoadHeaderInfo(); }

    private void LoadHeaderInfo() {
      Employee lEmp = _user?.CurrentEmployee;
      Club lClub = _user?.CurrentClub;
      // A club with Id 0 is shown as "Multi-Club".
      ClubName = lClub == null ? string.Empty : (lClub.Id == 0 ? "Multi-Club" : lClub.Description);
      EmployeeName = lEmp?.FullName ?? string.Empty;
      // Uses the trimmed first name when there is one, otherwise the full name.
      EmployeeShortName = string.IsNullOrWhiteSpace(lEmp?.FirstName) ? EmployeeName : lEmp.FirstName.Trim();
      try {
        // A failure reading the access group leaves the role empty instead of breaking the header.
        EmployeeRole = lEmp?.AccessGroupId != null ? (lEmp.AccessGroup?.Description ?? string.Empty) : string.Empty;
      } catch { EmployeeRole = string.Empty; }
      EmployeeInitials = Initials(lEmp);
      LockText = T.Get("mnuLock") + " " + (lEmp?.FirstName ?? string.Empty);
      HasMultipleClubs = CountClubs(lEmp) > 1;
      ClubInitials = ClubInitialsOf(ClubName);
      // These setters do not notify, and IsLocked, IsSignedIn, ShowCheckIn and ShowClubButton
      // depend on the user, so all are announced here by name.
      foreach (string p in new[] { "ClubName", "EmployeeName", "EmployeeShortName", "EmployeeRole", "EmployeeInitials", "LockText", "HasMultipleClubs", "ShowClubButton", "ClubInitials", "IsLocked", "IsSignedIn", "ShowCheckIn" }) {
        OnPropertyChanged(p);
      }
      // Runs asynchronously; the logo arrives after this method returns.
      LoadClubLogo(lClub);
    }

    private int CountClubs(Employee e) {
      if (_user == null) { return 0; }
      int n = 0;
      try {
        foreach (Club c in _user.Clubs) {
          bool lOk;
          // Counts active clubs the employee may access; with no employee or EmployeeId 0 every
          // active club counts, and a club whose check throws is skipped.
          try { lOk = c.Active && (e == null || e.EmployeeId == 0 || e.HasClubAccess(c.Id)); } catch { lOk = false; }
          if (lOk) { n++; }
        }
      } catch { }
      return n;
    }

    private static string Initials(Employee e) {
      if (e == null) { return string.Empty; }
      // Explicit initials win; otherwise two or more words in FullName give the first letters of
      // the first two, one word gives its first two letters.
      if (!string.IsNullOrWhiteSpace(e.Initials)) { return e.Initials.ToUpperInvariant(); }
      string[] d = (e.FullName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (d.Length >= 2) { return (d[0].Substring(0, 1) + d[1].Substring(0, 1)).ToUpperInvariant(); }
      if (d.Length == 1) { return d[0].Substring(0, Math.Min(2, d[0].Length)).ToUpperInvariant(); }
      return string.Empty;
    }

    public bool IsCollapsed { get { return _isCollapsed; } set { Set(ref _isCollapsed, value); } }

    private DispatcherTimer _badgeTimer;

    /// <summary>
    /// Keeps timer ticks and manual calls from running overlapping refreshes.
    /// </summary>
    private bool _badgesBusy;

    public async void RefreshBadges() {
      // Without a current club no badge is refreshed at all.
      if (_badgesBusy || _user?.CurrentClub == null) { return; }
      _badgesBusy = true;
      try {
        SidebarModuleVm lCheckIn = Modules.FirstOrDefault(m => m.Key == "PageCheckIn");
        SidebarModuleVm lSales = Modules.FirstOrDefault(m => m.Key == "PageSales");
        // The tasks and sales counts use this captured club id.
        int lClubId = _user.CurrentClub.Id;
        if (lCheckIn != null) {
          // Each count runs on a worker thread; an exception yields null and keeps the previous
          // badge.
          int? n = await System.Threading.Tasks.Task.Run(() => { try { return _user.CurrentClub.CheckInsToday(); } catch { return (int?)null; } });
          if (n != null) { lCheckIn.Badge = n.Value; }
        }
        Employee lEmp = _user.CurrentEmployee;
        if (lEmp != null && lEmp.Id > 0) {
          int? n = await System.Threading.Tasks.Task.Run(() => { try { return lEmp.get_CountPendingTasks(lClubId); } catch { return (int?)null; } });
          if (n != null) { TasksCount = n.Value; }
        }
        if (lSales != null) {
          int? n = await System.Threading.Tasks.Task.Run(() => { try { return _user.SaleSaleFactory.CountSalesToday(lClubId); } catch { return (int?)null; } });
          if (n != null) { lSales.Badge = n.Value; }
        }
      }
      finally { _badgesBusy = false; }
    }

    /// <summary>
    /// Stops the periodic badge and mail refresh; until then the timer keeps ticking.
    /// </summary>
    public void Stop() { _badgeTimer.Stop(); }
    // Badges bijwerken (bv. na inchecken)
    public void SetCheckInBadge(int aCount) {
      SidebarModuleVm mod = Modules.FirstOrDefault(m => m.Key == "PageCheckIn");
      if (mod != null) { mod.Badge = aCount; }
    }
    public MailViewModel Mail { get; }

    public event Action<SidebarItemVm> ItemRemoveRequested;
    public event Action<SidebarItemVm> ItemRenameRequested;
    public event Action<SidebarItemVm> ItemColorRequested;
    public event Action<SidebarGroupVm> GroupAddRequested;
    public event Action LockRequested;
    public event Action CheckInRequested;
    public event Action BarActionRequested;
    public event Action<string, string, string> ToastRequested;   // (afzender, titel, voorvertoning)
    public event Action ClubMenuRequested;
    public event Action SearchRequested;

    /// <summary>
    /// Mail counts as open when the current item belongs to the PageMail module.
    /// </summary>
    public bool IsMailOpen { get { return _item?.Module?.Key == "PageMail"; } }

    // De overige knoppen volgen in de gewone verversing; op de postbus kunnen we niet
    // wachten tot iemand toevallig terugkomt.
    private void RefreshMailInBackground() {
      // The background refresh runs only while the mailbox is not the page on screen.
      if (Mail != null && !IsMailOpen) { Mail.RefreshAsync(); }
    }

    private void ApplyMailBadges() {
      SidebarModuleVm mod = Modules.FirstOrDefault(m => m.Key == "PageMail");
      if (mod == null || Mail == null) { return; }
      // The module badge shows unread mail, while each folder item below shows its total.
      mod.Badge = Mail.Unread;
      foreach (SidebarItemVm i in mod.Groups.SelectMany(g => g.Items)) {
        switch (i.Key) {
          case "MAILIN": i.Badge = Mail.InboxTotal; break;
          case "MAILSENT": i.Badge = Mail.SentTotal; break;
          case "MAILOUT":
            bool lFailed = Mail.OutboxFailed > 0;
            // Any failed outgoing mail replaces the outbox total with the failed count, a "failed"
            // suffix and an alert style.
            i.Badge = lFailed ? Mail.OutboxFailed : Mail.OutboxTotal;
            i.BadgeSuffix = lFailed ? T.Or("lblFailed", "Mislukt").ToLower() : null;
            i.BadgeAlert = lFailed;
            break;
          case "MAILCHATS": i.Badge = Mail.ChatsTotal; break;
        }
      }
    }

    // Naar een scherm gaan alsof het uit het menu gekozen is. Dat is de goedkoopste weg
    // om elk doorverwijspunt in het programma hetzelfde en op een plek te houden.
    public void Navigate(string aItemKey) {
      // With duplicate keys the first item found in module and group order wins.
      SidebarItemVm lItem = Modules.SelectMany(m => m.Groups).SelectMany(g => g.Items)
                                   .FirstOrDefault(i => i.Key == aItemKey);
      if (lItem?.Module == null) { return; }
      Open(lItem);
    }

    // Een scherm kiezen alsof het uit de zijbalk komt.
    public void Open(SidebarItemVm aItem) {
      // Items without a module and items of action modules cannot be opened this way.
      if (aItem?.Module == null || aItem.Module.IsAction) { return; }
      if (!MayLeaveStart(aItem)) { return; }
      Notice = null;
      foreach (SidebarModuleVm m in Modules) { m.IsSelected = m == aItem.Module; }
      foreach (TopTabVm t in TopTabs) { t.IsActive = false; }
      SelectedModule = aItem.Module;
      SelectItem(aItem);
    }

    // Of het beginscherm verlaten mag worden (er staat daar geen wijziging meer open).
    // Wie hier niets koppelt, mag zo vertrekken zoals altijd.
    public Func<bool> CanLeaveStart { get; set; }
    private bool MayLeaveStart(SidebarItemVm aTarget) {
      // Only leaving HOME for another non-null target is gated; e.g. HOME to MAILIN asks
      // CanLeaveStart, while HOME to HOME or any non-HOME start passes.
      if (SelectedItem?.Key != "HOME" || aTarget == null || aTarget.Key == "HOME") { return true; }
      return CanLeaveStart == null || CanLeaveStart();
    }

    public bool HasScreen(string aItemKey) {
      // True when any sidebar item in any module has this key.
      return Modules.SelectMany(m => m.Groups).SelectMany(g => g.Items).Any(i => i.Key == aItemKey);
    }

  }
}
