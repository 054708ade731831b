/*
 * Pulls selected fields out of an XML document once, at construction, and exposes them as
 * read-only strings. The constructor stores the text and calls ParseXML, which scans every element
 * at any depth with a forward-only XmlReader. It copies the text of each recognised element into
 * the matching field. A field whose element is absent stays null, and when an element name occurs
 * more than once the last occurrence wins. Names are compared exactly, prefix included, so a
 * prefixed or differently cased tag is not picked up.
 */
using System.IO;
using System.Xml;

namespace RALSALIA.OPI.Message.Element
{
    public class EJournal
    {
        private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

        private string m_XMLData;

        private string m_TerminalIdentifier;
        private string m_MerchantUserIdentifier;
        private string m_PeriodNumber;
        private string m_TransactionIdentifier;
        private string m_ServiceLabelName;
        private string m_DateAndTime;
        private string m_AuthorisationCode;
        private string m_DetailedAmount;
        private string m_Currency;
        private string m_TotalAmount;
        private string m_TransactionResultText;
        private string m_AcquirerIdentifier;
        private string m_ActivationSequenceNumber;
        private string m_TransactionRefNumber;
        private string m_TrxTermTreatmentResult;
        private string m_CardLabelName;
        private string m_ApplicationIdentifier;
        private string m_CardNumber;
        private string m_CardSequenceNumber;
        private string m_ExpirationDate;
        private string m_AppPANEnc;

        /// <summary>
        /// Parsing runs here, so the constructor throws instead of returning an object in three
        /// cases: malformed XML, a null string, or a recognised element that contains child
        /// elements (ReadElementString raises XmlException for those).
        /// </summary>
        public EJournal(string XMLData)
        {
            m_XMLData = XMLData;
            ParseXML();
        }

        #region propertys

        public string XMLData
        {
            get {return m_XMLData;}
        }
        public string TerminalIdentifier
        {
            get {return m_TerminalIdentifier;}
        }
        public string MerchantUserIdentifier
        {
            get {return m_MerchantUserIdentifier;}
        }
        public string PeriodNumber
        {
            get {return m_PeriodNumber;}
        }
        public string TransactionIdentifier
        {
            get {return m_TransactionIdentifier;}
        }
        public string ServiceLabelName
        {
            get {return m_ServiceLabelName;}
        }
        public string DateAndTime
        {
            get {return m_DateAndTime;}
        }
        public string AuthorisationCode
        {
            get {return m_AuthorisationCode;}
        }
        public string DetailedAmount
        {
            get {return m_DetailedAmount;}
        }
        public string Currency
        {
            get {return m_Currency;}
        }
        public string TotalAmount
        {
            get {return m_TotalAmount;}
        }
        public string TransactionResultText
        {
            get {return m_TransactionResultText;}
        }
        public string AcquirerIdentifier
        {
            get {return m_AcquirerIdentifier;}
        }
        public string ActivationSequenceNumber
        {
            get {return m_ActivationSequenceNumber;}
        }
        public string TransactionRefNumber
        {
            get {return m_TransactionRefNumber;}
        }
        public string TrxTermTreatmentResult
        {
            get {return m_TrxTermTreatmentResult;}
        }
        public string CardLabelName
        {
            get {return m_CardLabelName;}
        }
        public string ApplicationIdentifier
        {
            get {return m_ApplicationIdentifier;}
        }
        public string CardNumber
        {
            get {return m_CardNumber;}
        }
        public string CardSequenceNumber
        {
            get {return m_CardSequenceNumber;}
        }
        public string ExpirationDate
        {
            get {return m_ExpirationDate;}
        }
        public string AppPANEnc
        {
            get {return m_AppPANEnc;}
        }

        #endregion
        /// <summary>
        /// Walks the document node by node. Each matched element is consumed whole by
        /// ReadElementString, which returns its text content.
        /// </summary>
        private void ParseXML()
        {
            StringReader stringReader = new StringReader(m_XMLData);
            XmlReader xmlReader = XmlReader.Create(stringReader);

            // skipRead records that the reader already sits on an unprocessed node, so the loop
            // condition must not call Read again. Example: in
            // <CardNumber>1</CardNumber><ExpirationDate>2</ExpirationDate> with no whitespace
            // between, reading CardNumber leaves the reader on ExpirationDate. An extra Read there
            // would step into its text, and ExpirationDate would stay null.
            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                // Cleared on each pass so that a non-element node falls back to a normal Read.
                skipRead = false;
                // Only element nodes are examined; text, whitespace, comments and end tags are
                // passed over by the next Read.
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // ReadElementString already moves the reader to the next node.
                    skipRead = true;
                    // An unrecognised element, such as a wrapper, is not consumed: the final else
                    // resets skipRead so Read steps into its children, which is how fields nested
                    // at any depth are reached. An empty element like <CardNumber/> yields an
                    // empty string, not null.
                    if (xmlReader.Name == "TerminalIdentifier")
                        m_TerminalIdentifier = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "MerchantUserIdentifier")
                        m_MerchantUserIdentifier = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "PeriodNumber")
                        m_PeriodNumber = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "TransactionIdentifier")
                        m_TransactionIdentifier = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ServiceLabelName")
                        m_ServiceLabelName = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "DateAndTime")
                        m_DateAndTime = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "AuthorisationCode")
                        m_AuthorisationCode = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "DetailedAmount")
                        m_DetailedAmount = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "TotalAmount")
                    {
                        // The attribute has to be taken before ReadElementString, because
                        // afterwards the reader has left the TotalAmount element and its
                        // attributes are no longer available. A missing attribute gives null.
                        m_Currency = xmlReader.GetAttribute("Currency");
                        m_TotalAmount = xmlReader.ReadElementString();
                    }
                    else if (xmlReader.Name == "TransactionResultText")
                        m_TransactionResultText = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "AcquirerIdentifier")
                        m_AcquirerIdentifier = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ActivationSequenceNumber")
                        m_ActivationSequenceNumber = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "TransactionRefNumber")
                        m_TransactionRefNumber = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "TrxTermTreatmentResult")
                        m_TrxTermTreatmentResult = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "CardLabelName")
                        m_CardLabelName = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ApplicationIdentifier")
                        m_ApplicationIdentifier = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "CardNumber")
                        m_CardNumber = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "CardSequenceNumber")
                        m_CardSequenceNumber = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ExpirationDate")
                        m_ExpirationDate = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "AppPANEnc")
                        m_AppPANEnc = xmlReader.ReadElementString();
                    else
                        skipRead = false;
                }
            }
        }

    }
}
