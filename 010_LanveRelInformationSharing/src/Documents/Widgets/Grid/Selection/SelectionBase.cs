/*
 * Models a rectangular selection over a report's grid matrix, with excluded ranges removed from
 * it, and picks and builds the concrete selection kind for a click. GetSelectionType maps the
 * clicked range type, the click spot within the cell and the selector state to a SelectionType,
 * and CreateSelection turns that value into a subclass whose Start and End both begin at a given
 * range. Range is the bounding box of Start and End, and Contains and GetMatrixRanges test cells
 * against it after removing exclusions. Two caches, the all-ranges list and the matrix-range
 * collection, are dropped whenever Start, End or the exclusions change. Serialize and Deserialize
 * round-trip the type, both corners and the exclusions as XML.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.GridServices;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    public class SelectionBase
    {
        #region XML Elements Names

        internal const string XmlRoot = "Selection";
        internal const string XmlSelectionTypeAtt = "Type";
        internal const string XmlSelectionModeAtt = "Mode";

        #endregion

        #region Field Type Definition

        /// <summary>
        /// Each kind has its own bit, from 0x1 to 0x800, and All sets all twelve of them;
        /// CreateSelection has one case for each single value and one for All.
        /// </summary>
        public enum SelectionType
        {
            None = 0x0,
            Values = 0x1,
            RowMembers = 0x2,
            TopHeaders = 0x4,
            AllTopHeaders = 0x8,
            AllHeaders = 0x10,
            SpannedRow = 0x20,
            SpannedColumn = 0x40,
            SpannedColumnMembers = 0x80,
            SpannedColumnValues = 0x100,
            SingleDimensionRowMembersOnly = 0x200,
            SingleDimensionColumnMembersOnly = 0x400,
            SingleValue = 0x800,
            //
            All = 0xFFF
        }

        #endregion

        #region Data Members


        /// <summary>
        /// Changed only by subclasses through the protected IsSpanSelection setter; the base class
        /// only reads it.
        /// </summary>
        private bool _isSpanSelection = false;
        private Report _host;
        private Range _end;
        private Range _start;
        private RangeSelectionMode _selectionMode;
        private SelectionType _selectionType;
        /// <summary>
        /// Both caches are filled lazily by GetMatrixRanges and GetAllRanges and set back to null
        /// by the Start and End setters and by AddExclusion and RemoveExclusion, so the next read
        /// rebuilds them from the current corners and exclusions.
        /// </summary>
        protected MatrixRangeCollection _cachedMatrixRange;
        protected List<Range> _cachedAllRanges;

        /// <summary>
        /// Cells inside any of these ranges count as unselected: Contains returns false for them
        /// before looking at the selection, and GetMatrixRanges skips them.
        /// </summary>
        protected List<Range> _exclusions = new List<Range>();

        #endregion

        #region Construction

        /// <summary>
        /// Rejects a null host; Start and End stay unset here, and CreateSelection assigns them
        /// right after construction.
        /// </summary>
        protected SelectionBase(Report host, SelectionType selectionType)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            _host = host;
            _selectionType = selectionType;
        }

        #endregion

        #region Properties

        public IEnumerable<Range> Exclusions
        {
            get { return _exclusions; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Membership is decided by List.Contains, which compares with Equals, the same test
        /// RemoveExclusion uses, so a second toggle with an equal range removes it again.
        /// </summary>
        public virtual void ToggleExclusion(Range range)
        {
            if (_exclusions.Contains(range))
            {
                RemoveExclusion(range);
            }
            else
            {
                AddExclusion(range);
            }
        }

        /// <summary>
        /// Duplicates are not checked; adding an equal range twice keeps two entries, and a single
        /// RemoveExclusion clears both.
        /// </summary>
        public virtual void AddExclusion(Range range)
        {
            _cachedAllRanges = null;
            _cachedMatrixRange = null;
            _exclusions.Add(range);
        }

        public virtual void RemoveExclusion(Range range)
        {
            _cachedAllRanges = null;
            _cachedMatrixRange = null;
            _exclusions.RemoveAll(r => r.Equals(range));
        }

        /// <summary>
        /// The base list holds just the bounding Range, taken at the first call; it stays until a
        /// corner or exclusion change clears the cache, and callers get the cached list itself.
        /// </summary>
        public virtual List<Range> GetAllRanges()
        {
            if (_cachedAllRanges == null)
            {
                _cachedAllRanges = new List<Range>();
                _cachedAllRanges.Add(this.Range);
            }

            return _cachedAllRanges;
        }

        #endregion

        #region Properties

        public Report Report
        {
            get { return _host; }
        }

        public bool IsSpanSelection
        {
            get { return _isSpanSelection; }
            protected set { _isSpanSelection = value; }
        }

        public SelectionType Type
        {
            get { return _selectionType; }
        }

        public Range Start
        {
            get { return _start; }
            set
            {
                _start = value;
                _cachedMatrixRange = null;
                _cachedAllRanges = null;
            }
        }

        public RangeSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            protected set { _selectionMode = value; }
        }

        public Range End
        {
            get { return _end; }
            set
            {
                _end = value;
                _cachedMatrixRange = null;
                _cachedAllRanges = null;
            }
        }

        /// <summary>
        /// Normalizes the two corners into one bounding box, so dragging up or left gives the same
        /// result as dragging down or right; Start at row 5, column 2 with End at row 1, column 4
        /// gives top 1, left 2, bottom 5, right 4, passed in the order top, left, bottom, right.
        /// </summary>
        public virtual Range Range
        {
            get
            {
                int rangeTop = Math.Min(_start.Top, _end.Top);
                int rangeBottom = Math.Max(_start.Bottom, _end.Bottom);
                int rangeLeft = Math.Min(_start.Left, _end.Left);
                int rangeRight = Math.Max(_start.Right, _end.Right);

                return new Range(rangeTop, rangeLeft, rangeBottom, rangeRight);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing in the base class, leaving the list unchanged.
        /// </summary>
        internal virtual void CollectMembers(List<IMember> members)
        {
        }

        public virtual Position GetStartPositionForSelectionCommand()
        {
            return Start.Start;
        }

        /// <summary>
        /// Exclusions come first: a position inside any excluded range is reported as outside. With
        /// checkAdditionalRanges the position is tested against each range from GetAllRanges, which
        /// may build that cache; otherwise only against the bounding Range, computed anew on each
        /// call.
        /// </summary>
        public virtual bool Contains(Position position, bool checkAdditionalRanges)
        {
            if (_exclusions.Any(e => e.Contains(position)))
                return false;

            if (checkAdditionalRanges)
            {
                List<Range> allRanges = GetAllRanges();

                for (int i = 0; i < allRanges.Count; i++)
                {
                    Range range = allRanges[i];

                    if (range.Contains(position))
                        return true;
                }

                return false;
            }

            return Range.Contains(position);
        }

        public virtual int CountMatrixRanges()
        {
            return GetMatrixRanges().Count;
        }


        /// <summary>
        /// A cache that is null or empty is rebuilt, so a selection that yields no matrix ranges is
        /// recomputed on every call.
        /// </summary>
        public virtual MatrixRangeCollection GetMatrixRanges()
        {
            if (_cachedMatrixRange == null || _cachedMatrixRange.Count == 0)
            {
                _cachedMatrixRange = new MatrixRangeCollection();

                // Walks every cell of the bounding box of Start and End, row by row; rows 2 to 4
                // and columns 1 to 3 make nine lookups, minus any cell inside an exclusion.
                int top = Math.Min(Start.Top, End.Top);
                int bottom = Math.Max(Start.Bottom, End.Bottom);
                int left = Math.Min(Start.Left, End.Left);
                int right = Math.Max(Start.Right, End.Right);

                for (int row = top; row <= bottom; row++)
                {
                    for (int column = left; column <= right; column++)
                    {
                        Position pos = new Position(row, column);

                        if (!_exclusions.Any(e => e.Contains(pos)))
                        {
                            IMatrixRange innerRange = Report.Matrix.FindRangeFromPosition(row, column);

                            // Value and empty cells are keyed by their own coordinates, such as
                            // "3_7" for row 3, column 7, so each is added separately; other ranges
                            // keep their own key, so one that covers several cells of the box is
                            // added only once by the ContainsKey check below.
                            if (innerRange is ValueRange || innerRange is EmptyRange)
                                innerRange.Key = row + @"_" + column;

                            if (innerRange != null && !_cachedMatrixRange.ContainsKey(innerRange.Key))
                            {
                                _cachedMatrixRange.Add(innerRange);
                            }
                        }
                    }
                }
            }

            return _cachedMatrixRange;
        }


        /// <summary>
        /// Accepts any non-null matrix range paired with a non-empty grid range; the base check
        /// looks at nothing else.
        /// </summary>
        public virtual bool IsSupported(IMatrixRange range, Range position)
        {
            return range != null && !position.IsEmpty();
        }

        #endregion

        #region Load/Save

        /// <summary>
        /// The type is written as its integer value and the corners under the names S and E; an
        /// Exclusions element appears only when there is at least one exclusion, and its count
        /// attribute tells Deserialize how many Item elements follow.
        /// </summary>
        public void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlSelectionTypeAtt, ((int)_selectionType).ToString());

            // Start/End
            _start.Serialize(writer, "S");
            _end.Serialize(writer, "E");

            if (_exclusions.Count > 0)
            {
                writer.WriteStartElement("Exclusions");
                writer.WriteAttributeString("count", _exclusions.Count.ToString());

                foreach (Range range in _exclusions)
                {
                    writer.WriteStartElement("Item");
                    range.Serialize(writer, "A");
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must sit on a Selection element; the Type attribute chooses the subclass
        /// through CreateSelection, whose Range.Empty corners are then loaded from the S and E
        /// data.
        /// </summary>
        public static SelectionBase Deserialize(XmlTextReader reader, Report report)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            PrismNullArgumentException.VerifyNotNull(report, "report");
            DeserializationException.VerifyNode(reader, XmlRoot);

            // Create selection
            SelectionType selectionType = (SelectionType)int.Parse(reader.GetAttribute(XmlSelectionTypeAtt));

            SelectionBase selection = CreateSelection(selectionType, report, Range.Empty);

            // Load start
            selection._start.Deserialize(reader, "S");
            // Load end
            selection._end.Deserialize(reader, "E");

            // Steps past the Selection element; only when the next node is Exclusions with a count
            // attribute are that many Item ranges read, each followed by one Read to move on.
            reader.Read();
            if (reader.Name.Equals("Exclusions") && reader.MoveToAttribute("count"))
            {
                int count = int.Parse(reader.Value);
                reader.Read();

                for (int i = 0; i < count; i++)
                {
                    Range range = new Range();
                    range.Deserialize(reader, "A");
                    selection._exclusions.Add(range);
                    reader.Read();
                }

                // After out deserialization we expect that the reader will be on either
                // {Selection}   {/Selection}
                // with all it's containing items finished.
                reader.Read();
                reader.Read();
            }

            return selection;
        }

        #endregion

        #region Selection type evaluation

        /// <summary>
        /// Decides from the clicked range type first, then from the selector's data selection mode,
        /// the allow flags and where in the cell the click landed; any other range type yields
        /// None. A value cell clicked in its top part on the row equal to vScrollIndex, with column
        /// spanning allowed and no data selection, yields SpannedColumnValues; the same click lower
        /// in the cell yields Values when the selector allows value selection, and
        /// SpannedColumnValues otherwise.
        /// </summary>
        public static SelectionType GetSelectionType(GridDocument grid, IMatrixRange range, Position cellPosition, CellPositions inCelPosition, int vScrollIndex, bool allowColumnSpanSelection, bool allowRowSpanSelection)
        {
            SelectionType selectionType = SelectionType.None;

            if (range is FieldRange)
            {
                bool proposeColumnSpanSelection = !grid.Selector.IsDataSelection && allowColumnSpanSelection && (CellPositionsTools.IsTop(inCelPosition));
                if (proposeColumnSpanSelection)
                {
                    selectionType = SelectionType.SpannedColumn;
                }
                else
                {
                    selectionType = SelectionType.TopHeaders;
                }
            }
            else if (range is MemberRange)
            {
                // Vertical members map to row kinds: data selection comes first, then a left-side
                // click with row spanning allowed, then a top-side click on the row at
                // vScrollIndex; anything else selects row members.
                if (range.Direction == LayoutDirection.vertical)
                {
                    bool proposeRowSpanSelection = !grid.Selector.IsDataSelection && (allowRowSpanSelection) && (CellPositionsTools.IsLeft(inCelPosition));
                    bool proposeColumnMemberSpanSelection = !grid.Selector.IsDataSelection && CellPositionsTools.IsTop(inCelPosition) && cellPosition.Row == vScrollIndex;

                    if (grid.Selector.IsDataSelection)
                    {
                        selectionType = SelectionType.SingleDimensionRowMembersOnly;
                    }
                    else if (proposeRowSpanSelection)
                    {
                        selectionType = SelectionType.SpannedRow;
                    }
                    else if (proposeColumnMemberSpanSelection)
                    {
                        selectionType = SelectionType.SpannedColumnMembers;
                    }
                    else
                    {
                        selectionType = SelectionType.RowMembers;
                    }
                }
                else
                {
                    // For horizontal members data selection is checked first below, so
                    // SpannedColumn is chosen only when column spanning is allowed and the click
                    // is in the cell's top part.
                    bool proposeColumnSpanSelection = allowColumnSpanSelection && (CellPositionsTools.IsTop(inCelPosition)) && (cellPosition.Row == 1 || !grid.Selector.IsDataSelection);

                    if (grid.Selector.IsDataSelection)
                    {
                        selectionType = SelectionType.SingleDimensionColumnMembersOnly;
                    }
                    else if (proposeColumnSpanSelection)
                    {
                        selectionType = SelectionType.SpannedColumn;
                    }
                    else
                    {
                        selectionType = SelectionType.TopHeaders;
                    }
                }
            }
            else if (range is ValueRange)
            {
                // In data selection mode a value click selects values before the allow flags or
                // the click spot are looked at.
                if (grid.Selector.IsDataSelection)
                {
                    return SelectionType.Values;
                }

                bool proposeColumnValuesSelection = allowColumnSpanSelection && (CellPositionsTools.IsTop(inCelPosition)) && (cellPosition.Row == vScrollIndex);

                if (proposeColumnValuesSelection)
                {
                    selectionType = SelectionType.SpannedColumnValues;
                }
                else if (grid.Selector.AllowValueSelection)
                {
                    selectionType = SelectionType.Values;
                }
                else
                {
                    selectionType = SelectionType.SpannedColumnValues;
                }
            }

            return selectionType;
        }

        /// <summary>
        /// Returns null for None; otherwise the new selection gets initSIRange as both Start and
        /// End, written to the fields directly, so the cache-clearing setters are bypassed on a
        /// fresh object.
        /// </summary>
        public static SelectionBase CreateSelection(SelectionType selectionType, Report report, Range initSIRange)
        {
            if (selectionType == SelectionType.None)
                return null;

            SelectionBase selection = null;

            switch (selectionType)
            {
                case SelectionType.All:
                    selection = new AllMatrixSelection(report);
                    break;
                case SelectionType.AllHeaders:
                    selection = new AllHeadersSelection(report);
                    break;
                case SelectionType.AllTopHeaders:
                    selection = new AllTopHeadersSelection(report);
                    break;
                case SelectionType.SpannedColumn:
                    selection = new ColumnSpanSelection(report);
                    break;
                case SelectionType.SpannedColumnValues:
                    selection = new ColumnSpanValuesSelection(report);
                    break;
                case SelectionType.SpannedColumnMembers:
                    selection = new ColumnSpanMembersSelection(report);
                    break;
                case SelectionType.SpannedRow:
                    selection = new RowSpanSelection(report);
                    break;
                case SelectionType.Values:
                    selection = new ValueSelection(report);
                    break;
                case SelectionType.RowMembers:
                    selection = new RowMembers(report);
                    break;
                case SelectionType.TopHeaders:
                    selection = new TopHeadersSelection(report);
                    break;
                case SelectionType.SingleDimensionColumnMembersOnly:
                    selection = new SingleDimensionColumnsHeadersSelection(report);
                    break;
                case SelectionType.SingleDimensionRowMembersOnly:
                    selection = new SingleDimensionRowMembers(report);
                    break;
                case SelectionType.SingleValue:
                    selection = new SingleValueSelection(report);
                    break;
            }

            selection._end = selection._start = initSIRange;

            return selection;
        }

        #endregion
    }
}
