/*
 * Represents a path as an ordered list of edges. It gives the path's total weight, whether any
 * edge has a weight of exactly 1000000, and equality with another path that depends on edge order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Common;

namespace Prism.Runtime.Common.Graphs
{
	public class Path<TVertex, TEdgeTag>
	{
		List<Edge<TVertex, TEdgeTag>> edges;
		public Path()
		{
			edges = new List<Edge<TVertex, TEdgeTag>>();
		}

		public List<Edge<TVertex, TEdgeTag>> Edges
		{
			get { return edges; }
			set { edges = value; }
		}

		public int Weight
		{
			get
			{
				int _weight = 0;
				// Sums every edge's weight value. An empty path weighs 0, and edges of weight 2
				// and 5 give 7.
				for (int i = 0; i < Edges.Count; i++)
				{
					_weight += Edges[i].Weight.Value;
				}
				return _weight;
			}
		}
		public bool HasManyToManyRelationship
		{
			get 
			{
				for (int i = 0; i < Edges.Count; i++)
				{
					if (Edges[i].Weight.Value==1000000)
					{
						return true;
					}
				}
				return false;
			}
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Path<TVertex, TEdgeTag>))
			{
				return false;
			}

			Path<TVertex, TEdgeTag> other = (Path<TVertex, TEdgeTag>)obj;
			if (other.Edges.Count != this.Edges.Count)
			{
				return false;
			}

			bool result = true;
			// Edges are compared position by position, so the same edges in a different order are
			// not equal.
			for (int i = 0; i < this.Edges.Count; i++)
			{
				if (!this.Edges[i].Equals(other.Edges[i]))
				{
					result = false;
				}
			}
			return result;
		}

	}
}
