/*
 * Shows PopupContent in a separate borderless, topmost, transparent window placed next to this
 * control, and closes it again when needed. IsOpen drives everything: its change callback builds
 * and shows the window in BeforePopupCore or tears it down in AfterClosureCore. A matching mouse
 * press opens it. The window itself clears IsOpen on deactivation or Escape, and a LayoutUpdated
 * handler clears it when the control moves, hides or unloads. Handlers of BeforePopup and
 * PopupSizeChanged receive a BeforePopupArgs with a suggested location they may override;
 * BeforePopup handlers may also cancel.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Prism.Runtime.Base;
using Prism.Dravovex;

namespace Prism.Dravovex.Controls
{
    public class Popper : ContentControl
    {
        /// <summary>
        /// Window that hosts the popup content. It sizes itself to that content and starts
        /// collapsed and off-screen. Closing always goes through the host's IsOpen, so the host's
        /// teardown runs.
        /// </summary>
        public class popupWindow : System.Windows.Window
        {
            private Popper _host;

            internal popupWindow(Popper host)
            {
                _host = host;
                InitAttributes();
            }

            private void InitAttributes()
            {
                // The far negative position keeps the window out of view while it is first shown
                // and measured, before it is moved to its computed location.
                Top = -32768d;
                Left = -32768d;
                Focusable = false;
                FocusVisualStyle = null;
                Background = null;
                BorderBrush = null;
                BorderThickness = new Thickness(0);
                SnapsToDevicePixels = true;
                AllowsTransparency = true;
                ShowInTaskbar = false;
                Visibility = Visibility.Collapsed;
                Topmost = true;
                WindowStyle = WindowStyle.None;
                WindowStartupLocation = WindowStartupLocation.Manual;
                WindowState = WindowState.Normal;
                ResizeMode = ResizeMode.NoResize;
                SizeToContent = SizeToContent.WidthAndHeight;
            }

            /// <summary>
            /// While true, deactivation, Escape and the host's LayoutUpdated check all leave the
            /// popup open.
            /// </summary>
            public bool SuspendClosure { get; set; }

            protected override void OnDeactivated(EventArgs e)
            {
                base.OnDeactivated(e);

                if (SuspendClosure)
                    return;
                // Deactivation closes the host through IsOpen rather than closing the window
                // directly. The close is scheduled through TimerService with a 1 ms delay instead
                // of running inside the deactivation handler.
                TimerService.Run(TimeSpan.FromMilliseconds(1), o =>
                {
                    _host.IsOpen = false;
                    return false;
                });
            }

            protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
            {
                base.OnPropertyChanged(e);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                base.OnKeyDown(e);
                // Escape closes the popup only if no earlier handler already handled the key.
                if (e.Handled)
                    return;

                if (SuspendClosure)
                    return;
                if (e.Key == Key.Escape)
                    _host.IsOpen = false;
            }
        }

        /// <summary>
        /// Set only while the popup is open: created in BeforePopupCore and nulled in
        /// AfterClosureCore. BeforePopupArgs also reads it to get a size.
        /// </summary>
        internal popupWindow _popup;
        /// <summary>
        /// Screen position of the control's origin, recorded each time the popup is placed.
        /// This_LayoutUpdated compares against it to detect that the control has moved.
        /// </summary>
        private Point _lastTopMost;

        public Popper(): base()
        {
            Focusable = true;
            FocusVisualStyle = null;
        }

        /// <summary>
        /// Raised after every size change of the popup window, once the location has been
        /// re-suggested. Handlers may move it through Location, but Cancel is not checked for this
        /// event.
        /// </summary>
        public static RoutedEvent PopupSizeChangedEvent = EventManager.RegisterRoutedEvent("PopupSizeChanged",
            RoutingStrategy.Bubble, typeof(BeforePopupHandler), typeof(Popper));
        public event BeforePopupHandler PopupSizeChanged
        {
            add { AddHandler(PopupSizeChangedEvent, value); }
            remove { RemoveHandler(PopupSizeChangedEvent, value); }
        }

        public static RoutedEvent BeforePopupEvent = EventManager.RegisterRoutedEvent("BeforePopup",
            RoutingStrategy.Bubble, typeof(BeforePopupHandler), typeof(Popper));
        public event BeforePopupHandler BeforePopup
        {
            add { AddHandler(BeforePopupEvent, value); }
            remove { RemoveHandler(BeforePopupEvent, value); }
        }

        public static RoutedEvent AfterClosedEvent = EventManager.RegisterRoutedEvent("AfterClosed",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Popper));
        public event RoutedEventHandler AfterClosed
        {
            add { AddHandler(AfterClosedEvent, value); }
            remove { RemoveHandler(AfterClosedEvent, value); }
        }

        #region Popup core
        /// <summary>
        /// Default placement is left-aligned, 2 px below the control. Example: control Left 100,
        /// Bottom 200, window 300 wide on a 1920 px screen gives (100, 202). With control Left 1800
        /// and Right 1880, 2100 overflows, so x becomes 1880 - 300 = 1580. Only if that still
        /// overflows does it flip to the control's left side. A vertical overflow then puts the
        /// window above the control, or bottom-aligned with it when flipped. The screen rectangle
        /// starts at 0,0 and uses the virtual screen size.
        /// </summary>
        private static Point SuggestLocation(Popper popper, popupWindow window)
        {
            var parentScreen = popper.ScreenBounds;
            var screen = new Rect(0d, 0d, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);

            double x = parentScreen.Left,
                   y = parentScreen.Bottom + 2;

            bool flip = false;
            if (x + window.ActualWidth > screen.Right)
            {
                x = parentScreen.Right - window.ActualWidth;

                // still failed? flip
                if (x + window.ActualWidth > screen.Right)
                {
                    flip = true;
                    x = parentScreen.X - window.ActualWidth;
                }
            }
            if (y + window.ActualHeight > screen.Bottom)
            {
                if (flip)
                    y = parentScreen.Bottom - window.ActualHeight;
                else
                    y = parentScreen.Top - window.ActualHeight;
            }

            return new Point(x, y);
        }

        private void BeforePopupCore()
        {
            // Opening while the window is already visible does nothing. Otherwise a fresh window
            // is created on every opening.
            if (_popup != null && _popup.Visibility == System.Windows.Visibility.Visible)
                return;

            _popup = new popupWindow(this);
            _popup.Owner = System.Windows.Window.GetWindow(this);
            _popup.DataContext = DataContext;
            _popup.Content = PopupContent;
            _popup.SizeChanged += HandlePopupSizeChanged;
            _popup.Top = -32768d;
            _popup.Left = -32768d;
            // Showing it off-screen first gives the window a real ActualWidth and ActualHeight,
            // which SuggestLocation needs.
            _popup.Show();

            // BeforePopup handlers see the suggested location and may overwrite Location or set
            // Cancel.
            var e = new BeforePopupArgs(this, BeforePopupEvent);
            e.PopupContent = PopupContent;
            e.SuggestedLocation = e.Location = SuggestLocation(this, _popup);
            RaiseEvent(e);
            if (e.Cancel)
            {
                // Clearing IsOpen runs AfterClosureCore, which closes the window just shown and
                // raises AfterClosed.
                IsOpen = false;
                return;
            }
            _popup.Top = e.Location.Y;
            _popup.Left = e.Location.X;

            // Remove-then-add keeps exactly one LayoutUpdated subscription, even when the popup is
            // placed again after a resize.
            _lastTopMost = Visuals.PointToScreenDpiAware(this, Points.Empty);
            LayoutUpdated -= This_LayoutUpdated;
            LayoutUpdated += This_LayoutUpdated;
        }

        private void AfterClosureCore()
        {
            if (_popup == null)
                return;

            // Handlers are detached before Close so the size handler cannot run against a closing
            // window. Clearing Content releases PopupContent, since a WPF element can have only
            // one logical parent, so the next window can host it again.
            LayoutUpdated -= This_LayoutUpdated;
            _popup.SizeChanged -= HandlePopupSizeChanged;
            _popup.Owner = null;
            _popup.Close();
            _popup.Content = null;
            _popup.DataContext = null;
            _popup = null;
            RaiseEvent(new RoutedEventArgs(AfterClosedEvent, this));
        }

        private void HandlePopupSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skips repositioning when the window holds no content.
            if (_popup.Content == null)
                return;
            var args = new BeforePopupArgs(this, PopupSizeChangedEvent);
            args.PopupContent = PopupContent;
            args.SuggestedLocation = args.Location = SuggestLocation(this, _popup);
            RaiseEvent(args);
            _popup.Top = args.Location.Y;
            _popup.Left = args.Location.X;

            _lastTopMost = Visuals.PointToScreenDpiAware(this, Points.Empty);
            LayoutUpdated -= This_LayoutUpdated;
            LayoutUpdated += This_LayoutUpdated;
        }

        #endregion Popup core

        #region Support

        /// <summary>
        /// The control's bounds in desktop coordinates; SuggestLocation places the window relative
        /// to them.
        /// </summary>
        internal Rect ScreenBounds
        {
            get { return Visuals.GetElementDesktopBounds(this); }
        }

        #endregion Support

        #region Dependency properties

        public static DependencyProperty IsOpenMouseTriggerProperty = DependencyProperty.Register("IsOpenMouseTrigger",
            typeof(MouseButton), typeof(Popper), new PropertyMetadata(MouseButton.Left));
        public MouseButton IsOpenMouseTrigger
        {
            get { return (MouseButton)GetValue(IsOpenMouseTriggerProperty); }
            set { SetValue(IsOpenMouseTriggerProperty, value); }
        }


        /// <summary>
        /// Zero or negative (the default is -1) accepts any click count. A value such as 2 opens
        /// the popup only on a double click.
        /// </summary>
        public static DependencyProperty ClickCountProperty = DependencyProperty.Register("ClickCount", typeof(int), typeof(Popper), new PropertyMetadata(-1));
        public int ClickCount
        {
            get { return (int)GetValue(ClickCountProperty); }
            set { SetValue(ClickCountProperty, value); }
        }


        public static DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popper), new PropertyMetadata(false, IsOpenChanged));
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
        /// <summary>
        /// WPF calls this only when the value actually changes, so setting IsOpen to true twice
        /// does not reopen the popup.
        /// </summary>
        private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var elem = d as Popper;
            if ((bool)e.NewValue)
                elem.BeforePopupCore();
            else
                elem.AfterClosureCore();
        }


        public static DependencyProperty PopupContentProperty = DependencyProperty.Register("PopupContent", typeof(object), typeof(Popper),
            new PropertyMetadata(null, PopupContentChanged));
        public object PopupContent
        {
            get { return GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }
        /// <summary>
        /// While the popup is open, this swaps the window content and re-measures it with a maximum
        /// size. That updates the DesiredSize which PopupWidth and PopupHeight read. Content that
        /// is not a FrameworkElement is measured through the window instead.
        /// </summary>
        private static void PopupContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var elem = d as Popper;
            if (elem._popup == null)
                return;
            elem._popup.Content = e.NewValue;

            if (e.NewValue is FrameworkElement)
                ((FrameworkElement)e.NewValue).Measure(Sizes.MaxSize);
            else
                elem._popup.Measure(Sizes.MaxSize);
        }

        #endregion Properties

        #region Mouse hit test

        /// <summary>
        /// Runs in the preview phase, so it sees the press before the control's children. A
        /// matching button opens the popup and marks the event handled; the base handler is still
        /// called.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (ClickCount <= 0 || ClickCount == e.ClickCount)
                if ((IsOpenMouseTrigger == MouseButton.Left && MouseTools.IsLeft(e)) ||
                    (IsOpenMouseTrigger == MouseButton.Right && MouseTools.IsRight(e)) ||
                    (IsOpenMouseTrigger == MouseButton.Middle && MouseTools.IsMiddle(e)))
                {
                    IsOpen = true;
                    e.Handled = true;
                }
            base.OnPreviewMouseDown(e);
        }

        #endregion Mouse hit test

        /// <summary>
        /// Closes the popup when the control is hidden or unloaded, or when its screen origin
        /// differs from the recorded one. Any move of the control, such as scrolling, therefore
        /// closes the popup.
        /// </summary>
        private void This_LayoutUpdated(object sender, EventArgs e)
        {
            if (_popup != null && _popup.SuspendClosure)
                return;

            if (!IsVisible || !IsLoaded)
            {
                IsOpen = false;
            }
            else
            {
                var thisPoint = Visuals.PointToScreenDpiAware(this, Points.Empty);
                if (!thisPoint.Equals(_lastTopMost))
                {
                    IsOpen = false;
                }
                else
                {
                    _lastTopMost = thisPoint;
                }
            }
        }



    }

    /// <summary>
    /// Carries the popper and the placement for BeforePopup and PopupSizeChanged. Location starts
    /// equal to SuggestedLocation, and the popper applies it after the event returns.
    /// </summary>
    public class BeforePopupArgs : RoutedEventArgs
    {
        internal BeforePopupArgs(Popper popper) : base()
        {
            Popper = popper;
        }
        internal BeforePopupArgs(Popper popper, RoutedEvent routedEvent) : base(routedEvent, popper)
        {
            Popper = popper;
        }

        public Popper Popper { get; private set; }

        /// <summary>
        /// X-Y of popped window as we recommend
        /// </summary>
        public Point SuggestedLocation { get; internal set; }

        public Size PopupSize
        {
            get
            {
                return new Size(PopupWidth, PopupHeight);
            }
        }
        /// <summary>
        /// Uses the content's DesiredSize when it is a FrameworkElement, else the window's
        /// ActualHeight, else 0 when no window exists. PopupWidth follows the same order.
        /// </summary>
        public double PopupHeight
        {
            get
            {
                if (Popper.PopupContent is FrameworkElement)
                    return (Popper.PopupContent as FrameworkElement).DesiredSize.Height;
                else if (Popper._popup != null)
                    return Popper._popup.ActualHeight;
                else
                    return 0;
            }
        }
        public double PopupWidth
        {
            get
            {
                if (Popper.PopupContent is FrameworkElement)
                    return (Popper.PopupContent as FrameworkElement).DesiredSize.Width;
                else if (Popper._popup != null)
                    return Popper._popup.ActualWidth;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Default is the 2 pixels under of pupper
        /// </summary>
        public Point Location
        {
            get;
            set;
        }
        /// <summary>
        /// Hide popup window
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Writes through to the popper, so PopupContentChanged swaps and re-measures the content
        /// of an open window.
        /// </summary>
        public object PopupContent
        {
            get { return Popper.PopupContent; }
            set { Popper.PopupContent = value; }
        }


    }
}
