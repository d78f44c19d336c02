using System;
using System.Linq;
using QuickGraph;

namespace Prism.Runtime.Common.Graphs
{
    /// <summary>
    /// Represents an edge which connects a node of a graph to another node of the same graph
    /// </summary>
    public class GraphEdge<TVertex, TTag> : IEdge<TVertex>
    {

        /// <summary>
        /// The node the edge comes from
        /// </summary>
        public TVertex Source { get; set; }

        /// <summary>
        /// the node the edge goes to
        /// </summary>
        public TVertex Target { get; set; }

        /// <summary>
        /// The weight of the edge used by graph algorithms to calculate shortest path
        /// </summary>
        public EdgeWeight Weight { get; set; }

        /// <summary>
        /// The user defined tag that differentiates between edges
        /// </summary>
        public TTag Tag { get; set; }

        /// <summary>
        /// Weight starts at zero so that it is never null after construction.
        /// </summary>
        public GraphEdge()
        {
            this.Source = default(TVertex);
            this.Target = default(TVertex);
            this.Tag = default(TTag);
            this.Weight = new EdgeWeight(0);
        }

        public GraphEdge(TVertex source, TVertex target, TTag tag, EdgeWeight weight)
        {
            this.Source = source;
            this.Target = target;
            this.Tag = tag;
            this.Weight = weight;
        }

        /// <summary>
        /// Returns the graph edge as an edge with the same source, target, tag and weight
        /// </summary>
        public Edge<TVertex, TTag> GetEdge()
        {
            // The same EdgeWeight instance is passed on, so changing its Value affects both edges.
            return new Edge<TVertex, TTag>(this.Source, this.Target, this.Tag, this.Weight);
        }

        /// <summary>
        /// Equality ignores Weight and compares only Source, Target and Tag.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (!(obj is GraphEdge<TVertex, TTag>))
            {
                return false;
            }
            GraphEdge<TVertex, TTag> edge = (GraphEdge<TVertex, TTag>)obj;
            if (this.Source.Equals(edge.Source)
                && this.Target.Equals(edge.Target)
                && this.Tag.Equals(edge.Tag))
            {
                return true;
            }
            return false;
        }
    }
}
