// Stand-in for Graph# (GraphSharp): algorithm base with Compute/Finished, and layering of a directed graph.
using System;
using System.Collections.Generic;
using System.Linq;
using QuickGraph;

namespace GraphSharp.Algorithms
{
    public abstract class AlgorithmBase
    {
        public event EventHandler Started;
        public event EventHandler Finished;

        /// <summary>Runs the algorithm synchronously, raising Started before and Finished after.</summary>
        public void Compute()
        {
            var started = Started;
            if (started != null) started(this, EventArgs.Empty);
            InternalCompute();
            var finished = Finished;
            if (finished != null) finished(this, EventArgs.Empty);
        }

        protected abstract void InternalCompute();
    }

    /// <summary>
    /// Splits a directed graph into layers: a vertex sits one layer below the deepest of its sources
    /// (cycles are broken by taking the not yet layered vertex with the fewest open in-edges).
    /// </summary>
    public class LayeredTopologicalSortAlgorithm<TVertex, TEdge> : AlgorithmBase where TEdge : IEdge<TVertex>
    {
        private readonly BidirectionalGraph<TVertex, TEdge> graph;

        public LayeredTopologicalSortAlgorithm(BidirectionalGraph<TVertex, TEdge> graph)
        {
            this.graph = graph;
            LayerIndices = new Dictionary<TVertex, int>();
            Layers = new List<IList<TVertex>>();
        }

        public IDictionary<TVertex, int> LayerIndices { get; private set; }
        public IList<IList<TVertex>> Layers { get; private set; }

        protected override void InternalCompute()
        {
            var open = graph.Vertices.ToDictionary(v => v, v => graph.InEdges(v).Count());
            var left = new HashSet<TVertex>(graph.Vertices);
            int layer = 0;
            while (left.Count > 0)
            {
                var current = left.Where(v => open[v] == 0).ToList();
                if (current.Count == 0)
                    current.Add(left.OrderBy(v => open[v]).First());
                Layers.Add(current);
                foreach (var v in current)
                {
                    LayerIndices[v] = layer;
                    left.Remove(v);
                }
                foreach (var v in current)
                    foreach (var e in graph.OutEdges(v))
                        if (left.Contains(e.Target)) open[e.Target]--;
                layer++;
            }
        }
    }
}

namespace GraphSharp
{
    /// <summary>Kinds of edges in a layered (Sugiyama) layout.</summary>
    public enum EdgeTypes { Hierarchical, General }
}
