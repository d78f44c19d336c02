using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Dundas.Charting.WinControl;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.CustomControls;


namespace LanveRel.InformationSharing.Dialogs.Chart
{
	public class AreaEditor : ChartTabBase
	{

		#region Fields


		#region Controls
		private Label AreaLayoutLabel;


		#region System Controls

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#endregion
		#region Fields
		private CheckBox PerspectiveCheckBox;

		private Label WallWidthLabel;


		#region Controls


		private TrackBarTimered YAngleTrackBar;

		private TrackBarTimered WallWidthTrackBar;

		private TrackBarTimered PerspectiveTrackBar;

		private Label YAngleLabel;

		private Label XAngleLabel;

		private CheckBox ThreeDimensionsCheckbox;

		private TrackBarTimered DepthTrackBar;

		private Label DepthLabel;

		private TrackBarTimered XAngleTrackBar;

		private Label RotationLabel;

		private Label AreaBorderLabel;

		private Label AreaFillLabel;

		private ComboBox AreaBorderComboBox;

		private ComboBox AreaFillComboBox;

		private ComboBox AreaFillStyleComboBox;

		private Label AreaBorderStyleLabel;

		private Label AreaBorderWidthLabel;

		private Label FillLabel;

		private Label AreaFillStyleLabel;

		private Label AreaBorderColorLabel;

		private Label AreaFillColorLabel;

		private TrackBarTimered AreaBorderWidthTrackBar;

		private Label AreaLayoutPerspectiveValuelabel;

		private Label AreaLayoutDepthValuelabel;

		private Label AreaLayoutWallWidthValuelabel;

		private Label RotationYAngleValueLabel;

		private Label AreaBorderValueLabel;

		private Label RotationXangleValueLabel;

		private CheckBox ClusteredCheckBox;
		
		private SeparatorLine separatorLine1;
		private SeparatorLine separatorLine2;
		private SeparatorLine separatorLine3;
		private SeparatorLine separatorLine4;

		private bool oEnableEvents = true;

		private GradientColorPicker AreaBorderColorCanvas;

		private GradientColorPicker AreaFillColorGradientControl;
		
		#endregion
		#endregion
		#endregion
		#region Constructor


		public AreaEditor()
		{

			InitializeComponent();
			for(int i = 0; i < this.Controls.Count; i++)
			{
				if(!(this.Controls[i] is System.Windows.Forms.CheckBox))
				{
					if(this.Controls[i] is TrackBarTimered)
					{
						(this.Controls[i] as TrackBarTimered).Step = 1;
					}else
					{
						VisualStylesPainter.SetVisualStyleSupport(this.Controls[i], true);
					}
				}
			}

			Paint += new System.Windows.Forms.PaintEventHandler(this.AreaEditor_Paint);
		}


		#endregion
		#region Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion



		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.YAngleLabel = new System.Windows.Forms.Label();
			this.PerspectiveCheckBox = new System.Windows.Forms.CheckBox();
			this.XAngleLabel = new System.Windows.Forms.Label();
			this.DepthLabel = new System.Windows.Forms.Label();
			this.WallWidthLabel = new System.Windows.Forms.Label();
			this.AreaLayoutLabel = new System.Windows.Forms.Label();
			this.RotationLabel = new System.Windows.Forms.Label();
			this.AreaBorderLabel = new System.Windows.Forms.Label();
			this.AreaFillLabel = new System.Windows.Forms.Label();
			this.AreaBorderComboBox = new System.Windows.Forms.ComboBox();
			this.AreaFillComboBox = new System.Windows.Forms.ComboBox();
			this.AreaFillStyleComboBox = new System.Windows.Forms.ComboBox();
			this.AreaBorderStyleLabel = new System.Windows.Forms.Label();
			this.AreaBorderWidthLabel = new System.Windows.Forms.Label();
			this.FillLabel = new System.Windows.Forms.Label();
			this.AreaFillStyleLabel = new System.Windows.Forms.Label();
			this.AreaBorderColorLabel = new System.Windows.Forms.Label();
			this.AreaFillColorLabel = new System.Windows.Forms.Label();
			this.ThreeDimensionsCheckbox = new System.Windows.Forms.CheckBox();
			this.AreaLayoutPerspectiveValuelabel = new System.Windows.Forms.Label();
			this.AreaLayoutDepthValuelabel = new System.Windows.Forms.Label();
			this.AreaLayoutWallWidthValuelabel = new System.Windows.Forms.Label();
			this.RotationYAngleValueLabel = new System.Windows.Forms.Label();
			this.AreaBorderValueLabel = new System.Windows.Forms.Label();
			this.RotationXangleValueLabel = new System.Windows.Forms.Label();
			this.ClusteredCheckBox = new System.Windows.Forms.CheckBox();
			this.separatorLine1 = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.separatorLine2 = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.separatorLine3 = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.separatorLine4 = new LanveRel.Visualization.CustomControls.SeparatorLine();
			this.AreaFillColorGradientControl = new GradientColorPicker();
			this.AreaBorderColorCanvas = new GradientColorPicker();
			this.YAngleTrackBar = new TrackBarTimered();
			this.WallWidthTrackBar = new TrackBarTimered();
			this.PerspectiveTrackBar = new TrackBarTimered();
			this.DepthTrackBar = new TrackBarTimered();
			this.XAngleTrackBar = new TrackBarTimered();
			this.AreaBorderWidthTrackBar = new TrackBarTimered();
			this.SuspendLayout();
			// 
			// YAngleLabel
			// 
			this.YAngleLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.YAngleLabel.BackColor = System.Drawing.Color.Transparent;
			this.YAngleLabel.Location = new System.Drawing.Point(240, 188);
			this.YAngleLabel.Name = "YAngleLabel";
			this.YAngleLabel.Size = new System.Drawing.Size(64, 23);
			this.YAngleLabel.TabIndex = 95;
			this.YAngleLabel.Text = "YAngle:";
			this.YAngleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PerspectiveCheckBox
			// 
			this.PerspectiveCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.PerspectiveCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.PerspectiveCheckBox.Location = new System.Drawing.Point(222, 121);			this.PerspectiveCheckBox.Name = "PerspectiveCheckBox";
			this.PerspectiveCheckBox.Size = new System.Drawing.Size(82, 23);
			this.PerspectiveCheckBox.TabIndex = 2;
			this.PerspectiveCheckBox.Text = "Perspective";
			this.PerspectiveCheckBox.UseVisualStyleBackColor = false;
			this.PerspectiveCheckBox.CheckedChanged += new System.EventHandler(this.PerspectiveCheckBox_CheckedChanged);
			// 
			// XAngleLabel
			// 
			this.XAngleLabel.BackColor = System.Drawing.Color.Transparent;
			this.XAngleLabel.Location = new System.Drawing.Point(30, 188);
			this.XAngleLabel.Name = "XAngleLabel";
			this.XAngleLabel.Size = new System.Drawing.Size(48, 23);
			this.XAngleLabel.TabIndex = 93;
			this.XAngleLabel.Text = "XAngle:";
			this.XAngleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DepthLabel
			// 
			this.DepthLabel.BackColor = System.Drawing.Color.Transparent;
			this.DepthLabel.Location = new System.Drawing.Point(30, 66);
			this.DepthLabel.Name = "DepthLabel";
			this.DepthLabel.Size = new System.Drawing.Size(40, 23);
			this.DepthLabel.TabIndex = 90;
			this.DepthLabel.Text = "Depth:";
			this.DepthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WallWidthLabel
			// 
			this.WallWidthLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.WallWidthLabel.BackColor = System.Drawing.Color.Transparent;
			this.WallWidthLabel.Location = new System.Drawing.Point(240, 66);
			this.WallWidthLabel.Name = "WallWidthLabel";
			this.WallWidthLabel.Size = new System.Drawing.Size(64, 23);
			this.WallWidthLabel.TabIndex = 86;
			this.WallWidthLabel.Text = "Wall Width:";
			this.WallWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AreaLayoutLabel
			// 
			this.AreaLayoutLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaLayoutLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.AreaLayoutLabel.Location = new System.Drawing.Point(8, 8);
			this.AreaLayoutLabel.Name = "AreaLayoutLabel";
			this.AreaLayoutLabel.Size = new System.Drawing.Size(80, 16);
			this.AreaLayoutLabel.TabIndex = 84;
			this.AreaLayoutLabel.Text = "Area Layout";
			// 
			// RotationLabel
			// 
			this.RotationLabel.BackColor = System.Drawing.Color.Transparent;
			this.RotationLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.RotationLabel.Location = new System.Drawing.Point(8, 152);
			this.RotationLabel.Name = "RotationLabel";
			this.RotationLabel.Size = new System.Drawing.Size(56, 16);
			this.RotationLabel.TabIndex = 83;
			this.RotationLabel.Text = "Rotation";
			// 
			// AreaBorderLabel
			// 
			this.AreaBorderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaBorderLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.AreaBorderLabel.Location = new System.Drawing.Point(224, 248);
			this.AreaBorderLabel.Name = "AreaBorderLabel";
			this.AreaBorderLabel.Size = new System.Drawing.Size(80, 16);
			this.AreaBorderLabel.TabIndex = 82;
			this.AreaBorderLabel.Text = "Area Border";
			// 
			// AreaFillLabel
			// 
			this.AreaFillLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaFillLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.AreaFillLabel.Location = new System.Drawing.Point(8, 248);
			this.AreaFillLabel.Name = "AreaFillLabel";
			this.AreaFillLabel.Size = new System.Drawing.Size(56, 16);
			this.AreaFillLabel.TabIndex = 81;
			this.AreaFillLabel.Text = "Area Fill";
			// 
			// AreaBorderComboBox
			// 
			this.AreaBorderComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AreaBorderComboBox.Location = new System.Drawing.Point(312, 276);
			this.AreaBorderComboBox.Name = "AreaBorderComboBox";
			this.AreaBorderComboBox.Size = new System.Drawing.Size(136, 21);
			this.AreaBorderComboBox.TabIndex = 9;
			this.AreaBorderComboBox.SelectedIndexChanged += new System.EventHandler(this.AreaBorderComboBox_SelectedIndexChanged);
			// 
			// AreaFillComboBox
			// 
			this.AreaFillComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AreaFillComboBox.Location = new System.Drawing.Point(80, 276);
			this.AreaFillComboBox.Name = "AreaFillComboBox";
			this.AreaFillComboBox.Size = new System.Drawing.Size(144, 21);
			this.AreaFillComboBox.TabIndex = 8;
			this.AreaFillComboBox.SelectedIndexChanged += new System.EventHandler(this.AreaFillComboBox_SelectedIndexChanged);
			// 
			// AreaFillStyleComboBox
			// 
			this.AreaFillStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AreaFillStyleComboBox.Location = new System.Drawing.Point(80, 317);
			this.AreaFillStyleComboBox.Name = "AreaFillStyleComboBox";
			this.AreaFillStyleComboBox.Size = new System.Drawing.Size(144, 21);
			this.AreaFillStyleComboBox.TabIndex = 9;
			this.AreaFillStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.AreaFillStyleComboBox_SelectedIndexChanged);
			// 
			// AreaBorderStyleLabel
			// 
			this.AreaBorderStyleLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderStyleLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaBorderStyleLabel.Location = new System.Drawing.Point(240, 276);
			this.AreaBorderStyleLabel.Name = "AreaBorderStyleLabel";
			this.AreaBorderStyleLabel.Size = new System.Drawing.Size(64, 21);
			this.AreaBorderStyleLabel.TabIndex = 76;
			this.AreaBorderStyleLabel.Text = "Style:";
			this.AreaBorderStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;		
			// 
			// AreaBorderWidthLabel
			// 
			this.AreaBorderWidthLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderWidthLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaBorderWidthLabel.Location = new System.Drawing.Point(240, 315);
			this.AreaBorderWidthLabel.Name = "AreaBorderWidthLabel";
			this.AreaBorderWidthLabel.Size = new System.Drawing.Size(64, 23);
			this.AreaBorderWidthLabel.TabIndex = 75;
			this.AreaBorderWidthLabel.Text = "Width:";
			this.AreaBorderWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FillLabel
			// 
			this.FillLabel.BackColor = System.Drawing.Color.Transparent;
			this.FillLabel.Location = new System.Drawing.Point(30, 276);
			this.FillLabel.Name = "FillLabel";
			this.FillLabel.Size = new System.Drawing.Size(48, 21);
			this.FillLabel.TabIndex = 74;
			this.FillLabel.Text = "Fill:";
			this.FillLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AreaFillStyleLabel
			// 
			this.AreaFillStyleLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaFillStyleLabel.Location = new System.Drawing.Point(30, 317);
			this.AreaFillStyleLabel.Name = "AreaFillStyleLabel";
			this.AreaFillStyleLabel.Size = new System.Drawing.Size(48, 21);
			this.AreaFillStyleLabel.TabIndex = 73;
			this.AreaFillStyleLabel.Text = "Style:";
			this.AreaFillStyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AreaBorderColorLabel
			// 
			this.AreaBorderColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaBorderColorLabel.Location = new System.Drawing.Point(240, 355);
			this.AreaBorderColorLabel.Name = "AreaBorderColorLabel";
			this.AreaBorderColorLabel.Size = new System.Drawing.Size(64, 21);
			this.AreaBorderColorLabel.TabIndex = 72;
			this.AreaBorderColorLabel.Text = "Color:";
			this.AreaBorderColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AreaFillColorLabel
			// 
			this.AreaFillColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.AreaFillColorLabel.Location = new System.Drawing.Point(30, 355);
			this.AreaFillColorLabel.Name = "AreaFillColorLabel";
			this.AreaFillColorLabel.Size = new System.Drawing.Size(48, 21);
			this.AreaFillColorLabel.TabIndex = 71;
			this.AreaFillColorLabel.Text = "Color:";
			this.AreaFillColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ThreeDimensionsCheckbox
			// 
			this.ThreeDimensionsCheckbox.BackColor = System.Drawing.Color.Transparent;
			this.ThreeDimensionsCheckbox.Location = new System.Drawing.Point(11, 26);
			this.ThreeDimensionsCheckbox.Name = "ThreeDimensionsCheckbox";
			this.ThreeDimensionsCheckbox.Size = new System.Drawing.Size(41, 24);
			this.ThreeDimensionsCheckbox.TabIndex = 0;
			this.ThreeDimensionsCheckbox.Text = "3D";
			this.ThreeDimensionsCheckbox.UseVisualStyleBackColor = false;
			this.ThreeDimensionsCheckbox.CheckedChanged += new System.EventHandler(this.ThreeDimensionsCheckbox_CheckedChanged);
			// 
			// AreaLayoutPerspectiveValuelabel
			// 
			this.AreaLayoutPerspectiveValuelabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaLayoutPerspectiveValuelabel.Location = new System.Drawing.Point(359, 107);
			this.AreaLayoutPerspectiveValuelabel.Name = "AreaLayoutPerspectiveValuelabel";
			this.AreaLayoutPerspectiveValuelabel.Size = new System.Drawing.Size(40, 16);
			this.AreaLayoutPerspectiveValuelabel.TabIndex = 98;
			this.AreaLayoutPerspectiveValuelabel.Text = "0";
			this.AreaLayoutPerspectiveValuelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AreaLayoutDepthValuelabel
			// 
			this.AreaLayoutDepthValuelabel.Location = new System.Drawing.Point(145, 54);
			this.AreaLayoutDepthValuelabel.Name = "AreaLayoutDepthValuelabel";
			this.AreaLayoutDepthValuelabel.Size = new System.Drawing.Size(40, 16);
			this.AreaLayoutDepthValuelabel.TabIndex = 99;
			this.AreaLayoutDepthValuelabel.Text = "0";
			this.AreaLayoutDepthValuelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AreaLayoutWallWidthValuelabel
			// 
			this.AreaLayoutWallWidthValuelabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaLayoutWallWidthValuelabel.Location = new System.Drawing.Point(359, 52);
			this.AreaLayoutWallWidthValuelabel.Name = "AreaLayoutWallWidthValuelabel";
			this.AreaLayoutWallWidthValuelabel.Size = new System.Drawing.Size(40, 16);
			this.AreaLayoutWallWidthValuelabel.TabIndex = 100;
			this.AreaLayoutWallWidthValuelabel.Text = "0";
			this.AreaLayoutWallWidthValuelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// RotationYAngleValueLabel
			// 
			this.RotationYAngleValueLabel.Location = new System.Drawing.Point(359, 172);
			this.RotationYAngleValueLabel.Name = "RotationYAngleValueLabel";
			this.RotationYAngleValueLabel.Size = new System.Drawing.Size(40, 16);
			this.RotationYAngleValueLabel.TabIndex = 102;
			this.RotationYAngleValueLabel.Text = "0";
			this.RotationYAngleValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AreaBorderValueLabel
			// 
			this.AreaBorderValueLabel.Location = new System.Drawing.Point(360, 301);
			this.AreaBorderValueLabel.Name = "AreaBorderValueLabel";
			this.AreaBorderValueLabel.Size = new System.Drawing.Size(40, 16);
			this.AreaBorderValueLabel.TabIndex = 103;
			this.AreaBorderValueLabel.Text = "0";
			this.AreaBorderValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// RotationXangleValueLabel
			// 
			this.RotationXangleValueLabel.Location = new System.Drawing.Point(143, 172);
			this.RotationXangleValueLabel.Name = "RotationXangleValueLabel";
			this.RotationXangleValueLabel.Size = new System.Drawing.Size(40, 16);
			this.RotationXangleValueLabel.TabIndex = 104;
			this.RotationXangleValueLabel.Text = "0";
			this.RotationXangleValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ClusteredCheckBox
			// 
			this.ClusteredCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.ClusteredCheckBox.Location = new System.Drawing.Point(104, 26);
			this.ClusteredCheckBox.Name = "ClusteredCheckBox";
			this.ClusteredCheckBox.Size = new System.Drawing.Size(72, 24);
			this.ClusteredCheckBox.TabIndex = 1;
			this.ClusteredCheckBox.Text = "Clustered";
			this.ClusteredCheckBox.UseVisualStyleBackColor = false;
			this.ClusteredCheckBox.CheckedChanged += new System.EventHandler(this.ClusteredCheckBox_CheckedChanged);
			// 
			// separatorLine1
			// 
			this.separatorLine1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.separatorLine1.Location = new System.Drawing.Point(88, 13);
			this.separatorLine1.Name = "separatorLine1";
			this.separatorLine1.Size = new System.Drawing.Size(376, 1);
			this.separatorLine1.TabIndex = 105;
			// 
			// separatorLine2
			// 
			this.separatorLine2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.separatorLine2.Location = new System.Drawing.Point(64, 160);
			this.separatorLine2.Name = "separatorLine2";
			this.separatorLine2.Size = new System.Drawing.Size(400, 1);
			this.separatorLine2.TabIndex = 106;
			this.separatorLine2.Load += new System.EventHandler(this.separatorLine2_Load);
			// 
			// separatorLine3
			// 
			this.separatorLine3.Location = new System.Drawing.Point(64, 256);
			this.separatorLine3.Name = "separatorLine3";
			this.separatorLine3.Size = new System.Drawing.Size(144, 1);
			this.separatorLine3.TabIndex = 107;
			// 
			// separatorLine4
			// 
			this.separatorLine4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.separatorLine4.Location = new System.Drawing.Point(296, 256);
			this.separatorLine4.Name = "separatorLine4";
			this.separatorLine4.Size = new System.Drawing.Size(168, 1);
			this.separatorLine4.TabIndex = 108;
			// 
			// AreaFillColorGradientControl
			// 
			this.AreaFillColorGradientControl.Caption = "";
			this.AreaFillColorGradientControl.CurrentColor = System.Drawing.Color.Green;
			this.AreaFillColorGradientControl.EndColor = System.Drawing.Color.Green;
			this.AreaFillColorGradientControl.Location = new System.Drawing.Point(80, 355);
			this.AreaFillColorGradientControl.Name = "AreaFillColorGradientControl";
			this.AreaFillColorGradientControl.OneColorState = false;
			this.AreaFillColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
			this.AreaFillColorGradientControl.ShowTransparent = true;
			this.AreaFillColorGradientControl.Size = new System.Drawing.Size(144, 21);
			this.AreaFillColorGradientControl.StartColor = System.Drawing.Color.Green;
			this.AreaFillColorGradientControl.TabIndex = 111;
			this.AreaFillColorGradientControl.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(AreaFillColorGradientControl_GradientColorsUpdatedEvent);
			// 
			// AreaBorderColorCanvas
			// 
			this.AreaBorderColorCanvas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderColorCanvas.Caption = "";
			this.AreaBorderColorCanvas.CurrentColor = System.Drawing.Color.Green;
			this.AreaBorderColorCanvas.EndColor = System.Drawing.Color.Green;
			this.AreaBorderColorCanvas.Location = new System.Drawing.Point(312, 355);
			this.AreaBorderColorCanvas.Name = "AreaBorderColorCanvas";
			this.AreaBorderColorCanvas.OneColorState = true;
			this.AreaBorderColorCanvas.SelectedColor = System.Drawing.Color.Empty;
			this.AreaBorderColorCanvas.ShowTransparent = false;
			this.AreaBorderColorCanvas.Size = new System.Drawing.Size(136, 21);
			this.AreaBorderColorCanvas.StartColor = System.Drawing.Color.Green;
			this.AreaBorderColorCanvas.TabIndex = 112;
			this.AreaBorderColorCanvas.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(AreaBorderColorCanvas_SelectedColorChangedEvent);
			// 
			// YAngleTrackBar
			// 
			this.YAngleTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.YAngleTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.YAngleTrackBar.Intervals = 500;
			this.YAngleTrackBar.LabelAttachment = this.RotationYAngleValueLabel;
			this.YAngleTrackBar.Location = new System.Drawing.Point(272, 188);
			this.YAngleTrackBar.Maximum = 180;
			this.YAngleTrackBar.Minimum = -180;
			this.YAngleTrackBar.Name = "YAngleTrackBar";
			this.YAngleTrackBar.Size = new System.Drawing.Size(176, 23);
			this.YAngleTrackBar.Step = 10;
			this.YAngleTrackBar.TabIndex = 7;
			this.YAngleTrackBar.Value = 0;
			this.YAngleTrackBar.ValueChanged += new System.EventHandler(this.YAngleTrackBar_ValueChanged);
			// 
			// WallWidthTrackBar
			// 
			this.WallWidthTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.WallWidthTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.WallWidthTrackBar.Intervals = 500;
			this.WallWidthTrackBar.LabelAttachment = this.AreaLayoutWallWidthValuelabel;
			this.WallWidthTrackBar.Location = new System.Drawing.Point(272, 66);
			this.WallWidthTrackBar.Maximum = 30;
			this.WallWidthTrackBar.Name = "WallWidthTrackBar";
			this.WallWidthTrackBar.Size = new System.Drawing.Size(176, 23);
			this.WallWidthTrackBar.Step = 10;
			this.WallWidthTrackBar.TabIndex = 4;
			this.WallWidthTrackBar.Value = 0;
			this.WallWidthTrackBar.ValueChanged += new System.EventHandler(this.WallWidthTrackBar_ValueChanged);
			// 
			// PerspectiveTrackBar
			// 
			this.PerspectiveTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.PerspectiveTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.PerspectiveTrackBar.Intervals = 500;
			this.PerspectiveTrackBar.LabelAttachment = this.AreaLayoutPerspectiveValuelabel;
			this.PerspectiveTrackBar.Location = new System.Drawing.Point(272, 121);
			this.PerspectiveTrackBar.Name = "PerspectiveTrackBar";
			this.PerspectiveTrackBar.Size = new System.Drawing.Size(176, 23);
			this.PerspectiveTrackBar.Step = 10;
			this.PerspectiveTrackBar.TabIndex = 3;
			this.PerspectiveTrackBar.Value = 0;
			this.PerspectiveTrackBar.ValueChanged += new System.EventHandler(this.PerspectiveTrackBar_ValueChanged);
			// 
			// DepthTrackBar
			// 
			this.DepthTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.DepthTrackBar.Intervals = 500;
			this.DepthTrackBar.LabelAttachment = this.AreaLayoutDepthValuelabel;
			this.DepthTrackBar.Location = new System.Drawing.Point(64, 66);
			this.DepthTrackBar.Maximum = 500;
			this.DepthTrackBar.Name = "DepthTrackBar";
			this.DepthTrackBar.Size = new System.Drawing.Size(160, 23);
			this.DepthTrackBar.Step = 10;
			this.DepthTrackBar.TabIndex = 5;
			this.DepthTrackBar.Value = 0;
			this.DepthTrackBar.ValueChanged += new System.EventHandler(this.DepthTrackBar_ValueChanged);
			// 
			// XAngleTrackBar
			// 
			this.XAngleTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.XAngleTrackBar.Intervals = 500;
			this.XAngleTrackBar.LabelAttachment = this.RotationXangleValueLabel;
			this.XAngleTrackBar.Location = new System.Drawing.Point(64, 188);
			this.XAngleTrackBar.Maximum = 90;
			this.XAngleTrackBar.Minimum = -90;
			this.XAngleTrackBar.Name = "XAngleTrackBar";
			this.XAngleTrackBar.Size = new System.Drawing.Size(160, 23);
			this.XAngleTrackBar.Step = 10;
			this.XAngleTrackBar.TabIndex = 6;
			this.XAngleTrackBar.Value = 0;
			this.XAngleTrackBar.ValueChanged += new System.EventHandler(this.XAngleTrackBar_ValueChanged);
			// 
			// AreaBorderWidthTrackBar
			// 
			this.AreaBorderWidthTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.AreaBorderWidthTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.AreaBorderWidthTrackBar.Intervals = 500;
			this.AreaBorderWidthTrackBar.LabelAttachment = this.AreaBorderValueLabel;
			this.AreaBorderWidthTrackBar.Location = new System.Drawing.Point(272, 315);
			this.AreaBorderWidthTrackBar.Maximum = 10;
			this.AreaBorderWidthTrackBar.Name = "AreaBorderWidthTrackBar";
			this.AreaBorderWidthTrackBar.Size = new System.Drawing.Size(176, 23);
			this.AreaBorderWidthTrackBar.Step = 10;
			this.AreaBorderWidthTrackBar.TabIndex = 10;
			this.AreaBorderWidthTrackBar.Value = 0;
			this.AreaBorderWidthTrackBar.ValueChanged += new System.EventHandler(this.AreaBorderWidthTrackBar_ValueChanged);			
			// 
			// AreaEditor
			// 
			this.Controls.Add(this.XAngleLabel);
			this.Controls.Add(this.AreaBorderWidthTrackBar);
			this.Controls.Add(this.RotationXangleValueLabel);
			this.Controls.Add(this.XAngleTrackBar);
			this.Controls.Add(this.YAngleLabel);
			this.Controls.Add(this.AreaLayoutDepthValuelabel);
			this.Controls.Add(this.DepthTrackBar);
			this.Controls.Add(this.PerspectiveCheckBox);
			this.Controls.Add(this.AreaLayoutPerspectiveValuelabel);
			this.Controls.Add(this.PerspectiveTrackBar);
			this.Controls.Add(this.RotationYAngleValueLabel);
			this.Controls.Add(this.AreaLayoutWallWidthValuelabel);
			this.Controls.Add(this.WallWidthLabel);
			this.Controls.Add(this.WallWidthTrackBar);
			this.Controls.Add(this.YAngleTrackBar);
			this.Controls.Add(this.AreaBorderColorCanvas);
			this.Controls.Add(this.AreaFillColorGradientControl);
			this.Controls.Add(this.separatorLine4);
			this.Controls.Add(this.separatorLine3);
			this.Controls.Add(this.separatorLine2);
			this.Controls.Add(this.separatorLine1);
			this.Controls.Add(this.ClusteredCheckBox);
			this.Controls.Add(this.ThreeDimensionsCheckbox);
			this.Controls.Add(this.DepthLabel);
			this.Controls.Add(this.AreaLayoutLabel);
			this.Controls.Add(this.RotationLabel);
			this.Controls.Add(this.AreaBorderLabel);
			this.Controls.Add(this.AreaFillLabel);
			this.Controls.Add(this.AreaBorderComboBox);
			this.Controls.Add(this.AreaFillComboBox);
			this.Controls.Add(this.AreaFillStyleComboBox);
			this.Controls.Add(this.AreaBorderStyleLabel);
			this.Controls.Add(this.AreaBorderWidthLabel);
			this.Controls.Add(this.FillLabel);
			this.Controls.Add(this.AreaFillStyleLabel);
			this.Controls.Add(this.AreaBorderColorLabel);
			this.Controls.Add(this.AreaFillColorLabel);
			this.Controls.Add(this.AreaBorderValueLabel);
			this.Name = "AreaEditor";
			this.Size = new System.Drawing.Size(472, 392);
			this.ResumeLayout(false);
		}
		#endregion
		internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
		{
			this.oChart = chart;
		}
		/// <summary>
		/// Loads The View.
		/// </summary>
		internal void LoadView(Dundas.Charting.WinControl.Chart chart)
		{
			this.oEnableEvents = false;
			this.oChart = chart;
			this.ThreeDimensionsCheckbox.Checked = chart.ChartAreas["Default"].Area3DStyle.Enable3D;
			this.ClusteredCheckBox.Checked = chart.ChartAreas["Default"].Area3DStyle.Clustered;
			this.PerspectiveCheckBox.Checked = chart.ChartAreas["Default"].Area3DStyle.Perspective > 0;
			this.PerspectiveTrackBar.ValueWithNoTimer = chart.ChartAreas["Default"].Area3DStyle.Perspective;
			this.AreaLayoutPerspectiveValuelabel.Text = this.PerspectiveTrackBar.Value.ToString();
			this.DepthTrackBar.ValueWithNoTimer = chart.ChartAreas["Default"].Area3DStyle.PointDepth;
			this.AreaLayoutDepthValuelabel.Text = this.DepthTrackBar.Value.ToString();
			this.WallWidthTrackBar.ValueWithNoTimer = chart.ChartAreas["Default"].Area3DStyle.WallWidth;
			this.AreaLayoutWallWidthValuelabel.Text = this.WallWidthTrackBar.Value.ToString();
			this.XAngleTrackBar.ValueWithNoTimer = chart.ChartAreas["Default"].Area3DStyle.XAngle;
			this.RotationXangleValueLabel.Text = this.XAngleTrackBar.Value.ToString();
			this.YAngleTrackBar.ValueWithNoTimer = chart.ChartAreas["Default"].Area3DStyle.YAngle;
			this.RotationYAngleValueLabel.Text = this.YAngleTrackBar.Value.ToString();

			this.AreaFillComboBox.Items.Clear();
			this.AreaFillComboBox.Items.AddRange(System.Enum.GetNames(typeof(GradientType)));
			this.AreaFillComboBox.Items.RemoveAt(0);
			this.AreaFillComboBox.Items.Insert(0,"Solid");
			this.AreaFillComboBox.SelectedIndex = (int)chart.ChartAreas["Default"].BackGradientType;
	
			this.AreaFillStyleComboBox.Items.Clear();
			this.AreaFillStyleComboBox.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
			this.AreaFillStyleComboBox.SelectedIndex = (int)chart.ChartAreas["Default"].BackHatchStyle;

			
			if(!this.ThreeDimensionsCheckbox.Checked)
			{
				this.AreaFillColorGradientControl.EndColor = chart.ChartAreas["Default"].BackColor;
				if(this.AreaFillComboBox.SelectedIndex>0 || this.AreaFillStyleComboBox.SelectedIndex>0)
				{
					this.AreaFillColorGradientControl.StartColor = chart.ChartAreas["Default"].BackColor;
					this.AreaFillColorGradientControl.EndColor = chart.ChartAreas["Default"].BackGradientEndColor;
				}				
			}
			else
			{
				this.AreaFillColorGradientControl.EndColor = chart.ChartAreas["Default"].BackColor;
			}
					
			this.AreaBorderComboBox.Items.Clear();
			this.AreaBorderComboBox.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
			this.AreaBorderComboBox.Items.RemoveAt(0);
			this.AreaBorderComboBox.Items.Insert(0,"No Border");
			this.AreaBorderComboBox.SelectedIndex = (int)chart.ChartAreas["Default"].BorderStyle;

			this.AreaBorderWidthTrackBar.ValueWithNoTimer = chart.ChartAreas["Default"].BorderWidth;
			this.AreaBorderValueLabel.Text = this.AreaBorderWidthTrackBar.Value.ToString();

			
			this.AreaBorderColorCanvas.Enabled = AreaBorderColorLabel.Enabled = this.AreaBorderComboBox.SelectedIndex>0;
			this.AreaBorderWidthTrackBar.Enabled = AreaBorderWidthLabel.Enabled = this.AreaBorderComboBox.SelectedIndex>0;
			

			this.AreaBorderColorCanvas.EndColor = chart.ChartAreas["Default"].BorderColor;

			if(this.AreaFillComboBox.SelectedIndex == 0 && this.AreaFillStyleComboBox.SelectedIndex==0)
			{
				this.AreaFillColorGradientControl.OneColorState = true;				
			}
			else
			{
				this.AreaFillColorGradientControl.OneColorState = false;
			}

			this.AreaBorderColorCanvas.OneColorState = true;

			this.Enable3dRelated();

			this.oEnableEvents = true;
		}


		internal void UpdateView(Dundas.Charting.WinControl.Chart chart)
		{}	



		private void Enable3dRelated()
		{
			this.oEnableEvents = false;
			this.PerspectiveTrackBar.Enabled = AreaLayoutPerspectiveValuelabel.Enabled = this.PerspectiveCheckBox.Checked;
			
			if ( oChart.Series.Count > 0 && (oChart.Series[0].Type == SeriesChartType.StackedArea || oChart.Series[0].Type == SeriesChartType.StackedArea100))
			{
				this.WallWidthTrackBar.Enabled = WallWidthLabel.Enabled = false;
				this.PerspectiveCheckBox.Enabled = false;
				this.ClusteredCheckBox.Enabled =false;
			}
			else
			{

			this.WallWidthTrackBar.Enabled = this.WallWidthLabel.Enabled = ThreeDimensionsCheckbox.Checked;
			this.PerspectiveCheckBox.Enabled = this.ThreeDimensionsCheckbox.Checked;
			this.ClusteredCheckBox.Enabled = this.ThreeDimensionsCheckbox.Checked;
			}


			this.XAngleTrackBar.Enabled = XAngleLabel.Enabled = RotationXangleValueLabel.Enabled = this.ThreeDimensionsCheckbox.Checked;
			this.YAngleTrackBar.Enabled = YAngleLabel.Enabled = RotationYAngleValueLabel.Enabled = this.ThreeDimensionsCheckbox.Checked;
			this.DepthTrackBar.Enabled = this.AreaLayoutDepthValuelabel.Enabled = this.ThreeDimensionsCheckbox.Checked;
			
			this.AreaFillComboBox.Enabled = FillLabel.Enabled = !this.ThreeDimensionsCheckbox.Checked;
			this.AreaFillStyleComboBox.Enabled = AreaFillStyleLabel.Enabled = !this.ThreeDimensionsCheckbox.Checked;
			
			//The Border attributes cannot be changed when 3d is checked
			this.AreaBorderComboBox.Enabled = AreaBorderStyleLabel.Enabled = !this.ThreeDimensionsCheckbox.Checked;
			this.AreaBorderColorCanvas.Enabled = AreaBorderColorLabel.Enabled = !this.ThreeDimensionsCheckbox.Checked;
			this.AreaBorderWidthTrackBar.Enabled = AreaBorderWidthLabel.Enabled = AreaBorderValueLabel.Enabled = !this.ThreeDimensionsCheckbox.Checked;
			

			if(!this.ThreeDimensionsCheckbox.Checked)
			{
				if(this.AreaFillComboBox.SelectedIndex == 0 && this.AreaFillStyleComboBox.SelectedIndex==0)
				{
					this.AreaFillColorGradientControl.OneColorState = true;
				}
				else
				{
					this.AreaFillColorGradientControl.OneColorState = false;
				}
			}
			else
			{
				this.AreaFillColorGradientControl.OneColorState = true;
			}

			this.oEnableEvents = true;
		}

		private void ThreeDimensionsCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!this.oEnableEvents)
			{
				return;
			}
			else
			{
				this.Enable3dRelated();
				for(int i=0; i<this.oChart.ChartAreas.Count; i++)
				{
					this.oChart.ChartAreas[i].Area3DStyle.Enable3D = this.ThreeDimensionsCheckbox.Checked;
				}
				this.ClusteredCheckBox.Enabled = this.ThreeDimensionsCheckbox.Checked;
				(this.ParentForm as ChartPreferences).UpdateChart();
				(this.ParentForm as ChartPreferences).UpdateTabs(oChart);
			}
		}

		private void AreaEditor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle lrect = new Rectangle(this.Location,this.Size);
			LinearGradientBrush brushgradiantbackground = new LinearGradientBrush(lrect,CColors.XPPanelLightColor,CColors.XPPanelDarkColor,270);
			brushgradiantbackground.SetSigmaBellShape(0.0f);
			e.Graphics.FillRectangle(brushgradiantbackground,lrect);
			brushgradiantbackground.Dispose();

		}

		private void PerspectiveCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents)
			{
				return;
			}
			if(!this.PerspectiveCheckBox.Checked)
			{
				this.oChart.ChartAreas[0].Area3DStyle.Perspective = 0;
			}
			else
			{
				this.oChart.ChartAreas[0].Area3DStyle.Perspective = this.PerspectiveTrackBar.Value;
			}
			this.PerspectiveTrackBar.Enabled = this.AreaLayoutPerspectiveValuelabel.Enabled = this.PerspectiveCheckBox.Checked;
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void PerspectiveTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(!this.oEnableEvents || this.oChart == null)
			{
				return;
			}
			this.AreaLayoutPerspectiveValuelabel.Text = this.PerspectiveTrackBar.Value.ToString();
			for(int i = 0; i<this.oChart.ChartAreas.Count; i++)
			{
				this.oChart.ChartAreas[i].Area3DStyle.Perspective = this.PerspectiveTrackBar.Value;
			}
			
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void DepthTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents || this.oChart == null)
			{
				return;
			}
			this.AreaLayoutDepthValuelabel.Text = this.DepthTrackBar.Value.ToString();
			for(int i = 0; i<oChart.ChartAreas.Count; i++)
			{
				this.oChart.ChartAreas[i].Area3DStyle.PointDepth = DepthTrackBar.Value;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void WallWidthTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(!this.oEnableEvents || this.oChart == null)
			{
				return;
			}
			this.AreaLayoutWallWidthValuelabel.Text = this.WallWidthTrackBar.Value.ToString();
			for(int i = 0; i<this.oChart.ChartAreas.Count; i++)
			{
				this.oChart.ChartAreas[i].Area3DStyle.WallWidth = this.WallWidthTrackBar.Value;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void DepthGapTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(!this.oEnableEvents)
			{
				return;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void XAngleTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents || this.oChart == null)
			{
				return;
			}
			this.RotationXangleValueLabel.Text = this.XAngleTrackBar.Value.ToString();
			for(int i = 0; i<this.oChart.ChartAreas.Count;i++)
			{
				oChart.ChartAreas[i].Area3DStyle.XAngle = this.XAngleTrackBar.Value;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void YAngleTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents || this.oChart == null)
			{
				return;
			}
			this.RotationYAngleValueLabel.Text = this.YAngleTrackBar.Value.ToString();
			for(int i = 0; i<this.oChart.ChartAreas.Count;i++)
			{
				oChart.ChartAreas[i].Area3DStyle.YAngle = YAngleTrackBar.Value;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void AreaBorderWidthTrackBar_ValueChanged(object sender, EventArgs e)
		{
			if(!oEnableEvents || this.oChart == null)
			{
				return;
			}
			this.AreaBorderValueLabel.Text = this.AreaBorderWidthTrackBar.Value.ToString();

			this.oChart.ChartAreas["Default"].BorderWidth = this.AreaBorderWidthTrackBar.Value;

			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void AreaFillComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents)	
			{
				return;
			}

			this.oChart.ChartAreas["Default"].BackGradientType = (GradientType)this.AreaFillComboBox.SelectedIndex;
			this.oEnableEvents = false;
			if(this.AreaFillComboBox.SelectedIndex!=0)
			{
				this.oChart.ChartAreas["Default"].BackHatchStyle = ChartHatchStyle.None;
				this.AreaFillStyleComboBox.SelectedIndex=0;
			}

			this.oEnableEvents = true;
			if(this.AreaFillComboBox.SelectedIndex == 0 && this.AreaFillStyleComboBox.SelectedIndex==0)			
			{
				this.AreaFillColorGradientControl.OneColorState = true;
				this. AreaFillColorGradientControl.SelectedColor = this.oChart.ChartAreas["Default"].BackColor;
			}
			else
			{
				this.AreaFillColorGradientControl.OneColorState = false;
				this.oChart.ChartAreas["Default"].BackColor = AreaFillColorGradientControl.StartColor;
				
				this.oChart.ChartAreas["Default"].BackGradientEndColor = AreaFillColorGradientControl.EndColor; 
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}
		
		private void AreaFillStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents)
			{
				return;
			}
			this.oChart.ChartAreas["Default"].BackHatchStyle = (ChartHatchStyle)this.AreaFillStyleComboBox.SelectedIndex;
			this.oEnableEvents = false;
			this.oChart.ChartAreas["Default"].BackGradientType = GradientType.None;
			this.AreaFillComboBox.SelectedIndex=0;
			this.oEnableEvents = true;
			if(this.AreaFillComboBox.SelectedIndex == 0 && this.AreaFillStyleComboBox.SelectedIndex==0)			
			{
				this.AreaFillColorGradientControl.OneColorState = true;
				this. AreaFillColorGradientControl.SelectedColor = this.oChart.ChartAreas["Default"].BackColor;
			}
			else
			{
				this.AreaFillColorGradientControl.OneColorState = false;
				this.AreaFillColorGradientControl.StartColor = this.oChart.ChartAreas["Default"].BackColor;
				this.AreaFillColorGradientControl.EndColor = this.oChart.ChartAreas["Default"].BackGradientEndColor;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void AreaFillColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
		{
			if(!oEnableEvents)
			{
				return;
			}
			ChartArea chartAreaDefault = oChart.ChartAreas["Default"];
			if(!this.ThreeDimensionsCheckbox.Checked)
			{
				if(this.AreaFillColorGradientControl.OneColorState)
				{
					chartAreaDefault.BackColor = this.AreaFillColorGradientControl.EndColor;
				}
				else
				{
					chartAreaDefault.BackColor = this.AreaFillColorGradientControl.StartColor;
					chartAreaDefault.BackGradientEndColor = this.AreaFillColorGradientControl.EndColor;
				}
			}
			else
			{
				chartAreaDefault.BackColor = this.AreaFillColorGradientControl.EndColor;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}
		private void AreaBorderComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!oEnableEvents)
			{
				return;
			}
			if(this.oChart.ChartAreas["Default"].BorderStyle == ChartDashStyle.NotSet 
				&& this.oChart.ChartAreas["Default"].BorderColor == Color.Empty
				&& this.AreaBorderComboBox.SelectedIndex>0)
			{
				this.oChart.ChartAreas["Default"].BorderColor = Color.Black;
				this.AreaBorderColorCanvas.EndColor = Color.Black;
				
				if(this.oChart.ChartAreas["Default"].BorderWidth == 0)
				{
					this.oChart.ChartAreas["Default"].BorderWidth = 1;
					this.AreaBorderWidthTrackBar.Value = 1;
					this.AreaBorderValueLabel.Text = "1";
				}
			}
			this.oChart.ChartAreas["Default"].BorderStyle = (ChartDashStyle)this.AreaBorderComboBox.SelectedIndex;
			this.AreaBorderColorCanvas.OneColorState = true;
			this.AreaBorderColorCanvas.Enabled = AreaBorderColorLabel.Enabled = this.AreaBorderComboBox.SelectedIndex>0;
			this.AreaBorderWidthTrackBar.Enabled = AreaBorderWidthLabel.Enabled = this.AreaBorderValueLabel.Enabled = this.AreaBorderComboBox.SelectedIndex>0;
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void ClusteredCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if(!oEnableEvents)
			{
				return;
			}
			for(int i=0; i<oChart.ChartAreas.Count; i++)
			{
				this.oChart.ChartAreas[i].Area3DStyle.Clustered = ClusteredCheckBox.Checked;
			}
			(this.ParentForm as ChartPreferences).UpdateChart();
		}


		private void AreaBorderColorCanvas_SelectedColorChangedEvent(Color selectedColor)
		{
			if(!oEnableEvents)
			{
				return;
			}
			this.oChart.ChartAreas["Default"].BorderColor = selectedColor; 
			(this.ParentForm as ChartPreferences).UpdateChart();
		}

		private void PerspectiveTrackBar2_Scroll(object sender, System.EventArgs e)
		{
		
		}

		private void separatorLine2_Load(object sender, System.EventArgs e)
		{
		
		}

		
	}
}
