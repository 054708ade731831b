/*
 * Keeps the tasks for one owner id, both as a typed data table and as EmployeeTask objects in the
 * base collection. Refresh reloads everything for that owner from the database and rebuilds Items
 * under Lock. AddTask and DeleteTask write to the database first, then call Refresh, so the cached
 * table and list match the database after each change. Contains and FindById read only the cached
 * table, so they reflect the last Refresh.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static Drabezo.TorveNo.BusinessLayer.Employees;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClubTasks : BaseEnumerable<EmployeeTask>
    {
        /// <summary>
        /// This field is replaced by a new table on every Refresh, so a table taken from GetData
        /// earlier keeps the older rows.
        /// </summary>
        private DataLayer.DLEmployee.STEMPTASKDataTable _data;

        private readonly int _ownerId;

        public ClubTasks(ConnectedUser aConnectedUser, int aOwnerId) : base(aConnectedUser)
        {
            _ownerId = aOwnerId;
            // Loading in the constructor means _data is set before Contains or FindById can run.
            Refresh();
        }

        public DataLayer.DLEmployee.STEMPTASKDataTable GetData
        {
            get { return _data; }
        }

        public bool Contains(int aId)
        {
            return _data.FindBytask_id(aId) != null;
        }

        public EmployeeTask FindById(int aId)
        {
            if (!Contains(aId))
                return null;

            // Each call wraps the row in a new EmployeeTask, not the object held in Items.
            return new EmployeeTask(ConnectedUser, _data.FindBytask_id(aId));
        }

        public void Refresh()
        {
            using (DataLayer.DLEmployeeTableAdapters.STEMPTASKTableAdapter lTableAdapter = new DataLayer.DLEmployeeTableAdapters.STEMPTASKTableAdapter(ConnectedUser.ConnectionString))
            {
                _data = lTableAdapter.GetDataByOwnerId(_ownerId);

                // The database read runs outside the lock. Only the rebuild of Items is guarded,
                // and rows marked Deleted are skipped.
                lock(Lock)
                {
                    Items.Clear();
                    foreach (DataLayer.DLEmployee.STEMPTASKRow lRow in _data.Rows)
                    {
                        if (lRow.RowState != DataRowState.Deleted)
                        {
                            Items.Add(new EmployeeTask(ConnectedUser, lRow));
                        }
                    }
                }
            }
        }

        public int CountPendingTasks
        {
            get
            {

                lock (Lock)
                {
                    // Only tasks with status Ongoing are counted as pending.
                    return Items.Count(t => t.TaskStatus == EmployeeTask.TaskStatusType.Ongoing);
                }
            }
        }

        public void DeleteTask(int aId)
        {
            using (DataLayer.DLEmployeeTableAdapters.STEMPTASKTableAdapter lTableAdapter = new DataLayer.DLEmployeeTableAdapters.STEMPTASKTableAdapter(ConnectedUser.ConnectionString))
            {
                lTableAdapter.DeleteTask(aId);
                Refresh();
            }
        }

        public void AddTask(int aEmployeeId, string aText, string aCreatedBy, EmployeeTask.TaskTypeType aTaskType = EmployeeTask.TaskTypeType.Normal, string aTask = "")
        {
            using (DataLayer.DLEmployeeTableAdapters.STEMPTASKTableAdapter lTableAdapter = new DataLayer.DLEmployeeTableAdapters.STEMPTASKTableAdapter(ConnectedUser.ConnectionString))
            {
                // A null aTask is stored as an empty string. The creation time comes from
                // ConnectedUser.Now and the owner from _ownerId.
                lTableAdapter.InsertTask(aEmployeeId, ConnectedUser.Now, aCreatedBy, null, null, aText, aTask ?? "", (int)aTaskType,
                    0, null, _ownerId);
                Refresh();
            }
        }
    }
}
