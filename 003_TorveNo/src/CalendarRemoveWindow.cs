/*
 * A modal dialog that removes occurrences of one or more calendar items in one pass, filtered by a
 * date range, chosen weekdays, optionally one start time, and optionally only occurrences with
 * nothing booked. Filter changes call Validate, which decides whether the remove button is
 * enabled, and ScheduleCount, which restarts a debounce timer; when the timer fires, CountAsync
 * previews the matches on a worker thread and shows the total in a notice. The remove button runs
 * RemoveAllAsync, which asks for confirmation and then calls RemoveAll for each item in turn off
 * the UI thread while a progress row advances. The _running flag ties both paths together: while
 * it is set, Escape, closing and a second click are ignored. Open is the entry point and returns
 * Saved.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TorveNo
{
    /// <summary>
    /// Verwijder MEERDERE programma's in één keer, met periode, dagen,
    /// eventueel op een uur, en 'enkel lege activiteiten'.
    /// </summary>
    internal sealed class CalendarRemoveWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// Never empty and free of nulls, because Open filters and checks the list first, so
        /// _items[0] is safely used as the reference item throughout.
        /// </summary>
        private readonly List<CalendarItem> _items;
        private readonly DatePicker _from = InvoiceCreateUi.ConfigDatePicker(150);
        private readonly DatePicker _to = InvoiceCreateUi.ConfigDatePicker(150);
        private readonly CheckBox _chkTime = InvoiceCreateUi.Switch(false);
        private readonly TextBox _time = PlannerSeriesUi.TimeBox(80);
        /// <summary>
        /// Time and period error notes start out hidden or shown according to Validate, which
        /// toggles them on every change.
        /// </summary>
        private readonly TextBlock _timeError = InvoiceCreateUi.Note(PlannerSeriesUi.TimeFormatMessage, 12);
        private readonly TextBlock _periodError = InvoiceCreateUi.Note(T.Or("msgEndAfterStart", "Tot moet na Van liggen."), 12);
        private readonly RosterUi.DayChips _days = new RosterUi.DayChips();
        private readonly CheckBox _onlyEmpty = InvoiceCreateUi.Switch(false);
        private readonly TextBlock _count = new TextBlock { FontSize = 12.5, TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Assigned in the constructor only after SelectionCard has built and hooked the filter
        /// controls, so ScheduleCount returns early while this is still null.
        /// </summary>
        private readonly Border _countNotice;
        private readonly PlannerSeriesUi.Progress _progress = new PlannerSeriesUi.Progress(null);
        /// <summary>
        /// Each change restarts this timer, so a count runs only after 400 ms without further
        /// edits; the Tick handler stops it so it fires once per burst.
        /// </summary>
        private readonly DispatcherTimer _countTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };
        private readonly Button _remove;
        private readonly Button _cancel;
        /// <summary>
        /// Belongs to the latest count only; each new count replaces it, and a finishing count
        /// compares by reference to decide whether its result is still wanted.
        /// </summary>
        private System.Threading.CancellationTokenSource _countCts;
        /// <summary>
        /// True only while RemoveAllAsync is deleting; it keeps the remove button disabled and
        /// blocks Escape, closing and re-entry.
        /// </summary>
        private bool _running;

        /// <summary>
        /// Becomes true as soon as any single RemoveAll call returns without throwing, even if
        /// other items fail afterwards.
        /// </summary>
        public bool Saved { get; private set; }

        private CalendarRemoveWindow(Window aOwner, ConnectedUser aUser, List<CalendarItem> aItems)
        {
            _user = aUser;
            _items = aItems;

            InvoiceCreateUi.InitConfig(this, aOwner, T.Or("ttlCalendarRemove", "Activiteiten verwijderen"),
                "Search/remove_event32.png");

            _remove = PlannerSeriesUi.RedPrimary(T.Or("btndelete", "Verwijderen"));
            _remove.Click += async (s, e) => await RemoveAllAsync();
            _cancel = InvoiceCreateUi.TextButton(T.Or("btnNeoCancel", "Annuleren"));
            _cancel.ToolTip = "Esc";
            _cancel.Click += (s, e) => Close();
            CommandBar = InvoiceCreateUi.CommandBar(new UIElement[] { _remove, _cancel });

            StackPanel aBody = new StackPanel { Width = 560 };
            aBody.Children.Add(SelectionCard());
            _countNotice = InvoiceCreateUi.Notice(_count, true);
            _countNotice.Margin = new Thickness(0, 0, 0, 12);
            _countNotice.Padding = new Thickness(12, 6, 12, 6);
            _countNotice.Visibility = Visibility.Collapsed;
            aBody.Children.Add(_countNotice);
            aBody.Children.Add(_progress.Row);
            Content = aBody;

            // Stopping first turns the repeating DispatcherTimer into a one-shot; ScheduleCount
            // starts it again on the next change.
            _countTimer.Tick += async (s, e) => { _countTimer.Stop(); await CountAsync(); };

            // Sets the initial button and error state, then queues a first count for the default
            // filters.
            Validate();
            ScheduleCount();

            // Cancels a pending or running count so its worker stops at its next per-item check
            // after the window is gone.
            Closed += (s, e) =>
            {
                _countTimer.Stop();
                try { _countCts?.Cancel(); }
                catch { }
            };
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape && !_running)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PlannerSeriesUi.GreyBody(this);
        }

        /// Opent het venster; <c>false</c> bij annuleren, leeg of zonder gebruiker.
        public static bool Open(Window aOwner, ConnectedUser aUser, List<CalendarItem> aItems)
        {
            // Nulls are dropped and a null list becomes empty; for example [a, null, b] becomes
            // [a, b], while [null] becomes empty and Open returns false without showing the
            // window.
            List<CalendarItem> aList = aItems == null ? new List<CalendarItem>()
                : new List<CalendarItem>(aItems.Where(i => i != null));
            if (aUser == null || aList.Count == 0) return false;

            CalendarRemoveWindow aWindow = new CalendarRemoveWindow(aOwner, aUser, aList);
            aWindow.ShowDialog();
            return aWindow.Saved;
        }

        private UIElement SelectionCard()
        {
            StackPanel aBody = new StackPanel();

            // The first item supplies all defaults: the period starts on its date, ends on the
            // same date one year later, and the time box holds its start time.
            CalendarItem aFirst = _items[0];
            // With one item the box shows its description; with three items the plural-resolved
            // pattern gets {0} = first description and {1} = 2.
            TextBox aProgram = PlannerSeriesUi.ReadOnly(
                _items.Count == 1
                    ? aFirst.Description
                    : ClubUtilities.ResolvePlural(T.Or("lblAndNOthers", "{0} (en {1} andere)"), _items.Count - 1)
                        .Replace("{0}", aFirst.Description ?? string.Empty).Replace("{1}", (_items.Count - 1).ToString()),
                390);
            // The tooltip lists every selected item with its weekday abbreviation and start time,
            // one per line.
            if (_items.Count > 1)
                aProgram.ToolTip = string.Join(Environment.NewLine,
                    _items.Select(i => i.Description + " " + i.StartTime.ToString("ddd HH:mm")));
            aBody.Children.Add(Tight(PlannerSeriesUi.Row(T.Or("lblProgram", "Activiteit"), null, aProgram)));

            _from.SelectedDate = aFirst.StartTime.Date;
            _to.SelectedDate = aFirst.StartTime.Date.AddYears(1);
            _from.SelectedDateChanged += (s, e) => { Validate(); ScheduleCount(); };
            _to.SelectedDateChanged += (s, e) => { Validate(); ScheduleCount(); };
            aBody.Children.Add(Tight(PlannerSeriesUi.Row(
                T.Or("lblPeriod", "Periode"), null,
                _from, PlannerSeriesUi.Muted(T.Or("lbluntil", "Tot").ToLowerInvariant(), new Thickness(6, 0, 6, 0)), _to)));
            _periodError.SetResourceReference(TextBlock.ForegroundProperty, "ChipRedText");
            _periodError.Margin = new Thickness(130, -4, 0, 6);
            aBody.Children.Add(_periodError);

            // Preselects the distinct weekdays of all items; items on Monday and Thursday
            // preselect exactly those two chips.
            _days.Set(_items.Select(i => PlannerSeriesUi.Iso(i.StartTime.DayOfWeek)).Distinct());
            _days.Changed += () => { Validate(); ScheduleCount(); };
            aBody.Children.Add(Tight(PlannerSeriesUi.Row(T.Or("lbldays", "Dagen"), null, _days)));

            _chkTime.Content = T.Or("lblOnlyAt", "Enkel om");
            _chkTime.MinWidth = 118;
            _time.Text = aFirst.StartTime.ToString("HH:mm");
            SearchBulkUi.Enables(_chkTime, _time);
            _chkTime.Checked += (s, e) => { Validate(); ScheduleCount(); };
            _chkTime.Unchecked += (s, e) => { Validate(); ScheduleCount(); };
            _time.TextChanged += (s, e) => { Validate(); ScheduleCount(); };
            StackPanel aChk = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            aChk.Children.Add(_chkTime);
            TextBlock aChkHint = InvoiceCreateUi.Note(T.Or("lblOnlyAtHint", "uit = alle beginuren"), 11.5);
            aChkHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
            aChkHint.Margin = new Thickness(38, -1, 0, 0);
            aChk.Children.Add(aChkHint);
            Grid aTimeRow = new Grid { MinHeight = 40, Margin = new Thickness(0, 0, 0, 2) };
            aTimeRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(130) });
            aTimeRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            aTimeRow.Children.Add(aChk);
            StackPanel aTv = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            _time.HorizontalAlignment = HorizontalAlignment.Left;
            aTv.Children.Add(_time);
            _timeError.SetResourceReference(TextBlock.ForegroundProperty, "ChipRedText");
            _timeError.Margin = new Thickness(0, 3, 0, 0);
            aTv.Children.Add(_timeError);
            Grid.SetColumn(aTv, 1);
            aTimeRow.Children.Add(aTv);
            aBody.Children.Add(aTimeRow);

            _onlyEmpty.Content = T.Or("lblOnlyEmptyActivities", "Enkel lege activiteiten");
            _onlyEmpty.Margin = new Thickness(0, 2, 0, 0);
            // This switch only reschedules the count, since it cannot make the form invalid and so
            // needs no Validate.
            _onlyEmpty.Checked += (s, e) => ScheduleCount();
            _onlyEmpty.Unchecked += (s, e) => ScheduleCount();
            aBody.Children.Add(_onlyEmpty);

            Border aCard = PlannerSeriesUi.Card(T.Or("lblSelection", "Selectie"), aBody);
            aCard.Padding = new Thickness(16, 14, 16, 10);
            return aCard;
        }

        /// Rij zoals <see cref="PlannerSeriesUi.Row"/>, kompakter.
        private static Grid Tight(Grid aRow)
        {
            aRow.MinHeight = 36;
            aRow.Margin = new Thickness(0, 0, 0, 4);
            return aRow;
        }

        /// <summary>
        /// A cleared From falls back to the first item's date, and a cleared To falls back to
        /// FromDate, giving a one-day period.
        /// </summary>
        private DateTime FromDate => (_from.SelectedDate ?? _items[0].StartTime.Date).Date;
        private DateTime ToDate => (_to.SelectedDate ?? FromDate).Date;
        /// <summary>
        /// Equal dates are valid, so a single-day period is allowed.
        /// </summary>
        private bool PeriodValid => FromDate <= ToDate;

        /// Het gekozen beginuur, of <c>null</c> als geen uur gekozen is;
        /// <c>false</c> als het uur niet juist is.
        private bool TryChosenTime(out DateTime? aTime)
        {
            // Returns true with null when the time filter is off, and false only when it is on and
            // the text does not parse.
            aTime = null;
            if (_chkTime.IsChecked != true) return true;
            if (!PlannerSeriesUi.TryTime(_time.Text, out TimeSpan aSpan)) return false;
            // The parsed time of day is anchored to the first item's date; 18:30 becomes that date
            // at 18:30.
            aTime = _items[0].StartTime.Date.Add(aSpan);
            return true;
        }

        private void Validate()
        {
            bool aTimeOk = TryChosenTime(out _);
            // Tag holds true while the control is invalid and null otherwise, alongside the
            // visible error note.
            _time.Tag = aTimeOk ? null : (object)true;
            _timeError.Visibility = aTimeOk ? Visibility.Collapsed : Visibility.Visible;
            bool aPeriodOk = PeriodValid;
            _to.Tag = aPeriodOk ? null : (object)true;
            _periodError.Visibility = aPeriodOk ? Visibility.Collapsed : Visibility.Visible;
            bool aDaysOk = _days.Selected.Count > 0;
            // The button needs a valid time, a valid period, at least one day, and no removal in
            // progress.
            _remove.IsEnabled = !_running && aTimeOk && aPeriodOk && aDaysOk;
        }

        /// Telt opnieuw na een korte pauze.
        private void ScheduleCount()
        {
            if (_countNotice == null) return;
            _countTimer.Stop();
            _countTimer.Start();
        }

        /// Telt de activiteiten die verwijderd zullen worden.
        private async System.Threading.Tasks.Task CountAsync()
        {
            // The previous count is cancelled even when the new inputs are invalid, so an outdated
            // total never appears.
            try { _countCts?.Cancel(); }
            catch { }

            if (!PeriodValid || !TryChosenTime(out DateTime? aTime) || _days.Selected.Count == 0)
            {
                _countNotice.Visibility = Visibility.Collapsed;
                return;
            }

            // All control values are read here on the UI thread, because the worker below must not
            // touch WPF controls.
            System.Threading.CancellationTokenSource aCts = _countCts = new System.Threading.CancellationTokenSource();
            DateTime aFrom = FromDate;
            DateTime aTo = ToDate;
            bool aMonday = Day(DayOfWeek.Monday);
            bool aTuesday = Day(DayOfWeek.Tuesday);
            bool aWednesday = Day(DayOfWeek.Wednesday);
            bool aThursday = Day(DayOfWeek.Thursday);
            bool aFriday = Day(DayOfWeek.Friday);
            bool aSaturday = Day(DayOfWeek.Saturday);
            bool aSunday = Day(DayOfWeek.Sunday);
            bool aOnlyEmpty = _onlyEmpty.IsChecked == true;
            // Per programma: één activiteit per tekst, medewerker en lokaal.
            List<CalendarItem> aWalks = _items
                .GroupBy(i => (Description: i.Description ?? string.Empty, EmployeeId: i.EmployeeId ?? 0, i.RoomId))
                .Select(g => g.OrderBy(i => i.StartTime).First())
                .ToList();

            _countNotice.Visibility = Visibility.Visible;
            // The ellipsis stands in for the number while the count runs.
            PlannerSeriesUi.Fill(_count, T.Or("lblNActivitiesWillBeRemoved", "{0} activiteiten worden verwijderd"), "…");
            int aCount;
            try
            {
                aCount = await System.Threading.Tasks.Task.Run(() =>
                {
                    int aResult = 0;
                    foreach (CalendarItem aItem in aWalks)
                    {
                        // -1 marks a cancelled count so the caller can discard it.
                        if (aCts.IsCancellationRequested) return -1;
                        List<CalendarItemOccurrencePreview> aRows = aItem.RemoveAllPreview(aFrom, aTo,
                            aMonday, aTuesday, aWednesday, aThursday, aFriday, aSaturday, aSunday, aTime);
                        // With only-empty on, only preview rows whose Booked is 0 are counted.
                        aResult += aOnlyEmpty ? aRows.Count(o => o.Booked == 0) : aRows.Count;
                    }
                    return aResult;
                });
            }
            catch (Exception x)
            {
                DebugLog.Warn("planner: verwijder alle: telling: " + x.Message, "Planner");
                // The notice is hidden only if no newer count has replaced this one.
                if (ReferenceEquals(_countCts, aCts)) _countNotice.Visibility = Visibility.Collapsed;
                return;
            }
            // A cancelled or superseded count leaves the notice to the newer count.
            if (aCount < 0 || !ReferenceEquals(_countCts, aCts)) return;

            PlannerSeriesUi.Fill(_count,
                ClubUtilities.ResolvePlural(T.Or("lblNActivitiesWillBeRemoved", "{0} activiteiten worden verwijderd"), aCount) +
                ". " + T.Or("msgCannotBeUndone", "Dit kan niet ongedaan gemaakt worden."),
                aCount.ToString());
        }

        /// Is deze dag gekozen?
        private bool Day(DayOfWeek aDay)
        {
            return PlannerSeriesUi.IsOn(_days, aDay);
        }

        /// Verwijdert de reeks van elke gekozen activiteit, één voor één, en
        /// laat tussendoor het venster bijwerken.
        private async System.Threading.Tasks.Task RemoveAllAsync()
        {
            // Validate runs again so a button that was enabled on stale state cannot start a
            // removal.
            if (_running) return;
            Validate();
            if (!_remove.IsEnabled) return;

            DateTime aFromDate = FromDate;
            DateTime aToDate = ToDate;
            if (!TryChosenTime(out DateTime? aTime))
            {
                _time.Focus();
                return;
            }
            // Several items are described as a count plus a plural label, one item by its
            // description.
            string aWhat = _items.Count > 1
                ? _items.Count + " " + ClubUtilities.ResolvePlural(T.Get("lblCalendarItems"), _items.Count)
                : _items[0].Description;
            // Stops here without changing anything if the user declines.
            if (!MessageDialog.Ask(this, T.Get("msgAskRemoveAllProgramsFrom",
                    aWhat, aFromDate.ToLongDateString(), ""), null)) return;
            bool aMonday = Day(DayOfWeek.Monday);
            bool aTuesday = Day(DayOfWeek.Tuesday);
            bool aWednesday = Day(DayOfWeek.Wednesday);
            bool aThursday = Day(DayOfWeek.Thursday);
            bool aFriday = Day(DayOfWeek.Friday);
            bool aSaturday = Day(DayOfWeek.Saturday);
            bool aSunday = Day(DayOfWeek.Sunday);
            bool aOnlyEmpty = _onlyEmpty.IsChecked == true;

            // From here the window is locked: no recount, no cancel, no Escape or close, and a
            // wait cursor.
            _running = true;
            _countTimer.Stop();
            try { _countCts?.Cancel(); }
            catch { }
            _remove.IsEnabled = false;
            _cancel.IsEnabled = false;
            // The progress row is used only when there is more than one item.
            _progress.Set(_items.Count > 1, _items.Count, false);
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            List<string> aErrors = new List<string>();
            // The current employee's name is passed to RemoveAll and may be null when there is no
            // current employee.
            string aBy = _user.CurrentEmployee?.FullName;
            try
            {
                // Removal walks every selected item, not the grouped representatives used for the
                // count.
                foreach (CalendarItem aCurrent in _items)
                {
                    // Yielding at background priority lets the window repaint the progress before
                    // each item.
                    await Dispatcher.Yield(DispatcherPriority.Background);
                    try
                    {
                        await System.Threading.Tasks.Task.Run(() =>
                            aCurrent.RemoveAll(aFromDate, aToDate, aMonday, aTuesday, aWednesday, aThursday,
                                aFriday, aSaturday, aSunday, aTime, aOnlyEmpty, aBy));
                        Saved = true;
                    }
                    catch (Exception x)
                    {
                        DebugLog.Warn("planner: verwijder alle: " + x, "Planner");
                        // A failing item is logged and recorded, and the loop continues with the
                        // next one.
                        aErrors.Add(aCurrent.Description + ": " + x.Message);
                    }
                    _progress.Step();
                }
            }
            finally
            {
                // The finally block unlocks the window even if something outside the per-item
                // catch throws.
                System.Windows.Input.Mouse.OverrideCursor = null;
                _running = false;
                _cancel.IsEnabled = true;
                _progress.Set(false, 0, false);
                Validate();
            }

            // On any failure the window stays open with up to 20 error lines and recounts what is
            // left.
            if (aErrors.Count > 0)
            {
                MessageDialog.Warn(this, string.Join(Environment.NewLine, aErrors.Take(20)));
                ScheduleCount();
                return;
            }
            // Closes only when every item was removed without an error.
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Blocks every close attempt, including the title bar button, while removal runs.
            if (_running) e.Cancel = true;
            base.OnClosing(e);
        }
    }
}
