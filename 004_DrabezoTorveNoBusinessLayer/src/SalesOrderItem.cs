/*
 * Wraps one sales order line row and exposes its columns, with OrderId and the line sequence
 * number Id identifying the line. The setters change only the held row, and no method here saves
 * them. DeleteOrderItem removes the line from the database directly by order id and line number.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderItem:BusinessObject
    {
        private readonly Drabezo.TorveNo.DataLayer.DLPos.STSALESORDERITEMRow mData;

        public int Id => mData.line_seq_no;

        public int OrderId => mData.salesorder_id;

        public decimal Quantity => mData.quantity;

        public bool HasQuantity => !mData.IsquantityNull();

        /// <summary>
        /// True when quantity, line total or unit price is null. Reading Quantity, TotalExVat or
        /// UnitPriceExVat would throw for a null column in a typed DataSet row, so check this or
        /// HasQuantity first.
        /// </summary>
        public bool IsEmptyRow => mData.IsquantityNull() ||
                                  mData.Isline_totalNull() ||
                                  mData.Isunit_priceNull();

        public int PosItemId => mData.pos_item_id;

        public string Description => mData.item_description;

        

        public SalesOrderItem(ConnectedUser aConnectedUser, Drabezo.TorveNo.DataLayer.DLPos.STSALESORDERITEMRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        public decimal TotalExVat
        {
            get => mData.line_total;
            set => mData.line_total = value;
        }

        public int ReductionPerc
        {
            // A null reduction percentage reads as 0.
            get => mData.Isreduction_percNull() ? 0 : mData.reduction_perc;
            set => mData.reduction_perc = value; 
        }

        public string ShortCode
        {
            // A null shortcode reads as an empty string.
            get => mData.IsshortcodeNull() ? string.Empty : mData.shortcode;
            set => mData.shortcode = value;
        }

        public decimal UnitPriceExVat
        {
            get => mData.unit_price;
            set => mData.unit_price = value;
        }

        public void DeleteOrderItem()
        {

            using (var conn = ConnectedUser.GetConnection())
            {
                DLSalesOrderItems.DeleteLine(conn, OrderId, Id);
            }
        }
    }
}
