/*
 * Rebuilds a service widget from its XML, and converts a widget into another widget type on a
 * target dashboard. The conversion keeps the old widget's identifier, name, title, options, size
 * and position. It also carries over the data scope, the selection panel settings and the
 * hierarchies, then passes the panels to AdjustDataPanels with the requested layout.
 */
namespace Prism.Web.AppServices.Dashboarding.ServiceProxy
{
    using LanveRel.InformationSharing.Documents;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Data.Panels;
    using LanveRel.IntelliAppServices.Data.Panels.Items;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Runtime.AES.Serialization;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.ObjectModel;
    // (namespace Prism.RuntimePerspective is declared nowhere and nothing from it is used) using Prism.RuntimePerspective;
    using Prism.Service;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Handles conversion among all <see cref="IServiceWidget"/> type objects.
    /// </summary>
    public abstract partial class SwitchWidgetBaseHandler : DashboardHandlerBase, IRequestHandler
    {
        /// <summary>
        /// Returns the first data panel item with the given key across all of the widget data's
        /// panels, or null when none matches.
        /// </summary>
        private static DataPanelItem GetDataPanelItem(WidgetData wData, string dpiKey)
        {
            return wData.Panels.EnumerateAll().FirstOrDefault(dpi => dpi.Key == dpiKey);
        }

        /// <summary>
        /// Moves the reader to the first node and uses that element's name and type attribute to
        /// get a reader from HierarchyFactory under a new GUID. The widget keeps the DIDs stored in
        /// the XML because CreateNewDID is false, and no history is read.
        /// </summary>
        public static IServiceWidget ReadWidget(PrismDashboard dashboard, string xml)
        {
            IServiceWidget widget = null;
            using (var strr = new StringReader(xml))
            using (var xtr = new XmlTextReader(strr))
            {
                xtr.WhitespaceHandling = WhitespaceHandling.Significant;
                xtr.Read();
                var r = HierarchyFactory.GetReader(Guid.NewGuid().ToString(), xtr.Name, xtr.GetAttribute("type"), dashboard.PageDocument, SerializationMethod.IncludeType, false);
                r.IsDeserializeHistory = false;
                r.CreateNewDID = false;
                r.ReadElement(xtr);
                widget = (IServiceWidget)r.ObjectToRead;
            }

            return widget;
        }

        /// <summary>
        /// Creates the new widget on the target dashboard and gives it the old widget's DID, so it
        /// takes over that widget's identity. Data settings are copied only when both the old and
        /// the new data exist. Hierarchies are added to the new widget's list, and AdjustDataPanels
        /// then works from the old data and newDataLayout.
        /// </summary>
        public static IServiceWidget SwitchDocument(PrismDashboard sourceDashboard, IServiceWidget oldwidget, WidgetData oldData, PrismDashboard targetDashboard, Type newWidgetType, arr newDataLayout)
        {
            IServiceWidget newWidget = targetDashboard.CreateWidget(newWidgetType);

            newWidget.UpdateDID(oldwidget.DID);
            newWidget.Name = oldwidget.Name;
            newWidget.ShowTitle = oldwidget.ShowTitle;
            newWidget.Options = oldwidget.Options;
            newWidget.Title = oldwidget.Title;
            newWidget.TitleStyle = oldwidget.TitleStyle;
            newWidget.AsElementDocument().SetSize(oldwidget.AsElementDocument().Size, false);
            newWidget.AsElementDocument().SetLocation(oldwidget.AsElementDocument().Location, false);
            // AllowDataSelection is copied only when both widgets are GenericWidgetDocument.
            if (newWidget is GenericWidgetDocument && oldwidget is GenericWidgetDocument)
            {
                ((GenericWidgetDocument)newWidget).AllowDataSelection = ((GenericWidgetDocument)oldwidget).AllowDataSelection;
            }

            if (oldData != null && newWidget.Data != null)
            {
                newWidget.Data.IsInScopeHierarchy = oldData.IsInScopeHierarchy;
                if (newWidget.Data.SelectionPanel != null && oldData.SelectionPanel != null)
                {
                    newWidget.Data.SelectionPanel.IsAutoUpdateEnabled = oldData.SelectionPanel.IsAutoUpdateEnabled;
                    newWidget.Data.SelectionPanel.ScopeBinding = oldData.SelectionPanel.ScopeBinding;
                }

                newWidget.Data.HierarchyManager.Hierarchies.AddRange(oldData.HierarchyManager.Hierarchies);

                AdjustDataPanels(newWidget, oldData, newDataLayout);
            }

            return newWidget;
        }

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            return null;
        }
    }
}
