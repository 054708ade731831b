/*
 * Wraps tag rows in Tag objects and keeps a Tags collection of them over one in-memory tag table.
 * A single Tag writes or deletes its own row directly through the tag adapter. The collection
 * instead marks rows as added or deleted in the table and saves them all in Update. ReList
 * rebuilds Items from the table whenever rows change and skips rows marked deleted; Refresh
 * reloads everything from the database.
 */
using System;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Tag : BaseEntity, IEntity
    {
        private readonly STTAGRow mRow;

        public int Id { get { return mRow.tag_id; } }

        public Tag(ConnectedUser aConnectedUser, STTAGRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }
        /// <summary>
        /// Loads one tag by id and throws BLException with TagIdNotFound unless exactly one row
        /// comes back.
        /// </summary>
        public Tag(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (STTAGTableAdapter adapter = TableAdapters.TagTableAdapter)
            {
                STTAGDataTable data = adapter.GetDataById(aId);
                if (data.Rows.Count != 1)
                    throw new BLException(ReturnCodes.TagIdNotFound);
                mRow = (STTAGRow)data.Rows[0];
            }
        }

        [Translatable(TranslationType.TagDescription)]
        public override string Description
        {
            get { return mRow.tag_name; }
            // Names pass through Truncate with a limit of 50 before they are stored in the row.
            set { mRow.tag_name = BusinessObject.Truncate(value, 50); }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STTAGTableAdapter adapter = TableAdapters.TagTableAdapter)
            {
                // Writes only this tag's row, whatever its row state.
                adapter.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            // A tag still counted by CountUsage is kept and false is returned; otherwise the row
            // is deleted in the database at once by id, not in any loaded table.
            if (IsInUse())
                return false;
            using (STTAGTableAdapter adapter = TableAdapters.TagTableAdapter)
            {
                adapter.Delete(Id);
                return true;
            }
        }

        public override bool IsInUse()
        {
            using (var db = ConnectedUser.GetConnection())
            {
                var count = DataLayer.DLTags.CountUsage(db, Id);
                return count > 0;
            }
        }
    }
    public class Tags : BaseEntities<Tag>
    {
        private STTAGDataTable _data;

        protected override string TitleKey => "lbltags";

        protected override string SubtitleKey => "lblAddEditTags";

        public override bool HasOwnerId => false;

        public Tags(ConnectedUser connectedUser)
            : base(connectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            _data = new STTAGDataTable();
            using (STTAGTableAdapter adapter = TableAdapters.TagTableAdapter)
            {
                adapter.Fill(_data);
                ReList();
            }
        }
        /// <summary>
        /// Returns null for a null, empty or whitespace name; otherwise returns the first tag whose
        /// Description matches ignoring case, so "Red" finds "RED".
        /// </summary>
        public Tag FindByDescription(string aName)
        {
            if (string.IsNullOrWhiteSpace(aName))
                return null;
            lock (Lock)
            {
                return Items.FirstOrDefault(x => string.Equals(x.Description, aName, StringComparison.OrdinalIgnoreCase));
            }
        }
        public override DataTable GetData(bool aWithBlank = false)
        {
            if (!aWithBlank)
                return _data;
            STTAGDataTable data = (STTAGDataTable)_data.Copy();
            STTAGRow row = data.NewSTTAGRow();
            row.tag_id = 0;
            row.tag_name = string.Empty;
            data.Rows.InsertAt(row, 0);
            return data;
        }
        public override Tag AddNew()
        {
            STTAGRow row = _data.NewSTTAGRow();
            row.tag_name = string.Empty;
            _data.Rows.Add(row);
            Tag tag = new Tag(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(tag);
            }
            return tag;
        }
        /// <summary>
        /// Unlike Tag.Delete, this only marks the row deleted and rebuilds Items; the database row
        /// goes away when Update runs. Returns false if the tag is not found, is in use, or has no
        /// row in _data.
        /// </summary>
        public override bool Delete(int aId)
        {
            var tag = FindById(aId);
            if (tag == null)
                return false;
            if (tag.IsInUse())
                return false;
            STTAGRow row = _data.FindBytag_id(aId);
            if (row == null)
                return false;
            row.Delete();
            ReList();
            return true;
        }
        public override void Update()
        {
            using (STTAGTableAdapter adapter = TableAdapters.TagTableAdapter)
            {
                adapter.Update(_data);
                // Reloads after saving so that Items reflects the stored rows.
                Refresh();
            }
        }
        private void ReList()
        {
            lock (Lock)
            {
                Items.Clear();
                // With no table loaded, the list is left empty.
                if (_data == null)
                    return;
                foreach (STTAGRow row in _data.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Tag(ConnectedUser, row));
                    }
                }
            }
        }
    }
}
