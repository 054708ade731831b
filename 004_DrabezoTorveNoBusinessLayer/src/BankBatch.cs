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
