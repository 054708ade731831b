/*
 * Stores and reads a member's personal-best records per exercise, using an open connection the
 * caller supplies. Both queries use one shared column list and the private Read helper, which maps
 * columns by position. Insert adds a row and returns its new identity, and Delete removes a row
 * only when it belongs to the given member. GetMemberExercises lists the exercises the member can
 * choose from.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Personal bests per exercise. Current max per exercise = the row with the latest
    /// achieved_on; all rows together form the history.
    /// </summary>
    public static class DLWorkoutMax
    {
        /// <summary>
        /// Read fetches values by ordinals 0 to 11 in exactly this order, so adding or moving a
        /// column here shifts every index there.
        /// </summary>
        private const string cColumns =
            "max_id, member_id, exercise_id, exercise_description, value_kg, source, " +
            "based_on_weight, based_on_reps, session_id, achieved_on, entered_by_emp_id, entered_by_member";

        /// <summary>One row per exercise: its most recent entry.</summary>
        public static List<DLWorkoutMaxRow> GetCurrent(SqlConnection aConnection, int aMemberId)
        {
            // ROW_NUMBER numbers each exercise's rows newest first, and the outer filter keeps
            // number 1. max_id DESC breaks ties, so of two rows with the same achieved_on and ids
            // 7 and 9, the row with id 9 is returned.
            using (SqlCommand aCommand = new SqlCommand(
                "SELECT " + cColumns + " FROM (\r\n" +
                "    SELECT *, ROW_NUMBER() OVER (PARTITION BY exercise_id ORDER BY achieved_on DESC, max_id DESC) AS rn\r\n" +
                "    FROM Fitness.STMEMBERMAX WHERE member_id = @member) m\r\n" +
                "WHERE rn = 1", aConnection))
            {
                aCommand.Parameters.AddWithValue("@member", aMemberId);
                return Read(aCommand);
            }
        }

        /// <summary>All entries, newest first; optionally for one exercise.</summary>
        public static List<DLWorkoutMaxRow> GetHistory(SqlConnection aConnection, int aMemberId,
            int? aExerciseId)
        {
            // The exercise filter and its parameter are added under the same HasValue test, so the
            // SQL never refers to @exercise without a value supplied for it.
            using (SqlCommand aCommand = new SqlCommand(
                "SELECT " + cColumns + " FROM Fitness.STMEMBERMAX WHERE member_id = @member" +
                (aExerciseId.HasValue ? " AND exercise_id = @exercise" : "") +
                " ORDER BY achieved_on DESC, max_id DESC", aConnection))
            {
                aCommand.Parameters.AddWithValue("@member", aMemberId);
                if (aExerciseId.HasValue)
                {
                    aCommand.Parameters.AddWithValue("@exercise", aExerciseId.Value);
                }
                return Read(aCommand);
            }
        }

        public static int Insert(SqlConnection aConnection, DLWorkoutMaxRow aRow, int aOwnerId)
        {
            using (SqlCommand aCommand = new SqlCommand(
                "INSERT INTO Fitness.STMEMBERMAX (member_id, exercise_id, exercise_description, value_kg, source, " +
                "based_on_weight, based_on_reps, session_id, achieved_on, entered_by_emp_id, entered_by_member, owner_id)\r\n" +
                "VALUES (@member, @exercise, @description, @value, @source, @weight, @reps, @session, @achieved, @emp, @bymember, @owner);\r\n" +
                "SELECT CAST(SCOPE_IDENTITY() AS int)", aConnection))
            {
                aCommand.Parameters.AddWithValue("@member", aRow.MemberId);
                aCommand.Parameters.AddWithValue("@exercise", aRow.ExerciseId);
                // A null description or source is stored as an empty string, while the optional
                // numeric values below are stored as database NULL.
                aCommand.Parameters.AddWithValue("@description", (object)aRow.ExerciseDescription ?? "");
                aCommand.Parameters.AddWithValue("@value", aRow.ValueKg);
                aCommand.Parameters.AddWithValue("@source", (object)aRow.Source ?? "");
                aCommand.Parameters.AddWithValue("@weight", (object)aRow.BasedOnWeight ?? DBNull.Value);
                aCommand.Parameters.AddWithValue("@reps", (object)aRow.BasedOnReps ?? DBNull.Value);
                aCommand.Parameters.AddWithValue("@session", (object)aRow.SessionId ?? DBNull.Value);
                aCommand.Parameters.AddWithValue("@achieved", aRow.AchievedOn);
                aCommand.Parameters.AddWithValue("@emp", (object)aRow.EnteredByEmpId ?? DBNull.Value);
                aCommand.Parameters.AddWithValue("@bymember", aRow.EnteredByMember);
                aCommand.Parameters.AddWithValue("@owner", aOwnerId);
                // SCOPE_IDENTITY in the same batch returns the identity created by this INSERT.
                // The SQL CAST to int lets the boxed scalar be unboxed with (int).
                return (int)aCommand.ExecuteScalar();
            }
        }

        /// <summary>Exercises to offer when logging a max: the member's assigned scheme exercises.</summary>
        public static List<KeyValuePair<int, string>> GetMemberExercises(SqlConnection aConnection, int aMemberId)
        {
            List<KeyValuePair<int, string>> aResult = new List<KeyValuePair<int, string>>();
            // EXISTS is used instead of a join, so each exercise comes back once even when it
            // appears in several of the member's schemes or several times in one.
            using (SqlCommand aCommand = new SqlCommand(
                "SELECT e.exercise_id, LTRIM(RTRIM(e.description)) AS description\r\n" +
                "FROM Fitness.STEXERCISE e\r\n" +
                "WHERE EXISTS (SELECT 1 FROM Fitness.STMEMBERSCHEMEEXERCISE mse\r\n" +
                "              INNER JOIN Fitness.STMEMBERSCHEME ms ON ms.memberscheme_id = mse.memberscheme_id\r\n" +
                "              WHERE ms.member_id = @member AND mse.exercise_id = e.exercise_id)\r\n" +
                "ORDER BY description", aConnection))
            {
                aCommand.Parameters.AddWithValue("@member", aMemberId);
                using (SqlDataReader aReader = aCommand.ExecuteReader())
                {
                    while (aReader.Read())
                    {
                        // A null description becomes an empty string, so every pair carries a
                        // string.
                        aResult.Add(new KeyValuePair<int, string>(aReader.GetInt32(0),
                            aReader.IsDBNull(1) ? "" : aReader.GetString(1)));
                    }
                }
            }
            return aResult;
        }

        public static bool Delete(SqlConnection aConnection, int aMemberId, int aMaxId)
        {
            using (SqlCommand aCommand = new SqlCommand(
                "DELETE FROM Fitness.STMEMBERMAX WHERE max_id = @id AND member_id = @member", aConnection))
            {
                aCommand.Parameters.AddWithValue("@id", aMaxId);
                aCommand.Parameters.AddWithValue("@member", aMemberId);
                // Matching on member_id as well means an id that belongs to another member deletes
                // nothing. The method returns true when at least one row was removed.
                return aCommand.ExecuteNonQuery() > 0;
            }
        }

        private static List<DLWorkoutMaxRow> Read(SqlCommand aCommand)
        {
            List<DLWorkoutMaxRow> aResult = new List<DLWorkoutMaxRow>();
            using (SqlDataReader aReader = aCommand.ExecuteReader())
            {
                while (aReader.Read())
                {
                    // The nullable columns 6, 7, 8 and 10 are checked with IsDBNull before they
                    // are read and become null when empty.
                    aResult.Add(new DLWorkoutMaxRow
                    {
                        MaxId = aReader.GetInt32(0),
                        MemberId = aReader.GetInt32(1),
                        ExerciseId = aReader.GetInt32(2),
                        ExerciseDescription = aReader.GetString(3),
                        ValueKg = aReader.GetDecimal(4),
                        Source = aReader.GetString(5),
                        BasedOnWeight = aReader.IsDBNull(6) ? (decimal?)null : aReader.GetDecimal(6),
                        BasedOnReps = aReader.IsDBNull(7) ? (decimal?)null : aReader.GetDecimal(7),
                        SessionId = aReader.IsDBNull(8) ? (int?)null : aReader.GetInt32(8),
                        AchievedOn = aReader.GetDateTime(9),
                        EnteredByEmpId = aReader.IsDBNull(10) ? (int?)null : aReader.GetInt32(10),
                        EnteredByMember = aReader.GetBoolean(11),
                    });
                }
            }
            return aResult;
        }
    }
}
