using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents the Count calculation.
    /// </summary>
    public class CountCalculatedRef : CalculatedAggregationRef
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CountCalculatedRef"/> class.
        /// </summary>
        public CountCalculatedRef() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        public CountCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
            : base(dsdoc, refsResolver) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <param name="calculatedBinding">The calculated binding.</param>
        public CountCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, NQuery.Runtime.CountCalculatedBinding calculatedBinding)
            : base(dsdoc, refsResolver, calculatedBinding) { }
        #endregion Construction

        /// <summary>
        /// Gets the aggregation type.
        /// </summary>
        /// <value>The aggregation type.</value>
        public override AggregationTypes AggregationType
        {
            // Counts values of the first member over the scope, as built in the base class.
            get { return AggregationTypes.Count; }
        }
    }
}
