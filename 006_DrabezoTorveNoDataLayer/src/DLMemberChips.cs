/*
 * Looks up a member_id in Member.STMEMBERCHIP from one of three keys: a child member, a chip or a
 * locker. Each method binds one int parameter, runs a TOP 1 select through Dapper's ExecuteScalar,
 * and returns null when no row matches. The methods share no state and can be called in any order.
 */
using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLMemberChips
	{
		#region GetHostMemberIdByChild
		/// <summary>
		/// Because of the child_member_id &gt; 0 condition, an id of 0 or below never finds a host,
		/// and the method returns null for it. TOP 1 without ORDER BY leaves the choice to the
		/// server when several chips name the same child.
		/// </summary>
		private const string GetHostMemberIdByChildSql = "SELECT TOP 1 member_id FROM Member.STMEMBERCHIP WHERE child_member_id = @child_member_id AND child_member_id > 0";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="child_member_id">child_member_id.</param>
		/// <returns>An int?</returns>
		public static int? GetHostMemberIdByChild(SqlConnection aConnection, int child_member_id)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = GetHostMemberIdByChildSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@child_member_id", System.Data.SqlDbType.Int, 4, child_member_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		// When no row matches, ExecuteScalar returns null, which falls to the else branch.
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return (int)autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region GetMemberIdByChipId
		/// <summary>
		/// When several rows share the chip_id, the member_id returned is whichever row the server
		/// reads first.
		/// </summary>
		private const string GetMemberIdByChipIdSql = "SELECT TOP 1 member_id FROM Member.STMEMBERCHIP WHERE chip_id = @chip_id";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="chip_id">chip_id.</param>
		/// <returns>An int?</returns>
		public static int? GetMemberIdByChipId(SqlConnection aConnection, int chip_id)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = GetMemberIdByChipIdSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@chip_id", System.Data.SqlDbType.Int, 4, chip_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return (int)autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region GetMemberIdByLockerId
		private const string GetMemberIdByLockerIdSql = "SELECT TOP 1 member_id FROM Member.STMEMBERCHIP WHERE locker_id = @locker_id";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="locker_id">locker_id.</param>
		/// <returns>An int?</returns>
		public static int? GetMemberIdByLockerId(SqlConnection aConnection, int locker_id)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = GetMemberIdByLockerIdSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@locker_id", System.Data.SqlDbType.Int, 4, locker_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return (int)autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
	}
}
