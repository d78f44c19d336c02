/*
 * Lays out the tables and merged-column hosts of the active diagram page by turning them into
 * graph vertices and edges, running a GraphSharp layout, removing overlaps, and writing the
 * resulting positions back to the visual hosts. Layout stores the request, then runs a prepare
 * step chosen by Activity that fills _vertices and _edges, then CreateGraph, then an
 * activity-specific perform step. For a full layout, the handler LayoutAlgorithm_Finished reloads
 * positions and starts an overlap-removal pass. The handler OverlappingAlgorithm_Finished then
 * restores hidden vertices, shifts added vertices beside the existing diagram, updates the hosts,
 * scrolls the canvas and invokes the caller's callback. Merging two vertices skips the layout pass
 * and goes straight to overlap removal. _vertices, _edges and _graph are shared by all these steps
 * and are replaced wholesale at several points, so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GraphSharp;
using GraphSharp.Algorithms;
using GraphSharp.Algorithms.Layout;
using GraphSharp.Algorithms.Layout.Simple.FDP;
using GraphSharp.Algorithms.Layout.Simple.Tree;
using GraphSharp.Algorithms.Layout.Simple.Circular;
using GraphSharp.Algorithms.OverlapRemoval;
using QuickGraph;
using Prism.Dravovex.WpfCanvas;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Rect = System.Windows.Rect;
using Storyboard = System.Windows.Media.Animation.Storyboard;
using UIElement = System.Windows.UIElement;
using System.Windows.Media.Animation;
using System.Collections;
using System.Windows;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;
using Prism.Dravovex.Controls;
using LanveRel.Abacus.UI.Diagram.Views;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
    public partial class LayoutHandler
    {
        public enum AlgorithmTypes
        {
            BalloonTree,
            Circular,
            CompoundFDP,
            DoubleTree,
            EfficientSugiyama,
            /// <summary>
            /// Selecting FR also hides two-table merged columns before the graph is built, and
            /// shifts coordinates in GenerateVertexPositions and back in LayoutAlgorithm_Finished.
            /// </summary>
            FR,
            KK,
            ISOM,
            LinLog,
            RadialTree,
            SimpleTree,
            Standard,
            Sugiyama,
            Topological
        }
        
        public enum Activity
        {
            LayoutWithOverlapping,
            /// <summary>
            /// Not usable: PrepareToOverlapping throws NotImplementedException for this value, as
            /// does the matching case in PerformAlgorithm.
            /// </summary>
            Overlapping,
            AddVertices,
            /// <summary>
            /// Only the two tables joined by one new merged column take part, and they are
            /// separated horizontally by overlap removal without a layout algorithm.
            /// </summary>
            MergeTwoVertices
        }
        
        /// <summary>
        /// String names of the AlgorithmTypes members from BalloonTree to Sugiyama, in the same
        /// order as the enum.
        /// </summary>
        public string[] _algorithmTypes = new string[] {
            "BalloonTree", "Circular",  "CompoundFDP", "DoubleTree", "EfficientSugiyama", "FR", "KK", "ISOM", "LinLog", "RadialTree", "SimpleTree", "Standard", "Sugiyama"
        };
        public AlgorithmTypes SelectedAlgorithmType { get; set; }
        
        /// <summary>
        /// IterationLimit adds this many iterations per vertex.
        /// </summary>
        private const int MaximalAnimationElements = 10;
        /// <summary>
        /// Upper cap applied to IterationLimit with Math.Min.
        /// </summary>
        private const int MaxIterations = 100;
        /// <summary>
        /// Reciprocal of the golden ratio, about 0.618.
        /// </summary>
        private readonly double GoldenFactor = 2.0 / (1.0 + Math.Sqrt(5));

        /// <summary>
        /// Set by Layout; it selects the prepare and perform steps, the overlap-removal parameters,
        /// and whether new vertices are shifted or the canvas is scrolled when finishing.
        /// </summary>
        private Activity _activity;
        /// <summary>
        /// Built by CreateGraph with parallel edges allowed; LoadEdgesFromGraph later copies its
        /// edges back into _edges.
        /// </summary>
        private BidirectionalGraph<Vertex, Edge> _graph;
        private LayoutAlgorithmBase<Vertex, Edge, BidirectionalGraph<Vertex, Edge>> _layoutAlgorithm;
        private IOverlapRemovalAlgorithm<Vertex> _overlappingAlgorithm;
        private LayeredTopologicalSortAlgorithm<Vertex, Edge> _topologicalAlgorithm;

        /// <summary>
        /// Gaps in canvas units, used by Border, by UniformizeVertices and PreOffsetVertices when
        /// stepping positions, and as the spacing for overlap removal.
        /// </summary>
        private float _horizontalGap = 42;
        private float _verticalGap = 8;

        private BoundedFRLayoutParameters _frParameters;
        private BalloonTreeLayoutParameters _balloonParameters;
        private RadialTreeLayoutParameters _radialTreeParameters;
        private CircularLayoutParameters _circularParameters;

        /// <summary>
        /// Snapshots of each vertex's Location and Size, rebuilt by GenerateVertexPositions and
        /// GenerateVertexSizes.
        /// </summary>
        private IDictionary<Vertex, Point> _vertexPositions = new Dictionary<Vertex, Point>();
        private IDictionary<Vertex, Size> _vertexSizes = new Dictionary<Vertex, Size>();

        private VirtualVertex _virtualVertex;
        /// <summary>
        /// Each merged-column vertex hidden for an FR layout, mapped to the two edges that linked
        /// it to its tables, so BringInvisibleVerticesBack can restore both.
        /// </summary>
        private Dictionary<Vertex, List<Edge>> _invisibleVertices;
        /// <summary>
        /// Table vertices that have not yet received an edge from a merged column; these are handed
        /// to Layers.GenerateLayers.
        /// </summary>
        private List<Vertex> _disconnectedVertices = new List<Vertex>();

        private List<Vertex> _vertices = new List<Vertex>();
        private List<Edge> _edges = new List<Edge>();
        private AbacusEnvironment _env = null;
        private WpfCanvas _canvas = null;
        
        /// <summary>
        /// Left-most and top-most positions recorded by NormalizeVertices and added back by
        /// DeNormalizeVertices.
        /// </summary>
        private float _offsetLeft = 0;
        private float _offsetTop = 0;

        /// <summary>
        /// Layout replaces null arguments with empty lists, so the prepare steps can enumerate
        /// these without null checks.
        /// </summary>
        private List<TableViewHost> _newTableHosts = null;
        private List<MergedColumnViewHost> _newMergedColumnHosts = null;
        private MergedColumnViewHost _newMergedColumnHost;
        /// <summary>
        /// Invoked by LayoutEnded with the activity, the auto-merge flag and the new table hosts.
        /// </summary>
        private DiagramView.LayoutEndedEvent _layoutEndedMethod = null;
        private bool _isAutoMerge = false;
        
        public LayoutHandler() {
        }
            
        /// <summary>
        /// The lists are stored by reference, but later steps assign new lists to _vertices and
        /// _edges, so after a layout the caller's lists and the Vertices/Edges properties can
        /// differ.
        /// </summary>
        public LayoutHandler(
            List<Vertex> vertices, List<Edge> edges, WpfCanvas canvas
        ) {
            this._vertices = vertices;
            this._edges = edges;
            this._canvas = canvas;
        }

        /// <summary>
        /// Null when no canvas is set; Tables and MergedColumns dereference Page, so they need a
        /// canvas.
        /// </summary>
        public Page Page {
            get { return _canvas != null ? _canvas.ActivePage : null; }
        }

        public IEnumerable<TableViewHost> Tables {
            get { return this.Page.Children.OfType<TableViewHost>(); }
        }

        public IEnumerable<MergedColumnViewHost> MergedColumns {
            get { return this.Page.Children.OfType<MergedColumnViewHost>(); }
        }


        public List<Vertex> Vertices {
            get { return _vertices; }
            set { _vertices = value; }
        }

        public List<Edge> Edges {
            get { return _edges; }
            set { _edges = value; }
        }

        public double Width {
            get;
            set;
        }

        public double Height {
            get;
            set;
        }

        /// <summary>
        /// Built lazily on first read from Border and IterationLimit at that moment, then cached;
        /// later changes to the vertices do not update it unless it is set back to null.
        /// </summary>
        public BoundedFRLayoutParameters FRParameters {
            get {
                if (_frParameters != null) {
                    return _frParameters;
                }

                _frParameters = new BoundedFRLayoutParameters();

                Rect border = this.Border;
                this._frParameters.Height = border.Height;
                this._frParameters.Width = border.Width;
                this._frParameters.IterationLimit = this.IterationLimit;
                this._frParameters.RepulsiveMultiplier = 0.6;
                this._frParameters.AttractionMultiplier = 1.2;
                this._frParameters.CoolingFunction = FRCoolingFunction.Linear;

                return _frParameters;
            }

            set {
                _frParameters = value;
            }
        }
        
        /// <summary>
        /// Example: 4 vertices and 3 edges give 300 + 40 + 150 = 490, which Math.Min lowers to
        /// MaxIterations, 100.
        /// </summary>
        public int IterationLimit {
            get {
                int result = 300;
                result += this._vertices.Count * MaximalAnimationElements;
                result += this._edges.Count * 50;

                result = Math.Min(result, MaxIterations);

                return result;
            }
        }

        /// <summary>
        /// Smallest PosX over all vertices; with no vertices it stays positive infinity.
        /// </summary>
        public float LeftMostVertexPosition {
            get {
                float result = float.PositiveInfinity;

                foreach (Vertex vertex in _vertices){
                    if(result > vertex.PosX) {
                        result = vertex.PosX;
                    }
                }

                return result;
            }
        }

        public float TopMostPosition {
            get {
                float result = float.PositiveInfinity;

                foreach (Vertex vertex in _vertices){
                    if(result > vertex.PosY) {
                        result = vertex.PosY;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Built lazily with a fixed Border of 1024 and MinRadius of 256, then cached.
        /// </summary>
        public BalloonTreeLayoutParameters BalloonParameters {
            get {
                if (_balloonParameters != null) {
                    return _balloonParameters;
                }

                _balloonParameters = new BalloonTreeLayoutParameters();
                this._balloonParameters.Border = 1024;
                this._balloonParameters.MinRadius = 256;

                return _balloonParameters;
            }

            set {
                _balloonParameters = value;
            }
        }

        public RadialTreeLayoutParameters RadialTreeParameters {
            get {
                if (_radialTreeParameters != null) {
                    return _radialTreeParameters;
                }

                _radialTreeParameters = new RadialTreeLayoutParameters();

                return _radialTreeParameters;
            }

            set {
                _radialTreeParameters = value;
            }
        }

        public CircularLayoutParameters CircularParameters {
            get {
                if (_circularParameters != null) {
                    return _circularParameters;
                }

                _circularParameters = new CircularLayoutParameters();

                return _circularParameters;
            }

            set {
                _circularParameters = value;
            }
        }

        /// <summary>
        /// Average vertex footprint including gaps, multiplied by the side of the smallest square
        /// grid that holds all vertices. Example: 5 vertices 100 wide give (100 + 42) = 142 on
        /// average, times ceil(sqrt 5) = 3, so 426 wide. With no vertices both averages are 0/0, so
        /// a meaningful size needs at least one vertex.
        /// </summary>
        public Rect Border {
            get {
                Rect border = new Rect();
                border.Width = 0;
                border.Height = 0;

                foreach (Vertex v in _vertices) {
                    border.Width += v.Width + this.HorizontalGap;
                    border.Height += v.Height + this.VerticalGap;
                }

                border.Width /= _vertices.Count;
                border.Height /= _vertices.Count;

                border.Width *= Math.Ceiling(Math.Sqrt(_vertices.Count));
                border.Height *= Math.Ceiling(Math.Sqrt(_vertices.Count));

                return border;
            }
        }

        /// <summary>
        /// Bounding box of all vertices; any side still infinite after the loop (no vertices)
        /// becomes 0, giving an empty rectangle at the origin.
        /// </summary>
        public Rect ActiveBorder {
            get {
                float left = float.PositiveInfinity;
                float top = float.PositiveInfinity;
                float right = float.NegativeInfinity;
                float bottom = float.NegativeInfinity;

                foreach (Vertex v in this._vertices) {
                    left = Math.Min(left, v.Left);
                    top = Math.Min(top, v.Top);
                    right = Math.Max(right, v.Right);
                    bottom = Math.Max(bottom, v.Bottom);
                }

                if (float.IsInfinity(left)) {
                    left = 0;
                }

                if (float.IsInfinity(top)) {
                    top = 0;
                }

                if (float.IsInfinity(right)) {
                    right = 0;
                }

                if (float.IsInfinity(bottom)) {
                    bottom = 0;
                }

                var border = new Rect(
                    new Point(left, top),
                    new Point(right, bottom)
                );
                return border;
            }
        }

        /// <summary>
        /// Outside AddVertices, or without a canvas, this is an empty Rect. Otherwise it bounds the
        /// table and merged-column hosts already on the page. If none are found, the corners stay
        /// infinite, which PlaceNewVerticesInDiagram checks for.
        /// </summary>
        public Rect VirtualBorder {
            get {
                if (_activity != Activity.AddVertices || _canvas == null) {
                    return new Rect();
                }

                float left = float.PositiveInfinity;
                float top = float.PositiveInfinity;
                float right = float.NegativeInfinity;
                float bottom = float.NegativeInfinity;

                List<Root> hosts = new List<Root>();
                foreach (Vertex v in this._vertices) {
                    hosts.Add(v.VisualHost);
                }

                foreach (object os in this._canvas.ActivePage.Children) {
                    if (os is TableViewHost ||
                        os is MergedColumnViewHost
                    ) {
                        // Table hosts that back a vertex of this layout are left out, so only the
                        // rest of the diagram is measured; merged-column hosts are always
                        // measured.
                        if (os is TableViewHost && hosts.Contains(os as TableViewHost)) {
                            continue;
                        }

                        Root root = os as Root;
                        if (root.X < left) {
                            left = (float)root.X;
                        }

                        if (root.Y < top) {
                            top = (float)root.Y;
                        }

                        if (root.Right > right) {
                            right = (float)root.Right;
                        }

                        if (root.Bottom > bottom) {
                            bottom = (float)root.Bottom;
                        }
                    }
                }

                return new Rect(
                    new Point(left, top),
                    new Point(right, bottom)
                );
            }
        }

        /// <summary>
        /// True after NormalizeVertices has recorded a non-zero left or top offset.
        /// </summary>
        public bool IsOffsetCoordinateSystem {
            get {
                return this._offsetLeft != 0 || this._offsetTop != 0;
            }
        }

        public float HorizontalGap {
            get { return _horizontalGap; }
        }

        public float VerticalGap {
            get { return _verticalGap; }
        }

        /// <summary>
        /// Hiding merged columns must come before the vertex and edge ranges are added, because
        /// GenerateInvisibleVertices removes vertices and edges from the lists and adds direct
        /// table-to-table edges.
        /// </summary>
        void CreateGraph() {
            this._graph = new BidirectionalGraph<Vertex, Edge>(true);

            if ( this.SelectedAlgorithmType == AlgorithmTypes.FR){
                GenerateInvisibleVertices();
            }

            this._graph.AddVertexRange(this._vertices);
            this._graph.AddEdgeRange(this._edges); 
        }
        
        /// <summary>
        /// Places vertices diagonally, each one HorizontalGap right of and VerticalGap below the
        /// previous, starting at the origin.
        /// </summary>
        void CascadeVertices() {
            float left = 0;
            float top = 0;
            
            foreach (Vertex v in this._vertices) {
                v.PosX = left;
                v.PosY = top;
                
                left += this.HorizontalGap;
                top += this.VerticalGap;
            }
        }

        /// <summary>
        /// Fills rows left to right, starting a new row after ceil(n * 0.72) vertices at the
        /// largest Bottom seen so far plus VerticalGap. Example: 10 vertices give 8 per row, so the
        /// 9th and 10th start a second row at x = 0.
        /// </summary>
        private void UniformizeVertices() {
            int tagsPerRow = Convert.ToInt16(Math.Ceiling(_vertices.Count * 0.72));

            int i = 0, j = 0, k = 0;
            float left = 0, top = 0, maxBottom = 0;
            
            for(;i < _vertices.Count; i += 1) {
                if (j == tagsPerRow) {	// we iterated over maximal number of table in colomn
                    j = 0;				// j - number of tables in current column
                    left = 0;			// vill be starting from x axis = 0
                    top = maxBottom == 0 ? 0 : maxBottom + this.VerticalGap;  // start from vertical gap on last row from top max height vertix
                    k += 1;				// another culumn
                }
                
                _vertices[i].PosX = left;
                _vertices[i].PosY = top;
                
                left += _vertices[i].Width + this.HorizontalGap;
                if (_vertices[i].Bottom > maxBottom) {
                    maxBottom = _vertices[i].Bottom;
                }
                j += 1;
            }
        }
        
        /// <summary>
        /// Moves the top-left-most corner to half the Border size. Example: with left-most PosX 300
        /// and Border width 400, each PosX changes by 200 - 300 = -100, so the left-most vertex
        /// lands at 200.
        /// </summary>
        void NormalizeVertices() {
            _offsetTop = this.TopMostPosition;
            _offsetLeft = this.LeftMostVertexPosition;
            
            Rect border = this.Border;
            float width = (float)border.Width / 2;
            float height = (float)border.Height / 2;

            foreach (Vertex v in this._vertices) {
                v.PosX += width - this._offsetLeft;
                v.PosY += height - this._offsetTop;
            }
        }
        
        /// <summary>
        /// Adds the stored offset minus half of the current Border, which undoes NormalizeVertices
        /// only when Border is unchanged, that is with the same vertex count and sizes.
        /// </summary>
        void DeNormalizeVertices() {
            Rect border = this.Border;
            float width = (float)border.Width / 2;
            float height = (float)border.Height / 2;
            
            foreach (Vertex v in this._vertices) {
                v.PosX += this._offsetLeft - width;
                v.PosY += this._offsetTop - height;
            }
        }

        void UpdateDataFromVertices() {
            this.UpdateDataFromVerticesUnimated();
        }

        /// <summary>
        /// Virtual vertices and merged-column vertices are skipped, so only table hosts get their
        /// visual position updated here.
        /// </summary>
        void UpdateDataFromVerticesUnimated() {
            foreach (Vertex vertex in _vertices) {
                if (!vertex.IsVirtualVertex && !vertex.IsMergedColumnHost) {
                    vertex.UpdateVisualHostFromProperties();
                }
            }
        }

        /// <summary>
        /// Collects every table vertex's update into one Storyboard and starts it with
        /// SnapshotAndReplace, which replaces running animations on the same properties starting
        /// from their current values.
        /// </summary>
        void UpdateDataFromVerticesAnimated() {
            Storyboard sb = new Storyboard();
            foreach (Vertex v in this._vertices) {
                if (v.IsVirtualVertex || v.IsMergedColumnHost) {
                    continue;
                }
                v.UpdateVisualHostFromProperties(sb);
            }
            
            if (_canvas != null) {
                this._canvas.BeginStoryboard(sb, HandoffBehavior.SnapshotAndReplace);
            }
        }
        
        /// <summary>
        /// For each merged column joining exactly two columns, records its two table vertices and
        /// the edges to them. It removes those edges, links the two tables directly and drops the
        /// merged-column vertex, so FR positions the tables on their own and the merged column is
        /// later placed between them.
        /// </summary>
        void GenerateInvisibleVertices() {
            _invisibleVertices = new Dictionary<Vertex, List<Edge>>();
            List<Vertex> vanishingVertices = new List<Vertex>();

            foreach(Vertex v in _vertices) {	// for all vertices
                if (v.IsMergedColumnHost && v.MergedColumnHost.MergedColumn.Columns.Count == 2) {		// For merged columns in 2
                    Vertex source = null;
                    Vertex target = null;
                    
                    // this search is need to bring the merged column in the middle of its two tables
                    foreach (Vertex iv in this._vertices){		// searching for tables of relevant Merged column (which conects 2 of them) 
                        if (iv.IsTableHost){
                            if (iv.TableHost.Table == v.MergedColumnHost.MergedColumn.Columns[0].Table){
                                source = iv;
                            } else if (iv.TableHost.Table == v.MergedColumnHost.MergedColumn.Columns[1].Table){
                                target = iv;
                            }
                        }
                    }



                    Edge e1 = null;
                    Edge e2 = null;

                    foreach (Edge e in _edges) {	// relevant edges
                        // Edges are matched in either direction, since the prepare steps create
                        // them from merged column to table.
                        if ((e.Source == v && e.Target == source) || (e.Source == source && e.Target == v)) {	// for merged column v
                            e1 = e;
                        } else if ((e.Source == v && e.Target == target) || (e.Source == target && e.Target == v)) {
                            e2 = e;
                        }
                    }

                    List<Edge> removed_edges = new List<Edge>();
                    removed_edges.Add(e1); removed_edges.Add(e2);

                    _invisibleVertices.Add(v, removed_edges);
                    vanishingVertices.Add(v);

                    this._edges.Remove(e1);
                    this._edges.Remove(e2);

                    this._edges.Add(new Edge(source, target));
                }
            }
            
            // Vertices are removed after the loop because removing from _vertices while
            // enumerating it throws InvalidOperationException.
            foreach(Vertex iv in vanishingVertices) {
                this._vertices.Remove(iv);
            }      
        }
        
        /// <summary>
        /// Reverses GenerateInvisibleVertices after overlap removal: it swaps the direct
        /// table-to-table edge back for the two original edges and re-adds the merged-column
        /// vertex.
        /// </summary>
        void BringInvisibleVerticesBack() {
            if (_invisibleVertices == null) {
                return;
            }
            
            foreach (KeyValuePair<Vertex, List<Edge>> pair in _invisibleVertices) {
                Vertex ivertex = pair.Key;
                Edge firstInvisibleEdge = pair.Value[0];
                Edge secondInvisibleEdge = pair.Value[1];
                
                Vertex previousFirstVertex = firstInvisibleEdge.Source == ivertex ? 
                    firstInvisibleEdge.Target : firstInvisibleEdge.Source;
                Vertex previousSecondVertex = secondInvisibleEdge.Source == ivertex ? 
                    secondInvisibleEdge.Target : secondInvisibleEdge.Source;
                
                Edge newEdge = null;
                
                // Finds the direct edge in either direction between the two former neighbours;
                // _edges has just been reloaded from the graph, which contains the edge added when
                // hiding.
                foreach (Edge e in _edges) {
                    if ((e.Source == previousFirstVertex && e.Target == previousSecondVertex) || 
                        (e.Source == previousSecondVertex && e.Target == previousFirstVertex) ) {
                        newEdge = e;
                        break;
                    }
                }
                
                this.Edges.Remove(newEdge);
                this.Vertices.Add(ivertex);
                this.Edges.Add(firstInvisibleEdge);
                this.Edges.Add(secondInvisibleEdge);
                
                // Centres the vertex on the midpoint of the gap between its tables. Example:
                // tables spanning 0..100 and 300..400 give (100 + 300) / 2 = 200, so a vertex 40
                // wide gets PosX 180.
                ivertex.PosX = (Math.Min(previousFirstVertex.Right, previousSecondVertex.Right) + 
                    Math.Max(previousFirstVertex.Left, previousSecondVertex.Left)) / 2 - ivertex.Width / 2;
                ivertex.PosY = (Math.Min(previousFirstVertex.Bottom, previousSecondVertex.Bottom) + 
                    Math.Max(previousFirstVertex.Top, previousSecondVertex.Top)) / 2 - ivertex.Height / 2;
            }
        }
        
        /// <summary>
        /// Rebuilds _vertices from the overlap algorithm's rectangles, taking each rectangle's
        /// top-left as the vertex position; list order follows the dictionary's enumeration.
        /// </summary>
        void LoadVerticesFromOverlapAlgorithm() {
            this._vertices = new List<Vertex>();
            
            foreach (KeyValuePair<Vertex, Rect> kvp in this._overlappingAlgorithm.Rectangles) {
                kvp.Key.PosX = (float) kvp.Value.Left;
                kvp.Key.PosY = (float) kvp.Value.Top;
                this._vertices.Add(kvp.Key);
            }
        }
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same vertex appears twice in _vertices.
        /// </summary>
        Dictionary<Vertex, Rect> GetVertexRectanglePairs() {
            Dictionary<Vertex, Rect> dict = new Dictionary<Vertex, Rect>();
            foreach (Vertex vertex in this._vertices) {
                dict.Add( vertex, vertex.Area );
            }
            
            return dict;
        }
        
        /// <summary>
        /// Merging uses one-way horizontal FSA with only a horizontal gap, so the two tables are
        /// separated sideways; every other activity uses both gaps.
        /// </summary>
        OverlapRemovalParameters GetOverlapParameters() {
            switch (this._activity) {
                case Activity.MergeTwoVertices:
                    return new OneWayFSAParameters() {
                        HorizontalGap = this.HorizontalGap,
                        Way = OneWayFSAWayEnum.Horizontal
                    };
                    
                default:
                    return new OverlapRemovalParameters() {
                        HorizontalGap = this.HorizontalGap,
                        VerticalGap = this.VerticalGap
                    };
            }
        }
        
        void CreateOverlapAlgorithm() {
            switch(this._activity) {
                case Activity.MergeTwoVertices:
                    // The cast matches because GetOverlapParameters returns OneWayFSAParameters
                    // for the same activity.
                    this._overlappingAlgorithm = new OneWayFSAAlgorithm<Vertex>(
                        this.GetVertexRectanglePairs(),
                        this.GetOverlapParameters() as OneWayFSAParameters
                    );
                    break;
                    
                default:
                    this._overlappingAlgorithm = new FSAAlgorithm<Vertex>(
                        this.GetVertexRectanglePairs(),
                        this.GetOverlapParameters()
                    );
                    break;
            }

            // OverlappingAlgorithm_Finished unsubscribes itself, so creating a new algorithm on
            // every run does not stack handlers.
            this._overlappingAlgorithm.Finished += this.OverlappingAlgorithm_Finished;
        }
        
        /// <summary>
        /// Grows the layout bounds to at least the canvas size, keeping them centred. Example: a
        /// layout 300 high on an 800-high canvas gets a height delta of 500, so Y moves up 250 and
        /// the height becomes 800.
        /// </summary>
        void BringIntoView() {
            Rect border = this.ActiveBorder;
            Rect borderLayoutRect = border;

            if (borderLayoutRect.Height < this._canvas.ActualHeight) {
                double heightDelta = this._canvas.ActualHeight - borderLayoutRect.Height;
                borderLayoutRect.Y -= heightDelta / 2;
                borderLayoutRect.Height += heightDelta;
            }

            if (borderLayoutRect.Width < this._canvas.ActualWidth) {
                double widthDelta = this._canvas.ActualWidth - borderLayoutRect.Width;
                borderLayoutRect.X -= widthDelta / 2;
                borderLayoutRect.Width += widthDelta;
            }

            this._canvas.BringIntoView(
                borderLayoutRect,
                false
            );
        }
        
        /// <summary>
        /// Positions must be loaded before the hidden vertices come back, because their placement
        /// uses the final table positions. New vertices are shifted before the visuals are updated
        /// so that the hosts receive the shifted coordinates.
        /// </summary>
        void OverlappingAlgorithm_Finished(object sender, EventArgs e) {
            this._overlappingAlgorithm.Finished -= this.OverlappingAlgorithm_Finished;
            
            this.LoadVerticesFromOverlapAlgorithm();
            this.LoadEdgesFromGraph();
            // Restored merged-column vertices did not take part in overlap removal; their position
            // comes only from their two tables.
            this.BringInvisibleVerticesBack();
            
            if (this._activity == Activity.AddVertices) {
                this.PlaceNewVerticesInDiagram();
            }
            
            this.UpdateDataFromVertices();

            // The page's bounds are recomputed after the hosts have moved.
            this._canvas.ActivePage.InvalidateBounds(true);

            // Don't bring into view if we're merging two vertices
            if (this._activity != Activity.MergeTwoVertices) {
                this.BringIntoView();
            }

            this.SetCursorDefault();
            this.LayoutEnded();
        }

        /// <summary>
        /// Does nothing when no callback was passed to Layout.
        /// </summary>
        void LayoutEnded() {
            if (this._layoutEndedMethod != null) {
                this._layoutEndedMethod(this._activity, this._isAutoMerge, this._newTableHosts);
            }
        }

        /// <summary>
        /// For FR the vertices are shifted by NormalizeVertices before the snapshot, so the
        /// recorded positions are the shifted ones.
        /// </summary>
        void GenerateVertexPositions() {
            this._vertexPositions = new Dictionary<Vertex, Point>();
            
            if ( this.SelectedAlgorithmType == AlgorithmTypes.FR){
                NormalizeVertices();
            }
            
            foreach (Vertex vertex in this._vertices) {
                this._vertexPositions.Add(vertex, vertex.Location);
            }
        }
        
        /// <summary>
        /// Makes PosX values unique by nudging each vertex right by 1 until its X is unused.
        /// Example: three vertices at X = 0 end up at 0, 1 and 2.
        /// </summary>
        void SetInitialGapping() {
            Dictionary<float, float> dict = new Dictionary<float, float>();
            
            foreach (Vertex v in this._vertices) {
                while (dict.ContainsKey(v.PosX)) {
                    v.PosX += 1;
                }
                
                dict.Add(v.PosX, v.PosY);
            }
        }
        
        void GenerateVertexSizes() {
            this._vertexSizes = new Dictionary<Vertex, Size>();
            
            foreach (Vertex vertex in this._vertices) {
                this._vertexSizes.Add(vertex, vertex.Size);
            }
        }
        
        /// <summary>
        /// NaN coordinates from the layout algorithm become 0; _vertices is rebuilt in the order of
        /// VertexPositions.
        /// </summary>
        void LoadVerticesFromLayoutAlgorithm() {
            this._vertices = new List<Vertex>();
            
            foreach(KeyValuePair<Vertex, Point> kvp in this._layoutAlgorithm.VertexPositions) {
                kvp.Key.PosX = double.IsNaN(kvp.Value.X) ? 0 : (float) kvp.Value.X;
                kvp.Key.PosY = double.IsNaN(kvp.Value.Y) ? 0 : (float) kvp.Value.Y;
                this._vertices.Add(kvp.Key);
            }
        }
        
        void LoadEdgesFromGraph() {
            this._edges = new List<Edge>();
            
            foreach (Edge e in this._graph.Edges) {
                this._edges.Add(e);
            }
        }

        /// <summary>
        /// FR coordinates are shifted back before anything else, so the gapping and overlap removal
        /// that follow work in page coordinates.
        /// </summary>
        void LayoutAlgorithm_Finished(object sender, EventArgs e) {
            this._layoutAlgorithm.Finished -= this.LayoutAlgorithm_Finished;
            this.LoadVerticesFromLayoutAlgorithm();

            if(this.SelectedAlgorithmType == AlgorithmTypes.FR){
                this.DeNormalizeVertices();
            }
            
            // Vertices at identical points are spread apart first, so no two rectangles enter
            // overlap removal at exactly the same position.
            this.PreOffsetVertices();
            this.LoadEdgesFromGraph();
            this.CreateOverlapAlgorithm();
            this._overlappingAlgorithm.Compute();
        }

        void topologicalAlgorithm_Finished(object sender, EventArgs e)
        {
        }
        
        float GetCenterY(Rect rect) {
            return (float)(rect.Top + rect.Bottom) / 2;
        }
        
        /// <summary>
        /// Shifts every laid-out vertex so its left edge sits 2 * HorizontalGap right of the
        /// existing hosts and the vertical centres align. Example: a virtual right of 1000, an
        /// active left of 50 and a gap of 42 give x = 1034, so the left edge moves to 1084.
        /// </summary>
        void PlaceNewVerticesInDiagram() {
            Rect virtualBorder = VirtualBorder;
            Rect border = this.ActiveBorder;

            // An infinite left edge means VirtualBorder found no existing hosts, so the vertices
            // stay where the layout put them.
            if (float.IsInfinity((float)virtualBorder.Left)) {
                return;
            }

            float x = (float)(virtualBorder.Right) - (float)(border.Left) + HorizontalGap * 2;
            float y = GetCenterY(virtualBorder) - GetCenterY(border);
            
            foreach (Vertex t in this._vertices) {
                t.PosX += x;
                t.PosY += y;
            }
        }
      
        /// <summary>
        /// Only identical top-left points count; overlapping areas with different corners do not.
        /// </summary>
        bool IsIntersects(Vertex v1, Vertex v2) {
            return v1.PosX == v2.PosX && v1.PosY == v2.PosY;
        }
        
        bool IsPlaceAlreadyTaken(List<Vertex> reservedVertices, Vertex vertexToPlace) {
            foreach (Vertex reservedVertix in reservedVertices) {
                if (this.IsIntersects(reservedVertix, vertexToPlace)) {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Each vertex is pushed right by HorizontalGap until no earlier vertex has the same point.
        /// Example: three vertices at (0, 0) end at X = 0, 42 and 84.
        /// </summary>
        void PreOffsetVertices() {
            List<Vertex> reservedVertices = new List<Vertex>();
            foreach (Vertex v in this._vertices) {
                while (this.IsPlaceAlreadyTaken(reservedVertices, v)) {
                    v.PosX += this.HorizontalGap;
                }
                
                reservedVertices.Add(v);
            }
        }
        
        bool isFullyConnected() {
           return false;
        }
        
        /// <summary>
        /// Because isFullyConnected returns false, the only early exit is having fewer than two
        /// vertices.
        /// </summary>
        void CreateVirtualVertex() {
            if (this._vertices.Count < 2 || this.isFullyConnected()) {
                return;
            }
            
            // The vertex is sized from Border before being added, so its own size is not part of
            // the average; it is then passed to ConnectToAll together with the vertex and edge
            // lists.
            this._virtualVertex = new VirtualVertex(this.Border);
            this._vertices.Add(this._virtualVertex);  
            
            this._virtualVertex.ConnectToAll(_vertices, _edges);
        }
        
        /// <summary>
        /// Both cursor methods do nothing when Layout was given no environment.
        /// </summary>
        void SetCursorWaiting() {
            if (this._env == null) {
                return;
            }

            this._env.WaitingHandler.SetWaiting(true, true, true);
        }

        void SetCursorDefault() {
            if (this._env == null) {
                return;
            }

            this._env.WaitingHandler.ReleaseWaiting();
        }

        // chooses where to connect layers
        Vertex GetDesignatedVertexForLayersConnection() {
            // Returns null when there are no edges, or when no edge touches a table host.
            if (this._edges == null || this._edges.Count == 0) {
                return null;
            }
            
            // Example: edges A-M, B-M and B-N, with A and B as table hosts, give A = 1 and B = 2,
            // so A is returned.
            Dictionary<Vertex, int> relations = new Dictionary<Vertex, int>();
            foreach (Edge e in _edges) {		// we compute statistics - for each table - how much edges a connected to it
                if (e.Source.IsTableHost) {
                    if (!relations.ContainsKey(e.Source)) {
                        relations.Add(e.Source, 0);
                    }

                    relations[e.Source] += 1;
                }
                
                if (e.Target.IsTableHost) {
                    if (!relations.ContainsKey(e.Target)) {
                        relations.Add(e.Target, 0);
                    }
                    
                    relations[e.Target] += 1;
                }
            }
            
            // Despite its name, this holds the smallest edge count.
            int max = int.MaxValue;
            foreach (int i in relations.Values) {	// for all table statistics, find table with fewest edges
                if (i < max) {
                    max = i;
                }
            }
            
            // Among tables tied for the fewest edges, the first one the dictionary enumerates is
            // chosen.
            foreach (KeyValuePair<Vertex, int> kvp in relations) {
                if(kvp.Value == max) {
                    return kvp.Key;
                }
            }
            
            return null;
        }

        #region -- prepare functions -- //
        /// <summary>
        /// Turns the new table hosts into vertices and links each new merged column to whichever of
        /// its tables is also new. It then lays all vertices out in rows, hands the still-unlinked
        /// tables to Layers and adds a virtual vertex.
        /// </summary>
        private void PrepareToAddVertices(){
            Dictionary<Table,           Vertex>     tableToVertexTuples       = new Dictionary<Table, Vertex>();
            Vertex newVertex = null;
            
            // With no new tables, the new merged columns are not processed either.
            if (this._newTableHosts == null || this._newTableHosts.Count == 0) {
                return;
            }

            foreach (TableViewHost th in this._newTableHosts) {
                newVertex = new Vertex(th, (float) th.X, (float) th.Y, (float) th.Width, (float) th.Height);
                this._vertices.Add(newVertex);

                // If two hosts show the same table, only the first one's vertex receives
                // merged-column edges.
                if (!tableToVertexTuples.ContainsKey(th.Table)) {
                    tableToVertexTuples.Add(th.Table, newVertex);
                }

                this._disconnectedVertices.Add(newVertex);
            }

            foreach (MergedColumnViewHost mch in this._newMergedColumnHosts) {
                newVertex = new Vertex(mch, (float) mch.X, (float) mch.Y, (float) mch.Width, (float) mch.Height);
                this._vertices.Add(newVertex);

                foreach (Column c in mch.MergedColumn.Columns) {
                    // A table that is not among the new table hosts is already on the page and
                    // gets no edge here.
                    Vertex target;
                    if (!tableToVertexTuples.TryGetValue(c.Table, out target)) {
                        continue;
                    }
                    _edges.Add(new Edge(newVertex, target));
                    if (this._disconnectedVertices.Contains(target)) {
                        this._disconnectedVertices.Remove(target);
                    }
                }
            }
            
            // The row layout comes before layering, so the layout algorithm starts from these
            // positions.
            this.UniformizeVertices();
            
            Layers layers = new Layers();
            layers.GenerateLayers(this._disconnectedVertices, this._edges);
            
            this.CreateVirtualVertex(); 
        }
        
        /// <summary>
        /// Builds vertices for every table and merged-column host on the page, and an edge from
        /// each merged column to each of its columns' tables. It layers the unlinked tables,
        /// connects the layers to the designated vertex and adds a virtual vertex.
        /// </summary>
        private void PrepareToLayoutWithOverlapping() {
            List<MergedColumnViewHost>              mergedColumns             = new List<MergedColumnViewHost>();
            Dictionary<MergedColumnViewHost, Vertex> mergedColumnHostToVertexTuples = new Dictionary<MergedColumnViewHost, Vertex>();
            Dictionary<Table,           Vertex>     tableToVertexTuples       = new Dictionary<Table, Vertex>();
            Vertex newVertex = null;
            List<TableViewHost> tables = this.Tables.ToList();
            List<MergedColumnViewHost> cForeign = this.MergedColumns.ToList();
            tables.ForEach(th => {
                newVertex = new Vertex(th, (float) th.X, (float) th.Y, (float) th.Width, (float) th.Height);
                this._vertices.Add(newVertex);

                if (!tableToVertexTuples.ContainsKey(th.Table)) {
                    tableToVertexTuples.Add(th.Table, newVertex);
                }

                this._disconnectedVertices.Add(newVertex);
            });

            cForeign.ForEach(mch => {
                newVertex = new Vertex(mch, (float) mch.X, (float) mch.Y, (float) mch.Width, (float) mch.Height);
                this._vertices.Add(newVertex);
                mergedColumnHostToVertexTuples.Add(mch, newVertex);
                
                mergedColumns.Add(mch);
            });
            
            cForeign.ForEach(host => {
                host.MergedColumn.Columns.ToList().ForEach(c => {
                    // The indexer throws KeyNotFoundException if a column's table has no table
                    // host on the page.
                    var target = tableToVertexTuples[c.Table];
                    _edges.Add(new Edge(mergedColumnHostToVertexTuples[host], target));
                    if (this._disconnectedVertices.Contains(target)) {
                        this._disconnectedVertices.Remove(target);
                    }
                });
            });

            // The designated vertex is chosen from the merged-column edges before layering adds
            // further edges.
            var designatedVertex = this.GetDesignatedVertexForLayersConnection();
            var layersOrganizer = new Layers();
            
            layersOrganizer.GenerateLayers(this._disconnectedVertices, this._edges);
            layersOrganizer.ConnectLayersToVertex(designatedVertex, this._edges);
            
            this.CreateVirtualVertex(); 
        }
        
    	private void PrepareToOverlapping(){
        	throw new NotImplementedException("Direct overlapping without layouting is not supported.");
    	}

	    /// <summary>
	    /// Adds a vertex for each table host whose table is one of the first two columns' tables of
	    /// the new merged column, then joins the first two vertices with one edge.
	    /// </summary>
	    private void PrepareToMergeTwoVertices(){
            if (this._newMergedColumnHost == null) {
                return;
            }
            
            foreach (object os in this._canvas.ActivePage.Children) {
                if (os is TableViewHost) {
                    TableViewHost th = os as TableViewHost;
                    if(th != null && (this._newMergedColumnHost.MergedColumn.Columns[0].Table == (os as TableViewHost).Table ||
						this._newMergedColumnHost.MergedColumn.Columns[1].Table == (os as TableViewHost).Table)) {
							this._vertices.Add(new Vertex(th, (float) th.X, (float) th.Y, (float) th.Width, (float) th.Height));
                        }
                    }
                }
            
            // This needs at least two entries in _vertices, and it links whichever two are first
            // in the list.
            this._edges.Add(new Edge(this._vertices[0], this._vertices[1]));
        }
        #endregion
        
        private void PrepareToActivity(){
            switch (this._activity) {
                case Activity.AddVertices:
                    this.PrepareToAddVertices();
                    break;

                case Activity.LayoutWithOverlapping:
                    this.PrepareToLayoutWithOverlapping();
                    break;

                case Activity.Overlapping:
                    this.PrepareToOverlapping();
                    break;
                    
                case Activity.MergeTwoVertices:
                    this.PrepareToMergeTwoVertices();
                    break;
            }
        }
        #region -- perform functions -- //
        /// <summary>
        /// Builds the layout algorithm through CreateLayoutAlgorithm and runs it; the rest of the
        /// run continues in LayoutAlgorithm_Finished.
        /// </summary>
        private void PerformLayout(){
            this.CreateLayoutAlgorithm(null);
            this._layoutAlgorithm.Compute();
        }
        
        private void PerformAddVertices(){
            PerformLayout();
        }
        
        /// <summary>
        /// No layout pass: edges come from the graph built by CreateGraph, and overlap removal
        /// starts from the hosts' current positions.
        /// </summary>
        private void PerformMerge(){
            this.LoadEdgesFromGraph();
            this.CreateOverlapAlgorithm();
            
            this._overlappingAlgorithm.Compute();
        }
        
        private void PerformAlgorithm(){
            switch (this._activity) {
                case Activity.AddVertices:
                    this.PerformAddVertices();
                    break;

                case Activity.LayoutWithOverlapping:
                    this.PerformLayout();
                    break;

                case Activity.Overlapping:
                    throw new NotImplementedException("Direct overlapping without layouting is not supported.");

                case Activity.MergeTwoVertices:
                    this.PerformMerge();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Entry point. It stores the request in fields that the later steps and both Finished
        /// handlers read, so this handler carries the state of one run at a time.
        /// </summary>
        public void Layout(
            AbacusEnvironment env, WpfCanvas canvas, Activity activity, AlgorithmTypes algorithmType, 
            List<TableViewHost> newTableHosts, List<MergedColumnViewHost> newMergedColumnHosts, 
            MergedColumnViewHost newMergedColumnHost, DiagramView.LayoutEndedEvent layoutEndedMethod,
            bool isAutoMerge
        ) {
            this._env = env;
            this._canvas = canvas;
            this.SelectedAlgorithmType = algorithmType;
            this._activity = activity;
            // Null host lists become empty lists, so the prepare steps can enumerate them without
            // null checks.
            this._newTableHosts = newTableHosts ?? new List<TableViewHost>();
            this._newMergedColumnHosts = newMergedColumnHosts ?? new List<MergedColumnViewHost>();
            this._newMergedColumnHost = newMergedColumnHost;
            this._layoutEndedMethod = layoutEndedMethod;
            this._isAutoMerge = isAutoMerge;
        
            this.SetCursorWaiting();

            // The order is required: the prepare step fills _vertices and _edges, CreateGraph
            // copies them into _graph, and the perform step reads the graph.
            new ExceptionHandler("AbacusUI.LayoutHandler", true, true).RunSafe(new NullHandler(() => {
                this.PrepareToActivity();
                this.CreateGraph();
                this.PerformAlgorithm();
            }));

            // The waiting cursor is also released at the end of OverlappingAlgorithm_Finished.
            this.SetCursorDefault();
        }
        private static EdgeTypes pp(Edge e) { return default(EdgeTypes); }
    }
}
