/*
 * Deletes the General.STLAYOUT row with the given layout_id on the caller's connection. Returns
 * the affected-row count, which is 0 when no such layout exists.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLLayouts
	{
	
		private const string DeleteLayoutByIdSql = "DELETE FROM [General].[STLAYOUT] WHERE [layout_id] = @layout_id";
		

		public static int DeleteLayoutById(SqlConnection aConnection, int layout_id)
		{
			string sql = DLLayouts.DeleteLayoutByIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@layout_id", SqlDbType.Int, 4, layout_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
