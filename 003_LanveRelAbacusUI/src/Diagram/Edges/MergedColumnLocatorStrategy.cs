/*
 * Locator for merged-column end points. The end sits exactly at the source anchor's center, and
 * the edge gets no preferred direction.
 */
using System.Windows;
using Prism.Dravovex.Managers.Edges;

namespace LanveRel.Abacus.UI.Diagram.Edges
{
    /// <summary>
    /// Locator implementation of merged column.
    /// </summary>
    public class MergedColumnLocatorStrategy : IEndPointLocatorStrategy
    {
        /// <summary>
        /// Shared instance, because the strategy holds no state.
        /// </summary>
        public static readonly MergedColumnLocatorStrategy Instance = new MergedColumnLocatorStrategy();


        public virtual Point DetermineAbsLocation(EndPoint sourceAnchor, EndPoint sinkAnchor)
        {
            var pointSource = sourceAnchor.CenterParentLocation;
            var pointSink = sinkAnchor.CenterParentLocation;

            // The result depends only on the source center; the sink plays no part in it.
            var pointResult = pointSource;

            return pointResult;
        }


        public virtual Vector DetermineVector(EndPoint sourceAnchor, EndPoint sinkAnchor)
        {
            var pointSource = sourceAnchor.CenterParentLocation;
            var pointSink = sinkAnchor.CenterParentLocation;

            var xSign = System.Math.Sign(pointSink.X - pointSource.X);
            var ySign = System.Math.Sign(pointSink.Y - pointSource.Y);

            // Always the zero vector, whatever the relative positions of the two ends.
            return new Vector(0, 0);
        }
    }
}
