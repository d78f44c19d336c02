using System.Windows;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Custom event args object that contain references to the popup and the host the popup is parented in. 
    /// In addition, also contains an editable <see cref="Bounds"/> property, which can be used to change the size and position of the popup 
    /// before the popup is displayed.
    /// </summary>
    public class FlyingPopupBeforeShowEventArgs : FlyingPopupEventArgs
    {
        //--- Constructors ---
        internal FlyingPopupBeforeShowEventArgs(FlyingPopup popup, FlyingContentHostBehavior hostbehavior, FlyingContentBehavior contentbehavior, Rect bounds, RoutedEvent routedEvent) : base(popup, hostbehavior, contentbehavior, routedEvent)
        {
            // Starts as the bounds proposed by the caller; handlers may replace them, and Cancel
            // starts as false.
            Bounds = bounds;
        }

        //--- Properties ---

        /// <summary>
        /// Set to <see langword="true"/> to prevent a popup from showing.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Rectangle denoting the bounds of the popup. Can be altered before the popup is displayed.
        /// </summary>
        public Rect Bounds { get; set; }
    }
}
