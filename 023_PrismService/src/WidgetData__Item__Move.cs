/*
 * Moves one item of a widget data panel, chosen by "index", to "targetIndex" in the same panel or
 * in the panel named by "targetPanel". Both indexes are checked first, and any missing or
 * out-of-range value aborts before anything changes. The move happens immediately. Only the widget
 * refresh, which is skipped when "refresh" is explicitly false, runs in the callback given to
 * DetermineAsyncRefreshActive.
 */
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
  /// <summary>
  /// reorders an item in a panel or moves it to another panel
  /// </summary>
  [ServiceHandler("WidgetData__Item__Move")]
  public class WidgetData__Item__Move : WidgetDataPanelHandlerBase, IRequestHandler
  {
    protected override HandlerResult HandleWidgetDataPanelRequest(
      PrismDashboard context,
      IServiceWidget widget,
      DataPanel panel,
      PropertyBag requestArguments)
    {
      DataPanelItem item = null;
      int index;
      if (!requestArguments.TryGetValue("index", out index))
        return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.MissingProperty, "index"));
      if (index < 0 || index >= panel.Count)
        return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.ArgumentOutOfRange, "index"));
      item = panel[index];

      DataPanel targetPanel = null;
      string targetpanelpath;
      // Without "targetPanel" the item stays in its own panel; a path that resolves to no panel
      // aborts.
      if (requestArguments.TryGetValue("targetPanel", out targetpanelpath))
      {
        targetPanel = widget.Data.Panels[targetpanelpath];
        if (targetPanel == null)
          return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.NullPanel, targetpanelpath));
      }
      else
        targetPanel = panel;

      int targetindex;
      if (!requestArguments.TryGetValue("targetIndex", out targetindex))
        return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.MissingProperty, "targetIndex"));
      // targetIndex may equal the target panel's count, which appends; with 3 items, 3 is allowed
      // but 4 aborts.
      if (targetindex < 0 || targetindex > targetPanel.Count)
        return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.ArgumentOutOfRange, "targetIndex"));

      // Within one panel MoveItem reorders the items; across panels the item is first removed from
      // the source and then inserted at targetIndex.
      if (targetPanel == panel)
        panel.MoveItem(index, targetindex);
      else
      {
        panel.RemoveAt(index);
        targetPanel.Insert(targetindex, item);
      }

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
