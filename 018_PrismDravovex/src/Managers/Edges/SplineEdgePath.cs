/*
 * Draws an edge from sink to source as a single figure. While either end is an unattached
 * DragEndPoint, the figure is a straight line; otherwise it is two cubic Bézier segments that meet
 * at the midpoint, with control points taken from each endpoint's GetAnchorLocation.
 */
namespace Prism.Dravovex.Managers.Edges
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    using Prism.Runtime.Base.Exceptions;

    public class SplineEdgePath : EdgePath
    {
        public static SplineEdgePath Instance = new SplineEdgePath();

        public SplineEdgePath()
        {
        }

        public override Geometry GetGeometry(Edge edge)
        {
            PrismNullArgumentException.VerifyNotNull(edge, "edge");
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                Point sink = edge.Sink.Location;
                Point source = edge.Source.Location;
                ctx.BeginFigure(sink, true, false);

                // Either end being an unattached DragEndPoint is enough to draw a plain line.
                if ((edge.Source is DragEndPoint && (edge.Source as DragEndPoint).IsAttached == false) ||
                    (edge.Sink is DragEndPoint && (edge.Sink as DragEndPoint).IsAttached == false))
                {
                    ctx.LineTo(source, true, true);
                }
                else
                {
                    double xStep = source.X - sink.X;
                    double yStep = source.Y - sink.Y;

                    Point middlePoint = new Point(sink.X + xStep / 2, sink.Y + yStep / 2);

                    // Example: sink (0,0) and source (200,80) give the midpoint (100,40) and
                    // anchor arguments 50 (a quarter of the x distance) and 10 (an eighth of the y
                    // distance), both made positive.
                    Point p2 = edge.Source.GetAnchorLocation(Math.Abs(xStep / 4), Math.Abs(yStep / 8));
                    Point p4 = edge.Sink.GetAnchorLocation(Math.Abs(xStep / 4), Math.Abs(yStep / 8));

                    // Three points make one cubic segment; its first control point equals the
                    // start point, and the curve ends at the midpoint.
                    ctx.PolyBezierTo(new[] { sink, p2, middlePoint }, true, true);

                    ctx.PolyBezierTo(new[] { middlePoint, p4, source }, true, true);
                }
               
            }

            return geometry;
        } 
    }
}
