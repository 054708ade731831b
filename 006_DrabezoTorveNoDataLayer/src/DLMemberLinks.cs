/*
 * Counts and deletes rows of Member.STMEMBERLINK, where each row ties a member_id to a
 * linked_member_id; every method runs one statement on the connection the caller passes.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberLinks
    {
        private const string CountByMemberIdSql = "SELECT COUNT(*) FROM member.STMEMBERLINK where member_id = @member_id";

        /// <summary>
        /// The two deletes match opposite columns, so removing every link that involves one member
        /// takes both DeleteMember and DeleteLinkedMember.
        /// </summary>
        private const string DeleteLinkedMemberSql = "DELETE FROM [Member].[STMEMBERLINK] WHERE linked_member_id = @linked_member_id";
        private const string DeleteMemberSql = "DELETE FROM [Member].[STMEMBERLINK] WHERE member_id = @member_id";

        /// <summary>
        /// Counts only rows where the member is on the member_id side. A null or DBNull scalar maps
        /// to null; otherwise the COUNT(*) int is returned.
        /// </summary>
        public static int? CountByMemberId(SqlConnection aConnection, int member_id)
        {
            object ret;
            ret = aConnection.ExecuteScalar(CountByMemberIdSql, new AdapterParameters().Add( "@member_id", SqlDbType.Int, 4, member_id), commandType: System.Data.CommandType.Text);
            if (ret == null)
            {
                return null;
            }
            else if (ret is DBNull)
            {
                return null;
            }
            else
            {
                return (int?)ret;
            }
        }

        /// <summary>
        /// Returns the number of rows deleted, or 0 when no row matches.
        /// </summary>
        public static int DeleteLinkedMember(SqlConnection aConnection, int linked_member_id)
        {
            return aConnection.Execute(DeleteLinkedMemberSql, new AdapterParameters().Add( "@linked_member_id", SqlDbType.Int, 4, linked_member_id), commandType: System.Data.CommandType.Text);
        }

        public static int DeleteMember(SqlConnection aConnection, int member_id)
        {
            return aConnection.Execute(DeleteMemberSql, new AdapterParameters().Add( "@member_id", SqlDbType.Int, 4, member_id), commandType: System.Data.CommandType.Text);
        }
    }
}
