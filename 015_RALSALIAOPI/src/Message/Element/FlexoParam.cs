/*
 * Builds a single <Param Name="...">value</Param> fragment from a name and a value at construction
 * and keeps it as XMLData.
 */
using System.Text;

namespace RALSALIA.OPI.Message.Element
{
	public class FlexoParam
	{
		private string m_XMLData;
		private string m_Name;
		private string m_Value;


		public FlexoParam(string Name, string Value)
		{
			m_Name = Name;
			m_Value = Value;
			BuildXML();
		}

		public string XMLData
		{
			get
			{
				return m_XMLData;
			}
		}
		public string Name
		{
			get
			{
				return m_Name;
			}
		}
		public string Value
		{
			get
			{
				return m_Value;
			}
		}

		private void BuildXML()
		{
			StringBuilder FlexoParamTmp = new StringBuilder();
			// Plain concatenation with no escaping: Name "A" and Value "1" give <Param
			// Name="A">1</Param>, and a null appends nothing.
			FlexoParamTmp.Append("<Param Name=\"");
			FlexoParamTmp.Append(m_Name);
			FlexoParamTmp.Append("\">");
			FlexoParamTmp.Append(m_Value);
			FlexoParamTmp.Append("</Param>");

			//Return XML as a string
			m_XMLData = FlexoParamTmp.ToString();
		}

		private void ParseXML()
		{
		}

	}
}
