using System;
using System.Collections.Generic;
using System.Globalization;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
///  De te tonen periode van het dashboard, eenvoudig gehouden als één reeks
///  opeenvolgende maanden in het kalenderjaar:
///    - "mtd-N" : de {N}e maand alleen (month-to-date)
///    - "ytd-N" : van januari t/m de {N}e maand (year-to-date)
/// </summary>
public class DashboardPeriod
{
    public string Key { get; private set; }
    public int Year { get; private set; }
    public int FromMonth { get; private set; }
    public int ToMonth { get; private set; }

    public bool IsMonthToDate => FromMonth == ToMonth;
    public bool InProgress { get; private set; }

    public DateTime Start => new(Year, FromMonth, 1);
    /// <summary>
    /// Last day of ToMonth: the first of the next month minus one day, for example 29 February in a
    /// leap year.
    /// </summary>
    public DateTime End => new DateTime(Year, ToMonth, 1).AddMonths(1).AddDays(-1);

    /// <summary>
    /// An invalid, empty or future key falls back to year-to-date up to today's month, for example
    /// "ytd-4" on 12 April.
    /// </summary>
    public static DashboardPeriod Parse(string? aKey, DateTime aToday)
    {
        var period = new DashboardPeriod { Year = aToday.Year, FromMonth = 1, ToMonth = aToday.Month };
        if (!string.IsNullOrWhiteSpace(aKey))
        {
            var parts = aKey.Trim().ToLowerInvariant().Split('-');
            // Months after the current month are rejected, so a period never reaches into the
            // future.
            if (parts.Length == 2 && int.TryParse(parts[1], out var requestedMonth)
                && requestedMonth >= 1 && requestedMonth <= aToday.Month)
            {
                if (parts[0] == "mtd")
                {
                    period.FromMonth = requestedMonth;
                    period.ToMonth = requestedMonth;
                }
                else if (parts[0] == "ytd")
                {
                    period.FromMonth = 1;
                    period.ToMonth = requestedMonth;
                }
            }
        }
        // Key is rebuilt from the result, so "ytd-1" comes back as "mtd-1" and unknown prefixes
        // become the default key.
        period.Key = (period.IsMonthToDate ? "mtd" : "ytd") + "-" + period.ToMonth;
        // Year always equals today's year here, so this is true only when the period ends in the
        // current month.
        period.InProgress = period.Year == aToday.Year && period.ToMonth == aToday.Month;
        return period;
    }

    public string Label(CultureInfo aCulture) => Label(aCulture, Year);

    public string Label(CultureInfo aCulture, int aYear) =>
        IsMonthToDate
            ? $"{MonthName(aCulture, ToMonth)} {aYear}"
            : $"{ShortMonthName(aCulture, FromMonth)} – {ShortMonthName(aCulture, ToMonth)} {aYear}";

    /// <summary>
    /// De mogelijke perioden van het huidige jaar, per maand (maand t/m nu) en
    /// cumulatief (januari t/m die maand).
    /// </summary>
    public static List<(string Key, string Label)> Options(DateTime aToday, CultureInfo aCulture)
    {
        var options = new List<(string Key, string Label)>();
        // Newest month first; options run from today's month back to January.
        for (var month = aToday.Month; month >= 1; month--)
        {
            options.Add(($"mtd-{month}", $"{MonthName(aCulture, month)} {aToday.Year}"));
        }
        // Starts no lower than 2, because "ytd-1" would repeat the January month option.
        for (var month = aToday.Month; month >= 2; month--)
        {
            options.Add(($"ytd-{month}", $"{ShortMonthName(aCulture, 1)} – {ShortMonthName(aCulture, month)} {aToday.Year}"));
        }
        return options;
    }

    private static string MonthName(CultureInfo aCulture, int aMonth) =>
        Capitalize(aCulture.DateTimeFormat.GetMonthName(aMonth));

    private static string ShortMonthName(CultureInfo aCulture, int aMonth) =>
        Capitalize(aCulture.DateTimeFormat.GetAbbreviatedMonthName(aMonth).TrimEnd('.'));

    private static string Capitalize(string aText)
    {
        if (string.IsNullOrEmpty(aText)) { return aText; }
        // Uppercases with the invariant culture so the result does not depend on the current
        // thread culture.
        return char.ToUpper(aText[0], CultureInfo.InvariantCulture) + aText.Substring(1);
    }
}

/// <summary>
/// Keuze van het aantal te tonen bezoeken op het dashboard: enkel incheckingen
/// met lidmaatschap of ook zonder lidmaatschap, en optioneel dagpassen erbij.
///
/// Met `DedupePerMemberDay` tellen meerdere incheckingen van hetzelfde lid op
/// dezelfde dag als één bezoek.
/// `DoubleCountRisk` waarschuwt wanneer incheckingen zonder lidmaatschap samen
/// met dagpassen geteld worden, waardoor dagbezoekers dubbel geteld kunnen worden.
/// </summary>
public class VisitBasis
{
    public bool IncludeNoMembership { get; set; }
    public bool IncludeDayPasses { get; set; } = true;
    public bool DedupePerMemberDay { get; set; } = true;

    /// <summary>
    /// Check-ins without a membership and day passes can describe the same visitor, so counting
    /// both risks counting one visit twice.
    /// </summary>
    public bool DoubleCountRisk => IncludeDayPasses && IncludeNoMembership;

    public string Label(Func<string, string> aTranslate)
    {
        var label = DedupePerMemberDay
            ? aTranslate(IncludeNoMembership ? "lblAllVisits" : IncludeDayPasses ? "lblVisits" : "lblMemberVisits")
            : aTranslate(IncludeNoMembership ? "lblAllCheckIns" : "lblCheckInsWithMembership");
        // Visit keys already cover day passes, but " + day passes" is still appended whenever they
        // are included.
        if (DedupePerMemberDay) { label += $" ({aTranslate("lblOnePerMemberPerDay")})"; }
        if (IncludeDayPasses) { label += $" + {aTranslate("lblDayPasses")}"; }
        return label;
    }

    public string ShortLabel(Func<string, string> aTranslate)
    {
        var label = DedupePerMemberDay ? aTranslate("lblOnePerMemberPerDay") :
            IncludeNoMembership ? aTranslate("lblAllCheckIns") : aTranslate("lblCheckInsWithMembership");
        if (IncludeDayPasses) { label += $" + {aTranslate("lblDayPasses")}"; }
        // Guards against a translator that returns an empty string.
        if (string.IsNullOrEmpty(label)) { return label; }
        return char.ToUpper(label[0], System.Globalization.CultureInfo.InvariantCulture) + label.Substring(1);
    }

    public string? Warning(Func<string, string> aTranslate) =>
        DoubleCountRisk ? aTranslate("msgDayVisitorsPossiblyCountedTwice") : null;
}
