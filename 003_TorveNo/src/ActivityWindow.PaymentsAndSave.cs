/*
 * Handles the action buttons of an activity window: check-in, stepping through one member's
 * calendar items, charging by credit or by payment method, opening the payments, history and mail
 * views, saving, and closing on Escape. Save checks the required fields, resolves the member
 * fields, and rejects the save if the stored item changed since it was loaded. It then writes the
 * calendar item and, in one- or two-member mode, makes the reservations match the member fields
 * through SaveMembers. The charging handlers store amounts in _amountCharged1/_amountCharged2, and
 * SaveMembers later writes them onto the reservations. _navIds caches one member's calendar item
 * ids between Previous/Next clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class ActivityWindow
    {
        #region Tabs

        /// <summary>
        /// Has two paths. In one- or two-member mode it checks in the members typed in the id
        /// boxes. Otherwise it checks in the member of each selected grid row through the shell
        /// link.
        /// </summary>
        private void CheckIn_Click(object sender, RoutedEventArgs e)
        {
            // This branch always returns before the grid path below, whether it succeeds or fails.
            if (_oneMemberMode || _twoMemberMode)
            {
                try
                {
                    Member member1 = null;
                    Member member2 = null;
                    int memberId;
                    // An id box that does not parse as a number is skipped, so an empty first slot
                    // still lets the second member be checked in.
                    if (int.TryParse(txtMemberId1.Text, out memberId))
                    {
                        // The first member is loaded with the point and club id (0 without a
                        // club), and its CheckIn call passes the point, screen item and employee
                        // name. The second member below uses the shorter constructor and
                        // CheckIn(false).
                        member1 = new Member(_user, new MemberLoader(_user, 0, memberId, ""), true, Point, Club != null ? Club.Id : 0);
                        member1.FilterByCalendarItem(ScreenItem);
                        // A member who is already checked in is only checked in again after the
                        // user confirms.
                        if (!member1.IsCheckedIn || MessageDialog.Ask(this, member1.FullName, T.Get("msgCheckinAgain")))
                        {
                            if (member1.HasDifferentKindsOfSubs)
                            {
                                // When the member has more than one kind of subscription, the
                                // choose window does the check-in itself. Cancelling it returns at
                                // once, so the second member and DataChanged are skipped.
                                if (ReservationChooseWindow.Ask(this, _user, member1, ScreenItem) == null)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                member1.CheckIn(false, 0, Point, null, ScreenItem, true, EmployeeName, null, null, false);
                            }
                            // The present box is only ticked when the item starts today. Checking
                            // in for another day leaves attendance untouched.
                            if (Today(ScreenItem.StartTime))
                            {
                                chkPresent1.IsChecked = true;
                            }
                            // Only the first member's status is shown.
                            ShowStatus(member1);
                        }
                    }
                    if (int.TryParse(txtMemberId2.Text, out memberId))
                    {
                        member2 = new Member(_user, memberId, true);
                        member2.FilterByCalendarItem(ScreenItem);
                        if (!member2.IsCheckedIn || MessageDialog.Ask(this, member2.FullName, T.Get("msgCheckinAgain")))
                        {
                            if (member2.HasDifferentKindsOfSubs)
                            {
                                if (ReservationChooseWindow.Ask(this, _user, member2, ScreenItem) == null)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                member2.CheckIn(false);
                            }
                            if (Today(ScreenItem.StartTime))
                            {
                                chkPresent2.IsChecked = true;
                            }
                        }
                    }
                    DataChanged = true;
                }
                catch (Exception error)
                {
                    ShowError(error);
                }
                return;
            }
            // Rows without a member id (MemberId 0 or less) are ignored.
            foreach (ActivityReservationRow row in SelectedReservations())
            {
                if (row.MemberId > 0)
                {
                    // The null-conditional call does nothing when no CheckInMember handler is set.
                    // The row is still marked present below.
                    ShellLinks.CheckInMember?.Invoke(row.MemberId.ToString());
                    if (Today(_item.StartTime) && !row.Present)
                    {
                        // A row is rewritten only when it was not yet present, which avoids
                        // writing rows that already show present.
                        row.SetPresent(true);
                        WriteRow(row, false);
                    }
                }
            }
            // Activates this window again after the check-ins.
            Activate();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            Navigate(-1);
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            Navigate(1);
        }

        // Vorige/volgende agenda-item van hetzelfde lid. Eerst opslaan indien nodig;
        // de lijst met agenda-items wordt per lid bijgehouden.
        private void Navigate(int aDirection)
        {
            // Unsaved changes are saved or discarded first. If the user cancels, the window stays
            // on the current item.
            if (!AskSaveBeforeLeaving())
            {
                return;
            }
            // Navigation always follows the member in the first id box. Without a numeric id there
            // is nothing to step through.
            int memberId;
            if (!int.TryParse(txtMemberId1.Text, out memberId))
            {
                return;
            }
            try
            {
                // The id list is loaded again only when there is no cache yet or the member
                // changed. Otherwise the cached list keeps the order between clicks.
                if (_navIds == null || _navMemberId != memberId)
                {
                    _navIds = _item.MemberCalendarIds(memberId);
                    _navMemberId = memberId;
                    txtPosition.Text = string.Empty;
                }
                // A single item shows "1/1" and never moves, even when it is not the current item.
                if (_navIds.Count == 1)
                {
                    txtPosition.Text = "1/1";
                    return;
                }
                if (_navIds.Count == 0)
                {
                    return;
                }
                // Example: with ids [10, 20, 30], current item 20 and direction +1, current is 1
                // and target is 2. The text becomes "3/3", Previous is enabled and Next is
                // disabled.
                int current = _navIds.IndexOf(_item.Id);
                int target = current < 0 ? 0 : current + aDirection; // huidig item niet in de lijst → eerste item
                // Stepping past either end returns without changing the item, the position text or
                // the buttons.
                if (target < 0 || target >= _navIds.Count)
                {
                    return;
                }
                txtPosition.Text = (target + 1) + "/" + _navIds.Count;
                btnPrevious.IsEnabled = target > 0;
                btnNext.IsEnabled = target < _navIds.Count - 1;
                ShowItem(new CalendarItem(_user, _navIds[target]));
            }
            catch (Exception error)
            {
                ShowError(error);
            }
        }

        // True = doorgaan (opgeslagen of gewijzigd genegeerd)
        private bool AskSaveBeforeLeaving()
        {
            // Returns true to go on and false to stay.
            if (!HasChanges())
            {
                return true;
            }
            // A null answer means Cancel and stops the navigation.
            bool? answer = MessageDialog.AskYesNoCancel(this, T.Get("msgSaveChanges"));
            if (answer == null)
            {
                return false;
            }
            // No discards the changes and goes on. Yes goes on only when Save succeeds.
            return !answer.Value || Save();
        }

        // Krediet afrekenen per geselecteerd deelnemersrij
        private void Credit_Click(object sender, RoutedEventArgs e)
        {
            // Pending grid edits are committed first, so quantity and paid values read below are
            // current.
            CommitGrids();
            List<ActivityReservationRow> selected = SelectedReservations();
            if (selected.Count == 0)
            {
                MessageDialog.Info(this, T.Get("msgSelectRow"));
                return;
            }
            // Each row is asked about and charged on its own, so declining one row's credit prompt
            // skips that row and moves on to the next.
            foreach (ActivityReservationRow row in selected)
            {
                // The charge is the plain price times quantity, and AskSubstractCredit deducts that
                // same amount. For example 8.00 with quantity 3 gives 24.00.
                decimal amountToCharge = _user.RoundMoney((PriceValue ?? 0) * row.Quantity);
                // Refusing the already-charged warning returns from the whole loop. Rows charged
                // earlier in the loop keep their charge.
                if (row.Paid != null && row.Paid.Value != 0) // al betaald → waarschuwen
                {
                    if (!MessageDialog.Ask(this, T.Get("lblalreadycharged", _user.RoundMoneyCurrency(row.Paid.Value), "", ""), null))
                    {
                        return;
                    }
                }
                // The row is marked paid only when the credit was really subtracted. WriteRow(row,
                // true) then saves it.
                if (AskSubstractCredit(row.MemberId, amountToCharge))
                {
                    SetAmountCharged(row.MemberId, amountToCharge);
                    row.SetPaid(amountToCharge);
                    WriteRow(row, true);
                }
            }
        }

        /// <summary>
        /// Keeps the charged amount for SaveMembers. It goes into slot 2 only in two-member mode
        /// when the id matches the second id box. Any other member id, including a grid row of a
        /// third member, goes into slot 1.
        /// </summary>
        private void SetAmountCharged(int aMemberId, decimal aAmount)
        {
            int memberId2;
            if (_twoMemberMode && int.TryParse(txtMemberId2.Text, out memberId2) && memberId2 == aMemberId)
            {
                _amountCharged2 = aAmount;
            }
            else
            {
                _amountCharged1 = aAmount;
            }
        }

        // Kredietafboeking; negatief kredietsaldo toegelaten na bevestiging.
        private bool AskSubstractCredit(int aMemberId, decimal aAmount)
        {
            // Returns true only after the credit was subtracted. A refusal or an error gives
            // false, and the error is shown.
            decimal amountToSubstract = aAmount;
            string priceString = _user.RoundMoneyCurrency(aAmount);
            try
            {
                // The member is loaded for this call only and disposed when the block ends.
                using (Member member = new Member(_user, aMemberId, true))
                {
                    member.FilterByCalendarItem(ScreenItem);
                    // The credit line is joined from the raw credit value and the currency
                    // parameter, not from the rounded currency format used for the price.
                    string message = (amountToSubstract > member.Credit ? T.Get("lblNotEnoughCredit") + Environment.NewLine : string.Empty)
                        + T.Get("lblCurrentCredit") + " " + member.Credit + _user.GetParameterValue("currency") + Environment.NewLine
                        + T.Get("msgSubstractFromCredit", priceString, "", "");
                    // When the amount exceeds the credit, the prompt gets a not-enough-credit line
                    // and defaults to No. Confirming it lets the credit go negative.
                    bool withCredit = amountToSubstract > member.Credit
                        ? MessageDialog.AskDefaultNo(this, member.FullName, message)
                        : MessageDialog.Ask(this, member.FullName, message);
                    if (!withCredit)
                    {
                        return false;
                    }
                    // The club id is 0 when no club is set.
                    member.SubstractCredit(amountToSubstract, ScreenItem.CreditNote, EmployeeName,
                        0, Club != null ? Club.Id : 0);
                    DataChanged = true;
                    return true;
                }
            }
            catch (Exception error)
            {
                ShowError(error);
                return false;
            }
        }

        // Menu met alle betaalwijzen onder de knop
        private void SetPaid_Click(object sender, RoutedEventArgs e)
        {
            // Grid edits are committed before the menu opens, because a menu click pays the
            // selection at once.
            CommitGrids();
            ContextMenu menu = new ContextMenu { PlacementTarget = btnSetPaid, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            // enkel betaalwijzen die bij een lid getoond worden
            List<PayMethod> methods = _user.PayMethods.Cast<PayMethod>().Where(p => p.ShowMemberSub).ToList();
            // With at most two places (1 or 2), the menu has a submenu per member in the id boxes.
            // Otherwise it has one flat list that pays the grid selection. A value of 0 or below
            // also gives the flat list.
            int maxItems = GetMaxItems();
            if (maxItems >= 1 && maxItems <= 2)
            {
                AddMemberPayMenu(menu, txtMemberId1.Text, txtMember1.Text, methods);
                AddMemberPayMenu(menu, txtMemberId2.Text, txtMember2.Text, methods);
            }
            else
            {
                foreach (PayMethod method in methods)
                {
                    menu.Items.Add(PayMenuItem(method, null));
                }
            }
            // An empty menu, for example with no payment methods shown for members and no parsable
            // member ids, is never opened.
            menu.IsOpen = menu.Items.Count > 0;
        }

        /// <summary>
        /// Adds nothing when the id text is not a number, so an empty second slot gives no submenu.
        /// </summary>
        private void AddMemberPayMenu(ContextMenu aMenu, string aId, string aName, List<PayMethod> aMethods)
        {
            int memberId;
            if (!int.TryParse(aId, out memberId))
            {
                return;
            }
            MenuItem memberItem = new MenuItem { Header = aName, Icon = AppIcons.Element("User", 15) };
            foreach (PayMethod method in aMethods)
            {
                memberItem.Items.Add(PayMenuItem(method, memberId));
            }
            aMenu.Items.Add(memberItem);
        }

        private MenuItem PayMenuItem(PayMethod aMethod, int? aMemberId)
        {
            // The wallet icon is the default and stays when the method has no image or the image
            // fails to load.
            MenuItem item = new MenuItem { Header = aMethod.Description, Icon = AppIcons.Element("Wallet", 15) };
            try
            {
                if (aMethod.HasImage)
                {
                    BitmapImage bitmap = new BitmapImage();
                    using (var stream = new System.IO.MemoryStream(aMethod.ImageRaw))
                    {
                        bitmap.BeginInit();
                        // OnLoad reads the whole image during EndInit, so the memory stream can be
                        // disposed right after. DecodePixelWidth decodes it at the 16-pixel menu
                        // size.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.DecodePixelWidth = 16;
                        bitmap.StreamSource = stream;
                        bitmap.EndInit();
                    }
                    // Freezing makes the bitmap read-only.
                    bitmap.Freeze();
                    item.Icon = new Image { Source = bitmap, Width = 16, Height = 16 };
                }
            }
            catch
            {
            }
            // The handler captures the method and member id, so each menu item pays for its own
            // member, or for the grid selection when the id is null.
            item.Click += (s, e) => PayItems(aMethod, aMemberId);
            return item;
        }

        private void PayItems(PayMethod aMethod, int? aMemberId)
        {
            List<ActivityReservationRow> selected;
            // A member submenu replaces the grid selection with all rows of that member, so the
            // rows being paid are the ones shown selected.
            if (aMemberId != null)
            {
                selected = _reservations.Where(r => r.MemberId == aMemberId.Value).ToList();
                gridReservations.SelectedItems.Clear();
                foreach (ActivityReservationRow row in selected)
                {
                    gridReservations.SelectedItems.Add(row);
                }
            }
            else
            {
                selected = SelectedReservations();
            }
            if (selected.Count == 0)
            {
                MessageDialog.Info(this, T.Get("msgSelectRow"));
                return;
            }
            // Coupon als betaalmiddel: per rij het bedrag op de coupon afboeken.
            Coupon coupon = null;
            // A coupon is asked for once. Each row's amount is then claimed from that same coupon.
            // Cancelling the coupon dialog pays nothing.
            if (aMethod.IsCoupon)
            {
                coupon = VoucherPayment.Ask(this, _user);
                if (coupon == null)
                {
                    return;
                }
            }
            try
            {
                // Each row is priced with the member's reduced cost times the quantity. For
                // example, a reduced cost of 7.50 with quantity 2 gives 15.00.
                foreach (ActivityReservationRow row in selected)
                {
                    using (Member member = new Member(_user, row.MemberId, false))
                    {
                        decimal amountToCharge = _user.RoundMoney(ScreenItem.CostWithReduction(member) * row.Quantity);
                        if (row.Paid != null && row.Paid.Value != 0)
                        {
                            if (!MessageDialog.Ask(this, T.Get("lblalreadycharged", _user.RoundMoneyCurrency(row.Paid.Value), "", ""), null))
                            {
                                // Refusing the already-charged warning leaves the method at once,
                                // so POS, rows and buttons are not refreshed and Touched is not
                                // called.
                                return;
                            }
                        }
                        // When a claim fails, the loop stops for the remaining rows. Rows paid
                        // before it stay paid, and the refresh below still runs.
                        if (coupon != null && !VoucherPayment.Claim(coupon, amountToCharge,
                                m => MessageDialog.Warn(this, m)))
                        {
                            break;
                        }
                        Reservation reservation = new Reservation(_user, row.Id, member);
                        ReturnModel model;
                        try
                        {
                            // The coupon id is passed only for coupon payments.
                            model = reservation.Pay(amountToCharge, aMethod.Id, EmployeeName, "",
                                null, coupon != null ? (int?)coupon.Id : null);
                        }
                        catch
                        {
                            // betalen mislukt na geslaagde claim → claim terugdraaien
                            VoucherPayment.Refund(_user, coupon, amountToCharge, m => MessageDialog.Warn(this, m));
                            // The exception is passed on to the outer catch, which shows it. The
                            // loop stops there.
                            throw;
                        }
                        // The charged amount is also kept for SaveMembers, and the row takes the
                        // reservation's new booking status.
                        SetAmountCharged(row.MemberId, amountToCharge);
                        row.SetPaid(amountToCharge);
                        row.BookingStatus = reservation.BookingStatus;
                        Balloon(model);
                    }
                }
                Touched();
            }
            catch (Exception error)
            {
                ShowError(error);
            }
            // These three run after success and after a shown error alike, so the grid shows what
            // was really paid.
            LoadPOS(); // betaalgegevens vernieuwen
            RefreshRows();
            SetButtons();
        }

        /// <summary>
        /// In one- or two-member mode, or in a note-only group, payments open in a separate window,
        /// and only for an item that is already saved (Id above 0). Otherwise the payments tab is
        /// loaded and selected.
        /// </summary>
        private void PayHistory_Click(object sender, RoutedEventArgs e)
        {
            if (_oneMemberMode || _twoMemberMode || _group.OnlyNote)
            {
                if (_item != null && _item.Id > 0) // "Betalingen" → open in een extra venster, agendapunt blijft open
                {
                    ActivityPaymentsWindow.Open(this, _user, _item.Id);
                }
                return;
            }
            // The request flag is set before LoadPOS and UpdateTabs run.
            _paymentsRequested = true;
            LoadPOS();
            UpdateTabs();
            tabPayments.IsChecked = true;
        }

        private void StagesFlight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The result of sending the item to Stages Flight is shown through ShowModel. Any
                // failure is shown as an error.
                ShowModel(ScreenItem.SendToStagesFlight());
            }
            catch (Exception error)
            {
                ShowError(error);
            }
        }

        /// <summary>
        /// An unsaved item (Id 0 or less) has no history to open.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (_item == null || _item.Id <= 0)
            {
                return;
            }
            // Een extra venster per agendapunt: meerdere historiek-schermen tegelijk open.
            HistoryWindow.CalendarItem(this, _user, _item.Id);
        }

        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            // Mail enkel als er effectief een (niet-geannuleerde) deelnemer is.
            try
            {
                // The reservations are read again first, so the check sees participants added or
                // cancelled elsewhere. When there are none, SetButtons updates the buttons and
                // nothing is composed.
                _item.Reservations.Refresh();
                if (!_item.Reservations.Items.Any(r => !r.Cancelled && r.MemberId > 0))
                {
                    SetButtons();
                    return;
                }
            }
            catch (Exception error)
            {
                ShowError(error);
                return;
            }
            // The full refreshed list, cancelled reservations included, is passed to the composer.
            MessageComposer.ToReservations(this, _user, _item.Reservations.Items.ToList());
        }

        private void SaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            // A failed or cancelled Save keeps the window open, and dirty payment rows are not
            // written.
            if (!Save())
            {
                return;
            }
            try
            {
                // pending betaal-toevoegingen/wijzigingen ook meteen wegschrijven
                if (gridPayments.ItemsSource is List<ActivityPaymentRow> payments)
                {
                    // Only payment rows marked dirty are saved, and only when the grid is bound to
                    // a List of ActivityPaymentRow. If one fails, the window stays open.
                    foreach (ActivityPaymentRow row in payments.Where(p => p.Dirty))
                    {
                        row.Save();
                    }
                }
            }
            catch (Exception error)
            {
                ShowError(error);
                return;
            }
            // The flag is set before Close. The deleted-item branch in Save sets it the same way
            // before closing.
            _closeWithoutAsking = true;
            Close();
        }

        #endregion

        #region Save

        /// <summary>
        /// Returns true only when the calendar item was written. A member-save error still returns
        /// true after a warning. The checks run in a fixed order: room, employee, times, members,
        /// concurrency. Each failing check selects the details tab where the field is and returns
        /// false.
        /// </summary>
        private bool Save()
        {
            CommitGrids();
            // The room is required except in the employee view.
            if (!_group.EmployeeView)
            {
                errRoom.Visibility = Vis(SelectedRoomId == null);
                if (SelectedRoomId == null)
                {
                    MarkWrong(cmbRoom, true);
                    tabDetails.IsChecked = true;
                    MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                    cmbRoom.IsDropDownOpen = true;
                    return false;
                }
                MarkWrong(cmbRoom, false);
            }
            // The employee is required when the group requires one or uses the employee view. A
            // selected id of 0 counts as empty.
            if (_group.EmployeeMandatory || _group.EmployeeView)
            {
                errEmployee.Visibility = Vis((SelectedEmployeeId ?? 0) == 0);
                if ((SelectedEmployeeId ?? 0) == 0)
                {
                    MarkWrong(cmbEmployee, true);
                    tabDetails.IsChecked = true;
                    MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                    cmbEmployee.IsDropDownOpen = true;
                    return false;
                }
                MarkWrong(cmbEmployee, false);
            }
            // Both time boxes must parse. Their values are not used here.
            if (!TimeInput.TryTime(txtTimeFrom, out _) || !TimeInput.TryTime(txtTimeTo, out _))
            {
                tabDetails.IsChecked = true;
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                return false;
            }
            // leden eerst resolven: opslaan van het agendapunt kan een popup tonen;
            // een onbekend lid geeft zo meteen een melding, nog vóór het opslaan.
            Member member1 = null;
            Member member2 = null;
            // A member is resolved only when its id box parses. An empty box leaves it null, which
            // SaveMembers reads as an empty slot. A lookup that throws is reported as member not
            // found.
            if (_oneMemberMode || _twoMemberMode)
            {
                int idNumber;
                if (int.TryParse(txtMemberId1.Text, out idNumber))
                {
                    try
                    {
                        member1 = new Member(_user, idNumber, true);
                        member1.FilterByCalendarItem(ScreenItem);
                    }
                    catch
                    {
                        MessageDialog.Warn(this, T.Get("msgMemberNotFound", txtMemberId1.Text, "", ""));
                        return false;
                    }
                }
            }
            if (_twoMemberMode)
            {
                int idNumber;
                if (int.TryParse(txtMemberId2.Text, out idNumber))
                {
                    try
                    {
                        member2 = new Member(_user, idNumber, true);
                        member2.FilterByCalendarItem(ScreenItem);
                    }
                    catch
                    {
                        MessageDialog.Warn(this, T.Get("msgMemberNotFound", txtMemberId2.Text, "", ""));
                        return false;
                    }
                }
            }
            try
            {
                // An employee id of 0 or less is saved as null. A room id of 0 or less is saved as
                // 0.
                int? employeeId = (SelectedEmployeeId ?? 0) > 0 ? SelectedEmployeeId : null;
                int roomId = (SelectedRoomId ?? 0) > 0 ? SelectedRoomId.Value : 0;
                decimal? cost = PriceValue;
                // For an existing item, a stored last-modified time later than the one taken at
                // load means someone else changed it. The save stops so that change is not
                // overwritten.
                if (!_wasNewItem)
                {
                    DateTime? lastModifiedOn = _item.GetLastModifiedOn();
                    if (lastModifiedOn.HasValue && lastModifiedOn.Value > _lastModifiedOn)
                    {
                        ShowOtherChange();
                        return false;
                    }
                }
                // The wait cursor is cleared on every exit: in each catch, before the member save,
                // and in the finally block.
                Mouse.OverrideCursor = Cursors.Wait;
                CalendarItem item = ScreenItem;
                item.MaxReservations = GetMaxItems();
                item.EmployeeId = employeeId;
                item.RoomId = roomId;
                item.Cost = cost ?? 0;
                item.RacketsportStatus = RacketsportStatus;
                item.CalendarGroupId = _group.Id;
                // The item is marked new only on its first save.
                item.mIsNew = _wasNewItem;
                try
                {
                    // CoachClashPrompt runs the update and can return false when the user cancels,
                    // which leaves the changes unsaved.
                    if (!CoachClashPrompt.Save(this, _user, () => item.Update(EmployeeName)))
                    {
                        return false;
                    }
                }
                catch (Exception clash) when (clash.Message.Contains("0 ") && clash.Message.Contains("1 ")) // agendapunt intussen gewist
                {
                    // An exception whose message contains both "0 " and "1 " is taken to mean the
                    // item was deleted. The window then warns, marks itself unchanged and closes.
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(this, T.Get("msgitemdeleted", item.Description, "", ""));
                    _changed = false;
                    DataChanged = true;
                    _closeWithoutAsking = true;
                    // Close is queued on the dispatcher, so it runs after this handler and its
                    // finally block have finished.
                    Dispatcher.BeginInvoke((Action)Close);
                    return false;
                }
                // From here on the item counts as saved, so the next save runs the last-modified
                // check.
                _wasNewItem = false;
                DataChanged = true;
                Touched();
                Mouse.OverrideCursor = null;
                if (_oneMemberMode || _twoMemberMode)
                {
                    try
                    {
                        // The calendar item is already stored at this point. A cancelled
                        // reservation step returns false, even though the item itself was saved.
                        if (!SaveMembers(member1, member2)) // popup kan het opslaan van de leden afbreken
                        {
                            return false;
                        }
                    }
                    catch (Exception error)
                    {
                        Mouse.OverrideCursor = null;
                        string message = error.Message;
                        // A message with a period, unless it starts with "drabezo", is cut at its
                        // first period. For example "Member blocked. Details..." becomes "Member
                        // blocked". The failure is only shown as a warning and Save still returns
                        // true.
                        if (message.IndexOf('.') > 0 && !message.ToLower().StartsWith("drabezo"))
                        {
                            message = message.Substring(0, message.IndexOf('.'));
                        }
                        // The shortened message is shown as an information dialog with a warning
                        // title.
                        MessageDialog.Info(this, T.Get("msgWarning"), message);
                    }
                }
            }
            catch (Exception error)
            {
                Mouse.OverrideCursor = null;
                ShowError(error);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Reached only after a successful save. The snapshot is retaken here.
            _changed = false;
            TakeSnapshot();
            return true;
        }

        // 1-/2-ledenmodus; null = leeg
        private bool SaveMembers(Member aMember1, Member aMember2)
        {
            // Makes the reservations match the one or two member fields, treating a null member as
            // an empty field. Returns false when the user cancels a delete question.
            Reservations previousReservations = _item.Reservations;
            previousReservations.Refresh();
            if (aMember1 != null)
            {
                // With no active reservation, member 1 gets a new one. With exactly one, that
                // reservation gets member 1. With more, the first active one is updated through
                // InsertUpdateOneTwoMember.
                int activeReservations = previousReservations.CountNotCancelled;
                if (activeReservations == 0)
                {
                    AddReservation(aMember1, txtMember1.Text, string.Empty, string.Empty);
                }
                else if (activeReservations == 1) // bestaande niet-geannuleerde bijwerken
                {
                    foreach (Reservation reservation in previousReservations.Items.Where(x => !x.Cancelled).ToList())
                    {
                        // A refunded reservation keeps its charged amount and refund. Otherwise a
                        // kept charge (above 0) replaces the amount and the refund is passed as
                        // null.
                        if (reservation.IsRefunded)
                        {
                            reservation.UpdateMember(aMember1.MemberId, txtMember1.Text, 1,
                                chkPresent1.IsChecked == true, reservation.AmountCharged, reservation.Refunded,
                                reservation.PopupAnswer, reservation.Note);
                        }
                        else
                        {
                            if (_amountCharged1 > 0)
                            {
                                reservation.AmountCharged = _amountCharged1;
                            }
                            reservation.UpdateMember(aMember1.MemberId, txtMember1.Text, 1,
                                chkPresent1.IsChecked == true, reservation.AmountCharged, null,
                                reservation.PopupAnswer, reservation.Note);
                        }
                    }
                }
                else if (!InsertUpdateOneTwoMember(aMember1, 1))
                {
                    return false;
                }
            }
            else if (aMember2 == null && !DeleteReservations(previousReservations.Items.ToList()))
            {
                // With both fields empty, every reservation, cancelled ones included, is put to
                // the delete question.
                return false;
            }
            // Reloaded so the next steps see the inserts and deletes above.
            previousReservations.Refresh();
            // In two-member mode, member 2 takes the second active reservation or a new one.
            if (_twoMemberMode && aMember2 != null)
            {
                if (!InsertUpdateOneTwoMember(aMember2, 2))
                {
                    return false;
                }
            }
            else if (_twoMemberMode && aMember2 == null && aMember1 != null)
            {
                // With only member 1 in two-member mode, reservations of other members are
                // deleted. If two remain, for example both for member 1, the one at index 1 is
                // deleted as well.
                if (!DeleteReservations(previousReservations.Items.Where(x => x.MemberId != aMember1.MemberId).ToList()))
                {
                    return false;
                }
                previousReservations.Refresh();
                if (previousReservations.Items.Count > 1)
                {
                    if (!DeleteReservations(new List<Reservation> { previousReservations.Items[1] }))
                    {
                        return false;
                    }
                    previousReservations.Refresh();
                }
            }
            // With only member 2, reservations of other members are deleted. If two remain, the
            // one at index 0 is deleted, which keeps the later reservation.
            if (aMember1 == null && aMember2 != null)
            {
                previousReservations.Refresh();
                if (!DeleteReservations(previousReservations.Items.Where(x => x.MemberId != aMember2.MemberId).ToList()))
                {
                    return false;
                }
                previousReservations.Refresh();
                if (previousReservations.Items.Count > 1)
                {
                    if (!DeleteReservations(new List<Reservation> { previousReservations.Items[0] }))
                    {
                        return false;
                    }
                    previousReservations.Refresh();
                }
            }
            // Empty racketsport blocks are cleared only when at least one member was saved.
            if (_group.RacketsportMode && (aMember1 != null || aMember2 != null))
            {
                _item.DeleteRacketsportEmptyBlocks();
            }
            return true;
        }

        private bool DeleteReservations(IList<Reservation> aReservations)
        {
            // An empty list returns true without showing the question.
            if (aReservations.Count == 0)
            {
                return true;
            }
            // A null answer cancels. Otherwise the one refund choice applies to every reservation
            // in the list.
            bool? refund = ReservationDeleteQuestion.Ask(this, _user, aReservations, LanguageId);
            if (refund == null)
            {
                return false;
            }
            foreach (Reservation reservation in aReservations)
            {
                reservation.Delete(EmployeeName, ReservationDeleteSource.Desktop, refund.Value);
            }
            return true;
        }

        // Wijzigen van bestaande of toevoegen van een nieuwe reservatie
        private bool InsertUpdateOneTwoMember(Member aMember, int aNumber)
        {
            // Updates the aNumber-th reservation that is not cancelled, counting in list order, or
            // adds a new one when there are fewer. For example, with [cancelled, A, B] and aNumber
            // 2, B is updated.
            int notMarkedAsCancelled = 0;
            _item.Reservations.Refresh();
            foreach (Reservation reservation in _item.Reservations.Items.ToList())
            {
                if (!reservation.Cancelled)
                {
                    notMarkedAsCancelled++;
                    if (notMarkedAsCancelled == aNumber)
                    {
                        // A kept charge above 0 replaces the reservation's amount. The refund is
                        // passed as null, and the popup answer and note are kept.
                        decimal amountCharged = aNumber == 1 ? _amountCharged1 : _amountCharged2;
                        if (amountCharged > 0)
                        {
                            reservation.AmountCharged = amountCharged;
                        }
                        reservation.UpdateMember(aMember.MemberId, aNumber == 1 ? txtMember1.Text : txtMember2.Text,
                            1, aNumber == 1 ? chkPresent1.IsChecked == true : chkPresent2.IsChecked == true,
                            reservation.AmountCharged, null, reservation.PopupAnswer, reservation.Note);
                        return true;
                    }
                }
            }
            // Reached when fewer active reservations exist than aNumber, so the member is added
            // instead.
            AddReservation(aMember, aNumber == 1 ? txtMember1.Text : txtMember2.Text, string.Empty, string.Empty);
            return true;
        }

        #endregion

        #region Keyboard

        // Escape: eerst de naamsuggestie sluiten; in een bewerkte DataGrid-cel handelt de grid
        // de annulering zelf af; anders wordt het venster gesloten.
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled here. Every other key goes on as usual.
            if (e.Key != Key.Escape)
            {
                return;
            }
            // When a name suggestion was open, Escape only closes it.
            if (CloseNameSuggest())
            {
                e.Handled = true;
                return;
            }
            DependencyObject focused = Keyboard.FocusedElement as DependencyObject;
            if (focused != null)
            {
                DataGridCell cell = FindParent<DataGridCell>(focused);
                // Leaving the event unhandled lets the editing DataGrid cancel the cell edit
                // instead of the window closing.
                if (cell != null && cell.IsEditing)
                {
                    return;
                }
            }
            // Marked handled so Escape goes no further after the window starts closing.
            e.Handled = true;
            Close();
        }

        #endregion
    }
}
