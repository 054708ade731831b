using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

/// <summary>
///This is the Data Layer, it is the only class that should be referenced by your application. This class is generated.
///</summary>

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLEmployeeOwners
	{
		private const string DeleteByEmpIdSql = "DELETE FROM [employee].[stempowner] WHERE [emp_id] = @emp_id";
		
        /// <summary>
        /// Removes every owner link for the employee and returns how many were deleted.
        /// </summary>
        public static int DeleteByEmpId(SqlConnection aConnection, int emp_id)
		{
			
            return aConnection.Execute(DeleteByEmpIdSql
                , new AdapterParameters()
                    .Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0)
                );
		}
	}
}
