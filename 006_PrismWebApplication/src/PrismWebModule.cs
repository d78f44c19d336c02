using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Routing;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using Prism.PAS.Configuration;
using Prism.Runtime.Base.Tools;
using Prism.Service.UDD;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.Server;

namespace Prism.Web.Application
{
    public class PrismWebModule : UrlRoutingModule
    {
        protected override void Init(HttpApplication app)
        {
            // Base initialization registers URL routing; the handlers below add authentication,
            // SSL and error handling.
            base.Init(app);

            app.AuthenticateRequest += HandleRequestAuthentication;
            app.BeginRequest += HandleBeginRequest;
            app.Error += HandleApplicationError;
        }

        private void HandleRequestAuthentication(object sender, EventArgs e)
        {
            //ensure app is running, if so check the http currenet user(integrated authenitation) or ticket(forms authentication)
            if (PrismApplication.State != AppState.Running) return;

            // A principal built once for this request is reused; anything else is replaced with
            // one built from the session.
            if (HttpContext.Current.User is PrismPrincipal == false)
            {
                HttpContext.Current.User = ActiveSession.BuildPrincipal(HttpContext.Current);
            }

            // The thread principal is synced so code that reads Thread.CurrentPrincipal sees the
            // same user.
            Thread.CurrentPrincipal = HttpContext.Current.User;
        }

        private void HandleBeginRequest(object sender, EventArgs e)
        {
            //ensure app is running
            if (PrismApplication.State != AppState.Running)
            {
                var text = string.Format("<html><body>Critical initialization error of type: {0}</body></html>", PrismApplication.State.ToString());
                HttpContext.Current.Response.Write(text);
                // Every request gets the failure text while startup has not completed;
                // Response.End stops the pipeline.
                HttpContext.Current.Response.End();
                return;
            }


            //check if the request is required to be secured
            if (SecurityConfigHelper.Handler.RequireSSL)
            {
                var app = (HttpApplication)sender;
                // Local requests are exempt so the server can be reached over plain HTTP from the
                // machine itself.
                if (app.Request.IsSecureConnection == false && app.Context.Request.IsLocal == false)
                {
                    string host = HttpUtility.UrlEncode(app.Request.ServerVariables["SERVER_NAME"]);
                    string path = app.Request.FilePath;
                    // Only the path is kept; the query string and port are dropped in the
                    // redirect.
                    app.Response.Redirect("https://" + host + path);
                }
            }
        }

        private void HandleApplicationError(object sender, EventArgs e)
        {
            var app = (HttpApplication)sender;

            //only response text/html content will be redirected to error page, 
            //files(fonts, image, scripts and styles) keep get their exception message and status code.
            if (app.Response.ContentType != "text/html") return;
            var httpexception = (app.Context.Server.GetLastError() as HttpException);
            // Errors that are not HttpException count as 500 and are logged, since nothing else
            // records them.
            int httpstatuscode = (int)HttpStatusCode.InternalServerError;
            if (httpexception != null)
            {
                httpstatuscode = httpexception.GetHttpCode();
            }
            else
            {
                //log the un-trace errors from http
                System.Diagnostics.Trace.WriteLine(app.Context.Server.GetLastError());
                Logger.Instance.AppendException(app.Context.Server.GetLastError(), "MaestroHttpModule.HandleApplicationError");
            }

            var redirectUrl = string.Empty;
            // The original absolute URL is passed as "src" so the login or error page can send the
            // user back.
            var continueUrl = "?src=" + HttpUtility.UrlEncode(app.Request.Url.AbsoluteUri);

            if (httpstatuscode == (int)HttpStatusCode.Unauthorized || httpstatuscode == (int)HttpStatusCode.Forbidden)
            {
                //unauthorized/forbidden
                if (CurrentUser.CheckLoggedIn() == false) //user is not logged in
                {
                    redirectUrl = ApplicationUrls.Login + continueUrl;
                }
                else
                {
                    //user is logged in, but not not authorized
                    //loggin user to a prohibitted url, error page 401 or 403 will be shown
                    redirectUrl = "/error/" + httpstatuscode + continueUrl;
                }
            }
            else
            {
                //system error page
                redirectUrl = "/error/" + httpstatuscode + continueUrl;
            }

            // The true argument ends the response, so nothing is written after the redirect.
            app.Response.Redirect(redirectUrl, true);
        }
    }

}
