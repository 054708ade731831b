/*
 * Keeps the whole STMATERIAL table in memory, together with Items, a list of Material objects
 * built from its rows and sorted by description. Refresh reloads the table through the adapter and
 * rebuilds the list. AddNew and Delete change only the in-memory table until Update sends the
 * pending changes through the adapter and reloads. Lookups search the table by primary key.
 */
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Materials : BaseEntities<Material>
    {
        #region Fields

        /// <summary>
        /// Filled by Refresh in the constructor and replaced on each Refresh, so the table never
        /// carries over between reloads.
        /// </summary>
        private STMATERIALDataTable _data;

        #endregion Fields

        #region Implementation BaseOptions<Material>

        protected override string TitleKey { get { return "lblmaterial"; } }
        protected override string SubtitleKey { get { return "lblAddEditMaterials"; } }

        public Materials(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            Refresh();
        }
        public override bool Contains(int aId)
        {
            return _data.FindBymaterial_id(aId) != null;
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            return _data;
        }

        public override void Refresh()
        {
            using (STMATERIALTableAdapter tableAdapter = TableAdapters.MaterialTableAdapter)
            {
                _data = tableAdapter.GetData();
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                // Rebuilds Items under Lock from all rows ordered by description, leaving out rows
                // marked for deletion so that pending deletes disappear before Update.
                foreach (STMATERIALRow row in _data.Select("", "description"))
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Material(ConnectedUser, row));
                    }
                }
            }
        }

        public override Material FindById(int aId)
        {
            var row = _data.FindBymaterial_id(aId);
            // Builds a new Material on each call, so two lookups return different objects sharing
            // the same row.
            return row == null ? null : new Material(ConnectedUser, row);
        }

        public override Material AddNew()
        {
            // The defaults are set before the row joins the table, because ResetList wraps it at
            // once.
            STMATERIALRow row = _data.NewSTMATERIALRow();
            row.description = string.Empty;
            row.active = true;
            row.note = string.Empty;
            _data.Rows.Add(row);
            ResetList();
            return new Material(ConnectedUser, row);
        }

        public override bool Delete(int aId)
        {
            // An unknown id is ignored; DataRow.Delete only marks a saved row, while an added row
            // that was never saved is removed outright.
            _data.FindBymaterial_id(aId)?.Delete();
            ResetList();
            return true;
        }

        public override void Update()
        {
            using (STMATERIALTableAdapter tableAdapter = TableAdapters.MaterialTableAdapter)
            {
                // Sends added, changed and deleted rows to the database, then reloads so that
                // Items reflects the stored values.
                tableAdapter.Update(_data);
                Refresh();
            }
        }
        #endregion Implementation
    }
}
