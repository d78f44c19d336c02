/*
 * Shows a fixed 454×615 tree image that Relocate centres horizontally on its parent canvas and
 * rests on the canvas bottom. When the canvas is too short, the tree sinks below the bottom edge
 * by up to 100 pixels.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.Window.Welcome
{
    public class TreeImage : CanvasImage
    {
        public const double TopMargin = 20;
        public const double MaxProjection = -100;

        public TreeImage()
            : base("/LanveRel.Abacus.UI;component/Resources/images/diagram/blueset/welcome/tree_454x615.png", UriKind.RelativeOrAbsolute, 454, 615)
        {
            // Starts on the canvas bottom before any Relocate runs.
            Canvas.SetBottom(this, 0);
        }

        public override void Relocate()
        {
            Canvas canvas = Parent as Canvas;

            if (canvas == null)
            {
                SetNaN();
                return;
            }

            // Centring never places the tree left of AnchorMargins.Left.
            double horizontalCenter = Math.Max((canvas.ActualWidth - ActualWidth) * 0.5, AnchorMargins.Left);
            Canvas.SetLeft(this, horizontalCenter);

            if (Canvas.ActualHeight < ActualHeight + TopMargin)
            {
                // Example: canvas 600 high with a 615-high tree and a 20 top margin gives -35. A
                // 400-high canvas gives -235, clamped to MaxProjection -100.
                double vlt = Canvas.ActualHeight - TopMargin - ActualHeight;
                double bottom = Math.Max(Math.Min(0, vlt), MaxProjection);
                
                Canvas.SetBottom(this, bottom);
                return;
            }

            Canvas.SetBottom(this, 0);
        }

    }
}
