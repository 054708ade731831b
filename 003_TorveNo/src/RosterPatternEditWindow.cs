/*
 * Edits one employee's recurring roster pattern: a cycle of one to eight weeks, each week with its
 * own day-plan editor, plus a Monday start, an optional end date, an optional template to start
 * from and an effective-from date. Run loads the pattern to edit, opens the window modally and
 * reports whether a save or delete went through. LoadWeeks and EditorFor turn stored blocks into
 * editors, and EnsureWeeks, BuildTabs and Summary rerun whenever the cycle or an editor changes.
 * Save flattens the editors back into blocks through Model, checks them here and in the pattern
 * factory, then saves from the effective date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Vast rooster bewerken: standaardweek(en), draaiing, ingangsdatum en (optioneel) sjabloon.
    /// </summary>
    internal sealed class RosterPatternEditWindow : RosterDialog
    {
        private readonly EmployeeRosterView _view;
        private readonly int _empId;
        private readonly RosterPatternModel _pattern;
        private readonly TextBox _name = RosterUi.TextField("");
        private readonly ComboBox _cycle = RosterUi.Combo();
        private readonly ComboBox _template = RosterUi.Combo(aWidth: 330);
        private readonly StackPanel _tabs = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 12) };
        private readonly ContentControl _weekHost = new ContentControl { Focusable = false };
        /// <summary>
        /// One editor per cycle week, where index 0 is week 1. The list can hold more editors than
        /// Cycle after the cycle is shortened, because EnsureWeeks only adds. Every reader stops at
        /// Cycle, so extra weeks are ignored but keep their edits if the cycle grows again.
        /// </summary>
        private readonly List<DayPlanEditor> _weeks = new List<DayPlanEditor>();
        private readonly DatePicker _start;
        private readonly DatePicker _end;
        private readonly DatePicker _effective;
        private readonly TextBlock _sumTitle, _sumText;
        private readonly CheckBox _asTemplate;
        /// <summary>
        /// Templates offered in the combo. ApplyTemplate finds them by the Id kept in each item's
        /// Tag. The list stays empty if loading fails.
        /// </summary>
        private List<RosterPatternModel> _templates = new List<RosterPatternModel>();
        /// <summary>
        /// Zero-based index of the week tab shown in _weekHost.
        /// </summary>
        private int _week;
        /// <summary>
        /// Set only after a successful save or delete; Run returns it.
        /// </summary>
        private bool _saved;

        private RosterPatternEditWindow(Window aOwner, EmployeeRosterView aView, int aEmpId, RosterPatternModel aPattern)
            : base(aOwner, T.Or("lblrosterpattern", "Vast rooster") + " · " + aView.RosterData_Name(aEmpId), 760, 860)
        {
            _view = aView;
            _empId = aEmpId;
            _pattern = aPattern ?? new RosterPatternModel
            {
                EmployeeId = aEmpId,
                OwnerId = aView.ClubId,
                CycleWeeks = 1,
                // Eerste week begint volgende maandag.
                StartDate = RosterFormat.MondayOf(DateTime.Today.AddDays(7)),
                Name = T.Or("lblrosterpattern", "Vast rooster")
            };

            // Read-only views get only a close button. Delete is offered only for a stored
            // pattern, one with Id above zero.
            if (aView.CanEdit)
            {
                AddPrimary(T.Or("btnSave", "Opslaan"), (s, e) => Save());
                AddCancel();
                if (_pattern.Id > 0)
                {
                    var del = RosterUi.Tool(T.Or("lbldeleteroster", "Rooster verwijderen"), (s, e) => Delete());
                    del.SetResourceReference(FrameworkElement.StyleProperty, "CardToolDanger");
                    del.Margin = new Thickness(0);
                    AddRight(del);
                }
            }
            else AddCancel(T.Or("btnClose", "Sluiten"));

            _name.Text = _pattern.Name ?? string.Empty;
            _name.MaxLength = 100;
            // The list holds one to eight weeks, so SelectedIndex + 1 is the cycle length (see
            // Cycle).
            for (var c = 1; c <= 8; c++) _cycle.Items.Add(c == 1 ? T.Or("lbloneweek", "1 week") : ClubUtilities.ResolvePlural(T.Or("lblnweeks", "{0} weken"), c).Replace("{0}", c.ToString()));
            // Clamps the stored cycle into the list's range: 12 weeks gives index 7 (eight weeks),
            // and 0 or less gives index 0.
            _cycle.SelectedIndex = Math.Max(0, Math.Min(8, _pattern.CycleWeeks) - 1);
            _cycle.SelectionChanged += (s, e) => { EnsureWeeks(); BuildTabs(); Summary(); };

            AddRow(Columns(Tuple.Create<UIElement, double>(Field(T.Or("lblName", "Naam"), _name), 2), Tuple.Create<UIElement, double>(Field(T.Or("lblrepeatsevery", "Herhaalt elke"), _cycle), 1)), 14);

            _start = RosterUi.DateBox(_pattern.StartDate);
            _start.SelectedDateChanged += (s, e) =>
            {
                // Snaps any other weekday to the Monday of its week. The reassignment raises this
                // event again, which does nothing once the date is a Monday.
                if (_start.SelectedDate is DateTime d && d.DayOfWeek != DayOfWeek.Monday) _start.SelectedDate = RosterFormat.MondayOf(d);
            };
            _end = RosterUi.DateBox(_pattern.EndDate ?? DateTime.Today);
            // The picker is built with a fallback date and then set to the real end date, so a
            // pattern without one shows an empty field.
            _end.SelectedDate = _pattern.EndDate;
            AddRow(Columns(
                Tuple.Create<UIElement, double>(Field(T.Or("lblweek1startson", "Week 1 begint op (maandag)"), _start), 1),
                Tuple.Create<UIElement, double>(Field(T.Or("lblenddateoptional", "Einddatum (optioneel)"), _end), 1)), 14);

            // Item tagged 0 stands for no template. ApplyTemplate returns early unless a loaded
            // template has that id.
            _template.Items.Add(new ComboBoxItem { Content = "(" + T.Or("lblnone", "geen") + ")", Tag = 0 });
            try
            {
                // Only patterns flagged IsTemplate are kept. On failure the error is logged and
                // the combo holds just the "none" item.
                _templates = aView.User.RosterPatternFactory.GetPatterns(-1, true, true).Where(t => t.IsTemplate).ToList();
                foreach (var t in _templates) _template.Items.Add(new ComboBoxItem { Content = t.Name + " · " + RosterPatternsWindow.CycleText(t), Tag = t.Id });
            }
            catch (Exception ex) { DebugLog.Warn("rooster: sjablonen: " + ex.Message, "Roster"); }
            // Selected before the handler is attached, so building the form does not trigger
            // ApplyTemplate.
            _template.SelectedIndex = 0;
            _template.SelectionChanged += (s, e) => ApplyTemplate();
            AddRow(Field(T.Or("lblstartfromtemplate", "Starten van sjabloon"), _template), 14);
            _template.HorizontalAlignment = HorizontalAlignment.Left;

            AddRow(_tabs, 0);
            AddRow(_weekHost, 4);
            var copy = RosterUi.Tool(T.Or("lblcopyweek1toall", "Week 1 naar alle weken kopiëren"), (s, e) => CopyWeek1());
            copy.HorizontalAlignment = HorizontalAlignment.Left;
            AddRow(copy, 14);

            AddRow(RosterUi.Summary(out _sumTitle, out _sumText), 14);
            // For a stored pattern that has already started, changes default to the Monday of the
            // current week. Otherwise they default to the pattern's start date.
            _effective = RosterUi.DateBox(_pattern.Id > 0
                ? (DateTime.Today > _pattern.StartDate ? RosterFormat.MondayOf(DateTime.Today) : _pattern.StartDate)
                : _pattern.StartDate, 170);
            // De datum staat naast zijn uitleg en de checkbox staat er meteen onder — duidelijk samenhang met de datum.
            var eff = new DockPanel();
            var effField = Field(T.Or("lblchangesapplyfrom", "Wijzigingen gelden vanaf"), _effective);
            DockPanel.SetDock(effField, Dock.Left);
            eff.Children.Add(effField);
            var effHint = RosterUi.Muted(T.Or("lblchangesapplyfromhint", "Eerdere weken blijven zoals gepland. Met de hand gewijzigde dagen worden nooit overschreven."));
            effHint.TextWrapping = TextWrapping.Wrap;
            effHint.Margin = new Thickness(14, 18, 0, 0);
            eff.Children.Add(effHint);
            AddRow(eff, 14);
            _asTemplate = RosterUi.Check(T.Or("lblsaveastemplate", "Ook bewaren als sjabloon voor andere medewerkers"), false);
            AddRow(_asTemplate, 0);

            // Runs last because it calls BuildTabs and Summary, which need the tab panel, week
            // host and summary text created above.
            LoadWeeks(_pattern);
            if (!aView.CanEdit) Form.IsEnabled = false;
        }

        public static bool Run(Window aOwner, EmployeeRosterView aView, int aEmpId, int aPatternId)
        {
            RosterPatternModel p = null;
            try
            {
                var all = aView.User.RosterPatternFactory;
                // Without an id, takes the first pattern covering today (started, and no end date
                // or ending today or later). Failing that, it takes the one with the latest start
                // date, then fetches it again by id. If none exists, p stays null and the
                // constructor creates a fresh one-week pattern.
                if (aPatternId > 0) p = all.GetPattern(aPatternId);
                else
                {
                    // Nieuw: het vast rooster dat vandaag geldt (anders het laatste) klaarzetten voor bewerken.
                    var today = DateTime.Today;
                    var existing = all.GetPatterns(aEmpId);
                    var crossing = existing.FirstOrDefault(pp => pp.StartDate <= today && (pp.EndDate == null || pp.EndDate >= today));
                    if (crossing == null) crossing = existing.OrderBy(pp => pp.StartDate).LastOrDefault();
                    var basePattern = crossing;
                    if (basePattern != null) p = all.GetPattern(basePattern.Id);
                }
            }
            catch (Exception ex) { DebugLog.Warn("rooster: patroon laden: " + ex, "Roster"); MessageDialog.Warn(aOwner, ex.Message); return false; }
            // The loaded pattern's employee wins over the caller's id when it has one.
            var w = new RosterPatternEditWindow(aOwner, aView, p?.EmployeeId > 0 ? p.EmployeeId : aEmpId, p);
            w.ShowDialog();
            return w._saved;
        }

        private int Cycle => _cycle.SelectedIndex + 1;

        /// <summary>
        /// Rebuilds all editors from a pattern's blocks, one per week 1..CycleWeeks (at least one),
        /// taking each week's blocks by their Week number. Blocks whose Week lies outside that
        /// range are left out. EnsureWeeks then pads up to the combo's cycle, and the view returns
        /// to the first tab.
        /// </summary>
        private void LoadWeeks(RosterPatternModel aPattern)
        {
            _weeks.Clear();
            for (var w = 1; w <= Math.Max(1, aPattern.CycleWeeks); w++)
            {
                var blocks = aPattern.Blocks.Where(b => b.Week == w).ToList();
                _weeks.Add(EditorFor(w, blocks));
            }
            EnsureWeeks();
            _week = 0;
            BuildTabs();
            Summary();
        }

        private DayPlanEditor EditorFor(int aWeek, List<RosterPatternBlockModel> aBlocks)
        {
            var ed = new DayPlanEditor(allowMultipleAreas: false, allowBookable: false,
                hint: T.Or("lblweek", "Week") + " " + aWeek + " · " + T.Or("lbldayplan", "Dagplan"));
            var plans = new List<DayPlanEditor.PlanVm>();
            // Builds a signature per day from its blocks in start order, then groups days with
            // equal signatures into one plan. Monday to Friday with the same shift and break
            // become one plan with days 1–5. The blocks are taken from the first day in the group,
            // since the others match it.
            foreach (var g in aBlocks.GroupBy(b => b.Day).Select(g => new { Day = g.Key, Sig = string.Join("|", g.OrderBy(b => b.StartMinutes).Select(b => b.IsBreak + ";" + b.StartMinutes + ";" + b.EndMinutes + ";" + b.Memo + ";" + b.Bookable)), Src = g.ToList() }).GroupBy(x => x.Sig))
            {
                var pv = new DayPlanEditor.PlanVm { Days = g.OrderBy(x => x.Day).Select(x => x.Day).ToList() };
                foreach (var b in g.First().Src.OrderBy(x => x.StartMinutes))
                    pv.Blocks.Add(new DayPlanEditor.BlockVm
                    {
                        Kind = b.IsBreak ? DayPlanEditor.BlockKind.Break : DayPlanEditor.BlockKind.Shift,
                        // Minuten voorbij middernacht terug binnen de dag brengen.
                        Start = TimeSpan.FromMinutes(b.StartMinutes % 1440),
                        End = TimeSpan.FromMinutes(b.EndMinutes % 1440),
                        Memo = b.Memo ?? string.Empty, Bookable = b.Bookable
                    });
                plans.Add(pv);
            }
            // A week without blocks gets a 9:00–17:00 shift plan for days 1–5. For weeks after the
            // first, its days are cleared, so the new week counts no hours until days are picked.
            if (plans.Count == 0)
            {
                var pv = new DayPlanEditor.PlanVm { Days = new List<int> { 1, 2, 3, 4, 5 } };
                pv.Blocks.Add(new DayPlanEditor.BlockVm { Kind = DayPlanEditor.BlockKind.Shift, Start = TimeSpan.FromHours(9), End = TimeSpan.FromHours(17) });
                if (aBlocks.Count == 0 && aWeek > 1) pv.Days.Clear();
                plans.Add(pv);
            }
            ed.SetPlans(plans);
            // Editor edits refresh the per-week hour totals on the tabs and the summary.
            ed.Changed += () => { BuildTabs(); Summary(); };
            return ed;
        }

        private void EnsureWeeks()
        {
            while (_weeks.Count < Cycle) _weeks.Add(EditorFor(_weeks.Count + 1, new List<RosterPatternBlockModel>()));
            if (_week >= Cycle) _week = 0;
        }

        /// <summary>
        /// Redraws one clickable card per cycle week, showing that week's hours and highlighting
        /// the selected one.
        /// </summary>
        private void BuildTabs()
        {
            _tabs.Children.Clear();
            for (var i = 0; i < Cycle; i++)
            {
                // Copies the loop variable, because the click lambda would otherwise see the final
                // value of i.
                var idx = i;
                var sel = i == _week;
                var face = new StackPanel();
                face.Children.Add(RosterUi.Label(T.Or("lblweek", "Week") + " " + (i + 1), 12.5, sel, sel ? "CardGridLink" : "CardGridText"));
                face.Children.Add(RosterUi.Muted(RosterFormat.Hours(_weeks[i].WeekMinutes), 11.5));
                var body = new Border
                {
                    CornerRadius = new CornerRadius(8), BorderThickness = new Thickness(sel ? 1.5 : 1),
                    Padding = new Thickness(12, 6, 14, 6), Margin = new Thickness(0, 0, 8, 0),
                    Child = face, Cursor = System.Windows.Input.Cursors.Hand
                };
                body.SetResourceReference(Border.BorderBrushProperty, sel ? "CardPrimary" : "CardToolBorder");
                body.SetResourceReference(Border.BackgroundProperty, sel ? "AccentSoft" : "CardGridRow");
                body.MouseLeftButtonUp += (s, e) => { _week = idx; BuildTabs(); };
                _tabs.Children.Add(body);
            }
            // Relies on _week < Cycle <= _weeks.Count, which EnsureWeeks maintains.
            _weekHost.Content = _weeks[_week];
        }

        private void Summary()
        {
            // Only weeks inside the cycle count. Two weeks of 2400 and 1800 minutes give 4200,
            // shown as 2100 per week. The guard covers Cycle 0, which occurs when nothing is
            // selected.
            var total = _weeks.Take(Cycle).Sum(w => w.WeekMinutes);
            _sumTitle.Text = ClubUtilities.ResolvePlural(T.Or("lblnweekcycle", "{0}-wekencyclus"), Cycle).Replace("{0}", Cycle.ToString())
                + " · " + T.Or("lblavgperweekfull", "gem. {0} per week").Replace("{0}", RosterFormat.Hours(Cycle > 0 ? total / Cycle : 0));
            _sumText.Text = T.Or("lblrosterpatternsummary",
                "De shifts verschijnen vanzelf in het rooster; verlof en ziekte worden overgeslagen.");
        }

        private void CopyWeek1()
        {
            var src = _weeks[0].Plans;
            for (var i = 1; i < Cycle; i++)
            {
                // Deep-copies plans and blocks for each target week so editors never share
                // objects. Weeks beyond the cycle are left untouched.
                var copy = src.Select(p => new DayPlanEditor.PlanVm
                {
                    Days = p.Days.ToList(),
                    Blocks = p.Blocks.Select(b => new DayPlanEditor.BlockVm
                    {
                        Kind = b.Kind, Start = b.Start, End = b.End, Memo = b.Memo, Bookable = b.Bookable
                    }).ToList()
                }).ToList();
                _weeks[i].SetPlans(copy);
            }
            BuildTabs();
            Summary();
        }

        private void ApplyTemplate()
        {
            var tag = (_template.SelectedItem as ComboBoxItem)?.Tag;
            var id = tag is int ? (int)tag : 0;
            var t = _templates.FirstOrDefault(x => x.Id == id);
            if (t == null) return;
            // Sets the cycle first. Its handler pads and redraws the current editors before
            // LoadWeeks replaces them with the template's weeks.
            _cycle.SelectedIndex = Math.Max(0, t.CycleWeeks - 1);
            // The name follows the template only for a new pattern or an empty name. Dates, end
            // date and effective date are kept.
            if (string.IsNullOrWhiteSpace(_name.Text) || _pattern.Id == 0) _name.Text = t.Name;
            LoadWeeks(new RosterPatternModel { CycleWeeks = t.CycleWeeks, Blocks = t.Blocks });
        }

        private RosterPatternModel Model()
        {
            // Start is snapped to a Monday and the end date loses its time part. The id and owner
            // carry over, so saving updates rather than duplicates a stored pattern.
            var m = new RosterPatternModel
            {
                Id = _pattern.Id,
                OwnerId = _pattern.OwnerId > 0 ? _pattern.OwnerId : _view.ClubId,
                EmployeeId = _empId,
                Name = _name.Text.Trim(),
                CycleWeeks = Cycle,
                StartDate = RosterFormat.MondayOf(_start.SelectedDate ?? DateTime.Today),
                EndDate = _end.SelectedDate?.Date
            };
            // Flattens each plan into one block per day it covers, numbering weeks from 1 and
            // skipping memo blocks. A plan for five days with a shift and a break yields ten
            // blocks. Minutes are cast to int, dropping any seconds.
            for (var w = 0; w < Cycle; w++)
                foreach (var plan in _weeks[w].ToModels())
                    foreach (var d in plan.Days)
                        foreach (var b in plan.Blocks.Where(x => !x.IsMemo))
                            m.Blocks.Add(new RosterPatternBlockModel
                            {
                                Week = w + 1, Day = d, IsBreak = b.IsBreak,
                                StartMinutes = (int)b.Start.TotalMinutes, EndMinutes = (int)b.End.TotalMinutes,
                                Memo = b.Memo, Bookable = b.Bookable
                            });
            return m;
        }

        private void Save()
        {
            // Validation errors are shown only for weeks that have at least one day. Empty weeks
            // pass even if their blocks are invalid.
            for (var w = 0; w < Cycle; w++)
            {
                var err = _weeks[w].Validate();
                if (err != null && _weeks[w].DayCount > 0) { MessageDialog.Warn(this, T.Or("lblweek", "Week") + " " + (w + 1) + ": " + err); return; }
            }
            var m = Model();
            if (m.Name.Length == 0) { MessageDialog.Warn(this, T.Or("msgFillInAllFields", "Vul alle velden in.")); return; }
            var f = _view.User.RosterPatternFactory;
            try
            {
                var err = f.Validate(m);
                // The factory's error is used as a translation key, falling back to itself.
                if (err != null) { MessageDialog.Warn(this, T.Or(err, err)); return; }
                var from = _effective.SelectedDate ?? m.StartDate;
                // Changes never apply before the pattern starts. An effective date earlier than
                // the start date is raised to the start date.
                if (from < m.StartDate) from = m.StartDate;
                var result = f.Save(m, from, _view.MyName);
                // The template copy is written only after the pattern itself saved without
                // throwing.
                if (_asTemplate.IsChecked == true) f.SaveAsTemplate(m, m.Name, _view.MyName);
                _saved = true;
                // Setting DialogResult closes this modal window, so the confirmation is shown over
                // the owner instead.
                DialogResult = true;
                MessageDialog.Info(Owner, ClubUtilities.ResolvePlural(T.Or("lblrosterpatternsaved", "Vast rooster bewaard: {0} shifts aangemaakt."), result.ShiftsGenerated).Replace("{0}", result.ShiftsGenerated.ToString()));
            }
            catch (Exception ex) { Fail(ex, "vast rooster opslaan"); }
        }

        private void Delete()
        {
            // Deletion applies from the effective date, or from today when it is empty, and only
            // after the user confirms a prompt that defaults to no.
            var from = _effective.SelectedDate ?? DateTime.Today;
            var msg = T.Or("msgdeleterosterpattern", "Vast rooster \"{0}\" verwijderen? De aangemaakte shifts vanaf {1} verdwijnen; eerdere weken en met de hand gewijzigde dagen blijven.")
                .Replace("{0}", _pattern.Name).Replace("{1}", from.ToString("d"));
            if (!MessageDialog.AskDefaultNo(this, msg)) return;
            try { _view.User.RosterPatternFactory.Delete(_pattern.Id, from); _saved = true; DialogResult = true; }
            catch (Exception ex) { Fail(ex, "vast rooster verwijderen"); }
        }
    }
}
