/*
 * Opens the information sources view as a floating modal in the active environment, optionally
 * passing one document id for it to act on. DatasourceToFocus takes precedence over
 * InfosourceToExpand.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Controls.ISView;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(Key)]
    public class ShowISViewCommand : ApplicationCommand
    {
        public const string Key = "ISM_ShowISView";
        private string _dsdid;
        private string _isdid;

        public ShowISViewCommand(ApplicationDocument document) : base(document) { }

        public string DatasourceToFocus
        {
            get
            {
                return _dsdid;
            }
            set
            {
                _dsdid = value;
            }
        }

        public string InfosourceToExpand
        {
            get
            {
                return _isdid;
            }
            set
            {
                _isdid = value;
            }
        }

        /// <summary>
        /// Example: if both ids are set, the view gets an array holding only the data source id. If
        /// only InfosourceToExpand is set, it gets that id. If neither is set, it gets null.
        /// </summary>
        public override void ExecutionBody()
        {
            string[] dids = null;

            if (_dsdid != null)
            {
                dids = new string[] { _dsdid };
            }
            else if (_isdid != null)
            {
                dids = new string[] { _isdid };
            }
            
            ApplicationInstance.Instance.ActiveEnvironment.FrameManager.ShowFloatingModal(typeof(InformationSourcesView), dids);
        }

        /// <summary>
        /// The clone keeps only the document; both ids return to null.
        /// </summary>
        public override object Clone()
        {
            return new ShowISViewCommand(this.Document);
        }
    }
}
