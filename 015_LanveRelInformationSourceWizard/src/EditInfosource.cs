/*
 * Edits the connection settings of an existing information source. ExecutionBody reads the
 * document and the optional new-user flag, then dispatches on the lower-cased provider name. The
 * four file-based providers go to the connection properties view; every other provider goes to the
 * connect-to-database view in EDIT or NEW_USER mode. Both paths prefill the view arguments from
 * the document, show the view modally and close any connection it left open. On OK they build an
 * InfosourceInfo, run the document's UpdateConnectionInformationCommand and set Result to the
 * document. Both paths end the tracer whether or not the user confirmed.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using Prism.Runtime.Common;

namespace LanveRel.InformationSourceWizard
{
    [CommandSettings("ISW_EditInfosource")]
    [MessageParameter(PARAM_INFO_SOURCE, typeof (InformationSourceDocument), false)]
    [MessageParameter(PARAM_IS_NEW_USER, typeof (bool), true)]
    public class EditInfosource : Message
    {
        #region Parameters

        public const string PARAM_INFO_SOURCE = "IS";
        public const string PARAM_IS_NEW_USER = "NEW_USER";

        #endregion

        #region Constructor

        public EditInfosource()
            : base(null)
        {
            SaveExecutingEnvironment = true;
        }

        private EditInfosource(Messenger doc)
            : base(doc)
        {
            SaveExecutingEnvironment = true;
        }

        /// <summary>
        /// File-based path: the document's Database value is used as the file name, and the file
        /// name is later passed as both the location and the database of the new connection info.
        /// </summary>
        private void EditFileProvider(InformationSourceDocument currISD)
        {
            ConnectionPropertiesViewArgs args = new ConnectionPropertiesViewArgs();
            args.ConnectionName = currISD.Title;
            args.UserName = currISD.LoginData.User;
            args.Password = currISD.LoginData.Password;
            args.FileName = currISD.Database;
            args.Provider = currISD.Provider;
            args.Mode = MasterWizardData.MODES.EDIT;
            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), args);
            // The connection the view may have opened is closed on every outcome, before the OK
            // check, so a cancelled edit leaves no connection open.
            if (args.DB != null && args.DB.IsConnected)
                args.DB.CloseConnection();
            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Anonymous login is flagged only when both user name and password are empty
                // strings; a null value does not count as empty here.
                InfosourceInfo info = new InfosourceInfo(currISD.Provider, args.FileName, args.FileName, args.ConnectionName,
                                                         args.UserName, args.Password, (args.UserName == string.Empty && args.Password == string.Empty), null, false, string.Empty, -1);
                // The connection properties come from the view's database object when one exists;
                // otherwise InfosourceInfo keeps whatever it holds by default.
                if (args.DB != null)
                    info.ConnectionProperties = args.DB.ConnectionProperties;
                UpdateConnectionInformationCommand command =
                    currISD.CreateCommand(Commands.CommandsKeys.UPDATE_CONN_INFO_CMD) as UpdateConnectionInformationCommand;
                command.Env = _env;
                command.Execute(info);
                Result = new object[] { currISD };
                // Marking the tracer FINISHED happens only on OK, so a cancelled run is ended
                // without that result.
                args.Tracer.Result = LanveRel.InformationSourceManager.Tools.WizardTracer.RESULT.FINISHED;
            }
            // Result is assigned only inside the OK branch, so a cancelled edit leaves it unset.
            args.Tracer.End();
        }

        /// <summary>
        /// If the InfosourceDocument is pointing to remote Abacus Cloud Service, return the Cloud Database Name.
        /// </summary>
        /// <param name="isd">The InfosourceDocument</param>
        /// <returns>The Cloud Database Name as the Infosource's Database Alias</returns>
        private string GetDatabaseAlias(InformationSourceDocument isd) {
            // The comparison is case-insensitive: "ABACUS" and "abacus" both match.
            bool isAbacus = isd.Provider.ToLower() == "Abacus".ToLower();

            if (!isAbacus) {
                // Arbitrary Database
                return isd.Database;
            }

            // Requires at least one data source on the document; the alias is taken from the cloud
            // data of the first one.
            return isd.Datasources[0].AbacusData.Cloud.Name;
        }

        /// <summary>
        /// Server path. The mode chosen in ExecutionBody decides whether the view edits the
        /// connection or registers a new user.
        /// </summary>
        private void EditServerProvider(InformationSourceDocument currISD, ConnectToDatabaseArgs.MODES mode)
        {
            ConnectToDatabaseArgs args = new ConnectToDatabaseArgs();
            args.ConnectionName = currISD.Title;
            args.DatabaseName = currISD.Database;
            // For most providers the alias equals DatabaseName; only Abacus sources get the cloud
            // name instead.
            args.DatabaseAlias = this.GetDatabaseAlias(currISD);
            args.Mode = mode;
            args.Provider = currISD.Provider;
            args.UserName = currISD.LoginData.User;
            args.Password = currISD.LoginData.Password;
            args.ServerLocation = currISD.Server;
            args.Provider = currISD.Provider;
            args.IsCalledFromBIStudio = true;
            args.IsUsingDirectConnection = currISD.IsUsingDirecConnection;
            args.ServiceId = currISD.ServiceId;
            args.Port = currISD.Port;
            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof(ConnectToDataBaseView), args);
            if (args.DB != null && args.DB.IsConnected)
                args.DB.CloseConnection();
            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                InfosourceInfo info = new InfosourceInfo(args.Provider, args.ServerLocation, args.DatabaseName, args.ConnectionName,
                                                         args.UserName, args.Password, (args.UserName == string.Empty && args.Password == string.Empty), null, args.IsUsingDirectConnection, args.ServiceId, args.Port);
                // When the view left a live database object, its connection properties are reused
                // as they are.
                if (args.DB != null)
                {
                    info.ConnectionProperties = args.DB.ConnectionProperties;
                }
                else
                {
                    //  If args.DB is null, we can get the connection from the provider service.
                    Prism.Libraries.QuestionComposition.Databases.IDatabaseConnectionProperties conProp = ProvidersService.GetConnectionProperties(currISD.Provider) as Prism.Libraries.QuestionComposition.Databases.IDatabaseConnectionProperties;

                    if (conProp != null)
                    {
                        conProp.Server = args.ServerLocation;
                        conProp.UserName = args.UserName;
                        conProp.Password = args.Password;
                        conProp.Database = args.DatabaseName;
                        conProp.IsUsingDirectConnection = args.IsUsingDirectConnection;
                        conProp.ServiceId = args.ServiceId;
                        conProp.Port = args.Port;
                        info.ConnectionProperties = conProp as Prism.Libraries.QuestionComposition.Databases.ConnectionProperties;
                    }
                }

                UpdateConnectionInformationCommand command =
                    currISD.CreateCommand(Commands.CommandsKeys.UPDATE_CONN_INFO_CMD) as UpdateConnectionInformationCommand;
                command.Env = _env;
                // The command applies the new info to currISD itself, which is why the same
                // document is returned as Result.
                command.Execute(info);
                Result = new object[] { currISD };
                args.Tracer.Result = LanveRel.InformationSourceManager.Tools.WizardTracer.RESULT.FINISHED;

            }
            // The tracer is ended on OK and on cancel alike.
            args.Tracer.End();
        }

        #endregion

        #region Receiving Data

        protected override void SetData(params object[] args)
        {
        }

        #endregion

        #region Key

        public const string Key = "ISW_EditInfosource";

        #endregion

        #region Execution body

        public override void ExecutionBody()
        {
            // Retreiving data from the message parameters.
            InformationSourceDocument currISD = GetValue(PARAM_INFO_SOURCE) as InformationSourceDocument;
            // EDIT is the default; NEW_USER applies only when the optional flag is present and
            // true.
            ConnectToDatabaseArgs.MODES mode = ConnectToDatabaseArgs.MODES.EDIT;
            object result = GetValue(PARAM_IS_NEW_USER);
            if (result != null && (bool)GetValue(PARAM_IS_NEW_USER))
                mode = ConnectToDatabaseArgs.MODES.NEW_USER;
            // Provider names are matched in lower case, so "CSV" and "csv" both take the file
            // path.
            switch (currISD.Provider.ToLower())
            {
                case "csv":
                case "excel":
                case "microsoft excel 2007":
                case "access2007":
                    EditFileProvider(currISD);
                    break;
                default:
                    EditServerProvider(currISD, mode);
                    break;
            }
        }

        #endregion

        #region Clone


        public override object Clone()
        {
            return new EditInfosource(Document);
        }

        #endregion
    }
}
