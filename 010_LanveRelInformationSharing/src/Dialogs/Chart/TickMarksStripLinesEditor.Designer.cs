using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Dundas.Charting.WinControl;
using Prism.Runtime.Common.Resources;
using SpreadsheetGear;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
	/// <summary>
	/// The Tickmarks, Stripline editor
	/// </summary>
	public class TickMarksStripLinesEditor : ChartTabBase 
	{
		private System.Windows.Forms.ComboBox AxisComboBox;
		private System.Windows.Forms.Label SeriesAxisLabel;
        private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox TickMarksIntervalsComboBox;
		private System.Windows.Forms.Label TickMarksIntervalsLabel;
		private System.Windows.Forms.Label TickMarksLinesWidthLabel;
		private System.Windows.Forms.ComboBox StripLinesIntervalsComboBox;
		private System.Windows.Forms.Label StripLinesIntervalLabel;
		private System.Windows.Forms.Label StripLinesColorLabel;
        private System.Windows.Forms.Label StripLinesStyleLabel;
        private System.Windows.Forms.ComboBox StripLinesStyleComboBox;
        private System.Windows.Forms.ComboBox TickMarksLinesStyleComboBox;
		private System.Windows.Forms.Label TickMarksLinesColorLabel;
		private System.Windows.Forms.Label TickMarksLinesStyleLabel;
		private System.Windows.Forms.Label TickMarksLabel;
		private System.Windows.Forms.CheckBox ShowStripLinesCheckBox;
		private System.Windows.Forms.CheckBox ShowTickMarksCheckBox;
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ComboBox TickMarkTypeComboBox;
        private System.Windows.Forms.Label TickMarkTypeLabel;
        private System.Windows.Forms.ComboBox StripLinesFillStyleCombobox;
        private System.Windows.Forms.Label StripLinesFilllabel;
        private System.Windows.Forms.Label TickMarksWidthValueLabel;
        private System.Windows.Forms.ComboBox GridLineTypeComboBox;
        private System.Windows.Forms.Label GridLineTypeLabel;
		private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine1;
		private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine2;
		private LanveRel.Visualization.CustomControls.GradientColorPicker TickMarksColorGradientControl;
		private LanveRel.Visualization.CustomControls.GradientColorPicker StripLinesColorGradientControl;
		private System.Windows.Forms.Label StripLinesWidthLabel;
		private System.Windows.Forms.Label StripWidthLabel;
		private TrackBarTimered TickMarksLinesWidthTrackBar;
		private TrackBarTimered StripLinesWidthTrackBar;
		private System.Windows.Forms.Button EnableAxisButton;
	    private Axis oSelectedAxis;
	    private string[] TickMarks = { "MajorTickMark", "MinorTickMark" };
        private string[] GridLineTypes = { "MajorGridLine", "MinorGridLine" };
		#region Constructor

		public TickMarksStripLinesEditor() 
		{
			InitializeComponent();
			for (int i = 0; i < Controls.Count; i++)
			{
				if (! (Controls[i] is CheckBox))
				{
					if (Controls[i] is TrackBarTimered)
					(Controls[i] as TrackBarTimered).Step = 1;
					else Prism.Runtime.Common.VisualStylesPainter.SetVisualStyleSupport(Controls[i], true); 
				}
			}
			Paint += new PaintEventHandler(TickMarksStripLinesEditor_Paint);
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            TickMarksIntervalsComboBox = new System.Windows.Forms.ComboBox();
            TickMarksLinesStyleComboBox = new System.Windows.Forms.ComboBox();
            TickMarksIntervalsLabel = new System.Windows.Forms.Label();
            TickMarksLinesWidthLabel = new System.Windows.Forms.Label();
            TickMarksLinesColorLabel = new System.Windows.Forms.Label();
            TickMarksLinesStyleLabel = new System.Windows.Forms.Label();
            TickMarksLabel = new System.Windows.Forms.Label();
            ShowStripLinesCheckBox = new System.Windows.Forms.CheckBox();
            ShowTickMarksCheckBox = new System.Windows.Forms.CheckBox();
            AxisComboBox = new System.Windows.Forms.ComboBox();
            SeriesAxisLabel = new System.Windows.Forms.Label();
            StripLinesIntervalsComboBox = new System.Windows.Forms.ComboBox();
            StripLinesIntervalLabel = new System.Windows.Forms.Label();
            StripLinesColorLabel = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            StripLinesStyleLabel = new System.Windows.Forms.Label();
            StripLinesStyleComboBox = new System.Windows.Forms.ComboBox();
            TickMarkTypeComboBox = new System.Windows.Forms.ComboBox();
            TickMarkTypeLabel = new System.Windows.Forms.Label();
            StripLinesFillStyleCombobox = new System.Windows.Forms.ComboBox();
            StripLinesFilllabel = new System.Windows.Forms.Label();
            TickMarksWidthValueLabel = new System.Windows.Forms.Label();
            GridLineTypeComboBox = new System.Windows.Forms.ComboBox();
            GridLineTypeLabel = new System.Windows.Forms.Label();
            separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            separatorLine2 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            TickMarksColorGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            StripLinesColorGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            StripWidthLabel = new System.Windows.Forms.Label();
            StripLinesWidthLabel = new System.Windows.Forms.Label();
            TickMarksLinesWidthTrackBar = new TrackBarTimered();
            StripLinesWidthTrackBar = new TrackBarTimered();
            EnableAxisButton = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // TickMarksIntervalsComboBox
            // 
            TickMarksIntervalsComboBox.Location = new System.Drawing.Point(320, 212);
            TickMarksIntervalsComboBox.Name = "TickMarksIntervalsComboBox";
            TickMarksIntervalsComboBox.Size = new System.Drawing.Size(136, 21);
            TickMarksIntervalsComboBox.TabIndex = 7;
            TickMarksIntervalsComboBox.SelectedIndexChanged += new System.EventHandler(TickMarksIntervalsComboBox_SelectedIndexChanged);
            TickMarksIntervalsComboBox.TextChanged += new System.EventHandler(TickMarksIntervalsComboBox_TextChanged);
            // 
            // TickMarksLinesStyleComboBox
            // 
            TickMarksLinesStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            TickMarksLinesStyleComboBox.Location = new System.Drawing.Point(83, 169);
            TickMarksLinesStyleComboBox.Name = "TickMarksLinesStyleComboBox";
            TickMarksLinesStyleComboBox.Size = new System.Drawing.Size(136, 21);
            TickMarksLinesStyleComboBox.TabIndex = 4;
            TickMarksLinesStyleComboBox.SelectedIndexChanged += new System.EventHandler(TickMarksLinesStyleComboBox_SelectedIndexChanged);
            // 
            // TickMarksIntervalsLabel
            // 
            TickMarksIntervalsLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarksIntervalsLabel.Location = new System.Drawing.Point(256, 212);
            TickMarksIntervalsLabel.Name = "TickMarksIntervalsLabel";
            TickMarksIntervalsLabel.Size = new System.Drawing.Size(72, 21);
            TickMarksIntervalsLabel.TabIndex = 85;
            TickMarksIntervalsLabel.Text = "Intervals:";
            TickMarksIntervalsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TickMarksLinesWidthLabel
            // 
            TickMarksLinesWidthLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarksLinesWidthLabel.Location = new System.Drawing.Point(256, 161);
            TickMarksLinesWidthLabel.Name = "TickMarksLinesWidthLabel";
            TickMarksLinesWidthLabel.Size = new System.Drawing.Size(56, 23);
            TickMarksLinesWidthLabel.TabIndex = 84;
            TickMarksLinesWidthLabel.Text = "Width:";
            TickMarksLinesWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TickMarksLinesColorLabel
            // 
            TickMarksLinesColorLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarksLinesColorLabel.Location = new System.Drawing.Point(24, 215);
            TickMarksLinesColorLabel.Name = "TickMarksLinesColorLabel";
            TickMarksLinesColorLabel.Size = new System.Drawing.Size(48, 21);
            TickMarksLinesColorLabel.TabIndex = 83;
            TickMarksLinesColorLabel.Text = "Color:";
            TickMarksLinesColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TickMarksLinesStyleLabel
            // 
            TickMarksLinesStyleLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarksLinesStyleLabel.Location = new System.Drawing.Point(24, 169);
            TickMarksLinesStyleLabel.Name = "TickMarksLinesStyleLabel";
            TickMarksLinesStyleLabel.Size = new System.Drawing.Size(40, 21);
            TickMarksLinesStyleLabel.TabIndex = 82;
            TickMarksLinesStyleLabel.Text = "Style:";
            TickMarksLinesStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TickMarksLabel
            // 
            TickMarksLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarksLabel.ForeColor = System.Drawing.Color.FromArgb((byte)55, (byte)71, (byte)117);
            TickMarksLabel.Location = new System.Drawing.Point(8, 96);
            TickMarksLabel.Name = "TickMarksLabel";
            TickMarksLabel.Size = new System.Drawing.Size(72, 23);
            TickMarksLabel.TabIndex = 81;
            TickMarksLabel.Text = "Tick Marks";
            // 
            // ShowStripLinesCheckBox
            // 
            ShowStripLinesCheckBox.BackColor = System.Drawing.Color.Transparent;
            ShowStripLinesCheckBox.Location = new System.Drawing.Point(256, 285);
            ShowStripLinesCheckBox.Name = "ShowStripLinesCheckBox";
            ShowStripLinesCheckBox.Size = new System.Drawing.Size(112, 24);
            ShowStripLinesCheckBox.TabIndex = 9;
            ShowStripLinesCheckBox.Text = "Show Strip Lines";
            ShowStripLinesCheckBox.UseVisualStyleBackColor = false;
            ShowStripLinesCheckBox.CheckedChanged += new System.EventHandler(ShowStripLinesCheckBox_CheckedChanged);
            // 
            // ShowTickMarksCheckBox
            // 
            ShowTickMarksCheckBox.BackColor = System.Drawing.Color.Transparent;
            ShowTickMarksCheckBox.Location = new System.Drawing.Point(256, 123);
            ShowTickMarksCheckBox.Name = "ShowTickMarksCheckBox";
            ShowTickMarksCheckBox.Size = new System.Drawing.Size(136, 24);
            ShowTickMarksCheckBox.TabIndex = 3;
            ShowTickMarksCheckBox.Text = "Show Tick Marks";
            ShowTickMarksCheckBox.UseVisualStyleBackColor = false;
            ShowTickMarksCheckBox.CheckedChanged += new System.EventHandler(ShowTickMarksCheckBox_CheckedChanged);
            // 
            // AxisComboBox
            // 
            AxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            AxisComboBox.Location = new System.Drawing.Point(83, 24);
            AxisComboBox.Name = "AxisComboBox";
            AxisComboBox.Size = new System.Drawing.Size(192, 21);
            AxisComboBox.TabIndex = 0;
            AxisComboBox.SelectedIndexChanged += new System.EventHandler(AxisComboBox_SelectedIndexChanged);
            // 
            // SeriesAxisLabel
            // 
            SeriesAxisLabel.BackColor = System.Drawing.Color.Transparent;
            SeriesAxisLabel.ForeColor = System.Drawing.Color.Black;
            SeriesAxisLabel.Location = new System.Drawing.Point(8, 24);
            SeriesAxisLabel.Name = "SeriesAxisLabel";
            SeriesAxisLabel.Size = new System.Drawing.Size(72, 21);
            SeriesAxisLabel.TabIndex = 77;
            SeriesAxisLabel.Text = "Series Axis:";
            SeriesAxisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StripLinesIntervalsComboBox
            // 
            StripLinesIntervalsComboBox.Location = new System.Drawing.Point(320, 351);
            StripLinesIntervalsComboBox.Name = "StripLinesIntervalsComboBox";
            StripLinesIntervalsComboBox.Size = new System.Drawing.Size(136, 21);
            StripLinesIntervalsComboBox.TabIndex = 13;
            StripLinesIntervalsComboBox.SelectedIndexChanged += new System.EventHandler(StripLinesIntervalsComboBox_SelectedIndexChanged);
            StripLinesIntervalsComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(StripLinesIntervalsComboBox_KeyUp);
            StripLinesIntervalsComboBox.TextChanged += new System.EventHandler(StripLinesIntervalsComboBox_TextChanged);
            // 
            // StripLinesIntervalLabel
            // 
            StripLinesIntervalLabel.BackColor = System.Drawing.Color.Transparent;
            StripLinesIntervalLabel.Location = new System.Drawing.Point(256, 351);
            StripLinesIntervalLabel.Name = "StripLinesIntervalLabel";
            StripLinesIntervalLabel.Size = new System.Drawing.Size(72, 21);
            StripLinesIntervalLabel.TabIndex = 94;
            StripLinesIntervalLabel.Text = "Intervals:";
            StripLinesIntervalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StripLinesColorLabel
            // 
            StripLinesColorLabel.BackColor = System.Drawing.Color.Transparent;
            StripLinesColorLabel.Location = new System.Drawing.Point(24, 351);
            StripLinesColorLabel.Name = "StripLinesColorLabel";
            StripLinesColorLabel.Size = new System.Drawing.Size(48, 21);
            StripLinesColorLabel.TabIndex = 92;
            StripLinesColorLabel.Text = "Color:";
            StripLinesColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.ForeColor = System.Drawing.Color.FromArgb((byte)55, (byte)71, (byte)117);
            label5.Location = new System.Drawing.Point(8, 256);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(72, 23);
            label5.TabIndex = 90;
            label5.Text = "Strip Lines";
            // 
            // StripLinesStyleLabel
            // 
            StripLinesStyleLabel.BackColor = System.Drawing.Color.Transparent;
            StripLinesStyleLabel.Location = new System.Drawing.Point(24, 285);
            StripLinesStyleLabel.Name = "StripLinesStyleLabel";
            StripLinesStyleLabel.Size = new System.Drawing.Size(40, 21);
            StripLinesStyleLabel.TabIndex = 91;
            StripLinesStyleLabel.Text = "Style:";
            StripLinesStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StripLinesStyleComboBox
            // 
            StripLinesStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            StripLinesStyleComboBox.ItemHeight = 13;
            StripLinesStyleComboBox.Location = new System.Drawing.Point(83, 285);
            StripLinesStyleComboBox.Name = "StripLinesStyleComboBox";
            StripLinesStyleComboBox.Size = new System.Drawing.Size(136, 21);
            StripLinesStyleComboBox.TabIndex = 8;
            StripLinesStyleComboBox.SelectedIndexChanged += new System.EventHandler(StripLinesStyleComboBox_SelectedIndexChanged);
            // 
            // TickMarkTypeComboBox
            // 
            TickMarkTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            TickMarkTypeComboBox.Location = new System.Drawing.Point(83, 123);
            TickMarkTypeComboBox.Name = "TickMarkTypeComboBox";
            TickMarkTypeComboBox.Size = new System.Drawing.Size(136, 21);
            TickMarkTypeComboBox.TabIndex = 2;
            TickMarkTypeComboBox.SelectedIndexChanged += new System.EventHandler(TickMarkTypeComboBox_SelectedIndexChanged);
            // 
            // TickMarkTypeLabel
            // 
            TickMarkTypeLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarkTypeLabel.Location = new System.Drawing.Point(24, 123);
            TickMarkTypeLabel.Name = "TickMarkTypeLabel";
            TickMarkTypeLabel.Size = new System.Drawing.Size(40, 21);
            TickMarkTypeLabel.TabIndex = 101;
            TickMarkTypeLabel.Text = "Type:";
            TickMarkTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StripLinesFillStyleCombobox
            // 
            StripLinesFillStyleCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            StripLinesFillStyleCombobox.ItemHeight = 13;
            StripLinesFillStyleCombobox.Location = new System.Drawing.Point(83, 318);
            StripLinesFillStyleCombobox.Name = "StripLinesFillStyleCombobox";
            StripLinesFillStyleCombobox.Size = new System.Drawing.Size(136, 21);
            StripLinesFillStyleCombobox.TabIndex = 10;
            StripLinesFillStyleCombobox.SelectedIndexChanged += new System.EventHandler(StripLinesFillStyleCombobox_SelectedIndexChanged);
            // 
            // StripLinesFilllabel
            // 
            StripLinesFilllabel.BackColor = System.Drawing.Color.Transparent;
            StripLinesFilllabel.Location = new System.Drawing.Point(24, 318);
            StripLinesFilllabel.Name = "StripLinesFilllabel";
            StripLinesFilllabel.Size = new System.Drawing.Size(40, 21);
            StripLinesFilllabel.TabIndex = 99;
            StripLinesFilllabel.Text = "Fill:";
            StripLinesFilllabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TickMarksWidthValueLabel
            // 
            TickMarksWidthValueLabel.BackColor = System.Drawing.Color.Transparent;
            TickMarksWidthValueLabel.Location = new System.Drawing.Point(363, 149);
            TickMarksWidthValueLabel.Name = "TickMarksWidthValueLabel";
            TickMarksWidthValueLabel.Size = new System.Drawing.Size(48, 16);
            TickMarksWidthValueLabel.TabIndex = 103;
            TickMarksWidthValueLabel.Text = "0";
            TickMarksWidthValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GridLineTypeComboBox
            // 
            GridLineTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            GridLineTypeComboBox.Location = new System.Drawing.Point(83, 56);
            GridLineTypeComboBox.Name = "GridLineTypeComboBox";
            GridLineTypeComboBox.Size = new System.Drawing.Size(192, 21);
            GridLineTypeComboBox.TabIndex = 1;
            GridLineTypeComboBox.SelectedIndexChanged += new System.EventHandler(GridLineTypeComboBox_SelectedIndexChanged);
            // 
            // GridLineTypeLabel
            // 
            GridLineTypeLabel.BackColor = System.Drawing.Color.Transparent;
            GridLineTypeLabel.ForeColor = System.Drawing.Color.Black;
            GridLineTypeLabel.Location = new System.Drawing.Point(8, 56);
            GridLineTypeLabel.Name = "GridLineTypeLabel";
            GridLineTypeLabel.Size = new System.Drawing.Size(88, 21);
            GridLineTypeLabel.TabIndex = 105;
            GridLineTypeLabel.Text = "GridLine Type:";
            GridLineTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // separatorLine1
            // 
            separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            separatorLine1.Location = new System.Drawing.Point(80, 104);
            separatorLine1.Name = "separatorLine1";
            separatorLine1.Size = new System.Drawing.Size(384, 1);
            separatorLine1.TabIndex = 116;
            // 
            // separatorLine2
            // 
            separatorLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            separatorLine2.Location = new System.Drawing.Point(80, 264);
            separatorLine2.Name = "separatorLine2";
            separatorLine2.Size = new System.Drawing.Size(384, 1);
            separatorLine2.TabIndex = 117;
            // 
            // TickMarksColorGradientControl
            // 
            TickMarksColorGradientControl.Caption = "";
            TickMarksColorGradientControl.CurrentColor = System.Drawing.Color.Green;
            TickMarksColorGradientControl.EndColor = System.Drawing.Color.Green;
            TickMarksColorGradientControl.Location = new System.Drawing.Point(83, 215);
            TickMarksColorGradientControl.Name = "TickMarksColorGradientControl";
            TickMarksColorGradientControl.OneColorState = true;
            TickMarksColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
            TickMarksColorGradientControl.ShowTransparent = true;
            TickMarksColorGradientControl.Size = new System.Drawing.Size(136, 21);
            TickMarksColorGradientControl.StartColor = System.Drawing.Color.Green;
            TickMarksColorGradientControl.TabIndex = 6;
            TickMarksColorGradientControl.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(TickMarksColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // StripLinesColorGradientControl
            // 
            StripLinesColorGradientControl.Caption = "";
            StripLinesColorGradientControl.CurrentColor = System.Drawing.Color.Red;
            StripLinesColorGradientControl.EndColor = System.Drawing.Color.WhiteSmoke;
            StripLinesColorGradientControl.Location = new System.Drawing.Point(83, 351);
            StripLinesColorGradientControl.Name = "StripLinesColorGradientControl";
            StripLinesColorGradientControl.OneColorState = false;
            StripLinesColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
            StripLinesColorGradientControl.ShowTransparent = true;
            StripLinesColorGradientControl.Size = new System.Drawing.Size(136, 21);
            StripLinesColorGradientControl.StartColor = System.Drawing.Color.Red;
            StripLinesColorGradientControl.TabIndex = 12;
            StripLinesColorGradientControl.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(StripLinesColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // StripWidthLabel
            // 
            StripWidthLabel.BackColor = System.Drawing.Color.Transparent;
            StripWidthLabel.Location = new System.Drawing.Point(363, 304);
            StripWidthLabel.Name = "StripWidthLabel";
            StripWidthLabel.Size = new System.Drawing.Size(48, 16);
            StripWidthLabel.TabIndex = 122;
            StripWidthLabel.Text = "0";
            StripWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            StripWidthLabel.Visible = false;
            // 
            // StripLinesWidthLabel
            // 
            StripLinesWidthLabel.BackColor = System.Drawing.Color.Transparent;
            StripLinesWidthLabel.Location = new System.Drawing.Point(256, 318);
            StripLinesWidthLabel.Name = "StripLinesWidthLabel";
            StripLinesWidthLabel.Size = new System.Drawing.Size(56, 23);
            StripLinesWidthLabel.TabIndex = 121;
            StripLinesWidthLabel.Text = "Width:";
            StripLinesWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            StripLinesWidthLabel.Visible = false;
            // 
            // TickMarksLinesWidthTrackBar
            // 
            TickMarksLinesWidthTrackBar.BackColor = System.Drawing.Color.Transparent;
            TickMarksLinesWidthTrackBar.Intervals = 500;
            TickMarksLinesWidthTrackBar.LabelAttachment = TickMarksWidthValueLabel;
            TickMarksLinesWidthTrackBar.Location = new System.Drawing.Point(281, 161);
            TickMarksLinesWidthTrackBar.Maximum = 10;
            TickMarksLinesWidthTrackBar.Name = "TickMarksLinesWidthTrackBar";
            TickMarksLinesWidthTrackBar.Size = new System.Drawing.Size(175, 23);
            TickMarksLinesWidthTrackBar.Step = 10;
            TickMarksLinesWidthTrackBar.TabIndex = 5;
            TickMarksLinesWidthTrackBar.Value = 0;
            TickMarksLinesWidthTrackBar.ValueChanged += new System.EventHandler(TickMarksLinesWidthTrackBar_ValueChanged);
            // 
            // StripLinesWidthTrackBar
            // 
            StripLinesWidthTrackBar.BackColor = System.Drawing.Color.Transparent;
            StripLinesWidthTrackBar.Intervals = 500;
            StripLinesWidthTrackBar.LabelAttachment = StripWidthLabel;
            StripLinesWidthTrackBar.Location = new System.Drawing.Point(281, 318);
            StripLinesWidthTrackBar.Maximum = 10;
            StripLinesWidthTrackBar.Name = "StripLinesWidthTrackBar";
            StripLinesWidthTrackBar.Size = new System.Drawing.Size(175, 23);
            StripLinesWidthTrackBar.Step = 10;
            StripLinesWidthTrackBar.TabIndex = 11;
            StripLinesWidthTrackBar.Value = 0;
            StripLinesWidthTrackBar.Visible = false;
            StripLinesWidthTrackBar.ValueChanged += new System.EventHandler(StripLinesWidthTrackBar_ValueChanged);
            // 
            // EnableAxisButton
            // 
            EnableAxisButton.Location = new System.Drawing.Point(301, 24);
            EnableAxisButton.Name = "EnableAxisButton";
            EnableAxisButton.Size = new System.Drawing.Size(91, 23);
            EnableAxisButton.TabIndex = 123;
            EnableAxisButton.Text = "Enable Axis";
            EnableAxisButton.UseVisualStyleBackColor = true;
            EnableAxisButton.Visible = false;
            EnableAxisButton.Click += new System.EventHandler(EnableAxisButton_Click);
            // 
            // TickMarksStripLinesEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(EnableAxisButton);
            Controls.Add(StripLinesWidthLabel);
            Controls.Add(TickMarksLinesWidthLabel);
            Controls.Add(TickMarksWidthValueLabel);
            Controls.Add(StripLinesWidthTrackBar);
            Controls.Add(TickMarksLinesWidthTrackBar);
            Controls.Add(StripLinesIntervalsComboBox);
            Controls.Add(StripWidthLabel);
            Controls.Add(StripLinesColorGradientControl);
            Controls.Add(TickMarksColorGradientControl);
            Controls.Add(separatorLine2);
            Controls.Add(separatorLine1);
            Controls.Add(GridLineTypeComboBox);
            Controls.Add(GridLineTypeLabel);
            Controls.Add(TickMarkTypeComboBox);
            Controls.Add(TickMarkTypeLabel);
            Controls.Add(StripLinesFillStyleCombobox);
            Controls.Add(StripLinesFilllabel);
            Controls.Add(StripLinesStyleComboBox);
            Controls.Add(StripLinesIntervalLabel);
            Controls.Add(StripLinesColorLabel);
            Controls.Add(StripLinesStyleLabel);
            Controls.Add(label5);
            Controls.Add(TickMarksIntervalsComboBox);
            Controls.Add(TickMarksLinesStyleComboBox);
            Controls.Add(TickMarksIntervalsLabel);
            Controls.Add(TickMarksLinesColorLabel);
            Controls.Add(TickMarksLinesStyleLabel);
            Controls.Add(TickMarksLabel);
            Controls.Add(ShowStripLinesCheckBox);
            Controls.Add(ShowTickMarksCheckBox);
            Controls.Add(AxisComboBox);
            Controls.Add(SeriesAxisLabel);
            Name = "TickMarksStripLinesEditor";
            ResumeLayout(false);
        }
		#endregion

		#region Internal procedures ***************************************************************

		/// <summary>
		/// Sets the chart reference
		/// </summary>
		/// <param name="chart"></param>
		internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
		{
			oChart = chart;
			if (oSelectedAxis != null && AxisComboBox.SelectedIndex >= 0)
				oSelectedAxis = oChart.ChartAreas["Default"].Axes[AxisComboBox.SelectedIndex];
		}

		/// <summary>
		/// Initializes the controls
		/// </summary>
		/// <param name="chart"></param>
		internal void LoadView(Dundas.Charting.WinControl.Chart chart)
		{
			wo = false;
			oChart = chart;
			AxisComboBox.Items.Clear();
			if (oChart.ChartAreas["Default"].Axes.Length > 0)
			{
				for (int i = 0; i < oChart.ChartAreas["Default"].Axes.Length; i++)
				{
					AxisComboBox.Items.Add(oChart.ChartAreas["Default"].Axes[i].Name);
				}
				AxisComboBox.SelectedIndex = 0;
				Axis axis = oChart.ChartAreas["Default"].Axes[0];
				
				TickMarkTypeComboBox.Items.Clear();
				TickMarkTypeComboBox.Items.AddRange(TickMarks);
				GridLineTypeComboBox.Items.Clear();
				GridLineTypeComboBox.Items.AddRange(GridLineTypes);
			    GridLineTypeComboBox.SelectedIndex = 0;
				TickMarkTypeComboBox.SelectedIndex = 0;
				TickMarksIntervalsComboBox.Items.Clear();
				TickMarksIntervalsComboBox.Items.AddRange(new[] { "1", "5", "10", "20", "50", "100" });
				TickMarksLinesStyleComboBox.Items.Clear();
				TickMarksLinesStyleComboBox.Items.AddRange(ChartPreferences.DashStyles());
				TickMarksLinesStyleComboBox.Items.RemoveAt(0);
				StripLinesStyleComboBox.Items.Clear();
				StripLinesStyleComboBox.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
				StripLinesFillStyleCombobox.Items.Clear();
				StripLinesFillStyleCombobox.Items.AddRange(Enum.GetNames(typeof(GradientType)));
				StripLinesIntervalsComboBox.Items.Clear();
				StripLinesIntervalsComboBox.Items.AddRange(new[] { "2", "3", "4", "5", "10", "20", "50", "100" });
				oSelectedAxis = axis;

				
				StripLinesStyleComboBox.Enabled = StripLinesStyleLabel.Enabled = 
						!(oChart.ChartAreas["Default"].Area3DStyle.Enable3D);
				StripLinesFillStyleCombobox.Enabled = StripLinesFilllabel.Enabled = 
						!(oChart.ChartAreas["Default"].Area3DStyle.Enable3D);
				StripLinesColorGradientControl.OneColorState = 
						oChart.ChartAreas["Default"].Area3DStyle.Enable3D;
				
				UpdateAxis(axis, axis.MajorGrid, axis.MajorTickMark);
			}
			wo = true;
		}

		/// <param name="chart"></param> 
		internal void UpdateView(Dundas.Charting.WinControl.Chart chart)
		{
		}

		#endregion

		#region Private procedures ****************************************************************

		private void UpdateMarksAndLinesLists(Axis axis)
		{
			int max = 10;
			int minInterval = 10;
			if (GridLineTypeComboBox.SelectedIndex == 0)
			{
				if (axis.Maximum > 0 && axis.MajorGrid.Interval > 0)
				{
					max = (int)(axis.Maximum / axis.MajorGrid.Interval);
					minInterval = (int)(axis.MajorGrid.Interval);
				}
				else
					if (axis == oChart.ChartAreas[0].AxisX
						&& oChart.Series.Count > 0)
					{
						max = oChart.Series[0].Points.Count;
						minInterval = 1;
					}
			}
			else
			{
				if (axis.Maximum >= 0 && axis.MinorGrid.Interval > 0)
				{
					max = (int)(axis.Maximum / axis.MinorGrid.Interval);
					minInterval = (int)(axis.MinorGrid.Interval);
				}
				else
					if (axis == oChart.ChartAreas[0].AxisX
						&& oChart.Series.Count > 0)
					{
						max = oChart.Series[0].Points.Count * 2;
						minInterval = 1;
					}
			}
			StripLinesWidthTrackBar.Maximum = minInterval;
			StripLinesWidthTrackBar.Step = minInterval / 4;
			StripLinesWidthTrackBar.Minimum = 0;
			StripLinesIntervalsComboBox.Items.Clear();
			if (minInterval > 0)
			{
				for (int i = 1; i <= max; i++)
				{
					StripLinesIntervalsComboBox.Items.Add(minInterval * i);
				}
			}
		}

		private void UpdateAxis(Axis axis, Grid grid, TickMark tickMark)
		{
			try
			{
				wo = false;
				if (axis.StripLines.Count == 0)
				{
					axis.StripLines.Add(new StripLine());
				}
				UpdateMarksAndLinesLists(axis);
				EnableAxisButton.Visible = axis.Enabled == AxisEnabled.False;
				if (axis.Enabled == AxisEnabled.False)
				{
					for (int i = 0; i < Controls.Count; i++)
					{
						if (Controls[i] != EnableAxisButton
							&& Controls[i] != AxisComboBox
							&& !(Controls[i] is Label))
							Controls[i].Enabled = false;
					}
					return;
				}
				else
				{
					for (int i = 0; i < Controls.Count; i++)
					{
						if (Controls[i] != EnableAxisButton
							&& Controls[i] != AxisComboBox
							&& !(Controls[i] is Label))
							Controls[i].Enabled = true;
					}
				}
				TickMarksLinesStyleComboBox.SelectedIndex = (int)grid.LineStyle - 1;
				TickMarksColorGradientControl.EndColor = tickMark.LineColor;
				TickMarksLinesWidthTrackBar.ValueWithNoTimer = tickMark.LineWidth;
				TickMarksWidthValueLabel.Text = tickMark.LineWidth.ToString();
				ShowTickMarksCheckBox.Checked = tickMark.Enabled;
				TickMarksIntervalsComboBox.Text = tickMark.Interval.ToString();
				TickMarksLinesStyleComboBox.SelectedIndex = (int)tickMark.LineStyle - 1;


				if (axis.StripLines.Count > 0 && axis.StripLines[0].BackColor != Color.Empty)
				{
					ShowStripLinesCheckBox.Checked = true;
					if (!(oChart.ChartAreas[0].Area3DStyle.Enable3D))
					{
						StripLinesStyleComboBox.Enabled = StripLinesStyleLabel.Enabled = true;
						StripLinesFillStyleCombobox.Enabled = StripLinesFilllabel.Enabled = true;
						StripLinesColorGradientControl.StartColor = axis.StripLines[0].BackColor;
						StripLinesColorGradientControl.EndColor = axis.StripLines[0].BackGradientEndColor;
					}
					else
					{
						StripLinesStyleComboBox.Enabled = StripLinesStyleLabel.Enabled = false;
						StripLinesFillStyleCombobox.Enabled = StripLinesFilllabel.Enabled = false;
						StripLinesColorGradientControl.StartColor = StripLinesColorGradientControl.EndColor = axis.StripLines[0].BackColor;
					}
					StripLinesColorGradientControl.Enabled = StripLinesColorLabel.Enabled = true;
					StripLinesIntervalsComboBox.Enabled = StripLinesIntervalLabel.Enabled = true;
					StripLinesWidthTrackBar.Enabled = StripLinesWidthLabel.Enabled = true;
					StripLinesStyleComboBox.SelectedIndex = (int)axis.StripLines[0].BackHatchStyle;
					StripLinesFillStyleCombobox.SelectedIndex = (int)axis.StripLines[0].BackGradientType;
					StripLinesIntervalsComboBox.Text = axis.StripLines[0].Interval.ToString();
					StripLinesWidthTrackBar.ValueWithNoTimer = (int)axis.StripLines[0].StripWidth > 0 ?
						(int)axis.StripLines[0].StripWidth : 1;
					StripWidthLabel.Text = axis.StripLines[0].StripWidth.ToString();
				}
				else
				{
					ShowStripLinesCheckBox.Checked = false;
					StripLinesStyleComboBox.SelectedIndex = -1;
					StripLinesStyleComboBox.Enabled = StripLinesStyleLabel.Enabled = false;
					StripLinesFillStyleCombobox.SelectedIndex = -1;
					StripLinesFillStyleCombobox.Enabled = StripLinesFilllabel.Enabled = false;
					StripLinesColorGradientControl.Enabled = StripLinesColorLabel.Enabled = false;
					StripLinesIntervalsComboBox.Enabled = StripLinesIntervalLabel.Enabled = false;
					StripLinesWidthTrackBar.Enabled = StripLinesWidthLabel.Enabled = StripWidthLabel.Enabled = false;
				}
				if (!(oChart.ChartAreas[0].Area3DStyle.Enable3D))
				{
					if (StripLinesStyleComboBox.SelectedIndex != 0 || StripLinesFillStyleCombobox.SelectedIndex != 0)
					{
						StripLinesColorGradientControl.OneColorState = false;
					}
					else
						StripLinesColorGradientControl.OneColorState = true;
				}
				else
					StripLinesColorGradientControl.OneColorState = true;
			}
			finally
			{
				wo = true;
			}
		}

		#endregion

		#region Events procedures *****************************************************************

		private void TickMarksStripLinesEditor_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rect = new Rectangle(Location, Size);

			System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect,
				Prism.Runtime.Common.Drawing.CColors.XPPanelLightColor,
				Prism.Runtime.Common.Drawing.CColors.XPPanelDarkColor, 270.0f);
			brush.SetSigmaBellShape(0);

			e.Graphics.FillRectangle(brush, rect);
			brush.Dispose();
		}

		private void AxisComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			oSelectedAxis = oChart.ChartAreas["Default"].Axes[AxisComboBox.SelectedIndex];
			UpdateAxis(oSelectedAxis,
				GridLineTypeComboBox.SelectedIndex == 0 ? oSelectedAxis.MajorGrid : oSelectedAxis.MinorGrid,
				TickMarkTypeComboBox.SelectedIndex == 0 ? oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark);
		}

		private void ShowTickMarksCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			TickMark tickMark = TickMarkTypeComboBox.SelectedIndex == 0 ?
				oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark;
			tickMark.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksLinesStyleComboBox.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksLinesWidthTrackBar.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksIntervalsComboBox.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksColorGradientControl.Enabled = ShowTickMarksCheckBox.Checked;
			((ParentForm as ChartPreferences)).UpdateChart();
		}

		private void ShowStripLinesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			if (ShowStripLinesCheckBox.Checked)
			{
				wo = false;
				StripLinesWidthTrackBar.Value = 1;
				StripLinesIntervalsComboBox.Text = StripLinesIntervalsComboBox.Items.Count > 1 ?
					StripLinesIntervalsComboBox.Items[1].ToString() : "1";
				StripLinesStyleComboBox.SelectedIndex = 0;
				StripLinesFillStyleCombobox.SelectedIndex = 0;
				wo = true;
				UpdateStripLines();
			}
			else
				oSelectedAxis.StripLines.Clear();
			if (!(oChart.ChartAreas["Default"].Area3DStyle.Enable3D))
			{
				StripLinesStyleComboBox.Enabled = StripLinesStyleLabel.Enabled =
					ShowStripLinesCheckBox.Checked;
				StripLinesFillStyleCombobox.Enabled = StripLinesFilllabel.Enabled =
					ShowStripLinesCheckBox.Checked;
			}
			StripLinesColorGradientControl.Enabled = StripLinesWidthLabel.Enabled =
				StripWidthLabel.Enabled = ShowStripLinesCheckBox.Checked;
			StripLinesIntervalsComboBox.Enabled = StripLinesIntervalLabel.Enabled =
				ShowStripLinesCheckBox.Checked;
			StripLinesWidthTrackBar.Enabled = StripLinesWidthLabel.Enabled =
				StripWidthLabel.Enabled = ShowStripLinesCheckBox.Checked;
			((ParentForm as ChartPreferences)).UpdateChart();
		}

		private void TickMarkTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			UpdateAxis(oSelectedAxis,
				GridLineTypeComboBox.SelectedIndex == 0 ? oSelectedAxis.MajorGrid : oSelectedAxis.MinorGrid,
				TickMarkTypeComboBox.SelectedIndex == 0 ? oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark);
			TickMarksLinesStyleComboBox.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksLinesWidthTrackBar.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksIntervalsComboBox.Enabled = ShowTickMarksCheckBox.Checked;
			TickMarksColorGradientControl.Enabled = ShowTickMarksCheckBox.Checked;
		}

		private void TickMarksLinesStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			TickMark tickMark = TickMarkTypeComboBox.SelectedIndex == 0 ?
				oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark;
			tickMark.LineStyle = (ChartDashStyle)(TickMarksLinesStyleComboBox.SelectedIndex + 1);
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void TickMarksLinesWidthTrackBar_ValueChanged(object sender, EventArgs e)
		{
			if (!wo || oSelectedAxis == null) return;
			TickMark tickMark = TickMarkTypeComboBox.SelectedIndex == 0 ?
				oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark;
			tickMark.LineWidth = TickMarksLinesWidthTrackBar.Value;
			TickMarksWidthValueLabel.Text = TickMarksLinesWidthTrackBar.Value.ToString();
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void TickMarksIntervalsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			TickMark tickMark = TickMarkTypeComboBox.SelectedIndex == 0 ?
				oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark;
			tickMark.Interval = double.Parse(TickMarksIntervalsComboBox.Items[TickMarksIntervalsComboBox.SelectedIndex].ToString());
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void TickMarksColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
		{
			if (!wo) return;
			TickMark tickMark = TickMarkTypeComboBox.SelectedIndex == 0 ?
				oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark;
			tickMark.LineColor = selectedColor;
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void StripLinesIntervalsComboBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (!wo) return;
			if (e.KeyCode == Keys.Return)
			{
				UpdateStripLines();
				(ParentForm as ChartPreferences).UpdateChart();
			}
		}

		private void StripLinesWidthTrackBar_ValueChanged(object sender, EventArgs e)
		{
			if (!wo || oSelectedAxis == null) return;
			StripWidthLabel.Text = StripLinesWidthTrackBar.Value.ToString();
			UpdateStripLines();
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void StripLinesIntervalsComboBox_TextChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			double value;
			if (double.TryParse(StripLinesIntervalsComboBox.Text, NumberStyles.Float,
				null, out value))
			{
				StripLinesIntervalsComboBox.ForeColor = Color.Black;
				UpdateStripLines();
				(ParentForm as ChartPreferences).UpdateChart();
			}
			else
				StripLinesIntervalsComboBox.ForeColor = Color.Red;
		}

		private void StripLinesColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
		{
			if (!wo) return;
			UpdateStripLines();
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void UpdateStripLines()
		{
			if (oSelectedAxis == null) return;
			oSelectedAxis.Interlaced = false;
			oSelectedAxis.StripLines.Clear();
			StripLine stripLine = new StripLine();
			double value;
			if (double.TryParse(StripLinesIntervalsComboBox.Text, NumberStyles.Float,
				null, out value))
			{
				stripLine.Interval = double.Parse(StripLinesIntervalsComboBox.Text);
			}

			if (GridLineTypeComboBox.SelectedIndex == 0)
			{
				if (oSelectedAxis.Maximum > 0 && oSelectedAxis.MajorGrid.Interval > 0)
				{
					stripLine.StripWidth = oSelectedAxis.MajorGrid.Interval;
				}
				else
					if (oSelectedAxis == oChart.ChartAreas[0].AxisX
						&& oChart.Series.Count > 0)
					{
						stripLine.StripWidth = 1;
					}
			}
			else
			{
				if (oSelectedAxis.Maximum >= 0 && oSelectedAxis.MinorGrid.Interval > 0)
				{
					stripLine.StripWidth = oSelectedAxis.MinorGrid.Interval;
				}
				else
					if (oSelectedAxis == oChart.ChartAreas[0].AxisX
						&& oChart.Series.Count > 0)
					{
						stripLine.StripWidth = 0.2;
					}
			}
			stripLine.BackGradientEndColor = StripLinesColorGradientControl.EndColor;
			stripLine.BackColor = StripLinesColorGradientControl.StartColor;
			wo = false;
			stripLine.BackHatchStyle = (ChartHatchStyle)StripLinesStyleComboBox.SelectedIndex;
			stripLine.BackGradientType = (GradientType)StripLinesFillStyleCombobox.SelectedIndex;
			oSelectedAxis.StripLines.Add(stripLine);
			wo = true;

		}

		private void StripLinesStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			if (StripLinesStyleComboBox.SelectedIndex != 0 || StripLinesFillStyleCombobox.SelectedIndex != 0)
			{
				StripLinesColorGradientControl.OneColorState = false;
			}
			else
				StripLinesColorGradientControl.OneColorState = true;
			if (StripLinesStyleComboBox.SelectedIndex > 0)
			{
				wo = false;
				StripLinesFillStyleCombobox.SelectedIndex = 0;
				wo = true;
			}
			UpdateStripLines();
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void StripLinesFillStyleCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			if (StripLinesStyleComboBox.SelectedIndex != 0 || StripLinesFillStyleCombobox.SelectedIndex != 0)
			{
				StripLinesColorGradientControl.OneColorState = false;
			}
			else
				StripLinesColorGradientControl.OneColorState = true;
			if (StripLinesFillStyleCombobox.SelectedIndex > 0)
			{
				wo = false;
				StripLinesStyleComboBox.SelectedIndex = 0;
				wo = true;
			}
			UpdateStripLines();
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void StripLinesIntervalsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			UpdateStripLines();
			(ParentForm as ChartPreferences).UpdateChart();
		}

		private void GridLineTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			UpdateAxis(oSelectedAxis, 
				GridLineTypeComboBox.SelectedIndex == 0 ? oSelectedAxis.MajorGrid : oSelectedAxis.MinorGrid,
				TickMarkTypeComboBox.SelectedIndex == 0 ? oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark);
		}

		private void TickMarksIntervalsComboBox_TextChanged(object sender, EventArgs e)
		{
			if (!wo) return;
			double value;
			if (!double.TryParse(TickMarksIntervalsComboBox.Text, NumberStyles.Any, null, out value)) return;
			wo = false;
			TickMark tickMark = TickMarkTypeComboBox.SelectedIndex == 0 ?
				oSelectedAxis.MajorTickMark : oSelectedAxis.MinorTickMark;
			tickMark.Interval =value;
			(ParentForm as ChartPreferences).UpdateChart();
			wo = true;
		}


		private void TickMarksColorGradientControl_GradientColorsUpdatedEvent()
		{
			
		}

		private void EnableAxisButton_Click(object sender, EventArgs e)
		{
			if (!wo) return;
			wo = false;
			oSelectedAxis.Enabled = AxisEnabled.True;
			(ParentForm as ChartPreferences).UpdateChart();
			(ParentForm as ChartPreferences).UpdateTabs(oChart);
			wo = true;
		}

		#endregion

	}
}
