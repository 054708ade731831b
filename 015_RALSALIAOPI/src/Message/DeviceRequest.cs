/*
 * Parses a DeviceRequest message at construction into string fields describing output to a device,
 * input to collect and a command. ParseXML walks the XML forward with an XmlReader, reading the
 * attributes of known elements and, for Output and Command, their content as well.
 */
using System;
using System.IO;
using System.Xml;

namespace RALSALIA.OPI.Message
{
	public class DeviceRequest
	{
		private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

		private string m_XMLData;
		private string m_WorkstationID;
		private string m_RequestID;
		private string m_RequestType;
		private string m_OutDeviceTarget;
		private string m_ReceiptCopies;
		private string m_TicketType;
		private string m_OutputXML;
		private string m_InDeviceTarget;
		private string m_MinLength;
		private string m_MaxLength;
		private string m_TimeOut;
		private string m_UnpredictableNumber;
		private string m_Command;

		public DeviceRequest(string XMLData)
		{
			m_XMLData = XMLData;
			ParseXML();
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
		public string OutDeviceTarget
		{
			get
			{
				return m_OutDeviceTarget;
			}
		}
		public string ReceiptCopies
		{
			get
			{
				return m_ReceiptCopies;
			}
		}
		public string TicketType
		{
			get
			{
				return m_TicketType;
			}
		}
		public string OutputXML
		{
			get
			{
				return m_OutputXML;
			}
		}
		public string InDeviceTarget
		{
			get
			{
				return m_InDeviceTarget;
			}
		}
		public string MinLength
		{
			get
			{
				return m_MinLength;
			}
		}


		public string MaxLength
		{
			get
			{
				return m_MaxLength;
			}
		}
		public string TimeOut
		{
			get
			{
				return m_TimeOut;
			}
		}
		public string UnpredictableNumber
		{
			get
			{
				return m_UnpredictableNumber;
			}
		}
		public string Command
		{
			get
			{
				return m_Command;
			}
		}

		private void BuildXML()
		{
		}

		private void ParseXML()
		{
			StringReader xrdr = new StringReader(m_XMLData);

			System.Xml.XmlReader xr = System.Xml.XmlReader.Create(xrdr);

			bool skipRead = false;
			// skipRead keeps the node that ReadInnerXml or ReadElementString moved onto, so the
			// loop handles it without a Read that would pass over it.
			while(skipRead || xr.Read())
			{
				skipRead = false;
				if (xr.NodeType == System.Xml.XmlNodeType.Element)
				{
					if (xr.Name == "DeviceRequest")
					{
						m_WorkstationID = xr.GetAttribute("WorkstationID");
						m_RequestID = xr.GetAttribute("RequestID");
						m_RequestType = xr.GetAttribute("RequestType");
					}
					else if (xr.Name == "Output")
					{
						// These attributes must be read before ReadInnerXml, which moves the
						// reader past the element.
						m_OutDeviceTarget = xr.GetAttribute("OutDeviceTarget");
						m_ReceiptCopies = xr.GetAttribute("ReceiptCopies");
						m_TicketType = xr.GetAttribute("TicketType");
						// Every Output element is appended, so two of them give
						// "<Output>A</Output>\r\n<Output>B</Output>\r\n", while target, copies and
						// ticket type keep only the last one's values; the null start counts as
						// empty in the concatenation.
						m_OutputXML += "<Output>";
						// The reader returns line breaks as "\n", and they are turned into CRLF
						// here.
						m_OutputXML += xr.ReadInnerXml().Replace("\n", "\r\n"); 
						m_OutputXML += "</Output>\r\n";
						skipRead = true;
					}
					else if (xr.Name == "Input")
					{
						m_InDeviceTarget = xr.GetAttribute("InDeviceTarget");
					}
					else if (xr.Name == "Command")
					{
						m_MinLength = xr.GetAttribute("MinLength");
						m_MaxLength = xr.GetAttribute("MaxLength");
						m_TimeOut = xr.GetAttribute("TimeOut");
						m_UnpredictableNumber = xr.GetAttribute("UnpredictableNumber");
						// The command is the element's text only; a Command with child elements
						// makes ReadElementString throw.
						m_Command = xr.ReadElementString();
						skipRead = true;
					}
				}
			} 
		}
	}
}
