/*
 * Parses the XML text of a CardServiceResponse message into string fields at construction, then
 * exposes them read-only. ParseXML walks the document forward once with an XmlReader, and each
 * known element name fills its own group of fields from attributes. Elements not listed are passed
 * over, and any attribute or element that never appears leaves its field null.
 */
using System.IO;
using System.Xml;

namespace RALSALIA.OPI.Message
{
	public class CardServiceResponse
	{
		private const string XMLNS = "http://www.nrf-arts.org/IXRetail/namespace";

		private string m_XMLData;
		private string m_WorkstationID;
		private string m_RequestID;
		private string m_RequestType;
		private string m_OverallResult;
		private string m_TerminalID;
		private string m_STAN;
		private string m_LanguageCode;
		private string m_Currency;
		private string m_TotalAmount;
		private string m_TimeStamp;
		private string m_ApprovalCode;
		private string m_TrxReferenceNumber;
		private string m_MaskedCardNumber;
		private string m_AcquirerBatch;
		private string m_CardCircuit;
		private string m_ReceiptCopies;
		private string m_RequestSignature;
		private string m_OriginalWorkstationID;
		private string m_OriginalRequestID;
		private string m_OriginalRequestType;
		private string m_OriginalOverallResult;

		/// <summary>
		/// A null string or malformed XML throws out of the constructor, since ParseXML catches no
		/// reader exceptions.
		/// </summary>
		public CardServiceResponse(string XMLData)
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
		public string OverallResult
		{
			get
			{
				return m_OverallResult;
			}
		}
		public string TerminalID
		{
			get
			{
				return m_TerminalID;
			}
		}
		public string STAN
		{
			get
			{
				return m_STAN;
			}
		}
		public string LanguageCode
		{
			get
			{
				return m_LanguageCode;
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
		public string TimeStamp
		{
			get
			{
				return m_TimeStamp;
			}
		}
		public string ApprovalCode
		{
			get
			{
				return m_ApprovalCode;
			}
		}
		public string TrxReferenceNumber
		{
			get
			{
				return m_TrxReferenceNumber;
			}
		}
		public string MaskedCardNumber
		{
			get
			{
				return m_MaskedCardNumber;
			}
		}
		public string AcquirerBatch
		{
			get
			{
				return m_AcquirerBatch;
			}
		}
		public string CardCircuit
		{
			get
			{
				return m_CardCircuit;
			}
		}
		public string ReceiptCopies
		{
			get
			{
				return m_ReceiptCopies;
			}
		}
		public string RequestSignature
		{
			get
			{
				return m_RequestSignature;
			}
		}
		public string OriginalWorkstationID
		{
			get
			{
				return m_OriginalWorkstationID;
			}
		}
		public string OriginalRequestID
		{
			get
			{
				return m_OriginalRequestID;
			}
		}
		public string OriginalRequestType
		{
			get
			{
				return m_OriginalRequestType;
			}
		}
		public string OriginalOverallResult
		{
			get
			{
				return m_OriginalOverallResult;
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
			// skipRead reuses the node that a reader-advancing call left current, so it is
			// examined without an extra Read that would skip it.
			while (skipRead || xr.Read())
			{
				skipRead = false;
				// An element that appears more than once overwrites its fields each time, so the
				// last one wins.
				if (xr.NodeType == System.Xml.XmlNodeType.Element)
				{
					// Name includes any namespace prefix, so a prefixed element does not match
					// these names.
					if (xr.Name == "CardServiceResponse")
					{
						m_WorkstationID = xr.GetAttribute("WorkstationID");
						m_RequestID = xr.GetAttribute("RequestID");
						m_RequestType = xr.GetAttribute("RequestType");
						// OverallResult is kept as the raw attribute text; no value is checked or
						// mapped.
						m_OverallResult = xr.GetAttribute("OverallResult");
					}
					else if (xr.Name == "Terminal")
					{
						m_TerminalID = xr.GetAttribute("TerminalID");
						m_STAN = xr.GetAttribute("STAN");
					}
					else if (xr.Name == "Tender")
					{
						// Only LanguageCode is read from Tender; the reader then moves on into
						// whatever the element contains.
						m_LanguageCode = xr.GetAttribute("LanguageCode");
					}
					else if (xr.Name == "TotalAmount")
					{
						m_Currency = xr.GetAttribute("Currency");
						// ReadElementString moves past the element onto the following node, which the
						// loop then handles without another Read; it throws if TotalAmount has child elements.
						m_TotalAmount = xr.ReadElementString();
						skipRead = true;
					}
					else if (xr.Name == "Authorisation")
					{
						// All Authorisation details come from attributes; the element's content is
						// not read.
						m_TimeStamp = xr.GetAttribute("TimeStamp");
						m_ApprovalCode = xr.GetAttribute("ApprovalCode");
						m_TrxReferenceNumber = xr.GetAttribute("TrxReferenceNumber");
						m_MaskedCardNumber = xr.GetAttribute("MaskedCardNumber");
						m_AcquirerBatch = xr.GetAttribute("AcquirerBatch");
						m_CardCircuit = xr.GetAttribute("CardCircuit");
						m_ReceiptCopies = xr.GetAttribute("ReceiptCopies");
						m_RequestSignature = xr.GetAttribute("RequestSignature");
					}
					else if (xr.Name == "OriginalHeader")
					{
						// Attribute names are case-sensitive, so here it reads WorkStationID with
						// a capital S, unlike the root element's WorkstationID.
						m_OriginalWorkstationID = xr.GetAttribute("WorkStationID");
						m_OriginalRequestID = xr.GetAttribute("RequestID");
						m_OriginalRequestType = xr.GetAttribute("RequestType");
						m_OriginalOverallResult = xr.GetAttribute("OverallResult");
					}
				}
			} 
		}
	}
}
