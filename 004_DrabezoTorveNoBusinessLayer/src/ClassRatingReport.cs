using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // De rapportage "Lesbeoordeling": welke beoordelingen hebben deelnemers over een les gegeven?
    // Persisteert niets in de database.
    public class ClassRatingReport : BusinessObject
    {
        // De hoogste stand; per stand worden 1 t/m MaxRating geteld.
        public const int MaxRating = 4;

        public ClassRatingReport(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // De beoordelingen van de gekozen clubs in het bereik.
        //
        // De club is de eigenaar van de beoordeling, of anders die van de set. Wat de gebruiker niet
        // mag zien wordt dus niet opgehaald, in plaats van in het scherm weggefilterd.
        //
        // Alleen ratings met een activity_date in het bereik; de jongste bovenaan.
        public List<ClassRatingRow> GetRatings(IEnumerable<int> aOwnerIds, DateTime aFrom, DateTime aTo)
        {
            // Duplicates are dropped. A null or empty owner list returns an empty result without
            // opening a connection.
            List<int> lOwnerIds = (aOwnerIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            if (lOwnerIds.Count == 0)
            {
                return new List<ClassRatingRow>();
            }

            // A rating without owner_id takes its set's owner. If neither is present, the owner is
            // NULL and never matches the IN list, so the rating is left out.
            string lQuery = @"
SELECT r.rating_id, r.set_id, r.emp_id, LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))) AS employee,
       r.rating, r.activity_date, r.comment, ISNULL(r.owner_id, s.owner_id) AS owner_id
FROM Planner.STSETRATING r
LEFT JOIN Planner.STSET s ON s.set_id = r.set_id
LEFT JOIN Employee.STEMP e ON e.emp_id = r.emp_id
WHERE ISNULL(r.owner_id, s.owner_id) IN (" + string.Join(",", lOwnerIds) + @")
  AND r.activity_date >= @from AND r.activity_date < @to
ORDER BY r.activity_date DESC, r.rating_id DESC;";

            List<ClassRatingRow> lResult = new List<ClassRatingRow>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection))
            {
                lCommand.CommandTimeout = 120;
                lCommand.Parameters.AddWithValue("@from", aFrom.Date);
                // Exclusive upper bound one day past aTo's date, so ratings on the last day are
                // included.
                lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lResult.Add(new ClassRatingRow
                        {
                            RatingId = lReader.GetInt32(0),
                            ClassName = lReader.GetString(1),
                            EmployeeId = lReader.IsDBNull(2) ? (int?)null : lReader.GetInt32(2),
                            EmployeeName = lReader.IsDBNull(2) ? null : lReader.GetString(3),
                            Rating = lReader.GetInt32(4),
                            ClassStart = lReader.GetDateTime(5),
                            Comment = lReader.IsDBNull(6) ? null : lReader.GetString(6),
                            OwnerId = lReader.IsDBNull(7) ? 0 : lReader.GetInt32(7)
                        });
                    }
                }
            }
            return lResult;
        }

        // Samenvatting van de opgehaalde beoordelingen: aantal, gemiddelde, min, max, commentaren en per stand.
        public static ClassRatingStats Stats(IReadOnlyCollection<ClassRatingRow> aRows)
        {
            // With no rows, Count is 0 and Average, Lowest and Highest are null. PerStars still
            // holds keys 1 to MaxRating, each with 0.
            ClassRatingStats lStats = new ClassRatingStats { Count = aRows.Count };
            // Rounded to two decimals; for example, ratings 3, 4 and 4 give 3.67.
            lStats.Average = aRows.Count == 0 ? (double?)null : Math.Round(aRows.Average(r => r.Rating), 2);
            lStats.Lowest = aRows.Count == 0 ? (int?)null : aRows.Min(r => r.Rating);
            lStats.Highest = aRows.Count == 0 ? (int?)null : aRows.Max(r => r.Rating);
            lStats.Comments = aRows.Count(r => !string.IsNullOrWhiteSpace(r.Comment));
            // A rating outside 1 to MaxRating counts toward Count, Average, Lowest and Highest,
            // but falls under no PerStars key.
            lStats.PerStars = Enumerable.Range(1, MaxRating).ToDictionary(s => s, s => aRows.Count(r => r.Rating == s));
            return lStats;
        }
    }

    // Eén beoordeling.
    public class ClassRatingRow
    {
        public int RatingId { get; set; }

        public string ClassName { get; set; }

        public int? EmployeeId { get; set; }

        public string EmployeeName { get; set; }

        public int Rating { get; set; }

        public DateTime ClassStart { get; set; }

        public string Comment { get; set; }

        public int OwnerId { get; set; }
    }

    // Samenvatting voor het scherm.
    public class ClassRatingStats
    {
        public int Count { get; set; }

        public double? Average { get; set; }

        public int? Lowest { get; set; }

        public int? Highest { get; set; }

        public int Comments { get; set; }

        public Dictionary<int, int> PerStars { get; set; }
    }
}
