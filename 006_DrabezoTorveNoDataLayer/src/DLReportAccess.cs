/*
 * Removes every General.streportaccess row of one emp_id on the caller's connection. Returns how
 * many rows were removed, 0 when the employee had none.
 */
using Microsoft.Data.SqlClient;
using Dapper;
using System.Data;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLReportAccess
	{
	
		private const string DeleteByEmpIdSql = "DELETE FROM [general].[streportaccess] WHERE emp_id = @emp_id";
		

		public static int DeleteByEmpId(SqlConnection aConnection, int emp_id)
		{
			string sql = DLReportAccess.DeleteByEmpIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0);
			return aConnection.Execute(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
		}
	}
}
