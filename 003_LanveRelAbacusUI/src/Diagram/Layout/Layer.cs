/*
 * A layer is an ordered list of vertices forming one row of the layout; ConnectVertices links its
 * members into a chain or ring, and ConnectTo links it to another layer through their first
 * vertices.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Dravovex.Controls;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
    public class Layer : List<Vertex>
    {
        public Layer() { }

        public Layer(IEnumerable<Vertex> vertices)
            : base(vertices) { }

        public void ConnectVertices(List<Edge> edges)
        {
            if (this.Count < 2)
            {
                return;
            }

            for (int i = 0; i < this.Count - 1; i++)
            {
                edges.Add(new Edge(this[i], this[i + 1]));
            }

            // Two vertices already share the 0-1 edge, so the closing edge starts at three: three
            // vertices give 0-1, 1-2 and 0-2.
            if (this.Count > 2)
            {
                edges.Add(new Edge(this[0], this[this.Count - 1]));
            }
        }

        public void ConnectTo(Layer layer, List<Edge> edges)
        {
            edges.Add(new Edge(this[0], layer[0]));
        }
    }
}
