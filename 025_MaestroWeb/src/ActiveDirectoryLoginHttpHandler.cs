/*
 * Serves the Active Directory login page. A POST that carries form fields goes to
 * LoginUtils.LoginActiveDirectoryUser. Any other request first goes through
 * RedirectIfAuthenticated and the LdapController.IsEnabled check, and then LoginUtils.Render
 * writes the markup. Errors are logged and not rethrown, and the request is completed in every
 * case.
 */
using Maestro.Core;
// (namespace Prism.Utilities is declared nowhere and nothing from it is used) using Prism.Utilities;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ResourceManagement is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ResourceManagement;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.Server;
using Prism.Web.Server.Routing;
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;

namespace Maestro.Web
{
    public class ActiveDirectoryLoginHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                PrepareResponse(context, ContentType);

                // Both tests must hold, so a POST with an empty form falls through to the render
                // branch, as a GET does.
                if (context.Request.HttpMethod == "POST" && context.Request.Form.HasKeys())
                {
                    LoginUtils.LoginActiveDirectoryUser(context);
                }
                else
                {
                    RedirectIfAuthenticated(context);
                    //check if the login goes through active directory
                    if (!LdapController.IsEnabled)
                        Redirect.ToLogin(context);
                    LoginUtils.Render(context);
                }
            }
            catch (Exception e)
            {
                // The exception is only logged, so it never reaches ASP.NET's error handling; the
                // finally block still runs afterwards.
                Logger.Exception(e);
            }
            finally
            {
                // Runs after either branch and after a caught exception, and skips the remaining
                // pipeline events for this request.
                context.ApplicationInstance.CompleteRequest();
            }
        }

        public string ContentType
        {
            get { return "text/html"; }
        }
        public string ManifastTemplate
        {
            get { return "markup_login"; }
        }
        #region IHttpHandlerBase Members
        /// <summary>
        /// These explicit interface members forward to the inherited RequestContext and
        /// HandlerType, so code that goes through IHttpHandlerBase sees the same values as the base
        /// class.
        /// </summary>
        System.Web.Routing.RequestContext IHttpHandlerBase.RequestContext
        {
            get { return this.RequestContext; }
            set { this.RequestContext = value; }
        }

        bool System.Web.IHttpHandler.IsReusable
        {
            get { return this.IsReusable; }
        }

        HandlerType IHttpHandlerBase.HandlerType
        {
            get { return this.HandlerType; }
            set { this.HandlerType = value; }
        }
        #endregion
    }
}
