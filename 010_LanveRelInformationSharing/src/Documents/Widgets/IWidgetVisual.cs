/*
 * Themed canvas element visual of a widget that can be told to LoadResult.
 */
namespace LanveRel.InformationSharing.Documents.Widgets
{
    using LanveRel.Visualization.Canvas.Interfaces;
    using Prism.Runtime.AES.IntelliTheme;

    public interface IWidgetVisual : IElementVisual, IThemedVisual
    {
        void LoadResult();
    }
}
