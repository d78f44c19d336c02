// Stand-in for QuickGraph: undirected graph with adjacency lists.
using System.Collections.Generic;
using System.Linq;

namespace QuickGraph
{
    public class UndirectedGraph<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        private readonly Dictionary<TVertex, List<TEdge>> adjacency = new Dictionary<TVertex, List<TEdge>>();
        private readonly List<TVertex> vertexOrder = new List<TVertex>();
        private readonly List<TEdge> edges = new List<TEdge>();

        public IEnumerable<TVertex> Vertices { get { return vertexOrder; } }
        public IEnumerable<TEdge> Edges { get { return edges; } }
        public int VertexCount { get { return vertexOrder.Count; } }
        public int EdgeCount { get { return edges.Count; } }

        public bool ContainsVertex(TVertex v) { return adjacency.ContainsKey(v); }

        /// <summary>
        /// Adding or removing vertices and edges here raises no VertexAdded, EdgeAdded,
        /// VertexRemoved or EdgeRemoved event, unlike QuickGraph's UndirectedGraph, which raises
        /// them on each change.
        /// </summary>
        public bool AddVertex(TVertex v)
        {
            if (adjacency.ContainsKey(v))
                return false;
            adjacency.Add(v, new List<TEdge>());
            vertexOrder.Add(v);
            return true;
        }

        public bool RemoveVertex(TVertex v)
        {
            if (!adjacency.ContainsKey(v))
                return false;
            foreach (TEdge e in adjacency[v].ToList())
                RemoveEdge(e);
            adjacency.Remove(v);
            vertexOrder.Remove(v);
            return true;
        }

        /// <summary>Adds the edge; like QuickGraph, both ends must be vertices of the graph.</summary>
        public bool AddEdge(TEdge e)
        {
            if (!adjacency.ContainsKey(e.Source) || !adjacency.ContainsKey(e.Target))
                throw new KeyNotFoundException("edge end is not a vertex of the graph");
            edges.Add(e);
            adjacency[e.Source].Add(e);
            if (!EqualityComparer<TVertex>.Default.Equals(e.Source, e.Target))
                adjacency[e.Target].Add(e);
            return true;
        }

        /// <summary>Removes the first edge equal to <paramref name="e"/> (by Equals).</summary>
        public bool RemoveEdge(TEdge e)
        {
            int index = edges.FindIndex(x => x.Equals(e));
            if (index < 0)
                return false;
            TEdge stored = edges[index];
            edges.RemoveAt(index);
            adjacency[stored.Source].Remove(stored);
            adjacency[stored.Target].Remove(stored);
            return true;
        }

        public IEnumerable<TEdge> AdjacentEdges(TVertex v)
        {
            return adjacency[v];
        }
    }
}
