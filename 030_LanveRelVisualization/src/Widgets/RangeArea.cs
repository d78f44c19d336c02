using System.Drawing;

namespace LanveRel.Visualization.Widgets
{
    /// <summary>
    /// Structure used to maintain information of the range areas added
    /// </summary>
    public struct RangeArea
    {
        /// <summary>
        /// Min Value of the RangeArea
        /// </summary>
        public float Min;
        /// <summary>
        /// Max Value of the RangeArea
        /// </summary>
        public float Max;
        /// <summary>
        /// Start color of the RangeArea for shading
        /// </summary>
        public Color StartColor;
        /// <summary>
        /// End color of the RangeArea for shading
        /// </summary>
        public Color EndColor;
    }
}
