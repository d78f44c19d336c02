using System;
using System.Linq;

namespace Prism.Runtime.Common.Graphs
{
    /// <summary>
    /// Represents an edge which connects a node of a graph to another node of the same graph
    /// </summary>
    public class Edge<TVertex, TTag>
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
        /// Weight is set to zero so that it is never null after construction.
        /// </summary>
        public Edge()
        {
            this.Source = default(TVertex);
            this.Target = default(TVertex);
            this.Tag = default(TTag);
            this.Weight = new EdgeWeight(0);
        }

        public Edge(TVertex source, TVertex target, TTag tag, EdgeWeight weight)
        {
            this.Source = source;
            this.Target = target;
            this.Tag = tag;
            this.Weight = weight;
        }

        public Edge(TVertex source, TVertex target, TTag tag, int weight)
            : this(source, target, tag, new EdgeWeight(weight))
        {
        }

        /// <summary>
        /// Only Source, Target and Tag are compared, so edges that differ only in Weight are equal.
        /// The first test is a reference comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if (!(obj is Edge<TVertex, TTag>))
                return false;
            if (((Edge<TVertex, TTag>)obj).Source.Equals(this.Source))
                if (((Edge<TVertex, TTag>)obj).Target.Equals(this.Target))
                    if (((Edge<TVertex, TTag>)obj).Tag.Equals(this.Tag))
                        return true;
            return false;
        }

        /// <returns>
        /// If the edge is connecting the node with itself
        /// </returns>
        public bool IsSelfEdge()
        {
            // Uses the vertex's own Equals, so two distinct but equal vertex objects also count as
            // a self edge.
            if (this.Source.Equals(this.Target))
                return true;
            return false;
        }

        public override string ToString()
        {
            return "Source: " + Source.ToString() + " Target: " + Target.ToString() + " Tag: " + Tag.ToString();
        }
    }
}
