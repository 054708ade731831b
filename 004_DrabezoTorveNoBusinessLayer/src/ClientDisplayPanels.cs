/*
 * Holds every client display panel row in a typed DataTable, alongside ClientDisplayPanel wrappers
 * that share those same row objects. Edits made through a wrapper land in this table, so a single
 * Update call here saves them with any additions and deletions. Refresh reloads from the database
 * and replaces table and list together under Lock. GetByDisplayId picks the panels of one display
 * out of the full set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientDisplayPanels : BaseEntities<ClientDisplayPanel>
    {
        private STCLIENTDISPLAYPANELDataTable _data;
        /// <summary>
        /// Display id stamped onto rows from AddNew; it is 0 when the one-argument constructor is
        /// used.
        /// </summary>
        private readonly int _displayId;

        public ClientDisplayPanels(ConnectedUser aConnectedUser) : this(aConnectedUser, 0)
        {
        }

        public ClientDisplayPanels(ConnectedUser aConnectedUser, int aDisplayId) : base(aConnectedUser)
        {
            _displayId = aDisplayId;
            // ReSharper disable once VirtualMemberCallInConstructor
            Refresh();
        }

        public override void Refresh()
        {
            var data = new STCLIENTDISPLAYPANELDataTable();
            using (var TA = TableAdapters.ClientDisplayPanelTableAdapter)
            {
                TA.Fill(data);
                // Rows already marked deleted are left out of the wrapper list, and the new table
                // and list are swapped in as a pair.
                var items = data.Rows.Cast<STCLIENTDISPLAYPANELRow>().Where(r => r.RowState != System.Data.DataRowState.Deleted).Select(r => new ClientDisplayPanel(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = data;
                    Items = items;
                }
            }
        }

        public override System.Data.DataTable GetData(bool aWithBlank = false)
        {
            return _data;
        }

        public override ClientDisplayPanel AddNew()
        {
            var row = _data.NewSTCLIENTDISPLAYPANELRow();
            // The panel row has no contact or link columns to null, only the picture hash.
            row.display_id = _displayId;
            row.title = string.Empty;
            row.description = string.Empty;
            row.long_description = string.Empty;
            row.Setpicture_hashNull();
            _data.Rows.Add(row);
            var obj = new ClientDisplayPanel(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(obj);
            }
            return obj;
        }

        public override void Update()
        {
            using (var TA = TableAdapters.ClientDisplayPanelTableAdapter)
            {
                TA.Update(_data);
            }
        }

        public override bool Delete(int aId)
        {
            var row = _data.FindBypanel_id(aId);
            if (row == null)
                return false;
            ClientDisplayPanel obj;
            lock (Lock)
            {
                obj = Items.FirstOrDefault(p => p.Id == aId);
            }
            // Marks the row deleted, or drops it if it was added and never saved; the delete
            // reaches the database on the next Update.
            row.Delete();
            if (obj != null)
            {
                lock (Lock)
                {
                    Items.Remove(obj);
                }
            }
            return true;
        }

        public List<ClientDisplayPanel> GetByDisplayId(int aDisplayId)
        {
            // Filters the loaded list into a new copy under the lock; it does not query the
            // database.
            lock (Lock)
                return Items.Where(x => x.DisplayId.Equals(aDisplayId)).ToList();
        }
    }
}
