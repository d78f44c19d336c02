/*
 * Static helpers that look up an analytical panel by document id through the environment's RDT and
 * return its widgets, either all of them or filtered selection widgets. Each lookup checks its
 * arguments, then casts the found document to IAnalyticalPanel, and throws
 * DocumentNotFoundException when nothing is found or the document is not a panel.
 * GetValidISelectionWidgets climbs from an output widget to its root panel and reuses the
 * tuple-selection lookup on that panel. The panel-list helpers collect only the direct panel
 * children of an environment document.
 */
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools.Collections;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using System;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices
{
    public class IntelliDataExtractor
    {
        /// <summary>
        /// Protected so the class cannot be created directly but can still be subclassed; every
        /// member is static.
        /// </summary>
        protected IntelliDataExtractor()
        {
        }

        public static WidgetCollection GetIWidgets(Environment env, String panelId)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            if (panelId == null)
            {
                throw Exceptions.NullReference("panelId");
            }
            // A document that exists but is not a panel fails the cast, giving null and the same
            // not-found exception as a missing id.
            var panel = env.RDT.FindDocument(panelId) as IAnalyticalPanel;
            if (panel == null)
            {
                throw new DocumentNotFoundException(panelId);
            }
            return new WidgetCollection(panel.Widgets);
        }
        /// <summary>
        /// Returns a new collection holding only selection widgets whose SelectionType equals
        /// valueType and whose CurrentValue is set; panel.Widgets itself is not changed.
        /// </summary>
        public static WidgetCollection GetISelectionWidgets(Environment env, String panelId, IntelliValueType valueType)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            if (panelId == null)
            {
                throw Exceptions.NullReference("panelId");
            }
            var panel = env.RDT.FindDocument(panelId) as IAnalyticalPanel;
            if (panel == null)
            {
                throw new DocumentNotFoundException(panelId);
            }
            WidgetCollection parentWidgets = panel.Widgets;
            WidgetCollection selectionWidgets = new WidgetCollection();
            for (int i = 0; i < parentWidgets.Count; i++)
            {
                if (parentWidgets[i] is ISelectionWidget)
                {
                    ISelectionWidget widget = parentWidgets[i] as ISelectionWidget;
                    if (widget.SelectionType == valueType && widget.CurrentValue != null)
                    {
                        selectionWidgets.Add(widget);
                    }
                }
            }
            return selectionWidgets;
        }
        /// <summary>
        /// Collects tuple selection widgets that have a data source, each paired with its selection
        /// dimensions in a Widgets result.
        /// </summary>
        public static Widgets GetISelectionWidgets(Environment env, String panelId)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            if (panelId == null)
            {
                throw Exceptions.NullReference("panelId");
            }
            var panel = env.RDT.FindDocument(panelId) as IAnalyticalPanel;
            if (panel == null)
            {
                throw new DocumentNotFoundException(panelId);
            }
            Widgets widgets = new Widgets();
            WidgetCollection parentWidgets = panel.Widgets;
            for (int i = 0; i < parentWidgets.Count; i++)
            {
                if (parentWidgets[i] is ISelectionWidget)
                {
                    ISelectionWidget widget = parentWidgets[i] as ISelectionWidget;
                    if (widget.SelectionType == IntelliValueType.Tuple && !String.IsNullOrEmpty(widget.DataSourceDID))
                    {
                        // Widgets whose dimension lookup returns null or an empty set are left
                        // out, so every added widget carries at least one dimension.
                        var dimension = widget.GetDimensions(PanelType.Selection);
                        if (dimension != null && dimension.Count != 0)
                        {
                            widgets.AddWidget(widget, dimension);
                        }
                    }
                }
            }
            return widgets;
        }
        /// <summary>
        /// Needs the output widget to sit under an analytical panel, or it throws
        /// DocumentNotFoundException.
        /// </summary>
        public static Widgets GetValidISelectionWidgets(IWidget outputWidget)
        {
            if (outputWidget == null)
            {
                throw Exceptions.NullReference("outputWidget");
            }
            var sheet = GetRootAnalyticalPanel(outputWidget);
            if (sheet == null)
            {
                throw new DocumentNotFoundException("Parent sheet of " + outputWidget.DID);
            }
            // With no data source there is nothing to match against, so the result holds only the
            // output widget itself.
            if (String.IsNullOrEmpty(outputWidget.DataSourceDID))
            {
                return new Widgets(outputWidget);
            }
            // Searches the outermost panel, not the nearest one, so selection widgets anywhere in
            // that root panel qualify.
            Widgets availableWidgets = GetISelectionWidgets(outputWidget.GetEnvironment(), sheet.DID);
            availableWidgets.ApplyDefiningWidget(outputWidget);
            return availableWidgets;
        }
        public static IAnalyticalPanels GetIAnalyticalPanels(Environment env)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            // A null active document is not checked here; the overload below throws, naming
            // "envDoc".
            return GetIAnalyticalPanels(env.IntelliContext.ActiveEnvDocument);
        }
        /// <summary>
        /// Walks up the Parent chain and keeps the last panel seen, so it returns the topmost panel
        /// ancestor, or doc itself. For widget → panel A → panel B → self-parented root, it returns
        /// B; with no panel on the chain it returns null.
        /// </summary>
        public static IAnalyticalPanel GetRootAnalyticalPanel(IDocument doc)
        {
            if (doc == null)
            {
                return null;
            }
            IDocument next = doc;
            IAnalyticalPanel panel = null;
            do
            {
                if (next is IAnalyticalPanel)
                {
                    panel = next as IAnalyticalPanel;
                }

                // The walk ends at a document that is its own parent, or after a null Parent has
                // made next null.
                if (next == null || next.Parent == next)
                {
                    break;
                }
                next = next.Parent;
            }
            while (true);

            return panel;
        }
        /// <summary>
        /// Checks only direct children; panels nested deeper are not collected.
        /// </summary>
        public static IAnalyticalPanels GetIAnalyticalPanels(IDocument envDoc)
        {
            if (envDoc == null)
            {
                throw Exceptions.NullReference("envDoc");
            }
            IAnalyticalPanels panels = new IAnalyticalPanels();
            for (int i = 0; i < envDoc.Children.Count; i++)
            {
                if (envDoc.Children[i] is IAnalyticalPanel)
                {
                    panels.Add(envDoc.Children[i] as IAnalyticalPanel);
                }
            }
            return panels;
        }
    }
}
