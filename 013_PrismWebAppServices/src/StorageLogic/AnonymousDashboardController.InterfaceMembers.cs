using System.Collections.Generic;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic
{
  // IUserDashboardController members of the anonymous handler that take obj: the widget attribute
  // calls hand on to the "do nothing" forms above; the anonymous stash lives only in the cache.
  public partial class AnonymousDashboardController
  {
    void IUserDashboardController.SetWidgetAtts(string userid, string dashboardid, string widgetid, obj properties)
    {
      SetWidgetAtts(userid, dashboardid, widgetid, properties);
    }

    void IUserDashboardController.ResetWidgetAtt(string userid, string dashboardid, string widgetid, string attName, obj attValue)
    {
      ResetWidgetAtt(userid, dashboardid, widgetid, attName, attValue);
    }

    obj IUserDashboardController.GetWidgetAtts(string userid, string dashboardid, string widgetid, obj propertyNames)
    {
      return GetWidgetAtts(userid, dashboardid, widgetid, propertyNames);
    }

    /// <summary>
    /// ¡DO NOT USE!   this does nothing, like the other widget calls of the anonymous user.
    /// </summary>
    public void SetUserWidgetLayout(string userid, string dashboardid, string widgetid, string widgetdid, obj layout)
    {
    }

    public IEnumerable<IWidgetModel> GetWidgets(string userid, string tagid)
    {
      return GetDashboard(userid, tagid, true).Widgets;
    }

    /// <summary>
    /// ¡DO NOT USE!   this does nothing: the cache cannot list its keys, the stashed copies expire with its TTL.
    /// </summary>
    public void DeleteByUser(string userid)
    {
    }

    /// <summary>
    /// ¡DO NOT USE!   this does nothing: the cache cannot list its keys, the stashed copies expire with its TTL.
    /// </summary>
    public void DeleteAll(string dashboardid)
    {
    }
  }
}
