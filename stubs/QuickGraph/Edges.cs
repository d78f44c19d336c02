// Stand-in for QuickGraph: edge interfaces, tagged edge and the delegates of the algorithm events.
namespace QuickGraph
{
    public interface IEdge<TVertex>
    {
        TVertex Source { get; }
        TVertex Target { get; }
    }

    public class Edge<TVertex> : IEdge<TVertex>
    {
        public Edge(TVertex source, TVertex target)
        {
            Source = source;
            Target = target;
        }

        public TVertex Source { get; private set; }
        public TVertex Target { get; private set; }
    }

    public class TaggedEdge<TVertex, TTag> : Edge<TVertex>
    {
        public TaggedEdge(TVertex source, TVertex target, TTag tag) : base(source, target)
        {
            Tag = tag;
        }

        /// <summary>
        /// Setting Tag raises no TagChanged event in this stub, unlike QuickGraph's TaggedEdge.
        /// </summary>
        public TTag Tag { get; set; }
    }

    public delegate void VertexAction<TVertex>(TVertex vertex);

    public delegate void EdgeAction<TVertex, TEdge>(TEdge e) where TEdge : IEdge<TVertex>;
}
