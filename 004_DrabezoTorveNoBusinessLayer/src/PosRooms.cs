/*
 * Models room floor plans: PosRoom wraps one room row with its size, name and background image and
 * loads its PosTable objects on first use, while PosRooms keeps every room in one table and saves
 * them together. RefreshTableItems fetches the items of all tables in a room with one query and
 * gives each table its own slice. Property changes stay in the row until Update sends them through
 * the room table adapter.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosRoom : BusinessObject, IEntity
    {
        private readonly STPOSROOMRow mRow;
        /// <summary>
        /// Null until Tables is first read, then kept for the life of the object.
        /// </summary>
        private List<PosTable> mTables;
        public int Id => mRow.room_id;
        public int OwnerId => mRow.owner_id;

        public PosRoom(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (var ta = TableAdapters.PosRoomTableAdapter)
            {
                var data = ta.GetDataByID(aId);
                if (data.Rows.Count == 0) throw new BLException(ReturnCodes.PosRoomNotFound);
                mRow = (STPOSROOMRow)data.Rows[0];
            }
        }

        public PosRoom(ConnectedUser aConnectedUser, STPOSROOMRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public int Width
        {
            get => mRow.width;
            set => mRow.width = value;
        }

        public int Height
        {
            // Height is stored in the length column.
            get => mRow.length;
            set => mRow.length = value;
        }

        public string Description
        {
            // Trims on read, so the stored text keeps any padding it has.
            get => mRow.room_name.Trim();
            set => mRow.room_name = Truncate(value, 50);
        }


        public ReturnModel Update(string aEmployee = "")
        {
            using (var ta = TableAdapters.PosRoomTableAdapter)
            {
                ta.Update(mRow);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            using (var ta = TableAdapters.PosRoomTableAdapter)
            {
                ta.Delete(Id);
                return true;
            }
        }

        public List<PosTable> Tables
        {
            get
            {
                // Hilfsfunktion, um alle Tische einzulesen.
                if (mTables == null)
                {
                    mTables = new List<PosTable>();
                    using (var tableTA = TableAdapters.PosTableTableAdapter)
                    {
                        var tables = tableTA.GetDataByRoomId(Id);
                        // The empty filter selects every row, and the sort puts the widest tables
                        // first in the list.
                        foreach (STPOSTABLERow x in tables.Select("", "width desc"))
                        {
                            var tableItem = new PosTable(ConnectedUser, x);
                            mTables.Add(tableItem);
                        }
                    }
                }
                return mTables;
            }
            // Assigning null makes the next read load the tables from the database again.
            set => mTables = value;
        }

        public void RefreshTableItems()
        {
            // Hilfsfunktion, um nur die Tische (Artikel auf den Tischen) einzulesen.
            var itemData = new STPOSTABLEITEMDataTable();
            using (var connection = ConnectedUser.GetConnection())
            {
                // A single query fetches the items for every table in the room.
                DLPosTableItems.FillByRoom(connection, itemData, Id);
            }
            
            // 2) Vorbereitung: Items gruppiert nach table_id in ein Dictionary legen
            var itemsByTable = itemData.Rows
                .Cast<STPOSTABLEITEMRow>()
                .GroupBy(r => r.table_id)
                .ToDictionary(g => g.Key, g => g.ToList());

            // 3) Schnelles Durchlaufen der vorhandenen PosTables und Nachladen der Items
            foreach (var table in Tables)
            {
                // Clone copies only the schema, so a table with no items gets an empty table
                // instead of keeping its old items.
                var items = (STPOSTABLEITEMDataTable)itemData.Clone();
                if (itemsByTable.TryGetValue(table.Id, out var rows))
                {
                    foreach (var row in rows)
                    {
                        // ImportRow copies the row's values and state into this table's own copy.
                        items.ImportRow(row);
                    }
                }
                table.SetItems(items);
            }
        }

        public byte[] BackgroundBytes
        {
            get => mRow.IsbackgroundNull() ? null : mRow.background;
            set => mRow.background = value;
        }

        public static int ImageMaxSize = 1024;
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                if (mRow.IsbackgroundNull()) return null;
                // The stream is left open for the bitmap's lifetime; on reading, the stored bytes
                // must hold a readable image.
                var ms = new MemoryStream(mRow.background);
                return new System.Drawing.Bitmap(ms);
            }
            set
            {
                if (value == null)
                {
                    mRow.background = null;
                }
                else
                {
                    using var ms = new MemoryStream();
                    // Any image is stored as JPEG bytes, whatever format it came in.
                    value.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    mRow.background = ms.ToArray();
                }
            }
        }
    }

    public class PosRooms : BaseEntities<PosRoom>
    {
        private STPOSROOMDataTable mData;

        protected override string TitleKey => "lblBarRooms";
        protected override string SubtitleKey => "lblAddEditBarRooms";

        public override DataTable GetData(bool aWithBlank = false)
        {
            return mData;
        }
        public override bool Contains(int aId)
        {
            // Checks the loaded table by primary key, not Items.
            return mData.FindByroom_id(aId) != null;
        }

        public PosRooms(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            mData = new STPOSROOMDataTable();
            using (var ta = TableAdapters.PosRoomTableAdapter)
            {
                ta.Fill(mData);
                // Items is rebuilt from the newly filled table.
                ResetList();
            }
        }

        public string GetFloorChangeKey()
        {
            using (var connection = ConnectedUser.GetConnection())
            {
                return DLPosTableItems.GetFloorChangeKey(connection);
            }
            
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STPOSROOMRow row in mData.Rows)
                {
                    // Rows marked deleted but not yet saved are left out of Items.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new PosRoom(ConnectedUser, row));
                    }
                }
            }
        }

        public override PosRoom AddNew()
        {
            var newRow = mData.NewSTPOSROOMRow();
            // A new room starts 200 by 200 with owner id 0 and an empty name.
            newRow.room_name = string.Empty;
            newRow.width = 200;
            newRow.length = 200;
            newRow.owner_id = 0;
            mData.Rows.Add(newRow);

            var newRec = new PosRoom(ConnectedUser, newRow);
            lock (Lock)
            {
                Items.Add(newRec);
            }

            return newRec;
        }

        public override bool Delete(int aId)
        {
            // Room 1 can't be removed through the collection, so the call gives false.
            if (aId == 1) return false;
            var row = mData.FindByroom_id(aId);
            if (row == null) return false;
            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            row.Delete();
            return true;
        }

        public override void Update()
        {
            using (var ta = TableAdapters.PosRoomTableAdapter)
            {
                // Sends all adds, edits and deletes in one call, and Items is not rebuilt
                // afterwards.
                ta.Update(mData);
            }
        }

    }
}
