/*
 * Implements a chart-preferences tab that edits the first legend of a Dundas chart, working
 * directly on the chart's Legends[0] object. LoadView fills every control from the legend while
 * the wo flag is false, so the change handlers do not write back during loading. After loading,
 * each control's handler writes its value straight into the legend and then asks the parent
 * ChartPreferences form to redraw through UpdateChart. ChangeChartReference only swaps the target
 * chart, so the controls show old values until LoadView runs again. The fill gradient and hatch
 * combos keep each other exclusive, and the fill color picker switches between one-color and
 * two-color modes to match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Dundas.Charting.WinControl;

using LanveRel.InformationSharing.CanvasViews.Sheet;

using LanveRel.Visualization.CustomControls;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
	/// <summary>
	/// Chart preferences tab for editing the chart legend.
	/// </summary>
	public class LegendEditor : ChartTabBase
	{
		/// <summary>
		/// The numbered labels are section captions for the layout, text, fill and border groups.
		/// </summary>
		private System.Windows.Forms.Label label51;
		private System.Windows.Forms.Label label50;
		private System.Windows.Forms.Label label49;
        private System.Windows.Forms.CheckBox ShowLegendCheckBox;
		private System.Windows.Forms.Label BorderStyleLabel;
		private System.Windows.Forms.Label TextFontLabel;
		private System.Windows.Forms.Button LabelFontButton;
		private System.Windows.Forms.Label TextColorLabel;
		private System.Windows.Forms.Label BorderColorLabel;
		private System.Windows.Forms.Label FillColorLabel;
		private System.Windows.Forms.Label FillStyleLabel;
		private System.Windows.Forms.Label FillFillLabel;
		private System.Windows.Forms.ComboBox LegendLayoutStyleCombo;
		private System.Windows.Forms.ComboBox BorderStyleComboBox;
		private System.Windows.Forms.Button LeftButton;
		private System.Windows.Forms.Button RightButton;
		private System.Windows.Forms.Button DownButton;
		private System.Windows.Forms.Button TopButton;
		private System.Windows.Forms.ComboBox FillStyleComboBox;
		private System.Windows.Forms.ComboBox FillFillComboBox;
		private System.Windows.Forms.Label LegendBorderWidth;
		private System.Windows.Forms.Label LegendLayoutLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// These five buttons, together with the Left, Right, Down and Top buttons, form a 3x3
        /// placement grid, and all nine share the LeftButton_Click handler.
        /// </summary>
        private System.Windows.Forms.Button BottomRightButton;
        private System.Windows.Forms.Button BottomLeftButton;
        private System.Windows.Forms.Button TopLeftButton;
        private System.Windows.Forms.Button TopRightButton;
        private System.Windows.Forms.Button CenterButton;
        private System.Windows.Forms.Label LayoutStyleLabel;
        private System.Windows.Forms.Label LayoutAlignment;
        private System.Windows.Forms.CheckBox DockInAreaCheckBox;
        /// <summary>
        /// Shows the current border width next to the slider; LoadView and BorderWidth_ValueChanged
        /// both write the slider's value into it.
        /// </summary>
        private System.Windows.Forms.Label LegendBorderWidthValueLabel;





        /// <summary>
        /// The text and border pickers run in one-color mode, while the fill picker switches
        /// between one and two colors depending on the fill type and hatch.
        /// </summary>
        private GradientColorPicker TextColorGradientControl;
        private GradientColorPicker LegendFillGradientControl;
        private GradientColorPicker LegendBorderGradientControl;

        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine1;
        private System.Windows.Forms.CheckBox AutoFitTextCheckBox;
        /// <summary>
        /// Border width slider with a 0 to 10 range, attached to LegendBorderWidthValueLabel; the
        /// constructor resets its designer Step of 10 to 1.
        /// </summary>
        private TrackBarTimered BorderWidth;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine2;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine3;
        private LanveRel.Visualization.CustomControls.SeparatorLine separatorLine4;

		public LegendEditor()
		{
			// The designer controls must exist before the loop below can walk the Controls
			// collection.
			InitializeComponent();

			// Checkboxes keep their own transparent styling and are skipped; every other control
			// except the timed slider gets visual-style support.
			for(int i=0;i<Controls.Count;i++)
			{
				if(!(Controls[i] is CheckBox))
				{
                    // The timed slider gets a step of 1 so each move changes the width by one
                    // unit, and it is kept out of visual-style painting.
                    if (Controls[i] is TrackBarTimered)
                    {
                        ((Controls[i] as TrackBarTimered)).Step = 1;
                        continue;
                    }
					VisualStylesPainter.SetVisualStyleSupport(Controls[i],true);
				}
			}

			// The tab paints its own gradient background on every Paint event.
			this.Paint += new PaintEventHandler(LegendEditor_Paint);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container; base disposal always runs
			// afterward.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LegendEditor));
            this.TextFontLabel = new System.Windows.Forms.Label();
            this.LabelFontButton = new System.Windows.Forms.Button();
            this.TextColorLabel = new System.Windows.Forms.Label();
            this.BorderColorLabel = new System.Windows.Forms.Label();
            this.FillColorLabel = new System.Windows.Forms.Label();
            this.FillStyleComboBox = new System.Windows.Forms.ComboBox();
            this.FillStyleLabel = new System.Windows.Forms.Label();
            this.FillFillComboBox = new System.Windows.Forms.ComboBox();
            this.FillFillLabel = new System.Windows.Forms.Label();
            this.BorderStyleComboBox = new System.Windows.Forms.ComboBox();
            this.BorderStyleLabel = new System.Windows.Forms.Label();
            this.label51 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.ShowLegendCheckBox = new System.Windows.Forms.CheckBox();
            this.LegendLayoutStyleCombo = new System.Windows.Forms.ComboBox();
            this.LeftButton = new System.Windows.Forms.Button();
            this.RightButton = new System.Windows.Forms.Button();
            this.DownButton = new System.Windows.Forms.Button();
            this.TopButton = new System.Windows.Forms.Button();
            this.BottomRightButton = new System.Windows.Forms.Button();
            this.BottomLeftButton = new System.Windows.Forms.Button();
            this.TopLeftButton = new System.Windows.Forms.Button();
            this.TopRightButton = new System.Windows.Forms.Button();
            this.CenterButton = new System.Windows.Forms.Button();
            this.LegendBorderWidth = new System.Windows.Forms.Label();
            this.LayoutStyleLabel = new System.Windows.Forms.Label();
            this.LegendLayoutLabel = new System.Windows.Forms.Label();
            this.LayoutAlignment = new System.Windows.Forms.Label();
            this.DockInAreaCheckBox = new System.Windows.Forms.CheckBox();
            this.LegendBorderWidthValueLabel = new System.Windows.Forms.Label();
            this.TextColorGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.LegendFillGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.LegendBorderGradientControl = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.AutoFitTextCheckBox = new System.Windows.Forms.CheckBox();
            this.BorderWidth = new LanveRel.InformationSharing.Dialogs.Chart.TrackBarTimered();
            this.separatorLine2 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.separatorLine3 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.separatorLine4 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.SuspendLayout();
            // 
            // TextFontLabel
            // 
            this.TextFontLabel.BackColor = System.Drawing.Color.Transparent;
            this.TextFontLabel.Location = new System.Drawing.Point(34, 168);
            this.TextFontLabel.Name = "TextFontLabel";
            this.TextFontLabel.Size = new System.Drawing.Size(32, 21);
            this.TextFontLabel.TabIndex = 111;
            this.TextFontLabel.Text = "Font:";
            this.TextFontLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelFontButton
            // 
            this.LabelFontButton.Location = new System.Drawing.Point(80, 168);
            this.LabelFontButton.Name = "LabelFontButton";
            this.LabelFontButton.Size = new System.Drawing.Size(144, 21);
            this.LabelFontButton.TabIndex = 12;
            this.LabelFontButton.Text = "Edit Font...";
            this.LabelFontButton.Click += new System.EventHandler(this.LabelFontButton_Click);
            // 
            // TextColorLabel
            // 
            this.TextColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.TextColorLabel.Location = new System.Drawing.Point(34, 206);
            this.TextColorLabel.Name = "TextColorLabel";
            this.TextColorLabel.Size = new System.Drawing.Size(40, 21);
            this.TextColorLabel.TabIndex = 109;
            this.TextColorLabel.Text = "Color:";
            this.TextColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BorderColorLabel
            // 
            this.BorderColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.BorderColorLabel.Location = new System.Drawing.Point(264, 363);
            this.BorderColorLabel.Name = "BorderColorLabel";
            this.BorderColorLabel.Size = new System.Drawing.Size(40, 21);
            this.BorderColorLabel.TabIndex = 108;
            this.BorderColorLabel.Text = "Color:";
            this.BorderColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FillColorLabel
            // 
            this.FillColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.FillColorLabel.Location = new System.Drawing.Point(34, 363);
            this.FillColorLabel.Name = "FillColorLabel";
            this.FillColorLabel.Size = new System.Drawing.Size(40, 21);
            this.FillColorLabel.TabIndex = 107;
            this.FillColorLabel.Text = "Color:";
            this.FillColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FillStyleComboBox
            // 
            this.FillStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FillStyleComboBox.Location = new System.Drawing.Point(80, 320);
            this.FillStyleComboBox.Name = "FillStyleComboBox";
            this.FillStyleComboBox.Size = new System.Drawing.Size(144, 21);
            this.FillStyleComboBox.TabIndex = 17;
            this.FillStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.FillStyleComboBox_SelectedIndexChanged);
            // 
            // FillStyleLabel
            // 
            this.FillStyleLabel.BackColor = System.Drawing.Color.Transparent;
            this.FillStyleLabel.Location = new System.Drawing.Point(34, 320);
            this.FillStyleLabel.Name = "FillStyleLabel";
            this.FillStyleLabel.Size = new System.Drawing.Size(40, 21);
            this.FillStyleLabel.TabIndex = 105;
            this.FillStyleLabel.Text = "Style:";
            this.FillStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FillFillComboBox
            // 
            this.FillFillComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FillFillComboBox.Location = new System.Drawing.Point(80, 276);
            this.FillFillComboBox.Name = "FillFillComboBox";
            this.FillFillComboBox.Size = new System.Drawing.Size(144, 21);
            this.FillFillComboBox.TabIndex = 15;
            this.FillFillComboBox.SelectedIndexChanged += new System.EventHandler(this.FillFillComboBox_SelectedIndexChanged);
            // 
            // FillFillLabel
            // 
            this.FillFillLabel.BackColor = System.Drawing.Color.Transparent;
            this.FillFillLabel.Location = new System.Drawing.Point(34, 276);
            this.FillFillLabel.Name = "FillFillLabel";
            this.FillFillLabel.Size = new System.Drawing.Size(40, 21);
            this.FillFillLabel.TabIndex = 103;
            this.FillFillLabel.Text = "Fill:";
            this.FillFillLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BorderStyleComboBox
            // 
            this.BorderStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BorderStyleComboBox.Location = new System.Drawing.Point(304, 276);
            this.BorderStyleComboBox.Name = "BorderStyleComboBox";
            this.BorderStyleComboBox.Size = new System.Drawing.Size(144, 21);
            this.BorderStyleComboBox.TabIndex = 16;
            this.BorderStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.BorderStyleComboBox_SelectedIndexChanged);
            // 
            // BorderStyleLabel
            // 
            this.BorderStyleLabel.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyleLabel.Location = new System.Drawing.Point(264, 276);
            this.BorderStyleLabel.Name = "BorderStyleLabel";
            this.BorderStyleLabel.Size = new System.Drawing.Size(48, 21);
            this.BorderStyleLabel.TabIndex = 120;
            this.BorderStyleLabel.Text = "Style";
            this.BorderStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label51
            // 
            this.label51.BackColor = System.Drawing.Color.Transparent;
            this.label51.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(117)))));
            this.label51.Location = new System.Drawing.Point(240, 240);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(80, 16);
            this.label51.TabIndex = 95;
            this.label51.Text = "Legend Border";
            // 
            // label50
            // 
            this.label50.BackColor = System.Drawing.Color.Transparent;
            this.label50.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(117)))));
            this.label50.Location = new System.Drawing.Point(16, 240);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(80, 16);
            this.label50.TabIndex = 94;
            this.label50.Text = "Legend Fill";
            // 
            // label49
            // 
            this.label49.BackColor = System.Drawing.Color.Transparent;
            this.label49.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(117)))));
            this.label49.Location = new System.Drawing.Point(16, 128);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(80, 16);
            this.label49.TabIndex = 93;
            this.label49.Text = "Label Text";
            // 
            // ShowLegendCheckBox
            // 
            this.ShowLegendCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ShowLegendCheckBox.Location = new System.Drawing.Point(16, 8);
            this.ShowLegendCheckBox.Name = "ShowLegendCheckBox";
            this.ShowLegendCheckBox.Size = new System.Drawing.Size(104, 24);
            this.ShowLegendCheckBox.TabIndex = 0;
            this.ShowLegendCheckBox.Text = "Show Legend";
            this.ShowLegendCheckBox.UseVisualStyleBackColor = false;
            this.ShowLegendCheckBox.CheckedChanged += new System.EventHandler(this.ShowLegendCheckBox_CheckedChanged);
            // 
            // LegendLayoutStyleCombo
            // 
            this.LegendLayoutStyleCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LegendLayoutStyleCombo.Location = new System.Drawing.Point(80, 64);
            this.LegendLayoutStyleCombo.Name = "LegendLayoutStyleCombo";
            this.LegendLayoutStyleCombo.Size = new System.Drawing.Size(144, 21);
            this.LegendLayoutStyleCombo.TabIndex = 1;
            this.LegendLayoutStyleCombo.SelectedIndexChanged += new System.EventHandler(this.LegendLayoutStyleCombo_SelectedIndexChanged);
            // 
            // LeftButton
            // 
            this.LeftButton.Image = ((System.Drawing.Image)(resources.GetObject("LeftButton.Image")));
            this.LeftButton.Location = new System.Drawing.Point(304, 87);
            this.LeftButton.Name = "LeftButton";
            this.LeftButton.Size = new System.Drawing.Size(20, 20);
            this.LeftButton.TabIndex = 6;
            this.LeftButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // RightButton
            // 
            this.RightButton.Image = ((System.Drawing.Image)(resources.GetObject("RightButton.Image")));
            this.RightButton.Location = new System.Drawing.Point(352, 87);
            this.RightButton.Name = "RightButton";
            this.RightButton.Size = new System.Drawing.Size(20, 20);
            this.RightButton.TabIndex = 8;
            this.RightButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // DownButton
            // 
            this.DownButton.Image = ((System.Drawing.Image)(resources.GetObject("DownButton.Image")));
            this.DownButton.Location = new System.Drawing.Point(328, 110);
            this.DownButton.Name = "DownButton";
            this.DownButton.Size = new System.Drawing.Size(20, 20);
            this.DownButton.TabIndex = 10;
            this.DownButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // TopButton
            // 
            this.TopButton.Image = ((System.Drawing.Image)(resources.GetObject("TopButton.Image")));
            this.TopButton.Location = new System.Drawing.Point(328, 64);
            this.TopButton.Name = "TopButton";
            this.TopButton.Size = new System.Drawing.Size(20, 20);
            this.TopButton.TabIndex = 4;
            this.TopButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // BottomRightButton
            // 
            this.BottomRightButton.Image = ((System.Drawing.Image)(resources.GetObject("BottomRightButton.Image")));
            this.BottomRightButton.Location = new System.Drawing.Point(352, 110);
            this.BottomRightButton.Name = "BottomRightButton";
            this.BottomRightButton.Size = new System.Drawing.Size(20, 20);
            this.BottomRightButton.TabIndex = 11;
            this.BottomRightButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // BottomLeftButton
            // 
            this.BottomLeftButton.Image = ((System.Drawing.Image)(resources.GetObject("BottomLeftButton.Image")));
            this.BottomLeftButton.Location = new System.Drawing.Point(304, 110);
            this.BottomLeftButton.Name = "BottomLeftButton";
            this.BottomLeftButton.Size = new System.Drawing.Size(20, 20);
            this.BottomLeftButton.TabIndex = 9;
            this.BottomLeftButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // TopLeftButton
            // 
            this.TopLeftButton.Image = ((System.Drawing.Image)(resources.GetObject("TopLeftButton.Image")));
            this.TopLeftButton.Location = new System.Drawing.Point(304, 64);
            this.TopLeftButton.Name = "TopLeftButton";
            this.TopLeftButton.Size = new System.Drawing.Size(20, 20);
            this.TopLeftButton.TabIndex = 3;
            this.TopLeftButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // TopRightButton
            // 
            this.TopRightButton.Image = ((System.Drawing.Image)(resources.GetObject("TopRightButton.Image")));
            this.TopRightButton.Location = new System.Drawing.Point(352, 64);
            this.TopRightButton.Name = "TopRightButton";
            this.TopRightButton.Size = new System.Drawing.Size(20, 20);
            this.TopRightButton.TabIndex = 5;
            this.TopRightButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // CenterButton
            // 
            this.CenterButton.Image = ((System.Drawing.Image)(resources.GetObject("CenterButton.Image")));
            this.CenterButton.Location = new System.Drawing.Point(328, 87);
            this.CenterButton.Name = "CenterButton";
            this.CenterButton.Size = new System.Drawing.Size(20, 20);
            this.CenterButton.TabIndex = 7;
            this.CenterButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // LegendBorderWidth
            // 
            this.LegendBorderWidth.BackColor = System.Drawing.Color.Transparent;
            this.LegendBorderWidth.Location = new System.Drawing.Point(264, 320);
            this.LegendBorderWidth.Name = "LegendBorderWidth";
            this.LegendBorderWidth.Size = new System.Drawing.Size(40, 23);
            this.LegendBorderWidth.TabIndex = 126;
            this.LegendBorderWidth.Text = "Width";
            this.LegendBorderWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LayoutStyleLabel
            // 
            this.LayoutStyleLabel.Location = new System.Drawing.Point(34, 64);
            this.LayoutStyleLabel.Name = "LayoutStyleLabel";
            this.LayoutStyleLabel.Size = new System.Drawing.Size(40, 21);
            this.LayoutStyleLabel.TabIndex = 127;
            this.LayoutStyleLabel.Text = "Style:";
            this.LayoutStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LegendLayoutLabel
            // 
            this.LegendLayoutLabel.BackColor = System.Drawing.Color.Transparent;
            this.LegendLayoutLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(117)))));
            this.LegendLayoutLabel.Location = new System.Drawing.Point(16, 40);
            this.LegendLayoutLabel.Name = "LegendLayoutLabel";
            this.LegendLayoutLabel.Size = new System.Drawing.Size(80, 16);
            this.LegendLayoutLabel.TabIndex = 129;
            this.LegendLayoutLabel.Text = "Legend Layout";
            // 
            // LayoutAlignment
            // 
            this.LayoutAlignment.Location = new System.Drawing.Point(240, 64);
            this.LayoutAlignment.Name = "LayoutAlignment";
            this.LayoutAlignment.Size = new System.Drawing.Size(64, 20);
            this.LayoutAlignment.TabIndex = 130;
            this.LayoutAlignment.Text = "Alignment:";
            this.LayoutAlignment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DockInAreaCheckBox
            // 
            this.DockInAreaCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.DockInAreaCheckBox.Location = new System.Drawing.Point(80, 96);
            this.DockInAreaCheckBox.Name = "DockInAreaCheckBox";
            this.DockInAreaCheckBox.Size = new System.Drawing.Size(152, 24);
            this.DockInAreaCheckBox.TabIndex = 2;
            this.DockInAreaCheckBox.Text = "Dock in chart area";
            this.DockInAreaCheckBox.UseVisualStyleBackColor = false;
            this.DockInAreaCheckBox.CheckedChanged += new System.EventHandler(this.DockInAreaCheckBox_CheckedChanged);
            // 
            // LegendBorderWidthValueLabel
            // 
            this.LegendBorderWidthValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.LegendBorderWidthValueLabel.Location = new System.Drawing.Point(349, 306);
            this.LegendBorderWidthValueLabel.Name = "LegendBorderWidthValueLabel";
            this.LegendBorderWidthValueLabel.Size = new System.Drawing.Size(56, 16);
            this.LegendBorderWidthValueLabel.TabIndex = 131;
            this.LegendBorderWidthValueLabel.Text = "0";
            this.LegendBorderWidthValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TextColorGradientControl
            // 
            this.TextColorGradientControl.Caption = "";
            this.TextColorGradientControl.CurrentColor = System.Drawing.Color.Green;
            this.TextColorGradientControl.EndColor = System.Drawing.Color.Green;
            this.TextColorGradientControl.Location = new System.Drawing.Point(80, 206);
            this.TextColorGradientControl.Name = "TextColorGradientControl";
            this.TextColorGradientControl.OneColorState = true;
            this.TextColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
            this.TextColorGradientControl.ShowTransparent = true;
            this.TextColorGradientControl.Size = new System.Drawing.Size(144, 21);
            this.TextColorGradientControl.StartColor = System.Drawing.Color.Green;
            this.TextColorGradientControl.TabIndex = 14;
            this.TextColorGradientControl.Load += new System.EventHandler(this.TextColorGradientControl_Load);
            this.TextColorGradientControl.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(this.TextColorGradientControl_GradientColorsUpdatedEvent);
            // 
            // LegendFillGradientControl
            // 
            this.LegendFillGradientControl.Caption = "";
            this.LegendFillGradientControl.CurrentColor = System.Drawing.Color.Red;
            this.LegendFillGradientControl.EndColor = System.Drawing.Color.Green;
            this.LegendFillGradientControl.Location = new System.Drawing.Point(80, 363);
            this.LegendFillGradientControl.Name = "LegendFillGradientControl";
            this.LegendFillGradientControl.OneColorState = false;
            this.LegendFillGradientControl.SelectedColor = System.Drawing.Color.Empty;
            this.LegendFillGradientControl.ShowTransparent = true;
            this.LegendFillGradientControl.Size = new System.Drawing.Size(144, 21);
            this.LegendFillGradientControl.StartColor = System.Drawing.Color.Red;
            this.LegendFillGradientControl.TabIndex = 19;
            this.LegendFillGradientControl.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(this.LegendFillGradientControl_GradientColorsUpdatedEvent);
            // 
            // LegendBorderGradientControl
            // 
            this.LegendBorderGradientControl.Caption = "";
            this.LegendBorderGradientControl.CurrentColor = System.Drawing.Color.Green;
            this.LegendBorderGradientControl.EndColor = System.Drawing.Color.Green;
            this.LegendBorderGradientControl.Location = new System.Drawing.Point(304, 363);
            this.LegendBorderGradientControl.Name = "LegendBorderGradientControl";
            this.LegendBorderGradientControl.OneColorState = true;
            this.LegendBorderGradientControl.SelectedColor = System.Drawing.Color.Empty;
            this.LegendBorderGradientControl.ShowTransparent = false;
            this.LegendBorderGradientControl.Size = new System.Drawing.Size(144, 21);
            this.LegendBorderGradientControl.StartColor = System.Drawing.Color.Green;
            this.LegendBorderGradientControl.TabIndex = 20;
            this.LegendBorderGradientControl.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(this.LegendBorderGradientControl_GradientColorsUpdatedEvent);
            // 
            // separatorLine1
            // 
            this.separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine1.Location = new System.Drawing.Point(103, 47);
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.Size = new System.Drawing.Size(350, 1);
            this.separatorLine1.TabIndex = 105;
            // 
            // AutoFitTextCheckBox
            // 
            this.AutoFitTextCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.AutoFitTextCheckBox.Location = new System.Drawing.Point(304, 172);
            this.AutoFitTextCheckBox.Name = "AutoFitTextCheckBox";
            this.AutoFitTextCheckBox.Size = new System.Drawing.Size(120, 17);
            this.AutoFitTextCheckBox.TabIndex = 13;
            this.AutoFitTextCheckBox.Text = "Auto Fit Text";
            this.AutoFitTextCheckBox.UseVisualStyleBackColor = false;
            this.AutoFitTextCheckBox.CheckedChanged += new System.EventHandler(this.AutoFitTextCheckBox_CheckedChanged);
            // 
            // BorderWidth
            // 
            this.BorderWidth.BackColor = System.Drawing.Color.Transparent;
            this.BorderWidth.Intervals = 500;
            this.BorderWidth.LabelAttachment = this.LegendBorderWidthValueLabel;
            this.BorderWidth.Location = new System.Drawing.Point(267, 320);
            this.BorderWidth.Maximum = 10;
            this.BorderWidth.Name = "BorderWidth";
            this.BorderWidth.Size = new System.Drawing.Size(181, 23);
            this.BorderWidth.Step = 10;
            this.BorderWidth.TabIndex = 18;
            this.BorderWidth.Value = 0;
            this.BorderWidth.ValueChanged += new System.EventHandler(this.BorderWidth_ValueChanged);
            // 
            // separatorLine2
            // 
            this.separatorLine2.Location = new System.Drawing.Point(84, 247);
            this.separatorLine2.Name = "separatorLine2";
            this.separatorLine2.Size = new System.Drawing.Size(145, 1);
            this.separatorLine2.TabIndex = 132;
            // 
            // separatorLine3
            // 
            this.separatorLine3.Location = new System.Drawing.Point(322, 247);
            this.separatorLine3.Name = "separatorLine3";
            this.separatorLine3.Size = new System.Drawing.Size(136, 1);
            this.separatorLine3.TabIndex = 133;
            // 
            // separatorLine4
            // 
            this.separatorLine4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine4.Location = new System.Drawing.Point(84, 136);
            this.separatorLine4.Name = "separatorLine4";
            this.separatorLine4.Size = new System.Drawing.Size(370, 1);
            this.separatorLine4.TabIndex = 134;
            // 
            // LegendEditor
            // 
            this.Controls.Add(this.separatorLine4);
            this.Controls.Add(this.separatorLine3);
            this.Controls.Add(this.separatorLine2);
            this.Controls.Add(this.LegendBorderWidth);
            this.Controls.Add(this.BorderWidth);
            this.Controls.Add(this.AutoFitTextCheckBox);
            this.Controls.Add(this.LegendBorderGradientControl);
            this.Controls.Add(this.LegendFillGradientControl);
            this.Controls.Add(this.TextColorGradientControl);
            this.Controls.Add(this.LegendBorderWidthValueLabel);
            this.Controls.Add(this.DockInAreaCheckBox);
            this.Controls.Add(this.LegendLayoutLabel);
            this.Controls.Add(this.LayoutStyleLabel);
            this.Controls.Add(this.CenterButton);
            this.Controls.Add(this.TopRightButton);
            this.Controls.Add(this.TopLeftButton);
            this.Controls.Add(this.BottomLeftButton);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.BottomRightButton);
            this.Controls.Add(this.LegendLayoutStyleCombo);
            this.Controls.Add(this.LeftButton);
            this.Controls.Add(this.RightButton);
            this.Controls.Add(this.DownButton);
            this.Controls.Add(this.TopButton);
            this.Controls.Add(this.TextFontLabel);
            this.Controls.Add(this.LabelFontButton);
            this.Controls.Add(this.TextColorLabel);
            this.Controls.Add(this.BorderColorLabel);
            this.Controls.Add(this.FillColorLabel);
            this.Controls.Add(this.FillStyleComboBox);
            this.Controls.Add(this.FillStyleLabel);
            this.Controls.Add(this.FillFillComboBox);
            this.Controls.Add(this.FillFillLabel);
            this.Controls.Add(this.BorderStyleComboBox);
            this.Controls.Add(this.BorderStyleLabel);
            this.Controls.Add(this.label51);
            this.Controls.Add(this.label50);
            this.Controls.Add(this.label49);
            this.Controls.Add(this.ShowLegendCheckBox);
            this.Controls.Add(this.LayoutAlignment);
            this.Name = "LegendEditor";
            this.Size = new System.Drawing.Size(472, 400);
            this.Load += new System.EventHandler(this.LegendEditor_Load);
            this.ResumeLayout(false);

		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Replaces only the target chart; controls are not refreshed, so later edits go to the new
		/// chart while the controls still show the previous values.
		/// </summary>
		internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
		{
			oChart=chart;
		}


		/// <summary>
		/// Sets the view according to the chart
		/// </summary>
		/// <param name="chart"></param>
		internal void LoadView(Dundas.Charting.WinControl.Chart chart)
		{
			// While wo is false, the change handlers raised by setting Checked, SelectedIndex or
			// SelectedItem below return at once instead of writing back to the chart.
			wo=false;
			oChart=chart;

			// Every setting comes from the chart's first legend only.
			ShowLegendCheckBox.Checked=chart.Legends[0].Enabled;

			LegendLayoutStyleCombo.Items.Clear();
			// The enum names are listed in value order, so SelectedIndex equals the enum value
			// only if the values run consecutively from zero; the handlers cast the index back on
			// the same assumption.
			LegendLayoutStyleCombo.Items.AddRange(Enum.GetNames(typeof(LegendStyle)));
			LegendLayoutStyleCombo.SelectedIndex=(int)chart.Legends[0].LegendStyle;

            DockInAreaCheckBox.Checked = oChart.Legends[0].DockInsideChartArea;

            TextColorGradientControl.EndColor = chart.Legends[0].FontColor;
            AutoFitTextCheckBox.Checked = chart.Legends[0].AutoFitText;

            // ValueWithNoTimer sets the slider from the legend's width, and the value label is
            // then synced by hand.
            BorderWidth.ValueWithNoTimer = chart.Legends[0].BorderWidth;
			LegendBorderWidthValueLabel.Text = BorderWidth.Value.ToString();

			BorderStyleComboBox.Items.Clear();
			BorderStyleComboBox.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
			// The first dash-style name is replaced by "No Border" so the list keeps one item per
			// enum value and item indexes still match ChartDashStyle values.
			BorderStyleComboBox.Items.RemoveAt(0);
			BorderStyleComboBox.Items.Insert(0,"No Border");
			BorderStyleComboBox.SelectedItem=BorderStyleComboBox.Items[(int)chart.Legends[0].BorderStyle];

            FillStyleComboBox.Items.Clear();
            FillStyleComboBox.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
            FillStyleComboBox.SelectedIndex = (int)chart.Legends[0].BackHatchStyle;

			FillFillComboBox.Items.Clear();
			FillFillComboBox.Items.AddRange(Enum.GetNames(typeof(GradientType)));
			// The same swap shows the first GradientType entry as "Solid" without shifting the
			// indexes of the other gradient types.
			FillFillComboBox.Items.RemoveAt(0);
			FillFillComboBox.Items.Insert(0,"Solid");
            FillFillComboBox.SelectedItem = FillFillComboBox.Items[(int)chart.Legends[0].BackGradientType];

            // Only when both gradient and hatch are at index 0 is the fill a single color; any
            // gradient or hatch needs the two-color picker, fed from BackColor and
            // BackGradientEndColor.
            if (FillFillComboBox.SelectedIndex == 0 && FillStyleComboBox.SelectedIndex == 0)
            {
                LegendFillGradientControl.OneColorState = true;
                LegendFillGradientControl.SelectedColor = oChart.Legends[0].BackColor;

                LegendBorderGradientControl.EndColor = chart.Legends[0].BorderColor;
            }
            else
            {
                LegendFillGradientControl.OneColorState = false;
                LegendFillGradientControl.StartColor = chart.Legends[0].BackColor;
                LegendFillGradientControl.EndColor = chart.Legends[0].BackGradientEndColor;

                LegendBorderGradientControl.EndColor = chart.Legends[0].BorderColor;
            }

			// When the legend is hidden, every control except the Show Legend checkbox is
			// disabled, so it stays the only way to turn the legend back on.
			foreach(Control control in this.Controls)
			{
				if(control!=ShowLegendCheckBox)
					control.Enabled=ShowLegendCheckBox.Checked;
			}

			// Handlers are re-armed only after all controls hold the chart's values.
			wo=true;
		}

		/// <summary>
		/// Does nothing; the controls are refreshed only through LoadView.
		/// </summary>
		internal void UpdateView(Dundas.Charting.WinControl.Chart chart)
		{
		}
		#endregion

		#region Event handlers
		private void LegendEditor_Paint(object sender, PaintEventArgs e)
		{
			// The rectangle uses the control's Location and Size and is filled with a vertical
			// gradient between the two panel colors.
			Rectangle bkgRect=new Rectangle(this.Location,this.Size);
			LinearGradientBrush bkgBrush=new LinearGradientBrush(bkgRect,CColors.XPPanelLightColor,CColors.XPPanelDarkColor,270.0f);
			bkgBrush.SetSigmaBellShape(0.0f);
			e.Graphics.FillRectangle(bkgBrush,bkgRect);
			// The brush is created on each paint and disposed right away.
			bkgBrush.Dispose();
		}

        private void ShowLegendCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!wo)
            {
                return;
            }
            // The flag is cleared while controls are toggled, so handlers reached during the
            // toggle do not push changes to the chart.
            wo = false;
            foreach (Control control in this.Controls)
            {
                if (control != ShowLegendCheckBox)
                {
                    control.Enabled = ShowLegendCheckBox.Checked;
                }
            }
            TextColorGradientControl.Enabled = ShowLegendCheckBox.Checked;
            LegendFillGradientControl.Enabled = ShowLegendCheckBox.Checked;
            LegendBorderGradientControl.Enabled = ShowLegendCheckBox.Checked;
            // The legend's visibility is written only after the controls have been enabled or
            // disabled to match.
            oChart.Legends[0].Enabled = ShowLegendCheckBox.Checked;
            (ParentForm as ChartPreferences).UpdateChart();
            wo = true;

        }

        /// <summary>
        /// Shared by all nine grid buttons, this handler maps the sender to a docking edge and an
        /// alignment along that edge. For example, TopRightButton docks right with Near alignment,
        /// and BottomLeftButton docks left with Far. CenterButton gets the same Top and Center
        /// setting as TopButton. An unknown sender changes nothing, but the chart is still redrawn.
        /// </summary>
        private void LeftButton_Click(object sender, System.EventArgs e)
        {
            if (!wo)
            {
                return;
            }
            if (sender == TopButton)
            {
                oChart.Legends[0].Docking = LegendDocking.Top;
                oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Center;
            }
            else
            {
                if (sender == TopRightButton)
                {
                    oChart.Legends[0].Docking = LegendDocking.Right;
                    oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Near;
                }
                else
                {
                    if (sender == RightButton)
                    {
                        oChart.Legends[0].Docking = LegendDocking.Right;
                        oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Center;
                    }
                    else
                    {
                        if (sender == BottomRightButton)
                        {
                            oChart.Legends[0].Docking = LegendDocking.Right;
                            oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Far;
                        }
                        else
                        {
                            if (sender == DownButton)
                            {
                                oChart.Legends[0].Docking = LegendDocking.Bottom;
                                oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Center;
                            }
                            else
                            {
                                if (sender == BottomLeftButton)
                                {
                                    oChart.Legends[0].Docking = LegendDocking.Left;
                                    oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Far;
                                }
                                else
                                {
                                    if (sender == LeftButton)
                                    {
                                        oChart.Legends[0].Docking = LegendDocking.Left;
                                        oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Center;
                                    }
                                    else
                                    {
                                        if (sender == TopLeftButton)
                                        {
                                            oChart.Legends[0].Docking = LegendDocking.Left;
                                            oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Near;
                                        }
                                        else
                                        {
                                            if (sender == CenterButton)
                                            {
                                                oChart.Legends[0].Docking = LegendDocking.Top;
                                                oChart.Legends[0].Alignment = System.Drawing.StringAlignment.Center;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            (ParentForm as ChartPreferences).UpdateChart();
        }

        /// <summary>
        /// The dialog opens with the legend's current font. It does not check wo, because it only
        /// runs on a user click.
        /// </summary>
        private void LabelFontButton_Click(object sender, System.EventArgs e)
        {
            FontDialog dialog = new FontDialog();

            dialog.Font = oChart.Legends[0].Font;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                bool update = true;

                // A size change conflicts with auto-fit, so the user is asked whether to turn
                // auto-fit off; a choice already stored under the "ChangeAutofitPropert" key skips
                // the prompt.
                if (oChart.Legends[0].Font.Size != dialog.Font.Size && AutoFitTextCheckBox.Checked)
                {
                    string Message = "Changing the font size will cancel the labels autofit property";
                    string CheckBoxText = "Remove autofit property?";
                    MessageCheckBox dontShowAgainForm = new MessageCheckBox("ChangeAutofitPropert", Message, CheckBoxText);
                    if (dontShowAgainForm.AlreadyCheckedInRepository() || dontShowAgainForm.ShowDialog() == DialogResult.OK)
                    {
                        // Unchecking raises AutoFitTextCheckBox_CheckedChanged, which clears
                        // auto-fit on both the legend and the chart document.
                        AutoFitTextCheckBox.Checked = false;
                        update = true;
                    }
                    else
                    {
                        update = false;
                    }
                    dontShowAgainForm.Dispose();
                }

                if (update)
                {
                    oChart.Legends[0].Font = dialog.Font;
                }
                else
                {
                    // When the user keeps auto-fit, the chosen face and style are applied at the
                    // old size. For example, 8pt Arial with a new choice of 12pt Tahoma Bold gives
                    // 8pt Tahoma Bold.
                    Font newFont = new System.Drawing.Font(dialog.Font.Name, oChart.Legends[0].Font.Size, dialog.Font.Style);
                    oChart.Legends[0].Font = newFont;
                }
                (ParentForm as ChartPreferences).UpdateChart();
            }

            // The dialog is disposed whether the user accepts or cancels.
            dialog.Dispose();
        }

        private void LegendLayoutStyleCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!wo)
            {
                return;
            }
            // The index is cast back to LegendStyle using the order LoadView built from
            // Enum.GetNames.
            oChart.Legends[0].LegendStyle = (LegendStyle)LegendLayoutStyleCombo.SelectedIndex;
            (ParentForm as ChartPreferences).UpdateChart();        
        }

        private void TextColorGradientControl_GradientColorsUpdatedEvent(System.Drawing.Color selectedColor)
        {
            if (!wo)
            {
                return;
            }
            // The picker's selected color becomes the legend text color.
            oChart.Legends[0].FontColor = selectedColor;
            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void AutoFitTextCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!wo)
            {
                return;
            }
            // Auto-fit is stored in two places: on the legend and on the ChartView's ChartDoc,
            // which this cast expects oChart to be.
            oChart.Legends[0].AutoFitText = AutoFitTextCheckBox.Checked;

            (oChart as ChartView).ChartDoc.AutoFitText = AutoFitTextCheckBox.Checked;
            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void FillFillComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!wo) return;
            // The flag is cleared so that setting FillStyleComboBox.Text below, which changes its
            // selection, does not run the hatch handler and undo this choice.
            wo = false;
            oChart.Legends[0].BackGradientType = (GradientType)FillFillComboBox.SelectedIndex;

            // Gradient and hatch are exclusive, so picking any gradient resets the hatch to None
            // and shows the two-color picker.
            if (oChart.Legends[0].BackGradientType != GradientType.None)
            {
                oChart.Legends[0].BackHatchStyle = ChartHatchStyle.None;
                FillStyleComboBox.Text = "None";
                LegendFillGradientControl.OneColorState = false;
                LegendFillGradientControl.StartColor = oChart.Legends[0].BackColor;
                LegendFillGradientControl.EndColor = oChart.Legends[0].BackGradientEndColor;
            }
            else if (oChart.Legends[0].BackHatchStyle == ChartHatchStyle.None)
            {
                // With no gradient and no hatch, the fill is a single color.
                LegendFillGradientControl.OneColorState = true;
            }
            else
            {
                LegendFillGradientControl.OneColorState = false;
                LegendFillGradientControl.StartColor = oChart.Legends[0].BackColor;
                LegendFillGradientControl.EndColor = oChart.Legends[0].BackGradientEndColor;
            }
            (ParentForm as ChartPreferences).UpdateChart();
            wo = true;    
        }

        private void FillStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!wo) return;
            wo = false;
            // This mirrors the gradient handler: any hatch forces the gradient type back to None,
            // shown as "Solid", while the flag keeps the gradient handler from reacting.
            oChart.Legends[0].BackHatchStyle = (ChartHatchStyle)FillStyleComboBox.SelectedIndex;

            if (oChart.Legends[0].BackHatchStyle != ChartHatchStyle.None)
            {
                oChart.Legends[0].BackGradientType = GradientType.None;
                FillFillComboBox.Text = "Solid";
                LegendFillGradientControl.OneColorState = false;
                LegendFillGradientControl.StartColor = oChart.Legends[0].BackColor;
                LegendFillGradientControl.EndColor = oChart.Legends[0].BackGradientEndColor;
            }
            else if (oChart.Legends[0].BackGradientType == GradientType.None)
            {
                // No hatch and no gradient leaves a plain single-color fill.
                LegendFillGradientControl.OneColorState = true;
            }
            else
            {
                LegendFillGradientControl.OneColorState = false;
                LegendFillGradientControl.StartColor = oChart.Legends[0].BackColor;
                LegendFillGradientControl.EndColor = oChart.Legends[0].BackGradientEndColor;
            }
            (ParentForm as ChartPreferences).UpdateChart();
            wo = true;
        }

        private void LegendFillGradientControl_GradientColorsUpdatedEvent(System.Drawing.Color selectedColor)
        {
            if(!wo)
            {
                return;
            }

            // In one-color mode the event's color is used. In two-color mode the start and end
            // colors are read from the picker itself and the argument is ignored.
            if(LegendFillGradientControl.OneColorState)
            {
                oChart.Legends[0].BackColor = selectedColor;   
            }
            else
            {
                oChart.Legends[0].BackColor = LegendFillGradientControl.StartColor;
                oChart.Legends[0].BackGradientEndColor= LegendFillGradientControl.EndColor;
            }

            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void BorderStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(!wo)
            {return;}
            // Index 0, shown as "No Border", casts to the first ChartDashStyle value, because
            // LoadView kept the indexes aligned.
            oChart.Legends[0].BorderStyle = (ChartDashStyle)BorderStyleComboBox.SelectedIndex;

            // Width and color controls are enabled only for a real border style, that is, any
            // index above 0.
            BorderWidth.Enabled = (LegendBorderWidth.Enabled 
                = LegendBorderWidthValueLabel.Enabled 
                = BorderStyleComboBox.SelectedIndex>0);

            LegendBorderGradientControl.Enabled= BorderColorLabel.Enabled
                = BorderStyleComboBox.SelectedIndex>0;

            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void BorderWidth_ValueChanged(object sender, System.EventArgs e)
        {
            // Also returns while no chart has been assigned yet.
            if(!wo || oChart==null)
            {return;}
            // The slider value is copied to the legend and echoed in the value label.
            oChart.Legends[0].BorderWidth=BorderWidth.Value;
            LegendBorderWidthValueLabel.Text=BorderWidth.Value.ToString();

            (ParentForm as ChartPreferences).UpdateChart();
        }

        private void LegendBorderGradientControl_GradientColorsUpdatedEvent(System.Drawing.Color selectedColor)
        {
            if(!wo)
            {
                return;
            }
            // The border picker is single-color, so the event's color is used directly.
            oChart.Legends[0].BorderColor=selectedColor;

            (ParentForm as ChartPreferences).UpdateChart();
        }
        #endregion

        private void DockInAreaCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!wo)
            {
                return;
            }
            // The legend is first bound to the chart area named "Default", then the inside-area
            // flag is applied to that binding.
            if (!(oChart.Legends[0].DockToChartArea.Equals(oChart.ChartAreas["Default"].Name)))
            {
                oChart.Legends[0].DockToChartArea = oChart.ChartAreas["Default"].Name;
            }
            oChart.Legends[0].DockInsideChartArea = DockInAreaCheckBox.Checked;
            (ParentForm as ChartPreferences).UpdateChart();

            // With more than one chart area, the auto-fit handler runs again to push the current
            // auto-fit state into both the legend and the chart document after the docking change.
            if (oChart.ChartAreas.Count > 1)
            {
                AutoFitTextCheckBox_CheckedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Takes no color argument; the designer wires the Color overload above to the picker's
        /// event.
        /// </summary>
        private void TextColorGradientControl_GradientColorsUpdatedEvent()
        {
        }

        private void TextColorGradientControl_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Hooked to Load by InitializeComponent but empty; the controls are filled only when
        /// LoadView is called.
        /// </summary>
        private void LegendEditor_Load(object sender, System.EventArgs e)
        {
        }
	}
}
