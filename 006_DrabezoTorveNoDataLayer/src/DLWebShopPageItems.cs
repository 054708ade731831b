/*
 * Deletes all General.STWEBSHOPPAGEITEM rows of one page_id in a single statement on the caller's
 * connection. Returns the affected-row count, which is 0 for a page with no items.
 */
using Microsoft.Data.SqlClient;
using Dapper;
using System.Dynamic;
using System.Data;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLWebShopPageItems
	{
	
		private const string DeleteByPageIdSql = "DELETE FROM [General].[STWEBSHOPPAGEITEM] WHERE [page_id] = @page_id";
		

		public static int DeleteByPageId(SqlConnection aConnection, int page_id)
		{
			string sql = DLWebShopPageItems.DeleteByPageIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@page_id", SqlDbType.Int, 4, page_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
