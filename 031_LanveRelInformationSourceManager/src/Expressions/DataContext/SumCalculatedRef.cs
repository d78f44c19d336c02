using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using NQuery.Runtime;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
	/// <summary>
	/// the expression is a representation og ual "Sum(a)" function
	/// </summary>
	public class SumCalculatedRef : CalculatedAggregationRef
	{
		#region Constructors

		/// <summary>
		/// Parameterless constructor, as the other reference types keep one for serialization.
		/// </summary>
		public SumCalculatedRef()
		{
		}

		/// <summary>
		/// Builds the aggregation against the given datasource, with the resolver used to look up
		/// referenced members.
		/// </summary>
		public SumCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
			: base(dsdoc, refsResolver)
		{
		}

		/// <summary>
		/// Creates a SumCalculatedRef using a SumCalculatedBinding
		/// </summary>
		/// <param name="dsdoc">- the datasource the expression will be calculated against</param>
		/// <param name="refsResolver">the ual refs provider (used to resolve uals/intervals)</param>
		public SumCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, SumCalculatedBinding calculatedBinding)
			: base(dsdoc, refsResolver, calculatedBinding)
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Fixes this reference to the sum; the base class decides how the aggregation is
		/// evaluated, and only this override separates it from the min and max references.
		/// </summary>
		public override AggregationTypes AggregationType
		{
			get
			{
				return AggregationTypes.Sum;
			}
		}

		#endregion Properties
	}
}
