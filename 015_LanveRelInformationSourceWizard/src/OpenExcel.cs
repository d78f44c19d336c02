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

using Prism.Libraries.QuestionComposition.Databases.Excel;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[CommandSettings(Key),
        MessageParameter(PARAM_FILE_NAME, typeof(string), false)]
	public class OpenExcel :
		Message
	{
        /// <summary>
        /// [Required]
        /// [string filenaem]
        /// </summary>
        public const string PARAM_FILE_NAME = "FILE_NAME";
        public const string Key = "ISW_Open_Excel";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="OpenExcel"></see>
        /// </summary>
        public OpenExcel() : base(null)
		{
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private OpenExcel(Messenger doc) : base(doc)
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
            string filename = this.GetValue(PARAM_FILE_NAME) as string;




            string providerName;

            // Any name not ending in "xls", including ".xlsx" and other extensions, is treated as
            // an Excel 2007 file. A null file name throws here.
            if (filename.ToLower().EndsWith("xls"))
            {
                providerName = "Excel";
            }
            else
            {
                providerName = "Microsoft Excel 2007";
            }



            PropertiesWizardHandler propertiesWizardHandler = new PropertiesWizardHandler(_env);




            MasterWizardData args = new MasterWizardData();
            

            ConnectionPropertiesViewArgs propsArgs = new ConnectionPropertiesViewArgs();
            propsArgs.Provider = providerName;
            propsArgs.DB = null;
            propsArgs.FileName = filename;
            propsArgs.ConnectionName = string.Empty;
            propsArgs.UserName = null;
            propsArgs.Password = null;
            var oPrismDialogResult = this._env.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), null, new object[] { propsArgs });


            // Unlike the Access command, the dialog result must also be OK, so a connected
            // database is ignored if the user closed the dialog another way.
            if (propsArgs.DB == null || !propsArgs.DB.IsConnected ||
                    oPrismDialogResult.DialogResult != System.Windows.Forms.DialogResult.OK)
                return;


            args.DataBase = propsArgs.DB;
            args.Provider = providerName;
            args.FileName = propsArgs.FileName;
            args.ConnectionName = propsArgs.ConnectionName;
            args.UserName = propsArgs.UserName;
            args.Password = propsArgs.Password;

            args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(args.Provider, args.FileName, args.DataBase, args.DataBaseServer, args.ConnectionName);


            // The load result is ignored; success is judged from the tracer below.
            propertiesWizardHandler.LoadSpreadSheet(args, null);


            if (args.Tracer != null && !args.Tracer.HasEnded)
            {
                args.Tracer.End();

                // A name matching no existing source is reported as a new source, otherwise as one
                // added to that connection.
                if (args.Tracer.Result == LanveRel.InformationSourceManager.Tools.WizardTracer.RESULT.SUCCESS)
                {
                    if (IsNewConnection(propsArgs.ConnectionName))
                        args.Tracer.Mode = LanveRel.InformationSourceManager.Tools.WizardTracer.MODE.CREATE_DATASOURCE;
                    else
                        args.Tracer.Mode = LanveRel.InformationSourceManager.Tools.WizardTracer.MODE.ADD_DATASOURCE;
                }

                args.Tracer.SendReport();
            }

        }


        /// <summary>
        /// Same case-insensitive title check as in OpenAccess; a child that is not an
        /// InformationSourceDocument would throw.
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
            return new OpenExcel(this.Document);
		}

	}//eoc
}//eons
