/*
 * Builds check-in statistics for one owner; in the inline SQL queries, owner id 0 stands for every
 * owner with an active database profile. MemberCheckInAnalytics loads per-member visit counts for
 * the last 30 days when it is constructed and wraps each row as a MemberCheckInAnalytic. The
 * 60-day window is fetched on demand and not kept. GetCheckinFrequency turns the 30-day counts
 * into a histogram of visit buckets, and GetMemberEngagementDistribution groups active members
 * into engagement tiers with their summed recurring revenue from Trends. GetGhostMembersDetail
 * lists active members with no check-in in the window, and each chart method returns an
 * ExpandoObject whose Data holds serialized JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using System.Dynamic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Read-only view over one analytics row. It exposes the member id, and the row's count column
    /// as VisitDay, which the chart methods treat as the number of visit days in the window.
    /// </summary>
    public class MemberCheckInAnalytic : BusinessObject
    {
        private readonly DLMember.STMEMBERLOGAnalyticsRow _row;

        public MemberCheckInAnalytic(ConnectedUser aConnectedUser, DLMember.STMEMBERLOGAnalyticsRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this._row = aRow;
        }

        public int MemberId
        {
            get
            {
                return this._row.member_id;
            }
        }

        public int VisitDay
        {
            get { return this._row.count; }
        }
    }

    public class MemberCheckInAnalytics : BaseEnumerable<MemberCheckInAnalytic>
    {
        private readonly DLMember.STMEMBERLOGAnalyticsDataTable _data;
        /// <summary>
        /// Owner id used in every adapter call and SQL query. It is public and can be reassigned,
        /// but Items is only built in the constructor, for the owner given there.
        /// </summary>
        public int mOwnerId;

        public MemberCheckInAnalytics(ConnectedUser aConnectedUser, int aOwnerId) : base(aConnectedUser)
        {
            mOwnerId = aOwnerId;
            _data = new DLMember.STMEMBERLOGAnalyticsDataTable();
            using (TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERLOGAnalyticsTableAdapter ta = this.TableAdapters.MemberLogAnalyticsTableAdapter)
            {
                // Items is rebuilt from _data right after the fill, so it mirrors the 30-day table
                // loaded here.
                ta.Fill30days(_data, mOwnerId);
                this.ResetList();
            }
        }

        /// <summary>
        /// Replaces Items under Lock with one wrapper per row, skipping rows marked Deleted.
        /// </summary>
        private void ResetList()
        {
            lock (this.Lock)
            {
                this.Items.Clear();
                foreach (DLMember.STMEMBERLOGAnalyticsRow row in _data.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        this.Items.Add(new MemberCheckInAnalytic(this.ConnectedUser, row));
                    }
                }
            }
        }

        /// <summary>
        /// Any filter other than last60days returns a copy of the 30-day Items, taken under Lock.
        /// last60days fills a fresh local table on every call, so that result is not cached and
        /// Items is left untouched.
        /// </summary>
        private List<MemberCheckInAnalytic> GetCheckinsForWindow(ChartDateFilterEnum filter)
        {
            if (filter != ChartDateFilterEnum.last60days)
            {
                lock (this.Lock)
                {
                    return this.Items.ToList();
                }
            }
            var localData = new DLMember.STMEMBERLOGAnalyticsDataTable();
            using (var ta = this.TableAdapters.MemberLogAnalyticsTableAdapter)
            {
                ta.Fill60days(localData, this.mOwnerId);
                return localData.Rows.Cast<DLMember.STMEMBERLOGAnalyticsRow>()
                    .Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => new MemberCheckInAnalytic(ConnectedUser, r))
                    .ToList();
            }
        }

        /// <summary>
        /// Returns the ids of active members of mOwnerId, or of every owner whose profile is active
        /// when mOwnerId is 0. The query is allowed 90 seconds before it times out.
        /// </summary>
        public List<int> GetActiveMemberIds()
        {
            using (SqlConnection conn = new SqlConnection(this.ConnectedUser.ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand(@"
            SELECT member_id
            FROM Member.STMEMBER
            WHERE (owner = @OwnerId OR (@OwnerId = 0 AND owner IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND is_active = 1;", conn))
                {
                    cmd.CommandTimeout = 90;
                    cmd.Parameters.AddWithValue("@OwnerId", this.mOwnerId);
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        return dt.AsEnumerable()
                                 .Select(r => Convert.ToInt32(r["member_id"]))
                                 .ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Works from a snapshot of Items taken under Lock, so it always uses the 30-day data
        /// whatever the filter. Only last30days fills the distribution; any other filter returns
        /// the total with an empty data list.
        /// </summary>
        public object GetCheckinFrequency(ChartDateFilterEnum filter)
        {
            List<MemberCheckInAnalytic> lLocal;
            lock (this.Lock)
            {
                lLocal = this.Items.ToList();
            }

            using (TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERTableAdapter mta = this.TableAdapters.MemberTableAdapter)
            {
                // Active-member count from the member adapter. Members without an analytics row
                // are counted as zero visits: 200 active members and 150 rows put 50 in the "0"
                // bucket.
                int lTotal = mta.CountActiveMembers(mOwnerId);
                var lDistribution = new List<object>();

                if (lLocal != null)
                {
                    if (filter == ChartDateFilterEnum.last30days)
                    {
                        int lCheckedInCount = lLocal.Count();
                        int lZeroCount = lTotal - lCheckedInCount;
                        lDistribution.Add(new { x = "0", y = lZeroCount });

                        var lCounts = lLocal.Select(x => x.VisitDay);
                        // The loop jumps rather than steps. At 1 it builds 1-3 and jumps to 3; the
                        // pass at 3 adds nothing and increments to 4. 4 builds 4-5 and jumps to 5,
                        // 6 builds 6-7, 8 builds 8-12 and jumps to 12. 13 builds the 12+ bucket,
                        // and the final increment to 14 ends the loop, giving five buckets after
                        // "0".
                        for (int lBucketStart = 1; lBucketStart < 14;)
                        {
                            if (lBucketStart == 1)
                            {
                                // Count() runs while the anonymous object is built, so the lambda
                                // reads lBucketStart before the next line reassigns it.
                                lDistribution.Add(new
                                {
                                    x = lBucketStart + "-3 ",
                                    y = lCounts.Where(x => x == lBucketStart || x == 2 || x == 3).Count()
                                });
                                lBucketStart = 3;
                                continue;
                            }
                            else if (lBucketStart == 4)
                            {
                                lDistribution.Add(new
                                {
                                    x = lBucketStart + "-5 ",
                                    y = lCounts.Where(x => x == lBucketStart || x == 5).Count()
                                });
                                lBucketStart = 5;
                                continue;
                            }
                            else if (lBucketStart == 6)
                            {
                                lDistribution.Add(new
                                {
                                    x = lBucketStart + "-7 ",
                                    y = lCounts.Where(x => x == lBucketStart || x == 7).Count()
                                });
                                lBucketStart = 7;
                                continue;
                            }
                            else if (lBucketStart == 8)
                            {
                                // Counts visit days 8 to 12 inclusive.
                                lDistribution.Add(new
                                {
                                    x = lBucketStart + "-12 ",
                                    y = lCounts.Where(x => x > 7 && x < 13).Count()
                                });
                                lBucketStart = 12;
                                continue;
                            }
                            else if (lBucketStart == 13)
                            {
                                // Labelled with the translated lblvisits text; counts every member
                                // with more than 12 visit days.
                                lDistribution.Add(new
                                {
                                    x = "12+ " + Translate("lblvisits"),
                                    y = lCounts.Where(x => x > 12).Count()
                                });
                            }
                            lBucketStart++;
                        }
                    }
                }

                dynamic result = new ExpandoObject();
                result.Data = CommonHelper.SerializeObject(new { total = lTotal, data = lDistribution }, false);
                return result;
            }
        }

        /// <summary>
        /// Keeps only check-ins of currently active members, then sorts active members into tiers
        /// by visit days. The tiers are occasional 1-3, regular 4-11 and hardcore 12+, plus ghost
        /// for active members left without a check-in row.
        /// </summary>
        public object GetMemberEngagementDistribution(ChartDateFilterEnum filter)
        {
            List<MemberCheckInAnalytic> lCheckins = GetCheckinsForWindow(filter);
            var lActiveMemberIds = new HashSet<int>(GetActiveMemberIds());

            lCheckins = lCheckins.Where(x => lActiveMemberIds.Contains(x.MemberId)).ToList();

            int lActiveCount = lActiveMemberIds.Count;
            // Trends is created for the current moment only to read per-member MRR. Members
            // missing from that map count as 0 revenue in every sum below.
            var trends = new Trends(ConnectedUser, ConnectedUser.Now, ConnectedUser.Now, mOwnerId, false, true);
            var lPerMemberMrr = trends.GetPerMemberMrr(mOwnerId);

            var lCounts = lCheckins.Select(x => x.VisitDay);
            // Subtracts the number of remaining rows from the active count: 100 active ids and 70
            // rows give 30 ghosts.
            int lGhostCount = lActiveCount - lCheckins.Count();
            int lOccasionalCount = lCounts.Count(x => x >= 1 && x <= 3);
            int lRegularCount = lCounts.Count(x => x >= 4 && x <= 11);
            int lHardcoreCount = lCounts.Count(x => x >= 12);

            // Sums the MRR of check-in members whose VisitDay passes the given predicate, so each
            // tier's revenue uses the same range as its count.
            Func<Func<int, bool>, decimal> bucketMrr = aBucketPredicate =>
                lCheckins.Where(x => aBucketPredicate(x.VisitDay))
                         .Sum(x => lPerMemberMrr.TryGetValue(x.MemberId, out decimal m) ? m : 0);

            decimal lHardcoreMrr = bucketMrr(x => x >= 12);
            decimal lRegularMrr = bucketMrr(x => x >= 4 && x <= 11);
            decimal lOccasionalMrr = bucketMrr(x => x >= 1 && x <= 3);

            var lCheckedInIds = new HashSet<int>(lCheckins.Select(x => x.MemberId));
            // Ghost revenue sums active ids that have no remaining check-in, matched by id rather
            // than derived by subtraction.
            decimal lGhostPipelineMrr = lActiveMemberIds.Where(id => !lCheckedInIds.Contains(id))
                                                       .Sum(id => lPerMemberMrr.TryGetValue(id, out decimal m) ? m : 0);

            dynamic result = new ExpandoObject();
            // The counts and revenue arrays follow the tier order of labels, and totalMrr adds the
            // four revenue figures.
            result.Data = CommonHelper.SerializeObject(new
            {
                labels = new[] { "Hardcore (12+)", "Regular (4-11)", "Occasional (1-3)", "Ghost (0)" },
                counts = new[] { lHardcoreCount, lRegularCount, lOccasionalCount, lGhostCount },
                revenue = new[] { lHardcoreMrr, lRegularMrr, lOccasionalMrr, lGhostPipelineMrr },
                totalMrr = lHardcoreMrr + lRegularMrr + lOccasionalMrr + lGhostPipelineMrr,
                totalMembers = lActiveCount
            }, false);

            return result;
        }


        /// <summary>
        /// A last60days filter uses a 60-day window; every other filter uses 30 days.
        /// </summary>
        public List<GhostMemberDetail> GetGhostMembersDetail(ChartDateFilterEnum filter)
        {
            int lWindowDays = filter == ChartDateFilterEnum.last60days ? 60 : 30;
            var trends = new Trends(ConnectedUser, ConnectedUser.Now, ConnectedUser.Now, mOwnerId, false, true);
            var lPerMemberMrr = trends.GetPerMemberMrr(mOwnerId);

            using (SqlConnection conn = new SqlConnection(this.ConnectedUser.ConnectionString))
            {
                // Selects active members in the owner scope with no log row after the database
                // server's current date minus the window. LastCheckIn is the latest visit over all
                // of the member's log rows, regardless of owner. MembershipType is the description
                // of the newest non-deleted payment (highest pay_id) whose period covers @Today.
                using (SqlCommand cmd = new SqlCommand(@"
            SELECT
                m.member_id AS MemberId,
                CONCAT(m.surname, ' ', m.name) AS MemberName,
                m.email_address AS Email,
                m.mobile_nbr AS Mobile,
                (SELECT MAX(l.visit_date) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id) AS LastCheckIn,
                (SELECT TOP 1 s.description
                 FROM Member.STMEMBERPAY mp
                 JOIN Member.STSUB s ON s.sub_id = mp.sub_id
                 WHERE mp.member_id = m.member_id AND mp.deleted IS NULL
                   AND mp.sub_begin <= @Today
                   AND (mp.sub_end IS NULL OR mp.sub_end >= @Today)
                 ORDER BY mp.pay_id DESC) AS MembershipType
            FROM Member.STMEMBER m
            WHERE (m.owner = @OwnerId OR (@OwnerId = 0 AND m.owner IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND m.is_active = 1
              AND NOT EXISTS (
                    SELECT 1 FROM Member.STMEMBERLOG l
                    WHERE l.member_id = m.member_id
                      AND l.visit_date > CONVERT(date, GETDATE() - @WindowDays)
                      AND (l.owner_id = @OwnerId OR (@OwnerId = 0 AND l.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  );", conn))
                {
                    cmd.CommandTimeout = 90;
                    cmd.Parameters.AddWithValue("@OwnerId", this.mOwnerId);
                    cmd.Parameters.AddWithValue("@Today", this.ConnectedUser.Today);
                    cmd.Parameters.AddWithValue("@WindowDays", lWindowDays);
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        // DaysSinceCheckIn compares dates only, so a last visit at any time on a
                        // day 45 calendar days ago gives 45.
                        DateTime lToday = this.ConnectedUser.Now.Date;
                        // Sorted with the longest absence first. Members with no check-in at all
                        // have a null DaysSinceCheckIn, sorted as int.MaxValue, so they come
                        // before everyone else.
                        var result = dt.AsEnumerable().Select(r =>
                        {
                            int lMemberId = Convert.ToInt32(r["MemberId"]);
                            DateTime? lLastCheckIn = r["LastCheckIn"] != DBNull.Value ? Convert.ToDateTime(r["LastCheckIn"]) : (DateTime?)null;
                            return new GhostMemberDetail
                            {
                                MemberId = lMemberId,
                                MemberName = r["MemberName"].ToString(),
                                Email = r["Email"] == DBNull.Value ? "" : r["Email"].ToString(),
                                Mobile = r["Mobile"] == DBNull.Value ? "" : r["Mobile"].ToString(),
                                LastCheckIn = lLastCheckIn,
                                Mrr = lPerMemberMrr.TryGetValue(lMemberId, out decimal m) ? m : 0,
                                MembershipType = r["MembershipType"] == DBNull.Value ? "" : r["MembershipType"].ToString(),
                                DaysSinceCheckIn = lLastCheckIn.HasValue ? (int?)(lToday - lLastCheckIn.Value.Date).TotalDays : null
                            };
                        }).OrderByDescending(x => x.DaysSinceCheckIn ?? int.MaxValue).ToList();
                        return result;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Data holder for one row of GetGhostMembersDetail. Email, Mobile and MembershipType are empty
    /// strings rather than null when the database value is null.
    /// </summary>
    public class GhostMemberDetail
    {
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public DateTime? LastCheckIn { get; set; }
        public decimal Mrr { get; set; }
        public string MembershipType { get; set; }
        public int? DaysSinceCheckIn { get; set; }
    }
}
