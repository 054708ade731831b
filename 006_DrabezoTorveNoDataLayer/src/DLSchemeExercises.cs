/*
 * Deletes [Fitness].[STSCHEMEEXERCISE] rows at three widths: all rows of one program in a scheme,
 * one sequence slot in that program, or every row for an exercise in any scheme. Each method runs
 * one DELETE via Dapper on the caller's SqlConnection and returns the number of rows removed.
 */
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSchemeExercises
    {
        private const string DeleteBySchemeIdProgramSql = "DELETE FROM [Fitness].[STSCHEMEEXERCISE] WHERE scheme_id = @scheme_id  AND program_sequence_no = @program_sequence_no";

        private const string DeleteBySequenceNoSql = "DELETE FROM [Fitness].[STSCHEMEEXERCISE] WHERE sequence_no = @sequence_no and scheme_id = @scheme_id and program_sequence_no = @program";

        private const string DeleteByExerciseIDSql = "DELETE FROM [Fitness].[STSCHEMEEXERCISE] WHERE exercise_id = @exercise_id";

        public static int DeleteBySchemeIdProgram(Microsoft.Data.SqlClient.SqlConnection aConnection, int scheme_id, int program_sequence_no)
        {
            const string sql = DeleteBySchemeIdProgramSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@scheme_id", System.Data.SqlDbType.Int, 4, scheme_id)
                .Add("@program_sequence_no", System.Data.SqlDbType.Int, 4, program_sequence_no)
                ;
            // Both scheme_id and program_sequence_no must match, so other programs of the same
            // scheme are left in place.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }

        public static int DeleteBySequenceNo(Microsoft.Data.SqlClient.SqlConnection aConnection, int sequence_no, int scheme_id, int program)
        {
            const string sql = DeleteBySequenceNoSql;
            // The program number is sent as @program, the name this SQL uses, not as
            // @program_sequence_no like the other statements.
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@sequence_no", System.Data.SqlDbType.Int, 4, sequence_no)
                .Add("@scheme_id", System.Data.SqlDbType.Int, 4, scheme_id)
                .Add("@program", System.Data.SqlDbType.Int, 4, program)
                ;
            // For example, sequence 3, scheme 10, program 2 removes only that slot, and returns 0
            // when the slot holds no row.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }



        /**
         * deletes scheme exercise by exercise id
         */
        public static int DeleteByExerciseID(Microsoft.Data.SqlClient.SqlConnection aConnection, int exercise_id)
        {
            const string sql = DeleteByExerciseIDSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@exercise_id", System.Data.SqlDbType.Int, 4, exercise_id)
                ;
            // The delete reaches across all schemes, because no scheme_id limits it.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
    }
}
