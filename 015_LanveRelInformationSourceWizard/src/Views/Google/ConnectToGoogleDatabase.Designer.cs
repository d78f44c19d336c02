namespace LanveRel.InformationSourceWizard.Views.Google
{
    partial class ConnectToGoogleDatabase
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtBoxPassword = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.txtBoxDeveloperToken = new System.Windows.Forms.TextBox();
            this.lblDeveloperToken = new System.Windows.Forms.Label();
            this.lblCulture = new System.Windows.Forms.Label();
            this.cmbCulture = new System.Windows.Forms.ComboBox();
            this.lblUncheckAll = new System.Windows.Forms.Label();
            this.lblCheckAll = new System.Windows.Forms.Label();
            this.gridSelections = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colCheckEmail = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSites = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Customer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmbEmail = new System.Windows.Forms.ComboBox();
            this.lblStartTime = new System.Windows.Forms.Label();
            this.lblEndTime = new System.Windows.Forms.Label();
            this.lnkApi = new System.Windows.Forms.LinkLabel();
            this.pickerStartDate = new DevComponents.Editors.DateTimeAdv.DateTimeInput();
            this.pickerEndDate = new DevComponents.Editors.DateTimeAdv.DateTimeInput();
            this.picQuestionDateRange = new System.Windows.Forms.PictureBox();
            this.lblDateRange = new System.Windows.Forms.Label();
            this.picQuestionGrid = new System.Windows.Forms.PictureBox();
            this.picQuestionCulture = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblGridTitle = new System.Windows.Forms.Label();
            this.lblOAuth = new System.Windows.Forms.Label();
            this.txtBoxAuth = new System.Windows.Forms.TextBox();
            this.lnkAuth = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gridSelections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestionDateRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestionGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestionCulture)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblEmail
            // 
            this.lblEmail.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lblEmail, 3);
            this.lblEmail.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmail.Location = new System.Drawing.Point(4, 7);
            this.lblEmail.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(38, 13);
            this.lblEmail.TabIndex = 1;
            this.lblEmail.Text = "Email";
            // 
            // lblPassword
            // 
            this.lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lblPassword, 3);
            this.lblPassword.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPassword.Location = new System.Drawing.Point(4, 34);
            this.lblPassword.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(61, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password";
            // 
            // txtBoxPassword
            // 
            this.txtBoxPassword.AcceptsReturn = true;
            this.txtBoxPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtBoxPassword.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxPassword.Location = new System.Drawing.Point(121, 30);
            this.txtBoxPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtBoxPassword.Name = "txtBoxPassword";
            this.txtBoxPassword.PasswordChar = '*';
            this.txtBoxPassword.Size = new System.Drawing.Size(236, 21);
            this.txtBoxPassword.TabIndex = 1;
            this.txtBoxPassword.UseSystemPasswordChar = true;
            this.txtBoxPassword.TextChanged += new System.EventHandler(this.CreadentialsInput_Changed);
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tableLayoutPanel1.SetColumnSpan(this.btnConnect, 2);
            this.btnConnect.Enabled = false;
            this.btnConnect.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConnect.Location = new System.Drawing.Point(387, 113);
            this.btnConnect.Margin = new System.Windows.Forms.Padding(0, 6, 3, 1);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(137, 24);
            this.btnConnect.TabIndex = 5;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // txtBoxDeveloperToken
            // 
            this.txtBoxDeveloperToken.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtBoxDeveloperToken.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxDeveloperToken.Location = new System.Drawing.Point(121, 84);
            this.txtBoxDeveloperToken.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtBoxDeveloperToken.Name = "txtBoxDeveloperToken";
            this.txtBoxDeveloperToken.Size = new System.Drawing.Size(236, 21);
            this.txtBoxDeveloperToken.TabIndex = 3;
            this.txtBoxDeveloperToken.TextChanged += new System.EventHandler(this.CreadentialsInput_Changed);
            // 
            // lblDeveloperToken
            // 
            this.lblDeveloperToken.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lblDeveloperToken, 3);
            this.lblDeveloperToken.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeveloperToken.Location = new System.Drawing.Point(4, 87);
            this.lblDeveloperToken.Margin = new System.Windows.Forms.Padding(4, 4, 8, 4);
            this.lblDeveloperToken.Name = "lblDeveloperToken";
            this.lblDeveloperToken.Size = new System.Drawing.Size(105, 13);
            this.lblDeveloperToken.TabIndex = 15;
            this.lblDeveloperToken.Text = "Developer Token";
            // 
            // lblCulture
            // 
            this.lblCulture.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCulture.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCulture.Location = new System.Drawing.Point(4, 414);
            this.lblCulture.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
            this.lblCulture.Name = "lblCulture";
            this.lblCulture.Size = new System.Drawing.Size(38, 15);
            this.lblCulture.TabIndex = 17;
            this.lblCulture.Text = "Language Pref.";
            this.lblCulture.Visible = false;
            // 
            // cmbCulture
            // 
            this.cmbCulture.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cmbCulture.FormattingEnabled = true;
            this.cmbCulture.Location = new System.Drawing.Point(121, 411);
            this.cmbCulture.Margin = new System.Windows.Forms.Padding(4);
            this.cmbCulture.Name = "cmbCulture";
            this.cmbCulture.Size = new System.Drawing.Size(236, 21);
            this.cmbCulture.TabIndex = 4;
            this.cmbCulture.Visible = false;
            this.cmbCulture.TextChanged += new System.EventHandler(this.CreadentialsInput_Changed);
            // 
            // lblUncheckAll
            // 
            this.lblUncheckAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblUncheckAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUncheckAll.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUncheckAll.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblUncheckAll.Location = new System.Drawing.Point(454, 241);
            this.lblUncheckAll.Margin = new System.Windows.Forms.Padding(4, 4, 4, 2);
            this.lblUncheckAll.Name = "lblUncheckAll";
            this.lblUncheckAll.Size = new System.Drawing.Size(73, 13);
            this.lblUncheckAll.TabIndex = 7;
            this.lblUncheckAll.Text = "Uncheck All";
            this.lblUncheckAll.Click += new System.EventHandler(this.lblUncheckAll_Click);
            // 
            // lblCheckAll
            // 
            this.lblCheckAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCheckAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCheckAll.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCheckAll.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblCheckAll.Location = new System.Drawing.Point(385, 241);
            this.lblCheckAll.Margin = new System.Windows.Forms.Padding(4, 4, 4, 2);
            this.lblCheckAll.Name = "lblCheckAll";
            this.lblCheckAll.Size = new System.Drawing.Size(61, 13);
            this.lblCheckAll.TabIndex = 6;
            this.lblCheckAll.Text = "Check All";
            this.lblCheckAll.Click += new System.EventHandler(this.lblCheckAll_Click);
            // 
            // gridSelections
            // 
            this.gridSelections.AllowUserToAddRows = false;
            this.gridSelections.AllowUserToDeleteRows = false;
            this.gridSelections.AllowUserToResizeColumns = false;
            this.gridSelections.AllowUserToResizeRows = false;
            this.gridSelections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridSelections.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridSelections.BackgroundColor = System.Drawing.Color.White;
            this.gridSelections.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Verdana", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.gridSelections.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridSelections.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridSelections.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheckEmail,
            this.colEmail,
            this.colSites,
            this.Customer});
            this.tableLayoutPanel1.SetColumnSpan(this.gridSelections, 7);
            this.gridSelections.Cursor = System.Windows.Forms.Cursors.Arrow;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridSelections.DefaultCellStyle = dataGridViewCellStyle2;
            this.gridSelections.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.gridSelections.HighlightSelectedColumnHeaders = false;
            this.gridSelections.Location = new System.Drawing.Point(4, 258);
            this.gridSelections.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.gridSelections.MultiSelect = false;
            this.gridSelections.Name = "gridSelections";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Verdana", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSelections.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridSelections.RowHeadersVisible = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            this.gridSelections.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.gridSelections.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.gridSelections.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridSelections.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            this.gridSelections.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.gridSelections.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.gridSelections.RowTemplate.Height = 20;
            this.gridSelections.SelectAllSignVisible = false;
            this.gridSelections.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSelections.ShowCellErrors = false;
            this.gridSelections.ShowEditingIcon = false;
            this.gridSelections.Size = new System.Drawing.Size(525, 147);
            this.gridSelections.TabIndex = 8;
            // 
            // colCheckEmail
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle5.NullValue = false;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
            this.colCheckEmail.DefaultCellStyle = dataGridViewCellStyle5;
            this.colCheckEmail.FillWeight = 22.59672F;
            this.colCheckEmail.HeaderText = "";
            this.colCheckEmail.MinimumWidth = 8;
            this.colCheckEmail.Name = "colCheckEmail";
            this.colCheckEmail.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colCheckEmail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // colEmail
            // 
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.Black;
            this.colEmail.DefaultCellStyle = dataGridViewCellStyle6;
            this.colEmail.FillWeight = 195.2135F;
            this.colEmail.HeaderText = "Email";
            this.colEmail.Name = "colEmail";
            this.colEmail.ReadOnly = true;
            this.colEmail.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colSites
            // 
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Black;
            this.colSites.DefaultCellStyle = dataGridViewCellStyle7;
            this.colSites.FillWeight = 85.43923F;
            this.colSites.HeaderText = "Site";
            this.colSites.Name = "colSites";
            this.colSites.ReadOnly = true;
            this.colSites.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // Customer
            // 
            this.Customer.FillWeight = 141.9058F;
            this.Customer.HeaderText = "Customer";
            this.Customer.Name = "Customer";
            // 
            // cmbEmail
            // 
            this.cmbEmail.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cmbEmail.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbEmail.FormattingEnabled = true;
            this.cmbEmail.Location = new System.Drawing.Point(121, 3);
            this.cmbEmail.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbEmail.Name = "cmbEmail";
            this.cmbEmail.Size = new System.Drawing.Size(236, 21);
            this.cmbEmail.TabIndex = 0;
            this.cmbEmail.SelectedValueChanged += new System.EventHandler(this.cmbEmail_SelectedValueChanged);
            this.cmbEmail.TextChanged += new System.EventHandler(this.CreadentialsInput_Changed);
            // 
            // lblStartTime
            // 
            this.lblStartTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblStartTime.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartTime.Location = new System.Drawing.Point(4, 170);
            this.lblStartTime.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(36, 13);
            this.lblStartTime.TabIndex = 56;
            this.lblStartTime.Text = "From";
            // 
            // lblEndTime
            // 
            this.lblEndTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblEndTime.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEndTime.Location = new System.Drawing.Point(4, 197);
            this.lblEndTime.Margin = new System.Windows.Forms.Padding(4, 4, 0, 12);
            this.lblEndTime.Name = "lblEndTime";
            this.lblEndTime.Size = new System.Drawing.Size(21, 13);
            this.lblEndTime.TabIndex = 58;
            this.lblEndTime.Text = "To";
            // 
            // lnkApi
            // 
            this.lnkApi.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lnkApi, 2);
            this.lnkApi.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lnkApi.Location = new System.Drawing.Point(385, 87);
            this.lnkApi.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
            this.lnkApi.Name = "lnkApi";
            this.lnkApi.Size = new System.Drawing.Size(131, 18);
            this.lnkApi.TabIndex = 59;
            this.lnkApi.TabStop = true;
            this.lnkApi.Text = "How to get API key";
            this.lnkApi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkApi.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDeveloperTokenRedirection_LinkClicked);
            // 
            // pickerStartDate
            // 
            this.pickerStartDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pickerStartDate.BackgroundStyle.Class = "DateTimeInputBackground";
            this.pickerStartDate.ButtonDropDown.Visible = true;
            this.pickerStartDate.Format = DevComponents.Editors.eDateTimePickerFormat.Short;
            this.pickerStartDate.InputHorizontalAlignment = DevComponents.Editors.eHorizontalAlignment.Center;
            this.pickerStartDate.Location = new System.Drawing.Point(121, 166);
            this.pickerStartDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pickerStartDate.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.pickerStartDate.MonthCalendar.ClearButtonVisible = true;
            this.pickerStartDate.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.pickerStartDate.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.pickerStartDate.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.pickerStartDate.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pickerStartDate.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pickerStartDate.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.pickerStartDate.MonthCalendar.DisplayMonth = new System.DateTime(2008, 6, 1, 0, 0, 0, 0);
            this.pickerStartDate.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.pickerStartDate.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.pickerStartDate.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pickerStartDate.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.pickerStartDate.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pickerStartDate.MonthCalendar.TodayButtonVisible = true;
            this.pickerStartDate.Name = "pickerStartDate";
            this.pickerStartDate.ShowUpDown = true;
            this.pickerStartDate.Size = new System.Drawing.Size(236, 21);
            this.pickerStartDate.TabIndex = 60;
            // 
            // pickerEndDate
            // 
            this.pickerEndDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pickerEndDate.BackgroundStyle.Class = "DateTimeInputBackground";
            this.pickerEndDate.ButtonDropDown.Visible = true;
            this.pickerEndDate.Format = DevComponents.Editors.eDateTimePickerFormat.Short;
            this.pickerEndDate.InputHorizontalAlignment = DevComponents.Editors.eHorizontalAlignment.Center;
            this.pickerEndDate.Location = new System.Drawing.Point(121, 193);
            this.pickerEndDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 12);
            this.pickerEndDate.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.pickerEndDate.MonthCalendar.ClearButtonVisible = true;
            this.pickerEndDate.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.pickerEndDate.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.pickerEndDate.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.pickerEndDate.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pickerEndDate.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pickerEndDate.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.pickerEndDate.MonthCalendar.DisplayMonth = new System.DateTime(2008, 6, 1, 0, 0, 0, 0);
            this.pickerEndDate.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.pickerEndDate.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.pickerEndDate.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pickerEndDate.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.pickerEndDate.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pickerEndDate.MonthCalendar.TodayButtonVisible = true;
            this.pickerEndDate.Name = "pickerEndDate";
            this.pickerEndDate.ShowUpDown = true;
            this.pickerEndDate.Size = new System.Drawing.Size(236, 21);
            this.pickerEndDate.TabIndex = 61;
            // 
            // picQuestionDateRange
            // 
            this.picQuestionDateRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picQuestionDateRange.Location = new System.Drawing.Point(77, 144);
            this.picQuestionDateRange.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.picQuestionDateRange.Name = "picQuestionDateRange";
            this.picQuestionDateRange.Size = new System.Drawing.Size(14, 16);
            this.picQuestionDateRange.TabIndex = 62;
            this.picQuestionDateRange.TabStop = false;
            this.picQuestionDateRange.MouseLeave += new System.EventHandler(this.TooltipElement_MouseLeave);
            this.picQuestionDateRange.MouseHover += new System.EventHandler(this.picQuestionDateRange_MouseHover);
            // 
            // lblDateRange
            // 
            this.lblDateRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDateRange.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDateRange.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblDateRange.Location = new System.Drawing.Point(0, 150);
            this.lblDateRange.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.lblDateRange.Name = "lblDateRange";
            this.lblDateRange.Size = new System.Drawing.Size(74, 13);
            this.lblDateRange.TabIndex = 63;
            this.lblDateRange.Text = "Date Range";
            // 
            // picQuestionGrid
            // 
            this.picQuestionGrid.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picQuestionGrid.Location = new System.Drawing.Point(77, 238);
            this.picQuestionGrid.Margin = new System.Windows.Forms.Padding(3, 12, 3, 2);
            this.picQuestionGrid.Name = "picQuestionGrid";
            this.picQuestionGrid.Size = new System.Drawing.Size(14, 16);
            this.picQuestionGrid.TabIndex = 64;
            this.picQuestionGrid.TabStop = false;
            this.picQuestionGrid.MouseLeave += new System.EventHandler(this.TooltipElement_MouseLeave);
            this.picQuestionGrid.MouseHover += new System.EventHandler(this.picQuestionGrid_MouseHover);
            // 
            // picQuestionCulture
            // 
            this.picQuestionCulture.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picQuestionCulture.Location = new System.Drawing.Point(77, 413);
            this.picQuestionCulture.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picQuestionCulture.Name = "picQuestionCulture";
            this.picQuestionCulture.Size = new System.Drawing.Size(14, 16);
            this.picQuestionCulture.TabIndex = 65;
            this.picQuestionCulture.TabStop = false;
            this.picQuestionCulture.Visible = false;
            this.picQuestionCulture.MouseLeave += new System.EventHandler(this.TooltipElement_MouseLeave);
            this.picQuestionCulture.MouseHover += new System.EventHandler(this.picQuestionCulture_MouseHover);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lblEmail, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblPassword, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbCulture, 3, 10);
            this.tableLayoutPanel1.Controls.Add(this.gridSelections, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.lblCulture, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.pickerEndDate, 3, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblUncheckAll, 6, 8);
            this.tableLayoutPanel1.Controls.Add(this.lblCheckAll, 5, 8);
            this.tableLayoutPanel1.Controls.Add(this.lblEndTime, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.pickerStartDate, 3, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblDateRange, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.cmbEmail, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblStartTime, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.txtBoxPassword, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.picQuestionDateRange, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.picQuestionGrid, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.picQuestionCulture, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.lblGridTitle, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.lblOAuth, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblDeveloperToken, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtBoxDeveloperToken, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtBoxAuth, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnConnect, 5, 4);
            this.tableLayoutPanel1.Controls.Add(this.lnkApi, 5, 3);
            this.tableLayoutPanel1.Controls.Add(this.lnkAuth, 5, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 12;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(535, 416);
            this.tableLayoutPanel1.TabIndex = 66;
            // 
            // lblGridTitle
            // 
            this.lblGridTitle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblGridTitle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGridTitle.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblGridTitle.Location = new System.Drawing.Point(0, 240);
            this.lblGridTitle.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.lblGridTitle.Name = "lblGridTitle";
            this.lblGridTitle.Size = new System.Drawing.Size(74, 13);
            this.lblGridTitle.TabIndex = 66;
            this.lblGridTitle.Text = "Client Emails";
            // 
            // lblOAuth
            // 
            this.lblOAuth.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lblOAuth, 3);
            this.lblOAuth.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOAuth.Location = new System.Drawing.Point(4, 61);
            this.lblOAuth.Margin = new System.Windows.Forms.Padding(4, 4, 8, 4);
            this.lblOAuth.Name = "lblOAuth";
            this.lblOAuth.Size = new System.Drawing.Size(105, 13);
            this.lblOAuth.TabIndex = 68;
            this.lblOAuth.Text = "Auth Code";
            // 
            // txtBoxAuth
            // 
            this.txtBoxAuth.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtBoxAuth.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxAuth.Location = new System.Drawing.Point(121, 57);
            this.txtBoxAuth.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtBoxAuth.Name = "txtBoxAuth";
            this.txtBoxAuth.Size = new System.Drawing.Size(236, 21);
            this.txtBoxAuth.TabIndex = 69;
            this.txtBoxAuth.TextChanged += new System.EventHandler(this.CreadentialsInput_Changed);
            // 
            // lnkAuth
            // 
            this.lnkAuth.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lnkAuth, 2);
            this.lnkAuth.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lnkAuth.Location = new System.Drawing.Point(385, 60);
            this.lnkAuth.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
            this.lnkAuth.Name = "lnkAuth";
            this.lnkAuth.Size = new System.Drawing.Size(131, 18);
            this.lnkAuth.TabIndex = 59;
            this.lnkAuth.TabStop = true;
            this.lnkAuth.Text = "Get Auth Code";
            this.lnkAuth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkAuth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAuth_LinkClicked);
            // 
            // ConnectToGoogleDatabase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.Name = "ConnectToGoogleDatabase";
            this.Size = new System.Drawing.Size(535, 416);
            ((System.ComponentModel.ISupportInitialize)(this.gridSelections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestionDateRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestionGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestionCulture)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtBoxPassword;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.TextBox txtBoxDeveloperToken;
        private System.Windows.Forms.Label lblDeveloperToken;
        private System.Windows.Forms.Label lblCulture;
        private System.Windows.Forms.ComboBox cmbCulture;
        private System.Windows.Forms.Label lblUncheckAll;
        private System.Windows.Forms.Label lblCheckAll;
        private DevComponents.DotNetBar.Controls.DataGridViewX gridSelections;
        private System.Windows.Forms.ComboBox cmbEmail;
        private System.Windows.Forms.Label lblStartTime;
        private System.Windows.Forms.Label lblEndTime;
        private System.Windows.Forms.LinkLabel lnkApi;
        private DevComponents.Editors.DateTimeAdv.DateTimeInput pickerStartDate;
        private DevComponents.Editors.DateTimeAdv.DateTimeInput pickerEndDate;
        private System.Windows.Forms.PictureBox picQuestionDateRange;
        private System.Windows.Forms.Label lblDateRange;
        private System.Windows.Forms.PictureBox picQuestionGrid;
        private System.Windows.Forms.PictureBox picQuestionCulture;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblGridTitle;
        private System.Windows.Forms.Label lblOAuth;
        private System.Windows.Forms.TextBox txtBoxAuth;
        private System.Windows.Forms.LinkLabel lnkAuth;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheckEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSites;
        private System.Windows.Forms.DataGridViewTextBoxColumn Customer;
    }
}
