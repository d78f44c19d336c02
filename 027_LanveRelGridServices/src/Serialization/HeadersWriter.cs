/*
 * Writes a Hashtable of headers as a Headers element: a count attribute, then one Header element
 * per value, written through HeaderWriter. Hashtable enumeration order is not fixed, so each
 * header's position travels in its own index attribute, not in the element order.
 */
using System.Xml;
using System.Collections;

using LanveRel.GridServices;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class HeadersWriter : AbstractWriter
	{
        public static string HEADERS_TAG = "Headers";

		protected Hashtable headers;

		public HeadersWriter(Hashtable headers) : base("SSID",headers)
		{
			this.headers = headers;
			StartElement = HEADERS_TAG;
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
			IDictionaryEnumerator ide = headers.GetEnumerator();
			HeaderWriter hw = new HeaderWriter();
			// The count includes entries that are not Header, but HeaderWriter writes nothing for
			// those. The reader stops at the end tag rather than relying on this number.
			xtw.WriteAttributeString("count", headers.Count.ToString());
			while (ide.MoveNext())
			{
			    hw.Serialize(ide.Value as Header, xtw);
			}
		}
	}
}
