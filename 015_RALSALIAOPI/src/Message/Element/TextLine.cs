/*
 * Builds one <TextLine> fragment at construction from a text plus width and height settings. The
 * enum constructor turns the settings into their member names, so both constructors reach BuildXML
 * with strings.
 */
using System;
using System.Text;


namespace RALSALIA.OPI.Message.Element
{
	public class TextLine
	{
		private string m_XMLData;
		private string m_Text;
		private string m_Width;
		private string m_Height;

		public TextLine(string Text, TextLineWidth Width, TextLineHeight Height)
		{
			m_Text = Text;
			m_Width = Width.ToString();
			m_Height = Height.ToString();

			BuildXML();
		}

		public TextLine(string Text, string Width, string Height)
		{
			m_Text = Text;
			m_Width = Width;
			m_Height = Height;

			BuildXML();
		}

		public string XMLData
		{
			get
			{
				return m_XMLData;
			}
		}

		public string Text
		{
			get
			{
				return m_Text;
			}
		}

		public string Width
		{
			get
			{
				return m_Width;
			}
		}

		public string Height
		{
			get
			{
				return m_Height;
			}
		}

		private void BuildXML()
		{
			StringBuilder TextLineTmp = new StringBuilder();
			TextLineTmp.Append("<TextLine");

			// Only the exact, case-sensitive name "Double" adds an attribute; any other width or
			// height, null included, adds none, so Width "Double" with any other Height gives
			// <TextLine Width="Double">text</TextLine>.
			if (m_Width == TextLineWidth.Double.ToString())
			{
				TextLineTmp.Append(" Width=\"Double\""); 
			}
			if (m_Height == TextLineHeight.Double.ToString())
			{
				TextLineTmp.Append(" Height=\"Double\""); 
			}

			TextLineTmp.Append(">");
			// "&" and "<" are escaped so the XML stays well formed; other characters go out as given.
			TextLineTmp.Append((m_Text ?? "").Replace("&", "&amp;").Replace("<", "&lt;"));
			TextLineTmp.Append("</TextLine>");

			//Return XML as a string
			m_XMLData = TextLineTmp.ToString();
		}

		private void ParseXML()
		{
		}

	}
}
