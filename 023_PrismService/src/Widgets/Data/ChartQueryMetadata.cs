/*
 * Chart query metadata, taken by panel type first from the measures and background panels and then
 * from the x, dynamic series and y panels, in that order.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;

namespace Prism.Service.Widgets.Data
{
    public class ChartQueryMetadata : QueryMetadata
    {
        public ChartQueryMetadata(WidgetData data)
        {
            EnumerateMeasuresPanel(data.Panels.Get<MeasuresPanel>());
            EnumerateBackgroundPanel(data.Panels.Get<BgPanel>());
            EnumerateVisiblePanel(data.Panels.Get<XPanel>());
            EnumerateVisiblePanel(data.Panels.Get<DynamicSeriesPanel>());
            EnumerateVisiblePanel(data.Panels.Get<YPanel>());
        }
    }
}
