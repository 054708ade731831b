/*
 * Holds the tasks of one employee, or of one owner when an owner id above zero is given. They are
 * kept as a typed table plus a list of EmployeeTask wrappers over its non-deleted rows, and the
 * list is guarded by Lock. AddTask and DeleteTask write through the adapter at once and then call
 * Refresh, which reloads both the table and the list. NewTask and RemoveTask change only the
 * in-memory table until SaveChanges pushes it through the adapter, while ToggleStatus writes
 * stored rows at once. Refresh replaces the table, so SaveChanges must run before any refreshing
 * call, or pending edits are lost. ForEmployee and AddForEmployees are static and need no
 * instance.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeTasks : BaseEnumerable<EmployeeTask>
    {
        /// <summary>
        /// Replaced by a new table on every Refresh, so rows and GetData results taken earlier no
        /// longer belong to this collection.
        /// </summary>
        private STEMPTASKDataTable _data;
        private readonly int _empId;
        /// <summary>
        /// Above zero, it selects the owner's tasks instead of the employee's, and NewTask and the
        /// text AddTask stamp it on new rows.
        /// </summary>
        private readonly int _ownerId;

        public STEMPTASKDataTable GetData
        {
            get { return _data; }
        }

        public EmployeeTasks(ConnectedUser aConnectedUser, int aEmpId, int aOwnerId = 0)
            : base(aConnectedUser)
        {
            _empId = aEmpId;
            _ownerId = aOwnerId;
            Refresh();
        }

        /// <summary>
        /// Loads into a separate table, so these tasks belong to no EmployeeTasks instance and are
        /// saved only through their own Update.
        /// </summary>
        public static List<EmployeeTask> ForEmployee(ConnectedUser aConnectedUser, int aEmpId)
        {
            STEMPTASKDataTable vData = new STEMPTASKDataTable();
            using (STEMPTASKTableAdapter vTA = aConnectedUser.TableAdapters.EmployeeTaskTableAdapter)
                vTA.FillByEmpIdAll(vData, aEmpId, 0);
            return vData.Rows.Cast<STEMPTASKRow>().Select(r => new EmployeeTask(aConnectedUser, r)).ToList();
        }

        public bool Contains(int aId)
        {
            return _data.FindBytask_id(aId) != null;
        }

        /// <summary>
        /// Builds a new wrapper on each call, so two calls for the same id give different objects
        /// over one row.
        /// </summary>
        public EmployeeTask FindById(int aId)
        {
            var vRow = _data.FindBytask_id(aId);
            return vRow != null ? new EmployeeTask(ConnectedUser, vRow) : null;
        }

        /// <summary>
        /// Throws away the old table, including unsaved edits, and fills a new one; only the
        /// rebuild of the item list runs under Lock.
        /// </summary>
        public void Refresh()
        {
            _data = new STEMPTASKDataTable();
            using (STEMPTASKTableAdapter vTA = TableAdapters.EmployeeTaskTableAdapter)
            {
                if (_ownerId > 0)
                    vTA.FillByOwnerId(_data, _ownerId);
                else
                    vTA.FillByEmpId(_data, _empId);
                lock (Lock)
                {
                    Items.Clear();
                    foreach (STEMPTASKRow vRow in _data.Rows)
                        if (vRow.RowState != DataRowState.Deleted)
                            Items.Add(new EmployeeTask(ConnectedUser, vRow));
                }
            }
        }

        public int CountPendingTasks
        {
            get
            {
                // Counts only Ongoing tasks; Finished and Recurring ones are left out.
                lock (Lock)
                    return Items.Count(t => t.TaskStatus == EmployeeTask.TaskStatusType.Ongoing);
            }
        }

        /// <summary>
        /// Deletes in the database at once, and the following Refresh also drops any unsaved edits.
        /// </summary>
        public void DeleteTask(int aId)
        {
            using (STEMPTASKTableAdapter vTA = TableAdapters.EmployeeTaskTableAdapter)
            {
                vTA.DeleteTask(aId);
                Refresh();
            }
        }

        public void AddTask(string aText, string aCreatedBy, EmployeeTask.TaskTypeType aTaskType = EmployeeTask.TaskTypeType.Normal)
        {
            using (STEMPTASKTableAdapter vTA = TableAdapters.EmployeeTaskTableAdapter)
            {
                // The text goes into the position that the model overload uses for the subject,
                // the body is empty, and the status is 0, Ongoing.
                vTA.InsertTask(_empId, ConnectedUser.Now, aCreatedBy, null, null, aText, string.Empty, (int)aTaskType, 0, null, _ownerId);
                Refresh();
            }
        }

        public bool AddTask(EmployeeTaskPostModel aModel)
        {
            if (aModel == null)
                return false;

            if (aModel.HasRecurringTask)
            {
                using (var vTA = TableAdapters.EmployeeTaskTableAdapter)
                {
                    vTA.InsertRecurTask(
                        aModel.EmpId,
                        aModel.CreatedOn,
                        aModel.CreatedBy,
                        aModel.StartDate,
                        aModel.DueDate,
                        aModel.Subject,
                        aModel.Task,
                        (int)aModel.TaskType,
                        (int)aModel.TaskStatus,
                        aModel.RecurringTimeUnit,
                        aModel.RecurringTimeQuantity,
                        aModel.RecurringEndDate,
                        aModel.RecurringLastDate,
                        aModel.OwnerId);
                }
            }
            else
            {
                using (var vTA = TableAdapters.EmployeeTaskTableAdapter)
                {
                    // Without recurrence, the creation date and the fourth argument are
                    // DateTime.Today, and the model's CreatedOn, StartDate and DueDate are not
                    // passed.
                    vTA.InsertTask(
                        aModel.EmpId,
                        DateTime.Today,
                        aModel.CreatedBy,
                        DateTime.Today,
                        null,
                        aModel.Subject,
                        aModel.Task,
                        (int)aModel.TaskType,
                        (int)aModel.TaskStatus,
                        null,
                        aModel.OwnerId);
                }
            }

            Refresh();
            return true;
        }

        /// <summary>
        /// Adds a row marked Added, plus its wrapper in Items, and nothing reaches the database
        /// before SaveChanges. A null creator becomes empty and is cut to the column's MaxLength
        /// when that is positive: with MaxLength 20, a 25-character name keeps its first 20.
        /// </summary>
        public EmployeeTask NewTask(int aEmpId, string aCreatedBy)
        {
            STEMPTASKRow vRow = _data.NewSTEMPTASKRow();
            string vCreator = aCreatedBy ?? string.Empty;
            int vMax = _data.created_byColumn.MaxLength;
            if ((vMax > 0) && (vCreator.Length > vMax))
                vCreator = vCreator.Substring(0, vMax);
            vRow.owner_id = _ownerId;
            vRow.emp_id = aEmpId;
            vRow.subject = string.Empty;
            vRow.task_status = 0;
            vRow.task_type = (int)EmployeeTask.TaskTypeType.Normal;
            vRow.created_by = vCreator;
            vRow.created_on = ConnectedUser.Now;
            vRow.recurring_time_unit = 0;
            vRow.recurring_time_quantity = 0;
            vRow.needs_cover = false;
            _data.Rows.Add(vRow);

            var vTask = new EmployeeTask(ConnectedUser, vRow);
            lock (Lock)
                Items.Add(vTask);
            return vTask;
        }

        public void RemoveTask(EmployeeTask aTask)
        {
            if (aTask == null)
                return;
            // Delete marks a stored row Deleted for the next save and removes an unsaved Added row
            // outright; an id not in the table is skipped.
            _data.FindBytask_id(aTask.Id)?.Delete();
            lock (Lock)
                Items.Remove(aTask);
        }

        public void ToggleStatus(EmployeeTask aTask, int aByEmpId)
        {
            if (aTask == null || _data.FindBytask_id(aTask.Id) == null)
                return;
            // Ongoing tasks become finished; any other status asks SetDone to reopen, which turns
            // Finished into Ongoing and leaves Recurring alone.
            aTask.SetDone(aTask.TaskStatus == EmployeeTask.TaskStatusType.Ongoing, aByEmpId);
        }

        public bool HasChanges
        {
            // GetChanges returns null when no row is added, modified or deleted.
            get { return _data.GetChanges() != null; }
        }

        public void SaveChanges(Employee aBy = null)
        {
            // Subjects of new rows are gathered before the save, because the adapter's Update
            // accepts changes and no row stays Added afterwards; this happens only in owner mode.
            List<string> vNewSubjects = (_ownerId > 0)
                ? _data.Rows.Cast<STEMPTASKRow>()
                    .Where(r => r.RowState == DataRowState.Added)
                    .Select(r => r.IssubjectNull() ? string.Empty : r.subject)
                    .ToList()
                : new List<string>();

            using (STEMPTASKTableAdapter vTA = TableAdapters.EmployeeTaskTableAdapter)
                vTA.Update(_data);

            // Without aBy nothing is announced; otherwise each new row sends one notice, so two
            // new tasks give two calls even when their subjects are equal.
            if (aBy == null)
                return;

            foreach (string vSubject in vNewSubjects)
                ConnectedUser.TaskOverviewFactory.NotifyAssignment(0, aBy, vSubject, 1);
        }

        /// <summary>
        /// Maakt voor elke opgegeven medewerker een eigen planningstaak aan (werknemer×taak).
        /// </summary>
        public static void AddForEmployees(ConnectedUser aConnectedUser, IEnumerable<int> aEmpIds, EmployeeTaskPostModel aModel)
        {
            if (aConnectedUser == null || aEmpIds == null || aModel == null)
                return;

            // Missing arguments end the call quietly, but a missing signed-in employee throws.
            Employee vCreator = aConnectedUser.CurrentEmployee ?? throw new InvalidOperationException("No employee signed in");

            // Planningsdag = startdatum bij een herhalende taak (vandaag als die leeg is), anders de vervaldatum
            DateTime? vDay = aModel.HasRecurringTask ? (aModel.StartDate?.Date ?? aConnectedUser.Now.Date) : aModel.DueDate?.Date;
            // Example: a plain task due 12 May 16:45 gets a slot from 12 May 09:00 to 09:30 for
            // each employee; with no day, start and end stay null.
            DateTime? vStart = vDay?.Add(EmployeeTask.DefaultPlannedTime);

            // Dubbelen in de selectie leveren maar één taak op.
            foreach (int vEmpId in aEmpIds.Where(e => e > 0).Distinct())
            {
                // Each employee gets a separate task through CreateGeneralTask; the filter above
                // also drops ids of 0 or below, so {3, 3, 0, 7} gives tasks for 3 and 7 only.
                var vSave = new GeneralTaskSaveModel
                {
                    Title = aModel.Subject ?? string.Empty,
                    Body = aModel.Task ?? string.Empty,
                    EmployeeId = vEmpId,
                    Start = vStart,
                    End = vStart?.Add(EmployeeTask.DefaultPlannedLength),
                    Recurrence = aModel.HasRecurringTask ? (int)RecurrenceType.Interval : (int)RecurrenceType.None,
                    RecurrenceUnit = (TimeUnit)aModel.RecurringTimeUnit,
                    RecurrenceEvery = aModel.RecurringTimeQuantity,
                    RecurrenceUntil = aModel.RecurringEndDate,
                    TaskType = aModel.TaskType,
                    WriteDueDate = true
                };
                aConnectedUser.TaskOverviewFactory.CreateGeneralTask(vSave, 0, vCreator);
            }
        }
    }
}
