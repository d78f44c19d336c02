/*
 * Base for report sections placed inside a report body or a panel. It finds its Report through the
 * parent chain and owns its own header and footer elements. It keeps per-layout record
 * bookkeeping: the current record value, counts by record value, and whether only unique records
 * are displayed. RestartLayout runs the base layout and then starts a fresh record-value
 * dictionary. RefreshSection is an empty virtual hook.
 */
using System.Collections;
using System.Collections.Generic;

namespace LanveRel.GridServices
{
	public class ReportSectionBase: ReportLayoutElement
	{
		protected bool rightToLeft;
        protected int numberOfUniqueRecords;
        protected Report report;
        /// <summary>
        /// Starts as an empty string here, but ReportPanel.RefreshPanel sets it to null on every
        /// section it lays out.
        /// </summary>
        protected string currentRecordValue = "";
        /// <summary>
        /// Replaced by a new dictionary on each RestartLayout. Any reference taken earlier through
        /// RecordValues keeps the old contents.
        /// </summary>
        protected Dictionary<string, int> recordValues = new Dictionary<string, int>();
        protected bool displayUniqueRecordOnly = true; 
        /// <summary>
        /// Starts at (0,0) with no anchors.
        /// </summary>
        protected ReportPoint marker = new ReportPoint();

        protected ArrayList sectionRanges = new ArrayList();

        public ReportSectionBase(ReportBody body) : base(body)
        {
            // Is null when the body's parent is not a Report.
            report = body.Parent as Report;
            this.parent = body;
            header = new ReportLayoutElement(this);
            footer = new ReportLayoutElement(this);
        }

        public ReportSectionBase(ReportPanel panel) : base(panel) 
        {
            this.parent = panel;
            header = new ReportLayoutElement(this);
            footer = new ReportLayoutElement(this);
            // Takes the Report from two levels above the panel. It is null if that ancestor is not
            // a Report.
            report = panel.Parent.Parent as Report;
        }

        internal ReportPoint Marker
        {
            get
            {
                return marker;
            }
        }

        public bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }
            set
            {
                rightToLeft = value;
            }
        }

        public bool DisplayUniqueRecordOnly
        {
            get
            {
                return displayUniqueRecordOnly;
            }
            set
            {
                displayUniqueRecordOnly = value;
            }
        }

        public string CurrentRecordValue 
        {
            get
            {
                return currentRecordValue;
            }
            set
            {
                currentRecordValue = value;
            }
        }

        public int NumberOfUniqueRecords
        {
            get
            {
                return numberOfUniqueRecords;
            }
        }

        public Dictionary<string, int> RecordValues
        {
            get
            {
                return recordValues;
            }
        }

        public Report Report 
        {
            get
            {
                return report;
            }
        }

        internal ArrayList SectionRanges
        {
            get
            {
                return sectionRanges;
            }
        }

        public override void RestartLayout() 
        {
            base.RestartLayout(); 
            // Runs after the base layout, so each layout pass starts counting record values from
            // empty.
            recordValues = new Dictionary<string, int>();
        }

        internal virtual void RefreshSection()
        {
        }
	}
}
