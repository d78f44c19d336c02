using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using System.Data;
using System.Linq;
using System.Windows.Threading;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.Canvas.Hints;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;

namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// Platform independent implementation that queries data using Library QuestionComposition
    /// </summary>
    public class QueryThread : IDisposable
    {
        public const string QueryTrackingOperationKey = "QueryTracking";
        public const string TrackingFallbackKey = "unq";

        private object _locker = new object();
        private bool _disposed;
        private Dispatcher _dispatcher;

        private BackgroundWorker _worker;
        private bool _isQuerying;

        private ConcurrentDictionary<string, IIntelliQuery> _reQuery;
        protected UalCommandGroup _ualCommands;

        private ConcurrentDictionary<string, IIntelliQuery> _completedQueries;
        private ConcurrentDictionary<IQuery, IIntelliQuery> _queryToIIntelliQuery;
        private ConcurrentDictionary<string, IIntelliQuery> _intelliQueriesMap;
        private ConcurrentDictionary<IQuery, IIntelliQuery> _runningQueries;
        private ConcurrentDictionary<string, IIntelliQuery> _waitingQueries;

        private ConcurrentDictionary<string, int> _counters;

        private QueryHint _queryHint;
        private DateTime _executionStartTime;
        private Environment _env;
        private WeakEvent<EventArgs> _executionStarted;
        private WeakEvent<EventArgs> _executionFinished;

        #region constructor/dispose

        public QueryThread(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;

            CreateDispatcher();

            //handles multiple queries simulataneously
            _ualCommands = new UalCommandGroup(false, Settings__Data__IntelliApp.Instance.SimultaneousQueriesCount);

            InitAttributes();
            InitData();
            InitBackgroundWorker();
        }

        protected virtual void InitAttributes()
        {
            Notify = true;   

            _queryHint = new QueryHint();
        }

        protected virtual void InitData()
        {
            _queryToIIntelliQuery = new ConcurrentDictionary<IQuery, IIntelliQuery>();
            _intelliQueriesMap = new ConcurrentDictionary<string, IIntelliQuery>();
            _runningQueries = new ConcurrentDictionary<IQuery, IIntelliQuery>();
            _completedQueries = new ConcurrentDictionary<string, IIntelliQuery>();
            _waitingQueries = new ConcurrentDictionary<string, IIntelliQuery>();

            _reQuery = new ConcurrentDictionary<string, IIntelliQuery>();

            _counters = new ConcurrentDictionary<string, int>();
        }

        /// <summary>
        /// Initialize the background worker that waits for results if asynchronous execution activated
        /// </summary>
        protected virtual void InitBackgroundWorker()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = false;
            _worker.DoWork += Work;
            _worker.RunWorkerCompleted += Completed;
        }

        protected virtual void CreateDispatcher()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (_worker != null)
            {
                _worker.DoWork -= Work;
                _worker.RunWorkerCompleted -= Completed;
                _worker.Dispose();
                _worker = null;
            }

            _ualCommands.Dispose();
            _ualCommands = null;

            if (_queryHint != null)
            {
                _queryHint.Dispose();
                _queryHint = null;
            }

            _disposed = true;
        }

        #endregion constructor/dispose

        #region query

        private List<IQuery> AppendQueries(List<IIntelliQuery> newQueries)
        {
            Dictionary<IIntelliQuery, List<IQuery>> blockingQueries = new Dictionary<IIntelliQuery, List<IQuery>>();

            List<IQuery> queriesPerIntelliQuery;

            for (int i = 0; i < newQueries.Count; i++)
            {
                queriesPerIntelliQuery = new List<IQuery>();

                // A query with this key is already running. The incoming one is parked in _reQuery
                // and skipped here; it is appended again only after the running copy completes, so
                // two copies of one key never run together.
                if (_runningQueries.Values.FirstOrDefault(q => q.Key == newQueries[i].Key) != null)
                {
                    // If an IntelliQuery becomes invalid while it is executing.;
                    // Store the returned results but re-execute this IntelliQuery after all the results are returned
                    _reQuery[newQueries[i].Key] = newQueries[i];
                    continue;
                }

                if (_intelliQueriesMap.ContainsKey(newQueries[i].Key))
                {
                    // A known key keeps its existing instance, updated in place, so blocking links
                    // and the query maps already pointing at it stay valid.
                    _intelliQueriesMap[newQueries[i].Key].Update(newQueries[i]);

                    newQueries[i] = _intelliQueriesMap[newQueries[i].Key];
                }

                if (newQueries[i].Prerequisites != null && newQueries[i].Prerequisites.Count > 0)
                {
                    // With prerequisites, only the prerequisite queries are issued for this
                    // IntelliQuery; its own Query is not submitted here.
                    queriesPerIntelliQuery.AddRange(newQueries[i].Prerequisites.GetQueries());
                }
                else
                {
                    queriesPerIntelliQuery.Add(newQueries[i].Query);
                }

                for (int q = 0; q < queriesPerIntelliQuery.Count; q++)
                {
                    if (_runningQueries.ContainsKey(queriesPerIntelliQuery[q]))
                    {
                        // A prerequisite shared with a running query would give a stale answer, so
                        // the whole IntelliQuery is marked for a re-run. It is still mapped below,
                        // so results for the running prerequisite still route to it.
                        _reQuery[newQueries[i].Key] = newQueries[i];
                    }
                }

                blockingQueries[newQueries[i]] = queriesPerIntelliQuery;

                _intelliQueriesMap[newQueries[i].Key] = newQueries[i];

                // Every issued query maps back to its owner; results are routed through this map.
                // A query shared by two IntelliQueries maps to the one appended last.
                queriesPerIntelliQuery.ForEach(query => _queryToIIntelliQuery[query] = newQueries[i]); 
            }

            foreach (KeyValuePair<IIntelliQuery, List<IQuery>> qa in blockingQueries)
            {
                if (qa.Key.AllAffectingIds != null)
                {
                    IIntelliQuery q1 = qa.Key;
                    for (int u = 0; u < qa.Key.AllAffectingIds.Count; u++)
                    {
                        if (_intelliQueriesMap.ContainsKey(qa.Key.AllAffectingIds[u])
                            && !_completedQueries.ContainsKey(qa.Key.AllAffectingIds[u]))
                        {
                            IIntelliQuery q2 = _intelliQueriesMap[qa.Key.AllAffectingIds[u]];

                            if (!q2.BlockingQueries.Contains(q1) && !(q2.Key.Equals(q1.Key)))
                            {
                                q1.BlockingQueries[q2.Key] = q2;
                                // q1 waits on q2: q2 affects q1 and is known but not yet
                                // completed. The key check keeps a query from blocking itself, and
                                // skipping q2 when it already waits on q1 keeps two queries from
                                // blocking each other forever.
                                _waitingQueries[q1.Key] = q1;
                            }
                        }
                    }
                }

                if (qa.Key.AllAffectedIds != null)
                {
                    IIntelliQuery q2 = qa.Key;
                    for (int u = 0; u < qa.Key.AllAffectedIds.Count; u++)
                    {
                        if (_intelliQueriesMap.ContainsKey(qa.Key.AllAffectedIds[u])
                            && !_completedQueries.ContainsKey(qa.Key.AllAffectedIds[u]) 
                            && !IsCurrentlyRunning(qa.Key.AllAffectedIds[u]))
                        {
                            IIntelliQuery q1 = _intelliQueriesMap[qa.Key.AllAffectedIds[u]];

                            if (!q2.BlockingQueries.Contains(q1) && !(q2.Key.Equals(q1.Key)))
                            {
                                // Reverse direction: every known, uncompleted query that this one
                                // affects waits on it. Queries already running are left alone,
                                // because holding back a query that has started cannot stop it.
                                q1.BlockingQueries[q2.Key] = q2;
                                _waitingQueries[q1.Key] = q1;
                            }
                        }
                    }
                }
            }

            List<IQuery> queriesToReturn = new List<IQuery>();

            for (int i = 0; i < newQueries.Count; i++)
            {
                // Only queries with no blocker and no pending re-run are sent now. Waiting queries
                // go out from ValidateCompletedResults once their last blocker completes, and
                // re-runs go out once the running copy completes.
                if (!_waitingQueries.ContainsKey(newQueries[i].Key) && !_reQuery.ContainsKey(newQueries[i].Key) && blockingQueries.ContainsKey(newQueries[i]))
                {
                    queriesToReturn.AddRange(blockingQueries[newQueries[i]]);
                }
            }

            return queriesToReturn;
        }

        private void ExecuteQueries(List<IQuery> queries)
        {
            if (queries == null) return;

            IIntelliQuery iquery;

            int count = 0;

            List<IIntelliQuery> queriesWithResults = new List<IIntelliQuery>();

            while (count < queries.Count)
            {
                // Throws KeyNotFoundException if the query was not mapped by AppendQueries or
                // FeedResults first.
                iquery = _queryToIIntelliQuery[queries[count]];
                _runningQueries[queries[count]] = iquery;                //add it to the queries being queried
                iquery.PreProcessQuery(queries[count]);                  //it allows overriding behaviours
                iquery.HandleQueryStart();

                // A query with a simulated result never reaches the engine. It is removed from the
                // list, so count is not advanced, and its result is fed back right away. It stays
                // in _runningQueries until ValidateCompletedResults removes it.
                if (iquery.SimulatedResult != null)
                {
                    queriesWithResults.Add(iquery);
                    queries.RemoveAt(count);
                    continue;
                }

                int tCount;

                // Counts runs per key. The first run stores 0 and the second stores 1.
                // IsValidForExecution rejects a key whose counter has reached 2, so a query that
                // keeps being invalidated cannot loop forever. The counters reset when execution
                // finishes.
                if (_counters.TryGetValue(iquery.Key, out tCount))
                {
                    tCount++;
                }

                _counters[iquery.Key] = tCount;

                count++;
            }

            if (queriesWithResults.Count > 0)
            {
                QueryResult[] results = queriesWithResults.Select(q => q.SimulatedResult).ToArray();
                FeedResults(results);
                ValidateCompletedResults(results);
                foreach (IIntelliQuery q in queriesWithResults)
                {
                    q.HandleQueryEnd();
                }
            }

            if (queries.Count == 0) return;

            _ualCommands.Execute(queries.ToArray());
        }

        /// <summary>
        /// Submit the queries to the engine for execution.
        /// </summary>
        /// <param name="queries">Queries to execute</param>
        /// <param name="async">Input execution to wait or not for results.</param>
        /// <returns>All the IIntelliQueries that must produce new data in the displays; OUTPUT</returns>
        /// /// <remarks>Because updating queries might have dependent queries that were issued separetely, values returned by this method must 
        /// be the same the external environment should work with
        protected virtual bool QueryCore(List<IIntelliQuery> validQueries, bool async, bool isThreadSafe)
        {
            //computes the list of queries that should be executed considering input queries
            //as many of the input queries might not be executed (by default they must refresh)
            //and many others might be queries that were issued as might required. For tracking purpose they
            //are appended to the set

            List<IQuery> queries = AppendQueries(validQueries);

            // Nothing to run and nothing in flight, so the hint shown by InitiateStatus is closed
            // here and no start event is raised.
            if (queries.Count == 0 && !IsQuerying)
            {
                ResetStatus();

                return false;
            }

            if (!IsQuerying)
            {
                OnExecutionStarted();
            }

            ExecuteQueries(queries);

            // The listener starts only for the first batch. Later batches join the running command
            // group, and the running listener picks up their results.
            if (!IsQuerying)
            {
                _isQuerying = true;
                _executionStartTime = DateTime.Now;
                ListenForResults(async, isThreadSafe);
            }

            return true;
        }

        protected virtual void ListenForResults(bool async, bool isThreadSafe)
        {
            var argument = new Tuple<bool, bool>(async, isThreadSafe);

            if (async)
            {
                _worker.RunWorkerAsync(argument);
            }
            else
            {
                var workArgs = new DoWorkEventArgs(argument);
                try
                {
                    //so further underanalysis by user, the application will wait
                    Work(_worker, workArgs);
                }
                finally
                {
                    // In synchronous mode the completion handler runs even when Work throws, so
                    // the same reset or restart runs in both modes.
                    Completed(_worker, new RunWorkerCompletedEventArgs(workArgs.Result, null, false));
                }
            }
        }

        protected virtual List<IIntelliQuery> FilterIncommingQueries(IntelliQueryCollection queries)
        {
            List<IIntelliQuery> validQueries = new List<IIntelliQuery>(queries.Count);

            for (int i = 0; i < queries.Count; i++)
            {
                if (IsValidForExecution(queries[i]))
                {
                    validQueries.Add(queries[i]);
                }
            }

            return validQueries;
        }

        protected virtual bool IsValidForExecution(IIntelliQuery query)
        {
            if (!query.IsValid) return false;

            int tCount;

            // A key that has already run twice in this execution is refused.
            if (_counters.TryGetValue(query.Key, out tCount) && tCount >= 2)
            {
                return false;
            }

            return true;
        }

        private bool IsCurrentlyRunning(string sourceId)
        {
            foreach (var kvp in _runningQueries)
            {
                if (kvp.Value.Key.Equals(sourceId)) return true;
            }

            return false;
        }

        #endregion query

        #region progress

        /// <summary>
        /// Register the results returned by selected queries.
        /// This method does not require to have the synchronization of private variables since
        /// it does not modify internal references that could lead to errors comming from Write/Read operations -> ConcurrentDictionary
        /// </summary>
        /// <param name="results">The results provided by the execution of the queries</param>
        /// <returns>The set of IIntelliQueries that are ready to notify to outer listeners.</returns>
        private List<IIntelliQuery> FeedResults(QueryResult[] results)
        {
            if (results == null) return null;

            IQuery newQuery;
            IIntelliQuery iquery;

            List<IIntelliQuery> completedIntelliQueries = new List<IIntelliQuery>(results.Length);

            for (int i = 0; i < results.Length; i++)
            {
                if (_queryToIIntelliQuery.TryGetValue(results[i].Query, out iquery))
                {
                    // SetResult may hand back a follow-up query. It is mapped to the same
                    // IntelliQuery before being executed, so its result routes back here.
                    newQuery = iquery.SetResult(results[i]);

                    if (newQuery != null)
                    {
                        _queryToIIntelliQuery[newQuery] = iquery;
                        ExecuteQueries(Prism.Runtime.Base.Tools.Collections.CreateList(newQuery));
                    }

                    if (iquery.IsCompleted)
                    {
                        completedIntelliQueries.Add(iquery);
                    }
                }
            }

            return completedIntelliQueries;
        }

        /// <summary>
        /// Determines whether the interanl execution must be relaunched after the afformentioned queries were executed.
        /// For instance, if some interactions were deleted or procedures, if the queries were interaction/procedure we need to
        /// relaunch all queries unexecuted or executed but without sending back notifications. Even if some queries are in this situation the
        /// engine stills asks for some variables because in second execution caused several errors.
        /// </summary>
        /// <param name="executedQueries"></param>
        private List<IIntelliQuery> ValidateCompletedResults(QueryResult[] executedQueries)
        {
            if (executedQueries == null || executedQueries.Length == 0) return new List<IIntelliQuery>(0);

            IIntelliQuery q, outer, aux;

            List<IQuery> newQueries = new List<IQuery>();

            List<IIntelliQuery> toRequery = new List<IIntelliQuery>();

            List<IIntelliQuery> noLongerWaiting = new List<IIntelliQuery>();

            List<IIntelliQuery> completed = new List<IIntelliQuery>();

            for (int i = 0; i < executedQueries.Length; i++)
            {
                q = _queryToIIntelliQuery[executedQueries[i].Query];

                // Removed from the running set before the completion checks, so IsCurrentlyRunning
                // and Completed no longer see it.
                _runningQueries.TryRemove(executedQueries[i].Query, out outer);

                if (q.IsCompleted)
                {
                    // A completed query that was invalidated while running is not recorded as
                    // completed and does not release its waiters. It is appended again, and its
                    // waiters stay blocked until that re-run completes.
                    if (_reQuery.TryGetValue(q.Key, out aux))
                    {
                        _reQuery.TryRemove(q.Key, out outer);

                        toRequery.Add(aux);
                    }
                    else
                    {
                        _completedQueries[q.Key] = q;

                        completed.Add(q);

                        foreach (var kp in _waitingQueries)
                        {
                            if (kp.Value.BlockingQueries.Contains(q.Key))
                            {
                                kp.Value.BlockingQueries.Remove(q);

                                // The waiter is released only when its last blocker is gone. It is
                                // removed from _waitingQueries below, outside the loop over that
                                // dictionary.
                                if (kp.Value.BlockingQueries.IsEmpty)
                                {
                                    noLongerWaiting.Add(kp.Value);
                                }
                            }
                        }
                    }
                }
            }

            if (toRequery.Count > 0)
            {
                var lst = AppendQueries(toRequery);

                newQueries.AddRange(lst);
            }

            for (int i = 0; i < noLongerWaiting.Count; i++)
            {
                _waitingQueries.TryRemove(noLongerWaiting[i].Key, out outer);

                if (noLongerWaiting[i].Prerequisites != null && noLongerWaiting[i].Prerequisites.Count > 0)
                {
                    newQueries.AddRange(noLongerWaiting[i].Prerequisites.GetQueries());
                }
                else
                {
                    newQueries.Add(noLongerWaiting[i].Query);
                }
            }

            //create queries
            ExecuteQueries(newQueries);

            return completed;
        }

        #region progress status

        private void InitiateStatus()
        {
            if (!Notify) return;
            string queryingMsg = "Preparing..";
            // The hint is shown only when no waiting handler is installed yet, so nested or
            // repeated calls do not show it twice.
            if (!_env.WaitingHandler.Installed)
            {
                _env.WaitingHandler.SetWaiting(true, true, true);

                _queryHint.Text = queryingMsg;
                _queryHint.AllowCancelation = false;
                (_env.CreateCommand("Env_Show") as ShowCommand).Execute(_queryHint);
            }
        }

        private void UpdateQueryingStatus()
        {
            if (!Notify || _queryHint == null) return;

            _queryHint.QueriesCount = _intelliQueriesMap.Count;
            _queryHint.ExecutedQueries = _completedQueries.Count;
            // Example: 10 mapped IntelliQueries, 4 completed and 12 issued queries give 100 -
            // round(100 * 6 / 12) = 50. Because the divisor counts issued queries, not
            // IntelliQueries, this is only a rough hint. It divides by zero when no query is
            // mapped.
            _queryHint.Progress = 100 - (int)Math.Round(100 * ((float)(_intelliQueriesMap.Count - _completedQueries.Count) / (float)_queryToIIntelliQuery.Count));
            _queryHint.Text = "Waiting for results..";
        }

        private void ResetStatus()
        {
            if (!Notify) return;

            _queryHint.Text = "Done..";
            _env.WaitingHandler.ReleaseWaiting();
            (_env.CreateCommand("Env_Hide") as HideCommand).Execute(_queryHint);
        }
        #endregion progress status

        #endregion progress

        #region public members

        /// <summary>
        /// Determines whether query should notify the beginning and the ending
        /// </summary>
        public bool Notify { get; set; }

        public Environment Environment
        {
            get { return _env; }
        }

        public bool IsQuerying
        {
            get
            {
                return _isQuerying;
            }
        }

        public IEnumerable<DataSourceDocument> QueryingDatasources
        {
            get
            {
                // Outside an execution this returns an empty list, because the maps are cleared on
                // completion.
                if (!_isQuerying) return new List<DataSourceDocument>(0);

                InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();
                IEnumerable<string> dsdidIds = _queryToIIntelliQuery.Values.ToArray().Select(iquery => new { iquery = iquery, source = iquery.Source }).Where(a => a.source != null && !string.IsNullOrEmpty(a.source.DataSourceDID)).Select(a => a.source.DataSourceDID).Distinct();
                IEnumerable<DataSourceDocument> dsds = dsdidIds.Select(dsdid => new { dsdid = dsdid, dsd = ism.GetDataSource(dsdid)}).Where(a => a.dsd != null).Select(a => a.dsd);
                return dsds;
            }
        }

        public event EventHandler ExecutionStarted
        {
            add
            {
                WeakEvent<EventArgs>.TryAdd(ref _executionStarted, "ExecutionStarted", value);
            }
            remove
            {
                WeakEvent<EventArgs>.TryRemove(ref _executionStarted, value, true);
            }
        }

        protected virtual void OnExecutionStarted()
        {
            WeakEvent<EventArgs>.TryRaise(_executionStarted, this, EventArgs.Empty);
        }

        public event EventHandler ExecutionFinished
        {
            add
            {
                WeakEvent<EventArgs>.TryAdd(ref _executionFinished, "ExecutionFinished", value);
            }
            remove
            {
                WeakEvent<EventArgs>.TryRemove(ref _executionFinished, value, true);
            }
        }

        protected virtual void OnExecutionFinished()
        {
            WeakEvent<EventArgs>.TryRaise(_executionFinished, this, EventArgs.Empty);
        }

        public bool IsRunning(string hostId)
        {
            return _runningQueries.Values.FirstOrDefault(iquery => iquery.Key == hostId) != null;
        }

        public bool Query(IQueriable q, bool async, bool isThreadSafe)
        {
            if (q == null) return false;

            IIntelliQuery iquery = IntelliQuery.Create(q);

            return this.Query(new IntelliQueryCollection(iquery), async, isThreadSafe);
        }

        /// <summary>
        /// Main method to require data to datasource.
        /// </summary>
        /// <param name="queries">The collection of queries pointing data update required</param>
        public bool Query(IntelliQueryCollection data, bool async, bool isThreadSafe)
        {
            if (data == null || data.Count == 0) return false;

            //Filtering valid stablishes whether or not a query should be considered
            List<IIntelliQuery> queriesToExecute = FilterIncommingQueries(data);

            if (queriesToExecute.Count == 0) return false;

            //This could generate not only queries for each dataset queried but
            //those required to compute all those things, per dataset six queries per inputs, per procedures three callum queries per procedure, etc

            //If not thread safe we should project the execution into the dispatcher thread owner (in standard environments dispatcher thread owner is the UI one)
            if (isThreadSafe && _dispatcher != null && !_dispatcher.CheckAccess()) return (Boolean)_dispatcher.Invoke(new Func<IntelliQueryCollection, Boolean, Boolean, Boolean>(Query), data, async, isThreadSafe);

            Boolean executionStarted = true;

            InitiateStatus();

            if (async)
            {
                // Async callers hold the lock for the whole append-and-execute step. Progressed
                // and Completed take the same lock, so results cannot be validated while a batch
                // is still being added.
                lock (_locker)          //we don't allow multiple querying, otherwise inconsistencies might arise
                {
                    executionStarted = QueryCore(queriesToExecute, async, isThreadSafe);
                }
            }
            else
            {
                executionStarted = QueryCore(queriesToExecute, async, isThreadSafe);
            }

            return executionStarted;
        }

        /// <summary>
        /// Invoked once results have been returned by queries launched from this ExecutionEngine.
        /// </summary>
        /// <param name="results">Results returned by the executed queries</param>
        /// <param name="iqueries">IIntelliQueries completed by those results</param>
        protected virtual void Progressed(QueryResult[] results, List<IIntelliQuery> iqueries)
        {
            if (results == null || iqueries == null) return;

            //This blocks execution until the queries has been executed
            try
            {
                lock (_locker)
                {
                    // Results can still arrive after Dispose; these are ignored.
                    if (_disposed) return;

                    var queriesToNotify = ValidateCompletedResults(results);

                    queriesToNotify.ForEach(iquery => { iquery.HandleQueryEnd(); });

                    UpdateQueryingStatus();
                }
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Query.Progressed"));
            }
        }

        /// <summary>
        /// Invoked once all queries have been executed.
        /// </summary>
        /// <param name="sender">Sender information</param>
        /// <param name="e">Thread and asynchronous information</param>
        protected virtual void Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_locker)
            {
                if (_disposed) return;
                //checks whether any results remain unprocessed, in this case it restarts execution
                //only if result contains a (bool,bool) set of async/thread_safe input parameters it restarts execution
                if ((e.Result is Tuple<bool, bool>) && _runningQueries.Count > 0)
                {
                    Tuple<bool, bool> argument = (Tuple<bool, bool>)e.Result;

                    ListenForResults(argument.Item1, argument.Item2);
                }
                else
                {
                    _isQuerying = false;
                    ResetStatus();

                    //clear structures that are no longer necessary
                    _queryToIIntelliQuery.Clear();
                    _intelliQueriesMap.Clear();
                    _waitingQueries.Clear();
                    _runningQueries.Clear();
                    _completedQueries.Clear();   
                    _reQuery.Clear();
                    _counters.Clear();

                    if (Notify)
                    {
                        if (_env.StatusBar != null)
                        {
                            _env.StatusBar.UpdateQueryStatus("Last Execution Time: " + CommonFunctions.GetTimeSpanString(DateTime.Now.Subtract(_executionStartTime)));
                        }
                    }

                    OnExecutionFinished();
                }               
            }
        }


        /// <summary>
        /// Waits for the results of the queries launched from this ExecutionEngine and processes them as they are returned.
        /// </summary>
        /// <param name="sender">Sender informaiton</param>
        /// <param name="e">Results and related information</param>
        protected virtual void Work(object sender, DoWorkEventArgs e)
        {            
            Tuple<bool, bool> argument = (Tuple<bool, bool>)e.Argument;

            bool sync = argument.Item2;

            e.Result = argument;

            try
            {
                UpdateQueryingStatus();

                QueryResult[] results = null;
                List<IIntelliQuery> completedQueries = null;

                // Loops until the command group reports no more results; a pass may return null
                // results, which are skipped.
                while (_ualCommands.GetResults(out results))
                {
                    //what if for some reason we get here and query is null. Should we consider this situation?

                    if (_disposed) return;

                    if (results != null)
                    {
                        //feed results back to the queries
                        completedQueries = FeedResults(results);

                        if (_disposed) return;

                        // For thread-safe calls, results are processed on the dispatcher thread,
                        // the thread that owns the hint and the displays.
                        if (sync && _dispatcher != null && !_dispatcher.CheckAccess())
                        {
                            _dispatcher.Invoke(new Action<QueryResult[], List<IIntelliQuery>>(this.Progressed), results, completedQueries);
                        }
                        else
                        {
                            this.Progressed(results, completedQueries);
                        }

                        // Yields the rest of the time slice to other threads between result
                        // batches.
                        Thread.Sleep(0);              // to release less important processes---------------------
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure the dependency maps are emptied so waiting queries no longer
                // block. Completed still runs afterwards and resets the rest.
                _intelliQueriesMap.Clear();
                _waitingQueries.Clear();
                _runningQueries.Clear();
                _reQuery.Clear();
                Logger.Instance.AppendException(ex, "Query.Translation");
            }
        }

        #endregion public members
    }
}
