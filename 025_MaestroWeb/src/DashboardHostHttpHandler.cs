/*
 * Serves one dashboard page, chosen by the "d" query value. ProcessRequest checks the license and
 * login, then reads the toolbar and print flags. ValidateDashboard loads the user's stored
 * dashboard model and builds a PrismDashboard from its psmx. TryApplyScope may then replace that
 * dashboard's scope from the "filter" query value and save the result. A DashboardHost renders the
 * page. Failures become error pages, and the finally block disposes the dashboard and the host.
 */
using Newtonsoft.Json;
using Prism.PAS;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using System;
using System.Net;
using System.Linq.Expressions;
using System.Collections.Generic;
using Maestro.Web.UI;
using System.Collections;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Dynamic;
using System.Linq;
using Prism.Service;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Data;

namespace Maestro.Web
{
	public class DashboardHostHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{

		/// <summary>
		/// The filter JSON arrives URL-encoded. It is decoded, turned into assignables against the
		/// single datasource and wrapped as sets. Existing sets are cleared first, so a filter
		/// replaces the scope instead of extending it. The XML is saved only when clearing or
		/// adding reports a change. Any failure, including a dashboard with zero or several
		/// datasources, is rethrown as a 400.
		/// </summary>
		private void TryApplyScope(HttpContext context, IDashboardModel dashboardmodel, PrismDashboard dashboard)
		{
			var scopeString = System.Web.HttpContext.Current.Request.QueryString["filter"];
			if (string.IsNullOrEmpty(scopeString))
			{
				return;
			}

			try
			{
				var sources = dashboard.Datasources;
				if (sources.Length != 1)
				{
					throw new Exception("dashboard must be using one datasource.");
				}

				// clear scope first
				var bScopeChanged = dashboard.Scope.ClearSets();

				// The literal strings "undefined" and "null" count as no filter: the scope is
				// still cleared, but nothing is added.
				if (!string.IsNullOrEmpty(scopeString) && scopeString != "undefined" && scopeString != "null")
				{
					var scopeJson = obj.FromJson(HttpUtility.UrlDecode(scopeString));
					var assignables = UalFactory.GetAssignables(scopeJson, new UalContext(sources[0]));
					var sets = from a in assignables select new Set((ISlicer)a);
					bScopeChanged |= dashboard.Scope.AddSets(sets, JoinBehavior.Default, true);
				}

				if (bScopeChanged)
					AppControllers.GetUserDashboardController().SetPsmx(Prism.Web.AppServices.Http.Session.CurrentUser.UserID, dashboardmodel.id, dashboard.GetXml());
			}
			catch (Exception ex)
			{
				throw new WebProtocolException(System.Net.HttpStatusCode.BadRequest, ex.Message);
			}
		}

		/// <summary>
		/// If applying the scope throws, the new dashboard is disposed here before rethrowing. At
		/// that point the caller's dashboardInfo is still null, so its finally block cannot reach
		/// the dashboard.
		/// </summary>
		private Tuple<IDashboardModel, PrismDashboard> ValidateDashboard(HttpContext context, string dashboardid)
		{
			IDashboardModel dashboardmodel = AppControllers.GetUserDashboardController().GetDashboard(Prism.Web.AppServices.Http.Session.CurrentUser.UserID, dashboardid, true);
			var dashboard = Prism.Service.DashboardManager.GetDashboard(Guid.NewGuid().ToString(), dashboardmodel.psmx, Prism.Web.AppServices.Http.Session.CurrentUser.UserName, false);

			try
			{
				TryApplyScope(context, dashboardmodel, dashboard);
			}
			catch
			{
				dashboard.Dispose();
				throw;
			}
			return new Tuple<IDashboardModel, PrismDashboard>(dashboardmodel, dashboard);
		}

		public void ProcessRequest(HttpContext context)
		{
			Tuple<IDashboardModel, PrismDashboard> dashboardInfo = null;
			DashboardHost dashboardhost = null;
			string strDashboardId = null;
			try
			{
				if (!ValidateLicensed(context))
					return;

				if(Prism.Web.AppServices.Http.Session.CurrentUser.IsAnonymous && !AppSecurity.AllowAnonymousAccess)
					context.RedirectToLogin(true);

				string strToolbar = System.Web.HttpContext.Current.Request.QueryString["toolbar"];
				// Only the exact value "1" turns a flag on; "true" or "yes" leave it off.
				bool showToolbar = !string.IsNullOrEmpty(strToolbar) && strToolbar.Equals("1");
				string strPrint = System.Web.HttpContext.Current.Request.QueryString["print"];
				bool printMode = !string.IsNullOrEmpty(strPrint) && strPrint.Equals("1");

				if (string.IsNullOrEmpty(strDashboardId = System.Web.HttpContext.Current.Request.QueryString["d"]))
					throw new WebProtocolException(System.Net.HttpStatusCode.BadRequest);

				var currentUser = Prism.Web.AppServices.Http.Session.CurrentUser.Get();

				dashboardInfo = this.ValidateDashboard(context, strDashboardId);
				dashboardhost = new DashboardHost(currentUser, dashboardInfo.Item1, dashboardInfo.Item2, showToolbar, printMode);
				dashboardhost.AppRelativeVirtualPath = RequestContext.HttpContext.Request.AppRelativeCurrentExecutionFilePath;
				dashboardhost.ProcessRequest(context);
			}
			catch (DataSourceNotFoundException)
			{
				WriteErrorPage(context, 404);
			}
			catch (HttpException ex)
			{
				// Anonymous users who get a 401 or 403 are sent to the login page instead of an
				// error page. Everyone else gets the page for the exception's own status code.
				if(Prism.Web.AppServices.Http.Session.CurrentUser.IsAnonymous)
					if(ex.GetHttpCode() == 401 || ex.GetHttpCode() == 403)
					{
						context.RedirectToLogin(true);
						return;
					}

				WriteErrorPage(context, ex.GetHttpCode());
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				// A ThreadAbortException stops at the empty catch above, so it never writes or
				// logs this 500 page; the runtime rethrows it when that catch ends.
				WriteErrorPage(context, 500);
				Logger.Instance.AppendException(ex, "DashboardHostHttpHandler");
			}
			finally
			{
				// Each is checked separately because either may still be null, depending on where
				// the try block stopped.
				if (dashboardInfo != null) dashboardInfo.Item2.Dispose();
				if (dashboardhost != null) dashboardhost.Dispose();
			}
		}
	}
}
