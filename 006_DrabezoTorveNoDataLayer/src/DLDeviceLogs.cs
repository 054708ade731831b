/*
 * Appends one device log entry to General.ATDEVICELOG per call, storing the device id, a numeric
 * log type, a method name, a message and a timestamp.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLDeviceLogs
	{
		private const string InsertSql = "INSERT INTO [General].[ATDEVICELOG] ([device_id], [log_type], [log_method], [log_message], [logged_on]) VALUES (@device_id, @log_type, @log_method, @log_message, @logged_on)";

		/// <summary>
		/// Any argument may be null and is stored as NULL. The result is the affected row count,
		/// which is 1 after a successful insert.
		/// </summary>
		public static int Insert(SqlConnection aConnection, string device_id, int? log_type, string log_method, string log_message, DateTime? logged_on)
		{
			SqlConnection connection = aConnection;
			string insertSql = InsertSql;
			AdapterParameters adapterParameters = ((((new AdapterParameters().Add("@device_id", SqlDbType.NVarChar, 0, device_id)).
				Add("@log_type", SqlDbType.Int, 0, log_type)).
				Add("@log_method", SqlDbType.NVarChar, 0, log_method)).
				Add("@log_message", SqlDbType.NVarChar, 0, log_message)).
				Add("@logged_on", SqlDbType.DateTime, 0, logged_on);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(insertSql, adapterParameters, null, null, commandType);
		}
	}
}
