namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	partial class DelimitedQueryControl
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
			this.btnEdit = new System.Windows.Forms.Button();
			this.lblPreviewQuery = new System.Windows.Forms.Label();
			this.lblQueryPreviewText = new DevComponents.DotNetBar.LabelX();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnEdit.Location = new System.Drawing.Point(467, 31);
			this.btnEdit.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(76, 23);
			this.btnEdit.TabIndex = 1;
			this.btnEdit.Text = "Edit...";
			this.btnEdit.UseVisualStyleBackColor = true;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// lblPreviewQuery
			// 
			this.lblPreviewQuery.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblPreviewQuery.AutoSize = true;
			this.lblPreviewQuery.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPreviewQuery.Location = new System.Drawing.Point(4, 4);
			this.lblPreviewQuery.Margin = new System.Windows.Forms.Padding(4);
			this.lblPreviewQuery.Name = "lblPreviewQuery";
			this.lblPreviewQuery.Size = new System.Drawing.Size(96, 13);
			this.lblPreviewQuery.TabIndex = 2;
			this.lblPreviewQuery.Text = "Query Preview:";
			// 
			// lblQueryPreviewText
			// 
			this.lblQueryPreviewText.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblQueryPreviewText.BackColor = System.Drawing.SystemColors.Info;
			this.lblQueryPreviewText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblQueryPreviewText.ForeColor = System.Drawing.SystemColors.InfoText;
			this.lblQueryPreviewText.Location = new System.Drawing.Point(4, 25);
			this.lblQueryPreviewText.Margin = new System.Windows.Forms.Padding(4);
			this.lblQueryPreviewText.Name = "lblQueryPreviewText";
			this.lblQueryPreviewText.Size = new System.Drawing.Size(455, 36);
			this.lblQueryPreviewText.TabIndex = 15;
			this.lblQueryPreviewText.Text = "<font color=\"#000000\">SELECT * FROM</font>";
			this.lblQueryPreviewText.WordWrap = true;
			this.lblQueryPreviewText.MouseLeave += new System.EventHandler(this.lblQueryPreviewText_MouseLeave);
			this.lblQueryPreviewText.MouseHover += new System.EventHandler(this.lblQueryPreviewText_MouseHover);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Controls.Add(this.lblPreviewQuery, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.btnEdit, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblQueryPreviewText, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(556, 65);
			this.tableLayoutPanel1.TabIndex = 16;
			// 
			// DelimitedQueryControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "DelimitedQueryControl";
			this.Size = new System.Drawing.Size(556, 65);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Label lblPreviewQuery;
		private DevComponents.DotNetBar.LabelX lblQueryPreviewText;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
