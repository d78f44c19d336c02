using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Dynamic;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Dashboarding;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Service;

namespace Prism.Web.Server
{
    /// <summary>
    /// Dashboard service commands:
    /// open [body: list of property scope instances] - will open the dashboard which is the default reaction to all commands\
    /// 
    /// moveto - will move to a dashboard page according to {title/index} supplied in the body
    /// 
    /// applystyle - will apply a new style {by id} over the previous one over the entire dashboard
    /// refreshdata - will refresh query data of the dashboard currently open
    /// updateproperties - will replace the dashboard properties with new ones in the body (title or description for now only)
    /// 
    /// filter [body: scope nodes]- will apply the supplied filters without resetting
    /// resetfilter [optional body: scope nodes]- will reset all the filters and apply the supplied filters
    /// 
    /// addpanel [body: title and options]- will add a panel to the dashboard on the last 12column column
    /// removepanle [body: title and options]- will remove a panel (by title)
    /// 
    /// setproperty [body: panel name to be replaced and replace with a new panel]- will replace a panel (with a new id) with the exact options as the previous one but with a different title
    /// 
    /// setsize [width, height]
    /// 
    /// addwidget [title, type, subtype]
    /// removewidget [title]
    /// </summary>
    [ServiceBehavior(ConfigurationName = "DashboardService", InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class DashboardService : ServiceBase, IDashboardService
    {
        #region Public Routines

        System.IO.Stream ExecuteDashboardCommand(obj input, string dashboardid, string command)
        {
            return StreamOutSafe(() =>
            {
                var user = Session.CurrentUser.Get(Session.AnonymousUserModelType.Guest);

                IDashboardModel model;
                var res = Commands.ExecuteServiceCommand(user, input, dashboardid, command, out model);
                
                // track usage
                try
                {
                    Tracker.Increase(user.email ?? user.id, model.title, command,
                        System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UserAgent);
                }
                catch
                {
                }
                return res;
            });
       }

        /// <summary>
        /// Executes a dashboard command whose dashboard id and action are given in the body
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public System.IO.Stream dep_Execute(System.IO.Stream input)
        {
            obj o = StreamInV2(input);
            return ExecuteDashboardCommand(o, o.Get<string>("dashboardID"), o.Get<string>("action"));
        }

        /// <summary>
        /// Get Dashboard Scope Function...
        /// </summary>
        public System.IO.Stream dep_GetScope(string id)
        {
            return GetFilters(id);
        }

        /// <summary>
        /// Set the Widget's Properties Values
        /// </summary>
        /// <param name="values"></param>
        /// <param name="dashboardid"></param>
        /// <param name="widgetid"></param>
        public void SetWidgetPropertyValues(System.IO.Stream values, string dashboardid, string widgetid)
        {
            RunSafe(() =>
            {
                WidgetModelProperties.SetValues(Session.CurrentUser.Get(Session.AnonymousUserModelType.Guest), dashboardid, widgetid, StreamInV2(values));
            });
        }

        /// <summary>
        /// Get Dashboard Widget Property Value
        /// </summary>
        /// <param name="dashboardid"></param>
        /// <param name="widgetid"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public System.IO.Stream GetWidgetPropertyValue(string dashboardid, string widgetid, string property)
        {
            return StreamOutSafe(() =>
                WidgetModelProperties.GetValue(Session.CurrentUser.Get(Session.AnonymousUserModelType.Guest), dashboardid, widgetid, property));
        }

        /// <summary>
        /// Replaces a Property Value in a Widget
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dashboardid"></param>
        /// <param name="widgetid"></param>
        /// <param name="property"></param>
        public void SetWidgetPropertyValue(System.IO.Stream value, string dashboardid, string widgetid, string property)
        {
            RunSafe(() =>
            {
                WidgetModelProperties.ResetProperty(Session.CurrentUser.Get(Session.AnonymousUserModelType.Guest), dashboardid, widgetid, property, StreamInV2(value));
            });
        }

        /// <summary>
        /// Gets the layout (position and size) of one widget of the current user's dashboard.
        /// </summary>
        public System.IO.Stream GetWidgetLayout(string dashboardid, string widgetid)
        {
            return StreamOutSafe(() =>
                AppControllers.GetUserDashboardController().GetDashboard(Session.CurrentUser.UserID, dashboardid, true).Layout.GetWidgetLayout(widgetid));
        }

        public void Restore(string id)
        {
            RunSafe(() =>
            {
                var user = Session.CurrentUser.UserID;
                var dashboard = AppControllers.SharedObjects.GetDashboard(user, id, false);
                if (dashboard.owner == user)
                {
                    string originalpsmx = AppControllers.History.GetOriginalDashboard(id);
                    if (string.IsNullOrEmpty(originalpsmx))
                    {
                        originalpsmx = dashboard.psmx;
                        AppControllers.History.SetOriginalDashboard(dashboard.id, originalpsmx);
                    }

                    if (!string.IsNullOrEmpty(originalpsmx))
                    {
                        AppControllers.SharedObjects.ResetDashboardPsmx(user, null, id, originalpsmx);
                        AppControllers.History.DeleteDashboardWidgetsHistory(user, id);
                        return;
                    }
                }
                
                AppControllers.GetUserDashboardController().DeleteUserDashboard(user, id);

            });
        }

        /// <summary>
        /// Executes a Dashboard Command - will perform the requested action on the dashboard such, moveto, refreshdata, etc...
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public System.IO.Stream Execute(System.IO.Stream input, string dashboardid, string command)
        {
            return ExecuteDashboardCommand(StreamInV2(input), dashboardid, command);
        }

        /// <summary>
        /// Get Dashboard Filters Service
        /// </summary>
        /// <param name="id"></param>
        public System.IO.Stream GetFilters(string id)
        {
            

            if (!VerifyInputstringNullOrEmpty(id, "dashboardid"))
                return null;

            Service.PrismDashboard dboard = null;

            Web.AppServices.StorageLogic.IDashboardModel userdboard = null;

            if (!RunSafe(() => { Commands.TryGetDashboard(Session.CurrentUser.Get(), id, Guid.NewGuid().ToString(), out userdboard, out dboard); }))
                return null;

            var datasources = dboard.Datasources;

            object res = null;

            if (datasources.Length == 1)
            {
                var sourcecontext = new UalContext(datasources.First());
                res = DynamicUalFactory.CreateDynamic(sourcecontext, dboard.Scope.Sets.Select(set => set.Slicer));
            }
            else
            {
                var rt = new obj();
                foreach (var source in datasources)
                {
                    var sourcecontext = new UalContext(source);
                    rt[source.Title] = DynamicUalFactory.CreateDynamic(sourcecontext, dboard.Scope.GetSetsBy(source.DataSource).Select(set => set.Slicer)); 
                }

                res = rt;
            }

            return StreamOut(res);
        }

        public System.IO.Stream ReplaceFilters(System.IO.Stream filters, string id)
        {
            return ExecuteDashboardCommand(new obj().Set("items", StreamInV2(filters)), id, "resetfilter");
        }

        public System.IO.Stream SetFilters(System.IO.Stream filters, string id)
        {
            return ExecuteDashboardCommand(new obj().Set("items", StreamInV2(filters)), id, "filter");
        }

        /// <summary>
        /// Unused
        /// </summary>
        public System.IO.Stream DeleteFilterByDimensionality(string id, string dim)
        {
            return null;
        }

        /// <summary>
        /// Unused
        /// </summary>
        /// <returns></returns>
        public System.IO.Stream GetDashboards(string query, string offset, string count)
        {
            return null;
         
        }

        /// <summary>
        /// Unused - always included within a dashboard's data
        /// </summary>
        public System.IO.Stream GetDashboard(string id)
        {
            return null;
        }

        #endregion

    }
}
