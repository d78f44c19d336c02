using System;
using System.Xml;
using LanveRel.GridServices.Sorting;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Sorting;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanveRel.GridServices.Serialization.Sorting
{
	/// <summary>
	/// Holds objects that serialization framework will pass around
	/// to SortingInformationReader and SortingInformationWriter.
	/// 
	/// For the case of the reader the objects are read-only by the reader,
	/// whereas on the writer the report argument is written to.
	/// </summary>
	public class SortingInformationTag
	{
		#region Fields

		protected UalSession session;
		protected DataSource dataSource;
		protected SerializationContext context;
		protected Report report;

		#endregion //Fields

		#region Instance Ctor

		public SortingInformationTag(Report report, UalSession session, DataSource dataSource, SerializationContext context)
		{
			this.report = report;
			this.session = session;
			this.dataSource = dataSource;
			this.context = context;
		}

		#endregion //Instance Ctor

		#region Properties

		public UalSession UalSession
		{
			get { return this.session; }
		}

		public DataSource DataSource
		{
			get { return this.dataSource; }
		}

		public SerializationContext Context
		{
			get { return this.context; }
		}

		public Report Report
		{
			get { return this.report; }
		}

		#endregion //Properties
	}

    /// <summary>
    /// Schema:
    /// <SortingInfoCollection>
    ///     <SortingInfo type="">
    ///         <TextualSortingDimension dimension="" />
    ///         <NumericSortTuple>
    ///             AssignableDictionary
    ///         </NumericSortTuple>
    ///     </SortingInfo>
    /// </SortingInfoCollection>
    /// </summary>
	public class SortingInformationCollectionWriter : CollectionWriter
	{
		public static string SORTINGINFOCOLLECTION_TAG = "SortingInfoCollection";

		/// <summary>
		/// The base class writes each entry of items.List with a SortingInformationWriter inside
		/// the SortingInfoCollection element.
		/// </summary>
		public SortingInformationCollectionWriter(SortingInformationCollection items, Object serializationContext)
            : base(items.List, typeof(SortingInformationWriter), serializationContext)
		{
			this.StartElement = SORTINGINFOCOLLECTION_TAG;
        }

        /// <summary>
        /// The collection element carries no attributes.
        /// </summary>
        public override void WriteAttributes(XmlTextWriter xtw)
        {
        }
    }

    public class SortingInformationReader : IOrderedCollectionItemReader
    {
        protected int order;

        public SortingInformationReader()
            : base()
        {
        }

        #region IOrderedCollectionItemReader Members

        public int Order
        {
            get { return this.order; }
        }

        /// <summary>
        /// Name of the xml tag from which this class reads..
        /// </summary>
        public string ELEMENT_TAG
        {
            get { return SortingInformationWriter.SORTINGINFORMATION_TAG; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader">
        /// Points to the element this class is responsible for serializing in.
        /// Derived classes need to be aware of this.  When Read() is called,
        /// the reader has already verified the xsi:type and have created an instance
        /// of the class that should exist on that element.
        /// </param>
        /// <returns>An instance of a class based on the xsi:type of the element.</returns>
        public object ReadElement(XmlTextReader reader, object tag)
        {
            // The tag must be a SortingInformationTag, since its report, session, data source and
            // context are all used below.
            SortingInformationTag tempTag = tag as SortingInformationTag;

            // The element is expected to carry the type attribute. Enum.Parse throws if its value
            // is empty or is not a SortingType name.
            reader.MoveToAttribute(SortingInformationWriter.SORTING_TYPE_ATT);

            SortingInformation sortingInformation = new SortingInformation();
            sortingInformation.Type = (SortingType)Enum.Parse(typeof(SortingType), reader.Value);

            // This advances to the TextualSortingDimension child. The reader depends on the
            // writer's fixed order: type, then the dimension, then the tuple.
            reader.Read();

            reader.MoveToAttribute(SortingInformationWriter.DIMENSION_ATT);
            // The writer stores an empty name when there is no textual sort dimension, so an empty
            // value leaves DimensionForTextualSort unset.
            if (reader.Name.Equals(SortingInformationWriter.DIMENSION_ATT) && reader.Value != "")
            {
                // Look up the dimension range on the report's matrix by the saved name;
                // the object at this index is a DimensionRange.
                DimensionRange dimRange = tempTag.Report.Matrix.DimensionRanges[reader.Value] as DimensionRange;
                IDimension dim = dimRange.Dimensionality;


                sortingInformation.DimensionForTextualSort = dim;
            }

            // This moves on to NumericSortTuple, which the writer always emits.
            reader.Read();

            if (reader.Name.Equals("NumericSortTuple"))
            {
                reader.Read();
                // An empty tuple is written as an empty NumericSortTuple with no
                // AssignableDictionary inside, so ValuesTuple then stays as SortingInformation
                // creates it.
                if (reader.Name.Equals("AssignableDictionary"))
                {
                    //The deserialized members have to be matched to the member ranges of this matrix.
                    //To that end, we find the member's slicer range by its dimensionality and use
                    //the member's unique name to index into the member ranges for its specific element.

                    AssignableCollectionReader dictReader = new AssignableCollectionReader(tempTag.UalSession, tempTag.DataSource.Name);
                    AssignableDictionary dict = (AssignableDictionary)dictReader.Read(reader, tempTag.Context);
                    IMember tarMember = null;
                    MemberRange tarMemberRange = null;
                    // Capacity is the saved member count; the final count may be lower.
                    MatrixRangeCollection tmpCollection = new MatrixRangeCollection(dict.Count);
                    for (int i = 0; i < dict.Count; i++)
                    {
                        tarMember = dict[i] as IMember;
                        tarMemberRange = null;
                        // if we are dealing with an all member we won't have a parent dimension.
                        if (tarMember.ParentDimension != null)
                        {
                            string uniqueName = tarMember.ParentDimension.UniqueName;
                            tarMemberRange = tempTag.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(tarMember.ParentDimension.UniqueName).Children[tarMember.UniqueName] as MemberRange;
                            // A range is built for an unmatched member only when the internal
                            // matrix is empty. Otherwise the member is left out of the tuple.
                            if (tarMemberRange == null && tempTag.Report.Matrix.InternalMatrix.Count == 0)
                            {
                                LevelRange parentRange = ((DimensionRange)tempTag.Report.Matrix.DimensionRanges[tarMember.ParentDimension.UniqueName]).Children[tarMember.ParentLevel.UniqueName] as LevelRange;
                                tarMemberRange = new MemberRange(tarMember, parentRange, tempTag.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(tarMember.ParentDimension.UniqueName));
                            }
                        }
                        // Members that find no range are dropped, so the restored tuple can be
                        // shorter than the saved one.
                        if (tarMemberRange != null)
                        {

                            tmpCollection.Add(tarMemberRange);
                        }
                    }
                    sortingInformation.ValuesTuple = tmpCollection;
                }

            }
            return sortingInformation;
        }

        /// <summary>
        /// Without a tag there is no report to match members against, so nothing is read.
        /// </summary>
        public object ReadElement(XmlTextReader reader)
        {
            return null;
        }
        #endregion
    }

    public class SortingInformationWriter : IOrderedCollectionItemWriter
	{
		#region Fields

		protected int currentIndex = 0;
        /// <summary>
        /// The value stays -1 until Serialize is called with an order.
        /// </summary>
        protected int itemOrder = -1;

		#endregion //Fields

        #region Instance Methods

        public static string SORTINGINFORMATION_TAG = "SortingInfo";
        public static string TEXTUAL_SORTING_DIM_TAG = "TextualSortingDimension";
        public static string NUMERIC_SORTING_TUPLE_TAG = "NumericSortTuple";

        public static string DIMENSION_ATT = "dimension";
        public static string SORTING_TYPE_ATT = "type";


        public void Serialize(object item, XmlTextWriter xtw, int itemOrder)
        {
        }

        /// <summary>
        /// The tag carries the SerializationContext that is handed on to the member writer.
        /// </summary>
        public void Serialize(object item, XmlTextWriter xtw, int itemOrder, object tag)
        {
            // The order is kept so the collection framework can read it back through Order.
            this.itemOrder = itemOrder;
            ((ICollectionItemWriter)this).Serialize(item, xtw, tag);
        }

        #endregion // Instance Methods

        #region ICollectionItemWriter Members

        void ICollectionItemWriter.Serialize(object item, XmlTextWriter xtw)
        {
        }

        void ICollectionItemWriter.Serialize(object item, XmlTextWriter xtw, object tag)
        {
            SortingInformation sortingInformation = item as SortingInformation;

            xtw.WriteStartElement(SORTINGINFORMATION_TAG);
            xtw.WriteAttributeString(SORTING_TYPE_ATT, sortingInformation.Type.ToString());

            {
                xtw.WriteStartElement(TEXTUAL_SORTING_DIM_TAG);
                // An empty string is written rather than omitting the attribute, so the reader
                // always finds it and treats empty as "no dimension".
                xtw.WriteAttributeString(DIMENSION_ATT, (sortingInformation.DimensionForTextualSort != null) ? sortingInformation.DimensionForTextualSort.UniqueName : "");
                xtw.WriteEndElement();
            }
            
            {
                // The element is written even when the tuple is empty, keeping the layout the
                // reader steps through.
                xtw.WriteStartElement(NUMERIC_SORTING_TUPLE_TAG);
                // copy member range values into a member dictionary to serialize.
                //  sortingInformation.ValuesTuple is a MatrixRangeCollection full of MemberRanges, but we just need a member!
                if ((sortingInformation.ValuesTuple != null) && (sortingInformation.ValuesTuple.Count > 0))
                {
                    AssignableDictionary memberAssignableDict = new AssignableDictionary(sortingInformation.ValuesTuple.Count);

                    int s = 0;
                    for ( s = 0; s < sortingInformation.ValuesTuple.Count; s++)
                    {
                        // Every entry of ValuesTuple is assumed to be a MemberRange.
                        memberAssignableDict.Add((IAssignable)(sortingInformation.ValuesTuple[s] as MemberRange).Member);
                    }

                    SerializationContext context = tag as SerializationContext;
                    AssignableCollectionWriter wr = new AssignableCollectionWriter();
                    // CompleteDescription lets AssignableCollectionReader restore each member with
                    // the session and data source held in the tag.
                    wr.Write(memberAssignableDict, xtw, context,  SerializationType.CompleteDescription);
                }
                xtw.WriteEndElement();
            }

            xtw.WriteEndElement();
        }

        #endregion //ICollectionItemWriter Members

		#region Properties

		public int CurrentIndex
		{
			set { this.currentIndex = value; }
			get { return this.currentIndex; }
		}

		#endregion //Properties

        #region IOrderedCollectionItemWriter Members

        public int Order
        {
            get { return this.itemOrder; }
        }

        #endregion
    }
}
