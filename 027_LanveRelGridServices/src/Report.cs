/*
 * Changes which sets (dimension selections) the report shows on its rows, columns and background,
 * and then starts a report refresh. AddTotal and InsertSetIntoDimension change a set that is
 * already in the report and then call InitiateAsyncBatchRefresh. InsertSet places a new set next
 * to the set of an existing slicer and passes the row and column lists to the refresh. The
 * ArrayList overloads of BatchInsertSets and AsyncBatchInsertSets turn their lists into Set arrays
 * and forward them. The array AsyncBatchInsertSets saves the original, filter and drill state,
 * calls Clean, then restores that state and adds the new slicers to the panels and the query. The
 * methods share the query, matrix, layout and isRefreshed fields of the report.
 */
using System;
using System.Collections;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices 
{
    public partial class Report
    {
        /// <summary>
        /// Adds a total to the report.  You can add this total to either the top most, bottom most, left most or right 
        /// most end of the dimension.
        /// </summary>
        public CalculatedMember AddTotal(IDimension dimension, AggregationTypes aggregation, string title)
        {
            SlicerRange sRange;
            CalculatedMember total = null;
            Set set;

            // The query is connected to the data source of the dimension being totalled only when
            // it is not yet connected, and this happens before the set lookup and the aggregation
            // run.
            if (!query.IsConnected)
            {
                query.ConnectToDataSource(dimension.ParentDataSource);
            }

            // The dimension must already have a set in the report, because a null result here
            // would throw when set.Dimensionality is read on the next line.
            set = this.FindSetByDimensionality(dimension);

            sRange = this.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(set.Dimensionality.UniqueName);

            // The slicer of the set builds the calculated member from the aggregation type and
            // title. The member is added to CalculationsBelow, so the total goes below the
            // members. The same member is returned to the caller right after the refresh has been
            // started.
            total = set.Slicer.Aggregate(aggregation, title);

            set.CalculationsBelow.Add(total);

            this.InitiateAsyncBatchRefresh();

            return total;
        }



        public void InsertSet(ReportPanel panel, Set iNewSet, ISlicer existingSlicer, SlicerInsertMode insertMode, bool batchMode)
        {
            // The new set is inserted into these two lists, and the same lists are then passed to
            // the refresh at the end of the method.
            ArrayList rowsets = this.RowSets;
            ArrayList columnsets = this.ColumnSets;
            bool found = false;
            bool foundColumSets = false;
            int index = -1;
            int i;

            // Row sets are searched first, and only the first set whose dimensionality equals that
            // of the existing slicer counts as the match.
            for (i = 0; i < rowsets.Count; i++)
            {
                if ((rowsets[i] as Set).Dimensionality.Equals(existingSlicer.Dimensionality))
                {
                    found = true;
                    index = i;
                    break;
                }
            }

            if (found)
            {
                // After and AfterMember insert the new set at index + 1, while Before and
                // BeforeMember insert it at index. For example, with the match at index 2, After
                // puts the new set at 3, and Before puts it at 2 and moves the existing set to 3.
                // Any other insert mode inserts nothing.
                if (insertMode.Equals(SlicerInsertMode.After) || insertMode.Equals(SlicerInsertMode.AfterMember))
                {
                    rowsets.Insert(index + 1, iNewSet);
                }
                else if (insertMode.Equals(SlicerInsertMode.Before) || insertMode.Equals(SlicerInsertMode.BeforeMember))
                {
                    rowsets.Insert(index, iNewSet);
                }
            }
            else
            {
                // Column sets are searched only when no row set matched. If neither list matches,
                // both lists stay unchanged, but the OriginalSets check and the refresh below
                // still run.
                index = -1;

                for (i = 0; i < columnsets.Count; i++)
                {
                    if ((columnsets[i] as Set).Dimensionality.Equals(existingSlicer.Dimensionality))
                    {
                        foundColumSets = true;
                        index = i;
                        break;
                    }
                }

                if (foundColumSets)
                {
                    if (insertMode.Equals(SlicerInsertMode.After) || insertMode.Equals(SlicerInsertMode.AfterMember))
                    {
                        columnsets.Insert(index + 1, iNewSet);
                    }
                    else if (insertMode.Equals(SlicerInsertMode.Before) || insertMode.Equals(SlicerInsertMode.BeforeMember))
                    {
                        columnsets.Insert(index, iNewSet);
                    }
                }
            }

            // The new set is added to OriginalSets only when no set of the same dimensionality is
            // already there, so inserting the same dimension again does not create a duplicate.
            Set s = matrix.OriginalSets.FindSetByDimensionality(iNewSet.Dimensionality);

            if (s == null)
            {
                matrix.OriginalSets.Add(iNewSet);
            }

            // The refresh gets the query's data source, the row and column lists that may now be
            // changed, and the current background sets.
            this.InitiateAsyncBatchRefresh(this.Query.DataSource, rowsets, columnsets, this.BackgroundSets);
        }

        public void InsertSetIntoDimension(Set iSet, MemberRange mRange, SlicerInsertMode insertMode)
        {
            string iSetOwner;
            Set existingSet = null; // the set that already exists in the master sets.

            // A set whose slicer is not a MemberSlicer is rebuilt as a new Set from its existing
            // members. Its Owner is saved first and put back on the rebuilt set. The target set is
            // then looked up in OriginalSets first, and among the report's sets only when
            // OriginalSets has no set of that dimensionality.
            if (!(iSet.Slicer is MemberSlicer))
            {
                iSetOwner = iSet.Owner;
                iSet = new Set(iSet.GetMembers(MemberEvaluationMethods.ReturnExistingMember, true), iSet.Caption, iSet.Description);
                iSet.Owner = iSetOwner;

                if (matrix.OriginalSets.ContainsDimensionality(iSet.Dimensionality))
                {
                    existingSet = matrix.OriginalSets.FindSetByDimensionality(iSet.Dimensionality);
                }
                else
                {
                    existingSet = this.FindSetByDimensionality(iSet.Dimensionality);
                }

            }
            else
            {
                // A set that already uses a MemberSlicer is matched only against the report's
                // current sets.
                existingSet = this.FindSetByDimensionality(iSet.Dimensionality);
            }

            // The position of mRange among the children of the target's slicer range is the base
            // position for the insert.
            SlicerRange existingsliceRange = matrix.SlicerRanges.FindSlicerRangeByDimensionality(existingSet.Dimensionality);
            int insertIndex = existingsliceRange.Children.IndexOf(mRange);
            bool isAggregation = false;

            // When mRange holds an aggregation (a total), the insert goes to the last member slot,
            // Count - 1, and the After adjustment below is skipped. For example, with five members
            // the insert index is 4.
            if (mRange.Member is CalculatedMember && (mRange.Member as CalculatedMember).IsAggregation)
            {
                insertIndex = (existingsliceRange.Slicer as MemberSlicer).Members.Count - 1;
                isAggregation = true;
            }

            // When the first child is an EmptyMember, the child index is one ahead of the member
            // position. For example, mRange at child 3 with an EmptyMember at child 0 and After
            // mode gives 3 - 1 + 1 = 3.
            if (existingsliceRange.Children.Count > 0 && (existingsliceRange.Children[0] as MemberRange).Member is EmptyMember)
            {
                insertIndex--;
            }

            if (!isAggregation)
            {
                if (insertMode.Equals(SlicerInsertMode.After) || insertMode.Equals(SlicerInsertMode.AfterMember))
                {
                    insertIndex = insertIndex + 1;
                }
            }

            // The members to add come from the first parameter of the incoming slicer, so that
            // slicer must implement IParameterized. A non-member set was already rebuilt above.
            AssignableReadOnlyDictionary arrMembers = (iSet.Slicer as IParameterized).Parameters[0].Value.AsReadOnlyDictionary;
            bool newMemberInserted = false;

            // Members are merged only into a MemberSlicer target. Members whose UniqueID is
            // already present are skipped. Each new member is inserted at the same index, so
            // members A then B end up in the order B, A.
            if (existingSet.Slicer is MemberSlicer)
            {
                for (int i = 0; i < arrMembers.Count; i++)
                {
                    if (!(existingSet.Slicer as IParameterized).Parameters[0].Value.ContainsUniqueId(arrMembers[i].UniqueID))
                    {
                        (existingSet.Slicer as IParameterized).Parameters[0].Value.Insert(insertIndex, arrMembers[i]);
                        newMemberInserted = true;
                    }
                }
            }

            // The refresh is started only when at least one member was really added.
            if (newMemberInserted)
            {
                this.InitiateAsyncBatchRefresh();
            }
        }

        /// <summary>
        /// [For a silent (IDE) version of this method, call Report.BatchInsertSets(dataSource,rowSets.ToArray(typeof(Set))....) ]
        /// Inserts a group of sets into the report at the end of the pane.  When a user selects multiple dimensions, 
        /// we need to insert all of the dimensions at the same time, as one report pass. 
        /// SLOW: this method presupposes the data source has changed and therefore repaints heavily.
        /// The child sets must have slicers that are either MemberSlicer or ClassificationSlicer (childClassification)
        /// So CombinationSlicers will have to be expended, and data accessible via GetMembers must be resolved before
        /// being passed as childsets.
        /// </summary>
        /// <param name="rowSets"></param>
        /// <param name="colSets"></param>
        ///<param name="backgroundSets"></param>
        public void BatchInsertSets(DataSource dataSource, ArrayList rowSets, ArrayList colSets, ArrayList backgroundSets)
        {
            // None of the three lists may be null, because Count is read from each. Each element
            // is cast with as, so an element that is not a Set becomes null in the array.
            Set[] arrRowSets = new Set[rowSets.Count];
            Set[] arrColumnSets = new Set[colSets.Count];
            Set[] arrBackgrounds = new Set[backgroundSets.Count];

            //   we need to refresh because of query so we need to change this to false
            isRefreshed = false;
            // isRefreshed is cleared just above, before the array overload is called. The loops
            // copy the elements in order, so the arrays keep the positions of the lists.
            for (int i = 0; i < rowSets.Count; i++)
            {
                arrRowSets[i] = rowSets[i] as Set;
            }

            for (int i = 0; i < colSets.Count; i++)
            {
                arrColumnSets[i] = colSets[i] as Set;
            }

            for (int i = 0; i < backgroundSets.Count; i++)
            {
                arrBackgrounds[i] = backgroundSets[i] as Set;
            }

            this.BatchInsertSets(dataSource, arrRowSets, arrColumnSets, arrBackgrounds);
        }

        internal void AsyncBatchInsertSets(DataSource dataSource, ArrayList rowSets, ArrayList colSets, ArrayList backgroundSets)
        {
            // Each list is copied into an array in the same way as in BatchInsertSets, and the
            // result is forwarded to the protected array overload, which skips null entries in
            // every array.
            Set[] arrRowSets = new Set[rowSets.Count];
            Set[] arrColumnSets = new Set[colSets.Count];
            Set[] arrBackgrounds = new Set[backgroundSets.Count];

            //   we need to refresh because of query so we need to change this to false
            isRefreshed = false;
            for (int i = 0; i < rowSets.Count; i++)
            {
                arrRowSets[i] = rowSets[i] as Set;
            }

            for (int i = 0; i < colSets.Count; i++)
            {
                arrColumnSets[i] = colSets[i] as Set;
            }

            for (int i = 0; i < backgroundSets.Count; i++)
            {
                arrBackgrounds[i] = backgroundSets[i] as Set;
            }

            this.AsyncBatchInsertSets(dataSource, arrRowSets, arrColumnSets, arrBackgrounds);
        }


        /// <summary>
        /// [This method is silent version] 
        /// Inserts a group of sets into the report at the end of the pane.  When a user selects multiple dimensions, 
        /// we need to insert all of the dimensions at the same time, as one report pass. 
        /// SLOW: this method presupposes the data source has changed and therefore repaints heavily.
        /// The child sets must have slicers that are either MemberSlicer or ClassificationSlicer (childClassification)
        /// So CombinationSlicers will have to be expended, and data accessible via GetMembers must be resolved before
        /// being passed as childsets.
        /// </summary>
        protected void AsyncBatchInsertSets(DataSource dataSource, Set[] rowSets, Set[] colSets, Set[] backgroundSets)
        {
            // The query is connected here only if needed. The same check runs again after Clean
            // further down.
            if (!query.IsConnected)
            {
                query.ConnectToDataSource(dataSource);
            }

            // The appearance is backed up only when HasBackUpInfo reports that there is backup
            // information.
            if (Appearance.HasBackUpInfo)
            {
                this.Appearance.Backup();
            }

            Query ualQuery = this.Query.UalQuery;

            DataSource iCurrentDataSource = null;
            ReportPanel panel = RowPanel;
            LevelReadOnlyCollection levels = null;
            ILevel[] arrLevels;
            MemberSlicer memberSlicer = null;
            // alistUniqueQueryDD gathers the sets that go into Matrix.Sets after Clean, at most
            // one per UniqueName. alistModifyCopyOfOrigDD starts as a copy of OriginalSets and
            // also receives clones of incoming member sets that have no original yet.
            SetCollection alistUniqueQueryDD = new SetCollection();
            SetCollection alistModifyCopyOfOrigDD = new SetCollection();

            for (int i = 0; i < this.Matrix.OriginalSets.Count; i++)
            {
                alistModifyCopyOfOrigDD.Add(this.Matrix.OriginalSets[i]);
            }

            //Removing filters from report
            SetCollection arrFilterDD = new SetCollection();
            // The filter sets are saved here so the loop after Clean can add them back to
            // Matrix.FilterSets.
            for (int i = 0; i < this.Matrix.FilterSets.Count; i++)
            {
                arrFilterDD.Add(this.Matrix.FilterSets[i]);
            }

            //Implementing a solution for Drill rows or columns that have scroll bars
            ArrayList arrLstMembrRngCollns = new ArrayList();
            // For every dimension range whose dimension has an expandable member range collection,
            // that drill collection is saved so it can be put back after Clean.
            for (int i = 0; i < matrix.DimensionRanges.Count; i++)
            {
                if (matrix.ExpandableMemberRangeCollections.ContainsKey((matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName))
                {
                    arrLstMembrRngCollns.Add(matrix.ExpandableMemberRangeCollections[(matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName]);
                }
            }

            QuerySection qSection = new QuerySection();
            Query newQuery = null;
            // The data source for newQuery is the UalQuery's data source when it has one.
            // Otherwise it is taken from the first row set, then the first column set, then the
            // first background set. If all three arrays are empty, Query is built with null.
            if (this.Query.UalQuery.DataSource == null)
            {
                if (rowSets.Length > 0)
                {
                    iCurrentDataSource = rowSets[0].DataSource;
                }
                else if (colSets.Length > 0)
                {
                    iCurrentDataSource = colSets[0].DataSource;
                }
                else if (backgroundSets.Length > 0)
                {
                    iCurrentDataSource = backgroundSets[0].DataSource;
                }

                newQuery = new Query(iCurrentDataSource);
            }
            else
            {
                newQuery = new Query(this.Query.UalQuery.DataSource);
            }
            // These lists hold the member slicers in the order they are later added to the row and
            // column panels and to the query.
            ArrayList insertqueryslicers = new ArrayList();
            ArrayList insertcolslicers = new ArrayList();

            // Row sets are processed only when the layout body has at least one panel. Column sets
            // further down need at least two.
            if (Layout.Body.Panels.Count > 0)
            {
                for (int i = 0; i < rowSets.Length; i++)
                {
                    if (rowSets[i] != null)
                    {
                        levels = rowSets[i].Slicer.GetLevels();
                        arrLevels = new ILevel[levels.Count];

                        for (int k = 0; k < levels.Count; k++)
                        {
                            arrLevels[k] = levels[k];
                        }

                        memberSlicer = null;

                        // For a member row set, an existing MemberSlicer original is deep-cloned
                        // and given the incoming caption. Without one, the incoming set itself is
                        // cloned, added to the original copies, and its slicer is used.
                        if (rowSets[i].Slicer is MemberSlicer)
                        {
                            Set currentSet = this.Matrix.OriginalSets.FindSetByDimensionality(rowSets[i].Slicer.Dimensionality);

                            if (currentSet != null && currentSet.Slicer is MemberSlicer)
                            {
                                memberSlicer = currentSet.Slicer.DeepClone(false) as MemberSlicer;
                                memberSlicer.Caption = rowSets[i].Caption;
                            }
                            else
                            {
                                currentSet = (rowSets[i] as IAssignable).DeepClone(false) as Set;
                                currentSet.Caption = rowSets[i].Slicer.Caption;
                                alistModifyCopyOfOrigDD.Add(currentSet);
                                memberSlicer = currentSet.Slicer as MemberSlicer;
                            }

                            // Calculated members listed in CalculationsAbove are removed by
                            // UniqueID from the member list of the incoming slicer.
                            // CalculationsBelow is checked only when CalculationsAbove is empty.
                            if (rowSets[i].CalculationsAbove.Count > 0)
                            {
                                for (int l = 0; l < rowSets[i].CalculationsAbove.Count; l++)
                                {
                                    if ((rowSets[i].Slicer as IParameterized).Parameters[0].Value.ContainsUniqueId(rowSets[i].CalculationsAbove[l].UniqueID))
                                    {
                                        (rowSets[i].Slicer as IParameterized).Parameters[0].Value.RemoveByUniqueId(rowSets[i].CalculationsAbove[l].UniqueID);
                                    }
                                }
                            }
                            else if (rowSets[i].CalculationsBelow.Count > 0)
                            {
                                for (int l = 0; l < rowSets[i].CalculationsBelow.Count; l++)
                                {
                                    if ((rowSets[i].Slicer as IParameterized).Parameters[0].Value.ContainsUniqueId(rowSets[i].CalculationsBelow[l].UniqueID))
                                    {
                                        (rowSets[i].Slicer as IParameterized).Parameters[0].Value.RemoveByUniqueId(rowSets[i].CalculationsBelow[l].UniqueID);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A row set without a member slicer gets a new MemberSlicer over the
                            // same dimensionality and levels. It takes over the above and below
                            // calculations of the incoming slicer and the caption of the set.
                            memberSlicer = new MemberSlicer(rowSets[i].Slicer.Dimensionality, levels);

                            for (int j = 0; j < rowSets[i].Slicer.CalculationsAbove.Count; j++)
                            {
                                memberSlicer.CalculationsAbove.Add(rowSets[i].Slicer.CalculationsAbove[j]);
                            }

                            for (int j = 0; j < rowSets[i].Slicer.CalculationsBelow.Count; j++)
                            {
                                memberSlicer.CalculationsBelow.Add(rowSets[i].Slicer.CalculationsBelow[j]);
                            }

                            memberSlicer.Caption = rowSets[i].Caption;
                        }

                        // The panel list receives the member slicer, while the query section below
                        // receives the incoming slicer itself.
                        insertqueryslicers.Add(memberSlicer);

                        qSection = new QuerySection();

                        qSection.Slicers.Add(rowSets[i].Slicer);
                        newQuery.Rows.Add(qSection);

                        // If this dimension has drilled members, their collection is attached to
                        // the section as MembersToDrill.
                        if (matrix.ExpandableMemberRangeCollections.ContainsKey(rowSets[i].Slicer.Dimensionality.UniqueName))
                        {
                            qSection.MembersToDrill = matrix.ExpandableMemberRangeCollections[rowSets[i].Slicer.Dimensionality.UniqueName] as MemberRangeCollection;
                        }


                        // A set is recorded only if no set with the same UniqueName was recorded
                        // before, so a dimension that arrives twice goes into Matrix.Sets once.
                        if (!alistUniqueQueryDD.ContainsKey(rowSets[i].UniqueName))
                        {
                            alistUniqueQueryDD.Add(rowSets[i]);
                        }

                    }
                }
            }

            if (Layout.Body.Panels.Count >= 2)
            {
                for (int i = 0; i < colSets.Length; i++)
                {
                    if (colSets[i] != null)
                    {
                        levels = colSets[i].Slicer.GetLevels();
                        arrLevels = new ILevel[levels.Count];

                        for (int k = 0; k < levels.Count; k++)
                        {
                            arrLevels[k] = levels[k];
                        }

                        memberSlicer = null;

                        if (colSets[i].Slicer is MemberSlicer)
                        {
                            // For member column sets, a clone is added to the original copies only
                            // when no MemberSlicer original exists. In both cases the panel slicer
                            // is a deep clone of the incoming column slicer.
                            Set currentSet = this.Matrix.OriginalSets.FindSetByDimensionality(colSets[i].Slicer.Dimensionality);

                            if (currentSet == null || (!(currentSet.Slicer is MemberSlicer)))
                            {
                                currentSet = (colSets[i] as IAssignable).DeepClone(false) as Set;
                                currentSet.Caption = colSets[i].Slicer.Caption;
                                alistModifyCopyOfOrigDD.Add(currentSet);
                            }

                            memberSlicer = colSets[i].Slicer.DeepClone(false) as MemberSlicer;
                            memberSlicer.Caption = colSets[i].Caption;

                            // As for rows, CalculationsAbove members are removed from the incoming
                            // slicer by UniqueID, and CalculationsBelow is checked only when there
                            // are none above.
                            if (colSets[i].CalculationsAbove.Count > 0)
                            {
                                for (int l = 0; l < colSets[i].CalculationsAbove.Count; l++)
                                {
                                    if ((colSets[i].Slicer as IParameterized).Parameters[0].Value.ContainsUniqueId(colSets[i].CalculationsAbove[l].UniqueID))
                                    {
                                        (colSets[i].Slicer as IParameterized).Parameters[0].Value.RemoveByUniqueId(colSets[i].CalculationsAbove[l].UniqueID);
                                    }
                                }
                            }
                            else if (colSets[i].CalculationsBelow.Count > 0)
                            {
                                for (int l = 0; l < colSets[i].CalculationsBelow.Count; l++)
                                {
                                    if ((colSets[i].Slicer as IParameterized).Parameters[0].Value.ContainsUniqueId(colSets[i].CalculationsBelow[l].UniqueID))
                                    {
                                        (colSets[i].Slicer as IParameterized).Parameters[0].Value.RemoveByUniqueId(colSets[i].CalculationsBelow[l].UniqueID);
                                    }
                                }
                            }

                        }
                        else
                        {
                            memberSlicer = new MemberSlicer(colSets[i].Slicer.Dimensionality, levels);
                            memberSlicer.Caption = colSets[i].Caption;

                            // A non-member column set copies its above and below calculations into
                            // the new member slicer only when there is at least one row set.
                            if (rowSets.Length > 0)
                            {
                                for (int j = 0; j < colSets[i].Slicer.CalculationsAbove.Count; j++)
                                {
                                    memberSlicer.CalculationsAbove.Add(colSets[i].Slicer.CalculationsAbove[j]);
                                }

                                for (int j = 0; j < colSets[i].Slicer.CalculationsBelow.Count; j++)
                                {
                                    memberSlicer.CalculationsBelow.Add(colSets[i].Slicer.CalculationsBelow[j]);
                                }
                            }
                        }

                        insertcolslicers.Add(memberSlicer);

                        // Each column slicer gets its own query section on the Columns axis of
                        // newQuery. Drilled members are attached the same way as for rows.
                        qSection = new QuerySection();
                        qSection.Slicers.Add(colSets[i].Slicer);
                        newQuery.Columns.Add(qSection);

                        if (matrix.ExpandableMemberRangeCollections.ContainsKey(colSets[i].Slicer.Dimensionality.UniqueName))
                        {
                            qSection.MembersToDrill = matrix.ExpandableMemberRangeCollections[colSets[i].Slicer.Dimensionality.UniqueName] as MemberRangeCollection;
                        }

                        if (!alistUniqueQueryDD.ContainsKey(colSets[i].UniqueName))
                        {
                            alistUniqueQueryDD.Add(colSets[i]);
                        }

                    }
                }
            }

            // BackgoundSets is cleared. Background sets without a member slicer are recorded as
            // unique sets, and the query's background is updated from the whole array, nulls
            // included.
            if (backgroundSets != null && backgroundSets.Length > 0)
            {
                matrix.BackgoundSets.Clear();
                for (int j = 0; j < backgroundSets.Length; j++)
                {
                    if (backgroundSets[j] != null)
                    {
                        if (!(backgroundSets[j].Slicer is MemberSlicer))
                        {
                            if (!alistUniqueQueryDD.ContainsKey(backgroundSets[j].UniqueName))
                            {
                                alistUniqueQueryDD.Add(backgroundSets[j]);
                            }
                        }

                    }
                }

                this.query.UpdateBackground(backgroundSets);

                for (int j = 0; j < backgroundSets.Length; j++)
                {
                    // Every non-null background slicer is put into the new query's scope and into
                    // BackgoundSets.
                    if (backgroundSets[j] == null)
                    {
                        continue;
                    }
                    newQuery.Scope.Add(backgroundSets[j].Slicer);
                    matrix.BackgoundSets.Add(backgroundSets[j]);
                }

            }


            // Every step above only built snapshots and lists. From here on the report is rebuilt
            // from them after Clean, so the snapshots must be taken before this point.
            isRefreshed = false;
            this.Clean();

            // The query is connected again if it is not connected after Clean.
            if (!this.query.IsConnected)
            {
                this.query.ConnectToDataSource(dataSource);
            }

            // The saved sets are added back in this order: unique query sets to Sets, then
            // original copies to OriginalSets, then filters to FilterSets.
            for (int i = 0; i < alistUniqueQueryDD.Count; i++)
            {
                this.Matrix.Sets.Add(alistUniqueQueryDD[i]);
            }

            for (int i = 0; i < alistModifyCopyOfOrigDD.Count; i++)
            {
                this.Matrix.OriginalSets.Add(alistModifyCopyOfOrigDD[i]);
            }

            for (int i = 0; i < arrFilterDD.Count; i++)
            {
                this.Matrix.FilterSets.Add(arrFilterDD[i]);
            }

            IDimension targetDimension = null;
            Set targetSet = null;
            // Each saved drill collection is added back only when its dimension still has a set in
            // the report. The dimension is read from the first MemberRange of the collection, so
            // every collection must be non-empty.
            for (int i = 0; i < arrLstMembrRngCollns.Count; i++)
            {
                targetDimension = ((arrLstMembrRngCollns[i] as MemberRangeCollection)[0] as MemberRange).SlicerRange.DimensionRange.Dimensionality;
                targetSet = FindSetByDimensionality(targetDimension);
                if (targetSet != null)
                {
                    this.Matrix.ExpandableMemberRangeCollections.Add(targetDimension.UniqueName, arrLstMembrRngCollns[i]);
                }
            }

            // Each row member slicer is added to RowPanel and to the query on Axis.Rows. The
            // ranges are refreshed and the body layout restarted after every slicer, so three
            // slicers mean three refreshes.
            panel = this.RowPanel;
            for (int i = 0; i < insertqueryslicers.Count; i++)
            {
                panel.AddSlicer(insertqueryslicers[i] as ISlicer);
                this.query.AddSlicer(insertqueryslicers[i] as ISlicer, Axis.Rows);
                matrix.RefreshRanges();
                layout.RestartBodyLayout();
            }

            // Column member slicers follow the same per-slicer steps on ColumnPanel and
            // Axis.Columns, after all the row slicers.
            panel = this.ColumnPanel;
            for (int i = 0; i < insertcolslicers.Count; i++)
            {
                panel.AddSlicer(insertcolslicers[i] as ISlicer);
                this.query.AddSlicer(insertcolslicers[i] as ISlicer, Axis.Columns);
                matrix.RefreshRanges();
                layout.RestartBodyLayout();
            }


            // With background sets, the ranges and layout are refreshed once more. BackgoundSets
            // is rebuilt from the non-null entries, and the query background is updated again
            // after all slicers are in place.
            if (backgroundSets != null && backgroundSets.Length > 0)
            {
                matrix.RefreshRanges();
                layout.RestartBodyLayout();
                matrix.BackgoundSets.Clear();
                for (int i = 0; i < backgroundSets.Length; i++)
                {
                    if (backgroundSets[i] != null)
                    {
                        matrix.BackgoundSets.Add(backgroundSets[i]);
                    }
                }

                this.query.UpdateBackground(backgroundSets);

            }

        }
    }
}
