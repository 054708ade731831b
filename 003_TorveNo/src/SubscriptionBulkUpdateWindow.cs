/*
 * Shows a modal WPF dialog that applies one set of changes to many subscription lines at once.
 * Open filters and deduplicates the selected rows, shows the window and reports whether a run took
 * place. The constructor builds the command bar. FillFields fills the inputs and wires their
 * change events to Refresh, and BuildContent lays them out as rows registered in _dimRows. Refresh
 * dims inactive rows and rewrites the summary. StartAsync validates the inputs, asks for
 * confirmations, then applies one MemberSubscriptionBulkUpdate to each line on a background task
 * while _busy blocks closing, Escape and a second start.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{

  /// <summary>Bulkbewerkingen voor zoekactielijnen.</summary>
  internal sealed class SubscriptionBulkUpdateWindow : ConfigWindow
  {

    #region Fields

    /// <summary>
    /// Indices into _autoEndMode's three segments, in the order its labels are created: keep, set,
    /// clear.
    /// </summary>
    private const int AutoEndKeep = 0;
    private const int AutoEndSet = 1;
    private const int AutoEndClear = 2;

    private readonly ConnectedUser _user;
    /// <summary>
    /// Deduplicated by PaySequence in Open, which never opens the window when this list would be
    /// empty.
    /// </summary>
    private readonly List<SubscriptionSearchRow> _rows;
    /// <summary>
    /// True while StartAsync applies changes; the Closing and Escape handlers and StartAsync itself
    /// check it.
    /// </summary>
    private bool _busy;
    /// <summary>
    /// Segment 1 targets options instead of the amount; StartAsync passes that as OnOptions.
    /// </summary>
    private readonly SegmentedChoice _amountKind = new SegmentedChoice(new[] { T.Get("lblamount"), T.Get("lbloptions") });
    /// <summary>
    /// Index 2 is "=" (absolute value), read by IsSetValue; StartAsync maps index 1 to '-' and
    /// anything else to '+'.
    /// </summary>
    private readonly SegmentedChoice _amountOp = new SegmentedChoice(new[] { "+", "−", "=" });
    private readonly TextBox _amountValue = InvoiceCreateUi.ConfigTextBox(80, true);
    /// <summary>
    /// Created in the constructor because its first segment is the user's currency; index 1 ("%")
    /// makes Percent true unless the operator is "=".
    /// </summary>
    private readonly SegmentedChoice _amountUnit;
    private readonly SegmentedChoice _periodOp = new SegmentedChoice(new[] { "+", "−" });
    private readonly TextBox _periodValue = InvoiceCreateUi.ConfigTextBox(80, true);
    private readonly ComboBox _periodUnit = InvoiceCreateUi.ConfigComboBox(130);
    private readonly ComboBox _subscription = InvoiceCreateUi.ConfigComboBox(300);
    private readonly SegmentedChoice _turnsOp = new SegmentedChoice(new[] { "+", "−" });
    private readonly TextBox _turnsValue = InvoiceCreateUi.ConfigTextBox(80, true);
    private readonly CheckBox _chkPay = InvoiceCreateUi.Switch(false);
    private readonly ComboBox _pay = InvoiceCreateUi.ConfigComboBox(250);
    private readonly SegmentedChoice _autoEndMode = new SegmentedChoice(new[] { T.Or("lblNoChange", "Niet wijzigen"), T.Or("lblSet", "Instellen"), T.Or("lblClear", "Wissen") });
    private readonly DatePicker _autoEnd = InvoiceCreateUi.ConfigDatePicker(160);
    /// <summary>
    /// Each layout row paired with a predicate telling whether its input currently changes
    /// anything; Refresh turns this into the row's opacity.
    /// </summary>
    private readonly List<(FrameworkElement Element, Func<bool> Active)> _dimRows = new List<(FrameworkElement Element, Func<bool> Active)>();
    private readonly TextBlock _summary = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 12.5 };
    private readonly Button _start;

    /// <summary>True als de instellingen zijn opgeslagen.</summary>
    public bool Saved { get; private set; }

    #endregion

    #region Construction & property

    /// <summary>
    /// Order matters: _amountUnit must exist before FillFields hooks its event, FillFields sets
    /// defaults before BuildContent registers the rows, and Refresh runs last so dimming and
    /// summary match the defaults.
    /// </summary>
    private SubscriptionBulkUpdateWindow(Window aOwner, ConnectedUser aUser, List<SubscriptionSearchRow> aRows)
    {
      _user = aUser;
      _rows = aRows;
      _amountUnit = new SegmentedChoice(new[] { aUser.Currency, "%" });
      InvoiceCreateUi.InitConfig(this, aOwner, T.Or("lblbulkoperations", "Bulkbewerkingen"), "Sidebar/memberedit.png");
      _start = InvoiceCreateUi.PrimaryButton(T.Or("LBLSTART", "Starten"));
      _start.Click += async (s, e) => await StartAsync();
      Button lCancel = InvoiceCreateUi.TextButton(T.Or("btncancel", "Annuleren"));
      lCancel.Click += (s, e) => Close();
      // Only lines with a positive amount are counted and summed, e.g. amounts 10, 0 and 25 give a
      // chip of 2 lines and a total of 35.
      List<SubscriptionSearchRow> lPaid = _rows.Where(r => r.Amount > 0).ToList();
      TextBlock lSum = new TextBlock { Text = Money(lPaid.Sum(r => r.Amount)), FontWeight = FontWeights.SemiBold, Margin = new Thickness(10, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
      CommandBar = InvoiceCreateUi.CommandBar(new UIElement[] { _start, lCancel }, new UIElement[] { InvoiceCreateUi.Chip(lPaid.Count + " " + ClubUtilities.ResolvePlural(T.Get("nodesubs"), lPaid.Count), "ChipBlue"), lSum });
      // The set-date picker starts at the user's today, which StartAsync also falls back to if the
      // date is cleared.
      _autoEnd.SelectedDate = aUser.Today;
      FillFields();
      Content = BuildContent();
      Refresh();
      // Cancels any close while a run is busy, so the window stays until the apply loop ends.
      Closing += delegate (object s, System.ComponentModel.CancelEventArgs e)
      {
        if (_busy) e.Cancel = true;
      };
      PreviewKeyDown += delegate (object s, KeyEventArgs e)
      {
        if (e.Key == Key.Escape && !_busy)
        {
          e.Handled = true;
          Close();
        }
      };
    }

    /// <summary>
    /// Every input's change event ends in Refresh, and each TextChanged resets the box's Tag to
    /// false, clearing the invalid mark TryNumber sets.
    /// </summary>
    private void FillFields()
    {
      _amountValue.Text = "0";
      _amountOp.Changed += delegate
      {
        // In "=" mode the currency/% choice is hidden, and StartAsync also forces Percent off for
        // that operator.
        _amountUnit.Visibility = IsSetValue ? Visibility.Collapsed : Visibility.Visible;
        Refresh();
      };
      _amountKind.Changed += Refresh;
      _amountUnit.Changed += Refresh;
      _amountValue.TextChanged += delegate { _amountValue.Tag = false; Refresh(); };

      _periodValue.Text = "0";
      _periodUnit.Items.Add(new ComboBoxItem { Content = T.Get("lblDays"), Tag = TimeTypes.Type.Days });
      _periodUnit.Items.Add(new ComboBoxItem { Content = T.Get("lblWeeks"), Tag = TimeTypes.Type.Weeks });
      _periodUnit.Items.Add(new ComboBoxItem { Content = T.Get("lblMonths"), Tag = TimeTypes.Type.Months });
      _periodUnit.Items.Add(new ComboBoxItem { Content = T.Get("lblYears"), Tag = TimeTypes.Type.Years });
      // Months (index 2) is the default period unit.
      _periodUnit.SelectedIndex = 2;
      _periodValue.TextChanged += delegate { _periodValue.Tag = false; Refresh(); };
      _periodOp.Changed += Refresh;
      _periodUnit.SelectionChanged += delegate { Refresh(); };

      // The first entry carries Tag 0, which NewSubscriptionId reads as no change.
      _subscription.Items.Add(new ComboBoxItem { Content = "(" + T.Or("lblNoChange", "niet wijzigen").ToLowerInvariant() + ")", Tag = 0 });
      try
      {
        // Ids of 0 or less are skipped so no real entry matches the no-change tag; inactive
        // subscriptions stay selectable but greyed. If this throws, only the no-change entry
        // remains.
        foreach (Subscription lItem in _user.Subscriptions.Cast<Subscription>().Where(x => x.Id > 0).OrderBy(x => x.Description, StringComparer.OrdinalIgnoreCase))
        {
          ComboBoxItem lEntry = new ComboBoxItem { Content = lItem.Description, Tag = lItem.Id };
          if (!lItem.Active) lEntry.SetResourceReference(Control.ForegroundProperty, "Text3");
          _subscription.Items.Add(lEntry);
        }
      }
      catch (Exception lException)
      {
        DebugLog.Warn("abonnementen bulk: abonnementen: " + lException.Message, "Subscription");
      }
      _subscription.SelectedIndex = 0;
      _subscription.SelectionChanged += delegate { Refresh(); };

      _turnsValue.Text = "0";
      _turnsValue.TextChanged += delegate { _turnsValue.Tag = false; Refresh(); };
      _turnsOp.Changed += Refresh;

      try
      {
        foreach (DataRow lRow in _user.PayMethods.GetData(true).Rows)
        {
          // A pay_id that is not an int becomes tag 0.
          int lId = lRow["pay_id"] is int ? (int)lRow["pay_id"] : 0;
          _pay.Items.Add(new ComboBoxItem { Content = lRow["description"] as string ?? string.Empty, Tag = lId });
        }
      }
      catch (Exception lException)
      {
        DebugLog.Warn("abonnementen bulk: betaalwijzen: " + lException.Message, "Subscription");
      }
      // With an empty list nothing is selected, and StartAsync then sends PayMethodId 0 if the
      // switch is on.
      if (_pay.Items.Count > 0) _pay.SelectedIndex = 0;
      _pay.IsEnabled = false;
      _chkPay.Checked += delegate { _pay.IsEnabled = true; Refresh(); };
      _chkPay.Unchecked += delegate { _pay.IsEnabled = false; Refresh(); };
      _pay.SelectionChanged += delegate { Refresh(); };

      // The date is only editable in Set mode; the mode handler below toggles it.
      _autoEnd.IsEnabled = false;
      _autoEndMode.Changed += delegate
      {
        _autoEnd.IsEnabled = _autoEndMode.SelectedIndex == AutoEndSet;
        Refresh();
      };
      _autoEnd.SelectedDateChanged += delegate { Refresh(); };
    }

    /// <summary>
    /// Each AddRow predicate mirrors the test Refresh uses to add that change to the summary, so a
    /// dimmed row contributes nothing. The amount row stays active in "=" mode even at 0, because
    /// "= 0" is a real change.
    /// </summary>
    private UIElement BuildContent()
    {
      StackPanel lContent = new StackPanel { Width = 640 };
      StackPanel lFields = new StackPanel();

      StackPanel lCaption = new StackPanel();
      lCaption.Children.Add(_amountKind);
      TextBlock lHint = InvoiceCreateUi.Note(T.Or("lblBulkSetValueHint", "= zet een waarde, zonder eenheid"), 11.5);
      lHint.Margin = new Thickness(0, 4, 0, 0);
      lCaption.Children.Add(lHint);
      AddRow(lFields, lCaption, () => Number(_amountValue) != 0 || IsSetValue, _amountOp, Gap(_amountValue), _amountUnit);
      AddRow(lFields, Caption(T.Or("lblPeriodValid", "Periode geldig"), T.Or("lblBulkPeriodHint", "einddatum verschuiven")), () => Number(_periodValue) != 0, _periodOp, Gap(_periodValue), _periodUnit);
      StackPanel lAdjustCaption = Caption(T.Or("chkAdjust", "Abonnement wijzigen"), T.Or("lblBulkAdjustHint", "een ander abonnement van hetzelfde type"));
      ((TextBlock)lAdjustCaption.Children[0]).SetResourceReference(TextBlock.ForegroundProperty, "Bad");
      AddRow(lFields, lAdjustCaption, () => NewSubscriptionId > 0, _subscription);
      TextBlock lTurns = InvoiceCreateUi.Note(T.Or("lblturnsofcard", "beurten").ToLowerInvariant(), 12.5);
      lTurns.VerticalAlignment = VerticalAlignment.Center;
      AddRow(lFields, Caption(T.Or("lblTurncards", "Beurtenkaarten")), () => Number(_turnsValue) != 0, _turnsOp, Gap(_turnsValue), lTurns);
      _chkPay.Margin = new Thickness(0, 0, 10, 0);
      AddRow(lFields, Caption(T.Or("lblPayWay", "Betaalmiddel")), () => _chkPay.IsChecked == true, _chkPay, _pay);
      _autoEnd.Margin = new Thickness(8, 0, 0, 0);
      AddRow(lFields, Caption(T.Or("lblEnddateprolongation", "Einddatum verlenging")), () => _autoEndMode.SelectedIndex != AutoEndKeep, _autoEndMode, _autoEnd);
      lContent.Children.Add(InvoiceCreateUi.Panel(lFields));

      TextBlock lZero = InvoiceCreateUi.Note(T.Or("lblBulkZeroHint", "0 of leeg = niet wijzigen (grijs)."), 12);
      lZero.Margin = new Thickness(0, 8, 0, 12);
      lContent.Children.Add(lZero);

      StackPanel lSummary = new StackPanel();
      lSummary.Children.Add(new TextBlock { Text = T.Or("lblWhatHappens", "Wat er gebeurt"), FontWeight = FontWeights.SemiBold, FontSize = 12.5, Margin = new Thickness(0, 0, 0, 3) });
      lSummary.Children.Add(_summary);
      lContent.Children.Add(InvoiceCreateUi.Notice(lSummary));
      // Lines with Remainder 0 count as paid; StartAsync uses the same test for its confirmation.
      int lPaid = _rows.Count(r => r.Remainder == 0);
      if (lPaid > 0)
      {
        Border lWarning = InvoiceCreateUi.Notice("⚠ " + string.Format(ClubUtilities.ResolvePlural(T.Or("lblBulkPaidWarning", "{0} lijnen zijn al betaald. Starten vraagt eerst om bevestiging."), lPaid), lPaid), true);
        lWarning.Margin = new Thickness(0, 10, 0, 0);
        lContent.Children.Add(lWarning);
      }
      return lContent;
    }

    /// <summary>
    /// The hint line is added only when given.
    /// </summary>
    private static StackPanel Caption(string aText, string aHint = null)
    {
      StackPanel lPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
      lPanel.Children.Add(new TextBlock { Text = aText ?? string.Empty, FontSize = 12.5, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap });
      if (!string.IsNullOrEmpty(aHint)) lPanel.Children.Add(InvoiceCreateUi.Note(aHint, 11.5));
      return lPanel;
    }

    /// <summary>
    /// Changes the element's own margin and returns the same element for use in AddRow calls.
    /// </summary>
    private static UIElement Gap(FrameworkElement aElement)
    {
      aElement.Margin = new Thickness(8, 0, 8, 0);
      return aElement;
    }

    /// <summary>
    /// Builds a two-column grid (170 px caption, rest for fields); only rows after the first get a
    /// top divider. The row is registered in _dimRows so Refresh can dim it.
    /// </summary>
    private void AddRow(StackPanel aRows, FrameworkElement aCaption, Func<bool> aActive, params UIElement[] aFields)
    {
      Grid lRow = new Grid { MinHeight = 52 };
      lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(170) });
      lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      aCaption.VerticalAlignment = VerticalAlignment.Center;
      aCaption.Margin = new Thickness(0, 8, 12, 8);
      lRow.Children.Add(aCaption);
      StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
      foreach (UIElement lField in aFields) lPanel.Children.Add(lField);
      Grid.SetColumn(lPanel, 1);
      lRow.Children.Add(lPanel);
      Border lBorder = new Border { Child = lRow };
      if (aRows.Children.Count > 0)
      {
        lBorder.BorderThickness = new Thickness(0, 1, 0, 0);
        lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
      }
      aRows.Children.Add(lBorder);
      _dimRows.Add((lBorder, aActive));
    }

    #endregion

    #region Helpers

    /// <summary>True als het bedrag een vaste waarde wordt.</summary>
    private bool IsSetValue
    {
      get { return _amountOp.SelectedIndex == 2; }
    }

    private int NewSubscriptionId
    {
      // Any tag that is not an int, or no selection, yields 0 (no change).
      get { return (_subscription.SelectedItem as ComboBoxItem)?.Tag is int lId ? lId : 0; }
    }

    private static decimal Number(TextBox aBox)
    {
      // Lenient read: empty or unparsable text counts as 0, so it dims the row and drops out of
      // the summary; TryNumber does the strict check on start.
      return DecimalInput.TryParse(aBox.Text, out decimal lValue) ? lValue : 0;
    }

    /// <summary>
    /// Rebuilds the summary from the same conditions StartAsync applies. "=" mode shows the value
    /// with Decimals() places; otherwise e.g. amount, "+", 12.5, "%" shows "amount + 12.5 %".
    /// Period and turns are shown rounded to whole numbers.
    /// </summary>
    private void Refresh()
    {
      foreach ((FrameworkElement lElement, Func<bool> lActive) in _dimRows)
        lElement.Opacity = lActive() ? 1 : 0.55;
      List<string> lParts = new List<string>();
      decimal lAmount = Number(_amountValue);
      if (lAmount != 0 || IsSetValue)
      {
        string lKind = (_amountKind.SelectedText ?? string.Empty).ToLowerInvariant();
        lParts.Add(IsSetValue ? lKind + " = " + lAmount.ToString("N" + Decimals()) : lKind + " " + _amountOp.SelectedText + " " + lAmount.ToString("0.##") + " " + _amountUnit.SelectedText);
      }
      decimal lPeriod = Number(_periodValue);
      if (lPeriod != 0)
        lParts.Add(T.Or("lblEnd", "einde").ToLowerInvariant() + " " + _periodOp.SelectedText + " " + lPeriod.ToString("0") + " " + ((_periodUnit.SelectedItem as ComboBoxItem)?.Content as string ?? string.Empty).ToLowerInvariant());
      if (NewSubscriptionId > 0)
        lParts.Add(T.Or("lblBulkBecomes", "wordt") + " " + (_subscription.SelectedItem as ComboBoxItem)?.Content as string);
      decimal lTurns = Number(_turnsValue);
      if (lTurns != 0)
        lParts.Add(T.Or("lblTurncards", "beurten").ToLowerInvariant() + " " + _turnsOp.SelectedText + " " + lTurns.ToString("0"));
      if (_chkPay.IsChecked == true)
        lParts.Add(T.Or("lblPayWay", "betaalmiddel").ToLowerInvariant() + " " + ((_pay.SelectedItem as ComboBoxItem)?.Content as string ?? string.Empty));
      string lDate = _autoEnd.SelectedDate?.ToString("dd/MM/yyyy") ?? string.Empty;
      if (_autoEndMode.SelectedIndex == AutoEndSet)
        lParts.Add(T.Or("lblEnddateprolongation", "einddatum verlenging").ToLowerInvariant() + " " + lDate);
      else if (_autoEndMode.SelectedIndex == AutoEndClear)
        lParts.Add(T.Or("lblEnddateprolongation", "einddatum verlenging").ToLowerInvariant() + " " + T.Or("lblCleared", "gewist"));
      // The pluralised template takes the line count as {0} and the joined parts as {1}.
      string lCount = ClubUtilities.ResolvePlural(T.Or("lblBulkOnLines", "Op {0} lijnen: {1}."), _rows.Count);
      _summary.Text = lParts.Count == 0 ? T.Or("lblBulkNothingChosen", "Nog niets gekozen: Starten wijzigt niets.")
        : string.Format(lCount, _rows.Count, string.Join(" · ", lParts));
      // In Set mode a second line warns that starting will ask about later lines.
      if (_autoEndMode.SelectedIndex == AutoEndSet)
        _summary.Text += Environment.NewLine + string.Format(T.Or("lblBulkAsksNextLines", "Starten vraagt nog of de lijnen na {0} weg mogen."), lDate);
    }

    private string Emp
    {
      get { return _user.CurrentEmployee?.FullName ?? string.Empty; }
    }

    private string Money(decimal aValue)
    {
      try
      {
        // Falls back to two decimals if the user's currency rounding throws.
        return _user.RoundMoneyCurrency(aValue);
      }
      catch
      {
        return aValue.ToString("N2");
      }
    }

    /// <summary>Vraagt bevestiging en start de wijziging.</summary>
    private async Task StartAsync()
    {
      if (_busy) return;
      // Empty boxes pass as 0; the amount may have decimals, period and turns must be whole.
      // Negative values are rejected because the direction comes from the operator segments.
      if (!TryNumber(_amountValue, true, out decimal lAmount)) return;
      if (!TryNumber(_periodValue, false, out decimal lPeriod)) return;
      if (!TryNumber(_turnsValue, false, out decimal lTurns)) return;
      if (_rows.Any(r => r.Remainder == 0) && !MessageDialog.Ask(this, T.Get("msgSomeAlreadyPayedContinue")))
        return;
      // "=" takes precedence over the +/- segments.
      char lOperator = IsSetValue ? '=' : _amountOp.SelectedIndex == 1 ? '-' : '+';
      // After TryNumber these values are whole, so rounding only converts them to int.
      int lPeriodShift = (int)Math.Round(lPeriod), lTurnsShift = (int)Math.Round(lTurns);
      // One update object is shared by every line, so all settings are fixed here. AmountValue is
      // rounded to the user's decimals, e.g. 3.456 with 2 decimals becomes 3.46.
      MemberSubscriptionBulkUpdate lBulk = new MemberSubscriptionBulkUpdate(_user)
      {
        AmountOperator = lOperator, OnOptions = _amountKind.SelectedIndex == 1, Percent = lOperator != '=' && _amountUnit.SelectedIndex == 1,
        AmountValue = Math.Round(lAmount, Decimals()),
        PeriodShift = _periodOp.SelectedIndex == 1 ? -lPeriodShift : lPeriodShift,
        PeriodUnit = (_periodUnit.SelectedItem as ComboBoxItem)?.Tag as TimeTypes.Type?,
        TurnsShift = _turnsOp.SelectedIndex == 1 ? -lTurnsShift : lTurnsShift,
        PayMethodId = _chkPay.IsChecked == true ? ((_pay.SelectedItem as ComboBoxItem)?.Tag as int? ?? 0) : (int?)null,
        AutoEndDate = _autoEndMode.SelectedIndex == AutoEndSet ? (_autoEnd.SelectedDate ?? _user.Today).Date : (DateTime?)null,
        ClearAutoEndDate = _autoEndMode.SelectedIndex == AutoEndClear,
      };
      // Left at its default unless a real subscription is chosen.
      if (NewSubscriptionId > 0) lBulk.NewSubscriptionId = NewSubscriptionId;
      // Asked once, using the first row's subscription name, and the answer applies to every line.
      if (lBulk.AutoEndDate != null)
        lBulk.RemoveNextLines = MessageDialog.Ask(this, T.Get("msgremovenextsubs", _rows[0].Subscription ?? string.Empty, lBulk.AutoEndDate.Value.ToString("dd/MM/yyyy")));
      // Sequences and employee name are captured before the background task, so the loop reads no
      // window state.
      List<int> lSequences = _rows.Select(r => r.PaySequence).ToList();
      string lBy = Emp;
      List<string> lErrors = new List<string>();
      _busy = true;
      _start.IsEnabled = false;
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        // Each line is applied separately; a failure or exception is recorded with its sequence
        // and the loop continues.
        await Task.Run(() =>
        {
          foreach (int lOneSequence in lSequences)
          {
            try
            {
              ReturnModel lResult = lBulk.Apply(lOneSequence, lBy);
              if (lResult != null && lResult.ReturnCode != ReturnCodes.Success)
                lErrors.Add(lOneSequence + ": " + lResult.Message);
            }
            catch (Exception lException)
            {
              lErrors.Add(lOneSequence + ": " + lException.Message);
            }
          }
        });
        // Set once the loop completes, even if some lines failed.
        Saved = true;
      }
      finally
      {
        // The start button is not re-enabled because the window closes below.
        Mouse.OverrideCursor = null;
        _busy = false;
      }
      if (lErrors.Count > 0)
      {
        foreach (string lOneLine in lErrors) DebugLog.Warn("abonnementen bulk: " + lOneLine, "Subscription");
        // Every error is logged but only the first 20 are shown.
        MessageDialog.Warn(this, string.Join(Environment.NewLine, lErrors.Take(20)));
      }
      Close();
    }

    private int Decimals()
    {
      try
      {
        // Clamped to 0..4 decimals; 2 if reading the setting throws.
        return Math.Max(0, Math.Min(4, _user.NumberOfDecimals));
      }
      catch
      {
        return 2;
      }
    }

    /// <summary>
    /// On invalid input it marks the box through Tag, focuses it and returns false. For example
    /// "-3" fails, and "2.5" fails for period and turns but passes for the amount.
    /// </summary>
    private bool TryNumber(TextBox aBox, bool aDecimals, out decimal aValue)
    {
      string lText = (aBox.Text ?? string.Empty).Trim();
      aValue = 0;
      if (lText.Length == 0) return true;
      if (DecimalInput.TryParse(lText, out aValue) && aValue >= 0 && (aDecimals || aValue == Math.Truncate(aValue))) return true;
      aBox.Tag = true;
      aBox.Focus();
      return false;
    }

    #endregion

    #region Public

    /// <summary>Opent de bulkbewerkingen en geeft weer of er is opgeslagen.</summary>
    public static bool Open(Window aOwner, ConnectedUser aUser, IEnumerable<SubscriptionSearchRow> aRows)
    {
      // Drops null rows and those with PaySequence 0 or less, keeping the first row per sequence,
      // e.g. sequences 7, 7, 0, 9 leave 7 and 9.
      List<SubscriptionSearchRow> lRows = (aRows ?? Enumerable.Empty<SubscriptionSearchRow>()).Where(r => r != null && r.PaySequence > 0).GroupBy(r => r.PaySequence).Select(g => g.First()).ToList();
      if (lRows.Count == 0)
      {
        MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
        return false;
      }
      SubscriptionBulkUpdateWindow lWindow = new SubscriptionBulkUpdateWindow(aOwner, aUser, lRows);
      lWindow.ShowDialog();
      // Stays false when the dialog is closed without starting.
      return lWindow.Saved;
    }

    #endregion

  }

}
