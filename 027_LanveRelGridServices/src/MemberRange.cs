using System;
using Prism.Libraries.QuestionComposition.Data;
using System.Drawing;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using System.Linq;

using LanveRel.GridServices.Appearance;
namespace LanveRel.GridServices
{
    public class MemberRange : MatrixRangeBase
    {
        private string cachedMaskedValue;
        protected SlicerRange slicerRange;
        protected SlicerRange parentSlicerRange;
        protected IMember member;
        protected LevelRange levelRange;
        /// <summary>
        /// True if this MemberRange is the first member added to a DimensionRange/SlicerRange
        /// </summary>
        protected bool newSlicer;
        /// <summary>
        /// Potential children that have not yet been constructed. Used to collapse the node without constructing ALL children.
        /// </summary>
        protected string[] potentialChildren;
        protected bool isAggregation;
        protected int numericKey;
        /// <summary>
        /// (-1, -1) means not yet rendered; ClearCells restores it before a redraw.
        /// </summary>
        protected Point startingPoint = new Point(-1, -1);// Used in grid rendering.
        protected bool visible = true;
        private Size wordSizeForGivenStyle = new Size(0, 0);

        public MemberRange(IMember member, LayoutDirection direction)
            : base(member.Caption, member.UniqueName)
        {
            this.member = member;
            width = 1;
            height = 1;
            this.direction = direction;

        }
        public MemberRange(IMember member, LevelRange levelRange, SlicerRange slicerRange)
            : base(member.Caption, member.UniqueName)
        {
            this.member = member;
            this.levelRange = levelRange;
            this.slicerRange = slicerRange;
            this.member = member;
            this.direction = slicerRange.Direction;
            width = 1;
            height = 1;

        }
        public MemberRange(string value, string key, IMember member, LevelRange levelRange, SlicerRange slicerRange)
            : base(value, key)
        {
            this.member = member;
            this.levelRange = levelRange;
            this.slicerRange = slicerRange;
            this.member = member;
            this.direction = slicerRange.Direction;
            width = 1;
            height = 1;
        }

        public MemberRange(string value, string key, IMember member, LevelRange levelRange, SlicerRange slicerRange, int capacity)
            : base(value, key, capacity)
        {
            this.member = member;
            this.levelRange = levelRange;
            this.slicerRange = slicerRange;
            this.member = member;
            this.direction = slicerRange.Direction;
            width = 1;
            height = 1;

        }
        #region Public Properties

        /// <summary>
        /// True if this MemberRange is a CalculatedMember whose parent dimension is not Measure.
        /// </summary>
        public bool IsSubTotal
        {

            get
            {

                // A calculated member on a Measure dimension is a calculated measure, not a
                // subtotal.
                return Member is CalculatedMember && (Member as CalculatedMember).ParentDimension.DimensionType != DimensionTypes.Measure;

            }
        }

        public Report ParentReport
        {
            get
            {

                // Returns null whenever the owning slicer or panel is missing, so callers such as
                // IsTextWrapped need a fully attached range.
                if (this.SlicerRange != null && this.slicerRange.DimensionRange.PanelRange != null)
                {

                    return slicerRange.DimensionRange.PanelRange.Panel.Report;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Indicates whether this range has been modified by the user (this only checks styles, will return false if width / height changed, but style didn't).
        /// </summary>
        public bool IsModified
        {
            get
            {
                if (this.Direction == LayoutDirection.vertical)
                {
                    // Returns true when the current style differs from the default for its
                    // direction; a range with no current style yet has not been restyled. Any
                    // direction other than vertical or horizontal counts as modified.
                    return this.CurrentStyle != null && !this.CurrentStyle.Equals(StylesFactory.GetDefaultVerticalMemberRangeStyle());
                }
                else if (this.Direction == LayoutDirection.horizontal)
                    return this.CurrentStyle != null && !this.CurrentStyle.Equals(StylesFactory.GetDefaultHorizontalMemberRangeStyle());

                return true;
            }
        }
        /// <summary>
        /// Gets or sets the child MatrixRange of this MemberRange in the Matrix
        /// </summary>
        public override MatrixRangeCollection Children
        {
            get
            {
                if (children == null)
                    children = new MatrixRangeCollection();

                return children;
            }
        }
        /// <summary>
        /// When children are created dynamically it can cause performance issues so they are stored in this property
        /// and added to the Children coliection depending on user interaction in the UltraGrid
        /// </summary>
        public string[] PotentialChildren
        {
            get
            {
                if (children != null && children.Count > 0)
                {
                    // When no potential list was set, it falls back to the keys of the children
                    // that are built; it stays null if there are no children.
                    if (potentialChildren == null || potentialChildren.Length == 0)
                    {
                        potentialChildren = new string[children.Count];
                        //By default PotentialChildren will be all of the constrcuted children
                        for (int ctr = 0; ctr < children.Count; ctr++)
                        {
                            potentialChildren[ctr] = children[ctr].Key;
                        }
                    }
                }
                return potentialChildren;
            }
            set
            {
                potentialChildren = value;
            }
        }
        /// <summary>
        /// Gets the immediate SlicerRange that owns this range.
        /// </summary>
        public SlicerRange SlicerRange
        {
            get { return slicerRange; }
        }
        /// <summary>
        /// Gets the top-most(first) CustomSlicerRange of a nested slicer (if applicable)
        /// </summary>
        public SlicerRange CustomSlicerRange
        {
            get { return slicerRange.ParentSlicerRange; }
        }
        /// <summary>
        /// Sets the Key as the UniqueName of the Member
        /// No such thing as a "duplicate" member in a matrix and so we use the Member.UniqueName as the key to 
        /// utilize the underlying hash algorithm for quick lookups
        /// </summary>
        public override string Key
        {
            get
            {
                // Keyed by UniqueName, and the setter ignores assignments, so the collection
                // hashes the same value that was passed to the base constructor.
                return member.UniqueName;
            }
            set
            {
                // do nothing - a Member's Caption and UniuqeName are never blank and already have a theoretical "key"
            }
        }
        /// <summary>
        /// Gets the SlicerRange that contains the parent SlicerRanges.
        /// ParentSlicerRange is only set if a MemberSlicer resolving to the "ParentDimension" is added to a nested slicer.  
        /// </summary>
        public SlicerRange ParentSlicerRange
        {
            get { return parentSlicerRange; }
            set { parentSlicerRange = value; }
        }
        /// <summary>
        /// Gets the Parent LevelRange that contains this range
        /// </summary>
        public LevelRange LevelRange
        {
            get { return levelRange; }
        }
        /// <summary>
        /// Gets the IMember that this range represents.
        /// </summary>
        public IMember Member
        {
            get { return member; }
        }
        /// <summary>
        /// Gets a value that indicates whether or not the underlying Member is a CalculatedMember (True if formula, otherwise False)
        /// </summary>
        public bool IsFormula
        {
            get { return member is CalculatedMember; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether or not this MemberRange is an Aggregation.
        /// AggregationSlicer assigns this "alias".
        /// </summary>
        public bool IsAggregation
        {
            get { return isAggregation; }
            set { isAggregation = value; }
        }
        /// <summary>
        /// Gets or sets whether or not the MemberRange is the first member added to a DimensionRange AND the Slicer which is "adding" the Member is the first slicer on the dimension.
        /// Used to flag members added by Flat-Members as column headings but should not be indented (like members that appear in rows)
        /// </summary>
        internal bool NewSlicer
        {
            get { return newSlicer; }
            set { newSlicer = value; }
        }
        /// <summary>
        /// Gets or sets the coordinates of the Cell that is rendering this MemberRange.
        /// </summary>
        public Point StartingPoint
        {
            get { return startingPoint; }
            set { startingPoint = value; }
        }
        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }
        public int LevelIdent
        {
            get
            {
                // Indentation applies only to OLAP rows; column headers and non-OLAP sources get
                // 0.
                if (this.SlicerRange.Slicer.DataSource.ParentConnection.IsOlap == false || this.Direction == LayoutDirection.horizontal)
                    return 0;

                //Get the number of levels that the collection already has to get the diff index upstream
                LevelReadOnlyCollection levels = this.SlicerRange.Slicer.GetLevels();
                // Position of the member's level among the slicer's levels, plus one. An unknown
                // level (IndexOf -1) is treated as one past the deepest level.
                int diff = levels.IndexOf((Member as IMemberExpression).ParentLevel);
                diff++;
                if (diff <= 0)
                    diff = levels.Count + 1;

                // 10 units per level: the third level (index 2) gives 30, and with 4 levels an
                // unknown level gives 50.
                int resultIdent = diff * 10;
                return resultIdent;
            }
        }
        public bool IsColumnHeader
        {
            get { return this.Direction == LayoutDirection.horizontal; }
        }
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        public Size WordSizeForGivenStyle
        {
            get { return wordSizeForGivenStyle; }
            set { wordSizeForGivenStyle = value; }
        }
        public bool IsMeasure
        {
            get { return this.Member != null && (this.Member as IMemberExpression).ParentDimension != null && (this.Member as IMemberExpression).ParentDimension.DimensionType == DimensionTypes.Measure; }
        }

        /// <summary>
        /// Indicates whether or not the text should be wrapped(shown to user) over multiple lines.
        /// If the MemberRange is a measure (and trying to wrap a header) then treats like a normal MatrixRange
        /// If the MemberRange is for a dimension - then looks up and sets that value on the corresponding Dimension Range
        /// </summary>
        public override bool IsTextWrapped
        {
            get
            {
                if (this.IsMeasure)
                    return base.IsTextWrapped;

                // Non-measure wrapping is stored on the dimension's field range and shared by all
                // members of that dimension; it is false when no field range matches.
                foreach (DimensionFieldRange fieldRange in ParentReport.Matrix.GetAllFieldRanges().OfType<DimensionFieldRange>())
                {
                    if (fieldRange.Dimensionality == (this.member as IMemberExpression).ParentDimension)
                        return fieldRange.IsTextWrapped;
                }
                return false;
            }
            set
            {
                if (this.IsMeasure)
                {
                    base.IsTextWrapped = value;
                    return;
                }
                foreach (DimensionFieldRange fieldRange in ParentReport.Matrix.GetAllFieldRanges().OfType<DimensionFieldRange>())
                {
                    if (fieldRange.Dimensionality == (member as IMemberExpression).ParentDimension)
                    {
                        fieldRange.IsTextWrapped = value;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The masked value of the Member that is derived from DataBoundStyle (DataBoundStyle = the style of the Measure this range corresponds with)
        /// Used by IExportProcessor to retrieve "formatted" values.
        /// </summary>
        public override string Value
        {
            get
            {
                // Cached after the first read, so later style changes do not reformat the value;
                // an empty result is recomputed. A numeric mask takes precedence over a date mask.
                if (String.IsNullOrEmpty(cachedMaskedValue))
                {
                    Mask m;
                    if (DataBoundStyle != null && DataBoundStyle.TryGetValue(StyleProperties.NumericMaskProperty, out m))
                        cachedMaskedValue = m.ApplyOn(this.Member);
                    else if (DataBoundStyle != null && DataBoundStyle.TryGetValue(StyleProperties.DateTimeMaskProperty, out m))
                        cachedMaskedValue = m.ApplyOn(this.Member);
                    else
                        cachedMaskedValue = Member.Caption;
                }
                return cachedMaskedValue;
            }
            set
            {
                //Do not let user override the masked value if it is bound to aggregation style
                if (DataBoundStyle != null && (DataBoundStyle.HasAny(StyleProperties.NumericMaskProperty, StyleProperties.DateTimeMaskProperty)))
                    return;

                cachedMaskedValue = value;
            }
        }

        #endregion

        #region Public Methods

        public TupleSortType GetSortType(Report r, int row, int column)
        {
            if (!this.IsColumnHeader)
                return TupleSortType.None;

            TupleSortType sortType = TupleSortType.None;

            MatrixRangeCollection thisTuple = r.Matrix.GetRangeTupleByColumn(column, RangeTypes.Members);

            if (thisTuple == null)
                return TupleSortType.None;

            //Find if we have a sort for this tuple
            LanveRel.GridServices.Sorting.SortingInformation sortingInformation = r.Matrix.SortingInfoCollection.Where(sort => sort.ValuesTuple != null && sort.ValuesTuple.ToString().Equals(thisTuple.ToString())).FirstOrDefault();
            if (sortingInformation != null && sortingInformation.Type != Prism.Runtime.Common.Sorting.SortingType.None)
                sortType = sortingInformation.Type == Prism.Runtime.Common.Sorting.SortingType.Ascending ? TupleSortType.Ascending : TupleSortType.Descending;

            return sortType;
        }

        public override void Dispose()
        {
            // ClearCells does not recurse, so the children below are disposed individually. The
            // cast assumes every child is a MemberRange; any other type throws a null reference.
            this.ClearCells(true);
            if (children != null)
            {
                for (int ctr = 0; ctr < children.Count; ctr++)
                {
                    (children[ctr] as MemberRange).Dispose();
                }
                children.Clear();
                children = null;

            }
           
        }
        /// <summary>
        /// The recursive flag is not used here; only this range's cells and starting point are
        /// cleared.
        /// </summary>
        public void ClearCells(bool recursive)
        {
            if (cells != null)
            {
                //Clear these in order to have an accurate starting point for rendering as well
                //As correct positions for provided offsets
                startingPoint = new Point(-1, -1);
                cells.Clear();
            }
        }
       
        #endregion

        public MemberRange Clone()
        {
            // The copy keeps the member, level, slicer and formatter key, but not the styles,
            // size, visibility or cached value.
            var t = new MemberRange(this.member, this.levelRange, this.slicerRange);
            t.DataFormetterKey = this.DataFormetterKey;
            return t;
        }
    }
}
