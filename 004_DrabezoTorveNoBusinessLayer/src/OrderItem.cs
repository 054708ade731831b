/*
 * Wraps one STORDERITEM data row for reading. Each property reads a column and turns null columns
 * into an empty string or a null value, and DeleteOrderItem removes the line from the database by
 * its id.
 */
using System;

using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class OrderItem: BusinessObject
    {
        /// <summary>
        /// The row passed to the constructor; every property reads from it directly.
        /// </summary>
        private readonly DLPos.STORDERITEMRow mData;

        #region Properties
        public int Id
        {
            get
            {
                return mData.order_item_id;
            }
        }

        public int OrderId
        {
            get
            {
                return mData.order_id;
            }
        }

        public int Quantity
        {
            get
            {
                return mData.quantity;
            }
        }

        public decimal TotalAmount
        {
            get
            {
                return mData.amount;
            }
        }

        public int ItemId
        {
            get
            {
                return mData.item_id;
            }
        }

        public string ItemType
        {
            get
            {
                return mData.item_type;
            }
        }

        public string Description
        {
            get
            {
                // A null description is returned as an empty string, so callers need no null
                // check.
                return (mData.Isitem_descriptionNull() ? string.Empty : mData.item_description);
            }
        }

        public DateTime? StartDate
        {
            get
            {
                // Null columns stay null here instead of getting a default date, amount or member
                // id.
                return (mData.Isstart_dateNull() ? (DateTime?)null : mData.start_date);
            }
        }

        public decimal? ProRata
        {
            get
            {
                return (mData.Ispro_rataNull() ? (decimal?)null : mData.pro_rata);
            }
        }

        public int? ChildMemberId
        {
            get
            {
                return (mData.Ischild_member_idNull() ? (int?)null : mData.child_member_id);
            }
        }

        /// <summary>Free field with extra data. For an invoice request (type INVOICEREQUEST) this
        /// contains the company invoice data in JSON format.</summary>
        public string ExtraData
        {
            get
            {
                // Empty when the column is null; for invoice request lines
                // OrderInvoiceRequest.FromExtraData reads this text and returns null when it is
                // empty.
                return (mData.Isextra_dataNull() ? string.Empty : mData.extra_data);
            }
        }

        public bool IsInvoiceRequest
        {
            get
            {
                // Compares with the enum member's name, which is case-sensitive, so a stored type
                // in another case does not count as an invoice request.
                return ItemType == Order.OrderItemType.INVOICEREQUEST.ToString();
            }
        }
        #endregion

        #region Constructors
        public OrderItem(ConnectedUser aConnectedUser, DLPos.STORDERITEMRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }
        #endregion

        #region CRUD
        public void DeleteOrderItem()
        {
            using (DLPosTableAdapters.STORDERITEMTableAdapter ta = TableAdapters.OrderItemTableAdapter)
            {
                // Deletes through the table adapter using the row's id; the in-memory row in mData
                // is not marked as deleted.
                ta.Delete(Id);
            }
        }

        #endregion
    }
}
