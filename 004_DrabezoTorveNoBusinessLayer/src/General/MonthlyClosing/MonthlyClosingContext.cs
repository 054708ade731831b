/*
 * Derives the monthly-closing dates from a single run date: period ends and collection dates per
 * owner, the previous month, and batch names, using fixed holidays plus Easter-based ones. Owner
 * id 2 gets the run month's end and the next weekday. Every other owner gets the following month's
 * end and a Friday near the end of the run month, moved off holidays. Static helpers also read the
 * days-before-month-end parameter, gate access on a portal flag and an Administrator group, and
 * explain why a member looks like the company itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
  /// <summary>
  /// Instances are immutable, and every date property is computed on read from RunDate and
  /// TorveNoDaysBeforeMonthEnd.
  /// </summary>
  public class MonthlyClosingContext
  {
    // OWNERS.owner_id: de juridische entiteit.
    public const int TorveNoOwnerId = 1;
    public const int MirorelOwnerId = 2;

    public const int SmsSubscriptionId = 69;

    // het aantal dagen voor het einde van de maand voor de TorveNo-incasso
    public const string DaysBeforeMonthEndParameterName = "monthclose_days_before_month_end";
    public const int DefaultDaysBeforeMonthEnd = 5;

    public MonthlyClosingContext(DateTime aRunDate)
      : this(aRunDate, DefaultDaysBeforeMonthEnd)
    {
    }

    public MonthlyClosingContext(DateTime aRunDate, int aDaysBeforeMonthEnd)
    {
      RunDate = aRunDate.Date;
      TorveNoDaysBeforeMonthEnd = aDaysBeforeMonthEnd;
    }

    /// <summary>
    /// Reads the offset from the database parameter. The plain constructors take the given value,
    /// or 5, without any range check.
    /// </summary>
    public static MonthlyClosingContext For(ConnectedUser aConnectedUser, DateTime aRunDate)
    {
      return new MonthlyClosingContext(aRunDate, DaysBeforeMonthEndFor(aConnectedUser));
    }

    public static int DaysBeforeMonthEndFor(ConnectedUser aConnectedUser)
    {
      // A null user or a missing parameter becomes an empty string, which fails to parse and gives
      // the default.
      string lParameterValue = (aConnectedUser?.Parameters.GetParameterValue(DaysBeforeMonthEndParameterName) ?? string.Empty).Trim();

      // Values outside 0 to 20 also fall back: " 7 " gives 7, but "25" or "-1" gives 5. The cap
      // keeps the collection Friday inside the run month, because a 28-day month minus 20 is day 8
      // and stepping back at most six days reaches day 2.
      if (!int.TryParse(lParameterValue, out int lValue) || lValue < 0 || lValue > 20)
        return DefaultDaysBeforeMonthEnd;

      return lValue;
    }

    public int TorveNoDaysBeforeMonthEnd { get; }

    public static bool IsAllowed(ConnectedUser aConnectedUser, Employee aEmployee)
    {
      if (aConnectedUser == null || aEmployee == null)
        return false;

      // alleen in de portaldatabank (parameter is_portal_db)
      if (aConnectedUser.Parameters.GetParameterValue("is_portal_db") != "1")
        return false;

      return IsAdministrator(aEmployee);
    }

    public static bool IsAdministrator(Employee aEmployee)
    {
      // A null employee makes the left side null, which ?? turns into true, so a missing employee
      // and a missing access group id both return false.
      if (!aEmployee?.AccessGroupId.HasValue ?? true)
        return false;

      AccessGroup lGroup = aEmployee.AccessGroup;
      if (lGroup == null)
        return false;

      // Matching is trimmed and case-insensitive, so " administrator " qualifies.
      return (lGroup.Description ?? string.Empty).Trim().Equals("Administrator", StringComparison.OrdinalIgnoreCase);
    }

    public DateTime RunDate { get; }

    public DateTime CurrentMonthEnd => EndOfMonth(RunDate);

    public DateTime MirorelPeriodEnd => CurrentMonthEnd;
    /// <summary>
    /// TorveNo bills one month ahead. A run on 10 March ends its period on 30 April, while
    /// Mirorel ends on 31 March.
    /// </summary>
    public DateTime TorveNoPeriodEnd => EndOfMonth(RunDate.AddMonths(1));

    /// <summary>
    /// Only weekends are skipped here, not holidays, and the result is always after the run date: a
    /// Friday run collects on Monday.
    /// </summary>
    public DateTime MirorelCollectionDate => NextBankingDay(RunDate);

    /// <summary>
    /// Uses the run month, not the period month, so this collection falls before TorveNoPeriodEnd.
    /// </summary>
    public DateTime TorveNoCollectionDate => LastFridayBeforeMonthEnd(RunDate, TorveNoDaysBeforeMonthEnd);

    /// <summary>
    /// Starting from the 1st before subtracting means a run on the 31st still lands on the 1st of
    /// the previous month.
    /// </summary>
    public DateTime PreviousMonthStart => new DateTime(RunDate.Year, RunDate.Month, 1).AddMonths(-1);
    public DateTime PreviousMonthEnd => EndOfMonth(PreviousMonthStart);

    // de einddatum per eigenaar
    public DateTime PeriodEndFor(int aOwnerId)
    {
      // Every owner id other than Mirorel's is handled as TorveNo.
      return aOwnerId == MirorelOwnerId ? MirorelPeriodEnd : TorveNoPeriodEnd;
    }

    // de incassodatum per eigenaar
    public DateTime CollectionDateFor(int aOwnerId)
    {
      return aOwnerId == MirorelOwnerId ? MirorelCollectionDate : TorveNoCollectionDate;
    }

    public string BatchNameFor(string aClubName)
    {
      // The date is appended as six digits with no separator, so two runs for the same club on the
      // same day give the same name.
      return aClubName + RunDate.ToString("ddMMyy");
    }

    public static DateTime EndOfMonth(DateTime aDate)
    {
      // The time of day is dropped, and DaysInMonth handles leap years.
      return new DateTime(aDate.Year, aDate.Month, DateTime.DaysInMonth(aDate.Year, aDate.Month));
    }

    public static DateTime NextBankingDay(DateTime aDate)
    {
      DateTime lDate = aDate.Date.AddDays(1);
      while (lDate.DayOfWeek == DayOfWeek.Saturday || lDate.DayOfWeek == DayOfWeek.Sunday)
        lDate = lDate.AddDays(1);

      return lDate;
    }

    public static DateTime LastFridayBeforeMonthEnd(DateTime aDate, int aDaysBefore)
    {
      // Example: a 31-day month with 5 days before starts at day 26; if that is a Tuesday, the
      // loop steps back to Friday the 22nd.
      DateTime lDate = EndOfMonth(aDate).AddDays(-aDaysBefore);
      while (lDate.DayOfWeek != DayOfWeek.Friday)
        lDate = lDate.AddDays(-1);

      // A Friday holiday moves to the previous banking day, which is Thursday unless that day is
      // also a holiday.
      if (!IsBankHoliday(lDate))
        return lDate;

      return PreviousBankingDay(lDate);
    }

    public static DateTime PreviousBankingDay(DateTime aDate)
    {
      // The result is always strictly before aDate and skips holidays as well as weekends, unlike
      // NextBankingDay.
      DateTime lDate = aDate.Date.AddDays(-1);
      while (lDate.DayOfWeek == DayOfWeek.Saturday || lDate.DayOfWeek == DayOfWeek.Sunday || IsBankHoliday(lDate))
        lDate = lDate.AddDays(-1);

      return lDate;
    }

    // landelijke feestdagen
    public static bool IsBankHoliday(DateTime aDate)
    {
      DateTime lDate = aDate.Date;
      // Fixed-date holidays are checked first; any other date falls through to the Easter-relative
      // checks for its own year.
      switch (lDate.Month)
      {
        case 1: if (lDate.Day == 1) return true; break;
        case 5: if (lDate.Day == 1) return true; break;
        case 7: if (lDate.Day == 21) return true; break;
        case 8: if (lDate.Day == 15) return true; break;
        case 11: if (lDate.Day == 1 || lDate.Day == 11) return true; break;
        case 12: if (lDate.Day == 25 || lDate.Day == 26) return true; break;
      }

      DateTime lEasterSunday = EasterSunday(lDate.Year);
      return lDate == lEasterSunday.AddDays(-2)     // goede vrijdag
          || lDate == lEasterSunday.AddDays(1)      // paasmaandag
          || lDate == lEasterSunday.AddDays(39)     // onze-lieve-heer-hemelvaart
          || lDate == lEasterSunday.AddDays(50);    // pinkstermaandag
    }

    // klantenfiches van eigen databanken (demo)
    private static readonly HashSet<int> OwnDatabaseMemberIds = new HashSet<int> { 5, 1759, 2442, 2491, 2189, 2032 };

    // de reden waarom een klant het eigen bedrijf is, aan de hand van de klantenfiche, het btw-nummer en de IBAN
    public static string OwnCompanyReason(Club aClub, int aMemberId, string aVatNumber, string aIban)
    {
      // Checks run in order and the first match wins. An empty string means no reason, including
      // when the club is null.
      if (aClub == null)
        return string.Empty;

      string lCompanyName = aClub.Description;

      // The > 0 guard stops an unset club member id of 0 from matching.
      if (aClub.ClubMemberId > 0 && aMemberId == aClub.ClubMemberId)
        return "dit is de klantenfiche van " + lCompanyName + " zelf";

      if (OwnDatabaseMemberIds.Contains(aMemberId))
        return "dit is de klantenfiche van een eigen databank (demo)";

      string lVatDigits = VatDigits(aClub.CompanyNumber);
      // Only digits are kept and leading zeros are removed, so "BE 0123.456.789" becomes
      // 123456789. A company number shorter than 8 digits turns this check off.
      if (lVatDigits.Length >= 8 && VatDigits(aVatNumber) == lVatDigits)
        return "btw-nummer " + aVatNumber + " is dat van " + lCompanyName + " zelf";

      string lIbanKey = IbanKey(aClub.IBANSepa);
      // Spaces and punctuation are ignored and case is folded. The club IBAN must keep at least 12
      // characters before this check can match.
      if (lIbanKey.Length >= 12 && IbanKey(aIban) == lIbanKey)
        return "rekeningnummer " + aIban + " is dat van " + lCompanyName + " zelf";

      return string.Empty;
    }

    public static string VatDigits(string aVatNumber)
    {
      return new string((aVatNumber ?? string.Empty).Where(char.IsDigit).ToArray()).TrimStart('0');
    }

    public static string IbanKey(string aIban)
    {
      return new string((aIban ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
    }

    // pasen volgens de paasformule (gregoriaans), om goede vrijdag en pinksteren zonder kalender af te lopen
    public static DateTime EasterSunday(int aYear)
    {
      // Each step is integer arithmetic: n is the month (3 or 4) and o + 1 is the day, so n = 3
      // and o = 30 give the 31st of month 3.
      int a = aYear % 19;
      int b = aYear / 100;
      int c = aYear % 100;
      int d = b / 4;
      int e = b % 4;
      int f = (b + 8) / 25;
      int h = (b - f + 1) / 3;
      int i = (19 * a + b - d - h + 15) % 30;
      int j = c / 4;
      int k = c % 4;
      int l = (32 + 2 * e + 2 * j - i - k) % 7;
      int m = (a + 11 * i + 22 * l) / 451;
      int n = (i + l - 7 * m + 114) / 31;
      int o = (i + l - 7 * m + 114) % 31;
      return new DateTime(aYear, n, o + 1);
    }
  }

  /// <summary>
  /// Carries a message and optionally an inner exception, adding nothing beyond Exception.
  /// </summary>
  public class MonthlyClosingException : Exception
  {
    public MonthlyClosingException(string aMessage) : base(aMessage)
    {
    }

    public MonthlyClosingException(string aMessage, Exception aInner) : base(aMessage, aInner)
    {
    }
  }
}
