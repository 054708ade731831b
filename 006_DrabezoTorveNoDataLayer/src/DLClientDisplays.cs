/*
 * Reads and writes the background image of General.STCLIENTDISPLAY rows and reads the highest
 * display_id. Each call runs one statement on the caller's connection. UpdateBackGround writes the
 * image bytes and picture_hash in a single UPDATE, so both columns change together or not at all.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Dynamic;
using Dapper;
using System.Data;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLClientDisplays
	{
	
		private const string SelectImageSql = "SELECT background FROM general.STCLIENTDISPLAY where display_id = @display_id";
		
		private const string SelectLastIdSql = "SELECT max(display_id) FROM General.STCLIENTDISPLAY";
		
		private const string UpdateBackGroundSql = "UPDATE [General].[STCLIENTDISPLAY] SET [background] = @background, picture_hash = @picture_hash WHERE display_id = @display_id";
		

		/// <summary>
		/// Returns the raw bytes. It returns null both when no row has this display_id and when
		/// that row's background is NULL.
		/// </summary>
		public static byte[] SelectImage(SqlConnection aConnection, int display_id)
		{
			string sql = DLClientDisplays.SelectImageSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@display_id", SqlDbType.Int, 4, display_id, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return (byte[]) result;
			}
			return null;

		}

		/// <summary>
		/// MAX over an empty table yields NULL, which comes back as DBNull and is turned into null
		/// here.
		/// </summary>
		public static int? SelectLastId(SqlConnection aConnection)
		{
			string sql = DLClientDisplays.SelectLastIdSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return (int?) result;
			}
			return null;

		}

		/// <summary>
		/// Returns the number of rows the UPDATE reports. 0 means no row has this display_id, and
		/// no row is inserted in that case.
		/// </summary>
		public static int UpdateBackGround(SqlConnection aConnection, byte[] background, string picture_hash, int display_id)
		{
			string sql = DLClientDisplays.UpdateBackGroundSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@background", SqlDbType.VarBinary, int.MaxValue, background, 0, 0);
			adapterParameters = adapterParameters.Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash, 0, 0);
			adapterParameters = adapterParameters.Add("@display_id", SqlDbType.Int, 4, display_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
