/*
 * Replaces an item of a widget data panel with a new one built from the jaql in the "jaql"
 * argument. Only the first parsed assignable is used. The old item is found by "index" when that
 * argument is given, otherwise by the new assignable's caption. The panel is updated at once, and
 * the widget refresh, skipped only when "refresh" is explicitly false, runs in the
 * DetermineAsyncRefreshActive callback.
 */
using System;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Service
{
  /// <summary>
  /// replaces the jaql of an item in a panel
  /// </summary>
  [ServiceHandler("WidgetData__Item__UpdateJaql")]
  public class WidgetData__Item__UpdateJaql : WidgetDataPanelHandlerBase, IRequestHandler
  {
    protected override HandlerResult HandleWidgetDataPanelRequest(
      PrismDashboard context,
      IServiceWidget widget,
      DataPanel panel,
      PropertyBag requestArguments)
    {
      HandlerResult hr;
      System.Collections.Generic.IEnumerable<IAssignable> newualed;
      IAssignable assignable = null;
      if ((hr = RequestHandlerToolset.ValidateUAL(this, requestArguments, widget, "jaql", false, out newualed)) != null)
        return hr;

      assignable = newualed.FirstOrDefault();

      DataPanelItem olditem = null;
      int index;
      // An index, when present, takes precedence over the caption lookup and must lie in [0,
      // Count).
      if (requestArguments.TryGetValue("index", out index))
      {
        if (index < 0 || index >= panel.Count)
          return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.ArgumentOutOfRange, assignable.GetCaption()));
        olditem = panel[index];
      }
      else
        olditem = panel.GetItem(assignable.GetCaption());

      if (olditem == null) return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.NullField, assignable.GetCaption()));

      // Only set items are handled: the new slicer is wrapped in a Set that keeps the old item's
      // UniqueID, caption and description, so the replacement keeps its identity and labels. Any
      // other kind of item throws NotSupportedException instead of returning an abort result.
      if (olditem is SetItem)
        assignable = new Set((ISlicer)assignable, olditem.Assignable.UniqueID, olditem.Caption, olditem.Description);
      else throw new NotSupportedException("dana should implmenet measure update");

      panel.UpdateItem(olditem, panel.CreateItem(assignable));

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
