/*
 * Edits or deletes one roster block in a modal dialog: a shift with its breaks, a memo, or a lone
 * break. The constructor builds only the rows that fit the entry's kind, and makes them read-only
 * when the view does not allow editing. Every time box feeds UpdateNet, which uses TryTimes to
 * turn the texts into DateTimes on the entry's day, rolling past midnight where needed. Save and
 * Delete write either through StaffScheduleFactory for shifts or through a ScheduleItem for the
 * other kinds. Run shows the dialog and returns _saved, which is set only after a write that did
 * not throw.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TorveNo
{
    // Bewerken of verwijderen van één blok — openen door te klikken op het blok:
    // een shift (met zijn pauzes), een memo of een losse pauze.
    internal sealed class ShiftEditWindow : RosterDialog
    {
        private readonly EmployeeRosterView _view;
        private readonly RosterEntry _entry;
        private readonly bool _canEdit;
        /// <summary>
        /// _memo stays null for an orphan break, and _from and _to are assigned before any break
        /// row is built, because building a break row already calls UpdateNet.
        /// </summary>
        private readonly TextBox _from, _to, _memo;
        /// <summary>
        /// Only assigned for shifts; Save reads it only on the shift path.
        /// </summary>
        private readonly CheckBox _bookable;
        private readonly StackPanel _breaks = new StackPanel();
        /// <summary>
        /// Mirrors the rows in _breaks in the same order; TryTimes reads the break times from this
        /// list, not from the panel, so a row and its pair must be added and removed together.
        /// </summary>
        private readonly List<Tuple<TextBox, TextBox>> _breakRows = new List<Tuple<TextBox, TextBox>>();
        private readonly TextBlock _net = new TextBlock { FontSize = 12.5, VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Only created when editing is allowed, which is also the only case in which the delete
        /// button that reveals it exists.
        /// </summary>
        private readonly Border _confirm;
        /// <summary>
        /// Read by Run after the dialog closes; closing any other way leaves it false.
        /// </summary>
        private bool _saved;

        private ShiftEditWindow(Window aOwner, EmployeeRosterView aView, RosterEntry e)
            : base(aOwner, TitleOf(aView, e), 560, 640)
        {
            _view = aView;
            _entry = e;
            _canEdit = aView.CanEdit;
            bool shift = e.Kind == RosterKind.Shift;

            // With edit rights the footer gets Save plus a cancel with default text, otherwise
            // only a close button.
            if (_canEdit)
            {
                AddPrimary(T.Or("btnSave", "Opslaan"), (_, __) => Save());
                AddCancel(null);
            }
            else
                AddCancel(T.Or("btnClose", "Sluiten"));

            // ---- wat ----
            _net.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            _net.FontSize = 12;
            _net.HorizontalAlignment = HorizontalAlignment.Right;
            string what = e.Day.ToString("dddd dd/MM/yyyy");
            if (e.FromPattern)
            {
                // Leeft in het vaste rooster, niet ingevuld voor deze dag
                string patName = null;
                // A failing pattern lookup is swallowed, and the label then just omits the pattern
                // name.
                try { patName = aView.User.RosterPatternFactory.GetPattern(e.Block.PatternId)?.Name; } catch { }
                what += " · ↻ " + T.Or("lblfromroster", "uit vast rooster")
                      + (string.IsNullOrEmpty(patName) ? "" : " \"" + patName + "\"");
            }
            AddRow(RosterUi.Muted(what, 12.5), 10);

            if (e.FromPattern && _canEdit)
            {
                // Wijzigen maakt deze dag een uitzondering op het patroon — eerlijk zeggen, niet stilzwijgend afwijken.
                var warn = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 12.5 };
                warn.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
                warn.Inlines.Add(new Run(T.Or("lblbecomesexception", "Deze dag wordt een uitzondering op het vaste rooster.") + " "));
                var lnk = RosterUi.Link(T.Or("lbleditroster", "Vast rooster bewerken"), (_, __) =>
                {
                    // Closes this dialog first, so Run returns false; the view reloads only when
                    // the pattern editor reports a change.
                    DialogResult = false;                       // dit venster sluiten
                    if (RosterPatternEditWindow.Run(Owner, _view, e.EmployeeId, e.Block.PatternId))
                        _view.Reload();
                }, "CardGridLink");
                var warnRow = new WrapPanel();
                warnRow.Children.Add(warn);
                warnRow.Children.Add(lnk);
                AddRow(RosterUi.Notice(warnRow, "ChipBlueBg", null), 14);
            }

            // van – tot (+ netto gewerkt), één rij
            _from = RosterUi.TimeBox(e.Start.TimeOfDay);
            _to = RosterUi.TimeBox(e.End.TimeOfDay);
            _from.HorizontalAlignment = HorizontalAlignment.Stretch;
            _to.HorizontalAlignment = HorizontalAlignment.Stretch;
            _from.TextChanged += (_, __) => UpdateNet();
            _to.TextChanged += (_, __) => UpdateNet();
            Grid fromToX = Columns(Tuple.Create<UIElement, double>(RosterDialog.Field(T.Or("lblFrom", "Van"), _from), 1),
                                   Tuple.Create<UIElement, double>(RosterDialog.Field(T.Or("lblTo", "Tot"), _to), 1));
            // The net-worked line is shown only for shifts, matching UpdateNet, which returns
            // early for every other kind.
            if (shift)
            {
                AddRow(fromToX, 4);
                _net.Margin = new Thickness(0, 0, 0, 10);
                AddRow(_net, 14);
            }
            else
                AddRow(fromToX, 10);

            // ---- memo ----
            if (e.Kind != RosterKind.OrphanBreak)
            {
                // The placeholder differs by kind; memos also get a taller, multi-line box below.
                _memo = RosterUi.TextField(e.Memo, e.Kind == RosterKind.Memo ? T.Or("lblmemotext", "tekst van de memo") : T.Or("lblmemoexample", "bv. onthaal"));
                _memo.MaxLength = 2048;
                if (e.Kind == RosterKind.Memo)
                {
                    _memo.AcceptsReturn = true;
                    _memo.Height = 80;
                    _memo.TextWrapping = TextWrapping.Wrap;
                    _memo.VerticalContentAlignment = VerticalAlignment.Top;
                }
                AddRow(RosterDialog.Field(T.Or("lblmemo", "Memo"), _memo), 10);
            }

            // ---- boekbaarheid ----
            if (shift)
            {
                var bk = new DockPanel();
                // The switch is docked right before the text is added, so the text stack fills the
                // remaining width.
                _bookable = RosterUi.Switch(string.Empty, e.Block.Bookable);
                DockPanel.SetDock(_bookable, Dock.Right);
                bk.Children.Add(_bookable);
                var bkText = new StackPanel();
                bkText.Children.Add(RosterUi.Label(T.Or("lblbookableforappointments", "Boekbaar voor afspraken"), 13, true, "CardGridText"));
                bkText.Children.Add(RosterUi.Muted(T.Or("lblbookablehint", "Chatbot, leadplanner en agenda mogen hierop boeken."), 12));
                bk.Children.Add(bkText);
                AddRow(bk, 11);

                // ---- pauzes ----
                AddRow(RosterUi.FieldLabel(T.Or("lblbreaks", "Pauzes")), 0);
                AddRow(_breaks, 4);
                // Existing breaks are always listed, but the trash button and the add link appear
                // only with edit rights.
                foreach (StaffShiftBlockModel br in e.Breaks)
                    AddBreakRow(br.Start.TimeOfDay, br.End.TimeOfDay);
                if (_canEdit)
                    AddRow(RosterUi.Link("+ " + T.Or("lbladdbreak", "Pauze"), (_, __) => ProposeBreak(), "CardGridLink"), 10);
            }

            // ---- verwijderen ----
            if (_canEdit)
            {
                string del = shift ? T.Or("lbldeleteshift", "Shift verwijderen")
                             : e.Kind == RosterKind.Memo ? T.Or("lbldeletememo", "Memo verwijderen")
                             : T.Or("lbldeletebreak", "Pauze verwijderen");
                // This button only reveals the confirmation banner; the delete itself runs from
                // the banner's own button.
                var delBtn = RosterUi.Tool(del, (_, __) => _confirm.Visibility = Visibility.Visible);
                delBtn.SetResourceReference(FrameworkElement.StyleProperty, "CardToolDanger");
                delBtn.HorizontalAlignment = HorizontalAlignment.Left;
                delBtn.Margin = new Thickness(0, 12, 0, 10);
                AddRow(delBtn, 14);

                // bevestigingsbanner
                var c = new StackPanel();
                // The plural form is chosen from the break count and {0} is then filled with that
                // count, so a shift with 2 breaks reads as the resolved template with 2 in it.
                string confirmText = shift
                    ? ClubUtilities.ResolvePlural(T.Or("msgdeleteshiftbreaks", "Shift en {0} pauze(s) verwijderen?"), e.Breaks.Count).Replace("{0}", e.Breaks.Count.ToString())
                    : del + "?";
                c.Children.Add(RosterUi.Label(confirmText, 13, true, "ChipRedText"));
                TextBlock sub = RosterUi.Label(T.Or("msgcannotundo", "Dit kan niet ongedaan gemaakt worden."), 12.5, false, "ChipRedText");
                sub.Margin = new Thickness(0, 2, 0, 10);
                c.Children.Add(sub);
                var cRow = new StackPanel { Orientation = Orientation.Horizontal };
                var yes = RosterUi.Danger(T.Or("btnRemove", "Verwijderen"), (_, __) => Delete());
                yes.Margin = new Thickness(0, 0, 8, 0);
                cRow.Children.Add(yes);
                cRow.Children.Add(RosterUi.Tool(T.Or("lblnotafterall", "Toch niet"), (_, __) => _confirm.Visibility = Visibility.Collapsed));
                c.Children.Add(cRow);
                _confirm = RosterUi.Notice(c, "ChipRedBg", "RosterSickBorder");
                _confirm.Visibility = Visibility.Collapsed;
                AddRow(_confirm, 0);
            }

            // Must stay after every AddRow so the recursive walk reaches all inputs, including
            // those in the confirmation banner.
            if (!_canEdit)
                DisableInputs(Form);

            // Sets the initial net text once, after all break rows exist.
            UpdateNet();
            SizeToContent = SizeToContent.Height;            // het venster volgt de inhoud
            // Content-sized height is capped 40 pixels below the work area; the base dialog is
            // given 560 by 640 before that.
            MaxHeight = SystemParameters.WorkArea.Height - 40;
        }

        private static string TitleOf(EmployeeRosterView aView, RosterEntry e)
        {
            // A lone break borrows the "lbladdbreak" text key for its title.
            return (e.Kind == RosterKind.Shift ? T.Or("lblshift", "Shift") : e.Kind == RosterKind.Memo ? T.Or("lblmemo", "Memo") : T.Or("lbladdbreak", "Pauze"))
                 + " · " + aView.RosterData_Name(e.EmployeeId);
        }

        public static bool Run(Window aOwner, EmployeeRosterView aView, RosterEntry e)
        {
            // Without an entry or block nothing is shown and false is returned.
            if (e?.Block == null) return false;
            var w = new ShiftEditWindow(aOwner, aView, e);
            w.ShowDialog();
            return w._saved;
        }

        // ---- helpers ----

        // Alleen-lezen: tekstvakken vergrendeld, vinkjes uit, knoppen verborgen.
        private static void DisableInputs(Panel aPanel)
        {
            // Recurses into panels and into borders whose child is a panel; any other element,
            // such as a border around something else, is left as it is.
            foreach (var child in aPanel.Children)
            {
                if (child is TextBox tb) tb.IsReadOnly = true;
                else if (child is CheckBox cb) cb.IsEnabled = false;
                else if (child is Panel p) DisableInputs(p);
                else if (child is Border b && b.Child is Panel bp) DisableInputs(bp);
                else if (child is Button btn) btn.Visibility = Visibility.Collapsed;
            }
        }

        private void AddBreakRow(TimeSpan aStart, TimeSpan aEnd)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 6) };
            TextBox a = RosterUi.TimeBox(aStart, 80), b = RosterUi.TimeBox(aEnd, 80);
            var lMin = RosterUi.Muted(string.Empty, 12);
            lMin.Margin = new Thickness(10, 0, 0, 0);
            void UpdateMin()
            {
                // The minutes label only shows when the end is later than the start on the same
                // day, so 23:45–00:15 shows nothing even though TryTimes counts it as 30 minutes.
                if (RosterUi.ParseTime(a.Text) is TimeSpan s && RosterUi.ParseTime(b.Text) is TimeSpan t && t > s)
                    lMin.Text = (int)(t - s).TotalMinutes + " min";
                else
                    lMin.Text = string.Empty;
                // Every edit of a break time also refreshes the shift's net total.
                UpdateNet();
            }
            a.TextChanged += delegate (object _, TextChangedEventArgs __) { UpdateMin(); };
            b.TextChanged += delegate (object _, TextChangedEventArgs __) { UpdateMin(); };
            row.Children.Add(a);
            row.Children.Add(new TextBlock { Text = "–", Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center });
            row.Children.Add(b);
            row.Children.Add(lMin);
            var pair = Tuple.Create(a, b);
            if (_canEdit)
                row.Children.Add(RosterUi.Trash((_, __) =>
                {
                    // Removing both the row and its pair keeps TryTimes and the visible rows in
                    // step.
                    _breaks.Children.Remove(row);
                    _breakRows.Remove(pair);
                    UpdateNet();
                }));
            // The pair is registered before UpdateMin runs, so the first net total already
            // subtracts the new break.
            _breakRows.Add(pair);
            _breaks.Children.Add(row);
            UpdateMin();
        }

        // Voorstellen: halverwege de shift, 30 min.
        private void ProposeBreak()
        {
            // Returns silently if either shift time does not parse. For example, 22:00–06:00
            // becomes 1320 to 1800 minutes, the midpoint is 1560, rounded down to a 30-minute step
            // and wrapped by 1440, which gives 02:00–02:30.
            if (!(RosterUi.ParseTime(_from.Text) is TimeSpan s) || !(RosterUi.ParseTime(_to.Text) is TimeSpan eTime)) return;
            if (eTime <= s) eTime = eTime.Add(TimeSpan.FromDays(1));
            // Another trace: 09:00–17:15 gives (540+1035)/2 = 787.5, floored to 780, which yields
            // 13:00.
            TimeSpan mid = TimeSpan.FromMinutes(Math.Floor((s.TotalMinutes + eTime.TotalMinutes) / 2.0 / 30) * 30 % 1440);
            AddBreakRow(mid, mid.Add(TimeSpan.FromMinutes(30)));
        }

        private bool TryTimes(out DateTime aStart, out DateTime aEnd, out List<ValueTuple<DateTime, DateTime>> aBreaks)
        {
            aStart = aEnd = default;
            aBreaks = new List<ValueTuple<DateTime, DateTime>>();
            // Any unparseable box, including a single break box, fails the whole conversion, and
            // the outputs then stay default or partly filled.
            if (!(RosterUi.ParseTime(_from.Text) is TimeSpan s) || !(RosterUi.ParseTime(_to.Text) is TimeSpan eTime)) return false;
            aStart = _entry.Day.Add(s);
            aEnd = _entry.Day.Add(eTime);
            // An end at or before the start means the shift runs past midnight, for example
            // 22:00–06:00 ends at 06:00 the next day.
            if (aEnd <= aStart) aEnd = aEnd.AddDays(1);
            foreach (Tuple<TextBox, TextBox> row in _breakRows)
            {
                if (!(RosterUi.ParseTime(row.Item1.Text) is TimeSpan bs) || !(RosterUi.ParseTime(row.Item2.Text) is TimeSpan be)) return false;
                DateTime bt = _entry.Day.Add(bs);
                // For a 22:00–06:00 shift, a break at 02:00 moves to 02:00 on the next day.
                if (bt < aStart) bt = bt.AddDays(1);   // vóór de start: na middernacht, de dag erna
                // The break end is anchored to the break start's date, so a break crossing
                // midnight also rolls forward a day.
                DateTime bu = bt.Date.Add(be);
                if (bu <= bt) bu = bu.AddDays(1);
                aBreaks.Add(ValueTuple.Create(bt, bu));
            }
            return true;
        }

        private void UpdateNet()
        {
            if (_entry.Kind != RosterKind.Shift) return;
            if (!TryTimes(out DateTime s, out DateTime e, out List<ValueTuple<DateTime, DateTime>> brs)) { _net.Text = string.Empty; return; }
            // Each break is clipped to the shift's bounds, and a break that ends up with no
            // overlap counts as 0. For example, 09:00–17:00 is 480 minutes, a 12:00–12:30 break
            // takes 30, and 450 is then formatted by RosterFormat.Hours.
            int net = (int)(e - s).TotalMinutes - brs.Sum(b =>
            {
                DateTime bb = b.Item2 > e ? e : b.Item2, ee = b.Item1 < s ? s : b.Item1;
                return Math.Max(0, (int)(bb - ee).TotalMinutes);
            });
            _net.Text = T.Or("lblxworked", "{0} gewerkt").Replace("{0}", RosterFormat.Hours(net));
        }

        private void Save()
        {
            if (!TryTimes(out DateTime s, out DateTime e, out List<ValueTuple<DateTime, DateTime>> brs))
            {
                MessageDialog.Warn(this, T.Or("msgFillInAllFields", "Vul alle velden in."));
                return;
            }
            StaffScheduleFactory f = _view.User.StaffScheduleFactory;
            try
            {
                // The absence check below runs only when the start or end actually differs from
                // the stored values.
                bool timesChanged = s != _entry.Start || e != _entry.End;
                if (_entry.Kind == RosterKind.Shift)
                {
                    // The break check applies to shifts only; for the other kinds _breakRows is
                    // empty.
                    if (!StaffScheduleFactory.BreaksInsideShift(s, e, brs))
                    {
                        MessageDialog.Warn(this, T.Or("msgbreakinsideshift", "Een pauze moet binnen de shift vallen."));
                        return;
                    }
                    if (timesChanged && !_view.ConfirmDespiteAbsence(_entry.EmployeeId, s, e)) return;
                    // A null check state on the switch counts as not bookable.
                    f.UpdateShift(_entry.Block.Id, s, e, _memo?.Text ?? string.Empty, _bookable.IsChecked == true, _view.MyName, brs);
                }
                else
                {
                    // Memos and lone breaks are written through a ScheduleItem built from the
                    // block id, and the note is only set when a memo box exists.
                    ScheduleItem it = new ScheduleItem(_view.User, _entry.Block.Id)
                    {
                        StartTime = s,
                        StopTime = e,
                    };
                    if (_memo != null) it.Note = _memo.Text;
                    it.CreatedBy = _view.MyName;
                    it.Update();
                }
                // Both flags are set only after the write returned; DialogResult true closes the
                // dialog.
                _saved = true;
                DialogResult = true;
            }
            catch (Exception ex) { Fail(ex, "shift opslaan"); }
        }

        private void Delete()
        {
            try
            {
                // Shifts are removed through the factory, while the other kinds go through
                // ScheduleItem.Delete on the block id.
                if (_entry.Kind == RosterKind.Shift)
                    _view.User.StaffScheduleFactory.DeleteShift(_entry.Block.Id);
                else
                    new ScheduleItem(_view.User, _entry.Block.Id).Delete();
                _saved = true;
                DialogResult = true;
            }
            catch (Exception ex) { Fail(ex, "shift verwijderen"); }
        }
    }
}
