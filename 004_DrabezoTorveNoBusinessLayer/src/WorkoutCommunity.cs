/*
 * Posts a member's newly logged personal records to their club's community feed, subject to club
 * settings and a per-member opt-in stored in Member.STMEMBER.share_prs. PostRecords takes a
 * LogSessionResult and merges its new records with new estimated maxes for exercises that have no
 * record. It formats each as one line in the club's weight unit and adds a single feed item of at
 * most 2000 characters. Both opt-in queries check that the column exists first, so the opt-in
 * reads as off and cannot be set while the column is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class WorkoutCommunity : BusinessObject
    {
        /// <summary>
        /// At most this many result lines go into a post; any further lines are summarised by a
        /// single count line.
        /// </summary>
        public const int MaxRecordsInPost = 4;

        public WorkoutCommunity(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// The SELECT runs through sp_executesql, so the share_prs column is only resolved when
        /// COL_LENGTH has found it; otherwise the batch returns no result set.
        /// </summary>
        public bool GetSharePrs(int aMemberId)
        {
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(
                @"
IF COL_LENGTH('Member.STMEMBER', 'share_prs') IS NOT NULL
    EXEC sp_executesql N'SELECT CAST(ISNULL(share_prs, 0) AS bit) FROM Member.STMEMBER WHERE member_id = @member_id', N'@member_id int', @member_id;", lConn))
            {
                lCmd.Parameters.AddWithValue("@member_id", aMemberId);
                object lRow = lCmd.ExecuteScalar();
                // Null comes back when the column is missing or no row matches the member, and a
                // stored NULL was already turned into 0, so all these cases read as false.
                return lRow != null && lRow != DBNull.Value && Convert.ToBoolean(lRow);
            }
        }

        /// <summary>
        /// Returns false only when the column is missing; SELECT 1 runs even when the UPDATE
        /// matched no member row, so an unknown member id still yields true.
        /// </summary>
        public bool SetSharePrs(int aMemberId, bool aOn)
        {
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(
                @"
IF COL_LENGTH('Member.STMEMBER', 'share_prs') IS NULL
    SELECT 0
ELSE
BEGIN
    EXEC sp_executesql N'UPDATE Member.STMEMBER SET share_prs = @on WHERE member_id = @member_id', N'@member_id int, @on bit', @member_id, @on;
    SELECT 1
END", lConn))
            {
                lCmd.Parameters.AddWithValue("@member_id", aMemberId);
                lCmd.Parameters.AddWithValue("@on", aOn);
                return Convert.ToInt32(lCmd.ExecuteScalar()) == 1;
            }
        }

        /// <summary>
        /// Requires an owning club with the community enabled and a community feed that allows
        /// member posts for the member's OwnerId.
        /// </summary>
        public static bool CommunityOpenFor(Member aMember)
        {
            Club lClub = aMember.Owner;
            return lClub != null && lClub.CommunityEnabled
                && lClub.get_Feeds(Feed.FeedType.Community).AllowFeedMemberPost(aMember.OwnerId);
        }

        // Returns the new feed id or null.
        public int? PostRecords(Member aMember, LogSessionResult aResult)
        {
            // Any exception from the checks, the formatting or the feed insert is logged below and
            // turned into a null result.
            try
            {
                if (aMember == null || aResult == null)
                    return null;

                List<MemberRecord> lRecords = aResult.NewRecords ?? new List<MemberRecord>();
                List<MemberMax> lMaxes = (aResult.NewMaxes ?? new List<MemberMax>())
                    .Where(m => lRecords.All(r => r.ExerciseId != m.ExerciseId))
                    .ToList();                                        // dedup by exercise
                // When there is nothing new to report, no post is made and the opt-in is never
                // queried.
                if (lRecords.Count == 0 && lMaxes.Count == 0)
                    return null;

                if (!CommunityOpenFor(aMember) || !GetSharePrs(aMember.MemberId))
                    return null;

                // The unit comes from the connected user's settings and is applied to every weight
                // in the post.
                string lClubUnit = WorkoutSettings.WeightUnit(ConnectedUser);
                List<string> lLines = new List<string>();
                foreach (MemberRecord lRec in lRecords)
                    lLines.Add(lRec.ExerciseDescription + ": " + RecordText(aMember, lRec, lClubUnit));
                // A max line reads, for example, "Squat: geschatte 1RM 120 kg" when no translation
                // is found.
                foreach (MemberMax lMax in lMaxes)
                    lLines.Add(lMax.ExerciseDescription + ": " + TextOr(aMember, "lblWbEstimated1Rm", "geschatte 1RM")
                        + " " + Load(lMax.ValueKg, lClubUnit));

                // The singular or plural heading depends on the total line count before
                // truncation. With 6 lines the plural heading is used, 4 lines are shown, and "en
                // 2 meer" is appended.
                string lHead = lLines.Count == 1
                    ? TextOr(aMember, "msgWbPrPostOne", "Nieuw persoonlijk record! 🏆")
                    : TextOr(aMember, "msgWbPrPostMany", "Nieuwe persoonlijke records! 🏆");

                List<string> lShown = lLines.Take(MaxRecordsInPost).ToList();
                if (lLines.Count > MaxRecordsInPost)
                    lShown.Add(TextOr(aMember, "msgWbPrPostMore", "en {0} meer").Replace("{0}", (lLines.Count - MaxRecordsInPost).ToString()));

                string lComment = lHead + "\n" + string.Join("\n", lShown);
                // The text is cut at 2000 characters, which can end a line partway through.
                if (lComment.Length > 2000)
                    lComment = lComment.Substring(0, 2000);

                var lFeed = ConnectedUser.FeedFactory.Add(lComment, aMember.MemberId, null, string.Empty,
                    aMember.FullName, Feed.FeedType.Community, aMember.OwnerId, null);
                // Refresh is called on the club's community feed collection right after the
                // insert.
                aMember.Owner.get_Feeds(Feed.FeedType.Community).Refresh();
                return lFeed == null ? null : (int?)lFeed.Id;
            }
            catch (Exception ex)
            {
                // aMember may be null here, so ?. keeps the log message from throwing.
                InsertLoggingError(ex, "PostRecords", string.Format("member {0}", aMember?.MemberId));
                return null;
            }
        }

        /// <summary>
        /// A translation that is blank or equal to its own key, ignoring case, counts as missing,
        /// and the given fallback text is used instead.
        /// </summary>
        private static string TextOr(Member aMember, string aKey, string aFallback)
        {
            string lText = aMember.Translate(aKey);
            return !string.IsNullOrWhiteSpace(lText) && !string.Equals(lText, aKey, StringComparison.OrdinalIgnoreCase)
                ? lText : aFallback;
        }

        /// <summary>
        /// Whole values print without decimals and others with at most one decimal, using the
        /// current culture: 100 gives "100", 82.5 gives "82.5", 82.56 gives "82.6" and 82.04 gives
        /// "82".
        /// </summary>
        private static string Number(decimal aValue)
        {
            return aValue == Math.Floor(aValue) ? aValue.ToString("0") : aValue.ToString("0.#");
        }

        /// <summary>
        /// Values are held in kg and converted only when the club unit normalises to "lbs".
        /// </summary>
        private static string Load(decimal aKg, string aClubUnit)
        {
            return Coach.Domain.UnitRules.NormalizeClubWeightUnit(aClubUnit) == "lbs"
                ? Number(Coach.Domain.UnitRules.KgToLbs(aKg)) + " lbs"
                : Number(aKg) + " kg";
        }

        /// <summary>
        /// Formats one record according to its metric. Times are shown as minutes:seconds without
        /// an hour part, so 125.4 s becomes "2:05" and 3725 s becomes "62:05".
        /// </summary>
        private static string RecordText(Member aMember, MemberRecord aRecord, string aClubUnit)
        {
            switch (aRecord.Metric)
            {
                case "maxWeightKg":
                    // Gives, for example, "100 kg × 5", or just "100 kg" when no rep count is
                    // stored.
                    return Load(aRecord.Value, aClubUnit) + (aRecord.Reps.HasValue ? " × " + Number(aRecord.Reps.Value) : string.Empty);
                case "maxReps":
                    return Number(aRecord.Value) + " " + TextOr(aMember, "lblWbRepsShort", "herh.");
                case "bestTimeSec":
                case "longestHoldSec":
                    int lSec = (int)Math.Round(aRecord.Value);
                    return string.Format("{0}:{1:00}", lSec / 60, lSec % 60);
                case "bestDistanceM":
                    return Number(aRecord.Value) + " m";
                default:
                    // Metrics not listed above fall back to the record's own DisplayValue.
                    return aRecord.DisplayValue;
            }
        }
    }
}
