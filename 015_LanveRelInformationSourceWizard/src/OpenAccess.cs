using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Controls;

using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[CommandSettings(Key),
        MessageParameter(PARAM_FILE_NAME, typeof(string), false)]
	public class OpenAccess :
		Message
	{
        /// <summary>
        /// [Required]
        /// [string filename]
        /// </summary>
        public const string PARAM_FILE_NAME = "FILE_NAME";
        public const string Key = "ISW_Open_Access";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="OpenAccess"></see>
        /// </summary>
        public OpenAccess() : base(null)
		{
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private OpenAccess(Messenger doc) : base(doc)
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
            // The file name is taken as given; no existence or extension check happens here.
            string filename = this.GetValue(PARAM_FILE_NAME) as string;

            PropertiesWizardHandler propertiesWizardHandler = new PropertiesWizardHandler(_env);




            MasterWizardData args = new MasterWizardData();

            
            ConnectionPropertiesViewArgs connectionProperties = new ConnectionPropertiesViewArgs();
            connectionProperties.Provider = "Access2007";
            connectionProperties.DB = null;
            connectionProperties.FileName = filename;
            connectionProperties.ConnectionName = string.Empty;
            connectionProperties.UserName = null;
            connectionProperties.Password = null;
            // The modal dialog connects to the Access file and stores the result back into
            // connectionProperties.
            this._env.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), null, new object[] { connectionProperties });


            // Stops when the dialog was cancelled or could not connect.
            if (connectionProperties.DB == null || !connectionProperties.DB.IsConnected)
                return;



            args.DataBase = connectionProperties.DB;
            args.Provider = "Access2007";
            // Access needs an explicit server object built from the file and credentials, unlike
            // the Excel and CSV paths.
            args.DataBaseServer = new Access2007Server(connectionProperties.FileName, connectionProperties.UserName, connectionProperties.Password);
            args.FileName = connectionProperties.FileName;
            args.ConnectionName = connectionProperties.ConnectionName;
            args.UserName = connectionProperties.UserName;
            args.Password = connectionProperties.Password;

            args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(args.Provider, args.FileName, args.DataBase, args.DataBaseServer, args.ConnectionName);


            // The load result is not returned; the outcome is read from the tracer instead.
            propertiesWizardHandler.LoadServer(args, null);


            // HasEnded guards against ending or reporting a tracer that the load step already
            // closed.
            if (args.Tracer != null && !args.Tracer.HasEnded)
            {
                args.Tracer.End();

                // A connection name that matches no existing source counts as a newly created
                // source, otherwise as one added to an existing connection.
                if (args.Tracer.Result == LanveRel.InformationSourceManager.Tools.WizardTracer.RESULT.SUCCESS)
                {
                    if (IsNewConnection(connectionProperties.ConnectionName))
                        args.Tracer.Mode = LanveRel.InformationSourceManager.Tools.WizardTracer.MODE.CREATE_DATASOURCE;
                    else
                        args.Tracer.Mode = LanveRel.InformationSourceManager.Tools.WizardTracer.MODE.ADD_DATASOURCE;
                }

                args.Tracer.SendReport();
            }
        }


        /// <summary>
        /// Compares titles case-insensitively against every child of the manager; an equal title
        /// makes the connection not new. Every child is cast to InformationSourceDocument, so any
        /// other child type would throw.
        /// </summary>
        private bool IsNewConnection(string connectinName)
        {
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();

            for (int i = 0; i < manager.Children.Count; i++)
            {
                if ((manager.Children[i] as InformationSourceDocument).Title.ToLower() == connectinName.ToLower())
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Allows the implementation of a proper cloning in order to create a new instance of this Message
        /// </summary>
        /// <returns>A ICloneable copy of this instance.</returns>
        public override object Clone()
		{
            // The clone shares this command's Document.
            return new OpenAccess(this.Document);
		}

	}//eoc
}//eons
