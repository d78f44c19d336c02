/*
 * A control that shows a message by fading its own Opacity in and out. Setting Message to a
 * non-empty value calls Animate. Animate builds a two-part storyboard once and, on each call,
 * re-times it from ShowTime, ShowAnimationTime and HideAnimationTime. ShowTime is in seconds, with
 * -1 meaning the message stays shown, and a change callback mirrors it into the read-only
 * ShowTimeDuration. BackBrush and ForcedOpacity are plain styling properties with no logic here.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// This control will display a textual message for the specified showtime.
    /// </summary>
    public class TextualMessageControl : Control
    {
        public const string DEFAULT_MESSAGE_TEXT = "";
        public const string EMPTY_MESSAGE_TEXT = "";
        /// <summary>
        /// The times here are in seconds and are turned into durations with TimeSpan.FromSeconds.
        /// </summary>
        public const double DEFAULT_SHOW_TIME = 2;
        public const double DEFAULT_ANIMATION_SHOW_TIME = 0.15;
        public const double DEFAULT_ANIMATION_HIDE_TIME = 0.5;
        /// <summary>
        /// Built on the first Animate call and reused afterwards; only its durations and the
        /// fade-out begin time change between calls.
        /// </summary>
        private Storyboard _opacityStory = null;

        #region Constructor

        static TextualMessageControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextualMessageControl),
                new FrameworkPropertyMetadata(typeof(TextualMessageControl)));
        }

        public TextualMessageControl()
        {
        }

        #endregion

        #region Properties & reacting function

        #region Message

        /// <summary>
        /// Fires only on an actual change, so assigning the same message again does not replay the
        /// fade. Setting null or empty does not stop a running fade; it only skips starting a new
        /// one.
        /// </summary>
        private static void message_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextualMessageControl c = d as TextualMessageControl;
            var newV = (string)e.NewValue;

            // Start animate
            if (!string.IsNullOrEmpty(newV))
                c.Animate();
        }

        /// <summary>
        /// The message will be displayed
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message",
            typeof(string),
            typeof(TextualMessageControl),
            new PropertyMetadata(DEFAULT_MESSAGE_TEXT, message_Changed));

        /// <summary>
        /// The message will be displayed
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        #endregion

        #region ShowTime

        /// <summary>
        /// Keeps ShowTimeDuration in step with ShowTime. Example: 3 gives a three-second Duration
        /// and -1 gives Duration.Forever.
        /// </summary>
        private static void showTime_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextualMessageControl c = d as TextualMessageControl;
            double newV = (double)e.NewValue;

            // Reset duration
            if (newV == -1)
                c.ShowTimeDuration = Duration.Forever;
            else
                c.ShowTimeDuration = new Duration(TimeSpan.FromSeconds(newV));
        }

        /// <summary>
        /// The duration that the text will be displayed, includes animation control time
        /// </summary>
        public static readonly DependencyProperty ShowTimeProperty = DependencyProperty.Register(
            "ShowTime",
            typeof(double),
            typeof(TextualMessageControl),
            new PropertyMetadata(DEFAULT_SHOW_TIME, showTime_Changed));

        /// <summary>
        /// The duration that the text will be displayed, includes animation control time
        /// </summary>
        public double ShowTime
        {
            get { return (double)GetValue(ShowTimeProperty); }
            set { SetValue(ShowTimeProperty, value); }
        }

        #endregion

        #region ShowTimeDuration, no external changer, handle within showTime function

        /// <summary>
        /// The default matches DEFAULT_SHOW_TIME, so this property agrees with ShowTime before the
        /// first change callback runs.
        /// </summary>
        public static readonly DependencyProperty ShowTimeDurationProperty = DependencyProperty.Register(
            "ShowTimeDuration",
            typeof(Duration),
            typeof(TextualMessageControl),
            new PropertyMetadata(new Duration(TimeSpan.FromSeconds(DEFAULT_SHOW_TIME))));

        public Duration ShowTimeDuration
        {
            get { return (Duration)GetValue(ShowTimeDurationProperty); }
            private set { SetValue(ShowTimeDurationProperty, value); }
        }

        #endregion

        #region ShowAnimationTime

        /// <summary>
        /// Fade-in length in seconds; Animate drops it to 0 when it exceeds ShowTime.
        /// </summary>
        public static readonly DependencyProperty ShowAnimationTimeProperty = DependencyProperty.Register(
            "ShowAnimationTime",
            typeof(double),
            typeof(TextualMessageControl),
            new PropertyMetadata(DEFAULT_ANIMATION_SHOW_TIME));

        public double ShowAnimationTime
        {
            get { return (double)GetValue(ShowAnimationTimeProperty); }
            set { SetValue(ShowAnimationTimeProperty, value); }
        }

        #endregion

        #region HideAnimationTime

        /// <summary>
        /// Fade-out length in seconds. Animate also drops it to 0 when it is longer than ShowTime,
        /// and the fade-out is timed to end when ShowTime ends.
        /// </summary>
        public static readonly DependencyProperty HideAnimationTimeProperty = DependencyProperty.Register(
            "HideAnimationTime",
            typeof(double),
            typeof(TextualMessageControl),
            new PropertyMetadata(DEFAULT_ANIMATION_HIDE_TIME));

        public double HideAnimationTime
        {
            get { return (double)GetValue(HideAnimationTimeProperty); }
            set { SetValue(HideAnimationTimeProperty, value); }
        }

        #endregion

        #region BackBrush

        public static readonly DependencyProperty BackBrushProperty = DependencyProperty.Register(
            "BackBrush",
            typeof(Brush),
            typeof(TextualMessageControl),
            new PropertyMetadata(Brushes.Transparent));

        public Brush BackBrush
        {
            get { return (Brush)GetValue(BackBrushProperty); }
            set { SetValue(BackBrushProperty, value); }
        }

        #endregion

        #region ForcedOpacity

        public static readonly DependencyProperty ForcedOpacityProperty = DependencyProperty.Register(
            "ForcedOpacity",
            typeof(double),
            typeof(TextualMessageControl),
            new PropertyMetadata(0.4));

        public double ForcedOpacity
        {
            get { return (double)GetValue(ForcedOpacityProperty); }
            set { SetValue(ForcedOpacityProperty, value); }
        }

        #endregion

        #endregion

        #region Animation

        /// <summary>
        /// Each call restarts the storyboard on this control, so a new message that arrives during
        /// a display starts again from opacity 0.
        /// </summary>
        public void Animate()
        {
            if (_opacityStory == null)
            {
                _opacityStory = new Storyboard();

                // Opacity
                DoubleAnimation dai = new DoubleAnimation();
                // The fade-in has no BeginTime set, so it starts together with the storyboard.
                dai.From = 0;
                dai.To = 1;
                dai.RepeatBehavior = new RepeatBehavior(1);
                dai.AutoReverse = false;
                // The fade-out gets its BeginTime below, on every call.
                DoubleAnimation dai2 = new DoubleAnimation();
                dai2.From = 1;
                dai2.To = 0;
                dai2.RepeatBehavior = new RepeatBehavior(1);
                dai2.AutoReverse = false;

                _opacityStory.Children.Add(dai);
                _opacityStory.Children.Add(dai2);

                // Target
                Storyboard.SetTarget(_opacityStory.Children[0], this);
                Storyboard.SetTargetProperty(_opacityStory.Children[0], new PropertyPath(Control.OpacityProperty));
                Storyboard.SetTarget(_opacityStory.Children[1], this);
                Storyboard.SetTargetProperty(_opacityStory.Children[1], new PropertyPath(Control.OpacityProperty));
            }

            // Refresh clock
            double showA = this.ShowAnimationTime > this.ShowTime ? 0 : this.ShowAnimationTime;
            double hideA = this.HideAnimationTime > this.ShowTime ? 0 : this.HideAnimationTime;
            Duration d1 = new Duration(TimeSpan.FromSeconds(showA));
            // The fade-out animation lasts hideA seconds and ends at the end of ShowTime.
            Duration d2 = new Duration(TimeSpan.FromSeconds(hideA));
            // The fade-out starts hideA seconds before ShowTime ends. With the defaults: d1 =
            // 0.15, d2 = 0.5, start at 1.5, so it is fully visible for 1.35 s.
            var actMinusHide = TimeSpan.FromSeconds(this.ShowTime - hideA);

            _opacityStory.Children[0].Duration = d1;
            _opacityStory.Children[1].Duration = d2;
            // A ShowTime of -1 shows the message forever, so the fade-out never begins.
            _opacityStory.Children[1].BeginTime = this.ShowTime == -1 ? (TimeSpan?)null : actMinusHide;

            // Begins with this control as the containing object; the default handoff replaces any
            // clocks this storyboard already has running.
            _opacityStory.Begin(this);
        }

        #endregion
    }
}
