using System.Windows;
using Prism.Dravovex.Interfaces;

namespace Prism.Dravovex.Managers.Selection
{
    /// <summary>
    /// An element a Selections list can hold: it is keyed by its EID, placed by its Bounds, and
    /// takes the size and location routed handlers the list attaches while it is selected.
    /// </summary>
    public interface ISelectable : IHaveEID, IHaveDimensions, IInputElement
    {
    }
}
