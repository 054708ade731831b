/*
 * Wraps one bill item row, either loaded by id or passed in from a table already read. Property
 * setters only change the in-memory row; Save writes pay method, book date, amount and note back
 * by id, and Delete removes the row. Both refuse an invoiced item first and then ask GksFiscalLock
 * whether the owning bill is locked, so those checks run before any database call.
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class BillItem : BusinessObject
    {
        /// <summary>
        /// The wrapped row; every property reads from or writes to it.
        /// </summary>
        private DLPos.STBILLITEMSRow mData;

        public BillItem(ConnectedUser aConnectedUser, Int32 aBillItemId)
        {
            ConnectedUser = aConnectedUser;
            using (DLPosTableAdapters.STBILLITEMSTableAdapter lBillItemAdapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                // An unknown item id throws.
                DLPos.STBILLITEMSDataTable lBillTable = lBillItemAdapter.GetDataByBillItemId(aBillItemId);
                // A missing row throws instead of leaving mData null.
                if (lBillTable.Rows.Count == 0)
                {
                    throw new Exception(141.ToString());
                }

                mData = (DLPos.STBILLITEMSRow)lBillTable.Rows[0];
            }
        }

        /// <summary>
        /// Uses the given row as is, without querying, so changes made here are visible to whoever
        /// passed the row.
        /// </summary>
        public BillItem(ConnectedUser aConnectedUser, DLPos.STBILLITEMSRow aData)
        {
            ConnectedUser = aConnectedUser;
            mData = aData;
        }

        public int Id => mData.bill_item_id;

        public int BillId => mData.bill_id;

        public decimal Amount
        {
            get => mData.amount;
            set => mData.amount = value;
        }

        public int? InvoiceId
        {
            // A database null maps to a null InvoiceId, and assigning null writes the database
            // null back through Setinvoice_idNull.
            get => mData.Isinvoice_idNull() ? null : (int?)mData.invoice_id;
            set
            {
                if (value.HasValue)
                {
                    mData.invoice_id = value.Value;
                }
                else
                {
                    mData.Setinvoice_idNull();
                }
            }
        }

        public string CreatedBy => mData.created_by;

        public DateTime CreatedOn => mData.created_on;

        public int? CouponId => mData.Iscoupon_nbrNull() ? null : (int?)mData.coupon_nbr;

        public string Note
        {
            // A null note reads as empty text, and assigning null stores empty text.
            get => mData.IsnoteNull() ? "" : mData.note;
            set => mData.note = value ?? string.Empty;
        }

        public bool IsInvoiced
        {
            get
            {
                // An invoice id of 0 counts as not invoiced; only a positive id blocks Save and
                // Delete.
                return InvoiceId.HasValue && InvoiceId.Value > 0;
            }
        }

        // Throws when this bill item is part of an invoice: once invoiced, its content may no longer change.
        private void ThrowWhenInvoiced()
        {
            if (IsInvoiced)
            {
                throw new BLException(ReturnCodes.BillInvoiced);
            }
        }

        public void Save()
        {
            ThrowWhenInvoiced();
            // The fiscal lock is checked per bill, and only after the invoice check has passed.
            new GksFiscalLock(this.ConnectedUser).ThrowIfBillLocked(this.BillId);

            using (DLPosTableAdapters.STBILLITEMSTableAdapter lAdapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                // Only pay method, book date, amount and note are written, matched by id; other
                // row fields are not written by Save.
                lAdapter.UpdateBillItem(PayMethodId, BookDate, Amount, Note, Id);
            }
        }

        public void Delete()
        {
            ThrowWhenInvoiced();
            new GksFiscalLock(this.ConnectedUser).ThrowIfBillLocked(this.BillId);

            using (DLPosTableAdapters.STBILLITEMSTableAdapter lAdapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                lAdapter.DeleteBillItem(Id);
            }
        }

        public int PayMethodId
        {
            get => mData.pay_id;
            set => mData.pay_id = value;
        }

        public DateTime BookDate
        {
            get => mData.book_date;
            set => mData.book_date = value;
        }
    }
}
