/*
 * Edits the title of one axis in a Dundas chart's "Default" chart area: its text, font, color and
 * alignment. LoadView lists that area's axes, selects the first one, and calls UpdateAxis, which
 * copies the axis's title settings into the controls. Each control's change handler writes its
 * value back to the selected axis and asks the parent ChartPreferences form to refresh the chart.
 * The shared isLoaded flag makes those handlers return early while code is filling the controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.Common;
using DevComponents.DotNetBar;
using Dundas.Charting.WinControl;
using LanveRel.Visualization.CustomControls;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
	public class TitlesEditor : ChartTabBase
	{
		private System.Windows.Forms.Label LabelFillColorLabel;
		private System.Windows.Forms.Label LabelAlignmentAlignmentLabel;
		private System.Windows.Forms.ComboBox SelectAxisComboBox;
		private System.Windows.Forms.Label SelectAxisLabel;
		private System.Windows.Forms.Label TitleTextLabel;
		private System.Windows.Forms.Button SetFontButton;
		private System.Windows.Forms.Label TitleFontLabel;
		private System.Windows.Forms.Label TextLabel;
		private System.Windows.Forms.Label TitleAlignmentLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private System.Windows.Forms.ComboBox TitleAlignmentCombobox;
		/// <summary>
		/// The axis that every change handler writes to. LoadView, ChangeChartReference and the
		/// axis combo box handler reassign it.
		/// </summary>
		private Axis oSelectedAxis;
		/// <summary>
		/// False while controls are being filled by code or before a chart with series is loaded.
		/// Every handler returns early while it is false.
		/// </summary>
		private bool isLoaded;
		private SeparatorLine separatorLine1;
		private SeparatorLine separatorLine2;
		private GradientColorPicker TitleColorGradientControl;
		private SuperTooltip PanelTooltip;
		private DevComponents.DotNetBar.Controls.TextBoxX TextTextBox;
		//-------------------------------------------------------------------------------------
		#region Public properties
		/// <summary>
		/// Editor constructor
		/// </summary>
		public TitlesEditor()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			for (int nI=0; nI<this.Controls.Count; nI++)
			{
				// Check boxes are excluded from the visual style setting; every other child
				// control gets it.
				if (!(this.Controls[nI] is CheckBox))
					VisualStylesPainter.SetVisualStyleSupport(this.Controls[nI], true); 
			}
			Paint += new PaintEventHandler(TitlesEditor_Paint);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Public methods
		//-------------------------------------------------------------------------------------
		internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
		{
			oChart = chart;
			// The new chart is only read after a successful load. The same combo box index is
			// reused, so it picks whichever axis sits at that position in the new chart's
			// "Default" area.
			if (isLoaded)
				oSelectedAxis = oChart.ChartAreas["Default"].Axes[SelectAxisComboBox.SelectedIndex];
		}
		internal void LoadView(Dundas.Charting.WinControl.Chart chart)
		{
            // Clearing the flag first means that setting SelectedIndex below fires the axis
            // handler, which returns without writing to the chart.
            isLoaded = false;
			oChart = chart;
			this.SelectAxisComboBox.Items.Clear();
			// With no series both combo boxes stay unfilled and isLoaded ends false, so all edits
			// are ignored.
			if (this.oChart.Series.Count>0)
			{
				for (int nI=0; nI<this.oChart.ChartAreas["Default"].Axes.Length; nI++)
				{
					this.SelectAxisComboBox.Items.Add(this.oChart.ChartAreas["Default"].Axes[nI].Name);
				}
				this.TitleAlignmentCombobox.Items.Clear();
				// The names are added in enum value order, so a combo index equals the
				// StringAlignment value.
				this.TitleAlignmentCombobox.Items.AddRange(System.Enum.GetNames(typeof (System.Drawing.StringAlignment)));
				Dundas.Charting.WinControl.Axis axis = this.oChart.ChartAreas["Default"].Axes[0];
				// Axes[0] is taken as the default selection to match this index.
				SelectAxisComboBox.SelectedIndex = 0;
				this.oSelectedAxis = axis;
				this.UpdateAxis(axis);
			}
			isLoaded = this.oChart.Series.Count>0;
		}
		#endregion
		#region Private methods
		private void UpdateAxis(Axis axis)
		{
            // The flag is set back to true at the end whatever its earlier value, so callers see
            // the editor as loaded afterwards.
            isLoaded = false;
			this.TextTextBox.Text = axis.Title;
			this.TitleColorGradientControl.EndColor = axis.TitleColor;
			
			// The cast relies on the enum ordering: TitleAlignment Center (value 1) selects index
			// 1, "Center".
			this.TitleAlignmentCombobox.SelectedIndex = (int) axis.TitleAlignment;
			isLoaded = true;
		}
		//-------------------------------------------------------------------------------------
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.LabelFillColorLabel = new System.Windows.Forms.Label();
			this.TitleAlignmentCombobox = new System.Windows.Forms.ComboBox();
			this.LabelAlignmentAlignmentLabel = new System.Windows.Forms.Label();
			this.TitleAlignmentLabel = new System.Windows.Forms.Label();
			this.SelectAxisComboBox = new System.Windows.Forms.ComboBox();
			this.SelectAxisLabel = new System.Windows.Forms.Label();
			this.TitleTextLabel = new System.Windows.Forms.Label();
			this.SetFontButton = new System.Windows.Forms.Button();
			this.TitleFontLabel = new System.Windows.Forms.Label();
			this.TextLabel = new System.Windows.Forms.Label();
			this.separatorLine1 = new SeparatorLine();
			this.separatorLine2 = new SeparatorLine();
			this.TitleColorGradientControl = new GradientColorPicker();
			this.PanelTooltip = new SuperTooltip();
			this.TextTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.SuspendLayout();
			// 
			// LabelFillColorLabel
			// 
			this.LabelFillColorLabel.BackColor = System.Drawing.Color.Transparent;
			this.LabelFillColorLabel.Location = new System.Drawing.Point(40, 204);
			this.LabelFillColorLabel.Name = "LabelFillColorLabel";
			this.LabelFillColorLabel.Size = new System.Drawing.Size(40, 21);
			this.LabelFillColorLabel.TabIndex = 83;
			this.LabelFillColorLabel.Text = "Color:";
			this.LabelFillColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TitleAlignmentCombobox
			// 
			this.TitleAlignmentCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.TitleAlignmentCombobox.Location = new System.Drawing.Point(96, 285);
			this.TitleAlignmentCombobox.Name = "TitleAlignmentCombobox";
			this.TitleAlignmentCombobox.Size = new System.Drawing.Size(136, 21);
			this.TitleAlignmentCombobox.TabIndex = 4;
			this.TitleAlignmentCombobox.SelectedIndexChanged += new System.EventHandler(this.TitleAlignmentCombobox_SelectedIndexChanged);
			// 
			// LabelAlignmentAlignmentLabel
			// 
			this.LabelAlignmentAlignmentLabel.BackColor = System.Drawing.Color.Transparent;
			this.LabelAlignmentAlignmentLabel.Location = new System.Drawing.Point(40, 285);
			this.LabelAlignmentAlignmentLabel.Name = "LabelAlignmentAlignmentLabel";
			this.LabelAlignmentAlignmentLabel.Size = new System.Drawing.Size(63, 21);
			this.LabelAlignmentAlignmentLabel.TabIndex = 88;
			this.LabelAlignmentAlignmentLabel.Text = "Alignment:";
			this.LabelAlignmentAlignmentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TitleAlignmentLabel
			// 
			this.TitleAlignmentLabel.BackColor = System.Drawing.Color.Transparent;
			this.TitleAlignmentLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.TitleAlignmentLabel.Location = new System.Drawing.Point(8, 256);
			this.TitleAlignmentLabel.Name = "TitleAlignmentLabel";
			this.TitleAlignmentLabel.Size = new System.Drawing.Size(88, 16);
			this.TitleAlignmentLabel.TabIndex = 87;
			this.TitleAlignmentLabel.Text = "Text Alignment";
			// 
			// SelectAxisComboBox
			// 
			this.SelectAxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SelectAxisComboBox.Location = new System.Drawing.Point(96, 19);
			this.SelectAxisComboBox.Name = "SelectAxisComboBox";
			this.SelectAxisComboBox.Size = new System.Drawing.Size(224, 21);
			this.SelectAxisComboBox.TabIndex = 0;
			this.SelectAxisComboBox.SelectedIndexChanged += new System.EventHandler(this.SelectAxisComboBox_SelectedIndexChanged);
			// 
			// SelectAxisLabel
			// 
			this.SelectAxisLabel.BackColor = System.Drawing.Color.Transparent;
			this.SelectAxisLabel.Location = new System.Drawing.Point(8, 19);
			this.SelectAxisLabel.Name = "SelectAxisLabel";
			this.SelectAxisLabel.Size = new System.Drawing.Size(80, 21);
			this.SelectAxisLabel.TabIndex = 90;
			this.SelectAxisLabel.Text = "Select Axis:";
			this.SelectAxisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TitleTextLabel
			// 
			this.TitleTextLabel.BackColor = System.Drawing.Color.Transparent;
			this.TitleTextLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.TitleTextLabel.Location = new System.Drawing.Point(8, 76);
			this.TitleTextLabel.Name = "TitleTextLabel";
			this.TitleTextLabel.Size = new System.Drawing.Size(56, 16);
			this.TitleTextLabel.TabIndex = 93;
			this.TitleTextLabel.Text = "Title Text";
			// 
			// SetFontButton
			// 
			this.SetFontButton.Location = new System.Drawing.Point(96, 100);
			this.SetFontButton.Name = "SetFontButton";
			this.SetFontButton.Size = new System.Drawing.Size(112, 23);
			this.SetFontButton.TabIndex = 1;
			this.SetFontButton.Text = "Edit Font...";
			this.SetFontButton.Click += new System.EventHandler(this.SetFontButton_Click);
			// 
			// TitleFontLabel
			// 
			this.TitleFontLabel.BackColor = System.Drawing.Color.Transparent;
			this.TitleFontLabel.Location = new System.Drawing.Point(40, 100);
			this.TitleFontLabel.Name = "TitleFontLabel";
			this.TitleFontLabel.Size = new System.Drawing.Size(40, 23);
			this.TitleFontLabel.TabIndex = 96;
			this.TitleFontLabel.Text = "Font:";
			this.TitleFontLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TextLabel
			// 
			this.TextLabel.BackColor = System.Drawing.Color.Transparent;
			this.TextLabel.Location = new System.Drawing.Point(40, 141);
			this.TextLabel.Name = "TextLabel";
			this.TextLabel.Size = new System.Drawing.Size(40, 44);
			this.TextLabel.TabIndex = 97;
			this.TextLabel.Text = "Text:";
			this.TextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// separatorLine1
			// 
			this.separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.separatorLine1.Location = new System.Drawing.Point(64, 83);
			this.separatorLine1.Name = "separatorLine1";
			this.separatorLine1.Size = new System.Drawing.Size(400, 1);
			this.separatorLine1.TabIndex = 116;
			// 
			// separatorLine2
			// 
			this.separatorLine2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.separatorLine2.Location = new System.Drawing.Point(96, 264);
			this.separatorLine2.Name = "separatorLine2";
			this.separatorLine2.Size = new System.Drawing.Size(368, 1);
			this.separatorLine2.TabIndex = 117;
			// 
			// TitleColorGradientControl
			// 
			this.TitleColorGradientControl.Caption = "";
			this.TitleColorGradientControl.CurrentColor = System.Drawing.Color.Green;
			this.TitleColorGradientControl.EndColor = System.Drawing.Color.Green;
			this.TitleColorGradientControl.Location = new System.Drawing.Point(96, 204);
			this.TitleColorGradientControl.Name = "TitleColorGradientControl";
			this.TitleColorGradientControl.OneColorState = true;
			this.TitleColorGradientControl.SelectedColor = System.Drawing.Color.Empty;
			this.TitleColorGradientControl.ShowTransparent = true;
			this.TitleColorGradientControl.Size = new System.Drawing.Size(136, 21);
			this.TitleColorGradientControl.StartColor = System.Drawing.Color.GreenYellow;
			this.TitleColorGradientControl.TabIndex = 3;
			this.TitleColorGradientControl.SelectedColorChangedEvent += new GradientColorPicker.SelectedColorChanged(this.TitleColorGradientControl_GradientColorsUpdatedEvent);
			// 
			// PanelTooltip
			// 
			this.PanelTooltip.DefaultFont = new System.Drawing.Font("Tahoma", 8.25F);
			this.PanelTooltip.LicenseKey = "DOTNETBAR-LICENSE-KEY-PLACEHOLDER";
			this.PanelTooltip.MinimumTooltipSize = new System.Drawing.Size(150, 50);
			// 
			// TextTextBox
			// 
			this.TextTextBox.Border.Class = "TextBoxBorder";
			this.TextTextBox.Location = new System.Drawing.Point(96, 141);
			this.TextTextBox.Multiline = true;
			this.TextTextBox.Name = "TextTextBox";
			this.TextTextBox.Size = new System.Drawing.Size(360, 44);
			this.TextTextBox.TabIndex = 118;
			this.TextTextBox.TextChanged += new System.EventHandler(this.TextTextBox_TextChanged);
			// 
			// TitlesEditor
			// 
			this.Controls.Add(this.TextTextBox);
			this.Controls.Add(this.TitleColorGradientControl);
			this.Controls.Add(this.separatorLine2);
			this.Controls.Add(this.separatorLine1);
			this.Controls.Add(this.TextLabel);
			this.Controls.Add(this.TitleFontLabel);
			this.Controls.Add(this.SetFontButton);
			this.Controls.Add(this.TitleTextLabel);
			this.Controls.Add(this.SelectAxisComboBox);
			this.Controls.Add(this.SelectAxisLabel);
			this.Controls.Add(this.TitleAlignmentCombobox);
			this.Controls.Add(this.LabelAlignmentAlignmentLabel);
			this.Controls.Add(this.TitleAlignmentLabel);
			this.Controls.Add(this.LabelFillColorLabel);
			this.Name = "TitlesEditor";
			this.Size = new System.Drawing.Size(472, 392);
			this.ResumeLayout(false);

		}

		private void TitlesEditor_Paint(object sender, PaintEventArgs e)
		{
			Rectangle r = new System.Drawing.Rectangle(this.Location, this.Size);
			System.Drawing.Drawing2D.LinearGradientBrush br = 
				new System.Drawing.Drawing2D.LinearGradientBrush(r, 
				CColors.XPPanelLightColor, 
				CColors.XPPanelDarkColor, 
				270.0f);
			// The brush is disposed right after filling because it holds a GDI+ resource.
			br.SetSigmaBellShape(0f);
			e.Graphics.FillRectangle(br, r);
			br.Dispose();
		}
		#endregion
		#region Events
		private void SelectAxisComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!isLoaded)
				return;
			// Combo items were added in Axes order, so the selected index maps directly to the
			// axis.
			oSelectedAxis = oChart.ChartAreas["Default"].Axes[SelectAxisComboBox.SelectedIndex];
			UpdateAxis(oSelectedAxis);
            (ParentForm as ChartPreferences).UpdateChart();
		}
		//-------------------------------------------------------------------------------------
		private void SetFontButton_Click(object sender, System.EventArgs e)
		{
			if (!isLoaded)
				return;
			System.Windows.Forms.FontDialog font = new System.Windows.Forms.FontDialog();
			font.Font = this.oSelectedAxis.TitleFont;
			// The font is applied only when the dialog returns OK. The chart refresh below is
			// requested in either case.
			if (System.Windows.Forms.DialogResult.OK == font.ShowDialog())
			{
				this.oSelectedAxis.TitleFont = font.Font;
			}
            (ParentForm as ChartPreferences).UpdateChart();
			font.Dispose();
		}
		private void TextTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!isLoaded)
				return;
			// Every keystroke updates the axis title and triggers a chart refresh.
			this.oSelectedAxis.Title = TextTextBox.Text;
            (ParentForm as ChartPreferences).UpdateChart();
		}
		//-------------------------------------------------------------------------------------
		private void TitleAlignmentCombobox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!isLoaded)
				return;
			// Index 2 maps to StringAlignment.Far, following the same order in which LoadView
			// filled the list.
			this.oSelectedAxis.TitleAlignment = (System.Drawing.StringAlignment) this.TitleAlignmentCombobox.SelectedIndex;
            (ParentForm as ChartPreferences).UpdateChart();
		}
		//-------------------------------------------------------------------------------------
		#endregion
		private void TitleColorGradientControl_GradientColorsUpdatedEvent(Color selectedColor)
		{
			if (!isLoaded)
				return;
			// The picker passes a single color, which becomes the axis title color.
			this.oSelectedAxis.TitleColor = selectedColor;
            (ParentForm as ChartPreferences).UpdateChart();
		}
		private void TitleColorGradientControl_GradientColorsUpdatedEvent()
		{
		}

		#endregion

	}
}
