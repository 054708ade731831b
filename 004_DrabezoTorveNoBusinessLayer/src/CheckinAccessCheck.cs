/*
 * Answers today's entrance questions by querying the database directly: which reservations and
 * access items members hold, which group bookings still have free places, and how many places a
 * party has against the people it already checked in. Each public static method checks the on/off
 * parameter through Enabled, opens its own connection and runs one batch of SQL with the day bound
 * as a parameter. On any exception it logs the error and returns an empty list or null. For builds
 * an instance whose counters and EnteredToday set feed Available and Shortfall, and the AccessItem
 * and AccessActivity fragments define what counts as access.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Entree-controle: welke toegangsartikelen en reserveringen heeft een lid of partij VANDAAG, en wie is al ingecheckt.
    public sealed class CheckinAccessCheck
    {
        public const string Parameter = "checkin_access_match";  // "1" schakelt de controle in
        // toegangsartikel: item_type 1, of zonder item_type een artikel met qr_code_checkin
        private const string AccessItem = "ISNULL(i.item_type, CASE WHEN i.qr_code_checkin = 1 THEN 1 ELSE 0 END) = 1";
        // toegangsactiviteit: visit_type 1, of zonder visit_type met een gelijknamig POS-artikel van item_type 1
        private const string AccessActivity = "(s.visit_type = 1\n       OR (s.visit_type IS NULL AND EXISTS (SELECT 1 FROM Pos.STPOSITEM a WITH (NOLOCK) WHERE a.pos_name = s.set_id AND a.item_type = 1)))";

        /// <summary>
        /// Distinct person ids logged in today and not checked out, taking child_member_id when set
        /// and member_id otherwise; filled only by For.
        /// </summary>
        public HashSet<int> EnteredToday { get; private set; } = new HashSet<int>();
        /// <summary>
        /// Private so instances exist only through For, which sets every counter.
        /// </summary>
        private CheckinAccessCheck() { }

        // de ingangen van VANDAAG van deze leden: reserveringen en toegangsartikelen
        public static List<Entrance> EntrancesToday(ConnectedUser aConnectedUser, IEnumerable<int> aMemberIds)
        {
            List<Entrance> rList = new List<Entrance>();
            // A disabled check yields an empty list rather than null, so callers can iterate
            // without testing.
            if (aConnectedUser == null || !Enabled(aConnectedUser))
                return rList;
            // Duplicates collapse in the set and non-positive ids are dropped before joining into
            // the IN lists, e.g. {5, 5, 0, 12} becomes "5,12".
            HashSet<int> iIds = new HashSet<int>(aMemberIds ?? Enumerable.Empty<int>());
            iIds.RemoveWhere(id => id <= 0);
            if (iIds.Count == 0)
                return rList;
            string iIn = string.Join(",", iIds);
            // Two result sets: today's uncancelled bookings on access activities, grouped per
            // member, description and start with quantities summed, then access-item quantities
            // per member and item name from table items and member purchases together, keeping
            // only groups whose summed quantity is above zero so negative rows can cancel positive
            // ones.
            string iSql = $@"
DECLARE @today date = @now;

SELECT ms.member_id, ISNULL(NULLIF(c.cal_description, ''), s.set_id) descr, c.start_date start, SUM(ms.quantity) qty
FROM Member.STMEMBERSET ms WITH (NOLOCK)
JOIN Planner.STCALENDAR c WITH (NOLOCK) ON c.cal_id = ms.cal_id
JOIN Planner.STSET s WITH (NOLOCK) ON s.set_id = c.plan_set_id
WHERE ms.member_id IN ({iIn}) AND ms.cancelled = 0 AND ISNULL(c.cancelled, 0) = 0
  AND c.start_date >= @today AND c.start_date < DATEADD(day, 1, @today)
  AND (s.visit_type = 1
       OR (s.visit_type IS NULL AND EXISTS (SELECT 1 FROM Pos.STPOSITEM a WITH (NOLOCK) WHERE a.pos_name = s.set_id AND a.item_type = 1)))
GROUP BY ms.member_id, ISNULL(NULLIF(c.cal_description, ''), s.set_id), c.start_date
ORDER BY c.start_date;

SELECT x.member_id, x.descr, SUM(x.qty) qty FROM (
    SELECT t.member_id, i.pos_name descr, t.quantity qty
    FROM Pos.STPOSTABLEITEM t WITH (NOLOCK) JOIN Pos.STPOSITEM i WITH (NOLOCK) ON i.item_id = t.item_id
    WHERE t.member_id IN ({iIn}) AND t.created_on >= @today AND ISNULL(i.item_type, CASE WHEN i.qr_code_checkin = 1 THEN 1 ELSE 0 END) = 1
    UNION ALL
    SELECT p.member_id, i.pos_name, p.quantity
    FROM Member.STMEMBERPOS p WITH (NOLOCK) JOIN Pos.STPOSITEM i WITH (NOLOCK) ON i.item_id = p.item_id
    WHERE p.member_id IN ({iIn}) AND p.created_on >= @today AND p.created_on < DATEADD(day, 1, @today) AND ISNULL(i.item_type, CASE WHEN i.qr_code_checkin = 1 THEN 1 ELSE 0 END) = 1
) x
GROUP BY x.member_id, x.descr
HAVING SUM(x.qty) > 0;";
            try
            {
                using (SqlConnection iCon = aConnectedUser.GetConnection())
                using (SqlCommand iCmd = new SqlCommand(iSql, iCon))
                {
                    // Timeout in seconds; a timeout raises an exception that lands in the catch
                    // below.
                    iCmd.CommandTimeout = 30;
                    // Today is bound as @now and narrowed to a date by the DECLARE, so the day
                    // window runs from midnight to the next midnight.
                    iCmd.Parameters.AddWithValue("@now", aConnectedUser.Today);
                    using (var iRdr = iCmd.ExecuteReader())
                    {
                        // Booking rows get Start set, which makes Entrance.IsBooking true.
                        while (iRdr.Read())
                            rList.Add(new Entrance
                            {
                                MemberId = Convert.ToInt32(iRdr["member_id"]),
                                Description = Convert.ToString(iRdr["descr"]),
                                Start = Convert.ToDateTime(iRdr["start"]),
                                Quantity = Convert.ToInt32(iRdr["qty"])
                            });
                        // Moves to the access-item result set; those rows have no start column, so
                        // Start stays null.
                        iRdr.NextResult();
                        while (iRdr.Read())
                            rList.Add(new Entrance
                            {
                                MemberId = Convert.ToInt32(iRdr["member_id"]),
                                Description = Convert.ToString(iRdr["descr"]),
                                Quantity = Convert.ToInt32(iRdr["qty"])
                            });
                    }
                }
            }
            catch (Exception iEx)
            {
                aConnectedUser.InsertLoggingError(iEx, false, "CheckinAccessCheck.EntrancesToday");
                // Rows read before the failure are discarded, so callers get all entrances or
                // none.
                rList.Clear();
            }
            return rList;
        }

        // Groepsreserveringen (minstens twee plaatsen) die nu lopen of binnen `checkin_reservation_minutes` beginnen
        // en nog vrije plaatsen hebben: het aantal plaatsen min het aantal vandaag ingecheckte personen erop.
        // aExcludeMemberIds: leden die niet als houder meetellen; aHolderMemberId beperkt tot één houder.
        public static List<GroupPlace> GroupPlacesNow(ConnectedUser aConnectedUser, IEnumerable<int> aExcludeMemberIds, int aHolderMemberId = 0)
        {
            List<GroupPlace> rList = new List<GroupPlace>();
            if (aConnectedUser == null || !Enabled(aConnectedUser))
                return rList;
            // Excluded ids are filtered like the member ids above; with none left the NOT IN
            // clause is left out, since an empty IN list is not valid T-SQL.
            HashSet<int> iExclude = new HashSet<int>(aExcludeMemberIds ?? Enumerable.Empty<int>());
            iExclude.RemoveWhere(id => id <= 0);
            string iExcludeClause = iExclude.Count == 0 ? string.Empty : $"AND ms.member_id NOT IN ({string.Join(",", iExclude)})";
            // The holder clause and its @holder parameter are both added only for a positive id,
            // so they stay in step.
            string iHolderClause = aHolderMemberId > 0 ? "AND ms.member_id = @holder" : string.Empty;
            // b takes today's uncancelled access bookings open at @now: from @before minutes ahead
            // of the start until the stop date, or until the start itself when there is no stop
            // date. With @before 15, a 10:00 to 11:00 booking qualifies from 09:45 until 11:00. h
            // keeps holders whose quantities add up to at least two. entered counts people not
            // checked out, from the holder's own log since lead time before first start or from
            // other members logged on the holder's bookings. UNION counts each person once, and f
            // picks the earliest booking to report.
            string iSql = $@"
DECLARE @today date = @day;

WITH b AS (
    SELECT ms.set_sequence_no, ms.member_id, ms.quantity, c.start_date,
           ISNULL(NULLIF(c.cal_description, ''), s.set_id) descr
    FROM Member.STMEMBERSET ms WITH (NOLOCK)
    JOIN Planner.STCALENDAR c WITH (NOLOCK) ON c.cal_id = ms.cal_id
    JOIN Planner.STSET s WITH (NOLOCK) ON s.set_id = c.plan_set_id
    WHERE ms.cancelled = 0 AND ISNULL(c.cancelled, 0) = 0 AND ms.member_id > 0
      AND c.start_date >= @today AND c.start_date < DATEADD(day, 1, @today)
      AND DATEADD(minute, -@before, c.start_date) <= @now AND ISNULL(c.stop_date, c.start_date) > @now
      AND {AccessActivity}
      {iExcludeClause} {iHolderClause}
), h AS (
    SELECT member_id, SUM(quantity) places, MIN(start_date) first_start
    FROM b
    GROUP BY member_id
    HAVING SUM(quantity) >= 2
)
SELECT h.member_id, h.places, h.first_start,
       f.set_sequence_no, f.descr,
       RTRIM(LTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) holder,
       (SELECT COUNT(*) FROM (
            SELECT ISNULL(l.child_member_id, l.member_id) p
            FROM Member.STMEMBERLOG l WITH (NOLOCK)
            WHERE l.member_id = h.member_id AND l.visit_day = @today
              AND l.visit_date >= DATEADD(minute, -@before, h.first_start)
              AND ISNULL(l.checkin_status, 0) <> {(int)DLMember.CheckinStatus.CheckedOut}
            UNION
            SELECT ISNULL(l.child_member_id, l.member_id)
            FROM Member.STMEMBERLOG l WITH (NOLOCK)
            JOIN Member.STMEMBERSET x WITH (NOLOCK) ON x.set_sequence_no = l.reservation_id
            WHERE x.member_id = h.member_id AND l.member_id <> h.member_id AND l.visit_day = @today
              AND ISNULL(l.checkin_status, 0) <> {(int)DLMember.CheckinStatus.CheckedOut}) e) entered
FROM h
JOIN Member.STMEMBER m WITH (NOLOCK) ON m.member_id = h.member_id
CROSS APPLY (SELECT TOP (1) b.set_sequence_no, b.descr FROM b WHERE b.member_id = h.member_id
             ORDER BY b.start_date, b.set_sequence_no) f
ORDER BY h.first_start, holder;";
            try
            {
                int iMinutes;
                // A missing or non-numeric parameter leaves iMinutes at 0, and a negative value is
                // raised to 0 below, so the lead time is never negative.
                int.TryParse(aConnectedUser.GetParameterValue("checkin_reservation_minutes"), out iMinutes);
                using (SqlConnection iCon = aConnectedUser.GetConnection())
                using (SqlCommand iCmd = new SqlCommand(iSql, iCon))
                {
                    iCmd.CommandTimeout = 30;
                    iCmd.Parameters.AddWithValue("@day", aConnectedUser.Today);
                    iCmd.Parameters.AddWithValue("@now", aConnectedUser.Now);
                    iCmd.Parameters.AddWithValue("@before", Math.Max(0, iMinutes));
                    if (aHolderMemberId > 0)
                        iCmd.Parameters.AddWithValue("@holder", aHolderMemberId);
                    using (SqlDataReader iRdr = iCmd.ExecuteReader())
                    {
                        while (iRdr.Read())
                        {
                            int iPlaces = Convert.ToInt32(iRdr["places"]);
                            // Free places are summed places minus people already in, e.g. 5 places
                            // with 3 entered leaves 2; holders with none left, or more entered
                            // than booked, are not listed.
                            int iFree = iPlaces - Convert.ToInt32(iRdr["entered"]);
                            if (iFree > 0)
                                rList.Add(new GroupPlace
                                {
                                    ReservationId = Convert.ToInt32(iRdr["set_sequence_no"]),
                                    HolderMemberId = Convert.ToInt32(iRdr["member_id"]),
                                    HolderName = Convert.ToString(iRdr["holder"]),
                                    Description = Convert.ToString(iRdr["descr"]),
                                    Start = Convert.ToDateTime(iRdr["first_start"]),
                                    Places = iPlaces,
                                    Free = iFree
                                });
                        }
                    }
                }
            }
            catch (Exception iEx)
            {
                aConnectedUser.InsertLoggingError(iEx, false, "CheckinAccessCheck.GroupPlacesNow");
                // Same all-or-nothing result as EntrancesToday.
                rList.Clear();
            }
            return rList;
        }

        // Omschrijving van een reservering (activiteit, beginuur en houder); null als ze niet gevonden wordt.
        public static string GroupBookingText(ConnectedUser aConnectedUser, int aReservationId)
        {
            try
            {
                // Unlike the other lookups this one does not consult Enabled, so it answers
                // whether or not the check is switched on.
                using (SqlConnection iCon = aConnectedUser.GetConnection())
                using (SqlCommand iCmd = new SqlCommand(@"
SELECT ISNULL(NULLIF(c.cal_description, ''), s.set_id) descr, c.start_date,
       RTRIM(LTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) holder
FROM Member.STMEMBERSET ms WITH (NOLOCK)
JOIN Planner.STCALENDAR c WITH (NOLOCK) ON c.cal_id = ms.cal_id
JOIN Planner.STSET s WITH (NOLOCK) ON s.set_id = c.plan_set_id
JOIN Member.STMEMBER m WITH (NOLOCK) ON m.member_id = ms.member_id
WHERE ms.set_sequence_no = @id;", iCon))
                {
                    iCmd.CommandTimeout = 30;
                    iCmd.Parameters.AddWithValue("@id", aReservationId);
                    using (SqlDataReader iRdr = iCmd.ExecuteReader())
                    {
                        // Null when the id matches nothing, which the inner joins also cause when
                        // the calendar, set or member row is absent; only the first row is used.
                        if (!iRdr.Read())
                            return null;
                        // H:mm gives a 24-hour time without a leading zero on the hour, so a 09:05
                        // start shows as "9:05" between the description and the holder name.
                        return $"{iRdr["descr"]} {Convert.ToDateTime(iRdr["start_date"]):H:mm} · {iRdr["holder"]}";
                    }
                }
            }
            catch (Exception iEx)
            {
                aConnectedUser.InsertLoggingError(iEx, false, "CheckinAccessCheck.GroupBookingText");
                return null;
            }
        }

        // Telling van VANDAAG voor de partij: toegangsartikelen, gereserveerde plaatsen en geleende plaatsen.
        public int Articles { get; private set; }
        /// <summary>
        /// Summed quantity of the party's uncancelled access-activity bookings starting today.
        /// </summary>
        public int BookedPlaces { get; private set; }
        /// <summary>
        /// Distinct party people logged today on a group booking held by someone outside the party;
        /// they add to Available as places taken there.
        /// </summary>
        public int BorrowedPlaces { get; private set; }

        // totaal aantal beschikbare plaatsen
        public int Available => Articles + BookedPlaces + BorrowedPlaces;

        public static bool Enabled(ConnectedUser aConnectedUser)
        {
            // A null user, any value other than "1", or an exception while reading the parameter
            // all count as disabled.
            try { return aConnectedUser?.GetParameterValue(Parameter) == "1"; }
            catch { return false; }
        }

        // Aantal personen (vandaag ingecheckt of op de ingang, zonder wie zelf gedekt is) boven het beschikbare aantal plaatsen.
        public int Shortfall(IEnumerable<int> aOnEntrance, IEnumerable<int> aSelfCovered)
        {
            // Self-covered ids are removed after the union, so they never need a place even when
            // they appear on the entrance or in EnteredToday.
            var iSelfCovered = new HashSet<int>(aSelfCovered ?? Enumerable.Empty<int>());
            var iNeedCover = new HashSet<int>(EnteredToday);
            iNeedCover.UnionWith(aOnEntrance ?? Enumerable.Empty<int>());
            iNeedCover.ExceptWith(iSelfCovered);
            // Example: EnteredToday {1,2}, entrance {2,3,4}, self-covered {4} leaves {1,2,3}; with
            // Available 2 the shortfall is 1, and it never goes below 0.
            return Math.Max(0, iNeedCover.Count - Available);
        }

        // aHostMemberId = het hoofd, aPartyMemberIds = de overige leden van de partij.
        public static CheckinAccessCheck For(ConnectedUser aConnectedUser, int aHostMemberId, IEnumerable<int> aPartyMemberIds)
        {
            // Null stands both for a check that is off or has no host and for a failed query.
            if (aConnectedUser == null || aHostMemberId <= 0 || !Enabled(aConnectedUser))
                return null;
            // The host is always added and is positive here, so the IN lists are never empty after
            // the filter.
            var iIds = new HashSet<int>(aPartyMemberIds ?? Enumerable.Empty<int>()) { aHostMemberId };
            iIds.RemoveWhere(id => id <= 0);
            string iIn = string.Join(",", iIds); // enkel integers - geen vrije invoer.
            // Five result sets in fixed order: access-item quantities from table items, then from
            // member purchases, booked access-activity places, person ids checked in today (the
            // party's own log rows plus outsiders on the party's group bookings), and the count of
            // party people on bookings held outside the party.
            string iSql = $@"
DECLARE @today date = @now;

SELECT ISNULL(SUM(t.quantity), 0)
FROM Pos.STPOSTABLEITEM t WITH (NOLOCK)
JOIN Pos.STPOSITEM i WITH (NOLOCK) ON i.item_id = t.item_id
WHERE t.member_id IN ({iIn}) AND t.created_on >= @today
  AND {AccessItem};

SELECT ISNULL(SUM(p.quantity), 0)
FROM Member.STMEMBERPOS p WITH (NOLOCK)
JOIN Pos.STPOSITEM i WITH (NOLOCK) ON i.item_id = p.item_id
WHERE p.member_id IN ({iIn}) AND p.created_on >= @today AND p.created_on < DATEADD(day, 1, @today)
  AND {AccessItem};

SELECT ISNULL(SUM(ms.quantity), 0)
FROM Member.STMEMBERSET ms WITH (NOLOCK)
JOIN Planner.STCALENDAR c WITH (NOLOCK) ON c.cal_id = ms.cal_id
JOIN Planner.STSET s WITH (NOLOCK) ON s.set_id = c.plan_set_id
WHERE ms.member_id IN ({iIn}) AND ms.cancelled = 0 AND ISNULL(c.cancelled, 0) = 0
  AND c.start_date >= @today AND c.start_date < DATEADD(day, 1, @today)
  AND {AccessActivity};

SELECT ISNULL(l.child_member_id, l.member_id)
FROM Member.STMEMBERLOG l WITH (NOLOCK)
WHERE l.member_id IN ({iIn}) AND l.visit_day = @today AND ISNULL(l.checkin_status, 0) <> {(int)DLMember.CheckinStatus.CheckedOut}
UNION
-- guests on their own account who took a place of the party's group booking
SELECT ISNULL(l.child_member_id, l.member_id)
FROM Member.STMEMBERLOG l WITH (NOLOCK)
JOIN Member.STMEMBERSET x WITH (NOLOCK) ON x.set_sequence_no = l.reservation_id
WHERE x.member_id IN ({iIn}) AND l.member_id NOT IN ({iIn}) AND l.visit_day = @today
  AND ISNULL(l.checkin_status, 0) <> {(int)DLMember.CheckinStatus.CheckedOut};

SELECT COUNT(*) FROM (
    SELECT DISTINCT ISNULL(l.child_member_id, l.member_id) p
    FROM Member.STMEMBERLOG l WITH (NOLOCK)
    JOIN Member.STMEMBERSET x WITH (NOLOCK) ON x.set_sequence_no = l.reservation_id
    WHERE l.member_id IN ({iIn}) AND x.member_id NOT IN ({iIn}) AND l.visit_day = @today
      AND ISNULL(l.checkin_status, 0) <> {(int)DLMember.CheckinStatus.CheckedOut}) b;";
            try
            {
                // Created before reading so each result set can fill it; on an exception it is
                // dropped and null returned.
                var iChk = new CheckinAccessCheck();
                using (SqlConnection iCon = aConnectedUser.GetConnection())
                using (SqlCommand iCmd = new SqlCommand(iSql, iCon))
                {
                    iCmd.CommandTimeout = 30;
                    iCmd.Parameters.AddWithValue("@now", aConnectedUser.Today);
                    using (var iRdr = iCmd.ExecuteReader())
                    {
                        // Results must be read in the query's order with NextResult between them;
                        // each SUM is wrapped in ISNULL, so a matched-nothing total reads as 0.
                        int iEigen = iRdr.Read() ? Convert.ToInt32(iRdr[0]) : 0;
                        iRdr.NextResult();
                        int iPos = iRdr.Read() ? Convert.ToInt32(iRdr[0]) : 0;
                        iRdr.NextResult();
                        iChk.BookedPlaces = iRdr.Read() ? Convert.ToInt32(iRdr[0]) : 0;
                        iRdr.NextResult();
                        // Null ids are skipped; UNION already removed duplicates and the HashSet
                        // would drop any others.
                        while (iRdr.Read()) { if (!iRdr.IsDBNull(0)) iChk.EnteredToday.Add(Convert.ToInt32(iRdr[0])); }
                        iRdr.NextResult();
                        iChk.BorrowedPlaces = iRdr.Read() ? Convert.ToInt32(iRdr[0]) : 0;
                        // Both article sources add up, e.g. 2 table items and 1 member purchase
                        // give Articles 3.
                        iChk.Articles = iEigen + iPos;
                        return iChk;
                    }
                }
            }
            catch (Exception iEx)
            {
                aConnectedUser.InsertLoggingError(iEx, false, "CheckinAccessCheck.For");
                return null; // fail-open bij fouten
            }
        }

        // Eén ingang op naam: een reservering (Start gezet) of een toegangsartikel (Start null).
        public sealed class Entrance
        {
            public int MemberId { get; set; }
            public string Description { get; set; }
            public DateTime? Start { get; set; }
            public int Quantity { get; set; }
            /// <summary>
            /// True only for rows from the booking result set, the only ones that carry a start
            /// time.
            /// </summary>
            public bool IsBooking => Start.HasValue;
        }

        // Eén groepsreservering met nog vrije plaatsen (zie GroupPlacesNow).
        public sealed class GroupPlace
        {
            /// <summary>
            /// set_sequence_no of the holder's earliest qualifying booking, chosen by the CROSS
            /// APPLY.
            /// </summary>
            public int ReservationId { get; set; }
            public int HolderMemberId { get; set; }
            public string HolderName { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Earliest start among the holder's qualifying bookings.
            /// </summary>
            public DateTime Start { get; set; }
            /// <summary>
            /// Total quantity over all qualifying bookings of the holder, at least 2.
            /// </summary>
            public int Places { get; set; }
            /// <summary>
            /// Places minus people entered; only values above zero are ever listed.
            /// </summary>
            public int Free { get; set; }
        }
    }
}
