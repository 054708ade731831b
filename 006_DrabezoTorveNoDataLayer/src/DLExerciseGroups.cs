/*
 * Removes every link between one exercise and its groups in Fitness.STEXERCISEGROUP through one
 * parameterized DELETE, run with Dapper on the caller's connection.
 */
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLExerciseGroups {
        /// <summary>
        /// Run DeleteByExerciseID query
        /// </summary>
        /// <param name="exercise_id">The exercise ID to delete</param>
        public static int DeleteByExerciseID(SqlConnection aConnection, int exercise_id) {
      const string deleteByExerciseIDSql = @"DELETE FROM [Fitness].[STEXERCISEGROUP] WHERE exercise_id = @exercise_id";

      // Returns the number of rows removed, so 0 means the exercise had no group links rather than
      // a failure; the null transaction and timeout leave Dapper's defaults in place.
      return aConnection.Execute(deleteByExerciseIDSql, new AdapterParameters()
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }
    }
}
