/*
 * Shows and edits the cash balances (shifts) of one POS point on one day, using the `Balances`
 * business object. `Init` builds the point selector and selects the first point. `SelectPoint` and
 * `SetDay` choose the point and day, then call `LoadData`, which creates a new `Balances`, and
 * `ShowShifts` turns its live rows into `BalanceVm` items. Edits reach the data through the view
 * models, `Add`, `Remove_Click` or the times popup, and `Save` writes them with `Update` and
 * reloads. The `_loading` flag mutes selection and text handlers while the code sets controls
 * itself, and switching point or day first passes `TryAskSaveChanges`, which can refuse the
 * switch.
 */
namespace TorveNo {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Drabezo.TorveNo.BusinessLayer;

    /// <summary>
    /// A header item with a display text and a property name. Only `Active` goes through `Set`;
    /// `Text` and `Property` are plain auto-properties, so bindings do not see later changes to
    /// them.
    /// </summary>
    public sealed class OrdersFilterHeader : ObservableObject {

        private bool _active;
        public string Text { get; set; }
        public string Property { get; set; }

        public bool Active {
            get => _active;
            set => this.Set(ref _active, value);
        }

        /// <summary>
        /// Controls that show the item as a string display `Text`.
        /// </summary>
        public override string ToString() => Text;

    }

    /// <summary>
    /// Interaction logic for ConfigPos.xaml
    /// </summary>
    public partial class PosBalanceWindow : ConfigWindow {

        /// <summary>
        /// With more points than this, a combo box replaces the radio segments: 4 points give four
        /// segments, 5 points give a combo box.
        /// </summary>
        private const int MaxSegments = 4;

        private readonly ConnectedUser _user;
        private readonly List<PosPoint> _points = new List<PosPoint>();
        private readonly ObservableCollection<BalanceVm> _shifts = new ObservableCollection<BalanceVm>();

        /// <summary>
        /// Stays null when loading failed; `Save`, `Add` and `Remove_Click` then do nothing, and
        /// the add buttons are disabled.
        /// </summary>
        private Balances _balances;
        /// <summary>
        /// Zero means no point is selected yet, and `LoadData` skips loading.
        /// </summary>
        private int _posPointId;
        private DateTime _day = DateTime.Today;
        private string _currency = "€";
        /// <summary>
        /// Set by `MarkChanged` for edits reported by view models or by add/remove, next to
        /// `Balances.IsChanged`.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// While true, selection, checked and text handlers ignore events raised by the code
        /// filling the controls.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// The shift whose times the popup is editing; `TimesApply_Click` writes the result to it.
        /// </summary>
        private BalanceVm _timesFor;

        public PosBalanceWindow(Window aOwner, ConnectedUser aUser) {
            InitializeComponent();
            _user = aUser;
            Owner = aOwner;
            // A window without an owner is centred on the screen instead.
            if (aOwner is null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            try {
                Icon = AppIcons.Source("MultiActivities/cashier.png"); 
            } catch {
            }
            lstShifts.ItemsSource = _shifts;

            // Elke wijziging in een tijdsvakveld -> dirty.
            lstShifts.AddHandler(TextBox.TextChangedEvent, new TextChangedEventHandler((s, e) => {
                // Only typing in a focused box marks the window dirty, so text set by rebuilding
                // the list or by bindings does not.
                if (_loading || !(e.OriginalSource is TextBox txt && txt.IsKeyboardFocused))
                    return;
                btnSave.IsEnabled = true;
                RecordState = ConfigRecordState.Dirty;
            }));
            // Muiscapture van de kalender loslaten.
            calDay.PreviewMouseUp += (s, e) => {
                // The calendar keeps mouse capture after a date click; releasing it lets the next
                // click reach its target directly.
                if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
                    Mouse.Capture(null);
            };
            // Bij scrollen het tijdenpopup sluiten.
            scroll.ScrollChanged += (s, e) => {
                // The popup is placed next to a list item, so vertical scrolling would leave it
                // detached; horizontal changes keep it open.
                if (e.VerticalChange != 0)
                    timesPopup.IsOpen = false;
            };

            Deactivated += (s, e) => timesPopup.IsOpen = false;

            // The save shortcut works only while the save button is enabled, that is, while there
            // is something to save.
            SaveRequested += () => { if (btnSave.IsEnabled) Save(); };
            AddRequested += Add;
            PreviousRequested += () => SetDay(_day.AddDays(-1));
            NextRequested += () => SetDay(_day.AddDays(1));
            Loaded += (s, e) => Init();
            // The close offers to save pending edits; its result does not cancel the close.
            Closing += (s, e) => AskSaveChanges();
            PreviewKeyDown += (s, e) => {
                // Escape closes the innermost open thing first: the times popup, then the day
                // popup, then the window.
                if (e.Key != Key.Escape)
                    return;
                e.Handled = true;
                if (timesPopup.IsOpen)
                    timesPopup.IsOpen = false;
                else if (dayPopup.IsOpen)
                    dayPopup.IsOpen = false;
                else
                    Close();
            };
        }

        #region Laden

        private void Init() {
            _loading = true;
            try {
                try {
                    // Falls back to "€" when the lookup returns null or throws.
                    _currency = Trends.GetCurrencySymbol(_user.Currency) ?? "€";
                } catch { }
                ShowDay();
                foreach (PosPoint point in _user.PosPoints)
                    _points.Add(point);
                // Points come from the user object; if reading them throws, the error is only
                // logged and `_points` may be partly filled.
                if (_points.Count > MaxSegments) {
                    segPointsBorder.Visibility = Visibility.Collapsed;
                    cmbPoints.Visibility = Visibility.Visible;
                    foreach (PosPoint point in _points)
                        cmbPoints.Items.Add(point.Description ?? string.Empty);
                }
                else {
                    for (int index = 0; index < _points.Count; index++) {
                        // Each handler needs its own copy, because the loop variable keeps
                        // changing.
                        int i = index;  //lokaal voor closure
                        RadioButton seg = new RadioButton {
                            Content = _points[index].Description ?? string.Empty,
                            GroupName = "posPoint"
                        };
                        seg.SetResourceReference(StyleProperty, "PointSegment");
                        seg.Checked += (s, e) => { if (!_loading) SelectPoint(i); };
                        segPoints.Children.Add(seg);
                    }
                    // With no points there is nothing to choose, so the segment bar is hidden.
                    segPointsBorder.Visibility = _points.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex) {
                DebugLog.Warn("balans: kassa's: " + ex.Message, "Pos");
            }
            finally {
                _loading = false;
            }

            // Without points nothing can be loaded or added, so the empty panel is shown and
            // loading stops here.
            if (_points.Count == 0) {
                btnAdd.IsEnabled = btnAddEmpty.IsEnabled = false;
                pnlEmpty.Title = T.Or("msgNoPosPoints", "Er zijn nog geen barpunten.");
                pnlEmpty.Visibility = Visibility.Visible;
                SetButtons();
                return;
            }
            // The first entry is selected under `_loading` so its handler does not fire.
            // `_loading` must be false again before `SelectPoint(0)`, because `LoadData` returns
            // at once while it is set.
            _loading = true;
            if (cmbPoints.Visibility == Visibility.Visible)
                cmbPoints.SelectedIndex = 0;
            else
                ((RadioButton)segPoints.Children[0]).IsChecked = true;
            _loading = false;
            SelectPoint(0);
        }

        private void SelectPoint(int aIndex) {
            // Out-of-range indexes are ignored, including -1 from a cleared combo box.
            if (aIndex < 0 || aIndex >= _points.Count)
                return;
            // Refused only when the user chose to save and the save failed. The old selection is
            // restored later through the dispatcher so the running selection change finishes
            // first. `old` is -1 when no point was loaded yet; the combo box then gets no
            // selection and the segments stay as they are.
            if (!TryAskSaveChanges()) {
                // The old point stays loaded, so its selection is shown again.
                int old = _points.FindIndex(p => p.Id == _posPointId);
                Dispatcher.BeginInvoke(new Action(() => {
                    _loading = true;
                    if (cmbPoints.Visibility == Visibility.Visible)
                        cmbPoints.SelectedIndex = old;
                    else if (old >= 0)
                        ((RadioButton)segPoints.Children[old]).IsChecked = true;
                    _loading = false;
                }));
                return;
            }
            _posPointId = _points[aIndex].Id;
            LoadData();
        }

        private void SetDay(DateTime aDay) {
            timesPopup.IsOpen = false;
            // Compares dates only, so the same day again does nothing; the times popup is closed
            // in any case.
            if (aDay.Date == _day)
                return;
            if (!TryAskSaveChanges())
                return;
            _day = aDay.Date;
            ShowDay();
            LoadData();
        }

        private void ShowDay() {
            txtDay.Text = _day.ToString("dddd d MMMM yyyy", System.Globalization.CultureInfo.CurrentCulture);
            // Hidden rather than Collapsed keeps the link's space, so the header does not shift
            // when the day changes.
            lnkToday.Visibility = _day == DateTime.Today ? Visibility.Hidden : Visibility.Visible;
        }

        private void LoadData() {
            // Skipped while controls are being filled, or before a point is chosen.
            if (_loading || _posPointId == 0)
                return;
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                _balances = new Balances(_user, _day, _posPointId, _user.CurrentClub.Id);
            }
            catch (Exception ex) {
                // On failure the list is emptied and adding is disabled until a successful load.
                _balances = null;
                DebugLog.Warn("balans: laden: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
            finally {
                Mouse.OverrideCursor = null;
            }
            // Unsaved view-model edits are dropped here; callers must run `TryAskSaveChanges`
            // first.
            _changed = false;
            ShowShifts();
            SetButtons();
        }

        private void ShowShifts() {
            // Every call rebuilds all view models, so earlier `BalanceVm` references are no longer
            // in the list.
            _shifts.Clear();
            if (_balances != null) {
                // Deleted and detached rows are skipped. Rows are sorted by start time, and a
                // start that is not a `DateTime` sorts first; ties are broken by `balance_id`.
                // Each item gets its position plus one as its number and `MarkChanged` as its
                // change callback.
                foreach (DataRow row in _balances.GetData.Rows
                        .Cast<DataRow>()
                        .Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached)
                        .OrderBy(r => r["start_date"] is DateTime d ? d : DateTime.MinValue)  //begintijd
                        .ThenBy(r => Convert.ToInt32(r["balance_id"], System.Globalization.CultureInfo.InvariantCulture)
                    ).ToList()) {
                    _shifts.Add(new BalanceVm(row, _shifts.Count + 1, _currency, MarkChanged));
                }
            }
            pnlEmpty.Visibility = _shifts.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            txtNote.Visibility = _shifts.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion

        #region Opslaan

        /// <summary>Vraagt eerst, bij openstaande wijzigingen.</summary>
        private void AskSaveChanges() => TryAskSaveChanges();

        /// <summary>False wanneer opslaan mislukt; de wijzigingen blijven dan staan.</summary>
        private bool TryAskSaveChanges() {
            CommitEdits();
            // With nothing pending the caller may go on without asking.
            if (!_changed && !(_balances?.IsChanged ?? false))
                return true;
            // Answering no returns true and clears `_changed`; the caller's reload then drops the
            // edits. Only an accepted save that fails returns false.
            if (MessageDialog.Ask(this, T.Get("msgSaveChanges")) && !Save())
                return false;
            _changed = false;
            return true;
        }

        private static void CommitEdits() {
            // A `TextBox` binding updates its source only on lost focus by default, so the text in
            // the focused box is pushed now before saving, adding or switching.
            if (Keyboard.FocusedElement is TextBox txt) {
                BindingExpression exp = txt.GetBindingExpression(TextBox.TextProperty);
                exp?.UpdateSource();
            }
        }

        private void MarkChanged() {
            _changed = true;
            btnSave.IsEnabled = true;
            RecordState = ConfigRecordState.Dirty;
        }

        private void SetButtons() {
            // Dirty when either the view models or the `Balances` data report changes; add needs
            // loaded balances.
            btnSave.IsEnabled = _changed || (_balances?.IsChanged ?? false);
            RecordState = btnSave.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
            btnAdd.IsEnabled = btnAddEmpty.IsEnabled = _balances != null;
        }

        private void Save_Click(object sender, RoutedEventArgs e) => Save();

        private void Add_Click(object sender, RoutedEventArgs e) => Add();

        private void PrevDay_Click(object sender, RoutedEventArgs e) => SetDay(_day.AddDays(-1));

        private void NextDay_Click(object sender, RoutedEventArgs e) => SetDay(_day.AddDays(1));

        private void Today_Click(object sender, RoutedEventArgs e) => SetDay(DateTime.Today);

        private void Points_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // During `Init` the combo box is filled and selected under `_loading`, so this does
            // not fire twice.
            if (!_loading)
                SelectPoint(cmbPoints.SelectedIndex);
        }

        #endregion

        #region Kalender

        private void Day_Click(object sender, RoutedEventArgs e) {
            // Setting the date under `_loading` keeps `CalDay_SelectedDatesChanged` from calling
            // `SetDay`.
            _loading = true;
            calDay.SelectedDate = _day;
            calDay.DisplayDate = _day;
            _loading = false;
            dayPopup.IsOpen = true;
        }

        private void CalDay_SelectedDatesChanged(object sender, SelectionChangedEventArgs e) {
            // A cleared selection, or one set by `Day_Click`, is ignored.
            if (_loading || calDay.SelectedDate is null)
                return;
            dayPopup.IsOpen = false;
            SetDay(calDay.SelectedDate.Value);
        }

        #endregion

        #region Opslaan en toevoegen

        /// <summary>Slaat op. False bij mislukken (dan blijft de melding staan).</summary>
        private bool Save() {
            if (_balances == null)
                return false;
            // Pushes the focused field first, so the last typed value is saved too.
            CommitEdits();
            try {
                _balances.Update();
                _changed = false;
                // Reloading shows the rows as stored, resets `_changed` and updates the buttons.
                // On failure the edits and `_changed` stay, so the user can retry.
                LoadData();
                return true;
            }
            catch (Exception ex) {
                DebugLog.Warn("balans: opslaan: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }
        }


        /// <summary>Een nieuw tijdsvak in, met de focus op het eerste veld.</summary>
        private void Add() {
            if (_balances == null)
                return;
            try {
                CommitEdits();
                string employee = _user.CurrentEmployee?.FullName ?? string.Empty;
                // The new shift gets the current point, club, day and the current employee's full
                // name, or an empty string without one.
                Balance balance = _balances.AddNew(_posPointId, _user.CurrentClub.Id, _day, employee);
                MarkChanged();
                ShowShifts();
                // The list was just rebuilt, so the new item is found again by `Id` and its start
                // field gets the focus.
                BalanceVm vm = _shifts.FirstOrDefault(v => v.Id == balance.Id);
                if (vm != null)
                    FocusField(vm, "txtStart");
            }
            catch (Exception ex) {
                DebugLog.Warn("balans: toevoegen: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>X: dit tijdsvak weg.</summary>
        private void Remove_Click(object sender, RoutedEventArgs e) {
            // Items with an `Id` of zero or less are ignored.
            if (_balances == null || !(sender is FrameworkElement f) || !(f.DataContext is BalanceVm vm) || vm.Id <= 0)
                return;
            try {
                CommitEdits();
                _balances.Delete(vm.Id);
                MarkChanged();
                ShowShifts();
            }
            catch (Exception ex) {
                DebugLog.Warn("balans: verwijderen: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>Het einde van dit tijdsvak bewerken.</summary>
        private void Open_Click(object sender, RoutedEventArgs e) {
            if (!(sender is FrameworkElement f) || !(f.DataContext is BalanceVm vm))
                return;
            // `EditEnd` prepares the view model for end editing, and the end field then gets the
            // focus.
            vm.EditEnd();
            FocusField(vm, "txtEnd");
        }

        /// <summary>Zet de focus op een veld van dit tijdsvak (na het opbouwen).</summary>
        private void FocusField(BalanceVm aVm, string aName) {
            // Runs at Loaded priority so the item containers of a rebuilt list exist. The field is
            // looked up by name in the item's template.
            Dispatcher.BeginInvoke(new Action(() => {
                if (!(lstShifts.ItemContainerGenerator.ContainerFromItem(aVm) is ContentPresenter cp))
                    return;
                cp.BringIntoView();
                if (cp.ContentTemplate?.FindName(aName, cp) is TextBox box) {
                    box.Focus();
                    box.SelectAll();
                }
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        #endregion

        #region Tijdsvak-popup

        /// <summary>De indicator bij het uurcijfer: begintijd en eindtijd in een popup.</summary>
        private void Times_Click(object sender, RoutedEventArgs e) {
            if (!(sender is FrameworkElement f) || !(f.DataContext is BalanceVm vm))
                return;
            CommitEdits();
            _timesFor = vm;
            dtStart.SelectedDate = vm.Start.Date;
            // Times are shown as `H:mm` in the invariant culture, for example `7:05`; a shift
            // without an end gets an empty end date and end time.
            txtStartTime.Text = vm.Start.ToString("H:mm", System.Globalization.CultureInfo.InvariantCulture);
            dtEnd.SelectedDate = vm.End?.Date;
            txtEndTime.Text = vm.End?.ToString("H:mm", System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
            txtTimesError.Visibility = Visibility.Collapsed;
            timesPopup.PlacementTarget = (UIElement)sender;
            timesPopup.IsOpen = true;
            // focus na het openen
            Dispatcher.BeginInvoke(new Action(() => {
                txtStartTime.Focus();
                txtStartTime.SelectAll();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void TimesCancel_Click(object sender, RoutedEventArgs e) => timesPopup.IsOpen = false;

        private void TimesApply_Click(object sender, RoutedEventArgs e) {
            if (_timesFor == null) {
                timesPopup.IsOpen = false;
                return;
            }
            // A start date and a valid time are both required.
            if (dtStart.SelectedDate is null || !TryTime(txtStartTime.Text, out TimeSpan startTime)) {
                TimesError(T.Or("msgInvalidStartTime", "Geef een geldige begindatum en een uur (uu:mm)."));
                return;
            }
            DateTime start = dtStart.SelectedDate.Value.Date + startTime;
            DateTime? end = null;
            // An end is set when either its date or its time is filled, and then the time is
            // required. Without an end date it takes the start date: a start of 22:00 with end
            // time `2:00` gives 2:00 on the same day, which is before the start and rejected, so
            // the user must pick the next day.
            if (dtEnd.SelectedDate != null || !string.IsNullOrWhiteSpace(txtEndTime.Text)) {
                if (!TryTime(txtEndTime.Text, out TimeSpan endTime)) {
                    TimesError(T.Or("msgInvalidTimeHmm", "Geef een geldig uur in (uu:mm)."));
                    return;
                }
                end = (dtEnd.SelectedDate ?? start.Date).Date + endTime;
                if (end < start) {
                    TimesError(T.Or("msgEndBeforeStart", "Het einde ligt voor het begin."));
                    return;
                }
            }
            timesPopup.IsOpen = false;
            // The list is rebuilt only when `SetTimes` reports a change, so the order by the new
            // start applies.
            if (_timesFor.SetTimes(start, end))
                ShowShifts();
        }

        private void TimesError(string aText) {
            txtTimesError.Text = aText;
            txtTimesError.Visibility = Visibility.Visible;
        }

        /// <summary>Een uur: "7:30", "7.30", "730", "1730"; leeg is ongeldig.</summary>
        private static bool TryTime(string aText, out TimeSpan aTime) {
            // `aTime` is zero on every path that returns false before parsing.
            aTime = TimeSpan.Zero;
            string s = (aText ?? string.Empty).Trim().Replace('.', ':');
            if (s.Length == 0)
                return false;
            // Without a separator, the last two digits become the minutes: `730` gives `7:30`,
            // `1730` gives `17:30`, and `7` gives `7:00`. A dot counts as a separator, so `7.30`
            // gives `7:30`.
            if (!s.Contains(":"))
                s = s.Length <= 2 ? s + ":00" : s.Substring(0, s.Length - 2) + ":" + s.Substring(s.Length - 2);
            string[] formats = { "h\\:mm", "hh\\:mm" };
            // A value of one day or more is rejected, so the result is always a time of day.
            return TimeSpan.TryParseExact(s, formats, System.Globalization.CultureInfo.InvariantCulture, out aTime)
                    && aTime < TimeSpan.FromDays(1);
        }

        #endregion
    }

}
