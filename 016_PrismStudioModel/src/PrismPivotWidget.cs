/*
 * Binds pivot documents to a widget whose data model is PivotDataModel; only this assembly
 * constructs it.
 */
using LanveRel.InformationSharing.Documents;

namespace Prism.StudioModel
{
    [UnderlyingWidgetsAttribute(typeof(PivotDocument))]
    [WidgetDataModel(typeof(PivotDataModel))]
    public class PrismPivotWidget : PrismWidget
    {
        internal PrismPivotWidget(PivotDocument widget) : base(widget) { }
    }
}
