/*
 * Keeps an in-memory copy of the whole help-item table as a typed DataTable, plus a list of
 * wrapper objects over its rows, and swaps both together under Lock. AddNew and Delete change only
 * that table and list. Nothing reaches the database until Update() sends the pending changes
 * through the table adapter. The display id given at construction is written only into rows made
 * by AddNew. Refresh loads every row whatever that id is, so callers filter with GetByDisplayId.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientDisplayHelpItems : BaseEntities<ClientDisplayHelpItem>
    {
        private STCLIENTDISPLAYHELPITEMDataTable _data;
        /// <summary>
        /// Display id written into rows made by AddNew; it is 0 when the one-argument constructor
        /// is used.
        /// </summary>
        private readonly int _displayId;

        public ClientDisplayHelpItems(ConnectedUser aConnectedUser) : this(aConnectedUser, 0)
        {
        }

        public ClientDisplayHelpItems(ConnectedUser aConnectedUser, int aDisplayId) : base(aConnectedUser)
        {
            _displayId = aDisplayId;
            // ReSharper disable once VirtualMemberCallInConstructor
            Refresh();
        }

        public override void Refresh()
        {
            // The fresh table and its wrappers are built outside the lock, then swapped in
            // together, so readers never see the table updated without the list or the reverse.
            var data = new STCLIENTDISPLAYHELPITEMDataTable();
            using (var TA = TableAdapters.ClientDisplayHelpItemTableAdapter)
            {
                TA.Fill(data);
                var items = data.Rows.Cast<STCLIENTDISPLAYHELPITEMRow>().Where(r => r.RowState != System.Data.DataRowState.Deleted).Select(r => new ClientDisplayHelpItem(ConnectedUser, r)).ToList();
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

        public override ClientDisplayHelpItem AddNew()
        {
            var row = _data.NewSTCLIENTDISPLAYHELPITEMRow();
            // Required text columns get empty strings and optional columns explicit nulls, so the
            // new row can be inserted on Update before any property is set.
            row.display_id = _displayId;
            row.title = string.Empty;
            row.description = string.Empty;
            row.long_description = string.Empty;
            row.Setpicture_hashNull();
            row.Setphone_numberNull();
            row.SetemailNull();
            row.SeturlNull();
            row.Seturl_labelNull();
            _data.Rows.Add(row);
            var obj = new ClientDisplayHelpItem(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(obj);
            }
            return obj;
        }

        public override void Update()
        {
            using (var TA = TableAdapters.ClientDisplayHelpItemTableAdapter)
            {
                TA.Update(_data);
            }
        }

        public override bool Delete(int aId)
        {
            var row = _data.FindByhelp_item_id(aId);
            if (row == null)
                return false;
            ClientDisplayHelpItem obj;
            lock (Lock)
            {
                obj = Items.FirstOrDefault(p => p.Id == aId);
            }
            // This only marks the row deleted, or drops it outright if it was added and never
            // saved; the database delete happens on the next Update.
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

        public List<ClientDisplayHelpItem> GetByDisplayId(int aDisplayId)
        {
            lock (Lock)
                return Items.Where(x => x.DisplayId.Equals(aDisplayId)).ToList();
        }
    }
}
