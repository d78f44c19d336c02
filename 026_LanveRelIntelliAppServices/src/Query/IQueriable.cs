using System;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// Delegate used for query results
    /// </summary>
    /// <param name="qresult"></param>
    public delegate void QueryResultHandler(Prism.Libraries.QuestionComposition.UalClient.QueryResult qresult);

    /// <summary>
    /// Extends IIntelliDataObject, so every queriable is also an intelli data object.
    /// </summary>
    public interface IQueriable : IIntelliDataObject
    {
        /// <summary>
        /// Overriden to update the queriable object, to make it consistent with the 
        /// query result of the provided iquery. The result of the query also is available in the
        /// iquery, hence the iquery is also available in the method.
        /// 
        /// </summary>
        /// <param name="result"></param>
        void UpdateQueriable(IIntelliQuery iquery, Prism.Libraries.QuestionComposition.UalClient.QueryResult result);


        /// <summary>
        /// Gets or sets whether this queriable object is in the scope hierarchy, that is
        /// whether it is in the immediate context or if it too big for that while still not being
        /// in it's context.
        /// </summary>
        bool IsInScopeHierarchy
        {
            // Settable, so the scope state can change between executions without rebuilding the
            // object.
            get;
            set;
        }

        /// <summary>
        /// Gets or ssets whether this queriable object is in an error state due
        /// to the result of some query that it iss meant for.
        /// </summary>
        bool InQueryErrorState
        {
            get;
            // Settable by whoever handles the query result, so an error state stays until
            // something clears it.
            set;
        }

        /// <summary>
        /// Gets the context or defining query of this queriable object.
        /// </summary>
        IQuery Query
        {
            // Read-only; matches the query its iquery carries, and the iquery is passed to
            // UpdateQueriable with its result.
            get;
        }
    }
}
