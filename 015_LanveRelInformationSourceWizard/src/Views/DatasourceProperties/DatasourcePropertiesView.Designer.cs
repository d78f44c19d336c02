namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
  partial class DatasourcePropertiesView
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
      this.btnHelp = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.loadingPleaseWait1 = new LanveRel.InformationSourceWizard.Views.LoadingPleaseWait();
      this.datasourceProperties = new LanveRel.InformationSourceWizard.Views.DatasourceProperties.DatasourceProperties();
      this.SuspendLayout();
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnHelp.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnHelp.Location = new System.Drawing.Point(19, 410);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(75, 23);
      this.btnHelp.TabIndex = 0;
      this.btnHelp.Text = "Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnOK.Location = new System.Drawing.Point(384, 410);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 1;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnCancel.Location = new System.Drawing.Point(465, 410);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // panel1
      // 
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(560, 446);
      this.panel1.TabIndex = 4;
      // 
      // loadingPleaseWait1
      // 
      this.loadingPleaseWait1.BackColor = System.Drawing.Color.White;
      this.loadingPleaseWait1.Location = new System.Drawing.Point(181, 123);
      this.loadingPleaseWait1.Name = "loadingPleaseWait1";
      this.loadingPleaseWait1.Size = new System.Drawing.Size(213, 161);
      this.loadingPleaseWait1.SubTitle = "<font color=\"#FFC20E\">Please Wait</font>";
      this.loadingPleaseWait1.TabIndex = 5;
      this.loadingPleaseWait1.Title = "<font color=\"#FFC20E\">Loading . . .</font>";
      // 
      // datasourceProperties
      // 
      this.datasourceProperties.BackColor = System.Drawing.Color.White;
      this.datasourceProperties.Cursor = System.Windows.Forms.Cursors.Default;
      this.datasourceProperties.Dock = System.Windows.Forms.DockStyle.Fill;
      this.datasourceProperties.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.datasourceProperties.Location = new System.Drawing.Point(0, 0);
      this.datasourceProperties.Name = "datasourceProperties";
      this.datasourceProperties.Size = new System.Drawing.Size(560, 446);
      this.datasourceProperties.TabIndex = 3;
      this.datasourceProperties.Visible = false;
      // 
      // DatasourcePropertiesView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.loadingPleaseWait1);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.datasourceProperties);
      this.Controls.Add(this.panel1);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "DatasourcePropertiesView";
      this.Size = new System.Drawing.Size(560, 446);
      this.ResumeLayout(false);

    }

    #endregion
    private System.Windows.Forms.Button btnHelp;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
		private DatasourceProperties datasourceProperties;
		private System.Windows.Forms.Panel panel1;
    private LoadingPleaseWait loadingPleaseWait1;
	}
}
