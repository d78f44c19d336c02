/*
 * Represents a ReportPanel as a matrix range whose children are its dimension ranges. Both
 * constructors copy the panel's direction and size the range from the panel's empty width or
 * height. The remaining members read the panel's location, size and sections for capacity checks,
 * rectangles and hit tests, so the panel must be non-null.
 */
using System;
#region Prism
using Prism.Libraries.QuestionComposition;
using System.Drawing;

#endregion

namespace LanveRel.GridServices
{
    public class PanelRange : MatrixRangeBase
    {
        #region variables
        private ReportPanel panel = null;
        #endregion

        #region constructors
        public PanelRange(String value, String key, ReportPanel panel)
            : base(value, key)
        {
            this.panel = panel;
            this.Direction = panel.Direction;
            // Vertical panels take EmptyWidth as both width and size. Any other direction takes
            // EmptyHeight as height and size, leaving the other dimension as the base set it.
            if (this.direction == LayoutDirection.vertical)
            {
                this.width = panel.EmptyWidth;
                this.size = panel.EmptyWidth;
            }
            else
            {
                this.height = panel.EmptyHeight;
                this.size = panel.EmptyHeight;
            }
        }

        /// <summary>
        /// Sizes the range the same way as the keyed constructor but hands only a value to the
        /// base.
        /// </summary>
        public PanelRange(String value, ReportPanel panel)
            : base(value)
        {
            this.panel = panel;
            this.Direction = panel.Direction;
            if (this.direction == LayoutDirection.vertical)
            {
                this.width = panel.EmptyWidth;
                this.size = panel.EmptyWidth;
            }
            else
            {
                this.height = panel.EmptyHeight;
                this.size = panel.EmptyHeight;
            }
        }
        #endregion

        #region properties
        public bool IsEmpty
        {
            // Looks at the panel's sections, not at the child ranges, so a panel with child ranges
            // but no sections still counts as empty.
            get { return panel.Sections.Count == 0; }
        }

        public ReportPanel Panel
        {
            get { return panel; }
        }

        public MatrixRangeCollection DimensionRanges
        {
            get { return Children; }
        }
        #endregion

        #region methods

        public bool HasReachedMaxDimensions()
        {

                // A maximum of -1 means no limit, so the panel never reports itself full.
                if (panel.MaximumDimensionCount == -1)
                    return false;

                // Exact match only. With a maximum of 3, three children return true.
                return Children.Count == panel.MaximumDimensionCount;
         

        }

        public Rectangle GetRectangle()
        {
          return new Rectangle(panel.Location.X, panel.Location.Y, panel.Width, panel.Height );
        }

        public Rectangle GetRectangle(bool withFields)
        {
            if(withFields)
                return new Rectangle(panel.Location.X, panel.Location.Y, panel.Width, panel.Height);
            else
                return new Rectangle(panel.Location.X, panel.Location.Y + panel.Sections[0].HeaderRows.CountVisibleRows, panel.Width, panel.Height - panel.Sections[0].HeaderRows.CountVisibleRows);
        }
        
        public bool ContainsPosition(int row, int col)
        {
             // Both bounds are inclusive. A panel at X 0 with width 4 accepts columns 0 through 4;
             // rows are checked against Y and Height the same way.
             if( row  >= panel.Location.Y && row <= (panel.Location.Y + panel.Height)
                 &&  col >= panel.Location.X && col <= (panel.Location.X + panel.Width)
             )
              return true;
              else
                   return false;
        }
        #endregion
    }
}
