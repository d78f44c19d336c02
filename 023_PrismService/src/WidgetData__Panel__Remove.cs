/*
 * Removes one item from a widget data panel, then refreshes the widget through the
 * DetermineAsyncRefreshActive callback unless "refresh" is explicitly false.
 */
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;

namespace Prism.Service
{
  /// <summary>
  /// removes the item at a given position from a panel, or the first item if not specified otherwise
  /// </summary>
  [ServiceHandler("WidgetData__Panel__Remove")]
  public class WidgetData__Panel__Remove : WidgetDataPanelHandlerBase, IRequestHandler
  {
    protected override HandlerResult HandleWidgetDataPanelRequest(
      PrismDashboard context,
      IServiceWidget widget,
      DataPanel panel,
      PropertyBag requestArguments)
    {
      int index = 0;
      // A supplied "index" outside [0, Count) aborts before the panel is touched.
      if (requestArguments.TryGetValue("index", out index))
      {
        if (index < 0 || index >= panel.Count)
          return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.ArgumentOutOfRange, "index"));
      }

      // Removal happens before the callback is handed over, so the panel is already changed even
      // if the refresh runs later.
      panel.RemoveAt(index);

      var asyncRefreshActive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, widget.GetDashboard(), () =>
      {
        bool refresh;
        if (!requestArguments.TryGetValue("refresh", out refresh) || refresh)
          widget.Refresh();
      });

      return new HandlerResult(this, null, asyncRefreshActive, true);
    }
  }
}
