using LanveRel.Visualization.CustomControls;

namespace LanveRel.InformationSharing.Dialogs
{
    partial class MessageCheckBox
    {
        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelCloseButton = new System.Windows.Forms.Button();
            this.DontShowAgainCheckBox = new System.Windows.Forms.CheckBox();
            this.MessageLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.separatorLine3 = new LanveRel.Visualization.CustomControls.SeparatorLine();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(208, 113);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 0;
            this.OkButton.Text = "Ok";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelCloseButton
            // 
            this.CancelCloseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.CancelCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelCloseButton.Location = new System.Drawing.Point(292, 113);
            this.CancelCloseButton.Name = "CancelCloseButton";
            this.CancelCloseButton.Size = new System.Drawing.Size(75, 23);
            this.CancelCloseButton.TabIndex = 1;
            this.CancelCloseButton.Text = "Cancel";
            this.CancelCloseButton.UseVisualStyleBackColor = true;
            // 
            // DontShowAgainCheckBox
            // 
            this.DontShowAgainCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.DontShowAgainCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(229)))));
            this.DontShowAgainCheckBox.Location = new System.Drawing.Point(11, 9);
            this.DontShowAgainCheckBox.Name = "DontShowAgainCheckBox";
            this.DontShowAgainCheckBox.Size = new System.Drawing.Size(147, 27);
            this.DontShowAgainCheckBox.TabIndex = 2;
            this.DontShowAgainCheckBox.Text = "Do not ask me again";
            this.DontShowAgainCheckBox.UseVisualStyleBackColor = false;
            // 
            // MessageLabel
            // 
            this.MessageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageLabel.Location = new System.Drawing.Point(8, 8);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(359, 90);
            this.MessageLabel.TabIndex = 3;
            this.MessageLabel.Text = "message";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(229)))));
            this.panel1.Controls.Add(this.separatorLine3);
            this.panel1.Controls.Add(this.DontShowAgainCheckBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 103);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(375, 40);
            this.panel1.TabIndex = 4;
            // 
            // separatorLine3
            // 
            this.separatorLine3.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.separatorLine3.Location = new System.Drawing.Point(-1, 0);
            this.separatorLine3.Name = "separatorLine3";
            this.separatorLine3.Size = new System.Drawing.Size(375, 1);
            this.separatorLine3.TabIndex = 113;
            // 
            // MessageCheckBox
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(375, 143);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.CancelCloseButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageCheckBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.MessageCheckBox_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
   
        }
        #endregion

        private System.Windows.Forms.CheckBox DontShowAgainCheckBox;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CancelCloseButton;
        private System.Windows.Forms.Label MessageLabel;
        private System.Windows.Forms.Panel panel1;
        private SeparatorLine separatorLine3;
    }
}
