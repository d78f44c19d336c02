/*
 * Routes every refresh, whether for a whole dashboard, one widget or a widget sequence, into a
 * single RefreshCommand on the dashboard's underlying document. updateMetadata sets
 * IsUpdatingDatasource and resetPage sets IsResettingPagedWidgets, while UpdatePrismMetadata is
 * always false. The sequence overload takes the dashboard from its first widget, so every widget
 * in it is refreshed through that one dashboard.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using LanveRel.IntelliAppServices;

namespace Prism.Service
{
    /// <summary>
    /// Specifies the refresh extension methods for dashboards and widgets.
    /// </summary>
    public static class RefreshExtensions
    {
        /// <summary>
        /// Refresh all widgets on the dashboard.
        /// </summary>
        public static void Refresh(this PrismDashboard dboard, bool updateMetadata, bool resetPage)
        {
            // A null dashboard does nothing.
            if (dboard == null) return;

            dboard.Refresh(dboard.Widgets, updateMetadata, resetPage);
        }

        /// <summary>
        /// Refresh the specified <paramref name="widget"/>.
        /// </summary>
        public static void Refresh(this IServiceWidget widget, bool updateMetadata = true, bool resetPage = true)
        {
            widget.GetDashboard().Refresh(new IServiceWidget[] { widget }, updateMetadata, resetPage);
        }

        public static void Refresh(this IEnumerable<IServiceWidget> widgets, bool updateMetadata, bool resetPage)
        {
            if (widgets == null) return;

            var ws = widgets.FirstOrDefault();

            // An empty sequence, or one whose first element is null, stops here without
            // refreshing.
            if (ws == null) return;

            ws.GetDashboard().Refresh(widgets, updateMetadata, resetPage);
        }

        public static void Refresh(this PrismDashboard dboard, IEnumerable<IServiceWidget> widgets,
            bool updateMetadata, bool resetPage)
        {
            new RefreshCommand(dboard.UnderlyingDocument)
            {
                IsResettingPagedWidgets = resetPage,
                IsUpdatingDatasource = updateMetadata,
                UpdatePrismMetadata = false,
            }.Execute(widgets.Cast<IWidget>());
        }
    }
}
