/*
 * Deletes the general.stimage rows that match both an item_type and an item_id, on the caller's
 * connection, and returns Dapper's affected-row count.
 */
using Microsoft.Data.SqlClient;
using System.Dynamic;
using System.Data;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLItemImages
	{
	
		private const string DeleteByTypeIdSql = "DELETE FROM [general].[stimage] WHERE item_type  =@item_type and item_id =@item_id";
		

		/// <summary>
		/// Both keys must match, so a row with the same item_id but a different item_type is kept.
		/// Returns 0 when nothing matches.
		/// </summary>
		public static int DeleteByTypeId(SqlConnection aConnection, int item_type, int item_id)
		{
			string sql = DLItemImages.DeleteByTypeIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@item_type", SqlDbType.Int, 4, item_type, 0, 0);
			adapterParameters = adapterParameters.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
