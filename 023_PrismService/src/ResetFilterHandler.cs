/*
 * Handles "resetfilter" requests by replacing filters instead of merging them. Each override first
 * clears the existing scope, then lets SetFilterHandler apply the new filters. At dashboard level
 * the sheet's scope container loses all its sets. At widget level the "filters" panel is emptied,
 * or "BG" when there is no "filters" panel.
 */
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;

namespace Prism.Service
{
    [ServiceHandler("resetfilter")]
    public class ResetFilterHandler : SetFilterHandler
    {
        protected override void SetDashboardScope(
            PrismDashboard dashboard, IEnumerable<IAssignable> filters, bool refresh)
        {
            dashboard.UnderlyingSheet.ScopeContainer.ClearSets();
            base.SetDashboardScope(dashboard, filters, refresh);
        }

        protected override void SetWidgetScope(PrismDashboard dashboard, IServiceWidget widget,
            IEnumerable<IAssignable> filters, bool refresh)
        {
            DataPanel dp = widget.Data.Panels.TryGetValue("filters");
            if (dp == null)
                dp = widget.Data.Panels.TryGetValue("BG");
            // With neither panel present, the widget is left untouched and the base method is not
            // called, so no filters are applied and no refresh happens.
            if (dp == null)
                return;
            dp.Clear();

            base.SetWidgetScope(dashboard, widget, filters, refresh);
        }
    }
}
