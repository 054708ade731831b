/*
 * Loads the whole panel-item table into a typed DataTable and a matching list of
 * ClientDisplayPanelItem wrappers, and replaces both together under Lock on each Refresh. AddNew
 * and Delete change only that table and list. Update sends all pending inserts, edits and deletes
 * to the database in one adapter call. GetByPanelId filters the loaded list, and that is how a
 * panel gets its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientDisplayPanelItems : BaseEntities<ClientDisplayPanelItem>
    {
        private STCLIENTDISPLAYPANELITEMDataTable _data;
        /// <summary>
        /// Panel id given to rows created by AddNew; it is 0 with the one-argument constructor and
        /// does not limit what Refresh loads.
        /// </summary>
        private readonly int _panelId;

        public ClientDisplayPanelItems(ConnectedUser aConnectedUser) : this(aConnectedUser, 0)
        {
        }

        public ClientDisplayPanelItems(ConnectedUser aConnectedUser, int aPanelId) : base(aConnectedUser)
        {
            _panelId = aPanelId;
            // ReSharper disable once VirtualMemberCallInConstructor
            Refresh();
        }

        public override void Refresh()
        {
            var data = new STCLIENTDISPLAYPANELITEMDataTable();
            using (var TA = TableAdapters.ClientDisplayPanelItemTableAdapter)
            {
                TA.Fill(data);
                // The table and wrappers are built outside the lock; only the swap is locked, so
                // readers see both old or both new.
                var items = data.Rows.Cast<STCLIENTDISPLAYPANELITEMRow>().Where(r => r.RowState != System.Data.DataRowState.Deleted).Select(r => new ClientDisplayPanelItem(ConnectedUser, r)).ToList();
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

        public override ClientDisplayPanelItem AddNew()
        {
            var row = _data.NewSTCLIENTDISPLAYPANELITEMRow();
            // Text columns start empty and optional ones null, so the row is valid for insertion
            // on Update.
            row.panel_id = _panelId;
            row.title = string.Empty;
            row.description = string.Empty;
            row.long_description = string.Empty;
            row.Setpicture_hashNull();
            row.Setphone_numberNull();
            row.SetemailNull();
            row.SeturlNull();
            row.Seturl_labelNull();
            _data.Rows.Add(row);
            var obj = new ClientDisplayPanelItem(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(obj);
            }
            return obj;
        }

        public override void Update()
        {
            using (var TA = TableAdapters.ClientDisplayPanelItemTableAdapter)
            {
                TA.Update(_data);
            }
        }

        public override bool Delete(int aId)
        {
            var row = _data.FindBypanel_item_id(aId);
            if (row == null)
                return false;
            ClientDisplayPanelItem obj;
            lock (Lock)
            {
                obj = Items.FirstOrDefault(p => p.Id == aId);
            }
            // Marks the row deleted, or removes it if it was never saved; the database sees the
            // delete only on Update.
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

        public List<ClientDisplayPanelItem> GetByPanelId(int aPanelId)
        {
            // Returns a new list copied under the lock, so callers can enumerate it while others
            // change Items.
            lock (Lock)
                return Items.Where(x => x.PanelId.Equals(aPanelId)).ToList();
        }
    }
}
