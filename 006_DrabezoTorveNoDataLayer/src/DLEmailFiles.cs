/*
 * Stores files in General.STEMAILFILE as rows keyed by file_id plus sequence_no, so one file id
 * can hold several parts. New ids come either from SelectNextFileId, which is the highest stored
 * id plus one, or from SelectNextFileIdSequence, which uses the database sequence FileIdSequence.
 * Parts are written with InsertFile, read one at a time with GetFile and overwritten with
 * UpdateFileData. CountByFileId counts the parts of an id and DeleteByFileId removes all of them.
 * Each method runs a single statement on the connection it is given.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STEMAILFILE.
    /// </summary>
    public static class DLEmailFiles
    {
        private const string CountByFileIdSql = @"SELECT COUNT(*) FROM General.STEMAILFILE where file_id = @id";

        /// <summary>
        /// Counts the rows that share a file_id, one per sequence_no. An id with no rows yields 0.
        /// </summary>
        public static int? CountByFileId(SqlConnection aConnection, int id)
        {
            object lResult = aConnection.ExecuteScalar(CountByFileIdSql, new AdapterParameters()


        .Add("@id", System.Data.SqlDbType.Int, 4, id)
        );
            if (lResult != null && !(lResult is DBNull))
            {
                return (int)lResult;
            }
            return null;
        }

        private const string DeleteByFileIdSql = @"DELETE FROM [general].[stemailfile] WHERE file_id = @file_id";

        /// <summary>
        /// Delete by file_id.
        /// </summary>
        public static int DeleteByFileId(SqlConnection aConnection, int file_id)
        {
            // Removes every sequence row of the file in one statement and returns how many were
            // deleted, or 0 when the id is unknown.
            return aConnection.Execute(DeleteByFileIdSql, new AdapterParameters()


        .Add("@file_id", System.Data.SqlDbType.Int, 4, file_id)
        );
        }

        private const string GetFileSql = @"SELECT file_data FROM General.STEMAILFILE where file_id = @file_id and sequence_no  = @sequence_no ";

        /// <summary>
        /// GetFile.
        /// </summary>
        public static object GetFile(SqlConnection aConnection, int file_id, int sequence_no)
        {
            // Returns the stored file_data value as the provider gives it. It returns null both
            // when no row matches the file_id and sequence_no pair and when the column is NULL, so
            // callers cannot tell those two cases apart.
            object lResult = aConnection.ExecuteScalar(GetFileSql, new AdapterParameters()


        .Add("@file_id", System.Data.SqlDbType.Int, 4, file_id)
        .Add("@sequence_no", System.Data.SqlDbType.Int, 4, sequence_no)
        );
            if (lResult != null && !(lResult is DBNull))
            {
                return lResult;
            }
            return null;
        }

        private const string InsertFileSql = @"INSERT INTO [General].[STEMAILFILE] ([file_id], [sequence_no], [file_name],file_data, [file_hash]) VALUES (@file_id, @sequence_no, @file_name,@file_data, @file_hash)";

        /// <summary>
        /// InsertFile.
        /// </summary>
        public static int InsertFile(SqlConnection aConnection, int file_id, int sequence_no, string file_name, byte[] file_data, string file_hash)
        {
            if (file_name == null)
            {
                throw new ArgumentNullException("file_name");
            }

            // file_name is required, while file_data and file_hash go through as given. Returns
            // the affected-row count, which is 1 on success.
            return aConnection.Execute(InsertFileSql, new AdapterParameters()


        .Add("@file_id", System.Data.SqlDbType.Int, 4, file_id)
        .Add("@sequence_no", System.Data.SqlDbType.Int, 4, sequence_no)
        .Add("@file_name", System.Data.SqlDbType.NVarChar, 2147483647, file_name)
        .Add("@file_data", System.Data.SqlDbType.VarBinary, 2147483647, file_data)
        .Add("@file_hash", System.Data.SqlDbType.NVarChar, 50, file_hash)
        );
        }

        /// <summary>
        /// SelectNextFileId.
        /// </summary>
        private const string SelectNextFileIdSql = @"SELECT max(file_id) + 1 FROM general.STEMAILFILE";

        /// <summary>
        /// Derives the next id from the current maximum: with ids up to 41 stored, it returns 42.
        /// On an empty table MAX yields NULL, so the result is null rather than 1.
        /// </summary>
        public static int? SelectNextFileId(SqlConnection aConnection)
        {
            object lResult = aConnection.ExecuteScalar(SelectNextFileIdSql);
            if (lResult != null && !(lResult is DBNull))
            {
                return (int)lResult;
            }
            return null;
        }
        private const string SelectNextFileIdSequenceSql = @"SELECT next value FOR FileIdSequence";

        /// <summary>
        /// Each call draws a new value from FileIdSequence, so a value that is fetched and never
        /// used is skipped for good. The result stays an object because its type follows the
        /// sequence definition.
        /// </summary>
        public static object SelectNextFileIdSequence(SqlConnection aConnection)
        {
            object lResult = aConnection.ExecuteScalar(SelectNextFileIdSequenceSql);
            if (lResult != null && !(lResult is DBNull))
            {
                return lResult;
            }
            return null;
        }
        private const string UpdateFileDataSql = @"UPDATE [General].[STEMAILFILE] SET  file_data = @file_data WHERE file_id = @file_id and sequence_no = @sequence_no ";

        /// <summary>
        /// UpdateFileData.
        /// </summary>
        public static int UpdateFileData(SqlConnection aConnection, byte[] file_data, int file_id, int sequence_no)
        {
            // Overwrites the bytes of one part only. The affected count is 0 when that file_id and
            // sequence_no pair is absent.
            return aConnection.Execute(UpdateFileDataSql, new AdapterParameters()


        .Add("@file_data", System.Data.SqlDbType.VarBinary, 2147483647, file_data)
        .Add("@file_id", System.Data.SqlDbType.Int, 4, file_id)
        .Add("@sequence_no", System.Data.SqlDbType.Int, 4, sequence_no)
        );
        }
    } /* End of static class DLEmailFiles */

} /* End of namespace Drabezo.TorveNo.DataLayer */
