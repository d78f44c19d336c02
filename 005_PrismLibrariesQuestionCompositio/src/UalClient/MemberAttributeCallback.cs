/*
 * Internal callback invoked with one member attribute.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    internal delegate void MemberAttributeCallback(MemberAttribute attribute);
}
