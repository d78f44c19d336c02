/*
 * Writes a Hashtable of tuple header sizes as a TupleHeaders element with a count attribute and
 * one TupleHeader child per entry, each carrying key and size. TupleHeaderTableReader reads this
 * format back.
 */
using System.Xml;
using System.Collections;

using Prism.Libraries;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class TupleHeaderTableWriter : AbstractWriter
	{
		protected Hashtable headers;

		public TupleHeaderTableWriter(Hashtable headers) : base("SSID", headers)
		{
			this.headers = headers;

			// The root element name is TupleHeaders, the tag TupleHeaderTableReader looks for.
			this.StartElement = TupleHeaderTableWriter.HEADERS_TAG;
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
			IDictionaryEnumerator enumerator = headers.GetEnumerator();

            // The count attribute must come before the first child element, because XmlTextWriter
            // accepts attributes only while the start tag is still open.
            xtw.WriteAttributeString("count", headers.Count.ToString());

			// Hashtable enumeration order is not defined, so entries can come out in any order.
			// The reader stores them in a Hashtable as well, so order does not matter there.
			while (enumerator.MoveNext())
			{
				xtw.WriteStartElement(TupleHeaderTableWriter.HEADER_TAG);
				xtw.WriteAttributeString("key", 
					enumerator.Key.ToString());
				// The reader parses size with int.Parse, so values must be integers whose ToString
				// produces digits.
				xtw.WriteAttributeString("size",
					enumerator.Value.ToString());
				xtw.WriteEndElement();
			}
		}

		public static string HEADERS_TAG = "TupleHeaders";
		public static string HEADER_TAG = "TupleHeader";
	}
}
