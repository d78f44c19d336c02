using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Common.Tooltips
{
    /// <summary>
    /// Header tooltip of a text search widget: the widget title and the generic widget text.
    /// </summary>
    public class TextSearchTooltipData : WidgetTooltipData
    {
        public TextSearchTooltipData(TextSearchView view)
            : base((IWidget)view.Document)
        {
        }
    }
}
