/*
 * Deletes rows from [fitness].[stmemberschemeexercise] at four widths: a whole member scheme, one
 * program within it, one exercise slot within that program, or one exercise across every member
 * scheme. Each method runs a single DELETE through Dapper on the caller's SqlConnection and
 * returns the number of rows removed, so 0 means nothing matched. No method reads or keeps state.
 */
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberSchemeExercises
    {
        private const string DeleteByMemberSchemeIdSql = "DELETE FROM [fitness].[stmemberschemeexercise] WHERE memberscheme_id = @memberscheme_id";

        /// <summary>
        /// The \r\n breaks inside these SQL strings are plain whitespace to SQL Server and do not
        /// change the statements.
        /// </summary>
        private const string DeleteByProgramSchemeIdSql =
            "DELETE FROM [fitness].[stmemberschemeexercise] WHERE memberscheme_id = @memberscheme_id\r\nAND program_sequence_no = @program_sequence_no";

        private const string DeleteBySequenceNoSql = "DELETE FROM [fitness].[stmemberschemeexercise] WHERE memberscheme_id = @memberscheme_id\r\nAND exercise_sequence_no = @exercise_sequence_no AND program_sequence_no = @program_sequence_no";

        private const string DeleteByExerciseIDSql = "DELETE FROM [fitness].[stmemberschemeexercise] WHERE exercise_id = @exercise_id";

        public static int DeleteByMemberSchemeId(Microsoft.Data.SqlClient.SqlConnection aConnection, int memberscheme_id)
        {
            const string sql = DeleteByMemberSchemeIdSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@memberscheme_id", System.Data.SqlDbType.Int, 4, memberscheme_id)
                ;
            // Removes every exercise row of the member scheme, across all its programs.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
        public static int DeleteByProgramSchemeId(Microsoft.Data.SqlClient.SqlConnection aConnection, int memberscheme_id, int program_sequence_no)
        {
            const string sql = DeleteByProgramSchemeIdSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@memberscheme_id", System.Data.SqlDbType.Int, 4, memberscheme_id)
                .Add("@program_sequence_no", System.Data.SqlDbType.Int, 4, program_sequence_no)
                ;
            // This is narrower than DeleteByMemberSchemeId: both memberscheme_id and
            // program_sequence_no must match, so other programs of the same scheme keep their
            // rows.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
        public static int DeleteBySequenceNo(Microsoft.Data.SqlClient.SqlConnection aConnection, int memberscheme_id, int exercise_sequence_no, int program_sequence_no)
        {
            const string sql = DeleteBySequenceNoSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@memberscheme_id", System.Data.SqlDbType.Int, 4, memberscheme_id)
                .Add("@exercise_sequence_no", System.Data.SqlDbType.Int, 4, exercise_sequence_no)
                .Add("@program_sequence_no", System.Data.SqlDbType.Int, 4, program_sequence_no)
                ;
            // All three keys must match. For example, scheme 10, program 2, exercise 3 removes
            // only that slot, and a slot that holds no row gives 0.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }



        /**
         * deletes memberscheme exercise by exercise id
         */
        public static int DeleteByExerciseID(Microsoft.Data.SqlClient.SqlConnection aConnection, int exercise_id)
        {
            const string sql = DeleteByExerciseIDSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@exercise_id", System.Data.SqlDbType.Int, 4, exercise_id)
                ;
            // The delete is not limited to one member scheme: rows with this exercise_id are
            // removed from every scheme at once.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
    }
}
