/*
 * An asynchronous message command named "RequestDemo" whose only work is a call to
 * OnlineServices.GotoDemoRequest; the parameterless constructor passes a null messenger to the
 * base.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSharing.Commands.GlobalMessages
{
    [CommandSettings("RequestDemo")]
    public class RequestDemoMessage : Message
    {
        public RequestDemoMessage() : base(null)
        {
            Asynch = true;
        }

        public RequestDemoMessage(Messenger doc) : base(doc)
        {
            Asynch = true;
        }

        public override void ExecutionBody()
        {
            OnlineServices.GotoDemoRequest();
        }

        public const string Key = "RequestDemo";
    }
}
