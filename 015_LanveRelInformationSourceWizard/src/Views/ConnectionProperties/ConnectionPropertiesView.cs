/*
 * Drives the wizard's "connect to file" dialog for CSV/text, Excel and Access sources: it opens
 * the chosen file through the matching database class and, when possible, decides the result
 * without ever showing the form. LoadView first looks for an existing information source on the
 * same file to reuse its login and title, then tries a silent connection. The form is shown only
 * when that silent attempt fails on credentials, or for modes outside the silent list. Once shown,
 * TriggerAfterShown records a tracer step and fills the embedded ConnectionProperties control. The
 * OK button then reconnects with the typed login, confirms any file swap and writes the values
 * back into the shared ConnectionPropertiesViewArgs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ADODB;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceWizard.Views.ConnectionProperties
{
	public class ConnectionPropertiesView : FloatingView
	{
		/// <summary>
		/// Identifies this dialog and its position when StepIn records a wizard tracer step.
		/// </summary>
		public const string DIALOG_ID = "File Connection Properties";
		public const int RANK = 1;

		/// <summary>
		/// FAIL_CREDENTIALS comes only from GetConnectivity when ignoreErrors is true and an
		/// AuthenticationException is raised; in LoadView it is the one outcome that lets the form
		/// be shown.
		/// </summary>
		private enum result
		{
			FAIL,
			FAIL_CREDENTIALS,
			SUCCESS
		}

		/// <summary>
		/// One-shot flag read by TriggerBeforeClosure: when true, the next close attempt is
		/// cancelled and the flag is cleared.
		/// </summary>
		private bool _abortClosure = false;
		/// <summary>
		/// Stays NEW until PrepareToShow copies Args.Mode, so the EDIT-only "rename only" question
		/// in GetConnectivity can appear only after the form is shown.
		/// </summary>
		private MasterWizardData.MODES _mode = MasterWizardData.MODES.NEW;
		private ConnectionPropertiesViewArgs Args;
		/// <summary>
		/// Empty means the user has not picked a different file; btnFile_Click sets it and
		/// GetConnectivity applies it to Args.FileName.
		/// </summary>
		private string _newChosenFileName = string.Empty;
		/// <summary>
		/// Captured in LoadView before any file change, so btnFile_Click and CheckNewFileSchema can
		/// compare against it.
		/// </summary>
		private string _originalFileName = string.Empty;
		/// <summary>
		/// Set in PrepareToShow; lets the name-clash check skip the connection's own current title.
		/// </summary>
		private string _originalConnectionName = string.Empty;
		private Step _currentStep;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private ConnectionProperties connectionProperties;
		private Panel panel1;
		private Button btnFile;

		public ConnectionPropertiesView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MinSize and MaxSize are set after InitializeComponent, so the frame is locked to the
		/// designer size of 407 by 269.
		/// </summary>
		public ConnectionPropertiesView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			this.FloatingFrameType = FloatingFrameType.Rectangular;
			InitializeComponent();
			this.MinSize = this.MaxSize = this.Size;
			ViewDefaultSize = this.Size;
			this.OKButton = btnOK;
			this.CancelButton = btnCancel;
		}

		/// <summary>
		/// These private properties pass straight through to the embedded ConnectionProperties
		/// control, so reads return whatever the user has typed.
		/// </summary>
		private string _userName
		{
			get
			{ return connectionProperties.UserName; }
			set
			{ connectionProperties.UserName = value; }
		}

		private string _password
		{
			get
			{ return connectionProperties.Password; }
			set
			{ connectionProperties.Password = value; }
		}

		private string _connectionName
		{
			get
			{ return connectionProperties.ConnectionName; }
			set
			{ connectionProperties.ConnectionName = value; }
		}

		private bool _nameExistsVisible
		{
			get
			{ return connectionProperties.NameExistsVisible; }
			set
			{ connectionProperties.NameExistsVisible = value; }
		}

		private bool _nameIsEmptyVisible
		{
			get
			{ return connectionProperties.NameIsEmptyVisible; }
			set
			{ connectionProperties.NameIsEmptyVisible = value; }
		}

		private bool _userNameEnabled
		{
			get
			{ return connectionProperties.UserNameEnabled; }
			set
			{ connectionProperties.UserNameEnabled = value; }
		}

		private bool _passwordEnabled
		{
			get
			{ return connectionProperties.PasswordEnabled; }
			set
			{ connectionProperties.PasswordEnabled = value; }
		}

		/// <summary>
		/// Wraps Args.DB, so the database opened by GetConnectivity or CheckConnectivity is visible
		/// to the caller after the dialog closes.
		/// </summary>
		private IDatabase _db
		{
			get { return Args.DB; }
			set { Args.DB = value; }
		}

		/// <summary>
		/// Returning false stops the view from loading; in that case _dialogResult already carries
		/// OK or Cancel for the caller.
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			if (args.Length != 1)
				throw new ArgumentException("No ConnectionPropertiesView args recieved");
			// Fixed before the checks below, because GetConnectivity may later overwrite
			// Args.FileName with a newly chosen file.
			Args = args[0] as ConnectionPropertiesViewArgs;
			_originalFileName = Args.FileName;
			if ((Args.Mode == MasterWizardData.MODES.NEW) ||
				(Args.Mode == MasterWizardData.MODES.ADD) ||
				(Args.Mode == MasterWizardData.MODES.APPEND) ||
				(Args.Mode == MasterWizardData.MODES.APPENDREPLACE_APPEND) ||
				(Args.Mode == MasterWizardData.MODES.APPENDREPLACE_REPLACE) ||
				(Args.Mode == MasterWizardData.MODES.ABACUS_ADD_TABLE) ||
				(Args.Mode == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE) ||
				(Args.Mode == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE))
			{
				this.Cursor = Cursors.WaitCursor;
				// Reuses an existing source on the same file: its login and title are copied, and
				// the mode becomes ADD, which routes to CheckConnectivity below.
				var lDS = this.GetInformationSourceDocumentByFile(Args.FileName);
				if (lDS != null)
				{
					Args.UserName = lDS.LoginData.User;
					Args.Password = lDS.LoginData.Password;
					Args.ConnectionName = lDS.Title;
					Args.Mode = MasterWizardData.MODES.ADD;
				}
				else
					Args.ConnectionName = this.GetValidConnectionName(Args.FileName);
				// ADD is left out of this list, so both an original ADD and the switch made above
				// reach the else branch.
				if ((Args.Mode == MasterWizardData.MODES.NEW) ||
					(Args.Mode == MasterWizardData.MODES.APPEND) ||
					(Args.Mode == MasterWizardData.MODES.APPENDREPLACE_APPEND) ||
					(Args.Mode == MasterWizardData.MODES.APPENDREPLACE_REPLACE) ||
					(Args.Mode == MasterWizardData.MODES.ABACUS_ADD_TABLE) ||
					(Args.Mode == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE) ||
					(Args.Mode == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE))
				{
					ConnectionPropertiesView.result lResult = this.GetConnectivity(true, true); //just fetch user and password from args - from existing ds settings.
					// Any outcome except a credential failure, including errors already reported
					// by message box, ends loading here; a credential failure falls through and
					// shows the form with the wait cursor still on until TriggerAfterShown resets
					// it.
					if (lResult != result.FAIL_CREDENTIALS) //View won't be shown
					{
						_dialogResult.DialogResult = lResult == result.SUCCESS ? DialogResult.OK : DialogResult.Cancel;
						this.Cursor = Cursors.Default;
						return false; //lock loading of the view
					}
				}
				else
				{
					if (this.CheckConnectivity() == ConnectionPropertiesView.result.SUCCESS)
						_dialogResult.DialogResult = DialogResult.OK;
					else
						_dialogResult.DialogResult = DialogResult.Cancel;
					this.Cursor = Cursors.Default;
					return false;
				}
			}
			SetTitles();
			return base.LoadView(args);
		}

		/// <summary>
		/// Compares names case-insensitively; a match equal to _originalConnectionName does not
		/// count. During LoadView that field is still empty, so every title counts.
		/// </summary>
		private bool InformationSourceDocumentNameExists(string name)
		{
			if (!InformationSourceManagerDocument.IsAvailable)
				return false;
			InformationSourceManagerDocument lMgr = InformationSourceManagerDocument.GetManager();
			for (int i = 0; i < lMgr.Children.Count; i++)
			{
				string lVal = (lMgr.Children[i].Title).ToLower();
				//check _originalConnectionName because some times _originalConnectionName in Form diffs from Title in DS document.
				if ((lVal.Equals(name.ToLower())) & (!lVal.Equals(_originalConnectionName.ToLower())))
					return true;
			}
			return false;

		}

		/// <summary>
		/// Appends the first free counter starting at 1: with "Sales" and "Sales1" taken, "Sales2"
		/// is returned. The suffix is added even if the bare name is free.
		/// </summary>
		private string GetNextValidInformationSourceDocumentName(string name)
		{
			string lBaseName = name;
			int i = 0;
			while (InformationSourceDocumentNameExists(lBaseName + Convert.ToString(i + 1))) { i++; }
			return name + Convert.ToString(i + 1);
		}

		private string GetValidConnectionName(string fileName)
		{
			//Default connection name equal to File name (without extension)
			System.IO.FileInfo info = new System.IO.FileInfo(fileName);
			// Strips the extension, so "C:\data\Sales.xlsx" gives "Sales".
			string lConnectionName = info.Name.Substring(0, info.Name.Length - info.Extension.Length);
			if (InformationSourceDocumentNameExists(lConnectionName))
				return GetNextValidInformationSourceDocumentName(lConnectionName);
			return lConnectionName;
		}

		/// <summary>
		/// Builds the list of existing titles, trimmed and lower-cased, that the form must reject;
		/// the current name is left out so keeping it is allowed. An unavailable manager gives an
		/// empty list.
		/// </summary>
		private List<string> GenerateInvalidConnectionNames(string currentName)
		{
			currentName = currentName.Trim().ToLower();
			List<string> result = new List<string>();
			if (!InformationSourceManagerDocument.IsAvailable)
				return result;
			InformationSourceManagerDocument lMgr = InformationSourceManagerDocument.GetManager();
			for (int i = 0; i < lMgr.Children.Count; i++)
			{
				string lTitle = lMgr.Children[i].Title.Trim().ToLower();
				if (lTitle != currentName)
					result.Add(lTitle);
			}
			return result;
		}

		/// <summary>
		/// Each type test matches either the file extension or the Provider string, compared
		/// case-insensitively. Provider still counts even when the extension says otherwise.
		/// </summary>
		private bool IsCSV()
		{
			if (Args.FileName.ToLower().EndsWith("csv") ||
				Args.FileName.ToLower().EndsWith("txt") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "CSV".ToLower())))
				return true;
			return false;
		}

		private bool IsExcel2003()
		{
			if (Args.FileName.ToLower().EndsWith("xls") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "Excel".ToLower())))
				return true;
			return false;
		}

		private bool IsExcel2007()
		{
			if (Args.FileName.ToLower().EndsWith("xlsx") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "Microsoft Excel 2007".ToLower())))
				return true;
			return false;
		}

		private bool IsAccess()
		{
			if (Args.FileName.ToLower().EndsWith("mdb") ||
				Args.FileName.ToLower().EndsWith("accdb") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "Access2007".ToLower())))
				return true;
			return false;
		}

		/// <summary>
		/// Opens the file with the database class chosen by the Is... tests, then lists the tables,
		/// except for CSV, so that an unreadable file fails here. ignoreErrors only turns an
		/// authentication failure into FAIL_CREDENTIALS; every other error is still shown to the
		/// user. fetchUserAndPasswordFromArgs chooses between the stored login (silent attempt in
		/// LoadView) and the values typed into the form (OK button).
		/// </summary>
		private ConnectionPropertiesView.result GetConnectivity(bool ignoreErrors, bool fetchUserAndPasswordFromArgs)
		{
			// The new file is written into Args before connecting, so Args.FileName changes even
			// if the connection then fails.
			if (_newChosenFileName != string.Empty) Args.FileName = _newChosenFileName;
			string lUser = Args.UserName;
			string lPassword = Args.Password;
			if (!fetchUserAndPasswordFromArgs)
			{
				lUser = connectionProperties.UserName;
				lPassword = connectionProperties.Password;

			}
			try
			{
				//The login will be handled correctly by the connection string builder of each specified database. (ODBC:PWD;=DBQ)
				if (IsExcel2003())
					Args.DB = new Excel2003Database(Args.FileName, lPassword);
				else
					if (IsExcel2007())
						Args.DB = new Excel2003Database(Args.FileName, lPassword);
					else if (IsCSV())
						Args.DB = new CSVDatabase(Args.FileName, null);
					else if (IsAccess())
						Args.DB = new Access2007Database(Args.FileName, Args.FileName, lUser, lPassword);
				Args.DB.OpenConnection();
				if (!IsCSV()) Args.DB.GetAllTables(false, false);
			}

			catch (Exception lEx)
			{
				// Closes a half-opened connection so a failed attempt does not leave the file held
				// open.
				if ((Args.DB != null) && (Args.DB.IsConnected)) Args.DB.CloseConnection();
				if (ignoreErrors && (lEx is AuthenticationException))
					//returning FAIL_CERDENTIALS will cause for ConnectiopnProperties view to pop up, we should return from this point and onward to show the view. 
					return ConnectionPropertiesView.result.FAIL_CREDENTIALS;
				System.Windows.Forms.DialogResult lResult;
				if (lEx is MissingDatabaseException)
				{
					// In EDIT mode the user can accept a missing file and keep only the rename,
					// which counts as SUCCESS.
					if (_mode == MasterWizardData.MODES.EDIT)//ask user if they want to update DS title only
					{
						lResult = _env.FrameManager.ShowQuestionMessageBox("Could not find " + Args.FileName + ".\n\nWould you like to ignore file checking and permit connection name renaming only?"
							  + "\n\n(To locate the file, click \"No\" and use the \"Change File\" button)", "Notice", MessageBoxButtons.YesNo);
						if (lResult == System.Windows.Forms.DialogResult.Yes)
							return ConnectionPropertiesView.result.SUCCESS;
					}
					else _env.FrameManager.ShowErrorMessageBox("Could not find " + Args.FileName + ".\n\nPlease use the \"Change File\" button to locate the file.", "Connection Error", MessageBoxButtons.OK);
				}
				else
				{
					var pex = new PrismExceptionWrap(lEx, true, "ConnectionPropertiesView.OpenConnectionToFile");
					ErrorReporting.ReportException(pex);
					_env.FrameManager.ShowErrorMessageBox(String.Format("Unable to connect to the specified file.\n\n{0}", lEx.Message), "Connection Error", MessageBoxButtons.OK);
				}
				return ConnectionPropertiesView.result.FAIL;
			}
			return ConnectionPropertiesView.result.SUCCESS;
		}

		/// <summary>
		/// Connects like GetConnectivity but always uses the stored login and ignores any newly
		/// chosen file. Every error is reported in a message box and returned as FAIL, so this
		/// method never yields FAIL_CREDENTIALS.
		/// </summary>
		private ConnectionPropertiesView.result CheckConnectivity()
		{
			string lUser = Args.UserName;
			string lPassword = Args.Password;
			try
			{
				if (IsExcel2003())
					Args.DB = new Excel2003Database(Args.FileName, lPassword);
				else
					if (IsExcel2007())
						Args.DB = new Excel2003Database(Args.FileName, lPassword);
					else
						if (IsCSV())
							Args.DB = new CSVDatabase(Args.FileName, null);
						else
							if (IsAccess())
								Args.DB = new Access2007Database(Args.FileName, Args.FileName, lUser, lPassword);
				Args.DB.OpenConnection();
				if (!IsCSV()) Args.DB.GetAllTables(false, false);
			}

			catch (Exception lEx)
			{
				if ((lEx is MissingDatabaseException))
					_env.FrameManager.ShowMessageBox("Could not find " + Args.FileName + ".\n\nEdit the connection to relocate the file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				else
					_env.FrameManager.ShowMessageBox("Failed to connect:\n\n" + lEx.Message.ToString() + "\n\nEdit the connection to fix the problem.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return ConnectionPropertiesView.result.FAIL;
			}
			return ConnectionPropertiesView.result.SUCCESS;
		}

		/// <summary>
		/// Change float window title and subtitle according to current selected Source.
		/// </summary>
		private void SetTitles()
		{
			this.Title = "Connect to File";
			this.SubTitle = "Set login, database & connection name.";
			if (Args.FileName.ToLower().EndsWith("csv") ||
				Args.FileName.ToLower().EndsWith("txt") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "CSV".ToLower())))
			{
				this.Title = "Connect to Delimited File";
			}
			else if (Args.FileName.ToLower().EndsWith("xls") ||
				Args.FileName.ToLower().EndsWith("xlsx") ||
				(Args.Provider != null && (Args.Provider.ToLower() == "Excel".ToLower() ||
					Args.Provider.ToLower() == "Microsoft Excel 2007".ToLower())))
			{
				this.Title = "Connect to Spreadsheet File";
			}
			else if (Args.FileName.ToLower().EndsWith("mdb") ||
				Args.FileName.ToLower().EndsWith("accdb") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "Access2007".ToLower())))
			{
				this.Title = "Connect to Microsoft Access";
			}
		}

		/// <summary>
		/// Determine view properties based on iniformaiton source type
		/// </summary>
		private void PrepareToShow()
		{
			if ((Args.ConnectionName == null) || (Args.ConnectionName == string.Empty))
				_connectionName = this.GetValidConnectionName(Args.FileName);
			else
				_connectionName = Args.ConnectionName;
			_mode = Args.Mode;
			// Recorded before any edit, so the current name is never flagged as a clash with
			// itself.
			_originalConnectionName = _connectionName;
			_userName = Args.UserName;
			_password = Args.Password;
			_userNameEnabled = true;
			_passwordEnabled = true;
			if (Args.FileName.ToLower().EndsWith("csv") ||
				Args.FileName.ToLower().EndsWith("txt") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "CSV".ToLower())))
			{
				_userNameEnabled = _passwordEnabled = false;
				this.Title = "Connect to Delimited File";
			}
			if (Args.FileName.ToLower().EndsWith("xls") ||
				Args.FileName.ToLower().EndsWith("xlsx") ||
			   (Args.Provider != null && (Args.Provider.ToLower() == "Excel".ToLower() ||
					Args.Provider.ToLower() == "Microsoft Excel 2007".ToLower())))
			{
				_userNameEnabled = false;
				_passwordEnabled = true;
				this.Title = "Connect to Spreadsheet File";
			}
			if (Args.FileName.ToLower().EndsWith("mdb")
				|| Args.FileName.ToLower().EndsWith("accdb") ||
				((Args.Provider != null) && (Args.Provider.ToLower() == "Access2007".ToLower())))
			{
				_userNameEnabled = _passwordEnabled = true;
				this.Title = "Connect to Microsoft Access";
			}

			_nameExistsVisible = false;
			// Shows the empty-name warning when no name could be filled in.
			_nameIsEmptyVisible = _connectionName == null || _connectionName == string.Empty;
		}

		/// <summary>
		/// Matches the stored Database path to the file name with exact, case-sensitive string
		/// equality and returns the first match, or null.
		/// </summary>
		private InformationSourceDocument GetInformationSourceDocumentByFile(string fileName)
		{
			if (!InformationSourceManagerDocument.IsAvailable)
				return null;
			InformationSourceManagerDocument lMgr = InformationSourceManagerDocument.GetManager();
			for (int i = 0; i < lMgr.Children.Count; i++)
			{
				if (((lMgr.Children[i] as InformationSourceDocument)).Database == fileName)
					return lMgr.Children[i] as InformationSourceDocument;
			}
			return null;
		}

		//Check if new file opened by IDatabase'lles can load origianl file sourcess.
		private ConnectionPropertiesView.result CheckNewFileSchema()
		{
			// Runs only when the user picked a file different from the original; otherwise SUCCESS
			// is returned without a prompt.
			if ((_newChosenFileName != string.Empty) && (_newChosenFileName != _originalFileName))
			{
				this.Cursor = Cursors.WaitCursor;
				DialogResult lResult = _env.FrameManager.ShowWarningMessageBox("Selected file was changed.\n\n"
					+ "Please Notice:\n"
					+ "New file must contain same tables and dimensions in order to be synchronized properly with existing data sources.\n"
					+ "Incompatible file will result in errors loading existing data sources.\n\n"
					+ "Please confirm.", "Important", MessageBoxButtons.OKCancel);
				if (lResult != DialogResult.OK)
				{
					// On cancel, closes the connection GetConnectivity just opened on the new file
					// before reporting FAIL.
					if ((_db != null) && _db.IsConnected)
						_db.CloseConnection();
					this.Cursor = Cursors.Default;
					return ConnectionPropertiesView.result.FAIL;
				}
				this.Cursor = Cursors.Default;
			}
			return ConnectionPropertiesView.result.SUCCESS;
		}

		/// <summary>
		/// Order matters: the tracer step is recorded first, then the control receives the
		/// forbidden names, mode, file button and environment, and only then are the field values
		/// and enablement applied by PrepareToShow.
		/// </summary>
		public override void TriggerAfterShown()
		{
			base.TriggerAfterShown();
			this.Cursor = Cursors.WaitCursor;
			StepIn();
			connectionProperties.Init(GenerateInvalidConnectionNames(Args.ConnectionName), Args.Mode, this.btnFile, _env);
			PrepareToShow();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Lets the base handle closing first, then cancels this close once if _abortClosure was
		/// set.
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

		/// <summary>
		/// Designer layout: panel1 fills the view and hosts the Change File button, while OK,
		/// Cancel and the properties control are added on top of it.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.connectionProperties = new LanveRel.InformationSourceWizard.Views.ConnectionProperties.ConnectionProperties();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnFile = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(237, 234);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(318, 234);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// connectionProperties
			// 
			this.connectionProperties.BackColor = System.Drawing.Color.White;
			this.connectionProperties.ConnectionName = "";
			this.connectionProperties.Location = new System.Drawing.Point(4, 4);
			this.connectionProperties.Name = "connectionProperties";
			this.connectionProperties.NameExistsVisible = false;
			this.connectionProperties.NameIsEmptyVisible = true;
			this.connectionProperties.OKbtn = null;
			this.connectionProperties.Password = null;
			this.connectionProperties.PasswordEnabled = false;
			this.connectionProperties.Size = new System.Drawing.Size(387, 224);
			this.connectionProperties.TabIndex = 0;
			this.connectionProperties.UserName = null;
			this.connectionProperties.UserNameEnabled = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnFile);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(407, 269);
			this.panel1.TabIndex = 3;
			// 
			// btnFile
			// 
			this.btnFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnFile.Location = new System.Drawing.Point(42, 234);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(104, 23);
			this.btnFile.TabIndex = 4;
			this.btnFile.Text = "Change File...";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// ConnectionPropertiesView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.connectionProperties);
			this.Controls.Add(this.panel1);
			this.Name = "ConnectionPropertiesView";
			this.Size = new System.Drawing.Size(407, 269);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// GetConnectivity is called with the typed login and errors shown; on FAIL the form stays
		/// open so the user can correct it. FAIL_CREDENTIALS cannot occur here because ignoreErrors
		/// is false.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			//Check connectivity
			if (this.GetConnectivity(false, false) == result.FAIL)
				return;
			Args.UserName = _userName;
			Args.Password = _password;
			Args.ConnectionName = _connectionName;
			//Check file schema - does it contain needed tables and dimensions as existing data sources
			if ((Args.Mode != MasterWizardData.MODES.APPEND) && (Args.Mode != MasterWizardData.MODES.APPENDREPLACE_APPEND) && (Args.Mode != MasterWizardData.MODES.APPENDREPLACE_REPLACE))
			{
				if (CheckNewFileSchema() == result.FAIL) return;
				// GetConnectivity has already applied the new name; this repeats it in case the
				// schema confirmation path changes nothing else.
				Args.FileName = (_newChosenFileName == string.Empty) ? Args.FileName : _newChosenFileName;
			}
			_dialogResult.DialogResult = DialogResult.OK;
			this.ParentFrame.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_dialogResult.DialogResult = DialogResult.Cancel;
			this.ParentFrame.Close();
		}

		/// <summary>
		/// Picks the dialog filter from the original file's extension or the provider. The tests
		/// run xls, xlsx, Access, then delimited; an unrecognised type returns without opening a
		/// dialog. The choice is only stored here and takes effect at the next GetConnectivity.
		/// </summary>
		private void btnFile_Click(object sender, EventArgs e)
		{
			string lFilter;
			string lFile = _originalFileName;
			string lProvider = Args.Provider == null ? string.Empty : Args.Provider.ToLower();
			OpenFileDialog lDialog = new OpenFileDialog();
			if ((lFile.ToLower().EndsWith("xls")) || (lProvider == "Excel".ToLower()))
			{
				lDialog.Title = "Choose New Excel File";
				lFilter = "Excel 2000-2003 files (*.xls)|*.xls";
			}
			else
				if ((lFile.ToLower().EndsWith("xlsx")) || (lProvider == "Microsoft Excel 2007".ToLower()))
				{
					lDialog.Title = "Choose New Excel File";
					lFilter = "Excel 2007 files (*.xlsx)|*.xlsx";
				}
				else
					if ((lFile.ToLower().EndsWith("mdb")) || (lFile.ToLower().EndsWith("accdb")) || (lProvider == "Access2007".ToLower()))
					{
						lDialog.Title = "Choose New Access File";
						lFilter = "All Access files (*.accdb; *.mdb)|*.accdb;*.mdb|Access 2000-2003 files (*.mdb)|*.mdb|Access 2007 files (*.accdb)|*.accdb";
					}
					else
						if ((lFile.ToLower().EndsWith("txt")) || (lFile.ToLower().EndsWith("csv")) || (lProvider == "CSV".ToLower()))
						{
							lDialog.Title = "Choose New CSV File";
							lFilter = "All Delimited files (*.txt; *.csv)|*.txt;*.csv|Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv";
						}
						else
						{
							return;
						}
			lDialog.Filter = lFilter;
			DialogResult lResult = lDialog.ShowDialog(this);
			if (lResult != DialogResult.OK)
				return;
			// Choosing the original file again leaves _newChosenFileName unchanged.
			if (lDialog.FileName == lFile) //file was not changed
				return;
			_newChosenFileName = lDialog.FileName;
		}
		#region Tracer Methods
		/// <summary>
		/// Step in (start) a new wizard data trace
		/// </summary>
		private void StepIn()
		{
			_currentStep = new Step(ConnectionPropertiesView.DIALOG_ID, ConnectionPropertiesView.RANK, Args.Provider);
			if (Args.Tracer == null)
				Args.Tracer = new WizardTracer(_currentStep);
			else
				Args.Tracer.AddStep(_currentStep);
		}

		#endregion
	}
}
