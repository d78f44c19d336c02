// (namespace Maestro.Core.Web.AppServices is declared nowhere and nothing from it is used) using Maestro.Core.Web.AppServices;
using ValvaRo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using System.Dynamic;
using System.Data.Objects;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using Newtonsoft.Json;
using MongoDB.Driver;
using Repositories = ValvaRo.RepositoryBase<ValvaRo.MaestroObjectContextManager>;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    /// <summary>
    /// Serves each user's own copy of a shared dashboard through Entity Framework repositories: it
    /// finds or creates that copy, builds a JSON-style model from it, and edits the widget settings
    /// stored in the dashboard's psmx XML. GetUserDashboard is the hub for the read and edit
    /// methods, so the container access check and the creation of the user's copy happen before any
    /// data is returned or changed. The widget attribute and layout methods go through
    /// GetWidgetXml, which finds the widget's element inside the parsed XML. After an edit the
    /// whole XML is serialized and written back through SetPsmx, and also onto the shared dashboard
    /// when the caller owns it. Many steps refresh entities with StoreWins or reload references
    /// with OverwriteChanges, so the values come from the database rather than from the shared
    /// object context's cache.
    /// </summary>
    public class ORMUserDashboardController : IUserDashboardController
    {
        
        /// <summary>
        /// Returns the user's copy of a dashboard and builds one from the shared dashboard when
        /// none exists yet. Either way, the dashboard reference and the widget containers are
        /// loaded before returning, so callers can use psm_dsb and psm_widget_container directly.
        /// </summary>
        internal static psm_user_dsb GetUserDashboard(int userid, int dashboardid) 
        {
            // When a copy already exists, the container access check below is skipped and the copy
            // is only refreshed.
            psm_user_dsb retDashboard = Repositories.UserDashboardRepository.FindByDashboardAndUserID(dashboardid, userid);
            if (retDashboard == null)
            {
                var dashboard = Repositories.DashboardRepository.FindByID(dashboardid);
                // The container reference is loaded first because the check on the next statement
                // reads psm_dsb_container, which can be null until its reference has been loaded.
                if (dashboard != null && dashboard.psm_dsb_containerReference != null && !dashboard.psm_dsb_containerReference.IsLoaded)
                {
                    dashboard.psm_dsb_containerReference.Load();
                }

                // A missing dashboard, a missing container reference and a missing container all
                // end in the same not-found exception.
                if (dashboard == null || dashboard.psm_dsb_containerReference == null || dashboard.psm_dsb_container == null)
                    throw DashboardNotFoundException.GenerateDefault();

                // Refreshing from the store makes the share_token and the container id used below
                // reflect the database.
                Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, dashboard);

                // A missing rule blocks access to any container that is not "public"; a public
                // one falls through to the public branch, which creates the rule.
                var dashCont = Repositories.DashboardContainersRuleRepository.FindForUser(userid, dashboard.psm_dsb_container.id);
                if (dashCont == null && dashboard.psm_dsb_container.share_token != "public")
                    throw new WebProtocolException(HttpStatusCode.Unauthorized);

                /*
                 * If the user does not have a dashboard rule of this dashboard container and this container is public then create a container rule.
                 */
                if (dashboard.psm_dsb_container.share_token == "public" && dashCont == null)
                {
                    // The new rule is read-only (can_edit false). It is saved at once, and its
                    // user comes from UserRepository.Find(userid).
                    dashCont = new psm_dsb_container_dsb_user_rule();

                    dashCont.can_edit = false;
                    dashCont.psm_dsb_container = dashboard.psm_dsb_container;
                    dashCont.psm_users = Repositories.UserRepository.Find(userid);

                    Repositories.DashboardContainersRuleRepository.Add(dashCont);
                    Repositories.DashboardContainersRuleRepository.SaveAllObjectChanges();

                    // The user reference is reloaded after the save so that dashCont.psm_users is
                    // filled in for BuildUserDashboard below.
                    dashCont.psm_usersReference.Load(MergeOption.OverwriteChanges);
                }
                
                // The copy is built for the user held by the container rule, whether that rule
                // already existed or was just created.
                retDashboard = ORMDashboardHelper.BuildUserDashboard(dashboard, dashCont.psm_users);
            }
            else
            {
                // An existing copy is refreshed so that changes saved through other contexts are
                // visible.
                Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, retDashboard);
            }

            // GetDashboard reads psm_dsb.id and psm_dsb's container, so this reference must be
            // loaded.
            if (!retDashboard.psm_dsbReference.IsLoaded)
            {
                retDashboard.psm_dsbReference.Load(MergeOption.OverwriteChanges);
            }

            // GetWidgets, GetDashboard and GetWidgetXml all iterate psm_widget_container.
            if (!retDashboard.psm_widget_container.IsLoaded)
            {
                retDashboard.psm_widget_container.Load(MergeOption.OverwriteChanges);
            }

            return retDashboard;
        }

        /// <summary>
        /// Resolves a widget for one user's dashboard and returns four results: the dashboard
        /// model, the widget entity, the parsed psmx root and the widget's element (wlmnt) inside
        /// that root. Because wlmnt belongs to the psmx tree, any edit to it shows up when the
        /// callers serialize psmx.
        /// </summary>
        internal void GetWidgetXml(string userid, string dashboardid, string widgetid, out IDashboardModel dashboard, out psm_widget_instance widget, out XElement psmx, out XElement wlmnt)
        {
            int wid;
            // A widgetid that does not parse is rejected with 400 before any database access.
            if (!int.TryParse(widgetid, System.Globalization.NumberStyles.Any, Culture.Invariant, out wid))
                throw new WebProtocolException(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_UnexpectedArgumentValue, "widgetid"));

            // GetDashboard without widgets checks userid and dashboardid and supplies the psmx
            // text and the owner used by the callers.
            dashboard = GetDashboard(userid, dashboardid, false);
            widget = Repositories.WidgetInstanceRepository.FindByID(wid);
            if (widget == null)
                throw new WebProtocolException(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "widget"));

            // Parse cannot fail here, because GetDashboard above has already thrown for ids that
            // are null or don't parse.
            int uid = Int32.Parse(userid, System.Globalization.NumberStyles.Any, Culture.Invariant);
            int did = Int32.Parse(dashboardid, System.Globalization.NumberStyles.Any, Culture.Invariant);
            var userDashboard = GetUserDashboard(uid, did);
            // The widget must sit in one of the user copy's widget containers, so a widget that
            // exists but belongs to another dashboard gets the same 404 as a missing one.
            bool belongsToDashboard = userDashboard.psm_widget_container.Any(wp =>
            {
                if (!wp.psm_widget_instance.IsLoaded)
                    wp.psm_widget_instance.Load(MergeOption.OverwriteChanges);
                return wp.psm_widget_instance.Any(w => w.id == wid);
            });
            if (!belongsToDashboard)
                throw new WebProtocolException(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "widget"));

            psmx = XElement.Parse(dashboard.psmx);
            var wdid = widget.key;
            // Only the first Sheet under Pages is searched, and the element is matched by its
            // "did" attribute against widget.key. wlmnt is null when no element matches.
            wlmnt = psmx.Element("Pages").Elements("Sheet").FirstOrDefault().Element("Elements").Elements().FirstOrDefault(e => e.GetAttString("did") == wdid);
        }

        /// <summary>
        /// Builds the dashboard model from the user's copy. With fetchWidgets it also adds a
        /// widgets list and a canvas layout that maps each widget's did to its layout.
        /// </summary>
        public IDashboardModel GetDashboard(string userid, string dashboardid, bool fetchWidgets)
        {
            // A null userid skips the parse and leaves uid at -1; it is then rejected with 401
            // below, while an unparseable one such as "abc" gets 400.
            int uid = -1;
            if (userid != null && !Int32.TryParse(userid, System.Globalization.NumberStyles.Any, Culture.Invariant, out uid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            int did;
            if (!Int32.TryParse(dashboardid, System.Globalization.NumberStyles.Any, Culture.Invariant, out did))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
             
            // An empty string has already failed TryParse, so in effect this check rejects only
            // null.
            if (string.IsNullOrEmpty(userid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            dobject jsonDash = (dobject)newd.Activate().dashboard();
            var userDasboard = GetUserDashboard(uid, did);
            
            if (fetchWidgets)
            {
                List<object> widgets = new List<object>();

                dobject layout = (dobject)newd.Activate().layout();
                dobject wlayout = (dobject)newd.Activate().wlayout();
                dobject.Set(layout, "type", "canvas");                
                dobject.Set(layout, "widgets", wlayout);
                
                // The widget containers are refreshed before the loop so that each widget instance
                // is loaded against current rows.
                Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, userDasboard.psm_widget_container);

                foreach (var wp in userDasboard.psm_widget_container)
                {
                    wp.psm_widget_instance.Load(MergeOption.OverwriteChanges);
                    // Only the first instance in each container is used, and containers with no
                    // instance are skipped.
                    var psmWidgetInstance = wp.psm_widget_instance.FirstOrDefault();
                    if (psmWidgetInstance != null)
                    {
                        psmWidgetInstance.psm_widgetReference.Load(MergeOption.OverwriteChanges);

                        // The stored layout JSON has its capitalized size keys renamed, e.g.
                        // {"Width":300,"Height":200} becomes {"width":300,"height":200}. Keys that
                        // are absent are left alone.
                        object wlout = psmWidgetInstance.layout.JsonToDynamic();
                        object val = null;
                        if ((val = dobject.Get(wlout, "Width")) != null)
                        {
                            dobject.Set(wlout, "width", val);
                            dobject.RemoveProperties(wlout, new string[] { "Width" });
                        }

                        if ((val = dobject.Get(wlout, "Height")) != null)
                        {
                            dobject.Set(wlout, "height", val);
                            dobject.RemoveProperties(wlout, new string[] { "Height" });
                        }

                        var widget = ORMWidgetController.Convert(psmWidgetInstance);
                        // The layout entry is keyed by the widget's did, which pairs it with the
                        // matching model in the widgets list.
                        dobject.Set(wlayout, widget.did, wlout);
                        widgets.Add(widget.UnderlyingModel);
                    }
                }

                dobject.Set(jsonDash, "widgets", widgets);
                dobject.Set(jsonDash, "layout", layout);
            }

            // The container is needed for publish_user in the owner fields below.
            if (!userDasboard.psm_dsb.psm_dsb_containerReference.IsLoaded)
                userDasboard.psm_dsb.psm_dsb_containerReference.Load(MergeOption.OverwriteChanges);

            var dashboard = new ORMDashboardModel(jsonDash);
            dashboard.psmx = userDasboard.psmx;
            dashboard.title = userDasboard.title;
            dashboard.id = userDasboard.psm_dsb.id.ToString(Culture.Invariant);
            dashboard.did = userDasboard.psmx_id;
            // The owner is kept as an invariant string, while isOwner is a numeric comparison with
            // the parsed uid.
            dashboard.owner = userDasboard.psm_dsb.psm_dsb_container.publish_user.Value.ToString(Culture.Invariant);
            dashboard["isOwner"] = userDasboard.psm_dsb.psm_dsb_container.publish_user.Value == uid;
            return dashboard;
        }

        /// <summary>
        /// The widgets of the user's copy of the dashboard (tagid), one per widget container.
        /// </summary>
        public IEnumerable<IWidgetModel> GetWidgets(string userid, string tagid)
        {
            int uid, did;
            // Both ids must parse or the request gets 400. Because the call goes through
            // GetUserDashboard, it can also create the user's copy of a public dashboard.
            if (!Int32.TryParse(userid, NumberStyles.Any, Culture.Invariant, out uid) || !Int32.TryParse(tagid, NumberStyles.Any, Culture.Invariant, out did))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var widgets = new List<IWidgetModel>();
            foreach (var wp in GetUserDashboard(uid, did).psm_widget_container)
            {
                // As in GetDashboard, only the first instance of each container is converted.
                wp.psm_widget_instance.Load(MergeOption.OverwriteChanges);
                var psmWidgetInstance = wp.psm_widget_instance.FirstOrDefault();
                if (psmWidgetInstance != null)
                {
                    psmWidgetInstance.psm_widgetReference.Load(MergeOption.OverwriteChanges);
                    widgets.Add(ORMWidgetController.Convert(psmWidgetInstance));
                }
            }
            return widgets;
        }

        /// <summary>
        /// Replaces the psmx text of the user's copy only; the shared dashboard's psmx is left
        /// untouched.
        /// </summary>
        public void SetPsmx(string userid, string dashboardid, string xml)
        {
            int uid;
            if (!Int32.TryParse(userid, NumberStyles.Any, Culture.Invariant, out uid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            int did;
            if (!Int32.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out did))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var userDb = GetUserDashboard(uid, did);
            if (userDb == null)
                throw DashboardNotFoundException.GenerateDefault();

            userDb.psmx = xml;
            Repositories.UserDashboardRepository.ObjectContext.SaveAndAcceptChanges();
        }

        /// <summary>
        /// Recognized keys are style, options and titlestyle, matched case-insensitively, and other
        /// keys are skipped. Each maps to a child element holding JSON text, which is merged with
        /// the supplied object; for example {"Style":{...}} updates WidgetDocumentX.Style.
        /// </summary>
        public void SetWidgetAtts(string userid, string dashboardid, string widgetid, obj properties)
        {
            IDashboardModel dashboard;
            psm_widget_instance widget;
            XElement psmx, wlmnt;
            GetWidgetXml(userid, dashboardid, widgetid, out dashboard, out widget, out psmx, out wlmnt);

            foreach (var kv in properties.ToArray())
            {
                XElement wparam;
                if (kv.Key.Equals("style", StringComparison.OrdinalIgnoreCase))
                    wparam = wlmnt.Element("WidgetDocumentX.Style");
                else if (kv.Key.Equals("options", StringComparison.OrdinalIgnoreCase))
                    wparam = wlmnt.Element("WidgetDocumentX.Options");
                else if (kv.Key.Equals("titlestyle", StringComparison.OrdinalIgnoreCase))
                    wparam = wlmnt.Element("WidgetDocumentX.TitleStyle");
                else
                    continue;

                // The stored JSON is parsed, the given values are overlaid onto it, and it is
                // written back in compact form.
                obj json = obj.FromJson(wparam.Value);
                json.OverridePropertyValues((obj)kv.Value);
                wparam.Value = json.ToJson(false);
            }

            // The whole document is serialized without formatting, so the widget edit is saved
            // together with the rest of the psmx.
            var xml = psmx.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
            
            // The owner string is compared with the raw userid. When they match, the shared
            // dashboard's psmx is also replaced, reached through widget, container, user copy and
            // dashboard.
            if (dashboard.owner == userid)
            {
                widget.psm_widget_container.psm_user_dsb.psm_dsb.psmx = xml;
                Repositories.DashboardRepository.SaveAllObjectChanges();
            }

            // The user's copy is updated in every case, whether or not the shared dashboard was.
            SetPsmx(userid, dashboardid, xml);
        }

        /// <summary>
        /// Unlike SetWidgetAtts, this handles one attribute, replaces its whole value instead of
        /// merging, and answers an unknown name with 404.
        /// </summary>
        public void ResetWidgetAtt(string userid, string dashboardid, string widgetid, string attName, obj attValue)
        {
            IDashboardModel dashboard;
            psm_widget_instance widget;
            XElement psmx, wlmnt;
            GetWidgetXml(userid, dashboardid, widgetid, out dashboard, out widget, out psmx, out wlmnt);

            XElement wparam = null;
            switch (attName.ToLower())
            {
                case "style": wparam = wlmnt.Element("WidgetDocumentX.Style"); break;
                case "options": wparam = wlmnt.Element("WidgetDocumentX.Options"); break;
                case "titlestyle": wparam = wlmnt.Element("WidgetDocumentX.TitleStyle"); break;
                default: throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, attName));
            }

            wparam.Value = attValue.ToJson(false);
            var xml = psmx.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);

            if (dashboard.owner == userid)
            {
                widget.psm_widget_container.psm_user_dsb.psm_dsb.psmx = xml;
                Repositories.DashboardRepository.SaveAllObjectChanges();
            }

            SetPsmx(userid, dashboardid, xml);
        }

        /// <summary>
        /// Reads widget settings into the passed object and returns it. For a recognized key whose
        /// value is an obj, ResolvePropertyValues fills in the requested values from the stored
        /// JSON; any other value is replaced by the whole parsed JSON. Unrecognized keys are
        /// returned unchanged.
        /// </summary>
        public obj GetWidgetAtts(string userid, string dashboardid, string widgetid, obj propertyNames)
        {
            IDashboardModel dashboard;
            psm_widget_instance widget;
            XElement psmx, wlmnt;
            GetWidgetXml(userid, dashboardid, widgetid, out dashboard, out widget, out psmx, out wlmnt);

            // The keys are copied to an array first because the loop assigns propertyNames[kv.Key]
            // while iterating.
            foreach (var kv in propertyNames.ToArray())
            {
                obj json;
                if (kv.Key.Equals("style", StringComparison.OrdinalIgnoreCase))
                    json = obj.FromJson(wlmnt.Element("WidgetDocumentX.Style").Value);
                else if (kv.Key.Equals("options", StringComparison.OrdinalIgnoreCase))
                    json = obj.FromJson(wlmnt.Element("WidgetDocumentX.Options").Value);
                else if (kv.Key.Equals("titlestyle", StringComparison.OrdinalIgnoreCase))
                    json = obj.FromJson(wlmnt.Element("WidgetDocumentX.TitleStyle").Value);
                else
                    continue;

                if (kv.Value is obj)
                {
                    json.ResolvePropertyValues((obj)kv.Value);
                }
                else
                {
                    propertyNames[kv.Key] = json;
                }
            }

            return propertyNames;
        }

        public void SetUserWidgetLayout(string userid, string dashboardid, string widgetid, string widgetdid, obj layout)
        {
            // Every argument is checked for presence before any database work, and each failure
            // gets 400 naming that argument.
            if (string.IsNullOrEmpty(userid))
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "userid"));
            if (string.IsNullOrEmpty(dashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "dashboardid"));
            if (string.IsNullOrEmpty(widgetid))
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "widgetid"));
            if (string.IsNullOrEmpty(widgetdid))
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "widgetdid"));
            if (layout == null)
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "layout"));

            IDashboardModel dashboard; 
            psm_widget_instance widget;
            XElement psmx, wlmnt;
            GetWidgetXml(userid, dashboardid, widgetid, out dashboard, out widget, out psmx, out wlmnt);
            
            // The layout is stored twice: as JSON on the widget instance, saved here, and as
            // Location and Size inside psmx, saved below.
            widget.layout = layout.ToJson();
            Repositories.WidgetInstanceRepository.SaveAllObjectChanges();

            var lobj = wlmnt.Element("Location");
            // Each layout value goes through Unit, and its numeric part is cast to int; for
            // example "120px" or the number 120 both become "120".
            lobj.Attribute("X").Value = ((int)(new Unit(Convert.ToString(layout["left"], Culture.Invariant)).Value)).ToString(Culture.Invariant);
            lobj.Attribute("Y").Value = ((int)(new Unit(Convert.ToString(layout["top"], Culture.Invariant)).Value)).ToString(Culture.Invariant);

            var sobj = wlmnt.Element("Size");
            sobj.Attribute("Width").Value = ((int)(new Unit(Convert.ToString(layout["width"], Culture.Invariant)).Value)).ToString(Culture.Invariant) ;
            sobj.Attribute("Height").Value = ((int)(new Unit(Convert.ToString(layout["height"], Culture.Invariant)).Value)).ToString(Culture.Invariant);

            // The XML change goes only to the user's copy; there is no owner branch here.
            SetPsmx(userid, dashboardid, psmx.ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
        }

        /// <summary>
        /// Removes the user's copy of one dashboard, and throws 404 when the user has no copy.
        /// </summary>
        public void DeleteUserDashboard(string userid, string dashboardid)
        {
            int uid, did;
            if (!Int32.TryParse(userid, NumberStyles.Any, Culture.Invariant, out uid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            if (!Int32.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out did))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            // The whole psm_user_dsb set is refreshed before the query runs.
            Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, Repositories.UserDashboardRepository.ObjectContext.psm_user_dsb);

            var userdash = Repositories.UserDashboardRepository.ObjectContext.psm_user_dsb.Where(u => u.psm_users.id == uid && u.psm_dsb.id == did).FirstOrDefault();
            if (userdash != null)
            {
                Repositories.UserDashboardRepository.ObjectContext.Delete(userdash);
            }
            else
            {
                throw new WebProtocolException(HttpStatusCode.NotFound);
            }
        }

        /// <summary>
        /// Removes every dashboard copy belonging to one user. A user with no copies gives an empty
        /// array.
        /// </summary>
        public void DeleteByUser(string id)
        { 
            int userid;
            if (!Int32.TryParse(id, NumberStyles.Any, Culture.Invariant, out userid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, Repositories.UserDashboardRepository.ObjectContext.psm_user_dsb);

            var userdash = Repositories.UserDashboardRepository.ObjectContext.psm_user_dsb.Where(u => u.psm_users.id == userid).ToArray();
            Repositories.UserDashboardRepository.ObjectContext.DeleteAll(userdash);
        }

        /// <summary>
        /// The id is a dashboard id. Every user's copy of that dashboard is deleted, while the
        /// dashboard entity itself is kept.
        /// </summary>
        public void DeleteAll(string id)
        {
            int did;
            if (!Int32.TryParse(id, System.Globalization.NumberStyles.Any, Culture.Invariant, out did))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var dashboard = Repositories.DashboardRepository.FindByID(did);
            if (dashboard == null)
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

            // The collection is loaded before the refreshes, so refreshing it covers the copies it
            // holds.
            if (!dashboard.psm_user_dsb.IsLoaded)
                dashboard.psm_user_dsb.Load(MergeOption.OverwriteChanges);

            Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, dashboard);
            Repositories.UserDashboardRepository.ObjectContext.Refresh(RefreshMode.StoreWins, dashboard.psm_user_dsb);
            Repositories.UserDashboardRepository.ObjectContext.DeleteAll(dashboard.psm_user_dsb.ToArray());
        }
    }
}
