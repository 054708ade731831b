/*
 * Copies the shifts of one source week, for the employees the roster view currently shows, to
 * later weeks. The target can be next week, a run of 1 to 52 following weeks, or any of the next
 * twelve weeks picked as chips. Every input change restarts a 300 ms timer, and its tick rebuilds
 * the preview by calling CopyWeeks with the flag true once per target Monday. Save calls CopyWeeks
 * once with all targets and the flag false, then closes the dialog, and Run reports whether that
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Kopieert de shifts van een week naar een of meer latere weken, met een voorbeeld per week.
    /// </summary>
    internal sealed class CopyWeekWindow : RosterDialog
    {
        private readonly EmployeeRosterView _view;
        /// <summary>
        /// Monday of the source week; every target is a whole multiple of 7 days after it.
        /// </summary>
        private readonly DateTime _source;
        /// <summary>
        /// Taken once when the window is built, so the preview and Save use the same employees.
        /// </summary>
        private readonly List<int> _ids;
        private readonly Button _ok;
        /// <summary>
        /// 0 means next week, 1 means a count of following weeks, 2 means the picked chips; Targets
        /// treats any other value like 0.
        /// </summary>
        private int _mode;
        /// <summary>
        /// Read only in Targets, where the value is clamped to 1..52.
        /// </summary>
        private readonly TextBox _count = RosterUi.TextField("4");
        /// <summary>
        /// Filled by Targets in mode 1, so the hint follows the count on every preview.
        /// </summary>
        private readonly TextBlock _countHint = RosterUi.Muted(string.Empty, 12.5);
        private readonly StackPanel _countRow = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Margin = new Thickness(0, 10, 0, 0)
        };
        private readonly WrapPanel _pick = new WrapPanel
        {
            Margin = new Thickness(0, 10, 0, 0),
            Visibility = Visibility.Collapsed
        };
        private readonly StackPanel _preview = new StackPanel();
        private readonly Border _previewCard;
        private readonly TextBlock _sumTitle;
        private readonly TextBlock _sumText;
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
        /// <summary>
        /// Mondays of the checked chips. They stay in the set when the mode changes, but only mode
        /// 2 reads them.
        /// </summary>
        private readonly HashSet<DateTime> _picked = new HashSet<DateTime>();
        /// <summary>
        /// Set only after the real copy succeeds; Run returns it.
        /// </summary>
        private bool _saved;

        private CopyWeekWindow(Window aOwner, EmployeeRosterView aView, DateTime aMonday)
            : base(aOwner, T.Or("lblcopyweek", "Week kopiëren"), 640, 720)
        {
            _view = aView;
            _source = aMonday;
            _ids = aView.Shown.Select(p => p.Id).ToList();

            // The label starts at zero. The first Preview, run on Loaded, sets the real count and
            // the enabled state.
            _ok = AddPrimary(ClubUtilities.ResolvePlural(
                T.Or("lblnshiftscreate", "{0} shifts aanmaken"), 0).Replace("{0}", "0"), (s, e) => Save());
            AddCancel();

            var anCulture = CultureInfo.CurrentCulture;
            AddRow(RosterUi.Muted(T.Or("lblsource", "Bron") + ": " + T.Or("lblweek", "week").ToLowerInvariant() + " " +
                RosterFormat.IsoWeek(aMonday) + " · " + aMonday.ToString("d MMM", anCulture) + " – " +
                aMonday.AddDays(6).ToString("d MMM yyyy", anCulture), 12.5), 14);
            // The combo is disabled and holds a single item, so it only shows how many employees
            // will be copied.
            var anScope = RosterUi.Combo();
            anScope.Items.Add(ClubUtilities.ResolvePlural(
                T.Or("lblnemployeesfilter", "{0} medewerkers (filter van het rooster)"), _ids.Count)
                .Replace("{0}", _ids.Count.ToString()));
            anScope.SelectedIndex = 0;
            anScope.IsEnabled = false;
            AddRow(Field(T.Or("lblemployees", "Medewerkers"), anScope), 14);

            AddRow(RosterUi.FieldLabel(T.Or("lblcopyto", "Kopiëren naar")));
            var anSegments = RosterUi.Segments(new[]
            {
                T.Or("btnNextWeek", "Volgende week"),
                T.Or("lblmoreweeks", "Meerdere weken"),
                T.Or("lblpickweeks", "Kies weken")
            }, 0, i =>
            {
                // The rows are only hidden when the mode changes, so the count text and the
                // checked chips are kept for a later switch back.
                _mode = i;
                _countRow.Visibility = i == 1 ? Visibility.Visible : Visibility.Collapsed;
                _pick.Visibility = i == 2 ? Visibility.Visible : Visibility.Collapsed;
                Later();
            }, out _);
            anSegments.HorizontalAlignment = HorizontalAlignment.Left;
            AddRow(anSegments);

            _countRow.Children.Add(RosterUi.Label(T.Or("lblthenext", "de volgende"), 12.5, false, "CardGridText"));
            _count.Width = 60;
            _count.Margin = new Thickness(10, 0, 10, 0);
            _count.HorizontalContentAlignment = HorizontalAlignment.Right;
            InputFilter.SetMode(_count, InputFilterMode.Digits);
            _count.TextChanged += (s, e) => Later();
            _countRow.Children.Add(_count);
            _countRow.Children.Add(_countHint);
            _countRow.Visibility = Visibility.Collapsed;
            AddRow(_countRow);

            // Twelve chips, one for each of the weeks source + 7·w days, with w from 1 to 12.
            for (var w = 1; w <= 12; w++)
            {
                // A fresh local on each pass, so each Checked and Unchecked handler captures its
                // own Monday.
                var anMon2 = aMonday.AddDays(7 * w);
                var anChip = new ToggleButton
                {
                    Content = T.Or("lblweekshort", "wk") + " " + RosterFormat.IsoWeek(anMon2),
                    ToolTip = anMon2.ToString("d MMM", anCulture) + " – " +
                        anMon2.AddDays(6).ToString("d MMM", anCulture)
                };
                anChip.SetResourceReference(StyleProperty, "ConfigWeekChip");
                anChip.Checked += (s, e) => { _picked.Add(anMon2); Later(); };
                anChip.Unchecked += (s, e) => { _picked.Remove(anMon2); Later(); };
                _pick.Children.Add(anChip);
            }
            AddRow(_pick);

            var anNote = RosterUi.Muted(T.Or("lblcopyweeknote",
                "1 tot 52 weken. Bestaande shifts in die weken blijven staan; een dag die zou overlappen wordt overgeslagen."), 12);
            anNote.TextWrapping = TextWrapping.Wrap;
            anNote.Margin = new Thickness(0, 12, 0, 12);
            AddRow(anNote);

            _previewCard = RosterUi.Card(_preview, new Thickness(0));
            _previewCard.Margin = new Thickness(0, 0, 0, 12);
            AddRow(_previewCard);
            var anSummary = RosterUi.Summary(out _sumTitle, out _sumText);
            anSummary.Padding = new Thickness(12, 8, 12, 8);
            AddRow(anSummary, 0);

            // The window grows with its content up to 720 pixels.
            SizeToContent = SizeToContent.Height;
            MaxHeight = 720;
            // The timer is stopped before Preview runs, so a burst of changes gives a single
            // preview.
            _timer.Tick += (s, e) => { _timer.Stop(); Preview(); };
            // Builds the first preview as soon as the window is shown.
            Loaded += (s, e) => Preview();
        }

        /// <summary>False zonder zichtbare medewerkers — er is niets om te kopiëren.</summary>
        public static bool Run(Window aOwner, EmployeeRosterView aView, DateTime aMonday)
        {
            // With no visible employees there is nothing to copy; no window opens and the result
            // is false.
            if (aView.Shown.Count == 0)
                return false;
            var anWindow = new CopyWeekWindow(aOwner, aView, aMonday);
            anWindow.ShowDialog();
            return anWindow._saved;
        }

        /// <summary>
        /// Each call pushes the preview back by another 300 ms. Typing "12" therefore triggers one
        /// preview, not two.
        /// </summary>
        private void Later()
        {
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>De maandagen waarheen gekopieerd moet worden, in volgorde.</summary>
        private List<DateTime> Targets()
        {
            switch (_mode)
            {
                case 1:
                {
                    // Empty or non-numeric text, or a number too large for int, gives 1. "0" gives
                    // 1 and "80" gives 52. "3" gives the Mondays at +7, +14 and +21 days.
                    var anCount = int.TryParse(_count.Text, out var n) ? Math.Max(1, Math.Min(52, n)) : 1;
                    // Also runs during Save, where it rewrites the hint text again.
                    _countHint.Text = ClubUtilities.ResolvePlural(
                        T.Or("lblweeksrange", "weken (wk {0}–{1})"), anCount)
                        .Replace("{0}", RosterFormat.IsoWeek(_source.AddDays(7)).ToString())
                        .Replace("{1}", RosterFormat.IsoWeek(_source.AddDays(7 * anCount)).ToString());
                    return Enumerable.Range(1, anCount).Select(i => _source.AddDays(7 * i)).ToList();
                }
                case 2:
                    // Sorted ascending. With no chip checked the list is empty, so Preview shows
                    // no rows and Save does nothing.
                    return _picked.OrderBy(d => d).ToList();
                default:
                    return new List<DateTime> { _source.AddDays(7) };
            }
        }

        /// <summary>
        /// CopyWeeks is called once per target Monday so that each week gets its own row. The shift
        /// and skip totals are the sums of those results.
        /// </summary>
        private void Preview()
        {
            _preview.Children.Clear();
            var anTotalShifts = 0;
            var anSkipped = 0;
            var anCulture = CultureInfo.CurrentCulture;

            try
            {
                foreach (var anMonday in Targets())
                {
                    // The flag is true here and false in Save; the preview asks for the same
                    // result one week at a time.
                    var anResult = _view.User.StaffScheduleFactory.CopyWeeks(
                        _source, new List<DateTime> { anMonday }, _ids, _view.ClubId, _view.MyName, true);
                    anTotalShifts += anResult.ShiftsAdded;
                    anSkipped += anResult.AbsenceDaysSkipped;

                    var anGrid = new Grid { Margin = new Thickness(14, 9, 14, 9) };
                    anGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.4, GridUnitType.Star) });
                    anGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    // The auto-width third column holds the skipped-leave note only for weeks that
                    // have one.
                    anGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    anGrid.Children.Add(RosterUi.Label(T.Or("lblweek", "Week") + " " +
                        RosterFormat.IsoWeek(anMonday) + " · " +
                        anMonday.ToString("%d", anCulture) + "–" + anMonday.AddDays(6).ToString("d MMM", anCulture),
                        12.5, false, "CardGridText"));

                    var anCount = RosterUi.Label(ClubUtilities.ResolvePlural(
                        T.Or("lblnshifts", "{0} shifts"), anResult.ShiftsAdded)
                        .Replace("{0}", anResult.ShiftsAdded.ToString()), 12.5, false, "CardGridText");
                    Grid.SetColumn(anCount, 1);
                    anGrid.Children.Add(anCount);

                    if (anResult.AbsenceDaysSkipped > 0)
                    {
                        var anAbs = RosterUi.Muted(ClubUtilities.ResolvePlural(
                            T.Or("lblndaysleaveskipped", "{0} dagen verlof overgeslagen"), anResult.AbsenceDaysSkipped)
                            .Replace("{0}", anResult.AbsenceDaysSkipped.ToString()), 12);
                        Grid.SetColumn(anAbs, 2);
                        anGrid.Children.Add(anAbs);
                    }

                    // A bottom border only, so it works as a separator line between the week rows.
                    var anRowLine = new Border { BorderThickness = new Thickness(0, 0, 0, 1), Child = anGrid };
                    anRowLine.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
                    _preview.Children.Add(anRowLine);
                }
            }
            catch (Exception ex)
            {
                // On failure the rows built so far stay in place. The totals below count only the
                // weeks done before the error.
                DebugLog.Warn("rooster: kopie-voorbeeld: " + ex.Message, "Roster");
            }

            _sumTitle.Text = ClubUtilities.ResolvePlural(
                T.Or("lblnshiftswillbecreated", "{0} shifts worden aangemaakt"), anTotalShifts)
                .Replace("{0}", anTotalShifts.ToString());
            // The skipped-days part, followed by " · ", appears only when at least one day was
            // skipped; the note about breaks and memos is always shown.
            _sumText.Text = (anSkipped > 0
                ? ClubUtilities.ResolvePlural(T.Or("lblndaysskippedleave",
                    "{0} dagen overgeslagen wegens verlof of ziekte"), anSkipped)
                    .Replace("{0}", anSkipped.ToString()) + " · "
                : string.Empty) + T.Or("lblbreaksmemosgoalong", "pauzes en memo's gaan mee");
            // The card is hidden when there are no rows, for example in mode 2 with no chip
            // checked.
            _previewCard.Visibility = _preview.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            // The primary button is enabled only when the preview adds at least one shift.
            RosterUi.SetPrimaryState(_ok,
                ClubUtilities.ResolvePlural(T.Or("lblnshiftscreate", "{0} shifts aanmaken"), anTotalShifts)
                .Replace("{0}", anTotalShifts.ToString()),
                anTotalShifts > 0);
        }

        private void Save()
        {
            // Targets is read again at save time, so the copy uses the current inputs even if a
            // timer tick is still pending.
            var anTargets = Targets();
            if (anTargets.Count == 0)
                return;
            try
            {
                // One call with all targets, unlike the per-week calls in Preview.
                var anResult = _view.User.StaffScheduleFactory.CopyWeeks(_source, anTargets, _ids,
                    _view.ClubId, _view.MyName, false);
                // _saved is set before DialogResult, which closes the dialog, so Run sees true.
                _saved = true;
                DialogResult = true;
                _view.ShowAddResult(anResult, false);
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open and _saved stays false.
                Fail(ex, "week kopiëren");
            }
        }
    }
}
