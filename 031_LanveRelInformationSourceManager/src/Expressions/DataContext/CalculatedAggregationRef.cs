using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents all the calculations that one can perform with aggregation functions.
    /// </summary>
    public abstract class CalculatedAggregationRef : CalculatedRef
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedAggregationRef"/> class.
        /// </summary>
        public CalculatedAggregationRef() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedAggregationRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        public CalculatedAggregationRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
            : base(dsdoc, refsResolver) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedAggregationRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <param name="calculatedBinding">The calculated binding.</param>
        public CalculatedAggregationRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, NQuery.Runtime.CalculatedAggregationBinding calculatedBinding)
            : base(dsdoc, refsResolver, calculatedBinding) { }

        #endregion

        /// <summary>
        /// Gets the aggregation metadata to use from this reference.
        /// </summary>
        /// <value>The aggregation type.</value>
        public abstract AggregationTypes AggregationType { get; }

        /// <summary>
        /// Generates the calculated member.
        /// </summary>
        /// <param name="members">The members.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="measureDimension">The measure dimension.</param>
        /// <returns></returns>
        protected override CalculatedMember GenerateCalculatedMember(IEnumerable<IAssignable> members, IEnumerable<IAssignable> scope, IDimension measureDimension)
        {
            // Only the first member is aggregated; if it is missing or is not an IMember, null is
            // passed on.
            return CMTools.Aggregate(members.FirstOrDefault() as IMember, AggregationType, scope, (string)null, (IEnumerable<string>)null);
        }
    }
}
