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
using Newtonsoft.Json.Linq;

namespace Maestro.Web
{
	/// <summary>
	/// Serves the password recovery form page from the "account/recover/form" template.
	/// </summary>
	public class PasswordRecoveryFormHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{
		public void ProcessRequest(HttpContext context)
		{
			try{
			PrepareResponse(context, ContentType);

			// Disposing the writer flushes the template and closes the output stream.
			using(TextWriter writer = new StreamWriter(context.Response.OutputStream))
			    ClientApplication.WriteResource(writer, ManifastTemplate);
			}catch(Exception ex){
				// Exceptions are logged and swallowed; CompleteRequest in finally still ends the
				// request.
				Logger.Exception(ex);
			}finally{
			context.ApplicationInstance.CompleteRequest();
			}
		}
		public string ContentType {
			get { return "text/html"; }
		}

		public string ManifastTemplate {
			get { return "account/recover/form"; }
		}
	}
}
