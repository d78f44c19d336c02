/*
 * Writes the document's color table as XML inside a DimensionColorMapperDocument element, with one
 * Color element per table entry.
 */
using System.Xml;

using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.DimensionColorMapper.Serialization
{
	/// <summary>
	/// Summary description for DimensionColorMapperWriter.
	/// </summary>
    public class DimensionColorMapperWriter : AbstractWriter
	{
        public DimensionColorMapperWriter(DimensionColorMapperDocument parent)
            : base(parent.DID, parent)
		{
            // The reader's loop also stops on this element name.
            StartElement = "DimensionColorMapperDocument";
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
            DimensionColorMapperDocument dcmd = ObjectToWrite as DimensionColorMapperDocument;
			System.Collections.IDictionaryEnumerator enumerator = dcmd.Colors.GetEnumerator();
			while(enumerator.MoveNext())
			{
				// Each entry becomes a Color element with Key, then A, R, G and B as decimal
				// strings; for example, opaque white gives 255 for all four. Entries follow
				// Hashtable enumeration order, not insertion order.
				xtw.WriteStartElement("Color");
				xtw.WriteAttributeString("Key", (string)enumerator.Key);
				System.Drawing.Color c = (System.Drawing.Color)enumerator.Value;
				xtw.WriteAttributeString("A", c.A.ToString());
				xtw.WriteAttributeString("R", c.R.ToString());
				xtw.WriteAttributeString("G", c.G.ToString());
				xtw.WriteAttributeString("B", c.B.ToString());
				xtw.WriteEndElement();
			}
		}
	}
}
