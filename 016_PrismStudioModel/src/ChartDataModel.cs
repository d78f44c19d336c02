/*
 * Supplies pivot data for a chart widget by reading the grid document that the chart document is
 * linked to.
 */
using LanveRel.InformationSharing.Documents;

namespace Prism.StudioModel
{
    public class ChartDataModel : PivotDataModel
    {
        public ChartDataModel(PrismWidget widget) : base(widget) { }
        
        protected override GridDocument GetUnderlyingPivot()
        {
            return ((ChartDocument)Widget.UnderlyingModel).LinkedGridDocument;
        }
    }
}
