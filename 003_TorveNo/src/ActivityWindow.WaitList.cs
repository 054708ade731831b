/*
 * Backs the activity window's conflict warning, wait list and reservation grid columns.
 * CheckConflicts builds a key from the start, stop, employee and room, searches calendar items on
 * a background task and shows or hides the conflict bar; the key also marks stale results after
 * the await. LoadWaitList turns the stored wait entries into row objects wired to OnWaitEdited,
 * and each wait-list action (add, relink, remove, empty, move to reservation) calls Touched and
 * then SetAvailability(false). BuildReservationColumns builds every reservation column through
 * Keep, which records each column and its default visibility in _columns and _userVisible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.Ctep;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;

namespace TorveNo
{
    public partial class ActivityWindow : Window
    {
        // ------------------------------------------------------- Planningsconflicten
        // (De medewerker/ruimte staat in deze periode ook ingepland bij een andere activiteit.)
        private async void CheckConflicts()
        {
            // Does nothing while the window is loading, before it is loaded, or when there is no
            // item, and leaves the bar as it is.
            if (_item == null || _loading || !IsLoaded) return;
            DateTime lStart, lStop;
            // If reading either value throws, the check is dropped without touching the bar or the
            // stored key.
            try { lStart = StartValue; lStop = StopValue; } catch { return; }
            int lEmp = SelectedEmployeeId ?? 0;
            // In employee view the room is set to 0, so only employee conflicts are searched.
            int lRoom = _group.EmployeeView ? 0 : SelectedRoomId ?? 0;
            int lSelf = _item.Id;
            string lEmpName = (cmbEmployee.SelectedItem as ActivityOption)?.Text ?? string.Empty, lRoomName = SelectedRoomText;
            // Example: employee 12 and no room give "<startTicks>|<stopTicks>|12|0". A call whose
            // key matches the last one returns at once, so unchanged inputs never query again.
            string lKey = lStart.Ticks + "|" + lStop.Ticks + "|" + lEmp + "|" + lRoom;
            if (lKey == _conflictKey) return;
            // The key is stored before the validity tests below, so an invalid range is also
            // remembered and is only checked again once an input changes.
            _conflictKey = lKey;
            // A stop not after the start, no employee and no room, or a cancelled item leaves
            // nothing to check, so the bar is hidden.
            if (lStop <= lStart || (lEmp <= 0 && lRoom <= 0) || _item.Cancelled)
            {
                conflictBar.Visibility = Visibility.Collapsed;
                return;
            }
            // In een achtergrond-taak zoeken (niet op de UI-thread).
            ConnectedUser lUser = _user;
            (int Id, DateTime Start, string Name, bool Employee)? lHit = null;
            try
            {
                // Every value the task uses is a local copied above, so the background thread
                // reads no window fields.
                lHit = await Task.Run(() =>
                {
                    // The employee is searched before the room, and the first overlap found is
                    // returned, so an employee conflict hides any room conflict.
                    foreach (bool lIsEmp in new[] { true, false })
                    {
                        int lId = lIsEmp ? lEmp : lRoom;
                        if (lId <= 0) continue;
                        // The query is only a coarse date window, from the day before the start
                        // date up to the stop date, with no cancelled items. The exact time
                        // overlap is tested per row below.
                        List<FilterKeyValueOperator> lFilter = new List<FilterKeyValueOperator>
                        {
                            new FilterKeyValueOperator(lIsEmp ? "EMPID" : "ROOMID", "(" + lId + ")", FilterOperatorType.Equals),
                            new FilterKeyValueOperator("STARTFROM", lStart.Date.AddDays(-1), FilterOperatorType.GreaterThanEqual),
                            new FilterKeyValueOperator("STARTTO", lStop.Date, FilterOperatorType.LessThanEqual),
                            new FilterKeyValueOperator("CANCELLED", 0, FilterOperatorType.Equals)
                        };
                        DataTable lTable = SearchQueries.CalendarItems(lUser, lFilter);
                        foreach (DataRow lRow in lTable.Rows)
                        {
                            int lCalId = Convert.ToInt32(lRow["cal_id"]);
                            // Skips the item being edited, which would otherwise overlap with
                            // itself.
                            if (lCalId == lSelf) continue;
                            if (lRow.IsNull("start_date") || lRow.IsNull("stop_date")) continue;
                            DateTime lOtherStart = Convert.ToDateTime(lRow["start_date"]);
                            DateTime lOtherStop = Convert.ToDateTime(lRow["stop_date"]);
                            // Half-open overlap test: for this item at 10:00–11:00, another at
                            // 11:00–12:00 is skipped (otherStart >= stop), while one at
                            // 10:30–11:30 is a hit.
                            if (lOtherStart >= lStop || lOtherStop <= lStart) continue;
                            // The cast to the nullable tuple lets this return and the `return
                            // null` below share one lambda return type.
                            return ((int Id, DateTime Start, string Name, bool Employee)?)(lCalId, lOtherStart,
                                lRow.IsNull("cal_description") ? string.Empty : Convert.ToString(lRow["cal_description"]), lIsEmp);
                        }
                    }
                    // No overlap for either id.
                    return null;
                });
            }
            catch (Exception lEx) { DebugLog.Warn("activiteit: conflictcontrole: " + lEx.Message, "Activity"); }
            // If the inputs changed during the await, a newer call now owns the bar and this
            // result is stale, so it is dropped. A failed search leaves lHit null and hides the
            // bar.
            if (lKey != _conflictKey) return;
            if (lHit == null)
            {
                conflictBar.Visibility = Visibility.Collapsed;
                return;
            }
            // Remembered so ConflictOpen_Click can open the conflicting item.
            _conflictCalId = lHit.Value.Id;
            // The employee and room names were read before the await, so they match the inputs
            // that were searched.
            string lPersonName = lHit.Value.Employee ? lEmpName : lRoomName;
            string lTemplate = lHit.Value.Employee ? T.Or("msgConflictEmployee", "{0} staat om {1} ook ingepland bij {2}.") : T.Or("msgConflictRoom", "{0} is om {1} ook bezet door {2}.");
            // {0} becomes the employee or room name, {1} the other item's start as HH:mm, and {2}
            // its description.
            runConflict.Text = lTemplate.Replace("{0}", lPersonName).Replace("{1}", lHit.Value.Start.ToString("HH:mm")).Replace("{2}", lHit.Value.Name);
            conflictBar.Visibility = Visibility.Visible;
        }

        private void ConflictOpen_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens until some conflict has been found.
            if (_conflictCalId <= 0) return;
            try
            {
                // Open returning true marks this window's data as changed.
                if (Open(this, _user, new CalendarItem(_user, _conflictCalId)))
                    DataChanged = true;
                // Clearing the key makes the next CheckConflicts query again with the same inputs,
                // since the opened item may have been changed.
                _conflictKey = null;
                CheckConflicts();
            }
            catch (Exception ex) { ShowError(ex); }
        }

        // ------------------------------------------------------- Betaling bijwerken

        /// <summary>Na een betaling aan de bar: markeer de reservering betaald (met bedrag), ververs de betaalgegevens en de knoppen.</summary>
        public void SetReservationPaid(int aId, bool aPaid)
        {
            // If no row has this id, only the POS data and buttons are refreshed.
            ActivityReservationRow lRow = _reservations.FirstOrDefault(r => r.Id == aId);
            if (lRow != null)
            {
                // An unpaid row is passed an amount of 0.
                decimal lAmount = 0m;
                if (aPaid)
                {
                    // Amount = item cost × row quantity, rounded by RoundMoney. For example, 7.50
                    // × 3 gives 22.50. On failure it logs and returns before SetPaid, LoadPOS and
                    // SetButtons.
                    try { lAmount = _user.RoundMoney(new Reservation(_user, aId).CalendarItem.Cost * lRow.Quantity); }
                    catch (Exception ex) { DebugLog.Warn("activiteit: bar betaald: " + ex.Message, "Activity"); return; }
                }
                lRow.SetPaid(lAmount);
            }
            LoadPOS();
            SetButtons();
        }

        // ------------------------------------------------------- Reservelijst

        private void LoadWaitList()
        {
            // Starts empty, so an unsaved item (Id 0) or a load error shows an empty grid with a
            // badge of 0.
            List<ActivityWaitRow> lRows = new List<ActivityWaitRow>();
            if (_item != null && _item.Id > 0)
            {
                try
                {
                    WaitingList lWaits = new WaitingList(_user, _item.Id);
                    foreach (DLMember.STMEMBERSETWAITRow lRow in lWaits.GetData().Rows)
                    {
                        // Deleted DataRows throw when their fields are read, so they are skipped.
                        if (lRow.RowState == DataRowState.Deleted) continue;
                        ActivityWaitRow lVm = new ActivityWaitRow(new WaitingListItem(_user, lRow), lRow);
                        // Edits in the row are reported back through OnWaitEdited, which saves the
                        // quantity or relinks the member.
                        lVm.Edited = OnWaitEdited;
                        lVm.NotNumeric = NotNumeric;
                        lRows.Add(lVm);
                    }
                }
                catch (Exception lEx) { DebugLog.Warn("activiteit: reservelijst: " + lEx.Message, "Activity"); }
            }
            // _waitRows is the list that EmptyWait_Click counts and that OpenWaitRow uses to build
            // its navigation lists.
            _waitRows = lRows;
            gridWaitList.ItemsSource = lRows;
            badgeWaitList.Text = lRows.Count.ToString();
        }

        private List<ActivityWaitRow> SelectedWaitRows()
        {
            // OfType keeps only wait rows and skips any other selected object, such as a new-item
            // placeholder.
            return gridWaitList.SelectedItems.OfType<ActivityWaitRow>().ToList();
        }

        /// <summary>Lid/aantal gewijzigd in de reservelijst: bij het aantal wordt het item bijgewerkt, anders wordt het lid opnieuw gekoppeld.</summary>
        private void OnWaitEdited(ActivityWaitRow aRow, string aColumn)
        {
            // Runs later, at background priority, after the current edit handling has finished.
            // The state is checked again when it runs.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_item == null || _item.Cancelled || _item.Id <= 0 || !_allowReservation) return;
                // The quantity column saves only the new quantity. Any other column relinks the
                // member when the row has a member id above 0.
                if (aColumn == "lblQuantity2")
                {
                    // aantal gewijzigd door de gebruiker
                    try
                    {
                        aRow.Item.UpdateMember(aRow.MemberId, aRow.Name, aRow.Quantity);
                        Touched();
                    }
                    catch (Exception ex) { ShowError(ex); }
                    return;
                }
                if (aRow.MemberId > 0)
                    MemberIdChangedWait(aRow, aRow.MemberId);
            }), DispatcherPriority.Background);
        }

        private void MemberIdChangedWait(ActivityWaitRow aRow, int aMemberId)
        {
            // Serves both cases: a null row or a row with Id 0 adds a new wait entry, and a stored
            // row gets its member replaced.
            Member lMember;
            try
            {
                lMember = new Member(_user, aMemberId);
                // If the member cannot be loaded, a warning is shown and the method returns
                // without refreshing availability.
                lMember.FilterByCalendarItem(ScreenItem);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("activiteit: reservelijst lid: " + ex.Message, "Activity");
                MessageDialog.Warn(this, T.Get("msgMemberNotFound", aMemberId.ToString()));
                return;
            }
            // The blocked-reservations notice is only shown as information; the link or add still
            // goes ahead.
            if (lMember.IsReservationBlocked && lMember.ReservationsBlockedEndDate != null)
                MessageDialog.Info(this, T.Get("msgWarning"), T.Get("msgWarningReservationsBlocked", lMember.ReservationsBlockedEndDate.Value.ToLongDateString()));
            try
            {
                if (aRow != null && aRow.Id > 0)
                {
                    // A name already typed in the row is kept; otherwise the member's full name is
                    // used.
                    string lName = string.IsNullOrEmpty(aRow.Name) ? lMember.FullName : aRow.Name;
                    aRow.SetName(lName);
                    aRow.Item.UpdateMember(lMember.MemberId, lName, aRow.Quantity);
                }
                else
                {
                    new WaitingList(_user, _item.Id).Add(lMember, LogType.Manual, "");
                }
                Touched();
            }
            catch (Exception ex)
            {
                string lMsg = ex.Message;
                // Messages from other sources are cut at their first period so that only the first
                // sentence is shown; messages starting with "drabezo" are shown in full.
                if (lMsg.IndexOf('.') > 0 && !lMsg.ToLower().StartsWith("drabezo"))
                    lMsg = lMsg.Substring(0, lMsg.IndexOf('.'));
                MessageDialog.Info(this, T.Get("msgWarning"), lMsg);
            }
            // Availability is refreshed after both success and failure.
            SetAvailability(false);
        }

        private void AddWait_Click(object sender, RoutedEventArgs e)
        {
            // The warning for a past date does not stop the action.
            if (StartValue.Date < _user.Now.Date)
                MessageDialog.Warn(this, T.Get("msgActivityPast"));
            // Pending grid edits are committed before the picker dialog opens.
            CommitGrids();
            int? lMemberId = BarMemberPickWindow.Ask(this, _user);
            if (lMemberId != null && lMemberId.Value > 0)
                MemberIdChangedWait(null, lMemberId.Value);
        }

        private void RemoveWait_Click(object sender, RoutedEventArgs e)
        {
            if (StartValue.Date < _user.Now.Date)
                MessageDialog.Warn(this, T.Get("msgActivityPast"));
            List<ActivityWaitRow> lRows = SelectedWaitRows();
            if (lRows.Count == 0) { MessageDialog.Info(this, T.Get("msgSelectRow")); return; }
            // Asks for confirmation with the row count, with the wording made plural to match.
            if (!MessageDialog.Ask(this, ClubUtilities.ResolvePlural(T.Get("msgAskNbrItemsDelete", lRows.Count.ToString()), lRows.Count)))
                return;
            try
            {
                foreach (ActivityWaitRow lRow in lRows)
                    lRow.Item.Delete(EmployeeName, ReservationDeleteSource.Desktop);
                Touched();
            }
            catch (Exception ex) { ShowError(ex); }
            SetAvailability(false);
        }

        private void EmptyWait_Click(object sender, RoutedEventArgs e)
        {
            // Counts the rows from the last LoadWaitList, not the selection.
            if (_waitRows.Count == 0) return;
            if (!MessageDialog.Ask(this, ClubUtilities.ResolvePlural(T.Get("msgAskNbrItemsDelete", _waitRows.Count.ToString()), _waitRows.Count)))
                return;
            try
            {
                new WaitingList(_user, _item.Id).Clear();
                Touched();
            }
            catch (Exception ex) { ShowError(ex); }
            SetAvailability(false);
        }

        private void RecurrenceWait_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            // Only rows with a linked member can get a recurrence.
            List<ActivityWaitRow> lRows = SelectedWaitRows().Where(r => r.MemberId > 0).ToList();
            if (lRows.Count == 0) { MessageDialog.Info(this, T.Get("msgSelectRow")); return; }
            bool lChanged = false;
            foreach (ActivityWaitRow lRow in lRows)
                lChanged |= ActivityRecurrenceWindow.Open(this, _user, lRow.MemberId, lRow.Name, lRow.Quantity, ScreenItem);
            AfterRecurrence(lChanged);
        }

        private void ToReservation_Click(object sender, RoutedEventArgs e)
        {
            List<ActivityWaitRow> lRows = SelectedWaitRows();
            if (lRows.Count == 0) { MessageDialog.Info(this, T.Get("msgSelectRow")); return; }
            try
            {
                foreach (ActivityWaitRow lRow in lRows)
                {
                    // Rows with Id 0 are not stored yet and cannot be moved.
                    if (lRow.Id == 0) continue;
                    ReturnModel lReturn = lRow.Item.MoveToReservation(CurrentEmployee, false);
                    // When the maximum number of places is reached, the user is asked, and on yes
                    // the move is retried with the second argument set to true.
                    if (lReturn.ReturnCode == ReturnCodes.MaxPlacesReached &&
                        MessageDialog.Ask(this, lReturn.Message + Environment.NewLine + T.Get("msgReservationNotPossibleContinue")))
                        lReturn = lRow.Item.MoveToReservation(CurrentEmployee, true);
                    // The result of each row is shown separately.
                    Balloon(lReturn, lRow.Name);
                }
                Touched();
            }
            catch (Exception ex) { ShowError(ex); }
            SetAvailability(false);
        }

        private void GridWaitList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject lSource = e.OriginalSource as DependencyObject;
            DataGridCell lCell = lSource == null ? null : FindParent<DataGridCell>(lSource);
            // Template columns (buttons) and the quantity column are ignored, so a double-click
            // there does not open the member.
            if (lCell == null || lCell.Column is DataGridTemplateColumn || lCell.Column == colWaitQuantity) return;
            OpenWaitRow(lCell.DataContext as ActivityWaitRow);
        }

        private void OpenWaitMember_Click(object sender, RoutedEventArgs e)
        {
            OpenWaitRow((sender as FrameworkElement)?.DataContext as ActivityWaitRow);
        }

        /// <summary>Dubbelklik in de reservelijst: open het lid (of de lead van de koper bij de rij-lead).</summary>
        private void OpenWaitRow(ActivityWaitRow aRow)
        {
            if (aRow == null || _item.Cancelled || _item.Id <= 0) return;
            // Requires the AllowMember right; with no current employee, nothing opens.
            if (!(CurrentEmployee?.AllowMember ?? false)) return;
            if (aRow.IsLead)
            {
                CancelGridEdits();
                // Distinct sale ids of all lead rows are passed along as the list to move through.
                List<int> lSaleIds = _waitRows.Where(x => x.IsLead).Select(x => x.SaleId).Distinct().ToList();
                // OpenLeadWindow is preferred; OpenLead is used as a fallback, and if neither is
                // set nothing opens.
                if (ShellLinks.OpenLeadWindow != null)
                    ShellLinks.OpenLeadWindow(aRow.SaleId, lSaleIds);
                else
                    ShellLinks.OpenLead?.Invoke(aRow.SaleId, lSaleIds);
            }
            else if (aRow.MemberId > 0)
            {
                CancelGridEdits();
                // Distinct member ids of the wait list are passed along as the list to move
                // through.
                List<int> lMemberIds = _waitRows.Where(x => x.MemberId > 0).Select(x => x.MemberId).Distinct().ToList();
                OpenMember(aRow.MemberId.ToString(), lMemberIds);
            }
        }

        private void SearchWaitRow_Click(object sender, RoutedEventArgs e)
        {
            if (_item.Cancelled || _item.Id <= 0 || !_allowReservation) return;
            ActivityWaitRow lRow = (sender as FrameworkElement)?.DataContext as ActivityWaitRow;
            // Lead rows cannot be linked to another member.
            if (lRow == null || lRow.IsLead) return;
            int? lMemberId = BarMemberPickWindow.Ask(this, _user);
            if (lMemberId != null && lMemberId.Value > 0)
                MemberIdChangedWait(lRow, lMemberId.Value);
        }

        // ------------------------------------------------------- Reservatiegrid (kolommen uit de gebruikersinstelling)

        private void BuildReservationColumns()
        {
            DataGrid lGrid = gridReservations;
            // Cleared first, so a rebuild does not duplicate columns.
            lGrid.Columns.Clear();
            // The order of these calls is the display order. The last argument is the default
            // visibility: these first columns start visible and the rest start hidden.
            lGrid.Columns.Add(Keep("log_type_image", IconColumn(), true));
            lGrid.Columns.Add(Keep("ci.name", NameColumn(), true));
            lGrid.Columns.Add(Keep("lblQuantity", TextColumn(T.Or("lblQuantity", "Aantal"), "QuantityText", 80, false, true), true));
            lGrid.Columns.Add(Keep("ci.status", ChipColumn(T.Or("LBLSTATUS", "Status"), "StatusText", "StatusKind", 130), true));
            lGrid.Columns.Add(Keep("ci.substatus", SubStatusColumn(), true));
            lGrid.Columns.Add(Keep("ci.payment", ChipColumn(T.Or("LBLTHEPAY", "Betaling"), "PayText", "PayKind", 150), true));
            lGrid.Columns.Add(Keep("lblBookedOn", TextColumn(T.Or("lblBookedOn", "Geboekt op"), "BookedOn", 120, true, false, "dd/MM HH:mm"), true));
            lGrid.Columns.Add(Keep("lblcreation", TextColumn(T.Or("lblcreation", "Door"), "CreatedBy", 130, true, false), true));
            lGrid.Columns.Add(Keep("ci.order", LinkColumn(T.Or("lblOrderNo", "Order"), "OrderText", 60), false));
            lGrid.Columns.Add(Keep("ci.memberid", TextColumn(T.Or("lblmemberid", "Lid Nr."), "MemberIdText", 70, false, true), false));
            lGrid.Columns.Add(Keep("ci.search", SearchColumn(), false));
            lGrid.Columns.Add(Keep("ci.present", CheckColumn(T.Or("lblpresent", "Aanwezig"), "Present", 70, false), false));
            lGrid.Columns.Add(Keep("ci.amount", TextColumn(T.Or("lblamount2", "Bedrag"), "AmountText", 90, false, true), false));
            lGrid.Columns.Add(Keep("ci.paid", TextColumn(T.Or("LBLPAYED", "Betaald"), "PaidText", 80, false, true), false));
            lGrid.Columns.Add(Keep("ci.ticket", CheckColumn(T.Or("btnticket", "Ticket"), "TicketPrinted", 60, true), false));
            lGrid.Columns.Add(Keep("ci.lead", TextColumn(T.Or("lblLeadId", "Lead"), "LeadIdText", 60, false, true), false));
            lGrid.Columns.Add(Keep("ci.cancelled", CheckColumn(T.Or("lblCancelled", "Geannuleerd"), "Cancelled", 90, false), false));
            lGrid.Columns.Add(Keep("ci.cancelledon", TextColumn(T.Or("lblCancelledOn", "Annulatie"), "CancelledOn", 120, true, false, "dd/MM/yyyy HH:mm"), false));
            lGrid.Columns.Add(Keep("ci.bookingstatus", TextColumn(T.Or("lblbookingstatus", "Boekingsstatus"), "BookingStatus", 150, true, false), false));
            lGrid.Columns.Add(Keep("ci.confirmation", TextColumn(T.Or("lblconfirmation", "Bevestiging"), "Confirmation", 120, true, false, "dd/MM/yyyy HH:mm"), false));
            lGrid.Columns.Add(Keep("ci.reminder", TextColumn(T.Or("CHKREMINDER", "Herinnering"), "ReminderSent", 120, true, false, "dd/MM/yyyy HH:mm"), false));
            lGrid.Columns.Add(Keep("ci.options", TextColumn(T.Or("lblOptions", "Opties"), "PopupAnswer", 150, false, false), false));
            lGrid.Columns.Add(Keep("ci.note", TextColumn(T.Or("lblnote", "Memo"), "Note", 200, false, false), false));
        }

        /// <summary>Kolom opnemen (ook wanneer de gebruiker hem verbergt) en onthouden wat hij in PersonalSettings ziet aanstaan.</summary>
        private DataGridColumn Keep(string aName, DataGridColumn aColumn, bool aVisible)
        {
            // The indexer overwrites existing entries, so a rebuild replaces each name instead of
            // adding it twice.
            _columns[aName] = aColumn;
            _userVisible[aName] = aVisible;
            aColumn.Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed;
            return aColumn;
        }

        private static DataGridTextColumn TextColumn(string aHeader, string aPath, double aWidth, bool aReadOnly, bool aRight, string aFormat = null)
        {
            // Read-only columns bind OneWay. Editable ones bind TwoWay and write back on
            // LostFocus. Sorting uses the same path as the binding.
            DataGridTextColumn lColumn = new DataGridTextColumn
            {
                Header = aHeader, Width = aWidth, IsReadOnly = aReadOnly, SortMemberPath = aPath,
                Binding = new Binding(aPath) { Mode = aReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus, StringFormat = aFormat }
            };
            if (aRight)
                lColumn.ElementStyle = Application.Current?.TryFindResource("ExeCellRight") as Style;
            return lColumn;
        }

        private DataGridTemplateColumn CheckColumn(string aHeader, string aPath, double aWidth, bool aReadOnly)
        {
            FrameworkElementFactory lCheck = new FrameworkElementFactory(typeof(CheckBox));
            lCheck.SetResourceReference(StyleProperty, "CellCheck");
            // PropertyChanged makes each toggle write through at once instead of waiting for the
            // cell to lose focus.
            lCheck.SetBinding(ToggleButton.IsCheckedProperty, new Binding(aPath)
            {
                Mode = aReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // A read-only column is always disabled. An editable one is enabled only while the
            // grid is not read-only.
            if (aReadOnly) lCheck.SetValue(IsEnabledProperty, false);
            else lCheck.SetBinding(IsEnabledProperty, new Binding("IsReadOnly")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1),
                Converter = new InverseBool()
            });
            return new DataGridTemplateColumn { Header = aHeader, Width = aWidth, SortMemberPath = aPath, CellTemplate = new DataTemplate { VisualTree = lCheck } };
        }

        /// <summary>Kolom Naam met een potloodje: een klik (of F2) in de cel maakt de naam één-cel-bewerkbaar.</summary>
        private DataGridTemplateColumn NameColumn()
        {
            // weergave: naam + lidnummer + potloodje rechts
            FrameworkElementFactory lDock = new FrameworkElementFactory(typeof(DockPanel));
            // The pencil is added first and docked right. With LastChildFill, the text added last
            // fills the remaining width.
            lDock.SetValue(DockPanel.LastChildFillProperty, true);
            FrameworkElementFactory lPencil = new FrameworkElementFactory(typeof(Button));
            lPencil.SetValue(DockPanel.DockProperty, Dock.Right);
            lPencil.SetResourceReference(StyleProperty, "RecordNavBtn");
            lPencil.SetValue(FrameworkElement.WidthProperty, 24d);
            lPencil.SetValue(FrameworkElement.HeightProperty, 24d);
            lPencil.SetValue(FrameworkElement.ToolTipProperty, T.Or("lblEditName", "Naam aanpassen") + " (F2)");
            // The pencil is shown only while the mouse is over its row.
            lPencil.SetBinding(VisibilityProperty, new Binding("IsMouseOver")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridRow), 1),
                Converter = new BooleanToVisibilityConverter()
            });
            // Like the check columns, the pencil is disabled while the grid is read-only.
            lPencil.SetBinding(IsEnabledProperty, new Binding("IsReadOnly")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1),
                Converter = new InverseBool()
            });
            lPencil.AddHandler(Button.ClickEvent, new RoutedEventHandler(EditName_Click));
            FrameworkElementFactory lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
            lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Pencil);
            lIcon.SetValue(FrameworkElement.WidthProperty, 12d);
            lIcon.SetValue(FrameworkElement.HeightProperty, 12d);
            lPencil.AppendChild(lIcon);
            lDock.AppendChild(lPencil);
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            FrameworkElementFactory lRun = new FrameworkElementFactory(typeof(System.Windows.Documents.Run));
            lRun.SetBinding(System.Windows.Documents.Run.TextProperty, new Binding("Name") { Mode = BindingMode.OneWay });
            lRun.SetValue(System.Windows.Documents.Run.FontWeightProperty, FontWeights.SemiBold);
            FrameworkElementFactory lId = new FrameworkElementFactory(typeof(System.Windows.Documents.Run));
            // The member id follows the name in a smaller, muted run with two leading spaces.
            lId.SetBinding(System.Windows.Documents.Run.TextProperty, new Binding("MemberIdSmall") { Mode = BindingMode.OneWay, StringFormat = "  {0}" });
            lId.SetValue(System.Windows.Documents.Run.FontSizeProperty, 11d);
            lId.SetResourceReference(System.Windows.Documents.Run.ForegroundProperty, "CardGridMuted");
            lText.AppendChild(lRun);
            lText.AppendChild(lId);
            lDock.AppendChild(lText);
            // bewerken: alleen de naam
            FrameworkElementFactory lEdit = new FrameworkElementFactory(typeof(TextBox));
            lEdit.SetValue(TextBox.MaxLengthProperty, 50);
            lEdit.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            // Explicit means the text reaches Name only through the UpdateSource call in the
            // lost-focus handler below.
            lEdit.SetBinding(TextBox.TextProperty, new Binding("Name") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            lEdit.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler((s, e) => { TextBox lBox = (TextBox)s; lBox.Focus(); lBox.SelectAll(); }));
            // Escape tags the box "cancel", so the lost-focus handler skips UpdateSource and the
            // typed text is discarded.
            lEdit.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler((s, e) => { if (e.Key == Key.Escape) ((TextBox)s).Tag = "cancel"; }));
            lEdit.AddHandler(UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((s, e) =>
            {
                TextBox lBox = (TextBox)s;
                if (lBox.Tag as string != "cancel") lBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }));
            // Kept in _nameColumn so EditName_Click and GridReservations_BeginningEdit can find
            // this column.
            _nameColumn = new DataGridTemplateColumn
            {
                Header = T.Or("lblName", "Naam"), Width = 230, MinWidth = 140, SortMemberPath = "Name",
                CellTemplate = new DataTemplate { VisualTree = lDock },
                CellEditingTemplate = new DataTemplate { VisualTree = lEdit }
            };
            return _nameColumn;
        }

        private void EditName_Click(object sender, RoutedEventArgs e)
        {
            ActivityReservationRow lRow = (sender as FrameworkElement)?.DataContext as ActivityReservationRow;
            if (lRow == null || gridReservations.IsReadOnly) return;
            gridReservations.SelectedItem = lRow;
            // Points the current cell at this row's name column before BeginEdit, so the edit
            // opens in the name cell.
            gridReservations.CurrentCell = new DataGridCellInfo(lRow, _nameColumn);
            gridReservations.BeginEdit(); // de TextBox selecteert zichzelf bij het laden
            // Marked handled so the click does not travel further up to the grid.
            e.Handled = true;
        }

        private void GridReservations_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only edits started by a mouse button are cancelled. F2 and the parameterless
            // BeginEdit from the pencil carry no mouse event args, so they still open the editor.
            if (e.Column == _nameColumn && e.EditingEventArgs is MouseButtonEventArgs)
                e.Cancel = true; // naam niet met een muisklik bewerken, alleen via het potloodje of F2
        }
    }
}
