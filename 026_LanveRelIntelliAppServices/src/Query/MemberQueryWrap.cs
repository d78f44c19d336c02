/*
 * Wraps a single member as a query, using the member itself as the query object and its unique ID
 * and data source tag for the base. After a run, ResultMembers holds the returned members, which
 * are taken only when the result object is a member collection.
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
    public class MemberQueryWrap : QueryWrapBase, IMembersQueryWrap
    {
        MemberReadOnlyCollection _resultMembers;
        IMember _parent;

        public MemberQueryWrap(Environment env, IMember parent)
            : base(env, parent.UniqueID, parent.ParentDataSource.Tag)
        {		
            Query = _parent = parent;
        }

        public IMember ParentMember
        {
            get
            {
                return _parent;
            }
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
            // Any other result type, including an error, leaves ResultMembers as it was, which is
            // null until a collection result has arrived.
            if (queryResult.ResultObj is MemberReadOnlyCollection)
                _resultMembers = queryResult.ResultObj as MemberReadOnlyCollection;


            base.UpdateQueriable(queryResult, result);
        }
        
    }
}
