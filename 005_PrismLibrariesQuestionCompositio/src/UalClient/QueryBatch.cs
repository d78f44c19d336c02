/*
 * Runs a fixed set of queries in parallel, one thread-pool work item per query, and hands their
 * results back as they finish. Several parallel arrays share the same index as the queries array:
 * results, events, errors and databases. A query thread writes its result slot and then sets its
 * event. GetResults waits on those events and collects the finished slots. Start must run before
 * Cancel has any effect, and GetResults blocks until at least one event is set.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.Base.Exceptions;

#endregion

namespace Prism.Libraries.QuestionComposition.UalClient
{
    public class QueryBatch : IDisposable
    {
        private IQuery[] queries;
        /// <summary>
        /// Holds the queries whose results GetResults has not yet returned; a slot that is
        /// signalled again after its query was removed is not counted twice.
        /// </summary>
        private List<IQuery> queryList;
        
        /// <summary>
        /// Each of these arrays is indexed by the query's position in queries and has the same
        /// length.
        /// </summary>
        private QueryResult[] results;
        private EventWaitHandle[] events;
        private Exception[] errors;
        /// <summary>
        /// Filled while a query is running and cleared in QueryThread's finally, so CancelThread
        /// and Dispose only reach databases that are still in use.
        /// </summary>
        private IAnalyticDatabase[] databases;
        
        /// <summary>
        /// Counts results handed out by GetResults; the batch is exhausted once this equals
        /// results.Length.
        /// </summary>
        private int handledResults;
        /// <summary>
        /// Set only by Start; before that Cancel returns without doing anything.
        /// </summary>
        private bool started = false;
        private bool disposeDatabases = true;
        #region Thread methods
        /// <summary>
        /// Executes the query as a pivot reader and lets the source
        /// query take its value from the resulting reader.
        /// </summary>
        /// <param name="sourceQuery">The query that extracts the value from the reader.</param>
        /// <param name="executedQuery">The query to execute.</param>
        /// <param name="db">The database to execute the query on.</param>
        /// <returns>The value taken by the source query, null for DBNull.Value,
        /// or an open <see cref="UalDataReader"/>.</returns>
        private object ExecuteUalReader(IQuery sourceQuery, Query executedQuery, IAnalyticDatabase db)
        {
            object resultObject = null;
            // The pivot reader is wrapped so that the source query can pull its value through a
            // UalDataReader.
            IDbReader reader = ExecutePivotReader(executedQuery, db);
            if(reader != null)
            {
                UalDataReader actualReader = new UalDataReader(reader,executedQuery);
                resultObject = sourceQuery.GetValue(actualReader);
                
                // A DBNull from the source query is reported as null.
                if(resultObject == System.DBNull.Value)
                {
                    resultObject = null;
                }
                // When the value is itself the reader, it is left open for whoever consumes the
                // result.
                if(resultObject != null && !(resultObject is UalDataReader))
                {
                    actualReader.Close();
                }
            }
            return resultObject;
        }
        
        private IDbReader ExecutePivotReader(Data.Query q, IAnalyticDatabase db)
        {
            IDbReader reader = null;
            if(q.DataSource.Optimizer != null)
            {
                // The optimizer can be shared by queries on the same data source, so SourceDb is
                // set and used under one lock; without it another thread could replace SourceDb
                // between the assignment and Execute.
                lock(q.DataSource.Optimizer)
                {
                    q.DataSource.Optimizer.SourceDb = db;
                    bool optimized;
                    // The optimized flag is not used.
                    reader = q.DataSource.Optimizer.Execute(q, out optimized);
                }
            }
            else
            {
                reader = db.ExecutePivotReader(q);
            }
            return reader;
        }
        
        private object ExecuteDataReader(Data.Query q, IAnalyticDatabase db)
        {
            IDbCommand command = db.UnderlyingConnection.CreateCommand();
            command.CommandText = q.GetNativeQueryString(q.ReturnTimeLevelColumns, db);
            // The command travels with the reader so the result holds both.
            return new DataReaderResult(command.ExecuteReader(), command);
        }
        #endregion

        
        #region Thread methods
        
        
        /// <summary>
        /// Executes a single query of the batch.
        /// </summary>
        private void QueryThread(object queryIndex)
        {
            IQuery q = null;
            Data.Query eq = null;
            EventWaitHandle ev = null;
            IAnalyticDatabase db = null;
            // Declared outside the try so that catch and finally can still use them; queryNum
            // stays 0 if the cast fails.
            int queryNum = 0;
            try
            {
                queryNum = (int)queryIndex;
                if(this.events == null)
                {
                    throw new PrismNullArgumentException("QueryThread this.events is null");
                }
                if(this.queries == null)
                {
                    throw new PrismNullArgumentException("QueryThread this.queries is null");
                }
                ev = this.events[queryNum];
                q = queries[queryNum];

                if (q.DataSource == null)
                {
                    throw new PrismNullArgumentException("QueryThread query.DataSource is null");
                }
                if (q.DataSource.AnalyticDatabase == null)
                {
                    // A data source without a database gets a user-facing message when it is
                    // disconnected, and a plain null report otherwise.
                    if (!q.DataSource.IsConnected) 
                    {
                        throw new PrismNullArgumentException("Connection was closed unexpectedly, please refresh to retry.");
                    }
                    else
                    {
                        throw new PrismNullArgumentException("QueryThread query.DataSource.AnalyticalDatabase is null");
                    }
                }
                if (q.DataSource.AnalyticDatabase.ConnectionProperties == null)
                {
                    throw new PrismNullArgumentException("QueryThread query.DataSource.AnalyticalDatabase.ConnectionProperties is null");
                }
                
                db = (IAnalyticDatabase)DatabaseManager.GetDatabase(q.DataSource.AnalyticDatabase.ConnectionProperties);
				// Recorded before opening so a cancel issued during the query can call
				// CancelExecution on this database.
				databases[queryNum] = db;

                db.OpenConnection();

                // Get Qpc query object and process it.
                eq = q.GetQueryObject();
                eq.PrepareForExecution();
                    switch(eq.QueryReaderType)
                    {
                    case QueryReaderType.DataReader:
                        results[queryNum] = new QueryResult(q, db, ExecuteDataReader(eq, db));
                        break;
                    case QueryReaderType.PivotReader:
                        results[queryNum] = new QueryResult(q, db, ExecutePivotReader(eq, db));
                        break;
                    case QueryReaderType.UalReader:
                        results[queryNum] = new QueryResult(q, db, ExecuteUalReader(q, eq, db));
                        break;
                    // An unknown reader type leaves the result slot null; the event is still set
                    // in finally, so GetResults returns a null entry for it.
                    default:
                        break;
                    }
            }
            catch (Exception e)
            {
                // Each exception type maps to a QueryErrorType and the result carries no database.
                // Only BugException keeps the exception itself as the inner error; the others pass
                // on its InnerException. q is still null if the failure came before it was read.
                errors[queryNum] = e;
                
                QueryResult result;
               
                if(e is AuthenticationException)
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.Login, e.InnerException));
                }
                else if (e is LockedForProcessingException)
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.Processing, e.InnerException));
                }
                else if(e is MissingDatabaseException)
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.MissingDatabase, e.InnerException));
                }
                else if(e is NetworkException)
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.Network, e.InnerException));
                }
                else if(e is MissingServerException)
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.MissingServer, e.InnerException));
                }
                else if(e is BugException)
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.Bug, e));
                }
                else
                {
                    result = new QueryResult(q, null, new QueryError(e.Message, QueryErrorType.Unknown, e.InnerException));
                }
                
                results[queryNum] = result;
            }
            finally
            {
                // The connection is closed here only when the batch owns its databases.
                if(this.disposeDatabases && db != null)
                {
                    db.CloseConnection();
                }
                if(ev != null)
                {
                    // The event is set even after a failure, so a waiting GetResults always wakes
                    // for this query once the thread ends.
                    ev.Set();
                }
                databases[queryNum] = null;
            }
        }
        #endregion

        #region Cancellation
        /// <summary>
        /// Used to cancel the query thread.
        /// Only works if started = TRUE.
        /// </summary>
        /// <param name="queryIndex">The index of the query to cancel.</param>
        private void CancelThread(object queryIndex)
        {
            // Runs on its own thread so that Cancel does not block on CancelExecution. It replaces
            // the slot's result with a Cancelled error and signals the event whether or not the
            // query had finished.
            int queryNum = (int)queryIndex;
            EventWaitHandle ev = events[queryNum];
            IAnalyticDatabase db = databases[queryNum];

            if (db != null)
            {
                db.CancelExecution();
            }
            results[queryNum] = new QueryResult(queries[queryNum], null, new QueryError("Query was cancelled.", QueryErrorType.Cancelled, (Exception)null));
            ev.Set();
            
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Sizes every per-query array to queries.Length and creates one unsignalled manual-reset
        /// event per query. A null element throws partway through this loop.
        /// </summary>
        public QueryBatch(IQuery[] queries, bool disposeDatabases)
        {
            if(queries == null)
            {
                throw new ArgumentNullException("queries");
            }
            this.queries = queries;
            this.results = new QueryResult[queries.Length];
            this.events = new EventWaitHandle[queries.Length];
            this.errors = new Exception[queries.Length];
            this.handledResults = 0;
            this.queryList = new List<IQuery>(queries);
            this.databases = new IAnalyticDatabase[queries.Length];
            this.disposeDatabases = disposeDatabases;
            for(int i=0; i<queries.Length; i++)
            {
                if(queries[i] == null)
                {
                    throw new InvalidOperationException("Query is null.");
                }
                events[i] = new EventWaitHandle(false, EventResetMode.ManualReset);
            }
        }
        
        public void Start()
        {
            for(int i=0; i<queries.Length; i++)
            {
                // The index is the work item's state and becomes queryNum in QueryThread.
                ThreadPool.QueueUserWorkItem(new WaitCallback(QueryThread), i);              
            }
            started = true;
        }
        
        public void CancelAll()
        {
            for(int i=0; i<queries.Length; i++)
            {
                this.Cancel(queries[i]);
            }
        }
        
        /// <summary>
        /// Finds the query by reference. A query that is not in this batch is ignored.
        /// </summary>
        public void Cancel(IQuery query)
        {
            if(!this.started)
            {
                return;
            }
            
            int index;
            for(index = 0; index < queries.Length; index++)
            {
                if(queries[index] == query)
                {
                    break;
                }
            }
            
            if(index >= queries.Length)
            {
                return;
            }
            
            Thread cancelThread = new Thread(CancelThread);
            cancelThread.Start(index);
        }
        
        /// <summary>
        /// Returns every result that has finished since the previous call, blocking until there is
        /// at least one. It returns false with an empty array once all results have been handed
        /// out.
        /// </summary>
        public bool GetResults(out QueryResult[] results)
        {
            List<QueryResult> list = new List<QueryResult>();
            // Example: with 3 queries and handledResults at 3, this returns false straight away.
            if(this.handledResults == this.results.Length)
            {
                results = new QueryResult[0];
                return false;
            }
            int index;
            int loc;
            do
            {
                // Block at LEAST until one process has finished.
                index = WaitHandle.WaitAny(events);
                // Reset the flag.
                events[index].Reset();
                lock(this.queryList)
                {
                    // A slot can be signalled twice, for example by CancelThread and then by the
                    // finishing query thread. Only the first signal finds the query in queryList,
                    // so the result is added and counted once.
                    loc = queryList.IndexOf(this.queries[index]);
                    if(loc >= 0)
                    {
                        list.Add(this.results[index]);
                        handledResults++;
                        queryList.RemoveAt(loc);
                    }
                }
                // Check for other processes which are finished as well, but don't block.
                index = WaitHandle.WaitAny(events, 0);
            }
            while (index < events.Length);
            results = list.ToArray();
            return true;
        }
        #endregion

        #region Public Properties
        public int QueryCount
        {
            get 
            {
                return this.queries.Length;
            }
        }
        
        /// <summary>
        /// UalCommandGroup compares this with QueryCount to decide when to drop the batch and start
        /// the next one.
        /// </summary>
        public int ResultsSoFar
        {
            get
            {
                return this.handledResults;
            }
        }
        #endregion
        #region Implemented IDisposable
        /// <summary>
        /// Releases all resources used by QueryBatch.
        /// </summary>
        public void Dispose()
        {
            // Works on a copy of the databases array and disposes only slots that are still set,
            // that is, databases whose query thread had not yet reached its finally.
            IAnalyticDatabase[] dbArray = this.databases.ToArrayOptimized();
            foreach (IAnalyticDatabase db in dbArray)
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }
        #endregion
    }
}
