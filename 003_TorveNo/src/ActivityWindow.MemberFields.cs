/*
 * Handles closing of the activity window and the one or two member fields that link members to it.
 * On close, open grid edits are committed before any changes are detected. If there are unsaved
 * changes, the user is asked what to do: Cancel keeps the window open, Yes saves, and No on a
 * newly created activity discards it and ends the close path early; otherwise column widths are
 * stored and the waiting list is checked. Member entry from the id box, the quick-pick name lookup
 * or the search dialog all goes through MemberIdChangedOneTwoMode, which sets _settingMember while
 * it writes the boxes. CancelMember cancels the member's reservation and can move member 2 into
 * field 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;

namespace TorveNo
{
    public partial class ActivityWindow : Window
    {
        #region Venster

        /// <summary>Vraag "opslaan?" bij sluiten wanneer er iets veranderd is.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The base handler runs first; if it or a Closing subscriber already cancelled, or
            // _failed is set, nothing below runs.
            base.OnClosing(e);
            if (e.Cancel || _failed) return;

            // Committing first lets HasChanges and Save see an edit that is still open in a grid.
            CommitGrids();

            if (!_closeWithoutAsking && HasChanges())
            {
                // Null means Cancel, true means Yes and false means No, as the branches below read
                // it.
                bool? answer = MessageDialog.AskYesNoCancel(this, T.Get("msgSaveChanges"));
                if (answer == null)
                {
                    e.Cancel = true;
                    return;                 // gaan niet sluiten
                }
                if (answer == true)
                {
                    // A failed save cancels the close, so the user stays in the window with the
                    // unsaved data.
                    if (!Save()) { e.Cancel = true; return; }
                }
                else if (_wasNewItem)
                {
                    // Nieuwe activiteit die niet bewaard wordt: weer opruimen.
                    _changed = false;
                    // An Id above zero means the new activity already has a stored row that
                    // DiscardNew removes; a failure there is only logged and closing continues.
                    if (_item.Id > 0)
                    {
                        try { _item.DiscardNew(); DataChanged = true; }
                        catch (System.Exception ex) { DebugLog.Warn("activiteit: nieuwe weer wissen: " + ex.Message, "Activity"); }
                    }
                    _wasNewItem = false;
                    // Returning here skips storing column widths and the waiting-list check for
                    // the discarded activity.
                    return;
                }
            }

            // Reached when nothing changed, after a successful save, or after No on an existing
            // activity.
            SaveColumnWidths();

            // Wachtlijst controleren.
            try { CheckWaitingList(); }
            catch (System.Exception ex)
            {
                // A waiting-list failure is logged and does not stop the window from closing.
                DebugLog.Warn("activiteit: wachtlijst: " + ex.Message, "Activity");
            }
        }

        private void CheckWaitingList()
        {
            // Only a stored activity (Id above zero) can have a waiting list to process.
            if (_item == null || _item.Id <= 0) return;
            // n is the count returned by the waiting-list update; with n = 2 the text is built
            // with "2" and ResolvePlural picks the form for two, shown through the optional Inform
            // hook.
            int n = _item.CheckWaitingListAndUpdateItems();
            if (n <= 0) return;
            DataChanged = true;
            ShellLinks.Inform?.Invoke(
                T.Get("lblAutomaticWaitingList") + ": " +
                ClubUtilities.ResolvePlural(T.Get("msgResAdded", n.ToString(), _item.Description, ""), n));
        }

        /// <summary>
        /// Sets _lastModifiedOn to the later of the user's current time and the stored modification
        /// time; e.g. stored 10:05 and now 10:00 gives 10:05, and a failed read falls back to now.
        /// </summary>
        private void Touched()
        {
            DataChanged = true;
            System.DateTime stamp = _user.Now;
            System.DateTime? modifiedOn = null;
            try { modifiedOn = _item?.GetLastModifiedOn(); } catch { /* tolerant */ }
            _lastModifiedOn = (modifiedOn.HasValue && modifiedOn.Value > stamp) ? modifiedOn.Value : stamp;
        }

        #endregion

        #region Hulpjes

        /// <summary>
        /// Wrong shows a light red fill with a stronger red border; clearing the values lets the
        /// style or theme brushes apply again instead of fixing a colour.
        /// </summary>
        private static void MarkWrong(ComboBox aBox, bool aWrong)
        {
            if (aWrong)
            {
                aBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(253, 226, 225));
                aBox.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(229, 57, 53));
            }
            else
            {
                aBox.ClearValue(Control.BackgroundProperty);
                aBox.ClearValue(Control.BorderBrushProperty);
            }
        }

        /// <summary>
        /// Collapsed rather than Hidden, so a hidden element takes no layout space.
        /// </summary>
        private static Visibility Vis(bool aVisible) => aVisible ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Any exception from the getter is reported as false.
        /// </summary>
        private static bool SafeBool(System.Func<bool> aGet)
        {
            try { return aGet(); } catch { return false; }
        }

        /// <summary>
        /// Visual and Visual3D nodes are walked through the visual tree, other nodes through the
        /// logical tree; the result is null when no ancestor of type T exists.
        /// </summary>
        private static T FindParent<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null && !(d is T))
            {
                d = d is System.Windows.Media.Visual || d is System.Windows.Media.Media3D.Visual3D
                    ? System.Windows.Media.VisualTreeHelper.GetParent(d)
                    : System.Windows.LogicalTreeHelper.GetParent(d);
            }
            return d as T;
        }

        #endregion

        #region Meldingen

        /// <summary>
        /// Blank text shows nothing; stopping before starting restarts the timer, so each new toast
        /// gets the full display time.
        /// </summary>
        private void ShowToast(string aText)
        {
            if (string.IsNullOrWhiteSpace(aText)) return;
            toastText.Text = aText;
            toast.Visibility = Visibility.Visible;
            _toastTimer.Stop();
            _toastTimer.Start();
        }

        private void ToastHide_Click(object sender, RoutedEventArgs e) { _toastTimer.Stop(); toast.Visibility = Visibility.Collapsed; }

        /// <summary>
        /// BalloonInfo is preferred over Message; a prefix goes on its own line above the text.
        /// </summary>
        private void Balloon(ReturnModel aModel, string aPrefix = null)
        {
            if (aModel == null) return;
            string text = !string.IsNullOrEmpty(aModel.BalloonInfo) ? aModel.BalloonInfo : aModel.Message;
            if (!string.IsNullOrEmpty(aPrefix)) text = aPrefix + System.Environment.NewLine + text;
            ShowToast(text);
        }

        /// <summary>
        /// An Ok result with an empty message shows no dialog, while any other return code always
        /// shows a warning.
        /// </summary>
        private void ShowModel(ReturnModel aModel)
        {
            if (aModel == null) return;
            if (aModel.ReturnCode == ReturnCodes.Ok)
            {
                if (!string.IsNullOrEmpty(aModel.Message))
                    MessageDialog.Info(this, aModel.Message);
            }
            else MessageDialog.Warn(this, aModel.Message);
        }

        /// <summary>
        /// The log gets the full exception, and the user sees only its message.
        /// </summary>
        private void ShowError(System.Exception ex)
        {
            DebugLog.Warn("activiteit: " + ex, "Activity");
            MessageDialog.Warn(this, ex.Message);
        }

        #endregion

        #region Lid

        /// <summary>
        /// aField 1 selects the first member boxes, and any other value selects the second.
        /// </summary>
        private void MemberIdTextChanged(int aField)
        {
            TextBox lBox = (aField == 1) ? txtMemberId1 : txtMemberId2;
            string lText = lBox.Text ?? string.Empty;
            // Non-numeric text such as "12a" is wiped; for field 1 the position text is cleared
            // too, and the cancel button is hidden.
            if (lText.Length > 0 && !int.TryParse(lText, out int _))
            {
                _settingMember = true;
                lBox.Text = string.Empty;
                _settingMember = false;
                if (aField == 1) { txtPosition.Text = string.Empty; btnCancel1.Visibility = Visibility.Collapsed; }
                else btnCancel2.Visibility = Visibility.Collapsed;
                return;
            }
            if (int.TryParse(lText, out int lId))
            {
                MemberIdChangedOneTwoMode(lId, aField);
                // Field 1 can be cancelled in one- or two-member mode, field 2 only in two-member
                // mode, and both only when SubstractVisitImmediate is set.
                var f1ok1 = _group.SubstractVisitImmediate && ((aField == 1) ? (_oneMemberMode || _twoMemberMode) : _twoMemberMode);
                (aField == 1 ? btnCancel1 : btnCancel2).Visibility = Vis(f1ok1);
            }
            else (aField == 1 ? btnCancel1 : btnCancel2).Visibility = Visibility.Collapsed;
        }

        private void MemberNameChanged(int aField)
        {
            TextBox lBox = (aField == 1) ? txtMember1 : txtMember2;
            // A blank name clears the id, and for field 1 also the status text and colour.
            if ((lBox.Text ?? string.Empty).Trim().Length == 0)
            {
                _settingMember = true;
                if (aField == 1)
                {
                    txtMemberId1.Text = string.Empty;
                    txtStatus.Text = string.Empty;
                    statusBox.Background = null;
                }
                else txtMemberId2.Text = string.Empty;
                _settingMember = false;
                return;
            }
            // The lookup is ordinal and so case-sensitive, and it matches only a full name exactly
            // as typed.
            if (_quickPick != null && _quickPick.TryGetValue(lBox.Text, out int lId))
                MemberIdChangedOneTwoMode(lId, aField);
        }

        /// <summary>
        /// Loads the member filtered by the screen item and fills name and id; for field 1 it also
        /// shows the status, resets the position and enables navigation. Any exception, such as an
        /// unknown id, empties the name and turns the id red. _settingMember is reset in finally on
        /// both paths.
        /// </summary>
        private void MemberIdChangedOneTwoMode(int aId, int aField)
        {
            _settingMember = true;
            try
            {
                using (Member lMember = new Member(_user, aId, true, 0))
                {
                    lMember.FilterByCalendarItem(ScreenItem);
                    if (aField == 1)
                    {
                        txtMember1.Text = lMember.FullName;
                        txtMemberId1.Text = lMember.MemberId.ToString();
                        txtMemberId1.ClearValue(Control.ForegroundProperty);
                        ShowStatus(lMember);
                        txtPosition.Text = string.Empty;
                        btnNext.IsEnabled = true;
                        btnPrevious.IsEnabled = true;
                        _changed = true;
                        // The cancel button appears only for a maximum of one or two items with
                        // immediate visit subtraction.
                        btnCancel1.Visibility = Vis(_group.SubstractVisitImmediate && (GetMaxItems() == 1 || GetMaxItems() == 2));
                    }
                    else
                    {
                        txtMember2.Text = lMember.FullName;
                        txtMemberId2.Text = lMember.MemberId.ToString();
                        txtMemberId2.ClearValue(Control.ForegroundProperty);
                        _changed = true;
                        // Filling field 2 also recomputes the field 1 button with the same rule.
                        btnCancel1.Visibility = Vis(_group.SubstractVisitImmediate && (GetMaxItems() == 1 || GetMaxItems() == 2));
                        btnCancel2.Visibility = Vis(_group.SubstractVisitImmediate && (GetMaxItems() == 1 || GetMaxItems() == 2));
                    }
                }
            }
            catch
            {
                if (aField == 1)
                {
                    txtMember1.Text = string.Empty;
                    txtMemberId1.Foreground = Brushes.Red;
                    txtStatus.Text = string.Empty;
                    statusBox.Background = null;
                }
                else
                {
                    txtMember2.Text = string.Empty;
                    txtMemberId2.Foreground = Brushes.Red;
                }
            }
            finally { _settingMember = false; }
        }

        /// <summary>
        /// Loads only once; the query runs on the thread pool, with club 0 when there is no club.
        /// If it fails, _quickPick stays null, so a later call tries again.
        /// </summary>
        private async void LoadQuickPick()
        {
            if (_quickPick != null) return;
            int lClub = Club?.Id ?? 0;
            try
            {
                _quickPick = await Task.Run(() =>
                {
                    Dictionary<string, int> lMap = new Dictionary<string, int>(System.StringComparer.Ordinal);
                    CheckInDesk lDesk = new CheckInDesk(_user);
                    foreach (Drabezo.TorveNo.DataLayer.DLGeneral.STMEMBERQUICKPICKRow lRow in lDesk.QuickPick(lClub).Rows)
                    {
                        string lName = lRow.IsfullnameNull() ? string.Empty : lRow.fullname;
                        // Empty names are skipped, and for a duplicate name the first member id
                        // read is kept.
                        if (lName.Length == 0 || lMap.ContainsKey(lName)) continue;
                        lMap[lName] = lRow.member_id;
                    }
                    return lMap;
                });
            }
            catch (System.Exception ex) { DebugLog.Warn("activiteit: snelkeuze leden: " + ex.Message, "Activity"); }
        }

        private void SearchMember1_Click(object sender, RoutedEventArgs e)
        {
            int? lId = BarMemberPickWindow.Ask(this, _user);
            // Only a positive picked id is applied.
            if (lId.HasValue && lId.Value > 0) MemberIdChangedOneTwoMode(lId.Value, 1);
        }

        private void SearchMember2_Click(object sender, RoutedEventArgs e)
        {
            int? lId = BarMemberPickWindow.Ask(this, _user);
            if (lId.HasValue && lId.Value > 0) MemberIdChangedOneTwoMode(lId.Value, 2);
        }

        private void ClearMember1_Click(object sender, RoutedEventArgs e)
        {
            if (!AskUnlink(txtMemberId1.Text, txtMember1.Text)) return;
            txtMember1.Clear();
            txtMemberId1.Clear();
        }

        private void ClearMember2_Click(object sender, RoutedEventArgs e)
        {
            if (!AskUnlink(txtMemberId2.Text, txtMember2.Text)) return;
            txtMember2.Clear();
            txtMemberId2.Clear();
        }

        /// <summary>Loskoppelen van een lid met een actieve reservatie eerst laten bevestigen.</summary>
        private bool AskUnlink(string aId, string aName)
        {
            // No confirmation is needed when the id is not numeric or the activity is not stored
            // yet.
            if (!System.Int32.TryParse(aId, out int lId) || !(_item?.Id > 0)) return true;
            // Asks only when _reservations holds an uncancelled reservation for this member; T.Or
            // supplies the fallback text, and {0} becomes the member name.
            if (!(_reservations.Any(r => r.MemberId == lId && !r.Cancelled))) return true;
            return MessageDialog.Ask(this, T.Or("msgUnlinkCancelsReservationAsk",
                "{0} loskoppelen? Zijn reservatie wordt bij het opslaan geannuleerd.").Replace("{0}", aName));
        }

        private void OpenMember1_Click(object sender, RoutedEventArgs e) => OpenMember(txtMemberId1.Text, null);
        private void OpenMember2_Click(object sender, RoutedEventArgs e) => OpenMember(txtMemberId2.Text, null);

        private void OpenMember(string aId, List<int> aList)
        {
            // Requires the AllowMember right; the OpenMemberWindow hook is used when set,
            // otherwise OpenMember.
            if (CurrentEmployee?.AllowMember != true) return;
            if (!int.TryParse(aId, out int lId) || lId <= 0) return;
            if (ShellLinks.OpenMemberWindow != null) ShellLinks.OpenMemberWindow(lId, aList);
            else ShellLinks.OpenMember(lId, aList);
        }

        private void Cancel1_Click(object sender, RoutedEventArgs e) => CancelMember(1);
        private void Cancel2_Click(object sender, RoutedEventArgs e) => CancelMember(2);

        private void CancelMember(int aField)
        {
            TextBox lBox = (aField == 1) ? txtMemberId1 : txtMemberId2;
            // Works only in one- or two-member mode and with a numeric id.
            if ((!_oneMemberMode && !_twoMemberMode) || !int.TryParse(lBox.Text, out int lMemberId)) return;
            Member lMember;
            try
            {
                lMember = new Member(_user, lMemberId, true, 0);
                lMember.FilterByCalendarItem(ScreenItem);
            }
            catch
            {
                // An unknown member gives a warning and leaves the fields untouched.
                MessageDialog.Warn(this, T.Get("msgMemberNotFound", lBox.Text));
                return;
            }

            // Reservatie van dit lid annuleren (eventueel visites of krediet terugstorten).
            try
            {
                // The reservations are refreshed first, and the loop runs over a ToList copy, so
                // changes made by Cancel do not disturb the iteration.
                _item.Reservations.Refresh();
                foreach (Reservation lReservation in _item.Reservations.Items.ToList())
                {
                    if (lReservation.MemberId != lMember.MemberId || lReservation.Cancelled) continue;
                    ReturnModel lModel = lReservation.AskReturnVisitsOrCredit(LanguageId);
                    // A Yes result means there are visits or credit to return; the member's
                    // check-in message is added only when no positive amount was charged.
                    if (lModel.ReturnCode == ReturnCodes.Yes)
                    {
                        string lMessage = (lReservation.AmountCharged is decimal lCharged && lCharged > 0)
                            ? lReservation.Member.FullName + ":" + System.Environment.NewLine + lModel.Message
                            : lReservation.Member.FullName + ":" + System.Environment.NewLine + lReservation.Member.CheckInMessage + System.Environment.NewLine + lModel.Message;
                        if (MessageDialog.Ask(this, T.Get("msgWarning"), lMessage))
                        {
                            // The cancellation is done by staff with a refund always applied, and
                            // any message it returns is shown as a warning.
                            ReturnModel lModel2 = lReservation.Cancel(EmployeeName, ReservationCancelRefundType.AlwaysRefund, true,
                                true, ReservationCancelledBy.Staff);
                            if (!string.IsNullOrEmpty(lModel2.Message)) MessageDialog.Warn(this, lModel2.Message);
                        }
                    }
                    // The reservation is marked cancelled even when the refund question was
                    // declined or not asked; only the first uncancelled reservation of the member is handled.
                    lReservation.Cancelled = true;
                    Touched();
                    break;
                }
            }
            catch (System.Exception ex) { ShowError(ex); }

            // The fields are cleared even when the cancellation above failed, because its
            // exception is caught and shown.
            _settingMember = true;
            try
            {
                if (aField == 1)
                {
                    txtMemberId1.Clear();
                    txtMember1.Clear();
                    // Member 2 moves up only when field 2 holds a numeric id, so field 1 is never
                    // left empty while field 2 is filled.
                    if (_twoMemberMode && int.TryParse(txtMemberId2.Text, out int _))
                    {
                        // Lid 2 wordt lid 1.
                        txtMemberId1.Text = txtMemberId2.Text;
                        txtMember1.Text = txtMember2.Text;
                        txtMemberId2.Clear();
                        txtMember2.Clear();
                    }
                    btnCancel1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtMemberId2.Clear();
                    txtMember2.Clear();
                    btnCancel2.Visibility = Visibility.Collapsed;
                }
            }
            finally { _settingMember = false; }
        }

        #endregion
    }
}
