/*
 * Builds a modal dialog that repeats one roster entry, together with its breaks, over a date range
 * using one of four patterns, previews how many copies would result, and saves them. Any change to
 * the pattern, the week count or the end date calls Preview. Preview rebuilds the series through
 * Plans and asks the schedule factory for a count with conflicts skipped. Save rebuilds the same
 * series, lets the user choose how to treat clashes with existing rows, and then adds the shifts.
 * Run opens the dialog and returns whether a save went through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>
    /// Shift herhalen — copies a shift, breaks included, on weekdays, weekly, every N weeks or
    /// monthly, up to a chosen date.
    /// </summary>
    internal sealed class RepeatShiftWindow : RosterDialog
    {
        private readonly EmployeeRosterView _view;
        private readonly RosterEntry _entry;
        private readonly RadioButton _weekdays, _weekly, _everyN, _monthly;
        private readonly TextBox _n = RosterUi.TextField("2");
        private readonly DatePicker _until;
        private readonly TextBlock _sumTitle, _sumText;
        /// <summary>
        /// Set only inside Save after AddShifts returns. Run hands this value back to its caller.
        /// </summary>
        private bool _saved;

        private RepeatShiftWindow(Window aOwner, EmployeeRosterView aView, RosterEntry e)
            : base(aOwner, T.Or("BTNREPEATPLANNING", "Herhalen") + " · " + aView.RosterData_Name(e.EmployeeId), 480, 520)
        {
            _view = aView;
            _entry = e;
            // Save sets DialogResult only on success, so an empty series or a cancelled conflict
            // choice leaves this dialog open.
            AddPrimary(T.Or("btnAdd", "Toevoegen"), (s, ev) => Save());
            AddCancel();

            AddRow(RosterUi.Muted(e.Day.ToString("dddd dd/MM/yyyy") + " · " + e.Title, 12.5), 14);

            StackPanel choices = new StackPanel();
            _weekdays = Radio(choices, T.Or("lbldailyweekdays", "Dagelijks, enkel weekdagen"));
            _weekly = Radio(choices, T.Or("lbleveryweek", "Elke week"));
            // "om de" + number field + "weken" on the SAME line.
            StackPanel every = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
            _everyN = new RadioButton { Content = T.Or("lbleveryn", "Om de"), GroupName = "rep", VerticalContentAlignment = VerticalAlignment.Center };
            // This button is not built through Radio, so it needs its own Checked hook to refresh
            // the preview.
            _everyN.Checked += (s, ev) => Preview();
            every.Children.Add(_everyN);
            _n.Width = 44;
            _n.Margin = new Thickness(6, 0, 6, 0);
            InputFilter.SetMode(_n, InputFilterMode.Digits);
            // Typing a number also selects the "every N weeks" option, so a typed value is never
            // silently ignored.
            _n.TextChanged += (s, ev) => { _everyN.IsChecked = true; Preview(); };
            every.Children.Add(_n);
            every.Children.Add(RosterUi.Label(T.Or("lblweeks", "weken"), 12.5, false, "CardGridText"));
            choices.Children.Add(every);
            _monthly = Radio(choices, T.Or("lblmonthlysameweekday", "Maandelijks (zelfde weekdag)"));
            AddRow(choices, 14);
            // Up to which date; the series counts from the day itself.
            _until = RosterUi.DateBox(e.Day.AddMonths(1), 160);
            _until.SelectedDateChanged += (s, ev) => Preview();
            AddRow(Field(T.Or("lbluntil", "Tot"), _until), 14);

            AddRow(RosterUi.Summary(out _sumTitle, out _sumText));

            // Runs after the summary exists, so this Checked event produces the first preview.
            _weekly.IsChecked = true;
            SizeToContent = SizeToContent.Height;
        }

        private RadioButton Radio(Panel aPanel, string aText)
        {
            // The shared GroupName "rep" makes this option mutually exclusive with the other
            // three, including the every-N button.
            RadioButton r = new RadioButton { Content = aText, GroupName = "rep", Margin = new Thickness(0, 4, 0, 0), VerticalContentAlignment = VerticalAlignment.Center };
            r.Checked += (s, e) => Preview();
            aPanel.Children.Add(r);
            return r;
        }

        public static bool Run(Window aOwner, EmployeeRosterView aView, RosterEntry e)
        {
            // Plans reads _entry.Block.Bookable, so an entry without a Block gets no dialog and
            // counts as not saved.
            if (e?.Block == null)
            {
                return false;
            }
            RepeatShiftWindow window = new RepeatShiftWindow(aOwner, aView, e);
            window.ShowDialog();
            return window._saved;
        }

        /// <summary>All of the series, as unsaved days — what the counter and the conflict box count.</summary>
        private List<DatedPlanModel> Plans()
        {
            // A single-day template keyed by the entry's ISO day. RepeatDatedPlans spreads it over
            // the series.
            DayPlanModel day = new DayPlanModel { Days = { RosterFormat.IsoDay(_entry.Day) } };
            // Times are stored relative to _entry.Day. For example, a 09:00–17:30 entry becomes
            // Start 9h and End 17h30.
            day.Blocks.Add(new DayPlanBlockModel
            {
                IsMemo = _entry.Kind == RosterKind.Memo,
                IsBreak = _entry.Kind == RosterKind.OrphanBreak,
                Start = _entry.Start - _entry.Day,
                End = _entry.End - _entry.Day,
                Memo = _entry.Memo,
                Bookable = _entry.Block.Bookable
            });
            // The whole shift — breaks along with it.
            foreach (StaffShiftBlockModel lBreak in _entry.Breaks)
            {
                // Each break becomes its own break block with the same day-relative offsets.
                day.Blocks.Add(new DayPlanBlockModel
                {
                    IsBreak = true,
                    Start = lBreak.Start - _entry.Day,
                    End = lBreak.End - _entry.Day
                });
            }
            AddShiftsModel m = new AddShiftsModel
            {
                EmployeeId = _entry.EmployeeId,
                OwnerId = _view.ClubId,
                WeekMonday = RosterFormat.MondayOf(_entry.Day),
                DayPlans = { day }
            };
            // With no date picked, the series ends on the entry's own day, and the filter below
            // then leaves it empty.
            DateTime lUntil = _until.SelectedDate ?? _entry.Day;
            List<DatedPlanModel> all;
            if (_weekdays.IsChecked == true)
            {
                all = StaffScheduleFactory.RepeatDatedPlans(m, ShiftRepeatKind.WeekdaysDaily, 1, lUntil);
            }
            else if (_monthly.IsChecked == true)
            {
                all = StaffScheduleFactory.RepeatDatedPlans(m, ShiftRepeatKind.MonthlySameWeekday, 1, lUntil);
            }
            else
            {
                // Covers both "every week" (1) and "every N weeks". N is clamped to 1..52, so "0"
                // becomes 1 and "60" becomes 52. Unparsable text falls back to 1.
                int lWeeks = _everyN.IsChecked == true && int.TryParse(_n.Text, out int n) ? Math.Max(1, Math.Min(52, n)) : 1;
                all = StaffScheduleFactory.RepeatDatedPlans(m, ShiftRepeatKind.EveryNWeeks, lWeeks, lUntil);
            }
            // Drops the entry's own day and anything earlier, because that day already holds the
            // original.
            return all.Where(p => p.Date > _entry.Day).ToList();
        }

        private void Preview()
        {
            if (_sumTitle == null || _until == null)
            {
                return;
            }
            try
            {
                // Passes true as the final argument where Save passes false, and uses Skip as the
                // conflict mode so the counts report skipped days.
                AddShiftsResult r = _view.User.StaffScheduleFactory.AddShifts(_entry.EmployeeId, _view.ClubId, Plans(), AddShiftsConflictMode.Skip, _view.MyName, true, true);
                int n = r.ShiftsAdded + r.MemosAdded;
                // The plural form is chosen from n, then {0} is filled with n.
                _sumTitle.Text = ClubUtilities.ResolvePlural(T.Or("lblnrepeats", "{0} keer herhalen"), n).Replace("{0}", n.ToString());
                List<string> lParts = new List<string>();
                if (r.ConflictDaysSkipped > 0)
                {
                    lParts.Add(ClubUtilities.ResolvePlural(T.Or("lblnconflictskipped", "{0} conflicterende dagen overgeslagen"), r.ConflictDaysSkipped).Replace("{0}", r.ConflictDaysSkipped.ToString()));
                }
                if (r.AbsenceDaysSkipped > 0)
                {
                    lParts.Add(ClubUtilities.ResolvePlural(T.Or("lblndaysleaveskipped", "{0} dagen verlof overgeslagen"), r.AbsenceDaysSkipped).Replace("{0}", r.AbsenceDaysSkipped.ToString()));
                }
                // Becomes empty when nothing was skipped, which clears text left by an earlier
                // preview.
                _sumText.Text = string.Join(" · ", lParts);
            }
            catch (Exception ex)
            {
                // A failing preview is only logged, and the summary keeps its previous text.
                DebugLog.Warn("rooster: herhalen: " + ex.Message, "Roster");
            }
        }

        private void Save()
        {
            try
            {
                List<DatedPlanModel> plans = Plans();
                // Nothing to add; the dialog stays open so the user can change the choice.
                if (plans.Count == 0)
                {
                    return;
                }
                // Every day of the series is checked against what ALREADY runs — before a single
                // row goes in; the user chooses how conflicts are handled.
                StaffScheduleFactory schedules = _view.User.StaffScheduleFactory;
                // Conflicts are found against existing rows before anything is written. A null
                // answer means the user backed out.
                AddShiftsConflictMode? lMode = ShiftConflictWindow.Ask(this, schedules.FindConflicts(_entry.EmployeeId, plans), _view.RosterData_Name(_entry.EmployeeId));
                if (lMode == null)
                {
                    return;
                }
                AddShiftsResult r = schedules.AddShifts(_entry.EmployeeId, _view.ClubId, plans, lMode.Value, _view.MyName, true, false);
                _saved = true;
                // Closes the ShowDialog call in Run.
                DialogResult = true;
                _view.ShowAddResult(r, true);
            }
            catch (Exception ex)
            {
                // Any error, including one from FindConflicts or AddShifts, is passed to Fail with
                // the action name.
                Fail(ex, "herhalen");
            }
        }
    }
}
