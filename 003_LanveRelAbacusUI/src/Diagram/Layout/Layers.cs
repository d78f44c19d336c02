/*
 * Builds the layered structure of a diagram and appends its edges to a caller-supplied list.
 * GenerateLayers stores the vertices and edge list, then runs four steps in order: group vertices
 * by dominant data type, cut each group into layers of up to three, link vertices inside each
 * layer, and link layers to one another. ConnectLayersToVertex can afterwards attach an outside
 * vertex to the first vertex of the middle layer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Dravovex.Controls;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
    public class Layers : List<Layer>
    {
        private const int LayerDefaultSize = 3;

        //Function-members
        private Vertex GetCenterVertice()
        { 
            // Integer division picks the middle layer: with four layers this is layer 2. The list
            // must hold at least one layer.
            return this[Count/2][0];
        }

        //Domination-groups generator
        #region Domination_Implementation
        private List<Vertex> _vertices;
        private List<Edge> _edges;
        
        private Domination _dominationGroups;
        
        private void GenerateDomination()
        {
            _dominationGroups = new Domination(); 
            _dominationGroups.Generate(_vertices);
        }

        private void LayerDomination()
        { 
            Layer layer;
            foreach (var domination in _dominationGroups.Values)
            {
                layer = new Layer();
                for (int j = 0; j < domination.Count; j++)
                {
                    layer.Add(domination[j]);
                    // A layer closes when it reaches three vertices or the group ends, so a group
                    // of seven first gives 3, 3 and 1.
                    if (layer.Count == LayerDefaultSize || j == domination.Count-1)
                    {
                        Add(layer);
                        layer = new Layer();
                    }
                }

                // After each group, a short last layer is folded into the one before it when that
                // one holds at most three, so the group of seven ends as 3 and 4. The previous
                // layer may come from an earlier group: a lone group of two after another group's
                // full layer joins it.
                if (Count > 1 && this[Count-1].Count < LayerDefaultSize && this[Count - 2].Count <= LayerDefaultSize)
                {
                    this[Count-2].AddRange(this[Count - 1]);
                    Remove(this[Count - 1]);
                }
            }
        
        }

        private void ConnectLayersInnerVertices()
        {  
            foreach (var layer in this)
            {
                layer.ConnectVertices(_edges);
            }       
        }

        private void ConnectLayers()
        {
            if (Count < 2)
            { 
                return;
            }

            // The stride starts at one and triples (1, 3, 9, ...); with five layers this gives
            // 0-1, 1-2, 2-3, 3-4 and then 0-3.
            for (int i = LayerDefaultSize/3; i < Count; i *= LayerDefaultSize)
            {
                // The limit j + i < Count keeps every link target, the last layer included, within the list.
                for (int j = 0; j < Count - 1 && j + i < Count; j += i)
                {
                    this[j].ConnectTo(this[j+i], _edges);
                }
            }        
        }
        #endregion

        public void ConnectLayersToVertex(Vertex vertex, List<Edge> edges)
        {
            if (vertex == null || Count == 0)
            {
                return;
            }
            edges.Add(new Edge(vertex, GetCenterVertice())); 
        }


        public void GenerateLayers(List<Vertex> verticesToLayer, List<Edge> edgesToUpdate)
        {
            if (verticesToLayer == null || edgesToUpdate == null)
            {
                return;
            }
            
            // Both lists are kept by reference, so edges land in the caller's list.
            _vertices = verticesToLayer;
            _edges = edgesToUpdate;

            GenerateDomination();
            LayerDomination();
            ConnectLayersInnerVertices();
            ConnectLayers();     
        }
    }
}
