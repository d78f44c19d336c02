/*
 * Wraps a Set as a query, keyed by the set's unique ID and its dimensionality's data source tag.
 * RunQuery answers a group set that has no calculations above or below directly from the set's own
 * members and completes the run at once, without the base query; every other set runs through the
 * base. On a successful update by either path, ResultMembers is read from the set rather than from
 * the query result.
 */
using System;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.IntelliApp;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Query
{
    public class SetQueryWrap : QueryWrapBase, IMembersQueryWrap
    {
        MemberReadOnlyCollection _resultMembers;
        Set _set;

        public SetQueryWrap(Environment env, Set set)
            : base(env, set.UniqueID, set.Dimensionality.ParentDataSource.Tag)
        {
            Query = _set = set;
        }

        public Set Set
        {
            get
            {
                return _set;
            }
        }

        public override void RunQuery(QueryThread thread, bool async, bool isThreadSafe)
        {
            PrismNullArgumentException.VerifyNotNull(thread, "thread");
            // Stored before the shortcut because thread_ExecutionFinished is given this thread to
            // report completion.
            _qthread = thread;
            if (_set.IsGroup && _set.CalculationsAbove.Count == 0 && _set.CalculationsBelow.Count == 0)
            {// Temp fix for QC grouping bug
                IIntelliQuery iq = IntelliQuery.Create(this);
                // The result is built from the set's Members and then passed through
                // UpdateQueriable and the finished handler, in the same order in which a base run
                // ends.
                iq.SetResult(new QueryResult(_set, null, _set.Members));
                UpdateQueriable(iq, iq.Result);
                thread_ExecutionFinished(_qthread, EventArgs.Empty);
                return;
            }

            base.RunQuery(thread, async, isThreadSafe);
        }


        public MemberReadOnlyCollection ResultMembers
        {
            get
            {
                return _resultMembers;
            }
        }

        public override void UpdateQueriable(IIntelliQuery queryResult, QueryResult result)
        {
            // On an error result, ResultMembers keeps its previous value.
            if (!queryResult.IsError)
                _resultMembers = (this.Query as Set).Members.Members;

            base.UpdateQueriable(queryResult, result);
        }
    }
}
