/*
 * Adds the assignables parsed from the "items" jaql to a widget data panel, skipping any the panel
 * already holds. It then refreshes the widget in the DetermineAsyncRefreshActive callback unless
 * "refresh" is explicitly false.
 */
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Service
{
  /// <summary>
  /// adds an item or a list of items to a scope panel at a given position or to the end of the panel if not specified otherwise
  /// </summary>
  [ServiceHandler("WidgetData__Panel__Add")]
  public class WidgetData__Panel__Add : WidgetDataPanelHandlerBase, IRequestHandler
  {
    protected override HandlerResult HandleWidgetDataPanelRequest(
      PrismDashboard context,
      IServiceWidget widget,
      DataPanel panel,
      PropertyBag requestArguments)
    {
      HandlerResult hr;
      System.Collections.Generic.IEnumerable<IAssignable> newualed;
      if ((hr = RequestHandlerToolset.ValidateUAL(this, requestArguments, widget, "items", false, out newualed)) != null)
        return hr;

      bool isMeasures = panel is MeasuresPanel;
      // Measures panels compare by UniqueID and other panels by dimension. Items are appended one
      // at a time, so a later duplicate within the same request is also skipped; for example, two
      // items on one dimension leave only the first in a non-measures panel.
      foreach (IAssignable assignable in newualed)
      {
        if (isMeasures && panel.Contains(assignable.UniqueID)) continue;
        if (!isMeasures && panel.Contains(DataSourceDocument.GetDimensionality(assignable))) continue;
        panel.AddRange(new[] { assignable });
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
