using System;
using System.Collections.Generic;
using System.Linq;

namespace TorveNo {

  /// <summary>
  /// A summary card of Configure - what the person sees per job instead of the parameter
  /// comboboxes.
  /// </summary>
  public sealed class SetupSummary {

    /// <summary>
    /// Shared default: not set, no lines, no "more" text.
    /// </summary>
    public static readonly SetupSummary Empty = new SetupSummary();

    public bool IsSet { get; private set; }
    public List<string> Lines { get; private set; } = new List<String>();
    public string More { get; private set; }

    /// <summary>The short explanation shown on the card.</summary>
    public string Explanation { get; private set; }

    public string Details { get; private set; }

    /// <summary>"Ingesteld" / "Niet ingesteld" - so a red word is never the whole message.</summary>
    public string StatusText {
      // The check mark goes only on the set state, so the status never relies on colour alone.
      get { return IsSet ? "\u2713 " + T.Or("lblisset", "Ingesteld") : T.Or("lblNotSet", "Niet ingesteld"); }
    }

    /// <summary>"Wijzigen ›" when there is something to change, "Instellen ›" when not.</summary>
    public string ButtonText { get { return (IsSet ? T.Or("lblChange", "Wijzigen") : T.Or("lblsetup", "Instellen")) + " \u203A"; } }

    /// <summary>
    /// aLines must not be null. With 7 lines and aMax 5, five lines are shown and More reads "+ 2
    /// meer". When aShort is given, it becomes the card text and the full explanation moves to
    /// Details.
    /// </summary>
    public static SetupSummary Of(List<string> aLines, string aExplanation, int aMax = 5, string aShort = null) {
      return new SetupSummary {
        IsSet = aLines.Count > 0,
        Lines = aLines.Take(aMax).ToList(),
        More = aLines.Count > aMax ? string.Format(T.Or("lblandnmore", "+ {0} meer"), aLines.Count - aMax) : null,
        Explanation = string.IsNullOrWhiteSpace(aShort) ? aExplanation : aShort,
        Details = string.IsNullOrWhiteSpace(aShort) ? null : aExplanation
      };
    }
  }
}
