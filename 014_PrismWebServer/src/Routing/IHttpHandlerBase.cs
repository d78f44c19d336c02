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
        API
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
