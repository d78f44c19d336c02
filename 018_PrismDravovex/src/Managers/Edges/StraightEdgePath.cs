/*
 * Draws an edge as a straight line between the two anchor points, with decorations at each end. A
 * tapered tab is drawn at the source anchor when the anchor is horizontally apart from the source
 * location. At the sink end, either a small rounded marker is drawn when Sink.DrawEndPoint is
 * false, or a mirrored tab is drawn. The connecting line extends one unit into each end's
 * decoration. DockDistance sets how far the anchors lie from the endpoints and how long the tabs
 * are.
 */
namespace Prism.Dravovex.Managers.Edges
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    using Prism.Runtime.Base.Exceptions;

    public class StraightEdgePath : EdgePath
    {
        /// <summary>
        /// Shared instance with DockDistance 0.
        /// </summary>
        public static StraightEdgePath Instance = new StraightEdgePath(0);
        public StraightEdgePath(Int32 dockDistance)        
        {
            this.DockDistance = dockDistance;
        }

        /// <summary>
        /// Leaves DockDistance at 0, like Instance.
        /// </summary>
        public StraightEdgePath()
        {
            
        }

        public Int32 DockDistance { get; private set; }

        public override Geometry GetGeometry(Edge edge)
        {
            PrismNullArgumentException.VerifyNotNull(edge, "edge");
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                Point p1 = edge.Source.Location; 
                Point p4 = edge.Sink.Location;

                Point p2 = edge.Source.GetAnchorLocation(this.DockDistance, 0.0d);
                Point p3 = edge.Sink.GetAnchorLocation(this.DockDistance, 0.0d);

                double anchorWidth = 5.0d;
                // hOff is +1 when the source anchor lies to the right of the source location and
                // -1 otherwise, including when they are equal; vOff is the sign of the vertical
                // step from source anchor to sink anchor, or 0 when level.
                Int32 hOff = p1.X < p2.X ? 1 : -1;
                int vOff = p2.Y < p3.Y ? 1 : p2.Y > p3.Y ? -1 : 0;

                // Example: DockDistance 20 and hOff 1 give 20, so the source tab spans from x =
                // p2.X - 6 to p2.X - 20, back toward the source location.
                Int32 dockOffset = hOff * this.DockDistance;

                if (p1.X != p2.X)
                {
                    double cDockOffset = dockOffset * 0.3;
                    ctx.BeginFigure(p2, true, false);
                    // Filled and unclosed: p2, then two points 5 above the anchor, then two points
                    // 5 below it, then back to p2; this makes a tab 10 units high that is narrow
                    // at the anchor.
                    ctx.PolyLineTo(new List<Point>{  p2, 
                                                     new Point(p2.X - cDockOffset, p2.Y - anchorWidth),
                                                     new Point(p2.X - dockOffset, p2.Y - anchorWidth),
                                                     new Point(p2.X - dockOffset, p2.Y + anchorWidth),
                                                     new Point(p2.X - cDockOffset, p2.Y + anchorWidth),
                                                     p2 }, 
                                                     true, false);
                }

                // Four cubic segments with control points at half the radius trace a closed
                // rounded marker 8 units across, centred on the sink anchor.
                if (!edge.Sink.DrawEndPoint)
                {
                    double width = 4.0d;
                    double height = 4.0d;

                    Double centerX = p3.X;
                    Double centerY = p3.Y;

                    Double offset = 0.5d;

                    Double x0 = centerX - width;
                    Double x1 = centerX - width*offset;
                    Double x2 = centerX;
                    Double x3 = centerX + width*offset;
                    Double x4 = centerX + width;

                    Double y0 = centerY - height;
                    Double y1 = centerY - height * offset;
                    Double y2 = centerY;
                    Double y3 = centerY + height * offset;
                    Double y4 = centerY + height;

                    
                    ctx.BeginFigure(new Point(x2, y0), true, true);
                    ctx.BezierTo(new Point(x3, y0), new Point(x4, y1), new Point(x4, y2), true, false);
                    ctx.BezierTo(new Point(x4, y3), new Point(x3, y4), new Point(x2, y4), true, false);
                    ctx.BezierTo(new Point(x1, y4), new Point(x0, y3), new Point(x0, y2), true, false);
                    ctx.BezierTo(new Point(x0, y1), new Point(x1, y0), new Point(x2, y0), true, false);

                }
                else if (p4.X != p3.X)
                {
                    // The sign is flipped so the sink tab points away from the line, the opposite
                    // way to the source tab. Example: hOff 1 and DockDistance 20 place it between
                    // p3.X + 6 and p3.X + 20.
                    dockOffset *= -1;
                    double cDockOffset = dockOffset * 0.3;
                    ctx.BeginFigure(p3, true, false);
                    ctx.PolyLineTo(new List<Point>{  p3, 
                                                     new Point(p3.X - cDockOffset, p3.Y - anchorWidth),
                                                     new Point(p3.X - dockOffset, p3.Y - anchorWidth),
                                                     new Point(p3.X - dockOffset, p3.Y + anchorWidth),
                                                     new Point(p3.X - cDockOffset, p3.Y + anchorWidth),
                                                     p3 }, 
                                                     true, false);
                }
                // Moving each end one unit by hOff and vOff makes the line reach into both
                // decorations. Example: with hOff 1 and vOff 1 it runs from (p2.X - 1, p2.Y - 1)
                // to (p3.X + 1, p3.Y + 1).
                ctx.BeginFigure(new Point(p2.X - hOff, p2.Y - vOff), true, false);
                ctx.LineTo(new Point(p3.X + hOff, p3.Y + vOff), true, false);

            }

            return geometry;
        } 
    }
}
