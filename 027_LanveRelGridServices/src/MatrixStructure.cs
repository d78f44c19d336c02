/*
 * Holds a snapshot of a matrix: slicer and dimension ranges, sets keyed by name, indexed records
 * with their values, the layout style and an empty flag. The full constructor keeps references to
 * the passed lists and dictionary. It builds a lookup of dimension ranges by their dimension's
 * unique name and notes the first vertical range's dimension as the first row dimension and the
 * first horizontal one as the first column dimension. The parameterless constructor leaves the
 * collections empty, both first dimensions null and the layout as Pivot.
 */
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.GridServices
{
	internal class MatrixStructure
	{
		private List<SlicerRange> sRanges = new List<SlicerRange>();
		private List<DimensionRange> dRanges = new List<DimensionRange>();
		/// <summary>
		/// Keyed by Dimensionality.UniqueName; two ranges on the same dimension make the full
		/// constructor throw, because Dictionary.Add rejects a duplicate key.
		/// </summary>
		private Dictionary<string, DimensionRange> dRangesTable = new Dictionary<string, DimensionRange>();
		private Dictionary<string, Set> sets = new Dictionary<string, Set>();
		/// <summary>
		/// Each stays null when no range of that direction is passed.
		/// </summary>
		private IDimension firstColDimension, firstRowDimension;

		/// <summary>
		/// The full constructor assigns indexedRecords, values and reportLayout; otherwise both
		/// lists stay empty and reportLayout stays Pivot.
		/// </summary>
		private List<IMember[]> indexedRecords = new List<IMember[]>();
		private List<double> values = new List<double>();

		private bool isEmpty;

		private ReportLayoutStyle reportLayout = ReportLayoutStyle.Pivot;

		public MatrixStructure() { }

		public MatrixStructure(List<SlicerRange> slicerRanges, List<DimensionRange> dRanges, Dictionary<string, Set> sets,
			ReportLayoutStyle reportLayout, List<IMember[]> indexedRecords, List<double> values, bool isEmpty)
		{
			this.sRanges = slicerRanges;
			this.dRanges = dRanges;
			this.sets = sets;
			// A range whose direction is neither vertical nor horizontal still goes into the table
			// but never sets a first dimension.
			dRangesTable = new Dictionary<string, DimensionRange>(dRanges.Count);
			bool firstRowFound = false;
			bool firstColFound = false;

			// With ranges [vertical A, horizontal B, vertical C], A becomes the first row
			// dimension and B the first column dimension, while C is only added to the table.
			for (int i = 0; i < dRanges.Count; ++i)
			{
				if (dRanges[i].Direction == LayoutDirection.vertical)
				{
					if (!firstRowFound)
					{
						firstRowDimension = dRanges[i].Dimensionality;
						firstRowFound = true;
					}
				}
				else if (dRanges[i].Direction == LayoutDirection.horizontal && !firstColFound)
				{
					firstColDimension = dRanges[i].Dimensionality;
					firstColFound = true;
				}
				dRangesTable.Add(dRanges[i].Dimensionality.UniqueName, dRanges[i]);
			}

			this.reportLayout = reportLayout;
			this.indexedRecords = indexedRecords;
			this.values = values;
			this.isEmpty = isEmpty;
		}

		public List<SlicerRange> SlicerRanges { get { return sRanges; } }
		public List<DimensionRange> DimensionRanges { get { return dRanges; } }
		public Dictionary<string, Set> Sets { get { return sets; } }
		public Dictionary<string, DimensionRange> DimensionRangesTable { get { return dRangesTable; } }
		public IDimension FirstColumnDimension { get { return firstColDimension; } }
		public IDimension FirstRowDimension { get { return firstRowDimension; } }
		public ReportLayoutStyle ReportLayout { get { return reportLayout; } }
		public List<IMember[]> IndexedRecords { get { return indexedRecords; } }
		public List<double> Values { get { return values; } }

		public bool IsEmpty { get { return isEmpty; } }
	}
}
