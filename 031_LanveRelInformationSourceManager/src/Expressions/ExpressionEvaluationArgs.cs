using System;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Expressions
{
    /// <summary>
    /// this class is used for evaluating UalExpression, by resolving the arguments using given function
    /// </summary>
    public class ExpressionEvaluationArgs
    {
        /// <example>
        /// <code>
        /// void Test(UalExpression exp)
        /// {
        ///     object result = exp.Evaluate(new ExpressionEvaluationArgs(
        ///         delegate(UalRefBase r)
        ///         {
        ///             if(r != null)
        ///             {
        ///                 return r.ToString();
        ///             }
        ///             return "UNKNOWN RESOURCE";
        ///         }));
        /// }
        /// </code>
        /// </example>
        public ExpressionEvaluationArgs(Func<UalRefBase, object> resolveArgumentFunc)
        {
            // Rejects a null resolver up front so evaluation never has to check for it.
            PrismNullArgumentException.VerifyNotNull(resolveArgumentFunc, "resolveArgumentFunc");
            ResolveArgumentValueFunc = resolveArgumentFunc;
        }

        /// <summary>
        /// Called once per referenced field during evaluation to supply that field's current value.
        /// </summary>
        public Func<UalRefBase, object> ResolveArgumentValueFunc
        {
            get; private set;
        }
    }
}
