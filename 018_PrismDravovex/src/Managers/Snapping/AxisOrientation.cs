namespace Prism.Dravovex.Managers.Snapping
{
    /// <summary>
    /// Specify whether Axis is horizontal or vertical
    /// </summary>
    public enum AxisOrientation : short
    {
        /// <summary>
        /// Backed by short.
        /// </summary>
        Horizontal,
        Vertical
    }
}
