/*
 * Hosts a wizard step that collects account credentials for one of two providers, "GoogleAdwords"
 * or "GoogleAnalytics". It lists the account's client emails or sites in a checkable grid and
 * opens an IDatabase over the checked rows for a date range. Init must run first: it stores the
 * args, sets default dates, restores saved credentials and shows the provider's set of controls.
 * The connect button builds an AdwordsServer or GAnalyticsServer and fills the grid, and any later
 * edit to a credential input marks the control disconnected again. IsValidConnection is the
 * caller's gate: it checks dates, grid and selection, then builds and opens the database,
 * reporting every failure through the environment's frame manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors.DateTimeAdv;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceWizard.Views.Google
{
    public partial class ConnectToGoogleDatabase : UserControl
    {
		#region A. Data Members

	    private const string ID = "ConnectToGoogleDatabaseControl";

        /// <summary>
        /// Signature of ConnectionStateChanged. It receives the new state each time IsConnected is
        /// assigned.
        /// </summary>
        public delegate void ConnectionStateChangedEventHandler(ConnectionStates newState);
        public enum ConnectionStates { Connected, Disconnected };

		/// <summary>
		/// Cell positions inside each grid row. They must match the order in which AddRowEntry adds
		/// its cells: check box, then email, then site.
		/// </summary>
		private const int COLUMN_INDEX_CHECK = 0; 
		private const int COLUMN_INDEX_EMAILS = 1;
		private const int COLUMN_INDEX_SITES = 2;

        /// <summary>
        /// Environment set by Init. It supplies the FrameManager for message boxes and the
        /// TooltipManager, so those paths need Init to have run.
        /// </summary>
        private Environment _env;
        private ConnectToGoogleDatabaseArgs.MODES _mode = ConnectToGoogleDatabaseArgs.MODES.CREATE;
        private bool _initiationFinished = false;

        private string _provider = string.Empty; 
	    /// <summary>
	    /// Server built by the last connect attempt. OpenConnection casts it to the provider's
	    /// concrete server type.
	    /// </summary>
	    private IDatabaseServer _server;
        /// <summary>
        /// Database produced by OpenConnection. It stays null until IsValidConnection gets past its
        /// checks.
        /// </summary>
        private IDatabase _database;
        /// <summary>
        /// Arguments passed to Init. Provider checks, the link handlers and Connect all read
        /// _args.Provider, so these members need Init to have been called.
        /// </summary>
        private ConnectToGoogleDatabaseArgs _args = null;

        /// <summary>
        /// Backing field of IsConnected. It turns true only after a successful connect and turns
        /// false on any credential edit or failed attempt.
        /// </summary>
        private bool _isConnected = false;
	    /// <summary>
	    /// Set on the first analytics connect attempt with an empty API key field, so that the
	    /// warning dialog appears at most once per control instance.
	    /// </summary>
	    private bool _isApiKeyNotificationShown;

        /// <summary>
        /// Raised from the IsConnected setter on every assignment, even when the value does not
        /// change.
        /// </summary>
        public event ConnectionStateChangedEventHandler ConnectionStateChanged;
		

		#endregion

		#region B. Init / Dispose

		public ConnectToGoogleDatabase()
		{
			InitializeComponent();
		}

        #endregion
		#region C. Properties

        public ConnectToGoogleDatabaseArgs.MODES Mode
        {
            get
            {
                return (_mode);
            }
            
            set
            {
                _mode = value;
            }
        }
        
        /// <summary>
        /// The getter trims surrounding spaces and the setter writes the text as given. Setting it
        /// changes the combo text and so runs CreadentialsInput_Changed.
        /// </summary>
        public string Email
        {
            get
            {
                return (this.cmbEmail.Text.Trim());
            }
            
            set
            {
                cmbEmail.Text = value;
            }
        }

        public string Password
        {
            get
            {
                return (this.txtBoxPassword.Text.Trim());
            }
            
            set
            {
                txtBoxPassword.Text = value;
            }
        }

        public string DeveloperToken
        {
            get
            {
                return (this.txtBoxDeveloperToken.Text.Trim());
            }
            
            set
            {
                txtBoxDeveloperToken.Text = value;
            }
        }

        public IDatabaseServer Server
        {
            get
            {
                return (_server);
            }
            set
            {
                _server = value;
            }
        }

        /// <summary>
        /// The getter returns the email cell of every row whose check cell is true, in grid order.
        /// The setter replaces all rows.
        /// </summary>
        public IEnumerable<string> Emails
	    {
	        get
	        {
		        var emails = new List<string>();

                foreach (DataGridViewRow o in gridSelections.Rows)
				    if ((bool)o.Cells[COLUMN_INDEX_CHECK].Value)
					    emails.Add((string)o.Cells[COLUMN_INDEX_EMAILS].Value);

				return emails;
	        }
		    set
		    {
			    // Snapshot of the currently checked emails. The getter builds a fresh list, so the
			    // snapshot survives the Clear below.
			    var pastValues = this.Emails;
			    gridSelections.Rows.Clear();
			    if (value != null)
                {
                    // A new email starts checked if nothing was checked before or if it matches a
                    // previously checked email, ignoring case. Example: old grid has "a@x" checked
                    // and "b@x" unchecked, and the new value is ["A@x", "c@x"]; "A@x" comes in
                    // checked and "c@x" unchecked. If the old grid had no checked rows, every new
                    // row comes in checked.
                    value.ToList().ForEach(e => AddEmail(e,
                      (pastValues == null || pastValues.Count() == 0 || pastValues.Any(v => v.Equals(e, StringComparison.OrdinalIgnoreCase)))));
                }
		    }
	    }
	    
        public IDatabase Database
        {
            get
            {
                return (_database);
            }
            set
            {
                _database = value;
            }
        }
        
        /// <summary>
        /// Date-only view of the start picker. Both getter and setter drop the time part, so the
        /// range check compares whole days.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return GetNormalizeDateOnly(pickerStartDate.Value);
            }
            set
            {
                pickerStartDate.Value = GetNormalizeDateOnly(value);
            }
        }

        public DateTime EndTime
        {
            get
            {
                return GetNormalizeDateOnly(pickerEndDate.Value);
            }
            set
            {
                pickerEndDate.Value = GetNormalizeDateOnly(value);
            }
        }
        
        public Environment ENV
        {
            get
            {
                return (this._env);
            }
            set
            {
                this._env = value;
            }
        }

        /// <summary>
        /// The getter maps site id to site name for each checked row whose site cell carries a
        /// non-empty Tag. Rows added by AddEmail have an empty Tag and are left out. Dictionary.Add
        /// throws on a repeated key, so each checked Tag must be distinct.
        /// </summary>
        public Dictionary<string, string> ProfileIdToNameMapper
        {
	        get
	        {
		        var profileIdToName = new Dictionary<string, string>();

				foreach (DataGridViewRow o in gridSelections.Rows)
                    if ((bool)o.Cells[COLUMN_INDEX_CHECK].Value && !string.IsNullOrEmpty((string)o.Cells[COLUMN_INDEX_SITES].Tag))
						profileIdToName.Add((string)o.Cells[COLUMN_INDEX_SITES].Tag, (string)o.Cells[COLUMN_INDEX_SITES].Value);
				
				return profileIdToName;
	        }
		    set
		    {
				var past = ProfileIdToNameMapper;
				// Ids of the sites that were checked before the grid is cleared. They are used to
				// carry the checked state over to the new list.
				var pastIDs = past == null ? new List<string>() : past.Keys.AsEnumerable<string>();

				gridSelections.Rows.Clear();
			    
				if (value != null)
                {
                    // Each past id has any "ga:" text removed before it is compared with the new
                    // key, ignoring case. Example: past id "ga:123" and new key "123" match, so
                    // that site starts checked. With no past ids at all, every site starts
                    // checked.
                    value.ToList().ForEach(p => AddSite(p.Key, p.Value,
                        (pastIDs == null || pastIDs.Count() == 0 || pastIDs.Any(i => i.Replace("ga:", string.Empty).Equals(p.Key, StringComparison.OrdinalIgnoreCase)))));
                }
		    }
	    }

        /// <summary>
        /// Assigning this property always raises ConnectionStateChanged, with Connected for true
        /// and Disconnected for false.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                _isConnected = value;                
                if (ConnectionStateChanged != null)
                    ConnectionStateChanged((_isConnected) ? ConnectionStates.Connected : ConnectionStates.Disconnected);
            }
        }

        /// <summary>
        /// Compares the provider ignoring case. It returns false while _args is null or its
        /// provider is empty, which is the case before Init.
        /// </summary>
        public bool IsAdwords
        {
            get
            {
                return (_args != null && !string.IsNullOrEmpty(_args.Provider) && _args.Provider.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool IsAnalytics
        {
            get
            {
                return (_args != null && !string.IsNullOrEmpty(_args.Provider) && _args.Provider.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase));
            }
        }

        #endregion
		#region D. Methods - Event Handlers

        #endregion
		#region E. Methods - Public

        #endregion

		#region F. Private Methods
		/// <summary>
		/// Gives the date-range and grid help icons the same stretched question image. The culture
		/// icon is not assigned an image here.
		/// </summary>
		private void InitHelpImages()
        {
			var questionImage = ResourceExtractor.GetImage("DataWizard.Help_16.png");
			picQuestionDateRange.Image = questionImage;
			picQuestionDateRange.SizeMode = PictureBoxSizeMode.StretchImage;
			picQuestionGrid.Image = questionImage;
			picQuestionGrid.SizeMode = PictureBoxSizeMode.StretchImage;
		}

        /// <summary>
        /// Each loop steps back one day while the previous day is still in the same month. Example:
        /// starting on the 15th, it stops on the 1st, so the start picker defaults to the first day
        /// of the current month. The end picker gets a fixed constant date.
        /// </summary>
        private void InitTimePickers()
        {
            DateTime now = DateTime.Now;
            DateTime prevMonthFirstDay = now;
            DateTime nextMonthLastDay = now;

            while (prevMonthFirstDay.Month == prevMonthFirstDay.AddDays(-1).Month)
                prevMonthFirstDay = prevMonthFirstDay.AddDays(-1);

            while (nextMonthLastDay.Month == nextMonthLastDay.AddDays(1).Month)
                nextMonthLastDay = nextMonthLastDay.AddDays(1);

            StartTime = prevMonthFirstDay;
            EndTime = new DateTime(2029, 12, 31);
        }

        /// <summary>
        /// Fills the email combo with the saved credentials for the provider. If a saved entry is
        /// marked to restore, it is selected, which fires cmbEmail_SelectedValueChanged and loads
        /// that entry's token and password.
        /// </summary>
        private void InitHistory(string provider)
        {
            List<ServerCredentials> keys = EncryptedProviderHistoryHandler.Fetch(provider);
            ServerCredentials lastServer = EncryptedProviderHistoryHandler.GetLastToRestore(provider);

            cmbEmail.Items.Clear();
            foreach (ServerCredentials server in keys)
                cmbEmail.Items.Add(server);

            if (lastServer != null)
                cmbEmail.SelectedItem = lastServer;
        }

        /// <summary>
        /// Order matters here. The defaults are set first and then overwritten by values from the
        /// args when an email is given. After that, the history restore can overwrite the password
        /// and token again. Only then is the provider-specific set of controls shown and the grid
        /// filled.
        /// </summary>
        public void Init(ConnectToGoogleDatabaseArgs googleArgs)
        {
            _args = googleArgs;
            
            // Must be assigned before any step below that could show a message or tooltip.
            this._env = googleArgs.Environment;
            
            InitHelpImages();
            InitTimePickers();

            if (!string.IsNullOrEmpty(googleArgs.Email))
            {
                Email = googleArgs.Email;
                Password = googleArgs.Password;
                StartTime = googleArgs.StartTime;
                EndTime = googleArgs.EndTime;
            }
            
            // Runs after the email and password from the args have been applied. A restored
            // history selection therefore replaces the password and developer token that were set
            // above.
            InitHistory(_args.Provider);

            if (googleArgs.Provider == "GoogleAdwords")
            {
                // In EDIT mode the developer token comes from the args. Otherwise it keeps the
                // value already in the text box, which may have been filled by the history
                // restore.
                InitAdwords(_args.Mode == ConnectToGoogleDatabaseArgs.MODES.EDIT ? _args.DeveloperToken : DeveloperToken, _args.Emails);
            }
            else if (googleArgs.Provider == "GoogleAnalytics")
            {
                InitAnalytics(_args.ProfileIdToNameMapper);
            }            
        }	    

        /// <summary>
        /// Hides the analytics controls first and then shows the AdWords ones. The grid is filled
        /// only when an email is present, because the emails passed in belong to that account.
        /// </summary>
        private void InitAdwords(string developerToken, IEnumerable<string> emails)
        {
            SetVisibility("GoogleAnalytics", false);
            SetVisibility("GoogleAdwords", true);

            if (!string.IsNullOrEmpty(Email))
            {
                this.DeveloperToken = developerToken;
                this.Emails = emails;
            }
        }

        /// <summary>
        /// Analytics counterpart of InitAdwords. It shows the analytics controls and fills the
        /// sites only when an email is present.
        /// </summary>
        private void InitAnalytics(Dictionary<string, string> profileIdToNameMapper)
        {
            SetVisibility("GoogleAdwords", false);
            SetVisibility("GoogleAnalytics", true);

            if (!string.IsNullOrEmpty(Email))
            {
                this.ProfileIdToNameMapper = profileIdToNameMapper;
            }
        }

        /// <summary>
        /// Dispatches on the exact provider string. Any other value changes nothing.
        /// </summary>
        private void SetVisibility(string provider, bool isVisible)
        {
            if (provider == "GoogleAdwords")
            {
                SetAdwordsVisibility(isVisible);
            }
            else if (provider == "GoogleAnalytics")
            {
                SetAnalticsVisibility(isVisible);
            }
        }

        /// <summary>
        /// With isVisible false this also hides the shared controls and sets the analytics label
        /// texts. The later SetAnalticsVisibility(true) call in InitAnalytics shows them again.
        /// </summary>
        private void SetAdwordsVisibility(bool isVisible)
        {
            //INIT VISIBILITY
            cmbEmail.Visible = colEmail.Visible = txtBoxPassword.Visible = lblGridTitle.Visible = lblPassword.Visible = isVisible;
            // The token, auth and API-link controls are shared with the analytics set, so the
            // order of the two SetVisibility calls in InitAdwords and InitAnalytics decides the
            // final state.
            txtBoxDeveloperToken.Visible = isVisible;
            lblDeveloperToken.Visible = isVisible;
            lnkApi.Visible = isVisible;
            lblOAuth.Visible = isVisible;
            txtBoxAuth.Visible = isVisible;
            lnkAuth.Visible = isVisible;

            //INIT LABELS
            lnkApi.Text = (isVisible ? "How to get Token": "How to get API key");
            // The same label is titled either client emails or sites, depending on which grid
            // content is active.
            lblGridTitle.Text = (isVisible ? "Client Emails" : "Sites");
            lblDeveloperToken.Text = (isVisible ? "Developer Token" : "API key");
        }

        /// <summary>
        /// Mirror of SetAdwordsVisibility, but it switches colSites instead of colEmail. Example:
        /// InitAdwords calls this with false first, which leaves colSites hidden while colEmail is
        /// shown.
        /// </summary>
        private void SetAnalticsVisibility(bool isVisible)
        {
            cmbEmail.Visible = colSites.Visible = txtBoxPassword.Visible = lblGridTitle.Visible = lblPassword.Visible = txtBoxDeveloperToken.Visible = lblDeveloperToken.Visible = lnkAuth.Visible = lnkApi.Visible = lblOAuth.Visible = txtBoxAuth.Visible = isVisible;

            lnkApi.Text = (isVisible ? "How to get API key": "How to get Token");
            lblGridTitle.Text = (isVisible ? "Sites" : "Client Emails");
            lblDeveloperToken.Text = (isVisible ? "API key" : "Developer Token");
        }

        /// <summary>
        /// Builds the server from the trimmed email, password and token, the raw auth-code text and
        /// the current UI culture. It then loads the client email list into the grid.
        /// </summary>
        private void ConnectToAdwords()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                _server = new AdwordsServer(this.Email, this.Password, this.DeveloperToken, this.txtBoxAuth.Text, System.Globalization.CultureInfo.CurrentCulture);
                // Goes through the Emails setter, so emails that were checked before a reconnect
                // stay checked.
                Emails = _server.GetDatabaseNames();
                
                IsConnected = true;
            }
            catch (Exception exception)
            {
                // Any failure, in the server constructor or in the list call, ends here. _server
                // may already hold the new object when GetDatabaseNames is the call that throws.
                IsConnected = false;
                _env.FrameManager.ShowErrorMessageBox(string.Format("Error connecting to Google Adwords.\n\nMessage:\n{0}", exception.Message), "Connection Error", MessageBoxButtons.OK);
            }
            finally
            {
                // Runs on success and on failure alike, so the wait cursor never stays on screen.
                Cursor = Cursors.Default;
            }
        }

        private void ConnectToAnalytics()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                
                // The API key is not passed here. It is handed to GetDatabase in OpenConnection.
                _server = new GAnalyticsServer(Email, Password, txtBoxAuth.Text);
                // Goes through the ProfileIdToNameMapper setter, so sites that were checked before
                // keep their check state.
                ProfileIdToNameMapper = (_server as GAnalyticsServer).GetProfiles();

                IsConnected = true;
            }
            catch(Exception exception)
            {
                IsConnected = false;
                _env.FrameManager.ShowErrorMessageBox(string.Format("Error connecting to Google Analytics.\n\nMessage:\n{0}", exception.Message), "Connection Error", MessageBoxButtons.OK);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Chosen by the exact provider string from Init. Any other value does nothing.
        /// </summary>
        private void Connect()
        {
            if (_args.Provider == "GoogleAdwords")
            {
                ConnectToAdwords();
            }
            else if (_args.Provider == "GoogleAnalytics")
            {
                ConnectToAnalytics();
            }
        }

        /// <summary>
        /// Builds the database from the checked rows and the date range, then opens it. Exceptions
        /// are not caught here; they go up to IsValidConnection.
        /// </summary>
        private void OpenConnection()
        {
            if (_args.Provider == "GoogleAdwords")
            {
                // AdWords opens over the selected client emails.
                _database = (_server as AdwordsServer).GetDatabase(Emails.ToArray(), StartTime, EndTime);
            }
            else if (_args.Provider == "GoogleAnalytics")
            {
                // Analytics opens over the selected profile ids and passes the API-key text box
                // value, read through DeveloperToken.
                _database = (_server as GAnalyticsServer).GetDatabase(ProfileIdToNameMapper.Keys.ToArray(), StartTime, EndTime, DeveloperToken, null);
            }

            _database.OpenConnection();
        }
        
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, each showing its own message:
        /// date range, then an empty grid, then not connected, then nothing checked. Example: equal
        /// start and end dates pass, because only a start strictly later than the end is rejected.
        /// </summary>
        private bool IsOpenConnectionAllowed()
        {
            string dbName = string.Empty;
            
            DateTime start = StartTime;
            if (start.Date > EndTime.Date)
            {
                _env.FrameManager.ShowErrorMessageBox("Start time must not represent a date later than end time.",
                    "Invalid Time Range", MessageBoxButtons.OK);
                return false;
            }

            if (gridSelections.Rows.Count <= 0)
            {
                if (this.IsAdwords)
                {
                    _env.FrameManager.ShowErrorMessageBox("There are no client emails associated with the specified Google account.\n{0}",
                        "Missing Parameters", MessageBoxButtons.OK);
                }
                else if (this.IsAnalytics)
                {
                    _env.FrameManager.ShowErrorMessageBox("There are no sites associated with the specified Google account.\n{0}",
                    "Missing Parameters", MessageBoxButtons.OK);
                }
                return false;
            }

	        if (!IsConnected)
		    {
				if (this.IsAdwords)
                {
                    _env.FrameManager.ShowErrorMessageBox("Click load button in order to populate the Emails list and apply selection prior to proceeding.",
                        "Missing Action", MessageBoxButtons.OK);
                }
                else if (this.IsAnalytics)
                {
                    _env.FrameManager.ShowErrorMessageBox("Click load button in order to populate the Sites list and apply selection prior to proceeding.",
                    "Missing Action", MessageBoxButtons.OK);
                }
                return false;
		    }

			// Counts only checked rows, through the Emails or ProfileIdToNameMapper getters.
			if ((this.IsAdwords && Emails.Count() == 0) || (this.IsAnalytics && ProfileIdToNameMapper.Count == 0))
            {//VERIFY AT LEAST ON TABLE IS SELECTED
                if (this.IsAdwords)
                {
                    _env.FrameManager.ShowErrorMessageBox("Please select at least one client email before proceeding.", "No Selected Emails", MessageBoxButtons.OK);
                }
                else if (this.IsAnalytics)
                {
                    _env.FrameManager.ShowErrorMessageBox("Please select at least one site before proceeding.", "No Selected Sites", MessageBoxButtons.OK);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public gate used before leaving the step. It returns false after showing a message,
        /// either from a failed check or from an exception while opening.
        /// </summary>
        public bool IsValidConnection()
        {
            try
            {            
                if (!IsOpenConnectionAllowed())
                    return false;
                
                // The wait cursor is set only after the checks pass, because the checks may show
                // modal dialogs.
                Cursor = Cursors.WaitCursor;
                OpenConnection();

                return true;
            }
            catch (Exception exception)
            {
                Cursor = Cursors.Default;
                _env.FrameManager.ShowErrorMessageBox(string.Format("Error opening connection to the database.\n\nMessage:{0}", exception.Message),
                    "Connection Error",
                    MessageBoxButtons.OK);
                return (false);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Creates the check, email and site cells in the order the COLUMN_INDEX constants expect.
        /// The site id goes into the site cell's Tag, where ProfileIdToNameMapper reads it back.
        /// </summary>
        private void AddRowEntry(string email, string siteId, string siteName, bool isChecked)
		{
			var rowEntry = new DataGridViewRow();

			var chkCell = new DataGridViewCheckBoxCell();
			chkCell.Value = isChecked;

			var emailNameCell = new DataGridViewTextBoxCell();
			emailNameCell.Value = email;
			emailNameCell.ToolTipText = email;

			var siteNameCell = new DataGridViewTextBoxCell();
			siteNameCell.Value = siteName;
			siteNameCell.Tag = siteId;
			siteNameCell.ToolTipText = siteName;

			rowEntry.Cells.AddRange(chkCell, emailNameCell, siteNameCell);
			
            gridSelections.Rows.Add(rowEntry);
		}

        /// <summary>
        /// Drops the time of day. Example: 14:30 on some day becomes midnight of that same day.
        /// </summary>
        private DateTime GetNormalizeDateOnly(DateTime datetime)
        {
			return datetime.Date;
        }

        /// <summary>
        /// Email rows leave the site cell and its Tag empty, which keeps them out of
        /// ProfileIdToNameMapper.
        /// </summary>
        private void AddEmail(string email, bool isChecked)
		{
			AddRowEntry(email, string.Empty , string.Empty, isChecked);
		}

        /// <summary>
        /// Site rows leave the email cell empty.
        /// </summary>
        private void AddSite(string id, string name, bool isChecked)
	    {
			AddRowEntry(string.Empty, id, name, isChecked);
	    }

        #endregion

        /// <summary>
        /// Opens a help page that depends on the provider. The AdWords page is the default and is
        /// replaced only for analytics.
        /// </summary>
        private void lblDeveloperTokenRedirection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            string url = "http://support.google.com/adwordsapi/bin/answer.py?hl=en&answer=15113";
            if (_args.Provider == "GoogleAnalytics")
            {
                url = "https://developers.google.com/analytics/resources/articles/gdata-migration-guide#create_project";
            }

            OnlineServices.BrowseTo(url);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Sets the check cell of every row. The Emails and ProfileIdToNameMapper getters reflect
        /// the change at once.
        /// </summary>
        private void lblCheckAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in gridSelections.Rows)
                (row.Cells[COLUMN_INDEX_CHECK] as DataGridViewCheckBoxCell).Value = true;
        }

        private void lblUncheckAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in gridSelections.Rows)
                (row.Cells[COLUMN_INDEX_CHECK] as DataGridViewCheckBoxCell).Value = false;
        }

        /// <summary>
        /// For analytics with a blank API key field, the first click asks for confirmation, and any
        /// answer other than Yes cancels that click. The flag is set before the dialog, so later
        /// clicks connect without asking, whatever the answer was.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            if (!_isApiKeyNotificationShown && "GoogleAnalytics".Equals(_args.Provider, StringComparison.OrdinalIgnoreCase) && string.IsNullOrWhiteSpace(txtBoxDeveloperToken.Text))
            {
                _isApiKeyNotificationShown = true;
                if (DialogResult.Yes != ENV.FrameManager.ShowMessageBox("Notice that the API Key is missing.\nThe API Key is recommended in order to achieve a reliable and fast experience. \n\nAre you sure?", "Missing API Key", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    return;
            }

            Connect();
        }

        /// <summary>
        /// Wired to the email combo, the password, token, auth-code and culture inputs. The length
        /// checks use the untrimmed text, so a value made only of spaces still counts as filled.
        /// </summary>
        private void CreadentialsInput_Changed(object sender, EventArgs e)
        {
            bool newState = (cmbEmail.Text.Length > 0 && txtBoxPassword.Text.Length > 0);

            if (IsAdwords)
            {
                btnConnect.Enabled = newState;
            }
            else if (IsAnalytics)
            {
                // The analytics path also requires the auth code before the connect button is
                // enabled.
                btnConnect.Enabled = newState && txtBoxAuth.Text.Length > 0;
            }

            // Any edit invalidates the current connection. IsOpenConnectionAllowed then asks for a
            // reconnect before the step can be completed.
            IsConnected = false;
        }

        /// <summary>
        /// Picking a saved entry copies its User value into the developer-token box and its Pass
        /// value into the password box. Clearing the selection empties both.
        /// </summary>
        private void cmbEmail_SelectedValueChanged(object sender, EventArgs e)
        {
            ServerCredentials credentials = (sender as ComboBox).SelectedItem as ServerCredentials;
            DeveloperToken = (credentials == null) ? string.Empty : credentials.User;
            Password = (credentials == null) ? string.Empty : credentials.Pass;
        }

        /// <summary>
        /// Builds a header, a blank line and two lines of text, then shows them as a managed bubble
        /// below and left of the cursor.
        /// </summary>
        private void picQuestionDateRange_MouseHover(object sender, EventArgs e)
        {
            StringBuilder strTooltip = new StringBuilder();
            TooltipData.AppendHeaderText(strTooltip, "Date Range");
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendText(strTooltip, "The time period for which to download report data from Google.");
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendText(strTooltip, "Note that the longer the time period, the longer the download process may take.");

            TooltipData data = new TooltipData(strTooltip.ToString());
            data.TooltipType = TooltipType.ManagedBubble;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.HorizontalAlignment = TooltipHorizontallAlignment.Left;
            ENV.TooltipManager.Show(data);
        }
		
        /// <summary>
        /// Tooltip text follows the active provider. When neither provider matches, nothing is
        /// shown.
        /// </summary>
        private void picQuestionGrid_MouseHover(object sender, EventArgs e)
        {
            StringBuilder strTooltip = new StringBuilder();

            if (this.IsAdwords)
            {
                TooltipData.AppendHeaderText(strTooltip, "Client Emails");
                TooltipData.AppendNewLine(strTooltip);
                TooltipData.AppendNewLine(strTooltip);
                TooltipData.AppendText(strTooltip, "The list of client emails associated with the account.");
                TooltipData.AppendNewLine(strTooltip);
                TooltipData.AppendText(strTooltip, "To manage associated accounts, please refer to Google's online documentation.");
            }
            else if (this.IsAnalytics)
            {
                TooltipData.AppendHeaderText(strTooltip, "Sites");
                TooltipData.AppendNewLine(strTooltip);
                TooltipData.AppendNewLine(strTooltip);
                TooltipData.AppendText(strTooltip, "The list of sites associated with the account.");
                TooltipData.AppendNewLine(strTooltip);
                TooltipData.AppendText(strTooltip, "To manage associated accounts, please refer to Google's online documentation.");
            }
            else
            {
                return;
            }

            TooltipData data = new TooltipData(strTooltip.ToString());
            data.TooltipType = TooltipType.ManagedBubble;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.HorizontalAlignment = TooltipHorizontallAlignment.Left;
            ENV.TooltipManager.Show(data);
        }

        private void picQuestionCulture_MouseHover(object sender, EventArgs e)
        {
            StringBuilder strTooltip = new StringBuilder();
            TooltipData.AppendHeaderText(strTooltip, "Language Preferences");
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendText(strTooltip, "The language settings under which reports are stored in Google.");
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendText(strTooltip, "Information is used when parsing date, time and currency values that are returned by Google.");
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendText(strTooltip, "In most cases the default selection is correct but you may also set this option manually.");
            TooltipData.AppendNewLine(strTooltip);
            TooltipData.AppendText(strTooltip, "Please note that setting this value incorrectly may result in import errors.");

            TooltipData data = new TooltipData(strTooltip.ToString());
            data.TooltipType = TooltipType.ManagedBubble;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.HorizontalAlignment = TooltipHorizontallAlignment.Left;
            ENV.TooltipManager.Show(data);
        }

        /// <summary>
        /// Shared by all three help icons. It hides whichever tooltip the hover handlers opened.
        /// </summary>
        private void TooltipElement_MouseLeave(object sender, EventArgs e)
        {
            ENV.TooltipManager.Hide();
        }

        /// <summary>
        /// Calls the provider's authorization helper. The AdWords helper receives the trimmed
        /// credentials and the analytics one takes none. The two provider strings differ, so at
        /// most one branch runs.
        /// </summary>
        private void lnkAuth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_args.Provider == "GoogleAdwords")
                AdwordsServer.InvokeAuth2Url(this.Email, this.Password, this.DeveloperToken);
            if (_args.Provider == "GoogleAnalytics")
                GAnalyticsServer.InvokeAuth2Url();

        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
