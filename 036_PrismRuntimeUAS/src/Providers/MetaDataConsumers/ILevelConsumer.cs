/*
 * Callback that receives a reported level's names, caption, long ordinal, integer level type and
 * base column.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataConsumers
{
	#region Interface ILevelConsumer
	public interface ILevelConsumer
	{
		void OnNewLevel(string levelName, string levelUniqueName, string levelCaption, long levelOrdinal, int levelType, string baseColumn);
	}
	#endregion Interface ILevelConsumer
}
