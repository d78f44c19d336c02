/*
 * Ends the active session for the request by passing its context to ActiveSession.End; nothing
 * else is written.
 */
using Prism.Web.AppServices.Http.Session;
using Prism.Web.Server.Routing;

namespace Maestro.Web
{ 
    public class LogoutHttpHandler : HttpHandlerBase, IHttpHandlerBase, System.Web.IHttpHandler
    {
        public void ProcessRequest(System.Web.HttpContext context)
        {
            ActiveSession.End(context);
        }
    }
}
