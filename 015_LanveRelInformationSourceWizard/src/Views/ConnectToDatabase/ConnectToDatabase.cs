/*
 * Connects a data provider chosen by name, lists the databases on its server and opens one of
 * them. The provider name set through SetProvider decides whether the Windows-authentication box
 * shows and which server class CreateServer builds. The Init methods fill in credentials and a
 * database; only InitEdit and InitAbacusChangeDatabase connect at once, silently. Each edit of the
 * server, user, password or authentication drops DBServer, so the next FormIsValid reconnects with
 * the new values before opening the chosen database into DB. The ODBC, Hive and OleDb pickers skip
 * the database list and open directly through OpenPicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Views.ODBC;
using LanveRel.InformationSourceWizard.Views.OleDb;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.AmazonS3;
using Prism.Libraries.QuestionComposition.Databases.Abacus;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.AnalysisServices;
using Prism.Libraries.QuestionComposition.Databases.Hydra;
using Prism.Libraries.QuestionComposition.Databases.MySQL;
using Prism.Libraries.QuestionComposition.Databases.Odbc;
using Prism.Libraries.QuestionComposition.Databases.Oledb;
using Prism.Libraries.QuestionComposition.Databases.Oracle;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Prism.Libraries.QuestionComposition.Databases.QuickBase;
using Prism.Libraries.QuestionComposition.Databases.QuickBooks;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Databases.SqlServer2005;
using Prism.Libraries.QuestionComposition.Databases.ZohoCRM;
using Environment = Prism.Runtime.AES.Host.Environment;
using View = LanveRel.InformationSourceManager.Abacus.Model.View;

namespace LanveRel.InformationSourceWizard.Views.ConnectToDatabase
{
    /// <summary>
    /// The login form of ConnectToDataBaseView (written from its caller): server, user, password,
    /// database and connection name for one provider; it connects the provider's server, lists its
    /// databases and opens the chosen one. ODBC, Hive and OleDb take their connection string from
    /// their pickers instead.
    /// </summary>
    public class ConnectToDatabase : UserControl
    {
        private readonly TableLayoutPanel _layout = new TableLayoutPanel();
        private readonly TextBox txtServer = new TextBox();
        private readonly CheckBox chkWindowsAuthentication = new CheckBox();
        private readonly TextBox txtUser = new TextBox();
        private readonly TextBox txtPassword = new TextBox();
        private readonly Button btnConnect = new Button();
        private readonly ComboBox cmbDatabase = new ComboBox();
        private readonly TextBox txtConnectionName = new TextBox();
        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Compared case-insensitively through IsProvider; while it is null or empty, FormIsValid
        /// fails without a message.
        /// </summary>
        private string _provider;
        /// <summary>
        /// Non-empty only after InitEdit; when set, SelectedDatabaseAbacusAlias prefers the name of
        /// the matching cloud view.
        /// </summary>
        private string _databaseAlias;
        /// <summary>
        /// Once true, choosing another database no longer copies its name into the connection name.
        /// </summary>
        private bool _connectionNameEdited;

        public ConnectToDatabase()
        {
            _layout.ColumnCount = 2;
            _layout.Dock = DockStyle.Fill;
            _layout.AutoSize = true;
            txtPassword.UseSystemPasswordChar = true;
            chkWindowsAuthentication.Text = "Windows authentication";
            chkWindowsAuthentication.AutoSize = true;
            btnConnect.Text = "Connect";
            cmbDatabase.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow("Server:", txtServer);
            AddRow("", chkWindowsAuthentication);
            AddRow("User:", txtUser);
            AddRow("Password:", txtPassword);
            AddRow("", btnConnect);
            AddRow("Database:", cmbDatabase);
            AddRow("Connection name:", txtConnectionName);
            Controls.Add(_layout);

            // Windows authentication disables the user and password boxes and drops the connected
            // server, because the credentials used change.
            chkWindowsAuthentication.CheckedChanged += (s, e) => { txtUser.Enabled = txtPassword.Enabled = !IsWindowsAuthentication; Disconnect(); };
            // The server, user and password handlers each drop DBServer, so an old connection is
            // never reused after the settings it was built from change.
            txtServer.TextChanged += (s, e) => Disconnect();
            txtUser.TextChanged += (s, e) => Disconnect();
            txtPassword.TextChanged += (s, e) => Disconnect();
            btnConnect.Click += (s, e) => Connect(false);
            // The connection name follows the chosen database until the user types into it or
            // SetDatabase supplies a name.
            cmbDatabase.SelectedIndexChanged += (s, e) => { if (!_connectionNameEdited) txtConnectionName.Text = cmbDatabase.Text; };
            // KeyPress fires only on typing, so names set through ConnectionName in code do not
            // stop the automatic naming.
            txtConnectionName.KeyPress += (s, e) => _connectionNameEdited = true;
            Port = -1;
        }

        private void AddRow(string label, Control control)
        {
            int row = _layout.RowCount++;
            // Each row sizes to its control. Input controls sit in column 1 and labels in column
            // 0, which GetVisibleHeight depends on.
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            // Anchoring to both sides stretches the input across column 1.
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _layout.Controls.Add(control, 1, row);
        }

        #region Properties

        public Environment ENV { get; set; }
        public Cloud Cloud { get; set; }
        public IDatabase DB { get; set; }
        public IDatabaseServer DBServer { get; set; }
        /// <summary>
        /// Used by ODBC and OleDb in preference to ServerLocation when CreateServer builds their
        /// servers.
        /// </summary>
        public string ConnectionString { get; set; }
        /// <summary>
        /// For Hive, the DSN names both the server and the database that OpenPicked opens.
        /// </summary>
        public string DSN { get; set; }
        public bool IsAbacusAddTables { get; set; }
        public bool IsCalledFromBIStudio { get; set; }
        public bool IsUsingDirectConnection { get; set; }
        public string ServiceId { get; set; }
        public int Port { get; set; }
        public string QuickBooksVersion { get; set; }
        public string DeveloperToken { get; set; }
        public string ApplicationKey { get; set; }

        public string ServerLocation { get { return txtServer.Text; } set { txtServer.Text = value ?? string.Empty; } }
        public string UserName { get { return txtUser.Text; } set { txtUser.Text = value ?? string.Empty; } }
        public string Password { get { return txtPassword.Text; } set { txtPassword.Text = value ?? string.Empty; } }
        public string ConnectionName { get { return txtConnectionName.Text; } set { txtConnectionName.Text = value ?? string.Empty; } }

        public bool IsWindowsAuthentication
        {
            // A hidden box counts as unchecked. For every provider other than sql and sql2005,
            // CreateServer therefore always passes the typed user and password.
            get { return chkWindowsAuthentication.Visible && chkWindowsAuthentication.Checked; }
            set { chkWindowsAuthentication.Checked = value; }
        }

        public string SelectedDatabaseAbacusName { get { return cmbDatabase.Text; } }

        public string SelectedDatabaseAbacusAlias
        {
            // The view's name is returned only when an alias was stored and a cloud view matches
            // the chosen database. That name equals the combo text apart from case; in every other
            // case the combo text itself is returned.
            get { return String.IsNullOrEmpty(_databaseAlias) || CloudView == null ? SelectedDatabaseAbacusName : CloudView.Name; }
        }

        /// <summary>The view of Cloud named like the chosen database (null without a cloud).</summary>
        public View CloudView
        {
            get
            {
                // Returns the first view whose name matches the combo text, ignoring case, or null
                // when none matches.
                if (Cloud == null) return null;
                foreach (View view in Cloud.Views)
                    if (String.Equals(view.Name, cmbDatabase.Text, StringComparison.OrdinalIgnoreCase)) return view;
                return null;
            }
        }

        /// <summary>Providers whose server holds one database only: the file/web sources.</summary>
        public bool IsSingleDatabasePerServer
        {
            // True only when the list holds exactly one entry and the provider is not one of the
            // six named here. For example, SQLite listing one database gives true, while MySql
            // listing one gives false.
            get { return cmbDatabase.Items.Count == 1 && !IsProvider("sql", "sql2005", "MySql", "Oracle", "PostgreSQL", "Abacus"); }
        }

        #endregion

        #region Init

        public void InitToolTips(Environment env)
        {
            // Also stores the environment, which InitAdd and the pickers otherwise receive as an
            // argument.
            ENV = env;
            _toolTip.SetToolTip(txtServer, "Name or address of the database server.");
            _toolTip.SetToolTip(txtConnectionName, "Name under which the connection is shown.");
        }

        public void InitNew(string provider)
        {
            SetProvider(provider);
            // Restores the credentials last saved for this provider, if any. No database is chosen
            // and no connection is made.
            ServerCredentials last = EncryptedProviderHistoryHandler.GetLastToRestore(provider);
            if (last != null)
                SetCredentials(last.Server, last.User, last.Pass, last.IsUsingDirectConnection, last.ServiceId, last.Port, last.Version, last.DeveloperToken, last.ApplicationKey);
        }

        public void InitNewUser(string provider, string serverLocation, string userName, string password, string databaseName, string connectionName,
            bool isUsingDirectConnection, string serviceId, int port)
        {
            SetProvider(provider);
            // The QuickBooks version, developer token and application key already on this control
            // are passed back unchanged. The server box is locked, so only the credentials can
            // still be edited.
            SetCredentials(serverLocation, userName, password, isUsingDirectConnection, serviceId, port, QuickBooksVersion, DeveloperToken, ApplicationKey);
            txtServer.Enabled = false;
            SetDatabase(databaseName, connectionName);
        }

        public void InitEdit(string provider, string serverLocation, string userName, string password, string databaseName, string databaseAlias, string connectionName,
            bool isUsingDirectConnection, string serviceId, int port, string version, string developerToken, string applicationKey)
        {
            SetProvider(provider);
            SetCredentials(serverLocation, userName, password, isUsingDirectConnection, serviceId, port, version, developerToken, applicationKey);
            // Stored before connecting, so SelectedDatabaseAbacusAlias can already use it.
            _databaseAlias = databaseAlias;
            // Connect clears and refills the database list. SetDatabase must run after it, or the
            // saved database would be wiped; if it is missing from the list, SetDatabase adds it
            // back. A failed silent connect shows no message and leaves the list empty.
            Connect(true);
            SetDatabase(databaseName, connectionName);
        }

        public void InitAdd(string provider, string serverLocation, string userName, string password, string databaseName, string connectionName,
            bool isUsingDirectConnection, string serviceId, int port, string version, string developerToken, string applicationKey,
            InformationSourceDocument isd, Environment env)
        {
            ENV = env;
            // Only the environment is kept from the extra arguments; the rest is handled by
            // InitAppendReplace.
            InitAppendReplace(provider, serverLocation, userName, password, databaseName, connectionName, isUsingDirectConnection, serviceId, port, version, developerToken, applicationKey);
        }

        public void InitAppendReplace(string provider)
        {
            InitNew(provider);
        }

        public void InitAppendReplace(string provider, string serverLocation, string userName, string password, string databaseName, string connectionName,
            bool isUsingDirectConnection, string serviceId, int port, string version, string developerToken, string applicationKey)
        {
            SetProvider(provider);
            SetCredentials(serverLocation, userName, password, isUsingDirectConnection, serviceId, port, version, developerToken, applicationKey);
            // Fills the fields without connecting; the first FormIsValid call connects.
            SetDatabase(databaseName, connectionName);
        }

        public void InitAbacusAddTables(string provider)
        {
            // Set before InitNew, because nothing in the shared init path resets it.
            IsAbacusAddTables = true;
            InitNew(provider);
        }

        public void InitAbacusChangeDatabase(string provider, string serverLocation, string userName, string password, string databaseName, string databaseAlias,
            string connectionName, bool isUsingDirectConnection, string serviceId, int port, string version, string developerToken, string applicationKey)
        {
            // Behaves exactly like InitEdit, including the silent connect.
            InitEdit(provider, serverLocation, userName, password, databaseName, databaseAlias, connectionName, isUsingDirectConnection, serviceId, port, version, developerToken, applicationKey);
        }

        private void SetProvider(string provider)
        {
            _provider = provider;
            // The Windows-authentication choice is offered only for the two SQL Server providers,
            // "sql" and "sql2005".
            chkWindowsAuthentication.Visible = IsProvider("sql", "sql2005");
            // Needed because a hidden box reads as false, which re-enables user and password after
            // switching away from SQL Server.
            txtUser.Enabled = txtPassword.Enabled = !IsWindowsAuthentication;
        }

        private void SetCredentials(string server, string user, string password, bool isUsingDirectConnection, string serviceId, int port,
            string version, string developerToken, string applicationKey)
        {
            ServerLocation = server;
            UserName = user;
            Password = password;
            if (chkWindowsAuthentication.Visible)
                IsWindowsAuthentication = String.IsNullOrEmpty(user);
            IsUsingDirectConnection = isUsingDirectConnection;
            ServiceId = serviceId;
            Port = port;
            QuickBooksVersion = version;
            DeveloperToken = developerToken;
            ApplicationKey = applicationKey;
        }

        private void SetDatabase(string databaseName, string connectionName)
        {
            if (!String.IsNullOrEmpty(databaseName))
            {
                if (!cmbDatabase.Items.Contains(databaseName))
                    cmbDatabase.Items.Add(databaseName);
                // The name is added when missing, so a stored choice still shows before or without
                // a successful connection. Selecting it can copy it into the connection name,
                // which the block below then overrides if a name is given.
                cmbDatabase.SelectedItem = databaseName;
            }
            if (!String.IsNullOrEmpty(connectionName))
            {
                ConnectionName = connectionName;
                // A stored connection name is treated as the user's own, so later database changes
                // keep it.
                _connectionNameEdited = true;
            }
        }

        #endregion

        #region Connecting

        private bool IsProvider(params string[] names)
        {
            foreach (string name in names)
                if (String.Equals(_provider, name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>Builds the server object of the current provider from the entered settings.</summary>
        private IDatabaseServer CreateServer()
        {
            // With Windows authentication both values are null. For example, "sql2005" with the
            // box checked builds SqlServer9Server(server, null, null).
            string user = IsWindowsAuthentication ? null : UserName;
            string password = IsWindowsAuthentication ? null : Password;
            if (IsProvider("sql")) return new SqlServer8Server(ServerLocation, user, password);
            if (IsProvider("sql2005")) return new SqlServer9Server(ServerLocation, user, password);
            if (IsProvider("SQLite")) return new SQLiteDatabaseServer(ServerLocation, user, password);
            if (IsProvider("Oracle")) return new OracleServer(ServerLocation, user, password, IsUsingDirectConnection, ServiceId, Port);
            if (IsProvider("MySql")) return new MySQLServer(ServerLocation, user, password);
            if (IsProvider("PostgreSQL")) return new NpgsqlServer(ServerLocation, user, password, _provider);
            if (IsProvider("MSOlap8")) return new AnalysisServices8Server(ServerLocation);
            if (IsProvider("MSOlap9")) return new AnalysisServices9Server(ServerLocation, user, password);
            if (IsProvider("Access")) return new Access2007Server(ServerLocation, user, password);
            if (IsProvider("AmazonS3")) return new S3Server(user, password);
            if (IsProvider("ZohoCRM")) return new ZohoCRMServer(user, password);
            if (IsProvider("QuickBooks")) return new QuickBooksServer(ServerLocation, user, password, QuickBooksVersion);
            if (IsProvider("QuickBase")) return new QuickBaseServer(user, password, DeveloperToken, ApplicationKey);
            if (IsProvider("SalesForce")) return new SalesForceServer(user, password, DeveloperToken);
            // The Abacus server is bound to the database currently shown in the combo box, so it
            // is built with that name.
            if (IsProvider("Abacus")) return new AbacusServer(ServerLocation, user, password, SelectedDatabaseAbacusName);
            // A picked connection string takes precedence over the server box for ODBC and for
            // OleDb.
            if (IsProvider("ODBC")) return new OdbcServer(ConnectionString ?? ServerLocation);
            if (IsProvider("Hive")) return new HydraDatabaseServer(DSN);
            if (IsProvider("OleDb")) return new OledbServer(ConnectionString ?? ServerLocation);
            // Connect and OpenPicked catch this exception like any other connection failure.
            throw new NotSupportedException("Unknown provider: " + _provider);
        }

        private void Disconnect()
        {
            // Only the server is dropped. DB and the listed databases stay until the next Connect
            // or open.
            DBServer = null;
        }

        /// <summary>Connects to the server and lists its databases; keeps the chosen one if it is still there.</summary>
        private bool Connect(bool silent)
        {
            // The current choice is captured before the list is cleared, so it can be restored
            // afterwards.
            string selected = cmbDatabase.Text;
            try
            {
                DBServer = CreateServer();
                List<string> names = DBServer.GetDatabaseNames();
                cmbDatabase.Items.Clear();
                if (names != null)
                    foreach (string name in names) cmbDatabase.Items.Add(name);
                // For example, with "Sales" chosen, a new list of Archive and Sales keeps Sales,
                // while a list of only Archive selects Archive. An empty list selects nothing, and
                // FormIsValid then asks the user to choose a database.
                if (cmbDatabase.Items.Contains(selected))
                    cmbDatabase.SelectedItem = selected;
                else if (cmbDatabase.Items.Count > 0)
                    cmbDatabase.SelectedIndex = 0;
                return true;
            }
            catch (Exception ex)
            {
                // Cleared on failure, so the next FormIsValid tries to connect again rather than
                // using a half-built server.
                DBServer = null;
                if (!silent)
                    MessageBox.Show(FindForm(), "Failed to connect.\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Opens the chosen database on the (re)connected server; DB holds it on success. silent
        /// keeps the failure message away (the caller shows its own).
        /// </summary>
        public bool FormIsValid(bool silent)
        {
            if (String.IsNullOrEmpty(_provider))
                return false;
            // Connects only when no server is kept. An edit made since the last connect has
            // dropped the server, so the new values are used.
            if (DBServer == null && !Connect(silent))
                return false;
            if (String.IsNullOrEmpty(cmbDatabase.Text))
            {
                if (!silent)
                    MessageBox.Show(FindForm(), "Choose a database.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                // Opens whatever the combo box shows, which can be a name added by SetDatabase
                // that was not listed by the server.
                DB = DBServer.GetDatabase(cmbDatabase.Text);
                DB.OpenConnection();
                // An empty connection name defaults to the database name; for example, opening
                // "Sales" with no name gives "Sales".
                if (String.IsNullOrEmpty(ConnectionName))
                    ConnectionName = cmbDatabase.Text;
                return true;
            }
            catch (Exception ex)
            {
                // A failed open leaves DB null, so callers never see a half-opened database.
                DB = null;
                if (!silent)
                    MessageBox.Show(FindForm(), "Failed to open the database.\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>ODBC picker: a DSN or a DSN-less connection string from OdbcConnectionStringView.</summary>
        public bool RunOdbc(Environment env, bool isAbacus)
        {
            // The provider is set directly, without SetProvider, so the visibility of the
            // authentication box is left as it was.
            _provider = "ODBC";
            var args = new OdbcConnectionStringArgs(OdbcConnectionStringArgs.ConnectivityType.Dsn, DSN);
            var result = env.FrameManager.ShowFloatingModal(typeof(OdbcConnectionStringView), args);
            // The picker must return OK with at least two values, the connection string first and
            // the DSN second. Otherwise nothing is stored and false is returned.
            if (result == null || result.DialogResult != DialogResult.OK || result.ReturnValues == null || result.ReturnValues.Length < 2)
                return false;
            ConnectionString = result.ReturnValues[0] as string;
            DSN = result.ReturnValues[1] as string;
            // The connection string serves both to build the ODBC server and as the name of the
            // database to open.
            return OpenPicked(env, ConnectionString);
        }

        /// <summary>Hive through its ODBC DSN.</summary>
        public bool RunHydra(Environment env, bool isAbacus)
        {
            _provider = "Hive";
            var args = new OdbcConnectionStringArgs(OdbcConnectionStringArgs.ConnectivityType.Dsn, DSN);
            var result = env.FrameManager.ShowFloatingModal(typeof(OdbcConnectionStringView), args);
            if (result == null || result.DialogResult != DialogResult.OK || result.ReturnValues == null || result.ReturnValues.Length < 2)
                return false;
            // Only the DSN is taken from the picker; the stored connection string is built from
            // it.
            DSN = result.ReturnValues[1] as string;
            ConnectionString = HydraConnectionStringArgs.GetConnectionString(DSN);
            return OpenPicked(env, DSN);
        }

        /// <summary>OLE DB through the Data Links dialog.</summary>
        public bool RunOleDb(Environment env, bool isAbacus)
        {
            _provider = "OleDb";
            bool isPasswordMissing = false;
            IWin32Window owner = FindForm();
            // The current connection string seeds the dialog, whose owner is the containing form's
            // window, or no window when the control has no form.
            string connectionString = OleDbConnectionStringHandler.CreateConnectionString(owner == null ? IntPtr.Zero : owner.Handle, ConnectionString ?? string.Empty, ref isPasswordMissing);
            // An empty result means the dialog was cancelled or produced nothing, and the stored
            // settings are left untouched.
            if (String.IsNullOrEmpty(connectionString))
                return false;
            ConnectionString = connectionString;
            // Cleared so that the settings kept for this provider refer to the OLE DB string only.
            DSN = null;
            return OpenPicked(env, connectionString);
        }

        private bool OpenPicked(Environment env, string databaseName)
        {
            try
            {
                // CreateServer reads the ConnectionString or DSN that the calling picker has just
                // stored.
                DBServer = CreateServer();
                DB = DBServer.GetDatabase(databaseName);
                DB.OpenConnection();
                return true;
            }
            catch (Exception ex)
            {
                DB = null;
                // The error is always shown through the environment's frame manager, since the
                // picker methods take no silent flag.
                env.FrameManager.ShowMessageBox("Failed to connect.\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #region Display

        /// <summary>Height of the rows whose fields are visible.</summary>
        public double GetVisibleHeight()
        {
            // Forces layout first, so the control heights read below are current.
            _layout.PerformLayout();
            int height = Padding.Vertical;
            foreach (Control control in _layout.Controls)
                if (control.Visible && _layout.GetColumn(control) == 1)
                    height += Math.Max(control.Height, 20) + control.Margin.Vertical;
            return height;
        }

        public void UpdateHeight(int height)
        {
            Height = height;
        }

        #endregion
    }
}
