/*
 * Runs the add-data-source command. It reads an information source document from its "IS"
 * parameter, fills a fresh MasterWizardData in ADD mode and shows NewConnectionView as a floating
 * modal with it. That data object is the only channel back from the dialog. Once the modal
 * returns, any unfinished Tracer on it is ended and reported, and a DataSourceDocument left in DSD
 * becomes the command's result.
 */
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using LanveRel.InformationSourceManager.Tools;
using Point = System.Drawing.Point;
using Message = Prism.Runtime.AES.Commands.Message;

namespace LanveRel.InformationSourceWizard
{
    [CommandSettings("ISW_AddDatasource")]

    [MessageParameter(PARAM_INFO_SOURCE, typeof(InformationSourceDocument), false)]

    public class AddDatasource : Message
    {
        #region Parameters
        public const string PARAM_INFO_SOURCE = "IS";
        public const string Key = "ISW_AddDatasource";

        public static readonly string PARAM_INFO_SOURCE_Type = typeof(InformationSourceDocument).ToString();
        #endregion

        #region Constructors & Destructors

        public AddDatasource()
            : base()
        {
            SaveExecutingEnvironment = true;

        }

        /// <summary>
        /// Used only by Clone, so the copy wraps the same Document as this instance.
        /// </summary>
        private AddDatasource(Prism.Runtime.AES.Documents.Messenger doc)
            : base(doc)
        {
            SaveExecutingEnvironment = true;
        }

        /// <summary>
        /// Nothing is stored here; the parameter is read through GetValue in ExecutionBody instead.
        /// </summary>
        protected override void SetData(params object[] args)
        {

        }

        public override void ExecutionBody()
        {
            MasterWizardData data = new MasterWizardData();
            //Info Source parameter
            data.ISD = GetValue(PARAM_INFO_SOURCE) as InformationSourceDocument;
            data.AddDataSource = true;

            data.IsCalledFromBIStudion = true;
            data.MODE = MasterWizardData.MODES.ADD;
            _env.FrameManager.ShowFloatingModal(typeof(NewConnectionView), data);
            if (data.Tracer != null && !data.Tracer.HasEnded)
            {
                data.Tracer.End();
                // Success is marked only when a DSD exists; otherwise the tracer keeps whatever
                // result it already had.
                if (data.DSD != null) data.Tracer.Result = WizardTracer.RESULT.SUCCESS;
                data.Tracer.SendReport();
            }
            if (data.DSD != null)
                Result = new object[] { data.DSD };
        }
        public override object Clone()
        {
            return new AddDatasource(Document);
        }
        #endregion
    }
}
