/*
 * Writes a list of fields as a Fields element with a count attribute and one Field child per
 * entry, through FieldWriter.
 */
using Prism.Runtime.Common.Serialization;
using System.Collections;
using System.Xml;

namespace LanveRel.GridServices.Serialization
{
	public class FieldsWriter : AbstractWriter
	{
		public static string FIELDS_TAG = "Fields";

		protected ArrayList fields;

		public FieldsWriter(ArrayList fields)
			: base("SSID", fields)
		{
			this.fields = fields;
			this.StartElement = FIELDS_TAG;
		}
		protected override void serializeObject(XmlTextWriter xtw)
		{
			FieldWriter fw = new FieldWriter();
			xtw.WriteAttributeString("count", fields.Count.ToString());
			for(int i = 0; i < fields.Count; i++)
			{
				// An entry that is not a FieldRange becomes null, and FieldWriter writes nothing
				// for it.
				fw.Serialize(fields[i] as FieldRange, xtw);				
			}
		}
	}
}
