/*
 * Declares the REST contract for listing a directory folder's children and for setting, reading
 * and resetting the directory configuration. Host, domain, folder and type arrive in the URI query
 * string, and the request body arrives as a raw stream.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Dynamic;

namespace Prism.Web.Server
{
    [ServiceContract]
    public interface IActiveDirectoryService
    {
        /// <summary>
        /// With the Bare body style only the trailing Stream parameter is bound to the request
        /// body. The other four come from the query string and are null when their key is absent.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/getchildren?f={folder}&t={type}&h={host}&d={domain}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare), Description("Get the children of certain folder; the body carries the user and password")]
        System.IO.Stream GetFolderChildren(string folder, string type, string host, string domain, System.IO.Stream credentials);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/setsettings", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare), Description("set the active directory configuration")]
        void SetActiveDirectorySettings(System.IO.Stream input);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/getsettings?h={host}&d={domain}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare), Description("load the active directory configuration from config; the body carries the user and password")]
        System.IO.Stream GetActiveDirectorySettings(string host, string domain, System.IO.Stream credentials);

        /// <summary>
        /// Uses WebGet, so a plain HTTP GET to /reset invokes this operation, which takes no input
        /// and writes no body.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/reset", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare), Description("reset the active directory configuration")]
        void ResetDirectorySettings();
    }
}
