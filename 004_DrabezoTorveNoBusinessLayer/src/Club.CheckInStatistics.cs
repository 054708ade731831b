/*
 * Computes a club's dashboard statistics and runs two background maintenance jobs. The sales and
 * revenue methods run inline SQL against the point-of-sale and revenue tables, filtered by the
 * club's Id as owner; an Id of 0 widens most queries to every owner that General.STDBPROFILE marks
 * active. The age-group methods load one table of active members by gender and age through
 * ActiveMembersByGenderAge, then count each DashboardAgeGroups range with CountAgeGroup. The
 * check-in counters delegate to DLMemberCheckIns or run a single scalar query. All methods share
 * ConnectedUser for connections, parameters and today's date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity
    {
        /// <summary>
        /// Gives up to 10 article sales totals (per article and day) over the specified time period, latest day first.
        /// </summary>
        public object GetTop10SoldArticle(DateTime? aFrom, DateTime? aTo)
        {
            try
            {
                // Both bounds are required; if either is null the method returns null instead of
                // an empty array, so callers must handle three shapes: null, an array, or the
                // error object from the catch.
                if (!aFrom.HasValue || !aTo.HasValue)
                {
                    return null;
                }
                DataTable data = new DataTable();
                // The window runs from the start of @d1 to midnight after @d2, and BETWEEN is
                // inclusive, so a sale stamped exactly at that midnight is counted too. Rows are
                // grouped by item and calendar day, so one item appears once per day it sold. TOP
                // 10 is taken after ordering by day descending, so the rows come from the latest
                // days rather than the largest totals.
                string sql = @"
                DECLARE @d1 DATE = @FromDate;
                DECLARE @d2 DATE = @ToDate;
                DECLARE @owner_id INT = @OwnerId;
                SELECT TOP 10 
                rd.Item_name, 
                SUM(rd.amount) AS total_amount
                FROM Member.STMEMBERPOS AS rd
                JOIN Pos.STREVENUE AS rm ON rd.revenue_id = rm.revenue_id
                WHERE 
                rd.created_on BETWEEN CONVERT(DATETIME, @d1, 120) 
                    AND DATEADD(DAY, 1, CONVERT(DATETIME, @d2, 120)) 
                AND (rd.owner_id = @owner_id OR (@owner_id = 0 AND rd.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1))) 
                AND rd.revenue = 1
                GROUP BY rd.Item_name,CONVERT(DATE, rd.created_on)
                ORDER BY CONVERT(DATE, rd.created_on) desc;";

                // The connection is not opened here; SqlDataAdapter.Fill opens a closed connection
                // itself and closes it again afterwards.
                using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@FromDate", aFrom.Value);
                        cmd.Parameters.AddWithValue("@ToDate", aTo.Value);
                        // Id is the owner id matched against rd.owner_id; when it is 0, the SQL
                        // switches to all active profiles.
                        cmd.Parameters.AddWithValue("@OwnerId", Id);

                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(data);
                        }
                    }
                }

                // A DBNull item name becomes an empty string through ToString. The amount is
                // round-tripped through a string, and a value that fails to parse becomes 0 rather
                // than throwing.
                var list = data.AsEnumerable().Select(row => new
                {
                    Item_name = row["Item_name"]?.ToString() ?? string.Empty,
                    total_amount = decimal.TryParse(row["total_amount"]?.ToString(), out decimal amount) ? amount : 0m
                }).ToArray();
                return list;
            }
            catch (Exception ex)
            {
                // Failures are returned as an object with Message and Error rather than thrown, so
                // the caller must inspect the result to detect an error.
                return new
                {
                    Message = "An error occurred.",
                    Error = ex.Message
                };
            }
        }






        /// <summary>
        /// Builds chart data with one label per age group plus a trailing "N/A". The data list
        /// holds the per-group totals, and the N/A entry holds the active members not covered by
        /// any group. Example: 50 active members and group totals of 45 give an N/A of 5; if the
        /// groups add up to 50 or more, N/A is 0.
        /// </summary>
        public object GetMemberDataByAgeGroups()
        {
            List<int> male = new List<int>();
            List<int> female = new List<int>();
            List<decimal> forTotal = new List<decimal>();
            List<string> labels = new List<string>();

            int activeMembers = ActiveUsers();
            int totalMembers = TotalUsers();
            // The table is loaded once and reused by every group count below, so the database is
            // queried only once for all groups.
            STMEMBERAGEGROUPDataTable dataTable = ActiveMembersByGenderAge();

            // Each DashboardAgeGroups entry is a (label, minAge, maxAge) tuple; CountAgeGroup
            // treats both bounds as inclusive.
            foreach (var (label, minAge, maxAge) in DashboardAgeGroups)
            {
                labels.Add(label);
                // The gender code is compared with the male column, with 0 and 1 as the two values
                // counted.
                int maleCount = CountAgeGroup(dataTable, 0, minAge, maxAge);
                int femaleCount = CountAgeGroup(dataTable, 1, minAge, maxAge);
                int total = maleCount + femaleCount;
                forTotal.Add(ConnectedUser.RoundMoney(total));
                male.Add(femaleCount);
                female.Add(maleCount);
            }
            // The remainder covers members that no group counted: rows with a null age or gender,
            // or ages outside every range.
            var sumForTotal = forTotal.Sum(x => x);
            // "N/A" is appended after the loop so labels and data stay the same length, with the
            // extra data entry added just below.
            labels.Add("N/A");
            if (activeMembers > sumForTotal)
            {
                forTotal.Add(ConnectedUser.RoundMoney(activeMembers - sumForTotal));
            }
            else
                forTotal.Add(0);

            // The expando's property names (labels, data, male, female, totalUsers) are the keys
            // the caller reads.
            dynamic result = CommonHelper.GetExpandoObject("labels", labels);
            CommonHelper.bindExpandoPropertyByType(result, "data", forTotal);
            CommonHelper.bindExpandoPropertyByType(result, "male", male);
            CommonHelper.bindExpandoPropertyByType(result, "female", female);
            CommonHelper.bindExpandoPropertyByType(result, "female", female);
            CommonHelper.bindExpandoPropertyByType(result, "totalUsers", totalMembers);
            return result;
        }
        /// <summary>
        /// Returns rows of gender, age and count for the club's active members as of
        /// ConnectedUser.Today; the adapter is disposed when the call returns.
        /// </summary>
        private STMEMBERAGEGROUPDataTable ActiveMembersByGenderAge()
        {
            using (DLMemberTableAdapters.STMEMBERAGEGROUPTableAdapter adapter = TableAdapters.Create<DLMemberTableAdapters.STMEMBERAGEGROUPTableAdapter>())
            {
                return adapter.GetDataActiveByGenderAge(Id, ConnectedUser.Today);
            }
        }

        /// <summary>
        /// Skips rows whose gender or age is null, keeps ages within the inclusive range, and sums
        /// count, treating a null count as 0. Example: rows (0,25,3), (0,30,2) and (0,31,4) with
        /// aGender 0 and range 25–30 give 3 + 2 = 5.
        /// </summary>
        private static int CountAgeGroup(STMEMBERAGEGROUPDataTable aData, int aGender, int aMinAge, int aMaxAge)
        {
            return aData.Where(x => !x.IsmaleNull() && x.male == aGender && !x.IsageNull() && x.age >= aMinAge && x.age <= aMaxAge).Sum(x => x.IscountNull() ? 0 : x.count);
        }

        /// <summary>
        /// Keys are the group labels. Dictionary.Add throws on a duplicate, so two groups with the
        /// same label, or a group labelled "N/A", would make this method throw.
        /// </summary>
        public Dictionary<string, double> FilterByMaleDateDivision()
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            int male = 0;
            int female = 0;
            int activeMembers = ActiveUsers();
            STMEMBERAGEGROUPDataTable dataTable = ActiveMembersByGenderAge();
            foreach (var (label, minAge, maxAge) in DashboardAgeGroups)
            {
                int maleCount = CountAgeGroup(dataTable, 0, minAge, maxAge);
                int femaleCount = CountAgeGroup(dataTable, 1, minAge, maxAge);
                male += maleCount;
                female += femaleCount;
                result.Add(label, femaleCount);
            }
            // Adds up both gender counts over all groups, so the N/A value below is the number of
            // active members that no group counted, floored at 0.
            int sumForTotal = male + female;
            if (activeMembers > sumForTotal)
            {
                result.Add("N/A", Convert.ToDouble(activeMembers - sumForTotal));

            }
            else
            {
                result.Add("N/A", 0);
            }


            return result;
        }

        /// <summary>
        /// Loads the same table and fills one entry per group label; the N/A entry is fixed at 0
        /// here, with no comparison against active members.
        /// </summary>
        public Dictionary<string, double> FilterByFemaleDateDivision()
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            STMEMBERAGEGROUPDataTable dataTable = ActiveMembersByGenderAge();
            foreach (var (label, minAge, maxAge) in DashboardAgeGroups)
            {
                result.Add(label, CountAgeGroup(dataTable, 0, minAge, maxAge));
            }
            result.Add("N/A", 0);
            return result;
        }


        /// <summary>
        /// Give all active members for that club.
        /// </summary>
        /// <returns></returns>
        public int ActiveUsersTurnCards()
        {
            // The adapter from TableAdapters.MemberTableAdapter is disposed after the call; a null
            // count becomes 0.
            using (DLMemberTableAdapters.STMEMBERTableAdapter table = TableAdapters.MemberTableAdapter)
            {
                return (int?)table.CountActiveMembersTurncards(Id) ?? 0;
            }
        }
        /// <summary>
        /// Number of members checked in today, counted as unique members (a member with several check-ins is one).
        /// </summary>
        public int CheckInsToday()
        {
            // The connection is disposed after the single call; a null count from the data layer
            // becomes 0.
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            {
                return (int?)DLMemberCheckIns.CountCheckInTodayUnique(conn, this.Id, this.ConnectedUser.Today) ?? 0;
            }
        }

        /// <summary>
        /// Gives the number of employees is activated for web.
        /// </summary>
        /// <returns></returns>
        public int GetActiveEmployeeCount(int aOwnerId = 0)
        {
            // aOwnerId is used only when the multi_club_type parameter equals "2"; in every other
            // case it is ignored and 0 is passed.
            if (GetParameterValue("multi_club_type", 0) == "2")
            {
                return this.ConnectedUser.Employees.CountActiveWeb(aOwnerId);
            }
            return this.ConnectedUser.Employees.CountActiveWeb(0);
        }



        /// <summary>
        /// Gives the number of member check-ins for the club between the specified dates.
        /// A member can be counted multiple times if multiple check-ins are recorded.
        /// </summary>
        /// <param name="aFromDate"></param>
        /// <param name="aToDate"></param>
        /// <returns></returns>
        public int CountCheckIns(DateTime aFromDate, DateTime aToDate)
        {
            int result;
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            {
                // The data layer takes the dates before the club id, unlike the other calls here;
                // a null result becomes 0.
                result = DLMemberCheckIns.CountVisits(conn, aFromDate, aToDate, this.Id) ?? 0;
            }

            return result;
        }

        /// <summary>
        /// Gives the number of unique members that were checked in for the club between the specified dates.
        /// Members with multiple check-in counts for single member id
        /// </summary>
        /// <param name="aFromDate"></param>
        /// <param name="aToDate"></param>
        /// <returns></returns>
        public int CountVisitors(DateTime aFromDate, DateTime aToDate)
        {
            // Each check-in is attributed to the child when child_member_id is positive, otherwise
            // to the member. Example: member 5 checks in three times alone and once with child 9,
            // giving ids {5, 9}, which counts as 2. The range is half-open, so aToDate should be
            // the day after the last day to include. Rows with no member id are left out, and
            // VisitFilterSql adds a condition on checkin_status.
            using (SqlConnection cn = this.ConnectedUser.GetConnection())
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(DISTINCT CASE WHEN child_member_id > 0 THEN child_member_id ELSE member_id END) FROM Member.STMEMBERLOG WHERE visit_date >= @from AND visit_date < @to AND owner_id = @owner AND member_id > 0 AND " + CheckInResultTypeExtensions.VisitFilterSql("checkin_status"), cn))
            {
                cmd.Parameters.AddWithValue("@from", aFromDate);
                cmd.Parameters.AddWithValue("@to", aToDate);
                cmd.Parameters.AddWithValue("@owner", Id);
                // COUNT without GROUP BY always returns exactly one row, so ExecuteScalar yields a
                // number here.
                return System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Gives the number of member check-ins that have not yet been registered as check-out by the club.
        /// This only works with specified card readers for the club.
        /// </summary>
        /// <returns></returns>
        public int CountCheckInsNotOut()
        {
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            {
                // Counts unique open check-ins for this club; a null result becomes 0.
                return DLMemberCheckIns.CountUniqueCheckInsNotOut(conn, this.Id) ?? 0;
            }
        }


        /// <summary>
        /// Runs a rate-limited index maintenance on the club's database, if the parameters ask for it:
        /// index_maintenance = 1, index_maintenance_last_run = date of the last run (yyyy-MM-dd). The code
        /// then runs at most once a week per club database. The job never throws, so a failing background thread
        /// cannot take the application down.
        /// </summary>
        public void IndexMaintenanceJob()
        {
            try
            {
                // Parameter values are compared as strings, so only the exact text "1" enables the
                // job.
                if (GetParameterValue("index_maintenance", 0) != "1")
                {
                    return;
                }
                string lastRun = GetParameterValue("index_maintenance_last_run", 0);
                // An empty or unparsable date falls through and lets the job run. Example: last
                // run on day D and today D+6 gives D+7 > D+6, so the job is skipped; on day D+7
                // the comparison is false and the job runs.
                if (!string.IsNullOrEmpty(lastRun) && DateTime.TryParse(lastRun, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime lastRunDate) && lastRunDate.AddDays(7) > ConnectedUser.Today)
                {
                    return;
                }
                // Without the stored procedure, the method returns before recording a run, so the
                // check is repeated on every call.
                if (!ConnectedUser.ObjectExists("dbo.sp_index_maintenance"))
                {
                    return;
                }
                // record the run first, so a database that fails midway is not retried right away
                ConnectedUser.Parameters.Update(ConnectedUser.Today.ToString("yyyy-MM-dd"), "index_maintenance_last_run", "", 0);
                ConnectedUser.ExecuteSQL("EXEC dbo.sp_index_maintenance", true);
            }
            catch (Exception ex)
            {
                // The try covers the parameter reads as well, so any failure at any step ends in
                // this log entry.
                InsertLoggingError(ex, true, "IndexMaintenanceJob", "");
            }
        }

        /// <summary>
        /// Moves the inline base64 images of this club's templates (main message and each language version) to the file store
        /// and points them at the hosted copy, then invalidates the template cache. A failure on a single template is logged
        /// and does not stop the others.
        /// </summary>
        public void HoistTemplateImagesJob()
        {
            // The ids are collected on one short-lived connection that is closed before any
            // template is processed.
            List<int> templateIds;
            List<(int TemplateId, string Language)> languageVersions = new List<(int, string)>();
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            {
                templateIds = DLEmailTemplates.SelectIdsWithInlineImages(conn);
                // The language-version table is optional; when it does not exist, only main
                // templates are processed.
                if (this.ConnectedUser.ObjectExists("General.STEMAILLANG"))
                {
                    languageVersions = DLEmailTemplateLanguages.SelectWithInlineImages(conn);
                }
            }
            // Returning early here also skips the cache reset at the end, since nothing has been
            // changed.
            if (templateIds.Count == 0 && languageVersions.Count == 0)
            {
                return;
            }
            foreach (int templateId in templateIds)
            {
                try
                {
                    // Each template is loaded and saved through Update inside its own try, so a
                    // failure is logged with its id and the loop moves on.
                    new Template(this.ConnectedUser, templateId).Update();
                }
                catch (Exception outerEx)
                {
                    InsertLoggingError(outerEx, false, "HoistTemplateImagesJob", "template " + templateId);
                }
            }
            foreach ((int templateId, string language) in languageVersions)
            {
                try
                {
                    Template template = new Template(this.ConnectedUser, templateId);
                    TemplateLanguageVersion version = template.GetLanguageVersion(language);
                    // A language version that can no longer be loaded is skipped without logging.
                    if (version == null)
                    {
                        continue;
                    }
                    string hoistedMessage = General.Mail.MailBodyImages.HoistInlineImages(this.ConnectedUser, version.Message);
                    // The version is saved only when hoisting changed the text under an ordinal
                    // comparison; subject, blocks and preview text are written back unchanged.
                    if (!string.Equals(hoistedMessage, version.Message, StringComparison.Ordinal))
                    {
                        template.SaveLanguageVersion(language, version.Subject, hoistedMessage, version.BlocksJson, version.PreviewText);
                    }
                }
                catch (Exception outerEx)
                {
                    InsertLoggingError(outerEx, false, "HoistTemplateImagesJob", "template " + templateId + " " + language);
                }
            }
            // Clearing the cached templates runs after both loops, even when some templates
            // failed.
            this.ConnectedUser.EmailTemplates = null;
        }

        /// <summary>
        /// Returns revenue per hour data as JSON object with grouped revenue data.
        /// </summary>
        public object GetRevenuePerHourData(DateTime? aFrom, DateTime? aTo)
        {
            try
            {
                if (!aFrom.HasValue || !aTo.HasValue)
                {
                    return null;
                }

                // SQL Query - Summing revenue per hour and grouping
                string sql = @"
                        DECLARE @d1 DATE = @FromDate;
                        DECLARE @d2 DATE = @ToDate;
                        DECLARE @owner_id INT = @OwnerId;

                                    SELECT 
                CONVERT(DATE, rd.created_on) AS RevenueDate,
                DATEPART(HOUR, rd.created_on) AS RevenueHour,
                rm.description,
                SUM(rd.amount) AS TotalRevenue
            FROM Member.STMEMBERPOS AS rd
            JOIN Pos.STREVENUE AS rm ON rd.revenue_id = rm.revenue_id
            WHERE 
                rd.created_on BETWEEN CONVERT(DATETIME, @d1, 120) 
                                  AND DATEADD(DAY, 1, CONVERT(DATETIME, @d2, 120)) -- Fix date format
                AND (rd.owner_id = @owner_id OR (@owner_id = 0 AND rd.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                AND rd.revenue = 1
            GROUP BY CONVERT(DATE, rd.created_on), DATEPART(HOUR, rd.created_on), rm.description
            ORDER BY RevenueDate, RevenueHour";

                List<RevenuePerHourChartModel> result = new List<RevenuePerHourChartModel>();

                // The connection is opened explicitly because ExecuteReader, unlike Fill, requires
                // an open connection.
                using (SqlConnection conn = new SqlConnection(this.ConnectedUser.ConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        // Only the date part is passed, matching the DATE variables in the SQL.
                        cmd.Parameters.AddWithValue("@FromDate", aFrom.Value.Date);
                        cmd.Parameters.AddWithValue("@ToDate", aTo.Value.Date);
                        cmd.Parameters.AddWithValue("@OwnerId", this.Id);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The ordinals follow the SELECT list. A NULL description makes
                                // GetString throw, which ends in the catch and a null result.
                                result.Add(new RevenuePerHourChartModel
                                {
                                    RevenueDate = reader.GetDateTime(0).ToString("yyyy-MM-dd"),
                                    RevenueHour = reader.GetInt32(1),
                                    Description = reader.GetString(2),
                                    Revenue = reader.GetDecimal(3)
                                });
                            }
                        }
                    }
                }
                // Rounds each revenue value to 2 decimals with Math.Round's default banker's
                // rounding, so 2.345 becomes 2.34 and 2.355 becomes 2.36.
                var groupedData = result
                    .GroupBy(r => r.RevenueDate)
                    .Select(g => new
                    {
                        RevenueDate = g.Key,
                        HourlyRevenue = g.Select(r => new
                        {
                            r.RevenueHour,
                            r.Description,
                            Revenue = Math.Round(r.Revenue, 2)
                        }).ToList()
                    })
                    .ToList();
                // The declared return type is object, but on success the value is an indented JSON
                // string.
                return JsonConvert.SerializeObject(new
                {
                    Data = groupedData
                }, Formatting.Indented);
            }
            catch (Exception ex)
            {
                // Unlike the other query methods, this one logs the error and returns null instead
                // of an error object.
                InsertLoggingError(ex, nameof(GetRevenuePerHourData), "");
                return null;
            }
        }




        /// <summary>
        /// Returns the revenue per club, with the average per active member, as a JSON string.
        /// </summary>
        public object GetRevenueActiveClub(DateTime? aFrom, DateTime? aTo)
        {
            try
            {
                // Input validation
                if (!aFrom.HasValue || !aTo.HasValue)
                {
                    return null;
                }
                DataTable data = new DataTable();
                // The average divides each club's total by the single @active_member count, and
                // NULLIF plus ISNULL turn a zero count into an average of 0. Example: a total of
                // 1000 with 40 active members gives 25. With owner 0, every club joined to a
                // profile is listed. In the ELSE branch the owner is non-zero, so the filter
                // reduces to rd.owner_id = @owner_id.
                string sql = @"
                DECLARE @d1 DATE = @FromDate;
                DECLARE @d2 DATE = @ToDate;
                DECLARE @owner_id INT = @OwnerId;
                DECLARE @active_member INT = @ActiveMember;
               IF @owner_id = 0
                BEGIN
                    -- Case when owner_id is 0 (fetch for all owners)
                    SELECT 
                    c.name AS club_name,
                    SUM(rd.amount) AS total_revenue,
                    ISNULL(SUM(rd.amount) / NULLIF(@active_member, 0), 0) AS avg_revenue 
                    FROM general.STTRENDREVENUE AS rd
                    JOIN General.STDBPROFILE AS c ON c.owner = rd.owner_id
                    WHERE rd.created_on BETWEEN @d1 AND DATEADD(DAY, 1, @d2)
                    GROUP BY c.name
                    ORDER BY total_revenue DESC;
                END
                ELSE 
                BEGIN
                      -- Case when owner_id is 1 (fetch for specific owner)
	                SELECT 
                    c.name AS club_name,
                    SUM(rd.amount) AS total_revenue,
                    ISNULL(SUM(rd.amount) / NULLIF(@active_member, 0), 0) AS avg_revenue 
                    FROM general.STTRENDREVENUE AS rd
                    JOIN General.STDBPROFILE AS c ON c.owner = rd.owner_id
                    WHERE rd.created_on BETWEEN @d1 AND DATEADD(DAY, 1, @d2)
                    AND (rd.owner_id = @owner_id OR (@owner_id = 0 AND rd.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))  
                    GROUP BY c.name
                    ORDER BY total_revenue DESC;
                END"
            ;
                // As above, Fill opens and closes the connection itself.
                using (SqlConnection conn = new SqlConnection(this.ConnectedUser.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@FromDate", aFrom.Value);
                        cmd.Parameters.AddWithValue("@ToDate", aTo.Value);
                        cmd.Parameters.AddWithValue("@OwnerId", Id);
                        // One active-member count is computed before the query and used as the
                        // divisor for every club row.
                        cmd.Parameters.AddWithValue("@ActiveMember", ActiveUsers(false));
                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(data);
                        }
                    }
                }

                // Return JSON data
                return JsonConvert.SerializeObject(new
                {
                    Data = data // Include DataTable directly
                }, Formatting.Indented);
            }
            catch (Exception ex)
            {
                // Handle exceptions and return error info
                return new
                {
                    Message = "An error occurred.",
                    Error = ex.Message
                };
            }
        }

    }
}
