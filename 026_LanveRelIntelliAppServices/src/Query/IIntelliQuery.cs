using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.IntelliApp;

namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// The intelli query class provides query execution capabilities within the 
    /// intelliapp concept. An intelliquery is the "intelli" variant of a query. That 
    /// means an IIntelliQuery is much more than just a query. An IQueries main focus
    /// is to ultimately generate a result set. IIntelliQuery however can and is used to 
    /// create more complex queries that for instance get a root query and any other 
    /// context query and its result set converted into something much more complex like
    /// the generation of a new iquery that can be executed. It allows for advance
    /// Generation and execution of Query execution chains.
    /// </summary>
    public interface IIntelliQuery
    {
        /// <summary>
        /// The processor engine that can be used to generate natages from an
        /// IQueriy.
        /// </summary>
        Data.QueryProcessor Processor
        {
            // Settable, so the processor used to build and simulate this query can be replaced
            // after construction.
            get;
            set;
        }

        /// <summary>
        /// Gets the simulated result generated as a result of QueryProcessor
        /// simulating execution of this query.
        /// </summary>
        Prism.Libraries.QuestionComposition.UalClient.QueryResult SimulatedResult
        {
            // Kept apart from Result, so a simulated outcome can be held without counting as a
            // real execution result.
            get;
            set;
        }

        /// <summary>
        /// The simple metadata representation overwiev of a query. It 
        /// represents the discrete fully qualified query property
        /// of the query.
        /// </summary>
        Data.QueryMetadata Metadata
        {
            // Settable alongside the query, so a replacement must describe the same query as
            // Query.
            get;
            set;
        }

        /// <summary>
        /// Gets an intelli query collection containing all queries that
        /// this iquery has to wait for before execution should start. These contain
        /// both default query prerequisites, as well as any external prerequisites.
        /// </summary>
        IntelliQueryCollection BlockingQueries
        {
            // Read-only, so callers can only change the blocking set through the returned
            // collection.
            get;
        }

        /// <summary>
        /// Updates the state of this 
        /// IIntelliQuery based on the state of another instance.
        /// This method is used when iqueries are being reused between executions
        /// and the iquery is bound to a new query.
        /// </summary>
        /// <param name="query"></param>
        void Update(IIntelliQuery query);


        /// <summary>
        /// Sets the result of this iquery. Causes a query result to be married with 
        /// an iquery.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        Prism.Libraries.QuestionComposition.Data.IQuery SetResult(Prism.Libraries.QuestionComposition.UalClient.QueryResult result);

        /// <summary>
        /// Gets the query going with this iquery. This is the defining query of the 
        /// iquery.
        /// </summary>
        Prism.Libraries.QuestionComposition.Data.IQuery Query
        {
            // Read-only here; the defining query changes through Update or SetResult, which
            // returns an IQuery.
            get;
        }

        /// <summary>
        /// Gets all the ids that will be affecting the change of this iquery. This collection
        /// will contain ids of the current query as well as all context queries.
        /// </summary>
        List<string> AllAffectingIds
        {
            // Covers this query and its context queries, looking upstream; AllAffectedIds looks
            // the other way.
            get;
        }

        /// <summary>
        /// Gets the query session associated with this iquery. Do not set this
        /// manually, as it will be set when the iquery is created.
        /// </summary>
        QuerySession Session
        {
            // Settable on the contract, but the existing remarks reserve assignment for creation
            // time.
            get;
            set;
        }

        /// <summary>
        /// Gets all the ids that all affected by a change of this query. This 
        /// collection contains ids of this query and all queries that this query
        /// is a context for.
        /// </summary>
        List<string> AllAffectedIds
        {
            // Covers this query and every query it is a context for, so a change here reaches each
            // of these ids.
            get;
        }

        /// <summary>
        /// Gets the query prerequisites witht hich this iquery has been 
        /// contstructed.
        /// </summary>
        IntelliQueryPrerequisites Prerequisites
        {
            // Read-only and fixed at construction, unlike BlockingQueries, which may also hold
            // external prerequisites.
            get;
        }

        /// <summary>
        /// Gets whether this query has been successfully completed. This only
        /// checks for succesful execution. It doens't take into account
        /// inherited errors.
        /// </summary>
        bool IsCompleted
        {
            // Reflects only this instance's own execution, so a query whose prerequisite failed
            // can still report true.
            get;
        }

        /// <summary>
        /// Gets the queriable source that this iquery is going with.
        /// </summary>
        IQueriable Source
        {
            get;
        }

        /// <summary>
        /// Gets the key with which this iquery is associated. It is the same as
        /// the QueryInput.UID
        /// </summary>
        string Key
        {
            // Used as the identity of the iquery, so two iqueries with equal keys refer to the
            // same query input.
            get;
        }


        /// <summary>
        /// Gets whether there was an error during execution. It doesn't 
        /// take into account inherited errors.
        /// </summary>
        bool IsValid
        {
            // Like IsCompleted, it ignores errors inherited from blocking queries.
            get;
        }

        /// <summary>
        /// Gets whether this iquery results yield an empty resultset
        /// </summary>
        bool IsEmpty
        {
            // Describes only the result set; it can be true while IsError is false.
            get;
        }


        /// <summary>
        /// Gets whether there is an error
        /// </summary>
        bool IsError
        {
            get;
        }

    

        /// <summary>
        /// Gets the uaclient query error if an erro occurred.
        /// </summary>
        Prism.Libraries.QuestionComposition.UalClient.QueryError Error
        {
            // Expected to be set only when IsError is true.
            get;
        }

        /// <summary>
        /// Gets the result of this iquery.
        /// </summary>
        Prism.Libraries.QuestionComposition.UalClient.QueryResult Result
        {
            get;
        }

        /// <summary>
        /// Gets the result object responsible for converting the uaclient result
        /// to a .net compatible object.
        /// </summary>
        object ResultObj
        {
            // Typed as object, so callers cast it to the type the converter produces.
            get;
        }

        /// <summary>
        /// Gets the datasource associated with this query.
        /// </summary>
        DataSourceDocument Datasource
        {
            get;
        }

        /// <summary>
        /// Occurs when a query has just started execution.
        /// </summary>
        void HandleQueryStart();

        /// <summary>
        /// Occurs when a query has just completed execution.
        /// </summary>
        void HandleQueryEnd();

        /// <summary>
        /// Allows for conduction various propertry checks on a query
        /// before execution of the query takes place.
        /// </summary>
        /// <param name="query"></param>
        void PreProcessQuery(Prism.Libraries.QuestionComposition.Data.IQuery query);
    }
}
