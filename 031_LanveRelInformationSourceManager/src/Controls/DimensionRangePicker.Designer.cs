namespace LanveRel.InformationSourceManager.Controls
{
    partial class DimensionRangePicker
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.dateToPicker = new DevComponents.Editors.DateTimeAdv.DateTimeInput();
            this.dateFromPicker = new DevComponents.Editors.DateTimeAdv.DateTimeInput();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.lblFooter = new DevComponents.DotNetBar.LabelX();
            this.lblFromPicker = new System.Windows.Forms.Label();
            this.lblToPicker = new System.Windows.Forms.Label();
            this.rdBtnAppend = new System.Windows.Forms.RadioButton();
            this.rdBtnReplace = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // dateToPicker
            // 
            this.dateToPicker.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dateToPicker.ButtonDropDown.Visible = true;
            this.dateToPicker.Format = DevComponents.Editors.eDateTimePickerFormat.Long;
            this.dateToPicker.InputHorizontalAlignment = DevComponents.Editors.eHorizontalAlignment.Center;
            this.dateToPicker.Location = new System.Drawing.Point(260, 21);
            this.dateToPicker.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.dateToPicker.MonthCalendar.ClearButtonVisible = true;
            this.dateToPicker.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.dateToPicker.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dateToPicker.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.dateToPicker.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.dateToPicker.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dateToPicker.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dateToPicker.MonthCalendar.DisplayMonth = new System.DateTime(2008, 6, 1, 0, 0, 0, 0);
            this.dateToPicker.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.dateToPicker.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.dateToPicker.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.dateToPicker.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dateToPicker.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.dateToPicker.MonthCalendar.TodayButtonVisible = true;
            this.dateToPicker.Name = "dateToPicker";
            this.dateToPicker.ShowUpDown = true;
            this.dateToPicker.Size = new System.Drawing.Size(180, 20);
            this.dateToPicker.TabIndex = 1;
            this.dateToPicker.ValueChanged += new System.EventHandler(this.dateToPicker_ValueChanged);
            // 
            // dateFromPicker
            // 
            this.dateFromPicker.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dateFromPicker.ButtonDropDown.Visible = true;
            this.dateFromPicker.Format = DevComponents.Editors.eDateTimePickerFormat.Long;
            this.dateFromPicker.InputHorizontalAlignment = DevComponents.Editors.eHorizontalAlignment.Center;
            this.dateFromPicker.Location = new System.Drawing.Point(45, 21);
            this.dateFromPicker.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.dateFromPicker.MonthCalendar.ClearButtonVisible = true;
            this.dateFromPicker.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.dateFromPicker.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dateFromPicker.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.dateFromPicker.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.dateFromPicker.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dateFromPicker.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dateFromPicker.MonthCalendar.DisplayMonth = new System.DateTime(2008, 6, 1, 0, 0, 0, 0);
            this.dateFromPicker.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.dateFromPicker.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.dateFromPicker.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.dateFromPicker.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dateFromPicker.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.dateFromPicker.MonthCalendar.TodayButtonVisible = true;
            this.dateFromPicker.Name = "dateFromPicker";
            this.dateFromPicker.ShowUpDown = true;
            this.dateFromPicker.Size = new System.Drawing.Size(180, 20);
            this.dateFromPicker.TabIndex = 0;
            this.dateFromPicker.ValueChanged += new System.EventHandler(this.dateFromPicker_ValueChanged);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Location = new System.Drawing.Point(2, 2);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(68, 13);
            this.lblHeader.TabIndex = 2;
            this.lblHeader.Text = "Select Range";
            // 
            // lblFooter
            // 
            this.lblFooter.AutoSize = true;
            this.lblFooter.Location = new System.Drawing.Point(2, 94);
            this.lblFooter.Name = "lblFooter";
            this.lblFooter.Size = new System.Drawing.Size(31, 13);
            this.lblFooter.TabIndex = 3;
            this.lblFooter.Text = "footer";
            this.lblFooter.Visible = false;
            // 
            // lblFromPicker
            // 
            this.lblFromPicker.AutoSize = true;
            this.lblFromPicker.Location = new System.Drawing.Point(6, 25);
            this.lblFromPicker.Name = "lblFromPicker";
            this.lblFromPicker.Size = new System.Drawing.Size(33, 13);
            this.lblFromPicker.TabIndex = 4;
            this.lblFromPicker.Text = "From:";
            // 
            // lblToPicker
            // 
            this.lblToPicker.AutoSize = true;
            this.lblToPicker.Location = new System.Drawing.Point(231, 25);
            this.lblToPicker.Name = "lblToPicker";
            this.lblToPicker.Size = new System.Drawing.Size(23, 13);
            this.lblToPicker.TabIndex = 5;
            this.lblToPicker.Text = "To:";
            // 
            // rdBtnAppend
            // 
            this.rdBtnAppend.AutoSize = true;
            this.rdBtnAppend.Location = new System.Drawing.Point(17, 47);
            this.rdBtnAppend.Name = "rdBtnAppend";
            this.rdBtnAppend.Size = new System.Drawing.Size(127, 17);
            this.rdBtnAppend.TabIndex = 6;
            this.rdBtnAppend.Text = "Append Existing Data";
            this.rdBtnAppend.UseVisualStyleBackColor = true;
            this.rdBtnAppend.Visible = false;
            // 
            // rdBtnReplace
            // 
            this.rdBtnReplace.AutoSize = true;
            this.rdBtnReplace.Checked = true;
            this.rdBtnReplace.Location = new System.Drawing.Point(17, 70);
            this.rdBtnReplace.Name = "rdBtnReplace";
            this.rdBtnReplace.Size = new System.Drawing.Size(130, 17);
            this.rdBtnReplace.TabIndex = 7;
            this.rdBtnReplace.TabStop = true;
            this.rdBtnReplace.Text = "Replace Existing Data";
            this.rdBtnReplace.UseVisualStyleBackColor = true;
            this.rdBtnReplace.Visible = false;
            // 
            // DimensionRangePicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.rdBtnReplace);
            this.Controls.Add(this.rdBtnAppend);
            this.Controls.Add(this.lblToPicker);
            this.Controls.Add(this.lblFromPicker);
            this.Controls.Add(this.lblFooter);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.dateFromPicker);
            this.Controls.Add(this.dateToPicker);
            this.Name = "DimensionRangePicker";
            this.Size = new System.Drawing.Size(451, 48);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevComponents.Editors.DateTimeAdv.DateTimeInput dateToPicker;
        private DevComponents.Editors.DateTimeAdv.DateTimeInput dateFromPicker;
        private DevComponents.DotNetBar.LabelX lblHeader;
        private DevComponents.DotNetBar.LabelX lblFooter;
        private System.Windows.Forms.Label lblFromPicker;
        private System.Windows.Forms.Label lblToPicker;
        private System.Windows.Forms.RadioButton rdBtnAppend;
        private System.Windows.Forms.RadioButton rdBtnReplace;
    }
}
