/*
 * Wraps one typed STEMPTASK data row as a task: every property reads and writes that row directly,
 * turning null columns into null, empty strings or 0. Edits stay pending in the row until Update
 * saves this row alone, or EmployeeTasks.SaveChanges saves the table that holds it. SetPlannedDate
 * keeps the due date and the time slot on the same day. SetDone writes the finished state to the
 * database at once. ApplyEdit copies a posted form onto the row and saves it.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

using System;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeTask : BaseEntity, IEntity
    {
        public enum TaskStatusType
        {
            Recurring = -1,
            Ongoing = 0,
            Finished = 1
        }

        public enum TaskTypeType
        {
            Normal = 1,
            Popup = 2
        }

        /// <summary>
        /// Start time and length for a task that gets a slot on a day when it had none, used by
        /// SetPlannedDate and by EmployeeTasks.AddForEmployees.
        /// </summary>
        public static readonly TimeSpan DefaultPlannedTime = TimeSpan.FromHours(9);
        public static readonly TimeSpan DefaultPlannedLength = TimeSpan.FromMinutes(30);

        private readonly STEMPTASKRow mRow;

        public int Id
        {
            get { return mRow.task_id; }
        }
        public int EmployeeId
        {
            get { return mRow.emp_id; }
        }
        public string CreatedBy
        {
            get { return mRow.created_by; }
        }
        public DateTime CreatedOn
        {
            get { return mRow.created_on; }
        }

        /// <summary>
        /// Keeps a reference to the row, not a copy, so a task built by EmployeeTasks shares its
        /// row with that collection's table.
        /// </summary>
        public EmployeeTask(ConnectedUser aConnectedUser, STEMPTASKRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public override bool IsInUse()
        {
            return false;
        }

        /// <summary>
        /// A null date column reads as null, and assigning null calls the row's SetNull method; the
        /// other DateTime? properties here follow the same pattern.
        /// </summary>
        public DateTime? DueDate
        {
            get { return mRow.Isdue_dateNull() == false ? mRow.due_date : (DateTime?)null; }
            set
            {
                if (value.HasValue)
                    mRow.due_date = value.Value;
                else
                    mRow.Setdue_dateNull();
            }
        }
        public DateTime? RecurringEndDate
        {
            get { return mRow.Isrecurring_end_dateNull() == false ? mRow.recurring_end_date : (DateTime?)null; }
            set
            {
                if (value.HasValue)
                    mRow.recurring_end_date = value.Value;
                else
                    mRow.Setrecurring_end_dateNull();
            }
        }
        public DateTime? StartDate
        {
            get { return mRow.Isstart_dateNull() == false ? mRow.start_date : (DateTime?)null; }
            set
            {
                if (value.HasValue)
                    mRow.start_date = value.Value;
                else
                    mRow.Setstart_dateNull();
            }
        }

        public DateTime? RecurringLastDate
        {
            get { return mRow.Isrecurring_last_dateNull() == false ? mRow.recurring_last_date : (DateTime?)null; }
            set
            {
                if (value.HasValue)
                    mRow.recurring_last_date = value.Value;
                else
                    mRow.Setrecurring_last_dateNull();
            }
        }
        public int RecurringTimeUnit
        {
            get { return mRow.recurring_time_unit; }
            set { mRow.recurring_time_unit = value; }
        }
        public int RecurringTimeQuantity
        {
            get { return mRow.recurring_time_quantity; }
            set { mRow.recurring_time_quantity = value; }
        }
        public override string Description
        {
            get { return Subject; }
            set { Subject = value; }
        }
        public string Subject
        {
            // A null subject column reads as an empty string, so Subject, Description and
            // SubjectShort do not return null for it.
            get { return mRow.IssubjectNull() == false ? mRow.subject : string.Empty; }
            set { mRow.subject = value; }
        }
        public string SubjectShort
        {
            // Subjects longer than 15 characters are cut to 15 and get two dots, so a 20-character
            // subject becomes 17 characters.
            get { return (Subject.Length <= 15) ? Subject : Subject.Substring(0, 15) + ".."; }
        }
        public string Body
        {
            get { return mRow.IstaskNull() == false ? mRow.task : string.Empty; }
            set { mRow.task = value; }
        }
        public DateTime? EndDate
        {
            get { return mRow.Isend_dateNull() == false ? mRow.end_date : (DateTime?)null; }
            set
            {
                if (value.HasValue)
                    mRow.end_date = value.Value;
                else
                    mRow.Setend_dateNull();
            }
        }
        public DateTime? FinishedOn
        {
            get { return mRow.Isfinished_onNull() == false ? mRow.finished_on : (DateTime?)null; }
            set
            {
                if (value.HasValue)
                    mRow.finished_on = value.Value;
                else
                    mRow.Setfinished_onNull();
            }
        }
        public int? FinishedBy
        {
            // A null column reads as 0 rather than null, and CoveringForEmpId, RecurringTaskId,
            // OwnerId and MemberId do the same; assigning null still stores a null column.
            get { return mRow.Isfinished_byNull() ? 0 : mRow.finished_by; }
            set
            {
                if (value.HasValue)
                    mRow.finished_by = value.Value;
                else
                    mRow.Setfinished_byNull();
            }
        }

        public bool NeedsCover
        {
            get { return mRow.needs_cover; }
            set { mRow.needs_cover = value; }
        }
        public int? CoveringForEmpId
        {
            get { return mRow.Iscovering_for_emp_idNull() ? 0 : mRow.covering_for_emp_id; }
            set
            {
                if (value.HasValue)
                    mRow.covering_for_emp_id = value.Value;
                else
                    mRow.Setcovering_for_emp_idNull();
            }
        }

        public int? RecurringTaskId
        {
            get { return mRow.Isrecurring_task_idNull() ? 0 : mRow.recurring_task_id; }
            set
            {
                if (value.HasValue)
                    mRow.recurring_task_id = value.Value;
                else
                    mRow.Setrecurring_task_idNull();
            }
        }

        public int EmployeeIdWritable
        {
            get { return mRow.emp_id; }
            set { mRow.emp_id = value; }
        }

        public TaskTypeType TaskType
        {
            // Casts the stored integer without checking, so a number outside the enum comes back
            // as an unnamed enum value.
            get { return (TaskTypeType)mRow.task_type; }
            set { mRow.task_type = (int)value; }
        }

        public TaskStatusType TaskStatus
        {
            get { return (TaskStatusType)mRow.task_status; }
            set { mRow.task_status = (int)value; }
        }

        public int? OwnerId
        {
            get { return mRow.Isowner_idNull() ? 0 : mRow.owner_id; }
            set
            {
                if (value.HasValue)
                    mRow.owner_id = value.Value;
                else
                    mRow.Setowner_idNull();
            }
        }

        public int? MemberId
        {
            get { return mRow.Ismember_idNull() ? 0 : mRow.member_id; }
            set
            {
                if (value.HasValue)
                    mRow.member_id = value.Value;
                else
                    mRow.Setmember_idNull();
            }
        }

        /// <summary>
        /// Saves only this row through the typed adapter, which inserts, updates or deletes
        /// according to its RowState; aEmployee is not used, and the result is always a new
        /// ReturnModel.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            using (STEMPTASKTableAdapter vTA = TableAdapters.EmployeeTaskTableAdapter)
                vTA.Update(mRow);
            return new ReturnModel();
        }

        public bool HasTimeSlot => StartDate.HasValue && EndDate.HasValue;

        /// <summary>
        /// Uses StartDate only when both ends of the slot are set; otherwise it falls back to
        /// DueDate, which may be null.
        /// </summary>
        public DateTime? PlannedDate => HasTimeSlot ? StartDate : DueDate;

        /// <summary>
        /// Moves the task to another day and keeps the slot's time of day and its length. Example:
        /// a slot from 3 March 14:00 to 15:30 and aDay 5 March 08:00 give DueDate 5 March and a
        /// slot from 5 March 14:00 to 15:30. Without a slot, the result is 5 March 09:00 to 09:30.
        /// Null clears all three dates.
        /// </summary>
        public void SetPlannedDate(DateTime? aDay)
        {
            if (aDay == null)
            {
                StartDate = null;
                EndDate = null;
                DueDate = null;
                return;
            }

            DateTime vDate = aDay.Value.Date;
            DueDate = vDate;

            // If the slot already starts on that day, only the due date changes and the slot is
            // kept as it is.
            if (HasTimeSlot && (StartDate.Value.Date == vDate))
                return;

            TimeSpan vStartTime = HasTimeSlot ? StartDate.Value.TimeOfDay : DefaultPlannedTime;
            // An end that is not after the start would give a zero or negative length, so the
            // 30-minute default is used instead.
            TimeSpan vLength = HasTimeSlot && (EndDate.Value > StartDate.Value) ? (EndDate.Value - StartDate.Value) : DefaultPlannedLength;
            StartDate = vDate.Add(vStartTime);
            EndDate = StartDate.Value.Add(vLength);
        }

        /// <summary>
        /// Marks a task finished or open again. For a row already stored (not Added or Detached),
        /// the status, finish time and finisher go straight to the database through
        /// DLEmployeeTasks.UpdateDone before the row is changed to match.
        /// </summary>
        public void SetDone(bool aDone, int aByEmpId)
        {
            if (TaskStatus == TaskStatusType.Recurring)
                return;

            TaskStatusType vNewStatus = aDone ? TaskStatusType.Finished : TaskStatusType.Ongoing;
            DateTime? vFinishedOn = aDone ? ConnectedUser.Now : (DateTime?)null;
            // An id of 0 or less records no finisher: aDone true with aByEmpId 0 stores FinishedOn
            // but a null FinishedBy.
            int? vFinishedBy = (aDone && aByEmpId > 0) ? aByEmpId : (int?)null;

            DataRowState vState = mRow.RowState;
            if ((vState != DataRowState.Added) && (vState != DataRowState.Detached))
            {
                using (var vCn = ConnectedUser.GetConnection())
                    DLEmployeeTasks.UpdateDone(vCn, (int)vNewStatus, vFinishedOn, vFinishedBy, Id);
            }

            TaskStatus = vNewStatus;
            FinishedOn = vFinishedOn;
            FinishedBy = vFinishedBy;

            // AcceptChanges makes the new values count as saved, and the row's original values
            // become its current ones. An Added row is then marked Added again so it is still
            // inserted later. A Modified row is marked Modified again so its other edits are still
            // written by a later save.
            if (vState != DataRowState.Detached)
            {
                mRow.AcceptChanges();
                if (vState == DataRowState.Added)
                    mRow.SetAdded();
                else if (vState == DataRowState.Modified)
                    mRow.SetModified();
            }
        }

        public void ApplyEdit(EmployeeTaskPostModel aModel)
        {
            if (aModel == null)
                return;

            // A null subject becomes empty, while a null body leaves the existing body unchanged.
            Subject = aModel.Subject ?? string.Empty;
            if (aModel.Task != null)
                Body = aModel.Task;

            TaskType = aModel.TaskType;

            // Only a task that is already Recurring keeps its recurrence and takes the posted
            // dates as they are; HasRecurringTask on a non-recurring task goes to the other
            // branch.
            if (aModel.HasRecurringTask && TaskStatus == TaskStatusType.Recurring)
            {
                StartDate = aModel.StartDate;
                DueDate = aModel.DueDate;
                RecurringTimeQuantity = aModel.RecurringTimeQuantity;
                RecurringTimeUnit = aModel.RecurringTimeUnit;
                RecurringEndDate = aModel.RecurringEndDate;
            }
            else
            {
                // Otherwise a Recurring task becomes Ongoing, the posted DueDate sets the day
                // through SetPlannedDate (the posted StartDate is not used), and the recurrence
                // settings are cleared.
                if (TaskStatus == TaskStatusType.Recurring)
                    TaskStatus = TaskStatusType.Ongoing;
                SetPlannedDate(aModel.DueDate);
                RecurringTimeQuantity = 0;
                RecurringTimeUnit = 0;
                RecurringEndDate = null;
            }

            Update();
        }

        /// <summary>
        /// Deletes the database record by id without touching the in-memory row, and always reports
        /// success.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using (STEMPTASKTableAdapter vTA = TableAdapters.EmployeeTaskTableAdapter)
                vTA.Delete(Id);
            return true;
        }
    }
}
