/*
 * Edits a date combo's automatic-date settings in a fixed-size modal floating dialog. LoadView
 * checks its single argument, keeps the DateComboDocument and copies the document's flag, unit
 * count and period into the controls. OK copies the controls back onto that same document before
 * closing, and Cancel closes without writing. The result defaults to Cancel, so the caller sees OK
 * only after the OK handler ran.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Dialogs
{
    /// <summary>
    /// Floating modal dialog of a date combo's automatic dates: whether the combo follows today's
    /// date, and the range as a number of periods (Day, Month, Year) after today (before it when
    /// negative). OK writes the settings to the DateComboDocument and returns DialogResult.OK.
    /// </summary>
    public class DateRangePreferences : Prism.Runtime.AES.Views.FloatingView
    {
        private DateComboDocument _document;
        private CheckBox _autoDatesCheck;
        private NumericUpDown _unitsBox;
        private ComboBox _periodCombo;
        private Button _okButton;
        private Button _cancelButton;

        public DateRangePreferences()
        {
            this.InitializeComponent();
        }

        public DateRangePreferences(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            this.InitializeComponent();
            this.Title = "Automatic Dates";
            this.FloatingFrameType = FloatingFrameType.Dialog;
            // Default, minimum and maximum size all take the 230x120 size InitializeComponent set,
            // so the dialog cannot be resized.
            this.ViewDefaultSize = this.MinSize = this.MaxSize = this.Size;
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
        }

        /// <summary>
        /// The check box handler enables the units box and period combo only while automatic dates
        /// are on.
        /// </summary>
        private void InitializeComponent()
        {
            _autoDatesCheck = new CheckBox { Text = "Set to today's dates automatically", Location = new Point(12, 12), AutoSize = true };
            _unitsBox = new NumericUpDown { Location = new Point(12, 44), Width = 70, Minimum = -1000, Maximum = 1000 };
            _periodCombo = new ComboBox { Location = new Point(92, 44), Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            _periodCombo.Items.AddRange(new object[] { DatePeriod.Day, DatePeriod.Month, DatePeriod.Year });
            _okButton = new Button { Text = "OK", Location = new Point(56, 84), Width = 75 };
            _cancelButton = new Button { Text = "Cancel", Location = new Point(137, 84), Width = 75 };
            _autoDatesCheck.CheckedChanged += delegate { _unitsBox.Enabled = _periodCombo.Enabled = _autoDatesCheck.Checked; };
            _okButton.Click += new EventHandler(_okButton_Click);
            _cancelButton.Click += new EventHandler(_cancelButton_Click);
            this.Controls.AddRange(new Control[] { _autoDatesCheck, _unitsBox, _periodCombo, _okButton, _cancelButton });
            this.Size = new Size(230, 120);
        }

        /// <summary>
        /// Expects one argument, the DateComboDocument whose automatic dates are edited.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            // Both argument checks run before base.LoadView, so a wrong argument throws before the
            // base view loads anything.
            if (args == null || args.Length != 1)
                throw Exceptions.ArgumentException("args", "Expecting array containing a DateComboDocument");
            if (args[0] is DateComboDocument == false)
                throw TypeErrorException.Generate(args[0].GetType(), typeof(DateComboDocument));

            base.LoadView(args);
            _document = args[0] as DateComboDocument;

            _autoDatesCheck.Checked = _document.IsAutoDates;
            // NumericUpDown.Value throws outside Minimum..Maximum, so the document's count is
            // clamped first; 5000 becomes 1000 and -3000 becomes -1000.
            _unitsBox.Value = Math.Max(_unitsBox.Minimum, Math.Min(_unitsBox.Maximum, _document.PeriodUnits));
            _periodCombo.SelectedItem = _document.AutoPeriod;
            // Set directly because CheckedChanged fires only on a change: an unchecked box loaded
            // with false raises nothing and would leave both controls enabled.
            _unitsBox.Enabled = _periodCombo.Enabled = _autoDatesCheck.Checked;
            return true;
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            _document.IsAutoDates = _autoDatesCheck.Checked;
            _document.PeriodUnits = (int)_unitsBox.Value;
            // With no period selected, the document keeps its current AutoPeriod.
            if (_periodCombo.SelectedItem != null)
                _document.AutoPeriod = (DatePeriod)_periodCombo.SelectedItem;
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK);
            // The result is set before the frame closes so the caller reads OK.
            this.ParentFrame.Close();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
            this.ParentFrame.Close();
        }
    }
}
