/*
 * Reads and writes per-side flags for the exercises of a scheme or a member scheme, and marks
 * recorded session sets as per-side. The paired scheme and member-scheme methods differ only in
 * table, id column and sequence column. They pass these to the shared Read and Write helpers,
 * which build the SQL from them. Flags travel as a bool array of Slots entries, keyed by program
 * and exercise sequence numbers.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Per-side / unilateral flags. Scheme and member-scheme exercise rows carry eight
    /// columns (per_side, per_side_2 ... per_side_8), one per slot; recorded session
    /// sets carry a single per_side column. A flag that is not set is stored as null.
    /// </summary>
    public static class DLWorkoutPerSide
    {
        /// <summary>
        /// Read always returns arrays of this length and Write sets exactly this many columns, so
        /// the value must match the number of names in cSlotColumns.
        /// </summary>
        public const int Slots = 8;

        private const string cSlotColumns =
            "per_side, per_side_2, per_side_3, per_side_4, per_side_5, per_side_6, per_side_7, per_side_8";

        public static Dictionary<(int Program, int Sequence), bool[]> GetBySchemeId(SqlConnection aConnection, int aSchemeId)
        {
            return Read(aConnection, "Fitness.STSCHEMEEXERCISE", "scheme_id", "sequence_no", aSchemeId);
        }

        public static Dictionary<(int Program, int Sequence), bool[]> GetByMemberSchemeId(
            SqlConnection aConnection, int aMemberSchemeId)
        {
            return Read(aConnection, "Fitness.STMEMBERSCHEMEEXERCISE", "memberscheme_id", "exercise_sequence_no", aMemberSchemeId);
        }

        public static void SaveForScheme(SqlConnection aConnection, int aSchemeId,
            int aProgram, int aSequence, bool[] aFlags)
        {
            Write(aConnection, "Fitness.STSCHEMEEXERCISE", "scheme_id", "sequence_no",
                aSchemeId, aProgram, aSequence, aFlags);
        }

        public static void SaveForMemberScheme(SqlConnection aConnection, int aMemberSchemeId,
            int aProgram, int aSequence, bool[] aFlags)
        {
            Write(aConnection, "Fitness.STMEMBERSCHEMEEXERCISE", "memberscheme_id", "exercise_sequence_no",
                aMemberSchemeId, aProgram, aSequence, aFlags);
        }

        public static void SaveSessionSets(SqlConnection aConnection, int aSessionId,
            IEnumerable<(int, int)> aPerSideSets)
        {
            // One command is built and reused for every set, with only the sequence and set values
            // changed each time; an empty input runs no statement. The statement only sets
            // per_side to 1 and never clears a flag.
            using (SqlCommand aCommand = new SqlCommand(
                "UPDATE Fitness.STWORKOUTSESSIONSET SET per_side = 1 " +
                "WHERE session_id = @session AND exercise_sequence_no = @seq AND set_no = @set", aConnection))
            {
                aCommand.Parameters.AddWithValue("@session", aSessionId);
                SqlParameter aSequence = aCommand.Parameters.Add("@seq", SqlDbType.Int);
                SqlParameter aSet = aCommand.Parameters.Add("@set", SqlDbType.Int);
                foreach (var aSet_ in aPerSideSets)
                {
                    aSequence.Value = aSet_.Item1;
                    aSet.Value = aSet_.Item2;
                    aCommand.ExecuteNonQuery();
                }
            }
        }

        public static HashSet<(int, int, int)> GetSessionSets(SqlConnection aConnection, IEnumerable<int> aSessionIds)
        {
            HashSet<(int, int, int)> aResult = new HashSet<(int, int, int)>();
            List<int> aIds = new List<int>(aSessionIds);
            // An empty id list returns before any query runs, because "IN ()" would be invalid
            // SQL.
            if (aIds.Count == 0)
            {
                return aResult;
            }
            // The integer ids are joined with commas, so ids 3 and 5 give "IN (3,5)".
            string aList = string.Join(",", aIds);
            using (SqlCommand aCommand = new SqlCommand(
                "SELECT session_id, exercise_sequence_no, set_no FROM Fitness.STWORKOUTSESSIONSET " +
                "WHERE per_side = 1 AND session_id IN (" + aList + ")", aConnection))
            {
                using (SqlDataReader aReader = aCommand.ExecuteReader())
                {
                    while (aReader.Read())
                    {
                        // Each tuple is (session id, exercise sequence, set number), so callers
                        // look up a set by all three values.
                        aResult.Add((aReader.GetInt32(0), aReader.GetInt32(1), aReader.GetInt32(2)));
                    }
                }
            }
            return aResult;
        }

        private static Dictionary<(int, int), bool[]> Read(SqlConnection aConnection,
            string aTable, string aIdColumn, string aSequenceColumn, int aId)
        {
            Dictionary<(int, int), bool[]> aResult = new Dictionary<(int, int), bool[]>();
            using (SqlCommand aCommand = new SqlCommand(
                "SELECT program_sequence_no, " + aSequenceColumn + ", " + cSlotColumns + " FROM " + aTable +
                " WHERE " + aIdColumn + " = @id", aConnection))
            {
                aCommand.Parameters.AddWithValue("@id", aId);
                using (SqlDataReader aReader = aCommand.ExecuteReader())
                {
                    while (aReader.Read())
                    {
                        bool[] aFlags = new bool[Slots];
                        for (int aSlot = 0; aSlot < Slots; aSlot++)
                        {
                            // The slot columns start at ordinal 2, after the program and sequence
                            // columns. A null column and a stored false both become false.
                            aFlags[aSlot] = !aReader.IsDBNull(2 + aSlot) && aReader.GetBoolean(2 + aSlot);
                        }
                        // Assigning by key means a later row with the same program and sequence
                        // replaces an earlier one instead of throwing.
                        aResult[(aReader.GetInt32(0), aReader.GetInt32(1))] = aFlags;
                    }
                }
            }
            return aResult;
        }

        private static void Write(SqlConnection aConnection, string aTable, string aIdColumn,
            string aSequenceColumn, int aId, int aProgram, int aSequence, bool[] aFlags)
        {
            using (SqlCommand aCommand = new SqlCommand(
                "UPDATE " + aTable + " SET per_side = @p1, per_side_2 = @p2, per_side_3 = @p3, per_side_4 = @p4,\r\n" +
                "per_side_5 = @p5, per_side_6 = @p6, per_side_7 = @p7, per_side_8 = @p8\r\n" +
                "WHERE " + aIdColumn + " = @id AND program_sequence_no = @prog AND " + aSequenceColumn + " = @seq",
                aConnection))
            {
                for (int aSlot = 0; aSlot < Slots; aSlot++)
                {
                    // Only true is written; false, slots beyond the array's length and a null
                    // array are all stored as NULL. For example, flags {true, false} set per_side
                    // to 1 and per_side_2 through per_side_8 to NULL.
                    bool? aValue = aFlags != null && aSlot < aFlags.Length && aFlags[aSlot] ? (bool?)true : null;
                    aCommand.Parameters.Add("@p" + (aSlot + 1), SqlDbType.Bit).Value =
                        aValue.HasValue ? (object)aValue.Value : DBNull.Value;
                }
                aCommand.Parameters.AddWithValue("@id", aId);
                aCommand.Parameters.AddWithValue("@prog", aProgram);
                aCommand.Parameters.AddWithValue("@seq", aSequence);
                // If no row matches the id, program and sequence, nothing is updated and no error
                // is raised.
                aCommand.ExecuteNonQuery();
            }
        }
    }
}
