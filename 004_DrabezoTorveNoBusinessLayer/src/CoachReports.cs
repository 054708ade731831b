/*
 * Builds read-only coach reports from completed workout sessions and their sets, and each query
 * opens its own connection from the connected user. GetCompletion and GetWorkSets share one SQL
 * filter (date range, member, coach, group) and one parameter setup, and both run their query only
 * when the workout table exists. GetCompletion folds session rows into per-member and per-week
 * totals and adds the empty weeks. GetWorkSets feeds ToPoints, which reduces each session's sets
 * to one progress point, and GetProgress and GetProgressOverview are built on those points.
 * GetMemberExercises and GetCoaches supply the lists for the pickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Workout/coach reports, read-only over the <c>Fitness.STWORKOUTSESSION</c> data:
    /// <list type="bullet">
    /// <item><b>Completion</b> - planned vs done sessions per member / per week, filterable by member, coach and group.</item>
    /// <item><b>Progress</b> - per exercise: estimated 1-RM per session plus recorded maxes,
    /// so progress and plateaus are visible to the coach.</item>
    /// </list>
    /// Coaches are the employees linked to member schemes (<c>Fitness.STMEMBERSCHEME.emp_id</c>).
    /// </summary>
    public class CoachReports : BusinessObject
    {
        /// <summary>
        /// Every query below opens its connection through this user, so it must be set before any
        /// report method is called.
        /// </summary>
        public CoachReports(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// The quotes are doubled because this text is spliced into the N'...' literal passed to
        /// sp_executesql. The upper date bound is exclusive. The coach and group tests read the
        /// LEFT JOINed scheme alias ms, so sessions without a scheme drop out only when a coach or
        /// group filter is set.
        /// </summary>
        private const string cSessionFilter = @"
            ws.status = ''COMPLETED'' AND ws.started_on >= @from AND ws.started_on < @to
            AND (@member_id IS NULL OR ws.member_id = @member_id)
            AND (@coach_id IS NULL OR ms.emp_id = @coach_id)
            AND (@group_id IS NULL OR ms.group_id = @group_id)";

        /// <summary>
        /// Row cap for the session query. GetCompletion sets Capped when it reads this many rows,
        /// because the query may then have cut off more.
        /// </summary>
        public const int MaxSessions = 50000;

        private static void AddFilter(SqlCommand aCommand, CoachReportFilter aFilter)
        {
            aCommand.Parameters.AddWithValue("@from", aFilter.From);
            aCommand.Parameters.AddWithValue("@to", aFilter.To);
            // A missing id is sent as DBNull, so the matching "@x IS NULL OR" test in
            // cSessionFilter passes every row. All seven parameters are always added because both
            // filtered queries declare all of them to sp_executesql.
            aCommand.Parameters.AddWithValue("@member_id", (object)aFilter.MemberId ?? DBNull.Value);
            aCommand.Parameters.AddWithValue("@coach_id", (object)aFilter.CoachId ?? DBNull.Value);
            aCommand.Parameters.AddWithValue("@group_id", (object)aFilter.GroupId ?? DBNull.Value);
            aCommand.Parameters.AddWithValue("@exercise_id", (object)aFilter.ExerciseId ?? DBNull.Value);
            aCommand.Parameters.AddWithValue("@top", MaxSessions); // safety cap, flagged in Capped
        }

        /// <summary>Start of the week (Monday) a date falls into.</summary>
        public static DateTime WeekStart(DateTime aDate)
        {
            // Maps Sunday=0..Saturday=6 to days since Monday. Wednesday gives -(3+6)%7 = -2, so
            // the date moves back two days. Sunday gives -6, so it moves back to the previous
            // Monday. The time of day is dropped first, so equal weeks match as dictionary keys.
            return aDate.Date.AddDays(-((int) aDate.DayOfWeek + 6) % 7);
        }

        public CoachCompletionResult GetCompletion(CoachReportFilter aFilter)
        {
            CoachCompletionResult lResult = new CoachCompletionResult();
            // The inner query runs only when the session table exists; otherwise the batch returns
            // no rows and the result stays empty. TOP with ORDER BY started_on DESC keeps the
            // newest sessions when the cap is reached. The subquery counts distinct exercise
            // positions that have at least one done set.
            const string lSql = @"
IF OBJECT_ID('Fitness.STWORKOUTSESSION', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT TOP (@top) ws.session_id, ws.member_id, ws.started_on, ISNULL(ws.exercises_planned, 0), ISNULL(ws.sets_planned, 0), ISNULL(ws.sets_done, 0),
               (SELECT COUNT(DISTINCT st.exercise_sequence_no) FROM Fitness.STWORKOUTSESSIONSET st WHERE st.session_id = ws.session_id AND st.done = 1),
               LTRIM(CONCAT(m.surname, '' '', m.name)), LTRIM(ISNULL(CONCAT(e.firstname, '' '', e.name), ''''))
        FROM Fitness.STWORKOUTSESSION ws
        INNER JOIN Member.STMEMBER m ON m.member_id = ws.member_id
        LEFT JOIN Fitness.STMEMBERSCHEME ms ON ms.memberscheme_id = ws.memberscheme_id
        LEFT JOIN Employee.STEMP e ON e.emp_id = ms.emp_id
        WHERE " + cSessionFilter + @"
        ORDER BY ws.started_on DESC',
        N'@from datetime, @to datetime, @member_id int, @coach_id int, @group_id int, @exercise_id int, @top int',
        @from, @to, @member_id, @coach_id, @group_id, @exercise_id, @top;";
            // Both aggregations are filled in the same single pass over the reader, keyed by
            // member id and by week start.
            Dictionary<int, CoachCompletionRow> lMembers = new Dictionary<int, CoachCompletionRow>();
            Dictionary<DateTime, CoachCompletionWeek> lWeeks = new Dictionary<DateTime, CoachCompletionWeek>();
            int lSessionCount = 0;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
            {
                AddFilter(lCommand, aFilter);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lSessionCount++;
                        int lMemberId = lReader.GetInt32(1);
                        DateTime lDate = lReader.GetDateTime(2);
                        // ISNULL in the SQL turns a missing plan or count into 0, so these
                        // conversions never see DBNull.
                        int lPlanned = Convert.ToInt32(lReader.GetValue(3));
                        int lSets = Convert.ToInt32(lReader.GetValue(4));
                        int lSetsDone = Convert.ToInt32(lReader.GetValue(5));
                        // Clamped to the planned count, so ExercisesDone never exceeds
                        // ExercisesPlanned in the member or week sums.
                        int lExercisesDone = Math.Min(Convert.ToInt32(lReader.GetValue(6)), lPlanned);

                        // The first row seen for a member creates the row and supplies the name,
                        // coach and last-session date. Later rows only add to its totals.
                        if (!lMembers.TryGetValue(lMemberId, out CoachCompletionRow lRow))
                        {
                            lRow = new CoachCompletionRow
                            {
                                MemberId = lMemberId,
                                Member = lReader.GetString(7),
                                Coach = lReader.GetString(8),
                                LastSession = lDate // rows arrive newest first
                            };
                            lMembers[lMemberId] = lRow;
                        }
                        lRow.Sessions++;
                        lRow.ExercisesPlanned += lPlanned;
                        lRow.ExercisesDone += lExercisesDone;
                        lRow.SetsPlanned += lSets;
                        lRow.SetsDone += lSetsDone;

                        // Sessions are grouped by the Monday of their week, for example any date
                        // from Monday the 3rd through Sunday the 9th maps to the 3rd.
                        DateTime lWeekOf = WeekStart(lDate);
                        if (!lWeeks.TryGetValue(lWeekOf, out CoachCompletionWeek lWeek))
                            lWeeks[lWeekOf] = lWeek = new CoachCompletionWeek { WeekStart = lWeekOf };
                        lWeek.Sessions++;
                        lWeek.ExercisesPlanned += lPlanned;
                        lWeek.ExercisesDone += lExercisesDone;
                    }
                }
            }

            // Weeks with zero sessions inside the range, so the weekly chart has no gaps
            for (DateTime lWeekOf = WeekStart(aFilter.From); lWeekOf < aFilter.To; lWeekOf = lWeekOf.AddDays(7))
            {
                // The walk starts at the Monday of From, so the week holding From is included even
                // when From is mid-week.
                if (!lWeeks.ContainsKey(lWeekOf))
                    lWeeks[lWeekOf] = new CoachCompletionWeek { WeekStart = lWeekOf };
            }

            // A null Pct sorts as 101, after any percentage up to 100. Ties are ordered by member
            // name.
            lResult.Members = lMembers.Values.OrderBy(r => r.Pct ?? 101).ThenBy(r => r.Member).ToList();
            lResult.Weeks = lWeeks.Values.OrderBy(w => w.WeekStart).ToList();
            // Reaching the cap means the TOP limit may have dropped older sessions, so the totals
            // can be partial.
            lResult.Capped = lSessionCount >= MaxSessions;
            return lResult;
        }

        /// <summary>Exercises a member has actually trained - for the exercise picker.</summary>
        public List<CoachExerciseOption> GetMemberExercises(int aMemberId)
        {
            List<CoachExerciseOption> lList = new List<CoachExerciseOption>();
            const string lSql = @"
IF OBJECT_ID('Fitness.STWORKOUTSESSIONSET', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT st.exercise_id, MAX(st.exercise_description), COUNT(DISTINCT st.session_id), MAX(ws.started_on)
        FROM Fitness.STWORKOUTSESSIONSET st
        INNER JOIN Fitness.STWORKOUTSESSION ws ON ws.session_id = st.session_id
        WHERE ws.member_id = @member_id AND ws.status = ''COMPLETED'' AND st.done = 1 AND st.exercise_id IS NOT NULL
        GROUP BY st.exercise_id
        ORDER BY COUNT(DISTINCT st.session_id) DESC, MAX(st.exercise_description)',
        N'@member_id int', @member_id;";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lList.Add(new CoachExerciseOption
                        {
                            ExerciseId = lReader.GetInt32(0),
                            Exercise = lReader.IsDBNull(1) ? string.Empty : lReader.GetString(1),
                            Sessions = Convert.ToInt32(lReader.GetValue(2)),
                            LastOn = lReader.GetDateTime(3)
                        });
                    }
                }
            }
            return lList;
        }

        /// <summary>
        /// One done set row of a completed session, with the session's member and start date copied
        /// onto it.
        /// </summary>
        private sealed class WorkSet
        {
            public int SessionId;
            public int MemberId;
            public string Member;
            public int ExerciseId;
            public string Exercise;
            public DateTime Date;
            public string RepUnit;
            public string WeightUnit;
            public decimal? Reps;
            public decimal? Weight;
        }

        /// <summary>Every done work set of the filter, oldest first.</summary>
        private List<WorkSet> GetWorkSets(CoachReportFilter aFilter)
        {
            List<WorkSet> lList = new List<WorkSet>();
            // Rows whose planned_type is W are left out, and a null type counts as N so it stays
            // in. Units default to reps and kg when they are not stored.
            const string lSql = @"
IF OBJECT_ID('Fitness.STWORKOUTSESSIONSET', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT TOP (@top) st.session_id, ws.member_id, LTRIM(CONCAT(m.surname, '' '', m.name)), st.exercise_id, ISNULL(st.exercise_description, ''''),
               ws.started_on, ISNULL(st.rep_unit, ''reps''), ISNULL(st.weight_unit, ''kg''), st.actual_number, st.actual_weight
        FROM Fitness.STWORKOUTSESSIONSET st
        INNER JOIN Fitness.STWORKOUTSESSION ws ON ws.session_id = st.session_id
        INNER JOIN Member.STMEMBER m ON m.member_id = ws.member_id
        LEFT JOIN Fitness.STMEMBERSCHEME ms ON ms.memberscheme_id = ws.memberscheme_id
        WHERE " + cSessionFilter + @"
            AND st.done = 1 AND st.exercise_id IS NOT NULL AND ISNULL(st.planned_type, ''N'') <> ''W''
            AND (@exercise_id IS NULL OR st.exercise_id = @exercise_id)
        ORDER BY ws.started_on DESC',
        N'@from datetime, @to datetime, @member_id int, @coach_id int, @group_id int, @exercise_id int, @top int',
        @from, @to, @member_id, @coach_id, @group_id, @exercise_id, @top;";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
            {
                AddFilter(lCommand, aFilter);
                // Replaces the session cap set by AddFilter with a larger cap that applies to set
                // rows. No Capped flag is reported for this query.
                lCommand.Parameters["@top"].Value = 500000;
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lList.Add(new WorkSet
                        {
                            SessionId = lReader.GetInt32(0),
                            MemberId = lReader.GetInt32(1),
                            Member = lReader.GetString(2),
                            ExerciseId = lReader.GetInt32(3),
                            Exercise = lReader.GetString(4),
                            Date = lReader.GetDateTime(5),
                            RepUnit = lReader.GetString(6),
                            WeightUnit = lReader.GetString(7),
                            Reps = lReader.IsDBNull(8) ? (decimal?) null : lReader.GetDecimal(8),
                            Weight = lReader.IsDBNull(9) ? (decimal?) null : lReader.GetDecimal(9)
                        });
                    }
                }
            }
            // Reversing the newest-first rows gives oldest-first order, which GetProgress and
            // GetProgressOverview rely on when they take the last set as the newest.
            lList.Reverse(); // the query delivers newest first; the points want oldest first
            return lList;
        }

        private static bool IsRepsKg(WorkSet aSet)
        {
            // Both unit checks ignore case, so "KG" or "Reps" still count.
            return string.Equals(aSet.RepUnit, "reps", StringComparison.OrdinalIgnoreCase)
                && string.Equals(aSet.WeightUnit, "kg", StringComparison.OrdinalIgnoreCase);
        }

        private static List<CoachProgressPoint> ToPoints(IEnumerable<WorkSet> aSets)
        {
            return aSets.GroupBy(s => s.SessionId).Select(g =>
            {
                // All sets of one session share the session's started_on, so the first set's date
                // stands for the point.
                CoachProgressPoint lPoint = new CoachProgressPoint { SessionId = g.Key, Date = g.First().Date };
                foreach (WorkSet lSet in g)
                {
                    // Rep counts are compared only for sets measured in reps, so timed or other
                    // units never set BestReps.
                    if (string.Equals(lSet.RepUnit, "reps", StringComparison.OrdinalIgnoreCase) && lSet.Reps.HasValue
                        && (lPoint.BestReps == null || lSet.Reps > lPoint.BestReps))
                    {
                        lPoint.BestReps = lSet.Reps;
                    }
                    // Only weighted reps/kg sets with a positive weight count toward the heaviest
                    // set and the 1-RM estimate.
                    if (IsRepsKg(lSet) && lSet.Weight.HasValue && lSet.Weight > 0)
                    {
                        // The heaviest weight wins. On equal weight the set with more reps wins,
                        // but a null rep count never replaces the current best because the lifted
                        // comparison is false.
                        if (lPoint.BestWeightKg == null || lSet.Weight > lPoint.BestWeightKg
                            || (lSet.Weight == lPoint.BestWeightKg && lSet.Reps > lPoint.BestWeightReps))
                        {
                            lPoint.BestWeightKg = lSet.Weight;
                            lPoint.BestWeightReps = lSet.Reps;
                        }
                        decimal? lE1Rm = MemberMaxes.EstimateOneRm(lSet.Weight, lSet.Reps);
                        // Keeps the highest estimate in the session. A null estimate leaves the
                        // point unchanged, so E1Rm stays null if no set yields one.
                        if (lE1Rm.HasValue && (lPoint.E1Rm == null || lE1Rm > lPoint.E1Rm))
                        {
                            lPoint.E1Rm = lE1Rm;
                        }
                    }
                }
                return lPoint;
            }).OrderBy(p => p.Date).ToList();
        }

        public CoachProgressResult GetProgress(int aMemberId, int aExerciseId, DateTime aFrom, DateTime aTo)
        {
            // The filter is built here with no coach or group limit.
            CoachReportFilter lFilter = new CoachReportFilter { From = aFrom, To = aTo, MemberId = aMemberId, ExerciseId = aExerciseId };
            List<WorkSet> lSets = GetWorkSets(lFilter);
            // The recorded maxes are sorted oldest first so they line up with the points in time.
            List<MemberMax> lMaxes = new MemberMaxes(ConnectedUser).GetHistory(aMemberId, aExerciseId).OrderBy(m => m.AchievedOn).ToList();
            return new CoachProgressResult
            {
                ExerciseId = aExerciseId,
                Exercise = lSets.LastOrDefault()?.Exercise ?? lMaxes.LastOrDefault()?.ExerciseDescription ?? string.Empty,
                Points = ToPoints(lSets),
                Maxes = lMaxes
            };
        }

        /// <summary>Progress of every exercise a member trained in the range, with start-to-end estimated 1-RM change.</summary>
        public List<CoachProgressRow> GetProgressOverview(CoachReportFilter aFilter)
        {
            List<CoachProgressRow> lList = new List<CoachProgressRow>();
            foreach (IGrouping<(int, int), WorkSet> lGroup in GetWorkSets(aFilter).GroupBy(s => (s.MemberId, s.ExerciseId)))
            {
                // Only sessions with a 1-RM estimate count, so a member-exercise pair trained only
                // with non-kg or unweighted sets is skipped.
                List<CoachProgressPoint> lPoints = ToPoints(lGroup).Where(p => p.E1Rm != null).ToList();
                if (lPoints.Count == 0)
                    continue;
                // GroupBy keeps the oldest-first order within a group, so the last set holds the
                // newest member name and exercise description.
                WorkSet lLast = lGroup.Last();
                lList.Add(new CoachProgressRow
                {
                    MemberId = lGroup.Key.Item1,
                    Member = lLast.Member,
                    ExerciseId = lGroup.Key.Item2,
                    Exercise = lLast.Exercise,
                    Sessions = lPoints.Count,
                    FirstOn = lPoints.First().Date,
                    LastOn = lPoints.Last().Date,
                    FirstE1Rm = lPoints.First().E1Rm,
                    LastE1Rm = lPoints.Last().E1Rm,
                    BestE1Rm = lPoints.Max(p => p.E1Rm)
                });
            }
            return lList.OrderBy(r => r.Member).ThenBy(r => r.Exercise).ToList();
        }

        /// <summary>Employees actually linked to a member scheme - the coach pool.</summary>
        public List<KeyValuePair<int, string>> GetCoaches()
        {
            List<KeyValuePair<int, string>> lList = new List<KeyValuePair<int, string>>();
            // The employee id passed as @control_panel is left out. Only employees referenced by
            // at least one member scheme are listed.
            const string lSql = @"
SELECT e.emp_id, LTRIM(CONCAT(e.firstname, ' ', e.name))
FROM Employee.STEMP e
WHERE e.emp_id <> @control_panel AND EXISTS (SELECT 1 FROM Fitness.STMEMBERSCHEME ms WHERE ms.emp_id = e.emp_id)
ORDER BY 2";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@control_panel", 1);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lList.Add(new KeyValuePair<int, string>(lReader.GetInt32(0), lReader.GetString(1)));
                    }
                }

                // Coach employees not yet in the list
                try
                {
                    // Adds the ids that GetCoachEmployeeIds returns but the SQL list lacks. Ids
                    // that FindById cannot resolve are skipped.
                    foreach (int lCoachId in ConnectedUser.Employees.GetCoachEmployeeIds().Where(id => lList.All(c => c.Key != id)))
                    {
                        Employee lCoach = ConnectedUser.Employees.FindById(lCoachId);
                        if (lCoach != null)
                            lList.Add(new KeyValuePair<int, string>(lCoachId, lCoach.FullName));
                    }
                }
                catch (Exception)
                {
                    // Best-effort; the picker simply stays without these coaches
                }
            }
            // The merged list is sorted by name again, because the added coaches were appended
            // after the SQL-sorted rows.
            return lList.OrderBy(c => c.Value).ToList();
        }
    }
}
