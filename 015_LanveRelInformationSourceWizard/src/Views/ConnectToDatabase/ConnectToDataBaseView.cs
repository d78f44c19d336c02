/*
 * Shows a modal floating dialog that collects database connection settings through an embedded
 * ConnectToDatabase control and writes them into the ConnectToDatabaseArgs passed to LoadView.
 * LoadView first checks whether the outcome can be settled without input. Abacus add-table or
 * change-database runs for ODBC, Hive or OleDb, and the ADD, APPEND and REPLACE modes, set the
 * dialog result directly and return false. Every other case goes through base.LoadView;
 * TriggerAfterShown then records a wizard step, initializes the control for the mode and sizes the
 * window to fit. The OK handler copies the control's values into the same args object before
 * closing the parent frame.
 */
#region

using System;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using System.Drawing;
using System.ComponentModel;





#endregion

namespace LanveRel.InformationSourceWizard.Views.ConnectToDatabase
{
    public class ConnectToDataBaseView : FloatingView
    {
        /// <summary>
        /// StepIn uses this text with RANK to label the Step it records in the wizard tracer.
        /// </summary>
        public const String DIALOG_ID = "Connect To Database";
        public const int RANK = 1;
        #region Constructors

        /// <summary>
        /// Assigned from args[0] in LoadView, then read and written by the handlers and init
        /// methods. It stays null until LoadView accepts an argument, which TriggerAfterShown
        /// checks before doing anything.
        /// </summary>
        private ConnectToDatabaseArgs connection = null;

        /// <summary>
        /// Only builds the controls; it sets no environment, title, frame type or size limits.
        /// </summary>
        public ConnectToDataBaseView()
        {
            InitializeComponent();
        }

        public ConnectToDataBaseView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            FloatingFrameType = FloatingFrameType.ModalCustomize;

            InitializeComponent();

            Title = "Connect to Database";
            SubTitle = "Set login, database & connection name.";

            // Setting the minimum and maximum to the designer size stops the user resizing the
            // window; UpdateViewDimensions later changes the height through UpdateWindowSize.
            MinSize = MaxSize = Size;
            ViewDefaultSize = Size;

            OKButton = btnOK;
            CancelButton = btnCancel;


            // Gives the environment to the embedded control; the parameterless constructor leaves
            // it null.
            connectToDatabase1.ENV = env;
        }


        #endregion


        #region Fields and Getter/Setters

        /// <summary>
        /// Passes straight through to the embedded control; btnOK_Click copies the value into the
        /// args.
        /// </summary>
        public Cloud Cloud
        {
            get { return connectToDatabase1.Cloud; }
            set { connectToDatabase1.Cloud = value; }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Validates that the first argument is a ConnectToDatabaseArgs and keeps it. It then
        /// either settles the dialog result without user input and returns false, or falls through
        /// to base.LoadView. Each branch that returns resets the cursor itself.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("No arg passed to ConnectToDatabase.");
            }

            if (args.Length < 1)
            {
                throw new ArgumentException("Emty arg passed to ConnectToDatabase.");
            }

            if (!(args[0] is ConnectToDatabaseArgs))
            {
                throw new ArgumentException("No ConnectToDatabase arg recieved.");
            }

            connection = (ConnectToDatabaseArgs)args[0];

            // OleDb keeps the default cursor because its branch below runs RunOleDb with the
            // cursor reset; every other provider shows a wait cursor until a return path restores
            // it.
            if (!"OleDb".Equals(connection.Provider, StringComparison.OrdinalIgnoreCase))
            {
                Cursor = Cursors.WaitCursor;
            }

            if (connection == null)
            {
                _dialogResult.DialogResult = DialogResult.Cancel;
                Cursor = Cursors.Default;

                return false;
            }

            // Example: provider "sql2005" gives the title "Connect to SQL Server", and an
            // unrecognized provider is shown under its own name.
            Title = "Connect to " + GetProviderTitle(connection.Provider);
            if (connection.Provider.Equals("Abacus", StringComparison.OrdinalIgnoreCase))
            {
                SubTitle = "Set server, database & connection name.";
            }

            if (connection.IsAbacusAddTable || connection.Mode == ConnectToDatabaseArgs.MODES.AbacusChangeDatabase)
            {
                if (connection.Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase) || connection.Provider.Equals("Hive", StringComparison.OrdinalIgnoreCase))
                {
                    // Both runs get the environment and true. On success the control's results are
                    // copied into the args and the result is OK; on failure the result is Cancel.
                    // Either way false is returned and base.LoadView is never reached.
                    if ((connection.Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase) && connectToDatabase1.RunOdbc(_env, true)) ||
                        (connection.Provider.Equals("Hive", StringComparison.OrdinalIgnoreCase) && connectToDatabase1.RunHydra(_env,true)))
                    {
                        connection.DB = connectToDatabase1.DB;
                        connection.ConnectionString = connectToDatabase1.ConnectionString;
                        connection.DSN = connectToDatabase1.DSN;
                        // Falls back from the database name, to the DSN, to the provider. Example:
                        // an empty DB name with DSN "Sales" gives "Sales", and with both empty an
                        // ODBC run gives "ODBC".
                        connection.DatabaseName = String.IsNullOrEmpty(connection.DB.DatabaseName) ? (String.IsNullOrEmpty(connection.DSN) ? connection.Provider : connection.DSN) : connection.DB.DatabaseName;
                        connection.DBServer = connectToDatabase1.DBServer;
                        // The DSN wins when present, so the connection is named after the DSN
                        // rather than the derived database name.
                        connection.ConnectionName = String.IsNullOrEmpty(connection.DSN) ? connection.DatabaseName : connection.DSN;
                        connection.ServerLocation = connectToDatabase1.ConnectionString;
                        connection.UserName = connectToDatabase1.UserName;
                        connection.Password = connectToDatabase1.Password;
                        _dialogResult.DialogResult = DialogResult.OK;
                        Cursor = Cursors.Default;
                        return false;
                    }

                    _dialogResult.DialogResult = DialogResult.Cancel;

                    Cursor = Cursors.Default;


                    return false;
                }
            }

            // Same handling as ODBC and Hive, except that the cursor is reset before RunOleDb
            // rather than after it. Abacus runs with any other provider continue to the mode
            // checks below.
            if (connection.IsAbacusAddTable || connection.Mode == ConnectToDatabaseArgs.MODES.AbacusChangeDatabase)
            {
                if (connection.Provider.Equals("OleDb", StringComparison.OrdinalIgnoreCase))
                {
                    Cursor = Cursors.Default;
                    if (connectToDatabase1.RunOleDb(_env,true))
                    {
                        connection.DB = connectToDatabase1.DB;
                        connection.ConnectionString = connectToDatabase1.ConnectionString;
                        connection.DSN = connectToDatabase1.DSN;
                        connection.DatabaseName = String.IsNullOrEmpty(connection.DB.DatabaseName) ? (String.IsNullOrEmpty(connection.DSN) ? connection.Provider : connection.DSN) : connection.DB.DatabaseName;
                        connection.DBServer = connectToDatabase1.DBServer;
                        connection.ConnectionName = String.IsNullOrEmpty(connection.DSN) ? connection.DatabaseName : connection.DSN;
                        connection.ServerLocation = connectToDatabase1.ConnectionString;
                        connection.UserName = connectToDatabase1.UserName;
                        connection.Password = connectToDatabase1.Password;
                        _dialogResult.DialogResult = DialogResult.OK;
                        Cursor = Cursors.Default;
                        return false;
                    }

                    _dialogResult.DialogResult = DialogResult.Cancel;

                    Cursor = Cursors.Default;


                    return false;
                }
            }

            // ADD mode preloads the control with the stored settings and validates them at once,
            // so no input is asked for unless the connection fails.
            if (connection.Mode == ConnectToDatabaseArgs.MODES.ADD)
            {
                connectToDatabase1.InitAdd(connection.Provider, connection.ServerLocation, connection.UserName, connection.Password, connection.DatabaseName, connection.ConnectionName,
                    connection.IsUsingDirectConnection, connection.ServiceId, connection.Port, connection.Version, connection.DeveloperToken,
                     connection.ApplicationKey, connection.ISD, _env);


                // Only DB and DBServer are copied back, since the other fields already came from
                // the args. On failure the user is told to edit the connection and the result
                // becomes Cancel.
                if (connectToDatabase1.FormIsValid(true))
                {
                    connection.DB = connectToDatabase1.DB;
                    connection.DBServer = connectToDatabase1.DBServer;
                    _dialogResult.DialogResult = DialogResult.OK;
                    Cursor = Cursors.Default;
                    return false;
                }
                _env.FrameManager.ShowMessageBox("Failed to connect.\n\nEdit the connection to fix the problem.", "Error",MessageBoxButtons.OK, MessageBoxIcon.Error);

                _dialogResult.DialogResult = DialogResult.Cancel;

                Cursor = Cursors.Default;


                return false;
            }
            // APPEND and REPLACE follow the same load-then-validate path as ADD, but call
            // InitAppendReplace without the ISD value or the environment.
            if (connection.Mode == ConnectToDatabaseArgs.MODES.APPEND || connection.Mode == ConnectToDatabaseArgs.MODES.REPLACE)
            {
                connectToDatabase1.InitAppendReplace(connection.Provider, connection.ServerLocation, connection.UserName, connection.Password, connection.DatabaseName,
                                                     connection.ConnectionName, connection.IsUsingDirectConnection, connection.ServiceId,
                                                     connection.Port, connection.Version, connection.DeveloperToken, connection.ApplicationKey);
                if (connectToDatabase1.FormIsValid(true))
                {
                    connection.DB = connectToDatabase1.DB;
                    connection.DBServer = connectToDatabase1.DBServer;
                    _dialogResult.DialogResult = DialogResult.OK;
                    Cursor = Cursors.Default;
                    return false;
                }
                _env.FrameManager.ShowMessageBox("Failed to connect.\n\nEdit the connection to fix the problem.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                _dialogResult.DialogResult = DialogResult.Cancel;

                Cursor = Cursors.Default;


                return false;
            }

            // NEW, EDIT, NEW_USER and the remaining Abacus cases arrive here; the control is set
            // up later in TriggerAfterShown.
            Cursor = Cursors.Default;
            return base.LoadView(args);
        }

        /// <summary>
        /// Runs after the base handling. It does nothing if LoadView stored no connection, so the
        /// tracer and control are touched only once args are known.
        /// </summary>
        public override void TriggerAfterShown()
        {
            base.TriggerAfterShown();
            if (connection == null)
            {
                return;
            }

            Cursor = Cursors.WaitCursor;

            // The step is recorded before the control is set up, and the window is resized last so
            // it measures the control after InitControlAfterShown has configured it.
            StepIn();
            InitControlAfterShown();
            UpdateViewDimensions();


            Cursor = Cursors.Default;
        }

       

        /// <summary>
        /// When true, the next closing attempt is cancelled and the flag is cleared, so it blocks
        /// only one close.
        /// </summary>
        private bool _abortClosure;

        /// <summary>
        /// Lets the base class handle closing first, then applies the one-shot cancel.
        /// </summary>
        public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
        {
            base.TriggerBeforeClosure(owner, e);

            if (_abortClosure)
            {
                _abortClosure = false;
                e.Cancel = true;
            }
        }

        #endregion



        #region Handlers

        /// <summary>
        /// Copies every field from the control into the args, records the credentials through the
        /// provider history handler, then sets OK and closes the parent frame.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // FormIsValid(false) is used here, and an invalid form just leaves the dialog open
            // with no result set.
            if (!connectToDatabase1.FormIsValid(false))
            {
                Cursor = Cursors.Default;
                return;
            }

            connection.DB = connectToDatabase1.DB;

            connection.Cloud = Cloud;

            // The database name and alias come from the control's current selection, not from the
            // values passed into LoadView.
            connection.DatabaseName = connectToDatabase1.SelectedDatabaseAbacusName;
            connection.DatabaseAlias = connectToDatabase1.SelectedDatabaseAbacusAlias;

            connection.DBServer = connectToDatabase1.DBServer;

            connection.ConnectionName = connectToDatabase1.ConnectionName;
            connection.ServerLocation = connectToDatabase1.ServerLocation;
            // With Windows authentication the stored user name and password are blanked, so
            // neither the args nor the history entry keep them.
            connection.UserName = connectToDatabase1.IsWindowsAuthentication ? string.Empty : connectToDatabase1.UserName;
            connection.Password = connectToDatabase1.IsWindowsAuthentication ? string.Empty : connectToDatabase1.Password;
            connection.CloudView = connectToDatabase1.CloudView;

            connection.IsUsingDirectConnection = connectToDatabase1.IsUsingDirectConnection;
            connection.ServiceId = connectToDatabase1.ServiceId;
            connection.Port = connectToDatabase1.Port;

            connection.Version = connectToDatabase1.QuickBooksVersion;
            connection.DeveloperToken = connectToDatabase1.DeveloperToken;
            connection.ApplicationKey = connectToDatabase1.ApplicationKey;

            // The history entry is built from the args after they have been updated, so it carries
            // the blanked credentials in the Windows authentication case.
            EncryptedProviderHistoryHandler.Update(new ServerCredentials(connection.Provider, connection.ServerLocation, connection.UserName, connection.Password,
                connection.IsUsingDirectConnection, connection.ServiceId, connection.Port, connection.Version, connection.DeveloperToken, connection.ApplicationKey, true));

            Cursor = Cursors.Default;
            _dialogResult.DialogResult = DialogResult.OK;
            Cursor = Cursors.Default;
            ParentFrame.Close();
        }

        /// <summary>
        /// Closes without copying any values into the args.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _dialogResult.DialogResult = DialogResult.Cancel; //cancel should always win
            Cursor = Cursors.Default;
            ParentFrame.Close();
        }

        #endregion


        #region Display
        /// <summary>
        /// Fits the window to the control's visible height plus the OK button and 50 pixels.
        /// Example: a visible height of 300 with a 23-pixel button gives a window height of 373,
        /// with the width unchanged.
        /// </summary>
        private void UpdateViewDimensions()
        {
            double visibleHeight = connectToDatabase1.GetVisibleHeight();
            connectToDatabase1.UpdateHeight((int)visibleHeight);

            UpdateWindowSize(new Size(Size.Width, (int)visibleHeight + btnOK.Height + 50));

            // Row 0 is switched from auto-size to a fixed height so the table gives the control
            // exactly the measured space.
            tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
            tableLayoutPanel1.RowStyles[0].Height = (int)visibleHeight;
            Invalidate(true);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Configures the control for the mode in the args. The Abacus add-table and
        /// change-database setups run before the mode switch, so an Abacus mode can also pick up a
        /// matching case below.
        /// </summary>
        private void InitControlAfterShown()
        {
            connectToDatabase1.InitToolTips(_env);
            connectToDatabase1.IsCalledFromBIStudio = connection.IsCalledFromBIStudio;

			if (connection.IsAbacusAddTable)
			{
				connectToDatabase1.InitAbacusAddTables(connection.Provider);
			}

            if (connection.Mode == ConnectToDatabaseArgs.MODES.AbacusChangeDatabase)
            {
                connectToDatabase1.InitAbacusChangeDatabase(connection.Provider, connection.ServerLocation, connection.UserName, connection.Password,
                                                     connection.DatabaseName, connection.DatabaseAlias, connection.ConnectionName, connection.IsUsingDirectConnection, connection.ServiceId,
                                                     connection.Port, connection.Version, connection.DeveloperToken, connection.ApplicationKey);
            }

			// Modes with no case here, such as ADD and REPLACE, get no further setup. APPEND uses
			// the provider-only InitAppendReplace overload.
			switch (connection.Mode)
			{
                case ConnectToDatabaseArgs.MODES.NEW:
                    connectToDatabase1.InitNew(connection.Provider);
                    break;

                case ConnectToDatabaseArgs.MODES.APPEND:
                    connectToDatabase1.InitAppendReplace(connection.Provider);
                    break;

                case ConnectToDatabaseArgs.MODES.EDIT:
                    connectToDatabase1.InitEdit(connection.Provider, connection.ServerLocation, connection.UserName, connection.Password, connection.DatabaseName, connection.DatabaseAlias, connection.ConnectionName,
                                                connection.IsUsingDirectConnection, connection.ServiceId, connection.Port, connection.Version, connection.DeveloperToken, connection.ApplicationKey);
                    break;
                
                case ConnectToDatabaseArgs.MODES.NEW_USER:
                    connectToDatabase1.InitNewUser(connection.Provider, connection.ServerLocation, connection.UserName, connection.Password, connection.DatabaseName, connection.ConnectionName, connection.IsUsingDirectConnection, connection.ServiceId, connection.Port);
                    break;
			
			}


        }


        /// <summary>
        /// Matching is exact and case-sensitive. Example: "sql" or "sql2005" become "SQL Server"
        /// and "Abacus" becomes the brand name, but "SQL" is returned unchanged.
        /// </summary>
        private string GetProviderTitle(string provider)
        {
            if (provider == "sql" || provider == "sql2005")
            {
                return "SQL Server";
            }
	        if (provider == "Google Spreadsheets")
            {
                return "Google";
            }
            if (provider == "Abacus")
            {
                return Brand.Brand_rennetia;
            }
            return provider;
        }

        private Step _currentStep;

        /// <summary>
        /// The first view to run creates the tracer on the shared args, and later calls add their
        /// step to that tracer, so steps build up across dialogs that reuse the same args.
        /// </summary>
        private void StepIn()
        {
            _currentStep = new Step(ConnectToDataBaseView.DIALOG_ID, RANK,connection.Provider);
            if (connection.Tracer == null)
            {
                connection.Tracer = new WizardTracer(_currentStep);
            }
            else
            {
                connection.Tracer.AddStep(_currentStep);
            }
        }

        private bool IsValidClouView()
        {
            return IsValidClouView(connectToDatabase1.CloudView);
        }

        /// <summary>
        /// Returns true when no information source manager document is available. Otherwise it is
        /// true only if no data source exists under the view's unique name; when one exists, a stop
        /// message box is shown over the containing form before false is returned.
        /// </summary>
        private bool IsValidClouView(LanveRel.InformationSourceManager.Abacus.Model.View view)
        {
            if (!InformationSourceManagerDocument.IsAvailable)
                return true;

            bool isValid =
                InformationSourceManagerDocument.GetManager().GetDataSource(
                    view.GetUniqueName()) == null;
            if (!isValid)
            {
                Form f = FindForm();

                string message = BrandStringFormatter.Convert("Chosen {0} already has a Data Source defined.",
                    Brand.Brand_rennetia);

                MessageBox.Show(f, message,
                    BrandStringFormatter.Convert("Invalid {0}", Brand.Brand_rennetia),
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            return isValid;
        }        

        #endregion

        /// <summary>
        /// Because this calls btnOK_Click, the automatic accept still goes through FormIsValid and
        /// closes the frame only when the form validates.
        /// </summary>
        private void btnOK_EnabledChanged(object sender, EventArgs e)
        {
            // If we only have one database on the connection, 
            // accept it right away
            if (btnOK.Enabled && connectToDatabase1.IsSingleDatabasePerServer)
            {
                btnOK_Click(sender, e);
            }
        }

        #region Component Designer generated code

        private IContainer components = null;
        /// <summary>
        /// Holds the connection form and does the ODBC, Hive and OleDb runs whose results LoadView
        /// copies.
        /// </summary>
        private ConnectToDatabase connectToDatabase1;
        private Button btnOK;
        private Button btnCancel;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then hands off to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the control in row 0 across three columns and puts OK and Cancel in columns 1 and
        /// 2 of the 40-pixel row 1. Column 0 takes almost all the spare width, which pushes the
        /// buttons to the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.connectToDatabase1 = new ConnectToDatabase();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(185, 435);
            this.btnOK.Margin = new System.Windows.Forms.Padding(12, 8, 3, 12);
            this.btnOK.MinimumSize = new System.Drawing.Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.EnabledChanged += new System.EventHandler(this.btnOK_EnabledChanged);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(266, 435);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 8, 18, 12);
            this.btnCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 99.99928F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.0007142806F));
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.connectToDatabase1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(360, 467);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // connectToDatabase1
            // 
            this.connectToDatabase1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.connectToDatabase1.ApplicationKey = "";
            this.connectToDatabase1.BackColor = System.Drawing.Color.White;
            this.connectToDatabase1.Cloud = null;
            this.tableLayoutPanel1.SetColumnSpan(this.connectToDatabase1, 3);
            this.connectToDatabase1.ConnectionName = "No connection detected yet...";
            this.connectToDatabase1.ConnectionString = null;
            this.connectToDatabase1.DB = null;
            this.connectToDatabase1.DBServer = null;
            this.connectToDatabase1.DeveloperToken = "";
            this.connectToDatabase1.DSN = null;
            this.connectToDatabase1.ENV = null;
            this.connectToDatabase1.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.connectToDatabase1.IsAbacusAddTables = false;
            this.connectToDatabase1.IsCalledFromBIStudio = false;
            this.connectToDatabase1.IsUsingDirectConnection = false;
            this.connectToDatabase1.IsWindowsAuthentication = true;
            this.connectToDatabase1.Location = new System.Drawing.Point(18, 12);
            this.connectToDatabase1.Margin = new System.Windows.Forms.Padding(18, 12, 18, 0);
            this.connectToDatabase1.Name = "connectToDatabase1";
            this.connectToDatabase1.Password = "";
            this.connectToDatabase1.Port = -1;
            this.connectToDatabase1.QuickBooksVersion = "3.0";
            this.connectToDatabase1.ServerLocation = "";
            this.connectToDatabase1.ServiceId = "";
            this.connectToDatabase1.Size = new System.Drawing.Size(323, 415);
            this.connectToDatabase1.TabIndex = 0;
            this.connectToDatabase1.UserName = "";
            // 
            // ConnectToDataBaseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConnectToDataBaseView";
            this.Size = new System.Drawing.Size(360, 467);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
