/*
 * A modal WPF dialog gathers an employee, a starting week, day plans for that week and a repeat
 * pattern, and expands them into dated plans for the staff schedule. Every input change goes
 * through Later, which restarts a 350 ms timer, so UpdateSummary runs once after a burst of edits
 * rather than on every keystroke. UpdateSummary calls AddShifts with KeepBoth and a last argument
 * of true to fill the summary and enable the add button. Save builds the same dated list, asks
 * ShiftConflictWindow how to treat days that already have shifts, and then calls AddShifts with
 * that mode and a last argument of false. Run shows the dialog and reports whether Save got that
 * far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  /// <summary>
  /// Venster om shifts toe te voegen: medewerker, startweek, dagplannen en een herhalingspatroon,
  /// met vooraf een samenvatting van wat er gepland wordt.
  /// </summary>
  internal sealed class AddShiftWindow : RosterDialog
  {
    private readonly EmployeeRosterView _view;
    /// <summary>
    /// Editor for the start week's day plans; its ToModels output is the template that DatedPlans
    /// repeats.
    /// </summary>
    private readonly DayPlanEditor _plans = new DayPlanEditor(true, true);
    private readonly DatePicker _week;
    private readonly ComboBox _emp = RosterUi.Combo(double.NaN);

    // Voorgedefinieerde herhalingspatronen; de uitgebreide keuze staat achter de link.
    private readonly ComboBox _repeat = RosterUi.Combo(220);
    /// <summary>
    /// Extended pattern choices, shown only while the "more patterns" entry (tag 0) is selected in
    /// _repeat.
    /// </summary>
    private readonly StackPanel _more = new StackPanel { Visibility = Visibility.Collapsed, Margin = new Thickness(0, 8, 0, 0) };
    private RadioButton _rWeekdays, _rEveryWeek, _rEveryN, _rMonthly;
    /// <summary>
    /// Interval for the "every N weeks" pattern; DatedPlans clamps it to 1 to 52.
    /// </summary>
    private readonly TextBox _everyN = RosterUi.TextField("2");
    private readonly DatePicker _until;

    private readonly TextBlock _sumTitle, _sumText;
    private readonly Button _ok;
    /// <summary>
    /// Debounce timer: restarted by Later, and its tick stops it before running UpdateSummary once.
    /// </summary>
    private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(350) };
    /// <summary>
    /// Set only after AddShifts succeeds in Save; Run returns it after the dialog closes.
    /// </summary>
    private bool _saved;

    /// <summary>
    /// Builds every control, selects sensible defaults and hooks each input to Later; the first
    /// summary is computed on Loaded, once the controls exist.
    /// </summary>
    private AddShiftWindow(Window aOwner, EmployeeRosterView aView, int aEmp, DateTime aDay,
      TimeSpan? aFrom, TimeSpan? aTo, bool aWholeWeek)
      : base(aOwner, T.Or("lbladdshift", "Shift toevoegen"), 720, 820)
    {
      _view = aView;
      _ok = AddPrimary(T.Or("btnAdd", "Toevoegen"), delegate { Save(); });
      AddCancel();
      foreach (RosterPerson p in aView.People)
      {
        _emp.Items.Add(new ComboBoxItem { Content = p.Name, Tag = p.Id });
      }
      // Picks the person whose Id matches aEmp, falling back to the first person; with no people
      // nothing is selected and EmpId stays 0.
      _emp.SelectedItem = _emp.Items.Cast<ComboBoxItem>().FirstOrDefault(i => (int)i.Tag == aEmp)
        ?? _emp.Items.Cast<ComboBoxItem>().FirstOrDefault();
      _emp.SelectionChanged += delegate { Later(); };

      _week = RosterUi.DateBox(RosterFormat.MondayOf(aDay), 170);
      // Assigning the Monday fires this handler again, and that second pass finds a Monday and
      // only calls Later.
      _week.SelectedDateChanged += delegate
      {
        // een gekozen dag midden in de week wordt naar de maandag gezet
        if (_week.SelectedDate is DateTime d && d.DayOfWeek != DayOfWeek.Monday)
          _week.SelectedDate = RosterFormat.MondayOf(d);
        Later();
      };
      AddRow(RosterDialog.Columns(
        Tuple.Create<UIElement, double>(RosterDialog.Field(T.Or("lblEmployee", "Medewerker"), _emp), 2.6),
        Tuple.Create<UIElement, double>(RosterDialog.Field(T.Or("lblweekfrom", "Week vanaf"), _week), 1)), 14);

      // Standaard: met opgegeven tijden de gekozen dag met die tijden (afgerond), anders de hele
      // werkweek of de gekozen dag van 9 tot 17 uur.
      if (aFrom.HasValue && aTo.HasValue && aTo.Value > aFrom.Value)
        _plans.SetDefault(new[] { RosterFormat.IsoDay(aDay) }, Snap(aFrom.Value), Snap(aTo.Value));
      else
        _plans.SetDefault(aWholeWeek ? new[] { 1, 2, 3, 4, 5 } : new[] { RosterFormat.IsoDay(aDay) },
          TimeSpan.FromHours(9), TimeSpan.FromHours(17));
      // Any change to the day plans schedules a new summary.
      _plans.Changed += Later;
      AddRow(_plans, 6);

      // Herhalen: voorgedefinieerde aantallen weken als keuzelijst, met een link naar meer patronen.
      var repeat = new StackPanel();
      repeat.Children.Add(RosterUi.FieldLabel(T.Or("BTNREPEATPLANNING", "Herhalen")));
      var row = new StackPanel { Orientation = Orientation.Horizontal };
      // Presets become combo items whose Tag holds the number of weeks, with -1 meaning until the
      // end of the year.
      foreach (int n in Presets)
      {
        // The label depends on the preset: 1 gives the single-week text, a negative value the
        // end-of-year text, anything else the plural weeks text with the count filled in.
        string txt = n == 1 ? T.Or("lblonlythisweek", "Enkel deze week")
                    : n < 0 ? T.Or("lbluntilendofyear", "Tot einde jaar")
                    : ClubUtilities.ResolvePlural(T.Or("lblnweeks", "{0} weken"), n).Replace("{0}", n.ToString());
        _repeat.Items.Add(new ComboBoxItem { Content = txt, Tag = n });
      }
      // Tag 0 is the sentinel for the extended patterns; SelectedPreset returns it, and DatedPlans
      // then reads the radio buttons and the until date.
      _repeat.Items.Add(new ComboBoxItem { Content = T.Or("lblmorepatterns", "Meer patronen"), Tag = 0 });
      _repeat.SelectedIndex = 0;
      // Shows or hides the extended panel to match the preset and schedules a new summary.
      _repeat.SelectionChanged += delegate { _more.Visibility = SelectedPreset == 0 ? Visibility.Visible : Visibility.Collapsed; Later(); };
      row.Children.Add(_repeat);
      var presets = RosterUi.Muted(T.Or("lblrepeatpresets", "Enkel deze week · 2 · 4 · 8 · 13 weken · tot einde jaar"), 12);
      presets.Margin = new Thickness(10, 0, 6, 0);
      row.Children.Add(presets);
      // "Meer patronen" als link; dit toont de uitgebreide patronenkeuze eronder.
      row.Children.Add(RosterUi.Link(T.Or("lblmorepatterns", "meer patronen").ToLowerInvariant(),
        delegate { _repeat.SelectedIndex = _repeat.Items.Count - 1; }, "CardGridLink"));
      repeat.Children.Add(row);

      _more.Children.Add(RosterUi.Label(T.Or("lblmorepatternsexe", "Meer patronen"), 12.5, true, "CardGridText"));
      _more.Children.Add(Radio(T.Or("lbldailyweekdays", "Dagelijks, enkel weekdagen"), out _rWeekdays));
      _more.Children.Add(Radio(T.Or("lbleveryweek", "Elke week"), out _rEveryWeek));
      var everyRow = new StackPanel { Orientation = Orientation.Horizontal };
      everyRow.Children.Add(Radio(T.Or("lbleveryn", "Om de"), out _rEveryN));
      _everyN.Width = 44;
      _everyN.Margin = new Thickness(6, 0, 6, 0);
      InputFilter.SetMode(_everyN, InputFilterMode.Digits);   // enkel cijfers
      // Typing an interval also selects the "every N weeks" option, so the number is actually
      // used.
      _everyN.TextChanged += delegate { _rEveryN.IsChecked = true; Later(); };
      everyRow.Children.Add(_everyN);
      everyRow.Children.Add(RosterUi.Label(T.Or("lblweeks", "weken"), 12.5));
      _more.Children.Add(everyRow);
      _more.Children.Add(Radio(T.Or("lblmonthlysameweekday", "Maandelijks (zelfde weekdag)"), out _rMonthly));
      // Default extended choice, matching the "2" preset in the interval box.
      _rEveryN.IsChecked = true;

      var untilRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 6, 0, 0) };
      untilRow.Children.Add(RosterUi.Label(T.Or("lbluntil", "tot")));
      // The until date defaults to 31 December of the current year.
      _until = RosterUi.DateBox(new DateTime(DateTime.Today.Year, 12, 31), 150);
      _until.Margin = new Thickness(8, 0, 0, 0);
      _until.SelectedDateChanged += delegate { Later(); };
      untilRow.Children.Add(_until);
      _more.Children.Add(untilRow);
      var note = RosterUi.Muted(T.Or("lblendlesspattern", "Een patroon zonder einde hoort bij Vaste roosters."), 11.5);
      note.Margin = new Thickness(0, 4, 0, 0);
      _more.Children.Add(note);
      repeat.Children.Add(_more);
      var skip = RosterUi.Muted(T.Or("lblabsentdaysskipped", "Dagen met goedgekeurd verlof of ziekte worden overgeslagen."), 12);
      skip.Margin = new Thickness(0, 6, 0, 0);
      repeat.Children.Add(skip);

      AddRow(repeat, 14);
      AddRow(RosterUi.Summary(out _sumTitle, out _sumText), 0);

      _timer.Tick += delegate { _timer.Stop(); UpdateSummary(); };
      Loaded += delegate { UpdateSummary(); };
    }

    // Rondt af op een kwartier.
    private static TimeSpan Snap(TimeSpan t)
    {
      // Works on total minutes, so 8:07 gives 487/15 = 32.47, rounded to 32, which is 8:00, and
      // 8:08 gives 32.53, rounded to 33, which is 8:15; Math.Round sends exact midpoints such as
      // 7.5 minutes past to the even quarter.
      return TimeSpan.FromMinutes(Math.Round(t.TotalMinutes / 15) * 15);
    }

    /// <summary>
    /// All extended radio buttons share the group "more", so checking one unchecks the others, and
    /// each check schedules a new summary.
    /// </summary>
    private RadioButton RadioOf(string aText)
    {
      var r = new RadioButton { Content = aText, GroupName = "more", Margin = new Thickness(0, 4, 0, 0), VerticalContentAlignment = VerticalAlignment.Center };
      r.Checked += delegate { Later(); };
      return r;
    }

    /// <summary>
    /// Returns the same button twice, as the element to place in the panel and through the out
    /// parameter so the constructor keeps a reference to it.
    /// </summary>
    private UIElement Radio(string aText, out RadioButton aRadio)
    {
      aRadio = RadioOf(aText);
      return aRadio;
    }

    /// <summary>
    /// Opens the dialog modally and returns true only when Save stored shifts.
    /// </summary>
    public static bool Run(Window aOwner, EmployeeRosterView aView, int aEmp, DateTime aDay,
      TimeSpan? aFrom, TimeSpan? aTo, bool aWholeWeek = false)
    {
      var win = new AddShiftWindow(aOwner, aView, aEmp, aDay, aFrom, aTo, aWholeWeek);
      win.ShowDialog();
      return win._saved;
    }

    /// <summary>
    /// 0 when no employee is selected; UpdateSummary and Save both stop on that value.
    /// </summary>
    private int EmpId { get { return _emp.SelectedItem is ComboBoxItem i && i.Tag is int id ? id : 0; } }
    /// <summary>
    /// A cleared week picker falls back to the week containing today.
    /// </summary>
    private DateTime Monday { get { return RosterFormat.MondayOf(_week.SelectedDate ?? DateTime.Today); } }
    /// <summary>
    /// An empty selection counts as the single-week preset.
    /// </summary>
    private int SelectedPreset { get { return _repeat.SelectedItem is ComboBoxItem i && i.Tag is int n ? n : 1; } }

    /// <summary>
    /// Stopping before starting restarts the full 350 ms interval on each call.
    /// </summary>
    private void Later()
    {
      _timer.Stop();
      _timer.Start();
    }

    /// <summary>
    /// De geplande dagen: de dagplannen van de startweek, herhaald volgens het gekozen patroon.
    /// </summary>
    private List<DatedPlanModel> DatedPlans()
    {
      // Weeks is 1 because only the start week is the template; the repetition comes from
      // RepeatDatedPlans.
      var model = new AddShiftsModel
      {
        EmployeeId = EmpId, OwnerId = _view.ClubId, WeekMonday = Monday,
        Weeks = 1, DayPlans = _plans.ToModels()
      };
      int preset = SelectedPreset;
      // A positive preset repeats every week up to the Sunday of its last week, so preset 4 ends 4
      // × 7 − 1 = 27 days after the Monday.
      if (preset > 0)
        return StaffScheduleFactory.RepeatDatedPlans(model, ShiftRepeatKind.EveryNWeeks, 1, Monday.AddDays(preset * 7 - 1));
      if (preset < 0)   // tot einde van het jaar
        return StaffScheduleFactory.RepeatDatedPlans(model, ShiftRepeatKind.EveryNWeeks, 1, new DateTime(Monday.Year, 12, 31));
      // With the until date cleared, the start Monday becomes the end date.
      DateTime until = _until.SelectedDate ?? Monday;
      if (_rWeekdays.IsChecked == true)
        return StaffScheduleFactory.RepeatDatedPlans(model, ShiftRepeatKind.WeekdaysDaily, 1, until);
      if (_rMonthly.IsChecked == true)
        return StaffScheduleFactory.RepeatDatedPlans(model, ShiftRepeatKind.MonthlySameWeekday, 1, until);
      // The interval counts only when that option is checked; text that does not parse gives 1,
      // and "0" becomes 1 while "99" becomes 52.
      int every = _rEveryN.IsChecked == true && int.TryParse(_everyN.Text, out int n) ? Math.Max(1, Math.Min(52, n)) : 1;
      return StaffScheduleFactory.RepeatDatedPlans(model, ShiftRepeatKind.EveryNWeeks, every, until);
    }

    /// <summary>
    /// Recomputes the summary title, details and add button state from the current inputs.
    /// </summary>
    private void UpdateSummary()
    {
      string error = _plans.Validate();
      // An invalid plan or a missing employee shows the reason in the title and disables adding.
      if (error != null || EmpId <= 0)
      {
        _sumTitle.Text = error ?? T.Or("msgSelectEmployee", "Kies een medewerker.");
        _sumText.Text = string.Empty;
        _ok.IsEnabled = false;
        return;
      }
      try
      {
        var dated = DatedPlans();
        // Runs AddShifts with KeepBoth and a last argument of true; the counts it returns drive
        // the summary text and the add button.
        AddShiftsResult preview = _view.User.StaffScheduleFactory.AddShifts(EmpId, _view.ClubId, dated,
          AddShiftsConflictMode.KeepBoth, _view.MyName, true, true);
        // Weeks covered, rounded up: if the last date is 15 days after the Monday, (15 + 1) / 7 =
        // 2.29 gives 3.
        int weeks = dated.Count == 0 ? 0 : (int)Math.Ceiling(((dated.Max(p => p.Date) - Monday).TotalDays + 1) / 7);
        // Adds up the worked minutes of every dated day across all weeks, shown under the total
        // label.
        int weekMinutes = dated.Sum(p => DayMinutesOf(p));
        string who = (_emp.SelectedItem as ComboBoxItem)?.Content as string ?? string.Empty;
        _sumTitle.Text = ClubUtilities.ResolvePlural(T.Or("lblnshifts", "{0} shifts"), preview.ShiftsAdded).Replace("{0}", preview.ShiftsAdded.ToString()) + " · " + who;
        // Counts only day plans that have at least one day assigned.
        int plans = _plans.Plans.Count(p => p.Days.Count > 0);
        var parts = new List<string> { plans + " " + ClubUtilities.ResolvePlural(T.Or("lbldayplans", "dagplannen"), plans),
          _plans.DayCount + " " + ClubUtilities.ResolvePlural(T.Or("lbldays", "dagen"), _plans.DayCount) + " × " + weeks + " " + ClubUtilities.ResolvePlural(T.Or("lblweeks", "weken"), weeks),
          T.Or("lblworkedperweek", "{0} gewerkt per week").Replace("{0}", RosterFormat.Hours(_plans.WeekMinutes)),
          T.Or("lblintotal", "{0} in totaal").Replace("{0}", RosterFormat.Hours(weekMinutes))
        };
        if (preview.AbsenceDaysSkipped > 0)
          parts.Add(ClubUtilities.ResolvePlural(T.Or("lblndaysleaveskipped", "{0} dagen verlof overgeslagen"), preview.AbsenceDaysSkipped).Replace("{0}", preview.AbsenceDaysSkipped.ToString()));
        if (preview.MemosAdded > 0)
          parts.Add(ClubUtilities.ResolvePlural(T.Or("lblnmemos", "{0} memo's"), preview.MemosAdded).Replace("{0}", preview.MemosAdded.ToString()));
        _sumText.Text = string.Join(" · ", parts);
        // Adding is possible only when the preview would create at least one shift or memo.
        _ok.IsEnabled = preview.ShiftsAdded + preview.MemosAdded > 0;
      }
      catch (Exception ex) { DebugLog.Warn("rooster: samenvatting: " + ex.Message, "Roster"); _sumTitle.Text = ex.Message; _sumText.Text = string.Empty; }
    }

    // Gewerkte minuten van één geplande dag.
    private static int DayMinutesOf(DatedPlanModel p)
    {
      // Rebuilds the blocks as editor view models so PlanMinutes applies the same memo and break
      // handling as the editor.
      var plan = new DayPlanEditor.PlanVm();
      foreach (DayPlanBlockModel b in p.Blocks)
        plan.Blocks.Add(new DayPlanEditor.BlockVm
        {
          Kind = b.IsMemo ? DayPlanEditor.BlockKind.Memo : (b.IsBreak ? DayPlanEditor.BlockKind.Break : DayPlanEditor.BlockKind.Shift),
          Start = b.Start, End = b.End
        });
      return DayPlanEditor.PlanMinutes(plan);
    }

    /// <summary>
    /// Validates, resolves conflicts, stores the shifts and closes the dialog on success.
    /// </summary>
    private void Save()
    {
      string error = _plans.Validate();
      if (error != null) { MessageDialog.Warn(this, error); return; }
      // No warning here, because the summary already asks for an employee and keeps the button
      // disabled.
      if (EmpId <= 0) return;
      try
      {
        var dated = DatedPlans();
        var target = _view.User.StaffScheduleFactory;
        string who = (_emp.SelectedItem as ComboBoxItem)?.Content as string;
        // Ask returns Skip without a dialog when FindConflicts reports nothing, and null when the
        // user cancels.
        AddShiftsConflictMode? mode = ShiftConflictWindow.Ask(this, target.FindConflicts(EmpId, dated), who);
        if (mode == null) return;   // geannuleerd
        AddShiftsResult result = target.AddShifts(EmpId, _view.ClubId, dated, mode.Value,
          _view.MyName, true, false);
        // Runs only after AddShifts returns, so the editor keeps only times that were actually
        // saved.
        _plans.RememberTimes();
        // Set before DialogResult, which closes the modal and lets Run read the flag.
        _saved = true;
        DialogResult = true;
        _view.ShowAddResult(result, false);
      }
      catch (Exception ex) { Fail(ex, "shift toevoegen"); }
    }

    /// <summary>
    /// Order sets the combo order, and index 0 (one week) is the initial selection.
    /// </summary>
    private static readonly int[] Presets = { 1, 2, 4, 8, 13, -1 };   // 1 = enkel deze week, -1 = tot einde van het jaar
  }
}
