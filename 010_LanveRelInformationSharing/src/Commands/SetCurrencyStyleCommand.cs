/*
 * Registers the SetCurrencyStyle state command. Both constructors show UI; the one-argument one
 * records no undo and the args one does. Its ExecutionBody is empty, so running it changes nothing
 * here.
 */
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("SetCurrencyStyle", true, true)]
    public class SetCurrencyStyleCommand : StateCommand
    {
        public SetCurrencyStyleCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        /// <summary>
        /// Undo is recorded only when the command is created with args.
        /// </summary>
        public SetCurrencyStyleCommand(IContext document, object[] args) 
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = true;
        }

        public override void ExecutionBody()
        {
        }
    }
}
