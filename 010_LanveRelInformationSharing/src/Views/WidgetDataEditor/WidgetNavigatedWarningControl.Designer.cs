namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    partial class WidgetNavigatedWarningControl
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
            this.label1 = new DevComponents.DotNetBar.LabelX();
            this.reset = new System.Windows.Forms.Button();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AntiAlias = false;
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 177);
            this.label1.Location = new System.Drawing.Point(8, 28);
            this.label1.Name = "label1";
            this.label1.PaddingLeft = 2;
            this.label1.PaddingRight = 2;
            this.label1.PaddingTop = 4;
            this.label1.Size = new System.Drawing.Size(499, 314);
            this.label1.TabIndex = 0;
            this.label1.Text = "The data of \'<b>{0}</b>\' cannot be modified without resetting its drill/expa" +
    "nd state first.\r\n<br></br>\r\n<br></br>\r\nTo continue with data changes please cl" +
    "ick the <b>Continue</b> button.";
            this.label1.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.label1.WordWrap = true;
            // 
            // reset
            // 
            this.reset.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.reset.Location = new System.Drawing.Point(429, 348);
            this.reset.Name = "reset";
            this.reset.Size = new System.Drawing.Size(75, 23);
            this.reset.TabIndex = 0;
            this.reset.Text = "Continue";
            this.reset.UseVisualStyleBackColor = true;
            this.reset.Click += new System.EventHandler(this.reset_Click);
            // 
            // labelX1
            // 
            this.labelX1.AntiAlias = false;
            this.labelX1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(510, 32);
            this.labelX1.TabIndex = 2;
            this.labelX1.Text = "<font color=\"#0072BC\">Notice</font>";
            this.labelX1.WordWrap = true;
            // 
            // WidgetNavigatedWarningControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.reset);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.label1);
            this.Name = "WidgetNavigatedWarningControl";
            this.Size = new System.Drawing.Size(513, 378);
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.LabelX label1;
        private System.Windows.Forms.Button reset;
        private DevComponents.DotNetBar.LabelX labelX1;
    }
}
