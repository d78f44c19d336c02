namespace LanveRel.Visualization.CustomControls.ScheduledTimePickers
{
    partial class DayOfMonthControl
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
            this.numericUpDownDay = new System.Windows.Forms.NumericUpDown();
            this.lblDayOfMonth = new System.Windows.Forms.Label();
            this.hourOfDayPicker = new LanveRel.Visualization.CustomControls.ScheduledTimePickers.HourOfDayControl();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDay)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDownDay
            // 
            this.numericUpDownDay.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numericUpDownDay.Location = new System.Drawing.Point(144, 5);
            this.numericUpDownDay.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownDay.Name = "numericUpDownDay";
            this.numericUpDownDay.Size = new System.Drawing.Size(58, 21);
            this.numericUpDownDay.TabIndex = 8;
            this.numericUpDownDay.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDownDay.ValueChanged += new System.EventHandler(this.numericUpDownDay_ValueChanged);
            // 
            // lblDayOfMonth
            // 
            this.lblDayOfMonth.AutoSize = true;
            this.lblDayOfMonth.Location = new System.Drawing.Point(4, 7);
            this.lblDayOfMonth.Name = "lblDayOfMonth";
            this.lblDayOfMonth.Size = new System.Drawing.Size(74, 13);
            this.lblDayOfMonth.TabIndex = 9;
            this.lblDayOfMonth.Text = "Day of Month:";
            // 
            // hourOfDayPicker
            // 
            this.hourOfDayPicker.BackColor = System.Drawing.Color.Transparent;
            this.hourOfDayPicker.Hour = 16;
            this.hourOfDayPicker.Location = new System.Drawing.Point(0, 41);
            this.hourOfDayPicker.Minute = 2;
            this.hourOfDayPicker.Name = "hourOfDayPicker";
            this.hourOfDayPicker.Second = 26;
            this.hourOfDayPicker.Size = new System.Drawing.Size(205, 21);
            this.hourOfDayPicker.TabIndex = 2;
            // 
            // DayOfMonthControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblDayOfMonth);
            this.Controls.Add(this.numericUpDownDay);
            this.Controls.Add(this.hourOfDayPicker);
            this.Name = "DayOfMonthControl";
            this.Size = new System.Drawing.Size(205, 66);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private HourOfDayControl hourOfDayPicker;
        private System.Windows.Forms.NumericUpDown numericUpDownDay;
        private System.Windows.Forms.Label lblDayOfMonth;

    }
}
