/*
 * Reads the highest item_id in General.STAPP over the connection the caller supplies. When the
 * table is empty, MAX yields SQL NULL, which arrives as DBNull and becomes a null result.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Dynamic;
using Dapper;
using System.Data;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLApps
	{
	
		private const string SelectLastIdSql = "SELECT max(item_id) FROM General.STAPP";
		

		public static int? SelectLastId(SqlConnection aConnection)
		{
			string sql = DLApps.SelectLastIdSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				// The unboxing cast needs the value to arrive as a boxed int; any other numeric
				// type would throw InvalidCastException.
				return (int?) result;
			}
			return null;

		}
	}
}
