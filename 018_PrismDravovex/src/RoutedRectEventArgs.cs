/*
 * Routed event arguments that add a settable Rect to the standard routed-event constructors, so a
 * rectangle can travel with a bubbling or tunnelling event.
 */
using System.Windows;

namespace Prism.Dravovex
{
    public class RoutedRectEventArgs : RoutedEventArgs
    {
        #region Public Members
        public RoutedRectEventArgs()
            : base()
        {
        }
        public RoutedRectEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }
        public RoutedRectEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
        #endregion

        #region Properties
        public Rect Rectangle { set; get; }
        #endregion
    }
}
