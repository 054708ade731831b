/*
 * Reads and writes a member's coaching data: completed workout sessions and their sets, per-scheme
 * adherence and size counts, personal records, and a health record with its version history. Each
 * query runs on a connection from the connected user that is disposed when the call ends. Most
 * reads first test OBJECT_ID or COL_LENGTH and run the real query through sp_executesql only when
 * the table or column exists, so a missing table gives an empty result rather than an error.
 * SaveHealthFromForm reads the current record with GetHealth, merges it with the answers and
 * passes the result to SaveHealth, which upserts the record, appends a history row and then writes
 * a member log entry. DuplicateWorkout and SaveAsTemplate each copy a scheme with its days and
 * exercises inside one transaction, building their column lists from sys.columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Coaching-data uit de nieuwe set4-tabellen. Server-side rekenen: de app
    /// krijgt per workout een adherence-regel en per workout-detail de set-stream,
    /// zonder rijen en detailsets van alle leden te hoeven downloaden.
    /// Alles fail closed als de tabellen ontbreken (migratie nog niet gedraaid).
    /// </summary>
    public class MemberCoachingStore : BusinessObject
    {
        /// <summary>
        /// Every method reaches the database through this ConnectedUser, so it must be set before
        /// any call.
        /// </summary>
        public MemberCoachingStore(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>Voltooide sessies van het lid, nieuwste eerst (top begrensd).</summary>
        public List<MemberWorkoutSession> GetSessions(int aMemberId, int aTop = 200)
        {
            List<MemberWorkoutSession> lResult = new List<MemberWorkoutSession>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // When the table is absent the IF skips the SELECT, no result set comes back, Read
                // returns false at once and the empty list is returned. Quotes inside the N'...'
                // literal are doubled, so ''COMPLETED'' reaches the inner statement as
                // 'COMPLETED'.
                using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Fitness.STWORKOUTSESSION', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT TOP (@top) session_id, ISNULL(memberscheme_id, 0), ISNULL(scheme_description, ''''), ISNULL(day_description, ''''), started_on,
               ISNULL(duration_sec, 0), rpe, ISNULL(note, ''''), ISNULL(sets_done, 0), ISNULL(sets_planned, 0), ISNULL(total_reps, 0),
               ISNULL(total_volume, 0), ISNULL(exercises_planned, 0)
        FROM Fitness.STWORKOUTSESSION
        WHERE member_id = @member_id AND status = ''COMPLETED''
        ORDER BY started_on DESC',
        N'@member_id int, @top int', @member_id, @top;", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // @top bounds the row count after ordering, so the default of 200 keeps the
                    // 200 most recent completed sessions.
                    lCommand.Parameters.AddWithValue("@top", aTop);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // Ordinals follow the SELECT column order. Text columns are wrapped in
                            // ISNULL so GetString never meets DBNull, and rpe is the only nullable
                            // value here, so it alone is checked with IsDBNull. Convert.ToInt32
                            // over GetValue accepts whatever numeric type the column holds.
                            lResult.Add(new MemberWorkoutSession
                            {
                                SessionId = lReader.GetInt32(0),
                                MemberSchemeId = Convert.ToInt32(lReader.GetValue(1)),
                                Workout = lReader.GetString(2),
                                Day = lReader.GetString(3),
                                StartedOn = lReader.GetDateTime(4),
                                DurationSec = Convert.ToInt32(lReader.GetValue(5)),
                                Rpe = lReader.IsDBNull(6) ? (int?)null : Convert.ToInt32(lReader.GetValue(6)),
                                Note = lReader.GetString(7),
                                SetsDone = Convert.ToInt32(lReader.GetValue(8)),
                                SetsPlanned = Convert.ToInt32(lReader.GetValue(9)),
                                TotalReps = Convert.ToInt32(lReader.GetValue(10)),
                                TotalVolume = Convert.ToDecimal(lReader.GetValue(11)),
                                Exercises = Convert.ToInt32(lReader.GetValue(12))
                            });
                        }
                        // Returning inside the using blocks still disposes the reader, command and
                        // connection.
                        return lResult;
                    }
                }
            }
        }

        /// <summary>Alle sets van de opgegeven sessies (chunked door de caller).</summary>
        public List<MemberWorkoutSet> GetSets(IEnumerable<int> aSessionIds)
        {
            List<MemberWorkoutSet> lResult = new List<MemberWorkoutSet>();
            // Distinct keeps each id once, so [5, 5, 7] yields "5,7" in the IN list.
            List<int> lIds = aSessionIds.Distinct().ToList();
            // Without ids the IN clause would be "IN ()", which is invalid SQL, so the method
            // returns before any connection is opened.
            if (lIds.Count == 0) return lResult;
            // The exercise name is the catalogue description when it is non-blank after LTRIM,
            // otherwise the stored exercise_description, otherwise empty. The count is the actual
            // number passed through float to text (for example 8.0 becomes "8"), or the planned
            // text if there is no actual. The weight is the actual weight or, failing that, the
            // planned weight, and it may still be NULL. Rows come grouped per session in exercise
            // and set order.
            string lSql = @"
SELECT s.session_id, ISNULL(s.exercise_sequence_no, 0), COALESCE(NULLIF(LTRIM(e.description), ''), s.exercise_description, ''), ISNULL(s.set_no, 0),
       ISNULL(CONVERT(nvarchar(20), CONVERT(float, s.actual_number)), ISNULL(s.planned_number, '')), ISNULL(s.actual_weight, s.planned_weight), ISNULL(s.rep_unit, ''), ISNULL(s.weight_unit, ''), ISNULL(s.done, 0)
FROM Fitness.STWORKOUTSESSIONSET s
LEFT JOIN Fitness.STEXERCISE e ON e.exercise_id = s.exercise_id
WHERE s.session_id IN (" + string.Join(",", lIds) + @")
ORDER BY s.session_id, s.exercise_sequence_no, s.set_no";
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // Number is read with Convert.ToString because both branches of its SQL
                        // expression produce text. A NULL done flag becomes 0 in SQL and so false
                        // here.
                        lResult.Add(new MemberWorkoutSet
                        {
                            SessionId = lReader.GetInt32(0),
                            ExerciseSequenceNo = Convert.ToInt32(lReader.GetValue(1)),
                            Exercise = lReader.GetString(2),
                            SetNo = Convert.ToInt32(lReader.GetValue(3)),
                            Number = Convert.ToString(lReader.GetValue(4)),
                            Weight = lReader.IsDBNull(5) ? (decimal?)null : Convert.ToDecimal(lReader.GetValue(5)),
                            RepUnit = lReader.GetString(6),
                            WeightUnit = lReader.GetString(7),
                            Done = Convert.ToBoolean(lReader.GetValue(8))
                        });
                    }
                    return lResult;
                }
            }
        }

        /// <summary>Per memberscheme adherence-aggregatie (aantal + laatste).</summary>
        public Dictionary<int, MemberWorkoutAdherence> GetAdherence(int aMemberId)
        {
            // Keyed by memberscheme_id. The SQL drops NULL scheme ids, so the key conversion never
            // sees DBNull.
            Dictionary<int, MemberWorkoutAdherence> lResult = new Dictionary<int, MemberWorkoutAdherence>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Fitness.STWORKOUTSESSION', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT memberscheme_id, COUNT(*), MAX(started_on) FROM Fitness.STWORKOUTSESSION
        WHERE member_id = @member_id AND status = ''COMPLETED'' AND memberscheme_id IS NOT NULL
        GROUP BY memberscheme_id',
        N'@member_id int', @member_id;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // GROUP BY gives one row per scheme, so each key is written once. For example,
                    // three completed sessions on scheme 12 give {12: Sessions 3, Last = the
                    // latest started_on}.
                    while (lReader.Read())
                        lResult[Convert.ToInt32(lReader.GetValue(0))] = new MemberWorkoutAdherence
                        {
                            Sessions = lReader.GetInt32(1),
                            Last = lReader.GetDateTime(2)
                        };
                    return lResult;
                }
            }
        }

        /// <summary>Per memberscheme opbouw-omvang: (aantal dagen, aantal oefeningen, cover_url lege string als kolom ontbreekt).</summary>
        public Dictionary<int, (int Days, int Exercises, string Cover)> GetWorkoutCounts(int aMemberId)
        {
            // The statement is built at run time. When cover_url is missing, the fourth column
            // becomes the literal '' (N'''''' unescapes to two quote characters inside @sql), so
            // the SELECT still compiles. Days and exercises are counted with correlated
            // subqueries, so a scheme with neither reports (0, 0, cover). Unlike the other reads,
            // nothing checks first that the scheme tables exist.
            Dictionary<int, (int Days, int Exercises, string Cover)> lResult = new Dictionary<int, (int, int, string)>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @sql nvarchar(max) = N'
SELECT s.memberscheme_id,
       (SELECT COUNT(*) FROM Fitness.STMEMBERSCHEMEDAY d WHERE d.memberscheme_id = s.memberscheme_id),
       (SELECT COUNT(*) FROM Fitness.STMEMBERSCHEMEEXERCISE e WHERE e.memberscheme_id = s.memberscheme_id), '
    + CASE WHEN COL_LENGTH('Fitness.STMEMBERSCHEME', 'cover_url') IS NULL THEN N'''''' ELSE N'ISNULL(s.cover_url, '''')' END + N'
FROM Fitness.STMEMBERSCHEME s WHERE s.member_id = @member_id';
EXEC sp_executesql @sql, N'@member_id int', @member_id;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lResult[lReader.GetInt32(0)] = (lReader.GetInt32(1), lReader.GetInt32(2), lReader.GetString(3));
                    return lResult;
                }
            }
        }

        /// <summary>PR's van het lid.</summary>
        public List<MemberPersonalRecord> GetRecords(int aMemberId)
        {
            // Rows with a NULL value are filtered out in SQL, so Convert.ToDecimal on column 3
            // always gets a value. Only previous_value is nullable.
            List<MemberPersonalRecord> lResult = new List<MemberPersonalRecord>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Fitness.STMEMBERRECORD', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT r.exercise_id, COALESCE(NULLIF(LTRIM(e.description), ''''), r.exercise_description, ''''), ISNULL(r.metric, ''''), r.value, r.previous_value, r.achieved_on
        FROM Fitness.STMEMBERRECORD r
        LEFT JOIN Fitness.STEXERCISE e ON e.exercise_id = r.exercise_id
        WHERE r.member_id = @member_id AND r.value IS NOT NULL
        ORDER BY r.achieved_on DESC',
        N'@member_id int', @member_id;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lResult.Add(new MemberPersonalRecord
                        {
                            ExerciseId = Convert.ToInt32(lReader.GetValue(0)),
                            Exercise = lReader.GetString(1),
                            Metric = lReader.GetString(2),
                            Value = Convert.ToDecimal(lReader.GetValue(3)),
                            Previous = lReader.IsDBNull(4) ? (decimal?)null : Convert.ToDecimal(lReader.GetValue(4)),
                            AchievedOn = lReader.GetDateTime(5)
                        });
                    }
                    return lResult;
                }
            }
        }

        /// <summary>Gezondheid-record (blessures/contra/medicatie/doelen/PAR-Q + bewegingen).</summary>
        public MemberHealth GetHealth(int aMemberId)
        {
            // A fresh MemberHealth is returned even when there is no table or no row for the
            // member; in that case its fields keep whatever defaults the type gives them.
            MemberHealth lResult = new MemberHealth();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
IF COL_LENGTH('Member.STMEMBERHEALTH', 'parq_json') IS NOT NULL
    EXEC sp_executesql N'
        SELECT ISNULL(injuries, ''''), ISNULL(contra_indications, ''''), ISNULL(medication, ''''), ISNULL(goals, ''''), changed_on, ISNULL(changed_by, ''''),
               ISNULL(avoid_movements, ''''), ISNULL(parq_json, ''''), ISNULL(parq_yes, 0), ISNULL(source, ''''), submission_id, answered_on
        FROM Member.STMEMBERHEALTH WHERE member_id = @member_id',
        N'@member_id int', @member_id;
ELSE IF OBJECT_ID('Member.STMEMBERHEALTH', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT ISNULL(injuries, ''''), ISNULL(contra_indications, ''''), ISNULL(medication, ''''), ISNULL(goals, ''''), changed_on, ISNULL(changed_by, '''')
        FROM Member.STMEMBERHEALTH WHERE member_id = @member_id',
        N'@member_id int', @member_id;", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // member_id is expected to identify at most one row, and only the first row is
                    // read.
                    if (lReader.Read())
                    {
                        lResult.Injuries = lReader.GetString(0);
                        lResult.ContraIndications = lReader.GetString(1);
                        lResult.Medication = lReader.GetString(2);
                        lResult.Goals = lReader.GetString(3);
                        lResult.ChangedOn = lReader.IsDBNull(4) ? (DateTime?)null : lReader.GetDateTime(4);
                        lResult.ChangedBy = lReader.GetString(5);
                        // FieldCount tells which SQL branch ran: 12 columns for the extended
                        // table, 6 for the base one, so the PAR-Q fields are filled only when the
                        // columns exist.
                        if (lReader.FieldCount > 6)
                        {
                            lResult.AvoidMovements = ExerciseMovements.Parse(lReader.GetString(6));
                            lResult.ParqJson = lReader.GetString(7);
                            // parq_yes is wrapped in ISNULL(…, 0) in SQL, so GetInt32 always gets
                            // a number.
                            lResult.ParqYes = lReader.GetInt32(8);
                            lResult.Source = lReader.GetString(9);
                            lResult.SubmissionId = lReader.IsDBNull(10) ? (int?)null : lReader.GetInt32(10);
                            lResult.AnsweredOn = lReader.IsDBNull(11) ? (DateTime?)null : lReader.GetDateTime(11);
                        }
                    }
                    return lResult;
                }
            }
        }

        /// <summary>Versiegeschiedenis (nieuwste eerst).</summary>
        public List<MemberHealthVersion> GetHealthHistory(int aMemberId)
        {
            // Newest first. When changed_on is equal, the higher history_id comes first. A missing
            // history table yields an empty list.
            List<MemberHealthVersion> lResult = new List<MemberHealthVersion>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Member.STMEMBERHEALTHHISTORY', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT history_id, ISNULL(injuries, ''''), ISNULL(contra_indications, ''''), ISNULL(medication, ''''), ISNULL(goals, ''''),
               ISNULL(avoid_movements, ''''), ISNULL(parq_json, ''''), ISNULL(parq_yes, 0), source, submission_id, changed_on, ISNULL(changed_by, '''')
        FROM Member.STMEMBERHEALTHHISTORY WHERE member_id = @member_id ORDER BY changed_on DESC, history_id DESC',
        N'@member_id int', @member_id;", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lResult.Add(new MemberHealthVersion
                        {
                            Id = lReader.GetInt32(0),
                            Injuries = lReader.GetString(1),
                            ContraIndications = lReader.GetString(2),
                            Medication = lReader.GetString(3),
                            Goals = lReader.GetString(4),
                            AvoidMovements = ExerciseMovements.Parse(lReader.GetString(5)),
                            ParqJson = lReader.GetString(6),
                            ParqYes = lReader.GetInt32(7),
                            Source = lReader.GetString(8),
                            SubmissionId = lReader.IsDBNull(9) ? (int?)null : lReader.GetInt32(9),
                            ChangedOn = lReader.GetDateTime(10),
                            ChangedBy = lReader.GetString(11)
                        });
                    }
                    return lResult;
                }
            }
        }

        /// <summary>
        /// PAR-Q/VGZ-antwoord verwerken (webportaal): lege vrije velden behouden de bestaande
        /// waarde, en het record wordt altijd als form-bron met versionering opgeslagen.
        /// </summary>
        public void SaveHealthFromForm(int aMemberId, MemberHealth aAnswers, int aSubmissionId, string aBy)
        {
            // A null or whitespace-only answer keeps the stored value. For example, Injuries "  "
            // with a current "knee" keeps "knee".
            string Keep(string aNew, string aOld) => string.IsNullOrWhiteSpace(aNew) ? aOld : aNew;
            // GetHealth returns an empty object when no record exists, so Keep then falls back to
            // that object's defaults.
            MemberHealth lCurrent = this.GetHealth(aMemberId);
            // Only the four free-text fields are merged. Avoid movements, PAR-Q JSON and the yes
            // count always come from the answers, with null replaced by an empty list or string.
            MemberHealth lMerged = new MemberHealth
            {
                Injuries = Keep(aAnswers.Injuries, lCurrent.Injuries),
                ContraIndications = Keep(aAnswers.ContraIndications, lCurrent.ContraIndications),
                Medication = Keep(aAnswers.Medication, lCurrent.Medication),
                Goals = Keep(aAnswers.Goals, lCurrent.Goals),
                AvoidMovements = aAnswers.AvoidMovements ?? new List<string>(),
                ParqJson = aAnswers.ParqJson ?? string.Empty,
                ParqYes = aAnswers.ParqYes
            };
            // Passing "form" and the submission id makes SaveHealth also store the PAR-Q fields
            // and record the submission.
            this.SaveHealth(aMemberId, lMerged, aBy, "form", aSubmissionId);
        }

        /// <summary>
        /// Gezondheid opslaan (upsert + versie) en als historie-log-regel schrijven.
        /// aSource: coach (verwerkt door coach, standaard) of form (webportaal/PAR-Q:
        /// zet tevens de PAR-Q-velden en submission_id, alleen bij DIT expliciete pad).
        /// </summary>
        public void SaveHealth(int aMemberId, MemberHealth aHealth, string aEmployee,
                               string aSource = "coach", int? aSubmissionId = null)
        {
            // Only the exact, case-sensitive value "form" selects the form path. Any other value,
            // including "Form", is saved as coach.
            bool lForm = aSource == "form";
            // An explicit employee name wins. Otherwise the current employee's full name is used,
            // and an empty string if there is no employee.
            string lBy = !string.IsNullOrWhiteSpace(aEmployee) ? aEmployee
                       : (this.ConnectedUser.CurrentEmployee?.FullName ?? string.Empty);
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // The steps run in order. First the four base fields are upserted. Then, if
                // parq_json exists, a form save writes the PAR-Q fields and every save sets
                // source. Last, the history row is copied from the live row, so it captures the
                // merged state, including any PAR-Q values from earlier form saves that a coach
                // save left in place.
                using (SqlCommand lCommand = new SqlCommand(@"
IF EXISTS (SELECT 1 FROM Member.STMEMBERHEALTH WHERE member_id = @member_id)
    UPDATE Member.STMEMBERHEALTH SET injuries = @injuries, contra_indications = @contra, medication = @medication, goals = @goals,
           changed_on = @now, changed_by = @by
    WHERE member_id = @member_id;
ELSE
    INSERT INTO Member.STMEMBERHEALTH (member_id, injuries, contra_indications, medication, goals, changed_on, changed_by)
    VALUES (@member_id, @injuries, @contra, @medication, @goals, @now, @by);
IF COL_LENGTH('Member.STMEMBERHEALTH', 'parq_json') IS NOT NULL
BEGIN
    IF @form = 1
        EXEC sp_executesql N'UPDATE Member.STMEMBERHEALTH SET avoid_movements = @avoid, parq_json = @parq, parq_yes = @parq_yes, answered_on = @now,
               submission_id = @submission_id WHERE member_id = @member_id',
            N'@member_id int, @avoid varchar(200), @parq nvarchar(1000), @parq_yes int, @now datetime, @submission_id int',
            @member_id, @avoid, @parq, @parq_yes, @now, @submission_id;
    EXEC sp_executesql N'UPDATE Member.STMEMBERHEALTH SET source = @source WHERE member_id = @member_id',
        N'@member_id int, @source varchar(20)', @member_id, @source;
END
IF OBJECT_ID('Member.STMEMBERHEALTHHISTORY', 'U') IS NOT NULL
    EXEC sp_executesql N'INSERT INTO Member.STMEMBERHEALTHHISTORY (member_id, injuries, contra_indications, medication, goals, avoid_movements,
               parq_json, parq_yes, source, submission_id, changed_on, changed_by)
        SELECT member_id, injuries, contra_indications, medication, goals, avoid_movements, parq_json, parq_yes, @source,
               CASE WHEN @form = 1 THEN @submission_id END, changed_on, changed_by
        FROM Member.STMEMBERHEALTH WHERE member_id = @member_id',
        N'@member_id int, @source varchar(20), @form bit, @submission_id int', @member_id, @source, @form, @submission_id;", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // Clean trims each text, stores blanks as NULL and cuts the rest to 2000
                    // characters.
                    lCommand.Parameters.AddWithValue("@injuries", Clean(aHealth.Injuries));
                    lCommand.Parameters.AddWithValue("@contra", Clean(aHealth.ContraIndications));
                    lCommand.Parameters.AddWithValue("@medication", Clean(aHealth.Medication));
                    lCommand.Parameters.AddWithValue("@goals", Clean(aHealth.Goals));
                    // One Now value is bound once, so changed_on, answered_on and the history
                    // row's changed_on all match.
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.Parameters.AddWithValue("@by", Truncate(lBy, 100));
                    lCommand.Parameters.AddWithValue("@form", lForm);
                    // @source is reduced to exactly "form" or "coach", whatever aSource held.
                    lCommand.Parameters.AddWithValue("@source", lForm ? "form" : "coach");
                    var lAvoid = ExerciseMovements.Normalize(aHealth.AvoidMovements ?? new List<string>());
                    // An empty normalized list stores NULL. Otherwise the entries are
                    // comma-joined, so two entries a and b become "a,b".
                    lCommand.Parameters.AddWithValue("@avoid", lAvoid.Count == 0 ? (object)DBNull.Value : string.Join(",", lAvoid));
                    // Empty JSON stores NULL. Otherwise it is cut to 1000 characters, the size
                    // declared for @parq in the inner statement.
                    lCommand.Parameters.AddWithValue("@parq", string.IsNullOrEmpty(aHealth.ParqJson) ? (object)DBNull.Value : Truncate(aHealth.ParqJson, 1000));
                    lCommand.Parameters.AddWithValue("@parq_yes", aHealth.ParqYes);
                    lCommand.Parameters.AddWithValue("@submission_id", aSubmissionId.HasValue ? (object)aSubmissionId.Value : DBNull.Value);
                    lCommand.ExecuteNonQuery();
                }
            }
            // The log entry is written on its own connection after the health save has committed.
            // Any exception here is logged and swallowed, so the caller still sees the save as
            // successful.
            try
            {
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"SELECT owner FROM Member.STMEMBER WHERE member_id = @member_id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // If the member row is missing, ExecuteScalar returns null and Convert.ToInt32
                    // turns that into owner 0. A NULL owner gives DBNull, whose conversion throws,
                    // and that exception is caught below.
                    int lOwner = Convert.ToInt32(lCommand.ExecuteScalar());
                    string lHealthLabel = this.Translate("lblMpHealth");
                    // When the translation is empty or just echoes its key, the fixed label is
                    // used instead.
                    if (string.IsNullOrEmpty(lHealthLabel) || lHealthLabel.Equals("lblMpHealth", StringComparison.OrdinalIgnoreCase)) lHealthLabel = "Gezondheid";
                    using (var lHistoryAdapter = this.TableAdapters.MemberHistoryTableAdapter)
                    {
                        // The employee name is cut to 50 characters and the label to 20 here,
                        // tighter than the 100 used for changed_by.
                        lHistoryAdapter.InsertLog(
                            aMemberId, Truncate(lBy, 50), Truncate(lHealthLabel, 20),
                            string.Empty, "…", lOwner, Now);
                    }
                }
            }
            catch (Exception lException)
            {
                this.ConnectedUser.InsertLoggingError(lException);
            }
        }

        /// <summary>
        /// Returns object so that DBNull.Value can be bound directly as a parameter value.
        /// </summary>
        private static object Clean(string aText)
        {
            string lText = (aText ?? string.Empty).Trim();
            return lText.Length == 0 ? (object)DBNull.Value : Truncate(lText, 2000);
        }

        /// <summary>
        /// Workout ontdubbelen: schema ongewijzigd (incl. dag/oefeningen) onder de
        /// gegeven naam — en zo meteen ook op het webportaal (info 531 Eis 4
        /// §Kopieen). Geeft het nieuwe memberscheme_id terug. Hele keten atomair
        /// met XACT_ABORT; kolom-lijsten dynamisch uit sys.columns.
        /// </summary>
        public int DuplicateWorkout(int aMemberSchemeId, int aMemberId, string aDescription, string aEmployee)
        {
            // With XACT_ABORT ON, any error, including the THROW when the scheme does not belong
            // to the member, rolls back the whole transaction and surfaces as a SqlException. The
            // scheme's column list leaves out identity columns and the columns set explicitly, so
            // member_id and the other settings are copied unchanged, while version restarts at 1.
            // SCOPE_IDENTITY is read inside the same dynamic batch as its INSERT and returned
            // through the OUTPUT parameter. Days are copied by three named columns. Exercises are
            // copied with every non-identity column, with memberscheme_id replaced by the new id.
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SET XACT_ABORT ON;
BEGIN TRAN;
IF NOT EXISTS (SELECT 1 FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @ms AND member_id = @member_id)
    THROW 50001, 'Workout not found', 1;

DECLARE @cols nvarchar(max) = (
    SELECT STRING_AGG(QUOTENAME(name), ', ') FROM sys.columns
    WHERE object_id = OBJECT_ID('Fitness.STMEMBERSCHEME') AND is_identity = 0
      AND name NOT IN ('description', 'created_on', 'created_by', 'version', 'last_modified_on', 'lock_emp_id', 'lock_expires_on'));
DECLARE @new int;
DECLARE @sql nvarchar(max) = N'INSERT INTO Fitness.STMEMBERSCHEME (description, created_on, created_by, version, ' + @cols + N')
    SELECT @description, @now, @by, 1, ' + @cols + N' FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @ms;
    SET @new = SCOPE_IDENTITY();';
EXEC sp_executesql @sql, N'@description nvarchar(50), @now datetime, @by nvarchar(50), @ms int, @new int OUTPUT', @description, @now, @by, @ms, @new OUTPUT;

INSERT INTO Fitness.STMEMBERSCHEMEDAY (memberscheme_id, program_sequence_no, description)
SELECT @new, program_sequence_no, description FROM Fitness.STMEMBERSCHEMEDAY WHERE memberscheme_id = @ms;

DECLARE @excols nvarchar(max) = (
    SELECT STRING_AGG(QUOTENAME(name), ', ') FROM sys.columns
    WHERE object_id = OBJECT_ID('Fitness.STMEMBERSCHEMEEXERCISE') AND is_identity = 0 AND name <> 'memberscheme_id');
SET @sql = N'INSERT INTO Fitness.STMEMBERSCHEMEEXERCISE (memberscheme_id, ' + @excols + N')
    SELECT @new, ' + @excols + N' FROM Fitness.STMEMBERSCHEMEEXERCISE WHERE memberscheme_id = @ms';
EXEC sp_executesql @sql, N'@new int, @ms int', @new, @ms;
COMMIT;
SELECT @new;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@ms", aMemberSchemeId);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                // Null becomes empty. The value is trimmed and cut to 50 characters, matching the
                // nvarchar(50) declared for @description.
                lCommand.Parameters.AddWithValue("@description", Truncate((aDescription ?? string.Empty).Trim(), 50));
                lCommand.Parameters.AddWithValue("@by", Truncate(aEmployee ?? string.Empty, 50));
                lCommand.Parameters.AddWithValue("@now", Now);
                // The INSERTs return no result sets, so ExecuteScalar reads the final SELECT @new,
                // the new memberscheme_id.
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }

        /// <summary>
        /// Opslaan als template: een nieuwe set4-fiche (member_id NULL) met owner 1
        /// wordt zichtbaar publiek op het webportaal (Bibliotheek, info 531
        /// Eis 3 §2.2/§Zichtbaarheid). Kolom-lijsten dynamisch uit sys.columns.
        /// </summary>
        public int SaveAsTemplate(int aMemberSchemeId, int aMemberId, string aDescription, int aEmployeeId, string aEmployee)
        {
            // The same ownership check and XACT_ABORT rollback apply here. The new STSCHEME row
            // copies level, group, note, duration, weeks and progression, and forces active 1,
            // favorite 0 and the given owner. Days move to STSCHEMEDAY. Exercise columns are those
            // present in both exercise tables apart from scheme_id and sequence_no, and
            // exercise_sequence_no is mapped onto sequence_no.
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SET XACT_ABORT ON;
BEGIN TRAN;
IF NOT EXISTS (SELECT 1 FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @ms AND member_id = @member_id)
    THROW 50001, 'Workout not found', 1;

INSERT INTO Fitness.STSCHEME (description, active, level, group_id, note, owner_id, created_by, created_on, template_id, favorite, duration_minutes, emp_id, weeks, progression)
SELECT @description, 1, level, group_id, note, @owner, @by, @now, template_id, 0, duration_minutes, @emp, weeks, progression
FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @ms;
DECLARE @scheme int = SCOPE_IDENTITY();

INSERT INTO Fitness.STSCHEMEDAY (scheme_id, program_sequence_no, description)
SELECT @scheme, program_sequence_no, description FROM Fitness.STMEMBERSCHEMEDAY WHERE memberscheme_id = @ms;

DECLARE @cols nvarchar(max) = (
    SELECT STRING_AGG(QUOTENAME(t.name), ', ') FROM sys.columns t
    WHERE t.object_id = OBJECT_ID('Fitness.STSCHEMEEXERCISE') AND t.name NOT IN ('scheme_id', 'sequence_no')
      AND EXISTS (SELECT 1 FROM sys.columns m WHERE m.object_id = OBJECT_ID('Fitness.STMEMBERSCHEMEEXERCISE') AND m.name = t.name));
DECLARE @sql nvarchar(max) = N'INSERT INTO Fitness.STSCHEMEEXERCISE (scheme_id, sequence_no, ' + @cols + N')
    SELECT @scheme, exercise_sequence_no, ' + @cols + N' FROM Fitness.STMEMBERSCHEMEEXERCISE WHERE memberscheme_id = @ms';
EXEC sp_executesql @sql, N'@scheme int, @ms int', @scheme, @ms;
COMMIT;
SELECT @scheme;", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@ms", aMemberSchemeId);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                // The template description may be up to 150 characters, while a duplicate's is
                // limited to 50.
                lCommand.Parameters.AddWithValue("@description", Truncate((aDescription ?? string.Empty).Trim(), 150));
                lCommand.Parameters.AddWithValue("@owner", 1);
                lCommand.Parameters.AddWithValue("@by", Truncate(aEmployee ?? string.Empty, 50));
                lCommand.Parameters.AddWithValue("@now", Now);
                // An employee id of zero or less stores NULL in emp_id.
                lCommand.Parameters.AddWithValue("@emp", aEmployeeId > 0 ? (object)aEmployeeId : DBNull.Value);
                int lNewId = Convert.ToInt32(lCommand.ExecuteScalar());
                // Schemes is cleared only after ExecuteScalar returns, so a failed copy leaves it
                // untouched.
                this.ConnectedUser.Schemes = null;
                return lNewId;
            }
        }
    }
}
