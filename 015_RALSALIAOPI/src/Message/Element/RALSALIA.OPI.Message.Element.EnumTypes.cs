/*
 * Enumerations that select single or double height and width for a text line.
 */
using System;
using System.Xml.Schema;

namespace RALSALIA.OPI.Message.Element
{
	public enum TextLineHeight
	{
		Single				= 0x00,
		Double				= 0x01
	}
	public enum TextLineWidth
	{
		Single      		= 0x00,
		Double      		= 0x01
	}
}
