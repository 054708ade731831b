/*
 * Handles general.stqrcode rows in three ways: it deletes the codes of a given qr_type and
 * item_id, finds the highest qr_id among them, and stamps used_on on one code chosen by qr_id. The
 * delete and the lookup use the same filter and parameter names. So, given the same arguments, the
 * qr_id found by SelectLastId belongs to a row that DeleteQRCode would remove.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLQrCodes
	{
	
		private const string DeleteQRCodeSql = "DELETE FROM [General].[stqrcode] WHERE qr_type =@type and item_id = @id";
		
		private const string SelectLastIdSql = "select max(qr_id) from general.stqrcode WHERE qr_type =@type and item_id = @id";
		
		private const string UpdateUsedOnSql = "update general.stqrcode \r\nset used_on = @used_on\r\nwhere qr_id = @qr_id";
		

		/// <summary>
		/// Removes every code matching both type and id and returns how many went, 0 when none
		/// match.
		/// </summary>
		public static int DeleteQRCode(SqlConnection aConnection, int type, int id)
		{
			string sql = DLQrCodes.DeleteQRCodeSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@type", SqlDbType.Int, 4, type, 0, 0);
			adapterParameters = adapterParameters.Add("@id", SqlDbType.Int, 4, id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}

		/// <summary>
		/// Returns the boxed MAX(qr_id) as object, leaving the cast to the caller. Because MAX over
		/// no rows is NULL, the result is null when no code matches the type and item.
		/// </summary>
		public static object SelectLastId(SqlConnection aConnection, int type, int id)
		{
			string sql = DLQrCodes.SelectLastIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@type", SqlDbType.Int, 4, type, 0, 0);
			adapterParameters = adapterParameters.Add("@id", SqlDbType.Int, 4, id, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return result;
			}
			return null;

		}

		/// <summary>
		/// Only the used_on column of the row with this qr_id changes. Returns 0 when no code has
		/// that qr_id.
		/// </summary>
		public static int UpdateUsedOn(SqlConnection aConnection, DateTime? used_on, int qr_id)
		{
			string sql = DLQrCodes.UpdateUsedOnSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@used_on", SqlDbType.DateTime, 8, used_on, 0, 0);
			adapterParameters = adapterParameters.Add("@qr_id", SqlDbType.Int, 4, qr_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
