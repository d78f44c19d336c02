using System;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Routing;
using Prism.Runtime.Base.Exceptions;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.Http.Security;

namespace Prism.Web.Server.Routing
{
	/// <summary>
	/// HttpRouteHandler implementation that is based on the HttpHandlerBase class
	/// for all the standard features such as security and error handling.
	/// This class is intended to be used to provide simple implementation of RouteHandler
	/// just by providing the action to handle a single request.
	/// </summary>
	public class GenericRouteHandler : HttpRouteHandler
	{
		#region Types
		/// <summary>
		/// A simple implementation of IHttpHandler based on the HttpHandlerBase class.
		/// </summary>
		public class GenericHttpHandler : HttpHandlerBase, IHttpHandler
		{
			string _mimetype;
			Action<HttpContext> _handler;
			GenericRouteHandler _host;
			internal GenericHttpHandler(GenericRouteHandler host, string mimetype, Action<HttpContext> handler)
			{
				// A null or empty mimetype fails here when the route is built, not on the first
				// request.
				PrismNullArgumentException.VerifyNotNull(host, "host");
				PrismNullArgumentException.VerifyNotNull(handler, "handler");
				PrismNullArgumentException.VerifyNotNullOrEmpty(mimetype, "mimetype");

				_host = host;
				_mimetype = mimetype;
				_handler = handler;
			}

			/// <summary>
			/// Handles exceptions that are thrown while handling the request.
			/// </summary>
			private void HandleException(HttpContext context, Exception exception, int errorCode, string errorMessage)
			{
				// Only text/html rethrows, turning the caught exception into a
				// WebProtocolException with the original status code; other types set
				// errorCode directly as the response status.
				if (_mimetype != null && _mimetype == "text/html")
				{
					// resource server will try to render a HTML error page if exception is thrown
					// from here.
					throw new WebProtocolException((HttpStatusCode)errorCode, errorMessage, exception);
				}
				// for all other content types simply send status code and message back
				context.Response.StatusCode = errorCode;
				// StatusDescription carries the exception message as the response's status text.
				context.Response.StatusDescription = errorMessage;
			}
			#region IHttpHandler impl
			/// <summary>
			/// Order matters: licence check, then anonymous check, then PrepareResponse, so a
			/// rejected request never gets the route's content type or reaches the action.
			/// </summary>
			void IHttpHandler.ProcessRequest(HttpContext context)
			{
				// A ThreadAbortException is rethrown by the runtime at the end of its catch block,
				// so the empty catch only keeps it out of the generic Exception handler below;
				// Response.End still ends the request.
				try
				{
					// If we have not been told to allow unlicensed application access then do the license validation...
					if (!_host.AllowUnlicensedAppResponse && !ValidateLicensed(context))
						return;
					
					// If we have not been told to allow anonymous responses validate that the current user is not anonymous.
					// If attempting to access as anonymous and have not been told to do that report unauthorized error.
					if (!_host.AllowAnonymousResponse && Session.CurrentUser.IsAnonymous && !AppSecurity.AllowAnonymousAccess)
						throw new HttpException((int)System.Net.HttpStatusCode.Unauthorized, "Unauthorized");

					// prepare the response
					PrepareResponse(context, _mimetype);

					// call our handler which is expected to do all the processing
					_handler(context);

				}
				catch (ThreadAbortException)
				{
					// this is to fix an error where Response.End causes thread abort exceptions
					// that might cause the system to return an error page.
				}
				catch (HttpException ex)
				{
					// return the details of the HTTP exception
					HandleException(context, ex, ex.GetHttpCode(), ex.Message);
				}
				catch (Exception ex)
				{
					// return the details of the exception
					HandleException(context, ex, 500, ex.Message);
				}
			}

			/// <summary>
			/// One instance is built per route handler and shared by all its requests, so the
			/// handler must keep no per-request state in fields.
			/// </summary>
			bool IHttpHandler.IsReusable
			{
				get { return true; }
			}

			#endregion
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor, kept that for inheriting scenarios.
		/// </summary>
		protected GenericRouteHandler()
			: base()
		{
			// Nothing to do here
		}

		/// <summary>
		/// Creates a new instance of the class, sets the handler and mimetype
		/// that will be used to handle the request.
		/// </summary>
		public GenericRouteHandler(string mimetype, Action<HttpContext> handler, bool allowUnlicensedAppResponse, bool allowAnonymousResponse)
			: base()
		{
			// The host is passed before the flags are set, which is fine because they are only
			// read per request through the host.
			_handler = new GenericHttpHandler(this, mimetype, handler);
			AllowAnonymousResponse = allowAnonymousResponse;
			AllowUnlicensedAppResponse = allowUnlicensedAppResponse;
		}
		#endregion

		/// <summary>
		/// Gets or sets whether this route will respond to the anonymous user.
		/// </summary>
		public bool AllowAnonymousResponse { get; set; }

		/// <summary>
		/// Gets or sets whether this route will respond for the unlicensed application.
		/// Default behavior is to NEVER respond for an unlicensed application, this flag
		/// will override that behavior if needed.
		/// </summary>
		public bool AllowUnlicensedAppResponse { get; set; }
	}
}
