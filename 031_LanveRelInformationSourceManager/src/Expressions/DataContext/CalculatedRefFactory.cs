using System.Linq;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Maps NQuery calculated bindings to the matching reference types; a binding type not listed
    /// here yields null.
    /// </summary>
    public class CalculatedRefFactory
    {
        /// <summary>
        /// Generates the calculated binding from standard calcs in ES
        /// <remarks>These calcs are Aggregations on a Base member</remarks>
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <returns></returns>
        public static CalculatedRef GenerateRefInstance(NQuery.Runtime.CalculatedBinding binding, Documents.DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Aggregation bindings are checked first, so an aggregation binding never reaches the
            // apply scope branch.
            if (binding is NQuery.Runtime.CalculatedAggregationBinding)
            {
                return GenerateAggregatedInstance(binding as NQuery.Runtime.CalculatedAggregationBinding, dsdoc, refsResolver);
            }
            else if (binding is NQuery.Runtime.ApplyScopeCalculatedBinding)
            {
                return new ApplyScopeCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.ApplyScopeCalculatedBinding);
            }
            // Callers get null for unknown binding types; CalculatedRef.AddMember adds that null
            // to its member list unchanged.
            return null;
        }

        /// <summary>
        /// Generate calculated reference objects from aggregation calc types.
        /// <para>
        /// These refs are used by signature builders to generate CalcMember objects.
        /// </para>
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <returns></returns>
        public static CalculatedAggregationRef GenerateAggregatedInstance(NQuery.Runtime.CalculatedAggregationBinding binding, Documents.DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Each binding type maps to exactly one reference type; a new aggregation kind needs
            // its own branch here or it returns null.
            if (binding is NQuery.Runtime.MinCalculatedBinding)
            {
                return new MinCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.MinCalculatedBinding);
            }
            else if (binding is NQuery.Runtime.MaxCalculatedBinding)
            {
                return new MaxCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.MaxCalculatedBinding);
            }
            else if (binding is NQuery.Runtime.CountCalculatedBinding)
            {
                return new CountCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.CountCalculatedBinding);
            }
            else if (binding is NQuery.Runtime.DistinctCountCalculatedBinding)
            {
                return new CountDistinctCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.DistinctCountCalculatedBinding);
            }
            else if (binding is NQuery.Runtime.AvgCalculatedBinding)
            {
                return new AvgCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.AvgCalculatedBinding);
            }
            else if (binding is NQuery.Runtime.SumCalculatedBinding)
            {
                return new SumCalculatedRef(dsdoc, refsResolver, binding as NQuery.Runtime.SumCalculatedBinding);
            }
            return null;
        }


    }
}
