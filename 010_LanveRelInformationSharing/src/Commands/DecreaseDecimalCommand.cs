/*
 * Registers the DecreaseDecimal command for a document. It shows UI but records no undo step, and
 * its ExecutionBody does nothing itself.
 */
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("DecreaseDecimal", true, true)]
    public class DecreaseDecimalCommand : DocCommand
    {
        public DecreaseDecimalCommand(IContext document) : base(document)
        {
            // Both constructors set the same flags, so the command behaves alike whether or not
            // args are given.
            base.SupportUndo = false;
            base.SupportUI = true;
        }

        public DecreaseDecimalCommand(IContext document, object[] args) : base(document, args)
        {
            base.SupportUndo = false;
            base.SupportUI = true;
        }

        /// <summary>
        /// Empty body: running the command changes nothing here.
        /// </summary>
        public override void ExecutionBody()
        {
        }
    }
}
