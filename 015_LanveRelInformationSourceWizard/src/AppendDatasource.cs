using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSourceWizard.Views.NewConnection;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[CommandSettings(Key),
        MessageParameter(PARAM_DATA_SOURCE_DOCUMENT, typeof(DataSourceDocument), false)]
	public class AppendDatasource :
		Message
	{
        /// <summary>
        /// [Required]
        /// [DataSourceDocument]
        /// </summary>
        public const string PARAM_DATA_SOURCE_DOCUMENT = "DATA_SOURCE_DOCUMENT";
        public const string Key = "ISW_AppendDatasource";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="AppendDatasource"></see>
        /// </summary>
        public AppendDatasource() : base(null)
		{
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private AppendDatasource(Messenger doc) : base(doc)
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
            // The modal wizard fills this object in place, so it is read again after the dialog
            // closes to get the tracer, result, database and schema.
            MasterWizardData args = new MasterWizardData();
            args.Databases = new List<string>();
            args.Files = new List<string>();
            args.BusinessApplications = new List<string>();

            // APPEND mode with the target document lets the wizard attach new data to an existing
            // source instead of creating one.
            args.MODE = MasterWizardData.MODES.APPEND;
            args.DSD = this.GetValue(PARAM_DATA_SOURCE_DOCUMENT) as DataSourceDocument;

            // These names are matched as provider keys elsewhere, so their spelling and case must
            // stay as written.
            args.Databases.Add("Oracle");
            args.Databases.Add("sql");
            args.Databases.Add("sql2005");
            args.Databases.Add("MySql");
            args.Databases.Add("Access2007");

            args.Files.Add("Excel");
            args.Files.Add("CSV");

            args.BusinessApplications.Add("AmazonS3");
            args.BusinessApplications.Add("Google Spreadsheets");

            
            // ShowFloatingModal blocks until the wizard closes, so everything below sees the final
            // state of args.
            this._env.FrameManager.ShowFloatingModal(typeof(NewConnectionView), new object[] { args });


            // The tracer is ended on every outcome, success or not, before any append is
            // attempted.
            if (args.Tracer != null)
            {
                args.Tracer.End();
            }


            // Only a successful wizard run is appended; DataBase and MDD are expected to be set by
            // then, since they are dereferenced without checks.
            if (args.Result == MasterWizardData.RESULT.SUCCESS)
            {
                AppendToDatasourceCommand command = args.DSD.CreateCommand("DSD.Append") as AppendToDatasourceCommand;
                command.Env = _env;
                command.Execute(args.DataBase, args.MDD.TableSchema);

            }

        }







        /// <summary>
        /// Allows the implementation of a proper cloning in order to create a new instance of this Message
        /// </summary>
        /// <returns>A ICloneable copy of this instance.</returns>
        public override object Clone()
		{
            // The clone shares the same Document, so parameters set on it reach the copy.
            return new AppendDatasource(this.Document);
		}

	}//eoc
}//eons
