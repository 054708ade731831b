/*
 * Works on General.STPARAMETER rows identified by the pair of name and owner_id: it deletes one
 * row or switches its logging flag. It also reads the server's current time through that table.
 * Each method is a single statement on the caller's connection.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Dynamic;
using Dapper;
using System.Data;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLParameters
	{
	
		/// <summary>
		/// Both name and owner_id must match, so the same name under another owner_id is left in
		/// place.
		/// </summary>
		private const string DeleteParameterSql = "DELETE FROM [General].[STPARAMETER] WHERE name = @name and owner_id = @owner_id";
		
		/// <summary>
		/// getdate() is evaluated for each STPARAMETER row and ExecuteScalar keeps the first cell.
		/// If the table has no rows the query returns nothing, and SelectDBDate then yields null.
		/// </summary>
		private const string SelectDBDateSql = "SELECT getdate() from [General].STPARAMETER";
		
		private const string UpdateLoggingSql = "UPDATE [General].[STPARAMETER] SET logging = @logging  WHERE (name = @name) AND (owner_id = @owner_id)";
		

		public static int DeleteParameter(SqlConnection aConnection, string name, int owner_id)
		{
			// A null name could never equal a stored name, so it is refused here as an argument
			// error instead of reaching the query.
			if (name == null) { throw new System.ArgumentNullException("name"); }
			string sql = DLParameters.DeleteParameterSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@name", SqlDbType.NVarChar, 50, name, 0, 0);
			adapterParameters = adapterParameters.Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}

		public static DateTime? SelectDBDate(SqlConnection aConnection)
		{
			string sql = DLParameters.SelectDBDateSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				// getdate() yields SQL datetime, which arrives as DateTime and fits this cast.
				return (DateTime?) result;
			}
			return null;

		}

		/// <summary>
		/// Returns the number of rows changed. This is 0 when this owner has no parameter with this
		/// name, and no row is created.
		/// </summary>
		public static int UpdateLogging(SqlConnection aConnection, bool logging, string name, int owner_id)
		{
			if (name == null) { throw new System.ArgumentNullException("name"); }
			string sql = DLParameters.UpdateLoggingSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@logging", SqlDbType.Bit, 1, logging, 0, 0);
			adapterParameters = adapterParameters.Add("@name", SqlDbType.NVarChar, 50, name, 0, 0);
			adapterParameters = adapterParameters.Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
