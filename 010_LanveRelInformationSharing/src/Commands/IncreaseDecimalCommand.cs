/*
 * Registers the IncreaseDecimal command for a document with UI support and no undo step. It
 * overrides no execution logic, so running it does only what the DocCommand base does.
 */
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("IncreaseDecimal", true, true)]
    public class IncreaseDecimalCommand : DocCommand
    {
        public IncreaseDecimalCommand(IContext document) : base(document)
        {
            base.SupportUndo = false;
            base.SupportUI = true;
        }

        public IncreaseDecimalCommand(IContext document, object[] args) : base(document, args)
        {
            base.SupportUndo = false;
            base.SupportUI = true;
        }
    }
}
