// Stand-in for QuickGraph: directed graph that keeps in- and out-edges of every vertex.
using System.Collections.Generic;

namespace QuickGraph
{
    public class BidirectionalGraph<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        private readonly bool allowParallelEdges;
        private readonly Dictionary<TVertex, List<TEdge>> outEdges = new Dictionary<TVertex, List<TEdge>>();
        private readonly Dictionary<TVertex, List<TEdge>> inEdges = new Dictionary<TVertex, List<TEdge>>();
        private readonly List<TVertex> vertexOrder = new List<TVertex>();
        private readonly List<TEdge> edges = new List<TEdge>();

        public BidirectionalGraph() : this(true) { }

        public BidirectionalGraph(bool allowParallelEdges)
        {
            this.allowParallelEdges = allowParallelEdges;
        }

        public IEnumerable<TVertex> Vertices { get { return vertexOrder; } }
        public IEnumerable<TEdge> Edges { get { return edges; } }
        public int VertexCount { get { return vertexOrder.Count; } }
        public int EdgeCount { get { return edges.Count; } }

        public bool ContainsVertex(TVertex v) { return outEdges.ContainsKey(v); }

        /// <summary>
        /// Adding a vertex or edge here raises no VertexAdded or EdgeAdded event, unlike
        /// QuickGraph's BidirectionalGraph, which raises them on each successful add.
        /// </summary>
        public bool AddVertex(TVertex v)
        {
            if (outEdges.ContainsKey(v))
                return false;
            outEdges.Add(v, new List<TEdge>());
            inEdges.Add(v, new List<TEdge>());
            vertexOrder.Add(v);
            return true;
        }

        public int AddVertexRange(IEnumerable<TVertex> vertices)
        {
            int count = 0;
            foreach (TVertex v in vertices)
                if (AddVertex(v)) count++;
            return count;
        }

        /// <summary>Adds the edge; both ends must be vertices of the graph. A parallel edge is refused when not allowed.</summary>
        public bool AddEdge(TEdge e)
        {
            if (!outEdges.ContainsKey(e.Source) || !outEdges.ContainsKey(e.Target))
                throw new KeyNotFoundException("edge end is not a vertex of the graph");
            if (!allowParallelEdges)
                foreach (TEdge o in outEdges[e.Source])
                    if (EqualityComparer<TVertex>.Default.Equals(o.Target, e.Target))
                        return false;
            edges.Add(e);
            outEdges[e.Source].Add(e);
            inEdges[e.Target].Add(e);
            return true;
        }

        public int AddEdgeRange(IEnumerable<TEdge> newEdges)
        {
            int count = 0;
            foreach (TEdge e in newEdges)
                if (AddEdge(e)) count++;
            return count;
        }

        public IEnumerable<TEdge> OutEdges(TVertex v) { return outEdges[v]; }
        public IEnumerable<TEdge> InEdges(TVertex v) { return inEdges[v]; }
        public int Degree(TVertex v) { return outEdges[v].Count + inEdges[v].Count; }
    }
}
