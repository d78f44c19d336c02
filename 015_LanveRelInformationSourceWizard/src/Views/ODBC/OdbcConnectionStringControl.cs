/*
 * Lets the user either pick a locally registered ODBC data source name from a drop-down or type a
 * full connection string, then reports the choice to callers. Two radio buttons select the mode,
 * and their CheckedChanged handlers enable the matching inputs. The ConnectivityType property
 * reads that choice back for ResultingString and ResultingConnectionString. The drop-down is
 * filled from the registry when the control is built and refilled after the Add DSN dialog creates
 * a new source. Callers preset the state through the args constructor or Update, which must run
 * after the list is filled so that a given name can be matched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSourceWizard.Views.ODBC {
    /// <summary>
    /// Control for choosing and modifying ODBC connection string to a Hive database.
    /// Connection string types include: DSN and DSN-less.
    /// </summary>
    public class OdbcConnectionStringControl : UserControl {
        /// <summary>
        /// Stores the link to connection string help information. 
        /// </summary>
        public const String CONNECTION_STRING_HELP_LINK = "http://www.connectionstrings.com/";

        /// <summary>
        /// Base name offered to the new-DSN dialog; GetValidUnusedName appends a counter when this
        /// name is already listed.
        /// </summary>
        public const String DEFAULT_DSN_NEW_NAME = "myDsn";

        /// <summary>
        /// Host environment, read only to show an error box when the new-DSN dialog fails; while it
        /// is unset, such failures pass silently.
        /// </summary>
        private Prism.Runtime.AES.Host.Environment _env;

        /// <summary>
        /// Constructor. Initializes new instance of <see cref="OdbcConnectionStringControl"/>.
        /// </summary>
        public OdbcConnectionStringControl() {
            // Layout must exist before PopulateDSNs, which fills and selects in the combo box
            // created here.
            InitializeComponent();
            // Populate Available DSN's
            PopulateDSNs(true);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the DSN list is already filled when
        /// Update tries to match args' DSN name against it.
        /// </summary>
        public OdbcConnectionStringControl(OdbcConnectionStringArgs args) : this() {
            if (args == null) {
                throw new ArgumentNullException("ODBC connection string control cannot receive empty args.");
            }

            Update(args.ConnectivityMode, args.ConnectivityStringByMode, false);
        }

        public Prism.Runtime.AES.Host.Environment Env {
            get { return _env; }
            set { _env = value; }
        }

        /// <summary>
        /// Getter for collection of strings holding the locally defined ODBC DSN's.
        /// </summary>
        public List<String> DSNs {
            get {
                // Builds a fresh copy of the combo items on each read, so later changes to the
                // list do not alter a snapshot the caller already holds.
                List<string> dsns =  new List<string>();
                for (int lsi = 0; lsi < cmbBoxDsns.Items.Count; lsi++) {
                    dsns.Add(cmbBoxDsns.Items[lsi].ToString());
                }
                return dsns;
            }
        }

        /// <summary>
        /// Initializes and returs the <see cref="OdbcConnectionStringArgs.ConnectivityType"/> selected
        /// (or initialized) previously.
        /// </summary>
        public OdbcConnectionStringArgs.ConnectivityType ConnectivityType {
            // Derived only from the radio buttons; if neither is checked the mode is None.
            get {
                if (rdBtnDsn.Checked) {
                    return OdbcConnectionStringArgs.ConnectivityType.Dsn;
                } else if (rdBtnDsnLess.Checked) {
                    return OdbcConnectionStringArgs.ConnectivityType.DsnLess;
                } else {
                    return OdbcConnectionStringArgs.ConnectivityType.None;
                }
            }
            // None leaves both radio buttons as they are, so passing None cannot clear an existing
            // choice.
            private set {
                switch (value) {
                    case OdbcConnectionStringArgs.ConnectivityType.Dsn:
                        rdBtnDsn.Checked = true;
                        break;
                    case OdbcConnectionStringArgs.ConnectivityType.DsnLess:
                        rdBtnDsnLess.Checked = true;
                        break;
                    case OdbcConnectionStringArgs.ConnectivityType.None:
                        // Default 
                        break;
                }
            }
        }

        /// <summary>
        /// Initializes and returns the selected connection string in the <see cref="OdbcConnectionStringArgs.ConnectivityType.DsnLess"/> mode.
        /// </summary>
        public String ConnectionString {
            get { return txtBoxConnectionString.Text; }
            private set { txtBoxConnectionString.Text = value; }
        }

        /// <summary>
        /// Because the combo box is a DropDownList, this text is the selected item's name, or empty
        /// when nothing is selected.
        /// </summary>
        public String DSN {
            get { return cmbBoxDsns.Text; }
            private set { cmbBoxDsns.Text = value; }
        }

        /// <summary>
        /// In DSN mode this yields the bare source name, unlike ResultingConnectionString, which
        /// passes the name through OdbcConnectionStringArgs.GetConnectionString.
        /// </summary>
        public string ResultingString {
            get {
                switch (ConnectivityType) {
                    case OdbcConnectionStringArgs.ConnectivityType.Dsn:
                        return DSN;
                    case OdbcConnectionStringArgs.ConnectivityType.DsnLess:
                        return ConnectionString;
                    case OdbcConnectionStringArgs.ConnectivityType.None:
                        // Default - Fallback.
                        return String.Empty;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Gives callers one string usable in either mode: DSN-less text is returned unchanged, and
        /// a DSN name is converted by the helper.
        /// </summary>
        public string ResultingConnectionString {
            get {
                switch (ConnectivityType) {
                    case OdbcConnectionStringArgs.ConnectivityType.Dsn:
                        return OdbcConnectionStringArgs.GetConnectionString(DSN);
                    case OdbcConnectionStringArgs.ConnectivityType.DsnLess:
                        return ConnectionString;
                    case OdbcConnectionStringArgs.ConnectivityType.None:
                        // Default - Fallback.
                        return String.Empty;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo from the registry; the flag chooses whether the first name becomes
        /// selected, which the add-DSN path turns off so it can select the new name itself.
        /// </summary>
        private void PopulateDSNs(bool isSelectFirstItemAfterPopulation) {
            // Populate Available DSN's
            if (cmbBoxDsns.Items.Count > 0) {
                cmbBoxDsns.Items.Clear();
            }

            SortedList<string, HKEY> localODBCDsns = null;
            try {
                // Registry read errors are swallowed and treated as no DSNs, so the control still
                // opens with an empty list.
                localODBCDsns = RegistryUtils.GetDSNs(HKEY.All);
            } catch {
                // Something went wrong with Registry, leave the list empty.
            }

            // With nothing found, the method returns before the enablement and focus steps below,
            // so those keep whatever state they had.
            if (localODBCDsns == null || localODBCDsns.Count == 0) {
                return;
            }

            // Add each available DSN reported.
            foreach (string dsn in localODBCDsns.Keys) {
                cmbBoxDsns.Items.Add(dsn);
            }
            if (isSelectFirstItemAfterPopulation) {
                cmbBoxDsns.SelectedIndex = 0;
            }

            // Init enablement based on current connection type.
            cmbBoxDsns.Enabled = rdBtnDsn.Checked;

            // Focus on the Connection String only if it is Connection-String based connection is current
            // choice.
            if (rdBtnDsnLess.Checked) {
                txtBoxConnectionString.Focus();
            }
        }

        /// <summary>
        /// Trigger control update either through recheck of existing input (existing ODBC connection string), or
        /// re-initialization.
        /// </summary>
        /// <param name="mode">The new ODBC Connectivity Type to use in initialization.</param>
        ///<param name="input">The input to use to initialize (either DSN or ODBC connection string). <c>IMPORTANT: use
        /// null only for updating the current parameters (no change in the connectivity type), i.e. resulting from the
        /// possible background change.</c></param>
        /// <param name="isDsnOnly">Flag whether or not to enable only DSN mode.</param>
        public void Update(OdbcConnectionStringArgs.ConnectivityType mode, string input, bool isDsnOnly) {
            // Input is applied before the mode is switched, so the CheckedChanged handlers fired
            // by the mode change see the new value when they enable and focus the inputs.
            switch (mode) {
                case OdbcConnectionStringArgs.ConnectivityType.Dsn:
                    // A name that is not in the list is ignored and the previous selection stays.
                    if (cmbBoxDsns.Items.Contains(input)) {
                        cmbBoxDsns.SelectedItem = input;
                    }
                    break;
                case OdbcConnectionStringArgs.ConnectivityType.DsnLess:
                    txtBoxConnectionString.Text = input;
                    break;
                case OdbcConnectionStringArgs.ConnectivityType.None:
                    // Default - Fallback.
                    break;
            }

            // Update current mode.
            ConnectivityType = mode;

            // Clobber settings in DSN-only mode handling (specification)
            if (isDsnOnly) {
                lblConnectionString.Enabled = false;
                lblConnectionStringHelp.Enabled = false;
                lblDescriptionDsnLess.Enabled = false;
                txtBoxConnectionString.Enabled = false;
                rdBtnDsnLess.Enabled = false;

                lblDescriptionDsn.Text = "Use a locally defined Hive DSN (Data Source Name) by selecting"
                + "\none of the available DSN's in the selection box.";

                lblDescriptionDsnLess.Text = "Enter a Hive connection string." 
                + "\nUse a direct driver specification in order to create a DSN-independent connection.";
            }
        }

        /// <summary>
        /// Returns the first unused candidate of defaultName, defaultName1, defaultName2 and so on;
        /// an empty default falls back to the constant. Example: with "myDsn" and "myDsn1" already
        /// used, counter goes to 1 ("myDsn1", taken) and then 2, returning "myDsn2". A null list
        /// returns the default unchecked.
        /// </summary>
        private string GetValidUnusedName(List<string> usedNames, string defaultName) {
            if (String.IsNullOrEmpty(defaultName)) {
                defaultName = DEFAULT_DSN_NEW_NAME;
            }

            if (usedNames == null) {
                return defaultName;
            }

            int counter = 0;
            string newNameSuggestion = defaultName;
            while (usedNames.Contains(newNameSuggestion)) {
                newNameSuggestion = defaultName + (++counter);
            }

            return newNameSuggestion;
            
        }

        private void rdBtnDsn_CheckedChanged(object sender, EventArgs e) {
            bool isChecked = (sender as RadioButton).Checked;

            // Handle mutual exclusion of radio buttons
            if (isChecked) {
                rdBtnDsn_CheckedChanged(rdBtnDsnLess, e);
            }

            // Inputs of the DSN section follow this button's state: the combo box and Add button
            // are enabled only while DSN mode is checked.
            cmbBoxDsns.Enabled = isChecked;
            cmbBoxDsns.BackColor = System.Drawing.Color.White;

            btnAddDsn.Enabled = isChecked;
            if (isChecked) {
                cmbBoxDsns.Focus();
            }
        }

        private void rdBtnDsnLess_CheckedChanged(object sender, EventArgs e) {
            bool isChecked = (sender as RadioButton).Checked;

            // Handle mutual exclusion of radio buttons
            if (isChecked) {
                rdBtnDsn_CheckedChanged(rdBtnDsn, e);
            }

            // The text box and help link are enabled only while DSN-less mode is checked.
            txtBoxConnectionString.Enabled = isChecked;
            txtBoxConnectionString.BackColor = System.Drawing.Color.White;

            lblConnectionStringHelp.Enabled = isChecked;

            if (isChecked) {
                txtBoxConnectionString.Focus();
            }
        }

        /// <summary>
        /// Clicking a description label checks its radio button, which fires the CheckedChanged
        /// handler as if the button itself were clicked.
        /// </summary>
        private void lblDescriptionDsn_Click(object sender, EventArgs e) {
            rdBtnDsn.Checked = true;
        }

        private void lblDescriptionDsnLess_Click(object sender, EventArgs e) {
            rdBtnDsnLess.Checked = true;
        }

        /// <summary>
        /// Create a new local DSN to be available in the selection box, after addition of the control.
        /// </summary>
        private void btnAddDsn_Click(object sender, EventArgs e) {
            ODBCCP32 odbcDlg = new ODBCCP32();
            // Snapshot of the names before the dialog; after it closes, any registry name missing
            // from this snapshot is taken to be the new DSN.
            var usedNames = DSNs;

            // Call native ODBC API for creation of new DSN dialog and check for valid (OK) return.
            try {
                // The dialog gets the parent window handle and a suggested unique name; the list
                // is refreshed only when it reports success.
                if (odbcDlg.CreateDatasource(this.Handle, GetValidUnusedName(usedNames, DEFAULT_DSN_NEW_NAME))) {

                    // Retrieve updated set of available DSN's.
                    SortedList<string, HKEY> dsns = null;
                    try {
                        dsns = RegistryUtils.GetDSNs(HKEY.All);
                    } catch {
                        // Something went wrong with Registry, just leave this module...
                    }

                    if (dsns != null) {
                        // The one which was not in the used above is the new one...
                        foreach (KeyValuePair<string, HKEY> dsn in dsns) {
                            if (!usedNames.Contains(dsn.Key)) {
                                // The list is refreshed before the text is set, because a
                                // DropDownList combo can only show a name that is among its items.
                                PopulateDSNs(false);
                                cmbBoxDsns.Text = dsn.Key;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) {
                if ((object)Env != null) {
                    _env.FrameManager.ShowErrorMessageBox("Failed to open the new DSN dialog. Error calling ODBCCP32.DLL",
                        "Fail", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Redirect to the online connection string help.
        /// </summary>
        private void lblConnectionStringHelp_Click(object sender, EventArgs e) {
            OnlineServices.BrowseTo(CONNECTION_STRING_HELP_LINK);
        }

        /// <summary>
        /// Disposes the members and resources of the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The base Dispose call runs whether or not disposing is true, so base cleanup happens
            // in both cases.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.txtBoxConnectionString = new System.Windows.Forms.TextBox();
            this.lblConnectionString = new System.Windows.Forms.Label();
            this.lblConnectionStringHelp = new System.Windows.Forms.Label();
            this.rdBtnDsn = new System.Windows.Forms.RadioButton();
            this.rdBtnDsnLess = new System.Windows.Forms.RadioButton();
            this.btnAddDsn = new System.Windows.Forms.Button();
            this.lblSelectDsn = new System.Windows.Forms.Label();
            this.lblDescriptionDsn = new System.Windows.Forms.Label();
            this.lblDescriptionDsnLess = new System.Windows.Forms.Label();
            this.cmbBoxDsns = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtBoxConnectionString
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.txtBoxConnectionString, 4);
            this.txtBoxConnectionString.Location = new System.Drawing.Point(14, 212);
            this.txtBoxConnectionString.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.txtBoxConnectionString.Multiline = true;
            this.txtBoxConnectionString.Name = "txtBoxConnectionString";
            this.txtBoxConnectionString.Size = new System.Drawing.Size(488, 50);
            this.txtBoxConnectionString.TabIndex = 4;
            // 
            // lblConnectionString
            // 
            this.lblConnectionString.Location = new System.Drawing.Point(14, 195);
            this.lblConnectionString.Margin = new System.Windows.Forms.Padding(0, 8, 8, 0);
            this.lblConnectionString.Name = "lblConnectionString";
            this.lblConnectionString.Size = new System.Drawing.Size(114, 13);
            this.lblConnectionString.TabIndex = 1;
            this.lblConnectionString.Text = "Connection String:";
            // 
            // lblConnectionStringHelp
            // 
            this.lblConnectionStringHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblConnectionStringHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblConnectionStringHelp.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConnectionStringHelp.ForeColor = System.Drawing.Color.Blue;
            this.lblConnectionStringHelp.Location = new System.Drawing.Point(467, 195);
            this.lblConnectionStringHelp.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblConnectionStringHelp.Name = "lblConnectionStringHelp";
            this.lblConnectionStringHelp.Size = new System.Drawing.Size(32, 13);
            this.lblConnectionStringHelp.TabIndex = 5;
            this.lblConnectionStringHelp.Text = "Help";
            this.lblConnectionStringHelp.Click += new System.EventHandler(this.lblConnectionStringHelp_Click);
            // 
            // rdBtnDsn
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.rdBtnDsn, 2);
            this.rdBtnDsn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rdBtnDsn.ForeColor = System.Drawing.Color.RoyalBlue;
            this.rdBtnDsn.Location = new System.Drawing.Point(8, 16);
            this.rdBtnDsn.Margin = new System.Windows.Forms.Padding(8, 16, 4, 4);
            this.rdBtnDsn.Name = "rdBtnDsn";
            this.rdBtnDsn.Size = new System.Drawing.Size(196, 17);
            this.rdBtnDsn.TabIndex = 0;
            this.rdBtnDsn.TabStop = true;
            this.rdBtnDsn.Text = "DSN";
            this.rdBtnDsn.UseVisualStyleBackColor = true;
            this.rdBtnDsn.CheckedChanged += new System.EventHandler(this.rdBtnDsn_CheckedChanged);
            // 
            // rdBtnDsnLess
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.rdBtnDsnLess, 2);
            this.rdBtnDsnLess.ForeColor = System.Drawing.Color.RoyalBlue;
            this.rdBtnDsnLess.Location = new System.Drawing.Point(8, 124);
            this.rdBtnDsnLess.Margin = new System.Windows.Forms.Padding(8, 16, 4, 4);
            this.rdBtnDsnLess.Name = "rdBtnDsnLess";
            this.rdBtnDsnLess.Size = new System.Drawing.Size(196, 17);
            this.rdBtnDsnLess.TabIndex = 3;
            this.rdBtnDsnLess.TabStop = true;
            this.rdBtnDsnLess.Text = "Connection String (DSN-Less)";
            this.rdBtnDsnLess.UseVisualStyleBackColor = true;
            this.rdBtnDsnLess.CheckedChanged += new System.EventHandler(this.rdBtnDsnLess_CheckedChanged);
            // 
            // btnAddDsn
            // 
            this.btnAddDsn.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnAddDsn.Location = new System.Drawing.Point(420, 82);
            this.btnAddDsn.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.btnAddDsn.Name = "btnAddDsn";
            this.btnAddDsn.Size = new System.Drawing.Size(76, 23);
            this.btnAddDsn.TabIndex = 2;
            this.btnAddDsn.Text = "Add DSN..";
            this.btnAddDsn.UseVisualStyleBackColor = true;
            this.btnAddDsn.Click += new System.EventHandler(this.btnAddDsn_Click);
            // 
            // lblSelectDsn
            // 
            this.lblSelectDsn.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSelectDsn.Location = new System.Drawing.Point(14, 87);
            this.lblSelectDsn.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.lblSelectDsn.Name = "lblSelectDsn";
            this.lblSelectDsn.Size = new System.Drawing.Size(160, 13);
            this.lblSelectDsn.TabIndex = 7;
            this.lblSelectDsn.Text = "Select a DSN from the list:";
            // 
            // lblDescriptionDsn
            // 
            this.lblDescriptionDsn.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lblDescriptionDsn, 4);
            this.lblDescriptionDsn.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.lblDescriptionDsn.Location = new System.Drawing.Point(14, 41);
            this.lblDescriptionDsn.Margin = new System.Windows.Forms.Padding(0, 4, 0, 12);
            this.lblDescriptionDsn.Name = "lblDescriptionDsn";
            this.lblDescriptionDsn.Size = new System.Drawing.Size(488, 26);
            this.lblDescriptionDsn.TabIndex = 8;
            this.lblDescriptionDsn.Text = "Use a locally defined ODBC DSN (Data Source Name) by selecting\r\none of the availa" +
    "ble DSN\'s in the selection box.";
            this.lblDescriptionDsn.Click += new System.EventHandler(this.lblDescriptionDsn_Click);
            // 
            // lblDescriptionDsnLess
            // 
            this.lblDescriptionDsnLess.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.lblDescriptionDsnLess, 4);
            this.lblDescriptionDsnLess.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.lblDescriptionDsnLess.Location = new System.Drawing.Point(14, 149);
            this.lblDescriptionDsnLess.Margin = new System.Windows.Forms.Padding(0, 4, 8, 12);
            this.lblDescriptionDsnLess.Name = "lblDescriptionDsnLess";
            this.lblDescriptionDsnLess.Size = new System.Drawing.Size(480, 26);
            this.lblDescriptionDsnLess.TabIndex = 9;
            this.lblDescriptionDsnLess.Text = "Enter an ODBC connection string.\r\nUse a direct driver specification in order to c" +
    "reate a DSN-independent connection.";
            this.lblDescriptionDsnLess.Click += new System.EventHandler(this.lblDescriptionDsnLess_Click);
            // 
            // cmbBoxDsns
            // 
            this.cmbBoxDsns.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cmbBoxDsns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxDsns.FormattingEnabled = true;
            this.cmbBoxDsns.Location = new System.Drawing.Point(251, 83);
            this.cmbBoxDsns.Name = "cmbBoxDsns";
            this.cmbBoxDsns.Size = new System.Drawing.Size(160, 21);
            this.cmbBoxDsns.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.Controls.Add(this.rdBtnDsn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtBoxConnectionString, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblDescriptionDsn, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblConnectionString, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.rdBtnDsnLess, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblSelectDsn, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblDescriptionDsnLess, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.btnAddDsn, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.cmbBoxDsns, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblConnectionStringHelp, 4, 5);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(513, 271);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // OdbcConnectionStringControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OdbcConnectionStringControl";
            this.Size = new System.Drawing.Size(513, 271);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtBoxConnectionString;
        private System.Windows.Forms.Label lblConnectionString;
        private System.Windows.Forms.Label lblConnectionStringHelp;
        private System.Windows.Forms.RadioButton rdBtnDsn;
        private System.Windows.Forms.RadioButton rdBtnDsnLess;
        private System.Windows.Forms.Button btnAddDsn;
        private System.Windows.Forms.Label lblSelectDsn;
        private System.Windows.Forms.Label lblDescriptionDsn;
        private System.Windows.Forms.Label lblDescriptionDsnLess;
        /// <summary>
        /// DropDownList style prevents free typing, so the DSN and Text setters only take effect
        /// for names already in the list.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbBoxDsns;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
