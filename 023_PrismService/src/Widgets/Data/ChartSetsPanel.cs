/*
 * Abstract sets panel for charts, created with the fixed arguments 0 and 2 and limited to a single
 * dimension.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;

namespace Prism.Service.Widgets.Data
{
    public abstract class ChartSetsPanel : SetsPanel
    {
        public ChartSetsPanel(WidgetData host, string id)
            : base(host, id, 0, 2)
        {
            IsSingleDimension = true;
        }
    }
}
