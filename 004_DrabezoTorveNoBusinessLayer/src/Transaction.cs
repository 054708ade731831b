/*
 * Reads and writes rows of pos.STTRANSACTION, whose status moves from Open through InProcessing to
 * OK or Reject. Transaction wraps one row and only reads it. TransactionFactory inserts rows,
 * rejecting earlier open ones from the same sender, and finds the oldest open row. It claims such
 * a row with a conditional update and records the outcome with WriteResult. Claim only moves a row
 * that is still Open with no processed_on, while WriteResult sets any status it is given.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System.Linq;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Transaction : BusinessObject
    {
        /// <summary>
        /// The values are stored as ints in transaction_status, so the status checks below compare
        /// raw numbers.
        /// </summary>
        public enum TransactionStatus
        {
            Reject = -1,
            Open = 0,
            InProcessing = 1,
            OK = 2
        }

        private readonly STTRANSACTIONRow mData;

        public int Id => mData.transaction_id;
        public int MemberId => mData.member_id;
        public decimal Amount => mData.IsamountNull() ? decimal.Zero : mData.amount;
        public int Status => mData.transaction_status;
        /// <summary>
        /// Both Open and InProcessing count as pending.
        /// </summary>
        public bool IsPending => (Status == 0 || Status == 1);
        public bool IsPaid => (Status == 2);
        public bool IsRejected => (Status == -1);
        public string Brand => mData.Isbrand_nameNull() ? string.Empty : mData.brand_name;
        public string CardId => mData.Iscard_idNull() ? string.Empty : mData.card_id;
        public string ResultMessage => mData.Isresult_msgNull() ? string.Empty : mData.result_msg;
        public string Model => mData.IsmodelNull() ? string.Empty : mData.model;
        public string SerialNo => mData.Isserial_noNull() ? string.Empty : mData.serial_no;
        public string SendFrom => mData.send_from ?? string.Empty;

        internal Transaction(ConnectedUser aConnectedUser, STTRANSACTIONRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        public Transaction(ConnectedUser aConnectedUser, int aTransactionId)
        {
            ConnectedUser = aConnectedUser;
            using (var adapter = TableAdapters.TRANSACTIONTableAdapter)
            {
                var data = new STTRANSACTIONDataTable();
                adapter.FillById(data, aTransactionId);
                // An unknown id throws rather than returning null.
                if (data.Rows.Count == 0) throw new BLException(ReturnCodes.TransactionNotFound);
                mData = (STTRANSACTIONRow)data.Rows[0];
            }
        }
    }

    public class TransactionFactory : BusinessObject
    {
        public TransactionFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public int Create(int aMemberId, decimal aAmount,
            int aOwnerId, string aSendFrom, string aSerialNo, string aModel)
        {
            return Insert(aMemberId, aAmount, aOwnerId, aSendFrom, aSerialNo, aModel, Transaction.TransactionStatus.Open);
        }

        public int CreateInProcessing(int aMemberId, decimal aAmount,
            int aOwnerId, string aSendFrom, string aSerialNo, string aModel)
        {
            // Same insert, but the row starts in InProcessing instead of Open.
            return Insert(aMemberId, aAmount, aOwnerId, aSendFrom, aSerialNo, aModel, Transaction.TransactionStatus.InProcessing);
        }

        private int Insert(int aMemberId, decimal aAmount, int aOwnerId, string aSendFrom, string aSerialNo, string aModel, Transaction.TransactionStatus aStatus)
        {
            // The batch first sets every Open row with the same send_from to -1. It then inserts
            // the new row with no processed_on, with processed_by set to the sender and with empty
            // brand, card and result, and returns the new identity. Earlier open rows from that
            // sender are therefore left rejected.
            using (var conn = ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(
                "UPDATE pos.STTRANSACTION " +
                "SET transaction_status = -1 " +
                "WHERE transaction_status = 0 AND send_from = @send_from; " +
                "INSERT INTO pos.STTRANSACTION " +
                "(member_id, amount, created_on, created_by, send_from, owner_id, processed_on, processed_by, " +
                "brand_name, card_id, result_msg, transaction_status, model, serial_no) " +
                "VALUES (@member_id, @amount, @created_on, @created_by, @send_from, @owner_id, NULL, @send_from, '', '', '', @status, @model, @serial_no); " +
                "SELECT CAST(SCOPE_IDENTITY() AS int);",
                conn))
            {
                cmd.Parameters.Add("@member_id", SqlDbType.Int); cmd.Parameters["@member_id"].Value = aMemberId;
                var amountParam = cmd.Parameters.Add("@amount", SqlDbType.Decimal);
                // The amount is sent as decimal(18,2).
                amountParam.Precision = 18;
                amountParam.Scale = 2;
                amountParam.Value = aAmount;
                cmd.Parameters.Add("@created_on", SqlDbType.DateTime); cmd.Parameters["@created_on"].Value = ConnectedUser.Now;
                // Each text is cut to its parameter length, 100 for the creator name and 50 for
                // the rest, and null becomes empty.
                cmd.Parameters.Add("@created_by", SqlDbType.NVarChar, 100); cmd.Parameters["@created_by"].Value = BusinessObject.Truncate(ConnectedUser.CurrentEmployee?.FullName ?? string.Empty, 100);
                cmd.Parameters.Add("@send_from", SqlDbType.NVarChar, 50); cmd.Parameters["@send_from"].Value = BusinessObject.Truncate(aSendFrom ?? string.Empty, 50);
                cmd.Parameters.Add("@owner_id", SqlDbType.Int); cmd.Parameters["@owner_id"].Value = aOwnerId;
                cmd.Parameters.Add("@status", SqlDbType.Int); cmd.Parameters["@status"].Value = (int)aStatus;
                cmd.Parameters.Add("@model", SqlDbType.NVarChar, 50); cmd.Parameters["@model"].Value = BusinessObject.Truncate(aModel ?? string.Empty, 50);
                cmd.Parameters.Add("@serial_no", SqlDbType.NVarChar, 50); cmd.Parameters["@serial_no"].Value = BusinessObject.Truncate(aSerialNo ?? string.Empty, 50);
                var result = cmd.ExecuteScalar();
                // Returns 0 when no identity comes back.
                return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
            }
        }

        public void CancelOpen(string aSendFrom)
        {
            using (var adapter = TableAdapters.TRANSACTIONTableAdapter)
            {
                adapter.UpdateSetCancelled(aSendFrom);
            }
        }

        public void WriteResult(int aTransactionId,
            Transaction.TransactionStatus aStatus, string aBrand, string aCardId, string aResultMsg,
            string aSerialNo, string aModel)
        {
            using (var adapter = TableAdapters.TRANSACTIONTableAdapter)
            {
                // Stamps the result with ConnectedUser.Now and this machine's name, and stores
                // null texts as empty strings.
                adapter.UpdateTransaction(ConnectedUser.Now, Environment.MachineName, aBrand ?? string.Empty, aCardId ?? string.Empty, aResultMsg ?? string.Empty, (int)aStatus, 
                    aSerialNo ?? string.Empty, aModel ?? string.Empty, aTransactionId);
            }
        }
        
        public Transaction Get(int aTransactionId)
        {
            return new Transaction(ConnectedUser, aTransactionId);
        }

        public Transaction FindOpen(string aTerminalId, int aOwnerId, DateTime aSince)
        {
            using (var adapter = TableAdapters.TRANSACTIONTableAdapter)
            {
                var data = new STTRANSACTIONDataTable();
                // Terminal ids are trimmed; a blank one switches to the owner query for status 0
                // since aSince.
                if (!string.IsNullOrWhiteSpace(aTerminalId))
                {
                    adapter.FillByTerminalIdOpen(data, aTerminalId.Trim(), aSince);
                }
                else
                {
                    adapter.FillByOwnerStatus(data, aOwnerId, 0, aSince);
                }
                // With several matches the lowest transaction_id is used; null when there is none.
                var firstRow = data.Cast<STTRANSACTIONRow>().OrderBy(r => r.transaction_id).FirstOrDefault();
                return firstRow == null ? null : new Transaction(ConnectedUser, firstRow);
            }
        }

        public bool Claim(int aTransactionId, string aProcessedBy, string aModel)
        {
            // The WHERE clause moves the row from Open to InProcessing only while it is still Open
            // with no processed_on, and clears brand, card and result; once one claim succeeds, a
            // second claim on the same id matches no row.
            using (var conn = ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(
                "UPDATE pos.STTRANSACTION SET transaction_status = @processing, processed_by = @by, model = @model, brand_name = '', card_id = '', result_msg = '' WHERE transaction_id = @id AND transaction_status = @open AND processed_on IS NULL", conn))
            {
                cmd.Parameters.Add("@processing", SqlDbType.Int); cmd.Parameters["@processing"].Value = (int)Transaction.TransactionStatus.InProcessing;
                cmd.Parameters.Add("@open", SqlDbType.Int); cmd.Parameters["@open"].Value = (int)Transaction.TransactionStatus.Open;
                cmd.Parameters.Add("@by", SqlDbType.NVarChar, 50); cmd.Parameters["@by"].Value = BusinessObject.Truncate(aProcessedBy ?? string.Empty, 50);
                cmd.Parameters.Add("@model", SqlDbType.NVarChar, 50); cmd.Parameters["@model"].Value = BusinessObject.Truncate(aModel ?? string.Empty, 50);
                cmd.Parameters.Add("@id", SqlDbType.Int); cmd.Parameters["@id"].Value = aTransactionId;
                // True only when exactly one row changed; an unknown or already claimed id gives
                // false.
                return cmd.ExecuteNonQuery() == 1;
            }
        }
    }
}
