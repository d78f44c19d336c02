using QuickGraph;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
	/// <summary>
	/// Represents an edge on a table diagram graph.
	/// </summary>
	public class Edge : IEdge<Vertex>
	{
		/// <summary>
		/// Represents the size of widest <see cref="Vertex"/> in this <see cref="Edge"/>.
		/// </summary>
		int _factor;
		/// <summary>
		/// Represents <see cref="Edge.Source"/> value.
		/// </summary>
		Vertex _source;
		/// <summary>
		/// Represents <see cref="Edge.Target"/> value.
		/// </summary>
		Vertex _target;

		#region Factory

		/// <summary>
		/// Initializes a new default instance of <see cref="Edge"/> class.
		/// </summary>
		public Edge()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="Edge"/> class, with the specified source and target vertices.
		/// </summary>
		/// <param name="source">The source vertex.</param>
		/// <param name="target">The target vertex.</param>
		public Edge(Vertex source, Vertex target)
		{
			Source = source;
			Target = target;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the size of widest <see cref="Vertex"/> in this <see cref="Edge"/>.
		/// </summary>
		public int Factor
		{
			// The factor is never below 1, even for an edge that was built with the parameterless
			// constructor and has no vertices.
			get { return System.Math.Max(1, _factor); }
			private set { _factor = value; }
		}

		#region IEdge<Vertex> Members

		/// <summary>
		/// See <see cref="IEdge&lt;Vertex&gt;.Source"/>.
		/// </summary>
		public Vertex Source
		{
			get { return _source; }
			set
			{
				_source = value;
				// Every vertex assignment recomputes the factor, so it always reflects the current
				// endpoints.
				UpdateFactors();
			}
		}

		/// <summary>
		/// See <see cref="IEdge&lt;Vertex&gt;.Target"/>.
		/// </summary>
		public Vertex Target
		{
			get { return _target; }
			set
			{
				_target = value;
				UpdateFactors();
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Updates edge's <see cref="Factor"/> based on <see cref="Source"/> and <see cref="Target"/>.
		/// </summary>
		private void UpdateFactors()
		{
			// A missing vertex, or one with a column factor of zero or less, counts as 1.
			var sourceFactor = 1;
			var targetFactor = 1;

			if (Source != null)
			{
				sourceFactor = System.Math.Max(Source.ColumnsFactor, 1);
			}
			if (Target != null)
			{
				targetFactor = System.Math.Max(1, Target.ColumnsFactor);
			}
			// The edge takes the wider endpoint, for example column factors 3 and 5 give 5.
			Factor = System.Math.Max(sourceFactor, targetFactor);
		}
	}
}
