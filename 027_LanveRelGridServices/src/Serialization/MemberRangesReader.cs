/*
 * Collects the MemberRangeStruct items read by MemberRangeReader into a table keyed by unique name
 * and captures the dimension attribute of the MemberRanges element; MatrixReader reads both.
 */
using Prism.Runtime.Common.Serialization;
using LanveRel.GridServices;
using System.Collections;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Serialization
{
	public class MemberRangesReader : DataCollectionReader
	{
		protected MemberRangeStruct[] mStructs;
		protected Hashtable mTable;
		protected int iCounter; 
		protected string dimensionUniqueName = string.Empty;

		public MemberRangesReader(DataSource dataSource)
			: base(dataSource, new MemberRangeReader(dataSource)) {}

		public MemberRangesReader(DataSource dataSource, SlicerRange sRange)
			: base(dataSource, new MemberRangeReader(dataSource, sRange)) {}

		public Hashtable Items
		{
			get{return mTable;}
		}

		public string DimensionUniqueName
		{
			get{return dimensionUniqueName;}
		}

		public override void OnNewItem(object item)
		{
			// The table is created on the first item and sized by the base counter. Items are
			// stored only while that counter is above zero, and a repeated unique name makes
			// Hashtable.Add throw.
			if (mTable == null)
			{
				mTable = new Hashtable(counter);
			}

			if (counter > 0)
			{
				mTable.Add(((MemberRangeStruct)item).UniqueName, item);
				iCounter++;
			}
		}

		public override void ReadAttributes(XmlTextReader reader)
		{					
			reader.MoveToAttribute(MemberRangesWriter.DIMENSION_ATT);
			dimensionUniqueName = reader.Value;			
		}

		
	}
}
