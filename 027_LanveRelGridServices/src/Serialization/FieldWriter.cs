/*
 * Writes one FieldRange as a Field element with key, name, autosize and size attributes; a null
 * field writes nothing. FieldsReader reads key, name and size back.
 */
using System.Xml;

namespace LanveRel.GridServices.Serialization
{
	public class FieldWriter
	{
		public static string FIELD_TAG = "Field";

		public FieldWriter()
		{
		}

		public void Serialize(FieldRange field, XmlTextWriter xtw)
		{
			if (field == null)
				return;

			xtw.WriteStartElement(FIELD_TAG);					

			xtw.WriteAttributeString("key", field.Key);
			xtw.WriteAttributeString("name", field.Value);
			xtw.WriteAttributeString("autosize", field.AutoSize?"true":"false");
			xtw.WriteAttributeString("size", field.Size.ToString());

			xtw.WriteEndElement();
		}
	}
}
