namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
	partial class TransformationProperties
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			this.rdBtnIgnoreNULL = new System.Windows.Forms.RadioButton();
			this.rdBtnDontIgnoreNULL = new System.Windows.Forms.RadioButton();
			this.chkBoxApplyAllRows = new System.Windows.Forms.CheckBox();
			this.lblNumericNULL = new System.Windows.Forms.Label();
			this.lblTextualNULL = new System.Windows.Forms.Label();
			this.txtBoxNumericNULL = new System.Windows.Forms.TextBox();
			this.txtBoxTextualNULL = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// rdBtnIgnoreNULL
			// 
			this.rdBtnIgnoreNULL.AutoSize = true;
			this.rdBtnIgnoreNULL.Checked = true;
			this.rdBtnIgnoreNULL.Location = new System.Drawing.Point(16, 21);
			this.rdBtnIgnoreNULL.Name = "rdBtnIgnoreNULL";
			this.rdBtnIgnoreNULL.Size = new System.Drawing.Size(167, 17);
			this.rdBtnIgnoreNULL.TabIndex = 0;
			this.rdBtnIgnoreNULL.TabStop = true;
			this.rdBtnIgnoreNULL.Text = "Ignore rows with NULL values";
			this.rdBtnIgnoreNULL.UseVisualStyleBackColor = true;
			// 
			// rdBtnDontIgnoreNULL
			// 
			this.rdBtnDontIgnoreNULL.AutoSize = true;
			this.rdBtnDontIgnoreNULL.Location = new System.Drawing.Point(16, 59);
			this.rdBtnDontIgnoreNULL.Name = "rdBtnDontIgnoreNULL";
			this.rdBtnDontIgnoreNULL.Size = new System.Drawing.Size(237, 17);
			this.rdBtnDontIgnoreNULL.TabIndex = 1;
			this.rdBtnDontIgnoreNULL.Text = "Don\'t ignore rows with NULL values, instead:";
			this.rdBtnDontIgnoreNULL.UseVisualStyleBackColor = true;
			this.rdBtnDontIgnoreNULL.CheckedChanged += new System.EventHandler(this.rdBtnDontIgnoreNULL_CheckedChanged);
			// 
			// chkBoxApplyAllRows
			// 
			this.chkBoxApplyAllRows.AutoSize = true;
			this.chkBoxApplyAllRows.Checked = true;
			this.chkBoxApplyAllRows.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkBoxApplyAllRows.Location = new System.Drawing.Point(16, 154);
			this.chkBoxApplyAllRows.Name = "chkBoxApplyAllRows";
			this.chkBoxApplyAllRows.Size = new System.Drawing.Size(175, 17);
			this.chkBoxApplyAllRows.TabIndex = 2;
			this.chkBoxApplyAllRows.Text = "Apply Automatically on all Rows";
			this.chkBoxApplyAllRows.UseVisualStyleBackColor = true;
			// 
			// lblNumericNULL
			// 
			this.lblNumericNULL.AutoSize = true;
			this.lblNumericNULL.Enabled = false;
			this.lblNumericNULL.Location = new System.Drawing.Point(34, 89);
			this.lblNumericNULL.Name = "lblNumericNULL";
			this.lblNumericNULL.Size = new System.Drawing.Size(149, 13);
			this.lblNumericNULL.TabIndex = 3;
			this.lblNumericNULL.Text = "NULL value for numeric fields:";
			// 
			// lblTextualNULL
			// 
			this.lblTextualNULL.AutoSize = true;
			this.lblTextualNULL.Enabled = false;
			this.lblTextualNULL.Location = new System.Drawing.Point(34, 114);
			this.lblTextualNULL.Name = "lblTextualNULL";
			this.lblTextualNULL.Size = new System.Drawing.Size(143, 13);
			this.lblTextualNULL.TabIndex = 4;
			this.lblTextualNULL.Text = "NULL value for textual fields:";
			// 
			// txtBoxNumericNULL
			// 
			this.txtBoxNumericNULL.Enabled = false;
			this.txtBoxNumericNULL.Location = new System.Drawing.Point(189, 86);
			this.txtBoxNumericNULL.Name = "txtBoxNumericNULL";
			this.txtBoxNumericNULL.Size = new System.Drawing.Size(100, 20);
			this.txtBoxNumericNULL.TabIndex = 5;
			this.txtBoxNumericNULL.Text = "0";
			this.txtBoxNumericNULL.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxNumericNULL_KeyPress);
			// 
			// txtBoxTextualNULL
			// 
			this.txtBoxTextualNULL.Enabled = false;
			this.txtBoxTextualNULL.Location = new System.Drawing.Point(189, 111);
			this.txtBoxTextualNULL.Name = "txtBoxTextualNULL";
			this.txtBoxTextualNULL.Size = new System.Drawing.Size(100, 20);
			this.txtBoxTextualNULL.TabIndex = 6;
			this.txtBoxTextualNULL.Text = "NA";
			// 
			// TransformationProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.txtBoxTextualNULL);
			this.Controls.Add(this.txtBoxNumericNULL);
			this.Controls.Add(this.lblTextualNULL);
			this.Controls.Add(this.lblNumericNULL);
			this.Controls.Add(this.chkBoxApplyAllRows);
			this.Controls.Add(this.rdBtnDontIgnoreNULL);
			this.Controls.Add(this.rdBtnIgnoreNULL);
			this.Name = "TransformationProperties";
			this.Size = new System.Drawing.Size(320, 190);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.RadioButton rdBtnIgnoreNULL;
		private System.Windows.Forms.RadioButton rdBtnDontIgnoreNULL;
		private System.Windows.Forms.CheckBox chkBoxApplyAllRows;
		private System.Windows.Forms.Label lblNumericNULL;
		private System.Windows.Forms.Label lblTextualNULL;
		private System.Windows.Forms.TextBox txtBoxNumericNULL;
		private System.Windows.Forms.TextBox txtBoxTextualNULL;
	}
}
