/*
 * Loads one money entry by id into a typed row and lets callers edit its amount, time, note,
 * creator, POS point and owner in memory. Update writes those edits back, and Delete removes the
 * entry by id.
 */
using System;
using DLPos = Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer {
    public class MoneyInOutItem : BusinessObject {
        private readonly DLPos.STMONEYRow _row;

        public int Id => _row.money_id;
        public MoneyInOutItem(ConnectedUser aConnectedUser, int id) {
            ConnectedUser = aConnectedUser;
            using (var TA = TableAdapters.PosMoneyTableAdapter) {
                var temp = TA.GetDataById(id);
                // An unknown id raises BLException with MoneyItemNotFound, so a constructed
                // instance always has a row.
                if (temp.Rows.Count == 0) {
                    throw new BLException(ReturnCodes.MoneyItemNotFound);
                }

                _row = (DLPos.STMONEYRow) temp.Rows[0];
            }
        }

        public decimal Amount { get => _row.amount; set => _row.amount = value; }
        public DateTime CreatedOn { get => _row.created_on; set => _row.created_on = value; }
        public string Note { get => _row.money_note; set => _row.money_note = value; }
        public string CreatedBy { get => _row.created_by; set => _row.created_by = value; }
        public int PosPointId { get => _row.pos_point_id; set => _row.pos_point_id = value; }
        public int OwnerId { get => _row.owner_id; set => _row.owner_id = value; }

        public void Update() {
            using (var TA = TableAdapters.PosMoneyTableAdapter) {
                TA.Update(_row);
            }
        }

        /// <summary>
        /// Deletes by Id in the database; the in-memory row and its values stay readable.
        /// </summary>
        public void Delete() {
            using (var TA = TableAdapters.PosMoneyTableAdapter) {
                TA.DeleteMoney(Id);
            }
        }
    }
}
