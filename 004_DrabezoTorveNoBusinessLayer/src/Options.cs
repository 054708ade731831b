/*
 * Loads the whole option table into one DataTable and keeps an Option wrapper for each live row in
 * Items. Items and the table share the same rows, so an edit through either shows in both. AddNew
 * and Delete change only the table and Items; nothing reaches the database until Update, and
 * IsChanged reports whether anything is pending. GetData hands out the table itself, or a copy
 * with a blank first row for dropdowns.
 */
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Options : BaseEnumerable<Option>
    {
        private readonly STOPTIONDataTable _data;

        protected override string TitleKey => "lblOptions";
        protected override string SubtitleKey => "lblAddEditOptions";

        public Options(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            _data = new STOPTIONDataTable();
            using (STOPTIONTableAdapter ta = TableAdapters.OptionTableAdapter)
            {
                ta.Fill(_data);
                BuildItems();
            }
        }
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (STOPTIONRow row in _data.Rows)
                {
                    // Rows marked deleted stay in the table until Update, so they are skipped
                    // here.
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new Option(ConnectedUser, row));
                }
            }
        }

        public Option FindById(int aId)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == aId);
            }
        }

        public Option AddNew()
        {
            // The new row carries an empty name and reaches the database only when Update is
            // called.
            STOPTIONRow row = _data.NewSTOPTIONRow();
            row.option_name = string.Empty;

            _data.Rows.Add(row);

            var result = new Option(ConnectedUser, row);

            lock (Lock)
            {
                Items.Add(result);
            }

            return result;
        }

        public bool Delete(int aOptionId)
        {
            // Searches only the loaded table by primary key, and returns false for an id that is
            // not in it.
            STOPTIONRow row = _data.FindByoption_id(aOptionId);
            if (row == null)
                return false;

            using (STSUBOPTIONTableAdapter ta = TableAdapters.SubOptionTableAdapter)
            {
                int count = ta.CountByOptionId(aOptionId);
                if (count > 0)
                    return false;
            }

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aOptionId);
            }

            // Marks the row deleted instead of removing it, so that Update sends the delete to the
            // database.
            row.Delete();
            return true;
        }

        public bool IsChanged
        {
            get
            {
                // GetChanges returns null when nothing has changed, hence the null check.
                var changes = _data.GetChanges();
                return changes != null && changes.Rows.Count > 0;
            }
        }

        public void Update()
        {
            using (STOPTIONTableAdapter ta = TableAdapters.OptionTableAdapter)
            {
                ta.Update(_data);
            }
        }

        /// <summary>
        /// Geeft de datatable voor gebruik in lijsten en dropdowns, met opties voor een lege regel bovenaan
        /// </summary>
        public STOPTIONDataTable GetData(bool aWithBlank = false)
        {
            if (!aWithBlank)
                return _data;

            // Works on a copy, so the blank row with id 0 never reaches _data or the database.
            STOPTIONDataTable result = (STOPTIONDataTable)_data.Copy();

            STOPTIONRow blankRow = result.NewSTOPTIONRow();
            blankRow.option_name = string.Empty;
            blankRow.option_id = 0;
            result.Rows.InsertAt(blankRow, 0);

            return result;
        }
    }
}
