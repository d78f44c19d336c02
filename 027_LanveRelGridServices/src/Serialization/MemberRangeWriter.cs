/*
 * Writes one member range as a MemberRange element that MemberRangeReader reads back. It carries
 * order, key, child count, the aggregation, visibility and expanded flags as 1 or 0, and the
 * dimension unique name. An hdbs flag marks an optional wrapped DataBoundStyle child, and a Keys
 * child lists the child keys. The overloads that take an order set it and then forward to the
 * two-argument Serialize; tag arguments are ignored.
 */
using System;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using System.Text;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.GridServices.Serialization
{
	public class MemberRangeWriter : IOrderedCollectionItemWriter
	{

				public static string MEMBERRANGE_TAG = "MemberRange";
		public static string MEMBERRANGE_HASCHILDREN_TAG = "hasChildren";
        public static string MEMBERRANGE_ISAGGREGATION_TAG = "isAggregation";
        public static string MEMBERRANGE_VISIBLE_TAG = "isVisible";
		public static string MEMBERRANGE_DIMENSION_UNIQUENAME = "dimension";
		public static string MEMBERRANGE_ISEXPANDED_TAG = "isExpanded";
		public static string MEMBERRANGE_HAS_DBSTYLE = "hdbs";




		protected int currentIndex;
		protected bool isNested;
		/// <summary>
		/// Stays -1 until an overload that takes an order is called; later two-argument calls reuse
		/// the last order set.
		/// </summary>
		protected int itemOrder = -1;

		public MemberRangeWriter()
		{
			this.isNested = true;
		}

		public MemberRangeWriter(bool isNested)
		{
			this.isNested = isNested;
		}

		#region ICollectionItemWriter Members

		public void Serialize(object item, XmlTextWriter xtw, int itemOrder, object tag)
		{
			this.Serialize(item, xtw, itemOrder);
		}

		public void Serialize(object item, XmlTextWriter xtw, int itemOrder)
		{
			this.itemOrder = itemOrder;
			this.Serialize(item, xtw);
		}

		public void Serialize(object item, XmlTextWriter xtw, object tag)
		{
			this.Serialize(item, xtw);
		}

		/// <summary>
		/// The item must be a MemberRange; the expanded flag is looked up in the owning report's
		/// matrix rather than stored on the range.
		/// </summary>
		public void Serialize(object item, XmlTextWriter xtw)
		{
			MemberRange mRange = item as MemberRange;

			xtw.WriteStartElement(MEMBERRANGE_TAG);
			xtw.WriteAttributeString("order", this.itemOrder.ToString());
			xtw.WriteAttributeString("key", mRange.Key);
			xtw.WriteAttributeString("count", mRange.Children.Count.ToString());
            xtw.WriteAttributeString(MEMBERRANGE_ISAGGREGATION_TAG, mRange.IsAggregation ? "1" : "0"); 
            xtw.WriteAttributeString(MEMBERRANGE_VISIBLE_TAG, mRange.Visible ? "1" : "0");
			xtw.WriteAttributeString(MEMBERRANGE_DIMENSION_UNIQUENAME, mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName);

			bool expanded = false;
			MemberRangeCollection expandableCollection;
			// A range counts as expanded when the matrix holds an expandable collection for its
			// dimension's unique name and that collection contains the range's key; MatrixReader
			// refills these collections from the isExpanded flag.
			if (mRange.ParentReport.Matrix.ExpandableMemberRangeCollections.ContainsKey(mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName))
			{
				expandableCollection = mRange.ParentReport.Matrix.ExpandableMemberRangeCollections[mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName] as MemberRangeCollection;
				if (expandableCollection.ContainsKey(mRange.Key))
				{
					expanded = true;
				}			
			}

			xtw.WriteAttributeString(MEMBERRANGE_ISEXPANDED_TAG, expanded ? "1" : "0");	


			// The hdbs flag tells MemberRangeReader whether to step into the Range.DataBoundStyle
			// child that follows.
			xtw.WriteAttributeString(MEMBERRANGE_HAS_DBSTYLE, mRange.DataBoundStyle == null ? "0" : "1");	
			if (mRange.DataBoundStyle != null)
			{
				xtw.WriteStartElement("Range.DataBoundStyle");
				mRange.DataBoundStyle.GetXml().WriteTo(xtw);
				xtw.WriteEndElement();
			}

			StringBuilder childrenKeys = new StringBuilder();

			// Child keys are joined with semicolons and no trailing separator: children A, B and C
			// give "A;B;C", one child gives "A", and none leaves the builder empty.
			if (mRange.Children.Count > 1)
			{
				for(int i = 0; i < mRange.Children.Count - 1; i++)
				{						
					childrenKeys.Append((mRange.Children[i] as MemberRange).Key + ";");	
				}						
				childrenKeys.Append((mRange.Children[mRange.Children.Count - 1] as MemberRange).Key);	
			}				
			else if (mRange.Children.Count == 1)
			{						
				childrenKeys.Append(mRange.Children[0].Key);											
			}

			// Keys is written only when there are children, which matches the reader, since it
			// looks for Keys only when count is above zero.
			if (mRange.Children.Count > 0)
			{						
				xtw.WriteStartElement("Keys");						
				// The keys are written as text, so markup characters in a key are escaped.
				xtw.WriteString(childrenKeys.ToString());
				xtw.WriteEndElement();
			}

			xtw.WriteEndElement();
		}

		public int CurrentIndex
		{
			get{return this.currentIndex;}
			set{this.currentIndex = value;}
		}

		#endregion

		#region IOrderedCollectionItemWriter Members

		public int Order
		{
			get{return itemOrder;}
		}

		#endregion

		public bool IsNested
		{
			get{return isNested;}
			set{isNested = value;}
		}
	}
}
