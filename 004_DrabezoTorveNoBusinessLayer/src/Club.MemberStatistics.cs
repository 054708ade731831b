/*
 * Computes membership, app-usage, revenue and staff-rating statistics for one club, identified by
 * Id, and an Id of 0 widens the raw SQL queries to all owners. Simple counts go through the data
 * layer's member table adapter and connection helpers and turn a null result into 0. The richer
 * reports run inline parameterised SQL on a new SqlConnection built from
 * ConnectedUser.ConnectionString, fill a DataTable and reshape its rows into dictionaries, tuples
 * or a JSON string. Some methods build on others; for example, the app OS breakdown divides by
 * ActiveUsers. Most report methods catch exceptions and return null, and the revenue and rating
 * reports first log the exception through InsertLoggingError.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity
    {
        /// <summary>
        /// Asks the data layer for the database's date on a connection that is disposed before
        /// returning. If that call yields null, .Value throws InvalidOperationException rather than
        /// returning a default.
        /// </summary>
        public DateTime GetDBDate()
        {
            using (var oConn = ConnectedUser.GetConnection())
            {
                DateTime? now = DLParameters.SelectDBDate(oConn);
                return now.Value;
            }
        }

        /// <summary>
        /// Parses the club parameter as two-digit day, two-digit month and four-digit year in the
        /// invariant culture. The result is remembered against the raw string, so repeated reads
        /// only re-parse when the stored text changes, although the parameter is still fetched on
        /// every read.
        /// </summary>
        public DateTime? LastTermsAgreement
        {
            get
            {
                // A missing parameter becomes an empty string, which fails the exact parse and
                // yields null, and it is cached like any other value.
                string raw = GetParameterValue("terms_agreement_date", Id) ?? string.Empty;

                // Copied to a local so the comparison and the returned date come from the same
                // cache object, even if the field is replaced in the meantime.
                TermsAgreementCache cached = _lastTermsAgreementCache;
                if (cached != null && string.Equals(raw, cached.Raw, StringComparison.Ordinal))
                {
                    return cached.Date;
                }

                // Any text not exactly in dd/MM/yyyy form, for instance one with a time part or a
                // single-digit day, gives null rather than an exception.
                DateTime? parsed = DateTime.TryParseExact(
                    raw, "dd/MM/yyyy",
                    CultureInfo.InvariantCulture, DateTimeStyles.None,
                    out DateTime tmp) ? tmp : (DateTime?)null;

                // A failed parse is cached too, so unparseable text is not parsed again until it
                // changes.
                _lastTermsAgreementCache = new TermsAgreementCache(raw, parsed);
                return parsed;
            }
        }

        /// <summary>
        /// RemoveReservedCharacters
        /// </summary>
        public override string ImageHash
        {
            // Returns the stored picture hash passed through RemoveReservedCharacters, or an empty
            // string when the column is null, so callers never receive null.
            get
            {
                if (!_row.Ispicture_hashNull())
                {
                    return ClubUtilities.RemoveReservedCharacters(_row.picture_hash);
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// Counts this club's members with ConnectedUser.Today as the creation cut-off; a null
        /// count from the adapter becomes 0.
        /// </summary>
        public int TotalNewUsersTotal()
        {
            using (DLMemberTableAdapters.STMEMBERTableAdapter oDA = TableAdapters.MemberTableAdapter)
            {
                return (int?)oDA.CountCreatedOnAfter(Id, ConnectedUser.Today) ?? 0;
            }
        }

        /// <summary>
        /// Same count as TotalNewUsersTotal but with a caller-supplied cut-off. The .Date call
        /// drops the time of day, so any time on aDate gives the same result.
        /// </summary>
        public int NewUsersSince(DateTime aDate)
        {
            using (DLMemberTableAdapters.STMEMBERTableAdapter oDA = TableAdapters.MemberTableAdapter)
            {
                return (int?)oDA.CountCreatedOnAfter(Id, aDate.Date) ?? 0;
            }
        }

        /// <summary>
        /// Total member count for this club from DLMembers, with null mapped to 0.
        /// </summary>
        public int TotalUsers()
        {
            using (var oConn = ConnectedUser.GetConnection())
            {
                return (int?)DLMembers.GetCount(oConn, Id) ?? 0;
            }
        }



        /// <summary>
        /// With aOnlyMale set, the adapter's gender-code query is called with code 1, the code
        /// GetAllTypeActiveUsers labels male; otherwise all active members are counted. A null
        /// count becomes 0 either way.
        /// </summary>
        public int ActiveUsers(bool aOnlyMale = false)
        {
            using (DLMemberTableAdapters.STMEMBERTableAdapter oDA = TableAdapters.MemberTableAdapter)
            {
                int? value;
                if (aOnlyMale)
                {
                    value = (int?)oDA.CountActiveMaleMembers(1, this.Id);
                }
                else
                {
                    value = oDA.CountActiveMembers(this.Id);
                }

                return value ?? 0;
            }
        }

        /// <summary>
        /// Builds four entries in fixed order: codes -1, 0, 1 and 2, labelled unknown, female, male
        /// and others through translation keys in aLanguageId. Each Count is the adapter's raw
        /// result and is not mapped to 0, and all four queries share one adapter.
        /// </summary>
        public object? GetAllTypeActiveUsers(string aLanguageId)
        {
            using (DLMemberTableAdapters.STMEMBERTableAdapter oDA = TableAdapters.MemberTableAdapter)
            {
                var AllUserObj = new List<object>()
                        {
                            new
                            {
                                Count = oDA.CountActiveMaleMembers(-1, this.Id),
                                Type = Translate("LBLUNKNOWN", aLanguageId)
                            },
                            new
                            {
                                Count = oDA.CountActiveMaleMembers(0, this.Id),
                                Type = Translate("CHKFEMALE", aLanguageId)
                            },
                            new
                            {
                                Count = oDA.CountActiveMaleMembers(1, this.Id),
                                Type = Translate("CHKMALE", aLanguageId)
                            },
                            new
                            {
                                Count = oDA.CountActiveMaleMembers(2, this.Id),
                                Type = Translate("LBLOTHERS", aLanguageId)
                            }
                        };
                return AllUserObj;
            }
        }

        public object? GetActiveMemberAppOSInfo()
        {
            try
            {
                var appOSObj = new List<object>();
                using (DLMemberTableAdapters.STMEMBERTableAdapter oDA = TableAdapters.MemberTableAdapter)
                {
                    // The stored app OS values "ios" and "gcm" are the ones shown as Apple and
                    // Android in the labels below; a null count becomes 0.
                    int iosCount = (int?)oDA.CountByActiveAppOsInfo(this.Id, "ios") ?? 0;
                    int gcmCount = (int?)oDA.CountByActiveAppOsInfo(this.Id, "gcm") ?? 0;

                    // The denominator comes from ActiveUsers, a separate query on its own adapter.
                    // nonMobile is whatever remains after the two app counts; for example, a total
                    // of 200 with 50 ios and 30 gcm gives 120.
                    int total = ActiveUsers();
                    int nonMobile = total - (iosCount + gcmCount);

                    // Prevent division by zero
                    if (total == 0)
                    {
                        // A zero total yields a one-element list holding an empty string instead
                        // of three slices, so callers must handle that shape.
                        appOSObj.Add("");
                        return appOSObj;
                    }

                    // Percentages are rounded to two decimals and appear only in the labels, while
                    // y keeps the raw count; with the numbers above, the labels read 25 %, 15 %
                    // and 60 %.
                    double iosPercent = Math.Round((iosCount / (double)total) * 100, 2);
                    double gcmPercent = Math.Round((gcmCount / (double)total) * 100, 2);
                    double nonMobilePercent = Math.Round((nonMobile / (double)total) * 100, 2);
                    appOSObj.Add(new { label = $"Apple {iosPercent} %", y = iosCount });
                    appOSObj.Add(new { label = $"Android {gcmPercent} %", y = gcmCount });
                    appOSObj.Add(new { label = $"Not using mobile app {nonMobilePercent} %", y = nonMobile });

                    return appOSObj;
                }
            }
            catch
            {
                // Any exception, including one raised inside ActiveUsers, returns null without
                // logging.
                return null;
            }
        }

        /// <summary>
        /// Returns male and female counts of members covered by an active subscription, keyed by
        /// subscription description, or null on any exception.
        /// </summary>
        public Dictionary<string, (int MaleCount, int FemaleCount)> CountActiveMembersBySubIdByGender()
        {
            try
            {
                var subscriptionGenderCounts = new Dictionary<string, (int MaleCount, int FemaleCount)>();

                // ActivePayers keeps non-deleted payments whose subscription has is_member_active
                // set and a sub_type other than 3, and whose period contains @Today; a null end
                // date counts as open-ended. CoveredMembers adds the payer plus every member whose
                // parent_member_id is that payer, and UNION drops repeats. Rows are kept for this
                // owner, or for any owner with an active profile when @owner_id is 0. A male value
                // other than 1 or 0 is counted in neither column, and HAVING drops subscriptions
                // where both sums are 0.
                string sql = @"
                ;WITH ActivePayers AS (
                    SELECT DISTINCT P1.sub_id, P1.member_id
                    FROM Member.STMEMBERPAY P1
                    JOIN Member.STSUB S1 ON P1.sub_id = S1.sub_id
                    WHERE S1.is_member_active = 1
                      AND S1.sub_type <> 3
                      AND P1.deleted IS NULL
                      AND @Today >= P1.sub_begin
                      AND (@Today <= P1.sub_end OR P1.sub_end IS NULL)
                ),
                CoveredMembers AS (
                    SELECT ap.sub_id, m.member_id, m.male, m.owner
                    FROM ActivePayers ap
                    JOIN Member.STMEMBER m ON m.member_id = ap.member_id

                    UNION

                    SELECT ap.sub_id, m.member_id, m.male, m.owner
                    FROM ActivePayers ap
                    JOIN Member.STMEMBER m ON m.parent_member_id = ap.member_id
                )
                SELECT S.sub_id, S.description AS description,
                       SUM(CASE WHEN cm.male = 1 THEN 1 ELSE 0 END) AS MaleCount,
                       SUM(CASE WHEN cm.male = 0 THEN 1 ELSE 0 END) AS FemaleCount
                FROM CoveredMembers cm
                JOIN Member.STSUB S ON S.sub_id = cm.sub_id
                WHERE (cm.owner = @owner_id OR (@owner_id = 0 AND cm.owner IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                GROUP BY S.sub_id, S.description
                HAVING SUM(CASE WHEN cm.male = 1 THEN 1 ELSE 0 END) > 0
                    OR SUM(CASE WHEN cm.male = 0 THEN 1 ELSE 0 END) > 0";

                var dataTable = new DataTable();
                using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
                using (var command = new SqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@owner_id", this.Id);
                    // @Today uses ConnectedUser.Today, the same date that TotalNewUsersTotal
                    // passes as its cut-off.
                    command.Parameters.AddWithValue("@Today", ConnectedUser.Today);
                    connection.Open();
                    using (var adapter = new SqlDataAdapter(command))
                    {
                        adapter.Fill(dataTable);
                    }
                }

                foreach (DataRow row in dataTable.Rows)
                {
                    string subscriptionName = row["description"].ToString();
                    int maleCount = Convert.ToInt32(row["MaleCount"]);
                    int femaleCount = Convert.ToInt32(row["FemaleCount"]);

                    // The SQL groups by sub_id, but the dictionary is keyed by description, so two
                    // subscriptions sharing a description are summed into one entry; for example,
                    // (3,2) and (1,4) become (4,6).
                    if (subscriptionGenderCounts.TryGetValue(subscriptionName, out var existing))
                    {
                        subscriptionGenderCounts[subscriptionName] = (existing.MaleCount + maleCount, existing.FemaleCount + femaleCount);
                    }
                    else
                    {
                        subscriptionGenderCounts[subscriptionName] = (maleCount, femaleCount);
                    }
                }

                return subscriptionGenderCounts;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Counts members per active subscription of this club with the adapter's per-subscription
        /// query, once with aMale and once with its negation. A subscription enters the result only
        /// when either count is above 0, and the stored value is the count for aMale.
        /// </summary>
        public Dictionary<string, int> CountActiveMembersBySubId(bool aMale = false)
        {
            try
            {
                var subscriptionCounts = new Dictionary<string, int>();
                using (DLMemberTableAdapters.STMEMBERTableAdapter oDA = TableAdapters.MemberTableAdapter)
                {
                    // Loads every subscription of this club and keeps those whose Active flag is
                    // true.
                    Subscriptions subscriptions = new Subscriptions(this.ConnectedUser, this.Id);
                    var ActiveSubscriptions = subscriptions.SubscriptionList.Where(x => x.Active == true);
                    foreach (BusinessLayer.Subscription oSub in ActiveSubscriptions)
                    {
                        try
                        {
                            // A count that fails throws, and the inner catch then skips that
                            // subscription.
                            int countMale = oDA.CountActiveMembersBySubId(aMale, this.Id, oSub.Id);
                            int countFemale = oDA.CountActiveMembersBySubId(!aMale, this.Id, oSub.Id);

                            if(countMale > 0 || countFemale > 0)
                            {
                                // Dictionary.Add throws on a repeated description, and the inner
                                // catch then skips that subscription, so the first subscription
                                // with a given description is the one kept.
                                subscriptionCounts.Add(oSub.Description, countMale);
                            }
                        }
                        catch
                        {

                        }


                    }

                    return subscriptionCounts;
                }
            }
            catch
            {
                // Failures outside the per-subscription loop, such as loading the subscription
                // list, return null.
                return null;
            }
        }

        /// <summary>
        /// Lists active members grouped by zip, city and country code, largest group first, with
        /// each row returned as a dictionary keyed by the column aliases.
        /// </summary>
        public List<Dictionary<string, object?>> GetZipCodesWithMemberCount()
        {
            try
            {
                DataTable dt = new DataTable();
                // When @owner_id is 0, every owner is accepted, but in both cases the owner must
                // have an active profile. Members with a null or empty zip, city or country code
                // are left out of the groups.
                string sql = "SELECT zip AS ZipCode, city AS City, country_code AS CountryCode, COUNT(*) AS MemberCount FROM member.stmember "
                    + "WHERE ( @owner_id = 0 OR owner = @owner_id )"
                    + " AND owner IN (SELECT [owner] FROM [General].[STDBPROFILE] WHERE active = 1 ) "
                     + "AND zip IS NOT NULL AND zip <> '' "
                     + "AND city IS NOT NULL AND city <> '' "
                     + "AND country_code IS NOT NULL AND country_code <> '' "
                     + "AND is_active = 1 "
                    + "GROUP BY zip, city, country_code "
                    + "ORDER BY MemberCount DESC";
                using (SqlConnection oCon = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand oCmd = new SqlCommand(sql, oCon))
                    {
                        oCmd.Parameters.AddWithValue("@owner_id", this.Id);
                        oCon.Open();
                        using (SqlDataAdapter da = new SqlDataAdapter(oCmd))
                        {
                            da.Fill(dt);
                        }
                    }
                }

                // No rows give an empty list, while null is reserved for exceptions, so callers
                // can tell the two apart.
                var result = new List<Dictionary<string, object?>>();
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each cell is copied as the object the DataRow holds, so a database NULL
                        // arrives as DBNull.Value, not null.
                        var dict = dt.Columns.Cast<DataColumn>()
                            .ToDictionary(col => col.ColumnName, col => row[col]);
                        result.Add(dict);
                    }
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns one row per day and per active revenue type between the two dates inclusive,
        /// holding the summed amount or 0.
        /// </summary>
        public List<Dictionary<string, object?>>? GetAllRevenuesBetweenDays(DateTime? aFrom, DateTime? aTo)
        {
            try
            {
                // If either bound is missing, null is returned before any query runs.
                if (aFrom == null || aTo == null) return null;
   
                DataTable dt = new DataTable();

                // DateRange recurses one day at a time from @d1 to @d2 inclusive, and MAXRECURSION
                // 0 lifts SQL Server's default limit of 100 levels so long ranges work; if @d1 is
                // after @d2, only @d1 is produced. The cross join gives every active revenue type
                // a row for every day. The left join matches only sales flagged revenue = 1, on
                // the same calendar day and passing the owner filter, and COALESCE turns unmatched
                // pairs into 0. For example, 3 days and 2 revenue types give 6 rows.
                string sql =
                    @"
                        DECLARE @d1 DATE = @DateFrom;
                        DECLARE @d2 DATE = @DateTo;
                        DECLARE @owner_id INT = @OwnerId;

                        WITH DateRange AS (
                            SELECT @d1 AS created_on
                            UNION ALL
                            SELECT DATEADD(DAY, 1, created_on) FROM DateRange WHERE created_on < @d2
                        )
                        SELECT 
                            d.created_on,
                            r.description,
                            COALESCE(SUM(rd.amount), 0) AS TotalAmount,
                            r.revenue_id
                        FROM 
                            DateRange d
                        CROSS JOIN 
                            Pos.STREVENUE r
                        LEFT JOIN 
                            Member.STMEMBERPOS rd 
                            ON r.revenue_id = rd.revenue_id 
                            AND CONVERT(DATE, rd.created_on) = d.created_on
                            AND (rd.owner_id = @owner_id OR (@owner_id = 0 AND rd.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1))) 
                            AND rd.revenue = 1
                        WHERE 
                            r.revenue_id IS NOT NULL 
                            AND r.active = 1
                        GROUP BY 
                            d.created_on, r.revenue_id, r.description
                        ORDER BY 
                            d.created_on, r.description
                        OPTION (MAXRECURSION 0);";

                using (SqlConnection oCon = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand oCmd = new SqlCommand(sql, oCon))
                    {
                        // The .Date calls strip the time, matching the DATE variables the SQL
                        // declares.
                        oCmd.Parameters.AddWithValue("@DateFrom", aFrom.Value.Date);
                        oCmd.Parameters.AddWithValue("@DateTo", aTo.Value.Date);
                        oCmd.Parameters.AddWithValue("@OwnerId", Id);
                        oCon.Open();
                        using (SqlDataAdapter da = new SqlDataAdapter(oCmd))
                        {
                            da.Fill(dt);
                        }
                    }
                }

                var result = new List<Dictionary<string, object?>>();

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        var dict = dt.Columns.Cast<DataColumn>()
                            .ToDictionary(col => col.ColumnName, col => row[col]);

                        result.Add(dict);
                    }
                }
                return result;
            }
            catch(Exception ex) 
            {
                InsertLoggingError(ex,"GetAllRevenuesBetweenDays","");
                return null;
            }
        }

        /// <summary>
        /// Returns one row per rated employee whose ratings have an activity_date inside the
        /// window, or null after a logged exception.
        /// </summary>
        public List<Dictionary<string, object?>>? GetEmployeeRating(DateTime fromDate, DateTime toDate)
        {
            try
            {
                DataTable dt = new DataTable();
                // (SUM / (COUNT * 4.0)) * 4 equals the plain mean; for example, ratings 3, 4 and 2
                // give 9 / 12.0 * 4 = 3.0, and the 4.0 keeps the division decimal. The upper bound
                // is @ToDate plus one day and BETWEEN includes both ends, so a row stamped exactly
                // at that later moment is counted. STDEV returns NULL for an employee with a
                // single rating.
                string sql =
                    @"
                        SELECT MAX(CONCAT(e.name, ' ', e.firstname)) AS EmployeeName, (SUM(r.rating) / (COUNT(r.set_id) * 4.0)) * 4 AS AverageRating ,SUM(r.rating) AS TotalRating,COUNT(r.set_id) AS RatingCount,
                        MIN(r.rating) AS MinRating, MAX(r.rating) AS MaxRating, STDEV(r.rating) AS StdDeviation
                        FROM Planner.stsetrating AS r LEFT JOIN employee.STEMP AS e ON e.emp_id = r.emp_id
                        WHERE r.emp_id IS NOT NULL and (e.owner =@owner_id OR @owner_id = 0)
                        AND r.activity_date BETWEEN @FromDate AND DATEADD(DAY,1,@ToDate)
                        GROUP BY e.emp_id";
                using (SqlConnection oCon = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand oCmd = new SqlCommand(sql, oCon))
                    {
                        oCmd.Parameters.AddWithValue("@owner_id", Id);
                        // fromDate and toDate are passed with their time of day, unlike the
                        // revenue report, which uses .Date.
                        oCmd.Parameters.AddWithValue("@FromDate", fromDate);
                        oCmd.Parameters.AddWithValue("@ToDate", toDate);
                        oCon.Open();
                        using (SqlDataAdapter da = new SqlDataAdapter(oCmd))
                        {
                            da.Fill(dt);
                        }
                    }
                }

                var result = new List<Dictionary<string, object?>>();

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        var dict = dt.Columns.Cast<DataColumn>()
                            .ToDictionary(col => col.ColumnName, col => row[col]);

                        result.Add(dict);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetEmployeeRating", "");
                return null;
            }
        }

        /// <summary>
        /// Gives the same rating statistics as GetEmployeeRating but grouped per activity set, with
        /// ActivityName holding the set_id value.
        /// </summary>
        public List<Dictionary<string, object?>>? GetEmployeeActivityTypeRating(DateTime fromDate, DateTime toDate)
        {
            try
            {
                DataTable dt = new DataTable();
                // The inner join to Planner.stset makes COUNT(s.set_id) equal to COUNT(r.set_id),
                // so AverageRating is again the mean rating; the owner filter uses the set's
                // owner_Id.
                string sql =
                    @"
                        SELECT s.set_id as ActivityName, (SUM(r.rating) / (COUNT(s.set_id) * 4.0)) * 4 AS AverageRating,SUM(r.rating) AS TotalRating,COUNT(r.set_id) AS RatingCount,
                        MIN(r.rating) AS MinRating, MAX(r.rating) AS MaxRating, STDEV(r.rating) AS StdDeviation
                        FROM Planner.stsetrating AS r JOIN Planner.stset AS s ON s.set_id = r.set_id
                        WHERE (s.owner_Id =@owner_id OR @owner_id = 0)
                        AND r.activity_date BETWEEN @FromDate AND DATEADD(DAY,1,@ToDate)
                        GROUP BY s.set_id;";
                using (SqlConnection oCon = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand oCmd = new SqlCommand(sql, oCon))
                    {
                        oCmd.Parameters.AddWithValue("@owner_id", Id);
                        oCmd.Parameters.AddWithValue("@FromDate", fromDate);
                        oCmd.Parameters.AddWithValue("@ToDate", toDate);
                        oCon.Open();
                        using (SqlDataAdapter da = new SqlDataAdapter(oCmd))
                        {
                            da.Fill(dt);
                        }
                    }
                }

                var result = new List<Dictionary<string, object?>>();

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        var dict = dt.Columns.Cast<DataColumn>()
                            .ToDictionary(col => col.ColumnName, col => row[col]);

                        result.Add(dict);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetEmployeeActivityTypeRating", "");
                return null;
            }
        }

        /// <summary>
        /// Returns a string, not a list: indented JSON with the whole table under a data property,
        /// one row per activity set and employee pair, over all dates.
        /// </summary>
        public object? GetPerEmployeePerActivityTypeRating()
        {
            try
            {
                DataTable dt = new DataTable();
                string sql =
                    @" 
                        SELECT 
                        MAX(CONCAT(e.name, ' ', e.firstname)) AS employee_name,
                        er.set_id,
                        (SUM(er.rating) / (COUNT(s.set_id) * 4.0)) * 4 AS avg_rating,
                        SUM(er.rating) as rating ,
                        COUNT(s.set_id) as count      
                        FROM 
                        employee.STEMP e
                        JOIN 
                        Planner.stsetrating er ON e.emp_id = er.emp_id
                        JOIN 
                        Planner.stset AS s ON s.set_id = er.set_id
                        WHERE s.owner_Id =@owner_id OR @owner_id = 0 GROUP BY er.set_id, e.emp_id;";
                using (SqlConnection oCon = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand oCmd = new SqlCommand(sql, oCon))
                    {
                        oCmd.Parameters.AddWithValue("@owner_id", Id);
                        oCon.Open();
                        using (SqlDataAdapter da = new SqlDataAdapter(oCmd))
                        {
                            da.Fill(dt);
                        }

                    }

                    // Json.NET writes the filled DataTable as an array of row objects keyed by
                    // column name.
                    return JsonConvert.SerializeObject(new { data = dt }, Formatting.Indented);
                }

            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetPerEmployeePerActivityTypeRating", "");
                return null;
            }
        }

        /// <summary>
        /// Returns one row per employee and activity set pair rated in the window, with the mean
        /// rating and the number of ratings.
        /// </summary>
        public List<Dictionary<string, object?>>? GetCoachActivityHeatmapData(DateTime fromDate, DateTime toDate)
        {
            try
            {
                DataTable dt = new DataTable();
                // MAX(s.set_id) returns the grouped set_id, since er.set_id is in GROUP BY and the
                // join makes the two equal. The window is the same as in the other rating queries,
                // including the extra day added to @ToDate.
                string sql =
                    @"
                        SELECT
                        MAX(CONCAT(e.name, ' ', e.firstname)) AS EmployeeName,
                        MAX(s.set_id) AS ActivityName,
                        (SUM(er.rating) / (COUNT(er.set_id) * 4.0)) * 4 AS AverageRating,
                        COUNT(er.set_id) AS RatingCount
                        FROM employee.STEMP e
                        JOIN Planner.stsetrating er ON e.emp_id = er.emp_id
                        JOIN Planner.stset AS s ON s.set_id = er.set_id
                        WHERE (s.owner_Id = @owner_id OR @owner_id = 0)
                        AND er.activity_date BETWEEN @FromDate AND DATEADD(DAY,1,@ToDate)
                        GROUP BY er.set_id, e.emp_id;";
                using (SqlConnection oCon = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    using (SqlCommand oCmd = new SqlCommand(sql, oCon))
                    {
                        oCmd.Parameters.AddWithValue("@owner_id", Id);
                        oCmd.Parameters.AddWithValue("@FromDate", fromDate);
                        oCmd.Parameters.AddWithValue("@ToDate", toDate);
                        oCon.Open();
                        using (SqlDataAdapter da = new SqlDataAdapter(oCmd))
                        {
                            da.Fill(dt);
                        }
                    }
                }

                // Rows are converted to dictionaries as in the other reports: an empty list when
                // nothing matched, and null after a logged exception.
                var result = new List<Dictionary<string, object?>>();

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        var dict = dt.Columns.Cast<DataColumn>()
                            .ToDictionary(col => col.ColumnName, col => row[col]);

                        result.Add(dict);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetCoachActivityHeatmapData", "");
                return null;
            }
        }
    }

}
