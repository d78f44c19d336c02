/*
 * Renders a client template named after the route's ErrorCode value as an HTML page.
 * ProcessRequest stores that value in _template, which ManifastTemplate returns, and then hands it
 * to ClientApplication.WriteResource. Requests without the route value get no body but are still
 * completed.
 */
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
using Maestro.Core;
using Prism.Web.AppServices.Http;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using Prism.Web;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Dynamic;
using System.Collections;
using System.IO;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;

namespace Maestro.Web
{
	public class ErrorPagesHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{


		public void ProcessRequest(HttpContext context)
		{
			try{
				// A route value of 404 gives the template name "404". Errors while writing are
				// logged, and the inner finally completes the request.
				if (RequestContext.RouteData.Values.Count > 0 && RequestContext.RouteData.Values.ContainsKey("ErrorCode")) {
					_template = RequestContext.RouteData.Values["ErrorCode"].ToString();
					PrepareResponse(context, ContentType);
					try {
						using(TextWriter writer = new StreamWriter(context.Response.OutputStream))
						    ClientApplication.WriteResource(writer, ManifastTemplate);
					} catch(Exception ex){
						Logger.Error("Error encountered while delivering client scripts.", ex);
					} finally {
						context.ApplicationInstance.CompleteRequest();
					}
				}
			}catch(Exception ex){
				Logger.Exception(ex);
			}finally{
				context.ApplicationInstance.CompleteRequest();
			}
		}
		public string ContentType {
			get { return "text/html"; }
		}


		/// <summary>
		/// Holds the route's ErrorCode between ProcessRequest and ManifastTemplate. It stays empty
		/// until a request supplies one.
		/// </summary>
		private string _template = string.Empty;
		public string ManifastTemplate {
			get { return _template; }
		}
	}
}
