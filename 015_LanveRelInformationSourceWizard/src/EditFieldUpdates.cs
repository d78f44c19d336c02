/*
 * Handles the ISW_EditFieldUpdates message: it reopens the live origin of an existing data source,
 * reads the current table schema, compares it with the schema stored in the data source's
 * definition and, when they differ, shows a modal view for managing the field differences.
 * OpenAndSetSchemaAndDb picks a server type from the provider name, opens the database and reads
 * the updated schema, retrying after a credentials prompt when authentication fails.
 * CreateUpdatedDefaultMDD then derives a new metadata definition from the stored one combined with
 * the updated schema. A single MasterWizardData instance carries connection data, schemas and
 * differences through these steps and into the view, and the connection is closed after the view
 * returns.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Controls;

using LanveRel.InformationSourceWizard.Views;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;

using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[CommandSettings(Key),
        MessageParameter(PARAM_INFO_SOURCE, typeof(DataSourceDocument), false)]
	public class EditFieldUpdates :
		Message
	{
        /// <summary>
        /// [Required]
        /// </summary>
        public static readonly string PARAM_INFO_SOURCE_Type = typeof(DataSourceDocument).ToString();

        /// <summary>
        /// [Required]
        /// [DataSourceDocument]
        /// </summary>
        public const string PARAM_INFO_SOURCE = "IDS";
        /// <summary>
        /// Also used to tag exception reports as "Wizard." plus this key.
        /// </summary>
        public const string Key = "ISW_EditFieldUpdates";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="EditFieldUpdates"></see>
        /// </summary>
        public EditFieldUpdates() : base(null)
		{
            // Set in both constructors, so instances built by Clone carry the same setting.
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private EditFieldUpdates(Messenger doc) : base(doc)
		{
            this.SaveExecutingEnvironment = true;
		}




        /// <summary>
        /// Return true if the given DSD can be edited.
        /// </summary>
        private bool ValidDataSource(DataSourceDocument dsd)
        {
            // A data source without a stored table schema has nothing to compare the live schema
            // against, so ExecutionBody refuses it with an error box.
            return dsd.DataSource.TableSchema != null;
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
			// The cast yields null when the parameter holds another type.
			DataSourceDocument ids = this.GetValue(PARAM_INFO_SOURCE) as DataSourceDocument;

            if (!ValidDataSource(ids))
            {
                // BrandStringFormatter fills {0} in the message with the brand name.
                this._env.FrameManager.ShowErrorMessageBox(
                    Prism.Runtime.Base.Branding.BrandStringFormatter.Convert(new string[] {
                        "Cannot perform this operation:\n\nThis DataSource was created with a very old beta version of {0}.",
                        Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism
                        }),
                    "Failed to Edit",
                    System.Windows.Forms.MessageBoxButtons.OK);

                // Stops before any connection is attempted.
                return;
            }



            // Seeded from the data source and its parent information source: connection title,
            // stored credentials, database or file name and provider.
            MasterWizardData args = new MasterWizardData();
            
            args.DSD = ids;
            args.ISD = ids.Parent;
            
            args.ConnectionName = args.ISD.Title;

            args.MODE = MasterWizardData.MODES.EDIT;

            args.UserName = args.ISD.LoginData.User;
            args.Password = args.ISD.LoginData.Password;

            args.FileName = args.ISD.Database;
            args.Provider = args.ISD.Provider;

            
            // False means the data is local, no server or database could be built, or an error or
            // cancelled credentials prompt ended the attempt; in those cases nothing further
            // happens here.
            if (OpenAndSetSchemaAndDb(args))
            {
                // Needs DataBase and UpdatedSchema, both set by the call above.
                CreateUpdatedDefaultMDD(args);

                // Stored schema versus live schema, with fields paired by automatic matching; the
                // result is kept on args for the view.
                args.FieldDifferences = args.DSD.Definition.TableSchema.Compare(args.UpdatedSchema, Prism.Libraries.QuestionComposition.Databases.TableSchemaDifferencesHandler.MatchTypes.ByAutoMatch);

                // Identical structures end the message with a notice and no view.
                if (args.FieldDifferences.HasIdenticalFields)
                {
                    this._env.FrameManager.ShowInfoMessageBox("No changes were identified in the data source structure", "Notice");
                    return;
                }
                // The view works on the same args, so anything it sets, such as the tracer, is
                // visible after it returns.
                this._env.FrameManager.ShowFloatingModal(typeof(ManageFieldDifferencesView), new object[] { args });

                // Only a tracer left running by the view is ended here; a failure result also
                // sends its report.
                if (args.Tracer != null && !args.Tracer.HasEnded)
                {
                    args.Tracer.End();

                    if (args.Tracer.Result == LanveRel.InformationSourceManager.Tools.WizardTracer.RESULT.FAILURE)
                    {
                        args.Tracer.SendReport();
                    }
                }

                // Closes the connection opened in OpenAndSetSchemaAndDb once the view is done.
                if (args.DataBase != null && args.DataBase.IsConnected)
                {
                    args.DataBase.CloseConnection();
                }
            }
		}

        /// <summary>
        /// creates an updated instance of the MMD.
        /// </summary>
        private void CreateUpdatedDefaultMDD(MasterWizardData args)
        {
            // The stored definition serves as the template for every setting except the schema.
            MetaDataDefinition template = args.DSD.Definition;

            // Name, physical name, provider and original database and table come from the
            // template; the schema is the one just read from the live source.
            args.MDD = new MetaDataDefinition(
                template.Name,
                template.PhysicalName,
                template.Provider,
                template.OriginalDatabase,
                template.OriginalTable,
                args.UpdatedSchema
                );

            // Header-row, skipped-row and culture settings are copied so the new definition reads
            // rows exactly as the old one did.
            args.MDD.FirstRowAsFieldsName = template.FirstRowAsFieldsName;
            args.MDD.IgnoreFirstRows = template.IgnoreFirstRows;
            args.MDD.IgnoreLastRows = template.IgnoreLastRows;
            args.MDD.IgnoreRowsStartsWith = template.IgnoreRowsStartsWith;
            args.MDD.IgnoreRowsContains = template.IgnoreRowsContains;
            args.MDD.Culture = template.Culture;

            // The database gets the same culture so values are parsed consistently with the
            // definition.
            args.DataBase.Culture = template.Culture;


            // Builds the dimensions for the new definition.
            DimensionsWizardHandler handler = new DimensionsWizardHandler(); ;


            // Server-side definitions take their dimensions and measures from the open database;
            // others get default dimensions built without a database.
            if (args.MDD.OnServer)
            {
                handler.OLAP_CreateDimensionsAndMeasures(args.MDD, args.DataBase);
            }
            else
            {
                handler.CreateDefaultDimensions(args.MDD, null);
            }
        }


        /// <summary>
        /// Attemps to open the data and access Schema.
        /// </summary>
        private bool OpenAndSetSchemaAndDb(MasterWizardData Args)
        {
            // Locally stored data has no live origin to reopen, so it returns false without any
            // message.
            if (Args.DSD.DataSource.HasLocalData)
                return false;

            // Never set to true, so the loop below ends only through one of its returns.
            bool isRetry = false;

            // Repeats only after an authentication failure where the user entered new credentials;
            // every other path returns.
            while (!isRetry)
            {

                // Runs again on each retry, so the server object is rebuilt with the newest
                // credentials.
                try
                {
                    // Provider names are compared case-insensitively; an unmatched provider leaves
                    // DataBaseServer as it was.
                    if (Args.Provider.ToLower() == "AmazonS3".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.AmazonS3.S3Server(Args.UserName, Args.Password);
                    }
                    else if (Args.Provider.ToLower() == "ZohoCRM".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.ZohoCRM.ZohoCRMServer(Args.UserName, Args.Password);
                    }
                    else if (Args.Provider.ToLower() == "MSOlap8".ToLower())
                    {
                        // This provider is built from the server name only, with no credentials.
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.AnalysisServices.AnalysisServices8Server(Args.ISD.Server);
                    }
                    else if (Args.Provider.ToLower() == "MSOlap9".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.AnalysisServices.AnalysisServices9Server(Args.ISD.Server, Args.UserName, Args.Password);
                    }
                    else if (Args.Provider.ToLower() == "Google Spreadsheets".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets.GSpreadsheetServer(Args.UserName, Args.Password);
                    }
                    else if (Args.Provider.ToLower() == "MySql".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.MySQL.MySQLServer(Args.ISD.Server, Args.UserName, Args.Password);
                    }
                    else if (Args.Provider.ToLower() == "Oracle".ToLower())
                    {
                        // Besides server and credentials, the Oracle server also takes the
                        // direct-connection flag, service id and port from args.
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.Oracle.OracleServer(Args.ISD.Server, Args.UserName, Args.Password, Args.IsUsingDirectConnection,Args.ServiceId,Args.Port);
                    }
                    else if (Args.Provider.ToLower() == "sql".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.SqlServer.SqlServer8Server(Args.ISD.Server, Args.UserName, Args.Password);
                    }
                    else if (Args.Provider.ToLower() == "sql2005".ToLower())
                    {
                        Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.SqlServer2005.SqlServer9Server(Args.ISD.Server, Args.UserName, Args.Password);
                    }



                    // Fails when there is neither a database nor a server; when a server exists,
                    // the database is fetched from it by the parent's stored database name.
                    if(Args.DataBase == null && Args.DataBaseServer == null)
                        return false;
                    else if(Args.DataBaseServer != null)
                        Args.DataBase = Args.DataBaseServer.GetDatabase(Args.ISD.Database);


                    // Reads the live schema for the table named in the stored schema and casts it
                    // to the concrete schema type.
                    Args.DataBase.OpenConnection();
                    Args.UpdatedSchema = (Prism.Libraries.QuestionComposition.Databases.TableSchema)Args.DataBase.GetTableSchema(Args.DSD.DataSource.TableSchema.TableName);




                    // Only server-side definitions rebuild their level fields.
                    if (Args.DSD.Definition.OnServer)
                    {
                        // A fresh collection of level fields is filled on each attempt.
                        Args.LevelFields = LevelsWizardHandler.CreateLevelFields();

                        bool hadChanges = false;

                        for (int i = 0; i < Args.UpdatedSchema.DataColumns.Count; i++)
                        {
                            Prism.Libraries.QuestionComposition.Databases.DataColumn field = Args.UpdatedSchema.DataColumns[i];

                            // Numeric columns are keyed by their OLAP measure unique name, the
                            // others by the plain column name.
                            string name = field.IsNumeric ? DimensionsWizardHandler.OLAP_GetMeasureUniqueName(field.Name) : field.Name;

                            Levels levels = Args.LevelFields.Add(name, field.DataType); // "name" will be a unique name for the MS OLAP (ie.. [@ABC])

                            //pull from remote database's
                            List<Prism.Libraries.QuestionComposition.Databases.IDataColumn> alevels = null;

                            // Levels are fetched from the server only for non-numeric columns.
                            if (!field.IsNumeric)
                            {
                                alevels = (Args.DataBase as Prism.Libraries.QuestionComposition.Databases.AnalysisServices.AnalysisServices8Database).GetLevels(Args.UpdatedSchema.TableName, field.Name);
                            }

                            if (alevels != null)
                            {
                                for (int j = 0; j < alevels.Count; j++)
                                {
                                    // Each server level is added with its name, alias and the
                                    // level type stored in its "LevelType" extended property.
                                    levels.Add(alevels[j].Name, alevels[j].Alias, (Prism.Libraries.QuestionComposition.Data.LevelTypes)alevels[j].ExtendedProperties["LevelType"].Value);
                                }
                            }

                            //pull from internal definition - important for when there aren't any dimensions on the server, but the dimension system exists locally
                            //the internal local definition will override the remote databases
                            Levels inlevels = DimensionsWizardHandler.OLAP_GetDimensionLevels(Args.DSD.Definition.Dimensions, name, field.DataType);

                            // Numeric columns never take local levels.
                            if (inlevels != null && !field.IsNumeric)
                            {
                                //now ensure the capabilities are of the same level
                                //only allow a "false-alert" when BOTH the server and the local dimension have all level types set to Undetermined
                                if ((levels.Equals(inlevels) == false) && (inlevels.Count != levels.Count || inlevels.IsAllLevelTypesUndetermined() == false))
                                {
                                    Args.LevelFields.Replace(levels, inlevels);
                                    hadChanges = true;
                                }
                            }
                        }

                        // A single notice is shown however many columns had their levels replaced.
                        if (hadChanges)
                        {
                            this._env.FrameManager.ShowInfoMessageBox(
                                "One or more dimensions contain different levels than originally defined.\n" +
                                "These levels will not be added to the data source.",
                                "Dimensions level mismatch found");
                        }
                    }


                    // Connection open and UpdatedSchema set, which CreateUpdatedDefaultMDD relies
                    // on.
                    return true;
                }
                catch (Exception ex)
                {
                    // An authentication failure prompts for credentials on the parent information
                    // source instead of failing outright.
                    if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.AuthenticationException)
                    {
                        var oPrismDialogResult = this._env.FrameManager.ShowFloatingModal(typeof(EnterUsernamePasswordView), new object[] { Args.ISD });

                        // Answering No ends the attempt; any other answer takes the credentials
                        // now stored on the parent and retries.
                        if (oPrismDialogResult.DialogResult == System.Windows.Forms.DialogResult.No)
                        {
                            return false;
                        }
                        else
                        {
                            Args.UserName = Args.ISD.LoginData.User;
                            Args.Password = Args.ISD.LoginData.Password;
                        }
                    }
                    else
                    {
                        // Checks run in order and the first match wins, so every type tested
                        // before DatabaseException takes precedence over it.
                        string failMessage = "General failure.";

                        if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingDatabaseException)
                        {
                            failMessage = "Missing file.";
                        }
                        else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.NetworkException)
                        {
                            failMessage = "No connectivity.";
                        }
                        else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingTableException)
                        {
                            failMessage = "Missing table.";
                        }
                        else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingServerException)
                        {
                            failMessage = "Missing server connection.";
                        }
                        else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.DatabaseException)
                        {
                            failMessage = "Unable to connect to server";
                        }
                        else
                        {
                            // Only exceptions outside the first group are reported, tagged
                            // "Wizard." plus this message's key.
                            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Wizard." + EditFieldUpdates.Key));

                            if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.BugException)
                            {
                                failMessage = "Failed to access the provider.";
                            }
                            else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.FetchingException ||
                                ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.InvalidQueryException ||
                                ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.QueryException)
                            {
                                failMessage = "Failed to query the provider.";
                            }
                            else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingColumnException)
                            {
                                failMessage = "No Connectivity.";
                            }
                            else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingComponentException)
                            {
                                failMessage = "Missing connectivity component.";
                            }
                            else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.StorageException)
                            {
                                failMessage = "Storage failure.";
                            }
                            else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.SynchronizationException)
                            {
                                failMessage = "Synchronization failure.";
                            }
                            else if (ex is Prism.Libraries.QuestionComposition.Databases.Exceptions.TranslationException)
                            {
                                failMessage = "Reading data failure.";
                            }
                        }
                        
                        
                        // Every non-authentication failure shows one error box with the chosen
                        // reason and ends without a retry.
                        this._env.FrameManager.ShowErrorMessageBox(
                            "Unable to access data origin since:\n" + failMessage,
                            "Failed",
                            System.Windows.Forms.MessageBoxButtons.OK);

                        return false;
                    }
                }
            }

            // The loop always leaves through a return, so this line is not reached.
            return false;
        }

        /// <summary>
        /// Allows the implementation of a proper cloning in order to create a new instance of this Message
        /// </summary>
        /// <returns>A ICloneable copy of this instance.</returns>
        public override object Clone()
		{
            // Clones share the current document and set the same environment flag.
            return new EditFieldUpdates(this.Document);
		}

	}//eoc
}//eons
