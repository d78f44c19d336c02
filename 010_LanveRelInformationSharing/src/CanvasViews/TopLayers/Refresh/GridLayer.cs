namespace LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh
{
    using LanveRel.InformationSharing;
    using LanveRel.Visualization.Canvas;
    using LanveRel.IntelliAppServices;
    using LanveRel.Visualization.Canvas.Common;
    using System.Drawing.Drawing2D;
    using Prism.Runtime.Common.Drawing;

    /// <summary>
    /// A LargeLayer with no added behaviour; its drawing override only calls the base. Factory uses
    /// it as the refresh overlay for grid views only.
    /// </summary>
    public class GridLayer : LargeLayer
    {

        public GridLayer(Canvas canvas, IWidget host)
            : base(canvas, host)
        {
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            base.DrawObjectBody(eg);
        }
    }
}
