/*
 * Manages stored attachment content in Member.STMEMBERATTACHMENT, addressed by
 * attachment_sequence_id, with each method issuing one parameterized statement on a
 * caller-supplied connection. SelectLastId finds the highest sequence id a member has, which is
 * the same kind of id the read, replace and delete methods take.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberAttachments
    {
        #region SQL Statements

        private const string DeleteAttachmentSql =
@"DELETE FROM [Member].[STMEMBERATTACHMENT] WHERE attachment_sequence_id = @id";

        private const string SelectAttachmentSql =
@"SELECT attachment FROM member.STMEMBERATTACHMENT where attachment_sequence_id = @id";

        private const string SelectLastIdSql =
@"SELECT        max(attachment_sequence_id)
FROM            Member.STMEMBERATTACHMENT where member_id = @member_id";

        private const string UpdateAttachmentSql =
@"UPDATE [Member].[STMEMBERATTACHMENT] SET attachment = @bytes where attachment_sequence_id = @id";

        #endregion

        #region Delete Method

        /// <summary>
        /// Returns the number of rows removed, 0 when no attachment has this id.
        /// </summary>
        public static int DeleteAttachment(
                    SqlConnection aConnection,
                    Int32 id)
        {
            return aConnection.Execute(DeleteAttachmentSql, new AdapterParameters()
                        .Add("@id", SqlDbType.Int, 4, id));
        }

        #endregion
        #region Select Method

        /// <summary>
        /// Returns the attachment column as an untyped object, or null when the row is missing or
        /// its attachment is NULL.
        /// </summary>
        public static object SelectAttachment(
            SqlConnection aConnection,
            Int32 id)
        {
            object obj = aConnection.ExecuteScalar(SelectAttachmentSql, new AdapterParameters().Add("@id", SqlDbType.Int, 4, id));

            return (obj == null || obj is System.DBNull) ? null : obj;
        }

        #endregion
        #region Select Last Id

        /// <summary>
        /// MAX over a member with no attachments gives NULL, so the result is null rather than 0.
        /// </summary>
        public static Nullable<Int32> SelectLastId(
            SqlConnection aConnection,
            Int32 member_id)
        {
            object obj = aConnection.ExecuteScalar(SelectLastIdSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id));

            return (obj == null || obj is System.DBNull) ? null : (int?)obj;
        }

        #endregion
        #region Update Method

        public static int UpdateAttachment(
                    SqlConnection aConnection,
                    Byte[] bytes,
                    Int32 id)
        {
            return aConnection.Execute(UpdateAttachmentSql, new AdapterParameters()
                        .Add("@bytes", SqlDbType.VarBinary, Int32.MaxValue, bytes)
                        .Add("@id", SqlDbType.Int, 4, id));
        }

        #endregion
    }
}
