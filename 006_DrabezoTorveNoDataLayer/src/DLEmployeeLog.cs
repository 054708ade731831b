/*
 * Reads and closes employee log visits with static SQL calls on a connection the caller supplies.
 * Two scalar queries return an employee's latest open visit date and highest sequence number, and
 * an update stamps a check-out time on one visit.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

/// <summary>
///This is the Data Layer, it is the only class that should be referenced by your application. This class is generated.
///</summary>

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLEmployeeLog
	{
		/// <summary>
		/// The "check_out is null" condition lets a visit be closed only once: a visit that is
		/// already checked out is left unchanged, and the update then affects 0 rows.
		/// </summary>
		private const string CheckOutBySequenceNoSql = "UPDATE    Employee.STEMPLOYEELOG\r\nSET              check_out = @now\r\nwhere sequence_no = @sequence_no \r\nand check_out is null";
		/// <summary>
		/// MAX looks only at open visits, so for an employee with none it yields NULL, which
		/// LastCheckIn returns as null.
		/// </summary>
		private const string LastCheckInSql = "SELECT        MAX(visit_date) AS lastcheckin\r\nFROM            Employee.STEMPLOYEELOG\r\nWHERE        (emp_id = @emp_id) AND (check_out IS NULL)";
		private const string SelectLastSequenceNoSql = "SELECT max(sequence_no) FROM Employee.STEMPLOYEELOG\r\nwhere emp_id = @emp_id";
		
        public static int CheckOutBySequenceNo(SqlConnection aConnection, DateTime? now, int sequence_no)
		{
			
            return aConnection.Execute(CheckOutBySequenceNoSql
                , new AdapterParameters()
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@sequence_no", SqlDbType.Int, 4, sequence_no, 0, 0)
                );
		}
		
        public static object LastCheckIn(SqlConnection aConnection, int emp_id)
		{
			
            var value = aConnection.ExecuteScalar(LastCheckInSql
                , new AdapterParameters()
                    .Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0)
                );
            
			// A missing result and a database NULL both become null, so callers test only one
			// case.
			if ((value is null) || (value is DBNull))
			{
				return null;
			}
			else
			{
				return value;
			}
		}
		
        public static object SelectLastSequenceNo(SqlConnection aConnection, int emp_id)
		{
			
            var value = aConnection.ExecuteScalar(SelectLastSequenceNoSql
                , new AdapterParameters()
                    .Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0)
                );
            
			if ((value is null) || (value is DBNull))
			{
				return null;
			}
			else
			{
				return value;
			}
		}
	}
}
