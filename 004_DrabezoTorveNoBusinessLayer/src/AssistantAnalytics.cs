using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Read-only figures for the in-app assistant tools, each answered from the club's own tables
    /// with its values passed as parameters.
    /// </summary>
    public class AssistantAnalytics : BusinessObject
    {
        public AssistantAnalytics(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// The club the member belongs to; 0 when no member has that id.
        /// </summary>
        public int GetMemberOwner(int aMemberId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT ISNULL(owner, 0) FROM Member.STMEMBER WHERE member_id = @member_id", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                object lValue = lCommand.ExecuteScalar();
                return lValue == null || lValue == DBNull.Value ? 0 : Convert.ToInt32(lValue);
            }
        }

        /// <summary>
        /// Members of the clubs whose birthday (month and day) falls from aFrom to aTo, in date
        /// order, at most aMax rows; birth dates that are empty, before 1901 or less than a year
        /// before aNow are counted apart.
        /// </summary>
        public BirthdayResult GetBirthdays(List<int> aClubIds, DateTime aNow, DateTime aFrom, DateTime aTo, bool aActiveOnly, int aMax)
        {
            BirthdayResult rResult = new BirthdayResult { ClubIds = aClubIds.ToList(), From = aFrom.Date, To = aTo.Date };
            if (aClubIds.Count == 0) return rResult;

            List<string> lNames = aClubIds.Select((c, i) => "@club" + i).ToList();
            string lSql = @"
SELECT m.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), m.birthday, ISNULL(m.owner, 0),
       CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = m.member_id AND p.deleted IS NULL
                         AND (p.sub_begin IS NULL OR p.sub_begin <= @now) AND (p.sub_end IS NULL OR p.sub_end >= @now)) THEN 1 ELSE 0 END
FROM Member.STMEMBER m
WHERE m.owner IN (" + string.Join(", ", lNames) + ")";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@now", aNow.Date);
                for (int i = 0; i < aClubIds.Count; i++)
                    lCommand.Parameters.AddWithValue(lNames[i], aClubIds[i]);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        bool lActive = lReader.GetInt32(4) == 1;
                        if (aActiveOnly && !lActive) continue;
                        if (lReader.IsDBNull(2))
                        {
                            rResult.WithoutBirthDate++;
                            continue;
                        }
                        DateTime lBorn = lReader.GetDateTime(2).Date;
                        if (lBorn.Year <= 1900 || lBorn > aNow.Date.AddYears(-1))
                        {
                            rResult.WithoutBirthDate++;
                            continue;
                        }
                        DateTime? lDay = BirthdayWithin(lBorn, aFrom.Date, aTo.Date);
                        if (!lDay.HasValue) continue;

                        rResult.Rows.Add(new BirthdayRow
                        {
                            MemberId = lReader.GetInt32(0),
                            FullName = lReader.GetString(1),
                            BirthDate = lBorn,
                            Birthday = lDay.Value,
                            TurnsAge = lDay.Value.Year - lBorn.Year,
                            ActiveSubscription = lActive,
                            ClubId = lReader.GetInt32(3),
                            ClubName = ClubName(lReader.GetInt32(3))
                        });
                    }
                }
            }
            rResult.Total = rResult.Rows.Count;
            rResult.Rows = rResult.Rows.OrderBy(r => r.Birthday).ThenBy(r => r.FullName).Take(aMax).ToList();
            return rResult;
        }

        // the first birthday from aFrom to aTo, a 29 February falling on 28 February in other years
        private static DateTime? BirthdayWithin(DateTime aBorn, DateTime aFrom, DateTime aTo)
        {
            for (int lYear = aFrom.Year; lYear <= aTo.Year; lYear++)
            {
                int lDayOfMonth = Math.Min(aBorn.Day, DateTime.DaysInMonth(lYear, aBorn.Month));
                DateTime lDay = new DateTime(lYear, aBorn.Month, lDayOfMonth);
                if (lDay >= aFrom && lDay <= aTo) return lDay;
            }
            return null;
        }

        private string ClubName(int aClubId)
        {
            Club lClub = ConnectedUser.Clubs?.FindByClubId(aClubId);
            return lClub != null && !string.IsNullOrWhiteSpace(lClub.Description) ? lClub.Description.Trim() : "club " + aClubId;
        }

        /// <summary>
        /// Cancelled reservations of the last aDays days per reason, most frequent first, as
        /// "reason: count" lines; aUnset counts those cancelled without a reason.
        /// </summary>
        public List<string> GetCancellationReasons(int aClubId, int aDays, out int aUnset)
        {
            List<string> rLines = new List<string>();
            aUnset = 0;
            const string lSql = @"
SELECT NULLIF(LTRIM(RTRIM(ISNULL(ms.cancel_reason, ct.description))), ''), COUNT(*)
FROM Member.STMEMBERSET ms
LEFT JOIN Planner.STCANCELTYPE ct ON ct.cancel_type_id = ms.cancel_reason_id
WHERE ms.owner_id = @owner_id AND ms.cancelled = 1 AND ms.cancelled_on >= @since
GROUP BY NULLIF(LTRIM(RTRIM(ISNULL(ms.cancel_reason, ct.description))), '')
ORDER BY COUNT(*) DESC";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-aDays));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        int lCount = lReader.GetInt32(1);
                        if (lReader.IsDBNull(0))
                            aUnset += lCount;
                        else
                            rLines.Add(lReader.GetString(0) + ": " + lCount);
                    }
                }
            }
            return rLines;
        }

        /// <summary>
        /// The planned (not cancelled) sessions of the club from aFrom to aTo inclusive, with the
        /// places reserved and marked present; aActivity filters on the name, aWeekday (0 monday
        /// .. 6 sunday) on the day.
        /// </summary>
        public ClassReservationsResult GetClassReservations(int aClubId, string aActivity, DateTime aFrom, DateTime aTo, int? aWeekday)
        {
            ClassReservationsResult rResult = new ClassReservationsResult { From = aFrom.Date, To = aTo.Date };
            const string lSql = @"
SELECT c.cal_id, c.start_date, ISNULL(NULLIF(c.description, ''), ISNULL(c.cal_description, '')), ISNULL(c.max_items, 0),
       ISNULL(SUM(CASE WHEN ms.cancelled = 0 THEN ISNULL(ms.quantity, 1) END), 0),
       ISNULL(SUM(CASE WHEN ms.cancelled = 0 AND ms.present = 1 THEN ISNULL(ms.quantity, 1) END), 0)
FROM Planner.STCALENDAR c
LEFT JOIN Member.STMEMBERSET ms ON ms.cal_id = c.cal_id
WHERE c.owner_id = @owner_id AND c.cancelled = 0 AND c.start_date >= @from AND c.start_date < @to
  AND (@activity = '' OR c.description LIKE @like OR c.cal_description LIKE @like)
GROUP BY c.cal_id, c.start_date, c.description, c.cal_description, c.max_items
ORDER BY c.start_date";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@from", aFrom.Date);
                lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
                lCommand.Parameters.AddWithValue("@activity", aActivity ?? "");
                lCommand.Parameters.AddWithValue("@like", "%" + (aActivity ?? "") + "%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        DateTime lStart = lReader.GetDateTime(1);
                        // DayOfWeek counts from sunday; the weekday asked for counts from monday.
                        if (aWeekday.HasValue && ((int)lStart.DayOfWeek + 6) % 7 != aWeekday.Value) continue;
                        rResult.Sessions.Add(new ClassSessionRow
                        {
                            CalendarItemId = lReader.GetInt32(0),
                            Start = lStart,
                            Activity = lReader.GetString(2).Trim(),
                            Capacity = lReader.GetInt32(3),
                            Reserved = lReader.GetInt32(4),
                            Present = lReader.GetInt32(5)
                        });
                    }
                }
            }
            return rResult;
        }
        /// <summary>
        /// Bookings (not cancelled) on sessions of the last aDays days that already ran, and those
        /// not marked present; members with two or more no-shows and the five activities with the
        /// highest rate (at least five bookings) are listed.
        /// </summary>
        public NoShowResult GetNoShows(int aClubId, int aDays)
        {
            NoShowResult rResult = new NoShowResult { PeriodLabel = "last " + aDays + " days" };
            const string lSql = @"
SELECT ms.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))),
       ISNULL(NULLIF(c.description, ''), ISNULL(c.cal_description, '')), ms.present
FROM Member.STMEMBERSET ms
JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
LEFT JOIN Member.STMEMBER m ON m.member_id = ms.member_id
WHERE c.owner_id = @owner_id AND c.cancelled = 0 AND ms.cancelled = 0 AND c.start_date >= @since AND c.start_date < @now";
            var lRows = new List<(int MemberId, string Name, string Activity, bool Present)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-aDays));
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lRows.Add((lReader.IsDBNull(0) ? 0 : lReader.GetInt32(0), lReader.IsDBNull(1) ? "" : lReader.GetString(1), lReader.GetString(2).Trim(), lReader.GetBoolean(3)));
                }
            }
            rResult.Reservations = lRows.Count;
            rResult.NoShows = lRows.Count(r => !r.Present);
            rResult.RepeatOffenders = lRows.Where(r => !r.Present && r.MemberId > 0).GroupBy(r => new { r.MemberId, r.Name })
                .Where(g => g.Count() >= 2).OrderByDescending(g => g.Count()).Take(10)
                .Select(g => g.Key.Name + " (member_id " + g.Key.MemberId + "): " + g.Count() + " no-shows").ToList();
            rResult.WorstClasses = lRows.GroupBy(r => r.Activity).Where(g => g.Count() >= 5)
                .Select(g => new { g.Key, Total = g.Count(), Missed = g.Count(r => !r.Present) })
                .Where(g => g.Missed > 0).OrderByDescending(g => g.Missed * 1.0 / g.Total).Take(5)
                .Select(g => g.Key + ": " + g.Missed + " of " + g.Total + " (" + (g.Missed * 100.0 / g.Total).ToString("0.0") + "%)").ToList();
            return rResult;
        }

        /// <summary>
        /// Waiting-list entries on the club's sessions of the last aWeeks weeks per activity, most
        /// waiting first.
        /// </summary>
        public WaitlistResult GetWaitlistPressure(int aClubId, int aWeeks)
        {
            WaitlistResult rResult = new WaitlistResult { WindowWeeks = aWeeks };
            const string lSql = @"
SELECT ISNULL(NULLIF(c.description, ''), ISNULL(c.cal_description, '')), SUM(ISNULL(w.quantity, 1)), COUNT(DISTINCT c.cal_id)
FROM Member.STMEMBERSETWAIT w
JOIN Planner.STCALENDAR c ON c.cal_id = w.cal_id
WHERE c.owner_id = @owner_id AND c.start_date >= @since AND c.start_date < @until
GROUP BY ISNULL(NULLIF(c.description, ''), ISNULL(c.cal_description, ''))
ORDER BY SUM(ISNULL(w.quantity, 1)) DESC";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-7 * aWeeks));
                lCommand.Parameters.AddWithValue("@until", ConnectedUser.Today.AddDays(1));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        int lWaiting = lReader.GetInt32(1);
                        rResult.TotalWaiting += lWaiting;
                        rResult.Classes.Add(lReader.GetString(0).Trim() + ": " + lWaiting + " waiting over " + lReader.GetInt32(2) + " session(s)");
                    }
                }
            }
            return rResult;
        }

        /// <summary>
        /// The subscription types the club has sold, most sold first, as "name — n sold" lines;
        /// aFilter keeps the names that contain it.
        /// </summary>
        public List<string> GetSubscriptionTypes(int aClubId, string aFilter, int aMax)
        {
            List<string> rLines = new List<string>();
            const string lSql = @"
SELECT TOP (@max) s.description, COUNT(*), COUNT(DISTINCT p.member_id)
FROM Member.STMEMBERPAY p
JOIN Member.STSUB s ON s.sub_id = p.sub_id
WHERE p.owner_id = @owner_id AND p.deleted IS NULL AND (@filter = '' OR s.description LIKE @like)
GROUP BY s.description
ORDER BY COUNT(*) DESC";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@max", aMax);
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@filter", aFilter ?? "");
                lCommand.Parameters.AddWithValue("@like", "%" + (aFilter ?? "") + "%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        rLines.Add("\"" + (lReader.IsDBNull(0) ? "" : lReader.GetString(0).Trim()) + "\" — " + lReader.GetInt32(1) + " sold to " + lReader.GetInt32(2) + " member(s)");
                }
            }
            return rLines;
        }
        /// <summary>
        /// Active exercises of the club (and those shared by all clubs, owner 0), filtered on a
        /// muscle and a material name and on the highest level, as one line each with the level,
        /// muscles and material.
        /// </summary>
        public List<string> GetExerciseLibrary(int aClubId, string aMuscle, string aMaterial, int aMaxLevel, int aMax)
        {
            List<string> rLines = new List<string>();
            const string lSql = @"
SELECT TOP (@max) e.exercise_id, ISNULL(e.description, ''), e.level,
       ISNULL(STUFF((SELECT ', ' + mu.description FROM Fitness.STEXERCISEMUSCLE em JOIN Fitness.STMUSCLE mu ON mu.muscle_id = em.muscle_id
                     WHERE em.exercise_id = e.exercise_id FOR XML PATH('')), 1, 2, ''), ''),
       ISNULL(STUFF((SELECT ', ' + ma.description FROM Fitness.STEXERCISEMATERIAL emt JOIN Fitness.STMATERIAL ma ON ma.material_id = emt.material_id
                     WHERE emt.exercise_id = e.exercise_id FOR XML PATH('')), 1, 2, ''), '')
FROM Fitness.STEXERCISE e
WHERE e.active = 1 AND ISNULL(e.owner_id, 0) IN (0, @owner_id)
  AND (@max_level <= 0 OR ISNULL(e.level, 0) <= @max_level)
  AND (@muscle = '' OR EXISTS (SELECT 1 FROM Fitness.STEXERCISEMUSCLE em JOIN Fitness.STMUSCLE mu ON mu.muscle_id = em.muscle_id
                              WHERE em.exercise_id = e.exercise_id AND mu.description LIKE @muscle_like))
  AND (@material = '' OR EXISTS (SELECT 1 FROM Fitness.STEXERCISEMATERIAL emt JOIN Fitness.STMATERIAL ma ON ma.material_id = emt.material_id
                                WHERE emt.exercise_id = e.exercise_id AND ma.description LIKE @material_like))
ORDER BY e.description";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@max", aMax);
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@max_level", aMaxLevel);
                lCommand.Parameters.AddWithValue("@muscle", aMuscle ?? "");
                lCommand.Parameters.AddWithValue("@muscle_like", "%" + (aMuscle ?? "") + "%");
                lCommand.Parameters.AddWithValue("@material", aMaterial ?? "");
                lCommand.Parameters.AddWithValue("@material_like", "%" + (aMaterial ?? "") + "%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        string lLine = lReader.GetString(1).Trim() + " [exercise_id " + lReader.GetInt32(0) + "]";
                        if (!lReader.IsDBNull(2)) lLine += ", level " + lReader.GetInt32(2);
                        if (lReader.GetString(3).Length > 0) lLine += ", muscles: " + lReader.GetString(3);
                        if (lReader.GetString(4).Length > 0) lLine += ", material: " + lReader.GetString(4);
                        rLines.Add(lLine);
                    }
                }
            }
            return rLines;
        }
        /// <summary>
        /// Per subscription type either what was sold from aFrom to aTo (aSold) or who held a valid
        /// subscription on aAsOf; the aMax largest types are listed and the rest summed.
        /// </summary>
        public SubscriptionMixResult GetSubscriptionMix(int aClubId, bool aSold, DateTime aAsOf, DateTime aFrom, DateTime aTo, int aMax)
        {
            SubscriptionMixResult rResult = new SubscriptionMixResult
            {
                Sold = aSold,
                PeriodLabel = aSold ? aFrom.ToString("yyyy-MM-dd") + " and " + aTo.ToString("yyyy-MM-dd") : aAsOf.ToString("yyyy-MM-dd")
            };
            string lWhere = aSold
                ? "p.created_on >= @from AND p.created_on < @to"
                : "(p.sub_begin IS NULL OR p.sub_begin < @as_of_next) AND (p.sub_end IS NULL OR p.sub_end >= @as_of)";
            string lSql = @"
SELECT ISNULL(s.description, ''), p.member_id
FROM Member.STMEMBERPAY p
JOIN Member.STSUB s ON s.sub_id = p.sub_id
WHERE p.owner_id = @owner_id AND p.deleted IS NULL AND " + lWhere;
            var lRows = new List<(string Name, int MemberId)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@from", aFrom.Date);
                lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
                lCommand.Parameters.AddWithValue("@as_of", aAsOf.Date);
                lCommand.Parameters.AddWithValue("@as_of_next", aAsOf.Date.AddDays(1));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lRows.Add((lReader.GetString(0).Trim(), lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1)));
                }
            }
            var lTypes = lRows.GroupBy(r => r.Name)
                .Select(g => new SubscriptionMixRow { Name = g.Key, Lines = g.Count(), Members = g.Select(r => r.MemberId).Distinct().Count() })
                .OrderByDescending(r => aSold ? r.Lines : r.Members).ThenBy(r => r.Name).ToList();
            rResult.Rows = lTypes.Take(aMax).ToList();
            List<string> lOther = lTypes.Skip(aMax).Select(r => r.Name).ToList();
            rResult.OtherTypes = lOther.Count;
            rResult.OtherLines = lRows.Count(r => lOther.Contains(r.Name));
            rResult.OtherMembers = lRows.Where(r => lOther.Contains(r.Name)).Select(r => r.MemberId).Distinct().Count();
            rResult.TotalLines = lRows.Count;
            rResult.TotalMembers = lRows.Select(r => r.MemberId).Distinct().Count();
            return rResult;
        }

        /// <summary>
        /// Monthly recurring revenue of the club today and at the start of each of the last
        /// aMonths months, oldest first: every paid subscription valid on that day counts its
        /// amount normalised to 30 days over its own period.
        /// </summary>
        public MrrResult GetMrr(int aClubId, int aMonths)
        {
            MrrResult rResult = new MrrResult();
            const string lSql = @"
SELECT p.member_id, p.amount, p.sub_begin, p.sub_end
FROM Member.STMEMBERPAY p
WHERE p.owner_id = @owner_id AND p.deleted IS NULL AND ISNULL(p.amount, 0) > 0";
            var lRows = new List<(int MemberId, decimal Monthly, DateTime? Begin, DateTime? End)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        DateTime? lBegin = lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2);
                        DateTime? lEnd = lReader.IsDBNull(3) ? (DateTime?)null : lReader.GetDateTime(3);
                        // the amount normalised to 30 days over the subscription's own period; one
                        // without both dates counts as a 30-day period
                        double lDays = lBegin.HasValue && lEnd.HasValue ? Math.Max(1, (lEnd.Value.Date - lBegin.Value.Date).TotalDays + 1) : 30;
                        lRows.Add((lReader.IsDBNull(0) ? 0 : lReader.GetInt32(0), lReader.GetDecimal(1) * 30 / (decimal)lDays, lBegin, lEnd));
                    }
                }
            }
            Func<DateTime, List<(int MemberId, decimal Monthly, DateTime? Begin, DateTime? End)>> lValidOn =
                d => lRows.Where(r => (!r.Begin.HasValue || r.Begin.Value.Date <= d) && (!r.End.HasValue || r.End.Value.Date >= d)).ToList();

            CultureInfo lCulture = CultureInfo.GetCultureInfo("nl-BE");
            var lToday = lValidOn(ConnectedUser.Today);
            rResult.Current = Math.Round(lToday.Sum(r => r.Monthly), 2);
            rResult.ActiveSubscriptions = lToday.Count;
            DateTime lMonthStart = new DateTime(ConnectedUser.Today.Year, ConnectedUser.Today.Month, 1);
            for (int i = aMonths - 1; i >= 0; i--)
            {
                DateTime lDay = lMonthStart.AddMonths(-i);
                rResult.History.Add(lDay.ToString("MMM/yyyy", CultureInfo.InvariantCulture) + ": " + lValidOn(lDay).Sum(r => r.Monthly).ToString("C", lCulture));
            }
            return rResult;
        }
        /// <summary>
        /// The paid point-of-sale lines (a payment method set) of the club over the last aDays
        /// days, per product group, largest first, and the item sold most.
        /// </summary>
        public ShopRevenueResult GetShopRevenue(int aClubId, int aDays)
        {
            ShopRevenueResult rResult = new ShopRevenueResult { PeriodLabel = "last " + aDays + " days" };
            const string lSql = @"
SELECT ISNULL(g.group_name, '(no group)'), ISNULL(p.item_name, ''), ISNULL(p.amount, 0), ISNULL(p.quantity, 1)
FROM Member.STMEMBERPOS p
LEFT JOIN Pos.STPOSITEM i ON i.item_id = p.item_id
LEFT JOIN Pos.STPOSGROUP g ON g.group_id = i.group_id
WHERE p.owner_id = @owner_id AND p.pay_id > 0 AND p.created_on >= @since";
            var lRows = new List<(string Group, string Item, decimal Amount, int Quantity)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-aDays));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lRows.Add((lReader.GetString(0), lReader.GetString(1).Trim(), lReader.GetDecimal(2), lReader.GetInt32(3)));
                }
            }
            rResult.Lines = lRows.Count;
            rResult.Total = lRows.Sum(r => r.Amount);
            rResult.Groups = lRows.GroupBy(r => r.Group)
                .Select(g => new ShopRevenueGroup { Name = g.Key, Revenue = g.Sum(r => r.Amount), Quantity = g.Sum(r => r.Quantity) })
                .OrderByDescending(g => g.Revenue).ToList();
            var lTop = lRows.Where(r => r.Item.Length > 0).GroupBy(r => r.Item).OrderByDescending(g => g.Sum(r => r.Quantity)).FirstOrDefault();
            if (lTop != null)
            {
                rResult.TopItem = lTop.Key;
                rResult.TopItemQty = lTop.Sum(r => r.Quantity);
            }
            return rResult;
        }

        /// <summary>
        /// The paid sale lines of one article (the exact name, or names containing it) in the
        /// clubs from aFrom to aTo, per club and item name; with no line, up to ten sold names
        /// that share a word with it.
        /// </summary>
        public ItemSalesResult GetItemSales(List<int> aClubIds, string aName, bool aExact, DateTime? aFrom, DateTime? aTo)
        {
            ItemSalesResult rResult = new ItemSalesResult();
            if (aClubIds.Count == 0) return rResult;
            List<string> lClubs = aClubIds.Select((c, i) => "@club" + i).ToList();
            string lSql = @"
SELECT p.owner_id, ISNULL(p.item_name, ''), ISNULL(p.quantity, 1), ISNULL(p.amount, 0), p.created_on
FROM Member.STMEMBERPOS p
WHERE p.owner_id IN (" + string.Join(", ", lClubs) + @") AND p.pay_id > 0
  AND (@from IS NULL OR p.created_on >= @from) AND (@to IS NULL OR p.created_on < @to)
  AND " + (aExact ? "p.item_name = @name" : "p.item_name LIKE @like");
            var lRows = new List<(int Club, string Item, int Quantity, decimal Amount, DateTime? On)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                for (int i = 0; i < aClubIds.Count; i++)
                    lCommand.Parameters.AddWithValue(lClubs[i], aClubIds[i]);
                lCommand.Parameters.AddWithValue("@from", (object)aFrom?.Date ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@to", (object)aTo?.Date.AddDays(1) ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@name", aName ?? "");
                lCommand.Parameters.AddWithValue("@like", "%" + (aName ?? "") + "%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lRows.Add((lReader.IsDBNull(0) ? 0 : lReader.GetInt32(0), lReader.GetString(1).Trim(), lReader.GetInt32(2), lReader.GetDecimal(3),
                            lReader.IsDBNull(4) ? (DateTime?)null : lReader.GetDateTime(4)));
                }
            }
            rResult.Rows = lRows.GroupBy(r => new { r.Club, r.Item })
                .Select(g => new ItemSalesRow
                {
                    ClubId = g.Key.Club,
                    ClubName = ClubName(g.Key.Club),
                    ItemName = g.Key.Item,
                    Quantity = g.Sum(r => r.Quantity),
                    Lines = g.Count(),
                    Revenue = g.Sum(r => r.Amount),
                    FirstSale = g.Min(r => r.On),
                    LastSale = g.Max(r => r.On)
                })
                .OrderByDescending(r => r.Quantity).ToList();
            rResult.TotalQuantity = lRows.Sum(r => r.Quantity);
            rResult.TotalLines = lRows.Count;
            rResult.TotalRevenue = lRows.Sum(r => r.Amount);
            rResult.FirstSale = lRows.Min(r => r.On);
            rResult.LastSale = lRows.Max(r => r.On);
            if (lRows.Count == 0)
                rResult.Suggestions = SimilarItemNames(lClubs, aClubIds, aName);
            return rResult;
        }

        private List<string> SimilarItemNames(List<string> aClubNames, List<int> aClubIds, string aName)
        {
            List<string> lWords = (aName ?? "").Split(new[] { ' ', '-', '/', '.' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(w => w.Length >= 3).Take(5).ToList();
            if (lWords.Count == 0) return new List<string>();
            List<string> lLikes = lWords.Select((w, i) => "p.item_name LIKE @word" + i).ToList();
            string lSql = @"
SELECT TOP 10 p.item_name
FROM Member.STMEMBERPOS p
WHERE p.owner_id IN (" + string.Join(", ", aClubNames) + ") AND p.pay_id > 0 AND (" + string.Join(" OR ", lLikes) + @")
GROUP BY p.item_name
ORDER BY COUNT(*) DESC";
            List<string> rNames = new List<string>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                for (int i = 0; i < aClubIds.Count; i++)
                    lCommand.Parameters.AddWithValue(aClubNames[i], aClubIds[i]);
                for (int i = 0; i < lWords.Count; i++)
                    lCommand.Parameters.AddWithValue("@word" + i, "%" + lWords[i] + "%");
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        if (!lReader.IsDBNull(0)) rNames.Add(lReader.GetString(0).Trim());
                }
            }
            return rNames;
        }

        /// <summary>
        /// The takings of one day per payment method, as "method: amount (n line(s))" lines, from
        /// the paid point-of-sale lines; aExpected is the cash the tills should hold (start
        /// amounts, takings by methods that open the drawer and cash movements), aCounted what was
        /// counted at closing.
        /// </summary>
        public List<string> GetDayClosing(int aClubId, DateTime aDay, out decimal aExpected, out decimal aCounted)
        {
            List<string> rLines = new List<string>();
            aExpected = 0;
            aCounted = 0;
            const string lSql = @"
SELECT ISNULL(pm.description, 'payment method ' + CAST(p.pay_id AS nvarchar(20))), SUM(ISNULL(p.amount, 0)), COUNT(*), ISNULL(pm.open_drawer, 0)
FROM Member.STMEMBERPOS p
LEFT JOIN General.STPAY pm ON pm.pay_id = p.pay_id
WHERE p.owner_id = @owner_id AND p.pay_id > 0 AND p.created_on >= @day AND p.created_on < @next
GROUP BY ISNULL(pm.description, 'payment method ' + CAST(p.pay_id AS nvarchar(20))), ISNULL(pm.open_drawer, 0)
ORDER BY SUM(ISNULL(p.amount, 0)) DESC;
SELECT ISNULL(SUM(start_amount), 0) FROM Pos.STBALANCE WHERE owner_id = @owner_id AND start_date >= @day AND start_date < @next;
SELECT ISNULL(SUM(end_amount), 0) FROM Pos.STBALANCE WHERE owner_id = @owner_id AND end_date >= @day AND end_date < @next;
SELECT ISNULL(SUM(amount), 0) FROM Pos.STMONEY WHERE owner_id = @owner_id AND created_on >= @day AND created_on < @next;";
            CultureInfo lCulture = CultureInfo.GetCultureInfo("nl-BE");
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@day", aDay.Date);
                lCommand.Parameters.AddWithValue("@next", aDay.Date.AddDays(1));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        decimal lAmount = lReader.GetDecimal(1);
                        rLines.Add(lReader.GetString(0).Trim() + ": " + lAmount.ToString("C", lCulture) + " (" + lReader.GetInt32(2) + " line(s))");
                        if (Convert.ToBoolean(lReader.GetValue(3))) aExpected += lAmount;
                    }
                    lReader.NextResult();
                    if (lReader.Read()) aExpected += lReader.GetDecimal(0);
                    lReader.NextResult();
                    if (lReader.Read()) aCounted = lReader.GetDecimal(0);
                    lReader.NextResult();
                    if (lReader.Read()) aExpected += lReader.GetDecimal(0);
                }
            }
            return rLines;
        }
        /// <summary>
        /// Members checked in now (not checked out, the visit started today) against the average
        /// number checked in at this hour on the same weekday over the last aWeeks weeks.
        /// </summary>
        public string GetBusyness(int aClubId, int aWeeks)
        {
            DateTime lNow = ConnectedUser.Now;
            const string lSql = @"
SELECT COUNT(*) FROM Member.STMEMBERLOG
WHERE owner_id = @owner_id AND visit_date >= @today AND visit_date <= @now AND check_out IS NULL;
SELECT visit_date, check_out FROM Member.STMEMBERLOG
WHERE owner_id = @owner_id AND visit_date >= @since AND visit_date < @today;";
            int lInside;
            var lHistory = new List<(DateTime In, DateTime? Out)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@today", lNow.Date);
                lCommand.Parameters.AddWithValue("@now", lNow);
                lCommand.Parameters.AddWithValue("@since", lNow.Date.AddDays(-7 * aWeeks));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    lReader.Read();
                    lInside = lReader.GetInt32(0);
                    lReader.NextResult();
                    while (lReader.Read())
                        lHistory.Add((lReader.GetDateTime(0), lReader.IsDBNull(1) ? (DateTime?)null : lReader.GetDateTime(1)));
                }
            }
            // A past visit counts as present at the same moment of its day when it began before it
            // and ended after it; one without a check-out counts only for the hour it began in.
            List<int> lPerWeek = new List<int>();
            for (int lWeek = 1; lWeek <= aWeeks; lWeek++)
            {
                DateTime lMoment = lNow.AddDays(-7 * lWeek);
                lPerWeek.Add(lHistory.Count(v => v.In <= lMoment && v.In.Date == lMoment.Date
                    && (v.Out.HasValue ? v.Out.Value > lMoment : v.In > lMoment.AddHours(-1))));
            }
            double lAverage = lPerWeek.Count == 0 ? 0 : lPerWeek.Average();
            return "Checked in right now: " + lInside + ". Normal for " + lNow.ToString("dddd", CultureInfo.InvariantCulture) + " around "
                + lNow.ToString("HH:mm") + " (average over the last " + aWeeks + " weeks): " + lAverage.ToString("0.0", CultureInfo.InvariantCulture) + ".";
        }

        /// <summary>
        /// How long visits from aFrom to aTo lasted, from check-in to check-out: average, median,
        /// a distribution, the average per weekday and the share of visits with a check-out.
        /// </summary>
        public string GetVisitDuration(int aClubId, DateTime aFrom, DateTime aTo)
        {
            const string lSql = @"
SELECT visit_date, check_out FROM Member.STMEMBERLOG
WHERE owner_id = @owner_id AND visit_date >= @from AND visit_date < @to";
            int lVisits = 0;
            var lDurations = new List<(DateTime In, double Minutes)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@from", aFrom.Date);
                lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        if (lReader.IsDBNull(0)) continue;
                        lVisits++;
                        if (lReader.IsDBNull(1)) continue;
                        double lMinutes = (lReader.GetDateTime(1) - lReader.GetDateTime(0)).TotalMinutes;
                        // a check-out before the check-in or more than a day later is a registration slip
                        if (lMinutes > 0 && lMinutes <= 24 * 60) lDurations.Add((lReader.GetDateTime(0), lMinutes));
                    }
                }
            }
            string lPeriod = aFrom.ToString("yyyy-MM-dd") + " to " + aTo.ToString("yyyy-MM-dd");
            if (lDurations.Count == 0)
                return "No visits with a check-out between " + lPeriod + " (" + lVisits + " check-in(s) in total), so no duration can be given.";

            List<double> lSorted = lDurations.Select(d => d.Minutes).OrderBy(m => m).ToList();
            double lMedian = lSorted.Count % 2 == 1 ? lSorted[lSorted.Count / 2] : (lSorted[lSorted.Count / 2 - 1] + lSorted[lSorted.Count / 2]) / 2;
            Func<double, string> lAsTime = m => ((int)m / 60) + "h" + ((int)m % 60).ToString("00");
            var lText = new System.Text.StringBuilder();
            lText.Append("Visit duration ").Append(lPeriod).Append(": ").Append(lDurations.Count).Append(" visit(s) with a check-out of ")
                .Append(lVisits).Append(" check-in(s) (").Append((lDurations.Count * 100.0 / lVisits).ToString("0.0", CultureInfo.InvariantCulture)).Append("%).\n");
            lText.Append("Average ").Append(lAsTime(lSorted.Average())).Append(", median ").Append(lAsTime(lMedian)).Append(".\n");
            lText.Append("Distribution: under 1 h ").Append(lSorted.Count(m => m < 60))
                .Append(", 1-2 h ").Append(lSorted.Count(m => m >= 60 && m < 120))
                .Append(", 2-3 h ").Append(lSorted.Count(m => m >= 120 && m < 180))
                .Append(", 3 h or more ").Append(lSorted.Count(m => m >= 180)).Append(".\n");
            lText.Append("Average per weekday: ").Append(string.Join(", ", lDurations.GroupBy(d => ((int)d.In.DayOfWeek + 6) % 7).OrderBy(g => g.Key)
                .Select(g => g.First().In.ToString("dddd", CultureInfo.InvariantCulture) + " " + lAsTime(g.Average(d => d.Minutes))))).Append('.');
            return lText.ToString();
        }

        /// <summary>
        /// One line per club on the same definitions: members with a subscription valid today,
        /// the average monthly subscription value (as in GetMrr, per subscription) and check-ins per active member
        /// over the last 30 days.
        /// </summary>
        public List<string> CompareClubs(List<int> aClubIds)
        {
            List<string> rLines = new List<string>();
            CultureInfo lCulture = CultureInfo.GetCultureInfo("nl-BE");
            foreach (int lClubId in aClubIds)
            {
                MrrResult lMrr = GetMrr(lClubId, 0);
                int lActive;
                int lCheckIns;
                const string lSql = @"
SELECT COUNT(DISTINCT p.member_id) FROM Member.STMEMBERPAY p
WHERE p.owner_id = @owner_id AND p.deleted IS NULL AND (p.sub_begin IS NULL OR p.sub_begin < @tomorrow) AND (p.sub_end IS NULL OR p.sub_end >= @today);
SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE owner_id = @owner_id AND visit_date >= @since AND visit_date < @tomorrow;";
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", lClubId);
                    lCommand.Parameters.AddWithValue("@today", ConnectedUser.Today);
                    lCommand.Parameters.AddWithValue("@tomorrow", ConnectedUser.Today.AddDays(1));
                    lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-30));
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        lReader.Read();
                        lActive = lReader.GetInt32(0);
                        lReader.NextResult();
                        lReader.Read();
                        lCheckIns = lReader.GetInt32(0);
                    }
                }
                rLines.Add(ClubName(lClubId) + ": " + lActive + " active member(s), average monthly value " + lMrr.AveragePerMember.ToString("C", lCulture)
                    + ", " + (lActive == 0 ? 0 : lCheckIns * 1.0 / lActive).ToString("0.0", CultureInfo.InvariantCulture) + " check-in(s) per active member (30 days)");
            }
            return rLines;
        }
        private static string EmployeeName(SqlDataReader aReader, int aFirst, int aLast)
        {
            string lFirst = aReader.IsDBNull(aFirst) ? "" : aReader.GetString(aFirst).Trim();
            string lLast = aReader.IsDBNull(aLast) ? "" : aReader.GetString(aLast).Trim();
            return (lFirst + " " + lLast).Trim();
        }

        /// <summary>
        /// The shifts planned at the club on aDay, in start order, each with whether the employee
        /// has clocked in on that day; NotClockedIn counts the shifts already begun without one.
        /// </summary>
        public StaffScheduleResult GetStaffSchedule(int aClubId, DateTime aDay)
        {
            StaffScheduleResult rResult = new StaffScheduleResult { DayLabel = aDay.ToString("dddd yyyy-MM-dd", CultureInfo.InvariantCulture) };
            const string lSql = @"
SELECT s.start_date, s.stop_date, e.firstname, e.name, ISNULL(s.description, ''),
       CASE WHEN EXISTS (SELECT 1 FROM Employee.STEMPLOYEELOG l WHERE l.emp_id = s.emp_id AND l.owner_id = s.owner_id
                         AND l.visit_date >= @day AND l.visit_date < @next) THEN 1 ELSE 0 END
FROM Employee.STSCHEDULE s
LEFT JOIN Employee.STEMP e ON e.emp_id = s.emp_id
WHERE s.owner_id = @owner_id AND s.start_date >= @day AND s.start_date < @next
ORDER BY s.start_date";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@day", aDay.Date);
                lCommand.Parameters.AddWithValue("@next", aDay.Date.AddDays(1));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        DateTime lStart = lReader.GetDateTime(0);
                        string lName = EmployeeName(lReader, 2, 3);
                        bool lClocked = lReader.GetInt32(5) == 1;
                        string lLine = lStart.ToString("HH:mm") + (lReader.IsDBNull(1) ? "" : "-" + lReader.GetDateTime(1).ToString("HH:mm")) + " "
                            + (lName.Length > 0 ? lName : "(open shift)")
                            + (lReader.GetString(4).Trim().Length > 0 ? " — " + lReader.GetString(4).Trim() : "")
                            + (lClocked ? ", clocked in" : ", not clocked in");
                        rResult.Shifts.Add(lLine);
                        if (!lClocked && lStart <= ConnectedUser.Now) rResult.NotClockedIn++;
                    }
                }
            }
            return rResult;
        }

        /// <summary>
        /// The hours one employee was planned and registered (clock-in to clock-out) at the club
        /// over the last aDays days; clock-ins without a clock-out are counted apart.
        /// </summary>
        public WorkedHoursResult GetWorkedHours(int aClubId, int aEmployeeId, int aDays)
        {
            WorkedHoursResult rResult = new WorkedHoursResult { PeriodLabel = "last " + aDays + " days" };
            const string lSql = @"
SELECT firstname, name FROM Employee.STEMP WHERE emp_id = @emp_id;
SELECT start_date, stop_date FROM Employee.STSCHEDULE
WHERE emp_id = @emp_id AND owner_id = @owner_id AND start_date >= @since AND start_date < @now;
SELECT visit_date, check_out FROM Employee.STEMPLOYEELOG
WHERE emp_id = @emp_id AND owner_id = @owner_id AND visit_date >= @since AND visit_date < @now;";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId);
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-aDays));
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    if (!lReader.Read()) return rResult;
                    rResult.Found = true;
                    rResult.EmployeeName = EmployeeName(lReader, 0, 1);
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        rResult.ShiftsPlanned++;
                        if (!lReader.IsDBNull(0) && !lReader.IsDBNull(1))
                            rResult.PlannedHours += Math.Max(0, (lReader.GetDateTime(1) - lReader.GetDateTime(0)).TotalHours);
                    }
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        if (lReader.IsDBNull(0)) continue;
                        if (lReader.IsDBNull(1))
                        {
                            rResult.OpenClockOuts++;
                            continue;
                        }
                        rResult.SessionsLogged++;
                        rResult.WorkedHours += Math.Max(0, (lReader.GetDateTime(1) - lReader.GetDateTime(0)).TotalHours);
                    }
                }
            }
            return rResult;
        }

        /// <summary>
        /// Over the last aDays days: clock-ins of an earlier day that were never closed, and
        /// shifts that already ended without any clock-in of that employee on that day.
        /// </summary>
        public List<string> GetTimeRegistrationIssues(int aClubId, int aDays)
        {
            List<string> rIssues = new List<string>();
            const string lSql = @"
SELECT l.visit_date, e.firstname, e.name
FROM Employee.STEMPLOYEELOG l
LEFT JOIN Employee.STEMP e ON e.emp_id = l.emp_id
WHERE l.owner_id = @owner_id AND l.check_out IS NULL AND l.visit_date >= @since AND l.visit_date < @today
ORDER BY l.visit_date;
SELECT s.start_date, s.stop_date, e.firstname, e.name
FROM Employee.STSCHEDULE s
JOIN Employee.STEMP e ON e.emp_id = s.emp_id
WHERE s.owner_id = @owner_id AND s.start_date >= @since AND s.stop_date < @now
  AND NOT EXISTS (SELECT 1 FROM Employee.STEMPLOYEELOG l WHERE l.emp_id = s.emp_id AND l.owner_id = s.owner_id
                  AND l.visit_date >= CAST(s.start_date AS date) AND l.visit_date < DATEADD(day, 1, CAST(s.start_date AS date)))
ORDER BY s.start_date;";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-aDays));
                lCommand.Parameters.AddWithValue("@today", ConnectedUser.Today);
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        rIssues.Add(EmployeeName(lReader, 1, 2) + ": clocked in " + lReader.GetDateTime(0).ToString("yyyy-MM-dd HH:mm") + " and never clocked out");
                    lReader.NextResult();
                    while (lReader.Read())
                        rIssues.Add(EmployeeName(lReader, 2, 3) + ": shift " + lReader.GetDateTime(0).ToString("yyyy-MM-dd HH:mm") + "-"
                            + lReader.GetDateTime(1).ToString("HH:mm") + " without any clock registration");
                }
            }
            return rIssues;
        }
        /// <summary>
        /// Trial lessons (finished sales steps of a trial-lesson step) of the club's leads over
        /// the last aDays days, and how many of those leads bought a subscription after it; the
        /// split per employee who held the lesson only when aShowEmployees.
        /// </summary>
        public TrialConversionResult GetTrialConversion(int aClubId, int aDays, bool aShowEmployees)
        {
            TrialConversionResult rResult = new TrialConversionResult { PeriodLabel = "last " + aDays + " days" };
            const string lSql = @"
SELECT e.firstname, e.name,
       CASE WHEN s.member_id > 0 AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = s.member_id AND p.deleted IS NULL
                                             AND p.created_on >= CAST(ss.finished_date AS date)) THEN 1 ELSE 0 END
FROM Sales.STSALESTEP ss
JOIN Sales.STSTEP st ON st.step_id = ss.step_id
JOIN Sales.STSALE s ON s.sale_id = ss.sale_id
LEFT JOIN Employee.STEMP e ON e.emp_id = ss.finished_by_emp_id
WHERE st.is_trial_lesson = 1 AND ss.cancelled = 0 AND s.owner_id = @owner_id AND ss.finished_date >= @since AND ss.finished_date < @now";
            var lRows = new List<(string Employee, bool Converted)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@since", ConnectedUser.Today.AddDays(-aDays));
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lRows.Add((EmployeeName(lReader, 0, 1), lReader.GetInt32(2) == 1));
                }
            }
            rResult.Trials = lRows.Count;
            rResult.Converted = lRows.Count(r => r.Converted);
            if (!aShowEmployees)
                rResult.PerEmployeeWithheld = lRows.Count > 0;
            else
                rResult.PerEmployee = lRows.GroupBy(r => r.Employee.Length > 0 ? r.Employee : "(nobody registered)")
                    .OrderByDescending(g => g.Count())
                    .Select(g => g.Key + " " + g.Count(r => r.Converted) + "/" + g.Count() + " ("
                        + (g.Count(r => r.Converted) * 100.0 / g.Count()).ToString("0", CultureInfo.InvariantCulture) + "%)").ToList();
            return rResult;
        }

        /// <summary>
        /// Per lead source, over the leads created more than six months ago: the leads, how many
        /// became a member, the conversion rate and, of the members whose first subscription began
        /// more than six months ago, the share that still held a valid one six months later.
        /// </summary>
        public List<string> GetSourceRetention(int aClubId)
        {
            const string lSql = @"
SELECT ISNULL(NULLIF(LTRIM(RTRIM(s.prospect_source)), ''), '(unknown)'), ISNULL(s.member_id, 0), f.first_begin,
       CASE WHEN f.first_begin IS NOT NULL AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY p2 WHERE p2.member_id = s.member_id AND p2.deleted IS NULL
            AND (p2.sub_begin IS NULL OR p2.sub_begin <= DATEADD(month, 6, f.first_begin))
            AND (p2.sub_end IS NULL OR p2.sub_end >= DATEADD(month, 6, f.first_begin))) THEN 1 ELSE 0 END
FROM Sales.STSALE s
OUTER APPLY (SELECT MIN(ISNULL(p.sub_begin, p.created_on)) AS first_begin FROM Member.STMEMBERPAY p
             WHERE s.member_id > 0 AND p.member_id = s.member_id AND p.deleted IS NULL) f
WHERE s.owner_id = @owner_id AND s.created_on < @cutoff";
            DateTime lCutoff = ConnectedUser.Today.AddMonths(-6);
            var lRows = new List<(string Source, bool Member, DateTime? FirstBegin, bool Retained)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@owner_id", aClubId);
                lCommand.Parameters.AddWithValue("@cutoff", lCutoff);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lRows.Add((lReader.GetString(0), lReader.GetInt32(1) > 0, lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2), lReader.GetInt32(3) == 1));
                }
            }
            return lRows.GroupBy(r => r.Source).OrderByDescending(g => g.Count()).Select(g =>
            {
                int lLeads = g.Count();
                int lMembers = g.Count(r => r.Member && r.FirstBegin.HasValue);
                var lCohort = g.Where(r => r.FirstBegin.HasValue && r.FirstBegin.Value <= lCutoff).ToList();
                string lRetention = lCohort.Count == 0 ? "no member old enough to measure"
                    : (lCohort.Count(r => r.Retained) * 100.0 / lCohort.Count).ToString("0.0", CultureInfo.InvariantCulture) + "% still active after six months ("
                      + lCohort.Count(r => r.Retained) + " of " + lCohort.Count + ")";
                return g.Key + ": " + lLeads + " lead(s), " + lMembers + " became member ("
                    + (lMembers * 100.0 / lLeads).ToString("0.0", CultureInfo.InvariantCulture) + "%), " + lRetention;
            }).ToList();
        }
    }
}
