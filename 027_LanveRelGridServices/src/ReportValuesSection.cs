/*
 * Places a values section relative to one or two anchor elements, as the anchor mode selects: it
 * sits to the right of the vertical anchor and below the horizontal one. AttachSection and
 * DetachSection track the sections taking part, in both a table keyed by name and an ordered list.
 * FitsIntoSections tests whether the anchors the mode needs are among a given set of section
 * names. GetLocation computes the section's top-left corner from anchor positions, sizes and
 * offset. GetCurrentValuePosition derives the position of the current value from the anchors'
 * current record values.
 */
namespace LanveRel.GridServices
{
    using System.Collections;
    using System.Drawing;


    public class ReportValuesSection : ReportSectionBase
    {
        #region private members

        /// <summary>
        /// Which anchors must be set depends on anchorMode: both of them for both, only the
        /// vertical one for verticalOnly, and only the horizontal one for horizontalOnly.
        /// </summary>
        protected ReportLayoutElement verticalAnchor, horizontalAnchor;
        protected FixedAnchor fixedAnchor;

        /// <summary>
        /// The table and the list hold the same attached sections: the table for lookup by name,
        /// the list for order.
        /// </summary>
        protected Hashtable participatingSectionsTable = new Hashtable();
        protected ArrayList participatingSectionsList = new ArrayList();


        protected ArrayList anchorSections = new ArrayList();

        protected string participatingSectionNames = "";

        /// <summary>
        /// Defaults to both, so unless the mode is changed, both anchors must be assigned before
        /// FitsIntoSections, GetLocation or GetCurrentValuePosition is called.
        /// </summary>
        protected AnchorModes anchorMode = AnchorModes.both;

        #endregion private members

        #region constructor
        
        /// <summary>
        /// Creates the header and footer elements with this section as their owner and takes the
        /// report from the body.
        /// </summary>
        public ReportValuesSection(ReportBody body) : base(body)
        {
            this.header = new ReportLayoutElement(this);
            this.footer = new ReportLayoutElement(this);
            this.report = body.Report;
        }

        /// <summary>
        /// Works like the body constructor but takes the report from the panel.
        /// </summary>
        public ReportValuesSection(ReportPanel panel) : base(panel)
        {
            this.header = new ReportLayoutElement(this);
            this.footer = new ReportLayoutElement(this);
            this.report = panel.Report;
        }

        #endregion constructor

        #region public properties
        public ArrayList ParticipatingSections
        {
            get
            {
                return (participatingSectionsList);
            }
        }

        public ReportLayoutElement VerticalAnchor
        {
            get { return (this.verticalAnchor); }
            set { this.verticalAnchor = value; }
        }

        public ReportLayoutElement HorizontalAnchor
        {
            get { return (this.horizontalAnchor); }
            set { this.horizontalAnchor = value; }
        }

        public AnchorModes AnchorMode
        {
            get { return (anchorMode); }
            set { anchorMode = value; }
        }

        public FixedAnchor FixedAnchor
        {
            get { return (fixedAnchor); }
            set { fixedAnchor = value; }
        }
        #endregion public properties

        /// <summary>
        /// A second section with the same Name makes Hashtable.Add throw ArgumentException before
        /// the list is touched.
        /// </summary>
        public void AttachSection(ReportSection section)
        {
            participatingSectionsTable.Add(section.Name, section);
            participatingSectionsList.Add(section);
        }

        /// <summary>
        /// A section that is not attached is ignored by both Remove calls.
        /// </summary>
        public void DetachSection(ReportSection section)
        {
            participatingSectionsTable.Remove(section.Name);
            participatingSectionsList.Remove(section);
        }

        /// <summary>
        /// Checks that the anchor names required by the mode are keys of the given table; any mode
        /// other than the three named ones returns false.
        /// </summary>
        public bool FitsIntoSections(Hashtable sections)
        {
            if(anchorMode == AnchorModes.both)
            {
                return (sections.ContainsKey(verticalAnchor.Name) && sections.ContainsKey(horizontalAnchor.Name));
            }
            else if(anchorMode == AnchorModes.horizontalOnly)
            {
                return (sections.ContainsKey(horizontalAnchor.Name));
            }
            else
            {
                return (anchorMode == AnchorModes.verticalOnly && sections.ContainsKey(verticalAnchor.Name));
            }
        }

        /// <summary>
        /// Writes the result into the inherited location field as well as returning a copy. The
        /// anchors are cast to ReportSection, so an anchor of another type throws
        /// InvalidCastException. Example in verticalOnly mode: an anchor at X=10 with width 4 and
        /// offset.X of 1 gives X=15, while Y is the index the anchor maps its current record value
        /// to.
        /// </summary>
        public Point GetCurrentValuePosition()
        {
            if(anchorMode == AnchorModes.verticalOnly)
            {
                location.X = verticalAnchor.Location.X + verticalAnchor.Width + offset.X;
                location.Y = ((ReportSection)this.verticalAnchor).GetIndexFromRecordValue(((ReportSection)this.verticalAnchor).CurrentRecordValue);
            }

            if(anchorMode == AnchorModes.horizontalOnly)
            {
                location.X = ((ReportSection)this.horizontalAnchor).GetIndexFromRecordValue(((ReportSection)this.horizontalAnchor).CurrentRecordValue);
                location.Y = horizontalAnchor.Location.Y + horizontalAnchor.Height + offset.Y;
            }

            // In both mode neither coordinate uses layout positions or the offset; each one is the
            // record index taken from its own anchor.
            if(anchorMode == AnchorModes.both)
            {
                location.X = ((ReportSection)this.horizontalAnchor).GetIndexFromRecordValue(((ReportSection)this.horizontalAnchor).CurrentRecordValue);
                location.Y = ((ReportSection)this.verticalAnchor).GetIndexFromRecordValue(((ReportSection)this.verticalAnchor).CurrentRecordValue);
            }

            return new Point(location.X, location.Y);
        }

        /// <summary>
        /// Unlike GetCurrentValuePosition, this leaves location unchanged and starts from (0,0),
        /// which it returns for a mode other than the three it checks. Example in both mode: a
        /// vertical anchor at (0,5) with width 3, a horizontal anchor at (3,0) with height 2 and an
        /// offset of (1,1) give (4,3).
        /// </summary>
        public Point GetLocation()
        {
            Point pos = new Point(0,0);

            if(anchorMode == AnchorModes.verticalOnly)
            {
                pos.X = verticalAnchor.Location.X + verticalAnchor.Width + offset.X;
                pos.Y = verticalAnchor.Location.Y;
            }

            if(anchorMode == AnchorModes.horizontalOnly)
            {
                pos.X = horizontalAnchor.Location.X;
                pos.Y = horizontalAnchor.Location.Y + horizontalAnchor.Height + offset.Y;
            }

            if(anchorMode == AnchorModes.both)
            {
                pos.X = verticalAnchor.Location.X + verticalAnchor.Width + offset.X;
                pos.Y = horizontalAnchor.Location.Y + horizontalAnchor.Height + offset.Y;
            }

            return pos;
        }
    }
}
