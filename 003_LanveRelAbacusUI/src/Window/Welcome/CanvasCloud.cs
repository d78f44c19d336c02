/*
 * Draws a cloud image that drifts leftward across its canvas by animating Canvas.Left. Each pass
 * ends when the cloud's right edge reaches the canvas's left edge, and the next pass starts from
 * the canvas's right edge. The Storyboard and the DoubleAnimation are built lazily. Whether the
 * animation field is null decides if a start resumes from the saved RatioX or starts a fresh full
 * pass. On unload, the current left position is written back into RatioX so the cloud can continue
 * from there. The vertical position is computed once from screen height and RatioY, and Relocate
 * leaves Canvas.Left alone while a storyboard exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Dravovex;
using System.Windows.Media.Animation;


namespace LanveRel.Abacus.UI.Window.Welcome
{
    public class CanvasCloud : CanvasImage, ICAnimatable, IDisposable
    {

        /// <summary>
        /// Null means the next StartAnimation counts as a first start and begins from RatioX.
        /// Unloaded resets it to null; Completed leaves it set.
        /// </summary>
        private DoubleAnimation _animationLeg = null;
        private Storyboard _story = null;
        private bool _isInitiatedCanvasBottom;
        /// <summary>
        /// Default of 60 seconds is the duration of a full pass, from the canvas's right edge until
        /// the cloud is fully past the left edge.
        /// </summary>
        public static DependencyProperty LegTimeProperty = DependencyProperty.Register("LegTime", typeof (double), typeof (CanvasCloud), new PropertyMetadata(60.0));

        /// <summary>
        /// Only this constructor hooks Loaded and Unloaded, so clouds built with the other
        /// constructors do not start animating on their own.
        /// </summary>
        public CanvasCloud()
        {
            Unloaded += CanvasCloud_Unloaded;
            Loaded += CanvasCloud_Loaded;
        }

        public CanvasCloud(string uri, UriKind kind, double w, double h)
            : base(uri, kind, w, h)
        {

        }

        public CanvasCloud(Uri uri, double w, double h)
            : base(uri, w, h)
        {

        }

        public CanvasCloud(Image image)
            : base(image)
        {

        }

        /// <summary>
        /// The getter creates the storyboard on demand, so PauseAnimation and ContinueAnimation get
        /// an empty storyboard when none is running.
        /// </summary>
        public Storyboard Story
        {
            get
            {
                if (_story == null)
                {
                    _story = new Storyboard();
                    _story.BeginTime = TimeSpan.FromSeconds(0);
                    _story.RepeatBehavior = new RepeatBehavior(1);
                    _story.Completed += _story_Completed;
                }
                return _story;
            }
            private set { _story = value; }
        }

        public double LegTime
        {
            get { return (double)GetValue(LegTimeProperty); }
            set { SetValue(LegTimeProperty, value); }
        }


        protected DoubleAnimation AnimationLeg
        {
            get
            {
                if (_animationLeg == null)
                {
                    _animationLeg = new DoubleAnimation();
                    _animationLeg.BeginTime = TimeSpan.FromSeconds(0);
                    // To is read from ActualWidth once, when the animation is created, so the
                    // cloud's right edge stops at the canvas's left edge.
                    _animationLeg.To = -ActualWidth;
                    _animationLeg.RepeatBehavior = new RepeatBehavior(1);
                    _animationLeg.AutoReverse = false;
                }
                return _animationLeg;
            }
        }


        /// <summary>
        /// Parks the cloud far off the left side instead of leaving Left unset.
        /// </summary>
        protected override void SetNaN()
        {
            Canvas.SetLeft(this, -1000);
        }

        /// <summary>
        /// RatioY picks a point between a bottom offset of 535 and the screen height minus 160.
        /// Example: a 1080-pixel-high screen gives 1080-535-160 = 385, so RatioY 0.5 sets
        /// Canvas.Bottom to 535 + 192.5 = 727.5.
        /// </summary>
        protected void InitiatePositionY()
        {
            var screenBounds = Visuals.GetScreenBounds(this);
            var bottomMargin = 535;
            var downMargin = 160d;
            
            double bottom = screenBounds.Height - bottomMargin - downMargin;
            double subtractY = bottom * RatioY;
            Canvas.SetBottom(this, bottomMargin + subtractY);
        }

        /// <summary>
        /// The flag keeps the vertical position fixed after the first Relocate, even if screen
        /// bounds change later.
        /// </summary>
        protected void TryInitiatePositionY()
        {
            if (_isInitiatedCanvasBottom)
                return;
            InitiatePositionY();
            _isInitiatedCanvasBottom = true;
        }

        /// <summary>
        /// While a storyboard exists, the animation owns Canvas.Left, so Relocate does nothing.
        /// </summary>
        public override void Relocate()
        {
            if (_story != null)
                return;

            var canvas = Canvas;

            if (canvas == null)
            {
                SetNaN();
                return;
            }

            TryInitiatePositionY();

            Rect screen = Visuals.GetScreenBounds(canvas);
            Rect el = Visuals.GetElementDesktopBounds(canvas);
            double left = el.Width * RatioX;
            Canvas.SetLeft(this, left);
            return;
        }

        /// <summary>
        /// On a first start, the duration is scaled to the share of the full path that is left, so
        /// the speed matches a full pass. Example: canvas 1000, RatioX 0.4, cloud 200 wide gives
        /// (400+200)/(1000+200) = 0.5, so 60 s becomes 30 s.
        /// </summary>
        public void StartAnimation()
        {
            bool isFirstStart = _animationLeg == null;
            if (isFirstStart)
            {
                double totalLength = (Canvas.ActualWidth * RatioX + ActualWidth);
                double realLength = (Canvas.ActualWidth + ActualWidth);
                double rate = totalLength / realLength;
                double realTime = LegTime * rate;

                // A non-positive result falls back to the full LegTime.
                if (realTime <= 0)
                    realTime = LegTime;

                AnimationLeg.Duration = TimeSpan.FromSeconds(realTime);
                AnimationLeg.From = Canvas.ActualWidth * RatioX;
            }
            else
            {
                // Both fields are cleared so the getters build a fresh storyboard and animation
                // for a full pass from the right edge.
                _story = null;
                _animationLeg = null;
                AnimationLeg.Duration = TimeSpan.FromSeconds(LegTime);
                AnimationLeg.From = Canvas.ActualWidth;
            }

            Storyboard.SetTarget(AnimationLeg, this);
            Storyboard.SetTargetProperty(AnimationLeg, new PropertyPath(Canvas.LeftProperty));
            Story.Children.Add(AnimationLeg);
            Story.Begin();

        }

        public void RollbackFromAnimation()
        {
            RatioX = Canvas.GetLeft(this) / this.Canvas.ActualWidth;
        }

        public void PauseAnimation()
        {
            if (Story.GetIsPaused())
                return;

            Story.Pause();
        }

        public void ContinueAnimation()
        {
            if (!Story.GetIsPaused())
                return;

            // Resume continues the storyboard from the paused point.
            Story.Resume();
        }

        /// <summary>
        /// Detaches first so the discarded storyboard cannot fire again. StartAnimation then takes
        /// the repeat branch, because _animationLeg is still set, which loops the cloud.
        /// </summary>
        void _story_Completed(object sender, EventArgs e)
        {
            Story.Completed -= _story_Completed;
            _story = null;
            StartAnimation();

        }

        /// <summary>
        /// The upper 16 bits of RenderCapability.Tier hold the rendering tier. Below tier 2 no
        /// animation starts. If the tier query throws, the exception is swallowed and the animation
        /// starts anyway.
        /// </summary>
        void CanvasCloud_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                int renderTierLevel = RenderCapability.Tier >> 16;
                if (renderTierLevel < 2)
                    return;
            }
            catch
            {
            }
            StartAnimation();
        }

        /// <summary>
        /// Saves the current position as RatioX and clears the animation, so the next Loaded
        /// resumes from where the cloud stopped rather than restarting at the right edge.
        /// </summary>
        void CanvasCloud_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_story != null)
            {
                _story.Completed -= _story_Completed;
                _animationLeg = null;
                RatioX = Canvas.GetLeft(this) / Canvas.ActualWidth;
                _story.Resume();
                _story = null;
            }
        }

        /// <summary>
        /// Detaches the load handlers and the Completed handler, so a finishing storyboard no
        /// longer restarts the loop.
        /// </summary>
        public void Dispose()
        {
            Unloaded -= CanvasCloud_Unloaded;
            Loaded -= CanvasCloud_Loaded;

            if (_story != null)
            {
                try
                {
                    _story.Completed -= _story_Completed;
                }
                catch
                {
                }
            }
        }
    }
}
