/*
 * Loads the room table for one filter chosen at construction, keeps it as a typed table plus a
 * list of Room objects, and edits both in memory until Update writes them back. Refresh picks a
 * fill query from the owner id, calendar group id and set id, then swaps the new table and list in
 * together under Lock. AddNew and Delete change the table and the list at once. Update first
 * removes activity links of deleted rooms, then saves the table, clears the user's Rooms property
 * and reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Rooms : BaseEntities<Room>
    {
        private STROOMDataTable _data;
        private readonly string _setId;
        private readonly int _ownerId;

        public override bool HasOwnerId => true;

        protected override string TitleKey => "lblRooms";
        protected override string SubtitleKey => "lbladdeditlocations";

        /// <summary>
        /// A value of -2 makes Refresh return without loading; every constructor assigns a group
        /// before calling Refresh, so it only stays -2 if a caller passes -2.
        /// </summary>
        public int CalendarGroupId = -2;
        public Rooms(ConnectedUser connectedUser)
            : base(connectedUser)
        {
            CalendarGroupId = -1;
            Refresh();
        }
        /// <summary>
        /// In Refresh an ownerId above zero takes priority over calendarGroupId, so Rooms(user, 5,
        /// 7) loads by owner 7 and ignores group 5.
        /// </summary>
        public Rooms(ConnectedUser connectedUser, int calendarGroupId, int ownerId = 0)
            : base(connectedUser)
        {
            CalendarGroupId = calendarGroupId;
            _ownerId = ownerId;
            Refresh();
        }

        public Rooms(ConnectedUser connectedUser, int calendarGroupId, string setId)
            : base(connectedUser)
        {
            CalendarGroupId = calendarGroupId;
            _setId = setId;
            Refresh();
        }

        public Rooms(ConnectedUser connectedUser, string setId)
            : base(connectedUser)
        {
            _setId = setId;
            CalendarGroupId = 0;
            Refresh();
        }
        public override void Refresh()
        {
            if (CalendarGroupId == -2)
                return;
            var data = new STROOMDataTable();
            using (var adapter = TableAdapters.RoomTableAdapter)
            {
                // Branches are checked in this order: owner id above zero, group -1, set id with a
                // positive group, set id alone, and otherwise the group id, which also covers
                // group 0 without a set id.
                if (_ownerId > 0)
                    adapter.FillByOwnerId(data, _ownerId);
                else if (CalendarGroupId == -1)
                    adapter.FillByFrom1(data);
                else if (!string.IsNullOrEmpty(_setId) && CalendarGroupId > 0)
                    adapter.FillByCalGroupIdSetId(data, CalendarGroupId, _setId);
                else if (!string.IsNullOrEmpty(_setId))
                    adapter.FillBySetId(data, _setId);
                else
                    adapter.FillByCalGroupId(data, CalendarGroupId);
                // Rows become Room objects before the lock is taken, so the lock only guards the
                // paired swap of table and list.
                var list = data.Rows.Cast<STROOMRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => new Room(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = data;
                    Items = list;
                }
            }
        }
        public override DataTable GetData(bool aWithBlank = false)
        {
            if (!aWithBlank)
                return _data;
            // The copy keeps the blank row out of _data; the blank row has id 0, an empty name and
            // owner 0, and is inserted at index 0.
            var data = (STROOMDataTable)_data.Copy();
            STROOMRow row = data.NewSTROOMRow();
            row.room_id = 0;
            row.room_name = string.Empty;
            row.owner_id = 0;
            data.Rows.InsertAt(row, 0);
            return data;
        }
        public override Room AddNew()
        {
            // The new row stays in Added state in _data and reaches the database only when Update
            // runs.
            STROOMRow row = _data.NewSTROOMRow();
            row.room_name = string.Empty;
            row.owner_id = 0;
            _data.Rows.Add(row);
            Room room = new Room(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(room);
            }
            return room;
        }
        public override bool Delete(int id)
        {
            STROOMRow row = _data.FindByroom_id(id);
            if (row == null)
                return false;
            // Rows added since the last load are not stored yet, so links are checked only for
            // stored rooms; a stored room that is in a calendar group or has calendar items is
            // kept, and false is returned.
            if (row.RowState != DataRowState.Added)
            {
                using (STCALENDARGROUPROOMTableAdapter adapter = TableAdapters.CalendarGroupRoomTableAdapter)
                {
                    if (adapter.GetDataByRoomId(id).Rows.Count > 0)
                        return false;
                    if (Room.HasCalendarItems(ConnectedUser, id))
                        return false;
                }
            }
            Room room;
            lock (Lock)
            {
                room = Items.FirstOrDefault(r => r.Id == id);
            }
            // Calling Delete on an Added row removes it from the table outright; on a stored row
            // it marks the row Deleted for Update.
            row.Delete();
            if (room != null)
            {
                lock (Lock)
                {
                    Items.Remove(room);
                }
            }
            return true;
        }
        public override void Update()
        {
            foreach (var row in _data)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    // A deleted row's current values cannot be read, so the id comes from the
                    // Original version.
                    int id = Convert.ToInt32(row["room_id", DataRowVersion.Original]);
                    using (var db = ConnectedUser.GetConnection())
                    {
                        // Activity-room rows for each deleted room are removed before
                        // adapter.Update deletes the room row itself.
                        DataLayer.DLActivityRooms.DeleteByRoom(db, id);
                    }
                }
            }
            using (var adapter = TableAdapters.RoomTableAdapter)
            {
                adapter.Update(_data);
                ConnectedUser.Rooms = null;
                Refresh();
            }
        }
    }
}
