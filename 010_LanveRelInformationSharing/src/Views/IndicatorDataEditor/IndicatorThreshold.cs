/*
 * Edits the threshold settings of an indicator: the value boundaries (automatic or manual start,
 * end and multiplier) and a list of coloured ranges shown in a custom tree. SetDocument loads
 * everything from an IndicatorDocument with event handling suppressed. The public and internal
 * properties expose the edited state back to the caller. The shared oEnableEvents flag lets code
 * write into controls without their change handlers reacting. Preset schemes split the boundaries
 * into equal ranges through UpdateAllRanges, while the Custom scheme leaves range bounds as
 * edited. Edits call EnableApplyButton on the IndicatorMainControl found three parents up, so the
 * control only works when nested at that depth.
 */
using System;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Globalization;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.Visualization.Widgets.Indicators.Other;
using LanveRel.Visualization.Widgets;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
	/// <summary>
	/// Summary description for IndicatorThrashold.
	/// </summary>
	public class IndicatorThreshold : System.Windows.Forms.UserControl {
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.Label RangesLabel;
		/// <summary>
		/// Built in the constructor rather than in InitializeComponent; the Tag of each node holds
		/// the RangeItem it shows.
		/// </summary>
		private CustomTree oRanges;
		private Label endRangeLabel;
		private Label startRangeLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Node whose bounds and colours the detail editors show, or null when none is selected;
		/// the colour and validation handlers read its Tag without a null check.
		/// </summary>
		private CustomTreeNode oSelectedNode = null;
		/// <summary>
		/// Counter used for node keys, incremented for each added node and not reset by clearing
		/// the tree, so keys stay distinct.
		/// </summary>
		private int oRangeNumber = 1;
		/// <summary>
		/// Cleared around programmatic writes to controls so that handlers which test it return at
		/// once instead of treating the write as a user edit.
		/// </summary>
		private bool oEnableEvents = true;
		private IndicatorDocument oDoc = null;
		/// <summary>
		/// Colours for new ranges by position: ranges 0 to 4 take the first five entries, and any
		/// range at position 5 or beyond takes the last one.
		/// </summary>
		private System.Drawing.Color[] oRangeDefaultColors = new Color[6] 
															  {
																  Color.FromArgb(45,149,234),
																  Color.FromArgb(81,178,109),
																  Color.FromArgb(219,220,0),
																  Color.FromArgb(255,183,102),
																  Color.FromArgb(255,120,125),
																  Color.Black};
		private CheckBox GradientColorCheckbox;
		/// <summary>
		/// Boundaries that UpdateAllRanges divides among the ranges; the public MinValue and
		/// MaxValue properties wrap these fields.
		/// </summary>
		private float oMaxValue = 0f;
		private float oMinValue = 0f;

		private bool oHasMeasure = false;
		private GradientColorPicker gradientColorPicker1;
		private TextBox oEndRangeNumericEditor;
		private TextBox oStartRangeNumericEditor;
		private ComboBox RangesScheme;
		private Label NotSetMeasueLabel;
		private System.Windows.Forms.ComboBox EndNumericUpDown;
		private System.Windows.Forms.ComboBox StartNumericUpDown;
		private System.Windows.Forms.ComboBox ValueMultipierComboBox;
		private System.Windows.Forms.Label ValueMultipierLabel;
		private System.Windows.Forms.Label EndLabel;
		private System.Windows.Forms.Label StartLabel;
		private RadioButton ManualBoundariesRadioButton;
		private RadioButton AutoBoundariesRadioButton;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.LabelX RangeDetailsLabel;
		private SeparatorLine separatorLine4;
		private SeparatorLine separatorLine1;
		private DevComponents.DotNetBar.LabelX labelX3;
		private SeparatorLine separatorLine2;
		private Label ColorLabel;
		/// <summary>
		/// When true, adding a range or changing boundaries reapplies the equal split; each preset
		/// scheme sets it to true.
		/// </summary>
		private bool oAutoEnabled = true;

		/// <summary>
		/// Creates the designer controls, adds the range tree by hand in the gap between the Add
		/// button and the Range Details label, fills the multiplier list and starts with range
		/// details disabled.
		/// </summary>
		public IndicatorThreshold()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Control size adjust
			SizeChanged+=new EventHandler(this.IndicatorThrashold_SizeChanged);

			oRanges = new CustomTree();
			// With the designer layout the height is 289 - (164 + 22) - 16 = 87 pixels, placed at
			// y = 169 + 17 + 8 = 194, so the tree ends above the Range Details label.
			oRanges.Size = new System.Drawing.Size(RangesScheme.Width,RangeDetailsLabel.Top - AddButton.Bottom - 16);
			oRanges.Location = new System.Drawing.Point(RangesScheme.Location.X,RangesLabel.Bottom+8);
			this.oRanges.AllowDragOut = false;
			this.oRanges.AllowDrop = false;
			this.oRanges.BorderColor = CColors.XPPanelBorderColor;
			this.oRanges.MouseUpOnNode += new CustomTreeNodeMouseHandler(oRanges_MouseUpOnNode);
			this.oRanges.MouseUp+=new MouseEventHandler(this.oRanges_MouseUp); 
			this.oRanges.MouseMove+=new MouseEventHandler(this.oRanges_MouseMove);
			this.Controls.Add(this.oRanges);
			this.oRanges.TabStop = true;
			this.oRanges.TabIndex = 3;

            // Range bounds typed into these boxes are committed only when focus leaves them,
            // because the KeyUp handlers do nothing.
            oEndRangeNumericEditor.LostFocus += new EventHandler(oEndRangeNumericEditor_LostFocus);
            oStartRangeNumericEditor.LostFocus += new EventHandler(oStartRangeNumericEditor_LostFocus);

			// The list holds "None [1]" with value 1, then the powers of ten from 0.001 to 1000000
			// with captions from Common.GetMultiplierReperesentation, so the value 1 appears
			// twice.
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem("None [1]",1));
			
			float f = 0.001f;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));
			
			f = 0.01f;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));
			
			f = 0.1f;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 1;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 10;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 100;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 1000;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 10000;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 100000;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			f = 1000000;
			ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(f),f));

			// The picker stays disabled until a range is selected; one-colour state is the inverse
			// of the gradient checkbox.
			gradientColorPicker1.Enabled = false;
			gradientColorPicker1.OneColorState = !this.GradientColorCheckbox.Checked;

			VisualStylesPainter.SetVisualStyleSupport(this.AddButton,true);
			VisualStylesPainter.SetVisualStyleSupport(this.RemoveButton,true);
			VisualStylesPainter.SetVisualStyleSupport(this.oEndRangeNumericEditor,true);
			VisualStylesPainter.SetVisualStyleSupport(this.oStartRangeNumericEditor,true);
			VisualStylesPainter.SetVisualStyleSupport(this.startRangeLabel,true);
			VisualStylesPainter.SetVisualStyleSupport(this.endRangeLabel,true);
			VisualStylesPainter.SetVisualStyleSupport(this.RangesLabel,true);
            
            RemoveButton.Enabled = false;
            this.EnableRangeDetails(false);
            this.GradientColorCheckbox.Checked = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
            this.AddButton = new System.Windows.Forms.Button();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.RangesLabel = new System.Windows.Forms.Label();
            this.oStartRangeNumericEditor = new System.Windows.Forms.TextBox();
            this.oEndRangeNumericEditor = new System.Windows.Forms.TextBox();
            this.gradientColorPicker1 = new LanveRel.Visualization.CustomControls.GradientColorPicker();
            this.GradientColorCheckbox = new System.Windows.Forms.CheckBox();
            this.endRangeLabel = new System.Windows.Forms.Label();
            this.startRangeLabel = new System.Windows.Forms.Label();
            this.RangesScheme = new System.Windows.Forms.ComboBox();
            this.NotSetMeasueLabel = new System.Windows.Forms.Label();
            this.EndNumericUpDown = new System.Windows.Forms.ComboBox();
            this.StartNumericUpDown = new System.Windows.Forms.ComboBox();
            this.ValueMultipierComboBox = new System.Windows.Forms.ComboBox();
            this.ValueMultipierLabel = new System.Windows.Forms.Label();
            this.EndLabel = new System.Windows.Forms.Label();
            this.StartLabel = new System.Windows.Forms.Label();
            this.ManualBoundariesRadioButton = new System.Windows.Forms.RadioButton();
            this.AutoBoundariesRadioButton = new System.Windows.Forms.RadioButton();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.RangeDetailsLabel = new DevComponents.DotNetBar.LabelX();
            this.separatorLine4 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.separatorLine2 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.ColorLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // AddButton
            // 
            this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddButton.Location = new System.Drawing.Point(176, 164);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(78, 22);
            this.AddButton.TabIndex = 1;
            this.AddButton.Text = "Add";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveButton.Location = new System.Drawing.Point(264, 164);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(78, 22);
            this.RemoveButton.TabIndex = 2;
            this.RemoveButton.Text = "Remove";
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // RangesLabel
            // 
            this.RangesLabel.BackColor = System.Drawing.Color.Transparent;
            this.RangesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.RangesLabel.Location = new System.Drawing.Point(19, 169);
            this.RangesLabel.Name = "RangesLabel";
            this.RangesLabel.Size = new System.Drawing.Size(144, 17);
            this.RangesLabel.TabIndex = 136;
            this.RangesLabel.Text = "Manage Threshold Ranges:";
            // 
            // oStartRangeNumericEditor
            // 
            this.oStartRangeNumericEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.oStartRangeNumericEditor.Location = new System.Drawing.Point(59, 312);
            this.oStartRangeNumericEditor.Name = "oStartRangeNumericEditor";
            this.oStartRangeNumericEditor.Size = new System.Drawing.Size(96, 20);
            this.oStartRangeNumericEditor.TabIndex = 4;
            this.oStartRangeNumericEditor.Text = "0";
            this.oStartRangeNumericEditor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.oStartRangeNumericEditor_KeyUp);
            // 
            // oEndRangeNumericEditor
            // 
            this.oEndRangeNumericEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oEndRangeNumericEditor.Location = new System.Drawing.Point(249, 313);
            this.oEndRangeNumericEditor.Name = "oEndRangeNumericEditor";
            this.oEndRangeNumericEditor.Size = new System.Drawing.Size(96, 20);
            this.oEndRangeNumericEditor.TabIndex = 5;
            this.oEndRangeNumericEditor.Text = "0";
            this.oEndRangeNumericEditor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.oEndRangeNumericEditor_KeyUp);
            // 
            // gradientColorPicker1
            // 
            this.gradientColorPicker1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientColorPicker1.Caption = "";
            this.gradientColorPicker1.CurrentColor = System.Drawing.Color.Empty;
            this.gradientColorPicker1.EndColor = System.Drawing.Color.Green;
            this.gradientColorPicker1.Location = new System.Drawing.Point(217, 339);
            this.gradientColorPicker1.Name = "gradientColorPicker1";
            this.gradientColorPicker1.OneColorState = false;
            this.gradientColorPicker1.SelectedColor = System.Drawing.Color.Empty;
            this.gradientColorPicker1.ShowTransparent = false;
            this.gradientColorPicker1.Size = new System.Drawing.Size(128, 21);
            this.gradientColorPicker1.StartColor = System.Drawing.Color.Empty;
            this.gradientColorPicker1.TabIndex = 7;
            this.gradientColorPicker1.SelectedColorChangedEvent += new LanveRel.Visualization.CustomControls.GradientColorPicker.SelectedColorChanged(this.gradientColorPicker1_SelectedColorChangedEvent);
            // 
            // GradientColorCheckbox
            // 
            this.GradientColorCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GradientColorCheckbox.BackColor = System.Drawing.Color.Transparent;
            this.GradientColorCheckbox.Location = new System.Drawing.Point(28, 340);
            this.GradientColorCheckbox.Name = "GradientColorCheckbox";
            this.GradientColorCheckbox.Size = new System.Drawing.Size(104, 24);
            this.GradientColorCheckbox.TabIndex = 6;
            this.GradientColorCheckbox.Text = "Gradient Color:";
            this.GradientColorCheckbox.UseVisualStyleBackColor = false;
            this.GradientColorCheckbox.CheckedChanged += new System.EventHandler(this.GradientColorCheckbox_CheckedChanged);
            // 
            // endRangeLabel
            // 
            this.endRangeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.endRangeLabel.BackColor = System.Drawing.Color.Transparent;
            this.endRangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.endRangeLabel.Location = new System.Drawing.Point(217, 315);
            this.endRangeLabel.Name = "endRangeLabel";
            this.endRangeLabel.Size = new System.Drawing.Size(30, 17);
            this.endRangeLabel.TabIndex = 131;
            this.endRangeLabel.Text = "End:";
            this.endRangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // startRangeLabel
            // 
            this.startRangeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startRangeLabel.BackColor = System.Drawing.Color.Transparent;
            this.startRangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.startRangeLabel.Location = new System.Drawing.Point(25, 314);
            this.startRangeLabel.Name = "startRangeLabel";
            this.startRangeLabel.Size = new System.Drawing.Size(32, 17);
            this.startRangeLabel.TabIndex = 130;
            this.startRangeLabel.Text = "Start:";
            this.startRangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RangesScheme
            // 
            this.RangesScheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RangesScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RangesScheme.Items.AddRange(new object[] {
            "None",
            "Custom",
            "Two Ranges",
            "Three Ranges",
            "Four Ranges",
            "Five Ranges"});
            this.RangesScheme.Location = new System.Drawing.Point(19, 138);
            this.RangesScheme.Name = "RangesScheme";
            this.RangesScheme.Size = new System.Drawing.Size(321, 21);
            this.RangesScheme.TabIndex = 0;
            this.RangesScheme.SelectedIndexChanged += new System.EventHandler(this.RangesScheme_SelectedIndexChanged);
            // 
            // NotSetMeasueLabel
            // 
            this.NotSetMeasueLabel.BackColor = System.Drawing.Color.Gainsboro;
            this.NotSetMeasueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.NotSetMeasueLabel.ForeColor = System.Drawing.Color.Red;
            this.NotSetMeasueLabel.Location = new System.Drawing.Point(23, 142);
            this.NotSetMeasueLabel.Name = "NotSetMeasueLabel";
            this.NotSetMeasueLabel.Size = new System.Drawing.Size(194, 14);
            this.NotSetMeasueLabel.TabIndex = 142;
            this.NotSetMeasueLabel.Text = "* Disabled while Measure is not set.";
            // 
            // EndNumericUpDown
            // 
            this.EndNumericUpDown.Enabled = false;
            this.EndNumericUpDown.Items.AddRange(new object[] {
            "0",
            "10",
            "100",
            "1000",
            "10000",
            "100000",
            "1000000"});
            this.EndNumericUpDown.Location = new System.Drawing.Point(244, 71);
            this.EndNumericUpDown.Name = "EndNumericUpDown";
            this.EndNumericUpDown.Size = new System.Drawing.Size(96, 21);
            this.EndNumericUpDown.TabIndex = 6;
            this.EndNumericUpDown.TextChanged += new System.EventHandler(this.EndNumericUpDown_ValueChanged);
            // 
            // StartNumericUpDown
            // 
            this.StartNumericUpDown.Enabled = false;
            this.StartNumericUpDown.Items.AddRange(new object[] {
            "0",
            "10",
            "100",
            "1000",
            "10000",
            "100000",
            "1000000"});
            this.StartNumericUpDown.Location = new System.Drawing.Point(101, 70);
            this.StartNumericUpDown.Name = "StartNumericUpDown";
            this.StartNumericUpDown.Size = new System.Drawing.Size(96, 21);
            this.StartNumericUpDown.TabIndex = 5;
            this.StartNumericUpDown.TextChanged += new System.EventHandler(this.StartNumericUpDown_ValueChanged);
            // 
            // ValueMultipierComboBox
            // 
            this.ValueMultipierComboBox.Enabled = false;
            this.ValueMultipierComboBox.Location = new System.Drawing.Point(244, 96);
            this.ValueMultipierComboBox.Name = "ValueMultipierComboBox";
            this.ValueMultipierComboBox.Size = new System.Drawing.Size(96, 21);
            this.ValueMultipierComboBox.TabIndex = 7;
            this.ValueMultipierComboBox.Text = "1";
            this.ValueMultipierComboBox.SelectedIndexChanged += new System.EventHandler(this.ValueMultipierComboBox_SelectedIndexChanged);
            this.ValueMultipierComboBox.TextChanged += new System.EventHandler(this.ValueMultipierComboBox_TextChanged);
            // 
            // ValueMultipierLabel
            // 
            this.ValueMultipierLabel.BackColor = System.Drawing.Color.Transparent;
            this.ValueMultipierLabel.Enabled = false;
            this.ValueMultipierLabel.Location = new System.Drawing.Point(156, 99);
            this.ValueMultipierLabel.Name = "ValueMultipierLabel";
            this.ValueMultipierLabel.Size = new System.Drawing.Size(88, 16);
            this.ValueMultipierLabel.TabIndex = 131;
            this.ValueMultipierLabel.Text = "Value Multiplier:";
            this.ValueMultipierLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EndLabel
            // 
            this.EndLabel.BackColor = System.Drawing.Color.Transparent;
            this.EndLabel.Location = new System.Drawing.Point(203, 74);
            this.EndLabel.Name = "EndLabel";
            this.EndLabel.Size = new System.Drawing.Size(41, 16);
            this.EndLabel.TabIndex = 3;
            this.EndLabel.Text = "End:";
            this.EndLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartLabel
            // 
            this.StartLabel.BackColor = System.Drawing.Color.Transparent;
            this.StartLabel.Enabled = false;
            this.StartLabel.Location = new System.Drawing.Point(58, 73);
            this.StartLabel.Name = "StartLabel";
            this.StartLabel.Size = new System.Drawing.Size(40, 16);
            this.StartLabel.TabIndex = 2;
            this.StartLabel.Text = "Start:";
            this.StartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ManualBoundariesRadioButton
            // 
            this.ManualBoundariesRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.ManualBoundariesRadioButton.Location = new System.Drawing.Point(19, 48);
            this.ManualBoundariesRadioButton.Name = "ManualBoundariesRadioButton";
            this.ManualBoundariesRadioButton.Size = new System.Drawing.Size(136, 24);
            this.ManualBoundariesRadioButton.TabIndex = 4;
            this.ManualBoundariesRadioButton.TabStop = true;
            this.ManualBoundariesRadioButton.Text = "Manual boundaries:";
            this.ManualBoundariesRadioButton.UseVisualStyleBackColor = false;
            this.ManualBoundariesRadioButton.CheckedChanged += new System.EventHandler(this.ManualBoundariesRadioButton_CheckedChanged);
            // 
            // AutoBoundariesRadioButton
            // 
            this.AutoBoundariesRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.AutoBoundariesRadioButton.Checked = true;
            this.AutoBoundariesRadioButton.Location = new System.Drawing.Point(19, 24);
            this.AutoBoundariesRadioButton.Name = "AutoBoundariesRadioButton";
            this.AutoBoundariesRadioButton.Size = new System.Drawing.Size(304, 24);
            this.AutoBoundariesRadioButton.TabIndex = 3;
            this.AutoBoundariesRadioButton.TabStop = true;
            this.AutoBoundariesRadioButton.Text = "Automatic boundaries with respect to the current value.";
            this.AutoBoundariesRadioButton.UseVisualStyleBackColor = false;
            this.AutoBoundariesRadioButton.CheckedChanged += new System.EventHandler(this.AutoBoundariesRadioButton_CheckedChanged);
            // 
            // labelX1
            // 
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.Location = new System.Drawing.Point(8, 4);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(139, 23);
            this.labelX1.TabIndex = 143;
            this.labelX1.Text = "Indicator Value Boundaries";
            // 
            // RangeDetailsLabel
            // 
            this.RangeDetailsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RangeDetailsLabel.BackColor = System.Drawing.Color.Transparent;
            this.RangeDetailsLabel.Location = new System.Drawing.Point(8, 289);
            this.RangeDetailsLabel.Name = "RangeDetailsLabel";
            this.RangeDetailsLabel.Size = new System.Drawing.Size(139, 17);
            this.RangeDetailsLabel.TabIndex = 144;
            this.RangeDetailsLabel.Text = "Range Details";
            // 
            // separatorLine4
            // 
            this.separatorLine4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine4.Location = new System.Drawing.Point(153, 17);
            this.separatorLine4.Name = "separatorLine4";
            this.separatorLine4.Size = new System.Drawing.Size(190, 1);
            this.separatorLine4.TabIndex = 145;
            // 
            // separatorLine1
            // 
            this.separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine1.Location = new System.Drawing.Point(103, 298);
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.Size = new System.Drawing.Size(240, 1);
            this.separatorLine1.TabIndex = 146;
            // 
            // labelX3
            // 
            this.labelX3.BackColor = System.Drawing.Color.Transparent;
            this.labelX3.Location = new System.Drawing.Point(8, 116);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(139, 19);
            this.labelX3.TabIndex = 147;
            this.labelX3.Text = "Threshold coloring scheme";
            // 
            // separatorLine2
            // 
            this.separatorLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine2.Location = new System.Drawing.Point(158, 127);
            this.separatorLine2.Name = "separatorLine2";
            this.separatorLine2.Size = new System.Drawing.Size(185, 1);
            this.separatorLine2.TabIndex = 148;
            // 
            // ColorLabel
            // 
            this.ColorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ColorLabel.BackColor = System.Drawing.Color.Transparent;
            this.ColorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ColorLabel.Location = new System.Drawing.Point(172, 343);
            this.ColorLabel.Name = "ColorLabel";
            this.ColorLabel.Size = new System.Drawing.Size(44, 17);
            this.ColorLabel.TabIndex = 149;
            this.ColorLabel.Text = "Color:";
            this.ColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // IndicatorThreshold
            // 
            this.Controls.Add(this.ColorLabel);
            this.Controls.Add(this.separatorLine2);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.separatorLine4);
            this.Controls.Add(this.oStartRangeNumericEditor);
            this.Controls.Add(this.oEndRangeNumericEditor);
            this.Controls.Add(this.RangeDetailsLabel);
            this.Controls.Add(this.gradientColorPicker1);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.GradientColorCheckbox);
            this.Controls.Add(this.ValueMultipierComboBox);
            this.Controls.Add(this.endRangeLabel);
            this.Controls.Add(this.EndNumericUpDown);
            this.Controls.Add(this.startRangeLabel);
            this.Controls.Add(this.ValueMultipierLabel);
            this.Controls.Add(this.StartNumericUpDown);
            this.Controls.Add(this.NotSetMeasueLabel);
            this.Controls.Add(this.EndLabel);
            this.Controls.Add(this.RangesScheme);
            this.Controls.Add(this.StartLabel);
            this.Controls.Add(this.RangesLabel);
            this.Controls.Add(this.ManualBoundariesRadioButton);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.AutoBoundariesRadioButton);
            this.Controls.Add(this.RemoveButton);
            this.Name = "IndicatorThreshold";
            this.Size = new System.Drawing.Size(352, 370);
            this.Load += new System.EventHandler(this.IndicatorThreshold_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IndicatorThrashold_Paint);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.oStartRangeNumericEditor_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		/// <summary>
		/// Unchecking needs no work here because the manual radio handler enables the manual
		/// editors.
		/// </summary>
		private void AutoBoundariesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{	
			if(AutoBoundariesRadioButton.Checked)
				UpdateAutomaticValues();
		}

		private void ManualBoundariesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableManualBoundaries(ManualBoundariesRadioButton.Checked);
		}

		/// <summary>
		/// Hit-tests the hovered range's colour area to switch between the hand cursor and the
		/// default, and marks the range for hover drawing.
		/// </summary>
		private void oRanges_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point pt = oRanges.PointToClient(Control.MousePosition);

			CustomTreeNode node = oRanges.CurrentNodeUnderCursor;
			if(node!=null)
			{
				// TranslationY of the range is passed as the vertical offset of its picture inside
				// the tree.
				if(((RangeItem)node.Tag).ColorAreaHitTest(pt,(int)(((RangeItem)node.Tag).TranslationY)))
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Hand;
					((RangeItem)node.Tag).HoverColorAppearance = true;
				}
				else
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					((RangeItem)node.Tag).HoverColorAppearance=false;
				}
			}
			// Repaints on every move so the hover look follows the cursor.
			oRanges.Invalidate();
		}

		/// <summary>
		/// None clears and disables the ranges, Custom keeps the current ones, and each preset
		/// clears the tree and adds that many ranges. Because oAutoEnabled is true and the text is
		/// not Custom, each AddNewRangeItem redistributes, so the result is equal slices:
		/// boundaries 0 and 100 with Three Ranges give [0 , 33.33], [33.33 , 66.66], [66.66 , 100].
		/// </summary>
		private void RangesScheme_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Programmatic changes to the scheme, such as the one in RemoveButton_Click, are
			// ignored.
			if(!oEnableEvents)
				return;

			if(RangesScheme.Text.Equals("None")) {
				EnableRanges(false);
				oRanges.Nodes.Clear();
			}
			else if(RangesScheme.Text.Equals("Custom"))
				EnableRanges(true);
			else if(RangesScheme.Text.Equals("Two Ranges")) {
				EnableRanges(true);
				oRanges.Nodes.Clear();
				oAutoEnabled = true;
				AddNewRangeItem();
				AddNewRangeItem();
			}
			else if(RangesScheme.Text.Equals("Three Ranges")) {
				EnableRanges(true);
				oRanges.Nodes.Clear();
				oAutoEnabled = true;
				AddNewRangeItem();
				AddNewRangeItem();
				AddNewRangeItem();
			}
			else if(RangesScheme.Text.Equals("Four Ranges")) {
				EnableRanges(true);
				oRanges.Nodes.Clear();
				oAutoEnabled = true;
				AddNewRangeItem();
				AddNewRangeItem();
				AddNewRangeItem();
				AddNewRangeItem();
			}
			else if(RangesScheme.Text.Equals("Five Ranges")) {
				EnableRanges(true);
				oRanges.Nodes.Clear();
				oAutoEnabled = true;
				AddNewRangeItem();
				AddNewRangeItem();
				AddNewRangeItem();
				AddNewRangeItem();
				AddNewRangeItem();
			}
			if(RangesScheme.Enabled)
				AddButton.Enabled = true;
			// Remove is enabled only while at least one range exists.
			if(oRanges.Nodes.Count > 0)
				RemoveButton.Enabled = true;
			else
				RemoveButton.Enabled = false;
			(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
		}

		/// <summary>
		/// In one-colour state both ends of the selected range take the chosen colour; otherwise
		/// the picker's start and end colours are copied.
		/// </summary>
		private void gradientColorPicker1_SelectedColorChangedEvent(Color selectedColor) {
			if(!oEnableEvents)
				return;
			if(gradientColorPicker1.OneColorState){
				((RangeItem)oSelectedNode.Tag).StartColor = selectedColor;
				((RangeItem)oSelectedNode.Tag).EndColor = selectedColor;
			}
			else { 
				((RangeItem)oSelectedNode.Tag).StartColor = gradientColorPicker1.StartColor;
				((RangeItem)oSelectedNode.Tag).EndColor = gradientColorPicker1.EndColor;
			}
			oRanges.Invalidate();
			(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
		}

		private void oEndRangeNumericEditor_LostFocus(object sender, System.EventArgs e)
		{
			ValidateEndNumericData();
		}

		private void oStartRangeNumericEditor_LostFocus(object sender, System.EventArgs e)
		{
			ValidateStartNumericData();
		}

		private void GradientColorCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			gradientColorPicker1.OneColorState = !GradientColorCheckbox.Checked;
		}

		/// <summary>
		/// Text is parsed with the current culture, allowing sign, decimal point and exponent. On
		/// failure the box turns red and the range is unchanged. On success the end is stored and,
		/// if it is not above the start, the start is pushed to end minus 1: range [10 , 20] with
		/// end 5 becomes [4 , 5]. The scheme then becomes Custom, so boundary changes no longer
		/// redistribute this range.
		/// </summary>
		private void ValidateEndNumericData()
		{
			RangeItem ri = oSelectedNode.Tag as RangeItem;
			double res;
			if(double.TryParse(oEndRangeNumericEditor.Text,NumberStyles.Float,null,out res))
			{
				oEndRangeNumericEditor.ForeColor = Color.Black;
				float new_val = (float)res;
				ri.Max = (float)new_val;
				if(ri.Max <= ri.Min)
				{
					ri.Min = ri.Max-1;
					oStartRangeNumericEditor.Text = ri.Min.ToString();
				}

				oSelectedNode.Caption = GetValuesRepresentation((float)ri.Min,(float)ri.Max);
				RangesScheme.Text = "Custom";
				(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
			}
			else
				oEndRangeNumericEditor.ForeColor = Color.Red;
		}

		/// <summary>
		/// Mirror of ValidateEndNumericData: a start at or above the end moves the end to start
		/// plus 1, so [10 , 20] with start 25 becomes [25 , 26].
		/// </summary>
		private void ValidateStartNumericData()
		{
			RangeItem ri = oSelectedNode.Tag as RangeItem;
			double res;
			if(double.TryParse(oStartRangeNumericEditor.Text,NumberStyles.Float,null,out res) )
			{
				oStartRangeNumericEditor.ForeColor = Color.Black;
				float new_val = (float)res;

				ri.Min = new_val;
				
				if(ri.Min >= ri.Max)
				{
					ri.Max = ri.Min+1;
					oEndRangeNumericEditor.Text = ri.Max.ToString();
				}
				oSelectedNode.Caption = GetValuesRepresentation((float)ri.Min,(float)ri.Max);
				RangesScheme.Text = "Custom";
				(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
			}
			else
				oStartRangeNumericEditor.ForeColor = Color.Red;
		}
		
		private void oStartRangeNumericEditor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void oEndRangeNumericEditor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void CreateAutoRangesButton_Click(object sender, System.EventArgs e)
		{
			CreateAutoRanges();
		}

		/// <summary>
		/// Custom is set first, so UpdateAllRanges returns early inside AddNewRangeItem and
		/// existing ranges keep their bounds.
		/// </summary>
		private void AddButton_Click(object sender, System.EventArgs e)
		{	
			RangesScheme.Text = "Custom";
			AddNewRangeItem();
		}

		/// <summary>
		/// Removes the selected range, switches the scheme to Custom (index 1) with events off so
		/// the scheme handler does not rebuild the list, then selects the last remaining range and
		/// shows its colours.
		/// </summary>
		private void RemoveButton_Click(object sender, System.EventArgs e)
		{
			if(oSelectedNode != null)
			{
				oSelectedNode.Remove();
			
				oEnableEvents = false;
				RangesScheme.SelectedIndex = 1;
				oEnableEvents = true;
			
				if(oRanges.Nodes.Count == 0){
					RemoveButton.Enabled = false;
					EnableRangeDetails(false);
					oSelectedNode = null; }
				else {
					oSelectedNode = oRanges.Nodes[oRanges.Nodes.Count-1];
					oSelectedNode.Selected = true;
					RangeItem ri = oRanges.Nodes[oRanges.Nodes.Count-1].Tag as RangeItem;
					gradientColorPicker1.StartColor = ri.StartColor;
					gradientColorPicker1.EndColor = ri.EndColor;
					
					EnableRangeDetails(true);
					
				}
				(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
			}
		}

		/// <summary>
		/// For a selected node, loads its bounds into the detail editors with events off and
		/// enables Remove. A left click on the range's colour area opens the picker's end colour
		/// when the picker is usable, or else a ColorDialog whose choice sets both colours. A node
		/// that ends up unselected clears the selection state.
		/// </summary>
		private void oRanges_MouseUpOnNode(object sender, CustomTreeNodeMouseArgs e)
		{
			if(e.TreeNode.Selected == true) 
			{
				oSelectedNode = e.TreeNode;
				RangeItem ri = e.TreeNode.Tag as RangeItem;
		
				if(oRanges.Nodes.Count == 0)
				{
					RemoveButton.Enabled = false;
					oSelectedNode = null;
					EnableRangeDetails(false);
				}
				else
				{
					gradientColorPicker1.StartColor = ri.StartColor;
					gradientColorPicker1.EndColor = ri.EndColor;
					oEnableEvents = false;
					oStartRangeNumericEditor.Text = ri.Min.ToString();
					oStartRangeNumericEditor.ForeColor = Color.Black;
					oEndRangeNumericEditor.Text = ri.Max.ToString();
					oEndRangeNumericEditor.ForeColor = Color.Black;
					oEnableEvents = true;
					RemoveButton.Enabled = true;
					EnableRangeDetails(true);
				}

				if(e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					// The cursor position is read directly instead of from the event arguments,
					// and converted to tree coordinates for the hit test.
					Point p = oRanges.PointToClient(System.Windows.Forms.Cursor.Position);
					
					if(ri.ColorAreaHitTest(p,(int)(ri.TranslationY)))
					{
						if(gradientColorPicker1.Visible && gradientColorPicker1.Enabled)
						{
							gradientColorPicker1.ExpandEndColor();
   						}
						else
						{
							ColorDialog colorDialog = new ColorDialog();
							if(DialogResult.OK == colorDialog.ShowDialog())
							{
								ri.StartColor = colorDialog.Color;
								ri.EndColor = colorDialog.Color;
								(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
							}
						}
					}
				}
			} else {
				RemoveButton.Enabled = false;
				oSelectedNode = null;
				EnableRangeDetails(false);
			}
		}

		/// <summary>
		/// A click that leaves no node selected clears the details and disables Remove.
		/// </summary>
		private void oRanges_MouseUp(object sender, MouseEventArgs e)
		{
			if(oRanges.SelectedNodes.Count == 0) {
				oSelectedNode = null;
				EnableRangeDetails(false);
				RemoveButton.Enabled = false;
			}
		}

		/// <summary>
		/// Repeats the constructor's sizing so the tree keeps filling the gap between the Add
		/// button and the Range Details label.
		/// </summary>
		private void IndicatorThrashold_SizeChanged(object sender, System.EventArgs e)
		{
			oRanges.Size = new System.Drawing.Size(RangesScheme.Width,RangeDetailsLabel.Top - AddButton.Bottom - 16);
			oRanges.Location = new System.Drawing.Point(RangesScheme.Location.X,RangesLabel.Bottom+8);
		}

		/// <summary>
		/// Fills the background with a vertical gradient between the two panel colours; the brush
		/// is disposed after use.
		/// </summary>
		private void IndicatorThrashold_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle rect = new Rectangle(this.Location, this.Size);
			System.Drawing.Drawing2D.LinearGradientBrush br = new System.Drawing.Drawing2D.LinearGradientBrush(rect,CColors.XPPanelLightColor,CColors.XPPanelDarkColor,270);
			
			br.SetSigmaBellShape(0);
			e.Graphics.FillRectangle(br,rect);
			br.Dispose();
		}

		internal bool AutoRangeValues
		{
			get
			{
				return AutoBoundariesRadioButton.Checked;
			}
		}

		/// <summary>
		/// The getter parses the combo text through Common, so it accepts both captions and plain
		/// numbers; the setter writes the caption form.
		/// </summary>
		public float Multiplier
		{
			get
			{
				return Common.GetValueFromMultiplierReperesentation(this.ValueMultipierComboBox.Text);
			}
			set
			{
				ValueMultipierComboBox.Text = Common.GetMultiplierReperesentation(value);
			}
		}

		/// <summary>
		/// Setting the value also rewrites the Start combo text through UpdateMinMaxText when it
		/// differs.
		/// </summary>
		public float MinValue
		{
			get
			{
				return oMinValue;
			}
			set
			{
				oMinValue = value;
				UpdateMinMaxText();
			}
		}

		public float MaxValue
		{
			get
			{
				return oMaxValue;
			}
			set
			{
				oMaxValue = value;
				UpdateMinMaxText();
			}
		}

		/// <summary>
		/// Null or empty input becomes Custom.
		/// </summary>
		internal string RangeSceame
		{
			get
			{
				return RangesScheme.Text;
			}
			set
			{
				if(value != null && value.Length >0)
					RangesScheme.Text = value;
				else
					RangesScheme.Text = "Custom";
			}
		}

		/// <summary>
		/// The getter returns a new array in tree order whose elements are the same RangeItem
		/// objects held by the nodes, so changes to them show in the tree.
		/// </summary>
		public RangeItem[] Ranges
		{
			get
			{
				RangeItem[] res = new RangeItem[oRanges.Nodes.Count];

				for(int i=0; i<oRanges.Nodes.Count; i++)
					res[i] = (RangeItem)oRanges.Nodes[i].Tag;

				return res;
			}
			set
			{
				oRanges.Nodes.Clear();
				
				// Creates one node per given range, keeping its bounds and colours.
				for(int i=0; i<value.Length; i++)
					AddRangeNode(value[i]);
			}
		}

		/// <summary>
		/// Appends a tree node for the given range, captioned with its bounds and drawn with its
		/// colours. The tree's row height is set from the range's picture.
		/// </summary>
		private void AddRangeNode(RangeItem ri)
		{
			// The caption shows the bounds cut to two decimals; the key comes from oRangeNumber.
			CustomTreeNode node = new CustomTreeNode(GetValuesRepresentation((float)ri.Min,(float)ri.Max),(oRangeNumber++).ToString());
			node.Tag = ri;
			// Row height follows the picture of the most recently added range plus 3 pixels.
			this.oRanges.RowHeight = (int)ri.Rect().Height+3;
			node.Implementation = new ThresholdTreeNodeImplementation(ri,new EventHandler(NodeClicked));
			oRanges.Nodes.Add(node);
		}

		/// <summary>
		/// Works only in automatic mode. For date-time documents the overall minimum and maximum of
		/// every time value collection become the boundaries; ranges are redistributed only when
		/// both were found, so an empty set of collections leaves everything as it was. Other
		/// documents use their first value. Writing the combo text fires the boundary handlers when
		/// events are enabled, which updates MinValue, MaxValue and the ranges.
		/// </summary>
		private void UpdateAutomaticValues()
		{
			if(AutoBoundariesRadioButton.Checked)
			{
				if(oDoc is DateTimeDocument)
				{
						double newMin = double.MaxValue;
						double newMax = double.MinValue;
						bool minFound = false;
						bool maxFound = false;

						foreach(KeyValuePair<int,TimeValueCollection> kvp in (oDoc as DateTimeDocument).AllTimeValueCollection)
						{
							if(kvp.Value.Max > newMax)
							{
								newMax = kvp.Value.Max;
								maxFound = true;
							}

							if( kvp.Value.Min < newMin)
							{
								newMin = kvp.Value.Min;
								minFound = true;
							}
						}
						if(minFound)
						{
							StartNumericUpDown.Text = newMin.ToString();
							MinValue = (float)newMin;
						}

						if(maxFound)
						{
							EndNumericUpDown.Text = newMax.ToString();
							MaxValue = (float)newMax;
						}

						if(minFound && maxFound)
							UpdateAllRanges();
					return;
				}
				else if(oDoc.IndicatorElement.Values != null && oDoc.IndicatorElement.Values.Length > 0)
				{
					double val = oDoc.IndicatorElement.Values[0];
				
					if(oDoc.IndicatorElement is IGauge)
					{
						// The multiplier is first written as a number, then replaced by the
						// caption of the list item with the same value; if no item matches, the
						// number text stays.
						long multipier = IndicatorView.GetAutoMutliplier(val,oDoc.IndicatorElement.MaxScale);
						ValueMultipierComboBox.Text = multipier.ToString();

						for(int i=0; i<ValueMultipierComboBox.Items.Count; i++)
						{
							MultiplierItem item = ValueMultipierComboBox.Items[i] as MultiplierItem;
							if(item.Value == multipier)
							{
								ValueMultipierComboBox.SelectedItem = ValueMultipierComboBox.Items[i];
								ValueMultipierComboBox.Text = item.Caption;
								break;
							}
						}
						// Gauges use fixed boundaries 0 to 100 once the multiplier is set.
						StartNumericUpDown.Text = "0";
						EndNumericUpDown.Text = "100";
					}
					else
					{
						StartNumericUpDown.Text = "0";
						// Other indicators end at 1.8 times the first value, so a value of 50
						// gives an end of 90.
						EndNumericUpDown.Text = (val*1.8f).ToString();
					}
					UpdateAllRanges();
				}
			}
		}

		private void EnableManualBoundaries(bool enable)
		{
			StartNumericUpDown.Enabled = enable;
			EndNumericUpDown.Enabled = enable;
			StartLabel.Enabled = enable;
			EndLabel.Enabled = enable;
			ValueMultipierComboBox.Enabled = enable;
			ValueMultipierLabel.Enabled = enable;
		}

		/// <summary>
		/// Rewrites a combo only when its parsed number differs from the stored value, avoiding
		/// needless TextChanged events; empty text is left alone, and any other text must parse
		/// because double.Parse throws otherwise.
		/// </summary>
		private void UpdateMinMaxText()
		{
			if(EndNumericUpDown.Text.Length > 0 && double.Parse(EndNumericUpDown.Text) != MaxValue)
				EndNumericUpDown.Text = MaxValue.ToString();
			if(StartNumericUpDown.Text.Length > 0 && double.Parse(StartNumericUpDown.Text) != (double)MinValue)
				StartNumericUpDown.Text = MinValue.ToString();
		}

		/// <summary>
		/// Entry point for binding a document; the document is kept for later automatic boundary
		/// updates.
		/// </summary>
		internal void SetDocument(IndicatorDocument doc) 
		{
			oDoc = doc;
			LoadDataFromDocument();
		}

		/// <summary>
		/// Runs with events off so that loading does not regenerate ranges or enable Apply. The
		/// radio handlers do not test oEnableEvents, so a change of radio still runs their code.
		/// </summary>
		private void LoadDataFromDocument()
		{
			oEnableEvents = false;
			IIndicator i = oDoc.IndicatorElement;

			IEnumerator enumerator = oDoc.ValueScopes.GetEnumerator();

			if(oDoc.ThresholdAutoRangeValues)
				AutoBoundariesRadioButton.Checked = true;
			else
				ManualBoundariesRadioButton.Checked = true;


                // Boundaries come from the indicator's scale; only the text is adjusted when both
                // are zero, showing 100 as the end.
                float rightMin = oDoc.IndicatorElement.MinScale;
                MinValue = rightMin;
                StartNumericUpDown.Text = rightMin.ToString();

                float rightMax = oDoc.IndicatorElement.MaxScale;
                MaxValue = rightMax; 
                EndNumericUpDown.Text = rightMax.ToString();

                if (this.EndNumericUpDown.Text == "0" && this.StartNumericUpDown.Text == "0")
                    this.EndNumericUpDown.Text = "100";           
			// Date-time documents count as measured when a measured value exists and its first
			// parameter has a value; others need at least one value scope.
			if(oDoc is DateTimeDocument)
			{
				if((oDoc as DateTimeDocument).MeasuredValue != null &&
					(oDoc as DateTimeDocument).MeasuredValue.Parameters[0].Value != null)
					HasMeasure = true;
				else
					HasMeasure = false;
			}
			else
				HasMeasure = (oDoc.ValueScopes.Count > 0);

			if(oDoc.IndicatorElement is IGauge)
			{
				IGauge gi = oDoc.IndicatorElement as IGauge;
				ValueMultipierComboBox.Text = gi.Multiplier.ToString();

				// The saved scheme is restored before the areas are added, and with events off the
				// scheme handler does not rebuild the list.
				RangesScheme.Text = oDoc.RangesSceame;
				for(int j=0; j<gi.Areas.Length; j++)
				{
					RangeItem ri = new RangeItem();
					ri.Min = gi.Areas[j].Min;
					ri.Max = gi.Areas[j].Max;
	
					// The detail editors are left showing the bounds of the last area loaded.
					this.oStartRangeNumericEditor.Text = gi.Areas[j].Min.ToString();
					this.oEndRangeNumericEditor.Text = gi.Areas[j].Max.ToString();

					ri.StartColor = gi.Areas[j].StartColor;
					ri.EndColor = gi.Areas[j].EndColor;
		
					AddRangeNode(ri);

					// Traffic lights and date-time documents hide the gradient option and force
					// single-colour ranges; this runs only when there is at least one area.
					this.GradientColorCheckbox.Visible = !(oDoc.IndicatorElement is TrafficLight) && !(oDoc is DateTimeDocument);
					if(!this.GradientColorCheckbox.Visible)
					{
						this.gradientColorPicker1.OneColorState = true;
					}							
				}
			}
			else
			{
				// Indicators that are not gauges have no threshold ranges, so the scheme is fixed
				// at None and editing is locked.
				RangesScheme.Text = "None";
				RangesScheme.Enabled = false;
				AddButton.Enabled = false;
				EnableRanges(false);
				EnableRangeDetails(false);
			}
			oEnableEvents = true;
		}

		/// <summary>
		/// Formats bounds as "[min , max]" with at most two decimals, truncating: 0.125 and 3 give
		/// "[0.12 , 3]".
		/// </summary>
		private string GetValuesRepresentation(float x, float y)
		{
			return "[" + CutDecimals(x.ToString(),2) + " , " + CutDecimals(y.ToString(),2) + "]";
		}

		/// <summary>
		/// The setter shows the warning label when there is no measure and enables the scheme and
		/// ranges only when there is one.
		/// </summary>
		internal bool HasMeasure
		{
			get
			{
				return oHasMeasure;
			}
			set
			{
				oHasMeasure = value;
				NotSetMeasueLabel.Visible = !oHasMeasure;
				RangesScheme.Enabled = oHasMeasure;
				EnableRanges(oHasMeasure);
				// Details are enabled only with both a selected range and a measure.
				EnableRangeDetails(oSelectedNode!=null && oHasMeasure);
			}
		}

		/// <summary>
		/// Note the parameter order, end before start. Applies only to gauge documents whose scheme
		/// is not custom; it stores the boundaries, redistributes the ranges when oAutoEnabled, and
		/// enables Apply only if a boundary actually changed.
		/// </summary>
		internal void SetStartEndValues(float maxNumericUpDown, float minNumericUpDown)
		{
			if (oDoc != null && oDoc.IndicatorElement is IGauge)
			{
				// Leaves custom ranges alone.
				if (RangesScheme.Text.ToLower().Equals("custom")) return;

				// Apply is enabled only when a boundary changed, so a tab switch alone marks nothing.
				bool changed = oMaxValue != maxNumericUpDown || oMinValue != minNumericUpDown;
				oMaxValue = maxNumericUpDown;
				oMinValue = minNumericUpDown;

				if (oAutoEnabled)
					UpdateAllRanges();

				if (changed)
					(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
			}
		}

		/// <summary>
		/// Keeps at most howManyToKeep digits after the first '.', truncating rather than rounding.
		/// Text without a '.', with '.' at position 0, or already short enough comes back
		/// unchanged. Example "12.3456" with 2: the '.' is at 2, four digits follow, Remove(5, 2)
		/// gives "12.34".
		/// </summary>
		private string CutDecimals(string s,int howManyToKeep)
		{
			char decChar = '.';

			int indexOfDecimal = s.IndexOf(decChar);

			if(indexOfDecimal <= 0)
				return s;

			if(s.Length - indexOfDecimal - 1 <= howManyToKeep)
				return s;

			if(howManyToKeep == 0)
				return s.Remove(indexOfDecimal,s.Length-indexOfDecimal);

			return s.Remove(indexOfDecimal+howManyToKeep+1,s.Length-(indexOfDecimal+howManyToKeep)-1);
		}

		/// <summary>
		/// Splits the boundaries into equal ranges unless the scheme is Custom: range i spans min +
		/// i*step to min + (i+1)*step. Boundaries 0 and 100 with four ranges give step 25 and [0 ,
		/// 25], [25 , 50], [50 , 75], [75 , 100]. With no ranges the loop does not run.
		/// </summary>
		internal void UpdateAllRanges()
		{
			if(RangesScheme.Text.Equals("Custom"))
				return;

			float step = (float)(oMaxValue - oMinValue) / oRanges.Nodes.Count;

			for(int i=0; i<oRanges.Nodes.Count; i++)
			{
				RangeItem ri = oRanges.Nodes[i].Tag as RangeItem;

				ri.Min = oMinValue+i*step;
				ri.Max = oMinValue+(i+1)*step;
				
				oRanges.Nodes[i].Caption = GetValuesRepresentation((float)ri.Min,(float)ri.Max);
				// The selected range's editors are refreshed with events off so they match the new
				// bounds.
				if(oRanges.Nodes[i].Selected)
				{
					oEnableEvents = false;
					oStartRangeNumericEditor.Text = ri.Min.ToString();
					oEndRangeNumericEditor.Text = ri.Max.ToString();
					oEnableEvents = true;
				}
			}
		}

		private void CreateAutoRanges()
		{
            CustomTreeNode new_node = null;
            RangeItem new_range_item = null;

    		if(new_node != null && new_range_item != null)
			{
                new_node.Select();
				if(oSelectedNode != null)
					oSelectedNode.Selected = false;
				oSelectedNode = new_node;
				EnableRangeDetails(true);
				gradientColorPicker1.StartColor = new_range_item.StartColor;
				gradientColorPicker1.EndColor = new_range_item.EndColor;
            }
		}

		/// <summary>
		/// Creates a range with default bounds and picks its colour. When the selected range is not
		/// the last, the new one is inserted after it and takes its end colour as a solid colour;
		/// otherwise it is appended with the palette colour for its position. The new node then
		/// becomes the selection.
		/// </summary>
		private void AddNewRangeItem()
		{
			RangeItem ri = new RangeItem();
			string textc = GetValuesRepresentation((float)ri.Min,(float)ri.Max);
			CustomTreeNode node =new CustomTreeNode(textc,(oRangeNumber++).ToString());
			oEnableEvents = false;
			oStartRangeNumericEditor.Text = ri.Min.ToString();
			oEndRangeNumericEditor.Text = ri.Max.ToString();
			oEnableEvents = true;
			
			node.Tag = ri;
			// Not-last is tested before the insert, and the same test below decides insert versus
			// append.
			if(oSelectedNode != null && oSelectedNode.Index < oRanges.Nodes.Count-1)
			{
				ri.StartColor = ((RangeItem)oSelectedNode.Tag).EndColor;
				ri.EndColor = ri.StartColor;
			}
			else if(oRanges.Nodes.Count>=oRangeDefaultColors.Length)
			{
				ri.StartColor = oRangeDefaultColors[oRangeDefaultColors.Length-1];
				ri.EndColor = oRangeDefaultColors[oRangeDefaultColors.Length-1];
			}
			else
			{
				ri.StartColor = oRangeDefaultColors[oRanges.Nodes.Count];
				ri.EndColor = oRangeDefaultColors[oRanges.Nodes.Count];
			}
			oRanges.RowHeight = (int)ri.Rect().Height+3;
			
			node.Implementation = new ThresholdTreeNodeImplementation(ri,new EventHandler(NodeClicked));
			if(oSelectedNode != null && oSelectedNode.Index < oRanges.Nodes.Count-1)
				oRanges.Nodes.Insert(oSelectedNode.Index+1,node);
			else
				oRanges.Nodes.Add(node);

			node.Select();
			// The new node is selected before the old one is deselected, so oSelectedNode moves to
			// the new node.
			if(oSelectedNode != null)
				oSelectedNode.Selected = false;
			oSelectedNode = node;
			RemoveButton.Enabled = true;
			gradientColorPicker1.StartColor = ri.StartColor;
			gradientColorPicker1.EndColor = ri.EndColor;
			if(oAutoEnabled)
				UpdateAllRanges();
			EnableRangeDetails(true);
			(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
		}

		/// <summary>
		/// Remove and the detail editors are enabled only when ranges are enabled, at least one
		/// exists and one is selected.
		/// </summary>
		private void EnableRanges(bool enabled)
		{
			AddButton.Enabled = enabled;
			oRanges.Enabled = enabled;
			if(enabled && oRanges.Nodes.Count > 0 && oSelectedNode != null)
			{
				RemoveButton.Enabled = enabled;
				EnableRangeDetails(enabled);
			}
			else
			{
				RemoveButton.Enabled = false;
				EnableRangeDetails(false);
			}
		}

		/// <summary>
		/// With no ranges the editors are disabled whatever the argument; the start and end labels
		/// are touched only when ranges exist.
		/// </summary>
		private void EnableRangeDetails(bool enabled)
		{
			if(oRanges.Nodes.Count == 0)
			{
				this.gradientColorPicker1.Enabled = false;
				RangeDetailsLabel.Enabled = false;
				GradientColorCheckbox.Enabled = false;
				gradientColorPicker1.Enabled = false;
				oStartRangeNumericEditor.Enabled = false;
				oEndRangeNumericEditor.Enabled = false;	
			}
			else
			{
				gradientColorPicker1.Enabled = enabled;
				RangeDetailsLabel.Enabled = enabled;
				GradientColorCheckbox.Enabled = enabled;
				startRangeLabel.Enabled = enabled;
				endRangeLabel.Enabled = enabled;
				oStartRangeNumericEditor.Enabled = enabled;
				oEndRangeNumericEditor.Enabled = enabled;	
			}
		}

		private void NodeClicked(object sender, EventArgs e) {
            
		}

		/// <summary>
		/// Parses with the current culture.
		/// </summary>
		bool ValidateNumber(string val, NumberStyles style, out float result)
		{
			return float.TryParse(val,style, null, out result);
		}

		/// <summary>
		/// Events stay off for the whole update so that writes by the MinValue and MaxValue setters
		/// to the combos do not re-enter. A start at or above the end moves the end to start plus
		/// 1: end 100 and start 150 give end 151. The boundaries then go to the main control's
		/// threshold editor. Text that does not parse is replaced by the current MinValue.
		/// </summary>
		private void StartNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			if(!oEnableEvents)
				return;
			try
			{
				oEnableEvents = false;
				float val;
				if(ValidateNumber(StartNumericUpDown.Text,System.Globalization.NumberStyles.Float,out val))
				{
					MinValue = val;
					if(MinValue >= MaxValue)
						MaxValue = MinValue+1;
					(Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)MaxValue,(float)MinValue);
					(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
				}
				else if(!(StartNumericUpDown.Text.Equals(MinValue.ToString())))
					StartNumericUpDown.Text = MinValue.ToString();
			}
			finally
			{
				oEnableEvents = true;
			}
		}

		/// <summary>
		/// Mirror of the start handler: an end at or below the start moves the start to end minus
		/// 1, and unparsable text is replaced by the current MaxValue.
		/// </summary>
		private void EndNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			if(!oEnableEvents)
				return;

			try
			{
				oEnableEvents = false;
				float val;
				if(ValidateNumber(EndNumericUpDown.Text,System.Globalization.NumberStyles.Float, out val))
				{
					// The new end is stored first, so the start adjustment compares against it.
					MaxValue = val;
					if(MaxValue <= MinValue)
						MinValue = MaxValue-1;
					(Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)MaxValue,(float)MinValue);
					(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
				}
				else if(!(EndNumericUpDown.Text.Equals(MaxValue.ToString())))
					EndNumericUpDown.Text = MaxValue.ToString();
				
			}
			finally
			{
				oEnableEvents = true;
			}
		}

		/// <summary>
		/// A newly chosen multiplier reapplies the current boundaries and enables Apply.
		/// </summary>
		private void ValueMultipierComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!oEnableEvents)
				return;

			(Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)MaxValue,(float)MinValue);
			(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
		}

		/// <summary>
		/// A plain number is used directly; otherwise the text is read as a multiplier caption and
		/// accepted when the result is zero or more. Setting Multiplier rewrites the text, which
		/// the events-off guard keeps from re-entering.
		/// </summary>
		private void ValueMultipierComboBox_TextChanged(object sender, EventArgs e)
		{
			if(!oEnableEvents)
				return;

			try
			{
				oEnableEvents = false;
				float val;
				if(ValidateNumber(ValueMultipierComboBox.Text,System.Globalization.NumberStyles.Float,out val))
				{
					Multiplier = val;
					SetStartEndValues(this.MaxValue,this.MinValue);
					(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
				}
				else
				{
					float f = Common.GetValueFromMultiplierReperesentation(ValueMultipierComboBox.Text);
					if(f >= 0)
					{
						Multiplier = f;
						SetStartEndValues(this.MaxValue,this.MinValue);
						(Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
					}
				}
			}
			finally
			{
				oEnableEvents = true;
			}
		}

		private void IndicatorThreshold_Load(object sender, EventArgs e)
		{

		}


	}
}
