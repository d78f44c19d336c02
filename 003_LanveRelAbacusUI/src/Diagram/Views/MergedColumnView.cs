/*
 * A column view for merged columns. It refuses drags and places its popup so that it stays on
 * screen. Construction requires a view model, sets it, and registers handlers for the
 * drag-permission and selection-change routed events. InvalidateEdges makes the attached edges
 * match the hosting element's visibility and, when they are visible, asks each one to recheck its
 * layout.
 */
using LanveRel.Abacus.UI.Diagram.ViewModels;
using System.Windows;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;
using Prism.Dravovex.Managers.Edges;
using Prism.Dravovex.Managers.Selection;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using System.Linq;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    public class MergedColumnView : ColumnView
    {
        static MergedColumnView()
        {
            // Makes WPF look up the default style under the MergedColumnView type rather than
            // under ColumnView.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MergedColumnView), new FrameworkPropertyMetadata(typeof(MergedColumnView)));
        }

        public static readonly double EllipseSize = 20.0;

        #region Constructors

        internal MergedColumnView(MergedColumnViewModel viewModel)
        {
            PrismNullArgumentException.VerifyNotNull(viewModel, "viewModel");

            ViewModel = viewModel;

            this.AddHandler(Prism.Dravovex.Controls.LMNT.AllowDragEvent, new AllowDragHandler(AllowDragHandler));
            this.AddHandler(Selections.IsSelectedChangedEvent, new RoutedGenericHandler<bool>(HandleIsSelectedChanged));
        }
        #endregion
        
        private void ToggleColumnViewVisibility()
        {
            if (IsMouseOver)
            {
                AnimateShowColumnView();
            }
            else
            {
                AnimateHideColumnView();
            }
        }

		private void AnimateShowColumnView()
		{
            
        }

        private void AnimateHideColumnView()
        {
            
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        
        public override void OnApplyTemplate()
        {
            
        }
        
        protected override void Popper_PopupSizeChanged(object sender, Prism.Dravovex.Controls.BeforePopupArgs args)
        {
        	// The popup's size is in zoomed units, so DeZoomValue converts it back before it is
        	// used as an offset in _popper's coordinates.
        	double zoomFactor = (double)GetValue(Zoom.ZoomFactorProperty);
            
            //put tip to displayed outside the table view
            
            Point tipMargin = new Point(4.0, 4.0);
            // The preferred location is 4 units right of and below this view's top-left corner, in
            // screen coordinates.
            tipMargin = Visuals.PointToScreenDpiAware(this, tipMargin);
            
            Rect screenBounds = Visuals.GetScreenBounds(this);
            
            // Example: X 1800 plus width 200 reaches 2000, which is at or past a right edge of
            // 1920. The popup then moves to the left of _popper by its de-zoomed width plus 4.
            if(tipMargin.X + args.PopupWidth >= screenBounds.Right)
            {
            	tipMargin.X = Visuals.PointToScreenDpiAware(
            		_popper, 
            		new Point((-4.0 - Zoom.DeZoomValue(args.PopupWidth, zoomFactor)), 0.0)).X;
            }
            // Vertically, a popup that would reach the screen bottom is moved up by its de-zoomed
            // height, less 12.
            if( tipMargin.Y + args.PopupHeight >= screenBounds.Bottom  )
            {
            	
            	tipMargin.Y = Visuals.PointToScreenDpiAware(
            		_popper, 
            		new Point(0.0, 12.0 - Zoom.DeZoomValue(args.PopupHeight, zoomFactor))).Y;
				
            }
            
           	args.Location = tipMargin;
        }
        
        private void HandleIsSelectedChanged(object sender, RoutedGenericArgs<bool> args)
        {
        }

        private void AllowDragHandler(object sender, AllowDragArgs e)
        {
            // Marking the event handled stops later handlers from granting the drag.
            e.AllowDrag = false;
            e.Handled = true;
        }

        public void InvalidateEdges()
        {
            // Edges are not touched before the view is loaded.
            if (!IsLoaded) return;

            // Edges are collapsed only when the parent is a MergedColumnViewHost that is itself
            // collapsed; otherwise they are made visible.
            var visibility = Parent is MergedColumnViewHost && ((FrameworkElement)Parent).Visibility == Visibility.Collapsed ? Visibility.Collapsed : Visibility.Visible; 

            // Takes a snapshot of the edges attached to this view and applies the visibility to
            // each. Only edges that become visible recheck their layout.
            EdgesManager.GetEdgesManager(this)[this].OfType<EdgeView>().ToList().ForEach(ev =>
            {
                ev.Visibility = visibility;
                if (visibility == Visibility.Visible)
                {
                    ev.CheckForLayoutChanges();
                }                
            });
        }
    }
}
