namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBarControl
{
  partial class SideBarControl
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
      this.canvas1 = new Prodige.Drawing.Canvas();
      this.sideBar1 = new LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBar.SideBar();
      ((System.ComponentModel.ISupportInitialize)(this.sideBar1)).BeginInit();
      this.SuspendLayout();
      // 
      // canvas1
      // 
      this.canvas1.BackColor = System.Drawing.SystemColors.Window;
      this.canvas1.Dock = System.Windows.Forms.DockStyle.Top;
      this.canvas1.Location = new System.Drawing.Point(0, 0);
      this.canvas1.Name = "canvas1";
      this.canvas1.Picture = this.sideBar1;
      this.canvas1.Size = new System.Drawing.Size(165, 446);
      this.canvas1.TabIndex = 0;
      // 
      // SideBarControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.canvas1);
      this.Name = "SideBarControl";
      this.Size = new System.Drawing.Size(165, 400);
      ((System.ComponentModel.ISupportInitialize)(this.sideBar1)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private Prodige.Drawing.Canvas canvas1;
    private LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBar.SideBar sideBar1;

  }
}
