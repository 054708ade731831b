using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Movement-pattern tags for exercises. Stored as a comma-separated subset of the fixed code
    /// list (STEXERCISE.movement_tags); clubs whose database lacks the column get "no tags".
    /// </summary>
    public class ExerciseMovements : BusinessObject
    {
        public ExerciseMovements(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Fixed tag vocabulary.
        /// </summary>
        public static readonly string[] Codes = { "push", "pull", "overhead", "impact", "rotation", "hinge", "squat" };

        private static readonly Dictionary<string, string> DefaultLabels = new Dictionary<string, string>
        {
            { "push", "Duwen (push)" },
            { "pull", "Trekken (pull)" },
            { "overhead", "Boven het hoofd" },
            { "impact", "Impact (springen, landen)" },
            { "rotation", "Rotatie" },
            { "hinge", "Heupscharnier (hinge)" },
            { "squat", "Squat (kniebuiging)" }
        };

        /// <summary>
        /// Translated label for a tag: the lblMoveTag* sentence when it is filled, otherwise
        /// the built-in default label, otherwise the code itself.
        /// </summary>
        public static string Label(ConnectedUser aConnectedUser, string aCode, string aLanguageId)
        {
            // The key is "lblMoveTag" plus the code with its first letter upper-cased, e.g.
            // "overhead" gives "lblMoveTagOverhead". aCode must be non-empty, or aCode[0] throws.
            string coreOverride = aConnectedUser.LanguageResources.Translate(
                "lblMoveTag" + char.ToUpperInvariant(aCode[0]) + aCode.Substring(1), aLanguageId);
            // An empty translation counts as missing, so a blank resource entry falls back to the
            // default label and not to an empty string.
            if (!string.IsNullOrEmpty(coreOverride))
            {
                return coreOverride;
            }
            // A code outside DefaultLabels is shown as the raw code.
            return DefaultLabels.TryGetValue(aCode, out string label) ? label : aCode;
        }

        /// <summary>
        /// Overwrite the tags of an exercise with the given set. Codes outside the allowed
        /// vocabulary are dropped; an empty set clears the column back to NULL. Silent no-op
        /// when the column doesn't exist.
        /// </summary>
        public void Set(int aExerciseId, IEnumerable<string> aTags)
        {
            // Ids of zero or below are ignored before any connection is opened.
            if (aExerciseId <= 0)
            {
                return;
            }
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // The column check runs on every call, so databases with and without movement_tags
                // both work without a schema switch.
                if (!HasColumn(conn)) { return; }
                List<string> clean = Normalize(aTags);
                using (SqlCommand cmd = new SqlCommand(
                    "UPDATE Fitness.STEXERCISE SET movement_tags = @tags WHERE exercise_id = @id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", aExerciseId);
                    // An empty cleaned set is stored as NULL, not as an empty string, so "no tags"
                    // has one stored form. The stored order follows Codes and not the caller's
                    // order, e.g. {"squat","Push"} is saved as "push,squat".
                    cmd.Parameters.AddWithValue("@tags", clean.Count > 0 ? (object)string.Join(",", clean) : DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public List<string> Get(int aExerciseId)
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // A missing column reads as no tags, matching Set, which writes nothing in that
                // case.
                if (!HasColumn(conn)) { return new List<string>(); }
                using (SqlCommand cmd = new SqlCommand(
                    "SELECT ISNULL(movement_tags, '') FROM Fitness.STEXERCISE WHERE exercise_id = @id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", aExerciseId);
                    // ISNULL turns a NULL column into an empty string. A missing exercise row
                    // makes ExecuteScalar return null, and Convert.ToString turns that into an
                    // empty string, so both cases parse to an empty list.
                    return Parse(Convert.ToString(cmd.ExecuteScalar()));
                }
            }
        }

        /// <summary>
        /// Trims and lower-cases each entry, drops anything outside Codes and removes duplicates
        /// through the set. The result always follows the order of Codes, e.g. [" Hinge", "pull",
        /// "x", "pull"] gives ["pull", "hinge"].
        /// </summary>
        public static List<string> Normalize(IEnumerable<string> aTags)
        {
            var wanted = new HashSet<string>((aTags ?? Enumerable.Empty<string>())
                .Select(t => (t ?? "").Trim().ToLowerInvariant()));
            return Codes.Where(wanted.Contains).ToList();
        }

        public static List<string> Parse(string aStored)
        {
            // Splitting "" yields one empty entry, which Normalize drops, so an empty or null
            // string gives an empty list.
            return Normalize((aStored ?? "").Split(','));
        }

        /// <summary>
        /// Whether the movement_tags column exists.
        /// </summary>
        public static bool HasColumn(SqlConnection aConnection)
        {
            // COL_LENGTH returns NULL when the table or the column is absent, so both cases read
            // as "no column".
            using (SqlCommand cmd = new SqlCommand(
                "SELECT CASE WHEN COL_LENGTH('Fitness.STEXERCISE', 'movement_tags') IS NULL THEN 0 ELSE 1 END", aConnection))
            {
                return Convert.ToInt32(cmd.ExecuteScalar()) == 1;
            }
        }

        /// <summary>
        /// Keywords per tag, matched against exercise names to suggest tags.
        /// </summary>
        public static readonly Dictionary<string, string[]> NameWords = new Dictionary<string, string[]>
        {
            { "push", new[] { "press", "push-up", "push up", "pushup", "opdruk", "dips", " dip", "bench", " fly", "triceps" } },
            { "pull", new[] { " row", "pull", "curl", "chin", " lat ", "pulldown", "face pull", "roei" } },
            { "overhead", new[] { "overhead", "military", "shoulder press", "schouderpers", "push press", "snatch", "jerk", "handstand", "arnold", "pull-up", "pull up", "pullup", "chin", "pulldown", "wall ball" } },
            { "impact", new[] { "jump", "sprong", "spring", " hop", "burpee", "plyo", "skipping", "touwtje", "loopband", "treadmill", " run", "sprint", " box" } },
            { "rotation", new[] { "twist", "rotation", "rotatie", "woodchop", "wood chop", "russian", "draai" } },
            { "hinge", new[] { "deadlift", "good morning", "swing", "hyperextension", "back extension", "rdl", "romanian", "bent over", "bent-over", "rugstrek" } },
            { "squat", new[] { "squat", "lunge", "uitval", "step-up", "step up", "leg press", "wall sit", "pistol", "leg extension", "beenpers" } }
        };

        /// <summary>
        /// Whether the exercise name contains a keyword of any of the given tags. The name is
        /// padded with spaces so keywords anchored on a space also match at its start and end.
        /// </summary>
        public static bool NameMatches(string aName, IEnumerable<string> aTags)
        {
            // Keywords with a leading or trailing space, such as " row" or " lat ", match only at
            // a word edge. The padding lets them match at the very start or end of the name too,
            // e.g. "Row" becomes " row ".
            string lName = " " + (aName ?? "").ToLowerInvariant() + " ";
            // Tags without an entry in NameWords never match. A keyword may belong to several
            // tags, e.g. "chin" and "pulldown" count for both pull and overhead.
            return aTags.Any(t => NameWords.TryGetValue(t, out string[] words) && words.Any(w => lName.Contains(w)));
        }
    }
}
