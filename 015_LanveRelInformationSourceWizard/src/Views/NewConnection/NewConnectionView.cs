/*
 * Hosts a fixed-size wizard page whose panel holds two overlapping child controls, a welcome
 * chooser and the provider list, and shows one of them at a time through the _displayedControl
 * property, which also sets the subtitle, the Back button and the upgrade link. LoadView takes a
 * single MasterWizardData argument, which the later steps share. In NEW mode with a provider, and
 * in ABACUS_ADD_TABLE mode, it runs the provider at once, stores the outcome and dialog result,
 * and returns false without showing the page. Otherwise it sets mode-specific titles and either
 * acts on an existing ISD or initializes the provider list for the user. Once the page is shown,
 * StepIn records a step on the shared tracer; before closing, the provider control is prepared and
 * the welcome handler is detached.
 */
namespace LanveRel.InformationSourceWizard.Views.NewConnection
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using LanveRel.InformationSourceManager.Documents;
	using LanveRel.InformationSourceManager.Tools;
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Views;
	using Prism.Runtime.AES.Windows;
	using Prism.Runtime.Base.Tools;
	using Prism.Runtime.Base.Online;

	/// <summary>
	/// This view can be called by other views in order to create a new information source.
	/// NewConnection object is a user control that allows choosing the desired provider.
	/// After a provider has been selected, the user is either guided to a new view that helps the user to organize all required data for the creation of an information source,
	/// or an information source can be created by using the given data. The resulting ISD can be accessed via the 'ISD' property of this view.
	/// </summary>
	public class NewConnectionView : FloatingView
	{
		#region Constants

		/// <summary>
		/// Identifies the plugin.
		/// </summary>
		public const string DIALOG_ID = "New Connection";

		/// <summary>
		/// Specifies the importance ranking compared to other plugins. Unless you have a special reason to change it, use 0 as a standard baseline rank.
		/// </summary>
		public const int RANK = 0;

		#endregion Constants

		#region CTor & Dtor

		/// <summary>
		/// Constructor.
		/// </summary>
		public NewConnectionView()
		{
			InitializeComponent();

			// This constructor sets Visible directly instead of going through _displayedControl,
			// so the tracked page stays Default and no subtitle is set.
			providers.Visible = _isAnalizer;
			_newConnectionWelcome.Visible = !_isAnalizer;

			_newConnectionWelcome.ChoiceMade += new NewConnectionWelcome.ChoiceEventHandler(Welcome_ExecuteChoice);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="env">Prism environment accessor.</param>
		public NewConnectionView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			FloatingFrameType = FloatingFrameType.ACRYLIC_TOOL;

			InitializeComponent();

			// Goes through the setter: the backing field starts at Default, so assigning Welcome
			// or Providers differs from it and the setter's switch runs, setting visibility and
			// subtitle.
			_displayedControl = _isAnalizer ? DisplayedControl.Providers : DisplayedControl.Welcome;

			_newConnectionWelcome.ChoiceMade += new NewConnectionWelcome.ChoiceEventHandler(Welcome_ExecuteChoice);

			Title = "New Data Source Wizard ...";

			// Size has just been set to 608x403 by InitializeComponent; using it as both minimum
			// and maximum keeps the view from being resized.
			MinSize = Size;
			MaxSize = Size;
			ViewDefaultSize = Size;

			CancelButton = btnClose;

			providers.ENV = env;
		}
		#endregion CTor & Dtor

		#region Members

		MasterWizardData _masterData;
		private bool _isAnalizer;

		private string _userName;
		private string _password;

		private bool _isUpgradeAccount;

		private DisplayedControl _displayedControlHelper;
		private DisplayedControl _displayedControl
		{
			get { return _displayedControlHelper; }
			set
			{
				// Repeated assignments of the current page are ignored, so visibility and subtitle
				// are only rewritten on a real change.
				if (_displayedControlHelper == value) return;

				switch (value)
				{
					case DisplayedControl.Default:
					case DisplayedControl.Welcome:
						providers.Visible = false;
						lblUpgradeAccount.Visible = false;

						btnBack.Visible = false;
						_newConnectionWelcome.Visible = true;
						SubTitle = "Choose an option by clicking a title";
						break;
					case DisplayedControl.Providers:
						providers.Visible = true;
						_newConnectionWelcome.Visible = false;
						SubTitle = "Connect to data by clicking on one of the available data origins";
						// The label reads UpgradeAccount only at the moment of switching, so
						// changing UpgradeAccount later has no effect until the next switch to
						// Providers.
						lblUpgradeAccount.Visible = UpgradeAccount;
						// With _isAnalizer set there is no welcome page to go back to, so Back
						// stays hidden.
						btnBack.Visible = !_isAnalizer;
						break;
				}
				_displayedControlHelper = value;
			}
		}

		/// <summary>
		/// Gets the username
		/// </summary>
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		/// <summary>
		/// Gets the password
		/// </summary>
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Should upgrade account link be displayed
		/// </summary>
		public bool UpgradeAccount
		{
			get { return _isUpgradeAccount; }
			set { _isUpgradeAccount = value; }
		}

		/// <summary>
		/// Provide hosting of controls on windows form and defines view behavior
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			// Any argument count other than one throws ArgumentException; a first argument that is
			// not a MasterWizardData fails at the cast.
			int len = args.Length;
			if (len == 1)
			{
				Cursor = Cursors.WaitCursor;

				_masterData = (MasterWizardData)args[0];
				// MODE == NEW
				if (_masterData.MODE == MasterWizardData.MODES.NEW && !string.IsNullOrEmpty(_masterData.Provider))
				{
					// Automatic path: the provider named in the data runs without user
					// interaction, and returning false skips base.LoadView so the page is never
					// shown.
					_masterData.Result = (RunAutoModeByProvider() == NewConnection.result.SUCCESS) ?
						MasterWizardData.RESULT.SUCCESS : MasterWizardData.RESULT.FAILURE;

					_dialogResult.DialogResult = (_masterData.Result == MasterWizardData.RESULT.SUCCESS ? DialogResult.OK : DialogResult.Cancel);

					Cursor = Cursors.Default;
					return false;
				}

				// MODE == ABACUS ADD TABLE
				else if (_masterData.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE)
				{
					// Unlike NEW mode, this branch runs RunAutoModeByProvider without checking
					// that Provider is set.
					_masterData.Result = (RunAutoModeByProvider() == NewConnection.result.SUCCESS) ?
					MasterWizardData.RESULT.SUCCESS : MasterWizardData.RESULT.FAILURE;

					_dialogResult.DialogResult = _masterData.Result == MasterWizardData.RESULT.SUCCESS ? DialogResult.OK : DialogResult.Cancel;

					Cursor = Cursors.Default;
					return false;
				}

				else //MODE == APPEND / APPEND & REPLACE
				{
					// NEW mode with an empty Provider also reaches this switch, matches no case
					// and keeps the constructor's title and subtitle.
					switch (_masterData.MODE)
					{
						case MasterWizardData.MODES.APPEND:
							Title = "Append Data Wizard ...";
							SubTitle = "Connect to data to append by clicking on one of the available data origins";
							break;
						case MasterWizardData.MODES.APPENDREPLACE_APPEND:
							Title = "Append Data Wizard ...";
							SubTitle = "Connect to data to append by clicking on one of the available data origins";
							break;
						case MasterWizardData.MODES.APPENDREPLACE_REPLACE:
							Title = "Replace Data Wizard ...";
							SubTitle = "Connect to data to replace with by clicking on one of the available data origins.";
							break;
						case MasterWizardData.MODES.ABACUS_ADD_TABLE:
							Title = "New Table Wizard ...";
							SubTitle = "Connect to data by clicking on one of the available data origins.";
							break;

						case MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE:
						case MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE:

							Title = "Change Source Provider Wizard ...";
							SubTitle = "Connect to data by clicking on one of the available data origins.";

							// Move to Connect To Live Data page instead of Welcome page
							ChooseConnectToLiveData();

							// Must follow ChooseConnectToLiveData, because the setter makes Back
							// visible when _isAnalizer is false and this line hides it again.
							btnBack.Visible = false;

							break;
					}

					// With an ISD already present, the data source is either added or only
					// connected, and the dialog result is OK whichever call was made; the page is
					// not shown.
					if (_masterData.ISD != null)
					{
						if (_masterData.AddDataSource)
							AddDataSource(_masterData);
						else
							providers.ConnectOnly(_masterData, _env);

						_dialogResult.DialogResult = DialogResult.OK;
						Cursor = Cursors.Default;
						return false;
					}
					else //MODE == APPEND
					{
						// Interactive path: the provider list is filled from the shared data and
						// environment, and base.LoadView below shows the page.
						providers.Init(_masterData, _env);
						SetDimensions();
					}
				}

				Cursor = Cursors.Default;
			}
			else
				throw new ArgumentException("No providers arg recieved");

			return (base.LoadView(args));
		}

		/// <summary>
		/// triggers after shown
		/// </summary>
		public override void TriggerAfterShown()
		{
			base.TriggerAfterShown();
			// StepIn reads _masterData, so LoadView must have run and stored it before the view is
			// shown.
			StepIn();
		}

		/// <summary>
		/// Triggers before closing the dialog & clean up
		/// </summary>
		public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
		{
			base.TriggerBeforeClosure(owner, e);
			providers.PrepareToClose();
			// Detaches the handler added in the constructor, so the welcome control no longer
			// calls into a closing view.
			_newConnectionWelcome.ChoiceMade -= new NewConnectionWelcome.ChoiceEventHandler(Welcome_ExecuteChoice);
		}

		/// <summary>
		/// Run all the code that loaded the signle provider
		/// </summary>
		/// <returns>SUCCESS / ERROR</returns>
		private NewConnection.result RunAutoModeByProvider()
		{
			// ENV and Args are set right before RunProvider so the provider control sees the
			// current environment and wizard data.
			providers.ENV = _env;
			providers.Args = _masterData;
			return (providers.RunProvider(_masterData.Provider));
		}

		private void AddDataSource(MasterWizardData masterData)
		{
			providers.AddDataSource(masterData, _env);
		}

		/// <summary>
		/// Set The dimensions of this object
		/// </summary>
		private void SetDimensions()
		{
		}

		private void ChooseConnectToRenneTia()
		{
			// On any result other than SUCCESS the view stays open and _masterData.Result is left
			// as it was.
			NewConnection.result result = providers.RunProvider("Abacus");
			if (result != NewConnection.result.SUCCESS)
				return;

			_masterData.Result = MasterWizardData.RESULT.SUCCESS;
			ParentFrame.Close();
		}

		private void ChooseConnectToLiveData()
		{
			_displayedControl = DisplayedControl.Providers;
		}

		private void ChooseNewRenneTia()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// After the manager is opened, the view closes through btnClose_Click, so the
				// dialog result is Cancel; the finally block restores the cursor even when an
				// exception propagates.
				Prism.Runtime.Base.Tools.AbacusTools.OpenElasiCubeManager(true);
				btnClose_Click(null, null);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void Welcome_ExecuteChoice(NewConnectionWelcome.Choice choice)
		{
			// The handler is removed while the choice is handled and added back afterwards, so a
			// ChoiceMade raised during handling does not run this method again.
			_newConnectionWelcome.ChoiceMade -= new NewConnectionWelcome.ChoiceEventHandler(Welcome_ExecuteChoice);

			switch (choice)
			{
				case NewConnectionWelcome.Choice.ConnectToRenneTia:
					ChooseConnectToRenneTia();
					break;
				case NewConnectionWelcome.Choice.ConnectToLiveData:
					ChooseConnectToLiveData();
					break;
				case NewConnectionWelcome.Choice.NewRenneTia:
					ChooseNewRenneTia();
					break;
			}

			_newConnectionWelcome.ChoiceMade += new NewConnectionWelcome.ChoiceEventHandler(Welcome_ExecuteChoice);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closing by this button always reports Cancel; success paths set their own result
			// before closing.
			_dialogResult.DialogResult = DialogResult.Cancel;
			ParentFrame.Close();
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			_displayedControl = DisplayedControl.Welcome;
		}

		private void StepIn()
		{
			// Each showing adds one step built from DIALOG_ID, RANK and the provider; the first
			// step creates the tracer, later ones are appended to it.
			_currentStep = new Step(DIALOG_ID, RANK, _masterData.Provider);
			if (_masterData.Tracer == null)
				_masterData.Tracer = new WizardTracer(_currentStep);
			else
				_masterData.Tracer.AddStep(_currentStep);
		}

		private void lblUpgradeAccount_MouseClick(object sender, MouseEventArgs e)
		{
			OnlineServices.GotoPurchasePrism();
		}

		#endregion Members

		#region Controls

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; 
		/// otherwise, false.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// components is null unless the designer created components, so the check avoids
			// disposing a missing container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Set by StepIn each time the view is shown.
		/// </summary>
		private Step _currentStep;

		private System.ComponentModel.IContainer components = null;
		private NewConnection providers;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblUpgradeAccount;
		private NewConnectionWelcome _newConnectionWelcome;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Default is the enum's first value and so the initial value of _displayedControlHelper;
		/// the setter treats it like Welcome.
		/// </summary>
		enum DisplayedControl
		{
			Default,
			Welcome,
			Providers,
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.lblUpgradeAccount = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this._newConnectionWelcome = new LanveRel.InformationSourceWizard.Views.NewConnection.NewConnectionWelcome();
			this.providers = new LanveRel.InformationSourceWizard.Views.NewConnection.NewConnection();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnClose.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnClose.Location = new System.Drawing.Point(504, 358);
			this.btnClose.Margin = new System.Windows.Forms.Padding(3, 3, 17, 3);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(87, 23);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnBack
			// 
			this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnBack.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnBack.Location = new System.Drawing.Point(411, 358);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(87, 23);
			this.btnBack.TabIndex = 6;
			this.btnBack.Text = "Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Visible = false;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// lblUpgradeAccount
			// 
			this.lblUpgradeAccount.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblUpgradeAccount.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblUpgradeAccount.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUpgradeAccount.ForeColor = System.Drawing.Color.DodgerBlue;
			this.lblUpgradeAccount.Location = new System.Drawing.Point(20, 363);
			this.lblUpgradeAccount.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
			this.lblUpgradeAccount.Name = "lblUpgradeAccount";
			this.lblUpgradeAccount.Size = new System.Drawing.Size(115, 13);
			this.lblUpgradeAccount.TabIndex = 5;
			this.lblUpgradeAccount.Text = "Upgrade Account *";
			this.lblUpgradeAccount.Visible = false;
			this.lblUpgradeAccount.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lblUpgradeAccount_MouseClick);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.btnBack, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.btnClose, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblUpgradeAccount, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 355F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(608, 403);
			this.tableLayoutPanel1.TabIndex = 7;
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel1.SetColumnSpan(this.panel1, 4);
			this.panel1.Controls.Add(this._newConnectionWelcome);
			this.panel1.Controls.Add(this.providers);
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(602, 349);
			this.panel1.TabIndex = 8;
			// 
			// _newConnectionWelcome
			// 
			this._newConnectionWelcome.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._newConnectionWelcome.BackColor = System.Drawing.Color.Transparent;
			this._newConnectionWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
			this._newConnectionWelcome.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._newConnectionWelcome.ForeColor = System.Drawing.Color.Black;
			this._newConnectionWelcome.Location = new System.Drawing.Point(0, 0);
			this._newConnectionWelcome.Name = "_newConnectionWelcome";
			this._newConnectionWelcome.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._newConnectionWelcome.Size = new System.Drawing.Size(602, 349);
			this._newConnectionWelcome.TabIndex = 0;
			// 
			// providers
			// 
			this.providers.Args = null;
			this.providers.BackColor = System.Drawing.Color.Transparent;
			this.providers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.providers.ENV = null;
			this.providers.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.providers.ForeColor = System.Drawing.Color.Black;
			this.providers.Location = new System.Drawing.Point(0, 0);
			this.providers.Name = "providers";
			this.providers.PopupBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.providers.Size = new System.Drawing.Size(602, 349);
			this.providers.TabIndex = 0;
			this.providers.Visible = false;
			// 
			// NewConnectionView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "NewConnectionView";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Size = new System.Drawing.Size(608, 403);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion //Controls
	}
}
