using System.Windows;

namespace Prism.Dravovex.Interfaces
{
    /// <summary>
    /// Layer that has properies like size, location, borders
    /// </summary>
    public interface IHaveDimensions
    {
        /// <summary>
        /// Position and size are both settable. Bounds, Bottom and Right are read-only.
        /// </summary>
        Size Size { get; set; }
        Point Location { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        Rect Bounds { get; }
        double Bottom { get; }
        double Right { get; }
    }
}
