/*
 * Part of the Report class that rebuilds the report's row, column and background axes from sets,
 * and hides, shows or removes individual members. BatchInsertSets builds a data query from the
 * given sets and either runs it or takes the reader left by remote execution. It then calls
 * Clean(), puts back the sets and drill state it saved beforehand, adds the new slicers to the
 * panels and to the report query, and fills the matrix from the reader. ReplaceSets swaps one set
 * in the row or column list and hands the lists to AsyncBatchInsertSets. HideMembers and
 * ShowMembers edit MembersToExclude on the set for the members' dimension. RemoveMembers strips
 * matrix records and slicer state for the given member ranges, or removes the whole slicer when
 * only aggregations would remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Collections;

using Calculations = Prism.Libraries.QuestionComposition.Data.Calculations;
using UalQuery = Prism.Libraries.QuestionComposition.Data.Query;

namespace LanveRel.GridServices
{
    public partial class Report
    {
        /// <summary>
        /// All three arrays are read through Length, so each must be a non-null array, although
        /// single entries may be null and are skipped. The steps run in a fixed order: gather
        /// state, build and run the query, Clean(), restore the state, add the slicers, then
        /// Refresh from the reader. Anything not captured before Clean() is lost.
        /// </summary>
        private void BatchInsertSets(DataSource dataSource, Set[] rowSets, Set[] colSets, Set[] backgroundSets)
        {
            #region Connect to data source
            // The report query must be connected before its UalQuery and data source are read
            // below.
            if (!query.IsConnected)
                query.ConnectToDataSource(dataSource);
            #endregion

            //---------------------

            #region Create query

            UalQuery ualQuery = this.Query.UalQuery;

            // Only used when the current UalQuery has no data source; it is then taken from the
            // first incoming set that has one.
            DataSource newSetsDataSource = null;
 

            ReportPanel panel = this.RowPanel;
            LevelReadOnlyCollection levelsToShow = null;
            ILevel[] sortedLevelsToShow;

            MemberSlicer memberSlicer = null;                  

            // Collects every non-null row and column set, plus the non-member background sets,
            // keyed by UniqueName so that a repeated set goes in only once. After Clean() these
            // become matrix.Sets.
            SetCollection calculatedSetsOfRows = new SetCollection();
            // Copied now because Clean() runs before these sets are written back to OriginalSets.
            // Row and column member sets may replace entries in this copy first.
            SetCollection allSetsAcrossRows = new SetCollection();
            for (int e = 0; e < this.Matrix.OriginalSets.Count; ++e)
                allSetsAcrossRows.Add(this.Matrix.OriginalSets[e]);

            // Filter sets are copied for the same reason, so they survive Clean() without change.
            SetCollection allFilterSetsAcrossRows = new SetCollection();
            for (int e = 0; e < this.Matrix.FilterSets.Count; ++e)
                allFilterSetsAcrossRows.Add(this.Matrix.FilterSets[e]);

            // Saves the expandable (drilled) member range collection of each dimension range that
            // has one, so the drill state can be registered again after Clean().
            ArrayList expandedDimensions = new ArrayList();
            for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                if (matrix.ExpandableMemberRangeCollections.ContainsKey((matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName))
                    expandedDimensions.Add(matrix.ExpandableMemberRangeCollections[(matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName]);
                

            QuerySection qSection = new QuerySection();
            Query dataQuery;

            // Picks the data source for the new query. The existing UalQuery source comes first,
            // then the first row set, then the first column set, then the first background set.
            // Example: no row sets and two column sets gives colSets[0].DataSource.
            if (ualQuery.DataSource == null)
            {
                if (rowSets.Length > 0)
                    newSetsDataSource = rowSets[0].DataSource;
                else if (colSets.Length > 0)
                    newSetsDataSource = colSets[0].DataSource;
                else if (backgroundSets.Length > 0)
                    newSetsDataSource = backgroundSets[0].DataSource;

                dataQuery = new Query(newSetsDataSource);
            }
            else
            {
                dataQuery = new Query(ualQuery.DataSource);
            }

            // row sets
            ArrayList rowSlicersToAdd = new ArrayList();

            // column sets
            ArrayList colSlicersToAdd = new ArrayList();

            #region rows

            // Rows are handled only when the body layout has at least one panel. Columns need a
            // second panel.
            if (this.Layout.Body.Panels.Count > 0)
            {
                for (int i = 0; i < rowSets.Length; i++)
                {
                    if (rowSets[i] != null)
                    {
                        // levelsToShow is passed to the MemberSlicer constructor when the incoming
                        // slicer is not a member slicer.
                        levelsToShow = rowSets[i].Slicer.GetLevels();
                        sortedLevelsToShow = new ILevel[levelsToShow.Count];

                        for (int j = 0; j < levelsToShow.Count; j++)
                        {
                            sortedLevelsToShow[j] = levelsToShow[j];
                        }

                        memberSlicer = null;

                        // A member-list slicer reuses a clone of the original set's member slicer
                        // for the same dimensionality when there is one, keeping its members but
                        // taking the new caption. Otherwise the original entry is replaced by a
                        // clone of the incoming set, and that clone's slicer is used.
                        if (rowSets[i].Slicer is MemberSlicer)
                        {
                            Set set = this.Matrix.OriginalSets.FindSetByDimensionality(((ISlicer)rowSets[i].Slicer).Dimensionality);
                            if (set != null && set.Slicer is MemberSlicer)
                            {
                                memberSlicer = set.Slicer.DeepClone(false) as MemberSlicer;
                                memberSlicer.Caption = rowSets[i].Caption;
                            }
                            else
                            {
                                // The old non-member set for this dimensionality is removed first,
                                // so the saved original sets keep a single set per dimension.
                                if (set != null && allSetsAcrossRows.ContainsKey(set.Key))
                                {
                                    allSetsAcrossRows.Remove(set);
                                }

                                set = rowSets[i].DeepClone(false) as Set;
                                set.Caption = rowSets[i].Slicer.Caption;

                                allSetsAcrossRows.Add(set);

                                memberSlicer = set.Slicer as MemberSlicer;
                            }                       

                            // Calculated members are removed from the incoming slicer's first
                            // parameter value. The above list is checked when it is non-empty, and
                            // the below list only when the above list is empty. The slicers cloned
                            // earlier in this branch are taken before this removal.
                            if (rowSets[i].CalculationsAbove.Count > 0)
                            {
                                for (int j = 0; j < rowSets[i].CalculationsAbove.Count; j++)
                                {
                                    if(rowSets[i].Slicer.Parameters[0].Value.ContainsUniqueId(rowSets[i].CalculationsAbove[j].UniqueID))
                                        rowSets[i].Slicer.Parameters[0].Value.RemoveByUniqueId(rowSets[i].CalculationsAbove[j].UniqueID);
                                }
                            }
                            else if (rowSets[i].CalculationsBelow.Count > 0)
                            {
                                for (int j = 0; j < rowSets[i].CalculationsBelow.Count; j++)
                                {
                                    if (rowSets[i].Slicer.Parameters[0].Value.ContainsUniqueId(rowSets[i].CalculationsBelow[j].UniqueID))
                                        rowSets[i].Slicer.Parameters[0].Value.RemoveByUniqueId(rowSets[i].CalculationsBelow[j].UniqueID);
                                }
                            }
                        }
                        else
                        {
                            // A non-member slicer is turned into a MemberSlicer over the same
                            // dimensionality and levels. Its above and below calculations are
                            // copied into the new slicer's lists.
                            memberSlicer = new MemberSlicer(rowSets[i].Slicer.Dimensionality, levelsToShow);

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
                        // The panel later receives this converted memberSlicer, while the query
                        // section just below uses the incoming set's own slicer.
                        rowSlicersToAdd.Add(memberSlicer);

                        qSection = new QuerySection();
                        qSection.Slicers.Add(rowSets[i].Slicer);
                        dataQuery.Rows.Add(qSection);

                        // Carries this dimension's drill state into the query section, so the
                        // expanded members are included in the query result.
                        if (this.matrix.ExpandableMemberRangeCollections.ContainsKey(rowSets[i].Slicer.Dimensionality.UniqueName))
                            qSection.MembersToDrill = this.matrix.ExpandableMemberRangeCollections[rowSets[i].Slicer.Dimensionality.UniqueName] as MemberRangeCollection;

                        // The UniqueName check stops a set that appears more than once from being
                        // added twice to matrix.Sets.
                        if (!calculatedSetsOfRows.ContainsKey(rowSets[i].UniqueName))
                            calculatedSetsOfRows.Add(rowSets[i]);
                    }
                }
            }

            #endregion

            #region columns

            if (this.Layout.Body.Panels.Count >= 2)
            {
                for (int i = 0; i < colSets.Length; i++)
                {
                    if (colSets[i] != null)
                    {
                        levelsToShow = colSets[i].Slicer.GetLevels();
                        sortedLevelsToShow = new ILevel[levelsToShow.Count];

                        for (int j = 0; j < levelsToShow.Count; j++)
                        {
                            sortedLevelsToShow[j] = levelsToShow[j];
                        }

                        memberSlicer = null;

                        // Unlike rows, the column slicer is always cloned from the incoming column
                        // set. The original set only decides whether the saved original sets get a
                        // clone of the incoming set in its place.
                        if (colSets[i].Slicer is MemberSlicer)
                        {
                            Set set = this.Matrix.OriginalSets.FindSetByDimensionality(((ISlicer)colSets[i].Slicer).Dimensionality);
                            if (set == null || !(set.Slicer is MemberSlicer))
                            {
                                if (set != null && allSetsAcrossRows.ContainsKey(set.Key))
                                {
                                    allSetsAcrossRows.Remove(set);
                                }

                                set = colSets[i].DeepClone(false) as Set;
                                set.Caption = colSets[i].Slicer.Caption;

                                allSetsAcrossRows.Add(set);
                            }

                            memberSlicer = colSets[i].Slicer.DeepClone(false) as MemberSlicer;
                            memberSlicer.Caption = colSets[i].Caption;

                            if (colSets[i].CalculationsAbove.Count > 0)
                            {
                                for (int j = 0; j < colSets[i].CalculationsAbove.Count; j++)
                                {
                                    if (colSets[i].Slicer.Parameters[0].Value.ContainsUniqueId(colSets[i].CalculationsAbove[j].UniqueID))
                                        colSets[i].Slicer.Parameters[0].Value.RemoveByUniqueId(colSets[i].CalculationsAbove[j].UniqueID);
                                }
                            }
                            else if (colSets[i].CalculationsBelow.Count > 0)
                            {
                                for (int j = 0; j < colSets[i].CalculationsBelow.Count; j++)
                                {
                                    if (colSets[i].Slicer.Parameters[0].Value.ContainsUniqueId(colSets[i].CalculationsBelow[j].UniqueID))
                                        colSets[i].Slicer.Parameters[0].Value.RemoveByUniqueId(colSets[i].CalculationsBelow[j].UniqueID);
                                }                                
                            }
                        }
                        else
                        {
                            memberSlicer = new MemberSlicer(colSets[i].Slicer.Dimensionality, levelsToShow);
                            memberSlicer.Caption = colSets[i].Caption;
                            // Calculations are copied to a converted column slicer only when row
                            // sets are also being inserted. With rowSets empty, the new column
                            // MemberSlicer has no calculations.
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
                        // Collected here and added to the column panel and the query only after
                        // Clean(), in the same order as the query columns.
                        colSlicersToAdd.Add(memberSlicer);

                        qSection = new QuerySection();
                        qSection.Slicers.Add(colSets[i].Slicer);
                        dataQuery.Columns.Add(qSection);

                        if (this.matrix.ExpandableMemberRangeCollections.ContainsKey(colSets[i].Slicer.Dimensionality.UniqueName))
                            qSection.MembersToDrill = this.matrix.ExpandableMemberRangeCollections[colSets[i].Slicer.Dimensionality.UniqueName] as MemberRangeCollection;

                        if (!calculatedSetsOfRows.ContainsKey(colSets[i].UniqueName))
                            calculatedSetsOfRows.Add(colSets[i]);
                    }
                }
            }

            #endregion            

            #region background sets

            if (backgroundSets != null && backgroundSets.Length > 0)
            {
                // Background sets replace the matrix's current ones rather than adding to them.
                // Member-list background sets are left out of matrix.Sets, but all non-null ones
                // still go into the query scope.
                this.matrix.BackgoundSets.Clear();

                // Member-list background sets stay out of calculatedSetsOfRows, and so out of
                // matrix.Sets, but they still reach the query scope below.
                for (int i = 0; i < backgroundSets.Length; i++)
                    if (backgroundSets[i] != null && !(backgroundSets[i].Slicer is MemberSlicer) && !calculatedSetsOfRows.ContainsKey(backgroundSets[i].UniqueName))
                        calculatedSetsOfRows.Add(backgroundSets[i]);

                this.query.UpdateBackground(backgroundSets);

                for (int i = 0; i < backgroundSets.Length; i++)
                {
                    if (backgroundSets[i] == null)
                        continue;
                    // Each non-null background slicer becomes a scope entry of the data query, so
                    // it restricts the values that are returned.
                    dataQuery.Scope.Add(backgroundSets[i].Slicer);
                    this.matrix.BackgoundSets.Add(backgroundSets[i]);
                }
            }

            #endregion

            // The command runs on the parent connection of the chosen data source.
            UalCommand command = new UalCommand();
            command.Connection = dataQuery.DataSource.ParentConnection;

            IUalDataReader reader = null;                                  

            // When the report is locked for execution, the reader produced elsewhere is used and
            // no query runs here. Empty members are cleared only before a local run.
            if (!this.isLockedForExecution)
            {
                ClearEmptyMembersFromQuery(dataQuery);
                reader = command.ExecuteReader(dataQuery);
            }
            else
                reader = this.readerFromRemoteExecution;

            

            #endregion

            // Clean() resets the report's contents. Only the collections gathered above and the
            // reader survive it, and they are re-applied below.
            this.isRefreshed = false;
            Clean();

            //---------------------

            #region Reconnect to data source
            if (!this.query.IsConnected)
                this.query.ConnectToDataSource(dataSource);
            #endregion

            // Sets, original sets and filter sets are written back from the copies taken before
            // Clean().
            for (int i = 0; i < calculatedSetsOfRows.Count; i++)
                this.matrix.Sets.Add(calculatedSetsOfRows[i]);

            for (int i = 0; i < allSetsAcrossRows.Count; i++)
                this.matrix.OriginalSets.Add(allSetsAcrossRows[i]);

            for (int i = 0; i < allFilterSetsAcrossRows.Count; i++)
                this.matrix.FilterSets.Add(allFilterSetsAcrossRows[i]);            


            // Each saved collection is registered again under the unique name of the dimension of
            // its first range, so every saved collection must hold at least one MemberRange. A set
            // must exist for that dimension, since its Slicer is read.
            IDimension expandedDimension = null;
            SlicerBase expandedRangeSlicer;
            for (int i = 0; i < expandedDimensions.Count; i++)
            {
                expandedDimension = (((MemberRangeCollection)expandedDimensions[i])[0] as MemberRange).SlicerRange.DimensionRange.Dimensionality;
                expandedRangeSlicer = FindSetByDimensionality(expandedDimension).Slicer as SlicerBase;

                matrix.ExpandableMemberRangeCollections.Add(expandedDimension.UniqueName, expandedDimensions[i]);
            }

            // Each row slicer is added to the row panel and to the query on the Row axis. Ranges
            // and the body layout are rebuilt after every addition, so this work grows with the
            // number of slicers.
            panel = this.RowPanel;
            for (int i = 0; i < rowSlicersToAdd.Count; i++)
            {
                panel.AddSlicer(rowSlicersToAdd[i] as ISlicer);
                
                query.AddSlicer(rowSlicersToAdd[i] as ISlicer, Axis.Row);

                this.matrix.RefreshRanges();                
                this.layout.RestartBodyLayout();                
            }

            // Column slicers follow the same per-slicer sequence on the column panel and the
            // Column axis.
            panel = this.ColumnPanel;
            for (int i = 0; i < colSlicersToAdd.Count; i++)
            {
                panel.AddSlicer(colSlicersToAdd[i] as ISlicer);
                query.AddSlicer(colSlicersToAdd[i] as ISlicer, Axis.Column);

                this.matrix.RefreshRanges();                
                this.layout.RestartBodyLayout();                
            }                        

            // The background is set again after the layout restart, because Clean() cleared what
            // was set before the query ran. Null entries are skipped here, as in the earlier scope
            // loop.
            if (backgroundSets != null && backgroundSets.Length > 0)
            {
                this.matrix.RefreshRanges();                
                this.layout.RestartBodyLayout();

                matrix.BackgoundSets.Clear();
                for (int i = 0; i < backgroundSets.Length; i++)
                    if (backgroundSets[i] != null)
                        matrix.BackgoundSets.Add(backgroundSets[i]);

                this.query.UpdateBackground(backgroundSets);
            }

            // Refresh fills the rebuilt matrix from the reader. It has to run after all slicers
            // and the background are in place.
            Refresh(reader);

            // With nothing inserted on any axis the query is disconnected. Otherwise it is
            // connected again if needed. The reader is closed only after Refresh has used it.
            if (rowSets.Length == 0 && colSets.Length == 0 && backgroundSets.Length ==0)
                this.Query.Disconnect();
            else if (!this.query.IsConnected)
                this.query.ConnectToDataSource(dataSource);

            reader.Close();

        }


        /// <summary>
        /// Finds the first set whose Dimensionality equals that of existingSet, searching the rows
        /// first and the columns only when no row matches. If neither matches, the lists stay
        /// unchanged, but the asynchronous rebuild still runs with the current rows, columns and
        /// background sets.
        /// </summary>
        public void ReplaceSets(Set existingSet, Set newSet)
        {
            ArrayList _p_rows = this.RowSets;
            ArrayList _p_cols = this.ColumnSets;
            bool foundInRows = false, foundInColumns = false;
            int index = -1;
            for (int i = 0; i < _p_rows.Count; i++)
                if ((_p_rows[i] as Set).Dimensionality.Equals(existingSet.Dimensionality))
                {
                    foundInRows = true;
                    index = i;
                    break;
                }
            if (foundInRows)
            {
                // Removing and inserting at the same index keeps the new set in the old set's
                // position on the axis.
                _p_rows.RemoveAt(index);
                _p_rows.Insert(index, newSet);
            }
            else
            {
                index = -1;
                for (int i = 0; i < _p_cols.Count; i++)
                    if ((_p_cols[i] as Set).Dimensionality.Equals(existingSet.Dimensionality))
                    {
                        foundInColumns = true;
                        index = i;
                        break;
                    }
                if (foundInColumns)
                {
                    _p_cols.RemoveAt(index);
                    _p_cols.Insert(index, newSet);
                }
            }

            AsyncBatchInsertSets(this.Query.DataSource, _p_rows, _p_cols, this.BackgroundSets);
        }


        /// <summary>
        /// The dimension comes from the first member, so at least one member is needed, and all of
        /// them are treated as members of that dimension's set. Empty members and members that are
        /// already excluded are skipped. This overload does not start a refresh.
        /// </summary>
        public void HideMembers(MemberCollection members)
        {
            IDimension dim = ((IMemberExpression)members[0]).ParentDimension;
            Set set = FindSetByDimensionality(dim);
            for (int i = 0; i < members.Count; i++)
            {
                // Empty Member OR VALUE ALREADY HIDDEN
                if (members[i] is EmptyMember || set.Slicer.MembersToExclude.Contains(members[i]))
                    continue;
                set.Slicer.MembersToExclude.Add(members[i]);
            }
        }

        /// <summary>
        /// Same as the member overload, but each member is read from a MemberRange entry, so every
        /// entry must be a MemberRange.
        /// </summary>
        public void HideMembers(MatrixRangeCollection memberRanges)
        {
            IDimension dim = ((IMemberExpression)(memberRanges[0] as MemberRange).Member).ParentDimension;
            Set set = FindSetByDimensionality(dim);
            MemberRange memberRange = null;
            for (int i = 0; i < memberRanges.Count; i++)
            {
                memberRange = memberRanges[i] as MemberRange;
                // Empty Member OR VALUE ALREADY HIDDEN
                if (memberRange.Member is EmptyMember || set.Slicer.MembersToExclude.Contains(memberRange.Member))
                    continue;
                set.Slicer.MembersToExclude.Add(memberRange.Member);
            }
        }

        /// <summary>
        /// Takes each range's member out of the set's MembersToExclude. If the query is
        /// disconnected, it first connects to the dimension's data source. An asynchronous refresh
        /// starts only when at least one member was excluded. Example: three ranges of which one is
        /// hidden gives one removal, a refresh, and true.
        /// </summary>
        public bool ShowMembers(MatrixRangeCollection memberRanges)
        {
            IDimension dim = ((IMemberExpression)(memberRanges[0] as MemberRange).Member).ParentDimension;
            Set set = FindSetByDimensionality(dim);         
            IMember member = null;
            bool wasMemberShown = false;

            if (!this.Query.IsConnected)
                this.Query.ConnectToDataSource(dim.ParentDataSource);
           
            for (int i = 0; i < memberRanges.Count; i++)
            {
                member = (memberRanges[i] as MemberRange).Member;
                // VALUE IS ALREADY SHOWN
                if (set.Slicer.MembersToExclude.Contains(member))
                {
                    set.Slicer.MembersToExclude.Remove(member);
                    wasMemberShown = true;
                }                
            }
            if(wasMemberShown)
                InitiateAsyncBatchRefresh();

            return wasMemberShown;
        }

        /// <summary>
        /// Same as the range overload, reading members directly. It returns false and starts no
        /// refresh when none of the members was excluded.
        /// </summary>
        public bool ShowMembers(MemberCollection members)
        {
            IDimension dim = ((IMemberExpression)members[0]).ParentDimension;           
            Set set = FindSetByDimensionality(dim);

            IMember member = null;
            bool wasMemberShown = false;

            if (!this.Query.IsConnected)
                this.Query.ConnectToDataSource(dim.ParentDataSource);

            for (int i = 0; i < members.Count; i++)
            {
                member = members[i];
                // VALUE IS ALREADY SHOWN
                if (set.Slicer.MembersToExclude.Contains(member))
                {
                    set.Slicer.MembersToExclude.Remove(member);
                    wasMemberShown = true;
                }
            }
            if (wasMemberShown)
                InitiateAsyncBatchRefresh();

            return wasMemberShown;
        }

        /// <summary>
        /// Maps each member to its child range in the slicer range for the first member's
        /// dimension, keyed by UniqueName. Members without a child range are skipped, and the
        /// remaining ranges go to the range overload.
        /// </summary>
        public bool RemoveMembers(IMember[] members, bool batchMode)
        {
            MatrixRangeCollection memberRanges = new MatrixRangeCollection();

            SlicerRange sRange = matrix.SlicerRanges.FindSlicerRangeByDimensionality(((IMemberExpression)members[0]).ParentDimension);

            for (int i = 0; i < members.Length; i++)
            {
                if (sRange.Children.ContainsKey(members[i].UniqueName))
                    memberRanges.Add(sRange.Children[members[i].UniqueName]);
            }

            return RemoveMembers(memberRanges, batchMode);
        }

        /// <summary>
        /// Returns true when the whole slicer was removed and that produced messages, when only
        /// calculations remained, or when the dimension's slicer still has above or below
        /// calculations. Otherwise it returns false.
        /// </summary>
        public bool RemoveMembers(MatrixRangeCollection memberRanges, bool batchMode)
        {
            this.isRefreshed = false;

            // The appearance is backed up before the matrix is changed.
            this.Appearance.Backup();

            MemberRange memberRange = null;

            IMatrixIterator mIterator = matrix.GetIterator();
            mIterator.Reset();

            // Initial capacity only. Example: 40 values reserves 20 slots, and 8 values reserves
            // 5.
            ArrayList indexesOfRecordsToRemove = new ArrayList(mIterator.CountValues > 10 ? mIterator.CountValues/2 : 5);
            // Kept values are packed to the front and the tail is left null. Example: 6 values
            // with 2 removed fills indexes 0 to 3, and indexes 4 and 5 stay null.
            ValueRange[] validValueRanges = new ValueRange[matrix.Values.Length];
            int indexOfProperValue = -1;

            bool hasToBeRemoved;
            while (mIterator.MoveNext())
            {
                hasToBeRemoved = false;

                // A record is dropped when any of its keys is one of the given ranges. The first
                // hit records the index, drops that key's expandable collection, and stops the
                // scan of the record.
                for (int i = 0; i < mIterator.CurrentRecord.Length; i++)
                {
                    if (memberRanges.ContainsKey(mIterator.CurrentRecord[i].Key))
                    {
                        indexesOfRecordsToRemove.Add(mIterator.CurrentIndex);

                        if (this.matrix.ExpandableMemberRangeCollections.ContainsKey(mIterator.CurrentRecord[i].Key))
                        {
                            this.matrix.ExpandableMemberRangeCollections.Remove(mIterator.CurrentRecord[i].Key);
                        }

                        hasToBeRemoved = true;
                        break;
                    }
                }

                if (!hasToBeRemoved)
                {
                    indexOfProperValue++;
                    validValueRanges[indexOfProperValue] = mIterator.CurrentValue;
                }
            }
            // Indexes are removed from the last collected to the first, so that an earlier removal
            // does not shift a later index still waiting to be removed.
            for (int i = indexesOfRecordsToRemove.Count - 1; i >= 0; i--)
            {                
                this.matrix.IndexedRecords.RemoveAt((int)indexesOfRecordsToRemove[i]);
            }
            this.matrix.Values = validValueRanges;

            DimensionRangeCollection collectionOfDimensionRangesToRemove = new DimensionRangeCollection();

            Set set = FindSetByDimensionality((memberRanges[0] as MemberRange).SlicerRange.DimensionRange.Dimensionality);
            SlicerRange range = this.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(set.Dimensionality);

            

            bool calculationsOnly = false;
            MemberRange childRange = null;
            int nRanges = 0, nCalcRanges = 0;

            List<MemberRange> childrenToRemove = new List<MemberRange>();

            // nRanges counts the non-empty member children. nCalcRanges counts the non-empty
            // children that are not being removed, and those are collected in childrenToRemove.
            for (int i = 0; i < range.Children.Count; i++)
            {
                if (range.Children[i] is MemberRange)
                {
                    childRange = range.Children[i] as MemberRange;
                    if (!(childRange.Member is EmptyMember))
                    {
                        nRanges++;   
                        if (!memberRanges.ContainsKey(childRange.Member.UniqueName))
                        {
                            nCalcRanges++;
                            childrenToRemove.Add(childRange);
                        }
                    }
                }
            }

            int nChildrenToRemove = 0;
            // calculationsOnly is set when every child that would remain is an aggregation
            // calculated member in the slicer's above or below list, or when no child remains.
            // Example: children A, B and an aggregated total above; removing A and B leaves only
            // the total, so calculationsOnly is set.
            if (nCalcRanges > 0)
            {
                for (int i = 0; i < childrenToRemove.Count; i++)
                {
                    if (childrenToRemove[i].Member is Calculations.CalculatedMember && (childrenToRemove[i].Member as Calculations.CalculatedMember).IsAggregation)
                    {
                        if (range.Slicer.CalculationsAbove.Contains(childrenToRemove[i].Member as Calculations.CalculatedMember))
                            nChildrenToRemove++;
                        else if(range.Slicer.CalculationsBelow.Contains(childrenToRemove[i].Member as Calculations.CalculatedMember))
                            nChildrenToRemove++;
                    }
                }
                if(nChildrenToRemove == childrenToRemove.Count)
                    calculationsOnly = true;
            }
            else if (nCalcRanges == 0)
            {
                calculationsOnly = true; //used to remove a set that was added as a calc set in the rows or columns
            }

            #region Dimension Ranges
            DimensionRangeCollection tempDimensionsCollection = memberRanges.DimensionRanges;

            SlicerBase memberOfCalcsSlicer = (memberRanges[0] as MemberRange).SlicerRange.Slicer as SlicerBase;

            // In that case the whole slicer of the first dimension range is removed. The method
            // returns true only when RemoveSlicer produced messages, and nothing below runs.
            if (tempDimensionsCollection.Count > 0)
            {
                if (calculationsOnly)
                {
                    string[] messages = RemoveSlicer(tempDimensionsCollection[0].SlicerRanges[0].Slicer );

                    return messages.Length > 0 ? true : false;
                }
            }
            
            // Otherwise each range is detached from its slicer range. A calculated member is
            // removed from the slicer's above or below list and from the set's matching list. The
            // member is also removed from the first parameter value of the slicer range's slicer
            // and of the set's member slicer. Presence is checked by UniqueName, but removal is by
            // UniqueID.
            if (!calculationsOnly)
            {
                for (int i = 0; i < memberRanges.Count; i++)
                {
                    if (memberRanges[i] is MemberRange)
                    {

                        memberRange = memberRanges[i] as MemberRange;

                        memberRange.SlicerRange.Children.Remove(memberRange);

                        set = FindSetByDimensionality(memberRange.SlicerRange.DimensionRange.Dimensionality);
                        if (memberRange.Member is Calculations.CalculatedMember)
                        {
                            if (memberRange.SlicerRange.Slicer.CalculationsAbove.Contains(memberRange.Member as Calculations.CalculatedMember))
                            {
                                memberRange.SlicerRange.Slicer.CalculationsAbove.Remove(memberRange.Member as Calculations.CalculatedMember);

                                if (set.CalculationsAbove.Contains(memberRange.Member as Calculations.CalculatedMember))
                                {
                                    set.CalculationsAbove.Remove(memberRange.Member as Calculations.CalculatedMember);
                                }                                
                            }
                            else if (memberRange.SlicerRange.Slicer.CalculationsBelow.Contains(memberRange.Member as Calculations.CalculatedMember))
                            {
                                memberRange.SlicerRange.Slicer.CalculationsBelow.Remove(memberRange.Member as Calculations.CalculatedMember);

                                if (set.CalculationsBelow.Contains(memberRange.Member as Calculations.CalculatedMember))
                                {
                                    set.CalculationsBelow.Remove(memberRange.Member as Calculations.CalculatedMember);
                                }
                            }
                        }

                        if (memberRange.SlicerRange.Slicer.Parameters[0].Value.AsReadOnlyDictionary.Contains(memberRange.Member.UniqueName))
                        {
                            memberRange.SlicerRange.Slicer.Parameters[0].Value.RemoveByUniqueId(memberRange.Member.UniqueID);
                        }

                        if (set != null)
                        {
                            if (set.Slicer is MemberSlicer && set.Slicer.Parameters[0].Value.AsReadOnlyDictionary.Contains(memberRange.Member.UniqueName))
                            {
                                set.Slicer.Parameters[0].Value.RemoveByUniqueId(memberRange.Member.UniqueID);
                            }
                        }
                    }
                }
            }

            bool areAggregationsToRemove = false;
            MemberRange memberRangeTmp = memberRanges[0] as MemberRange;
            IDimension dimension = null;   
            // Once any range holds a non-empty member, the dimension is read from the first
            // range's member.
            for (int i = 0; i < memberRanges.Count; i++)
            {
                if (!(((MemberRange)memberRanges[i]).Member is EmptyMember))
                {
                    dimension = ((IMemberExpression)memberRangeTmp.Member).ParentDimension;
                    break;
                }
            }
            
            if (dimension != null)
            {
                // areAggregationsToRemove is true when the slicer range for that dimension still
                // has any above or below calculations.
                range = this.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(dimension);
                if (range != null)
                {
                    areAggregationsToRemove = (range.Slicer.CalculationsBelow != null && range.Slicer.CalculationsBelow.Count > 0 ||
                        (range.Slicer.CalculationsAbove != null && range.Slicer.CalculationsAbove.Count > 0));
                }
            }
            #endregion

            // calculationsOnly can be true here only when the ranges carried no dimension range,
            // because otherwise the method returned earlier.
            if (collectionOfDimensionRangesToRemove.Count > 0 || calculationsOnly || areAggregationsToRemove)
                return true;
            else
                return false;
        }
    }
}
