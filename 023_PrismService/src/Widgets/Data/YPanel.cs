/*
 * Chart sets panel for "y": the constructor passes the host and the Name constant to
 * ChartSetsPanel.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Results;

namespace Prism.Service.Widgets.Data
{
    public class YPanel : ChartSetsPanel
    {
        public const string Name = "y";

        public YPanel(WidgetData host)
            : base(host, Name)
        {

        }
    }
}
