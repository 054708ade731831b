using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // De rapportage "Aanwezigheid lessen": voor de gekozen lesgroepen het aantal geboekte en het
    // aantal aanwezige (op STMEMBERSET.present) deelnemers per les in een datumbereik.
    // Twee bewerkingen: alle lessen in het bereik en, voor gegeven lessen, de aanwezigheid.
    // Persisteert niets.
    public class ClassAttendanceReport : BusinessObject
    {
        /// <summary>
        /// Chunk size for the id lists in GetAttended; each chunk becomes the IN list of its own
        /// query.
        /// </summary>
        private const int IdChunk = 1000;

        public ClassAttendanceReport(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // De lessen van de gekozen lesgroepen die in het bereik vallen, zonder geannuleerde of verwijderde
        // lessen. Het einde neemt de volledige laatste dag mee.
        // Het aantal geboekt en aanwezig per les komt uit een OUTER APPLY op de niet geannuleerde
        // deelnemerregels en telt het quantity-veld op: de som van quantity, niet het aantal regels
        // (2 regels van 2 = 4, niet 2). De lesgroepen komen als gehele id's in de querytekst.
        public List<ClassAttendanceRow> GetClasses(
            IEnumerable<int> aCalendarGroupIds,
            DateTime aFrom,
            DateTime aTo)
        {
            // Duplicates are dropped so each group appears once in the IN list. A null or empty
            // list returns an empty result without opening a connection.
            List<int> lGroupIds = (aCalendarGroupIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            if (lGroupIds.Count == 0)
            {
                return new List<ClassAttendanceRow>();
            }

            // Only the group ids, which are ints, are joined into the query text; the dates stay
            // parameters.
            string lQuery = @"
SELECT c.cal_id, c.cal_group_id, c.start_date, c.plan_set_id, c.cal_emp_id, c.max_items,
       ISNULL(r.booked, 0) AS booked, ISNULL(r.attended, 0) AS attended
FROM Planner.STCALENDAR c
OUTER APPLY (SELECT SUM(ms.quantity) AS booked, SUM(CASE WHEN ms.present = 1 THEN ms.quantity ELSE 0 END) AS attended
             FROM Member.STMEMBERSET ms WHERE ms.cal_id = c.cal_id AND ms.cancelled = 0) r
WHERE c.cal_group_id IN (" + string.Join(",", lGroupIds) + @")
  AND (c.cancelled = 0 OR c.cancelled IS NULL) AND (c.deleted = 0 OR c.deleted IS NULL)
  AND c.start_date >= @from AND c.start_date < @to
ORDER BY c.start_date;";

            List<ClassAttendanceRow> lResult = new List<ClassAttendanceRow>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection))
            {
                lCommand.CommandTimeout = 120;
                lCommand.Parameters.Add("@from", SqlDbType.DateTime).Value = aFrom.Date;
                // The upper bound is exclusive and lies one day past aTo's date. If aTo is day 10,
                // the bound is midnight of day 11, so a class at 23:30 on day 10 still counts.
                lCommand.Parameters.Add("@to", SqlDbType.DateTime).Value = aTo.Date.AddDays(1);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // A missing set becomes "", and an employee id of zero or less is read as
                        // no employee.
                        lResult.Add(new ClassAttendanceRow
                        {
                            ClassId = lReader.GetInt32(0),
                            CalendarGroupId = lReader.GetInt32(1),
                            Start = lReader.GetDateTime(2),
                            SetId = lReader.IsDBNull(3) ? "" : lReader.GetString(3).Trim(),
                            EmployeeId = lReader.IsDBNull(4) || lReader.GetInt32(4) <= 0 ? (int?)null : lReader.GetInt32(4),
                            Capacity = lReader.IsDBNull(5) ? 0 : lReader.GetInt32(5),
                            // De som van de quantity, niet het aantal regels; het type van SUM
                            // kan afwijken, dus via System.Convert, niet op een cast.
                            Booked = Convert.ToInt32(lReader.GetValue(6)),
                            Attended = Convert.ToInt32(lReader.GetValue(7))
                        });
                    }
                }
            }
            return lResult;
        }

        // Het aantal aanwezige deelnemers per les, in stukjes van IdChunk id's. Een les zonder
        // aanwezige staat niet in het resultaat.
        public Dictionary<int, int> GetAttended(IEnumerable<int> aClassIds)
        {
            // Ids of zero or less and duplicates are dropped. If nothing is left, the result is an
            // empty dictionary and no query runs.
            List<int> lIds = (aClassIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            Dictionary<int, int> lResult = new Dictionary<int, int>();
            if (lIds.Count == 0)
            {
                return lResult;
            }

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // All chunks share one connection, one query per chunk. For example, 2500 ids give
                // queries of 1000, 1000 and 500 ids.
                for (int lStart = 0; lStart < lIds.Count; lStart += IdChunk)
                {
                    IEnumerable<int> lChunk = lIds.Skip(lStart).Take(IdChunk);
                    // Aanwezig = som van de quantity van regels met present = 1, niet het aantal regels.
                    SqlCommand lCommand = new SqlCommand(
                        "SELECT ms.cal_id, SUM(ms.quantity) FROM Member.STMEMBERSET ms " +
                        "WHERE ms.cal_id IN (" + string.Join(",", lChunk) + ") AND ms.cancelled = 0 AND ms.present = 1 GROUP BY ms.cal_id;",
                        lConnection);
                    lCommand.CommandTimeout = 120;
                    using (lCommand)
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // After Distinct each cal_id is in only one chunk, so this assignment
                            // never overwrites a count from another chunk.
                            lResult[lReader.GetInt32(0)] = Convert.ToInt32(lReader.GetValue(1));
                        }
                    }
                }
                return lResult;
            }
        }
    }

    // Eén les in de rapportage "Aanwezigheid lessen".
    public class ClassAttendanceRow
    {
        public int ClassId { get; set; }

        public int CalendarGroupId { get; set; }

        public DateTime Start { get; set; }

        public string SetId { get; set; }

        public int? EmployeeId { get; set; }

        public int Capacity { get; set; }

        // Aantal personen, naar de som van de quantity-velden over alle niet geannuleerde deelnemerregels,
        // niet het aantal regels.
        public int Booked { get; set; }

        public int Attended { get; set; }
    }
}
