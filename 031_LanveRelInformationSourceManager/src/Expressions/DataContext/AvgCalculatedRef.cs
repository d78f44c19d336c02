using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Documents;


namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents an Average calculated ref
    /// </summary>
    public class AvgCalculatedRef : CalculatedAggregationRef
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AvgCalculatedRef"/> class.
        /// </summary>
        public AvgCalculatedRef() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvgCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        public AvgCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
            : base(dsdoc, refsResolver) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvgCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <param name="calculatedBinding">The calculated binding.</param>
        public AvgCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, NQuery.Runtime.AvgCalculatedBinding calculatedBinding)
            : base(dsdoc, refsResolver, calculatedBinding) { }
        #endregion Construction

        /// <summary>
        /// Gets the aggregation type.
        /// </summary>
        /// <value>The aggregation type.</value>
        public override AggregationTypes AggregationType
        {
            // Averages the first member over the scope through the aggregation built in the base
            // class.
            get { return AggregationTypes.Avg; }
        }
    }
}
