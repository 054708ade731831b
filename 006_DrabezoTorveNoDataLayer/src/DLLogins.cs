/*
 * Deletes every General.STLOGIN row for one member_id and returns how many rows were removed.
 */
using Microsoft.Data.SqlClient;
using System.Dynamic;
using System.Data;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLLogins
	{
	
		private const string DeleteByMemberIdSql = "DELETE FROM [General].[STLOGIN] WHERE member_id = @member_id";
		

		/// <summary>
		/// member_id is nullable. If it reaches the query as NULL, the = comparison matches no row,
		/// nothing is deleted and 0 is returned.
		/// </summary>
		public static int DeleteByMemberId(SqlConnection aConnection, int? member_id)
		{
			string sql = DLLogins.DeleteByMemberIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
