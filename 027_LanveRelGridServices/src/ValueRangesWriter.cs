/*
 * Writes a table of value ranges as a Values element with the table's count, and one Value element
 * per entry that uses the entry's key as its index.
 */
using Prism.Runtime.Common.Serialization;
using System.Xml;
using System.Collections;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.GridServices
{
	public class ValueRangesWriter : AbstractWriter
	{
        public static string VALUES_TAG = "Values";




		protected Hashtable values;

		public ValueRangesWriter(Hashtable values)
			: base("SSID", values)
		{
			this.values = values;
			this.StartElement = VALUES_TAG;
		}
		protected override void serializeObject(XmlTextWriter xtw)
		{
			IDictionaryEnumerator idi = this.values.GetEnumerator();				
			ValueRangeWriter vrw = new ValueRangeWriter();

			xtw.WriteAttributeString("count", values.Count.ToString());
	
			// Entries come out in Hashtable order; ValueRangesReader parses each key as an integer
			// index.
			while(idi.MoveNext())
			{
				vrw.Serialize(idi.Value as ValueRange, idi.Key.ToString(), xtw);
			}
		}
	}
}
