/*
 * Chart sets panel with id "dser", the dynamic series panel that ChartQueryMetadata looks up by
 * type.
 */
using LanveRel.IntelliAppServices.Data;

namespace Prism.Service.Widgets.Data
{
    public class DynamicSeriesPanel : ChartSetsPanel
    {
        public const string Name = "dser";

        public DynamicSeriesPanel(WidgetData host)
            : base(host, Name)
        {
            
        }
    }
}
