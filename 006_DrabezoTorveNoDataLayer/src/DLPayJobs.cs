/*
 * Tracks the run state of General.STPAYJOB rows by job_id. UpdateJobRunning sets or clears the
 * job_running timestamp. UpdateLastRun records a run's time and outcome and resets job_running to
 * NULL in the same statement.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLPayJobs
	{
		private const string UpdateJobRunningSql = "UPDATE [General].[STPAYJOB] \r\nSET job_running = @running WHERE (job_id = @job_id)";

		private const string UpdateLastRunSql = "UPDATE [General].[STPAYJOB] \r\nSET [last_run_timestamp] = @last_run_timestamp,\r\n [last_run_fail] = @last_run_fail, job_running = null  WHERE (job_id = @job_id)";

		/// <summary>
		/// Stores running in job_running for the matching job, and a null running clears it. It
		/// returns the number of rows changed, which is 0 when no job has that job_id.
		/// </summary>
		public static int UpdateJobRunning(SqlConnection aConnection, DateTime? running, int job_id)
		{
			SqlConnection connection = aConnection;
			string updateJobRunningSql = UpdateJobRunningSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@running", SqlDbType.DateTime, 8, running).
				Add("@job_id", SqlDbType.Int, 4, job_id);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(updateJobRunningSql, adapterParameters, null, null, commandType);
		}

		/// <summary>
		/// Pass true in last_run_fail for a failed run. Because this UPDATE also nulls job_running,
		/// no separate UpdateJobRunning call is needed to clear the marker.
		/// </summary>
		public static int UpdateLastRun(SqlConnection aConnection, DateTime? last_run_timestamp, bool last_run_fail, int job_id)
		{
			SqlConnection connection = aConnection;
			string updateLastRunSql = UpdateLastRunSql;
			AdapterParameters adapterParameters = (new AdapterParameters().Add("@last_run_timestamp", SqlDbType.DateTime, 8, last_run_timestamp).
				Add("@last_run_fail", SqlDbType.Bit, 1, last_run_fail)).Add("@job_id", SqlDbType.Int, 4, job_id);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(updateLastRunSql, adapterParameters, null, null, commandType);
		}
	}
}
