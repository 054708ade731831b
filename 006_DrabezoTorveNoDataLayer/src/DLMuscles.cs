/*
 * Covers Fitness.STMUSCLE: counting muscles by parent_id, deleting a muscle, reading its picture,
 * and updating either its descriptive fields or its picture. Each method runs one parameterized
 * text command through Dapper on the caller's SqlConnection. UpdateByMuscleId and UpdateImage
 * touch separate column sets, so changing the text fields leaves the picture and its hash as they
 * were, and the reverse.
 */
using System;
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMuscles
    {
        private const string CountByParentIdSql = "SELECT COUNT(*) FROM Fitness.STMUSCLE where parent_id = @parent_id";

        private const string DeleteByMuscleIDSql = "DELETE FROM [Fitness].[STMUSCLE] WHERE muscle_id = @muscle_id";

        private const string SelectPictureSql = "SELECT picture FROM fitness.stmuscle where muscle_id = @id";

        private const string UpdateByMuscleIdSql = "UPDATE    Fitness.STMUSCLE\r\nSET             description = @description, level = @level, note = @note, parent_id = @parent_id\r\nWHERE     (muscle_id = @muscle_id)";

        private const string UpdateImageSql = "UPDATE       Fitness.STMUSCLE\r\nSET                picture = @picture, picture_hash = @picture_hash\r\nWHERE        (muscle_id = @id)";

        public static int? CountByParentId(Microsoft.Data.SqlClient.SqlConnection aConnection, int? parent_id)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = CountByParentIdSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@parent_id", System.Data.SqlDbType.Int, 4, parent_id)
                ;
            var lResult = connection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // COUNT(*) always returns one int row, so the result is a number, and 0 when no muscle
            // has this parent_id.
            if (lResult != null && !(lResult is DBNull)) return (int)lResult;
            return null;
        }

        public static int DeleteByMuscleID(Microsoft.Data.SqlClient.SqlConnection aConnection, int muscle_id)
        {
            const string sql = DeleteByMuscleIDSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@muscle_id", System.Data.SqlDbType.Int, 4, muscle_id)
                ;
            // Returns the number of rows removed, which is 0 when muscle_id is unknown. The
            // statement names no other table.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }

        public static byte[] SelectPicture(Microsoft.Data.SqlClient.SqlConnection aConnection, int id)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = SelectPictureSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@id", System.Data.SqlDbType.Int, 4, id)
                ;
            var lResult = connection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // A null covers both a muscle that does not exist and one whose picture is NULL.
            if (lResult != null && !(lResult is DBNull)) return (byte[])lResult;
            return null;
        }

        public static int UpdateByMuscleId(Microsoft.Data.SqlClient.SqlConnection aConnection, string description, int level, string note, int? parent_id, int muscle_id)
        {
            // Only description is required; note and parent_id may be null and are handed on to
            // the UPDATE.
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = UpdateByMuscleIdSql;
            // All four columns plus the key are written on every call. A caller changing only note
            // must therefore still pass the current description, level and parent_id, or those
            // values are overwritten.
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@description", System.Data.SqlDbType.NVarChar, 100, description)
                .Add("@level", System.Data.SqlDbType.Int, 4, level)
                .Add("@note", System.Data.SqlDbType.NVarChar, 255, note)
                .Add("@parent_id", System.Data.SqlDbType.Int, 4, parent_id)
                .Add("@muscle_id", System.Data.SqlDbType.Int, 4, muscle_id)
                ;
            // Returns the affected-row count, where 0 means no muscle has this muscle_id.
            return connection.Execute(sql, aParameters, commandType: CommandType.Text);
        }

        public static int UpdateImage(Microsoft.Data.SqlClient.SqlConnection aConnection, byte[] picture, string picture_hash, int id)
        {
            const string sql = UpdateImageSql;
            // The picture and picture_hash are set in one statement, so this method cannot leave
            // them out of step. The picture goes as VarBinary sized Int32.MaxValue.
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@picture", System.Data.SqlDbType.VarBinary, System.Int32.MaxValue, picture)
                .Add("@picture_hash", System.Data.SqlDbType.NVarChar, 50, picture_hash)
                .Add("@id", System.Data.SqlDbType.Int, 4, id)
                ;
            // Returns the number of rows updated, which is 0 for an unknown id.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
    }
}
