/*
 * Removes every material link of one exercise from Fitness.STEXERCISEMATERIAL through one
 * parameterized DELETE, run with Dapper on the caller's connection.
 */
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLExerciseMaterials {
        /// <summary>
        /// Run DeleteByExerciseID query
        /// </summary>
        /// <param name="exercise_id">The exercise ID</param>
        public static int DeleteByExerciseID(SqlConnection aConnection, int exercise_id) {
      const string deleteByExerciseIDSql = @"DELETE FROM [Fitness].[STEXERCISEMATERIAL] WHERE exercise_id = @exercise_id";

      // Returns the number of deleted rows: 0 when the exercise had no materials linked, otherwise
      // one per linked material row that matched.
      return aConnection.Execute(deleteByExerciseIDSql, new AdapterParameters()
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }
    }
}
