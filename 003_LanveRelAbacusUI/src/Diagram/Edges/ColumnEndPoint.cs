/*
 * Edge end point attached to a column row inside a table view. It finds the enclosing TableView by
 * walking up the visual tree and caches the column-to-table and table-to-edges-host transforms.
 * From these it computes the edge's center: half the row height, placed within the narrower of the
 * row and table widths, then clamped vertically into the table's visible area.
 * CheckForLocationChangeCore clears the caches, recomputes the center and reports whether it
 * moved. ColumnLocatorStrategy reads TableVisual and TableToHostTransform from it.
 */
using System.Windows;
using System.Windows.Media;
using LanveRel.Abacus.UI.Diagram.Views;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using Prism.Dravovex.Managers.Edges;

namespace LanveRel.Abacus.UI.Diagram.Edges
{
    public class ColumnEndPoint : EndPoint
    {
        /// <summary>
        /// Found lazily by TableVisual and kept for later calls.
        /// </summary>
        private TableView _hostingTable;
        private ColumnView _hostingColumn;
        /// <summary>
        /// Null means not yet computed. CheckForLocationChangeCore resets this transform to null,
        /// and that reset makes MakeSureItemTransformExists recompute both transforms.
        /// </summary>
        private Transform _cachedColumnToTableTransform;
        private Transform _cachedTableToEdgesHostTransform;

        /// <summary>
        /// NaN marks the cached center as invalid; Points.Empty is reserved as the "no location"
        /// result.
        /// </summary>
        private Point _cachedCenter = Points.NanPoint;

        #region Constructor as Additional Accessors

        public ColumnEndPoint(ColumnView host) : base(host)
        {
            _hostingColumn = host;
            DrawEndPoint = true;
        }

        #endregion

        #region Properties for locator strategies        
        /// <summary>
        /// Gives a point at the row's height, pushed toward the sink by DockDistance, capped at
        /// half the horizontal gap. With X=100, sink X=300 and DockDistance 20, this gives
        /// min(20,100)=20, so X=120. With the sink at X=50 it gives -min(20,25), so X=80. The edge
        /// path is cast to StraightEdgePath.
        /// </summary>
        public Point AnchorLocation
        {
            get
            {
                if (null == Edge)
                    return Points.Empty;

                var pt = Location;
                var sinkPt = Edge.Sink.Location;

                var geo = (Edge.Path as StraightEdgePath) ;
                var len=  System.Math.Min(geo.DockDistance, System.Math.Abs(pt.X - sinkPt.X) / 2.0);
                if (pt.X > sinkPt.X)
                    len *= -1;                

                return new Point(pt.X + len, pt.Y);
            }
        }


        public ColumnView ColumnView
        {
            get { return _hostingColumn;}
        }


        /// <summary>
        /// Resolved once and cached. VerifyNotNull throws when the column has no TableView
        /// ancestor.
        /// </summary>
        public TableView TableVisual
        {
            get
            {
                if (null == _hostingTable)
                    _hostingTable = FindTable(_hostingColumn);
                PrismNullArgumentException.VerifyNotNull(_hostingTable, "_hostingTable");
                return _hostingTable;
            }
        }


        public Transform TableToHostTransform
        {
            get
            {
                MakeSureItemTransformExists();
                return _cachedTableToEdgesHostTransform;
            }
        }

        /// <summary>
        /// Returns early, leaving the caches unchanged, while the edges host is not an ancestor of
        /// the column, so a later call can try again.
        /// </summary>
        private void RecalcItemTransform()
        {
            if (!Edge.Host.Host.IsAncestorOf(Host))
                return;

            if (!_hostingColumn.IsDescendantOf(TableVisual))
            {
                _cachedColumnToTableTransform = Transform.Identity;
                _cachedTableToEdgesHostTransform = Transform.Identity;
            }

            // The as-cast yields null for any transform that is not a MatrixTransform. That leaves
            // the cache empty, and the callers then fall back to false or Points.Empty.
            _cachedColumnToTableTransform = _hostingColumn.TransformToVisual(TableVisual) as MatrixTransform;
            _cachedTableToEdgesHostTransform = TableVisual.TransformToVisual(Edge.Host.Host) as MatrixTransform;
        }

        private void MakeSureItemTransformExists()
        {
            if (null == _cachedColumnToTableTransform || null == _cachedTableToEdgesHostTransform)
                RecalcItemTransform();
        }

        /// <summary>
        /// True when the row's vertical middle, in table coordinates, lies between the bottom of
        /// the header and the table's height.
        /// </summary>
        private bool IsVisibleInTable()
        {
            MakeSureTransformExists();
            if (null == _cachedColumnToTableTransform || !(_cachedColumnToTableTransform is MatrixTransform))
                return false;

            double y = ((MatrixTransform) _cachedColumnToTableTransform).Matrix.OffsetY + _hostingColumn.ActualHeight/2;
            return y >= TableVisual.HeaderHeight && y <= TableVisual.ActualHeight;
        }

        /// <summary>
        /// Moves pt vertically so the row's middle lands inside the table. In midi style it always
        /// targets the table's vertical center. Otherwise rows above the header snap to the header
        /// line, and rows below the table snap to its bottom. With HeaderHeight 30, ActualHeight
        /// 200 and y=250, pt moves up by 50.
        /// </summary>
        private Point FitToTable(Point pt)
        {
            MakeSureItemTransformExists();
            if (null == _cachedColumnToTableTransform || !(_cachedColumnToTableTransform is MatrixTransform))
                return Points.Empty;

            double y = ((MatrixTransform) _cachedColumnToTableTransform).Matrix.OffsetY + _hostingColumn.ActualHeight/2;
            if (TableVisual.IsMidiStyle)
                pt.Y -= y - TableVisual.ActualHeight/2;
            else if (y < TableVisual.HeaderHeight)
                pt.Y -= y - TableVisual.HeaderHeight;
            else if (y > TableVisual.ActualHeight)
                pt.Y -= y - TableVisual.ActualHeight;
            return pt;
        }

        /// <summary>
        /// Walks visual parents and returns null if no TableView is found above the column.
        /// </summary>
        private TableView FindTable(ColumnView item)
        {
            var explorer = item as FrameworkElement;
            while (null != explorer && !(explorer is TableView))
                explorer = VisualTreeHelper.GetParent(explorer) as FrameworkElement;            

            return explorer as TableView;
        }
        #endregion

        /// <summary>
        /// Computed once per invalidation. Takes the row center (half the narrower of row and table
        /// width, half the row height), maps it through the base transform into the edges host,
        /// then clamps it with FitToTable. Early Empty results are not cached.
        /// </summary>
        public override Point CenterParentLocation
        {
            get
            {
                if (null == Edge)
                    return Points.Empty;

                if (null == Edge.Host)
                    return Points.Empty;

                if (Points.IsNan(_cachedCenter))
                {
                    MakeSureTransformExists();
                    if (null == _transform)
                        return Points.Empty;

                    Point pt = new Point(System.Math.Min(Host.ActualWidth, TableVisual.ActualWidth) / 2, ColumnView.ActualHeight / 2);
                    pt = _transform.Transform(pt);
                    _cachedCenter = FitToTable(pt);
                }
                return _cachedCenter;
            }
        }

        /// <summary>
        /// Clears the cached center and the column transform, recalculates the base transform, then
        /// returns true only when the new center differs from the previous one.
        /// </summary>
        protected override bool CheckForLocationChangeCore()
        {
            Point pt = _lastCachedCenter;
            _cachedColumnToTableTransform = null;
            _cachedCenter = Points.NanPoint;
            RecalcTransform();
            _lastCachedCenter = CenterParentLocation;
            return !pt.Equals(_lastCachedCenter);
        }
    }
}
