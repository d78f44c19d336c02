using System;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Determines mouse button fired to grant focus of some logical candidate.
    /// </summary>
    public enum UIGrantFocusType
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Single-clicked
        /// </summary>
        SingleClick,
        /// <summary>
        /// Double-clicked
        /// </summary>
        DoubleClick
    }
}
