/*
 * Part of Report that turns the matrix's ranges and sets into query inputs. GenerateSetTable
 * indexes the matrix sets by dimension unique name. GenerateSetQuery walks panel ranges and their
 * dimension children, putting one section per dimension on rows or columns by direction and adding
 * background sets as scope. OptimizeQuery rebuilds one axis of a cloned query from the set table.
 * Row, column and background set properties gather sets by layout direction, while
 * ApplyQuickFunctions and RemoveTotal edit a set's slicer members and calculations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Tools.Collections;


using UalQuery = Prism.Libraries.QuestionComposition.Data.Query;

namespace LanveRel.GridServices
{
	#region delegates

	public partial class Report
	{
		/// <summary>
		/// Drag handlers receive the range under the drag as sender; the others take a plain
		/// object.
		/// </summary>
		public delegate void ReportNewRangeEventHandler(object sender, ReportNewRangeEventArgs e);
		public delegate void ReportDragOverEventHandler(IMatrixRange sender, ReportDragEventArgs e);
		public delegate void ReportDragDropEventHandler(IMatrixRange sender, ReportDragEventArgs e);
		public delegate void ReportMetaDataModifiedEventHandler(object sender);
		public delegate void ReportNewMemberRangeEventHandler(object sender, ReportNewMemberRangeEventArgs e);
		public delegate void ReportExecutionFinishedHandler(object sender, ReportExecutionFinishedEventArgs e);

		#endregion delegates

		public MemberDictionary BackgroundTuple
		{
			// Yields one member for each slicer range with no direction. The slicer range at index
			// i is paired with the dimension range at the same index i, so the two lists must line
			// up. A background set with that dimension supplies its slicer's first parameter
			// value; otherwise the slicer range's own first parameter does, and the as-cast gives
			// null for a non-IMember value.
			get
			{
				MemberDictionary ret = new MemberDictionary();
				SlicerRange tmpSR = null;
				bool found = false;

				for (int i = 0; i < matrix.SlicerRanges.Count; ++i)
				{
					tmpSR = (SlicerRange)matrix.SlicerRanges[i];
					if (tmpSR.Direction == LayoutDirection.none)
					{
						IDimension dim = ((DimensionRange)(matrix.DimensionRanges[i])).Dimensionality;
						found = false;
						for (int j = 0; j < matrix.BackgoundSets.Count; ++j)
						{
							if (((Set)matrix.BackgoundSets[j]).Dimensionality.Equals(dim))
							{
								ret.Add(((IParameterized)((Set)matrix.BackgoundSets[j]).Slicer).Parameters[0].Value as IMember);
								found = true;
								break;
							}
						}
						if (!found)
							ret.Add(((IParameterized)tmpSR.Slicer).Parameters[0].Value as IMember);
					}
				}
				return ret;
			}
		}


		public UalQuery OptimizeQuery(int index, Axis axis)
		{
			// Builds the full set query first, then rebuilds the requested axis from it.
			return OptimizeQuery(GenerateSetQuery(), index, axis);
		}

		/// <summary>
		/// Clones the query, clears the chosen axis on the clone, and refills it with one section
		/// per dimension of the original axis, keeping the original order.
		/// </summary>
		public UalQuery OptimizeQuery(UalQuery ualQuery, int index, Axis axis)
		{
			UalQuery ret = ualQuery.Clone();

			QuerySection section = null;
			ISlicer slicer = null;
			Hashtable sets = GenerateSetTable();
			// oldQuery is the axis on the input query, and newQuery is the same axis on the clone
			// that gets cleared and refilled.
			QuerySectionCollection oldQuery = axis == Axis.Rows ? ualQuery.Rows : ualQuery.Columns,
				newQuery = axis == Axis.Rows ? ret.Rows : ret.Columns;

			newQuery.Clear();

			// Because index is reset to 0, the next loop runs no iterations and every section is
			// built from the set table, whatever index the caller passed.
			index = 0;

			for (int i = 0; i < index; ++i)
			{
				string dimName = oldQuery[i].Dimension.UniqueName;
				slicer = ((DimensionRange)matrix.DimensionRanges[dimName]).SlicerRanges[0].Slicer;

				// create the new query section
				section = new QuerySection();
				section.Slicers.Add(slicer);
				newQuery.Add(section);
				// A dimension with expandable member ranges in the matrix carries them as the
				// members to drill.
				if (matrix.ExpandableMemberRangeCollections.ContainsKey(slicer.Dimensionality.UniqueName))
					section.MembersToDrill = matrix.ExpandableMemberRangeCollections[slicer.Dimensionality.UniqueName] as MemberRangeCollection;

			}
			for (int i = index; i < oldQuery.Count; ++i)
			{
				string dimName = oldQuery[i].Dimension.UniqueName;
				// A Hashtable returns null for a missing key, so a dimension with no entry in the
				// set table throws here.
				slicer = ((Set)sets[dimName]).Slicer;

				// create the new query section
				section = new QuerySection();
				section.Slicers.Add(slicer);
				newQuery.Add(section);
				if (matrix.ExpandableMemberRangeCollections.ContainsKey(slicer.Dimensionality.UniqueName))
					section.MembersToDrill = matrix.ExpandableMemberRangeCollections[slicer.Dimensionality.UniqueName] as MemberRangeCollection;
			}

			return ret;
		}

		public UalQuery GenerateSetQuery()
		{
			// Sections follow panel order, then child order within each panel; for example, a
			// panel with vertical A and horizontal B gives rows [A] and columns [B]. Each child
			// must be a DimensionRange whose dimension has a set, or a null is dereferenced.
			UalQuery ret = new UalQuery(query.DataSource);
			Hashtable sets = GenerateSetTable();
			QuerySection section = null;
			DimensionRange dimRange = null;
			PanelRange panelRange = null;

			for (int panelIdx = 0; panelIdx < this.Matrix.PanelRanges.Count; ++panelIdx)
			{
				panelRange = this.Matrix.PanelRanges[panelIdx] as PanelRange;
				for (int children = 0; children < panelRange.Children.Count; children++)
				{
					// we must have access to the DimensionRanges
					dimRange = panelRange.Children[children] as DimensionRange;

					// Create the new query section
					section = new QuerySection();
					section.Slicers.Add(((Set)sets[dimRange.Dimensionality.UniqueName]).Slicer);
					if (matrix.ExpandableMemberRangeCollections.ContainsKey(dimRange.Dimensionality.UniqueName))
						section.MembersToDrill = matrix.ExpandableMemberRangeCollections[dimRange.Dimensionality.UniqueName] as MemberRangeCollection;

					// Any direction other than vertical, including none, goes to columns.
					if (dimRange.Direction.Equals(LayoutDirection.vertical))
					{
						ret.Rows.Add(section);
					}
					else
					{
						ret.Columns.Add(section);
					}
				}
			}

			// Background sets get no axis section; their slicers are added to the query scope
			// instead.
			for (int i = 0; i < matrix.BackgoundSets.Count; ++i)
			{
				ret.Scope.Add(((Set)matrix.BackgoundSets[i]).Slicer);
			}

			return ret;
		}

		public Hashtable GenerateSetTable()
		{
			// When two sets share a dimension, the first one in matrix.Sets is kept and later ones
			// are skipped.
			Hashtable sets = new Hashtable(matrix.Sets.Count);
			for (int i = 0; i < matrix.Sets.Count; ++i)
			{
				Set set = (Set)matrix.Sets[i];
				if (sets.Contains(set.Dimensionality.UniqueName) == false)
					sets.Add(set.Dimensionality.UniqueName, set);
			}
			return sets;
		}

		/// <summary>
		/// Finds the set used by the slicer applied to the specified dimension
		/// </summary>
		/// <param name="dimension"></param>
		/// <returns></returns>
		public Set FindSetByDimensionality(IDimension dimension)
		{
			// Uses == on IDimension, which is reference equality, and returns the first match or
			// null.
			for (int i = 0; i < matrix.Sets.Count; ++i)
			{
				Set set = (Set)matrix.Sets[i];
				if (set.Dimensionality == dimension)
					return set;
			}
			return null;
		}

		/// <summary>
		/// Finds the set used by the Panel applied to the specified dimension
		/// </summary>
		/// <param name="dimension"></param>
		/// <returns></returns>
		public Set FindPanelSetByDimensionality(IDimension dimension)
		{
			if (matrix == null)
				return null;

			// Searches the original sets and skips any whose UniqueID is among the background
			// sets, returning the first remaining set with the same dimension reference, or null.
			var sets = matrix.OriginalSets.OfType<Set>();

			return sets.FirstOrDefault(
				s => s.Dimensionality == dimension && !matrix.BackgoundSets.Contains(s.UniqueID));
		}

		public ArrayList RowSets
		{
			// Takes dimension ranges whose first slicer range is vertical, in range order. A
			// dimension without a set gets a new Set built from its slicer range's slicer, which
			// this getter returns but does not store.
			get
			{
				ArrayList ret = new ArrayList();
				Set set = null;
				for (int i = 0; i < matrix.DimensionRanges.Count; i++)
				{
					if (((DimensionRange)matrix.DimensionRanges[i]).SlicerRanges[0].Direction == LayoutDirection.vertical)
					{
						IDimension dim = ((DimensionRange)matrix.DimensionRanges[i]).Dimensionality;
						set = FindSetByDimensionality(dim);
						if (set != null)
						{
							ret.Add(set);
						}
						else
						{
							set = new Set(matrix.SlicerRanges.FindSlicerRangeByDimensionality(dim).Slicer);
							ret.Add(set);
						}
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets the sets generated by the DimensionRanges
		/// </summary>
		public SetCollection DimensionSets
		{
			get
			{
				// Each read builds new sets named "memberSlicer" plus the slicer range index, such
				// as memberSlicer0 and memberSlicer1.
				SetCollection list = new SetCollection(Matrix.SlicerRanges.Count);

				for (int i = 0; i < this.Matrix.SlicerRanges.Count; ++i)
					list.Add(new Set(Matrix.SlicerRanges[i].Slicer, "memberSlicer" + i.ToString()));

				return list;
			}
		}

		public ArrayList ColumnSets
		{
			// Works like RowSets, but for dimension ranges whose first slicer range is horizontal.
			get
			{
				ArrayList colSets = new ArrayList();
				Set set = null;
				for (int i = 0; i < matrix.DimensionRanges.Count; i++)
				{
					if (((DimensionRange)matrix.DimensionRanges[i]).SlicerRanges[0].Direction == LayoutDirection.horizontal)
					{
						IDimension dim = ((DimensionRange)matrix.DimensionRanges[i]).Dimensionality;
						set = FindSetByDimensionality(dim);
						if (set != null)
						{
							colSets.Add(set);
						}
						else
						{
							set = new Set(matrix.SlicerRanges.FindSlicerRangeByDimensionality(dim).Slicer);
							colSets.Add(set);
						}
					}
				}
				return colSets;
			}
		}

		public ArrayList BackgroundSets
		{
			// Returns a new list on each read, so changing the list leaves matrix.BackgoundSets as
			// it is, though the Set objects inside are shared.
			get
			{
				ArrayList list = new ArrayList(matrix.BackgoundSets.Count);

				for (int i = 0; i < matrix.BackgoundSets.Count; ++i)
					list.Add(matrix.BackgoundSets[i]);

				return list;
			}
		}

		public SetCollection BackgroundSetCollection
		{
			// Makes the same copy as a typed SetCollection; the cast throws on an entry that is
			// not a Set.
			get
			{

				SetCollection list = new SetCollection(matrix.BackgoundSets.Count);

				for (int i = 0; i < matrix.BackgoundSets.Count; ++i)
					list.Add((Set)matrix.BackgoundSets[i]);

				return list;
			}
		}

		public IMember[] ApplyQuickFunctions(IMember[] measures, IDimension dimension, CalculatedMember[] quickFunctions)
		{
			// Inserts quickFunctions[i] right after measures[i] in the member slicer of the
			// measures' set, then refreshes. There must be at least as many quick functions as
			// measures, and the set's slicer is expected to be a MemberSlicer.
			Set s = FindSetByDimensionality(measures[0].ParentDimension);
			MemberSlicer mS = s.Slicer as MemberSlicer;
			int[] indices = new int[measures.Length];
			CalculatedMember[] calcMemb = quickFunctions;
			string[] tmpCMNuniqueNames = new string[measures.Length];

			for (int i = 0; i < measures.Length; ++i)
			{
				tmpCMNuniqueNames[i] = (string)calcMemb[i].Key;
				// Positions are read from the member list before anything is inserted.
				indices[i] = mS.Parameters[0].Value.AsReadOnlyDictionary.IndexOf(measures[i]);
			}


			int count = mS.Parameters[0].Value.AsReadOnlyDictionary.Count;
			// Going from last to first keeps earlier positions valid. With [M0,M1,M2] and measures
			// M0 and M2, F2 is inserted at 3 and then F0 at 1, giving [M0,F0,M1,M2,F2].
			for (int i = indices.Length - 1; i >= 0; i--)
			{
				//add the measure calcultaions first because we need
				//the original measure in the calculation.
				if (indices[i] == count)
				{
					// A stored position equal to the original member count appends the function;
					// any other position inserts it right after its measure.
					mS.Parameters[0].Value.Append(calcMemb[i]);
				}
				else
				{
					mS.Parameters[0].Value.Insert(indices[i] + 1, calcMemb[i]);
				}
			}
			// The refresh starts once, after all insertions.
			InitiateAsyncBatchRefresh();
			return calcMemb;
		}


		#region Responding to batch errors

		public QueryError LastQueryError
		{
			get { return lastQueryError; }
		}

		public bool IsInErrorState
		{
			get { return isInErrorState; }
		}


		#endregion


		protected int TranslateDimensionRangeToRecordIndex(IDimension iDimension)
		{
			// Returns the position of the first dimension range with the same dimension reference,
			// or -1 if none matches.
			for (int i = 0; i < matrix.DimensionRanges.Count; ++i)
				if (((DimensionRange)matrix.DimensionRanges[i]).Dimensionality == iDimension)
					return i;
			return -1;
		}


		/// <summary>
		/// Removes the subtotal and total members if they exsits
		/// otherwise it returns null
		/// </summary>
		/// <param name="dimension">A dimension label</param>
		/// <param name="aggregation">AVG,MAX,SUM,etc.</param>
		/// <returns>Back the removed calculation or null if it couldn't remove it</returns>
		public CalculatedMember RemoveTotal(IDimension dimension, AggregationTypes aggregation)
		{
			// Throws if the dimension has no set. The slicer range's slicer and the set's slicer
			// are each cleaned below, in case they are different objects.
			Set set = FindSetByDimensionality(dimension);
			ISlicer slicer = this.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(set.Dimensionality.UniqueName).Slicer;
			CalculatedMember cal = null;
			// The flag is cleared when a match is found in CalculationsAbove and stays true when
			// the only match is in CalculationsBelow; it picks which list the removal uses. For
			// example, a SUM found only below stays true and is removed from CalculationsBelow.
			bool isTotalAbove = true;
			for (int i = 0; i < set.CalculationsAbove.Count; i++)
			{
				if (set.CalculationsAbove[i].AggregationType.Equals(aggregation))
				{
					cal = set.CalculationsAbove[i];
					isTotalAbove = false;
					break;
				}
			}
			for (int i = 0; i < set.CalculationsBelow.Count; i++)
			{
				if (set.CalculationsBelow[i].AggregationType.Equals(aggregation))
				{
					cal = set.CalculationsBelow[i];
					break;
				}
			}
			// With no matching calculation in either list, nothing is changed.
			if (cal == null)
				return null;
			//remove the total calc
			if (isTotalAbove)
			{
				set.CalculationsBelow.Remove(cal);
			}
			else
			{
				set.CalculationsAbove.Remove(cal);
			}
			//remove the subtotal calc 
			if (slicer is MemberSlicer)
				if ((slicer as MemberSlicer).Parameters[0].Value.AsReadOnlyDictionary.Contains(cal.UniqueName))
					(slicer as MemberSlicer).Parameters[0].Value.Remove(cal);
			if (set.Slicer is MemberSlicer)
				if (((MemberSlicer)set.Slicer).Parameters[0].Value.AsReadOnlyDictionary.Contains(cal.UniqueName))
					((MemberSlicer)set.Slicer).Parameters[0].Value.Remove(cal);
			return cal;
		}


	}
}
