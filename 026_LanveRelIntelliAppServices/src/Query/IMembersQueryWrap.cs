/*
 * Extends IQueriable with a get-only view of its result members.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices.Query
{
    public interface IMembersQueryWrap:IQueriable
    {
        MemberReadOnlyCollection ResultMembers
        {
            get;
        }
    }
}
