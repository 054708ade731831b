/*
 * Builds the outgoing ServiceRequest XML message eagerly. Each constructor copies its arguments,
 * stamps the current local time and calls BuildXML, whose text is then held in XMLData. The short
 * constructor leaves ApplicationID and the Flexo values null, so its message has neither an
 * ApplicationID attribute nor a Flexo element. The long constructor adds both when ApplicationID
 * equals the text of ServiceApplicationID.Flexo. The properties only read back what was passed in.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Specialized;

namespace RALSALIA.OPI.Message
{
    internal class ServiceRequest
    {
        private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

        private string m_XMLData;

        private string m_WorkstationID;
        private string m_RequestID;
        private string m_ApplicationID;
        private string m_RequestType;
        private string m_LanguageCode;
        private string m_POSTimeStamp;
        private string m_ShiftNumber;
        private string m_PrinterStatus;
        private string m_Target;
        private string m_FlexoServiceName;
        private string m_FlexoScriptName;
        private StringCollection m_FlexoParams;

        //Constructor
        public ServiceRequest(
            string WorkstationID,
            string RequestID,
            string RequestType,
            string LanguageCode,
            string ShiftNumber,
            string PrinterStatus,
            string Target
        ) {
            m_WorkstationID = WorkstationID;
            m_RequestID = RequestID;
            m_ApplicationID = null;
            m_RequestType = RequestType;
            m_LanguageCode = LanguageCode;
            // Taken in local time, with no offset and no fractional seconds. The T inside the
            // pattern is not a format specifier and is copied literally. Each constructor stamps
            // the moment the object is created.
            m_POSTimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            m_ShiftNumber = ShiftNumber;
            m_PrinterStatus = PrinterStatus;
            m_Target = Target;
            m_FlexoServiceName = null;
            m_FlexoScriptName = null;
            m_FlexoParams = null;
            BuildXML();
        }

        //Constructor
        public ServiceRequest(
            string WorkstationID,
            string RequestID,
            string ApplicationID,
            string RequestType,
            string LanguageCode,
            string ShiftNumber,
            string PrinterStatus,
            string Target,
            string FlexoServiceName,
            string FlexoScriptName,
            StringCollection FlexoParams
        ) {
            m_WorkstationID = WorkstationID;
            m_RequestID = RequestID;
            m_ApplicationID = ApplicationID;
            m_RequestType = RequestType;
            m_LanguageCode = LanguageCode;
            m_POSTimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            m_ShiftNumber = ShiftNumber;
            m_PrinterStatus = PrinterStatus;
            m_Target = Target;
            m_FlexoServiceName = FlexoServiceName;
            m_FlexoScriptName = FlexoScriptName;
            m_FlexoParams = FlexoParams;
            BuildXML();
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
        public string LanguageCode
        {
            get {return m_LanguageCode;}
        }
        public string POSTimeStamp
        {
            get {return m_POSTimeStamp;}
        }
        public string ShiftNumber
        {
            get {return m_ShiftNumber;}
        }
        public string PrinterStatus
        {
            get {return m_PrinterStatus;}
        }
        public string Target
        {
            get {return m_Target;}
        }
        public string FlexoServiceName
        {
            get {return m_FlexoServiceName;}
        }
        public string FlexoScriptName
        {
            get {return m_FlexoScriptName;}
        }
        public StringCollection FlexoParams
        {
            get {return m_FlexoParams;}
        }

        #endregion

        /// <summary>
        /// Writes the message through an indenting XmlWriter into a StringBuilder, then stores the
        /// text. The order of the Write calls fixes the element order: POSdata with its three
        /// children, then Target, then the optional Flexo block.
        /// </summary>
        private void BuildXML()
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            // When the target is a StringBuilder, the writer produces UTF-16 text and declares
            // encoding utf-16 regardless of this setting; the declaration is rewritten near the
            // end of this method.
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.IndentChars = "  ";
            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("ServiceRequest");
            xmlWriter.WriteAttributeString("WorkstationID", m_WorkstationID);
            xmlWriter.WriteAttributeString("RequestID", m_RequestID);
            // Omitted rather than written empty when null, as it is for every object made by the
            // short constructor.
            if (m_ApplicationID != null)
            {
                xmlWriter.WriteAttributeString("ApplicationID", m_ApplicationID);
            }
            xmlWriter.WriteAttributeString("RequestType", m_RequestType);

            xmlWriter.WriteStartElement("POSdata");
            xmlWriter.WriteAttributeString("LanguageCode", m_LanguageCode);
            xmlWriter.WriteElementString("POSTimeStamp", m_POSTimeStamp);
            xmlWriter.WriteElementString("ShiftNumber", m_ShiftNumber);
            xmlWriter.WriteElementString("PrinterStatus", m_PrinterStatus);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("Target", m_Target);

            // Compared case-sensitively against the string form. A null ApplicationID never
            // matches, so no Flexo block is written for it.
            if (m_ApplicationID == ServiceApplicationID.Flexo.ToString())
            {
                xmlWriter.WriteStartElement("Flexo");
                xmlWriter.WriteAttributeString("ServiceName", m_FlexoServiceName);
                xmlWriter.WriteAttributeString("ScriptName", m_FlexoScriptName);
                if (m_FlexoParams != null && m_FlexoParams.Count > 0)
                {
                    for (int i = 0; i < m_FlexoParams.Count; i++)
                    {
                        // Each parameter is inserted as raw markup without escaping, so each entry
                        // has to be well-formed XML on its own. The CRLF and four spaces put it on
                        // its own line, one level inside Flexo, because the writer does not indent
                        // raw content.
                        xmlWriter.WriteRaw("\r\n    " + m_FlexoParams[i]);
                    }
                    // Breaks the line and indents two spaces so the Flexo end tag lines up under
                    // its start tag.
                    xmlWriter.WriteRaw("\r\n  ");
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();
            // Closing completes the document and pushes any remaining output into the builder
            // before its text is read.
            xmlWriter.Close();
            // Rewrites the declared encoding so the text claims UTF-8. The string itself is still
            // UTF-16 in memory, so the declaration only holds once the text is encoded as UTF-8
            // for sending.
            stringBuilder.Replace("utf-16", "UTF-8");
            m_XMLData = stringBuilder.ToString();
        }

        private void ParseXML()
        {
        }
    }
}
