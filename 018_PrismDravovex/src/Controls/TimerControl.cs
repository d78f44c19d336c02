/*
 * A content control that measures elapsed time while IsRunning is true. Switching IsRunning on
 * stamps StartTime, zeroes Duration and raises TimerStarted, and switching it off raises
 * TimerStopped. A TimerService callback, registered at a one-second interval only while the
 * control is both loaded and running, refreshes Duration from the current clock. Loaded and
 * Unloaded re-check those two conditions. The start and stop commands only set IsRunning.
 */
using System;
using System.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls
{
    public class TimerControl : ContentControl
    {
        /// <summary>
        /// A shared converter that turns a TimeSpan into text with
        /// CommonFunctions.GetTimeSpanString.
        /// </summary>
        public static readonly GenericConverter<TimeSpan, string> DefaultDurationProvider = 
            new GenericConverter<TimeSpan, string>((args) => CommonFunctions.GetTimeSpanString(args.Value));

        #region Properties

        //--------------------------------------------------------------------
        // PROPERTIES 
        //--------------------------------------------------------------------

        #region Duration

        public static readonly DependencyPropertyKey DurationPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "Duration",
                typeof(TimeSpan),
                typeof(TimerControl),
                new PropertyMetadata(TimeSpan.FromSeconds(0)));

        /// <summary>
        /// Gets the time elapsed since the timer was started
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DurationPropertyKey.DependencyProperty;

        /// <summary>
        /// Written only by HandleIsRunningChanged, which resets it to zero, and by each timer tick,
        /// so it stays fixed while the callback is killed.
        /// </summary>
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            private set { SetValue(DurationPropertyKey, value); }
        }



        #endregion

        #region StartTime

        /// <summary>
        /// The default is today's date at midnight, evaluated when the property is registered; each
        /// start replaces it with DateTime.Now.
        /// </summary>
        public static readonly DependencyPropertyKey StartTimePropertyKey =
            DependencyProperty.RegisterReadOnly(
                "StartTime",
                typeof(DateTime),
                typeof(TimerControl),
                new PropertyMetadata(DateTime.Today));

        /// <summary>
        /// Gets the start time of this timer
        /// </summary>
        public static readonly DependencyProperty StartTimeProperty = StartTimePropertyKey.DependencyProperty;

        public DateTime StartTime
        {
            get { return (DateTime)GetValue(StartTimeProperty); }
            private set { SetValue(StartTimePropertyKey, value); }
        }

        #endregion

        #region IsRunning

        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register(
            "IsRunning",
            typeof(bool),
            typeof(TimerControl),
            new PropertyMetadata((object)false, HandleIsRunningChanged));

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        /// <summary>
        /// Runs only on real changes, so setting IsRunning to true while the timer is running does
        /// not restart it; switch it off and on again to reset StartTime and Duration.
        /// </summary>
        private static void HandleIsRunningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimerControl c = (TimerControl)d;

            if ((bool)e.NewValue)
            {
                // Start timer...
                c.StartTime = DateTime.Now;
                // StartTime and Duration are reset before the timer is re-evaluated, so the first
                // tick measures from this moment.
                c.Duration = TimeSpan.FromSeconds(0);
                c.ReEvaluateUnderlyingTimer();
                // Raised after the timer is set up, so handlers see the fresh StartTime and a zero
                // Duration.
                c.OnTimerStarted();
            }
            else
            {
                // Stop timer...
                c.ReEvaluateUnderlyingTimer();
                c.OnTimerStopped();
            }
        }

        #endregion

        #endregion // Properties

        #region Events

        //--------------------------------------------------------------------
        // EVENTS 
        //--------------------------------------------------------------------

        #region TimerStarted

        /// <summary>
        /// Identifies the RoutedEvent. 
        /// </summary>
        public static readonly RoutedEvent TimerStartedEvent =
            EventManager.RegisterRoutedEvent(
                "TimerStarted",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(TimerControl));

        /// <summary>
        /// Occurs when the timer is started. 
        /// </summary>
        public event RoutedEventHandler TimerStarted
        {
            add { AddHandler(TimerStartedEvent, value); }
            remove { RemoveHandler(TimerStartedEvent, value); }
        }

        protected virtual void OnTimerStarted()
        {
            RoutedEventArgs args = new RoutedEventArgs(TimerStartedEvent, this);
            RaiseEvent(args);
        }

        #endregion // TimerStarted

        #region TimerStopped

        /// <summary>
        /// Identifies the RoutedEvent. 
        /// </summary>
        public static readonly RoutedEvent TimerStoppedEvent =
            EventManager.RegisterRoutedEvent(
                "TimerStopped",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(TimerControl));

        /// <summary>
        /// Occurs when the timer is stopped. 
        /// </summary>
        public event RoutedEventHandler TimerStopped
        {
            add { AddHandler(TimerStoppedEvent, value); }
            remove { RemoveHandler(TimerStoppedEvent, value); }
        }

        protected virtual void OnTimerStopped()
        {
            RoutedEventArgs args = new RoutedEventArgs(TimerStoppedEvent, this);
            RaiseEvent(args);
        }

        #endregion // TimerStopped

        #endregion // Events

        #region Constructor

        static TimerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimerControl),
                new FrameworkPropertyMetadata(typeof(TimerControl)));
        }

        /// <summary>
        /// A new control is not loaded yet, so setting IsRunning before Loaded defers the callback
        /// until HandleLoaded re-evaluates.
        /// </summary>
        public TimerControl()
        {
            Loaded += HandleLoaded;
            Unloaded += HandleUnloaded;

        }
        #endregion // Constructor

        #region Commands

        private GenericCommand _startTimerCommand = null;
        /// <summary>
        /// Created on first access and then cached. The command parameter is ignored and the
        /// command returns null.
        /// </summary>
        public GenericCommand StartTimerCommand
        {
            get { 
                if (_startTimerCommand == null)
                    _startTimerCommand = new GenericCommand((o) => { IsRunning = true; return null; });

                return _startTimerCommand; 
            }
        }

        private GenericCommand _stopTimerCommand = null;
        /// <summary>
        /// Follows the same pattern as StartTimerCommand, setting IsRunning to false.
        /// </summary>
        public GenericCommand StopTimerCommand
        {
            get
            {
                if (_stopTimerCommand == null)
                    _stopTimerCommand = new GenericCommand((o) => { IsRunning = false; return null; });

                return _stopTimerCommand;
            }
        }

        #endregion 

        #region Timer (PRIVATE)

        /// <summary>
        /// Called on every IsRunning change and on Loaded and Unloaded, so the tick callback is
        /// registered only while both conditions hold and is killed otherwise.
        /// </summary>
        private void ReEvaluateUnderlyingTimer()
        {
            if (this.IsLoaded && this.IsRunning)
            {
                TimerService.Run(TimeSpan.FromSeconds(1), HandleUnderlyingTimerTick, this);
            }
            else
            {
                TimerService.Kill(this);
            }
        }

        /// <summary>
        /// Unloading kills the callback but leaves IsRunning and StartTime as they are, so after
        /// the control is loaded again Duration includes the time it spent unloaded.
        /// </summary>
        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            ReEvaluateUnderlyingTimer();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            ReEvaluateUnderlyingTimer();
        }

        /// <summary>
        /// Returns false without updating once IsRunning is off. Otherwise it sets Duration from
        /// StartTime: a timer started at 10:00:00 and ticked at 10:00:03.2 shows 3.2 s. Between
        /// ticks, Duration holds the value from the last tick.
        /// </summary>
        private bool HandleUnderlyingTimerTick(object args)
        {
            if (!this.IsRunning)
            {
                return false;
            }   // implied else

            // Calculate our duration based on when the timer has started
            // baseline against the current time...
            this.Duration = DateTime.Now.Subtract(this.StartTime);

            return true;
        }


        #endregion // Timer
    }
}
