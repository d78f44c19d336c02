using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Oxygen.Contracts
{
    /// <summary>
    /// The licence part of the Oxygen web endpoint (relative to the endpoint address, e.g.
    /// http://localhost:8000/Prism.Oxygen/l/get).
    /// </summary>
    [ServiceContract]
    public interface ILicenseService
    {
        /// <summary>The stored encrypted licence as text (empty when there is none).</summary>
        [OperationContract]
        [WebGet(UriTemplate = "get", BodyStyle = WebMessageBodyStyle.Bare)]
        Stream GetLicense();

        /// <summary>Saves the held licence and makes the next read reload it from file.</summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "refresh", BodyStyle = WebMessageBodyStyle.Bare)]
        void RefreshLicense();
    }
}
