// Stand-in for Graph# (GraphSharp): layout algorithms (bounded Fruchterman-Reingold, circular,
// balloon and radial tree) over a QuickGraph BidirectionalGraph. Positions are the top-left corners
// the caller passes in and reads back from VertexPositions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GraphSharp.Algorithms.Layout;
using QuickGraph;

namespace GraphSharp.Algorithms.Layout
{
    public interface ILayoutParameters { }

    public abstract class LayoutParametersBase : ILayoutParameters { }

    public abstract class LayoutAlgorithmBase<TVertex, TEdge, TGraph> : AlgorithmBase
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        protected LayoutAlgorithmBase(TGraph visitedGraph, IDictionary<TVertex, Point> vertexPositions)
        {
            VisitedGraph = visitedGraph;
            VertexPositions = vertexPositions != null ? new Dictionary<TVertex, Point>(vertexPositions) : new Dictionary<TVertex, Point>();
            // Each vertex the caller gave no position starts at the origin in this stub. The
            // Graph# layout base only copies the positions it is given and adds no entries of its
            // own.
            foreach (var v in visitedGraph.Vertices)
                if (!VertexPositions.ContainsKey(v)) VertexPositions[v] = new Point();
        }

        public TGraph VisitedGraph { get; private set; }
        public IDictionary<TVertex, Point> VertexPositions { get; private set; }

        protected IEnumerable<TVertex> Neighbours(TVertex v)
        {
            return VisitedGraph.OutEdges(v).Select(e => e.Target).Concat(VisitedGraph.InEdges(v).Select(e => e.Source));
        }
    }
}

namespace GraphSharp.Algorithms.Layout.Simple.FDP
{
    public enum FRCoolingFunction { Linear, Exponential }

    public class BoundedFRLayoutParameters : LayoutParametersBase
    {
        public BoundedFRLayoutParameters()
        {
            Width = 1000; Height = 1000; IterationLimit = 200;
            RepulsiveMultiplier = 0.6; AttractionMultiplier = 1.2; CoolingFunction = FRCoolingFunction.Exponential;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public int IterationLimit { get; set; }
        public double RepulsiveMultiplier { get; set; }
        public double AttractionMultiplier { get; set; }
        public FRCoolingFunction CoolingFunction { get; set; }
    }

    /// <summary>Fruchterman-Reingold force-directed layout kept inside Width x Height.</summary>
    public class FRLayoutAlgorithm<TVertex, TEdge, TGraph> : LayoutAlgorithmBase<TVertex, TEdge, TGraph>
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        public FRLayoutAlgorithm(TGraph graph, IDictionary<TVertex, Point> positions, BoundedFRLayoutParameters parameters)
            : base(graph, positions)
        {
            Parameters = parameters ?? new BoundedFRLayoutParameters();
        }

        public BoundedFRLayoutParameters Parameters { get; private set; }

        /// <summary>
        /// This stub starts from the caller's positions, with vertices given no position at the
        /// origin. The Graph# bounded FR layout first puts each vertex that has no position at a
        /// random point inside Width x Height.
        /// </summary>
        protected override void InternalCompute()
        {
            var vertices = VisitedGraph.Vertices.ToList();
            if (vertices.Count == 0) return;
            double w = Math.Max(1, Parameters.Width), h = Math.Max(1, Parameters.Height);
            double k = Math.Sqrt(w * h / vertices.Count);
            double kRep = k * Parameters.RepulsiveMultiplier, kAttr = k * Parameters.AttractionMultiplier;
            double initialTemperature = Math.Min(w, h) / 10, temperature = initialTemperature;
            var rnd = new Random(vertices.Count);
            for (int it = 0; it < Parameters.IterationLimit; it++)
            {
                var disp = vertices.ToDictionary(v => v, v => new Vector());
                for (int i = 0; i < vertices.Count; i++)
                    for (int j = i + 1; j < vertices.Count; j++)
                    {
                        Vector d = VertexPositions[vertices[i]] - VertexPositions[vertices[j]];
                        if (d.Length < 0.01) d = new Vector(rnd.NextDouble() - 0.5, rnd.NextDouble() - 0.5);
                        double len = Math.Max(d.Length, 0.01);
                        Vector f = d / len * (kRep * kRep / len);
                        disp[vertices[i]] += f;
                        disp[vertices[j]] -= f;
                    }
                foreach (var e in VisitedGraph.Edges)
                {
                    if (EqualityComparer<TVertex>.Default.Equals(e.Source, e.Target)) continue;
                    Vector d = VertexPositions[e.Source] - VertexPositions[e.Target];
                    double len = Math.Max(d.Length, 0.01);
                    Vector f = d / len * (len * len / kAttr);
                    disp[e.Source] -= f;
                    disp[e.Target] += f;
                }
                foreach (var v in vertices)
                {
                    Vector d = disp[v];
                    double len = d.Length;
                    Point p = VertexPositions[v];
                    if (len > 0) p += d / len * Math.Min(len, temperature);
                    VertexPositions[v] = new Point(Math.Min(w, Math.Max(0, p.X)), Math.Min(h, Math.Max(0, p.Y)));
                }
                temperature = Parameters.CoolingFunction == FRCoolingFunction.Linear
                    ? initialTemperature * (1.0 - (double)(it + 1) / Parameters.IterationLimit)
                    : temperature * 0.95;
            }
        }
    }
}

namespace GraphSharp.Algorithms.Layout.Simple.Circular
{
    public class CircularLayoutParameters : LayoutParametersBase { }

    /// <summary>Places the vertices on one circle, each getting an arc as long as its diagonal.</summary>
    public class CircularLayoutAlgorithm<TVertex, TEdge, TGraph> : LayoutAlgorithmBase<TVertex, TEdge, TGraph>
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        private readonly IDictionary<TVertex, Size> sizes;

        public CircularLayoutAlgorithm(TGraph graph, IDictionary<TVertex, Point> positions, IDictionary<TVertex, Size> sizes, CircularLayoutParameters parameters)
            : base(graph, positions)
        {
            this.sizes = sizes ?? new Dictionary<TVertex, Size>();
        }

        protected override void InternalCompute()
        {
            var vertices = VisitedGraph.Vertices.ToList();
            Func<TVertex, double> diag = v => { Size s; return sizes.TryGetValue(v, out s) ? Math.Sqrt(s.Width * s.Width + s.Height * s.Height) : 10; };
            double perimeter = vertices.Sum(diag);
            double radius = perimeter / (2 * Math.PI);
            double angle = 0;
            foreach (var v in vertices)
            {
                double a = perimeter > 0 ? diag(v) / perimeter * 2 * Math.PI : 0;
                angle += a / 2;
                Size s; sizes.TryGetValue(v, out s);
                VertexPositions[v] = new Point(radius + radius * Math.Cos(angle) - s.Width / 2, radius + radius * Math.Sin(angle) - s.Height / 2);
                angle += a / 2;
            }
        }
    }
}

namespace GraphSharp.Algorithms.Layout.Simple.Tree
{
    public class BalloonTreeLayoutParameters : LayoutParametersBase
    {
        public BalloonTreeLayoutParameters() { MinRadius = 2; Border = 20; }
        public int MinRadius { get; set; }
        public float Border { get; set; }
    }

    public class RadialTreeLayoutParameters : LayoutParametersBase
    {
        public RadialTreeLayoutParameters() { LayerDistance = 250; }
        public double LayerDistance { get; set; }
    }

    /// <summary>
    /// Shared tree placement: a spanning tree from the highest-degree vertex of every component;
    /// children share their parent's angular sector by leaf count, depth sets the radius.
    /// </summary>
    public abstract class RadialTreeLayoutBase<TVertex, TEdge, TGraph> : LayoutAlgorithmBase<TVertex, TEdge, TGraph>
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        protected RadialTreeLayoutBase(TGraph graph, IDictionary<TVertex, Point> positions) : base(graph, positions) { }

        protected abstract double RadiusOf(int depth);
        protected abstract double ComponentGap { get; }

        protected override void InternalCompute()
        {
            var placed = new HashSet<TVertex>();
            double offsetX = 0;
            foreach (var root in VisitedGraph.Vertices.OrderByDescending(v => VisitedGraph.Degree(v)).ToList())
            {
                if (placed.Contains(root)) continue;
                var children = new Dictionary<TVertex, List<TVertex>>();
                var depth = new Dictionary<TVertex, int> { { root, 0 } };
                var queue = new Queue<TVertex>();
                queue.Enqueue(root);
                placed.Add(root);
                while (queue.Count > 0)
                {
                    var v = queue.Dequeue();
                    children[v] = new List<TVertex>();
                    foreach (var n in Neighbours(v))
                        if (placed.Add(n)) { children[v].Add(n); depth[n] = depth[v] + 1; queue.Enqueue(n); }
                }
                var leaves = new Dictionary<TVertex, int>();
                Func<TVertex, int> count = null;
                count = v => leaves[v] = children[v].Count == 0 ? 1 : children[v].Sum(c => count(c));
                count(root);
                double extent = RadiusOf(depth.Values.Max());
                var local = new Dictionary<TVertex, Point>();
                Action<TVertex, double, double> place = null;
                place = (v, from, to) =>
                {
                    double mid = (from + to) / 2, r = RadiusOf(depth[v]);
                    local[v] = new Point(r * Math.Cos(mid), r * Math.Sin(mid));
                    double start = from;
                    foreach (var c in children[v])
                    {
                        double span = (to - from) * leaves[c] / leaves[v];
                        place(c, start, start + span);
                        start += span;
                    }
                };
                place(root, 0, 2 * Math.PI);
                foreach (var kv in local)
                    VertexPositions[kv.Key] = new Point(offsetX + extent + kv.Value.X, extent + kv.Value.Y);
                offsetX += 2 * extent + ComponentGap;
            }
        }
    }

    public class BalloonTreeLayoutAlgorithm<TVertex, TEdge, TGraph> : RadialTreeLayoutBase<TVertex, TEdge, TGraph>
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        public BalloonTreeLayoutAlgorithm(TGraph graph, IDictionary<TVertex, Point> positions, IDictionary<TVertex, Size> sizes, BalloonTreeLayoutParameters parameters)
            : base(graph, positions)
        {
            Parameters = parameters ?? new BalloonTreeLayoutParameters();
        }

        public BalloonTreeLayoutParameters Parameters { get; private set; }
        protected override double RadiusOf(int depth) { return depth * Parameters.MinRadius; }
        protected override double ComponentGap { get { return Parameters.Border; } }
    }

    public class RadialTreeLayoutAlgorithm<TVertex, TEdge, TGraph> : RadialTreeLayoutBase<TVertex, TEdge, TGraph>
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        public RadialTreeLayoutAlgorithm(TGraph graph, IDictionary<TVertex, Point> positions, RadialTreeLayoutParameters parameters)
            : base(graph, positions)
        {
            Parameters = parameters ?? new RadialTreeLayoutParameters();
        }

        public RadialTreeLayoutParameters Parameters { get; private set; }
        protected override double RadiusOf(int depth) { return depth * Parameters.LayerDistance; }
        protected override double ComponentGap { get { return Parameters.LayerDistance; } }
    }
}
