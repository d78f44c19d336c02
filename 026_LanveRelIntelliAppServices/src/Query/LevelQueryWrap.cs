/*
 * Wraps a level so that its members can be fetched as a query. The constructor builds a
 * descendants slicer over the level, optionally narrowed by a scope slicer, and installs it as the
 * query that the base class runs. When results arrive, UpdateQueriable turns whichever result
 * shape came back into one member collection, exposes it through ResultMembers, and then hands on
 * to the base handling.
 */
using System;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.IntelliApp;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Query
{
    public class LevelQueryWrap : QueryWrapBase, IMembersQueryWrap
    {
        MemberReadOnlyCollection _resultMembers;
        ILevel _level;
        ISlicer _scope;
        
        public LevelQueryWrap(Environment env, ILevel level)
            : this(env, level, null)
        {
        }

        public LevelQueryWrap(Environment env, ILevel level, ISlicer scope)
            : base(env, level.UniqueID, level.ParentDimension.ParentDataSource.Tag)
        {
            _level = level;

            DescendantsSlicer slicer = DescendantsSlicer.Create(level);
            if (scope != null)
            {
                // The scope goes into the slicer's own Scope list and restricts the members
                // returned; with a null scope the slicer is left without a scope.
                slicer.Scope.Add(scope);
            }
            Query = slicer;
        }

        public ILevel Level
        {
            get
            {
                return _level;
            }
        }

        public MemberReadOnlyCollection ResultMembers
        {
            get
            {
                return _resultMembers;
            }
        }

        /// <summary>
        /// Three result shapes map to members: a collection is used as is, a member slicer gives
        /// its Members, and a row reader is passed back to the query's GetValue, where a value that
        /// is not a member collection leaves ResultMembers null.
        /// </summary>
        public override void UpdateQueriable(IIntelliQuery queryResult, QueryResult result)
        {
            if (queryResult.ResultObj is MemberReadOnlyCollection)
            {
                _resultMembers = queryResult.ResultObj as MemberReadOnlyCollection;
            }
            else if (queryResult.ResultObj is MemberSlicer)
            {
                _resultMembers = (queryResult.ResultObj as MemberSlicer).Members;
            }
            else if (queryResult.ResultObj is Prism.Libraries.QuestionComposition.Databases.IDataRowReader)
            {
                _resultMembers = queryResult.Query.GetValue((queryResult.ResultObj as Prism.Libraries.QuestionComposition.Databases.IDataRowReader)) as MemberReadOnlyCollection;
            }
            else
            {
                // For an error result of any other type, ResultMembers keeps its previous value
                // and the base update still runs.
                if (!queryResult.IsError)
                {
                    throw new NotImplementedException();
                }
            }
            base.UpdateQueriable(queryResult, result);
        }
    }
}
