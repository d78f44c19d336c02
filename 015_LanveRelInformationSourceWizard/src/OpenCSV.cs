/*
 * Opens a CSV file as an information source. It shows the connection properties view prefilled
 * with the file name. If the view leaves a connected database, its values are copied into a fresh
 * MasterWizardData, a metadata definition is built from them, and PropertiesWizardHandler.LoadCSV
 * continues the wizard. Afterwards a still-running tracer is ended and reported. A finished run is
 * tagged NEW or EDIT depending on whether an information source with the chosen connection name
 * already exists.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSourceWizard
{
    [MessageParameter(PARAM_FILE_NAME, typeof (string), false)]
    [CommandSettings(Key)]
    public class OpenCSV : Message
    {
        #region Parameters

        public const string PARAM_FILE_NAME = "FILE_NAME";

        #endregion

        #region Constructor

        public OpenCSV()
            : base(null)
        {
            SaveExecutingEnvironment = true;
        }

        private OpenCSV(Messenger doc)
            : base(doc)
        {
            SaveExecutingEnvironment = true;
        }

        #endregion

        #region Receiving Data

        protected override void SetData(params object[] args)
        {
        }

        #endregion

        #region Key

        public const string Key = "ISW_Open_CSV";

        #endregion

        #region Execution body

        public override void ExecutionBody()
        {
            // Retreiving data from the message parameters.
            string fileName = GetValue(PARAM_FILE_NAME) as string;

            // Creating dependencies.
            PropertiesWizardHandler wizardHandler = new PropertiesWizardHandler(_env);
            MasterWizardData wizardData = new MasterWizardData();

            // The view starts with no database, an empty connection name and null credentials, so
            // only the file name is prefilled.
            ConnectionPropertiesViewArgs args = new ConnectionPropertiesViewArgs();
            args.Provider = "CSV";
            args.DB = null;
            args.FileName = fileName;
            args.ConnectionName = string.Empty;
            args.UserName = null;
            args.Password = null;

            // The view is shown with a null owner form.
            _env.FrameManager.ShowFloatingModal(typeof (ConnectionPropertiesView), (System.Windows.Forms.Form)null, args);

            // Cancelling the view, or closing it without a live connection, ends the command here:
            // no wizard data is built and no tracer is reported.
            if (args.DB == null || !args.DB.IsConnected)
                return;

            wizardData.DataBase = args.DB;
            wizardData.Provider = "CSV";
            wizardData.FileName = args.FileName;
            wizardData.ConnectionName = args.ConnectionName;
            wizardData.UserName = args.UserName;
            wizardData.Password = args.Password;
            // DataBaseServer is not assigned in this method, so the definition is built with
            // whatever value MasterWizardData starts with.
            wizardData.MDD = Views.Handlers.MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(wizardData.Provider, wizardData.FileName,
                                                                                              wizardData.DataBase, wizardData.DataBaseServer, wizardData.ConnectionName);
       
            // LoadCSV receives the populated wizard data; the tracer checked below is read from
            // the same object afterwards.
            wizardHandler.LoadCSV(wizardData, null);

            // Finalize the tracer.
            if (wizardData.Tracer != null && !wizardData.Tracer.HasEnded)
            {
                wizardData.Tracer.End();
                // The NEW or EDIT mode is set only for FINISHED runs; other outcomes are reported
                // with the tracer's existing mode.
                if (wizardData.Tracer.Result == LanveRel.InformationSourceManager.Tools.WizardTracer.RESULT.FINISHED)
                {
                    if (IsNewConnection(args.ConnectionName))
                        wizardData.Tracer.Mode = LanveRel.InformationSourceManager.Tools.WizardTracer.MODE.NEW;
                    else
                        wizardData.Tracer.Mode = LanveRel.InformationSourceManager.Tools.WizardTracer.MODE.EDIT;
                }
                wizardData.Tracer.SendReport();
            }
        }

        /// <summary>
        /// Checks whether no information source with the given name exists yet.
        /// </summary>
        private bool IsNewConnection(string connectinName)
        {
            // Compares titles in lower case against every child of the manager, so "Sales" and
            // "sales" count as the same name; with no children the result is true.
            InformationSourceManagerDocument root = InformationSourceManagerDocument.GetManager();
            for (int i = 0; i < root.Children.Count; i++)
            {
                // Each child is cast to InformationSourceDocument and its Title is read directly.
                InformationSourceDocument isd = root.Children[i] as InformationSourceDocument;
                if (isd.Title.ToLower() == connectinName.ToLower())
                    return false;
            }
            return true;
        }

        #endregion

        #region Clone

        public override object Clone()
        {
            return new OpenCSV(Document);
        }

        #endregion

    }
}
