namespace Prism.Dravovex.WpfCanvas
{
    /// <summary>
    /// Indicates the unit of measurement for a given data element
    /// </summary>
    public enum GraphicsUnit
    {
        /// <summary>
        /// World coordinate (non-physical unit).
        /// </summary>
        World,
        /// <summary>
        /// Variable - for PageTransform only.
        /// </summary>
        Display,
        /// <summary>
        /// A unit of pixel in the device grid.
        /// </summary>
        Pixel,
        /// <summary>
        /// A printer's point (1/72 inch).
        /// </summary>
        Point,
        /// <summary>
        /// Inch.
        /// </summary>
        Inch,
        /// <summary>
        /// Document unit (1/300 inch).
        /// </summary>
        Document,
        /// <summary>
        /// Millimeter.
        /// </summary>
        Millimeter
    }
}
