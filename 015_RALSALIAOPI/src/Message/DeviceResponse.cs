/*
 * Builds the XML text of a DeviceResponse reply from values fixed at construction, giving the
 * result of a device output and, optionally, a value read from an input device. The constructor
 * stores the values and calls BuildXML, which writes the document into a string. XMLData returns
 * that string, and the other properties echo the inputs.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace RALSALIA.OPI.Message
{
	internal class DeviceResponse
	{
		private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

		private string m_XMLData;
		private string m_WorkstationID;
		private string m_RequestID;
		private string m_RequestType;
		private string m_OverallResult;
		private string m_OutDeviceTarget;
		private string m_OutResult;
		private string m_InDeviceTarget;
		private string m_InResult;
		private string m_InNumber;
		private string m_InString;
		private string m_InBoolean;

		public DeviceResponse(string WorkstationID,
							string RequestID,
							string RequestType, 
							string OverallResult,
							string OutDeviceTarget, 
							string OutResult,
							string InDeviceTarget, 
							string InResult, 
							string InNumber, 
							string InString, 
							string InBoolean)
		{
			m_WorkstationID = WorkstationID;
			m_RequestID = RequestID;
			m_RequestType = RequestType;
			m_OverallResult = OverallResult;
			m_OutDeviceTarget = OutDeviceTarget;
			m_OutResult = OutResult;
			m_InDeviceTarget = InDeviceTarget;
			m_InResult = InResult;
			m_InNumber = InNumber;
			m_InString = InString;
			m_InBoolean = InBoolean;
			// BuildXML runs last because it reads every field; the text is fixed once it returns.
			BuildXML();
		}

		// Output-only response: no input part is sent.
		public DeviceResponse(string WorkstationID, string RequestID, string RequestType, string OverallResult, string OutDeviceTarget, string OutResult)
			: this(WorkstationID, RequestID, RequestType, OverallResult, OutDeviceTarget, OutResult, null, null, null, null, null)
		{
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
		public string OverallResult
		{
			get
			{
				return m_OverallResult;
			}
		}
		public string OutDeviceTarget
		{
			get
			{
				return m_OutDeviceTarget;
			}
		}
		public string OutResult
		{
			get
			{
				return m_OutResult;
			}
		}
		public string InDeviceTarget
		{
			get
			{
				return m_InDeviceTarget;
			}
		}
		public string InResult
		{
			get
			{
				return m_InResult;
			}
		}
		public string InNumber
		{
			get
			{
				return m_InNumber;
			}
		}
		public string InString
		{
			get
			{
				return m_InString;
			}
		}
		public string InBoolean
		{
			get
			{
				return m_InBoolean;
			}
		}

		private void BuildXML()
		{
			StringBuilder XMLData = new StringBuilder();
			XmlWriterSettings XMLSettings = new XmlWriterSettings(); 
			XMLSettings.Encoding = Encoding.UTF8; 
			XMLSettings.Indent = true; 
			XMLSettings.IndentChars = "  "; 
			XmlWriter XMLWriter = XmlWriter.Create(XMLData, XMLSettings);

			//Version
			XMLWriter.WriteStartDocument();
			
			//Root Node
			XMLWriter.WriteStartElement("DeviceResponse"); 
			// The four root attributes are always written, in this order.
			XMLWriter.WriteAttributeString("WorkstationID", m_WorkstationID); 
			XMLWriter.WriteAttributeString("RequestID", m_RequestID); 
			XMLWriter.WriteAttributeString("RequestType", m_RequestType); 
			XMLWriter.WriteAttributeString("OverallResult", m_OverallResult); 

			//Output
			XMLWriter.WriteStartElement("Output");
			XMLWriter.WriteAttributeString("OutDeviceTarget", m_OutDeviceTarget);
			XMLWriter.WriteAttributeString("OutResult", m_OutResult);
			XMLWriter.WriteEndElement();

			// Input needs InDeviceTarget, InResult and at least one value; otherwise the whole
			// element is left out, as with the six-argument constructor, which passes null for all
			// five.
			if(m_InDeviceTarget != null && m_InResult != null)
			{
				//Input
				if( m_InNumber != null || m_InString != null || m_InBoolean != null)
				{
					XMLWriter.WriteStartElement("Input");
					XMLWriter.WriteAttributeString("InDeviceTarget", m_InDeviceTarget);
					XMLWriter.WriteAttributeString("InResult", m_InResult);

					//InputValue
					XMLWriter.WriteStartElement("InputValue");

					// Each value is written only when non-null, in the order InNumber, InString,
					// InBoolean; e.g. InNumber "5" alone gives <Input
					// ...><InputValue><InNumber>5</InNumber></InputValue></Input>.
					if(m_InNumber != null)
					{
						XMLWriter.WriteElementString("InNumber", m_InNumber);
					}
					if(m_InString != null)
					{
						XMLWriter.WriteElementString("InString", m_InString);
					}
					if(m_InBoolean != null)
					{
						XMLWriter.WriteElementString("InBoolean", m_InBoolean);
					}
					// The first close ends InputValue and the second ends Input; DeviceResponse is
					// closed after the if.
					XMLWriter.WriteEndElement();
					XMLWriter.WriteEndElement();
				}
			}
	
			//Close DeviceResponse Tag
			XMLWriter.WriteEndElement();

			// close file
			XMLWriter.WriteEndDocument();
			// Flush and Close come before the StringBuilder is read, so no buffered output is
			// lost.
			XMLWriter.Flush(); 
			// The StringBuilder target makes the writer declare utf-16 whatever Encoding says; the
			// Replace that follows swaps every "utf-16" in the text for "UTF-8", values included.
			XMLWriter.Close(); 

			//Change Encoding
			XMLData.Replace("utf-16", "UTF-8");

			//Return XML as a string
			m_XMLData = XMLData.ToString();
		}

		private void ParseXML()
		{
		}
	}
}
