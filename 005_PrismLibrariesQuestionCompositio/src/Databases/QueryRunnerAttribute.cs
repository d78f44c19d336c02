using System;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Specifies the IQueryRunner implementations for a given IQuery
    /// type.
    /// </summary>
    /// <remarks>
    /// Multiple QueryRunnerAttribute instances may be tagged onto a class,
    /// specifying multiple query translations that are implemented.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class QueryRunnerAttribute : Attribute
    {
        /// <summary>
        /// Both types are required; a null argument is rejected before anything is stored.
        /// </summary>
        public QueryRunnerAttribute(Type queryType, Type runnerType)
        {
            PrismNullArgumentException.VerifyNotNull(queryType, "queryType");
            PrismNullArgumentException.VerifyNotNull(runnerType, "runnerType");

            QueryType = queryType;
            RunnerType = runnerType;
        }

        /// <summary>
        /// Gets the type of IQuery being implemented.
        /// </summary>
        public Type QueryType { get; private set; }

        /// <summary>
        /// Gets the type of IQueryRunner being implemented.
        /// </summary>
        public Type RunnerType { get; private set; }
    }
}
