// Stand-in for QuickGraph: breadth-first search over an undirected graph, raising the vertex and edge events.
using System.Collections.Generic;

namespace QuickGraph.Algorithms.Search
{
    public class UndirectedBreadthFirstSearchAlgorithm<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        private readonly UndirectedGraph<TVertex, TEdge> visitedGraph;
        private volatile bool abort;

        public UndirectedBreadthFirstSearchAlgorithm(UndirectedGraph<TVertex, TEdge> visitedGraph)
        {
            this.visitedGraph = visitedGraph;
        }

        public UndirectedGraph<TVertex, TEdge> VisitedGraph { get { return visitedGraph; } }

        /// <summary>
        /// This stub raises only these four events; QuickGraph's undirected breadth-first search
        /// also raises InitializeVertex, TreeEdge, NonTreeEdge, GrayTarget and BlackTarget.
        /// </summary>
        public event VertexAction<TVertex> DiscoverVertex;
        public event VertexAction<TVertex> ExamineVertex;
        public event EdgeAction<TVertex, TEdge> ExamineEdge;
        public event VertexAction<TVertex> FinishVertex;

        public void Abort() { abort = true; }

        public void Compute(TVertex root)
        {
            abort = false;
            HashSet<TVertex> seen = new HashSet<TVertex>();
            Queue<TVertex> queue = new Queue<TVertex>();
            seen.Add(root);
            DiscoverVertex?.Invoke(root);
            queue.Enqueue(root);
            while (queue.Count > 0 && !abort)
            {
                TVertex u = queue.Dequeue();
                ExamineVertex?.Invoke(u);
                if (abort)
                    return;
                foreach (TEdge e in new List<TEdge>(visitedGraph.AdjacentEdges(u)))
                {
                    ExamineEdge?.Invoke(e);
                    if (abort)
                        return;
                    TVertex v = EqualityComparer<TVertex>.Default.Equals(e.Source, u) ? e.Target : e.Source;
                    if (seen.Add(v))
                    {
                        DiscoverVertex?.Invoke(v);
                        queue.Enqueue(v);
                    }
                }
                FinishVertex?.Invoke(u);
            }
        }
    }
}
