#region Using Directives

using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;

using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.InformationSourceWizard.Views.NewDataSource;
using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;

using Prism.Runtime;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;

using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;

#endregion

namespace LanveRel.InformationSourceWizard.Views.Excel
{
	/// <summary>
	/// FloatingView containing controls necessary for reading, previewing, and analyzing a SpreadSheet ( Excel Sheet ).
	/// </summary>
	public class SpreadSheetFileView : FloatingView
	{

		#region Configuration

		/// <value>Dialog ID used on debug</value>
		public const string DIALOG_ID = "Excel Properties";
		public const int RANK = 2;

		#endregion


		#region Fields


		private Button btnOK;
		private Button btnCancel;
		private LoadingPleaseWait loadingPleaseWait1;

		/// <value>Container disposal</value>
		private IContainer components;

		/// <value>WizardTracer step</value>
		private Step _currentStep;
		/// <value>Controls event handling on analysis problems</value>
		private bool _abortClosure;

		/// <value>Data composition storage</value>
		private MasterWizardData args;

		private TableLayoutPanel tableLayoutPanel1;
		private SpreadSheetFile spreadSheet;
		#endregion

		# region Constructor

		/// <summary>
		/// Empty constructor for WinForms initialization.
		/// </summary>
		public SpreadSheetFileView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor subscribing to events and loading data.
		/// </summary>
		public SpreadSheetFileView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			//Instruct the view to show as floating modal.
			FloatingFrameType = FloatingFrameType.Modal;

			InitializeComponent();
			//The dialog is not resizable.
			MinSize = MaxSize = this.Size;
			ViewDefaultSize = this.Size;
			CancelButton = btnCancel;

			spreadSheet.ENV = env;
		}

		#endregion


		# region Helpers

		MetaDataDefinition mdd { get { return args.MDD; } set { args.MDD = value; } }
		IDatabase db { get { return args.DataBase; } set { args.DataBase = value; } }
		public bool FirstRowAsFieldNames { get { return spreadSheet.FieldsInFirstRowFromDialog; } }
		public CultureInfo Culture { get { return spreadSheet.Culture; } }
		public bool IsStaticRangeValid { get { return spreadSheet.IsStaticRangeValid; } }
		public bool InStaticRangeMode { get { return spreadSheet.InStaticRangeMode; } }
		public IDbReader DBReader { get { return spreadSheet.dbr; } set { spreadSheet.dbr = value; } }
		public int IgnoreFirstRows { get { return (spreadSheet.IgnoreFirstRows); } }
		public int IgnoreLastRows { get { return (spreadSheet.IgnoreLastRows); } }
		public string ExcludeIfBegins { get { return (spreadSheet.ExcludeIfBegins); } }
		public string ExcludeIfContains { get { return (spreadSheet.ExcludeIfContains); } }


		/// <summary>
		/// Extract from parameters all necessary objects.
		/// Set ToolBar captions accordingly.
		/// </summary>
		/// <param name="arguments">Arguments received from calling dialog</param>
		/// <returns>LoadView return value</returns>
		public override bool LoadView(params object[] arguments)
		{
			Cursor = Cursors.WaitCursor;
			object tempArg;
			int len = arguments.Length;

			// Exactly one argument, the shared wizard data, is accepted; any other count throws.
			if (len == 1)
			{
				// Args
				tempArg = arguments[0];
				args = tempArg as MasterWizardData;
				SetTitleBarProperties(args);
			}
			else
			{
				Cursor = Cursors.Default;
				throw new ArgumentException("No SpreadSheet arg recieved");
			}

			Cursor = Cursors.Default;

			return base.LoadView(args);
		}

		/// <summary>
		/// Initializing the file reader to preview and read chosen file.
		/// The dialog is closed if the file reader cannot be initialized.
		/// </summary>
		public override void TriggerAfterShown()
		{
			base.TriggerAfterShown();

			Cursor = Cursors.WaitCursor;

			StepIn();

			// initialize file reader
			SpreadSheetFile.result res = (SpreadSheetFile.result)spreadSheet.Init(db as IAnalyticDatabase);

			// A failed reader start cancels the whole wizard instead of leaving an empty preview
			// open.
			if (res == SpreadSheetFile.result.FAIL)
			{
				// error occured get out of the wizard
				_dialogResult.DialogResult = DialogResult.Cancel;
				Cursor = Cursors.Default;
				ParentFrame.Close();
			}

			// The preview only replaces the loading panel after initialization finishes.
			loadingPleaseWait1.Visible = false;
			spreadSheet.Visible = true;

			Cursor = Cursors.Default;
		}

		public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
		{
			base.TriggerBeforeClosure(owner, e);

			// The flag vetoes just one close request and is reset, so the next attempt to close
			// goes through.
			if (_abortClosure)
			{
				_abortClosure = false;
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Customize the ToolBar Caption, Sub-caption and Button text.
		/// </summary>
		/// <param name="args">Text will be customized acoording to MODE of data received from dialog</param>
		void SetTitleBarProperties(MasterWizardData args)
		{
			FileInfo fi;

			if (args.MDD != null)
				fi = new FileInfo(args.MDD.PhysicalName);
			else
				fi = new FileInfo(args.FileName);

			if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND )
			{
				Title = "Append SpreadSheet File";
				SubTitle = "Data Properties - " + fi.Name;
				btnOK.Text = "Append";
			}
			else if (args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
			{
				Title = "Replace with SpreadSheet File";
				SubTitle = "Data Properties - " + fi.Name;
				btnOK.Text = "Replace";
			}
			else if (args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE)
			{
				Title = "Added Table - Data Properties";
				SubTitle = fi.Name;
				btnOK.Text = "Add";
			}
			else if (args.MODE == MasterWizardData.MODES.AbacusChangeTable ||
				args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
			{
				Title = "Changed Table - Data Properties";
				SubTitle = fi.Name;
				btnOK.Text = "Change";
			}
			else
			{
				Title = "SpreadSheet File - Data Properties";
				SubTitle = fi.Name;
			}
		}

		void PrepareToShutDown(string waitMessage)
		{
		}
		/// <summary>
		/// Customize the MetaData Definition with User's Choices.
		/// </summary>
		/// <returns>Success or Fail</returns>
		SpreadSheetFile.result UpdateMDD()
		{
			try
			{
				string origTblName = spreadSheet.TableName;
				// When no existing data source document is supplied, the new definition is named
				// after the sheet's table; otherwise it keeps the existing data source's name so
				// appended or replaced data stays under the same source.
				string dataSourceName = args.DSD == null ? origTblName : args.DSD.DataSource.MetadataDefinition.Name;
				// A new definition is built on each OK press, so settings from an earlier attempt
				// never linger; the original database is carried over from the previous
				// definition, which must therefore already be set.
				mdd = new MetaDataDefinition(dataSourceName, origTblName, this.args.Provider, mdd.OriginalDatabase, origTblName, null);
				mdd.FirstRowAsFieldsName = this.FirstRowAsFieldNames;
				mdd.IgnoreFirstRows = this.IgnoreFirstRows;
				mdd.IgnoreLastRows = this.IgnoreLastRows;
				mdd.IgnoreRowsStartsWith = ExcludeIfBegins;
				mdd.IgnoreRowsContains = ExcludeIfContains;

				mdd.Culture = Culture;
				// The culture is pushed to the definition, the database and the reader's schema
				// alike, so values parse the same way whichever of them reads the data next.
				db.Culture = Culture;

				if (DBReader.TableSchema != null)
					DBReader.TableSchema.Culture = Culture;

				// The reader's schema is preferred because it already reflects the preview
				// settings; the database schema is only a fallback when the reader has none.
				mdd.TableSchema = DBReader.TableSchema != null ? DBReader.TableSchema : db.GetTableSchema(origTblName);

				// In append and replace modes, field data types are copied from the existing
				// schema by alias, so matching fields keep the types the data source already uses.
				if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
					CompareSchemasHandler.PassFieldDataTypesByAlias(args.DSD.Definition.TableSchema, mdd.TableSchema);

				DimensionsWizardHandler handler = new DimensionsWizardHandler();
				// Default dimensions are created only for the fields visible in the preview.
				handler.CreateDefaultDimensions(mdd, spreadSheet.VisibleFields);
			}
			catch (Exception e)
			{
				// report the error
				ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Wizard." + DIALOG_ID + ".GetTableSchema"));
				// Any failure while building the definition is reported and shown, and returns
				// FAIL so the caller stops before touching the data source.
				_env.FrameManager.ShowMessageBox("Error saving file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return SpreadSheetFile.result.FAIL;
			}

			return SpreadSheetFile.result.SUCCESS;
		}

		/// <summary>
		/// Close connection between IDatabase object and stream.
		/// </summary>
		/// <param name="db">Stream represented by IDatabase</param>
		void CloseConnection(IDatabase db)
		{
			try
			{
				if (db == null)
					return;

				if (!db.IsConnected)
					return;


				db.CloseConnection();
			}
			catch (Exception ex)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, DIALOG_ID + ".CloseConnection"));
			}
		}

		/// <summary>
		/// Compare received schemas to ensure they are the same.
		/// </summary>
		/// <param name="originalSchema">Original schema of Data Source Definition</param>
		/// <param name="newSchema">Schema received</param>
		/// <returns>Is the schemas compatible</returns>
		bool IdenticalSchems(ITableSchema originalSchema, ITableSchema newSchema)
		{
			// Fields are matched by column count, so the result only reports identical fields when
			// both schemas line up column for column.
			TableSchemaDifferences differences = originalSchema.Compare(newSchema, TableSchemaDifferencesHandler.MatchTypes.ByColumnCount);

			if (differences.HasIdenticalFields)
				return true;
			else
				_env.FrameManager.ShowErrorMessageBox("Cannot complete operation:\nSelected table does not have same fields as the original.", "Different Fields", MessageBoxButtons.OK);

			return false;
		}

		/// <summary>
		/// Setting Command for appending data.
		/// </summary>
		/// <param name="dsd">Data Source Definition of the document in wizard</param>
		/// <param name="db">Stream of new data</param>
		/// <param name="schema">New Schema to merge data in</param>
		void Append(DataSourceDocument dsd, IDatabase db, ITableSchema schema, string description)
		{
			try
			{
				AppendToDatasourceCommand appendDsd = dsd.CreateCommand("DSD.Append") as AppendToDatasourceCommand;
				appendDsd.Env = GetEnvironment();
				appendDsd.Execute(db, schema, description);
			}
			catch (Exception e)
			{
				// report the error
				ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Wizard." + DIALOG_ID + ".ExecuteAppendCommand"));
			}
		}

		/// <summary>
		/// Setting Command for replacing data.
		/// </summary>
		/// <param name="dsd">Data Source Definition of the document in wizard</param>
		/// <param name="db">Stream of new data</param>
		/// <param name="schema">New Schema to use in MetaData Definition</param>
		void Replace(DataSourceDocument dsd, IDatabase db, ITableSchema schema, string description, DimensionsMapperWizardHandler undo)
		{
			try
			{
				ReplaceDatasourceCommand replaceDsd = dsd.CreateCommand("DSD.Replace") as ReplaceDatasourceCommand;
				replaceDsd.Env = GetEnvironment();

				// The undo handler is attached to both cancel and finish, so it runs whichever way
				// the replace ends.
				if (undo != null)
				{
					replaceDsd.ExecutionCanceled += undo.Finish;
					replaceDsd.OnExecutionFinished += undo.Finish;
				}

				replaceDsd.Execute(db, schema, description);
			}
			catch (Exception e)
			{
				// report the error
				ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Wizard." + DIALOG_ID + ".ExecuteReplaceCommand"));
			}
		}

		/// <summary>
		/// Returns the new dimension matching an old one: a lone candidate is taken as is;
		/// otherwise the first one whose first level has the same level type wins, and null means
		/// no match.
		/// </summary>
		MetaDataDimension GetDimension(MetaDataDimension dimFrom, List<MetaDataDimension> dimensions)
		{
			if (dimFrom == null || dimensions == null)
				return null;

			if (dimensions.Count == 1)
				return dimensions[0];

			for (int i = 0; i < dimensions.Count; i++)
			{
				if (dimensions[i].Levels[0].LevelType.Equals(dimFrom.Levels[0].LevelType))
					return dimensions[i];
			}

			return null;
		}

		/// <summary>
		/// Returns the first new measure with the same aggregation as the old one, or null when
		/// none matches or either input is null.
		/// </summary>
		MetaDataMeasure GetMeasure(MetaDataMeasure measureFrom, List<MetaDataMeasure> measures)
		{
			if (measureFrom == null || measures == null)
				return null;

			for (int i = 0; i < measures.Count; i++)
			{
				if (measures[i].Aggregation.Equals(measureFrom.Aggregation))
					return measures[i];
			}

			return null;
		}

		enum Result { FAIL, SUCCESS };

		/// <summary>
		/// Handle Schema Manipulations to call update dialog and adjust information.
		/// </summary>
		/// <returns>Did the user choose to Update?</returns>
		Result ManageFieldDifferences()
		{
			// Builds aliased versions of the old and new schemas so differences are judged by
			// alias rather than by physical field name.
			AliasHandler handler = new AliasHandler(args.DSD.Definition, args.MDD);

			args.AliasHandler = handler;

			args.FieldDifferences = handler.OldAliasedSchema.Compare(handler.NewAliasedSchema, TableSchemaDifferencesHandler.MatchTypes.ByColumnCount);

			// The user resolves the differences in a separate modal dialog; anything but OK leaves
			// the data source unchanged.
			PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(ManageFieldDifferencesView), args);

			if (res.DialogResult != DialogResult.OK)
				return Result.FAIL;

			MetaDataUpdateInfo info = handler.AdjustMapperAndMDD(args.Mapper);

			UpdateDatasourceCommand update = args.DSD.CreateCommand("DSD.Update") as UpdateDatasourceCommand;
			update.Env = _env;
			// Sync is turned off for this update because the replace that follows supplies the new
			// data.
			update.AutoSync = false;
			update.Execute(info);

			DimensionsMapperWizardHandler undo = new DimensionsMapperWizardHandler();
			undo.Environment = _env;
			undo.DSD = args.DSD;
			undo.OldMDD = args.DSD.Definition;
			// The undo handler captures the definition and schema before the replace swaps them
			// out.
			undo.OldSchema = (TableSchema)args.DSD.Definition.TableSchema;

			Replace(args.DSD, args.DataBase, info.MDD.TableSchema, args.Description, undo);

			return Result.SUCCESS;
		}

		/// <summary>
		/// Calling the command of Append or Replace after 'ordering' the fields
		/// according to thier alias.
		/// Fields with same alias will appear in same order regardless of thier original order.
		/// </summary>
		/// <returns>Success or Fail.</returns>
		Result OrderFieldsAndAppendOrReplace()
		{
			MetaDataDefinition old = args.DSD.Definition;
			MetaDataDefinition update = args.MDD;

			TableSchema oldSchema = (TableSchema)old.TableSchema;
			TableSchema updateSchema = (TableSchema)update.TableSchema;

			DimensionsWizardHandler dHandler = new DimensionsWizardHandler();
			// Dimensions are rebuilt for all fields, since null is passed instead of the visible
			// field list.
			dHandler.CreateDefaultDimensions(update, null);

			// The mapping pairs each old field with the new field that has the same alias, so
			// captions, visibility and flags follow the field even when its column position
			// changed.
			Dictionary<string, string> mapping = TableSchemaDifferencesHandler.GetSchemaMappingByAlias(oldSchema, updateSchema);
			MetaDataUpdateInfo info = new MetaDataUpdateInfo(updateSchema, update);

			CompareSchemasHandler.PassFieldDataTypesByAlias(oldSchema, updateSchema);

			foreach (KeyValuePair<string, string> m in mapping)
			{
				List<MetaDataDimension> olddims = MetaDataDefinitionWizardHandler.GetDimensions(m.Key, old.Dimensions);
				List<MetaDataDimension> newdims = MetaDataDefinitionWizardHandler.GetDimensions(m.Value, update.Dimensions);

				foreach (MetaDataDimension dim in olddims)
				{
					MetaDataDimension mdd = GetDimension(dim, newdims);
					if (mdd != null)
					{
						mdd.Caption = dim.Caption;
						mdd.IsDeadDimension = dim.IsDeadDimension;
						mdd.IsNumeric = dim.IsNumeric;
						mdd.IsVisible = dim.IsVisible;
						info.Add(mdd, dim);
					}
				}

				// Only the first level of the first measure dimension is searched, so both
				// definitions are assumed to keep all their measures there.
				List<MetaDataMeasure> oldms = MetaDataDefinitionWizardHandler.GetMeasures(m.Key, old.MeasureDimensions[0].Levels[0].Measures);
				List<MetaDataMeasure> newms = MetaDataDefinitionWizardHandler.GetMeasures(m.Value, update.MeasureDimensions[0].Levels[0].Measures);

				foreach (MetaDataMeasure om in oldms)
				{
					MetaDataMeasure mdm = GetMeasure(om, newms);
					if (mdm != null)
					{
						mdm.Caption = om.Caption;
						mdm.IsVisible = om.IsVisible;
						info.Add(mdm, om);
					}
				}
			}

			// The definition is updated with the carried-over settings before the data command
			// runs, so the appended or replaced data lands under the adjusted definition.
			UpdateDatasourceCommand update2 = args.DSD.CreateCommand("DSD.Update") as UpdateDatasourceCommand;
			update2.Env = _env;
			update2.Execute(info);

			DimensionsMapperWizardHandler handler = new DimensionsMapperWizardHandler();
			handler.Environment = _env;
			handler.DSD = args.DSD;
			handler.OldMDD = args.DSD.Definition;
			handler.OldSchema = (TableSchema)args.DSD.Definition.TableSchema;

			if (args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
				Replace(args.DSD, args.DataBase, updateSchema, args.Description, handler);
			else
				Append(args.DSD, args.DataBase, updateSchema, args.Description);

			return Result.SUCCESS;
		}

		/// <summary>
		/// Using Alias match to execute Append Or Replace DSD commands.
		/// </summary>
		/// <returns></returns>
		Result ExecuteAppendOrReplaceByAlias()
		{
			// Setup objects
			TableSchema orgSchema = (TableSchema)args.DSD.Definition.TableSchema;
			TableSchema updtSchema = (TableSchema)args.MDD.TableSchema;

			// Schemas are tried from the strictest match to the loosest: same aliases on the same
			// base columns, then same aliases in another order, then any differences at all.
			bool sameColumnCount = orgSchema.DataColumns.Count.Equals(updtSchema.DataColumns.Count);

			// An exact match needs no user input and goes straight to the command.
			if (sameColumnCount && TableSchemaDifferencesHandler.SameByAliasesAndBaseColumns(orgSchema, updtSchema))
			{
				DimensionsMapperWizardHandler undo = new DimensionsMapperWizardHandler();
				undo.Environment = _env;
				undo.DSD = args.DSD;
				undo.OldMDD = args.DSD.Definition;
				undo.OldSchema = (TableSchema)args.DSD.Definition.TableSchema;

				if (args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
					Replace(args.DSD, args.DataBase, updtSchema, args.Description, undo);
				else
					Append(args.DSD, args.DataBase, updtSchema, args.Description);

				return Result.SUCCESS;
			}
			else if (!CompareSchemasHandler.ValidSchemaAliases(updtSchema, true, _env, 6))
				return Result.FAIL;
			else if (sameColumnCount && TableSchemaDifferencesHandler.AreSameAliases(orgSchema, updtSchema))
			{
				// Append cannot reorder fields, so a changed field order is only accepted for
				// Replace.
				if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
				{
					_env.FrameManager.ShowInfoMessageBox("Unable to append data since:\n" +
															"Fields order in source file was changed.\n" +
															"Use Replace to manage new fields order prior to using Append.",
															"Notice");
					return Result.FAIL;
				}
				// I have the same amount of fields, I have the same names, but they are in a different order
				// I shouldn't ask what to do.
				// The user probably changed the order of the fields in the spreadsheet, but
				// just wants to replace thying in advanced or wants nothing to do with it.

				OrderFieldsAndAppendOrReplace();
				return Result.SUCCESS;
			}
			else
			{
				// Append also rejects any other field difference; only Replace lets the user
				// reconcile fields.
				if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
				{
					_env.FrameManager.ShowErrorMessageBox("Field differences were found, data cannot be appended", "Fail", MessageBoxButtons.OK);
					Cursor = Cursors.Default;
					return Result.FAIL;
				}

				return ManageFieldDifferences();
			}
		}

		#endregion


		#region UI


		/// <summary>
		/// Set MetaData Definition info and then call DSD APPEND / REPLACE commands
		/// if the user is handling a Data Source.
		/// If the user is in Abacus mode return with Result OK.
		/// If a NEW mode invoke NewDataSource dialog.
		/// </summary>
		void btnOK_Click(object sender, EventArgs e)
		{
			//Validate static range deparatly
			if (InStaticRangeMode && !IsStaticRangeValid)
			{
				_env.FrameManager.ShowMessageBox("Static range is not valid.\nPlease choose a valid range.", "Notice", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			Cursor = Cursors.WaitCursor;
			// set up physical name and provider by parameters
			if (UpdateMDD() == SpreadSheetFile.result.FAIL)
			{
				Cursor = Cursors.Default;
				return;
			}

			// DSD MODES
			if (TableSchemaDifferencesHandler.IsWithAliasDuplicates(mdd.TableSchema))
			{
				_env.FrameManager.ShowMessageBox("Chosen fields cannot have duplicate names.\n\nPlease rename the fields in the excel file.", "Invalid Field Names", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Cursor = Cursors.Default;
				return;
			}

			if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
			{
				if (ExecuteAppendOrReplaceByAlias() == Result.FAIL)
				{
					Cursor = Cursors.Default;
					return;
				}

				// CLose connection
				if (args != null)
					CloseConnection(args.DataBase);

				if (DBReader != null)
					DBReader.Close();
				Cursor = Cursors.Default;
				_dialogResult.DialogResult = DialogResult.OK;
				ParentFrame.Close();
				// The append or replace command has already run inside
				// ExecuteAppendOrReplaceByAlias; here only the connection and reader are closed
				// and the dialog is shut.
				return; // call to command is made in ExecuteAppendOrReplaceByAlias();		
			}

			// NEW MODES
			if (DBReader != null)
				DBReader.Close();

			if (args.MODE == MasterWizardData.MODES.AbacusChangeTable || args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
			{
				// MDD was edited. Return OK.
				CloseConnection(db);
				_dialogResult.DialogResult = DialogResult.OK;
				Cursor = Cursors.Default;
				ParentFrame.Close();
				return;
			}

			if (args.MODE != MasterWizardData.MODES.ABACUS_ADD_TABLE)
			{
				PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(NewDataSourceView), ParentForm, args);

				if (res.DialogResult != DialogResult.OK)
				{
					// Going back from the new data source dialog starts a fresh wizard step and
					// reopens the reader closed above, so the preview works again.
					StepIn();
					//reopen the file reader... since it has been closed in upper wow
					spreadSheet.ReOpenReader();
					Cursor = Cursors.Default;
					return;
				}
			}

			CloseConnection(db);

			PrepareToShutDown("Saving . . .");

			_dialogResult.DialogResult = DialogResult.OK;
			Cursor = Cursors.Default;
			ParentFrame.Close();

		}

		/// <summary>
		/// Close DB connection and close dialog.
		/// </summary>
		void btnCancel_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			if (DBReader != null)
				DBReader.Close();
			CloseConnection(db);
			_dialogResult.DialogResult = DialogResult.Cancel;
			Cursor = Cursors.Default;
			ParentFrame.Close();
		}

		/// <summary>
		/// Go One Layer in on WizardTracer steps
		/// </summary>
		void StepIn()
		{
			// Each call records a new step at this dialog's rank; the tracer is created on first
			// use and extended afterwards.
			_currentStep = new Step(DIALOG_ID, RANK, args.Provider);

			if (args.Tracer == null)
				args.Tracer = new WizardTracer(_currentStep);
			else
				args.Tracer.AddStep(_currentStep);
		}

		#endregion


		#region Cleanup

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion




		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.spreadSheet = new LanveRel.InformationSourceWizard.Views.Excel.SpreadSheetFile();
			this.loadingPleaseWait1 = new LanveRel.InformationSourceWizard.Views.LoadingPleaseWait();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(595, 502);
			this.btnOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(676, 502);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 22, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.spreadSheet, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.loadingPleaseWait1, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(773, 389);
			this.tableLayoutPanel1.TabIndex = 3;
			// 
			// spreadSheet
			// 
			this.spreadSheet.BackColor = System.Drawing.Color.White;
			this.tableLayoutPanel1.SetColumnSpan(this.spreadSheet, 3);
			this.spreadSheet.Culture = new System.Globalization.CultureInfo("en-US");
			this.spreadSheet.dbr = null;
			this.spreadSheet.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spreadSheet.FieldsInFirstRowFromDialog = false;
			this.spreadSheet.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.spreadSheet.Location = new System.Drawing.Point(16, 16);
			this.spreadSheet.Margin = new System.Windows.Forms.Padding(16, 16, 16, 0);
			this.spreadSheet.Name = "spreadSheet";
			this.spreadSheet.Size = new System.Drawing.Size(741, 331);
			this.spreadSheet.TabIndex = 0;
			this.spreadSheet.Visible = false;
			// 
			// loadingPleaseWait1
			// 
			this.loadingPleaseWait1.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel1.SetColumnSpan(this.loadingPleaseWait1, 3);
			this.loadingPleaseWait1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loadingPleaseWait1.Location = new System.Drawing.Point(3, 350);
			this.loadingPleaseWait1.Name = "loadingPleaseWait1";
			this.loadingPleaseWait1.Size = new System.Drawing.Size(767, 146);
			this.loadingPleaseWait1.SubTitle = "<font color=\"#FFC20E\">Please Wait</font>";
			this.loadingPleaseWait1.TabIndex = 0;
			this.loadingPleaseWait1.Title = "<font color=\"#FFC20E\">Loading . . .</font>";
			// 
			// SpreadSheetFileView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SpreadSheetFileView";
			this.Size = new System.Drawing.Size(773, 389);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
