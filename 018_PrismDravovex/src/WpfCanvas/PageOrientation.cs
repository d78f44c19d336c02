using System.Windows;
namespace Prism.Dravovex.WpfCanvas
{
    /// <summary>
    /// Page orientation type
    /// </summary>
    public enum PageOrientation : byte
    {
        /// <summary>
        /// Vertical
        /// </summary>
        Portrait,
        /// <summary>
        /// Horizontal
        /// </summary>
        Landscape
    }
}
