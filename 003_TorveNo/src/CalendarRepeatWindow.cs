/*
 * A WPF dialog that repeats a selection of planner activities by a chosen rhythm, up to an end
 * date or a maximum count. The constructor builds the cards (selection line, rhythm, until, log
 * and progress), and every radio toggle and end-date change runs SetButtons to keep the enabled
 * states in step. A click on the repeat button runs StartPlannerAsync. It validates the inputs,
 * builds a type code, checks the whole series for coach clashes off the UI thread, then reloads
 * and repeats each item in turn, logging one result per item. If the shared report gathers issues,
 * AskUndoAsync offers to delete the written reservations. While the run is busy, the _running flag
 * blocks re-entry, closing and Escape.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static TorveNo.SearchBulkUi;

namespace TorveNo
{
    /// <summary>
    /// Repeats planner activities.
    ///
    /// Repeats the selected activities by a rhythm — daily, weekly, monthly, yearly, or until a chosen
    /// time (<i>Recurrence</i>) — up to an end date or a maximum number of repeats.
    /// Copying reservations too is handled by <see cref="CalendarItem.Repeat"/>.
    ///
    /// The end date is a <see cref="DateTime"/>; only the <i>Till</i> mode carries a time, which
    /// <c>Repeat</c> reads off the end date.
    /// </summary>
    sealed class CalendarRepeatWindow : ConfigWindow
    {
        /// <summary>
        /// Supplies the clock for the end-date check in SetButtons and the current employee, and is
        /// captured into locals before being handed to background work.
        /// </summary>
        readonly ConnectedUser _user;
        /// <summary>
        /// Never null after construction. The constructor is private and only ForPlanner calls it,
        /// with a non-empty list, which matters because SameWeekdayHint and UntilCard read
        /// _items[0].
        /// </summary>
        readonly List<CalendarItem> _items;
        readonly CheckBox _inclReservations = InvoiceCreateUi.Switch(false);

        /// <summary>
        /// All rhythm radios come from Choice and share one GroupName, so checking one unchecks the
        /// others.
        /// </summary>
        readonly RadioButton _daily = Choice("lblDayly", "Dagelijks");
        readonly CheckBox _weekdaysOnly = PlannerSeriesUi.Check(T.Or("ChkWeekdaysOnly", "Enkel weekdagen"));
        readonly RadioButton _weekly = Choice("lblWeekly", "Wekelijks");
        /// <summary>
        /// Weeks between repeats; it is only read and range-checked (1 to 52) when the weekly mode
        /// applies.
        /// </summary>
        readonly TextBox _weeks = PlannerSeriesUi.NumberBox(56);
        readonly RadioButton _monthly = Choice("lblMonthly", "Maandelijks");
        readonly RadioButton _monthlyWeekday = Choice("lblmonthlysameweekday",
            "Maandelijks (zelfde weekdag)");
        readonly RadioButton _yearly = Choice("lblYearly", "Jaarlijks");
        readonly RadioButton _recurrence = Choice("lblrecurrence", "Opeenvolgend");
        /// <summary>
        /// Its Tag is set to true when the text fails to parse as a time, and cleared on any edit
        /// or on a later valid parse.
        /// </summary>
        readonly TextBox _toTime = PlannerSeriesUi.TimeBox(70);
        readonly DatePicker _endDate = InvoiceCreateUi.ConfigDatePicker(160);
        /// <summary>
        /// When unchecked, the run passes 0 as the maximum instead of reading _max.
        /// </summary>
        readonly CheckBox _chkMax = InvoiceCreateUi.Switch(false);
        readonly TextBox _max = PlannerSeriesUi.NumberBox(70);

        /// <summary>
        /// Holds one TextBlock per logged line, appended in order by Log.
        /// </summary>
        readonly StackPanel _log = new StackPanel();
        readonly ScrollViewer _logScroll = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            MinHeight = 60,
            MaxHeight = 200,
            Focusable = false
        };
        /// <summary>
        /// Placeholder shown until the first Log call hides it.
        /// </summary>
        readonly TextBlock _logEmpty = InvoiceCreateUi.Note(T.Or("lblRepeatLogEmpty", "Nog niets herhaald."), 12);

        readonly Button _repeat;
        readonly Button _close;
        readonly Button _stop;
        readonly PlannerSeriesUi.Progress _progress;
        readonly Border _resultCard;
        /// <summary>
        /// True from SetRunning(true) to SetRunning(false); it disables the buttons and cancels
        /// closing and Escape in between.
        /// </summary>
        bool _running;
        /// <summary>
        /// Set only by the Stop button, reset at each start, and checked before each item, so the
        /// item already being repeated still finishes.
        /// </summary>
        bool _cancelled;

        /// <summary>True when something was actually repeated.</summary>
        public bool Saved { get; private set; }

        CalendarRepeatWindow(Window aOwner, ConnectedUser aUser, string aTitle, List<CalendarItem> aItems,
            CalendarGroup aGroup)
        {
            _user = aUser;
            // A null list becomes empty rather than failing here.
            _items = aItems ?? new List<CalendarItem>();

            InvoiceCreateUi.InitConfig(this, aOwner, aTitle, "SubscriptionMaintain/recur.png");

            _repeat = PlannerSeriesUi.Primary(T.Or("btnPlanRepeats", "Herhalingen plannen"),
                MahApps.Metro.IconPacks.PackIconLucideKind.Repeat2);
            // RepeatAsync returns at once if a run is already busy, so double clicks start only
            // one run.
            _repeat.Click += async (s, e) => await RepeatAsync();

            _close = InvoiceCreateUi.TextButton(T.Or("btnClose", "Sluiten"));
            _close.ToolTip = "Esc";
            _close.Click += (s, e) => Close();
            CommandBar = InvoiceCreateUi.CommandBar(new UIElement[] { _repeat, _close });

            _stop = PlannerSeriesUi.StopButton();
            // Stop only raises the flag and disables itself; the loop in StartPlannerAsync breaks
            // before the next item.
            _stop.Click += (s, e) => { _cancelled = true; _stop.IsEnabled = false; };
            _progress = new PlannerSeriesUi.Progress(_stop);

            StackPanel lPanel = new StackPanel { Width = 600 };
            lPanel.Children.Add(SelectionLine());
            lPanel.Children.Add(RhythmCard(aGroup));
            lPanel.Children.Add(UntilCard());
            _logEmpty.Margin = new Thickness(2, 0, 0, 4);
            lPanel.Children.Add(_logEmpty);
            // The result card stays collapsed until Log first writes to it.
            lPanel.Children.Add(_resultCard = ResultCard());
            _resultCard.Visibility = Visibility.Collapsed;
            lPanel.Children.Add(_progress.Row);
            Content = lPanel;

            // Weekly is checked before the Checked handlers are attached, so the explicit
            // SetButtons call below sets the initial enabled states.
            _weekly.IsChecked = true;
            foreach (RadioButton lButton in new[] { _daily, _weekly, _monthly, _monthlyWeekday, _yearly, _recurrence })
            {
                lButton.Checked += (s, e) => SetButtons();
                lButton.Unchecked += (s, e) => SetButtons();
            }
            SetButtons();

            // Together with OnClosing, this refuses to close the window while a run is busy.
            Closing += (s, e) => { if (_running) e.Cancel = true; };
            PreviewKeyDown += (s, e) =>
            {
                // Escape closes the window only when idle; during a run the key is left unhandled.
                if (e.Key == Key.Escape && !_running)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        /// <summary>Grey body + footer for the whole card, the shape the other Planner cards wear.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PlannerSeriesUi.GreyBody(this);
        }

        /// <summary>
        /// Entry point from the Planner.
        /// <paramref name="aGroup"/> supplies the default closing time.
        /// </summary>
        public static bool ForPlanner(Window aOwner, ConnectedUser aUser, CalendarGroup aGroup,
            List<CalendarItem> aItems)
        {
            // Keeps only non-null items with a positive Id, since each item is reloaded by Id
            // during the run and the clash check.
            List<CalendarItem> lItems = aItems?.Where(i => i != null && i.Id > 0).ToList() ?? new List<CalendarItem>();
            // Without a user or any usable item, no window is shown and false is returned.
            if (aUser == null || lItems.Count == 0) { return false; }

            var lWindow = new CalendarRepeatWindow(aOwner, aUser,
                T.Or("ttlCalendarRecurrenceForm", "Activiteiten herhalen"), lItems, aGroup);
            lWindow.ShowDialog();
            // True once at least one item's Repeat returned without an exception.
            return lWindow.Saved;
        }

        static RadioButton Choice(string aKey, string aFallback)
        {
            // The shared GroupName "calendarrepeat" is what makes the six modes mutually
            // exclusive.
            RadioButton lButton = new RadioButton
            {
                Content = T.Or(aKey, aFallback),
                GroupName = "calendarrepeat",
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                MinWidth = 120,
                FontSize = 13
            };
            lButton.SetResourceReference(Control.ForegroundProperty, "CardGridText");
            return lButton;
        }

        /// <summary>The selection: how many activities, and a peek at what's in them.</summary>
        UIElement SelectionLine()
        {
            // With one item, its description is the title. Otherwise the plural-resolved count
            // text is used with {0} filled in, e.g. 3 items gives "3 activiteiten geselecteerd"
            // with the fallback.
            string lTitle = _items.Count == 1
                ? _items[0].Description
                : ClubUtilities.ResolvePlural(T.Or("lblNActivitiesSelected", "{0} activiteiten geselecteerd"),
                    _items.Count).Replace("{0}", _items.Count.ToString());
            // Lists at most 12 items as day and time, adding " …" beyond that, so 15 items show 12
            // entries and an ellipsis. A single item omits its description here, since the title
            // already shows it.
            string lNames = string.Join(" · ", _items.Take(12).Select(i =>
                (_items.Count == 1 ? string.Empty : i.Description + " ") + i.StartTime.ToString("ddd HH:mm")))
                + (_items.Count > 12 ? " …" : string.Empty);

            var lLine = new TextBlock { FontSize = 13, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(2, 0, 0, 12) };
            lLine.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lLine.Inlines.Add(new Run(lTitle) { FontWeight = FontWeights.SemiBold });
            Run lSep = new Run("  ·  " + lNames);
            lSep.SetResourceReference(TextElement.ForegroundProperty, "CardGridHeaderText");
            lLine.Inlines.Add(lSep);
            return lLine;
        }

        UIElement RhythmCard(CalendarGroup aGroup)
        {
            StackPanel lPanel = new StackPanel();

            _weekdaysOnly.Margin = new Thickness(16, 0, 0, 0);
            lPanel.Children.Add(Line(_daily, _weekdaysOnly));

            _weeks.Text = "1";
            lPanel.Children.Add(Line(_weekly,
                PlannerSeriesUi.Muted(T.Or("lblEvery", "Elke").ToLowerInvariant(), new Thickness(8, 0, 10, 0)),
                _weeks,
                PlannerSeriesUi.Muted(T.Or("lblweeks", "Weken").ToLowerInvariant(), new Thickness(8, 0, 0, 0))));

            lPanel.Children.Add(Line(_monthly));           // "Maandelijks" is complete on its own
            lPanel.Children.Add(Line(_monthlyWeekday, SameWeekdayHint()));
            lPanel.Children.Add(Line(_yearly));            // "Jaarlijks" is complete on its own

            // Default till the selected group's closing hour.
            int h = 22, m = 0;
            // Any exception reading the group's stop time leaves the 22:00 default in place.
            try
            {
                if (aGroup != null) { h = aGroup.StopHour; m = aGroup.StopMinute; }
            }
            catch { }

            // Formats the closing time as hours and minutes, e.g. 18 and 30 become "18:30".
            _toTime.Text = new TimeSpan(h, m, 0).ToString(@"hh\:mm");
            // Editing the time clears the invalid-time flag set by StartPlannerAsync.
            _toTime.TextChanged += (s, e) => _toTime.Tag = null;
            lPanel.Children.Add(Line(_recurrence,
                PlannerSeriesUi.Muted(T.Or("lbluntil", "Tot").ToLowerInvariant(), new Thickness(8, 0, 10, 0)),
                _toTime));

            return PlannerSeriesUi.Card(T.Or("lblRhythm", "Ritme"), lPanel);
        }

        /// <summary>
        /// Hint beside "Maandelijks (zelfde weekdag)": which week of the month the activities are in,
        /// by their actual date. Null when the selection isn't one single week-and-weekday.
        /// </summary>
        UIElement SameWeekdayHint()
        {
            DateTime lFirst = _items[0].StartTime;
            // Integer division maps days 1–7 to 0, 8–14 to 1, up to 29–31 to 4; day 15 gives 14 /
            // 7 = 2, the third week.
            int lNth = (lFirst.Day - 1) / 7;   // which week of the month: first through fifth

            // Every item must fall on the same weekday and in the same week of the month.
            // Otherwise null is returned, and Line drops it, so no hint appears.
            bool lUniform = _items.All(i => i.StartTime.DayOfWeek == lFirst.DayOfWeek
                && (i.StartTime.Day - 1) / 7 == lNth);
            if (lUniform == false) { return null; }

            // One message per ordinal, since the ordinal sits mid-sentence.
            string[] lKeys = { "msgEveryFirstWeekdayOfMonth", "msgEverySecondWeekdayOfMonth",
                "msgEveryThirdWeekdayOfMonth", "msgEveryFourthWeekdayOfMonth", "msgEveryFifthWeekdayOfMonth" };
            string[] lFallbacks = { "elke eerste {0} van de maand", "elke tweede {0} van de maand",
                "elke derde {0} van de maand", "elke vierde {0} van de maand", "elke vijfde {0} van de maand" };

            // lNth is always 0 to 4, matching the five keys and fallbacks; {0} becomes the full
            // weekday name of the first item.
            return PlannerSeriesUi.Muted(T.Or(lKeys[lNth], lFallbacks[lNth]).Replace("{0}", lFirst.ToString("dddd")),
                new Thickness(8, 0, 0, 0));
        }

        /// <summary>
        /// Null parts are skipped, which lets callers pass an optional element such as the weekday
        /// hint.
        /// </summary>
        static StackPanel Line(params UIElement[] aParts)
        {
            StackPanel lLine = new StackPanel { Orientation = Orientation.Horizontal, MinHeight = 31 };
            foreach (UIElement lPart in aParts)
            {
                if (lPart != null) { lLine.Children.Add(lPart); }
            }
            return lLine;
        }

        UIElement UntilCard()
        {
            StackPanel lPanel = new StackPanel();

            // The end date defaults to the day after the first item's start date.
            DateTime lMinEnd = _items[0].StartTime.Date.AddDays(1);
            _endDate.SelectedDate = lMinEnd;
            _endDate.DisplayDate = lMinEnd;
            // A new end date re-evaluates whether the repeat button may be enabled.
            _endDate.SelectedDateChanged += (s, e) => SetButtons();
            Grid lEndRow = PlannerSeriesUi.Row(T.Or("lblEndDate", "Einddatum"), null, _endDate);
            lEndRow.MinHeight = 34;
            lEndRow.Margin = new Thickness(0, 0, 0, 2);
            lPanel.Children.Add(lEndRow);

            _chkMax.Content = T.Or("lblmaxnumber", "Max. aantal");
            _chkMax.MinWidth = 150;
            _max.Text = "1";
            _max.Margin = new Thickness(12, 0, 0, 0);
            Enables(_chkMax, _max);
            lPanel.Children.Add(Line(_chkMax, _max));

            // Reservation counts are summed across items; an item whose reservations fail to load
            // is logged and left out of the count.
            int lReservations = 0;
            foreach (CalendarItem lItem in _items)
            {
                try { lReservations += lItem.Reservations.Count; }
                catch (Exception iEx) { DebugLog.Warn("herhalen: reservaties: " + iEx.Message, "Planner"); }
            }
            // Two lines: the switch and how many reservations it concerns.
            StackPanel lInclPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            TextBlock lInclTitle = new TextBlock
            {
                Text = T.Or("lblCopyReservationsToo", "Reservaties mee kopiëren"),
                FontSize = 13,
                TextWrapping = TextWrapping.Wrap
            };
            lInclTitle.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lInclPanel.Children.Add(lInclTitle);
            lInclPanel.Children.Add(InvoiceCreateUi.Note(
                ClubUtilities.ResolvePlural(T.Or("lblNReservationsInSelection", "{0} reservaties in de selectie"),
                    lReservations)
                    .Replace("{0}", lReservations.ToString()), 12));
            _inclReservations.Content = lInclPanel;
            _inclReservations.IsEnabled = lReservations > 0;   // only with reservations present
            _inclReservations.Margin = new Thickness(0, 2, 0, 0);
            lPanel.Children.Add(_inclReservations);

            return PlannerSeriesUi.Card(T.Or("lbluntil", "Tot"), lPanel);
        }

        Border ResultCard()
        {
            _logEmpty.FontStyle = FontStyles.Italic;
            _logScroll.Content = _log;
            return PlannerSeriesUi.Card(T.Or("lblresult", "Resultaat"), _logScroll);
        }

        /// <summary>
        /// The first call reveals the result card and hides the placeholder. aBrush is a resource
        /// key, defaulting to CardGridText.
        /// </summary>
        void Log(string aText, string aBrush = null)
        {
            _logEmpty.Visibility = Visibility.Collapsed;
            _resultCard.Visibility = Visibility.Visible;
            TextBlock lLine = new TextBlock
            {
                Text = aText ?? string.Empty,
                FontFamily = new FontFamily("Consolas"),
                FontSize = 12.5,
                TextWrapping = TextWrapping.Wrap
            };
            lLine.SetResourceReference(TextBlock.ForegroundProperty, aBrush ?? "CardGridText");
            _log.Children.Add(lLine);
            _logScroll.ScrollToEnd();
        }

        /// <summary>
        /// Falls back to the displayed month date when nothing is selected, and always drops the
        /// time part.
        /// </summary>
        DateTime EndDate => (_endDate.SelectedDate ?? _endDate.DisplayDate).Date;

        void SetButtons()
        {
            // The weekdays-only switch is shown only in daily mode.
            _weekdaysOnly.Visibility = _daily.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

            _weeks.IsEnabled = _weekly.IsChecked == true;

            // Recurrence disables the end date and enables the time instead.
            bool lTill = _recurrence.IsChecked == true;
            _endDate.IsEnabled = lTill == false;
            _toTime.IsEnabled = lTill;

            if (_repeat != null)
            {
                // Enabled only when idle and either the end date lies after today by the user's
                // clock or Till mode is on. For example, with today as the end date only Till mode
                // allows a run.
                _repeat.IsEnabled = !_running && ((EndDate > _user.Now.Date) || lTill);
                // The primary style is kept while running, even though the button is then
                // disabled.
                _repeat.SetResourceReference(FrameworkElement.StyleProperty,
                    _repeat.IsEnabled || _running ? "ConfigPrimary" : "ConfigButton");
            }
            if (_close != null) { _close.IsEnabled = !_running; }
        }

        /// <summary>
        /// Sets the flag, resets cancellation on start, sizes the progress bar to aMaximum,
        /// switches the wait cursor and refreshes all button states.
        /// </summary>
        void SetRunning(bool aRunning, int aMaximum)
        {
            _running = aRunning;
            if (aRunning) { _cancelled = false; }
            _progress.Set(aRunning, aMaximum, aRunning);

            System.Windows.Input.Mouse.OverrideCursor = aRunning ? Cursors.Wait : null;
            SetButtons();
        }

        async Task RepeatAsync()
        {
            if (_running) { return; }
            await StartPlannerAsync();
        }

        async Task StartPlannerAsync()
        {
            decimal lWeeks = 1;
            decimal lMax = 0;
            bool lTill = _recurrence.IsChecked == true;   // mode "Opeenvolgend": till a chosen time
            TimeSpan lTillTime = TimeSpan.Zero;

            // An unparsable Till time marks and focuses the box, warns, and stops before anything
            // is checked or written.
            if (lTill && !PlannerSeriesUi.TryTime(_toTime.Text, out lTillTime))
            {
                _toTime.Tag = true;
                _toTime.Focus();
                MessageDialog.Warn(this, PlannerSeriesUi.TimeFormatMessage);
                return;
            }
            _toTime.Tag = null;

            string lType;
            // Weekly applies only when neither daily nor Till is chosen and the weekly radio is
            // checked.
            bool lWeekly = _daily.IsChecked != true && lTill == false && _weekly.IsChecked == true;
            if (lWeekly && TryNumber(this, _weeks, 1, 52, 0, out lWeeks) == false) { return; }
            // Either failed number check ends the run before any clash check or repeat.
            if (_chkMax.IsChecked == true && TryNumber(this, _max, 1, 999, 0, out lMax) == false) { return; }

            // Type codes, chosen in priority order: "DAY" or "WEEKDAY", "RECUR", the week count
            // plus "WEEK" (e.g. 2 weeks gives "2WEEK"), "MONTH", "MONTHWEEKDAY", and "YEAR" as the
            // fallback.
            if (_daily.IsChecked == true) { lType = _weekdaysOnly.IsChecked == true ? "WEEKDAY" : "DAY"; }
            else if (lTill) { lType = "RECUR"; }
            else if (lWeekly) { lType = ((int)lWeeks) + "WEEK"; }
            else if (_monthly.IsChecked == true) { lType = "MONTH"; }
            else if (_monthlyWeekday.IsChecked == true) { lType = "MONTHWEEKDAY"; }
            else { lType = "YEAR"; }   // Yearly

            // Recurrence carries its time on the end date, the rest carry the date.
            DateTime lEndDate = EndDate;
            // Only Till carries a time: an end date of 12 June with 21:30 becomes 12 June 21:30;
            // other modes keep midnight.
            if (lTill) { lEndDate = lEndDate.AddHours(lTillTime.Hours).AddMinutes(lTillTime.Minutes); }

            // 0 means no maximum was chosen.
            int lMaximum = _chkMax.IsChecked == true ? (int)lMax : 0;
            bool lIncl = _inclReservations.IsChecked == true;
            Employee lEmployee = _user.CurrentEmployee;
            ConnectedUser lUser = _user;
            CoachClashMode lCoachMode = CoachClashMode.Refuse;

            // Only Ids cross to the background check, which loads its own copy of each item.
            List<int> lIds = _items.Select(i => i.Id).ToList();

            // The whole series is checked for coach clashes off the UI thread, before a single
            // repeat is made.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            string lClashMessage;
            try
            {
                // The clash check runs on the thread pool; the finally resets the wait cursor
                // whether or not it throws.
                lClashMessage = await Task.Run(() => CoachClashQuestion(lUser, lIds, lType, lEndDate, lMaximum));
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            // Null means no clash dates were found. Otherwise the user picks a mode, and Refuse
            // ends the run before any repeat is made.
            if (lClashMessage != null)
            {
                lCoachMode = CoachClashPrompt.Ask(this, _user, lClashMessage, true);
                if (lCoachMode == CoachClashMode.Refuse) { return; }
            }

            SetRunning(true, _items.Count);
            // The override is disposed in the finally, so it ends even if the loop throws.
            IDisposable lOverride = CoachDoubleBooking.Override(lEmployee, lCoachMode);
            // One report is shared by every item's Repeat and read after the run for the undo
            // prompt.
            RepeatReservationReport lReport = new RepeatReservationReport();
            try
            {
                // One activity at a time, each a step of the progress bar; results land in the
                // Result card.
                foreach (CalendarItem lSelected in _items)
                {
                    // Cancellation is checked before each item, so the remaining items are not
                    // touched.
                    if (_cancelled) { break; }
                    // Yielding at background priority lets the log and progress bar repaint
                    // between items.
                    await Dispatcher.Yield(System.Windows.Threading.DispatcherPriority.Background);

                    try
                    {
                        int lId = lSelected.Id;
                        // Each item is reloaded by Id on the thread pool, so Repeat works on
                        // freshly loaded data rather than the selection objects.
                        CalendarItem lItem = await Task.Run(() => new CalendarItem(lUser, lId));

                        // An item with zero or negative duration is skipped with an orange line.
                        // It needs its own Step because continue bypasses the Step after the try.
                        if (lItem.StartTime >= lItem.StopTime)
                        {
                            Log(lItem.Description + ": " + T.Or("lblRepeatSkippedNoDuration", "duur 0 min — overgeslagen"),
                                "ChipOrangeText");
                            _progress.Step();
                            continue;
                        }

                        Log(lItem.Description + ":");
                        ReturnModel lReturn = await Task.Run(() =>
                            lItem.Repeat(lType, lEndDate, lIncl, lEmployee, lMaximum, null, default, lReport));

                        Log(lReturn?.Message ?? string.Empty);
                        // Set after any Repeat call that returns, whatever its message says.
                        Saved = true;
                    }
                    catch (Exception iEx)
                    {
                        DebugLog.Warn("planner: herhalen: " + iEx, "Planner");
                        Log(lSelected.Description + ": " + iEx.Message, "ChipRedText");
                    }
                    _progress.Step();
                }

            }
            finally
            {
                lOverride.Dispose();
                SetRunning(false, 0);
            }

            // Runs only after the progress and cursor are reset, so the undo prompt appears once
            // the run has ended.
            if (lReport.HasIssues)
            {
                await AskUndoAsync(lUser, lEmployee, lReport);
            }
        }

        /// <summary>
        /// Shows the issues with the reservations a repeat wrote and, on request, deletes those
        /// reservations again, optionally with the items left empty afterwards.
        /// </summary>
        async Task AskUndoAsync(ConnectedUser aUser, Employee aEmployee, RepeatReservationReport aReport)
        {
            var lCheck = new RepeatReservationCheck(aUser);
            // The option to delete items as well is offered only when some items would be left
            // without reservations.
            bool lOffersItems = aReport.EmptyAfterUndo.Count > 0;
            int lAnswer = MessageDialog.AskAnswers(this, lCheck.Title(aReport),
                string.Join(Environment.NewLine, lCheck.Lines(aReport)),
                lOffersItems ? lCheck.DeleteWithItemsText : lCheck.DeleteText,
                lOffersItems ? lCheck.DeleteText : null,
                lCheck.KeepText);
            // Answer 0 keeps everything; any other answer deletes the reported reservations.
            if (lAnswer == 0) { return; }

            // Items are deleted too only when that option was offered and answer 1 was chosen.
            bool lDeleteItems = lOffersItems && lAnswer == 1;
            List<int> lIds = aReport.ReservationIds;

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                ReturnModel lReturn = await Task.Run(() => lCheck.Undo(lIds, lDeleteItems, aEmployee,
                    ReservationDeleteSource.Desktop));
                // A successful undo logs in the default colour; any other return code logs in red.
                Log(lReturn.Message, lReturn.ReturnCode == ReturnCodes.Success ? null : "ChipRedText");
            }
            catch (Exception iEx)
            {
                DebugLog.Warn("planner: herhalen ongedaan maken: " + iEx, "Planner");
                Log(iEx.Message, "ChipRedText");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Mirrors the run's rules: each item is reloaded and zero-duration items are skipped.
        /// Missing-teaching counts are summed, every clash start date is collected, and the first
        /// clash found is kept as a sample. A message is returned only when at least one clash date
        /// exists, even if the missing count is above zero.
        /// </summary>
        static string CoachClashQuestion(ConnectedUser aUser, List<int> aIds, string aType, DateTime aEndDate,
            int aMax)
        {
            int lMissing = 0;
            var lDates = new List<DateTime>();
            CoachClash lSample = null;
            foreach (int lId in aIds)
            {
                var lItem = new CalendarItem(aUser, lId);
                if (lItem.StartTime >= lItem.StopTime) { continue; }

                var (lMissingTeaching, lClashes) = lItem.RepeatCoachClashes(aType, aEndDate, aMax);
                lMissing += lMissingTeaching;
                lDates.AddRange(lClashes.Select(c => c.Item1.Start));
                // ??= keeps the sample from the first item that had clashes; later items cannot
                // replace it.
                lSample ??= lClashes.Count > 0 ? lClashes[0].Item2 : null;
            }
            return lDates.Count > 0 ? new CoachDoubleBooking(aUser)
                .SeriesRefusal(lMissing, lDates, lSample).Message : null;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Duplicates the Closing handler's rule, so both paths refuse to close during a run.
            if (_running) { e.Cancel = true; }
            base.OnClosing(e);
        }
    }
}
