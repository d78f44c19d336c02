using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("SetPercentageStyle", true, true)]
    public class SetPercentageStyleCommand : StateCommand
    {
        /// <summary>
        /// Created with only a document, the command does not support undo; created with args, it
        /// does. ExecutionBody is inherited here.
        /// </summary>
        public SetPercentageStyleCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        /// <summary>
        /// The args form supports undo, unlike the document-only constructor.
        /// </summary>
        public SetPercentageStyleCommand(IContext document, object[] args) 
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = true;
        }
    }
}
