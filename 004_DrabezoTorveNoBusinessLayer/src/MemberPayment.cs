/*
 * Represents one stored point-of-sale line for a member and maps each column of its row to a typed
 * property. Null columns are read as 0, an empty string, null, or CreatedOn in the case of
 * BookDate. Setters only change the row in memory. Update writes every field back in one call, and
 * Delete removes the line. Both are refused when the line is already invoiced or when
 * GksFiscalLock reports the line as locked. SetInvoiced is separate from Update and writes the
 * invoice link and pay method straight away. It leaves a line alone if that line already belongs
 * to another invoice.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberPayment : BusinessObject
    {
        /// <summary>
        /// Shared by all properties; it comes from the caller, or it is the first row loaded by id.
        /// </summary>
        private readonly DLMember.STMEMBERPOSRow mRow;

        public int Id { get { return mRow.pos_sequence_id; } }
        public int PaySequenceId { get { return mRow.sub_pay_sequence; } }

        public bool HasPaySequenceId
        {
            // A null sequence and a sequence of 0 or less both count as "no pay sequence".
            get { return !mRow.Issub_pay_sequenceNull() && mRow.sub_pay_sequence > 0; }
        }

        public MemberPayment(ConnectedUser aConnectedUser, DLMember.STMEMBERPOSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Loads the line by its sequence number. An empty result throws BLException with
        /// PosItemNotFound, so the object never exists without a row.
        /// </summary>
        public MemberPayment(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (var da = TableAdapters.MemberPosTableAdapter)
            {
                var dt = da.GetDataBySequenceNo(aId);
                if (dt.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.PosItemNotFound);
                }

                mRow = (DLMember.STMEMBERPOSRow)dt.Rows[0];
            }
        }

        /// <summary>
        /// An invoice id of 0 or less counts as not invoiced, just like a null one.
        /// </summary>
        public bool IsInvoiced
        {
            get
            {
                if (InvoiceId.HasValue)
                    return InvoiceId.Value > 0;
                else
                    return false;
            }
        }

        /// <summary>
        /// Guards Update and Delete so invoiced lines stay unchanged.
        /// </summary>
        private void ThrowWhenInvoiced()
        {
            if (IsInvoiced)
                throw new BLException(ReturnCodes.PosLineInvoiced);
        }

        /// <summary>
        /// Saves every value held in the row, including any pending setter changes, under this Id.
        /// </summary>
        public void Update()
        {
            ThrowWhenInvoiced();
            // Runs after the invoice check, so an invoiced line fails with PosLineInvoiced before
            // the fiscal lock is consulted.
            new GksFiscalLock(ConnectedUser).ThrowIfSaleLineLocked(Id);

            using (var da = TableAdapters.MemberPosTableAdapter)
            {
                // The nullable RowAmount and RowVat values are passed instead of the public Amount
                // and Vat properties, so null columns stay null rather than being saved as 0.
                da.UpdateLine(MemberId,
                    TotalAmount,
                    CreatedOn,
                    PayMethodId,
                    PosPointId,
                    Description,
                    Quantity,
                    Note,
                    CreatedBy,
                    Revenue,
                    RevenueGroupId,
                    RowVat1,
                    ExtraInfo,
                    OwnerId,
                    InvoiceId,
                    RowAmount1,
                    RowAmount2,
                    RowVat2,
                    RowAmount3,
                    RowVat3,
                    Id);
            }
        }

        /// <summary>
        /// Unlike Amount1 to Vat3, these keep null as null for writing back.
        /// </summary>
        private decimal? RowAmount1 => mRow.Isamount1Null() ? null : (decimal?)mRow.amount1;
        private decimal? RowAmount2 => mRow.Isamount2Null() ? null : (decimal?)mRow.amount2;
        private decimal? RowAmount3 => mRow.Isamount3Null() ? null : (decimal?)mRow.amount3;
        private decimal? RowVat1 => mRow.IsvatNull() ? null : (decimal?)mRow.vat;
        private decimal? RowVat2 => mRow.Isvat2Null() ? null : (decimal?)mRow.vat2;
        private decimal? RowVat3 => mRow.Isvat3Null() ? null : (decimal?)mRow.vat3;

        /// <summary>
        /// Checks the same two guards in the same order as Update, then deletes the line by Id.
        /// </summary>
        public void Delete()
        {
            ThrowWhenInvoiced();
            new GksFiscalLock(ConnectedUser).ThrowIfSaleLineLocked(Id);

            using (var da = TableAdapters.MemberPosTableAdapter)
            {
                da.DeletePositem(Id);
            }
        }

        public int MemberId
        {
            get { return mRow.member_id; }
            set { mRow.member_id = value; }
        }

        /// <summary>
        /// Builds a new Member on every access.
        /// </summary>
        public Member Member
        {
            get { return new Member(ConnectedUser, MemberId, true, 0); }
        }

        public int Quantity
        {
            get { return mRow.quantity; }
            set { mRow.quantity = value; }
        }

        public int ItemId
        {
            get { return mRow.item_id; }
        }

        public int? OrderId
        {
            get { return mRow.Isweb_order_idNull() ? null : (int?)mRow.web_order_id; }
            // The setter reads value.Value, so assigning null throws instead of clearing the
            // column; CouponId below works the same way.
            set { mRow.web_order_id = value.Value; }
        }

        public int? CouponId
        {
            get { return mRow.Iscoupon_idNull() ? null : (int?)mRow.coupon_id; }
            set { mRow.coupon_id = value.Value; }
        }

        public int BillId
        {
            get { return mRow.bill_id; }
            set { mRow.bill_id = value; }
        }

        public int OwnerId
        {
            get { return mRow.owner_id; }
            set { mRow.owner_id = value; }
        }

        public int? InvoiceId => mRow.Isinvoice_idNull() ? null : (int?)mRow.invoice_id;

        /// <summary>
        /// For example, a line with invoice_id 7 ignores a call with 9 but is written again on a
        /// call with 7. A null or non-positive invoice id always proceeds.
        /// </summary>
        public void SetInvoiced(int aInvoiceId)
        {
            if ((!mRow.Isinvoice_idNull()) && (mRow.invoice_id > 0) && (mRow.invoice_id != aInvoiceId))
                return;
            // apply alternative payment method for the invoice if any
            if (IsNum(GetParameterValue("invoice_pay_id", 0)))
                PayMethodId = GetParameterValueNumeric("invoice_pay_id", 0);
            // If the invoice_pay_id parameter is numeric, PayMethodId has already been replaced by
            // it at this point. The pay method and invoice id are then saved together, and the row
            // is updated to match.
            using (var da = ConnectedUser.TableAdapters.MemberPosTableAdapter)
            {
                da.SetInvoiced(PayMethodId, aInvoiceId, Id);
                mRow.invoice_id = aInvoiceId;
            }
        }

        public string Description
        {
            get { return mRow.item_name; }
            set { mRow.item_name = value; }
        }

        public decimal TotalAmount
        {
            get { return mRow.amount; }
            set { mRow.amount = value; }
        }

        public int PayMethodId
        {
            get { return mRow.Ispay_idNull() ? 0 : mRow.pay_id; }
            set { mRow.pay_id = value; }
        }

        public string PayMethodDescription
        {
            get
            {
                // Returns an empty string for id 0, which includes a null pay id, and for ids not
                // found in ConnectedUser.PayMethods.
                if (PayMethodId > 0 && ConnectedUser.PayMethods.Contains(PayMethodId))
                {
                    return ConnectedUser.PayMethods.FindById(PayMethodId).Description;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public int RevenueGroupId
        {
            get { return mRow.revenue_id; }
            set { mRow.revenue_id = value; }
        }

        public bool Revenue
        {
            get { return mRow.revenue; }
            set { mRow.revenue = value; }
        }

        public int? CreditSequenceNo
        {
            get
            {
                // A null column reads as 0, not null, even though the setter can store null.
                return mRow.Iscredit_sequence_noNull() ? 0 : mRow.credit_sequence_no;
            }
            set
            {
                if (value.HasValue)
                {
                    mRow.credit_sequence_no = value.Value;
                }
                else
                {
                    mRow.Setcredit_sequence_noNull();
                }
            }
        }

        public DateTime CreatedOn
        {
            get { return mRow.created_on; }
            set { mRow.created_on = value; }
        }

        public int PosPointId
        {
            get { return mRow.pos_point_id; }
            set { mRow.pos_point_id = value; }
        }

        /// <summary>
        /// Each part setter recomputes the row's total as Amount1 + Amount2 + Amount3, with null
        /// parts counted as 0. For example, with amount2 null and amount3 5, setting Amount1 to 10
        /// sets the total to 15. Setting TotalAmount directly does not change the parts.
        /// </summary>
        public decimal Amount1
        {
            get { return mRow.Isamount1Null() ? 0 : mRow.amount1; }
            set
            {
                mRow.amount1 = value;
                mRow.amount = Amount1 + Amount2 + Amount3;
            }
        }

        public decimal Amount2
        {
            get { return mRow.Isamount2Null() ? 0 : mRow.amount2; }
            set
            {
                mRow.amount2 = value;
                mRow.amount = Amount1 + Amount2 + Amount3;
            }
        }

        public decimal Amount3
        {
            get { return mRow.Isamount3Null() ? 0 : mRow.amount3; }
            set
            {
                mRow.amount3 = value;
                mRow.amount = Amount1 + Amount2 + Amount3;
            }
        }

        public decimal Vat1
        {
            get { return mRow.IsvatNull() ? 0 : mRow.vat; }
            set { mRow.vat = value; }
        }

        public decimal Vat2
        {
            get { return mRow.Isvat2Null() ? 0 : mRow.vat2; }
            set { mRow.vat2 = value; }
        }

        public decimal Vat3
        {
            get { return mRow.Isvat3Null() ? 0 : mRow.vat3; }
            set { mRow.vat3 = value; }
        }

        public bool HasVat2
        {
            get { return !mRow.Isvat2Null(); }
        }

        public bool HasVat3
        {
            get { return !mRow.Isvat3Null(); }
        }

        public string CreatedBy
        {
            get { return mRow.created_by; }
            set { mRow.created_by = value; }
        }

        public int? BatchId
        {
            get { return mRow.Isbatch_idNull() ? null : (int?)mRow.batch_id; }
        }

        public DateTime? PlannedBankDate
        {
            get { return mRow.Isplanned_bank_dateNull() ? null : (DateTime?)mRow.planned_bank_date; }
            set
            {
                if (value.HasValue)
                {
                    mRow.planned_bank_date = value.Value;
                }
                else
                {
                    mRow.Setplanned_bank_dateNull();
                }
            }
        }

        public DateTime? BankDate
        {
            get { return mRow.Isbank_dateNull() ? null : (DateTime?)mRow.bank_date; }
            set
            {
                if (value.HasValue)
                {
                    mRow.bank_date = value.Value;
                }
                else
                {
                    mRow.Setbank_dateNull();
                }
            }
        }

        public string Note
        {
            get { return mRow.IsnoteNull() ? "" : mRow.note; }
            set { mRow.note = value; }
        }

        public string ExtraInfo
        {
            get { return mRow.Isextra_infoNull() ? "" : mRow.extra_info; }
            set { mRow.extra_info = value; }
        }

        public string PosSource
        {
            get { return mRow.Ispos_sourceNull() ? String.Empty : mRow.pos_source; }
            // The value is passed through Truncate with a limit of 50 before it is stored; SetId
            // and ActionName do the same, and GlAccount uses 20.
            set { mRow.pos_source = Truncate(value, 50); }
        }

        public bool HasBookDate
        {
            get { return !mRow.Isbook_dateNull(); }
        }

        public DateTime BookDate
        {
            // When there is no book date this returns CreatedOn, so check HasBookDate to know
            // whether one was stored.
            get { return (!mRow.Isbook_dateNull()) ? mRow.book_date : CreatedOn; }
            set { mRow.book_date = value; }
        }

        public string SetId
        {
            get { return mRow.Isset_idNull() ? String.Empty : mRow.set_id; }
            set { mRow.set_id = Truncate(value, 50); }
        }

        public bool HasAction
        {
            get { return !mRow.Isaction_idNull(); }
        }

        public int? ActionId
        {
            // Setting null clears the column, so HasAction becomes false.
            get { return mRow.Isaction_idNull() ? null : (int?)mRow.action_id; }
            set
            {
                if (value.HasValue)
                    mRow.action_id = value.Value;
                else
                    mRow.Setaction_idNull();
            }
        }

        public string ActionName
        {
            get { return mRow.Isaction_nameNull() ? String.Empty : mRow.action_name; }
            set { mRow.action_name = Truncate(value, 50); }
        }

        public string GlAccount
        {
            get { return mRow.Isgl_accountNull() ? String.Empty : mRow.gl_account; }
            set { mRow.gl_account = Truncate(value, 20); }
        }
    }
}
