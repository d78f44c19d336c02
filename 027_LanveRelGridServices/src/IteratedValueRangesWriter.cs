/*
 * Writes a matrix's values as a Values element with a count attribute taken from the iterator,
 * then one Value element per cell, indexed by the iterator's current index, for ValueRangesReader
 * to read back.
 */
using Prism.Runtime.Common.Serialization;
using System.Xml;

namespace LanveRel.GridServices
{
	public class IteratedValueRangesWriter : AbstractWriter
	{
        public static string VALUES_TAG = "Values";
		private IMatrixIterator iterator;

		public IteratedValueRangesWriter(IMatrixIterator iterator)
			: base("SSID", iterator)
		{
			this.iterator = iterator;
			this.StartElement = VALUES_TAG;
		}
		protected override void serializeObject(XmlTextWriter xtw)
		{
			ValueRangeWriter vrw = new ValueRangeWriter();

			xtw.WriteAttributeString("count", this.iterator.CountValues.ToString());
                    
			this.iterator.Reset();

			while (this.iterator.MoveNext())
			{
				// Null cells are skipped, so the written indices can have gaps.
				if (iterator.CurrentValue != null)
				{
					vrw.Serialize(this.iterator.CurrentValue, this.iterator.CurrentIndex.ToString(), xtw);
				}            
			}
		}
	}
}
