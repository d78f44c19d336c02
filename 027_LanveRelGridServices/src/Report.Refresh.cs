/*
 * Loads query results into a report's matrix and then rebuilds its layout. Refresh(reader) walks
 * each record: SplitTuple separates the measure, new members become member ranges on their
 * dimension's slicer range, and the record and its value go into IndexedRecords and Values. For
 * pivot grids it also inserts one padding record per distinct column tuple, and it sets the paging
 * state before calling Refresh(). Refresh() drops sort items through RemoveInvalidSortItems, sorts
 * relational data, restarts the body layout and passes a fresh matrix iterator to
 * IncrementalRefresh. RefreshValues reruns the query to replace only the values, and the panel and
 * slicer properties read the matrix's ranges by layout direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Sorting;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Win32;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Reportdescript class contains all information regarding to reporting grid
    /// </summary>
    public partial class Report
    {
        /// <summary>
        /// Drops sort items that no longer fit the matrix. A numeric sort is dropped when it has no
        /// value tuple, or when its member dimensions do not form a consecutive run of the
        /// horizontal panel's dimension ranges in the same order. A textual sort is dropped when
        /// its dimension has no dimension range.
        /// </summary>
        public void RemoveInvalidSortItems()
        {
            SortingInformation sortInfo = null;
            // Numeric sort tuples are checked against the panel range laid out horizontally.
            PanelRange rowPanelRange = Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            // Positions to drop are gathered in ascending order and removed only after the scan,
            // so the collection does not change while it is indexed.
            var indexes = new ArrayList(Matrix.DimensionRanges.Count);
            for (int index = 0; index < Matrix.SortingInfoCollection.Count; index++)
            {
                sortInfo = Matrix.SortingInfoCollection[index];
                if (sortInfo.IsNumericSort)
                {
                    // A null or empty value tuple leaves nothing to sort by, so the item is marked
                    // for removal.
                    if ((sortInfo.ValuesTuple == null) || ((sortInfo.ValuesTuple != null) && (sortInfo.ValuesTuple.Count == 0)))
                        indexes.Add(index);
                    else
                    {
                        MemberRange memberRange = null;
                        ArrayList dimensionalities = new ArrayList(sortInfo.ValuesTuple.Count);

                        bool removeItem = false;
                        // Only MemberRange elements are checked; the first one whose dimension is
                        // missing from the panel marks the item and stops the scan.
                        for (int i = 0; i < sortInfo.ValuesTuple.Count; i++)
                        {
                            if (sortInfo.ValuesTuple[i] is MemberRange)
                            {
                                memberRange = (sortInfo.ValuesTuple[i] as MemberRange);
                                if (!rowPanelRange.DimensionRanges.ContainsKey(((IMemberExpression)memberRange.Member).ParentDimension.UniqueName))
                                {
                                    indexes.Add(index);
                                    removeItem = true;
                                    break;
                                }
                                else
                                {
                                    dimensionalities.Add(((IMemberExpression)memberRange.Member).ParentDimension);
                                }
                            }
                        }
                        // The tuple's dimensions must appear consecutively in panel order,
                        // starting at the panel position of the first tuple dimension.
                        if (!removeItem)
                        {
                            IDimension dimension = dimensionalities[0] as IDimension;
                            DimensionRange dimensionRange = null;
                            bool foundMatch = false;
                            int dimIndex = 0;
                            for (int dimscounter = 0; dimscounter < rowPanelRange.DimensionRanges.Count; dimscounter++)
                            {
                                dimensionRange = rowPanelRange.DimensionRanges[dimscounter] as DimensionRange;
                                if (dimensionRange.Dimensionality == dimension)
                                {
                                    foundMatch = true;
                                }
                                // After the first tuple dimension is found, each following panel
                                // range must match the next tuple dimension; dimIndex counts the
                                // matches, and a mismatch ends the walk.
                                if (foundMatch)
                                {
                                    if (dimIndex >= dimensionalities.Count)
                                        break;

                                    if (dimensionRange.Dimensionality == dimensionalities[dimIndex])
                                    {
                                        dimIndex++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            // Example: with panel ranges [A,B,C], tuple [B,C] matches twice and is
                            // kept. Tuple [A,C] matches A, then meets B instead of C, so dimIndex
                            // is 1, not 2, and the item is removed.
                            if (dimIndex != dimensionalities.Count)
                                indexes.Add(index);
                        }
                    }
                }
                else if (sortInfo.IsTextualSort)
                {
                    // Textual sorts only require their dimension to have a dimension range
                    // anywhere in the matrix.
                    if (!Matrix.DimensionRanges.ContainsKey(sortInfo.DimensionForTextualSort.UniqueName))
                    {
                        indexes.Add(index);
                    }
                }
            }

            // Removing from the highest index down keeps the lower stored indexes pointing at the
            // same items.
            for (int i = indexes.Count - 1; i >= 0; i--)
            {
                Matrix.SortingInfoCollection.RemoveAt((int)indexes[i]);
            }
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>

        internal void Refresh()
        {
            // When the body is empty, the datasets are cleared but the background sets are kept.
            // An EmptyResultSet summary is reported, and no sorting or layout takes place.
            if (layout.Body.IsEmpty)
            {
                // The background sets are captured before Clean and their items are added back
                // afterwards.
                AssignableDictionary assignableDictionary=matrix.BackgoundSets;
                // Clear datasets
                Clean();
                for (int i = 0; i < assignableDictionary.Count; i++)
                {
                    matrix.BackgoundSets.Add(assignableDictionary[i]);
                }
                if(z != null)
                     z(this, new ReportExecutionFinishedEventArgs(ReportExecutionSummary.EmptyResultSet));
                return;
            }

            var sorter = new RangeSorter(this, true, true);

            // Sort items that fail the checks in RemoveInvalidSortItems are removed before any
            // sorting happens.
            RemoveInvalidSortItems();

            if (Matrix.IndexedRecords.Count > 0)
            {
                 // Records are sorted here only when some are indexed and the connection is not
                 // OLAP. Any exception from SortAll is discarded, and the refresh continues with
                 // the records in whatever order they have.
                 if (!Query.DataSource.ParentConnection.IsOlap)
                 {
                     try
                     {
                         sorter.SortAll();
                     }
                     catch
                     {


                     }
                 }
            }


            // The ranges are refreshed, the value counter is reset and the body layout is
            // restarted before a new matrix iterator is taken.
            matrix.RefreshRangesAfterMerge();
            valueCounter = -1;
            layout.RestartBodyLayout();
            IMatrixIterator iterator = matrix.GetIterator();

            iterator.Reset();

            // Both branches set IgnoreEmptyValues to false, so the flag is cleared whenever there
            // is at least one dimension range; with none it keeps its earlier value.
            if (matrix.DimensionRanges.Count > 0)
            {
                var dr = matrix.DimensionRanges[0];
                if (matrix.DimensionRanges.Count == 1)
                {
                    matrix.IgnoreEmptyValues = false;
                }
                else
                {
                    matrix.IgnoreEmptyValues = false;
                }
            }

            PanelRange rowPanelRange1 = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange columnPanelRange = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            if (rowPanelRange1.DimensionRanges.Count > 0 && columnPanelRange != null && columnPanelRange.DimensionRanges.Count > 0)
            {
                var dr = matrix.DimensionRanges.Count - 1;
            }
            // Both fields are reset before IncrementalRefresh is called, so it starts from the
            // iterator just reset and not from the position of an earlier refresh.
            incrementalIterator = iterator;
            currentIncrementIndex = -1;
            IncrementalRefresh();

            // Sets the time format for dimensions with date time members.
            IDimension d1 = null;
            // Each slicer range whose dimension is a time dimension with DateTime members gets the
            // appearance's date format.
            for (int i = 0; i < matrix.SlicerRanges.Count; i++)
            {
                d1 = matrix.SlicerRanges[i].DimensionRange.Dimensionality;
                if ((d1 is ITimeDimension) && (d1 as ITimeDimension).HasDateTimeMembers)
                    Appearance.SetTimeFormat(d1, Appearance.DateFormatInfo);
            }
            MemoryCleaner.Flush();
            // This is set last, so it only becomes true when every step above completes without
            // throwing.
            isRefreshed = true;
        }

        /// <summary>
        /// Returns the panel of the first panel range laid out vertically, or null when there is
        /// none.
        /// </summary>
        public ReportPanel RowPanel
        {
            get
            {

                PanelRange panelRange = null;
                for (int i = 0; i < matrix.PanelRanges.Count; i++)
                {
                    panelRange = matrix.PanelRanges[i] as PanelRange;
                    if (panelRange.Panel.Direction == LayoutDirection.vertical)
                        return panelRange.Panel;
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the panel of the first panel range laid out horizontally, or null when there is
        /// none.
        /// </summary>
        public ReportPanel ColumnPanel
        {
            get
            {

                PanelRange panelRange = null;
                for (int i = 0; i < matrix.PanelRanges.Count; i++)
                {
                    panelRange = matrix.PanelRanges[i] as PanelRange;
                    if (panelRange.Panel.Direction == LayoutDirection.horizontal)
                        return panelRange.Panel;
                }
                return null;
            }
        }
        /// <summary>
        /// Gets the row slicers ARRAY.
        /// </summary>
        /// <value>The row slicers.</value>
        public ISlicer[] RowSlicers
        {
            get
            {
                // Collects, in dimension range order, the slicer of the first slicer range of each
                // dimension range whose first slicer range is vertical. Each dimension range is
                // expected to have at least one slicer range.
                ReportPanel rp = RowPanel;
                ArrayList t = new ArrayList();
                bool f = false;
                for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                {
                    if ((matrix.DimensionRanges[i] as DimensionRange).SlicerRanges[0].Direction == LayoutDirection.vertical)
                    {
                        IDimension dimension = (matrix.DimensionRanges[i] as DimensionRange).Dimensionality;
                        f = false;
                        if (!f)
                            t.Add((matrix.DimensionRanges[i] as DimensionRange).SlicerRanges[0].Slicer);
                    }
                }
                ISlicer[] sls = new ISlicer[t.Count];
                for (int i = 0; i < t.Count; i++)
                {
                    sls[i] = t[i] as ISlicer;
                }
                return sls;
            }
        }

        /// <summary>
        /// Gets the columns slicers ARRAY.
        /// </summary>
        /// <value>The columns slicers.</value>
        public ISlicer[] ColumnsSlicers
        {
            get
            {
                ReportPanel rp = RowPanel;
                ArrayList t = new ArrayList();
                bool f = false;
                for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                {
                    // One slicer is collected per horizontal dimension range. The slicer of the
                    // first matrix Set with the same dimensionality wins; otherwise the slicer of
                    // the range's first slicer range is used.
                    if ((matrix.DimensionRanges[i] as DimensionRange).SlicerRanges[0].Direction == LayoutDirection.horizontal)
                    {
                        IDimension dimension = (matrix.DimensionRanges[i] as DimensionRange).Dimensionality;
                        f = false;
                        for (int j = 0; j < matrix.Sets.Count; j++)
                        {
                            if ((matrix.Sets[j] as Set).Dimensionality.Equals(dimension))
                            {
                                t.Add((matrix.Sets[j] as Set).Slicer);
                                f = true;
                                break;
                            }
                        }
                        if (!f)
                            t.Add((matrix.DimensionRanges[i] as DimensionRange).SlicerRanges[0].Slicer);
                    }
                }
                // The list is copied into a typed array; an element that is not an ISlicer would
                // become null through the as cast.
                ISlicer[] sls = new ISlicer[t.Count];
                for (int i = 0; i < t.Count; i++)
                {
                    sls[i] = t[i] as ISlicer;
                }
                return sls;
            }
        }

        #region Refresh
        /// <summary>
        /// Splits the current record of the reader into its key, its members without the measure,
        /// the measure, the value and whether the measure is a high level one.
        /// </summary>
        private void SplitTuple(IUalDataReader reader, out string tupleKey, out IMember[] members, out IMember measure, out double? value, out bool isHighLevelMeasure)
        {
            value = null;
            // The measure is the first foreground member whose parent dimension is of type
            // Measure.
            measure = reader.ForegroundMembers.FirstOrDefault(m => ((IMemberExpression)m).ParentDimension.DimensionType == DimensionTypes.Measure);
            // C# lambdas cannot capture out parameters, so the measure is copied into locals.
            // measureLocal keeps only a measure found in the record itself, and stays null when a
            // fallback is used.
            IMember measureLocal = measure;
            if (measure == null)
            {
                // First fallback: the first group Set on a measure dimension whose member slicer
                // is valid supplies the first IMember of its first parameter.
                Set groupSet = BackgroundSets.OfType<Set>().FirstOrDefault(s => s.IsGroup && s.Dimensionality.DimensionType == DimensionTypes.Measure);
                if (groupSet != null && groupSet.Members != null && ((SlicerBase)groupSet.Members).IsValid)
                    measure = ((SlicerBase)groupSet.Members).Parameters[0].Value.OfType<IMember>().FirstOrDefault();
            }
            // Last fallback: the default member of the data source's first measure dimension.
            if (measure == null)
                measure = reader.DataSource.MeasureDimensions[0].DefaultMember;

            isHighLevelMeasure = QueryToolset.IsHighLevel(measure);
            IMember foundMeasure = measure;
            // The key joins the unique names of all other members, each followed by an underscore.
            // For example, members A, B and measure M give "A_B_".
            tupleKey = string.Concat(reader.ForegroundMembers.Where(m => m != foundMeasure).Select(m => m.UniqueName + '_').ToArray());
            // Only a measure taken from the record is left out; a fallback measure is not in the
            // record, so members then keeps every foreground member.
            members = reader.ForegroundMembers.Where(m => m != measureLocal).ToArray();
            value = UalReaderExtensions.ResolveDoubleValue(reader, measure);
        }

        /// <summary>
        /// Rebuilds the matrix view from the reader, then calls Refresh() to lay it out. Members
        /// are matched to dimension ranges by position, and high-level measure records feed only
        /// the data formatter.
        /// </summary>
        internal void Refresh(IUalDataReader reader)
        {
            Hashtable processedSlicerRangesList = new Hashtable();
            SlicerRange sr = null;
            LevelRange lr = null;
            MemberRange mr = null;
            ValueRange r = null;
            IMember m = null;
            DataFormattingIterator dataFormatter = new DataFormattingIterator(this, FormatProvider, reader.DataSource);
            matrix.CleanMatrixView();
            matrix.RefreshRanges();
            timer.Start("refresh with reader");
            
            // Maps each slicer range by its dimension's unique name and empties its slicer's first
            // parameter so membership is rebuilt from the records. Hashtable.Add throws if two
            // slicer ranges share a dimension.
            for (int i = 0; i < matrix.SlicerRanges.Count; i++)
            {
            	processedSlicerRangesList.Add(matrix.SlicerRanges[i].DimensionRange.Dimensionality.UniqueName, matrix.SlicerRanges[i]);
                
                if ((matrix.SlicerRanges[i].Slicer as IParameterized).Parameters[0].Value.AsReadOnlyDictionary.Count > 0)
                    (matrix.SlicerRanges[i].Slicer as IParameterized).Parameters[0].Value.Clear();
            }

            // Clearing the records here lets IndexedRecords and Values both start at index 0 for
            // this read.
            matrix.IndexedRecords.Clear();
            PanelRange panelRange = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange panelRange1 = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            MemberRange[] memberRanges = null;
            ArrayList al_memberRanges = new ArrayList(matrix.DimensionRanges.Count);
            // tempDims[i] is the dimension of dimension range i, so record member i must belong to
            // dimension range i.
            IDimension[] tempDims = new Dimension[matrix.DimensionRanges.Count];
            for (int i1 = 0; i1 < matrix.DimensionRanges.Count; i1++)
            {
                tempDims[i1] = (matrix.DimensionRanges[i1] as DimensionRange).Dimensionality;
                memberRanges = new MemberRange[(matrix.DimensionRanges[i1] as DimensionRange).Dimensionality.Levels.Count];
                al_memberRanges.Add(memberRanges);
            }
            tempTableOfColumnTuples = new Hashtable();
            List<IMember[]> listOfColumnTuples = new List<IMember[]>();
            intermediateValuesList = new ArrayList();
            IMember[] lastRecord = null;
            int count = -1;
            reader.ReturnEmptyRowForNoResults = true;
            // -1 means no column split. Otherwise it holds the record position where the first
            // horizontal dimension's members begin.
            firstDimensionInCol = -1;
            IMember[] tempMembers = null;
            EmptyMember em = null;
            bool firstRecord = true;
            IMember[] emptyMemberHolder = null;
            int emptyRecordsCount = 0;
            // Starts as HasRows and is cleared on error; it decides the paging state and whether
            // pivot padding is built.
            bool hasTimeDataReturned = reader.HasRows;
            try
            {
                bool hasRows = reader.HasRows; 
                isInErrorState = false;
                lastQueryError = null;
                while (reader.Read())
                {
                    // count is the zero-based index of the current record. It counts high-level
                    // measure records too, and is used as the slot in Values.
                    count++;
                    bool isMeasure = false;
                    IMember localMeasure = null;
                    string dataIdentifier = null;
                    IMember[] members;
                    double? value;
                    SplitTuple(reader, out dataIdentifier, out members, out localMeasure, out value, out isMeasure);
                    // Values are registered with the formatter under the tuple key from
                    // SplitTuple.
                    if (localMeasure != null)
                        dataFormatter.AddValue(dataIdentifier, members, localMeasure, value);

                    if (this is PivotGrid)
                    {
                        // The column split position is searched for until found. For example, if
                        // the first horizontal dimension's member sits at position 1 of the
                        // record, firstDimensionInCol becomes 1.
                        if (panelRange1 != null && firstDimensionInCol == -1 && panelRange1.DimensionRanges.Count > 0)
                        {
                            DimensionRange dr = panelRange1.DimensionRanges[0] as DimensionRange;
                            for (int i = 0; i < reader.ForegroundMembers.Length; i++)
                            {
                                if (((IMemberExpression)reader.ForegroundMembers[i]).ParentDimension == dr.Dimensionality)
                                {
                                    firstDimensionInCol = i;
                                    break;
                                }
                            }
                        }
                        
                        
                        // The pivot record buffer holds only the row part, firstDimensionInCol
                        // members long. If no column dimension was matched it holds the whole
                        // record.
                        if (lastRecord == null)
                        {
                            // The buffer is allocated on the first record only; an empty record
                            // gets a single slot.
                            if (reader.ForegroundMembers.Length > 0)
                            {
                                if (lastRecord == null)
                                    lastRecord = new IMember[firstDimensionInCol > -1 ? firstDimensionInCol : reader.ForegroundMembers.Length];
                            }
                            else
                            {
                                if (lastRecord == null)
                                    lastRecord = new IMember[1];
                            }

                        }
                    }
                    else if (this is TableGrid || this is ListboxGrid)
                    {
                        if (reader.ForegroundMembers.Length > 0)
                        {
                            if (lastRecord == null)
                                lastRecord = new IMember[reader.ForegroundMembers.Length];
                        }
                        else
                        {
                            if (lastRecord == null)
                                lastRecord = new IMember[1];
                        }
                    }

                    // Records whose measure is high level skip all matrix bookkeeping below.
                    if (!isMeasure)
                    {
                        if (firstDimensionInCol > -1 && panelRange.DimensionRanges.Count > 0)
                        {

                            if (hasRows)
                            {
                                // The column part of the record, from firstDimensionInCol to the
                                // end, forms a column tuple keyed by its concatenated unique
                                // names. Only the first occurrence is kept, and listOfColumnTuples
                                // preserves first-seen order.
                                StringBuilder sbRow = new StringBuilder();
                                IMember[] tupleMembers = new IMember[reader.ForegroundMembers.Length - firstDimensionInCol];

                                int tupleMembersCounter = 0;
                                for (int i = firstDimensionInCol; i < reader.ForegroundMembers.Length; i++)
                                {
                                    tupleMembers[tupleMembersCounter] = reader.ForegroundMembers[i];
                                    sbRow.Append(reader.ForegroundMembers[i].UniqueName);
                                    tupleMembersCounter++;
                                }
                                string rowKey = sbRow.ToString();
                                if (!tempTableOfColumnTuples.ContainsKey(rowKey))
                                {                                                                                                           
                                    tempTableOfColumnTuples.Add(rowKey, tupleMembers);

                                    listOfColumnTuples.Add(tupleMembers);

                                }
                            }
                        }
                        // On the first record, unless it starts with an EmptyMember, a hidden
                        // placeholder EmptyMember is built for each position and added to that
                        // dimension's slicer range at the member's level. The placeholders are
                        // reused for pivot padding further down.
                        if (firstRecord)
                        {
                            if (hasRows)
                            {
                                firstRecord = false;
                                tempMembers = reader.ForegroundMembers;
                                if (!(tempMembers[0] is EmptyMember))
                                {
                                    emptyMemberHolder = new IMember[tempMembers.Length];
                                    for (int i = 0; i < tempMembers.Length; i++)
                                    {
                                        emptyMemberHolder[i] = (new EmptyMember(((IMemberExpression)tempMembers[i]).ParentDimension.ParentDataSource, ((IMemberExpression)tempMembers[i]).ParentLevel, "Empty Member1"));
                                    }
                                    for (int i = 0; i < emptyMemberHolder.Length; i++)
                                    {
                                        m = emptyMemberHolder[i];
                                        IDimension d = tempDims[i];
                                        ILevel l = (m as IMemberExpression).ParentLevel;
                                        lr = ((matrix.DimensionRanges[d.UniqueName] as DimensionRange).Children[l.UniqueName] as LevelRange);
                                        sr = processedSlicerRangesList[d.UniqueName] as SlicerRange;
                                        memberRanges = al_memberRanges[i] as MemberRange[];
                                        if (!sr.Children.ContainsKey(m.UniqueName))
                                        {
                                            mr = sr.AddNewMember(m, lr);
                                            mr.Visible = false;
                                            mr.Direction = sr.Direction;
                                        }
                                    }
                                }
                            }
                        }


                        // Each member not yet in its dimension's slicer range gets a member range
                        // in the slicer's direction, is appended to the slicer's first parameter
                        // and is registered with the formatter.
                        tempMembers = reader.ForegroundMembers;
                        for (int i = 0; i < tempMembers.Length; i++)
                        {
                         
                            m = tempMembers[i];
                            IDimension d = tempDims[i];
                            ILevel l = (m as IMemberExpression).ParentLevel;
                            lr = ((matrix.DimensionRanges[d.UniqueName] as DimensionRange).Children[l.UniqueName] as LevelRange);
                            sr = processedSlicerRangesList[d.UniqueName] as SlicerRange;
                            if (!sr.Children.ContainsKey(m.UniqueName))
                            {
                                mr = sr.AddNewMember(m, lr);
                                mr.Direction = sr.Direction;
                                if (!(sr.Slicer as MemberSlicer).Parameters[0].Value.AsReadOnlyDictionary.Contains(m.UniqueName))
                                    (sr.Slicer as MemberSlicer).Parameters[0].Value.Append(m);
                                // Appearance changes kept for this member are reapplied to the new
                                // range.
                                if (appearance.ModifiedMemberRanges.ContainsKey(m.UniqueName))
                                {
                                    appearance.RestoreMemberRangeAppearance(mr);
                                }

                                dataFormatter.AddRange(dataIdentifier, mr, 0, ((IMemberExpression)mr.Member).ParentDimension);
                            }
                            
                        }
                        // A shallow copy of the record's member array is stored, so that later
                        // records filled into the reader's array do not change stored ones.
                        matrix.IndexedRecords.Add((reader.ForegroundMembers.Clone() as IMember[]));
                        r = CreateValueRangeForMerge(reader.Value);
                        // Without a column split, Values grows to fit each record and keeps the
                        // earlier entries. Pivot values go to intermediateValuesList and are
                        // placed after the padding records.
                        if (firstDimensionInCol == -1 || !hasRows)
                        {
                            // Example: with count 2 and Values of length 2, a length-3 array
                            // receives the two earlier entries and the new range at index 2.
                            // Math.Min keeps the copy within both arrays.
                            ValueRange[] grownValues = new ValueRange[count + 1];
                            if (matrix.Values != null)
                                Array.Copy(matrix.Values, grownValues, Math.Min(matrix.Values.Length, count));
                            grownValues[count] = r;
                            matrix.Values = grownValues;
                        }
                        else
                        {
                            intermediateValuesList.Add(r);
                        }
                        dataFormatter.AddRange(dataIdentifier, r, 0, localMeasure);

                        // The first record only fills the buffer and counts as one row.
                        if (lastRecord != null && lastRecord.Length > 0 && lastRecord[0] == null)
                        {
                            for (int i = 0; i < lastRecord.Length; i++)
                            {
                                lastRecord[i] = reader.ForegroundMembers[i];
                            }
                            emptyRecordsCount++;
                        }
                        else
                        {
                            // A new row is counted when any row-part member differs from the
                            // previous record.
                            bool tempCond = true;
                            // Example: for a pivot split at position 1, records [R1,C1], [R1,C2],
                            // [R2,C1] give a count of 2; R1 is counted on the fill and R2 on the
                            // change.
                            for (int i = 0; i < lastRecord.Length; i++)
                            {
                                tempCond &= (lastRecord[i].UniqueName == reader.ForegroundMembers[i].UniqueName);
                                lastRecord[i] = reader.ForegroundMembers[i];
                            }
                            if (!tempCond)
                                emptyRecordsCount++;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // On failure the reader is closed, the error is kept in lastQueryError, and
                // hasTimeDataReturned is cleared so the paging state is zeroed and no padding is
                // built.
                reader.Close();
                isInErrorState = true;
                lastQueryError = new QueryError(err.Message);

                hasTimeDataReturned = false;
            }
            // The formatter is iterated and disposed whether or not reading failed.
            dataFormatter.Iterate();
            dataFormatter.Dispose();
            if (hasTimeDataReturned) 
            {
                int storedSize = 0;
                int colCount = 0;
                int totalRecordCount = 0;
                int rowCount = 0;
                if (this is PivotGrid)
                {
                    if (listOfColumnTuples.Count > 0)
                    {
                        colCount = listOfColumnTuples.Count * listOfColumnTuples[0].Length;
                    }
                    else
                    {
                        colCount = 0;
                    }
                    rowCount = intermediateValuesList.Count;
                    if (listOfColumnTuples.Count > 0)
                    {
                        storedSize = listOfColumnTuples[0].Length;
                    }
                    // A pivot page size is the column tuple length plus the row count; for
                    // example, 2-member tuples and 4 rows give 6.
                    storedSize += emptyRecordsCount;
                }
                else if (this is TableGrid || this is ListboxGrid)
                {
                    storedSize = emptyRecordsCount;
                }

                // totalRecordCount stays 0 here, so TotalPages ends at 1 and MaxRows equals the
                // distinct row count.
                if (state != null)
                {
                    state.NumberOfPopulatedPagesPerCall = -1;
                    state.PageSize = storedSize;
                    state.TotalPages = 1;
                    if (totalRecordCount > 0)
                        state.TotalPages += 1;
                    state.CurrentPage = 0;
                    state.PageInProgress = 0;
                    state.MaxRows = emptyRecordsCount;
                }
            }
            else
            {
                // With no data or after an error, paging is zeroed and PageSize keeps its earlier
                // value.
                if (state != null)
                {
                    state.TotalPages = 0;
                    state.CurrentPage = 0;
                    state.PageInProgress = 0;
                    state.MaxRows = 0;     
                }
            }
            
            matrix.IndexedRecords.TrimToSize();
            if (firstDimensionInCol > -1)
            {
                if (hasTimeDataReturned)
                {
                    IMember[] tempValueHolder = null;
                    ArrayList t1 = new ArrayList(tempTableOfColumnTuples.Count);

                    if (tempValueHolder == null)
                    {
                        // The first stored record serves as the template for every padding record.
                        tempValueHolder = matrix.IndexedRecords[0] as IMember[];
                    }
                    
                    StringBuilder fieldOrdinal = new StringBuilder();
                    for (int i = 0; i < firstDimensionInCol; i++)
                    {
                        fieldOrdinal.Append((string)((IDictionaryElement)tempValueHolder[i]).Key);
                    }

                    IMember[] columnTuple = null;
                    int index = 0;
                    // One padding record is built per distinct column tuple: its row positions
                    // hold placeholder EmptyMembers and its column positions hold that tuple.
                    for (int counter = 0; counter < listOfColumnTuples.Count; counter++)
                    {
                        columnTuple = listOfColumnTuples[counter];
                        IMember[] tempIndexedRecords = tempValueHolder.Clone() as IMember[];
                        if (emptyMemberHolder == null)
                        {
                            emptyMemberHolder = new IMember[tempMembers.Length];
                        }
                        // The placeholders created for the first record are reused, so the padding
                        // refers to the members already registered as hidden ranges. Missing ones
                        // are created and kept for the next tuples.
                        for (int j = 0; j < firstDimensionInCol; j++)
                        {
                            
                            if (emptyMemberHolder[j] == null)
                            {
                                em = new EmptyMember((tempIndexedRecords[j] as IMemberExpression).ParentDimension.ParentDataSource, (tempIndexedRecords[j] as IMemberExpression).ParentLevel, "Empty Member1");
                                tempIndexedRecords[j] = em;
                                emptyMemberHolder[j] = em;
                            }
                            else
                            {
                                tempIndexedRecords[j] =emptyMemberHolder[j];
                            }
                        }
                            for (int j = 0; j < columnTuple.Length; j++)
                            {
                                tempIndexedRecords[firstDimensionInCol + j] = columnTuple[j];
                            }
                        t1.Add(tempIndexedRecords);
                        index++;
                    }
                    // The padding goes in front of the real records, so every record index shifts
                    // by the number of tuples.
                    matrix.IndexedRecords.InsertRange(0, t1);
                    // Values is rebuilt to keep its indexes aligned with IndexedRecords. For
                    // example, 2 tuples and 5 pivot values give length 7: slots 0 and 1 hold zero
                    // ranges and slots 2 to 6 hold the values in read order.
                    int tempCountHolder = intermediateValuesList.Count + index;
                    int tempIndex = 0; 
                    matrix.Values = new ValueRange[tempCountHolder];
                    for (int i = 0; i < tempCountHolder; i++)
                    {
                        if (i < index)
                            matrix.Values[i] = CreateValueRangeForMerge(0);
                        else
                        {
                            matrix.Values[tempIndex + index] = intermediateValuesList[tempIndex] as ValueRange;
                            tempIndex++;
                        }
                    }
                }
            }
            // The reader must be a UalDataReader, or the cast throws InvalidCastException.
            IsEmptyResultSet = ((UalDataReader)reader).IsEmpty;
            // The parameterless Refresh() then sorts and lays out the matrix built above.
            Refresh();
        }
        #endregion
        
        /// <summary>
        /// Based on the values table, populates the matrix after dataretrieve. This would be slightly faster than the actual query executions

        /// </summary>
        public void RefreshValues()
        {
            // An empty matrix is left untouched and the query is not run.
            if (matrix.IsEmpty)
                return;

            int totalRows=-1;

            // totalRows ends up 1, so the values array starts with a single slot and grows as
            // values are placed.
            totalRows*=-1;

            ValueRange range=null;
            // The report's query runs again on its data source's parent connection; only values
            // are replaced, and members and ranges are kept.
            UalCommand command=new UalCommand();
            command.Connection = Query.DataSource.ParentConnection;
            UalDataReader reader = command.ExecuteReader(Query.UalQuery);
            ValueRange[] values=new ValueRange[totalRows];
            Hashtable slicerOrdinalMemberMapping=new Hashtable(totalRows);	
            // For an asymmetric first dimension range, values are keyed by the concatenated unique
            // names of their record's members. Hashtable.Add throws if two records give the same
            // key.
            if(((matrix.DimensionRanges[0] as DimensionRange).Type).Equals(DimensionRangeType.Asymetric))
            {
                while(reader.Read())
                {
                    range=CreateValueRangeForMerge(reader.Value);
                    StringBuilder builder=new StringBuilder();
                    for(int i=0; i < reader.ForegroundMembers.Length; i++)
                    {
                        builder.Append(reader.ForegroundMembers[i].UniqueName);
                    }
                    slicerOrdinalMemberMapping.Add(builder.ToString(), range);  
                }
                DimensionRangesIterator iterator = new DimensionRangesIterator(this.matrix.DimensionRanges);
                iterator.Reset();
                // Each position the dimension ranges iterator visits takes the value whose key
                // matches its record string. The array grows to fit, and positions with no match
                // stay null.
                while(iterator.MoveNext())
                {
                    string val=iterator.CurrentRecordString;
                    if(slicerOrdinalMemberMapping.ContainsKey(val))
                    {
                        if(iterator.CurrentIndex >= values.Length)
                            Array.Resize(ref values, iterator.CurrentIndex + 1);
                        values[iterator.CurrentIndex]=slicerOrdinalMemberMapping[val] as ValueRange;
                    }
                }

            }
            else
            {
                // Otherwise values are placed in read order. A record with a null value still uses
                // up its index, so that slot stays null.
                int valuesCount=-1;
                while(reader.Read())
                {
                    valuesCount ++;
                    if(valuesCount >= values.Length)
                        Array.Resize(ref values, valuesCount + 1);
                    StringBuilder builder=new StringBuilder();
                    for(int i=0; i < reader.ForegroundMembers.Length; i++)
                    {
                        builder.Append(reader.ForegroundMembers[i].UniqueName);
                    }
                    if(reader.Value != null)
                    {
                        values[valuesCount]=CreateValueRangeForMerge(reader.Value);
                    }
                }
            }
            reader.Close();
            // The new values are assigned before the body layout restarts and the ranges are
            // refreshed.
            this.Matrix.Values=values;
            layout.RestartBodyLayout();
            this.Matrix.RefreshRangesAfterMerge();
            isRefreshed=true;
        }

        /// <summary>
        /// The body is empty, so calling Dispose changes nothing on the report and releases
        /// nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
