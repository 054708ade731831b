/*
 * Classifies check-in results and numeric statuses: some results are accepted, and some statuses
 * do not count as a visit. The static arrays are computed once, in declaration order.
 * VisitStatuses calls IsVisit, which reads NoVisitStatuses, so NoVisitStatuses must stay declared
 * above it. VisitFilterSql and VisitStatusesSql give the same split as SQL text.
 */
using System;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
  public static class CheckInResultTypeExtensions
  {
    public static bool IsAccessWithNotice(this CheckInResultType aResult)
    {
      return aResult == CheckInResultType.InGracePeriod
        || aResult == CheckInResultType.WaitingForAdministration
        || aResult == CheckInResultType.NotAllCostsFoundWitAccess;
    }

    public static bool IsAccepted(this CheckInResultType aResult)
    {
      // Accepted means the enum's zero value or any result that IsAccessWithNotice accepts.
      return aResult == default(CheckInResultType) || aResult.IsAccessWithNotice();
    }

    public static readonly int[] AcceptedStatuses = Enum.GetValues(typeof(CheckInResultType))
      .Cast<CheckInResultType>()
      .Where(r => r.IsAccepted())
      .Select(r => (int)r)
      .ToArray();

    public static readonly int[] NoVisitStatuses = { -100, -4, -3, -2, -1, 7, 1, 14, 15 };

    /// <summary>
    /// A status counts as a visit when it is absent from NoVisitStatuses. For example, 7 gives
    /// false and 0 gives true.
    /// </summary>
    public static bool IsVisit(this int aStatus)
    {
      return Array.IndexOf(NoVisitStatuses, aStatus) < 0;
    }

    /// <summary>
    /// De statuslijst als afwijzings-conditie (<c>[...].VALUE NOT IN (...)</c> wordt in het aanroepende
    /// stuk SQL geplakt) in plaats van een positieve filter.
    /// </summary>
    public static string VisitFilterSql(string aColumn)
    {
      return aColumn + " NOT IN (" + string.Join(",", NoVisitStatuses) + ")";
    }

    /// <summary>
    /// Cast&lt;int&gt; works on the boxed enum values, so the enum must have int as its base type.
    /// </summary>
    public static readonly int[] VisitStatuses = Enum.GetValues(typeof(CheckInResultType))
      .Cast<int>()
      .Where(IsVisit)
      .OrderBy(x => x)
      .ToArray();

    public static readonly string VisitStatusesSql = string.Join(",", VisitStatuses);
  }
}
