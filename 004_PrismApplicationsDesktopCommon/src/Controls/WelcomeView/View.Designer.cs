namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    partial class View
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox _dontShowMeAgain;
        private Prodige.Drawing.Canvas canvas1;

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
            this._dontShowMeAgain = new System.Windows.Forms.CheckBox();
            this.canvas1 = new Prodige.Drawing.Canvas();
            this.SuspendLayout();
            // 
            // _dontShowMeAgain
            // 
            this._dontShowMeAgain.AutoSize = true;
            this._dontShowMeAgain.Location = new System.Drawing.Point(41, 292);
            this._dontShowMeAgain.Name = "_dontShowMeAgain";
            this._dontShowMeAgain.Size = new System.Drawing.Size(127, 17);
            this._dontShowMeAgain.TabIndex = 1;
            this._dontShowMeAgain.Text = "Don\'t show this again";
            this._dontShowMeAgain.UseVisualStyleBackColor = true;
            // 
            // canvas1
            // 
            this.canvas1.BackColor = System.Drawing.SystemColors.Window;
            this.canvas1.Location = new System.Drawing.Point(67, 101);
            this.canvas1.Name = "canvas1";
            this.canvas1.Size = new System.Drawing.Size(333, 185);
            this.canvas1.TabIndex = 2;
            // 
            // View
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.Color.LightGray;
            this.Controls.Add(this.canvas1);
            this.Controls.Add(this._dontShowMeAgain);
            this.Name = "View";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion



    }
}
