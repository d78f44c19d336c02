/*
 * Base edge-shape strategy that turns an Edge into a Geometry. This default version begins and
 * ends its single segment at edge.Location, so it draws a zero-length figure; subclasses override
 * GetGeometry to draw visible shapes.
 */
namespace Prism.Dravovex.Managers.Edges
{
    using System.Windows;
    using System.Windows.Media;

    using Prism.Runtime.Base.Exceptions;

    public class EdgePath
    {
        public static EdgePath Default = new EdgePath();

        public EdgePath()
        {
            
        }

        public virtual Geometry GetGeometry(Edge edge)
        {
            PrismNullArgumentException.VerifyNotNull(edge, "edge");

            StreamGeometry geometry = new StreamGeometry();
            using(StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(edge.Location, true, false);
                ctx.LineTo(edge.Location, true, true);
            }

            return geometry;
        } 
    }
}
