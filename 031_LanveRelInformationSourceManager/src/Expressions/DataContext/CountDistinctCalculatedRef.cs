using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Documents;


namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents the distinct number of calculation.
    /// </summary>
    public class CountDistinctCalculatedRef : CalculatedAggregationRef
    {

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CountDistinctCalculatedRef"/> class.
        /// </summary>
        public CountDistinctCalculatedRef() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountDistinctCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        public CountDistinctCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
            : base(dsdoc, refsResolver) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountDistinctCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <param name="calculatedBinding">The calculated binding.</param>
        public CountDistinctCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, NQuery.Runtime.DistinctCountCalculatedBinding calculatedBinding)
            : base(dsdoc, refsResolver, calculatedBinding) { }
        #endregion Construction

        /// <summary>
        /// Gets the aggregation type.
        /// </summary>
        /// <value>The aggregation type.</value>
        public override AggregationTypes AggregationType
        {
            // Counts distinct values of the first member over the scope, as built in the base
            // class.
            get { return AggregationTypes.DistinctCount; }
        }
    }
}
