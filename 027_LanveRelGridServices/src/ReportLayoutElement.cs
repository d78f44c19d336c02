/*
 * Base for laid-out report elements, holding size, direction, anchor, location, offset and
 * optional header and footer. The direction decides which extent accumulates: vertical elements
 * add header and footer heights to their height, horizontal ones add widths, and RestartLayout
 * zeroes that same extent.
 */
using System.Runtime;


namespace LanveRel.GridServices {
    public class ReportLayoutElement : ReportElement, IReportLayoutElement {
        protected int height;
        protected int width;
        protected LayoutDirection direction = LayoutDirection.vertical;
        protected IReportLayoutElement anchor;
        protected ReportPoint location = new ReportPoint();
        protected ReportPoint offset = new ReportPoint();
        protected ReportLayoutElement header = null;
        protected ReportLayoutElement footer = null;
        protected int size = -1;
        public ReportLayoutElement()
            : base() {
        }
        public ReportLayoutElement(IReportLayoutElement parent)
            : base(parent) {
        }
        /// <summary>
        /// Location and Offset return the same mutable point objects, so callers change coordinates
        /// through them, as GenerateNewBody does.
        /// </summary>
        public ReportPoint Location {
            get { return location; }
        }
        public ReportPoint Offset {
            get { return offset; }
        }
        public IReportLayoutElement Anchor {
            get { return anchor; }
            set { anchor = value; }
        }
        public virtual int Width {
            get { return width; }
            set { this.width = value; }
        }
        public virtual int Height {
            get { return height; }
            set { height = value; }
        }
        public ReportLayoutElement Header {
            get { return this.header; }
        }

        public ReportLayoutElement Footer {
            get { return this.footer; }
        }

        /// <summary>
        /// A horizontal element adds header and footer widths, which are read without a null check,
        /// so both must exist. Example: header 10, width 50, footer 5 give 65.
        /// </summary>
        public virtual int TotalWidth {
            get {
                if (this.direction == LayoutDirection.vertical)
                    return this.width;
                else
                    return this.Header.Width + this.width + this.Footer.Width;
            }
        }

        /// <summary>
        /// Mirror of TotalWidth: a vertical element adds header and footer heights, so both must be
        /// set.
        /// </summary>
        public virtual int TotalHeight {
            get {
                if (this.direction == LayoutDirection.vertical)
                    return this.Header.Height + this.height + this.Footer.Height;
                else
                    return this.height;
            }
        }

        public int Size {
            get { return size; }
            set { size = value; }
        }
        public LayoutDirection Direction {
            get { return direction; }
            set { this.direction = value; }
        }
        /// <summary>
        /// Zeroes only the extent that grows along the direction; the cross extent keeps its value.
        /// </summary>
        public virtual void RestartLayout() {
            if (this.direction == LayoutDirection.vertical)
                height = 0;
            else
                width = 0;
        }
    }
}
