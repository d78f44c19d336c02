/*
 * Keeps a report's layout as a sparse grid: a Hashtable maps "row_col" keys to layout ranges, and
 * positions covered by a spanning range hold RangePointer entries that FindRangeFromPosition
 * follows back to the range's own key. RefreshRanges and RefreshRangesAfterMerge clear the grid
 * and rebuild panel, dimension, level, field and slicer ranges from the report's panels and
 * sections, handing each slicer to the attached data grids; ranges are then placed through the
 * integer indexer, which grows the row and column headers as needed. Selection, spanning and
 * highlight methods work on that grid and keep their state in selectedRanges,
 * selectedSpannedRangeSizes and highlightedRange. The modified-header, field, member and
 * tuple-size collections hold size overrides, while Values and IndexedRecords carry paired value
 * ranges and records that the iterators walk.
 */
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.GridServices.Sorting;
using System;
using System.Collections; 
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Drawing;
using LanveRel.GridServices.Serialization;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Matrix;

using LanveRel.GridServices;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Grid model for one Report: it owns the position table, the row and column headers, the range
    /// collections built from the layout, and the selection state. Most lookups build a "row_col"
    /// string key, with the row first and the column second, while Point and Rectangle values use X
    /// for the column and Y for the row, so the two orders must not be mixed up.
    /// </summary>
    public class ReportMatrix
    {
        /// <summary>
        /// Extra columns added past the written index when the integer indexer grows the grid:
        /// writing column 60 on a 55-column grid calls ReDimColumns(110), not ReDimColumns(61), so
        /// that a run of writes does not resize at every step.
        /// </summary>
        public const int DEFAULT_COLUMN_INCREASE = 50;
        /// <summary>
        /// Row counterpart of DEFAULT_COLUMN_INCREASE: writing row 120 when RowCount is 100 calls
        /// ReDimRows(170), so RowCount becomes 170 and row headers 101 to 170 are added.
        /// </summary>
        public const int DEFAULT_ROW_INCREASE = 50;
        public const int INITIAL_IDENT_FACTOR = 0;
        public const int DEFAULT_IDENT_INCREASE = 10;

        /// <summary>
        /// Collection of <see cref="LanveRel.GridServices.SlicerRange" /> that participate in the current report layout. 
        /// </summary>
        protected SlicerRangeCollection slicerRangesCollection = new SlicerRangeCollection();
        /// <summary>
        /// DimensionRange objects keyed by dimension unique name. Both refresh methods build a
        /// fresh collection of the dimensions they meet and assign it here at the end, so a
        /// dimension that no longer appears in any section drops out.
        /// </summary>
        protected MatrixRangeCollection dimensionRangesCollection = new MatrixRangeCollection();
        /// <summary>
        /// One PanelRange per layout panel, keyed by panel name. It is cleared and rebuilt by each
        /// refresh; FindPanelRangeByDirection returns the first entry with the asked direction, so
        /// the order panels are added in decides which one is found.
        /// </summary>
        protected MatrixRangeCollection panelRangesCollection = new MatrixRangeCollection();


        /// <summary>
        /// Row headers indexed by row number. createHeaders creates rows + 1 entries (0 through
        /// rows inclusive), so the collection holds one more header than RowCount; ReDimRows may
        /// swap in a new collection object.
        /// </summary>
        protected HeaderCollection rowHeaders = new HeaderCollection();
        /// <summary>
        /// Column headers indexed by column number, built like rowHeaders with cols + 1 entries;
        /// ReDimColumns may replace this object as well.
        /// </summary>
        protected HeaderCollection columnHeaders = new HeaderCollection();
        /// <summary>
        /// Sets appended by the three-argument AssignSetsFromDeserialization; nothing in this class
        /// clears them.
        /// </summary>
        protected SetCollection originalSets = new SetCollection();
        /// <summary>
        /// Filter sets appended by the three-argument AssignSetsFromDeserialization, kept apart
        /// from originalSets.
        /// </summary>
        protected SetCollection filterSets = new SetCollection();
        /// <summary>
        /// Tuple size overrides: string key to int size. RemoveModifiedTupleHeader builds its key
        /// from the tuple's ToString, so entries are found only when they were stored under that
        /// same string.
        /// </summary>
        protected Hashtable modifiedTupleSizes = new Hashtable();
        /// <summary>
        /// Column header overrides keyed by Header.Index, so a later header for the same column
        /// replaces the earlier one.
        /// </summary>
        protected Hashtable modifiedColumnHeaders = new Hashtable();
        /// <summary>
        /// Row header overrides keyed by Header.Index; filled by AddModifiedRowHeader and emptied
        /// by ClearModifiedHeaders.
        /// </summary>
        protected Hashtable modifiedRowHeaders = new Hashtable();
        /// <summary>
        /// Member ranges marked as changed, keyed by range key; AddModifiedMemberRange replaces an
        /// existing entry and CheckAndRemoveMemberRange takes one out.
        /// </summary>
        protected MatrixRangeCollection modifiedMemberRanges = new MatrixRangeCollection();
        /// <summary>
        /// Aggregation overrides, only stored and handed back through ModifiedAggregations.
        /// </summary>
        protected Hashtable modifiedAggregations = new Hashtable();
        
        /// <summary>
        /// The <see cref="LanveRel.GridServices.Report" /> instance associated with this matrix.
        /// </summary>
        protected Report report;

        /// <summary>
        /// The internal <see cref="System.Collections.Hashtable" /> containing all the <see cref="LanveRel.GridServices.IMatrixRange" />s
        /// that make up the current report layout.
        /// </summary>
        protected Hashtable matrixTable;

        /// <summary>
        /// The number of rows (defined as the sum of all row headers) in the layout.
        /// </summary>
        protected int rowCount;

        /// <summary>
        /// The number of columns (defined as the sum of all column headers) in the layout.
        /// </summary>
        protected int colCount;

        protected bool hasMeasures;

        /// <summary>
        /// Currently selected IMatrixRange objects. SelectRanges and SpanSelectionForRange append
        /// without checking for an existing entry, while SelectRange checks Contains only for the
        /// range it was given.
        /// </summary>
        protected ArrayList selectedRanges;
        
        /// <summary>
        /// Set of "row_col" keys (values null) covered by spanned member selection, filled by
        /// SpanSelectionForRangeRectangle and emptied by DeselectRanges.
        /// </summary>
        protected Hashtable selectedSpannedRangeSizes;

        /// <summary>
        /// The most recent range passed to HighlightRange; with accumulating highlights, earlier
        /// ranges stay highlighted but are no longer tracked here.
        /// </summary>
        protected IMatrixRange highlightedRange;

        
        //This is used to keep track of the sorted values used for serialization purposes.
        protected ValueRange[] valuesContainer;
        /// <summary>
        /// Records that pair with valuesContainer by index; RemoveMembersFromMatrix rebuilds both
        /// in one pass so that record i still belongs to value i.
        /// </summary>
        protected ArrayList indexedRecords = new ArrayList();


        /// <summary>
        /// Column tuple held for callers; this class only stores and returns it.
        /// </summary>
        protected MatrixRangeCollection selectedColumnTuple;

        /// <summary>
        /// Iterator slot that both refresh methods reset to null.
        /// </summary>
        protected IMatrixIterator matrixIterator;

        /// <summary>
        /// Flag stored for callers through ApplyNumericRowSorting.
        /// </summary>
        protected bool applyNumericRowSorting;


        //Hashtable of expansions
        protected Hashtable expandableMemberRangeCollections = new Hashtable();

        /// <summary>
        /// Flag stored for callers through IgnoreEmptyValues.
        /// </summary>
        protected bool ignoreEmptyValues;

        /// <summary>
        /// Creates the matrix for the given report.
        /// </summary>
        public ReportMatrix(Report report)
        {
            // Capacity hint only: a report with 20 default rows and 10 default columns starts with
            // room for 200 entries, but the table is sparse and grows past that.
            matrixTable = new Hashtable(report.DefaultNumberOfVirtualRows * report.DefaultNumberOfVirtualColumns); 
            rowCount = report.DefaultNumberOfVirtualRows;
            colCount = report.DefaultNumberOfVirtualColumns;
            this.report = report;
            // Builds rows + 1 row headers and cols + 1 column headers, so indexes 0 through
            // RowCount and 0 through ColCount exist from the start.
            createHeaders(report.DefaultNumberOfVirtualRows, report.DefaultNumberOfVirtualColumns);
            // Selection containers are created here; several selection methods use them without
            // null checks.
            selectedRanges = new ArrayList();
            selectedSpannedRangeSizes = new Hashtable();

        }
        /// <summary>
        /// Releases all resources used by this <see cref="LanveRel.GridServices.ReportMatrix" />
        /// </summary>
        public void Dispose()
        {            
            // Walks every position inside RowCount by ColCount through the integer indexer, which
            // returns null for pointer entries, so each range is disposed from the positions that
            // hold the range itself. Entries beyond the counts are not visited.
            IMatrixRange range = null;
            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColCount; j++)
                {
                    range = this[i, j];
                    if (range != null)
                    {
                        range.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for establishing when a range has been assigned to a matrix position.
        /// </summary>
        public delegate void RangeAddedToMatrixHandler(IMatrixRange range, ReportPoint position);

        /// <summary>
        /// Signals that an <see cref="LanveRel.GridServices.IMatrixRange" /> has been assigned to the internal 
        /// <see cref="LanveRel.GridServices.ReportMatrix" /> collection of ranges. 
        /// </summary>
        public event RangeAddedToMatrixHandler RangeAdded;

        public void RemoveMembersFromMatrix(MatrixRangeCollection memberRanges)
        {
            ReportMatrix m = this;
            // GetIterator returns a new IndexedMatrixIterator over this matrix, and Reset puts it
            // before the first record so MoveNext yields the first one.
            IMatrixIterator iterator = m.GetIterator();
            iterator.Reset();
            // The capacity guess of half the current values needs Values to be set; a null Values
            // throws here before any record is read.
            List<ValueRange> cachedValues = new List<ValueRange>(m.Values.Length / 2);
            ArrayList cachedRecords = new ArrayList(cachedValues.Count);
            bool removeCell = false;

            #region LoopRecords
            while (iterator.MoveNext())
            {
                removeCell = false;

                // A record is dropped as soon as any one of its members has a key found in
                // memberRanges; the break stops checking the rest of that record.
                for (int i = 0; i < iterator.CurrentRecord.Length; i++)
                {
                    if (memberRanges.ContainsKey(iterator.CurrentRecord[i].Key))
                    {
                        removeCell = true;
                        break;
                    }
                }
                if (!removeCell)
                {
                    // Surviving records and their values are appended together in iteration order,
                    // keeping the index pairing between the two lists.
                    cachedRecords.Add(iterator.CurrentRecord);
                    cachedValues.Add(iterator.CurrentValue);
                }

            }
            #endregion

                // Both containers are replaced together, so IndexedRecords and Values stay
                // aligned; with an empty memberRanges every record survives and the data is only
                // rebuilt.
                m.IndexedRecords = cachedRecords;
                m.Values = cachedValues.ToArray();
        }
        /// <summary>
        /// Insert-or-update by key: storing "A" with 30 and then "A" with 45 leaves a single entry
        /// holding 45.
        /// </summary>
        public void AddModifiedTupleSize(string key, int size)
        {
            if (!modifiedTupleSizes.ContainsKey(key))
            {
                modifiedTupleSizes.Add(key, size);
            }
            else 
            {
                modifiedTupleSizes[key] = size;
            }
        }

        /// <summary>
        /// The key is the tuple's ToString, so two tuples whose text matches remove the same entry;
        /// a key that is absent is ignored.
        /// </summary>
        public void RemoveModifiedTupleHeader(MatrixRangeCollection tuple)
        {
            string key = tuple.ToString();
            if (modifiedTupleSizes.ContainsKey(key))
            {
                modifiedTupleSizes.Remove(key);
            }
        }

        /// <summary>
        /// Removing before adding keeps one entry per key and lets the passed object replace an
        /// earlier one with the same key.
        /// </summary>
        public void AddModifiedMemberRange(MemberRange mRange)
        {
            if (modifiedMemberRanges.ContainsKey(mRange.Key))
            {
                modifiedMemberRanges.Remove(mRange.Key);
            }
            modifiedMemberRanges.Add(mRange);
        }

        /// <summary>
        /// Consumes the mark: returns true and removes the entry when the range's key was recorded,
        /// false otherwise, so a second call for the same range returns false.
        /// </summary>
        public bool CheckAndRemoveMemberRange(MemberRange mRange)
        {
            if (modifiedMemberRanges != null && modifiedMemberRanges.ContainsKey(mRange.Key))
            {
                modifiedMemberRanges.Remove(mRange.Key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removing first lets a header for an index already stored replace the old object instead
        /// of making Hashtable.Add throw on the duplicate key.
        /// </summary>
        public void AddModifiedRowHeader(Header header)
        {
            if (modifiedRowHeaders.ContainsKey(header.Index))
            {
                modifiedRowHeaders.Remove(header.Index);
            }
            modifiedRowHeaders.Add(header.Index, header);
        }

        /// <summary>
        /// Empties the member-range overrides if the collection exists; headers, fields and tuple
        /// sizes are left alone.
        /// </summary>
        public void ClearModifiedMemberRanges()
        {
            if (modifiedMemberRanges != null)
            {
                modifiedMemberRanges.Clear();
            }
        }

        /// <summary>
        /// Besides storing the header by index, this switches AutoSize off so the column keeps its
        /// set size; the row version does not touch AutoSize, and AddModifiedHeaders sets it for
        /// rows before calling it.
        /// </summary>
        public void AddModifiedColumnHeader(Header header) 
        {
            if (modifiedColumnHeaders.ContainsKey(header.Index))
            {
                modifiedColumnHeaders.Remove(header.Index);
            }
            header.AutoSize = false;
            modifiedColumnHeaders.Add(header.Index, header);
        }

        /// <summary>
        /// Empties both header override tables and then calls Restart on the live row and column
        /// header collections.
        /// </summary>
        public void ClearModifiedHeaders()
        {
            if (modifiedColumnHeaders != null)
            {
                modifiedColumnHeaders.Clear();
            }
            if (modifiedRowHeaders != null)
            {
                modifiedRowHeaders.Clear();
            }
            this.ColumnHeaders.Restart();
            this.RowHeaders.Restart();
        }
        /// <summary>
        /// Clearing first means the passed lists replace the earlier overrides instead of merging
        /// with them. Each element is cast with as, so an element that is not a Header becomes null
        /// and the AutoSize assignment throws.
        /// </summary>
        public void AddModifiedHeaders(ArrayList rowHeaders, ArrayList columnHeaders) 
        {
            ClearModifiedHeaders();
            if (rowHeaders != null)
            {
                for (int i = 0; i < rowHeaders.Count; i++)
                {
                    (rowHeaders[i] as Header).AutoSize = false;
                    this.AddModifiedRowHeader(rowHeaders[i] as Header);
                }
            }
            if (columnHeaders != null)
            {
                for (int i = 0; i < columnHeaders.Count; i++)
                {
                    (columnHeaders[i] as Header).AutoSize = false;
                    this.AddModifiedColumnHeader(columnHeaders[i] as Header);
                }
            }
            // The backup is taken only after both lists are stored, so it sees the complete new
            // set of headers.
            report.Appearance.MatrixBackup.BackupHeaders();

        }

        public void AddModifiedField(FieldRange field)
        {
            FieldRange fr = null;
            MatrixRangeCollection fields = GetAllFieldRanges();
            // The lookup runs over a freshly built collection of live fields; a key not in the
            // current layout is ignored.
            if (fields.ContainsKey(field.Key)) 
            {
                fr = fields[field.Key] as FieldRange;
                fr.Size = fr.Size;
                fr.Value = fr.Value;
                // The live field is flagged as modified and fixed in size, which puts it into
                // ModifiedFields and GetAllCustomSizedFieldRanges.
                fr.IsModified = true;
                fr.AutoSize = false;
            }
        }
        /// <summary>
        /// Copies Size and Value from each supplied field onto the live field with the same key,
        /// marks it modified and fixed in size, and then backs up the fields. Live fields without
        /// an entry in the table are left untouched.
        /// </summary>
        public void AddModifiedFields(Hashtable fields)
        {
            FieldRange fr = null;
            ArrayList list = GetAllFieldRanges().List;
            for (int i = 0; i < list.Count; i++)
            {
                // The table is keyed by field key and each value must be a FieldRange, since the
                // size and value are read from it.
                if (fields.ContainsKey((list[i]as FieldRange).Key))
                {
                    fr = fields[(list[i] as FieldRange).Key] as FieldRange;
                    (list[i] as FieldRange).Size = fr.Size;
                    (list[i] as FieldRange).Value = fr.Value;
                    (list[i] as FieldRange).IsModified = true;
                    (list[i] as FieldRange).AutoSize = false;
                }
            }
            // Runs once after all copies, so the backup holds the whole updated set.
            report.Appearance.MatrixBackup.BackupFields();

        }
        public void AddModifiedTupleSizes(Hashtable tupleSizes)
        {
            // Stores a shallow clone, so adding or removing keys in the caller's table later does
            // not change this matrix.
            modifiedTupleSizes = tupleSizes.Clone() as Hashtable;
        }

        /// <summary>
        /// Unlike the header properties this returns and stores the live table itself, so changes
        /// made through it affect the matrix directly.
        /// </summary>
        public Hashtable ModifiedTupleSizes
        {
            get { return modifiedTupleSizes; }
            set { modifiedTupleSizes = value; }
        }
        public SetCollection OriginalSets
        {
            get { return originalSets; }
        }

        public SetCollection FilterSets
        {
            get { return filterSets; }

        }

        /// <summary>
        /// The getter creates the table on first use and returns a shallow clone, so adding to the
        /// returned table does not change the matrix; use AddModifiedRowHeader for that. The setter
        /// stores the given reference directly.
        /// </summary>
        public Hashtable ModifiedRowHeaders
        {
            get 
            {
                if (modifiedRowHeaders == null) 
                {
                    modifiedRowHeaders = new Hashtable();
                }
                return modifiedRowHeaders.Clone() as Hashtable;
            }
            set { modifiedRowHeaders = value; }
        }

        public Hashtable ModifiedAggregations
        {
            get { return modifiedAggregations; }
            set { modifiedAggregations = value; }
        }
        /// <summary>
        /// Same contract as ModifiedRowHeaders: a clone on read, the live reference on write.
        /// </summary>
        public Hashtable ModifiedColumnHeaders
        {
            get 
            {
                if (modifiedColumnHeaders == null) 
                {
                    modifiedColumnHeaders = new Hashtable();
                }
                return modifiedColumnHeaders.Clone() as Hashtable;
            }
            set { modifiedColumnHeaders = value; }
        }

        /// <summary>
        /// Computed on each read from the live layout: every field whose AutoSize is false,
        /// whichever method switched it off.
        /// </summary>
        public ArrayList ModifiedFields
        {
            get 
            {
                ArrayList fields = new ArrayList();
                ArrayList list = GetAllFieldRanges().List;
                for (int i = 0; i < list.Count; i++)
                {
                    if (!(list[i] as FieldRange).AutoSize)
                    {
                        fields.Add(list[i]);
                    }
                }
                return fields;
            }
        }

        /// <summary>
        /// Created on first read so callers get a collection even after it has been set to null.
        /// </summary>
        public MatrixRangeCollection ModifiedMemberRanges
        {
            get 
            {
                if (modifiedMemberRanges == null) 
                {
                    modifiedMemberRanges = new MatrixRangeCollection();
                }
                return modifiedMemberRanges;
            }
        }

        /// <summary>
        /// Enumerates the table's values lazily and keeps those that implement IMatrixRange; the
        /// sequence reads the live table, so changing the grid while enumerating it is not allowed
        /// by Hashtable.
        /// </summary>
        public IEnumerable<IMatrixRange> GetRanges()
        {
            return matrixTable.Values.OfType<IMatrixRange>();

        }

        /// <summary>
        /// The records walked by the iterators, paired by index with Values.
        /// </summary>
        public ArrayList IndexedRecords
        {
            get { return indexedRecords; }
            set { indexedRecords = value; }
        }

        /// <summary>
        /// Table and listbox reports count as empty with no row sets; a pivot only when it has
        /// neither row nor column sets; any other report type is never empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (report is TableGrid) 
                {
                    return report.RowSets.Count == 0;
                }
                else if (report is ListboxGrid) 
                {
                    return report.RowSets.Count == 0;
                }
                else if (report is PivotGrid)
                {
                    return (report.RowSets.Count == 0 && report.ColumnSets.Count == 0);
                }
                return false;
            }
        }

        /// <summary>
        /// Differs from IsEmpty only for pivots: a pivot with 2 row sets and 0 column sets gives
        /// IsEmpty false but IsPartiallyEmpty true.
        /// </summary>
        public bool IsPartiallyEmpty 
        {
            get 
            {
                if (report is TableGrid)
                {
                    return report.RowSets.Count == 0;
                }
                else if (report is ListboxGrid)
                {
                    return report.RowSets.Count == 0;
                }
                else if (report is PivotGrid) 
                {
                    return (report.RowSets.Count == 0 || report.ColumnSets.Count == 0);
                }
                return false;
            }
        }

        public IMatrixRange HighlightedRange
        {
            get { return highlightedRange; }
        }
        public ArrayList SelectedRanges
        {
            get { return selectedRanges; }
        }
        public Hashtable SelectedSpannedRangeSizes
        {
            get { return selectedSpannedRangeSizes; }
        }
        public Report Report
        {
            get { return report; }
        }

        public bool IgnoreEmptyValues
        {
            get { return ignoreEmptyValues; }
            set { ignoreEmptyValues = value; }
        }

        /// <summary>
        /// Value ranges held for serialization, paired by index with IndexedRecords.
        /// </summary>
        public ValueRange[] Values
        {
            get { return valuesContainer; }
            set { valuesContainer = value; }
        }

        /// <summary>
        /// Each call returns a new IndexedMatrixIterator, so separate callers do not share a
        /// position.
        /// </summary>
        public IMatrixIterator GetIterator()
        {
            return new IndexedMatrixIterator(this);
        }

        /// <summary>
        /// Returns a new MatrixIterator for each call.
        /// </summary>
        public IMatrixIterator GetSymetricIterator()
        {
            return new MatrixIterator(this);
        }

        /// <summary>
        /// Computed on each read: true as soon as one slicer range belongs to a measure dimension,
        /// false when none does or there are no slicer ranges.
        /// </summary>
        public bool HasMeasures
        {
            get
            {
                for (int i = 0; i < slicerRangesCollection.Count; i++) 
                {
                    if (slicerRangesCollection[i].DimensionRange.Dimensionality.DimensionType.Equals(DimensionTypes.Measure)) 
                    {
                        return true;
                    }
                }
                return false;
            }

        }
        /// <summary>
        /// An entry may be a range or a string; a string is used as a second key, giving one level
        /// of redirection, and anything else yields null.
        /// </summary>
        public IMatrixRange this[string key]
        { 
            get 
            {
                object range = matrixTable[key];
                if (range is IMatrixRange) 
                {
                    return range as IMatrixRange;
                }
                else if (range is string)
                {
                    return matrixTable[range] as IMatrixRange;
                }
                return null;
            }
            set
            {
                // The setter adds the key when absent and replaces otherwise; unlike the integer
                // indexer it does not grow the headers, widen them or raise RangeAdded.
                object range = matrixTable[key];
                if (range == null)
                {
                    matrixTable.Add(key, value);
                }
                else
                {
                    matrixTable[key] = value;
                }
            }
        }

        public IMatrixRange this[int row, int col]
        {
            get
            {
                // Key format is row first: row 3, column 7 gives "3_7".
                string key = row.ToString() + "_" + col.ToString();
                object obj = matrixTable[key];

                // Pointer entries return null here; FindRangeFromPosition is the lookup that
                // follows a pointer to the range it leads to.
                if (obj is RangePointer)
                {
                    return null;
                }

                return (obj as IMatrixRange);
            }
            set
            {
                string key = row.ToString() + "_" + col.ToString();
                // REMOVE OBJECT if value is null
                if (value == null)
                {
                    // Assigning null removes the entry, leaving the position with nothing stored.
                    if (matrixTable.ContainsKey(key))
                    {
                        matrixTable.Remove(key);
                    }
                    return;
                }
                // ADD OBJECT

                // ReDimension if neccesary
                if(col >= colCount)
                    ReDimColumns(col + DEFAULT_COLUMN_INCREASE);

                // Writing past the current size grows that axis by the default increase; the
                // counts and headers grow but never shrink here.
                if(row >= rowCount)
                    ReDimRows(row + DEFAULT_ROW_INCREASE);
                // Force Adjust Column of Main width
                if ((value is FieldRange) || (value is PanelRange))
                {
                    // Only field and panel ranges push header sizes. A Size of -1 is skipped; a
                    // vertical range widens its column header and any other direction raises its
                    // row header, only when larger: a field of size 120 in a column sized 80 makes
                    // the column 120.
                    MatrixRangeBase cell = value as MatrixRangeBase;
                    if (cell.Size != -1)
                    {
                        if (cell.Direction == LayoutDirection.vertical)
                        {
                            if (cell.Size > ColumnHeaders[col].Size)
                            {
                                ColumnHeaders[col].Size = cell.Size;
                            }
                        }
                        else
                        {
                            if (cell.Size > RowHeaders[row].Size)
                            {
                                RowHeaders[row].Size = cell.Size;
                            }
                        }
                    }
                }
                // Overwrites whatever was at the position, including a pointer entry.
                matrixTable[key] = value;

                if (RangeAdded != null)
                {
                    // Raised after the range is stored, with ReportPoint built as (column, row).
                    RangeAdded(value, new ReportPoint(col, row));
                }
            }
        }

        
        /// <summary>
        /// Returns the current collection; ReDimRows may replace it, so a reference kept across a
        /// resize can point to the old object.
        /// </summary>
        public HeaderCollection RowHeaders
        {
            get { return rowHeaders; }
        }
        /// <summary>
        /// Same as RowHeaders: ReDimColumns may swap this collection for a new one.
        /// </summary>
        public HeaderCollection ColumnHeaders
        {
            get { return columnHeaders; }
        }

        // Total Of Rows vertical
        public int RowCount
        {
            get { return rowCount; }
        }
        // Total Of columns horitontal
        public int ColCount
        {
            get { return colCount; }
        }

        // Debugging purposes
        public Hashtable InternalMatrix
        {
            // Exposes the live table, so changes made through it bypass the indexer's growth and
            // the RangeAdded event.
            get { return matrixTable; }
        }
        public SlicerRangeCollection SlicerRanges
        {
            get { return slicerRangesCollection; }
        }
        protected AssignableDictionary sets;
        /// <summary>
        /// Created on first read; AssignSetsFromDeserialization can replace it with another
        /// dictionary.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableDictionary Sets
        {
            get
            {
                if (sets == null)
                {
                    sets = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableDictionary();
                }
                return sets;
            }
        }

        protected AssignableDictionary optionalSetFilters;
        public AssignableDictionary OptionalSetFilters
        {
            get
            {
                if (optionalSetFilters == null)
                {
                    optionalSetFilters = new AssignableDictionary();
                }
                return optionalSetFilters;
            }
        }


        protected AssignableDictionary backgroundSets;
        /// <summary>
        /// Created on first read and kept for later calls.
        /// </summary>
        public AssignableDictionary BackgoundSets
        {
            get
            {
                if (backgroundSets == null)
                {
                    backgroundSets = new AssignableDictionary();
                }
                return backgroundSets;
            }
        }
        public MatrixRangeCollection DimensionRanges
        {
            get { return dimensionRangesCollection; }
        }
        public MatrixRangeCollection PanelRanges
        {
            get { return panelRangesCollection; }
        }

        /// <summary>
        /// Keyed by dimension unique name with MemberRangeCollection values; the refresh methods
        /// pass a non-empty entry to the query section as members to drill.
        /// </summary>
        public Hashtable ExpandableMemberRangeCollections
        {
            get { return expandableMemberRangeCollections; }

        }
        /// <summary>
        /// The sets dictionary is replaced, while originalSets and filterSets receive the given
        /// items added to whatever they already hold. Items are cast with as, so a non-Set entry is
        /// added as null.
        /// </summary>
        public void AssignSetsFromDeserialization(AssignableDictionary sets, AssignableDictionary originalSets, AssignableDictionary filterSets)
        {
            this.sets = sets;
            for (int i = 0; i < originalSets.Count; i++)
            {
                this.originalSets.Add(originalSets[i] as Set);
            }
            for (int i = 0; i < filterSets.Count; i++)
            {
                this.filterSets.Add(filterSets[i] as Set);
            }
        }
        /// <summary>
        /// Replaces only the sets dictionary; the original and filter set collections are not
        /// touched.
        /// </summary>
        public void AssignSetsFromDeserialization(AssignableDictionary sets)
        {
            this.sets = sets;
        }

        public void HighlightRange(IMatrixRange range, bool accumulate)
        {
            // A null range leaves the current highlight as it is.
            if (range == null)
                return;

            if (highlightedRange != null)
            {
                // Without accumulate the previous highlight is switched off; with accumulate it
                // stays on but is forgotten here, so a later non-accumulating call turns off only
                // the newest one.
                if (!accumulate)
                {
                    highlightedRange.Highlighted = false;
                }
            }

            range.Highlighted = true;
            highlightedRange = range;


            Console.WriteLine("Highlighted Range: " + range.Value);
        }

        /// <summary>
        /// Keeps vertical member ranges and field ranges and drops every other entry from the list.
        /// Dropped ranges keep their Selected flag, and selectedSpannedRangeSizes is not changed.
        /// </summary>
        public void DeselectAllExceptVerticalPanelContent()
        {
            ArrayList nonDeselectedRanges = new ArrayList();
            IMatrixRange range = null;

            for (int i = 0; i < selectedRanges.Count; i++)
            {
                range = selectedRanges[i] as IMatrixRange ;
                if (range is MemberRange && range.Direction == LayoutDirection.vertical)
                {
                    nonDeselectedRanges.Add(range);
                }
                else if (selectedRanges[i] is FieldRange)
                {
                    nonDeselectedRanges.Add(range);
                }
            }
            // The list object is replaced, so an ArrayList obtained earlier from SelectedRanges no
            // longer reflects the selection.
            selectedRanges = nonDeselectedRanges;
        }
        /// <summary>
        /// Turns off Selected on every listed range and then empties both the list and the
        /// spanned-position set.
        /// </summary>
        public void DeselectRanges()
        {
            for (int i = 0; i < selectedRanges.Count; i++)
            {
                (selectedRanges[i] as IMatrixRange).Selected = false;
            }
            selectedRanges.Clear();
            selectedSpannedRangeSizes.Clear();
        }
        public void DeselectRange(IMatrixRange range)
        {
            // Null is ignored; ArrayList.Remove takes out only the first occurrence, so a range
            // listed twice stays listed once.
            if (range == null)
                return;

            range.Selected = false;
            selectedRanges.Remove(range);
        }

        public void SelectRanges(MatrixRangeCollection ranges, bool spannedSelection)
        {
            // Forwards with RangeSelectionMode.Default.
            this.SelectRanges(ranges, spannedSelection, RangeSelectionMode.Default);
        }

        public void SelectRanges(MatrixRangeCollection ranges, bool spannedSelection, RangeSelectionMode spanSelectionMode)
        {
            // Each call starts from an empty selection; the new ranges are not merged with the
            // previous ones.
            DeselectRanges();
            for (int i = 0; i < ranges.Count; i++)
            {
                ranges[i].Selected = true;

                if (ranges[i] is MemberRange)
                {
                    // HeaderRanges mode spans every member as SpannedMembersOnly whatever
                    // spannedSelection says; in other modes members span only when
                    // spannedSelection is true.
                    if (spanSelectionMode == RangeSelectionMode.HeaderRanges)
                    {
                        this.SpanSelectionForRange(ranges[i], RangeSelectionMode.SpannedMembersOnly);
                    }
                    else if (spannedSelection)
                    {
                        this.SpanSelectionForRange(ranges[i], spanSelectionMode);
                    }
                }
                else if (ranges[i] is LevelRange)
                {
                    // A level range selects every member of its level found in the dimension's
                    // first slicer range.
                    SelectAllMembersInLevel(ranges[i] as LevelRange);
                }
                else if (ranges[i] is DimensionFieldRange)
                {
                    // Dimension fields are skipped in HeaderRanges mode; otherwise, with spanned
                    // selection, every member of the slicer range for that dimension is selected
                    // and flagged as spanned.
                    if (spanSelectionMode != RangeSelectionMode.HeaderRanges)
                    {
                        if (spannedSelection)
                        {
                            slicerRangesCollection.FindSlicerRangeByDimensionality((ranges[i] as DimensionFieldRange).Dimensionality);
                            selectedRanges.Add(ranges[i]);
                            MatrixRangeCollection children = slicerRangesCollection.FindSlicerRangeByDimensionality((ranges[i] as DimensionFieldRange).Dimensionality).Children;
                            for (int k = 0; k < children.Count; k++)
                            {
                                children[k].Selected = true;
                                children[k].SpannedSelection = true;
                                selectedRanges.Add(children[k]);
                            }
                            ranges[i].SpannedSelection = true;
                        }
                    }
                }
                else if ((ranges[i] as FieldRange) is FieldRange && !(ranges[i] is DimensionFieldRange))
                {
                    if (spannedSelection)
                    {
                        LevelRange lRange = FindLevelRangeFromKey((ranges[i] as FieldRange).Key);
                        if (lRange != null)
                        {
                            if (spanSelectionMode != RangeSelectionMode.HeaderRanges)
                            {
                                for (int j = 0; j < lRange.DimensionRange.SlicerRanges[0].Children.Count; j++)
                                {
                                    if ((lRange.DimensionRange.SlicerRanges[0].Children[j] as MemberRange).LevelRange.Key.Equals(lRange.Key))
                                    {
                                        lRange.DimensionRange.SlicerRanges[0].Children[j].Selected = true;
                                        selectedRanges.Add(lRange.DimensionRange.SlicerRanges[0].Children[j]);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (ranges[i] is DimensionRange)
                {
                    // With spanned selection a dimension range selects all members of its first
                    // slicer range, so it needs at least one slicer range.
                    if (spannedSelection)
                    {
                        DimensionRange dimRange = ranges[i] as DimensionRange;
                        for (int j = 0; j < dimRange.SlicerRanges[0].Children.Count; j++)
                        {
                            dimRange.SlicerRanges[0].Children[j].Selected = true;
                            selectedRanges.Add(dimRange.SlicerRanges[0].Children[j]);
                        }
                    }
                }
                // Every passed range is listed last, after the ranges its type expanded into.
                selectedRanges.Add(ranges[i]);
            }
        }
        public void SelectRange(Point point, bool accumulate)
        {
            // Point X is the column and Y the row, so the key is "Y_X". The raw table entry is
            // used without following pointers; a position holding no IMatrixRange gives null, and
            // SelectRange's null path clears the list.
            SelectRange(matrixTable[point.Y.ToString() + "_" + point.X.ToString()] as IMatrixRange, accumulate);
        }
        public void SelectRangesFromDeserialization(Hashtable items)
        {
            // Each value is a MemberRangeStruct holding a dimension unique name and a member
            // unique name.
            IDictionaryEnumerator enumerator = items.GetEnumerator();
            SlicerRange srange = null;
            MemberRangeStruct memRange = null;
            MemberRange mRange = null;
            MatrixRangeCollection selectedRanges = new MatrixRangeCollection(items.Count);
            while (enumerator.MoveNext())
            {
                memRange = enumerator.Value as MemberRangeStruct;
                // Every stored dimension must have a slicer range, or the following ContainsKey
                // call throws.
                srange = this.SlicerRanges.FindSlicerRangeByDimensionality(memRange.DimensionUniqueName);
                // Members that no longer exist in the slicer range are skipped instead of failing
                // the restore.
                if (srange.Children.ContainsKey(memRange.UniqueName))
                {
                    mRange = srange.Children[memRange.UniqueName] as MemberRange;
                    selectedRanges.Add(mRange);
                }
            }
            // Restored members are selected without spanning, so only the members themselves
            // become selected.
            this.SelectRanges(selectedRanges, false);
        }
        public void SelectAllMembersInLevel(LevelRange lRange)
        {
            // Null is ignored. Each child of the dimension's first slicer range is treated as a
            // MemberRange and selected when its level key equals the given level's key.
            if (lRange != null)
            {
                for (int j = 0; j < lRange.DimensionRange.SlicerRanges[0].Children.Count; j++)
                {
                    if ((lRange.DimensionRange.SlicerRanges[0].Children[j] as MemberRange).LevelRange.Key.Equals(lRange.Key))
                    {
                        lRange.DimensionRange.SlicerRanges[0].Children[j].Selected = true;
                        selectedRanges.Add(lRange.DimensionRange.SlicerRanges[0].Children[j]);
                    }
                }
            }
        }

        /// <summary>
        /// A dimension field selects all members of its dimension. A member range is flagged as
        /// spanned, remembers the mode, and for each of its cells selects value ranges and/or
        /// records spanned member positions depending on the mode.
        /// </summary>
        public void SpanSelectionForRange(IMatrixRange range, RangeSelectionMode spanSelectionMode)
        {
            MemberRange mRange = null;
            if (range is DimensionFieldRange)
            {
                MatrixRangeCollection children = this.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality((range as DimensionFieldRange).Dimensionality).Children;
                for (int i = 0; i < children.Count; i++)
                {
                    this.selectedRanges.Add(children[i]);
                    children[i].Selected = true;
                }
                range.SpannedSelection = true;
            }
            if (range is MemberRange)
            {
                mRange = range as MemberRange;
                mRange.SpannedSelection = true;
                mRange.SelectionMode = spanSelectionMode;

                // A member without cells has no position to span from, so it stays flagged as
                // spanned with nothing else selected.
                if (mRange.Cells.FirstCell == null)
                {
                    return;
                }
                // Rectangles use X for the column and Y for the row, so Top is passed as the row
                // and Left as the column.
                Rectangle rect = mRange.Cells.FirstCell.GetRectangle();
                PanelRange pRange = this.FindPanelRangeFromPosition(rect.Top, rect.Left);
                // Value-panel anchors from the panel's body; a panel without a parent yields an
                // empty list, and then no value cells are selected.
                ArrayList panels = FindValuePanelsByPanel(pRange.Panel);

                bool verticalLayout = pRange.Direction == LayoutDirection.vertical;
                IMatrixRange currentRange = null;

                System.Collections.IDictionaryEnumerator it = mRange.Cells.GetEnumerator();
                while (it.MoveNext())
                {
                    rect = ((ICell)it.Value).GetRectangle();

                    // The four modes that include values select every ValueRange lying in line
                    // with the member cell beyond the panel.
                    if (spanSelectionMode == RangeSelectionMode.MembersAndSpannedValues ||
                        spanSelectionMode == RangeSelectionMode.MembersSpannedMembersAndValues ||
                        spanSelectionMode == RangeSelectionMode.SpannedValuesOnly ||
                        spanSelectionMode == RangeSelectionMode.SpannedMembersSpannedValues)
                    {
                        for (int j = 0; j < panels.Count; j++)
                        {
                            if (verticalLayout)
                            {
                                // Vertical panels scan the member cell's rows from the first
                                // column after the panel to the last column header: a panel at X 0
                                // with width 3 and a cell on rows 5 to 6 scans rows 5 and 6 from
                                // column 3 on.
                                int startCol = pRange.Panel.Location.X + pRange.Panel.Width;
                                for (int row = rect.Top; row < rect.Bottom; row++)
                                {
                                    for (int col = startCol; col < ColumnHeaders.Count; col++)
                                    {
                                        currentRange = this[row, col];
                                        if (currentRange is ValueRange)
                                        {
                                            currentRange.Selected = true;
                                            selectedRanges.Add(currentRange);
                                        }
                                    }
                                }
                            }
                            else //horiz
                            {
                                // Horizontal panels scan the member cell's columns from the first
                                // row below the panel to the last row header.
                                int startRow = pRange.Panel.Location.Y + pRange.Panel.Height;
                                for (int col = rect.Left; col < rect.Right; col++)
                                {
                                    for (int row = startRow; row < RowHeaders.Count; row++)
                                    {
                                        currentRange = this[row, col];
                                        if (currentRange is ValueRange)
                                        {
                                            currentRange.Selected = true;
                                            selectedRanges.Add(currentRange);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The four modes that include spanned members record the positions from the
                    // member cell to the far edge of the panel.
                    if (spanSelectionMode == RangeSelectionMode.MembersAndSpannedMember ||
                        spanSelectionMode == RangeSelectionMode.MembersSpannedMembersAndValues ||
                        spanSelectionMode == RangeSelectionMode.SpannedMembersSpannedValues ||
                        spanSelectionMode == RangeSelectionMode.SpannedMembersOnly)
                    {
                        if (mRange.Direction == LayoutDirection.vertical)
                        {
                            // The width pRange.Width - rect.Left puts the right edge at
                            // pRange.Width: a cell at column 1 in a panel 4 wide covers columns 1
                            // to 3.
                            this.SpanSelectionForRangeRectangle(new Rectangle(rect.Left, rect.Top, pRange.Width - rect.Left, rect.Height));
                        }
                        else if (mRange.Direction == LayoutDirection.horizontal)
                        {
                            // Horizontal members run down from the cell to row pRange.Height,
                            // mirroring the vertical case.
                            this.SpanSelectionForRangeRectangle(new Rectangle(rect.Left, rect.Top, rect.Width, pRange.Height - rect.Top));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Records every position inside the rectangle as a "row_col" key, with Right and Bottom
        /// exclusive: a rectangle at X 1, Y 5, width 3, height 1 adds "5_1", "5_2" and "5_3". Keys
        /// already present are left as they are.
        /// </summary>
        public void SpanSelectionForRangeRectangle(Rectangle spannedRect)
        {
            string tmpKey = string.Empty;
            for (int k = spannedRect.Left; k < spannedRect.Right; k++)
            {
                for (int j = spannedRect.Top; j < spannedRect.Bottom; j++)
                {
                    tmpKey = j.ToString() + "_" + k.ToString();
                    if (!selectedSpannedRangeSizes.ContainsKey(tmpKey))
                    {
                        selectedSpannedRangeSizes.Add(tmpKey, null);
                    }
                }
            }
        }

        public ArrayList FindValuePanelsByPanel(ReportPanel panel)
        {


            ArrayList valuePanels = new ArrayList();
            // A panel without a parent yields an empty list; a parent that is not a ReportBody
            // makes the cast null and the loop throws.
            if (panel.Parent != null)
            {
                ReportValuesSection tValueSection = null;
                for (int i = 0; i < (panel.Parent as ReportBody).ValueSectionsTemplates.Count; i++)
                {
                    tValueSection = (panel.Parent as ReportBody).ValueSectionsTemplates[i] as ReportValuesSection;
                    // Each template adds two entries, vertical anchor first, and an anchor that is
                    // not a ReportPanel is added as null.
                    valuePanels.Add(tValueSection.VerticalAnchor as ReportPanel);
                    valuePanels.Add(tValueSection.HorizontalAnchor as ReportPanel);
                }
            }
            return valuePanels;
        }
        public void SelectRange(IMatrixRange range, bool accumulate)
        {
            // A null range empties the list but does not clear Selected on the ranges that were in
            // it.
            if (range == null)
            {
                selectedRanges.Clear();
                return;
            }
            if (selectedRanges != null)
            {
                // Without accumulate the previous selection is switched off and cleared before the
                // new range is added.
                if (!accumulate)
                {
                    for (int i = 0; i < selectedRanges.Count; i++)
                    {
                        (selectedRanges[i] as IMatrixRange).Selected = false;
                    }
                    selectedRanges.Clear();
                }
            }
            range.Selected = true;
            // Contains guards only the given range; if it is already listed, its children are not
            // added again either.
            if (!selectedRanges.Contains(range))
            {
                // A dimension field adds every member of its dimension's slicer range to the list;
                // only the list is extended, and the members' Selected flags are left as they
                // were.
                if (range is DimensionFieldRange)
                {
                    if (!accumulate)
                    {
                        selectedRanges.Clear();
                    }
                    ArrayList children = slicerRangesCollection.FindSlicerRangeByDimensionality((range as DimensionFieldRange).Dimensionality).Children.List;
                    for (int i = 0; i < children.Count; i++)
                    {
                        selectedRanges.Add(children[i]);
                    }
                }
                else if (range is FieldRange)
                {
                    LevelRange lRange = FindLevelRangeFromKey((range as FieldRange).Key);
                    if (lRange != null)
                    {
                        for (int i = 0; i < lRange.DimensionRange.SlicerRanges[0].Children.Count; i++)
                        {
                            if ((lRange.DimensionRange.SlicerRanges[0].Children[i] as MemberRange).LevelRange.Key.Equals(lRange.Key))
                            {
                                lRange.DimensionRange.SlicerRanges[0].Children[i].Selected = true;
                                selectedRanges.Add(lRange.DimensionRange.SlicerRanges[0].Children[i]);
                            }
                        }
                    }
                }
                // The range itself is listed after any members it brought in.
                selectedRanges.Add(range);
            }
        }

        public void HighlightRangeAtPoint(int row, int col, bool accumulate)
        {
            // Raw lookup without following pointers; a position holding no IMatrixRange gives
            // null, and HighlightRange then does nothing.
            HighlightRange((matrixTable[row.ToString() + "_" + col.ToString()] as IMatrixRange), accumulate);
        }

        public void SelectRangeAtPoint(int row, int col, bool accumulate)
        {
            // Same raw lookup as HighlightRangeAtPoint, passed to SelectRange, where null clears
            // the list.
            SelectRange((matrixTable[row.ToString() + "_" + col.ToString()] as IMatrixRange), accumulate);
        }

        // This method returns the first Vertical Field Ranger of the Vertical Panel (row vs columns)
        // Fields Controls the appearance of sizes, index them in a different hashtable for performance access
        public FieldRange FindVerticalFieldRangeByColumn(int col)
        {
            // Needs a vertical panel range; without one the GetRectangle call throws.
            PanelRange vRange = FindPanelRangeByDirection(LayoutDirection.vertical);
            Rectangle panelRect = vRange.GetRectangle();
            FieldRange fRange = null;
            ReportRow row = null;
            // Only columns inside the panel are searched; Right is exclusive, hence Right - 1. A
            // column outside the panel returns null.
            if (panelRect.Left <= col && panelRect.Right - 1 >= col)
            {
                for (int i = 0; i < vRange.HeaderRows.Count; i++)
                {
                    row = vRange.HeaderRows[i];
                    for (int j = 0; j < row.Count; j++)
                    {
                        fRange = row[j];
                        // The first field in header-row order whose Position equals the column
                        // wins.
                        if (fRange.Position == col)
                            return fRange;
                    }
                }
            }
            return fRange;
        }

        /// <summary>
        /// Returns a <see cref="MatrixRangeCollection" /> containing all the <see cref="LanveRel.GridServices.FieldRange" />s available in 
        /// the current layout.
        /// </summary>
        /// <returns>A <see cref="MatrixRangeCollection" /> of live <see cref="LanveRel.GridServices.FieldRange" />s</returns>
        public MatrixRangeCollection GetAllFieldRanges()
        {
            // Builds a new collection on each call by walking every panel, then its header rows,
            // then each row's fields in order; the FieldRange objects themselves are live, so
            // changes to them affect the layout.
            PanelRange pRange = null;
            FieldRange fRange = null;
            ReportRow row = null;
            MatrixRangeCollection fields = new MatrixRangeCollection();
            for (int i = 0; i < panelRangesCollection.Count; i++)
            {
                pRange = panelRangesCollection[i] as PanelRange;
                for (int j = 0; j < pRange.HeaderRows.Count; j++)
                {
                    row = pRange.HeaderRows[j];
                    for (int k = 0; k < row.Count; k++)
                    {
                        fRange = row[k];
                        fields.Add(fRange);

                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// Same walk as GetAllFieldRanges, keeping only fields whose AutoSize is false; it matches
        /// ModifiedFields but returns a MatrixRangeCollection.
        /// </summary>
        public MatrixRangeCollection GetAllCustomSizedFieldRanges()
        {
            PanelRange pRange = null;
            FieldRange fRange = null;
            ReportRow row = null;
            MatrixRangeCollection fields = new MatrixRangeCollection();
            for (int i = 0; i < panelRangesCollection.Count; i++)
            {
                pRange = panelRangesCollection[i] as PanelRange;
                for (int j = 0; j < pRange.HeaderRows.Count; j++)
                {
                    row = pRange.HeaderRows[j];
                    for (int k = 0; k < row.Count; k++)
                    {
                        fRange = row[k];
                        if (!fRange.AutoSize)
                        {
                            fields.Add(fRange);
                        }
                    }
                }
            }
            return fields;
        }
        /// <summary>
        /// Filters the list by type and by the current Selected flag, so members turned off
        /// elsewhere without leaving the list are not returned.
        /// </summary>
        public MatrixRangeCollection GetSelectedMemberRanges()
        {
            MatrixRangeCollection members = new MatrixRangeCollection();


            for (int i = 0; i < selectedRanges.Count; i++)
            {
                if (selectedRanges[i] is MemberRange && (selectedRanges[i] as MemberRange).Selected)
                {
                    members.Add(selectedRanges[i] as MemberRange);
                }
            }
            return members;
        }
        /// <summary>
        /// Adds one more condition to GetSelectedMemberRanges: the member must also be flagged as
        /// spanned.
        /// </summary>
        public MatrixRangeCollection GetSpannedSelectedMemberRanges()
        {
            MatrixRangeCollection members = new MatrixRangeCollection();

            for (int i = 0; i < selectedRanges.Count; i++)
            {
                if (selectedRanges[i] is MemberRange && (selectedRanges[i] as MemberRange).SpannedSelection && (selectedRanges[i] as MemberRange).Selected)
                {
                    members.Add(selectedRanges[i] as MemberRange);
                }
            }
            return members;
        }

        public MatrixRangeCollection SelectedColumnTuple
        {
            get { return selectedColumnTuple; }
            set { selectedColumnTuple = value; }
        }

        /// <summary>
        /// Sorting descriptions held for callers; created empty with the matrix.
        /// </summary>
        public SortingInformationCollection SortingInfoCollection
        {
            get { return sortingInfoCollection; }
            set { sortingInfoCollection = value; }
        }
        protected SortingInformationCollection sortingInfoCollection = new SortingInformationCollection();

        public bool ApplyNumericRowSorting
        {
            get { return applyNumericRowSorting; }
            set { applyNumericRowSorting = value; }
        }
    
        /// <summary>
        /// Uses the top-left corner of the cell's rectangle as the starting point.
        /// </summary>
        public LanveRel.GridServices.Matrix.ICell GetAdjacentCell(LanveRel.GridServices.Matrix.ICell cell, AdjacentRange direction) 
        {
            return GetAdjacentCell(cell.GetRectangle().Location, direction);
        }
        public LanveRel.GridServices.Matrix.ICell GetAdjacentCell(Point point, AdjacentRange direction)
        {
            // Steps one position in the given direction, clamped to the grid: Bottom from row 9
            // with RowCount 10 stays on row 9, and Top or Left from 0 stays at 0.
            int x = point.X;
            int y = point.Y;
            if (direction == AdjacentRange.Top)
            {
                if (y > 0)
                {
                    y = y - 1;
                }
            }
            else if (direction == AdjacentRange.Left)
            {
                if (x > 0)
                {
                    x = x - 1;
                }
            }
            else if (direction == AdjacentRange.Bottom)
            {
                if (y < (rowCount - 1))
                {
                    y = y + 1;
                }
            }
            else if (direction == AdjacentRange.Right)
            {
                if (x < (colCount - 1))
                {
                    x = x + 1;
                }
            }
            // If the stepped position is covered by a pointer, the coordinates move to the
            // pointer's target: stepping down from (X 2, Y 5) onto a pointer to row 4, column 2
            // continues at row 4.
            RangePointer pointer = FindRangePointerFromPosition(y, x);
            IMatrixRange range = null;
            if (!pointer.Equals(RangePointer.EmptyRangePointer))
            {
                y = pointer.Row;
                x = pointer.Col;
            }
            range = report.Matrix.FindRangeFromPosition(y, x);
            // Moving left or up from the first column or row returns null instead of the current
            // range, because the clamp left the position unchanged.
            if (direction == AdjacentRange.Left)
            {
                if (point.X == 0) return null;
            }
            else if (direction == AdjacentRange.Top)
            {
                if (point.Y == 0) return null;
            }

            // Field ranges are never treated as neighbours.
            if (range is FieldRange) return null;

            if (range != null)
            {
                LanveRel.GridServices.Matrix.ICell cell = null;
                // Vertical ranges key their cells by row and horizontal ones by column; a range
                // with any other direction gives null.
                if (range.Direction == LayoutDirection.vertical)
                {
                    cell = range.Cells[y];
                }
                else if (range.Direction == LayoutDirection.horizontal)
                {
                    cell = range.Cells[x];
                }
                return cell;
            }
            return null;
        }
        public IMatrixRange GetAdjacentRange(Point point, AdjacentRange direction)
        {
            // Same clamped one-step move as GetAdjacentCell, but the lookup is raw, pointers are
            // not followed, and at an edge the range at the starting position itself comes back:
            // Right from the last column returns the range at the point.
            int x = point.X;
            int y = point.Y;
            if (direction == AdjacentRange.Top)
            {
                if (y > 0)
                {
                    y = y - 1;
                }
            }
            else if (direction == AdjacentRange.Left)
            {
                if (x > 0)
                {
                    x = x - 1;
                }
            }
            else if (direction == AdjacentRange.Bottom)
            {
                if (y < (rowCount - 1))
                {
                    y = y + 1;
                }
            }
            else if (direction == AdjacentRange.Right)
            {
                if (x < (colCount - 1))
                {
                    x = x + 1;
                }
            }
            string key = y.ToString() + "_" + x.ToString();
            IMatrixRange range = matrixTable[key] as IMatrixRange;
            return range;
        }

        /// <summary>
        /// Rebuilds the layout ranges from the report's panels and sections, like RefreshRanges,
        /// and is used by this class's callers after merges. It clears the grid, header overrides
        /// and slicers on attached grids, then recreates field rows, dimension, level and slicer
        /// ranges per section.
        /// </summary>
        public void RefreshRangesAfterMerge() 
        {
            // Clears panel ranges, then the grid and cell bindings, then header overrides, so no
            // stale position or size survives into the rebuild.
            this.panelRangesCollection.Clear();
            this.CleanMatrixView();
            this.ClearModifiedHeaders();
            matrixIterator = null;
            PanelRange pRange;
            MatrixRangeCollection containersDims = new MatrixRangeCollection();
            for (int j = 0; j < this.report.AttachedDataGrids.Count; j++)
            {
                // Slicers are removed from every attached grid before they are added again below,
                // so repeated refreshes do not stack them.
                this.report.AttachedDataGrids[j].ClearSlicers();
            }
            for (int h = 0; h < report.Layout.Body.Panels.Count; h++)
            {
                ReportPanel panel = report.Layout.Body.Panels[h] as ReportPanel;
                // Panel ranges are keyed by panel name; a name met twice reuses the first range.
                if (!panelRangesCollection.ContainsKey(panel.Name))
                {
                    pRange = new PanelRange(panel.Name, panel.Name, panel);
                    pRange.DefaultStyle = report.Styles["PANELRANGE_DEFAULT_STYLE"];
                    pRange.HighlightStyle = report.Styles["PANELRANGE_HIGHLIGHT_STYLE"];
                    panelRangesCollection.Add(pRange);
                }

                else 
                {
                    pRange = panelRangesCollection[panel.Name] as PanelRange;
                }
                // An empty visible panel is placed as one range at its location, with its row and
                // column sized to the panel's empty height and width and left to auto-size.
                if (pRange.IsEmpty && panel.Visible)
                {
                    this[panel.Location.Y, panel.Location.X] = pRange;
                    this.RowHeaders[panel.Location.Y].Size = panel.EmptyHeight;
                    this.ColumnHeaders[panel.Location.X].Size = panel.EmptyWidth;
                    //This is just for serialization purposes
                    this.RowHeaders[panel.Location.Y].MaxRange = pRange;
                    this.ColumnHeaders[panel.Location.X].MaxRange = pRange;

                    this.RowHeaders[panel.Location.Y].AutoSize = true;
                    this.ColumnHeaders[panel.Location.X].AutoSize = true;
                }

                
                ReportRow dimensionRow = null;
                ReportRow levelRow = null;
                if (panel.Sections.Count > 0)
                {
                    for (int n = 0; n < panel.Sections.Count; n++)
                    {
                        ReportSection section = panel.Sections[n];
                        // Header rows are rebuilt for each section: the dimension row first, then
                        // the level row, and the same two rows are appended to the panel range in
                        // that order later.
                        section.HeaderRows.Clear();
                        dimensionRow = new ReportRow("DIMENSION_ROW");
                        levelRow = new ReportRow("LEVEL_ROW");
                        section.HeaderRows.Add(dimensionRow);
                        section.HeaderRows.Add(levelRow);
                        DimensionRange dimRange = null;
                        for (int m = 0; m < section.Slicers.Count; m++)
                        {
                            ISlicer s = section.Slicers[m];
                            // Slicers of the first panel go to the column axis of every attached
                            // grid and those of any later panel to the row axis.
                            if (h == 0)
                            {
                                for (int z = 0; z < this.report.AttachedDataGrids.Count; z++)
                                {
                                    this.report.AttachedDataGrids[z].GetAxis((int)AxisIndex.Column).Slicers.Add(s);
                                }
                            }
                            else
                            {
                                for (int z = 0; z < this.report.AttachedDataGrids.Count; z++)
                                {
                                    this.report.AttachedDataGrids[z].GetAxis((int)AxisIndex.Row).Slicers.Add(s);
                                }   
                            }
                            if (s.Caption == null)
                            {
                                s.Caption = "DEFAULT";
                            }
                            LevelReadOnlyCollection levels = null;
                            IDimension dim = s.Dimensionality;
                            dimRange = (DimensionRange)dimensionRangesCollection[s.Dimensionality.UniqueName];

                            // A one-slicer query section gives the levels currently shown, with
                            // drilled members from expandableMemberRangeCollections taken into
                            // account when there are any.
                            QuerySection qSection = new QuerySection(); //DCR - UnexpandedTotal
                            qSection.Slicers.Add(s);
                            MemberRangeCollection memberRanges = expandableMemberRangeCollections[s.Dimensionality.UniqueName] as MemberRangeCollection;
                            if (memberRanges != null && memberRanges.Count > 0)
                            {
                                qSection.MembersToDrill = memberRanges;
                            }
                            levels = qSection.GetLevels();
                            bool found = false;
                            DimensionFieldRange dField = null;
                            // The first level creates one DimensionFieldRange for the whole
                            // dimension; each level then gets a FieldRange whose parent is that
                            // dimension field.
                            for (int j = 0; j < dim.Levels.Count; j++)
                            {
                                string levelUN = dim.Levels[j].UniqueName;
                                if (!found)
                                {
                                    Set set = this.Report.FindSetByDimensionality(dim);
                                    FieldRange fr = dField = new DimensionFieldRange(dim, set.Caption, dim.UniqueName);
                                    dField.Direction = section.Direction;
                                    found = true;
                                    dimensionRow.Add(dField);
                                    dimensionRow.Visible = true;
                                    dField.DefaultStyle = report.Styles["FIELDRANGE_DEFAULT_STYLE"];
                                    dField.HighlightStyle = report.Styles["FIELDRANGE_HIGHLIGHT_STYLE"];
                                    dField.SelectionStyle = report.Styles["FIELDRANGE_SELECT_STYLE"];
                                    dField.Type = FieldRangeType.slicer;
                                    dField.SpanDefaultStyle = report.Styles["FIELDRANGESPAN_DEFAULT_STYLE"];
                                    dField.SpanHighlightStyle = report.Styles["FIELDRANGESPAN_HIGHLIGHT_STYLE"];
                                    dimensionRow.Visible = true;

                                }
                                FieldRange field = new FieldRange(dim.Caption, dim.Levels[j].UniqueName, dField);
                              
                                levelRow.Add(field);
                                field.DefaultStyle = report.Styles["FIELDRANGE_DEFAULT_STYLE"];
                                field.HighlightStyle = report.Styles["FIELDRANGE_HIGHLIGHT_STYLE"];
                                field.SelectionStyle = report.Styles["FIELDRANGE_SELECT_STYLE"];
                                field.SpanDefaultStyle = report.Styles["FIELDRANGESPAN_DEFAULT_STYLE"];
                                field.SpanHighlightStyle = report.Styles["FIELDRANGESPAN_HIGHLIGHT_STYLE"];
                                field.Type = FieldRangeType.level;
                                field.Direction = section.Direction;

                                // A level not among the shown levels keeps its field but hides it.
                                if (levels[levelUN] == null)
                                {
                                    field.Visible = false;
                                }
                                else
                                {
                                    levelRow.Visible = true;
                                }
                                if (levelRow.Count > 1)
                                {
                                    levelRow.Visible = true;
                                    dimensionRow.Visible = false;
                                }
                                else 
                                {
                                    levelRow.Visible = false;
                                }
                                if (dimRange.MultipleFieldsPerDimension)
                                {
                                    dimensionRow.Visible = false;
                                    levelRow.Visible = true;
                                }
                                else
                                {
                                    dimensionRow.Visible = true;
                                    levelRow.Visible = false;
                                    field.Visible = false;
                                }
                                levelRow.Visible = true;

                            }
                            // After all levels are added, MultipleFieldsPerDimension decides
                            // whether the level row or the single dimension row is shown, and that
                            // row's positions are recalculated.
                            if (dimRange.MultipleFieldsPerDimension)
                            {
                                dimensionRow.Visible = false;
                                levelRow.Visible = true;
                                levelRow.ReCalculatePositions();
                            }
                            else
                            {
                                dimensionRow.Visible = true;
                                levelRow.Visible = false;
                                dimensionRow.ReCalculatePositions();
                            }
                            // A dimension met for the first time gets a DimensionRange attached to
                            // the panel range and registered in the collection.
                            if (dimRange == null)
                            {
                                dimRange = new DimensionRange(dim.Caption, dim.UniqueName, dim, pRange);
                                dimRange.DefaultStyle = report.Styles["DIMENSIONRANGE_DEFAULT_STYLE"];
                                dimRange.HighlightStyle = report.Styles["DIMENSIONRANGE_HIGHLIGHT_STYLE"];
                                dimRange.Direction = section.Direction;
                                dimensionRangesCollection.Add(dimRange);
                                if (!pRange.Children.ContainsKey(dimRange.Key))
                                {
                                    pRange.Children.Add(dimRange);
                                }
                            }
                            if (dimRange.MultipleFieldsPerDimension) 
                            {
                                dimensionRow.Visible = false;
                                levelRow.Visible = true;
                                levelRow.ReCalculatePositions();
                            }
                            else
                            {
                                dimensionRow.Visible = true;
                                levelRow.Visible = false; 
                                dimensionRow.ReCalculatePositions();
                            }

                            // Hiding the level row also hides each field in it, so no single field
                            // stays visible inside a hidden row.
                            if (!levelRow.Visible)
                            {
                                for (int j = 0; j < levelRow.Count; j++)
                                {
                                    levelRow[j].Visible = false;
                                }
                            }
                            // containersDims collects every dimension seen in this pass and
                            // replaces dimensionRangesCollection at the end.
                            if (!(containersDims.ContainsKey(dimRange.Key)))
                            {
                                containersDims.Add(dimRange);
                            }
                            if (!pRange.Children.ContainsKey(dimRange.Key))
                            {
                                pRange.Children.Add(dimRange);
                            }
                            // Missing level ranges are created; existing ones are rebound to the
                            // new level-row field with the same level unique name.
                            for (int j = 0; j < s.Dimensionality.Levels.Count; j++)
                            {
                                ILevel iLevel = s.Dimensionality.Levels[j];
                                LevelRange lRange = null;
                                if (!dimRange.Children.ContainsKey(iLevel.UniqueName))
                                {
                                    lRange = new LevelRange(iLevel, dimRange, report);
                                    lRange.DefaultStyle = report.Styles["LEVELRANGE_DEFAULT_STYLE"];
                                    lRange.HighlightStyle = report.Styles["LEVELRANGE_HIGHLIGHT_STYLE"];
                                    lRange.Direction = section.Direction;
                                    dimRange.AddLevel(lRange);
                                }
                                else
                                {
                                    (dimRange.Children[iLevel.UniqueName] as LevelRange).FieldRange = levelRow[iLevel.UniqueName];
                                }
                            }
                            // A slicer without a slicer range gets one: a CustomSlicerRange when
                            // the query section holds more than one slicer, otherwise a plain
                            // SlicerRange.
                            if (!this.slicerRangesCollection.Contains(s.UniqueID))
                            {
                                if (s != null)
                                {
                                    if (qSection.Slicers.Count > 1)
                                    {
                                        CustomSlicerRange customSlicer = new CustomSlicerRange(qSection, s, dimRange, report, section.Direction);
                                        customSlicer.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
                                        customSlicer.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
                                        customSlicer.Direction = section.Direction;

                                        if (section.Direction == LayoutDirection.vertical)
                                        {
                                            // A vertical custom slicer is as wide as the number of
                                            // shown levels, and the dimension range widens to
                                            // match but never narrows: 3 levels in a dimension 2
                                            // wide make both 3 wide.
                                            customSlicer.Width = levels.Count;
                                            if (customSlicer.Width > dimRange.Width)
                                            {
                                                dimRange.Width = customSlicer.Width;
                                            }
                                        }
                                        else
                                        {
                                            customSlicer.Height = levels.Count;
                                            if (customSlicer.Height > dimRange.Height)
                                            {
                                                dimRange.Height = customSlicer.Height;
                                            }
                                        }
                                        this.slicerRangesCollection.Add(customSlicer);
                                        // Sub-ranges of a custom slicer are registered in the
                                        // matrix and in the dimension unless their key is already
                                        // known.
                                        for (int k = 0; k < customSlicer.AvailableSlicerRanges.Count; k++)
                                        {
                                            if (!this.slicerRangesCollection.Contains(customSlicer.AvailableSlicerRanges[k].Key))
                                            {
                                                this.slicerRangesCollection.Add(customSlicer.AvailableSlicerRanges[k]);
                                                dimRange.SlicerRanges.Add(customSlicer.AvailableSlicerRanges[k]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        SlicerRange slicerRange = new SlicerRange(s, dimRange);
                                        slicerRange.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
                                        slicerRange.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
                                        slicerRange.Direction = section.Direction;
                                        this.slicerRangesCollection.Add(slicerRange);
                                        dimRange.SlicerRanges.Add(slicerRange);
                                    }
                                }
                            }
                            else
                            {
                                // A slicer already known reuses its range, or the custom range
                                // that owns it; its cells are cleared and its size reset: the
                                // level count when the dimension shows several fields, otherwise
                                // 1.
                                SlicerRange sRange = this.slicerRangesCollection[s.UniqueID];
                                if (sRange.ParentSlicerRange is CustomSlicerRange)
                                {
                                    sRange = sRange.ParentSlicerRange;
                                }
                                sRange.ClearCells(true);
                                if (levels == null)
                                {
                                    levels = s.GetLevels();
                                }
                                if (section.Direction == LayoutDirection.vertical)
                                {
                                    if (sRange.DimensionRange.MultipleFieldsPerDimension)
                                    {
                                        sRange.Width = levels.Count;
                                    }
                                    else
                                    {
                                        sRange.Width = 1;
                                    }
                                    if (sRange.Width > dimRange.Width)
                                    {
                                        dimRange.Width = sRange.Width;
                                    }
                                }
                                else
                                {
                                    if (sRange.DimensionRange.MultipleFieldsPerDimension)
                                    {
                                        sRange.Height = levels.Count;
                                    }
                                    else
                                    {
                                        sRange.Height = 1;
                                    }

                                    if (sRange.Height > dimRange.Height)
                                    {
                                        dimRange.Height = sRange.Height;
                                    }
                                }
                            }
                        }
                    }
                    // Only the last section's two rows are appended to the panel range.
                    pRange.HeaderRows.Add(dimensionRow);
                    pRange.HeaderRows.Add(levelRow);
                }
            }
            // Dimensions not met in any section are dropped here.
            dimensionRangesCollection = containersDims;
        }

        /// <summary>
        /// Rebuilds the layout ranges from the report's panels and sections. It differs from
        /// RefreshRangesAfterMerge in taking the dimension caption as the slicer caption default,
        /// looking up each dimension range only when present, sizing new plain slicer ranges, and
        /// linking each slicer range to its dimension at the end.
        /// </summary>
        public void RefreshRanges()
        {
            this.panelRangesCollection.Clear();
            this.CleanMatrixView();
            this.ClearModifiedHeaders();
            matrixIterator = null;
            PanelRange pRange;
            MatrixRangeCollection containersDims = new MatrixRangeCollection();
            // Attached grids lose their slicers first, since each slicer is added back once per
            // refresh below.
            for (int j = 0; j < this.report.AttachedDataGrids.Count; j++)
            {
                this.report.AttachedDataGrids[j].ClearSlicers();
            }
            for (int h = 0; h < report.Layout.Body.Panels.Count; h++)
            {
                ReportPanel panel = report.Layout.Body.Panels[h] as ReportPanel;
                if (!panelRangesCollection.ContainsKey(panel.Name))
                {
                    pRange = new PanelRange(panel.Name, panel.Name, panel);
                    pRange.DefaultStyle = report.Styles["PANELRANGE_DEFAULT_STYLE"];
                    pRange.HighlightStyle = report.Styles["PANELRANGE_HIGHLIGHT_STYLE"];
                    panelRangesCollection.Add(pRange);
                }

                else
                {
                    pRange = panelRangesCollection[panel.Name] as PanelRange;
                }
                // An empty visible panel occupies its location as a single range sized to the
                // panel's empty height and width, with both headers left to auto-size.
                if (pRange.IsEmpty && panel.Visible)
                {
                    this[panel.Location.Y, panel.Location.X] = pRange;
                    this.RowHeaders[panel.Location.Y].Size = panel.EmptyHeight;
                    this.ColumnHeaders[panel.Location.X].Size = panel.EmptyWidth;
                    //This is just for serialization purposes
                    this.RowHeaders[panel.Location.Y].MaxRange = pRange;
                    this.ColumnHeaders[panel.Location.X].MaxRange = pRange;


                    this.RowHeaders[panel.Location.Y].AutoSize = true;
                    this.ColumnHeaders[panel.Location.X].AutoSize = true;
                }


                ReportRow dimensionRow = null;
                ReportRow levelRow = null;
                if (panel.Sections.Count > 0)
                {
                    for (int n = 0; n < panel.Sections.Count; n++)
                    {
                        ReportSection section = panel.Sections[n];
                        // The section's header rows are rebuilt as dimension row then level row;
                        // the same pair is added to the panel range once all sections are done.
                        section.HeaderRows.Clear();
                        dimensionRow = new ReportRow("DIMENSION_ROW");
                        levelRow = new ReportRow("LEVEL_ROW");
                        section.HeaderRows.Add(dimensionRow);
                        section.HeaderRows.Add(levelRow);
                        DimensionRange dimRange = null;
                        for (int m = 0; m < section.Slicers.Count; m++)
                        {
                            // Reset for each slicer so that a range from the previous slicer is
                            // never reused for another dimension.
                            dimRange = null;
                            ISlicer s = section.Slicers[m];
                            // The first panel feeds the column axis of every attached grid, the
                            // rest the row axis.
                            if (h == 0)
                            {
                                for (int z = 0; z < this.report.AttachedDataGrids.Count; z++)
                                {
                                    this.report.AttachedDataGrids[z].GetAxis((int)AxisIndex.Column).Slicers.Add(s);
                                }
                            }
                            else
                            {
                                for (int z = 0; z < this.report.AttachedDataGrids.Count; z++)
                                {
                                    this.report.AttachedDataGrids[z].GetAxis((int)AxisIndex.Row).Slicers.Add(s);
                                }
                            }
                            if (s.Caption == null)
                            {
                                // A slicer without a caption takes its dimension's caption.
                                s.Caption = s.Dimensionality.Caption;
                            }
                            LevelReadOnlyCollection levels = null;
                            IDimension dim = s.Dimensionality;
                            if (dimensionRangesCollection.ContainsKey(s.Dimensionality.UniqueName))
                            {
                                dimRange = (DimensionRange)dimensionRangesCollection[s.Dimensionality.UniqueName];
                            }
                            // The query section yields the levels to show, including those opened
                            // through members to drill.
                            QuerySection qSection = new QuerySection(); //DCR - UnexpandedTotal
                            qSection.Slicers.Add(s);
                            MemberRangeCollection memberRanges = expandableMemberRangeCollections[s.Dimensionality.UniqueName] as MemberRangeCollection;
                            if (memberRanges != null && memberRanges.Count > 0)
                            {
                                qSection.MembersToDrill = memberRanges;
                            }
                            levels = qSection.GetLevels();
                            bool found = false;
                            DimensionFieldRange dField = null;
                            // One DimensionFieldRange per slicer comes from the first level, then
                            // one FieldRange per level, parented to it.
                            for (int j = 0; j < dim.Levels.Count; j++)
                            {
                                string levelUN = dim.Levels[j].UniqueName;
                                if (!found)
                                {
                                    Set set = this.Report.FindSetByDimensionality(dim);
                                    FieldRange fr = dField = new DimensionFieldRange(dim, set.Caption, dim.UniqueName);
                                    dField.Direction = section.Direction;
                                    found = true;
                                    dimensionRow.Add(dField);
                                    dimensionRow.Visible = true;
                                    dField.DefaultStyle = report.Styles["FIELDRANGE_DEFAULT_STYLE"];
                                    dField.HighlightStyle = report.Styles["FIELDRANGE_HIGHLIGHT_STYLE"];
                                    dField.SelectionStyle = report.Styles["FIELDRANGE_SELECT_STYLE"];
                                    dField.Type = FieldRangeType.slicer;
                                    dField.SpanDefaultStyle = report.Styles["FIELDRANGESPAN_DEFAULT_STYLE"];
                                    dField.SpanHighlightStyle = report.Styles["FIELDRANGESPAN_HIGHLIGHT_STYLE"];
                                    dimensionRow.Visible = true;

                                }
                                FieldRange field = new FieldRange(dim.Caption, dim.Levels[j].UniqueName, dField);

                                levelRow.Add(field);
                                field.DefaultStyle = report.Styles["FIELDRANGE_DEFAULT_STYLE"];
                                field.HighlightStyle = report.Styles["FIELDRANGE_HIGHLIGHT_STYLE"];
                                field.SelectionStyle = report.Styles["FIELDRANGE_SELECT_STYLE"];
                                field.SpanDefaultStyle = report.Styles["FIELDRANGESPAN_DEFAULT_STYLE"];
                                field.SpanHighlightStyle = report.Styles["FIELDRANGESPAN_HIGHLIGHT_STYLE"];
                                field.Type = FieldRangeType.level;
                                field.Direction = section.Direction;

                                if (levels[levelUN] == null)
                                {
                                    field.Visible = false;
                                }
                                else
                                {
                                    levelRow.Visible = true;
                                }
                                // With more than one level field the level row shows instead of
                                // the dimension row; with one it stays hidden until the
                                // MultipleFieldsPerDimension check below.
                                if (levelRow.Count > 1)
                                {
                                    levelRow.Visible = true;
                                    dimensionRow.Visible = false;
                                    levelRow.ReCalculatePositions();
                                }
                                else
                                {
                                    levelRow.Visible = false;
                                }
                            }
                            // A dimension not yet known gets a DimensionRange attached to the
                            // current panel range and registered in the collection.
                            if (dimRange == null)
                            {
                                dimRange = new DimensionRange(dim.Caption, dim.UniqueName, dim, pRange);
                                dimRange.DefaultStyle = report.Styles["DIMENSIONRANGE_DEFAULT_STYLE"];
                                dimRange.HighlightStyle = report.Styles["DIMENSIONRANGE_HIGHLIGHT_STYLE"];
                                dimRange.Direction = section.Direction;
                                dimensionRangesCollection.Add(dimRange);
                                if (!pRange.Children.ContainsKey(dimRange.Key))
                                {
                                    pRange.Children.Add(dimRange);
                                }
                            }
                            // This check has the final say over which of the two header rows is
                            // visible.
                            if (dimRange.MultipleFieldsPerDimension)
                            {
                                dimensionRow.Visible = false;
                                levelRow.Visible = true;
                            }
                            else
                            {
                                dimensionRow.Visible = true;
                                levelRow.Visible = false;
                            }
                            if (!levelRow.Visible)
                            {
                                for (int j = 0; j < levelRow.Count; j++)
                                {
                                    levelRow[j].Visible = false; 
                                }
                            }
                            // Both rows recalculate positions after visibility is settled, so
                            // hidden fields do not take up positions.
                            levelRow.ReCalculatePositions();
                            dimensionRow.ReCalculatePositions();
                            if (!(containersDims.ContainsKey(dimRange.Key)))
                            {
                                containersDims.Add(dimRange);
                            }
                            if (!pRange.Children.ContainsKey(dimRange.Key))
                            {
                                pRange.Children.Add(dimRange);
                            }
                            // Level ranges are created once per level; later refreshes only rebind
                            // them to the new level-row fields.
                            for (int j = 0; j < s.Dimensionality.Levels.Count; j++)
                            {
                                ILevel iLevel = s.Dimensionality.Levels[j];
                                LevelRange lRange = null;
                                if (!dimRange.Children.ContainsKey(iLevel.UniqueName))
                                {
                                    lRange = new LevelRange(iLevel, dimRange, report);
                                    lRange.DefaultStyle = report.Styles["LEVELRANGE_DEFAULT_STYLE"];
                                    lRange.HighlightStyle = report.Styles["LEVELRANGE_HIGHLIGHT_STYLE"];
                                    lRange.Direction = section.Direction;
                                    dimRange.AddLevel(lRange);
                                }
                                else
                                {
                                    (dimRange.Children[iLevel.UniqueName] as LevelRange).FieldRange = levelRow[iLevel.UniqueName];
                                }
                            }
                            if (!this.slicerRangesCollection.Contains(s.UniqueID))
                            {
                                if (s != null)
                                {
                                    // More than one slicer in the query section gives a
                                    // CustomSlicerRange sized by the slicer's own level count on
                                    // the section's axis.
                                    if (qSection.Slicers.Count > 1)
                                    {
                                        levels = s.GetLevels();
                                        CustomSlicerRange customSlicer = new CustomSlicerRange(qSection, s, dimRange, report, section.Direction);
                                        customSlicer.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
                                        customSlicer.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
                                        customSlicer.Direction = section.Direction;

                                        if (section.Direction == LayoutDirection.vertical)
                                        {
                                            customSlicer.Width = levels.Count;
                                            if (customSlicer.Width > dimRange.Width)
                                            {
                                                dimRange.Width = customSlicer.Width;
                                            }
                                        }
                                        else 
                                        {
                                            customSlicer.Height = levels.Count;
                                            if (customSlicer.Height > dimRange.Height)
                                            {
                                                dimRange.Height = customSlicer.Height;
                                            }
                                        }
                                        this.slicerRangesCollection.Add(customSlicer);
                                        for (int k = 0; k < customSlicer.AvailableSlicerRanges.Count; k++)
                                        {
                                            if (!this.slicerRangesCollection.Contains(customSlicer.AvailableSlicerRanges[k].Key))
                                            {
                                                this.slicerRangesCollection.Add(customSlicer.AvailableSlicerRanges[k]);
                                                dimRange.SlicerRanges.Add(customSlicer.AvailableSlicerRanges[k]);
                                            }  
                                        }
                                    }
                                    else
                                    {
                                        SlicerRange slicerRange = new SlicerRange(s, dimRange);
                                        slicerRange.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
                                        slicerRange.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
                                        slicerRange.Direction = section.Direction;
                                        // A new plain slicer spans the level count when the
                                        // dimension shows several fields and 1 otherwise: vertical
                                        // with 4 levels and several fields gives width 4, and the
                                        // dimension widens to at least 4.
                                        levels = s.GetLevels();
                                        if (section.Direction == LayoutDirection.vertical)
                                        {
                                            if (slicerRange.DimensionRange.MultipleFieldsPerDimension)
                                            {
                                                slicerRange.Width = levels.Count;
                                            }
                                            else
                                            {
                                                slicerRange.Width = 1;
                                            }


                                            if (slicerRange.Width > dimRange.Width)
                                            {
                                                dimRange.Width = slicerRange.Width;
                                            }
                                        }
                                        else
                                        {
                                            if (slicerRange.DimensionRange.MultipleFieldsPerDimension)
                                            {
                                                slicerRange.Height = levels.Count;
                                            }
                                            else
                                            {
                                                slicerRange.Height = 1;
                                            }
                                            
                                            if (slicerRange.Height > dimRange.Height)
                                            {
                                                dimRange.Height = slicerRange.Height;
                                            }
                                        }
                                        this.slicerRangesCollection.Add(slicerRange);
                                        dimRange.SlicerRanges.Add(slicerRange);
                                    }
                                }
                            }
                            else
                            {
                                // For a known slicer the owning custom range, if any, is resized
                                // instead of the sub-range, after its cells are cleared.
                                SlicerRange sRange = this.slicerRangesCollection[s.UniqueID];
                                if (sRange.ParentSlicerRange is CustomSlicerRange)
                                {
                                    sRange = sRange.ParentSlicerRange;
                                }
                                sRange.ClearCells(true);
                                if (levels == null)
                                {
                                    levels = s.GetLevels();
                                }
                                if (section.Direction == LayoutDirection.vertical)
                                {
                                    if (sRange.DimensionRange.MultipleFieldsPerDimension)
                                    {
                                        sRange.Width = levels.Count;
                                    }
                                    else
                                    {
                                        sRange.Width = 1;
                                    }
                                    if (sRange.Width > dimRange.Width)
                                    {
                                        dimRange.Width = sRange.Width;
                                    }
                                }
                                else
                                {
                                    if (sRange.DimensionRange.MultipleFieldsPerDimension)
                                    {
                                        sRange.Height = levels.Count;
                                    }
                                    else
                                    {
                                        sRange.Height = 1;
                                    }

                                    if (sRange.Height > dimRange.Height)
                                    {
                                        dimRange.Height = sRange.Height;
                                    }
                                }
                            }

                            // Ensures the slicer range is listed under its dimension even when it
                            // already existed from an earlier refresh.
                            SlicerRange s1 = this.slicerRangesCollection[s.UniqueID];
                            if (dimRange != null)
                            {
                                if (s1 != null)
                                {
                                    if (!dimRange.SlicerRanges.Contains(s1))
                                    {
                                        dimRange.SlicerRanges.Add(s1);
                                    }
                                }
                            }
                            
                        }
                    }
                    pRange.HeaderRows.Add(dimensionRow);
                    pRange.HeaderRows.Add(levelRow);
                }
            }
            // The collection is replaced by the dimensions met in this pass.
            dimensionRangesCollection = containersDims;
        }
        internal void CleanMatrixView()
        {
            // Empties the position table, then detaches cells from every slicer and member range
            // and from every section's header rows; header sizes and the range objects themselves
            // remain.
            matrixTable.Clear();
            SlicerRange tmp = null;
            for (int i = 0; i < slicerRangesCollection.Count; i++)
            {
                tmp = slicerRangesCollection[i];
                tmp.Cells.Clear();
                // (-1, -1) marks the slicer range as not placed.
                tmp.StartingPoint = new Point(-1, -1);
                for (int j = 0; j < tmp.Children.Count; j++)
                {
                    (tmp.Children[j] as MemberRange).ClearCells(true);
                }
            }
            ReportPanel rPanel;
            ReportSection rSection;

            for (int i = 0; i < report.Layout.Body.Panels.Count; i++)
            {
                rPanel = report.Layout.Body.Panels[i] as ReportPanel;
                for (int j = 0; j < rPanel.Sections.Count; j++)
                {
                    rSection = rPanel.Sections[j];
                    rSection.HeaderRows.ClearCells();
                }
            }
        }

        public void AssignValueRangeOld(ValueRange range, int index)
        {
        }

        public RangePointer InsertRangePointer(int row, int col, int linkedRow, int linkedCol)
        {
            // Replaces anything at the position with a pointer to the anchored range: a range at
            // row 2, column 3 that is two rows tall gets InsertRangePointer(3, 3, 2, 3), and a
            // lookup at "3_3" then leads to the range.
            string key = row.ToString() + "_" + col.ToString();
            RangePointer pointer = RangePointer.EmptyRangePointer;
            if (matrixTable.ContainsKey(key))
            {
                matrixTable.Remove(key);
            }
            matrixTable[key] = pointer = new RangePointer(linkedRow, linkedCol);
            return pointer;
        }

        /// <summary>
        /// Same as the four-argument overload, with rangeSizeKey passed on to the pointer's
        /// constructor.
        /// </summary>
        public RangePointer InsertRangePointer(int row, int col, int linkedRow, int linkedCol, int rangeSizeKey)
        {
            string key = row.ToString() + "_" + col.ToString();
            RangePointer pointer = RangePointer.EmptyRangePointer;
            if (matrixTable.ContainsKey(key))
            {
                matrixTable.Remove(key);
            }
            matrixTable[key] = pointer = new RangePointer(linkedRow, linkedCol, rangeSizeKey);
            return pointer;
        }

        /// <summary>
        /// Key form: the caller supplies the "row_col" string for the covered position.
        /// </summary>
        public RangePointer InsertRangePointer(string key, int destRow, int destCol)
        {
            RangePointer pointer = RangePointer.EmptyRangePointer;
            if (matrixTable.ContainsKey(key))
            {
                matrixTable.Remove(key);
            }
            matrixTable[key] = pointer = new RangePointer(destRow, destCol);
            return pointer;
        }

        public RangePointer InsertRangePointer(string key, int linkedRow, int linkedCol, int rangeSizeKey)
        {
            RangePointer pointer = RangePointer.EmptyRangePointer;
            if (matrixTable.ContainsKey(key))
            {
                matrixTable.Remove(key);
            }
            matrixTable[key] = pointer = new RangePointer(linkedRow, linkedCol);
            return pointer;
        }

        public DimensionRange GetDimensionRange(IDimension d)
        {
            // Matches by reference, since == on an interface compares references; the first match
            // is returned, or null.
            foreach (DimensionRange dr in this.DimensionRanges)
            {
                if (dr.Dimensionality == d)
                {
                    return dr;
                }
            }
            return null;
        }

        public IDimension FindInnerVerticalDimension()
        {
            // The innermost vertical dimension is taken to be the last dimension range of the
            // vertical panel; a missing panel or an empty panel is reported through
            // ErrorReporting.Assert and gives null.
            PanelRange pRange = this.FindPanelRangeByDirection(LayoutDirection.vertical);
            if (pRange == null)
            {
                ErrorReporting.Assert(false, "ReportMatrix", "FindInnerVerticalDimension", "pRange == null");
                return null;
            }

            if (pRange.DimensionRanges.Count == 0)
            {
                ErrorReporting.Assert(false, "ReportMatrix", "FindInnerVerticalDimension", "pRange.DimensionRanges.Count == 0");
                return null;
            }
            IDimension dim = null;
            if (pRange.DimensionRanges.Count > 0)
            {
                dim = (pRange.DimensionRanges[pRange.DimensionRanges.Count - 1] as DimensionRange).Dimensionality;
            }
            return dim;
        }

        public DimensionRange FindDimensionRangeFromField(DimensionFieldRange fieldRange)
        {
            // Null in gives null out; otherwise the field's key is looked up as a dimension unique
            // name.
            if (fieldRange == null)
            {
                return null;
            }
            if (!dimensionRangesCollection.ContainsKey(fieldRange.Key))
            {
                return null;
            }
            return dimensionRangesCollection[fieldRange.Key] as DimensionRange;
        }

        public LevelRange FindLevelRangeField(FieldRange fieldRange)
        {
            return null;
        }

        public LevelRange FindLevelRangeFromKey(string key)
        {
            if (!dimensionRangesCollection.ContainsKey((key)))
            {
                return null;
            }

            DimensionRange dr = dimensionRangesCollection[key] as DimensionRange;
            return null;
        }
        public IDimension FindDimensionFromFieldRange(FieldRange fRange)
        {
            // Tries three sources in order: the field's own dimension, a dimension keyed by the
            // field's key, and a dimension keyed by the parent field's key, which covers level
            // fields created under a dimension field; null when none fits.
            IDimension dim = null;
            if (fRange is DimensionFieldRange)
            {
                dim = (fRange as DimensionFieldRange).Dimensionality;
            }
            else if(DimensionRanges.ContainsKey(fRange.Key))
            {
                dim = (DimensionRanges[fRange.Key] as DimensionRange).Dimensionality;
            }
            else if(fRange.ParentFieldRange != null && DimensionRanges.ContainsKey(fRange.ParentFieldRange.Key))
            {
                dim = (DimensionRanges[fRange.ParentFieldRange.Key] as DimensionRange).Dimensionality;
            }
            return dim;
        }
        public Point FindNearestRangePosition(int row, int col)
        {
            // Returns the position itself for a range, the pointer's target for a pointer, and
            // (-1, -1) when the key holds neither; the Point is (column, row).
            string key = row.ToString() + "_" + col.ToString();
            object obj = matrixTable[key];

            if (obj is IMatrixRange)
            {
                return new Point(col, row);
            }
            else if (obj is RangePointer)
            {
                RangePointer pointer = (RangePointer)obj;
                return new Point(pointer.Col, (obj as RangePointer).Row);
            }
            return new Point(-1, -1);
        }

        public RangePointer FindRangePointerFromPosition(int row, int col)
        {
            // EmptyRangePointer is the not-a-pointer result, so callers compare with Equals
            // against it.
            string key = row.ToString() + "_" + col.ToString();
            object obj = matrixTable[key];

            if (obj is RangePointer)
            {
                return (RangePointer)obj;
            }
            return RangePointer.EmptyRangePointer;
        }

        public RangePointer FindRangePointerFromPosition(string key)
        {
            // String-key form of the lookup above, with the same sentinel.
            object obj = matrixTable[key];

            if (obj is RangePointer)
            {
                return (RangePointer)obj;
            }
            return RangePointer.EmptyRangePointer;
        }

        /// <summary>
        /// Map of all interesting positions  
        /// </summary>
        public MatrixRangeCollection GetRangeTupleByRow(int row, RangeTypes types, IDimension startingDimension, IDimension endingDimension)
        {
            // Walks the given row inside the vertical panel from left to right, starting to
            // collect at the first member of startingDimension and stopping after the first member
            // of endingDimension: with A, B, C left to right, start B and end C give the B and C
            // members.
            IMatrixRange range = null;
            MatrixRangeCollection matrixRanges = new MatrixRangeCollection();
            bool found = false, finished = false;
            // A negative row or a missing start or end dimension gives an empty collection.
            if (row < 0 || startingDimension == null || endingDimension == null) 
            {
                return matrixRanges;
            }
            // Needs a vertical panel range; a rows outside the panel's rectangle gives an empty
            // collection.
            PanelRange vRange = this.FindPanelRangeByDirection(LayoutDirection.vertical);
            if (!vRange.IsEmpty)
            {
                Rectangle vRect = vRange.GetRectangle();
                if (row >= vRect.Top && row < vRect.Bottom)
                {
                    for (int i = vRect.Location.X; i < vRect.Right; i++)
                    {
                        if (finished)
                        {
                            break;
                        }
                        range = FindRangeFromPosition(row, i);
                        if (range != null)
                        {
                            // Each range found in this row is read as a MemberRange, so the walk
                            // expects member ranges only.
                            if ((range as MemberRange).SlicerRange.DimensionRange.Dimensionality.Equals(startingDimension))
                            {
                                found = true;
                            }
                            if (found)
                            {
                                // A range spanning several columns is returned once, since its key
                                // is checked before adding.
                                if (found && !matrixRanges.ContainsKey(range.Key))
                                {
                                    matrixRanges.Add(range);
                                }
                                if ((range as MemberRange).SlicerRange.DimensionRange.Dimensionality.Equals(endingDimension))
                                {
                                    finished = true;
                                }
                            }
                        }
                    }
                }
            }
            return matrixRanges;
        }

        /// <summary>
        /// Every distinct range on the row inside the vertical panel, left to right, with no
        /// dimension filter.
        /// </summary>
        public MatrixRangeCollection GetRangeTupleByRow(int row, RangeTypes types)
        {
            IMatrixRange range = null;
            MatrixRangeCollection matrixRanges = new MatrixRangeCollection();
            PanelRange vRange = this.FindPanelRangeByDirection(LayoutDirection.vertical);
            if (!vRange.IsEmpty)
            {
                Rectangle vRect = vRange.GetRectangle();
                if (row >= vRect.Top && row < vRect.Bottom)
                {
                    for (int i = vRect.Location.X; i < vRect.Right; i++)
                    {
                        range = FindRangeFromPosition(row, i);
                        if (range != null && !matrixRanges.ContainsKey(range.Key))
                        {
                            matrixRanges.Add(range);
                        }
                    }
                }
            }
            return matrixRanges;
        }
        /// <summary>
        /// Column counterpart of the bounded row walk: it goes down the column inside the
        /// horizontal panel starting one row below the panel's top, skips anything that is not a
        /// member, and collects from startingDimension through endingDimension.
        /// </summary>
        public MatrixRangeCollection GetRangeTupleByColumn(int column, RangeTypes types, IDimension startingDimension, IDimension endingDimension)
        {
            IMatrixRange range = null;
            MatrixRangeCollection matrixRanges = new MatrixRangeCollection();
            bool found = false, finished = false;
            PanelRange hRange = this.FindPanelRangeByDirection(LayoutDirection.horizontal);
            // Without a horizontal panel the result is empty.
            if (hRange == null)
            {
                return matrixRanges;
            }
            if (!hRange.IsEmpty)
            {
                Rectangle hRect = hRange.GetRectangle();
                if (column >= hRect.Left && column < hRect.Right)
                {
                    for (int i = hRect.Location.Y + 1; i < hRect.Bottom; i++)
                    {
                        if (finished)
                        {
                            break;
                        }
                        range = FindRangeFromPosition(i, column);
                        if (!(range is MemberRange))
                        {
                            continue;
                        }
                        if ((range as MemberRange).SlicerRange.DimensionRange.Dimensionality.Equals(startingDimension))
                        {
                            found = true;
                        }
                        if (found)
                        {
                            if (found && !matrixRanges.ContainsKey(range.Key))
                            {
                                matrixRanges.Add(range);
                            }
                            if ((range as MemberRange).SlicerRange.DimensionRange.Dimensionality.Equals(endingDimension))
                            {
                                finished = true;
                            }
                        }
                    }
                }
            }
            return matrixRanges;
        }

        /// <summary>
        /// Like the bounded column walk but without an end dimension: collecting continues to the
        /// bottom of the horizontal panel once startingDimension is met.
        /// </summary>
        public MatrixRangeCollection GetRangeTupleByColumn(int column, RangeTypes types, IDimension startingDimension)
        {
            IMatrixRange range = null;
            MatrixRangeCollection matrixRanges = new MatrixRangeCollection();
            bool found = false;
            PanelRange hRange = this.FindPanelRangeByDirection(LayoutDirection.horizontal);
            if (hRange == null)
            {
                return matrixRanges;
            }
            if (!hRange.IsEmpty)
            {
                Rectangle hRect = hRange.GetRectangle();
                if (column >= hRect.Left && column < hRect.Right)
                {
                    for (int i = hRect.Location.Y + 1; i < hRect.Bottom; i++)
                    {
                        range = FindRangeFromPosition(i, column);
                        if (!(range is MemberRange))
                        {
                            continue;
                        }
                        if ((range as MemberRange).SlicerRange.DimensionRange.Dimensionality.Equals(startingDimension))
                        {
                            found = true;
                        }
                        if (found && !matrixRanges.ContainsKey(range.Key))
                        {
                            matrixRanges.Add(range);
                        }
                    }
                }
            }
            return matrixRanges;
        }
        /// <summary>
        /// Every distinct non-null range in the column below the horizontal panel's first row, of
        /// any type.
        /// </summary>
        public MatrixRangeCollection GetRangeTupleByColumn(int column, RangeTypes types)
        {
            IMatrixRange range = null;
            MatrixRangeCollection matrixRanges = new MatrixRangeCollection();
            PanelRange hRange = this.FindPanelRangeByDirection(LayoutDirection.horizontal);
            if (hRange == null)
            {
                return matrixRanges;
            }
            if (!hRange.IsEmpty)
            {
                Rectangle hRect = hRange.GetRectangle();
                if (column >= hRect.Location.X && column < hRect.Right)
                {
                    for (int i = hRect.Location.Y + 1; i < hRect.Bottom; i++)
                    {
                        range = FindRangeFromPosition(i, column);
                        if (range != null)
                        {
                            if (!matrixRanges.ContainsKey(range.Key))
                            {
                                matrixRanges.Add(range);
                            }
                        }
                    }
                }
            }
            return matrixRanges;
        }
        public MatrixRangeCollection GetRangeTupleByPosition(string key)
        {
            // Splits a "row_col" key: "4_7" gives row 4 and column 7, and members are asked for; a
            // key without two integer parts throws.
            string[] splits = key.Split(new char[] { '_' });
            int row = int.Parse(splits[0]);
            int column = int.Parse(splits[1]);
            return GetRangeTupleByPosition(row, column, RangeTypes.Members);
        }
        public MatrixRangeCollection GetRangeTupleByPosition(int row, int column, RangeTypes types)
        {

            // Row members come first in the result, column members after them.
            MatrixRangeCollection cRanges = GetRangeTupleByColumn(column, types);
            MatrixRangeCollection rRanges = GetRangeTupleByRow(row, types);
            MatrixRangeCollection allRanges = new MatrixRangeCollection(cRanges.Count + rRanges.Count);
            for (int i = 0; i < rRanges.Count; i++)
            {
                allRanges.Add(rRanges[i]);
            }
            for (int i = 0; i < cRanges.Count; i++)
            {
                allRanges.Add(cRanges[i]);
            }
            return allRanges;
        }

        public Point GetFirstValueRangePositionFromRow(int row) 
        {
            bool isPointer = false;
            IMatrixRange valueRange = null;
            int colDest = 0;
            int rowDest = 0;

            // Scans the row across all column headers, following pointers, and returns (column,
            // row) of the first position that resolves to a ValueRange; the scanned position is
            // returned, not the pointer's target. With no hit it returns Point.Empty, which reads
            // the same as a hit at column 0, row 0.
            for (int i = 0; i < ColumnHeaders.Count; i++) 
            {
                colDest = i;
                rowDest = row;
                valueRange = this.FindRangeFromPosition(rowDest.ToString() + "_" + colDest.ToString(), out rowDest, out colDest, out isPointer);
                if (valueRange is ValueRange) 
                {
                    return new Point(i, row);
                }
            }
            return Point.Empty;
        }
        public ValueRange GetFirstValueRangeFromRow(int row)
        {
            bool isPointer = false;
            IMatrixRange valueRange = null;
            int colDest = 0;
            int rowDest = 0;

            // Same scan as GetFirstValueRangePositionFromRow, returning the range itself, or null
            // when the row has none.
            for (int i = 0; i < ColumnHeaders.Count; i++)
            {
                colDest = i;
                rowDest = row;
                valueRange = this.FindRangeFromPosition(rowDest.ToString() + "_" + colDest.ToString(), out rowDest, out colDest, out isPointer);
                if (valueRange is ValueRange)
                {
                    return valueRange as ValueRange;
                }
            }
            return null;
        }
        public Rectangle GetSpanningValuesRectangle(LayoutDirection direction, int index) 
        {
            ValueRange vRange = null;
            // A vertical direction takes the first value in column index and a horizontal one the
            // first value in row index; when none exists vRange is null and the next step throws.
            if (direction == LayoutDirection.vertical)
            {
                vRange = this.GetFirstValueRangeFromColumn(index);
            }
            else if (direction == LayoutDirection.horizontal)
            {
                vRange = this.GetFirstValueRangeFromRow(index);
            }
            Point destPoint = (vRange.Cells[0] as IFormattedCell).GetRectangle().Location;
            Rectangle spannedRect = GetSpanningValuesRectangle(direction, destPoint);
            return spannedRect;
        }

        public Rectangle GetSpanningValuesRectangle(LayoutDirection direction, Point position) 
        {
            Rectangle spannedRect = Rectangle.Empty;
            PanelRange vPRange = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange hPRange = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            if (direction == LayoutDirection.vertical)
            {
                // Vertical: a one-row strip across the horizontal panel, starting at its X and
                // running its width, on the given row.
                spannedRect = new Rectangle(hPRange.Panel.Location.X, position.Y, hPRange.Width, 1);
            }
            else if (direction == LayoutDirection.horizontal)
            {
                // Horizontal: a one-column strip below the vertical panel's first row: panel at Y
                // 0 with height 6 and position X 9 give (9, 1, 1, 5).
                spannedRect = new Rectangle(position.X, vPRange.Panel.Location.Y + 1, 1, vPRange.Height - 1);
            }
            return spannedRect;
        }
        public Rectangle[] GetSpanningRangesRectangle(MemberRange mRange, Point point, RangeSelectionMode spanSelectionMode) 
        {
            Rectangle spannedMemberRect = Rectangle.Empty;
            if (mRange.Direction == LayoutDirection.vertical)
            {
                // The member cell under the point is chosen by row for vertical members and by
                // column for horizontal ones.
                spannedMemberRect = mRange.Cells[point.Y].GetRectangle();
            }
            else if (mRange.Direction == LayoutDirection.horizontal)
            {
                spannedMemberRect = mRange.Cells[point.X].GetRectangle();
            }
            // Slot 0 holds the member area and slot 1 the value area; a slot the mode does not ask
            // for stays Rectangle.Empty.
            Rectangle[] spannedRects = new Rectangle[2];
            PanelRange pRange = this.FindPanelRangeFromPosition(spannedMemberRect.Top, spannedMemberRect.Left);
            ArrayList panels = FindValuePanelsByPanel(pRange.Panel);
            ReportPanel layoutPanel = null;

            bool verticalLayout = pRange.Direction == LayoutDirection.vertical;
            bool addCurrentMemberRange = false;
            bool addOppositeMemberRange = false;
            bool addCurrentValues = false;
            #region Spanning Assignments
            if (spanSelectionMode == RangeSelectionMode.MembersAndSpannedValues)
            {
                addCurrentValues = true;
                addCurrentMemberRange = true;
            }
            else if (spanSelectionMode == RangeSelectionMode.MembersSpannedMembersAndValues)
            {
                addOppositeMemberRange = true;
            }
            else if (spanSelectionMode == RangeSelectionMode.SpannedValuesOnly)
            {
                addCurrentValues = true;
            }
            else if (spanSelectionMode == RangeSelectionMode.SpannedMembersSpannedValues)
            {
                addOppositeMemberRange = true;
                addCurrentValues = true;
            }
            else if (spanSelectionMode == RangeSelectionMode.MembersAndSpannedMember)
            {
                addOppositeMemberRange = true;
            }
            else if (spanSelectionMode == RangeSelectionMode.SpannedMembersOnly)
            {
                addOppositeMemberRange = true;
            }
            #endregion

            if (addCurrentMemberRange)
            {
                spannedRects[0] = spannedMemberRect;
            }
            if (addOppositeMemberRange)
            {
                if (mRange.Direction == LayoutDirection.vertical)
                {
                    // Extends the member cell to the panel's far edge: right edge at pRange.Width
                    // for vertical members, bottom at pRange.Height for horizontal ones.
                    spannedRects[0] = new Rectangle(spannedMemberRect.Left, spannedMemberRect.Top, pRange.Width - spannedMemberRect.Left, spannedMemberRect.Height);
                }
                else if (mRange.Direction == LayoutDirection.horizontal)
                {
                    spannedRects[0] = new Rectangle(spannedMemberRect.Left, spannedMemberRect.Top, spannedMemberRect.Width, pRange.Height - spannedMemberRect.Top);
                }
            }

            if (addCurrentValues)
            {
                // Only the first value panel is used, since both branches break; an empty panel
                // list leaves slot 1 empty.
                for (int j = 0; j < panels.Count; j++)
                {
                    layoutPanel = panels[j] as ReportPanel;
                    if (verticalLayout)
                    {
                        PanelRange hPRange = this.FindPanelRangeByDirection(LayoutDirection.horizontal);
                        // Vertical layout: a strip across the horizontal panel at the point's row,
                        // as tall as the member cell.
                        spannedRects[1] = new Rectangle(hPRange.Panel.Location.X, point.Y, hPRange.Panel.Width, spannedMemberRect.Height);
                        break;
                    }
                    else //horiz
                    {
                        PanelRange vPRange = this.FindPanelRangeByDirection(LayoutDirection.vertical);
                        int sectHeight = 0;
                        // Visible header rows of the vertical panel's current section are counted
                        // so the strip starts below them: panel at Y 0 with 2 visible rows starts
                        // at row 2 and is the layout panel's height minus 2 tall.
                        for (int k = 0; k < vPRange.Panel.CurrentSection.HeaderRows.Count; k++)
                        {
                            if (vPRange.Panel.CurrentSection.HeaderRows[k].Visible)
                            {
                                sectHeight++;
                            }
                        }
                        spannedRects[1] = new Rectangle(point.X, vPRange.Panel.Location.Y + sectHeight, spannedMemberRect.Width, layoutPanel.Height - sectHeight);
                        break;
                    }
                }
            }
            return spannedRects;
        }

        public Rectangle GetSelectionRectangle(Point startingPoint, Point endingPoint)
        {
            IMatrixRange orgRange, tempRange;
            orgRange = this.Report.Matrix.FindRangeFromPosition(startingPoint.Y, startingPoint.X);
            tempRange = this.Report.Matrix.FindRangeFromPosition(endingPoint.Y, endingPoint.X);
            // The cells under both points are used, following pointers, so the rectangle covers
            // whole spanning cells.
            ICell orgCell = report.Matrix.FindCellByPosition(startingPoint.Y, startingPoint.X);
            ICell tmpCell = report.Matrix.FindCellByPosition(endingPoint.Y, endingPoint.X);
            Point pos1 = Point.Empty, pos2 = Point.Empty;
            if (orgCell != null && tmpCell != null)
            {

                Rectangle orgCellRect = orgCell.GetRectangle();
                Rectangle tmpCellRect = tmpCell.GetRectangle();
                // The four branches order the corners: cell A at (2, 5, 1, 1) and cell B at (0, 7,
                // 2, 1) give pos1 (0, 5) and pos2 (A.Right 3, B.Bottom 8), so the result is (0, 5,
                // 3, 3).
                if (orgCellRect.Top <= tmpCellRect.Top)
                {
                    if (orgCellRect.Left <= tmpCellRect.Left)
                    {
                        pos1 = new Point(orgCellRect.Left, orgCellRect.Top);
                        pos2 = new Point(tmpCellRect.Right, tmpCellRect.Bottom);
                    }
                    else
                    {
                        pos1 = new Point(tmpCellRect.Left, orgCellRect.Top);
                        pos2 = new Point(orgCellRect.Right, tmpCellRect.Bottom);
                    }
                }
                else
                {
                    if (orgCellRect.Left <= tmpCellRect.Left)
                    {
                        pos1 = new Point(orgCellRect.Left, tmpCellRect.Top);
                        pos2 = new Point(tmpCellRect.Right, orgCellRect.Bottom);
                    }
                    else
                    {
                        pos1 = new Point(tmpCellRect.Left, tmpCellRect.Top);
                        pos2 = new Point(orgCellRect.Right, orgCellRect.Bottom);
                    }
                }
            }
            // If either point has no cell, both corners stay at (0, 0) and the result has zero
            // size.
            return new Rectangle(pos1, new Size(Math.Abs(pos2.X - pos1.X), Math.Abs(pos1.Y - pos2.Y)));
        }

        public Rectangle GetSpanningMembersRectangle(Point startingPoint, Point endingPoint, LayoutDirection panelDirection)
        {
            // Builds the rectangle of member cells spanned between two points on a panel's header
            // axis, resolving each end to its anchored member cell. Any exception is passed to
            // PrismExceptionWrap and Rectangle.Empty returned.
            try
            {
                Rectangle rect = Rectangle.Empty;
                Rectangle tmpRect = Rectangle.Empty;
                // Two empty points mean there is no selection.
                if (startingPoint == Point.Empty && endingPoint == Point.Empty)
                    return Rectangle.Empty;
                RangePointer tempPointer = RangePointer.EmptyRangePointer;
                int minX = 0, minY = 0, maxX = 0, maxY = 0;
                if (panelDirection == LayoutDirection.vertical)
                {
                    // For a vertical panel the columns come straight from the points: from the
                    // smaller X, |dx| + 1 wide.
                    minX = startingPoint.X <= endingPoint.X ? startingPoint.X : endingPoint.X;
                    maxX = Math.Abs(startingPoint.X - endingPoint.X) + 1;
                }
                else if (panelDirection == LayoutDirection.horizontal)
                {

                    minY = startingPoint.Y <= endingPoint.Y ? startingPoint.Y : endingPoint.Y;
                    IMatrixRange orgRange, tempRange;
                    orgRange = this.Report.Matrix.FindRangeFromPosition(startingPoint.Y, startingPoint.X);
                    tempRange = this.Report.Matrix.FindRangeFromPosition(endingPoint.Y, endingPoint.X);

                    Rectangle orgRectangle = Rectangle.Empty, tmpRectangle = Rectangle.Empty;
                    if (orgRange is MemberRange)
                    {
                        orgRectangle = orgRange.Cells.FirstCell.GetRectangle();
                    }
                    if (tempRange is MemberRange)
                    {
                        tmpRectangle = tempRange.Cells.FirstCell.GetRectangle();
                    }
                    if (orgRange is FieldRange)
                    {
                        orgRectangle = orgRange.Cells.FirstCell.GetRectangle();
                    }
                    // For a horizontal panel the height comes from the lower of the two member
                    // rectangles when it is taller than one row, otherwise from the point distance
                    // plus one.
                    Rectangle largestRect = orgRectangle.Bottom > tmpRectangle.Bottom ? orgRectangle : tmpRectangle;
                    if (largestRect.Height > 1)
                    {
                        Rectangle smallestRect = orgRectangle.Bottom > tmpRectangle.Bottom ? tmpRectangle : orgRectangle;
                        if (smallestRect == Rectangle.Empty)
                        {
                            maxY = largestRect.Height;
                        }
                        else
                        {
                            maxY = Math.Abs(smallestRect.Y - largestRect.Bottom);
                        }
                    }
                    else
                    {
                        maxY = Math.Abs(startingPoint.Y - endingPoint.Y) + 1;
                    }

                }
                IMatrixRange leftRange = null;
                Point orgRealPos = Point.Empty;
                if (panelDirection == LayoutDirection.vertical)
                {
                    tempPointer = this.Report.Matrix.FindRangePointerFromPosition(startingPoint.Y, minX);
                }
                else if (panelDirection == LayoutDirection.horizontal)
                {
                    tempPointer = this.Report.Matrix.FindRangePointerFromPosition(minY, startingPoint.X);
                }
                // A pointer at the start position leads to the anchored range and its real
                // position; otherwise the range at the position itself is used.
                if (!tempPointer.Equals(RangePointer.EmptyRangePointer))
                {
                    leftRange = this.Report.Matrix[tempPointer.Key];
                    orgRealPos.X = tempPointer.Col;
                    orgRealPos.Y = tempPointer.Row;
                }
                else
                {
                    if (panelDirection == LayoutDirection.vertical)
                    {
                        leftRange = this.Report.Matrix[startingPoint.Y, minX];
                    }
                    else if (panelDirection == LayoutDirection.horizontal)
                    {
                        leftRange = this.Report.Matrix[minY, startingPoint.X];
                    }
                    orgRealPos = startingPoint;
                }


                IMatrixRange rightRange = null;
               
                Point tmpRealPos = Point.Empty;
                if (panelDirection == LayoutDirection.vertical)
                {
                    tempPointer = this.Report.Matrix.FindRangePointerFromPosition(endingPoint.Y, minX);
                }
                else if (panelDirection == LayoutDirection.horizontal)
                {
                    tempPointer = this.Report.Matrix.FindRangePointerFromPosition(minY, endingPoint.X);
                }
                if (!tempPointer.Equals(RangePointer.EmptyRangePointer))
                {
                    rightRange = this.Report.Matrix[tempPointer.Key];
                    tmpRealPos.X = tempPointer.Col;
                    tmpRealPos.Y = tempPointer.Row;
                }
                else
                {
                    if (panelDirection == LayoutDirection.vertical)
                    {
                        rightRange = this.Report.Matrix[endingPoint.Y, minX];
                    }
                    else if (panelDirection == LayoutDirection.horizontal)
                    {
                        rightRange = this.Report.Matrix[minY, endingPoint.X];
                    }
                    tmpRealPos = endingPoint;
                }


                if (panelDirection == LayoutDirection.vertical)
                {
                    // Rows for a vertical panel are recalculated below from the anchored cells, so
                    // the earlier height is dropped.
                    minY = orgRealPos.Y <= tmpRealPos.Y ? orgRealPos.Y : tmpRealPos.Y;
                    maxY = 0;
                }
                else if (panelDirection == LayoutDirection.horizontal)
                {
                    minX = orgRealPos.X <= tmpRealPos.X ? orgRealPos.X : tmpRealPos.X;
                }
                // No range at the start, or later at the end, gives Rectangle.Empty.
                if (leftRange == null)
                {
                    return Rectangle.Empty;
                }
                if (leftRange.Direction == LayoutDirection.vertical)
                {
                    if (leftRange is MemberRange)
                    {
                        if (leftRange.Cells.ContainsKey(orgRealPos.Y))
                        {
                            rect = leftRange.Cells[orgRealPos.Y].GetRectangle();
                        }
                    }
                }
                else if (leftRange.Direction == LayoutDirection.horizontal)
                {
                    if (leftRange is MemberRange)
                    {
                        if (leftRange.Cells.ContainsKey(orgRealPos.X))
                        {
                            rect = leftRange.Cells[orgRealPos.X].GetRectangle();
                        }
                    }
                }

                if (rightRange == null)
                {
                    return Rectangle.Empty;
                }
                if (rightRange.Direction == LayoutDirection.vertical)
                {
                    if (rightRange is MemberRange)
                    {
                        if (rightRange.Cells.ContainsKey(tmpRealPos.Y))
                        {
                            tmpRect = rightRange.Cells[tmpRealPos.Y].GetRectangle();
                        }
                    }
                }
                else if (rightRange.Direction == LayoutDirection.horizontal)
                {
                    if (rightRange is MemberRange)
                    {
                        if (rightRange.Cells.ContainsKey(tmpRealPos.X))
                        {
                            tmpRect = rightRange.Cells[tmpRealPos.X].GetRectangle();
                        }
                    }
                }
                if (panelDirection == LayoutDirection.vertical)
                {
                    if (orgRealPos.Y == tmpRealPos.Y)
                    {
                        maxY = rect.Height > tmpRect.Height ? rect.Height : tmpRect.Height;
                    }
                    // Height runs from the upper anchor to the bottom of the lower cell: start (1,
                    // 3) and end (2, 5) with one-row cells give minX 1, width 2, minY 3 and height
                    // |3 - (5 + 1)| = 3, so (1, 3, 2, 3).
                    if (orgRealPos.Y < tmpRealPos.Y)
                    {
                        maxY = Math.Abs(orgRealPos.Y - (tmpRealPos.Y + tmpRect.Height));
                    }
                    else if (orgRealPos.Y > tmpRealPos.Y)
                    {
                        maxY = Math.Abs(tmpRealPos.Y - (orgRealPos.Y + rect.Height));
                    }
                }
                else if (panelDirection == LayoutDirection.horizontal)
                {
                    if (orgRealPos.X == tmpRealPos.X)
                    {
                        maxX = rect.Width > tmpRect.Width ? rect.Width : tmpRect.Width;
                    }
                    else if (orgRealPos.X < tmpRealPos.X)
                    {
                        maxX = Math.Abs(orgRealPos.X - (tmpRealPos.X + tmpRect.Width));
                    }
                    else if (orgRealPos.X > tmpRealPos.X)
                    {
                        maxX = Math.Abs(tmpRealPos.X - (orgRealPos.X + rect.Width));
                    }
                }
                // A single point returns the member cell's size placed at that point.
                if (startingPoint == endingPoint)
                {
                    return new Rectangle(startingPoint, new Size(rect.Width, rect.Height));
                }
                return new Rectangle(new Point(minX, minY), new Size(maxX, maxY));
            }
            catch (Exception ex)
            {
                new PrismExceptionWrap(ex, true, "class: ReportMatrix");
                return Rectangle.Empty;
            }
        }
        public Rectangle GetSpanningFieldMembersRectangle(MemberRange mRange)
        {
            // A vertical member gives a one-column strip at its column, spanning the vertical
            // panel below its first row; a horizontal member gives a one-row strip across the
            // horizontal panel at its row. The member needs a first cell.
            if (mRange.Direction == LayoutDirection.vertical)
            {
                Rectangle memberRect = mRange.Cells.FirstCell.GetRectangle();
                PanelRange vPRange = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                ReportPanel vPanel = vPRange.Panel;

                return new Rectangle(memberRect.X, vPanel.Location.Y + 1, 1, vPanel.Height - 1);
            }
            else if (mRange.Direction == LayoutDirection.horizontal)
            {
                PanelRange hPRange = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
                ReportPanel hPanel = hPRange.Panel;
                int colHeight = mRange.Cells.FirstCell.GetRectangle().Y;

                return new Rectangle(hPanel.Location.X, colHeight, hPanel.Width, 1);
            }

            return Rectangle.Empty;
        }
        public Rectangle GetSpanningFieldRectangle(Point startingPoint, Point endingPoint)
        {
            // Field spans use the same corner logic as GetSelectionRectangle.
            return GetSelectionRectangle(startingPoint, endingPoint);
        }
        public Rectangle GetColumnRectangleByIndex(int index) 
        {
            Rectangle rect = Rectangle.Empty;

            PanelRange vPRange = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            // Shifts the vertical panel's rectangle right by index and keeps its full size: a
            // panel at (0, 1) of 3 by 8 with index 2 gives (2, 1, 3, 8).
            rect = new Rectangle(vPRange.Panel.Location.X + index, vPRange.Panel.Location.Y, vPRange.Panel.Width, vPRange.Panel.Height);
            return rect;
        }

        public Point GetFirstValueRangePositionFromColumn(int column)
        {
            bool isPointer = false;
            IMatrixRange valueRange = null;
            int rowDest = 0;
            int colDest = column;

            // Scans the column top to bottom over all row headers, following pointers, and returns
            // (column, row) of the first position that resolves to a ValueRange, or Point.Empty
            // when none does.
            for (int i = 0; i < RowHeaders.Count; i++)
            {
                rowDest = i;
                colDest = column;
                valueRange = this.FindRangeFromPosition(rowDest.ToString() + "_" + colDest.ToString(), out rowDest, out colDest, out isPointer);
                if (valueRange is ValueRange)
                {
                    return new Point(column, i);
                }
            }
            return Point.Empty;
        }
        public ValueRange GetFirstValueRangeFromColumn(int column) 
        {
            bool isPointer = false;
            IMatrixRange valueRange = null;
            int rowDest = 0;
            int colDest = column;

            // Same scan as GetFirstValueRangePositionFromColumn, returning the range or null.
            for (int i = 0; i < RowHeaders.Count; i++)
            {
                rowDest = i;
                colDest = column;
                valueRange = this.FindRangeFromPosition(rowDest.ToString() + "_" + colDest.ToString(), out rowDest, out colDest, out isPointer);
                if (valueRange is ValueRange)
                {
                    return valueRange as ValueRange;
                }
            }
            return null;
        }

        public MatrixRangeCollection GetListOfMeasures(bool includeHiddenMeasures)
        {
            DimensionRange dRange = null;
            MemberRange cMember = null;
            DimensionRange mRange = null;

            MatrixRangeCollection list = null;
            // The first measure dimension is used; without one, mRange stays null and the next
            // step throws.
            for (int i = 0; i < dimensionRangesCollection.Count; i++)
            {
                dRange = dimensionRangesCollection[i] as DimensionRange;
                if (dRange.Dimensionality.DimensionType.Equals(DimensionTypes.Measure))
                {
                    mRange = dRange;
                    break;
                }
            }
            list = new MatrixRangeCollection(mRange.SlicerRanges[0].Children.Count);
            // Members of that dimension's first slicer range, in order; hidden ones are included
            // only when asked for.
            for (int j = 0; j < mRange.SlicerRanges[0].Children.Count; j++)
            {
                cMember = mRange.SlicerRanges[0].Children[j] as MemberRange;
                if (!cMember.Visible)
                {
                    if (includeHiddenMeasures)
                    {
                        list.Add(cMember);
                    }
                }
                else
                {
                    list.Add(cMember);
                }
            }
            return list;
        }
        public PanelRange FindPanelRangeByDirection(LayoutDirection direction)
        {
            // First panel range with the given direction, or null.
            for (int i = 0; i < panelRangesCollection.Count; i++)
            {
                if (panelRangesCollection[i].Direction == direction)
                {
                    return panelRangesCollection[i] as PanelRange;
                }
            }
            return null;
        }

        //Starting At 0
        public PanelRange FindPanelRangeFromPosition(int row, int col)
        {
            // Resolves pointers first, then returns the panel whose dimensionality contains the
            // range's dimension; only member ranges and dimension fields can match, everything
            // else gives null.
            IMatrixRange range = FindRangeFromPosition(row, col);
            if (range != null)
            {
                if (range is MemberRange)
                {
                    MemberRange mRange = (range as MemberRange);
                    for (int i = 0; i < panelRangesCollection.Count; i++)
                    {
                        if ((panelRangesCollection[i] as PanelRange).Panel.ContainsDimensionality(mRange.SlicerRange.DimensionRange.Dimensionality))
                        {
                            return panelRangesCollection[i] as PanelRange;
                        }
                    }
                }
                else if (range is DimensionFieldRange)
                {
                    DimensionFieldRange dRange = (range as DimensionFieldRange);
                    for (int i = 0; i < panelRangesCollection.Count; i++)
                    {
                        if ((panelRangesCollection[i] as PanelRange).Panel.ContainsDimensionality(dRange.Dimensionality))
                        {
                            return panelRangesCollection[i] as PanelRange;
                        }
                    }
                }
            }
            return null;
        }
        public FieldRange FindFieldRangeByColumn(int col)
        {
            // Top-down scan of the column through the integer indexer, so pointer positions are
            // skipped and the first field at its own position is returned.
            for (int i = 0; i < RowHeaders.Count; i++)
            {
                if (this[i, col] is FieldRange)
                {
                    return this[i, col] as FieldRange;
                }
            }
            return null;
        }

        public FieldRange FindFirstVisibleFieldRangeByDirection(PanelRange pRange)
        {
            // Returns the first field of the first visible, non-empty header row when that field
            // is visible; a hidden first field moves the search to the next row. A panel without
            // dimension ranges gives null.
            if (pRange.DimensionRanges.Count > 0)
            {
                ReportRow headerRow = null;
                FieldRange fRange = null;
                for (int i = 0; i < pRange.HeaderRows.Count; i++)
                {
                    headerRow = pRange.HeaderRows[i];
                    if (headerRow.Visible == true)
                    {
                        if (headerRow.Count > 0)
                        {
                            fRange = headerRow[0];
                            if (fRange.Visible)
                            {
                                return fRange;
                            }
                        }
                    }
                }
            }
            return null;
        }
        public PanelRange FindNearestPanelRangeFromPosition(int row, int col, CellPositions cellPosition, out Point position)
        {
            // Neighbours one step away on each side are looked up; an index of -1 just forms a key
            // that is not found.
            PanelRange vLeft = FindPanelRangeFromPosition(row, col - 1);
            PanelRange vRight = FindPanelRangeFromPosition(row, col + 1);
            PanelRange vTop = FindPanelRangeFromPosition(row - 1, col);
            PanelRange vBottom = FindPanelRangeFromPosition(row + 1, col);
            position = new Point(-1, -1);
            // The side is chosen by cell position, checking left, right, top, bottom in that
            // order: LeftTop with panels to the left and above picks the left one. position gets
            // (column, row) of the chosen neighbour, or (-1, -1).
            if (vLeft != null)
            {
                if (cellPosition == CellPositions.LeftTop ||
                    cellPosition == CellPositions.LeftMiddle ||
                    cellPosition == CellPositions.LeftBottom)
                {
                    position = new Point(col - 1, row);
                    return vLeft;
                }
            }

            if (vRight != null)
            {
                if (cellPosition == CellPositions.RightTop ||
                    cellPosition == CellPositions.RightMiddle ||
                    cellPosition == CellPositions.RightBottom)
                {
                    position = new Point(col + 1, row);
                    return vRight;
                }
            }
            if (vTop != null)
            {
                if (cellPosition == CellPositions.LeftTop ||
                    cellPosition == CellPositions.CenterTop ||
                    cellPosition == CellPositions.RightTop)
                {
                    position = new Point(col, row - 1);
                    return vTop;
                }
            }
            if (vBottom != null)
            {
                if (cellPosition == CellPositions.LeftBottom ||
                    cellPosition == CellPositions.CenterBottom ||
                    cellPosition == CellPositions.RightBottom)
                {
                    position = new Point(col, row + 1);
                    return vBottom;
                }
            }
            return null;
        }

        //Starting At 0
        /// <summary>
        /// Given a position in the matrix, returns the corresponding Prism range.
        /// </summary>
        public IMatrixRange FindRangeFromPosition(int row, int col)
        {
            bool isPointer = false;
            // The out arguments overwrite only the local copies of row and col, so the caller's
            // values do not change.
            return this.FindRangeFromPosition(row.ToString() + "_" + col.ToString(), out row, out col, out isPointer);
        }

        public IMatrixRange FindRangeFromPosition(ref int row, ref int col)
        {
            bool isPointer = false;
            // Unlike the overload above, the caller's row and col are overwritten: a pointer sets
            // them to its target, and any other entry sets both to -1.
            return this.FindRangeFromPosition(row.ToString() + "_" + col.ToString(), out row, out col, out isPointer);
        }
        
        //returns a range, loops for range pointers as well
        public IMatrixRange FindRangeFromPosition(string key, out int destRow, out int destCol, out bool isPointer)
        {
            // A pointer leads to the entry stored under its Key and reports its target through
            // destRow, destCol and isPointer.
            object obj = matrixTable[key];

            if (obj is RangePointer)
            {

                destRow = ((RangePointer)obj).Row;
                destCol = ((RangePointer)obj).Col;
                isPointer = true;

                // A pointer with an empty Key is given one through SetKey before its Key is used
                // for the lookup.
                if ((obj as RangePointer).Key == string.Empty)
                {
                    (obj as RangePointer).SetKey(key);
                }

                return matrixTable[(obj as RangePointer).Key] as IMatrixRange;
            }
            else
            {
                // For a range, an empty position or any other entry, the outputs are -1, -1 and
                // false, and the entry is returned only if it is an IMatrixRange.
                destRow = -1;
                destCol = -1;
                isPointer = false;
                return obj as IMatrixRange;
            }

        }

        public bool RowHasFields(int row)
        {
            // Scans columns 0 through colCount - 1 and follows pointers, so a field spanning into
            // the row counts as well.
            for (int col = 0; col < colCount; col++)
            {
                if (FindRangeFromPosition(row, col) is FieldRange)
                {
                    return true;
                }
            }
            return false;
        }

        public ICell FindCellByPosition(int row, int col) 
        {
            // (-1, -1) is the not-placed position and gives null.
            if (row == -1 && col == -1)
            {
                return null;
            }
            int columnDest = 0, rowDest = 0;
            bool isPointer = false;
            IMatrixRange range = this.FindRangeFromPosition(row.ToString() + "_" + col.ToString(), out rowDest, out columnDest, out isPointer);
            // A pointer moves the coordinates to the range's own position before the cell is
            // picked.
            if (isPointer)
            {
                row = rowDest;
                col = columnDest;
            }
            // Value ranges and empty positions have no cell here.
            if (range == null || range is ValueRange)
            {
                return null;
            }
            // Vertical ranges key cells by row, horizontal ones by column, and a field with no
            // direction has a single first cell.
            if (range.Direction == LayoutDirection.vertical)
            {
                ICell cell = range.Cells[row];
                return cell;
            }
            else if (range.Direction == LayoutDirection.horizontal)
            {
                ICell cell = range.Cells[col];
                return cell;
            }
            else if (range.Direction == LayoutDirection.none && range is FieldRange)
            {
                return (range as FieldRange).Cells.FirstCell;
            }
            return null;
        }
        public Style GetStyleByRangeAndPosition(IMatrixRange range, Point point)
        {
            // Picks the style lookup by range type; panel ranges and unknown types give null, and
            // empty ranges return their current style.
            if (range is MemberRange)
            {
                return GetStyleForMemberRangeByPosition(range as MemberRange, point);
            }
            else if (range is FieldRange)
            {
                return GetStyleForFieldRangeByPosition(range as FieldRange, point);
            }
            else if (range is ValueRange)
            {
                return GetStyleForValueRangeByPosition(range as ValueRange, point);
            }
            else if (range is EmptyRange)
            {
                return range.CurrentStyle;
            }
            else if (range is PanelRange)
            {
                return null;
            }

            return null;
        }

        protected Style GetStyleForValueRangeByPosition(ValueRange valueRange, Point position)
        {
            ValueRange range = valueRange as ValueRange;
            IRangeFormat format = null;
            // A value without a cached style asks Appearance for a format; when there is none, a
            // clone of the default style is returned and nothing is cached, so the next call asks
            // again.
            if (range.CurrentStyle == null)
            {
                format = report.Appearance.GetFormatForValueRange(range, position, RangeFormatModification.BackColor);
                if (format == null)
                {
                    range.Generation = this.report.Appearance.CurrentGeneration;
                    range.IsCachedValue = false;
                    return this.report.Appearance.DefaultValueRangeFormat.Style.Clone() as Style;
                }
                else
                {
                    range.CurrentStyle = format.Style;
                    range.Generation = this.report.Appearance.CurrentGeneration;
                    range.IsCachedValue = false;
                }
            }
            else
            {
                // A cached style older than Appearance.CurrentGeneration is recomputed: generation
                // 3 with current generation 4 triggers a lookup, generation 4 returns the cache.
                if (range.Generation < this.report.Appearance.CurrentGeneration)
                {
                    format = report.Appearance.GetFormatForValueRange(range, position, RangeFormatModification.BackColor);
                    if (format == null)
                    {
                        range.Generation = this.report.Appearance.CurrentGeneration;
                        range.IsCachedValue = false;
                        return this.report.Appearance.DefaultValueRangeFormat.Style.Clone() as Style;
                    }
                    else
                    {
                        range.CurrentStyle = format.Style;
                        range.Generation = this.report.Appearance.CurrentGeneration;
                        range.IsCachedValue = false;
                    }
                    bool valuesCollapse = true;
                    if (valuesCollapse && range.CurrentStyle != null)
                    {

                        // After a recompute, shared borders are collapsed: a right edge removes
                        // the left edge of the value to the right when that neighbour's generation
                        // is not newer.
                        if (range.CurrentStyle.Border.ContainsEdge(BorderEdgeType.Right))
                        {
                            ValueRange adjRight = this.report.Matrix.GetAdjacentRange(position, AdjacentRange.Right) as ValueRange;
                            if (adjRight != null)
                            {
                                // GetAdjacentRange returns the same range at the grid edge, and
                                // the same object can cover the neighbouring position, so this
                                // keeps the range from removing its own edge.
                                if (adjRight != range)
                                {
                                    if (adjRight.CurrentStyle != null)
                                    {
                                        if (adjRight.CurrentStyle.Border.ContainsEdge(BorderEdgeType.Left) &&
                                            adjRight.Generation <= range.Generation)
                                        {
                                            adjRight.CurrentStyle.Border.LeftEdge = null;
                                            adjRight.CurrentStyle.Border.RemoveEdge(BorderEdgeType.Left);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a right edge, a bottom edge, unless all edges are set,
                            // removes the top edge of the value below under the same generation
                            // rule.
                            if (!range.CurrentStyle.Border.ContainsEdge(BorderEdgeType.All) && range.CurrentStyle.Border.ContainsEdge(BorderEdgeType.Bottom))
                            {
                                ValueRange adjBottom = this.report.Matrix.GetAdjacentRange(position, AdjacentRange.Bottom) as ValueRange;
                                if (adjBottom != null)
                                {
                                    if (adjBottom != range)
                                    {
                                        if (adjBottom.CurrentStyle != null)
                                        {
                                            if (adjBottom.CurrentStyle.Border.ContainsEdge(BorderEdgeType.Top) &&
                                                adjBottom.Generation <= range.Generation)
                                            {
                                                adjBottom.CurrentStyle.Border.TopEdge = null;
                                                adjBottom.CurrentStyle.Border.RemoveEdge(BorderEdgeType.Top);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                return range.CurrentStyle;
            }

            return range.CurrentStyle;
        }
        protected Style GetStyleForFieldRangeByPosition(FieldRange range, Point point)
        {
            // Fields key cells by row when vertical and by column otherwise; with no cell at that
            // position the default field style is returned.
            int pointPos = range.Direction.Equals(LayoutDirection.vertical) ? point.Y : point.X;
            Style s = report.Appearance.DefaultFieldRangeFormat.Style;
            if (range.Cells.ContainsKey(pointPos))
            {
                IFormattedCell cell = range.Cells[pointPos] as IFormattedCell;
                if (cell.Style == null || (cell.Generation < report.Appearance.CurrentGeneration))
                {
                    IRangeFormat format = report.Appearance.GetFormatForFieldRange(range, point);
                    s = cell.Style;
                }
                else
                {
                    s = cell.Style;
                }

            }
            return s;
        }
        public Style GetStyleForMemberRangeByPosition(MemberRange mRange, Point point)
        {
            // A missing or stale cell style prompts a format lookup through Appearance before the
            // cell's style is returned; with no cell at that position the result is null.
            int pointPos = mRange.Direction.Equals(LayoutDirection.vertical) ? point.Y : point.X;
            Style s = null;
            if (mRange.Cells.ContainsKey(pointPos))
            {
                IFormattedCell cell = mRange.Cells[pointPos] as IFormattedCell;
                if (cell.Style == null)
                {
                    IRangeFormat format = report.Appearance.GetFormatForMemberRange(mRange, point);
                }
                else if (cell.Generation < report.Appearance.CurrentGeneration)
                {
                    IRangeFormat format = report.Appearance.GetFormatForMemberRange(mRange, point);
                }
                s = cell.Style;
            }
            return s;
        }

        public Rectangle GetRangesRectToDispose(Rectangle oldRect, Rectangle newRect, LayoutDirection direction)
        {
            // Returns the part of the old area that the new area leaves after a shift along the
            // axis: vertically, old (2, 0, 4, 10) and new (4, 0, 4, 10) give (2, 0, 2, 10). The
            // same start, or a shift that is none of these cases, gives Rectangle.Empty.
            if (direction == LayoutDirection.vertical)
            {
                if (oldRect.Left == newRect.Left)
                {
                    return Rectangle.Empty;
                }
                if (oldRect.Left < newRect.Left)
                {
                    // When the areas do not touch, the whole old rectangle is returned.
                    if (oldRect.Right < newRect.Left)
                    {
                        return oldRect;
                    }
                    // The strip's height is taken from the new rectangle, not the old one.
                    return new Rectangle(oldRect.Left, oldRect.Top, newRect.Left - oldRect.Left, newRect.Height);
                }
                if (oldRect.Left > newRect.Left)
                {
                    if (newRect.Right < oldRect.Left)
                    {
                        return oldRect;
                    }
                    return new Rectangle(newRect.Right, oldRect.Top, oldRect.Right - newRect.Right, newRect.Height);
                }
            }
            else if (direction == LayoutDirection.horizontal)
            {
                // Horizontal mirror of the vertical case, comparing Top and Bottom and keeping the
                // new rectangle's width.
                if (oldRect.Top == newRect.Top)
                {
                    return Rectangle.Empty;
                }
                if (oldRect.Top < newRect.Top)
                {
                    if (oldRect.Bottom < newRect.Top)
                    {
                        return oldRect;
                    }
                    return new Rectangle(oldRect.Left, oldRect.Top, newRect.Width, newRect.Top - oldRect.Top);
                }
                if (oldRect.Top > newRect.Top)
                {
                    if (newRect.Bottom < oldRect.Top)
                    {
                        return oldRect;
                    }
                    return new Rectangle(oldRect.Left, newRect.Bottom, newRect.Width, oldRect.Bottom - newRect.Bottom);
                }
            }
            return Rectangle.Empty;
        }

        internal void InitiateSize(int totalCells)
        {
            // Replaces the table with an empty one, dropping every range and pointer.
            matrixTable = new Hashtable(totalCells);
        }

        internal void ReDimRows(int rows)
        {
            // More than twice the needed headers: a new collection with rows + 1 default-height
            // headers replaces the old one, losing their sizes; 300 headers with rows 100 gives
            // 101 fresh headers.
            if (rowHeaders.Count > rows * 2)
            {
                rowHeaders = new HeaderCollection(rows);
                for (int i = 0; i <= rows; i++)
                {
                    rowHeaders.Add(new Header(Header.HEADER_DEFAULT_HEIGHT, HeaderType.Row, i));
                }
            }
            else if (rowHeaders.Count <= rows)
            {
                for (int i = rowHeaders.Count; i <= rows; i++)
                {
                    if (!rowHeaders.Contains(i))
                    {
                        rowHeaders.Add(new Header(Header.HEADER_DEFAULT_HEIGHT, HeaderType.Row, i));
                    }
                }
            }

            // RowCount follows the request in every case, even when more headers remain.
            this.rowCount = rows;
        }
        internal void ReDimColumns(int cols)
        {
            // Same rule as ReDimRows for columns: above twice the request the collection is
            // rebuilt at default width, below it missing headers are added, and in between it is
            // kept.
            if (columnHeaders.Count > cols * 2)
            {
                columnHeaders = new HeaderCollection(cols);
                for (int i = 0; i <= cols; i++)
                {
                    columnHeaders.Add(new Header(Header.HEADER_DEFAULT_WIDTH, HeaderType.Column, i));
                }
            }
            else if (columnHeaders.Count <= cols)
            {
                for (int i = columnHeaders.Count; i <= cols; i++)
                {
                    if (!columnHeaders.Contains(i))
                    {
                        columnHeaders.Add(new Header(Header.HEADER_DEFAULT_WIDTH, HeaderType.Column, i));
                    }
                }
            }
            this.colCount = cols;
        }

        internal void ReDim(int rows, int cols)
        {
            // Unlike ReDimRows and ReDimColumns this trims exactly: with 10 column headers (0 to
            // 9) and cols 5, indexes 9 down to 6 are removed and 0 to 5 remain, which is cols + 1
            // headers.
            if (columnHeaders.Count > cols)
            {
                int tmp = columnHeaders.Count;
                for (int i = tmp - 1; i > cols; i--)
                {
                    columnHeaders.Remove(i);
                }
            }
            else if (columnHeaders.Count <= cols)
            {
                for (int i = columnHeaders.Count; i <= cols; i++)
                {
                    if (!columnHeaders.Contains(i))
                    {
                        columnHeaders.Add(new Header(Header.HEADER_DEFAULT_WIDTH, HeaderType.Column, i));
                    }
                }
            }

            // Rows are trimmed or filled the same way, keeping indexes 0 through rows.
            if (rowHeaders.Count > rows)
            {
                int tmp = rowHeaders.Count;
                for (int i = tmp - 1; i > rows; i--)
                {
                    rowHeaders.Remove(i);
                }
            }
            else if (rowHeaders.Count <= rows)
            {
                for (int i = rowHeaders.Count; i <= rows; i++)
                {
                    if (!rowHeaders.Contains(i))
                    {
                        rowHeaders.Add(new Header(Header.HEADER_DEFAULT_HEIGHT, HeaderType.Row, i));
                    }
                }
            }

            // Both counts follow the request, so RowCount and ColCount stay one less than the
            // header counts.
            this.rowCount = rows;
            this.colCount = cols;
        }

        /// <summary>
        /// Returns the dimension of the first row set that is not a measure dimension.
        /// </summary>
        public IDimension GetRandomDimension()
        {
            // Every row set must be a Set; the first set whose dimension is not a measure decides,
            // and null comes back when every set is a measure or there are none.
            Set set = null; 
            for (int i = 0; i < report.RowSets.Count; i++)
            {
                set = report.RowSets[i] as Set;
                if (set.Dimensionality.DimensionType != DimensionTypes.Measure) 
                {
                    return set.Dimensionality;
                }
            }
            return null;
        }

        private void createHeaders(int rows, int cols)
        {
            this.rowHeaders.Clear();
            this.columnHeaders.Clear();
            // Inclusive bounds create rows + 1 and cols + 1 headers, so an index equal to RowCount
            // or ColCount still has a header.
            for (int i = 0; i <= rows; i++)
            {
                this.rowHeaders.Add(new Header(HeaderType.Row, i));
            }
            for (int i = 0; i <= cols; i++)
            {
                this.columnHeaders.Add(new Header(HeaderType.Column, i));
            }

        }
       


    }
}
