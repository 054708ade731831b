/*
 * Reads and writes the signature image of a General.STCOMPANYPROFILE row, keyed by company_id, on
 * the caller's connection. Both methods go through ExecuteScalar and hand back a plain object, so
 * any cast to bytes is up to the caller.
 */
using Microsoft.Data.SqlClient;
using System.Dynamic;
using System.Data;
using Dapper;
using System;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLCompanyProfiles
	{
	
		private const string SelectPictureSql = "SELECT signature FROM General.STCOMPANYPROFILE where company_id = @company_id";
		
		private const string UpdatePictureSql = "UPDATE [General].[STCOMPANYPROFILE] SET signature = @signature, [signature_hash] = @signature_hash WHERE (company_id = @company_id)";
		

		/// <summary>
		/// Returns the boxed column value unchanged. It returns null when the company row is
		/// missing or its signature is NULL.
		/// </summary>
		public static object SelectPicture(SqlConnection aConnection, int company_id)
		{
			string sql = DLCompanyProfiles.SelectPictureSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@company_id", SqlDbType.Int, 4, company_id, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return result;
			}
			return null;

		}

		/// <summary>
		/// An UPDATE returns no rows, so the scalar read yields null and so does this method.
		/// Unlike the Execute-based updates elsewhere in this layer, it gives the caller no
		/// affected-row count.
		/// </summary>
		public static object UpdatePicture(SqlConnection aConnection, byte[] signature, string signature_hash, int company_id)
		{
			string sql = DLCompanyProfiles.UpdatePictureSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			// Signature bytes and signature_hash go into the same UPDATE, so they change together.
			adapterParameters = adapterParameters.Add("@signature", SqlDbType.VarBinary, int.MaxValue, signature, 0, 0);
			adapterParameters = adapterParameters.Add("@signature_hash", SqlDbType.NVarChar, 50, signature_hash, 0, 0);
			adapterParameters = adapterParameters.Add("@company_id", SqlDbType.Int, 4, company_id, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return result;
			}
			return null;

		}
	}
}
