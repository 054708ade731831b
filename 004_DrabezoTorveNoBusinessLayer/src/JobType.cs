/*
 * Wraps rows of the job type table. JobType edits a single row and saves or deletes it. JobTypes
 * caches the whole table with one JobType per live row and rebuilds that list after loading or
 * saving. Deleting through JobTypes removes the row from the list, the database and the cached
 * table together.
 */
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class JobType : BusinessObject, IEntity
    {
        private readonly STJOBTYPERow mRow;
        public bool IsNew;

        public int Id => mRow.job_type_id;

        public JobType(ConnectedUser aConnectedUser, STJOBTYPERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// An unknown id throws BLException with the JobNotFound code.
        /// </summary>
        public JobType(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (var tableAdapter = TableAdapters.Create<STJOBTYPETableAdapter>())
            {
                STJOBTYPEDataTable tTable = tableAdapter.GetDataById(aId);
                if (tTable.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.JobNotFound);
                }
                mRow = (STJOBTYPERow)tTable.Rows[0];
            }
        }

        public string Description
        {
            get
            {
                return mRow.description;
            }
            set
            {
                // Description and Group are both cut to 100 characters.
                mRow.description = Truncate(value, 100);
            }
        }
        
        public string Group
        {
            get
            {
                return mRow.group;
            }
            set
            {
                mRow.group = Truncate(value, 100);
            }
        }

        public string LongDescription
        {
            get
            {
                return mRow.long_description;
            }
            set
            {
                mRow.long_description = value;
            }
        }

        public string JsonConfig
        {
            get
            {
                return mRow.json_config;
            }
            set
            {
                mRow.json_config = value;
            }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            using (var tableAdapter = TableAdapters.Create<STJOBTYPETableAdapter>())
            { 
                tableAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            using (var tableAdapter = TableAdapters.Create<STJOBTYPETableAdapter>())
            {
                tableAdapter.Delete(Id);
                return true;
            }
        }
    }

    public class JobTypes : BaseEnumerable<JobType>
    {
        private STJOBTYPEDataTable _data;

        /// <summary>
        /// Returns the cached table without taking Lock.
        /// </summary>
        public STJOBTYPEDataTable GetData
        {
            get
            {
                return _data;
            }
        }

        public JobTypes(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public void Refresh()
        {
            using (var tableAdapter = TableAdapters.Create<STJOBTYPETableAdapter>())
            {
                _data = tableAdapter.GetData();
                BuildItems();
            }
        }

        /// <summary>
        /// Rebuilds the wrapper list under Lock, skipping rows marked Deleted, whose fields can no
        /// longer be read.
        /// </summary>
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STJOBTYPERow r in _data.Rows)
                {
                    if (r.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new JobType(ConnectedUser, r));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for an id not in the cached table. Otherwise it drops the wrapper, marks
        /// the row deleted and deletes it in the database. It then accepts the deletion so the row
        /// leaves the table and a later Update does not delete it a second time.
        /// </summary>
        public void DeleteJob(int aId)
        {
            STJOBTYPERow r = _data.FindByjob_type_id(aId);
            if (r == null)
            {
                return;
            }

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }

            r.Delete();
            using (var ta = TableAdapters.Create<STJOBTYPETableAdapter>())
            {
                ta.Delete(aId);
                if (r.RowState == DataRowState.Deleted)
                {
                    r.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Saves all pending changes in the cached table, then rebuilds the wrappers so rows
        /// deleted through the table vanish from the list.
        /// </summary>
        public void Update()
        {
            using (var ta = TableAdapters.Create<STJOBTYPETableAdapter>())
            {
                ta.Update(_data);
                BuildItems();
            }
        }
    }
}
