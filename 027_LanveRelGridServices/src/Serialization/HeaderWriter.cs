/*
 * Writes a single header as an empty Header element with index and size attributes, and writes
 * nothing for null.
 */
using System;
using System.Xml;

using LanveRel.GridServices;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class HeaderWriter
	{
		public static string HEADER_TAG = "Header";


		public HeaderWriter()
		{

		}

		public void Serialize(Header header, XmlTextWriter xtw)
		{
			if(header == null) return;

			xtw.WriteStartElement(HEADER_TAG);
			xtw.WriteAttributeString("index",header.Index.ToString());
			xtw.WriteAttributeString("size",header.Size.ToString());
			xtw.WriteEndElement();
		}
	}
}
