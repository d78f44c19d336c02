using Prism.PAS;
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
// (namespace Prism.Web.AppServices.Config.Prism.Web is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Config.Prism.Web;
// (namespace Prism.Web.AppServices.Config.Prism.Web.Settings.Conversions is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Config.Prism.Web.Settings.Conversions;
using Prism.Web.AppServices.Http;
using Prism.Web.AppServices.Http.Security;
// (namespace Prism.Web.AppServices.Management.DomainModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Management.DomainModels;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using CommonSecurity = Prism.Web.AppServices.Http.Security;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using Prism.Web;
using Maestro.Core;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Dynamic;

namespace Maestro.Web
{
	/// <summary>
	/// Serves the password recovery request page, where a user asks for a reset link by email.
	/// </summary>
	public class PasswordRecoveryHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{

		public void ProcessRequest(HttpContext context)
		{
			try{
				// When password reset is turned off in the security configuration, the user is
				// sent to the login page instead.
				if(!Prism.PAS.Configuration.SecurityConfigHelper.Handler.EnablePasswordReset)
					Prism.Web.Server.Redirect.ToLogin(context);
			PrepareResponse(context, ContentType);

			// The template is written to the output stream after the reset check.
			using(TextWriter writer = new StreamWriter(context.Response.OutputStream))
			    ClientApplication.WriteResource(writer, ManifastTemplate);
			}catch(Exception ex){
				Logger.Exception(ex);
			}finally{
			context.ApplicationInstance.CompleteRequest();
			}
		}
		public string ContentType {
			get { return "text/html"; }
		}

		public string ManifastTemplate {
			get { return "account/recover/request"; }
		}
	}
}
