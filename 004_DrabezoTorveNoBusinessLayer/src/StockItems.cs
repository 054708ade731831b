/*
 * Holds every stock item row of one POS item in a table loaded by item id. AddPieces appends rows
 * and saves the whole table. Item wraps a row of this table, so edits made through that StockItem
 * land here and are also saved by this class's Update.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class StockItems : BusinessObject
    {
        public int PosItemId { get; }

        private readonly STSTOCKITEMDataTable _data = new STSTOCKITEMDataTable();

        public StockItems(ConnectedUser aConnectedUser, int aPosItemId)
        {
            ConnectedUser = aConnectedUser;
            PosItemId = aPosItemId;
            Refresh();
        }

        public void Refresh()
        {
            // clear all
            _data.Clear();
            using (var adapter = TableAdapters.StockItemTableAdapter)
            {
                adapter.FillByItemId(_data, PosItemId);
            }
        }

        public STSTOCKITEMDataTable GetData()
        {
            return _data;
        }
        
        public void AddPieces(int aCount, int? aRoomId, int aEmployeeId, string aEmployeeName, int aOwnerId)
        {
            // A count of zero or less adds no rows, yet Update still runs and saves any pending
            // edits.
            for (var i = 1; i <= aCount; i++)
            {
                STSTOCKITEMRow newRow = _data.NewSTSTOCKITEMRow();
                newRow.item_id = PosItemId;
                // Without a room the column keeps its default.
                if (aRoomId.HasValue)
                {
                    newRow.room_id = aRoomId.Value;
                }
                newRow.emp_id = aEmployeeId;
                newRow.last_modified_by = aEmployeeName ?? string.Empty;
                newRow.last_modified_on = ConnectedUser.Now;
                newRow.owner_id = aOwnerId;
                newRow.stock_key = string.Empty;
                _data.AddSTSTOCKITEMRow(newRow);
            }
            // Saves every pending change in the table, not only the rows added here.
            Update();
        }

        public void Update()
        {
            using (var adapter = TableAdapters.StockItemTableAdapter)
            {
                adapter.Update(_data);
            }
        }

        public StockItem Item(STSTOCKITEMRow aRow)
        {
            return new StockItem(ConnectedUser, aRow);
        }
        
    }
}
