/*
 * A modal dialog collects a week, a set of people and print options, then builds a week table and
 * passes it to RosterPrinter.PrintTable when Print or PDF is clicked. The constructor adds the
 * rows in order and keeps the choices in fields, which the segment callbacks update. Go reads
 * those fields, loads roster data for the chosen seven days, and turns each person's entries for a
 * day into one multi-line cell. It then adds headers, relative column widths, a title, a subtitle,
 * top-right notes and a footer. The window closes with a true result only when printing reports
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo;

/// <summary>
/// Rooster afdrukken of als PDF: kiezen welke week, welke namen en de opties,
/// daarna naar de systeem-printdialoog (of de Microsoft PDF-printer).
/// </summary>
internal sealed class RosterPrintWindow : RosterDialog
{
    private readonly EmployeeRosterView _view;
    /// <summary>
    /// Period 0 uses this Monday as is, period 1 adds seven days, and period 2 falls back to it
    /// when no date is picked.
    /// </summary>
    private DateTime _monday;
    /// <summary>
    /// Segment index: 0 this week, 1 next week, 2 a picked date. It starts at 0 to match the
    /// segment's default.
    /// </summary>
    private int _period;
    private readonly DatePicker _pick;

    private readonly ComboBox _who = RosterUi.Combo();
    /// <summary>
    /// Starts true to match layout segment 0, "A4 landscape".
    /// </summary>
    private bool _landscape = true;
    private readonly CheckBox _memos;
    private readonly CheckBox _absences;
    private readonly CheckBox _breaks;

    private RosterPrintWindow(Window aOwner, EmployeeRosterView aView, DateTime aMonday)
        : base(aOwner, T.Or("lblprintroster", "Rooster afdrukken"), 460, 560)
    {
        _view = aView;
        _monday = aMonday;

        // Both buttons run Go; only the PDF flag differs.
        AddPrimary(T.Or("lblprint", "Afdrukken"), (_, _) => Go(aPdf: false));
        var lPdf = RosterUi.Tool("PDF", (_, _) => Go(aPdf: true));
        Actions.Children.Add(lPdf);
        AddCancel();

        AddRow(RosterUi.FieldLabel(T.Or("lblperiod", "Periode")));
        _pick = RosterUi.DateBox(aMonday, 150);
        // Hidden until segment 2 ("choose") is selected.
        _pick.Visibility = Visibility.Collapsed;
        _pick.Margin = new Thickness(0, 8, 0, 0);
        var lPeriods = RosterUi.Segments(
            [T.Or("lblThisWeek", "Deze week"), T.Or("btnNextWeek", "Volgende week"),
             T.Or("lblchoose", "Kiezen")],
            0, i =>
        {
            _period = i;
            _pick.Visibility = i == 2 ? Visibility.Visible : Visibility.Collapsed;
        }, out _);
        lPeriods.HorizontalAlignment = HorizontalAlignment.Left;
        AddRow(lPeriods);
        AddRow(_pick, 14);

        // Combo index 0 stands for the filtered Shown list and index 1 for all People; the counts
        // appear in the labels.
        int lShown = aView.Shown.Count, lAll = aView.People.Count;
        // Uses a plain string Replace, so a translated label must keep the literal "{0}".
        _who.Items.Add(T.Or("lblcurrentfilter", "Huidige filter ({0})").Replace("{0}", lShown.ToString()));
        _who.Items.Add(T.Or("lbleveryonen", "Iedereen ({0})").Replace("{0}", lAll.ToString()));
        _who.SelectedIndex = 0;
        AddRow(Field(T.Or("lblemployees", "Medewerkers"), _who), 14);

        AddRow(RosterUi.FieldLabel(T.Or("lbllayout", "Indeling")));
        var lLay = RosterUi.Segments(
            [T.Or("lbla4landscape", "A4 liggend"), T.Or("lbla4portrait", "A4 staand")], 0,
            i => _landscape = i == 0, out _);
        lLay.HorizontalAlignment = HorizontalAlignment.Left;
        AddRow(lLay, 14);

        _memos = RosterUi.Check(T.Or("lblshowmemos", "Memo's tonen"), true);
        _absences = RosterUi.Check(T.Or("lblshowabsences", "Verlof en ziekte tonen"), true);
        _breaks = RosterUi.Check(T.Or("lblshowbreaksapart", "Pauzes apart tonen"));
        AddRow(_memos, 6);
        AddRow(_absences, 6);
        AddRow(_breaks);

        // The height follows the content, while the width stays at 460.
        SizeToContent = SizeToContent.Height;
    }

    public static void Run(Window aOwner, EmployeeRosterView aView, DateTime aMonday)
    {
        var lWindow = new RosterPrintWindow(aOwner, aView, aMonday);
        lWindow.ShowDialog();
    }

    private void Go(bool aPdf)
    {
        // Segment 2 passes the picked date through RosterFormat.MondayOf, or uses _monday when the
        // picker is empty.
        DateTime lMonday = _period switch
        {
            1 => _monday.AddDays(7),
            2 => RosterFormat.MondayOf(_pick.SelectedDate ?? _monday),
            _ => _monday,
        };
        var lPeople = _who.SelectedIndex == 1 ? _view.People : _view.Shown;
        RosterData lData;
        try
        {
            // The range ends at the following Monday. On an error, Fail reports it and the dialog
            // stays open.
            lData = RosterData.Load(_view.User, lMonday, lMonday.AddDays(7), lPeople, _view.ClubId);
        }
        catch (Exception lEx)
        {
            Fail(lEx, "afdruk laden");
            return;
        }

        // One name column, seven day columns and one hours column give nine headers, and every
        // line must match them.
        var lDays = Enumerable.Range(0, 7).Select(i => lMonday.AddDays(i)).ToList();
        var lHeads = new List<string> { T.Or("lblEmployee", "Medewerker") };
        lHeads.AddRange(lDays.Select(d => $"{RosterFormat.DayShort(d)} {d.Day}"));
        lHeads.Add(T.Or("lblhours", "Uren"));
        // The widths are proportions: 2.2 + 7×1 + 0.8 = 10, so the name column gets 22% of the
        // page width and each day gets 10%.
        var lWidths = new List<float> { 2.2f };
        lWidths.AddRange(lDays.Select(_ => 1f));
        lWidths.Add(0.8f);

        var lLines = new List<string[]>();
        foreach (var lPerson in lPeople)
        {
            var lLine = new List<string> { lPerson.Name };
            foreach (var lDay in lDays)
            {
                var lParts = new List<string>();
                foreach (var lEntry in lData.Cell(lPerson.Id, lDay))
                {
                    if (lEntry.IsAbsence)
                    {
                        // An unchecked box, or a null IsChecked, skips absences.
                        if (_absences.IsChecked != true)
                            continue;
                        var lPart = lEntry.Absence.Part switch
                        {
                            1 => T.Or("lblmorningshort", "VM") + " ",
                            2 => T.Or("lblafternoonshort", "NM") + " ",
                            _ => string.Empty,
                        };
                        // The leading "~" makes the printer draw the cell in italics. Part 1 or 2
                        // adds a morning or afternoon prefix, and "?" marks a pending entry; a
                        // pending afternoon sick day gives "~NM ziek?".
                        lParts.Add("~" + lPart + (lEntry.Kind == RosterKind.Sick
                            ? T.Or("lblsickshort", "ziek") : T.Or("lblleaveshort", "verlof")) +
                            (lEntry.Pending ? "?" : string.Empty));
                    }
                    else if (lEntry.Kind == RosterKind.Shift)
                    {
                        var lText = RosterFormat.ShortRange(lEntry.Start, lEntry.End);
                        // Only the first line of the memo, trimmed, is added below the time range.
                        if (_memos.IsChecked == true && !string.IsNullOrWhiteSpace(lEntry.Memo))
                            lText += "\n" + lEntry.Memo.Split('\n')[0].Trim();
                        lParts.Add(lText);
                        // Each break becomes its own line in the cell.
                        if (_breaks.IsChecked == true)
                            foreach (var lBreak in lEntry.Breaks)
                                lParts.Add(T.Or("lbladdbreak", "pauze").ToLowerInvariant() + " "
                                    + RosterFormat.ShortRange(lBreak.Start, lBreak.End));
                    }
                    else if (lEntry.Kind == RosterKind.Memo)
                    {
                        if (_memos.IsChecked == true)
                            lParts.Add("✎ " + lEntry.Title);
                    }
                }
                // A day with no entries gives an empty cell.
                lLine.Add(string.Join("\n", lParts));
            }
            lLine.Add(RosterFormat.Hours(lData.PlannedMinutes(lPerson.Id)));
            lLines.Add(lLine.ToArray());
        }

        var lCulture = System.Globalization.CultureInfo.CurrentCulture;
        var lTitle = T.Or("lblrosterweek", "Uurrooster week {0}")
            .Replace("{0}", RosterFormat.IsoWeek(lMonday).ToString());
        var lSub = lMonday.ToString("d MMMM", lCulture) + " – "
            + lMonday.AddDays(6).ToString("d MMMM yyyy", lCulture) + " · "
            + (_view.User.CurrentClub?.Description ?? string.Empty);
        // Distinct non-empty group names, printed at the top right. Group must not be null,
        // because its Length is read.
        var lGroups = lPeople
            .Where(p => p.Group.Length > 0)
            .Select(p => p.Group).Distinct().ToList();
        string[] lRight =
        [
            string.Join(", ", lGroups),
            T.Or("lblprintedon", "afgedrukt {0}").Replace("{0}", DateTime.Now.ToString("dd/MM/yyyy HH:mm")),
        ];
        // The printer splits at "|": the note goes left and the total is right-aligned in bold.
        string lFooter = T.Or("lblprintfootnote", "Uren = netto (pauzes afgetrokken) · verlof en ziekte in cursief")
            + "|" + T.Or("lbltotal", "Totaal") + " " + RosterFormat.Hours(lData.TotalMinutes);

        var lDone = RosterPrinter.PrintTable(this, _view.User, lTitle, lSub, lHeads.ToArray(),
            lWidths.ToArray(), lLines, lFooter, _landscape, aPdf, lRight);
        // A canceled or failed print leaves the window open.
        if (lDone)
            DialogResult = true;
    }
}
