namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
    partial class SynchronizationProperties
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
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
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkBoxRefreshEvery = new System.Windows.Forms.CheckBox();
            this.chkBoxDefaultScope = new System.Windows.Forms.CheckBox();
            this.txtBoxTime = new System.Windows.Forms.TextBox();
            this.cmbBoxTime = new System.Windows.Forms.ComboBox();
            this.lstBoxScope = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // chkBoxRefreshEvery
            // 
            this.chkBoxRefreshEvery.AutoSize = true;
            this.chkBoxRefreshEvery.Location = new System.Drawing.Point(16, 18);
            this.chkBoxRefreshEvery.Name = "chkBoxRefreshEvery";
            this.chkBoxRefreshEvery.Size = new System.Drawing.Size(118, 17);
            this.chkBoxRefreshEvery.TabIndex = 1;
            this.chkBoxRefreshEvery.Text = "Refresh Data every";
            this.chkBoxRefreshEvery.UseVisualStyleBackColor = true;
            this.chkBoxRefreshEvery.CheckedChanged += new System.EventHandler(this.chkBoxRefreshEvery_CheckedChanged);
            // 
            // chkBoxDefaultScope
            // 
            this.chkBoxDefaultScope.AutoSize = true;
            this.chkBoxDefaultScope.Location = new System.Drawing.Point(16, 53);
            this.chkBoxDefaultScope.Name = "chkBoxDefaultScope";
            this.chkBoxDefaultScope.Size = new System.Drawing.Size(175, 17);
            this.chkBoxDefaultScope.TabIndex = 4;
            this.chkBoxDefaultScope.Text = "Default Scope for Data Source:";
            this.chkBoxDefaultScope.UseVisualStyleBackColor = true;
            this.chkBoxDefaultScope.CheckedChanged += new System.EventHandler(this.chkBoxDefaultScope_CheckedChanged);
            // 
            // txtBoxTime
            // 
            this.txtBoxTime.Enabled = false;
            this.txtBoxTime.Location = new System.Drawing.Point(140, 16);
            this.txtBoxTime.Name = "txtBoxTime";
            this.txtBoxTime.Size = new System.Drawing.Size(50, 20);
            this.txtBoxTime.TabIndex = 2;
            this.txtBoxTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxTime_KeyPress);
            // 
            // cmbBoxTime
            // 
            this.cmbBoxTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxTime.Enabled = false;
            this.cmbBoxTime.FormattingEnabled = true;
            this.cmbBoxTime.Items.AddRange(new object[] {
            "Seconds",
            "Minutes",
            "Hours",
            "Days",
            "Months"});
            this.cmbBoxTime.Location = new System.Drawing.Point(198, 16);
            this.cmbBoxTime.Name = "cmbBoxTime";
            this.cmbBoxTime.Size = new System.Drawing.Size(83, 21);
            this.cmbBoxTime.TabIndex = 3;
            // 
            // lstBoxScope
            // 
            this.lstBoxScope.Enabled = false;
            this.lstBoxScope.FormattingEnabled = true;
            this.lstBoxScope.Location = new System.Drawing.Point(198, 53);
            this.lstBoxScope.Name = "lstBoxScope";
            this.lstBoxScope.Size = new System.Drawing.Size(182, 173);
            this.lstBoxScope.TabIndex = 5;
            this.lstBoxScope.UseTabStops = false;
            this.lstBoxScope.Visible = false;
            // 
            // SynchronizationProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lstBoxScope);
            this.Controls.Add(this.cmbBoxTime);
            this.Controls.Add(this.txtBoxTime);
            this.Controls.Add(this.chkBoxDefaultScope);
            this.Controls.Add(this.chkBoxRefreshEvery);
            this.Name = "SynchronizationProperties";
            this.Size = new System.Drawing.Size(396, 247);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.CheckBox chkBoxRefreshEvery;
        private System.Windows.Forms.CheckBox chkBoxDefaultScope;
        private System.Windows.Forms.TextBox txtBoxTime;
        private System.Windows.Forms.ComboBox cmbBoxTime;
        private System.Windows.Forms.ListBox lstBoxScope;
        #endregion
    }
}
