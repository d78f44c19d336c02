/*
 * Rebuilds a report matrix from the Matrix element that MatrixWriter produces. ReadElement walks
 * the nodes until the Matrix end tag and passes each child section to its own reader. MemberRanges
 * elements restore the member ranges of the matching slicer range, the Values element fills the
 * matrix's values, and the Tuples element fills its indexed records. All these readers write into
 * the matrix and its report, which are the shared state. The loop relies on the sections arriving
 * in the order the writer emits them.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;

namespace LanveRel.GridServices.Serialization
{
	public class MatrixReader : AbstractReader
	{


		protected ReportMatrix matrix;

		public MatrixReader(ReportMatrix matrix) : base("SSID", matrix)
		{
            this.matrix = matrix;
		}

		public override void ReadElement(XmlTextReader reader)
		{
			while (reader.Read())
			{
				if (reader.Name.Equals(MatrixWriter.MATRIX_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				if (reader.Name.Equals(MemberRangesWriter.MEMBERRANGES_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					
                    MemberRangesReader mRangesReader 
						= new MemberRangesReader(matrix.Report.Query.DataSource);
					mRangesReader.ReadElement(reader);

					// The slicer range is found by the dimension attribute of the MemberRanges
					// element; if none matches, the member ranges that were read are dropped.
					SlicerRange slRange 
						= matrix.SlicerRanges.FindSlicerRangeByDimensionality(mRangesReader.DimensionUniqueName);

                    if (slRange != null)
                    {
                
                        MemberReadOnlyCollection members =
                            (slRange.Slicer as MemberSlicer).GetMemberCollection();

                        MemberRangeStruct mRangeStruct = null;
                        MemberRange mRange = null;

                        // Members are restored in the slicer's own member order, not the order in
                        // the file, and slicer members with no entry in the file are skipped.
                        for(int i = 0; i < members.Count; i++)
                        {
                            mRangeStruct 
                                = mRangesReader.Items[members[i].UniqueName] as MemberRangeStruct;

                            if (mRangesReader.Items.ContainsKey(members[i].UniqueName))
                            {
                                mRange = slRange.AddNewMemberFromStruct(mRangeStruct);

                                // Expanded members are recorded per dimension unique name; the
                                // collection is created on first use and the same member is never
                                // added twice.
                                if (mRangeStruct.IsExpanded)
                                {
                                    if(matrix.ExpandableMemberRangeCollections.ContainsKey(mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName))
                                    {
                                        MemberRangeCollection mColl 
                                            = matrix.ExpandableMemberRangeCollections[mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName] as MemberRangeCollection;

                                        if(! mColl.ContainsKey(mRange.Member.UniqueName))
                                            mColl.Add(mRange);

                                    }
                                    else
                                    {
                                        MemberRangeCollection mColl = new MemberRangeCollection();
                                        mColl.Add(mRange);
                                        matrix.ExpandableMemberRangeCollections.Add(mRange.SlicerRange.DimensionRange.Dimensionality.UniqueName, mColl);
                                    }
                                }

                                if (mRange.IsModified)
                                    matrix.AddModifiedMemberRange(mRange);

                            }
                        }
                    }
					// Ranges are refreshed after every MemberRanges element, even when no slicer
					// range matched.
					matrix.RefreshRanges();
				}
				else if (reader.Name.Equals(MemberRangesWriter.MEMBERRANGES_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{

				}
				else if (reader.Name.Equals(ValueRangesWriter.VALUES_TAG) && reader.NodeType == XmlNodeType.Element)
				{					
					ValueRangesReader vrReader = new ValueRangesReader(matrix.Report); 
					vrReader.ReadElement(reader);
				}
				else if (reader.Name.Equals(TuplesWriter.TUPLES_TAG) && reader.NodeType == XmlNodeType.Element)
				{					
					// TuplesReader looks up each tuple member in the matrix's dimension ranges;
					// MatrixWriter writes the MemberRanges sections before the Tuples element.
					TuplesReader recordsReader = new TuplesReader(matrix.Report);
					recordsReader.ReadElement(reader);
				}				
			}
		}
	}
}
