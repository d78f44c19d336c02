/*
 * Pairs an edge type with a four-slot BorderEdge array whose slots start null; a
 * default-constructed struct has a null Edges array.
 */
using Prism.Runtime.Base;

namespace LanveRel.GridServices.Appearance.Borders
{
    /// <summary>
    /// Summary description for AbsoluteBorder.
    /// </summary>
    public struct AbsoluteBorder
    {
        public AbsoluteBorder(BorderEdgeType style)
        {
            this.style = style;
            edges = new BorderEdge[4];
        }

        public BorderEdge[] Edges
        {
            get { return edges; }
        }

        private BorderEdgeType style;
        private BorderEdge[] edges;

    }
}
