/*
 * Meets IWidgetController without reaching any storage: each method returns default, which is null
 * for these interface types, so callers receive null rather than an empty sequence.
 */
using System.Collections.Generic;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
    public class MongoWidgetController : IWidgetController
    {
        public IEnumerable<IWidgetModel> GetUserWidgets(string userid, IDashboardModel dashboard)
        {
            return default(IEnumerable<IWidgetModel>);
        }

        public IEnumerable<IWidgetModel> GetWidgets(string userid, IDashboardModel dashboard)
        {
            return default(IEnumerable<IWidgetModel>);
        }

        public IWidgetModel GetWidget(string id)
        {
            return default(IWidgetModel);
        }
    }
}
