/*
 * Edge end point for a column shown inside a merged-column host. The end anchors to the host
 * rather than the row and is not drawn. The constructor finds the MergedColumnViewHost through the
 * logical tree and requires it. RecalcTransform maps that host into the edges host, and
 * CenterParentLocation places the end 12 units right of the host's left edge, at its mid height.
 */
using System.Windows;
using System.Windows.Media;
using LanveRel.Abacus.UI.Diagram.Views;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using Prism.Dravovex.Managers.Edges;

namespace LanveRel.Abacus.UI.Diagram.Edges
{
    public class MergedColumnEndPoint : EndPoint
    {
        private MergedColumnViewHost _hostingRoot;
        private ColumnView _hostingColumn;


        public MergedColumnEndPoint(ColumnView host) : base(host)
        {
            _hostingColumn = host;
            _hostingRoot = FindRoot(_hostingColumn);
            // Throws at construction when the column has no MergedColumnViewHost ancestor.
            PrismNullArgumentException.VerifyNotNull(_hostingRoot, "_hostingRoot");
            DrawEndPoint = false;
        }

        public ColumnView ColumnView
        {
            get { return _hostingColumn; }
        }

        public MergedColumnViewHost MergedColumnViewHost
        {
            get { return _hostingRoot; }
        }

        protected override void RecalcTransform()
        {
            if (null == _hostingRoot)
                return;
            if (null == Edge || null == Edge.Host || null == Edge.Host.Host)
                return;
            if (!Edge.Host.Host.IsAncestorOf(Host))
                return;
            // When the merged host contains the edges host, the identity transform is used.
            // CenterParentLocation treats identity as having no location.
            if (_hostingRoot.IsAncestorOf(Edge.Host.Host))
                _transform = Transform.Identity;
            else
                _transform = _hostingRoot.TransformToVisual(Edge.Host.Host) as MatrixTransform;
        }

        public override Point CenterParentLocation
        {
            get
            {
                if (null == Host)
                    return Points.Empty;

                if (null == Edge)
                    return Points.Empty;

                if (null == Edge.Host)
                    return Points.Empty;

                MakeSureTransformExists();
                // A missing or identity transform yields Points.Empty, so no position is reported.
                if (null == _transform || _transform == Transform.Identity)
                {
                    return Points.Empty;
                }
                // For a host 40 high, the point (12,20) in host coordinates is mapped into the
                // edges host.
                Point pt = new Point(12, _hostingRoot.ActualHeight / 2);
                return _transform.Transform(pt);
            }
        }


        /// <summary>
        /// Searches for the closest MergedColumnViewHost
        /// </summary>
        private MergedColumnViewHost FindRoot(ColumnView item)
        {
            // Walks logical parents, not visual ones as ColumnEndPoint does, and returns null when
            // no host is found.
            var explorer = item as FrameworkElement;
            while (null != explorer && !(explorer is MergedColumnViewHost))
                explorer = LogicalTreeHelper.GetParent(explorer) as FrameworkElement;

            return explorer as MergedColumnViewHost;
        }
    }
}
