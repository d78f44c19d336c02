/*
 * Hosts the setup window. It takes the root view model as its data context, closes the engine's
 * splash screen once it has loaded, and shuts down its dispatcher once it has closed. Each cloud
 * image on the canvas runs its own endless 120-second storyboard, started at an offset so the
 * clouds spread evenly over that cycle. A notice image is placed horizontally according to the
 * installation state whenever its width changes. Closing the window is refused while the
 * installation is applying, uninstalling or checking.
 */
namespace Prism.Setup.UX.View
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Win32;

    /// <summary>
    /// Main window of the setup user interface
    /// </summary>
    public partial class RootView : Window
    {
        /// <summary>
        /// Limit. It is also the height of down clouds
        /// </summary>
        public const double LEG = 120d;

        /// <summary>
        /// Backing field for the property
        /// <see cref="CloudsInitated"/>
        /// </summary>
        private int _cloudsInitiated;

        /// <summary>
        /// Constructor with the view model to use for the window
        /// </summary>
        /// <param name="viewModel">View model for the window</param>
        public RootView(ViewModel.RootViewModel viewModel)
        {
            this.DataContext = viewModel;

            // The splash screen stays up until the window has finished loading, so it is replaced
            // by this window rather than left behind.
            this.Loaded += (sender, e) => WixUx.Model.Engine.CloseSplashScreen();
            // Ending the dispatcher loop when the window closes lets the UI thread that runs it
            // finish.
            Closed += (sender, e) => this.Dispatcher.InvokeShutdown();

            InitializeComponent();
        }

        /// <summary>
        /// Cloud initiated count
        /// </summary>
        public int CloudsInitated
        {
            get { return _cloudsInitiated; }

            private set { _cloudsInitiated = value; }
        }

        /// <summary>
        /// Gets count of the clouds
        /// </summary>
        public int CountClouds
        {
            get
            {
                // Before the template has created the canvas, there are no clouds to count.
                if (_canvas == null || _canvas.Children == null)
                {
                    return 0; 
                }

                // Every Image child of the canvas is counted except one, so with five images this
                // returns 4. Cloud_Loaded divides by this value to spread the start times.
                return _canvas.Children.OfType<Image>().Count() - 1;
            }
        }

        /// <summary>
        /// Runs the UI
        /// </summary>
        public void Run()
        {
            Show();
        }

        /// <summary>
        /// Finishes the UI
        /// </summary>
        public void End()
        {
            // Going through the dispatcher lets End be called from a thread other than the
            // window's. The close still passes through OnClosing, so it is cancelled if the
            // installation is busy.
            Dispatcher.Invoke(new Action(() => Close()));
        }

        /// <summary>
        /// Event for clicking of the border with left button. It drags the window owner by mouse
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event parameters</param>
        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Control to move the Uninstall notice when the window change it's size
        /// </summary>
        /// <param name="sender">Modified image</param>
        /// <param name="e">Event parameters</param>
        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var source = sender as Image;

            // SizeChanged can fire before the image is loaded, when the canvas sizes used below
            // are not yet meaningful.
            if (source == null || !source.IsLoaded)
            {
                return;
            }

            // Only a real width change moves the image. A height-only change, or a collapse to
            // zero width, leaves it where it is.
            if (e.WidthChanged == true && e.NewSize.Width > 0)
            {
                if (this.DataContext is ViewModel.RootViewModel &&
                   (this.DataContext as ViewModel.RootViewModel).InstallationViewModel != null)
                {
                    var state = (this.DataContext as ViewModel.RootViewModel).InstallationViewModel.State;

                    if (state == ViewModel.InstallationState.Checking)
                    {
                        // While checking, the image's right edge is kept 30 pixels from the
                        // canvas's right edge. For example, a 600-wide canvas and a 200-wide image
                        // give a left of 600 - 30 - 200 = 370.
                        Canvas.SetLeft(source, (this._canvas.ActualWidth - 30) - source.ActualWidth);
                        return;
                    }

                    if (state == ViewModel.InstallationState.Uninstall)
                    {
                        // In the Uninstall state the right margin is 52 pixels, so the same sizes
                        // give a left of 348.
                        Canvas.SetLeft(source, (this._canvas.ActualWidth - 52) - source.ActualWidth);
                        return;
                    }
                }

                // With no view model, no installation view model, or any other state, the image is
                // centred: (600 - 200) * .5 = 200.
                Canvas.SetLeft(source, (this._canvas.ActualWidth - source.ActualWidth) * .5);
            }
        }

        /// <summary>
        /// Control to start every cloud in different times to elmiminate overlap
        /// </summary>
        /// <param name="sender">Loaded cloud</param>
        /// <param name="e">Event parameters</param>
        private void Cloud_Loaded(object sender, RoutedEventArgs e)
        {
            var cloud = sender as Image;

            if (cloud == null)
            {
                return;
            }

            // Each loaded cloud takes the next index, and this index sets its start delay of LEG *
            // (index - 1) / CountClouds seconds. With four clouds, the delays are 0, 30, 60 and 90
            // seconds, so the staggered starts cover exactly one 120-second cycle.
            CloudsInitated += 1;

            // Sizes are read once, at load time. Later resizes of the cloud or the canvas do not
            // change the positions the animations use.
            var cWidth = cloud.ActualWidth;
            var cHeight = cloud.ActualHeight;
            var wWidth = this._canvas.ActualWidth;
            var wHeight = this._canvas.ActualHeight;

            //// Scale and buoyancy

            var initialScale = 0.6;
            // Each cloud grows from 0.6 to full size while it drifts in, and shrinks back while it
            // drifts out.
            var finalScale = 1d;

            // This transform must be the cloud's RenderTransform before Begin, because the scale
            // animations address it through the "RenderTransform.ScaleX" and
            // "RenderTransform.ScaleY" paths.
            var st = new System.Windows.Media.ScaleTransform(initialScale, initialScale, 1d, 1d);

            // The scale is centred on the middle of the image, so growing and shrinking do not
            // shift its visible centre.
            cloud.RenderTransformOrigin = new System.Windows.Point(.5, .5);
            cloud.RenderTransform = st;

            //// Story length

            var beginFrom = LEG * (CloudsInitated - 1) / CountClouds;

            // For the first 60 seconds, Left moves from the canvas's right edge to the point where
            // the cloud is horizontally centred. The ease-in makes it start slowly and speed up.
            var outDown = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = wWidth,
                To = (wWidth - cWidth) * .5,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(60),
                EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseIn }
            };

            // Over the same 60 seconds, Top goes from half the cloud's height above the canvas
            // down to 12% of the canvas height.
            var outTop = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = -cHeight * .5,
                To = wHeight * 0.12,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(60),
                EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut }
            };

            // The cloud fades in during the first 5 seconds of each cycle.
            var opIn = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = 0,
                To = 1,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(5)
            };

            // The scale grows over exactly the same span as the horizontal move in.
            var die = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = initialScale,
                To = finalScale,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = outDown.Duration,
                EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseIn }
            };

            // An animation drives only one property, so a copy is needed to animate ScaleY
            // alongside ScaleX.
            var die1 = die.Clone();

            // From second 60 to second 120, the cloud leaves the centre and moves left until it is
            // fully off the canvas, at minus its own width.
            var inDown = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(60),
                From = outDown.To,
                To = -cWidth,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(60),
                EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut }
            };

            // Top returns to its starting point during the second half, which closes the loop for
            // the next repeat.
            var inTop = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(60),
                From = outTop.To,
                To = outTop.From,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(60),
                EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseIn }
            };

            // The fade-out starts at 115 seconds, so the cloud is invisible when the storyboard
            // ends at 120 seconds and jumps back to the right edge.
            var opOut = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(115),
                From = 1,
                To = 0,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(5)
            };

            // The shrink shares inTop's start time and duration, mirroring die on the way out.
            var born = new System.Windows.Media.Animation.DoubleAnimation
            {
                BeginTime = inTop.BeginTime,
                From = finalScale,
                To = initialScale,
                RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1),
                AutoReverse = false,
                Duration = inTop.Duration,
                EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut }
            };

            var born1 = born.Clone();

            //// Binding and target

            System.Windows.Media.Animation.Storyboard.SetTarget(outDown, cloud);
            // All ten animations target the same cloud. The paths below decide which property each
            // one drives.
            System.Windows.Media.Animation.Storyboard.SetTarget(inDown, cloud);

            System.Windows.Media.Animation.Storyboard.SetTarget(outTop, cloud);
            System.Windows.Media.Animation.Storyboard.SetTarget(inTop, cloud);

            System.Windows.Media.Animation.Storyboard.SetTarget(opIn, cloud);
            System.Windows.Media.Animation.Storyboard.SetTarget(opOut, cloud);

            System.Windows.Media.Animation.Storyboard.SetTarget(die, cloud);
            System.Windows.Media.Animation.Storyboard.SetTarget(born, cloud);

            System.Windows.Media.Animation.Storyboard.SetTarget(die1, cloud);
            System.Windows.Media.Animation.Storyboard.SetTarget(born1, cloud);

            // Left and Top are attached properties of Canvas, so the cloud must sit directly in
            // the canvas for these animations to move it.
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(outDown, new PropertyPath(Canvas.LeftProperty));
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(inDown, new PropertyPath(Canvas.LeftProperty));

            System.Windows.Media.Animation.Storyboard.SetTargetProperty(outTop, new PropertyPath(Canvas.TopProperty));
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(inTop, new PropertyPath(Canvas.TopProperty));

            System.Windows.Media.Animation.Storyboard.SetTargetProperty(opIn, new PropertyPath(Image.OpacityProperty));
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(opOut, new PropertyPath(Image.OpacityProperty));

            // Each scale pair splits the work by axis: die and born drive ScaleX, while the copies
            // die1 and born1 drive ScaleY.
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(die, new PropertyPath("RenderTransform.ScaleX"));
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(born, new PropertyPath("RenderTransform.ScaleX"));

            System.Windows.Media.Animation.Storyboard.SetTargetProperty(die1, new PropertyPath("RenderTransform.ScaleY"));
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(born1, new PropertyPath("RenderTransform.ScaleY"));

            //// Group of animations

            var cloudAnimation = new System.Windows.Media.Animation.Storyboard()
            {
                BeginTime = TimeSpan.FromSeconds(beginFrom),
                RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever
            };

            // The latest child ends at 120 seconds, so each repeat of the storyboard is one full
            // in-and-out cycle. Only the first cycle is delayed by the stagger.
            cloudAnimation.Children.Add(outDown);
            cloudAnimation.Children.Add(inDown);

            cloudAnimation.Children.Add(outTop);
            cloudAnimation.Children.Add(inTop);

            cloudAnimation.Children.Add(opIn);
            cloudAnimation.Children.Add(opOut);

            cloudAnimation.Children.Add(die);
            cloudAnimation.Children.Add(die1);

            cloudAnimation.Children.Add(born);
            cloudAnimation.Children.Add(born1);

            cloudAnimation.Begin();
        }

        /// <summary>
        /// Cancelling here covers every close request, including the one sent by End.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = this.DataContext as ViewModel.RootViewModel;

            if (viewModel != null && viewModel.InstallationViewModel != null)
            {
                var state = viewModel.InstallationViewModel.State;

                // Closing is refused while work is running or being checked. In any other state,
                // or with no installation view model, the close is allowed.
                e.Cancel = state == ViewModel.InstallationState.Applying ||
                    state == ViewModel.InstallationState.Uninstalling ||
                    state == ViewModel.InstallationState.Checking;
            }

            base.OnClosing(e);
        }
    }
}
