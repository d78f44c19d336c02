using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
  /// <summary>
  /// provides common ground for handlers that are widget data request handlers (DataRequest tot DataScope to widget MarkupItems to MarkupStyle to various things)
  /// NOTE: all WidgetDataHandlerBase requests include the widget in the request arguments under [HandlerRequestProperties.WidgetDid]
  /// </summary>
  public abstract class WidgetDataHandlerBase : DashboardHandlerBase, IRequestHandler
  {
    /// <summary>
    /// handles any action that the request should make against the widget
    /// </summary>
    /// <param name="context"></param>
    /// <param name="widget"></param>
    /// <param name="requestArguments"></param>
    /// <returns>should only return null when handling is succesfull and there is no error to report</returns>
    protected abstract HandlerResult HandleWidgetDataRequest(PrismDashboard context, IServiceWidget widget, PropertyBag requestArguments);

    /// <summary>
    /// Resolves the widget from "widgetdid" and aborts with the validation result before any
    /// subclass code runs.
    /// </summary>
    public override HandlerResult HandleRequest(PrismDashboard context, PropertyBag requestArguments)
    {
      IServiceWidget widget;
      HandlerResult hr;
      if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, context, "widgetdid", out widget, out hr))
        return hr;

      return HandleWidgetDataRequest(context, widget, requestArguments);
    }
  }

  /// <summary>
  /// provides common ground for handlers that are widget data panel request handlers (measuresPanel)
  /// NOTE: all WidgetDataPanelHandlerBase requests include the panel in the request arguments under [HandlerRequestProperties.Panel]
  /// </summary>
  public abstract class WidgetDataPanelHandlerBase : WidgetDataHandlerBase, IRequestHandler
  {
    /// <summary>
    /// handles any action that the request should make against the widget panel
    /// </summary>
    /// <param name="context"></param>
    /// <param name="widget"></param>
    /// <param name="panel"></param>
    /// <param name="requestArguments"></param>
    /// <returns>should only return null when handling is succesfull and there is no error to report</returns>
    protected abstract HandlerResult HandleWidgetDataPanelRequest(
      PrismDashboard context,
      IServiceWidget widget,
      DataPanel panel,
      PropertyBag requestArguments);

    /// <summary>
    /// Adds panel resolution from "panel" on top of widget resolution, so subclasses always receive
    /// both a widget and a panel.
    /// </summary>
    protected override HandlerResult HandleWidgetDataRequest(
      PrismDashboard context,
      IServiceWidget widget,
      PropertyBag requestArguments)
    {
      DataPanel panel;
      HandlerResult hr;
      if (!RequestHandlerToolset.ValidateWidgetPanel(this, requestArguments, widget, "panel", out panel, out hr))
        return hr;

      return HandleWidgetDataPanelRequest(context, widget, panel, requestArguments);
    }
  }
}
