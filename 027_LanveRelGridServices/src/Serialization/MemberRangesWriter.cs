/*
 * Writes a collection of member ranges as a MemberRanges element, each item through
 * MemberRangeWriter, with the dimension unique name as an attribute.
 */
using System.Collections;
using System.IO;
using System.Xml;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class MemberRangesWriter : CollectionWriter
	{
		public static string MEMBERRANGES_TAG = "MemberRanges";
		public static string DIMENSION_ATT = "dimension";

		public MemberRangesWriter(MatrixRangeCollection items)
			: base(items.List, typeof(MemberRangeWriter))
		{
			this.StartElement = MEMBERRANGES_TAG;
		}

		public MemberRangesWriter(ArrayList items)
			: base(items, typeof(MemberRangeWriter))
		{
			this.StartElement = MEMBERRANGES_TAG;
		}

		public override void Serialize(StreamWriter streamWriter)
		{
			base.Serialize(streamWriter);
		}

		public override void Serialize(StreamWriter streamWriter, bool closeStream)
		{
			base.Serialize(streamWriter, closeStream);
		}

		public override void WriteAttributes(XmlTextWriter xtw)
		{
			// The dimension comes from the first item, so all items are taken to share one
			// dimension; an empty collection gets no dimension attribute.
			if (items.Count > 0)
			{
				MemberRange mRange = items[0] as MemberRange;
				xtw.WriteAttributeString(DIMENSION_ATT, mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName);
			}
		}
	}
}
