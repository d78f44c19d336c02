/*
 * Non-interactive adorner that draws the drag rectangle of a MouseSelection. It reads
 * IsSelectionActive, IsEmpty and Bounds on each render, and it draws nothing while the selection
 * is inactive or empty. Its pens and fill come from a resource dictionary loaded in the
 * constructor.
 */
#region using

using Prism.Runtime.Base.Exceptions;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

#endregion

namespace Prism.Dravovex
{
    public class MouseSelectionAdorner : Adorner
    {
        private UIElement _host;

        private MouseSelection _mouseSelection;

        internal MouseSelectionAdorner(UIElement host, MouseSelection mouseSelection) : base(host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(mouseSelection, "moustSelection");

            _host = host;
            _mouseSelection = mouseSelection;

            Focusable = false;
            IsHitTestVisible = false;

            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            SnapsToDevicePixels = false;

            Resources.Source = new Uri("/Prism.Dravovex;component/Resources/MouseSelection.xaml", UriKind.RelativeOrAbsolute);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (!_mouseSelection.IsSelectionActive ||
                _mouseSelection.IsEmpty)
            {
                return;
            }

            // Each pen's thickness is 1 divided by the host's zoom factor, so a factor of 2 gives
            // 0.5.
            double v = 1 / Zoom.TryGetZoomfactor(_host);

            Pen fillPen = (Pen)FindResource("Background_Pen");
            // The resource pen is cloned before its Thickness is set, because resource objects may
            // be frozen or shared with other users.
            fillPen = fillPen.Clone();
            fillPen.Thickness = v;

            Pen strokePen = (Pen)FindResource("Foreground_Pen");
            strokePen = strokePen.Clone();
            strokePen.Thickness = v;

            Pen strokePen2 = (Pen)FindResource("Highlight_Pen");
            strokePen2 = strokePen2.Clone();
            strokePen2.Thickness = v;

            Rect mousebounds = _mouseSelection.Bounds;
            drawingContext.DrawRectangle((Brush)FindResource("Fill"), fillPen, mousebounds);
            drawingContext.DrawRectangle(null, strokePen, mousebounds);
            // The third outline uses the highlight pen on the rectangle returned by
            // Rects.ZoomByPixels for the bounds and -2.
            drawingContext.DrawRectangle(null, strokePen2, Rects.ZoomByPixels(mousebounds, -2));
        }

        /// <summary>
        /// Desired size follows the selection's current extent, which is empty-sized while no
        /// selection is active.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return _mouseSelection.Bounds.Size;
        }
    }
}
