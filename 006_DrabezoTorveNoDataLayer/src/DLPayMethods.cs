/*
 * Reads and writes single values of General.STPAY rows: the description, the highest pay_id, and
 * the picture with its hash. Each reader turns a missing row or a SQL NULL into a C# null, and
 * each method runs one text command on the caller's connection.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLPayMethods
	{
		/// <summary>
		/// max() makes the query return one value even if several rows share the pay_id, and NULL
		/// when none match.
		/// </summary>
		private const string GetDescriptionSql = "SELECT max(description) from General.STPAY WHERE (pay_id = @pay_id)";

		private const string SelectLastIdSql = "SELECT max(pay_id) FROM GENERAL.STPAY";

		private const string SelectPictureSql = "SELECT picture FROM General.STPAY where pay_id = @pay_id";

		private const string UpdatePictureSql = "UPDATE [General].[STPAY] SET picture = @picture, [picture_hash] = @picture_hash WHERE (pay_id = @pay_id)";

		public static string GetDescription(SqlConnection aConnection, int pay_id)
		{
			SqlConnection connection = aConnection;
			string getDescriptionSql = GetDescriptionSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@pay_id", SqlDbType.Int, 4, pay_id);
			CommandType? commandType = CommandType.Text;
			object obj = connection.ExecuteScalar(getDescriptionSql, adapterParameters, null, null, commandType);
			if (obj != null && !(obj is DBNull))
			{
				return (string)obj;
			}
			return null;
		}

		/// <summary>
		/// Returns the highest pay_id, for example 7 for ids 1, 4 and 7. An empty table returns
		/// null, because MAX over no rows is NULL. The (int) unboxing cast needs pay_id to be an
		/// int column.
		/// </summary>
		public static int? SelectLastId(SqlConnection aConnection)
		{
			SqlConnection connection = aConnection;
			string selectLastIdSql = SelectLastIdSql;
			object obj = connection.ExecuteScalar(selectLastIdSql, null, null, null, CommandType.Text);
			if (obj != null && !(obj is DBNull))
			{
				return (int?)(int)obj;
			}
			return null;
		}

		/// <summary>
		/// Returns the stored picture bytes. It returns null when the row is missing or the picture
		/// is NULL.
		/// </summary>
		public static byte[] SelectPicture(SqlConnection aConnection, int pay_id)
		{
			SqlConnection connection = aConnection;
			string selectPictureSql = SelectPictureSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@pay_id", SqlDbType.Int, 4, pay_id);
			CommandType? commandType = CommandType.Text;
			object obj = connection.ExecuteScalar(selectPictureSql, adapterParameters, null, null, commandType);
			if (obj != null && !(obj is DBNull))
			{
				return (byte[])obj;
			}
			return null;
		}

		/// <summary>
		/// Sets picture and picture_hash in one UPDATE so the two change together. The hash comes
		/// from the caller and is not computed here. It returns 0 for an unknown pay_id.
		/// </summary>
		public static int UpdatePicture(SqlConnection aConnection, byte[] picture, string picture_hash, int pay_id)
		{
			SqlConnection connection = aConnection;
			string updatePictureSql = UpdatePictureSql;
			AdapterParameters adapterParameters = ((new AdapterParameters().Add("@picture", SqlDbType.VarBinary, 2147483647, picture)).
				Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash)).Add("@pay_id", SqlDbType.Int, 4, pay_id);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(updatePictureSql, adapterParameters, null, null, commandType);
		}
	}
}
