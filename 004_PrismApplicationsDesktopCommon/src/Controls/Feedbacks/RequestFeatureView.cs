/*
 * Gathers a feature request in a floating view of fixed size: the section, its importance, contact
 * permission and a free-text description. Send packs these into a PrismExceptionWrap tagged
 * "UserReport.Feature" and hands it to ErrorReporting.ReportException. The wrapper's ClassName,
 * MethodName, UserComment and AdditionalInfo fields hold the area, importance, contact answer and
 * text. It then closes the hosting form and shows a brief "Thanks!!" tooltip at the Send button's
 * screen centre, while Close just shuts the parent frame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using System.Drawing;
using DevComponents.DotNetBar;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Applications.Desktop.Common.Controls.Feedbacks
{
	public class RequestFeatureView : FloatingView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox _contact;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.LabelX _lbl_area;
		private DevComponents.DotNetBar.LabelX _lbl_synctitle;
		private System.Windows.Forms.ComboBox _severe;
		private System.Windows.Forms.ComboBox _area;
		private System.Windows.Forms.Button _reportBtn;
		private System.Windows.Forms.Button _cancel;
		private System.Windows.Forms.TextBox _textbox;
		public RequestFeatureView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			this.InitializeComponent();
			
			// Default, minimum and maximum size all equal the designer size, fixing the frame at
			// 462×365.
			ViewDefaultSize = MinSize = MaxSize = this.Size;
			FloatingFrameType = FloatingFrameType.NoToolbarsAndStatusBar;
			Title = "Request A Feature ";
			SubTitle = "tell us in your own words what you think is missing...";

			// Preselects "Other... " (the last of nine areas), importance "Low" and contact "Yes".
			// Send dereferences each SelectedItem.
			this._area.SelectedIndex = this._area.Items.Count - 1;
			this._severe.SelectedIndex = 0;
			this._contact.SelectedIndex = 0;

			base.OKButton = this._reportBtn;
			base.CancelButton = this._cancel;
		}
		/// <summary>
		/// The parameterless overload only builds the controls and applies no size limits, titles,
		/// defaults or OK/Cancel wiring.
		/// </summary>
		public RequestFeatureView() : base() { this.InitializeComponent();}
		private void _textbox_TextChanged(object sender, EventArgs e)
		{
			this._reportBtn.Enabled = this._textbox.Text.Length > 0;
		}
		private void _cancel_Click(object sender, EventArgs e)
		{
			base.ParentFrame.Close();
		}
		private void _reportBtn_Click(object sender, EventArgs e)
		{
			// Stack trace, type and inner message are blanked, so the report carries only the form
			// fields set below.
			PrismExceptionWrap wrapedEx = new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(new Exception(string.Empty), true, "UserReport.Feature");

			wrapedEx.StackTrace = string.Empty;
			wrapedEx.ExceptionType = string.Empty;
			wrapedEx.InnerExceptionMessage = string.Empty;
			wrapedEx.ClassName = this._area.SelectedItem.ToString();
			wrapedEx.MethodName = this._severe.SelectedItem.ToString();
			wrapedEx.UserComment = this._contact.SelectedItem.ToString();
			wrapedEx.AdditionalInfo = this._textbox.Text;
			ErrorReporting.ReportException(wrapedEx);
			
			StringBuilder sb = new StringBuilder();

			TooltipData.AppendHeaderText(sb, "Thanks!!");
		
			TooltipData toolTip = new TooltipData(sb.ToString());

			// Takes the centre of Send in client coordinates, for example 295 + 75/2 = 332 and 331
			// + 23/2 = 342 at designer size. It is mapped to the screen before ParentForm.Close().
			int pX = this._reportBtn.Left + (this._reportBtn.Width / 2);
			int pY = this._reportBtn.Top + (this._reportBtn.Height / 2);

			toolTip.Location = this.PointToScreen(new Point(pX, pY));
			toolTip.HorizontalAlignment = TooltipHorizontallAlignment.Center;
			toolTip.VerticalAlignment = TooltipVerticalAlignment.Center;
			toolTip.SupportSwitch = false;
			toolTip.AutoHideInterval = 350;
			toolTip.AllowMouseOver = true;
			this.ParentForm.Close();
			this._env.TooltipManager.Show(toolTip);
		}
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
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._contact = new System.Windows.Forms.ComboBox();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this._lbl_area = new DevComponents.DotNetBar.LabelX();
			this._lbl_synctitle = new DevComponents.DotNetBar.LabelX();
			this._severe = new System.Windows.Forms.ComboBox();
			this._area = new System.Windows.Forms.ComboBox();
			this._reportBtn = new System.Windows.Forms.Button();
			this._cancel = new System.Windows.Forms.Button();
			this._textbox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _contact
			// 
			this._contact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._contact.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._contact.FormattingEnabled = true;
			this._contact.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this._contact.Location = new System.Drawing.Point(319, 73);
			this._contact.Name = "_contact";
			this._contact.Size = new System.Drawing.Size(135, 21);
			this._contact.TabIndex = 2;
			// 
			// labelX2
			// 
			this.labelX2.AutoSize = true;
			this.labelX2.BackColor = System.Drawing.Color.Transparent;
			this.labelX2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelX2.ForeColor = System.Drawing.Color.Navy;
			this.labelX2.Location = new System.Drawing.Point(8, 75);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(280, 15);
			this.labelX2.TabIndex = 53;
			this.labelX2.Text = "May we contact you if we require further details?";
			this.labelX2.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// labelX1
			// 
			this.labelX1.AutoSize = true;
			this.labelX1.BackColor = System.Drawing.Color.Transparent;
			this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelX1.ForeColor = System.Drawing.Color.Navy;
			this.labelX1.Location = new System.Drawing.Point(8, 42);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(260, 15);
			this.labelX1.TabIndex = 52;
			this.labelX1.Text = "How important would you say this feature is?";
			this.labelX1.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// _lbl_area
			// 
			this._lbl_area.AutoSize = true;
			this._lbl_area.BackColor = System.Drawing.Color.Transparent;
			this._lbl_area.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this._lbl_area.ForeColor = System.Drawing.Color.Navy;
			this._lbl_area.Location = new System.Drawing.Point(8, 10);
			this._lbl_area.Name = "_lbl_area";
			this._lbl_area.Size = new System.Drawing.Size(298, 15);
			this._lbl_area.TabIndex = 51;
			this._lbl_area.Text = " What section would you say this feature relates to?";
			this._lbl_area.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// _lbl_synctitle
			// 
			this._lbl_synctitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._lbl_synctitle.AutoSize = true;
			this._lbl_synctitle.BackColor = System.Drawing.Color.Transparent;
			this._lbl_synctitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this._lbl_synctitle.ForeColor = System.Drawing.Color.Navy;
			this._lbl_synctitle.Location = new System.Drawing.Point(8, 119);
			this._lbl_synctitle.Name = "_lbl_synctitle";
			this._lbl_synctitle.Size = new System.Drawing.Size(168, 15);
			this._lbl_synctitle.TabIndex = 50;
			this._lbl_synctitle.Text = "Describe the feature in detail";
			this._lbl_synctitle.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// _severe
			// 
			this._severe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._severe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._severe.FormattingEnabled = true;
			this._severe.Items.AddRange(new object[] {
            "Low",
            "Medium",
            "High",
            "Must!"});
			this._severe.Location = new System.Drawing.Point(319, 40);
			this._severe.Name = "_severe";
			this._severe.Size = new System.Drawing.Size(135, 21);
			this._severe.TabIndex = 1;
			// 
			// _area
			// 
			this._area.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._area.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._area.FormattingEnabled = true;
			this._area.Items.AddRange(new object[] {
            "Widgets",
            "Question Composition + Filters",
            "Data Layout Editor",
            "Formula Editor",
            "Task Pane Views",
            "Modal Dialogs",
            "Menus & Toolbar",
            "Usability Improvement",
            "Other... "});
			this._area.Location = new System.Drawing.Point(319, 10);
			this._area.Name = "_area";
			this._area.Size = new System.Drawing.Size(135, 21);
			this._area.TabIndex = 0;
			// 
			// _reportBtn
			// 
			this._reportBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._reportBtn.Location = new System.Drawing.Point(295, 331);
			this._reportBtn.Name = "_reportBtn";
			this._reportBtn.Size = new System.Drawing.Size(75, 23);
			this._reportBtn.TabIndex = 4;
			this._reportBtn.Text = "&Send";
			this._reportBtn.UseVisualStyleBackColor = false;
			this._reportBtn.Click += new System.EventHandler(this._reportBtn_Click);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.Location = new System.Drawing.Point(376, 331);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.TabIndex = 5;
			this._cancel.Text = "&Close";
			this._cancel.UseVisualStyleBackColor = false;
			this._cancel.Click += new System.EventHandler(this._cancel_Click);
			// 
			// _textbox
			// 
			this._textbox.AcceptsReturn = true;
			this._textbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._textbox.Location = new System.Drawing.Point(8, 140);
			this._textbox.Multiline = true;
			this._textbox.Name = "_textbox";
			this._textbox.Size = new System.Drawing.Size(446, 181);
			this._textbox.TabIndex = 3;
			this._textbox.TextChanged += new System.EventHandler(this._textbox_TextChanged);
			// 
			// RequestFeatureView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._contact);
			this.Controls.Add(this.labelX2);
			this.Controls.Add(this.labelX1);
			this.Controls.Add(this._lbl_area);
			this.Controls.Add(this._lbl_synctitle);
			this.Controls.Add(this._severe);
			this.Controls.Add(this._area);
			this.Controls.Add(this._reportBtn);
			this.Controls.Add(this._cancel);
			this.Controls.Add(this._textbox);
			this.Margin = new System.Windows.Forms.Padding(8);
			this.Name = "RequestFeatureView";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(462, 365);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
