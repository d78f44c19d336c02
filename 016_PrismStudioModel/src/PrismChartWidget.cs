/*
 * Binds chart documents to a widget whose data comes from ChartDataModel, the linked pivot grid.
 */
using LanveRel.InformationSharing.Documents;

namespace Prism.StudioModel
{
    [UnderlyingWidgetsAttribute(typeof(ChartDocument))]
    [WidgetDataModel(typeof(ChartDataModel))]
    public class PrismChartWidget : PrismWidget
    {
        internal PrismChartWidget(ChartDocument widget) : base(widget) { }
    }
}
