/*
 * Rebuilds a report's matrix, row and column panels and query from new row, column and background
 * sets. It first copies the matrix's original sets, filter sets and expandable member ranges into
 * locals, since they must be added back after Clean runs. It then builds a local Query with one
 * section per set and turns each set's slicer into a MemberSlicer for the panels. After Clean it
 * replays the copies and the collected slicers through the panels and the connected query.
 * Appearance is backed up before all this and restored at the end, and any exception is wrapped
 * with input counts and passed to ErrorReporting.Assert.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Base.Online;
using Prodige.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using LanveRel.GridServices.Sorting;
using System.Reflection.Emit;
namespace LanveRel.GridServices
{
	/// <summary>
	/// Represents a report.
	/// </summary>
	public partial class Report
	{

		#region Methods

		/// <summary>
		/// Refreshes the metadata of this Report based on the data source and the sets provided.
		/// </summary>
		/// <param name="dataSource">The DataSource to which this report's query is connected or to which it is going to be connected.</param>
		/// <param name="rowSets">The Sets to be used on the row panel.</param>
		/// <param name="colSets">The Sets to be used on the column panel.</param>
		/// <param name="backgroundSets">The Sets to be used as the background.</param>
		public void RefreshMetadata(DataSource dataSource, Set[] rowSets, Set[] colSets, Set[] backgroundSets)
		{
			try
			{
				// The query is connected before anything reads from it, and the same check runs
				// again after Clean.
				if (!this.query.IsConnected)
				{
					this.query.ConnectToDataSource(dataSource);
				}
				// Backup runs only when backup info exists, while RestoreAlways at the end runs in
				// every successful path.
				if (this.Appearance.HasBackUpInfo)
				{
					this.Appearance.Backup();
				}
				Query uQ = this.Query.UalQuery;
				DataSource dsObj = null;
				ReportPanel rPanel = this.RowPanel;

				#region LEVELS

				LevelReadOnlyCollection levels = null;
				ILevel[] colLevels;
				MemberSlicer cSlicer = null;
				SetCollection sets = new SetCollection();
				SetCollection origSets = new SetCollection();
				// The original and filter sets are copied out here so the loops near the end can
				// add them back after Clean.
				for (int i = 0; i < this.Matrix.OriginalSets.Count; i++)
				{
					origSets.Add(this.Matrix.OriginalSets[i]);
				}

                SetCollection origFilterSets = new SetCollection();
                for (int i = 0; i < this.Matrix.FilterSets.Count; i++)
                {
                    origFilterSets.Add(this.Matrix.FilterSets[i]);
                }

				// For each dimension range that has an expandable member range collection (looked
				// up by the dimension's unique name), the collection is kept so it can be
				// registered again after Clean.
				ArrayList arrEMRC = new ArrayList();
				for (int i = 0; i < this.matrix.DimensionRanges.Count; i++)
				{
					if (this.matrix.ExpandableMemberRangeCollections.ContainsKey((this.matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName))
					{
						arrEMRC.Add(this.matrix.ExpandableMemberRangeCollections[(this.matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName]);
					}
				}

				QuerySection qPanel = new QuerySection();
                Query query = null;

                // With no data source on the current query, the first set's source is used, trying
                // rows, then columns, then background. For example, with no row sets and one
                // column set, colSets[0].DataSource is used. If all three arrays are empty, dsObj
                // stays null.
                if (Query.UalQuery.DataSource == null)
                {
                    if (rowSets.Length > 0)
                        dsObj = rowSets[0].DataSource;
                    else if (colSets.Length > 0)
                        dsObj = colSets[0].DataSource;
                    else if (backgroundSets.Length > 0)
                        dsObj = backgroundSets[0].DataSource;

                    query = new Query(dsObj);
                }
                else
                {
                    query = new Query(Query.UalQuery.DataSource);
                }


				// Slicers are only gathered here and are added to the panels after Clean, in the
				// same order as the input arrays.
				ArrayList arrRowSlicers = new ArrayList();
				ArrayList arrColSlicers = new ArrayList();

				// Row sets are handled only when the body has at least one panel. Column sets need
				// at least two panels.
				if (this.Layout.Body.Panels.Count > 0)
				{
					for (int k = 0; k < rowSets.Length; k++)
					{
						if (rowSets[k] != null)
						{
							levels = rowSets[k].Slicer.GetLevels();
							colLevels = new ILevel[levels.Count];
							for (int i = 0; i < levels.Count; i++)
							{
								colLevels[i] = levels[i];
							}

							cSlicer = null;
							// For a member slicer, an original set on the same dimension that
							// already has a MemberSlicer is cloned and given the row set's
							// caption. Otherwise that original set is swapped in origSets for a
							// clone of the incoming set, and the clone's slicer is used.
							if (rowSets[k].Slicer is MemberSlicer)
							{
								Set current = this.matrix.OriginalSets.FindSetByDimensionality(rowSets[k].Slicer.Dimensionality);

								if(current != null && current.Slicer is MemberSlicer)
								{
									cSlicer = current.Slicer.DeepClone(false) as MemberSlicer;
									cSlicer.Caption = rowSets[k].Caption;
								}
								else
								{
									if (current != null && origSets.ContainsKey(current.Key))
									{
										origSets.Remove(current);
									}
									current = (rowSets[k] as Set).DeepClone(false) as Set;
									current.Caption = rowSets[k].Slicer.Caption;
									origSets.Add(current);
									cSlicer = current.Slicer as MemberSlicer;									
								}
								
								// Calculation IDs are removed from the first parameter value of
								// the incoming slicer, which is the slicer later added to the
								// query section. The below list is handled only when the above
								// list is empty.
								if (rowSets[k].CalculationsAbove.Count > 0)
								{
									for (int i = 0; i < rowSets[k].CalculationsAbove.Count; i++)
									{
										if ((rowSets[k].Slicer as ISlicer).Parameters[0]
                                            .Value.ContainsUniqueId(rowSets[k].CalculationsAbove[i].UniqueID))
										{
											(rowSets[k].Slicer as ISlicer).Parameters[0]
                                                .Value.RemoveByUniqueId(rowSets[k].CalculationsAbove[i].UniqueID);
										}
									}
								}
								else if (rowSets[k].CalculationsBelow.Count > 0)
								{
									for (int i = 0; i < rowSets[k].CalculationsBelow.Count; i++)
									{
										if ((rowSets[k].Slicer as ISlicer).Parameters[0]
                                            .Value.ContainsUniqueId(rowSets[k].CalculationsBelow[i].UniqueID))
										{
											(rowSets[k].Slicer as ISlicer).Parameters[0]
                                                .Value.RemoveByUniqueId(rowSets[k].CalculationsBelow[i].UniqueID);
										}
									}
								}
							}
							else
							{
								// A non-member slicer is replaced by a new MemberSlicer over the
								// same dimension and levels, with both calculation lists copied in
								// order.
								cSlicer = new MemberSlicer(rowSets[k].Slicer.Dimensionality, levels);
								for (int i = 0; i < rowSets[k].Slicer.CalculationsAbove.Count; i++)
								{
									cSlicer.CalculationsAbove.Add(rowSets[k].Slicer.CalculationsAbove[i]);
								}
								for (int i = 0; i < rowSets[k].Slicer.CalculationsBelow.Count; i++)
								{
									cSlicer.CalculationsBelow.Add(rowSets[k].Slicer.CalculationsBelow[i]);
								}
								cSlicer.Caption = rowSets[k].Caption;
							}

							arrRowSlicers.Add(cSlicer);
							// Each set gets its own QuerySection on the rows. Its drill members
							// come from the matrix's expandable ranges for that dimension, when
							// there are any.
							qPanel = new QuerySection();
							qPanel.Slicers.Add(rowSets[k].Slicer);
							query.Rows.Add(qPanel);
                            if (matrix.ExpandableMemberRangeCollections.ContainsKey(rowSets[k].Slicer.Dimensionality.UniqueName))
                            {
								qPanel.MembersToDrill = matrix.ExpandableMemberRangeCollections[rowSets[k].Slicer.Dimensionality.UniqueName] as IMemberEnumerator;
							}
							// Sets are de-duplicated by UniqueName, so a set passed twice is added
							// to the matrix only once.
							if (!sets.ContainsKey(rowSets[k].UniqueName))
							{
								sets.Add((rowSets[k] as Set));
							}
						}
					}
				}

				if (this.Layout.Body.Panels.Count >= 2)
				{
					for (int k = 0; k < colSets.Length; k++)
					{
						if (colSets[k] != null)
						{
							levels = colSets[k].Slicer.GetLevels();
							colLevels = new ILevel[levels.Count];
							for (int i = 0; i < levels.Count; i++)
							{
								colLevels[i] = levels[i];
							}

							cSlicer = null;
							// Unlike the row branch, the panel slicer here is always cloned from
							// the incoming column slicer. The original set is replaced only when
							// it is missing or does not hold a MemberSlicer.
							if (colSets[k].Slicer is MemberSlicer)
							{
								Set current = this.matrix.OriginalSets.FindSetByDimensionality(colSets[k].Slicer.Dimensionality);
								if (current == null || !(current.Slicer is MemberSlicer))
								{
									if (current != null && origSets.ContainsKey(current.Key))
									{
										origSets.Remove(current);
									}
									current = (colSets[k] as Set).DeepClone(false) as Set;
									current.Caption = colSets[k].Slicer.Caption;
									origSets.Add(current);
								}
                                cSlicer = colSets[k].Slicer.DeepClone(false) as MemberSlicer;
								cSlicer.Caption = colSets[k].Caption;
								if (colSets[k].CalculationsAbove.Count > 0)
								{
									for (int i = 0; i < colSets[k].CalculationsAbove.Count; i++)
									{
										if ((colSets[k].Slicer as ISlicer).Parameters[0]
                                            .Value.ContainsUniqueId(colSets[k].CalculationsAbove[i].UniqueID))
										{
											(colSets[k].Slicer as ISlicer).Parameters[0]
                                                .Value.RemoveByUniqueId(colSets[k].CalculationsAbove[i].UniqueID);
										}
									}
								}
								else if (colSets[k].CalculationsBelow.Count > 0)
								{
									for (int i = 0; i < colSets[k].CalculationsBelow.Count; i++)
									{
										if ((colSets[k].Slicer as ISlicer).Parameters[0]
                                            .Value.ContainsUniqueId(colSets[k].CalculationsBelow[i].UniqueID))
										{
											(colSets[k].Slicer as ISlicer).Parameters[0]
                                                .Value.RemoveByUniqueId(colSets[k].CalculationsBelow[i].UniqueID);
										}
									}
								}
							}
							else
							{
								// Calculations are copied onto the new column slicer only when
								// rowSets is not empty.
								cSlicer = new MemberSlicer(colSets[k].Slicer.Dimensionality, levels);
								cSlicer.Caption = colSets[k].Caption;
								if (rowSets.Length > 0)
								{
									for (int i = 0; i < colSets[k].Slicer.CalculationsAbove.Count; i++)
									{
										cSlicer.CalculationsAbove.Add(colSets[k].Slicer.CalculationsAbove[i]);
									}
									for (int i = 0; i < colSets[k].Slicer.CalculationsBelow.Count; i++)
									{
										cSlicer.CalculationsBelow.Add(colSets[k].Slicer.CalculationsBelow[i]);
									}
								}
							}

							arrColSlicers.Add(cSlicer);
							qPanel = new QuerySection();
							qPanel.Slicers.Add(colSets[k].Slicer);
							query.Columns.Add(qPanel);
							if (matrix.ExpandableMemberRangeCollections.ContainsKey(colSets[k].Slicer.Dimensionality.UniqueName))
							{
								qPanel.MembersToDrill = matrix.ExpandableMemberRangeCollections[colSets[k].Slicer.Dimensionality.UniqueName] as IMemberEnumerator;
							}
							if (!sets.ContainsKey(colSets[k].UniqueName))
							{
								sets.Add((colSets[k] as Set));
							}
						}
					}
				}

				// Background slicers that are not member slicers join the matrix sets. Every
				// non-null background slicer goes into the local query's Scope and into
				// BackgoundSets.
				if (backgroundSets != null && backgroundSets.Length > 0)
				{
					this.matrix.BackgoundSets.Clear();
					for (int i = 0; i < backgroundSets.Length; i++)
					{
						if (backgroundSets[i] != null && !(backgroundSets[i].Slicer is MemberSlicer) && !sets.ContainsKey(backgroundSets[i].UniqueName))
						{
							sets.Add((backgroundSets[i] as Set));
						}
					}

					this.query.UpdateBackground(backgroundSets);
					for (int i = 0; i < backgroundSets.Length; i++)
					{
						// Null entries are skipped, as in the loop above.
						if (backgroundSets[i] == null)
							continue;
						query.Scope.Add(backgroundSets[i].Slicer);
						this.matrix.BackgoundSets.Add(backgroundSets[i]);
					}
				}

				// The refreshed flag is reset before Clean, and all of the report's rebuilding
				// below happens after Clean.
				this.isRefreshed = false;
				this.Clean();

				if (!this.query.IsConnected)
				{
					this.query.ConnectToDataSource(dataSource);
				}

				// The collected sets, original sets and filter sets are added back in the order
				// they were gathered.
				for (int i = 0; i < sets.Count; i++)
				{
					this.Matrix.Sets.Add(sets[i]);
				}
				for (int i = 0; i < origSets.Count; i++)
				{
					this.Matrix.OriginalSets.Add(origSets[i]);
				}
                for (int i = 0; i < origFilterSets.Count; i++)
                {
                    this.Matrix.FilterSets.Add(origFilterSets[i]);
                }
				IDimension drDim = null;
				// Each kept collection is registered again under the dimension of its first
				// range's slicer range.
				for (int i = 0; i < arrEMRC.Count; i++)
				{
					drDim = ((arrEMRC[i] as MemberRangeCollection)[0] as MemberRange).SlicerRange.DimensionRange.Dimensionality;
					Set set = this.FindSetByDimensionality(drDim);					
					ISlicer tmpSlicer = set.Slicer;					
					this.matrix.ExpandableMemberRangeCollections.Add(drDim.UniqueName, arrEMRC[i]);
				}

				rPanel = this.RowPanel;
				// Ranges are refreshed and the body layout restarted after every single slicer.
				// With three row slicers this happens three times, so each step sees the slicers
				// added before it.
				for (int j = 0; j < arrRowSlicers.Count; j++)
				{
					rPanel.AddSlicer(arrRowSlicers[j] as ISlicer);
					this.query.AddSlicer(arrRowSlicers[j] as ISlicer, Axis.Rows);
					this.matrix.RefreshRanges();
					this.layout.RestartBodyLayout();
				}

				rPanel = this.ColumnPanel;
				for (int j = 0; j < arrColSlicers.Count; j++)
				{
					rPanel.AddSlicer(arrColSlicers[j] as ISlicer);
					this.query.AddSlicer(arrColSlicers[j] as ISlicer, Axis.Columns);
					this.matrix.RefreshRanges();
					this.layout.RestartBodyLayout();
				}

				// After the panels are filled, BackgoundSets is rebuilt from every non-null
				// background set, including member-slicer ones that were left out of the matrix
				// sets, and the background is pushed to the query again.
				if (backgroundSets != null && backgroundSets.Length > 0)
				{
					this.matrix.RefreshRanges();
					this.layout.RestartBodyLayout();

					this.matrix.BackgoundSets.Clear();
					for (int i = 0; i < backgroundSets.Length; i++)
					{
						if (backgroundSets[i] != null)
						{
							this.matrix.BackgoundSets.Add(backgroundSets[i]);
						}
					}
					this.query.UpdateBackground(backgroundSets);
				}
				this.Appearance.RestoreAlways();

				#endregion
			}
			catch (Exception ex)
			{
				// The message records whether the data source is connected and how long each input
				// array is, or that the array was null.
				System.Text.StringBuilder wrapMessage = new System.Text.StringBuilder();
				wrapMessage.Append("DataSource info:");
                wrapMessage.Append("IsConnected = " + dataSource.IsConnected.ToString());
				if (rowSets != null)
				{
					wrapMessage.Append("rowSets.length = " + rowSets.Length.ToString());
				}
				else
				{
					wrapMessage.Append("no rowSets");
				}
				if (colSets != null)
				{
					wrapMessage.Append("colSets.length = " + colSets.Length.ToString());
				}
				else
				{
					wrapMessage.Append("no colSets");
				}
				if (backgroundSets != null)
				{
					wrapMessage.Append("backgroundSets.length = " + backgroundSets.Length.ToString());
				}
				else
				{
					wrapMessage.Append("no backgroundSets");
				}

				PrismExceptionWrap wrap = new PrismExceptionWrap(ex, true, wrapMessage.ToString());

				ErrorReporting.Assert(false, wrap);
			}
		}

		/// <summary>
		/// Flag marking an empty result; nothing in this method reads or sets it.
		/// </summary>
		public bool IsEmptyResultSet
		{
			get;
			set;
		}

		#endregion

    }
}
