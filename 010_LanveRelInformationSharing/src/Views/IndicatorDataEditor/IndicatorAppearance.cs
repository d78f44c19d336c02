/*
 * A Windows Forms control that edits how an indicator looks: its threshold increments, highlight,
 * four colors and two fonts. SetDocument stores the document and copies its values into the
 * controls. For an IGauge it also loads the threshold and multiplier settings; for any other
 * indicator it hides those controls and disables the threshold group. Each edit handler enables
 * the Apply button on the IndicatorMainControl found three parents up. The caller reads the edited
 * values back through the internal properties and the internal color pickers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
	public class IndicatorAppearance	:	UserControl
	{
		/// <summary>
		/// Set by SetDocument, and LoadDataFromDocument reads it, so SetDocument must run before
		/// any load.
		/// </summary>
		private IndicatorDocument oDoc;
		private Label ValuesFontLabel;
		private Label MultiplierFontLabel;
		private Label EndIncrementLabel;
		private Label StartIncrementLabel;
		private ComboBox StartIncreamentComboBox;
		private ComboBox EndIncreamentComboBox;
		private System.ComponentModel.Container components = null;
		private Button ValuesFontButton;
		private Button MultiplierFontsButton;
		/// <summary>
		/// Stays null until it is loaded or picked. When it is not null, the font button passes it
		/// to the FontDialog as the starting selection.
		/// </summary>
		private Font oValuesFont = null;
		private Font oMultiplierFont = null;
		private Label ValuesExampleLabel;
		internal GradientColorPicker MultiplierGradientColorPicker;
		internal GradientColorPicker ValuesGradientColorPicker;
		internal GradientColorPicker BorderGradientColorPicker;
		private Label MultiplierColorLabel;
		private Label ValuesColorLabel;
		private Label BorderColorLabel;
		private Label BackColorLabel;
		internal GradientColorPicker BackgroundGradientColorPicker;
		private DevComponents.DotNetBar.LabelX ThresholdLabel;
		private SeparatorLine ThresholdSeparatorLine;
		private DevComponents.DotNetBar.LabelX ColorsLabel;
		private SeparatorLine separatorLine1;
		private DevComponents.DotNetBar.LabelX FontsLabel;
		private SeparatorLine FontsSeparatorLine;
		internal DevComponents.DotNetBar.Controls.CheckBoxX ShowHightlightCheckBox;
		private DevComponents.DotNetBar.Controls.CheckBoxX ShowRangesCheckBox;
		/// <summary>
		/// Cleared while gauge values are loaded, so the combo SelectedIndexChanged handlers return
		/// before they enable Apply or recolor the end combo.
		/// </summary>
		private bool oEnableEvents = true;
		private Label MultiplierExampleLabel;

		public IndicatorAppearance()
		{
			InitializeComponent();

			VisualStylesPainter.SetVisualStyleSupport( this.ShowRangesCheckBox, true );
			VisualStylesPainter.SetVisualStyleSupport( this.ShowHightlightCheckBox, true );
			VisualStylesPainter.SetVisualStyleSupport( this.StartIncreamentComboBox, true );
			VisualStylesPainter.SetVisualStyleSupport( this.EndIncreamentComboBox, true );
			VisualStylesPainter.SetVisualStyleSupport( this.ValuesExampleLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.MultiplierExampleLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.ValuesColorLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.MultiplierColorLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.BackColorLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.BorderColorLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.ValuesFontLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.MultiplierFontLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.ValuesFontButton, true );
			VisualStylesPainter.SetVisualStyleSupport( this.MultiplierFontsButton, true );
			VisualStylesPainter.SetVisualStyleSupport( this.StartIncrementLabel, true );
			VisualStylesPainter.SetVisualStyleSupport( this.EndIncrementLabel, true );	

			// All four pickers share one handler, which ignores the color and only enables Apply.
			this.BackgroundGradientColorPicker.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.SelectedColorChangedEvent);
			this.BorderGradientColorPicker.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.SelectedColorChangedEvent);
			this.ValuesGradientColorPicker.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.SelectedColorChangedEvent);
			this.MultiplierGradientColorPicker.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.SelectedColorChangedEvent);
		}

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
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.StartIncreamentComboBox = new System.Windows.Forms.ComboBox();
			this.EndIncrementLabel = new System.Windows.Forms.Label();
			this.StartIncrementLabel = new System.Windows.Forms.Label();
			this.EndIncreamentComboBox = new System.Windows.Forms.ComboBox();
			this.MultiplierGradientColorPicker = new LanveRel.Visualization.CustomControls.GradientColorPicker();
			this.ValuesGradientColorPicker = new LanveRel.Visualization.CustomControls.GradientColorPicker();
			this.BorderGradientColorPicker = new LanveRel.Visualization.CustomControls.GradientColorPicker();
			this.MultiplierColorLabel = new System.Windows.Forms.Label();
			this.ValuesColorLabel = new System.Windows.Forms.Label();
			this.BorderColorLabel = new System.Windows.Forms.Label();
			this.BackColorLabel = new System.Windows.Forms.Label();
			this.BackgroundGradientColorPicker = new LanveRel.Visualization.CustomControls.GradientColorPicker();
			this.MultiplierExampleLabel = new System.Windows.Forms.Label();
			this.ValuesExampleLabel = new System.Windows.Forms.Label();
			this.MultiplierFontsButton = new System.Windows.Forms.Button();
			this.ValuesFontButton = new System.Windows.Forms.Button();
			this.MultiplierFontLabel = new System.Windows.Forms.Label();
			this.ValuesFontLabel = new System.Windows.Forms.Label();
			this.ThresholdLabel = new DevComponents.DotNetBar.LabelX();
			this.ThresholdSeparatorLine = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.ColorsLabel = new DevComponents.DotNetBar.LabelX();
			this.separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.FontsLabel = new DevComponents.DotNetBar.LabelX();
			this.FontsSeparatorLine = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.ShowHightlightCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.ShowRangesCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.SuspendLayout();
			// 
			// StartIncreamentComboBox
			// 
			this.StartIncreamentComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.StartIncreamentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StartIncreamentComboBox.Items.AddRange(new object[] {
																		 "1",
																		 "2",
																		 "3",
																		 "4",
																		 "5",
																		 "6",
																		 "7",
																		 "8",
																		 "9",
																		 "10",
																		 "20",
																		 "25",
																		 "30",
																		 "40",
																		 "50"});
			this.StartIncreamentComboBox.Location = new System.Drawing.Point(91, 52);
			this.StartIncreamentComboBox.Name = "StartIncreamentComboBox";
			this.StartIncreamentComboBox.Size = new System.Drawing.Size(64, 21);
			this.StartIncreamentComboBox.TabIndex = 1;
			this.StartIncreamentComboBox.SelectedIndexChanged += new System.EventHandler(this.StartIncreamentComboBox_SelectedIndexChanged);
			// 
			// EndIncrementLabel
			// 
			this.EndIncrementLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.EndIncrementLabel.BackColor = System.Drawing.Color.Transparent;
			this.EndIncrementLabel.Location = new System.Drawing.Point(173, 59);
			this.EndIncrementLabel.Name = "EndIncrementLabel";
			this.EndIncrementLabel.Size = new System.Drawing.Size(29, 11);
			this.EndIncrementLabel.TabIndex = 137;
			this.EndIncrementLabel.Text = "End:";
			// 
			// StartIncrementLabel
			// 
			this.StartIncrementLabel.BackColor = System.Drawing.Color.Transparent;
			this.StartIncrementLabel.Location = new System.Drawing.Point(51, 59);
			this.StartIncrementLabel.Name = "StartIncrementLabel";
			this.StartIncrementLabel.Size = new System.Drawing.Size(32, 11);
			this.StartIncrementLabel.TabIndex = 136;
			this.StartIncrementLabel.Text = "Start:";
			// 
			// EndIncreamentComboBox
			// 
			this.EndIncreamentComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.EndIncreamentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EndIncreamentComboBox.Items.AddRange(new object[] {
																	   "Auto",
																	   "1",
																	   "2",
																	   "3",
																	   "4",
																	   "5",
																	   "6",
																	   "7",
																	   "8",
																	   "9",
																	   "10",
																	   "20",
																	   "25",
																	   "30",
																	   "40",
																	   "50"});
			this.EndIncreamentComboBox.Location = new System.Drawing.Point(213, 52);
			this.EndIncreamentComboBox.Name = "EndIncreamentComboBox";
			this.EndIncreamentComboBox.Size = new System.Drawing.Size(64, 21);
			this.EndIncreamentComboBox.TabIndex = 2;
			this.EndIncreamentComboBox.SelectedIndexChanged += new System.EventHandler(this.EndIncreamentComboBox_SelectedIndexChanged);
			// 
			// MultiplierGradientColorPicker
			// 
			this.MultiplierGradientColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.MultiplierGradientColorPicker.Caption = "";
			this.MultiplierGradientColorPicker.CurrentColor = System.Drawing.Color.Empty;
			this.MultiplierGradientColorPicker.EndColor = System.Drawing.Color.Empty;
			this.MultiplierGradientColorPicker.Location = new System.Drawing.Point(88, 243);
			this.MultiplierGradientColorPicker.Name = "MultiplierGradientColorPicker";
			this.MultiplierGradientColorPicker.OneColorState = true;
			this.MultiplierGradientColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.MultiplierGradientColorPicker.ShowTransparent = false;
			this.MultiplierGradientColorPicker.Size = new System.Drawing.Size(144, 21);
			this.MultiplierGradientColorPicker.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.MultiplierGradientColorPicker.TabIndex = 6;
			// 
			// ValuesGradientColorPicker
			// 
			this.ValuesGradientColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.ValuesGradientColorPicker.Caption = "";
			this.ValuesGradientColorPicker.CurrentColor = System.Drawing.Color.Empty;
			this.ValuesGradientColorPicker.EndColor = System.Drawing.Color.Empty;
			this.ValuesGradientColorPicker.Location = new System.Drawing.Point(88, 210);
			this.ValuesGradientColorPicker.Name = "ValuesGradientColorPicker";
			this.ValuesGradientColorPicker.OneColorState = true;
			this.ValuesGradientColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.ValuesGradientColorPicker.ShowTransparent = false;
			this.ValuesGradientColorPicker.Size = new System.Drawing.Size(144, 21);
			this.ValuesGradientColorPicker.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.ValuesGradientColorPicker.TabIndex = 5;
			// 
			// BorderGradientColorPicker
			// 
			this.BorderGradientColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.BorderGradientColorPicker.Caption = "";
			this.BorderGradientColorPicker.CurrentColor = System.Drawing.Color.Empty;
			this.BorderGradientColorPicker.EndColor = System.Drawing.Color.Empty;
			this.BorderGradientColorPicker.Location = new System.Drawing.Point(88, 177);
			this.BorderGradientColorPicker.Name = "BorderGradientColorPicker";
			this.BorderGradientColorPicker.OneColorState = true;
			this.BorderGradientColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.BorderGradientColorPicker.ShowTransparent = false;
			this.BorderGradientColorPicker.Size = new System.Drawing.Size(144, 21);
			this.BorderGradientColorPicker.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.BorderGradientColorPicker.TabIndex = 4;
			// 
			// MultiplierColorLabel
			// 
			this.MultiplierColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.MultiplierColorLabel.Location = new System.Drawing.Point(16, 248);
			this.MultiplierColorLabel.Name = "MultiplierColorLabel";
			this.MultiplierColorLabel.Size = new System.Drawing.Size(71, 16);
			this.MultiplierColorLabel.TabIndex = 137;
			this.MultiplierColorLabel.Text = "Multiplier";
			// 
			// ValuesColorLabel
			// 
			this.ValuesColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.ValuesColorLabel.Location = new System.Drawing.Point(16, 215);
			this.ValuesColorLabel.Name = "ValuesColorLabel";
			this.ValuesColorLabel.Size = new System.Drawing.Size(71, 16);
			this.ValuesColorLabel.TabIndex = 136;
			this.ValuesColorLabel.Text = "Values";
			// 
			// BorderColorLabel
			// 
			this.BorderColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.BorderColorLabel.Location = new System.Drawing.Point(16, 182);
			this.BorderColorLabel.Name = "BorderColorLabel";
			this.BorderColorLabel.Size = new System.Drawing.Size(71, 16);
			this.BorderColorLabel.TabIndex = 135;
			this.BorderColorLabel.Text = "Border";
			// 
			// BackColorLabel
			// 
			this.BackColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.BackColorLabel.Location = new System.Drawing.Point(16, 149);
			this.BackColorLabel.Name = "BackColorLabel";
			this.BackColorLabel.Size = new System.Drawing.Size(71, 16);
			this.BackColorLabel.TabIndex = 134;
			this.BackColorLabel.Text = "Background";
			// 
			// BackgroundGradientColorPicker
			// 
			this.BackgroundGradientColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.BackgroundGradientColorPicker.Caption = "";
			this.BackgroundGradientColorPicker.CurrentColor = System.Drawing.Color.Empty;
			this.BackgroundGradientColorPicker.EndColor = System.Drawing.Color.Empty;
			this.BackgroundGradientColorPicker.Location = new System.Drawing.Point(88, 144);
			this.BackgroundGradientColorPicker.Name = "BackgroundGradientColorPicker";
			this.BackgroundGradientColorPicker.OneColorState = true;
			this.BackgroundGradientColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.BackgroundGradientColorPicker.ShowTransparent = false;
			this.BackgroundGradientColorPicker.Size = new System.Drawing.Size(144, 21);
			this.BackgroundGradientColorPicker.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.BackgroundGradientColorPicker.TabIndex = 3;
			// 
			// MultiplierExampleLabel
			// 
			this.MultiplierExampleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.MultiplierExampleLabel.BackColor = System.Drawing.Color.Transparent;
			this.MultiplierExampleLabel.Location = new System.Drawing.Point(200, 341);
			this.MultiplierExampleLabel.Name = "MultiplierExampleLabel";
			this.MultiplierExampleLabel.Size = new System.Drawing.Size(128, 23);
			this.MultiplierExampleLabel.TabIndex = 21;
			this.MultiplierExampleLabel.Text = "Example";
			this.MultiplierExampleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ValuesExampleLabel
			// 
			this.ValuesExampleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.ValuesExampleLabel.BackColor = System.Drawing.Color.Transparent;
			this.ValuesExampleLabel.Location = new System.Drawing.Point(200, 307);
			this.ValuesExampleLabel.Name = "ValuesExampleLabel";
			this.ValuesExampleLabel.Size = new System.Drawing.Size(128, 23);
			this.ValuesExampleLabel.TabIndex = 20;
			this.ValuesExampleLabel.Text = "Example";
			this.ValuesExampleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// MultiplierFontsButton
			// 
			this.MultiplierFontsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.MultiplierFontsButton.Location = new System.Drawing.Point(88, 341);
			this.MultiplierFontsButton.Name = "MultiplierFontsButton";
			this.MultiplierFontsButton.Size = new System.Drawing.Size(96, 23);
			this.MultiplierFontsButton.TabIndex = 8;
			this.MultiplierFontsButton.Text = "Change Font...";
			this.MultiplierFontsButton.Click += new System.EventHandler(this.MultiplierFontsButton_Click);
			// 
			// ValuesFontButton
			// 
			this.ValuesFontButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.ValuesFontButton.Location = new System.Drawing.Point(88, 307);
			this.ValuesFontButton.Name = "ValuesFontButton";
			this.ValuesFontButton.Size = new System.Drawing.Size(96, 23);
			this.ValuesFontButton.TabIndex = 7;
			this.ValuesFontButton.Text = "Change Font...";
			this.ValuesFontButton.Click += new System.EventHandler(this.ValuesFontButton_Click);
			// 
			// MultiplierFontLabel
			// 
			this.MultiplierFontLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.MultiplierFontLabel.BackColor = System.Drawing.Color.Transparent;
			this.MultiplierFontLabel.Location = new System.Drawing.Point(16, 348);
			this.MultiplierFontLabel.Name = "MultiplierFontLabel";
			this.MultiplierFontLabel.Size = new System.Drawing.Size(56, 16);
			this.MultiplierFontLabel.TabIndex = 5;
			this.MultiplierFontLabel.Text = "Multiplier";
			// 
			// ValuesFontLabel
			// 
			this.ValuesFontLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.ValuesFontLabel.BackColor = System.Drawing.Color.Transparent;
			this.ValuesFontLabel.Location = new System.Drawing.Point(16, 314);
			this.ValuesFontLabel.Name = "ValuesFontLabel";
			this.ValuesFontLabel.Size = new System.Drawing.Size(56, 16);
			this.ValuesFontLabel.TabIndex = 4;
			this.ValuesFontLabel.Text = "Values";
			// 
			// ThresholdLabel
			// 
			this.ThresholdLabel.BackColor = System.Drawing.Color.Transparent;
			this.ThresholdLabel.Location = new System.Drawing.Point(8, 4);
			this.ThresholdLabel.Name = "ThresholdLabel";
			this.ThresholdLabel.Size = new System.Drawing.Size(60, 17);
			this.ThresholdLabel.TabIndex = 138;
			this.ThresholdLabel.Text = "Threshold";
			// 
			// ThresholdSeparatorLine
			// 
			this.ThresholdSeparatorLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ThresholdSeparatorLine.Location = new System.Drawing.Point(78, 13);
			this.ThresholdSeparatorLine.Name = "ThresholdSeparatorLine";
			this.ThresholdSeparatorLine.Size = new System.Drawing.Size(260, 1);
			this.ThresholdSeparatorLine.TabIndex = 146;
			// 
			// ColorsLabel
			// 
			this.ColorsLabel.BackColor = System.Drawing.Color.Transparent;
			this.ColorsLabel.Location = new System.Drawing.Point(8, 81);
			this.ColorsLabel.Name = "ColorsLabel";
			this.ColorsLabel.Size = new System.Drawing.Size(48, 23);
			this.ColorsLabel.TabIndex = 147;
			this.ColorsLabel.Text = "Colors";
			// 
			// separatorLine1
			// 
			this.separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.separatorLine1.Location = new System.Drawing.Point(58, 94);
			this.separatorLine1.Name = "separatorLine1";
			this.separatorLine1.Size = new System.Drawing.Size(280, 1);
			this.separatorLine1.TabIndex = 148;
			// 
			// FontsLabel
			// 
			this.FontsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.FontsLabel.BackColor = System.Drawing.Color.Transparent;
			this.FontsLabel.Location = new System.Drawing.Point(8, 278);
			this.FontsLabel.Name = "FontsLabel";
			this.FontsLabel.Size = new System.Drawing.Size(35, 23);
			this.FontsLabel.TabIndex = 149;
			this.FontsLabel.Text = "Fonts";
			// 
			// FontsSeparatorLine
			// 
			this.FontsSeparatorLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.FontsSeparatorLine.Location = new System.Drawing.Point(58, 290);
			this.FontsSeparatorLine.Name = "FontsSeparatorLine";
			this.FontsSeparatorLine.Size = new System.Drawing.Size(280, 1);
			this.FontsSeparatorLine.TabIndex = 150;
			// 
			// ShowHightlightCheckBox
			// 
			this.ShowHightlightCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.ShowHightlightCheckBox.Location = new System.Drawing.Point(16, 110);
			this.ShowHightlightCheckBox.Name = "ShowHightlightCheckBox";
			this.ShowHightlightCheckBox.Size = new System.Drawing.Size(229, 23);
			this.ShowHightlightCheckBox.TabIndex = 151;
			this.ShowHightlightCheckBox.Text = "Show Highlight";
			this.ShowHightlightCheckBox.CheckedChanged += new System.EventHandler(this.ShowHightlightCheckBox_CheckedChanged);
			// 
			// ShowRangesCheckBox
			// 
			this.ShowRangesCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.ShowRangesCheckBox.Location = new System.Drawing.Point(16, 27);
			this.ShowRangesCheckBox.Name = "ShowRangesCheckBox";
			this.ShowRangesCheckBox.Size = new System.Drawing.Size(165, 23);
			this.ShowRangesCheckBox.TabIndex = 152;
			this.ShowRangesCheckBox.Text = "Show Threshold";
			this.ShowRangesCheckBox.CheckedChanged += new System.EventHandler(this.ShowRangesCheckBox_CheckedChanged);
			// 
			// IndicatorAppearance
			// 
			this.Controls.Add(this.ShowRangesCheckBox);
			this.Controls.Add(this.ShowHightlightCheckBox);
			this.Controls.Add(this.FontsSeparatorLine);
			this.Controls.Add(this.FontsLabel);
			this.Controls.Add(this.MultiplierExampleLabel);
			this.Controls.Add(this.ValuesExampleLabel);
			this.Controls.Add(this.separatorLine1);
			this.Controls.Add(this.MultiplierFontsButton);
			this.Controls.Add(this.ValuesFontButton);
			this.Controls.Add(this.ColorsLabel);
			this.Controls.Add(this.MultiplierFontLabel);
			this.Controls.Add(this.ValuesFontLabel);
			this.Controls.Add(this.MultiplierGradientColorPicker);
			this.Controls.Add(this.ThresholdSeparatorLine);
			this.Controls.Add(this.ValuesGradientColorPicker);
			this.Controls.Add(this.ThresholdLabel);
			this.Controls.Add(this.BorderGradientColorPicker);
			this.Controls.Add(this.EndIncrementLabel);
			this.Controls.Add(this.MultiplierColorLabel);
			this.Controls.Add(this.StartIncrementLabel);
			this.Controls.Add(this.ValuesColorLabel);
			this.Controls.Add(this.BorderColorLabel);
			this.Controls.Add(this.EndIncreamentComboBox);
			this.Controls.Add(this.BackColorLabel);
			this.Controls.Add(this.StartIncreamentComboBox);
			this.Controls.Add(this.BackgroundGradientColorPicker);
			this.Name = "IndicatorAppearance";
			this.Size = new System.Drawing.Size(352, 370);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.IndicatorAppearance_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Stores the document and loads the controls from it at once, so calling it again reloads
		/// every field.
		/// </summary>
		internal void SetDocument( IndicatorDocument doc )
		{
			oDoc = doc;
			LoadDataFromDocument();
		}

		/// <summary>
		/// Compares each item's text with lookFor and returns the first match. If nothing matches
		/// it returns 0, so a value such as 15, which is not in either list, selects "1" in the
		/// start combo and "Auto" in the end combo.
		/// </summary>
		private int GetIndex( string lookFor, ComboBox combo )
		{
			for( int i = 0; i < combo.Items.Count; ++i )
				if( combo.Items [ i ].ToString().Equals( lookFor )) return i;

			return 0;
		}

		#region Load & Save methods
		private void LoadDataFromDocument()
		{
			IIndicator pDoc = oDoc.IndicatorElement;

			// Only the family and style are kept and the size is fixed at 10, so a 14-point stored
			// font appears here as 10-point. The field is set directly, so the preview label's
			// font is not changed here.
			oValuesFont = new Font(pDoc.IndicatorFont.FontFamily, 10.0f, pDoc.IndicatorFont.Style);
				
			// Each stored color becomes the EndColor of its picker.
			BackgroundGradientColorPicker.EndColor = pDoc.BackColor;
			ShowHightlightCheckBox.Checked = pDoc.ShowBackHighlight;
			BorderGradientColorPicker.EndColor = pDoc.BorderColor;
			ValuesGradientColorPicker.EndColor = pDoc.IndicatorFontColor;
				
			if( oDoc.IndicatorElement is IGauge )
			{
				// Must come before the SelectedIndex assignments below, or their change handlers
				// would enable Apply during the load.
				oEnableEvents = false;
				IGauge gauge = oDoc.IndicatorElement as IGauge;
				ShowRangesCheckBox.Checked = gauge.ShowThreshold;

				StartIncreamentComboBox.SelectedIndex = GetIndex( gauge.StartThresholdIncreament.ToString(), StartIncreamentComboBox ); 
				// When the end increment equals the start, the end combo shows "Auto" (index 0).
				// For example, start 5 and end 5 give Auto, while start 5 and end 10 select "10".
				if( gauge.EndThresholdIncreament == gauge.StartThresholdIncreament)
					EndIncreamentComboBox.SelectedIndex = 0;
				else
					EndIncreamentComboBox.SelectedIndex = GetIndex( gauge.EndThresholdIncreament.ToString(), EndIncreamentComboBox );

				// This runs after the checkbox is set, so the start value decides whether the
				// combos are enabled: a start of 0 disables both, whatever ShowThreshold holds.
				StartIncreamentComboBox.Enabled = (gauge.StartThresholdIncreament>0);
				EndIncreamentComboBox.Enabled = StartIncreamentComboBox.Enabled;	

				MultiplierGradientColorPicker.EndColor = gauge.MultiplierFontColor;
				oMultiplierFont = new Font(gauge.MultiplierFont.FontFamily, 10.0f, gauge.MultiplierFont.Style);
				oEnableEvents = true;	
			}
			else
			{
				// Gauge-only controls are hidden. The increment labels stay visible and are only
				// disabled, through ThresholdGroupEnable.
				ShowRangesCheckBox.Visible = false;
				StartIncreamentComboBox.Visible = false;
				EndIncreamentComboBox.Visible = false;

				MultiplierGradientColorPicker.Visible = false;
				MultiplierColorLabel.Visible = false;
				MultiplierFontLabel.Visible = false;
				MultiplierFontsButton.Visible = false;
				MultiplierExampleLabel.Visible = false;

				ThresholdGroupEnable( false );
			}
		}
		#endregion

		/// <summary>
		/// Enables or disables the threshold heading, its line, the checkbox, both combos and both
		/// of their labels together.
		/// </summary>
		private void ThresholdGroupEnable( bool enable )
		{
			ThresholdSeparatorLine.Enabled = enable;
			ThresholdLabel.Enabled = enable;

			ShowRangesCheckBox.Enabled = enable;
			StartIncreamentComboBox.Enabled = enable;
			EndIncreamentComboBox.Enabled = enable;
			StartIncrementLabel.Enabled = enable;
			EndIncrementLabel.Enabled = enable;
		}

		private void ColorGroupLocation( Point pt )
		{
		}

		private void IndicatorAppearance_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The rectangle is built from Location, which is in the parent's coordinates, together
			// with Size. It is filled with a vertical gradient between the two panel colors.
			Rectangle rcDialog = new Rectangle(this.Location, this.Size);
			LinearGradientBrush brush = new LinearGradientBrush(rcDialog ,
			CColors.XPPanelLightColor, CColors.XPPanelDarkColor,270.0f);
			
			// Shapes the blend as a bell curve with its focus at the start of the gradient.
			brush.SetSigmaBellShape(0.0f);
			e.Graphics.FillRectangle(brush,rcDialog);
			brush.Dispose();	
		}

		#region Event's handlers
		/// <summary>
		/// The increment combos follow the checkbox. This handler does not check oEnableEvents, so
		/// it still runs when the checkbox is set during a load.
		/// </summary>
		private void ShowRangesCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			StartIncreamentComboBox.Enabled = ShowRangesCheckBox.Checked;
			EndIncreamentComboBox.Enabled = ShowRangesCheckBox.Checked;
			( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
		}

		private void MultiplierFontItalic_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void MultiplierFontNameEditor_SelectionChanged(object sender, System.EventArgs e)
		{
		}

		private void ValuesFontBold_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void ValuesFontNameEditor_SelectionChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Recolors the end combo as a hint only; no value is rejected. With start 20 and end 10
		/// the end combo turns red, with start 5 and end 10 it is black, and Auto is always black.
		/// </summary>
		private void StartIncreamentComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents)
				return;
			( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
			if(EndIncreamentComboBox.Items[EndIncreamentComboBox.SelectedIndex].ToString().Equals( "Auto" ))
			{
				EndIncreamentComboBox.ForeColor = Color.Black;
				return;
			}
			float fValue = float.Parse(StartIncreamentComboBox.Items[StartIncreamentComboBox.SelectedIndex].ToString());
			float fValue2 = float.Parse(EndIncreamentComboBox.Items[EndIncreamentComboBox.SelectedIndex].ToString());
			if(fValue > fValue2)
			{
				EndIncreamentComboBox.ForeColor = Color.Red;
				return;
			}
			EndIncreamentComboBox.ForeColor = Color.Black;
		}

		/// <summary>
		/// Runs the same check as the start handler, so whichever combo changes, the end combo's
		/// color matches the current pair.
		/// </summary>
		private void EndIncreamentComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents)
				return;
			( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
			if(EndIncreamentComboBox.Items[EndIncreamentComboBox.SelectedIndex].ToString().Equals( "Auto" ))
			{
				EndIncreamentComboBox.ForeColor = Color.Black;
				return;
			}
			float fValue = float.Parse(StartIncreamentComboBox.Items[StartIncreamentComboBox.SelectedIndex].ToString());
			float fValue2 = float.Parse(EndIncreamentComboBox.Items[EndIncreamentComboBox.SelectedIndex].ToString());
			if(fValue > fValue2)
			{
				EndIncreamentComboBox.ForeColor = Color.Red;
				return;
			}
			EndIncreamentComboBox.ForeColor = Color.Black;
		}

		private void colorPickerDropDown2_SelectedColorChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The font is assigned through ValuesFont so the preview label updates as well. Apply is
		/// enabled only on OK; Cancel leaves the font unchanged.
		/// </summary>
		private void ValuesFontButton_Click(object sender, System.EventArgs e)
		{
			FontDialog dialog = new FontDialog();
			if( oValuesFont != null )
				dialog.Font = oValuesFont;
			if( dialog.ShowDialog() == DialogResult.OK )
			{
				ValuesFont = dialog.Font;
				( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Works like the values font button, but for the multiplier font and its preview label.
		/// </summary>
		private void MultiplierFontsButton_Click(object sender, System.EventArgs e)
		{
			FontDialog dialog = new FontDialog();
			if( oMultiplierFont != null )
				dialog.Font = oMultiplierFont;
			if( dialog.ShowDialog() == DialogResult.OK )
			{
				MultiplierFont = dialog.Font;
				( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
			}
			dialog.Dispose();
		}

		private void expandablePanel1_Click(object sender, System.EventArgs e)
		{
		}

		private void buttonX1_Click(object sender, System.EventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// The setter keeps the field and the preview label's font in step.
		/// </summary>
		internal Font ValuesFont
		{
			get{ return oValuesFont; }
			set
			{ 
				oValuesFont = value;
				ValuesExampleLabel.Font = value; 
			}
		}

		internal Font MultiplierFont
		{
			get{ return oMultiplierFont; }
			set
			{
				oMultiplierFont = value;
				MultiplierExampleLabel.Font = value; 
			}
		}

		/// <summary>
		/// Reads the checkbox live, so it reports the current edit, not the stored value.
		/// </summary>
		internal  bool ShowThreshold
		{
			get{ return ShowRangesCheckBox.Checked; }
		}

		/// <summary>
		/// Parses the selected text, so "25" gives 25f.
		/// </summary>
		internal float ThresholdStartIncreament
		{
			get{ return float.Parse(StartIncreamentComboBox.Text); }
		}
		/// <summary>
		/// Returns -1 when "Auto" is selected; otherwise it parses the text, so "10" gives 10f.
		/// </summary>
		internal float ThresholdEndtIncreament
		{
			get
			{ 
				if(EndIncreamentComboBox.Text.Equals( "Auto" ))
					return -1;
				return float.Parse(EndIncreamentComboBox.Text );
			}
		}

		private void SelectedColorChangedEvent(System.Drawing.Color selectedColor)
		{
			( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
		}

		/// <summary>
		/// Unlike the other handlers, this one first checks that Parent and Parent.Parent exist, so
		/// a change made before the control is nested does nothing at those two levels.
		/// </summary>
		private void ShowHightlightCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this.Parent != null && this.Parent.Parent != null)
				( this.Parent.Parent.Parent as IndicatorMainControl ).EnableApplyButton( true );
		}
	}
}
