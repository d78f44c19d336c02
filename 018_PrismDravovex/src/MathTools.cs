using System.Windows;
using System.Windows.Threading;

namespace Prism.Dravovex
{
    /// <summary>
    /// Contains some extra math functions, good for coordinates
    /// </summary>
    public static class MathTools
    {
        /// <summary>
        /// The golden ratio
        /// </summary>
        public const double PHI = 1.6180339887d;
    }
}
