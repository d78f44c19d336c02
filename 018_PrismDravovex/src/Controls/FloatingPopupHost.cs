using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Displays nested popups.
    /// </summary>
    public class FloatingPopupHost : Control
    {

        //--- Class Fields ---
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(FloatingPopupHost), new PropertyMetadata((PropertyChangedCallback)null));
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(FloatingPopupHost), new PropertyMetadata((PropertyChangedCallback)null));
        /// <summary>
        /// Read-only property: only this control can write it, through the key, so bindings and
        /// styles can observe it but never set it.
        /// </summary>
        public static readonly DependencyPropertyKey IsPopupContentVisiblePropertyKey = DependencyProperty.RegisterReadOnly("IsPopupContentVisible", typeof(bool), typeof(FloatingPopupHost), new PropertyMetadata(false));
        public static readonly DependencyProperty IsPopupContentVisibleProperty = IsPopupContentVisiblePropertyKey.DependencyProperty;
        /// <summary>
        /// Read-only for the same reason; it is written only by ReEvaluateNestedPopupMouseOver.
        /// </summary>
        public static readonly DependencyPropertyKey IsMouseOverPopupPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseOverPopup", typeof(bool), typeof(FloatingPopupHost), new PropertyMetadata(false));
        public static readonly DependencyProperty IsMouseOverPopupProperty = IsMouseOverPopupPropertyKey.DependencyProperty;
        
        //--- Class Constructor ---
        static FloatingPopupHost()
        {
            // Makes the control look up its default style keyed by its own type rather than
            // inheriting the Control template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FloatingPopupHost), new FrameworkPropertyMetadata(typeof(FloatingPopupHost)));
        }

        //--- Class Properties
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
        
        public bool IsPopupContentVisible
        {
            get { return (bool)GetValue(IsPopupContentVisibleProperty); }
            private set { SetValue(IsPopupContentVisiblePropertyKey, value); }
        }

        public bool IsMouseOverPopup
        {
            get { return (bool)GetValue(IsMouseOverPopupProperty); }
            private set { SetValue(IsMouseOverPopupPropertyKey, value); }
        }
        
        //--- Fields ---
        private FlyingContentBehavior _flyingContentBehavior;
        private FlyingContentHostBehavior _flyingContentHostBehavior;
        /// <summary>
        /// Live only while a FlyingContentBehavior is attached; set back to null when that behavior
        /// is disconnected.
        /// </summary>
        private InstanceObserver<FlyingContentBehavior> _popupObserver;

        //--- Constructors ---
        public FloatingPopupHost()
        {
            Loaded += HandleLoaded;
            Unloaded += HandleUnloaded;
        }
        
        //--- Methods ---
        private void HandleAttachedBehaviorsChanged()
        {
            // Disconnect from PopupContent behavior
            if(_flyingContentBehavior != null)
            {
                // Both handlers must be unregistered before the observer is dropped, or the old
                // behavior keeps calling into this control.
                if(_popupObserver != null)
                {
                    _popupObserver.UnregisterHandler("IsVisible");
                    _popupObserver.UnregisterHandler("IsMouseOverContent");
                    _popupObserver = null;
                }
                // Cleared together with the observer so the host never belongs to a different
                // behavior than _flyingContentBehavior.
                _flyingContentHostBehavior = null;
            }

            // Try to connect with a new Popup behavior
            _flyingContentBehavior = this.GetBehavior<FlyingContentBehavior>();
            if(_flyingContentBehavior != null)
            {
                _popupObserver = new InstanceObserver<FlyingContentBehavior>(_flyingContentBehavior);
                // The host is cached here because the Loaded, Unloaded and activation checks read
                // this field, not the behavior.
                _flyingContentHostBehavior = _flyingContentBehavior.FlyingContentHost;
                _popupObserver.RegisterHandler("IsVisible", HandlePopupContentIsVisibleChanged);
                _popupObserver.RegisterHandler("IsMouseOverContent", HandlePopupContentMouseOverChanged);
            }
        }
        
        private void ReEvaluateNestedPopupVisibility()
        {
            // With no behavior attached the content counts as hidden.
            IsPopupContentVisible = (_flyingContentBehavior != null && _flyingContentBehavior.IsVisible);
        }
        
        /// <summary>
        /// True only when the mouse is over neither this control nor the popup content, but lies in
        /// the straight gap between the parent popup bounds and this control's desktop bounds.
        /// </summary>
        private bool IsMouseBetweenControlAndPopup()
        {
            if(_flyingContentBehavior == null)
            {
                return false;
            }

            // Filter out MouseOver events, that do *not* involve the mouse touching our parent popup
            if(IsMouseOver || _flyingContentBehavior.IsMouseOverContent)
            {
                return false;   // No -> We're completely on top of the parent popup area
            }
            // Without a parent host there is no popup rectangle to measure the gap against.
            FlyingContentHostBehavior parentHostBehavior = _flyingContentBehavior.FlyingContentHost;
            if(parentHostBehavior == null)
            {
                return false;
            }
            
            // Is the mouse between the parent popup area, and our content area?
            Point desktopMouse = MouseTools.GetDesktopPosition();
            Rect popupBounds = parentHostBehavior.PopupBounds;
            Rect contentBounds = Visuals.GetElementDesktopBounds(this);
            // Empty rectangles have no usable edges, so no gap can be worked out.
            if(popupBounds.IsEmpty || contentBounds.IsEmpty)
            {
                return false;
            }
            // Overlapping areas leave no gap for the mouse to cross.
            if(popupBounds.IntersectsWith(contentBounds))
            {
                return false;   // No -> Both areas has common ground
            }
            
            // Does the mouse lie between both areas, without affecting them?
            // Hopefully not - touching them should be enough
            contentBounds.Inflate(-1, -1);
            // Shrinking both rectangles by one pixel makes a mouse resting exactly on a shared
            // edge count as being in the gap. For example, a popup bottom of 100 becomes 99, so Y
            // = 100 passes the test Y >= Bottom.
            popupBounds.Inflate(-1, -1);
            // Vertical gap: the mouse X lies inside both horizontal spans, and Y lies between the
            // bottom of one area and the top of the other, in either order.
            if((desktopMouse.X >= popupBounds.Left  && desktopMouse.X >= contentBounds.Left && desktopMouse.X <= popupBounds.Right && desktopMouse.X <= contentBounds.Right)
                && ((desktopMouse.Y <= contentBounds.Top && desktopMouse.Y >= popupBounds.Bottom)
                    || (desktopMouse.Y <= popupBounds.Top && desktopMouse.Y >= contentBounds.Bottom)))
            {
                return true;    // Yes -> "a is x" and "b below a" or "a below b"
            }
            // Horizontal gap: the same test with the axes swapped.
            if((desktopMouse.Y >= popupBounds.Top && desktopMouse.Y >= contentBounds.Top && desktopMouse.Y <= popupBounds.Bottom && desktopMouse.Y <= contentBounds.Bottom)
                && ((desktopMouse.X <= contentBounds.Left && desktopMouse.X >= popupBounds.Right)
                    || (desktopMouse.X <= popupBounds.Left && desktopMouse.X >= contentBounds.Right)))
            {
                return true;    // Yes -> "a is y" and "b right of a" or "a right of b"
            }
            return false;   // No -> Mouse did not left any area
        }
        
        private void ReEvaluateNestedPopupMouseOver()
        {
            // Check if application is active
            bool isAppActive = (_flyingContentHostBehavior != null && _flyingContentHostBehavior.ShowOverDeactivatedApplication) || ((AppBase)Application.Current).IsActive;
            
            // Evaluate condition
            bool condition = _flyingContentBehavior != null && isAppActive && (IsMouseOver || _flyingContentBehavior.IsMouseOverContent);
            
            // Check if mouse is arriving in our area
            if(IsMouseBetweenControlAndPopup())
            {
                // Set to true before the timer runs so the popup stays open while the mouse
                // crosses the gap.
                IsMouseOverPopup = true;
                
                /* Mouse shortcuts suck:
                 * If the mouse is moving fast enough, it's possible that only the end locaction is evaluated,
                 * without the IsMouseOver condition ever encountered.
                 * Hence the following implementation:
                 *   If IsMouseOver *could* become true shortly, set IsMouseOverPopup=true and re-evaluate shortly.
                 *   Because there is a timer anyway, we can check the exact position, and
                 *   ignore the mouse shortcuts.
                 * --> Now we got "natural" incomings, but we still have a primary + backup in place, if the mouse is really fast.
                 */
                TimerService.Run(TimeSpan.FromMilliseconds(25), o =>
                {
                    // Re-checks after 25 ms. While the mouse stays in the gap this schedules
                    // another check each time, and the polling stops once the mouse leaves the gap
                    // or reaches either area.
                    ReEvaluateNestedPopupMouseOver();
                    // Returning false means this timer callback does not repeat; further checks
                    // come only from the rescheduling above.
                    return false;
                }, this);
            }
            else
            {
                IsMouseOverPopup = condition;
            }
        }
        
        //--- UIElement Events
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Reconnects whenever the attached behavior collection changes, so a behavior that is
            // replaced or removed is picked up.
            if(e.Property == AttachedBehaviors.BehaviorsProperty)
            {
                HandleAttachedBehaviorsChanged();
            }
            else if(e.Property == IsMouseOverProperty)
            {
                ReEvaluateNestedPopupMouseOver();
            }
        }

        private void HandleUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Must mirror the condition in HandleLoaded exactly, so that unsubscribing only ever
            // undoes a subscription that was made.
            if(_flyingContentHostBehavior == null || _flyingContentHostBehavior.ShowOverDeactivatedApplication)
            {
                return;
            }
            Application.Current.Activated -= HandleApplicationActiveStateChanged;
            Application.Current.Deactivated -= HandleApplicationActiveStateChanged;
        }

        private void HandleLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Activation changes matter only when the popup must hide over an inactive
            // application. If no host is attached yet at load time, no subscription is made.
            if(_flyingContentHostBehavior == null || _flyingContentHostBehavior.ShowOverDeactivatedApplication)
            {
                return;
            }
            Application.Current.Activated += HandleApplicationActiveStateChanged;
            Application.Current.Deactivated += HandleApplicationActiveStateChanged;
        }
        
        private void HandleApplicationActiveStateChanged(object sender, EventArgs e)
        {
            ReEvaluateNestedPopupMouseOver();
        }

        //--- Event Handlers ---
        private void HandlePopupContentIsVisibleChanged(FlyingContentBehavior child)
        {
            ReEvaluateNestedPopupVisibility();
        }
        
        private void HandlePopupContentMouseOverChanged(FlyingContentBehavior child)
        {
            ReEvaluateNestedPopupMouseOver();
        }
    }
}
