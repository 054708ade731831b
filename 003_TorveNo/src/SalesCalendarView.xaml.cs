/*
 * Hosts a sales calendar surface next to an embedded panel for planning a sale step into a slot,
 * and turns surface events into business-layer actions. Nothing is loaded until the view is first
 * shown: EnsureOpenAsync opens the view model once, and ReloadAsync then pushes resources, frame
 * and blocks into the surface. Each action that changes data, whether adding, opening, moving,
 * recolouring or deleting, finishes with a reload. PlanSlotAsync puts the surface into pick mode
 * and waits on the plan panel. A click on the surface confirms the plan panel, and the panel
 * reports its slot back through ShowSlot. Blocks are dispatched by their source type: sale steps,
 * sales appointments, or activities from the linked agenda.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem;

namespace TorveNo
{
    /// <summary>
    /// Saleskalender met een paneel om een verkoopstap in een slot te plannen.
    /// </summary>
    public partial class SalesCalendarView : UserControl
    {
        /// <summary>
        /// View model shared by every handler. Its Calendar being non-null is the sign that opening
        /// succeeded, and many methods return early while it is still null.
        /// </summary>
        private readonly SalesCalendarViewModel _vm;
        private bool _opened = false;   // Opmaak + laden is niet goedkoop: het gebeurt pas als de kalender getoond wordt
        private readonly SaleStepPlanPanel _plan;   // Het plan-een-slot paneel: embedded in het rechterpaneel, niet als modaal venster
        private Task<bool> _opening;                // De openstart: één keer starten, iedereen erop laten wachten

        public SalesCalendarView(ConnectedUser aUser)
        {
            InitializeComponent();
            _vm = new SalesCalendarViewModel(aUser);
            DataContext = _vm;

            // The surface is configured and its events are wired before the view model is loaded.
            // Because of this, ReloadAsync only has to push data into it.
            surface.TodayText = T.Or("lblToday", "Vandaag");
            SyncViewSwitch();
            btnView.ViewChosen += View_Chosen;
            // Both the view and the picking state affect which views the switch offers, so a
            // change to either resynchronises it.
            _vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(SalesCalendarViewModel.View) || e.PropertyName == nameof(SalesCalendarViewModel.IsPicking)) SyncViewSwitch(); };
            surface.BlockOpen += OpenBlock;
            surface.AddRequested += AddItem;
            surface.BlockMoved += OnBlockMoved;
            surface.ContextRequested += ShowContextMenu;
            surface.ResourceMenuRequested += ShowResourceMenu;
            surface.PreviewKeyDown += Surface_PreviewKeyDown;
            // Each selection change reports the selected day to listeners. While a plan is active,
            // it also passes the start and the column's employee to the panel, with 0 when no
            // column is selected. The lambda reads _plan only when it is invoked, after the
            // constructor has assigned it.
            surface.SelectionChanged += () =>
            {
                DayChanged?.Invoke(surface.SelectedStart.Date);
                if (_plan.IsActive) _plan.OnCalendarSelection(surface.SelectedStart, SelectedColumn()?.EmployeeId ?? 0);
            };

            surface.PlainShiftBands = true;
            surface.ShowBlockTime = true;
            surface.ScrollToFirstShift = true;
            surface.DefaultScrollHour = 7;
            surface.MinColumnWidth = 160;
            surface.FreeText = T.Or("lblSpotFree", "Vrij");
            surface.FullText = T.Or("lblFull", "Volzet");
            surface.PickText = T.Or("lblLeadsCalNewAppointment", "Nieuwe afspraak") + " · " + T.Or("lblclicktoconfirm", "klik om te bevestigen");
            // A confirmed pick on the surface completes the plan panel's pending task. That task
            // is the one PlanSlotAsync awaits.
            surface.PickConfirmed += () => _plan.Confirm();

            // ShowSlot is passed as the callback the panel uses to highlight its chosen slot on
            // this surface.
            _plan = new SaleStepPlanPanel(aUser, ShowSlot);
            _plan.OpenLeadRequested += id => ShellLinks.OpenLead?.Invoke(id, null);
            planHost.Content = _plan;

            // Hiding the view cancels a pending plan, so PlanSlotAsync ends instead of waiting on
            // a calendar nobody can see.
            IsVisibleChanged += (s, e) =>
            {
                if (!IsVisible && _plan.IsActive) _plan.Cancel();
            };
        }

        /// <summary>Een verkoopstap inplannen door in de kalender een slot te kiezen.</summary>
        public async Task<bool> PlanSlotAsync(Sale aSale, SaleStep aSaleStep, bool aUpdate)
        {
            // Opening may fail, for example when the view model cannot open. In that case no plan
            // is started and false is returned.
            if (!await EnsureOpenAsync()) return false;
            // Only one plan runs at a time. A plan that is still pending is cancelled before the
            // new one starts.
            if (_plan.IsActive) _plan.Cancel();
            // The panel's task is started first, then picking mode is switched on. Setting
            // IsPicking makes SyncViewSwitch limit the switch to day and week.
            var lDone = _plan.PlanAsync(_vm.Calendar, aSale, aSaleStep, aUpdate);
            _vm.PickTitle = _plan.StepText;
            _vm.IsPicking = true;
            // The pick marker is never shorter than one grid step. With a resolution of 15 and a
            // plan duration of 30 the marker is 30 minutes long; with a plan duration of 0 it
            // falls back to 15.
            surface.PickDuration = Math.Max(_vm.Resolution, _plan.PlanDuration);
            surface.PickMode = true;
            // The finally block leaves pick mode whether the plan completes, is cancelled or
            // throws.
            try { return await lDone; }
            finally { surface.PickMode = false; _vm.IsPicking = false; }
        }

        private Window Owner => Window.GetWindow(this);

        /// <summary>Gebruiker selecteert in de kalender een andere dag (eigen venster luistert).</summary>
        public event Action<System.DateTime> DayChanged;

        /// <summary>Dag van de huidige selectie.</summary>
        public System.DateTime SelectedDay => surface.SelectedStart.Date;

        /// <summary>Wordt opgeroepen als de kalender getoond wordt.</summary>
        public async void ShowCalendar()
        {
            // The first call opens and loads the calendar. Later calls only reload without
            // scrolling, because _opened stays true once opening has started.
            if (!_opened) await EnsureOpenAsync();
            else await ReloadAsync(false);
        }

        /// <summary>De kalender openen als dat nog niet gebeurde. Gelijktijdige oproepen wachten op dezelfde openstart.</summary>
        internal Task<bool> EnsureOpenAsync()
        {
            // Once the calendar exists, the method returns an already completed true. Before that,
            // the first call stores the OpenCoreAsync task and every concurrent caller awaits that
            // same task.
            if (_vm.Calendar != null) return Task.FromResult(true);
            return _opening ?? (_opening = OpenCoreAsync());
        }

        private async Task<bool> OpenCoreAsync()
        {
            // _opened is set before the await. If opening throws, both it and _opening are
            // cleared, so the next ShowCalendar or EnsureOpenAsync tries again from scratch.
            _opened = true;
            try { await _vm.OpenAsync(System.DateTime.Today); }
            catch (Exception ex) { _opened = false; _opening = null; DebugLog.Warn("saleskalender: openen: " + ex, "SalesCalendar"); MessageDialog.Warn(Owner, ex.Message); return false; }
            // The initial selection is today. The tooltips depend on the view the view model
            // opened with.
            SelectDay(System.DateTime.Today, 0);
            UpdateNavTooltips();
            await ReloadAsync(true);
            return true;
        }

        /// <summary>
        /// Fire-and-forget wrapper for event handlers. ReloadAsync catches its own load errors, so
        /// the discarded task does not carry load failures.
        /// </summary>
        private void Reload(bool aScrollToWork = false) => _ = ReloadAsync(aScrollToWork);

        private async Task ReloadAsync(bool aScrollToWork)
        {
            if (_vm.Calendar == null) return;
            // Editing is switched on before each load.
            surface.CanEdit = true;
            // If LoadAsync returns false, the surface keeps its previous content and selection
            // untouched.
            try { if (!await _vm.LoadAsync()) return; }
            catch (Exception ex) { DebugLog.Warn("saleskalender: laden: " + ex, "SalesCalendar"); MessageDialog.Warn(Owner, ex.Message); return; }
            surface.SetResources(_vm.Resources);
            // aScrollToWork is passed only as true by navigation that targets a specific day, such
            // as opening, today, the date picker, a view change or GoToDate. This lets those moves
            // scroll the working hours into view, while refresh and prev/next keep the scroll
            // position.
            surface.SetFrame(_vm.View, _vm.FirstDate, _vm.Resolution, _vm.WorkBegin, _vm.WorkEnd, _vm.Weeks, aScrollToWork);
            surface.SetData(_vm.Blocks, _vm.Shifts, _vm.Captions, _vm.UseShiftBands);
            // Selectie mag na heropenen niet in een dag vallen die niet (meer) getoond wordt.
            if (surface.SelectedStart < _vm.FirstDate || surface.SelectedStart >= _vm.FirstDate.AddDays(_vm.VisibleDays))
            {
                // Example: if FirstDate is a Monday with 7 visible days and the selection lies on
                // the following Tuesday, the selection becomes today when today is within that
                // week, and otherwise the Monday. The column index is kept, with -1 clamped to 0.
                var lDay = _vm.FirstDate <= System.DateTime.Today && System.DateTime.Today < _vm.FirstDate.AddDays(_vm.VisibleDays)
                    ? System.DateTime.Today : _vm.FirstDate;
                SelectDay(lDay, Math.Max(0, surface.SelectedResource));
            }
            surface.Focus();
        }

        /// <summary>De getoonde periode opschuiven zodat deze dag zichtbaar is.</summary>
        public void GoToDate(System.DateTime aDate)
        {
            if (_vm.Calendar == null) return;
            var lDate = aDate.Date;
            // The visible range is half-open: FirstDate is included and FirstDate plus VisibleDays
            // is excluded.
            var lAlreadyShown = lDate >= _vm.FirstDate && lDate < _vm.FirstDate.AddDays(_vm.VisibleDays);
            // When the date is already visible, only the selection moves and no reload happens.
            // Otherwise the view model moves to the date, the selection is set, and then a reload
            // scrolls to it.
            if (!lAlreadyShown) _vm.GoTo(lDate);
            SelectDay(lDate, Math.Max(0, surface.SelectedResource));
            if (!lAlreadyShown) Reload(true);
        }

        /// <summary>
        /// De selectie op (een deel van) een dag zetten: in de maandweergave de hele dag, anders het werkdeel (9u -
        /// 10u).
        /// </summary>
        private void SelectDay(System.DateTime aDay, int aResource)
        {
            var lDay = aDay.Date;
            // Month view selects the whole day. The other views select 9:00 to 10:00 on that day.
            if (_vm.View == PlannerView.Month) surface.SelectRange(lDay, lDay.AddDays(1), aResource);
            else surface.SelectRange(lDay.AddHours(9), lDay.AddHours(10), aResource);
        }

        // ---------- Navigatie ----------

        private void Refresh_Click(object sender, RoutedEventArgs e) => Reload(false);

        private void Today_Click(object sender, RoutedEventArgs e)
        {
            // Today is selected before the reload. The selection is therefore already inside the
            // new range, and ReloadAsync's out-of-range correction does not change it.
            _vm.GoTo(System.DateTime.Today);
            SelectDay(System.DateTime.Today, Math.Max(0, surface.SelectedResource));
            Reload(true);                      // Doelpunt vandaag → de werkdag(en)/werkweek scrollt nu netjes mee bovenaan
        }

        private void Prev_Click(object sender, RoutedEventArgs e) => Step(-1);

        private void Next_Click(object sender, RoutedEventArgs e) => Step(1);

        private void Step(int aDirection)
        {
            // Blocks from the previous period cannot stay selected after the period moves. The
            // time selection is not cleared here; ReloadAsync moves it back into the new range if
            // needed.
            _vm.Navigate(aDirection);
            surface.ClearBlockSelection();
            Reload(false);
        }

        private void UpdateNavTooltips()
        {
            // Day and scheduler views step by a day. All other views, month included, use the week
            // tooltips.
            var lByDay = _vm.View == PlannerView.Day || _vm.View == PlannerView.Scheduler;
            btnPrev.ToolTip = lByDay ? T.Or("lblPreviousDay", "Vorige dag") : T.Or("btnPreviousWeek", "Vorige week");
            btnNext.ToolTip = lByDay ? T.Or("lblNextDay", "Volgende dag") : T.Or("btnNextWeek", "Volgende week");
        }

        // De schakelknop weerspiegelt het aanzicht - wordt het aanzicht elders gezet dan moet de keuze meebewegen.
        private void SyncViewSwitch()
        {
            // Tijdens het kiezen van een slot zijn enkel dag en week beschikbaar.
            btnView.Views = _vm.IsPicking
                ? new[] { ViewSwitchKind.Day, ViewSwitchKind.Week }
                : new[] { ViewSwitchKind.Day, ViewSwitchKind.Week, ViewSwitchKind.Month, ViewSwitchKind.Planner };
            // The selected entry follows the view model's view, so a change made elsewhere, such
            // as through SetView, is reflected in the switch.
            btnView.Selected = PlannerViewSwitch.ToSwitch(_vm.View);
        }

        private void View_Chosen(ViewSwitchKind aView)
        {
            var lView = PlannerViewSwitch.ToPlannerView(aView);
            // Choosing the view that is already active does nothing, so no reload happens.
            if (_vm.View == lView) return;
            // The selected day anchors the new period, which keeps it visible after the switch.
            _vm.SetView(lView, surface.SelectedStart.Date);
            UpdateNavTooltips();
            Reload(true);                      // Doelpunt = de aankomende dag/periode → bovenaan leggen
        }

        private void PickDate_Click(object sender, RoutedEventArgs e) => datePopup.IsOpen = !datePopup.IsOpen;

        private void DatePopup_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!datePicker.SelectedDate.HasValue) return;
            var lDate = datePicker.SelectedDate.Value;
            datePopup.IsOpen = false;
            _vm.GoTo(lDate);
            // The new date keeps the time of day and the column of the current selection. For
            // example, a 14:00 to 15:00 selection on one day becomes 14:00 to 15:00 on the picked
            // day.
            surface.SelectRange(lDate.Add(surface.SelectedStart.TimeOfDay), lDate.Add(surface.SelectedEnd.TimeOfDay), surface.SelectedResource);
            Reload(true);                      // Doelpunt = de aangeklikte dag → bovenaan leggen
        }

        private void Add_Click(object sender, RoutedEventArgs e) => AddAppointment(null);

        /// <summary>
        /// Menu naast ‘+’: de activiteiten gegroepeerd per programma. Zijn er geen, dan toont het menu enkel
        /// ‘Toevoegen’ voor een gewone afspraak.
        /// </summary>
        private void More_Click(object sender, RoutedEventArgs e)
        {
            var lMenu = new ContextMenu { PlacementTarget = btnAdd, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            var lGroups = ActivityGroupItems();
            foreach (var lGroup in lGroups) lMenu.Items.Add(lGroup);
            // When no group has any qualifying activity, the menu falls back to a single Add entry
            // for a plain appointment.
            if (lGroups.Count == 0)
            {
                var lNew = new MenuItem { Header = T.Or("btnAdd", "Toevoegen"), Icon = Icon("add2") };
                lNew.Click += (s, e2) => AddAppointment(null);
                lMenu.Items.Add(lNew);
            }
            lMenu.IsOpen = true;
        }

        private void Print_Click(object sender, RoutedEventArgs e)
            => SalesCalendarPrint.Preview(Owner, _vm, surface.SelectedStart.Date, null);

        /// <summary>Programma's met de activiteiten waaruit een afspraak gekozen kan worden.</summary>
        private List<MenuItem> ActivityGroupItems()
        {
            var lGroups = new List<MenuItem>();
            var lUser = _vm.User;
            try
            {
                // With no current club the id is 0, so only activities whose owner is 0 pass the
                // owner filter below.
                var lClubId = lUser.CurrentClub?.Id ?? 0;
                foreach (var lGroup in lUser.ActivityGroups)
                {
                    // Groups without a description get a generic heading.
                    var lGroupMenu = new MenuItem { Header = string.IsNullOrEmpty(lGroup.Description) ? T.Or("LBLPLANNERPROGRAMS", "Activiteiten") : lGroup.Description, Icon = Icon("cubes") };
                    foreach (var lActivity in lUser.Activities)
                    {
                        // Alleen actieve activiteiten van deze groep, van deze club of van alle clubs
                        if (string.IsNullOrEmpty(lActivity.SetId)) continue;
                        // Single and twin events are left out, as are inactive activities,
                        // activities without a SetId, activities from other groups, and activities
                        // owned by another club.
                        if (lActivity.Type == SetType.SingleEvent || lActivity.Type == SetType.TwinEvent) continue;
                        if (!lActivity.Active) continue;
                        if (lActivity.GroupId != lGroup.Id) continue;
                        if (lActivity.OwnerId != lClubId && lActivity.OwnerId != 0) continue;
                        // A local copy is taken, so each menu item's click handler opens its own
                        // activity.
                        var lChosen = lActivity;
                        var lItem = new MenuItem { Header = lActivity.SetId };
                        lItem.Click += (s, e) => AddAppointment(lChosen);
                        lGroupMenu.Items.Add(lItem);
                    }
                    // Empty groups are dropped, so the menu only lists groups that contain at
                    // least one activity.
                    if (lGroupMenu.Items.Count > 0) lGroups.Add(lGroupMenu);
                }
            }
            catch (Exception ex) { DebugLog.Warn("saleskalender: activiteitenmenu: " + ex.Message, "SalesCalendar"); }
            return lGroups;
        }

        /// <summary>
        /// Translates the three names add2, printer2 and cubes into other icon names for
        /// RecordMenu. Any other name is passed through unchanged.
        /// </summary>
        private static FrameworkElement Icon(string aName) => RecordMenu.Icon(aName == "add2" ? "Plus" : aName == "printer2" ? "Printer" : aName == "cubes" ? "Boxes" : aName);

        /// <summary>Het blok openen volgens zijn bron: een verkoopstap opnieuw plannen, een afspraak of activiteit bewerken.</summary>
        private void OpenBlock(PlannerBlock aBlock)
        {
            // A null block, feed or source matches no case, so nothing opens. The sales-namespace
            // CalendarItem means a sales appointment, while the BusinessLayer CalendarItem means
            // an activity.
            switch (aBlock?.Feed?.Source)
            {
                case SaleStep lSaleStep:
                    ReplanStep(lSaleStep);
                    break;
                case CalendarItem lSaleItem:
                    EditAppointment(lSaleItem, DateTime.MinValue, 0, null);
                    break;
                case Drabezo.TorveNo.BusinessLayer.CalendarItem lActivity:
                    // Activities are opened from a fresh instance loaded by id, not from the
                    // block's own object.
                    OpenActivity(new Drabezo.TorveNo.BusinessLayer.CalendarItem(_vm.User, lActivity.Id, 0));
                    break;
            }
        }

        /// <summary>
        /// async void handler, so every exception is caught here and shown. Otherwise it would
        /// escape into the dispatcher.
        /// </summary>
        private async void ReplanStep(SaleStep aStep)
        {
            try
            {
                var lSale = new Sale(_vm.User, aStep.SaleId);
                // The Sale is loaded by the step's SaleId. Replanning uses update mode, and the
                // calendar reloads only when planning succeeded.
                if (await PlanSlotAsync(lSale, aStep, true)) Reload();
            }
            catch (Exception ex) { DebugLog.Warn("saleskalender: stap plannen: " + ex, "SalesCalendar"); MessageDialog.Warn(Owner, ex.Message); }
        }

        /// <summary>Een verkoopstap via de slotkiezer verplaatsen: de kiezer bepaalt enkel het nieuwe slot, het verplaatsen en de mails volgen daarna.</summary>
        private async Task<bool> MoveStepViaPicker(SaleStep aStep)
        {
            // The original placement is saved before the picker runs.
            var lSale = new Sale(_vm.User, aStep.SaleId);
            DateTime? lOrigStart = aStep.PlannedDate;
            DateTime? lOrigEnd = aStep.PlannedDateEnd;
            int? lOrigFor = aStep.PlannedFor;
            if (!await PlanSlotAsync(lSale, aStep, false)) return false;
            // After a successful pick the chosen slot is read from the step's planned fields.
            // Those fields are then put back to their original values, so MoveStep receives the
            // step in its old placement and the new start, end and employee as separate arguments.
            var lNewStart = aStep.PlannedDate.Value;
            var lNewEnd = aStep.PlannedDateEnd.Value;
            var lNewFor = aStep.PlannedFor.Value;
            aStep.PlannedDate = lOrigStart;
            aStep.PlannedDateEnd = lOrigEnd;
            aStep.PlannedFor = lOrigFor;
            // MoveStep fills this list with mails. MoveMailPrompt then offers them to the user.
            var lMails = new List<ComposedMail>();
            var lEmployee = _vm.Employee;
            // The employee is read on the UI thread before the move runs on a worker thread.
            var lResult = await Task.Run(() => _vm.Feed.MoveStep(aStep, lNewStart, lNewEnd, lNewFor, lEmployee, lMails));
            if (!string.IsNullOrEmpty(lResult?.BalloonInfo)) MessageDialog.Info(Owner, lSale.FullName, lResult.BalloonInfo);
            MoveMailPrompt.Ask(Owner, _vm.User, aStep.SaleId, lMails);
            return true;
        }

        /// <summary>Toevoegen vanuit de kalender: een kolom van de saleskalender krijgt een afspraak, anders een activiteit in de gekoppelde agenda.</summary>
        private void AddItem()
        {
            var lColumn = SelectedColumn();
            // An employee column with RoomId 0 that belongs to the sales calendar gets a sales
            // appointment. When there is no linked agenda, an appointment is also the only option.
            if (lColumn != null && lColumn.RoomId == 0 && _vm.Calendar?.Employees.Contains(lColumn.EmployeeId) == true) { AddAppointment(null); return; }
            if (_vm.Linked == null) { AddAppointment(null); return; }
            var lStart = surface.SelectedStart;
            var lEnd = surface.SelectedEnd;
            // An empty or inverted selection becomes one hour from its start.
            if (lStart >= lEnd) lEnd = lStart.AddHours(1);
            var lRoomId = lColumn?.RoomId ?? 0;
            // Employee columns pass their employee id and no room. Room columns pass their room id
            // and a null employee. When no column is selected, both are absent, with room 0 and a
            // null employee.
            int? lEmpId = lColumn?.RoomId == 0 ? lColumn.EmployeeId : (int?)null;
            OpenActivity(new Drabezo.TorveNo.BusinessLayer.CalendarItem(_vm.User, 0, lStart, lEnd, "", "", 1, 1, false, lEmpId, "", lRoomId, null, null, null, _vm.Linked));
        }

        /// <summary>Een activiteit openen in het activiteitenvenster.</summary>
        private void OpenActivity(Drabezo.TorveNo.BusinessLayer.CalendarItem aItem)
        {
            bool lChanged;
            try { lChanged = ActivityWindow.Open(Owner, _vm.User, aItem); }
            catch (Exception ex) { DebugLog.Warn("saleskalender: activiteit: " + ex, "SalesCalendar"); MessageDialog.Warn(Owner, ex.Message); return; }
            // The calendar reloads only when the activity window reports a change.
            if (lChanged) Reload();
        }

        private PlannerResource SelectedColumn()
        {
            var lResource = surface.SelectedResource;
            // Returns null when nothing is selected, for example with index -1, or when the index
            // is outside the current resource list.
            if (lResource < 0 || lResource >= _vm.Resources.Count) return null;
            return _vm.Resources[lResource];
        }

        private void AddAppointment(Drabezo.TorveNo.BusinessLayer.Activity aActivity)
        {
            // New appointments start at the selection start, for the selected column's employee,
            // or 0 when there is none.
            EditAppointment(null, surface.SelectedStart, SelectedColumn()?.EmployeeId ?? 0, aActivity);
        }

        private void EditAppointment(CalendarItem aItem, System.DateTime aStart, int aEmployeeId, Drabezo.TorveNo.BusinessLayer.Activity aActivity)
        {
            // Without an opened calendar there is nothing to attach the appointment to, so nothing
            // is shown.
            if (_vm.Calendar == null) return;
            var lDialog = new SalesAppointmentWindow(Owner, _vm.User, _vm.Calendar, aItem, aStart, aEmployeeId, aActivity, ShowSlot);
            if (lDialog.ShowDialog() == true) Reload();
        }

        /// <summary>De gekozen dag/tijd markeren in de kalender.</summary>
        private void ShowSlot(System.DateTime aStart, System.DateTime aEnd, int aEmployeeId)
        {
            // The marker takes the chosen slot's length in whole minutes. For example, 10:00 to
            // 10:45 gives 45. A zero or negative span keeps the previous duration.
            if (aEnd > aStart) surface.PickDuration = (int)Math.Round((aEnd - aStart).TotalMinutes);   // De markering weerspiegelt het spotlengte-slot dat gekozen werd
            // The employee's own column, meaning the one without a room, is searched for. If there
            // is none, the current column is kept, or column 0 when nothing is selected.
            var lIndex = _vm.Resources.FindIndex(r => r.EmployeeId == aEmployeeId && r.RoomId == 0);
            if (lIndex < 0) lIndex = Math.Max(0, surface.SelectedResource);
            // A slot outside the visible days first moves the period and starts a reload. The
            // selection is set right after that, and it lies inside the new range.
            if (aStart.Date < _vm.FirstDate || aStart.Date >= _vm.FirstDate.AddDays(_vm.VisibleDays)) { _vm.GoTo(aStart.Date); Reload(); }

            // Without a positive span, the selection is one grid step long.
            surface.SelectRange(aStart, aEnd > aStart ? aEnd : aStart.AddMinutes(_vm.Resolution), lIndex);
        }

        private async void OnBlockMoved(PlannerBlock aBlock, System.DateTime aStart, System.DateTime aEnd, int aResource, bool aGrow)
        {
            // Blocks without a source cannot be moved. The refresh redraws the surface without the
            // drag.
            if (aBlock.Feed?.Source == null) { surface.Refresh(); return; }

            // Verplaatsen eerst laten bevestigen, uitrekken niet
            if (!aGrow && !MessageDialog.Ask(Owner, T.Get("msgMoveCalendarItem"))) { surface.Refresh(); return; }

            // A drop outside the known columns gives employee 0 and room 0.
            var lResource = aResource >= 0 && aResource < _vm.Resources.Count ? _vm.Resources[aResource] : null;
            var lEmp = lResource?.EmployeeId ?? 0;
            var lRoom = lResource?.RoomId ?? 0;
            var lName = _vm.EmployeeName;

            try
            {
                // The moves run on a worker thread. Every value they use, such as the employee,
                // the user and the mirror flag, is captured beforehand on the UI thread.
                switch (aBlock.Feed.Source)
                {
                    case SaleStep lStep:
                        var lMails = new List<ComposedMail>();
                        var lEmployee = _vm.Employee;
                        var lResult = await Task.Run(() => _vm.Feed.MoveStep(lStep, aStart, aEnd, lEmp, lEmployee, lMails));
                        if (!string.IsNullOrEmpty(lResult?.BalloonInfo)) MessageDialog.Info(Owner, aBlock.Feed.LeadName, lResult.BalloonInfo);
                        MoveMailPrompt.Ask(Owner, _vm.User, lStep.SaleId, lMails);
                        break;
                    case CalendarItem lSaleItem:
                        await Task.Run(() => _vm.Feed.MoveAppointment(lSaleItem, aStart, aEnd, lEmp, lName));
                        break;
                    case Drabezo.TorveNo.BusinessLayer.CalendarItem lItem:
                        // A mirror block's source is not moved itself. Instead the activity is
                        // loaded again by id inside the worker and that instance is moved.
                        var lMirror = aBlock.Feed.Kind == PlannerFeedKind.Mirror;   // Spiegelblok: de activiteit zelf opnieuw laden en verplaatsen
                        var lUser = _vm.User;
                        await Task.Run(() =>
                        {
                            var lSource = lMirror ? new Drabezo.TorveNo.BusinessLayer.CalendarItem(lUser, lItem.Id, 0) : lItem;
                            _vm.Feed.MoveActivity(lSource, aStart, aEnd, lEmp, lRoom, lName);
                        });
                        break;
                }
            }
            catch (Exception ex) { DebugLog.Warn("saleskalender: verplaatsen: " + ex, "SalesCalendar"); MessageDialog.Warn(Owner, ex.Message); }
            // The calendar reloads whether the move succeeded or failed, so the surface shows the
            // stored state again.
            await ReloadAsync(false);
        }

        private void Surface_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects everything, F5 reloads, Delete removes the selection, and Enter opens
            // the first selected block. Each of these marks the key as handled.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0 && e.Key == Key.A) { surface.SelectAll(); e.Handled = true; }
            else if (e.Key == Key.F5) { Reload(); e.Handled = true; }
            else if (e.Key == Key.Delete) { RemoveSelectedItems(); e.Handled = true; }
            else if (e.Key == Key.Return)
            {
                var lBlock = surface.SelectedBlocks.FirstOrDefault();
                if (lBlock != null) { OpenBlock(lBlock); e.Handled = true; }
            }
        }

        // ---------- Rechtsklikmenu ----------

        private void ShowContextMenu(PlannerBlock aBlock)
        {
            var lMenu = new ContextMenu();
            // A right click on empty space gives a menu that only contains "select all".
            if (aBlock != null)
            {
                // Spiegelblokken en vrije slots zijn alleen-lezen: geen kleur en niet verwijderen
                var lReadOnly = aBlock.Feed.Kind == PlannerFeedKind.Mirror || aBlock.Feed.Kind == PlannerFeedKind.Vacant;
                AddMenu(lMenu, T.Or("mnuOpen", "Openen"), "ExternalLink", () => OpenBlock(aBlock));
                if (!lReadOnly) AddMenu(lMenu, T.Or("lblColor", "Kleur"), "Palette", ChooseColor);
                AddMenu(lMenu, T.Or("btnPrint", "Afdrukken"), "Printer", () => SalesCalendarPrint.Preview(Owner, _vm, aBlock.Start.Date, aBlock));
                lMenu.Items.Add(new Separator());
                // For read-only blocks the remove entry stays in the menu but is disabled, while
                // the colour entry is left out entirely.
                AddMenu(lMenu, T.Or("btnRemove", "Verwijder"), "Trash2", RemoveSelectedItems, !lReadOnly);
                lMenu.Items.Add(new Separator());
            }
            AddMenu(lMenu, T.Or("lblSelectAll", "Alles selecteren"), "ListChecks", surface.SelectAll);
            lMenu.PlacementTarget = surface;
            lMenu.IsOpen = true;
        }

        /// <summary>
        /// Adds a menu entry with a 15-pixel icon that runs aAction when clicked.
        /// </summary>
        private static void AddMenu(ContextMenu aMenu, string aText, string aIcon, Action aAction, bool aEnabled = true)
        {
            var lItem = new MenuItem { Header = aText, IsEnabled = aEnabled, Icon = AppIcons.Element(aIcon, 15) };
            lItem.Click += (s, e) => aAction();
            aMenu.Items.Add(lItem);
        }

        /// <summary>
        /// Kolommenmenu: vinkjes om kolommen uit het rooster te halen of terug te zetten, ‘alles selecteren’ eerst.
        /// </summary>
        private void ShowResourceMenu()
        {
            // Without columns no menu is shown.
            if (_vm.Resources.Count == 0) return;
            var lMenu = new ContextMenu { PlacementTarget = surface };
            var lAll = new MenuItem { Header = T.Or("lblSelectAll", "Alles selecteren"), StaysOpenOnClick = true, Icon = AppIcons.Element("ListChecks", 15) };
            var lItems = new List<MenuItem>();
            lAll.Click += (s, e) =>
            {
                // If any column is hidden, all of them become visible. If all are already visible,
                // only column 0 stays, so with 3 visible columns the click leaves only the first.
                // lItems is fully filled before the menu opens, so the indexes match.
                var lSelectAll = _vm.Resources.Any(r => !r.Visible);   // Gedeeltelijk geselecteerd of alles uit: dan alles aan, anders enkel de eerste
                for (var i = 0; i < _vm.Resources.Count; i++)
                {
                    var lVisible = lSelectAll || i == 0;
                    _vm.SetResourceVisible(i, lVisible);
                    lItems[i].IsChecked = lVisible;
                }
                ApplyResources();
            };
            lMenu.Items.Add(lAll);
            lMenu.Items.Add(new Separator());

            // Each entry keeps the menu open, so several columns can be toggled in one go.
            for (var i = 0; i < _vm.Resources.Count; i++)
            {
                var lIndex = i;
                var lItem = new MenuItem { Header = _vm.Resources[i].Text, IsCheckable = true, IsChecked = _vm.Resources[i].Visible, StaysOpenOnClick = true };
                lItem.Click += (s, e) =>
                {
                    // The click has already flipped IsChecked, but the view model has not changed
                    // yet. A count of 1 or less therefore means this entry is the last visible
                    // column, and the check is put back.
                    if (!lItem.IsChecked && _vm.Resources.Count(r => r.Visible) <= 1) { lItem.IsChecked = true; return; }   // Minstens een kolom blijft zichtbaar
                    _vm.SetResourceVisible(lIndex, lItem.IsChecked);
                    ApplyResources();
                };
                lItems.Add(lItem);
                lMenu.Items.Add(lItem);
            }
            lMenu.IsOpen = true;
        }

        /// <summary>
        /// Redraws the surface from the data that is already loaded, without fetching it again,
        /// after columns are shown or hidden.
        /// </summary>
        private void ApplyResources()
        {
            surface.SetResources(_vm.Resources);
            surface.SetData(_vm.Blocks, _vm.Shifts, _vm.Captions, _vm.UseShiftBands);
        }

        /// <summary>
        /// Own blocks have a feed that is neither a mirror nor a vacant slot. Only these can be
        /// recoloured or removed.
        /// </summary>
        private List<PlannerBlock> SelectedOwn()
            => surface.SelectedBlocks.Where(b => b.Feed != null && b.Feed.Kind != PlannerFeedKind.Mirror && b.Feed.Kind != PlannerFeedKind.Vacant).ToList();

        private void ChooseColor()
        {
            var lSelected = SelectedOwn();
            if (lSelected.Count == 0) return;
            // The palette starts from the first selected block's colour. The callback applies the
            // chosen ARGB value to every selected block.
            ColorPalette.Show(null, lSelected[0].Feed.Color, true, true, argb =>
            {
                // An error stops the loop at the failing block, so earlier blocks keep their new
                // colour. The reload still runs afterwards.
                try
                {
                    foreach (var lBlock in lSelected)
                    {
                        switch (lBlock.Feed.Source)
                        {
                            case SaleStep lStep:
                                lStep.ColorId = argb;
                                lStep.Update("");
                                break;
                            case CalendarItem lItem:
                                lItem.ColorId = argb;
                                lItem.Update(_vm.EmployeeName);
                                break;
                            case Drabezo.TorveNo.BusinessLayer.CalendarItem lActivity:
                                lActivity.UpdateColorId(argb);
                                break;
                        }
                    }
                }
                catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); }
                Reload();
            });
        }

        private async void RemoveSelectedItems()
        {
            var lSelected = SelectedOwn();
            if (lSelected.Count == 0) return;
            // If the selection contains any sale step, the deletion dialog decides for all of
            // them, and the generic count confirmation is skipped. A selection without sale steps
            // gets that count confirmation instead.
            var lAnySaleStep = lSelected.Any(b => b.Feed.Source is SaleStep);
            // Verkoopstap: eerst vragen of het omplannen (slotkiezer) of interruptie moet zijn
            var lChoice = SaleStepDeletionChoice.Interrupt;
            if (lAnySaleStep)
            {
                lChoice = SaleStepDeletionWindow.Ask(Owner);
                if (lChoice == SaleStepDeletionChoice.Cancel) return;
            }
            else if (!MessageDialog.Ask(Owner, ClubUtilities.ResolvePlural(T.Get("msgAskNbrItemsDelete", lSelected.Count.ToString(), "", ""), lSelected.Count)))
            {
                return;
            }
            // One feed instance is used to count reservations and delete all activities in this
            // run.
            var lPlanner = new PlannerCalendarFeed(_vm.User);
            foreach (var lBlock in lSelected)
            {
                // Each block has its own try, so one failure is reported and the remaining blocks
                // are still processed.
                try
                {
                    switch (lBlock.Feed.Source)
                    {
                        case SaleStep lStep when lChoice == SaleStepDeletionChoice.Replan:
                            // Replans are awaited one after another, because PlanSlotAsync cancels
                            // any plan still running. Starting them in parallel would end all but
                            // the last.
                            await MoveStepViaPicker(lStep);     // Via de slotkiezer
                            break;
                        case SaleStep lStep:
                            _vm.Feed.InterruptStep(lStep, _vm.Employee);
                            break;
                        case CalendarItem lSaleItem:
                            lSaleItem.Delete();
                            break;
                        case Drabezo.TorveNo.BusinessLayer.CalendarItem lActivity:
                            // Activiteiten: eerst factuurlijnen en reservaties controleren
                            var lInvoices = lActivity.InvoicedSaleLineInvoices;
                            // Activities that have invoiced sale lines are skipped with a warning
                            // that lists the invoices.
                            if (lInvoices.Count > 0)
                            {
                                MessageDialog.Warn(Owner, string.Format(T.Or("msgposlineinvoicedreadonly", "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur."), string.Join(", ", lInvoices)));
                                break;
                            }
                            // Activities with reservations need their own confirmation. Declining
                            // keeps that activity and moves on to the next block.
                            var lReservations = lPlanner.CountReservations(lActivity);
                            if (lReservations > 0 && !MessageDialog.Ask(Owner, ClubUtilities.ResolvePlural(T.Get("msgAskDeleteCalId", lReservations.ToString(), lActivity.StartTime.ToLongDateString(), ""), lReservations)))
                                break;
                            lPlanner.Delete(lActivity, lActivity.CalendarGroup, _vm.EmployeeName);
                            break;
                    }
                }
                catch (Exception ex) { DebugLog.Warn("saleskalender: verwijderen: " + ex, "SalesCalendar"); MessageDialog.Warn(Owner, ex.Message); }
            }
            // The calendar reloads once after all blocks, including the skipped or failed ones.
            Reload();
        }
    }
}
