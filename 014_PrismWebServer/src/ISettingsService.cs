/*
 * Declares the web contract for system settings. Set, reset and test take a JSON body by POST,
 * while get selects one settings type from the query string and returns JSON as a raw stream.
 * Bodies are bare, so each stream is the whole request or response.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Web.Server
{
    /// <summary>
    /// System settings by type (e-mail, LDAP, ...), administrators only (SettingsService).
    /// </summary>
    [ServiceContract]
    public interface ISettingsService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/set")]
        void Set(Stream input);

        /// <summary>
        /// The only read operation here, reached by GET with the type in the query string.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/get?type={type}")]
        Stream Get(string type);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/reset")]
        void Reset(Stream input);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/test")]
        void Test(Stream input);
    }
}
