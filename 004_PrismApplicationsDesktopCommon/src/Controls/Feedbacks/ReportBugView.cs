/*
 * Collects a user bug report in a floating view of fixed size: the affected section, a severity,
 * whether contact is allowed, and a free-text description. On Send, the choices are packed into a
 * PrismExceptionWrap tagged "UserReport.Bug" and passed to ErrorReporting.ReportException, with
 * the wrapper's exception fields carrying the form values. The hosting form then closes, and a
 * short "Thanks!!" tooltip appears through the environment's tooltip manager at the Send button's
 * screen centre. Close shuts the parent frame without sending anything.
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
	public class ReportBugView : FloatingView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _textbox;
		private System.Windows.Forms.Button _cancel;
		private System.Windows.Forms.ComboBox _area;
		private System.Windows.Forms.Button _reportBtn;
		private System.Windows.Forms.ComboBox _severe;
		private LabelX _lbl_synctitle;
		private LabelX _lbl_area;
		private LabelX labelX1;
		private LabelX labelX2;
		private System.Windows.Forms.ComboBox _contact;
		public ReportBugView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			this.InitializeComponent();

			// Default, minimum and maximum size are all pinned to the designer size, so the frame
			// cannot be resized.
			ViewDefaultSize = MinSize = MaxSize = this.Size;
			FloatingFrameType = FloatingFrameType.NoToolbarsAndStatusBar;
			Title = "Report A Bug";
			SubTitle = "sorry for the bug! please write any details you think can help us...";

			// Defaults are the last area item ("Other... "), severity index 1 ("Medium") and
			// contact index 0 ("Yes"). The Send handler calls ToString on all three SelectedItem
			// values, so each combo needs a selection.
			this._area.SelectedIndex = this._area.Items.Count - 1;
			this._severe.SelectedIndex = 1;
			this._contact.SelectedIndex = 0;

			base.OKButton = this._reportBtn;
			base.CancelButton = this._cancel;
		}
		public ReportBugView() : base() { this.InitializeComponent();}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);
		}
		/// <summary>
		/// Each text change re-evaluates Send, enabling it for a non-empty description and
		/// disabling it once the box is cleared.
		/// </summary>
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
			// The inner exception is empty, and the stack trace, type and inner-message fields are
			// blanked, so only form data remains: ClassName carries the area, MethodName the
			// severity, UserComment the contact answer and AdditionalInfo the description.
			PrismExceptionWrap wrapedEx = new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(new Exception(string.Empty), true, "UserReport.Bug");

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

			// Takes the centre of Send in client coordinates. At designer size this is 292 + 75/2
			// = 329 and 332 + 23/2 = 343, using integer division. The point is converted to screen
			// coordinates before the form closes.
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
			this._textbox = new System.Windows.Forms.TextBox();
			this._cancel = new System.Windows.Forms.Button();
			this._area = new System.Windows.Forms.ComboBox();
			this._reportBtn = new System.Windows.Forms.Button();
			this._severe = new System.Windows.Forms.ComboBox();
			this._lbl_synctitle = new DevComponents.DotNetBar.LabelX();
			this._lbl_area = new DevComponents.DotNetBar.LabelX();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this._contact = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// _textbox
			// 
			this._textbox.AcceptsReturn = true;
			this._textbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._textbox.Location = new System.Drawing.Point(8, 141);
			this._textbox.Multiline = true;
			this._textbox.Name = "_textbox";
			this._textbox.Size = new System.Drawing.Size(443, 181);
			this._textbox.TabIndex = 3;
			this._textbox.TextChanged += new System.EventHandler(this._textbox_TextChanged);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.Location = new System.Drawing.Point(373, 332);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.TabIndex = 5;
			this._cancel.Text = "&Close";
			this._cancel.UseVisualStyleBackColor = false;
			this._cancel.Click += new System.EventHandler(this._cancel_Click);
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
            "Other... "});
			this._area.Location = new System.Drawing.Point(316, 11);
			this._area.Name = "_area";
			this._area.Size = new System.Drawing.Size(135, 21);
			this._area.TabIndex = 0;
			// 
			// _reportBtn
			// 
			this._reportBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._reportBtn.Location = new System.Drawing.Point(292, 332);
			this._reportBtn.Name = "_reportBtn";
			this._reportBtn.Size = new System.Drawing.Size(75, 23);
			this._reportBtn.TabIndex = 4;
			this._reportBtn.Text = "&Send";
			this._reportBtn.UseVisualStyleBackColor = false;
			this._reportBtn.Click += new System.EventHandler(this._reportBtn_Click);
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
            "Critical"});
			this._severe.Location = new System.Drawing.Point(316, 41);
			this._severe.Name = "_severe";
			this._severe.Size = new System.Drawing.Size(135, 21);
			this._severe.TabIndex = 1;
			// 
			// _lbl_synctitle
			// 
			this._lbl_synctitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._lbl_synctitle.AutoSize = true;
			this._lbl_synctitle.BackColor = System.Drawing.Color.Transparent;
			this._lbl_synctitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this._lbl_synctitle.ForeColor = System.Drawing.Color.Navy;
			this._lbl_synctitle.Location = new System.Drawing.Point(8, 120);
			this._lbl_synctitle.Name = "_lbl_synctitle";
			this._lbl_synctitle.Size = new System.Drawing.Size(411, 15);
			this._lbl_synctitle.TabIndex = 40;
			this._lbl_synctitle.Text = "Describe in as much detail as possible how this bug can be reproduced";
			this._lbl_synctitle.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// _lbl_area
			// 
			this._lbl_area.AutoSize = true;
			this._lbl_area.BackColor = System.Drawing.Color.Transparent;
			this._lbl_area.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this._lbl_area.ForeColor = System.Drawing.Color.Navy;
			this._lbl_area.Location = new System.Drawing.Point(8, 11);
			this._lbl_area.Name = "_lbl_area";
			this._lbl_area.Size = new System.Drawing.Size(276, 15);
			this._lbl_area.TabIndex = 41;
			this._lbl_area.Text = "What section would you say this bug relates to?";
			this._lbl_area.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// labelX1
			// 
			this.labelX1.AutoSize = true;
			this.labelX1.BackColor = System.Drawing.Color.Transparent;
			this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelX1.ForeColor = System.Drawing.Color.Navy;
			this.labelX1.Location = new System.Drawing.Point(8, 43);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(226, 15);
			this.labelX1.TabIndex = 42;
			this.labelX1.Text = "How severe would you say this bug is?";
			this.labelX1.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// labelX2
			// 
			this.labelX2.AutoSize = true;
			this.labelX2.BackColor = System.Drawing.Color.Transparent;
			this.labelX2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelX2.ForeColor = System.Drawing.Color.Navy;
			this.labelX2.Location = new System.Drawing.Point(8, 76);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(284, 15);
			this.labelX2.TabIndex = 43;
			this.labelX2.Text = " May we contact you if we require further details?";
			this.labelX2.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// _contact
			// 
			this._contact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._contact.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._contact.FormattingEnabled = true;
			this._contact.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this._contact.Location = new System.Drawing.Point(316, 74);
			this._contact.Name = "_contact";
			this._contact.Size = new System.Drawing.Size(135, 21);
			this._contact.TabIndex = 2;
			// 
			// ReportBugView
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
			this.Name = "ReportBugView";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(459, 365);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
