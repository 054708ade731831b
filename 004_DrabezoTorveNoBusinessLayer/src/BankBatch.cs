using System;
using Microsoft.Data.SqlClient;
using System.Xml;
using System.Globalization;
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

        /// <summary>The account number the batch is for (incasso_nbr); a Ponto batch holds its account's IBAN.</summary>
        public string Iban => _row.IsNull("incasso_nbr") ? string.Empty : _row.incasso_nbr;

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

        // The parts of a SEPA direct debit file (pain.008) that belong to the batch: the document,
        // its group header, one transaction per line, and the export line kept for each transaction.

        /// <summary>Why a member's payment cannot go into a SEPA file: a translation key and its arguments.</summary>
        public class SepaSkipReason
        {
            public string ResourceId { get; set; }
            public string Arg1 { get; set; } = string.Empty;
            public string Arg2 { get; set; } = string.Empty;
            public string Arg3 { get; set; } = string.Empty;
        }

        /// <summary>Null when the account, mandate and signature allow a collection.</summary>
        public static SepaSkipReason GetSepaSkipReason(string aIban, string aMandateId, bool aHasSignature)
        {
            if (!ClubUtilities.CheckAccountNbr(aIban ?? string.Empty, true))
                return new SepaSkipReason { ResourceId = "msgSepaSkipNoIban", Arg1 = aIban ?? string.Empty };
            if (string.IsNullOrWhiteSpace(aMandateId))
                return new SepaSkipReason { ResourceId = "msgSepaSkipNoMandate" };
            if (!aHasSignature)
                return new SepaSkipReason { ResourceId = "msgSepaSkipNoSignature", Arg1 = aMandateId };
            return null;
        }

        /// <summary>The element that holds the creditor's BIC.</summary>
        public static string SepaBicElementName(ConnectedUser aConnectedUser, int aClubId)
        {
            return "BIC";
        }

        public void SepaWriteDocumentAttributes(XmlTextWriter aXML)
        {
            aXML.WriteAttributeString("xmlns", "urn:iso:std:iso:20022:tech:xsd:pain.008.001.02");
            aXML.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
        }

        public void SepaWriteGroupHeader(XmlTextWriter aXML, int aCount)
        {
            Club lClub = ConnectedUser.Clubs.FindByClubId(OwnerId);
            aXML.WriteStartElement("GrpHdr");
            aXML.WriteElementString("MsgId", ClubUtilities.MakeSepaText(Name + " " + Id.ToString("000000"), 35));
            aXML.WriteElementString("CreDtTm", ConnectedUser.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
            aXML.WriteElementString("NbOfTxs", aCount.ToString(CultureInfo.InvariantCulture));
            aXML.WriteStartElement("InitgPty");
            aXML.WriteElementString("Nm", lClub != null ? lClub.SepaNameANSI : ClubUtilities.MakeSepaText(Name, 70));
            aXML.WriteEndElement();
            aXML.WriteEndElement();
        }

        public void SepaWriteTransaction(XmlTextWriter aXML, int aEndToEndId, string aName, SepaAddress aAddress, decimal aAmount,
            string aMandateId, DateTime aMandateDate, bool aAmendment, string aIban, string aBic, string aDescription)
        {
            aXML.WriteStartElement("DrctDbtTxInf");
            aXML.WriteStartElement("PmtId");
            aXML.WriteElementString("EndToEndId", aEndToEndId.ToString(CultureInfo.InvariantCulture));
            aXML.WriteEndElement();
            aXML.WriteStartElement("InstdAmt");
            aXML.WriteAttributeString("Ccy", "EUR");
            aXML.WriteString(aAmount.ToString("0.00", CultureInfo.InvariantCulture));
            aXML.WriteEndElement();
            aXML.WriteStartElement("DrctDbtTx");
            aXML.WriteStartElement("MndtRltdInf");
            aXML.WriteElementString("MndtId", ClubUtilities.MakeSepaText(aMandateId, 35));
            aXML.WriteElementString("DtOfSgntr", aMandateDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            aXML.WriteElementString("AmdmntInd", aAmendment ? "true" : "false");
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            if (!string.IsNullOrWhiteSpace(aBic))
            {
                aXML.WriteStartElement("DbtrAgt");
                aXML.WriteStartElement("FinInstnId");
                aXML.WriteElementString("BIC", aBic.Replace(" ", ""));
                aXML.WriteEndElement();
                aXML.WriteEndElement();
            }
            aXML.WriteStartElement("Dbtr");
            aXML.WriteElementString("Nm", ClubUtilities.MakeSepaText(aName, 70));
            if (aAddress != null && (aAddress.Street.Length > 0 || aAddress.ZipAndCity.Length > 0))
            {
                aXML.WriteStartElement("PstlAdr");
                if (aAddress.CountryCode.Length > 0)
                    aXML.WriteElementString("Ctry", aAddress.CountryCode);
                if (aAddress.Street.Length > 0)
                    aXML.WriteElementString("AdrLine", ClubUtilities.MakeSepaText(aAddress.Street, 70));
                if (aAddress.ZipAndCity.Length > 0)
                    aXML.WriteElementString("AdrLine", ClubUtilities.MakeSepaText(aAddress.ZipAndCity, 70));
                aXML.WriteEndElement();
            }
            aXML.WriteEndElement();
            aXML.WriteStartElement("DbtrAcct");
            aXML.WriteStartElement("Id");
            aXML.WriteElementString("IBAN", (aIban ?? string.Empty).Replace(" ", ""));
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteStartElement("RmtInf");
            aXML.WriteElementString("Ustrd", ClubUtilities.MakeSepaText(aDescription, 140));
            aXML.WriteEndElement();
            aXML.WriteEndElement();
        }

        /// <summary>Keeps the export line (line type 4) of one payment in the batch.</summary>
        public void InsertSepaLine(int aLineNbr, string aDescription, bool aAmendment, string aMandateId, string aIban, string aBic, MemberSubscription aMemberSubscription)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"INSERT INTO Member.STBANKBATCHLINE
    (batch_id, line_seq_no, description_1, description_2, bank_bic, created_at, fullname, iban, line_total, line_type, member_id, owner_id, pay_sequence_no, processed)
VALUES (@batch_id, @line_seq_no, @description_1, @description_2, @bank_bic, @created_at, @fullname, @iban, @line_total, 4, @member_id, @owner_id, @pay_sequence_no, 0)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@batch_id", Id);
                lCommand.Parameters.AddWithValue("@line_seq_no", aLineNbr);
                lCommand.Parameters.AddWithValue("@description_1", (object)aDescription ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@description_2", (object)aMandateId ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@bank_bic", (object)aBic ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@created_at", ConnectedUser.Now);
                lCommand.Parameters.AddWithValue("@fullname", aMemberSubscription.FullName);
                lCommand.Parameters.AddWithValue("@iban", (object)aIban ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@line_total", aMemberSubscription.Remainder);
                lCommand.Parameters.AddWithValue("@member_id", aMemberSubscription.MemberId);
                lCommand.Parameters.AddWithValue("@owner_id", aMemberSubscription.OwnerId);
                lCommand.Parameters.AddWithValue("@pay_sequence_no", aMemberSubscription.Id);
                lCommand.ExecuteNonQuery();
            }
        }
    }
}
