/*
 * Internal callback that receives one member.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    internal delegate void MemberCallback(IMember member);
}
