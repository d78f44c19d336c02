/*
 * Runs when the ISW_AppendFile message executes. It lets the user pick a spreadsheet or delimited
 * text file, opens it through the connection-properties dialog, builds a metadata definition for
 * it and loads it through the properties wizard handler. On success it appends the loaded table
 * schema to the data source document passed as the message parameter. One MasterWizardData
 * instance carries the connection, file and metadata state from the dialog through the handler to
 * the append command. The method stops early if the file dialog is cancelled or the dialog leaves
 * no connected database.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;

using Prism.Libraries.QuestionComposition.Databases;

using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.CSV;


using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[CommandSettings(Key),
        MessageParameter(PARAM_DATA_SOURCE_DOCUMENT, typeof(DataSourceDocument), false)]
	public class AppendFile :
		Message
	{
        /// <summary>
        /// [Required]
        /// [DataSourceDocument]
        /// </summary>
        public const string PARAM_DATA_SOURCE_DOCUMENT = "DATA_SOURCE_DOCUMENT";
        /// <summary>
        /// Registered through CommandSettings as the key this message is sent under.
        /// </summary>
        public const string Key = "ISW_AppendFile";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="AppendFile"></see>
        /// </summary>
        public AppendFile() : base(null)
		{
            // Set in both constructors, so instances built by Clone carry the same setting as new
            // ones.
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private AppendFile(Messenger doc) : base(doc)
		{
            this.SaveExecutingEnvironment = true;
		}




        /// <summary>
        /// Do not call it data from here
        /// </summary>
        /// <param name="args">not used</param>
        protected override void SetData(params object[] args)
		{
		}

        /// <summary>
        /// This is invoked only once (at time zero) thus subsequent triggerings will do nothing
        /// </summary>
        public override void ExecutionBody()
        {
            // Shared carrier filled step by step below and read by the handler and the append
            // command.
            MasterWizardData args = new MasterWizardData();
            args.MODE = MasterWizardData.MODES.APPEND;
            // The cast yields null when the parameter is absent or of another type; the document
            // is only used on the success path.
            args.DSD = this.GetValue(PARAM_DATA_SOURCE_DOCUMENT) as DataSourceDocument;

            // Bound to the executing environment and used later to load the chosen file.
            PropertiesWizardHandler propertiesWizardHandler = new PropertiesWizardHandler(this._env);
            NewConnection connectionView = new NewConnection(args,this._env);

            // Without a parent window argument, the dialog is shown modally over the active
            // window.
            System.Windows.Forms.OpenFileDialog s = new System.Windows.Forms.OpenFileDialog();
            s.Title = "Open";
            // Filter entries alternate between a label and its semicolon-separated patterns, all
            // joined by '|'; the first pair, which covers every supported extension, is selected
            // by default.
            s.Filter =
                "All Supported Files (*.txt; *.csv; *.xlsx; *.xls)|*.txt;*.csv;*.xlsx;*.xls" +
                "|All Excel Files (*.xlsx; *.xlsx)|*.xlsx;*.xls|Excel 2007 Files (*.xlsx)|*.xlsx|Excel 2003 Fiels (*.xls)|*.xls" +
                "|All Delimited Files (*.txt; *.csv)|*.txt;*.csv|Text Files (*.txt)|*.txt|CSV Files (*.csv)|*.csv";

            // Cancelling ends the message before any connection is opened, so nothing needs
            // closing.
            if (s.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            //check the filename contained extension and set choice accordingly
            string providerName = string.Empty;

            // Case-insensitive suffix checks: "Data.XLS" gives "Excel", "report.xlsx" gives
            // "Microsoft Excel 2007" (it does not end in "xls"), "list.txt" or "a.csv" give "CSV";
            // any other name leaves the provider empty.
            if (s.FileName.ToLower().EndsWith("xls"))
            {
                providerName = "Excel";
            }
            else if (s.FileName.ToLower().EndsWith("xlsx"))
            {
                providerName = "Microsoft Excel 2007";
            }
            else if (s.FileName.ToLower().EndsWith("txt") || s.FileName.ToLower().EndsWith("csv"))
            {
                providerName = "CSV";
            }


            // The dialog reports back through this object; after it closes, DB holds the opened
            // database, or stays null if none was opened.
            ConnectionPropertiesViewArgs propsArgs = new ConnectionPropertiesViewArgs();
            propsArgs.Provider = providerName;
            propsArgs.DB = null;
            propsArgs.FileName = s.FileName;
            propsArgs.ConnectionName = string.Empty;
            propsArgs.UserName = null;
            propsArgs.Password = null;
            propsArgs.Mode = MasterWizardData.MODES.APPEND;
            // Blocks until the connection-properties dialog is closed.
            this._env.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), null, new object[] { propsArgs });


            // Stops unless the dialog produced a database that is still connected.
            if (propsArgs.DB == null || !propsArgs.DB.IsConnected)
                return;


            // Values are read back from the dialog because the user may have changed the provider,
            // connection name or credentials there.
            args.DataBase = propsArgs.DB;
            args.Provider = propsArgs.Provider;
            args.FileName = propsArgs.FileName;
            args.ConnectionName = propsArgs.ConnectionName;
            args.UserName = propsArgs.UserName;
            args.Password = propsArgs.Password;

            // DataBaseServer is not assigned anywhere in this method before this call.
            args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(args.Provider, args.FileName, args.DataBase, args.DataBaseServer, args.ConnectionName);


            // Starts as FAIL so an empty or unmatched provider skips both loaders and the append.
            WizardHandler.result result = WizardHandler.result.FAIL;


            // Both sides are lowercased, making the provider match case-insensitive.
            if (providerName.ToLower() == "CSV".ToLower())
            {
                result = propertiesWizardHandler.LoadCSV(args, null);
            }

            else if (providerName.ToLower() == "Excel".ToLower() ||
                providerName.ToLower() == "Microsoft Excel 2007".ToLower())
            {
                // Both Excel provider names go through the spreadsheet loader.
                result = propertiesWizardHandler.LoadSpreadSheet(args, null);
            }


            // The tracer, if one was created during loading, is ended whatever the load result.
            if (args.Tracer != null)
            {
                args.Tracer.End();
            }



            // Only a successful load appends: the document's "DSD.Append" command receives the
            // open database and the schema from the metadata definition.
            if (result == WizardHandler.result.SUCCESS)
            {
                AppendToDatasourceCommand command = args.DSD.CreateCommand("DSD.Append") as AppendToDatasourceCommand;
                command.Env = _env;
                command.Execute(args.DataBase, args.MDD.TableSchema);

            }


            // Reached after every load attempt, so the connection opened by the dialog is closed
            // whether or not the append ran.
            if (args.DataBase.IsConnected)
            {
                args.DataBase.CloseConnection();
            }
        }








        /// <summary>
        /// Allows the implementation of a proper cloning in order to create a new instance of this Message
        /// </summary>
        /// <returns>A ICloneable copy of this instance.</returns>
        public override object Clone()
		{
            // Clones share the current document and set the same environment flag.
            return new AppendFile(this.Document);
		}

	}//eoc
}//eons
