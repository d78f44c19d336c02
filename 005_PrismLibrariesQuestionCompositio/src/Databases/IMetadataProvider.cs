/*
 * Supplies member metadata through callbacks rather than return values. It returns ancestor
 * members at a level, with a separate callback for time members, and the attributes of a level or
 * of a member.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Databases {
    internal interface IMetadataProvider {
        void GetAncestorMember(Member member, Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2);
        void GetLevelAttributes(Level level, MemberAttributeConsumerMethod callback);
        void GetMemberAttributes(Member member, MemberAttributeConsumerMethod callback);
    }
}
