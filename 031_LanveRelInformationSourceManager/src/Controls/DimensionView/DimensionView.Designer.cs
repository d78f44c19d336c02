using System;

namespace LanveRel.InformationSourceManager.Controls.DimensionView
{
	public partial class DimensionView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox grpBoxGeneralSettings;
		private System.Windows.Forms.GroupBox grpBoxCaptions;
		private System.Windows.Forms.GroupBox grpBoxAggregationMeasures;

		private System.Windows.Forms.Label lblBaseColumn;
		private System.Windows.Forms.Label lblCaption;

		private System.Windows.Forms.CheckBox chkBoxMax;
		private System.Windows.Forms.CheckBox chkBoxAverage;
		private System.Windows.Forms.CheckBox chkBoxMin;
		private System.Windows.Forms.CheckBox chkBoxSum;
		private System.Windows.Forms.CheckBox chkBoxDistinctCount;
		private System.Windows.Forms.CheckBox chkBoxCount;
		private System.Windows.Forms.CheckBox chkBoxVisible;
		private System.Windows.Forms.RadioButton rdBtnFromOtherDataSource;
		private System.Windows.Forms.RadioButton rdBtnDefault;

		private System.Windows.Forms.ComboBox cmbBoxBaseColumn;
		private System.Windows.Forms.TextBox txtBoxCaption;
		private System.Windows.Forms.ComboBox cmbBoxEqualityColumnName;
		private System.Windows.Forms.ComboBox cmbBoxCaptionColumnName;
		private System.Windows.Forms.Label lblCaptionColumnName;
		private System.Windows.Forms.Label lblTable;
		private System.Windows.Forms.Label lblEqualityColumnName;
		private System.Windows.Forms.ComboBox cmbBoxTable;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblLoadingTable;
		private System.Windows.Forms.Label lblLoadingBase;
		private System.Windows.Forms.Label lblLoadingEquality;
		private System.Windows.Forms.Label lblLoadingCaption;
		private System.Windows.Forms.GroupBox grpBoxTimePreferences;
		private System.Windows.Forms.CheckBox chkBoxWeekOfYear;
		private System.Windows.Forms.CheckBox chkBoxTimeStamp;
		private System.Windows.Forms.CheckBox chkBoxHourOfDay;
		private System.Windows.Forms.CheckBox chkBoxDayOfYear;
		private System.Windows.Forms.CheckBox chkBoxDayOfQuarter;
		private System.Windows.Forms.CheckBox chkBoxMonthOfYear;
		private System.Windows.Forms.CheckBox chkBoxWeekOfQuarter;
		private System.Windows.Forms.CheckBox chkBoxMonthOfQuarter;
		private System.Windows.Forms.CheckBox chkBoxWeekOfMonth;
		private System.Windows.Forms.CheckBox chkBoxDayOfMonth;
		private System.Windows.Forms.CheckBox chkBoxDayOfWeek;
		private System.Windows.Forms.Button btnChangeDateTimeFormatting;
		private System.Windows.Forms.Label lblLastLevel;
		private System.Windows.Forms.ComboBox cmbBoxLastLevel;
		private System.Windows.Forms.ComboBox cmbBoxCulture;
		private System.Windows.Forms.Label lblCulture;
		private System.Windows.Forms.CheckBox chkBoxTreatAsNumeric;
		private System.Windows.Forms.CheckBox chkBoxUseDefaultMember;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpBoxGeneralSettings = new System.Windows.Forms.GroupBox();
			this.cmbBoxCulture = new System.Windows.Forms.ComboBox();
			this.lblCulture = new System.Windows.Forms.Label();
			this.lblLoadingBase = new System.Windows.Forms.Label();
			this.cmbBoxBaseColumn = new System.Windows.Forms.ComboBox();
			this.txtBoxCaption = new System.Windows.Forms.TextBox();
			this.chkBoxVisible = new System.Windows.Forms.CheckBox();
			this.lblBaseColumn = new System.Windows.Forms.Label();
			this.lblCaption = new System.Windows.Forms.Label();
			this.grpBoxCaptions = new System.Windows.Forms.GroupBox();
			this.lblLoadingEquality = new System.Windows.Forms.Label();
			this.lblLoadingCaption = new System.Windows.Forms.Label();
			this.lblLoadingTable = new System.Windows.Forms.Label();
			this.cmbBoxTable = new System.Windows.Forms.ComboBox();
			this.cmbBoxEqualityColumnName = new System.Windows.Forms.ComboBox();
			this.cmbBoxCaptionColumnName = new System.Windows.Forms.ComboBox();
			this.lblCaptionColumnName = new System.Windows.Forms.Label();
			this.lblEqualityColumnName = new System.Windows.Forms.Label();
			this.rdBtnFromOtherDataSource = new System.Windows.Forms.RadioButton();
			this.rdBtnDefault = new System.Windows.Forms.RadioButton();
			this.lblTable = new System.Windows.Forms.Label();
			this.grpBoxAggregationMeasures = new System.Windows.Forms.GroupBox();
			this.chkBoxMax = new System.Windows.Forms.CheckBox();
			this.chkBoxAverage = new System.Windows.Forms.CheckBox();
			this.chkBoxMin = new System.Windows.Forms.CheckBox();
			this.chkBoxSum = new System.Windows.Forms.CheckBox();
			this.chkBoxDistinctCount = new System.Windows.Forms.CheckBox();
			this.chkBoxCount = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpBoxTimePreferences = new System.Windows.Forms.GroupBox();
			this.btnChangeDateTimeFormatting = new System.Windows.Forms.Button();
			this.lblLastLevel = new System.Windows.Forms.Label();
			this.cmbBoxLastLevel = new System.Windows.Forms.ComboBox();
			this.chkBoxWeekOfYear = new System.Windows.Forms.CheckBox();
			this.chkBoxTimeStamp = new System.Windows.Forms.CheckBox();
			this.chkBoxHourOfDay = new System.Windows.Forms.CheckBox();
			this.chkBoxDayOfYear = new System.Windows.Forms.CheckBox();
			this.chkBoxDayOfQuarter = new System.Windows.Forms.CheckBox();
			this.chkBoxMonthOfYear = new System.Windows.Forms.CheckBox();
			this.chkBoxWeekOfQuarter = new System.Windows.Forms.CheckBox();
			this.chkBoxMonthOfQuarter = new System.Windows.Forms.CheckBox();
			this.chkBoxWeekOfMonth = new System.Windows.Forms.CheckBox();
			this.chkBoxDayOfMonth = new System.Windows.Forms.CheckBox();
			this.chkBoxDayOfWeek = new System.Windows.Forms.CheckBox();
			this.chkBoxTreatAsNumeric = new System.Windows.Forms.CheckBox();
			this.chkBoxUseDefaultMember = new System.Windows.Forms.CheckBox();
			this.grpBoxGeneralSettings.SuspendLayout();
			this.grpBoxCaptions.SuspendLayout();
			this.grpBoxAggregationMeasures.SuspendLayout();
			this.grpBoxTimePreferences.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpBoxGeneralSettings
			// 
			this.grpBoxGeneralSettings.BackColor = System.Drawing.Color.Transparent;
			this.grpBoxGeneralSettings.Controls.Add(this.chkBoxUseDefaultMember);
			this.grpBoxGeneralSettings.Controls.Add(this.chkBoxTreatAsNumeric);
			this.grpBoxGeneralSettings.Controls.Add(this.cmbBoxCulture);
			this.grpBoxGeneralSettings.Controls.Add(this.lblCulture);
			this.grpBoxGeneralSettings.Controls.Add(this.lblLoadingBase);
			this.grpBoxGeneralSettings.Controls.Add(this.cmbBoxBaseColumn);
			this.grpBoxGeneralSettings.Controls.Add(this.txtBoxCaption);
			this.grpBoxGeneralSettings.Controls.Add(this.chkBoxVisible);
			this.grpBoxGeneralSettings.Controls.Add(this.lblBaseColumn);
			this.grpBoxGeneralSettings.Controls.Add(this.lblCaption);
			this.grpBoxGeneralSettings.Location = new System.Drawing.Point(13, 13);
			this.grpBoxGeneralSettings.Name = "grpBoxGeneralSettings";
			this.grpBoxGeneralSettings.Size = new System.Drawing.Size(459, 108);
			this.grpBoxGeneralSettings.TabIndex = 1;
			this.grpBoxGeneralSettings.TabStop = false;
			this.grpBoxGeneralSettings.Text = "General Settings";
			// 
			// cmbBoxCulture
			// 
			this.cmbBoxCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoxCulture.FormattingEnabled = true;
			this.cmbBoxCulture.Location = new System.Drawing.Point(219, 76);
			this.cmbBoxCulture.Name = "cmbBoxCulture";
			this.cmbBoxCulture.Size = new System.Drawing.Size(234, 21);
			this.cmbBoxCulture.Sorted = true;
			this.cmbBoxCulture.TabIndex = 7;
			this.cmbBoxCulture.Visible = false;
			// 
			// lblCulture
			// 
			this.lblCulture.AutoSize = true;
			this.lblCulture.Location = new System.Drawing.Point(167, 77);
			this.lblCulture.Name = "lblCulture";
			this.lblCulture.Size = new System.Drawing.Size(40, 13);
			this.lblCulture.TabIndex = 6;
			this.lblCulture.Text = "Culture";
			this.lblCulture.Visible = false;
			// 
			// lblLoadingBase
			// 
			this.lblLoadingBase.AutoSize = true;
			this.lblLoadingBase.ForeColor = System.Drawing.Color.OrangeRed;
			this.lblLoadingBase.Location = new System.Drawing.Point(124, 48);
			this.lblLoadingBase.Name = "lblLoadingBase";
			this.lblLoadingBase.Size = new System.Drawing.Size(89, 13);
			this.lblLoadingBase.TabIndex = 0;
			this.lblLoadingBase.Text = "Loading Data . . .";
			// 
			// cmbBoxBaseColumn
			// 
			this.cmbBoxBaseColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoxBaseColumn.FormattingEnabled = true;
			this.cmbBoxBaseColumn.Location = new System.Drawing.Point(219, 45);
			this.cmbBoxBaseColumn.Name = "cmbBoxBaseColumn";
			this.cmbBoxBaseColumn.Size = new System.Drawing.Size(234, 21);
			this.cmbBoxBaseColumn.TabIndex = 2;
			this.cmbBoxBaseColumn.SelectedValueChanged += new System.EventHandler(this.cmbBoxBaseColumn_SelectedValueChanged);
			this.cmbBoxBaseColumn.DropDown += new System.EventHandler(this.cmbBoxBaseColumn_DropDown);
			this.cmbBoxBaseColumn.TextChanged += new System.EventHandler(this.cmbBoxBaseColumn_TextChanged);
			// 
			// txtBoxCaption
			// 
			this.txtBoxCaption.Location = new System.Drawing.Point(219, 19);
			this.txtBoxCaption.Name = "txtBoxCaption";
			this.txtBoxCaption.Size = new System.Drawing.Size(234, 20);
			this.txtBoxCaption.TabIndex = 1;
			this.txtBoxCaption.TextChanged += new System.EventHandler(this.txtBoxCaption_TextChanged);
			// 
			// chkBoxVisible
			// 
			this.chkBoxVisible.AutoSize = true;
			this.chkBoxVisible.Location = new System.Drawing.Point(11, 80);
			this.chkBoxVisible.Name = "chkBoxVisible";
			this.chkBoxVisible.Size = new System.Drawing.Size(56, 17);
			this.chkBoxVisible.TabIndex = 3;
			this.chkBoxVisible.Text = "Visible";
			this.chkBoxVisible.UseVisualStyleBackColor = true;
			this.chkBoxVisible.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxVisible.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// lblBaseColumn
			// 
			this.lblBaseColumn.AutoSize = true;
			this.lblBaseColumn.Location = new System.Drawing.Point(8, 48);
			this.lblBaseColumn.Name = "lblBaseColumn";
			this.lblBaseColumn.Size = new System.Drawing.Size(69, 13);
			this.lblBaseColumn.TabIndex = 1;
			this.lblBaseColumn.Text = "Base Column";
			// 
			// lblCaption
			// 
			this.lblCaption.AutoSize = true;
			this.lblCaption.Location = new System.Drawing.Point(8, 22);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(43, 13);
			this.lblCaption.TabIndex = 0;
			this.lblCaption.Text = "Caption";
			// 
			// grpBoxCaptions
			// 
			this.grpBoxCaptions.BackColor = System.Drawing.Color.Transparent;
			this.grpBoxCaptions.Controls.Add(this.lblLoadingEquality);
			this.grpBoxCaptions.Controls.Add(this.lblLoadingCaption);
			this.grpBoxCaptions.Controls.Add(this.lblLoadingTable);
			this.grpBoxCaptions.Controls.Add(this.cmbBoxTable);
			this.grpBoxCaptions.Controls.Add(this.cmbBoxEqualityColumnName);
			this.grpBoxCaptions.Controls.Add(this.cmbBoxCaptionColumnName);
			this.grpBoxCaptions.Controls.Add(this.lblCaptionColumnName);
			this.grpBoxCaptions.Controls.Add(this.lblEqualityColumnName);
			this.grpBoxCaptions.Controls.Add(this.rdBtnFromOtherDataSource);
			this.grpBoxCaptions.Controls.Add(this.rdBtnDefault);
			this.grpBoxCaptions.Controls.Add(this.lblTable);
			this.grpBoxCaptions.Location = new System.Drawing.Point(13, 127);
			this.grpBoxCaptions.Name = "grpBoxCaptions";
			this.grpBoxCaptions.Size = new System.Drawing.Size(459, 138);
			this.grpBoxCaptions.TabIndex = 2;
			this.grpBoxCaptions.TabStop = false;
			this.grpBoxCaptions.Text = "Captions";
			// 
			// lblLoadingEquality
			// 
			this.lblLoadingEquality.AutoSize = true;
			this.lblLoadingEquality.ForeColor = System.Drawing.Color.OrangeRed;
			this.lblLoadingEquality.Location = new System.Drawing.Point(185, 122);
			this.lblLoadingEquality.Name = "lblLoadingEquality";
			this.lblLoadingEquality.Size = new System.Drawing.Size(89, 13);
			this.lblLoadingEquality.TabIndex = 0;
			this.lblLoadingEquality.Text = "Loading Data . . .";
			// 
			// lblLoadingCaption
			// 
			this.lblLoadingCaption.AutoSize = true;
			this.lblLoadingCaption.ForeColor = System.Drawing.Color.OrangeRed;
			this.lblLoadingCaption.Location = new System.Drawing.Point(331, 122);
			this.lblLoadingCaption.Name = "lblLoadingCaption";
			this.lblLoadingCaption.Size = new System.Drawing.Size(89, 13);
			this.lblLoadingCaption.TabIndex = 0;
			this.lblLoadingCaption.Text = "Loading Data . . .";
			// 
			// lblLoadingTable
			// 
			this.lblLoadingTable.AutoSize = true;
			this.lblLoadingTable.ForeColor = System.Drawing.Color.OrangeRed;
			this.lblLoadingTable.Location = new System.Drawing.Point(39, 122);
			this.lblLoadingTable.Name = "lblLoadingTable";
			this.lblLoadingTable.Size = new System.Drawing.Size(89, 13);
			this.lblLoadingTable.TabIndex = 0;
			this.lblLoadingTable.Text = "Loading Data . . .";
			// 
			// cmbBoxTable
			// 
			this.cmbBoxTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoxTable.FormattingEnabled = true;
			this.cmbBoxTable.Location = new System.Drawing.Point(11, 101);
			this.cmbBoxTable.Name = "cmbBoxTable";
			this.cmbBoxTable.Size = new System.Drawing.Size(142, 21);
			this.cmbBoxTable.TabIndex = 6;
			this.cmbBoxTable.SelectionChangeCommitted += new System.EventHandler(this.cmbBoxTable_SelectionChangeCommitted);
			this.cmbBoxTable.ValueMemberChanged += new System.EventHandler(this.cmbBoxTable_ValueMemberChanged);
			this.cmbBoxTable.DropDown += new System.EventHandler(this.cmbBoxTable_DropDown);
			this.cmbBoxTable.TextChanged += new System.EventHandler(this.cmbBoxTable_TextChanged);
			// 
			// cmbBoxEqualityColumnName
			// 
			this.cmbBoxEqualityColumnName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoxEqualityColumnName.FormattingEnabled = true;
			this.cmbBoxEqualityColumnName.Location = new System.Drawing.Point(161, 101);
			this.cmbBoxEqualityColumnName.Name = "cmbBoxEqualityColumnName";
			this.cmbBoxEqualityColumnName.Size = new System.Drawing.Size(142, 21);
			this.cmbBoxEqualityColumnName.TabIndex = 7;
			this.cmbBoxEqualityColumnName.SelectionChangeCommitted += new System.EventHandler(this.cmbBoxEqualityColumnName_SelectionChangeCommitted);
			this.cmbBoxEqualityColumnName.ValueMemberChanged += new System.EventHandler(this.EnableApplyButton);
			this.cmbBoxEqualityColumnName.DropDown += new System.EventHandler(this.cmbBoxEqualityColumnName_DropDown);
			this.cmbBoxEqualityColumnName.TextChanged += new System.EventHandler(this.cmbBoxEqualityColumnName_TextChanged);
			// 
			// cmbBoxCaptionColumnName
			// 
			this.cmbBoxCaptionColumnName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoxCaptionColumnName.FormattingEnabled = true;
			this.cmbBoxCaptionColumnName.Location = new System.Drawing.Point(311, 101);
			this.cmbBoxCaptionColumnName.Name = "cmbBoxCaptionColumnName";
			this.cmbBoxCaptionColumnName.Size = new System.Drawing.Size(142, 21);
			this.cmbBoxCaptionColumnName.TabIndex = 8;
			this.cmbBoxCaptionColumnName.SelectionChangeCommitted += new System.EventHandler(this.cmbBoxCaptionColumnName_SelectionChangeCommitted);
			this.cmbBoxCaptionColumnName.ValueMemberChanged += new System.EventHandler(this.EnableApplyButton);
			this.cmbBoxCaptionColumnName.TextChanged += new System.EventHandler(this.cmbBoxCaptionColumnName_TextChanged);
			// 
			// lblCaptionColumnName
			// 
			this.lblCaptionColumnName.AutoSize = true;
			this.lblCaptionColumnName.Location = new System.Drawing.Point(308, 85);
			this.lblCaptionColumnName.Name = "lblCaptionColumnName";
			this.lblCaptionColumnName.Size = new System.Drawing.Size(112, 13);
			this.lblCaptionColumnName.TabIndex = 5;
			this.lblCaptionColumnName.Text = "Caption Column Name";
			// 
			// lblEqualityColumnName
			// 
			this.lblEqualityColumnName.AutoSize = true;
			this.lblEqualityColumnName.Location = new System.Drawing.Point(159, 85);
			this.lblEqualityColumnName.Name = "lblEqualityColumnName";
			this.lblEqualityColumnName.Size = new System.Drawing.Size(113, 13);
			this.lblEqualityColumnName.TabIndex = 3;
			this.lblEqualityColumnName.Text = "Equality Column Name";
			// 
			// rdBtnFromOtherDataSource
			// 
			this.rdBtnFromOtherDataSource.AutoSize = true;
			this.rdBtnFromOtherDataSource.Location = new System.Drawing.Point(10, 54);
			this.rdBtnFromOtherDataSource.Name = "rdBtnFromOtherDataSource";
			this.rdBtnFromOtherDataSource.Size = new System.Drawing.Size(136, 17);
			this.rdBtnFromOtherDataSource.TabIndex = 5;
			this.rdBtnFromOtherDataSource.TabStop = true;
			this.rdBtnFromOtherDataSource.Text = "From other Data source";
			this.rdBtnFromOtherDataSource.UseVisualStyleBackColor = true;
			this.rdBtnFromOtherDataSource.CheckedChanged += new System.EventHandler(this.rdBtnFromOtherDataSource_CheckedChanged);
			// 
			// rdBtnDefault
			// 
			this.rdBtnDefault.AutoSize = true;
			this.rdBtnDefault.Location = new System.Drawing.Point(10, 31);
			this.rdBtnDefault.Name = "rdBtnDefault";
			this.rdBtnDefault.Size = new System.Drawing.Size(59, 17);
			this.rdBtnDefault.TabIndex = 4;
			this.rdBtnDefault.TabStop = true;
			this.rdBtnDefault.Text = "Default";
			this.rdBtnDefault.UseVisualStyleBackColor = true;
			this.rdBtnDefault.CheckedChanged += new System.EventHandler(this.rdBtnDefault_CheckedChanged);
			// 
			// lblTable
			// 
			this.lblTable.AutoSize = true;
			this.lblTable.Location = new System.Drawing.Point(8, 85);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(34, 13);
			this.lblTable.TabIndex = 4;
			this.lblTable.Text = "Table";
			// 
			// grpBoxAggregationMeasures
			// 
			this.grpBoxAggregationMeasures.BackColor = System.Drawing.Color.Transparent;
			this.grpBoxAggregationMeasures.Controls.Add(this.chkBoxMax);
			this.grpBoxAggregationMeasures.Controls.Add(this.chkBoxAverage);
			this.grpBoxAggregationMeasures.Controls.Add(this.chkBoxMin);
			this.grpBoxAggregationMeasures.Controls.Add(this.chkBoxSum);
			this.grpBoxAggregationMeasures.Controls.Add(this.chkBoxDistinctCount);
			this.grpBoxAggregationMeasures.Controls.Add(this.chkBoxCount);
			this.grpBoxAggregationMeasures.Location = new System.Drawing.Point(13, 483);
			this.grpBoxAggregationMeasures.Name = "grpBoxAggregationMeasures";
			this.grpBoxAggregationMeasures.Size = new System.Drawing.Size(459, 75);
			this.grpBoxAggregationMeasures.TabIndex = 3;
			this.grpBoxAggregationMeasures.TabStop = false;
			this.grpBoxAggregationMeasures.Text = "Aggregation Measures";
			// 
			// chkBoxMax
			// 
			this.chkBoxMax.AutoSize = true;
			this.chkBoxMax.Location = new System.Drawing.Point(311, 48);
			this.chkBoxMax.Name = "chkBoxMax";
			this.chkBoxMax.Size = new System.Drawing.Size(46, 17);
			this.chkBoxMax.TabIndex = 14;
			this.chkBoxMax.Text = "Max";
			this.chkBoxMax.UseVisualStyleBackColor = true;
			this.chkBoxMax.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxMax.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// chkBoxAverage
			// 
			this.chkBoxAverage.AutoSize = true;
			this.chkBoxAverage.Location = new System.Drawing.Point(162, 48);
			this.chkBoxAverage.Name = "chkBoxAverage";
			this.chkBoxAverage.Size = new System.Drawing.Size(66, 17);
			this.chkBoxAverage.TabIndex = 12;
			this.chkBoxAverage.Text = "Average";
			this.chkBoxAverage.UseVisualStyleBackColor = true;
			this.chkBoxAverage.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxAverage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// chkBoxMin
			// 
			this.chkBoxMin.AutoSize = true;
			this.chkBoxMin.Location = new System.Drawing.Point(311, 25);
			this.chkBoxMin.Name = "chkBoxMin";
			this.chkBoxMin.Size = new System.Drawing.Size(43, 17);
			this.chkBoxMin.TabIndex = 13;
			this.chkBoxMin.Text = "Min";
			this.chkBoxMin.UseVisualStyleBackColor = true;
			this.chkBoxMin.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxMin.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// chkBoxSum
			// 
			this.chkBoxSum.AutoSize = true;
			this.chkBoxSum.Location = new System.Drawing.Point(162, 25);
			this.chkBoxSum.Name = "chkBoxSum";
			this.chkBoxSum.Size = new System.Drawing.Size(47, 17);
			this.chkBoxSum.TabIndex = 11;
			this.chkBoxSum.Text = "Sum";
			this.chkBoxSum.UseVisualStyleBackColor = true;
			this.chkBoxSum.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxSum.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// chkBoxDistinctCount
			// 
			this.chkBoxDistinctCount.AutoSize = true;
			this.chkBoxDistinctCount.Location = new System.Drawing.Point(11, 48);
			this.chkBoxDistinctCount.Name = "chkBoxDistinctCount";
			this.chkBoxDistinctCount.Size = new System.Drawing.Size(92, 17);
			this.chkBoxDistinctCount.TabIndex = 10;
			this.chkBoxDistinctCount.Text = "Distinct Count";
			this.chkBoxDistinctCount.UseVisualStyleBackColor = true;
			this.chkBoxDistinctCount.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxDistinctCount.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// chkBoxCount
			// 
			this.chkBoxCount.AutoSize = true;
			this.chkBoxCount.Location = new System.Drawing.Point(11, 25);
			this.chkBoxCount.Name = "chkBoxCount";
			this.chkBoxCount.Size = new System.Drawing.Size(54, 17);
			this.chkBoxCount.TabIndex = 9;
			this.chkBoxCount.Text = "Count";
			this.chkBoxCount.UseVisualStyleBackColor = true;
			this.chkBoxCount.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxCount.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(229, 576);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 17;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnApply
			// 
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(391, 576);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 19;
			this.btnApply.Text = "&Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(310, 576);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 18;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// grpBoxTimePreferences
			// 
			this.grpBoxTimePreferences.BackColor = System.Drawing.Color.Transparent;
			this.grpBoxTimePreferences.Controls.Add(this.btnChangeDateTimeFormatting);
			this.grpBoxTimePreferences.Controls.Add(this.lblLastLevel);
			this.grpBoxTimePreferences.Controls.Add(this.cmbBoxLastLevel);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxWeekOfYear);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxTimeStamp);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxHourOfDay);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxDayOfYear);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxDayOfQuarter);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxMonthOfYear);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxWeekOfQuarter);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxMonthOfQuarter);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxWeekOfMonth);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxDayOfMonth);
			this.grpBoxTimePreferences.Controls.Add(this.chkBoxDayOfWeek);
			this.grpBoxTimePreferences.Location = new System.Drawing.Point(13, 271);
			this.grpBoxTimePreferences.Name = "grpBoxTimePreferences";
			this.grpBoxTimePreferences.Size = new System.Drawing.Size(459, 206);
			this.grpBoxTimePreferences.TabIndex = 20;
			this.grpBoxTimePreferences.TabStop = false;
			this.grpBoxTimePreferences.Text = "Time Preferences";
			// 
			// btnChangeDateTimeFormatting
			// 
			this.btnChangeDateTimeFormatting.Location = new System.Drawing.Point(258, 154);
			this.btnChangeDateTimeFormatting.Name = "btnChangeDateTimeFormatting";
			this.btnChangeDateTimeFormatting.Size = new System.Drawing.Size(162, 23);
			this.btnChangeDateTimeFormatting.TabIndex = 22;
			this.btnChangeDateTimeFormatting.Text = "Change Date-Time Formatting";
			this.btnChangeDateTimeFormatting.UseVisualStyleBackColor = true;
			// 
			// lblLastLevel
			// 
			this.lblLastLevel.AutoSize = true;
			this.lblLastLevel.Location = new System.Drawing.Point(8, 27);
			this.lblLastLevel.Name = "lblLastLevel";
			this.lblLastLevel.Size = new System.Drawing.Size(56, 13);
			this.lblLastLevel.TabIndex = 21;
			this.lblLastLevel.Text = "Last Level";
			// 
			// cmbBoxLastLevel
			// 
			this.cmbBoxLastLevel.FormattingEnabled = true;
			this.cmbBoxLastLevel.Location = new System.Drawing.Point(219, 19);
			this.cmbBoxLastLevel.Name = "cmbBoxLastLevel";
			this.cmbBoxLastLevel.Size = new System.Drawing.Size(234, 21);
			this.cmbBoxLastLevel.TabIndex = 20;
			// 
			// chkBoxWeekOfYear
			// 
			this.chkBoxWeekOfYear.AutoSize = true;
			this.chkBoxWeekOfYear.Location = new System.Drawing.Point(162, 108);
			this.chkBoxWeekOfYear.Name = "chkBoxWeekOfYear";
			this.chkBoxWeekOfYear.Size = new System.Drawing.Size(122, 17);
			this.chkBoxWeekOfYear.TabIndex = 19;
			this.chkBoxWeekOfYear.Text = "Show Week of Year";
			this.chkBoxWeekOfYear.UseVisualStyleBackColor = true;
			// 
			// chkBoxTimeStamp
			// 
			this.chkBoxTimeStamp.AutoSize = true;
			this.chkBoxTimeStamp.Location = new System.Drawing.Point(10, 177);
			this.chkBoxTimeStamp.Name = "chkBoxTimeStamp";
			this.chkBoxTimeStamp.Size = new System.Drawing.Size(112, 17);
			this.chkBoxTimeStamp.TabIndex = 18;
			this.chkBoxTimeStamp.Text = "Show Time-Stamp";
			this.chkBoxTimeStamp.UseVisualStyleBackColor = true;
			// 
			// chkBoxHourOfDay
			// 
			this.chkBoxHourOfDay.AutoSize = true;
			this.chkBoxHourOfDay.Location = new System.Drawing.Point(10, 154);
			this.chkBoxHourOfDay.Name = "chkBoxHourOfDay";
			this.chkBoxHourOfDay.Size = new System.Drawing.Size(113, 17);
			this.chkBoxHourOfDay.TabIndex = 17;
			this.chkBoxHourOfDay.Text = "Show Hour of Day";
			this.chkBoxHourOfDay.UseVisualStyleBackColor = true;
			// 
			// chkBoxDayOfYear
			// 
			this.chkBoxDayOfYear.AutoSize = true;
			this.chkBoxDayOfYear.Location = new System.Drawing.Point(10, 131);
			this.chkBoxDayOfYear.Name = "chkBoxDayOfYear";
			this.chkBoxDayOfYear.Size = new System.Drawing.Size(112, 17);
			this.chkBoxDayOfYear.TabIndex = 16;
			this.chkBoxDayOfYear.Text = "Show Day of Year";
			this.chkBoxDayOfYear.UseVisualStyleBackColor = true;
			// 
			// chkBoxDayOfQuarter
			// 
			this.chkBoxDayOfQuarter.AutoSize = true;
			this.chkBoxDayOfQuarter.Location = new System.Drawing.Point(10, 108);
			this.chkBoxDayOfQuarter.Name = "chkBoxDayOfQuarter";
			this.chkBoxDayOfQuarter.Size = new System.Drawing.Size(125, 17);
			this.chkBoxDayOfQuarter.TabIndex = 15;
			this.chkBoxDayOfQuarter.Text = "Show Day of Quarter";
			this.chkBoxDayOfQuarter.UseVisualStyleBackColor = true;
			// 
			// chkBoxMonthOfYear
			// 
			this.chkBoxMonthOfYear.AutoSize = true;
			this.chkBoxMonthOfYear.Location = new System.Drawing.Point(311, 85);
			this.chkBoxMonthOfYear.Name = "chkBoxMonthOfYear";
			this.chkBoxMonthOfYear.Size = new System.Drawing.Size(123, 17);
			this.chkBoxMonthOfYear.TabIndex = 14;
			this.chkBoxMonthOfYear.Text = "Show Month of Year";
			this.chkBoxMonthOfYear.UseVisualStyleBackColor = true;
			// 
			// chkBoxWeekOfQuarter
			// 
			this.chkBoxWeekOfQuarter.AutoSize = true;
			this.chkBoxWeekOfQuarter.Location = new System.Drawing.Point(162, 85);
			this.chkBoxWeekOfQuarter.Name = "chkBoxWeekOfQuarter";
			this.chkBoxWeekOfQuarter.Size = new System.Drawing.Size(135, 17);
			this.chkBoxWeekOfQuarter.TabIndex = 12;
			this.chkBoxWeekOfQuarter.Text = "Show Week of Quarter";
			this.chkBoxWeekOfQuarter.UseVisualStyleBackColor = true;
			// 
			// chkBoxMonthOfQuarter
			// 
			this.chkBoxMonthOfQuarter.AutoSize = true;
			this.chkBoxMonthOfQuarter.Location = new System.Drawing.Point(311, 62);
			this.chkBoxMonthOfQuarter.Name = "chkBoxMonthOfQuarter";
			this.chkBoxMonthOfQuarter.Size = new System.Drawing.Size(136, 17);
			this.chkBoxMonthOfQuarter.TabIndex = 13;
			this.chkBoxMonthOfQuarter.Text = "Show Month of Quarter";
			this.chkBoxMonthOfQuarter.UseVisualStyleBackColor = true;
			// 
			// chkBoxWeekOfMonth
			// 
			this.chkBoxWeekOfMonth.AutoSize = true;
			this.chkBoxWeekOfMonth.Location = new System.Drawing.Point(162, 62);
			this.chkBoxWeekOfMonth.Name = "chkBoxWeekOfMonth";
			this.chkBoxWeekOfMonth.Size = new System.Drawing.Size(130, 17);
			this.chkBoxWeekOfMonth.TabIndex = 11;
			this.chkBoxWeekOfMonth.Text = "Show Week of Month";
			this.chkBoxWeekOfMonth.UseVisualStyleBackColor = true;
			// 
			// chkBoxDayOfMonth
			// 
			this.chkBoxDayOfMonth.AutoSize = true;
			this.chkBoxDayOfMonth.Location = new System.Drawing.Point(11, 85);
			this.chkBoxDayOfMonth.Name = "chkBoxDayOfMonth";
			this.chkBoxDayOfMonth.Size = new System.Drawing.Size(120, 17);
			this.chkBoxDayOfMonth.TabIndex = 10;
			this.chkBoxDayOfMonth.Text = "Show Day of Month";
			this.chkBoxDayOfMonth.UseVisualStyleBackColor = true;
			// 
			// chkBoxDayOfWeek
			// 
			this.chkBoxDayOfWeek.AutoSize = true;
			this.chkBoxDayOfWeek.Location = new System.Drawing.Point(11, 62);
			this.chkBoxDayOfWeek.Name = "chkBoxDayOfWeek";
			this.chkBoxDayOfWeek.Size = new System.Drawing.Size(119, 17);
			this.chkBoxDayOfWeek.TabIndex = 9;
			this.chkBoxDayOfWeek.Text = "Show Day of Week";
			this.chkBoxDayOfWeek.UseVisualStyleBackColor = true;
			// 
			// chkBoxTreatAsNumeric
			// 
			this.chkBoxTreatAsNumeric.AutoSize = true;
			this.chkBoxTreatAsNumeric.Location = new System.Drawing.Point(11, 80);
			this.chkBoxTreatAsNumeric.Name = "chkBoxTreatAsNumeric";
			this.chkBoxTreatAsNumeric.Size = new System.Drawing.Size(247, 17);
			this.chkBoxTreatAsNumeric.TabIndex = 6;
			this.chkBoxTreatAsNumeric.Text = "Treat members as numeric values when sorting";
			this.chkBoxTreatAsNumeric.UseVisualStyleBackColor = true;
			this.chkBoxTreatAsNumeric.Visible = false;
			this.chkBoxTreatAsNumeric.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxTreatAsNumeric.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// chkBoxUseDefaultMember
			// 
			this.chkBoxUseDefaultMember.AutoSize = true;
			this.chkBoxUseDefaultMember.Location = new System.Drawing.Point(11, 80);
			this.chkBoxUseDefaultMember.Name = "chkBoxUseDefaultMember";
			this.chkBoxUseDefaultMember.Size = new System.Drawing.Size(154, 17);
			this.chkBoxUseDefaultMember.TabIndex = 5;
			this.chkBoxUseDefaultMember.Text = "Use OLAP Default Member";
			this.chkBoxUseDefaultMember.UseVisualStyleBackColor = true;
			this.chkBoxUseDefaultMember.Visible = false;
			this.chkBoxUseDefaultMember.Click += new System.EventHandler(this.EnableApplyButton);
			this.chkBoxUseDefaultMember.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnableApplyButton);
			// 
			// DimensionView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grpBoxTimePreferences);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpBoxCaptions);
			this.Controls.Add(this.grpBoxAggregationMeasures);
			this.Controls.Add(this.grpBoxGeneralSettings);
			this.Name = "DimensionView";
			this.Size = new System.Drawing.Size(486, 612);
			this.Title = "";
			this.grpBoxGeneralSettings.ResumeLayout(false);
			this.grpBoxGeneralSettings.PerformLayout();
			this.grpBoxCaptions.ResumeLayout(false);
			this.grpBoxCaptions.PerformLayout();
			this.grpBoxAggregationMeasures.ResumeLayout(false);
			this.grpBoxAggregationMeasures.PerformLayout();
			this.grpBoxTimePreferences.ResumeLayout(false);
			this.grpBoxTimePreferences.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
