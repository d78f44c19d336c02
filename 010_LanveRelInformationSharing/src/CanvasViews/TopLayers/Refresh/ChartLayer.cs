/*
 * A LargeLayer with no added behaviour; its drawing override only defers to the base. Factory uses
 * it as the refresh overlay for chart, list, combo box, date/time and indicator views.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh
{
    using LanveRel.InformationSharing;
    using LanveRel.Visualization.Canvas;
    using LanveRel.IntelliAppServices;
    using LanveRel.Visualization.Canvas.Common;
    using System.Drawing.Drawing2D;
    using Prism.Runtime.Common.Drawing;

    public class ChartLayer : LargeLayer
    {

        public ChartLayer(Canvas canvas, IWidget host)
            : base(canvas, host)
        {
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            base.DrawObjectBody(eg);
        }
    }
}
