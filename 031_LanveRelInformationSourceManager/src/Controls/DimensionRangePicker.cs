/*
 * A date-range picker that edits a RangeSlicer over a time dimension of a data source document,
 * together with the sync option held by that document. The control starts disabled with a
 * last-week-to-today range and becomes usable only once Init has stored the document and dimension
 * and loaded the pickers from the given slicer. The two ValueChanged handlers keep From no later
 * than To, and the shared _onDateUpdate flag stops them from reacting while the code itself sets
 * dates. Reading Slicer writes the current picker days into the working slicer as Start and End
 * day members and returns a DeepClone of it.
 */
using System;
using System.Windows.Forms;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSourceManager.Documents;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Controls
{
    public partial class DimensionRangePicker : UserControl
    {
        /// <summary>
        /// While true, both ValueChanged handlers return at once, so dates set by code are neither
        /// clamped nor passed between pickers.
        /// </summary>
        private bool _onDateUpdate;
        /// <summary>
        /// Working slicer that GenerateSlicer writes into; Init sets it to a DeepClone of the
        /// supplied slicer, or to a new one when none is given.
        /// </summary>
        private RangeSlicer _slicer;
        private DataSourceDocument _dsd;
        private ITimeDimension _dim;

        public DimensionRangePicker()
        {
            InitializeComponent();
            // Set under the guard so the handlers do not clamp each value against the other
            // picker's designer default.
            _onDateUpdate = true;
            dateFromPicker.Value = _lastWeek;
            dateToPicker.Value = _today;
            _onDateUpdate = false;
            // Neither picker accepts a date after today.
            dateToPicker.MaxDate = dateFromPicker.MaxDate = _today;
            dateFromPicker.MonthCalendar.TodayButtonVisible = true;
            dateToPicker.MonthCalendar.TodayButtonVisible = true;
            // Stays disabled until Init supplies the document and dimension that GenerateSlicer
            // needs.
            this.Enabled = false;
        }

        public DimensionRangePicker(RangeSlicer slicer, DataSourceDocument dsd, ITimeDimension dim, string header, string footer)
            : this()
        {
            Init(slicer, dsd, dim, header, footer);
        }

        #region Properties

        private DateTime _yesterday
        {
            get
            {
                return DateTime.Today.AddDays(-1);
            }
        }

        private DateTime _today
        {
            get
            {
                return DateTime.Today;
            }
        }

        private DateTime _lastWeek
        {
            get
            {
                return DateTime.Today.AddDays(-7);
            }
        }

        public DevComponents.DotNetBar.LabelX Header
        {
            get
            {
                return lblHeader;
            }
            set
            {
                lblHeader = value;
            }
        }

        public DevComponents.DotNetBar.LabelX Footer
        {
            get
            {
                return lblFooter;
            }
            set
            {
                lblFooter = value;
            }
        }

        public string HeaderCaption
        {
            get
            {
                return lblHeader.Text;
            }
            set
            {
                lblHeader.Text = value;
            }
        }

        public string FooterCaption
        {
            get
            {
                return lblFooter.Text;
            }
            set
            {
                lblFooter.Text = value;
            }
        }

        public SynchronizationOption SyncOption
        {
            get
            {
                // Any state other than Append checked, including neither button checked, reads as
                // Replace.
                return rdBtnAppend.Checked ? SynchronizationOption.Append : SynchronizationOption.Replace;
            }
            set
            {
                // Only the Append button is set here, so assigning Replace unchecks Append without
                // checking Replace; the getter still returns Replace.
                rdBtnAppend.Checked = value == SynchronizationOption.Append;
            }
        }

        public RangeSlicer Slicer
        {
            get
            {
                // Callers get a DeepClone of the working slicer, not _slicer itself, which later
                // reads overwrite.
                return GenerateSlicer().DeepClone() as RangeSlicer;
            }
        }

        public DataSourceDocument DSD
        {
            get
            {
                return _dsd;
            }
        }

        public ITimeDimension Dimension
        {
            get
            {
                return _dim;
            }
        }

        public DateTime Day_From
        {
            get
            {
                return dateFromPicker.Value;
            }
            set
            {
                dateFromPicker.Value = value;
            }
        }

        public DateTime Day_To
        {
            get
            {
                return dateToPicker.Value;
            }
            set
            {
                dateToPicker.Value = value;
            }
        }

        #endregion

        #region Private methods

        private void PopulateControls(RangeSlicer slicer, DataSourceDocument dsd, ITimeDimension dim, string header, string footer)
        {
            // A null or empty caption keeps the text currently on the label.
            if (header != null && header != string.Empty)
            {
                lblHeader.Text = header;
            }

            if (footer != null && footer != string.Empty)
            {
                lblFooter.Text = footer;
            }

            // Both buttons are set from the document, so a sync option that is neither Append nor
            // Replace leaves both unchecked.
            rdBtnAppend.Checked = dsd.SynchronizationInfo.SyncOption == SynchronizationOption.Append;
            rdBtnReplace.Checked = dsd.SynchronizationInfo.SyncOption == SynchronizationOption.Replace;

            // Clamping is off for the whole load, so a stored range whose start is after its end
            // is shown as it is.
            _onDateUpdate = true;
            if (slicer != null)
            {
                Parameter p1 = slicer.Parameters["Start Member"];
                Parameter p2 = slicer.Parameters["End Member"];

                // An unassigned parameter leaves that picker at the date it already shows.
                if (p1.IsAssigned)
                {
                    IMember member = p1.Value.AsIAssignable as IMember;
                    dateFromPicker.Value = member.DateTimeInfo.AsDateTime;
                }

                if (p2.IsAssigned)
                {
                    IMember member = p2.Value.AsIAssignable as IMember;
                    dateToPicker.Value = member.DateTimeInfo.AsDateTime;
                }
            }
            else
            {
                // Without a slicer the range resets to the seven days ending today.
                dateFromPicker.Value = _lastWeek;
                dateToPicker.Value = _today;
            }
            _onDateUpdate = false;
        }

        private RangeSlicer GenerateSlicer()
        {
            if (_slicer == null)
            {
                _slicer = new RangeSlicer();
            }

            // The caption joins the two short dates with a hyphen, for example "6/1/2008-6/7/2008"
            // under a US culture.
            _slicer.Caption = dateFromPicker.Value.ToShortDateString() + "-" + dateToPicker.Value.ToShortDateString();
            Parameter p1 = _slicer.Parameters["Start Member"];
            Parameter p2 = _slicer.Parameters["End Member"];
            DateTime val = dateFromPicker.Value;
            // Only year, month and day are passed, so any time of day in the pickers is dropped;
            // this needs _dsd and _dim from Init.
            p1.Assign(Member.CreateDayMember(_dsd.DataSource, _dim, val.Year, val.Month, val.Day));
            val = dateToPicker.Value;
            p2.Assign(Member.CreateDayMember(_dsd.DataSource, _dim, val.Year, val.Month, val.Day));

            return _slicer;
        }

        #endregion

        #region Public Methods

        public void Init(RangeSlicer slicer, DataSourceDocument dsd, ITimeDimension dim, string header, string footer)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsd, "dsd");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // PopulateControls below reads the caller's slicer, while later edits go into this
            // working slicer.
            _slicer = slicer == null ? new RangeSlicer() : slicer.DeepClone(true) as RangeSlicer;
            _dsd = dsd;
            _dim = dim;
            PopulateControls(slicer, dsd, dim, header, footer);
            this.Enabled = true;
        }

        #endregion

        private void dateFromPicker_ValueChanged(object sender, EventArgs e)
        {
            if (_onDateUpdate)
            {
                return;
            }

            // Example: with To on June 5, picking June 10 as From snaps From back to June 5; the
            // guard stops this assignment from firing the handler again.
            if (dateFromPicker.Value > dateToPicker.Value)
            {
                _onDateUpdate = true;
                dateFromPicker.Value = dateToPicker.Value;
                _onDateUpdate = false;
            }
        }

        private void dateToPicker_ValueChanged(object sender, EventArgs e)
        {
            if (_onDateUpdate)
            {
                return;
            }

            // Mirror of the From rule: a To earlier than From is raised to From.
            if (dateToPicker.Value < dateFromPicker.Value)
            {
                _onDateUpdate = true;
                dateToPicker.Value = dateFromPicker.Value;
                _onDateUpdate = false;
            }
        }
    }
}
