/*
 * Runs two SQL statements against the employee absence table, using an open connection the caller
 * supplies. One deletes a single absence by id; the other reloads a typed table with one
 * employee's absences, newest start date first.
 */
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

/// <summary>
///This is the Data Layer, it is the only class that should be referenced by your application. This class is generated.
///</summary>

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLEmployeeAbsences
	{
		private const string DeleteAbsenceSql = "DELETE FROM [Employee].[STEMPABSENCE] WHERE ([absence_id] = @absence_id)";
		private const string FillByEmpSql = "SELECT absence_id, owner_id, emp_id, from_date, to_date, absence_type, created_by, created_on, absence_sub, absence_part, absence_status, requested_on, requested_via, decided_by, decided_on FROM Employee.STEMPABSENCE WHERE (emp_id = @emp_id) ORDER BY from_date DESC";
		
        public static int DeleteAbsence(SqlConnection aConnection, int absence_id)
		{
			
            return aConnection.Execute(DeleteAbsenceSql
                , new AdapterParameters()
                    .Add("@absence_id", SqlDbType.Int, 4, absence_id, 0, 0)
                );
		}
		
        public static int FillByEmp(SqlConnection aConnection, DLEmployee.STEMPABSENCEDataTable aTable, int emp_id)
		{
			// Clearing first leaves only this employee's rows in the table, so a second call with
			// another id does not mix the results.
			aTable.Clear();
			using (var ResultSetReader = aConnection.ExecuteReader(FillByEmpSql
                , new AdapterParameters()
                    .Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0)
                ))
			{
				aTable.Load(ResultSetReader);
				// Because the table was emptied first, this count equals the number of rows read,
				// and it is zero for an employee with no absences.
				return aTable.Rows.Count;
			}			
		}		
	}
}
