using System;
using System.Linq;

namespace TorveNo
{
  /// <summary>
  /// The names shown at once while a member name is typed: the last search's hits that still start
  /// with the text. <see cref="MemberNameSearch"/> keeps the hits up to date after each pause.
  /// </summary>
  public static class MemberNameSuggest
  {
    private const int MaxLines = 50;

    private static string _searched;
    private static ActivityMemberPick[] _hits = new ActivityMemberPick[0];

    /// <summary>
    /// The lines for the typed text; null when the text gives no list (fewer than two characters,
    /// or only digits: a member number).
    /// </summary>
    public static ActivityMemberPick[] Matches(string aText)
    {
      string lQuery = (aText ?? string.Empty).Trim();
      if (lQuery.Length < 2 || lQuery.All(char.IsDigit))
      {
        return null;
      }

      // Hits of a search for an earlier part of the text still hold every name of this text.
      if (_searched == null || !lQuery.StartsWith(_searched, StringComparison.CurrentCultureIgnoreCase))
      {
        return new ActivityMemberPick[0];
      }

      return _hits.Where(p => p.Name.StartsWith(lQuery, StringComparison.CurrentCultureIgnoreCase))
        .Take(MaxLines).ToArray();
    }

    /// <summary>Keeps the hits of the search for the given text.</summary>
    internal static void Remember(string aQuery, ActivityMemberPick[] aHits)
    {
      _searched = aQuery;
      _hits = aHits ?? new ActivityMemberPick[0];
    }
  }
}
