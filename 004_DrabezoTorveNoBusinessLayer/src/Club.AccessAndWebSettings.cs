/*
 * Decides whether the club is open right now from its holiday flag and its weekly access schedule,
 * reads member web-visibility flags from one stored digit string, and builds report data: invoices
 * from a remote API, member counts by age bucket and gender, and top-selling items from a direct
 * SQL query. HasAccess first calls HasAccessToday and then checks each schedule row that applies
 * today against the time of day in Now. It returns the default ReturnModel on every open path, and
 * a translated message with a return code otherwise. Every visibility flag reads one character of
 * MemberInfoWebSettings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Azure.Core;
using System.Dynamic;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// Checks run in a fixed order: holiday, then an empty schedule (open), then no row for
        /// today's weekday, then the time windows of the rows that apply today. The first row whose
        /// window contains the current time returns open. If no row does, the times collected along
        /// the way form the closed message.
        /// </summary>
        public ReturnModel HasAccess(string langId)
        {
            if (IsClubHoliday)
            {
                return new ReturnModel(Translate("msgClubClosedHoliday", langId), ReturnCodes.ClubClosedHoliday);
            }
            List<ClubAccess> opensOnDday = AccessList();
            if (opensOnDday.Count == 0)
            {
                return new ReturnModel();
            }

            if (!HasAccessToday())
            {
                return new ReturnModel(Translate("msgClubNottodayaccess", langId), ReturnCodes.ClubClosedNotToday);
            }

            string fromTime = string.Empty;
            string toTime = string.Empty;
            TimeSpan? minFrom = null, minTo = null, maxFrom = null, maxTo = null;
            int c = 0;
            foreach (ClubAccess access in opensOnDday)
            {

                // Matches a row to today's weekday: Weekdays covers Monday to Friday and Weekend
                // covers Saturday and Sunday. HasAccessToday repeats the same test, so a new
                // DayType must be added to both.
                if (access.DayOfWeek == DayType.AllDays
                   || (access.DayOfWeek == DayType.Weekdays && (Now.Date.DayOfWeek == DayOfWeek.Monday || Now.Date.DayOfWeek == DayOfWeek.Tuesday || Now.Date.DayOfWeek == DayOfWeek.Wednesday || Now.Date.DayOfWeek == DayOfWeek.Thursday || Now.Date.DayOfWeek == DayOfWeek.Friday))
                   || (access.DayOfWeek == DayType.Weekend && (Now.Date.DayOfWeek == DayOfWeek.Saturday || Now.Date.DayOfWeek == DayOfWeek.Sunday))
                   || (access.DayOfWeek == DayType.Monday && Now.Date.DayOfWeek == DayOfWeek.Monday)
                   || (access.DayOfWeek == DayType.Tuesday && Now.Date.DayOfWeek == DayOfWeek.Tuesday)
                   || (access.DayOfWeek == DayType.Wednessday && Now.Date.DayOfWeek == DayOfWeek.Wednesday)
                   || (access.DayOfWeek == DayType.Thursday && Now.Date.DayOfWeek == DayOfWeek.Thursday)
                   || (access.DayOfWeek == DayType.Friday && Now.Date.DayOfWeek == DayOfWeek.Friday)
                   || (access.DayOfWeek == DayType.Saturday && Now.Date.DayOfWeek == DayOfWeek.Saturday)
                   || (access.DayOfWeek == DayType.Sunday && Now.Date.DayOfWeek == DayOfWeek.Sunday))
                {
                    // c counts the rows that apply today. Only the first two, in list order, fill
                    // the min and max slots; a third or later row changes only fromTime and
                    // toTime.
                    c++;
                    // Cleared for each row, so when a single row applies, the message shows only
                    // that row's times.
                    fromTime = string.Empty;
                    toTime = string.Empty;
                    // A row with neither a start nor an end time means open all day.
                    if (!access.StartTime.HasValue && !access.EndTime.HasValue)
                    {
                        return new ReturnModel();
                    }

                    if (access.StartTime.HasValue)
                    {
                        // The comparison is strict, so at exactly the start time (08:00:00 against
                        // a start of 08:00) this falls to the future-start branch and reports
                        // closed.
                        if (access.StartTime.Value < Now.TimeOfDay)
                        {
                            // Only hours and minutes are checked, so an end of 00:00 counts as
                            // open until midnight.
                            if (!access.EndTime.HasValue || (access.EndTime.Value.Hours == 0 && access.EndTime.Value.Minutes == 0))
                            {    // open till 00:00 or no end time
                                return new ReturnModel();
                            }
                            else
                            {
                                // open  -->starttime previous,end time still open
                                if (access.EndTime.HasValue && access.EndTime.Value > Now.TimeOfDay)
                                {
                                    // open always return
                                    return new ReturnModel();
                                }
                                else if (access.EndTime.HasValue)
                                {
                                    // The window already ended today. The "h\:mm" format drops the
                                    // leading zero of the hour, so 9:05 is shown as "9:05" and
                                    // 14:00 as "14:00".
                                    toTime = access.EndTime.Value.ToString("h\\:mm");
                                    if (c == 1)
                                    {
                                        minTo = access.EndTime;
                                    }
                                    else if (c == 2)
                                    {
                                        maxTo = access.EndTime;
                                    }
                                    if (access.StartTime.HasValue)
                                    {
                                        fromTime = access.StartTime.Value.ToString("h\\:mm");
                                        if (c == 1)
                                        {
                                            minFrom = access.StartTime;
                                        }
                                        else if (c == 2)
                                        {
                                            maxFrom = access.StartTime;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {   // starttime exist and is in future.
                            // Opening is still ahead today, so the club is closed and the message
                            // shows the window. Example: row 14:00–18:00 at 10:30 gives fromTime
                            // "14:00" and toTime "18:00".
                            fromTime = access.StartTime.Value.ToString("h\\:mm");
                            if (c == 1)
                            {
                                minFrom = access.StartTime;
                            }
                            else if (c == 2)
                            {
                                maxFrom = access.StartTime;
                            }
                            if (access.EndTime.HasValue)
                            {
                                toTime = access.EndTime.Value.ToString("h\\:mm");
                                if (c == 1)
                                {
                                    minTo = access.EndTime;
                                }
                                else if (c == 2)
                                {
                                    maxTo = access.EndTime;
                                }
                            }
                        }
                    }
                    else
                    {
                        // endtime  was set.
                        if (access.EndTime.HasValue)
                        {
                            // Only an end time is set here. An end other than 00:00 means the club
                            // was open from the start of the day until that end.
                            if (0 + access.EndTime.Value.Hours > 0 || access.EndTime.Value.Minutes > 0)

                            {

                                // Before the end time the club is still open.
                                if (access.EndTime.Value > Now.TimeOfDay)
                                {
                                    return new ReturnModel();
                                }
                                // After the end time the club is closed, and only the end time is
                                // available for the message.
                                toTime = access.EndTime.Value.ToString("h\\:mm");
                                if (c == 1)
                                {
                                    minTo = access.EndTime;
                                }
                                else if (c == 2)
                                {
                                    maxTo = access.EndTime;
                                }
                                if (access.StartTime.HasValue)
                                {
                                    fromTime = access.StartTime.Value.ToString("h\\:mm");
                                    if (c == 1)
                                    {
                                        minFrom = access.StartTime;
                                    }
                                    else if (c == 2)
                                    {
                                        maxFrom = access.StartTime;
                                    }

                                }
                            }

                        }
                        if (access.StartTime.HasValue)
                        {
                            fromTime = access.StartTime.Value.ToString("h\\:mm");
                            if (c == 1)
                            {
                                minFrom = access.StartTime;
                            }
                            else if (c == 2)
                            {
                                maxFrom = access.StartTime;
                            }
                            if (access.EndTime.HasValue)
                            {
                                toTime = access.EndTime.Value.ToString("h\\:mm");
                                if (c == 1)
                                {
                                    minTo = access.EndTime;
                                }
                                else if (c == 2)
                                {
                                    maxTo = access.EndTime;
                                }
                            }
                        }
                    }
                }
            }
            // With two or more rows for today, minFrom and minTo come from the first row and
            // maxFrom and maxTo from the second, by list order, not by value. Example: rows
            // 06:00–12:00 and 17:00–22:00. At 05:00 both starts lie ahead and the first is
            // earlier, so "6:00"–"12:00" is shown. At 14:00 the else branch shows "17:00"–"22:00".
            if (c >= 2)
            {
                fromTime = string.Empty;
                toTime = string.Empty;
                if (minFrom.HasValue && Now.TimeOfDay < minFrom.Value
                    && maxFrom.HasValue && Now.TimeOfDay < maxFrom.Value
                    && minFrom.Value < maxFrom.Value)
                {
                    fromTime = minFrom.Value.ToString("h\\:mm");
                    if (minTo.HasValue)
                    {
                        toTime = minTo.Value.ToString("h\\:mm");
                    }
                }
                else
                {
                    if (maxFrom.HasValue)
                    {
                        fromTime = maxFrom.Value.ToString("h\\:mm");
                    }
                    if (maxTo.HasValue)
                    {
                        toTime = maxTo.Value.ToString("h\\:mm");
                    }
                }
            }
            string result = string.Empty;
            // The message depends on which times are known: both give the range message, only a
            // start gives the "from" message, and only an end gives the "to" message. All three
            // carry ReturnCodes.Error.
            if (fromTime.Length > 0 && toTime.Length > 0)
            {
                result = Translate("msgClubClosedTime", langId, fromTime, toTime);
            }
            else if (fromTime.Length > 0)
            {
                result = Translate("msgClubNotInLimitedHoursFrom", langId, fromTime);
            }
            else if (toTime.Length > 0)
            {
                result = Translate("msgClubNotInLimitedHoursTo", langId, toTime);
            }
            if (result.Length > 0)
            {
                return new ReturnModel(result, ReturnCodes.Error);
            }
            // Reached when no time was recorded, for example when the applying rows had no usable
            // start or end.
            return new ReturnModel(Translate("msgNoAccessTo", langId, Description), ReturnCodes.ClubClosedNotInOpeningsHours);

        }
        /// <summary>
        /// Looks only at the day type and ignores times. An empty schedule counts as access every
        /// day, which is why HasAccess returns open before its own loop.
        /// </summary>
        public bool HasAccessToday()
        {

            List<ClubAccess> opensOnDday = AccessList();
            if (opensOnDday.Count == 0)
            {
                return true;
            }

            foreach (ClubAccess access in opensOnDday)
            {

                if (access.DayOfWeek == DayType.AllDays
                   || (access.DayOfWeek == DayType.Weekdays && (Now.Date.DayOfWeek == DayOfWeek.Monday || Now.Date.DayOfWeek == DayOfWeek.Tuesday || Now.Date.DayOfWeek == DayOfWeek.Wednesday || Now.Date.DayOfWeek == DayOfWeek.Thursday || Now.Date.DayOfWeek == DayOfWeek.Friday))
                   || (access.DayOfWeek == DayType.Weekend && (Now.Date.DayOfWeek == DayOfWeek.Saturday || Now.Date.DayOfWeek == DayOfWeek.Sunday))
                   || (access.DayOfWeek == DayType.Monday && Now.Date.DayOfWeek == DayOfWeek.Monday)
                   || (access.DayOfWeek == DayType.Tuesday && Now.Date.DayOfWeek == DayOfWeek.Tuesday)
                   || (access.DayOfWeek == DayType.Wednessday && Now.Date.DayOfWeek == DayOfWeek.Wednesday)
                   || (access.DayOfWeek == DayType.Thursday && Now.Date.DayOfWeek == DayOfWeek.Thursday)
                   || (access.DayOfWeek == DayType.Friday && Now.Date.DayOfWeek == DayOfWeek.Friday)
                   || (access.DayOfWeek == DayType.Saturday && Now.Date.DayOfWeek == DayOfWeek.Saturday)
                   || (access.DayOfWeek == DayType.Sunday && Now.Date.DayOfWeek == DayOfWeek.Sunday))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Thirteen zeros are appended so every Substring below (highest index 12) stays in range
        /// even when the stored value is short, empty or null. Concatenating null with a string
        /// gives just the zeros. Positions with no stored character therefore read as "0", meaning
        /// off.
        /// </summary>
        public string MemberInfoWebSettings
        {
            get
            {
                return GetParameterValue("web_show_memberinfo", Id) + "0000000000000";

            }
        }
        public bool HasShowWebMemberToOwnFullName
        {
            get
            {
                // Each flag is one character. Any character other than "0" turns it on; position 0
                // is full name.
                return MemberInfoWebSettings.Substring(0, 1) != "0";

            }
        }
        public bool HasShowWebMemberToOwnFullAddress
        {
            get
            {
                return MemberInfoWebSettings.Substring(1, 1) != "0";

            }
        }
        public bool HasShowWebMemberToOwnLastVisit
        {
            get
            {
                return MemberInfoWebSettings.Substring(3, 1) != "0";

            }
        }
        public bool HasShowWebMemberToOwnMobile
        {
            get
            {
                return MemberInfoWebSettings.Substring(4, 1) != "0";

            }
        }
        public bool HasShowWebMemberToOwnTelephone
        {
            get
            {
                return MemberInfoWebSettings.Substring(5, 1) != "0";

            }
        }

        public bool HasShowWebMemberToOwnCheckinStatus
        {
            get
            {
                return MemberInfoWebSettings.Substring(8, 1) != "0";

            }
        }
        public bool HasShowWebMemberToOwnDOB
        {
            get
            {
                return MemberInfoWebSettings.Substring(9, 1) != "0";

            }
        }
        public bool HasShowWebMemberToOwnCountVisits
        {
            get
            {
                // The visit count is also shown when the separate override parameter is exactly
                // "1", whatever position 11 holds.
                return MemberInfoWebSettings.Substring(11, 1) != "0" || GetParameterValue("overrule_show_member_visit_count", Id) == "1";

            }
        }
        public bool HasShowWebMemberToOwnSubscriptions
        {
            get
            {
                return MemberInfoWebSettings.Substring(12, 1) != "0";

            }
        }

        /// <summary>
        /// afrom is added to today's year, so -1 asks for invoices from one year ago up to today.
        /// The query passes ClubMemberId as the club, not Id.
        /// </summary>
        public ReturnModel GetBilling(Employee employee, int afrom)
        {
            try
            {
                ReturnModel r = new ReturnModel();
                string baseUrl = ConnectedUser.GetGenapiUrl();

                // The "/" in "yyyy/MM/dd" is the current culture's date separator, so the text
                // sent depends on that culture.
                string upsertUrl = "/api/administration/GetInvoices?clubid=" + ClubMemberId + "&aFrom=" + System.DateTime.Today.AddYears(afrom).ToString("yyyy/MM/dd") + "&aTo=" + System.DateTime.Today.ToString("yyyy/MM/dd");
                var request = new Dictionary<string, string>();
                HttpClientHelper client = new HttpClientHelper(new HttpClient(), baseUrl);
                // Identity headers and the origin domain go into one dictionary, which is applied
                // to the client after the JSON header.
                ConnectedUser.AddGenapiClubIdentity(request);
                request.Add("X-Origin-Domain", ConnectedUser.ApplicationName);

                client.AddApplicationJsonHeader();
                client.AddHeader(request);
                // Waits for the async call synchronously. A failure raised through .Result arrives
                // wrapped in AggregateException and is caught below.
                HttpResponseMessage response = Task.Run(async () => await client.Get(upsertUrl)).Result;
                string result = response.Content.ReadAsStringAsync().Result;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Only status 200 passes the raw response body on as the message. Any other
                    // status, including another 2xx, returns a generic error text.
                    r.Message = result;
                    r.ReturnCode = ReturnCodes.Success;
                }
                else
                {
                    r.Message = "API call failed.";
                    r.ReturnCode = ReturnCodes.Error;
                }
                return r;
            }
            catch (Exception e)
            {
                // Exceptions come back as an error ReturnModel with the exception message rather
                // than being thrown.
                return new ReturnModel() { Message = e.Message, ReturnCode = ReturnCodes.Error };
            }
        }

        public object GetMemberSegmentationAnalyticData()
        {
            var labels = new List<string>();
            var bucketStarts = new List<string>();
            var bucketEnds = new List<string>();
            List<int> female = new List<int>();
            List<int> male = new List<int>();

            // Start and End give the birth-date range for each age range, counted back from today.
            // MinAge and MaxAge are what the counting uses. Example: 18-25 covers births from
            // today minus 26 years plus a day to today minus 18 years. A person whose 18th
            // birthday is today is born on that End date, which lies one day before the Start of
            // "<18", so the ranges do not overlap. "65+" is capped at 120 years.
            var ageBuckets = new (string Label, int MinAge, int MaxAge, DateTime Start, DateTime End)[]
            {
                ("<18", 0,17,DateTime.Today.AddYears(-18).AddDays(1),DateTime.Today),
                ("18-25",18,25,DateTime.Today.AddYears(-26).AddDays(1),DateTime.Today.AddYears(-18)),
                ("26-35",26,35,DateTime.Today.AddYears(-36).AddDays(1),DateTime.Today.AddYears(-26)),
                ("36-45",36,45,DateTime.Today.AddYears(-46).AddDays(1),DateTime.Today.AddYears(-36)),
                ("46-55",46,55,DateTime.Today.AddYears(-56).AddDays(1),DateTime.Today.AddYears(-46)),
                ("56-64",56,64,DateTime.Today.AddYears(-65).AddDays(1),DateTime.Today.AddYears(-56)),
                ("65+",65,120,DateTime.Today.AddYears(-120),DateTime.Today.AddYears(-65))
            };
            // Loaded once and reused for every bucket and both genders.
            var stmemberagegroupdatatable = ActiveMembersByGenderAge();
            foreach (var b in ageBuckets)
            {
                labels.Add(b.Label);
                bucketStarts.Add(b.Start.ToString("yyyy-MM-dd"));
                bucketEnds.Add(b.End.ToString("yyyy-MM-dd"));
                // Gender code 0 is counted as female and 1 as male. These are the same codes and
                // titles GetActiveMembersByGenderAnalyticData uses.
                female.Add(CountAgeGroup(stmemberagegroupdatatable, 0, b.MinAge, b.MaxAge));
                male.Add(CountAgeGroup(stmemberagegroupdatatable, 1, b.MinAge, b.MaxAge));
            }

            // The result holds parallel lists, one entry per bucket in the same order, so index i
            // of labels, male, female, bucketStart and bucketEnd all describe the same bucket.
            dynamic result = CommonHelper.GetExpandoObject("labels", labels);
            CommonHelper.bindExpandoPropertyByType(result, "male", male);
            CommonHelper.bindExpandoPropertyByType(result, "female", female);
            CommonHelper.bindExpandoPropertyByType(result, "bucketStart", bucketStarts);
            CommonHelper.bindExpandoPropertyByType(result, "bucketEnd", bucketEnds);
            return result;
        }


        /// <summary>
        /// Returns one entry per gender code: 0, 1, -1 (unknown) and 2 (others). Each count comes
        /// from the same adapter call with a different code. The counts are evaluated while the
        /// list is built, before the adapter is disposed.
        /// </summary>
        public object GetActiveMembersByGenderAnalyticData(string languageId)
        {
            using (var ad = TableAdapters.MemberTableAdapter)
                return new List<dynamic>
                {
                    new
                    {
                        // In each anonymous object, Id = 0 names the entry's own property. The Id
                        // passed to the count call is the club's Id.
                        Count = (int?)ad.CountActiveMaleMembers(0, Id),
                        Title = Translate("CHKFEMALE", languageId),
                        Id = 0
                    },
                    new
                    {
                        Count = (int?)ad.CountActiveMaleMembers(1, Id),
                        Title = Translate("CHKMALE", languageId),
                        Id = 1
                    },
                    new
                    {
                        Count = (int?)ad.CountActiveMaleMembers(-1, Id),
                        Title = Translate("LBLUNKNOWN", languageId),
                        Id = -1
                    },
                    new
                    {
                        Count = (int?)ad.CountActiveMaleMembers(2, Id),
                        Title = Translate("LBLOTHERS", languageId),
                        Id = 2
                    }
                };
        }

        /// <summary>
        /// Ranks items by units sold, then revenue. Only POS lines flagged as revenue are counted,
        /// a null quantity counts as 1, and rows are grouped by item name with the highest SKU
        /// kept. The upper bound is toDate plus one day, so a toDate at midnight takes in every
        /// sale on that day and any sale at exactly midnight after it.
        /// </summary>
        public System.Data.DataTable GetTopProducts(DateTime fromDate, DateTime toDate, bool includeMemberships = false)
        {
            var table = new System.Data.DataTable();

            // Build SQL. Owner 0 means all active clubs (federation scope).
            var sql = @"
            SELECT item_name, MAX(sku) AS sku, SUM(units) AS UnitsSold, SUM(amount) AS Revenue
            FROM (
                SELECT mp.item_name AS item_name, pi.SHORTCODE AS sku,
                       CAST(ISNULL(mp.quantity,1) AS int) AS units, mp.amount AS amount
                FROM Member.STMEMBERPOS mp
                LEFT JOIN Pos.STPOSITEM pi ON pi.item_id = mp.item_id
                WHERE mp.created_on BETWEEN @FromDate AND DATEADD(DAY,1,@ToDate)
                  AND (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.revenue = 1";

            // When memberships are added separately, POS lines with a nonzero subscription pay
            // sequence are dropped here. Each of those periods is instead counted once in the
            // second query.
            if (includeMemberships)
            {
                sql += @"
                  AND ISNULL(mp.sub_pay_sequence, 0) = 0";
            }


            // Adds one unit per distinct member, subscription and period for subscription types 1,
            // 2 and 3. The amount is the largest net value found for that period (amount plus pro
            // rata plus options minus discount). Here sub_begin is compared with the plain dates,
            // without the extra day.
            if (includeMemberships)
            {
                sql += @"
                UNION ALL
                SELECT s.description AS item_name, NULL AS sku, 1 AS units, d.amount AS amount
                FROM (
                    SELECT mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end,
                           MAX(mp.amount + ISNULL(mp.pro_rata,0) + ISNULL(mp.options_amount,0) - ISNULL(mp.action_discount,0)) AS amount
                    FROM Member.STMEMBERPAY mp
                    WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                      AND mp.sub_begin >= @FromDate AND mp.sub_begin <= @ToDate
                      AND mp.deleted IS NULL
                    GROUP BY mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end
                ) d
                JOIN Member.STSUB s ON s.sub_id = d.sub_id
                WHERE s.sub_type IN (1,2,3)";
            }

            // Closes the combined derived table and ranks it. Ties on units are broken by revenue.
            sql += @"
            ) x
            GROUP BY item_name
            ORDER BY UnitsSold DESC, Revenue DESC;";

            using (var conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);
                // The club's Id fills @OwnerId. A value of 0 widens both queries to every active
                // owner.
                cmd.Parameters.AddWithValue("@OwnerId", Id);

                using (var sqlAdapter = new SqlDataAdapter(cmd))
                {
                    // Fill opens the closed connection itself and closes it again when done.
                    sqlAdapter.Fill(table);
                    return table;
                }
            }
        }



    }
}
