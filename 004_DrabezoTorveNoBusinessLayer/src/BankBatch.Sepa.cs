using System;
using System.Globalization;
using System.Xml;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // The parts of a SEPA direct debit file (pain.008) that belong to the batch: the document,
    // its group header, one transaction per line, and the export line kept for each transaction.
    public partial class BankBatch
    {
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
