/*
 * Contract for a selectable element that can be dragged: CanInitiateDrag decides from the mouse
 * event and position whether a drag may start, and OnDragged receives the new location.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Prism.Dravovex.Interfaces;
using Prism.Dravovex.Managers.Selection;

namespace Prism.Dravovex.Managers.DND
{
    /// <summary>
    /// Layer that provides basic dragging capabilities
    /// </summary> 
    public interface IMovable:ISelectable
    {
        bool CanInitiateDrag(MouseEventArgs e, Point mousepos);
        void OnDragged(Point newLocation);
    }

}
