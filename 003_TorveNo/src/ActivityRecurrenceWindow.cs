/*
 * Shows a modal dialog that takes one calendar activity booked by one member and either books it
 * again on further dates or removes that member's bookings in a period. Open checks its arguments,
 * builds the window and returns Changed after ShowDialog. The day chips, rhythm choice, period
 * pickers and subscription-end box feed UpdateCount, which previews how many dates match, and
 * Model, which packs the same choices into a ReservationRecurrencePostModel for the Reservations
 * calls. Both actions run that call on a worker thread while SetRunning locks the buttons, and
 * _running keeps the window open until the call ends.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>
    /// "Reservatie herhalen" / "Alle reservaties verwijderen": dezelfde activiteit
    /// voor hetzelfde lid op meerdere data inboeken (dagen + ritme + periode), en de
    /// reservaties in een periode in één keer afmelden.
    /// </summary>
    internal sealed class ActivityRecurrenceWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly CalendarItem _item;
        /// <summary>
        /// Stays null when loading the member fails; RepeatAsync and RemoveAllAsync then return at
        /// once, so Model is never built without it.
        /// </summary>
        private readonly Member _member;
        private readonly int _quantity;
        /// <summary>
        /// Null when the member has none or reading it failed; RepeatCard then disables the
        /// subscription-end box.
        /// </summary>
        private readonly DateTime? _subscriptionEnd;
        private readonly RosterUi.DayChips _days = new RosterUi.DayChips();
        /// <summary>
        /// Segment 0 is the weekly label and segment 1 the every-two-weeks label; UpdateCount and
        /// Model both treat SelectedIndex == 1 as the second rhythm.
        /// </summary>
        private readonly SegmentedChoice _rhythm = new SegmentedChoice(T.Or("lblWeeklyCycle", "Elke week"), ClubUtilities.ResolvePlural(T.Or("lblNeoEveryWeeks", "Om de {0} weken"), 2).Replace("{0}", "2"));
        private readonly CheckBox _toSubscriptionEnd = PlannerSeriesUi.Check(T.Or("lblenddatesub", "Tot einde abonnement"));
        private readonly CheckBox _filterOnEmployee = PlannerSeriesUi.Check(string.Empty);
        private readonly DatePicker _from = InvoiceCreateUi.ConfigDatePicker(150);
        private readonly DatePicker _to = InvoiceCreateUi.ConfigDatePicker(150);
        private readonly TextBlock _count = new TextBlock { FontSize = 12.5, TextWrapping = TextWrapping.Wrap };
        private readonly Button _repeat;
        private readonly Button _close;
        private readonly Button _removeAll;
        private readonly Button _stop;
        private readonly PlannerSeriesUi.Progress _progress;
        /// <summary>
        /// Exists only while RepeatAsync runs; StopRun and the Closed handler cancel it, and it is
        /// cleared before being disposed.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// True between the two SetRunning calls; blocks both actions, the Escape key and
        /// OnClosing.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Set while code writes a date picker itself, so the SelectedDateChanged handlers that
        /// this raises return at once instead of re-entering.
        /// </summary>
        private bool _syncingDates;

        /// <summary>True when something was logged (so the caller can refresh).</summary>
        public bool Changed { get; private set; }

        private ActivityRecurrenceWindow(Window aOwner, ConnectedUser aUser, int aMemberId, string aMemberName, int aQuantity, CalendarItem aItem)
        {
            _user = aUser;
            _item = aItem;
            _quantity = aQuantity;

            // The member's current check-in status, shown in the top card.
            string lStatus = "-";
            try
            {
                // Only the CheckInMessage from this call is used, as the status text in the
                // booking card; any failure leaves the text at "-".
                _member = new Member(aUser, aMemberId, false, 0);
                _member.CheckIn(true, 0, null, null, aItem, true, "", null, null, false);
                lStatus = _member.CheckInMessage ?? "-";
            }
            catch (Exception ex)
            {
                DebugLog.Warn("reservatie herhalen: lid: " + ex.Message, "Activity");
            }
            try
            {
                // The null-conditional keeps a failed member load from throwing a second time
                // here.
                _subscriptionEnd = _member?.Subscriptions.LastFutureEndDate();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("reservatie herhalen: einddatum: " + ex.Message, "Activity");
            }

            var lTitle = T.Or("lblRepeatRes", "Reservatie herhalen");
            if (!string.IsNullOrWhiteSpace(aMemberName))
                lTitle += " · " + aMemberName.Trim();
            InvoiceCreateUi.InitConfig(this, aOwner, lTitle, "Sales/event_32.png");

            _repeat = PlannerSeriesUi.Primary(T.Or("btnPlanRepeats", "Herhalingen plannen"), MahApps.Metro.IconPacks.PackIconLucideKind.Repeat);
            _repeat.Click += async (s, e) => await RepeatAsync();
            _close = InvoiceCreateUi.TextButton(T.Or("btnClose", "Sluiten"));
            _close.ToolTip = "Esc";
            _close.Click += (s, e) => Close();
            _removeAll = PlannerSeriesUi.DangerButton(T.Or("btnRemoveAllReservations", "Alle reservaties verwijderen"));
            _removeAll.Click += async (s, e) => await RemoveAllAsync();
            CommandBar = InvoiceCreateUi.CommandBar(new UIElement[] { _repeat, _close, ConfigCode.Sep(), _removeAll });

            _stop = PlannerSeriesUi.StopButton();
            _stop.Click += (s, e) => StopRun();
            _progress = new PlannerSeriesUi.Progress(_stop);

            var lStack = new StackPanel { Width = 580 };
            lStack.Children.Add(BookingCard(lStatus));
            lStack.Children.Add(RepeatCard());
            var lCountBorder = InvoiceCreateUi.Notice(_count);
            lCountBorder.Margin = new Thickness(0, 0, 0, 12);
            lStack.Children.Add(lCountBorder);
            lStack.Children.Add(_progress.Row);
            Content = lStack;

            // Clamps the default To date to the limit for the default From date before the first
            // count is shown.
            ApplyMaxToDate();
            UpdateCount();
            Closed += (s, e) =>
            {
                // Stops a repeat run that is still going when the window closes; errors from
                // cancelling are ignored.
                try { _cts?.Cancel(); } catch { }
                _member?.Dispose();
            };
            PreviewKeyDown += (s, e) =>
            {
                // While a run is busy the key is left unhandled, so Escape cannot close the window
                // in the middle of a call.
                if (e.Key == Key.Escape && !_running)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs after the base template is applied, as the styling needs the templated parts to
            // exist.
            PlannerSeriesUi.GreyBody(this);
        }

        /// <summary>Returns true when something was logged.</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, int aMemberId, string aMemberName, int aQuantity, CalendarItem aItem)
        {
            // Invalid arguments return false without showing a window, the same result as a dialog
            // where nothing changed.
            if (aUser == null || aItem == null || aItem.Id <= 0 || aMemberId <= 0)
                return false;
            var lWindow = new ActivityRecurrenceWindow(aOwner, aUser, aMemberId, aMemberName, aQuantity, aItem);
            lWindow.ShowDialog();
            return lWindow.Changed;
        }

        /// <summary>Kaart met de activiteit, het beginuur, het aantal en de check-in van vandaag.</summary>
        private UIElement BookingCard(string aStatus)
        {
            var lPanel = new StackPanel();
            lPanel.Children.Add(PlannerSeriesUi.Row(T.Or("lblProgram", "Activiteit"), null,
                PlannerSeriesUi.ReadOnly(_item.Description + " · " + _item.StartTime.ToString("ddd dd/MM/yyyy"), 410)));
            var lAntal = new TextBlock { Text = T.Or("lblQuantity", "Aantal"), FontSize = 13, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(24, 0, 12, 0) };
            lAntal.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lPanel.Children.Add(PlannerSeriesUi.Row(T.Or("LBLSTARTHOURBOOKING", "Beginuur"), null,
                PlannerSeriesUi.ReadOnly(_item.StartTime.ToString("HH:mm"), 120), lAntal, PlannerSeriesUi.ReadOnly(_quantity.ToString(), 120)));
            var lStatusBorder = InvoiceCreateUi.Notice(PlannerSeriesUi.BoldPart(T.Or("lblCheckInToday", "Check-in vandaag") + ": {0}", aStatus));
            lStatusBorder.Margin = new Thickness(0, 4, 0, 0);
            lPanel.Children.Add(lStatusBorder);
            return PlannerSeriesUi.Card(T.Or("lblReservation", "Reservatie"), lPanel);
        }

        private UIElement RepeatCard()
        {
            var lPanel = new StackPanel();
            // Preselects only the weekday of the activity being repeated, converted with
            // PlannerSeriesUi.Iso for the chip control.
            _days.Set(new[] { PlannerSeriesUi.Iso(_item.StartTime.DayOfWeek) });
            _days.Changed += UpdateCount;
            lPanel.Children.Add(PlannerSeriesUi.Row(T.Or("lbldays", "Dagen"), null, _days));

            _rhythm.Changed += UpdateCount;
            lPanel.Children.Add(PlannerSeriesUi.Row(T.Or("lblRhythm", "Ritme"), null, _rhythm));

            // Both dates start on the day after the activity, so the default period covers one day
            // and excludes the activity's own date.
            _from.SelectedDate = _item.StartTime.Date.AddDays(1);
            _to.SelectedDate = _item.StartTime.Date.AddDays(1);
            _from.SelectedDateChanged += (s, e) => FromChanged();
            _to.SelectedDateChanged += (s, e) => ToChanged();
            lPanel.Children.Add(PlannerSeriesUi.Row(T.Or("lblPeriod", "Periode"), null,
                _from, PlannerSeriesUi.Muted(T.Or("lbluntil", "Tot").ToLowerInvariant(), new Thickness(10, 0, 10, 0)), _to));

            var lExtra = new StackPanel { Margin = new Thickness(130, 0, 0, 0) };
            var lRow = new StackPanel { Orientation = Orientation.Horizontal, MinHeight = 30 };
            _toSubscriptionEnd.Checked += (s, e) => SubscriptionEndChanged();
            _toSubscriptionEnd.Unchecked += (s, e) => SubscriptionEndChanged();
            lRow.Children.Add(_toSubscriptionEnd);
            // Without a subscription end the box cannot be ticked, and a muted note explains why.
            if (_subscriptionEnd == null)
            {
                _toSubscriptionEnd.IsEnabled = false;
                lRow.Children.Add(PlannerSeriesUi.Muted("(" + T.Or("msgSubNoEndDate", "Dit abonnement heeft geen einddatum.").TrimEnd('.') + ")", new Thickness(8, 0, 0, 0)));
            }
            lExtra.Children.Add(lRow);
            // The employee filter is shown and ticked only for activities with an employee;
            // otherwise it stays unticked and Model sends HasEmployeeFilter false.
            if (_item.HasEmployee)
            {
                _filterOnEmployee.IsChecked = true;
                _filterOnEmployee.Content = T.Or("lblOnlyActivitiesOf", "Enkel activiteiten van {0}").Replace("{0}", _item.Employee?.FullName ?? string.Empty);
                _filterOnEmployee.MinHeight = 30.0;
                lExtra.Children.Add(_filterOnEmployee);
            }
            lPanel.Children.Add(lExtra);
            return PlannerSeriesUi.Card(T.Or("lblRepeat", "Herhalen"), lPanel);
        }

        private void UpdateCount()
        {
            if (_count == null) return;
            var lFrom = FromDate;
            var lTo = ToDate;
            // The preview uses the same upper limit as ApplyMaxToDate, so a To date past
            // Reservations.MaxRepeatUntil(From) is counted only up to that limit.
            var lMax = Reservations.MaxRepeatUntil(lFrom);
            if (lTo > lMax)
                lTo = lMax;
            // Starts one day before From because each loop pass moves forward a day before testing
            // it.
            var lDate = lFrom.AddDays(-1);
            int lCount = 0;
            if ((lTo - lDate).TotalDays >= 0)
            {
                var lWeekly = _rhythm.SelectedIndex == 1;
                int lFrequencyIndex = 0;
                while (lDate.Date < lTo.AddDays(1))
                {
                    lDate = lDate.AddDays(1);
                    lFrequencyIndex++;
                    // With the second rhythm, every seventh step jumps seven days further.
                    // Example: From a Monday to the Monday five weeks later with only Monday on
                    // counts the Mondays at day 0, 14 and 28, gives 3, and stops when the jump
                    // reaches day 41, which is past To.
                    if (lWeekly && lFrequencyIndex == 7)
                    {
                        lDate = lDate.AddDays(7);
                        lFrequencyIndex = 0;
                        if (lDate > lTo)
                            break;
                    }
                    // The second bound stops a date reached by the last step from being counted
                    // when it lies past To.
                    if (PlannerSeriesUi.IsOn(_days, lDate.DayOfWeek) && lDate.Date < lTo.AddDays(1))
                        lCount++;
                }
            }
            // The count fills the {0} in the plural-resolved text.
            PlannerSeriesUi.Fill(_count, ClubUtilities.ResolvePlural(T.Or("lblNDatesInPeriod", "{0} data in deze periode"), lCount), lCount.ToString());
        }

        /// <summary>
        /// With no date picked, From falls back to the day after the activity; both properties drop
        /// the time part.
        /// </summary>
        private DateTime FromDate => (_from.SelectedDate ?? _item.StartTime.Date.AddDays(1)).Date;
        /// <summary>
        /// With no date picked, To falls back to From, which makes a one-day period.
        /// </summary>
        private DateTime ToDate => (_to.SelectedDate ?? FromDate).Date;

        private void FromChanged()
        {
            // Keeps From <= To by moving To up to From; the guard skips the ToChanged call that
            // this write raises.
            if (_syncingDates) return;
            _syncingDates = true;
            try { if (FromDate > ToDate) _to.SelectedDate = FromDate; }
            finally { _syncingDates = false; }
            // From may have moved, so the To limit is applied again before the recount.
            ApplyMaxToDate();
            UpdateCount();
        }

        private void ToChanged()
        {
            if (_syncingDates) return;
            _syncingDates = true;
            // Mirrors FromChanged: a To date before From pulls From back to it.
            try { if (ToDate < FromDate) _from.SelectedDate = ToDate; }
            finally { _syncingDates = false; }
            ApplyMaxToDate();
            UpdateCount();
        }

        private void ApplyMaxToDate()
        {
            var lMax = Reservations.MaxRepeatUntil(FromDate);
            // Dates within the limit are left alone; only a later To date is pulled back to
            // Reservations.MaxRepeatUntil(From).
            if (ToDate <= lMax) return;
            _syncingDates = true;
            try { _to.SelectedDate = lMax; }
            finally { _syncingDates = false; }
        }

        private void SubscriptionEndChanged()
        {
            var lEnd = _toSubscriptionEnd.IsChecked == true;
            // While ticked, the To picker is locked and To follows the subscription end; unticking
            // unlocks it but keeps the date already set.
            _to.IsEnabled = !lEnd;
            if (lEnd && _subscriptionEnd != null)
            {
                var lMax = Reservations.MaxRepeatUntil(FromDate);
                // The subscription end is capped at the same limit as a hand-picked date. This
                // write is not guarded, so ToChanged runs and recounts.
                _to.SelectedDate = _subscriptionEnd.Value.Date > lMax ? lMax : _subscriptionEnd.Value.Date;
            }
        }

        /// <summary>
        /// Reads the controls on the UI thread; callers build it before Task.Run because WPF
        /// controls cannot be read from the worker thread.
        /// </summary>
        private ReservationRecurrencePostModel Model() => new ReservationRecurrencePostModel
        {
            CalendarItemId = _item.Id,
            MemberId = _member.Id,
            From = FromDate,
            To = ToDate,
            Weekly = _rhythm.SelectedIndex == 1,
            HasEmployeeFilter = _filterOnEmployee.IsChecked == true,
            Quantity = _quantity,
            LoggedOnEmployee = _user.CurrentEmployee,
            DayOfWeek = new System.Collections.Generic.List<CustomDayWeekModel>
                {
                    Day(DayOfWeek.Monday), Day(DayOfWeek.Tuesday), Day(DayOfWeek.Wednesday),
                    Day(DayOfWeek.Thursday), Day(DayOfWeek.Friday), Day(DayOfWeek.Saturday), Day(DayOfWeek.Sunday)
                }
        };

        /// <summary>
        /// Key is the System.DayOfWeek number, so Monday gives 1 and Sunday gives 0, while the list
        /// lists Monday to Sunday.
        /// </summary>
        private CustomDayWeekModel Day(DayOfWeek aDay) => new CustomDayWeekModel { Key = (int)aDay, Value = PlannerSeriesUi.IsOn(_days, aDay) };

        /// <summary>
        /// Counts the period with both ends included: From the 3rd to the 5th gives (5 - 2) = 3. It
        /// is negative only when To is earlier than the day before From.
        /// </summary>
        private int NumberOfDays() => (int)Math.Round((ToDate - FromDate.AddDays(-1)).TotalDays);

        private void SetRunning(bool aRunning, int aMaximum, bool aCanStop)
        {
            _running = aRunning;
            _repeat.IsEnabled = !aRunning;
            _removeAll.IsEnabled = !aRunning;
            _close.IsEnabled = !aRunning;
            _progress.Set(aRunning, aMaximum, aCanStop);
            // The override applies to the whole application until it is reset here with null.
            Mouse.OverrideCursor = aRunning ? Cursors.Wait : null;
        }

        /// <summary>Plant de herhalingen van dezelfde activiteit voor hetzelfde lid, met voortgang.</summary>
        private async Task RepeatAsync()
        {
            // A run needs a loaded member and a logged-on employee, which Model sends as
            // LoggedOnEmployee.
            if (_running || _member == null || _user.CurrentEmployee == null) return;
            var lDays = NumberOfDays();
            if (lDays < 0) return;
            var lModel = Model();
            var lUser = _user;
            // The progress bar gets lDays + 1 as its maximum and the stop button is enabled.
            SetRunning(true, lDays + 1, true);
            _cts = new CancellationTokenSource();
            var lToken = _cts.Token;
            // Created on the UI thread, so Report calls from the worker are passed back to that
            // thread before the bar is updated.
            IProgress<int> lProgress = new Progress<int>(v => _progress.Report(v));
            ReturnModel lResult;
            try
            {
                lResult = await Task.Run(() => new Reservations(lUser).RepeatNew(lModel, v => lProgress.Report(v), lToken));
                // Set as soon as RepeatNew returns, even when its result carries an error code, so
                // the caller refreshes.
                Changed = true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("reservatie herhalen: " + ex, "Activity");
                // Any exception, including one caused by cancelling, becomes an error result and
                // is shown as a warning below.
                lResult = new ReturnModel(ex.Message, ReturnCodes.Error);
            }
            finally
            {
                // The field is cleared before the source is disposed, so a later Stop click or
                // window close finds null and does not use a disposed source.
                var lCts = _cts;
                _cts = null;
                lCts?.Dispose();
                SetRunning(false, 0, false);
            }
            // A null result shows nothing; an OK result shows its message only when it has one.
            if (lResult == null) return;
            if (lResult.ReturnCode == ReturnCodes.OK)
            {
                if (!string.IsNullOrEmpty(lResult.Message))
                    MessageDialog.Info(this, lResult.Message);
            }
            else
                MessageDialog.Warn(this, lResult.Message);
        }

        /// <summary>Verwijdert de reservaties voor deze activiteit/lid op de gekozen
        /// dagen/ritme binnen de periode, na de gebruikelijke bevestiging.</summary>
        private async Task RemoveAllAsync()
        {
            if (_running || _member == null) return;
            // Nothing is read or deleted unless the user confirms first.
            if (!MessageDialog.Ask(this, T.Get("msgAskDeleteAllReservations"))) return;
            var lDays = NumberOfDays();
            if (lDays < 0) return;
            var lModel = Model();
            var lUser = _user;

            // Loaded on the UI thread before the work starts; with no result, the follow-up
            // question is skipped and false is passed on.
            var lCurrent = new Reservations(lUser).GetRecurrenceReservations(lModel);
            // The question returns null for cancel, or true or false for its choice, which is
            // passed on as the last argument of the delete call.
            bool? lReturnVisits = lCurrent == null ? false : ReservationDeleteQuestion.Ask(this, lUser, lCurrent);
            if (lReturnVisits == null)
                return; // annuleren in de vraag: niets verwijderen.

            var lBy = lUser.CurrentEmployee?.FullName;
            // Deleting has no progress maximum and cannot be stopped.
            SetRunning(true, 0, false);
            try
            {
                var lResult = await Task.Run(() => new Reservations(lUser).DeleteAllRecurrenceReservations(lModel, lBy, ReservationDeleteSource.Desktop, lReturnVisits.Value));
                // Set before the result is checked, so a failed delete also asks the caller to
                // refresh.
                Changed = true;
                if (lResult != null && lResult.ReturnCode != ReturnCodes.OK)
                {
                    // On failure the window stays open with the buttons enabled again, so the user
                    // can change the period and retry.
                    SetRunning(false, 0, false);
                    MessageDialog.Warn(this, lResult.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("reservaties herhalen verwijderen: " + ex, "Activity");
                SetRunning(false, 0, false);
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // Running must be cleared first, because OnClosing cancels any close while a run is
            // busy.
            SetRunning(false, 0, false);
            Close();
        }

        private void StopRun()
        {
            // Disabling the button keeps the cancel request from being sent twice; the rest of the
            // run ends in RepeatAsync.
            _stop.IsEnabled = false;
            try { _cts?.Cancel(); }
            catch (ObjectDisposedException) { }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Also stops the title-bar close and Alt+F4 while an action is busy, so its results
            // are never shown after the window is gone.
            if (_running)
                e.Cancel = true;
            base.OnClosing(e);
        }
    }
}
