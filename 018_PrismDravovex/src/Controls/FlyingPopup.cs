/*
 * Hosts one flying-content behavior at a time in an absolutely placed, transparent popup that a
 * FlyingContentHostBehavior owns and places in its element's children. Show registers the content
 * and sets IsOpen, and the IsOpen change runs ShowCore. ShowCore measures the content, computes
 * screen bounds from the alignment, margin and visible bounds, raises BeforeShow, and then either
 * appears at once or animates in. Calling Show while already open cross-fades to the new content
 * with AnimateSwitch, and Hide either tears down at once through HideCore or animates out first.
 * Popups nested inside each other are tracked as parent and children, so a parent closes its
 * children before it shows new content or hides.
 */
namespace Prism.Dravovex.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Dravovex.Animations;
    using Prism.Dravovex.Functions;
    using FlyingPopupContentHolder = FlyingPopupContent;

    /// <summary>
    /// This class is used internally as part of the flying content framework.
    /// </summary>
    public class FlyingPopup : Popup
    {
        #region Constants and Fields

        #region Constants

        /// <summary>
        /// The source image name of the image that is used for animated switching.
        /// </summary>
        private const string switchSourceImageName = "sourceImage";

        #endregion

        #region Fields

        /// <summary>
        /// Bubbling routed event raised on the shown content's element just before the popup
        /// appears; any handler can cancel the show by setting Cancel on the arguments.
        /// </summary>
        public static readonly RoutedEvent BeforeShowEvent = EventManager.RegisterRoutedEvent(
            "BeforeShow", RoutingStrategy.Bubble, typeof(FlyingPopupBeforeShowHandler), typeof(FlyingPopup));

        /// <summary>
        /// True while a show, hide or switch storyboard runs; HandleLayoutUpdated and
        /// HandleChildSizeChanged read it so they do not overwrite bounds that a storyboard is
        /// animating.
        /// </summary>
        private bool _isAnimating;

        /// <summary>
        /// Nearest FlyingPopup above the host element, found once in the constructor; this popup
        /// adds itself to that popup's children while open and removes itself on close.
        /// </summary>
        private FlyingPopup _parentPopup;

        /// <summary>
        /// Popups currently open inside this one; created on first AddChildPopup, so null means
        /// none were ever added.
        /// </summary>
        private List<FlyingPopup> _childPopups;

        /// <summary>
        /// The popup's single Child; its Root holds the shown content and, during hide or switch, a
        /// snapshot image of the previous content.
        /// </summary>
        private FlyingPopupContentHolder _contentHost;

        /// <summary>
        /// Behavior whose content is shown now; set by RegisterChild and cleared by
        /// UnregisterChild.
        /// </summary>
        private FlyingContentBehavior _child;

        /// <summary>
        /// Owner of this popup; HideCore sets it to null, after which Show only resets IsOpen and
        /// returns.
        /// </summary>
        private FlyingContentHostBehavior _host;

        #endregion

        #endregion //Constants and Fields

        #region Events

        /// <summary>
        /// CLR wrapper so handlers can be attached to BeforeShowEvent with ordinary event syntax.
        /// </summary>
        public event RoutedEventHandler BeforeShow
        {
            add { this.AddHandler(BeforeShowEvent, value); }
            remove { this.RemoveHandler(BeforeShowEvent, value); }
        }

        #endregion //Events

        #region Methods

        #region Protected Members

        /// <summary>
        /// bounds : a rectangle that defines the position and size of the flying popup.
        /// </summary>
        protected virtual bool OnBeforeShow(ref Rect bounds ) 
        {
            // Handlers run in this order: routed handlers on the content's element and its
            // ancestors, then the host's delegate, then the child's delegate; all of them share
            // one args object, so a later handler sees an earlier Cancel.
            FlyingPopupBeforeShowEventArgs args = new FlyingPopupBeforeShowEventArgs(this, _host, _child, bounds, BeforeShowEvent);
            _child.AffectedElement.RaiseEvent(args);
            if (_host.BeforeShowHandler != null)
            {
                _host.BeforeShowHandler(args);
            }
            if (_child.BeforeShowHandler != null)
            {
                _child.BeforeShowHandler(args);
            }
            // Returns true when no handler cancelled, letting the caller go on to show or animate.
            return !args.Cancel;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Taken by each animation method and its Completed handler so the _isAnimating flag and
        /// the content swap in Root are changed together.
        /// </summary>
        private readonly object _animationLock = new object();

        public FlyingPopup(FlyingContentHostBehavior host)
        {
            // A null host throws here, since every later step reads Host.
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _host = host;
            // Looked up before the popup is opened, so nesting follows where the host element sits
            // in the tree at construction time.
            _parentPopup = host.AffectedElement.FindAncestorPopup<FlyingPopup>();
            _contentHost = new FlyingPopupContent();

            // Catches Click events bubbling from any button inside the content, so
            // HandleButtonClicked can decide whether to close.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HandleButtonClicked));
            Child = _contentHost;
            // Transparency is required for the opacity animations and transparent edges of the
            // content to render in a popup window.
            AllowsTransparency = true;
            // With absolute placement, HorizontalOffset and VerticalOffset are screen coordinates,
            // which matches the screen-space bounds from GetDesiredPopupBounds.
            Placement = PlacementMode.Absolute;
            // Built-in popup animation is off because show, hide and switch use their own
            // storyboards.
            PopupAnimation = PopupAnimation.None;
            // LayoutUpdated is attached only while loaded, so repositioning stops once the popup
            // leaves the tree.
            Loaded += new RoutedEventHandler(HandleLoaded);
            Unloaded += new RoutedEventHandler(HandleUnloaded);
        }

        public FlyingPopupContentHolder ContentContainer
        {
            get { return _contentHost; }
        }

        public FlyingContentHostBehavior Host
        {
            get { return _host; }
            private set { _host = value; }
        }

        /// <summary>
        /// If this is the host's current popup, hiding goes through the host so its state stays
        /// consistent and its own hide path is used; otherwise the popup closes at once without
        /// animation.
        /// </summary>
        private void RequestHide()
        {
            if (Host != null && Host.Popup == this)
            {
                Host.Hide();
                return;
            }
            Hide(false);
        }

        /// <summary>
        /// Applies a screen rectangle: the top-left becomes the absolute offsets and the size
        /// becomes Width and Height.
        /// </summary>
        private void SetPopupBounds(Rect bounds)
        {
            this.HorizontalOffset = bounds.X;
            this.VerticalOffset = bounds.Y;
            this.Width = bounds.Width;
            this.Height = bounds.Height;
        }

        /// <summary>
        /// Returns false, with bounds left at Rects.Empty, when the content's element is missing,
        /// not loaded, or not connected to a presentation source, because a screen position cannot
        /// be computed then; callers respond by requesting a hide.
        /// </summary>
        private bool GetDesiredPopupBounds(FlyingContentBehavior child, out Rect bounds)
        {
            bounds = Rects.Empty;
            if (child.AffectedElement == null || !child.AffectedElement.IsLoaded || PresentationSource.FromDependencyObject(child.AffectedElement) == null)
            {
                return false;
            }

            // First measure and arrange the content to ensure that we can get its actual DesiredSize.
            child.Content.Measure(Sizes.Large);
            // Arranging at the desired size puts the content into a measured and arranged state
            // before its DesiredSize is read below.
            child.Content.Arrange(new Rect(Points.Empty, child.Content.DesiredSize));

            // When we determine the desired size, we also add the margin of the content holder to the actual required size...
            // This is actually a hack. And it will not work for all situations.
#warning Hack: Margin of content is added for required size, but actually we do not know the location (left/right/top/bottom).
            Size popupSize = new Size(
                child.Content.DesiredSize.Width + _contentHost.Padding.Left + _contentHost.Padding.Right,
                child.Content.DesiredSize.Height + _contentHost.Padding.Top + _contentHost.Padding.Bottom);

            // The popup should be positioned relative to the associated element (the associated element may itself be a popup).
            Point popupPosition = Visuals.PointToScreenDpiAwareCore(child.AffectedElement, Points.Empty);

            //Compute computation offset, based on the flying content's horizontal alignment and margin.
            switch (child.HorizontalAlignment)
            {
                // Centers the popup on the element, shifted by half the margin difference; for an
                // element 200 wide, a popup 120 wide, Margin.Left 10 and Margin.Right 0, X moves
                // by (200 - 120 + 10 - 0) / 2 = 45.
                case HorizontalAlignmentEx.Center:
                    popupPosition.X += (child.AffectedElement.ActualWidth - popupSize.Width + child.Margin.Left - child.Margin.Right) / 2;
                    break;
                case HorizontalAlignmentEx.Left:
                    popupPosition.X += child.Margin.Left;
                    break;
                // Places the popup fully left of the element: its right edge ends Margin.Right
                // before the element's left edge.
                case HorizontalAlignmentEx.LeftRight:
                    popupPosition.X -= popupSize.Width + child.Margin.Right;
                    break;
                case HorizontalAlignmentEx.Right:
                    popupPosition.X += child.AffectedElement.ActualWidth - popupSize.Width - child.Margin.Right;
                    break;
                // Places the popup fully right of the element, starting Margin.Left past the
                // element's right edge.
                case HorizontalAlignmentEx.RightLeft:
                    popupPosition.X += child.AffectedElement.ActualWidth + child.Margin.Left;
                    break;
                // The popup takes the element's width minus both margins, then is centered; for
                // width 200 and margins 10 and 10, the width becomes 180 and X moves by 10.
                case HorizontalAlignmentEx.Stretch:
                    popupSize.Width = child.AffectedElement.ActualWidth - (child.Margin.Left + child.Margin.Right);
                    popupPosition.X += (child.AffectedElement.ActualWidth - popupSize.Width) / 2;
                    break;
            }

            //Compute computation offset, based on the flying content's vertical alignment and margin.
            switch (child.VerticalAlignment)
            {
                // Same rules as the horizontal switch, on the vertical axis: Top and Bottom align
                // inside the element, TopBottom puts the popup above it, BottomTop below it, and
                // Stretch sizes the height from the element.
                case VerticalAlignmentEx.Center:
                    popupPosition.Y += (child.AffectedElement.ActualHeight - popupSize.Height + child.Margin.Top - child.Margin.Bottom) / 2;
                    break;
                case VerticalAlignmentEx.Top:
                    popupPosition.Y += child.Margin.Top;
                    break;
                case VerticalAlignmentEx.TopBottom:
                    popupPosition.Y -= popupSize.Height + child.Margin.Bottom;
                    break;
                case VerticalAlignmentEx.Bottom:
                    popupPosition.Y += child.AffectedElement.ActualHeight - popupSize.Height - child.Margin.Bottom;
                    break;
                case VerticalAlignmentEx.BottomTop:
                    popupPosition.Y += child.AffectedElement.ActualHeight + child.Margin.Top;
                    break;
                case VerticalAlignmentEx.Stretch:
                    popupSize.Height = child.AffectedElement.ActualHeight - (child.Margin.Top + child.Margin.Bottom);
                    popupPosition.Y += (child.AffectedElement.ActualHeight - popupSize.Height) / 2;
                    break;
            }

            // The clamping area is the screen bounds of the currently registered child's element,
            // or the host element if no child is registered.
            Rect visibleBounds = Rect.Empty;
            if (_child != null)
            {
                visibleBounds = _child.AffectedElement.GetScreenBounds();
            }
            else if (_host != null)
            {
                visibleBounds = _host.AffectedElement.GetScreenBounds();
            }

            // Pulls the popup back inside the visible bounds; with Right at 1000, X 950 and width
            // 120, X becomes 880. The right edge is checked first, so a popup wider than the area
            // keeps its right edge inside and its left edge may pass Left.
            if (popupPosition.X + popupSize.Width > visibleBounds.Right)
            {
                popupPosition.X = visibleBounds.Right - popupSize.Width;
            }
            else if (popupPosition.X < visibleBounds.Left)
            {
                popupPosition.X = visibleBounds.Left;
            }

            // The same clamping for the vertical axis, with the bottom edge taking precedence over
            // the top.
            if (popupPosition.Y + popupSize.Height > visibleBounds.Bottom)
            {
                popupPosition.Y = visibleBounds.Bottom - popupSize.Height;
            }
            else if (popupPosition.Y < visibleBounds.Top)
            {
                popupPosition.Y = visibleBounds.Top;
            }

            bounds = new Rect(popupPosition, popupSize);
            return true;
        }

        /// <summary>
        /// isOpen = true, the flying popup will add itself to the visual tree of the host element.
        /// isOpen = false, the flying popup will remove itself from the visual tree of the host element.
        /// </summary>
        private void HandleIsOpenChanged(bool isOpen)
        {
            // Called from OnPropertyChanged whenever IsOpen changes, so Show (which sets true) and
            // HideCore (which sets false) both arrive here.
            if (isOpen)
            {
                //Add popup to the visual tree and handles deactivated event.
                if (ShowCore())
                {
                    // The deactivation handler and the parent registration are added only when
                    // ShowCore succeeds; when it fails it has already requested a hide.
                    Application.Current.Deactivated += HandleApplicationDeactivated;
                    if (_parentPopup != null)
                    {
                        _parentPopup.AddChildPopup(this);
                    }
                }
            }
            else
            {
                // Removing a handler that was never added has no effect, so this runs safely even
                // when the show was refused.
                Application.Current.Deactivated -= HandleApplicationDeactivated;
                if (_parentPopup != null)
                {
                    _parentPopup.RemoveChildPopup(this);
                }
            }
        }

        /// <summary>
        /// Reverses RegisterChild: it clears the child's visibility and mouse-over flags, detaches
        /// the unload handler, empties the content host's FlyingContent, and always sets _child to
        /// null, even for a null argument.
        /// </summary>
        private void UnregisterChild(FlyingContentBehavior child)
        {
            if (child != null)
            {
                child.IsVisible = false;
                child.IsMouseOverContent = false;
                if (child.AffectedElement != null)
                {
                    child.AffectedElement.Unloaded -= HandleChildHostUnloaded;
                }
            }
            if (_contentHost != null)
            {
                _contentHost.FlyingContent = null;
            }
            _child = null;
        }

        /// <summary>
        /// The Unloaded subscription closes this popup whenever the child's element leaves the
        /// visual tree.
        /// </summary>
        private void RegisterChild(FlyingContentBehavior child)
        {
            child.IsVisible = true;
            _child = child;

            if (_contentHost != null)
            {
                _contentHost.FlyingContent = child;
            }

            if (child.AffectedElement != null)
            {
                child.AffectedElement.Unloaded += HandleChildHostUnloaded;
            }
        }

        /// <summary>
        /// Tears down in this order: release the child, clear placement and data context, empty
        /// Root so the content can be put into another parent, close the popup, then detach from
        /// the host.
        /// </summary>
        private void HideCore()
        {
            if (_child != null)
            {
                UnregisterChild(_child);
            }
            this.PlacementTarget = null;
            this.DataContext = null;
            if (_contentHost.Root != null)
            {
                _contentHost.Root.Children.Clear();
            }

            // Setting IsOpen to false runs HandleIsOpenChanged, which unsubscribes from
            // application deactivation and leaves the parent's child list.
            this.IsOpen = false;

            if (Host != null)
            {
                Host.ReleasePopup(this);
                Host.AffectedElement.Children.Remove(this);
                // Clearing Host makes this instance single-use: a later Show just resets IsOpen
                // and returns.
                Host = null;
            }
        }

        /// <summary>
        /// Runs when IsOpen becomes true; it expects _child to be registered by Show and returns
        /// false, after requesting a hide, when bounds cannot be computed or a BeforeShow handler
        /// cancels.
        /// </summary>
        private bool ShowCore()
        {
            _contentHost.Root.Children.Add(_child.Content);
            // Asks the command system to recheck CanExecute now that new content is in the tree.
            CommandManager.InvalidateRequerySuggested();

            Rect bounds;
            if (!GetDesiredPopupBounds(_child, out bounds))
            {
                RequestHide();
                return false;
            }

            // Bounds are applied before BeforeShow is raised, so handlers see the popup already
            // sized and placed.
            HorizontalOffset = bounds.X;
            VerticalOffset = bounds.Y;
            Width = bounds.Width;
            Height = bounds.Height;

            if (!OnBeforeShow(ref bounds))
            {
				RequestHide();
                return false;
            }

            // A zero show duration on the host skips the storyboard and makes the content visible
            // at once.
            if (Host.ShowAnimationDuration.TotalMilliseconds == 0.0)
            {
                ShowCore(_child, bounds);
            }
            else
            {
                AnimateShow(_child, bounds);
            }
            return true;
        }

        /// <summary>
        /// Makes the content host fully opaque; Show set it to 0 before opening.
        /// </summary>
        private void ShowCore(FlyingContentBehavior child, Rect targetBounds)
        {
            _contentHost.Opacity = 1.0;
        }

        /// <summary>
        /// Builds an opacity animation from from to to on target, eased by func.
        /// </summary>
        private fAnimation CreateFadeAnimation(TimeSpan duration,
            DependencyObject target, double from, double to, IFunc func)
        {
            fAnimation animation = new fAnimation();
            animation.Function = func;
            animation.Duration = new Duration(duration);
            animation.SetValue(Storyboard.TargetProperty, target);
            animation.SetValue(Storyboard.TargetPropertyProperty, new PropertyPath(OpacityProperty));
            animation.From = from;
            animation.To = to;
            return animation;
        }

        /// <summary>
        /// Builds an offset or size animation that starts 25 ms after the storyboard begins, eased
        /// by sqrt_sin0to90.
        /// </summary>
        private fAnimation CreateSlideAnimation(TimeSpan duration,
            DependencyObject target, DependencyProperty property, double from, double to)
        {
            fAnimation animation = new fAnimation();
            animation.Function = new sqrt_sin0to90();
            animation.BeginTime = TimeSpan.FromMilliseconds(25);
            animation.Duration = new Duration(duration);
            animation.SetValue(Storyboard.TargetProperty, target);
            animation.SetValue(Storyboard.TargetPropertyProperty, new PropertyPath(property));
            animation.From = from;
            animation.To = to;
            return animation;
        }

        /// <summary>
        /// Same as CreateSlideAnimation but without the start delay; used for Width and Height
        /// during a switch.
        /// </summary>
        private fAnimation CreateScaleAnimation(TimeSpan duration,
            DependencyObject target, DependencyProperty property, double from, double to)
        {
            fAnimation animation = new fAnimation();
            animation.Function = new sqrt_sin0to90();
            animation.Duration = new Duration(duration);
            animation.SetValue(Storyboard.TargetProperty, target);
            animation.SetValue(Storyboard.TargetPropertyProperty, new PropertyPath(property));
            animation.From = from;
            animation.To = to;
            return animation;
        }

        private void AnimateShow(FlyingContentBehavior child, Rect targetBounds)
        {
            // With no fade and no direction there is nothing to animate, so the content appears
            // immediately.
            if (child == null ||
                (!child.IsFadingOnShow
                && child.ShowDirection == Direction.None))
            {
                ShowCore(child, targetBounds);
                return;
            }

            _child.Content.Opacity = 1.0;

            lock (_animationLock)
            {
                _isAnimating = true;

                fAnimation fadeAnimation = null;
                fAnimation horizontalSlideAnimation = null;
                fAnimation verticalSlideAnimation = null;

                if (child.IsFadingOnShow)
                {
                    fadeAnimation = CreateFadeAnimation(
                        Host.ShowAnimationDuration, _contentHost, 0, 1, new sin270to360());
                }

                // Start distance in pixels for the slide; with TopToBottom and a target Y of 300
                // the popup moves from 276 to 300.
                int offset = 24;
                switch (child.ShowDirection)
                {
                    case Direction.TopToBottom:
                        verticalSlideAnimation = CreateSlideAnimation(
                            Host.ShowAnimationDuration, this, VerticalOffsetProperty, targetBounds.Y - offset,
                            targetBounds.Y);
                        break;
                    case Direction.BottomToTop:
                        verticalSlideAnimation = CreateSlideAnimation(
                            Host.ShowAnimationDuration, this, VerticalOffsetProperty,
                            targetBounds.Y + offset, targetBounds.Y);
                        break;
                    case Direction.RightToLeft:
                        horizontalSlideAnimation = CreateSlideAnimation(
                            Host.ShowAnimationDuration, this, Popup.HorizontalOffsetProperty,
                            targetBounds.X - offset, targetBounds.X);
                        break;
                    case Direction.LeftToRight:
                        horizontalSlideAnimation = CreateSlideAnimation(
                            Host.ShowAnimationDuration, this, Popup.HorizontalOffsetProperty,
                            targetBounds.X + offset, targetBounds.X);
                        break;
                }

                var storyboard = new Storyboard();
                // With FillBehavior.Stop the animated properties return to their base values when
                // the storyboard ends, so Completed writes the final opacity and bounds itself.
                storyboard.FillBehavior = FillBehavior.Stop;

                storyboard.Completed += (o, e) =>
                {
                    lock (_animationLock)
                    {
                        // If the popup was closed while animating, its bounds and opacity are left
                        // alone.
                        if (IsOpen)
                        {
                            _contentHost.Opacity = 1;
                            SetPopupBounds(targetBounds);
                            _isAnimating = false;
                        }
                    }
                };

                if (fadeAnimation != null)
                {
                    storyboard.Children.Add(fadeAnimation);
                }
                if (verticalSlideAnimation != null)
                {
                    storyboard.Children.Add(verticalSlideAnimation);
                }
                if (horizontalSlideAnimation != null)
                {
                    storyboard.Children.Add(horizontalSlideAnimation);
                }

                BeginStoryboard(storyboard);
            }
        }

        private void AnimateHide()
        {
            if (_child == null
                || _contentHost == null
                || _contentHost.Root == null
                || (!_child.IsFadingOnHide
                && _child.HideDirection == Direction.None))
            {
                HideCore();
                return;
            }

            lock (_animationLock)
            {
                _isAnimating = true;

                // Shows a snapshot image in place of the live content, so the content leaves Root
                // now and the fade and slide act on the image.
                Image source = BrushService.CreateImage(_child.Content);
                _contentHost.Root.Children.Add(source);
                _contentHost.Root.Children.Remove(_child.Content);

                fAnimation fadeAnimation = null;
                fAnimation horizontalSlideAnimation = null;
                fAnimation verticalSlideAnimation = null;

                if (_child.IsFadingOnHide)
                {
                    fadeAnimation = CreateFadeAnimation(
                        Host.HideAnimationDuration, _contentHost, 1, 0, new sin0to90());
                }

                // Slides 24 pixels away from the current offset; with BottomToTop and
                // VerticalOffset 300 the popup moves to 276 while it fades.
                int offset = 24;
                switch (_child.HideDirection)
                {
                    case Direction.TopToBottom:
                        verticalSlideAnimation = CreateSlideAnimation(
                            Host.HideAnimationDuration, this, VerticalOffsetProperty, VerticalOffset,
                            VerticalOffset + offset);
                        break;
                    case Direction.BottomToTop:
                        verticalSlideAnimation = CreateSlideAnimation(
                            Host.HideAnimationDuration, this, VerticalOffsetProperty, VerticalOffset,
                            VerticalOffset - offset);
                        break;
                    case Direction.RightToLeft:
                        horizontalSlideAnimation = CreateSlideAnimation(
                            Host.HideAnimationDuration, this, HorizontalOffsetProperty, HorizontalOffset,
                            HorizontalOffset - offset);
                        break;
                    case Direction.LeftToRight:
                        horizontalSlideAnimation = CreateSlideAnimation(
                            Host.HideAnimationDuration, this, HorizontalOffsetProperty, HorizontalOffset,
                            HorizontalOffset + offset);
                        break;
                }

                var storyboard = new Storyboard();

                // HideCore runs only after the storyboard finishes, so the popup stays open and
                // attached to its host for the whole animation.
                storyboard.Completed += (o, e) =>
                {
                    lock (_animationLock)
                    {
                        HideCore();
                        _isAnimating = false;
                    }
                };

                if (fadeAnimation != null)
                {
                    storyboard.Children.Add(fadeAnimation);
                }
                if (verticalSlideAnimation != null)
                {
                    storyboard.Children.Add(verticalSlideAnimation);
                }
                if (horizontalSlideAnimation != null)
                {
                    storyboard.Children.Add(horizontalSlideAnimation);
                }

                BeginStoryboard(storyboard);
                // Set right after the storyboard starts, before the popup closes.
                _child.IsVisible = false;
            }
        }

        /// <summary>
        /// Replaces the shown content with child while the popup stays open: the old content
        /// becomes a fading snapshot, the new content fades in, and the popup moves and resizes to
        /// the new bounds.
        /// </summary>
        private bool AnimateSwitch(FlyingContentBehavior child)
        {
            lock (_animationLock)
            {
                _isAnimating = true;

                // instead of a snapshot we could use a second _contentHost
                // that contains the switch source image.
                Image source = BrushService.CreateImage(_child.Content);
                // The snapshot carries switchSourceImageName as its element name.
                source.Name = switchSourceImageName;

                _contentHost.Root.Children.Add(source);
                _contentHost.Root.Children.Remove(_child.Content);
                // UnregisterChild clears _child, so the snapshot must be made and the old content
                // removed from Root first.
                UnregisterChild(_child);

                DataContext = child.AffectedElement.DataContext;
                RegisterChild(child);
                // The new content begins transparent next to the snapshot; with two children in
                // Root, HandleLayoutUpdated skips until Completed removes the snapshot.
                child.Content.Opacity = 0;
                _contentHost.Root.Children.Add(child.Content);
                PlacementTarget = child.AffectedElement;
                _contentHost.IsSwitching = true;

                CommandManager.InvalidateRequerySuggested();

                Rect targetBounds;
                if (!GetDesiredPopupBounds(_child, out targetBounds))
                {
                    // The flag is reset before hiding because no storyboard will run to reset it.
                    _isAnimating = false;
                    RequestHide();
                    return false;
                }

                if (!OnBeforeShow(ref targetBounds))
                {
                    _isAnimating = false;
                    RequestHide();
                    return false;
                }

                fAnimation widthAnimation = CreateScaleAnimation(
                    Host.SwitchAnimationDuration, this, WidthProperty, Width, targetBounds.Width);
                fAnimation heightAnimation = CreateScaleAnimation(
                    Host.SwitchAnimationDuration, this, HeightProperty, Height, targetBounds.Height);

                // The snapshot fades from 0.6 rather than 1 while the new content fades from 0 to
                // 1, all over the host's SwitchAnimationDuration.
                fAnimation sourceOpacityAnimation = CreateFadeAnimation(
                    Host.SwitchAnimationDuration, source, 0.6, 0, new sin0to90());
                fAnimation targetOpacityAnimation = CreateFadeAnimation(
                    Host.SwitchAnimationDuration, _child.Content, 0, 1, new sqrt_sin0to90());

                fAnimation horizontalSlideAnimation = CreateSlideAnimation(
                    Host.SwitchAnimationDuration, this, Popup.HorizontalOffsetProperty, HorizontalOffset, targetBounds.X);
                fAnimation verticalSlideAnimation = CreateSlideAnimation(
                    Host.SwitchAnimationDuration, this, Popup.VerticalOffsetProperty, VerticalOffset, targetBounds.Y);

                var storyboard = new Storyboard();
                storyboard.FillBehavior = FillBehavior.Stop;

                storyboard.Completed += (o, e) =>
                {
                    lock (_animationLock)
                    {
                        // Final values are written only if still open; _isAnimating is cleared in
                        // both cases.
                        if (IsOpen)
                        {
                            _child.Content.Opacity = 1;
                            SetPopupBounds(targetBounds);
                            _contentHost.IsSwitching = false;
                            _contentHost.Root.Children.Remove(source);
                        }
                        _isAnimating = false;
                    }
                };

                storyboard.Children.Add(horizontalSlideAnimation);
                storyboard.Children.Add(verticalSlideAnimation);
                storyboard.Children.Add(widthAnimation);
                storyboard.Children.Add(heightAnimation);
                storyboard.Children.Add(sourceOpacityAnimation);
                storyboard.Children.Add(targetOpacityAnimation);

                BeginStoryboard(storyboard);
            }
            return true;
        }

        #endregion

        #region Public Members

        /// <summary>
        /// A null child throws; otherwise nested popups are closed first, then child is shown
        /// fresh, switched in, or ignored when it is already the only content shown.
        /// </summary>
        public void Show(FlyingContentBehavior child)
        {
            PrismNullArgumentException.VerifyNotNull(child, "child");
            if (_childPopups!=null)
            {
                // The list is copied because each child popup removes itself from _childPopups as
                // it closes.
                _childPopups.ToList().ForEach(p => p.Hide());
            }
            
            if (IsOpen
                && child == _child
                && _contentHost != null
                && _contentHost.Root != null
                && _contentHost.Root.Children.Count == 1
                && _contentHost.Root.Children[0] == child.Content)
            {
                return;
            }

            // Content can have only one parent, so any other FlyingPopup holding it is hidden, and
            // a Grid parent gives it up so it can be added to this popup's Root.
            if (child.Content != null && child.Content.Parent != null)
            {
                FlyingPopup anotherPopup = child.Content.FindAncestorPopup<FlyingPopup>();
                if (anotherPopup != null && anotherPopup != this)
                {
                    anotherPopup.RequestHide();
                }

                if (child.Content.Parent is Grid)
                {
                    ((Grid) child.Content.Parent).Children.Remove(child.Content);
                }
            }

            if (Host == null)
            {
                IsOpen = false;
                return;
            }

            // When already open, the new content replaces the old through the switch animation
            // instead of reopening.
            if (IsOpen)
            {
                AnimateSwitch(child);
                return;
            }

            RegisterChild(child);
            // Opacity starts at 0 so HandleLayoutUpdated ignores layout passes until the show path
            // makes the content visible.
            _contentHost.Opacity = 0.0;
            Host.AffectedElement.Children.Add(this);
            PlacementTarget = _child.AffectedElement;
            
            DataContext = _child.AffectedElement.DataContext;
            // Setting IsOpen runs HandleIsOpenChanged and then ShowCore, which does the measuring,
            // positioning and show animation.
            IsOpen = true;
        }

        /// <summary>
        /// Closes nested popups first, then hides this one immediately when there is no host, the
        /// host's hide duration is zero, or tryAminate is false; otherwise it leaves the host and
        /// animates out.
        /// </summary>
        internal void Hide(bool tryAminate)
        {
            if (_childPopups != null)
            {
                foreach (var popup in _childPopups.ToArray())
                {
                    popup.RequestHide();
                }
            }


            if (Host == null || Host.HideAnimationDuration.TotalMilliseconds == 0.0 || !tryAminate)
            {
                HideCore();
            }
            else
            {
                Host.ReleasePopup(this);
                AnimateHide();
            }
        }

        /// <summary>
        /// Hides with animation when the host's duration allows it.
        /// </summary>
        internal void Hide()
        {
            Hide(true);
        }

        /// <summary>
        /// can't expose publicly due security reason.
        /// </summary>
        internal IEnumerable<FlyingPopup> ChildPopups
        {
            // Returns a new empty list when no children were ever added; otherwise a view of the
            // live list, which changes as child popups open and close.
            get
            {
                if (_childPopups == null)
                {
                    return new List<FlyingPopup>(0);
                }
                return _childPopups.AsEnumerable();
            }
        }

        /// <summary>
        /// can't expose publicly due security reason.
        /// </summary>
        internal IEnumerable<FlyingPopup> DescendantPopups
        {
            // Depth-first, parents before their children: if A holds B and C and B holds D, A
            // returns B, D, C.
            get
            {
                if (_childPopups == null)
                {
                    return new List<FlyingPopup>(0);
                }

                var all = new List<FlyingPopup>();
                CollectDescendants(all);
                return all;
            }
        }

        private void AddChildPopup(FlyingPopup child)
        {
            // The list is created only when needed; the same popup can be added twice, since
            // List.Add does not check.
            if (_childPopups == null)
            {
                _childPopups = new List<FlyingPopup>();
            }
            _childPopups.Add(child);
        }

        private bool RemoveChildPopup(FlyingPopup child)
        {
            // Returns false when nothing was ever added or child is not in the list; List.Remove
            // removes only the first match.
            if (_childPopups == null)
            {
                return false;
            }
            return _childPopups.Remove(child);
        }

        private void CollectDescendants(List<FlyingPopup> list)
        {
            if (_childPopups == null)
            {
                return;
            }

            foreach (FlyingPopup child in _childPopups)
            {
                list.Add(child);
                child.CollectDescendants(list);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // IsOpen changes drive the show and cleanup logic; IsMouseOver is copied into the
            // child so it knows the pointer is over its content.
            if (e.Property == IsOpenProperty)
            {
                HandleIsOpenChanged((bool) e.NewValue);
            }
            else if (e.Property == IsMouseOverProperty)
            {
                if (_child != null)
                {
                    _child.IsMouseOverContent = (bool) e.NewValue;
                }
            }
        }

        private void HandleButtonClicked(object sender, RoutedEventArgs e)
        {
            var src = e.OriginalSource as UIElement;
#warning Hack: FlyingPopup.HandleButtonClicked - the condition to determine whether to close is dependent on third managed code
            // The host's DetermineClosureOnClick delegate decides from the clicked element whether
            // the click closes the popup; with no delegate nothing closes.
            if (Host != null && Host.DetermineClosureOnClick != null 
                && Host.DetermineClosureOnClick(src))
            {
                // this popup may be null, it seems like in FlyingComboBox, and some
                // other issues with this.ParentPopup
                var parentPopup = src.FindAncestorPopup<FlyingPopup>();
                // Clicks whose source has no FlyingPopup above it are ignored.
                if (parentPopup == null)
                {
                    return;
                }

                // The close runs on a 25 ms timer, keyed by this instance's hash code, so it
                // happens after the current click has been processed.
                TimerService.Run(
                    TimeSpan.FromMilliseconds(25),
                    o => {RequestHide(); return false;},
                    GetHashCode() + ".FlyingPopup.HandleButtonClicked"
                );
            }
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            LayoutUpdated -= HandleLayoutUpdated;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            LayoutUpdated += HandleLayoutUpdated;
        }

        /// <summary>
        /// Closes the popup when the application loses focus, unless the host's
        /// IsDenyHideOnApplicationDeactivation is set.
        /// </summary>
        private void HandleApplicationDeactivated(object sender, EventArgs e)
        {
            if (Host != null
                && Host.IsDenyHideOnApplicationDeactivation)
            {
                return;
            }

            RequestHide();
        }

        /// <summary>
        /// Recomputes and applies the bounds unless an animation is running; if the bounds cannot
        /// be computed, the popup is hidden.
        /// </summary>
        private void HandleChildSizeChanged(object sender, EventArgs e)
        {
            if (_isAnimating)
            {
                return;
            }

            Rect bounds;
            if (!GetDesiredPopupBounds(_child, out bounds))
            {
                RequestHide();
                return;
            }

            HorizontalOffset = bounds.X;
            VerticalOffset = bounds.Y;
            Width = bounds.Width;
            Height = bounds.Height;
        }

        private void HandleChildHostUnloaded(object sender, RoutedEventArgs e)
        {
            RequestHide();
        }

        /// <summary>
        /// Keeps the popup aligned to its element on each layout pass.
        /// </summary>
        private void HandleLayoutUpdated(object sender, EventArgs e)
        {
            // Skips when nothing is shown, when closed, during a switch (snapshot and new content
            // both in Root), while animating, or before the show has made the content visible.
            if (_child == null
                || !IsOpen
                || _contentHost.Root.Children.Count == 2
                || _isAnimating
                || _contentHost.Opacity == 0)
            {
                return;
            }

            Rect bounds;
            if (!GetDesiredPopupBounds(_child, out bounds))
            {
                // A child element that is no longer loaded or connected to a presentation source
                // closes the popup here.
                RequestHide();
                return;
            }

            SetPopupBounds(bounds);
        }

        #endregion

        #endregion

    }
   
}
