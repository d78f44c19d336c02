/*
 * Serves the dashboards page by writing one of two client resources into the response, picked by
 * whether the current session user is anonymous.
 */
using System.IO;
using System.Web;
using Prism.Web;

namespace Maestro.Web
{
    public class DashboardsHttpHandler : IHttpHandler
    {
        /// <summary>
        /// Returning true lets ASP.NET reuse one instance across requests, which works because the
        /// handler keeps no per-request fields.
        /// </summary>
        bool IHttpHandler.IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            if (Prism.Web.AppServices.Http.Session.CurrentUser.IsAnonymous)
            {
                // Disposing the writer flushes the resource text into the response output stream.
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    ClientApplication.WriteResource(writer, "dashboards-anonymous");
                }
            }
            else
            {
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    ClientApplication.WriteResource(writer, "dashboards-loggedin");
                }
            }
        }
    }
}
