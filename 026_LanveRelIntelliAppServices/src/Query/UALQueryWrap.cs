/*
 * Runs a composed Query and hands its result to an optional callback. Each wrap gets a fresh GUID
 * as its ID, so two wraps of the same query are tracked separately. RunQuery answers a query with
 * no columns and no rows locally, with an empty member slicer, and completes at once; any other
 * query goes through the base run. On each update, including the local one, the result handler is
 * called before the base update.
 */
using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Query
{
    public class UALQueryWrap : QueryWrapBase
    {
        QueryResultHandler _resultHandler;

        /// <summary>
        /// The handler can also be set or replaced later through ResultHandler; it is called only
        /// if it is in place when the result arrives.
        /// </summary>
        public UALQueryWrap(Environment env, Prism.Libraries.QuestionComposition.Data.Query query, QueryResultHandler resultHandler)
            : this(env, query)
        {
            _resultHandler = resultHandler;
        }

        public UALQueryWrap(Environment env, Prism.Libraries.QuestionComposition.Data.Query query)
            : base(env, Guid.NewGuid().ToString(), query.DataSource.Tag)
        {
            Query = query;    
        }

        public QueryResultHandler ResultHandler
        {
            get
            {
                return _resultHandler;
            }
            set
            {
                _resultHandler = value;
            }
        }

        public Prism.Libraries.QuestionComposition.Data.Query UALQuery
        {
            get
            {
                return Query as Prism.Libraries.QuestionComposition.Data.Query;
            }
        }


        public override void RunQuery(QueryThread thread, bool async, bool isThreadSafe)
        {
            PrismNullArgumentException.VerifyNotNull(thread, "thread");
            // Kept before the shortcut because thread_ExecutionFinished reports completion for
            // this thread.
            _qthread = thread;

            Prism.Libraries.QuestionComposition.Data.Query q = Query as Prism.Libraries.QuestionComposition.Data.Query;
            // Only a query with both counts at zero takes the local path; for example, a query
            // with 0 columns and 2 rows still runs through the base.
            if (q.Columns.Count == 0 && q.Rows.Count == 0)
            {// Empty query
                IIntelliQuery iq = IntelliQuery.Create(this);
                iq.SetResult(new QueryResult(q, null, new MemberSlicer()));
                UpdateQueriable(iq, iq.Result);
                thread_ExecutionFinished(_qthread, EventArgs.Empty);
                return;
            }

            base.RunQuery(thread, async, isThreadSafe);
        }

        public override void UpdateQueriable(IIntelliQuery queryResult, QueryResult result)
        {
            // This used to be in QueryResultAvailable, but since the ISet trees where put on
            // separate queries the TaskArea was sometimes out of sync. I don't like the fact
            // that there is a MemberNode connected to UALQueryWrap. I also don't like the fact 
            // that MemberNode cannot reuse the handler.
            if (ResultHandler != null)
            {
                // The handler receives queryResult.Result, which on the local path is the
                // QueryResult holding the empty slicer; the result argument is passed only to the
                // base.
                ResultHandler(queryResult.Result);
            }
            base.UpdateQueriable(queryResult, result);
        }
        
    }
}
