/*
 * Gets a widget's query result for a dashboard, then checks and formats it. DemandResultSync reads
 * ServiceStorage first and, on a miss, calls QuerySync. QuerySync loads the current user's
 * dashboard, refreshes the widget and reads ServiceStorage again under the same token and widget
 * id. ValidateArrayResult turns a result into a LightArrayResult or throws, and
 * GeneratePagerMessage builds the paging text.
 */
using System;
using System.Linq;
using System.Data.Common;

using Prism.Runtime.Common;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.InformationSourceManager;

using Prism.Service;
using Prism.Web;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic;

using Prism.Runtime;
// (namespace Prism.Runtime.Http is declared nowhere and nothing from it is used) using Prism.Runtime.Http;
// (namespace Prism.Service.Helpers is declared nowhere and nothing from it is used) using Prism.Service.Helpers;
// (namespace Prism.Client is declared nowhere and nothing from it is used) using Prism.Client;


namespace Maestro.Server
{
	public static class IxvizaHelpers
	{
		public static Object DemandResultSync(string dashboardId, string dashboardToken, string widgetid)
		{
			var res = ServiceStorage.GetWidgetQueryResult(dashboardToken, widgetid);
			// A null from storage triggers a synchronous query, and QuerySync can itself still
			// return null.
			if (res == null)
				res = QuerySync(dashboardId, dashboardToken, widgetid);

			return res;
		}


		public static LightArrayResult ValidateArrayResult(object queryResult)
		{
			if (queryResult == null)
				throw new Exception("The result object must not be null reference.");

			// An ErrorResult is rethrown as an exception carrying its message, with its type and
			// stack in the inner exception.
			if (queryResult is ErrorResult)
			{
				var err = (ErrorResult)queryResult;
				throw new Exception(err.ErrorMessage, new Exception(string.Format("Inner exception information.  type: {0}.  stack: {1}", err.ExceptionType, err.ExceptionStack)));
			}

			var viewerModel = queryResult as LightArrayResult;

			if (viewerModel == null)
				throw new Exception(string.Format("The result object, of type, '{0}' is unexpected", queryResult.GetType()));

			return viewerModel;
		}

		public static Object QuerySync(string dashboardId, string dashboardToken, string widgetid)
		{
			IDashboardModel dashboardModel = AppControllers.GetUserDashboardController().GetDashboard(Session.CurrentUser.UserID, dashboardId, false);
			// Returns null when the current user's dashboard model is not found.
			if (dashboardModel == null) return null;

			Object result = null;

			using (PrismDashboard dash = DashboardManager.GetDashboard(dashboardToken, dashboardModel.psmx, Session.CurrentUser.UserName, false, true, false))
			{
				var widget = dash.GetWidget(widgetid);
				if (widget != null)
				{
					widget.Refresh(false, false);
					result = ServiceStorage.GetWidgetQueryResult(dashboardToken, widgetid);
				}
			}

			return result;


		}

		public static string GeneratePagerMessage(int offset, int pageSize, int resultSize, bool showingTotal)
		{
			// no results
			if (resultSize == 0 || ((resultSize == 1) && (showingTotal == true)))
			{
				return CommonResources.Widget_NoResults;
			}
			// all results are visible
			if ((offset + pageSize) >= resultSize)
			{
				return String.Format(CommonResources.Widget_ShowingXitems, (resultSize));
			}
			// some results are visible
			else
			{
				return String.Format(CommonResources.Widget_XoutofYitems, (Math.Min((offset + pageSize), resultSize)), (resultSize));
			}
		}
	}
}
