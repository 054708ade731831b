/*
 * Reports facts about the database the connection is using, read from SQL Server system views:
 * used size in GB, creation time, and configured maximum size in GB. Each method runs one scalar
 * query and maps NULL or no row to null.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Dynamic;
using System.Data;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLDatabase
	{
	
		/// <summary>
		/// reserved_page_count counts 8 KB pages, so multiplying by 8192 gives bytes. The last
		/// divisor 1024.0 keeps the fraction: for example, 131072 pages give 1,073,741,824 bytes,
		/// which is 1.0 GB.
		/// </summary>
		private const string GetDatabaseSizeSql = "SELECT (SUM(reserved_page_count) * 8192) / 1024 / 1024 / 1024.0 AS DbSizeInGB FROM sys.dm_db_partition_stats";
		
		/// <summary>
		/// DB_NAME() with no argument names the connection's current database, so the date returned
		/// is that database's creation time.
		/// </summary>
		private const string SelectCreatedDateSql = "select create_date\r\nfrom sys.databases\r\nwhere name = DB_NAME() ";
		
		/// <summary>
		/// Integer division truncates: 2,147,483,648 bytes give 2, but 1.5 GB would give 1. If
		/// sys.database_service_objectives has no row for DB_ID(), nothing is returned and the
		/// method yields null.
		/// </summary>
		private const string SelectMaxSizeSql = "SELECT  \r\n    CONVERT(bigint, DATABASEPROPERTYEX(DB_NAME(), 'MaxSizeInBytes')) / 1024 / 1024 / 1024 AS DatabaseMaxSizeGB\r\nFROM sys.database_service_objectives dso\r\nWHERE dso.database_id = DB_ID()";
		

		public static decimal? GetDatabaseSize(SqlConnection aConnection)
		{
			string sql = DLDatabase.GetDatabaseSizeSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				// Dividing by 1024.0 makes the SQL result numeric, which arrives as decimal and so
				// matches this unboxing cast.
				return (decimal?) result;
			}
			return null;

		}

		public static DateTime? SelectCreatedDate(SqlConnection aConnection)
		{
			string sql = DLDatabase.SelectCreatedDateSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return (DateTime?) result;
			}
			return null;

		}

		public static long? SelectMaxSize(SqlConnection aConnection)
		{
			string sql = DLDatabase.SelectMaxSizeSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return (long?) result;
			}
			return null;

		}
	}
}
