using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Oxygen.Contracts
{
    /// <summary>
    /// The upgrade part of the Oxygen web endpoint.
    /// </summary>
    [ServiceContract]
    public interface IUpgradeService
    {
        [OperationContract]
        [WebGet(UriTemplate = "check", BodyStyle = WebMessageBodyStyle.Bare)]
        Stream CheckUpdates();
    }
}
