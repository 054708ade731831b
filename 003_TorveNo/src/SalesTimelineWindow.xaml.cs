/*
 * Wraps sales timeline rows for display. Each TimelineRowVm formats a row's cell values and total
 * into strings keyed by column and stores them in a SafeMap, which answers null for any key it
 * lacks. Flags for indentation, drilling and info text are derived from the row's child level,
 * unit and result type. Section header rows get negative ids and no formatted values. Raw gives
 * the unformatted decimal behind a cell or the total.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
  /// <summary>Tekstkolom → indexer zonder null: ontbrekende sleutels geven null terug.</summary>
  public sealed class SafeMap
  {
    readonly Dictionary<string, string> _d;
    public SafeMap(Dictionary<string, string> aDict) { _d = aDict; }
    /// <summary>
    /// Checking the key for null first makes the indexer return null instead of letting the
    /// Dictionary throw on a null key.
    /// </summary>
    public string this[string aKey] => aKey != null && _d.TryGetValue(aKey, out var vVal) ? vVal : null;
  }

  /// <summary>Eén rapportrij met display-logica: integer-nummering, u:mm-uren, percentages.</summary>
  public sealed class TimelineRowVm : ObservableObject
  {
    public const string TotalKey = "__total__";

    public TimelineRowVm(SalesTimelineRow aRow, bool aIsSection = false)
    {
      this.Row = aRow;
      this.IsSection = aIsSection;
      var vV = new Dictionary<string, string>();
      if (!aIsSection)
      {
        // Percent rows skip the per-column cells, so V gives null for every column key while the
        // total is still filled.
        if (aRow.Unit != "percent")
          foreach (var vKv in aRow.Cells) vV[vKv.Key] = Format(vKv.Value, aRow.Unit);
        vV[TotalKey] = Format(aRow.Total, aRow.Unit); // altijd gevuld
      }
      this.V = new SafeMap(vV);
      // A null tooltip dictionary is replaced by an empty one so that T is never null.
      this.T = new SafeMap(aRow.CellTooltips ?? new Dictionary<string, string>());
    }

    /// <summary>Sectie-/groepskopregel met negatieve Id.</summary>
    public static TimelineRowVm Section(string aTitle, int aIndex)
      => new TimelineRowVm(new SalesTimelineRow { ResultType = -10000 - aIndex, ResultId = -10000 - aIndex,
                                                  Description = aTitle, Unit = "section" }, aIsSection: true);

    public SalesTimelineRow Row { get; }
    public bool IsSection { get; }
    public SafeMap V { get; }  // cellen per kolom; nooit null
    public SafeMap T { get; }  // per-cel tooltip
    public int ResultType => Row.ResultType;
    public int ResultId => Row.ResultId;
    public bool IsParent => Row.IsChild == 0;
    public bool IsGrandchild => Row.IsChild == 2;
    public bool IsPercent => Row.Unit == "percent";
    public bool HasInfo => IsParent && !IsSection && !string.IsNullOrEmpty(Row.TooltipKey);
    public string InfoText => HasInfo ? TorveNo.T.Get(Row.TooltipKey) : null;
    /// <summary>Klikbare drill-rij.</summary>
    public bool IsDrillRow => !IsSection
        && new[] { -3, -4, -5, -6, -1, 11, 13, 14, 15, 16 }.Contains(Row.ResultType);
    public bool HasChildren { get; set; }

    // Uitklap-state per rij.
    bool _expanded = true;
    public bool Expanded { get => _expanded; set => Set(ref _expanded, value); }
    bool _visible = true;
    public bool Visible { get => _visible; set => Set(ref _visible, value); }
    /// <summary>
    /// Each child level adds 16 units of left indent, so IsChild 2 gives a left margin of 32;
    /// negative levels clamp to zero.
    /// </summary>
    public System.Windows.Thickness Indent => new System.Windows.Thickness(Math.Max(0, Row.IsChild) * 16, 0, 0, 0);
    /// <summary>Omschrijving zonder lead-/trailspaties; secties in hoofdletters.</summary>
    public string Text => IsSection ? (Row.Description ?? string.Empty).ToUpper() : CleanDescription;
    public string CleanDescription => (Row.Description ?? string.Empty).Trim();

    static string Format(decimal aV, string aUnit)
    {
      if (aUnit == "hours")
      {
        // afronden op hele minuten.
        var vMin = (int)Math.Round(aV * 60m);
        // For example, 1.5 hours becomes 90 minutes and "1:30", and -1.25 becomes -75 minutes and
        // "-1:15", because Math.Abs drops the sign from the remainder.
        return string.Format("{0}:{1:D2}", vMin / 60, Math.Abs(vMin % 60));
      }
      // Math.Round on a decimal rounds midpoints to even, so 12.5 gives "12 %".
      if (aUnit == "percent") return string.Format("{0} %", (int)Math.Round(aV));
      // Values in any other unit are rounded to a whole number and formatted with the current
      // culture.
      return ((int)Math.Round(aV)).ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>Ruwe waarde van een cel of van het totaal; null voor secties of onbekende sleutels.</summary>
    public decimal? Raw(string aKey)
      => IsSection ? (decimal?)null
         : aKey == TotalKey ? Row.Total
         : aKey != null && Row.Cells != null && Row.Cells.TryGetValue(aKey, out var vV) ? vV
         : (decimal?)null;
  }
}
