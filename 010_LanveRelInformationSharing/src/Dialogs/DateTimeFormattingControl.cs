/*
 * Edits, for one time dimension in a grid report, the text format of each date interval and the
 * date culture. LoadView works on a new DateFormatInfo built from the passed one, fills one text
 * box per interval and enables only the intervals that format uses. OK writes the enabled boxes
 * into that copy and then stores it and the chosen culture on the grid report's appearance.
 * Cancel, and closing any other way, leave the report as it was.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DateTime;

namespace LanveRel.InformationSharing.Dialogs
{
    /// <summary>
    /// Floating modal dialog that edits how a time dimension's dates are shown in a grid: one
    /// format per date interval the current format uses, and the culture the dates are written
    /// in. Arguments: the time dimension, the GridDocument, the current DateFormatInfo and the
    /// current CultureInfo. OK stores both on the grid report's appearance and returns
    /// DialogResult.OK; the caller refreshes.
    /// </summary>
    public class DateTimeFormattingControl : Prism.Runtime.AES.Views.FloatingView
    {
        /// <summary>
        /// Position i ties together the label, the text box, GetFormats' entry and the i-th
        /// assignment in the OK handler, so all four orders must stay the same.
        /// </summary>
        private static readonly DateInterval[] Intervals = { DateInterval.Year, DateInterval.Quarter, DateInterval.Month, DateInterval.Week, DateInterval.Day, DateInterval.Hour, DateInterval.Minute, DateInterval.Second };

        private IDimension _dimension;
        private GridDocument _grid;
        private DateFormatInfo _formatInfo;
        private readonly TextBox[] _formatBoxes = new TextBox[Intervals.Length];
        private ComboBox _cultureCombo;
        private Button _okButton;
        private Button _cancelButton;

        public DateTimeFormattingControl()
        {
            this.InitializeComponent();
        }

        public DateTimeFormattingControl(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            this.InitializeComponent();
            this.Title = "Date-time formatting";
            this.FloatingFrameType = FloatingFrameType.Dialog;
            // Fixing all three sizes to the laid-out size keeps the dialog from being resized.
            this.ViewDefaultSize = this.MinSize = this.MaxSize = this.Size;
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
        }

        /// <summary>
        /// Rows sit 28 pixels apart: eight rows put the culture combo at 236 and the buttons at
        /// 272, giving a 264x312 dialog.
        /// </summary>
        private void InitializeComponent()
        {
            int top = 12;
            for (int i = 0; i < Intervals.Length; i++)
            {
                this.Controls.Add(new Label { Text = Intervals[i].ToString(), Location = new Point(12, top + 3), Width = 70 });
                _formatBoxes[i] = new TextBox { Location = new Point(88, top), Width = 160 };
                this.Controls.Add(_formatBoxes[i]);
                top += 28;
            }
            this.Controls.Add(new Label { Text = "Culture", Location = new Point(12, top + 3), Width = 70 });
            _cultureCombo = new ComboBox { Location = new Point(88, top), Width = 160, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName" };
            _cultureCombo.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
            this.Controls.Add(_cultureCombo);
            top += 36;
            _okButton = new Button { Text = "OK", Location = new Point(92, top), Width = 75 };
            _cancelButton = new Button { Text = "Cancel", Location = new Point(173, top), Width = 75 };
            _okButton.Click += new EventHandler(_okButton_Click);
            _cancelButton.Click += new EventHandler(_cancelButton_Click);
            this.Controls.Add(_okButton);
            this.Controls.Add(_cancelButton);
            this.Size = new Size(264, top + 40);
        }

        public override bool LoadView(params object[] args)
        {
            // Only the count is checked: a wrong type in the first two slots leaves a null field,
            // a missing culture falls back to the current culture, and the third slot is cast
            // directly, throwing if it is not a DateFormatInfo.
            if (args == null || args.Length != 4)
                throw new ArgumentException("Expecting dimension, grid document, date format and culture", "args");

            base.LoadView(args);
            _dimension = args[0] as IDimension;
            _grid = args[1] as GridDocument;
            CultureInfo culture = args[3] as CultureInfo ?? CultureInfo.CurrentCulture;
            // Edits a copy, so Cancel leaves the report's format untouched.
            _formatInfo = new DateFormatInfo((DateFormatInfo)args[2], culture, System.DateTime.Now);

            string[] formats = GetFormats(_formatInfo);
            for (int i = 0; i < Intervals.Length; i++)
            {
                _formatBoxes[i].Text = formats[i];
                // A box is editable only when its interval's flag is in
                // ParticipatingDateIntervals; for Year and Month only boxes 0 and 2 are enabled.
                _formatBoxes[i].Enabled = (_formatInfo.ParticipatingDateIntervals & Intervals[i]) == Intervals[i];
            }
            // Matched by LCID, not by reference, because the passed culture is a different
            // instance from the list's; a culture missing from the specific-culture list leaves
            // nothing selected.
            foreach (CultureInfo c in _cultureCombo.Items)
                if (c.LCID == culture.LCID) { _cultureCombo.SelectedItem = c; break; }
            return true;
        }

        /// <summary>
        /// The order must match Intervals.
        /// </summary>
        private static string[] GetFormats(DateFormatInfo f)
        {
            return new[] { f.YearFormat, f.QuarterFormat, f.MonthFormat, f.WeekFormat, f.DayFormat, f.HourFormat, f.MinuteFormat, f.SecondFormat };
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            // Disabled boxes are skipped, so intervals the format does not use keep the formats
            // copied in LoadView.
            if (_formatBoxes[0].Enabled) _formatInfo.YearFormat = _formatBoxes[0].Text;
            if (_formatBoxes[1].Enabled) _formatInfo.QuarterFormat = _formatBoxes[1].Text;
            if (_formatBoxes[2].Enabled) _formatInfo.MonthFormat = _formatBoxes[2].Text;
            if (_formatBoxes[3].Enabled) _formatInfo.WeekFormat = _formatBoxes[3].Text;
            if (_formatBoxes[4].Enabled) _formatInfo.DayFormat = _formatBoxes[4].Text;
            if (_formatBoxes[5].Enabled) _formatInfo.HourFormat = _formatBoxes[5].Text;
            if (_formatBoxes[6].Enabled) _formatInfo.MinuteFormat = _formatBoxes[6].Text;
            if (_formatBoxes[7].Enabled) _formatInfo.SecondFormat = _formatBoxes[7].Text;

            // With nothing selected, the appearance's date culture stays as it was.
            if (_cultureCombo.SelectedItem is CultureInfo)
                _grid.Report.Appearance.DateCultureInfo = (CultureInfo)_cultureCombo.SelectedItem;
            // The copied format is stored only now, so the report's format changes only when OK is
            // pressed.
            _grid.Report.Appearance.SetTimeFormat(_dimension, _formatInfo);

            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK);
            this.ParentFrame.Close();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
            this.ParentFrame.Close();
        }
    }
}
