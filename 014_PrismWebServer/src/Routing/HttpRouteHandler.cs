using System.Web;
using System.Web.Routing;

namespace Prism.Web.Server.Routing
{
    /// <summary>
    /// HTTP are directed to a HTTP handler using HTTP route handler.
    /// This class is the actual implementation of <see cref="IRouteHandler"/>
    /// </summary>
    public class HttpRouteHandler : HttpHandlerBase, IRouteHandler
    {
        /// <summary>
        /// Handler to respond requests.
        /// </summary>
        protected IHttpHandler _handler = null;

        /// <summary>
        /// Empty ctor
        /// </summary>
        protected HttpRouteHandler()
        { }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="handler">Handler for responding one request</param>
        public HttpRouteHandler(IHttpHandler handler)
        {
            // This handler is returned for every request on the route, whatever the request
            // context holds.
            _handler = handler;
        }

        /// <summary>
        /// Returns <see cref="IHttpHandler"/> that processes the request.
        /// </summary>
        /// <param name="requestContext">The object that encapsulates information about the request.</param>
        /// <returns>HTTP Handler</returns>
        IHttpHandler IRouteHandler.GetHttpHandler(RequestContext requestContext)
        {
            // The same instance is handed out for all requests, so it must be able to handle
            // concurrent use.
            return _handler;
        }
    }
}
