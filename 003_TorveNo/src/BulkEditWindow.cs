/*
 * Lets the user pick one employee, a period, a set of days and one action (set new times, set a
 * new memo, or delete), then applies that action to the matching shifts through
 * `StaffScheduleFactory.BulkEdit`. Every input change goes through `Later`, which clears the match
 * count, refreshes the button state and restarts a 300 ms timer. When the timer ticks, `Preview`
 * runs `BulkEdit` as a dry run to count matches, skipped absence days and shifts that become
 * exceptions. `Save` builds the same model with `DryRun` off. Because `_matched` drops to zero on
 * each change, Apply stays disabled until a fresh preview finds at least one shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Opzoekingsvenster: shifts in een periode vinden en in één keer wijzigen of
    /// verwijderen voor één medewerker. Goedgekeurd verlof en ziekte worden nooit
    /// gewijzigd. Dit venster toont eerst hoeveel shifts gevonden zijn zodat
    /// niets blind verwijderd wordt.
    /// </summary>
    internal sealed class BulkEditWindow : RosterDialog
    {
        /// <summary>
        /// Supplies the people list, the user whose factory performs the edit, and `MyName`, which
        /// is passed to every `BulkEdit` call.
        /// </summary>
        private readonly EmployeeRosterView _view;
        private readonly ComboBox _emp = RosterUi.Combo();
        private readonly ComboBox _period = RosterUi.Combo();
        private readonly StackPanel _custom = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 8, 0, 0), Visibility = Visibility.Collapsed };
        private readonly DatePicker _from, _to;
        private readonly RosterUi.DayChips _days = new RosterUi.DayChips();
        private readonly System.Windows.Controls.RadioButton _rTimes, _rMemo, _rDelete;
        private readonly TextBox _newFrom = RosterUi.TimeBox(TimeSpan.FromHours(9), 78);
        private readonly TextBox _newTo = RosterUi.TimeBox(TimeSpan.FromHours(17), 78);
        private readonly TextBox _newMemo = RosterUi.TextField("", T.Or("lblmemoexample", "bv. onthaal"));
        private readonly StackPanel _timesRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(24, 0, 0, 10) };
        private readonly CheckBox _understand;
        private readonly Button _ok;
        /// <summary>
        /// Debounce timer: each change restarts it, so the preview runs only once input has been
        /// still for 300 ms.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
        private readonly TextBlock _sumTitle, _sumText;
        /// <summary>
        /// The date range the caller was showing, used when the period choice is index 0.
        /// </summary>
        private readonly DateTime _viewFrom, _viewTo;
        /// <summary>
        /// Returned by `Run`; it is set only after a real edit has returned without throwing.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Match count from the latest dry run, or zero after any change until the next preview
        /// finishes.
        /// </summary>
        private int _matched;

        private BulkEditWindow(Window aOwner, EmployeeRosterView aView, int aEmp, DateTime aFrom, DateTime aTo)
            : base(aOwner, T.Or("lblbulkedit", "Bulk bewerken"), 680, 760)
        {
            _view = aView; _viewFrom = aFrom; _viewTo = aTo;

            _ok = AddPrimary(T.Or("btnApply", "Toepassen"), (_, _) => Save());
            AddCancel();

            AddRow(RosterUi.Muted(T.Or("lblbulkedithint", "Wijzig of verwijder geplande shifts van één medewerker in één keer."), 12.5), 14);

            foreach (RosterPerson p in aView.People)
                _emp.Items.Add(new ComboBoxItem { Content = p.Name, Tag = p.Id });
            // Preselects the item whose `Tag` equals `aEmp` and falls back to the first item;
            // `Run` guarantees the list is not empty.
            _emp.SelectedItem = _emp.Items.Cast<ComboBoxItem>().FirstOrDefault(i => (int)i.Tag == aEmp) ?? _emp.Items.Cast<ComboBoxItem>().FirstOrDefault();
            _emp.SelectionChanged += (_, _) => Later();

            // The order of these six entries must match the indexes handled in `Range`.
            foreach (string s in new[] { T.Or("lblperiodonscreen", "Getoonde periode"), T.Or("lblThisWeek", "Deze week"), T.Or("btnNextWeek", "Volgende week"), T.Or("lblThisMonth", "Deze maand"), T.Or("lblNextMonth", "Volgende maand"), T.Or("lblDateRange", "Datumbereik") }) _period.Items.Add(s);
            _period.SelectedIndex = 0;
            // Index 5 is the custom date range, the only choice that shows the two date pickers.
            _period.SelectionChanged += (_, _) => { _custom.Visibility = _period.SelectedIndex == 5 ? Visibility.Visible : Visibility.Collapsed; Later(); };

            _from = RosterUi.DateBox(aFrom, 150); _to = RosterUi.DateBox(aTo, 150);
            _from.SelectedDateChanged += (_, _) => Later();
            _to.SelectedDateChanged += (_, _) => Later();
            _custom.Children.Add(_from);
            _custom.Children.Add(new TextBlock { Text = "–", Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });
            _custom.Children.Add(_to);

            var periodBox = new StackPanel();
            periodBox.Children.Add(_period);
            periodBox.Children.Add(_custom);

            AddRow(Columns(
                Tuple.Create((UIElement)Field(T.Or("lblEmployee", "Medewerker"), _emp), 1.6),
                Tuple.Create((UIElement)Field(T.Or("lblperiod", "Periode"), periodBox), 1.0)), 14);

            // Starts with all seven day values, 1 to 7, selected.
            _days.Set(new[] { 1, 2, 3, 4, 5, 6, 7 });
            _days.Changed += Later;
            AddRow(Field(T.Or("lbldays", "Dagen"), _days), 14);

            AddRow(RosterUi.RadioCard("bulk", T.Or("lblchangehours", "Uren wijzigen"), T.Or("lblchangehoursdesc", "Elke gevonden shift krijgt dezelfde begin- en eindtijd."), false, out _rTimes), 0);
            _timesRow.Children.Add(_newFrom);
            _timesRow.Children.Add(new TextBlock { Text = "–", Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });
            _timesRow.Children.Add(_newTo);
            AddRow(_timesRow, 0);
            AddRow(RosterUi.RadioCard("bulk", T.Or("lblchangememo", "Memo wijzigen"), T.Or("lblchangememodesc", "Elke gevonden shift krijgt dezelfde memo."), false, out _rMemo), 0);
            _newMemo.Margin = new Thickness(24, 0, 0, 10);
            AddRow(_newMemo, 0);
            AddRow(RosterUi.RadioCard("bulk", T.Or("lbldeleteshifts", "Shifts verwijderen"), T.Or("lbldeleteshiftsdesc", "De gevonden shifts en hun pauzes worden verwijderd."), true, out _rDelete), 0);
            // Only `Checked` is handled: the cards share the group "bulk", so each switch checks
            // exactly one button and fires one event.
            foreach (System.Windows.Controls.RadioButton b in new[] { _rTimes, _rMemo, _rDelete })
                b.Checked += (_, _) => Later();

            AddRow(RosterUi.Summary(out _sumTitle, out _sumText), 12);

            _understand = RosterUi.Check(T.Or("lblunderstandnoundo", "Ik begrijp dat dit niet ongedaan gemaakt kan worden."), false);
            _understand.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
            _understand.Checked += (_, _) => Modes();
            _understand.Unchecked += (_, _) => Modes();
            AddRow(_understand, 10);
            TextBlock note = RosterUi.Muted(T.Or("lblbulknevertouchesabsence", "Goedgekeurd verlof en ziekte worden nooit aangeraakt: ook met de hand geplande shifts op zo'n dag worden overgeslagen."), 12);
            note.TextWrapping = TextWrapping.Wrap;
            AddRow(note, 0);

            _newFrom.TextChanged += (_, _) => Modes();
            _newTo.TextChanged += (_, _) => Modes();
            _newMemo.TextChanged += (_, _) => Modes();

            // Set after the handlers are attached, so it triggers `Later` and the first timer run.
            _rTimes.IsChecked = true;
            // The timer stops itself, so each restart gives exactly one preview.
            _timer.Tick += (_, _) => { _timer.Stop(); Preview(); };
            // On load, the state and preview are refreshed at once instead of waiting for the
            // timer.
            Loaded += (_, _) => { Modes(); Preview(); };
        }

        public static bool Run(Window aOwner, EmployeeRosterView aView, int aEmp, DateTime aFrom, DateTime aTo)
        {
            // With nobody to choose, no dialog is shown and `false` is returned.
            if (aView.People.Count == 0) return false;
            var win = new BulkEditWindow(aOwner, aView, aEmp, aFrom, aTo);
            win.ShowDialog();
            return win._saved;
        }

        /// <summary>
        /// `Modes` runs here with `_matched` already zero, so Apply is disabled while a preview is
        /// pending.
        /// </summary>
        private void Later() { _timer.Stop(); _matched = 0; Modes(); _timer.Start(); }

        /// <summary>
        /// Turns the period choice into an inclusive date range. For example, in a 30-day month,
        /// case 3 gives the 1st to the 1st plus one month minus one day, which is the 30th.
        /// </summary>
        private void Range(out DateTime aFrom, out DateTime aTo)
        {
            DateTime today = DateTime.Today;
            DateTime monday = RosterFormat.MondayOf(today);
            switch (_period.SelectedIndex)
            {
                case 1: aFrom = monday; aTo = monday.AddDays(6); break;
                case 2: aFrom = monday.AddDays(7); aTo = monday.AddDays(13); break;
                case 3: aFrom = new DateTime(today.Year, today.Month, 1); aTo = aFrom.AddMonths(1).AddDays(-1); break;
                case 4: aFrom = new DateTime(today.Year, today.Month, 1).AddMonths(1); aTo = aFrom.AddMonths(1).AddDays(-1); break;
                // An empty start picker falls back to today and an empty end picker to the start
                // date; this code does not check that the end is after the start.
                case 5: aFrom = (_from.SelectedDate ?? today).Date; aTo = (_to.SelectedDate ?? aFrom).Date; break;
                default: aFrom = _viewFrom; aTo = _viewTo; break;
            }
        }

        private BulkEditModel Model(bool aDryRun)
        {
            Range(out DateTime f, out DateTime t);
            var m = new BulkEditModel
            {
                EmployeeId = (_emp.SelectedItem as ComboBoxItem)?.Tag is int id ? id : 0,
                FromDate = f, ToDate = t, Days = _days.Selected,
                Action = _rDelete.IsChecked == true ? BulkEditAction.Delete
                       : _rMemo.IsChecked == true ? BulkEditAction.ChangeMemo : BulkEditAction.ChangeTimes,
                DryRun = aDryRun
            };
            // Either parse can yield no value, but `Save` is reachable only through Apply, which
            // `Modes` enables only when both times parse.
            if (m.Action == BulkEditAction.ChangeTimes) { m.NewStart = RosterUi.ParseTime(_newFrom.Text); m.NewEnd = RosterUi.ParseTime(_newTo.Text); }
            // The memo is trimmed here, just as `Modes` trims it when checking that it is not
            // empty.
            if (m.Action == BulkEditAction.ChangeMemo) m.NewMemo = _newMemo.Text.Trim();
            return m;
        }

        private void Modes()
        {
            bool delete = _rDelete.IsChecked == true;
            _timesRow.IsEnabled = _rTimes.IsChecked == true;
            _newMemo.IsEnabled = _rMemo.IsChecked == true;
            _understand.Visibility = delete ? Visibility.Visible : Visibility.Collapsed;
            if (delete)
            {
                // In delete mode the button shows the current match count and is tinted red
                // through a local `CardPrimary` resource; removing that resource in the other
                // modes lets the inherited brush apply again.
                RosterUi.SetPrimaryText(_ok, ClubUtilities.ResolvePlural(T.Or("lblndeleteshifts", "{0} shifts verwijderen"), _matched).Replace("{0}", _matched.ToString()));
                _ok.Resources["CardPrimary"] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(198, 48, 48));
            }
            else
            {
                RosterUi.SetPrimaryText(_ok, T.Or("btnApply", "Toepassen"));
                _ok.Resources.Remove("CardPrimary");
            }
            // Apply needs at least one match plus the rule for the chosen action. For example,
            // 09:00–17:00 passes, but 17:00–09:00 fails because the end must be later than the
            // start.
            bool ok = _matched > 0;
            if (_rTimes.IsChecked == true) ok &= RosterUi.ParseTime(_newFrom.Text) is TimeSpan a && RosterUi.ParseTime(_newTo.Text) is TimeSpan b && b > a;
            if (_rMemo.IsChecked == true) ok &= _newMemo.Text.Trim().Length > 0;
            // Deleting also requires the confirmation box to be ticked.
            if (delete) ok &= _understand.IsChecked == true;
            _ok.IsEnabled = ok;
        }

        private void Preview()
        {
            try
            {
                BulkEditModel m = Model(true);
                // Returning here also skips the `Modes` call below, so `_matched` stays zero and
                // Apply stays disabled.
                if (m.EmployeeId <= 0) return;
                BulkEditResult r = _view.User.StaffScheduleFactory.BulkEdit(m, _view.MyName);
                _matched = r.Matched;
                // The plural form is chosen for the count, and then the `{0}` placeholder is
                // replaced with the number.
                _sumTitle.Text = ClubUtilities.ResolvePlural(T.Or("lblnshiftsfound", "{0} shifts gevonden"), r.Matched).Replace("{0}", r.Matched.ToString());
                var extra = new List<string>();
                if (r.AbsenceSkipped > 0) extra.Add(ClubUtilities.ResolvePlural(T.Or("lblnskippedabsence", "{0} overgeslagen (verlof of ziekte)"), r.AbsenceSkipped).Replace("{0}", r.AbsenceSkipped.ToString()));
                if (r.Exceptions > 0) extra.Add(ClubUtilities.ResolvePlural(T.Or("lblnbecomeexceptions", "{0} uit vast rooster worden uitzonderingen"), r.Exceptions).Replace("{0}", r.Exceptions.ToString()));
                // Only nonzero extras are shown; with none, the detail line is empty.
                _sumText.Text = string.Join(" · ", extra);
            }
            catch (Exception ex) { DebugLog.Warn("rooster: bulk-voorbeeld: " + ex.Message, "Roster"); }
            Modes();
        }

        private void Save()
        {
            try
            {
                // The model is rebuilt from the current controls rather than reused from the
                // preview; any later change resets `_matched`, which blocks Apply until a new
                // preview runs.
                BulkEditResult r = _view.User.StaffScheduleFactory.BulkEdit(Model(false), _view.MyName);
                // `_saved` is set before `DialogResult`, because setting `DialogResult` closes the
                // dialog.
                _saved = true;
                DialogResult = true;
                // The deleted count is reported when it is above zero; otherwise the changed count
                // is shown.
                string title = r.Deleted > 0 ? ClubUtilities.ResolvePlural(T.Or("lblndeleted", "{0} shifts verwijderd"), r.Deleted).Replace("{0}", r.Deleted.ToString())
                               : ClubUtilities.ResolvePlural(T.Or("lblnchanged", "{0} shifts gewijzigd"), r.Changed).Replace("{0}", r.Changed.ToString());
                if (r.AbsenceSkipped > 0) title += " - " + ClubUtilities.ResolvePlural(T.Or("lblnskippedabsence", "{0} overgeslagen (verlof of ziekte)"), r.AbsenceSkipped).Replace("{0}", r.AbsenceSkipped.ToString());
                // The message is shown on the owner window because this dialog is already closing.
                MessageDialog.Info(Owner, title);
            }
            catch (Exception ex) { Fail(ex, "bulk bewerken"); }
        }
    }
}
