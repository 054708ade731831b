/*
 * Counts, deletes and marks read or unread the rows of General.STNOTIFICATION, scoped to a member,
 * an employee or a single notification. The count methods pass anonymous objects to Dapper's typed
 * ExecuteScalar<int>. The delete and update methods build AdapterParameters and call Execute to
 * get an affected-row count. Message text goes through the Message helper before it is compared.
 * Unread means read_status = 0, which is the bit the updates store when passed false.
 */
using Microsoft.Data.SqlClient;
using Dapper;
using System.Data;
using System;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLNotifications
	{
	
		private const string DeleteByIdSql = "DELETE FROM [general].[stNotification] WHERE notification_id = @id";
		
		private const string UpdateAllEmployeeSql = "UPDATE [General].[STNOTIFICATION] SET [read_status] = @read_status \r\nWHERE emp_id = @emp_id";
		
		private const string UpdateAllMemberSql = "UPDATE [General].[STNOTIFICATION] SET [read_status] = @read_status \r\nWHERE member_id = @member_id\r\n";
		
		private const string UpdateReadStatusSql = "UPDATE [General].[STNOTIFICATION] SET [read_status] = @read_status WHERE notification_id = @notification_id\r\n";
		
		/// <summary>
		/// IsAnsi false sends the text as nvarchar, so non-ASCII characters in notification_message
		/// compare intact. Length -1 leaves the parameter size to Dapper rather than fixing one.
		/// </summary>
		private static DbString Message(string aMessage) => new DbString {Value = aMessage, IsAnsi = false, Length = -1 };
	

		/// <summary>
		/// COUNT(*) always yields exactly one row, so ExecuteScalar&lt;int&gt; gets a number every
		/// time. A result of 0 means the member has no unread notifications.
		/// </summary>
		public static int CountUnreadMember(SqlConnection aConnection, int aMemberId)
		{
			return aConnection.ExecuteScalar<int>("SELECT        COUNT(*) AS Expr1\r\nFROM            General.STNOTIFICATION\r\nWHERE        (member_id = @member_id) AND (read_status = 0)", new{member_id=aMemberId}, default(IDbTransaction), default(int?), default(CommandType?));
		}

		/// <summary>
		/// Same count as CountUnreadMember, but filtered on emp_id.
		/// </summary>
		public static int CountUnreadEmployee(SqlConnection aConnection, int aEmployeeId)
		{
			return aConnection.ExecuteScalar<int>("SELECT COUNT(*) FROM General.STNOTIFICATION where emp_id = @emp_id and read_status = 0", new{emp_id=aEmployeeId}, default(IDbTransaction), default(int?), default(CommandType?));
		}

		/// <summary>
		/// Counts this member's notifications whose text equals aMessage exactly, whatever their
		/// read_status.
		/// </summary>
		public static int CountMessageContent(SqlConnection aConnection, int aMemberId, string aMessage)
		{
			return aConnection.ExecuteScalar<int>("SELECT COUNT(*) FROM General.STNOTIFICATION where member_id = @member_id and notification_message = @message", new{member_id=aMemberId, message=Message(aMessage)}, default(IDbTransaction), default(int?), default(CommandType?));
		}

		public static int CountMessageSince(SqlConnection aConnection, DateTime aSince, string aMessage, int aMemberId)
		{
			return aConnection.ExecuteScalar<int>("SELECT        COUNT(*) AS Expr1\r\nFROM         General.STNOTIFICATION\r\nWHERE        (created_on > @date) AND (notification_message = @message) AND (member_id = @memberId)", new{date=aSince, message=Message(aMessage), memberId=aMemberId}, default(IDbTransaction), default(int?), default(CommandType?));
		}

		/// <summary>
		/// Returns how many rows were deleted, which is 0 when no notification has this id.
		/// </summary>
		public static int DeleteById(SqlConnection aConnection, int id)
		{
			string sql = DLNotifications.DeleteByIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@id", SqlDbType.Int, 4, id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}

		/// <summary>
		/// Sets read_status on every notification of the employee in one statement and returns how
		/// many rows changed. Passing false makes them all count as unread again.
		/// </summary>
		public static int UpdateAllEmployee(SqlConnection aConnection, bool read_status, int? emp_id)
		{
			string sql = DLNotifications.UpdateAllEmployeeSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			// The bool goes as a Bit, so false is stored as 0, the value the unread counts look
			// for.
			adapterParameters = adapterParameters.Add("@read_status", SqlDbType.Bit, 1, read_status, 0, 0);
			adapterParameters = adapterParameters.Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}

		/// <summary>
		/// Member-side counterpart of UpdateAllEmployee: same statement shape, filtered on
		/// member_id.
		/// </summary>
		public static int UpdateAllMember(SqlConnection aConnection, bool read_status, int? member_id)
		{
			string sql = DLNotifications.UpdateAllMemberSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@read_status", SqlDbType.Bit, 1, read_status, 0, 0);
			adapterParameters = adapterParameters.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}

		/// <summary>
		/// Changes only the row with this notification_id and returns 0 when it is absent.
		/// </summary>
		public static int UpdateReadStatus(SqlConnection aConnection, bool read_status, int notification_id)
		{
			string sql = DLNotifications.UpdateReadStatusSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@read_status", SqlDbType.Bit, 1, read_status, 0, 0);
			adapterParameters = adapterParameters.Add("@notification_id", SqlDbType.Int, 4, notification_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
