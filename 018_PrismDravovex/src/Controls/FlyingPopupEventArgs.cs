using System.Windows;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Custom event args object that contain references to the popup and the host the popup is parented in.
    /// </summary>
    public class FlyingPopupEventArgs : RoutedEventArgs
    {
        //--- Constructors ---
        internal FlyingPopupEventArgs(FlyingPopup popup, FlyingContentHostBehavior hostbehavior, FlyingContentBehavior contentbehavior, RoutedEvent routedEvent) : base(routedEvent, popup)
        {
            // The popup is also the routed event source passed to the base constructor.
            Popup = popup;
            HostBehavior = hostbehavior;
            ContentBehavior = contentbehavior;
        }

        //--- Properties ---
        
        /// <summary>
        /// Adornment <see cref="FrameworkElement"/> that contains the popup, its caption and image.
        /// </summary>
        public FrameworkElement ContentContainer { get { return Popup.ContentContainer; } }

        /// <summary>
        /// <see cref="FlyingPopup"/> involved with event.
        /// </summary>
        public FlyingPopup Popup { get; private set; }
        
        /// <summary>
        /// Visual element this content is attached to.
        /// </summary>
        public FrameworkElement AffectedElement { get { return ContentBehavior.AffectedElement; } }
        
        /// <summary>
        /// Content being displayed.
        /// </summary>
        public FrameworkElement Content { get { return ContentBehavior.Content; } }

        /// <summary>
        /// <see cref="FlyingContentHostBehavior"/> associated with the event.
        /// </summary>
        public FlyingContentHostBehavior HostBehavior { get; private set; }

        /// <summary>
        /// <see cref="FlyingContentBehavior"/> associated with the event.
        /// </summary>
        public FlyingContentBehavior ContentBehavior { get; private set; }
    }
}
