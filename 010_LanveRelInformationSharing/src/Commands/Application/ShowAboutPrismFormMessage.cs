/*
 * Message that opens the About Prism dialog modally for the application's active environment. The
 * form is disposed once the dialog closes, and Clone makes a new message on the same messenger
 * document.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Views;

namespace LanveRel.InformationSharing.Commands.Application
{
    /// <summary>
    /// Shows the About Prism dialog for the active environment.
    /// </summary>
    [CommandSettingsAttribute(ShowAboutPrismFormMessage.Key)]
    public class ShowAboutPrismFormMessage : Message
    {
        public const string Key = "ShowAboutPrismForm";

        public ShowAboutPrismFormMessage()
            : base(null)
        { }
        private ShowAboutPrismFormMessage(Messenger doc)
            : base(doc)
        { }

        public override void ExecutionBody()
        {
            // The using block is needed because a form shown with ShowDialog is not disposed when
            // it closes.
            using (AboutPrism form = new AboutPrism(ApplicationInstance.Instance.ActiveEnvironment))
                form.ShowDialog();
        }

        public override object Clone()
        {
            return new ShowAboutPrismFormMessage(Document);
        }
    }
}
