/*
 * Writes member ranges under the base collection tag with a count attribute. Each item goes to the
 * item writer after its CurrentIndex is set to the item's position.
 */
using System.Xml;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization.Ranges
{
	public class HierarchizedMemberRangesWriter : CollectionWriter
	{
		public static string MEMBERRANGES_TAG = "MemberRanges";

		protected int aggCounter;

		public HierarchizedMemberRangesWriter(MatrixRangeCollection items)
			: base(items.List, typeof(MemberRangeWriter))
		{
			this.StartElement = MEMBERRANGES_TAG;
		}
		protected override void serializeObject(XmlTextWriter xtw)
		{
			xtw.WriteStartElement(COLLECTION_TAG);			
			xtw.WriteAttributeString("count", items.Count.ToString());							
						
			for(int i = 0; i < items.Count; i++)
			{
				this.itemWriter.CurrentIndex = i;
				((ICollectionItemWriter)this.itemWriter).Serialize(items[i], xtw);
			}
            			
			xtw.WriteEndElement();
		}
	}
}
