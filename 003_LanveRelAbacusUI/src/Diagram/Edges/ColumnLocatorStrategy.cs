/*
 * Places edge ends for column end points. The end sits at the row's center height on the table's
 * left or right border, whichever faces the other end, and the edge leaves horizontally.
 */
using System.Windows;
using System.Windows.Media;
using Prism.Dravovex.Managers.Edges;

namespace LanveRel.Abacus.UI.Diagram.Edges
{
    public class ColumnLocatorStrategy : IEndPointLocatorStrategy
    {
        public static readonly ColumnLocatorStrategy Instance = new ColumnLocatorStrategy();


        public virtual Point DetermineAbsLocation(EndPoint sourceAnchor, EndPoint sinkAnchor)
        {
            var pointSource = sourceAnchor.CenterParentLocation;
            var pointSink = sinkAnchor.CenterParentLocation;
            
            var pointResult = pointSource;

            // The source anchor is expected to be a ColumnEndPoint, because its table transform
            // and width are read.
            var colm = sourceAnchor as ColumnEndPoint;

            var transform = colm.TableToHostTransform as MatrixTransform;
            if (null != transform)
            {
                // With a table offset of X 40 and a width of 160, a sink to the right gives X=200;
                // otherwise the result is X=40. Without a transform, the row center X is kept.
                if (pointSource.X < pointSink.X)
                {
                    var mat = transform.Matrix;
                    pointResult.X = mat.OffsetX + colm.TableVisual.ActualWidth;
                }
                else
                {
                    pointResult.X = transform.Matrix.OffsetX;
                }
            }

            return pointResult;
        }


        public virtual Vector DetermineVector(EndPoint sourceAnchor, EndPoint sinkAnchor)
        {
            var pointSource = sourceAnchor.CenterParentLocation;
            var pointSink = sinkAnchor.CenterParentLocation;

            // The direction is purely horizontal: the sign of dx, so -1, 0 or 1. It is 0 when both
            // centers share an X.
            var xSign = System.Math.Sign(pointSink.X - pointSource.X);
            var ySign = 0;

            return new Vector(xSign, ySign);
        }
    }
}
