/*
 * A modal dialog shown when new dated plans fall on days that already have shifts for the
 * employee, and it returns how to handle those days. Ask skips the dialog and returns Skip for a
 * null or empty conflict list, otherwise it shows the window and returns Mode only when ShowDialog
 * returns true. The window lists up to six conflicting days with their existing shift ranges,
 * counts the rest, and offers three radio cards. The continue button calls Choose, which maps the
 * checked card to a mode and sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  /// <summary>
  /// Modaal bij al geplande dagen: toont de bestaande shifts van die dagen en laat kiezen tussen
  /// "overslaan" (standaard), "vervangen" en "allebei houden".
  /// </summary>
  internal sealed class ShiftConflictWindow : RosterDialog
  {
    private readonly RadioButton _skip;
    private readonly RadioButton _replace;
    private readonly RadioButton _both;

    /// <summary>Null bij annuleren, anders de gekozen modus.</summary>
    public AddShiftsConflictMode? Mode { get; private set; }

    private ShiftConflictWindow(Window aOwner, List<ShiftConflictDay> aConflicts, string aName)
      : base(aOwner, T.Or("lblexistingshifts", "Bestaande shifts"), 520, 600)
    {
      AddPrimary(T.Or("btnContinue", "Verder"), delegate { Choose(); });
      AddCancel();

      // Only the first word of the name is used in the sentence, and a blank name gives a generic
      // phrase.
      string who = string.IsNullOrWhiteSpace(aName) ? T.Or("lblthisemployee", "deze medewerker") : aName.Split(' ')[0];

      var lead = new TextBlock { FontSize = 13, TextWrapping = TextWrapping.Wrap };
      lead.Inlines.Add(new Run(T.Or("lblondays", "Op") + " "));
      lead.Inlines.Add(new Run(aConflicts.Count + " " + ClubUtilities.ResolvePlural(T.Or("lbldays", "dagen"), aConflicts.Count)) { FontWeight = FontWeights.Bold });
      lead.Inlines.Add(new Run(" " + T.Or("lblhasshiftalready", "heeft {0} al een shift:").Replace("{0}", who)));
      AddRow(lead, 10);

      // De dagen met hun bestaande shifts.
      var list = new StackPanel();
      // At most six days are listed; with nine conflicts, six rows appear and then "+ 3 meer".
      foreach (var day in aConflicts.Take(6))
      {
        string line = RosterFormat.DayShort(day.Date) + " " + day.Date.ToString("dd/MM") + " · " +
          string.Join(", ", day.ExistingShifts.Select(x => RosterFormat.Range(x.Start, x.End)));
        var text = RosterUi.Label(line, 12.5, false, "CardGridText");
        text.Margin = new Thickness(12, 7, 12, 7);
        var row = new Border { BorderThickness = new Thickness(0, 0, 0, 1), Child = text };
        row.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
        list.Children.Add(row);
      }
      if (aConflicts.Count > 6)
      {
        var more = RosterUi.Muted("+ " + (aConflicts.Count - 6) + " " + T.Or("lblmore", "meer"), 12.5);
        more.Margin = new Thickness(12, 7, 12, 7);
        list.Children.Add(more);
      }
      var card = RosterUi.Card(list, new Thickness(0));
      card.Margin = new Thickness(0, 0, 0, 14);
      AddRow(card, 14);

      // De keuzes als tegelkaarten.
      AddRow(RosterUi.RadioCard("conflict", T.Or("lblskip", "Overslaan"), T.Or("lblskipdesc", "Die dagen niet plannen."), false, out _skip), 0);
      AddRow(RosterUi.RadioCard("conflict", T.Or("lblreplace", "Vervangen"), T.Or("lblreplacedesc", "De bestaande shift wordt vervangen."), false, out _replace), 0);
      AddRow(RosterUi.RadioCard("conflict", T.Or("lblkeepboth", "Allebei houden"), T.Or("lblkeepbothdesc2", "De nieuwe shift komt erbij."), false, out _both), 0);
      _skip.IsChecked = true;   // De veilige keuze.

      // The height follows the content, which varies with the number of rows listed.
      SizeToContent = SizeToContent.Height;
    }

    /// <summary>
    /// Toont het modaal als er conflicten zijn en geeft de gekozen modus terug; zonder conflicten
    /// meteen "overslaan" zonder dialoog. Null bij annuleren.
    /// </summary>
    public static AddShiftsConflictMode? Ask(Window aOwner, List<ShiftConflictDay> aConflicts, string aName = null)
    {
      // With nothing to resolve, Skip is returned without showing a dialog.
      if (aConflicts == null || aConflicts.Count == 0) return AddShiftsConflictMode.Skip;

      var win = new ShiftConflictWindow(aOwner, aConflicts, aName);
      return win.ShowDialog() == true ? win.Mode : null;
    }

    private void Choose()
    {
      // Replace and KeepBoth are tested first, so any other state resolves to Skip.
      Mode = _replace.IsChecked == true ? AddShiftsConflictMode.Replace
           : _both.IsChecked == true ? AddShiftsConflictMode.KeepBoth
           : AddShiftsConflictMode.Skip;
      DialogResult = true;
    }
  }
}
