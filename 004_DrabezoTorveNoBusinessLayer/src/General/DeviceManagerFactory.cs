/*
 * Maps rows of the STDEVICEMANAGER table to DeviceManager entities and loads them as a list. A
 * DeviceManager either wraps a loaded row or creates a new one in a fresh table, and saves it
 * through the table adapter. DeviceManagers fills a table with every row and rebuilds its items
 * from it.
 */
using System;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.General
{
    public class DeviceManager : BaseEntity, IEntity
    {
        /// <summary>
        /// Every property reads and writes this row directly, so changes stay in memory until
        /// Update.
        /// </summary>
        private readonly STDEVICEMANAGERRow _row;

        public override bool IsInUse()
        {
            return false;
        }

        public DeviceManager(ConnectedUser aConnectedUser, STDEVICEMANAGERRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// The new row gets defaults for the fields set here and is added to its own table, which
        /// puts it in the Added state that Update turns into an insert.
        /// </summary>
        public DeviceManager(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            IsNew = true;
            var lTable = new STDEVICEMANAGERDataTable();
            _row = lTable.NewSTDEVICEMANAGERRow();
            _row.description = string.Empty;
            _row.config = string.Empty;
            _row.created_on = Now;
            _row.owner_id = 0;
            lTable.AddSTDEVICEMANAGERRow(_row);
            IsNew = true;
        }

        public int Id => _row.device_manager_id;

        public override int OwnerId
        {
            get => _row.owner_id;
            set => _row.owner_id = value;
        }

        public override string Description
        {
            get => _row.description;
            set => _row.description = value;
        }

        public string Config
        {
            get => _row.config;
            set => _row.config = value;
        }

        /// <summary>
        /// Stamps last_active_on and saves at once, so each call writes to the database.
        /// </summary>
        public void SetActive()
        {
            _row.last_active_on = Now;
            Update();
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var lTableAdapter = new STDEVICEMANAGERTableAdapter(ConnectedUser.ConnectionString))
            {
                // The row is attached to its table as added, so the first Update(_row) inserts it and
                // keeps _row tracked, with the generated id read back into it.
                lTableAdapter.Update(_row);
                IsNew = false;
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using var lTableAdapter = new STDEVICEMANAGERTableAdapter(ConnectedUser.ConnectionString);
            // Deletes by id directly in the database; _row and any loaded DeviceManagers list are
            // left as they are.
            lTableAdapter.Delete(Id);

            return true;
        }

    }

    class DeviceManagers : BaseEnumerable<DeviceManager>
    {
        private STDEVICEMANAGERDataTable _data;

        public STDEVICEMANAGERDataTable GetData => _data;

        public DeviceManagers(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        public void Refresh()
        {
            // A new table is filled on each call, so Refresh replaces the loaded rows rather than
            // merging them.
            _data = new STDEVICEMANAGERDataTable();
            using (var lTableAdapter = TableAdapters.Create<STDEVICEMANAGERTableAdapter>())
            {
                lTableAdapter.Fill(_data);
                ResetList();
            }
        }

        private void ResetList()
        {
            // Items is rebuilt under Lock, so readers taking the same lock never see a half-filled
            // list.
            lock (Lock)
            {
                Items.Clear();
                foreach (STDEVICEMANAGERRow lRow in _data.Rows)
                {
                    // Rows already marked deleted in the table are not wrapped.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new DeviceManager(ConnectedUser, lRow));
                    }
                }
            }
        }
    }

}
