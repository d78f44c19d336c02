/*
 * Message that shows the Prism error log viewer as a modal dialog and disposes it afterwards.
 * Clone keeps the same messenger document.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Views;

namespace LanveRel.InformationSharing.Commands.Application
{
    /// <summary>
    /// Shows the Prism error log viewer.
    /// </summary>
    [CommandSettingsAttribute(ShowPrismErrorLogsMessage.Key)]
    public class ShowPrismErrorLogsMessage : Message
    {
        public const string Key = "ShowPrismErrorLogs";

        public ShowPrismErrorLogsMessage()
            : base(null)
        { }
        /// <summary>
        /// Private, so within this class only Clone uses it, to carry the current Document over to
        /// the copy.
        /// </summary>
        private ShowPrismErrorLogsMessage(Messenger doc)
            : base(doc)
        { }

        public override void ExecutionBody()
        {
            using (PrismLogsViewer viewer = new PrismLogsViewer())
                viewer.ShowDialog();
        }

        public override object Clone()
        {
            return new ShowPrismErrorLogsMessage(Document);
        }
    }
}
