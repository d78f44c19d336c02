using System;
using System.Collections;
using System.Diagnostics;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;

namespace LanveRel.GridServices
{
    /// <summary>
    /// State of the report shared by the Report partial files (Report.cs, Report.Metadata.cs,
    /// Report.Slicers.cs, Report.DragDrop.cs, Report.Population.cs, Report.Refresh.cs, Report.Sets.cs,
    /// ReportManipulation.cs) and set up by PivotGrid, TableGrid and ListboxGrid: the matrix, query,
    /// layout, styles and appearance, the attached grid data, the population state and the events.
    /// </summary>
    public partial class Report
    {
        #region Fields
        protected ReportMatrix matrix;
        protected ReportQuery query;
        protected ReportLayout layout;
        protected StyleCollection styles;
        protected Appearance.Appearance appearance;
        protected Hashtable oPivotParts;
        protected bool hideAllFields;
        protected GridDataCollection attachedGridData = new GridDataCollection();
        protected IVisualFormatProvider formatProvider;
        protected IPlaceholderResolver placeholderResolver;
        protected ReportWorkerState state;

        protected bool isRefreshed;
        protected bool isLockedForExecution;
        protected bool asyncBatchRefresh;
        protected IUalDataReader readerFromRemoteExecution;
        protected bool isInErrorState;
        protected QueryError lastQueryError;

        // incremental population (IncrementalRefresh)
        protected IMatrixIterator incrementalIterator;
        protected int currentIncrementIndex;
        // records planned per increment: IncrementalRefresh ends an increment at the index before
        // plus this size, and an end index of -1 (nothing planned) empties the report
        protected int incrementSize = 1;

        // refresh from a reader (Report.Refresh.cs)
        protected int valueCounter;
        protected ArrayList intermediateValuesList;
        protected Hashtable tempTableOfColumnTuples;
        protected int firstDimensionInCol;
        protected RefreshTimer timer = new RefreshTimer();

        // event handlers raised by the partial files
        protected ReportDragOverEventHandler aa;
        protected ReportDragDropEventHandler ab;
        protected ReportNewMemberRangeEventHandler ac;
        protected ReportNewRangeEventHandler ad;
        protected ReportMetaDataModifiedEventHandler ae;
        protected ReportExecutionFinishedHandler z;
        #endregion

        public Report()
        {
        }

        #region Events
        public event ReportDragOverEventHandler DragOver
        {
            add { aa += value; }
            remove { aa -= value; }
        }

        public event ReportDragDropEventHandler DragDrop
        {
            add { ab += value; }
            remove { ab -= value; }
        }

        public event ReportNewMemberRangeEventHandler NewMemberRange
        {
            add { ac += value; }
            remove { ac -= value; }
        }

        public event ReportNewRangeEventHandler NewRange
        {
            add { ad += value; }
            remove { ad -= value; }
        }

        public event ReportMetaDataModifiedEventHandler MetaDataModified
        {
            add { ae += value; }
            remove { ae -= value; }
        }

        public event ReportExecutionFinishedHandler ExecutionFinished
        {
            add { z += value; }
            remove { z -= value; }
        }

        /// <summary>
        /// Raised by Clean before the matrix is emptied (a linked chart drops its data).
        /// </summary>
        public event EventHandler BeforeClean;
        #endregion

        #region Properties
        public ReportMatrix Matrix
        {
            get { return matrix; }
        }

        public ReportQuery Query
        {
            get { return query; }
        }

        public ReportLayout Layout
        {
            get { return layout; }
        }

        public StyleCollection Styles
        {
            get { return styles; }
        }

        /// <summary>
        /// Created on first use: it reads the matrix, which the grid constructors create first.
        /// </summary>
        public Appearance.Appearance Appearance
        {
            get
            {
                if (appearance == null)
                    appearance = new Appearance.Appearance(this);
                return appearance;
            }
        }

        public Hashtable PivotParts
        {
            get { return oPivotParts; }
        }

        public GridDataCollection AttachedDataGrids
        {
            get { return attachedGridData; }
        }

        public IVisualFormatProvider FormatProvider
        {
            get { return formatProvider; }
            set { formatProvider = value; }
        }

        public IPlaceholderResolver PlaceholderResolver
        {
            get { return placeholderResolver; }
            set { placeholderResolver = value; }
        }

        public ReportWorkerState WorkerState
        {
            get { return state; }
            set { state = value; }
        }

        public bool IsRefreshed
        {
            get { return isRefreshed; }
        }

        public bool IsLockedForExecution
        {
            get { return isLockedForExecution; }
        }

        /// <summary>
        /// Set while the sets are inserted through the batch refresh (InitiateAsyncBatchRefresh).
        /// </summary>
        public bool AsyncBatchRefresh
        {
            get { return asyncBatchRefresh; }
        }

        /// <summary>
        /// True when some dimension shows more than one field (level) range.
        /// </summary>
        public bool ContainsMultipleFieldsPerDimension
        {
            get
            {
                Hashtable seen = new Hashtable();
                MatrixRangeCollection fields = matrix.GetAllFieldRanges();
                for (int i = 0; i < fields.Count; i++)
                {
                    DimensionFieldRange fieldRange = fields[i] as DimensionFieldRange;
                    if (fieldRange == null || fieldRange.Dimensionality == null)
                        continue;
                    if (seen.ContainsKey(fieldRange.Dimensionality.UniqueName))
                        return true;
                    seen.Add(fieldRange.Dimensionality.UniqueName, fieldRange);
                }
                return false;
            }
        }

        public bool VerticalAutoSize { get; set; }

        public bool HorizontalAutoSize { get; set; }

        /// <summary>
        /// Rows and columns the empty matrix starts with; tables and list boxes start with one.
        /// </summary>
        public virtual int DefaultNumberOfVirtualRows
        {
            get { return 2; }
        }

        public virtual int DefaultNumberOfVirtualColumns
        {
            get { return 2; }
        }

        /// <summary>
        /// Whether value cells are looked for while populating; a pivot needs slicers on both axes.
        /// </summary>
        public virtual bool ShouldCheckForValues
        {
            get { return true; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Empties the report: a new, empty matrix and a rebuilt body layout whose panels hold no
        /// slicers (callers add their slicers back). The appearance (its saved changes are
        /// restored onto the new ranges), the query and its connection are kept (callers
        /// disconnect it themselves when they need to).
        /// </summary>
        public void Clean()
        {
            if (BeforeClean != null)
                BeforeClean(this, EventArgs.Empty);
            var sorts = matrix.SortingInfoCollection;
            matrix = new ReportMatrix(this);
            matrix.SortingInfoCollection = sorts;
            layout = new ReportLayout(this, layout.Style);
            layout.RestartBodyLayout();
            matrix.RefreshRanges();
            isRefreshed = false;
        }

        /// <summary>
        /// Population run on a worker (010 GridView): the state's reader when it has one, else the
        /// reader kept from the last remote execution; a report with no data source (a pivot not
        /// bound yet) has nothing to read.
        /// </summary>
        public void BatchRefreshFromRemoteReader(ReportWorkerState workerState)
        {
            state = workerState;
            if (workerState.Reader != null)
                BatchRefreshFromRemoteReader(workerState.Reader);
            else if (query.IsConnected)
            {
                // no reader handed in: the report runs its own query
                UnlockAfterExecution();
                BatchRefresh();
            }
        }

        /// <summary>
        /// Runs the report on its current sets: through the async batch refresh, or inserted at
        /// once (the query is run here: the report is not locked for a remote reader).
        /// </summary>
        public void Execute(bool async)
        {
            if (async)
            {
                InitiateAsyncBatchRefresh();
            }
            else
            {
                BatchRefresh();
            }
        }

        /// <summary>
        /// Starts the report over: disconnected from its data source and empty.
        /// </summary>
        public void Restart()
        {
            if (query.IsConnected)
                query.Disconnect();
            Clean();
        }

        public bool HasFilterSetsForDimensionality(IDimension dimension)
        {
            for (int i = 0; i < matrix.FilterSets.Count; i++)
            {
                if (matrix.FilterSets[i].Slicer.Dimensionality.Equals(dimension))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when the set of the dimension excludes members (HideMembers).
        /// </summary>
        public bool HasHiddenMembersForDimensionality(IDimension dimension)
        {
            Set set = FindSetByDimensionality(dimension);
            return set != null && set.Slicer.MembersToExclude.Count > 0;
        }

        /// <summary>
        /// Adds a set on the axis of the panel (rows for a vertical panel, columns otherwise) and
        /// refreshes. The slicer range is null while the refresh has not built it.
        /// </summary>
        public SlicerRange AddSet(Set iSet, ReportPanel panel)
        {
            ArrayList rowsets = this.RowSets;
            ArrayList columnsets = this.ColumnSets;
            if (panel.Direction == LayoutDirection.vertical)
                rowsets.Add(iSet);
            else
                columnsets.Add(iSet);

            if (matrix.OriginalSets.FindSetByDimensionality(iSet.Dimensionality) == null)
                matrix.OriginalSets.Add(iSet);

            this.InitiateAsyncBatchRefresh(iSet.Dimensionality.ParentDataSource, rowsets, columnsets, this.BackgroundSets);
            return matrix.SlicerRanges[iSet.Slicer.UniqueID];
        }

        /// <summary>
        /// Layout restore (010 GridDocumentWriter): the first slicer of a panel, added to the
        /// query and the panel, with the ranges rebuilt.
        /// </summary>
        public SlicerRange AddDeserializedSlicer(ISlicer slicer, ReportPanel panel)
        {
            if (!query.IsConnected)
                query.ConnectToDataSource(slicer.Dimensionality.ParentDataSource);
            panel.AddSlicer(slicer);
            query.AddSlicer(slicer, panel.Direction == LayoutDirection.vertical ? Axis.Rows : Axis.Columns);
            layout.RestartBodyLayout();
            matrix.RefreshRanges();
            return matrix.SlicerRanges[slicer.UniqueID];
        }

        /// <summary>
        /// Layout restore: the next slicers of a panel, placed relative to the previous one.
        /// </summary>
        public SlicerRange InsertDeserializedSlicer(ReportPanel panel, ISlicer newSlicer, ISlicer[] includedSlicers, ISlicer existingSlicer, SlicerInsertMode insertMode)
        {
            return InsertSlicerIntoExistingSection(panel, newSlicer, includedSlicers, existingSlicer, insertMode);
        }

        /// <summary>
        /// Layout restore: the background sets scope the query and are kept on the matrix.
        /// </summary>
        public void AddDeserializedBackgroundSets(Set[] backgroundSets)
        {
            query.UpdateBackground(backgroundSets);
            for (int i = 0; i < backgroundSets.Length; i++)
            {
                if (backgroundSets[i] != null)
                    matrix.BackgoundSets.Add(backgroundSets[i]);
            }
        }

        /// <summary>
        /// Document load (010 GridDocumentReader): the sets read from the document become the
        /// matrix sets.
        /// </summary>
        public void AssignSetsFromDeserialization(AssignableDictionary sets)
        {
            matrix.Sets.Clear();
            for (int i = 0; i < sets.Count; i++)
                matrix.Sets.Add(sets[i]);
        }

        /// <summary>
        /// Document load, second pass: the sets again, with the original (unfiltered) and the
        /// filter sets the matrix keeps beside them.
        /// </summary>
        public void AssignSetsFromDeserialization(AssignableDictionary sets, AssignableDictionary originalSets, AssignableDictionary filterSets)
        {
            AssignSetsFromDeserialization(sets);
            matrix.OriginalSets.Clear();
            for (int i = 0; i < originalSets.Count; i++)
                matrix.OriginalSets.Add(originalSets[i] as Set);
            matrix.FilterSets.Clear();
            for (int i = 0; i < filterSets.Count; i++)
                matrix.FilterSets.Add(filterSets[i] as Set);
        }

        /// <summary>
        /// A drop redirected from a value cell to the panel across it lands on the opposite side:
        /// left and right swap for a vertical panel, top and bottom for a horizontal one.
        /// </summary>
        protected CellPositions InverseCellPosition(CellPositions cellPosition, LayoutDirection direction)
        {
            CellPositions swapA = direction == LayoutDirection.vertical ? CellPositions.Left : CellPositions.Top;
            CellPositions swapB = direction == LayoutDirection.vertical ? CellPositions.Right : CellPositions.Bottom;
            bool hasA = (cellPosition & swapA) == swapA;
            bool hasB = (cellPosition & swapB) == swapB;
            CellPositions result = cellPosition & ~(swapA | swapB);
            if (hasA)
                result |= swapB;
            if (hasB)
                result |= swapA;
            return result;
        }
        #endregion

        /// <summary>
        /// Times one refresh step for the trace output.
        /// </summary>
        protected class RefreshTimer
        {
            private readonly Stopwatch watch = new Stopwatch();
            private string name;

            public void Start(string stepName)
            {
                name = stepName;
                watch.Restart();
            }
        }
    }
}
