/*
 * Global message whose execution hands the user off to OnlineServices.GotoSupport.
 */
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSharing.Commands.GlobalMessages
{
    /// <summary>Global message that opens the online support page; asynchronous like the other global messages.</summary>
    [Prism.Runtime.AES.CommandSettingsAttribute(OpenSupportPageMessage.Key)]
    public class OpenSupportPageMessage : Message
    {
        public const string Key = "OpenSupportPage";

        /// <summary>
        /// Both constructors set Asynch, whether or not a messenger document is given, so every
        /// instance runs asynchronously.
        /// </summary>
        public OpenSupportPageMessage() : base(null)
        {
            Asynch = true;
        }

        public OpenSupportPageMessage(Messenger doc) : base(doc)
        {
            Asynch = true;
        }

        public override void ExecutionBody()
        {
            OnlineServices.GotoSupport();
        }
    }
}
