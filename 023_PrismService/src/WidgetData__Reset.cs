/*
 * Clears every data panel of a widget and then always refreshes it, ignoring any "refresh"
 * argument; both steps run inside the callback passed to DetermineAsyncRefreshActive.
 */
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
  /// <summary>
  /// clears a widget's datapanels and resets to the defaults
  /// </summary>
  [ServiceHandler]
  public class WidgetData__Reset : WidgetDataHandlerBase, IRequestHandler
  {
    protected override HandlerResult HandleWidgetDataRequest(
      PrismDashboard context,
      IServiceWidget widget,
      PropertyBag requestArguments)
    {
      var asyncRefreshActive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, widget.GetDashboard(), () =>
      {
        foreach (DataPanel panel in widget.Data.Panels)
          panel.Clear();

        widget.Refresh();
      });

      return new HandlerResult(this, null, asyncRefreshActive, true);
    }
  }
}
