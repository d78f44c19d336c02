/*
 * Draws the rubber-band rectangle of a MouseSelection over its host. It draws nothing while the
 * selection is inactive or empty. The adorner takes no focus or hit tests, and its pens, fill and
 * brushes come from a XAML resource dictionary loaded in the constructor. Each render scales the
 * pen thickness by the inverse of the host's zoom, so the outline keeps a constant on-screen
 * width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Prism.Dravovex.Controls;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Managers.MouseSelection
{
    public class MouseSelectionAdorner : Adorner
    {
        UIElement _host;
        MouseSelection _mouseSelection;

        internal MouseSelectionAdorner(UIElement host, MouseSelection mouseSelection)
            : base(host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(mouseSelection, "moustSelection");

            this._host = host;
            this._mouseSelection = mouseSelection;

            this.Focusable = false;

            this.IsHitTestVisible = false;
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            this.SnapsToDevicePixels = false;
            this.Resources.Source = new Uri("/Prism.Dravovex;component/Managers/MouseSelection/MouseSelection_Resources.xaml", UriKind.RelativeOrAbsolute);
            
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (!this._mouseSelection.SelectionActive) { return; }
            if (_mouseSelection.IsEmpty) { return; }

            // The inverse zoom becomes the pen thickness. For example, a zoom factor of 2 gives
            // 0.5, which renders as one screen unit.
            double factor = 1 / Zoom.TryGetZoomfactor(_host);
            // The resource pens are cloned before their thickness is changed, so the shared
            // resource instances are never modified.
            Pen background = ((Pen)(this.FindResource("Background_Pen"))).Clone(); background.Thickness = factor;
            Pen foreground = ((Pen)(this.FindResource("Foreground_Pen"))).Clone(); foreground.Thickness = factor;
            Pen highlight = ((Pen)(this.FindResource("Highlight_Pen"))).Clone(); highlight.Thickness = factor;


            Rect b = this._mouseSelection.Bounds;            
            drawingContext.DrawRectangle((Brush)(this.FindResource("Fill")),background,b);
            drawingContext.DrawRectangle(null,foreground,b);            
            // The highlight uses the bounds adjusted by ZoomByPixels(-2) instead of the plain
            // selection rectangle.
            drawingContext.DrawRectangle(null,highlight,b.ZoomByPixels(-2));
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return this._mouseSelection.Bounds.Size ;
        }
    }
}
