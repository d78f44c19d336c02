/*
 * Keeps the report's matrix, query and panel layout in step while slicers and member ranges
 * change: expanding and collapsing members, inserting, expanding, replacing and removing slicers,
 * removing dimensions, selecting ranges from a mixed list and reading the dimension behind drag
 * data. The slicer operations follow a fixed order: change the query, then the report panel,
 * restart the body layout, patch the slicer range collections of the dimension range and the
 * matrix, and end with matrix.RefreshRanges so later lookups by UniqueID see the new ranges.
 * Member expansion state is held in matrix.ExpandableMemberRangeCollections, keyed by dimension
 * unique name. ExpandMembersForNewIterator fills it, CollapseMembers prunes it and ExpandSlicer
 * reads it as the members to drill. The removal methods also purge the matrix's Sets, OriginalSets
 * and FilterSets for the affected dimension before a refresh is started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Tools;

namespace LanveRel.GridServices
{
	public partial class Report
	{
		/// <summary>
		/// Records which members are expanded rather than fetching data: for each input member
		/// range it takes the matching child range from the slicer range of the member's dimension,
		/// then stores those children in the per-dimension expansion collection.
		/// </summary>
		public void ExpandMembersForNewIterator(MatrixRangeCollection expandableMemberRanges, ISlicer expandSlicer, bool batchMode)
		{
			MatrixRangeCollection memberChildren = new MatrixRangeCollection();
			MemberRange mRange = null;
			SlicerRange sRange = null;
			for (int i = 0; i < expandableMemberRanges.Count; i++)
			{
				mRange = expandableMemberRanges[i] as MemberRange;
				// The slicer range is found by the member's parent dimension, so each input member
				// must implement IMemberExpression.
				sRange = Matrix.SlicerRanges.FindSlicerRangeByDimensionality(((IMemberExpression)mRange.Member).ParentDimension);
				// EmptyMember placeholders are skipped, and so are members whose slicer range has
				// no child entry under their key. The code below reads memberChildren[0], so at
				// least one input must pass this test.
				if (!(mRange.Member is EmptyMember) && sRange != null && sRange.Children.ContainsKey(mRange.Key))
				{
					memberChildren.Add(sRange.Children[mRange.Key]);
				}
			}

			// The level and dimension come from the first collected child only, so every member in
			// one call is treated as belonging to that same dimension.
			ILevel iLevel = ((IMemberExpression)(memberChildren[0] as MemberRange).Member).ParentLevel;
			IDimension iDimension = (memberChildren[0] as MemberRange).SlicerRange.DimensionRange.Dimensionality;
			int levelNo = (int)iLevel.Ordinal;
			// Ordinals are zero-based. With three levels (ordinals 0, 1 and 2), a member at
			// ordinal 2 equals Count-1, and the method returns before anything is recorded.
			if ( levelNo == (iDimension.Levels.Count-1) ) return;	//prevent expansions to last level.
			ILevel expSetLevel = iDimension.Levels[levelNo + 1];

			MemberRangeCollection expandedMemberRanges = null;
			// On the first expansion of a dimension, the children become its new collection and
			// the method returns. Later calls merge into the existing collection instead.
			if (!this.matrix.ExpandableMemberRangeCollections.ContainsKey(iDimension.UniqueName))
			{
				expandedMemberRanges = new MemberRangeCollection();
				expandedMemberRanges.AddRange(memberChildren);
				this.matrix.ExpandableMemberRangeCollections.Add(iDimension.UniqueName, expandedMemberRanges);
				return;
			}
			else
			{
				expandedMemberRanges = matrix.ExpandableMemberRangeCollections[iDimension.UniqueName] as MemberRangeCollection;
				for (int i = 0; i < memberChildren.Count; i++)
				{
					// Children already present under their member unique name are skipped, so
					// expanding the same member twice adds no duplicates.
					if (!expandedMemberRanges.ContainsKey((memberChildren[i] as MemberRange).Member.UniqueName))
						expandedMemberRanges.Add(memberChildren[i] as MemberRange);
				}
			}
		}

		/// <summary>
		/// Expands the member ranges specified
		/// </summary>
		/// <param name="memberRanges">Member ranges to expand</param>
		public void ExpandMembers(MatrixRangeCollection memberRanges, ISlicer expandSlicer, bool batchMode)
		{
			// All expansion overloads end here.
			ExpandMembersForNewIterator(memberRanges, expandSlicer, batchMode);
		}

		/// <summary>
		/// Collapses depth-first and returns the removed ranges in post-order, so grandchildren
		/// come before their parent. Each child that appearance lists as modified has its
		/// PotentialChildren reset when CheckAndRemove reports that change.
		/// </summary>
		internal MatrixRangeCollection NestedCollapseMembers(MemberRange mRange)
		{
			MatrixRangeCollection removedMemberRanges = new MatrixRangeCollection();
			// Collapse all children member ranges
			for (int k = 0; k < mRange.Children.Count; k++)
			{
				removedMemberRanges.AddRange(NestedCollapseMembers(mRange.Children[k] as MemberRange));
				if (appearance.ModifiedMemberRanges.ContainsKey((mRange.Children[k] as MemberRange).Key))
					if (appearance.CheckAndRemove((mRange.Children[k] as MemberRange).Key, MemberRangeChange.PotentialChildren))
						(mRange.Children[k] as MemberRange).PotentialChildren = null;
			}

			// A range counts as removed only if its slicer range holds it under its key, so ranges
			// not registered there are cleared but not reported.
			if (mRange.SlicerRange.Children.ContainsKey(mRange.Key))
			{
				removedMemberRanges.Add(mRange);
			}
			// Children are cleared only after the recursion above has walked all of them.
			mRange.Children.Clear();
			return removedMemberRanges;
		}

		/// <summary>
		/// Collapses the descendants of each given range while keeping the ranges themselves. It
		/// also unregisters them from expansion state and removes all collected descendants in one
		/// batch at the end.
		/// </summary>
		public void CollapseMembers(MemberRange[] memberRanges)
		{			
			// Backup appearance configurations that may change
			this.Appearance.Backup();

			MatrixRangeCollection removedMemberRanges = new MatrixRangeCollection();
			MemberRange mRange = null;
			IDimension iDimension = null;
			for (int i = 0; i < memberRanges.Length; i++)
			{
				// Collapse all children member ranges
				for (int j = 0; j < memberRanges[i].Children.Count; j++)
				{
					mRange = memberRanges[i].Children[j] as MemberRange;
					removedMemberRanges.AddRange(NestedCollapseMembers(mRange));
					if (appearance.ModifiedMemberRanges.ContainsKey(mRange.Key))
						if (appearance.CheckAndRemove(mRange.Key, MemberRangeChange.PotentialChildren))
							mRange.PotentialChildren = null;
				}
				memberRanges[i].Children.Clear();

				iDimension = memberRanges[i].SlicerRange.DimensionRange.Dimensionality;
				// The collapsed range is dropped from its dimension's expansion collection. An
				// emptied collection is removed entirely, so the next expansion of that dimension
				// takes the first-expansion branch again.
				if (matrix.ExpandableMemberRangeCollections.ContainsKey(iDimension.UniqueName))
				{
					MemberRangeCollection xRanges = matrix.ExpandableMemberRangeCollections[iDimension.UniqueName] as MemberRangeCollection;
					if (xRanges.ContainsKey(memberRanges[i].Key))
					{
						xRanges.Remove(memberRanges[i].Key);
					}
					if (xRanges.Count == 0)
					{
						matrix.ExpandableMemberRangeCollections.Remove(iDimension.UniqueName);
					}
				}
			}
			// RemoveMembers runs once for the whole batch, and only when at least one range was
			// collected.
			if (removedMemberRanges.Count > 0)
				RemoveMembers(removedMemberRanges, true);
		}

		public void ExpandMembers(MemberRange[] memberRanges)
		{
			MatrixRangeCollection mRanges = new MatrixRangeCollection(memberRanges.Length);
			for (int i = 0; i < memberRanges.Length; i++)
				mRanges.Add(memberRanges[i]);
			ExpandMembers(mRanges);
		}

		public void ExpandMembers(MatrixRangeCollection memberRanges)
		{
			// The report is marked not refreshed before expansion state changes.
			this.isRefreshed = false;
			DescendantsSlicer slicer = new DescendantsSlicer();
			slicer.Parameters[1].Assign(new IAssignable[]{(StaticNumber)1});
			ExpandMembers(memberRanges, slicer, true);
		}

		public void InsertSlicerIntoNewSection(ReportPanel panel, ISlicer newSlicer, ISlicer[] includedSlicers, ISlicer existingSlicer, SlicerInsertMode insertMode)
		{
			// Vertical panels map to the y axis and all others to the x axis. The query needs the
			// axis to place the new slicer.
			Axis axis = panel.Direction == LayoutDirection.vertical? Axis.y: Axis.x;
			query.InsertSlicer(newSlicer, existingSlicer, includedSlicers, insertMode, axis);
			panel.InsertSlicerIntoNewSection(newSlicer, existingSlicer, insertMode);
			layout.RestartBodyLayout();
			matrix.RefreshRanges();
		}

		public SlicerRange InsertSlicerIntoExistingSection(ReportPanel panel, ISlicer newSlicer, ISlicer[] includedSlicers, ISlicer existingSlicer, SlicerInsertMode insertMode)
		{
			// Insertion only happens when the query does not yet hold this slicer. Otherwise
			// nothing changes and callers receive null.
			if (!query.AvailableSlicers.Contains(newSlicer)) // if the section does not exist
			{
				Axis axis = panel.Direction == LayoutDirection.vertical? Axis.y: Axis.x;
				query.InsertSlicer(newSlicer, existingSlicer, includedSlicers, insertMode, axis);
				panel.InsertSlicerIntoExistingSection(newSlicer, existingSlicer, insertMode);
				layout.RestartBodyLayout();
				matrix.RefreshRanges();
				// The new slicer range exists only after RefreshRanges, so the lookup by UniqueID
				// must come last.
				return matrix.SlicerRanges[newSlicer.UniqueID];
			}
			return null;
		}

		public SlicerRange ExpandSlicer(ISlicer existingSlicer, ISlicer newSlicer, ISlicer[] includedSlicers)
		{
			// The panel is found before the query changes, while the existing slicer can still be
			// located.
			ReportPanel panel = layout.FindPanelFromSlicer(existingSlicer);
			query.ExpandSlicer(newSlicer, existingSlicer, includedSlicers);
			panel.ExpandSlicer(newSlicer, existingSlicer);
			layout.RestartBodyLayout();
			DimensionRange dimensionRange = matrix.DimensionRanges[existingSlicer.Dimensionality.UniqueName] as DimensionRange;
			SlicerRange oldSlicerRange = dimensionRange.SlicerRanges[existingSlicer.UniqueID];
			SlicerRange newSlicerRange = null;
			// Attach the new slicer range to an existing parent slicer range. If the existing slicer range is not a 
			// custom slicer range then a new custom slicer range must be created which replaces the existing slicer range.
			if (oldSlicerRange.ParentSlicerRange is CustomSlicerRange)
				oldSlicerRange = oldSlicerRange.ParentSlicerRange;
			if (oldSlicerRange is CustomSlicerRange)
			{
				CustomSlicerRange customSlicerRange = oldSlicerRange as CustomSlicerRange;
				newSlicerRange = customSlicerRange.ExpandSlicer(existingSlicer, newSlicer);
				newSlicerRange.DefaultStyle = this.Styles["SLICERRANGE_DEFAULT_STYLE"];
				newSlicerRange.HighlightStyle = this.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
				newSlicerRange.Direction = dimensionRange.Direction;
				// The custom range's bottom slicer range is registered in both the dimension range
				// and the matrix collections.
				newSlicerRange.DimensionRange.SlicerRanges.Add((oldSlicerRange as CustomSlicerRange).BottomSlicerRange);
				matrix.SlicerRanges.Add((oldSlicerRange as CustomSlicerRange).BottomSlicerRange);
			}
			else
			{
				// A plain slicer range is wrapped in a new query section holding the old slicer.
				// Members already expanded in this dimension are passed as the members to drill.
				QuerySection expandedSection = new QuerySection();
				expandedSection.Slicers.Add(oldSlicerRange.Slicer);
				MemberRangeCollection mRanges = this.Matrix.ExpandableMemberRangeCollections[oldSlicerRange.Slicer.Dimensionality.UniqueName] as MemberRangeCollection;
				if (mRanges != null && mRanges.Count>0)
					expandedSection.MembersToDrill = mRanges;

				// The level count of the section sets the range's extent. For example, three
				// levels in a vertical panel give a width of 3, and a dimension range only 2 wide
				// is widened to 3.
				LevelReadOnlyCollection levelsInTheExpandedSection = expandedSection.GetLevels();
				CustomSlicerRange customSlicerRange = new CustomSlicerRange(expandedSection, newSlicer, dimensionRange, this, panel.Direction);
				customSlicerRange.DefaultStyle = styles["SLICERRANGE_DEFAULT_STYLE"];
				customSlicerRange.HighlightStyle = styles["SLICERRANGE_HIGHLIGHT_STYLE"];
				customSlicerRange.Direction = dimensionRange.Direction;
				if (panel.Direction == LayoutDirection.vertical)
				{
					customSlicerRange.Width = levelsInTheExpandedSection.Count;
					if (customSlicerRange.Width > dimensionRange.Width)
						dimensionRange.Width = customSlicerRange.Width;
				}
				else
				{
					customSlicerRange.Height = levelsInTheExpandedSection.Count;
					if (customSlicerRange.Height > dimensionRange.Height)
						dimensionRange.Height = customSlicerRange.Height;
				}
				// Callers get the bottom slicer range. The dimension range keeps only the top and
				// bottom ranges, and the matrix swaps the old range for both.
				newSlicerRange = customSlicerRange.BottomSlicerRange; // Expanded ranges are accessed via the bottom slicer range.
				newSlicerRange.DimensionRange.SlicerRanges.Clear();
				newSlicerRange.DimensionRange.SlicerRanges.Add(customSlicerRange.TopSlicerRange);
				newSlicerRange.DimensionRange.SlicerRanges.Add(customSlicerRange.BottomSlicerRange);
				matrix.SlicerRanges.Remove(oldSlicerRange);
				matrix.SlicerRanges.Add(customSlicerRange.TopSlicerRange);
				matrix.SlicerRanges.Add(customSlicerRange.BottomSlicerRange);
			}
			matrix.RefreshRanges();
			return newSlicerRange;
		}

		/// <summary>
		/// Returns the keys of the slicer ranges superseded by the replacement, so callers can drop
		/// anything still keyed by them.
		/// </summary>
		public string[] ReplaceSlicer(ISlicer existingSlicer, ISlicer newSlicer, ISlicer[] includedSlicers)
		{
			string[] referenceKeyList = null;
			DimensionRange dimensionRange = matrix.DimensionRanges[existingSlicer.Dimensionality.UniqueName] as DimensionRange;
			SlicerRange oldSlicerRange = dimensionRange.SlicerRanges[existingSlicer.UniqueID];
			query.ReplaceSlicer(newSlicer, existingSlicer);
			if (oldSlicerRange.ParentSlicerRange is CustomSlicerRange)
				oldSlicerRange = oldSlicerRange.ParentSlicerRange;

			// Find the SlicerRange in the dimension range whose key is the same as the existingSlicer's UniqueID.
			SlicerRange slicerRange = dimensionRange.SlicerRanges[existingSlicer.UniqueID];
			ReportPanel panel = oldSlicerRange.DimensionRange.PanelRange.Panel;
			if (oldSlicerRange is CustomSlicerRange)
			{
				CustomSlicerRange customSlicerRange = oldSlicerRange as CustomSlicerRange;
				//If the slicer that is being replaced is the bottom slicer range we have 
				//to replace the section slicer as well
				if (customSlicerRange.BottomSlicerRange.Key.Equals(existingSlicer.UniqueID))
				{
					panel.ReplaceSlicer(newSlicer, customSlicerRange.BottomSlicerRange.Slicer);
					layout.RestartBodyLayout();
				}
				
				// The custom range does the replacement itself. A null result leaves the
				// collections untouched, though the new range still receives styles and direction.
				referenceKeyList = customSlicerRange.ReplaceSlicer(existingSlicer, newSlicer);
				
				SlicerRange newSlicerRange = customSlicerRange.FindSlicerRangeByKey(newSlicer.UniqueID); // Updated replaced slicer range.
				newSlicerRange.DefaultStyle = this.Styles["SLICERRANGE_DEFAULT_STYLE"];
				newSlicerRange.HighlightStyle = this.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
				newSlicerRange.Direction = dimensionRange.Direction;

				if (referenceKeyList != null)
				{
					if (dimensionRange.SlicerRanges.Contains(slicerRange)) // Replace the slicer range in DimensionRange.SlicerRanges collection.
						dimensionRange.SlicerRanges.Replace(slicerRange, newSlicerRange);
					if (matrix.SlicerRanges.Contains(slicerRange)) // Replace the slicer range in this slicer ranges collection.
						matrix.SlicerRanges.Replace(slicerRange, newSlicerRange);
					for (int i = 0; i < referenceKeyList.Length; i++)
					{
						if (dimensionRange.SlicerRanges.Contains(referenceKeyList[i])) // Remove old slicer range from DimensionRange.SlicerRanges collection.
							dimensionRange.SlicerRanges.Remove(referenceKeyList[i]);
						if (matrix.SlicerRanges.Contains(referenceKeyList[i])) // Remove old slicer range from ranges collection.
							matrix.SlicerRanges.Remove(referenceKeyList[i]);
					}
				}
			}
				#region Replace Set Op Slicer and MemberSlicer
			else
			{
				// A replacement with an empty or null caption inherits the old slicer's caption.
				if (newSlicer.Caption == "" || newSlicer.Caption == null)
					newSlicer.Caption = slicerRange.Slicer.Caption;
				SlicerRange newSlicerRange = new SlicerRange(newSlicer, slicerRange.DimensionRange);
				newSlicerRange.DefaultStyle = this.Styles["SLICERRANGE_DEFAULT_STYLE"];
				newSlicerRange.HighlightStyle = this.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
				newSlicerRange.Direction = dimensionRange.Direction;
				panel.ReplaceSlicer(newSlicer, existingSlicer);
				layout.RestartBodyLayout();
				if (dimensionRange.SlicerRanges.Contains(slicerRange)) // Replace slicer range in range collection.
					dimensionRange.SlicerRanges.Replace(slicerRange, newSlicerRange);
				if (matrix.SlicerRanges.Contains(slicerRange)) // Replace slicer range in range collection.
					matrix.SlicerRanges.Replace(slicerRange, newSlicerRange);

				// In the plain case, exactly one key is reported: the replaced range's own key.
				referenceKeyList = new string[1];
				referenceKeyList[0] = slicerRange.Key;

				Set newSet = new Set(newSlicer);
				Set oldSet = null;
				// The scan keeps the last set whose slicer matches the old slicer. The new set
				// takes over that set's owner and position.
				for (int i=0; i<matrix.Sets.Count;i++)
					if ((matrix.Sets[i] as Set).Slicer.UniqueID.Equals(slicerRange.Slicer.UniqueID))
						oldSet = matrix.Sets[i] as Set;

				newSet.Owner = oldSet.Owner;
				matrix.Sets.Replace(oldSet, newSet);
			}
			#endregion
			matrix.RefreshRanges();
			return referenceKeyList;
		}

		public string[] RemoveSlicer(ISlicer existingSlicer)
		{
			// A null panel means the slicer is not a section slicer but an inner part of a custom
			// range. The panel is then found through that custom range's bottom slicer, and
			// nonExistingSlicer tracks the slicer the panel currently shows.
			ReportPanel panel = layout.FindPanelFromSlicer(existingSlicer);
			ISlicer nonExistingSlicer = existingSlicer;

			if (panel == null)
			{
				SlicerRange slicerRange = matrix.SlicerRanges[existingSlicer.UniqueID];
				nonExistingSlicer = (slicerRange.ParentSlicerRange as CustomSlicerRange).BottomSlicerRange.Slicer;
				panel = layout.FindPanelFromSlicer((slicerRange.ParentSlicerRange as CustomSlicerRange).BottomSlicerRange.Slicer);
			}

			query.RemoveSlicer(existingSlicer);
			DimensionRange dimensionRange = matrix.DimensionRanges[existingSlicer.Dimensionality.UniqueName] as DimensionRange;
			SlicerRange slicerRange2 = dimensionRange.SlicerRanges[existingSlicer.UniqueID];
			string[] referenceKeyList;

			// For a slicer inside a custom range, the custom range removes it and reports the keys
			// that were dropped. Those keys are then purged from the dimension range and the
			// matrix.
			if (slicerRange2.ParentSlicerRange is CustomSlicerRange)
			{
				CustomSlicerRange customSlicerRange = slicerRange2.ParentSlicerRange as CustomSlicerRange;
				nonExistingSlicer = customSlicerRange.BottomSlicerRange.Slicer;
				referenceKeyList = customSlicerRange.RemoveSlicer(existingSlicer);
				for (int i = 0; i < referenceKeyList.Length; i++)
				{
					if (dimensionRange.SlicerRanges.Contains(referenceKeyList[i])) // Remove old slicer range from DimensionRange.SlicerRanges collection.
						dimensionRange.SlicerRanges.Remove(referenceKeyList[i]);
					if (matrix.SlicerRanges.Contains(referenceKeyList[i])) // Remove old slicer range from ranges collection.
						matrix.SlicerRanges.Remove(referenceKeyList[i]);
				}
				// An emptied custom range takes its panel section and whole dimension range with
				// it.
				if (customSlicerRange.IsEmpty)
				{
					panel.RemoveSlicer(nonExistingSlicer);
					layout.RestartBodyLayout();
					customSlicerRange.ClearCells(true);
					customSlicerRange.Dispose();
					dimensionRange.Dispose();
					matrix.DimensionRanges.Remove(dimensionRange);
				}
				else
				{
					// When only one range is left, top and bottom are the same. Its parent link is
					// cut so it stands as a plain slicer range once the custom range is disposed.
					if (customSlicerRange.TopSlicerRange == customSlicerRange.BottomSlicerRange)
						customSlicerRange.BottomSlicerRange.ParentSlicerRange = null;
					customSlicerRange.Dispose();
					// If removal changed the bottom slicer, the panel's section slicer is swapped
					// to the new bottom.
					if (nonExistingSlicer != customSlicerRange.BottomSlicerRange.Slicer)
					{
						panel.ReplaceSlicer(customSlicerRange.BottomSlicerRange.Slicer, nonExistingSlicer);
						layout.RestartBodyLayout();
					}
				}
			}
			else
			{
				// A plain slicer range is its dimension's only content, so the section, the range
				// and the dimension range are all removed.
				panel.RemoveSlicer(nonExistingSlicer);
				layout.RestartBodyLayout();
				referenceKeyList = new string[1];
				referenceKeyList[0] = slicerRange2.Key;
				slicerRange2.ClearCells(true);
				slicerRange2.Dispose();
				dimensionRange.Dispose();
				matrix.DimensionRanges.Remove(dimensionRange);
				
				if (matrix.SlicerRanges.Contains(slicerRange2.Key))
					matrix.SlicerRanges.Remove(slicerRange2.Key); 
				// Removes at most one set, the first one whose MemberSlicer has an empty first
				// parameter value.
				Set tempSet = null ;
				for (int k=0;k<matrix.Sets.Count;k++) 
				{
					if ((matrix.Sets[k] as Set).Slicer is MemberSlicer && ((matrix.Sets[k] as Set).Slicer as IParameterized).Parameters[0].Value.Count==0)
					{
						tempSet=matrix.Sets[k] as Set;
						break ;
					}
				}
				if (tempSet!=null) matrix.Sets.Remove(tempSet);
				
				// Each removal restarts the scan, so the collection is never changed while it is
				// being iterated. The loop ends when no original set of this dimension remains.
				// The filter set loop below works the same way.
				bool loopControl = true ;
				while (loopControl)
				{
					tempSet=null;
					for (int k=0;k<matrix.OriginalSets.Count;k++) 
					{
						if (matrix.OriginalSets[k].Slicer.Dimensionality.Equals(existingSlicer.Dimensionality))
						{
							tempSet=matrix.OriginalSets[k] ;
							break ;
						}
					}
					if (tempSet==null) break ; 
					matrix.OriginalSets.Remove(tempSet);
				}
				loopControl = true;
				while (loopControl)
				{
					tempSet=null;
					for (int k=0;k<matrix.FilterSets.Count;k++) 
					{
						if (matrix.FilterSets[k].Slicer.Dimensionality.Equals(existingSlicer.Dimensionality))
						{
							tempSet=matrix.FilterSets[k] ;
							break ;
						}
					}
					if (tempSet==null) break ; 
					matrix.FilterSets.Remove(tempSet);				
				}
			}	
			matrix.RefreshRanges(); 
			// A batch refresh runs asynchronously while dimensions remain. An empty matrix gets a
			// plain Refresh instead.
			if (matrix.DimensionRanges.Count>0) InitiateAsyncBatchRefresh();
			else Refresh();
			return referenceKeyList;
		}

		public void RemoveDimension(IDimension dimension)
		{
			SlicerRange slicerRange = matrix.SlicerRanges.FindSlicerRangeByDimensionality(dimension);
			RemoveSlicer(slicerRange.Slicer);
			// The query is disconnected only once the last dimension range is gone.
			if (matrix.DimensionRanges.Count==0) query.Disconnect();
		}

		/// <summary>
		/// Removes dimensions from report	
		/// </summary>
		/// <param name="dimensions">Dimensions to remove</param>
		public bool RemoveDimensions(DimensionCollection dimensions)
		{
			// Index of the dimensions by unique name for easier searching
			Dictionary<string, IDimension> dimIndex = new Dictionary<string, IDimension>(dimensions.Count);
			// Dictionary.Add throws on duplicate keys, so every dimension passed in must have a
			// distinct unique name.
			for (int i = 0; i < dimensions.Count; i++)
			{
				dimIndex.Add(dimensions[i].UniqueName, dimensions[i]);
				// This empty-member-slicer cleanup does not depend on the current dimension. It
				// runs once per loop pass and removes at most one set each time.
				Set tempSet = null;
				for (int k = 0; k < matrix.Sets.Count; k++)
				{
					if (((matrix.Sets[k] as Set).Slicer is MemberSlicer) && ((matrix.Sets[k] as Set).Slicer as IParameterized).Parameters[0].Value.Count == 0)
					{
						tempSet = matrix.Sets[k] as Set;
						break;
					}
				}
				if (tempSet != null)
					matrix.Sets.Remove(tempSet);

				bool loopControl = true;
				while (loopControl)
				{
					tempSet = null;
					for (int k = 0; k < matrix.OriginalSets.Count; k++)
					{
						if (matrix.OriginalSets[k].Slicer.Dimensionality.Equals(dimensions[i]))
						{
							tempSet = matrix.OriginalSets[k];
							break;
						}
					}
					if (tempSet == null)
						break;
					matrix.OriginalSets.Remove(tempSet);
				}
				loopControl = true;
				while (loopControl)
				{
					tempSet = null;
					for (int k = 0; k < matrix.FilterSets.Count; k++)
					{
						if (matrix.FilterSets[k].Slicer.Dimensionality.Equals(dimensions[i]))
						{
							tempSet = matrix.FilterSets[k];
							break;
						}
					}
					if (tempSet == null)
						break;
					matrix.FilterSets.Remove(tempSet);
				}
			}
			// Builds the row, column and background set lists that would remain once the removed
			// dimensions are filtered out.
			ArrayList rowSets = this.RowSets;
			ArrayList colSets = this.ColumnSets;
			ArrayList bgSets = this.BackgroundSets;
			ArrayList newRowSets = new ArrayList();
			ArrayList newColSets = new ArrayList();
			ArrayList newBgSets = new ArrayList();
			int j;
			for (j = 0; j < rowSets.Count; j++)
			{
				if (!dimIndex.ContainsKey((rowSets[j] as Set).Dimensionality.UniqueName))
					newRowSets.Add(rowSets[j]);
			}
			for (j = 0; j < colSets.Count; j++)
			{
				if (!dimIndex.ContainsKey((colSets[j] as Set).Dimensionality.UniqueName))
					newColSets.Add(colSets[j]);
			}
			for (j = 0; j < bgSets.Count; j++)
			{
				if (!dimIndex.ContainsKey((bgSets[j] as Set).Dimensionality.UniqueName))
					newBgSets.Add(bgSets[j]);
			}

			bool isEmpty = false;
			// Background sets alone do not keep the report alive. With no row or column sets left,
			// the query is disconnected and the report is cleaned and refreshed.
			if (newRowSets.Count == 0 && newColSets.Count == 0)
			{
				query.Disconnect();
				this.Clean();
				this.Refresh();
			}
			else
			{
				// The return value is true when sets remain and a refresh was started, and false
				// when the report was cleared.
				isEmpty = true;
				if (!Query.IsConnected)
				{
					// The first dimension's data source is used for both the connection and the
					// refresh, so this branch needs at least one dimension.
					Query.ConnectToDataSource(dimensions[0].ParentDataSource);
				}

				InitiateAsyncBatchRefresh(dimensions[0].ParentDataSource, newRowSets, newColSets, newBgSets);
			}
			return isEmpty;
		}

		/// <summary>
		/// Each item is tested against all four interfaces in turn, so an object that implements
		/// several of them is selected once for each match.
		/// </summary>
		public void SelectUALInstances(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is ISlicer)
				{
					SlicerRange slicerRange = matrix.SlicerRanges[(list[i] as ISlicer).UniqueID];
					matrix.SelectRange(slicerRange, true);
				}

				if (list[i] is IMember)
				{
					IDimension dimension = ((ILevelExpression)((IMemberExpression)(list[i] as IMember)).ParentLevel).ParentDimension;
					DimensionRange dimRange = matrix.DimensionRanges[dimension.UniqueName] as DimensionRange;

					// A member's range is found by walking from the dimension range to its level
					// range, keyed by level unique name, and then to the member, keyed by member
					// unique name.
					IMatrixRange mr = (dimRange.Children[((IMemberExpression)(list[i] as IMember)).ParentLevel.UniqueName] as LevelRange).Children[(list[i] as IMember).UniqueName];

					matrix.SelectRange(mr, true);

				}

				if (list[i] is ILevel)
				{
					DimensionRange dimRange = matrix.DimensionRanges[((ILevelExpression)(list[i] as ILevel)).ParentDimension.UniqueName] as DimensionRange;
					LevelRange lr = dimRange.Children[(list[i] as ILevel).UniqueName] as LevelRange;
					matrix.SelectRange(lr, true);
				}



				if (list[i] is IDimension)
				{
					DimensionRange dimRange = matrix.DimensionRanges[(list[i] as IDimension).UniqueName] as DimensionRange;
					matrix.SelectRange(dimRange, true);
				}
			}
		}

		/// <summary>
		/// Returns a dimension only when the drag carries exactly one Set or exactly one slicer.
		/// Any other payload gives null.
		/// </summary>
		public IDimension GetDimensionalityOfDragData(DragData dragData)
		{
			object seldata = null;
			ISlicer slicer = null;
			IDimension dim = null;

			// For array payloads only the first element decides the type. A Set passed directly is
			// taken as is.
			if (dragData.Data is Array)
				seldata = (dragData.Data as object[])[0];
			else if	(dragData.Data is Set)
				seldata = dragData.Data as Set;

			if (seldata is Set)
			{
				slicer = (seldata as Set).Slicer;
				dim = slicer.Dimensionality;
			}
			else if (seldata is ISlicer)
			{
				// Slicer payloads must be an ISlicer array. With more than one slicer, no single
				// dimension applies and null is returned.
				if ((dragData.Data as ISlicer[]).Length == 1)
				{
					slicer = seldata as ISlicer;
					dim = slicer.Dimensionality;
				}
				else
					return null;
			}
			else return null;
			return dim;
		}
	}
}
