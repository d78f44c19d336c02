namespace LanveRel.Visualization.CustomControls.ScheduledTimePickers
{
    partial class DayOfWeekControl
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
            this.chkBoxSunday = new System.Windows.Forms.CheckBox();
            this.chkBoxMonday = new System.Windows.Forms.CheckBox();
            this.chkBoxTuesday = new System.Windows.Forms.CheckBox();
            this.chkBoxFriday = new System.Windows.Forms.CheckBox();
            this.chkBoxThursday = new System.Windows.Forms.CheckBox();
            this.chkBoxWednesday = new System.Windows.Forms.CheckBox();
            this.chkBoxSaturday = new System.Windows.Forms.CheckBox();
            this.hourOfDayControl = new LanveRel.Visualization.CustomControls.ScheduledTimePickers.HourOfDayControl();
            this.SuspendLayout();
            // 
            // chkBoxSunday
            // 
            this.chkBoxSunday.AutoSize = true;
            this.chkBoxSunday.Location = new System.Drawing.Point(4, 42);
            this.chkBoxSunday.Name = "chkBoxSunday";
            this.chkBoxSunday.Size = new System.Drawing.Size(69, 17);
            this.chkBoxSunday.TabIndex = 2;
            this.chkBoxSunday.Text = "Sunday";
            this.chkBoxSunday.UseVisualStyleBackColor = true;
            // 
            // chkBoxMonday
            // 
            this.chkBoxMonday.AutoSize = true;
            this.chkBoxMonday.Location = new System.Drawing.Point(4, 65);
            this.chkBoxMonday.Name = "chkBoxMonday";
            this.chkBoxMonday.Size = new System.Drawing.Size(70, 17);
            this.chkBoxMonday.TabIndex = 3;
            this.chkBoxMonday.Text = "Monday";
            this.chkBoxMonday.UseVisualStyleBackColor = true;
            // 
            // chkBoxTuesday
            // 
            this.chkBoxTuesday.AutoSize = true;
            this.chkBoxTuesday.Location = new System.Drawing.Point(4, 88);
            this.chkBoxTuesday.Name = "chkBoxTuesday";
            this.chkBoxTuesday.Size = new System.Drawing.Size(74, 17);
            this.chkBoxTuesday.TabIndex = 4;
            this.chkBoxTuesday.Text = "Tuesday";
            this.chkBoxTuesday.UseVisualStyleBackColor = true;
            // 
            // chkBoxFriday
            // 
            this.chkBoxFriday.AutoSize = true;
            this.chkBoxFriday.Location = new System.Drawing.Point(112, 65);
            this.chkBoxFriday.Name = "chkBoxFriday";
            this.chkBoxFriday.Size = new System.Drawing.Size(61, 17);
            this.chkBoxFriday.TabIndex = 5;
            this.chkBoxFriday.Text = "Friday";
            this.chkBoxFriday.UseVisualStyleBackColor = true;
            // 
            // chkBoxThursday
            // 
            this.chkBoxThursday.AutoSize = true;
            this.chkBoxThursday.Location = new System.Drawing.Point(112, 42);
            this.chkBoxThursday.Name = "chkBoxThursday";
            this.chkBoxThursday.Size = new System.Drawing.Size(79, 17);
            this.chkBoxThursday.TabIndex = 6;
            this.chkBoxThursday.Text = "Thursday";
            this.chkBoxThursday.UseVisualStyleBackColor = true;
            // 
            // chkBoxWednesday
            // 
            this.chkBoxWednesday.AutoSize = true;
            this.chkBoxWednesday.Location = new System.Drawing.Point(4, 111);
            this.chkBoxWednesday.Name = "chkBoxWednesday";
            this.chkBoxWednesday.Size = new System.Drawing.Size(92, 17);
            this.chkBoxWednesday.TabIndex = 7;
            this.chkBoxWednesday.Text = "Wednesday";
            this.chkBoxWednesday.UseVisualStyleBackColor = true;
            // 
            // chkBoxSaturday
            // 
            this.chkBoxSaturday.AutoSize = true;
            this.chkBoxSaturday.Location = new System.Drawing.Point(112, 88);
            this.chkBoxSaturday.Name = "chkBoxSaturday";
            this.chkBoxSaturday.Size = new System.Drawing.Size(78, 17);
            this.chkBoxSaturday.TabIndex = 8;
            this.chkBoxSaturday.Text = "Saturday";
            this.chkBoxSaturday.UseVisualStyleBackColor = true;
            // 
            // hourOfDayControl
            // 
            this.hourOfDayControl.BackColor = System.Drawing.Color.Transparent;
            this.hourOfDayControl.Hour = 16;
            this.hourOfDayControl.Location = new System.Drawing.Point(0, 4);
            this.hourOfDayControl.Minute = 2;
            this.hourOfDayControl.Name = "hourOfDayControl";
            this.hourOfDayControl.Second = 26;
            this.hourOfDayControl.Size = new System.Drawing.Size(205, 21);
            this.hourOfDayControl.TabIndex = 9;
            // 
            // DayOfWeekControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.hourOfDayControl);
            this.Controls.Add(this.chkBoxSaturday);
            this.Controls.Add(this.chkBoxWednesday);
            this.Controls.Add(this.chkBoxThursday);
            this.Controls.Add(this.chkBoxFriday);
            this.Controls.Add(this.chkBoxTuesday);
            this.Controls.Add(this.chkBoxMonday);
            this.Controls.Add(this.chkBoxSunday);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DayOfWeekControl";
            this.Size = new System.Drawing.Size(205, 134);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkBoxSunday;
        private System.Windows.Forms.CheckBox chkBoxMonday;
        private System.Windows.Forms.CheckBox chkBoxTuesday;
        private System.Windows.Forms.CheckBox chkBoxFriday;
        private System.Windows.Forms.CheckBox chkBoxThursday;
        private System.Windows.Forms.CheckBox chkBoxWednesday;
        private System.Windows.Forms.CheckBox chkBoxSaturday;
        private HourOfDayControl hourOfDayControl;

    }
}
