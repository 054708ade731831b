/*
 * Runs the planner activity dialog: Open shows it modally and afterwards reports the edited item
 * and whether its data changed. Construct fills the program, employee, room and level dropdowns,
 * shows the item, narrows those lists to the program or group, applies the employee's rights and
 * button visibility, and then records a baseline snapshot. HasChanges compares the controls
 * against that snapshot. The shared _loading flag is raised around every programmatic fill so that
 * the handlers wired in HookFieldEvents skip their change logic, and ScreenItem writes the control
 * values back into the same _item instance.
 */
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Planner detail window: create / edit a planner activity — period,
    /// program and level, room, employee and price, the participants, the
    /// reservations and waiting list, and the activity actions.
    /// </summary>
    public partial class ActivityWindow : Window
    {
        /// <summary>
        /// Shows the planner-detail window. Returns true and yields the final
        /// calendar item when its data changed; false otherwise.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, CalendarItem aItem, out CalendarItem aFinal)
        {
            // The dialog itself loads the item; ShowDialog blocks until the window closes, so Item
            // and DataChanged are read only once editing is over.
            ActivityWindow lWin = new ActivityWindow(aOwner, aUser, aItem);
            lWin.ShowDialog();
            aFinal = lWin.Item;
            return lWin.DataChanged;
        }

        private Employee CurrentEmployee { get { return _user.CurrentEmployee; } }
        private string EmployeeName { get { return _user.CurrentEmployee?.FullName ?? string.Empty; } }
        private static ClientSettings Settings
        {
            // Null whenever the running application is not an App, which is why every caller reads
            // it through Settings?.
            get { return Application.Current is App lApp ? lApp.ClientSettings : null; }
        }
        private string LanguageId
        {
            // The app's language setting, defaulting to the user's culture.
            get { return Settings?.Language ?? _user.CultureId; }
        }
        private Club Club { get { return _user.CurrentClub; } }

        /// <summary>
        /// Compares date parts only, against the user's clock (_user.Now) rather than the machine
        /// clock.
        /// </summary>
        private bool Today(DateTime aDate)
        {
            return aDate.Date == _user.Now.Date;
        }

        // The planner client display, preferring the configured display id
        // with an id-3 fallback. Null if none exists.
        private ClientDisplay Point
        {
            get
            {
                try
                {
                    // A missing setting gives 0, which then takes the id-3 lookup unless the
                    // displays contain id 0; any exception from either lookup yields null instead
                    // of propagating.
                    int lDisplayId = Settings?.TorveNoDisplayId ?? 0;
                    return _user.ClientDisplays.Contains(lDisplayId) ? _user.ClientDisplays.FindById(lDisplayId) : _user.ClientDisplays.FindById(3);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The order of steps matters: the program list must exist before ShowItem, the
        /// program-driven lists replace the group defaults after it, and TakeSnapshot runs last so
        /// that defaults picked here (first room, first employee) form the baseline and are not
        /// reported as user changes.
        /// </summary>
        private void Construct()
        {
            // Employees dropdown: scoped to the group when one is set.
            SetEmployees((_group.Employees.Count > 0 ? _group.Employees.GetData(true) : _user.Employees.GetData(true)));
            // SetId dropdown: group-filtered when the group has its own set ids,
            // otherwise all planner activities.
            List<string> lSetIds = new List<string>();
            // The item's current set id is passed to both GetActiveData calls.
            string lSetId = _item.SetId;
            if (_group.CalendarGroupSets.Count > 0)
            {
                foreach (STCALENDARGROUPSETRow lRow in _group.CalendarGroupSets.GetActiveData(lSetId).Rows)
                {
                    // Deleted rows are skipped because reading a field of a deleted DataRow throws
                    // in ADO.NET.
                    if (lRow.RowState != DataRowState.Deleted) lSetIds.Add(lRow.set_id);
                }
            }
            else
            {
                foreach (STSETRow lRow in _user.Activities.GetActiveData(lSetId).Rows)
                {
                    if (lRow.RowState != DataRowState.Deleted) lSetIds.Add(lRow.set_id);
                }
            }
            // Must be assigned before ShowItem, which reads this list to decide whether the item's
            // set id can be selected.
            cmbProgram.ItemsSource = lSetIds;
            // Show the item's own data first; the program-driven values
            // (employees/rooms) are filled in below.
            ShowItem(_item);

            // The program lists below come from _item.Program; _program only has to be non-null
            // for this branch to run.
            _program = _user.Activities.FindById(_item.SetId);
            if (_item.HasProgram && _program != null)
            {
                // Event employees = the program's.
                SetEmployees(new Employees(_user, _program.SetId, _group.Id, 0).GetData(true));
                // Rooms: all of the program's rooms in employee view, else the
                // program's rooms for this group.
                SetRooms(_group.EmployeeView
                    ? _item.Program.Rooms(0).GetData(false)
                    : _item.Program.Rooms(_group.Id).GetData(false));
                SetLevels(_item.Program.Equipments);
                SelectLevel(_item.LevelId);

                // The item's room wins over the program's first room.
                if (_item.Program.Rooms(0).Contains(_item.RoomId))
                    SelectRoom(_item.RoomId);
                else if (_item.Program.Rooms(0).Count > 0)
                    SelectRoom(Convert.ToInt32(_item.Program.Rooms(0).GetData(false).Rows[0]["room_id"]));
                // The item's employee, else (group employee-view) the first of the program's.
                if (_item.HasEmployee && _item.Program.Employees.Contains(_item.EmployeeId.Value))
                {
                    // SetEmployeeColor then replaces the item colour with the employee's colour
                    // when that colour is non-zero.
                    SelectEmployee(_item.EmployeeId);
                    SetEmployeeColor(_item.EmployeeId.Value);
                }
                else if (_item.Program.Employees.Count > 0 && _group.EmployeeView)
                {
                    // Only in employee view is a default employee picked; otherwise a program
                    // without the item's employee leaves the selection empty.
                    int lFirstEmp = ((STEMPRow)_item.Program.Employees.GetData(false).Rows[0]).emp_id;
                    SelectEmployee(lFirstEmp);
                    SetEmployeeColor(lFirstEmp);
                }
            }
            else
            {
                // No program: the group's own rooms/employees.
                SetRooms(_group.Rooms.GetData(false));
                // Same rule as the program branch, using the group's rooms: the item's room if
                // present, otherwise the first.
                if (_group.Rooms.Contains(_item.RoomId))
                    SelectRoom(_item.RoomId);
                else if (_group.Rooms.Count > 0)
                    SelectRoom(Convert.ToInt32(_group.Rooms.GetData(false).Rows[0]["room_id"]));
                if (_item.HasEmployee && _group.Employees.Contains(_item.EmployeeId.Value))
                {
                    SelectEmployee(_item.EmployeeId);
                    SetEmployeeColor(_item.EmployeeId.Value);
                }
                else if (_group.Employees.Count > 0)
                {
                    int lFirstEmp = ((STEMPRow)_group.Employees.GetData(false).Rows[0]).emp_id;
                    SelectEmployee(lFirstEmp);
                    SetEmployeeColor(lFirstEmp);
                }
            }

            ApplyRights();
            // An id of zero or below marks a new item; from here on HasChanges always reports a
            // change and TakeSnapshot takes its baseline times from the controls.
            if (_item.Id <= 0) _wasNewItem = true;

            btnStagesFlight.Visibility = Vis(SafeBool(() => _item.ShowStagesInterface));
            // Shown only when a QR printer name is configured; a null setting counts as empty.
            btnQrCode.Visibility = Vis((Settings?.QRCodePrinter ?? string.Empty).Length > 0);
            btnPrintTicket.Visibility = Vis(_group.PrintTicket && (Settings?.TicketPrinter ?? string.Empty).Length > 0);
            // Records the group flag on its own, independent of whether a ticket printer is
            // configured.
            _userVisible["btnticket"] = _group.PrintTicket;
            // Lead: needs the club Sales rights, the employee Sales rights
            // and a group that allows lead bookings.
            btnAddLead.Visibility = Vis((Club?.AllowSales ?? false) && (CurrentEmployee?.AllowSales ?? false) && SafeBool(() => _group.AllowsLeadBookings));
            // The add-menu icon follows the lead button, so it shows and hides together with it.
            icoAddMenu.Visibility = btnAddLead.Visibility;
            btnHistory.ToolTip = T.Or("lblShowAllHistoryOfThisActivity", "Alle wijzigingen van deze activiteit");
            btnPayHistory.ToolTip = T.Or("lblPaymentHistory", "Betalingen");
            btnMail.ToolTip = T.Or("lblSendEmail", "E-mail versturen");
            btnRecurrenceTop.ToolTip = T.Or("lblRepeatRes", "Herhalen");

            SetLayout();
            SetDisplayMode();
            SetPrices();
            SetProgramType(false);
            // No program selected — fall back to a program whose set id equals
            // the selected room's name.
            if (cmbProgram.SelectedItem == null && _user.Activities.FindById(SelectedRoomText) != null && lSetIds.Contains(SelectedRoomText))
            {
                // The loading flag is lowered so ProgramChanged takes its normal path, then set
                // back to true, the state the rest of Construct runs in.
                _loading = false;
                cmbProgram.SelectedItem = SelectedRoomText;
                ProgramChanged();
                _loading = true;
            }
            // Taken after all automatic selections, including the program fallback above.
            TakeSnapshot();
            SyncRacketSegments();
            InitLayout();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed setup closes the window at once, with the close-confirmation suppressed.
            if (_failed) { _closeWithoutAsking = true; Close(); return; }
            // The club's license has expired — one warning, then the dialog continues.
            if (Club != null && Club.LicenseExpired)
            {
                MessageDialog.Warn(this, T.Get("msgLicenseExpired", Club.Description, Club.LicenseDate.ToLongDateString(), ""));
            }
            // The quick-pick list is only loaded in one- or two-member mode.
            if (_oneMemberMode || _twoMemberMode) LoadQuickPick();
            // Deferred until the initial layout pass has run.
            Dispatcher.BeginInvoke(new Action(FitToPages), System.Windows.Threading.DispatcherPriority.Loaded);
            txtDescription.Focus();
        }

        private void FitToPages()
        {
        }

        /// <summary>
        /// Every handler except the two time boxes is gated by _loading, so programmatic fills
        /// never trigger the change logic.
        /// </summary>
        private void HookFieldEvents()
        {
            cmbProgram.SelectionChanged += (s, e) => { if (!_loading) ProgramChanged(); };
            cmbEmployee.SelectionChanged += (s, e) => { if (!_loading) EmployeeChanged(); };
            txtMax.TextChanged += (s, e) => { if (!_loading) MaxItemsChanged(); };
            // Same title rule as ShowItem: the description, or "-" when it is empty.
            txtDescription.TextChanged += (s, e) => { if (!_loading) Title = txtDescription.Text.Length > 0 ? txtDescription.Text : "-"; };
            // The time boxes react when focus leaves them rather than on each keystroke, and they
            // are not gated by _loading.
            txtTimeFrom.LostFocus += (s, e) => TimeFromChanged();
            txtTimeTo.LostFocus += (s, e) => TimeToChanged();
            dpFrom.SelectedDateChanged += (s, e) => { if (!_loading) DateFromChanged(); };
            dpTo.SelectedDateChanged += (s, e) => { if (!_loading) DateToChanged(); };
            // Members: the ID textbox drives the member lookup, the name boxes
            // update the member, and the initials follow both name boxes.
            txtMemberId1.TextChanged += (s, e) => { if (!_loading && !_settingMember) MemberIdTextChanged(1); };
            txtMemberId2.TextChanged += (s, e) => { if (!_loading && !_settingMember) MemberIdTextChanged(2); };
            // ShowInitials runs outside the guard, so the initials also follow names filled in
            // from code.
            txtMember1.TextChanged += (s, e) => { if (!_loading && !_settingMember) MemberNameChanged(1); ShowInitials(); };
            txtMember2.TextChanged += (s, e) => { if (!_loading && !_settingMember) MemberNameChanged(2); ShowInitials(); };
        }

        private void ApplyRights()
        {
            Employee lEmp = CurrentEmployee;
            // The add/update permissions are the employee's rights.
            _allowReservation = !_item.Cancelled && lEmp?.AllowPlannerReservation == true;
            _allowUpdate = !_item.Cancelled && lEmp?.AllowPlannerUpdate == true;
            if (!_allowReservation)
            {
                foreach (UIElement lCtrl in new UIElement[] { btnAdd, btnAddLead, btnRemove, btnEmpty, btnRecurrence,
                    btnRecurrenceWait, btnAddWait, btnRemoveWait, btnEmptyWait, btnToReservation, btnToWaitList, btnMove,
                    cmdAdd, cmdAddLead, cmdRemove, cmdEmpty, cmdToWaitList, cmdMove, chkCancel })
                {
                    lCtrl.IsEnabled = false;
                }
                gridReservations.IsReadOnly = true;
                gridWaitList.IsReadOnly = true;
                membersPanel.IsEnabled = false;
            }

            if (!_allowUpdate)
            {
                foreach (UIElement lCtrl in new UIElement[] { cmbProgram, cmbLevel, cmbRoom, txtDescription, dpFrom,
                    dpTo, txtTimeFrom, txtTimeTo, cmbEmployee, maxPanel, pricePanel, txtNote, btnColor,
                    chkPrivate, racketBar, chkBlock, cmbDay, dtStart, dtEnd, txtFilter, dtFirst, pnlCursors })
                {
                    lCtrl.IsEnabled = false;
                }
            }

            // Cancelled activities, or an employee without either right, can't save.
            if (_item.Cancelled || (lEmp?.AllowPlannerUpdate != true && lEmp?.AllowPlannerReservation != true))
            {
                btnSave.IsEnabled = false;
                cmdOk.IsEnabled = cmdSave.IsEnabled = false;
            }
        }

        // The current item data from the controls.
        private CalendarItem ScreenItem
        {
            get
            {
                _item.Description = txtDescription.Text;
                _item.Note = txtNote.Text;
                if (cmbProgram.SelectedItem is string lSet)
                {
                    _item.SetId = lSet;
                    _item.LevelId = SelectedLevelId;
                }
                else
                {
                    // Without a program the level is also cleared to 0, even if a level was
                    // selected.
                    _item.SetId = string.Empty;
                    _item.LevelId = 0;
                }
                _item.PrivateItem = chkPrivate.IsChecked == true;
                _item.StartTime = StartValue;
                _item.StopTime = StopValue;
                return _item;
            }
        }

        /// <summary>
        /// Saves and restores the caller's _loading value in finally, so a call from Construct
        /// leaves the flag as Construct had it even when a step throws.
        /// </summary>
        private void ShowItem(CalendarItem aItem)
        {
            bool lWasLoading = _loading;
            _loading = true;
            try
            {
                _item = aItem;
                _item.CalendarGroup = _group;

                // An item without a last-modified time takes the user's current time.
                _lastModifiedOn = _item.GetLastModifiedOn() ?? _user.Now;
                dpFrom.SelectedDate = _item.StartTime.Date;
                dpTo.SelectedDate = _item.StopTime.Date;
                SetTime(txtTimeFrom, _item.StartTime.TimeOfDay, true);
                SetTime(txtTimeTo, _item.StopTime.TimeOfDay, false);

                List<string> lSetIds = cmbProgram.ItemsSource as List<string>;
                // A set id that is not in the dropdown list leaves the program unselected instead
                // of adding it.
                cmbProgram.SelectedItem = (lSetIds != null && lSetIds.Contains(_item.SetId)) ? _item.SetId : null;
                txtDescription.Text = _item.Description;
                txtNote.Text = _item.Note;
                txtMax.Text = _item.MaxReservations.ToString();
                SelectRoom(_item.RoomId);
                chkPrivate.IsChecked = _item.PrivateItem;
                chkPrivate.Foreground = _item.PrivateItem ? Brushes.Red : (Brush)FindResource("Text");
                // Levels only apply when a program is selected.
                if (cmbProgram.SelectedItem != null) SelectLevel(_item.LevelId);
                txtPrice.Text = FormatPrice(_item.Cost);
                Title = _item.Description.Length > 0 ? _item.Description : "-";
                // Racket/ball tags from the item's racket sport status; the
                // segments mirror the checkboxes.
                ShowColor();
                RacketSportStatus rs = _item.RacketsportStatus;
                // Each status maps onto the checkboxes; for example BallTwoRackets checks chkBall
                // and chkRacket2 and leaves chkRacket1 clear.
                chkBall.IsChecked = rs == RacketSportStatus.BallNoRacket || rs == RacketSportStatus.BallOneRacket || rs == RacketSportStatus.BallTwoRackets;
                chkRacket1.IsChecked = rs == RacketSportStatus.OneRacketNoBall || rs == RacketSportStatus.BallOneRacket;
                chkRacket2.IsChecked = rs == RacketSportStatus.TwoRacketsNoBall || rs == RacketSportStatus.BallTwoRackets;
                // The segment sync is skipped while rbRacket0 is still null.
                if (rbRacket0 != null) SyncRacketSegments();

                // The to-date row appears only for items that end on a later day than they start.
                toDateRow.Visibility = Vis(_item.StopTime.Date != _item.StartTime.Date);
                SetAvailability(true);
                // Reset here because loading the item counts as the new baseline, not as an edit.
                _changed = false;
            }
            finally
            {
                _loading = lWasLoading;
            }
            // Called after the finally block, so the snapshot reads the controls once loading is
            // complete.
            TakeSnapshot();
        }

        private void TakeSnapshot()
        {
            _snapDescription = txtDescription.Text ?? string.Empty;
            // Seconds are dropped to match StartValue and StopValue; for example 10:15:42 becomes
            // 10:15:00, so an unchanged item compares equal.
            _snapStart = _item.StartTime.Date.AddHours(_item.StartTime.Hour).AddMinutes(_item.StartTime.Minute);
            _snapStop = _item.StopTime.Date.AddHours(_item.StopTime.Hour).AddMinutes(_item.StopTime.Minute);
            _snapSetId = (cmbProgram.SelectedItem as string) ?? string.Empty;
            _snapEmployeeId = SelectedEmployeeId ?? 0;
            _snapNote = _item.Note ?? string.Empty;
            _snapMax = _item.MaxReservations;
            _snapPrivate = _item.PrivateItem;
            // For a new item the baseline times are the current control values.
            if (_wasNewItem)
            {
                _snapStart = StartValue;
                _snapStop = StopValue;
            }
        }

        private bool HasChanges()
        {
            // A new item always counts as changed.
            if (_wasNewItem)
            {
                return true;
            }
            // The baseline is the original loaded item (snapshot), not the item's
            // live mutated properties — so a change undone back to the original
            // value doesn't count as a change.
            if ((SelectedEmployeeId ?? 0) != _snapEmployeeId) return true;
            if ((txtDescription.Text ?? string.Empty) != _snapDescription) return true;
            if (StartValue != _snapStart) return true;
            if (StopValue != _snapStop) return true;
            if ((cmbProgram.SelectedItem as string ?? string.Empty) != _snapSetId) return true;
            if ((txtNote.Text ?? string.Empty) != _snapNote) return true;
            if (GetMaxItems() != _snapMax) return true;
            // Parsed as (IsChecked == true) != _snapPrivate, so an indeterminate checkbox counts
            // as unchecked.
            if (chkPrivate.IsChecked == true != _snapPrivate) return true;
            // _changed catches edits that the snapshot does not cover, such as a colour picked in
            // Color_Click.
            return _changed;
        }

        private int GetMaxItems()
        {
            int lResult;
            // Surrounding spaces are trimmed; "  12 " gives 12, while empty or non-numeric text
            // gives 0.
            return int.TryParse((txtMax.Text ?? string.Empty).Trim(), out lResult) ? lResult : 0;
        }

        private DateTime StartValue
        {
            get
            {
                // When the text does not parse, the last good _timeFrom is kept, so "14:30"
                // followed by "xx" still yields 14:30.
                if (TimeInput.TryTime(txtTimeFrom, out TimeSpan lT)) _timeFrom = lT;
                // The date comes from the picker, or from the item when nothing is picked; seconds
                // are always zero.
                return (dpFrom.SelectedDate ?? _item.StartTime).Date.Add(new TimeSpan(_timeFrom.Hours, _timeFrom.Minutes, 0));
            }
        }
        private DateTime StopValue
        {
            get
            {
                // Same rule as StartValue, using the to-box, the to-picker and _timeTo.
                if (TimeInput.TryTime(txtTimeTo, out TimeSpan lT)) _timeTo = lT;
                return (dpTo.SelectedDate ?? _item.StopTime).Date.Add(new TimeSpan(_timeTo.Hours, _timeTo.Minutes, 0));
            }
        }
        private void SetTime(TextBox aBox, TimeSpan aTime, bool aFrom)
        {
            // Days and seconds are both dropped, so only the hh:mm part of aTime is kept.
            aTime = new TimeSpan(aTime.Hours, aTime.Minutes, 0); // minutes only (hh:mm)
            if (aFrom) _timeFrom = aTime; else _timeTo = aTime;
            // Formatting through an arbitrary date gives zero-padded 24-hour text; 9 hours 5
            // minutes becomes "09:05".
            aBox.Text = new DateTime(2000, 1, 1).Add(aTime).ToString("HH:mm");
            aBox.Tag = null;
        }

        private RacketSportStatus RacketsportStatus
        {
            get
            {
                // A hidden racket bar always means no rackets and no ball, whatever the checkboxes
                // say.
                if (racketBar.Visibility != Visibility.Visible) return RacketSportStatus.NoRacketNoBall;
                bool lBall = chkBall.IsChecked == true;
                // Two rackets wins when both racket boxes are checked; ball plus both boxes gives
                // BallTwoRackets.
                int lRacket = chkRacket2.IsChecked == true ? 2 : (chkRacket1.IsChecked == true ? 1 : 0);
                if (lRacket == 1) return lBall ? RacketSportStatus.BallOneRacket : RacketSportStatus.OneRacketNoBall;
                if (lRacket == 2) return lBall ? RacketSportStatus.BallTwoRackets : RacketSportStatus.TwoRacketsNoBall;
                return lBall ? RacketSportStatus.BallNoRacket : RacketSportStatus.NoRacketNoBall;
            }
        }

        private void SetEmployees(STEMPDataTable aTable)
        {
            // The previous selection is kept only if that employee id is still in the new table;
            // otherwise nothing is selected.
            int? lPrevious = SelectedEmployeeId;
            List<ActivityOption> lItems = new List<ActivityOption>();
            foreach (STEMPRow lRow in aTable.Rows)
            {
                if (lRow.RowState != DataRowState.Deleted)
                    lItems.Add(new ActivityOption { Id = lRow.emp_id, Text = lRow.IsfullnameNull() ? string.Empty : lRow.fullname });
            }
            bool lWasLoading = _loading;
            // Raised so that replacing the list does not fire EmployeeChanged.
            _loading = true;
            cmbEmployee.ItemsSource = lItems;
            cmbEmployee.SelectedItem = lItems.FirstOrDefault(o => o.Id == (lPrevious ?? -1));
            _loading = lWasLoading;
        }

        private int? SelectedEmployeeId
        {
            get { return cmbEmployee.SelectedItem is ActivityOption lOpt ? (int?)lOpt.Id : null; }
        }

        private void SelectEmployee(int? aId)
        {
            bool lWasLoading = _loading;
            _loading = true;
            // A null id looks for id 0; an id that is not in the list clears the selection.
            cmbEmployee.SelectedItem = (cmbEmployee.ItemsSource as List<ActivityOption>)?.FirstOrDefault(o => o.Id == (aId ?? 0));
            _loading = lWasLoading;
        }

        private void SetRooms(DataTable aTable)
        {
            // Keeps the previous room when its id is still in the new table; this method does not
            // raise _loading.
            int? lPrevious = SelectedRoomId;
            List<ActivityOption> lItems = new List<ActivityOption>();
            foreach (DataRow lRow in aTable.Rows)
            {
                if (lRow.RowState != DataRowState.Deleted)
                    lItems.Add(new ActivityOption { Id = Convert.ToInt32(lRow["room_id"]), Text = Convert.ToString(lRow["room_name"]) });
            }
            cmbRoom.ItemsSource = lItems;
            cmbRoom.SelectedItem = lItems.FirstOrDefault(o => o.Id == (lPrevious ?? -1));
        }

        private int? SelectedRoomId
        {
            get { return cmbRoom.SelectedItem is ActivityOption lOpt ? (int?)lOpt.Id : null; }
        }

        private string SelectedRoomText
        {
            // Empty when no room is selected; Construct compares this text with program set ids.
            get { return (cmbRoom.SelectedItem as ActivityOption)?.Text ?? string.Empty; }
        }

        private void SelectRoom(int aId)
        {
            List<ActivityOption> lItems = cmbRoom.ItemsSource as List<ActivityOption>;
            if (lItems == null) return;
            // Before any room list is set this does nothing; an unknown id clears the selection.
            cmbRoom.SelectedItem = lItems.FirstOrDefault(o => o.Id == aId);
        }

        private void SetLevels(Equipments aLevels)
        {
            List<ActivityOption> lItems = new List<ActivityOption>();
            if (aLevels != null && aLevels.Count > 0)
            {
                foreach (DataRow lRow in aLevels.GetData(false).Rows)
                {
                    if (lRow.RowState != DataRowState.Deleted)
                        lItems.Add(new ActivityOption { Id = Convert.ToInt32(lRow["equipment_id"]), Text = Convert.ToString(lRow["equipment_name"]) });
                }
            }
            cmbLevel.ItemsSource = lItems;
            // The level dropdown is hidden when the program has no levels.
            cmbLevel.Visibility = Vis(lItems.Count > 0);
            if (lItems.Count > 0 && cmbLevel.SelectedItem == null)
            {
                // A new list with no selection defaults to its first level.
                cmbLevel.SelectedIndex = 0;
            }
        }

        private int SelectedLevelId
        {
            // Gives 0 when nothing is selected, the same value ScreenItem stores for no program.
            get { return cmbLevel.SelectedItem is ActivityOption lOpt ? lOpt.Id : 0; }
        }

        private void SelectLevel(int aId)
        {
            List<ActivityOption> lItems = cmbLevel.ItemsSource as List<ActivityOption>;
            if (lItems == null) return;
            // Unlike SelectRoom, an unknown id keeps the current selection instead of clearing it.
            cmbLevel.SelectedItem = lItems.FirstOrDefault(o => o.Id == aId) ?? cmbLevel.SelectedItem;
        }

        private void ShowColor()
        {
            // A missing item is painted with colour 0.
            SolidColorBrush lBrush = ColorPalette.ToBrush(_item?.ColorId ?? 0);
            colorDot.Background = lBrush;
            ShowHeaderColor(lBrush);
        }

        // Forces the alpha channel of a stored colour to fully opaque.
        private static int Opaque(int aArgb)
        {
            // Example: 0x00336699 becomes 0xFF336699, so only the alpha byte changes.
            return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(aArgb)).ToArgb();
        }

        // Takes over the selected employee's colour when one is set.
        private void SetEmployeeColor(int aId)
        {
            // Unknown employees and employees with colour 0 leave the item colour as it is.
            if (!_user.Employees.Contains(aId)) return;
            int lColor = _user.Employees.FindById(aId).ColorId;
            if (lColor == 0) return;
            // This does not set _changed, so an automatic employee colour on its own does not make
            // HasChanges true.
            if (_item != null) _item.ColorId = Opaque(lColor);
            ShowColor();
        }

        private void Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPalette.Show(btnColor, _item.ColorId, true, true, argb =>
            {
                // Sets _changed because HasChanges does not compare colours against the snapshot.
                _item.ColorId = argb;
                _changed = true;
                ShowColor();
            });
        }
    }
}
