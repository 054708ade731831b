/*
 * Builds a fact record for one member or for a batch of members from SQL Server, then tests JSON
 * rule lists against those records. LoadFacts and LoadFactsBulk each run one multi-statement batch
 * and read its result sets in a fixed order: member row, tags, latest agent outcome, current
 * subscription. They then close the reader and fill engagement facts through LoadEngagement on a
 * separate connection. Evaluate combines rules with AND or OR and hands each rule to EvaluateRule,
 * which compares through CompareNumber or CompareText. Reservation facts and buddy-pass counts are
 * fetched only when a rule first asks for them, then cached on the facts object.
 */
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  /// <summary>
  /// Evaluates automation rules against a member's facts.
  /// </summary>
  public class AutomationRuleEvaluator : BusinessObject
  {
    /// <summary>SQL predicate on a joined Member.STMEMBERPAY alias `mp` for "has a running subscription": not deleted, visits remain, not expired.</summary>
    internal const string RunningVisitsLeft = "mp.deleted IS NULL AND mp.max_visits_left > 0 AND (mp.sub_end IS NULL OR CONVERT(date, mp.sub_end) >= CAST(@now AS date))";

    /// <summary>
    /// The member's current subscription: the running one if any (current date within the period),
    /// otherwise the one ending last; one row per member.
    /// </summary>
    private const string CurrentMembershipSelect = @"
SELECT x.member_id, x.sub_id, x.group_id, x.auto_renew, x.pay_id, x.max_visits_left, x.visits_left_total
FROM (SELECT mp.member_id, mp.sub_id, ISNULL(sb.group_id, 0) AS group_id, ISNULL(mp.pay_id, 0) AS pay_id, mp.max_visits_left,
             CASE WHEN mp.auto_extend = 1 AND (mp.auto_end IS NULL OR mp.auto_end > mp.sub_end) THEN 1 ELSE 0 END AS auto_renew,
             SUM(CASE WHEN mp.deleted IS NULL AND mp.max_visits_left > 0 AND (mp.sub_end IS NULL OR CONVERT(date, mp.sub_end) >= CAST(@now AS date)) THEN mp.max_visits_left ELSE 0 END) OVER (PARTITION BY mp.member_id) AS visits_left_total,
             ROW_NUMBER() OVER (PARTITION BY mp.member_id
                                ORDER BY CASE WHEN mp.sub_begin <= @now AND mp.sub_end >= CAST(@now AS date) THEN 0 ELSE 1 END,
                                         mp.sub_end DESC, mp.pay_sequence DESC) AS rn
      FROM Member.STMEMBERPAY mp
      LEFT JOIN Member.STSUB sb ON sb.sub_id = mp.sub_id
      WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL) x";

    private static readonly string ActiveMembershipNow = ("EXISTS (SELECT 1 FROM Member.STMEMBERPAY a\n" +
      "                  WHERE a.member_id = m.member_id AND a.deleted IS NULL\n" +
      "                    AND CONVERT(date, a.sub_begin) <= @today\n" +
      "                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))").Replace("@today", "CAST(@now AS date)");

    /// <summary>
    /// Keeps the user whose connection opens every query here and who is passed on to the
    /// engagement services.
    /// </summary>
    public AutomationRuleEvaluator(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// Returns null when no Member.STMEMBER row has the id. The member row itself is matched on
    /// member_id alone, while tags, agent threads and subscriptions are also filtered by aOwnerId.
    /// </summary>
    public AutomationMemberFacts LoadFacts(int aOwnerId, int aMemberId)
    {
      AutomationMemberFacts lFacts = null;

      // Four statements in one batch; the reader below depends on this exact order of result sets.
      string lSql = @"
SELECT m.member_id, m.birthday, CAST(m.male AS int), m.lang_id, m.city, m.zip, m.created_on, m.last_visit,
       ISNULL(m.count_visits, 0) AS count_visits, ISNULL(m.credit, 0) AS credit,
       ISNULL(m.status_id, 0) AS status_id, ISNULL(m.retention_status_id, 0) AS retention_status_id,
       ISNULL((SELECT r.score FROM Member.STMEMBERRETENTION r WHERE r.member_id = m.member_id), -1) AS retention_score,
       CASE WHEN " + ActiveMembershipNow + @" THEN 1 ELSE 0 END AS has_active_membership
FROM Member.STMEMBER m
WHERE m.member_id = @member_id;

SELECT tag FROM Member.STMEMBERTAG
WHERE owner_id = @owner_id AND member_id = @member_id
  AND (expires_on IS NULL OR expires_on > @now);

SELECT TOP 1 outcome FROM Automation.STAGENTTHREAD
WHERE owner_id = @owner_id AND member_id = @member_id
ORDER BY opened_on DESC;

" + CurrentMembershipSelect + @"
WHERE x.rn = 1 AND x.member_id = @member_id;";

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
      {
        lCommand.CommandTimeout = 120;

        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        // The same Now value feeds the tag expiry, the active-membership check and the
        // current-subscription ranking, so all of them judge against one instant.
        lCommand.Parameters.AddWithValue("@now", Now);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // With no member row lFacts stays null, and every later block is skipped because each
          // one tests lFacts first.
          if (lReader.Read())
          {
            // Birthdays in 1901 or earlier are treated as unknown, so a stored year of 1900 yields
            // null and age rules then fail.
            lFacts = new AutomationMemberFacts
            {
              MemberId = lReader.GetInt32(0),
              Birthday = lReader.IsDBNull(1) ? null : (lReader.GetDateTime(1).Year > 1901 ? lReader.GetDateTime(1) : (DateTime?)null),
              Male = lReader.IsDBNull(2) ? null : (int?)lReader.GetInt32(2),
              LanguageId = lReader.IsDBNull(3) ? "" : lReader.GetString(3),
              City = lReader.IsDBNull(4) ? "" : lReader.GetString(4),
              Zip = lReader.IsDBNull(5) ? "" : lReader.GetString(5),
              MemberSince = lReader.IsDBNull(6) ? (DateTime?)null : lReader.GetDateTime(6),
              LastVisit = lReader.IsDBNull(7) ? (DateTime?)null : lReader.GetDateTime(7),
              VisitsEver = lReader.GetInt32(8),
              Credit = lReader.GetDecimal(9),
              StatusId = lReader.GetInt32(10),
              RetentionStatusId = lReader.GetInt32(11),
              RetentionScore = lReader.GetInt32(12),
              HasActiveMembership = lReader.GetInt32(13) == 1
            };
          }

          if (lFacts != null && lReader.NextResult())
          {
            while (lReader.Read())
            {
              lFacts.Tags.Add(lReader.GetString(0));
            }
          }

          // The short-circuit means NextResult is only attempted once a member was found; the flag
          // then gates reading the subscription set as well.
          bool lHasAgentResult = lFacts != null && lReader.NextResult();
          if (lHasAgentResult && lReader.Read())
          {
            // The stored byte is cast to AgentOutcome and its lower-cased name becomes the text
            // that agent_outcome rules compare against. A byte with no enum member becomes its
            // digits.
            lFacts.AgentOutcome = ((AgentOutcome)lReader.GetByte(0)).ToString().ToLowerInvariant();
          }

          // Runs even when the agent set had no row, because it depends only on that set existing,
          // not on Read having succeeded.
          if (lHasAgentResult && lReader.NextResult() && lReader.Read())
          {
            ReadMembership(lReader, lFacts);
          }

          // Engagement facts need their own query: close the reader first.
          if (lFacts != null)
          {
            // OwnerId must be set before any rule runs: LoadReservationFacts and the buddy-pass
            // lookup both read it.
            lFacts.OwnerId = aOwnerId;
            lReader.Close();
            // A one-entry dictionary and a subquery that yields just @member_id let the bulk
            // engagement loader serve a single member. LoadEngagement itself adds @owner_id and
            // @now.
            LoadEngagement(aOwnerId, new Dictionary<int, AutomationMemberFacts> { { lFacts.MemberId, lFacts } }, "SELECT @member_id AS member_id", lParam => lParam.Parameters.AddWithValue("@member_id", aMemberId));
          }

          return lFacts;
        }
      }
    }

    /// <summary>Engagement facts (points, streaks, referrals, badges) for the given members, if the module is enabled.</summary>
    private void LoadEngagement(int aOwnerId, Dictionary<int, AutomationMemberFacts> aFacts, string aMemberSelect, Action<SqlCommand> aAddParameters)
    {
      // Returning here leaves EngagementLoaded false, which makes every engagement-based rule
      // evaluate to false.
      if (aFacts.Count == 0 || !Drabezo.TorveNo.BusinessLayer.Engagement.EngagementService.IsModuleEnabled(ConnectedUser))
      {
        return;
      }

      // aMemberSelect is spliced in twice and must produce a member_id column. Converted referrals
      // are those with status 3 or 4.
      string lSql = @"
SELECT m.member_id, ISNULL(m.points, 0), ISNULL(s.current_length, 0), ISNULL(s.longest_length, 0),
       (SELECT COUNT(*) FROM Engagement.STREFERRAL r WHERE r.referrer_member_id = m.member_id AND r.owner_id = @owner_id AND r.status IN (3, 4))
FROM Member.STMEMBER m
LEFT JOIN Engagement.STSTREAK s ON s.member_id = m.member_id AND s.owner_id = @owner_id
WHERE m.member_id IN (SELECT e.member_id FROM (" + aMemberSelect + @") e);

SELECT b.member_id, b.badge_id FROM Engagement.STMEMBERBADGE b
WHERE b.owner_id = @owner_id AND b.revoked_on IS NULL AND b.member_id IN (SELECT e.member_id FROM (" + aMemberSelect + @") e);";

      try
      {
        using (SqlConnection lConnection = ConnectedUser.GetConnection())
        using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
        {
          lCommand.CommandTimeout = 300;

          // Caller parameters go first. @owner_id and @now are added only when missing, so a bulk
          // caller's values win and the single-member path still gets both.
          aAddParameters(lCommand);
          if (!lCommand.Parameters.Contains("@owner_id")) lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
          if (!lCommand.Parameters.Contains("@now")) lCommand.Parameters.AddWithValue("@now", Now);

          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            while (lReader.Read())
            {
              // Rows for members not in the dictionary are ignored.
              if (aFacts.TryGetValue(lReader.GetInt32(0), out AutomationMemberFacts lFacts))
              {
                // Only members that come back in this set are marked loaded; the others keep false
                // and fail engagement rules.
                lFacts.EngagementLoaded = true;
                // Convert is used rather than GetInt32, so any numeric column type for points is
                // accepted.
                lFacts.Points = Convert.ToInt32(lReader.GetValue(1));
                lFacts.StreakCurrent = lReader.GetInt32(2);
                lFacts.StreakLongest = lReader.GetInt32(3);
                lFacts.ReferralsConverted = lReader.GetInt32(4);
              }
            }

            if (lReader.NextResult())
            {
              while (lReader.Read())
              {
                if (aFacts.TryGetValue(lReader.GetInt32(0), out AutomationMemberFacts lFacts))
                {
                  lFacts.BadgeIds.Add(lReader.GetInt32(1));
                }
              }
            }
          }
        }
      }
      catch (SqlException e) when (e.Number == 208)
      {
        // Engagement schema not deployed yet: engagement facts simply don't match.
      }
    }

    /// <summary>
    /// Reads CurrentMembershipSelect by position: 1 sub_id, 2 group_id, 3 auto_renew, 4 pay_id, 5
    /// max_visits_left, 6 visits_left_total. Reordering that SELECT breaks this mapping.
    /// </summary>
    private static void ReadMembership(SqlDataReader aReader, AutomationMemberFacts aFacts)
    {
      // Being called at all means a subscription row exists; product, group, payment, auto-renew
      // and visits rules all require this flag.
      aFacts.HasMembership = true;
      aFacts.ProductId = aReader.IsDBNull(1) ? 0 : aReader.GetInt32(1);
      aFacts.ProductGroupId = aReader.IsDBNull(2) ? 0 : aReader.GetInt32(2);
      // auto_renew is 1 only when auto_extend is 1 and auto_end is either absent or after sub_end.
      aFacts.AutoRenew = !aReader.IsDBNull(3) && aReader.GetInt32(3) == 1;
      aFacts.PayMethodId = aReader.IsDBNull(4) ? 0 : aReader.GetInt32(4);
      // A NULL max_visits_left keeps VisitsLeft null, so visits_left rules then fail for every
      // operator.
      aFacts.VisitsLeft = aReader.IsDBNull(5) ? (int?)null : Convert.ToInt32(aReader.GetValue(5));
      // Sum of max_visits_left over all running subscriptions of the member, not just the chosen
      // one.
      aFacts.VisitsLeftTotal = aReader.IsDBNull(6) ? 0 : Convert.ToInt32(aReader.GetValue(6));
    }

    /// <summary>Facts for a whole target list in one batch of queries.</summary>
    public List<AutomationMemberFacts> LoadFactsBulk(int aOwnerId, string aMemberSelect, Action<SqlCommand> aAddParameters)
    {
      // Keyed by member id so the later result sets can attach their rows to the right record.
      Dictionary<int, AutomationMemberFacts> lFacts = new Dictionary<int, AutomationMemberFacts>();

      // Same column layout as LoadFacts, so both paths feed identical facts. Here the member row
      // is also limited to m.owner = @owner_id, and the latest agent thread per member is chosen
      // with ROW_NUMBER.
      string lSql = @"
SELECT m.member_id, m.birthday, CAST(m.male AS int), m.lang_id, m.city, m.zip, m.created_on, m.last_visit,
       ISNULL(m.count_visits, 0) AS count_visits, ISNULL(m.credit, 0) AS credit,
       ISNULL(m.status_id, 0) AS status_id, ISNULL(m.retention_status_id, 0) AS retention_status_id,
       ISNULL((SELECT r.score FROM Member.STMEMBERRETENTION r WHERE r.member_id = m.member_id), -1) AS retention_score,
       CASE WHEN " + ActiveMembershipNow + @" THEN 1 ELSE 0 END AS has_active_membership
FROM Member.STMEMBER m
WHERE m.owner = @owner_id AND m.member_id IN (SELECT s.member_id FROM (" + aMemberSelect + @") s);

SELECT t.member_id, t.tag FROM Member.STMEMBERTAG t
WHERE t.owner_id = @owner_id AND (t.expires_on IS NULL OR t.expires_on > @now)
  AND t.member_id IN (SELECT s.member_id FROM (" + aMemberSelect + @") s);

SELECT x.member_id, x.outcome
FROM (SELECT member_id, outcome, ROW_NUMBER() OVER (PARTITION BY member_id ORDER BY opened_on DESC) AS rn
      FROM Automation.STAGENTTHREAD WHERE owner_id = @owner_id AND member_id IS NOT NULL) x
WHERE x.rn = 1 AND x.member_id IN (SELECT s.member_id FROM (" + aMemberSelect + @") s);

" + CurrentMembershipSelect + @"
WHERE x.rn = 1 AND x.member_id IN (SELECT s.member_id FROM (" + aMemberSelect + @") s);";

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
      {
        lCommand.CommandTimeout = 300;
        // Nothing else is added to this command, so aAddParameters must supply every parameter the
        // batch uses, including @owner_id and @now.
        aAddParameters(lCommand);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            int lMemberId = lReader.GetInt32(0);
            lFacts[lMemberId] = new AutomationMemberFacts
            {
              MemberId = lMemberId,
              Birthday = lReader.IsDBNull(1) ? null : (lReader.GetDateTime(1).Year > 1901 ? lReader.GetDateTime(1) : (DateTime?)null),
              Male = lReader.IsDBNull(2) ? null : (int?)lReader.GetInt32(2),
              LanguageId = lReader.IsDBNull(3) ? "" : lReader.GetString(3),
              City = lReader.IsDBNull(4) ? "" : lReader.GetString(4),
              Zip = lReader.IsDBNull(5) ? "" : lReader.GetString(5),
              MemberSince = lReader.IsDBNull(6) ? (DateTime?)null : lReader.GetDateTime(6),
              LastVisit = lReader.IsDBNull(7) ? (DateTime?)null : lReader.GetDateTime(7),
              VisitsEver = lReader.GetInt32(8),
              Credit = lReader.GetDecimal(9),
              StatusId = lReader.GetInt32(10),
              RetentionStatusId = lReader.GetInt32(11),
              RetentionScore = lReader.GetInt32(12),
              HasActiveMembership = lReader.GetInt32(13) == 1
            };
          }

          // Tag rows are many per member; each one is appended to the matching record.
          if (lReader.NextResult())
          {
            while (lReader.Read())
            {
              if (lFacts.TryGetValue(lReader.GetInt32(0), out AutomationMemberFacts lMemberFacts))
              {
                lMemberFacts.Tags.Add(lReader.GetString(1));
              }
            }
          }

          if (lReader.NextResult())
          {
            while (lReader.Read())
            {
              if (lFacts.TryGetValue(lReader.GetInt32(0), out AutomationMemberFacts lMemberFacts))
              {
                lMemberFacts.AgentOutcome = ((AgentOutcome)lReader.GetByte(1)).ToString().ToLowerInvariant();
              }
            }

            // Nested, so the subscription set is only read when the agent-outcome set was present.
            if (lReader.NextResult())
            {
              while (lReader.Read())
              {
                if (lFacts.TryGetValue(lReader.GetInt32(0), out AutomationMemberFacts lMemberFacts))
                {
                  ReadMembership(lReader, lMemberFacts);
                }
              }
            }
          }

          // Engagement bulk load sharing the member-id subquery.
          lReader.Close();
          // Set after the reader loop because OwnerId is not a column of the batch.
          foreach (AutomationMemberFacts lMemberFacts in lFacts.Values)
          {
            lMemberFacts.OwnerId = aOwnerId;
          }

          // Reuses the same subquery and callback on a new command, so aAddParameters must be able
          // to add its parameters to a fresh SqlCommand a second time.
          LoadEngagement(aOwnerId, lFacts, aMemberSelect, aAddParameters);

          // Only members found in Member.STMEMBER for this owner appear in the list.
          return lFacts.Values.ToList();
        }
      }
    }

    /// <summary>
    /// Null or empty rules match everyone. Any aLogic other than "OR" (case-insensitive), including
    /// null, means AND.
    /// </summary>
    public bool Evaluate(JArray aRules, string aLogic, AutomationMemberFacts aFacts)
    {
      if (aRules == null || aRules.Count == 0)
      {
        return true;
      }

      bool lIsOr = String.Equals(aLogic, "OR", StringComparison.OrdinalIgnoreCase);
      // Array entries that are not JSON objects are skipped. A missing field becomes "" and then
      // matches nothing; a missing op defaults to "eq".
      foreach (JObject lRule in aRules.OfType<JObject>())
      {
        bool lResult = EvaluateRule(lRule.Value<string>("field") ?? "", lRule.Value<string>("op") ?? "eq", lRule.Value<string>("value") ?? "", aFacts);
        // OR stops at the first matching rule and AND at the first failing one, so later rules are
        // not evaluated.
        if (lIsOr && lResult)
        {
          return true;
        }
        if (!lIsOr && !lResult)
        {
          return false;
        }
      }

      // Reaching here means no early exit: AND had no failure and yields true, OR had no match and
      // yields false.
      return !lIsOr;
    }

    public bool EvaluateRule(string aField, string aOp, string aValue, AutomationMemberFacts aFacts)
    {
      // Null facts, for example a member LoadFacts did not find, fail every rule.
      if (aFacts == null)
      {
        return false;
      }

      DateTime lToday = Now.Date;
      switch (aField)
      {
        case "age":
          if (aFacts.Birthday == null)
          {
            return false;
          }

          // Subtracts one when this year's birthday is still ahead. A 24-year difference with the
          // birthday tomorrow gives 23.
          int lAge = lToday.Year - aFacts.Birthday.Value.Year;
          if (aFacts.Birthday.Value.Date > lToday.AddYears(-lAge))
          {
            lAge--;
          }

          return CompareNumber(lAge, aOp, aValue);
        case "gender":
          if (aFacts.Male == null)
          {
            return false;
          }

          // Male value 1 maps to "m"; any other stored value maps to "f".
          return CompareText(aFacts.Male.Value == 1 ? "m" : "f", aOp, aValue);
        case "language":
          return CompareText(aFacts.LanguageId, aOp, aValue);
        case "city":
          return CompareText(aFacts.City, aOp, aValue);
        case "postcode":
          return CompareText(aFacts.Zip, aOp, aValue);
        case "months_member":
          if (aFacts.MemberSince == null)
          {
            return false;
          }

          // Counts calendar months and ignores the day. Joining in November and evaluating in
          // February of the next year gives 12 + 2 - 11 = 3.
          int lMonths = (lToday.Year - aFacts.MemberSince.Value.Year) * 12 + lToday.Month - aFacts.MemberSince.Value.Month;
          return CompareNumber(lMonths, aOp, aValue);
        case "days_since_last_visit":
          if (aFacts.LastVisit == null)
          {
            // A member who never visited counts as infinitely long ago: gt, gte and neq match
            // whatever the value, while every other operator fails.
            return aOp == "gt" || aOp == "gte" || aOp == "neq";
          }

          return CompareNumber((lToday - aFacts.LastVisit.Value.Date).Days, aOp, aValue);
        case "visits_ever":
          return CompareNumber(aFacts.VisitsEver, aOp, aValue);
        case "club_credit":
          return CompareNumber((double)aFacts.Credit, aOp, aValue);
        case "churn_risk":
          return CompareNumber(aFacts.RetentionStatusId, aOp, aValue);
        case "retention_score":
          // -1 is the ISNULL default for a member with no retention row, so such members fail
          // every retention_score rule.
          return aFacts.RetentionScore >= 0 && CompareNumber(aFacts.RetentionScore, aOp, aValue);
        case "status":
          return CompareNumber(aFacts.StatusId, aOp, aValue);
        case "tag":
          bool lHasTag = aFacts.Tags.Any(t => String.Equals(t, aValue, StringComparison.OrdinalIgnoreCase));
          // Only neq negates. Every other operator means "has this tag", matched as the whole tag
          // case-insensitively.
          return aOp == "neq" ? !lHasTag : lHasTag;
        case "product":
          return aFacts.HasMembership && CompareNumber(aFacts.ProductId, aOp, aValue);
        case "membership_type":
          return aFacts.HasMembership && CompareNumber(aFacts.ProductGroupId, aOp, aValue);
        case "payment_method":
          return aFacts.HasMembership && CompareNumber(aFacts.PayMethodId, aOp, aValue);
        case "auto_renew":
          {
            // Only "1" or "yes" asks for auto-renew on; any other value asks for off.
            bool lWantAutoRenew = aValue == "1" || String.Equals(aValue, "yes", StringComparison.OrdinalIgnoreCase);
            bool lMatches = aFacts.AutoRenew == lWantAutoRenew;
            // Without a subscription the rule fails even for neq.
            return aFacts.HasMembership ? (aOp == "neq" ? !lMatches : lMatches) : false;
          }
        case "has_active_membership":
          {
            bool lWant = aValue == "1" || String.Equals(aValue, "yes", StringComparison.OrdinalIgnoreCase);
            bool lMatches = aFacts.HasActiveMembership == lWant;
            // Unlike auto_renew this does not require HasMembership; it uses the
            // ActiveMembershipNow flag from the member row.
            return aOp == "neq" ? !lMatches : lMatches;
          }
        case "visits_left":
          return aFacts.HasMembership && aFacts.VisitsLeft != null && CompareNumber(aFacts.VisitsLeft.Value, aOp, aValue);
        case "visits_left_total":
          return aFacts.HasMembership && CompareNumber(aFacts.VisitsLeftTotal, aOp, aValue);
        case "agent_outcome":
          // With no agent thread AgentOutcome is left unset; CompareText treats null as "", so eq
          // fails and neq succeeds.
          return CompareText(aFacts.AgentOutcome, aOp, aValue);
        case "streak_current":
          return aFacts.EngagementLoaded && CompareNumber(aFacts.StreakCurrent, aOp, aValue);
        case "streak_longest":
          return aFacts.EngagementLoaded && CompareNumber(aFacts.StreakLongest, aOp, aValue);
        case "points":
          return aFacts.EngagementLoaded && CompareNumber(aFacts.Points, aOp, aValue);
        case "referrals_converted":
          return aFacts.EngagementLoaded && CompareNumber(aFacts.ReferralsConverted, aOp, aValue);
        case "has_badge":
          // A value that is not an integer fails the rule even for neq.
          if (!aFacts.EngagementLoaded || !int.TryParse((aValue ?? "").Trim(), out int lBadgeId))
          {
            return false;
          }

          bool lHasBadge = aFacts.BadgeIds.Contains(lBadgeId);
          return aOp == "neq" ? !lHasBadge : lHasBadge;
        case "reservations_ever":
        case "days_since_last_reservation":
        case "no_shows_last_90_days":
        case "late_cancels_last_90_days":
        case "has_future_reservation":
        case "last_activity_type":
          // All six reservation fields share one load, and the facts object caches it for the rest
          // of the evaluation.
          LoadReservationFacts(aFacts);
          switch (aField)
          {
            case "reservations_ever": return CompareNumber(aFacts.ReservationsEver, aOp, aValue);
            case "no_shows_last_90_days": return CompareNumber(aFacts.NoShowsLast90Days, aOp, aValue);
            case "late_cancels_last_90_days": return CompareNumber(aFacts.LateCancelsLast90Days, aOp, aValue);
            // 0 is the default when there is no past reservation or its set has no group, and it
            // fails the rule.
            case "last_activity_type": return aFacts.LastActivityType > 0 && CompareNumber(aFacts.LastActivityType, aOp, aValue);
            case "days_since_last_reservation":
              return aFacts.LastReservationStart == null
                ? (aOp == "gt" || aOp == "gte" || aOp == "neq")
                : CompareNumber((lToday - aFacts.LastReservationStart.Value.Date).Days, aOp, aValue);
            default:
              // This branch serves has_future_reservation, the only field left in the group.
              bool lHasFuture = aValue == "1" || String.Equals(aValue, "yes", StringComparison.OrdinalIgnoreCase);
              bool lMatches = aFacts.HasFutureReservation == lHasFuture;
              return aOp == "neq" ? !lMatches : lMatches;
          }
        case "buddy_passes_left":
          // Buddy passes are tied to the engagement module, so an unloaded module fails the rule.
          if (!aFacts.EngagementLoaded) return false;
          if (aFacts.BuddyPassesLeft == null)
          {
            var lEntitlement = new Engagement.BuddyPassService(ConnectedUser).Entitlement(aFacts.MemberId, aFacts.OwnerId);
            // Unlimited entitlements become 999, so thresholds such as gt 5 succeed. The value is
            // cached after the first lookup.
            aFacts.BuddyPassesLeft = lEntitlement.Unlimited ? 999 : lEntitlement.Left;
          }

          return CompareNumber(aFacts.BuddyPassesLeft.Value, aOp, aValue);
        default:
          return false;
      }
    }

    /// <summary>
    /// The member's reservation facts, loaded once on demand.
    /// </summary>
    private void LoadReservationFacts(AutomationMemberFacts aFacts)
    {
      if (aFacts.ReservationsLoaded)
      {
        return;
      }

      // Set before querying, so each facts object hits the database at most once.
      aFacts.ReservationsLoaded = true;
      int lLateHours = GetParameterValueNumeric("reservation_late_cancel_hours", aFacts.OwnerId);
      // Zero, negative or absent settings fall back to 24 hours.
      if (lLateHours <= 0) lLateHours = 24;

      // First statement: total non-cancelled bookings. No-shows are non-cancelled, non-present
      // bookings on a non-cancelled session that ended in the last 90 days and had at least one
      // present booking. Late cancels are cancellations with cancelled_by 0 or NULL in the last 90
      // days, made fewer than @late_hours * 60 minutes before start. With 24 hours the limit is
      // 1440 minutes, so cancelling 600 minutes ahead counts. The second statement takes the
      // latest booking that started before today's date and reads its set group as the activity
      // type.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT
    (SELECT COUNT(*) FROM Member.STMEMBERSET ms WHERE ms.member_id = @member_id AND ISNULL(ms.cancelled, 0) = 0),
    (SELECT COUNT(*) FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
     WHERE ms.member_id = @member_id AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(ms.present, 0) = 0
       AND ISNULL(c.cancelled, 0) = 0 AND c.stop_date < @now AND c.stop_date >= DATEADD(day, -90, @now)
       AND EXISTS (SELECT 1 FROM Member.STMEMBERSET p WHERE p.cal_id = ms.cal_id AND p.present = 1)),
    (SELECT COUNT(*) FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
     WHERE ms.member_id = @member_id AND ms.cancelled = 1 AND ISNULL(ms.cancelled_by, 0) = 0
       AND ms.cancelled_on >= DATEADD(day, -90, @now) AND DATEDIFF(minute, ms.cancelled_on, c.start_date) < @late_hours * 60),
    CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
                      WHERE ms.member_id = @member_id AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(c.cancelled, 0) = 0
                        AND c.deleted IS NULL AND c.start_date > @now) THEN 1 ELSE 0 END;

SELECT TOP 1 c.start_date, ISNULL(s.group_id, 0)
FROM Member.STMEMBERSET ms
INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
WHERE ms.member_id = @member_id AND ISNULL(ms.cancelled, 0) = 0 AND c.start_date < CAST(@now AS date)
ORDER BY c.start_date DESC;", lConnection))
      {
        lCommand.CommandTimeout = 60;
        lCommand.Parameters.AddWithValue("@member_id", aFacts.MemberId);
        lCommand.Parameters.AddWithValue("@now", Now);
        lCommand.Parameters.AddWithValue("@late_hours", lLateHours);

        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // With no rows, the counts keep their defaults.
          if (lReader.Read())
          {
            aFacts.ReservationsEver = lReader.GetInt32(0);
            aFacts.NoShowsLast90Days = lReader.GetInt32(1);
            aFacts.LateCancelsLast90Days = lReader.GetInt32(2);
            aFacts.HasFutureReservation = lReader.GetInt32(3) == 1;
          }

          if (lReader.NextResult() && lReader.Read())
          {
            // Left null when there is no past booking, which days_since_last_reservation treats as
            // never.
            aFacts.LastReservationStart = lReader.GetDateTime(0);
            aFacts.LastActivityType = lReader.GetInt32(1);
          }
        }
      }
    }

    private static bool CompareNumber(double aActual, string aOp, string aValue)
    {
      double lParsed = 0, lUpper = 0;

      if (aOp == "between")
      {
        // Between expects "low|high", both inclusive: "18|30" matches 18 through 30. A wrong part
        // count or an unparsable bound fails.
        string[] lParts = (aValue ?? "").Split('|');
        if (lParts.Length != 2 || !TryParse(lParts[0], out lParsed) || !TryParse(lParts[1], out lUpper))
        {
          return false;
        }

        return aActual >= lParsed && aActual <= lUpper;
      }

      if (aOp == "in")
      {
        // List items are split on commas before parsing, so decimals inside an "in" list must use
        // a dot. The 0.0001 tolerance absorbs double rounding.
        return (aValue ?? "").Split(',').Any(v => TryParse(v, out double lItem) && Math.Abs(lItem - aActual) < 0.0001);
      }

      // An empty or non-numeric value fails every remaining operator.
      if (!TryParse(aValue, out lParsed))
      {
        return false;
      }

      switch (aOp)
      {
        case "eq":
          // eq and neq use the same 0.0001 tolerance as "in", so 2.00005 equals 2.
          return Math.Abs(aActual - lParsed) < 0.0001;
        case "neq":
          return Math.Abs(aActual - lParsed) >= 0.0001;
        case "gt":
          return aActual > lParsed;
        case "gte":
          return aActual >= lParsed;
        case "lt":
          return aActual < lParsed;
        case "lte":
          return aActual <= lParsed;
        default:
          // Unknown operators, including text-only ones such as contains, never match a number.
          return false;
      }
    }

    private static bool CompareText(string aActual, string aOp, string aValue)
    {
      aActual = aActual ?? "";
      aValue = aValue ?? "";
      switch (aOp)
      {
        case "eq":
          // eq, neq and in compare trimmed values case-insensitively. contains does not trim, so
          // surrounding spaces in aValue must appear in the actual text.
          return String.Equals(aActual.Trim(), aValue.Trim(), StringComparison.OrdinalIgnoreCase);
        case "neq":
          return !String.Equals(aActual.Trim(), aValue.Trim(), StringComparison.OrdinalIgnoreCase);
        case "contains":
          return aActual.IndexOf(aValue, StringComparison.OrdinalIgnoreCase) >= 0;
        case "in":
          return aValue.Split(',').Any(v => String.Equals(aActual.Trim(), v.Trim(), StringComparison.OrdinalIgnoreCase));
        default:
          // Numeric operators such as gt never match text.
          return false;
      }
    }

    private static bool TryParse(string aValue, out double aResult)
    {
      // Commas become dots before parsing with the invariant culture: "2,5" reads as 2.5, but
      // "1,000" reads as 1.
      return double.TryParse((aValue ?? "").Trim().Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out aResult);
    }
  }
}
