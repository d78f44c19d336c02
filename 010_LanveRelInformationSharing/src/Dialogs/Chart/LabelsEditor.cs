/*
 * Edits the label settings of one axis in the "Default" chart area of a Dundas chart. LoadView
 * fills the axis list and shows the first axis. UpdateAxis copies that axis's label style,
 * interval, auto-fit flags and angle into the controls. Each control handler writes its change
 * back to oSelectedAxis and asks the parent ChartPreferences form to redraw through UpdateChart.
 * Most handlers check bLoading first and do nothing while it is false, so values the code sets
 * itself are not written back. When the axis is disabled, its editing controls stay disabled until
 * the Enable Axis button turns the axis on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

//Dundas
using Dundas.Charting.WinControl;
using System.ComponentModel;
using System.Drawing;
using LanveRel.Visualization.CustomControls;
using DevComponents.DotNetBar;



namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// Handlers cast ParentForm to ChartPreferences, so this control only works when hosted in that
    /// form.
    /// </summary>
    public class LabelsEditor : ChartTabBase
    {
        private System.Windows.Forms.ComboBox LabelTextDecimalPointsComboBox;
        private System.Windows.Forms.Label LabelTextDecimalPointsLabel;
        private System.Windows.Forms.ComboBox LabelTextFormalComboBox;
        private System.Windows.Forms.Label FormatLabel;
        private System.Windows.Forms.Label FontLabel;
        private System.Windows.Forms.Button SetFontButton;
        private System.Windows.Forms.Label LabelAlignmentWidthLabel;
        private System.Windows.Forms.Label LabelTextLabel;
        private System.Windows.Forms.Label LabelTextColorLabel;
        private System.Windows.Forms.CheckBox ShowLabelsCheckBox;
        private System.Windows.Forms.ComboBox SelectAxisComboBox;
        private System.Windows.Forms.Label SelectAxisLabel;
        private System.Windows.Forms.CheckBox AutomaticlyFitToAxisCheckBox;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label LabelStyleLabel;
        private System.Windows.Forms.CheckBox WordWrapCheckBox;
        /// <summary>
        /// The axis that the controls show and that every handler writes to; it is set by LoadView,
        /// UpdateAxis, the axis list handler and ChangeChartReference.
        /// </summary>
        private Axis oSelectedAxis;
        /// <summary>
        /// When false, gated handlers return at once; the code sets it false before filling
        /// controls itself and true afterwards.
        /// </summary>
        private bool bLoading;
        private System.Windows.Forms.Label LabelStyleAngleValueLabel;
        private System.Windows.Forms.CheckBox OffsetLabelsCheckBox;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine1;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine2;
        private System.Windows.Forms.ComboBox IntervalComboBox;
        private System.Windows.Forms.Label IntervaLabel;
        private SuperTooltip FormTooltip;
        private GradientColorPicker LabelTextColorGradientControl;
        private System.Windows.Forms.CheckBox IncreaseFontCheckBox;
        private System.Windows.Forms.CheckBox DecreaseFontCheckBox;
        private Button EnableAxisButton;
        private TrackBarTimered LabelAngleTrackBar;

        public LabelsEditor()
        {
            InitializeComponent();
            // Check boxes are left as they are; each TrackBarTimered gets Step 1, which replaces
            // the Step of 10 set in InitializeComponent, and every other child gets visual style
            // support.
            for (int idx = 0; idx < Controls.Count; idx++)
            {
                if (!(Controls[idx] is CheckBox))
                {
                    if (Controls[idx] is TrackBarTimered)
                        ((TrackBarTimered)Controls[idx]).Step = 1;
                    else
                        Prism.Runtime.Common.VisualStylesPainter.SetVisualStyleSupport(Controls[idx], true);
                }
            }
            // The background is painted as a gradient by LabelsEditor_Paint.
            this.Paint += new PaintEventHandler(LabelsEditor_Paint);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LabelTextDecimalPointsComboBox = new System.Windows.Forms.ComboBox();
            this.LabelTextDecimalPointsLabel = new System.Windows.Forms.Label();
            this.LabelTextFormalComboBox = new System.Windows.Forms.ComboBox();
            this.FormatLabel = new System.Windows.Forms.Label();
            this.FontLabel = new System.Windows.Forms.Label();
            this.SetFontButton = new System.Windows.Forms.Button();
            this.LabelAlignmentWidthLabel = new System.Windows.Forms.Label();
            this.LabelStyleLabel = new System.Windows.Forms.Label();
            this.LabelTextLabel = new System.Windows.Forms.Label();
            this.LabelTextColorLabel = new System.Windows.Forms.Label();
            this.ShowLabelsCheckBox = new System.Windows.Forms.CheckBox();
            this.SelectAxisComboBox = new System.Windows.Forms.ComboBox();
            this.SelectAxisLabel = new System.Windows.Forms.Label();
            this.AutomaticlyFitToAxisCheckBox = new System.Windows.Forms.CheckBox();
            this.WordWrapCheckBox = new System.Windows.Forms.CheckBox();
            this.LabelStyleAngleValueLabel = new System.Windows.Forms.Label();
            this.OffsetLabelsCheckBox = new System.Windows.Forms.CheckBox();
            this.IntervaLabel = new System.Windows.Forms.Label();
            this.IntervalComboBox = new System.Windows.Forms.ComboBox();
            this.FormTooltip = new DevComponents.DotNetBar.SuperTooltip();
            this.IncreaseFontCheckBox = new System.Windows.Forms.CheckBox();
            this.DecreaseFontCheckBox = new System.Windows.Forms.CheckBox();
            this.LabelAngleTrackBar = new LanveRel.InformationSharing.Dialogs.Chart.TrackBarTimered();
            this.LabelTextColorGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.separatorLine2 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.EnableAxisButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LabelTextDecimalPointsComboBox
            // 
            this.LabelTextDecimalPointsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelTextDecimalPointsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LabelTextDecimalPointsComboBox.Location = new System.Drawing.Point(332, 184);
            this.LabelTextDecimalPointsComboBox.Name = "LabelTextDecimalPointsComboBox";
            this.LabelTextDecimalPointsComboBox.Size = new System.Drawing.Size(128, 21);
            this.LabelTextDecimalPointsComboBox.TabIndex = 6;
            this.LabelTextDecimalPointsComboBox.Visible = false;
            this.LabelTextDecimalPointsComboBox.SelectedIndexChanged += new System.EventHandler(this.LabelTextDecimalPointsComboBox_SelectedIndexChanged);
            // 
            // LabelTextDecimalPointsLabel
            // 
            this.LabelTextDecimalPointsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelTextDecimalPointsLabel.BackColor = System.Drawing.Color.Transparent;
            this.LabelTextDecimalPointsLabel.Location = new System.Drawing.Point(252, 184);
            this.LabelTextDecimalPointsLabel.Name = "LabelTextDecimalPointsLabel";
            this.LabelTextDecimalPointsLabel.Size = new System.Drawing.Size(88, 21);
            this.LabelTextDecimalPointsLabel.TabIndex = 107;
            this.LabelTextDecimalPointsLabel.Text = "Decimal Points:";
            this.LabelTextDecimalPointsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LabelTextDecimalPointsLabel.Visible = false;
            // 
            // LabelTextFormalComboBox
            // 
            this.LabelTextFormalComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelTextFormalComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LabelTextFormalComboBox.Location = new System.Drawing.Point(332, 148);
            this.LabelTextFormalComboBox.Name = "LabelTextFormalComboBox";
            this.LabelTextFormalComboBox.Size = new System.Drawing.Size(128, 21);
            this.LabelTextFormalComboBox.TabIndex = 4;
            this.LabelTextFormalComboBox.Visible = false;
            this.LabelTextFormalComboBox.SelectedIndexChanged += new System.EventHandler(this.LabelTextFormalComboBox_SelectedIndexChanged);
            // 
            // FormatLabel
            // 
            this.FormatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FormatLabel.BackColor = System.Drawing.Color.Transparent;
            this.FormatLabel.Location = new System.Drawing.Point(252, 148);
            this.FormatLabel.Name = "FormatLabel";
            this.FormatLabel.Size = new System.Drawing.Size(48, 21);
            this.FormatLabel.TabIndex = 105;
            this.FormatLabel.Text = "Format:";
            this.FormatLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FormatLabel.Visible = false;
            // 
            // FontLabel
            // 
            this.FontLabel.BackColor = System.Drawing.Color.Transparent;
            this.FontLabel.Location = new System.Drawing.Point(28, 146);
            this.FontLabel.Name = "FontLabel";
            this.FontLabel.Size = new System.Drawing.Size(32, 23);
            this.FontLabel.TabIndex = 102;
            this.FontLabel.Text = "Font:";
            this.FontLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SetFontButton
            // 
            this.SetFontButton.Location = new System.Drawing.Point(95, 146);
            this.SetFontButton.Name = "SetFontButton";
            this.SetFontButton.Size = new System.Drawing.Size(136, 23);
            this.SetFontButton.TabIndex = 3;
            this.SetFontButton.Text = "Edit Font...";
            this.SetFontButton.Click += new System.EventHandler(this.SetFontButton_Click);
            // 
            // LabelAlignmentWidthLabel
            // 
            this.LabelAlignmentWidthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelAlignmentWidthLabel.BackColor = System.Drawing.Color.Transparent;
            this.LabelAlignmentWidthLabel.Location = new System.Drawing.Point(28, 348);
            this.LabelAlignmentWidthLabel.Name = "LabelAlignmentWidthLabel";
            this.LabelAlignmentWidthLabel.Size = new System.Drawing.Size(48, 13);
            this.LabelAlignmentWidthLabel.TabIndex = 92;
            this.LabelAlignmentWidthLabel.Text = "Angle:";
            // 
            // LabelStyleLabel
            // 
            this.LabelStyleLabel.BackColor = System.Drawing.Color.Transparent;
            this.LabelStyleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(117)))));
            this.LabelStyleLabel.Location = new System.Drawing.Point(4, 224);
            this.LabelStyleLabel.Name = "LabelStyleLabel";
            this.LabelStyleLabel.Size = new System.Drawing.Size(88, 16);
            this.LabelStyleLabel.TabIndex = 87;
            this.LabelStyleLabel.Text = "Label Style";
            // 
            // LabelTextLabel
            // 
            this.LabelTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.LabelTextLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(117)))));
            this.LabelTextLabel.Location = new System.Drawing.Point(4, 124);
            this.LabelTextLabel.Name = "LabelTextLabel";
            this.LabelTextLabel.Size = new System.Drawing.Size(64, 16);
            this.LabelTextLabel.TabIndex = 83;
            this.LabelTextLabel.Text = "Label Text";
            // 
            // LabelTextColorLabel
            // 
            this.LabelTextColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.LabelTextColorLabel.Location = new System.Drawing.Point(28, 184);
            this.LabelTextColorLabel.Name = "LabelTextColorLabel";
            this.LabelTextColorLabel.Size = new System.Drawing.Size(40, 21);
            this.LabelTextColorLabel.TabIndex = 82;
            this.LabelTextColorLabel.Text = "Color:";
            this.LabelTextColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ShowLabelsCheckBox
            // 
            this.ShowLabelsCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ShowLabelsCheckBox.Location = new System.Drawing.Point(95, 60);
            this.ShowLabelsCheckBox.Name = "ShowLabelsCheckBox";
            this.ShowLabelsCheckBox.Size = new System.Drawing.Size(88, 24);
            this.ShowLabelsCheckBox.TabIndex = 1;
            this.ShowLabelsCheckBox.Text = "Show Labels";
            this.ShowLabelsCheckBox.UseVisualStyleBackColor = false;
            this.ShowLabelsCheckBox.CheckedChanged += new System.EventHandler(this.ShowLabelsCheckBox_CheckedChanged);
            // 
            // SelectAxisComboBox
            // 
            this.SelectAxisComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectAxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SelectAxisComboBox.Location = new System.Drawing.Point(95, 32);
            this.SelectAxisComboBox.Name = "SelectAxisComboBox";
            this.SelectAxisComboBox.Size = new System.Drawing.Size(204, 21);
            this.SelectAxisComboBox.TabIndex = 0;
            this.SelectAxisComboBox.SelectedIndexChanged += new System.EventHandler(this.SelectAxisComboBox_SelectedIndexChanged);
            // 
            // SelectAxisLabel
            // 
            this.SelectAxisLabel.BackColor = System.Drawing.Color.Transparent;
            this.SelectAxisLabel.Location = new System.Drawing.Point(9, 32);
            this.SelectAxisLabel.Name = "SelectAxisLabel";
            this.SelectAxisLabel.Size = new System.Drawing.Size(80, 21);
            this.SelectAxisLabel.TabIndex = 78;
            this.SelectAxisLabel.Text = "Select Axis:";
            this.SelectAxisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AutomaticlyFitToAxisCheckBox
            // 
            this.AutomaticlyFitToAxisCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.AutomaticlyFitToAxisCheckBox.Location = new System.Drawing.Point(28, 256);
            this.AutomaticlyFitToAxisCheckBox.Name = "AutomaticlyFitToAxisCheckBox";
            this.AutomaticlyFitToAxisCheckBox.Size = new System.Drawing.Size(152, 17);
            this.AutomaticlyFitToAxisCheckBox.TabIndex = 7;
            this.AutomaticlyFitToAxisCheckBox.Text = "Automatically Fit To Axis";
            this.AutomaticlyFitToAxisCheckBox.UseVisualStyleBackColor = false;
            this.AutomaticlyFitToAxisCheckBox.CheckedChanged += new System.EventHandler(this.AutomaticlyFitToAxisCheckBox_CheckedChanged);
            // 
            // WordWrapCheckBox
            // 
            this.WordWrapCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.WordWrapCheckBox.Location = new System.Drawing.Point(331, 287);
            this.WordWrapCheckBox.Name = "WordWrapCheckBox";
            this.WordWrapCheckBox.Size = new System.Drawing.Size(88, 17);
            this.WordWrapCheckBox.TabIndex = 10;
            this.WordWrapCheckBox.Text = "Word Wrap";
            this.WordWrapCheckBox.UseVisualStyleBackColor = false;
            this.WordWrapCheckBox.Visible = false;
            this.WordWrapCheckBox.CheckedChanged += new System.EventHandler(this.WordWrapCheckBox_CheckedChanged);
            // 
            // LabelStyleAngleValueLabel
            // 
            this.LabelStyleAngleValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelStyleAngleValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.LabelStyleAngleValueLabel.Location = new System.Drawing.Point(131, 332);
            this.LabelStyleAngleValueLabel.Name = "LabelStyleAngleValueLabel";
            this.LabelStyleAngleValueLabel.Size = new System.Drawing.Size(64, 13);
            this.LabelStyleAngleValueLabel.TabIndex = 114;
            this.LabelStyleAngleValueLabel.Text = "0";
            this.LabelStyleAngleValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // OffsetLabelsCheckBox
            // 
            this.OffsetLabelsCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.OffsetLabelsCheckBox.Location = new System.Drawing.Point(255, 346);
            this.OffsetLabelsCheckBox.Name = "OffsetLabelsCheckBox";
            this.OffsetLabelsCheckBox.Size = new System.Drawing.Size(104, 15);
            this.OffsetLabelsCheckBox.TabIndex = 8;
            this.OffsetLabelsCheckBox.Text = "Offset Labels";
            this.OffsetLabelsCheckBox.UseVisualStyleBackColor = false;
            this.OffsetLabelsCheckBox.Visible = false;
            this.OffsetLabelsCheckBox.CheckedChanged += new System.EventHandler(this.OffsetLabelsCheckBox_CheckedChanged);
            // 
            // IntervaLabel
            // 
            this.IntervaLabel.BackColor = System.Drawing.Color.Transparent;
            this.IntervaLabel.Location = new System.Drawing.Point(28, 90);
            this.IntervaLabel.Name = "IntervaLabel";
            this.IntervaLabel.Size = new System.Drawing.Size(48, 21);
            this.IntervaLabel.TabIndex = 118;
            this.IntervaLabel.Text = "Interval:";
            this.IntervaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IntervalComboBox
            // 
            this.IntervalComboBox.Items.AddRange(new object[] {
            "Auto",
            "1",
            "2",
            "5",
            "10",
            "25",
            "50",
            "100",
            "1000",
            "10000"});
            this.IntervalComboBox.Location = new System.Drawing.Point(95, 90);
            this.IntervalComboBox.Name = "IntervalComboBox";
            this.IntervalComboBox.Size = new System.Drawing.Size(130, 21);
            this.FormTooltip.SetSuperTooltip(this.IntervalComboBox, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "Use the \'Enter\' key\r\nwhen typing text\r\n", null, null, DevComponents.DotNetBar.eTooltipColor.Magenta));
            this.IntervalComboBox.TabIndex = 2;
            this.IntervalComboBox.SelectedIndexChanged += new System.EventHandler(this.IntervalComboBox_SelectedIndexChanged);
            this.IntervalComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.IntervalComboBox_KeyUp);
            this.IntervalComboBox.TextChanged += new System.EventHandler(this.IntervalComboBox_TextChanged);
            // 
            // FormTooltip
            // 
            this.FormTooltip.DefaultFont = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormTooltip.LicenseKey = "00000000-0000-0000-0000-000000000000";
            this.FormTooltip.MinimumTooltipSize = new System.Drawing.Size(150, 50);
            // 
            // IncreaseFontCheckBox
            // 
            this.IncreaseFontCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.IncreaseFontCheckBox.Location = new System.Drawing.Point(95, 287);
            this.IncreaseFontCheckBox.Name = "IncreaseFontCheckBox";
            this.IncreaseFontCheckBox.Size = new System.Drawing.Size(104, 17);
            this.IncreaseFontCheckBox.TabIndex = 119;
            this.IncreaseFontCheckBox.Text = "Increase Font ";
            this.IncreaseFontCheckBox.UseVisualStyleBackColor = false;
            this.IncreaseFontCheckBox.CheckedChanged += new System.EventHandler(this.IncreaseFontCheckBox_CheckedChanged);
            // 
            // DecreaseFontCheckBox
            // 
            this.DecreaseFontCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.DecreaseFontCheckBox.Location = new System.Drawing.Point(213, 287);
            this.DecreaseFontCheckBox.Name = "DecreaseFontCheckBox";
            this.DecreaseFontCheckBox.Size = new System.Drawing.Size(104, 17);
            this.DecreaseFontCheckBox.TabIndex = 120;
            this.DecreaseFontCheckBox.Text = "Decrease Font ";
            this.DecreaseFontCheckBox.UseVisualStyleBackColor = false;
            this.DecreaseFontCheckBox.CheckedChanged += new System.EventHandler(this.DecreaseFontCheckBox_CheckedChanged);
            // 
            // LabelAngleTrackBar
            // 
            this.LabelAngleTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelAngleTrackBar.BackColor = System.Drawing.Color.Transparent;
            this.LabelAngleTrackBar.LabelAttachment = this.LabelStyleAngleValueLabel;
            this.LabelAngleTrackBar.Location = new System.Drawing.Point(56, 344);
            this.LabelAngleTrackBar.Maximum = 90;
            this.LabelAngleTrackBar.Minimum = -90;
            this.LabelAngleTrackBar.Name = "LabelAngleTrackBar";
            this.LabelAngleTrackBar.Size = new System.Drawing.Size(175, 23);
            this.LabelAngleTrackBar.Step = 10;
            this.LabelAngleTrackBar.TabIndex = 12;
            this.LabelAngleTrackBar.Value = 0;
            this.LabelAngleTrackBar.ValueChanged += new System.EventHandler(this.LabelAngleTrackBar_ValueChanged);
            // 
            // LabelTextColorGradientControl
            // 
            this.LabelTextColorGradientControl.Caption = "";
            this.LabelTextColorGradientControl.CurrentColor = System.Drawing.Color.Green;
            this.LabelTextColorGradientControl.EndColor = System.Drawing.Color.Green;
            this.LabelTextColorGradientControl.Location = new System.Drawing.Point(95, 184);
            this.LabelTextColorGradientControl.Name = "LabelTextColorGradientControl";
            this.LabelTextColorGradientControl.OneColorState = true;
            this.LabelTextColorGradientControl.SelectedColor = System.Drawing.Color.Green;
            this.LabelTextColorGradientControl.ShowTransparent = true;
            this.LabelTextColorGradientControl.Size = new System.Drawing.Size(136, 21);
            this.LabelTextColorGradientControl.StartColor = System.Drawing.Color.Green;
            this.LabelTextColorGradientControl.TabIndex = 5;
            this.LabelTextColorGradientControl.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(this.LabelTextColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // separatorLine2
            // 
            this.separatorLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine2.Location = new System.Drawing.Point(72, 232);
            this.separatorLine2.Name = "separatorLine2";
            this.separatorLine2.Size = new System.Drawing.Size(392, 1);
            this.separatorLine2.TabIndex = 116;
            // 
            // separatorLine1
            // 
            this.separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine1.Location = new System.Drawing.Point(72, 132);
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.Size = new System.Drawing.Size(392, 1);
            this.separatorLine1.TabIndex = 115;
            // 
            // EnableAxisButton
            // 
            this.EnableAxisButton.Location = new System.Drawing.Point(316, 31);
            this.EnableAxisButton.Name = "EnableAxisButton";
            this.EnableAxisButton.Size = new System.Drawing.Size(91, 23);
            this.EnableAxisButton.TabIndex = 124;
            this.EnableAxisButton.Text = "Enable Axis";
            this.EnableAxisButton.UseVisualStyleBackColor = true;
            this.EnableAxisButton.Visible = false;
            this.EnableAxisButton.Click += new System.EventHandler(this.EnableAxisButton_Click);
            // 
            // LabelsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.EnableAxisButton);
            this.Controls.Add(this.DecreaseFontCheckBox);
            this.Controls.Add(this.IncreaseFontCheckBox);
            this.Controls.Add(this.LabelTextColorGradientControl);
            this.Controls.Add(this.IntervalComboBox);
            this.Controls.Add(this.IntervaLabel);
            this.Controls.Add(this.separatorLine2);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.OffsetLabelsCheckBox);
            this.Controls.Add(this.LabelStyleAngleValueLabel);
            this.Controls.Add(this.WordWrapCheckBox);
            this.Controls.Add(this.AutomaticlyFitToAxisCheckBox);
            this.Controls.Add(this.LabelTextDecimalPointsComboBox);
            this.Controls.Add(this.LabelTextDecimalPointsLabel);
            this.Controls.Add(this.LabelTextFormalComboBox);
            this.Controls.Add(this.FormatLabel);
            this.Controls.Add(this.FontLabel);
            this.Controls.Add(this.SetFontButton);
            this.Controls.Add(this.LabelAlignmentWidthLabel);
            this.Controls.Add(this.LabelStyleLabel);
            this.Controls.Add(this.LabelTextLabel);
            this.Controls.Add(this.LabelTextColorLabel);
            this.Controls.Add(this.ShowLabelsCheckBox);
            this.Controls.Add(this.SelectAxisComboBox);
            this.Controls.Add(this.SelectAxisLabel);
            this.Controls.Add(this.LabelAngleTrackBar);
            this.Name = "LabelsEditor";
            this.Load += new System.EventHandler(this.LabelsEditor_Load);
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Only the chart is swapped, and oSelectedAxis follows to the same axis of the new chart.
        /// The axis list is kept.
        /// </summary>
        internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
        {
            oChart = chart;
            // The axis is looked up by the list's index, not by name, so the new chart's Default
            // area must list its axes in the same order; the controls are not refilled from the
            // new chart.
            if (oSelectedAxis != null && SelectAxisComboBox.SelectedIndex >= 0)
                oSelectedAxis = (Axis)oChart.ChartAreas["Default"].Axes[SelectAxisComboBox.SelectedIndex];
        }


        internal void LoadView(Dundas.Charting.WinControl.Chart chart)
        {
            // Turning handlers off lets the list and the other controls be filled without writing
            // anything back to the chart.
            bLoading = false;
            oChart = chart;
            SelectAxisComboBox.Items.Clear();
            // With no axes the axis list stays empty, the format list is not refilled and
            // oSelectedAxis keeps its earlier value.
            if (oChart.ChartAreas["Default"].Axes.Length > 0)
            {
                for (int i = 0; i < oChart.ChartAreas["Default"].Axes.Length; i++)
                {
                    SelectAxisComboBox.Items.Add(oChart.ChartAreas["Default"].Axes[i].Name);
                }
                // This raises SelectedIndexChanged, but that handler returns because bLoading is
                // still false.
                SelectAxisComboBox.SelectedIndex = 0;
                LabelTextFormalComboBox.Items.Clear();
                // The format choices come from the parent form, so ParentForm must already be a
                // ChartPreferences when LoadView runs.
                LabelTextFormalComboBox.Items.AddRange(((ChartPreferences)ParentForm).NumericFormats);

                Axis tempAxis = (Axis)oChart.ChartAreas["Default"].Axes[0];
                oSelectedAxis = tempAxis;
                // UpdateAxis sets bLoading back to true at its own end.
                UpdateAxis(tempAxis);
            }
            bLoading = true;
        }
        internal void UpdateAxis(Axis axis)
        {
            // Handlers stay off while the controls are filled from the axis, so each assignment
            // below does not echo back into the axis.
            bLoading = false;
            if (oSelectedAxis != axis)
            {
                oSelectedAxis = axis;
            }
            // The Enable Axis button is shown only while the selected axis is disabled.
            EnableAxisButton.Visible = oSelectedAxis.Enabled == AxisEnabled.False;
            // For a disabled axis, every control that is not a Label is disabled except the axis
            // list and the Enable Axis button. The method returns before copying any values, so
            // the controls keep whatever the previous axis put in them.
            if (axis.Enabled == AxisEnabled.False)
            {
                for (int idx = 0; idx < Controls.Count; idx++)
                {
                    if (Controls[idx] != EnableAxisButton &&
                        Controls[idx] != SelectAxisComboBox && !(Controls[idx] is Label))
                        Controls[idx].Enabled = false;
                }
                bLoading = true;
                return;
            }
            else
            {
                // For an enabled axis, the same controls are re-enabled, whatever the axis's Show
                // Labels or auto-fit state.
                for (int idx = 0; idx < Controls.Count; idx++)
                {
                    if (Controls[idx] != EnableAxisButton &&
                        Controls[idx] != SelectAxisComboBox && !(Controls[idx] is Label))
                        Controls[idx].Enabled = true;
                }
            }

            // Text is written only when it differs from the axis name; bLoading is false, so no
            // selection change is handled here.
            if (!SelectAxisComboBox.Text.Equals(axis.Name))
            {
                SelectAxisComboBox.Text = axis.Name;
            }

            ShowLabelsCheckBox.Checked = axis.LabelStyle.Enabled;
            LabelTextColorGradientControl.EndColor = axis.LabelStyle.FontColor;
            LabelTextFormalComboBox.SelectedText = axis.LabelStyle.Format;

            AutomaticlyFitToAxisCheckBox.Checked = axis.LabelsAutoFit;
            // An interval of 0 is shown as "Auto"; any other value is shown as its number, for
            // example 25 becomes "25".
            if (axis.Interval == 0.0d)
                IntervalComboBox.Text = "Auto";
            else
                IntervalComboBox.Text = axis.Interval.ToString();

            // The four auto-fit boxes are read from the flags only when auto-fit is on. Otherwise
            // only Offset Labels is taken from LabelStyle.OffsetLabels, and the other three boxes
            // keep their earlier state.
            if (axis.LabelsAutoFit)
            {

                // Each box is checked when its bit is set; for example, DecreaseFont|WordWrap
                // checks Decrease Font and Word Wrap and clears Increase Font and Offset Labels.
                DecreaseFontCheckBox.Checked = !((axis.LabelsAutoFitStyle & LabelsAutoFitStyle.DecreaseFont) == 0);
                IncreaseFontCheckBox.Checked = !((axis.LabelsAutoFitStyle & LabelsAutoFitStyle.IncreaseFont) == 0);
                WordWrapCheckBox.Checked = !((axis.LabelsAutoFitStyle & LabelsAutoFitStyle.WordWrap) == 0);
                OffsetLabelsCheckBox.Checked = !((axis.LabelsAutoFitStyle & LabelsAutoFitStyle.OffsetLabels) == 0);
            }
            else
                OffsetLabelsCheckBox.Checked = axis.LabelStyle.OffsetLabels;
            // The value label is set directly, because the angle is assigned through
            // ValueWithNoTimer.
            LabelAngleTrackBar.ValueWithNoTimer = axis.LabelStyle.FontAngle;
            LabelStyleAngleValueLabel.Text = LabelAngleTrackBar.Value.ToString();
            bLoading = true;
        }
        private void LabelsEditor_Paint(object sender, PaintEventArgs e)
        {
            // The rectangle is built from the control's Location and Size, and the gradient runs
            // at 270 degrees between the two panel colors; the brush is disposed after the fill.
            Rectangle bounds = new Rectangle(this.Location, this.Size);
            System.Drawing.Drawing2D.LinearGradientBrush brush =
                new System.Drawing.Drawing2D.LinearGradientBrush(bounds, Prism.Runtime.Common.Drawing.CColors.XPPanelLightColor,
                Prism.Runtime.Common.Drawing.CColors.XPPanelDarkColor, 270);
            brush.SetSigmaBellShape(0);
            e.Graphics.FillRectangle(brush, bounds);
            brush.Dispose();
        }

        private void SelectAxisComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // The list index matches the Axes index, because LoadView added the names in Axes
            // order.
            oSelectedAxis = (Axis)oChart.ChartAreas["Default"].Axes[SelectAxisComboBox.SelectedIndex];
            UpdateAxis(oSelectedAxis);
        }

        private void ShowLabelsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // Showing or hiding labels also enables or disables, together, every control that
            // edits label appearance.
            oSelectedAxis.LabelStyle.Enabled = ShowLabelsCheckBox.Checked;
            IntervalComboBox.Enabled = ShowLabelsCheckBox.Checked;
            SetFontButton.Enabled = ShowLabelsCheckBox.Checked;
            LabelTextColorGradientControl.Enabled = ShowLabelsCheckBox.Checked;
            AutomaticlyFitToAxisCheckBox.Enabled = ShowLabelsCheckBox.Checked;
            DecreaseFontCheckBox.Enabled = ShowLabelsCheckBox.Checked;
            IncreaseFontCheckBox.Enabled = ShowLabelsCheckBox.Checked;
            OffsetLabelsCheckBox.Enabled = ShowLabelsCheckBox.Checked;
            WordWrapCheckBox.Enabled = ShowLabelsCheckBox.Checked;
            LabelAngleTrackBar.Enabled = ShowLabelsCheckBox.Checked;
            ((ChartPreferences)ParentForm).UpdateChart();

        }

        private void AutomaticlyFitToAxisCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // The fit option boxes are usable only while auto-fit is on.
            oSelectedAxis.LabelsAutoFit = AutomaticlyFitToAxisCheckBox.Checked;
            DecreaseFontCheckBox.Enabled = AutomaticlyFitToAxisCheckBox.Checked;
            IncreaseFontCheckBox.Enabled = AutomaticlyFitToAxisCheckBox.Checked;
            WordWrapCheckBox.Enabled = AutomaticlyFitToAxisCheckBox.Checked;
            if (AutomaticlyFitToAxisCheckBox.Checked)
            {
                // The boxes are set from the axis flags with handlers suppressed, so that no box
                // rebuilds the flags from the others' old states before they are read.
                bLoading = false;
                DecreaseFontCheckBox.Checked = !((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.DecreaseFont) == 0);
                IncreaseFontCheckBox.Checked = !((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.IncreaseFont) == 0);
                WordWrapCheckBox.Checked = !((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.WordWrap) == 0);
                OffsetLabelsCheckBox.Checked = !((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.OffsetLabels) == 0);
                // The track bar is reset to 0 with handlers still off, so the reset does not reach
                // the axis or clear auto-fit.
                bLoading = false;
                LabelAngleTrackBar.ValueWithNoTimer = 0;
                LabelStyleAngleValueLabel.Text = "0";
                // Handlers are on again before the Value assignments below, so any ValueChanged
                // they raise is handled normally.
                bLoading = true;
                // The first step flag found wins, checked in the order 30, 45, 90; with both the
                // 30 and 45 bits set, the bar gets value 30 and step 30. With none set, the bar
                // stays at 0.
                if ((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.LabelsAngleStep30) != 0)
                {
                    LabelAngleTrackBar.Value = 30;
                    LabelAngleTrackBar.Step = 30;
                }
                else if ((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.LabelsAngleStep45) != 0)
                {
                    LabelAngleTrackBar.Value = 45;
                    LabelAngleTrackBar.Step = 45;
                }
                else if ((oSelectedAxis.LabelsAutoFitStyle & LabelsAutoFitStyle.LabelsAngleStep90) != 0)
                {
                    LabelAngleTrackBar.Value = 90;
                    LabelAngleTrackBar.Step = 90;
                }

            }
            else
            {
                DecreaseFontCheckBox.Enabled = false;
                IncreaseFontCheckBox.Enabled = false;
                WordWrapCheckBox.Enabled = false;
                // Without auto-fit the bar returns to 1-degree steps, and the offset and angle are
                // restored from the axis's LabelStyle.
                LabelAngleTrackBar.Step = 1;
                OffsetLabelsCheckBox.Checked = oSelectedAxis.LabelStyle.OffsetLabels;
                LabelAngleTrackBar.Value = oSelectedAxis.LabelStyle.FontAngle;
            }
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        private void SetFontButton_Click(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // The dialog opens with the axis's current label font, applies its font only on OK,
            // and is disposed in both cases.
            FontDialog fd = new FontDialog();
            fd.Font = oSelectedAxis.LabelStyle.Font;
            DialogResult res = fd.ShowDialog();

            if (DialogResult.OK == res)
            {
                oSelectedAxis.LabelStyle.Font = fd.Font;
                ((ChartPreferences)ParentForm).UpdateChart();
            }
            fd.Dispose();

        }

        private void LabelTextFormalComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;

            // The format string is the list item at the selected index.
            oSelectedAxis.LabelStyle.Format = LabelTextFormalComboBox.Items[LabelTextFormalComboBox.SelectedIndex].ToString();
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        /// <summary>
        /// The decimal points choice only triggers a redraw; nothing is written to the axis.
        /// </summary>
        private void LabelTextDecimalPointsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            ((ChartPreferences)ParentForm).UpdateChart();

        }

        private void AutoFitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            ((ChartPreferences)ParentForm).UpdateChart();

        }

        private void WordWrapCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // The whole auto-fit flag set is rebuilt from all four boxes.
            UpdateLabelsStyle();
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        private void LabelAngleTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The oSelectedAxis check covers value changes raised before any axis has been loaded.
            if (!bLoading || oSelectedAxis == null)
                return;
            LabelStyleAngleValueLabel.Text = LabelAngleTrackBar.Value.ToString();
            oSelectedAxis.LabelStyle.FontAngle = LabelAngleTrackBar.Value;
            // A manual angle turns auto-fit off. Unchecking the box runs its handler, which sets
            // LabelsAutoFit to false and restores the offset and angle from LabelStyle.
            if (AutomaticlyFitToAxisCheckBox.Checked)
                AutomaticlyFitToAxisCheckBox.Checked = false;
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        private void OffsetLabelsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            UpdateLabelsStyle();
            ((ChartPreferences)ParentForm).UpdateChart();
        }
        /// <summary>
        /// The flags are rebuilt from zero out of the four boxes, so any angle step flags on the
        /// axis are cleared. For example, Decrease Font and Word Wrap checked gives
        /// DecreaseFont|WordWrap.
        /// </summary>
        private void UpdateLabelsStyle()
        {
            oSelectedAxis.LabelsAutoFitStyle = 0;
            if (DecreaseFontCheckBox.Checked)
                oSelectedAxis.LabelsAutoFitStyle |= LabelsAutoFitStyle.DecreaseFont;
            if (IncreaseFontCheckBox.Checked)
                oSelectedAxis.LabelsAutoFitStyle |= LabelsAutoFitStyle.IncreaseFont;
            if (OffsetLabelsCheckBox.Checked)
                oSelectedAxis.LabelsAutoFitStyle |= LabelsAutoFitStyle.OffsetLabels;
            if (WordWrapCheckBox.Checked)
                oSelectedAxis.LabelsAutoFitStyle |= LabelsAutoFitStyle.WordWrap;
        }
        private void LabelTextColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
        {
            if (!bLoading)
                return;
            // The picked color becomes the label font color.
            oSelectedAxis.LabelStyle.FontColor = selectedColor;
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        /// <summary>
        /// This runs on every key release with no bLoading check. Text is parsed as a float in the
        /// current culture. Only a positive value is applied, for example "2.5" sets Interval to
        /// 2.5. Zero, a negative number, "Auto" or unparsable text turns the text red and leaves
        /// the axis unchanged.
        /// </summary>
        private void IntervalComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            double interval;
            if (Double.TryParse(IntervalComboBox.Text, System.Globalization.NumberStyles.Float, null, out interval))
            {
                if (interval > 0)
                {
                    oSelectedAxis.Interval = interval;
                    IntervalComboBox.ForeColor = Color.Black;
                    ((ChartPreferences)ParentForm).UpdateChart();
                }
                else
                    IntervalComboBox.ForeColor = Color.Red;
            }
            else
                IntervalComboBox.ForeColor = Color.Red;
        }

        private void IntervalComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // Item 0 ("Auto") sets Interval to NaN; any other item is parsed from Text with
            // Single.Parse.
            if (IntervalComboBox.SelectedIndex == 0)
                oSelectedAxis.Interval = Double.NaN;
            else
                oSelectedAxis.Interval = Single.Parse(IntervalComboBox.Text);

            IntervalComboBox.ForeColor = Color.Black;
            ((ChartPreferences)ParentForm).UpdateChart();

        }
        /// <summary>
        /// Only the text color changes here, never the axis: "Auto" or any parsable number is shown
        /// black, and anything else red. Unlike KeyUp, this also shows zero and negative numbers in
        /// black.
        /// </summary>
        private void IntervalComboBox_TextChanged(object sender, EventArgs e)
        {
            double interval;
            if (IntervalComboBox.Text == "Auto")
            {
                IntervalComboBox.ForeColor = Color.Black;
                return;
            }
            if (Double.TryParse(IntervalComboBox.Text, System.Globalization.NumberStyles.Float, null, out interval))
            {
                IntervalComboBox.ForeColor = Color.Black;
                return;
            }
            IntervalComboBox.ForeColor = Color.Red;
        }
        private void LabelTextColorGradientControl_GradientColorsUpdatedEvent()
        {

        }

        private void IncreaseFontCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // Same rebuild as for the other fit options, followed by a redraw.
            UpdateLabelsStyle();
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        private void DecreaseFontCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // Same rebuild as for the other fit options, followed by a redraw.
            UpdateLabelsStyle();
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        private void LabelsAutoFitComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            UpdateLabelsStyle();
            ((ChartPreferences)ParentForm).UpdateChart();
        }

        private void LabelsEditor_Load(object sender, EventArgs e)
        {

        }

        private void EnableAxisButton_Click(object sender, EventArgs e)
        {
            if (!bLoading)
                return;
            // Handlers stay off while the chart is redrawn and the parent refreshes its tabs with
            // oChart, so control changes made by those calls are not written back.
            bLoading = false;
            // Only the axis's Enabled state is changed here; the refresh that follows is left to
            // the parent form.
            oSelectedAxis.Enabled = AxisEnabled.True;
            ((ChartPreferences)ParentForm).UpdateChart();
            ((ChartPreferences)ParentForm).UpdateTabs(oChart);
            bLoading = true;
        }
    }
}
