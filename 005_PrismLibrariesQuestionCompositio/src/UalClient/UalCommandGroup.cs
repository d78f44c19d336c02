#region

using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.Base.Exceptions;

#endregion

namespace Prism.Libraries.QuestionComposition.UalClient
{
    /// <summary>
    /// Executes queries in batches and collects their results.
    /// </summary>
    public class UalCommandGroup : IDisposable
    {
        #region Fields

        private int batchSize;
        private bool disposeDatabases = true;
        private List<QueryBatch> batches;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="UalCommandGroup"/> instance.
        /// </summary>
        public UalCommandGroup(bool disposeDatabases, int batchSize)
        {
            this.disposeDatabases = disposeDatabases;
            this.batchSize = batchSize;
            batches = new List<QueryBatch>();
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Executes all queries in the collection.
        /// </summary>
        /// <param name="queries">A list of queries to execute.</param>
        public void Execute(QueryCollection queries)
        {
            if(queries == null)
            {
                throw new ArgumentNullException("queries");
            }
            
            IQuery[] queryArray = new IQuery[queries.Count];
            for(int i=0; i<queries.Count; i++)
            {
                queryArray[i] = queries[i];
            }
            
            Execute(queryArray);
        }
        
        /// <summary>
        /// Executes all queries in the collection.
        /// </summary>
        /// <param name="queries">A list of queries to execute.</param>
        public void Execute(IQuery[] queries)
        {
            if(queries == null)
            {
                throw new ArgumentNullException("queries");
            }
            if(queries.Length == 0)
            {
                throw new ArgumentException("queries.Length == 0");
            }
            
            bool executionStarted;
            lock(batches)
            {
                // This is read inside the lock, so only one caller can see an empty list.
                executionStarted = batches.Count == 0;
                // First add queries to a QueryCollection, which is
                // another way to handle a list of queries. We do this
                // because we will need the capability to remove certain
                // queries in a few when we break this list up into
                // multiple QueryBatches.
                QueryCollection unbatchedQueries = new QueryCollection(queries);

                // The loop runs at least once, so each call adds at least one batch; the
                // empty-array check above makes sure that batch holds queries.
                do
                {
                    // Break the query list up into smaller chunks based
                    // on the batch size.
                    QueryCollection chunk = new QueryCollection();
                    // With a batch size of 0 this loop never runs and the outer loop never ends.
                    // Example: 7 queries with size 3 give batches of 3, 3 and 1.
                    for(int i=0; i<batchSize && unbatchedQueries.Count > 0; i++)
                    {
                        chunk.Add(unbatchedQueries[0]);
                        unbatchedQueries.RemoveAt(0);
                    }

                    // Create a new batch and send it to the execution
                    // queue.
                    QueryBatch batch = new QueryBatch(chunk.ToArray(), disposeDatabases);
                    batches.Add(batch);
                }
                // Process all unbatched queries.
                while(unbatchedQueries.Count > 0);
                
                // If this is the first batch, start the queries.
                if(executionStarted)
                {
                  // Only the first batch starts here; later batches start from GetResults once the
                  // one before them has been drained, so batches run one after another.
                  batches[0].Start();
                }
            }
        }
        
        /// <summary>
        /// Gets the results from the queries executed so far. This
        /// method will block until AT LEAST one query finishes. 
        /// </summary>
        /// <param name="queryResults">An array of results.</param>
        /// <returns>
        /// True if results could be obtained, False if no more
        /// queries are in the list.
        /// </returns>
        public bool GetResults(out QueryResult[] queryResults)
        {
            QueryBatch nextBatch;
            lock(batches)
            {
                // If empty, return false to indicate the end.
                if(batches.Count == 0)
                {
                    queryResults = new QueryResult[0];
                    return false;
                }
                
                // Because the QueryBatches are being executed
                // in order, we only need to ask for the results
                // of the first batch, which accesses the front
                // of the list.
                nextBatch = batches[0];
            }
            // This blocks until at least one query of the front batch finishes.
            nextBatch.GetResults(out queryResults);
            
            // If all results are being pulled, mark the batch
            // as done and remove it, freeing any resources used.
            if(nextBatch.ResultsSoFar == nextBatch.QueryCount)
            {
                // A batch is removed only after all of its results have been handed out, so the
                // caller has to keep calling until false is returned.
                lock(batches)
                {
                    batches.RemoveAt(0);
              
                    // Start next batch if available.
                    if(batches.Count > 0)
                    {
                        // The next batch starts only when the caller asks for results, not when the
                        // queries themselves finish.
                        batches[0].Start();
                    }
                }
            }
            
            // Return true to indicate that it is okay to
            // call this method again.
            return true;
        }

        /// <summary>
        /// Cancels execution. Has no effect.
        /// </summary>
        public void Cancel()
        {
            ;
        }

        /// <summary>
        /// Cancels the execution of an individual query. Has no effect.
        /// </summary>
        /// <param name="query">The query to cancel.</param>
        public void Cancel(IQuery query)
        {
            ;
        }
        #endregion
        
        public int BatchSize
        {
            get 
            {
                return batchSize;
            }
            set
            {
                // The constructor does not run this check, so a non-positive size can still be
                // passed through it.
                if(value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                batchSize = value;
            }
        }

        #region Implemented IDisposable
        /// <summary>
        /// Releases all resources used by UalCommandGroup.
        /// </summary>
        public void Dispose()
        {
            // A copy is iterated so the list can change during disposal without breaking the loop.
            QueryBatch[] batchArray = batches.ToArray();
            foreach(QueryBatch batch in batchArray)
            {
                batch.Dispose();
            }
        }
        #endregion
    }
}
