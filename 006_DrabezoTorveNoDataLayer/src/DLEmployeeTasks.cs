using System;
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    /// Static data-access class for Employee.STEMPTASK. Each method runs one parameterized
    /// statement on the connection it is given and returns what Dapper returns, so the caller owns
    /// opening, closing and any transaction.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLEmployeeTasks {
        /// <summary>
        /// Run Insert query
        /// </summary>
        /// <param name="emp_id">The employee that has to do the task</param>
        /// <param name="created_on">The timestamp the task was created</param>
        /// <param name="created_by">The ID of the employee that created the task</param>
        /// <param name="start_date">The first date the task should be done</param>
        /// <param name="end_date">The last date the task should be done</param>
        /// <param name="due_date">The moment the task should be done</param>
        /// <param name="subject">The subject of the activity the employee has to do</param>
        /// <param name="task">Detailed info about the task</param>
        /// <param name="task_type">The type of task</param>
        /// <param name="task_status">The status of the task: active, archived, planned</param>
        /// <param name="recurring_task_id">ID to connect a sequence of the same task (i.e. you want to do 10 times the same task in 10 days and do not want to enter 10 tasks)</param>
        /// <param name="owner_id">An employee can ask to perform a task for a member, this variable holds the employee</param>
        /// <param name="member_id">An employee ask to perform a tasl for a member, this variable holds the member</param>
        public static int InsertTaskV2(SqlConnection aConnection, int emp_id, System.DateTime created_on, string created_by, System.DateTime? start_date, System.DateTime? end_date, System.DateTime? due_date, string subject, string task, int task_type, int task_status, int? recurring_task_id, int? owner_id, int? member_id) {
      // Only created_by is checked here. The other strings may be null and are sent as they are,
      // which the table must accept.
      if (created_by == null) {
        throw new System.ArgumentNullException("created_by");
      }
      // No identity value comes back. The statement returns only the affected row count, normally
      // 1, so a caller that needs the new task_id must fetch it separately.
      const string insertTaskV2Sql = @"INSERT INTO Employee.STEMPTASK
                         (emp_id, created_on, created_by, start_date, end_date, due_date, subject, task, task_type, task_status, recurring_task_id, owner_id, member_id)
VALUES        (@emp_id,@created_on,@created_by,@start_date,@end_date,@due_date,@subject,@task,@task_type,@task_status,@recurring_task_id,@owner_id,@member_id)";

      // The declared sizes must match the column definitions. For example, a subject longer than
      // 250 characters does not fit the NVarChar(250) parameter, and int.MaxValue declares task as
      // nvarchar(max).
      return aConnection.Execute(insertTaskV2Sql, new AdapterParameters()
        .Add("@emp_id", SqlDbType.Int, 4, emp_id)
        .Add("@created_on", SqlDbType.DateTime, 8, created_on)
        .Add("@created_by", SqlDbType.NVarChar, 50, created_by)
        .Add("@start_date", SqlDbType.DateTime, 8, start_date)
        .Add("@end_date", SqlDbType.DateTime, 8, end_date)
        .Add("@due_date", SqlDbType.DateTime, 8, due_date)
        .Add("@subject", SqlDbType.NVarChar, 250, subject)
        .Add("@task", SqlDbType.NVarChar, int.MaxValue, task)
        .Add("@task_type", SqlDbType.Int, 4, task_type)
        .Add("@task_status", SqlDbType.Int, 4, task_status)
        .Add("@recurring_task_id", SqlDbType.Int, 4, recurring_task_id)
        .Add("@owner_id", SqlDbType.Int, 4, owner_id)
        .Add("@member_id", SqlDbType.Int, 4, member_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Get the number of tasks to do for an employee/owner until now (club time)
    /// </summary>
    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static object CountPendingTasks(SqlConnection aConnection, int emp_id, int? owner_id) {
      // due today or before (club time): the later tasks of a series are not "pending" yet
      const string countPendingTasksSql = @"SELECT COUNT(*) 
FROM employee.STEMPTASK
where ((emp_id = @emp_id and (owner_id = 0 or owner_id is null))  or (@owner_id > 0 and owner_id = @owner_id)) and 
task_status = 0 and
-- due today or before (club time): the later tasks of a series are not counted yet
(start_date is null or start_date < DATEADD(day, 1, CAST(dbo.datenow() AS date)))";

      // COUNT(*) always yields a row, so the count is 0 rather than null when nothing matches. The
      // null branch below only guards the general ExecuteScalar contract.
      object scalarResult = aConnection.ExecuteScalar(countPendingTasksSql, new AdapterParameters()
        .Add("@emp_id", SqlDbType.Int, 4, emp_id)
        .Add("@owner_id", SqlDbType.Int, 4, owner_id)
        , null, null, CommandType.Text);
      // The boxed value is returned as it is, and the caller must cast it to int.
      return (scalarResult == null || scalarResult == DBNull.Value) ? null : scalarResult;
    }

    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static object CountPendingTasksWarning(SqlConnection aConnection, int emp_id, int? owner_id) {
      const string countPendingTasksWarningSql = @"SELECT COUNT(*) 
FROM employee.STEMPTASK
where ((emp_id = @emp_id and (owner_id = 0 or owner_id is null)) or (@owner_id > 0 and owner_id = @owner_id)) and 
task_status = 0 and
task_type = 2";

      object scalarResult = aConnection.ExecuteScalar(countPendingTasksWarningSql, new AdapterParameters()
        .Add("@emp_id", SqlDbType.Int, 4, emp_id)
        .Add("@owner_id", SqlDbType.Int, 4, owner_id)
        , null, null, CommandType.Text);
      return (scalarResult == null || scalarResult == DBNull.Value) ? null : scalarResult;
    }

    /// <summary>
    /// Run UpdateDone query
    /// </summary>
    /// <param name="task_status">Finished or not</param>
    /// <param name="finished_on">The date time of the finishing of the task</param>
    /// <param name="finished_by">The employee that finished the task</param>
    /// <param name="task_id">The ID of the task</param>
    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static int UpdateDone(SqlConnection aConnection, int task_status, DateTime? finished_on, int? finished_by, int task_id) {
      // The status, finish time and finisher are set together. Passing nulls for finished_on and
      // finished_by clears them, for example when a task is reopened. A task_id that is not found
      // returns 0 and raises no error.
      const string updateDoneSql = @"UPDATE [Employee].[STEMPTASK] SET [task_status] = @task_status, [finished_on] = @finished_on, [finished_by] = @finished_by WHERE [task_id] = @task_id";

      return aConnection.Execute(updateDoneSql, new AdapterParameters()
        .Add("@task_status", SqlDbType.Int, 4, task_status)
        .Add("@finished_on", SqlDbType.DateTime, 8, finished_on)
        .Add("@finished_by", SqlDbType.Int, 4, finished_by)
        .Add("@task_id", SqlDbType.Int, 4, task_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run DeleteSeries query
    /// </summary>
    /// <param name="recurring_task_id">The recurring task id to delete from</param>
    /// <param name="start_date">Delete from this date</param>
    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static int DeleteSeries(SqlConnection aConnection, int? recurring_task_id, DateTime? start_date) {
      // A null recurring_task_id matches no rows, because "= NULL" is never true in SQL. Rows with
      // a null start_date are always deleted with the series. A null @start_date makes the date
      // test unknown, so then only those undated rows go.
      const string deleteSeriesSql = @"DELETE FROM [Employee].[STEMPTASK] WHERE ([recurring_task_id] = @recurring_task_id) AND (start_date IS NULL OR start_date >= @start_date)";

      return aConnection.Execute(deleteSeriesSql, new AdapterParameters()
        .Add("@recurring_task_id", SqlDbType.Int, 4, recurring_task_id)
        .Add("@start_date", SqlDbType.DateTime, 8, start_date)
        , null, null, CommandType.Text);
    }
    }
}
