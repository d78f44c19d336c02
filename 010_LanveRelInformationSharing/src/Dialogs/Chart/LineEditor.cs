/*
 * Edits the axes of the chart area named "Default" in a Dundas chart, one axis at a time. The axis
 * list picks the axis, UpdateAxis copies that axis into the controls, and each change handler
 * writes the edited value back to the same axis and then calls UpdateChart on the parent
 * ChartPreferences form. LoadView has to run before anything else, because it binds the chart,
 * fills every list and selects the first axis. LoadView, UpdateAxis and several handlers set wo to
 * false while they write into controls, and each non-empty handler does nothing while wo is false,
 * so those writes are not sent back to the axis. Scale bounds and logarithm settings are checked
 * first: a value that fails only turns its box red and leaves the axis as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

using Dundas.Charting.WinControl;
using LanveRel.Visualization.CustomControls;
using LanveRel.InformationSharing;
using DevComponents.DotNetBar;


namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// One tab of the chart preferences dialog, covering axis visibility, direction, line
    /// appearance and numeric scale.
    /// </summary>
    public class LineEditor : ChartTabBase
    {
        private Label LineColorLabel;
        private Label LineWidthLabel;
        private Label SeriesAxisLabel;
        private Label LineAppearanceLabel;
        private Label NumericLineScaleLabel;
        private ComboBox AxisComboBox;
        private CheckBox ShowAxisCheckBox;
        private CheckBox ReverseAxisCheckBox;
        private Label AppearanceStyleLabel;
        private ComboBox AppearanceStyleComboBox;
        private Label AppearanceArrowStyleLabel;
        private ComboBox AppearanceArrowStyleComboBox;
        private Label LineScaleTypeLabel;
        private Label LineScaleLogaritminScaleLabel;
        private ComboBox LineScaleMinimumComboBox;
        private Label LineScaleMinimumLabel;
        private ComboBox LineScaleMaximumComboBox;
        private Label LineScaleMaximumLabel;
        private System.ComponentModel.Container components = null;
        private ComboBox NumericLineTypeComboBox;
        private ComboBox NumberLineLogaritmicScaleComboBox;

        /// <summary>
        /// The axis that every handler writes to. LoadView, UpdateAxis, the axis list handler and
        /// ChangeChartReference set it; while it is null, only the track bar handler guards against
        /// it.
        /// </summary>
        Axis oSelectedAxis;
        private Label LineAppearanceValueLabel;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine1;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine2;
        private GradientColorPicker AppearanceLineColorGradientControl;
        private SuperTooltip PanelTooltip;
        private CheckBox StartFromZeroCheckBox;
        private TrackBarTimered AppearanceTrackBar;

        public LineEditor()
        {
            // Required to Initialize the dimensions and the look of the main design panel
            InitializeComponent();
            // Check boxes are left as they are. Timered track bars get Step 1, which replaces the
            // Step of 10 set in InitializeComponent because the loop runs afterwards. All other
            // controls get visual style support.
            for (int i = 0; i < Controls.Count; i++)
            {
                if (!(Controls[i] is CheckBox))
                {
                    if (Controls[i] is TrackBarTimered)
                    {
                        (Controls[i] as TrackBarTimered).Step = 1;
                    }
                    else
                    {
                        Prism.Runtime.Common.VisualStylesPainter.SetVisualStyleSupport(Controls[i], true);
                    }

                }
            }
            // Hooking Paint here means the gradient background is drawn on every repaint of the
            // tab.
            this.Paint += new PaintEventHandler(LineEditor_Paint);
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose and only if it exists; the base
            // class then releases the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout that also wires every change handler. The minimum and maximum boxes keep
        /// the default editable drop-down style, unlike the other lists, so users can type a bound;
        /// that is why they also handle TextChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.SeriesAxisLabel = new Label();
            this.AxisComboBox = new ComboBox();
            this.ShowAxisCheckBox = new CheckBox();
            this.ReverseAxisCheckBox = new CheckBox();
            this.LineAppearanceLabel = new Label();
            this.AppearanceStyleLabel = new Label();
            this.LineColorLabel = new Label();
            this.LineWidthLabel = new Label();
            this.AppearanceArrowStyleLabel = new Label();
            this.AppearanceStyleComboBox = new ComboBox();
            this.AppearanceArrowStyleComboBox = new ComboBox();
            this.NumericLineScaleLabel = new Label();
            this.NumericLineTypeComboBox = new ComboBox();
            this.LineScaleTypeLabel = new Label();
            this.NumberLineLogaritmicScaleComboBox = new ComboBox();
            this.LineScaleLogaritminScaleLabel = new Label();
            this.LineScaleMinimumComboBox = new ComboBox();
            this.LineScaleMinimumLabel = new Label();
            this.LineScaleMaximumComboBox = new ComboBox();
            this.LineScaleMaximumLabel = new Label();
            this.LineAppearanceValueLabel = new Label();
            this.separatorLine1 = new SeparatorLine();
            this.separatorLine2 = new SeparatorLine();
            this.AppearanceLineColorGradientControl = new GradientColorPicker();
            this.PanelTooltip = new SuperTooltip();
            this.AppearanceTrackBar = new TrackBarTimered();
            this.StartFromZeroCheckBox = new CheckBox();
            this.SuspendLayout();
            // 
            // SeriesAxisLabel
            // 
            this.SeriesAxisLabel.BackColor = Color.Transparent;
            this.SeriesAxisLabel.ForeColor = Color.Black;
            this.SeriesAxisLabel.Location = new Point(8, 34);
            this.SeriesAxisLabel.Name = "SeriesAxisLabel";
            this.SeriesAxisLabel.Size = new Size(72, 21);
            this.SeriesAxisLabel.TabIndex = 0;
            this.SeriesAxisLabel.Text = "Series Axis:";
            this.SeriesAxisLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // AxisComboBox
            // 
            this.AxisComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.AxisComboBox.Location = new Point(96, 34);
            this.AxisComboBox.Name = "AxisComboBox";
            this.AxisComboBox.Size = new Size(192, 21);
            this.AxisComboBox.TabIndex = 0;
            this.AxisComboBox.SelectedIndexChanged += new EventHandler(this.AxisComboBox_SelectedIndexChanged);
            // 
            // ShowAxisCheckBox
            // 
            this.ShowAxisCheckBox.BackColor = Color.Transparent;
            this.ShowAxisCheckBox.Location = new Point(96, 80);
            this.ShowAxisCheckBox.Name = "ShowAxisCheckBox";
            this.ShowAxisCheckBox.Size = new Size(80, 24);
            this.ShowAxisCheckBox.TabIndex = 1;
            this.ShowAxisCheckBox.Text = "Show Axis";
            this.ShowAxisCheckBox.UseVisualStyleBackColor = false;
            this.ShowAxisCheckBox.CheckedChanged += new EventHandler(this.ShowAxisCheckBox_CheckedChanged);
            // 
            // ReverseAxisCheckBox
            // 
            this.ReverseAxisCheckBox.BackColor = Color.Transparent;
            this.ReverseAxisCheckBox.Location = new Point(200, 80);
            this.ReverseAxisCheckBox.Name = "ReverseAxisCheckBox";
            this.ReverseAxisCheckBox.Size = new Size(96, 24);
            this.ReverseAxisCheckBox.TabIndex = 2;
            this.ReverseAxisCheckBox.Text = "Reverse Axis";
            this.ReverseAxisCheckBox.UseVisualStyleBackColor = false;
            this.ReverseAxisCheckBox.CheckedChanged += new EventHandler(this.ReverseAxisCheckBox_CheckedChanged);
            // 
            // LineAppearanceLabel
            // 
            this.LineAppearanceLabel.BackColor = Color.Transparent;
            this.LineAppearanceLabel.ForeColor = Color.FromArgb(55, 71, 117);
            this.LineAppearanceLabel.Location = new Point(8, 120);
            this.LineAppearanceLabel.Name = "LineAppearanceLabel";
            this.LineAppearanceLabel.Size = new Size(100, 23);
            this.LineAppearanceLabel.TabIndex = 4;
            this.LineAppearanceLabel.Text = "Line Appearance";
            // 
            // AppearanceStyleLabel
            // 
            this.AppearanceStyleLabel.BackColor = Color.Transparent;
            this.AppearanceStyleLabel.Location = new Point(24, 160);
            this.AppearanceStyleLabel.Name = "AppearanceStyleLabel";
            this.AppearanceStyleLabel.Size = new Size(40, 21);
            this.AppearanceStyleLabel.TabIndex = 5;
            this.AppearanceStyleLabel.Text = "Style:";
            this.AppearanceStyleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LineColorLabel
            // 
            this.LineColorLabel.BackColor = Color.Transparent;
            this.LineColorLabel.Location = new Point(24, 208);
            this.LineColorLabel.Name = "LineColorLabel";
            this.LineColorLabel.Size = new Size(48, 21);
            this.LineColorLabel.TabIndex = 6;
            this.LineColorLabel.Text = "Color:";
            this.LineColorLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LineWidthLabel
            // 
            this.LineWidthLabel.BackColor = Color.Transparent;
            this.LineWidthLabel.Location = new Point(256, 158);
            this.LineWidthLabel.Name = "LineWidthLabel";
            this.LineWidthLabel.Size = new Size(56, 23);
            this.LineWidthLabel.TabIndex = 7;
            this.LineWidthLabel.Text = "Width:";
            this.LineWidthLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // AppearanceArrowStyleLabel
            // 
            this.AppearanceArrowStyleLabel.BackColor = Color.Transparent;
            this.AppearanceArrowStyleLabel.Location = new Point(256, 208);
            this.AppearanceArrowStyleLabel.Name = "AppearanceArrowStyleLabel";
            this.AppearanceArrowStyleLabel.Size = new Size(72, 21);
            this.AppearanceArrowStyleLabel.TabIndex = 8;
            this.AppearanceArrowStyleLabel.Text = "Arrow Style:";
            this.AppearanceArrowStyleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // AppearanceStyleComboBox
            // 
            this.AppearanceStyleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.AppearanceStyleComboBox.Location = new Point(96, 160);
            this.AppearanceStyleComboBox.Name = "AppearanceStyleComboBox";
            this.AppearanceStyleComboBox.Size = new Size(136, 21);
            this.AppearanceStyleComboBox.TabIndex = 3;
            this.AppearanceStyleComboBox.SelectedIndexChanged += new EventHandler(this.AppearanceStyleComboBox_SelectedIndexChanged);
            // 
            // AppearanceArrowStyleComboBox
            // 
            this.AppearanceArrowStyleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.AppearanceArrowStyleComboBox.Location = new Point(320, 208);
            this.AppearanceArrowStyleComboBox.Name = "AppearanceArrowStyleComboBox";
            this.AppearanceArrowStyleComboBox.Size = new Size(136, 21);
            this.AppearanceArrowStyleComboBox.TabIndex = 6;
            this.AppearanceArrowStyleComboBox.SelectedIndexChanged += new EventHandler(this.AppearanceArrowStyleComboBox_SelectedIndexChanged);
            // 
            // NumericLineScaleLabel
            // 
            this.NumericLineScaleLabel.BackColor = Color.Transparent;
            this.NumericLineScaleLabel.ForeColor = Color.FromArgb(55, 71, 117);
            this.NumericLineScaleLabel.Location = new Point(8, 256);
            this.NumericLineScaleLabel.Name = "NumericLineScaleLabel";
            this.NumericLineScaleLabel.Size = new Size(104, 16);
            this.NumericLineScaleLabel.TabIndex = 11;
            this.NumericLineScaleLabel.Text = "Numeric Line Scale";
            // 
            // NumericLineTypeComboBox
            // 
            this.NumericLineTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.NumericLineTypeComboBox.Location = new Point(96, 288);
            this.NumericLineTypeComboBox.Name = "NumericLineTypeComboBox";
            this.NumericLineTypeComboBox.Size = new Size(136, 21);
            this.NumericLineTypeComboBox.TabIndex = 7;
            this.NumericLineTypeComboBox.SelectedIndexChanged += new EventHandler(this.NumericLineTypeComboBox_SelectedIndexChanged);
            // 
            // LineScaleTypeLabel
            // 
            this.LineScaleTypeLabel.BackColor = Color.Transparent;
            this.LineScaleTypeLabel.Location = new Point(24, 288);
            this.LineScaleTypeLabel.Name = "LineScaleTypeLabel";
            this.LineScaleTypeLabel.Size = new Size(40, 21);
            this.LineScaleTypeLabel.TabIndex = 55;
            this.LineScaleTypeLabel.Text = "Type:";
            this.LineScaleTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // NumberLineLogaritmicScaleComboBox
            // 
            this.NumberLineLogaritmicScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.NumberLineLogaritmicScaleComboBox.Location = new Point(96, 331);
            this.NumberLineLogaritmicScaleComboBox.Name = "NumberLineLogaritmicScaleComboBox";
            this.NumberLineLogaritmicScaleComboBox.Size = new Size(136, 21);
            this.NumberLineLogaritmicScaleComboBox.TabIndex = 8;
            this.NumberLineLogaritmicScaleComboBox.SelectedIndexChanged += new EventHandler(this.NumberLineLogaritmicScaleComboBox_SelectedIndexChanged);
            // 
            // LineScaleLogaritminScaleLabel
            // 
            this.LineScaleLogaritminScaleLabel.BackColor = Color.Transparent;
            this.LineScaleLogaritminScaleLabel.Location = new Point(24, 331);
            this.LineScaleLogaritminScaleLabel.Name = "LineScaleLogaritminScaleLabel";
            this.LineScaleLogaritminScaleLabel.Size = new Size(64, 26);
            this.LineScaleLogaritminScaleLabel.TabIndex = 57;
            this.LineScaleLogaritminScaleLabel.Text = "Logarithmic Scale:";
            this.LineScaleLogaritminScaleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LineScaleMinimumComboBox
            // 
            this.LineScaleMinimumComboBox.Location = new Point(320, 288);
            this.LineScaleMinimumComboBox.Name = "LineScaleMinimumComboBox";
            this.LineScaleMinimumComboBox.Size = new Size(136, 21);
            this.LineScaleMinimumComboBox.TabIndex = 9;
            this.LineScaleMinimumComboBox.SelectedIndexChanged += new EventHandler(this.LineScaleMinimumComboBox_SelectedIndexChanged);
            this.LineScaleMinimumComboBox.TextChanged += new EventHandler(this.LineScaleMinimumComboBox_TextChanged);
            // 
            // LineScaleMinimumLabel
            // 
            this.LineScaleMinimumLabel.BackColor = Color.Transparent;
            this.LineScaleMinimumLabel.Location = new Point(256, 288);
            this.LineScaleMinimumLabel.Name = "LineScaleMinimumLabel";
            this.LineScaleMinimumLabel.Size = new Size(64, 21);
            this.LineScaleMinimumLabel.TabIndex = 59;
            this.LineScaleMinimumLabel.Text = "Minimum:";
            this.LineScaleMinimumLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LineScaleMaximumComboBox
            // 
            this.LineScaleMaximumComboBox.Location = new Point(320, 331);
            this.LineScaleMaximumComboBox.Name = "LineScaleMaximumComboBox";
            this.LineScaleMaximumComboBox.Size = new Size(136, 21);
            this.LineScaleMaximumComboBox.TabIndex = 10;
            this.LineScaleMaximumComboBox.SelectedIndexChanged += new EventHandler(this.LineScaleMaximumComboBox_SelectedIndexChanged);
            this.LineScaleMaximumComboBox.TextChanged += new EventHandler(this.LineScaleMaximumComboBox_TextChanged);
            // 
            // LineScaleMaximumLabel
            // 
            this.LineScaleMaximumLabel.BackColor = Color.Transparent;
            this.LineScaleMaximumLabel.Location = new Point(256, 331);
            this.LineScaleMaximumLabel.Name = "LineScaleMaximumLabel";
            this.LineScaleMaximumLabel.Size = new Size(56, 21);
            this.LineScaleMaximumLabel.TabIndex = 61;
            this.LineScaleMaximumLabel.Text = "Maximum:";
            this.LineScaleMaximumLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LineAppearanceValueLabel
            // 
            this.LineAppearanceValueLabel.BackColor = Color.Transparent;
            this.LineAppearanceValueLabel.Location = new Point(374, 146);
            this.LineAppearanceValueLabel.Name = "LineAppearanceValueLabel";
            this.LineAppearanceValueLabel.Size = new Size(26, 16);
            this.LineAppearanceValueLabel.TabIndex = 64;
            this.LineAppearanceValueLabel.Text = "0";
            this.LineAppearanceValueLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // separatorLine1
            // 
            this.separatorLine1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.separatorLine1.Location = new Point(112, 128);
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.Size = new Size(352, 1);
            this.separatorLine1.TabIndex = 116;
            // 
            // separatorLine2
            // 
            this.separatorLine2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.separatorLine2.Location = new Point(112, 263);
            this.separatorLine2.Name = "separatorLine2";
            this.separatorLine2.Size = new Size(352, 1);
            this.separatorLine2.TabIndex = 117;
            // 
            // AppearanceLineColorGradientControl
            // 
            this.AppearanceLineColorGradientControl.Caption = "";
            this.AppearanceLineColorGradientControl.CurrentColor = Color.Empty;
            this.AppearanceLineColorGradientControl.EndColor = Color.Empty;
            this.AppearanceLineColorGradientControl.Location = new Point(96, 208);
            this.AppearanceLineColorGradientControl.Name = "AppearanceLineColorGradientControl";
            this.AppearanceLineColorGradientControl.OneColorState = true;
            this.AppearanceLineColorGradientControl.SelectedColor = Color.Empty;
            this.AppearanceLineColorGradientControl.ShowTransparent = true;
            this.AppearanceLineColorGradientControl.Size = new Size(136, 21);
            this.AppearanceLineColorGradientControl.StartColor = Color.FromArgb(((int)(((byte)(0))))
                        , ((int)(((byte)(0))))
                        , ((int)(((byte)(128))))
                        , ((int)(((byte)(0)))));
            this.AppearanceLineColorGradientControl.TabIndex = 5;
            this.AppearanceLineColorGradientControl.Load += new EventHandler(this.AppearanceLineColorGradientControl_Load);
            this.AppearanceLineColorGradientControl.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.AppearanceLineColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // PanelTooltip
            // 
            this.PanelTooltip.DefaultFont = new Font("Tahoma", 8.25F);
            this.PanelTooltip.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.PanelTooltip.MinimumTooltipSize = new Size(150, 50);
            // 
            // AppearanceTrackBar
            // 
            this.AppearanceTrackBar.BackColor = Color.Transparent;
            this.AppearanceTrackBar.LabelAttachment = this.LineAppearanceValueLabel;
            this.AppearanceTrackBar.Location = new Point(281, 158);
            this.AppearanceTrackBar.Maximum = 10;
            this.AppearanceTrackBar.Name = "AppearanceTrackBar";
            this.AppearanceTrackBar.Size = new Size(175, 23);
            this.AppearanceTrackBar.Step = 10;
            this.AppearanceTrackBar.TabIndex = 4;
            this.AppearanceTrackBar.Value = 0;
            this.AppearanceTrackBar.ValueChanged += new EventHandler(this.AppearanceTrackBar_ValueChanged);
            // 
            // StartFromZeroCheckBox
            // 
            this.StartFromZeroCheckBox.BackColor = Color.Transparent;
            this.StartFromZeroCheckBox.Location = new Point(320, 80);
            this.StartFromZeroCheckBox.Name = "StartFromZeroCheckBox";
            this.StartFromZeroCheckBox.Size = new Size(119, 24);
            this.StartFromZeroCheckBox.TabIndex = 118;
            this.StartFromZeroCheckBox.Text = "Start From Zero";
            this.StartFromZeroCheckBox.UseVisualStyleBackColor = false;
            this.StartFromZeroCheckBox.CheckedChanged += new EventHandler(this.StartFromZeroCheckBox_CheckedChanged);
            // 
            // LineEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.StartFromZeroCheckBox);
            this.Controls.Add(this.AppearanceLineColorGradientControl);
            this.Controls.Add(this.separatorLine2);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.LineAppearanceValueLabel);
            this.Controls.Add(this.LineScaleMaximumComboBox);
            this.Controls.Add(this.LineScaleMaximumLabel);
            this.Controls.Add(this.LineScaleMinimumComboBox);
            this.Controls.Add(this.LineScaleMinimumLabel);
            this.Controls.Add(this.NumberLineLogaritmicScaleComboBox);
            this.Controls.Add(this.LineScaleLogaritminScaleLabel);
            this.Controls.Add(this.NumericLineTypeComboBox);
            this.Controls.Add(this.LineScaleTypeLabel);
            this.Controls.Add(this.NumericLineScaleLabel);
            this.Controls.Add(this.AppearanceArrowStyleComboBox);
            this.Controls.Add(this.AppearanceStyleComboBox);
            this.Controls.Add(this.AppearanceArrowStyleLabel);
            this.Controls.Add(this.LineWidthLabel);
            this.Controls.Add(this.LineColorLabel);
            this.Controls.Add(this.AppearanceStyleLabel);
            this.Controls.Add(this.LineAppearanceLabel);
            this.Controls.Add(this.ReverseAxisCheckBox);
            this.Controls.Add(this.ShowAxisCheckBox);
            this.Controls.Add(this.AxisComboBox);
            this.Controls.Add(this.SeriesAxisLabel);
            this.Controls.Add(this.AppearanceTrackBar);
            this.Name = "LineEditor";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Swaps the chart without refilling any controls; the selected axis follows to the new chart.
        /// </summary>
        internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
        {
            oChart = chart;
            // The new chart is looked up by the old list index, so its "Default" area must list
            // its axes in the same order as the chart the list was filled from.
            if (oSelectedAxis != null && AxisComboBox.SelectedIndex >= 0)
                oSelectedAxis = oChart.ChartAreas["Default"].Axes[AxisComboBox.SelectedIndex];
        }

        internal void LoadView(Dundas.Charting.WinControl.Chart chart)
        {
            // Each SelectedIndex and Value assignment below raises a change event, and with wo
            // false those handlers do not write back.
            this.wo = false;
            oChart = chart;

            AxisComboBox.Items.Clear();
            // With no axes, every list stays empty and oSelectedAxis keeps its previous value, yet
            // wo still ends up true.
            if (oChart.ChartAreas["Default"].Axes.Length > 0)
            {
                for (int i = 0; i < oChart.ChartAreas["Default"].Axes.Length; i++)
                {
                    // The list is filled in Axes order, so a list index equals an axis index; the
                    // axis list handler relies on this.
                    AxisComboBox.Items.Add(oChart.ChartAreas["Default"].Axes[i].Name);
                }
                AxisComboBox.SelectedIndex = 0;

                Axis oAxis = oChart.ChartAreas["Default"].Axes[0];
                oSelectedAxis = oAxis;

                AppearanceStyleComboBox.Items.Clear();
                // UpdateAxis uses (int)LineStyle as the index into this list, so DashStyles must
                // return names in ChartDashStyle value order.
                AppearanceStyleComboBox.Items.AddRange(ChartPreferences.DashStyles());
                AppearanceLineColorGradientControl.EndColor = oAxis.LineColor;
                this.AppearanceTrackBar.Value = oAxis.LineWidth;

                AppearanceArrowStyleComboBox.Items.Clear();
                // Enum.GetNames returns names sorted by value, so (int)axis.Arrows maps to the
                // matching item only if the ArrowsType values run from 0 with no gaps.
                AppearanceArrowStyleComboBox.Items.AddRange(Enum.GetNames(typeof(ArrowsType)));

                LineScaleMinimumComboBox.Items.Clear();
                // Index 0, "Auto", stands for an unset bound (NaN on the axis); the other entries
                // are presets the user can still overwrite by typing.
                LineScaleMinimumComboBox.Items.AddRange(new string[] { "Auto", "0", "10", "100", "1000", "10000", "100000" });

                LineScaleMaximumComboBox.Items.Clear();
                LineScaleMaximumComboBox.Items.AddRange(new string[] { "Auto", "0", "10", "100", "1000", "10000", "100000" });

                NumericLineTypeComboBox.Items.Clear();
                // The handlers test index 1 as the logarithmic case, so this order must stay as it
                // is.
                NumericLineTypeComboBox.Items.AddRange(new string[] { "Normal", "Logaritmic" });

                NumberLineLogaritmicScaleComboBox.Items.Clear();
                NumberLineLogaritmicScaleComboBox.Items.AddRange(new string[] { "2", "10", "e" });

                // UpdateAxis sets SelectedIndex on the lists filled above. It must run after they
                // are filled, because an index beyond the item count throws.
                UpdateAxis(oAxis);
            }
            this.wo = true;
        }

        internal void UpdateAxis(Axis axis)
        {
            this.wo = false;
            if (oSelectedAxis != axis)
            {
                oSelectedAxis = axis;
            }
            // The axis list is a DropDownList, so assigning Text selects the item with that name.
            // The check avoids a needless reselection.
            if (!AxisComboBox.Text.Equals(axis.Name))
            {
                AxisComboBox.Text = axis.Name;
            }
            ShowAxisCheckBox.Checked = axis.Enabled == AxisEnabled.False ? false : true;
            StartFromZeroCheckBox.Checked = axis.StartFromZero;

            // Secondary axes (X2 and Y2) cannot be reversed from here: the box is disabled and
            // shown unchecked whatever the axis holds.
            if (axis == oChart.ChartAreas["Default"].AxisX2 || axis == oChart.ChartAreas["Default"].AxisY2)
            {
                ReverseAxisCheckBox.Enabled = false;
                ReverseAxisCheckBox.Checked = false;
            }
            else
            {
                ReverseAxisCheckBox.Enabled = true;
                ReverseAxisCheckBox.Checked = axis.Reverse;
            }

            AppearanceArrowStyleComboBox.SelectedIndex = (int)axis.Arrows;
            AppearanceStyleComboBox.SelectedIndex = (int)axis.LineStyle;
            // A NaN bound is shown as "Auto". Any other bound is shown with ToString under the
            // current culture, and the parse handlers read it back the same way.
            LineScaleMinimumComboBox.Text = double.IsNaN(axis.Minimum) ? "Auto" : axis.Minimum.ToString();
            LineScaleMaximumComboBox.Text = double.IsNaN(axis.Maximum) ? "Auto" : axis.Maximum.ToString();
            AppearanceLineColorGradientControl.CurrentColor = axis.LineColor;
            // Only the Y axes offer a Normal/Logarithmic choice. For an X axis the list is
            // disabled but keeps whatever it showed before.
            if (axis == oChart.ChartAreas["Default"].AxisY || axis == oChart.ChartAreas["Default"].AxisY2)
            {
                NumericLineTypeComboBox.SelectedIndex = axis.Logarithmic ? 1 : 0;
                NumericLineTypeComboBox.Enabled = LineScaleTypeLabel.Enabled = true;
            }
            else
            {
                NumericLineTypeComboBox.Enabled = LineScaleTypeLabel.Enabled = false;
            }
            if (axis.Logarithmic)
            {
                // On this DropDownList a base of 2 or 10 matches an item by its text and selects
                // it. With the type Normal, the selection is cleared and the list is disabled.
                NumberLineLogaritmicScaleComboBox.Text = axis.LogarithmBase.ToString();
                NumberLineLogaritmicScaleComboBox.Enabled = LineScaleLogaritminScaleLabel.Enabled = true;
            }
            else
            {
                NumberLineLogaritmicScaleComboBox.SelectedIndex = -1;
                NumberLineLogaritmicScaleComboBox.Enabled = LineScaleLogaritminScaleLabel.Enabled = false;
            }

            this.AppearanceTrackBar.ValueWithNoTimer = axis.LineWidth;
            this.LineAppearanceValueLabel.Text = AppearanceTrackBar.Value.ToString();

            // Arrow styles are turned off in 3D mode. EnableControls below repeats the same test.
            if (oChart.ChartAreas["Default"].Area3DStyle.Enable3D)
            {
                AppearanceArrowStyleComboBox.Enabled = AppearanceArrowStyleLabel.Enabled = false;
            }
            else
            {
                AppearanceArrowStyleComboBox.Enabled = AppearanceArrowStyleLabel.Enabled = true;
            }

                // This runs last so that a hidden axis disables the appearance and bound controls,
                // overriding the states set above. The type and logarithm-base lists are not
                // affected by it.
                EnableControls(ShowAxisCheckBox.Checked);

            this.wo = true;
        }

        internal void UpdateView(Dundas.Charting.WinControl.Chart chart)
        {
        }

        private void EnableControls(bool enable)
        {
            // Reverse stays disabled for X2 and Y2 even when the axis is shown, and arrows stay
            // disabled in 3D, matching UpdateAxis.
            ReverseAxisCheckBox.Enabled = enable && oSelectedAxis != oChart.ChartAreas["Default"].AxisX2 && oSelectedAxis != oChart.ChartAreas["Default"].AxisY2;
            AppearanceStyleComboBox.Enabled = AppearanceStyleLabel.Enabled = enable;
            this.AppearanceTrackBar.Enabled = LineWidthLabel.Enabled = this.LineAppearanceValueLabel.Enabled = enable;
            AppearanceLineColorGradientControl.Enabled = LineColorLabel.Enabled = enable;
            AppearanceArrowStyleComboBox.Enabled = AppearanceArrowStyleLabel.Enabled = enable && !oChart.ChartAreas["Default"].Area3DStyle.Enable3D;
            LineScaleMinimumComboBox.Enabled = LineScaleMinimumLabel.Enabled = enable;
            LineScaleMaximumComboBox.Enabled = LineScaleMaximumLabel.Enabled = enable;
            StartFromZeroCheckBox.Enabled = enable;
        }



        private void LineEditor_Paint(object sender, PaintEventArgs e)
        {
            // The rectangle is built from Location and Size, so it takes the tab's position within
            // its parent, not (0,0).
            Rectangle myRect = new Rectangle(this.Location, this.Size);
            LinearGradientBrush brush = new LinearGradientBrush(myRect, Prism.Runtime.Common.Drawing.CColors.XPPanelLightColor, Prism.Runtime.Common.Drawing.CColors.XPPanelDarkColor, 270f);
            // A bell-shaped blend with focus 0 puts the pure ending color at the start of the
            // gradient, fading toward the starting color.
            brush.SetSigmaBellShape(0);
            e.Graphics.FillRectangle(brush, myRect);
            brush.Dispose();
        }

        private void AxisComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                this.wo = false;
                // SelectedIndex can be used directly as an axis index because LoadView added the
                // names in Axes order.
                oSelectedAxis = oChart.ChartAreas["Default"].Axes[AxisComboBox.SelectedIndex];
                UpdateAxis(oSelectedAxis);
                this.wo = true;
        }
        }

        private void ShowAxisCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                // The name is saved before the parent refreshes, because the loop below finds the
                // axis again by that name rather than by the old reference.
                string oAxisName = oSelectedAxis.Name;
                oSelectedAxis.Enabled = ShowAxisCheckBox.Checked ? AxisEnabled.True : AxisEnabled.False;
                EnableControls(ShowAxisCheckBox.Checked);
                (ParentForm as ChartPreferences).UpdateChart();
                (ParentForm as ChartPreferences).UpdateTabs(oChart);
                // If no axis in the first chart area has the saved name, the controls are left as
                // they were.
                for (int i = 0; i < oChart.ChartAreas[0].Axes.Length; i++)
                {
                    if (oChart.ChartAreas[0].Axes[i].Name.Equals(oAxisName))
                    {
                        UpdateAxis(oChart.ChartAreas[0].Axes[i]);
                        return;
                    }
                }
            }
        }

        private void ReverseAxisCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                oSelectedAxis.Reverse = ReverseAxisCheckBox.Checked;
                (ParentForm as ChartPreferences).UpdateChart();
            }
        }

        private void AppearanceStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                oSelectedAxis.LineStyle = (ChartDashStyle)AppearanceStyleComboBox.SelectedIndex;
                (ParentForm as ChartPreferences).UpdateChart();
            }
        }

        private void AppearanceTrackBar_ValueChanged(object sender, EventArgs e)
		{
			// This is the only handler that also checks for a missing axis, since track bar values
			// can change before LoadView has chosen one.
			if ((this.wo) && (oSelectedAxis != null))
			{
                oSelectedAxis.LineWidth = AppearanceTrackBar.Value;
                this.LineAppearanceValueLabel.Text = AppearanceTrackBar.Value.ToString();
                (ParentForm as ChartPreferences).UpdateChart();
			}
		}

        private void AppearanceLineColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
        {
            if (this.wo)
            {
                oSelectedAxis.LineColor = selectedColor;
                (ParentForm as ChartPreferences).UpdateChart();
            }
        }

        private void AppearanceArrowStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                // The list index is cast straight to ArrowsType, which is valid because of the
                // order in which LoadView filled the list.
                oSelectedAxis.Arrows = (ArrowsType)AppearanceArrowStyleComboBox.SelectedIndex;
                (ParentForm as ChartPreferences).UpdateChart();
            }
        }

        private void NumericLineTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                this.wo = false;
                double iMinimumValue;
                double iMaximumValue;
                // A failed parse, for example of "Auto", leaves 0. For instance, with minimum
                // "Auto", maximum "100" and Logaritmic chosen, the minimum becomes 1, 100 passes
                // the check below, and Logarithmic is set to true.
                double.TryParse(LineScaleMaximumComboBox.Text, NumberStyles.Any, null, out iMaximumValue);
                double.TryParse(LineScaleMinimumComboBox.Text, NumberStyles.Any, null, out iMinimumValue);

                // Normal is always written. Logarithmic is written only when both bounds are above
                // zero; a maximum of Auto on the axis is accepted, otherwise the base box turns red.
                if (NumericLineTypeComboBox.Items[NumericLineTypeComboBox.SelectedIndex].ToString().Equals("Logaritmic"))
                {
                    if (iMinimumValue <= 0)
                    {
                        // wo is already false here, so setting this text does not run the minimum
                        // TextChanged handler; the axis minimum is written directly on the next
                        // line.
                        LineScaleMinimumComboBox.Text = "1";
                        oSelectedAxis.Minimum = 1.0;
                        iMinimumValue = 1.0;
                    }
                    NumberLineLogaritmicScaleComboBox.Enabled = LineScaleLogaritminScaleLabel.Enabled = true;

                }
                else
                {
                    NumberLineLogaritmicScaleComboBox.Enabled = LineScaleLogaritminScaleLabel.Enabled = false;
                }

                // For Logarithmic the minimum was already raised to 1 above, so only the maximum
                // can still block the switch.
                if (NumericLineTypeComboBox.SelectedIndex == 1 && iMaximumValue <= 0 && !double.IsNaN(oSelectedAxis.Maximum))
                {
                    NumberLineLogaritmicScaleComboBox.ForeColor = Color.Red;
                }
                else
                {
                    NumberLineLogaritmicScaleComboBox.ForeColor = Color.Black;

                    // Reached for Normal, and for Logarithmic when the maximum is positive or the
                    // axis maximum is Auto (NaN). In the red case the axis keeps its previous
                    // Logarithmic value.
                    oSelectedAxis.Logarithmic = NumericLineTypeComboBox.SelectedIndex == 1 ? true : false;
                    (ParentForm as ChartPreferences).UpdateChart();
                }
                this.wo = true;
            }
        }

        private void LineScaleMinimumComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                this.wo = false;
                // Choosing "Auto" clears the bound to NaN without any check.
                if (LineScaleMinimumComboBox.SelectedIndex == 0)
                {
                    oSelectedAxis.Minimum = double.NaN;
                    (ParentForm as ChartPreferences).UpdateChart();
                }
                else
                {
                    double iMinimumValue;
                    double.TryParse(LineScaleMinimumComboBox.Text, NumberStyles.Any, null, out iMinimumValue);
                    // Any comparison with NaN is false, so while the axis maximum is Auto any
                    // minimum passes the second test. For example, with maximum 100, a minimum of
                    // 100 turns red and 10 is accepted.
                    if (iMinimumValue <= 0 && NumericLineTypeComboBox.SelectedIndex == 1)
                    {
                        LineScaleMinimumComboBox.ForeColor = Color.Red;
                    }
                    else if (iMinimumValue >= oSelectedAxis.Maximum)
                    {
                        LineScaleMinimumComboBox.ForeColor = Color.Red;
                    }
                    else
                    {
                        // Both boxes are reset to black because an accepted pair also clears an
                        // earlier red mark on the maximum box.
                        LineScaleMaximumComboBox.ForeColor = Color.Black;
                        LineScaleMinimumComboBox.ForeColor = Color.Black;
                        oSelectedAxis.Minimum = iMinimumValue;
                        (ParentForm as ChartPreferences).UpdateChart();
                    }
                }
                this.wo = true;
            }
        }

        private void NumberLineLogaritmicScaleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                double iMinimumValue;
                double iMaximumValue;
                // "Auto" and text that fails to parse both count as 0, so either bound set to Auto
                // blocks a change of base and marks the list red.
                double.TryParse(LineScaleMaximumComboBox.Text, NumberStyles.Any, null, out iMaximumValue);
                double.TryParse(LineScaleMinimumComboBox.Text, NumberStyles.Any, null, out iMinimumValue);

                if (iMinimumValue <= 0 || iMaximumValue <= 0)
                {
                    NumberLineLogaritmicScaleComboBox.ForeColor = Color.Red;
                }
                else
                {
                    NumberLineLogaritmicScaleComboBox.ForeColor = Color.Black;
                    string scaleString = NumberLineLogaritmicScaleComboBox.Items[NumberLineLogaritmicScaleComboBox.SelectedIndex].ToString();
                    if (scaleString.ToLower().Equals("e"))
                    {
                        // Math.Exp(1) is e, about 2.71828. The other items, "2" and "10", go
                        // through double.Parse.
                        oSelectedAxis.LogarithmBase = Math.Exp(1);
                    }
                    else
                    {
                        oSelectedAxis.LogarithmBase = double.Parse(scaleString);
                    }
                    (ParentForm as ChartPreferences).UpdateChart();
                }
            }
        }

        private void LineScaleMaximumComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                this.wo = false;
                // This mirrors the minimum handler: index 0 clears the bound to NaN, and a
                // positive maximum passes while the axis minimum is NaN. For example, with minimum
                // 10, a maximum of 5 turns red.
                if (LineScaleMaximumComboBox.SelectedIndex == 0)
                {
                    oSelectedAxis.Maximum = double.NaN;
                    (ParentForm as ChartPreferences).UpdateChart();
                }
                else
                {
                    double iMaximumValue;
                    double.TryParse(LineScaleMaximumComboBox.Text, NumberStyles.Any, null, out iMaximumValue);
                    if (iMaximumValue <= 0 && NumericLineTypeComboBox.SelectedIndex == 1)
                    {
                        LineScaleMaximumComboBox.ForeColor = Color.Red;
                    }
                    else if (iMaximumValue <= oSelectedAxis.Minimum)
                    {
                        LineScaleMaximumComboBox.ForeColor = Color.Red;
                    }
                    else
                    {
                        LineScaleMaximumComboBox.ForeColor = Color.Black;
                        LineScaleMinimumComboBox.ForeColor = Color.Black;
                        oSelectedAxis.Maximum = iMaximumValue;
                        (ParentForm as ChartPreferences).UpdateChart();
                    }
                }
                this.wo = true;
            }
        }

        private void LineScaleMaximumComboBox_TextChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                // Typing "Auto" only resets the color; the axis keeps its current maximum until
                // the "Auto" item is chosen from the list.
                if (LineScaleMaximumComboBox.Text.Equals("Auto"))
                {
                    LineScaleMaximumComboBox.ForeColor = Color.Black;
                }
                else
                {
                    double iMaximumValue;
                    // Each keystroke is checked, and a parseable value that passes is written to
                    // the axis at once; text that does not parse, such as a lone "-", turns red
                    // and leaves the axis unchanged.
                    if (double.TryParse(LineScaleMaximumComboBox.Text, NumberStyles.Any, null, out iMaximumValue))
                    {
                        if (iMaximumValue <= 0 && NumericLineTypeComboBox.SelectedIndex == 1)
                        {
                            LineScaleMaximumComboBox.ForeColor = Color.Red;
                        }
                        else if (iMaximumValue <= oSelectedAxis.Minimum)
                        {
                            LineScaleMaximumComboBox.ForeColor = Color.Red;
                        }
                        else
                        {
                            LineScaleMaximumComboBox.ForeColor = Color.Black;
                            LineScaleMinimumComboBox.ForeColor = Color.Black;
                            oSelectedAxis.Maximum = iMaximumValue;
                            (ParentForm as ChartPreferences).UpdateChart();
                        }
                    }
                    else
                    {
                        LineScaleMaximumComboBox.ForeColor = Color.Red;
                    }
                }
            }
        }

        private void LineScaleMinimumComboBox_TextChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                // This mirrors the maximum handler: typed text is checked and applied on every
                // change, and "Auto" only clears the red mark.
                if (LineScaleMinimumComboBox.Text.Equals("Auto"))
                {
                    LineScaleMinimumComboBox.ForeColor = Color.Black;
                }
                else
                {
                    double iMinimumValue;
                    if (double.TryParse(LineScaleMinimumComboBox.Text, NumberStyles.Any, null, out iMinimumValue))
                    {
                        if (iMinimumValue <= 0 && NumericLineTypeComboBox.SelectedIndex == 1)
                        {
                            LineScaleMinimumComboBox.ForeColor = Color.Red;
                        }
                        else if (iMinimumValue >= oSelectedAxis.Maximum)
                        {
                            LineScaleMinimumComboBox.ForeColor = Color.Red;
                        }
                        else
                        {
                            LineScaleMaximumComboBox.ForeColor = Color.Black;
                            LineScaleMinimumComboBox.ForeColor = Color.Black;
                            oSelectedAxis.Minimum = iMinimumValue;
                            (ParentForm as ChartPreferences).UpdateChart();

                        }

                    }
                    else
                    {
                        LineScaleMinimumComboBox.ForeColor = Color.Red;
                    }
                }
            }
        }

        private void AppearanceLineColorGradientControl_Load(object sender, EventArgs e)
        {
        }

        private void StartFromZeroCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                // The check box state is copied straight to the axis, with no dependence on the
                // other settings.
                oSelectedAxis.StartFromZero = StartFromZeroCheckBox.Checked;
                (ParentForm as ChartPreferences).UpdateChart();
            }
        }
    }
}
