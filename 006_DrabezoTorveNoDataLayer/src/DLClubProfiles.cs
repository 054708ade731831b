/*
 * Maintains logos on General.STDBPROFILE rows, keyed by owner, and clears company links that point
 * nowhere. CleanNotExistingCompanyProfiles sets to NULL each company_id that has no row in
 * General.STCOMPANYPROFILE. SelectLogo reads the logo bytes, and UpdateLogo writes them together
 * with picture_hash. UpdateLogoNonTransparent writes the separate logo_non_trans column instead.
 * Each method is one statement on the caller's connection.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Dynamic;
using System.Data;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLClubProfiles
	{
	
		/// <summary>
		/// Rows whose company_id is already NULL are not touched, because NOT IN never matches a
		/// NULL on its left side.
		/// </summary>
		private const string CleanNotExistingCompanyProfilesSql = "update general.stdbprofile set company_id = null where company_id not in (select company_id from general.STCOMPANYPROFILE)";
		
		private const string SelectLogoSql = "SELECT logo FROM general.STDBPROFILE where owner = @owner_id";
		
		private const string UpdateLogoSql = "UPDATE [General].[STDBPROFILE] SET logo =@logo, picture_hash = @picture_hash WHERE (owner = @owner)";
		
		private const string UpdateLogoNonTransparentSql = "UPDATE [General].[STDBPROFILE] SET logo_non_trans =@logo_non_trans WHERE (owner = @owner)";
		

		/// <summary>
		/// Returns the count of profiles unlinked. This is 0 when every company_id is NULL or still
		/// exists.
		/// </summary>
		public static int CleanNotExistingCompanyProfiles(SqlConnection aConnection)
		{
			string sql = DLClubProfiles.CleanNotExistingCompanyProfilesSql;
			return aConnection.Execute(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
		}

		public static byte[] SelectLogo(SqlConnection aConnection, int owner_id)
		{
			string sql = DLClubProfiles.SelectLogoSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			// Null covers both a missing owner row and a NULL logo.
			if (result != null && !(result is DBNull))
			{
				return (byte[]) result;
			}
			return null;

		}

		/// <summary>
		/// Only rows with this owner change. If none match, 0 is returned and nothing is inserted.
		/// </summary>
		public static int UpdateLogo(SqlConnection aConnection, byte[] logo, string picture_hash, int owner)
		{
			string sql = DLClubProfiles.UpdateLogoSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@logo", SqlDbType.VarBinary, int.MaxValue, logo, 0, 0);
			adapterParameters = adapterParameters.Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash, 0, 0);
			adapterParameters = adapterParameters.Add("@owner", SqlDbType.Int, 4, owner, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}

		/// <summary>
		/// Unlike UpdateLogo, this leaves picture_hash untouched, so the stored hash is not
		/// refreshed by this call.
		/// </summary>
		public static int UpdateLogoNonTransparent(SqlConnection aConnection, byte[] logo_non_trans, int owner)
		{
			string sql = DLClubProfiles.UpdateLogoNonTransparentSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@logo_non_trans", SqlDbType.VarBinary, int.MaxValue, logo_non_trans, 0, 0);
			adapterParameters = adapterParameters.Add("@owner", SqlDbType.Int, 4, owner, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
