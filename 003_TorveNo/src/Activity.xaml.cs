/*
 * Handles edits in the activity window: changes of program, employee, maximum, times and dates,
 * plus the layout, prices, payments and participant display that follow from them. ProgramChanged
 * is the main hub. It loads the selected program and fills in times, rooms, employees, levels and
 * price, then runs SetPrices, SetProgramType (which reaches SetPOSLayout and LoadPOS) and
 * SetAvailability. The methods share state through fields such as _program, _item, _group,
 * _oneMemberMode, _twoMemberMode, _showPayments and _priceOptions. SetDisplayMode derives the
 * member-mode flags from the maximum, and UpdateTabs reads those flags, so the mode must be set
 * before the tabs are updated. Code that writes fields saves _loading, raises it and then restores
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using BusinessLayer = Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
 public partial class ActivityWindow : Window
 {
  #region ======== [ Events ] ======================================================
  private void ProgramChanged()
  {
   // A selection that is not a string becomes empty, which keeps the current description and
   // leaves _program null.
   string lProgram = cmbProgram.SelectedItem as string ?? string.Empty;
   if (lProgram.Length > 0) txtDescription.Text = lProgram;

   // An empty or unknown program falls through to the else branch, which lists all employees and
   // hides the level box.
   _program = null;
   if (lProgram.Length > 0 && _user.Activities.Exists(lProgram)) {
    _program = _user.Activities.FindById(lProgram);
    txtMax.Text = _program.Maximum.ToString();

    // Vaste aanvangstijd (programma)
    DateTime tStart = StartValue;
    // The fixed start is applied only while the start hour is 0. For example, 00:00 with
    // FixedStartHour 9 and FixedStartMinute 30 gives 09:30, while a start already at 14:00 is
    // kept.
    if (_program.HasfixedStartHour && tStart.Hour == 0) {
     tStart = tStart.AddMinutes(_program.FixedStartMinute).AddHours(_program.FixedStartHour);
     SetTime(txtTimeFrom, tStart.TimeOfDay, true);
    }
    // The end time is the start plus DurationMinutes, taken as a time of day, so 23:30 plus 60
    // minutes wraps to 00:30.
    SetTime(txtTimeTo, tStart.AddMinutes(_program.DurationMinutes).TimeOfDay, false);

    // Instructeur / zaal
    var tEmployees = new BusinessLayer.Employees(_user, _program.SetId, _group.Id, 0).GetData(true);
    // The room id is read before SetRooms replaces the list, so the same room can be reselected if
    // the group's rooms still contain it. In employee view, the rooms for id 0 are used and no
    // room is reselected.
    if (!_group.EmployeeView) {
     int? tSelRoom = SelectedRoomId;
     var tRooms = _program.Rooms(_group.Id);
     SetRooms(tRooms.GetData(false));
     if (tSelRoom > 0 && tRooms.Contains(tSelRoom.Value)) SelectRoom(tSelRoom.Value);
    } else {
     SetRooms(_program.Rooms(0).GetData(false));
    }
    SetEmployees(tEmployees);
    // With no employee chosen and more than one row, row index 1 is selected and the first row is
    // skipped. EmployeeChanged then applies that employee's colour.
    if ((SelectedEmployeeId ?? 0) == 0 && tEmployees.Rows.Count > 1) {
     SelectEmployee(tEmployees[1].emp_id);
     EmployeeChanged();
    }

    SetLevels(_program.Equipments);
    if (_program.HasCosts) txtPrice.Text = FormatPrice(_program.Cost1);
    // The private flag comes from the program only for a new item or one not already private.
    // Calling Private_Click with nulls just repaints the checkbox.
    if (!_item.PrivateItem || _wasNewItem) {
     chkPrivate.IsChecked = _program.PrivateItem;
     Private_Click(null, null);
    }
   } else {
    SetEmployees(_user.Employees.GetData(true));
    cmbLevel.Visibility = Visibility.Collapsed;
   }
   // SetPrices clears _showPayments and SetProgramType sets it again through SetPOSLayout, so this
   // order matters. Loan programs return before SetPOSLayout and keep payments off.
   SetPrices();
   SetProgramType(true);
   Title = txtDescription.Text.Length > 0 ? txtDescription.Text : "-";
   SetAvailability(false);
  }

  private void EmployeeChanged()
  {
   int lEmployeeId = SelectedEmployeeId ?? 0;
   // Ids that are unknown or 0 are ignored, and a program with its own colour keeps it over the
   // employee colour.
   if (!_user.Employees.Contains(lEmployeeId)) return;
   if (_item.HasProgram && _item.Program.ColorId != 0) return; // programmakleur blijft
   SetEmployeeColor(lEmployeeId);
  }

  /// <summary>Waarschuwt bij verlagen/uitschakelen als er al meer reservaties zijn.</summary>
  private void MaxItemsChanged()
  {
   // The warning applies only when the group uses one/two-member mode, the window is not already
   // in it, the new maximum is 0 to 2, and the item is saved. For example, 3 active bookings
   // against a new maximum of 2 gives 3 > Max(1, 2), so the user is asked. With a maximum of 0 the
   // threshold is 1.
   int lMax = GetMaxItems();
   if (_group.ShowOneTwoMemberMode && !_oneMemberMode && !_twoMemberMode
    && lMax >= 0 && lMax <= 2 && _item.Id > 0) {
    int lBooked = _reservations.Count(r => !r.Cancelled);
    if (lBooked > System.Math.Max(1, lMax)
     && !MessageDialog.Ask(this, ClubUtilities.ResolvePlural(T.Or("msgMoreBookingsThanPlaces",
      "Er zijn meer reservaties ({0}) dan plaatsen ({1}). Toch wijzigen?"), lMax).Replace("{0}", lBooked.ToString()).Replace("{1}", lMax.ToString()),
      null)) {
     // On refusal, the snapshot maximum is written back with _loading raised and the layout is
     // left unchanged.
     _loading = true; txtMax.Text = _snapMax.ToString(); _loading = false;
     return;
    }
   }
   SetDisplayMode();
   SetAvailability(false);
  }

  private void TimeFromChanged()
  {
   TimeSpan t;
   // Unparsable input sets Tag to true and returns without touching either time.
   if (!TimeInput.TryTime(txtTimeFrom, out t)) { txtTimeFrom.Tag = true; return; }
   SetTime(txtTimeFrom, t, true);
   // On a single day, an end before the start moves to start plus one hour, capped at 23:59. A
   // start of 10:00 gives 11:00; a start of 23:30 would reach 24:30, so 23:59 is used.
   if (dpFrom.SelectedDate == dpTo.SelectedDate && _timeTo < _timeFrom) {
    SetTime(txtTimeTo, _timeFrom.Add(TimeSpan.FromHours(1)) >= TimeSpan.FromDays(1)
     ? new TimeSpan(23, 59, 0) : _timeFrom.Add(TimeSpan.FromHours(1)), false);
   }
  }

  private void TimeToChanged()
  {
   TimeSpan t;
   if (!TimeInput.TryTime(txtTimeTo, out t)) { txtTimeTo.Tag = true; return; }
   SetTime(txtTimeTo, t, false);
   // Here an end before the start is set equal to the start, giving zero length rather than adding
   // an hour.
   if (dpFrom.SelectedDate == dpTo.SelectedDate && _timeTo < _timeFrom) SetTime(txtTimeTo, _timeFrom, false);
  }

  private void DateFromChanged()
  {
   // While the to-date row is hidden, the to-date always follows the from-date. Otherwise it is
   // only pushed forward when it would fall before the from-date.
   if (dpFrom.SelectedDate != null && toDateRow.Visibility != Visibility.Visible) dpTo.SelectedDate = dpFrom.SelectedDate;
   else if (dpFrom.SelectedDate != null && dpTo.SelectedDate != null && dpTo.SelectedDate < dpFrom.SelectedDate) dpTo.SelectedDate = dpFrom.SelectedDate;
  }

  private void DateToChanged()
  {
   // Only the date parts are compared, so a time component cannot trigger the correction.
   if (dpFrom.SelectedDate != null && dpTo.SelectedDate != null && dpTo.SelectedDate.Value.Date < dpFrom.SelectedDate.Value.Date)
    dpTo.SelectedDate = dpFrom.SelectedDate.Value.Date;
  }

  /// <summary>
  /// The buttons keep the maximum within 0 to 999. Typed values are not limited here.
  /// </summary>
  private void Plus_Click(object sender, RoutedEventArgs e) { if (GetMaxItems() < 999) txtMax.Text = (GetMaxItems() + 1).ToString(); }
  private void Minus_Click(object sender, RoutedEventArgs e) { if (GetMaxItems() > 0) txtMax.Text = (GetMaxItems() - 1).ToString(); }
  private void Private_Click(object sender, RoutedEventArgs e) { chkPrivate.Foreground = chkPrivate.IsChecked == true ? Brushes.Red : (Brush)FindResource("Text"); }
  /// <summary>
  /// Checking one racket option unchecks the other, and unchecking leaves both off. Either way the
  /// window is marked changed.
  /// </summary>
  private void Racket1_Click(object sender, RoutedEventArgs e) { if (chkRacket1.IsChecked.GetValueOrDefault()) chkRacket2.IsChecked = false; _changed = true; }
  private void Racket2_Click(object sender, RoutedEventArgs e) { if (chkRacket2.IsChecked.GetValueOrDefault()) chkRacket1.IsChecked = false; _changed = true; }

  private void MemoStamp_Click(object sender, RoutedEventArgs e)
  {
   // In a custom format the "/" becomes the current culture's date separator. Missing initials
   // leave empty dashes, as in " -- ".
   string lStamp = _user.Now.ToString("dd/MM/yyyy") + " -" + (CurrentEmployee?.Initials ?? string.Empty) + "- ";
   // An existing note gets the stamp on a new line, and the caret moves to the end so typing
   // continues after it.
   txtNote.Text = string.IsNullOrEmpty(txtNote.Text) ? lStamp : txtNote.Text + Environment.NewLine + lStamp;
   txtNote.Focus(); txtNote.CaretIndex = txtNote.Text.Length;
  }

  private void Prices_Click(object sender, RoutedEventArgs e)
  {
   var lMenu = new ContextMenu { PlacementTarget = pricePanel, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
   foreach (decimal lPrice in _priceOptions) {
    // The local copy gives each click handler its own price.
    decimal lValue = lPrice;
    var lItem = new MenuItem { Header = FormatPrice(lValue) };
    lItem.Click += (s, a) => { txtPrice.Text = FormatPrice(lValue); };
    lMenu.Items.Add(lItem);
   }
   // The menu opens only when there is at least one price option.
   lMenu.IsOpen = lMenu.Items.Count > 0;
  }
  #endregion

  #region ======== [ Kleuren & zichtbaarheid ] =====================================
  /// <summary>
  /// Rounds to two decimals in the current culture and strips a ",00" or ".00" suffix, so 12.00
  /// shows as "12" while 12.50 keeps its decimals.
  /// </summary>
  private static string FormatPrice(decimal aValue) { return Math.Round(aValue, 2).ToString(System.Globalization.CultureInfo.CurrentCulture).Replace(",00", string.Empty).Replace(".00", string.Empty); }

  /// <summary>
  /// Empty or whitespace text yields null; anything else goes through DecimalInput.Parse.
  /// </summary>
  private decimal? PriceValue { get { string s = (txtPrice.Text ?? string.Empty).Trim(); return s.Length == 0 ? (decimal?)null : DecimalInput.Parse(s); } }

  private void SetDisplayMode()
  {
   // The layout is chosen in order: note-only returns early, then a maximum of 1 or less gives
   // one-member mode, exactly 2 gives two-member mode, and anything else gives the group list.
   // Without ShowOneTwoMemberMode, every maximum uses the group list.
   racketBar.Visibility = Vis(_group.RacketsportMode);

   int lMax = GetMaxItems();
   if (_group.OnlyNote) {
    _oneMemberMode = _twoMemberMode = false;
    membersPanel.Visibility = Visibility.Collapsed;
    btnMemberReservations.Visibility = Visibility.Collapsed;
    btnCheckIn.Visibility = Visibility.Collapsed;
    btnRecurrenceTop.Visibility = Visibility.Collapsed;
    navPanel.Visibility = Visibility.Collapsed;
    capMax.Visibility = maxPanel.Visibility = Vis(_group.ShowMaxAvailable);
    capAvailable.Visibility = availBox.Visibility = Visibility.Collapsed;
    txtNote.MinHeight = 260; txtNote.MaxHeight = double.PositiveInfinity;
    UpdateTabs(); ApplyVariant(false); return;
   }
   if (lMax <= 1 && _group.ShowOneTwoMemberMode) {
    _oneMemberMode = true; _twoMemberMode = false;
    membersPanel.Visibility = Visibility.Visible;
    member2Row.Visibility = Visibility.Collapsed;
    statusRow.Visibility = Visibility.Visible;
    chkPresent1.Visibility = Visibility.Visible;
    btnMemberReservations.Visibility = Visibility.Visible;
    btnCheckIn.Visibility = Visibility.Visible;
    btnRecurrenceTop.Visibility = Visibility.Visible;
    navPanel.Visibility = Visibility.Visible;
   } else if (lMax == 2 && _group.ShowOneTwoMemberMode) {
    _oneMemberMode = false; _twoMemberMode = true;
    membersPanel.Visibility = Visibility.Visible;
    member2Row.Visibility = Visibility.Visible;
    statusRow.Visibility = Visibility.Collapsed;
    chkPresent1.Visibility = Visibility.Visible;
    btnMemberReservations.Visibility = Visibility.Visible;
    btnCheckIn.Visibility = Visibility.Visible;
    btnRecurrenceTop.Visibility = Visibility.Visible;
    navPanel.Visibility = Visibility.Collapsed;
   } else {
    _oneMemberMode = _twoMemberMode = false;
    membersPanel.Visibility = Visibility.Collapsed;
    btnMemberReservations.Visibility = Visibility.Collapsed;
    btnCheckIn.Visibility = Visibility.Visible;
    btnRecurrenceTop.Visibility = Visibility.Collapsed;
    navPanel.Visibility = Visibility.Collapsed;
   }

   // Snelkeuze pas laden wanneer het venster geladen is
   if ((_oneMemberMode || _twoMemberMode) && _quickPick == null && IsLoaded) LoadQuickPick();
   btnCredit.Visibility = Vis(_program != null && _program.DeductCredit && !_oneMemberMode && !_twoMemberMode);
   UpdateTabs();
   // ApplyVariant gets true only in the group-list layout.
   ApplyVariant(!_group.OnlyNote && !_oneMemberMode && !_twoMemberMode);
  }

  /// <summary>Tabs bij enkelpersoon-, 2 deelnemers- en notitie-modus verbergen, anders tonen.</summary>
  private void UpdateTabs()
  {
   // Tabs show only in the group-list layout, and the payments tab also needs _showPayments or
   // _paymentsRequested.
   bool li = !_group.OnlyNote && !_oneMemberMode && !_twoMemberMode;
   tabReservations.Visibility = Vis(li);
   tabWaitList.Visibility = Vis(li);
   tabPayments.Visibility = Vis(li && (_showPayments || _paymentsRequested));
   var lVisible = new[] { tabReservations, tabWaitList, tabPayments }.FirstOrDefault(t => t.IsChecked == true);
   // If no tab is checked, or the checked one is now hidden, the reservations tab is checked as a
   // fallback.
   if (lVisible == null || lVisible.Visibility != Visibility.Visible) tabReservations.IsChecked = true;
  }

  private void SetPrices()
  {
   // Everything is first hidden and cleared, then shown again according to the program.
   capPrice.Visibility = pricePanel.Visibility = Visibility.Collapsed;
   btnCredit.Visibility = Visibility.Collapsed;
   _priceOptions.Clear();
   if (_program != null) {
    capPrice.Visibility = pricePanel.Visibility = Vis(_program.HasCosts);
    btnCredit.Visibility = Vis(_program.DeductCredit && !_oneMemberMode && !_twoMemberMode);
    // The cost tiers cascade: Cost2 counts only if Cost1 > 0, and Cost3 only if Cost2 > 0. Costs
    // of 10, 0 and 5 therefore give just [10].
    if (_program.Cost1 > 0) {
     _priceOptions.Add(Math.Round(_program.Cost1, 2));
     if (_program.Cost2 > 0) { _priceOptions.Add(Math.Round(_program.Cost2, 2)); if (_program.Cost3 > 0) _priceOptions.Add(Math.Round(_program.Cost3, 2)); }
    }
    // An item cost not among the options is put first, so the menu can restore it.
    if (_item != null && !_priceOptions.Contains(_item.Cost)) _priceOptions.Insert(0, _item.Cost);
   }
   // Without a program, or with one that has no costs, the item cost is forced to 0.
   if (_program == null || !_program.HasCosts) {
    _item.Cost = 0;
    txtPrice.Text = "0";
   }
   _showPayments = false;
   ApplyColumnVisibility();
   UpdateTabs();
  }

  private void SetProgramType(bool aApplyProgramColor = true)
  {
   if (_program != null) {
    // The program colour replaces the item colour when asked to or when the item has none, after
    // passing through Opaque.
    if (_program.ColorId != 0 && (aApplyProgramColor || _item.ColorId == 0)) _item.ColorId = Opaque(_program.ColorId);
    ShowColor();
    // Loan types hide the maximum and availability, and return before SetPOSLayout.
    if (_program.Type == SetType.Loan || _program.Type == SetType.LoanPermanent) {
     capMax.Visibility = maxPanel.Visibility = Visibility.Collapsed;
     capAvailable.Visibility = availBox.Visibility = Visibility.Collapsed;
     return;
    }
   } else ShowColor();
   // In note-only groups, these fields are left as SetDisplayMode set them.
   if (!_group.OnlyNote) {
    capMax.Visibility = maxPanel.Visibility = Vis(_group.ShowMaxAvailable);
    capAvailable.Visibility = availBox.Visibility = Visibility.Visible;
   }
   SetPOSLayout();
  }

  private void SetPOSLayout()
  {
   _showPayments = _program != null && _program.HasCosts;
   btnSetPaid.Visibility = Vis(_showPayments);
   ApplyColumnVisibility();
   if (_showPayments) LoadPOS();
   UpdateTabs();
  }

  private void LoadPOS()
  {
   // Unsaved items (Id ≤ 0) have no payments to read.
   if (_item == null || _item.Id <= 0) return;
   try {
    var lPayments = new BusinessLayer.CalendarItem(_user, _item.Id, 0).Payments.Select(p => new ActivityPaymentRow(p)).ToList();
    // The method list is built once; its first entry is Id 0 with empty text. Errors below are
    // only logged.
    if (colPayMethod.ItemsSource == null) {
     var lMethods = new List<ActivityOption> { new ActivityOption { Id = 0, Text = string.Empty } };
     foreach (PayMethod lM in _user.PayMethods) lMethods.Add(new ActivityOption { Id = lM.Id, Text = lM.Description });
     colPayMethod.ItemsSource = lMethods;
    }
    gridPayments.ItemsSource = lPayments;
    badgePayments.Text = lPayments.Count.ToString();
    // The total sums each row's Amount and rounds it with RoundMoneyCurrency.
    txtPayTotal.Text = T.Get("lbltotal") + ": " + _user.RoundMoneyCurrency(lPayments.Sum(r => r.Amount));
   } catch (Exception ex) { DebugLog.Warn("activiteit: betalingen: " + ex.Message, "Activity"); }
  }
  #endregion

  #region ======== [ Beschikbaarheid ] =============================================
  /// <summary>Leest reservaties/wachtlijst en vult deelnemers, beschikbare plaatsen en knoppen in.</summary>
  private void SetAvailability(bool aRefreshMaxItems)
  {
   if (_item == null) return;
   // The item is reread only on request and only when saved. The maximum may change, so
   // SetDisplayMode runs again.
   if (aRefreshMaxItems && _item.Id > 0) {
    try {
     var lLatest = new BusinessLayer.CalendarItem(_user, _item.Id, 0);
     bool lL = _loading; _loading = true;
     txtMax.Text = lLatest.MaxReservations.ToString();
     SelectEmployee(lLatest.EmployeeId ?? 0);
     _loading = lL;
     SetDisplayMode();
    } catch (Exception lEx) { DebugLog.Warn("activiteit: opnieuw lezen: " + lEx.Message, "Activity"); }
   }
   LoadReservations();
   LoadWaitList();
   var lDisplayed = _reservations;
   // In one/two-member layout, cancelled rows are dropped so the first two active bookings fill
   // the fields. Otherwise, a cancelled first or second row leaves its field untouched.
   if ((GetMaxItems() == 1 || GetMaxItems() == 2) && _group.ShowOneTwoMemberMode)
    lDisplayed = _reservations.Where(r => !r.Cancelled).ToList();
   if (lDisplayed.Count > 0) {
    bool lL = _loading; _loading = true;
    try {
     var lR1 = lDisplayed[0];
     if (!lR1.Cancelled) {
      SetMemberFields(1, lR1.MemberId.ToString(), lR1.Name);
      btnCancel1.Visibility = Vis(_group.SubstractVisitImmediate && (GetMaxItems() == 1 || GetMaxItems() == 2));
      chkPresent1.IsChecked = lR1.Present;
      // The member status is shown only when exactly one reservation is displayed.
      if (lDisplayed.Count == 1) ShowMemberStatus(lR1.MemberId);
     }
     if (lDisplayed.Count > 1) {
      var lR2 = lDisplayed[1];
      if (!lR2.Cancelled) {
       SetMemberFields(2, lR2.MemberId.ToString(), lR2.Name);
       btnCancel2.Visibility = Vis(_group.SubstractVisitImmediate && GetMaxItems() == 2);
       chkPresent2.IsChecked = lR2.Present;
      }
     }
    } finally { _loading = lL; }
   }

   // Any failure while counting leaves lBooked at 0.
   int lBooked = 0; try { lBooked = _item.Id > 0 ? _item.CountCurrentReservations : 0; } catch {}
   // For example, a maximum of 10 with 7 booked leaves 3. A maximum of 0 gives 0 or less, which
   // counts as full.
   int lAvailable = GetMaxItems() - lBooked;
   Activity lProgram = _user.Activities.FindById(cmbProgram.SelectedItem as string ?? string.Empty);
   // _program is replaced only when the combo's program is found; otherwise the previous one is
   // kept.
   if (lProgram != null) _program = lProgram;
   btnAdd.IsEnabled = _allowReservation;
   btnToReservation.IsEnabled = _allowReservation;
   bool lFull = lAvailable < 1;
   // Places left but fewer bookings than the program minimum, for example a minimum of 4 with 2
   // booked, marks a candidate.
   bool lWaitingListCandidate = !lFull && _program != null && _program.Minimum > lBooked;
   if (lFull) { btnAdd.IsEnabled = false; btnToReservation.IsEnabled = false; }
   ShowAvailability(lAvailable, GetMaxItems(), lBooked, lFull, lWaitingListCandidate);
   SetButtons();
  }

  /// <summary>Naam en ID van een deelnemer invullen.</summary>
  private void SetMemberFields(int aField, string aId, string aName)
  {
   // _settingMember stays raised only during the writes and is cleared in finally even on error.
   _settingMember = true;
   try {
    if (aField == 1) { txtMemberId1.Text = aId; txtMember1.Text = aName; txtMemberId1.ClearValue(Control.ForegroundProperty); }
    else { txtMemberId2.Text = aId; txtMember2.Text = aName; txtMemberId2.ClearValue(Control.ForegroundProperty); }
    ShowInitials();
   } finally { _settingMember = false; }
  }

  private void ShowInitials()
  {
   // Takes the first letters of the first and last words, uppercased, so "anna de vries" gives
   // "AV". A single word gives one letter, and an empty name gives "+".
   string Initials(string aName)
   {
    string[] lParts = (aName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    if (lParts.Length == 0) return "+";
    return (lParts[0].Substring(0, 1) + (lParts.Length > 1 ? lParts[lParts.Length - 1].Substring(0, 1) : string.Empty)).ToUpper();
   }
   txtInitials1.Text = Initials(txtMember1.Text);
   txtInitials2.Text = Initials(txtMember2.Text);
   member2Row.BorderThickness = new Thickness(1);
   bool lHas1 = !string.IsNullOrWhiteSpace(txtMember1.Text);
   // The second member counts only in two-member mode.
   bool lHas2 = _twoMemberMode && !string.IsNullOrWhiteSpace(txtMember2.Text);
   btnOpenMember1.IsEnabled = btnClearMember1.IsEnabled = lHas1;
   btnOpenMember2.IsEnabled = btnClearMember2.IsEnabled = lHas2;
   btnMemberReservations.IsEnabled = btnCheckInMember.IsEnabled = lHas1 || lHas2;
   unlinkNote.Visibility = Vis((_oneMemberMode || _twoMemberMode) && (lHas1 || lHas2));
  }

  private void ShowMemberStatus(int aMemberId)
  {
   try {
    // Any failure clears the status text and background.
    var lMember = new BusinessLayer.Member(_user, aMemberId, true, 0);
    lMember.FilterByCalendarItem(ScreenItem);
    ShowStatus(lMember);
   } catch { txtStatus.Text = string.Empty; statusBox.Background = null; }
  }

  private void ShowStatus(BusinessLayer.Member aMember)
  {
   string lMessage = aMember?.CheckInMessage ?? string.Empty;
   txtStatus.Text = lMessage;
   // An empty message clears the background but leaves the foreground as it was.
   if (aMember == null || lMessage.Length == 0) { statusBox.Background = null; return; }
   statusBox.Background = CheckInColors.Back(aMember.mCheckinResult);
   txtStatus.Foreground = CheckInColors.Fore(aMember.mCheckinResult);
  }
  #endregion

  #region ======== [ Tabbladen & onderste knoppen ] ================================
  private void TabStrip_SizeChanged(object sender, SizeChangedEventArgs e)
  {
   // The clip extends 8 below the strip, so only the top corners show the radius of 7.
   tabStrip.Clip = new RectangleGeometry(new Rect(0, 0, e.NewSize.Width, e.NewSize.Height + 8), 7, 7);
  }

  private void Tab_Checked(object sender, RoutedEventArgs e)
  {
   // The page whose Name equals the radio button's Tag is shown; calls before initialization are
   // ignored.
   if (!IsInitialized || !(sender is RadioButton lRb)) return;
   foreach (FrameworkElement lPage in new FrameworkElement[] { pageReservations, pageWaitList, pagePayments })
    if (lPage != null) lPage.Visibility = lPage.Name == (string)lRb.Tag ? Visibility.Visible : Visibility.Collapsed;
  }

  /// <summary>
  /// Pending grid edits are committed first so the reload does not discard them.
  /// </summary>
  private void Refresh_Click(object sender, RoutedEventArgs e) { CommitGrids(); SetAvailability(true); LoadPOS(); }

  private void Recurrence_Click(object sender, RoutedEventArgs e) {
   CommitGrids();
   // Any reservation with Id 0 stops the whole action with a warning.
   if (_reservations.Any(r => r.Id == 0)) { MessageDialog.Info(this, T.Get("msgWarning"), T.Get("msgAssignMemberAllReservations")); return; }
   // One/two-member mode uses all reservations, otherwise the selected rows; in both cases only
   // rows with a member are kept.
   var lSelected = (_oneMemberMode || _twoMemberMode ? _reservations : SelectedReservations()).Where(r => r.MemberId > 0).ToList();
   if (lSelected.Count == 0) { MessageDialog.Info(this, T.Get("msgSelectRow"), null); return; }
   bool lChanged = false;
   foreach (var lRow in lSelected)
    lChanged |= ActivityRecurrenceWindow.Open(this, _user, lRow.MemberId, lRow.Name, lRow.Quantity, ScreenItem);
   AfterRecurrence(lChanged);
  }

  private void AfterRecurrence(bool aChanged) { if (!aChanged) return; Touched(); SetAvailability(false); }

  private void MemberReservations_Click(object sender, RoutedEventArgs e)
  {
   int lId1, lId2; bool l1 = int.TryParse(txtMemberId1.Text, out lId1), l2 = int.TryParse(txtMemberId2.Text, out lId2);
   if (!l1 && !l2) return;
   // Member 2 is used when its id parses and either its name box has keyboard focus or member 1's
   // id does not parse; otherwise member 1 is used. The member is disposed after the window
   // closes.
   int lMemberId = l2 && (txtMember2.IsKeyboardFocusWithin || !l1) ? lId2 : lId1;
   try { using (var lMember = new BusinessLayer.Member(_user, lMemberId, true, 0)) MemberReservationsWindow.Open(this, _user, lMember); }
   catch (Exception ex) { MessageDialog.Warn(this, ex.Message, null); }
  }
  #endregion
 }
}
