/*
 * Adds edge-driven automatic scrolling to any ScrollViewer through attached properties, with
 * AutoScrollViewer itself exposing the same values as instance properties. Setting IsAutoScroll
 * true attaches a 30 ms DispatcherTimer that runs while the mouse is over the scroller. Each tick
 * turns the mouse position inside edge padding zones into a velocity, blends it with the previous
 * one, scrolls, and stores the result in LastAutoScrollVelocity. When the mouse leaves or the
 * velocity becomes empty, a second 30 ms timer takes the last velocity and decays it until it is
 * negligible. All per-scroller state (both timers and the last velocity) lives in attached
 * properties, so the static handlers find it from the sender or the timer's Tag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using Prism.Dravovex.Functions;

namespace Prism.Dravovex.Controls.Extended
{
    public class AutoScrollViewer : ScrollViewer
    {
        public AutoScrollViewer() {
        // A null FocusVisualStyle removes the dashed focus rectangle from this scroller.
        FocusVisualStyle = null;
    }
        /// <summary>
        /// Mutable state for one coast-down: the two velocities shrink in place on every
        /// deceleration tick, and _scroller is the scroller being moved.
        /// </summary>
        internal class DecelerationInfo
        {
            internal double _hvel;
            internal double _vvel;
            internal ScrollViewer _scroller;
            internal DecelerationInfo(ScrollViewer scroller, double hvelocity, double vvelocity)
            {
                _hvel = hvelocity;
                _vvel = vvelocity;
                _scroller = scroller;
            }
        }
 
        #region IsAutoScroll

        /// <summary>
        /// Holds each scroller's auto-scroll timer so the static enter, leave and change handlers
        /// can find it; the timer's Tag points back to the scroller.
        /// </summary>
        private static readonly DependencyProperty DispatcherTimerProperty =
    DependencyProperty.RegisterAttached(
        "DispatcherTimer",
        typeof(DispatcherTimer),
        typeof(AutoScrollViewer),
        new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The blended velocity from the last tick that produced one. It serves both as the
        /// previous velocity for smoothing and as the starting speed for deceleration.
        /// </summary>
        private static readonly DependencyProperty LastAutoScrollVelocityProperty =
    DependencyProperty.RegisterAttached(
        "LastAutoScrollVelocity",
        typeof(Point),
        typeof(AutoScrollViewer),
        new FrameworkPropertyMetadata(
            Points.Empty));

        public static readonly DependencyProperty IsAutoScrollProperty =
            DependencyProperty.RegisterAttached(
                "IsAutoScroll",
                typeof(bool),
                typeof(AutoScrollViewer),
                new FrameworkPropertyMetadata(false,
                                              OnIsAutoScrollChanged));

        private static readonly DependencyProperty DecelerationDispatcherTimerProperty =
            DependencyProperty.RegisterAttached(
                "DecelerationDispatcherTimer",
                typeof(DispatcherTimer),
                typeof(AutoScrollViewer),
                new FrameworkPropertyMetadata(null));


        /// <summary>
        /// The target speed, in offset units per 30 ms tick, at the deepest point of an edge zone,
        /// before damping and smoothing.
        /// </summary>
        public static readonly DependencyProperty MaxAutoScrollVelocityProperty =
            DependencyProperty.RegisterAttached(
                "MaxAutoScrollVelocity",
                typeof(double),
                typeof(AutoScrollViewer),
                new FrameworkPropertyMetadata(10.0, null, CoerceMaxAutoScrollVelocity));

        /// <summary>
        /// The fraction of the scroller's width that acts as the left and right scroll zones.
        /// </summary>
        public static readonly DependencyProperty HorizontalAutoScrollPaddingRatioProperty =
            DependencyProperty.RegisterAttached(
                "HorizontalAutoScrollPaddingRatio",
                typeof(double),
                typeof(AutoScrollViewer),
                new FrameworkPropertyMetadata(0.2, null, CoerceAutoScrollPaddingRatio));

        /// <summary>
        /// The registered name and the Get/Set accessor names are both spelled
        /// VertiacalAutoScrollPaddingRatio, which XAML attached-property syntax relies on.
        /// </summary>
        public static readonly DependencyProperty VerticalAutoScrollPaddingRatioProperty =
            DependencyProperty.RegisterAttached(
                "VertiacalAutoScrollPaddingRatio",
                typeof(double),
                typeof(AutoScrollViewer),
                new FrameworkPropertyMetadata(0.2, null, CoerceAutoScrollPaddingRatio));

        
        private Point LastAutoScrollVelocity
        {
            get { return (Point)GetValue(LastAutoScrollVelocityProperty); }
            set { SetValue(LastAutoScrollVelocityProperty, value); }
        }

        /// <summary>
        /// Turning the property on creates and wires the timer but does not start it;
        /// LMNT_MouseEnter starts it. Turning it off stops and unwires the timer and clears the
        /// stored timer.
        /// </summary>
        private static void OnIsAutoScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TypeErrorException.CheckType<ScrollViewer>(d);
            
            var scroller = d as ScrollViewer;

            if ((bool)e.NewValue)
            {
                // The null check stops a repeated true value from adding a second timer and
                // duplicate mouse handlers.
                if (d.GetValue(DispatcherTimerProperty) == null)
                {
                    var timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(30);
                    timer.Tick += Timer_Tick;
                    timer.Tag = d;
                    scroller.MouseEnter += LMNT_MouseEnter;
                    scroller.MouseLeave += LMNT_MouseLeave;
                    d.SetValue(DispatcherTimerProperty, timer);
                }
            }
            else
            {
                var timer = d.GetValue(DispatcherTimerProperty) as DispatcherTimer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Tag = null;
                    scroller.MouseEnter -= LMNT_MouseEnter;
                    scroller.MouseLeave -= LMNT_MouseLeave;
                    timer.Tick -= Timer_Tick;
                    d.SetValue(DispatcherTimerProperty, null);
                }
            }
        }

        public static bool GetIsAutoScroll(DependencyObject element)
        {
            return (bool)element.GetValue(IsAutoScrollProperty);
        }

        public static void SetIsAutoScroll(DependencyObject element, bool value)
        {
            element.SetValue(IsAutoScrollProperty, value);
        }

        /// <summary>
        /// Returns without doing anything when the stored velocity is empty. Otherwise it reuses
        /// the existing deceleration timer or creates one, and replaces its Tag with a fresh
        /// DecelerationInfo so the coast starts from the latest velocity.
        /// </summary>
        private static void InstallDecelerator(ScrollViewer scroller)
        {
            var velocity = (Point)scroller.GetValue(LastAutoScrollVelocityProperty);

            // prevent running if velocity was wrong
            if (Points.IsEmpty(velocity))
                return;

            var decelerationTimer = scroller.GetValue(DecelerationDispatcherTimerProperty) as DispatcherTimer;
            if (decelerationTimer == null)
            {
                decelerationTimer = new DispatcherTimer();
                decelerationTimer.Tick += Deceleration_Timer_Tick;
                decelerationTimer.Interval = TimeSpan.FromMilliseconds(30);
                scroller.SetValue(DecelerationDispatcherTimerProperty, decelerationTimer);
            }

            decelerationTimer.Tag = new DecelerationInfo(scroller, velocity.X, velocity.Y);
            decelerationTimer.Start();
        }

        /// <summary>
        /// Removes the deceleration timer completely, so the next InstallDecelerator builds a new
        /// one. It also resets the stored velocity, so later smoothing starts from Points.Empty.
        /// </summary>
        private static void UnInstallDecelerator(ScrollViewer scroller)
        {
            var timer = scroller.GetValue(DecelerationDispatcherTimerProperty) as DispatcherTimer;
            if (timer == null)
                return;

            timer.Tick -= Deceleration_Timer_Tick;
            timer.Tag = null;
            timer.Stop();
            scroller.SetValue(DecelerationDispatcherTimerProperty, null);
            scroller.SetValue(LastAutoScrollVelocityProperty, Points.Empty);
        }

        /// <summary>
        /// Coasts only when the last velocity has a non-zero component on an axis whose content is
        /// larger than the viewport; otherwise it clears deceleration and the stored velocity.
        /// </summary>
        private static void DetermineDecelerator(ScrollViewer scroller)
        {
            var velocity = (Point)scroller.GetValue(LastAutoScrollVelocityProperty);

            if ((velocity.Y != 0 && scroller.ExtentHeight > scroller.ViewportHeight) || (velocity.X != 0 && scroller.ExtentWidth > scroller.ViewportWidth))
            {
                InstallDecelerator(scroller);
            }
            else
            {
                UnInstallDecelerator(scroller);
            }
        }


        /// <summary>
        /// Negative maximum speeds become 0, which makes the scroll target 0 everywhere.
        /// </summary>
        private static object CoerceMaxAutoScrollVelocity(DependencyObject d, object baseValue)
        {
            var value = (double)baseValue;
            if (value < 0)
                value = 0;

            return value;
        }

        public static double GetMaxAutoScrollVelocity(DependencyObject element)
        {
            return (double)element.GetValue(MaxAutoScrollVelocityProperty);
        }

        public static void SetMaxAutoScrollVelocity(DependencyObject element, double value)
        {
            element.SetValue(MaxAutoScrollVelocityProperty, value);
        }

        /// <summary>
        /// Clamps the ratio to 0..0.5. At 0.5 the two zones meet in the middle (min == max), so
        /// every mouse position has a direction and there is no neutral band.
        /// </summary>
        private static object CoerceAutoScrollPaddingRatio(DependencyObject d, object baseValue)
        {
            var value = (double)baseValue;
            
            if (value < 0)
                value = 0;
            else if (value > 0.5)
                value = 0.5;

            return value;
        }

        public static double GetVertiacalAutoScrollPaddingRatio(DependencyObject element)
        {
            return (double)element.GetValue(VerticalAutoScrollPaddingRatioProperty);
        }

        public static void SetVertiacalAutoScrollPaddingRatio(DependencyObject element, double value)
        {
            element.SetValue(VerticalAutoScrollPaddingRatioProperty, value);
        }

        public static double GetHorizontalAutoScrollPaddingRatio(DependencyObject element)
        {
            return (double)element.GetValue(HorizontalAutoScrollPaddingRatioProperty);
        }

        public static void SetHorizontalAutoScrollPaddingRatio(DependencyObject element, double value)
        {
            element.SetValue(HorizontalAutoScrollPaddingRatioProperty, value);
        }

        private DispatcherTimer DispatcherTimer
        {
            get { return GetValue(DispatcherTimerProperty) as DispatcherTimer; }
            set { SetValue(DispatcherTimerProperty, value); }
        }

        public double MaxAutoScrollVelocity
        {
            get { return (double)GetValue(MaxAutoScrollVelocityProperty); }
            set { SetValue(MaxAutoScrollVelocityProperty, value); }
        }

        public double VerticalAutoScrollPaddingRatio
        {
            get { return (double)GetValue(VerticalAutoScrollPaddingRatioProperty); }
            set { SetValue(VerticalAutoScrollPaddingRatioProperty, value); }
        }

        public double HorizontalAutoScrollPaddingRatio
        {
            get { return (double)GetValue(HorizontalAutoScrollPaddingRatioProperty); }
            set { SetValue(HorizontalAutoScrollPaddingRatioProperty, value); }
        }

        public bool IsAutoScroll
        {
            get { return (bool)GetValue(IsAutoScrollProperty); }
            set { SetValue(IsAutoScrollProperty, value); }
        }

        /// <summary>
        /// Ignores the event if the timer is already running; otherwise it cancels any coast and
        /// restarts edge scrolling.
        /// </summary>
        private static void LMNT_MouseEnter(object sender, MouseEventArgs e)
        {
            var timer = (sender as DependencyObject).GetValue(AutoScrollViewer.DispatcherTimerProperty) as DispatcherTimer;
            
            if (timer.IsEnabled)
                return;

            UnInstallDecelerator(timer.Tag as ScrollViewer);
            timer.Start();
        }

        /// <summary>
        /// Returns early while the pointer is still over the scroller. Otherwise it stops edge
        /// scrolling and lets DetermineDecelerator decide whether to coast.
        /// </summary>
        private static void LMNT_MouseLeave(object sender, MouseEventArgs e)
        {
            var scroller = sender as ScrollViewer;

            if (scroller.IsMouseOver)
                return;

            var timer = (sender as DependencyObject).GetValue(AutoScrollViewer.DispatcherTimerProperty) as DispatcherTimer;
            timer.Stop();
            DetermineDecelerator(scroller);
          
        }

        /// <summary>
        /// Returns the new velocity along one axis, where maxValue is the control's length on that
        /// axis and maxscroll/currscroll are the scroll range and the current offset. It picks a
        /// direction from the edge zone the mouse is in, computes a target speed, and blends that
        /// target with previousVelocity.
        /// </summary>
        private static double CalculateDefaultVelocity(double mousepos, double minValue, double maxValue, double padding, double velocity , double previousVelocity, double minscroll, double maxscroll, double currscroll)
        {
            double length = maxValue;
            double veloicityPadding = padding * maxValue;

            double min = veloicityPadding;
            double max = length - veloicityPadding;
            double result = 0.0;
            double _dir = 0.0;
            // Worked example: ActualHeight 400 with ratio 0.2 gives min 80 and max 320. A position
            // of 150 is neutral (0), 40 gives -1, and 360 gives +1.
            if (mousepos > min && mousepos < max)
            {
                _dir = 0.0;
            }
            else if (mousepos <= min)
            {
                 _dir = -1.0;
            }
            else if (mousepos >= max)
            {
                _dir = 1.0;
            }

            // The damping band is maxscroll - 2 limited to 0..200. A range of 1000 gives 200, and
            // a range of 100 gives 98.
            double allow_damping = Math.Max(Math.Min(200.0, maxscroll-2.0), 0.0);

            // Inside the band at either end of the range, while moving toward that end, the speed
            // is divided by 1.6180339887 and scaled by sin0to90 of the remaining fraction. With a
            // band of 200 and an offset of 50 moving up, the argument is 0.25.
            if((currscroll > 0) && ( currscroll <= allow_damping) && (_dir < 0))
            { 
                result = 0.0 - ((velocity / 1.6180339887) * new sin0to90().GetValue(currscroll / allow_damping)) ;
            } 
            else if ((currscroll < maxscroll) && (currscroll > (maxscroll - allow_damping)) && (_dir > 0.0) )
            {
                result = (velocity / 1.6180339887) * new sin0to90().GetValue((maxscroll - currscroll) / allow_damping);
            }
            else if (_dir < 0)
            {
                // In the start zone the argument is mousepos/min - 1, which is between -1 and 0
                // (40 of 80 gives -0.5). In the end zone it is (mousepos - max)/min (360 with max
                // 320 and min 80 gives 0.5).
                result = velocity * new sin0to90().GetValue(((mousepos) / min) - (1.0));
            }
            else if (_dir > 0)
            {
                result = velocity * new sin0to90().GetValue(((mousepos) - max) / min);
            }

            // The result is 1/6.5 of the target plus 5.5/6.5 of the previous velocity. A target of
            // 10 from rest gives about 1.54; in the neutral band a previous velocity of 10 falls
            // to about 8.46.
            result = (result * (1.0 / 6.5))  + (previousVelocity * (5.5 / 6.5));
            return result;
        }

        /// <summary>
        /// Ends the coast once both velocities are within 0.001 of zero. Otherwise it shrinks them
        /// and scrolls only on axes that can scroll.
        /// </summary>
        private static void Deceleration_Timer_Tick(object sender, EventArgs e)
        {
            var timer = (sender as DispatcherTimer);
            var decelerationInfo = timer.Tag as DecelerationInfo;

            if (Math.Abs(decelerationInfo._hvel) <= 0.0010 && Math.Abs(decelerationInfo._vvel) <= 0.0010)
            {
                UnInstallDecelerator(decelerationInfo._scroller);
                return;
            }

            // Each tick keeps about 84.6% of the velocity, so a speed of 10 takes about 55 ticks
            // (roughly 1.7 s) to fall below 0.001. The first coast step is already reduced.
            decelerationInfo._hvel = decelerationInfo._hvel * .8461538461538461;
            decelerationInfo._vvel = decelerationInfo._vvel * .8461538461538461;

            if (decelerationInfo._hvel != 0 && decelerationInfo._scroller.ExtentWidth > decelerationInfo._scroller.ViewportWidth) 
                decelerationInfo._scroller.ScrollToHorizontalOffset(decelerationInfo._hvel + decelerationInfo._scroller.HorizontalOffset);
            if (decelerationInfo._vvel != 0 && decelerationInfo._scroller.ExtentHeight > decelerationInfo._scroller.ViewportHeight)
                decelerationInfo._scroller.ScrollToVerticalOffset(decelerationInfo._vvel + decelerationInfo._scroller.VerticalOffset);
        }

        /// <summary>
        /// Edge-scroll tick: each axis gets a velocity only when its content overflows. The
        /// velocity starts as Points.Empty and the scroller moves by it.
        /// </summary>
        private static void Timer_Tick(object sender, EventArgs e)
        {          
            var timer = (sender as DispatcherTimer);
            var scroller = timer.Tag as ScrollViewer;
            // The mouse position that MouseTools.GetPosition returns for the scroller, compared
            // against the scroller's ActualWidth and ActualHeight.
            var mousePos = MouseTools.GetPosition(scroller);
            var velocity = Points.Empty;
            var previousVelocity = (Point)scroller.GetValue(LastAutoScrollVelocityProperty);
            

            if (scroller.ExtentHeight > scroller.ViewportHeight)
            {
                velocity.Y = CalculateDefaultVelocity(mousePos.Y,
                                                 0,
                                                 scroller.ActualHeight,
                                                 GetVertiacalAutoScrollPaddingRatio(scroller),
                                                 GetMaxAutoScrollVelocity(scroller),
                                                 previousVelocity.Y,
                                                 0, 
                                                 scroller.ExtentHeight - scroller.ViewportHeight, 
                                                 scroller.VerticalOffset);
            }

            if (scroller.ExtentWidth > scroller.ViewportWidth)
            {
                velocity.X = CalculateDefaultVelocity(mousePos.X,
                                                 0,
                                                 scroller.ActualWidth,
                                                 GetHorizontalAutoScrollPaddingRatio(scroller),
                                                 GetMaxAutoScrollVelocity(scroller),
                                                 previousVelocity.X,
                                                 0, 
                                                 scroller.ExtentWidth - scroller.ViewportWidth, 
                                                 scroller.HorizontalOffset);
                
            }

            if (!Points.IsEmpty(velocity.Y))
                scroller.ScrollToVerticalOffset(velocity.Y + scroller.VerticalOffset);
            if (!Points.IsEmpty(velocity.X))
                scroller.ScrollToHorizontalOffset(velocity.X + scroller.HorizontalOffset);

            // With an empty velocity the timer keeps running and coasting is decided from the
            // stored last velocity.
            if (Points.IsEmpty(velocity))
            {
                DetermineDecelerator(scroller);
                
                return;
            }
         
            // UnInstallDecelerator resets LastAutoScrollVelocity, so the new velocity must be
            // stored after it or it would be wiped.
            UnInstallDecelerator(scroller);
            scroller.SetValue(LastAutoScrollVelocityProperty, velocity);
        }
        
        #endregion
    }
}
