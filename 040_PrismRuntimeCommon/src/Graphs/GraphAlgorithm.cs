/*
 * Traverses graphs of INode objects whose GraphChildren lists are the edges, and reads weights
 * from QuickGraph tagged edges. InitGraph clears the Visited and NodeColor flags on the nodes
 * reached through child links. BFS calls InitGraph and then marks every node reachable from the
 * start as visited. CircularReference searches depth-first for a path of children that leads back
 * to the start node.
 */
using System.Collections;
using System.Collections.Generic;
using Prism.Runtime.Common.Graphs;
using System.Reflection;
using QuickGraph.Algorithms.ConnectedComponents;
using QuickGraph.Algorithms;
using QuickGraph.Algorithms.ShortestPath;
using QuickGraph;

namespace Prism.Runtime.Common.Graphs
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GraphAlgorithm
    {
        public GraphAlgorithm()
        {            
        }

        /// <summary>
        /// Uses the edge's int tag as its weight, widened to double.
        /// </summary>
        public double GetTaggedEdgeWight(TaggedEdge<object, int> te )
        {
            return te.Tag;
        }

        private delegate double TaggedEdgeWight(TaggedEdge<object, int> te);


        public static bool BFS(INode node)
        {
            InitGraph(node);

            Queue queue = new Queue();

            // The start node is marked before it is queued, so a child linking back to it is not
            // queued a second time.
            node.Visited = true;            
            queue.Enqueue(node);
            while (queue.Count > 0)
            {
                INode curNode = (INode)queue.Dequeue();
                foreach (INode child in curNode.GraphChildren)
                {
                    if (!child.Visited)
                    {
                        // A node is marked when it is queued rather than when it is dequeued, so
                        // each node enters the queue at most once.
                        child.Visited = true;                        
                        queue.Enqueue(child);
                    }                  
                }
            }

            return false;
        }

        public static void InitGraph(INode node)
        {
            InitGraphHelper(node, new HashSet<INode>());
        }

        private static void InitGraphHelper(INode node, HashSet<INode> seen)
        {
            foreach (INode child in node.GraphChildren)
            {
                child.Visited = false;
                child.NodeColor = NodeColors.white;
                // Add returns false for a node already recursed into, so cycles end the recursion
                // while their flags are still reset.
                if (seen.Add(child))
                    InitGraphHelper(child, seen);
            }
        }

        public static bool CircularReference(INode node)
        {
            return CircularReferenceHelper(node, node, new HashSet<INode>());
        }

        private static bool CircularReferenceHelper(INode node, INode start, HashSet<INode> seen)
        {
            if (node.GraphChildren.Count == 0)
                return false;
            foreach (INode child in node.GraphChildren)
            {
                // Reaching the start node again through any chain of children means there is a
                // cycle through it.
                if (child == start)
                    return true;
                if (seen.Add(child) && CircularReferenceHelper(child, start, seen))
                    return true;
            }
            return false;
        }
    }
}
