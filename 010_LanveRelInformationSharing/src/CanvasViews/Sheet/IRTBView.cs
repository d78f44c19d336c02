/*
 * Themed canvas element visual that exposes its rich text as RTF and whether editing is underway.
 */
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public interface IRTBView : IElementVisual, IThemedVisual
    {
        string RTF { get; set; }

        bool Editing { get; }
    }
}
