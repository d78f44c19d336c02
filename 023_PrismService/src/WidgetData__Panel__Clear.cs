/*
 * Empties a widget data panel and then refreshes the widget unless "refresh" is explicitly false.
 */
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
  /// <summary>
  /// clears a widget's datapanel
  /// </summary>
  [ServiceHandler("WidgetData__Panel__Clear")]
  public class WidgetData__Panel__Clear : WidgetDataPanelHandlerBase, IRequestHandler
  {
    protected override HandlerResult HandleWidgetDataPanelRequest(
      PrismDashboard context,
      IServiceWidget widget,
      DataPanel panel,
      PropertyBag requestArguments)
    {
        // A panel that is already empty aborts the request. Otherwise the clearing is deferred
        // into the DetermineAsyncRefreshActive callback, whereas the item handlers change the
        // panel at once.
        if (panel.IsEmpty) return HandlerResult.Abort(this, "panel is empty");

      var asyncRefreshActive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, widget.GetDashboard(), () =>
      {
        panel.Clear();

        bool refresh;
        if (!requestArguments.TryGetValue("refresh", out refresh) || refresh)
          widget.Refresh();
      });

      return new HandlerResult(this, null, asyncRefreshActive, true);
    }
  }
}
