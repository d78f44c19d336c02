using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net;
using ValvaRo;
using ValvaRo.Caching;
using ValvaRo.Repository;
// (namespace ValvaRo.Session is declared nowhere and nothing from it is used) using ValvaRo.Session;
// (namespace ValvaRo.MaestroExtensions is declared nowhere and nothing from it is used) using ValvaRo.MaestroExtensions;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
// (namespace Prism.Web.AppServices.StorageLogic.IntelliObjects.Models is declared nowhere and nothing from it is used) using Prism.Web.AppServices.StorageLogic.IntelliObjects.Models;
using Prism.Web.AppServices.StorageLogic;

namespace Prism.Web.AppServices.StorageLogic
{
  public partial class AnonymousDashboardController : IUserDashboardController
  {
    public const string CacheName = "Anonymous";
    public const string DashboardKeyPrefix = "db";

    private static string GetDashboardKey(string userid, string dashboardid)
    {
      return (DashboardKeyPrefix + userid + dashboardid);
    }

    public IDashboardModel GetDashboard(string userid, string dashboardid, bool fetchWidgets)
    {
      if (String.IsNullOrEmpty(userid))
      { throw new WebProtocolException(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_ArgumentMissing, "userid")); }
      if (String.IsNullOrEmpty(dashboardid))
      { throw new WebProtocolException(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_ArgumentMissing, "dashboardid")); }

      // anonymous just gets our default dashboard model
      IDashboardModel model = AppControllers.SharedObjects.GetDashboard(null, dashboardid, true);

      // modify the basic dashboard with any dashboard information that's in the anonymous dashboard stash
      string storedXml = AppCache.Get(CacheName).Get<string>(GetDashboardKey(userid, dashboardid));

      if (!string.IsNullOrEmpty(storedXml))
      {
        // see if they have a stored model in the cache specific for them
        model.psmx = storedXml;  // this is the dashboard xml, the model has everything needed off of it

        if (model is ORMDashboardModel)
        {
          ORMDashboardHelper.AttachWidgets(model.psmx, (Prism.Web.AppServices.StorageLogic.ORM.Models.ORMDashboardModel)model);
        }
      }

      return model;
    }

    public void SetPsmx(string userid, string dashboardid, string xml)
    {
      if (string.IsNullOrEmpty(userid))
      { throw new WebProtocolException(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_ArgumentMissing, "userid")); }
      if (string.IsNullOrEmpty(dashboardid))
      { throw new WebProtocolException(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_ArgumentMissing, "dashboardid")); }
      if (string.IsNullOrEmpty(xml))
      { throw new WebProtocolException(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_ArgumentMissing, "xml")); }

      // just store the xml to cache for this user, the system will map attributes (updating the dataLinks of widgets) in the GetDashboard method
      AppCache.Get(CacheName).Set(GetDashboardKey(userid, dashboardid), xml);
    }

    /// <summary>
    /// ¡DO NOT USE!   this does nothing.
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="dashboardid"></param>
    /// <param name="widgetid"></param>
    /// <param name="properties"></param>
    public void SetWidgetAtts(string userid, string dashboardid, string widgetid, dynamic properties)
    {
    }

    /// <summary>
    /// ¡DO NOT USE!   this does nothing.
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="dashboardid"></param>
    /// <param name="widgetid"></param>
    /// <param name="attName"></param>
    /// <param name="attValue"></param>
    public void ResetWidgetAtt(string userid, string dashboardid, string widgetid, string attName, dynamic attValue)
    {
    }

    public dynamic GetWidgetAtts(string userid, string dashboardid, string widgetid, dynamic propertyNames)
    {
      return null;
    }

    /// <summary>
    /// Flushes the dashboard data stored in the cache for the anonymous user.
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="dashboardid"></param>
    public void DeleteUserDashboard(string userid, string dashboardid)
    {
      AppCache.Get(CacheName).Remove(GetDashboardKey(userid, dashboardid));
    }
  }
}
