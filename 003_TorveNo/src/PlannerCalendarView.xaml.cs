/*
 * Hosts the planner for one activity group in a WPF user control. The constructor wires the
 * surface's open, add, move, context-menu, resource-menu and key events to handlers in this class.
 * Those handlers open dialogs or change data through the view model's feed, then nearly all of
 * them end in ReloadAsync. ReloadAsync loads the current period from _vm and pushes its resources,
 * time frame and blocks into the surface. _vm holds the group, view, visible period and
 * permissions, while the surface holds the selection, so ShowCalendar must set a group before any
 * load does anything. A timer polls the feed's last-modified time and reloads when the stored data
 * is newer than the last load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;
using SalesCalendarItem = Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem;

namespace TorveNo
{
  public partial class PlannerCalendarView : UserControl
  {
    /// <summary>
    /// Serves as both the DataContext and the only source of group, period, permissions, resources
    /// and blocks; the surface is only refreshed from it in ReloadAsync and ApplyResources.
    /// </summary>
    private readonly PlannerCalendarViewModel _vm;
    /// <summary>
    /// The interval stays at its default of zero unless the auto-refresh parameter gives a positive
    /// value, and the visibility handler only starts the timer when the interval is above zero.
    /// </summary>
    private readonly DispatcherTimer _refreshTimer = new DispatcherTimer();
    /// <summary>
    /// Items taken by the last copy and used by PasteItems. A copy with nothing selected keeps the
    /// previous list, and switching group in ShowCalendar clears it.
    /// </summary>
    private List<CalendarItem> _copied;
    /// <summary>
    /// Stays false until the first ShowCalendar call, which then starts on today instead of the
    /// surface's selected day and scrolls to work hours.
    /// </summary>
    private bool _loadedOnce;
    /// <summary>
    /// Set by ForgetResources so that the next ShowCalendar treats even the same group id as a new
    /// group and reloads from scratch.
    /// </summary>
    private bool _forgotten;

    public PlannerCalendarView(ConnectedUser aUser)
    {
      InitializeComponent();
      _vm = new PlannerCalendarViewModel(aUser);
      DataContext = _vm;

      // These tooltips are only initial values; UpdateNavTooltips rewrites them whenever the view
      // or group changes.
      surface.TodayText = T.Or("lblToday", "Vandaag");
      btnPrev.ToolTip = T.Or("lblPreviousDay", "Vorige dag");
      btnNext.ToolTip = T.Or("lblNextDay", "Volgende dag");

      // De schakelaar toont enkel de weergaven.
      btnView.Views = new[] { ViewSwitchKind.Day, ViewSwitchKind.Week, ViewSwitchKind.Month, ViewSwitchKind.Planner };
      // The PropertyChanged handler below keeps the switch in step when the view model changes its
      // view for other reasons.
      btnView.Selected = PlannerViewSwitch.ToSwitch(_vm.View);
      btnView.ViewChosen += View_Chosen;
      _vm.PropertyChanged += (s, e) =>
      {
        if (e.PropertyName == nameof(_vm.View)) btnView.Selected = PlannerViewSwitch.ToSwitch(_vm.View);
      };

      surface.BlockOpen += OpenBlock;
      // Passing aFromSelection true makes AddItem do nothing unless a valid resource column is
      // selected.
      surface.AddRequested += () => AddItem(null, true);
      surface.BlockMoved += OnBlockMoved;
      surface.ContextRequested += ShowContextMenu;
      surface.ResourceMenuRequested += ShowResourceMenu;
      surface.PreviewKeyDown += Surface_PreviewKeyDown;
      // Listeners receive only the date part of the selection start, not the hour.
      surface.SelectionChanged += () => DayChanged?.Invoke(surface.SelectedStart.Date);

      // The handler awaits AutoRefreshAsync, which catches its own exceptions, so a failed poll
      // does not escape the timer tick.
      _refreshTimer.Tick += async (s, e) => await AutoRefreshAsync();
      double lSeconds;
      // The value is parsed with the invariant culture and raised to at least five seconds. For
      // example, "2" gives 5 s and "30" gives 30 s, while a non-number, zero or a negative value
      // leaves the interval at zero.
      if (double.TryParse(_vm.Param("calendar_auto_refresh"), System.Globalization.NumberStyles.Any,
        System.Globalization.CultureInfo.InvariantCulture, out lSeconds) && lSeconds > 0)
        _refreshTimer.Interval = TimeSpan.FromSeconds(Math.Max(5, lSeconds));
      // The timer only runs while the control is visible, so hidden planners do not poll the feed.
      IsVisibleChanged += (s, e) =>
      {
        if (IsVisible && _refreshTimer.Interval > TimeSpan.Zero) _refreshTimer.Start();
        else _refreshTimer.Stop();
      };
    }

    private Window Owner
    {
      get { return Window.GetWindow(this); }
    }

    private string EmployeeName
    {
      // Falls back to an empty string when there is no user or current employee. This name is
      // passed as the acting employee to the move, delete and cancel calls.
      get { return _vm.User?.CurrentEmployee?.FullName ?? string.Empty; }
    }

    // ---------------------------------------------------------------- laden
    //
    // Het ouderrooster geeft de activiteitengroep waarvoor de planner open
    // gaat.
    public void ShowCalendar(int aGroupId)
    {
      // A null current group always counts as new, because null never equals an int id.
      bool lNewGroup = _vm.Group?.Id != aGroupId || _forgotten;
      _forgotten = false;
      if (lNewGroup || !_loadedOnce)
      {
        // Showing the same planner again keeps the day the user had selected; the first show uses
        // today.
        DateTime lDay = _loadedOnce ? surface.SelectedStart.Date : DateTime.Today;
        _vm.ShowGroup(aGroupId, lDay);
        _copied = null;
        DateTime lWork = lDay.Add(_vm.WorkBegin);
        // Selects the first work hour of that day in column 0, for example 08:00–09:00 when
        // WorkBegin is 08:00; in month view the whole day from midnight is selected.
        surface.SelectRange(lWork, _vm.View == PlannerView.Month ? lDay.AddDays(1) : lWork.AddHours(1), 0);
      }
      // Not awaited. The surface only scrolls to work hours on the first load or after a group
      // change, so a plain re-show keeps the scroll position.
      _ = ReloadAsync(lNewGroup || !_loadedOnce);
      _loadedOnce = true;
      UpdateNavTooltips();
    }

    /// <summary>
    /// Does nothing until ShowCalendar has set a group. It then loads, pushes resources, frame and
    /// data in that order, and moves the selection back inside the loaded window if it fell
    /// outside.
    /// </summary>
    private async Task ReloadAsync(bool aScrollToWork = false)
    {
      if (_vm.Group == null) return;
      // Edit permission is applied before loading, so it is updated even when the load fails or
      // returns false.
      surface.CanEdit = _vm.AllowUpdate;
      try
      {
        // A false result leaves the surface showing the previous data, with no message.
        if (!await _vm.LoadAsync()) return;
      }
      catch (Exception ex)
      {
        DebugLog.Warn("planner: laden: " + ex, "Planner");
        MessageDialog.Warn(Owner, ex.Message);
        return;
      }
      surface.SetResources(_vm.Resources);
      surface.SetFrame(_vm.View, _vm.FirstDate, _vm.Resolution, _vm.WorkBegin, _vm.WorkEnd, _vm.Weeks, aScrollToWork);
      surface.SetData(_vm.Blocks, _vm.Shifts, _vm.Captions, _vm.UseShiftBands);
      // The visible window is half-open: [FirstDate, FirstDate + VisibleDays). With FirstDate on
      // the 3rd and 7 visible days, a selection on the 10th is outside it.
      if (surface.SelectedStart < _vm.FirstDate || surface.SelectedStart >= _vm.FirstDate.AddDays(_vm.VisibleDays))
      {
        // Today is preferred when it lies in the window, otherwise the first visible day; either
        // way the first work hour is selected.
        DateTime lTarget = _vm.FirstDate <= DateTime.Today && DateTime.Today < _vm.FirstDate.AddDays(_vm.VisibleDays)
          ? DateTime.Today : _vm.FirstDate;
        DateTime lWork = lTarget.Add(_vm.WorkBegin);
        // Math.Max keeps the column at 0 when no resource column is selected, which the surface
        // reports as a negative index.
        surface.SelectRange(lWork, lWork.AddHours(1), Math.Max(0, surface.SelectedResource));
      }
      // Focusing the surface lets Surface_PreviewKeyDown receive the keyboard shortcuts straight
      // after a load.
      surface.Focus();
    }

    private async Task AutoRefreshAsync()
    {
      // The group is captured so the background query uses the id that was current when the poll
      // started.
      CalendarGroup lGroup = _vm.Group;
      // Skipped while the control is hidden or the view model reports it is busy.
      if (lGroup == null || !IsVisible || _vm.IsBusy) return;
      try
      {
        // The query runs on the thread pool. A reload only happens when the stored modification
        // time is later than LoadedAt; a null result means no reload.
        DateTime? lModified = await Task.Run(() => _vm.Feed.LastModified(lGroup.Id));
        if (lModified.HasValue && lModified.Value > _vm.LoadedAt) await ReloadAsync();
      }
      catch (Exception ex)
      {
        // Timer errors are only logged, never shown, so a failing feed does not raise a dialog on
        // every tick.
        DebugLog.Warn("planner: automatisch vernieuwen: " + ex.Message, "Planner");
      }
    }

    private void Refresh_Click(object sender, RoutedEventArgs e)
    {
      _ = ReloadAsync();
    }

    /// <summary>
    /// Herleest de planner, ook wanneer de activiteitengroep niet verandert.
    /// </summary>
    public void Reload()
    {
      _ = ReloadAsync();
    }

    /// <summary>
    /// Laat de planner vergeten welke activiteitengroep ze toont; de volgende
    /// oproep van <see cref="ShowCalendar"/> leest alles opnieuw.
    /// </summary>
    public void ForgetResources()
    {
      _vm.ForgetResources();
      _forgotten = true;
    }

    /// <summary>
    /// Moves the period to today and selects the first work hour in the current column, then
    /// reloads with a scroll to work hours.
    /// </summary>
    private void Today_Click(object sender, RoutedEventArgs e)
    {
      _vm.GoTo(DateTime.Today);
      DateTime lWork = DateTime.Today.Add(_vm.WorkBegin);
      surface.SelectRange(lWork, lWork.AddHours(1), surface.SelectedResource);
      _ = ReloadAsync(true);
    }

    private void Prev_Click(object sender, RoutedEventArgs e)
    {
      Step(-1);
    }

    private void Next_Click(object sender, RoutedEventArgs e)
    {
      Step(1);
    }

    /// <summary>
    /// aDirection is -1 or 1 from the buttons, and _vm.Navigate moves the period by that many
    /// steps. Block selection is cleared because the selected blocks belong to the old period.
    /// </summary>
    private void Step(int aDirection)
    {
      _vm.Navigate(aDirection);
      surface.ClearBlockSelection();
      _ = ReloadAsync();
    }

    private void UpdateNavTooltips()
    {
      // Only Day and Scheduler step by a day; every other view, month included, gets the week
      // tooltips.
      bool lDay = _vm.View == PlannerView.Day || _vm.View == PlannerView.Scheduler;
      btnPrev.ToolTip = lDay ? T.Or("lblPreviousDay", "Vorige dag") : T.Or("btnPreviousWeek", "Vorige week");
      btnNext.ToolTip = lDay ? T.Or("lblNextDay", "Volgende dag") : T.Or("btnNextWeek", "Volgende week");
    }

    // ------------------------------------------------------------ navigatie

    private void Period_Click(object sender, RoutedEventArgs e)
    {
      // The handler is detached while the calendar is synced to the current selection, so these
      // assignments do not trigger GoToDate.
      dateCalendar.SelectedDatesChanged -= DateCalendar_SelectedDatesChanged;
      dateCalendar.SelectedDate = surface.SelectedStart.Date;
      dateCalendar.DisplayDate = surface.SelectedStart.Date;
      dateCalendar.SelectedDatesChanged += DateCalendar_SelectedDatesChanged;
      datePopup.IsOpen = true;
    }

    private void DateCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
    {
      if (dateCalendar.SelectedDate is DateTime lDate)
      {
        datePopup.IsOpen = false;
        // Releases any mouse capture left by the calendar after the popup closes, so the next
        // click reaches the planner.
        System.Windows.Input.Mouse.Capture(null);
        GoToDate(lDate);
      }
    }

    /// <summary>Geselecteerde kalenderdag, telkens wanneer de selectie in de
    /// planner verandert.</summary>
    public event Action<DateTime> DayChanged;

    public DateTime SelectedDay
    {
      get { return surface.SelectedStart.Date; }
    }

    /// <summary>
    /// Springt naar de gevraagde datum en selecteert het eerste werkuur. Ligt
    /// de datum al in de zichtbare periode, dan wordt er niet opnieuw gelezen.
    /// </summary>
    public void GoToDate(DateTime aDate)
    {
      // Does nothing before a group is shown. A date already inside the loaded window only moves
      // the selection and does not reload.
      if (_vm.Group == null) return;
      DateTime lDate = aDate.Date;
      bool lAlreadyVisible = lDate >= _vm.FirstDate && lDate < _vm.FirstDate.AddDays(_vm.VisibleDays);
      if (!lAlreadyVisible) _vm.GoTo(lDate);
      DateTime lWork = lDate.Add(_vm.WorkBegin);
      // In month view the selection spans a full day starting at the work hour; in the other views
      // it spans one hour.
      surface.SelectRange(lWork, _vm.View == PlannerView.Month ? lWork.AddDays(1) : lWork.AddHours(1),
        Math.Max(0, surface.SelectedResource));
      if (!lAlreadyVisible) _ = ReloadAsync(true);
    }

    private void View_Chosen(ViewSwitchKind aView)
    {
      // Choosing the view already shown is ignored. The selected day is passed so the new period
      // can be built around it.
      PlannerView lView = PlannerViewSwitch.ToPlannerView(aView);
      if (_vm.View == lView) return;
      _vm.SetView(lView, surface.SelectedStart.Date);
      UpdateNavTooltips();
      // Het zichtbare tijdvenster kan veranderen — altijd herlezen.
      _ = ReloadAsync(true);
    }

    private void Add_Click(object sender, RoutedEventArgs e)
    {
      if (_vm.AllowUpdate) AddItem(null);
    }

    private void More_Click(object sender, RoutedEventArgs e)
    {
      // The menu opens under the add button. When no activity group gives any entries, it falls
      // back to a single generic add item.
      ContextMenu lMenu = new ContextMenu { PlacementTarget = btnAdd, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
      List<MenuItem> lItems = ActivityGroupItems();
      foreach (MenuItem lItem in lItems) lMenu.Items.Add(lItem);
      if (lItems.Count == 0)
      {
        MenuItem lAdd = new MenuItem { Header = T.Or("btnAdd", "Toevoegen"), Icon = Icon("add2"), IsEnabled = _vm.AllowUpdate };
        lAdd.Click += (s, a) => AddItem(null);
        lMenu.Items.Add(lAdd);
      }
      lMenu.IsOpen = true;
    }

    private void Print_Click(object sender, RoutedEventArgs e)
    {
      PlannerPrint.Preview(Owner, _vm, surface.SelectedStart.Date, null);
    }

    /// <summary>
    /// Builds one submenu per activity group of the user, each listing activity set ids. With
    /// calendar group sets, entries come from those sets; without them, they come from the user's
    /// activities owned by the current club or by owner 0. Groups without entries are left out, and
    /// an exception returns whatever was built up to that point.
    /// </summary>
    private List<MenuItem> ActivityGroupItems()
    {
      List<MenuItem> lMenu = new List<MenuItem>();
      ConnectedUser lUser = _vm.User;
      CalendarGroup lCalendarGroup = _vm.Group;
      if (lCalendarGroup == null) return lMenu;
      try
      {
        // With no current club the id is 0, so only activities with owner 0 pass the owner test.
        int lClubId = lUser.CurrentClub?.Id ?? 0;
        foreach (ActivityGroup lGroup in lUser.ActivityGroups)
        {
          MenuItem lGroupItem = new MenuItem { Header = lGroup.Description, Icon = Icon("cubes") };
          List<string> lActivities = new List<string>();
          if (lCalendarGroup.CalendarGroupSets.Count > 0)
          {
            foreach (CalendarGroupSet lSet in lCalendarGroup.CalendarGroupSets)
            {
              if (lSet.SetId.Length > 0 && lSet.Activity.GroupId == lGroup.Id && lSet.Activity.Active)
                lActivities.Add(lSet.SetId);
            }
          }
          else
          {
            foreach (Activity lActivity in lUser.Activities)
            {
              if (lActivity.SetId.Length > 0 && lActivity.GroupId == lGroup.Id && lActivity.Active
                && (lActivity.OwnerId == lClubId || lActivity.OwnerId == 0)) lActivities.Add(lActivity.SetId);
            }
          }
          foreach (string lName in lActivities)
          {
            // A set id with no matching activity still gives a menu item; clicking it calls
            // AddItem(null), which creates a blank one-hour item.
            Activity lActivity = lUser.Activities.FindById(lName);
            MenuItem lItem = new MenuItem { Header = lName, IsEnabled = _vm.AllowUpdate };
            try
            {
              // A failing image is ignored, so the entry stays in the menu without an icon.
              if (lActivity != null && lActivity.HasImage)
                lItem.Icon = new Image { Source = ToImage(lActivity.ImageRaw), Width = 16, Height = 16 };
            }
            catch { }
            lItem.Click += (s, a) => AddItem(lActivity);
            lGroupItem.Items.Add(lItem);
          }
          if (lGroupItem.Items.Count > 0) lMenu.Add(lGroupItem);
        }
      }
      catch (Exception ex)
      {
        DebugLog.Warn("planner: activiteitenmenu: " + ex.Message, "Planner");
      }
      return lMenu;
    }

    /// <summary>
    /// Returns null for null or empty bytes. With OnLoad caching the whole stream is decoded inside
    /// EndInit, which is why the stream can be disposed right after. Decoding at 32 px wide keeps
    /// the bitmap small for a 16 px icon, and Freeze makes it immutable.
    /// </summary>
    private static System.Windows.Media.ImageSource ToImage(byte[] aBytes)
    {
      if (aBytes == null || aBytes.Length == 0) return null;
      System.Windows.Media.Imaging.BitmapImage lImage = new System.Windows.Media.Imaging.BitmapImage();
      using (MemoryStream lStream = new MemoryStream(aBytes))
      {
        lImage.BeginInit();
        lImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
        lImage.DecodePixelWidth = 32;
        lImage.StreamSource = lStream;
        lImage.EndInit();
      }
      lImage.Freeze();
      return lImage;
    }

    // ------------------------------------------------------------- acties

    /// <summary>
    /// Pictogram voor een menuknop. Oude namen worden vertaald naar de namen
    /// uit de lucide verzameling; onbekende namen blijven ongewijzigd.
    /// </summary>
    private static FrameworkElement Icon(string aName)
    {
      // Maps three names to others before the lookup; any other name is passed through unchanged.
      return RecordMenu.Icon(aName == "add2" ? "Plus" : aName == "printer2" ? "Printer"
        : aName == "cubes" ? "Boxes" : aName);
    }

    /// <summary>
    /// Dispatches on the block's source type. A sale step opens the replan dialog and reloads only
    /// when Replan returns true. An appointment opens its window. A calendar item opens the
    /// activity editor. Any other source, or a block without a feed, is ignored.
    /// </summary>
    private void OpenBlock(PlannerBlock aBlock)
    {
      if (aBlock?.Feed == null) return;
      object lSource = aBlock.Feed.Source;
      if (lSource is SaleStep lStep)
      {
        try
        {
          if (SaleStepPlanner.Replan(Owner, _vm.User, lStep))
            _ = ReloadAsync();
        }
        catch (Exception ex)
        {
          DebugLog.Warn("planner: leadstap plannen: " + ex, "Planner");
          MessageDialog.Warn(Owner, ex.Message);
        }
        return;
      }
      if (lSource is SalesCalendarItem lAppointment) { OpenAppointment(lAppointment); return; }
      if (!(lSource is CalendarItem lItem)) return;
      // Builds a new CalendarItem from the block's id instead of passing the block's own instance
      // to the editor.
      OpenActivity(new CalendarItem(_vm.User, lItem.Id, 0));
    }

    /// <summary>Opent een verkoopafspraak van het bord en herleest daarna
    /// de planner.</summary>
    private void OpenAppointment(SalesCalendarItem aAppointment)
    {
      try
      {
        new SalesAppointmentWindow(Owner, _vm.User, aAppointment.Calendar, aAppointment,
          DateTime.MinValue).ShowDialog();
      }
      catch (Exception ex)
      {
        DebugLog.Warn("planner: afspraak openen: " + ex, "Planner");
        MessageDialog.Warn(Owner, ex.Message);
      }
      // Reloads even when the window failed to open.
      _ = ReloadAsync();
    }

    /// <summary>
    /// The racket window is used when the group is in racket mode; both editors return whether the
    /// item was saved and hand out the saved item. Only a successful save leads to
    /// FollowActivityAsync.
    /// </summary>
    private void OpenActivity(CalendarItem aItem)
    {
      bool lOk;
      CalendarItem lSaved;
      try
      {
        lOk = RacketSportWindow.IsRacketMode(_vm.User, _vm.Group)
          ? RacketSportWindow.Open(Window.GetWindow(this), _vm.User, aItem, out lSaved)
          : ActivityWindow.Open(Window.GetWindow(this), _vm.User, aItem, out lSaved);
      }
      catch (Exception ex)
      {
        DebugLog.Warn("activiteit openen: " + ex, "Planner");
        MessageDialog.Warn(Window.GetWindow(this), ex.Message);
        return;
      }
      if (lOk)
        _ = FollowActivityAsync(lSaved);
    }

    /// <summary>
    /// Herlaadt de planner na het opslaan en selecteert het blok dat zopas
    /// bewerkt of aangemaakt werd.
    /// </summary>
    private async Task FollowActivityAsync(CalendarItem aItem)
    {
      // Without a saved item with a positive id there is nothing to locate, so it only reloads.
      if (aItem == null || aItem.Id <= 0 || _vm.Group == null)
      {
        await ReloadAsync();
        return;
      }
      // Een nieuw of verplaatst item kan buiten het zichtbare venster vallen.
      DateTime lDay = aItem.StartTime.Date;
      // The period moves first so the saved item falls inside the window that ReloadAsync then
      // loads.
      if (lDay < _vm.FirstDate || lDay >= _vm.FirstDate.AddDays(_vm.VisibleDays))
        _vm.GoTo(lDay);
      await ReloadAsync();
      // After the reload the block is found by item id. Every block's Selected flag is reset so
      // only this one stays selected, and the surface range and column are set to the block's own.
      PlannerBlock lBlock = _vm.Blocks.FirstOrDefault(b => b.Feed?.Source is CalendarItem lExisting && lExisting.Id == aItem.Id);
      if (lBlock == null) return;
      foreach (PlannerBlock b in _vm.Blocks) b.Selected = ReferenceEquals(b, lBlock);
      surface.SelectRange(lBlock.Start, lBlock.End, Math.Max(0, lBlock.Resource));
    }

    /// <summary>
    /// Takes the room or employee from the selected column, depending on EmployeeView. It then
    /// builds one of three new items: from an activity, from a dragged range, or a blank hour
    /// starting at the selection. The new item always goes through OpenActivity for editing.
    /// </summary>
    private void AddItem(Activity aActivity, bool aFromSelection = false)
    {
      if (!_vm.AllowUpdate || _vm.Group == null) return;
      int lRoom = 0;
      int? lEmp = null;
      int lColumn = surface.SelectedResource;
      if (lColumn >= 0 && lColumn < _vm.Resources.Count)
      {
        if (_vm.EmployeeView) lEmp = _vm.Resources[lColumn].EmployeeId;
        else lRoom = _vm.Resources[lColumn].RoomId;
      }
      else if (aFromSelection)
        return;
      DateTime lStart = surface.SelectedStart;
      DateTime lEnd;
      CalendarItem lItem;
      if (aActivity != null)
      {
        lEnd = lStart.AddMinutes(aActivity.DurationMinutes);
        // With a fixed start hour the selected time is kept only for its date. For example, a
        // selection at 14:00 on the 5th with a fixed 09:30 start and 90 minutes gives 09:30–11:00
        // on the 5th.
        if (aActivity.HasfixedStartHour)
        {
          lStart = lStart.Date.AddHours(aActivity.FixedStartHour).AddMinutes(aActivity.FixedStartMinute);
          lEnd = lStart.AddMinutes(aActivity.DurationMinutes);
        }
        lItem = new CalendarItem(_vm.User, 0, lStart, lEnd, aActivity.SetId, aActivity.SetId, aActivity.Maximum, aActivity.Maximum, false, lEmp, "", lRoom,
          null, null, aActivity.Cost1, _vm.Group, RacketSportStatus.NoRacketNoBall, false);
      }
      else if (aFromSelection)
      {
        // Een sleep over het oppervlak opent meteen een nieuw blok voor het
        // gekozen tijdvak.
        lEnd = _vm.View == PlannerView.Month ? lStart.AddHours(1) : surface.SelectedEnd;
        // A zero-length or reversed selection is widened to one hour.
        if (lStart >= lEnd) lEnd = lStart.AddHours(1);
        lItem = new CalendarItem(_vm.User, 0, lStart, lEnd, _vm.Group.Description, "", 1, 1, false, lEmp, "", lRoom,
          null, null, null, _vm.Group, RacketSportStatus.NoRacketNoBall, false);
      }
      else
      {
        lItem = new CalendarItem(_vm.User, 0, lStart, lStart.AddHours(1), string.Empty, string.Empty,
          0, 0, false, lEmp, string.Empty, lRoom, null, null, 0m, _vm.Group, RacketSportStatus.NoRacketNoBall, false);
      }
      OpenActivity(lItem);
    }

    /// <summary>
    /// By the time this runs the surface has already drawn the block at its new place. Refresh puts
    /// it back when there is no source, no edit permission, or the user declines. A resize (aGrow)
    /// skips the confirmation question.
    /// </summary>
    private async void OnBlockMoved(PlannerBlock aBlock, DateTime aStart, DateTime aEnd, int aResource, bool aGrow)
    {
      object lSource = aBlock.Feed?.Source;
      if (lSource == null || !_vm.AllowUpdate)
      {
        surface.Refresh();
        return;
      }
      if (!aGrow && !MessageDialog.Ask(Owner, T.Get("msgMoveCalendarItem")))
      {
        // Teruglopen: het blok stond al op de oude plaats.
        surface.Refresh();
        return;
      }
      try
      {
        int? lRoom = null;
        int? lEmp = null;
        // Outside the resource columns both room and employee stay null for the move calls.
        if (aResource >= 0 && aResource < _vm.Resources.Count)
        {
          if (_vm.EmployeeView) lEmp = _vm.Resources[aResource].EmployeeId;
          else lRoom = _vm.Resources[aResource].RoomId;
        }
        // The name and user are read here on the UI thread, because the move lambdas below run on
        // the thread pool.
        string lName = EmployeeName;
        ConnectedUser lUser = _vm.User;
        if (lSource is CalendarItem lItem)
        {
          // Schuiven kan botsen met de planning van een coach.
          await CoachClashPrompt.SaveAsync(Owner, lUser, () => Task.Run(() =>
          {
            CalendarItem lMove = new CalendarItem(lUser, lItem.Id, 0);
            _vm.Feed.Move(lMove, aStart, aEnd, lRoom, lEmp, lName);
          }));
        }
        else if (lSource is SaleStep lStep)
        {
          // Verplaatsen van de stap zelf; de mails die daaruit volgen worden
          // daarna voorgelegd.
          List<ComposedMail> lMails = new List<ComposedMail>();
          Employee lEmployee = _vm.Employee;
          // The step's employee comes from the target column, then from its current PlannedFor,
          // then 0. In a room view lEmp is null, so PlannedFor is kept.
          int lStepEmp = lEmp ?? lStep.PlannedFor ?? 0;
          // MoveStep fills lMails on the background thread. The balloon text and the mail prompt
          // are only shown after it returns.
          ReturnModel lResult = await Task.Run(() => new SalesCalendarFeed(lUser)
            .MoveStep(lStep, aStart, aEnd, lStepEmp, lEmployee, lMails));
          if (!string.IsNullOrEmpty(lResult?.BalloonInfo))
            MessageDialog.Info(Owner, aBlock.Feed.LeadName, lResult.BalloonInfo);
          MoveMailPrompt.Ask(Owner, lUser, lStep.SaleId, lMails);
        }
        else if (lSource is SalesCalendarItem lAppointment)
        {
          // In a room view lEmp is null, so the appointment keeps its own employee.
          int lAppEmp = lEmp ?? lAppointment.EmployeeId;
          await Task.Run(() => new SalesCalendarFeed(lUser)
            .MoveAppointment(lAppointment, aStart, aEnd, lAppEmp, lName));
        }
      }
      catch (Exception ex)
      {
        DebugLog.Warn("planner: verplaatsen: " + ex, "Planner");
        MessageDialog.Warn(Owner, ex.Message);
      }
      // The reload runs even after a failure, so the surface shows the stored positions again.
      await ReloadAsync();
    }

    /// <summary>
    /// Marks only the shortcuts it acts on as handled. Return with no selected block, and Delete
    /// without delete permission, fall through to the surface.
    /// </summary>
    private void Surface_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      bool lControl = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0;
      if (lControl && e.Key == System.Windows.Input.Key.C) CopyItems();
      else if (lControl && e.Key == System.Windows.Input.Key.V) PasteItems();
      else if (lControl && e.Key == System.Windows.Input.Key.A) surface.SelectAll();
      else if (lControl && e.Key == System.Windows.Input.Key.U) UnCancelItems();
      else if (e.Key == System.Windows.Input.Key.F5) _ = ReloadAsync();
      else if (e.Key == System.Windows.Input.Key.Delete && _vm.AllowDelete) RemoveSelectedItems();
      else if (e.Key == System.Windows.Input.Key.Return)
      {
        PlannerBlock lFirst = surface.SelectedBlocks.FirstOrDefault();
        if (lFirst != null) OpenBlock(lFirst);
        else return;
      }
      else return;
      e.Handled = true;
    }

    /// <summary>
    /// The block section appears only when the click was on a block, and the select, copy and paste
    /// items are always added. Leave blocks get no color item. Print, remove all, reservation,
    /// cancel and repeat items appear only for activity blocks and the matching permission.
    /// </summary>
    private void ShowContextMenu(PlannerBlock aBlock)
    {
      ContextMenu lMenu = new ContextMenu();
      if (aBlock != null)
      {
        bool lActivity = aBlock.Feed.Kind == PlannerFeedKind.Activity;
        AddMenu(lMenu, T.Or("mnuOpen", "Openen"), () => OpenBlock(aBlock), icon: MahApps.Metro.IconPacks.PackIconLucideKind.ExternalLink);
        if (_vm.AllowUpdate && aBlock.Feed.Kind != PlannerFeedKind.Leave)
          AddMenu(lMenu, T.Or("lblColor", "Kleur"), ChooseColor, icon: MahApps.Metro.IconPacks.PackIconLucideKind.Palette);
        if (lActivity)
          AddMenu(lMenu, T.Or("btnPrint", "Afdrukken"), () => PlannerPrint.Preview(Owner, _vm, aBlock.Start.Date, aBlock), icon: MahApps.Metro.IconPacks.PackIconLucideKind.Printer);
        if (_vm.AllowDelete)
        {
          lMenu.Items.Add(new Separator());
          AddMenu(lMenu, T.Or("btnRemove", "Verwijder"), RemoveSelectedItems,
            icon: MahApps.Metro.IconPacks.PackIconLucideKind.Trash2, danger: true);
          if (lActivity)
            AddMenu(lMenu, T.Or("btnRemoveAll", "Verwijder alle"), RemoveAllOfSelected,
              icon: MahApps.Metro.IconPacks.PackIconLucideKind.ListX, danger: true);
        }
        if (lActivity)
        {
          if (_vm.AllowReservation || _vm.AllowUpdate)
          {
            lMenu.Items.Add(new Separator());
            if (_vm.AllowReservation)
              AddMenu(lMenu, T.Or("msgCancelReservations", "Reservaties annuleren"), CancelReservationsOfSelected, icon: MahApps.Metro.IconPacks.PackIconLucideKind.UserRoundX);
            if (_vm.AllowUpdate)
            {
              // The block's cancelled flag decides whether the menu offers activate or cancel,
              // even though those actions work on the whole selection.
              if (aBlock.Feed.Cancelled)
                AddMenu(lMenu, T.Or("btnActivate", "Activeer"), UnCancelItems, icon: MahApps.Metro.IconPacks.PackIconLucideKind.CircleCheck);
              else
                AddMenu(lMenu, T.Or("BTNCANCEL", "Annuleren"), CancelItems, icon: MahApps.Metro.IconPacks.PackIconLucideKind.Ban);
            }
          }
        }
        if (lActivity && _vm.AllowUpdate)
        {
          lMenu.Items.Add(new Separator());
          AddMenu(lMenu, T.Or("BTNREPEATPLANNING", "Herhalen"), RepeatSelected, icon: MahApps.Metro.IconPacks.PackIconLucideKind.Repeat);
        }
        lMenu.Items.Add(new Separator());
      }
      AddMenu(lMenu, T.Or("lblSelectAll", "Alles selecteren"), surface.SelectAll, icon: MahApps.Metro.IconPacks.PackIconLucideKind.ListChecks);
      // Copy is enabled only when the selection holds at least one activity block with an item,
      // the same filter CopyItems uses.
      AddMenu(lMenu, T.Or("lblCopy", "Kopiëren"), CopyItems, surface.SelectedBlocks.Any(b => b.Item != null && b.Feed.Kind == PlannerFeedKind.Activity), icon: MahApps.Metro.IconPacks.PackIconLucideKind.CopyPlus);
      AddMenu(lMenu, T.Or("lblPaste", "Plakken"), PasteItems, _copied != null && _copied.Count > 0 && _vm.AllowUpdate, icon: MahApps.Metro.IconPacks.PackIconLucideKind.ClipboardPaste);
      lMenu.PlacementTarget = surface;
      lMenu.IsOpen = true;
    }

    /// <summary>
    /// Every item runs aAction on click. With danger set, both the text and the icon take their
    /// foreground from the "Bad" resource.
    /// </summary>
    private static void AddMenu(ContextMenu aMenu, string aText, Action aAction, bool aEnabled = true,
      MahApps.Metro.IconPacks.PackIconLucideKind? icon = null, bool danger = false)
    {
      MenuItem lItem = new MenuItem { Header = aText, IsEnabled = aEnabled };
      if (icon != null)
      {
        MahApps.Metro.IconPacks.PackIconLucide lIcon = new MahApps.Metro.IconPacks.PackIconLucide
        {
          Kind = icon.Value,
          Width = 14,
          Height = 14,
        };
        if (danger) lIcon.SetResourceReference(Control.ForegroundProperty, "Bad");
        lItem.Icon = lIcon;
      }
      if (danger) lItem.SetResourceReference(Control.ForegroundProperty, "Bad");
      lItem.Click += (s, e) => aAction();
      aMenu.Items.Add(lItem);
    }

    /// <summary>
    /// Shows a checkable list of resource columns that stays open on click; at least one column
    /// must always stay visible.
    /// </summary>
    private void ShowResourceMenu()
    {
      if (_vm.Resources.Count == 0) return;
      ContextMenu lMenu = new ContextMenu { PlacementTarget = surface };
      MenuItem lAll = new MenuItem { Header = T.Or("lblSelectAll", "Alles selecteren"), StaysOpenOnClick = true, Icon = AppIcons.Element("ListChecks", 15) };
      List<MenuItem> lItems = new List<MenuItem>();
      lAll.Click += (s, e) =>
      {
        // Acts as a toggle: if any column is hidden, all become visible; if all are visible, only
        // column 0 stays. With three visible columns, clicking leaves only column 0.
        bool lAny = _vm.Resources.Any(r => !r.Visible);
        for (int i = 0; i < _vm.Resources.Count; i++)
        {
          bool lVisible = lAny || i == 0;
          _vm.SetResourceVisible(i, lVisible);
          // lItems is filled by the loop below before the menu opens, so index i matches resource
          // i.
          lItems[i].IsChecked = lVisible;
        }
        ApplyResources();
      };
      lMenu.Items.Add(lAll);
      lMenu.Items.Add(new Separator());
      for (int i = 0; i < _vm.Resources.Count; i++)
      {
        int lIndex = i;
        MenuItem lItem = new MenuItem { Header = _vm.Resources[i].Text, IsCheckable = true, IsChecked = _vm.Resources[i].Visible, StaysOpenOnClick = true };
        lItem.Click += (s, e) =>
        {
          // Unchecking the last visible column is undone by checking it again.
          if (!lItem.IsChecked && _vm.Resources.Count(r => r.Visible) <= 1)
          {
            lItem.IsChecked = true;
            return;
          }
          _vm.SetResourceVisible(lIndex, lItem.IsChecked == true);
          ApplyResources();
        };
        lItems.Add(lItem);
        lMenu.Items.Add(lItem);
      }
      lMenu.IsOpen = true;
    }

    /// <summary>
    /// Re-applies column visibility from the loaded data, without calling LoadAsync.
    /// </summary>
    private void ApplyResources()
    {
      surface.SetResources(_vm.Resources);
      surface.SetData(_vm.Blocks, _vm.Shifts, _vm.Captions, _vm.UseShiftBands);
    }

    /// <summary>Geselecteerde activiteiten.</summary>
    private List<PlannerBlock> SelectedActivities()
    {
      // Keeps only activity blocks that carry an item, so every caller can use b.Item without a
      // null check.
      return surface.SelectedBlocks.Where(b => b.Feed.Kind == PlannerFeedKind.Activity && b.Item != null).ToList();
    }

    // ------------------------------------------------------------ bewerken

    private void ChooseColor()
    {
      // Verlof heeft geen kleur — dat deel van de selectie wordt overgeslagen.
      List<PlannerBlock> lSelected = surface.SelectedBlocks.Where(b => b.Feed.Kind != PlannerFeedKind.Leave).ToList();
      if (lSelected.Count == 0) return;
      // The palette starts from the first selected block's color. Each block's color is saved
      // through its own source type, but one exception stops the loop for the remaining blocks.
      // The planner reloads afterwards either way.
      ColorPalette.Show(null, lSelected[0].Feed.Color, true, true, argb =>
      {
        try
        {
          foreach (PlannerBlock block in lSelected)
          {
            // Elk planbaar item binnen het bord heeft een eigen bewaarlogica;
            // de kleur hoort exact bij die record-eigenaar.
            switch (block.Feed.Source)
            {
              case CalendarItem item:
                item.UpdateColorId(argb);
                break;
              case SaleStep step:
                step.ColorId = argb;
                step.Update(string.Empty);
                break;
              case SalesCalendarItem app:
                app.ColorId = argb;
                app.Update(EmployeeName);
                break;
            }
          }
        }
        catch (Exception ex)
        {
          MessageDialog.Warn(Owner, ex.Message);
        }
        ReloadAsync();
      });
    }

    /// <summary>
    /// Leave blocks are excluded. One confirmation covers the whole count. Each item then fails or
    /// is skipped on its own while the loop goes on, and a single reload follows.
    /// </summary>
    private void RemoveSelectedItems()
    {
      if (!_vm.AllowDelete) return;
      List<PlannerBlock> lSelected = surface.SelectedBlocks.Where(b => b.Feed.Kind != PlannerFeedKind.Leave).ToList();
      if (lSelected.Count == 0) return;
      if (!MessageDialog.Ask(Owner, ClubUtilities.ResolvePlural(T.Get("msgAskNbrItemsDelete", lSelected.Count.ToString()), lSelected.Count))) return;
      foreach (PlannerBlock block in lSelected)
      {
        try
        {
          switch (block.Feed.Source)
          {
            case CalendarItem item:
              List<int> lInvoices = item.InvoicedSaleLineInvoices;
              // Items with invoiced sale lines are skipped with a warning listing the invoices.
              if (lInvoices.Count > 0)
              {
                MessageDialog.Warn(Owner, string.Format(T.Or("msgposlineinvoicedreadonly",
                  "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur."), string.Join(", ", lInvoices)));
                break;
              }
              int lBookings = _vm.Feed.CountReservations(item);
              // Items with reservations need a second confirmation naming the booking count and
              // day; declining skips just that item.
              if (lBookings > 0 && !MessageDialog.Ask(Owner, ClubUtilities.ResolvePlural(T.Get("msgAskDeleteCalId", lBookings.ToString(), item.StartTime.ToLongDateString()), lBookings)))
                break;
              _vm.Feed.Delete(item, _vm.Group, EmployeeName);
              break;
            case SaleStep step:
              step.Delete(string.Empty);
              break;
            case SalesCalendarItem appointment:
              appointment.Delete();
              break;
          }
        }
        catch (Exception ex)
        {
          DebugLog.Warn("planner: verwijderen: " + ex, "Planner");
          MessageDialog.Warn(Owner, ex.Message);
        }
      }
      ReloadAsync();
    }

    /// <summary>
    /// Only the first selected activity is passed to the remove window, whatever else is selected.
    /// </summary>
    private void RemoveAllOfSelected()
    {
      if (!_vm.AllowDelete) return;
      PlannerBlock lFirst = SelectedActivities().FirstOrDefault();
      if (lFirst == null) return;
      try
      {
        CalendarItem lItem = new CalendarItem(_vm.User, lFirst.Item.Id, 0);
        CalendarRemoveWindow.Open(Owner, _vm.User, new List<CalendarItem> { lItem });
      }
      catch (Exception ex)
      {
        DebugLog.Warn("planner: verwijder alle: " + ex, "Planner");
        MessageDialog.Warn(Owner, ex.Message);
      }
      ReloadAsync();
    }

    private void RepeatSelected()
    {
      if (!_vm.AllowUpdate || _vm.Group == null) return;
      List<CalendarItem> lItems = SelectedActivities().Select(b => b.Item).ToList();
      if (lItems.Count == 0) return;
      // Reloads only when the repeat window reports true.
      if (CalendarRepeatWindow.ForPlanner(Owner, _vm.User, _vm.Group, lItems))
        _ = ReloadAsync();
    }

    /// <summary>
    /// Asks once per non-cancelled selected activity; declining skips only that one. Reservations
    /// are cancelled before the item itself.
    /// </summary>
    private void CancelItems()
    {
      if (!_vm.AllowUpdate) return;
      foreach (PlannerBlock block in SelectedActivities().Where(b => !b.Feed.Cancelled))
      {
        if (!MessageDialog.Ask(Owner, T.Get("msgAskDeleteContinue"))) continue;
        try
        {
          CalendarItem lItem = new CalendarItem(_vm.User, block.Item.Id, 0);
          CancelReservations(lItem);
          lItem.CancelItem(EmployeeName);
        }
        catch (Exception ex)
        {
          DebugLog.Warn("planner: annuleren: " + ex, "Planner");
          MessageDialog.Warn(Owner, ex.Message);
        }
      }
      _ = ReloadAsync();
    }

    private void CancelReservationsOfSelected()
    {
      if (!_vm.AllowReservation) return;
      foreach (PlannerBlock block in SelectedActivities())
      {
        try
        {
          CancelReservations(new CalendarItem(_vm.User, block.Item.Id, 0));
        }
        catch (Exception ex)
        {
          DebugLog.Warn("planner: reservaties annuleren: " + ex, "Planner");
          MessageDialog.Warn(Owner, ex.Message);
        }
      }
      _ = ReloadAsync();
    }

    /// <summary>
    /// The credit question is asked only when there are active bookings, the item has a cost, and
    /// its program deducts credit. The parameter blocks it only when it equals exactly "0".
    /// </summary>
    private void CancelReservations(CalendarItem aItem)
    {
      // The count is taken before cancelling, so the follow-up messages still see the original
      // number of bookings.
      int lBookings = aItem.Reservations.CountNotCancelled;
      bool lCredit = false;
      if (lBookings > 0 && aItem.HasCost && aItem.HasProgram && aItem.Program.DeductCredit && _vm.Param("enable_credit_return_cancel") != "0")
        lCredit = MessageDialog.Ask(Owner, T.Get("msgCreditBack", _vm.User.RoundMoneyCurrency(aItem.Cost)));
      // Kan veel inschrijvingen raken; zonder wachtcursor lijkt het programma
      // vastgelopen, terwijl het enkel nog bezig is.
      Cursor = System.Windows.Input.Cursors.Wait;
      string lMessage;
      try { lMessage = aItem.CancelReservations(lCredit, EmployeeName).Message; }
      finally { Cursor = null; }
      if (!string.IsNullOrEmpty(lMessage))
        MessageDialog.Info(Owner, aItem.Description, lMessage);
      if (lBookings > 0)
        MessageComposer.AfterActivityCancelled(Owner, _vm.User, aItem, lBookings);
    }

    /// <summary>
    /// Works only on cancelled selected activities, re-creating each item from its id, and warns on
    /// any result other than Ok.
    /// </summary>
    private void UnCancelItems()
    {
      if (!_vm.AllowUpdate) return;
      foreach (PlannerBlock block in SelectedActivities().Where(b => b.Feed.Cancelled))
      {
        ReturnModel lResult = new CalendarItem(_vm.User, block.Item.Id, 0).UnCancelItem(EmployeeName);
        // A coach clash is retried once with an override, and only if the user chooses to plan anyway.
        // Any other choice skips the item silently.
        if (lResult.ReturnCode == ReturnCodes.EmployeeAlreadyPlanned)
        {
          if (CoachClashPrompt.Ask(Owner, _vm.User, lResult.Message, false) != CoachClashMode.Allow) continue;
          // The override is limited to the using block, so it covers only the retry.
          using (CoachDoubleBooking.Override(_vm.User?.CurrentEmployee, CoachClashMode.Allow))
            lResult = new CalendarItem(_vm.User, block.Item.Id, 0).UnCancelItem(EmployeeName);
        }
        if (lResult.ReturnCode != ReturnCodes.Ok)
          MessageDialog.Warn(Owner, lResult.Message);
      }
      _ = ReloadAsync();
    }

    /// <summary>
    /// Stores the blocks' item instances; an empty selection leaves the previous copy in place.
    /// </summary>
    private void CopyItems()
    {
      List<CalendarItem> lItems = SelectedActivities().Select(b => b.Item).ToList();
      if (lItems.Count > 0) _copied = lItems;
    }

    /// <summary>
    /// The selected column supplies both a room id and an employee id, and the feed's Paste gets
    /// both together with EmployeeView.
    /// </summary>
    private void PasteItems()
    {
      if (_copied == null || _copied.Count == 0 || !_vm.AllowUpdate || _vm.Group == null) return;
      int lColumn = surface.SelectedResource;
      int lRoom = 0;
      int lEmp = 0;
      if (lColumn >= 0 && lColumn < _vm.Resources.Count)
      {
        lRoom = _vm.Resources[lColumn].RoomId;
        lEmp = _vm.Resources[lColumn].EmployeeId;
      }
      // Eén item, of plakken in dag- of weekweergave, neemt de gekozen kolom
      // over.
      bool lTakeColumn = _copied.Count == 1 || _vm.View == PlannerView.Day || _vm.View == PlannerView.Week;
      try
      {
        Cursor = System.Windows.Input.Cursors.Wait;
        DateTime lTarget = surface.SelectedStart;
        // Pastes relative to the selection start. The month flag is passed so the feed knows the
        // target is a day rather than a time slot.
        CoachClashPrompt.Save(Owner, _vm.User, () => _vm.Feed.Paste(_copied, _vm.Group, lTarget,
          _vm.View == PlannerView.Month, lTakeColumn, lRoom, lEmp, _vm.EmployeeView, EmployeeName));
      }
      catch (Exception ex)
      {
        DebugLog.Warn("planner: plakken: " + ex, "Planner");
        MessageDialog.Warn(Owner, ex.Message);
      }
      finally
      {
        Cursor = null;
      }
      _ = ReloadAsync();
    }
  }
}
