/*
 * Keeps club opening-hour rows in a cached table with one ClubAccess per row, loaded either in
 * full or for a single club. Edits, additions and deletions stay pending in the table until Update
 * writes them and reloads everything, which replaces Items. The table and the wrapper list are
 * swapped together under the shared lock, so readers always see a matching pair.
 */
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClubAccesses : BaseEntities<ClubAccess>
    {
        private STCLUBACCESSDataTable _data;
        protected override string TitleKey
        {
            get { return "lblOpeningHours"; }
        }

        protected override string SubtitleKey
        {
            get { return "msgOpeningHoursDescription"; }
        }

        public ClubAccesses(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public ClubAccesses(ConnectedUser aConnectedUser, ref STCLUBACCESSDataTable data) : base(aConnectedUser)
        {
            _data = data;
            Items = data.Cast<STCLUBACCESSRow>().Select(row => new ClubAccess(aConnectedUser, row)).ToList();
        }

        /// <summary>
        /// Loads only the given club's rows; a later Update calls the parameterless Refresh, which
        /// loads every club again.
        /// </summary>
        public void Refresh(int aClubId)
        {
            var data = new STCLUBACCESSDataTable();
            using (var adapter = new STCLUBACCESSTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.FillClubAccessId(data, aClubId);
                var items = data.Cast<STCLUBACCESSRow>().Select(r => new ClubAccess(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = data;
                    Items = items;
                }
            }
        }

        public override void Refresh()
        {
            var data = new STCLUBACCESSDataTable();
            using (var adapter = new STCLUBACCESSTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Fill(data);
                var items = data.Cast<STCLUBACCESSRow>().Select(r => new ClubAccess(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = data;
                    Items = items;
                }
            }
        }

        public override System.Data.DataTable GetData(bool aWithBlank)
        {
            if (aWithBlank)
            {
                // The copy keeps the cached table unchanged, and the blank default row goes first.
                var data = (STCLUBACCESSDataTable)_data.Copy();
                var newRow = data.NewSTCLUBACCESSRow();
                InitDefaults(newRow);
                data.Rows.InsertAt(newRow, 0);
                return data;
            }
            return _data;
        }

        private static void InitDefaults(STCLUBACCESSRow r)
        {
            r.day_of_week = 0;
            r.owner_id = 0;
        }

        public override bool Delete(int id)
        {
            var row = _data.FindByclub_access_id(id);
            if (row == null) return false;
            lock (Lock)
            {
                var item = Items.FirstOrDefault(i => i.Id == id);
                if (item != null) Items.Remove(item);
            }
            // Only marks the row deleted; the database row is removed on Update.
            row.Delete();
            return true;
        }

        public override void Update()
        {
            using (var adapter = new STCLUBACCESSTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Update(_data);
                Refresh();
            }
        }

        /// <summary>
        /// Ids are assigned here: one above the highest id among stored rows not deleted locally
        /// and cached rows not deleted. For example, stored ids up to 7 plus an unsaved row 8 give
        /// 9, and with no rows anywhere the first id is 1.
        /// </summary>
        public override ClubAccess AddNew()
        {
            var row = _data.NewSTCLUBACCESSRow();
            InitDefaults(row);

            // A deleted row's current values cannot be read, so its id is taken from the original
            // version. Skipping those ids among the stored rows lets a pending delete free its id.
            var newId = 0;
            // Other clubs' rows may not be loaded, so the stored ids are read as well.
            var deletedIds = _data.Rows.Cast<STCLUBACCESSRow>()
                .Where(r => r.RowState == DataRowState.Deleted)
                .Select(r => (int)r["club_access_id", DataRowVersion.Original]).ToList();
            var stored = new STCLUBACCESSDataTable();
            using (var adapter = new STCLUBACCESSTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Fill(stored);
            }
            foreach (var r in stored.Rows.Cast<STCLUBACCESSRow>())
            {
                if (!deletedIds.Contains(r.club_access_id) && r.club_access_id > newId)
                    newId = r.club_access_id;
            }
            // Unsaved rows count too, so two additions before an Update get different ids.
            foreach (var r in _data.Rows.Cast<STCLUBACCESSRow>())
            {
                if (r.RowState != System.Data.DataRowState.Deleted && r.club_access_id > newId)
                    newId = r.club_access_id;
            }
            row.club_access_id = newId + 1;

            _data.Rows.Add(row);
            var item = new ClubAccess(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(item);
            }
            return item;
        }
    }
}
