/*
 * Reads the Fields element written by FieldsWriter into a table of FieldRange objects keyed by
 * field key.
 */
using System;
using Prism.Runtime.Common.Serialization;
using System.Collections;
using System.Xml;

namespace LanveRel.GridServices.Serialization
{
	public class FieldsReader : AbstractReader
	{
		protected Hashtable fields = new Hashtable();
		public FieldsReader() : base("SSID")
		{			                        							
		}

		public Hashtable Fields
		{
			get{return fields;}
		}

		public override void ReadElement(XmlTextReader reader)
		{
			// Skips forward to the Fields element, so the reader may start on an earlier node.
			while (!reader.Name.Equals("Fields"))
			{
				reader.Read();
			}

			reader.MoveToAttribute("count");
			int fieldsCount = int.Parse(reader.Value);

			// A zero or negative count returns at once and leaves the table empty.
			if (fieldsCount <= 0)
				return;
			
			while (!reader.Name.Equals("Fields") || !reader.NodeType.Equals(XmlNodeType.EndElement))
			{
				reader.Read();
				if (reader.Name.Equals(FieldWriter.FIELD_TAG) && reader.NodeType.Equals(XmlNodeType.Element))
				{
					reader.MoveToAttribute("key");
					string key = reader.Value;
					reader.MoveToAttribute("name");
					string name = reader.Value;
					reader.MoveToAttribute("size");
					int size = int.Parse(reader.Value);

					// Only name, key and size are read back; AutoSize is always set false,
					// whatever the autosize attribute holds, and Hashtable.Add throws on a
					// repeated key.
					FieldRange field = new FieldRange(name, key);
					field.Size = size;
					field.AutoSize = false;
					
					fields.Add(field.Key, field);
				}
			}
		}
	}
}
