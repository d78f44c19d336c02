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
	/// Serves the account activation request page by writing the "account/activation/request"
	/// client resource as HTML.
	/// </summary>
	public class AccountActivationRequestHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{
		public new string ContentType {
			get { return "text/html"; }
		}
		public string ManifastTemplate {
			get { return "account/activation/request"; }
		}

		public void ProcessRequest(HttpContext context)
		{
			try{
			PrepareResponse(context, ContentType);

			// Disposing the writer flushes the template into the response and closes the output
			// stream, so nothing can be written after this.
			using(TextWriter writer = new StreamWriter(context.Response.OutputStream))
			    ClientApplication.WriteResource(writer, ManifastTemplate);
			}catch(Exception ex){
				// Failures are only logged; the client gets whatever was written before the
				// exception.
				Logger.Exception(ex);
			}finally{
			context.ApplicationInstance.CompleteRequest();
			}
		}
	}
}
