using System.Collections.Generic;

namespace Prism.Web.AppServices.StorageLogic
{
    /// <summary>
    /// A dashboard is a shared object that also carries psmx, a layout and its widgets.
    /// </summary>
    public interface IDashboardModel : ISharedObjectModel
    {
        /// <summary>
        /// Gets or sets the dashboard psmx (dashboard of dashboards).
        /// </summary>
        /// <value>
        /// The dashboard psmx (dashboard of dashboards) XML string.
        /// </value>
        string psmx { get; set; }

        /// <summary>
        /// Gets the layout. In an evolved model could be more than the sequence of widgets (could be split of pages)
        /// </summary>
        /// <value>
        /// The layout.
        /// </value>
        ILayoutModel Layout { get; }

        /// <summary>
        /// Gets the dashboard widgets.
        /// </summary>
        /// <value>
        /// The widgets.
        /// </value>
        IEnumerable<IWidgetModel> Widgets { get; }

        /// <summary>
        /// Adds the specified widget.
        /// </summary>
        /// <param name="widget">The widget.</param>
        void AddWidget(IWidgetModel widget);

        /// <summary>
        /// Adds the specified widgets.
        /// </summary>
        /// <param name="widgets">The widgets.</param>
        void AddWidgets(IEnumerable<IWidgetModel> widgets);
    }
}
