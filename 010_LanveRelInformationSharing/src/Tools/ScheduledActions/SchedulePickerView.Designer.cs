namespace LanveRel.InformationSharing.Tools.ScheduledActions
{
	partial class SchedulePickerView
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.groupPanel3 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.labelX3 = new DevComponents.DotNetBar.LabelX();
			this.rdBtnDisable = new System.Windows.Forms.RadioButton();
			this.rdBtnHourOfDay = new System.Windows.Forms.RadioButton();
			this.rdBtnIntervals = new System.Windows.Forms.RadioButton();
			this.intervalsPicker = new LanveRel.Visualization.CustomControls.ScheduledTimePickers.IntervalsControl();
			this.dayOfWeekPicker = new LanveRel.Visualization.CustomControls.ScheduledTimePickers.DayOfWeekControl();
			this.dayOfMonthPicker = new LanveRel.Visualization.CustomControls.ScheduledTimePickers.DayOfMonthControl();
			this.hourOfDayPicker = new LanveRel.Visualization.CustomControls.ScheduledTimePickers.HourOfDayControl();
			this.rdBtnDayOfMonth = new System.Windows.Forms.RadioButton();
			this.rdBtnDayOfWeek = new System.Windows.Forms.RadioButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(248, 259);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(326, 259);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupPanel1);
			this.panel1.Controls.Add(this.groupPanel3);
			this.panel1.Controls.Add(this.labelX3);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Controls.Add(this.rdBtnDisable);
			this.panel1.Controls.Add(this.rdBtnHourOfDay);
			this.panel1.Controls.Add(this.rdBtnIntervals);
			this.panel1.Controls.Add(this.intervalsPicker);
			this.panel1.Controls.Add(this.dayOfWeekPicker);
			this.panel1.Controls.Add(this.dayOfMonthPicker);
			this.panel1.Controls.Add(this.hourOfDayPicker);
			this.panel1.Controls.Add(this.rdBtnDayOfMonth);
			this.panel1.Controls.Add(this.rdBtnDayOfWeek);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(426, 292);
			this.panel1.TabIndex = 3;
			// 
			// groupPanel1
			// 
			this.groupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanel1.ColorSchemeStyle = ((DevComponents.DotNetBar.eDotNetBarStyle)(3));
			this.groupPanel1.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupPanel1.Location = new System.Drawing.Point(14, 250);
			this.groupPanel1.Name = "groupPanel1";
			this.groupPanel1.Size = new System.Drawing.Size(390, 3);
			this.groupPanel1.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))), ((int)(((byte)(0)))));
			this.groupPanel1.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(198)))));
			this.groupPanel1.Style.BackColorGradientAngle = 45;
			this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderBottomColor = System.Drawing.Color.Transparent;
			this.groupPanel1.Style.BorderBottomWidth = 1;
			this.groupPanel1.Style.BorderColor = System.Drawing.Color.Transparent;
			this.groupPanel1.Style.BorderGradientAngle = 45;
			this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderLeftColorSchemePart = ((DevComponents.DotNetBar.eColorSchemePart)(5));
			this.groupPanel1.Style.BorderLeftWidth = 1;
			this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderRightWidth = 1;
			this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderTopWidth = 1;
			this.groupPanel1.Style.CornerDiameter = 4;
			this.groupPanel1.Style.TextColorSchemePart = ((DevComponents.DotNetBar.eColorSchemePart)(54));
			this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.groupPanel1.TabIndex = 47;
			// 
			// groupPanel3
			// 
			this.groupPanel3.ColorSchemeStyle = ((DevComponents.DotNetBar.eDotNetBarStyle)(3));
			this.groupPanel3.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupPanel3.Location = new System.Drawing.Point(14, 32);
			this.groupPanel3.Name = "groupPanel3";
			this.groupPanel3.Size = new System.Drawing.Size(390, 3);
			this.groupPanel3.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))), ((int)(((byte)(0)))));
			this.groupPanel3.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(198)))));
			this.groupPanel3.Style.BackColorGradientAngle = 45;
			this.groupPanel3.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderBottomColor = System.Drawing.Color.Transparent;
			this.groupPanel3.Style.BorderBottomWidth = 1;
			this.groupPanel3.Style.BorderColor = System.Drawing.Color.Transparent;
			this.groupPanel3.Style.BorderGradientAngle = 45;
			this.groupPanel3.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderLeftColorSchemePart = ((DevComponents.DotNetBar.eColorSchemePart)(5));
			this.groupPanel3.Style.BorderLeftWidth = 1;
			this.groupPanel3.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderRightWidth = 1;
			this.groupPanel3.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderTopWidth = 1;
			this.groupPanel3.Style.CornerDiameter = 4;
			this.groupPanel3.Style.TextColorSchemePart = ((DevComponents.DotNetBar.eColorSchemePart)(54));
			this.groupPanel3.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.groupPanel3.TabIndex = 46;
			// 
			// labelX3
			// 
			this.labelX3.BackColor = System.Drawing.Color.Transparent;
			this.labelX3.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelX3.Location = new System.Drawing.Point(14, 15);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(183, 20);
			this.labelX3.Style = ((DevComponents.DotNetBar.eDotNetBarStyle)(0));
			this.labelX3.TabIndex = 45;
			this.labelX3.Text = "<font color=\"#0F243E\">Schedule Timer Settings:</font>";
			// 
			// rdBtnDisable
			// 
			this.rdBtnDisable.AutoSize = true;
			this.rdBtnDisable.Checked = true;
			this.rdBtnDisable.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdBtnDisable.ForeColor = System.Drawing.Color.Red;
			this.rdBtnDisable.Location = new System.Drawing.Point(27, 212);
			this.rdBtnDisable.Name = "rdBtnDisable";
			this.rdBtnDisable.Size = new System.Drawing.Size(67, 17);
			this.rdBtnDisable.TabIndex = 4;
			this.rdBtnDisable.TabStop = true;
			this.rdBtnDisable.Text = "Disable";
			this.rdBtnDisable.UseVisualStyleBackColor = true;
			this.rdBtnDisable.CheckedChanged += new System.EventHandler(this.rdBtnDisable_CheckedChanged);
			// 
			// rdBtnHourOfDay
			// 
			this.rdBtnHourOfDay.AutoSize = true;
			this.rdBtnHourOfDay.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdBtnHourOfDay.Location = new System.Drawing.Point(27, 172);
			this.rdBtnHourOfDay.Name = "rdBtnHourOfDay";
			this.rdBtnHourOfDay.Size = new System.Drawing.Size(97, 17);
			this.rdBtnHourOfDay.TabIndex = 3;
			this.rdBtnHourOfDay.Text = "Time Of Day";
			this.rdBtnHourOfDay.UseVisualStyleBackColor = true;
			this.rdBtnHourOfDay.CheckedChanged += new System.EventHandler(this.rdBtnHourOfDay_CheckedChanged);
			// 
			// rdBtnIntervals
			// 
			this.rdBtnIntervals.AutoSize = true;
			this.rdBtnIntervals.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdBtnIntervals.Location = new System.Drawing.Point(27, 92);
			this.rdBtnIntervals.Name = "rdBtnIntervals";
			this.rdBtnIntervals.Size = new System.Drawing.Size(76, 17);
			this.rdBtnIntervals.TabIndex = 1;
			this.rdBtnIntervals.Text = "Intervals";
			this.rdBtnIntervals.UseVisualStyleBackColor = true;
			this.rdBtnIntervals.CheckedChanged += new System.EventHandler(this.rdBtnIntervals_CheckedChanged);
			// 
			// intervalsPicker
			// 
			this.intervalsPicker.BackColor = System.Drawing.Color.Transparent;
			this.intervalsPicker.Days = 0;
			this.intervalsPicker.Hour = 14;
			this.intervalsPicker.Location = new System.Drawing.Point(162, 90);
			this.intervalsPicker.Minute = 1;
			this.intervalsPicker.Name = "intervalsPicker";
			this.intervalsPicker.Second = 0;
			this.intervalsPicker.Size = new System.Drawing.Size(145, 114);
			this.intervalsPicker.TabIndex = 8;
			this.intervalsPicker.Visible = false;
			// 
			// dayOfWeekPicker
			// 
			this.dayOfWeekPicker.BackColor = System.Drawing.Color.Transparent;
			this.dayOfWeekPicker.DaysOfWeek = Prism.Runtime.AES.Managers.Timelines.ScheduleDayOfWeek.DAYS_OF_WEEK.NONEDAY;
			this.dayOfWeekPicker.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dayOfWeekPicker.Hour = 13;
			this.dayOfWeekPicker.Location = new System.Drawing.Point(154, 47);
			this.dayOfWeekPicker.Minute = 51;
			this.dayOfWeekPicker.Name = "dayOfWeekPicker";
			this.dayOfWeekPicker.Seconds = 59;
			this.dayOfWeekPicker.Size = new System.Drawing.Size(247, 134);
			this.dayOfWeekPicker.TabIndex = 7;
			this.dayOfWeekPicker.Visible = false;
			// 
			// dayOfMonthPicker
			// 
			this.dayOfMonthPicker.BackColor = System.Drawing.Color.Transparent;
			this.dayOfMonthPicker.Day = 3;
			this.dayOfMonthPicker.Hour = 13;
			this.dayOfMonthPicker.Location = new System.Drawing.Point(154, 128);
			this.dayOfMonthPicker.Minute = 51;
			this.dayOfMonthPicker.Name = "dayOfMonthPicker";
			this.dayOfMonthPicker.Seconds = 42;
			this.dayOfMonthPicker.Size = new System.Drawing.Size(218, 66);
			this.dayOfMonthPicker.TabIndex = 6;
			this.dayOfMonthPicker.Visible = false;
			// 
			// hourOfDayPicker
			// 
			this.hourOfDayPicker.BackColor = System.Drawing.Color.Transparent;
			this.hourOfDayPicker.Hour = 13;
			this.hourOfDayPicker.Location = new System.Drawing.Point(154, 170);
			this.hourOfDayPicker.Minute = 50;
			this.hourOfDayPicker.Name = "hourOfDayPicker";
			this.hourOfDayPicker.Second = 25;
			this.hourOfDayPicker.Size = new System.Drawing.Size(218, 21);
			this.hourOfDayPicker.TabIndex = 4;
			this.hourOfDayPicker.Visible = false;
			// 
			// rdBtnDayOfMonth
			// 
			this.rdBtnDayOfMonth.AutoSize = true;
			this.rdBtnDayOfMonth.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdBtnDayOfMonth.Location = new System.Drawing.Point(27, 132);
			this.rdBtnDayOfMonth.Name = "rdBtnDayOfMonth";
			this.rdBtnDayOfMonth.Size = new System.Drawing.Size(103, 17);
			this.rdBtnDayOfMonth.TabIndex = 2;
			this.rdBtnDayOfMonth.Text = "Day Of Month";
			this.rdBtnDayOfMonth.UseVisualStyleBackColor = true;
			this.rdBtnDayOfMonth.CheckedChanged += new System.EventHandler(this.rdBtnDayOfMonth_CheckedChanged);
			// 
			// rdBtnDayOfWeek
			// 
			this.rdBtnDayOfWeek.AutoSize = true;
			this.rdBtnDayOfWeek.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdBtnDayOfWeek.Location = new System.Drawing.Point(27, 52);
			this.rdBtnDayOfWeek.Name = "rdBtnDayOfWeek";
			this.rdBtnDayOfWeek.Size = new System.Drawing.Size(101, 17);
			this.rdBtnDayOfWeek.TabIndex = 0;
			this.rdBtnDayOfWeek.Text = "Day Of Week";
			this.rdBtnDayOfWeek.UseVisualStyleBackColor = true;
			this.rdBtnDayOfWeek.CheckedChanged += new System.EventHandler(this.rdBtnDayOfWeek_CheckedChanged);
			// 
			// SchedulePickerView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "SchedulePickerView";
			this.Size = new System.Drawing.Size(426, 292);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rdBtnDayOfMonth;
		private System.Windows.Forms.RadioButton rdBtnIntervals;
		private System.Windows.Forms.RadioButton rdBtnDayOfWeek;
		private System.Windows.Forms.RadioButton rdBtnHourOfDay;
		private LanveRel.Visualization.CustomControls.ScheduledTimePickers.DayOfWeekControl dayOfWeekPicker;
		private LanveRel.Visualization.CustomControls.ScheduledTimePickers.DayOfMonthControl dayOfMonthPicker;
		private LanveRel.Visualization.CustomControls.ScheduledTimePickers.HourOfDayControl hourOfDayPicker;
		private LanveRel.Visualization.CustomControls.ScheduledTimePickers.IntervalsControl intervalsPicker;
		private System.Windows.Forms.RadioButton rdBtnDisable;
		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel3;
		private DevComponents.DotNetBar.LabelX labelX3;
		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
	}
}
