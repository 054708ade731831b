/*
 * Finds members and sales that match the daily, date-based automation triggers and inserts one row
 * per match into Automation.STAUTOMATIONTRIGGERQUEUE. RunIfDue decides whether a run is due and
 * which days to cover, then loops over each day for each owner. For every owner it uses the
 * trigger parameters built by GetTriggerParamsPerOwner from the live flow of each active
 * automation. Each Scan method builds an INSERT … SELECT with a NOT EXISTS check against queue
 * rows created on or after the scanned day. ExecuteScan runs that SQL and adds the shared
 * parameters @owner_id, @trigger_type, @now and @today, which every statement relies on.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  public class AutomationDailyScan : BusinessObject
  {
    /// <summary>
    /// Parameter that holds the last scanned day, stored and parsed as yyyy-MM-dd.
    /// </summary>
    private const string DoneUntilParameter = "automation_scan_done_until";
    /// <summary>
    /// Compared with this.Now.Hour, so calls before 06:00 do nothing and leave the stored day
    /// unchanged.
    /// </summary>
    private const int ScanFromHour = 6;
    /// <summary>
    /// Caps catch-up at today minus 14 days; also the default days-before for MembershipExpiring
    /// when the flow gives no param.
    /// </summary>
    private const int MaxCatchUpDays = 14;
    /// <summary>
    /// With no stored day, done-until becomes today minus 4, so the loop scans the 3 days before
    /// today plus today.
    /// </summary>
    private const int FirstRunLookBackDays = 3;

    public const string UnitMonths = "months";
    public const string UnitDays = "days";
    /// <summary>
    /// Starts with " AND " so it can be appended to a WHERE on STMEMBERPAY alias a; drops rows
    /// whose sub_id has sub_type 3 in Member.STSUB.
    /// </summary>
    public const string NotACostLine =
      " AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3)";

    public const string ActiveMembershipExists =
      "EXISTS (SELECT 1 FROM Member.STMEMBERPAY a\n" +
      "                  WHERE a.member_id = m.member_id AND a.deleted IS NULL\n" +
      "                    AND CONVERT(date, a.sub_begin) <= @today\n" +
      "                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today)" + NotACostLine + ")";

    /// <summary>
    /// Both ends of a suspension count, so a member suspended from 5 to 10 May is frozen on 5 May
    /// and on 10 May.
    /// </summary>
    public const string NotFrozenToday =
      "NOT EXISTS (SELECT 1 FROM Member.STMEMBERSUSPEND fz\n" +
      "                  WHERE fz.member_id = m.member_id\n" +
      "                    AND CONVERT(date, fz.suspend_from) <= @today AND CONVERT(date, fz.suspend_to) >= @today)";

    public const string InactiveSince =
      "(SELECT MAX(v.d) FROM (VALUES (CONVERT(date, m.last_visit)),\n" +
      "                  ((SELECT MAX(CONVERT(date, fe.suspend_to)) FROM Member.STMEMBERSUSPEND fe\n" +
      "                    WHERE fe.member_id = m.member_id AND CONVERT(date, fe.suspend_to) < @today))) v(d))";

    /// <summary>
    /// JSON key for the automation id in a MembershipExpiring payload; ScanExpiring uses its
    /// presence to tell product-filtered rows apart.
    /// </summary>
    public const string JourneyKey = "journeyId";
    /// <summary>
    /// Sale with status 2, no linked member (NULL or 0) and a sale_result other than 6 or 7;
    /// expects alias s.
    /// </summary>
    public const string LeadClosedNoSignup =
      "s.sale_status = 2 AND ISNULL(s.member_id, 0) = 0 AND ISNULL(s.sale_result, 0) NOT IN (6, 7)";
    /// <summary>
    /// Latest finished_date among the sale's steps; expects alias s.
    /// </summary>
    public const string LeadClosedOn =
      "(SELECT MAX(x.finished_date) FROM Sales.STSALESTEP x WHERE x.sale_id = s.sale_id)";

    /// <summary>
    /// As a struct it gets value equality over Param and Unit, so the HashSet below holds each pair
    /// once.
    /// </summary>
    public readonly struct TriggerParam
    {
      public TriggerParam(int aParam, string aUnit)
      {
        Param = aParam;
        Unit = aUnit;
      }

      public int Param { get; }
      public string Unit { get; }
    }

    /// <summary>
    /// One MembershipExpiring automation with a product filter; it is kept per automation because
    /// its id goes into the payload.
    /// </summary>
    private class ProductExpiry
    {
      public int AutomationId;
      public int DaysBefore;
      public List<int> SubIds;
    }

    /// <summary>
    /// Trigger parameters of one owner, with each distinct parameter scanned once however many
    /// automations share it.
    /// </summary>
    private class OwnerTriggerParams
    {
      /// <summary>
      /// A key is present whenever a live automation of that type exists, even with param 0;
      /// Birthday and HealthFormExpired are only checked with Contains.
      /// </summary>
      private readonly Dictionary<AutomationTriggerType, HashSet<TriggerParam>> mParams = new Dictionary<AutomationTriggerType, HashSet<TriggerParam>>();
      public List<ProductExpiry> ProductExpiries { get; } = new List<ProductExpiry>();

      /// <summary>
      /// A missing param falls back to aDefault before it goes into the set, so an automation
      /// without a param and one with the default param collapse into one entry.
      /// </summary>
      public void Add(AutomationTriggerType aType, int? aParam, int aDefault, string aUnit)
      {
        if (!mParams.TryGetValue(aType, out HashSet<TriggerParam> lSet))
        {
          mParams[aType] = lSet = new HashSet<TriggerParam>();
        }
        lSet.Add(new TriggerParam(aParam ?? aDefault, aUnit));
      }

      public bool Contains(AutomationTriggerType aType)
      {
        return mParams.ContainsKey(aType);
      }

      /// <summary>
      /// Drops the unit and removes repeats; used for types whose unit is always "".
      /// </summary>
      public IEnumerable<int> ParamsFor(AutomationTriggerType aType)
      {
        return System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(ParamsWithUnitFor(aType), p => p.Param));
      }

      public IEnumerable<TriggerParam> ParamsWithUnitFor(AutomationTriggerType aType)
      {
        // Unknown types yield an empty set, so the caller's foreach simply does nothing.
        return mParams.TryGetValue(aType, out HashSet<TriggerParam> lSet) ? lSet : new HashSet<TriggerParam>();
      }

      /// <summary>
      /// Sets are unioned, so a param already present stays single; product expiries are appended
      /// without any duplicate check.
      /// </summary>
      public void MergeFrom(OwnerTriggerParams aOther)
      {
        foreach (KeyValuePair<AutomationTriggerType, HashSet<TriggerParam>> lEntry in aOther.mParams)
        {
          if (!mParams.TryGetValue(lEntry.Key, out HashSet<TriggerParam> lSet))
          {
            mParams[lEntry.Key] = lSet = new HashSet<TriggerParam>();
          }
          lSet.UnionWith(lEntry.Value);
        }
        ProductExpiries.AddRange(aOther.ProductExpiries);
      }
    }

    public AutomationDailyScan(ConnectedUser aConnectedUser)
    {
      this.ConnectedUser = aConnectedUser;
    }

    public void RunIfDue()
    {
      // Nothing is scanned or stored while the module is disabled.
      if (!AutomationFactory.IsModuleEnabled(this.ConnectedUser))
      {
        return;
      }

      DateTime lToday = this.Now.Date;
      if (this.Now.Hour < AutomationDailyScan.ScanFromHour)
      {
        return;
      }

      // A missing or unparseable value becomes "" or fails the exact parse, which leads to the
      // first-run look-back.
      DateTime lDoneUntil = DateTime.TryParseExact(this.GetParameterValue(DoneUntilParameter, 0) ?? "", "yyyy-MM-dd", null,
                                                   System.Globalization.DateTimeStyles.None, out DateTime lStored)
                            ? lStored.Date
                            : lToday.AddDays(-1 - AutomationDailyScan.FirstRunLookBackDays);
      // Today already covered, so a repeat call the same day returns here.
      if (lDoneUntil >= lToday)
      {
        return;
      }

      DateTime lFromDay = lDoneUntil.AddDays(1);
      // Example: stored 1 Jan, today 20 Jan gives fromDay 2 Jan, but earliest is 6 Jan, so
      // scanning starts at 6 Jan and 2 to 5 Jan are never scanned.
      DateTime lEarliest = lToday.AddDays(-AutomationDailyScan.MaxCatchUpDays);
      if (lFromDay < lEarliest)
      {
        lFromDay = lEarliest;
      }

      // Today is stored before scanning, so if scanning below fails a later call the same day
      // still returns at the check above.
      this.ConnectedUser.Parameters.Update(lToday.ToString("yyyy-MM-dd"), DoneUntilParameter, "AutomationDailyScan", 0);

      // Loaded once and reused for every day of the catch-up.
      Dictionary<int, OwnerTriggerParams> lOwners = this.GetTriggerParamsPerOwner();
      for (DateTime lDay = lFromDay; lDay <= lToday; lDay = lDay.AddDays(1))
      {
        foreach (KeyValuePair<int, OwnerTriggerParams> lOwnerEntry in lOwners)
        {
          // An exception is logged for this owner and day, and the loop goes on with the next
          // owner.
          try
          {
            // Birthdays run only for today; missed days are not replayed for them.
            if (lDay == lToday && lOwnerEntry.Value.Contains(AutomationTriggerType.Birthday))
            {
              this.ScanBirthdays(lOwnerEntry.Key, lDay);
            }
            foreach (int lDaysBefore in lOwnerEntry.Value.ParamsFor(AutomationTriggerType.MembershipExpiring))
            {
              this.ScanExpiring(lOwnerEntry.Key, lDay, lDaysBefore);
            }
            foreach (ProductExpiry lProduct in lOwnerEntry.Value.ProductExpiries)
            {
              this.ScanExpiringProducts(lOwnerEntry.Key, lDay, lProduct);
            }
            foreach (int lInactiveDays in lOwnerEntry.Value.ParamsFor(AutomationTriggerType.NoCheckInXDays))
            {
              this.ScanInactive(lOwnerEntry.Key, lDay, lInactiveDays);
            }
            foreach (int lDaysAfter in lOwnerEntry.Value.ParamsFor(AutomationTriggerType.NoFirstCheckIn))
            {
              this.ScanNoFirstCheckIn(lOwnerEntry.Key, lDay, lDaysAfter);
            }
            // Uses the unit as well, so 6 months and 6 days are two separate scans.
            foreach (TriggerParam lEx in lOwnerEntry.Value.ParamsWithUnitFor(AutomationTriggerType.FormerMember))
            {
              this.ScanFormer(lOwnerEntry.Key, lDay, lEx.Param, lEx.Unit);
            }
            foreach (int lClosedDays in lOwnerEntry.Value.ParamsFor(AutomationTriggerType.LeadClosedNoSignup))
            {
              this.ScanLeadClosed(lOwnerEntry.Key, lDay, lClosedDays);
            }
            if (lOwnerEntry.Value.Contains(AutomationTriggerType.HealthFormExpired))
            {
              this.ScanHealthExpired(lOwnerEntry.Key, lDay);
            }
          }
          catch (Exception ex)
          {
            this.ConnectedUser.InsertLoggingError(ex, false, "RunIfDue", "owner " + lOwnerEntry.Key + " day " + lDay.ToString("yyyy-MM-dd"));
          }
        }
      }

      // Logs only when more than one day was scanned.
      if (lFromDay < lToday)
      {
        this.ConnectedUser.InsertLoggingInformation("Automation scan caught up " + lFromDay.ToString("dd/MM") + " to " + lToday.ToString("dd/MM"), "AutomationDailyScan");
      }
    }

    private void ScanHealthExpired(int aOwnerId, DateTime aDay)
    {
      // A value of zero or less turns this scan off for the owner.
      int lMonths = new MemberAttention(this.ConnectedUser).HealthFormMonths(aOwnerId);
      if (lMonths <= 0)
      {
        return;
      }

      // The insert runs through sp_executesql only if the answered_on column and the consent table
      // exist, so the inner statement is only compiled when they do. The inner text is an N''
      // literal: its quotes are doubled, and the constant pasted in must contain no single quote.
      // Members whose newest health consent row is revoked are excluded. The values are passed to
      // the inner statement by position, in the order of the declaration string.
      const string lSql = @"
IF COL_LENGTH('Member.STMEMBERHEALTH', 'answered_on') IS NOT NULL AND OBJECT_ID('Member.STMEMBERCONSENT', 'U') IS NOT NULL
    EXEC sp_executesql N'
        INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
        SELECT m.owner, @trigger_type, m.member_id, @payload, @now
        FROM Member.STMEMBER m
        JOIN Member.STMEMBERHEALTH h ON h.member_id = m.member_id
        WHERE m.owner = @owner_id AND m.block = 0
          AND CONVERT(date, DATEADD(month, @months, h.answered_on)) = @target_date
          AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERCONSENT c
                          WHERE c.member_id = m.member_id AND c.kind = ''health'' AND c.revoked_on IS NOT NULL
                            AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERCONSENT n WHERE n.member_id = c.member_id AND n.kind = ''health'' AND n.consent_id > c.consent_id))
          AND " + AutomationDailyScan.ActiveMembershipExists + @"
          AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                          WHERE q.owner_id = m.owner AND q.member_id = m.member_id
                            AND q.trigger_type = @trigger_type AND q.created_on >= @today)',
        N'@trigger_type int, @payload nvarchar(200), @now datetime, @owner_id int, @months int, @target_date date, @today date',
        @trigger_type, @payload, @now, @owner_id, @months, @target_date, @today;";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.HealthFormExpired, lCommand =>
      {
        lCommand.Parameters.AddWithValue("@months", lMonths);
        // Example: @months 12 and a scanned day of 15 March 2024 match answers given on 15 March
        // 2023.
        lCommand.Parameters.AddWithValue("@target_date", aDay.Date);
        lCommand.Parameters.AddWithValue("@payload", "{\"param\":" + lMonths + "}");
      });
    }

    /// <summary>Birthdays on the given day only. On 1 March of a non-leap year the birthdays of
    /// 29 February are included as well.</summary>
    private void ScanBirthdays(int aOwnerId, DateTime aDay)
    {
      DateTime lToday = aDay.Date;
      // Only on 1 March of a non-leap year; on 29 February of a leap year those members already
      // match by month and day.
      bool lWithFeb29 = lToday.Month == 3 && lToday.Day == 1 && !DateTime.IsLeapYear(lToday.Year);

      // Birthday rows carry a NULL payload.
      string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT m.owner, @trigger_type, m.member_id, NULL, @now
FROM Member.STMEMBER m
WHERE m.owner = @owner_id AND m.birthday IS NOT NULL AND m.block = 0
  AND ((MONTH(m.birthday) = @month AND DAY(m.birthday) = @day)" + (lWithFeb29 ? " OR (MONTH(m.birthday) = 2 AND DAY(m.birthday) = 29)" : "") + @")
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = m.owner AND q.member_id = m.member_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today)";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.Birthday, lCommand =>
      {
        lCommand.Parameters.AddWithValue("@month", lToday.Month);
        lCommand.Parameters.AddWithValue("@day", lToday.Day);
      });
    }

    /// <summary>sub_id list from the flow's product filter (optional)</summary>
    public static List<int> ProductFilter(JObject aCfg)
    {
      List<int> lIds = new List<int>();
      if (aCfg?["subIds"] is JArray lArray)
      {
        foreach (JToken lToken in lArray)
        {
          try
          {
            // Entries whose conversion to int throws are skipped, and entries that convert to null
            // are not added.
            if ((int?)lToken is { } id) { lIds.Add(id); }
          }
          catch { }
        }
      }
      return lIds;
    }

    /// <summary>SQL condition(s) for the selected products; empty when none are selected</summary>
    public static string ProductClause(IReadOnlyCollection<int> aSubIds, string aAlias)
    {
      // Ids are ints and are joined straight into the SQL text. Example: {3, 8} with alias "mp"
      // gives " AND mp.sub_id IN (3,8)".
      return aSubIds == null || aSubIds.Count == 0 ? "" : " AND " + aAlias + ".sub_id IN (" + string.Join(",", aSubIds) + ")";
    }

    /// <summary>The automation instance (=journey) a trigger event belongs to is part of the payload, so several
    /// active automations with the same trigger each get their own queue rows (and their own duplicate check);
    /// 0 = no journey id in the payload.</summary>
    public static string ExpiringPayload(int aDaysBefore, int aJourneyId)
    {
      // Example: (14, 0) gives {"param":14}, while (14, 52) gives {"param":14,"journeyId":52}.
      return "{\"param\":" + aDaysBefore + (aJourneyId > 0 ? ",\"" + JourneyKey + "\":" + aJourneyId : "") + "}";
    }

    /// <summary>
    /// Uses the latest end over all of the member's non-deleted payment rows. The duplicate check
    /// ignores queue rows whose payload has a journey id, so product-filtered rows for the same
    /// member do not block this one.
    /// </summary>
    private void ScanExpiring(int aOwnerId, DateTime aDay, int aDaysBefore)
    {
      // trigger event "membership is going to run out": the last end date is the latest end of all memberships
      const string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT p.owner_id, @trigger_type, p.member_id, @payload, @now
FROM (SELECT mp.owner_id, mp.member_id, MAX(mp.sub_end) AS last_end
      FROM Member.STMEMBERPAY mp
      WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL
      GROUP BY mp.owner_id, mp.member_id) p
WHERE p.last_end = @target_date
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = p.owner_id AND q.member_id = p.member_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today
                    AND (q.payload IS NULL OR q.payload NOT LIKE @journey_like))";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.MembershipExpiring, lCommand =>
      {
        // Looks ahead: a scanned day of 1 May with 14 days before targets memberships whose last
        // end is 15 May.
        lCommand.Parameters.AddWithValue("@target_date", aDay.Date.AddDays(aDaysBefore));
        lCommand.Parameters.AddWithValue("@payload", ExpiringPayload(aDaysBefore, 0));
        // Matches any payload containing "journeyId": followed by a value.
        lCommand.Parameters.AddWithValue("@journey_like", "%\"" + JourneyKey + "\":%");
      });
    }

    /// <summary>SQL condition: the member has a membership (optionally one of the given products) flagged to
    /// extend automatically that has not ended yet and whose automatic end, if any, lies after its current end.</summary>
    public static string RenewsAutomaticallySql(string aMemberExpression, IReadOnlyCollection<int> aSubIds = null)
    {
      // aMemberExpression is pasted in as is, and the command that runs it must define @today.
      return "EXISTS (SELECT 1 FROM Member.STMEMBERPAY ax\n" +
             "                  WHERE ax.member_id = " + aMemberExpression + " AND ax.deleted IS NULL AND ax.auto_extend = 1" + AutomationDailyScan.ProductClause(aSubIds, "ax") + "\n" +
             "                    AND ax.sub_end >= @today AND (ax.auto_end IS NULL OR ax.auto_end > ax.sub_end))";
    }

    /// <summary>
    /// The MAX is taken only over rows of the selected products, so last_end is the latest end
    /// among those products. Duplicates are matched on the exact payload, which holds the
    /// automation id and the days, so each automation gets its own row.
    /// </summary>
    private void ScanExpiringProducts(int aOwnerId, DateTime aDay, ProductExpiry aJourney)
    {
      string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT p.owner_id, @trigger_type, p.member_id, @payload, @now
FROM (SELECT mp.owner_id, mp.member_id, MAX(mp.sub_end) AS last_end
      FROM Member.STMEMBERPAY mp
      WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL" + AutomationDailyScan.ProductClause(aJourney.SubIds, "mp") + @"
      GROUP BY mp.owner_id, mp.member_id) p
WHERE p.last_end = @target_date
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = p.owner_id AND q.member_id = p.member_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today
                    AND q.payload = @payload)";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.MembershipExpiring, lCommand =>
      {
        lCommand.Parameters.AddWithValue("@target_date", aDay.Date.AddDays(aJourney.DaysBefore));
        lCommand.Parameters.AddWithValue("@payload", ExpiringPayload(aJourney.DaysBefore, aJourney.AutomationId));
      });
    }

    /// <summary>"has not come in for X days": members with an active membership who are not frozen today and
    /// whose last visit (or the end of an earlier freeze, whichever is later) lies exactly X days back.</summary>
    private void ScanInactive(int aOwnerId, DateTime aDay, int aInactiveDays)
    {
      // a freeze that has already ended counts as the last moment of activity

      const string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT m.owner, @trigger_type, m.member_id, @payload, @now
FROM Member.STMEMBER m
WHERE m.owner = @owner_id AND m.block = 0
  AND m.last_visit IS NOT NULL
  AND " + AutomationDailyScan.InactiveSince + @" = @target_date
  AND " + AutomationDailyScan.NotFrozenToday + @"
  AND " + AutomationDailyScan.ActiveMembershipExists + @"
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = m.owner AND q.member_id = m.member_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today)";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.NoCheckInXDays, lCommand =>
      {
        // Example: a scanned day of 31 May with 30 days targets 1 May; members with no visit at
        // all never match, since last_visit must be set.
        lCommand.Parameters.AddWithValue("@target_date", aDay.Date.AddDays(-aInactiveDays));
        lCommand.Parameters.AddWithValue("@payload", "{\"param\":" + aInactiveDays + "}");
      });
    }

    /// <summary>"has not been in X days after becoming a member": members with an active membership and no
    /// visits at all whose first membership started exactly X days ago.</summary>
    private void ScanNoFirstCheckIn(int aOwnerId, DateTime aDay, int aDaysAfterStart)
    {
      // the first membership's sub_begin plus the days is today

      const string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT m.owner, @trigger_type, m.member_id, @payload, @now
FROM Member.STMEMBER m
INNER JOIN (SELECT mp.member_id, MIN(mp.sub_begin) AS first_begin
            FROM Member.STMEMBERPAY mp
            WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL
            GROUP BY mp.member_id) p ON p.member_id = m.member_id
WHERE m.owner = @owner_id AND m.block = 0
  AND ISNULL(m.count_visits, 0) = 0
  AND CONVERT(date, p.first_begin) = @target_date
  AND " + AutomationDailyScan.ActiveMembershipExists + @"
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = m.owner AND q.member_id = m.member_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today)";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.NoFirstCheckIn, lCommand =>
      {
        // Example: a scanned day of 10 June with 7 days targets first memberships starting 3 June.
        lCommand.Parameters.AddWithValue("@target_date", aDay.Date.AddDays(-aDaysAfterStart));
        lCommand.Parameters.AddWithValue("@payload", "{\"param\":" + aDaysAfterStart + "}");
      });
    }

    private void ScanFormer(int aOwnerId, DateTime aDay, int aParam, string aUnit)
    {
      // "has not been a member for X months/days": the latest membership expired X months/days ago, and there is no active membership now

      const string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT m.owner, @trigger_type, m.member_id, @payload, @now
FROM Member.STMEMBER m
INNER JOIN (SELECT mp.member_id, MAX(mp.sub_end) AS last_end
            FROM Member.STMEMBERPAY mp
            WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL
            GROUP BY mp.member_id) p ON p.member_id = m.member_id
WHERE m.owner = @owner_id AND m.block = 0 AND m.parent_member_id IS NULL
  AND CONVERT(date, p.last_end) = @target_date
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today)" + AutomationDailyScan.NotACostLine + @")
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = m.owner AND q.member_id = m.member_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today)";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.FormerMember, lCommand =>
      {
        lCommand.Parameters.AddWithValue("@target_date", FormerTargetDate(aDay.Date, aParam, aUnit));
        // The unit is part of the payload, but not of the duplicate check.
        lCommand.Parameters.AddWithValue("@payload", "{\"param\":" + aParam + ",\"unit\":\"" + aUnit + "\"}");
      });
    }

    public static string NormalizeUnit(string aUnit)
    {
      // Anything but "days" in any letter case, including null, becomes months.
      return string.Equals(aUnit, AutomationDailyScan.UnitDays, StringComparison.OrdinalIgnoreCase)
                   ? AutomationDailyScan.UnitDays
                   : AutomationDailyScan.UnitMonths;
    }

    public static DateTime FormerTargetDate(DateTime aToday, int aParam, string aUnit)
    {
      // The unit is compared exactly, so it must already be normalized. AddMonths clamps to the
      // month end, so in a non-leap year scans on 28, 29, 30 and 31 March with 1 month all target
      // 28 February.
      return aUnit == AutomationDailyScan.UnitDays ? aToday.AddDays(-aParam) : aToday.AddMonths(-aParam);
    }

    private void ScanLeadClosed(int aOwnerId, DateTime aDay, int aDaysAfterClosing)
    {
      // member_id 0 and the sale id instead of a member id – the queue row belongs to the sale

      const string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, sale_id, payload, created_on)
SELECT s.owner_id, @trigger_type, 0, s.sale_id, @payload, @now
FROM Sales.STSALE s
WHERE s.owner_id = @owner_id AND " + AutomationDailyScan.LeadClosedNoSignup + @"
  AND EXISTS (SELECT 1 FROM Sales.STSALESTEP x
              WHERE x.sale_id = s.sale_id AND x.finished_date >= @target_date AND x.finished_date < DATEADD(day, 1, @target_date))
  AND NOT EXISTS (SELECT 1 FROM Sales.STSALESTEP x
                  WHERE x.sale_id = s.sale_id AND x.finished_date >= DATEADD(day, 1, @target_date))
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = s.owner_id AND q.member_id = 0 AND q.sale_id = s.sale_id
                    AND q.trigger_type = @trigger_type AND q.created_on >= @today)";

      this.ExecuteScan(lSql, aOwnerId, aDay, AutomationTriggerType.LeadClosedNoSignup, lCommand =>
      {
        lCommand.Parameters.AddWithValue("@target_date", aDay.Date.AddDays(-aDaysAfterClosing));
        lCommand.Parameters.AddWithValue("@payload", "{\"param\":" + aDaysAfterClosing + "}");
      });
    }

    private void ExecuteScan(string aSql, int aOwnerId, DateTime aDay, AutomationTriggerType aTriggerType, Action<SqlCommand> aAddParameters)
    {
      using SqlConnection lConnection = this.ConnectedUser.GetConnection();
      using SqlCommand lCommand = new SqlCommand(aSql, lConnection);
      // Timeout in seconds.
      lCommand.CommandTimeout = 300;
      lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
      lCommand.Parameters.AddWithValue("@trigger_type", (int)aTriggerType);
      // @now is the real run time even when a past day is scanned, so created_on records the run,
      // not the scanned day.
      lCommand.Parameters.AddWithValue("@now", this.Now);
      // @today is the scanned day, not the real date; every fragment and duplicate check above
      // compares against it.
      lCommand.Parameters.AddWithValue("@today", aDay.Date);
      // Adds the scan's own parameters after the shared ones.
      aAddParameters(lCommand);
      lCommand.ExecuteNonQuery();
    }

    /// <summary>Which owners need which trigger days: each automation's own params (so all live automations
    /// of a trigger are scanned), plus owner 0 templates which are inherited by every group owner.</summary>
    private Dictionary<int, OwnerTriggerParams> GetTriggerParamsPerOwner()
    {
      Dictionary<int, OwnerTriggerParams> lOwners = new Dictionary<int, OwnerTriggerParams>();

      using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT a.owner_id, a.trigger_type, v.flow_json, a.automation_id
FROM Automation.STAUTOMATION a
INNER JOIN Automation.STAUTOMATIONVERSION v ON v.version_id = a.live_version_id
WHERE a.status = 1 AND a.trigger_type IN (@birthday, @expiring, @inactive, @former, @nofirst, @leadclosed, @health)", lConnection))
      {
        lCommand.CommandTimeout = 120;
        lCommand.Parameters.AddWithValue("@birthday", (int)AutomationTriggerType.Birthday);
        lCommand.Parameters.AddWithValue("@expiring", (int)AutomationTriggerType.MembershipExpiring);
        lCommand.Parameters.AddWithValue("@inactive", (int)AutomationTriggerType.NoCheckInXDays);
        lCommand.Parameters.AddWithValue("@former", (int)AutomationTriggerType.FormerMember);
        lCommand.Parameters.AddWithValue("@nofirst", (int)AutomationTriggerType.NoFirstCheckIn);
        lCommand.Parameters.AddWithValue("@leadclosed", (int)AutomationTriggerType.LeadClosedNoSignup);
        lCommand.Parameters.AddWithValue("@health", (int)AutomationTriggerType.HealthFormExpired);

        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            int lOwnerId = lReader.GetInt32(0);
            AutomationTriggerType lType = (AutomationTriggerType)lReader.GetInt32(1);
            int? lParam = null;
            string lUnit = UnitMonths;
            List<int> lProductIds = new List<int>();
            try
            {
              // If the flow fails to parse, the automation is still counted, with no param, months
              // as the unit and no product filter.
              JObject lTriggerCfg = AutomationFlow.Parse(lReader.GetString(2)).TriggerNode?.Cfg;
              lParam = lTriggerCfg?.Value<int?>("param");
              lUnit = NormalizeUnit(lTriggerCfg?.Value<string>("unit"));
              lProductIds = ProductFilter(lTriggerCfg);
            }
            catch
            {
            }

            if (!lOwners.TryGetValue(lOwnerId, out OwnerTriggerParams lOwner))
            {
              lOwners[lOwnerId] = lOwner = new OwnerTriggerParams();
            }
            // A product-filtered MembershipExpiring automation goes only to ProductExpiries and is
            // not also scanned through the generic expiring path.
            if (lType == AutomationTriggerType.MembershipExpiring && lProductIds.Count > 0)
            {
              lOwner.ProductExpiries.Add(new ProductExpiry
              {
                AutomationId = lReader.GetInt32(3),
                DaysBefore = lParam ?? AutomationDailyScan.MaxCatchUpDays,
                SubIds = lProductIds
              });
              continue;
            }

            // Defaults: expiring 14, inactive 30, no first check-in 7, lead closed 30, former 6;
            // Birthday and HealthFormExpired get 0, which they do not use.
            int lDefaultParam = lType == AutomationTriggerType.MembershipExpiring ? AutomationDailyScan.MaxCatchUpDays
              : lType == AutomationTriggerType.NoCheckInXDays ? 30
              : lType == AutomationTriggerType.NoFirstCheckIn ? 7
              : lType == AutomationTriggerType.LeadClosedNoSignup ? 30
              : lType == AutomationTriggerType.FormerMember ? 6
              : 0;
            // Only FormerMember keeps a unit; every other type uses "", so those types collapse to
            // one entry per param.
            lOwner.Add(lType, lParam, lDefaultParam, lType == AutomationTriggerType.FormerMember ? lUnit : "");
          }

          // Owner 0 templates are merged into each group owner, on top of that owner's own params.
          // Owner 0 stays in the dictionary and is scanned for itself as well. Its product
          // expiries keep the template's automation id.
          if (lOwners.TryGetValue(0, out OwnerTriggerParams lTemplate))
          {
            foreach (int lOwnerId in AutomationFactory.GroupOwners(this.ConnectedUser))
            {
              if (!lOwners.TryGetValue(lOwnerId, out OwnerTriggerParams lGroupOwner))
              {
                lOwners[lOwnerId] = lGroupOwner = new OwnerTriggerParams();
              }
              lGroupOwner.MergeFrom(lTemplate);
            }
          }
          return lOwners;
        }
      }
    }
  }
}
