/*
 * Defines a command on a PrismDocument that leaves the document unchanged, shows no hourglass and
 * records no undo. Its pre-execution check returns early when the base check refuses, and
 * otherwise asserts CommonConstants.IsDebug.
 */
using System.Diagnostics;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, true)]
    public class ShowDocumentPropertiesCommand : DocCommand
    {
        public const string Key = "PDOC_ShowDocumentProperties";

        public ShowDocumentPropertiesCommand(PrismDocument document)
            : base(document)
        {
            _isChangingDocument = false;
            ShowHourGlass = false;
            SupportUndo = false;
        }

        public PrismDocument Document
        {
            get
            {
                return base.Document as PrismDocument;
            }
        }


        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
            if (!continueExecution)
                return;

            // Debug.Assert is compiled only in builds with DEBUG defined, so release builds skip
            // this check.
            Debug.Assert(CommonConstants.IsDebug);
        }

        public override void ExecutionBody()
        {
        }

        public override object Clone()
        {
            return new ShowDocumentPropertiesCommand(this.Document);
        }
    }
}
