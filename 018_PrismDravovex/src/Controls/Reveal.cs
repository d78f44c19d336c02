/*
 * A Decorator that shows only part of its child, sized by AnimationProgress between 0 and 1, and
 * animates that progress when IsExpanded changes. AnimationProgress is registered with
 * AffectsMeasure, so every animated frame re-runs MeasureOverride, which scales the child's
 * desired size on each axis unless that axis's reveal mode is None. ArrangeOverride can shift the
 * child so the visible slice comes from the right, the bottom or the centre. ClipToBounds defaults
 * to true here, so anything outside the reduced size is not drawn. Duration and AnimationType are
 * read when IsExpanded changes, not while an animation is running.
 */
namespace Prism.Dravovex.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Reveal mode, progress and UseDesiredSize together decide which slice of the child is
    /// visible.
    /// </summary>
    public class Reveal : Decorator
    {
        #region UseDesiredSizeProperty

        /// <summary>
        /// UseDesiredSizeProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty UseDesiredSizeProperty = DependencyProperty.Register(
          "UseDesiredSize",
          typeof(bool),
          typeof(Reveal),
          new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets a boolean value indicating if this Behavior will respect the DesiredSize of its child.
        /// </summary>
        public bool UseDesiredSize
        {
            get { return (bool)this.GetValue(UseDesiredSizeProperty); }
            set { this.SetValue(UseDesiredSizeProperty, value); }
        }

        #endregion

        #region IsExpandedProperty

        /// <summary>
        /// Only Default and Ease start an animation in SetupAnimation; any other value makes an
        /// IsExpanded change leave AnimationProgress where it is.
        /// </summary>
        public static readonly DependencyProperty AnimationTypeProperty = DependencyProperty.Register("AnimationType", typeof(AnimationTypes), 
                                                                                                      typeof(Reveal), new PropertyMetadata(AnimationTypes.Default));

        /// <summary>
        /// IsExpandedProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
          "IsExpanded",
          typeof(bool),
          typeof(Reveal),
          new UIPropertyMetadata(false, OnIsExpandedChanged));

        /// <summary>
        /// Gets or sets a boolean value indicating if the content is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)this.GetValue(IsExpandedProperty); }
            set { this.SetValue(IsExpandedProperty, value); }
        }

        public AnimationTypes AnimationType
        {
            get { return (AnimationTypes)this.GetValue(AnimationTypeProperty); }
            set { this.SetValue(AnimationTypeProperty, value); }
        }

        /// <summary>
        /// OnIsExpandedChanged handler.
        /// </summary>
        private static void OnIsExpandedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((Reveal)sender).SetupAnimation((bool)e.NewValue);
        }

        #endregion

        #region DurationProperty

        /// <summary>
        /// DurationProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(
          "Duration",
          typeof(double),
          typeof(Reveal),
          new UIPropertyMetadata(250.0));

        /// <summary>
        /// Gets or sets the duration of the transition animation in milliseconds.
        /// </summary>
        public double Duration
        {
            get { return (double)this.GetValue(DurationProperty); }
            set { this.SetValue(DurationProperty, value); }
        }

        #endregion

        #region HorizontalReveal

        /// <summary>
        /// HorizontalRevealProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalRevealProperty = DependencyProperty.Register(
          "HorizontalReveal",
          typeof(HorizontalRevealMode),
          typeof(Reveal),
          new UIPropertyMetadata(HorizontalRevealMode.None));

        /// <summary>
        /// Gets or sets the horizontal reveal mode of the animation.
        /// </summary>
        public HorizontalRevealMode HorizontalReveal
        {
            get { return (HorizontalRevealMode)this.GetValue(HorizontalRevealProperty); }
            set { this.SetValue(HorizontalRevealProperty, value); }
        }

        #endregion

        #region VerticalRevealProperty

        /// <summary>
        /// VerticalRevealProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty VerticalRevealProperty = DependencyProperty.Register(
          "VerticalReveal",
          typeof(VerticalRevealMode),
          typeof(Reveal),
          new UIPropertyMetadata(VerticalRevealMode.FromTopToBottom));

        /// <summary>
        /// Gets or sets the vertical reveal mode of the animation.
        /// </summary>
        public VerticalRevealMode VerticalReveal
        {
            get { return (VerticalRevealMode)this.GetValue(VerticalRevealProperty); }
            set { this.SetValue(VerticalRevealProperty, value); }
        }

        #endregion

        #region AnimationProgressProperty

        /// <summary>
        /// AnimationProgressProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationProgressProperty = DependencyProperty.Register(
          "AnimationProgress",
          typeof(double),
          typeof(Reveal),
          new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure, null, OnCoerceAnimationProgress));

        /// <summary>
        /// Gets or sets the progress of the reveal animation, between 0 and 1.
        /// </summary>
        public double AnimationProgress
        {
            get { return (double)this.GetValue(AnimationProgressProperty); }
            set { this.SetValue(AnimationProgressProperty, value); }
        }

        /// <summary>
        /// OnCoerceAnimationProgress handler.
        /// </summary>
        private static object OnCoerceAnimationProgress(DependencyObject d, object baseValue)
        {
            // Clamps to the range [0, 1]: 1.3 becomes 1.0 and -0.2 becomes 0.0. NaN fails both
            // comparisons and passes through unchanged.
            double res = (double)baseValue;

            if (res < 0)
            {
                return 0.0;
            }

            if (res > 1)
            {
                return 1.0;
            }

            return baseValue;
        }

        static Reveal()
        {
            // Without clipping, the child would draw past the reduced size this decorator reports.
            ClipToBoundsProperty.OverrideMetadata(typeof(Reveal), new FrameworkPropertyMetadata(true));
        }

        #endregion 

        /// <summary>
        /// Measures the child with the full constraint, so DesiredSize is its natural size, then
        /// reports only the revealed fraction. Example: desired 200x100, progress 0.25,
        /// HorizontalReveal None, VerticalReveal FromTopToBottom gives 200x25.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            UIElement child = this.Child;
            if (child != null)
            {
                child.Measure(constraint);

                double percent = AnimationProgress;

                double width = CalculateWidth(child.DesiredSize.Width, percent, HorizontalReveal);
                double height = CalculateHeight(child.DesiredSize.Height, percent, VerticalReveal);
                return new Size(width, height);
            }
            // With no child the decorator takes no space.
            return new Size();
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            UIElement child = this.Child;
            if (child != null)
            {
                double percent = AnimationProgress;
                HorizontalRevealMode horReveal = HorizontalReveal;
                VerticalRevealMode verReveal = VerticalReveal;

                double width = child.DesiredSize.Width;
                double height = child.DesiredSize.Height;

                // With UseDesiredSize the child keeps its natural size and is offset so that the
                // visible slice matches the reveal mode; otherwise it fills the whole arrange
                // rectangle and is shown from its top-left corner.
                if (UseDesiredSize)
                {
                    double left = CalculateLeft(width, percent, horReveal);
                    double top = CalculateTop(height, percent, verReveal);
                    child.Arrange(new Rect(left, top, width, height));
                }
                else
                {
                    child.Arrange(new Rect(0, 0, arrangeSize.Width, arrangeSize.Height));
                }

                // Uses RenderSize after Arrange, so the returned size follows the size the child
                // was actually given, not its desired size.
                width = child.RenderSize.Width;
                height = child.RenderSize.Height;

                double resultWidth = CalculateWidth(width, percent, horReveal);
                double resultHeight = CalculateHeight(height, percent, verReveal);

                return new Size(resultWidth, resultHeight);
            }

            return new Size();
        }

        /// <summary>
        /// Used only when UseDesiredSize is true. Example: width 200 and progress 0.25 give -150
        /// for FromRightToLeft, so the rightmost 50 units appear, and -75 for FromCenterToEdge, so
        /// the middle 50 appear. Any other mode keeps the left edge at 0.
        /// </summary>
        private static double CalculateLeft(double width, double percent, HorizontalRevealMode reveal)
        {
            if (reveal == HorizontalRevealMode.FromRightToLeft)
            {
                return (percent - 1) * width;
            }
            else if (reveal == HorizontalRevealMode.FromCenterToEdge)
            {
                return (percent - 1) * width * 0.5;
            }
            return 0.0;
        }

        /// <summary>
        /// Vertical counterpart of CalculateLeft: FromBottomToTop shows the bottom slice,
        /// FromCenterToEdge the middle slice, and other modes the top slice.
        /// </summary>
        private static double CalculateTop(double height, double percent, VerticalRevealMode reveal)
        {
            if (reveal == VerticalRevealMode.FromBottomToTop)
            {
                return (percent - 1) * height;
            }
            else if (reveal == VerticalRevealMode.FromCenterToEdge)
            {
                return (percent - 1) * height * 0.5;
            }
            return 0.0;
        }

        /// <summary>
        /// None ignores progress entirely; every other mode scales the width linearly, so progress
        /// 0 collapses that axis to zero.
        /// </summary>
        private static double CalculateWidth(double originalWidth, double percent, HorizontalRevealMode reveal)
        {
            if (reveal == HorizontalRevealMode.None)
            {
                return originalWidth;
            }
            return originalWidth * percent;
        }

        private static double CalculateHeight(double originalHeight, double percent, VerticalRevealMode reveal)
        {
            if (reveal == VerticalRevealMode.None)
            {
                return originalHeight;
            }
            return originalHeight * percent;
        }

        /// <summary>
        /// Scales the duration by the remaining distance, so a reversal mid-way does not take the
        /// full time. Example: Duration 250 and progress 0.4 give 0.6 × 250 = 150 ms to expand to
        /// 1, or 0.4 × 250 = 100 ms to collapse to 0.
        /// </summary>
        private void SetupAnimation(bool isExpanded)
        {
            double percent = AnimationProgress;
            if (isExpanded)
            {
                percent = 1 - percent;
            }

            AnimationTimeline animation = null;

            switch (AnimationType)
            {
                default:
                    return;
                case AnimationTypes.Default:
                    // The single-value constructor animates from the current value of
                    // AnimationProgress, so an interrupted animation continues from where it
                    // stopped; HoldEnd keeps 1 or 0 after it completes.
                    animation = new DoubleAnimation(isExpanded ? 1 : 0, new Duration(TimeSpan.FromMilliseconds(Duration * percent))) { FillBehavior = FillBehavior.HoldEnd };
                    break;
                case AnimationTypes.Ease:
                    // Same target and duration as Default, but QuinticEase EaseInOut starts and
                    // ends the motion slowly.
                    animation = new DoubleAnimation(isExpanded ? 1 : 0, new Duration(TimeSpan.FromMilliseconds(Duration * percent))) 
                    { 
                        FillBehavior = FillBehavior.HoldEnd,
                        EasingFunction = new QuinticEase
                        {
                            EasingMode = EasingMode.EaseInOut
                        }
                    };
                    break;
            }
            // Replaces any animation already running on AnimationProgress; the coerce callback
            // still clamps the animated values.
            BeginAnimation(AnimationProgressProperty, animation);
        }
    }
}
