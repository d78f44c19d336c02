/*
 * Fetches a single widget by id, or all widgets of a dashboard for a user.
 */
using System.Collections.Generic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IWidgetController
    {
        IEnumerable<IWidgetModel> GetWidgets(string userid, IDashboardModel dashboard);
        IWidgetModel GetWidget(string id);
    }
}
