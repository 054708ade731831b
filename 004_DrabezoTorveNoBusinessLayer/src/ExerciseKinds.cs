using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// How an exercise is executed — decides how it is logged (reps/loads) and rendered.
    ///
    /// An exercise's kind lives in Fitness.STEXERCISE.kind. When that column doesn't exist, or holds
    /// no valid kind, the kind is inferred from the muscle groups, materials and name. Inexact
    /// says whether it is still the guess. Cardio is matched first, because cardio machines
    /// may be tagged with a machine material as well.
    /// </summary>
    public class ExerciseKinds : BusinessObject
    {
        public const string Strength = "strength";
        public const string Bodyweight = "bodyweight";
        public const string Timed = "timed";
        public const string Cardio = "cardio";

        public static readonly string[] Codes = { Strength, Bodyweight, Timed, Cardio };

        /// <summary>The kind's label, for the admin dropdown.</summary>
        public static string LabelKey(string aCode) => "lblExKind" + char.ToUpperInvariant(aCode[0]) + aCode.Substring(1);

        private static readonly Dictionary<string, string> DefaultLabels = new Dictionary<string, string>
        {
            [Strength] = "Kracht",
            [Bodyweight] = "Lichaamsgewicht",
            [Timed] = "Op tijd",
            [Cardio] = "Cardio"
        };

        public static string DefaultLabel(string aCode) => DefaultLabels.TryGetValue(aCode, out var label) ? label : aCode;

        /// <summary>
        /// The kind's units — what a weight column may be set to, and what you enter for one set.
        /// </summary>
        public static IReadOnlyList<string> RepUnits(string aKind)
        {
            switch (aKind)
            {
                case Cardio:
                    return new[] { "min", "s", "m", "km", "max time" };
                case Timed:
                    return new[] { "s", "min", "max time" };
                default:
                    // Strength, Bodyweight and any unknown kind all count repetitions.
                    return new[] { "reps" };
            }
        }

        public static IReadOnlyList<string> LoadUnits(string aKind)
        {
            switch (aKind)
            {
                case Cardio:
                    return new[] { "level", "incline %", "km/h", "min/km", "none" };
                case Bodyweight:
                    return new[] { "none", "kg" };
                case Timed:
                    return new[] { "none" };
                default:
                    // Unknown kinds get the strength units as well.
                    return new[] { "kg", "% 1RM", "level", "none" };
            }
        }

        /// <summary>A kind that is not one of the four valid ones resolves to null.</summary>
        public static string Normalize(string aKind)
        {
            // Null becomes empty and case does not matter: " Cardio " gives "cardio".
            var kind = (aKind ?? "").Trim().ToLowerInvariant();
            return Codes.Contains(kind) ? kind : null;
        }

        // Cardio outranks Timed: the cardio words are matched before the timed words.
        private static readonly string[] CardioWords =
        {
            "loopband", "treadmill", "fiets", "bike", "crosstrainer", "cross trainer", "elliptic",
            "spinning", "roeien", "roeitoestel", "rower", "ergometer", "stepper", "jumprope",
            "jump rope", "touwtje", "springtouw", "skipping", "hometrainer", "skierg", "ski erg"
        };

        /// <summary>
        /// Matched as substrings, so "mobilis" also catches longer words such as "mobilisatie".
        /// </summary>
        private static readonly string[] TimedWords =
        {
            "stretch", "foam roller", "massage", "rekken", "mobilis", "tirement", "dehnung"
        };

        /// <summary>
        /// The words are pasted into the SQL as text, so none of them may contain a quote; matching
        /// is substring LIKE on the lowercased description.
        /// </summary>
        private static string NameLike(string aAlias, string[] aWords) =>
            string.Join(" OR ", aWords.Select(w => $"LOWER(ISNULL({aAlias}.description, '')) LIKE '%{w}%'"));

        /// <summary>
        /// SQL expression for an exercise's effective kind.
        ///
        /// A stored valid kind wins; otherwise the kind is derived from name, groups and materials.
        /// </summary>
        public static string Sql(string aAlias, bool aHasColumn)
        {
            // CASE tries the branches in order: the stored kind, cardio by name, cardio by a
            // cardio group together with a machine material, timed by name, timed by group,
            // bodyweight by material, and finally strength.
            return $@"CASE
    {(aHasColumn ? $"WHEN {aAlias}.kind IN ('strength', 'bodyweight', 'timed', 'cardio') THEN {aAlias}.kind" : "")}
    WHEN {NameLike(aAlias, CardioWords)} THEN 'cardio'
    WHEN EXISTS (SELECT 1 FROM Fitness.STEXERCISEGROUP kg1 JOIN Fitness.STGROUP kg2 ON kg2.group_id = kg1.group_id
                 WHERE kg1.exercise_id = {aAlias}.exercise_id AND kg2.description LIKE '%cardio%')
     AND EXISTS (SELECT 1 FROM Fitness.STEXERCISEMATERIAL km1 JOIN Fitness.STMATERIAL km2 ON km2.material_id = km1.material_id
                 WHERE km1.exercise_id = {aAlias}.exercise_id AND (km2.description = 'Machine' OR km2.description LIKE '%toestel%' OR km2.description LIKE '%ergometer%')) THEN 'cardio'
    WHEN {NameLike(aAlias, TimedWords)} THEN 'timed'
    WHEN EXISTS (SELECT 1 FROM Fitness.STEXERCISEGROUP kg1 JOIN Fitness.STGROUP kg2 ON kg2.group_id = kg1.group_id
                 WHERE kg1.exercise_id = {aAlias}.exercise_id
                   AND (kg2.description LIKE '%stretch%' OR kg2.description LIKE '%mobili%' OR kg2.description LIKE '%tirement%' OR kg2.description LIKE '%dehn%')) THEN 'timed'
    WHEN EXISTS (SELECT 1 FROM Fitness.STEXERCISEMATERIAL km1 JOIN Fitness.STMATERIAL km2 ON km2.material_id = km1.material_id
                 WHERE km1.exercise_id = {aAlias}.exercise_id
                   AND (km2.description LIKE '%geen materiaal%' OR km2.description LIKE '%no equipment%' OR km2.description LIKE '%bodyweight%'
                        OR km2.description LIKE '%lichaamsgewicht%' OR km2.description LIKE '%sans mat%' OR km2.description LIKE '%ohne%')) THEN 'bodyweight'
    ELSE 'strength' END";
        }

        public ExerciseKinds(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Effective kind of one exercise, plus whether it is still the guess - i.e. the column is
        /// missing, or the exercise has no stored kind yet.
        /// </summary>
        public (string Kind, bool Inexact) Get(int aExerciseId)
        {
            using (var connection = ConnectedUser.GetConnection())
            {
                var hasColumn = HasColumn(connection);
                // The second column is 1 when there is no kind column or the stored kind is null.
                // A stored value that is not valid counts as exact, even though it is recomputed.
                using (var command = new SqlCommand($"SELECT {Sql("x", hasColumn)}, {(hasColumn ? "CASE WHEN x.kind IS NULL THEN 1 ELSE 0 END" : "1")} FROM Fitness.STEXERCISE x WHERE x.exercise_id = @id", connection))
                {
                    command.Parameters.AddWithValue("@id", aExerciseId);
                    using (var reader = command.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            // An id that does not exist gives Strength, marked as a guess, rather
                            // than an error.
                            return (Strength, true);
                        }
                        return (reader.GetString(0), reader.GetInt32(1) == 1);
                    }
                }
            }
        }

        /// <summary>Stores the kind explicitly. An unknown kind is stored as NULL.</summary>
        public void Set(int aExerciseId, string aKind)
        {
            // An exercise that has not been saved yet (id -1) or an id that is not valid is
            // ignored.
            if (aExerciseId <= 0)
            {
                return;
            }
            using (var connection = ConnectedUser.GetConnection())
            {
                // The call does nothing on a database that has no kind column.
                if (!HasColumn(connection))
                {
                    return;
                }
                using (var command = new SqlCommand("UPDATE Fitness.STEXERCISE SET kind = @kind WHERE exercise_id = @id", connection))
                {
                    command.Parameters.AddWithValue("@id", aExerciseId);
                    command.Parameters.AddWithValue("@kind", (object)Normalize(aKind) ?? System.DBNull.Value);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Whether Fitness.STEXERCISE.kind exists, so callers can fall back cleanly.</summary>
        public static bool HasColumn(SqlConnection aConnection)
        {
            // COL_LENGTH is null when the table or the column is missing, so the result is 0 in
            // both cases.
            using (var command = new SqlCommand("SELECT CASE WHEN COL_LENGTH('Fitness.STEXERCISE', 'kind') IS NULL THEN 0 ELSE 1 END", aConnection))
            {
                return Convert.ToInt32(command.ExecuteScalar()) == 1;
            }
        }
    }
}
