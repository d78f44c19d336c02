/*
 * Keeps a Polyline connecting the anchor point of a CurlyBorder's host element to a point on the
 * TreeImage. Relocate recomputes the points from the elements' Canvas positions. It does nothing
 * until Tree, Curl, CurlHost and a Polyline content are all set. A two-point shape becomes a
 * horizontal line to the tree. A three-point shape gets a short horizontal anchor segment, then a
 * line to a point chosen by RatioX and RatioY on the tree, bent when the tree point is higher.
 */
using System;
using System.Linq;
using System.Windows.Shapes;
using Prism.Dravovex.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace LanveRel.Abacus.UI.Window.Welcome
{
    public class CanvasConnector : CanvasContentBase
    {

        public CanvasConnector()
        {

        }


        public CanvasConnector(Polyline content)
            : base(content)
        {

        }

        public CanvasConnector(Polyline content, TreeImage tree, CurlyBorder curl)
            : base(content)
        {
            Tree = tree;
            Curl = curl;

        }

        public Polyline Shape
        {
            get { return Content as Polyline; }
        }

        #region base

        private TreeImage _tree;
        private CurlyBorder _curl;
        private CanvasRelativeContent _curlHost;

        public TreeImage Tree
        {
            get { return _tree; }
            set { _tree = value; }
        }

        public CurlyBorder Curl
        {
            get { return _curl; }
            set { _curl = value; }
        }

        public CanvasRelativeContent CurlHost
        {
            get { return _curlHost; }
            set { _curlHost = value; }
        }

        #endregion

        #region base

        public bool IsPrepared
        {
            get
            {
                return Tree != null &&
                        Curl != null &&
                        CurlHost != null &&
                        Shape != null;
            }
        }

        #endregion


        /// <summary>
        /// Upper limit for the horizontal anchor segment leaving the curl host; the segment is also
        /// capped at half the horizontal gap.
        /// </summary>
        public double AnchorLineLength = 60;

        public override void Relocate()
        {
            if (!IsPrepared)
                return;

            double left = Canvas.GetLeft(Tree);
            // Converts the tree's Canvas.Bottom into a top coordinate, because the polyline points
            // are measured from the canvas top.
            double top = Canvas.ActualHeight - Canvas.GetBottom(Tree) - Tree.ActualHeight;


            double curlHostLeft = Canvas.GetLeft(CurlHost);
            // Curl.Ratio is the fraction of the host's height measured down from the host's top
            // edge.
            double curlHostTop = Canvas.ActualHeight - Canvas.GetBottom(CurlHost) - CurlHost.ActualHeight * (1 - Curl.Ratio);

            if (Curl.DirectOrientation == PlacementMode.Left)
            {
                curlHostLeft += CurlHost.ActualWidth;
            }

            // start.X is +1 when the host is left of the tree and -1 when it is right of it.
            // Example: host at 500, tree point at 200 gives -1, end.X 501, and prePoint.X = 500 -
            // min(60, 150.5) = 440.
            Vector start = new Vector(1, 1);
            if (curlHostLeft > left)
            {
                start.Negate();
            }

            System.Windows.Point end = new Point(curlHostLeft - start.X, curlHostTop);

            System.Windows.Point endShow = new Point(
                left + RatioX * Tree.ActualWidth,
                top + RatioY * Tree.ActualHeight);

            Point prePoint = new Point(curlHostLeft + start.X * Math.Min(AnchorLineLength, 0.5 * Math.Abs(end.X - endShow.X)), curlHostTop);

            // With exactly two points, the line runs level from the anchor to 10 pixels inside the
            // tree's right edge.
            if (Shape.Points.Count == 2)
            {
                endShow.X = left + Tree.ActualWidth - 10;
                endShow.Y = end.Y;
                Shape.Points[0] = end;
                Shape.Points[1] = endShow;
                return;
            }

            // When the tree point is above the anchor, the tree is to the left, and the host's top
            // neighbour is the canvas, the end drops to the anchor's height and slides toward it
            // by min(3·dy/prePoint.Y, 1). Example: dy 20 with prePoint.Y 300 gives a ratio of 0.2.
            if (endShow.Y < end.Y && left < curlHostLeft && _curlHost.Relatives.Top is Canvas)
            {
                double dy = (end.Y - endShow.Y);
                double ratioy = Math.Min(dy * 3 / prePoint.Y, 1);
                endShow.Y = prePoint.Y;
                endShow.X = endShow.X + (prePoint.X - endShow.X) * ratioy;
                endShow.Y = Math.Max(endShow.Y, prePoint.Y);
            }

            // The indexer only replaces points, so the polyline must already hold three points.
            Shape.Points[0] = end;
            Shape.Points[1] = prePoint;
            Shape.Points[2] = endShow;
        }
    }
}
