/*
 * Ends the current session for a logout call that carries a valid API key, and always answers with
 * a JSON object whose success flag gives the outcome and whose reasone field explains a failure.
 */
using System;
using System.Dynamic;
using System.Web;
using Prism.Web.Server;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices.Http.Session;
using Newtonsoft.Json;
using Prism.Web.AppServices.Http.Security;
using Maestro.Core;

namespace Maestro.Web
{
    public class Logout : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            dynamic response = newd.Activate().response();
            // Starting false means every early return or exception reports failure without setting
            // it again.
            response.success = false;
            try
            {
                dynamic l = context.Request.InputStream.ReadDynamic();
                string api_key = dobject.GetString(l, "key");
                if (dobject.IsNullObject(l) || dobject.IsNullObject(l.key)) {
                    response.reasone = "invalid key";
                    // Returning inside try still runs the finally block, so this failure reply is
                    // still written.
                    return;
                }
                if (!ApiHelper.Validate(api_key))
                {
                    response.reasone = "invalid key";
                    return;
                }

                ActiveSession.End(context);
                response.success = true;
            }
            catch (Exception x)
            {
                Logger.Exception(x);
                // The exception goes only to the log, while the client sees a generic reason.
                response.reasone = "internal error";
            }
            finally
            {
                // Runs on every path, so exactly one JSON reply is written per request.
                context.Response.Write(JsonExtensions.ToJson(response));
                context.ApplicationInstance.CompleteRequest();
            }
        }
    }
}
