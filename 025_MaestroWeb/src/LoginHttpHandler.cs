/*
 * Serves the login page and accepts its form. A POST carrying form fields goes to
 * LoginUtils.HandleLoginForm. A GET first lets RedirectIfAuthenticated send logged-in users away
 * and then renders the form. Other methods, and POSTs without fields, produce no body.
 */
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Dynamic;
using Prism.Web.Server;
using Maestro.Core;

namespace Maestro.Web
{
	public class LoginHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{
		internal static readonly object defaultRulesSyncRoot = new object();
		public void ProcessRequest(HttpContext context)
		{
			try{

				PrepareResponse(context, ContentType);

				if (context.Request.HttpMethod == "POST" && context.Request.Form.HasKeys()) {
					Prism.Web.Server.LoginUtils.HandleLoginForm(context);
				} else if (context.Request.HttpMethod == "GET") {
					RedirectIfAuthenticated(context);
					Prism.Web.Server.LoginUtils.Render(context);
				}

			  }catch(Exception ex){
					// Any failure, including one inside HandleLoginForm, is logged and the login
					// form is rendered again, so the user still gets a page.
					Maestro.Core.Logger.Exception(ex);
					Prism.Web.Server.LoginUtils.Render(context);
				}finally{
				// Completing the request here skips the rest of the pipeline once the page is
				// written.
				context.ApplicationInstance.CompleteRequest();
			  }
		}

		public string ContentType {
			get { return "text/html"; }
		}

		public string ManifastTemplate {
			get { return "account/login_page"; }
		}
	}
}
