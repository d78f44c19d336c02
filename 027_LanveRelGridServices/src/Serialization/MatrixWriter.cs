/*
 * Writes a report matrix as one Matrix element. It holds a count of dimension ranges, a
 * MemberRanges section per slicer range, the values when the matrix is not empty, and finally the
 * tuples of every record.
 */
using Prism.Runtime.Common.Serialization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices.Serialization
{
	public class MatrixWriter
	{
		public static string MATRIX_TAG = "Matrix";
		public static string EXPANDABLE_MEMBERS = "ExpandableMembers";



		protected ReportMatrix matrix;

		public MatrixWriter()
		{			
		}

		public MatrixWriter(ReportMatrix matrix)
		{
			this.matrix = matrix;
		}

		public void SerializeTuples(XmlTextWriter xtw)
		{
			
		}

		public void Serialize(XmlTextWriter xtw)
		{
			xtw.WriteStartElement(MATRIX_TAG);


			xtw.WriteAttributeString("count", matrix.DimensionRanges.Count.ToString());


			// In service mode the matrix is replaced by a fresh one built from the same report.
			// The count above still comes from the original, and the Matrix property returns the
			// new matrix afterwards.
			if (this.IsInServiceMode)
			{
				matrix = new ReportMatrix(this.matrix.Report);	
			}

			MemberRangesWriter mrw =  null; 
			for(int i = 0; i < matrix.SlicerRanges.Count; i++)
			{
				mrw = new MemberRangesWriter(matrix.SlicerRanges[i].Children);
				mrw.Serialize(xtw);
			}
            

            if (!matrix.IsEmpty)
            {
                IteratedValueRangesWriter vrw =
                    new IteratedValueRangesWriter(this.matrix.GetIterator());
                vrw.Serialize(xtw);
            }

			TuplesWriter records = new TuplesWriter(matrix.GetIterator());
			records.Serialize(xtw);

			xtw.WriteEndElement();
		}

		public ReportMatrix Matrix
		{
			get{return matrix;}
		}

		public bool IsInServiceMode
		{
			set;get;
		}
	}
}
