using System.Windows;
namespace Prism.Dravovex.WpfCanvas
{
    /// <summary>
    /// Page Size type
    /// </summary>
    public enum PageSizeType
    {
        /// <summary>
        /// One of the predefined sizes
        /// </summary>
        Predefined,
        /// <summary>
        /// User custom size
        /// </summary>
        Custom,
        /// <summary>
        /// The is no RootsCanvas limit, it's width and height will be corresponed to the content
        /// </summary>
        AutoSize
    }
}
