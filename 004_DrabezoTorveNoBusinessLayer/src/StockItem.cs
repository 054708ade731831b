/*
 * Wraps a single stock item row that carries an item id, an owner and an optional room, employee
 * and member. Properties read and write fields on that row, QRCode builds a text from the sequence
 * number and a checksum, and Update saves only this row. An instance made from a row shares that
 * row with the caller's table, so edits show up there too.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class StockItem : BusinessObject
    {
        private readonly STSTOCKITEMRow mRow;

        public int SequenceNo => mRow.stock_seq_no;
        public int PosItemId => mRow.item_id;

        public int OwnerId => mRow.owner_id;

        public string QRCode()
        {
            // Sequence number 106 gives "#STOCKITEM106#CHECKSUM21".
            return "#STOCKITEM" + SequenceNo + "#CHECKSUM" + CalculateBarcodeCheckSum();
        }

        public StockItem(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (var adapter = TableAdapters.StockItemTableAdapter)
            {
                var data = adapter.GetDataByItemId(aId);
                // Throws when the query returns no row; any extra rows are ignored.
                mRow = data[0];
            }
        }

        public StockItem(ConnectedUser aConnectedUser, STSTOCKITEMRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public PosItem PosItem
        {
            get
            {
                // Prefers the user's cached item and otherwise builds a new PosItem from the id.
                if (ConnectedUser.PosItems.Contains(PosItemId))
                {
                    return ConnectedUser.PosItems.FindById(PosItemId);
                }

                return new PosItem(ConnectedUser, PosItemId);
            }
        }

        public int? RoomId
        {
            get
            {
                if (mRow.Isroom_idNull()) return null;
                return mRow.room_id;
            }
            set
            {
                // Null writes a database null; the same pattern holds for EmployeeId and MemberId.
                if (value.HasValue)
                {
                    mRow.room_id = value.Value;
                }
                else
                {
                    mRow.Setroom_idNull();
                }
            }
        }

        public int? EmployeeId
        {
            get
            {
                if (mRow.Isemp_idNull()) return null;
                return mRow.emp_id;
            }
            set
            {
                if (value.HasValue)
                {
                    mRow.emp_id = value.Value;
                }
                else
                {
                    mRow.Setemp_idNull();
                }
            }
        }

        public int? MemberId
        {
            get
            {
                if (mRow.Ismember_idNull()) return null;
                return mRow.member_id;
            }
            set
            {
                if (value.HasValue)
                {
                    mRow.member_id = value.Value;
                }
                else
                {
                    mRow.Setmember_idNull();
                }
            }
        }

        public int CalculateBarcodeCheckSum()
        {
            /* bereken de barcode check-som:
            * om nullen en enen niet mee te vermenigvuldigen zetten we alle nullen om in 3-en en alle 1-en om in 7-en
            */
            string blackList;
            int sum;
            int seqNo = SequenceNo;
            string barcodeStockSequenceNoForSum = seqNo.ToString().Replace("0", "3").Replace("1", "7");
            // Digit 6 is not in this list, so sixes are never multiplied in; for 106 the string is
            // "736" and the result is 7 × 3 = 21.
            blackList = "2345789";
            char[] charCodeAsArray = barcodeStockSequenceNoForSum.ToCharArray();
            // Starting at 1 means a number made only of sixes yields 1.
            sum = 1;
            foreach (char t in charCodeAsArray)
            {
                if (blackList.IndexOf(t) != -1)
                {
                    sum *= System.Convert.ToInt32(t.ToString());
                    // Before this step the product was at most 10,000,000, so after one factor of
                    // at most 9 it is at most 90,000,000; stopping here keeps it inside int range.
                    if (sum > 10000000)
                    {
                        return sum;
                    }
                }
            }

            return sum;
        }
        
        public void Update()
        {
            // The timestamp is set before saving so it goes out in the same update.
            mRow.last_modified_on = ConnectedUser.Now;
            using (var adapter = TableAdapters.StockItemTableAdapter)
            {
                adapter.Update(mRow);
            }
        }
    }
}
