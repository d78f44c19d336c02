using System;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Determines Index selection fallback mode.
    /// </summary>
    public enum IndexSelectionMode
    {
        /// <summary>
        /// Clear selected index.
        /// </summary>
        Clear = 0,
        /// <summary>
        /// Fallback to first item.
        /// </summary>
        First = 1 << 0,
        /// <summary>
        /// Fallback to last item.
        /// </summary>
        Last = 1 << 1,
        /// <summary>
        /// Clear selected index only if selected item is not available.
        /// </summary>
        ClearOnlyIfNotAvailable = 1 << 2,
        /// <summary>
        /// Fallback to first item only if selected item is not available.
        /// </summary>
        FirstOnlyIfNotAvailable = 1 << 3,
        /// <summary>
        /// Fallback to last item only if selected item is not available.
        /// </summary>
        LastOnlyIfNotAvailable = 1 << 4
    }
}
