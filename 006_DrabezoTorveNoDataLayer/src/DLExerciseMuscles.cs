using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    /// Static data-access class for the exercise-to-muscle links in Fitness.STEXERCISEMUSCLE.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLExerciseMuscles {
        /// <summary>
        /// Run DeleteByExerciseID query
        /// </summary>
        /// <param name="exercise_id">The exercise that should be saved with the muscle into the database</param>
        public static int DeleteByExerciseID(SqlConnection aConnection, int exercise_id) {
      // This removes all muscle links of the exercise at once, and returns 0 when the exercise has
      // none.
      const string deleteByExerciseIDSql = @"DELETE FROM [Fitness].[STEXERCISEMUSCLE] WHERE exercise_id = @exercise_id";

      return aConnection.Execute(deleteByExerciseIDSql, new AdapterParameters()
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        , null, null, CommandType.Text);
    }
    }
}
