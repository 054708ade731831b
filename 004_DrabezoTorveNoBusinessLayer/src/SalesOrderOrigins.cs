/*
 * Keeps all sales order origins in one typed table loaded from the database, and mirrors its
 * non-deleted rows as SalesOrderOrigin items in Items, guarded by Lock. Refresh reloads the table
 * and rebuilds the list. AddNew and Delete change only the in-memory table and list; nothing
 * reaches the database until Update writes the whole table and rebuilds the list. FindById,
 * GetDefault and GetOnline each build a new wrapper over the stored row every time they are
 * called.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderOrigins : BaseEntities<SalesOrderOrigin>
    {
        private STSALESORDERORIGINDataTable _data;

        public override bool Contains(int aId)
        {
            // Checks the loaded table by primary key, not the database.
            return _data.FindByorigin_id(aId) != null;
        }

        /// <summary>
        /// Return all the SalesOrderOrigin's
        /// </summary>
        public List<SalesOrderOrigin> List
        {
            get
            {
                lock (Lock)
                {
                    // The list is copied under Lock, so later changes to Items do not alter the
                    // copy the caller holds.
                    return (from _SalesOrderOrigin in Items select _SalesOrderOrigin).ToList();
                }
            }
        }

        public SalesOrderOrigins(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            using (STSALESORDERORIGINTableAdapter adapter = this.TableAdapters.SalesOrderOriginTableAdapter)
            {
                _data = adapter.GetData();
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (DLPos.STSALESORDERORIGINRow row in _data)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new SalesOrderOrigin(ConnectedUser, row));
                    }
                }
            }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            if (aWithBlank)
            {
                // The blank row goes into a copy, so the cached table stays unchanged. The blank
                // has id 0 and an empty name, and it is inserted at position 0, ahead of the real
                // origins.
                var data = (STSALESORDERORIGINDataTable)_data.Copy();
                DLPos.STSALESORDERORIGINRow new_salesorder = data.NewSTSALESORDERORIGINRow();
                new_salesorder.origin_name = string.Empty;
                new_salesorder.active = true;
                new_salesorder.origin_id = 0;
                new_salesorder.is_default = false;
                new_salesorder.is_online = false;
                data.Rows.InsertAt(new_salesorder, 0);

                return data;
            }

            // Without a blank, the cached table itself is returned, not a copy.
            return _data;
        }

        public override SalesOrderOrigin FindById(int aId)
        {
            if (Contains(aId))
                return new SalesOrderOrigin(ConnectedUser, _data.FindByorigin_id(aId));
            return null;
        }

        /// <summary>
        /// Returns false for an id not in the table. A found row is removed from Items and then
        /// deleted in the table. DataRow.Delete drops a row still in the Added state outright and
        /// marks any other row Deleted until Update sends the delete.
        /// </summary>
        public override bool Delete(int aId)
        {
            //Validate for deleting
            var vData = _data.FindByorigin_id(aId);
            if (vData == null)
                return false;

            var vTemp = new SalesOrderOrigin(ConnectedUser, vData);
            if (aId > 0 && vTemp.IsInUse)
                return false;

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            vData.Delete();
            return true;
        }

        public override void Update()
        {
            using (STSALESORDERORIGINTableAdapter adapter = this.TableAdapters.SalesOrderOriginTableAdapter)
            {
                adapter.Update(_data);
                ResetList();
            }
        }

        public override SalesOrderOrigin AddNew()
        {
            // The new row gets an empty name, is active and has the default and online flags off.
            // It is added to both the table and the list, and it reaches the database only at the
            // next Update.
            DLPos.STSALESORDERORIGINRow new_row = _data.NewSTSALESORDERORIGINRow();
            new_row.origin_name = string.Empty;
            new_row.active = true;
            new_row.is_default = false;
            new_row.is_online = false;
            _data.Rows.Add(new_row);

            SalesOrderOrigin aReturn = new SalesOrderOrigin(ConnectedUser, new_row);
            lock (Lock)
            {
                Items.Add(aReturn);
            }

            return aReturn;

        }

        /// <summary>
        /// Returns the first non-deleted origin that has is_default set, or null when none has it.
        /// SalesOrderFactory.Add falls back to this origin when no origin is given.
        /// </summary>
        public SalesOrderOrigin GetDefault
        {
            get
            {
                foreach (DLPos.STSALESORDERORIGINRow row in _data)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        if (row.is_default)
                        {
                            return new SalesOrderOrigin(ConnectedUser, row);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The same search as GetDefault, but for the is_online flag.
        /// </summary>
        public SalesOrderOrigin GetOnline
        {
            get
            {
                foreach (DLPos.STSALESORDERORIGINRow row in _data)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        if (row.is_online)
                        {
                            return new SalesOrderOrigin(ConnectedUser, row);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// A null origin or a colour of 0 gives a fixed grey of 186, 186, 186. Any other stored
        /// value is read as a 32-bit ARGB number, so its top byte is the alpha.
        /// </summary>
        public static System.Drawing.Color GetColor(SalesOrderOrigin? salesOrderOrigin)
        {
            if (salesOrderOrigin != null)
            {
                if (salesOrderOrigin.Color != 0)
                {
                    return System.Drawing.Color.FromArgb(salesOrderOrigin.Color);
                }
            }

            return System.Drawing.Color.FromArgb(186, 186, 186);
        }
    }
}
