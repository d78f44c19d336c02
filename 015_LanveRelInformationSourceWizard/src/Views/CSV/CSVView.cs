/*
 * Shows a fixed-size floating dialog in which the user sets delimited-file parsing options through
 * an embedded spreadsheet control, then turns those options into a new metadata definition and
 * ends the wizard step according to the mode in the shared wizard data. LoadView must receive a
 * single MasterWizardData, kept in _argsCSV and read or changed by most methods. TriggerAfterShown
 * then records a trace step and initialises the spreadsheet from the database. On OK, UpdateMDD
 * rebuilds the definition and duplicate aliases are rejected. Append and replace modes then go
 * through ExecuteAppendOrReplaceByAlias, while other modes either close at once or open the
 * new-data-source dialog first.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;
using LanveRel.InformationSourceWizard.Views.NewDataSource;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common;
#endregion


namespace LanveRel.InformationSourceWizard.Views.CSV
{
    #region View

    public partial class CSVView : FloatingView
    {
        /// <summary>
        /// DIALOG_ID names the trace step and forms the context strings for error reports, such as
        /// "Wizard.CSV Properties.ExecuteAppendCommand"; RANK is passed with it to each Step.
        /// </summary>
        public const string DIALOG_ID = "CSV Properties";
        public const int RANK = 2;

        #region Members
        /// <summary>
        /// Read and cleared by TriggerBeforeClosure: while true, the next closing attempt is
        /// cancelled once and the flag drops back to false.
        /// </summary>
        bool _abortClosure = false;
        /// <summary>
        /// Shared wizard state, assigned only in LoadView and null before it; DB guards against
        /// that null, but MDD and the OK path do not.
        /// </summary>
        private MasterWizardData _argsCSV;

        //Validation report!!!
        private TableSchema _originalSchema;

        //Tracer!
        Step _currentStep;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the controls only; no environment is attached, so the spreadsheet gets no ENV.
        /// </summary>
        public CSVView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses a border-only frame and pins the view to its designed size by giving the default,
        /// minimum and maximum size the same value (773 x 389).
        /// </summary>
        public CSVView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            FloatingFrameType = FloatingFrameType.FrameBorderOnly;
            InitializeComponent();
            //Fix the size of the screen!
            ViewDefaultSize = MinSize = MaxSize = this.Size;
            // btnCancel is registered as the view's cancel button, so btnCancel_Click's cleanup is
            // tied to the cancel action; the spreadsheet needs ENV before TriggerAfterShown calls
            // Init.
            this.CancelButton = btnCancel;
            spreadSheet.ENV = env;
        }


        #endregion

        #region Public Props
        /// <summary>
        /// This and the following read-only properties pass through whatever the spreadsheet
        /// control currently holds; UpdateMDD copies them into the new definition when OK is
        /// pressed.
        /// </summary>
        public IDelimitedCSVSchema Schema
        {
            get { return spreadSheet.Schema; }
        }

        public bool FirstRowAsFieldNames
        {
            get { return spreadSheet.FieldsInFirstRow; }
        }

        public string Delimeter
        {
            get { return spreadSheet.Delimeter; }
        }

        public int IgnoreFirstRows
        {
            get { return spreadSheet.IgnoreFirstRows; }
        }

        public int IgnoreLastRows
        {
            get { return spreadSheet.IgnoreLastRows; }
        }

        public string ExcludeIfBegins
        {
            get { return spreadSheet.ExcludeIfBegins; }
        }

        public string ExcludeIfContains
        {
            get { return spreadSheet.ExcludeIfContains; }
        }

        public char? DecimalSymbol
        {
            get { return spreadSheet.DecimalSymbol; }
        }

        public char? ThousandsSymbol
        {
            get { return spreadSheet.ThousandsSymbol; }
        }

        public string TextQuotation
        {
            get { return spreadSheet.TextQuotation; }
        }

        public CultureInfo Culture
        {
            get { return spreadSheet.Culture; }
        }

        /// <summary>
        /// Forwards straight to the wizard data with no null check, so it must not be used before
        /// LoadView has run.
        /// </summary>
        public MetaDataDefinition MDD
        {
            get { return _argsCSV.MDD; }
            set { _argsCSV.MDD = value; }
        }

        /// <summary>
        /// Yields null, and ignores assignments, while no wizard data has been loaded.
        /// </summary>
        public IDatabase DB
        {
            get
            {
                if (_argsCSV == null)
                    return null;
                return _argsCSV.DataBase;
            }
            set
            {
                if (_argsCSV == null)
                    return;

                _argsCSV.DataBase = value;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the selected columns' Names
        /// </summary>
        List<string> GetVisibleFields()
        {
            // The returned list's entries are rewritten in place: each three-space run becomes a
            // tab, so "a   b" turns into "a\tb" before the names reach CreateDefaultDimensions.
            List<string> fields = spreadSheet.VisibleFields;
            for (int n = 0; n < fields.Count; n++)
            {
                fields[n] = fields[n].Replace("   ", "\t");
            }

            return fields;
        }

        /// <summary>
        /// Runs the document's "DSD.Append" command; any exception is reported and swallowed, so
        /// callers still go on to return SUCCESS.
        /// </summary>
        private void Append(DataSourceDocument dsd, IDatabase db, ITableSchema schema, string description)
        {
            try
            {
                AppendToDatasourceCommand cmd = dsd.CreateCommand("DSD.Append") as AppendToDatasourceCommand;
                cmd.Env = GetEnvironment();
                cmd.Execute(db, schema, description);
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Wizard" + "." + DIALOG_ID + ".ExecuteAppendCommand"));
            }
        }

        /// <summary>
        /// Runs the document's "DSD.Replace" command; any exception is reported and swallowed
        /// rather than passed to the caller.
        /// </summary>
        private void Replace(DataSourceDocument dsd, IDatabase db, ITableSchema schema, string description, DimensionsMapperWizardHandler undo)
        {
            try
            {
                ReplaceDatasourceCommand cmd;
                cmd = dsd.CreateCommand("DSD.Replace") as ReplaceDatasourceCommand;

                cmd.Env = GetEnvironment();
                // The undo handler is hooked to both the cancel and the finish events before
                // Execute, so its Finish runs whichever way the command ends.
                if (undo != null)
                {
                    cmd.ExecutionCanceled += undo.Finish;
                    cmd.OnExecutionFinished += undo.Finish;
                }
                cmd.Execute(db, schema, description);
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Wizard" + "." + DIALOG_ID + ".ExecuteReplaceCommand"));
            }
        }

        /// <summary>
        /// Picks the new dimension that stands in for an old one: a single candidate is returned
        /// without any check, otherwise the first whose first level has the same LevelType. Null
        /// comes back on null input or no match; every dimension is assumed to have at least one
        /// level.
        /// </summary>
        private MetaDataDimension GetDimension(MetaDataDimension dimFrom, List<MetaDataDimension> dimensions)
        {
            if (dimFrom == null || dimensions == null)
                return null;

            if (dimensions.Count == 1)
                return dimensions[0];

            for (int x = 0; x < dimensions.Count; x++)
            {
                if (dimensions[x].Levels[0].LevelType.Equals(dimFrom.Levels[0].LevelType))
                    return dimensions[x];
            }

            return null;
        }

        /// <summary>
        /// Returns the first candidate with the same Aggregation as the old measure, or null.
        /// Unlike GetDimension there is no shortcut for a single candidate.
        /// </summary>
        private MetaDataMeasure GetMeasure(MetaDataMeasure measureFrom, List<MetaDataMeasure> measures)
        {
            if (measureFrom == null || measures == null)
                return null;

            for (int x = 0; x < measures.Count; x++)
            {
                if (measures[x].Aggregation.Equals(measureFrom.Aggregation))
                    return measures[x];
            }

            return null;
        }

        /// <summary>
        /// Handles field sets that differ: the alias handler is stored in the wizard data so
        /// ManageFieldDifferencesView can read it along with the alias-name comparison of old and
        /// new schemas. Any result other than OK returns FAIL before anything is changed.
        /// </summary>
        private Result ManageFieldDifferences()
        {
            AliasHandler aliasHandler = new AliasHandler((MetaDataDefinition)_argsCSV.DSD.Definition, _argsCSV.MDD);
            _argsCSV.AliasHandler = aliasHandler;

            _argsCSV.FieldDifferences = aliasHandler.OldAliasedSchema.Compare(aliasHandler.NewAliasedSchema, TableSchemaDifferencesHandler.MatchTypes.AliasMatchName);
            PrismDialogResultArgs arrgs = _env.FrameManager.ShowFloatingModal(typeof(ManageFieldDifferencesView), _argsCSV);
            if (arrgs.DialogResult != DialogResult.OK)
            {
                return Result.FAIL;
            }

            //Lets set the MDD!
            MetaDataUpdateInfo newMDD = aliasHandler.AdjustMapperAndMDD(_argsCSV.Mapper);

            //Lets Update the MDD!
            UpdateDatasourceCommand cmdu = _argsCSV.DSD.CreateCommand("DSD.Update") as UpdateDatasourceCommand;
            // The update runs with AutoSync off; the replace that follows then loads the data
            // under the adjusted schema.
            cmdu.Env = _env;
            cmdu.AutoSync = false;
            cmdu.Execute(newMDD);

            DimensionsMapperWizardHandler instance = new DimensionsMapperWizardHandler();
            instance.Environment = _env;
            instance.DSD = _argsCSV.DSD;
            instance.OldMDD = _argsCSV.DSD.Definition;
            instance.OldSchema = _argsCSV.DSD.Definition.TableSchema as TableSchema;
            Replace(_argsCSV.DSD, _argsCSV.DataBase, newMDD.MDD.TableSchema, _argsCSV.Description, instance);

            return Result.SUCCESS;
        }

        /// <summary>
        /// Used when old and new files have the same aliases in another order. Default dimensions
        /// are built for all fields, since the visible list is null. Old field names are mapped to
        /// new ones by alias, and data types are copied across. For each mapped pair, the captions
        /// and flags of matching old dimensions and measures are carried onto the new ones, and
        /// each pair is recorded in the update info before the update command runs.
        /// </summary>
        private Result OrderFieldsAndAppendOrReplace()
        {
            MetaDataDefinition olddef = _argsCSV.DSD.Definition;
            MetaDataDefinition newdef = _argsCSV.MDD;

            newdef.CSVSchema = this.Schema;

            TableSchema old = olddef.TableSchema as TableSchema;
            TableSchema neww = newdef.TableSchema as TableSchema;

            DimensionsWizardHandler ddw = new DimensionsWizardHandler();
            ddw.CreateDefaultDimensions((MetaDataDefinition)newdef, null);

            Dictionary<string, string> schemamapping = TableSchemaDifferencesHandler.GetSchemaMappingByAlias(old, neww);

            MetaDataUpdateInfo mapper = new MetaDataUpdateInfo(neww, newdef);
            CompareSchemasHandler.PassFieldDataTypesByAlias((TableSchema)old, (TableSchema)neww);

            List<MetaDataDimension> fromDimensions, toDimensions;
            MetaDataDimension selected;

            List<MetaDataMeasure> fromMeasures, toMeasures;
            MetaDataMeasure substituteMeasure;

            foreach (KeyValuePair<string, string> kvp in schemamapping)
            {
                fromDimensions = MetaDataDefinitionWizardHandler.GetDimensions(
                    kvp.Key, olddef.Dimensions);

                toDimensions = MetaDataDefinitionWizardHandler.GetDimensions(
                    kvp.Value, newdef.Dimensions);

                foreach (MetaDataDimension fromdim in fromDimensions)
                {
                    selected = GetDimension(fromdim, toDimensions);

                    if (selected != null)
                    {
                        selected.Caption = fromdim.Caption;
                        selected.IsDeadDimension = fromdim.IsDeadDimension;
                        selected.IsNumeric = fromdim.IsNumeric;
                        selected.IsVisible = fromdim.IsVisible;

                        mapper.Add(selected, fromdim);
                    }
                }


                // Measures are read from the first level of the first measure dimension, so both
                // definitions need at least one of each.
                fromMeasures = MetaDataDefinitionWizardHandler.GetMeasures(
                    kvp.Key, olddef.MeasureDimensions[0].Levels[0].Measures);

                toMeasures = MetaDataDefinitionWizardHandler.GetMeasures(
                    kvp.Value, newdef.MeasureDimensions[0].Levels[0].Measures);

                foreach (MetaDataMeasure fromMeasure in fromMeasures)
                {
                    substituteMeasure = GetMeasure(fromMeasure, toMeasures);

                    if (substituteMeasure != null)
                    {
                        substituteMeasure.Caption = fromMeasure.Caption;
                        substituteMeasure.IsVisible = fromMeasure.IsVisible;

                        mapper.Add(substituteMeasure, fromMeasure);
                    }
                }
            }

            UpdateDatasourceCommand cmdu = _argsCSV.DSD.CreateCommand("DSD.Update") as UpdateDatasourceCommand;
            cmdu.Env = _env;
            cmdu.Execute(mapper);

            DimensionsMapperWizardHandler instance = new DimensionsMapperWizardHandler();
            instance.Environment = _env;
            instance.DSD = _argsCSV.DSD;
            instance.OldMDD = _argsCSV.DSD.Definition;
            instance.OldSchema = _argsCSV.DSD.Definition.TableSchema as TableSchema;

            // Only replace mode replaces; any other mode appends.
            if (_argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
            {
                Replace(_argsCSV.DSD, _argsCSV.DataBase, neww, _argsCSV.Description, instance);
            }
            else
            {
                Append(_argsCSV.DSD, _argsCSV.DataBase, neww, _argsCSV.Description);
            }

            // Always SUCCESS; the caller in ExecuteAppendOrReplaceByAlias also ignores it.
            return Result.SUCCESS;
        }

        /// <summary>
        /// Outcome of the OK-path steps; FAIL makes btnOK_Click restore the cursor and leave the
        /// dialog open.
        /// </summary>
        enum Result
        {
            FAIL,
            SUCCESS
        }

        /// <summary>
        /// Chooses how to apply new data to an existing source. Example with old columns A,B,C: new
        /// A,B,C with the same aliases and base columns goes straight to append or replace. New
        /// C,A,B with the same aliases fails in append modes and is reordered in replace mode. New
        /// A,B,D fails in append modes and opens the field-differences dialog in replace mode.
        /// </summary>
        private Result ExecuteAppendOrReplaceByAlias()
        {
            TableSchema oldSchema = (TableSchema)_argsCSV.DSD.Definition.TableSchema;
            TableSchema newSchema = (TableSchema)_argsCSV.MDD.TableSchema;

            bool sameFieldCount = oldSchema.DataColumns.Count.Equals(newSchema.DataColumns.Count);

            if (sameFieldCount)
            {
                if (TableSchemaDifferencesHandler.SameByAliasesAndBaseColumns(oldSchema, newSchema))
                {
                    DimensionsMapperWizardHandler instance = new DimensionsMapperWizardHandler();
                    instance.Environment = _env;
                    instance.DSD = _argsCSV.DSD;
                    instance.OldMDD = _argsCSV.DSD.Definition;
                    instance.OldSchema = _argsCSV.DSD.Definition.TableSchema as TableSchema;

                    if (_argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
                    {
                        Replace(_argsCSV.DSD, _argsCSV.DataBase, newSchema, _argsCSV.Description, instance);
                    }
                    else
                    {
                        Append(_argsCSV.DSD, _argsCSV.DataBase, newSchema, _argsCSV.Description);
                    }

                    return Result.SUCCESS;
                }
            }

            //Validate schema and carry on...
            if (!CompareSchemasHandler.ValidSchemaAliases(newSchema, true, _env, 6))
            {
                return Result.FAIL;
            }

            //Ok... do we have different orders?
            if (sameFieldCount && TableSchemaDifferencesHandler.AreSameAliases(oldSchema, newSchema))
            {

                //Chek for Append mode!
                if (_argsCSV.MODE == MasterWizardData.MODES.APPEND || _argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
                {
                    _env.FrameManager.ShowInfoMessageBox(
                        "Unable to append data since:\n" +
                        "Fields order in source file was changed.\n" +
                        "Use Replace to manage new fields order prior to using Append.",
                        "Notice");
                    return Result.FAIL;
                }


                OrderFieldsAndAppendOrReplace();
                return Result.SUCCESS;
            }

            // Both append modes stop here, because differing fields cannot be appended.
            if (_argsCSV.MODE == MasterWizardData.MODES.APPEND || _argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
            {
                _env.FrameManager.ShowErrorMessageBox("Field differences were found, data cannot be appended", "Fail", MessageBoxButtons.OK);
                this.Cursor = Cursors.Default;
                return Result.FAIL;
            }
            
            return ManageFieldDifferences();
        }

        /// <summary>
        /// Compares the schemas by alias name; when the fields are not identical, it shows an error
        /// box and returns false.
        /// </summary>
        private bool IdenticalSchems(ITableSchema originalSchema, ITableSchema newSchema)
        {
            TableSchemaDifferences diff = originalSchema.Compare(newSchema, TableSchemaDifferencesHandler.MatchTypes.AliasMatchName);
            if (diff.HasIdenticalFields)
            {
                return true;
            }

            _env.FrameManager.ShowErrorMessageBox(
                    "Cannot complete operation:\nSelected table does not have same fields as the original.",
                    "Different Fields",
                     MessageBoxButtons.OK);
            return false;
        }


        #endregion

        #region Overrides
        public override bool LoadView(params object[] args)
        {
            // Exactly one argument is accepted and cast directly to MasterWizardData; any other
            // count throws before the base view loads.
            int length = args.Length;

            if (length == 1)
            {
                _argsCSV = (MasterWizardData)args[0];
                SetTitleBarProperties(_argsCSV);
            }
            else
            {
                throw (new ArgumentException("No CSVView arg recieved"));
            }

            return base.LoadView(args);
        }

        public override void TriggerAfterShown()
        {
            // The base handler runs first; then a trace step is recorded and the spreadsheet is
            // given the OK button before Init.
            base.TriggerAfterShown();

            StepIn();

            spreadSheet.OKButton = btnOK;

            // DB is cast directly to CSVDatabase, and the file name shown as the subtitle is
            // passed in.
            spreadSheet.Init((CSVDatabase)DB, SubTitle);

            // The loading indicator is hidden and the spreadsheet shown only after Init returns.
            loadingPleaseWait1.Visible = false;
            spreadSheet.Visible = true;
        }

        public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
        {
            // Base handling runs before the flag check, so a pending abort overrides whatever the
            // base set on the event.
            base.TriggerBeforeClosure(owner, e);

            if (_abortClosure) // trying to trap ESC
            {
                _abortClosure = false;
                e.Cancel = true;
            }
        }

        private void SetTitleBarProperties(MasterWizardData args)
        {
            // Only the file-name part of MDD.PhysicalName is kept as the subtitle, so a path
            // ending in sales.csv shows "sales.csv"; args.MDD must be set.
            System.IO.FileInfo fi = new System.IO.FileInfo(args.MDD.PhysicalName);

            if (args.MODE == MasterWizardData.MODES.APPEND || args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND)
            {
                Title = "Append Delimited File - Data Properties";
                SubTitle = fi.Name;
                btnOK.Text = "Append";

                return;
            }
            if (args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
            {
                Title = "Replace with Delimited File - Data Properties";
                SubTitle = fi.Name;
                btnOK.Text = "Replace";

                return;
            }

            if (args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE)
            {
                Title = "Added Table - Data Properties";
                SubTitle = fi.Name;
                btnOK.Text = "Add";
                return;
            }

            if (args.MODE == MasterWizardData.MODES.AbacusChangeTable || args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
            {
                Title = "Changed Table - Data Properties";
                SubTitle = fi.Name;
                btnOK.Text = "Change";
                return;
            }

            // Any other mode keeps the designer's OK button text.
            Title = "Delimited File - Data Properties";
            SubTitle = fi.Name;
        }
        #endregion

        /// <summary>
        /// Rebuilds the definition from the current spreadsheet options. Any exception is reported,
        /// shown to the user and turned into FAIL. Because MDD is replaced first, a failure after
        /// that point leaves the new but incomplete definition in place.
        /// </summary>
        private Result UpdateMDD()
        {
            try
            {
                // When an existing data source is being edited, its definition name is the owner;
                // otherwise the original table name is used.
                string owner = (_argsCSV.DSD == null) ? MDD.OriginalTable : _argsCSV.DSD.Definition.Name;

                //Update the table explorer data model
                MDD = new MetaDataDefinition(
                    owner
                    , MDD.OriginalTable
                    , _argsCSV.Provider
                    , MDD.OriginalDatabase
                    , MDD.OriginalTable
                    , DB.GetTableSchema("")
                    , Schema);

                MDD.FirstRowAsFieldsName = FirstRowAsFieldNames;
                MDD.IgnoreFirstRows = IgnoreFirstRows;
                MDD.IgnoreLastRows = IgnoreLastRows;
                MDD.IgnoreRowsStartsWith = ExcludeIfBegins;
                MDD.IgnoreRowsContains = ExcludeIfContains;
                MDD.Culture = Culture;
                // The culture goes to the database as well as the definition, so later reads parse
                // numbers and dates the same way.
                DB.Culture = Culture;

                if (_argsCSV.MODE == MasterWizardData.MODES.APPEND ||
                    _argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND ||
                    _argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
                {
                    // In append and replace modes, fields that match by alias take their data
                    // types from the existing definition.
                    CompareSchemasHandler.PassFieldDataTypesByAlias(_argsCSV.DSD.Definition.TableSchema, MDD.TableSchema);
                }

                //Update the Dimensions Associated to the new MetaDataDefinition
                DimensionsWizardHandler ddw = new DimensionsWizardHandler();
                //Creates a default dimension for each separated Column on the "Displayed Fields" panel
                //of Separated File dialog.
                ddw.CreateDefaultDimensions(MDD, GetVisibleFields());
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Wizard" + "." + DIALOG_ID + ".GetTableSchema"));
                this._env.FrameManager.ShowMessageBox("Error saving file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return Result.FAIL;
            }

            return Result.SUCCESS;
        }
        #region Control Events

        /// <summary>
        /// Steps run in order: rebuild the definition, reject duplicate aliases, then branch on
        /// mode. Every early return sets the cursor back to the default first.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            if (UpdateMDD() == Result.FAIL)
            {
                this.Cursor = Cursors.Default;
                return;
            }
            
            //Validate that there are no duplicate field names!
            if (TableSchemaDifferencesHandler.IsWithAliasDuplicates(MDD.TableSchema))
            {
                _env.FrameManager.ShowMessageBox(
                    "Chosen fields cannot have duplicate names.\n\n" +
                    "Please consider:\n" +
                    "- Renaming the fields in the csv file.\n" +
                    "- Using the filter options in order to ignore the field names row.",
                    "Invalid Field Names",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                this.Cursor = Cursors.Default;
                return;
            }

            //Check for Append mode
            if (_argsCSV.MODE == MasterWizardData.MODES.APPEND
                || _argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND
                || _argsCSV.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
            {
                // Append and replace modes close with OK only after the data was applied; this
                // branch does not close the database connection.
                if (ExecuteAppendOrReplaceByAlias() == Result.FAIL)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }

                this.Cursor = Cursors.Default;
                _dialogResult.DialogResult = DialogResult.OK;
                ParentFrame.Close();
                return;
            }

            // Changing a table needs no further dialog: the connection is closed and the view
            // closes with OK.
            if (_argsCSV.MODE == MasterWizardData.MODES.AbacusChangeTable || _argsCSV.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE)
            {
                if (_argsCSV != null && _argsCSV.DataBase != null && _argsCSV.DataBase.IsConnected)
                {
                    _argsCSV.DataBase.CloseConnection();
                }

                this.Cursor = Cursors.Default;
                _dialogResult.DialogResult = DialogResult.OK;
                ParentFrame.Close();
                return;
            }

            PrismDialogResultArgs res;
            // Adding a table skips the new-data-source dialog; every other remaining mode must
            // confirm it.
            if (_argsCSV.MODE != MasterWizardData.MODES.ABACUS_ADD_TABLE)
            {
                if ((res = _env.FrameManager.ShowFloatingModal(typeof(NewDataSourceView), this.ParentForm, _argsCSV)).DialogResult != DialogResult.OK)
                {
                    // Leaving that dialog without OK returns here, so a fresh trace step is
                    // recorded and this view stays open.
                    StepIn();

                    this.Cursor = Cursors.Default;

                    return;
                }
            }

            if (_argsCSV != null && _argsCSV.DataBase != null && _argsCSV.DataBase.IsConnected)
            {
                _argsCSV.DataBase.CloseConnection();
            }

            this.Cursor = Cursors.Default;

            _dialogResult.DialogResult = DialogResult.OK;


            ParentFrame.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The connection is closed only when one exists and is open; the result is then
            // Cancel.
            if (_argsCSV != null && _argsCSV.DataBase != null && _argsCSV.DataBase.IsConnected)
            {
                _argsCSV.DataBase.CloseConnection();
            }

            _dialogResult.DialogResult = DialogResult.Cancel;
            this.Cursor = Cursors.Default;
            ParentFrame.Close();
        }
        #endregion

        #region Trace Methods
        /// <summary>
        /// The first call creates the wizard tracer with this step; later calls, such as after
        /// coming back from the new-data-source dialog, add another step to the same tracer.
        /// </summary>
        private void StepIn()
        {
            _currentStep = new Step(DIALOG_ID, RANK, _argsCSV.Provider);
            if (_argsCSV.Tracer == null)
            {
                _argsCSV.Tracer = new WizardTracer(_currentStep);
            }
            else
            {
                _argsCSV.Tracer.AddStep(_currentStep);
            }
        }
        #endregion

    }

    #endregion

    #region Designer

    partial class CSVView
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// The spreadsheet control supplies every parsing option and the schema read by the public
        /// properties.
        /// </summary>
        private CSV spreadSheet;
        private LoadingPleaseWait loadingPleaseWait1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
     
        #region Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) 
        {
            // The components container is disposed only when it exists and disposal is explicit;
            // the base class handles the rest.
            if (disposing) 
            {
                if ( components != null ) 
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Lays out a three-column table whose first column takes the spare width, with OK and
		/// Cancel to its right on the bottom row. The loading indicator and the spreadsheet both
		/// span all three columns. The spreadsheet starts hidden with empty options until
		/// TriggerAfterShown initialises it.
		/// </summary>
		private void InitializeComponent() 
		{
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.loadingPleaseWait1 = new LanveRel.InformationSourceWizard.Views.LoadingPleaseWait();
            this.spreadSheet = new LanveRel.InformationSourceWizard.Views.CSV.CSV();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
			// 
			// btnOK
			// 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(609, 387);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 0, 3, 16);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(71, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(686, 387);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 0, 22, 16);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(71, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// tableLayoutPanel1
			// 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.loadingPleaseWait1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.spreadSheet, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(773, 389);
            this.tableLayoutPanel1.TabIndex = 3;
			// 
			// loadingPleaseWait1
			// 
            this.loadingPleaseWait1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.SetColumnSpan(this.loadingPleaseWait1, 3);
            this.loadingPleaseWait1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadingPleaseWait1.Location = new System.Drawing.Point(0, 0);
            this.loadingPleaseWait1.Margin = new System.Windows.Forms.Padding(0);
            this.loadingPleaseWait1.Name = "loadingPleaseWait1";
            this.loadingPleaseWait1.Size = new System.Drawing.Size(773, 40);
            this.loadingPleaseWait1.SubTitle = "<font color=\"#FFC20E\">Please Wait</font>";
            this.loadingPleaseWait1.TabIndex = 0;
            this.loadingPleaseWait1.Title = "<font color=\"#FFC20E\">Loading . . .</font>";
			// 
			// spreadSheet
			// 
            this.spreadSheet.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel1.SetColumnSpan(this.spreadSheet, 3);
            this.spreadSheet.Culture = null;
            this.spreadSheet.DB = null;
            this.spreadSheet.DBR = null;
            this.spreadSheet.DecimalSymbol = null;
            this.spreadSheet.Delimeter = null;
            this.spreadSheet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spreadSheet.ExcludeIfBegins = "";
            this.spreadSheet.ExcludeIfContains = "";
            this.spreadSheet.FieldsInFirstRow = false;
            this.spreadSheet.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spreadSheet.IgnoreFirstRows = 0;
            this.spreadSheet.IgnoreLastRows = 0;
            this.spreadSheet.Location = new System.Drawing.Point(16, 56);
            this.spreadSheet.Margin = new System.Windows.Forms.Padding(16, 16, 16, 0);
            this.spreadSheet.Name = "spreadSheet";
            this.spreadSheet.OKButton = null;
            this.spreadSheet.Schema = null;
            this.spreadSheet.Size = new System.Drawing.Size(741, 331);
            this.spreadSheet.TabIndex = 0;
            this.spreadSheet.TextQuotation = null;
            this.spreadSheet.ThousandsSymbol = null;
            this.spreadSheet.Visible = false;
            this.spreadSheet.WasChanged = false;
			// 
			// CSVView
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CSVView";
            this.Size = new System.Drawing.Size(773, 389);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    #endregion

}
