/*
 * Reads one MemberRange element, as MemberRangeWriter writes it, into a MemberRangeStruct that
 * MatrixReader later turns into a member range. The reader must sit on the element itself, because
 * attributes are read from the current node. It then advances past an optional style child, and
 * into the Keys child when there are children.
 */
using System;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Serialization
{
	public class MemberRangeReader : IOrderedCollectionItemReader
	{					
		protected int order;

		protected DataSource dataSource;
		protected SlicerRange sRange;	
		protected string childrenKeys;

		public MemberRangeReader(DataSource dataSource)
		{
			this.dataSource = dataSource;            
		}

		public MemberRangeReader(DataSource dataSource, SlicerRange sRange)
		{
			this.dataSource = dataSource;
			this.sRange = sRange;	        
		}
		public SlicerRange SlicerRange
		{
			get{return sRange;}
			set{this.sRange = value;}
		}

		#region ICollectionItemReader Members

		public string ELEMENT_TAG{get{return MemberRangeWriter.MEMBERRANGE_TAG;}}

		public object ReadElement(XmlTextReader reader, object tag)
		{
			
			return null;
		}

		public object ReadElement(XmlTextReader reader)
		{			

			// An element without attributes yields null.
			if (reader.HasAttributes)
			{
				MemberRangeStruct mRangeStruct = new MemberRangeStruct();
				reader.MoveToAttribute("key");
				mRangeStruct.UniqueName = reader.Value;

				// count must hold an integer, or int.Parse throws.
				reader.MoveToAttribute("count");
				mRangeStruct.ChildrenCount = int.Parse(reader.Value);

                // Each flag is optional. When present it is true only for the value 1 and false
                // for any other integer; when absent, the struct keeps its default.
                if (reader.GetAttribute(MemberRangeWriter.MEMBERRANGE_ISAGGREGATION_TAG) != null)
                {
                    reader.MoveToAttribute(MemberRangeWriter.MEMBERRANGE_ISAGGREGATION_TAG);
                    mRangeStruct.IsAggregation = int.Parse(reader.Value) == 1 ? true : false;
                }
                if (reader.GetAttribute(MemberRangeWriter.MEMBERRANGE_VISIBLE_TAG) != null)
                {
                    reader.MoveToAttribute(MemberRangeWriter.MEMBERRANGE_VISIBLE_TAG);
                    mRangeStruct.IsVisible = int.Parse(reader.Value) == 1 ? true : false;
                }
                if (reader.GetAttribute(MemberRangeWriter.MEMBERRANGE_DIMENSION_UNIQUENAME) != null)
                {
                    reader.MoveToAttribute(MemberRangeWriter.MEMBERRANGE_DIMENSION_UNIQUENAME);
                    mRangeStruct.DimensionUniqueName = reader.Value;
                }
                if (reader.GetAttribute(MemberRangeWriter.MEMBERRANGE_ISEXPANDED_TAG) != null)
                {
                    reader.MoveToAttribute(MemberRangeWriter.MEMBERRANGE_ISEXPANDED_TAG);
                    mRangeStruct.IsExpanded = int.Parse(reader.Value) == 1 ? true : false; 
                }
				// The two reads move from the attribute to the Range.DataBoundStyle wrapper and
				// then to its first child, the style's own element, which is handed to
				// XmlAble.Create.
				if (reader.GetAttribute(MemberRangeWriter.MEMBERRANGE_HAS_DBSTYLE) == "1")
				{
					reader.Read();
					reader.Read();
					mRangeStruct.DataBoundStyle = XmlAble.Create(reader.ReadXElement(), true) as DataBoundStyle;
					reader.Read();
				}
				// Child keys come from the Keys element as one string split on semicolons, so
				// "A;B;C" gives three keys; with a count of zero no Keys element is sought.
				if (mRangeStruct.ChildrenCount > 0)
				{
					while(!reader.Name.Equals("Keys"))
					{
						reader.Read();
					}
					mRangeStruct.ChildrenKeys 
						= reader.ReadString().Split(';');
				}
				return mRangeStruct;
			}
			return null;
		}

		#endregion

		#region IOrderedCollectionItemReader Members

		public int Order
		{
			get{return order;}

		}

		#endregion
	}
}
