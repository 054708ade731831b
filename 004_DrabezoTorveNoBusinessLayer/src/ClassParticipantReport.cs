using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // De rapportage "Deelnemers lessen": wie heeft, in de gekozen lesgroepen, lessen geboekt in een
    // datumbereik, per planningsset, en hoe vaak. Optioneel gefilterd op planningsset, dag van de week
    // en geslacht. Twee bewerkingen: de tellingen per deelnemer (één query met aggregatie, zonder limiet)
    // en daarna de NAW van de gevonden deelnemers. Persisteert niets.
    public class ClassParticipantReport : BusinessObject
    {
        /// <summary>
        /// Chunk size for the member id lists in GetMembers; each chunk becomes the IN list of its
        /// own query.
        /// </summary>
        private const int IdChunk = 1000;

        public ClassParticipantReport(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // De deelnemers van de gekozen lesgroepen, per deelnemer en per planningsset geteld.
        //
        // De regels lopen via STCALENDAR.cal_id; de set_id komt van STCALENDAR.plan_set_id. Geannuleerde
        // deelnamen en geannuleerde of verwijderde lessen worden uitgefilterd. Bij de filter op
        // geselecteerde sets matcht een les zonder set niet.
        //
        // De dag van de week komt uit DATEDIFF tegen dag 0 (1900-01-01, een maandag), wat onafhankelijk
        // is van @@DATEFIRST. Modulo 7 plus 1 geeft maandag=1 t/m zondag=7 (ISO). De dagwaarden zijn
        // vooraf op 1 t/m 7 gevalideerd en staan als gehele getallen in de querytekst.
        public List<ClassParticipantRow> GetParticipants(
            IEnumerable<int> aCalendarGroupIds,
            DateTime aFrom,
            DateTime aTo,
            IEnumerable<string> aSetIds,
            IEnumerable<int> aWeekdays,
            GenderType? aGender)
        {
            // A null or empty group list returns an empty result without opening a connection.
            List<int> lGroupIds = (aCalendarGroupIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            if (lGroupIds.Count == 0)
            {
                return new List<ClassParticipantRow>();
            }

            // Blank set ids are dropped, and duplicates are compared ignoring case, so "A" and "a"
            // become a single parameter.
            List<string> lSetIds = (aSetIds ?? Enumerable.Empty<string>())
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Days outside 1 to 7 are dropped here, which keeps the day values written into the
            // query text to plain numbers. If none remain, there is no weekday filter.
            List<int> lWeekdays = (aWeekdays ?? Enumerable.Empty<int>())
                .Where(d => d >= 1 && d <= 7)
                .Distinct()
                .ToList();

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand())
            {
                lCommand.Connection = lConnection;
                lCommand.CommandTimeout = 120;
                lCommand.Parameters.Add("@from", SqlDbType.DateTime).Value = aFrom.Date;
                // Exclusive upper bound one day past aTo's date, so the whole last day is
                // included.
                lCommand.Parameters.Add("@to", SqlDbType.DateTime).Value = aTo.Date.AddDays(1);

                // The conditions are joined with AND. These four are always present, so the WHERE
                // clause is never empty.
                List<string> lWhere = new List<string>
                {
                    "c.cal_group_id IN (" + string.Join(",", lGroupIds) + ")",
                    "(c.cancelled = 0 OR c.cancelled IS NULL) AND (c.deleted = 0 OR c.deleted IS NULL)",
                    "c.start_date >= @from AND c.start_date < @to",
                    "ms.cancelled = 0 AND ms.member_id > 0"
                };

                // Each set id gets its own parameter, @set0, @set1 and so on, so set values never
                // enter the query text.
                if (lSetIds.Count > 0)
                {
                    List<string> lParams = new List<string>();
                    for (int i = 0; i < lSetIds.Count; i++)
                    {
                        lParams.Add("@set" + i);
                        lCommand.Parameters.Add("@set" + i, SqlDbType.NVarChar, 50).Value = lSetIds[i];
                    }
                    lWhere.Add("c.plan_set_id IN (" + string.Join(",", lParams) + ")");
                }

                if (lWeekdays.Count > 0)
                {
                    // For example, a date six days after a Monday gives 6 % 7 + 1 = 7, which is
                    // Sunday.
                    lWhere.Add("DATEDIFF(day, 0, c.start_date) % 7 + 1 IN (" + string.Join(",", lWeekdays) + ")");
                }

                // Geen gekozen geslacht laat iedereen toe; Unknown vangt elke waarde buiten 0, 1 en 2.
                if (aGender != null)
                {
                    GenderType lGender = aGender.Value;
                    // A chosen gender is compared by its enum's integer value.
                    lWhere.Add(lGender == GenderType.Unknown ? "m.male NOT IN (0, 1, 2)" : "m.male = " + (int)lGender);
                }

                // Grouping on ISNULL(plan_set_id, '') puts all of a member's classes without a set
                // into one row with SetId "". COUNT(DISTINCT) counts a class once even when the
                // member has several rows for it. A class counts as attended if at least one of
                // those rows has present = 1.
                lCommand.CommandText = @"
SELECT ms.member_id, ISNULL(c.plan_set_id, '') AS set_id,
       COUNT(DISTINCT c.cal_id) AS classes,
       COUNT(DISTINCT CASE WHEN ms.present = 1 THEN c.cal_id END) AS attended,
       MIN(c.start_date) AS first_class, MAX(c.start_date) AS last_class
FROM Member.STMEMBERSET ms
JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
JOIN Member.STMEMBER m ON m.member_id = ms.member_id
WHERE " + string.Join(Environment.NewLine + "  AND ", lWhere) + @"
GROUP BY ms.member_id, ISNULL(c.plan_set_id, '');";

                List<ClassParticipantRow> lResult = new List<ClassParticipantRow>();
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lResult.Add(new ClassParticipantRow
                        {
                            MemberId = lReader.GetInt32(0),
                            SetId = lReader.GetString(1).Trim(),
                            Classes = lReader.GetInt32(2),
                            Attended = lReader.GetInt32(3),
                            FirstClass = lReader.GetDateTime(4),
                            LastClass = lReader.GetDateTime(5)
                        });
                    }
                }
                return lResult;
            }
        }

        // De NAW van deelnemers op id, in stukjes van IdChunk id's, zonder sortering.
        public Dictionary<int, ClassParticipantMember> GetMembers(IEnumerable<int> aMemberIds)
        {
            // Ids of zero or less and duplicates are dropped. If nothing is left, the result is an
            // empty dictionary and no query runs.
            List<int> lIds = (aMemberIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            Dictionary<int, ClassParticipantMember> lResult = new Dictionary<int, ClassParticipantMember>();
            if (lIds.Count == 0)
            {
                return lResult;
            }

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                for (int lStart = 0; lStart < lIds.Count; lStart += IdChunk)
                {
                    IEnumerable<int> lChunk = lIds.Skip(lStart).Take(IdChunk);
                    SqlCommand lCommand = new SqlCommand(
                        "SELECT member_id, surname, name, email_address, mobile_nbr, male, birthday, owner " +
                        "FROM Member.STMEMBER WHERE member_id IN (" + string.Join(",", lChunk) + ");",
                        lConnection);
                    lCommand.CommandTimeout = 120;
                    using (lCommand)
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // A value that is not a defined GenderType is stored as GenderType -1.
                            int lGender = lReader.GetInt32(5);
                            // Indexed assignment, so a repeated member_id overwrites the earlier
                            // entry rather than throwing.
                            lResult[lReader.GetInt32(0)] = new ClassParticipantMember
                            {
                                MemberId = lReader.GetInt32(0),
                                FirstName = lReader.IsDBNull(1) ? "" : lReader.GetString(1),
                                LastName = lReader.IsDBNull(2) ? "" : lReader.GetString(2),
                                Email = lReader.IsDBNull(3) ? "" : lReader.GetString(3),
                                Mobile = lReader.IsDBNull(4) ? "" : lReader.GetString(4),
                                Gender = (GenderType)(Enum.IsDefined(typeof(GenderType), lGender) ? lGender : -1),
                                BirthDate = lReader.IsDBNull(6) ? (DateTime?)null : lReader.GetDateTime(6),
                                // Het veld heet owner maar is de club.
                                ClubId = lReader.GetInt32(7)
                            };
                        }
                    }
                }
                return lResult;
            }
        }
    }

    // Wie heeft in welke planningsset hoeveel lessen gevolgd en over welke periode.
    public class ClassParticipantRow
    {
        public int MemberId { get; set; }

        public string SetId { get; set; }

        public int Classes { get; set; }

        public int Attended { get; set; }

        public DateTime FirstClass { get; set; }

        public DateTime LastClass { get; set; }
    }

    // NAW van een deelnemer.
    public class ClassParticipantMember
    {
        public int MemberId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public GenderType Gender { get; set; }

        public DateTime? BirthDate { get; set; }

        public int ClubId { get; set; }
    }
}
