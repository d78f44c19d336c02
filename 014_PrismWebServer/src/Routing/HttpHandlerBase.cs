/*
 * Shared base for request handlers that gates requests on licence and login state, redirects by
 * authentication state, and writes error pages, JSON or XML to the response. Handlers call
 * ValidateRequest first; a licence or login failure writes a replacement page and completes the
 * request. PrepareResponse then clears the response, picks no-cache or long-lived caching from the
 * debug flag, configuration, content type and HandlerType, and finally applies compression. The
 * caching path uses a build-time timestamp and version hash, computed once per type, to answer
 * conditional requests with 304.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
// (namespace System.Linq.Dynamic is declared nowhere and nothing from it is used) using System.Linq.Dynamic;
using System.Net;
using System.Web;
using System.Web.Caching;
using System.Web.Routing;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.ServiceModel;
using System.ServiceModel.Web;

using Prism.Runtime.Base;
using Prism.Web.AppServices;
using Prism.Web.AppServices.ActiveDirectory;
using Prism.Web.AppServices.Configuration;
using Prism.Web.AppServices.Http.Session;
using Maestro.Core;
using Maestro.Core.Helpers;
using System.Dynamic;
using Prism.PAS.Configuration;

namespace Prism.Web.Server.Routing
{
    public abstract class HttpHandlerBase
    {
        public void RedirectNotAuthenticated(HttpContext context)
        {
            // Only a PrismAuthenticatedPrincipal that is not yet authenticated is redirected; any
            // other principal type passes through untouched.
            if (ActiveSession.Principal is PrismAuthenticatedPrincipal
                && !ActiveSession.Principal.UserIdentity.IsAuthenticated)
            {
                // Check if we are using AD
                if (LdapController.IsEnabled && SecurityConfigHelper.Handler.AuthenticationProviders.Default == "Ldap")
                {
                    // The Active Directory login page is used only when LDAP is enabled and is
                    // also the default authentication provider.
                    Redirect.ToAddress(context, ApplicationUrls.ActiveDirectoryLogin);
                }
                else
                {
                    Redirect.ToLogin(context);
                }
            }
        }

        public bool ValidateLoggedIn(HttpContext context)
        {
            // On success nothing is written, so the caller keeps full control of the response.
            if (CurrentUser.CheckLoggedIn())
            {
                return true;
            }
            // The login page is written into the current response rather than redirecting, so the
            // requested URL stays in the browser.
            using (var writer = new StreamWriter(context.Response.OutputStream))
            {
                ClientApplication.WriteResource(writer, "account/login_page");
            }
            LoginUtils.RenderTokens(context);
            context.Response.ContentType = "text/html";
            // Callers must stop on the false result, because the request has been completed and
            // its body already holds the login page.
            context.ApplicationInstance.CompleteRequest();
            return false;
        }

        public bool ValidateLicensed(HttpContext context)
        {
            if (License.IsValid)
            {
                return true;
            }
            // With no licence at all the startup page is shown; a licence that exists but is not
            // valid gets the expiry page.
            var startup = "startup";
            if (License.HasLicense)
            {
                startup = "error/license/expired";
            }
            using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
            {
                ClientApplication.WriteResource(writer, startup);
            }
            context.Response.ContentType = "text/html";
            context.ApplicationInstance.CompleteRequest();
            return false;
        }

        protected virtual void WriteErrorPage(HttpContext context, int errorcode)
        {
            using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
            {
                // The resource name ends in "nobar", so code 404 loads "error/404nobar"; neither
                // error writer sets a content type or completes the request.
                ClientApplication.WriteResource(writer, string.Concat("error/", errorcode, "nobar"));
            }
        }

 

        protected virtual void WriteErrorWindow(HttpContext context, int errorcode)
        {
            using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
            {
                ClientApplication.WriteResource(writer, string.Concat("error/", errorcode));
            }
        }

        public void RedirectIfAuthenticated(HttpContext context)
        {
            if (ActiveSession.Principal is PrismAuthenticatedPrincipal &&
                ActiveSession.Principal.UserIdentity.IsAuthenticated)
            {
                // Mirror of RedirectNotAuthenticated: an authenticated Prism principal is sent on
                // to the default URL.
                Redirect.ToAddress(context, UrlManager.GetSupportLocalDefaultUrl());
            }
        }

        public RequestContext RequestContext { get; set; }
        public HandlerType HandlerType { get; set; }

        /// <summary>
        /// A missing or empty value throws BadRequest, or returns default(T) when exceptions are
        /// turned off; for example "?page=12" read as int yields 12.
        /// </summary>
        protected virtual T ValidateQueryParam<T>(HttpRequest request, string paramname, bool throwExceotuins = true)
        {
            var value = request.QueryString[paramname];
            if (string.IsNullOrEmpty(value))
            {
                if (throwExceotuins)
                {
                    throw new WebProtocolException(HttpStatusCode.BadRequest,
                                                   string.Format(CommonResources.Error_ArgumentMissing, paramname));
                }
                return default(T);
            }
            var type = typeof (T);
            if (type == typeof (string))
            {
                // Double cast through object is needed because a generic T cannot be cast from
                // string directly.
                return (T) (object) value;
            }
            if (type == typeof (int))
            {
                // Parsing uses the invariant culture, so "1.5" means one and a half whatever the
                // server locale; malformed or out-of-range text throws from Convert.
                return (T) (object) Convert.ToInt32(value, Culture.Invariant);
            }
            if (type == typeof (long))
            {
                return (T) (object) Convert.ToInt64(value, Culture.Invariant);
            }
            if (type == typeof (float))
            {
                return (T) (object) Convert.ToSingle(value, Culture.Invariant);
            }
            if (type == typeof (double))
            {
                return (T) (object) Convert.ToDouble(value, Culture.Invariant);
            }
            // Any type besides string, int, long, float and double throws, but only once a value
            // is present; a missing value returns earlier.
            throw new NotImplementedException();
        }

        protected virtual void StreamOutXml(object o, string rootnode)
        {
            // Anything that is not a dobject, including null, writes no body, yet the XML content
            // type below is still set.
            if ((o != null) && (o is dobject))
            {
                var root = new XElement(rootnode);
                foreach (var name in ((dobject) o).GetMemberNames())
                {
                    var value = dobject.Get(o, name);
                    // Null members are left out, so the element set varies with the data.
                    if (value != null)
                    {
                        var element = new XElement(name);
                        var type = value.GetType();
                        element.SetValue(value);
                        // Numeric members get a type hint, for example a member count of 3 becomes
                        // <count type="integer">3</count>.
                        if (type.IsInteger())
                        {
                            element.Add(new XAttribute("type", "integer"));
                        }
                        else if (type.IsFloatingPoint())
                        {
                            element.Add(new XAttribute("type", "float"));
                        }
                        root.Add(element);
                    }
                }
                root.Save(HttpContext.Current.Response.OutputStream, SaveOptions.DisableFormatting);
            }
            HttpContext.Current.Response.ContentType = "application/xml";
        }

        protected virtual void StreamOut(object o)
        {
            if (o != null)
            {
                // Uses HttpContext.Current rather than a passed context, so it must run on the
                // request's thread.
                o.WriteJson(HttpContext.Current.Response.OutputStream);
            }
            HttpContext.Current.Response.ContentType = "application/json";
        }

        protected void PrepareResponse(HttpContext context, string type)
        {
            context.Response.Clear();
            context.Response.ContentType = type;
            // Caching is disabled in debug builds, when configuration turns client caching off,
            // for HTML, and for Secure, Login and API handlers; the first match wins.
            if ((CommonConstants.IsDebug))
            {
                DisableClientCache(context);
            }
            else if (!SystemConfigHelper.Handler.ClientCacheControlSetting.EnableClientCache)
            {
                DisableClientCache(context);
            }
            else if (type == "text/html"
                     || this.HandlerType == HandlerType.Secure
                     || this.HandlerType == HandlerType.Login
                     || this.HandlerType == HandlerType.API)
            {
                DisableClientCache(context);
            }
            else
            {
                // Everything else is public-cacheable: image types for 30 days, others such as
                // "text/css" for 90.
                SetClientCachControl(context, type.StartsWith("image/") ? 30 : 90);
            }
            // Compression is set up after cache headers, including when SetClientCachControl has
            // already turned the response into a 304.
            Compressor.Compress(context);
        }

        protected void DisableClientCache(HttpContext context)
        {
            // Expiry is forced into the past in several ways at once so that browsers and proxies
            // all refetch.
            context.Response.Expires = -1500;
            context.Response.ExpiresAbsolute = DateTime.MinValue;
            context.Response.Cache.SetExpires(DateTime.MinValue);
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            context.Response.Cache.SetRevalidation(HttpCacheRevalidation.ProxyCaches);
            context.Response.Cache.SetValidUntilExpires(false);
            context.Response.Cache.SetAllowResponseInBrowserHistory(false);
            context.Response.Cache.SetNoServerCaching();
            context.Response.Cache.SetNoStore();
        }

        /// <summary>
        /// Clamped to the current time so a build date ahead of the server clock never produces a
        /// future Last-Modified; evaluated once when the type initialises.
        /// </summary>
        private static readonly DateTime ResourcesLastModified = PrismVersion.CurrentBuildDate > DateTime.Now
                                                                     ? DateTime.Now
                                                                     : PrismVersion.CurrentBuildDate;

        private static readonly string ResourcesLastModifiedString =
            ResourcesLastModified.ToString(Culture.Invariant);

        private static readonly string ResourcesEtag = CommonConstants.VersionHash;

        private void SetClientCachControl(HttpContext context, int daysToLive)
        {
            context.Response.Cache.SetLastModified(ResourcesLastModified);
            context.Response.AddHeader("Last-Modified", ResourcesLastModifiedString);
            context.Response.AddHeader("ETag", CommonConstants.VersionHash);
            // A matching conditional request ends here with an empty 304 and skips the expiry
            // headers.
            if (!IsSourceModified(context.Request, context.Response))
            {
                context.Response.SuppressContent = true;
                context.Response.StatusCode = 304;
                context.Response.StatusDescription = "Not Modified";
                context.Response.AddHeader("Content-Length", "0");
                return;
            }
            context.Response.Cache.SetExpires(DateTime.Now.AddDays(daysToLive));
            context.Response.Cache.SetCacheability(HttpCacheability.Public);
            context.Response.Cache.SetMaxAge(TimeSpan.FromDays(daysToLive));
            context.Response.Cache.SetValidUntilExpires(true);
        }

        protected bool ValidateRequest(HttpContext context, string type)
        {
            string path = context.Request.Path;
            // Paths containing static folders such as scripts or styles skip the licence and login
            // checks entirely.
            if (path.ContainsAny(new[] { "/scripts/", "/styles/", "/views/", "/error/" }))
            {
                return true;
            }
            bool valid = true;
            // Licence is checked before login, so an unlicensed server shows the startup or expiry
            // page even to signed-in users.
            if (!ValidateLicensed(context))
            {
                return false;
            }
            if (!ValidateLoggedIn(context))
            {
                return false;
            }
            return valid;
        }

        private static bool IsSourceModified(HttpRequest request, HttpResponse response)
        {
            // On first check ETag
            var requestEtag = request.Headers["If-None-Match"] ?? string.Empty;
            // A differing ETag alone proves the resource changed; a matching or absent one falls
            // through to the date check.
            if (!string.IsNullOrEmpty(requestEtag))
            {
                if (requestEtag != ResourcesEtag)
                {
                    return true;
                }
            }
            // If ETag is the same, validate last-modified
            var requestModified = request.Headers["If-Modified-Since"] ?? string.Empty;
            DateTime modified;
            // A missing or unparsable If-Modified-Since counts as modified, so the full content is
            // sent.
            if (!DateTime.TryParse(requestModified, out modified))
            {
                return true;
            }
            // The one-second margin absorbs sub-second parts of the build time, which header dates
            // drop; a client date two seconds older returns true.
            if ((ResourcesLastModified - modified) > TimeSpan.FromSeconds(1))
            {
                return true;
            }
            return false;
        }

        public bool IsReusable
        {
            get { return true; }
        }
    }
}
