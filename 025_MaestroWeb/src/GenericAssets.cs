/*
 * Routes asset requests to a fresh GenericAssetHttpHandler carrying a MIME type, an asset name and
 * an optional resolver. The handler chooses the resource name by priority: resolver first, then
 * the "assetname" route value, then the request path without surrounding slashes. It writes that
 * resource with ClientApplication.WriteResource. A missing manifest maps to 404, an HttpException
 * keeps its own code, and anything else maps to 500. For text/html these are rethrown as
 * WebProtocolException; for other types the response status is set to 500.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Routing;
using System.IO;
using Prism.Web;
using Prism.Web.AppServices;
using System.Threading;
// (namespace Prism.Web.ResourcesProxy is declared nowhere and nothing from it is used) using Prism.Web.ResourcesProxy;
using Prism.Web.Server.Routing;

namespace Maestro.Web
{
    public class GenericAssetRouteHandler : IRouteHandler
    {
        /// <summary>
        /// Route value key read by the handler when no resolver is supplied.
        /// </summary>
        public const string AssetNameParameterName = "assetname";

        private string _mimetype;
        private string _assetname;
        private Func<RequestContext,string> _assetnameResolver;

        /// <summary>
        /// Create an instance of the generic route handler
        /// </summary>
        public GenericAssetRouteHandler(string mimetype)
        {
            _mimetype = mimetype;
        }

        /// <summary>
        /// Create an instance of the generic route handler
        /// </summary>
        public GenericAssetRouteHandler(string mimetype, string assetname) : this(mimetype)
        {
            _assetname = assetname;
        }

        /// <summary>
        /// Create an instance of the generic route handler
        /// </summary>
        public GenericAssetRouteHandler(string mimetype, string assetname, Func<RequestContext,string> assetnameResolver) : this(mimetype, assetname)
        {
            _assetnameResolver = assetnameResolver;
        }

        IHttpHandler IRouteHandler.GetHttpHandler(RequestContext requestContext)
        {
            // A new handler is built per request because it stores that request's routing context.
            return new GenericAssetHttpHandler(requestContext, _mimetype, _assetname, _assetnameResolver);
        }
    }

    public class GenericAssetHttpHandler : HttpHandlerBase,IHttpHandler
    {
        private string _mimetype;
        private string _assetname;
        private RequestContext _routingcontext;
        private Func<RequestContext, string> _assetnameResolver;

        internal GenericAssetHttpHandler(RequestContext routingcontext, string mimetype, string assetname, Func<RequestContext, string> assetnameResolver)
        {
            _mimetype = mimetype;
            _assetname = assetname;
            _routingcontext = routingcontext;
            _assetnameResolver = assetnameResolver;
        }

        /// <summary>
        /// Only the text/html branch uses errorCode; other MIME types always get status 500, with
        /// the error message as the status description.
        /// </summary>
        private void HandleException(Exception exception, int errorCode, string errorMessage)
        {
            if (_mimetype != null && _mimetype == "text/html")
            {
                throw new WebProtocolException((System.Net.HttpStatusCode) errorCode, errorMessage, exception);
            }
            _routingcontext.HttpContext.Response.StatusCode = 500;
            _routingcontext.HttpContext.Response.StatusDescription = errorMessage;
        }

        void IHttpHandler.ProcessRequest(HttpContext context)
        {
            try
            {
                PrepareResponse(context, _mimetype);
                // When validation fails, the method returns without writing a body or calling
                // CompleteRequest.
                if (!ValidateRequest(context, _mimetype))
                    return;
                var path = _assetname;
                // Resolver, route value, then path; for example, a request to /app/main.js with
                // neither resolver nor route value gives "app/main.js".
                if (_assetnameResolver != null)
                {
                    path = _assetnameResolver.Invoke(_routingcontext);
                }
                else if (_routingcontext.RouteData.Values.TryGetValue(GenericAssetRouteHandler.AssetNameParameterName, out var nameObj))
                {
                    path = nameObj.ToString();
                }
                else
                {
                    path = _routingcontext.HttpContext.Request.Path.Trim(new char[]{'/'});
                }
                using (var tw = new StreamWriter(context.Response.OutputStream))
                {
                    ClientApplication.WriteResource(tw, path);
                }
                context.ApplicationInstance.CompleteRequest();
            }
            catch (ThreadAbortException){}
            catch (ManifestNotFoundException e)
            {
                HandleException(e, 404, e.Message);
            }
            catch(HttpException httpEx)
            {
                HandleException(httpEx, httpEx.GetHttpCode(), httpEx.Message);
            }
            catch (Exception ex)
            {
                HandleException(ex, 500, ex.Message);
            }
        }

        /// <summary>
        /// Not reusable, since each instance holds a single request's routing context.
        /// </summary>
        bool IHttpHandler.IsReusable
        {
            get { return false; }
        }
    }
}
