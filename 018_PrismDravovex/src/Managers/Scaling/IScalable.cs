using System.Windows;
using System.Windows.Media.Animation;
using Prism.Dravovex.Interfaces;

namespace Prism.Dravovex.Managers.Scaling
{
    /// <summary>
    /// Layer that provides basic scaling capabilities
    /// </summary>
    public interface IScalable:IInputElement, IHaveDimensions
    {
        /// <summary>
        /// Reports which sides a pointer position would scale. OnScaled receives the resulting
        /// bounds.
        /// </summary>
        ScaleType GetCurrentScale(Point position);
        void OnScaled(Rect newBounds);
    }
}
