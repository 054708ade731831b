using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
  /// <summary>
  /// Takenlijst van een medewerker: eigen taken en, als de medewerker een club heeft, de clubtaken.
  /// </summary>
  public sealed class EmployeeTasksViewModel : ObservableObject
  {
    private readonly ConnectedUser _user;
    private EmployeeTasksList _current;
    private EmployeeTasksFilter _filter;
    private DLGeneral.STMEMBERQUICKPICKDataTable _names;
    private string _search = string.Empty;

    public string Title { get; private set; } = string.Empty;

    public EmployeeTasksViewModel(ConnectedUser aUser)
    {
      _user = aUser;
    }

    public EmployeeTasksList OwnList { get; private set; }

    public EmployeeTasksList ClubList { get; private set; }

    /// <summary>Heeft de medewerker een club? Zo niet dan blijft alleen de eigen lijst over.</summary>
    public bool HasClub { get { return ClubList != null; } }

    public bool CanEdit { get; private set; }

    /// <summary>Wijzigingen in een van beide lijsten.</summary>
    public bool HasChanges
    {
      // True when either list has unsaved changes. A list that does not exist counts as unchanged.
      get { return (OwnList?.Source.HasChanges ?? false) || (ClubList?.Source.HasChanges ?? false); }
    }

    public EmployeeTasksList Current
    {
      get { return _current; }
      set
      {
        // Set returns false when the same list is assigned again, and then no refresh is done.
        if (!Set(ref _current, value)) { return; }

        _current?.Refresh();
        OnPropertyChanged("OpenFilterText");
      }
    }

    public EmployeeTasksFilter Filter
    {
      get { return _filter; }
      set
      {
        if (_filter == value) { return; }

        _filter = value;
        OnPropertyChanged("Filter");
        OnPropertyChanged("IsOpenFilter");
        OnPropertyChanged("IsDoneFilter");
        OnPropertyChanged("IsAllFilter");
        RefreshViews();
      }
    }

    /// <summary>
    /// Assigning false does nothing; only selecting a radio button sets the filter.
    /// </summary>
    public bool IsOpenFilter { get { return _filter == EmployeeTasksFilter.Open; } set { if (value) { Filter = EmployeeTasksFilter.Open; } } }
    public bool IsDoneFilter { get { return _filter == EmployeeTasksFilter.Done; } set { if (value) { Filter = EmployeeTasksFilter.Done; } } }
    public bool IsAllFilter { get { return _filter == EmployeeTasksFilter.All; } set { if (value) { Filter = EmployeeTasksFilter.All; } } }

    /// <summary>Label van het filter Open met het aantal open taken van de actieve lijst.</summary>
    public string OpenFilterText { get { return string.Format("{0} ({1})", T.Or("lblOpen", "Open"), _current?.OpenCount ?? 0); } }

    public string Search
    {
      get { return _search; }
      set
      {
        // Null is stored as empty text, so Length and Trim are always safe.
        string aValue = value ?? string.Empty;
        if (aValue == _search) { return; }

        _search = aValue;
        OnPropertyChanged("Search");
        RefreshViews();
      }
    }

    /// <summary>Lijsten inladen en namen der leden opvragen.</summary>
    public void Load()
    {
      Employee lEmployee = _user.CurrentEmployee;
      Club lClub = _user.CurrentClub;
      CanEdit = lEmployee.AllowTasks;
      Title = T.Or("lbltasks", "Taken") + " · " + lEmployee.FullName;
      DateTime lToday = _user.Now.Date;

      // The own list shows deadlines and lets the employee tick and change when they may use
      // tasks.
      OwnList = new EmployeeTasksList(this, new EmployeeTasks(_user, lEmployee.EmployeeId, 0), T.Or("lblMyTasks", "Mijn taken"), true, CanEdit, CanEdit, lEmployee, lToday);

      int lClubId = 0;
      // Any exception while reading the club is treated as having no club.
      try { lClubId = lClub?.Id ?? 0; }
      catch { lClubId = 0; }
      if (lClubId > 0)
      {
        // Changing club tasks also requires AllowEmployeeUpdate, while ticking them needs only
        // AllowTasks.
        ClubList = new EmployeeTasksList(this, new EmployeeTasks(_user, lEmployee.EmployeeId, lClubId), lClub.Description, false, CanEdit, CanEdit && lEmployee.AllowEmployeeUpdate, lEmployee, lToday);
      }

      /* Heeft de medewerker geen openstaande eigen taak maar wel een clubtaak, dan opent
       * het venster op de clubtaken. */
      Current = OwnList.OpenCount == 0 && (ClubList?.OpenCount ?? 0) > 0 ? ClubList : OwnList;
      OnPropertyChanged("OwnList");
      OnPropertyChanged("ClubList");
      OnPropertyChanged("HasClub");
      OnPropertyChanged("CanEdit");
      OnPropertyChanged("Title");

      LoadMemberNames(lClubId);
    }

    /* Namen van de leden in beide lijsten, op de achtergrond opgehaald; zonder ledennummers
     * gebeurt er niets. */
    private async void LoadMemberNames(int aClubId)
    {
      // Without any member number above zero there are no names to show, so the query is skipped.
      // MemberNameOf then returns null for every id because _names stays null.
      if ((OwnList?.Rows.Any(r => r.MemberId > 0) ?? false) == false
        && (ClubList?.Rows.Any(r => r.MemberId > 0) ?? false) == false)
      { return; }

      // This method is async void, so an exception that escapes it cannot be observed by a caller.
      // Everything is caught and logged here, and the rows keep showing bare numbers.
      try
      {
        // The quick-pick query runs off the UI thread. The code after the await resumes on the WPF
        // dispatcher, so the row notifications below are raised on the UI thread.
        DLGeneral.STMEMBERQUICKPICKDataTable lQuickPick = await System.Threading.Tasks.Task.Run(() => new CheckInDesk(_user).MemberQuickPick(aClubId));
        _names = lQuickPick;
        // Every row in both lists re-raises its member properties, because the names arrive after
        // the rows were first bound.
        foreach (EmployeeTasksRow lRow in (OwnList?.Rows ?? Enumerable.Empty<EmployeeTasksRow>()).Concat(ClubList?.Rows ?? Enumerable.Empty<EmployeeTasksRow>()))
        { lRow.RefreshMember(); }
      }
      catch (Exception lException)
      { DebugLog.Warn("taken: ledennamen: " + lException.Message, "Tasks"); }
    }

    /// <summary>Naam van een ledennummer — null als het lid niet gevonden wordt.</summary>
    internal string MemberNameOf(int aMemberId)
    {
      try
      {
        // Null until the names have loaded, or when the id is not in the table. The caller then
        // falls back to the bare number.
        DLGeneral.STMEMBERQUICKPICKRow lRow = _names?.FindBymember_id(aMemberId);
        return lRow == null || lRow.IsfullnameNull() || string.IsNullOrWhiteSpace(lRow.fullname) ? null : lRow.fullname.Trim();
      }
      catch { return null; }
    }

    /// <summary>
    /// Nieuwe taak in de actieve lijst, op naam van de huidige medewerker.
    /// </summary>
    public EmployeeTasksRow Add(string aSubject = null)
    {
      EmployeeTasksList lList = Current ?? OwnList;
      if (!lList.CanChange) { return null; }

      /* Een nieuwe taak hoort open te zijn — staat het filter op afgewerkt, dan wordt er omgeschakeld. */
      if (_filter == EmployeeTasksFilter.Done) { Filter = EmployeeTasksFilter.Open; }
      // A new task has an empty subject and would be hidden by any search, so the search is
      // cleared. The Done filter is switched away for the same reason.
      if (_search.Length > 0) { Search = string.Empty; }

      Employee lEmployee = _user.CurrentEmployee;
      // The task is created in the source first, then wrapped and added, so the view receives the
      // row through the collection change.
      EmployeeTasksRow lRow = new EmployeeTasksRow(lList, lList.Source.NewTask(lEmployee.EmployeeId, lEmployee.FullName));
      if (!string.IsNullOrWhiteSpace(aSubject)) { lRow.Subject = aSubject.Trim(); }
      lList.Rows.Add(lRow);
      // The Open count and its label grow by one for the new open task.
      lList.CountChanged();
      return lRow;
    }

    /// <summary>
    /// Rij verwijderen, als dat mag.
    /// </summary>
    public void Remove(EmployeeTasksRow aRow)
    {
      // A row that belongs to neither list is ignored.
      EmployeeTasksList lList = ListOf(aRow);
      if (lList == null || !aRow.CanDelete) { return; }

      lList.Source.RemoveTask(aRow.Task);
      lList.Rows.Remove(aRow);
      lList.CountChanged();
    }

    public void ToggleStatus(EmployeeTasksRow aRow)
    {
      EmployeeTasksList lList = ListOf(aRow);
      if (lList == null) { return; }

      lList.Source.ToggleStatus(aRow.Task, _user.CurrentEmployee.EmployeeId);
      aRow.RefreshStatus();
      lList.CountChanged();
    }

    /// <summary>
    /// Beide lijsten opslaan; de clublijst met de huidige medewerker.
    /// </summary>
    public void Save()
    {
      // The own list is saved without an employee, the club list with the current one.
      OwnList?.Source.SaveChanges((Employee)null);
      ClubList?.Source.SaveChanges(_user.CurrentEmployee);
    }

    /// <summary>Zicht van beide lijsten opnieuw opbouwen — na filter of zoekopdracht.</summary>
    public void RefreshViews()
    {
      OwnList?.Refresh();
      ClubList?.Refresh();
    }

    /// <summary>Aantal gewijzigd — het label bijwerken als het de actieve lijst is.</summary>
    internal void CountChanged(EmployeeTasksList aList)
    {
      // The Open label tracks only the active list, so counts from the other list do not touch it.
      if (aList == _current) { OnPropertyChanged("OpenFilterText"); }
    }

    /// <summary>Filter en zoektekst voor één rij.</summary>
    internal bool Shows(EmployeeTasksRow aRow)
    {
      // Open hides finished tasks and series tasks whose start date is still ahead. Done shows
      // only finished tasks. All shows everything, including later series tasks.
      if (_filter == EmployeeTasksFilter.Open && (aRow.IsFinished || aRow.IsLaterInSeries)) { return false; }
      if (_filter == EmployeeTasksFilter.Done && !aRow.IsFinished) { return false; }

      string lSearch = _search.Trim();
      // The local function captures the trimmed search text. The empty-text check follows, so an
      // empty search never reaches IndexOf.
      bool Has(string aText) { return aText != null && aText.IndexOf(lSearch, StringComparison.CurrentCultureIgnoreCase) >= 0; }
      if (lSearch.Length == 0) { return true; }
      return Has(aRow.Subject) || Has(aRow.Body) || Has(aRow.MemberName) || Has(aRow.MemberIdText) || Has(aRow.CreatedBy);
    }

    /// <summary>Alle ledennummers in de lijst van een rij.</summary>
    public List<int> MemberIdsOf(EmployeeTasksRow aRow)
    {
      IEnumerable<EmployeeTasksRow> lRows = ListOf(aRow)?.Rows;
      // Each member number appears only once, and rows without a number are skipped.
      return (lRows ?? Enumerable.Empty<EmployeeTasksRow>()).Where(r => r.MemberId.HasValue).Select(r => r.MemberId.Value).Distinct().ToList();
    }

    /// <summary>Mag de medewerker met leden werken?</summary>
    public bool AllowMember
    {
      get
      {
        try { return _user.CurrentEmployee.AllowMember; }
        catch { return false; }
      }
    }

    private EmployeeTasksList ListOf(EmployeeTasksRow aRow)
    {
      if (aRow == null) { return null; }
      if (OwnList?.Rows.Contains(aRow) ?? false) { return OwnList; }
      if (ClubList?.Rows.Contains(aRow) ?? false) { return ClubList; }
      return null;
    }
  }

  /// <summary>Eén takenlijst — eigen of clubgebonden — met zijn rijen en zicht.</summary>
  public sealed class EmployeeTasksList : ObservableObject
  {
    private readonly EmployeeTasksViewModel _owner;

    public EmployeeTasksList(EmployeeTasksViewModel aOwner, EmployeeTasks aSource, string aName, bool aShowDueDate, bool aCanTick, bool aCanChange, Employee aEmployee, DateTime aToday)
    {
      _owner = aOwner;
      Source = aSource;
      Name = aName ?? string.Empty;
      ShowDueDate = aShowDueDate;
      CanTick = aCanTick;
      CanChange = aCanChange;
      Employee = aEmployee;
      Today = aToday;

      // Items are copied with ToList before the rows are built.
      foreach (EmployeeTask lTask in aSource.Items.ToList())
      { Rows.Add(new EmployeeTasksRow(this, lTask)); }

      // The filter defers to the owner on every refresh, so filter and search are kept in one
      // place for both lists. Rows are filled before the view is built so the first view already
      // shows them.
      View = new ListCollectionView(Rows) { CustomSort = new TaskOrder(), Filter = o => o is EmployeeTasksRow lRow && _owner.Shows(lRow) };
    }

    public EmployeeTasks Source { get; }

    /// <summary>Naam boven de lijst.</summary>
    public string Name { get; }

    /// <summary>Mag taken afvinken.</summary>
    public bool CanTick { get; }

    /// <summary>Mag taken toevoegen en wijzigen.</summary>
    public bool CanChange { get; }

    /// <summary>Medewerker van de lijst.</summary>
    internal Employee Employee { get; }

    /// <summary>Vandaag — bepaalt welke vervolgtaken al zichtbaar worden en de status van de deadline.</summary>
    public DateTime Today { get; }

    /// <summary>Deadline tonen — alleen in de eigen lijst.</summary>
    public bool ShowDueDate { get; }

    public ObservableCollection<EmployeeTasksRow> Rows { get; } = new ObservableCollection<EmployeeTasksRow>();

    public ListCollectionView View { get; }

    /// <summary>Aantal open taken, zonder latere taken uit een reeks.</summary>
    public int OpenCount { get { return Rows.Count(r => !r.IsFinished && !r.IsLaterInSeries); } }

    /// <summary>Ledennaam van een ledennummer, of null.</summary>
    internal string MemberNameOf(int aMemberId)
    {
      return _owner.MemberNameOf(aMemberId);
    }

    /// <summary>Aantal open taken gewijzigd.</summary>
    public void CountChanged()
    {
      OnPropertyChanged("OpenCount");
      _owner.CountChanged(this);
    }

    /// <summary>Na gewijzigd filter of zoekopdracht — zicht meteen toepassen.</summary>
    public void Refresh()
    {
      // ListCollectionView.Refresh throws while an edit or add transaction is open, so any pending
      // edit is committed first.
      if (View.IsEditingItem) { View.CommitEdit(); }
      // Same rule for a new item that is still being added.
      if (View.IsAddingNew) { View.CommitNew(); }
      View.Refresh();
    }

    private sealed class TaskOrder : IComparer
    {
      /* Eerst de open taken op deadline (zonder deadline achteraan), dan de afgewerkte van nieuw naar oud. */
      public int Compare(object x, object y)
      {
        if (!(x is EmployeeTasksRow lA) || !(y is EmployeeTasksRow lB)) { return 0; }
        // Open tasks always sort before finished ones.
        if (lA.IsFinished != lB.IsFinished) { return lA.IsFinished ? 1 : -1; }

        int lCompare;
        if (lA.IsFinished)
        {
          // Arguments are swapped so the newest finish comes first. Nullable.Compare ranks null
          // below any value, so finished tasks without a finish date sort last. Creation time
          // breaks ties, oldest first.
          lCompare = Nullable.Compare(lB.Task.FinishedOn, lA.Task.FinishedOn);
          return lCompare == 0 ? lA.CreatedOn.CompareTo(lB.CreatedOn) : lCompare;
        }

        // Open tasks without a deadline go after all dated ones. For example, a task due on the
        // 3rd, then one due on the 9th, then one with no date.
        if (lA.DueDate.HasValue != lB.DueDate.HasValue) { return lA.DueDate.HasValue ? -1 : 1; }
        lCompare = Nullable.Compare(lA.DueDate, lB.DueDate);
        return lCompare == 0 ? lA.CreatedOn.CompareTo(lB.CreatedOn) : lCompare;
      }
    }
  }

  /// <summary>Eén rij in de takenlijst.</summary>
  public sealed class EmployeeTasksRow : ObservableObject
  {
    private readonly EmployeeTasksList _list;

    public EmployeeTasksRow(EmployeeTasksList aList, EmployeeTask aTask)
    {
      _list = aList;
      Task = aTask;
    }

    public EmployeeTask Task { get; }

    /// <summary>Mag afvinken.</summary>
    public bool CanEdit { get { return _list.CanTick; } }

    /// <summary>Mag wijzigen.</summary>
    public bool CanChange { get { return _list.CanChange; } }

    /// <summary>Verwijderen met wijzigingsrecht, of een eigen taak met afvinkrecht.</summary>
    public bool CanDelete { get { return _list.CanChange || (_list.CanTick && _list.Employee != null && Task.EmployeeId == _list.Employee.EmployeeId); } }

    public bool IsLaterInSeries
    {
      get
      {
        if ((Task.RecurringTaskId ?? 0) <= 0) { return false; }
        // Only tasks from a series, meaning a recurring id above zero, whose start date lies after
        // the list's Today count as later.
        return Task.StartDate.HasValue && Task.StartDate.Value.Date > _list.Today;
      }
    }

    public string Body { get { return Task.Body; } }

    public string Subject
    {
      get { return Task.Subject; }
      set
      {
        string lValue = value ?? string.Empty;
        if (lValue == Task.Subject) { return; }

        Task.Subject = lValue;
        OnPropertyChanged("Subject");
      }
    }

    /// <summary>
    /// Tooltip bij het onderwerp: aanmaakdatum, aanmaker en de lange tekst.
    /// </summary>
    public string SubjectToolTip
    {
      get { return string.Format("{0}: {1:dd/MM/yyyy HH:mm}", T.Or("lblcreatedon", "Aanmaakdatum"), CreatedOn)
          + (string.IsNullOrWhiteSpace(CreatedBy) ? string.Empty : " · " + CreatedBy)
          + (string.IsNullOrWhiteSpace(Body) ? string.Empty : Environment.NewLine + Environment.NewLine + Body.Trim()); }
    }

    /// <summary>Taak als popup tonen.</summary>
    public bool IsPopup
    {
      get { return Task.TaskType == EmployeeTask.TaskTypeType.Popup; }
      set
      {
        // Turning the popup off makes the task a routine task.
        EmployeeTask.TaskTypeType lType = value ? EmployeeTask.TaskTypeType.Popup : EmployeeTask.TaskTypeType.Normal;
        if (lType == Task.TaskType) { return; }

        Task.TaskType = lType;
        OnPropertyChanged("IsPopup");
      }
    }

    public DateTime? DueDate
    {
      get { return Task.PlannedDate; }
      set
      {
        /* Op dagniveau vergelijken en bewaren. */
        DateTime? lValue = value?.Date;
        // Only the day counts: changing 10:00 to 15:00 on the same day is no change, and the
        // stored value is always the bare date.
        if (Nullable.Equals(lValue, Task.PlannedDate?.Date)) { return; }

        Task.SetPlannedDate(lValue);
        OnPropertyChanged("DueDate");
        OnPropertyChanged("DueText");
        OnPropertyChanged("DueState");
      }
    }

    public TaskDueState DueState
    {
      get
      {
        if (!DueDate.HasValue) { return TaskDueState.None; }
        // A finished task with a deadline never shows as late.
        if (IsFinished) { return TaskDueState.Later; }

        DateTime lDate = DueDate.Value.Date;
        if (lDate < _list.Today) { return TaskDueState.Late; }
        if (lDate == _list.Today) { return TaskDueState.Today; }
        return TaskDueState.Later;
      }
    }

    /// <summary>Deadline als tekst — zonder jaar in het lopende jaar, en "vandaag" in plaats van de datum.</summary>
    public string DueText
    {
      get
      {
        if (!DueDate.HasValue) { return "-"; }

        DateTime lDate = DueDate.Value;
        // The year is shown only when it differs from the year of Today. For example, "ma 03/06"
        // this year, "ma 03/06/2025" otherwise, in the current culture.
        string lDay = lDate.ToString(lDate.Year == _list.Today.Year ? "ddd dd/MM" : "ddd dd/MM/yyyy", CultureInfo.CurrentCulture);
        string lHour = Task.HasTimeSlot ? " " + lDate.ToString("HH:mm", CultureInfo.CurrentCulture) : string.Empty;
        switch (DueState)
        {
          case TaskDueState.Today: return T.Or("lbltoday", "Vandaag").ToLower(CultureInfo.CurrentCulture) + lHour;
          case TaskDueState.Late: return lDay + lHour + " · " + T.Or("lbllate", "Te laat").ToLower(CultureInfo.CurrentCulture);
          default: return lDay + lHour;
        }
      }
    }

    public int? MemberId
    {
      get { return Task.MemberId; }
    }

    /// <summary>Ledennummer als tekst; ongeldige invoer laat het nummer ongewijzigd.</summary>
    public string MemberIdText
    {
      get { return Task.MemberId?.ToString() ?? string.Empty; }
      set
      {
        string lTried = (value ?? string.Empty).Trim();
        // Empty text clears the number. Text that does not parse, such as "12a", keeps the current
        // number.
        int? lValue = lTried.Length == 0 ? (int?)null : (int.TryParse(lTried, out int lTyped) ? lTyped : Task.MemberId);
        if (lValue != Task.MemberId) { Task.MemberId = lValue; }
        // Raised even when nothing changed, so the box reverts to the stored number after invalid
        // input.
        OnPropertyChanged("MemberIdText");
        RefreshMember();
      }
    }

    public bool HasMember
    {
      get { return (Task.MemberId ?? 0) > 0; }
    }

    /// <summary>Ledennaam — null zonder ledennummer of als het lid niet gevonden is.</summary>
    public string MemberName
    {
      get { return HasMember ? _list.MemberNameOf(Task.MemberId.Value) : null; }
    }

    /// <summary>Ledennaam, of het nummer als de naam onbekend is.</summary>
    public string MemberLinkText
    {
      // Example: member 42 with a known name shows the name, otherwise "42"; without a member it
      // shows "-".
      get { return !HasMember ? "-" : (MemberName ?? Task.MemberId.Value.ToString()); }
    }

    /// <summary>Nummer achter de naam — alleen als de naam gevonden is.</summary>
    public string MemberNumberText
    {
      get { return !HasMember || MemberName == null ? string.Empty : Task.MemberId.Value.ToString(); }
    }

    /// <summary>Na invoer of nieuwe namen — ledengegevens opnieuw melden.</summary>
    public void RefreshMember()
    {
      OnPropertyChanged("MemberId");
      OnPropertyChanged("HasMember");
      OnPropertyChanged("MemberName");
      OnPropertyChanged("MemberLinkText");
      OnPropertyChanged("MemberNumberText");
    }

    public DateTime CreatedOn { get { return Task.CreatedOn; } }

    public string CreatedBy { get { return Task.CreatedBy; } }

    public bool IsFinished { get { return Task.TaskStatus == EmployeeTask.TaskStatusType.Finished; } }

    /// <summary>Tooltip van de statusknop.</summary>
    public string StatusToolTip
    {
      get { return IsFinished ? T.Or("lblOpen", "Open") : T.Or("BTNREADY", "Klaar"); }
    }

    public void RefreshStatus()
    {
      OnPropertyChanged("IsFinished");
      OnPropertyChanged("StatusToolTip");
      // Finishing a task changes its deadline state and text too, because a finished task is never
      // late.
      OnPropertyChanged("DueState");
      OnPropertyChanged("DueText");
    }
  }
}
