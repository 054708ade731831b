/*
 * Holds the schemes of one member as a data table filled once at construction, either all rows or
 * only the active ones, and wraps its rows as MemberScheme objects in a list that is built lazily,
 * ordered by memberscheme_id and numbered from 1. Edits go to the table and are written back by
 * Update, which drops the cached list so the next read rebuilds it. AddScheme creates a row copied
 * from a template scheme or built from the given values, and DeleteScheme removes a scheme and
 * renumbers the rest. GetCountsByScheme supplies per-scheme day counts, which GetWeeklyTargets
 * combines with logging dates into weekly targets.
 */
using static Drabezo.TorveNo.DataLayer.DLFitness;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSchemes : BusinessObject
    {
        #region Fields

        /// <summary>
        /// Rows of this member's schemes; the same table instance lives as long as the object, and
        /// every add, delete and Update acts on it.
        /// </summary>
        private readonly STMEMBERSCHEMEDataTable mData;
        /// <summary>
        /// Cached wrappers over the rows; null means not built yet, and AddScheme and Update set it
        /// back to null so the next SchemeList read rebuilds it from the table.
        /// </summary>
        private List<MemberScheme> mList;
        private readonly int mMemberId;

        #endregion Fields

        #region Properties

        public int MemberId
        {
            get { return mMemberId; }
        }

        public STMEMBERSCHEMEDataTable Schemes
        {
            get { return mData; }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Loads the rows right away, so the data reflects the database at construction time;
        /// aOnlyActive picks FillByMemberIdActive instead of FillByMemberID.
        /// </summary>
        public MemberSchemes(ConnectedUser aConnectedUser, int aMemberId, bool aOnlyActive = false)
        {
            ConnectedUser = aConnectedUser;
            mData = new STMEMBERSCHEMEDataTable();
            mMemberId = aMemberId;
            using (var lAdapter = TableAdapters.MemberSchemeTableAdapter)
            {
                if (aOnlyActive)
                {
                    lAdapter.FillByMemberIdActive(mData, aMemberId);
                }
                else
                {
                    lAdapter.FillByMemberID(mData, aMemberId);
                }
            }
        }
        #endregion Constructors

        #region Methods

        public List<MemberScheme> SchemeList
        {
            get
            {
                if (mList == null)
                {
                    mList = new List<MemberScheme>();
                    int lCounter = 1;
                    // An empty filter with a sort string returns the table's current rows ordered
                    // by memberscheme_id, so sequence numbers follow id order: rows with ids 7, 3
                    // and 12 get SequenceNo 2, 1 and 3.
                    DataRow[] lRows = Schemes.Select("", "memberscheme_id");
                    foreach (STMEMBERSCHEMERow lRow in lRows)
                    {
                        var lMUscleMember = new MemberScheme(ConnectedUser, lRow);
                        lMUscleMember.SequenceNo = lCounter;
                        lCounter++;
                        mList.Add(lMUscleMember);
                    }
                }

                return mList;
            }
        }

        /// <summary>
        /// Writes all pending inserts, edits and deletes of the table through the adapter, then
        /// clears the cached list so the wrappers are rebuilt from the saved rows.
        /// </summary>
        public void Update()
        {
            using (var lAdapter = TableAdapters.MemberSchemeTableAdapter)
            {
                lAdapter.Update(Schemes);
                mList = null;
            }
        }

        public struct SchemeCounts
        {
            public int DayCount;
            public int ExerciseCount;
        }

        /// <summary>
        /// Returns the day/exercise count of the given member schemes with a
        /// single grouped query instead of loading the full STMEMBERSCHEMEEXERCISE
        /// rows of each scheme. Schemes without exercises are not in the result.
        /// </summary>
        public Dictionary<int, SchemeCounts> GetCountsByScheme(IEnumerable<int> aMemberSchemeIds)
        {
            var lResult = new Dictionary<int, SchemeCounts>();
            // Duplicate ids collapse so the IN list names each id once; a null or empty input
            // returns an empty dictionary without touching the database.
            var lIds = aMemberSchemeIds != null ? aMemberSchemeIds.Distinct().ToList() : new List<int>();
            if (lIds.Count == 0)
            {
                return lResult;
            }
            // The ids are joined into the statement text, so ids 4 and 9 become IN (4,9). DayCount
            // is the number of distinct program_sequence_no values and ExerciseCount the number of
            // rows: a scheme with rows on sequence numbers 1, 1 and 2 gives DayCount 2 and
            // ExerciseCount 3.
            string lIdList = string.Join(",", lIds);
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(
                "SELECT memberscheme_id, COUNT(DISTINCT program_sequence_no), COUNT(*) " +
                "FROM Fitness.STMEMBERSCHEMEEXERCISE WHERE memberscheme_id IN (" + lIdList + ") " +
                "GROUP BY memberscheme_id", lConnection))
            using (var lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    // The query groups by memberscheme_id, so each key arrives in one row and is
                    // written once.
                    lResult[lReader.GetInt32(0)] = new SchemeCounts
                    {
                        DayCount = lReader.GetInt32(1),
                        ExerciseCount = lReader.GetInt32(2)
                    };
                }
            }
            return lResult;
        }

        /// <summary>
        /// Program-target window in days for schemes without an employee:
        /// such a scheme only counts towards the member's weekly target when
        /// it was logged on within this window.
        /// </summary>
        public const int OwnWorkoutTargetWindowDays = 28;

        /// <summary>
        /// The weekly target of every current member scheme: the number of
        /// distinct program days of schemes that contribute at least one day.
        /// Schemes with an employee always contribute; schemes without one
        /// contribute only when they have been logged on within the own-workout
        /// window; schemes without exercises contribute nothing. Schemes that
        /// are not current are excluded.
        /// </summary>
        public Dictionary<int, int> GetWeeklyTargets(DateTime aNow, Dictionary<int, SchemeCounts> aCounts, Dictionary<int, SchemeAdherence> aAdherence)
        {
            var lTargets = new Dictionary<int, int>();
            // The cutoff is midnight of aNow's date minus 28 days, so the comparison below works
            // on whole days rather than on the time of aNow.
            DateTime lLoggingCutoff = aNow.Date.AddDays(-OwnWorkoutTargetWindowDays);
            foreach (MemberScheme lScheme in SchemeList)
            {
                if (lScheme.GetMemberStatus(aNow) != "current")
                {
                    continue;
                }
                // A null counts dictionary, or a scheme missing from it, gives 0 days and skips
                // the scheme below; this matches GetCountsByScheme leaving out schemes without
                // exercises.
                int lDayCount = aCounts != null && aCounts.TryGetValue(lScheme.Id, out SchemeCounts lCounts)
                    ? lCounts.DayCount
                    : 0;
                if (lDayCount <= 0)
                {
                    continue;
                }
                // Schemes with an employee skip the logging check entirely.
                if (!lScheme.EmployeeId.HasValue)
                {
                    DateTime? lLastLoggedOn = aAdherence != null && aAdherence.TryGetValue(lScheme.Id, out SchemeAdherence lAdherence)
                        ? lAdherence.LastLoggedOn
                        : (DateTime?)null;
                    // A last log at any time on the cutoff day still counts; a log 29 days back, a
                    // missing adherence entry or a null LastLoggedOn drops the scheme.
                    bool lWorkedOut = lLastLoggedOn.HasValue && lLastLoggedOn.Value >= lLoggingCutoff;
                    if (!lWorkedOut)
                    {
                        continue;
                    }
                }
                // The target value is the scheme's number of distinct program days.
                lTargets[lScheme.Id] = lDayCount;
            }
            return lTargets;
        }

        /// <summary>
        /// Does nothing when the id is not a row of the table. Otherwise it removes the wrapper
        /// from the cached list, marks the row deleted so the next Update removes it from the
        /// database, and renumbers the remaining wrappers from 1.
        /// </summary>
        public void DeleteScheme(int aId)
        {
            if (Schemes.FindBymemberscheme_id(aId) != null)
            {
                foreach (MemberScheme lScheme in SchemeList)
                {
                    if (lScheme.Id == aId)
                    {
                        // Removing inside the foreach works only because the loop breaks right
                        // after; continuing would throw once the list has changed.
                        SchemeList.Remove(lScheme);
                        break;
                    }
                }
                Schemes.FindBymemberscheme_id(aId).Delete();
                ReSequence();
            }
        }

        /// <summary>
        /// Checks the table first, then searches the cached wrappers by Id; returns null when the
        /// table has no such row.
        /// </summary>
        public MemberScheme FindById(int aId)
        {
            if (Schemes.FindBymemberscheme_id(aId) != null)
            {
                MemberScheme lReportType = null;
                foreach (MemberScheme lScheme in SchemeList)
                {
                    if (lScheme.Id == aId)
                    {
                        lReportType = lScheme;
                        break;
                    }
                }
                return lReportType;
            }
            return null;
        }

        /// <summary>
        /// Renumbers the cached wrappers 1, 2, 3 in list order, closing the gap a deletion leaves.
        /// </summary>
        private void ReSequence()
        {
            int lCounter = 1;
            foreach (MemberScheme lMType in SchemeList)
            {
                lMType.SequenceNo = lCounter;
                lCounter++;
            }
        }

        /// <summary>
        /// Builds a row with defaults (version 1, every weekday on, not archived, valid from
        /// aValidFrom or today). When aSchemeId is above 0 it copies note, level, template, group,
        /// duration and weeks from that Scheme, and title only overrides the description; otherwise
        /// the given title, note, level, template, duration and group are used. Either way the row
        /// is added, wrapped, given the next sequence number and passed to MemberScheme.Update, and
        /// the id read from the row afterwards is returned.
        /// </summary>
        public int AddScheme(int aSchemeId, string aCreatedBy,
            string title = "", int durationMinute = 0, 
            int groupId = 0, int level = 1 , string note = "", 
            int templateId = 0 , int? empid = null, DateTime? aValidFrom = null,
            int? aWeeksOverride = null)
        {
            int lResult;
            var lRow = Schemes.NewSTMEMBERSCHEMERow();
            lRow.member_id = mMemberId;
            lRow.version = 1;
            lRow.weeks = 1;
            lRow.archived = false;
            lRow.monday = true;
            lRow.tuesday = true;
            lRow.wednesday = true;
            lRow.thursday = true;
            lRow.friday = true;
            lRow.saturday = true;
            lRow.sunday = true;
            lRow.created_on = Now;
            lRow.created_by = aCreatedBy;
            lRow.valid_from = aValidFrom ?? ConnectedUser.Now.Date;
            lRow.version = 1;
            lRow.archived = false;
            lRow.last_modified_on = Now;
            // A zero templateId is replaced by the first coach report; the value is used only on
            // the path without a template scheme, since the template path takes TemplateId from
            // the scheme.
            if (templateId == 0)
            {
                templateId = ConnectedUser.Reports.FirstCoachReportId;
            }
            if (aSchemeId > 0)
            {
                Scheme lScheme = new Scheme(ConnectedUser, aSchemeId);
                lRow.note = lScheme.Note;
                if (!string.IsNullOrEmpty(title))
                {
                    lRow.description = Truncate(title,50);
                }
                else
                {
                    lRow.description = Truncate(lScheme.Description,50);
                }

                lRow.level = lScheme.Level;
                lRow.template_id = lScheme.TemplateId;
                lRow.group_id = lScheme.GroupId;
                lRow.duration_minutes = lScheme.DurationMinutes;
                lRow.source_scheme_id = aSchemeId;
                // Weeks falls back to 1 when the scheme has none; a positive override replaces it,
                // capped at 104, so 200 becomes 104 while 0 or a negative value keeps the scheme's
                // weeks.
                lRow.weeks = lScheme.Weeks ?? 1;
                if (aWeeksOverride.HasValue && aWeeksOverride.Value > 0)
                {
                    lRow.weeks = Math.Min(aWeeksOverride.Value, 104);
                }
                if (empid != null)
                {
                    lRow.emp_id = empid.Value;
                }

                Schemes.AddSTMEMBERSCHEMERow(lRow);

                var lMemberScheme = new MemberScheme(ConnectedUser, lRow);
                // Schemes.Count already includes the row just added, so with 3 existing rows the
                // new scheme gets 4.
                lMemberScheme.SequenceNo = Schemes.Count;
                lMemberScheme.Progression = lScheme.Progression;
                lMemberScheme.Update();

                if (lScheme != null)
                {
                    // The template's content is copied onto the new member scheme only after
                    // Update has run on it.
                    lMemberScheme.CloneSchemeToMemberScheme(lScheme);
                }

                lResult = lRow.memberscheme_id;
            }
            else
            {
                lRow.note = note;
                lRow.description = Truncate(title, 50);
                lRow.level = level;
                lRow.template_id = templateId;
                lRow.duration_minutes = durationMinute;
                if (groupId > 0)
                {
                    lRow.group_id = groupId;
                }
                else
                {
                    // Without a group, the first of the user's scheme groups is used, or 0 when
                    // there are none.
                    lRow.group_id = ConnectedUser.SchemeGroups.Count > 0 ? ConnectedUser.SchemeGroups[0].Id : 0;
                }
                if (empid != null)
                {
                    lRow.emp_id = empid.Value;
                }
                lRow.Setvalid_untilNull();

                Schemes.AddSTMEMBERSCHEMERow(lRow);

                var lMemberScheme = new MemberScheme(ConnectedUser, lRow);
                lMemberScheme.SequenceNo = Schemes.Count;

                lMemberScheme.Update();
                lResult = lRow.memberscheme_id;

                InsertLoggingInformation($"Add new memberscheme {lResult} for member {mMemberId}", nameof(AddScheme));
            }
            // Drops the cached list so the new row appears in SchemeList, with sequence numbers
            // recomputed from id order.
            mList = null;

            return lResult;
        }
        #endregion Methods
    }
}
