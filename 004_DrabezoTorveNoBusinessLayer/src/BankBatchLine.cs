/*
 * Wraps one bank batch line row for the connected user. Its columns are exposed as properties, and
 * most of them return an empty string, zero or null where the database holds null. Setters write
 * straight into the row. Nothing reaches the database until Update hands the row to the line table
 * adapter.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class BankBatchLine : BusinessObject
    {
        /// <summary>
        /// Every property reads and writes this row, so changes are shared with any table the row
        /// belongs to.
        /// </summary>
        private readonly DLMember.STBANKBATCHLINERow mRow;

        public int BatchId => mRow.batch_id;


        public string FullName {
	        get {
		        // The counterpart name takes precedence when it is non-empty. Otherwise the stored
		        // fullname is used, and an empty string is returned when both are missing.
		        if (CounterpartName.Length > 0) {
			        return CounterpartName;
		        }

		        if (!mRow.IsfullnameNull()) {
			        return mRow.fullname;
		        }
		        return string.Empty;
	        }
        }
        

        public int MemberId {
	        get => mRow.member_id;
	        set => mRow.member_id = value;
        }

        public int LineSequenceNo => mRow.line_seq_no;

        public int PaySequenceNo {
	        get => mRow.pay_sequence_no;
	        set => mRow.pay_sequence_no = value;
        }

        public decimal LineTotal => mRow.line_total;

        public BankBatch.BankBatchLineType LineType {
			get => (BankBatch.BankBatchLineType)mRow.line_type;
            set => mRow.line_type = (int)value;
        }

        public BankBatchLine(ConnectedUser aConnectedUser, DLMember.STBANKBATCHLINERow aBankBatchLineRow) {
            ConnectedUser = aConnectedUser;
            mRow = aBankBatchLineRow;
        }

        public string Description1 {
	        get {
		        if (!mRow.Isdescription_1Null()) {
			        return mRow.description_1;
		        }
		        return string.Empty;
	        }
	        set => mRow.description_1 = value;
        }
        public string Description2 {
	        get {
		        if (!mRow.Isdescription_2Null()) {
			        return mRow.description_2;
		        }
		        return string.Empty;
	        }
	        set => mRow.description_2 = value;
        }


        public string IBAN {
	        get {
		        if (!mRow.IsibanNull()) {
			        return mRow.iban;
		        }
		        else {
			        return string.Empty;
		        }
	        }
	        set => mRow.iban = value;
        }

        public string BIC {
	        get => mRow.bank_bic;
	        set => mRow.bank_bic = value;
        }

        public string CounterpartName {
            get {
                if (!mRow.Iscounterpart_nameNull()) {
                    return mRow.counterpart_name;
                }
                return string.Empty;
            }
            set => mRow.counterpart_name = value;
        }

        public string TransactionCode {
            get {
                if (!mRow.Istransaction_codeNull()) {
                    return mRow.transaction_code;
                }
                return string.Empty;
            }
            set => mRow.transaction_code = value;
        }

        public bool HasProcessed {
	        get => mRow.processed;
	        set => mRow.processed = value;
        }

        public DateTime? CreatedAt {
	        get {
		        if (!mRow.Iscreated_atNull()) {
			        return mRow.created_at;
		        }

		        return null;
	        }
	        // Only a non-null value can be assigned, because casting a null DateTime? to DateTime
	        // throws InvalidOperationException.
	        set => mRow.created_at = (DateTime)value;
        }

        public int OwnerId {
	        get {
		        // A null owner reads as 0.
		        if (!mRow.Isowner_idNull()) {
			        return mRow.owner_id;
		        }
		        return 0;
	        }
	        set => mRow.owner_id = value;
        }

        public void Update() {
	        using (STBANKBATCHLINETableAdapter ad = TableAdapters.BankBatchLineTableAdapter) {
		        // Only this single row is sent to the adapter; other rows of the same table are
		        // not saved.
		        ad.Update(mRow);
	        }
        }
    }
}
