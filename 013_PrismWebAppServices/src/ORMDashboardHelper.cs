/*
 * Turns a dashboard's PSMX XML into two kinds of output: dynamic dashboard and widget models for
 * the client, and user-dashboard entity graphs that are saved through the repository. Both paths
 * read only the first Sheet under Pages and walk its Elements children in document order. Each
 * widget's position and order are turned into a JSON layout by BuildState. Its type string comes
 * from a "wt" attribute or, failing that, from the numeric WidgetType code. Image widgets also get
 * a resource URL built from their "hc" and "tp" attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using ORMDashbaord = Prism.Web.AppServices.StorageLogic.ORM.Models.ORMDashboardModel;
using Newtonsoft.Json;
using StorageLogicWidgetModel = Prism.Web.AppServices.StorageLogic.ORM.Models.ORMWidgetModel;
using System.Dynamic;
using ValvaRo;
using ValvaRo.Repository;
using Maestro.Core.Exceptions;

namespace Prism.Web.AppServices
{
    public class ORMDashboardHelper
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 has no named member.
        /// </summary>
        public enum OrmWidgetType 
            { Pivot = 1, Chart = 2, 
            SelectionBox=3, Gauge=4, Calendar=5, RangeDatePicker=6, SingleDatePicker=7, Grid=8, Button=9, Generic=10
            , ListBox=11, ComboBox=12, Panel=13, Label=14, Image=15, TextBox=16};
            

        /// <summary>
        /// Builds one container holding one active instance for a widget element; the instance
        /// points back to the container and is also added to the container's instance collection,
        /// so both sides of the link are set.
        /// </summary>
        static psm_widget_container BuildWidget(WidgetRepository<MaestroObjectContextManager> widgetRepository, 
            XElement widgete, int index, psm_dsb_resource resource)
        {
            psm_widget_container container;
            psm_widget_instance instance;

            var widgetType = GetWidgetType(widgete);
            var id = widgete.Attribute("did").Value;

            container = new psm_widget_container()
            {
                title = widgete.Attribute("title").Value,
                title_visible = widgete.Attribute("ShowTitle").Value == "1",
            };

            instance = new psm_widget_instance()
            {
                psm_widget_container = container,
                is_active = true,
                state = "",
                layout = BuildState(widgete, id, index),
                default_state = "",
                key = id,
                psm_widget = widgetRepository.FindByTypeID(0)
            };

            // specifics
            if (widgetType == "formatting/image")
            {
                // A URL is set only when the dashboard has no stored resource text for this widget
                // and both attributes exist; e.g. hc="abc", tp="png" gives
                // "/Resources/Images/abc.png".
                if ((resource == null || string.IsNullOrEmpty(resource.resource)) &&
                    widgete.Attribute("hc") != null && widgete.Attribute("tp") != null)
                {
                    instance.content = "/Resources/Images/" + widgete.Attribute("hc").Value + "." + widgete.Attribute("tp").Value;
                }
            }

            // Widgets that are not images leave content unset.
            container.psm_widget_instance.Add(instance);

            return container;
        }

        /// <summary>
        /// Builds  widget model from psmx document widget
        /// </summary>
        /// <param name="widgete">XML document 'widget' element</param>
        /// <param name="layout">out param positions, size and widget index in set</param>
        /// <returns>widget model</returns>
        static IWidgetModel BuildWidgetModel(XElement widgete, int index, out dobject layout)
        {
            var widgetType = GetWidgetType(widgete);
            var did = widgete.Attribute("did").Value;
            layout = BuildState(widgete, did, index).JsonToDynamic();

            // The XML "did" attribute is both the key and the source of id, which is the hash code
            // of the did string written in invariant culture.
            StorageLogicWidgetModel widget = new ORMWidgetModel(newd.Activate().w())
            {
                title = widgete.Attribute("title").Value
                ,
                did = widgete.Attribute("did").Value
                ,
                id = widgete.Attribute("did").Value.GetHashCode().ToString(Culture.Invariant)
                ,
                widgetType = widgetType
            };
            // Gives the widget an options object when the model came back without one, so later
            // code can write into widget.options.
            if (dobject.IsNullObject(widget.options)) widget.options = newd.Activate().options();

            // special case for image
            if (widgetType == "formatting/image" &&
                widgete.Attribute("hc") != null && widgete.Attribute("tp") != null)
            {
                // Image URLs are written as a "url" entry on the model rather than as content,
                // unlike BuildWidget.
                widget["url"] = "/Resources/Images/" + widgete.Attribute("hc").Value + "." + widgete.Attribute("tp").Value;
            }

            return widget;
        }

        /// <summary>
        /// Builds Dashboard model from PSMX document
        /// </summary>
        /// <param name="psmx">PSMX document</param>
        /// <param name="dashboard">Dashboard to bind with widgets</param>
        /// <returns>dashboard model</returns>
        static public IDashboardModel AttachWidgets(string psmx, Prism.Web.AppServices.StorageLogic.ORM.Models.ORMDashboardModel dashboard)
        {
            // layout ends up as { type: "canvas", widgets: { <did>: <state>, ... } }; wlayout is
            // filled by the loop below through the reference held in layout.
            dobject layout = (dobject)newd.Activate().layout();
            dobject wlayout = (dobject)newd.Activate().wlayout();
            dobject.Set(layout, "type", "canvas");
            dobject.Set(layout, "widgets", wlayout);

            var widgets = new List<IWidgetModel>();

            int index = 0;
            IWidgetModel widget;
            dobject wstate;
            var doc = XElement.Parse(psmx);
            // FIRST PAGE ONLY!!!
            var sheet = doc.Element("Pages").Elements("Sheet").FirstOrDefault();
            // Each element gets the next index (0, 1, 2, ...) and its layout state is stored under
            // its did.
            foreach (var element in sheet.Element("Elements").Elements())
            {
                widget = BuildWidgetModel(element, index++, out wstate);
                dobject.Set(wlayout, widget.did, wstate);
                widgets.Add(widget);
            }
            // The layout and widget list are written into the passed dashboard, which is also
            // returned, so callers may ignore the return value.
            dashboard["layout"] = layout;
            dashboard.SetWidgets(widgets);

            return dashboard;
        }

        /// <summary>
        /// Builds Dashboard model from VELTEVIK data
        /// </summary>
        /// <param name="d">'comprehensive' VELTEVIK dashboard entity - brings all the stuff (content compartment)</param>
        /// <returns>Dashboard model</returns>
        static public IDashboardModel BuildDashboardModel(psm_dsb d, bool fetchWidgets)
        {
            // did maps to the entity's psmx_id and id to its numeric id in invariant culture.
            // owner reads publish_user.Value, which throws when the container has no publishing
            // user.
            var dashboard = new ORMDashbaord(newd.Activate().db())
            {
                psmx = d.psmx
                ,
                title = d.title
                ,
                did = d.psmx_id
                ,
                id = d.id.ToString(Culture.Invariant)
                ,
                owner = d.psm_dsb_container.publish_user.Value.ToString(Culture.Invariant)
            };
            newd.Activate().db();
            // Always false here; nothing in this method compares the owner with a current user.
            dashboard["isOwner"] = false;

            AttachWidgets(d.psmx, dashboard);

            return dashboard;
        }

        /// <summary>
        /// Builds user dashboard - re-arranged dashboard with new user settings
        /// - currently this is only for specifics
        /// </summary>
        /// <param name="d">Dashboard origin</param>
        /// <param name="user">User setting for dashboard</param>
        static public psm_user_dsb BuildUserDashboard(psm_dsb d, psm_users user)
        {
            // Fails before parsing when d is null.
            Maestro.Core.Check.Argument.IsNotNull(d, "d");
            psm_user_dsb usroard = null; 
            try
            {
            XElement doc = XElement.Parse(d.psmx);
                // The user dashboard copies the source's PSMX, title and psmx_id and keeps a
                // reference to the source dashboard.
                usroard = new psm_user_dsb { psm_dsb = d, psmx = d.psmx, title = d.title, psmx_id = d.psmx_id };
            if (user != null)
                usroard.psm_users = user;

            var wr = new WidgetRepository<MaestroObjectContextManager>();
            int index = 0;
            // FIRST PAGE ONLY!!!
            var sheet = doc.Element("Pages").Elements("Sheet").FirstOrDefault();
                // A PSMX without a Sheet yields a user dashboard with no widget containers.
                if (sheet != null)
            foreach (var widgete in sheet.Element("Elements").Elements())
            {
                string wid = widgete.Attribute("did").Value;
                // Matches the widget's did against the dashboard's resources; with no match
                // resource is null, and with several only the first is used.
                psm_dsb_resource resource = d.psm_dsb_resource.Where(r => wid.Equals(r.widget_resource_id)).FirstOrDefault();
                usroard.psm_widget_container.Add(BuildWidget(wr, widgete, index++, resource));
            }
            }
            catch (ServiceException e)
            {
                // Both handlers rethrow as DataException carrying only the message, so the
                // original exception type and stack trace are lost.
                throw new Maestro.Core.Exceptions.DataException(e.Message);
            }
            catch(Exception e)
            {
                throw new Maestro.Core.Exceptions.DataException(e.Message);
            }
            // Only saved when a user was given; without one the entity is built and returned but
            // not added to the repository.
            if (usroard != null && user != null)
                RepositoryBase<MaestroObjectContextManager>.UserDashboardRepository.Add(usroard);
            return usroard;
        }

        /// <summary>
        /// Reads the Location and Size children and serializes the position to JSON; e.g. X=10,
        /// Y=20, Width=300, Height=200, index 2 gives left 10, top 20, width 300, height and
        /// ExpandedHeight 200, index 2.
        /// </summary>
        static private string BuildState(XElement widgete, string did, int index)
        {
            dynamic state = newd.Activate().state();
            var size = widgete.Element("Size");
            var location = widgete.Element("Location");

            // int.Parse uses the current culture here and throws on non-numeric or out-of-range
            // text.
            state.left = int.Parse(location.Attribute("X").Value);
            state.top = int.Parse(location.Attribute("Y").Value);
            state.width = int.Parse(size.Attribute("Width").Value);
            // The expanded height starts equal to the stored height.
            state.height = state.ExpandedHeight = int.Parse(size.Attribute("Height").Value);
            state.index = index;

            return ((dobject)state).ToJson();
        }

        static internal string GetWidgetType(Service.WidgetType wtype)
        {
            string wt = null;

            // wt is always null at this point, so the switch always runs.
            if (string.IsNullOrEmpty(wt))
                switch (wtype)
                {
                    // Types not listed below, such as Grid or Gauge, fall through and the method
                    // returns null.
                    case Service.WidgetType.Button: wt = "action/button"; break;
                    case Service.WidgetType.Chart: wt = "chart"; break;
                    case Service.WidgetType.Datepicker: wt = "selector/calendar"; break;
                    case Service.WidgetType.Datetimepicker: wt = "selector/datepicker"; break;
                    case Service.WidgetType.DateRangePicker: wt = "selector/rangepicker"; break;
                    case Service.WidgetType.Dropdown: wt = "selector/combobox"; break;
                    case Service.WidgetType.Image: wt = "formatting/image"; break;
                    case Service.WidgetType.Kpi: wt = "kpi/number"; break;
                    case Service.WidgetType.Label: wt = "formatting/label"; break;
                    case Service.WidgetType.Listbox: wt = "selector/listbox"; break; 
                    case Service.WidgetType.Panel: wt = "formatting/panel"; break; 
                    case Service.WidgetType.Pivot: wt = "table/pivottable"; break;
                    case Service.WidgetType.TextArea: wt = "selector/textbox"; break;
                }

            return wt;
        }

        static internal string GetWidgetType(XElement widgetlmnt)
        {
            // An explicit "wt" type string wins over the numeric code.
            string wt = widgetlmnt.GetAttString("wt");

            if (string.IsNullOrEmpty(wt))
            {
                // The numeric code is parsed with invariant culture and cast to the enum; a number
                // with no case in the switch gives null.
                wt = GetWidgetType((Service.WidgetType)int.Parse(widgetlmnt.Attribute("WidgetType").Value, Culture.Invariant));

            }

            return wt;
        }
    }
}
