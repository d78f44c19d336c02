/*
 * Callback for members found by a provider. Ordinary members arrive by name, unique name and
 * caption, and time members as integer date parts.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataConsumers
{
	#region Interface IMemberConsumer
	public interface IMemberConsumer
	{
		void OnNewMember(string memberName, string memberUniqueName, string memberCaption, bool memberHasChildren, object tag);

        void OnNewTimeMember(int year, int quarter, int month, int day, int hour, int minute, int second, bool hasChildren);
	}
	#endregion Interface IMemberConsumer
}
