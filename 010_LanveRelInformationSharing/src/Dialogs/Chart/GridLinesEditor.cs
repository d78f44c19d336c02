/*
 * Edits the major and minor grid lines of one axis in a chart's "Default" chart area, as a tab
 * inside a ChartPreferences form. LoadView fills the axis, style and interval lists, and
 * UpdateAxis copies the chosen axis's grid settings into the controls. Each editing handler writes
 * its control's value straight to the axis held in oSelectedAxis and asks the parent form to
 * redraw the chart. Those handlers return at once while wo is false. LoadView, the interval text
 * updates in UpdateAxis and the enable button clear wo around their own changes, so those changes
 * are not written back. A disabled axis locks the editing controls and shows a button that enables
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using Dundas.Charting.WinControl;
using DevComponents.DotNetBar;


using LanveRel.Visualization.CustomControls;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;




namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// Every change goes to the live axis object at once; this class has no separate apply or
    /// cancel step.
    /// </summary>
    public class GridLinesEditor : ChartTabBase
    {
        private System.Windows.Forms.CheckBox ShowMinorGridLinesCheckBox;
        private System.Windows.Forms.CheckBox ShowMajorGridLinesCheckBox;
        private System.Windows.Forms.ComboBox AxisComboBox;
        private System.Windows.Forms.Label SeriesAxisLabel;
        private System.Windows.Forms.ComboBox MajorGridLinesStyleComboBox;
        private System.Windows.Forms.Label MajorGridIntervalsLabel;
        private System.Windows.Forms.Label MajorGridLinesWidthLabel;
        private System.Windows.Forms.Label MajorGridLinesColorLabel;
        private System.Windows.Forms.Label MajorGridLinesStyleLabel;
        private System.Windows.Forms.Label MajorGridLinesLabel;
        private System.Windows.Forms.ComboBox MinorGridLinesStyleComboBox;
        private System.Windows.Forms.Label MinorGridLinesColorLabel;
        private System.Windows.Forms.Label MinorGridLinesStyleLabel;
        private System.Windows.Forms.Label MinorGridLinesLabel;
        private System.Windows.Forms.ComboBox MajorGridsIntervalsComboBox;
        private System.Windows.Forms.ComboBox MinorGridsIntervalsComboBox;
        private System.Windows.Forms.Label MinorGridIntervalsLabel;
        private System.Windows.Forms.Label MinorGridLinesWidthLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label MajorGridWidthValueLabel;
        private System.Windows.Forms.Label MinorGridWidthValueLabel;

        private SeparatorLine separatorLine1;
        private SeparatorLine separatorLine2;

        private GradientColorPicker MajorGridColorGradientControl;
        private GradientColorPicker MinorGridColorGradientControl;

        private DevComponents.DotNetBar.SuperTooltip PanelToolTip;

        private TrackBarTimered MajorGridLinesWidthTrackBar;
        private TrackBarTimered MinorGridLinesWidthTrackBar;
        private Button EnableAxisButton;

        /// <summary>
        /// The axis that every editing handler writes to. LoadView sets it to the first axis, and
        /// the axis list's handler and ChangeChartReference also set it. It stays null until one of
        /// them finds an axis.
        /// </summary>
        private Axis oSelectedAxis;

        public GridLinesEditor()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Check boxes are skipped. The custom track bars get Step forced to 1, replacing the
            // designer's 10, and every other control gets visual-style support.
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i] is System.Windows.Forms.CheckBox == false)
                {
                    if (Controls[i] is TrackBarTimered)
                    {
                        (Controls[i] as TrackBarTimered).Step = 1;
                    }
                    else
                    {
                        VisualStylesPainter.SetVisualStyleSupport(Controls[i], true);
                    }
                }
            }

            this.Paint += new PaintEventHandler(GridLinesEditor_Paint);

            PanelToolTip.BeforeTooltipDisplay += new SuperTooltipEventHandler(PanelToolTip_BeforeTooltipDisplay);

            // The interval boxes get placeholder tooltips with empty text.
            // PanelToolTip_BeforeTooltipDisplay fills them in when the text is invalid and cancels
            // them otherwise.
            PanelToolTip.SetSuperTooltip(MajorGridsIntervalsComboBox, new SuperTooltipInfo("", "", "", null, null, eTooltipColor.System));
            PanelToolTip.SetSuperTooltip(MinorGridsIntervalsComboBox, new SuperTooltipInfo("", "", "", null, null, eTooltipColor.System));
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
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
            this.MajorGridsIntervalsComboBox = new System.Windows.Forms.ComboBox();
            this.MajorGridLinesStyleComboBox = new System.Windows.Forms.ComboBox();
            this.MajorGridIntervalsLabel = new System.Windows.Forms.Label();
            this.MajorGridLinesWidthLabel = new System.Windows.Forms.Label();
            this.MajorGridLinesColorLabel = new System.Windows.Forms.Label();
            this.MajorGridLinesStyleLabel = new System.Windows.Forms.Label();
            this.MajorGridLinesLabel = new System.Windows.Forms.Label();
            this.ShowMinorGridLinesCheckBox = new System.Windows.Forms.CheckBox();
            this.ShowMajorGridLinesCheckBox = new System.Windows.Forms.CheckBox();
            this.AxisComboBox = new System.Windows.Forms.ComboBox();
            this.SeriesAxisLabel = new System.Windows.Forms.Label();
            this.MinorGridsIntervalsComboBox = new System.Windows.Forms.ComboBox();
            this.MinorGridLinesStyleComboBox = new System.Windows.Forms.ComboBox();
            this.MinorGridIntervalsLabel = new System.Windows.Forms.Label();
            this.MinorGridLinesWidthLabel = new System.Windows.Forms.Label();
            this.MinorGridLinesColorLabel = new System.Windows.Forms.Label();
            this.MinorGridLinesStyleLabel = new System.Windows.Forms.Label();
            this.MinorGridLinesLabel = new System.Windows.Forms.Label();
            this.MajorGridWidthValueLabel = new System.Windows.Forms.Label();
            this.MinorGridWidthValueLabel = new System.Windows.Forms.Label();
            this.PanelToolTip = new DevComponents.DotNetBar.SuperTooltip();
            this.MajorGridColorGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.MinorGridColorGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.separatorLine2 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.MajorGridLinesWidthTrackBar = new TrackBarTimered();
            this.MinorGridLinesWidthTrackBar = new TrackBarTimered();
            this.EnableAxisButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MajorGridsIntervalsComboBox
            // 
            this.MajorGridsIntervalsComboBox.Location = new System.Drawing.Point(320, 204);
            this.MajorGridsIntervalsComboBox.Name = "MajorGridsIntervalsComboBox";
            this.MajorGridsIntervalsComboBox.Size = new System.Drawing.Size(136, 21);
            this.MajorGridsIntervalsComboBox.TabIndex = 6;
            this.MajorGridsIntervalsComboBox.SelectedIndexChanged += new System.EventHandler(this.MinorGridLinesWidthTrackBar_ValueChanged);
            this.MajorGridsIntervalsComboBox.TextChanged += new System.EventHandler(this.MajorGridsIntervalsComboBox_TextChanged);
            // 
            // MajorGridLinesStyleComboBox
            // 
            this.MajorGridLinesStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MajorGridLinesStyleComboBox.Location = new System.Drawing.Point(96, 153);
            this.MajorGridLinesStyleComboBox.Name = "MajorGridLinesStyleComboBox";
            this.MajorGridLinesStyleComboBox.Size = new System.Drawing.Size(136, 21);
            this.MajorGridLinesStyleComboBox.TabIndex = 3;
            this.MajorGridLinesStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.MajorGridLinesStyleComboBox_SelectedIndexChanged);
            // 
            // MajorGridIntervalsLabel
            // 
            this.MajorGridIntervalsLabel.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridIntervalsLabel.Location = new System.Drawing.Point(256, 204);
            this.MajorGridIntervalsLabel.Name = "MajorGridIntervalsLabel";
            this.MajorGridIntervalsLabel.Size = new System.Drawing.Size(72, 21);
            this.MajorGridIntervalsLabel.TabIndex = 72;
            this.MajorGridIntervalsLabel.Text = "Intervals:";
            this.MajorGridIntervalsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MajorGridLinesWidthLabel
            // 
            this.MajorGridLinesWidthLabel.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridLinesWidthLabel.Location = new System.Drawing.Point(256, 151);
            this.MajorGridLinesWidthLabel.Name = "MajorGridLinesWidthLabel";
            this.MajorGridLinesWidthLabel.Size = new System.Drawing.Size(56, 23);
            this.MajorGridLinesWidthLabel.TabIndex = 71;
            this.MajorGridLinesWidthLabel.Text = "Width:";
            this.MajorGridLinesWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MajorGridLinesColorLabel
            // 
            this.MajorGridLinesColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridLinesColorLabel.Location = new System.Drawing.Point(24, 204);
            this.MajorGridLinesColorLabel.Name = "MajorGridLinesColorLabel";
            this.MajorGridLinesColorLabel.Size = new System.Drawing.Size(48, 21);
            this.MajorGridLinesColorLabel.TabIndex = 70;
            this.MajorGridLinesColorLabel.Text = "Color:";
            this.MajorGridLinesColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MajorGridLinesStyleLabel
            // 
            this.MajorGridLinesStyleLabel.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridLinesStyleLabel.Location = new System.Drawing.Point(24, 153);
            this.MajorGridLinesStyleLabel.Name = "MajorGridLinesStyleLabel";
            this.MajorGridLinesStyleLabel.Size = new System.Drawing.Size(40, 21);
            this.MajorGridLinesStyleLabel.TabIndex = 69;
            this.MajorGridLinesStyleLabel.Text = "Style:";
            this.MajorGridLinesStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MajorGridLinesLabel
            // 
            this.MajorGridLinesLabel.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridLinesLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
            this.MajorGridLinesLabel.Location = new System.Drawing.Point(8, 110);
            this.MajorGridLinesLabel.Name = "MajorGridLinesLabel";
            this.MajorGridLinesLabel.Size = new System.Drawing.Size(100, 23);
            this.MajorGridLinesLabel.TabIndex = 68;
            this.MajorGridLinesLabel.Text = "Major Grid Lines";
            // 
            // ShowMinorGridLinesCheckBox
            // 
            this.ShowMinorGridLinesCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ShowMinorGridLinesCheckBox.Location = new System.Drawing.Point(264, 64);
            this.ShowMinorGridLinesCheckBox.Name = "ShowMinorGridLinesCheckBox";
            this.ShowMinorGridLinesCheckBox.Size = new System.Drawing.Size(144, 15);
            this.ShowMinorGridLinesCheckBox.TabIndex = 2;
            this.ShowMinorGridLinesCheckBox.Text = "Show Minor Grid Lines";
            this.ShowMinorGridLinesCheckBox.UseVisualStyleBackColor = false;
            this.ShowMinorGridLinesCheckBox.CheckedChanged += new System.EventHandler(this.ShowMinorGridLinesCheckBox_CheckedChanged);
            // 
            // ShowMajorGridLinesCheckBox
            // 
            this.ShowMajorGridLinesCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ShowMajorGridLinesCheckBox.Location = new System.Drawing.Point(96, 64);
            this.ShowMajorGridLinesCheckBox.Name = "ShowMajorGridLinesCheckBox";
            this.ShowMajorGridLinesCheckBox.Size = new System.Drawing.Size(152, 15);
            this.ShowMajorGridLinesCheckBox.TabIndex = 1;
            this.ShowMajorGridLinesCheckBox.Text = "Show Major Grid Lines";
            this.ShowMajorGridLinesCheckBox.UseVisualStyleBackColor = false;
            this.ShowMajorGridLinesCheckBox.CheckedChanged += new System.EventHandler(this.ShowMajorGridLinesCheckBox_CheckedChanged);
            // 
            // AxisComboBox
            // 
            this.AxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AxisComboBox.Location = new System.Drawing.Point(96, 16);
            this.AxisComboBox.Name = "AxisComboBox";
            this.AxisComboBox.Size = new System.Drawing.Size(192, 21);
            this.AxisComboBox.TabIndex = 0;
            this.AxisComboBox.SelectedIndexChanged += new System.EventHandler(this.AxisComboBox_SelectedIndexChanged);
            // 
            // SeriesAxisLabel
            // 
            this.SeriesAxisLabel.BackColor = System.Drawing.Color.Transparent;
            this.SeriesAxisLabel.ForeColor = System.Drawing.Color.Black;
            this.SeriesAxisLabel.Location = new System.Drawing.Point(8, 16);
            this.SeriesAxisLabel.Name = "SeriesAxisLabel";
            this.SeriesAxisLabel.Size = new System.Drawing.Size(72, 21);
            this.SeriesAxisLabel.TabIndex = 64;
            this.SeriesAxisLabel.Text = "Series Axis:";
            this.SeriesAxisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MinorGridsIntervalsComboBox
            // 
            this.MinorGridsIntervalsComboBox.Location = new System.Drawing.Point(320, 329);
            this.MinorGridsIntervalsComboBox.Name = "MinorGridsIntervalsComboBox";
            this.MinorGridsIntervalsComboBox.Size = new System.Drawing.Size(136, 21);
            this.MinorGridsIntervalsComboBox.TabIndex = 10;
            this.MinorGridsIntervalsComboBox.SelectedIndexChanged += new System.EventHandler(this.MinorGridsIntervalsComboBox_SelectedIndexChanged);
            this.MinorGridsIntervalsComboBox.TextChanged += new System.EventHandler(this.MinorGridsIntervalsComboBox_TextChanged);
            // 
            // MinorGridLinesStyleComboBox
            // 
            this.MinorGridLinesStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MinorGridLinesStyleComboBox.Location = new System.Drawing.Point(96, 286);
            this.MinorGridLinesStyleComboBox.Name = "MinorGridLinesStyleComboBox";
            this.MinorGridLinesStyleComboBox.Size = new System.Drawing.Size(136, 21);
            this.MinorGridLinesStyleComboBox.TabIndex = 7;
            this.MinorGridLinesStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.MinorGridLinesStyleComboBox_SelectedIndexChanged);
            // 
            // MinorGridIntervalsLabel
            // 
            this.MinorGridIntervalsLabel.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridIntervalsLabel.Location = new System.Drawing.Point(256, 329);
            this.MinorGridIntervalsLabel.Name = "MinorGridIntervalsLabel";
            this.MinorGridIntervalsLabel.Size = new System.Drawing.Size(72, 21);
            this.MinorGridIntervalsLabel.TabIndex = 81;
            this.MinorGridIntervalsLabel.Text = "Intervals:";
            this.MinorGridIntervalsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MinorGridLinesWidthLabel
            // 
            this.MinorGridLinesWidthLabel.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridLinesWidthLabel.Location = new System.Drawing.Point(256, 287);
            this.MinorGridLinesWidthLabel.Name = "MinorGridLinesWidthLabel";
            this.MinorGridLinesWidthLabel.Size = new System.Drawing.Size(56, 23);
            this.MinorGridLinesWidthLabel.TabIndex = 80;
            this.MinorGridLinesWidthLabel.Text = "Width:";
            this.MinorGridLinesWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MinorGridLinesColorLabel
            // 
            this.MinorGridLinesColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridLinesColorLabel.Location = new System.Drawing.Point(24, 332);
            this.MinorGridLinesColorLabel.Name = "MinorGridLinesColorLabel";
            this.MinorGridLinesColorLabel.Size = new System.Drawing.Size(48, 21);
            this.MinorGridLinesColorLabel.TabIndex = 79;
            this.MinorGridLinesColorLabel.Text = "Color:";
            this.MinorGridLinesColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MinorGridLinesStyleLabel
            // 
            this.MinorGridLinesStyleLabel.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridLinesStyleLabel.Location = new System.Drawing.Point(24, 286);
            this.MinorGridLinesStyleLabel.Name = "MinorGridLinesStyleLabel";
            this.MinorGridLinesStyleLabel.Size = new System.Drawing.Size(40, 21);
            this.MinorGridLinesStyleLabel.TabIndex = 78;
            this.MinorGridLinesStyleLabel.Text = "Style:";
            this.MinorGridLinesStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MinorGridLinesLabel
            // 
            this.MinorGridLinesLabel.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridLinesLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
            this.MinorGridLinesLabel.Location = new System.Drawing.Point(8, 248);
            this.MinorGridLinesLabel.Name = "MinorGridLinesLabel";
            this.MinorGridLinesLabel.Size = new System.Drawing.Size(100, 16);
            this.MinorGridLinesLabel.TabIndex = 77;
            this.MinorGridLinesLabel.Text = "Minor Grid Lines";
            // 
            // MajorGridWidthValueLabel
            // 
            this.MajorGridWidthValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridWidthValueLabel.Location = new System.Drawing.Point(359, 135);
            this.MajorGridWidthValueLabel.Name = "MajorGridWidthValueLabel";
            this.MajorGridWidthValueLabel.Size = new System.Drawing.Size(56, 16);
            this.MajorGridWidthValueLabel.TabIndex = 86;
            this.MajorGridWidthValueLabel.Text = "0";
            this.MajorGridWidthValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MinorGridWidthValueLabel
            // 
            this.MinorGridWidthValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridWidthValueLabel.Location = new System.Drawing.Point(360, 272);
            this.MinorGridWidthValueLabel.Name = "MinorGridWidthValueLabel";
            this.MinorGridWidthValueLabel.Size = new System.Drawing.Size(56, 16);
            this.MinorGridWidthValueLabel.TabIndex = 87;
            this.MinorGridWidthValueLabel.Text = "0";
            this.MinorGridWidthValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PanelToolTip
            // 
            this.PanelToolTip.DefaultFont = new System.Drawing.Font("Tahoma", 8.25F);
            this.PanelToolTip.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.PanelToolTip.MinimumTooltipSize = new System.Drawing.Size(150, 50);
            // 
            // MajorGridColorGradientControl
            // 
            this.MajorGridColorGradientControl.Caption = "";
            this.MajorGridColorGradientControl.CurrentColor = System.Drawing.Color.Green;
            this.MajorGridColorGradientControl.EndColor = System.Drawing.Color.Green;
            this.MajorGridColorGradientControl.Location = new System.Drawing.Point(96, 204);
            this.MajorGridColorGradientControl.Name = "MajorGridColorGradientControl";
            this.MajorGridColorGradientControl.OneColorState = true;
            this.MajorGridColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
            this.MajorGridColorGradientControl.ShowTransparent = false;
            this.MajorGridColorGradientControl.Size = new System.Drawing.Size(136, 21);
            this.MajorGridColorGradientControl.StartColor = System.Drawing.Color.Green;
            this.MajorGridColorGradientControl.TabIndex = 5;
            this.MajorGridColorGradientControl.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.MajorGridColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // MinorGridColorGradientControl
            // 
            this.MinorGridColorGradientControl.Caption = "";
            this.MinorGridColorGradientControl.CurrentColor = System.Drawing.Color.Green;
            this.MinorGridColorGradientControl.EndColor = System.Drawing.Color.Green;
            this.MinorGridColorGradientControl.Location = new System.Drawing.Point(96, 332);
            this.MinorGridColorGradientControl.Name = "MinorGridColorGradientControl";
            this.MinorGridColorGradientControl.OneColorState = true;
            this.MinorGridColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
            this.MinorGridColorGradientControl.ShowTransparent = false;
            this.MinorGridColorGradientControl.Size = new System.Drawing.Size(136, 21);
            this.MinorGridColorGradientControl.StartColor = System.Drawing.Color.Green;
            this.MinorGridColorGradientControl.TabIndex = 9;
            this.MinorGridColorGradientControl.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.MinorGridColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // separatorLine2
            // 
            this.separatorLine2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right);
            this.separatorLine2.Location = new System.Drawing.Point(96, 254);
            this.separatorLine2.Name = "separatorLine2";
            this.separatorLine2.Size = new System.Drawing.Size(368, 1);
            this.separatorLine2.TabIndex = 89;
            // 
            // separatorLine1
            // 
            this.separatorLine1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right);
            this.separatorLine1.Location = new System.Drawing.Point(96, 118);
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.Size = new System.Drawing.Size(368, 1);
            this.separatorLine1.TabIndex = 88;
            // 
            // MajorGridLinesWidthTrackBar
            // 
            this.MajorGridLinesWidthTrackBar.BackColor = System.Drawing.Color.Transparent;
            this.MajorGridLinesWidthTrackBar.Intervals = 500;
            this.MajorGridLinesWidthTrackBar.LabelAttachment = this.MajorGridWidthValueLabel;
            this.MajorGridLinesWidthTrackBar.Location = new System.Drawing.Point(281, 151);
            this.MajorGridLinesWidthTrackBar.Maximum = 10;
            this.MajorGridLinesWidthTrackBar.Name = "MajorGridLinesWidthTrackBar";
            this.MajorGridLinesWidthTrackBar.Size = new System.Drawing.Size(175, 23);
            this.MajorGridLinesWidthTrackBar.Step = 10;
            this.MajorGridLinesWidthTrackBar.TabIndex = 4;
            this.MajorGridLinesWidthTrackBar.Value = 0;
            this.MajorGridLinesWidthTrackBar.ValueChanged += new System.EventHandler(this.MajorGridLinesWidthTrackBar_ValueChanged);
            // 
            // MinorGridLinesWidthTrackBar
            // 
            this.MinorGridLinesWidthTrackBar.BackColor = System.Drawing.Color.Transparent;
            this.MinorGridLinesWidthTrackBar.Intervals = 500;
            this.MinorGridLinesWidthTrackBar.LabelAttachment = this.MinorGridWidthValueLabel;
            this.MinorGridLinesWidthTrackBar.Location = new System.Drawing.Point(281, 287);
            this.MinorGridLinesWidthTrackBar.Name = "MinorGridLinesWidthTrackBar";
            this.MinorGridLinesWidthTrackBar.Size = new System.Drawing.Size(175, 23);
            this.MinorGridLinesWidthTrackBar.Step = 10;
            this.MinorGridLinesWidthTrackBar.TabIndex = 8;
            this.MinorGridLinesWidthTrackBar.Value = 0;
            this.MinorGridLinesWidthTrackBar.ValueChanged += new System.EventHandler(this.MinorGridLinesWidthTrackBar_ValueChanged);
            // 
            // EnableAxisButton
            // 
            this.EnableAxisButton.Location = new System.Drawing.Point(307, 16);
            this.EnableAxisButton.Name = "EnableAxisButton";
            this.EnableAxisButton.Size = new System.Drawing.Size(91, 23);
            this.EnableAxisButton.TabIndex = 90;
            this.EnableAxisButton.Text = "Enable Axis";
            this.EnableAxisButton.UseVisualStyleBackColor = true;
            this.EnableAxisButton.Visible = false;
            this.EnableAxisButton.Click += new System.EventHandler(this.EnableAxisButton_Click);
            // 
            // GridLinesEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.EnableAxisButton);
            this.Controls.Add(this.MajorGridColorGradientControl);
            this.Controls.Add(this.MinorGridColorGradientControl);
            this.Controls.Add(this.separatorLine2);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.MinorGridWidthValueLabel);
            this.Controls.Add(this.MajorGridWidthValueLabel);
            this.Controls.Add(this.MinorGridsIntervalsComboBox);
            this.Controls.Add(this.MinorGridLinesStyleComboBox);
            this.Controls.Add(this.MinorGridIntervalsLabel);
            this.Controls.Add(this.MinorGridLinesWidthLabel);
            this.Controls.Add(this.MinorGridLinesColorLabel);
            this.Controls.Add(this.MinorGridLinesStyleLabel);
            this.Controls.Add(this.MinorGridLinesLabel);
            this.Controls.Add(this.MajorGridsIntervalsComboBox);
            this.Controls.Add(this.MajorGridLinesStyleComboBox);
            this.Controls.Add(this.MajorGridIntervalsLabel);
            this.Controls.Add(this.MajorGridLinesWidthLabel);
            this.Controls.Add(this.MajorGridLinesColorLabel);
            this.Controls.Add(this.MajorGridLinesStyleLabel);
            this.Controls.Add(this.MajorGridLinesLabel);
            this.Controls.Add(this.ShowMinorGridLinesCheckBox);
            this.Controls.Add(this.ShowMajorGridLinesCheckBox);
            this.Controls.Add(this.AxisComboBox);
            this.Controls.Add(this.SeriesAxisLabel);
            this.Controls.Add(this.MajorGridLinesWidthTrackBar);
            this.Controls.Add(this.MinorGridLinesWidthTrackBar);
            this.Name = "GridLinesEditor";
            this.Load += new System.EventHandler(this.GridLinesEditor_Load);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// This swaps the chart without reloading the lists; oSelectedAxis follows to the new chart.
        /// </summary>
        internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
        {
            oChart = chart;
            // The axis is looked up again by list position, so the new chart's Default area needs
            // an axis at the selected index. The lists still hold the old chart's axis names. If
            // no axis was chosen yet, oSelectedAxis stays null.
            if (oSelectedAxis != null && AxisComboBox.SelectedIndex >= 0)
                oSelectedAxis = oChart.ChartAreas["Default"].Axes[AxisComboBox.SelectedIndex];
        }
        #region View Methods
        internal void LoadView(Dundas.Charting.WinControl.Chart chart)
        {
            // Cleared so that filling the lists and setting the first selection cause no
            // write-backs to the axis. It is set true again at the end, even when the chart has no
            // axes.
            wo = false;
            oChart = chart;
            AxisComboBox.Items.Clear();

            // With no axes, the axis list stays empty, the style and interval lists keep their old
            // contents, and oSelectedAxis keeps its previous value.
            if (oChart.ChartAreas["Default"].Axes.Length > 0)
            {
                for (int i = 0; i < oChart.ChartAreas["Default"].Axes.Length; i++)
                {
                    AxisComboBox.Items.Add((object)oChart.ChartAreas["Default"].Axes[i].Name);
                }

                AxisComboBox.SelectedIndex = 0;
                MajorGridLinesStyleComboBox.Items.Clear();
                MajorGridLinesStyleComboBox.Items.AddRange(ChartPreferences.DashStyles());
                // The first dash style entry is dropped, so list index i stands for enum value i +
                // 1. UpdateAxis subtracts 1 and the style handlers add 1; for example, a line
                // style with value 3 selects index 2.
                MajorGridLinesStyleComboBox.Items.RemoveAt(0);
                MajorGridsIntervalsComboBox.Items.Clear();
                MajorGridsIntervalsComboBox.Items.AddRange(new String[] { "1", "5", "10", "20", "50", "100" });
                MinorGridLinesStyleComboBox.Items.Clear();
                MinorGridLinesStyleComboBox.Items.AddRange(ChartPreferences.DashStyles());
                MinorGridLinesStyleComboBox.Items.RemoveAt(0);
                MinorGridsIntervalsComboBox.Items.Clear();
                MinorGridsIntervalsComboBox.Items.AddRange(new String[] { "1", "5", "10", "20", "50", "100" });


                // The list's first item and Axes[0] are the same axis because the names were added
                // in array order. The axis list handler was skipped while wo was false, so the
                // first axis is loaded here.
                Axis primaryAxis = oChart.ChartAreas["Default"].Axes[0];
                oSelectedAxis = primaryAxis;
                UpdateAxis(primaryAxis);
            }

            wo = true;
        }
        internal void UpdateView(Dundas.Charting.WinControl.Chart chart)
        { 
        }

        internal void UpdateAxis(Axis axis)
        {
            // The button is shown only while the axis is disabled.
            EnableAxisButton.Visible = axis.Enabled == AxisEnabled.False;


            // For a disabled axis, every control except the button, the axis list and the labels
            // is disabled, and the grid values are not loaded.
            if (axis.Enabled == AxisEnabled.False)
            {
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (Controls[i] != EnableAxisButton && Controls[i] != AxisComboBox && Controls[i] is System.Windows.Forms.Label == false)
                        Controls[i].Enabled = false;
                }
                // Set true so the axis list and the button keep working after this early return.
                wo = true;
                return;
            }
            else
            {
                // An enabled axis first unlocks all editing controls. The lines after the values
                // are loaded disable each grid group again when its check box is clear.
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (Controls[i] != EnableAxisButton && Controls[i] != AxisComboBox && Controls[i] is System.Windows.Forms.Label == false)
                        Controls[i].Enabled = true;
                }
            }


            // While wo is true, giving a check box a new value runs its handler. That handler
            // writes the same value back, calls UpdateAxis again and redraws; in the nested call
            // the value no longer changes, so the recursion stops there.
            ShowMajorGridLinesCheckBox.Checked = axis.MajorGrid.Enabled;
            ShowMinorGridLinesCheckBox.Checked = axis.MinorGrid.Enabled;

            // A style whose enum value is 0 gives index -1, which leaves the list with no
            // selection.
            MajorGridLinesStyleComboBox.SelectedIndex = (int)axis.MajorGrid.LineStyle - 1;

            MajorGridColorGradientControl.EndColor = axis.MajorGrid.LineColor;
            
            
            // Chained assignments give each major-group control and its label the check box state,
            // so hidden grid lines cannot be edited.
            MajorGridLinesStyleComboBox.Enabled = MajorGridLinesStyleLabel.Enabled = ShowMajorGridLinesCheckBox.Checked;
            MajorGridLinesWidthTrackBar.Enabled = MajorGridLinesWidthLabel.Enabled = MajorGridWidthValueLabel.Enabled = ShowMajorGridLinesCheckBox.Checked;
            MajorGridColorGradientControl.Enabled = MajorGridLinesColorLabel.Enabled = ShowMajorGridLinesCheckBox.Checked;
            MajorGridsIntervalsComboBox.Enabled = MajorGridIntervalsLabel.Enabled = ShowMajorGridLinesCheckBox.Checked;

            MajorGridLinesWidthTrackBar.ValueWithNoTimer = (int)axis.MajorGrid.LineWidth;
            MajorGridWidthValueLabel.Text = MajorGridLinesWidthTrackBar.Value.ToString();
            
            // A NaN interval is shown as "Auto".
            // The interval texts show the axis state, so the text handlers are kept from
            // writing them back while they are set.
            bool bHandlersLive = wo;
            wo = false;
            MajorGridsIntervalsComboBox.Text = double.IsNaN(axis.MajorGrid.Interval) ? "Auto" : axis.MajorGrid.Interval.ToString();
            // Black clears any red left from an earlier invalid entry, which also stops the
            // tooltip handler from showing the invalid-data tip for this axis.
            MajorGridsIntervalsComboBox.ForeColor = Color.Black;
            wo = bHandlersLive;


            MinorGridLinesStyleComboBox.SelectedIndex = (int)axis.MinorGrid.LineStyle - 1;

            MinorGridColorGradientControl.EndColor = axis.MinorGrid.LineColor;
            
            MinorGridLinesStyleComboBox.Enabled = MinorGridLinesStyleLabel.Enabled = ShowMinorGridLinesCheckBox.Checked;
            MinorGridLinesWidthTrackBar.Enabled = MinorGridLinesWidthLabel.Enabled = MinorGridWidthValueLabel.Enabled = ShowMinorGridLinesCheckBox.Checked;
            MinorGridColorGradientControl.Enabled = MinorGridLinesColorLabel.Enabled = ShowMinorGridLinesCheckBox.Checked;
            MinorGridsIntervalsComboBox.Enabled = MinorGridIntervalsLabel.Enabled = ShowMinorGridLinesCheckBox.Checked;

            MinorGridLinesWidthTrackBar.ValueWithNoTimer = (int)axis.MinorGrid.LineWidth;
            MinorGridWidthValueLabel.Text = MinorGridLinesWidthTrackBar.Value.ToString();

            // Cleared again for the minor text and then restored to the caller's value. A call
            // from LoadView therefore ends with wo false, and a call from a live handler ends with
            // it true.
            wo = false;
            MinorGridsIntervalsComboBox.Text = double.IsNaN(axis.MinorGrid.Interval) ? "Auto" : axis.MinorGrid.Interval.ToString();
            MinorGridsIntervalsComboBox.ForeColor = Color.Black;
            wo = bHandlersLive;
        }




        #endregion

        private void GridLinesEditor_Paint(object sender, PaintEventArgs e)
        {
            // At 270 degrees the blend runs vertically between the two panel colors. The brush is
            // disposed right after the fill because it holds a GDI+ object.
            Rectangle oTargetRect = new Rectangle(Location, Size);

           
            LinearGradientBrush oMainGradient = new LinearGradientBrush(oTargetRect, CColors.XPPanelLightColor, CColors.XPPanelDarkColor, 270f);
            oMainGradient.SetSigmaBellShape(0.00f);
            e.Graphics.FillRectangle(oMainGradient, oTargetRect);
            oMainGradient.Dispose();


        }

        private void AxisComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            // The list index is used directly as the axis array index, which matches because
            // LoadView added the names in Axes order.
            oSelectedAxis = oChart.ChartAreas["Default"].Axes[AxisComboBox.SelectedIndex];
            UpdateAxis(oSelectedAxis);  
        }

        private void ShowMajorGridLinesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            // The axis is written first. UpdateAxis then enables or disables the major group to
            // match, and the parent form redraws; ParentForm must be a ChartPreferences, as the
            // other handlers also assume.
            oSelectedAxis.MajorGrid.Enabled = ShowMajorGridLinesCheckBox.Checked;
            UpdateAxis(oSelectedAxis);
            (ParentForm as ChartPreferences).UpdateChart();

        }

        private void ShowMinorGridLinesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            // Same order as the major check box: write to the axis, update the minor group's
            // enabled state, then redraw.
            oSelectedAxis.MinorGrid.Enabled = ShowMinorGridLinesCheckBox.Checked;

            UpdateAxis(oSelectedAxis);

            (ParentForm as ChartPreferences).UpdateChart();

        }

        private void MajorGridLinesStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            // Adds back the entry removed in LoadView, so index 0 becomes enum value 1.
            oSelectedAxis.MajorGrid.LineStyle = (ChartDashStyle)MajorGridLinesStyleComboBox.SelectedIndex+1;

            (ParentForm as ChartPreferences).UpdateChart();


        }

        private void MajorGridLinesWidthTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The null check covers value changes raised before LoadView has picked an axis.
            if (wo == false || oSelectedAxis == null)
                return;
            oSelectedAxis.MajorGrid.LineWidth = (int)MajorGridLinesWidthTrackBar.Value;
            MajorGridWidthValueLabel.Text = MajorGridLinesWidthTrackBar.Value.ToString();

            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void MajorGridColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
        {
                      
            if (wo == false)
                return;
            // The picker passes the chosen color, which goes straight to the axis; UpdateAxis sets
            // the picker's EndColor from this same property.
            oSelectedAxis.MajorGrid.LineColor = selectedColor;


            (ParentForm as ChartPreferences).UpdateChart();

        }
        private void MajorGridsIntervalsComboBox_TextChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            double result;
            // NumberStyles.Float with a null provider parses in the current culture. It allows a
            // sign, a decimal point, an exponent and surrounding spaces, but no group separators.
            // In an English culture "2.5" sets the interval to 2.5, while "1,000" or "Auto" fails,
            // leaves the interval unchanged, turns the text red and shows the tip; the chart is
            // redrawn in both cases.
            if (Double.TryParse(MajorGridsIntervalsComboBox.Text, NumberStyles.Float, null, out result))
            {
                oSelectedAxis.MajorGrid.Interval = result;
                MajorGridsIntervalsComboBox.ForeColor = Color.Black;
                if (PanelToolTip.IsTooltipVisible)
                    PanelToolTip.HideTooltip();
            }
            else
            {
                MajorGridsIntervalsComboBox.ForeColor = Color.Red;
                PanelToolTip.ShowTooltip(MajorGridsIntervalsComboBox);
            }

            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void MajorGridsIntervalsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            oSelectedAxis.MajorGrid.Interval = (Double)Int32.Parse(MajorGridsIntervalsComboBox.Items[MajorGridsIntervalsComboBox.SelectedIndex].ToString());
            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void MinorGridLinesStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            // Same index-plus-one mapping as the major style list.
            oSelectedAxis.MinorGrid.LineStyle = (ChartDashStyle)(MinorGridLinesStyleComboBox.SelectedIndex + 1);

            (ParentForm as ChartPreferences).UpdateChart();

        }

        private void MinorGridLinesWidthTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (wo == false || oSelectedAxis == null)
                return;

            // The value label is kept in step with the track bar each time the width is written.
            oSelectedAxis.MinorGrid.LineWidth = (int)MinorGridLinesWidthTrackBar.Value;
            MinorGridWidthValueLabel.Text = MinorGridLinesWidthTrackBar.Value.ToString();

            (ParentForm as ChartPreferences).UpdateChart();

        }

        private void MinorGridColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
        {
            if (wo == false)
                return;
            oSelectedAxis.MinorGrid.LineColor = selectedColor;


            (ParentForm as ChartPreferences).UpdateChart();
                      
        }

        private void MinorGridsIntervalsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;
            // Parses the chosen list item as an integer, so picking "20" sets the interval to
            // 20.0. The items LoadView supplies are all whole numbers.
            oSelectedAxis.MinorGrid.Interval = (Double)Int32.Parse(MinorGridsIntervalsComboBox.Items[MinorGridsIntervalsComboBox.SelectedIndex].ToString());
            (ParentForm as ChartPreferences).UpdateChart();
        }




        #region EVENTS
        private void MajorGridColorGradientControl_GradientColorsUpdatedEvent()
        {

        }

        #endregion

        private void PanelToolTip_BeforeTooltipDisplay(object sender, SuperTooltipEventArgs e)
        {
            // Only combo boxes are handled. Red text, set by the interval text handlers after a
            // failed parse, marks the input as invalid.
            if (e.Source is ComboBox)
            {
                ComboBox cb = e.Source as ComboBox;
                if (cb.ForeColor == Color.Red)
                {
                    e.TooltipInfo.HeaderText = "Invalid Data!";
                    e.TooltipInfo.BodyText = "The Data '" + cb.Text + "' entered to the control is invalid\n Please enter numbers only";
                }
                else
                {
                    // Cancelling keeps the empty placeholder tooltip from appearing over valid
                    // text.
                    e.Cancel = true;
                }
            }
        }

        private void MinorGridsIntervalsComboBox_TextChanged(object sender, EventArgs e)
        {
            if (wo == false)
                return;

            double result;
            // Same parse, red-text and redraw rules as the major interval box.
            if (Double.TryParse(MinorGridsIntervalsComboBox.Text, NumberStyles.Float, null, out result))
            {
                oSelectedAxis.MinorGrid.Interval = result;
                MinorGridsIntervalsComboBox.ForeColor = Color.Black;
                if (PanelToolTip.IsTooltipVisible)
                    PanelToolTip.HideTooltip();
            }
            else
            {
                MinorGridsIntervalsComboBox.ForeColor = Color.Red;
                PanelToolTip.ShowTooltip(MinorGridsIntervalsComboBox);
            }

            (ParentForm as ChartPreferences).UpdateChart();

        }

        private void GridLinesEditor_Load(object sender, EventArgs e)
        {
        }

        private void EnableAxisButton_Click(object sender, EventArgs e)
        {
            if (wo == false)
                return;
                        
            // wo stays false while the axis is enabled and the parent redraws the chart and
            // refreshes its tabs. Any control changes those calls cause on this tab are therefore
            // not written back, and wo is set true afterwards.
            wo = false;
            oSelectedAxis.Enabled = AxisEnabled.True;
            (ParentForm as ChartPreferences).UpdateChart();
            (ParentForm as ChartPreferences).UpdateTabs(oChart);
            wo = true;
        }




    } //end of class
} //end of namespace
