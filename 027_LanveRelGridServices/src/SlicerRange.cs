using System;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using System.Drawing;
using LanveRel.GridServices.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices
{
    public class SlicerRange : MatrixRangeBase
    {
        #region Protected Data Members

        protected SlicerRange parentSlicerRange;
        protected DimensionRange dimensionRange;
        protected ISlicer slicer;
        protected MemberRange firstMemberRange;
        protected MemberRange lastMemberRange;
        protected ArrayList fieldRows;
        protected SlicerRangeCollection slicerRangeChildren;
        protected MatrixRangeCollection calcRanges;
        protected bool hasNestedParentSlicer;
        protected Point startingPoint = new Point(-1, -1);

        #endregion

        #region Constructor
        internal SlicerRange(DimensionRange dimensionRange)
        {
            this.dimensionRange = dimensionRange;
        }
        public SlicerRange(ISlicer slicer, DimensionRange dimensionRange)
            : base(slicer.Caption, slicer.UniqueID)
        {
            this.slicer = slicer;
            this.dimensionRange = dimensionRange;

        }
        public SlicerRange(string value, string key, ISlicer slicer, DimensionRange dimensionRange)
            : base(value, key)
        {
            this.slicer = slicer;
            this.dimensionRange = dimensionRange;
        }
        public SlicerRange(string value, string key, ISlicer slicer, DimensionRange dimensionRange, int capacity)
            : this(value, key, slicer, dimensionRange)
        {
            // Presized children replace any collection the base constructor created.
            children = new MatrixRangeCollection(capacity);
        }

        #endregion

        #region Properties
        public SlicerRangeCollection SlicerRangeChildren
        {
            get
            {
                if (slicerRangeChildren == null)
                    slicerRangeChildren = new SlicerRangeCollection();

                return slicerRangeChildren;
            }
        }
        public ArrayList FieldRows
        {
            get
            {
                if (fieldRows == null)
                    fieldRows = new ArrayList();

                return fieldRows;
            }
        }
        /// <summary>
        /// Gets the underlying DimensionRange (LevelsRange-->MemberRange)
        /// </summary>
        public DimensionRange DimensionRange
        {
            get { return dimensionRange; }
        }
        /// <summary>
        /// Gets the underlying Slicer
        /// </summary>
        public ISlicer Slicer
        {
            get { return slicer; }
        }
        /// <summary>
        ///Gets or sets the first MemberRange added (purely for reference purposes. Does Not Guarantee that the member is in the hierarchy)
        /// </summary>
        public MemberRange FirstMemberRange
        {
            get { return firstMemberRange; }
        }
        /// <summary>
        /// Gets or sets the last MemberRange added (purely for reference purposes. Does Not Guarantee that the member is in the hierarchy) 
        /// </summary>
        public MemberRange LastMemberRange
        {
            get { return lastMemberRange; }
        }
        /// <summary>
        /// Gets the immediate parent SlicerRange of this Range. Used when the parent (in a nested slicer) slices on the same dimenion as the child
        /// For example: If the first slicer was a DataSource-->ChildRestrict(ParentDimension, DrugName.Member[Y]), the SlicerRange holding DrugName.Member[Y] would be considered the ParentSlicerRange
        /// This required in order to calculate the EXISTS piece of the MDX query when drilling through
        /// </summary>
        public SlicerRange ParentSlicerRange
        {
            get { return parentSlicerRange; }
            set { parentSlicerRange = value; }
        }
        /// <summary>
        /// If true, there are nested parent sliers, false otherwise.
        /// </summary>
        public bool HasNestedParentSlicers
        {
            get { return hasNestedParentSlicer; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether or not this MatrixRange is selected. 
        /// Cannot modify a SlicerRange's selected status from the UI. Slicers are thus only "selectable" based on styling. 
        /// MemberRanges however, can be selected.
        /// </summary>
        public override bool Selected
        {
            get { return base.Selected; }
            set
            {
                this.selected = value;
            }
        }
        /// <summary>
        /// Gets or sets the starting point this SlicerRange is being rendered from (if it has been rendered).
        /// This is used when the adjacent MatrixRanges of this SlicerRange need to be removed or moved.
        /// </summary>
        public Point StartingPoint
        {
            get { return startingPoint; }
            set { startingPoint = value; }
        }

        #endregion

        #region Methods

        public virtual void ClearCells(bool recursive)
        {
            // Resetting to (-1, -1) marks the range unrendered. The cells collection must exist,
            // or Clear throws.
            startingPoint = new Point(-1, -1);
            cells.Clear();
            if (recursive)
            {
                // Children are cleared whether or not nested slicer children exist.
                if (slicerRangeChildren != null)
                {
                    for (int ctr = 0; ctr < slicerRangeChildren.Count; ctr++)
                    {
                        slicerRangeChildren[ctr].ClearCells(recursive);
                    }
                }
                if (children != null)
                {
                    for (int ctr = 0; ctr < children.Count; ctr++)
                    {
                        if (children[ctr] is MemberRange)
                            (children[ctr] as MemberRange).ClearCells(true);
                    }
                }
            }
        }
        public Rectangle GetRectangle()
        {
            // Needs at least one cell. The rectangle spans from the first cell to the last cell.
            System.Drawing.Rectangle rect1 = cells[0].GetRectangle();
            System.Drawing.Rectangle rect2 = cells[cells.Count - 1].GetRectangle();
            return System.Drawing.Rectangle.Union(rect1, rect2);
        }
        public CalculationRange AddNewCalculation(string formula, int index)
        {
            // The index argument is not used; the calculation is always appended at the end.
            CalculationRange range = new CalculationRange("Total:", formula, this);
            children.Add(range);
            footerCalculations.Add(range);
            return range;
        }
        public virtual void RemoveCalculation(CalculationRange calcRange)
        {
            children.Remove(calcRange);
            footerCalculations.Remove(calcRange);
            calcRange.Dispose();
        }

        public MemberRange AddNewMember(IMember member, LevelRange levelRange)
        {
            MemberRange memberRange = new MemberRange(member.Caption, member.UniqueName, member, levelRange, this);

            // The first member is recorded only when the collection is empty; lastMemberRange is
            // updated on every add.
            if (this.Children.Count == 0)
                firstMemberRange = memberRange;

            Children.Add(memberRange);

            lastMemberRange = memberRange;
            //Set colors for default, highlight, & select

            if (dimensionRange.Direction == LayoutDirection.vertical)
            {
                memberRange.DefaultStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_DEFAULT_STYLE");
                memberRange.HighlightStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HIGHLIGHT_STYLE");
                memberRange.SelectionStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_SELECT_STYLE");
            }
            else
            {
                memberRange.DefaultStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HORIZ_DEFAULT_STYLE");
                memberRange.HighlightStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HORIZ_HIGHLIGHT_STYLE");
                memberRange.SelectionStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HORIZ_SELECT_STYLE");

            }

            if (this.Slicer is Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer)
            {
                // Keeps the member slicer's parameter list in step with the grid and avoids adding
                // the same UniqueName twice.
                if (!(this.Slicer as MemberSlicer).Parameters[0].Value.AsReadOnlyDictionary.Contains(member.UniqueName))
                    (this.Slicer as MemberSlicer).Parameters[0].Value.Append(member);
            }
            return memberRange;
        }
        public MemberRange AddNewMemberFromStruct(MemberRangeStruct mStruct)
        {

            // Valid only for MemberSlicer; the member must already be in the first parameter, or
            // the member is null and the lines below throw.
            IMember member = (Slicer as MemberSlicer).Parameters[0].Value[mStruct.UniqueName] as IMember;
            LevelRange levelRange = dimensionRange.Children[((member as IMemberExpression).ParentLevel as ILevel).UniqueName] as LevelRange;
            if (levelRange == null)
            {
                levelRange = new LevelRange((member as IMemberExpression).ParentLevel, this.dimensionRange, null);
                // A new level copies its styles from the dimension's first level, so the dimension
                // needs at least one level.
                levelRange.DefaultStyle = dimensionRange.Children[0].DefaultStyle;
                levelRange.HighlightStyle = dimensionRange.Children[0].HighlightStyle;
                levelRange.Direction = dimensionRange.Direction;
                dimensionRange.AddLevel(levelRange);

            }


            MemberRange range = this.AddNewMember(member, levelRange);

            range.Direction = this.Direction;
            range.IsAggregation = mStruct.IsAggregation;

            range.Visible = mStruct.IsVisible;
            range.DataBoundStyle = mStruct.DataBoundStyle;

            return range;
        }
        public MemberRange InsertNewMember(int index, IMember member, LevelRange levelRange)
        {
            MemberRange memberRange = new MemberRange(member.Caption, member.UniqueName, member, levelRange, this);

            if (this.Children.Count == 0)
                firstMemberRange = memberRange;

            // An index past the end appends instead of throwing.
            if (index >= Children.Count)
                Children.Add(memberRange);
            else
                Children.Insert(index, memberRange);

            lastMemberRange = memberRange;

            return memberRange;
        }
        public MemberRange NextMemberRange()
        {
            return null;
        }
        public int CountVisibleLevels()
        {
            Hashtable levelsFound = new Hashtable(this.DimensionRange.Dimensionality.Levels.Count);
            MemberRange tmpRange = null;

            int count = 0;
            //Count the distinct number of cells.  This is actually the count
            //of Levels...Knowing this we can insert the ServerLevelRange object
            //as the first member row if count == more than one
            for (int ctr = 0; ctr < children.Count; ctr++)
            {
                tmpRange = children[ctr] as MemberRange;
                if (!levelsFound.ContainsKey((tmpRange.Member as IMemberExpression).ParentLevel.UniqueName))
                {
                    levelsFound.Add((tmpRange.Member as IMemberExpression).ParentLevel.UniqueName, null);
                    count++;
                }
                // Counting stops at 2, because callers only need to know whether more than one
                // level appears; the result is 0, 1 or 2.
                if (count > 1)
                    break;
            }

            return count;
        }

        public override void Dispose()
        {
            // Recursive clearing runs before the children are disposed, because disposal drops the
            // children collection.
            this.ClearCells(true);
            if (children != null)
            {
                for (int ctr = 0; ctr < children.Count; ctr++)
                {
                    if (children[ctr] is MemberRange)
                        (children[ctr] as MemberRange).Dispose();
                }
                children.Clear();
                children = null;

            }

            base.Dispose();
        }

        #endregion

    }
}
