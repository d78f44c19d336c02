/*
 * Turns short service links, named by the "service" route value, into redirects. "collaboration"
 * reads a pv query value as the authentication provider, removes it, and turns the rest into a
 * hash fragment. It sends signed-in users to dashboards and others to the form login or the Active
 * Directory login. "invitation" forwards its params to the account activation route. "publishing"
 * signs in a publish user from encrypted u and p values when nobody is signed in. Requests without
 * a service value return at once; for others, exceptions are logged and the request is completed.
 */
using System;
using System.Collections.Specialized;
using Maestro.Core;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.Server;
using Newtonsoft.Json.Linq;
using Prism.Web.Server.Routing;
using System.Linq;

namespace Maestro.Web
{
    public class UriResolverHttpHandler : HttpHandlerBase, IHttpHandlerBase, System.Web.IHttpHandler
    {
        public void ProcessRequest(System.Web.HttpContext context)
        {
            // Get the query string and identify service name
            if (RequestContext.RouteData.Values.Count > 0 && RequestContext.RouteData.Values.ContainsKey("service"))
            {
                try
                {
                    var service = RequestContext.RouteData.Values["service"].ToString();

                    // A user counts as signed in only with a PrismAuthenticatedPrincipal whose
                    // identity is authenticated.
                    bool userLoggedIn = ActiveSession.Principal is PrismAuthenticatedPrincipal &&
                                        ActiveSession.Principal.UserIdentity.IsAuthenticated;

                    string redirectUrl = string.Empty;

                    if (service == "collaboration")
                    {
                        // Look for the authentication provider
                        var queryString = RequestContext.RouteData.Values["params"].ToString();

                        // The first pv value must parse as an integer. A missing pv makes First
                        // throw and a non-number makes Parse throw; both are logged.
                        int authType = int.Parse(((NameValueCollection)QueryString.Current.FillFromString(queryString)).GetValues("pv").First());

                        queryString = QueryString.Current.FillFromString(queryString).Remove("pv").ToString();

                        // Every '?' becomes '#', so a remaining "?f=abc" turns into the fragment
                        // "#f=abc".
                        redirectUrl = queryString.Replace('?', '#');

                        if (userLoggedIn)
                            Redirect.ToDashboards(context, redirectUrl);
                        else
                        {
                            // Only 1 (form login) and 2 (Active Directory) redirect; any other
                            // value ends the request with no redirect.
                            if (authType == 1)
                            {
                                Redirect.ToLogin(context, redirectUrl);
                            }
                            else if (authType == 2)
                            {
                                Redirect.ToActiveDirectoryLogin(context,redirectUrl);
                            }
                        }
                    }
                    else if (service == "invitation")
                    {
                        // The params text is appended to the activation route unchanged.
                        Redirect.ToAddress(context, "/account/activate/" +
                                                    RequestContext.RouteData.Values["params"].ToString());
                    }
                    else if (service == "publishing")
                    {
                        // Missing f or d values become empty strings in the fragment.
                        redirectUrl =
                           "#f=" + context.Request.QueryString["f"] + "&" +
                           "d=" + context.Request.QueryString["d"];
                        if (!userLoggedIn)
                        {
                            // Query decoding turns '+' into a space, so spaces are restored to '+'
                            // before decrypting. A missing u or p throws, which is logged.
                            var userName = Prism.Runtime.Base.Tools.Encripter.DecryptData(
                                context.Request.QueryString["u"].Replace(" ", "+"));
                            var password = Prism.Runtime.Base.Tools.Encripter.DecryptData(
                                context.Request.QueryString["p"].Replace(" ", "+"));

                            // A failed publish login falls back to the login page, keeping the
                            // same fragment.
                            LoginAttemptResult result = LoginUtils.LoginPublishUser(context, userName, password);
                            if (result != LoginAttemptResult.Success)
                                Redirect.ToLogin(context,redirectUrl);
                            else
                                Redirect.ToDashboards(context, redirectUrl);
                        }
                        else
                            Redirect.ToDashboards(context, redirectUrl);
                    }
                }
                catch(Exception e)
                {
                    Logger.Exception(e);
                }
                finally
                {
                    context.ApplicationInstance.CompleteRequest();
                } 
            }
        }

        public string ContentType
        {
            get { return ""; }
        }

        public string ManifastTemplate
        {
            get { return ""; }
        }

        private string ManifastInvalidTemplate
        {
            get { return ""; }
        }
    }
}
