/*
 * Restarts the web application when an administrator asks. It then returns a small HTML page that
 * waits three seconds and sends the browser to the application URL. Non-admins get an Unauthorized
 * WebProtocolException before anything restarts.
 */
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
// (namespace Prism.Web.AppServices.Management.DomainModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Management.DomainModels;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using CommonSecurity = Prism.Web.AppServices.Http.Security;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using Maestro.Core;
using System;
using System.Net;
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
using Prism.Web;

namespace Maestro.Web
{
	public class HeartBeatHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{
		public void ProcessRequest(HttpContext context)
		{

			if(!Prism.Web.AppServices.Http.Session.CurrentUser.CheckAdmin()){
				throw new WebProtocolException(System.Net.HttpStatusCode.Unauthorized, "Admin rights is required to perform application restart");
			}
			Restart();

			// Doubled braces keep the JavaScript braces literal for string.Format. {0} takes the
			// quoted URL and {1} the heading text.
			var strHtmlString = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
<html>
<head>
<script type=""text/javascript"">
<!--
function delayer(){{
    window.location =  {0};
}}
//-->
</script>
</head>
<body onLoad=""setTimeout('delayer()', 3000)"">
<h2>{1}</h2>
<p>Please wait a few seconds. You will be redirected automatically.</p>
</body>
</html>";
		  // The quotes make the URL a JavaScript string literal, giving window.location =
		  // "<url>";.
		  string strLocation = '"'.ToString() + UrlManager.GetApplicationUrl() + '"';

		  context.Response.Write(string.Format(strHtmlString, strLocation, "Restarting..."));
		  context.ApplicationInstance.CompleteRequest();
		}

		/// <summary>
		/// If unloading the AppDomain throws, the write time of web.config is touched instead,
		/// since ASP.NET restarts an application when that file changes. If that also fails, the
		/// error is ignored.
		/// </summary>
		public static void Restart()
		{
			try {
				HttpRuntime.UnloadAppDomain();
			} catch {
				try {
					System.IO.File.SetLastWriteTimeUtc(FileSystemProxy.WebConfigFile, DateTime.Now);
				} catch {
				}
			}
		}
	}
}
