/*
 * Binds indicator documents to a widget whose data model is GaugeDataModel; only this assembly
 * constructs it.
 */
using LanveRel.InformationSharing.Documents;

namespace Prism.StudioModel
{
    [UnderlyingWidgetsAttribute(typeof(IndicatorDocument))]
    [WidgetDataModel(typeof(GaugeDataModel))]
    public class PrismGaugeWidget : PrismWidget
    {
        internal PrismGaugeWidget(IndicatorDocument widget) : base(widget) { }
    }
}
