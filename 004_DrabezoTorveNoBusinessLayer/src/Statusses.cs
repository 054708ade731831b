/*
 * Keeps an in-memory copy of the status table and a matching list of Status objects, both loaded
 * by Refresh at construction. AddNew and Delete change the table and the list together, but
 * nothing reaches the database until Update. Update first removes subscription links for deleted
 * statuses, then saves the table and reloads everything. The list is read and changed only under
 * Lock; the table itself is not locked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Statusses : BaseEntities<Status>
    {
        /// <summary>
        /// Replaced on each Refresh, so any added or deleted rows not yet saved are dropped by a
        /// refresh.
        /// </summary>
        private DataLayer.DLMember.STSTATUSDataTable _data;

        protected override string TitleKey => "lblstatuses";
        protected override string SubtitleKey => "lblAddEditStatuses";
        public override bool HasOwnerId => false;
        public override bool HasActive => true;

        /// <summary>
        /// Returns a snapshot copy, so callers can enumerate it without holding Lock; with
        /// withBlank the first entry is an empty Status built without a row.
        /// </summary>
        public List<Status> GetList(bool withBlank = false)
        {
            var list = new List<Status>();
            if (withBlank)
            {
                list.Add(new Status(ConnectedUser));
            }

            lock (Lock)
            {
                list.AddRange(Items);
            }

            return list;
        }

        public Statusses(ConnectedUser connectedUser)
            : base(connectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            _data = new DataLayer.DLMember.STSTATUSDataTable();
            using (var ta = TableAdapters.StatusTableAdapter)
            {
                ta.Fill(_data);
                lock (Lock)
                {
                    Items.Clear();
                    foreach (DataLayer.DLMember.STSTATUSRow row in _data.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                        {
                            Items.Add(new Status(ConnectedUser, row));
                        }
                    }
                }
            }
        }

        public override DataTable GetData(bool withBlank = false)
        {
            if (!withBlank)
            {
                // Returns the cached table itself, so a caller's edits become pending changes that
                // Update will save.
                return _data;
            }

            // The blank row goes into a copy so the cached table never holds a row that Update
            // would insert.
            var copy = (DataLayer.DLMember.STSTATUSDataTable)_data.Copy();
            var blank = copy.NewSTSTATUSRow();
            blank.status_id = 0;
            blank.status_name = string.Empty;
            blank.owner_id = 0;
            blank.active = true;
            copy.Rows.InsertAt(blank, 0);
            return copy;
        }

        /// <summary>
        /// Matches ignoring case; a null or empty name returns null instead of matching a blank
        /// Status.
        /// </summary>
        public Status FindByDescription(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            lock (Lock)
            {
                return Items.FirstOrDefault(s => string.Equals(s.Description, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        public override Status AddNew()
        {
            // The row exists only in memory until the next Update stores it.
            var row = _data.NewSTSTATUSRow();
            row.status_name = string.Empty;
            row.owner_id = 0;
            row.active = true;
            _data.Rows.Add(row);
            var item = new Status(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(item);
            }

            return item;
        }

        public override bool Delete(int id)
        {
            var item = FindById(id);
            if (item == null)
            {
                return false;
            }

            // A status in use is neither marked deleted nor removed, and the call returns false.
            if (item.IsInUse())
            {
                return false;
            }

            var row = _data.FindBystatus_id(id);
            row?.Delete();
            lock (Lock)
            {
                Items.Remove(item);
            }

            return true;
        }

        public override void Update()
        {
            foreach (DataLayer.DLMember.STSTATUSRow row in _data.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    continue;
                }

                // A deleted row throws when its current values are read, so the id comes from the
                // Original version.
                var id = Convert.ToInt32(row["status_id", DataRowVersion.Original]);
                using (var connection = ConnectedUser.GetConnection())
                {
                    // Linked subscription rows are removed before the status deletes are sent,
                    // opening one connection per deleted row.
                    DLSubscriptionStatuses.DeleteByStatusId(connection, id);
                }
            }

            using (var ta = TableAdapters.StatusTableAdapter)
            {
                ta.Update(_data);
                // Reloading replaces both _data and Items from the database after the save.
                Refresh();
            }
        }
    }
}
