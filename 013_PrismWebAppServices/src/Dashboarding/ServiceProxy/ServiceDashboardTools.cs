/*
 * Loads a temporary server-side dashboard from a stored dashboard's psmx and the user name, each
 * time under a new Guid id, so its widgets can be queried on the service side. The Run overloads
 * pass that dashboard, and optionally one widget, to a callback and dispose it afterwards, while
 * GetDashboard and the public GetWidget leave disposal to the caller. GetDataTable runs a widget's
 * query without paging and turns the reader into a table named after the widget.
 * GetWidgetDataTable chains lookup, query and disposal.
 */
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Service;
using Prism.Service.Widgets.Data;
using Prism.Web.AppServices.Dashboarding.ServiceProxy;
using Prism.Web.AppServices.Jaql;
using Prism.Web.AppServices.StorageLogic;
using System;
using System.Data;
using System.Net;
using System.Web;
namespace Prism.Web.AppServices.Dashboarding.ServiceProxy {
    public static class ServiceDashboardTools {

        #region hepers for service-side logic with ServiceWidget and ServiceDashboard proxy object
        #region public
        /// <summary>
        /// The dashboard is disposed in finally even if the handler throws. The widget argument
        /// must be non-null because its did is read, and the handler receives whatever GetWidget
        /// returns, with no not-found check.
        /// </summary>
        public static void Run(string userid, String username, IDashboardModel dashboard, IWidgetModel widget, Action<PrismDashboard, IServiceWidget> handler) {
            PrismNullArgumentException.VerifyNotNullOrEmpty(userid, "userid");
            PrismNullArgumentException.VerifyNotNullOrEmpty(username, "username");
            PrismNullArgumentException.VerifyNotNull(dashboard, "dashboard");
            PrismNullArgumentException.VerifyNotNull(handler, "handler");

            PrismDashboard disposableDashboard = null;
            try {
                disposableDashboard = DashboardManager.GetDashboard(Guid.NewGuid().ToString(), dashboard.psmx, username, false, true, false);
                IServiceWidget srvWidget = disposableDashboard.GetWidget(widget.did);
                handler(disposableDashboard, srvWidget);
            }
            finally {
                disposableDashboard?.Dispose();
            }
        }

        public static void Run(string userid, String username, IDashboardModel dashboard, Action<PrismDashboard> handler) {
            PrismNullArgumentException.VerifyNotNullOrEmpty(userid, "userid");
            PrismNullArgumentException.VerifyNotNullOrEmpty(username, "username");
            PrismNullArgumentException.VerifyNotNull(dashboard, "dashboard");
            PrismNullArgumentException.VerifyNotNull(handler, "handler");

            PrismDashboard disposableDashboard = null;
            try {
                disposableDashboard = DashboardManager.GetDashboard(Guid.NewGuid().ToString(), dashboard.psmx, username, false, true, false);
                handler(disposableDashboard);
            }
            finally {
                disposableDashboard?.Dispose();
            }
        }

        /// <summary>
        /// Looks up the stored dashboard through the user dashboard controller, then builds a fresh
        /// instance from its psmx; the caller must dispose the result.
        /// </summary>
        public static PrismDashboard GetDashboard(string userid, String username, String dashboardid) {
            PrismNullArgumentException.VerifyNotNullOrEmpty(username, "username");
            PrismNullArgumentException.VerifyNotNullOrEmpty(dashboardid, "dashboardid");

            IDashboardModel dboard = AppControllers.GetUserDashboardController().GetDashboard(userid, dashboardid, false);
            return DashboardManager.GetDashboard(Guid.NewGuid().ToString(), dboard.psmx, username, false, true, false);
        }
        #endregion
        #region private
        /// <summary>
        /// Turns a missing widget into HTTP 404 so callers never receive null.
        /// </summary>
        private static IServiceWidget GetWidget(PrismDashboard dboard, string widgetid) {
            PrismNullArgumentException.VerifyNotNull(dboard, "dboard");
            PrismNullArgumentException.VerifyNotNullOrEmpty(widgetid, "widgetid");
            IServiceWidget w = dboard.GetWidget(widgetid);
            if (w == null) {
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "widget"));
            }
            return w;
        }

        public static IServiceWidget GetWidget(string userid, string username, string dashboardid, string widgetid) {
            return ServiceDashboardTools.GetWidget(ServiceDashboardTools.GetDashboard(userid, username, dashboardid), widgetid);
        }
        #endregion
        #region exposed for Widget object
        /// <summary>
        /// Only query builders that implement IDataTableBuilder can produce a table, and others get
        /// HTTP 501. The result is set inside the reader callback and stays null if the builder
        /// returns nothing.
        /// </summary>
        public static DataTableResult GetDataTable(this IServiceWidget w) {
            DataTableResult result = null;

            if (!(w.Data.QueryBuilder is IDataTableBuilder)) {
                throw new HttpException(501, string.Format("The widget, {0}, does not support data-table result", w.Title), 501);
            }
            IIntelliQuery iquery = w.Data.QueryBuilder.BuildQuery();
            Query ualquery = iquery.Query.GetQueryObject();
            iquery.PreProcessQuery(ualquery);
            // With paging cleared, the table covers every row rather than a single page.
            ualquery.PagingInfo = null;
            QueryService.ExecuteReader(ualquery, delegate (Query executedquery, IAnalyticDatabase database, IDbCommand cmd, IDataReader reader) {
                // SetResult must feed the builder before GetDataTable is called, and both run
                // inside the callback while the reader is still open.
                QueryResult qr = new QueryResult(ualquery, database, new DataReaderResult(reader, cmd));
                w.Data.QueryBuilder.SetResult(iquery, qr);
                result = ((IDataTableBuilder)w.Data.QueryBuilder).GetDataTable(iquery);
                if (result != null) {
                    // Characters that are invalid in file names are stripped from the title, e.g.
                    // "Sales/Q1" becomes "SalesQ1".
                    result.DataTable.TableName = StringTools.Remove(w.Title, System.IO.Path.GetInvalidFileNameChars());
                }
            });
            return result;
        }
        #endregion
        #region exposed
        /// <summary>
        /// The widget's dashboard is disposed in finally even if building the table fails; if the
        /// lookup itself throws, w stays null and nothing is disposed here.
        /// </summary>
        public static DataTableResult GetWidgetDataTable(string userid, string username, string dashboardid, string widgetid) {
            IServiceWidget w = null;
            DataTableResult dtr = null;
            try {
                w = GetWidget(userid, username, dashboardid, widgetid);
                dtr = GetDataTable(w);
            }
            finally {
                w?.GetDashboard()?.Dispose();
            }
            return dtr;
        }
        #endregion
        #endregion
    }
}
