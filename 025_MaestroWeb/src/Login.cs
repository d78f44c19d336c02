/*
 * Handles the login API call by setting a JSON content type, handing all login work to
 * LoginUtils.HandleLoginAPI, logging any exception and ending the request on every path.
 */
namespace Maestro.Web
{
    using Maestro.Core;
    using Prism.Web.Server.Routing;
    using System;
    using System.Web;
    using Prism.Web.AppServices.Http;
    using Prism.Web.Server;
    using Newtonsoft.Json;

    public class Login : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                PrepareResponse(context, ContentType);
                LoginUtils.HandleLoginAPI(context);
            }
            catch (Exception x)
            {
                // Nothing is written on failure here, so the client gets only what HandleLoginAPI
                // wrote before it threw, if anything.
                Logger.Exception(x);
            }
            finally
            {
                context.ApplicationInstance.CompleteRequest();
            }
        }

        /// <summary>
        /// The `new` modifier hides the base member, so the call in ProcessRequest passes this JSON
        /// type.
        /// </summary>
        public new string ContentType
        {
            get { return "application/json"; }
        }
    }
}
