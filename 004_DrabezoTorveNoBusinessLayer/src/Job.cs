/*
 * Wraps a row of the job table as a schedulable job and decides when it is due. ShouldRunNow
 * combines the weekday flags, the validity dates, the interval or daily run time and a recent
 * Executing mark. RunJob then records the start, saves it, runs the job's text as a stored
 * procedure and saves again on success. Every property reads and writes the same typed row, so
 * nothing reaches the database until Update inserts a new job or pushes the row's changes. Jobs
 * loads the whole table, wraps each row in a Job sharing that row, saves all edits at once and
 * offers catalog queries for procedure names and parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Job : BusinessObject, IEntity
    {
        /// <summary>
        /// Holds all job state, and every property reads and writes it directly. For jobs loaded
        /// through Jobs it is the same row object held in that collection's table, so edits made
        /// here are also saved by Jobs.Update.
        /// </summary>
        private readonly STJOBRow _row;
        /// <summary>
        /// True only for a job built with the constructor taking just the user, until its first
        /// Update. It makes Update insert rather than update.
        /// </summary>
        public bool IsNew;
        public int Id => _row.job_id;
        public bool HasValidFrom => !_row.Isvalid_fromNull();
        public bool HasValidUntil => !_row.Isvalid_toNull();
        public bool HasMessageId => !_row.Ismessage_idNull() && _row.message_id > 0;

        public bool HasInterval
        {
            get
            {
                // An interval of zero or negative minutes counts as no interval, so ShouldRunNow
                // and RunJob fall back to the daily run time.
                return !(_row.IsintervalNull()) && _row.interval.TotalMinutes > 0;
            }
        }

        /// <summary>
        /// SQL Server reports error 1205 for a deadlock victim. ExecuteJobSQL retries only that
        /// error, up to cMaxDeadlockRetries times.
        /// </summary>
        private const int cDeadlockErrorNumber = 1205;
        private const int cMaxDeadlockRetries = 3;

        public STJOBLOGDataTable GetHistory
        {
            get
            {
                // Queries the log entries for this job id on every read. Nothing is cached.
                using (var ta = TableAdapters.JobLogTableAdapter)
                {
                    return ta.GetDataBy(Id);
                }
            }
        }
        /// <summary>
        /// Wraps an existing row without a database call. Jobs.Refresh uses it, so the Job and the
        /// collection's table share that row.
        /// </summary>
        public Job(ConnectedUser aConnectedUser, STJOBRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// Loads one job by id. An unknown id throws BLException with JobNotFound instead of
        /// yielding an empty job.
        /// </summary>
        public Job(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (var tableAdapter = TableAdapters.JobTableAdapter)
            {
                STJOBDataTable t = tableAdapter.GetDataBy(aId);
                if (t.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.JobNotFound);
                }
                _row = (STJOBRow)t.Rows[0];
            }
        }

        /// <summary>
        /// Builds a new, unsaved job. The row comes from a fresh table but is not added to it, and
        /// it carries defaults of active, job type 0 and not failed. IsNew makes the first Update
        /// insert it.
        /// </summary>
        public Job(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            var t = new STJOBDataTable();
            _row = t.NewSTJOBRow();
            _row.active = true;
            _row.job_type = 0;
            _row.last_run_fail = false;
            IsNew = true;
        }

        public string Description
        {
            get
            {
                return _row.job_name;
            }
            set
            {
                // Cut to 50 characters before it reaches the row.
                _row.job_name = Truncate(value, 50);
            }
        }
                
        public bool Monday
        {
            get
            {
                return _row.monday;
            }
            set
            {
                _row.monday = value;
            }
        }
        public bool Tuesday
        {
            get
            {
                return _row.tuesday;
            }
            set
            {
                _row.tuesday = value;
            }
        }
        public bool Wednesday
        {
            get
            {
                return _row.wednesday;
            }
            set
            {
                _row.wednesday = value;
            }
        }
        public bool Thursday
        {
            get
            {
                return _row.thursday;
            }
            set
            {
                _row.thursday = value;
            }
        }
        public bool Friday
        {
            get
            {
                return _row.friday;
            }
            set
            {
                _row.friday = value;
            }
        }
        public bool Saturday
        {
            get
            {
                return _row.saturday;
            }
            set
            {
                _row.saturday = value;
            }
        }
        public bool Sunday
        {
            get
            {
                return _row.sunday;
            }
            set
            {
                _row.sunday = value;
            }
        }

        public DateTime ValidFrom
        {
            get
            {
                return _row.valid_from;
            }
            set
            {
                _row.valid_from = value;
            }
        }

        public DateTime ValidUntil
        {
            get
            {
                return _row.valid_to;
            }
            set
            {
                _row.valid_to = value;
            }
        }

        public bool Active
        {
            get
            {
                return _row.active;
            }
            set
            {
                _row.active = value;
            }
        }

        public int JobTypeId
        {
            get
            {
                return _row.job_type;
            }
            set
            {
                _row.job_type = value;
            }
        }


        public void SetValidFromEmpty ()
        {
            _row.Setvalid_fromNull();
        }

        public void SetValidUntilEmpty()
        {
            _row.Setvalid_toNull();
        }
        public string CreatedBy
        {
            get
            {
                return _row.created_by;
            }
            set
            {
                _row.created_by = value;
            }
        }

        public string JobContent
        {
            get
            {
                return _row.job;
            }
            set
            {
                _row.job = value;
            }
        }

        public string JsonConfig
        {
            get
            {
                // A null config reads as an empty string, which ExecuteJobSQL then sends as
                // DBNull.
                return _row.Isjson_configNull() ? string.Empty : _row.json_config;
            }
            set
            {
                _row.json_config = value;
            }
        }

        /// <summary>
        /// Time of day for a daily run. Null means the job relies on Interval alone, and RunJob
        /// moves this value forward by Interval after each run.
        /// </summary>
        public TimeSpan? RunTimestamp
        {
            get
            {
                if (_row.Isrun_timestampNull())
                {
                    return null;
                }
                return _row.run_timestamp;
            }
            set
            {
                if (!value.HasValue)
                {
                    _row.Setrun_timestampNull();
                }
                else
                {
                    _row.run_timestamp = value.Value;
                }
            }
        }

        public TimeSpan? Interval
        {
            get
            {
                if (_row.IsintervalNull())
                {
                    return null;
                }
                return _row.interval;
            }
            set
            {
                if (!value.HasValue)
                {
                    _row.SetintervalNull();
                }
                else
                {
                    _row.interval = value.Value;
                }
            }
        }

        public DateTime? LastRunTimestamp
        {
            get
            {
                if (_row.Islast_run_timestampNull())
                {
                    return null;
                }
                return _row.last_run_timestamp;
            }
            set
            {
                if (!value.HasValue)
                {
                    _row.Setlast_run_timestampNull();
                }
                else
                {
                    _row.last_run_timestamp = value.Value;
                }
            }
        }

        /// <summary>
        /// Start time of a run in progress. RunJob sets it before executing and clears it on
        /// success or on any error, and ShouldRunNow skips the job while it is under 60 minutes
        /// old.
        /// </summary>
        public DateTime? Executing
        {
            get
            {
                return _row.IsexecutingNull() ? (DateTime?)null : _row.executing;
            }
            set
            {
                if (!value.HasValue)
                {
                    _row.SetexecutingNull();
                }
                else
                {
                    _row.executing = value.Value;
                }
            }
        }

        public int? MessageId
        {
            get
            {
                return HasMessageId ? _row.message_id : (int?)null;
            }
            set
            {
                if (!value.HasValue)
                {
                    _row.Setmessage_idNull();
                }
                else
                {
                    _row.message_id = value.Value;
                }
            }
        }

        /// <summary>
        /// Checks in order that some schedule exists, the job is active, today's weekday flag is
        /// set, today lies within the validity dates and no Executing mark is younger than 60
        /// minutes. It then applies the interval or daily-time rules below.
        /// </summary>
        public bool ShouldRunNow
        {
            get
            {
                // Without a run time and without a positive interval the job has no schedule and
                // is never due.
                if (_row.Isrun_timestampNull() && !HasInterval)
                {
                    return false;
                }
                if (!Active)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Monday && !Monday)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Tuesday && !Tuesday)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Wednesday && !Wednesday)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Thursday && !Thursday)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Friday && !Friday)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Saturday && !Saturday)
                {
                    return false;
                }
                if (ConnectedUser.Today.DayOfWeek == DayOfWeek.Sunday && !Sunday)
                {
                    return false;
                }

                // Compares against ConnectedUser.Today, so a job whose ValidUntil is today still
                // passes. A null bound is not checked.
                if ((HasValidFrom && ValidFrom > ConnectedUser.Today) || (HasValidUntil && ValidUntil < ConnectedUser.Today))
                {
                    return false;
                }

                // An Executing mark older than 60 minutes no longer blocks, so a mark that was
                // never cleared stops mattering after an hour. Example: Executing 10:00 gives
                // false at 10:45 and passes this check at 11:05.
                if (Executing.HasValue && Now.Subtract(Executing.Value).TotalMinutes < 60)
                {
                    return false;
                }

                if (!_row.Islast_run_timestampNull())
                {
                    if (HasInterval)
                    {
                        // With an interval the job is due once last run plus interval has passed:
                        // a last run at 10:00 with 30 minutes is due after 10:30. This return
                        // skips the daily run-time check.
                        return LastRunTimestamp.Value.Add(Interval.Value) < Now;
                    }
                    // Without an interval, a job that already ran today waits until tomorrow.
                    if (LastRunTimestamp.Value.Date >= ConnectedUser.Today)
                    {
                        return false;
                    }
                }
                else if (HasInterval)
                {
                    // An interval job that has never run is due at once.
                    return true;
                }

                if (!_row.Isrun_timestampNull())
                {
                    // The daily time counts as reached for an earlier hour, or for the same hour
                    // with minutes not later than now. Example: run time 08:30 gives false at
                    // 08:20 and true at 08:30 or 09:05.
                    if (RunTimestamp.Value.Hours < Now.Hour)
                    {
                        return true;
                    }
                    if (RunTimestamp.Value.Hours == Now.Hour && RunTimestamp.Value.Minutes <= Now.Minute)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Marks the run as started and failed and saves that before executing. On success it logs
        /// the duration, clears the failure flag and Executing, and saves again. Because of the
        /// first save, a run that dies midway leaves the job marked failed and executing in the
        /// database.
        /// </summary>
        public bool RunJob(string aCreatedBy)
        {
            LastRunTimestamp = Now;
            Executing = Now;
            LastRunFailed = true;
            // With both a run time and an interval, the next run time moves forward by the
            // interval and wraps past midnight. Example: 23:30 plus 01:00 gives 1.00:30, and
            // removing the one day leaves 00:30.
            if (HasInterval && !_row.Isrun_timestampNull())
            {
                RunTimestamp = RunTimestamp.Value.Add(Interval.Value);
                if (RunTimestamp.Value.Days > 0)
                {
                    RunTimestamp = RunTimestamp.Value.Add(new TimeSpan(-1 * RunTimestamp.Value.Days, 0, 0, 0));
                }
            }
            Update();
            if (ExecuteJobSQL(JobContent))
            {
                // Duration is measured from LastRunTimestamp, set at the start of this method, and
                // rounded to two decimals.
                AddLog($"Executed in {Math.Round((Now.Subtract(LastRunTimestamp.Value)).TotalSeconds, 2)} seconds on {ConnectedUser.ComputerName}", aCreatedBy);
                LastRunFailed = false;
                Executing = null;
                Update();
            }
            return false;
        }

        /// <summary>
        /// Writes one log row for this job stamped with Now. The text is cut to 250 characters and
        /// the author to 50.
        /// </summary>
        public void AddLog(string aLog, string aCreatedBy)
        {
            aLog = Truncate(aLog, 250);
            aCreatedBy = Truncate(aCreatedBy, 50);

            using (var ta = TableAdapters.JobLogTableAdapter)
            {
                ta.Insert(Id, aLog, Now, aCreatedBy);
            }
        }

        public bool LastRunFailed
        {
            get
            {
                return _row.last_run_fail;
            }
            set
            {
                _row.last_run_fail = value;
            }
        }

        /// <summary>
        /// Runs aSql as the name of a stored procedure, opening a fresh connection on each attempt,
        /// and returns true or throws. A deadlock is retried with waits of 1, 2 and 3 seconds, so
        /// there are at most four attempts. A fourth deadlock or any other error clears Executing,
        /// saves the row and rethrows.
        /// </summary>
        public bool ExecuteJobSQL(string aSql)
        {
            int tRetryCount = 0;
            while (true)
            {
                using (var ts = ConnectedUser.GetConnection())
                {
                    using (var tCmd = new SqlCommand(aSql, ts))
                    {
                        try
                        {
                            tCmd.CommandType = CommandType.StoredProcedure;
                            // CommandTimeout is in seconds, so a job may run about 2.8 hours
                            // before the client gives up.
                            tCmd.CommandTimeout = 10000;
                            tCmd.Parameters.Clear();
                            if (HasMessageId)
                            {
                                tCmd.Parameters.Add(new SqlParameter("@message_id", SqlDbType.Int, 8, ParameterDirection.Input, 0, 0, "message_id", DataRowVersion.Current, false, MessageId, "", "", ""));
                            }
                            // @config is sent only when the procedure declares it, so procedures
                            // without that parameter still run. An empty config is sent as DBNull.
                            if (ProcedureHasConfigParameter(ts, aSql))
                            {
                                tCmd.Parameters.Add("@config", SqlDbType.NVarChar, -1).Value = (object)(string.IsNullOrEmpty(JsonConfig) ? (object)DBNull.Value : JsonConfig);
                            }
                            tCmd.ExecuteNonQuery();
                            tCmd.Parameters.Clear();
                            return true;
                        }
                        catch (SqlException ex) when (ex.Number == cDeadlockErrorNumber && tRetryCount < cMaxDeadlockRetries)
                        {
                            // Reached only for error 1205 while retries remain. The loop then
                            // opens a new connection and runs the procedure again.
                            tRetryCount++;
                            System.Threading.Thread.Sleep(tRetryCount * 1000);
                        }
                        catch (Exception)
                        {
                            // Also catches a deadlock once retries are used up, because the filter
                            // above then fails.
                            Executing = null;
                            Update();
                            throw;
                        }
                    }
                }
            }
        }

        // Whether the stored procedure declares a @config parameter. Reads metadata
        // only — the procedure is never executed by this check.
        private static bool ProcedureHasConfigParameter(SqlConnection aConnection, string aProcedure)
        {
            // OBJECT_ID yields NULL for an unknown name, so no row matches and the result is
            // false.
            using (var tCmd = new SqlCommand("SELECT 1 FROM sys.parameters WHERE object_id = OBJECT_ID(@proc) AND name = '@config'", aConnection))
            {
                tCmd.Parameters.Add("@proc", SqlDbType.NVarChar, 776).Value = aProcedure;
                return tCmd.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Checks that JobContent names an existing stored procedure and records the answer in
        /// LastRunFailed without saving. The text is uppercased; a DISPENSER. prefix selects schema
        /// dispenser, anything else selects dbo, and the prefix is stripped. Example:
        /// dispenser.usp_x looks up USP_X in dispenser, and usp_x looks up USP_X in dbo.
        /// </summary>
        public bool ExistsProcedure()
        {
            string tUpper = (JobContent ?? string.Empty).ToUpper();
            bool tDispenser = tUpper.StartsWith("DISPENSER.");
            string tSchema = tDispenser ? "dispenser" : "dbo";
            string tName = tUpper.Replace(tDispenser ? "DISPENSER." : "DBO.", "");
            LastRunFailed = !ProcedureExists(tSchema, tName);
            return !LastRunFailed;
        }

        /// <summary>
        /// True only when the count is exactly one. Any error, such as a failed connection, yields
        /// false instead of an exception.
        /// </summary>
        private bool ProcedureExists(string aSchema, string aName)
        {
            try
            {
                using (var ts = ConnectedUser.GetConnection())
                {
                    using (var tCmd = new SqlCommand("SELECT count(*) FROM sys.objects INNER JOIN sys.schemas ON sys.objects.schema_id = sys.schemas.schema_id where type='p' and sys.schemas.name = @schema and sys.objects.name = @name", ts))
                    {
                        tCmd.Parameters.Add("@schema", SqlDbType.NVarChar, 128).Value = aSchema;
                        // Names over 128 characters are cut to the parameter size.
                        tCmd.Parameters.Add("@name", SqlDbType.NVarChar, 128).Value = aName.Length > 128 ? aName.Substring(0, 128) : aName;
                        return Convert.ToString(tCmd.ExecuteScalar()) == "1";
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// aEmployee and ConnectedUser.Now are used only on insert. Any failure is logged under
        /// Job.Update and rethrown.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            try
            {
                using (var tableAdapter = TableAdapters.JobTableAdapter)
                {
                    // New jobs are inserted from the property values rather than the row; the row
                    // then takes the stored job with its new id, so a later save updates it.
                    if (IsNew)
                    {
                        // Null dates stay null instead of being read, since reading a null column
                        // through a typed row throws.
                        DateTime? validFrom = null;
                        if (HasValidFrom)
                        {
                            validFrom = ValidFrom;
                        }

                        DateTime? validUntil = null;
                        if (HasValidUntil)
                        {
                            validUntil = ValidUntil;
                        }

                        int id = tableAdapter.Insert(Description, Active, validFrom, validUntil, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday,
                            Sunday, RunTimestamp, LastRunTimestamp, JobTypeId, JobContent, (int?)MessageId, ConnectedUser.Now, aEmployee, Interval, LastRunFailed, JsonConfig, null);
                        _row.ItemArray = tableAdapter.GetDataBy(id).Rows[0].ItemArray;
                        // The row must be in its table before AcceptChanges marks it Unchanged.
                        // Later property edits then make it Modified for the adapter.
                        _row.Table.Rows.Add(_row);
                        _row.AcceptChanges();
                        IsNew = false;
                    }
                    else
                    {
                        tableAdapter.Update(_row);
                    }
                    return new ReturnModel();
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex.Message, "Job.Update");
                throw;
            }
        }

        /// <summary>
        /// Deletes by Id straight in the database. The in-memory row and any Jobs collection
        /// holding it are left as they were.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            using (var tableAdapter = TableAdapters.JobTableAdapter)
            {
                tableAdapter.Delete(Id);
                return true;
            }
        }

    }

    /// <summary>
    /// Keeps the whole job table and a Job per row, both replaced together under Lock by Refresh.
    /// </summary>
    public class Jobs : BaseEnumerable<Job>
    {
        private STJOBDataTable _data;

        /// <summary>
        /// Returns the same table object the Job items edit, not a copy. The lock only guards
        /// reading the reference.
        /// </summary>
        public STJOBDataTable Getdata()
        {
            lock (Lock)
            {
                return _data;
            }
        }

        public Jobs(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Loads outside the lock, then swaps the table and the list in one locked step, so readers
        /// see either the old pair or the new one.
        /// </summary>
        public void Refresh()
        {
            using (var tableAdapter = TableAdapters.JobTableAdapter)
            {
                STJOBDataTable t = tableAdapter.GetData();
                var tList = t.Cast<STJOBRow>().Select((STJOBRow r) => new Job(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = t;
                    Items = tList;
                }
            }
        }

        /// <summary>
        /// Deletes in the database and then reloads everything, so unsaved edits in the cached rows
        /// are dropped.
        /// </summary>
        public void DeleteJob(int aId)
        {
            using (var tableAdapter = TableAdapters.JobTableAdapter)
            {
                tableAdapter.Delete(aId);
                Refresh();
            }
        }

        /// <summary>
        /// Sends every pending change in the cached table, including edits made through its Job
        /// items, since they share the rows.
        /// </summary>
        public void Update()
        {
            using (var tableAdapter = TableAdapters.JobTableAdapter)
            {
                tableAdapter.Update(_data);
            }
        }

        public List<string> GetStoredProcedureNames()
        {
            using (var tableAdapter = new StoredProceduresTableAdapter(ConnectedUser.ConnectionString))
            {
                // Each entry is the schema and the name joined by a dot.
                return tableAdapter.GetData().Cast<StoredProceduresRow>().Select((StoredProceduresRow r) => r.schemaname + "." + r.name).ToList();
            }
        }

        /// <summary>
        /// Lists schema.name of every procedure declaring the given parameter, in a
        /// case-insensitive set; a null name searches for the empty string. On any error it logs
        /// and returns an empty set, dropping partial results.
        /// </summary>
        public HashSet<string> ProceduresWithParameter(string aParameter)
        {
            var tResult = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (var tConnection = ConnectedUser.GetConnection())
                using (var tCmd = new SqlCommand("SELECT OBJECT_SCHEMA_NAME(object_id) + '.' + OBJECT_NAME(object_id) FROM sys.parameters WHERE name = @name AND OBJECTPROPERTY(object_id, 'IsProcedure') = 1", tConnection))
                {
                    tCmd.Parameters.Add("@name", SqlDbType.NVarChar, 128).Value = aParameter ?? string.Empty;
                    using (var tReader = tCmd.ExecuteReader())
                    {
                        while (tReader.Read())
                        {
                            tResult.Add(tReader.GetString(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
                tResult.Clear();
            }
            return tResult;
        }

        /// <summary>
        /// Finds jobs whose trimmed job text is non-empty yet resolves to no database object,
        /// leaving blank jobs out. Errors are logged and give an empty set.
        /// </summary>
        public HashSet<int> IdsWithoutProcedure()
        {
            var tResult = new HashSet<int>();
            try
            {
                using (var tConnection = ConnectedUser.GetConnection())
                using (var tCmd = new SqlCommand("SELECT job_id FROM General.STJOB WHERE LEN(LTRIM(RTRIM(ISNULL(job, '')))) > 0 AND OBJECT_ID(LTRIM(RTRIM(job))) IS NULL", tConnection))
                using (var tReader = tCmd.ExecuteReader())
                {
                    while (tReader.Read())
                    {
                        tResult.Add(tReader.GetInt32(0));
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
                tResult.Clear();
            }
            return tResult;
        }
    }
}
