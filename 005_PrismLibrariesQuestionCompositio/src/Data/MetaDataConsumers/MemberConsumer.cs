/*
 * Routes two kinds of member callbacks to two delegates: ordinary members go to method, and time
 * members, given as parts from year through second, go to timeMethod.
 */
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
	internal sealed class MemberConsumer : IMemberConsumer
	{
		private MemberConsumerMethod		method;
		private TimeMemberConsumerMethod	timeMethod;

		public MemberConsumer(MemberConsumerMethod method, TimeMemberConsumerMethod timeMethod)
		{
			// Neither delegate is checked for null, so a consumer built with only one usable
			// delegate works until the other kind of callback arrives.
			this.method = method;
			this.timeMethod = timeMethod;
		}

		public void OnNewMember(string memberName, string memberUniqueName, string memberCaption, bool memberHasChildren, object tag)
		{
			method(memberName, memberUniqueName, memberCaption, memberHasChildren, tag);
		}

		public void OnNewTimeMember(int year, int quarter, int month, int day, int hour, int minute, int second, bool hasChildren)
		{
			this.timeMethod(year, quarter, month, day, hour, minute, second, hasChildren);
		}
	}
}
