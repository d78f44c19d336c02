/*
 * Hosts one active Page inside a scrollable, zoomable WPF viewport and keeps each root element's
 * attached IsInVisibleRectangle flag in line with what is on screen. Setting ActivePage wraps the
 * page in a new AdornerDecorator and publishes it through the adorner, content and transform
 * reference properties. Ctrl+wheel zoom, BringIntoView and the viewer's own scrolling all go
 * through ScrollOffset, whose coercion and change handler drive the underlying ScrollViewer; an
 * offset set before load is held back until HandleLoaded. The _freezeUpdateElementVisibility flag
 * suppresses the visibility recompute during multi-step updates, and the wheel handler and
 * OnPropertyChanged recompute once in their finally blocks. Mouse overrides record press position,
 * last position and movement delta.
 */
namespace Prism.Dravovex.WpfCanvas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.DragAndDrop;
    using Prism.Dravovex.Animations;
    using Prism.Dravovex.Controls;
    using Prism.Dravovex.Managers;
    using Prism.Dravovex.Managers.Content;
    using Prism.Dravovex.Managers.DND;
    using Prism.Dravovex.Managers.Edges;
    using Prism.Dravovex.Managers.Scaling;
    using Prism.Dravovex.Managers.Selection;

    //-------------------------------------
    public class WpfCanvas : ScrollViewer, IDragSource
    {
        /// <summary>
        /// Every change of this value rebuilds the canvas content in ActivePageChanged; the default
        /// is no page.
        /// </summary>
        public static DependencyProperty ActivePageProperty =
            DependencyProperty.Register(
            "ActivePage",
            typeof(Page),
            typeof(WpfCanvas),
            new PropertyMetadata(null, ActivePageChanged));

        public static DependencyProperty BringToFrontOnClickProperty =
            DependencyProperty.Register(
                nameof(BringToFrontOnClick),
                typeof(bool),
                typeof(WpfCanvas),
                new PropertyMetadata(false));

        /// <summary>
        /// While true, UpdateElementsVisibility returns at once, so the several property changes
        /// made during one zoom, scroll or resize are followed by a single recompute rather than
        /// one per change.
        /// </summary>
        private bool _freezeUpdateElementVisibility;

        /// <summary>
        /// Read-only views of attached values that the mouse overrides below write on every press,
        /// release, entry and move.
        /// </summary>
        public System.Windows.Point LastMouseDownPosition => (Point)this.GetValue(DependencyProperties.LastMouseDownPositionProperty);
        public System.Windows.Point LastMousePosition => (Point)this.GetValue(DependencyProperties.LastMousePositionProperty);
        public System.Windows.Point LastMouseMovementDelta => (Point)this.GetValue(DependencyProperties.LastMouseMovementDeltaProperty);

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (ActivePage != null && Keyboard.Modifiers == ModifierKeys.Control)
            {
                try
                {
                    _freezeUpdateElementVisibility = true;
                    var pos = e.GetPosition(ActivePage);
                    var offset = ScrollOffset;
                    var orgZoom = ActivePage.ZoomFactor;
                    // Math.Sign makes each wheel event change the zoom by exactly 0.25 whatever
                    // the delta size: from 1.0 one step up gives 1.25, and one step down from 0.5
                    // gives 0.25, which the next line raises to the 0.3 floor.
                    var zoom = orgZoom + ((float)(0.25f * Math.Sign(e.Delta)));
                    zoom = Math.Max(0.3, zoom);
                    ActivePage.SetValue(Zoom.ZoomFactorProperty, zoom);
                    // Layout must run before the cursor position is read again; otherwise newPos
                    // would still reflect the old zoom and the offset correction below would be
                    // zero.
                    ActivePage.UpdateLayout();
                    var newPos = e.GetPosition(ActivePage);
                    // Shifting the offset by how far the page point under the cursor moved, passed
                    // through Zoom.ZoomValue with the new factor, keeps that point under the
                    // cursor while zooming.
                    offset.X += Zoom.ZoomValue((pos.X - newPos.X), ActivePage.ZoomFactor);
                    offset.Y += Zoom.ZoomValue((pos.Y - newPos.Y), ActivePage.ZoomFactor);
                    // Clamped to the scrollable range so the offset stays valid when zooming out
                    // shrinks the extent.
                    offset.Y = Math.Min(Math.Max(offset.Y, 0.0d), this.ScrollableHeight);
                    offset.X = Math.Min(Math.Max(offset.X, 0.0d), this.ScrollableWidth);
                    ScrollOffset = offset;
                    e.Handled = true;
                }
                finally
                {
                    _freezeUpdateElementVisibility = false;
                    UpdateElementsVisibility();
                }
            }
            base.OnPreviewMouseWheel(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Stored in canvas coordinates; OnPreviewMouseUp resets it to Points.MinPoint.
            this.SetValue(DependencyProperties.LastMouseDownPositionProperty, MouseTools.GetPosition(this));

            if ((bool)GetValue(BringToFrontOnClickProperty))
            {
                // BringToFront returns on null, so a press on empty canvas changes no z-order.
                BringToFront(ContentManager.TopLevelUnderCursor);
            }

            // Only a press on empty canvas moves keyboard focus to the canvas itself.
            if (ContentManager.TopLevelUnderCursor == null && !IsFocused)
            {
                Focus();
            }

            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            this.SetValue(DependencyProperties.LastMouseDownPositionProperty, Points.MinPoint);

            base.OnPreviewMouseUp(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            this.SetValue(DependencyProperties.LastMousePositionProperty, MouseTools.GetPosition(this));
            // Resetting the delta on entry makes the first move after re-entry measure from the
            // entry point, not from where the mouse last left.
            this.SetValue(DependencyProperties.LastMouseMovementDeltaProperty, Points.Empty);
            base.OnMouseEnter(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            var currentPosition = MouseTools.GetPosition(this);
            var lastMousePosition = (Point)this.GetValue(DependencyProperties.LastMousePositionProperty);
            this.SetValue(DependencyProperties.LastMousePositionProperty, currentPosition);
            // The delta is current minus previous position; moving from (10,20) to (13,18) stores
            // (3,-2).
            this.SetValue(DependencyProperties.LastMouseMovementDeltaProperty, new Point(currentPosition.X - lastMousePosition.X, currentPosition.Y - lastMousePosition.Y));

            base.OnPreviewMouseMove(e);
        }

        //-------------------------------------
        public DNDmanager DNDManager => DNDmanager.GetAttachedDragDropManager(this);

        //-------------------------------------
        public Scaler Scaler => Scaler.GetAttachedScaler(this);

        //-------------------------------------
        public ContentManager ContentManager => GetValue(ContentManager.ContentManagerProperty) as ContentManager;

        //-------------------------------------
        public Selections Selections => Selections.GetAttachedSelections(this);

        //-------------------------------------
        public int GridSize
        {
            get { return (int)GetValue(DependencyProperties.GridSizeProperty); }
            set { SetValue(DependencyProperties.GridSizeProperty, value); }
        }

        public Rect VisibleRect => (Rect)GetValue(DependencyProperties.VisibleRectProperty);

        //-------------------------------------
        public virtual bool ShowDraggedContent
        {
            // This and SupportRootDrag are stored under DNDmanager's dependency properties on the
            // canvas; SupportRootDrag maps to AllowElementDragProperty.
            get { return (bool)GetValue(DNDmanager.ShowDraggedContentProperty); }
            set { SetValue(DNDmanager.ShowDraggedContentProperty, value); }
        }

        //-------------------------------------
        public bool SupportRootDrag
        {
            get { return (bool)GetValue(DNDmanager.AllowElementDragProperty); }
            set { SetValue(DNDmanager.AllowElementDragProperty, value); }
        }

        //-------------------------------------
        public Page ActivePage
        {
            get
            {
                return GetValue(ActivePageProperty) as Page;
            }
            set { SetValue(ActivePageProperty, value); }
        }

        private static void ActivePageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wpfCanvas = d as WpfCanvas;

            Page oldPage = null;
            UIElement adornerRef = null;
            UIElement contentRef = null;
            UIElement transformRef = null;
            AdornerDecorator adornerDecorator = null;

            if (e.OldValue != null)
            {
                oldPage = e.OldValue as Page;
                // The old page is taken out of its decorator first, since a WPF element can have
                // only one visual parent and the page could not be hosted again while still
                // attached.
                adornerDecorator = wpfCanvas.Content as AdornerDecorator;
                wpfCanvas.Content = null;
                oldPage.ZoomFactorChanged -= wpfCanvas.ActivePage_ZoomChanged;

                if (adornerDecorator != null)
                {
                    adornerDecorator.Child = null;
                }
            }
            if (e.NewValue != null)
            {
                // oldPage is reused from here on to hold the new page.
                oldPage = e.NewValue as Page;

                oldPage.ZoomFactorChanged += wpfCanvas.ActivePage_ZoomChanged;

                contentRef = oldPage;
                adornerRef = oldPage;

                transformRef = oldPage.TransformRef;

                // Each page gets a new AdornerDecorator, giving it its own adorner layer;
                // ClipToBounds false lets adorners draw past the page edge and AllowDrop lets
                // drops reach it.
                adornerDecorator = new AdornerDecorator();
                adornerDecorator.Name = "pageAdorner";
                adornerDecorator.ClipToBounds = false;
                adornerDecorator.AllowDrop = true;
                adornerDecorator.VerticalAlignment = VerticalAlignment.Stretch;
                adornerDecorator.HorizontalAlignment = HorizontalAlignment.Stretch;
                adornerDecorator.Child = oldPage;
            }

            // With no new page, these three references and Content are all set to null.
            wpfCanvas.SetValue(DependencyProperties.AdornerRefProperty, adornerRef);
            wpfCanvas.SetValue(DependencyProperties.ContentRefProperty, contentRef);
            wpfCanvas.SetValue(DependencyProperties.TransformRefProperty, transformRef);

            wpfCanvas.Content = adornerDecorator;
        }


        //-------------------------------------
        public bool BringToFrontOnClick
        {
            get { return (bool)GetValue(BringToFrontOnClickProperty); }
            set { SetValue(BringToFrontOnClickProperty, value); }
        }

        //-------------------------------------
        public static DependencyProperty IsInVisibleRectangleProperty =
                    DependencyProperty.RegisterAttached(
            "IsInVisibleRectangle",
            typeof(bool),
            typeof(WpfCanvas),
            new FrameworkPropertyMetadata(false));

        public static void SetIsInVisibleRectangle(DependencyObject d, bool value)
        {
            d.SetValue(IsInVisibleRectangleProperty, value);
        }

        public static bool GetIsInVisibleRectangle(DependencyObject d)
        {
            return (bool)d.GetValue(IsInVisibleRectangleProperty);
        }

        // BEGIN: ScolOffset Redefinition -------------------------------
        public static readonly DependencyProperty ScrollOffsetProperty =
            DependencyProperty.Register(
            nameof(ScrollOffset),
            typeof(Point),
            typeof(WpfCanvas),
            new FrameworkPropertyMetadata(
                Points.Empty,
                FrameworkPropertyMetadataOptions.None,
                HandleScrollOffsetValueChanged,
                CoerceScrollOffsetValue));

        /// <summary>
        /// Set when ScrollOffset changes before the canvas is loaded; while set, coercion skips the
        /// upper clamp and the change handler does not scroll, and HandleLoaded applies the stored
        /// offset and clears it.
        /// </summary>
        private bool _setScrollOffsetOnLoad;

        /// <summary>
        /// Each axis is scrolled only when the viewer's offset differs from the target.
        /// </summary>
        private static void ApplyScrollOffsetChangeToScrollInfo(WpfCanvas wpfCanvas, Point scrollOffset)
        {
            if (wpfCanvas.HorizontalOffset != scrollOffset.X)
            {
                wpfCanvas.ScrollToHorizontalOffset(scrollOffset.X);
            }

            if (wpfCanvas.VerticalOffset != scrollOffset.Y)
            {
                wpfCanvas.ScrollToVerticalOffset(scrollOffset.Y);
            }
        }

        public static object CoerceScrollOffsetValue(DependencyObject d, object baseValue)
        {
            var wpfCanvas = d as WpfCanvas;
            var scrollOffset = (Point)baseValue;

            var scrollableWidth = wpfCanvas.ScrollableWidth;
            var scrollableHeight = wpfCanvas.ScrollableHeight;

            // Before load the scrollable size is not yet settled, so the upper limit is lifted and
            // only negatives are clamped; e.g. (-5, 800) becomes (0, 800) before load, but (0,
            // 600) once loaded with ScrollableHeight 600.
            if (!wpfCanvas.IsLoaded || wpfCanvas._setScrollOffsetOnLoad)
            {
                scrollableWidth = int.MaxValue;
                scrollableHeight = int.MaxValue;
            }

            scrollOffset.Y = Math.Min(Math.Max(scrollOffset.Y, 0), scrollableHeight);
            scrollOffset.X = Math.Min(Math.Max(scrollOffset.X, 0), scrollableWidth);

            return scrollOffset;
        }

        private static void HandleScrollOffsetValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wpfCanvas = (WpfCanvas)d;

            // The offset value itself is kept by the property system; only the flag is raised so
            // HandleLoaded can apply it once layout exists.
            if (!wpfCanvas.IsLoaded || wpfCanvas._setScrollOffsetOnLoad)
            {
                wpfCanvas._setScrollOffsetOnLoad = true;
                return;
            }

            try
            {
                wpfCanvas._freezeUpdateElementVisibility = true;
                ApplyScrollOffsetChangeToScrollInfo(wpfCanvas, (Point)e.NewValue);

                if (wpfCanvas.ActivePage != null)
                {
                    // The page receives this canvas and the current VisibleRect, which
                    // OnPropertyChanged keeps at the viewport size from the origin.
                    wpfCanvas.ActivePage.UpdateDisplayRect(wpfCanvas, (Rect)wpfCanvas.GetValue(DependencyProperties.VisibleRectProperty));
                    wpfCanvas.UpdateElementsVisibility();
                }
            }
            finally
            {
                wpfCanvas._freezeUpdateElementVisibility = false;
            }
        }

        public Point ScrollOffset
        {
            get { return (Point)GetValue(ScrollOffsetProperty); }
            set { SetValue(ScrollOffsetProperty, value); }
        }

        // END: ScolOffset Redefinition -------------------------------

        //-------------------------------------
        ContentManager _contentManager;

        //-------------------------------------
        static WpfCanvas()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WpfCanvas), new FrameworkPropertyMetadata(typeof(WpfCanvas)));
        }

        //-------------------------------------
        public WpfCanvas()
        {
            // The content manager and the selection, scaling and drag-and-drop host flags are set
            // before the handlers; root, edge and location events are caught as routed events
            // raised within the canvas.
            _contentManager = new ContentManager(this);
            Selections.SetIsSelectionsHost(this, true);
            Scaler.SetIsScalerHost(this, true);
            DNDmanager.SetIsDragDropHost(this, true);
            InitAttributes();

            AddHandler(Page.RootsAddedEvent, new RootsEventHandler(ActivePage_RootsAdded));
            AddHandler(Page.RootsRemovedEvent, new RootsEventHandler(ActivePage_RootsRemoved));
            AddHandler(EdgesManager.EdgesRemovedEvent, new EdgesEventHandler(ActivePage_EdgesRemoved));
            AddHandler(LMNT.LocationChangedEvent, new RoutedGenericHandler<Point>(LMNT_LocationChanged));
            Loaded += HandleLoaded;
        }

        private void UpdateElementsVisibility()
        {
            if (_freezeUpdateElementVisibility)
            {
                return;
            }
            if (ActivePage == null)
            {
                return;
            }
            var lmnts = ActivePage.RootsCore;
            // The test area is the canvas's own actual size in canvas coordinates, not the page's
            // scrolled viewport rectangle.
            var visiblerect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            // IsDescendantOf is checked first because TransformToAncestor throws for an element
            // outside this canvas's visual tree; the dictionary turns each lookup in the loop
            // below into a hash check.
            var visible = lmnts.Where(e => e.IsDescendantOf(this) && visiblerect.IntersectsWith(e.TransformToAncestor(this).TransformBounds(new Rect(0.0, 0.0, e.ActualWidth, e.ActualHeight))))
                               .ToDictionary(e => e, lmnt => true);
            // Every root gets its flag written, so roots that left the view are set back to false.
            foreach (var lmnt in lmnts)
            {
                SetIsInVisibleRectangle(lmnt, visible.ContainsKey(lmnt));
            }
        }

        //-------------------------------------
        private void HandleRootsRemoval(IEnumerable<Root> roots)
        {
            // Unhooks the Loaded handler added in ActivePage_RootsAdded, lets the content manager
            // drop each root, and collects only the selected ones so the selection is updated in a
            // single Remove call.
            var all = new List<ISelectable>();
            foreach (var root in roots)
            {
                root.Loaded -= LMNT_Loaded;
                ContentManager.HandleRootRemoval(root);
                if (Selections.Contains(root))
                {
                    all.Add(root);
                }
            }

            Selections.Remove(all);
        }

        private void HandleSelectionsAttached(Selections manager)
        {
            // OnPropertyChanged calls the detach for the old value before this attach for the new
            // one, so the canvas keeps at most one selections object as logical child.
            if (manager == null)
            {
                return;
            }

            AddLogicalChild(manager);
        }

        private void HandleSelectionsDettached(Selections manager)
        {
            if (manager == null)
            {
                return;
            }

            RemoveLogicalChild(manager);
        }

        //-------------------------------------
        private void InitAttributes()
        {
            this.AllowDrop = true;
            // Focusable must be true for the Focus call in OnPreviewMouseDown to take effect.
            this.Focusable = true;
            this.BorderBrush = null;
            this.Background = new SolidColorBrush(Colors.Gray);
            this.ClipToBounds = false;
            this.FocusVisualStyle = null;
            this.CanContentScroll = true;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        //-------------------------------------
        public void BringToFront(LMNT root)
        {
            if (root == null)
            {
                return;
            }

            if (ActivePage == null)
            {
                return;
            }

            // An element whose z-index equals the child count is treated as already on top, and
            // one at z-index 0 is never raised.
            if (Panel.GetZIndex(root) == ActivePage.Children.Count)
            {
                return;
            }

            var zi = Panel.GetZIndex(root);
            if (zi == 0)
            {
                return;
            }

            // The element takes z-index Children.Count and every other child above its old index
            // moves down one, never below 1; e.g. four children at 1, 2, 3, 4, raising the one at
            // 2 gives it 4 and shifts 3 to 2 and 4 to 3, leaving 1 unchanged.
            Panel.SetZIndex(root, ActivePage.Children.Count);
            int tmp;
            foreach (UIElement e in ActivePage.Children)
            {
                if (e != root)
                {
                    tmp = Panel.GetZIndex(e);
                    if (zi < tmp)
                    {
                        Panel.SetZIndex(e, Math.Max(tmp - 1, 1));
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls the viewport to the specified rectangle.
        /// </summary>
        /// <param name="bounds">The bounds to bring into view.</param>
        /// <param name="animate">If this value is <c>true</c>, the viewport will scroll smoothly;
        /// otherwise, the
        /// viewport will scroll instantly.</param>
        public void BringIntoView(Rect bounds, bool animate)
        {
            if (ActivePage == null)
            {
                return;
            }
            if ((ActualHeight == 0.0) || (ActualWidth == 0.0))
            {
                return;
            }
            // Empty, NaN or infinite bounds are rejected because the zoom below divides the
            // viewport size by the bounds' size.
            if (Sizes.IsEmpty(bounds.Size) || double.IsNaN(bounds.Width) || double.IsNaN(bounds.Height) || double.IsInfinity(bounds.Width) || double.IsInfinity(bounds.Height) || Points.IsNanOrInfinity(bounds.Location))
            {
                return;
            }

            // The zoom fits the whole rectangle on both axes, floored at 0.3 like wheel zoom; a
            // 800×600 viewport and 400×400 bounds give min(2, 1.5) = 1.5.
            var maxZoom = Math.Max(0.3, Math.Min(ViewportWidth / bounds.Width, ViewportHeight / bounds.Height));
            // The target offset is the rectangle's top-left relative to the page's inflated
            // bounds, scaled through Zoom.ZoomValue with the new zoom.
            var p = new Point(
                Zoom.ZoomValue(bounds.Left - ActivePage.PageInflatedBounds.Left, maxZoom),
                Zoom.ZoomValue(bounds.Top - ActivePage.PageInflatedBounds.Top, maxZoom));

            if (!animate)
            {
                ActivePage.ZoomFactor = maxZoom;
                // Layout runs after the zoom change so the scrollable size reflects the new extent
                // before the offset is coerced against it.
                UpdateLayout();
                ScrollOffset = p;
                return;
            }

            // Zoom and offset animations are added only when their values differ, and nothing
            // starts if neither does; HandoffBehavior.Compose lets them combine with animations
            // already running on the same properties.
            var storyboard = new Storyboard();

            if (ActivePage.ZoomFactor != maxZoom)
            {
                var fa = new fAnimation(ActivePage.ZoomFactor, maxZoom, 800);
                fa.Function = new Functions.linear();
                fa.FillBehavior = FillBehavior.HoldEnd;
                Storyboard.SetTarget(fa, ActivePage);
                Storyboard.SetTargetProperty(fa, new PropertyPath(Zoom.ZoomFactorProperty));
                storyboard.Children.Add(fa);
            }
            if (!this.ScrollOffset.Equals(p))
            {
                var a = new fPointAnimation(ScrollOffset, p, 1500);
                a.Function = new Functions.sin0to90();
                a.FillBehavior = FillBehavior.HoldEnd;
                a.AccelerationRatio = .1;
                a.DecelerationRatio = .2;
                // Limits the offset animation to 24 frames per second, which also limits how often
                // the ScrollOffset change handler and its page updates run.
                Timeline.SetDesiredFrameRate(a, 24);
                Storyboard.SetTarget(a, this);
                Storyboard.SetTargetProperty(a, new PropertyPath(ScrollOffsetProperty));
                storyboard.Children.Add(a);
            }
            if (storyboard.Children.Count > 0)
            {
                storyboard.Completed += HandleBringIntoViewStoryBoardCompleted;
                this.BeginStoryboard(storyboard, HandoffBehavior.Compose);
            }
        }

        private void HandleBringIntoViewStoryBoardCompleted(object sender, EventArgs e)
        {
            // A HoldEnd animation keeps overriding its property after completion; reading the
            // final value, removing the animation with null and writing the value back leaves zoom
            // and offset as ordinary local values that later code can change.
            var k = ActivePage.ZoomFactor;
            ActivePage.BeginAnimation(Zoom.ZoomFactorProperty, null);
            ActivePage.ZoomFactor = k;

            var p = ScrollOffset;

            this.BeginAnimation(ScrollOffsetProperty, null);
            ScrollOffset = p;
        }

        private void LMNT_LocationChanged(object sender, RoutedGenericArgs<Point> args)
        {
            var lmnt = args.Source as LMNT;
            if ((lmnt == null) || !lmnt.IsLoaded)
            {
                return;
            }

            // Only a root not yet marked visible is checked again when it moves; one already
            // marked visible keeps its flag until the next full UpdateElementsVisibility.
            if (!GetIsInVisibleRectangle(lmnt))
            {
                SetIsInVisibleRectangle(lmnt, ContentManager.IsVisibleElement(lmnt));
            }
        }

        private void LMNT_Loaded(object sender, RoutedEventArgs e)
        {
            var lmnt = sender as LMNT;

            // A root already marked visible is left alone; otherwise the content manager decides
            // once the element has loaded.
            if (lmnt != null && GetIsInVisibleRectangle(lmnt))
            {
                return;
            }

            SetIsInVisibleRectangle(lmnt, ContentManager.IsVisibleElement(lmnt));
        }

        //-------------------------------------
        private void ActivePage_ZoomChanged(object sender, ZoomFactorArgs args)
        {
        }

        //-------------------------------------
        private void ActivePage_EdgesRemoved(object sender, EdgesEventArgs args)
        {
            // Edges are cast to Root and go through the same removal path as roots.
            HandleRootsRemoval(args.Edges.Cast<Root>());
        }

        //-------------------------------------
        private void ActivePage_RootsRemoved(object sender, RootsEventArgs args)
        {
            HandleRootsRemoval(args.Roots);
        }

        //-------------------------------------
        private void ActivePage_RootsAdded(object sender, RootsEventArgs args)
        {
            // Each added root gets a Loaded hook so it is checked when it enters the tree; roots
            // already loaded are checked at once.
            foreach (var root in args.Roots)
            {
                root.Loaded += LMNT_Loaded;
                if (root.IsLoaded)
                {
                    SetIsInVisibleRectangle(root, ContentManager.IsVisibleElement(root));
                }
            }
        }

        //-------------------------------------
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (_setScrollOffsetOnLoad)
            {
                // Cleared before the queued callbacks so coercion clamps normally again and later
                // offset changes scroll right away.
                _setScrollOffsetOnLoad = false;

                // Both steps go through TimerService.RunOnce with zero delay, nested so the
                // display rectangle and visibility update is queued only after the stored offset
                // has been applied to the viewer.
                TimerService.RunOnce(TimeSpan.FromMilliseconds(.0), () =>
                {
                    ApplyScrollOffsetChangeToScrollInfo(this, ScrollOffset);

                    TimerService.RunOnce(TimeSpan.FromMilliseconds(.0), () =>
                    {
                        ActivePage?.UpdateDisplayRect(this, (Rect)GetValue(DependencyProperties.VisibleRectProperty));
                        UpdateElementsVisibility();
                    });
                });
            }
        }

        //-------------------------------------
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ViewportHeightProperty || e.Property == ViewportWidthProperty)
            {
                try
                {
                    _freezeUpdateElementVisibility = true;
                    // Any viewport resize republishes VisibleRect as the viewport's size at the
                    // origin; the recompute in finally then refreshes visibility once.
                    this.SetValue(DependencyProperties.VisibleRectPropertyKey, new Rect(0, 0, ViewportWidth, ViewportHeight));
                }
                finally
                {
                    _freezeUpdateElementVisibility = false;
                    UpdateElementsVisibility();
                }
            }
            else if (e.Property == Selections.AttachedSelectionsProperty)
            {
                HandleSelectionsDettached(e.OldValue as Selections);
                HandleSelectionsAttached(e.NewValue as Selections);
            }
            else if (e.Property == HorizontalOffsetProperty || e.Property == VerticalOffsetProperty)
            {
                try
                {
                    _freezeUpdateElementVisibility = true;
                    // Any change of the viewer's own offsets is copied back into ScrollOffset so
                    // both stay in step; the values already match the viewer, so the change
                    // handler's scroll calls find nothing to move.
                    ScrollOffset = new Point((double)GetValue(HorizontalOffsetProperty), (double)GetValue(VerticalOffsetProperty));
                }
                finally
                {
                    _freezeUpdateElementVisibility = false;
                    UpdateElementsVisibility();
                }
            }
            else if (e.Property == ExtentHeightProperty || e.Property == ExtentWidthProperty)
            {
                try
                {
                    _freezeUpdateElementVisibility = true;
                    // When the extent changes, for example after a zoom, the page receives the
                    // current visible rectangle again.
                    ActivePage?.UpdateDisplayRect(this, (Rect)GetValue(DependencyProperties.VisibleRectProperty));
                }
                finally
                {
                    _freezeUpdateElementVisibility = false;
                    UpdateElementsVisibility();
                }
            }
        }

        void IDragSource.DragCanceled(DragData dd)
        {
        }

        void IDragSource.DragDropped(DragData dd)
        {
        }
    }
}
