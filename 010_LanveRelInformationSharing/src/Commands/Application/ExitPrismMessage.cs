/*
 * On application exit, closes the open environments one at a time, asking each environment's
 * active PrismDocument to save and close first. If that close is aborted or fails, execution
 * stops, and the remaining environments, including the current one, stay open.
 */
using System.Linq;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands.Application
{
    [CommandSettingsAttribute("Prism_ExitPrism")]
    public class ExitPrismMessage : Message
    {
        public const string Key = "Prism_ExitPrism";

        public ExitPrismMessage()
            : base(null)
        { }
        private ExitPrismMessage(Messenger doc)
            : base(doc)
        { }
        protected override void SetData(params object[] args) { }


        public override void ExecutionBody()
        {
            // Each pass takes the first environment, so the loop moves on only when
            // CloseEnvironment removes that environment from Environments.
            while (ApplicationInstance.Instance.Environments.Count > 0)
            {
                var theen = ApplicationInstance.Instance.Environments.First();

                // An environment whose active document is not a PrismDocument is closed directly,
                // with no ClosePrismDocument step.
                if (theen.IntelliContext.ActiveEnvDocument is PrismDocument)
                {
                    var doc = theen.IntelliContext.ActiveEnvDocument as PrismDocument;

                    ClosePrismDocumentCommand command = doc.CreateContextCommand("ClosePrismDocument") as ClosePrismDocumentCommand;

                    command.TrySaveDocument = true;
                    command.Execute();

                    if (command.ExecutionAborted)
                        return;
                    if (command.ExecutionException)
                        return;
                }
                ApplicationInstance.Instance.CloseEnvironment(theen);
            }
        }

        public override object Clone()
        {
            return new ExitPrismMessage(Document);
        }
    }
}
