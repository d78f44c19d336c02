using System.Web;
using System.Web.Routing;
using Prism.Web.Server.Routing;

namespace Prism.Web.Server.Routing
{
    /// <summary>
    /// Lets code that receives a handler decide treatment by kind without checking its concrete
    /// type.
    /// </summary>
    public enum HandlerType
    {
        Page,
        Login,
        Error,
        Views,
        Template,
        Resource,
        Startup,
        Secure,
        API,
        // Names the route table of the web application (006 Init/InitAppRoutes.cs) gives its
        // handlers; no handler reads them beyond the cache rules of HttpHandlerBase.PrepareResponse.
        None,
        PrintAssemblyVersion,
        AspSessionStateEnabled,
        AspSessionStateRequired,
        HttpAPI = API
    }

    public interface IHttpHandlerBase : IHttpHandler
    {
        /// <summary>
        /// Settable so the route handler can hand route data to the handler after it is created.
        /// </summary>
        RequestContext RequestContext { get; set; }
        HandlerType HandlerType { get; set; }
    }
}
