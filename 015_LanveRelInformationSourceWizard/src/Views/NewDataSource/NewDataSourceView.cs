/*
 * Hosts the NewDataSource control in a floating wizard view that either creates a new data source
 * under a connection or edits an existing one. LoadView takes a single MasterWizardData argument
 * and keeps it. TriggerAfterShown then records a tracer step and copies the connection, schema,
 * credential and metadata values from those arguments into the embedded control; most public
 * properties simply pass through to that control. On OK the view either generates a new
 * DataSourceDocument or applies edits through an update command, writes counts and the outcome to
 * the tracer, and closes its frame. The information source manager's document tree is scanned so
 * that data source names stay unique within a connection.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Data.OleDb;
using System.Data.Common;
using System.Collections.Generic;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Handlers;

namespace LanveRel.InformationSourceWizard.Views.NewDataSource
{
    public partial class NewDataSourceView : FloatingView
    {
        /// <summary>
        /// Identifies this dialog in the Step that StepIn records on the wizard tracer.
        /// </summary>
        public const string DIALOG_ID = "New Datasource";
        /// <summary>
        /// Rank passed along with that Step; the new modifier hides a RANK member of the base view.
        /// </summary>
        public new const int RANK = 3;

        /// <summary>
        /// Arguments received in LoadView and shared with the rest of the wizard. The handlers
        /// write the resulting DSD and the tracer results back into this object, so every member
        /// that reads it needs LoadView to have run first.
        /// </summary>
        private MasterWizardData _newDataSourceArgs;
        /// <summary>
        /// When true, TriggerBeforeClosure cancels the next closing attempt once and then clears
        /// the flag.
        /// </summary>
        private bool _abortClosure;
        private Step _currentStep;


        /// <summary>
        /// Default Constructor
        /// </summary>
        public NewDataSourceView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Class Constructor.
        /// </summary>
        /// <param name="env">The Environment that this dialog is being presented within.</param>
        public NewDataSourceView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            this.FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.MINIMIZED;
            // Required designer support
            this.InitializeComponent();
            // Customize the dialog
            this.Title = Prism.Runtime.Base.Branding.BrandStringFormatter.Convert(new string[] { "New {0} Data Source", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism });
            // Locking MinSize and MaxSize to the designed size keeps the floating view at that
            // fixed size.
            this.MinSize = this.MaxSize = this.Size;
            this.ViewDefaultSize = this.Size;
            this.ViewDefaultSize = this.Size;

            this.OKButton = this.btnOK;
            this.CancelButton = this.btnCancel;

            // The embedded control receives the OK button along with the environment.
            newDataSource.Init(env, this.btnOK);
        }

        private bool _enablePropertiesDialog
        {
            get { return this.newDataSource.EnablePropertiesDialog; }
            set
            {
                this.newDataSource.EnablePropertiesDialog = value;
            }
        }

        public string Provider
        {
            get { return this.newDataSource.Provider; }
            set { this.newDataSource.Provider = value; }
        }

        public MasterWizardData.MODES Mode
        {
            get { return this.newDataSource.Mode; }
            set { this.newDataSource.Mode = value; }
        }
        public DataSourceDocument DSD
        {
            get { return this.newDataSource.DSD; }
            set { this.newDataSource.DSD = value; }
        }
        /// <summary>
        /// Unlike the other properties, ISD lives on the wizard arguments rather than on the
        /// embedded control, so it is only usable after LoadView has stored them.
        /// </summary>
        public InformationSourceDocument ISD
        {
            get { return this._newDataSourceArgs.ISD; }
            set { this._newDataSourceArgs.ISD = value; }
        }

        public MetaDataDefinition OriginalMDD
        {
            get { return this.newDataSource.OriginalMDD; }
            set { this.newDataSource.OriginalMDD = value; }
        }
        public MetaDataDefinition NewMDD
        {
            get { return this.newDataSource.NewMDD; }
            set { this.newDataSource.NewMDD = value; }
        }

        public TableSchema Schema
        {
            get { return this.newDataSource.Schema; }
            set { this.newDataSource.Schema = value; }
        }
        public TableSchema UpdatedSchema
        {
            get { return this.newDataSource.UpdatedSchema; }
            set { this.newDataSource.UpdatedSchema = value; }
        }
        public Prism.Libraries.QuestionComposition.Metadata.CSVSchema.CSVSchema UpdatedCSVSchema
        {
            get { return this.newDataSource.UpdatedCSVSchema; }
            set { this.newDataSource.UpdatedCSVSchema = value; }
        }
        public IDatabase Database
        {
            get { return this.newDataSource.DB; }
            set { this.newDataSource.DB = value; }
        }

        public string ConnectionName
        {
            get { return this.newDataSource.ConnectionName; }
            set { this.newDataSource.ConnectionName = value; }
        }

        public string UserName
        {
            get { return this.newDataSource.UserName; }
            set { this.newDataSource.UserName = value; }
        }
        public string Password
        {
            get { return this.newDataSource.Password; }
            set { this.newDataSource.Password = value; }
        }

        /// <summary>
        /// Read-only: the authentication choice is made inside the embedded control and is not
        /// copied from the wizard arguments.
        /// </summary>
        public bool UseWindowsAuthentication
        {
            get { return this.newDataSource.UseWindowsAuthentication; }
        }

        public string ServerName
        {
            get { return this.newDataSource.ServerName; }
            set { this.newDataSource.ServerName = value; }
        }
        public string DataSourceTitle
        {
            get { return this.newDataSource.DataSourceCaption; }
            set { this.newDataSource.DataSourceCaption = value; }
        }
        
        public List<string> InvalidNames
        {
            get { return this.newDataSource.InvalidNames; }
            set { this.newDataSource.InvalidNames = value; }
        }

        public WizardTracer Tracer
        {
            get { return this.newDataSource.Tracer; }
            set { this.newDataSource.Tracer = value; }
        }

        public LevelFields FieldLevels
        {
            get { return this.newDataSource.FieldLevels; }
            set { this.newDataSource.FieldLevels = value; }
        }

        #region IView Members
        /// <summary>
        /// DIALOG loads the dialog.
        /// This method is called right before the dialog is shown to the user.
        /// Implementors of IView use this method to wire up the GUI Event Handlers to their respective 
        /// Onxxxx (OnCellChanged, OnOK, etc.) methods
        /// </summary>
        /// <param name="args">An aray of arguements provided by the dialog that is creating the DIALOG.</param>
        /// <returns>TRUE if the dialog can be viewed (respects the args) or FALSE if it should not be shown.</returns>
        public override bool LoadView(params object[] args)
        {
            this.Cursor = Cursors.WaitCursor;
            int length = args.Length;
            // Exactly one argument, the MasterWizardData, is accepted; any other count resets the
            // cursor and throws ArgumentException.
            if (length == 1)
            {
                try
                {
                    this._newDataSourceArgs = (MasterWizardData)args[0];
                    // A null argument closes the hosting frame and returns false, so the view is
                    // not shown.
                    if (this._newDataSourceArgs == null)
                    {
                        this.ParentFrame.Close();
                        return false;
                    }
                    if (this._newDataSourceArgs.MODE == MasterWizardData.MODES.EDIT)
                    {
                        this.Title = Prism.Runtime.Base.Branding.BrandStringFormatter.Convert(new string[] { "Edit {0} Data Source", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism });
                    }
                    // The subtitle names the source table of the metadata definition, or is blank
                    // when there is none.
                    this.SubTitle = this._newDataSourceArgs.MDD == null ? string.Empty : "Source table: " + this._newDataSourceArgs.MDD.TableSchema.TableName;
                }
                catch (Exception e)
                {
                }   
            }
            else
            {
                this.Cursor = Cursors.Default;
                throw new ArgumentException("No NewDataSource arguments recieved");
            }
            this.Cursor = Cursors.Default;
            return base.LoadView(args);
        }
        public override void TriggerAfterShown()
        {
            base.TriggerAfterShown();
            this.Cursor = Cursors.WaitCursor;

            // StepIn runs first because it may create the tracer on the arguments, and the next
            // lines copy that tracer into the control.
            StepIn();
            newDataSource.InitToolTips();

            this.Tracer = this._newDataSourceArgs.Tracer;
            this.Mode = this._newDataSourceArgs.MODE;
            this.Provider = this._newDataSourceArgs.Provider;
            this.ConnectionName = this._newDataSourceArgs.ConnectionName;
            // GetDataSourceName looks up the connection by name, so ConnectionName must already be
            // set; for a new source it may append a number to the table name.
            this.DataSourceTitle = this.GetDataSourceName();
            this.OriginalMDD = this._newDataSourceArgs.MDD;
            this.NewMDD = null;

            // Reads the table schema of MDD without a null check, so MDD must be present at this
            // point.
            this.Schema = (TableSchema)this._newDataSourceArgs.MDD.TableSchema;
            this.UpdatedSchema = this._newDataSourceArgs.UpdatedSchema;
            this.UpdatedCSVSchema = this._newDataSourceArgs.UpdatedCSVSchema;

            // ServerName becomes empty rather than null when the arguments carry no database
            // server.
            this.ServerName = this._newDataSourceArgs.DataBaseServer == null ? string.Empty : this._newDataSourceArgs.DataBaseServer.ServerName;
            this.Database = this._newDataSourceArgs.DataBase;
            this.FieldLevels = this._newDataSourceArgs.LevelFields;

            // When no server name is set and the metadata provider equals "Google Spreadsheets"
            // ignoring case, that provider name is used as the server name.
            if (this.ServerName == null &&
                this._newDataSourceArgs.MDD.Provider.ToLower() == "Google Spreadsheets".ToLower())
            {
                this.ServerName = "Google Spreadsheets";
            }
            this.UserName = this._newDataSourceArgs.UserName;
            this.Password = this._newDataSourceArgs.Password;
            // Runs last because it reads both ConnectionName and DataSourceTitle, which are set
            // above.
            this.GenerateInvalidNames();
            
            this.Cursor = Cursors.Default;
        }
        public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
        {
            base.TriggerBeforeClosure(owner, e);
            // One-shot cancel: clearing the flag before cancelling lets the following close
            // request go through.
            if (this._abortClosure)
            {
                this._abortClosure = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Finds the manager child whose title equals ConnectionName exactly, then reports whether
        /// any of its children other than the data source being edited (DSD) already uses
        /// dataSourceName. Excluding DSD keeps an edited source from clashing with its own name.
        /// Returns false when the manager is unavailable or no connection matches. Title
        /// comparisons here are case-sensitive.
        /// </summary>
        private bool DataSourceDocumentCaptionExists(string dataSourceName)
        {
            if (!InformationSourceManagerDocument.IsAvailable)
            {
                return false;
            }
            InformationSourceManagerDocument isMgrDoc = InformationSourceManagerDocument.GetManager();
            int index = 0;

            bool documentIsFound = false;
            for (; index < isMgrDoc.Children.Count; index++)
            {
                if (isMgrDoc.Children[index].Title == ConnectionName)
                {
                    documentIsFound = true;
                    break;
                }
            }
            if (!documentIsFound)
            {
                return false;
            }

            for (int idx = 0; idx < isMgrDoc.Children[index].Children.Count; idx++)
            {
                if (isMgrDoc.Children[index].Children[idx].Title == dataSourceName
                    && isMgrDoc.Children[index].Children[idx] != this.DSD)
                {
                    return true;
                }
            }
            return false;        
        }
        /// <summary>
        /// Returns DataSourceTitle unchanged if it is free, otherwise tries suffixes 1, 2, and so
        /// on until one is free. Example: with "Orders" and "Orders1" taken, the loop tests
        /// "Orders1" (taken), then "Orders2" (free), and returns "Orders2".
        /// </summary>
        private string GetNextValidDataSourceDocumentName()
        {
            string dataSourceName = this.DataSourceTitle;
            if (DataSourceDocumentCaptionExists(dataSourceName) == false)
            {
                return dataSourceName;
            }
            int index = 0;
            string title; int t;
            do
            {
                title = dataSourceName;
                t = ++index;
            } while (DataSourceDocumentCaptionExists(title + Convert.ToString(t)));
            return dataSourceName + Convert.ToString(index); 
        }
        
        /// <summary>
        /// Matches ConnectionName against the manager's top-level titles ignoring case but not
        /// surrounding spaces. Returns null when nothing matches or when the match is not an
        /// InformationSourceDocument.
        /// </summary>
        private InformationSourceDocument GetInformationSourceDocument()
        {
            InformationSourceManagerDocument isMgrDoc = InformationSourceManagerDocument.GetManager();
            for (int i = 0; i < isMgrDoc.Children.Count; i++)
            {
                string title = isMgrDoc.Children[i].Title.ToLower();
                if (title.Equals(this.ConnectionName.ToLower()))
                {
                    return isMgrDoc.Children[i] as InformationSourceDocument;
                }
            }
            return null;
        }

        private string GetDataSourceName()
        {
            // An existing data source keeps its own title.
            if (this._newDataSourceArgs.DSD != null)
            {
                return this._newDataSourceArgs.DSD.Title;
            }
            //dsd is null - new data source
            this.DataSourceTitle = this._newDataSourceArgs.MDD.TableSchema.TableName;

            //check if newDataSource has same name as a existing data source
            if (GetInformationSourceDocument() != null)//connection already exists
            {
                // DataSourceTitle was set to the table name just above because
                // GetNextValidDataSourceDocumentName starts from that property.
                return GetNextValidDataSourceDocumentName();
            }
            // No information source exists yet for this connection, so the table name cannot
            // clash.
            return this._newDataSourceArgs.MDD.TableSchema.TableName;
        }

        /// <summary>
        /// Applies edits to an existing data source. The title counts as changed only when it
        /// differs ignoring case and the stored title's surrounding spaces, so renaming "Sales" to
        /// "SALES" sends no rename. With a mapper, RemoveGreenFieldsFromSchema is applied before
        /// the DSD.Update command runs. The command then receives the mapper and new title, the
        /// mapper only, or the title only, and it is not executed when neither applies. Every path
        /// returns true.
        /// </summary>
        private bool FinishEditDatasourse(DataSourceDocument dsd, MetaDataUpdateInfo mapper, string dsdTitle)
        {
            bool titleChanged = dsdTitle.ToLower() != dsd.Title.Trim().ToLower();
            bool hasMapper = mapper != null;

            //add/remove fields
            if (hasMapper)
            {
                DimensionsMapperWizardHandler.RemoveGreenFieldsFromSchema(mapper);
            }
            UpdateDatasourceCommand cmd = dsd.CreateCommand(@"DSD.Update") as UpdateDatasourceCommand;
            // The command needs the environment set before Execute is called.
            cmd.Env = this.GetEnvironment();

            if (titleChanged)
            {
                if (hasMapper)
                {
                    cmd.Execute(mapper, dsdTitle);
                    return true;
                }
            }
            if (hasMapper)
            {
                cmd.Execute(mapper);
                return true;
            }
            if (titleChanged)
            {
                cmd.Execute(dsdTitle);
                return true;    
            }
            return true;
        }

        /// <summary>
        /// Like the parameterless overload, but takes the name as a parameter and trims both sides
        /// before the case-insensitive comparison.
        /// </summary>
        private InformationSourceDocument GetInformationSourceDocument(string connectionName)
        {
            InformationSourceManagerDocument isMgrDoc = InformationSourceManagerDocument.GetManager();
            for (int i = 0; i < isMgrDoc.Children.Count; i++)
            {
                if (isMgrDoc.Children[i].Title.ToLower().Trim() == connectionName.ToLower().Trim())
                {
                    return isMgrDoc.Children[i] as InformationSourceDocument;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds InvalidNames from scratch with the lowercased, trimmed titles of every other
        /// data source under this connection. The current title is left out so the user may keep
        /// it. Example: siblings "Sales " and "Orders" with current title "orders" yield just
        /// "sales". With no matching information source the list stays empty.
        /// </summary>
        private void GenerateInvalidNames()
        {
            this.InvalidNames = new List<string>();
            InformationSourceDocument isd = this.GetInformationSourceDocument(this.ConnectionName);
            if (isd == null)
            {
                return;
            }
            for(int i = 0; i < isd.Children.Count; i++)
            {
                DataSourceDocument dsd = isd.Children[i] as DataSourceDocument;
                if (dsd.Title.ToLower().Trim() != this.DataSourceTitle.ToLower().Trim())
                {
                    this.InvalidNames.Add(dsd.Title.ToLower().Trim());
                }
            }
        }
        #endregion

        #region ControlEventHandlers
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // No DSD on the arguments means a new data source is being created; otherwise the
            // existing document is edited.
            if (_newDataSourceArgs.DSD == null)
            {
                if (this.ISD == null)
                {
                    // Looks up an information source already holding this connection if none was
                    // supplied.
                    this.ISD = this.GetInformationSourceDocument();
                }
                if (this.Tracer != null)
                {
                    // The tracer records NEW when no information source exists for the connection
                    // yet, and EDIT when the new data source joins an existing one.
                    if (this.Tracer != null && this.ISD == null)
                    {
                        this.Tracer.Mode = WizardTracer.MODE.NEW;
                    }
                    else
                    {
                        this.Tracer.Mode = WizardTracer.MODE.EDIT;
                    }
                }

                // The generated document is stored on the shared arguments; with no information
                // source, the overload that takes none is used.
                this._newDataSourceArgs.DSD = this.ISD == null ? this.newDataSource.GenerateDataSourceDocument() :
                    this.newDataSource.GenerateDataSourceDocument(this.ISD);
            }
            else
            {
                // The edit uses the trimmed caption typed in the control and the control's Mapper,
                // which may be null.
                if(!FinishEditDatasourse(this._newDataSourceArgs.DSD, this.newDataSource.Mapper, this.newDataSource.DataSourceCaption.Trim()))
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
            }

            // Counts come from the arguments' MDD: all dimensions, and the measures of the first
            // level of the first measure dimension. The tracer on the arguments must not be null
            // here.
            this._newDataSourceArgs.Tracer.DimensionsCreated = this._newDataSourceArgs.MDD.Dimensions.Count;
            this._newDataSourceArgs.Tracer.MeasuresCreated = this._newDataSourceArgs.MDD.MeasureDimensions[0].Levels[0].Measures.Count;

            // A null DSD after generation is recorded as failure; otherwise the document's DID is
            // logged together with success.
            if (_newDataSourceArgs.DSD == null)
            {
                this._newDataSourceArgs.Tracer.Result = WizardTracer.RESULT.FAIL;
            }
            else
            {
                this._newDataSourceArgs.Tracer.DataSourceID = this._newDataSourceArgs.DSD.DID;
                this._newDataSourceArgs.Tracer.Result = WizardTracer.RESULT.SUCCESS;
            }
            // The dialog result is OK even when the tracer has recorded failure.
            this._dialogResult.DialogResult = DialogResult.OK;
            this.Cursor = Cursors.Default;
            this.ParentFrame.Close();
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel records DialogResult.Cancel and closes without touching the arguments.
            this._dialogResult.DialogResult = DialogResult.Cancel;
            this.ParentFrame.Close();
        }
        #endregion

        /// <summary>
        /// Notifies the Tracer that is the MasterWizard is stepping into this child wizard.
        /// </summary>
        private void StepIn()
        {
            // The step carries the dialog id, the rank and the provider from the arguments. A
            // missing tracer is created starting with this step; otherwise the step is appended to
            // the existing one.
            this._currentStep = new Step(NewDataSourceView.DIALOG_ID, NewDataSourceView.RANK, this._newDataSourceArgs.Provider);

            if (this._newDataSourceArgs.Tracer == null)
            {
                this._newDataSourceArgs.Tracer = new WizardTracer(this._currentStep);
            }
            else
            {
                this._newDataSourceArgs.Tracer.AddStep(this._currentStep);
            }
        }

    }
}
