using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Common;
using QuickGraph.Algorithms.Search;
using Prism.Runtime.Base;

namespace Prism.Runtime.Common.Graphs
{
	/// <summary>
	/// Wraps a QuickGraph undirected graph and keeps its own vertex and edge lists in step with it,
	/// so every change must go through these methods.
	/// </summary>
	public class UndirctedGraph<TVertex, TEdgeTag>
	{
		internal QuickGraph.UndirectedGraph<TVertex, GraphEdge<TVertex, TEdgeTag>> internalGraph;
		private List<Edge<TVertex, TEdgeTag>> edges;
		private List<TVertex> vertices;
		public UndirctedGraph()
		{
			internalGraph = new QuickGraph.UndirectedGraph<TVertex, GraphEdge<TVertex, TEdgeTag>>();
			edges = new List<Edge<TVertex,TEdgeTag>>();
			vertices = new List<TVertex>();
		}

		public List<TVertex> Vertices
		{
			get { return vertices; }
		}
		public void AddVertex(TVertex vertex)
		{
			internalGraph.AddVertex(vertex);
			vertices.Add(vertex);
		}
		public void RemoveVertex(TVertex vertex)
		{
			internalGraph.RemoveVertex(vertex);
			vertices.Remove(vertex);
			edges.RemoveAll(e => EqualityComparer<TVertex>.Default.Equals(e.Source, vertex) || EqualityComparer<TVertex>.Default.Equals(e.Target, vertex));
		}

		public List<Edge<TVertex, TEdgeTag>> Edges
		{
			get { return edges; }
		}		
		public void AddEdge(Edge<TVertex,TEdgeTag> edge)
		{
			AddEdge(edge.Source, edge.Target, edge.Tag, edge.Weight);
		}
		public void AddEdge(TVertex sourceVertex, TVertex targetVertex, TEdgeTag tag,EdgeWeight weight)
		{
			GraphEdge<TVertex, TEdgeTag> gEdge=new GraphEdge<TVertex, TEdgeTag>(sourceVertex,targetVertex,tag,weight);
			internalGraph.AddEdge(gEdge);
			edges.Add(gEdge.GetEdge());
		}
		/// <summary>
		/// Specifies whether the given Edge contains in the collection.
		/// </summary>
		/// <param name="edge">The Edge to locate in the current Graph.</param>
		/// <returns>true if Edge is found in the current instance; otherwise, false.</returns>
		public bool ContainsEdge(Edge<TVertex, TEdgeTag> edge)
		{
			return ContainsEdge(edge.Source, edge.Target, edge.Tag,edge.Weight);
		}
		/// <summary>
		/// Specifies whether the given Edge contains in the collection.
		/// </summary>
		/// <param name="sourceVertex">source vertex of the Edge to locate in the current Graph.</param>
		/// <param name="targetVertex">target vertex of the Edge to locate in the current Graph.</param>
		/// <param name="tag">tag of the Edge to locate in the current Graph.</param>
		/// <param name="weight">weight of the Edge to locate in the current Graph.</param>
		/// <returns>true if Edge is found in the current instance; otherwise, false.</returns>
		public bool ContainsEdge(TVertex sourceVertex, TVertex targetVertex, TEdgeTag tag, EdgeWeight weight)
		{
			GraphEdge<TVertex, TEdgeTag> givenEdge = new GraphEdge<TVertex, TEdgeTag>(sourceVertex, targetVertex, tag, weight);
			// Matches by edge equality, so the weight passed in counts only as far as
			// GraphEdge.Equals compares it.
			var edges = from edg in internalGraph.Edges where edg.Equals(givenEdge) select edg;
			if (edges.Count() > 0)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Specifies whether the given Edge contains in the collection.
		/// </summary>
		/// <param name="sourceVertex">source vertex of the Edge to locate in the current Graph.</param>
		/// <param name="targetVertex">target vertex of the Edge to locate in the current Graph.</param>
		/// <param name="tag">tag of the Edge to locate in the current Graph.</param>
		/// <returns>true if Edge is found in the current instance; otherwise, false.</returns>
		public bool ContainsEdge(TVertex sourceVertex, TVertex targetVertex, TEdgeTag tag)
		{
			// Without a weight, looks for an edge of weight 1; an edge stored with another weight
			// may not match.
			return ContainsEdge(sourceVertex, targetVertex, tag, new EdgeWeight(1));
		}
		/// <summary>
		/// Deletes the Edge from the current instance.
		/// </summary>
		/// <param name="edge">The Edge to be deleted.</param>
		/// <returns>true if Edge is successfully removed; otherwise, false.</returns>
		public bool RemoveEdge(Edge<TVertex, TEdgeTag> edge)
		{
			return RemoveEdge(edge.Source, edge.Target, edge.Tag);
		}
		/// <summary>
		/// Deletes the Edge from the current instance.
		/// </summary>
		/// <param name="sourceVertex">source vertex of the Edge to be deleted.</param>
		/// <param name="targetVertex">target vertex of the Edge to be deleted.</param>
		/// <param name="tag">tag of the Edge to be deleted.</param>
		/// <returns>true if Edge is successfully removed; otherwise, false.</returns>
		public bool RemoveEdge(TVertex sourceVertex, TVertex targetVertex, TEdgeTag tag)
		{
			// Builds the edge with weight 1 to find it, so removal depends on GraphEdge equality
			// and GetEdge equality ignoring or matching that weight.
			GraphEdge<TVertex, TEdgeTag> gEdge = new GraphEdge<TVertex, TEdgeTag>(sourceVertex, targetVertex, tag, new EdgeWeight(1));
			edges.Remove(gEdge.GetEdge());
			return internalGraph.RemoveEdge(gEdge);
		}

		/// <summary>
		/// Breadth-first search from the first listed vertex; an empty list throws because it reads
		/// the first item.
		/// </summary>
		public bool VerticesReachable(List<TVertex> vertices)
		{
			UndirectedGraphAlgorithm<TVertex, TEdgeTag> algorithm = new UndirectedGraphAlgorithm<TVertex, TEdgeTag>(this);
			return algorithm.VerticesReachable(vertices);
		}
		/// <summary>
		/// Returns each connected part as a new graph; a lone vertex with no edges becomes its own
		/// one-vertex graph.
		/// </summary>
		public List<UndirctedGraph<TVertex, TEdgeTag>> GetGetAllDisjoinedGraph()
		{
			UndirectedGraphAlgorithm<TVertex, TEdgeTag> algorithm = new UndirectedGraphAlgorithm<TVertex, TEdgeTag>(this);
			return algorithm.GetAllDisjoinedGraph();

		}
		/// <summary>
		/// Vertices are added before edges so each edge finds its ends already present; vertices
		/// and tags are shared, not copied.
		/// </summary>
		public Prism.Runtime.Common.Graphs.UndirctedGraph<TVertex, TEdgeTag> Clone()
		{
			UndirctedGraph<TVertex, TEdgeTag> graph = new UndirctedGraph<TVertex, TEdgeTag>();
			for (int i = 0; i < this.Vertices.Count; i++)
			{
				graph.AddVertex(this.Vertices[i]);
			}
			for (int i = 0; i < this.Edges.Count; i++)
			{
				graph.AddEdge(this.Edges[i]);
			}
			return graph;
		}
	}
	/// <summary>
	/// Runs one search at a time and keeps state in fields, so one instance must not be used for
	/// two searches at once.
	/// </summary>
	class UndirectedGraphAlgorithm<TVertex, TEdgeTag>
	{
		QuickGraph.UndirectedGraph<TVertex, GraphEdge<TVertex, TEdgeTag>> graph;
		QuickGraph.Algorithms.Search.UndirectedBreadthFirstSearchAlgorithm<TVertex, GraphEdge<TVertex, TEdgeTag>> ubfs;
		List<TVertex> vertices;

		UndirctedGraph<TVertex, TEdgeTag> currentDisjoinedGraph;

		internal UndirectedGraphAlgorithm(UndirctedGraph<TVertex, TEdgeTag> graph)
		{
			this.graph = graph.internalGraph;
		}

		internal List<UndirctedGraph<TVertex, TEdgeTag>> GetAllDisjoinedGraph()
		{
			List<UndirctedGraph<TVertex, TEdgeTag>> disjoinedGraphs = new List<UndirctedGraph<TVertex, TEdgeTag>>();
			// Working list of vertices not yet placed in any part; the loop ends when every vertex
			// is claimed.
			vertices = graph.Vertices.ToList();
			while(vertices.Count>0)
			{
				currentDisjoinedGraph = new UndirctedGraph<TVertex, TEdgeTag>();
				
				// A single leftover vertex is taken directly without running a search.
				if (vertices.Count == 1)
				{
					currentDisjoinedGraph.AddVertex(vertices[0]);
					vertices.Remove(vertices[0]);
				}
				else
				{
					// A new search each round so visit state from earlier parts does not carry
					// over.
					ubfs = new QuickGraph.Algorithms.Search.UndirectedBreadthFirstSearchAlgorithm<TVertex, GraphEdge<TVertex, TEdgeTag>>(graph);

					ubfs.ExamineEdge += new QuickGraph.EdgeAction<TVertex, GraphEdge<TVertex, TEdgeTag>>(ubfs_ExamineEdgeDisjoinedGraph);
					ubfs.ExamineVertex+=new QuickGraph.VertexAction<TVertex>(ubfs_ExamineVertexDisjoinedGraph);
					//start the algorithm

					ubfs.Compute(vertices[0]);
				}

				disjoinedGraphs.Add(currentDisjoinedGraph);
			}
			currentDisjoinedGraph = null;
			vertices = null;
			return disjoinedGraphs;

	   }
		void ubfs_ExamineVertexDisjoinedGraph(TVertex vertex)
		{
			if (!currentDisjoinedGraph.Vertices.Contains(vertex))
			{
				currentDisjoinedGraph.AddVertex(vertex);
				vertices.Remove(vertex);
			}
		}
		void ubfs_ExamineEdgeDisjoinedGraph(GraphEdge<TVertex, TEdgeTag> e)
		{
			if (!currentDisjoinedGraph.Vertices.Contains(e.Source))
			{
				currentDisjoinedGraph.AddVertex(e.Source);
				vertices.Remove(e.Source);
			}
			if (!currentDisjoinedGraph.Vertices.Contains(e.Target))
			{
				currentDisjoinedGraph.AddVertex(e.Target);
				vertices.Remove(e.Target);
			}
			// An undirected search can examine the same edge from both ends; this check keeps it
			// from being added twice.
			if (!currentDisjoinedGraph.Edges.Contains(e.GetEdge()))
			{
				currentDisjoinedGraph.AddEdge(e.Source, e.Target, e.Tag, e.Weight);
			}
		}

		internal bool VerticesReachable(List<TVertex> vertices)
		{
			// Copies the list so the caller's list is not emptied as targets are found.
			this.vertices = new List<TVertex>(vertices);
			ubfs = new QuickGraph.Algorithms.Search.UndirectedBreadthFirstSearchAlgorithm<TVertex, GraphEdge<TVertex, TEdgeTag>>(graph);

			ubfs.ExamineEdge += new QuickGraph.EdgeAction<TVertex, GraphEdge<TVertex, TEdgeTag>>(ubfs_ExamineEdgeVerticesAreReachable);
			ubfs.ExamineVertex+=new QuickGraph.VertexAction<TVertex>(ubfs_ExamineVertexVerticesAreReachable);
			//start the algorithm
			ubfs.Compute(vertices[0]);

			// True only if the search reached every listed vertex.
			return this.vertices.Count == 0;
		}

		void ubfs_ExamineVertexVerticesAreReachable(TVertex vertex)
		{
			if (vertices.Contains(vertex))
			{
				vertices.Remove(vertex);
			}
			// Stops the search once all targets are found, since the rest of the graph need not be
			// visited.
			if (vertices.Count == 0)
			{
				ubfs.Abort();
			}
		}
		void ubfs_ExamineEdgeVerticesAreReachable(GraphEdge<TVertex, TEdgeTag> e)
		{
			
		}
	}
}
