/*
 * A diagram edge bound to an EdgeViewModel that highlights itself after the mouse rests on it.
 * Setting ViewModel copies it into DataContext. A mouse move over an unhighlighted edge schedules
 * a timer, keyed by this instance's hash code, that sets IsHighlighted after two seconds. Leaving
 * the edge clears the highlight and kills that timer. Rendering is skipped unless both endpoints
 * exist and the edge is Visible.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    public class EdgeView : Prism.Dravovex.Managers.Edges.Edge, IDiagramElementView
    {
        /// <summary>
        /// The change callback keeps DataContext equal to ViewModel, so bindings in the edge's
        /// template follow it.
        /// </summary>
        public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(EdgeViewModel), typeof(EdgeView),
            new PropertyMetadata(null, HandleViewModelChanged));

        private        static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EdgeView source = (EdgeView) d;

            source.DataContext = e.NewValue;
        }

        #region Constructors
        public EdgeView(Prism.Dravovex.Managers.Edges.EndPoint source, Prism.Dravovex.Managers.Edges.EndPoint sink)
            : base(source, sink)
        {
        }

        public EdgeView(EdgeViewModel viewModel, Prism.Dravovex.Managers.Edges.EndPoint source, Prism.Dravovex.Managers.Edges.EndPoint sink)
            : this(source, sink)
        {
            ViewModel = viewModel;
        }

        public EdgeViewModel ViewModel 
        {
            get { return (EdgeViewModel)GetValue(ViewModelProperty); }
            set { base.SetValue(ViewModelProperty, value); }
        }
        #endregion

        #region Method Overrides
        protected override Geometry GetDrawingPath(Geometry geometry)
        {
            // Curves are replaced by their flattened, line-segment approximation before drawing.
            return geometry.GetFlattenedPathGeometry();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without both endpoints there is no path to draw, and a hidden or collapsed edge
            // draws nothing.
            if (Source == null || Sink == null || Visibility != Visibility.Visible)
            {
                return;
            }

            base.OnRender(drawingContext);
        }
        #endregion

        #region IDiagramElementView Implementation
        IDiagramElementViewModel IDiagramElementView.ViewModel
        {
            get { return ViewModel; }
        }
        #endregion
        
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == UIElement.IsMouseOverProperty)
            {

                if (ViewModel != null && !IsMouseOver)
                {
                    ViewModel.IsHighlighted = false;
                    // Uses the same key as OnMouseMove, so a highlight request still pending when
                    // the mouse leaves is cancelled.
                    TimerService.Kill(this.GetHashCode() + ".EdgeViewHighlightRequester");
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (ViewModel != null && !ViewModel.IsHighlighted)
            {
                TimeSpan delay = TimeSpan.FromSeconds(2);
                TimerServiceHandler handler = o =>
                {
                    // ViewModel is read again when the timer fires because it may have been
                    // cleared during the delay.
                    if (ViewModel != null)
                    {
                        ViewModel.IsHighlighted = true;
                    }
                    return false;
                };

                TimerService.Run(delay, handler,
                                 this.GetHashCode() + ".EdgeViewHighlightRequester");
            }
        }
    }
}
