/*
 * Displays one column in the diagram and reports itself to the enclosing DiagramView whenever it
 * is loaded or unloaded. A left click opens a ColumnContextMenu in the PART_Popper popup, which is
 * placed beside the column and shifted to stay on screen. IsMouseOverExt is kept true while the
 * pointer is over the column or over the drag-out indicator adorner that EdgesManager attaches,
 * and lingering on the column for two seconds sets the view model's IsHighlighted. A left press on
 * an edge source followed by a mouse move starts dragging an edge through the EdgesManager.
 */
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Edges;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace LanveRel.Abacus.UI.Diagram.Views
{
    /// <summary>
    /// PART_Popper is read in OnApplyTemplate and handed to the Popper property.
    /// </summary>
    [TemplatePart(Name = "PART_Popper", Type = typeof(Popper))]
    [TemplatePart(Name = "PART_Editor", Type = typeof(ContentControl))]
    public class ColumnView : ContentControl
    {
        #region Event & property parameters

        /// <summary>
        /// Read-only to outside code; only this class and subclasses can write it through the key,
        /// which UpdateIsMouseOverExt does.
        /// </summary>
        protected static DependencyPropertyKey IsMouseOverExtPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseOverExt", typeof(bool), typeof(ColumnView), new PropertyMetadata(false));
        public static DependencyProperty IsMouseOverExtProperty = IsMouseOverExtPropertyKey.DependencyProperty;
        public bool IsMouseOverExt
        {
            get { return (bool)GetValue(IsMouseOverExtProperty); }
            protected set { SetValue(IsMouseOverExtPropertyKey, value); }
        }

        /// <summary>
        /// Same pattern as the editor: the callback copies each new view model into DataContext.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ColumnViewModel), typeof(ColumnView), new PropertyMetadata(null, HandleViewModelChanged));

        public ColumnViewModel ViewModel
        {
            get { return (ColumnViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #endregion Event & property parameters


        #region

        protected Popper _popper;
        /// <summary>
        /// Cached DiagramView ancestor, cleared on unload so that a later load searches again.
        /// </summary>
        protected DiagramView _host;
        protected ColumnContextMenu _contextMenu;
        /// <summary>
        /// Armed by a handled left press on an edge source and disarmed by the next preview
        /// mouse-up or mouse-move.
        /// </summary>
        protected bool _isMouseDownForDrag;

        #endregion

        #region Events cb

        /// <summary>
        /// Enter and leave on the indicator both recompute IsMouseOverExt, so moving from the
        /// column onto its adorner does not drop the hover state; a null adorner is ignored.
        /// </summary>
        private void AttachDragOutIndicator(ContentAdorner<Prism.Dravovex.Managers.Edges.DragOutIndicator> adorner)
        {
            if (adorner == null)
                return;

            adorner.Child.MouseEnter += DragOutIndicator_MouseEnter;
            adorner.Child.MouseLeave += DragOutIndicator_MouseLeave;
        }

        private void DettachDragOutIndicator(ContentAdorner<Prism.Dravovex.Managers.Edges.DragOutIndicator> adorner)
        {
            if (adorner == null)
                return;

            adorner.Child.MouseEnter -= DragOutIndicator_MouseEnter;
            adorner.Child.MouseLeave -= DragOutIndicator_MouseLeave;
        }


        private void DragOutIndicator_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateIsMouseOverExt();
        }

        private void DragOutIndicator_MouseEnter(object sender, MouseEventArgs e)
        {
            UpdateIsMouseOverExt();
        }

        private void UpdateIsMouseOverExt()
        {
            // True when the pointer is over this element or over the child of the current drag-out
            // indicator adorner.
            var a = (IsMouseOver || (GetValue(EdgesManager.DragOutIndicatorProperty) != null && (GetValue(EdgesManager.DragOutIndicatorProperty) as ContentAdorner<DragOutIndicator>).Child.IsMouseOver));

            // Writes only on a real change, avoiding needless property-change notifications.
            if (IsMouseOverExt != a)
            {
                IsMouseOverExt = a;
            }
        }

        private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (ColumnView)d;
            view.DataContext = e.NewValue;
        }

        #endregion Events cb


        static ColumnView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColumnView), new FrameworkPropertyMetadata(typeof(ColumnView)));
        }

        public ColumnView()
        {
            // Loaded and Unloaded can fire more than once as the element enters and leaves the
            // visual tree, and each time the host is told.
            Loaded += HandleLoaded;
            Unloaded += HandleUnloaded;
        }

        public Column Column
        {
            get
            {
                if (ViewModel == null)
                {
                    return null;
                }
                return ViewModel.Model;
            }
        }

        /// <summary>
        /// The ancestor search is cached only once it succeeds; a null result is searched for again
        /// on the next call.
        /// </summary>
        public DiagramView DiagramView
        {
            get
            {
                if (_host == null)
                {
                    _host = DependencyTools.FindAncestor<DiagramView>(this);
                }
                return _host;
            }
        }

        /// <summary>
        /// The setter removes content and handlers from the old popper before taking the new one,
        /// so no popper keeps calling into this view; setting null only detaches. The new popper
        /// opens on a single left click.
        /// </summary>
        internal Popper Popper
        {
            get { return _popper; }
            set
            {
                if (_popper != null)
                {
                    _popper.PopupContent = null;
                    _popper.BeforePopup -= Popper_BeforePopup;
                    _popper.AfterClosed -= Popper_AfterClosed;
                    _popper.PopupSizeChanged -= Popper_PopupSizeChanged;
                    _popper = null;
                }

                if (value == null)
                {
                    return;
                }

                _popper = value;
                _popper.ClickCount = 1;
                _popper.IsOpenMouseTrigger = MouseButton.Left;
                _popper.BeforePopup += Popper_BeforePopup;
                _popper.AfterClosed += Popper_AfterClosed;
                _popper.PopupSizeChanged += Popper_PopupSizeChanged;
            }
        }

        protected virtual void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            var host = DiagramView;
            if (host != null)
            {
                host.HandleColumnUnloaded(this);
            }
            // Clearing the cache makes the next load look up the ancestor afresh.
            _host = null;
        }

        protected virtual void HandleLoaded(object sender, RoutedEventArgs e)
        {
            var host = DiagramView;
            if (host != null)
            {
                host.HandleColumnLoaded(this);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Popper = this.GetTemplateChild("PART_Popper") as Popper;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // EdgesManager can replace the indicator adorner, so handlers move from the old
            // adorner to the new one.
            if (e.Property == EdgesManager.DragOutIndicatorProperty)
            {
                DettachDragOutIndicator(e.OldValue as ContentAdorner<DragOutIndicator>);
                AttachDragOutIndicator(e.NewValue as ContentAdorner<DragOutIndicator>);
            }
            else if (e.Property == IsMouseOverProperty)
            {
                // When the pointer leaves, the highlight is cleared and any pending highlight
                // timer is killed under the key OnMouseMove uses.
                if (!IsMouseOver)
                {
                    ViewModel.IsHighlighted = false;
                    TimerService.Kill((object)(this.GetHashCode().ToString() + ".ColumnViewHighlightRequester"));
                }
                UpdateIsMouseOverExt();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // While not highlighted, each move schedules a two-second timer under a key built from
            // this view's hash code, the same key the IsMouseOver handler kills when the pointer
            // leaves, so only a pointer still on the column leads to IsHighlighted.
            if (!ViewModel.IsHighlighted)
            {
                TimeSpan delay = TimeSpan.FromSeconds(2);

                TimerServiceHandler doIt = delegate(object o)
                {
                    ViewModel.IsHighlighted = true;
                    return false;
                };

                TimerService.Run(delay, doIt, (object)(this.GetHashCode().ToString() + ".ColumnViewHighlightRequester"));
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            if (MouseTools.IsLeft(e))
            {
                // Any left press sets the AbacusUI_showEditColumnTip flag to false.
                FlagsService.Set("AbacusUI_showEditColumnTip", false);
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Only an unhandled left press on an element marked as an edge source arms the drag;
            // marking it handled stops further bubbling.
            if (!e.Handled && (bool)GetValue(EdgesManager.IsEdgeSourceProperty) && MouseTools.IsLeft(e))
            {
                _isMouseDownForDrag = true;
                e.Handled = true;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            // Any button release disarms, so a click with no movement in between never starts a
            // drag.
            _isMouseDownForDrag = false;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // The first move after an armed press adds one dragged edge from this column's
            // endpoint and disarms, so later moves add no more edges.
            if(_isMouseDownForDrag)
            {
                _isMouseDownForDrag = false;
                EdgesManager manager = EdgesManager.GetEdgesManager(this);
                if (manager != null)
                {
                    manager.AddDraggedEdge(EdgesManager.CreateEndPoint(this));
                }
            }
        }

        /// <summary>
        /// Drops the menu so the next popup builds a new one for the current view model.
        /// </summary>
        protected virtual void Popper_AfterClosed(object sender, RoutedEventArgs args)
        {
            _popper.IsOpen = false;
            _popper.PopupContent = null;
            _contextMenu = null;
        }

        protected virtual void Popper_BeforePopup(object sender, BeforePopupArgs args)
        {
            _contextMenu = new ColumnContextMenu { ViewModel = ViewModel };
            args.Popper.PopupContent = _contextMenu;

            // The popup starts far off screen; Popper_PopupSizeChanged then sets the real location
            // from the measured popup size.
            args.Location = new Point(-32768, -32768);
        }

        protected virtual void Popper_PopupSizeChanged(object sender, BeforePopupArgs args)
        {
            var zoom = (double)GetValue(Zoom.ZoomFactorProperty);
            // By default the offset is the popper's right edge at its top, in this element's
            // coordinates.
            Point offset = new Point(_popper.DesiredSize.Width, 0);

            var scrollContentPresenter = DependencyTools.FindAncestor<ScrollContentPresenter>(this);
            // Inside a scroll area X becomes the viewport width minus 12, and Y is minus half the
            // DeZoomValue of the popup height plus half the popper's height.
            if (scrollContentPresenter != null)
            {
                offset.X = scrollContentPresenter.ViewportWidth - 12;
                offset.Y = -Zoom.DeZoomValue(args.PopupHeight, zoom) / 2 + _popper.ActualHeight / 2;
            }
            offset = Visuals.PointToScreenDpiAware(this, offset);

            Rect screenBounds = Visuals.GetScreenBounds(this);
            // If the popup would reach the screen's right edge it moves to the popper's left side
            // and the border's direction is set to Left.
            if (offset.X + args.PopupWidth >= screenBounds.Right)
            {
                offset.X = Visuals.PointToScreenDpiAware(_popper, new Point(-Zoom.DeZoomValue(args.PopupWidth, zoom), 0)).X + 12;
                var border = (args.Popper.PopupContent as ColumnContextMenu).Content as DirectBorder;
                border.DirectOrientation = System.Windows.Controls.Primitives.PlacementMode.Left;
                border.InvalidateVisual();
            }

            // On bottom overflow the popup moves up by the overflow and Ratio rises above 0.5: a
            // popup 200 high overflowing by 50 moves up 50 and gets Ratio 0.75.
            if (offset.Y + args.PopupHeight >= screenBounds.Bottom)
            {
                double over = offset.Y + args.PopupHeight - screenBounds.Bottom;
                var border = (args.Popper.PopupContent as ColumnContextMenu).Content as DirectBorder;
                offset.Y = offset.Y - over;
                border.Ratio = .5 + (over / (double)args.PopupHeight);
                border.InvalidateVisual();
            }
            else if (offset.Y <= screenBounds.Top)
            {
                // At or above the top edge the popup moves down by the gap and Ratio falls below
                // 0.5: 20 over with height 200 gives 0.4.
                double over = screenBounds.Top - offset.Y;
                var border = (args.Popper.PopupContent as ColumnContextMenu).Content as DirectBorder;
                offset.Y = offset.Y + over;
                border.Ratio = .5 - (over / (double)args.PopupHeight);
                border.InvalidateVisual();
            }

            args.Location = offset;
        }
    }
}
