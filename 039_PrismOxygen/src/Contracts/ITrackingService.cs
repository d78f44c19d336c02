using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Oxygen.Contracts
{
    /// <summary>
    /// The tracking part of the Oxygen web endpoint; Prism.OxygenTracking posts its JSON to
    /// http://localhost:{OxygenPort}/Prism.Oxygen/t/push and .../t/pushm.
    /// </summary>
    [ServiceContract]
    public interface ITrackingService
    {
        /// <summary>A JSON object or array of tracking events (raw body).</summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "push", BodyStyle = WebMessageBodyStyle.Bare)]
        void PushTracking(Stream trackObject);

        /// <summary>A JSON object whose "tags" entry is forwarded to Marketo (raw body).</summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "pushm", BodyStyle = WebMessageBodyStyle.Bare)]
        void PushToMarketo(Stream trackObject);

        /// <summary>Forwards the campaign id to Marketo.</summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "pushc?cid={cid}", BodyStyle = WebMessageBodyStyle.Bare)]
        void PushCampaignToMarketo(string cid);
    }
}
