/*
 * Removes one picture of an exercise from Fitness.STEXERCISEPICTURE, picked by the pair of
 * exercise ID and sequence number, through a parameterized DELETE run with Dapper.
 */
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLExercisePictures {
        /// <summary>
        /// Run DeleteBySeqAndExerciseId query
        /// </summary>
        /// <param name="exercise_id">The exercise that has this picture</param>
        /// <param name="sequence_no">The sequence no for this picture</param>
        public static int DeleteBySeqAndExerciseId(SqlConnection aConnection, int exercise_id
    , int sequence_no
    ) {
      // Both keys must match, so other sequence numbers of the same exercise stay; if sequence_no
      // 1 is removed, a later DLExercises.SetlastImageTimestamp call finds no row and sets
      // last_image_timstamp to NULL.
      const string deleteBySeqAndExerciseIdSql = @"DELETE FROM [Fitness].[STEXERCISEPICTURE] WHERE exercise_id = @exercise_id AND sequence_no = @sequence_no";

      // Returns 0 when no picture has that pair, and 1 for a single matching row.
      return aConnection.Execute(deleteBySeqAndExerciseIdSql, new AdapterParameters()
        .Add("@exercise_id", SqlDbType.Int, 4, exercise_id)
        .Add("@sequence_no", SqlDbType.Int, 4, sequence_no)
        , null, null, CommandType.Text);
    }
    }
}
