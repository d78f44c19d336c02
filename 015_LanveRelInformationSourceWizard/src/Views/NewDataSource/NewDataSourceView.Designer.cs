namespace LanveRel.InformationSourceWizard.Views.NewDataSource
{
    partial class NewDataSourceView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewDataSourceView));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.newDataSource = new LanveRel.InformationSourceWizard.Views.NewDataSource.NewDataSource();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.btnOK.Location = new System.Drawing.Point(173, 127);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.btnCancel.Location = new System.Drawing.Point(254, 127);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 12, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnHelp.Enabled = false;
            this.btnHelp.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.btnHelp.Location = new System.Drawing.Point(12, 127);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(12, 3, 3, 12);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Visible = false;
            // 
            // newDataSource
            // 
            this.newDataSource.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel1.SetColumnSpan(this.newDataSource, 4);
            this.newDataSource.ConnectionName = null;
            this.newDataSource.DataSourceCaption = "MyNewDataSource";
            this.newDataSource.DB = null;
            this.newDataSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.newDataSource.DSD = null;
            this.newDataSource.EnablePropertiesDialog = true;
            this.newDataSource.FieldLevels = null;
            this.newDataSource.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.newDataSource.InvalidNames = ((System.Collections.Generic.List<string>)(resources.GetObject("newDataSource.InvalidNames")));
            this.newDataSource.Location = new System.Drawing.Point(12, 12);
            this.newDataSource.Mapper = null;
            this.newDataSource.Margin = new System.Windows.Forms.Padding(12);
            this.newDataSource.Mode = LanveRel.InformationSourceWizard.MasterWizardData.MODES.NEW;
            this.newDataSource.Name = "newDataSource";
            this.newDataSource.NewMDD = null;
            this.newDataSource.OriginalMDD = null;
            this.newDataSource.Password = null;
            this.newDataSource.Provider = null;
            this.newDataSource.Schema = null;
            this.newDataSource.ServerName = null;
            this.newDataSource.Size = new System.Drawing.Size(317, 100);
            this.newDataSource.TabIndex = 0;
            this.newDataSource.Tracer = null;
            this.newDataSource.UpdatedCSVSchema = null;
            this.newDataSource.UpdatedSchema = null;
            this.newDataSource.UserName = null;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.newDataSource, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnOK, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnHelp, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(341, 165);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // NewDataSourceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.Name = "NewDataSourceView";
            this.Size = new System.Drawing.Size(341, 165);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private NewDataSource newDataSource;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
