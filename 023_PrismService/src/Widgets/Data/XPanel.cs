/*
 * Chart sets panel registered under the name "x"; the constructor passes the literal, which equals
 * Name.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Results;

namespace Prism.Service.Widgets.Data
{
    public class XPanel : ChartSetsPanel
    {
        public const string Name = "x";

        public XPanel(WidgetData host)
            : base(host, "x")
        {

        }
    }
}
