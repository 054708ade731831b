using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

/// <summary>
///This is the Data Layer, it is the only class that should be referenced by your application. This class is generated.
///</summary>

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLEmployeeFingerprints
	{
		private const string DeleteFingerPrintsByEmpIdSql = "DELETE FROM [Employee].[STEMPFINGERPRINT] WHERE ([emp_id] = @emp_id)";
		
        /// <summary>
        /// Removes every fingerprint enrolment for the employee and returns how many were deleted.
        /// </summary>
        public static int DeleteFingerPrintsByEmpId(SqlConnection aConnection, int emp_id)
		{
			
            return aConnection.Execute(DeleteFingerPrintsByEmpIdSql
                , new AdapterParameters()
                    .Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0)
                );
		}
	}
}
