namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	partial class DelimiterEditorControl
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
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmbBoxDelimiterType = new System.Windows.Forms.ComboBox();
			this.txtBoxStarting = new System.Windows.Forms.TextBox();
			this.lblStarting = new System.Windows.Forms.Label();
			this.lblDelimiter = new System.Windows.Forms.Label();
			this.lblPreview = new System.Windows.Forms.Label();
			this.txtBoxPreview = new System.Windows.Forms.TextBox();
			this.lblEnding = new System.Windows.Forms.Label();
			this.txtBoxEnding = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbBoxDelimiterType
			// 
			this.cmbBoxDelimiterType.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.cmbBoxDelimiterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoxDelimiterType.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbBoxDelimiterType.FormattingEnabled = true;
			this.cmbBoxDelimiterType.Location = new System.Drawing.Point(107, 3);
			this.cmbBoxDelimiterType.Name = "cmbBoxDelimiterType";
			this.cmbBoxDelimiterType.Size = new System.Drawing.Size(177, 21);
			this.cmbBoxDelimiterType.TabIndex = 0;
			this.cmbBoxDelimiterType.EnabledChanged += new System.EventHandler(this.WhitenControl_EnabledChanged);
			this.cmbBoxDelimiterType.SelectedIndexChanged += new System.EventHandler(this.cmbBoxDelimiterType_SelectedIndexChanged);
			// 
			// txtBoxStarting
			// 
			this.txtBoxStarting.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtBoxStarting.Location = new System.Drawing.Point(362, 3);
			this.txtBoxStarting.Name = "txtBoxStarting";
			this.txtBoxStarting.Size = new System.Drawing.Size(40, 21);
			this.txtBoxStarting.TabIndex = 1;
			this.txtBoxStarting.TextChanged += new System.EventHandler(this.txtBoxStarting_TextChanged);
			this.txtBoxStarting.EnabledChanged += new System.EventHandler(this.WhitenControl_EnabledChanged);
			// 
			// lblStarting
			// 
			this.lblStarting.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblStarting.AutoSize = true;
			this.lblStarting.Location = new System.Drawing.Point(299, 7);
			this.lblStarting.Margin = new System.Windows.Forms.Padding(12, 0, 3, 0);
			this.lblStarting.Name = "lblStarting";
			this.lblStarting.Size = new System.Drawing.Size(57, 13);
			this.lblStarting.TabIndex = 4;
			this.lblStarting.Text = "Starting:";
			// 
			// lblDelimiter
			// 
			this.lblDelimiter.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblDelimiter.AutoSize = true;
			this.lblDelimiter.Location = new System.Drawing.Point(4, 7);
			this.lblDelimiter.Margin = new System.Windows.Forms.Padding(4);
			this.lblDelimiter.Name = "lblDelimiter";
			this.lblDelimiter.Size = new System.Drawing.Size(64, 13);
			this.lblDelimiter.TabIndex = 5;
			this.lblDelimiter.Text = "Delimiter:";
			// 
			// lblPreview
			// 
			this.lblPreview.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblPreview.AutoSize = true;
			this.lblPreview.Location = new System.Drawing.Point(4, 31);
			this.lblPreview.Margin = new System.Windows.Forms.Padding(4);
			this.lblPreview.Name = "lblPreview";
			this.lblPreview.Size = new System.Drawing.Size(96, 13);
			this.lblPreview.TabIndex = 7;
			this.lblPreview.Text = "Query Preview:";
			// 
			// txtBoxPreview
			// 
			this.txtBoxPreview.AcceptsReturn = true;
			this.txtBoxPreview.AcceptsTab = true;
			this.txtBoxPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtBoxPreview.BackColor = System.Drawing.SystemColors.Info;
			this.txtBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tableLayoutPanel1.SetColumnSpan(this.txtBoxPreview, 6);
			this.txtBoxPreview.Enabled = false;
			this.txtBoxPreview.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.txtBoxPreview.Location = new System.Drawing.Point(4, 52);
			this.txtBoxPreview.Margin = new System.Windows.Forms.Padding(4);
			this.txtBoxPreview.Multiline = true;
			this.txtBoxPreview.Name = "txtBoxPreview";
			this.txtBoxPreview.ReadOnly = true;
			this.txtBoxPreview.Size = new System.Drawing.Size(515, 39);
			this.txtBoxPreview.TabIndex = 0;
			this.txtBoxPreview.TabStop = false;
			this.txtBoxPreview.EnabledChanged += new System.EventHandler(this.InfoControl_EnabledChanged);
			// 
			// lblEnding
			// 
			this.lblEnding.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblEnding.AutoSize = true;
			this.lblEnding.Location = new System.Drawing.Point(408, 7);
			this.lblEnding.Name = "lblEnding";
			this.lblEnding.Size = new System.Drawing.Size(50, 13);
			this.lblEnding.TabIndex = 10;
			this.lblEnding.Text = "Ending:";
			// 
			// txtBoxEnding
			// 
			this.txtBoxEnding.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtBoxEnding.Location = new System.Drawing.Point(464, 3);
			this.txtBoxEnding.Name = "txtBoxEnding";
			this.txtBoxEnding.Size = new System.Drawing.Size(41, 21);
			this.txtBoxEnding.TabIndex = 2;
			this.txtBoxEnding.TextChanged += new System.EventHandler(this.txtBoxEnding_TextChanged);
			this.txtBoxEnding.EnabledChanged += new System.EventHandler(this.WhitenControl_EnabledChanged);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 7;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Controls.Add(this.txtBoxEnding, 5, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtBoxPreview, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblEnding, 4, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblPreview, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblDelimiter, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtBoxStarting, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.cmbBoxDelimiterType, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblStarting, 2, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(525, 111);
			this.tableLayoutPanel1.TabIndex = 12;
			// 
			// DelimiterEditorControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "DelimiterEditorControl";
			this.Size = new System.Drawing.Size(525, 111);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ComboBox cmbBoxDelimiterType;
		private System.Windows.Forms.TextBox txtBoxStarting;
		private System.Windows.Forms.Label lblStarting;
		private System.Windows.Forms.Label lblDelimiter;
		private System.Windows.Forms.Label lblPreview;
		private System.Windows.Forms.TextBox txtBoxPreview;
		private System.Windows.Forms.Label lblEnding;
		private System.Windows.Forms.TextBox txtBoxEnding;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
