/*
 * Builds the server-side container for one dashboard widget. CreateWidget first fills in a missing
 * widget type from the widget document, mapping the older WidgetType enum to type strings when the
 * document has none. It then configures a Container through IWidgetHost with the models, a dock
 * position from GetDockState and, for selector types, a concrete control from GetCustomWidget.
 * GetDockState takes layout from the dashboard layout, the raw "layout" dictionary or a 10px
 * placeholder, and reads either capitalized or lower-case keys, or a BSON document. Failures are
 * logged and the partly built container, or null, is returned.
 */
using System;
using Maestro.Core;
using static Prism.Web.AppServices.AppControllers;
using Prism.Web.AppServices.Http;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic;
using Telerik.Web.UI;
using Prism.Service;
using System.Collections.Generic;
using Maestro.Web.Components;
using Prism.Runtime.Base.Tools;
using System.Linq;
using System.Dynamic;

namespace Maestro.Web.UI
{
    public static class WidgetFactory
    {
        /// <summary>
        /// Only the five selector types get a server control; any other type returns null, and the
        /// container then has no WidgetControl.
        /// </summary>
        private static WidgetControlBase GetCustomWidget(IWidgetModel wmodel, WidgetDocumentX widgetdoc)
        {
            WidgetControlBase wc = null;

            if (wmodel.widgetType == "selector/combobox")
            {
                wc = new ComboBox();
            }
            else if (wmodel.widgetType == "selector/listbox")
            {
                wc = new ListBoxSelector();
            }
            else if (wmodel.widgetType == "selector/calendar")
            {
                wc = new UI.Widgets.Calendar();
            }
            else if (wmodel.widgetType == "selector/datepicker")
            {
                wc = new SingleDatePicker();
            }
            else if (wmodel.widgetType == "selector/rangepicker")
            {
                wc = new RangeDatePicker();
            }

            if (wc != null)
            {
                wc.ID = wmodel.id.ToString();
                wc.WidgetDocumentX = widgetdoc;
            }

            return wc;
        }
 
        private static DockState GetDockState(IDashboardModel dashboard, IWidgetModel widget)
        {
            DockState state = null;
            // The dashboard layout keyed by the widget's did is tried first.
            object wl = dashboard.Layout.GetWidgetLayout(widget.did);
            if (wl == null)
            {
                var dic = System.Dynamic.dobject.Get(dashboard.UnderlyingModel, "layout") as IDictionary<string, object>;
                if (dic != null)
                {
                    // Fallback: the first raw layout entry whose UniqueName is "docWidget" plus
                    // did, so did "7" matches "docWidget7".
                    var expectedid = "docWidget" + widget.did;
                    wl = dic.Values.FirstOrDefault(ll => System.Dynamic.dobject.GetString(ll, "UniqueName") == expectedid);
                }
            }
            if (wl == null)
            {
                Prism.Runtime.Base.Tools.Logger.Instance.Append("WidgetLayoutNotFound", string.Format("type: {0}, id: {1}, did: {2}", widget.type, widget.id, widget.did));
                // A missing layout is logged and replaced by a placeholder at index 0, position
                // 0px,0px and size 10px.
                wl = System.Dynamic.newd.Activate(new obj().Set("Index", 0).Set("Top", "0px").Set("Left", "0px").Set("Width", "10px").Set("Height","10px"));
            }
            // Capitalized keys win over lower-case ones. Values are converted with the invariant
            // culture, so "120px" and a plain 120 both give a 120-pixel Unit whatever the server
            // culture is.
            if (wl is dobject)
            {
                state = new DockState();
                state.UniqueName = "dock_" + widget.did;

                if (dobject.HasProperty(wl, "Index"))
                {
                    state.Index = dobject.Get<int>(wl, "Index");
                }
                else if (dobject.HasProperty(wl, "index"))
                {
                    state.Index = dobject.Get<int>(wl, "index");
                }
                if (dobject.HasProperty(wl, "Top"))
                {
                    state.Top = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "Top"), Culture.Invariant), Culture.Invariant);
                }
                else if (dobject.HasProperty(wl, "top"))
                {
                    state.Top = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "top"), Culture.Invariant), Culture.Invariant);
                }
                if (dobject.HasProperty(wl, "Left"))
                {
                    state.Left = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "Left").ToString(), Culture.Invariant), Culture.Invariant);
                }
                else if (dobject.HasProperty(wl, "left"))
                {
                    state.Left = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "left").ToString(), Culture.Invariant), Culture.Invariant);
                }
                // The lower-case width is used only when a lower-case height also exists. A layout
                // with lower-case "width" but only "Height" therefore takes "Width" if present, or
                // leaves Width unset.
                if (dobject.HasProperty(wl, "width") && dobject.HasProperty(wl, "height"))
                {
                    state.Width = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "width"), Culture.Invariant), Culture.Invariant);
                }
                else if (dobject.HasProperty(wl, "Width"))
                {
                    state.Width = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "Width"), Culture.Invariant), Culture.Invariant);
                }
                if (dobject.HasProperty(wl, "height"))
                {
                    state.Height = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "height"), Culture.Invariant), Culture.Invariant);
                }
                else if (dobject.HasProperty(wl, "Height"))
                {
                    state.Height = new System.Web.UI.WebControls.Unit(Convert.ToString(dobject.Get(wl, "Height"), Culture.Invariant), Culture.Invariant);
                }
            }
            else if (wl is MongoDB.Bson.BsonDocument)
            {
                state = new DockState();
                state.UniqueName = "dock_" + widget.did;
                var d = (MongoDB.Bson.BsonDocument)wl;
                state.Index = Convert.ToInt32(d["index"].RawValue, Culture.Invariant);
                state.Top = new System.Web.UI.WebControls.Unit(Convert.ToString(d["top"].RawValue, Culture.Invariant), Culture.Invariant);
                state.Left = new System.Web.UI.WebControls.Unit(Convert.ToString(d["left"].RawValue, Culture.Invariant), Culture.Invariant);
                state.Width = new System.Web.UI.WebControls.Unit(Convert.ToString(d["width"].RawValue, Culture.Invariant), Culture.Invariant);
                state.Height = new System.Web.UI.WebControls.Unit(Convert.ToString(d["height"].RawValue, Culture.Invariant), Culture.Invariant);
            }
            // Null when the layout is neither a dobject nor a BsonDocument.
            return state;
        }

        /// <summary>
        /// Creates a widget instance
        /// </summary>
        /// <param name="webDashboardControl">The WebDashboard control where the widget will be added.</param>
        /// <param name="dashboard">The Dashborad model of the dashboard where the widget will be added.</param>
        /// <param name="widget">The info of the widget to be added.</param>
        public static System.Web.UI.Control CreateWidget(WebDashboardInstance webDashboardControl, IDashboardModel dashboard, IWidgetModel widget, WidgetDocumentX widgetdoc)
        {
            Container container = null;

            try
            {
                // The enum mapping runs only when both the model and the document lack a type; the
                // result is also written back to the document. A null widgetdoc here throws, and
                // CreateWidget returns null.
                if (string.IsNullOrEmpty(widget.widgetType))
                {
                    if (string.IsNullOrEmpty(widgetdoc.Type))
                    {
                        // Enum values not listed leave the document type empty, and widgetType
                        // takes that empty value.
                        switch (widgetdoc.WidgetTypeTEMPSUPPORT)
                        {
                            case WidgetType.SubmitButton:
                                widgetdoc.Type = "action/button";
                                break;
                            case WidgetType.ChartingWebControl:
                                widgetdoc.Type = "chart";
                                break;
                            case WidgetType.Calendar:
                                widgetdoc.Type = "selector/calendar";
                                break;
                            case WidgetType.DatePicker:
                                widgetdoc.Type = "selector/datepicker";
                                break;
                            case WidgetType.DateRangePicker:
                                widgetdoc.Type = "selector/rangepicker";
                                break;
                            case WidgetType.DownDropCombo:
                                widgetdoc.Type = "selector/combobox";
                                break;
                            case WidgetType.Image:
                                widgetdoc.Type = "formatting/image";
                                break;
                            case WidgetType.KPITile:
                                widgetdoc.Type = "kpi/number";
                                break;
                            case WidgetType.Label:
                                widgetdoc.Type = "formatting/label";
                                break;
                            case WidgetType.ListBox:
                                widgetdoc.Type = "selector/listbox";
                                break;
                            case WidgetType.Panel:
                                widgetdoc.Type = "formatting/panel";
                                break;
                            case WidgetType.TableWebControl:
                                widgetdoc.Type = "table/pivottable";
                                break;
                            case WidgetType.TextBox:
                                widgetdoc.Type = "selector/textbox";
                                break;
                        }
                    }
                    widget.widgetType = widgetdoc.Type;
                }
                container = new Container();
                // The container ID is derived from the widget model id, for example
                // "WidgetContainer12".
                container.ID = "WidgetContainer" + widget.id.ToString();
                IWidgetHost widgethost = container;
                widgethost.WidgetModel = widget;
                widgethost.DashboardModel = dashboard;
                widgethost.ContainerState = GetDockState(dashboard, widget);
                widgethost.DashboardClientComponentID = webDashboardControl.ComponentID;
                widgethost.WidgetDocument = widgetdoc;
                // TitleStyle is copied only when a document is present; the other host properties
                // accept a null document.
                if (widgetdoc != null)
                {
                    widgethost.TitleStyle = widgetdoc.TitleStyle;
                }
                widgethost.WidgetType = widget.widgetType;

                WidgetControlBase wc;
                if ((wc = GetCustomWidget(widget, widgetdoc)) != null)
                {
                    widgethost.WidgetControl = wc;
                }

                // Only GenericWidgetDocument passes its style and data-selection flag to the
                // client-side widget.
                if (widgetdoc is GenericWidgetDocument)
                {
                    container.ClientSideWidget.Style = widgetdoc.Style;
                    container.ClientSideWidget.AllowDataSelection = ((GenericWidgetDocument)widgetdoc).AllowDataSelection;
                }
            }
            catch (Exception ex)
            {
                // The log records the document's runtime type name, or "null", to help identify
                // which widget failed.
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(ex, "WidgetFactory.CreateWidget", string.Format("Widget type: {0}",widgetdoc == null ? "null":widgetdoc.GetType().Name));
            }

            return container;
        }        
    }
}
