/*
 * Deletes every General.stpayowner row linked to one pay_id and returns how many rows were
 * removed.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLPayMethodOwners
	{
		private const string DeleteByPayIdSql = "DELETE FROM [general].[stpayowner] WHERE pay_id = @pay_id";

		/// <summary>
		/// A pay_id with no owner rows returns 0 and does not throw.
		/// </summary>
		public static int DeleteByPayId(SqlConnection aConnection, int pay_id)
		{
			SqlConnection connection = aConnection;
			string deleteByPayIdSql = DeleteByPayIdSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@pay_id", SqlDbType.Int, 4, pay_id);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(deleteByPayIdSql, adapterParameters, null, null, commandType);
		}
	}
}
