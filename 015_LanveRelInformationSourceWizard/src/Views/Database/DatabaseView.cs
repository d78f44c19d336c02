/*
 * Lets the user pick tables or views from a database connection and turns that choice into wizard
 * results stored in a shared MasterWizardData object. LoadView stores that object and sets layout
 * and captions from its provider and mode. TriggerAfterShown records a tracer step, copies
 * connection and Abacus settings into the embedded Database control, initializes it and swaps the
 * loading indicator for the table list. The OK handler reads and validates the selection, then
 * branches on provider and MODE: it builds metadata definitions and default dimensions, appends to
 * or replaces an existing data source, or opens the new-data-source view. Most branches close an
 * open connection, set the dialog result to OK and close the parent frame.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.NewDataSource;
using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.InformationSourceManager.Commands;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases;
using System.Collections.Generic;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Databases.Abacus;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources;
using Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using View = LanveRel.InformationSourceManager.Abacus.Model.View;
using System.Drawing;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Documents;


namespace LanveRel.InformationSourceWizard.Views.Database 
{
	/// <summary>
	/// Holds one Database selection control and the OK and Cancel buttons; results are written back
	/// into the MasterWizardData passed to LoadView rather than returned.
	/// </summary>
	public class DatabaseView : Prism.Runtime.AES.Views.FloatingView
	{
		/// <summary>
		/// Used as the step name in StepIn and as the middle of error-report context strings,
		/// giving for example "Wizard.Database Properties.ExecuteAppendCommand".
		/// </summary>
		public const string DIALOG_ID = "Database Properties";
		public const int RANK = 2;

		#region Private Properties

		/// <summary>
		/// Set only by LoadView when it gets exactly one argument; most later methods dereference
		/// it without a null check, so LoadView must run first.
		/// </summary>
		private MasterWizardData args;

		/// <summary>
		/// Replaced on each StepIn call, which happens when the view is shown and again when the
		/// new-data-source modal is canceled.
		/// </summary>
		private LanveRel.InformationSourceManager.Tools.Step _currentStep;
		/// <summary>
		/// One-shot flag: TriggerBeforeClosure cancels a single closing while it is true and then
		/// resets it to false.
		/// </summary>
		private bool  _abortClosure = false;

		private System.ComponentModel.IContainer components = null;
		private Database database1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private LoadingPleaseWait loadingPleaseWait1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		#endregion

		#region Properties
		/// <summary>
		/// Reads and writes args.MDD, so assigning it in btnOK_Click stores the built definition in
		/// the shared wizard data that the later schema comparison reads.
		/// </summary>
		private Prism.Libraries.QuestionComposition.Metadata.MetaDataDefinition mdd
		{
			get
			{
				return args.MDD;
			}
			set
			{
				args.MDD = value;
			}
		}
		
		/// <summary>
		/// Forwards to args.DataBase; TriggerAfterShown casts it to IAnalyticDatabase, which throws
		/// InvalidCastException if the connection object does not implement that interface.
		/// </summary>
		private Prism.Libraries.QuestionComposition.Databases.IDatabase db
		{
			get
			{
				return args.DataBase;
			}
			set
			{
				args.DataBase = value;
			}
		} 
		
		/// <summary>
		/// Recomputed from the control on every read, so each access reflects the current check
		/// state.
		/// </summary>
		private Tables _checkedTables 
		{
			get { return database1.GetCheckedTables(); }
		}


        public CloudManager CloudManager 
		{ 
			get { return database1.CloudManager; }
			set { database1.CloudManager = value; }
		}

		public string SelectedCloudID
		{
			get { return database1.SelectedCloudID; }
		}

        public View SelectedCloudView
		{
			get { return database1.SelectedCloudView; }
		}

        /// <summary>
        /// Forwarded to the control; TriggerAfterShown copies the value from args into it for every
        /// provider.
        /// </summary>
        public string AbacusDatabaseName 
		{ 
			get { return database1.AbacusDatabaseName; }
			set { database1.AbacusDatabaseName = value; }
		}

        public string AbacusDatabaseAlias 
		{ 
			get { return database1.AbacusDatabaseAlias; }
			set { database1.AbacusDatabaseAlias = value; }
		}

		#endregion

		#region View
		/// <summary>
		/// Accepts exactly one argument; any other count resets the cursor and throws
		/// ArgumentException. On success the wait cursor stays set until TriggerAfterShown resets
		/// it at its end.
		/// </summary>
		public override bool LoadView(params object[] arguments)
		{
			Cursor = Cursors.WaitCursor;
			switch(arguments.Length)
			{
				case 1:
					// The explicit cast throws InvalidCastException if the single argument is not
					// a MasterWizardData.
					this.args = (MasterWizardData)arguments[0];
					
					System.Console.WriteLine("INITIAL HEIGHT: {0}", Size.Height);
					System.Console.WriteLine("INITIAL BUTTON BOTTOM: {0}", btnOK.Bottom);
                    
                    // Both calls read args, so they must follow the assignment above;
                    // DefineDimensions changes the control layout before the captions are set.
                    DefineDimensions();
					DefineTitleAndSubtitle();

					return true;    
                                        
				default:
					Cursor = Cursors.Default;
					throw new ArgumentException("No Database arg recieved");
			}
		}

		public override void TriggerAfterShown()
		{
			base.TriggerAfterShown();

			Cursor = Cursors.WaitCursor;

			// Records the step before the control connects, so a failure during Init happens with
			// this view already in the tracer.
			StepIn();
			
			// just to get it done, we put the info in the same place

			if (this.args.Provider.ToLower() == "Abacus".ToLower())
			{
                // Case-insensitive provider test, so "ABACUS" also matches; only that provider
                // gets server, credentials and cloud pushed into the control.
                database1.Server = args.AbacusServerLocation;
				database1.User = args.UserName;
				database1.Password = args.Password;
				database1.Cloud = args.Cloud;
			}
			
			AbacusDatabaseName = args.AbacusDatabaseName;
			AbacusDatabaseAlias = args.AbacusDatabaseAlias;

			// Flag example: MODE AbacusChangeTable yields false, true, false for the three boolean
			// arguments; ABACUS_ADD_TABLE with AllowRelationshipsDefinitions true yields true,
			// false, true.
			database1.Init(
				(Prism.Libraries.QuestionComposition.Databases.IAnalyticDatabase)db, 
				_env,
                args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE,
				args.MODE == MasterWizardData.MODES.AbacusChangeTable || args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE,
				args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE && args.AllowRelationshipsDefinitions,
				args.OdbcOledbTableToSqlMapper);

            // The control starts hidden, so the loading panel stays visible for the whole Init
            // call and is hidden only after it returns.
            loadingPleaseWait1.Visible = false;
            database1.Visible = true;

			// Runs after the control becomes visible so GetVisibleHeight measures the populated
			// content.
			UpdateViewDimensions();			

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Calls the base first; only then may the abort flag cancel this one closing.
		/// </summary>
		public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			base.TriggerBeforeClosure (owner, e);

			if (_abortClosure) 
			{
				_abortClosure = false;
				e.Cancel = true;
			}

			Cursor = Cursors.Default;
		}

		#endregion
		
		//Designer Constructor
		public DatabaseView()
		{
			InitializeComponent();
		}
		
		//Constructor of a Mini Wizard
		//JUST THE LOADER, NOT THE VIEW
		public DatabaseView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.PlainStyle;
			InitializeComponent();

			base.Title = "Add Tables/Views";
			MinSize = MaxSize = this.Size;
			ViewDefaultSize = this.Size;
			
			base.OKButton = btnOK;
			base.CancelButton = btnCancel;
		}
		
		/// <summary>
		/// Any exception from creating or running the command is reported through ErrorReporting
		/// and swallowed, so btnOK_Click still sets OK and closes the frame afterwards. The as-cast
		/// yields null if "DSD.Append" maps to another command type.
		/// </summary>
		private void Append(DataSourceDocument dsd, Prism.Libraries.QuestionComposition.Databases.IDatabase db, Prism.Libraries.QuestionComposition.Databases.ITableSchema schema, string description)
		{
			try
			{
				AppendToDatasourceCommand command = dsd.CreateCommand("DSD.Append") as AppendToDatasourceCommand;
				command.Env = GetEnvironment();
				command.Execute(db, schema, description);
			}
			catch (Exception ex)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Wizard." + DIALOG_ID + ".ExecuteAppendCommand"));
			}
		}

		/// <summary>
		/// When undo is given, Finish is hooked to both the canceled and finished events before
		/// Execute, so it runs on either outcome; a null undo runs the command without hooks.
		/// </summary>
		private void Replace(DataSourceDocument dsd, Prism.Libraries.QuestionComposition.Databases.IDatabase db, Prism.Libraries.QuestionComposition.Databases.ITableSchema schema, string description, DimensionsMapperWizardHandler undo)
		{
			try
			{
				ReplaceDatasourceCommand command = dsd.CreateCommand("DSD.Replace") as ReplaceDatasourceCommand;
				command.Env = GetEnvironment();
				
				if(undo!=null)
				{
					command.ExecutionCanceled += undo.Finish;
					command.OnExecutionFinished += undo.Finish;	
				}
				command.Execute(db, schema, description);
			}
			catch (Exception ex)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Wizard." + DIALOG_ID + ".ExecuteReplaceCommand"));
			}
		}

		#region Dynamic View Height
		/// <summary>
		/// Sets the control height to its visible height truncated to int, then sizes the window to
		/// the OK button's bottom plus 50 pixels with width unchanged; a button bottom of 600 gives
		/// a 650-pixel-tall window.
		/// </summary>
		private void UpdateViewDimensions()
		{
			double heightDatabase =  database1.GetVisibleHeight();
            
			database1.Height = (int) heightDatabase;	
            
			//add in bottom padding
			UpdateWindowSize(new System.Drawing.Size(this.Size.Width, btnOK.Bottom + 50) );
		}

		/// <summary>
		/// Passes true for all three HideContent flags whatever the argument is.
		/// </summary>
		private void DefineDimensionsForUpperPartOnly(bool isShowRelations)
		{		
			database1.HideContent(
				true,
				true,
				true);			
		}

		/// <summary>
		/// ODBC and OLEDB both turn on the table query control, which is why their read errors
		/// mention the defined query.
		/// </summary>
		private void DefineDimensionsForODBC()
		{
			database1.ShowTableQueryControl(true);		
		}

		private void DefineDimensionsForOleDB()
		{
			database1.ShowTableQueryControl(true);		
		}

		#endregion	

		/// <summary>
		/// Compares args.Provider case-insensitively against seven provider names; "abacus" or
		/// "MSOLAP9" give false, while ODBC or Access providers give true.
		/// </summary>
		private bool IsPreviewAllowed(string providerName)
		{
			return args.Provider.ToLower() != "MSOlap8".ToLower() 
					&& args.Provider.ToLower() != "MSOlap9".ToLower()
					&& args.Provider.ToLower() != "AmazonS3".ToLower()
					&& args.Provider.ToLower() != "AmazonCloudFront".ToLower()
					&& args.Provider.ToLower() != "Abacus".ToLower()
					&& args.Provider.ToLower() != "GoogleAdwords".ToLower()
					&& args.Provider.ToLower() != "GoogleAnalytics".ToLower(); ;
		}

		private bool IsPreviewForbidden(string providerName)
		{
			return !IsPreviewAllowed(providerName);
		}

		/// <summary>
		/// The three checks are independent, not exclusive; ODBC is not in the forbidden list, so
		/// it only gets the query control.
		/// </summary>
		private void DefineDimensions()
		{
			if (IsPreviewForbidden(args.Provider))
			{
				DefineDimensionsForUpperPartOnly(args.AllowRelationshipsDefinitions);
			}
			
			if (IsODBC())
			{
				DefineDimensionsForODBC();
			}

			if (IsOleDB())
			{
				DefineDimensionsForOleDB();
			}
		}

		/// <summary>
		/// ODBC and Hive get their own captions and return early; every other provider builds
		/// captions from a local database name and the wizard mode.
		/// </summary>
		private void DefineTitleAndSubtitle()
		{
			if (IsODBC())
			{
				if (this.args.MODE == MasterWizardData.MODES.AbacusChangeTable || this.args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
				{
					base.Title = "Change table with Tables/Views from the ODBC provider";
					base.SubTitle = "Select a table by clicking on one of the available tables";
					btnOK.Text = "Change";
				}
				else
				{
					base.Title = "Add table from " + this.args.Provider + " Tables";
					base.SubTitle = "Select tables by checking one or more available tables";
					btnOK.Text = "Add";
				}

				return;
			}

			if (IsHydra())
			{
				if (this.args.MODE == MasterWizardData.MODES.AbacusChangeTable || this.args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
				{
					base.Title = "Change table with Tables/Views from the Hive provider";
					base.SubTitle = "Select a table by clicking on one of the available tables";
					btnOK.Text = "Change";
				}
				else
				{
					base.Title = "Add table from " + this.args.Provider + " Tables";
					base.SubTitle = "Select tables by checking one or more available tables";
					btnOK.Text = "Add";
				}

				return;
			}

			// Abacus uses the alias, others the connection's DatabaseName, so for non-Abacus
			// providers args.DataBase must be non-null here.
			String localDB = args.Provider.ToLower() == "Abacus".ToLower() ? args.AbacusDatabaseAlias : args.DataBase.DatabaseName;

			if (localDB != null)
			{
				// Reduces an Access path to its file name, so "data\sales.accdb" becomes
				// "sales.accdb"; the suffix test has no dot, so any name ending in "mdb" also
				// matches.
				if (localDB.ToLower().EndsWith("mdb") || localDB.ToLower().EndsWith("accdb"))
				{
					//  Get only the file name
					//
					FileInfo fi = new FileInfo(localDB);
					localDB = fi.Name;
				}
			}

			// First matching mode wins; a null localDB concatenates as empty, giving for example
			// "Append  Tables/Views".
			if (this.args.MODE == MasterWizardData.MODES.APPEND || this.args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
			{
				base.Title = "Append " + localDB + " Tables/Views";
				btnOK.Text = "Append";
			}
			else if (this.args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
			{
				base.Title = "Replace with " + localDB + " Tables/Views";
				btnOK.Text = "Replace";
			}
			else if (this.args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE)
			{
				base.Title = "Add table from " + localDB + " Tables/Views";
				base.SubTitle = "Select tables and views by checking one or more available tables/views";
				btnOK.Text = "Add";
			}
			else if (this.args.MODE == MasterWizardData.MODES.AbacusChangeTable || this.args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
			{
				base.Title = "Change table with Tables/Views from " + localDB;
				base.SubTitle = "Select table or view by clicking on one of the available tables/views";
				btnOK.Text = "Change";
			}
			else if(this.args.Provider.ToLower() == "Abacus".ToLower())
			{
				base.Title = localDB + " Views";
				base.SubTitle = "Select view by clicking on one of the available views";
			}
			else
			{
				base.Title = localDB + " Tables/Views";
			}

			// added for Google Sheets - extends

			if (this.args.MODE != MasterWizardData.MODES.ABACUS_ADD_TABLE && this.args.Provider.ToLower() != "Abacus".ToLower())
			{
				base.SubTitle = "Select table or view by clicking on one of the available tables/views";
			}
		}

		/// <summary>
		/// Walks the selection through validation and then one of four exits: Abacus view choice,
		/// add-tables, change-table, append or replace, or the new-data-source modal; errors show a
		/// message and leave the view open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{			
			Cursor = Cursors.WaitCursor;
			// Closes the reader before reading the selection; the canceled new-data-source path
			// reopens it for Access2007 and Google Spreadsheets.
			database1.CloseReader();
		
			string chosenTable = database1.ChosenTable;

			// get selected tables into MultipleTables property in args. For ODBC or Hive and Abacus Add Tables only
			try
			{
				// A table whose schema could not be read throws into the catch below, which also
				// catches exceptions raised while collecting the checked tables.
				args.MultipleTables = _checkedTables;
				for (int i = 0; i < args.MultipleTables.Count; i++)
				{
					if (args.MultipleTables[i].TableSchema == null)
					{
						throw new System.IO.InvalidDataException(string.Format("Failed to read table {0} from the database.", args.MultipleTables[i].TableName));
					}
				}
			}
			catch (Exception)
			{
				Cursor = Cursors.Default;
				// Query-based providers get a message pointing at the query, all others a generic
				// one; the view stays open either way.
				if (IsODBC() || IsOleDB() || IsHydra())
				{
				    _env.FrameManager.ShowErrorMessageBox(
						"Error reading tables. Check that the defined query is valid.",
						"Error",
						MessageBoxButtons.OK);
				}
				else
				{
					_env.FrameManager.ShowErrorMessageBox(
						"Error reading tables",
						"Error",
						MessageBoxButtons.OK);
				}
				return;	
			}

			// if configured, automatically create relationships between the selected tables, based on names
			//
			if (database1.AutomaticallyCreateNamedRelationships && args.MultipleTables != null)
			{
				// Runs before the empty-selection check and links the selected schemas by name
				// prefix.
				List<ITableSchema> listOfSchemas = new List<ITableSchema>();
				for (int j = 0; j < args.MultipleTables.Count; j++)
				{
					listOfSchemas.Add(args.MultipleTables[j].TableSchema);
				}
				TableSchemaRelationshipsHandler.ApplyRelations(listOfSchemas, TableSchemaRelationshipsHandler.MatchTypes._e_using_prefix);
			}

			// if no table was selected, ask the user to select one
			if ((!args.IsAbacusAddTables && chosenTable == null) || (args.IsAbacusAddTables && args.MultipleTables.IsEmpty))
			{
				Cursor = Cursors.Default;
				_env.FrameManager.ShowMessageBox("Please select a table", "Notice", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Abacus outside add-table mode only stores the chosen cloud view and closes; no
			// metadata is built here.
			if(args.Provider.ToLower() == "Abacus".ToLower() && args.MODE!=MasterWizardData.MODES.ABACUS_ADD_TABLE)
			{
				args.CloudView = SelectedCloudView;
				_dialogResult.DialogResult = DialogResult.OK;
				Cursor = Cursors.Default;
				ParentFrame.Close();
				return;
			}

			if (args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE) // we are using the args.MultipleTables instance, one for each selected table
			{
				// With a cloud set, the tables are passed on as selected without building
				// metadata.
				if (args.Cloud == null) // In cloud flow, we don't need to create the MDD dimensions and measures
				{
					//Cloud flow must not add a document now. We will create a CloudInformationSourceDocument when
					//we call the datasource building process (CloudBuildWizardView) and not here.

					for (int i = 0; i < args.MultipleTables.Count; i++)
					{
						Table t = args.MultipleTables[i];
						string tableID = t.TableName;
						string provider = String.Empty;

						// Provider label resolution: connection type first, then the schema's
						// database name if not blank, else args.Provider; an OdbcDatabase gives
						// "ODBC" whatever the schema says.
						if (args.DataBase is Prism.Libraries.QuestionComposition.Databases.Odbc.OdbcDatabase)
						{
							provider = "ODBC";
						}
						else if (args.DataBase is Prism.Libraries.QuestionComposition.Databases.Oledb.OledbDatabase)
						{
							provider = "OleDb";
						}
						else if (args.DataBase is Prism.Libraries.QuestionComposition.Databases.Hydra.HydraDatabase)
						{
							provider = "Hive";
						}
						else if (!string.IsNullOrWhiteSpace(t.TableSchema.DatabaseName))
						{
							provider = t.TableSchema.DatabaseName;
						}
						else
						{
							provider = args.Provider;
						}

						// The table name serves as both name and identifier of the new definition.
						t.MDD = new MetaDataDefinition(tableID, tableID, args.Provider, provider, t.TableSchema.TableName, t.TableSchema);

						DimensionsWizardHandler dimensionsWizardHandler = new DimensionsWizardHandler();
						dimensionsWizardHandler.CreateDefaultDimensions(t.MDD, null);
					}
				}

				// Closes the connection before the frame closes; the same guard repeats on each
				// exit that closes the frame except the Abacus view one.
				if ((args != null) && (args.DataBase != null) && args.DataBase.IsConnected)
				{
					args.DataBase.CloseConnection();
				}

				_dialogResult.DialogResult = DialogResult.OK;
				Cursor = Cursors.Default;
				ParentFrame.Close();
				return;
			}

			try
			{
				ITableSchema schema = database1.CurrentTableSchema;
				
				if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
				{
					// because Access file always return the type of the field as String
					// we need to pass the original DataTypes to the new table
					// so when comparing the schemas, we will know if the field really has a different DataType
					CompareSchemasHandler.PassFieldDataTypes(args.DSD.Definition.TableSchema, schema);
				}

				// build mdd
				//
				string mddName = (args.DSD != null)? args.DSD.DataSource.MetadataDefinition.Name : chosenTable;
				string provider = string.Empty;
				if (args.DataBase is Prism.Libraries.QuestionComposition.Databases.Odbc.OdbcDatabase)
				{
					provider = "ODBC";
				}
				else if (args.DataBase is Prism.Libraries.QuestionComposition.Databases.Oledb.OledbDatabase)
				{
					provider = "OleDb";
				}
				else if (args.DataBase is Prism.Libraries.QuestionComposition.Databases.Hydra.HydraDatabase)
				{
					provider = "Hive";
				}
				else
				{
					// Unlike the add-table loop, this fallback uses schema.DatabaseName without
					// checking it for blank.
					provider = schema.DatabaseName;
				}

				// Assigning through the mdd property stores the definition in args.MDD, which the
				// append/replace comparison reads.
				mdd = new MetaDataDefinition(mddName, schema.TableName, args.Provider, provider, schema.TableName, schema);

				// special hack for google sheets
				//
				if (args.Provider.ToLower() == "Google Spreadsheets".ToLower())
				{
					mdd.Culture = args.DataBase.Culture;
				}
				
				// build dimensionsAndMeasures
				//
				DimensionsWizardHandler dimensionsWizardHandler = new DimensionsWizardHandler();
				// OLAP providers build dimensions and measures from the live connection; all
				// others get default dimensions only.
				if (args.Provider.ToLower() == "MSOlap8".ToLower() ||
					args.Provider.ToLower() == "MSOlap9".ToLower())
				{
					dimensionsWizardHandler.OLAP_CreateDimensionsAndMeasures(mdd, db);
				}
				else
				{
					dimensionsWizardHandler.CreateDefaultDimensions(mdd, null);
				}
			}
			catch (Exception ex)
			{
				// Any failure while building the schema or metadata is reported, a message is
				// shown and the view stays open.
				ErrorReporting.ReportException(
					new PrismExceptionWrap(ex, true, "Wizard." + DIALOG_ID + ".GetTableSchema"));

				Cursor = Cursors.Default;

				_env.FrameManager.ShowMessageBox("Error saving data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Change modes need only the new metadata, so they close once it is built.
			if (args.MODE == MasterWizardData.MODES.AbacusChangeTable || args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
			{
				if ((args != null) && (args.DataBase != null) && args.DataBase.IsConnected)
				{
					args.DataBase.CloseConnection();
				}

				_dialogResult.DialogResult = DialogResult.OK;
				Cursor = Cursors.Default;
				ParentFrame.Close();
				return;
			}

			// if this is not a NEW datasource

			if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
			{	
				// compare fields and build a mapper
				//
				args.FieldDifferences = args.DSD.Definition.TableSchema.Compare(args.MDD.TableSchema, TableSchemaDifferencesHandler.MatchTypes._e_no_match);
				
				// Captures the old definition and schema before the differences view can replace
				// args.DSD.Definition; NewMDD and NewSchema are read only after that view returns
				// OK.
				DimensionsMapperWizardHandler undo = new DimensionsMapperWizardHandler();
				undo.Environment = this._env;
				undo.DSD = args.DSD;
				undo.OldMDD = args.DSD.Definition;
				undo.OldSchema = (Prism.Libraries.QuestionComposition.Databases.TableSchema)args.DSD.Definition.TableSchema;
			

				//		ask the user for trouble if required by showing the 
				//		view that handles fieldDifferences
				if (!args.FieldDifferences.HasIdenticalFields)
				{
					// Append is refused on any field difference; replace can go on through the
					// mapping view.
					if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
					{
						// appends can only be done if the fields are the same! :-)
						_env.FrameManager.ShowErrorMessageBox(
							"Field differences were found, data cannot be appended",
							"Fail",
							MessageBoxButtons.OK);	

						Cursor = Cursors.Default;

						return;
					}

					PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(ManageFieldDifferencesView), new object[] { args });

					if (res.DialogResult != DialogResult.OK)
					{
						// user canceled the mapping showing how the two schemas differ
						Cursor = Cursors.Default;
						
						return;
					}

					undo.NewMDD = args.DSD.Definition;
					undo.NewSchema = (Prism.Libraries.QuestionComposition.Databases.TableSchema)args.DSD.Definition.TableSchema;

					undo.Mapper = args.Mapper;
				}

				// Only replace may repoint the data source at a new file; the credentials flag is
				// true when both user name and password are empty.
				if ((args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE) && ConnectionWizardHandler.ConnectionUpdateNeeded(args.FileName, args.DSD))
				{
					undo.OldFileName = args.DSD.Parent.Database;
					undo.NewFileName = args.FileName;

					ConnectionWizardHandler.UpdateConnection(args.DSD.Parent, this._env, args.Provider, args.FileName, args.FileName, 
						args.DSD.Parent.Title, args.UserName, args.Password, (String.IsNullOrEmpty(args.UserName) && String.IsNullOrEmpty(args.Password)), null, args.DataBase.ConnectionProperties);					
				}

				if ((args != null) && (args.DataBase != null) && args.DataBase.IsConnected)
				{
					args.DataBase.CloseConnection();
				}

				if (args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
				{
					// Replace gets the undo handler so its Finish runs when the command ends or is
					// canceled; append runs without one.
					Replace(args.DSD, db, args.MDD.TableSchema, args.Description, undo);
				}
				else
				{
					Append(args.DSD, db, args.MDD.TableSchema, args.Description);
				}

				Cursor = Cursors.Default;
				_dialogResult.DialogResult = DialogResult.OK;

				ParentFrame.Close();
				return;
			}

			Cursor = Cursors.Default;

			// opened to add / choose options for new connection

			PrismDialogResultArgs r = _env.FrameManager.ShowFloatingModal(typeof(NewDataSourceView), ParentForm, new object[] { args });

			if (r.DialogResult != DialogResult.OK)
			{
				// A canceled modal keeps this view open and records a fresh step for the return.
				StepIn();

				// the dataReader saved in the database view gets closed once we leave
				// the view, and we need it in order to repopulate
				if (args.Provider.ToLower() == "Access2007".ToLower() || args.Provider.ToLower() == "Google Spreadsheets".ToLower())
				{
					database1.ReOpenReader();
				}
				
				return;
			}

			if ((args != null) && (args.DataBase != null) && args.DataBase.IsConnected)
			{
				args.DataBase.CloseConnection();
			}

			_dialogResult.DialogResult = DialogResult.OK;
			Cursor = Cursors.Default;
			this.ParentFrame.Close();		
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{			

			// Closes an open connection before reporting Cancel; unlike the other handlers this
			// one checks args for null.
			if ((args != null) && (args.DataBase != null) && args.DataBase.IsConnected)
			{
				args.DataBase.CloseConnection();
			}

			_dialogResult.DialogResult = DialogResult.Cancel;
			
			this.ParentFrame.Close();		
		}

		private bool IsODBC()
		{
			// Ordinal case-insensitive match; a null Provider throws here, while IsHydra below
			// returns false for null because it calls Equals on the constant.
			return this.args.Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase);
		}

		private bool IsHydra()
		{
			return "Hive".Equals(this.args.Provider, StringComparison.OrdinalIgnoreCase);
		}

		private bool IsOleDB()
		{
			return this.args.Provider.Equals("OLEDB", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns true when the fields match; otherwise shows an error box and returns false.
		/// </summary>
		private bool IdenticalSchems(ITableSchema originalSchema, ITableSchema newSchema)
		{
			TableSchemaDifferences differences = originalSchema.Compare(	newSchema,
																TableSchemaDifferencesHandler.MatchTypes._e_no_match);
			if (differences.HasIdenticalFields)
				return true;

			this._env.FrameManager.ShowErrorMessageBox(
				"Cannot complete operation:\nSelected table does not have same fields as the original.",
				"Different Fields",
				MessageBoxButtons.OK);

			return false;
		}

		private void StepIn()
		{
			// The first step creates the tracer; later steps, including one re-entered after a
			// canceled modal, are appended to the existing tracer.
			this._currentStep = new Step(DIALOG_ID, RANK, args.Provider);

			// The tracer is initialized in the new data source wizard,
			//      should not be initialized here ever again
			if (args.Tracer == null)
				args.Tracer = new WizardTracer(_currentStep); //in the wizardtracer implementation we add the step to the ienumerable container
			else
				args.Tracer.AddStep(_currentStep);
		}

		/// <summary>
		/// Disposes the component container only when disposing, then defers to the base.
		/// </summary>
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
		/// Lays out a four-by-four table: the Database control spans three columns in row 0, the
		/// loading panel sits in row 1, and OK and Cancel sit in row 2, columns 1 and 2, pushed
		/// right by the 50-percent first column.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.loadingPleaseWait1 = new LoadingPleaseWait();
			this.database1 = new Database();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(486, 769);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 12, 29, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseMnemonic = false;
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(405, 769);
			this.btnOK.Margin = new System.Windows.Forms.Padding(3, 12, 3, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseMnemonic = false;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.loadingPleaseWait1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.database1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 2);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(610, 642);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// loadingPleaseWait1
			// 
			this.loadingPleaseWait1.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.loadingPleaseWait1.BackColor = System.Drawing.Color.Transparent;
			this.loadingPleaseWait1.Location = new System.Drawing.Point(61, 579);
			this.loadingPleaseWait1.Name = "loadingPleaseWait1";
			this.loadingPleaseWait1.Size = new System.Drawing.Size(279, 175);
			this.loadingPleaseWait1.SubTitle = "<font color=\"#FFC20E\">Please Wait</font>";
			this.loadingPleaseWait1.TabIndex = 0;
			this.loadingPleaseWait1.Title = "<font color=\"#FFC20E\">Loading . . .</font>";
			// 
			// database1
			// 
			this.database1.AbacusDatabaseAlias = null;
			this.database1.AbacusDatabaseName = null;
			this.database1.AllowNamedRelationshipsDefinition = false;
			this.database1.AllowRelationshipsDefinitions = false;
			this.database1.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.database1.AutomaticallyCreateNamedRelationships = false;
			this.database1.AutomaticallyCreateRelationships = true;
			this.database1.BackColor = System.Drawing.Color.White;
			this.database1.ChosenQuery = null;
			this.database1.ChosenSchema = null;
			this.database1.ChosenTable = null;
			this.database1.Cloud = null;
			this.database1.CloudManager = null;
			this.tableLayoutPanel1.SetColumnSpan(this.database1, 3);
			this.database1.Cursor = System.Windows.Forms.Cursors.Default;
			this.database1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.database1.Location = new System.Drawing.Point(12, 16);
			this.database1.Margin = new System.Windows.Forms.Padding(12, 16, 12, 0);
			this.database1.Name = "database1";
			this.database1.Password = null;
			this.database1.Server = null;
			this.database1.Size = new System.Drawing.Size(566, 560);
			this.database1.TabIndex = 0;
			this.database1.User = null;
			this.database1.Visible = false;
			// 
			// DatabaseView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "DatabaseView";
			this.Size = new System.Drawing.Size(597, 638);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
