/*
 * Mutable layout coordinate with optional X and Y anchor elements, both null unless set. When used
 * as a panel's offset, ReportPanel.RestartLayout adds the anchors' far edges (Location plus
 * TotalWidth or TotalHeight) to the position. GetPoint converts only the coordinates into a
 * System.Drawing.Point and leaves the anchors out.
 */
namespace LanveRel.GridServices
{
	public class ReportPoint
	{
        private int x, y;
        private IReportLayoutElement yAnchor = null;
        private IReportLayoutElement xAnchor = null;

        public ReportPoint()
        {
            this.X = 0;
            this.Y = 0;
        }
        public ReportPoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
        public int X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public int Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
        /// <summary>
        /// When set on an offset, pushes the element below this anchor's bottom edge. Null means no
        /// vertical anchoring.
        /// </summary>
        public IReportLayoutElement YAnchor 
        {
            get
            {
                return this.yAnchor;
            }
            set
            {
                this.yAnchor = value;
            }
        }
        /// <summary>
        /// When set on an offset, pushes the element to the right of this anchor's right edge. Null
        /// means no horizontal anchoring.
        /// </summary>
        public IReportLayoutElement XAnchor
        {
            get
            {
                return this.xAnchor;
            }
            set
            {
                this.xAnchor = value;
            }
        }

        public System.Drawing.Point GetPoint() 
        {
            return new System.Drawing.Point(this.x, this.y);
        }
    }
}
