/*
 * Wraps one row of the layout table as a grid column with a width, a visibility flag and a header
 * name. Changes, including Delete, only touch the row in memory; Update sends that row's pending
 * change through the layout adapter.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class LayoutColumn : BusinessObject
    {
        private readonly STLAYOUTRow _row;

        public LayoutColumn(ConnectedUser aConnectedUser, STLAYOUTRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public int Width
        {
            get
            {
                return _row.column_width;
            }
            set
            {
                _row.column_width = value;
            }
        }

        public int LayoutId
        {
            get
            {
                return _row.layout_id;
            }
            set
            {
                _row.layout_id = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _row.column_visible;
            }
            set
            {
                _row.column_visible = value;
            }
        }

        public string HeaderName
        {
            get
            {
                return _row.column_name;
            }
            set
            {
                _row.column_name = value;
            }
        }

        /// <summary>
        /// Only marks the row deleted and returns true. The database row goes away on the next
        /// Update.
        /// </summary>
        public bool Delete()
        {
            _row.Delete();
            return true;
        }

        public void Update()
        {
            using (var ta = TableAdapters.LayoutTableAdapter)
            {
                ta.Update(_row);
            }
        }
    }
}
