using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class BankBatch
    {
        /// <summary>
        /// The first date a new direct debit can be collected: the next working day (Monday to
        /// Friday) after today.
        /// </summary>
        public static DateTime GetDefaultCollectionDate(ConnectedUser aConnectedUser)
        {
            DateTime lDate = aConnectedUser.Today.AddDays(1);
            while (lDate.DayOfWeek == DayOfWeek.Saturday || lDate.DayOfWeek == DayOfWeek.Sunday)
                lDate = lDate.AddDays(1);
            return lDate;
        }

        private static readonly Dictionary<string, string> UnpaidSepaReasons = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AC01", "Account identifier incorrect" },
            { "AC04", "Account closed" },
            { "AC06", "Account blocked" },
            { "AC13", "Debtor account is a consumer account" },
            { "AG01", "Transaction forbidden on this account" },
            { "AG02", "Invalid bank operation code" },
            { "AM04", "Insufficient funds" },
            { "AM05", "Duplicate collection" },
            { "BE05", "Creditor identifier incorrect" },
            { "CNOR", "Creditor bank is not registered" },
            { "DNOR", "Debtor bank is not registered" },
            { "FF01", "Invalid file format" },
            { "MD01", "No valid mandate" },
            { "MD02", "Mandate data missing or incorrect" },
            { "MD06", "Refund request by the debtor" },
            { "MD07", "Debtor deceased" },
            { "MS02", "Refused by the debtor" },
            { "MS03", "Reason not specified" },
            { "RC01", "Bank identifier (BIC) incorrect" },
            { "RR01", "Debtor identification missing" },
            { "RR02", "Debtor name or address missing" },
            { "RR03", "Creditor name or address missing" },
            { "RR04", "Regulatory reason" },
            { "SL01", "Specific service of the debtor bank" },
        };

        /// <summary>
        /// The description of a SEPA return reason code; "UNKOWN" when the code is not known.
        /// </summary>
        public static string GetUnpaidSepaDescription(string aCode)
        {
            string lDescription;
            return aCode != null && UnpaidSepaReasons.TryGetValue(aCode.Trim(), out lDescription) ? lDescription : "UNKOWN";
        }

        /// <summary>The ISO 20022 direct-debit message (pain.008.001.02) the batch files are written in.</summary>
        private const string SepaDirectDebitNamespace = "urn:iso:std:iso:20022:tech:xsd:pain.008.001.02";

        /// <summary>The namespace attributes of the Document element.</summary>
        public void SepaWriteDocumentAttributes(XmlWriter aXML)
        {
            aXML.WriteAttributeString("xmlns", SepaDirectDebitNamespace);
            aXML.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
        }

        /// <summary>
        /// The group header: the batch as message id, the number of transactions, the batch total
        /// as control sum and the club as initiating party.
        /// </summary>
        public void SepaWriteGroupHeader(XmlWriter aXML, int aCountTransactions)
        {
            Club lClub = _row.IsNull("owner_id") ? ConnectedUser.CurrentClub : ConnectedUser.Clubs.FindByClubId(_row.owner_id) ?? ConnectedUser.CurrentClub;
            aXML.WriteStartElement("GrpHdr");
            aXML.WriteElementString("MsgId", ClubUtilities.MakeSepaText(Id.ToString("000000") + " " + Name, 35));
            aXML.WriteElementString("CreDtTm", Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
            aXML.WriteElementString("NbOfTxs", aCountTransactions.ToString(CultureInfo.InvariantCulture));
            aXML.WriteElementString("CtrlSum", TotalAmount.ToString("0.00", CultureInfo.InvariantCulture));
            aXML.WriteStartElement("InitgPty");
            aXML.WriteElementString("Nm", ClubUtilities.MakeSepaText(lClub?.SepaNameANSI ?? string.Empty, 70));
            aXML.WriteEndElement();
            aXML.WriteEndElement();
        }

        /// <summary>
        /// One direct-debit transaction. An amended mandate is marked as the same mandate with a
        /// new debtor account (SMNDA); a missing BIC is written as NOTPROVIDED.
        /// </summary>
        public void SepaWriteTransaction(XmlWriter aXML, int aLineNbr, string aName, SepaAddress aAddress, decimal aAmount, string aMandateId,
            DateTime aSignatureDate, bool aAmendment, string aIban, string aBic, string aDescription)
        {
            aXML.WriteStartElement("DrctDbtTxInf");
            aXML.WriteStartElement("PmtId");
            aXML.WriteElementString("EndToEndId", ClubUtilities.MakeSepaText(Id.ToString("000000") + "-" + aLineNbr.ToString(CultureInfo.InvariantCulture), 35));
            aXML.WriteEndElement();
            aXML.WriteStartElement("InstdAmt");
            aXML.WriteAttributeString("Ccy", "EUR");
            aXML.WriteString(aAmount.ToString("0.00", CultureInfo.InvariantCulture));
            aXML.WriteEndElement();
            aXML.WriteStartElement("DrctDbtTx");
            aXML.WriteStartElement("MndtRltdInf");
            aXML.WriteElementString("MndtId", ClubUtilities.MakeSepaText(aMandateId, 35));
            aXML.WriteElementString("DtOfSgntr", aSignatureDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            aXML.WriteElementString("AmdmntInd", aAmendment ? "true" : "false");
            if (aAmendment)
            {
                aXML.WriteStartElement("AmdmntInfDtls");
                aXML.WriteStartElement("OrgnlDbtrAcct");
                aXML.WriteStartElement("Id");
                aXML.WriteStartElement("Othr");
                aXML.WriteElementString("Id", "SMNDA");
                aXML.WriteEndElement();
                aXML.WriteEndElement();
                aXML.WriteEndElement();
                aXML.WriteEndElement();
            }
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteStartElement("DbtrAgt");
            aXML.WriteStartElement("FinInstnId");
            string lBic = (aBic ?? string.Empty).Replace(" ", "");
            if (lBic.Length > 0)
            {
                aXML.WriteElementString(SepaBicElementName(ConnectedUser, _row.IsNull("owner_id") ? 0 : _row.owner_id), lBic);
            }
            else
            {
                aXML.WriteStartElement("Othr");
                aXML.WriteElementString("Id", "NOTPROVIDED");
                aXML.WriteEndElement();
            }
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteStartElement("Dbtr");
            aXML.WriteElementString("Nm", ClubUtilities.MakeSepaText(aName, 70));
            if (aAddress != null && (aAddress.Street.Length > 0 || aAddress.ZipAndCity.Length > 0))
            {
                aXML.WriteStartElement("PstlAdr");
                if (aAddress.CountryCode.Length > 0)
                    aXML.WriteElementString("Ctry", aAddress.CountryCode.ToUpperInvariant());
                if (aAddress.Street.Length > 0)
                    aXML.WriteElementString("AdrLine", ClubUtilities.MakeSepaText(aAddress.Street, 70));
                if (aAddress.ZipAndCity.Length > 0)
                    aXML.WriteElementString("AdrLine", ClubUtilities.MakeSepaText(aAddress.ZipAndCity, 70));
                aXML.WriteEndElement();
            }
            aXML.WriteEndElement();
            aXML.WriteStartElement("DbtrAcct");
            aXML.WriteStartElement("Id");
            aXML.WriteElementString("IBAN", (aIban ?? string.Empty).Replace(" ", "").ToUpperInvariant());
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteStartElement("RmtInf");
            aXML.WriteElementString("Ustrd", ClubUtilities.MakeSepaText(aDescription, 140));
            aXML.WriteEndElement();
            aXML.WriteEndElement();
        }
    }
}
