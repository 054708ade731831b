/*
 * Builds the XML text of a CardServiceRequest message from values given once at construction. The
 * constructor stores them, stamps the current local time and calls BuildXML, which writes the
 * document into a string with an XmlWriter. XMLData then returns that fixed text, and the other
 * properties echo the inputs. Nothing changes afterwards, so a different request needs a new
 * instance.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace RALSALIA.OPI.Message
{
	internal class CardServiceRequest
	{
		private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

		/// <summary>
		/// Serialized message, set only by BuildXML at the end of construction.
		/// </summary>
		private string m_XMLData;
		private string m_WorkstationID;
		private string m_RequestID;
		private string m_RequestType;
		private string m_LanguageCode;
		/// <summary>
		/// Local time of construction, formatted yyyy-MM-ddTHH:mm:ss with no offset or fractional
		/// seconds.
		/// </summary>
		private string m_POSTimeStamp;
		private string m_ShiftNumber;
		private string m_ClerkID;
		private string m_PrinterStatus;
		private string m_JournalPrinterStatus;
		private string m_EJournalSatus;
		/// <summary>
		/// Header and footer lines are written as raw markup with no escaping, so each must already
		/// be well-formed XML or null.
		/// </summary>
		private string m_PrinterTicketHeader1;
		private string m_PrinterTicketHeader2;
		private string m_PrinterTicketHeader3;
		private string m_PrinterTicketHeader4;
		private string m_PrinterTicketHeader5;
		private string m_PrinterTicketFooter1;
		private string m_PrinterTicketFooter2;
		private string m_PrinterTicketFooter3;
		private string m_PrinterTicketFooter4;
		private string m_PrinterTicketFooter5;
		private string m_Currency;
		private string m_TotalAmount;

		public CardServiceRequest(string WorkstationID,
								string RequestID,
								string RequestType,
								string LanguageCode,
								string ShiftNumber,
								string ClerkID,
								string PrinterStatus,
								string JournalPrinterStatus,
								string EJournalStatus,
								string PrinterTicketHeader1,
								string PrinterTicketHeader2,
								string PrinterTicketHeader3,
								string PrinterTicketHeader4,
								string PrinterTicketHeader5,
								string PrinterTicketFooter1,
								string PrinterTicketFooter2,
								string PrinterTicketFooter3,
								string PrinterTicketFooter4,
								string PrinterTicketFooter5,
								string Currency,
								string TotalAmount)
		{
			m_WorkstationID = WorkstationID;
			m_RequestID = RequestID;
			m_RequestType= RequestType;
			m_LanguageCode = LanguageCode;
			// The stamp is taken here at construction, not when XMLData is read.
			m_POSTimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
			m_ShiftNumber = ShiftNumber;
			m_ClerkID = ClerkID;
			m_PrinterStatus = PrinterStatus;
			m_JournalPrinterStatus = JournalPrinterStatus;
			m_EJournalSatus = EJournalStatus;
			m_PrinterTicketHeader1 = PrinterTicketHeader1;
			m_PrinterTicketHeader2 = PrinterTicketHeader2;
			m_PrinterTicketHeader3 = PrinterTicketHeader3;
			m_PrinterTicketHeader4 = PrinterTicketHeader4;
			m_PrinterTicketHeader5 = PrinterTicketHeader5;
			m_PrinterTicketFooter1 = PrinterTicketFooter1;
			m_PrinterTicketFooter2 = PrinterTicketFooter2;
			m_PrinterTicketFooter3 = PrinterTicketFooter3;
			m_PrinterTicketFooter4 = PrinterTicketFooter4;
			m_PrinterTicketFooter5 = PrinterTicketFooter5;
			m_Currency = Currency;
			m_TotalAmount= TotalAmount;

			// BuildXML must run last, after every field is set, because it reads them all and
			// fixes XMLData for the life of the instance.
			BuildXML();
		}

		public string XMLData
		{
			get
			{
				return m_XMLData;
			}
		}
		public string WorkstationID
		{
			get
			{
				return m_WorkstationID;
			}
		}
		public string RequestID
		{
			get
			{
				return m_RequestID;
			}
		}
		public string RequestType
		{
			get
			{
				return m_RequestType;
			}
		}
		public string LanguageCode
		{
			get
			{
				return m_LanguageCode;
			}
		}
		public string POSTimeStamp
		{
			get
			{
				return m_POSTimeStamp;
			}
		}
		public string ShiftNumber
		{
			get
			{
				return m_ShiftNumber;
			}
		}
		public string ClerkID
		{
			get
			{
				return m_ClerkID;
			}
		}
		public string PrinterStatus
		{
			get
			{
				return m_PrinterStatus;
			}
		}
		public string JournalPrinterStatus
		{
			get
			{
				return m_JournalPrinterStatus;
			}
		}
		public string EJournalSatus
		{
			get
			{
				return m_EJournalSatus;
			}
		}
		public string PrinterTicketHeader1
		{
			get
			{
				return m_PrinterTicketHeader1;
			}
		}
		public string PrinterTicketHeader2
		{
			get
			{
				return m_PrinterTicketHeader2;
			}
		}
		public string PrinterTicketHeader3
		{
			get
			{
				return m_PrinterTicketHeader3;
			}
		}
		public string PrinterTicketHeader4
		{
			get
			{
				return m_PrinterTicketHeader4;
			}
		}
		public string PrinterTicketHeader5
		{
			get
			{
				return m_PrinterTicketHeader5;
			}
		}
		public string PrinterTicketFooter1
		{
			get
			{
				return m_PrinterTicketFooter1;
			}
		}
		public string PrinterTicketFooter2
		{
			get
			{
				return m_PrinterTicketFooter2;
			}
		}
		public string PrinterTicketFooter3
		{
			get
			{
				return m_PrinterTicketFooter3;
			}
		}
		public string PrinterTicketFooter4
		{
			get
			{
				return m_PrinterTicketFooter4;
			}
		}
		public string PrinterTicketFooter5
		{
			get
			{
				return m_PrinterTicketFooter5;
			}
		}
		public string Currency
		{
			get
			{
				return m_Currency;
			}
		}
		public string TotalAmount
		{
			get
			{
				return m_TotalAmount;
			}
		}

		private void BuildXML()
		{
			StringBuilder XMLData = new StringBuilder();
			// With a StringBuilder target the writer declares utf-16 whatever Encoding says; the
			// Replace after Close rewrites that declaration.
			XmlWriterSettings XMLSettings = new XmlWriterSettings(); 
			XMLSettings.Encoding = Encoding.UTF8; 
			XMLSettings.Indent = true; 
			XMLSettings.IndentChars = "  "; 
			XmlWriter XMLWriter = XmlWriter.Create(XMLData, XMLSettings);

			//Version
			XMLWriter.WriteStartDocument();

			//CardServiceRequest
			XMLWriter.WriteStartElement("CardServiceRequest");
			// Attribute values are escaped by the writer, unlike the raw ticket lines.
			XMLWriter.WriteAttributeString("WorkstationID", m_WorkstationID); 
			XMLWriter.WriteAttributeString("RequestID", m_RequestID); 
			XMLWriter.WriteAttributeString("RequestType", m_RequestType); 

			//POSdata
			XMLWriter.WriteStartElement("POSdata"); 
			XMLWriter.WriteAttributeString("LanguageCode", m_LanguageCode); 
			// Element order inside POSdata is fixed: timestamp, shift, clerk, the three printer
			// statuses, then the optional header and footer blocks.
			XMLWriter.WriteElementString("POSTimeStamp", m_POSTimeStamp);
			XMLWriter.WriteElementString("ShiftNumber", m_ShiftNumber);
			XMLWriter.WriteElementString("ClerkID", m_ClerkID);
			XMLWriter.WriteElementString("PrinterStatus", m_PrinterStatus);
			XMLWriter.WriteElementString("JournalPrinterStatus", m_JournalPrinterStatus);
			XMLWriter.WriteElementString("E-JournalStatus", m_EJournalSatus);
			
			//PrinterTicketHeader
			if(m_PrinterTicketHeader1 != null)
			{
				XMLWriter.WriteStartElement("PrinterTicketHeader"); 
				// Raw writes skip the writer's indentation, so each line gets its own CRLF and six
				// spaces, one level inside the element's four-space indent, and the closing "\r\n
				// " puts the end tag back in the element's column.
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketHeader1);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketHeader2);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketHeader3);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketHeader4);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketHeader5);
				XMLWriter.WriteRaw( "\r\n    ");
				XMLWriter.WriteEndElement(); 
			}

			//PrinterTicketFooter
			if(m_PrinterTicketFooter1 != null)
			{
				XMLWriter.WriteStartElement("PrinterTicketFooter");
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketFooter1);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketFooter2);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketFooter3);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketFooter4);
				XMLWriter.WriteRaw( "\r\n      " + m_PrinterTicketFooter5);
				XMLWriter.WriteRaw( "\r\n    ");
				XMLWriter.WriteEndElement(); 
			}

			//Close POSData
			XMLWriter.WriteEndElement();

			//TotalAmount
			XMLWriter.WriteStartElement("TotalAmount");
			XMLWriter.WriteAttributeString("Currency", m_Currency);
			XMLWriter.WriteString(m_TotalAmount);
			XMLWriter.WriteEndElement();

			// CardCircuitCollection
			XMLWriter.WriteStartElement("CardCircuitCollection");
			XMLWriter.WriteEndElement();

			//Close CardServiceRequest
			XMLWriter.WriteEndElement();

			// close file
			XMLWriter.WriteEndDocument();
			// Flush and Close must come before the StringBuilder is read, or buffered output would
			// be missing.
			XMLWriter.Flush(); 
			XMLWriter.Close(); 

			//Change Encoding
			XMLData.Replace("utf-16", "UTF-8");

			// The Replace above changes every "utf-16" in the text, not only the declaration, so
			// the same string inside a value is changed too.
			m_XMLData = XMLData.ToString();
		}

		private void ParseXML()
		{
		}
	}
}
