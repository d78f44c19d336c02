/*
 * Sets whether the sort of one widget field keeps groups, and clears the sort information of every
 * other item in the widget's panels. The new flag goes into the field's sort info, or into a new
 * natural sort if the field has none. That sort info is assigned to the field, and the widget is
 * refreshed, inside the callback passed to DetermineAsyncRefreshActive.
 */
using System.Linq;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
  [ServiceHandler("DataItem__Sort__SetIsKeepingGroups")]
  public class SortKeepGroupingHandler : DashboardHandlerBase, IRequestHandler
  {
    public const string PropertyName__Value = "Value";

    public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
    {
      IServiceWidget widget;
      HandlerResult hr;
      if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out hr))
        return hr;

      DataPanelItem field;
      if (!RequestHandlerToolset.ValidateWidgetField(this, requestArguments, widget, "field", false, out field, out hr))
        return hr;

      var modified = false;
      var strbool = "";
      var newval = false;
      // The flag defaults to true: a missing value, "1", or text that bool.TryParse rejects, such
      // as "0", all give true; only text it reads as false, such as "false", turns the flag off.
      if (!requestArguments.TryGetValue(PropertyName__Value, out strbool)) newval = true;
      else if (strbool == "1") newval = true;
      else if (!bool.TryParse(strbool, out newval)) newval = true;

      // Sort info on the other items is cleared right away, outside the refresh callback.
      foreach (DataPanelItem dpi in widget.Data.Panels.EnumerateAll().Where((dpi) => dpi != field))
        if (modified = !LanveRel.IntelliAppServices.Data.SortInformation.IsEqual(dpi.SortInfo, null))
          dpi.SortInfo = null;

      // When the field already has sort info, the flag is changed on that same object immediately,
      // before the callback assigns it.
      var newSortInfo = field.SortInfo;
      if (newSortInfo == null)
        newSortInfo = new LanveRel.IntelliAppServices.Data.SortInformation(LanveRel.IntelliAppServices.Data.SortTypes.nat);
      newSortInfo.IsKeepingGroups = newval;
      modified |= LanveRel.IntelliAppServices.Data.SortInformation.IsEqual(newSortInfo, field.SortInfo);

      // When modified is false, DetermineAsyncRefreshActive is not called at all, and
      // asyncRefreshActive stays false.
      var asyncRefreshActive = modified && RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, () =>
      {
        field.SortInfo = newSortInfo;
        widget.Refresh();
      });

      return new HandlerResult(this, null, asyncRefreshActive, true);
    }
  }
}
