/*
 * Wraps one stored payment job row and decides when that job should run, over which date window
 * and who gets its mail. Each property reads or writes the row and turns nulls into defaults.
 * ShouldRunNow checks the schedule against the clock. SetRunning and RunJob store the running
 * marker and the last-run result that ShouldRunNow reads back on later checks. PayJobs loads every
 * job into one table and wraps each live row in a PayJob. Edits made through those wrappers are
 * saved by PayJobs.Update.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PayJob : BaseEntity
    {
        /// <summary>
        /// The only state of a job. Changes stay in this row until Update, SetRunning or RunJob
        /// writes them.
        /// </summary>
        private readonly STPAYJOBRow mRow;

        public bool HasPayId
        {
            // A pay_id of zero or below counts as no pay method, the same as null.
            get { return !mRow.Ispay_idNull() && mRow.pay_id > 0; }
        }

        public int Id
        {
            get { return mRow.job_id; }
        }

        /// <summary>
        /// Stored as an int in before_type and after_type. Days uses BeforeDays or AfterDays as an
        /// offset from today; the month values snap to a whole calendar month.
        /// </summary>
        public enum BeforeAfterType
        {
            Days = 0,
            CurrentMonth = 1,
            NextMonth = 2,
            PreviousMonth = 3
        }

        #region constructors

        /// <summary>
        /// Keeps the given row itself, so edits go into that row and into whatever table holds it,
        /// such as the PayJobs table.
        /// </summary>
        public PayJob(ConnectedUser aConnectedUser, STPAYJOBRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow; 
        }

        /// <summary>
        /// Loads the job by id and throws BLException with JobNotFound when no row comes back.
        /// </summary>
        public PayJob(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (var adapter = new STPAYJOBTableAdapter(ConnectedUser.ConnectionString))
            {
                var table = adapter.GetDataById(aId);
                if (table.Rows.Count == 0)
                    throw new BLException(ReturnCodes.JobNotFound);
                mRow = (STPAYJOBRow)table.Rows[0];
            }
        }

        /// <summary>
        /// The new row is never added to its table; IsNew makes Update insert it instead of
        /// updating.
        /// </summary>
        public PayJob(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            var table = new STPAYJOBDataTable();
            mRow = table.NewSTPAYJOBRow();
            mRow.active = true;
            mRow.after_days = 0;
            mRow.before_days = 0;
            mRow.last_run_fail = false;
            IsNew = true;
        }

        #endregion

        /// <summary>
        /// Always false, so a job is never reported as in use.
        /// </summary>
        public override bool IsInUse()
        {
            return false;
        }

        public override int OwnerId
        {
            get { return mRow.owner_id; }
            set { mRow.owner_id = value; }
        }

        /// <summary>
        /// Setting 0 stores 0, but the getter then returns null, because HasPayId needs a value
        /// above 0.
        /// </summary>
        public int? PayId
        {
            get { return HasPayId ? mRow.pay_id : (int?)null; }
            set
            {
                if (value == null)
                    mRow.Setpay_idNull();
                else
                    mRow.pay_id = value.Value;
            }
        }

        public override bool Active
        {
            get { return mRow.active; }
            set { mRow.active = value; }
        }

        public int DayOfMonthRun
        {
            get { return mRow.day_of_month; }
            set { mRow.day_of_month = value; }
        }

        /// <summary>
        /// ShouldRunNow reads 1 as Monday through 7 as Sunday. Null or a value of 0 or below means
        /// no weekday filter, and a value above 7 matches no day.
        /// </summary>
        public int? DayOfWeekRun
        {
            get { return mRow.Isday_of_weekNull() ? (int?)null : mRow.day_of_week; }
            set
            {
                if (value == null)
                    mRow.Setday_of_weekNull();
                else
                    mRow.day_of_week = value.Value;
            }
        }

        public int BeforeDays
        {
            get { return mRow.before_days; }
            set { mRow.before_days = value; }
        }

        public int AfterDays
        {
            get { return mRow.after_days; }
            set { mRow.after_days = value; }
        }

        /// <summary>
        /// With today the 15th of a month: CurrentMonth gives the 1st of this month, NextMonth the
        /// 1st of next month, PreviousMonth the 1st of last month, and Days with BeforeDays 10
        /// gives the 5th.
        /// </summary>
        public DateTime ActivePeriodStartDate
        {
            get
            {
                if (BeforeType == BeforeAfterType.CurrentMonth)
                    return new DateTime(ConnectedUser.Today.Year, ConnectedUser.Today.Month, 1);

                if (BeforeType == BeforeAfterType.NextMonth)
                    return new DateTime(ConnectedUser.Today.AddMonths(1).Year, ConnectedUser.Today.AddMonths(1).Month, 1);

                if (BeforeType == BeforeAfterType.PreviousMonth)
                    return new DateTime(ConnectedUser.Today.AddMonths(-1).Year, ConnectedUser.Today.AddMonths(-1).Month, 1);

                return ConnectedUser.Today.AddDays(-1 * BeforeDays);
            }
        }

        /// <summary>
        /// A month end is found as the 1st of the month plus one month minus one day. For example,
        /// from the 15th with NextMonth it is the last day of next month; Days with AfterDays 5
        /// gives the 20th.
        /// </summary>
        public DateTime ActivePeriodEndDate
        {
            get
            {
                if (AfterType == BeforeAfterType.CurrentMonth)
                {
                    var startOfMonth = new DateTime(ConnectedUser.Today.Year, ConnectedUser.Today.Month, 1);
                    return startOfMonth.AddMonths(1).AddDays(-1);
                }

                if (AfterType == BeforeAfterType.NextMonth)
                {
                    var startOfMonth = new DateTime(ConnectedUser.Today.AddMonths(1).Year, ConnectedUser.Today.AddMonths(1).Month, 1);
                    return startOfMonth.AddMonths(1).AddDays(-1);
                }
                if (AfterType == BeforeAfterType.PreviousMonth)
                {
                    var startOfMonth = new DateTime(ConnectedUser.Today.AddMonths(-1).Year, ConnectedUser.Today.AddMonths(-1).Month, 1);
                    return startOfMonth.AddMonths(1).AddDays(-1);
                }

                return ConnectedUser.Today.AddDays(AfterDays);
            }
        }

        public BeforeAfterType BeforeType
        {
            // A null type column reads as Days.
            get { return mRow.Isbefore_typeNull() ? BeforeAfterType.Days : (BeforeAfterType)mRow.before_type; }
            set { mRow.before_type = (int)value; }
        }

        public BeforeAfterType AfterType
        {
            get { return mRow.Isafter_typeNull() ? BeforeAfterType.Days : (BeforeAfterType)mRow.after_type; }
            set { mRow.after_type = (int)value; }
        }

        public string MailRecipients
        {
            get { return mRow.mail_recipients; }
            set { mRow.mail_recipients = value; }
        }

        public string MailCCRecipients
        {
            // A null or empty CC column reads as an empty string.
            get { return mRow.Iscc_recipientsNull() || mRow.cc_recipients.Length == 0 ? string.Empty : mRow.cc_recipients; }
            set { mRow.cc_recipients = value; }
        }

        public string MailBCCRecipients
        {
            get { return mRow.Isbcc_recipientsNull() ? string.Empty : mRow.bcc_recipients; }
            set { mRow.bcc_recipients = value; }
        }

        public int ProcessDays
        {
            // A null or negative column reads as 2; the setter stores whatever it is given.
            get { return mRow.Isprocess_daysNull() || mRow.process_days < 0 ? 2 : mRow.process_days; }
            set { mRow.process_days = value; }
        }

        /// <summary>
        /// Today plus ProcessDays, then moved off 1 January, 25 December, Saturday and Sunday, in
        /// that order. Each move is applied at most once. For example, a Thursday with ProcessDays
        /// 2 lands on a Saturday, which becomes the next Monday.
        /// </summary>
        public DateTime ProcessDate
        {
            get
            {
                var theDate = ConnectedUser.Today.AddDays(ProcessDays);
                if (theDate.DayOfYear == 1) theDate = theDate.AddDays(1);

                if (theDate.Day == 25 && theDate.Month == 12) theDate = theDate.AddDays(1);

                if (theDate.DayOfWeek == DayOfWeek.Saturday) theDate = theDate.AddDays(2);

                if (theDate.DayOfWeek == DayOfWeek.Sunday) theDate = theDate.AddDays(1);

                return theDate;
            }
        }

        public string MailTo
        {
            get
            {
                // Explicit recipients are used only if they contain "@". Otherwise the mail goes
                // to the owner club's email, or to the first active club's when OwnerId is 0 or
                // below.
                if (MailRecipients.Length > 0 && MailRecipients.Contains("@")) return MailRecipients.Trim();

                if (OwnerId > 0)
                    return ConnectedUser.Clubs.FindByClubId(OwnerId).Email;
                return ConnectedUser.Clubs.GetFirstActiveClub.Email;
            }
        }

        public override string Description
        {
            get { return mRow.job_name; }
            // The stored name is cut to 50 characters.
            set { mRow.job_name = Truncate(value, 50); }
        }

        public TimeSpan? RunTimestamp
        {
            get { return mRow.Isrun_timestampNull() ? (TimeSpan?)null : mRow.run_timestamp; }
            set
            {
                if (value == null)
                    mRow.Setrun_timestampNull();
                else
                    mRow.run_timestamp = value.Value;
            }
        }

        public DateTime? LastRunTimestamp
        {
            get { return mRow.Islast_run_timestampNull() ? (DateTime?)null : mRow.last_run_timestamp; }
            set
            {
                if (value == null)
                {
                    mRow.Setlast_run_timestampNull(); 
                }
                else
                {
                    mRow.last_run_timestamp = value.Value;
                }
            }
        }

        public DateTime? JobRunning
        {
            get { return mRow.Isjob_runningNull() ? (DateTime?)null : mRow.job_running; }
        }

        /// <summary>
        /// Each check below can exit with false, and only a passing day check followed by a reached
        /// run time gives true. Weekday and day-of-month checks use DateTime.Today; the hour check
        /// uses Now.
        /// </summary>
        public bool ShouldRunNow
        {
            get
            {
                // A job with no run time never runs.
                if (mRow.Isrun_timestampNull())
                    return false;
                if (!Active)
                    return false;
                // For example, DayOfWeekRun 3 passes only on a Wednesday. Null fails the "> 0"
                // test, so any weekday passes.
                if (DayOfWeekRun > 0 && !((DateTime.Today.DayOfWeek == DayOfWeek.Monday && DayOfWeekRun == 1) ||
                                          (DateTime.Today.DayOfWeek == DayOfWeek.Tuesday && DayOfWeekRun == 2) ||
                                          (DateTime.Today.DayOfWeek == DayOfWeek.Wednesday && DayOfWeekRun == 3) ||
                                          (DateTime.Today.DayOfWeek == DayOfWeek.Thursday && DayOfWeekRun == 4) ||
                                          (DateTime.Today.DayOfWeek == DayOfWeek.Friday && DayOfWeekRun == 5) ||
                                          (DateTime.Today.DayOfWeek == DayOfWeek.Saturday && DayOfWeekRun == 6) ||
                                          (DateTime.Today.DayOfWeek == DayOfWeek.Sunday && DayOfWeekRun == 7)))
                    return false;
                // Limits runs to one per calendar day: a last run dated today or later blocks the
                // job.
                if (!mRow.Islast_run_timestampNull())
                    if (LastRunTimestamp.Value.Date >= DateTime.Today)
                        return false;

                // A running marker under an hour old blocks the run and is logged. An older marker
                // is ignored, so a run left marked can start again after an hour.
                if (JobRunning != null)
                {
                    if (Now.Subtract(JobRunning.Value).TotalHours < 1)
                    {
                        ConnectedUser.InsertServiceLoggingInformation($"Job {Description} was already started at {JobRunning.Value:HH:mm} and can be started again, but needs to be at least 1 hour in the future", "PayJob Interface");
                        return false;
                    }
                }
                // 0 matches any day and a positive value matches that exact day. -1, -2 and -3
                // match the last, second-last and third-last day of the month. For example, on the
                // 29th of a 30-day month, today plus 2 is the 1st, so -2 matches. A day number the
                // month lacks never matches.
                if (DayOfMonthRun == DateTime.Today.Day || DayOfMonthRun == 0 ||
                   (DayOfMonthRun == -1 && DateTime.Today.AddDays(1).Day == 1) ||
                   (DayOfMonthRun == -2 && DateTime.Today.AddDays(2).Day == 1) ||
                   (DayOfMonthRun == -3 && DateTime.Today.AddDays(3).Day == 1))
                {

                    // Fires once Now reaches the run time. With a run time of 14:30, 14:29 gives
                    // false, while 14:30 and 15:05 give true.
                    if(RunTimestamp != null)
                    {
                        if (RunTimestamp.Value.Hours < Now.Hour)
                            return true;
                        if (RunTimestamp.Value.Hours == Now.Hour &&
                           RunTimestamp.Value.Minutes <= Now.Minute)
                            return true;

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Queries the database on every read, using the current active period and OwnerId, and
        /// also filters by PayId when one is set.
        /// </summary>
        public STMEMBERPAYDataTable GetMemberSubscriptions
        {
            get
            {
                using (var adapter = new STMEMBERPAYTableAdapter(ConnectedUser.ConnectionString))
                {
                    if (HasPayId)
                        return adapter.GetDataByPayJobPayid((int)PayId, ActivePeriodStartDate, ActivePeriodEndDate, OwnerId);
                    return adapter.GetDataByPayJob(ActivePeriodStartDate, ActivePeriodEndDate, OwnerId);
                }
            }
        }

        /// <summary>
        /// Stores Now and the failure flag as the last run, then writes them through DLPayJobs. It
        /// clears the running marker only in the row and always returns true. The stored date makes
        /// ShouldRunNow false for the rest of the day.
        /// </summary>
        public bool RunJob(string aCreatedBy, bool failed = false)
        {
            LastRunTimestamp = Now;
            LastRunFailed = failed;
            mRow.Setjob_runningNull();
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLPayJobs.UpdateLastRun(conn, LastRunTimestamp, LastRunFailed, Id);
            }
            return true;
        }

        /// <summary>
        /// Stamps the running marker with Now and stores it at once, so ShouldRunNow refuses this
        /// job for the next hour.
        /// </summary>
        public bool SetRunning()
        {
            mRow.job_running = Now;
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLPayJobs.UpdateJobRunning(conn, mRow.job_running, Id);
            }
            return true;
        }

        public bool LastRunFailed
        {
            get { return mRow.last_run_fail; }
            set { mRow.last_run_fail = value; }
        }

        /// <summary>
        /// Casts the stored int without checking that it names a defined member.
        /// </summary>
        public PayJobType JobType
        {
            get { return (PayJobType)mRow.job_type; }
            set { mRow.job_type = (int)value; }
        }

        public string Folder
        {
            // A null folder reads as an empty string.
            get { return mRow.IsfolderNull() ? string.Empty : mRow.folder; }
            set { mRow.folder = value; }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var adapter = new STPAYJOBTableAdapter(ConnectedUser.ConnectionString))
            {
                // New rows are inserted from the property values, so the defaults in the getters,
                // such as process days 2 and empty CC, are the values stored. The row then takes
                // the stored job with its new id, so a later save updates it.
                if (IsNew)
                {
                    int id = adapter.Insert(Description, Active, DayOfMonthRun, DayOfWeekRun, RunTimestamp, LastRunTimestamp,
                        OwnerId, BeforeDays, AfterDays, MailRecipients, LastRunFailed, (int)JobType, Folder, PayId,
                        MailCCRecipients, MailBCCRecipients, ProcessDays, null, (int)BeforeType, (int)AfterType);
                    mRow.ItemArray = adapter.GetDataById(id).Rows[0].ItemArray;
                    // The row must be in a table before AcceptChanges. AcceptChanges marks it
                    // Unchanged, so adapter.Update(mRow) later sends only new edits and does not
                    // insert it again.
                    mRow.Table.Rows.Add(mRow);
                    mRow.AcceptChanges();
                    IsNew = false;
                }
                else
                    adapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Deletes by id without checking use. The row is left unmarked, so a PayJobs table that
        /// holds it keeps it until Refresh.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using (var adapter = new STPAYJOBTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Delete(Id);
                IsDeleted = true;
                return true;
            }
        }
    }

    /// <summary>
    /// Holds the whole job table in _data. Items wraps its live rows, and Lock guards Items.
    /// </summary>
    public class PayJobs : BaseEnumerable<PayJob>
    {
        private STPAYJOBDataTable _data;

        public STPAYJOBDataTable GetData
        {
            get { return _data; }
        }

        #region constructor

        public PayJobs(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        #endregion

        protected override string TitleKey
        {
            get
            {
                return "lblpaymentautomations";
            }
        }

        protected override string SubtitleKey
        {
            get
            {
                return "lblpaymentautomationsinfo";
            }
        }

        public void Refresh()
        {
            using (var adapter = new STPAYJOBTableAdapter(ConnectedUser.ConnectionString))
            {
                _data = adapter.GetData();
                BuildItems();
            }
        }

        /// <summary>
        /// Skips rows marked Deleted. Each PayJob wraps a row of _data, so edits through it reach
        /// the database on Update.
        /// </summary>
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STPAYJOBRow row in _data.Rows)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                        Items.Add(new PayJob(ConnectedUser, row));
                }

            }
        }

        public PayJob FindById(int aId)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == aId);
            }
        }

        /// <summary>
        /// Does nothing for an unknown id. Otherwise it drops the wrapper, marks the row deleted
        /// and deletes it by id. AcceptChanges then removes the deleted row from _data, which stops
        /// Update from sending it again.
        /// </summary>
        public void DeleteJob(int aId)
        {
            var row = _data.FindByjob_id(aId);
            if (row == null) return;
            lock (Lock)
                Items.RemoveAll(x => x.Id == aId);
            row.Delete();
            using (var adapter = new STPAYJOBTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Delete(aId);
                _data.AcceptChanges();
            }
            
        }

        /// <summary>
        /// Sends every added, changed or deleted row of _data, then rebuilds Items from the table.
        /// </summary>
        public void Update()
        {
            using (var adapter = new STPAYJOBTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Update(_data);
                BuildItems();
            }
        }
    }
}
