using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
	/// <summary>
	/// Queries on Member.STMEMBERFINGERPRINT.
	/// </summary>
	public static class DLMemberFingerprints
	{
		#region CountNeverUsed
		/// <summary>
		/// Counts templates never used, where last_used is null. owner 0 counts templates of
		/// members of every club.
		/// </summary>
		private const string CountNeverUsedSql = "SELECT COUNT(*) FROM member.STMEMBERFINGERPRINT where last_used is null\r\nand member_id in (select member_id from member.stmember where owner = @owner or @owner = 0)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="owner">owner.</param>
		/// <returns>An object</returns>
		public static object CountNeverUsed(SqlConnection aConnection, int owner)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = CountNeverUsedSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@owner", System.Data.SqlDbType.Int, 4, owner, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region DeleteFingerPrintsByMemberId
		/// <summary>
		/// Removes all of the member's templates and returns how many went; 0 when there were none.
		/// </summary>
		private const string DeleteFingerPrintsByMemberIdSql = "DELETE FROM [Member].[STMEMBERFINGERPRINT] WHERE [member_id] = @member_id";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="member_id">member_id.</param>
		/// <returns>An int</returns>
		public static int DeleteFingerPrintsByMemberId(SqlConnection aConnection, int member_id)
		{
			int autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = DeleteFingerPrintsByMemberIdSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.Execute(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		return autoReturnValue;
		}
		#endregion
		#region UpdateLastused
		// dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
		private const string UpdateLastusedSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE    Member.STMEMBERFINGERPRINT\r\nSET              last_used = @clubnow\r\nWHERE     (finger_sequence_no = @finger_sequence_no); \r\nSELECT finger_sequence_no, member_id, template FROM Member.STMEMBERFINGERPRINT WHERE (finger_sequence_no = @finger_sequence_no)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="finger_sequence_no">finger_sequence_no.</param>
		/// <returns>An int</returns>
		public static int UpdateLastused(SqlConnection aConnection, int finger_sequence_no)
		{
			int autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = UpdateLastusedSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@finger_sequence_no", System.Data.SqlDbType.Int, 4, finger_sequence_no, 0, 0);
		autoReturnValue = Dapper.SqlMapper.Execute(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		return autoReturnValue;
		}
		#endregion
	}
}
