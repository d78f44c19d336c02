/*
 * A wizard view that collects a data source name, validates it as it is typed, lets the user edit
 * dimensions in a modal properties dialog, and finally builds a data source document from the
 * edited metadata definition. The host sets the connection details and schemas through properties,
 * then calls Init to supply the environment and the OK button. Every edit of the name runs through
 * GetValidationMode, and the result drives the label, the flag image, the hover tooltip and
 * whether OK is enabled. The properties dialog may replace NewMDD, and either
 * GenerateDataSourceDocument overload then wraps NewMDD under the current caption and runs a
 * manager command to create the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using LanveRel.InformationSourceWizard.Handlers;

namespace LanveRel.InformationSourceWizard.Views.NewDataSource
{
    public partial class NewDataSource : UserControl
    {
        private const string INVALID_NAME_INDICATION_EMPTY_NAME = "Name is Empty...";
        private const string INVALID_NAME_INDICATION_NAME_ALREADY_EXIST = "Name Already Exist";
        private const string VALID_NAME_INDICATION = "Valid Name";
        /// <summary>
        /// Defaults to NEW; it is passed to the properties dialog, and in EDIT mode a dialog's
        /// metadata definition is never adopted.
        /// </summary>
        private MasterWizardData.MODES _mode = MasterWizardData.MODES.NEW;

		private Prism.Runtime.AES.Host.Environment _env;
		private string _provider;
		private Button _okButton;
		private string _connectionName;
		private string _userName;
		private string _password;
		private string _serverName; 
		private DataSourceDocument _dsd;
		private MetaDataDefinition _originalMDD;
		private MetaDataDefinition _newMDD;
		private TableSchema _schema;
		private TableSchema _updatedSchema;
		private CSVSchema _updatedCSVSchema;
		private IDatabase _db;
		private DatabaseServer _dbServer;
		private MetaDataUpdateInfo _mapper;
		/// <summary>
		/// Names that the caption may not take, matched against the trimmed, lower-cased caption,
		/// so entries must be stored in that form to be found.
		/// </summary>
		private List<string> _invalidNames = new List<string>();
        private enum ValidationMode { Valid, InvalidNameEmpty, InvalidNameAlreadyExist }
        private WizardTracer _tracer = null;
        private LevelFields _levelFields;
        private Image _picGood = null;
        private Image _picBad = null;
        private TooltipData _toolTipValid;
        private TooltipData _toolTipInvalid;
        /// <summary>
        /// The step most recently recorded by StepIn, each time the properties dialog closes.
        /// </summary>
        private Step _currentStep = null;

		public NewDataSource()
		{
            this.InitializeComponent();
            // The label text is set in code here, replacing the text from the designer.
            lblName.Text = BrandStringFormatter.Convert("New {0} Data Source Name:", Brand.Brand_prism);
            // The images must be loaded before InvalidateValidationIndications picks one of them
            // for the flag.
            SetPics(true);
            // This runs before Init, so _okButton is still null and only the label and flag are
            // updated here.
            InvalidateValidationIndications();
		}
        public MasterWizardData.MODES Mode
		{
			get
			{ return _mode; }
			set
			{ _mode = value; }
		}
		public string Provider
		{
			get
			{ return _provider; }
            set
            { _provider = value; }
        }

        public DataSourceDocument DSD
        {
            get { return _dsd; }
            set { _dsd = value; }
        }
		public IDatabase DB
		{
			get
			{ return _db; }
			set
			{ _db = value; }
		}
		public string ConnectionName
		{
			get
			{ return _connectionName; }
			set
			{  _connectionName = value; }
		}
		public string UserName
		{
			get
			{ return _userName; }
			set
			{ _userName = value; }
		}
		public string Password
		{
			get
			{ return _password; }
			set
			{ _password = value; }
		}
        public bool UseWindowsAuthentication
        {
            // True only when both fields are exactly empty; the fields start as null, so until
            // both are set to empty strings this is false.
            get { return ((_userName == string.Empty) && (_password == string.Empty)) ? true : false; }
        }
		public string ServerName
		{
			get
			{ return _serverName; }
			set
			{ _serverName = value; }
		}
		public MetaDataDefinition OriginalMDD
		{
			get
			{ return _originalMDD; }
			set
			{ _originalMDD = value; }
		}
		public MetaDataDefinition NewMDD
		{
			get
			{ return _newMDD; }
			set
			{ _newMDD = value; }
		}
		public TableSchema Schema
		{
			get
			{ return _schema; }
			set
			{ _schema = value; }
		}
		public TableSchema UpdatedSchema
		{
			get
			{ return _updatedSchema; }
			set
			{ _updatedSchema = value; }
		}
		public CSVSchema UpdatedCSVSchema
		{
			get
			{ return _updatedCSVSchema; }
			set
			{ _updatedCSVSchema = value; }
		}
        /// <summary>
        /// Reads and writes the text box directly, so setting it raises TextChanged and re-runs
        /// validation.
        /// </summary>
        public string DataSourceCaption
        {
            get { return this.txtBoxDataSourceCaption.Text; }   
            set { this.txtBoxDataSourceCaption.Text = value ; }   	
        }
		public MetaDataUpdateInfo Mapper
		{
			get
			{ return _mapper; }
			set
			{ _mapper = value; }
		}
		public List<string> InvalidNames
		{
			get
			{ return _invalidNames; }
			set
			{ _invalidNames = value; }
		}

        /// <summary>
        /// Turns the Edit Dimensions button on or off.
        /// </summary>
        public bool EnablePropertiesDialog
        {
            get { return btnProperties.Enabled; }
            set { btnProperties.Enabled = value; }
        }
        public WizardTracer Tracer
        {
            get
            {
                return _tracer;
            }
            set
            {
                _tracer = value;
            }
        }
        public LevelFields FieldLevels
        {
            get { return _levelFields; }
            set { _levelFields = value; }
        }
        /// <summary>
        /// False when no database is set or its connection properties are not
        /// IDatabaseConnectionProperties; passed on to InfosourceInfo.
        /// </summary>
        public bool IsUsingDirectConnection
        {
            get
            {
                if (DB == null)
                {
                    return false;
                }
                if((DB.ConnectionProperties) is IDatabaseConnectionProperties)
                {
                    IDatabaseConnectionProperties prop = DB.ConnectionProperties as IDatabaseConnectionProperties;
                    return prop.IsUsingDirectConnection;
                }
                return false;
            }
        }

        /// <summary>
        /// Empty when no database is set or its connection properties are not
        /// IDatabaseConnectionProperties.
        /// </summary>
        public string ServiceId
        {
            get
            {
                if (DB == null)
                {
                    return string.Empty;
                }
                if ((DB.ConnectionProperties) is IDatabaseConnectionProperties)
                {
                    IDatabaseConnectionProperties prop = DB.ConnectionProperties as IDatabaseConnectionProperties;
                    return prop.ServiceId; 
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// -1 when no database is set or its connection properties are not
        /// IDatabaseConnectionProperties, the same value the file-based providers pass.
        /// </summary>
        public int Port
        {
            get
            {
                if (DB == null)
                {
                    return -1;
                }
                if ((DB.ConnectionProperties) is IDatabaseConnectionProperties)
                {
                    IDatabaseConnectionProperties prop = DB.ConnectionProperties as IDatabaseConnectionProperties;
                    return prop.Port;
                }
                return -1;
            }
        }
        /// <summary>
        /// Must be called before the hover tooltips or the properties dialog can work, since both
        /// use _env. OK is only enabled or disabled on the next name change, because validation is
        /// not re-run here.
        /// </summary>
        public void Init(Prism.Runtime.AES.Host.Environment environment, Button btnOK)
		{
			_env = environment;
            _okButton = btnOK;
			this.InitToolTips();
		}
        private void SetPics(bool isGoodDefault)
        {
            _picGood = ResourceExtractor.GetImage("StatusElements.Vi.png");
            _picBad = ResourceExtractor.GetImage("StatusElements.X.png");
            picNameFlag.Image = isGoodDefault ? _picGood : _picBad;
        }
        /// <summary>
        /// Picks the InfosourceInfo shape from NewMDD.Provider, compared case-insensitively. Excel,
        /// Microsoft Excel 2007 and CSV use the local machine name as server, with no direct
        /// connection, an empty service id and port -1. The listed server providers keep their
        /// names and use the connection properties. "microsoft sql server" is passed on as "sql".
        /// Any other provider gives null, which makes GenerateDataSourceDocument return null.
        /// </summary>
        private InfosourceInfo GetInfosourceInfo(MetaDataDeclaration mddc)
		{
			// Example: "Microsoft Excel 2007" lower-cases to "microsoft excel 2007" and matches
			// here, so this branch takes it.
			if (this.NewMDD.Provider.ToLower() == "Excel".ToLower() || this.NewMDD.Provider.ToLower() == "Microsoft Excel 2007".ToLower() || this.NewMDD.Provider.ToLower() == "CSV".ToLower())
			{
				return new InfosourceInfo(this.NewMDD.Provider, System.Environment.MachineName, this.NewMDD.Database, this.ConnectionName, this.UserName, this.Password, this.UseWindowsAuthentication, mddc, false,string.Empty ,- 1);
			} 
            else if (this.NewMDD.Provider.ToLower() == "sql" || this.NewMDD.Provider.ToLower() == "sql2005" || this.NewMDD.Provider.ToLower() == "MySql".ToLower() || this.NewMDD.Provider.ToLower() == "Oracle".ToLower() || this.NewMDD.Provider.ToLower() == "Access2007".ToLower() || this.NewMDD.Provider.ToLower() == "MSOlap8".ToLower() || this.NewMDD.Provider.ToLower() == "MSOlap9".ToLower() || this.NewMDD.Provider.ToLower() == "AmazonS3".ToLower() || this.NewMDD.Provider.ToLower() == "AmazonCloudFront".ToLower() || this.NewMDD.Provider.ToLower() == "ZohoCRM".ToLower() || this.NewMDD.Provider.ToLower() == "SQLite".ToLower() || this.NewMDD.Provider.ToLower() == "Google Spreadsheets".ToLower())
			{
                return new InfosourceInfo(this.NewMDD.Provider, this.ServerName, this.NewMDD.Database, this.ConnectionName, this.UserName, this.Password, this.UseWindowsAuthentication, mddc , this.IsUsingDirectConnection ,this.ServiceId , this.Port);
			}
			else if (this.NewMDD.Provider.ToLower() == "microsoft sql server")
			{
                return new InfosourceInfo("sql", this.ServerName, this.NewMDD.Database, this.ConnectionName, this.UserName, this.Password, this.UseWindowsAuthentication, mddc, this.IsUsingDirectConnection, this.ServiceId, this.Port);
			}
			else if (this.NewMDD.Provider.ToLower() == "excel")
			{
				return new InfosourceInfo("Excel", System.Environment.MachineName, this.NewMDD.Database, this.ConnectionName, this.UserName, this.Password, this.UseWindowsAuthentication, mddc, this.IsUsingDirectConnection, this.ServiceId, this.Port);
			}
			else
			{
				return null;
			}
		}
		private bool IsValidDataSourceName()
		{
			bool result = true;
			InformationSourceManagerDocument mgr = InformationSourceManagerDocument.GetManager();
			int infosourceDocumentIndex = 0;
			bool isFound = false;
			for (infosourceDocumentIndex = 0; infosourceDocumentIndex < mgr.Children.Count; infosourceDocumentIndex++)
			{
				if (mgr.Children[infosourceDocumentIndex].Title == this.ConnectionName)
				{
					isFound = true;
					break;
				}
			}
			if (!isFound)
			{
				return true;
			}
			int datasourceDocumentIndex = 0;
			for (datasourceDocumentIndex = 0; datasourceDocumentIndex < mgr.Children[infosourceDocumentIndex].Children.Count; datasourceDocumentIndex++)
			{
				if (mgr.Children[infosourceDocumentIndex].Children[datasourceDocumentIndex].Title == this.DataSourceCaption)
				{
					if (mgr.Children[infosourceDocumentIndex].Children[datasourceDocumentIndex] != DSD)
					{
						return false;
					}
				}
			}
			return result;
		}
        /// <summary>
        /// Maps a validation mode to the label text; any value not listed falls back to the valid
        /// text.
        /// </summary>
        private string GetValidationIndication(ValidationMode mode)
        {
            switch (mode)
            {
                case ValidationMode.InvalidNameAlreadyExist:
                    return INVALID_NAME_INDICATION_NAME_ALREADY_EXIST;
                case ValidationMode.InvalidNameEmpty:
                    return INVALID_NAME_INDICATION_EMPTY_NAME;
                case ValidationMode.Valid:
                    return VALID_NAME_INDICATION;
            }
            return VALID_NAME_INDICATION;
        }
        /// <summary>
        /// Both invalid modes show in red, and valid in green.
        /// </summary>
        private Color GetValidationColor(ValidationMode mode)
        {
            switch (mode)
            {
                case ValidationMode.InvalidNameEmpty:
                case ValidationMode.InvalidNameAlreadyExist:
                    return Color.Red;
                case ValidationMode.Valid:
                    return Color.Green;
            }
            return Color.Green;
        }
        /// <summary>
        /// An empty or whitespace-only name is tested first, so "   " gives InvalidNameEmpty.
        /// Otherwise the name is trimmed and lower-cased before the lookup, so "  Sales " is looked
        /// up as "sales".
        /// </summary>
        private ValidationMode GetValidationMode()
        {
            if (string.IsNullOrEmpty(this.txtBoxDataSourceCaption.Text) || string.IsNullOrEmpty(this.txtBoxDataSourceCaption.Text.Trim()))
            {
                return ValidationMode.InvalidNameEmpty; 
            }

            if(_invalidNames.Contains(this.txtBoxDataSourceCaption.Text.ToLower().Trim()))
            {
                return ValidationMode.InvalidNameAlreadyExist;
            }

            return ValidationMode.Valid;
        }
        /// <summary>
        /// Applies one validation result to the label colour and text, the flag image and, once
        /// Init has supplied it, the OK button.
        /// </summary>
        private void InvalidateValidationIndications()
        {
            ValidationMode mode = GetValidationMode();
            this.lblErrorMessage.ForeColor = this.GetValidationColor(mode);
            this.lblErrorMessage.Text = this.GetValidationIndication(mode); 
            this.picNameFlag.Image = mode == ValidationMode.Valid ? _picGood : _picBad; 
            if (_okButton != null)
            {
                _okButton.Enabled = mode == ValidationMode.Valid;
            }
        }
		/// <summary>
		/// Builds a new information source that holds one data source. It returns null when the
		/// manager is unavailable or the provider is not handled by GetInfosourceInfo. The returned
		/// document is the first child of the created information source, and only when the command
		/// was not aborted, raised no exception and reports it ran.
		/// </summary>
		public DataSourceDocument GenerateDataSourceDocument()
		{
			if (!InformationSourceManagerDocument.IsAvailable)
			{
				return null;
			}
			InformationSourceManagerDocument isManager = InformationSourceManagerDocument.GetManager();

			MetaDataDeclaration mdc = new MetaDataDeclaration();
			// With no edited definition yet, the original is copied under the caption; otherwise
			// the edited one is wrapped again, so each call builds a fresh definition carrying the
			// current caption.
			if (NewMDD == null)
			{
				NewMDD = new MetaDataDefinition(OriginalMDD, DataSourceCaption);
			}
            else
            {
                NewMDD = new MetaDataDefinition(NewMDD, DataSourceCaption); 
            }
			mdc.Definitions.Add(NewMDD);

            InfosourceInfo infosourceInfo = this.GetInfosourceInfo(mdc);

			if (infosourceInfo == null)
			{
				return null;
			}

            AddInformationSourceCommand cmd = isManager.CreateCommand("AddInformationSource") as AddInformationSourceCommand;
		
			cmd.Env = _env;
            if (_tracer != null)
            {
                cmd.Tracer = _tracer;
                // Counts come from NewMDD: all its dimensions, and the measures in the first level
                // of the first measure dimension.
                cmd.Tracer.DimensionsCreated = NewMDD.Dimensions.Count;
                cmd.Tracer.MeasuresCreated = NewMDD.MeasureDimensions[0].Levels[0].Measures.Count;
                cmd.Tracer.Result = WizardTracer.RESULT.SUCCEEDED;
                // The tracer is marked SUCCEEDED and ended before the command runs, so its result
                // does not depend on what Execute does.
                cmd.Tracer.End();
            }
			cmd.Execute(infosourceInfo);

			bool cmdOk = ! (cmd.ExecutionAborted || cmd.ExecutionException ) && cmd.AlreadyExecuted;
            
			DataSourceDocument dsdImported = null;

			if (cmdOk)
			{
				dsdImported = (DataSourceDocument)(cmd.InformationSourceDocument.Children[0]);
			}
			return dsdImported;
		}
        /// <summary>
        /// Adds the data source to an existing information source through that document's
        /// "ISD.AddDatasources" command. NewMDD is rebuilt under the caption in the same way as in
        /// the other overload. The command's DataSourceDocument is returned without checking
        /// whether execution succeeded.
        /// </summary>
        public DataSourceDocument GenerateDataSourceDocument(InformationSourceDocument isd)
        {
            if (NewMDD == null)
            {
                NewMDD = new MetaDataDefinition(OriginalMDD, DataSourceCaption);
            }
            else
            {
                NewMDD = new MetaDataDefinition(NewMDD, DataSourceCaption);
            }
             AddDatasourcesCommand cmd = isd.CreateCommand("ISD.AddDatasources") as AddDatasourcesCommand;

			cmd.Env = _env;
            if (_tracer != null)
            {
                cmd.Tracer = _tracer;
                cmd.Tracer.DimensionsCreated = NewMDD.Dimensions.Count;
                cmd.Tracer.MeasuresCreated = NewMDD.MeasureDimensions[0].Levels[0].Measures.Count;
                cmd.Tracer.Result = WizardTracer.RESULT.SUCCEEDED;
                cmd.Tracer.End();
            }
			cmd.Execute(NewMDD);
			 DataSourceDocument importedDSD = cmd.DataSourceDocument;
			return importedDSD;
		}
       /// <summary>
       /// Applies the layout shared by both name tooltips: the given type, mouse-over allowed,
       /// shown below and to the left.
       /// </summary>
       private void SetToolTipAppearance(TooltipData ttipdata , TooltipType color)
        {
            ttipdata.TooltipType = color;
            ttipdata.AllowMouseOver = true;
            ttipdata.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            ttipdata.HorizontalAlignment = TooltipHorizontallAlignment.Left;
        }
        private TooltipData GetToolTipValidConnectionName()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendText(sb, "Valid Data Source Name");
            TooltipData ret = new TooltipData(sb.ToString());
            SetToolTipAppearance(ret, TooltipType.GoodMessage);
            return ret;
        }
        private TooltipData GetToolTipInvalidConnectionName()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendText(sb, "Invalid Data Source Name");
            TooltipData ret = new TooltipData(sb.ToString());
            SetToolTipAppearance(ret, TooltipType.BadMessage);
            return ret;
        }
        /// <summary>
        /// Builds both tooltips once; the hover handler only chooses between them.
        /// </summary>
        public void InitToolTips()
        {
            _toolTipValid = GetToolTipValidConnectionName();
            _toolTipInvalid = GetToolTipInvalidConnectionName();
        }
        /// <summary>
        /// The tooltip shown follows the current validation mode, so it always matches the flag
        /// image.
        /// </summary>
        private void picNameFlag_MouseHover(object sender, EventArgs e)
        {
            if (_env == null)
            {
                return;
            }
            _env.TooltipManager.Show(GetValidationMode() == ValidationMode.Valid ? _toolTipValid : _toolTipInvalid);
        }

        private void picNameFlag_MouseLeave(object sender, EventArgs e)
        {
            if (_env == null)
            {
                return;
            }
            _env.TooltipManager.Hide();
        }

        /// <summary>
        /// Records a "New Datasource" select step for the provider, creating the tracer on first
        /// use and appending to it after that.
        /// </summary>
        private void StepIn()
        {
            _currentStep = new Step("New Datasource", Step.ActionOperation.Select, _provider);

            if (_tracer == null)
            {
                _tracer = new WizardTracer(_currentStep);
            }
            else
            {
                _tracer.AddStep(_currentStep);
            }
        }
        /// <summary>
        /// Sends the current state to the properties dialog and reads the results back. NewMDD is
        /// saved first and falls back to OriginalMDD, so the dialog always gets a definition. On OK
        /// the dialog's mapper is kept, and its definition is adopted only when there is no mapper
        /// and the mode is not EDIT. On any other result NewMDD goes back to the saved value, which
        /// may be null.
        /// </summary>
        private void btnProperties_Click(object sender, EventArgs e)
		{
            DatasourcePropertiesViewArgs dsProps = new DatasourcePropertiesViewArgs();
            MetaDataDefinition originalMDD = this.NewMDD;
			if (NewMDD == null)
			{
                NewMDD = OriginalMDD;
			}
			dsProps.Mode = Mode;
			dsProps.Provider = Provider;
			dsProps.MDD = NewMDD;
			dsProps.DB = _db;
			dsProps.DBServer = _dbServer;
			dsProps.Schema = Schema;
			dsProps.UpdatedSchema = UpdatedSchema;
			dsProps.UpdatedCSVSchema = UpdatedCSVSchema;
			dsProps.DSD = DSD;
            dsProps.Tracer = this._tracer;
            dsProps.FieldLevels = this.FieldLevels;
			PrismDialogResultArgs args = _env.FrameManager.ShowFloatingModal(typeof(DatasourcePropertiesView), this.ParentForm, dsProps);
            // A step is recorded whenever the dialog closes, whatever result it returned.
            StepIn();
			if (args.DialogResult == DialogResult.OK)
			{
				_mapper = dsProps.Mapper;
                if (this._mapper == null && this.Mode != MasterWizardData.MODES.EDIT)
                {
                    this.NewMDD = dsProps.MDD; 
                }
			}
			else
			{
                this.NewMDD = originalMDD;
			}
		}
        
        private void txtBoxDataSourceCaption_TextChanged(object sender, EventArgs e)
        {
            InvalidateValidationIndications();
        }
    }
}
