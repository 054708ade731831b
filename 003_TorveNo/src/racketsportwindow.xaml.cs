/*
 * A dialog that edits one racket-sport booking: a calendar item with at most one member
 * reservation, a court, a play price with optional ball and racket hire, and the payments made on
 * it. Open checks the racketsport_init parameter first. The constructor then loads or creates the
 * item and builds the screen in Construct while _loading is set, so no field handler reacts, and
 * only after that hooks the field events and starts the 400 ms live refresh. Edits reach the
 * shared _item through ScreenItem, and SetPrices recomputes the total and the open remainder from
 * the material choices, txtCost and the loaded payments. Save validates the input, stores the item
 * and then the member reservation through SaveMember or AddReservation; PayItems saves first and
 * then books a payment on the first active reservation. A snapshot taken after loading, saving and
 * paying lets HasChanges decide whether closing asks to save and whether a new, unsaved item is
 * thrown away.
 */
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TorveNo
{
    /// <summary>
    /// Racketsport-activiteit.
    /// </summary>
    public partial class RacketSportWindow : Window
    {
        /// <summary>
        /// SetPrices writes this ColorId into the item while money is still owed and writes 0 once
        /// the remainder is zero or negative.
        /// </summary>
        private const int OpenBalanceColor = unchecked((int)0xFFFF0000);

        private readonly ConnectedUser _user;
        private readonly CalendarGroup _group;
        /// <summary>
        /// The item being edited. ScreenItem writes the screen values into this same object, and
        /// Save stores it.
        /// </summary>
        private CalendarItem _item;
        private Activity _program;
        /// <summary>
        /// _wasNewItem marks an item created by this window and not yet saved by the user, which
        /// closing or a failed build deletes again. _discarded makes Item return null after that
        /// deletion. _changed flags edits the snapshot cannot see, such as a member lookup.
        /// </summary>
        private bool _wasNewItem, _discarded, _changed;
        /// <summary>
        /// _loading suppresses the field handlers while code fills the screen. _failed makes
        /// Window_Loaded close at once. _closeWithoutAsking skips the save question in OnClosing.
        /// </summary>
        private bool _loading, _failed, _closeWithoutAsking;
        private bool _settingMember;                // het lid wordt neergezet door het systeem, geen gewijzigde invoer
        /// <summary>
        /// Amount of the last payment made in this window. SaveMember and AddReservation pass it on
        /// as the reservation's charged amount, and it stays 0 until a payment succeeds.
        /// </summary>
        private decimal _amountCharged1;
        /// <summary>
        /// Material prices and the play price come from racketsport_init or racketsport_init_18 in
        /// Construct. SetPrices adds them to the total.
        /// </summary>
        private decimal _ballPrice, _racketPrice;
        private int _playPrice;
        private TimeSpan _timeFrom, _timeTo;        // de laatst geldige tijd
        private bool _locked;                       // de afspraak mag niet bewerkt worden - dan kan hij ook niet betaald worden
        /// <summary>
        /// Remainder rounded with RoundMoney, so the red or green state matches the amount shown
        /// and not hidden decimals.
        /// </summary>
        private decimal _remainder;

        /// <summary>
        /// True once anything was written to the database or a new item was deleted, so the caller
        /// knows to refresh its view.
        /// </summary>
        public bool DataChanged { get; private set; }

        /// <summary>
        /// Null after a new item has been deleted again, so callers never get a calendar item that
        /// no longer exists.
        /// </summary>
        public CalendarItem Item => _discarded ? null : _item;

        /// <summary>
        /// Wordt dit scherm gebruikt, in plaats van de gewone afspraak.
        /// </summary>
        public static bool IsRacketMode(ConnectedUser aUser, CalendarGroup aGroup)
            => aGroup != null && aGroup.RacketsportMode && Param(aUser, "racketsport_init").Length > 0;

        /// <summary>
        /// Opent een (nieuwe) racketsport-afspraak.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, CalendarItem aItem)
            => Open(aOwner, aUser, aItem, out _);

        /// <summary>
        /// Returns DataChanged. aFinal is the edited item, or null when the window deleted its new
        /// item or failed while building.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, CalendarItem aItem, out CalendarItem aFinal)
        {
            aFinal = null;
            // Only the field count is checked here: "30;12;3;2" passes, but "30;12" is refused
            // before any window is built. The values themselves are parsed leniently in Construct.
            if (Param(aUser, "racketsport_init").Split(';').Length < 4)
            {
                MessageDialog.Warn(aOwner, "racketsport_init param not correct format, should be: time;price;racket;ball", null);
                return false;
            }

            // The constructor does all the loading. A failure there sets _failed, and
            // Window_Loaded closes the window right after ShowDialog shows it.
            RacketSportWindow lWindow = new RacketSportWindow(aOwner, aUser, aItem);
            lWindow.ShowDialog();
            // Read after the modal loop ends, when OnClosing may already have deleted a new item.
            aFinal = lWindow.Item;
            return lWindow.DataChanged;
        }

        private int _racketTime = 30;                                         // minuten; komt uit racketsport_init
        /// <summary>
        /// Payments loaded from the database by LoadPOS. SetPrices subtracts their TotalAmount sum
        /// from the total.
        /// </summary>
        private List<MemberPayment> _payments = new List<MemberPayment>();

        // de laatste opgeslagen versie, om te merken wat er gewijzigd is
        private string _snapDescription;
        /// <summary>
        /// Values from the last TakeSnapshot, compared field by field in HasChanges.
        /// </summary>
        private DateTime _snapStart, _snapStop;
        private string _snapSetId, _snapNote, _snapTotal;
        private RacketSportStatus _snapStatus;

        /// <summary>
        /// Keeps the payment toast visible for 7 seconds. Balloon restarts it, and its Tick hides
        /// the toast and stops the timer.
        /// </summary>
        private readonly DispatcherTimer _toastTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(7) };
        /// <summary>
        /// Drives UpdateLive. It is started in Window_Loaded and stopped when the window closes.
        /// </summary>
        private readonly DispatcherTimer _uiTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };

        /// <summary>
        /// Private so that every caller goes through Open, which first checks the racketsport_init
        /// format.
        /// </summary>
        private RacketSportWindow(Window aOwner, ConnectedUser aUser, CalendarItem aItem)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _loading = true;             // het opbouwen mag niets als wijziging zien

            try
            {
                // An existing item is loaded again by id, so the window edits its own instance. A
                // new item (Id 0 or less) is the caller's object itself.
                _item = aItem.Id > 0 ? new CalendarItem(aUser, aItem.Id) : aItem;
                // For an existing item the group comes from the loaded record. It is then set on
                // the item so later code can rely on _item.CalendarGroup in both cases.
                _group = aItem.Id > 0 ? _item.CalendarGroup : aItem.CalendarGroup;
                _item.CalendarGroup = _group;

                Construct();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("racketsport openen: " + lEx, "Activity");
                MessageDialog.Warn(aOwner, lEx.Message, null);

                _failed = true;                          // zonder afspraak mag het scherm niet openen
                // Construct may already have stored a new item before it threw. That item is
                // deleted here so no half-built booking remains.
                if (_wasNewItem)
                {
                    // Errors are ignored here because the original exception has already been
                    // reported.
                    try { _item.DiscardNew(); } catch { }
                    _wasNewItem = false;
                    _discarded = true;
                    DataChanged = true;                  // de weergave moet weten dat de kaart weg is
                }
            }
            finally
            {
                _loading = false;
            }

            // A one-shot hide: the toast disappears at the first tick and the timer stops until
            // Balloon starts it again.
            _toastTimer.Tick += (s, e) => { _toastTimer.Stop(); toast.Visibility = Visibility.Collapsed; };
            _uiTimer.Tick += (s, e) => UpdateLive();

            PreviewKeyDown += Window_PreviewKeyDown;
            Loaded += Window_Loaded;
            Closed += (s, e) => { _toastTimer.Stop(); _uiTimer.Stop(); };
            // Hooked only after Construct and the catch block, so the values set while building
            // are not treated as user input.
            HookFieldEvents();
            // Fills the header once at once instead of waiting for the first timer tick.
            UpdateLive();
        }

        #region Afspraak opbouwen

        private Employee CurrentEmployee => _user.CurrentEmployee;

        private string EmployeeName => _user.CurrentEmployee?.FullName ?? string.Empty;

        /// <summary>
        /// Any exception, or a null value, becomes an empty string. Callers can then safely Split
        /// or test Length, and IsRacketMode simply returns false. Club id 0 is used when no club is
        /// selected.
        /// </summary>
        private static string Param(ConnectedUser aUser, string aName)
        {
            try { return aUser.GetParameterValue(aName, aUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Builds the screen in a fixed order: programs and rooms, then the item's own values and
        /// rights, then the prices valid at the start time, then reservations and payments, then
        /// the court-as-program rule and the stored cost. It ends with the first snapshot. Each
        /// later step may overwrite what an earlier one showed.
        /// </summary>
        private void Construct()
        {
            List<string> lPrograms = new List<string>();
            // Deleted rows are skipped, so the program list only offers ids that still exist in
            // the data table.
            foreach (STSETRow lRow in _user.Activities.GetActiveData(_item.SetId).Rows)
                if (lRow.RowState != DataRowState.Deleted)
                    lPrograms.Add(lRow.set_id);
            cmbProgram.ItemsSource = lPrograms;

            if (_item.SetId.Length > 0 && !_item.HasProgram)
                _item.SetId = string.Empty;                 // programma bestaat niet (meer) - tonen we niet

            // _program stays null when there is no program, and Save refuses to store the item
            // until one is chosen.
            _program = _item.HasProgram ? _item.Program : null;
            if (_program != null)
            {
                // In employee view every room of the program is offered. Otherwise only the
                // program's rooms within this calendar group are offered.
                SetRooms(_group.EmployeeView ? _program.Rooms().GetData() : _program.Rooms(_group.Id).GetData());
                cmbProgram.SelectedItem = lPrograms.Contains(_item.SetId) ? _item.SetId : null;
            }
            else
            {
                SetRooms(_group.Rooms.GetData());
            }
            // Keeps the item's room when it is in the list. Otherwise it keeps the current
            // selection or falls back to the first room.
            SelectRoomOrFirst(_item.RoomId);

            ShowItem();
            ApplyRights();

            // A new item is stored immediately with start and stop both at the current time, no
            // reservation limit and the current material status. _wasNewItem marks it for deletion
            // if the user leaves without saving.
            if (_item.Id <= 0)                          // nieuwe afspraak
            {
                CalendarItem lScreen = ScreenItem;
                lScreen.StartTime = _user.Now;
                lScreen.StopTime = _user.Now;
                lScreen.MaxReservations = 0;
                lScreen.RacketsportStatus = RacketsportStatus;
                lScreen.CalendarGroupId = _group.Id;
                lScreen.Update(EmployeeName);
                _wasNewItem = true;
                DataChanged = true;
            }

            // parameters van dat moment zelf
            string lInit = Param(_user, "racketsport_init");
            string lInit18 = Param(_user, "racketsport_init_18");
            // Chooses the evening price set by start hour. A booking at 19:00 uses
            // racketsport_init_18 when that has at least four fields; one at 17:59, or an evening
            // one with a malformed _18 value, uses racketsport_init.
            string[] lSource = (StartValue.Hour >= 18 && lInit18.Split(';').Length >= 4) ? lInit18.Split(';') : lInit.Split(';');
            // Values that cannot be parsed fall back to 30 minutes and price 0 for time and play
            // price, and to 0 for the material prices. ToInt and ToDecimal log each fallback.
            _racketTime = ToInt(lSource[0], 30);
            _playPrice = ToInt(lSource[1], 0);
            _racketPrice = ToDecimal(lSource[2]);
            _ballPrice = ToDecimal(lSource[3]);

            // Shows the default play price. For an item that already has a cost, this is replaced
            // further down.
            txtCost.Text = Fmt(_user.RoundMoney(_playPrice));
            txtCostCurrency.Text = _user.Currency;

            // Reservations are loaded before SetPrices so the member fields are filled. Payments
            // are loaded before it so the remainder already subtracts what was paid.
            LoadReservations();
            LoadPOS();
            SetPrices();

            // de naam van de baan als programma, als dat bestaat
            RacketSportOption lRoom = cmbRoom.SelectedItem as RacketSportOption;
            // A court whose name equals an active program id makes that program the activity.
            // ProgramChanged then also resets the description, times, rooms and cost from that
            // program.
            string lActivityId = lRoom?.Text ?? string.Empty;
            if (lActivityId.Length > 0 && _user.Activities.FindById(lActivityId) != null && lPrograms.Contains(lActivityId))
            {
                // ProgramChanged runs only when the selection actually changes, so an item already
                // on that program keeps its times.
                if (!Equals(cmbProgram.SelectedItem, lActivityId))
                {
                    cmbProgram.SelectedItem = lActivityId;
                    ProgramChanged();
                }
                // Set after ProgramChanged, which may clear _program when FindById returns
                // nothing.
                _program = _user.Activities.FindById(lActivityId);
            }

            // Save stores the full total (play price plus materials) as Cost, so the materials are
            // subtracted again to recover the play price. For example, cost 25 with a ball at 2
            // and two rackets at 3 gives 25 - 2 - 6 = 17 in txtCost. This runs after
            // ProgramChanged so a program's default cost does not replace a stored one.
            if (_item.HasCost)
            {
                decimal lPrice = _item.Cost;
                if (chkBall.IsChecked == true)
                    lPrice -= _ballPrice;
                if (chkRacket1.IsChecked == true)
                    lPrice -= _racketPrice;
                if (chkRacket2.IsChecked == true)
                    lPrice -= _racketPrice + _racketPrice;
                txtCost.Text = Fmt(_user.RoundMoney(lPrice));
                SetPrices();
            }

            // The first snapshot reflects everything shown after building, so only later edits
            // count as changes.
            TakeSnapshot();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_failed)
            {
                // The constructor failed. The window closes without the save question, since there
                // is nothing valid to save.
                _closeWithoutAsking = true;
                Close();
                return;
            }
            // The live refresh only starts for a window that was built successfully.
            _uiTimer.Start();
            if (txtDescription.IsEnabled)
                txtDescription.Focus();
        }

        /// <summary>
        /// Pas na het opbouwen op de gebeurtenissen zetten - anders ziet het opbouwen als wijziging.
        /// </summary>
        private void HookFieldEvents()
        {
            cmbProgram.SelectionChanged += (s, e) => { if (!_loading) ProgramChanged(); };
            txtDescription.TextChanged += (s, e) => { if (!_loading) Title = txtDescription.Text.Length > 0 ? txtDescription.Text : "-"; };
            txtCost.TextChanged += (s, e) => { if (!_loading) SetPrices(); };

            // These handlers run on every focus loss without the _loading guard, so a typed time
            // is normalised or flagged when the user leaves the field.
            txtTimeFrom.LostFocus += (s, e) => TimeFromChanged();
            txtTimeTo.LostFocus += (s, e) => TimeToChanged();
            // The date that was replaced is passed on so DateFromChanged can keep the number of
            // days between start and end.
            dpFrom.SelectedDateChanged += (s, e) => { if (!_loading) DateFromChanged(e.RemovedItems.Count > 0 ? e.RemovedItems[0] as DateTime? : null); };
            dpTo.SelectedDateChanged += (s, e) => { if (!_loading) DateToChanged(); };

            // _settingMember keeps code-driven writes to the member fields, such as
            // SetMemberFields or the lookup itself, from starting another lookup.
            txtMemberId.TextChanged += (s, e) => { if (!_loading && !_settingMember) MemberIdTextChanged(); };
            txtMember.TextChanged += (s, e) => { if (!_loading && !_settingMember) MemberNameChanged(); };
        }

        /// <summary>
        /// Rechten: AllowPlannerUpdate mag alles bewerken, met AllowPlannerReservation mag er opgeslagen worden.
        /// Geannuleerd of zonder een van beide gaat alles uit.
        /// </summary>
        private void ApplyRights()
        {
            // Without an employee both rights count as missing, which locks the whole booking.
            Employee lEmployee = CurrentEmployee;
            bool lUpdate = lEmployee?.AllowPlannerUpdate ?? false;
            bool lBook = lEmployee?.AllowPlannerReservation ?? false;

            // Only the planner-update right may change what, where and when. A user with just the
            // reservation right keeps Save but not these fields.
            if (_item.Cancelled || !lUpdate)
                foreach (UIElement lField in new UIElement[] { txtDescription, cmbProgram, cmbRoom, dpFrom, dpTo, txtTimeFrom, txtTimeTo, txtNote })
                    lField.IsEnabled = false;

            if (_item.Cancelled || (!lUpdate && !lBook))
                btnSave.IsEnabled = false;

            // Locked means cancelled or having neither right. A locked booking can be neither
            // edited nor paid, and ShowAmounts keeps btnSetPaid off for it.
            _locked = _item.Cancelled || (!lUpdate && !lBook);
            cancelledBar.Visibility = _item.Cancelled ? Visibility.Visible : Visibility.Collapsed;
            rightsBar.Visibility = !_item.Cancelled && _locked ? Visibility.Visible : Visibility.Collapsed;

            if (_locked)
                foreach (UIElement lField in new UIElement[] { reservationCard, playerCard, memoCard, materialPanel, txtCost, btnSetPaid })
                    lField.IsEnabled = false;

            // The member button only appears for employees who may open member records. OpenMember
            // checks the same right again.
            btnOpenMember.Visibility = lEmployee?.AllowMember == true ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Wat er op het scherm ingevuld is - nog niet opgeslagen.
        /// </summary>
        private CalendarItem ScreenItem
        {
            // Every read copies the screen into _item itself, so the item changes as a side
            // effect. Member lookups and Save both read it to get the current values.
            get
            {
                _item.Description = txtDescription.Text;
                _item.Note = txtNote.Text;

                // Only a selected program id is written. With no selection, both the set id and
                // the level are cleared.
                if (cmbProgram.SelectedItem is string lProgramId)
                {
                    _item.SetId = lProgramId;
                }
                else
                {
                    _item.SetId = string.Empty;
                    _item.LevelId = 0;
                }

                _item.StartTime = StartValue;
                _item.StopTime = StopValue;
                return _item;
            }
        }

        /// <summary>
        /// Het scherm vullen uit de afspraak. Dit is geen gebruiksinvoer, dus geen gebeurtenissen.
        /// </summary>
        private void ShowItem()
        {
            // The previous _loading value is restored afterwards instead of being set to false, so
            // calling this during construction keeps the constructor's guard active.
            bool lLoading = _loading;
            _loading = true;
            try
            {
                // The dates are set before the times because StartValue and StopValue combine the
                // picker date with the last valid time.
                dpFrom.SelectedDate = _item.StartTime.Date;
                dpTo.SelectedDate = _item.StopTime.Date;

                SetTime(txtTimeFrom, _item.StartTime.TimeOfDay, true);
                SetTime(txtTimeTo, _item.StopTime.TimeOfDay, false);

                txtDescription.Text = _item.Description;
                txtNote.Text = _item.Note;

                SelectRoomOrFirst(_item.RoomId);

                if (_item.HasCost)
                    txtCost.Text = Fmt(_user.RoundMoney(_item.Cost));

                Title = _item.Description.Length > 0 ? _item.Description : "-";

                // materiaal op het scherm - vanuit de afspraak zelf
                RacketSportStatus lStatus = _item.RacketsportStatus;
                // The six material statuses are split over three hidden checkboxes: ball yes or
                // no, and zero, one or two rackets.
                chkBall.IsChecked = lStatus == RacketSportStatus.BallNoRacket || lStatus == RacketSportStatus.BallTwoRackets || lStatus == RacketSportStatus.BallOneRacket;
                chkRacket1.IsChecked = lStatus == RacketSportStatus.OneRacketNoBall || lStatus == RacketSportStatus.BallOneRacket;
                chkRacket2.IsChecked = lStatus == RacketSportStatus.TwoRacketsNoBall || lStatus == RacketSportStatus.BallTwoRackets;
                // Updates the visible 0/1/2 racket buttons from the hidden checkboxes just set.
                SyncRacketSegments();

                _changed = false;                           // wat we op het scherm zetten is geen wijziging
            }
            finally
            {
                _loading = lLoading;
            }
        }

        /// <summary>
        /// Stores the current state as unchanged. It is called after building, saving and paying.
        /// </summary>
        private void TakeSnapshot()
        {
            _snapDescription = txtDescription.Text ?? string.Empty;
            _snapStart = StartValue;
            _snapStop = StopValue;
            _snapSetId = cmbProgram.SelectedItem as string ?? string.Empty;
            _snapNote = txtNote.Text ?? string.Empty;
            _snapTotal = txtTotal.Text ?? string.Empty;
            _snapStatus = RacketsportStatus;
        }

        /// <summary>
        /// Decides whether closing asks to save and whether the unsaved marker shows. The total is
        /// compared as text, so a change in cost or materials counts as a change.
        /// </summary>
        private bool HasChanges()
        {
            // A new item that was only stored by Construct, and not yet saved by the user, always
            // counts as changed.
            if (_wasNewItem)
                return true;
            return (txtDescription.Text ?? string.Empty) != _snapDescription
                || StartValue != _snapStart || StopValue != _snapStop
                || (cmbProgram.SelectedItem as string ?? string.Empty) != _snapSetId
                || (txtNote.Text ?? string.Empty) != _snapNote
                || (txtTotal.Text ?? string.Empty) != _snapTotal
                || RacketsportStatus != _snapStatus
                || _changed;
        }

        #endregion

        #region Tijden en datums

        // de tijd uit het veld; is die ongeldig, dan de laatst geldige
        private DateTime StartValue
        {
            // Reading this also updates _timeFrom. A field with "9:7x" keeps the last valid time,
            // and seconds are dropped. With no date selected, the item's own start date is used.
            get { _timeFrom = TimeInput.TryTime(txtTimeFrom, out TimeSpan lT) ? lT : _timeFrom; return (dpFrom.SelectedDate ?? _item.StartTime).Date.Add(new TimeSpan(_timeFrom.Hours, _timeFrom.Minutes, 0)); }
        }

        private DateTime StopValue
        {
            // Same rule as StartValue for the end time, using _timeTo and dpTo.
            get { _timeTo = TimeInput.TryTime(txtTimeTo, out TimeSpan lT) ? lT : _timeTo; return (dpTo.SelectedDate ?? _item.StopTime).Date.Add(new TimeSpan(_timeTo.Hours, _timeTo.Minutes, 0)); }
        }

        private void SetTime(TextBox aBox, TimeSpan aTime, bool aFrom)
        {
            // Seconds and milliseconds are dropped, so 10:15:42 becomes 10:15 both in the field
            // and in the last valid time.
            aTime = new TimeSpan(aTime.Hours, aTime.Minutes, 0);
            if (aFrom) _timeFrom = aTime; else _timeTo = aTime;
            // A fixed date is added so the time can be formatted as "HH:mm". For example, 9:05 is
            // shown as "09:05".
            aBox.Text = new DateTime(2000, 1, 1).Add(aTime).ToString("HH:mm");
            aBox.Tag = null;                                // gewone weergave, geen waarschuwing voor vreemde invoer
        }

        private RacketSportStatus RacketsportStatus
        {
            get
            {
                bool lBall = chkBall.IsChecked == true;
                // When both racket boxes are checked, two rackets win.
                int lRacket = chkRacket2.IsChecked == true ? 2 : (chkRacket1.IsChecked == true ? 1 : 0);
                if (lRacket == 1) return lBall ? RacketSportStatus.BallOneRacket : RacketSportStatus.OneRacketNoBall;
                if (lRacket == 2) return lBall ? RacketSportStatus.BallTwoRackets : RacketSportStatus.TwoRacketsNoBall;
                return lBall ? RacketSportStatus.BallNoRacket : RacketSportStatus.NoRacketNoBall;
            }
        }

        /// <summary>
        /// Normalises the start time when the field loses focus. Invalid text sets Tag to true as a
        /// warning and keeps the last valid time.
        /// </summary>
        private void TimeFromChanged()
        {
            if (!TimeInput.TryTime(txtTimeFrom, out TimeSpan lTime)) { txtTimeFrom.Tag = true; return; }
            SetTime(txtTimeFrom, lTime, true);
            // If the end falls before the new start, the end moves to start plus the racket time.
            // With 30 minutes, a start of 21:45 gives 22:15, and 23:50 gives 00:20 with the end
            // date moved to the next day.
            if (StopValue < StartValue)
            {
                DateTime lStop = StartValue.AddMinutes(_racketTime);
                bool lLoading = _loading;
                // Changing dpTo under the _loading guard keeps DateToChanged from running halfway
                // through this correction.
                _loading = true;
                dpTo.SelectedDate = lStop.Date;
                _loading = lLoading;
                SetTime(txtTimeTo, lStop.TimeOfDay, false);
            }
        }

        /// <summary>
        /// Normalises the end time when the field loses focus, with the same warning Tag rule as
        /// the start time.
        /// </summary>
        private void TimeToChanged()
        {
            if (!TimeInput.TryTime(txtTimeTo, out TimeSpan lTime)) { txtTimeTo.Tag = true; return; }
            SetTime(txtTimeTo, lTime, false);
            // An end before the start is not refused but set equal to the start, date and time,
            // which leaves a duration of zero minutes.
            if (StopValue < StartValue)
            {
                bool lLoading = _loading;
                _loading = true;
                dpTo.SelectedDate = StartValue.Date;
                _loading = lLoading;
                SetTime(txtTimeTo, _timeFrom, false);
            }
        }

        // de einddatum schuift mee met de begindatum
        private void DateFromChanged(DateTime? aPrevious)
        {
            // Keeps the span between start and end dates. If the start was the 3rd and the end the
            // 4th, moving the start to the 10th puts the end on the 11th. Math.Max stops a
            // negative span from putting the end before the start.
            if (dpFrom.SelectedDate.HasValue && dpTo.SelectedDate.HasValue && aPrevious.HasValue)
            {
                int lDays = Math.Max(0, (dpTo.SelectedDate.Value.Date - aPrevious.Value.Date).Days);
                dpTo.SelectedDate = dpFrom.SelectedDate.Value.Date.AddDays(lDays);
            }
            // Also catches the case without a previous date, where the end might otherwise stay
            // before the new start.
            if (dpFrom.SelectedDate.HasValue && dpTo.SelectedDate.HasValue && dpTo.SelectedDate.Value.Date < dpFrom.SelectedDate.Value.Date)
                dpTo.SelectedDate = dpFrom.SelectedDate.Value.Date;
        }

        /// <summary>
        /// An end date before the start date is pulled back to the start date.
        /// </summary>
        private void DateToChanged()
        {
            if (dpFrom.SelectedDate.HasValue && dpTo.SelectedDate.HasValue && dpTo.SelectedDate.Value.Date < dpFrom.SelectedDate.Value.Date)
                dpTo.SelectedDate = dpFrom.SelectedDate.Value.Date;
        }

        #endregion

        #region Programma, ruimte, materiaal

        /// <summary>
        /// Rebuilds the court list from a room table, skipping deleted rows.
        /// </summary>
        private void SetRooms(DataTable aTable)
        {
            // The selected room id is read before ItemsSource is replaced, so the same court can
            // be selected again. If it is not in the new list, nothing is selected.
            int? lPrevious = SelectedRoomId;
            List<RacketSportOption> lRooms = new List<RacketSportOption>();
            foreach (DataRow lRow in aTable.Rows)
                if (lRow.RowState != DataRowState.Deleted)
                    lRooms.Add(new RacketSportOption { Id = Convert.ToInt32(lRow["room_id"]), Text = Convert.ToString(lRow["room_name"]) });

            cmbRoom.ItemsSource = lRooms;
            cmbRoom.SelectedItem = lRooms.FirstOrDefault(o => o.Id == (lPrevious ?? -1));
        }

        /// <summary>
        /// Null when no court is selected. Save refuses that case outside employee view.
        /// </summary>
        private int? SelectedRoomId => (cmbRoom.SelectedItem as RacketSportOption)?.Id;

        /// <summary>
        /// Order of preference: the requested id, then the current selection, then the first court.
        /// Nothing happens while the list is not built.
        /// </summary>
        private void SelectRoomOrFirst(int aId)
        {
            List<RacketSportOption> lRooms = cmbRoom.ItemsSource as List<RacketSportOption>;
            if (lRooms == null) return;
            cmbRoom.SelectedItem = lRooms.FirstOrDefault(o => o.Id == aId)
                ?? cmbRoom.SelectedItem as RacketSportOption
                ?? lRooms.FirstOrDefault();
        }

        /// <summary>
        /// Applies a newly chosen program: it sets the description, times, courts and cost, then
        /// prices and title. With no selection, or an id that no longer exists, _program becomes
        /// null and only prices and title are refreshed.
        /// </summary>
        private void ProgramChanged()
        {
            string lActivityId = cmbProgram.SelectedItem as string ?? string.Empty;
            // The program id becomes the description. Clearing the program leaves the description
            // as it was.
            if (lActivityId.Length > 0) txtDescription.Text = lActivityId;

            _program = null;
            if (lActivityId.Length > 0 && _user.Activities.FindById(lActivityId) != null)
            {
                _program = _user.Activities.FindById(lActivityId);

                DateTime lStart = StartValue;
                // The program's fixed start is only applied while the start hour is still 0. A
                // start at 00:00 with a fixed start of 9:30 becomes 09:30, while a start the user
                // already set to 14:00 is kept.
                if (_program.HasfixedStartHour && lStart.Hour == 0)
                {
                    lStart = lStart.AddMinutes(_program.FixedStartMinute).AddHours(_program.FixedStartHour);
                    SetTime(txtTimeFrom, lStart.TimeOfDay, true);
                }
                // The end always follows the program's duration. With a 60-minute program, a start
                // at 09:30 ends at 10:30.
                DateTime lStop = lStart.AddMinutes(_program.DurationMinutes);
                bool lWasLoading = _loading;
                _loading = true;
                dpTo.SelectedDate = lStop.Date;
                _loading = lWasLoading;
                SetTime(txtTimeTo, lStop.TimeOfDay, false);

                // Same room rule as in Construct. SetRooms keeps the court when the new program
                // also offers it.
                SetRooms(_group.EmployeeView ? _program.Rooms().GetData() : _program.Rooms(_group.Id).GetData());
                // If the previous court is not offered, the first court of the new program is
                // selected so Save's room check can pass.
                if (cmbRoom.SelectedItem == null && cmbRoom.Items.Count > 0)
                    cmbRoom.SelectedIndex = 0;

                // The cost is only replaced when the program has costs. The guard stops the
                // txtCost handler, and SetPrices below runs once for everything.
                if (_program.HasCosts)
                {
                    bool lLoading = _loading;
                    _loading = true;
                    txtCost.Text = Fmt(_program.Cost1);
                    _loading = lLoading;
                }
            }

            SetPrices();
            Title = txtDescription.Text.Length > 0 ? txtDescription.Text : "-";
        }

        /// <summary>
        /// The visible racket buttons drive the hidden checkboxes, which RacketsportStatus and
        /// SetPrices read. Choosing 0 clears both.
        /// </summary>
        private void RacketSegment_Click(object sender, RoutedEventArgs e)
        {
            chkRacket1.IsChecked = rbRacket1.IsChecked == true;
            chkRacket2.IsChecked = rbRacket2.IsChecked == true;
            SetPrices();
        }

        /// <summary>
        /// Het segment (0 / 1 / 2 rackets) laat zien wat de gekozen status is - de keuzevakjes zelf zijn verborgen.
        /// </summary>
        private void SyncRacketSegments()
        {
            rbRacket1.IsChecked = chkRacket1.IsChecked == true;
            rbRacket2.IsChecked = chkRacket2.IsChecked == true;
            rbRacket0.IsChecked = chkRacket1.IsChecked != true && chkRacket2.IsChecked != true;
        }

        /// <summary>
        /// A ball change only affects prices. The status is read from the checkbox when saving.
        /// </summary>
        private void Ball_Click(object sender, RoutedEventArgs e) => SetPrices();

        #endregion

        private void MemoStamp_Click(object sender, RoutedEventArgs e)
        {
            // The stamp is today's date with the employee's initials between dashes, for example
            // "05/03/2024 -AB- ", so the typed note follows it.
            string lStamp = _user.Now.ToString("dd/MM/yyyy") + " -" + (CurrentEmployee?.Initials ?? string.Empty) + "- ";
            // An empty note gets only the stamp. Otherwise the stamp goes on a new line, and the
            // caret is placed at the end for typing.
            txtNote.Text = string.IsNullOrEmpty(txtNote.Text) ? lStamp : txtNote.Text + Environment.NewLine + lStamp;
            txtNote.Focus();
            txtNote.CaretIndex = txtNote.Text.Length;
        }

        #region Prijzen

        /// <summary>
        /// Recalculates every amount from the current screen. The total is the ball price, plus one
        /// or two racket prices, plus the play price in txtCost; the remainder is that total minus
        /// the sum of the loaded payments.
        /// </summary>
        private void SetPrices()
        {
            decimal lTotal = 0;
            // For example, ball 2, one racket 3 and cost 17 give a total of 22. With 10 already
            // paid the remainder is 12, and the item gets the open-balance colour.
            if (chkBall.IsChecked == true) { txtBall.Text = Fmt(_user.RoundMoney(_ballPrice)); lTotal += _ballPrice; }
            else txtBall.Text = "0";

            // The rackets line shows twice the rounded price for two rackets, while the total adds
            // the unrounded price twice.
            if (chkRacket1.IsChecked == true) { txtRackets.Text = Fmt(_user.RoundMoney(_racketPrice)); lTotal += _racketPrice; }
            else if (chkRacket2.IsChecked == true) { txtRackets.Text = Fmt(2 * _user.RoundMoney(_racketPrice)); lTotal += _racketPrice + _racketPrice; }
            else txtRackets.Text = "0";

            // Cost text that cannot be parsed adds nothing, so the total then holds only the
            // materials.
            decimal? lCost = Amount(txtCost.Text);
            if (lCost.HasValue) lTotal += lCost.Value;
            txtTotal.Text = Fmt(_user.RoundMoney(lTotal));

            decimal lPaid = _payments.Sum(p => p.TotalAmount);
            decimal lRemainder = lTotal - lPaid;
            txtRemainder.Text = Fmt(_user.RoundMoney(lRemainder));

            // The colour is only set on _item here. It reaches the database through Save, or
            // through PayItems when the colour changed.
            _item.ColorId = lRemainder > 0 ? OpenBalanceColor : 0;

            ShowAmounts(lTotal, lPaid, lRemainder);
        }

        /// <summary>
        /// De bedragenkaart - een regel voor de rackethuur, de bal, het totaal en wat er betaald is.
        /// </summary>
        private void ShowAmounts(decimal aTotal, decimal aPaid, decimal aRemainder)
        {
            int lRackets = chkRacket2.IsChecked == true ? 2 : (chkRacket1.IsChecked == true ? 1 : 0);
            // The caption is chosen even for zero rackets, but the line is then collapsed.
            capRackets.Text = lRackets == 2 ? T.Or("lblTwoRackets", "2 rackets") : T.Or("lblOneRacket", "1 racket");
            valRackets.Text = Money(lRackets * _racketPrice);
            lineRackets.Visibility = lRackets > 0 && _racketPrice != 0 ? Visibility.Visible : Visibility.Collapsed;

            valBall.Text = Money(_ballPrice);
            lineBall.Visibility = chkBall.IsChecked == true && _ballPrice != 0 ? Visibility.Visible : Visibility.Collapsed;

            valTotal.Text = Money(aTotal);
            // A payment is shown with a minus sign in front, matching its subtraction from the
            // total.
            valPaid.Text = aPaid != 0 ? "− " + Money(aPaid) : Money(0);

            // afgerond, zodat de kleur klopt met het getoonde bedrag
            _remainder = _user.RoundMoney(aRemainder);
            bool lOpen = _remainder > 0;
            valRemainder.Text = Money(aRemainder);
            remainderBox.SetResourceReference(Border.BackgroundProperty, lOpen ? "ChipRedBg" : "ChipGreenBg");
            valRemainder.SetResourceReference(TextBlock.ForegroundProperty, lOpen ? "ChipRedText" : "ChipGreenText");
            capRemainder.SetResourceReference(TextBlock.ForegroundProperty, lOpen ? "ChipRedText" : "ChipGreenText");
            // Paying needs both an open balance and an unlocked booking.
            btnSetPaid.IsEnabled = !_locked && lOpen;

            // het label toont te betalen of betaald
            bool lShowBalance = _user.RoundMoney(aTotal) != 0 || aPaid != 0;
            // The chip is hidden when the total rounds to zero and nothing has been paid.
            // Otherwise it shows "to pay" with the amount, or "paid".
            balanceChip.Visibility = lShowBalance ? Visibility.Visible : Visibility.Collapsed;
            balanceChip.SetResourceReference(FrameworkElement.StyleProperty, lOpen ? "ChipRed" : "ChipGreen");
            txtBalanceChip.Text = lOpen ? T.Or("lblToPay", "Te betalen") + " " + Money(aRemainder) : T.Or("lblpaid", "Betaald");

            ShowHeaderColor();
        }

        /// <summary>
        /// De bovenkant van de kaart in de kleur van de afspraak.
        /// </summary>
        private void ShowHeaderColor()
        {
            // The item's colour comes first. Without a brush for it, a chosen member shows
            // lavender and the theme border colour is used otherwise.
            SolidColorBrush lColor = ColorPalette.ToBrush(_item?.ColorId ?? 0);
            if (lColor != null)
            {
                colorBar.Background = lColor;
            }
            else if (int.TryParse(txtMemberId.Text, out _))
            {
                colorBar.Background = Brushes.Lavender;                 // een lid gekozen
            }
            else
            {
                colorBar.SetResourceReference(Border.BackgroundProperty, "CardGridBorder");   // geen kleur, geen lid
            }
        }

        /// <summary>
        /// De koptekst, de duur, de balk met wat er nog niet opgeslagen is en de aanduiding bij het lid -
        /// steeds terwijl het scherm geopend is.
        /// </summary>
        private void UpdateLive()
        {
            // Runs every 400 ms, so all the text here is rebuilt from the fields on each tick and
            // nothing is cached.
            if (_item == null) return;
            try
            {
                string lActivity = (txtDescription.Text ?? string.Empty).Trim();
                string lRoom = (cmbRoom.SelectedItem as RacketSportOption)?.Text ?? string.Empty;
                // The room part is dropped when no court is selected, leaving only the activity or
                // "-".
                txtHeadTitle.Text = string.Join(" · ", new[] { lActivity.Length > 0 ? lActivity : "-", lRoom }.Where(s => s.Length > 0));

                DateTime lStart = StartValue, lStop = StopValue;
                // When the booking runs past midnight, the end shows its own date and the end date
                // picker becomes visible.
                bool lSpansDays = lStop.Date != lStart.Date;
                List<string> lParts = new List<string>
                {
                    lStart.ToString("dddd d MMMM yyyy"),
                    lStart.ToString("HH:mm") + " – " + (lSpansDays ? lStop.ToString("ddd dd/MM HH:mm") : lStop.ToString("HH:mm"))
                };
                string lMember = (txtMember.Text ?? string.Empty).Trim();
                if (lMember.Length > 0) lParts.Add(lMember);
                txtHeadSub.Text = string.Join(" · ", lParts);

                // Duration in whole minutes. It stays empty for zero or a negative span, for
                // example when the end was clamped to the start.
                int lMinutes = (int)Math.Round((lStop - lStart).TotalMinutes);
                txtDuration.Text = lMinutes > 0 ? lMinutes.ToString() + " min" : string.Empty;

                dpTo.Visibility = lSpansDays ? Visibility.Visible : Visibility.Collapsed;

                string[] lNames = lMember.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Initials from the first and last word of the member name, so "x y z" gives "XZ".
                // With no name a "+" is shown.
                txtInitials.Text = lNames.Length == 0 ? "+" : (lNames[0].Substring(0, 1) + (lNames.Length > 1 ? lNames[lNames.Length - 1].Substring(0, 1) : string.Empty)).ToUpper();
                btnOpenMember.IsEnabled = int.TryParse(txtMemberId.Text, out int lId) && lId > 0;

                // The unsaved marker only shows when saving is possible at all.
                unsavedChip.Visibility = !_locked && btnSave.IsEnabled && HasChanges() ? Visibility.Visible : Visibility.Collapsed;
                ShowHeaderColor();
            }
            catch (Exception lEx)
            {
                // Failures are logged and not shown, since this runs several times a second.
                DebugLog.Warn("racketsport: kop: " + lEx.Message, "Activity");
            }
        }

        #endregion

        #region Betalingen

        private void LoadPOS()
        {
            // A new item has no payments yet. The list is then neither loaded nor shown.
            if (_item == null || _item.Id <= 0) return;
            try
            {
                // The item is read again so payments made a moment ago, by PayItems, are included.
                CalendarItem lFresh = new CalendarItem(_user, _item.Id);
                _payments = lFresh.Payments;
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("racketsport: betalingen: " + lEx.Message, "Activity");
            }
            // On a load failure the previous payment list stays and is still shown.
            ShowPayments();
        }

        private void ShowPayments()
        {
            List<RacketPaymentRow> lRows = new List<RacketPaymentRow>();
            foreach (MemberPayment lPayment in _payments)
            {
                // The payer line shows who created the payment, or the payment description when
                // that is empty.
                string lWho = string.IsNullOrWhiteSpace(lPayment.CreatedBy) ? lPayment.Description : lPayment.CreatedBy;
                lRows.Add(new RacketPaymentRow
                {
                    Payment = lPayment,
                    Method = lPayment.PayMethodDescription,
                    AmountText = Money(lPayment.TotalAmount),
                    Detail = lPayment.CreatedOn.ToString("dd/MM/yyyy HH:mm")
                        + (string.IsNullOrWhiteSpace(lWho) ? string.Empty : " · " + lWho.Trim()),
                    MemberLabel = T.Or("lblmemberid3", "Lid Nr.") + " " + lPayment.MemberId
                });
            }
            listPayments.ItemsSource = lRows;
            txtPaymentCount.Text = lRows.Count.ToString();
            txtNoPayments.Visibility = lRows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Lid en aanmelding

        private void LoadReservations()
        {
            if (_item == null || _item.Id <= 0) return;

            // Cancelled reservations are ignored. Only the first active one is shown, because the
            // booking holds a single player.
            List<Reservation> lActive = new Reservations(_user, _item.Id).Items.Where(x => !x.Cancelled).ToList();
            if (lActive.Count == 0)         // niets aangemeld - het veld blijft leeg
                return;

            Reservation lFirst = lActive[0];
            SetMemberFields(lFirst.MemberId.ToString(), lFirst.FullName ?? string.Empty);
            chkPresent.IsChecked = lFirst.Present;

            // The check-in status is only shown when exactly one member is booked.
            if (lActive.Count == 1)
                ShowMemberStatus(lFirst.MemberId);
        }

        private void SetMemberFields(string aId, string aName)
        {
            // Writing both fields under _settingMember keeps their TextChanged handlers from
            // looking the member up again or clearing it.
            _settingMember = true;
            try
            {
                txtMemberId.Text = aId;
                txtMember.Text = aName;
                MarkMemberWrong(false);
            }
            finally
            {
                _settingMember = false;
            }
        }

        private void ShowMemberStatus(int aMemberId)
        {
            try
            {
                using (Member lMember = new Member(_user, aMemberId, true))
                {
                    // The member is filtered by the booking as it stands on screen, so the
                    // check-in message concerns this date and activity.
                    lMember.FilterByCalendarItem(ScreenItem);
                    ShowStatus(lMember);
                }
            }
            catch
            {
                // Any failure to load the member simply hides the status box.
                ClearStatus();
            }
        }

        private void ShowStatus(Member aMember)
        {
            string lMessage = aMember?.CheckInMessage ?? string.Empty;
            txtStatus.Text = lMessage;
            // Without a member or a message the box is hidden instead of shown empty.
            if (aMember == null || lMessage.Length == 0)
            {
                ClearStatus();
                return;
            }
            statusBox.Background = CheckInColors.Back(aMember.mCheckinResult);
            txtStatus.Foreground = CheckInColors.Fore(aMember.mCheckinResult);
            statusBox.Visibility = Visibility.Visible;
        }

        private void ClearStatus()
        {
            txtStatus.Text = string.Empty;
            statusBox.Background = null;
            statusBox.Visibility = Visibility.Collapsed;
        }

        private void MarkMemberWrong(bool aWrong)
        {
            // Tag true marks the field as wrong for the template. The colours are set here for the
            // box around the field.
            txtMemberId.Tag = aWrong ? true : (object)null;
            if (aWrong)
            {
                txtMemberId.Foreground = Brushes.Red;
                memberBox.Background = new SolidColorBrush(Color.FromRgb(253, 226, 225));
                memberBox.BorderBrush = new SolidColorBrush(Color.FromRgb(229, 57, 53));
            }
            else
            {
                // Back to the theme resources once the member id is valid again.
                txtMemberId.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
                memberBox.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
                memberBox.SetResourceReference(Border.BorderBrushProperty, "ExeFieldBorder");
            }
        }

        // het lid wordt hier opgezocht
        private void MemberIdTextChanged()
        {
            string lText = txtMemberId.Text ?? string.Empty;
            if (lText.Length > 0 && !int.TryParse(lText, out _))          // alleen cijfers
            {
                // Any non-numeric text empties the field completely, so typing "12a" leaves it
                // blank. The guard stops this write from triggering the handler again.
                _settingMember = true;
                txtMemberId.Text = string.Empty;
                _settingMember = false;
                return;
            }
            // Every numeric change starts a lookup, so typing "123" looks up 1, 12 and 123 in
            // turn.
            if (int.TryParse(lText, out int lId))
                MemberIdChanged(lId);
        }

        private void MemberNameChanged()
        {
            if ((txtMember.Text ?? string.Empty).Trim().Length > 0)
                return;                                  // er staat nog een naam

            // Clearing the name also clears the member id, which removes the member from the
            // booking at the next save.
            _settingMember = true;
            txtMemberId.Text = string.Empty;
            _settingMember = false;
            ClearStatus();
        }

        /// <summary>
        /// Loads the member and writes back the name and the id as the member record holds them.
        /// _settingMember keeps these writes from starting further lookups.
        /// </summary>
        private void MemberIdChanged(int aId)
        {
            _settingMember = true;
            try
            {
                using (Member lMember = new Member(_user, aId, true))
                {
                    lMember.FilterByCalendarItem(ScreenItem);
                    txtMember.Text = lMember.FullName;
                    txtMemberId.Text = lMember.MemberId.ToString();
                    MarkMemberWrong(false);
                    ShowStatus(lMember);
                    // The member is not part of the snapshot, so this flag makes HasChanges see
                    // the new member.
                    _changed = true;
                }
            }
            catch
            {
                // An unknown id keeps its text but is marked red with an empty name. Save then
                // refuses it with a member-not-found warning.
                txtMember.Text = string.Empty;
                MarkMemberWrong(true);
                ClearStatus();
            }
            finally
            {
                _settingMember = false;
            }
        }

        private void SearchMember_Click(object sender, RoutedEventArgs e)
        {
            // The picker returns null or a non-positive id when nothing is chosen, and the booking
            // stays as it is.
            int? lId = BarMemberPickWindow.Ask(this, _user);
            if (lId.HasValue && lId.Value > 0)
                MemberIdChanged(lId.Value);
        }

        private void OpenMember_Click(object sender, RoutedEventArgs e) => OpenMember(txtMemberId.Text);
        private void PaymentMember_Click(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is RacketPaymentRow lPayment)
                OpenMember(lPayment.Payment.MemberId.ToString());
        }

        private void OpenMember(string aId)
        {
            // Opening requires the member right and a positive numeric id. Anything else is
            // ignored without a message.
            if (CurrentEmployee?.AllowMember != true) return;
            if (!int.TryParse(aId, out int lId) || lId <= 0) return;

            // A registered member window handler is preferred. Otherwise the general member link
            // is used.
            if (ShellLinks.OpenMemberWindow != null)
                ShellLinks.OpenMemberWindow(lId, null);
            else
                ShellLinks.OpenMember(lId);
        }

        #endregion

        private void SetPaid_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu lMenu = new ContextMenu { PlacementTarget = btnSetPaid, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            // Only payment methods marked ShowMemberSub are offered. With none, the menu is not
            // opened.
            foreach (PayMethod lMethod in _user.PayMethods)
                if (lMethod.ShowMemberSub)
                    lMenu.Items.Add(PayMenuItem(lMethod));
            lMenu.IsOpen = lMenu.Items.Count > 0;
        }

        private MenuItem PayMenuItem(PayMethod aMethod)
        {
            // The wallet icon stays when the method has no image or its image fails to load.
            MenuItem lMenuItem = new MenuItem { Header = aMethod.Description, Icon = AppIcons.Element("Wallet", 15) };
            try
            {
                if (aMethod.HasImage)
                {
                    BitmapImage lBitmap = new BitmapImage();
                    // OnLoad decodes the image during EndInit, so the stream can be closed when
                    // the using block ends.
                    using (MemoryStream lStream = new MemoryStream(aMethod.ImageRaw))
                    {
                        lBitmap.BeginInit();
                        lBitmap.CacheOption = BitmapCacheOption.OnLoad;
                        lBitmap.DecodePixelWidth = 16;
                        lBitmap.StreamSource = lStream;
                        lBitmap.EndInit();
                    }
                    // Freezing makes the finished bitmap read-only, so it can be shared without
                    // further changes.
                    lBitmap.Freeze();
                    lMenuItem.Icon = new Image { Source = lBitmap, Width = 16, Height = 16 };
                }
            }
            catch { }
            // The method is captured per menu item, so each entry pays with its own method.
            lMenuItem.Click += (s, e) => PayItems(aMethod);
            return lMenuItem;
        }

        /// <summary>
        /// Pays the full open remainder with one method. It first saves the booking so the
        /// reservation exists, then books the payment on the first active reservation. Its ordering
        /// steps are described below.
        /// </summary>
        private void PayItems(PayMethod aMethod)
        {
            // het lid is verplicht bij een betaling
            if (!int.TryParse(txtMemberId.Text, out _))
            {
                // Without a numeric member id nothing is saved or paid, and the field is marked
                // red.
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"), null);
                MarkMemberWrong(true);
                return;
            }

            // A failed or cancelled save stops the payment, so money is never booked on an unsaved
            // state.
            if (!Save())
                return;

            try
            {
                // The payment goes on the first active reservation. Without one, or with nothing
                // left to pay, the method stops quietly.
                Reservation lReservation = new Reservations(_user, _item.Id).Items.FirstOrDefault(x => !x.Cancelled);
                // The remainder is read from its text field after Save, rounded to what is shown,
                // so 12.004 becomes 12.00 when RoundMoney rounds to cents.
                decimal lAmount = _user.RoundMoney(Amount(txtRemainder.Text) ?? 0);
                if (lReservation == null || lAmount == 0)
                    return;

                Coupon lCoupon = null;
                // A coupon method first claims the amount from a chosen coupon. No coupon or a
                // failed claim means no payment.
                if (aMethod.IsCoupon)
                {
                    lCoupon = VoucherPayment.Ask(this, _user);
                    if (lCoupon == null || !VoucherPayment.Claim(lCoupon, lAmount, m => MessageDialog.Warn(this, m, null)))
                        return;                                     // geen tegoed, dan geen betaling
                }

                // Reset in the finally below so an exception cannot leave the wait cursor on.
                Mouse.OverrideCursor = Cursors.Wait;
                ReturnModel lModel;
                try
                {
                    lModel = lReservation.Pay(lAmount, aMethod.Id, EmployeeName, string.Empty, null, lCoupon?.Id);
                }
                catch
                {
                    // If paying throws, the coupon claim is handed back before the exception
                    // reaches the outer handler.
                    VoucherPayment.Refund(_user, lCoupon, lAmount, m => MessageDialog.Warn(this, m, null));
                    throw;
                }
                finally { Mouse.OverrideCursor = null; }

                // A payment refused by the server also hands back the coupon claim and shows the
                // server's message.
                if (lModel.ReturnCode != ReturnCodes.NoError)
                {
                    VoucherPayment.Refund(_user, lCoupon, lAmount, m => MessageDialog.Warn(this, m, null));
                    MessageDialog.Warn(this, lModel.Message, null);
                    return;
                }

                // het betaalde bedrag gaat mee met de aanmelding
                _amountCharged1 = lAmount;

                // The payment changed the database even if the rest fails, so the caller must
                // refresh.
                DataChanged = true;
                Balloon(lModel);

                // The colour before the payment is kept so the item is only stored again when
                // paying changed it, for example from open to paid.
                int lColorId = _item.ColorId;
                LoadPOS();
                SetPrices();
                if (_item.ColorId != lColorId)           // kleur gewijzigd - opslaan
                    _item.Update(EmployeeName);
                // Payments and the stored colour count as saved, so closing right after paying
                // does not ask again.
                TakeSnapshot();
            }
            catch (Exception lEx)
            {
                ShowError(lEx);
            }
        }

        #region Geschiedenis, opslaan, kleur

        private void History_Click(object sender, RoutedEventArgs e)
        {
            // New, never-saved items have no history to show.
            if (_item == null || _item.Id <= 0) return;
            HistoryWindow.CalendarItem(this, _user, _item.Id);
        }

        /// <summary>
        /// Closes without the save question once saving succeeded, since everything is already
        /// stored.
        /// </summary>
        private void SaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            if (!Save()) return;
            _closeWithoutAsking = true;
            Close();
        }

        /// <summary>
        /// Validates and stores the booking, then the member reservation. It returns false when a
        /// check fails, the member question is cancelled or an error occurs. The item may already
        /// be stored even when the member step returns false.
        /// </summary>
        private bool Save()
        {
            // A program is required. The list is marked red and opened so the user can choose one.
            if (_program == null)
            {
                MarkWrong(cmbProgram, true);
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"), null);
                cmbProgram.IsDropDownOpen = true;
                return false;
            }
            MarkWrong(cmbProgram, false);

            // A court is required outside employee view only.
            if (!_group.EmployeeView)
            {
                if (SelectedRoomId == null)
                {
                    MarkWrong(cmbRoom, true);
                    MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"), null);
                    cmbRoom.IsDropDownOpen = true;
                    return false;
                }
                MarkWrong(cmbRoom, false);
            }

            // een geldige tijd moet in het veld staan vóór opslaan
            if (!TimeInput.TryTime(txtTimeFrom, out TimeSpan lTimeFrom) || !TimeInput.TryTime(txtTimeTo, out TimeSpan lTimeTo))
            {
                // Both time fields must hold valid text right now. The last valid time kept by
                // StartValue and StopValue is not enough here.
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"), null);
                return false;
            }

            Member lMember = null;
            // A non-numeric member id means no member, which SaveMember treats as removing all
            // reservations.
            if (int.TryParse(txtMemberId.Text, out int lMemberId))
            {
                try
                {
                    lMember = new Member(_user, lMemberId, true);
                    lMember.FilterByCalendarItem(ScreenItem);
                }
                catch
                {
                    MarkMemberWrong(true);
                    MessageDialog.Warn(this, T.Get("msgMemberNotFound", txtMemberId.Text, "", ""), null);
                    return false;
                }
            }
            // Reached with a valid member or with no member at all, so any red mark from earlier
            // lookups is cleared.
            MarkMemberWrong(false);

            try
            {
                // The stored cost is the total including materials, which Construct splits up
                // again when the item is reopened.
                decimal lCost = Amount(txtTotal.Text) ?? 0;
                // A start date before today only warns. The booking is still stored.
                if (StartValue.Date < _user.Now.Date)
                    MessageDialog.Warn(this, T.Get("msgActivityPast"), null);   // waarschuwing, geen blokkade

                Mouse.OverrideCursor = Cursors.Wait;

                // ScreenItem copies the screen into _item first. The fields after it are fixed for
                // racket bookings: one reservation, no employee, not private.
                CalendarItem lItem = ScreenItem;
                lItem.MaxReservations = 1;
                lItem.EmployeeId = null;
                lItem.PrivateItem = false;
                lItem.Cost = lCost;
                lItem.RacketsportStatus = RacketsportStatus;
                lItem.CalendarGroupId = _group.Id;

                if (SelectedRoomId.HasValue)
                    lItem.RoomId = SelectedRoomId.Value;

                // Update is told whether this is the first real save of a new item. The flag is
                // reset afterwards so later saves are treated as updates.
                lItem.mIsNew = _wasNewItem;
                lItem.Update(EmployeeName);
                lItem.mIsNew = false;
                _wasNewItem = false;            // opgeslagen - niet meer weggooien als er niets gebeurt
                // From here on the item exists in the database, so closing no longer deletes it.
                DataChanged = true;

                Mouse.OverrideCursor = null;
                try
                {
                    // A cancelled removal question makes Save return false, although the item
                    // itself is already stored.
                    if (!SaveMember(lMember))
                        return false;
                }
                catch (Exception lMemberEx)
                {
                    Mouse.OverrideCursor = null;
                    // Errors from the member step are shown as a warning only, because the item is
                    // already saved. With a message "Not found. Retry" only "Not found" is shown;
                    // a dot at the very start does not cut anything.
                    string lText = lMemberEx.Message;
                    // The message is cut at its first full stop unless it starts with "drabezo".
                    if (lText.IndexOf('.') > 0 && !lText.ToLower().StartsWith("drabezo"))
                        lText = lText.Substring(0, lText.IndexOf('.'));
                    MessageDialog.Info(this, T.Get("msgWarning"), lText);
                }
            }
            catch (Exception lEx)
            {
                // The item may or may not have been stored when this is reached. The error is
                // logged and shown, and the snapshot is left untouched.
                Mouse.OverrideCursor = null;
                ShowError(lEx);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                // The member loaded for validation is disposed on every path, including early
                // returns.
                lMember?.Dispose();
            }

            // The member fields are reloaded from the database so they show what was actually
            // stored, followed by a fresh snapshot.
            LoadReservations();
            _changed = false;
            TakeSnapshot();
            return true;
        }

        /// <summary>
        /// Het opgegeven lid in plaats van het eerste aangemelde zetten, zonder iemand anders te wissen.
        /// Zonder lid worden alle aangemelden afgemeld - na bevestiging.
        /// </summary>
        private bool SaveMember(Member aMember)
        {
            // The reservations are refreshed first so decisions are based on the database, not on
            // a list loaded earlier.
            Reservations lReservations = _item.Reservations;
            lReservations.Refresh();

            bool lPresent = chkPresent.IsChecked == true;
            string lName = txtMember.Text ?? string.Empty;

            // No member on screen: every active reservation is removed.
            if (aMember == null)
            {
                // All active reservations are removed after the question; null from the question stops
                // without removing anyone.
                List<Reservation> lActive = lReservations.Items.Where(x => !x.Cancelled).ToList();
                if (lActive.Count > 0)
                {
                    bool? lDeductVisit = ReservationDeleteQuestion.Ask(this, _user, lActive, T.LanguageId);
                    if (lDeductVisit == null) return false;     // geannuleerd - de afspraak is al opgeslagen

                    foreach (Reservation lRemove in lActive)
                        lRemove.Delete(EmployeeName, ReservationDeleteSource.Desktop, lDeductVisit.Value);
                }
                lReservations.Refresh();
                return true;
            }

            // With no active reservation the member is added as a new one.
            int lCount = lReservations.CountNotCancelled;
            if (lCount == 0)
                return AddReservation(aMember, lName, lPresent);

            // alleen de eerste aanmelding krijgt het lid
            foreach (Reservation lReservation in lReservations.Items.Where(x => !x.Cancelled).ToList())
            {
                // A sole reservation that was refunded keeps its refund state. In every other case
                // the refund is cleared by passing null.
                if (lCount == 1 && lReservation.IsRefunded)
                    lReservation.UpdateMember(aMember.MemberId, lName, 1, lPresent, lReservation.AmountCharged, lReservation.Refunded, lReservation.PopupAnswer, lReservation.Note);
                else
                {
                    if (_amountCharged1 > 0)            // alleen door zelf te betalen veranderen we het bedrag
                        lReservation.AmountCharged = _amountCharged1;
                    lReservation.UpdateMember(aMember.MemberId, lName, 1, lPresent, lReservation.AmountCharged, null, lReservation.PopupAnswer, lReservation.Note);
                }

                // Only the first active reservation gets the member. When there is just one, the
                // loop ends after it anyway.
                if (lCount > 1)
                    break;
            }
            lReservations.Refresh();
            return true;
        }

        /// <summary>
        /// Het lid aanmelden.
        /// </summary>
        private bool AddReservation(Member aMember, string aName, bool aPresent)
        {
            DateTime lStart = StartValue;
            // A missing subscription on the booking date is only a warning when visits are
            // subtracted immediately. The reservation is still made.
            if (aMember.MemberId > 0 && _group.SubstractVisitImmediate && !aMember.HasSubscription(lStart.Date))
                MessageDialog.Warn(this, T.Get("msgnovalidsubfoundondate", lStart.Date.ToString("dd/MM/yyyy"), "", ""), null);

            bool lSubtract = false;
            // The subtraction question is only asked for cards limited by visits or by
            // reservations. For other members, or without immediate subtraction, the plain add
            // below is used.
            if (_group.SubstractVisitImmediate && (aMember.VisitsLimited == TurnCardType.Visits || aMember.VisitsLimited == TurnCardType.Reservations))
                lSubtract = MessageDialog.Ask(this, T.Get("msgWarning"), aMember.FullName + ":" + Environment.NewLine + aMember.CheckInMessage + Environment.NewLine + T.Get("lblSubstractVisitImmediate"));

            if (lSubtract)
            {
                // Booking through the member's own reservations subtracts the visit. A refusal
                // shows its message and returns false, and Save then returns false too.
                ReturnModel lModel = aMember.Reservations.Add(_item.Id, 1, LogType.Manual, EmployeeName, aPresent, null, false, string.Empty);
                if (lModel.ReturnCode != ReturnCodes.NoError)
                {
                    MessageDialog.Warn(this, lModel.Message, null);
                    return false;
                }
            }
            else
            {
                // The plain add records the charged amount from a payment in this window and a
                // note saying it was added manually.
                _item.Reservations.Add(aMember.MemberId, aName, 1, LogType.Manual, aPresent, _amountCharged1, EmployeeName, T.Get("lbladdedmanually", EmployeeName, "", ""), string.Empty);
            }
            // The item's reservation list is refreshed so Save and later calls see the new
            // reservation.
            _item.Reservations.Refresh();
            return true;
        }

        #endregion

        #region Sluiten, invoer, hulp

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape) return;
            // Escape is handled here so it goes through Close and therefore through the save
            // question in OnClosing.
            e.Handled = true;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // No question when another handler already cancelled, when building failed or after a
            // successful save and close.
            if (e.Cancel || _failed || _closeWithoutAsking) return;

            if (!HasChanges())
                return;

            // Yes saves, No closes without saving, and Cancel keeps the window open.
            bool? lAnswer = MessageDialog.AskYesNoCancel(this, T.Get("msgSaveChanges"), null);
            if (lAnswer == null)
            {
                e.Cancel = true;
                return;
            }
            if (lAnswer == true)
            {
                // A failed save keeps the window open so the user can correct the input.
                if (!Save()) e.Cancel = true;
                return;
            }

            // Answering No for a booking created by this window deletes it again. A delete failure
            // is only logged and the window still closes.
            if (_wasNewItem)
            {
                try { _item.DiscardNew(); }
                catch (Exception lEx) { DebugLog.Warn("racketsport: nieuwe weer wissen: " + lEx.Message, "Activity"); }
                _wasNewItem = false;
                _discarded = true;
                DataChanged = true;
            }
        }

        // komma en punt gelden allebei als decimaalteken
        private static int ToInt(string aText, int aFallback)
        {
            // Accepts a comma or a dot as the decimal mark and rounds half to even, so "30,5"
            // gives 30, "31.5" gives 32 and "abc" gives the fallback.
            if (decimal.TryParse((aText ?? string.Empty).Trim().Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal lValue))
                return (int)Math.Round(lValue, MidpointRounding.ToEven);

            DebugLog.Warn("racketsport_init: '" + aText + "' is geen getal", "Activity");
            return aFallback;
        }

        private static decimal ToDecimal(string aText)
        {
            // Same parsing as ToInt without rounding, so "2,50" gives 2.50. Unparseable text gives
            // 0.
            if (decimal.TryParse((aText ?? string.Empty).Trim().Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal lValue))
                return lValue;

            DebugLog.Warn("racketsport_init: '" + aText + "' is geen bedrag", "Activity");
            return 0;
        }

        /// <summary>
        /// Always two decimals in the user's culture, for example 12.5 becomes "12.50" or "12,50".
        /// Unlike Money, it does not round first.
        /// </summary>
        private static string Fmt(decimal aValue) => aValue.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>
        /// Currency, space and a rounded amount with group separators, for example "EUR 1,234.50"
        /// under en-US. Trim removes the leading space when no currency is set.
        /// </summary>
        private string Money(decimal aValue) => (_user.Currency + " " + _user.RoundMoney(aValue).ToString("N2", System.Globalization.CultureInfo.CurrentCulture)).Trim();

        /// <summary>
        /// Null means the text is not an amount. SetPrices then adds nothing, and the payment and
        /// save paths use 0.
        /// </summary>
        private static decimal? Amount(string aText) => DecimalInput.Parse(aText);

        private static void MarkWrong(ComboBox aBox, bool aWrong)
        {
            if (aWrong)
            {
                aBox.Background = new SolidColorBrush(Color.FromRgb(253, 226, 225));
                aBox.BorderBrush = new SolidColorBrush(Color.FromRgb(229, 57, 53));
            }
            else
            {
                // Clearing the local values hands the combo box back to its style instead of
                // forcing other colours.
                aBox.ClearValue(Control.BackgroundProperty);
                aBox.ClearValue(Control.BorderBrushProperty);
            }
        }

        private void Balloon(ReturnModel aModel)
        {
            if (aModel == null) return;
            // The balloon text is preferred over the plain message. With neither, no toast is
            // shown.
            string lText = !string.IsNullOrEmpty(aModel.BalloonInfo) ? aModel.BalloonInfo : aModel.Message;
            if (string.IsNullOrWhiteSpace(lText)) return;

            toastText.Text = lText;
            toast.Visibility = Visibility.Visible;
            // Stopping before starting restarts the 7-second period, so each new toast stays its
            // full time.
            _toastTimer.Stop();
            _toastTimer.Start();
        }

        /// <summary>
        /// The full exception, with stack, goes to the log, and the user only sees its message.
        /// </summary>
        private void ShowError(Exception ex)
        {
            DebugLog.Warn("racketsport: " + ex, "Activity");
            MessageDialog.Warn(this, ex.Message, null);
        }

        #endregion
    }
}
