using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Common.Tooltips
{
    /// <summary>
    /// Header tooltip of a calendar (date-time) widget: the widget title and the generic widget
    /// text (its panels, background and query details).
    /// </summary>
    public class CalendarTooltipData : WidgetTooltipData
    {
        public CalendarTooltipData(DateTimeDocument calendar)
            : base(calendar)
        {
            PrismNullArgumentException.VerifyNotNull(calendar, "calendar");
        }
    }
}
