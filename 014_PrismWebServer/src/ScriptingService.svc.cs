/*
 * Reads and saves dashboard or widget scripts for the current session user. GetScript chooses the
 * dashboard or widget level by whether widgetid is empty, falls back to a template when the user's
 * stored script is empty, and streams the result back inside an object under the "script" key.
 * SetScript takes a streamed object with dashboardid, widgetid and script fields and stores the
 * script at the matching level.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using System.Web;
using System.Dynamic;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using static Prism.Web.AppServices.AppControllers;


namespace Prism.Web.Server
{
    /// <summary>
    /// A single instance serves concurrent calls, so each call keeps its working values in locals,
    /// such as script, rather than in fields.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class ScriptingService : ServiceBase, IScriptingService
    {
        #region IScriptingService Members

        public Stream GetScript(string dashboardid, string widgetid)
        {
            newd.Activate().script();

            // will hold the script
            string script = null;

            // in a safe run
            if (!RunSafe(() =>
            {
                // widget is empty?
                if (string.IsNullOrEmpty(widgetid))
                {
                    // get the dashboard script
                    script = Web.AppServices.AppControllers.Scripting.GetDashboardScript(Session.CurrentUser.UserID, dashboardid);

                    // not found?
                    if (string.IsNullOrEmpty(script))
                    {
                        // get the template
                        script = Scripting.GetDashboardScriptTemplate(dashboardid);
                    }
                }
                else
                {
                    // get the widget script
                    script = Scripting.GetWidgetScript(Session.CurrentUser.UserID, dashboardid, widgetid);

                    // not found?
                    if (string.IsNullOrEmpty(script))
                    {
                        // The fallback template is looked up by dashboard and widget only, without
                        // the user ID.
                        script = Scripting.GetWidgetScriptTemplate(dashboardid, widgetid);
                    }
                }
            }))
            {
                // When RunSafe returns false, the caller gets a null stream instead of an object
                // with a script field.
                return null;
            }

            // return the script
            return StreamOut(new obj().Set("script", script));
        }

        /// <summary>
        /// The result of RunSafe is not checked here, so the caller is not told whether the save
        /// happened.
        /// </summary>
        public void SetScript(Stream s)
        {
            // save safe
            RunSafe(() =>
            {
                // get the data
                object data = this.StreamIn(s);

                // parse string
                string dashboardid = dobject.GetString(data, "dashboardid");
                // An empty widgetid sends the save to the dashboard level, the same rule GetScript
                // uses.
                string widgetid = dobject.GetString(data, "widgetid");
                string script = dobject.GetString(data, "script");

                // no widget?
                if (string.IsNullOrEmpty(widgetid))
                {
                    // set the dashboard
                    Scripting.SetDashboardScript(Session.CurrentUser.UserID, dashboardid, script);
                }
                else
                {
                    // set the widget
                    Web.AppServices.AppControllers.Scripting.SetWidgetScript(Session.CurrentUser.UserID, dashboardid, widgetid, script);
                }
            });
        }

        #endregion
    }
}
