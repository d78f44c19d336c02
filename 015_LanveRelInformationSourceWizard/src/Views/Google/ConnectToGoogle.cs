/*
 * Holds the settings for a Google AdWords or Analytics connection and shows a floating dialog
 * where the user enters and tests them. A ConnectToGoogleDatabaseArgs object is either filled from
 * existing connection properties or left empty, and the caller passes it as the first argument to
 * LoadView. Once the dialog is shown, it hands that object to the embedded connector control,
 * whose state-change event enables OK only while connected. On OK, the connector's email,
 * password, dates, token, profile map, emails, server and database are copied back into the same
 * args object. The caller therefore reads its results from the object it passed in, together with
 * the OK or Cancel dialog result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Databases;

using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSourceWizard.Views.Google
{
    using ConnectionProperties = Prism.Libraries.QuestionComposition.Databases.ConnectionProperties;
    /// <summary>
    /// Mutable bag shared between the wizard and this dialog; its defaults are empty strings, the
    /// current culture, an empty profile map, and null or default for the rest.
    /// </summary>
    public class ConnectToGoogleDatabaseArgs
    {
        private MODES _mode;
        private IDatabase _db;
        private IDatabaseServer _dbServer;
        private ConnectionProperties _connectionProperties;
        private string _provider = String.Empty;
        private string _email = String.Empty;
        private string _developerToken = String.Empty;
        private string _password = String.Empty;
        private DateTime _startTime;
        private DateTime _endTime;
        private System.Globalization.CultureInfo _culture = System.Globalization.CultureInfo.CurrentCulture;
        /// <summary>
        /// Starts empty rather than null so the Analytics constructor branch can Add into it
        /// directly; the setter can replace it with any dictionary, including null.
        /// </summary>
        private Dictionary<string, string> _profileIdToNameMapper = new Dictionary<string, string>();
        private IEnumerable<string> _emails;
        private WizardTracer _tracer;
        private Prism.Runtime.AES.Host.Environment _env;
        public ConnectToGoogleDatabaseArgs()
        {
        }
        /// <summary>
        /// Copies provider-specific fields from an existing connection. A null cp throws when
        /// Provider is read, and properties of any other subtype set only ConnectionProperties and
        /// Provider.
        /// </summary>
        public ConnectToGoogleDatabaseArgs(ConnectionProperties cp)
        {
            this.ConnectionProperties = cp;
            this.Provider = cp.Provider;
            
            if (cp is AdwordsConnectionProperties)
            {
                AdwordsConnectionProperties acp = cp as AdwordsConnectionProperties;
                this.Email = acp.Email;
                this.Password = acp.Password;
                this.DeveloperToken = acp.DeveloperToken;
                this.Culture = cp.Culture;
                this.StartTime = acp.StartDate;
                this.EndTime = acp.EndDate;
                // Copying into a fresh list means a null ClientEmails array gives an empty Emails
                // sequence, not null; the Analytics branch leaves Emails unset.
                List<string> ls = new List<string>();
                if (acp.ClientEmails != null)
                {
                    for(int i = 0; i < acp.ClientEmails.Length; i++)
                    {
                        ls.Add(acp.ClientEmails[i]);
                    }
                }
                this.Emails = ls;
            }
            if (cp is GAnalyticsConnectionProperties)
            {
                GAnalyticsConnectionProperties gcp = cp as GAnalyticsConnectionProperties;
                this.Email = gcp.Email;
                this.Password = gcp.Password;
                this.Culture = cp.Culture;
                // Analytics reuses the DeveloperToken slot to carry its ApiKey.
                this.DeveloperToken = gcp.ApiKey;
                this.StartTime = gcp.StartDate;
                this.EndTime = gcp.EndDate;
                // The map is filled only when both arrays exist and have equal length, pairing
                // entries by index: IDs {a, b} with names {x, y} give a to x and b to y. Otherwise
                // it stays empty, and a repeated ID makes Dictionary.Add throw ArgumentException.
                if(gcp.ProfileIDs != null && gcp.ProfileNames != null &&  gcp.ProfileIDs.Length == gcp.ProfileNames.Length)
                for (int i = 0; i < gcp.ProfileIDs.Length; i++)
                {
                    this.ProfileIdToNameMapper.Add(gcp.ProfileIDs[i], gcp.ProfileNames[i]);
                }
            }
        }
        #region Properties
        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return this._env; }
            set { this._env = value; }
        }
        public System.Globalization.CultureInfo Culture
        {
            get { return this._culture; }
            set { this._culture = value; }
        }
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
        public string DeveloperToken
        {
            get { return _developerToken; }
            set { _developerToken = value; }
        }
        public Dictionary<string, string> ProfileIdToNameMapper
        {
            get { return _profileIdToNameMapper; }
            set { _profileIdToNameMapper = value; }
        }
        public IEnumerable<string> Emails
        {
            get { return _emails; }
            set { _emails = value; }
        }
        public MODES Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        public ConnectionProperties ConnectionProperties
        {
            get { return _connectionProperties; }
            set { _connectionProperties = value; }
        }
        public string Provider
        {
            get { return _provider; }
            set { _provider = value; }
        }
        public IDatabase DB
        {
            get { return _db; }
            set { _db = value; }
        }
        public IDatabaseServer DBServer
        {
            get { return _dbServer; }
            set { _dbServer = value; }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        public WizardTracer Tracer
        {
            get { return _tracer; }
            set { _tracer = value; }
        }
        #endregion Properties
        public enum MODES
        {
            NEW,
            EDIT,
            // the Google wizard's default mode: create a new source (= NEW)
            CREATE = NEW,
            // 003 CloudConnectivity: pick another Google database (profile/account) for a cube's tables
            DATABASE,
            // which application opened the wizard (NewConnection.cs:668): the cube manager or the desktop
            ABACUS,
            PRISM
        }
    }
    public partial class ConnectToGoogleDatabaseView : Prism.Runtime.AES.Views.FloatingView
    {
        #region Constant(s) & Static Field(s)
        public const string DIALOG_ID = "Connect To Google Database";
        public const int RANK = 1;
        #endregion Constant(s) & Static Field(s)

        #region Private Members
        /// <summary>
        /// Set by LoadView and read by every later handler, so LoadView must run before the view is
        /// shown.
        /// </summary>
        ConnectToGoogleDatabaseArgs _args;
        /// <summary>
        /// When true, the next closing attempt is cancelled once and the flag is cleared.
        /// </summary>
        bool _abortClosure;
        bool _wasInitialized;
        /// <summary>
        /// Step recorded for this view in the wizard tracer held by the args.
        /// </summary>
        Step _currentStep;
        #endregion Private Members

        #region private methods
        public ConnectToGoogleDatabaseView()
        {
            InitializeComponent();
            Size = new Size(325, this.Size.Height);
        }
        /// <summary>
        /// Min and max sizes are pinned to the designer size, so the window keeps that size unless
        /// SetDialogSize changes it for AdWords.
        /// </summary>
        public ConnectToGoogleDatabaseView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            this.FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.Secondary;
            InitializeComponent();

            _wasInitialized = false;

            //Obliged to override this one.
            this.Title = "Connect to Google";
            this.SubTitle = "Set login.";
            MinSize = MaxSize = this.Size;
            ViewDefaultSize = this.Size;
            this.OKButton = btnOK;
            this.CancelButton = btnCancel;

        }
        /// <summary>
        /// Rejects a null, empty or wrongly typed argument list and keeps only args[0]. The title
        /// and size are then set from the provider before the base class loads.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("No arg passed to ConnectToGoogleDatabase.");
            }
            if (args.Length < 1)
            {
                throw new ArgumentException("Emty arg passed to ConnectToGoogleDatabase.");
            }
            if (!(args[0] is ConnectToGoogleDatabaseArgs))
            {
                throw new ArgumentException("No ConnectToGoogleDatabase arg recieved.");
            }
            _args = (ConnectToGoogleDatabaseArgs)args[0];
            this.SetTitleAndSubtitle(_args.Provider);
            this.SetDialogSize(_args.Provider);
            return base.LoadView(args);
        }
        /// <summary>
        /// Order matters: the step is traced first, then the handler is attached before Init, so
        /// any state change Init raises already reaches it and can enable OK. The wait cursor
        /// covers the whole of Init.
        /// </summary>
        public override void TriggerAfterShown()
        {
            base.TriggerAfterShown();
            this.Cursor = Cursors.WaitCursor;
            this.StepIn();

            connector.ConnectionStateChanged += new ConnectToGoogleDatabase.ConnectionStateChangedEventHandler(connector_ConnectionStateChanged);
            connector.Init(this._args);
            
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Unsubscribing with a new delegate instance works because delegates compare equal by
        /// target and method.
        /// </summary>
        public override void TriggerBeforeClosure(Prism.Runtime.AES.Windows.IFloatingToolFrame owner, FormClosingEventArgs e)
        {
            base.TriggerBeforeClosure(owner, e);
            if (this._abortClosure)
            {
                this._abortClosure = false;
                e.Cancel = true;
            }
            connector.ConnectionStateChanged -= new ConnectToGoogleDatabase.ConnectionStateChangedEventHandler(connector_ConnectionStateChanged);
        }
        /// <summary>
        /// OK stays disabled unless the connector reports Connected, and IsValidConnection is
        /// checked again here; on failure the method returns with the dialog still open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!this.connector.IsValidConnection())
                return;

            // Passes the provider and the entered credentials to EncryptedProviderHistoryHandler
            // before the args are updated.
            EncryptedProviderHistoryHandler.Update(new ServerCredentials(_args.Provider, this.connector.Email, this.connector.DeveloperToken,
                this.connector.Password, false, string.Empty, -1, string.Empty, string.Empty, string.Empty, true));

            this._args.Email = this.connector.Email;
            this._args.Password = this.connector.Password;
            this._args.StartTime = this.connector.StartTime;
            this._args.EndTime = this.connector.EndTime;
            this._args.DeveloperToken = this.connector.DeveloperToken;
            this._args.ProfileIdToNameMapper = this.connector.ProfileIdToNameMapper;
            this._args.Emails = this.connector.Emails;
            this._args.DBServer = this.connector.Server;
            this._args.DB = this.connector.Database;
            // For Analytics, profile names are rebuilt in ID order from the map just copied from
            // the connector. Every selected profile ID must be a key in that map, since the
            // Dictionary indexer throws KeyNotFoundException otherwise.
            if (this._args.DB.ConnectionProperties is GAnalyticsConnectionProperties)
            {
                GAnalyticsConnectionProperties gcp = _args.DB.ConnectionProperties as GAnalyticsConnectionProperties;
                gcp.ProfileNames = new string[gcp.ProfileIDs.Length];
                for (int i = 0; i < gcp.ProfileIDs.Length; i++)
                {
                    gcp.ProfileNames[i] = _args.ProfileIdToNameMapper[gcp.ProfileIDs[i]];
                }
            }
            // The OK result is set only after every field above has been copied, so a caller
            // seeing OK finds the args filled in.
            this._dialogResult.DialogResult = DialogResult.OK;
            this.Cursor = Cursors.Default;
            this.ParentFrame.Close();

        }
        /// <summary>
        /// Closes without copying anything from the connector into the args.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this._dialogResult.DialogResult = DialogResult.Cancel;
            this.Cursor = Cursors.Default;
            this.ParentFrame.Close();
        }
        /// <summary>
        /// Only AdWords shrinks the dialog. With the designer sizes, the connector goes from 423 to
        /// 378 high and its row is fixed at 378 + 16 + 0 + 2 = 396. The view becomes 550 by 475 -
        /// 45 + 18 = 448, and the button top margins grow from 1 to 15 to keep a gap above them.
        /// Other providers keep the designer layout.
        /// </summary>
        private void SetDialogSize(string provider)
        {
            if (provider == "GoogleAdwords")
            {
                int adjustment = 45;
                int newHeight = this.connector.Height - adjustment;
                this.connector.Size = new Size(this.connector.Width, newHeight);
                tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
                tableLayoutPanel1.RowStyles[0].Height = newHeight + this.connector.Margin.Top + this.connector.Margin.Bottom + 2;
                this.btnOK.Margin = new Padding(this.btnOK.Margin.Left, 15, this.btnOK.Margin.Right, this.btnOK.Margin.Bottom);
                this.btnCancel.Margin = new Padding(this.btnCancel.Margin.Left, 15, this.btnCancel.Margin.Right, this.btnCancel.Margin.Bottom);
                Size newSize = new Size(this.MinSize.Width, this.MinSize.Height - adjustment + 18);
                // MinSize and MaxSize are reset together with Size because the constructor pinned
                // both to the old size; the new size is then passed to UpdateWindowSize.
                this.ViewDefaultSize = this.MinSize = this.MaxSize = this.Size = newSize;
                this.UpdateWindowSize(newSize);
            }
        }
        /// <summary>
        /// Any provider other than the two named here keeps the title and subtitle set in the
        /// constructor.
        /// </summary>
        private void SetTitleAndSubtitle(string provider)
        {
            if (provider == "GoogleAdwords")
            {
                this.Title = "Connect to Google Adwords";
                this.SubTitle = "Set login, client emails and connect";
            }
            else if (provider == "GoogleAnalytics")
            {
                this.Title = "Connect to Google Analytics";
                this.SubTitle = "Set login and connect";
            }

        }
        /// <summary>
        /// Any state other than Connected disables OK again, so losing a connection blocks
        /// confirmation.
        /// </summary>
        private void connector_ConnectionStateChanged(ConnectToGoogleDatabase.ConnectionStates newState)
        {
            this.btnOK.Enabled = (newState == ConnectToGoogleDatabase.ConnectionStates.Connected);
        }
        /// <summary>
        /// The first view to run creates the tracer on the args, and later views append their step
        /// to it, so the tracer gains one step per call.
        /// </summary>
        private void StepIn()
        {
            _currentStep = new Step(ConnectToGoogleDatabaseView.DIALOG_ID, ConnectToGoogleDatabaseView.RANK, this._args.Provider);
            if (this._args.Tracer == null)
            {
                this._args.Tracer = new WizardTracer(this._currentStep);
            }
            else
            {
                this._args.Tracer.AddStep(this._currentStep);
            }
        }
        #endregion private methods
    }
}
