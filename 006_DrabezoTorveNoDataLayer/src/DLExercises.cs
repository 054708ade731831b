using System;
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    /// Static data-access class for Fitness.STEXERCISE. Each method runs one statement on the
    /// caller's connection.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLExercises {
        /// <summary>
        /// Run UpdateExercise query
        /// </summary>
        /// <param name="description">The description (name) of the exercise</param>
        /// <param name="start_position">Starting pose of the exercise</param>
        /// <param name="movement">Movement to do</param>
        /// <param name="end_position">Ending pose of the exercise</param>
        /// <param name="attention_points">Attention points doing the exercise</param>
        /// <param name="video">A URL to a youtube video with the exercise</param>
        /// <param name="active">True:the exercise can be used in schemes</param>
        /// <param name="note">A memo about the exercise</param>
        /// <param name="level">The level of the exercise</param>
        /// <param name="exercise_id">The ID of the exercise</param>
        public static int UpdateExercise(SqlConnection aConnection, string description, string start_position, string movement, string end_position, string attention_points, string video, bool active, string note, int level, int exercise_id) {
      // Only description is checked here. The other text fields may be null and are stored as
      // NULL.
      if (description == null) {
        throw new System.ArgumentNullException("description");
      }
      // Every column in the SET list is overwritten, so callers must pass the current values for
      // the fields they do not mean to change.
      const string updateExerciseSql = @"UPDATE    Fitness.STEXERCISE
SET             description = @description, start_position = @start_position, movement =@movement, end_position = @end_position, attention_points = @attention_points, video = @video, active = @active, note = @note, level = @level
WHERE     (exercise_id = @exercise_id)";

      return aConnection.Execute(updateExerciseSql, new AdapterParameters()
        .Add("@description", SqlDbType.NVarChar, 100, description)
        .Add("@start_position", SqlDbType.NVarChar, 700, start_position)
        .Add("@movement", SqlDbType.NVarChar, 700, movement)
        .Add("@end_position", SqlDbType.NVarChar, 700, end_position)
        .Add("@attention_points", SqlDbType.NVarChar, 700, attention_points)
        .Add("@video", SqlDbType.NVarChar, 1000, video)
        .Add("@active", SqlDbType.Bit, 1, active)
        .Add("@note", SqlDbType.NVarChar, 255, note)
        .Add("@level", SqlDbType.Int, 4, level)
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run DeleteByExerciseID query
    /// </summary>
    /// <param name="exercise_id">The exercise ID to delete</param>
    public static int DeleteByExerciseID(SqlConnection aConnection, int exercise_id) {
      // Only the exercise row is deleted here. Its group, material, muscle and picture rows live
      // in other tables and are not touched.
      const string deleteByExerciseIDSql = @"DELETE FROM [Fitness].[STEXERCISE] WHERE exercise_id = @exercise_id";

      return aConnection.Execute(deleteByExerciseIDSql, new AdapterParameters()
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run SelectLastId query
    /// </summary>
    public static int? SelectLastId(SqlConnection aConnection) {
      // MAX over an empty table yields NULL, which is returned as null. Rows inserted by other
      // sessions are also counted, so this is simply the highest id present.
      const string selectLastIdSql = @"select max(exercise_id) from fitness.stexercise";

      object scalarResult = aConnection.ExecuteScalar(selectLastIdSql, null
        , null, null, CommandType.Text);
      // The cast assumes exercise_id is an int column. A bigint would fail the unboxing.
      return (scalarResult == null || scalarResult == DBNull.Value) ? default(int?) : (int?)scalarResult;
    }

    /// <summary>
    /// Run UpdateHash query
    /// </summary>
    /// <param name="picture_hash">For web caching: The timestamp of the last image uploaded</param>
    /// <param name="exercise_id">The exercise for which the image has been uploaded</param>
    public static int UpdateHash(SqlConnection aConnection, string picture_hash, int exercise_id) {
      const string updateHashSql = @"UPDATE [Fitness].[STEXERCISE] SET [picture_hash] = @picture_hash WHERE exercise_id = @exercise_id";

      return aConnection.Execute(updateHashSql, new AdapterParameters()
        .Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash)
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run GetTotalExerciseCount query
    /// </summary>
    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static int? GetTotalExerciseCount(SqlConnection aConnection) {
      // Only active exercises are counted. COUNT(*) returns an int, so the unboxing cast fits, and
      // an empty table gives 0, not null.
      const string getTotalExerciseCountSql = @"SELECT     COUNT(*) as [count] FROM Fitness.STEXERCISE WHERE active=1";

      object scalarResult = aConnection.ExecuteScalar(getTotalExerciseCountSql, null
        , null, null, CommandType.Text);
      return (scalarResult == null || scalarResult == DBNull.Value) ? default(int?) : (int?)scalarResult;
    }

    /// <summary>
    /// Run SetlastImageTimestamp query
    /// </summary>
    /// <param name="exercise_id">The ID number of the exercise</param>
    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static int SetlastImageTimestamp(SqlConnection aConnection, int exercise_id) {
      // The timestamp is copied from the picture with sequence_no 1. If that picture is missing,
      // the subquery yields NULL and the column is cleared. More than one such row makes the
      // subquery fail.
      const string setlastImageTimestampSql = @"update fitness.STEXERCISE
set last_image_timstamp = (select created_on from fitness.STEXERCISEPICTURE where sequence_no = 1 and fitness.STEXERCISEPICTURE.exercise_id = fitness.STEXERCISE.exercise_id)
where exercise_id = @exercise_id";

      return aConnection.Execute(setlastImageTimestampSql, new AdapterParameters()
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }
    }
}
