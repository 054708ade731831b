/*
 * Parses a ServiceResponse XML message once, at construction, into read-only string properties.
 * ParseXML scans the whole document forward-only. Values come from the attributes of the
 * ServiceResponse, Terminal, Authorisation and Identification elements and from the text of the
 * other recognised elements. Each CircuitTotals element is appended as markup to CircuitTotalsXML.
 * A value whose element or attribute is absent stays null, and a repeated element overwrites
 * earlier values, except CircuitTotals, which accumulates.
 */
using System;
using System.IO;
using System.Xml;

namespace RALSALIA.OPI.Message
{
    public class ServiceResponse
    {
        private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

        private string m_XMLData;

        private string m_WorkstationID;
        private string m_RequestID;
        private string m_ApplicationID;
        private string m_RequestType;
        private string m_OverallResult;
        private string m_TerminalID;
        private string m_STAN;
        private string m_TimeStamp;
        private string m_ApprovalCode;
        private string m_ShiftNumber;
        private string m_ClerkID;
        private string m_Status;
        private string m_FirstTransactionDate;
        private string m_LastTransactionDate;
        private string m_CircuitTotalsXML;
        private string m_Hardware;
        private string m_SerialNumber;
        private string m_Identification;
        private string m_ConfigurationName;
        private string m_ConfigurationVersion;
        private string m_TerminalStatus;
        private string m_TerminalSubStatus;
        private string m_ReaderStatusIcc;
        private string m_ReaderStatusMagstripe;
        private string m_LocalPrinterStatus;

        /// <summary>
        /// Parsing runs here, so the constructor throws on malformed XML, on a null string, or when
        /// a text-read element such as ShiftNumber contains child elements.
        /// </summary>
        public ServiceResponse(string XMLData)
        {
            m_XMLData = XMLData;
            ParseXML();
        }

        #region properties

        public string XMLData
        {
            get {return m_XMLData;}
        }
        public string WorkstationID
        {
            get {return m_WorkstationID;}
        }
        public string RequestID
        {
            get {return m_RequestID;}
        }
        public string ApplicationID
        {
            get {return m_ApplicationID;}
        }
        public string RequestType
        {
            get {return m_RequestType;}
        }
        public string OverallResult
        {
            get {return m_OverallResult;}
        }
        public string TerminalID
        {
            get {return m_TerminalID;}
        }
        public string STAN
        {
            get {return m_STAN;}
        }
        public string TimeStamp
        {
            get {return m_TimeStamp;}
        }
        public string ApprovalCode
        {
            get {return m_ApprovalCode;}
        }
        public string ShiftNumber
        {
            get {return m_ShiftNumber;}
        }
        public string ClerkID
        {
            get {return m_ClerkID;}
        }
        public string Status
        {
            get {return m_Status;}
        }
        public string FirstTransactionDate
        {
            get {return m_FirstTransactionDate;}
        }
        public string LastTransactionDate
        {
            get {return m_LastTransactionDate;}
        }
        public string CircuitTotalsXML
        {
            get {return m_CircuitTotalsXML;}
        }
        public string Hardware
        {
            get {return m_Hardware;}
        }
        public string SerialNumber
        {
            get {return m_SerialNumber;}
        }
        public string Identification
        {
            get {return m_Identification;}
        }
        public string ConfigurationName
        {
            get {return m_ConfigurationName;}
        }
        public string ConfigurationVersion
        {
            get {return m_ConfigurationVersion;}
        }
        public string TerminalStatus
        {
            get {return m_TerminalStatus;}
        }
        public string TerminalSubStatus
        {
            get {return m_TerminalSubStatus;}
        }
        public string ReaderStatusIcc
        {
            get {return m_ReaderStatusIcc;}
        }
        public string ReaderStatusMagstripe
        {
            get {return m_ReaderStatusMagstripe;}
        }
        public string LocalPrinterStatus
        {
            get {return m_LocalPrinterStatus;}
        }

        #endregion

        private void BuildXML()
        {
        }

        private void ParseXML()
        {
            StringReader stringReader = new StringReader(m_XMLData);
            XmlReader xmlReader = XmlReader.Create(stringReader);
            // The current node's line and position are the only signal used to tell whether a
            // branch advanced the reader. The cast throws InvalidCastException if the reader does
            // not implement IXmlLineInfo.
            IXmlLineInfo lineInfo = (IXmlLineInfo)xmlReader;
            bool moved = false;

            while (moved || xmlReader.Read())
            {
                // Snapshot taken before any branch runs and compared at the end of the pass to
                // detect movement.
                int line = lineInfo.LineNumber;
                int position = lineInfo.LinePosition;
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Attribute-only branches such as this one leave the reader on the element.
                    // The position check then reports no move, and the next Read descends into the
                    // element's children, where nested elements are found.
                    if (xmlReader.Name == "ServiceResponse")
                    {
                        m_WorkstationID = xmlReader.GetAttribute("WorkstationID");
                        m_RequestID = xmlReader.GetAttribute("RequestID");
                        m_ApplicationID = xmlReader.GetAttribute("ApplicationID");
                        m_RequestType = xmlReader.GetAttribute("RequestType");
                        m_OverallResult = xmlReader.GetAttribute("OverallResult");
                    }
                    else if (xmlReader.Name == "Terminal")
                    {
                        m_TerminalID = xmlReader.GetAttribute("TerminalID");
                        m_STAN = xmlReader.GetAttribute("STAN");
                    }
                    else if (xmlReader.Name == "Authorisation")
                    {
                        m_TimeStamp = xmlReader.GetAttribute("TimeStamp");
                        m_ApprovalCode = xmlReader.GetAttribute("ApprovalCode");
                    }
                    else if (xmlReader.Name == "ShiftNumber")
                        m_ShiftNumber = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ClerkID")
                        m_ClerkID = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "Status")
                        m_Status = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "FirstTransactionDate")
                        m_FirstTransactionDate = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "LastTransactionDate")
                        m_LastTransactionDate = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "CircuitTotals")
                    {
                        // In C#, appending to a null string acts like appending to an empty one,
                        // so the first CircuitTotals starts the value and each further one is
                        // added after it. Example: two CircuitTotals elements with inner XML a and
                        // b give
                        // <CircuitTotals>a</CircuitTotals>CRLF<CircuitTotals>b</CircuitTotals>CRLF.
                        m_CircuitTotalsXML += "<CircuitTotals>";
                        // ReadInnerXml returns the content without the outer tags and moves past
                        // the end tag. The reader reports line breaks as a bare LF, and this
                        // widens each one back to CRLF.
                        m_CircuitTotalsXML += xmlReader.ReadInnerXml().Replace("\n", "\r\n");
                        m_CircuitTotalsXML += "</CircuitTotals>\r\n";
                    }
                    else if (xmlReader.Name == "Identification")
                    {
                        // Both attributes are read before ReadElementString, which moves the
                        // reader off the Identification element and its attributes.
                        m_Hardware = xmlReader.GetAttribute("Hardware");
                        m_SerialNumber = xmlReader.GetAttribute("SerialNumber");
                        m_Identification = xmlReader.ReadElementString();
                    }
                    else if (xmlReader.Name == "ConfigurationName")
                        m_ConfigurationName = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ConfigurationVersion")
                        m_ConfigurationVersion = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "TerminalStatus")
                        m_TerminalStatus = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "TerminalSubStatus")
                        m_TerminalSubStatus = xmlReader.ReadElementString();
                    else if (xmlReader.Name == "ReaderStatus")
                    {
                        // Attribute values are matched case-sensitively. A ReaderStatus whose
                        // Reader attribute is neither value is not consumed; its text node is
                        // visited by the following Read and ignored.
                        if (xmlReader.GetAttribute("Reader") == "Icc")
                        {
                            m_ReaderStatusIcc = xmlReader.ReadElementString();
                        }
                        else if (xmlReader.GetAttribute("Reader") == "Magstripe")
                        {
                            m_ReaderStatusMagstripe = xmlReader.ReadElementString();
                        }
                    }
                    else if (xmlReader.Name == "LocalPrinterStatus")
                        m_LocalPrinterStatus = xmlReader.ReadElementString();
                }
                // A read call above leaves the reader on the next node, which is handled without
                // another Read.
                moved = lineInfo.LineNumber != line || lineInfo.LinePosition != position;
            }
        }
    }
}
