using System.Windows.Media;
using System.Windows;

namespace Prism.Dravovex.Interfaces
{
    /// <summary>
    /// Layer that can provide own transformation method
    /// </summary>
    public interface ICustomTransformed
    {
        /// <summary>
        /// Receives the current transform and returns the one to apply.
        /// </summary>
        GeneralTransform GetDesiredTransform(GeneralTransform transform);
    }
}
