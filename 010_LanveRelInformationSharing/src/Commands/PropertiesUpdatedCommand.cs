/*
 * Defines a PropertiesUpdated command that makes no change to its document. Its body only keeps
 * SupportUndo false, and Undo and Redo are empty. Running it has no effect here beyond whatever
 * the base command does.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Serialization;
using LanveRel.GridServices;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("PropertiesUpdated", true, true)]
    public class PropertiesUpdatedCommand : DocCommand
    {
        public PropertiesUpdatedCommand(IContext document)
            : base(document) 
        {
            SupportUndo = false;
        }

        public PropertiesUpdatedCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
            SupportUndo = false;
        }

        public override void Undo()
        {
        }

        public override void Redo()
        {
        }

        /// <summary>
        /// The clone carries only the document, which is all this command holds.
        /// </summary>
        public override object Clone()
        {
            return new PropertiesUpdatedCommand(_document);
        }

    }
}
