using LanveRel.InformationSourceManager.Resources.Localized;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using NQuery.Runtime;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
	/// <summary>
	/// the expression is representation og ual "Min(a)" function
	/// </summary>
	public class MinCalculatedRef : CalculatedAggregationRef
	{
		#region Constructors

		/// <summary>
		/// Parameterless constructor, as the other reference types keep one for serialization.
		/// </summary>
		public MinCalculatedRef()
		{
		}

		/// <summary>
		/// Builds the aggregation against the given datasource, with the resolver used to look up
		/// referenced members.
		/// </summary>
		public MinCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
			: base(dsdoc, refsResolver)
		{
		}

		/// <summary>
		/// Creates a MinCalculatedRef using a MinCalculatedBinding
		/// </summary>
		/// <param name="dsdoc">- the datasource the expression will be calculated against</param>
		/// <param name="refsResolver">the ual refs provider (used to resolve uals/intervals)</param>
		public MinCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, MinCalculatedBinding calculatedBinding)
			: base(dsdoc, refsResolver, calculatedBinding)
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Fixes this reference to the minimum; the base class decides how the aggregation is
		/// evaluated.
		/// </summary>
		public override AggregationTypes AggregationType
		{
			get
			{
				return AggregationTypes.Min;
			}
		}

		#endregion Properties
	}
}
