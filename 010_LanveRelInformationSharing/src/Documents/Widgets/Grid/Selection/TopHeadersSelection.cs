/*
 * Defines selections for column headers, row members and the value area. Each turns the matrix
 * ranges it holds into grid rectangles and answers whether a grid position belongs to it.
 * CollectMembers appends the IMember objects behind the selection's ranges to a caller-supplied
 * list. GetAllRanges builds _cachedAllRanges once, removing duplicate rectangles with a dictionary
 * keyed by Range. Contains resolves a position to its matrix range through GridView and checks
 * membership, or, for values, tests rectangles. IsSupported narrows base.IsSupported by range
 * type, layout direction or the anchor row, column or cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanveRel.GridServices;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.Visualization.SIGrid;
using LanveRel.GridServices.Matrix;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using System.Drawing.Drawing2D;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    /// <summary>
    /// Represents the selection of all top headers (including nested) in the report.
    /// </summary>
    public class TopHeadersSelection : SelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TopHeadersSelection class.
        /// </summary>
        public TopHeadersSelection(LanveRel.GridServices.Report host, SelectionType selectionType)
            : base(host, selectionType)
        {
            // Shared by the single-argument constructor and by subclasses passing their own
            // selection type; every one gets mode None unless the subclass resets it.
            SelectionMode = RangeSelectionMode.None;
        }

        /// <summary>
        /// Initializes a new instance of the TopHeadersSelection class.
        /// </summary>
        public TopHeadersSelection(LanveRel.GridServices.Report host)
            : this(host, SelectionType.TopHeaders)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Throws through VerifyNotNull when members is null. Ranges that are not MemberRange, such
        /// as field ranges, are skipped, so only member headers add entries.
        /// </summary>
        internal override void CollectMembers(List<Prism.Libraries.QuestionComposition.Data.IMember> members)
        {
            PrismNullArgumentException.VerifyNotNull(members, "members");

            MatrixRangeCollection matrixRanges = GetMatrixRanges();
            for (int i = 0; i < matrixRanges.Count; i++)
            {
                if (matrixRanges[i] is MemberRange)
                {
                    members.Add((matrixRanges[i] as MemberRange).Member);
                }
            }
        }

        //Gets matrix ranges for the selection.
        public override List<LanveRel.Visualization.SIGrid.Range> GetAllRanges()
        {
            // Built only while the cache is null; an existing list, even an empty one, is returned
            // unchanged. Every cell of every matrix range becomes one Range from its rectangle.
            // matNames keeps a cell shared by two matrix ranges from appearing twice, and list
            // order follows range then cell enumeration.
            if (_cachedAllRanges == null)
            {
                _cachedAllRanges = new List<LanveRel.Visualization.SIGrid.Range>();
                LanveRel.Visualization.SIGrid.Range range = new LanveRel.Visualization.SIGrid.Range();

                Position currPos = Position.Empty;

                Dictionary<LanveRel.Visualization.SIGrid.Range, bool> matNames = new Dictionary<LanveRel.Visualization.SIGrid.Range, bool>();
                for (int i = 0; i < GetMatrixRanges().Count; i++)
                {
                    IDictionaryEnumerator ide = GetMatrixRanges()[i].Cells.GetEnumerator();
                    while (ide.MoveNext())
                    {
                        ICell cell = ide.Value as ICell;
                        range = new LanveRel.Visualization.SIGrid.Range(cell.GetRectangle());

                        if (!matNames.ContainsKey(range))
                        {
                            _cachedAllRanges.Add(range);
                            matNames.Add(range, true);
                        }
                    }
                } // for each matrixRange
            } // if (_cachedAllRanges == null)

            return _cachedAllRanges;

        }

        /// <summary>
        /// A position counts only if the matrix range GridView resolves at that point is one of
        /// this selection's ranges. Exclusions and positions with no range give false.
        /// </summary>
        public override bool Contains(LanveRel.Visualization.SIGrid.Position position, bool checkAdditionalRanges)
        {
            if (_exclusions.Any(e => e.Contains(position)))
                return false;

            bool isColumn;
            IMatrixRange range = GridView.GetMatrixRangeFromPosition(Report, ref position, out isColumn);
            if (range == null)
                return false;
            if (!GetMatrixRanges().Contains(range))
                return false;

            return true;
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Horizontal headers may be field or member ranges. Vertical ones must be field
            // ranges.
            return base.IsSupported(range, position) && ((range.Direction == LayoutDirection.horizontal && (range is FieldRange || range is MemberRange)) ||
                                       (range.Direction == LayoutDirection.vertical && range is FieldRange));
        }

        #endregion
    }

    public class SingleDimensionColumnsHeadersSelection : TopHeadersSelection
    {
        /// <summary>
        /// Initializes a new instance of the SingleDimensionColumnsHeadersSelection class.
        /// </summary>
        public SingleDimensionColumnsHeadersSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.SingleDimensionColumnMembersOnly)
        {
            // Replaces the None mode set by the TopHeadersSelection constructor.
            SelectionMode = RangeSelectionMode.Second | RangeSelectionMode.Third | RangeSelectionMode.Fourth;
        }

        /// <summary>
        /// Unlike the base override, no type check is made: every collected range is expected to be
        /// a MemberRange, and any other entry would make the member access fail.
        /// </summary>
        internal override void CollectMembers(List<Prism.Libraries.QuestionComposition.Data.IMember> members)
        {
            PrismNullArgumentException.VerifyNotNull(members, "members");

            MatrixRangeCollection matrixRanges = GetMatrixRanges();
            for (int i = 0; i < matrixRanges.Count; i++)
            {
                members.Add((matrixRanges[i] as MemberRange).Member);
            }
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Limits the selection to member headers on the same row as the range the selection
            // started from.
            return base.IsSupported(range, position) && range is MemberRange && position.Start.Row == this.Start.Start.Row;
        }
    }

    /// <summary>
    /// Represents the selection of all row members (including nested) in the report.
    /// </summary>
    public class RowMembers : SelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the RowMembers class.
        /// </summary>
        public RowMembers(LanveRel.GridServices.Report host, SelectionType selectionType)
            : base(host, selectionType)
        {
            // Set for both constructors, including the one subclasses call with their own
            // selection type.
            SelectionMode = RangeSelectionMode.Second | RangeSelectionMode.Third | RangeSelectionMode.Fourth;
        }

        /// <summary>
        /// Initializes a new instance of the RowMembers class.
        /// </summary>
        public RowMembers(LanveRel.GridServices.Report host)
            : this(host, SelectionType.RowMembers)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Every range in GetMatrixRanges is expected to be a MemberRange; the cast is used without
        /// a null check.
        /// </summary>
        internal override void CollectMembers(List<Prism.Libraries.QuestionComposition.Data.IMember> members)
        {
            PrismNullArgumentException.VerifyNotNull(members, "members");

            MatrixRangeCollection matrixRanges = GetMatrixRanges();
            for (int i = 0; i < matrixRanges.Count; i++)
            {
                members.Add((matrixRanges[i] as MemberRange).Member);
            }
        }

        //Gets matrix ranges for the selection.
        public override List<LanveRel.Visualization.SIGrid.Range> GetAllRanges()
        {
            // Unlike TopHeadersSelection, an empty cache is also rebuilt, so a call made before
            // any ranges exist does not leave an empty list fixed. Cells are de-duplicated by
            // their rectangle in the same way.
            if (_cachedAllRanges == null || _cachedAllRanges.Count == 0)
            {
                _cachedAllRanges = new List<LanveRel.Visualization.SIGrid.Range>();
                LanveRel.Visualization.SIGrid.Range range = new LanveRel.Visualization.SIGrid.Range();
                Position currPos = Position.Empty;
                Dictionary<LanveRel.Visualization.SIGrid.Range, bool> matNames = new Dictionary<LanveRel.Visualization.SIGrid.Range, bool>();

                for (int i = 0; i < GetMatrixRanges().Count; i++)
                {
                    IDictionaryEnumerator ide = GetMatrixRanges()[i].Cells.GetEnumerator();
                    while (ide.MoveNext())
                    {
                        ICell cell = ide.Value as ICell;
                        range = new LanveRel.Visualization.SIGrid.Range(cell.GetRectangle());

                        if (!matNames.ContainsKey(range))
                        {
                            _cachedAllRanges.Add(range);
                            matNames.Add(range, true);
                        }
                    }
                } // for each matrixRange
            } // if (_cachedAllRanges == null)

            return _cachedAllRanges;

        }

        /// <summary>
        /// Same membership test as TopHeadersSelection: the matrix range found at the position must
        /// be one of this selection's ranges.
        /// </summary>
        public override bool Contains(LanveRel.Visualization.SIGrid.Position position, bool checkAdditionalRanges)
        {
            if (_exclusions.Any(e => e.Contains(position)))
                return false;

            bool isColumn;
            IMatrixRange range = GridView.GetMatrixRangeFromPosition(Report, ref position, out isColumn);
            if (range == null)
                return false;
            if (!GetMatrixRanges().Contains(range))
                return false;

            return true;
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Row members are the vertical member ranges.
            return base.IsSupported(range, position) && range is MemberRange && range.Direction == LayoutDirection.vertical;
        }

        #endregion
    }

    public class SingleDimensionRowMembers : RowMembers
    {
        public SingleDimensionRowMembers(LanveRel.GridServices.Report host)
            : base(host, SelectionType.SingleDimensionRowMembersOnly)
        {
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Adds the requirement that the range start in the same column as the selection's
            // starting range.
            return base.IsSupported(range, position) && position.Start.Column == this.Start.Start.Column;
        }
    }

    /// <summary>
    /// Represents the selection of value area of the report.
    /// </summary>
    public class ValueSelection : SelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ValueSelection class.
        /// </summary>
        public ValueSelection(LanveRel.GridServices.Report host, SelectionType selection)
            : base(host, selection)
        {
            // Sixth is the only mode flag set for value selections.
            SelectionMode = RangeSelectionMode.Sixth;
        }

        /// <summary>
        /// Initializes a new instance of the ValueSelection class.
        /// </summary>
        public ValueSelection(LanveRel.GridServices.Report host)
            : this(host, SelectionType.Values)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the matrix range at the top-left corner of each rectangle from GetAllRanges. It
        /// adds a member only where that range is a MemberRange and silently skips other kinds.
        /// </summary>
        internal override void CollectMembers(List<Prism.Libraries.QuestionComposition.Data.IMember> members)
        {
            PrismNullArgumentException.VerifyNotNull(members, "members");

            MemberRange rowMemberRange;

                List<LanveRel.Visualization.SIGrid.Range> allranges = GetAllRanges();

                for (int i = 0; i < allranges.Count; i++)
                {
                    rowMemberRange = Report.Matrix.FindRangeFromPosition(allranges[i].Start.Row, allranges[i].Start.Column) as MemberRange;
                    if (rowMemberRange!=null)
                        members.Add(rowMemberRange.Member);
                }
        }

        /// <summary>
        /// Relies on base.GetAllRanges having stored at least one rectangle in _cachedAllRanges,
        /// because entry 0 is treated as the main value block. Further merged ranges are then
        /// gathered around it in two passes. Anything inside entry 0 or already recorded in
        /// matNames is dropped.
        /// </summary>
        public override System.Collections.Generic.List<LanveRel.Visualization.SIGrid.Range> GetAllRanges()
        {
            if (_cachedAllRanges == null)
            {
                base.GetAllRanges();

                int i;
                LanveRel.Visualization.SIGrid.Range range;
                LanveRel.GridServices.IMatrixRange matrixRange;


                Position currPos = Position.Empty;

                // take them from a row at a time...
                int count;

                count = Report.RowSets.Count;

                int enumeration = Report.ColumnSets.Count;

                Dictionary<LanveRel.Visualization.SIGrid.Range, bool> matNames =
                    new Dictionary<LanveRel.Visualization.SIGrid.Range, bool>();

                // First pass: i runs over column indices 0 to RowSets.Count - 1, and j over the
                // rows of the main block. With RowSets.Count 2 and block rows 4–6, it probes (4,0)
                // through (6,0) and then (4,1) through (6,1). Excluded rows or columns are
                // skipped.
                for (i = 0; i < count; i++)
                {
                    for (int j = _cachedAllRanges[0].Start.Row; j <= _cachedAllRanges[0].End.Row; j++)
                    {
                        currPos = new Position(j,i);

                        if (_exclusions.Any(e => e.ContainsRow(j) || e.ContainsColumn(i)))
                            continue;

                        bool isColumn;
                        matrixRange = GridView.GetMatrixRangeFromPosition(Report, ref currPos, out isColumn);
                        if (matrixRange != null)
                        {
                            range = LanveRel.InformationSharing.CanvasViews.Sheet.GridView.GetMatrixRangeMergedRange(Report, matrixRange, currPos);
                            // because there is a chance of duplication , we introduced one more if condition 
                            if (!_cachedAllRanges[0].Contains(range) && !matNames.ContainsKey(range))
                            {
                                _cachedAllRanges.Add(range);
                                matNames.Add(range, true);
                            }
                        }
                    } // for j
                } // for i

                // code required in case of hidden BMP items
                for (i = 1; i <= enumeration; i++)
                {
                    for (int j = _cachedAllRanges[0].Start.Column; j <= _cachedAllRanges[0].End.Column; j++)
                    {
                        currPos = new Position(i, j);

                        if (_exclusions.Any(e => e.Contains(currPos)))
                            continue;

                        bool isColumn;
                        matrixRange = GridView.GetMatrixRangeFromPosition(Report, ref currPos, out isColumn);
                        if (matrixRange != null)
                        {
                            range = LanveRel.InformationSharing.CanvasViews.Sheet.GridView.GetMatrixRangeMergedRange(Report, matrixRange, currPos);
                            // because there is a chance of duplication , we introduced one more if condition 
                            if (!_cachedAllRanges[0].Contains(range) && !matNames.ContainsKey(range))
                            {
                                _cachedAllRanges.Add(range);
                                matNames.Add(range, true);
                            }
                        }
                    } // for j
                }
            }
            return _cachedAllRanges;
        }

        /// <summary>
        /// Exclusions always win. Without checkAdditionalRanges only the main Range is tested. With
        /// it, every rectangle from GetAllRanges is tried, including the header ranges gathered
        /// around the block.
        /// </summary>
        public override bool Contains(LanveRel.Visualization.SIGrid.Position position, bool checkAdditionalRanges)
        {
            if (_exclusions.Any(e => e.Contains(position)))
                return false;

            if (!checkAdditionalRanges)
                return Range.Contains(position);
            else
            {
                List<LanveRel.Visualization.SIGrid.Range> allranges = GetAllRanges();
                for (int i = 0; i < allranges.Count; i++)
                {
                    LanveRel.Visualization.SIGrid.Range range = allranges[i];
                    if (range.Contains(position))
                        return true;
                }

                return false;
            }
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Only ValueRange cells can join a value selection.
            return base.IsSupported(range, position) && range is ValueRange;
        }

        #endregion
    }

    public class SingleValueSelection : ValueSelection
    {
        public SingleValueSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.SingleValue)
        {
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Accepts a range only if it equals the selection's Start exactly.
            return base.IsSupported(range, position) && position.Equals(this.Start);
        }
    }
}
