using System.Windows.Media;
using System.Windows;

namespace Prism.Dravovex.Interfaces
{
    /// <summary>
    /// Layer that can provide own rendering method
    /// </summary>
    public interface ICanRender
    {
        /// <summary>
        /// Draws the layer into the given drawing context.
        /// </summary>
        void Render(DrawingContext drawingContext);
    }
}
