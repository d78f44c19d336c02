/*
 * Defines how a widget control binds to its host: the host passes itself to Init, and through it
 * the widget reaches its model, document, dock and dashboard data.
 */
using Telerik.Web.UI;
using Prism.Service;
using Prism.Web.AppServices.StorageLogic;

namespace Maestro.Web.UI
{
    public interface IWidget
    {
        void Init(IWidgetHost host);
    }

    public interface IWidgetHost
    {
        IWidgetModel WidgetModel { get; set; }

        WidgetDocumentX WidgetDocument { get; set; }

        WidgetControlBase WidgetControl { get; set; }

        RadDock Dock { get; }

        IDashboardModel DashboardModel { get; set; }

        DockState ContainerState { get; set; }

        string TitleStyle { get; set; }

        string DashboardClientComponentID { get; set; }

        string WidgetType { get; set; }
    }
}
