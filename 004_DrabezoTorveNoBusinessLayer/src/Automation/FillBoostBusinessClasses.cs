/*
 * Reads the fill-boost tables for reporting. It covers totals, a per-day series and a per-class
 * table with an average occupancy gain for a period, the latest runs, the full state of one class
 * with its invites, and invite and booking counts for many classes at once. It also supplies the
 * lookup lists for exclusions and handles the click from an invitation link. Every query opens its
 * connection through ConnectedUser, which the constructor sets. CountBoostable and GetPanel load
 * classes and apply eligibility rules through FillBoostEngine rather than in SQL. In the invite
 * queries, a row counts as a booking when it has status 4 and no cancelled_on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  /// <summary>
  /// Auswertung des Dämons: Reichweite gesamt, Verlauf, Klassentabelle, Wirkung.
  /// </summary>
  public class FillBoostReporting : BusinessObject
  {
    public FillBoostReporting (ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>Was der Dämon in einem Zeitraum angestoßen hat — im Zeitraum, der den Versand hat.</summary>
    public FillBoostStats GetStats (int aOwnerId, DateTime aFrom, DateTime aTo)
    {
      FillBoostStats s = new FillBoostStats ();
      DateTime lFrom = aFrom.Date;
      // Both bounds are cut to midnight and the upper one is moved a day on. The exclusive test
      // sent_on < @to therefore still covers every invite sent during aTo. With aFrom and aTo on
      // the same day, the window is exactly that day.
      DateTime lTo = aTo.Date.AddDays (1);

      using (SqlConnection lConnection = ConnectedUser.GetConnection ()) {
        // Three result sets are returned and read in order: period totals, one row per send day,
        // and one row per class that got invites. In the class rows, BookedNow sums quantity over
        // non-cancelled STMEMBERSET rows, counting a null quantity as 1. BookedBefore comes from
        // STFILLBOOSTCLASS and is 0 when no such row exists.
        using (SqlCommand lCmd = new SqlCommand (@"
SELECT COUNT(*), COUNT(DISTINCT i.member_id),
       SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL THEN 1 ELSE 0 END),
       SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL AND i.booked_direct = 1 THEN 1 ELSE 0 END),
       SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NOT NULL THEN 1 ELSE 0 END),
       ISNULL(SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL THEN i.revenue ELSE 0 END), 0),
       ISNULL(MAX(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL AND i.revenue_estimated = 1 THEN 1 ELSE 0 END), 0),
       COUNT(DISTINCT CASE WHEN i.status = 4 AND i.cancelled_on IS NULL AND i.retention_before IN (2, 3, 4)
                            AND ISNULL(m.retention_status_id, 0) >= 1 AND ISNULL(m.retention_status_id, 0) < i.retention_before THEN i.member_id END)
FROM Automation.STFILLBOOSTINVITE i
LEFT JOIN Member.STMEMBER m ON m.member_id = i.member_id
WHERE i.owner_id = @owner_id AND i.sent_on >= @from AND i.sent_on < @to;

SELECT CAST(i.sent_on AS date), COUNT(*), SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL THEN 1 ELSE 0 END)
FROM Automation.STFILLBOOSTINVITE i
WHERE i.owner_id = @owner_id AND i.sent_on >= @from AND i.sent_on < @to
GROUP BY CAST(i.sent_on AS date) ORDER BY 1;

SELECT c.cal_id, c.start_date, ISNULL(NULLIF(c.cal_description, ''), ISNULL(c.plan_set_id, '')),
       LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))), ISNULL(c.max_items, 0), ISNULL(fc.booked_before, 0),
       (SELECT ISNULL(SUM(ISNULL(b.quantity, 1)), 0) FROM Member.STMEMBERSET b WHERE b.cal_id = c.cal_id AND ISNULL(b.cancelled, 0) = 0),
       x.invites, x.bookings, x.revenue
FROM (SELECT i.cal_id, COUNT(*) AS invites, SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL THEN 1 ELSE 0 END) AS bookings,
             ISNULL(SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL THEN i.revenue ELSE 0 END), 0) AS revenue
      FROM Automation.STFILLBOOSTINVITE i
      WHERE i.owner_id = @owner_id AND i.sent_on >= @from AND i.sent_on < @to
      GROUP BY i.cal_id) x
INNER JOIN Planner.STCALENDAR c ON c.cal_id = x.cal_id
LEFT JOIN Employee.STEMP e ON e.emp_id = c.cal_emp_id
LEFT JOIN Automation.STFILLBOOSTCLASS fc ON fc.cal_id = c.cal_id
ORDER BY c.start_date DESC, c.cal_id;", lConnection) { CommandTimeout = 120 }) {
          lCmd.Parameters.AddWithValue ("@owner_id", aOwnerId);
          lCmd.Parameters.AddWithValue ("@from", lFrom);
          lCmd.Parameters.AddWithValue ("@to", lTo);

          using (SqlDataReader lReader = lCmd.ExecuteReader ()) {
            // The totals query has no GROUP BY, so it returns one row even with no invites. In
            // that case the SUM columns are NULL, which is why columns 2 to 4 are null-checked;
            // the COUNT columns give 0, and columns 5 to 7 are wrapped in ISNULL.
            if (lReader.Read ()) {
              s.Invites = lReader.GetInt32 (0);
              s.MembersInvited = lReader.GetInt32 (1);
              s.Bookings = lReader.IsDBNull (2) ? 0 : lReader.GetInt32 (2);
              s.BookingsDirect = lReader.IsDBNull (3) ? 0 : lReader.GetInt32 (3);
              s.Cancelled = lReader.IsDBNull (4) ? 0 : lReader.GetInt32 (4);
              s.Revenue = lReader.GetDecimal (5);
              // Column 6 is a MAX over 0/1 flags, so it is 1 as soon as any counted booking has
              // estimated revenue.
              s.RevenueEstimated = lReader.GetInt32 (6) == 1;
              // Counts distinct members whose invite was booked and not cancelled, whose
              // retention_before was 2, 3 or 4, and whose current retention_status_id is at least
              // 1 but below that earlier value.
              s.MembersReactivated = lReader.GetInt32 (7);
            }

            // Moves from the totals set to the per-day set; skipping or reordering these calls
            // would read columns of the wrong shape.
            lReader.NextResult ();
            while (lReader.Read ()) {
              s.Days.Add (new FillBoostDay () {
                Day = lReader.GetDateTime (0),
                Invites = lReader.GetInt32 (1),
                Bookings = lReader.GetInt32 (2)
              });
            }

            lReader.NextResult ();
            // OccupancyGain is the plain mean of each class's gain in percentage points, not
            // weighted by capacity. For example, a class with capacity 20 that went from 10 to 14
            // booked gains 20.0. Averaged with a class at 0.0, the result is 10.0.
            double lGainSum = 0;
            int lGainCount = 0;
            while (lReader.Read ()) {
              FillBoostClassRow r = new FillBoostClassRow () {
                CalId = lReader.GetInt32 (0),
                Start = lReader.GetDateTime (1),
                Activity = lReader.GetString (2),
                Coach = lReader.GetString (3),
                Capacity = Convert.ToInt32 (lReader.GetValue (4)),
                BookedBefore = Convert.ToInt32 (lReader.GetValue (5)),
                BookedNow = Convert.ToInt32 (lReader.GetValue (6)),
                Invites = lReader.GetInt32 (7),
                Bookings = lReader.GetInt32 (8),
                Revenue = lReader.GetDecimal (9)
              };
              s.Classes.Add (r);
              // Classes with capacity 0 are still listed but left out of the average, which also
              // keeps the division away from zero.
              if (r.Capacity > 0) {
                lGainSum += (r.BookedNow - r.BookedBefore) * 100.0 / r.Capacity;
                lGainCount++;
              }
            }
            // With no class of positive capacity, OccupancyGain keeps whatever value
            // FillBoostStats starts with.
            if (lGainCount > 0) {
              s.OccupancyGain = Math.Round (lGainSum / lGainCount, 1);
            }
          }
        }
      }
      return s;
    }

    /// <summary>Wie viele Klassen in einem Zeitraum anstoßbar wären — bei den heutigen Einstellungen.</summary>
    public int CountBoostable (int aOwnerId, FillBoostSettings aSettings, DateTime aFrom, DateTime aTo)
    {
      FillBoostEngine lEngine = new FillBoostEngine (ConnectedUser);
      // Passes 0 as the last argument, whereas GetPanel passes a single class id there. The result
      // is every class the engine loads for the period.
      List<FillBoostClass> lClasses = lEngine.LoadClasses (aOwnerId, aFrom, aTo, 0);
      int lCount = 0;
      foreach (FillBoostClass c in lClasses) {
        // A class counts only if it passes all filters: not cancelled, bookable, not excluded by
        // the given settings, at least one free spot, and at least MinBookings booked.
        if (c.Cancelled || !c.Bookable || FillBoostEngine.IsExcluded (c, aSettings)) continue;
        if (c.FreeSpots < 1 || c.Booked < aSettings.MinBookings) continue;
        // Integer form of "booked share at or above ThresholdPct". With capacity 20 and a
        // threshold of 60, the limit is 1200. Twelve booked gives 1200 and the class is skipped;
        // eleven gives 1100 and it is counted.
        if (c.Booked * 100 >= aSettings.ThresholdPct * c.Capacity) continue;
        lCount++;
      }
      return lCount;
    }

    /// <summary>Die letzten Läufe für die Verlaufstabelle.</summary>
    public List<FillBoostRunRow> GetRuns (int aOwnerId, int aTop = 12)
    {
      List<FillBoostRunRow> lResult = new List<FillBoostRunRow> ();
      using (SqlConnection lConnection = ConnectedUser.GetConnection ()) {
        // TOP (@top) combined with ORDER BY run_id DESC yields the aTop most recent runs, newest
        // first.
        using (SqlCommand lCmd = new SqlCommand (@"
SELECT TOP (@top) r.run_id, r.kind, r.started_on, r.finished_on, r.classes_evaluated, r.classes_selected, r.invites_sent,
       ISNULL(r.members_evaluated, 0), ISNULL(r.skipped_json, ''), LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, '')))
FROM Automation.STFILLBOOSTRUN r
LEFT JOIN Employee.STEMP e ON e.emp_id = r.started_by
WHERE r.owner_id = @owner_id
ORDER BY r.run_id DESC", lConnection) { CommandTimeout = 60 }) {
          lCmd.Parameters.AddWithValue ("@owner_id", aOwnerId);
          lCmd.Parameters.AddWithValue ("@top", aTop);
          using (SqlDataReader lReader = lCmd.ExecuteReader ()) {
            while (lReader.Read ()) {
              FillBoostRunRow r = new FillBoostRunRow () {
                RunId = lReader.GetInt32 (0),
                Kind = (FillBoostRunKind) lReader.GetByte (1),
                StartedOn = lReader.GetDateTime (2),
                FinishedOn = lReader.IsDBNull (3) ? (DateTime?) null : lReader.GetDateTime (3),
                ClassesEvaluated = lReader.GetInt32 (4),
                ClassesSelected = lReader.GetInt32 (5),
                InvitesSent = lReader.GetInt32 (6),
                MembersEvaluated = lReader.GetInt32 (7),
                StartedBy = lReader.IsDBNull (9) ? "" : lReader.GetString (9)
              };
              // Skipped is filled only from non-empty JSON that parses as a name-to-count map. Any
              // parse error is swallowed and the run row is added anyway.
              try {
                string lJson = lReader.GetString (8);
                if (lJson != "") r.Skipped = JsonConvert.DeserializeObject<Dictionary<string, int>> (lJson) ?? new Dictionary<string, int> ();
              } catch { }
              lResult.Add (r);
            }
            return lResult;
          }
        }
      }
    }

    /// <summary>
    /// Die ganze Lage einer einzelnen Klasse aufs Mal: wo sie steht, und die Einladungen,
    /// die dort schon unterwegs sind.
    /// </summary>
    public FillBoostClassPanel GetPanel (int aOwnerId, int aCalId)
    {
      FillBoostEngine lEngine = new FillBoostEngine (ConnectedUser);
      FillBoostSettings s = FillBoostSettings.Load (ConnectedUser, aOwnerId);
      DateTime lNow = Now;
      // Loads the class as of now under today's settings. If the engine returns nothing for this
      // id, the panel reports "cancelled" with no invites.
      FillBoostClass lClass = lEngine.LoadClasses (aOwnerId, lNow, lNow, aCalId).FirstOrDefault ();
      FillBoostClassPanel lPanel = new FillBoostClassPanel () { Class = lClass };

      if (lClass == null) {
        lPanel.State = "cancelled";
        return lPanel;
      }

      // The first verdict drives the displayed state and, when it is "excluded", the exclusion
      // reason. The second evaluation, with the last flag set, is used only to decide whether a
      // boost can be started now.
      string lVerdict = FillBoostEngine.Evaluate (lClass, s, lNow, false);
      if (lVerdict == "excluded") lPanel.ExcludedBy = FillBoostEngine.ExclusionReason (lClass, s);
      string lImpatient = FillBoostEngine.Evaluate (lClass, s, lNow, true);
      // Starting a boost now needs all three conditions: settings enabled, the second verdict
      // "eligible", and the engine wanting at least one invite.
      lPanel.CanBoostNow = s.Enabled && lImpatient == "eligible" && FillBoostEngine.InvitesWanted (lClass, s) > 0;

      using (SqlConnection lConnection = ConnectedUser.GetConnection ()) {
        // Returns every invite row of the class, sent or not, ordered by score with the highest
        // first. Ties are broken by invite_id.
        using (SqlCommand lCmd = new SqlCommand (@"
SELECT i.invite_id, i.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), i.channel, ISNULL(i.fallback_channel, 0),
       i.status, ISNULL(i.detail, ''), i.score, ISNULL(i.score_json, ''), i.sent_on, i.booked_on, i.booked_direct,
       CASE WHEN i.cancelled_on IS NULL THEN 0 ELSE 1 END
FROM Automation.STFILLBOOSTINVITE i
LEFT JOIN Member.STMEMBER m ON m.member_id = i.member_id
WHERE i.cal_id = @cal_id AND i.owner_id = @owner_id
ORDER BY i.score DESC, i.invite_id", lConnection) { CommandTimeout = 60 }) {
          lCmd.Parameters.AddWithValue ("@cal_id", aCalId);
          lCmd.Parameters.AddWithValue ("@owner_id", aOwnerId);
          using (SqlDataReader lReader = lCmd.ExecuteReader ()) {
            while (lReader.Read ()) {
              lPanel.Invites.Add (new FillBoostInviteRow () {
                InviteId = lReader.GetInt32 (0),
                MemberId = lReader.GetInt32 (1),
                Name = lReader.IsDBNull (2) ? "" : lReader.GetString (2),
                Channel = (FillBoostChannel) lReader.GetByte (3),
                FallbackChannel = (FillBoostChannel) Convert.ToByte (lReader.GetValue (4)),
                Status = (FillBoostInviteStatus) lReader.GetByte (5),
                Detail = lReader.GetString (6),
                Score = lReader.GetInt32 (7),
                ScoreJson = lReader.GetString (8),
                SentOn = lReader.IsDBNull (9) ? (DateTime?) null : lReader.GetDateTime (9),
                BookedOn = lReader.IsDBNull (10) ? (DateTime?) null : lReader.GetDateTime (10),
                BookedDirect = lReader.GetBoolean (11),
                Cancelled = lReader.GetInt32 (12) == 1
              });
            }

            // Invited counts only rows with a send time; Booked counts booked rows that were not
            // cancelled.
            lPanel.Invited = lPanel.Invites.Count (i => i.SentOn.HasValue);
            lPanel.Booked = lPanel.Invites.Count (i => i.Status == FillBoostInviteStatus.Booked && !i.Cancelled);
            // "off" applies only when the feature is disabled and nothing was sent yet. Any sent
            // invite makes the state "boosted" whatever the settings. Otherwise the first verdict
            // is shown.
            lPanel.State = !s.Enabled && lPanel.Invited == 0 ? "off" : lPanel.Invited > 0 ? "boosted" : lVerdict;
            return lPanel;
          }
        }
      }
    }

    /// <summary>
    /// Versendete Einladungen und Buchungen je Klasse, auf einen Schlag — für die Kalenderansicht
    /// und die Klassenliste.
    /// </summary>
    public Dictionary<int, (int level, int tries)> GetCounts (int aOwnerId, IEnumerable<int> aCalIds)
    {
      Dictionary<int, (int level, int tries)> lResult = new Dictionary<int, (int level, int tries)> ();
      // A null list and a list with no positive ids both return an empty dictionary without
      // querying.
      if (aCalIds == null) return lResult;

      List<int> lIds = new List<int> ();
      // Non-positive ids and duplicates are dropped while first-seen order is kept; only the first
      // 500 remaining ids are queried.
      foreach (int c in aCalIds) if (c > 0 && !lIds.Contains (c)) lIds.Add (c);
      if (lIds.Count > 500) lIds.RemoveRange (500, lIds.Count - 500);
      if (lIds.Count == 0) return lResult;

      // The ids are ints, joined with commas into the IN list.
      string lIn = string.Join (",", lIds);
      using (SqlConnection lConnection = ConnectedUser.GetConnection ()) {
        using (SqlCommand lCmd = new SqlCommand (@"
SELECT i.cal_id, COUNT(*), SUM(CASE WHEN i.status = 4 AND i.cancelled_on IS NULL THEN 1 ELSE 0 END)
FROM Automation.STFILLBOOSTINVITE i
WHERE i.owner_id = @owner_id AND i.sent_on IS NOT NULL AND i.cal_id IN (" + lIn + @")
GROUP BY i.cal_id", lConnection) { CommandTimeout = 60 }) {
          lCmd.Parameters.AddWithValue ("@owner_id", aOwnerId);
          using (SqlDataReader lReader = lCmd.ExecuteReader ()) {
            while (lReader.Read ()) {
              // The first tuple value is the number of sent invites and the second the number of
              // non-cancelled status-4 rows. Classes without any sent invite get no key at all.
              lResult[lReader.GetInt32 (0)] = (lReader.GetInt32 (1), lReader.GetInt32 (2));
            }
          }
        }
      }
      return lResult;
    }

    /// <summary>
    /// Die Dropdowns der Ausnahmen: Aktivitäten, Aktivitätsgruppen und Trainer, die in den
    /// letzten 180 Tagen vorkommen, dazu alle Kalender und Räume.
    /// </summary>
    public FillBoostLookups GetLookups (int aOwnerId)
    {
      FillBoostLookups l = new FillBoostLookups ();
      // One set serves all five lists; AddLookup prefixes the id with its kind, so equal ids in
      // different lists do not block each other.
      HashSet<string> lSeen = new HashSet<string> (StringComparer.OrdinalIgnoreCase);

      using (SqlConnection lConnection = ConnectedUser.GetConnection ()) {
        // The first query returns distinct combinations of activity, group and coach, so the same
        // activity can appear on many rows. The seen-set ensures each one is added only once.
        using (SqlCommand lCmd = new SqlCommand (@"
SELECT DISTINCT c.plan_set_id, ISNULL(NULLIF(s.web_title, ''), c.plan_set_id), ISNULL(s.group_id, 0), ISNULL(sg.group_name, ''),
       ISNULL(c.cal_emp_id, 0), LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, '')))
FROM Planner.STCALENDAR c
INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
LEFT JOIN Planner.STSETGROUP sg ON sg.group_id = s.group_id
LEFT JOIN Employee.STEMP e ON e.emp_id = c.cal_emp_id
WHERE g.owner_id = @owner_id AND g.deleted IS NULL AND c.deleted IS NULL AND c.start_date >= @since
  AND ISNULL(c.max_items, 0) > 1 AND ISNULL(s.item_type, 0) IN (0, 1) AND ISNULL(s.mandatory_2nd_member, 0) = 0
  AND ISNULL(g.racketsport_mode, 0) = 0 AND ISNULL(g.booking_wizard_type, 0) <> 2;

SELECT g.cal_group_id, ISNULL(g.cal_group_description, '')
FROM Planner.STCALENDARGROUP g
WHERE g.owner_id = @owner_id AND g.deleted IS NULL;

SELECT r.room_id, ISNULL(r.room_name, '')
FROM Planner.STROOM r
WHERE r.owner_id IN (0, @owner_id);", lConnection) { CommandTimeout = 120 }) {
          lCmd.Parameters.AddWithValue ("@owner_id", aOwnerId);
          // The activity, group and coach lists only cover classes starting within the last 180
          // days from today.
          lCmd.Parameters.AddWithValue ("@since", Now.Date.AddDays (-180));
          using (SqlDataReader lReader = lCmd.ExecuteReader ()) {
            while (lReader.Read ()) {
              AddLookup (l.Activities, "a", lReader.IsDBNull (0) ? "" : lReader.GetString (0), lReader.IsDBNull (1) ? "" : lReader.GetString (1), lSeen);
              AddLookup (l.ActivityGroups, "ag", Convert.ToInt32 (lReader.GetValue (2)).ToString (), lReader.GetString (3), lSeen);
              AddLookup (l.Coaches, "e", Convert.ToInt32 (lReader.GetValue (4)).ToString (), lReader.GetString (5), lSeen);
            }
            lReader.NextResult ();
            while (lReader.Read ()) {
              AddLookup (l.Calendars, "c", lReader.GetInt32 (0).ToString (), lReader.GetString (1), lSeen);
            }
            lReader.NextResult ();
            while (lReader.Read ()) {
              AddLookup (l.Rooms, "r", Convert.ToInt32 (lReader.GetValue (0)).ToString (), lReader.GetString (1), lSeen);
            }
          }
        }
      }

      // Each list is sorted by display name, ignoring case under the current culture.
      foreach (List<FillBoostLookupItem> lList in new List<FillBoostLookupItem>[] { l.Activities, l.ActivityGroups, l.Calendars, l.Rooms, l.Coaches })
        lList.Sort ((a, b) => string.Compare (a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
      return l;
    }

    /// <summary>
    /// Der Klick aus der Einladungsmail: Öffnen und Klick vermerken, Status auf geklickt setzen
    /// und die Einheit dahinter zurückgeben — samt der Angabe, ob sie abgelaufen ist.
    /// </summary>
    public FillBoostLinkTarget FollowLink (string aToken)
    {
      // Empty tokens and tokens longer than the 40-character parameter are rejected without
      // touching the database.
      if (string.IsNullOrEmpty (aToken) || aToken.Length > 40) return null;

      using (SqlConnection lConnection = ConnectedUser.GetConnection ()) {
        // The UPDATE runs before the SELECT. The click and open times are stamped only on the
        // first visit. Status 1 or 2 becomes 3, and any other status is left as it is.
        using (SqlCommand lCmd = new SqlCommand (@"
UPDATE Automation.STFILLBOOSTINVITE
SET clicked_on = ISNULL(clicked_on, @now), opened_on = ISNULL(opened_on, @now), status = CASE WHEN status IN (1, 2) THEN 3 ELSE status END
WHERE token = @token;

SELECT i.invite_id, i.owner_id, i.member_id, i.cal_id, ISNULL(c.cal_group_id, 0), c.start_date,
       CASE WHEN c.cal_id IS NULL OR c.deleted IS NOT NULL OR ISNULL(c.cancelled, 0) = 1 OR c.start_date <= @now THEN 1 ELSE 0 END
FROM Automation.STFILLBOOSTINVITE i
LEFT JOIN Planner.STCALENDAR c ON c.cal_id = i.cal_id
WHERE i.token = @token;", lConnection) { CommandTimeout = 30 }) {
          lCmd.Parameters.Add ("@token", SqlDbType.VarChar, 40).Value = aToken;
          lCmd.Parameters.AddWithValue ("@now", Now);
          using (SqlDataReader lReader = lCmd.ExecuteReader ()) {
            // An unknown token matches no row in either statement, so the method returns null.
            if (!lReader.Read ()) return null;
            return new FillBoostLinkTarget () {
              InviteId = lReader.GetInt32 (0),
              OwnerId = lReader.GetInt32 (1),
              MemberId = lReader.GetInt32 (2),
              CalId = lReader.GetInt32 (3),
              CalGroupId = lReader.GetInt32 (4),
              Start = lReader.IsDBNull (5) ? DateTime.MinValue : lReader.GetDateTime (5),
              Expired = lReader.GetInt32 (6) == 1
            };
          }
        }
      }
    }

    private static void AddLookup (List<FillBoostLookupItem> aList, string aKind, string aId, string aName, HashSet<string> aSeen)
    {
      // A lookup entry is skipped if its id is empty or "0", if its name is blank, or if the same
      // kind and id was already added. Names are trimmed before being stored.
      if (string.IsNullOrEmpty (aId) || aId == "0" || string.IsNullOrWhiteSpace (aName) || !aSeen.Add (aKind + "|" + aId)) return;
      aList.Add (new FillBoostLookupItem () { Id = aId, Name = aName.Trim () });
    }
  }
}
