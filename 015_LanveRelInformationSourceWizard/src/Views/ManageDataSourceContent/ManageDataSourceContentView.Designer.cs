namespace LanveRel.InformationSourceWizard.Views.ManageDataSourceContent
{
    partial class ManageDataSourceContentView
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picBoxHistory = new System.Windows.Forms.PictureBox();
            this.lblDescriptReplace = new DevComponents.DotNetBar.LabelX();
            this.groupPanel3 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.panelDelete = new System.Windows.Forms.Panel();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.gridHistory = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colDelete = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblDescriptDelete = new DevComponents.DotNetBar.LabelX();
            this.panelAppendReplace = new System.Windows.Forms.Panel();
            this.picBoxOriginInformation = new System.Windows.Forms.PictureBox();
            this.groupPanel2 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.groupPanel4 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.lblNewSource = new DevComponents.DotNetBar.LabelX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.picBoxProvider = new System.Windows.Forms.PictureBox();
            this.btnSelect = new System.Windows.Forms.Button();
            this.txtBoxDescription = new System.Windows.Forms.TextBox();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.lblHistory = new DevComponents.DotNetBar.LabelX();
            this.picBoxHand = new System.Windows.Forms.PictureBox();
            this.lblDescriptAppend = new DevComponents.DotNetBar.LabelX();
            this.rdBtnDelete = new System.Windows.Forms.RadioButton();
            this.rdBtnAppend = new System.Windows.Forms.RadioButton();
            this.rdBtnReplace = new System.Windows.Forms.RadioButton();
            this.lblDelete = new DevComponents.DotNetBar.LabelX();
            this.lblAppend = new DevComponents.DotNetBar.LabelX();
            this.lblReplace = new DevComponents.DotNetBar.LabelX();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxHistory)).BeginInit();
            this.panelDelete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridHistory)).BeginInit();
            this.panelAppendReplace.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxOriginInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxHand)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(324, 385);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(406, 385);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.picBoxHistory);
            this.panel1.Controls.Add(this.lblDescriptReplace);
            this.panel1.Controls.Add(this.groupPanel3);
            this.panel1.Controls.Add(this.labelX3);
            this.panel1.Controls.Add(this.panelDelete);
            this.panel1.Controls.Add(this.lblDescriptDelete);
            this.panel1.Controls.Add(this.panelAppendReplace);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.lblHistory);
            this.panel1.Controls.Add(this.picBoxHand);
            this.panel1.Controls.Add(this.lblDescriptAppend);
            this.panel1.Controls.Add(this.rdBtnDelete);
            this.panel1.Controls.Add(this.rdBtnAppend);
            this.panel1.Controls.Add(this.rdBtnReplace);
            this.panel1.Controls.Add(this.lblDelete);
            this.panel1.Controls.Add(this.lblAppend);
            this.panel1.Controls.Add(this.lblReplace);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(498, 420);
            this.panel1.TabIndex = 4;
            // 
            // picBoxHistory
            // 
            this.picBoxHistory.Location = new System.Drawing.Point(24, 388);
            this.picBoxHistory.Name = "picBoxHistory";
            this.picBoxHistory.Size = new System.Drawing.Size(16, 16);
            this.picBoxHistory.TabIndex = 45;
            this.picBoxHistory.TabStop = false;
            this.picBoxHistory.MouseLeave += new System.EventHandler(this.toolTip_MouseLeave);
            this.picBoxHistory.MouseHover += new System.EventHandler(this.lblHistory_MouseHover);
            // 
            // lblDescriptReplace
            // 
            this.lblDescriptReplace.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescriptReplace.Location = new System.Drawing.Point(66, 94);
            this.lblDescriptReplace.Name = "lblDescriptReplace";
            this.lblDescriptReplace.Size = new System.Drawing.Size(406, 35);
            this.lblDescriptReplace.TabIndex = 9;
            this.lblDescriptReplace.Text = "<font color=\"#000000\">Selecting this option <b>clears</b> the content of your da" +
    "ta source, and<b>replaces</b> it with new content.</font>";
            // 
            // groupPanel3
            // 
            this.groupPanel3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.groupPanel3.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel3.Location = new System.Drawing.Point(8, 35);
            this.groupPanel3.Name = "groupPanel3";
            this.groupPanel3.Size = new System.Drawing.Size(482, 3);
            this.groupPanel3.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))), ((int)(((byte)(0)))));
            this.groupPanel3.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(198)))));
            this.groupPanel3.Style.BackColorGradientAngle = 45;
            this.groupPanel3.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderBottomColor = System.Drawing.Color.Transparent;
            this.groupPanel3.Style.BorderBottomWidth = 1;
            this.groupPanel3.Style.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanel3.Style.BorderGradientAngle = 45;
            this.groupPanel3.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderLeftColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.groupPanel3.Style.BorderLeftWidth = 1;
            this.groupPanel3.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderRightWidth = 1;
            this.groupPanel3.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderTopWidth = 1;
            this.groupPanel3.Style.CornerDiameter = 4;
            this.groupPanel3.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.groupPanel3.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel3.TabIndex = 44;
            // 
            // labelX3
            // 
            this.labelX3.BackColor = System.Drawing.Color.Transparent;
            this.labelX3.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX3.Location = new System.Drawing.Point(8, 17);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(183, 20);
            this.labelX3.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.labelX3.TabIndex = 43;
            this.labelX3.Text = "<font color=\"#0F243E\">Content Action</font>";
            // 
            // panelDelete
            // 
            this.panelDelete.Controls.Add(this.groupPanel1);
            this.panelDelete.Controls.Add(this.labelX5);
            this.panelDelete.Controls.Add(this.gridHistory);
            this.panelDelete.Location = new System.Drawing.Point(8, 142);
            this.panelDelete.Name = "panelDelete";
            this.panelDelete.Size = new System.Drawing.Size(482, 234);
            this.panelDelete.TabIndex = 28;
            // 
            // groupPanel1
            // 
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.groupPanel1.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel1.Location = new System.Drawing.Point(0, 32);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(482, 3);
            this.groupPanel1.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))), ((int)(((byte)(0)))));
            this.groupPanel1.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(198)))));
            this.groupPanel1.Style.BackColorGradientAngle = 45;
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomColor = System.Drawing.Color.Transparent;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanel1.Style.BorderGradientAngle = 45;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.TabIndex = 44;
            // 
            // labelX5
            // 
            this.labelX5.BackColor = System.Drawing.Color.Transparent;
            this.labelX5.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX5.Location = new System.Drawing.Point(0, 14);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(183, 20);
            this.labelX5.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.labelX5.TabIndex = 43;
            this.labelX5.Text = "<font color=\"#0F243E\">History Description</font>";
            // 
            // gridHistory
            // 
            this.gridHistory.AllowUserToAddRows = false;
            this.gridHistory.AllowUserToDeleteRows = false;
            this.gridHistory.AllowUserToResizeRows = false;
            this.gridHistory.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridHistory.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.gridHistory.BackgroundColor = System.Drawing.Color.White;
            this.gridHistory.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridHistory.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridHistory.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDelete,
            this.colTime,
            this.colDescription});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridHistory.DefaultCellStyle = dataGridViewCellStyle4;
            this.gridHistory.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.gridHistory.HighlightSelectedColumnHeaders = false;
            this.gridHistory.Location = new System.Drawing.Point(8, 46);
            this.gridHistory.MultiSelect = false;
            this.gridHistory.Name = "gridHistory";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridHistory.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.gridHistory.RowHeadersVisible = false;
            this.gridHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridHistory.ShowEditingIcon = false;
            this.gridHistory.Size = new System.Drawing.Size(466, 181);
            this.gridHistory.TabIndex = 23;
            this.gridHistory.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridHistory_CellMouseDown);
            this.gridHistory.MouseHover += new System.EventHandler(this.gridHistory_MouseHover);
            this.gridHistory.MouseLeave += new System.EventHandler(this.toolTip_MouseLeave);
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colDelete.HeaderText = "Delete";
            this.colDelete.Name = "colDelete";
            this.colDelete.ReadOnly = true;
            this.colDelete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDelete.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colDelete.Width = 69;
            // 
            // colTime
            // 
            this.colTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colTime.HeaderText = "Time";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colTime.Width = 60;
            // 
            // colDescription
            // 
            this.colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDescription.HeaderText = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.ReadOnly = true;
            // 
            // lblDescriptDelete
            // 
            this.lblDescriptDelete.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescriptDelete.Location = new System.Drawing.Point(66, 94);
            this.lblDescriptDelete.Name = "lblDescriptDelete";
            this.lblDescriptDelete.Size = new System.Drawing.Size(405, 35);
            this.lblDescriptDelete.TabIndex = 10;
            this.lblDescriptDelete.Text = "<font color=\"#000000\">Selecting this option allows you to <b>delete</b> specific" +
    " records from your data source.</font>";
            // 
            // panelAppendReplace
            // 
            this.panelAppendReplace.Controls.Add(this.picBoxOriginInformation);
            this.panelAppendReplace.Controls.Add(this.groupPanel2);
            this.panelAppendReplace.Controls.Add(this.groupPanel4);
            this.panelAppendReplace.Controls.Add(this.lblNewSource);
            this.panelAppendReplace.Controls.Add(this.labelX4);
            this.panelAppendReplace.Controls.Add(this.labelX1);
            this.panelAppendReplace.Controls.Add(this.picBoxProvider);
            this.panelAppendReplace.Controls.Add(this.btnSelect);
            this.panelAppendReplace.Controls.Add(this.txtBoxDescription);
            this.panelAppendReplace.Controls.Add(this.labelX6);
            this.panelAppendReplace.Location = new System.Drawing.Point(8, 142);
            this.panelAppendReplace.Name = "panelAppendReplace";
            this.panelAppendReplace.Size = new System.Drawing.Size(482, 234);
            this.panelAppendReplace.TabIndex = 27;
            // 
            // picBoxOriginInformation
            // 
            this.picBoxOriginInformation.Location = new System.Drawing.Point(225, 54);
            this.picBoxOriginInformation.Name = "picBoxOriginInformation";
            this.picBoxOriginInformation.Size = new System.Drawing.Size(16, 16);
            this.picBoxOriginInformation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxOriginInformation.TabIndex = 47;
            this.picBoxOriginInformation.TabStop = false;
            this.picBoxOriginInformation.MouseLeave += new System.EventHandler(this.picBoxOriginInformation_MouseLeave);
            this.picBoxOriginInformation.MouseHover += new System.EventHandler(this.picBoxOriginInformation_MouseHover);
            // 
            // groupPanel2
            // 
            this.groupPanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.groupPanel2.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel2.Location = new System.Drawing.Point(0, 179);
            this.groupPanel2.Name = "groupPanel2";
            this.groupPanel2.Size = new System.Drawing.Size(482, 3);
            this.groupPanel2.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))), ((int)(((byte)(0)))));
            this.groupPanel2.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(198)))));
            this.groupPanel2.Style.BackColorGradientAngle = 45;
            this.groupPanel2.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderBottomColor = System.Drawing.Color.Transparent;
            this.groupPanel2.Style.BorderBottomWidth = 1;
            this.groupPanel2.Style.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanel2.Style.BorderGradientAngle = 45;
            this.groupPanel2.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderLeftColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.groupPanel2.Style.BorderLeftWidth = 1;
            this.groupPanel2.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderRightWidth = 1;
            this.groupPanel2.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderTopWidth = 1;
            this.groupPanel2.Style.CornerDiameter = 4;
            this.groupPanel2.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.groupPanel2.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel2.TabIndex = 46;
            // 
            // groupPanel4
            // 
            this.groupPanel4.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.groupPanel4.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel4.Location = new System.Drawing.Point(0, 34);
            this.groupPanel4.Name = "groupPanel4";
            this.groupPanel4.Size = new System.Drawing.Size(482, 3);
            this.groupPanel4.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))), ((int)(((byte)(0)))));
            this.groupPanel4.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(198)))));
            this.groupPanel4.Style.BackColorGradientAngle = 45;
            this.groupPanel4.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel4.Style.BorderBottomColor = System.Drawing.Color.Transparent;
            this.groupPanel4.Style.BorderBottomWidth = 1;
            this.groupPanel4.Style.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanel4.Style.BorderGradientAngle = 45;
            this.groupPanel4.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel4.Style.BorderLeftColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.groupPanel4.Style.BorderLeftWidth = 1;
            this.groupPanel4.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel4.Style.BorderRightWidth = 1;
            this.groupPanel4.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel4.Style.BorderTopWidth = 1;
            this.groupPanel4.Style.CornerDiameter = 4;
            this.groupPanel4.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.groupPanel4.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel4.TabIndex = 42;
            // 
            // lblNewSource
            // 
            this.lblNewSource.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNewSource.ForeColor = System.Drawing.Color.Black;
            this.lblNewSource.Location = new System.Drawing.Point(72, 90);
            this.lblNewSource.Name = "lblNewSource";
            this.lblNewSource.Size = new System.Drawing.Size(405, 48);
            this.lblNewSource.TabIndex = 14;
            this.lblNewSource.Text = "<font color=\"#000000\">Click the Select button to choose data origin to append/r" +
    "eplace...</font>";
            this.lblNewSource.WordWrap = true;
            // 
            // labelX4
            // 
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX4.Location = new System.Drawing.Point(0, 16);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(183, 20);
            this.labelX4.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.labelX4.TabIndex = 41;
            this.labelX4.Text = "<font color=\"#0F243E\">Origin of New Data</font>";
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.Location = new System.Drawing.Point(8, 51);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(119, 23);
            this.labelX1.TabIndex = 12;
            this.labelX1.Text = "<font color=\"#000000\">Select Data Origin:</font>";
            // 
            // picBoxProvider
            // 
            this.picBoxProvider.Location = new System.Drawing.Point(21, 90);
            this.picBoxProvider.Name = "picBoxProvider";
            this.picBoxProvider.Size = new System.Drawing.Size(36, 36);
            this.picBoxProvider.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxProvider.TabIndex = 13;
            this.picBoxProvider.TabStop = false;
            // 
            // btnSelect
            // 
            this.btnSelect.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSelect.Location = new System.Drawing.Point(134, 51);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(85, 23);
            this.btnSelect.TabIndex = 1;
            this.btnSelect.Text = "Select...";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // txtBoxDescription
            // 
            this.txtBoxDescription.AcceptsTab = true;
            this.txtBoxDescription.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxDescription.Location = new System.Drawing.Point(8, 193);
            this.txtBoxDescription.MaxLength = 256;
            this.txtBoxDescription.Multiline = true;
            this.txtBoxDescription.Name = "txtBoxDescription";
            this.txtBoxDescription.Size = new System.Drawing.Size(466, 34);
            this.txtBoxDescription.TabIndex = 2;
            // 
            // labelX6
            // 
            this.labelX6.BackColor = System.Drawing.Color.Transparent;
            this.labelX6.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX6.Location = new System.Drawing.Point(0, 161);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(255, 20);
            this.labelX6.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.labelX6.TabIndex = 45;
            this.labelX6.Text = "<font color=\"#0F243E\">Description (useful for book-keeping)</font>";
            // 
            // lblHistory
            // 
            this.lblHistory.BackColor = System.Drawing.Color.White;
            this.lblHistory.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHistory.Location = new System.Drawing.Point(46, 389);
            this.lblHistory.Name = "lblHistory";
            this.lblHistory.Size = new System.Drawing.Size(49, 19);
            this.lblHistory.TabIndex = 25;
            this.lblHistory.Text = "<font color=\"#5C83B4\"><i>History</i></font>";
            this.lblHistory.TextAlignment = System.Drawing.StringAlignment.Far;
            this.lblHistory.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblHistory.MouseLeave += new System.EventHandler(this.toolTip_MouseLeave);
            this.lblHistory.MouseHover += new System.EventHandler(this.lblHistory_MouseHover);
            // 
            // picBoxHand
            // 
            this.picBoxHand.Location = new System.Drawing.Point(24, 89);
            this.picBoxHand.Name = "picBoxHand";
            this.picBoxHand.Size = new System.Drawing.Size(36, 36);
            this.picBoxHand.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxHand.TabIndex = 15;
            this.picBoxHand.TabStop = false;
            // 
            // lblDescriptAppend
            // 
            this.lblDescriptAppend.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescriptAppend.Location = new System.Drawing.Point(66, 94);
            this.lblDescriptAppend.Name = "lblDescriptAppend";
            this.lblDescriptAppend.Size = new System.Drawing.Size(413, 35);
            this.lblDescriptAppend.TabIndex = 8;
            this.lblDescriptAppend.Text = "<font color=\"#000000\">Selecting this option <b>adds</b> new records into your ex" +
    "isting data source.</font>";
            // 
            // rdBtnDelete
            // 
            this.rdBtnDelete.AutoSize = true;
            this.rdBtnDelete.Location = new System.Drawing.Point(364, 54);
            this.rdBtnDelete.Name = "rdBtnDelete";
            this.rdBtnDelete.Size = new System.Drawing.Size(14, 13);
            this.rdBtnDelete.TabIndex = 16;
            this.rdBtnDelete.TabStop = true;
            this.rdBtnDelete.UseVisualStyleBackColor = true;
            this.rdBtnDelete.CheckedChanged += new System.EventHandler(this.rdBtnDelete_CheckedChanged);
            // 
            // rdBtnAppend
            // 
            this.rdBtnAppend.AutoSize = true;
            this.rdBtnAppend.Location = new System.Drawing.Point(193, 54);
            this.rdBtnAppend.Name = "rdBtnAppend";
            this.rdBtnAppend.Size = new System.Drawing.Size(14, 13);
            this.rdBtnAppend.TabIndex = 15;
            this.rdBtnAppend.TabStop = true;
            this.rdBtnAppend.UseVisualStyleBackColor = true;
            this.rdBtnAppend.CheckedChanged += new System.EventHandler(this.rdBtnAppend_CheckedChanged);
            // 
            // rdBtnReplace
            // 
            this.rdBtnReplace.AutoSize = true;
            this.rdBtnReplace.Location = new System.Drawing.Point(13, 54);
            this.rdBtnReplace.Name = "rdBtnReplace";
            this.rdBtnReplace.Size = new System.Drawing.Size(14, 13);
            this.rdBtnReplace.TabIndex = 0;
            this.rdBtnReplace.TabStop = true;
            this.rdBtnReplace.UseVisualStyleBackColor = true;
            this.rdBtnReplace.CheckedChanged += new System.EventHandler(this.rdBtnReplace_CheckedChanged);
            // 
            // lblDelete
            // 
            this.lblDelete.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDelete.Location = new System.Drawing.Point(384, 49);
            this.lblDelete.Name = "lblDelete";
            this.lblDelete.Size = new System.Drawing.Size(97, 23);
            this.lblDelete.TabIndex = 2;
            this.lblDelete.Text = "<font color=\"#ED1C24\"><b><font color=\"#BA1419\">Delete</font></b> </font><font co" +
    "lor=\"#000000\">Data</font>";
            this.lblDelete.MouseLeave += new System.EventHandler(this.toolTip_MouseLeave);
            this.lblDelete.Click += new System.EventHandler(this.lblDelete_Click);
            this.lblDelete.MouseHover += new System.EventHandler(this.lblDelete_MouseHover);
            // 
            // lblAppend
            // 
            this.lblAppend.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAppend.Location = new System.Drawing.Point(213, 49);
            this.lblAppend.Name = "lblAppend";
            this.lblAppend.Size = new System.Drawing.Size(104, 23);
            this.lblAppend.TabIndex = 1;
            this.lblAppend.Text = "<font color=\"#758C48\"><b>Append</b></font> Data";
            this.lblAppend.MouseLeave += new System.EventHandler(this.toolTip_MouseLeave);
            this.lblAppend.Click += new System.EventHandler(this.lblAppend_Click);
            this.lblAppend.MouseHover += new System.EventHandler(this.lblAppend_MouseHover);
            // 
            // lblReplace
            // 
            this.lblReplace.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReplace.Location = new System.Drawing.Point(33, 49);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Size = new System.Drawing.Size(113, 23);
            this.lblReplace.TabIndex = 0;
            this.lblReplace.Text = "<b><font color=\"#0072BC\">Replace</font></b> Data";
            this.lblReplace.MouseLeave += new System.EventHandler(this.toolTip_MouseLeave);
            this.lblReplace.Click += new System.EventHandler(this.lblReplace_Click);
            this.lblReplace.MouseHover += new System.EventHandler(this.lblReplace_MouseHover);
            // 
            // ManageDataSourceContentView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ManageDataSourceContentView";
            this.Size = new System.Drawing.Size(498, 420);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxHistory)).EndInit();
            this.panelDelete.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridHistory)).EndInit();
            this.panelAppendReplace.ResumeLayout(false);
            this.panelAppendReplace.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxOriginInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxHand)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.LabelX lblDelete;
        private DevComponents.DotNetBar.LabelX lblAppend;
        private DevComponents.DotNetBar.LabelX lblReplace;
        private System.Windows.Forms.RadioButton rdBtnDelete;
        private System.Windows.Forms.RadioButton rdBtnAppend;
        private System.Windows.Forms.RadioButton rdBtnReplace;
        private DevComponents.DotNetBar.LabelX lblDescriptDelete;
        private DevComponents.DotNetBar.LabelX lblDescriptReplace;
        private DevComponents.DotNetBar.LabelX lblDescriptAppend;
        private DevComponents.DotNetBar.LabelX lblNewSource;
        private System.Windows.Forms.PictureBox picBoxProvider;
        private DevComponents.DotNetBar.LabelX labelX1;
        private System.Windows.Forms.PictureBox picBoxHand;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.TextBox txtBoxDescription;
        private DevComponents.DotNetBar.LabelX lblHistory;
        private System.Windows.Forms.Panel panelAppendReplace;
        private System.Windows.Forms.Panel panelDelete;
        private DevComponents.DotNetBar.Controls.DataGridViewX gridHistory;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDelete;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel4;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel2;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private DevComponents.DotNetBar.LabelX labelX5;
        private System.Windows.Forms.PictureBox picBoxOriginInformation;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel3;
        private DevComponents.DotNetBar.LabelX labelX3;
        private System.Windows.Forms.PictureBox picBoxHistory;
    }
}
