/*
 * Turns a MemberAttributeConsumerMethod delegate into an IMemberAttributeConsumer: each attribute
 * reported through OnNewMemberAttribute, including its value object and OLE DB type code, is
 * handed to the delegate as is.
 */
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
	internal sealed class MemberAttributeConsumer : IMemberAttributeConsumer
	{
		private MemberAttributeConsumerMethod method;

		public MemberAttributeConsumer(MemberAttributeConsumerMethod method)
		{
			// The delegate is stored without a null check.
			this.method = method;
		}

		public void OnNewMemberAttribute(string memberAttributeName, string memberAttributeUniqueName, string memberAttributeCaption, object memberAttributeValue, int oleDbDataType, object tag)
		{
			method(memberAttributeName, memberAttributeUniqueName, memberAttributeCaption, memberAttributeValue, oleDbDataType, tag);
		}
	}
}
