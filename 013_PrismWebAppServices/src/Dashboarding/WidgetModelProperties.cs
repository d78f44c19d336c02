/*
 * Reads and writes widget properties for a user's dashboard through AppControllers. GetValue
 * answers "history" and "original" from the history controller, matching the names
 * case-insensitively, and gives anonymous users an empty arr or obj instead. Any other name is
 * fetched from the user's dashboard controller. Writes go to that same per-user controller:
 * SetValue first turns a property chain into a nested object, and ResetProperty sends "layout" to
 * a dedicated layout setter.
 */
using System;
using System.Dynamic;
using System.Text;

using Maestro;
using Prism.Web.AppServices;
// (namespace Prism.Service.Web.JSRequestV2 is declared nowhere and nothing from it is used) using Prism.Service.Web.JSRequestV2;
using Prism.Web.AppServices.StorageLogic;

namespace Prism.Web.AppServices.Dashboarding
{
	public static class WidgetModelProperties
	{
		public static object GetValues(string userid, string dashboardid, string widgetid, obj propertyNames)
		{
			return null;
		}

		public static object GetValue(IUserModel user, string dashboardid, string widgetid, string property)
		{
			var isAnonymous = user.Get<bool>("anonymous");

			if (property.Equals("history", StringComparison.OrdinalIgnoreCase))
			{
				if (isAnonymous)
				{
					return new arr();
				}

				return new arr(AppControllers.History.GetWidgetTypeHistory(user.id, dashboardid, widgetid));
			}

			if (property.Equals("original", StringComparison.OrdinalIgnoreCase))
			{
				if (isAnonymous)
				{
					return new obj();
				}

				return AppControllers.History.GetOriginalWidget(user.id, dashboardid, widgetid);
			}

			// The request object has the property as its only key with a null value; for example
			// "title" becomes a single title entry set to null.
			return AppControllers.GetUserDashboardController(user).GetWidgetAtts(user.id, dashboardid, widgetid, new obj().Set(property, null));
		}

		public static void SetValues(IUserModel user, string dashboardid, string widgetid, obj properties)
		{
			AppControllers.GetUserDashboardController(user).SetWidgetAtts(user.id, dashboardid, widgetid, properties);
		}

		public static void ResetProperty(IUserModel user, string dashboardid, string widgetid, string propertyName, obj propertyValue)
		{
			if (propertyName.Equals("layout", StringComparison.OrdinalIgnoreCase))
			{
				// For layout, propertyValue must carry both a "widgetdid" string and a "layout"
				// object.
				AppControllers.GetUserDashboardController(user).SetUserWidgetLayout(user.id, dashboardid, widgetid, propertyValue.GetString("widgetdid"), propertyValue.Get<obj>("layout"));
			}
			else
			{
				AppControllers.GetUserDashboardController(user).ResetWidgetAtt(user.id, dashboardid, widgetid, propertyName, propertyValue);
			}
		}

		public static void SetValue(IUserModel user, string dashboardid, string widgetid, object value, string propertyChain)
		{
			AppControllers.GetUserDashboardController(user).SetWidgetAtts(user.id, dashboardid, widgetid, ModelProperties.ConvertPropertyChain(propertyChain, value));
		}
	}
}
