using System;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One bank batch of a club: an outgoing SEPA direct-debit or transfer file, or an incoming
    /// CODA, Ponto or pay-job file, with its lines, total and status.
    /// </summary>
    public partial class BankBatch : BusinessObject, IEntity
    {
        /// <summary>
        /// Kind of batch, stored in batch_type. Out is the SEPA export, In a CODA import; the
        /// upper-case names are the same kinds under the names the interfaces use.
        /// </summary>
        public enum BankBatchType
        {
            BankBatchOut = 1,
            BankBatchIn = 2,
            BankBatchSepaIn = 3,
            Payjob = 4,
            BankBatchPonto = 5,
            SEPA_XML_OUT = BankBatchOut,
            SEPA = BankBatchOut,
            SEPADirectDebit = BankBatchOut,
            CODA_IN = BankBatchIn,
            PAYJOB = Payjob,
            PONTO_IN = BankBatchPonto
        }

        /// <summary>Kind of batch line, stored in line_type.</summary>
        public enum BankBatchLineType
        {
            PAYMENT = 1
        }

        /// <summary>Status of a batch, stored by name in status.</summary>
        public enum BatchStatus
        {
            CREATED,
            UNPAID,
            PAYING,
            PAID
        }

        private readonly DLMember.STBANKBATCHRow _row;

        public BankBatch(ConnectedUser aConnectedUser, DLMember.STBANKBATCHRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public BankBatch(ConnectedUser aConnectedUser, int aBatchId)
        {
            ConnectedUser = aConnectedUser;
            using (var lAdapter = TableAdapters.BankBatchTableAdapter)
            {
                var lData = lAdapter.GetDataById(aBatchId);
                if (lData.Rows.Count == 0)
                    throw new BLException(ReturnCodes.TransactionNotFound, "Bank batch " + aBatchId + " not found");
                _row = lData[0];
            }
        }

        public int Id => _row.batch_id;
        public string Name => _row.batch_name;

        public decimal TotalAmount
        {
            get => _row.IsNull("total_amount") ? 0m : _row.total_amount;
            set => _row.total_amount = value;
        }

        public DateTime ExecutedOn
        {
            get => _row.IsNull("executed_on") ? DateTime.MinValue : _row.executed_on;
            set => _row.executed_on = value;
        }

        public BankBatchType BatchType => (BankBatchType)_row.batch_type;

        public string Status => _row.IsNull("status") ? string.Empty : _row.status;

        /// <summary>Number of lines of the batch, as stored on it.</summary>
        public int CountTransactions
        {
            get => _row.IsNull("tx_count") ? 0 : _row.tx_count;
            set => _row.tx_count = value;
        }

        /// <summary>Stores the status and the time it changed.</summary>
        public void SetStatus(string aStatus)
        {
            _row.status = aStatus;
            _row.last_status_change = Now;
            using (var lConnection = ConnectedUser.GetConnection())
                DLBankBatches.UpdateStatus(lConnection, aStatus, Now, Id);
        }

        /// <summary>SQL condition on the batch alias: its file was taken for the bank (downloaded).</summary>
        public static string SentEvidenceSql(string aAlias)
        {
            return "(" + aAlias + ".downloaded_on IS NOT NULL)";
        }

        /// <summary>SQL condition on the batch alias: the batch went to the bank, so its lines were offered.
        /// A reverted batch never counts; a created one only with evidence that it was sent.</summary>
        public static string CountsAsOfferedSql(string aAlias)
        {
            return "(ISNULL(" + aAlias + ".status, '') <> 'REVERTED' AND (ISNULL(" + aAlias + ".status, '') <> 'CREATED' OR " + SentEvidenceSql(aAlias) + "))";
        }

        /// <summary>SQL condition on the batch alias: created and not (yet) shown to be sent.</summary>
        public static string IsOpenBatchSql(string aAlias)
        {
            return "(ISNULL(" + aAlias + ".status, '') = 'CREATED' AND NOT " + SentEvidenceSql(aAlias) + ")";
        }

        public int OwnerId => _row.IsNull("owner_id") ? 0 : _row.owner_id;

        public DateTime CreatedOn => _row.IsNull("created_on") ? DateTime.MinValue : _row.created_on;

        /// <summary>The stored file of the batch, read from the database; empty when there is none.</summary>
        public string FileContent
        {
            get
            {
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand("SELECT file_content FROM Member.STBANKBATCH WHERE batch_id = @batch_id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@batch_id", Id);
                    return lCommand.ExecuteScalar() as string ?? string.Empty;
                }
            }
        }

        /// <summary>Stores the file (SEPA XML, CODA or Ponto data) of the batch.</summary>
        public void UpdateFileContent(string aContent)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand("UPDATE Member.STBANKBATCH SET file_content = @file_content WHERE batch_id = @batch_id", lConnection))
            {
                lCommand.Parameters.AddWithValue("@file_content", (object)aContent ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@batch_id", Id);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>Counts the lines of the batch again; reading the lines stores a count that differs.</summary>
        public void ReCountTransations()
        {
            ConnectedUser.BankBatchFactory.GetLines(this);
        }

        public string Description
        {
            get => _row.batch_name;
            set => _row.batch_name = value;
        }

        public ReturnModel Update(string aEmployee = "")
        {
            using (var lAdapter = TableAdapters.BankBatchTableAdapter)
                lAdapter.Update(_row);
            return new ReturnModel();
        }

        public bool Delete(string aEmployee = "")
        {
            ConnectedUser.BankBatchFactory.Delete(Id);
            return true;
        }
    }
}
