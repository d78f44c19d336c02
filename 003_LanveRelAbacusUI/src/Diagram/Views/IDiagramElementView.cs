using LanveRel.Abacus.UI.Diagram.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    /// <summary>
    /// A visual on the diagram canvas that stands for a selectable element; a canvas selection maps
    /// to the views' ViewModel values.
    /// </summary>
    public interface IDiagramElementView
    {
        IDiagramElementViewModel ViewModel { get; }
    }
}
